/*
 * Event data for a drop, pairing the list type with the panel data that was dropped.
 */
using System;
using System.Windows;
using TimeVisualList1.Library;
using static TimeVisualList1.Logic.TimeVisualListProvider;

namespace TimeVisualList1.Logic
{
    public class TimeDropArgs : EventArgs
    {
        public strListType obStrListType { get; set; }
        public TimeVisualPanelData obNoteData { get; set; }
    }

}
