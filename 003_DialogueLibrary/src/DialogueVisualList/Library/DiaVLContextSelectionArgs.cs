/*
 * Event data carrying a context menu item's name and the visual panel data it was chosen for.
 */
using System;
using DialogueVisualPanel;

namespace DialogueVisualList.Library
{
    public class DiaVLContextSelectionArgs : EventArgs
    {
        public String strMenuItemName { get; set; }
        public DialogueVisualPanelData obSelectedVisualPanelData { get; set; }
    }
}
