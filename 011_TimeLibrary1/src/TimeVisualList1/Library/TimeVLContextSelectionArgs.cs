/*
 * Event data for a context-menu choice: the chosen menu item name and the visual panel data it
 * applies to.
 */
using System;
using TimeVisualList1.UI;
using TimeLibrary1.Library.Logic;

namespace TimeVisualList1.Library
{
    public class TimeVLContextSelectionArgs : EventArgs
    {
        public string strMenuItemName { get; set; }
        public TimeVisualPanelData obSelectedVisualPanelData { get; set; }
    }
}
