using System.Threading;
using System.Windows.Controls;
using Dialogue.Library;
using DialogueLibrary.Logic;

namespace Dialogue.CustomControl.Invitations1
{
    /// <summary>My invitations to communities (InvitationsListUC), each with Accept and Decline.</summary>
    public class InvitationsGridView : ItemsGridView<DialogueInvitationData>
    {
        public InvitationsLogic objInvitationsLogic;

        public InvitationsGridView(InvitationsLogic objInvitationsLogic) : base("Accept", "Decline")
        {
            this.objInvitationsLogic = objInvitationsLogic;
            lstbx.ItemsSource = objInvitationsLogic.lstInvitations;
        }

        public ListBox Invitationslstbx { get { return lstbx; } }

        public void UnselectAllInvitations()
        {
            UnselectAll();
        }

        protected override void OnRowButton(string strButton, DialogueInvitationData obInvitation)
        {
            RaiseProgress(true);
            Thread tdProcess = new Thread(() =>
            {
                bool blDone = strButton == "Accept" ? objInvitationsLogic.AcceptInvitationFromServer(obInvitation.id, obInvitation.community, Dispatcher)
                    : objInvitationsLogic.DeclineInvitationFromServer(obInvitation.id, obInvitation.community, Dispatcher);
                RaiseUpdateStatus(blDone ? "Invitation " + (strButton == "Accept" ? "accepted." : "declined.") : "Error in process. Please try again.");
                RaiseProgress(false);
            });
            tdProcess.IsBackground = true;
            tdProcess.Start();
        }
    }
}
