/*
 * Event data for an item context menu: a name and the panel data it refers to.
 */
using System;
using TimeVisualList1.Library;

namespace TimeVisualList1.UI
{
    public class ItemContextMenuArgs : EventArgs
    {
        public string strName { get; set; }
        public TimeVisualPanelData obVisualPanelData { get; set; }
    }
}
