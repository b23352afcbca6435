using System.Collections.Generic;
using System.Windows.Controls;
using Dialogue.Library;

namespace Dialogue.CustomControl.Groups
{
    /// <summary>The groups of a community as a list or a table (GroupsListUC).</summary>
    public class GroupsGridView : ItemsGridView<GroupData>
    {
        public GroupsLogic objGroupsLogic;

        /// <summary>The logic's page (the next page is read from it and appended).</summary>
        protected override int intPageNumber { get { return objGroupsLogic.intPageNumber; } set { objGroupsLogic.intPageNumber = value; } }

        public GroupsGridView(GroupsLogic objGroupsLogic)
        {
            this.objGroupsLogic = objGroupsLogic;
        }

        public ListBox Groupslstbx { get { return lstbx; } }
        public DataGrid Grouptbx { get { return tbx; } }
        public Grid GroupTableStack { get { return TableStack; } }
        public List<GroupData> lstSelectedGroup { get { return lstSelected; } }

        public void UnselectAllGroups()
        {
            UnselectAll();
        }
    }
}
