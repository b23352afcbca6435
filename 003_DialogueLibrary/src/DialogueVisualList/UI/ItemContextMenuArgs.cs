/*
 * Event data pairing a name string with a DialogueVisualPanelData item.
 */
using System;

namespace DialogueVisualList.UI
{
    public class ItemContextMenuArgs : EventArgs
    {
        public string strName { get; set; }

        public DialogueVisualPanel.DialogueVisualPanelData obVisualPanelData { get; set; }
    }
}
