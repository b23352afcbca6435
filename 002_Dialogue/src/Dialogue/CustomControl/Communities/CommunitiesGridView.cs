using System.Collections.Generic;
using System.Windows.Controls;
using Dialogue.Library;

namespace Dialogue.CustomControl.Communities
{
    /// <summary>The communities as a list or a table (CommunitiesListUC).</summary>
    public class CommunitiesGridView : ItemsGridView<CommunityData>
    {
        public CommunitiesLogic objCommunitiesLogic;

        /// <summary>The logic's page (the next page is read from it and appended).</summary>
        protected override int intPageNumber { get { return objCommunitiesLogic.intPageNumber; } set { objCommunitiesLogic.intPageNumber = value; } }

        public CommunitiesGridView(CommunitiesLogic objCommunitiesLogic)
        {
            this.objCommunitiesLogic = objCommunitiesLogic;
        }

        public ListBox Communitieslstbx { get { return lstbx; } }
        public DataGrid Communitytbx { get { return tbx; } }
        public Grid CommunityTableStack { get { return TableStack; } }
        public List<CommunityData> lstSelectedCommunity { get { return lstSelected; } }

        public void UnselectAllCommunities()
        {
            UnselectAll();
        }
    }
}
