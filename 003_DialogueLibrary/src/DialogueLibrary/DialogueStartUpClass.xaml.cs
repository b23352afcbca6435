/*
 * Hosts the message view of the dialogue library inside a WPF user control and connects it to the
 * host application. The constructor works in one of two ways: a live instance creates a
 * MessageMaster, subscribes to its many events and re-raises them as its own, while any other
 * instance borrows the main list's master. IntitialzeDialogueLibrary then fills the static
 * DialogueLibCommonStaticData with texts, session, settings and folder paths, archives or resets
 * stored messages, starts the first load and puts the master into BaseGrid. Link, GIF,
 * image-editor and full-screen video views share PopUpGrid, which ShowPopUp clears before each new
 * view. Sign-out posts to the server, deletes local data, stops the master, sets it to null and
 * resets the static data, so it must come after the constructor and initialisation.
 */
using TelleTra.Model;
using Formatting = JiveLib.Formatting;
using DiaWebBrowser = JiveLib.DiaWebBrowser;
using GifFullScreen = JiveLib.GifFullScreen;
using VideoPlayer = SolreVex.CustomControl.VideoPlayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AssistantLib.Logic;
using DialogueLibrary.ConversationMembers;
using DialogueLibrary.CustomControl;
using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueVisualPanel;
using ImageEditor;
using GalveLio.Logic;


namespace DialogueLibrary
{
    /// <summary>
    /// Purpose  :- All dialogue libarary logic in this class
    /// </summary>
    public partial class DialogueStartUpClass : UserControl, MessageMaster.NotesInterface
    {
        /// <summary>
        /// Helper taken from the message master as the constructor's last step, so live and
        /// conversation instances use the master's helper; it creates folders, swaps images and
        /// opens links in the external browser.
        /// </summary>
        public DialogueLibCommonFunction obCommonFun;

        /// <summary>
        /// Message master that drives the live message view. A live instance creates and owns it;
        /// any other instance takes the main list's master in the constructor, so both point at one
        /// object. logoutFun sets it to null; after that, wrappers that check for null do nothing
        /// and most others end in their catch blocks.
        /// </summary>
        public MessageMaster obMessageMaster = null;
        /// <summary>
        /// Local archive view. Only IntitialzeArchiveDialogueLibrary creates it, when archiving is
        /// enabled and the archive details file exists; until then it stays null.
        /// </summary>
        public MessageMaster obMsgArch = null;
        /// <summary>
        /// Online archive view. Each call to IntitialzeOnlineArchiveDialogueLibrary builds a new
        /// one and swaps it into BaseGrid.
        /// </summary>
        public MessageMaster obMsgOnlineArch = null;

        /// <summary>
        /// Assistant logic from the host; it is stored and handed to the message master only for
        /// live instances.
        /// </summary>
        private AssistantLogic obAssistantLogic = null;

        /// <summary>
        /// Web view currently shown in the popup, or null. onOpenLinkDown replaces it and
        /// HideBrowser clears it; HideBrowser treats a non-null value as a sign that a link view
        /// was open.
        /// </summary>
        private DiaWebBrowser obDiaWeb;
        // this is unique to every community.Using this object we use can check anything in the present community displayed. EX. Max Messagetime & date Etc
        public ConversationMembersListUC obMemberListUC = null;

        /// <summary>
        /// Chooses the branch in the constructor (live builds its own master), in onClickComIcon1
        /// (live, local archive or online archive master) and in OnDisplayMemberList (member
        /// details only for live).
        /// </summary>
        private MessagesType obMessageType;
        /// <summary>
        /// Host callback for notes. GetNotesActionList and UpdateNewNote forward to it, and they
        /// return null or do nothing while it is null.
        /// </summary>
        private DialogueStartUpClass.GetNotesInterface obGetNotesInterface;
        /// <summary>
        /// Update mode string passed to every MessageMaster this control creates, the two archive
        /// masters included; the constructor overwrites this default.
        /// </summary>
        private string strTypeOfMessageUpdate = "both";
        /// <summary>
        /// Queue logic from the host. It is set only for live instances and is passed to each new
        /// ConversationMembersListUC.
        /// </summary>
        private ClsQueueLogic obClsQueueLogic;
        /// <summary>
        /// Grid that held the video player before it went full screen; the player is put back into
        /// it when full screen ends.
        /// </summary>
        private Grid gridLast = null;

        /// <summary>
        /// Events re-raised to the host. Most carry their payload in sender, not in the EventArgs.
        /// For evtShowProgress the sender is a bool visibility in most raisers, while the archive
        /// disable handlers pass their raw sender through.
        /// </summary>
        public event EventHandler evtShowProgress, evtSignOut, evtShowNotification, evtSessionExpire, evtShowNotificationBallon, evtShowPopUp, evtSelectCom, evtSelectCon, evtLoadedMessageFirst, evtAppTopicRefresh, evtUpdateInternet, evtShowConversationMembers, evtConversationMembersBack, evtSelectTopicId, evtUpdateTopicNotification, evtUpdateTimeOut, evtUpdateMemberStatus, evtAddTask, evtAddFile, evtAddActivity, evtProfilePic, evtAddTopic, evtCloseFileViewer, evtInvitation, evtRemoveTopics, evtUpdateInvitationCount, evtShowMemberImage, evtUpdateStatus, evtRefreshAvailablity, evtMultipleFileAttached, evtUpdateMicStatus, evtSaveNotes, evtAddTaskAfterTextSelection, evtAcceptPeerSessionInvitation, evtNewConversationRequest, evtNewPeerSessionMember, evtCompletePeerSession, evtAddCase, evtInvitationDeclined, evtAskAppToSelectCommunity, evtAskAppToSelectContact;

        /// <summary>
        /// Typed events for values the master raises, such as notification counts, message details
        /// and link data; the matching handlers forward them unchanged.
        /// </summary>
        public event EventHandler<int> evtUpdateConversationNotification, evtUpdateCommunityNotification;
        public event EventHandler<string> evtStartChat;
        public event EventHandler<DialogueVisualPanelData> evtSelectedPersonUpdateStatusColor;
        public event EventHandler<ClsBrowserControl> evtOpenLinkDown;
        public event EventHandler<NewMessageDetails1> evtSendPushNotification;
        public event EventHandler<NewMessageDetails1> evtDeleteMessagePN;

