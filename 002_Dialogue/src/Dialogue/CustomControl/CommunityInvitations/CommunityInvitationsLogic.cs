using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Threading;
using Dialogue.CustomControl.Communities;
using Dialogue.Library;
using DialogueVisualPanel;
using TelleTra;

namespace Dialogue.CustomControl.CommunityInvitations
{
    /// <summary>
    /// The invitations a community sent: list ("communityinvitations"), invite by email ("newcommunityinvitation"),
    /// delete ("deletecommunityinvitation").
    /// </summary>
    public class CommunityInvitationsLogic
    {
        public static bool blSelection;
        public CommunityData obCommunityData;
        public ObservableCollection<CommunityInvitationData> lstCommunityInvitations = new ObservableCollection<CommunityInvitationData>();
        public CommunityInvitationData obSelectedCommunityInvitationData;
        public string strSearchText = "";
        public string strStatusFilter = "live";
        /// <summary>The page read (a new list starts at 1).</summary>
        public int intPageNumber = 1;
        public WebServiceAPI obWebServiceAPI = new WebServiceAPI();

        public event EventHandler evtShowProgress;
        public event EventHandler evtBack;
        public event EventHandler<Dictionary<string, string>> evtSendNotification;

        public CommunityInvitationsLogic(CommunityData obCommunityData)
        {
            this.obCommunityData = obCommunityData;
        }

        public void GetCommunityInvitationsListFromServer(string strBaseUrl, string strSessionId, int intInternet, double dbWidth, Dispatcher dispatcher)
        {
            try
            {
                if (intPageNumber == 1)
                    dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => lstCommunityInvitations.Clear()));
                if (intInternet != 0)
                {
                    string strResult = obWebServiceAPI.GetPost(strBaseUrl, "communityinvitations", strSessionId, "ref", obCommunityData.id, "status", strStatusFilter, "text", strSearchText, "page", intPageNumber.ToString());
                    if (strResult != string.Empty)
                    {
                        CommunityInvitationsParsingData obParsingData = (CommunityInvitationsParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(CommunityInvitationsParsingData));
                        if (obParsingData != null && obParsingData.status == 1 && obParsingData.list != null)
                        {
                            dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                foreach (CommunityInvitationData obInvitation in obParsingData.list)
                                {
                                    obInvitation.queuestatus = DialogueConstants.StatusLive;
                                    lstCommunityInvitations.Add(obInvitation);
                                }
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>Invites an email to the community; true when the server took it.</summary>
        public bool InviteMemberFromServer(string strEmail)
        {
            try
            {
                string strResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "newcommunityinvitation", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obCommunityData.id, "email", strEmail);
                Dictionary<string, string> dicResult = strResult != string.Empty ? obWebServiceAPI.GetServiceResponse(strResult) : null;
                if (dicResult != null && dicResult["status"] == "1")
                {
                    SendPushNotification("New Invitation", obCommunityData.id);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        /// <summary>Deletes an invitation on the server and from the list.</summary>
        public bool DeleteCommunityInvitationLogic(CommunityInvitationData obRefInvitation, Dispatcher dispatcher)
        {
            try
            {
                string strResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "deletecommunityinvitation", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obCommunityData.id, "item", obRefInvitation.id);
                Dictionary<string, string> dicResult = strResult != string.Empty ? obWebServiceAPI.GetServiceResponse(strResult) : null;
                if (dicResult != null && dicResult["status"] == "1")
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        lstCommunityInvitations.Remove(obRefInvitation);
                        if (lstCommunityInvitations.Count == 0)
                            evtBack?.Invoke(0, null);
                    }));
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        public void UpdateCommunityInvitationCount(TextBlock txt, int intCount)
        {
            try
            {
                txt.Text = intCount == 0 ? "Invitations" : intCount > 1 ? "Invitations [" + intCount.ToString() + "]" : "Invitation [" + intCount.ToString() + "]";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public List<DialogueVisualPanelData> CreateStatusFilterList()
        {
            return new List<DialogueVisualPanelData>()
            {
                new DialogueVisualPanelData() { strId = "live", strName = "Live", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "live.png" },
                new DialogueVisualPanelData() { strId = "draft", strName = "Pending", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "draftst.png" },
                new DialogueVisualPanelData() { strId = "active", strName = "Accepted", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "active.png" },
                new DialogueVisualPanelData() { strId = "cancelled", strName = "Declined", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "cancelleds.png" }
            };
        }

        private void SendPushNotification(string strName, string strRef)
        {
            Dictionary<string, string> dicPushData = new Dictionary<string, string>()
            {
                { "members", "" }, { "item", "" }, { "name", strName }, { "ref", strRef }, { "text", "" }, { "id", "" }, { "pntype", "memberevent" },
                { "sender", CytazaStaticData.obSessionStatus.strMemberAPIId }, { "device", "" }, { "type", "Everyone" }, { "key", "" }
            };
            evtSendNotification?.Invoke(this, dicPushData);
        }
    }
}
