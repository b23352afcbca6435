using System.Collections.Generic;
using System.Windows.Controls;
using Cases.Library.Logic;
using Cases.Library.ParsingClass;
using Dialogue.Library;

namespace Cases
{
    /// <summary>The groups of a case (CaseGroupsListUC), selectable for delete.</summary>
    public class CaseGroupsGridView : ItemsGridView<CaseMemberData>
    {
        public CasesLogic objCasesLogic;

        public CaseGroupsGridView(CasesLogic objCasesLogic)
        {
            this.objCasesLogic = objCasesLogic;
        }

        public ListBox Groupslstbx { get { return lstbx; } }
        public List<CaseMemberData> lstSelectedGroup { get { return lstSelected; } }

        public void UnselectAllGroups()
        {
            UnselectAll();
        }
    }
}
