using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using Dialogue.Library;
using DialogueUILib;

namespace Dialogue.CustomControl.CommunityInvitations
{
    /// <summary>Invites a member to the community by email (newcommunityinvitation); closes itself when sent.</summary>
    public class Invite_Member : EditForm
    {
        /// <summary>(The invitation's push notification comes from CommunityInvitationsLogic.evtSendNotification.)</summary>
        public event EventHandler<Dictionary<string, string>> evtSendNotification;

        private CommunityInvitationsLogic objCommunityInvitationsLogic;
        private TextBox EmailTxt;

        public Invite_Member(CommunityInvitationsLogic objCommunityInvitationsLogic) : base("Invite Member")
        {
            this.objCommunityInvitationsLogic = objCommunityInvitationsLogic;
            EmailTxt = AddTextField("Email", StyleLibrary.Instance().intHundredMaxLength);
        }

        public void ResetJoin()
        {
            EmailTxt.Text = ErrorTb.Text = "";
        }

        protected override object Submit()
        {
            string strEmail = EmailTxt.Text.Trim();
            if (!TelleTra.Logic.CommonFunction.GetInstance().EmailValidate(strEmail))
            {
                ErrorTb.Text = "Enter a valid email.";
                return null;
            }
            Thread tdInvite = new Thread(() =>
            {
                bool blSent = objCommunityInvitationsLogic.InviteMemberFromServer(strEmail);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (blSent)
                    {
                        RaiseUpdateStatus("Invitation sent.");
                        RaiseBack();
                    }
                    else
                        ErrorTb.Text = "Error in process to send invitation.";
                }));
            });
            tdInvite.IsBackground = true;
            tdInvite.Start();
            return strEmail;
        }
    }
}
