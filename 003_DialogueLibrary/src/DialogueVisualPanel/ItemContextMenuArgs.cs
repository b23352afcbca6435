using System;

namespace DialogueVisualPanel
{
    /// <summary>
    /// Event data for an item's context menu: the item name and its panel data.
    /// </summary>
    public class ItemContextMenuArgs : EventArgs
    {
        /// <summary> Name of the Item</summary>
        public string strName { get; set; }

        /// <summary> Contains data related to visualPanel (like ImagePath and Icon surrounding it ) </summary>
        public DialogueVisualPanelData obVisualPanelData { get; set; }
    }
}