        /// <summary>
        /// Reads the flag straight from the master's logic with no try/catch, so a null
        /// obMessageMaster, as after logout, throws to the caller.
        /// </summary>
        public bool GetSkipNotification()
        {
            return obMessageMaster.obMessageLogic.isSkipNotification;
        }
        /// <summary>
        /// Writes the same flag the getter reads. Like the getter it dereferences obMessageMaster
        /// without a guard, so it needs a live or shared master.
        /// </summary>
        public void SetSkipNotification(bool isSkipNotification)
        {
            obMessageMaster.obMessageLogic.isSkipNotification = isSkipNotification;
        }
        public void UpdateNotificationVaribleOnActiveWindows()
        {
            try
            {
                // Both the master and its logic are checked, so the call does nothing before
                // initialisation and after logout.
                if (obMessageMaster != null && obMessageMaster.obMessageLogic != null)
                    obMessageMaster.obMessageLogic.UpdateNotificationVaribleOnActiveWindows();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// <date>18/12/2018</date>
        /// Function to Check and Show to notification Balloon for when intOldCount is there
        /// </summary>
        /// <param name="intCount"></param>
        /// <param name="intOldCount"></param>
        public string[] CheckToShowNotificationBallon(int intCount,  int intOldCount,
            NewMessageDetails1 obNotyFyMsg)
        {
            // Stays null when the master's check throws, so callers must accept a null array as
            // well as the master's own result.
            string[] strConIds = null;
            try
            {
                strConIds = obMessageMaster.obMessageLogic.CheckToShowNotificationBallon(intCount,  intOldCount,
             obNotyFyMsg);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strConIds;
        }
        /// <summary>
        /// Single-count overload. It passes only the new incoming count and, like the other
        /// overload, returns null on failure.
        /// </summary>
        public string[] CheckToShowNotificationBallon(int intNewInMessageCount,
            NewMessageDetails1 obNotyFyMsg)
        {
            string[] strConIds = null;
            try
            {
                strConIds = obMessageMaster.obMessageLogic.CheckToShowNotificationBallon(intNewInMessageCount, 
            obNotyFyMsg);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strConIds;
        }
        /// <summary>
        /// Function to set the count aftert the notifcation popup is removed
        /// </summary>
        public void SetMessageRecCount()
        {
            try
            {
                // Delegates to the master's logic; any failure, a null master included, is logged
                // to the console and ignored.
                obMessageMaster.obMessageLogic.SetMessageRecCount();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        //this method  for showing notification when something comes notfy popup. count-incom. oldcmount-jive|| stroutmsg- last out msg string
        public void ShowLocalNotification(int intCount, int intOldCount, string strInMessageRec)
        {
            try
            {
                obMessageMaster.obMessageLogic.ShowLocalNotification(intCount, intOldCount, strInMessageRec);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Overload that takes only the new incoming count; failures are logged and swallowed.
        /// </summary>
        public void ShowLocalNotification(int intNewInMessageCount, string strInMessageRec)
        {
            try
            {
                obMessageMaster.obMessageLogic.ShowLocalNotification(intNewInMessageCount, strInMessageRec);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// A live instance creates its own MessageMaster, wires its events to the handlers below
        /// and starts the emoji download. Any other message type borrows obMainMessageList's
        /// master, so obMainMessageList must be non-null then, and the master's events keep going
        /// to the main instance's handlers. Both paths end by taking obCommonFun from the master
        /// and setting the close image.
        /// </summary>
        public DialogueStartUpClass(string strTypeOfMessageUpdate, MessagesType obMessagesType, DialogueStartUpClass obMainMessageList,
      string strActions, DialogueStartUpClass.GetNotesInterface obGetNotesInterface,
      ClsQueueLogic obClsQueueLogic, AssistantLogic obAssistantLogic, Window CurrentWindow,
      bool canAskAppToSelectCom,
      bool isRequiredToRemoveOldMessageAfterReadFile = false,
      bool needRecipient = true, bool needToCalRecientAPIEveryTime = false,
      bool needToCalCommunityAPIEveryTime = false)
        {
            // InitializeComponent must come first because the last constructor step sets an image
            // on CloseImg from the XAML.
            InitializeComponent();
            this.strTypeOfMessageUpdate = strTypeOfMessageUpdate;
            obMessageType = obMessagesType;
            this.obGetNotesInterface = obGetNotesInterface;
            // Builds the static base URL table; SignOut later reads its "oldbase" entry.
            DialogueLibCommonStaticData.createBaseURLArray();
            if (obMessageType == MessagesType.live)
            {
                this.obClsQueueLogic = obClsQueueLogic;
                this.obAssistantLogic = obAssistantLogic;
                obMessageMaster = new MessageMaster(strTypeOfMessageUpdate, obMessagesType, obAssistantLogic, strActions, this, CurrentWindow,
                   canAskAppToSelectCom, isRequiredToRemoveOldMessageAfterReadFile,
                    needRecipient, needToCalRecientAPIEveryTime, needToCalCommunityAPIEveryTime);
                if (obMessageMaster != null)
                {
                    // The top community bar and the left panel selection both end in
                    // onClickComIcon1, which receives the community id as sender.
                    obMessageMaster.evtSelectTopCom += this.onClickComIcon1;
                    obMessageMaster.evtSelectedComLeftPanel += this.onClickComIcon1;

                    obMessageMaster.evtShowMainMessageSend += this.onShowMainMessageSend;
                    obMessageMaster.evtLogout += this.OnClickSignout1;
                    obMessageMaster.evtProgressBarVisiblity += this.ShowCircularProgress;

                    // The master raises forward events, and this control routes them back into the
                    // master's own send methods, so sending still runs inside the master.
                    obMessageMaster.evtForwardSend += this.ObMessageMaster_evtForwardSend;
                    obMessageMaster.evtMultipleForwrad += this.ObMessageMaster_evtMultipleForwrad;
                    obMessageMaster.evtNotification += this.ObMCevtNotification;
                    obMessageMaster.evtConversationView += this.ObMessageMaster_evtConversationView;
                    obMessageMaster.evtOpenLinkDown += this.onOpenLinkDown;
                    obMessageMaster.evtInternetUpdate += this.ObMC_evtInternetUpdate;
                    obMessageMaster.evtGifDisplay += this.ObMC_evtGifDisplay;
                    obMessageMaster.evtImageEdit += this.ObMC_evtImageEdit;
                    obMessageMaster.evtGetCommunityDetails += this.ObMC_evtGetCommunityDetails;
                    obMessageMaster.evtDisplayMessageList += this.ObMC_evtDisplayMessageList;
                    obMessageMaster.evtShowNotificationBallon += this.ObMessageMaster_evtShowNotificationBallon;
                    obMessageMaster.evtSelectCon += this.ObMessageMaster_evtSelectCon;
                    // Full-screen requests from the video player come through the master;
                    // ObjVideoPlayer_evtFullSreen moves the player between its grid and the popup.
                    obMessageMaster.evtVideoFullSreen += this.ObjVideoPlayer_evtFullSreen;
                    obMessageMaster.evtLoadedMessageFirst += ObMessageMaster_evtLoadedMessageFirst;
                    obMessageMaster.evtAppTopicRefresh += this.ObMessageMaster_evtAppTopicRefresh;
                    obMessageMaster.evtRefreshNotes += this.ObMessageMaster_evtRefreshNotes;
                    obMessageMaster.evtSelectTopicId += this.ObMessageMaster_evtSelectTopicId;
                    obMessageMaster.evtUpdateTopicNotification += this.ObMessageMaster_evtUpdateTopicNotification;
                    obMessageMaster.evtUpdateTimeOut += this.ObMessageMaster_evtUpdateTimeOut;
                    obMessageMaster.evtUpdateMemberStatus += this.ObMessageMaster_evtUpdateMemberStatus;
                    obMessageMaster.evtAddTask += this.ObMessageMaster_evtAddTask;
                    obMessageMaster.evtAddFile += this.ObMessageMaster_evtAddFile;
                    obMessageMaster.evtAddActivity += this.ObMessageMaster_evtAddActivity;
                    obMessageMaster.evtProfilePic += this.ObMessageMaster_evtProfilePic;
                    obMessageMaster.evtAddTopic += this.ObMessageMaster_evtAddTopic;
                    obMessageMaster.evtInvitation += this.ObMessageMaster_evtInvitation;
                    obMessageMaster.evtRemoveTopics += this.ObMessageMaster_evtRemoveTopics;
                    obMessageMaster.evtUpdateInvitationCount += this.ObMessageMaster_evtUpdateInvitationCount;
                    obMessageMaster.evtShowMemberImage += this.ObMessageMaster_evtShowMemberImage;
                    obMessageMaster.evtUpdateStatus += this.ObMessageMaster_evtUpdateStatus;
                    obMessageMaster.evtRefreshAvailablity += this.ObMessageMaster_evtRefreshAvailablity;
                    obMessageMaster.evtMultipleFileAttached += this.ObMessageMaster_evtMultipleFileAttached;
                    obMessageMaster.evtUpdateMicStatus += this.ObMessageMaster_evtUpdateMicStatus;
                    obMessageMaster.evtSaveNotes += this.ObMessageMaster_evtSaveNotes;
                    obMessageMaster.evtAddTaskAfterTextSelection += this.ObMessageMaster_evtAddTaskAfterTextSelection;
                    obMessageMaster.evtStartChat += this.ObMessageMaster_evtStartChat;
                    obMessageMaster.evtAcceptPeerSessionInvitation += this.ObMessageMaster_evtAcceptPeerSessionInvitation;
                    obMessageMaster.evtNewConversationRequest += this.ObMessageMaster_evtNewConversationRequest;
                    obMessageMaster.evtNewPeerSessionMember += this.ObMessageMaster_evtNewPeerSessionMember;
                    obMessageMaster.evtCompletePeerSession += this.ObMessageMaster_evtCompletePeerSession;
                    obMessageMaster.evtInvitationDeclined += this.ObMessageMaster_evtInvitationDeclined;
                    obMessageMaster.evtAddCase += this.ObMessageMaster_evtAddCase;
                    obMessageMaster.evtAskAppToSelectCommunity += ObMessageMaster_evtAskAppToSelectCommunity;
                    obMessageMaster.evtAskAppToSelectContact += ObMessageMaster_evtAskAppToSelectContact;

                    obMessageMaster.evtUpdateCommunityNotification += this.ObMessageMaster_evtUpdateCommunityNotification;
                    obMessageMaster.evtUpdateConversationNotification += this.ObMessageMaster_evtUpdateConversationNotification;

                    obMessageMaster.evtSendPushNotification += this.ObMessageMaster_evtSendPushNotification;
                    obMessageMaster.evtDeleteMessagePN += this.ObMessageMaster_evtDeleteMessagePN;
                    obMessageMaster.evtSelectedPersonUpdateStatusColor += ObMessageMaster_evtSelectedPersonUpdateStatusColor;
                }
                // Only live instances start the emoji download.
                ClsEmojisDownload.DownLoadAllEmojis();
            }
            else
            {
                //conversation
                obMessageMaster = obMainMessageList.obMessageMaster;
            }
            // Runs in both modes, so a missing master makes the constructor throw here.
            obCommonFun = obMessageMaster.obCommonFun;
            obCommonFun.ChangeImage("closegray.png", CloseImg);
        }

        /// <summary>
        /// Relays the master's event to the host. The catch logs exceptions thrown by host
        /// handlers, so they do not travel back into the master; most relays below follow this
        /// pattern.
        /// </summary>
        private void ObMessageMaster_evtSelectedPersonUpdateStatusColor(object sender, DialogueVisualPanelData e)
        {
            try
            {
                evtSelectedPersonUpdateStatusColor?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtDeleteMessagePN(object sender, NewMessageDetails1 e)
        {
            try
            {
                evtDeleteMessagePN?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtSendPushNotification(object sender, NewMessageDetails1 e)
        {
            try
            {
                evtSendPushNotification?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The int payload is passed through as the typed event argument, for example a
        /// conversation notification count.
        /// </summary>
        private void ObMessageMaster_evtUpdateConversationNotification(object sender, int e)
        {
            try
            {
                evtUpdateConversationNotification?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtUpdateCommunityNotification(object sender, int e)
        {
            try
            {
                evtUpdateCommunityNotification?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtAskAppToSelectContact(object sender, EventArgs e)
        {
            try
            {
                evtAskAppToSelectContact?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtAskAppToSelectCommunity(object sender, EventArgs e)
        {
            try
            {
                evtAskAppToSelectCommunity?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This relay has no try/catch, so an exception from a host handler propagates back into
        /// the master that raised the event.
        /// </summary>
        private void ObMessageMaster_evtNewConversationRequest(object sender, EventArgs e)
        {
            evtNewConversationRequest?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtInvitationDeclined(object sender, EventArgs e)
        {
            try
            {
                evtInvitationDeclined?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public bool IsJiveinCommunity()
        {
            // Stays false when there is no master or when the master's check throws.
            bool isInCommunity = false;
            try
            {
                if (obMessageMaster != null)
                {
                    isInCommunity = obMessageMaster.IsJiveinCommunity();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return isInCommunity;
        }

        private void ObMessageMaster_evtAddCase(object sender, EventArgs e)
        {
            try
            {
                evtAddCase?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtSaveNotes(object sender, EventArgs e)
        {
            try
            {
                evtSaveNotes?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtCompletePeerSession(object sender, EventArgs e)
        {
            try
            {
                evtCompletePeerSession?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtNewPeerSessionMember(object sender, EventArgs e)
        {
            try
            {
                evtNewPeerSessionMember?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtAcceptPeerSessionInvitation(object sender, EventArgs e)
        {
            try
            {
                // Only the sender reaches the host; the event args are replaced by null.
                evtAcceptPeerSessionInvitation?.Invoke(sender, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtStartChat(object sender, string e)
        {
            try
            {
                evtStartChat?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtAddTaskAfterTextSelection(object sender, EventArgs e)
        {
            try
            {
                evtAddTaskAfterTextSelection?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObSaveMessageAsText_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the host's progress handler on the UI thread and blocks
                // the raiser until it finishes. The inner catch logs handler failures on the UI
                // thread and the outer one logs failures of the dispatch itself.
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        evtShowProgress?.Invoke(sender, e);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObSaveMessageAsText_evtBack(object sender, EventArgs e)
        {
            try
            {
                // Closes the popup on the UI thread; ShowPopUp(false) collapses it and empties its
                // container.
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        ShowPopUp(false);
                    }
                    catch (Exception ef)
                    {
                        Console.WriteLine(ef.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtUpdateMicStatus(object sender, EventArgs e)
        {
            try
            {
                evtUpdateMicStatus?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtMultipleFileAttached(object sender, EventArgs e)
        {
            try
            {
                evtMultipleFileAttached?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtRefreshAvailablity(object sender, EventArgs e)
        {
            try
            {
                evtRefreshAvailablity?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                evtUpdateStatus?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtShowMemberImage(object sender, EventArgs e)
        {
            // The relays from here to the topic events have no try/catch, so host handler
            // exceptions reach the master.
            evtShowMemberImage?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtUpdateInvitationCount(object sender, EventArgs e)
        {
            evtUpdateInvitationCount?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtRemoveTopics(object sender, EventArgs e)
        {
            try
            {
                evtRemoveTopics?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtInvitation(object sender, EventArgs e)
        {
            evtInvitation?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtAddTopic(object sender, EventArgs e)
        {
            evtAddTopic?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtProfilePic(object sender, EventArgs e)
        {
            evtProfilePic?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtAddActivity(object sender, EventArgs e)
        {
            evtAddActivity?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtAddFile(object sender, EventArgs e)
        {
            evtAddFile?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtAddTask(object sender, EventArgs e)
        {
            evtAddTask?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtUpdateMemberStatus(object sender, EventArgs e)
        {
            evtUpdateMemberStatus?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtUpdateTimeOut(object sender, EventArgs e)
        {
            evtUpdateTimeOut?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtUpdateTopicNotification(object sender, EventArgs e)
        {
            evtUpdateTopicNotification?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtSelectTopicId(object sender, EventArgs e)
        {
            evtSelectTopicId?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtRefreshNotes(object sender, EventArgs e)
        {
            try
            {

                // The master raises this event with a community id as sender. The matching
                // community details object becomes the sender of evtSelectCom, and an unknown id
                // raises nothing.
                int intIndex = obMessageMaster.obMessageLogic.lstComDetails.FindIndex(k => k.strId == sender.ToString());
                if (intIndex != -1)
                {
                    evtSelectCom?.Invoke(obMessageMaster.obMessageLogic.lstComDetails[intIndex], null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtAppTopicRefresh(object sender, EventArgs e)
        {
            evtAppTopicRefresh?.Invoke(sender, e);
        }
        private void ObMessageMaster_evtLoadedMessageFirst(object sender, EventArgs e)
        {
            try
            {
                // Forwards the first-load notification; any exception, including one from the host
                // handler, is logged.
                evtLoadedMessageFirst(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ObMessageMaster_evtConversationView(object sender, EventArgs e)
        {
            try
            {
                // Always asks for a newly built member list; a sender that is not
                // DialogueVisualPanelData becomes null through the as cast.
                OnDisplayMemberList(true, sender as DialogueVisualPanelData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtMultipleForwrad(object sender, EventArgs e)
        {
            try
            {
                // The master raises multi-forward with its own send arguments, and they go
                // straight into its multiple-send method.
                obMessageMaster.MsgSend_evtMultipleSendMsg(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtForwardSend(object sender, EventArgs e)
        {
            try
            {
                obMessageMaster.onClickSend(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageMaster_evtSelectCon(object sender, EventArgs e)
        {
            evtSelectCon?.Invoke(sender, e);
        }

        private void ObMessageMaster_evtShowNotificationBallon(object sender, EventArgs e)
        {
            evtShowNotificationBallon?.Invoke(sender, e);
        }

        /// <summary>
        /// Shows the main message send control again, e.g. after another action has closed it.
        /// </summary>
        public void onShowMainMessageSend(object sender, EventArgs e)
        {
            try
            {
                // A null EventArgs shows the send control disabled and any non-null args enable
                // it; raising the event with EventArgs.Empty, for example, passes true as the
                // fourth argument.
                bool canIsEnabled = true;
                if (e == null) canIsEnabled = false;
                obMessageMaster.MainMsgSendVisiblity(false, false, false, canIsEnabled, true);
            }
            catch (Exception ex)
            {
                // Unlike most handlers here, errors are shown in a message box, and only when
                // blDisplayException is set; otherwise they are dropped.
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "onShowMainMessageSend");
            }
        }
        private void ObMC_evtDisplayMessageList(object sender, EventArgs e)
        {
            try
            {
                // The master passes a bool as sender, and it becomes DisplayMessageList's
                // argument; a sender that is not a bool throws in the cast and is logged.
                this.DisplayMessageList((bool)sender);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "Library Fun"

        public void UpdateSessionInfo(string strSession, string strMemberId, string strMessageAPIId, string strUserName,
          string strUTCTimeOffset, DateTime dtLoginTime)
        {
            try
            {
                // Updates the shared session in place and creates it only when absent. Settings,
                // paths and messages stay untouched, unlike IntitialzeDialogueLibrary, which
                // replaces the session object.
                if (DialogueLibCommonStaticData.obSessionStatus == null)
                {
                    DialogueLibCommonStaticData.obSessionStatus = new SessionStatus();
                }
                DialogueLibCommonStaticData.obSessionStatus.datSessiondate = dtLoginTime;
                DialogueLibCommonStaticData.obSessionStatus.strMemberId = strMemberId;
                DialogueLibCommonStaticData.obSessionStatus.strMemberAPIId = strMessageAPIId;
                DialogueLibCommonStaticData.obSessionStatus.strPassword = "";
                DialogueLibCommonStaticData.obSessionStatus.strPIN = "";
                DialogueLibCommonStaticData.obSessionStatus.strSessionStatus = strSession;
                DialogueLibCommonStaticData.obSessionStatus.strUserName = strUserName;
                DialogueLibCommonStaticData.obSessionStatus.strUTCTimeOffset = strUTCTimeOffset;
                // Each link is checked because UpdateSession calls this method, and the master can
                // be null then.
                if (obMessageMaster != null && obMessageMaster.obMessageLogic != null && obMessageMaster.obMessageLogic.obDialogueAssistantLogic != null)
                {
                    obMessageMaster.obMessageLogic.obDialogueAssistantLogic.SetSessionId(strSession);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Created On : 17/03/2017
        /// This fun intialze the DLL, with data
        /// </summary>
        /// <param name="strSession"></param>
        /// <param name="strMemberId"></param>
        /// <param name="strMessageAPIId"></param>
        /// <param name="strUserName"></param>
        /// <param name="strUTCTimeOffset"></param>
        /// <param name="dtLoginTime"></param>
        public void IntitialzeDialogueLibrary(string strSession, string strMemberId, string strMessageAPIId, string strUserName,
            string strUTCTimeOffset, DateTime dtLoginTime,
            string strBasePathDialogueLib, Dictionary<string, string> dicText, bool isTopToBottomList,
        bool isMessageEditInScroll, bool isShowCommunities, bool isShowConversation, bool isShowTopics, bool isResetMessages,
        bool isArchive, bool isDateArchive, bool isShowLeftPanelInLibrary,
        bool isFullScreenInApp, bool isBottomMessageDisplay,
        bool isReuiredTopicsForAll, bool isAllRequired, bool isShowTopicsContext, bool isMsgEditInAll4Conversation,
        bool isBadgeRequiredInAll, bool isImageAutoView, bool isArchiveEnable, bool isAddTopic,
        int intLoginOption, string strCommunityTabName, string strConversationTabName,
        string strTopicsTabName, string strConversationOrTopic, string strCommunityDisplay,
        string strAutoDownalodSettings, string strDownloadFolder, int intDownloadType,
        List<DialogueVisualPanelData> lstMenuItem)
        {
            // Prepares the library for a signed-in user. It replaces the static texts, session and
            // settings, derives and creates folder paths, resets or archives stored messages, sets
            // up the master and starts its first load, then puts the master into BaseGrid on the
            // UI thread. obCommonFun must exist, so the constructor must have run. With a null
            // master, as after logout, the folder steps still run but archiving, setup and the
            // first load are skipped.
            try
            {
                // isDateArchive goes to the master first, so the archive branch below and later
                // UpdateSession calls use the same archive mode.
                if (obMessageMaster != null)
                    obMessageMaster.obMessageLogic.isDateArchive = isDateArchive;

                DialogueLibCommonStaticData.dicAllTexts = dicText;
                DialogueLibCommonStaticData.obSessionStatus = new SessionStatus()
                {
                    datSessiondate = dtLoginTime,
                    strMemberId = strMemberId,
                    strMemberAPIId = strMessageAPIId,
                    strPassword = "",
                    strPIN = "",
                    strSessionStatus = strSession,
                    strUserName = strUserName,
                    strUTCTimeOffset = strUTCTimeOffset
                };
                // The archive flag is stored as 1 or 0, and IntitialzeArchiveDialogueLibrary opens
                // the local archive only for 1. Notifications and message shadow are set to false
                // and the language is the library default, whatever the host passes.
                DialogueLibCommonStaticData.obSettingDetails = new SettingDetails()
                {
                    blAutoDisplay = isImageAutoView,
                    blEnableNotification = false,
                    blMessageShadow = false,
                    intArchive = isArchiveEnable ? 1 : 0,
                    intLoginOption = intLoginOption,
                    strAutoDownload = strAutoDownalodSettings,
                    strSelectedLanguage = DialogueLibCommonStaticData.strDefaultLanguage,
                    strDownloadFolder = strDownloadFolder,
                    intDownloadFolderType = intDownloadType
                };
                // Paths are joined by plain string concatenation, so strBasePathDialogueLib needs
                // a trailing backslash: with C:\Data\ the base becomes C:\Data\DialogueLibrary\
                // and the emoji folder C:\Data\DialogueLibrary\Emojis\.
                DialogueLibCommonStaticData.strBasePath = strBasePathDialogueLib + "DialogueLibrary\\";
                DialogueLibCommonStaticData.strEmojisPath = DialogueLibCommonStaticData.strBasePath + "Emojis\\";
                DialogueLibCommonStaticData.strAppDataPath = DialogueLibCommonStaticData.strBasePath + "AppData\\";
                DialogueLibCommonStaticData.strPathUpload = DialogueLibCommonStaticData.strBasePath + "Uploads\\";
                DialogueLibCommonStaticData.strPathQueueUpload = DialogueLibCommonStaticData.strBasePath + "QueueUpload\\";
                DialogueLibCommonStaticData.strPathTextsFolder = DialogueLibCommonStaticData.strBasePath + "Texts\\";
                DialogueLibCommonStaticData.strPathCaptureFolder = DialogueLibCommonStaticData.strBasePath + "Capture\\";
                DialogueLibCommonStaticData.strPathUserFolder = DialogueLibCommonStaticData.strBasePath + "User\\";
                //folder creation
                if (!System.IO.Directory.Exists(DialogueLibCommonStaticData.strBasePath))
                {
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strBasePath);
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strEmojisPath);
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strAppDataPath);
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strPathUpload);
                }
                else
                {
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strEmojisPath);
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strAppDataPath);
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strPathUpload);
                }

                // Builds the formatter's Unicode table from the emoticons path held in the static
                // data.
                Formatting.MakeUnicodeLibrary(DialogueLibCommonStaticData.strEmoticonsPath);

                // Creates the folder for the member id that was just stored in the session.
                obCommonFun.UserFolderCreation(DialogueLibCommonStaticData.obSessionStatus.strMemberId, true);

                obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strPathQueueUpload);
                obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strPathCaptureFolder);

                // A reset archives drafts with refresh and deletes the config, messages and
                // autosave files but keeps community data. Otherwise, when archiving is requested
                // and a master exists, messages are archived by date or by community according to
                // isDateArchive.
                if (isResetMessages)
                {
                    CreateDefaultSystemData(true, false);
                }
                else
                {
                    if (isArchive && obMessageMaster != null)
                    {
                        if (isDateArchive)
                            obMessageMaster.obMessageLogic.ArchiveMessage(false);
                        else
                        {
                            obMessageMaster.obMessageLogic.ArchiveMessageAccCom(false);
                        }
                    }
                }
                if (obMessageMaster != null)
                {
                    // The assistant library and the view setup come before the first-load call
                    // below, and the master is added to the UI only after that call.
                    obMessageMaster.obMessageLogic.CreateAssitantLibrary();
                    obMessageMaster.SetupMessageMaster(isTopToBottomList, isMessageEditInScroll, isShowCommunities, isShowConversation,
                        isShowTopics, isDateArchive, isShowLeftPanelInLibrary, isBottomMessageDisplay,
                        isReuiredTopicsForAll, isAllRequired, isShowTopicsContext, isMsgEditInAll4Conversation, isBadgeRequiredInAll, isAddTopic, null, strCommunityTabName, strConversationTabName,
                        strTopicsTabName, strConversationOrTopic, strCommunityDisplay, lstMenuItem);
                    // first load (communities, conversations, messages); it starts the poll thread
                    obMessageMaster.obMessageLogic.CallUpdateMessageThread(false, false, true, false, false, true, true, obMessageMaster.Dispatcher);
                }
                 

                // Adding to BaseGrid is marshalled to the UI thread with Dispatcher.Invoke. When
                // the host is not full screen, PopUpGrid is taken out of MainGrid; the host can
                // still reach that grid through GetPopUpGrid and as the sender of the popup
                // events.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        BaseGrid.Children.Add(obMessageMaster);
                        if (!isFullScreenInApp)
                            MainGrid.Children.Remove(PopUpGrid);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public Grid GetPopUpGrid()
        {
            // Gives the host the popup grid, which it needs when initialisation has removed the
            // grid from MainGrid.
            return PopUpGrid;
        }
        public MessageLeftPanel GetLeftPanel()
        {
            // There is no guard, so after logout this throws to the caller.
            return obMessageMaster.obMsgLeftPanel;
        }
        /// <summary>
        /// Created On : 17/12/2016
        /// Updates the session data of the DLL
        /// </summary>
        /// <param name="strSession"></param>
        /// <param name="strMemberId"></param>
        /// <param name="strMessageAPIId"></param>
        /// <param name="strUserName"></param>
        /// <param name="strUTCTimeOffset"></param>
        /// <param name="dtLoginTime"></param>
        public void UpdateSession(string strSession, string strMemberId, string strMessageAPIId, string strUserName,
            string strUTCTimeOffset, DateTime dtLoginTime, bool isResetMessages, bool isArchive)
        {
            // Runs when the host renews the session. It resets or archives stored messages, prunes
            // old messages, stores the new session values and then lets the master's logic react.
            // When not resetting, the archive mode comes from the master's isDateArchive, set
            // during initialisation. Each master step is skipped when the master or its logic is
            // null.
            try
            {
                // This reset passes false for draft refresh, unlike the reset during
                // initialisation; community data is kept in both.
                if (isResetMessages)
                    CreateDefaultSystemData(false, false);
                else
                {
                    if (obMessageMaster != null && obMessageMaster.obMessageLogic != null)
                    {
                        if (obMessageMaster.obMessageLogic.isDateArchive)
                            obMessageMaster.obMessageLogic.ArchiveMessage(false);
                        else
                        {
                            obMessageMaster.obMessageLogic.ArchiveMessageAccCom(false);
                        }
                    }
                }
                if (obMessageMaster != null && obMessageMaster.obMessageLogic != null)
                {
                    obMessageMaster.obMessageLogic.RemoveOldMessages(Dispatcher); 
                }

                // Session values are stored only after archiving and pruning, and
                // UpdateOnSessionUpdate runs last, after UpdateSessionInfo has passed the new
                // session id to the assistant logic.
                UpdateSessionInfo(strSession, strMemberId, strMessageAPIId, strUserName, strUTCTimeOffset, dtLoginTime);

                if (obMessageMaster != null && obMessageMaster.obMessageLogic != null) {
                    obMessageMaster.obMessageLogic.UpdateOnSessionUpdate(Dispatcher);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void SelectCommunity(string strCommunityId)
        {
            try
            {
                // Host entry point: the id goes through the same path as a community icon click,
                // with null event args.
                onClickComIcon1(strCommunityId, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        public void ResetAllSelection()
        {
            try
            {
                // Clears the master's selection by calling its reset handler with null arguments.
                obMessageMaster.CommonStaticData_evtResetSelection(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// this is the event for the community images and community text click
        /// </summary>
        private void onClickComIcon1(object sender, EventArgs e)
        {
            try
            {
                // The sender must be the community id string; any other type throws in the cast
                // and is logged.
                string strTag = (string)sender;
                if (obMessageType == MessagesType.live)
                {
                    // In live mode the id is looked up in the master's community list and its
                    // position is passed as text: an id found at position 2 calls CliCkForCom("2",
                    // id, "", true, details), and an unknown id does nothing.
                    var intIndex = obMessageMaster.obMessageLogic.lstComDetails.FindIndex(k => k.strId == strTag);
                    if (intIndex != -1)
                    {
                        obMessageMaster.CliCkForCom(intIndex.ToString(), strTag, "",
                                   true, obMessageMaster.obMessageLogic.lstComDetails[intIndex]);
                    }
                }
                else if (obMessageType == MessagesType.localarchive)
                {
                    // Archive modes search the archive community list and pass the name instead of
                    // an index. A tag with no match gives null, the next line then throws, and the
                    // catch logs it.
                    DialogueVisualPanelData obComIcicon = obMsgArch.obMessageLogic.lstArchiveCommunities.ToList().
                      Find(k => k.strId == strTag);
                    obMsgArch.CliCkForCom("", obComIcicon.strId, obComIcicon.strName, true, null);
                }
                else
                {
                    // Every type other than live and local archive goes to the online archive
                    // master, so obMsgOnlineArch must exist by then.
                    DialogueVisualPanelData obComIcicon = obMsgOnlineArch.obMessageLogic.lstArchiveCommunities.ToList().
                          Find(k => k.strId == strTag);
                    obMsgOnlineArch.CliCkForCom("", obComIcicon.strId, obComIcicon.strName, true, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void ResetFilters()
        {
            try
            {
                // Filters are reset only when community details have been loaded.
                if (obMessageMaster != null && obMessageMaster.obMessageLogic != null && obMessageMaster.obMessageLogic.lstComDetails!=null)
                {
                    obMessageMaster.ResetFilters();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        
        private void ChangeVisiblityProgress(bool blVisiblity)
        {
            try
            {
                // Raises evtShowProgress with the visibility bool as sender and null args, the
                // form the host gets from most progress paths.
                evtShowProgress?.Invoke(blVisiblity, null); 
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Created On : 19/03/2017
        /// Circular progress bar visiblity over all function for the DLL
        /// </summary>
        public void ShowCircularProgress(object sender, VisibleArgs e)
        {
            try
            {
                // Unwraps the VisibleArgs flag so the host receives a bool sender.
                ChangeVisiblityProgress(e.blVisiblity);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ShowCircularProgress");
            }
        }
        /// <summary>
        /// Created On  : 16/03/2017
        /// Function to clean the delay when clicking the logout 
        /// </summary>
        public void OnClickSignout1(object sender, EventArgs e)
        {
            try
            {
                // The master's logout event becomes evtSessionExpire, not evtSignOut, and the host
                // decides what follows. ThreadAbortException is caught without showing a message
                // box.
                evtSessionExpire?.Invoke(sender, e);
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SignoutClick");
            }
        }
        #region "Signout Action"

        public void SignOut()
        {
            try
            {
                // Posts the logout request to the "oldbase" URL with the default timeout, as
                // name/value pairs that include the session id. The response is not inspected, and
                // local cleanup follows. If the post throws, logoutFun is never reached, and the
                // error shows only when blDisplayException is set.
                string returnResult = new WebServiceAPI().GetPost(DialogueLibCommonStaticData.dicBaseURLs["oldbase"], DialogueLibCommonStaticData.intDefaultTimeOut, new string[]
                {
                    "a","logout",
                    "m","2",
                    "u",DialogueLibCommonStaticData.obSessionStatus.strSessionStatus
                });
                logoutFun();
            }
            catch (ThreadAbortException) { }

            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "CommonControlSignoutFun");
            }
        }

        public void logoutFun()
        {
            try
            {
                // Local teardown runs in this order: archive and delete stored data including
                // communities, notify the host, stop the master's run flag, empty the send queues
                // and message list, drop the master and reset the static data.
                // CreateDefaultSystemData comes first because it needs the master, which is set to
                // null further down.
                CreateDefaultSystemData(true, true);
                // Dispatcher.Invoke blocks until LogOutDelegateFun has reset the static data and
                // raised evtSignOut, so the host's handler runs before the master's state is
                // cleared below.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    LogOutDelegateFun(1);
                }));

                if (obMessageMaster != null)
                {
                    try
                    {
                        // Clears the run flag on the master's logic before its queues and lists
                        // are emptied.
                        obMessageMaster.obMessageLogic.blThreadRun = false;
                    }
                    catch (ThreadAbortException) { }

                    // Pending sends with and without files are emptied, and the signout and
                    // upload-stop values go back to false and 0 before the master is dropped.
                    if (obMessageMaster.obMessageLogic.obMessageSend != null)
                    {
                        if (obMessageMaster.obMessageLogic.obMessageSend.lstSendingMsgWithoutFile != null)
                            obMessageMaster.obMessageLogic.obMessageSend.lstSendingMsgWithoutFile.Clear();

                        if (obMessageMaster.obMessageLogic.obMessageSend.lstSendingMsgWithFile != null)
                            obMessageMaster.obMessageLogic.obMessageSend.lstSendingMsgWithFile.Clear();

                        obMessageMaster.obMessageLogic.obMessageSend.blSignout = false;

                        if (obMessageMaster.obMessageLogic.obMessageSend.obUploadWebServiceAPI != null)
                        {
                            obMessageMaster.obMessageLogic.obMessageSend.obUploadWebServiceAPI.intSignoutStopUpload = 0;
                        }
                    }
                    if (obMessageMaster.obMessageLogic != null)
                    {
                        obMessageMaster.obMessageLogic.lstMsgDetails.Clear(); 
                    }
                }
                // From here the control has no master; wrappers with a null check do nothing and
                // most others throw into their catch blocks.
                obMessageMaster = null;
                DialogueLibCommonStaticData.resetVariable(Dispatcher);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "logoutFun");
            }
        }

        public void CreateDefaultSystemData(bool needToRefreshDraft, bool canDeleteCommunities)
        {
            // Archives drafts through the master, then deletes stored files: the app config, the
            // member's messages file, the autosave file and, when canDeleteCommunities is true,
            // the communities file and the member's recipient folder. Initialisation and
            // UpdateSession pass false so community data survives; logoutFun passes true.
            try
            {
                //when logout user has not used Any draft, Archive the all.
                //These is don inorder avoid of using OLd dratfs
                if (obMessageMaster != null)
                {
                    if (obMessageMaster.obMessageLogic.isDateArchive)
                        obMessageMaster.obMessageLogic.ArchiveMessage(needToRefreshDraft);
                    else
                    {
                        obMessageMaster.obMessageLogic.ArchiveMessageAccCom(needToRefreshDraft);
                    }
                }
                //Remove the configuration Details file
                string strAppConfigFile = DialogueLibCommonStaticData.strBasePath + "AppConfig.bin";
                // Each delete is guarded by an existence check, so a missing file is not an error;
                // any other IO failure stops the remaining deletes and is only logged.
                if (System.IO.File.Exists(strAppConfigFile))
                    System.IO.File.Delete(strAppConfigFile);

                //Remove old messages file
                if (System.IO.File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName))
                    System.IO.File.Delete(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName);

                if (canDeleteCommunities) {

                    //Remove old communities file
                    if (System.IO.File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + "CommunitiesDetails.bin"))
                        System.IO.File.Delete(DialogueLibCommonStaticData.strPathMemberIdFolder + "CommunitiesDetails.bin");

                    //Remove old communities + Member details folder
                    if (System.IO.Directory.Exists(DialogueLibCommonStaticData.strPathMemberIdRecipientFolder))
                    {
                        // The delete is recursive, so the whole recipient folder tree for the
                        // member is removed.
                        System.IO.Directory.Delete(DialogueLibCommonStaticData.strPathMemberIdRecipientFolder, true);                         
                    }
                }


                if (System.IO.File.Exists(DialogueLibCommonStaticData.strBasePath + "AutoSave.bin"))
                    System.IO.File.Delete(DialogueLibCommonStaticData.strBasePath + "AutoSave.bin");

                // The upload folder is recreated at the end, and only when the helper exists.
                if (obCommonFun != null)
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strPathUpload);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void LogOutDelegateFun(int temp)
        {
            try
            {
                // Static data is reset before evtSignOut is raised, so the host's handler sees the
                // reset state; the event carries a null sender and null args.
                DialogueLibCommonStaticData.resetVariable(Dispatcher);
                evtSignOut?.Invoke(null, null);
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "LogoutDel");
            }
        }
        #endregion

        private void DisplayMessageList(bool blUpdateFileViewer = true)
        {
            try
            {
               
                // Marks the message page as current, which makes the link and GIF views save the
                // message scroll offset, and sets the message notification count to zero.
                DialogueLibCommonStaticData.strCurrentPage = "Message";
                DialogueLibCommonStaticData.intMessageNotificationCount = 0;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DisplayMessageList");
            }
        }

        #region "Dialogue Librarry load functions For  all Functions"
        /// <summary>
        /// Created On : 17/04/2016
        /// Notification funcaiton will be called when ever a new notificaiton 
        /// to the UI enter the notfication.NEW MESSAGE WILL NOT contains
        /// anything becasue it is common for all application
        /// </summary>
        private void ObMCevtNotification(object sender, EventArgs e)
        {
            try
            {
                // Passes the notification to the host; failures show a message box only when
                // blDisplayException is set.
                evtShowNotification?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObMCevtNotification");
            }
        }
        /// <summary>
        /// Created On : 17/03/2017
        /// This will be usefull to open the URLin the APP
        /// </summary>  
        private void onOpenLinkDown(object sender, ClsBrowserControl e)
        {
            try
            {
                // File type 0 opens the URL in the external browser and returns without touching
                // the popup. Any other type builds a new in-app web view for that URL and type,
                // replacing the previous one, and closing it routes to ObDiaWebevtClose.
                if (e.intFileType == 0)
                {
                    obCommonFun.DisplayLinkInBrowser(e.strURL);
                    return;
                }
                else
                {
                    obDiaWeb = null;
                    obDiaWeb = new DiaWebBrowser();
                    obDiaWeb.intTypeFile = e.intFileType;
                    obDiaWeb.strLinkUrl = e.strURL;
                    obDiaWeb.evtClose += ObDiaWebevtClose;
                }
                // The scroll offset is saved before the popup covers the list, and only on the
                // message page; obMessageMaster must exist here.
                if (DialogueLibCommonStaticData.strCurrentPage == "Message")
                    DialogueLibCommonStaticData.dbScrolVertivalPos = obMessageMaster.MessageScroll.VerticalOffset;

                obDiaWeb.DisplayData();

                // ShowPopUp(true) clears the container, so it must run before the web view is
                // added.
                ShowPopUp(true);
                PopupContainerGrid.Children.Add(obDiaWeb);
                if (!DialogueLibCommonStaticData.isMinimizeMode)
                {
                    // The host gets PopUpGrid as sender unless the app is minimised.
                    evtOpenLinkDown?.Invoke(PopUpGrid, e);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Setting the POP Up total view visible / hides according to the YES OR NO logic 
        /// </summary>
        /// <param name="blVisiblity"></param>
        private void ShowPopUp(bool blVisiblity)
        {
            try
            {
                // The close image is always made visible, so callers that want it hidden, such as
                // video full screen, collapse it afterwards.
                CloseImg.Visibility = Visibility.Visible;
                if (blVisiblity)
                {
                    PopUpGrid.Visibility = Visibility.Visible;
                    PopupContainerGrid.Children.Clear();
                }
                else
                {
                    // Hiding puts the header rows back to 24 and 10 units and empties the
                    // container, so the next popup starts from the same layout.
                    PopUpGrid.RowDefinitions[0].Height = new GridLength(24);
                    PopUpGrid.RowDefinitions[1].Height = new GridLength(10);
                    PopUpGrid.Visibility = Visibility.Collapsed;
                    PopupContainerGrid.Children.Clear();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Created On : 20/03/2017
        /// Called when the community details have been loaded
        /// </summary>
        private void ObMC_evtGetCommunityDetails(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObMC_evtGetCommunityDetails - ");
            }
        }
        /// <summary>
        /// Created On : 17/03/2017
        /// Open a GIf In Dialogue Lib to See it 
        /// </summary>
        private void ObMC_evtGifDisplay(object sender, EventArgs e)
        {
            try
            {
                // The sender is the GIF source as text. The scroll offset is saved only when the
                // message page is current and both the master and its scroll viewer exist, and
                // then the viewer goes into the cleared popup.
                GifFullScreen obGif = new GifFullScreen(sender.ToString());
                if (DialogueLibCommonStaticData.strCurrentPage == "Message")
                    if (obMessageMaster != null)
                        if (obMessageMaster.MessageScroll != null)
                            DialogueLibCommonStaticData.dbScrolVertivalPos = obMessageMaster.MessageScroll.VerticalOffset;

                ShowPopUp(true);
                PopupContainerGrid.Children.Add(obGif);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObMC_evtGifDisplay");
            }
        }
        /// <summary>
        /// Created On : 18/03/2017
        /// Evnnt to Edit the image
        /// </summary>
        private void ObMC_evtImageEdit(object sender, EventArgs e)
        {
            try
            {
                // The sender must be the message TextBlock: its Tag, as text, and its Text go to
                // the editor, and any other sender type throws and is reported by the catch. The
                // editor works in the Temp and Orignal folders under the base path and gets the
                // static feature settings.
                TextBlock TxtOwnMsg = (TextBlock)sender;

                ImageEditUC obImageEditUC = new ImageEditUC(DialogueLibCommonStaticData.strBasePath + "ImageEdit\\Temp\\",
                    DialogueLibCommonStaticData.strBasePath + "ImageEdit\\Orignal\\",
                    TxtOwnMsg.Tag.ToString(), TxtOwnMsg.Text, DialogueLibCommonStaticData.strImageEditorFeature, 
                    DialogueLibCommonStaticData.strImageEditorFeatureValue, DialogueLibCommonStaticData.blDisplayException);
                obImageEditUC.evtSelectNewFile += ObImageEditUC_evtSelectNewFile;
                obImageEditUC.evtSelectOldFile += ObImageEditUC_evtSelectOldFile;
                ShowPopUp(true);
                PopupContainerGrid.Children.Add(obImageEditUC);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObMC_evtImageEdit");
            }
        }
        /// <summary>
        /// Created On : 20/03/2017
        /// Image change done 
        /// </summary>
        private void ObImageEditUC_evtSelectOldFile(object sender, EventArgs e)
        {
            try
            {
                // Choosing the old file first removes the image attached in the send control, when
                // one exists, and then closes the popup; choosing a new file only closes it.
                if (obMessageMaster != null && obMessageMaster.obMessageLogic != null && obMessageMaster.obMessageLogic.MsgSend != null)
                {
                    obMessageMaster.obMessageLogic.MsgSend.DeleteImg_MouseLeftButtonDown(null, null);
                }
                CloseImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObImageEditUC_evtSelectOldFile");
            }
        }

        /// <summary>
        /// Created On : 20/03/2017
        /// Image change done 
        /// </summary>
        private void ObImageEditUC_evtSelectNewFile(object sender, EventArgs e)
        {
            try
            {
                CloseImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObImageEditUC_evtSelectNewFile");
            }
        }

        /// <summary>
        /// Created On : 19/03/2017
        /// Dialogue Link view close
        /// </summary>
        private void ObDiaWebevtClose(object sender, EventArgs e)
        {
            try
            {
                CloseImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObDiaWebevtClose");
            }
        }
        /// <summary>
        /// Created On : 19/03/2017
        /// gif close operation
        /// link open close function
        /// </summary>
        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // HideBrowser(1) closes whatever the popup shows and, when a link or GIF was open,
                // marks the message page current again; the host is then told unless the app is
                // minimised. The close handlers call this method with null arguments.
                HideBrowser(1);
                if (!DialogueLibCommonStaticData.isMinimizeMode)
                {
                      evtCloseFileViewer?.Invoke(PopUpGrid, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// for internet disconnection handling
        /// </summary>
        private void ObMC_evtInternetUpdate(object sender, EventArgs e)
        {
            try
            {
                // The sender is an int status. The host event and the resend step both run on the
                // UI thread; a sender that is not an int throws after the host event has already
                // fired, and the inner catch logs it.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        evtUpdateInternet?.Invoke(sender, e);
                        UpdateInternetStatus((int)sender);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObMC_evtInternetUpdate");
            }
        }
        /// <summary>
        /// Created On : 30/07/2016
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion
        /// <summary>
        /// for updatintg internet status
        /// </summary>
        /// <param name="intInternetStatus"></param>
        private void UpdateInternetStatus(int intInternetStatus)
        {
            try
            {
                // Only status 1 does anything here: it calls onThreadSendMsg(true) on the send
                // object when the master and its send object exist. Other values are only
                // forwarded to the host.
                if (intInternetStatus == 1)
                {
                    if (obMessageMaster != null)
                    {
                        if (obMessageMaster.obMessageLogic.obMessageSend != null)
                        {
                            obMessageMaster.obMessageLogic.obMessageSend.onThreadSendMsg(true);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateInternetStatus");
            }
        }
        /// <summary>
        /// Function to hide the browser
        /// called from outside too
        /// </summary>
        /// <param name="intOpenMessage"></param>
        public void HideBrowser(int intOpenMessage)
        {
            try
            {
                GifFullScreen obgif = null;
                // A GIF view is detected by checking the first popup child. When a web view or GIF
                // was showing, the internet value is refreshed, the web view is dropped and the
                // GIF animation is stopped and released; passing 1 also marks the message page
                // current.
                if (PopupContainerGrid.Children[0] is GifFullScreen)
                {
                    obgif = (GifFullScreen)PopupContainerGrid.Children[0];
                }
                if (obDiaWeb != null || obgif != null)
                {
                    obCommonFun.GetInternetValue();
                    obDiaWeb = null;
                    if (obgif != null && obgif.mediaGif != null)
                    {
                        obgif.mediaGif.StopAnimation();
                        obgif.mediaGif = null;
                        obgif = null;
                    }
                    if (intOpenMessage == 1)
                    {
                        if (obMessageMaster != null)
                        {
                            DisplayMessageList();
                        }
                    }
                }
                // The popup is collapsed and emptied whenever the checks above complete without
                // throwing.
                ShowPopUp(false);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "HideBrowser");
            }
        }

        /// <summary>
        /// Created On : 23/03/2017
        /// Function to create and add a video player
        /// </summary>
        private void ObjVideoPlayer_evtFullSreen(object sender, EventArgs e)
        {
            try
            {
                // The player raises this event with itself as sender; null EventArgs means enter
                // full screen, and anything else means leave it.
                VideoPlayer obVideoPlayer = (VideoPlayer)sender;
                if (e == null)
                {
                    // A WPF element can have only one parent, so the player's Grid parent is
                    // recorded and cleared before the player moves into the popup. If the parent
                    // is not a Grid, nothing is recorded and the player is not put back when full
                    // screen ends.
                    gridLast = (obVideoPlayer.Parent is Grid) ? obVideoPlayer.Parent as Grid : null;
                    if (gridLast != null)
                    {
                        gridLast.Children.Clear();
                    }

                    ShowPopUp(true);
                    // Collapsed after ShowPopUp, which always shows the close image.
                    CloseImg.Visibility = Visibility.Collapsed;
                    PopupContainerGrid.Children.Add(obVideoPlayer);
                }
                else
                {
                    // Leaving full screen hides and empties the popup, which detaches the player,
                    // and then puts it back into the recorded grid.
                    ShowPopUp(false);
                    if (gridLast != null)
                        gridLast.Children.Add(obVideoPlayer);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region "Dialogue Librarry load functions For Normal  Functions"
        /// <summary>
        /// Created On : 28-06-2016
        /// Funciton to initialze the data 
        /// </summary>
        public void IntitialzeArchiveDialogueLibrary(
         bool isTopToBottomList,
        bool isMessageEditInScroll, bool isShowCommunities, bool isShowConversation, bool isShowTopics, bool isResetMessages,
        bool isArchive, bool isDateArchive, bool isShowLeftPanelInLibrary,
        bool isFullScreenInApp, bool isBottomMessageDisplay,
        bool isReuiredTopicsForAll, bool isAllRequired, bool isShowTopicsContext, bool isMsgEditInAll4Conversation,
        bool isBadgeRequiredInAll, string strCommunityTabName, string strConversationTabName,
       string strTopicsTabName, string strConversationOrTopic,   
            string strActions, string strCommunityDisplay,
        List<DialogueVisualPanelData> lstMenuItem)
        {
            // Opens the local archive view only when archiving is enabled in the settings and the
            // member's archive details file exists; otherwise the default archive view replaces
            // the content. The live master must exist, because the archive master takes its
            // community lists and send object.
            try
            {
                // Progress is hidden first, with false as sender.
                evtShowProgress?.Invoke(false, null);
                if (DialogueLibCommonStaticData.obSettingDetails.intArchive == 1)
                {
                  
                    string strArachiveFile = DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt";
                    if (System.IO.File.Exists(strArachiveFile))
                    {
                        obMsgArch = new MessageMaster(strTypeOfMessageUpdate, MessagesType.localarchive, null, strActions, null, null,
                            false, false, true, false, false);
                        // Community lists come from the live master, so the archive view has the
                        // same communities without loading them itself.
                        obMsgArch.obMessageLogic.lstComPopUpData = obMessageMaster.obMessageLogic.lstComPopUpData;
                        obMsgArch.obMessageLogic.lstComDetails = obMessageMaster.obMessageLogic.lstComDetails;
                         
                        DialogueLibCommonStaticData.strCurrentPage = "Archive";
                        obMsgArch.evtOpenLinkDown += this.onOpenLinkDown;
                        // The archive's queue events feed messages back into the live master:
                        // single adds pass true and multiple adds pass false.
                        obMsgArch.evtArchQueueAdd += ObMsgArch_evtArchQueueAdd;
                        obMsgArch.evtArchQueueMultipleAdd += ObMsgArch_evtArchQueueMultipleAdd;
                        obMsgArch.evtDisable += ObMsgArch_evtDisable;
                        obMsgArch.evtUpdateStatus += ObMessageMaster_evtUpdateStatus;
                        obMsgArch.evtSelectedComLeftPanel += this.onClickComIcon1;

                        obMsgArch.evtVideoFullSreen += this.ObjVideoPlayer_evtFullSreen;
                        obMsgArch.evtProgressBarVisiblity += ObMsgArch_evtProgressBarVisiblity;
                        obMsgArch.evtSendPushNotification += this.ObMessageMaster_evtSendPushNotification;
                        obMsgArch.evtProfilePic += this. ObMessageMaster_evtProfilePic;

                        obMsgArch.SetupMessageMaster(isTopToBottomList, isMessageEditInScroll, isShowCommunities, isShowConversation,
                            isShowTopics, isDateArchive, isShowLeftPanelInLibrary, isBottomMessageDisplay,
                            isReuiredTopicsForAll, isAllRequired, isShowTopicsContext, isMsgEditInAll4Conversation, isBadgeRequiredInAll, false,
                            obMessageMaster.obMessageLogic.obMessageSend, strCommunityTabName, strConversationTabName,
                            strTopicsTabName, strConversationOrTopic, strCommunityDisplay, lstMenuItem);
                        // Replaces the live view in BaseGrid with the archive view; when the host
                        // is not full screen, PopUpGrid is taken out of MainGrid.
                        BaseGrid.Children.Clear();
                        BaseGrid.Children.Add(obMsgArch);
                        if (!isFullScreenInApp)
                            MainGrid.Children.Remove(PopUpGrid);
                    }
                    else
                    {
                        DisplayDefaultArchive();
                    }
                }
                else
                {
                    DisplayDefaultArchive();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMsgArch_evtProgressBarVisiblity(object sender, VisibleArgs e)
        {
            try
            {
                // Unwraps the visibility flag the same way ShowCircularProgress does.
                evtShowProgress?.Invoke(e.blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Created on:- 15/03/2017
        /// Loading the left panel in which we can switch between communities
        /// </summary>
        /// <returns></returns>
        public MessageLeftPanel GetArchiveLeftPanel()
        {
            MessageLeftPanel obMsg;
            try
            {
                // Returns null when the archive view was never created, because the null
                // dereference is caught here.
                obMsg = obMsgArch.obMsgLeftPanel;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return null;
            }
            return obMsg;
        }
        private void ObMsgArch_evtDisable(object sender, EventArgs e)
        {
            try
            {
                // Passes the raw sender to evtShowProgress, unlike the progress handlers that send
                // a bool.
                evtShowProgress?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMsgArch_evtArchQueueMultipleAdd(object sender, EventArgs e)
        {
            try
            {
                // The archive passes the message as sender and the live master queues it; false
                // marks a multiple add.
                obMessageMaster.AfterAddToQueue((NewMessageDetails1)sender, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMsgArch_evtArchQueueAdd(object sender, EventArgs e)
        {
            try
            {
                obMessageMaster.AfterAddToQueue((NewMessageDetails1)sender, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DisplayDefaultArchive()
        {  
            try
            {
                // Shows the placeholder archive view in place of whatever BaseGrid held.
                ArchiveDefault obDefaultView = new ArchiveDefault();
                BaseGrid.Children.Clear();
                BaseGrid.Children.Add(obDefaultView);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion


        /// <summary>
        /// Created On: 22/07/2016
        /// </summary>
        public void IntitialzeOnlineArchiveDialogueLibrary(
         bool isTopToBottomList,
        bool isMessageEditInScroll, bool isShowCommunities, bool isShowConversation, bool isShowTopics, bool isResetMessages,
        bool isArchive, bool isDateArchive, bool isShowLeftPanelInLibrary,
        bool isFullScreenInApp, bool isBottomMessageDisplay,
        bool isReuiredTopicsForAll, bool isAllRequired, bool isShowTopicsContext, bool isMsgEditInAll4Conversation,
        bool isBadgeRequiredInAll, string strCommunityTabName, string strConversationTabName,
        string strTopicsTabName, string strConversationOrTopic, 
            string strActions, string strCommunityDisplay,
        List<DialogueVisualPanelData> lstMenuItem
        )
        {
            try
            {
                // Unlike the local archive, there is no setting or file check. Each call builds a
                // new online archive master, wires its events, sets it up with the live master's
                // send object and swaps it into BaseGrid, so the live master must exist.
                evtShowProgress?.Invoke(false, null);
                {
                    obMsgOnlineArch = new MessageMaster(strTypeOfMessageUpdate, MessagesType.onlinearchive, null, strActions, null, null,
                        false, false, true, false, false);
                    // Marks the online archive as the current page, so the link and GIF views do
                    // not save the message scroll offset.
                    DialogueLibCommonStaticData.strCurrentPage = "OnlineArchive";
                    obMsgOnlineArch.evtOpenLinkDown += this.onOpenLinkDown;
                    obMsgOnlineArch.evtProgressBarVisiblity += ShowCircularProgress;
                    obMsgOnlineArch.evtArchQueueAdd += ObMsgOnlineArch_evtArchQueueAdd;
                    obMsgOnlineArch.evtDisable += ObMsgOnlineArch_evtDisable;
                    obMsgOnlineArch.evtSelectedComLeftPanel += this.onClickComIcon1;
                    obMsgOnlineArch.evtVideoFullSreen += this.ObjVideoPlayer_evtFullSreen;
                    obMsgOnlineArch.evtProfilePic += this.ObMessageMaster_evtProfilePic;
                    obMsgOnlineArch.evtUpdateStatus += ObMessageMaster_evtUpdateStatus;

                    obMsgOnlineArch.SetupMessageMaster(isTopToBottomList, isMessageEditInScroll, isShowCommunities, isShowConversation,
                        isShowTopics, isDateArchive, isShowLeftPanelInLibrary, isBottomMessageDisplay,
                        isReuiredTopicsForAll, isAllRequired, isShowTopicsContext, isMsgEditInAll4Conversation, isBadgeRequiredInAll, false,
                        obMessageMaster.obMessageLogic.obMessageSend, strCommunityTabName, strConversationTabName,
                        strTopicsTabName, strConversationOrTopic, strCommunityDisplay, lstMenuItem);
                    BaseGrid.Children.Clear();
                    BaseGrid.Children.Add(obMsgOnlineArch);
                    if (!isFullScreenInApp)
                        MainGrid.Children.Remove(PopUpGrid);
                }
              
                 
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Created on:- 15/03/2017
        /// Loading the left panel in which we can switch between communities
        /// </summary>
        /// <returns></returns>
        public MessageLeftPanel GetOnlineArchiveLeftPanel()
        {
            // There is no guard, so before IntitialzeOnlineArchiveDialogueLibrary has run this
            // throws to the caller.
            return obMsgOnlineArch.obMsgLeftPanel;
        }
        private void ObMsgOnlineArch_evtDisable(object sender, EventArgs e)
        {
            try
            {
                evtShowProgress?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMsgOnlineArch_evtArchQueueAdd(object sender, EventArgs e)
        {
            try
            {
                obMessageMaster.AfterAddToQueue((NewMessageDetails1)sender, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Created on :- 28/02/2017
        /// When there is no Archives availabe in the archive,this message will be displayed to user
        /// </summary>
        private void DisplayDefaulOnlineArchive()
        {
            try
            {
                // Shows the placeholder archive view in BaseGrid.
                ArchiveDefault obDefaultView = new ArchiveDefault();
                BaseGrid.Children.Clear();
                BaseGrid.Children.Add(obDefaultView);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public ObservableCollection<DialogueVisualPanelData> GetNotesActionList()
        {
            // Returns the host's notes actions, or null when no notes interface was given to the
            // constructor.
            if(obGetNotesInterface!=null)
            return obGetNotesInterface.GetNotesActionList();
            return null;
        }

        public void UpdateNewNote(NewMessageDetails1 obMSg, string strName,bool blNew, DialogueVisualPanelData obData)
        {
            try
            {
                // The note goes to the host's interface only when one was given.
                if (obGetNotesInterface != null)
                    obGetNotesInterface.UpdateNewNote(obMSg, strName, blNew, obData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        public void OnDisplayMemberList(bool blNewObject, DialogueVisualPanelData obConversationDt)
        {
            try
            {
                // Progress goes on first; DisplayMembersUI turns it off once the control is ready.
                ChangeVisiblityProgress(true);
                // The control is rebuilt whenever blNewObject is true or no control is kept yet;
                // otherwise the kept control is shown again.
                if (blNewObject || obMemberListUC == null)
                {

                    List<DialogueVisualPanelData> lstAvailablities = GetListofAvailablity();
                    obMemberListUC = null;
                        List<DialogueVisualPanelData> lstCommunityMemberDetails = null;
                        // Community member details are passed only for a live view with a selected
                        // community reference other than "0"; in every other case the control gets
                        // null.
                        if (obMessageType == MessagesType.live)
                        {
                            if (DialogueLibCommonStaticData.strSelectedComRef != "0")
                            {
                                if (obMessageMaster != null && obMessageMaster.obMessageLogic != null)
                                    lstCommunityMemberDetails = obMessageMaster.obMessageLogic.lstMemberDt;
                            }
                        }

                        // obMessageMaster must exist here, even for non-live views, because the
                        // popup data comes from it as a new list through ToList.
                        obMemberListUC = new ConversationMembersListUC(obClsQueueLogic, obConversationDt, lstCommunityMemberDetails,
                            lstAvailablities,
                            obMessageMaster.obMessageLogic.lstComPopUpData.ToList());
                        obMemberListUC.evtDisplayConversationMemberList += ObMemberListUC_evtDisplayMemberList;
                        obMemberListUC.evtProgress += obMemberViewUC_evtShowProgress;
                        obMemberListUC.evtView += ObMemberListUC_evtView;
                        obMemberListUC.evtBack += ObMemberListUC_evtBack;
                        obMemberListUC.evtDelete += ObMemberListUC_evtDelete;
                        obMemberListUC.evtUpdateStatus += ObMemberListUC_evtUpdateStatus;
                        DisplayMembersUI();
                }
                else
                {
                    if (blNewObject) {

                        obMemberListUC.ResetFilters();
                        obMemberListUC.DisplayConversationMemberOfServer(0, true);
                    }
                    else
                    {
                        // Reuses the control kept from an earlier call.
                        DisplayMembersUI();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMemberListUC_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                evtUpdateStatus?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void ObMemberListUC_evtDelete(object sender, EventArgs e)
        {
            try
            {
                // The sender is the conversation id string, and other senders are ignored. The
                // conversation is completed through the master's logic, then the member view is
                // closed on the UI thread.
                if (sender != null && sender is string)
                {
                    string strConversationId = sender.ToString();
                    obMessageMaster.obMessageLogic.CompleteConversation(strConversationId,Dispatcher);
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        ObMemberListUC_evtBack(null, null);
                    }));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMemberListUC_evtBack(object sender, EventArgs e)
        {
            try
            {
                // Tells the host to leave the member view and drops the control, so the next
                // OnDisplayMemberList builds a new one.
                evtConversationMembersBack?.Invoke(null, null);
                obMemberListUC = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void DisplayMembersUI()
        {
            try
            {
                // Clears the selected member, refreshes the count text from the current member
                // list, hides progress and hands the control to the host as sender. When the
                // control or its logic is missing, nothing runs and the progress indicator stays
                // on.
                if (obMemberListUC != null && obMemberListUC.obConversationMembersLogic != null)
                {
                    obMemberListUC.obConversationMembersLogic.obSelectedConversationMemberData = null;
                    obMemberListUC.obConversationMembersLogic.UpdateConversationMemberCount(obMemberListUC.MembersTxt, obMemberListUC.obConversationMembersLogic.lstConversationMembers.Count);

                    ChangeVisiblityProgress(false);
                    evtShowConversationMembers?.Invoke(obMemberListUC, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMemberListUC_evtView(object sender, EventArgs e)
        {
            try
            {
                //already done what needed for this event. 
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMemberListUC_evtDisplayMemberList(object sender, EventArgs e)
        {
            // Marshalled to the UI thread with Dispatcher.Invoke before the member view is
            // refreshed and shown.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DisplayMembersUI();
            }));
        }

        private void obMemberViewUC_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // The member list passes a bool sender for progress visibility.
                ChangeVisiblityProgress((bool)sender);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void obMemberViewUC_evtBack(object sender, EventArgs e)
        {
            // Shows the kept member list again, or builds one when none is kept.
            OnDisplayMemberList(false, null);
        }

       


        #region "APP PART" 
        public bool SelectTopicFromAPP(string strTopicId, string strName)
        {
            try
            {
                // The APP wrappers pass host calls to the master; failures, including a null
                // master after logout, are logged and the return value falls back to false or
                // null.
                return obMessageMaster.SelectTopicFromAPP(strTopicId, strName);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Created On  :- 21/06/2017
        /// </summary>
        public void ResetTopicFilter()
        {
            try
            {
                obMessageMaster.ResetTopicFilter();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        public ObservableCollection<DialogueVisualPanelData> GetListOfTopics()
        {
            try
            {
                 return obMessageMaster.GetListOfTopics();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return null;
        }

        public void SetListofAvailablity(List<DialogueVisualPanelData> lstAvailablities)
        {
            try
            {
                obMessageMaster.SetListofAvailablity(lstAvailablities);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public List<DialogueVisualPanelData> GetListofAvailablity()
        {
            try
            {
               // OnDisplayMemberList uses this list, so a failure here gives the member list
               // control null availabilities.
               return obMessageMaster.GetListofAvailablity();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        public void SetMemberStatus(string strMemStatus)
        {
            try
            {
                obMessageMaster.SetMemberStatus(strMemStatus);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void ResetMessageStyle()
        {
            try
            {
                // This is the only wrapper in this group that checks for a null master before
                // calling.
                if(obMessageMaster!=null)
                obMessageMaster.ResetMessageStyle();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void AddNewTopic(DialogueVisualPanelData obConversationdata)
        {
            try
            {
                obMessageMaster.AddNewTopic(obConversationdata);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void ChangeInvitationCountBy1(int intChangeCount)
        {
            try
            {
                obMessageMaster.ChangeInvitationCountBy1(intChangeCount);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        #region Get Notes Interface

        /// <summary>
        /// The host implements this interface and passes it to the constructor; it supplies the
        /// notes actions and receives new or updated notes.
        /// </summary>
        public interface GetNotesInterface
        {
            ObservableCollection<DialogueVisualPanelData> GetNotesActionList();
            void UpdateNewNote(NewMessageDetails1 obMSg, string strName, bool blNew, DialogueVisualPanelData obData);
        }

        #endregion

    }
}
