using System;

namespace DialogueVisualList
{
    /// <summary>
    /// Event data for a drop: the list type and the dropped panel data.
    /// </summary>
    public class DialogueDropArgs : EventArgs
    {
        /// <summary> Type of the list involved in the drop</summary>
        public DialogueVisualListProvider.strListType obStrListType { get; set; }

        /// <summary> Visual panel data of the dropped item</summary>
        public DialogueVisualPanel.DialogueVisualPanelData obNoteData { get; set; }
    }
}
