/*
 * Event arguments that carry a list type and one case item, used by evtChangeStatus.
 */
using System;
using Cases.Library;

namespace Cases.Logic
{
    public class CaseDropArgs : EventArgs
    {
        public CaseVisualListProvider.strListType obStrListType { get; set; }
        public CaseVisualPanelData obNoteData { get; set; }

        public CaseDropArgs()
        {
        }
    }
}
