/*
 * Holds the invitation collection and talks to the web service about it.
 * GetInvitationsListFromServer clears and refills the collection. Accept and decline post the
 * choice, remove the item locally and build a push-notification request. Because methods may run
 * off the UI thread, every change to the ObservableCollection goes through the Dispatcher passed
 * in. Results reach the UI through evtDelete, evtBack and evtSendNotification as well as return
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Threading;
using DialogueLibrary.Logic;
using System.Threading;
using Dialogue.Library;
using WebServiceAPI = Dialogue.Library.WebServiceAPI;
using TelleTra;
using System.Windows.Controls.Primitives;
using System.Windows;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueUILib;

namespace Dialogue.CustomControl.Invitations1
{
    public class InvitationsLogic
    {
        #region public variables
        public static bool blSelection;
        public ObservableCollection<DialogueInvitationData> lstInvitations = null;
        public DialogueInvitationData obSelectedInvitationData;
        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760 bytes.
        /// </summary>
        public long lgMaxFileSize = 10 * 1024 * 1024; //10Mb
        DialogueCommonFunction obCommonFun;
        public WebServiceAPI obWebServiceAPI;
        #endregion

        #region public events
        public event EventHandler evtShowProgress;
        public event EventHandler evtBack;
        public event EventHandler evtDelete;
        #endregion

        #region Initialization of event

        public event EventHandler<Dictionary<string, string>> evtSendNotification;

        #endregion
        #region Constructor
        public InvitationsLogic()
        {
            obCommonFun = DialogueCommonFunction.GetInstance();
            obWebServiceAPI = new WebServiceAPI();

            // Starts non-null, so a view can bind to it before the first fetch.
            lstInvitations = new ObservableCollection<DialogueInvitationData>();
        }
        #endregion
        #region Build parameters for the Invitation object

        /// <summary>
        /// The list is cleared first, on the UI thread. An offline call (intInternet 0), an empty
        /// response, a null parse or a status other than 1 therefore all leave it empty. Exceptions
        /// are swallowed without logging.
        /// </summary>
        public void GetInvitationsListFromServer(string strBaseUrl, string strSessionId, int intInternet, double dbWidth, Dispatcher dispatcher)
        {
            try
            {
                dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    if (lstInvitations != null)
                    {
                        lstInvitations.Clear();
                    }
                    else
                    {
                        lstInvitations = new ObservableCollection<DialogueInvitationData>();
                    }

                });
                if (intInternet != 0)
                {
                    string strResponse = obWebServiceAPI.GetPost(strBaseUrl, "invitations", strSessionId);


                    if (strResponse != string.Empty)
                    {

                        InvitationsParsingData obInvitationsParsingData = (InvitationsParsingData)obWebServiceAPI.GetServiceResponse(strResponse, typeof(InvitationsParsingData));

                        if (obInvitationsParsingData != null)
                        {

                            if (obInvitationsParsingData.status == 1)
                            {
                                // Each item gets the given width and the default white background
                                // and gray border before it is added. All items are added in one
                                // dispatcher call.
                                dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                                {
                                    foreach (DialogueInvitationData item in obInvitationsParsingData.list)
                                    {
                                        item.dbInvitationItemWidth = dbWidth;
                                        item.scbBackground = StyleLibrary.Instance().scbBGColorWhite;
                                        item.scbBorder = StyleLibrary.Instance().scbBdrColorGray;
                                        lstInvitations.Add(item);
                                    }
                                });
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Delete Invitation

        /// <summary>
        /// Deleting means declining on the server with the item's id and community. The result is
        /// true only when the server reports status 1.
        /// </summary>
        public bool DeleteInvitationLogic(DialogueInvitationData obRefInvitation, Dispatcher dispatcher)
        {
            bool blStatus = false;
            try
            {
                blStatus = DeclineInvitationFromServer(obRefInvitation.id, obRefInvitation.community, dispatcher);
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
            return blStatus;
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// Takes the first item whose id matches. Dispatcher.Invoke is synchronous, so a true
        /// result means the item is already removed. Afterwards obSelectedInvitationData holds the
        /// removed item, or null when nothing matched.
        /// </summary>
        private bool DeleteFromList(Dispatcher dispatcher, string strSelectedId)
        {
            bool blStatus = false;

            try
            {
                obSelectedInvitationData = null;
                foreach (DialogueInvitationData item in lstInvitations)
                {
                    if (item.id == strSelectedId)
                    {
                        obSelectedInvitationData = item;
                        break;
                    }
                }
                if (obSelectedInvitationData != null)
                {
                    blStatus = true;
                    dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                    {
                        // The removal holds the shared MessageLogic.obLockInvitationsArr lock.
                        // When the last item goes, evtBack is raised with a boxed 0 as sender.
                        Monitor.Enter(MessageLogic.obLockInvitationsArr);
                        try
                        {
                            lstInvitations.Remove(obSelectedInvitationData);
                            if (lstInvitations.Count == 0)
                            {
                                evtBack?.Invoke(0, null);
                            }
                        }
                        catch (Exception ere)
                        {
                            Console.WriteLine(ere.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(MessageLogic.obLockInvitationsArr);
                        }
                    }
                    );
                }
            }
            catch (Exception)
            {
            }
            return blStatus;
        }

        #endregion
        #region Update Invitations Count

        /// <summary>
        /// Examples: 0 gives "Invitations", 1 gives "Invitation [1]", 3 gives "Invitations [3]". A
        /// negative count such as -2 gives "Invitation [-2]".
        /// </summary>
        public void UpdateInvitationCount(TextBlock txt, int intCount)
        {
            try
            {
                txt.Text = intCount == 0 ? "Invitations" : (intCount > 1 ? "Invitations [" + intCount.ToString() + "]" : "Invitation [" + intCount.ToString() + "]");
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Posts the accept with the invitation id as "ref". On any non-empty reply the item is
        /// removed locally whatever the status. Only status "1" sends the notification and returns
        /// true. A reply without a "status" key throws, is logged, and leaves the item in the list.
        /// </summary>
        public bool AcceptInvitationFromServer(string strSelectedId, string strCommunityId, Dispatcher dispatcher)
        {
            bool blstatus = false;
            try
            {
                string str = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "acceptinvitation", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", strSelectedId);

                if (str != string.Empty)
                {
                    Dictionary<string, string> dic = obWebServiceAPI.GetServiceResponse(str);
                    if (dic["status"] == "1")
                    {
                        // Accept notifies the community given in ref, for "Everyone", with an
                        // empty members value.
                        SendPushNotification("Accept Invitation", "acceptinvitaion", strCommunityId, "", "Everyone");
                        blstatus = true;
                    }
                    bool blRemoveStatus = DeleteFromList(dispatcher, strSelectedId);

                    if (blRemoveStatus)
                        evtDelete?.Invoke(null, null);
                }
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
            return blstatus;
        }
        /// <summary>
        /// Same flow as accept, posted to "declineinvitation".
        /// </summary>
        public bool DeclineInvitationFromServer(string strSelectedId, string strCommunityId, Dispatcher dispatcher)
        {
            bool blstatus = false;
            try
            {
                string str = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "declineinvitation", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", strSelectedId);
                if (str != string.Empty)
                {
                    Dictionary<string, string> dic = obWebServiceAPI.GetServiceResponse(str);
                    if (dic["status"] == "1")
                    {
                        // Decline sends a "Personal" notification that carries the current
                        // member's id as members.
                        SendPushNotification("Decline Invitation", "declineinvitation", strCommunityId, CytazaStaticData.obSessionStatus.strMemberAPIId, "Personal");
                        blstatus = true;
                    }
                    bool blRemoveStatus = DeleteFromList(dispatcher, strSelectedId);

                    if (blRemoveStatus)
                        evtDelete?.Invoke(null, null);
                }
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }

            return blstatus;
        }
        /// <summary>
        /// Builds the eleven-key parameter set with a fixed "memberevent" pntype and the current
        /// member as sender; unused keys are empty strings. Nothing is sent here; the set is only
        /// raised through evtSendNotification.
        /// </summary>
        private void SendPushNotification(string strName, string strId, string strRef, string strMembers, string strType)
        {
            try
            {
                Dictionary<string, string> obChanParam = new Dictionary<string, string>();
                obChanParam.Add("members", strMembers);
                obChanParam.Add("item", "");
                obChanParam.Add("name", strName);
                obChanParam.Add("ref", strRef);
                obChanParam.Add("text", "");
                obChanParam.Add("id", strId);
                obChanParam.Add("pntype", "memberevent");
                obChanParam.Add("sender", CytazaStaticData.obSessionStatus.strMemberAPIId);
                obChanParam.Add("device", "");
                obChanParam.Add("type", strType);
                obChanParam.Add("key", "");

                evtSendNotification?.Invoke(this, obChanParam);
            }
            catch (Exception ere)
            {
                Console.WriteLine(ere.StackTrace);
            }
        }
    }

    #region Parsing Class
    /// <summary>
    /// Shape of the invitations reply. Only status 1 lets the list be filled.
    /// </summary>
    public class InvitationsParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<DialogueInvitationData> list { get; set; }
    }



    #endregion
}
