using System.Collections.Generic;
using System.Windows.Controls;
using Dialogue.Library;

namespace Dialogue.CustomControl.CommunityInvitations
{
    /// <summary>The invitations a community sent (CommunityInvitationsListUC), selectable for delete.</summary>
    public class CommunityInvitationsGridView : ItemsGridView<CommunityInvitationData>
    {
        public CommunityInvitationsLogic objCommunityInvitationsLogic;

        /// <summary>The logic's page (the next page is read from it and appended).</summary>
        protected override int intPageNumber { get { return objCommunityInvitationsLogic.intPageNumber; } set { objCommunityInvitationsLogic.intPageNumber = value; } }

        public CommunityInvitationsGridView(CommunityInvitationsLogic objCommunityInvitationsLogic)
        {
            this.objCommunityInvitationsLogic = objCommunityInvitationsLogic;
            lstbx.ItemsSource = objCommunityInvitationsLogic.lstCommunityInvitations;
        }

        public ListBox CommunityInvitationslstbx { get { return lstbx; } }
        public List<CommunityInvitationData> lstSelectedCommunityInvitation { get { return lstSelected; } }

        public void UnselectAllCommunityInvitations()
        {
            UnselectAll();
        }
    }
}
