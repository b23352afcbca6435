/*
 * Hosts a conversation view as a WPF user control and acts as the bridge between a MessageLogic
 * object and the application around it. The constructor builds the logic object, passing this
 * control in as its callback target. It subscribes to the logic's events. A few events are
 * subscribed in every mode, and most only when the message type is live. Most handlers simply
 * re-raise the event as one of this control's public events and log any exception thrown by the
 * subscribers. Others marshal work onto the UI thread through the Dispatcher, or update the send
 * panel, the member lists or the message display flags held by the logic.
 */
using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.CustomControl.Message.MessageList.UI;
using DialogueLibrary.Logic;
using DialogueLibrary.Message;
using DialogueLibrary.Message.Logic;
using DialogueUILib;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Web;
using System.Web.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Threading;
using UIElement = System.Windows.UIElement;
using UserControl = System.Windows.Controls.UserControl;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for MessageMaster.xaml
    /// </summary>
    public partial class MessageMaster : System.Windows.Controls.UserControl, DialogueLibrary.Message.Logic.DownloadFileLogic.DownloadFileLogicInterface, CustomControl.Message.Logic.MessageLogic.MessageLogicInterface, MessageMaster.NotesInterface
    {
        /// <summary>
        /// Header menu aligment percentage.
        /// </summary>
        double[] dbArrComIconColDivision = new double[] { 16, 24, 4, 21 };
        /// <summary>
        /// Header menu aligment percentage.
        /// </summary>
        double[] dbArrComIconColDivisionUnit = new double[] { 0, 0, 0, 0 };
        /// <summary>
        /// Header menu aligment percentage.
        /// </summary>
        double[] dbArrComLabelColDivision = new double[] { 6, 44, 15 };
        /// <summary>
        /// Header menu aligment percentage.
        /// </summary>
        double[] dbArrComLabelColDivisionUnit = new double[] { 0, 0, 0 };

        /// <summary>
        /// Built in the constructor and never replaced there. Handlers below read its state
        /// (strFilterConId, obSelectedCommunity, MsgSend, lstConversationMembers, lstMsgDetails),
        /// so it must exist before any of them run.
        /// </summary>
        public CustomControl.Message.Logic.MessageLogic obMessageLogic;

        /// <summary>
        /// Timer to update conversation
        /// </summary>
        public DispatcherTimer disTMessage;

        /// <summary>
        /// Dummy Grid
        /// </summary>
        Grid dummyGrid = null;

        /// <summary>
        /// Attached file temporary display hyper link
        /// </summary>
        public Hyperlink AttachMsgHyperLink = null;

        /// <summary>
        /// Attached file temporary display hyper link
        /// </summary>
        public Hyperlink AllMsgHyperlink = null;

        /// <summary>
        /// Attached file temporary display hyper link
        /// </summary>
        public Hyperlink DraftMsgHyperlink = null;

        /// <summary>
        /// common object for style library
        /// </summary>
        StyleLibrary obFL = StyleLibrary.Instance();

        /// <summary>
        /// Current Window
        /// </summary>
        System.Windows.Window CurrentWindow = null;

        /// <summary>
        /// Contain the reply message object
        /// </summary>
        public ReplyMessage obRpyMsg;

        /// <summary>
        /// Contain the left panel of the message master
        /// Contain activity, currency list for conversation
        /// </summary>
        public MessageLeftPanel obMsgLeftPanel;

        /// <summary>
        /// Grid for jump to top and jump to bottom functionality
        /// </summary>
        public Grid JumpToTopGrid;

        /// <summary>
        /// The constructor does not assign this grid, so it stays null until a caller sets it.
        /// </summary>
        public Grid FullScreenVideoGrid;

        /// <summary>
        /// Like FullScreenVideoGrid, this is left null by the constructor.
        /// </summary>
        public Grid ShareArchiveGrid;
        
        /// <summary>
        /// Main grid of the conversation
        /// </summary>
        public Grid MainGrid;

        /// <summary>
        /// Also left null by the constructor; any code using it must check for null or set it
        /// first.
        /// </summary>
        public Grid MainGridMsgCom;
        
        /// <summary>
        /// Grid view menu message acrhive and note
        /// </summary>
        public Grid GroupDetailsGrid;

        /// <summary>
        /// Right side menu (participant, Media, notes and reports)
        /// </summary>
        public Grid RightPanelDatailsGrid;

        /// <summary>
        /// Reference for the top images as JTT
        /// </summary>
        private Image TopImg;

        /// <summary>
        /// The handlers for loaded conversation members and for other notifications use this. Only
        /// the notification handler checks it for null, so it should be set before members load.
        /// </summary>
        public MessageMasterSubPart obMsgComSubPart;

        /// <summary>
        /// Not set by the constructor.
        /// </summary>
        public SubMenu obSubMenu;
        
        /// <summary>
        /// Get note interface object
        /// </summary>
        NotesInterface obGetNotesInterface = null;

        /// <summary>
        /// define the message type
        /// </summary>
        public string strTypeOfMessageUpdate = "both";

        /// <summary>
        /// define the message type
        /// </summary>
        MessagesType obMessageType = MessagesType.live;

        /// <summary>
        /// usd to display the normal meaage the attached message.
        /// </summary>
        public bool isFileViewMode = false;

        /// <summary>
        /// Starts as null and is not set in the constructor.
        /// </summary>
        MessageListView messageListView = null;

        /// <summary>
        /// Takes the value of obMessageLogic.obCommonFun right after the logic object is created,
        /// so it reads as null if accessed before the constructor reaches that step.
        /// </summary>
        public Logic.DialogueLibCommonFunction obCommonFun;

        /// <summary>
        /// Starts as null and is not set in the constructor.
        /// </summary>
        OpenFileLogic obOpenFileLogic = null;

        /// <summary>
        /// Publicly settable scroll viewer, null until assigned.
        /// </summary>
        public ScrollViewer MessageScroll = null;

        /// <summary>
        /// Read index by index together with dbArrMainGridColUnit. Both hold three entries, one per
        /// column.
        /// </summary>
        double[] dbArrMainGridCol = new double[] { 0, 10, 0 };

        /// <summary>
        /// Each entry pairs with the same index in dbArrMainGridCol; the two arrays must keep the
        /// same length.
        /// </summary>
        double[] dbArrMainGridColUnit = new double[] { 0, 3, 0 };

        /// <summary>
        /// Column sizes for the jump-to-top grid, paired index by index with
        /// dbArrJumpToTopGridColUnit.
        /// </summary>
        double[] dbArrJumpToTopGridCol = new double[] { 10, 24, 24 };

        /// <summary>
        /// Same length as dbArrJumpToTopGridCol, which is three entries.
        /// </summary>
        double[] dbArrJumpToTopGridColUnit = new double[] { 3, 0, 0 };

        /// <summary>
        /// Row sizes for the jump-to-top grid, paired with dbArrJumpToTopGridRowUnit.
        /// </summary>
        double[] dbArrJumpToTopGridRow = new double[] { 10, 24, 10 };

        /// <summary>
        /// Same length as dbArrJumpToTopGridRow, which is three entries.
        /// </summary>
        double[] dbArrJumpToTopGridRowUnit = new double[] { 3, 0, 0 };

        /// <summary>
        /// Supplied by the caller through the constructor and stored unchanged.
        /// </summary>
        AssistantLib.Logic.AssistantLogic obAssistantLogic = null;

        /// <summary>
        /// Created by InitializeComponent and set as the control's Content, so it is the root that
        /// other elements are added to.
        /// </summary>
        internal Grid BaseGrid;

        public event EventHandler evtSelectTopCom;

        /// <summary>
        /// Raised when the logic reports a session expiry, telling the host to log the user out.
        /// </summary>
        public event EventHandler evtLogout;

        public event EventHandler evtShowMainMessageSend;

        /// <summary>
        /// Raised immediately before evtUpdateInvitationCount, with the same sender and arguments.
        /// </summary>
        public event EventHandler evtInvitation;

        public event EventHandler evtNotification;

        /// <summary>
        /// Raised only through ObMessageLogic_evtAction, which the constructor does not subscribe.
        /// </summary>
        public event EventHandler evtAction;

        public event EventHandler evtInternetUpdate;

        public event EventHandler evtProfilePic;

        public event EventHandler evtComPopUp;

        public event EventHandler evtArchQueueAdd;

        public event EventHandler evtArchQueueMultipleAdd;

        public event EventHandler evtUpdatePinProgress;

        public event EventHandler evtGifDisplay;

        public event EventHandler evtImageEdit;

        public event EventHandler evtDisable;

        public event EventHandler evtGetCommunityDetails;

        /// <summary>
        /// Raised on the UI thread after the logic asks for the community selection to be refreshed
        /// following a session update (live mode only).
        /// </summary>
        public event EventHandler evtSelectedComLeftPanel;

        public event EventHandler evtDisplayMessageList;

        public event EventHandler evtShowNotificationBallon;

        public event EventHandler evtSelectCon;

        public event EventHandler evtVideoFullSreen;

        public event EventHandler evtForwardSend;

        public event EventHandler evtMultipleForwrad;

        public event EventHandler evtConversationView;

        /// <summary>
        /// Forwarded from the logic in live mode only.
        /// </summary>
        public event EventHandler evtLoadedMessageFirst;

        public event EventHandler evtAppTopicRefresh;

        /// <summary>
        /// Raised when the logic reports a note refresh (live mode only).
        /// </summary>
        public event EventHandler evtRefreshNotes;

        public event EventHandler evtSelectTopicId;

        public event EventHandler evtUpdateTopicNotification;

        /// <summary>
        /// Forwarded without a try block, so an exception in a subscriber reaches the logic object
        /// that raised it.
        /// </summary>
        public event EventHandler evtUpdateTimeOut;

        public event EventHandler evtUpdateMemberStatus;

        public event EventHandler evtAddTask;

        public event EventHandler evtRemoveTopics;

        /// <summary>
        /// Always raised right after evtInvitation.
        /// </summary>
        public event EventHandler evtUpdateInvitationCount;

        public event EventHandler evtShowMemberImage;

        public event EventHandler evtUpdateStatus;

        public event EventHandler evtAddFile;

        public event EventHandler evtAddActivity;

        public event EventHandler evtAddTopic;

        public event EventHandler evtAddCase;

        /// <summary>
        /// Forwarded from the logic in live mode only.
        /// </summary>
        public event EventHandler evtRefreshAvailablity;
        
        public event EventHandler evtMultipleFileAttached;

        public event EventHandler evtUpdateMicStatus;

        public event EventHandler evtSaveNotes;

        public event EventHandler evtAddTaskAfterTextSelection;

        /// <summary>
        /// Raised with the sender and arguments passed on unchanged from the logic (live mode
        /// only), as are the other peer-session events below.
        /// </summary>
        public event EventHandler evtAcceptPeerSessionInvitation;

        public event EventHandler evtNewConversationRequest;

        public event EventHandler evtNewPeerSessionMember;

        public event EventHandler evtCompletePeerSession;

        public event EventHandler evtInvitationDeclined;

        /// <summary>
        /// Forwarded without a try block, so subscriber exceptions are not caught here.
        /// </summary>
        public event EventHandler evtAskAppToSelectCommunity;

        /// <summary>
        /// Raised only when the logic's conversation filter is "All". The sender is the selected
        /// community and the arguments are null.
        /// </summary>
        public event EventHandler evtAskAppToSelectContact;

        public event EventHandler<Logic.ClsBrowserControl> evtOpenLinkDown;

        /// <summary>
        /// Forwarded from the logic in live mode; the payload is the member whose status colour
        /// changed.
        /// </summary>
        public event EventHandler<DialogueVisualPanel.DialogueVisualPanelData> evtSelectedPersonUpdateStatusColor;

        public event EventHandler<String> evtStartChat;

        public event EventHandler<Logic.VisibleArgs> evtProgressBarVisiblity;

        /// <summary>
        /// The integer argument is passed through from the logic unchanged.
        /// </summary>
        public event EventHandler<int> evtUpdateConversationNotification;

        public event EventHandler<int> evtUpdateCommunityNotification;

        /// <summary>
        /// Raised by the public SendPushNotification method and not by any logic event
        /// subscription.
        /// </summary>
        public event EventHandler<DialogueLibrary.Logic.NewMessageDetails1> evtSendPushNotification;

        /// <summary>
        /// Forwarded from the logic in live mode only.
        /// </summary>
        public event EventHandler<DialogueLibrary.Logic.NewMessageDetails1> evtDeleteMessagePN;

        /// <summary>
        /// Set from the constructor argument; it defaults to true.
        /// </summary>
        private bool needRecipient = true;

        /// <summary>
        /// Only the first seven parameters are required. The four flags default to false, false,
        /// true and false, and all of them except needRecipient are passed straight to
        /// MessageLogic.
        /// </summary>
        public MessageMaster(string strTypeOfMessageUpdate,
                             MessagesType obLocMessageType,
                             AssistantLib.Logic.AssistantLogic obAssistantLogic,
                             string strActions,
                             NotesInterface obGetNotesInterface,System.Windows.Window CurrentWindow,
                             bool canAskAppToSelectCom,
                             bool isRequiredToRemoveOldMessageAfterReadFile = false,
                             bool needRecipient = true,
                             bool needToCalRecientAPIEveryTime = false,
                             bool needToCalCommunityAPIEveryTime = false)
        {
            // The catch block rethrows, so any failure while building the control reaches the code
            // constructing it.
            try
            {
                // Runs first so BaseGrid and the Content exist before the logic object can call
                // back into this control.
                InitializeComponent();

                this.strTypeOfMessageUpdate = strTypeOfMessageUpdate;

                this.needRecipient = needRecipient;

                this.CurrentWindow = CurrentWindow;

                // Must come before MessageLogic is created, because the calls below pass the field
                // obMessageType, not the parameter.
                this.obMessageType = obLocMessageType;

                this.obAssistantLogic = obAssistantLogic;

                this.obGetNotesInterface = obGetNotesInterface;

                // This control is passed twice as the object the logic calls back into, together
                // with the Dispatcher so the logic can reach the UI thread.
                obMessageLogic = new MessageLogic(Dispatcher, strTypeOfMessageUpdate, this,
                                                  this, obMessageType, strActions, 
                                                  canAskAppToSelectCom,
                                                  isRequiredToRemoveOldMessageAfterReadFile,
                                                  needToCalRecientAPIEveryTime,
                                                  needToCalCommunityAPIEveryTime);
                // Subscribed for every message type. These cover progress, member details,
                // jump-to-top and jump-to-bottom, connectivity, invitations, session expiry,
                // notifications and pin progress.
                obMessageLogic.evtShowProgress += ObMessageLogic_evtShowProgress; ;
                obMessageLogic.evtShowMemberDetails += GroupMembersList_evtSelected;
                obMessageLogic.evtJumpToTop += ObMessageLogic_evtJumpToTop;
                obMessageLogic.evtInternetUpdate += ObMessageLogic_evtInternetUpdate;
                obMessageLogic.evtInvitation += ObMessageLogic_evtInvitation;
                obMessageLogic.evtSessionExpire += ObMessageLogic_evtSessionExpire;
                obMessageLogic.evtNotification += ObMessageLogic_evtNotification;
                obMessageLogic.evtUpdatePinProgress += ObMessageLogic_evtUpdatePinProgress;
                obMessageLogic.evtJumpToBottom += ObMessageLogic_evtJumpToBottom;


                // Can only be read once the logic object exists, which is why it follows the
                // creation step.
                obCommonFun = obMessageLogic.obCommonFun;

                // The download logic needs both the finished logic object and this control, and it
                // is stored on the logic object so the logic can reach it.
                obMessageLogic.obDownloadFileLogic = new DialogueLibrary.Message.Logic.DownloadFileLogic(obMessageLogic, this, obMessageType);
                // Download progress goes to ProgressDownloadDia instead of the logic's own
                // progress handler.
                obMessageLogic.obDownloadFileLogic.evtShowProgress += ProgressDownloadDia;

                // Subscribed in every mode, unlike the group below.
                obMessageLogic.evtShowNotificationBallon += ObMessageLogic_evtShowNotificationBallon;

                // In any mode other than live, none of these events are connected. Deletions,
                // topic changes, member changes and peer-session updates are then neither
                // forwarded nor applied.
                if (obMessageType == MessagesType.live)
                {
                    obMessageLogic.evtDeleteMessagePN += ObMessageLogic_evtDeleteMessagePN;
                    obMessageLogic.evtResetSelection += CommonStaticData_evtResetSelection;
                    obMessageLogic.evtSelectCommunity += ObMessageLogic_evtSelectCommunity;
                    obMessageLogic.evtRefreshCommunitySelectionOnSessionUpdate += ObMessageLogic_evtRefreshCommunitySelectionOnSessionUpdate;
                    
                    obMessageLogic.evtLoadedMessageFirst += ObMessageLogic_evtLoadedMessageFirst;
                    obMessageLogic.evtAppTopicRefresh += ObMessageLogic_evtAppTopicRefresh;
                    obMessageLogic.evtUpdateTopicNotification += ObMessageLogic_evtUpdateTopicNotification;
                    obMessageLogic.evtSelectAllTopic += ObMessageLogic_evtSelectAllTopic;
                    obMessageLogic.evtRemoveTopics += ObMessageLogic_evtRemoveTopics;
                    obMessageLogic.evtUpdateTimeOut += ObMessageLogic_evtUpdateTimeOut;
                    obMessageLogic.evtShowOtherNotfy += ObMessageLogic_evtShowOtherNotfy;
                    obMessageLogic.evtUpdateMemberStatus += ObMessageLogic_evtUpdateMemberStatus;

                    obMessageLogic.evtDeleteMessage += ObMessageLogic_evtDeleteMessage;

                    obMessageLogic.evtLoadedConversationMembers += ObMessageLogic_evtLoadedConversationMembers;
                    obMessageLogic.evtDeletedGroup += ObMessageLogic_evtDeletedGroup;
                    obMessageLogic.evtDeletedMember += ObMessageLogic_evtDeletedMember;
                    obMessageLogic.evtAddGroup += ObMessageLogic_evtAddGroup;
                    obMessageLogic.evtRefreshNote += ObMessageLogic_evtRefreshNote;
                    obMessageLogic.evtRefreshAvailablity += ObMessageLogic_evtRefreshAvailablity;
                    obMessageLogic.evtAcceptPeerSessionInvitation += ObMessageLogic_evtAcceptPeerSessionInvitation;
                    obMessageLogic.evtNewConversationRequest += ObMessageLogic_evtNewConversationRequest;
                    obMessageLogic.evtNewPeerSessionMember += ObMessageLogic_evtNewPeerSessionMember;
                    obMessageLogic.evtCompletePeerSession += ObMessageLogic_evtCompletePeerSession;
                    obMessageLogic.evtInvitationDeclined += ObMessageLogic_evtInvitationDeclined;
                    obMessageLogic.evtUpdateStatusColor += ObMessageLogic_evtUpdateStatusColor;
                    obMessageLogic.evtAskAppToSelectCommunity += ObMessageLogic_evtAskAppToSelectCommunity;
                    obMessageLogic.evtUpdateCommunityNotification += ObMessageLogic_evtUpdateCommunityNotification;
                    obMessageLogic.evtUpdateConversationNotification += ObMessageLogic_evtUpdateConversationNotification;
                    obMessageLogic.evtUpdateToAppAfter += ObMessageLogic_evtUpdateToAppAfter;
                    obMessageLogic.evtSelectedPersonUpdateStatusColor += ObMessageLogic_evtSelectedPersonUpdateStatusColor;
                    // This is a static event, so the subscription keeps this control reachable for
                    // as long as it stays subscribed, and every live-mode instance receives each
                    // profile update.
                    Logic.DialogueLibCommonStaticData.evtUPdateProfile += DialogueLibCommonStaticData_evtUPdateProfile;
                }
            }
            catch (Exception ex)
            {

                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        private void ObMessageLogic_evtSelectedPersonUpdateStatusColor(object sender, DialogueVisualPanel.DialogueVisualPanelData e)
        {
            try
            {
                // Exceptions from the host's subscribers are written to the console and are not
                // passed back to the logic.
                evtSelectedPersonUpdateStatusColor?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Forwards the logic's request to refresh the left-panel community selection.
        /// </summary>
        private void ObMessageLogic_evtRefreshCommunitySelectionOnSessionUpdate(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the block on the control's UI thread and waits for it to
                // finish, so subscribers can touch WPF elements no matter which thread raised the
                // event.
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        evtSelectedComLeftPanel?.Invoke(sender, e);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtDeleteMessagePN(object sender, Logic.NewMessageDetails1 e)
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

        /// <summary>
        /// Public entry point that the logic can call directly; it only relays the message details
        /// to evtSendPushNotification.
        /// </summary>
        public void SendPushNotification(object Sender, Logic.NewMessageDetails1 newMessageDetails1)
        {
            try
            {
                evtSendPushNotification?.Invoke(Sender, newMessageDetails1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtUpdateToAppAfter(object sender, EventArgs e)
        {
            try
            {
                // The exact string "All" is required; any other filter value, including null,
                // raises nothing.
                if (obMessageLogic.strFilterConId == "All")
                {
                    evtAskAppToSelectContact?.Invoke(obMessageLogic.obSelectedCommunity, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtUpdateConversationNotification(object sender, int e)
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

        private void ObMessageLogic_evtUpdateCommunityNotification(object sender, int e)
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

        /// <summary>
        /// Has no try block, unlike most forwarders, so an exception from a subscriber goes back to
        /// the logic.
        /// </summary>
        private void ObMessageLogic_evtAskAppToSelectCommunity(object sender, EventArgs e)
        {
            evtAskAppToSelectCommunity?.Invoke(sender,e);
        }

        /// <summary>
        /// The sender is expected to be the member whose colour changes, and the new colour string
        /// arrives as the event argument.
        /// </summary>
        private void ObMessageLogic_evtUpdateStatusColor(object sender, string e)
        {
            try
            {
                DialogueVisualPanel.DialogueVisualPanelData obMember = sender as DialogueVisualPanel.DialogueVisualPanelData;
                // The assignment runs on the UI thread, so anything reacting to the color change
                // runs there. A sender of another type leaves obMember null, and the resulting
                // exception is caught and logged inside the block.
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        obMember.color = e;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtNewConversationRequest(object sender, EventArgs e)
        {
            try
            {
                evtNewConversationRequest?.Invoke(sender,e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtInvitationDeclined(object sender, EventArgs e)
        {
            try
            {
                evtInvitationDeclined?.Invoke(sender,e);
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns false when the logic object is missing or its check throws, so callers cannot
        /// tell a failure from a real false.
        /// </summary>
        public bool IsJiveinCommunity()
        {
            bool IsJiveinCommunity = false;
            try
            {
                if(obMessageLogic != null)
                {
                    IsJiveinCommunity = obMessageLogic.IsJiveinCommunity();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return IsJiveinCommunity;
        }

        private void ObMessageLogic_evtCompletePeerSession(object sender, EventArgs e)
        {
            try
            {
                evtCompletePeerSession?.Invoke(sender,e);
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtNewPeerSessionMember(object sender, EventArgs e)
        {
            try
            {
                evtNewPeerSessionMember?.Invoke(sender,e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtAcceptPeerSessionInvitation(object sender, EventArgs e)
        {
            try
            {
                evtAcceptPeerSessionInvitation?.Invoke(sender,e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        private void ObMessageLogic_evtRefreshAvailablity(object sender, EventArgs e)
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

        private void ObMessageLogic_evtJumpToTop(object sender, EventArgs e)
        {
            try
            {
                // Reuses the jump-to-top image click handler with null sender and arguments, so
                // that handler must not depend on either.
                TopImg_MouseLeftButtonDown(null,null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtRefreshNote(object sender, EventArgs e)
        {
            try
            {
                evtRefreshNotes?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the other forwarders, this one rethrows, so a subscriber exception propagates
        /// back into the logic.
        /// </summary>
        private void ObMessageLogic_evtRemoveTopics(object sender, EventArgs e)
        {
            try
            {
                evtRemoveTopics?.Invoke(sender, e);
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void ObMessageLogic_evtDeletedMember(object sender, EventArgs e)
        {
            try
            {
                // MsgSend can be null when no send panel exists, and then the deletion is skipped
                // silently. A sender of another type is passed on as null.
                if(obMessageLogic.MsgSend != null)
                    obMessageLogic.MsgSend.DeleteMemberFromEvent(sender as DialogueVisualPanel.DialogueVisualPanelData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtAddGroup(object sender, EventArgs e)
        {
            try
            {
                // The same null guard as for deleted members. The group being added comes in as
                // the sender.
                if(obMessageLogic.MsgSend != null)
                    obMessageLogic.MsgSend.AddGroupFromEvent(sender as DialogueVisualPanel.DialogueVisualPanelData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtDeletedGroup(object sender, EventArgs e)
        {
            try
            {
                // Skipped when there is no send panel; otherwise the send panel removes the group
                // given as the sender.
                if(obMessageLogic.MsgSend != null)
                    obMessageLogic.MsgSend.DeleteGroupFromEvent(sender as DialogueVisualPanel.DialogueVisualPanelData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtLoadedConversationMembers(object sender, EventArgs e)
        { 
            try
            {
                // BeginInvoke queues the work on the UI thread and returns at once, so the border
                // is updated after this handler has already returned.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                         new System.Threading.ThreadStart(() =>
                                                         {
                                                             try
                                                             {
                                                                // The filter border is made visible only when at
                                                                // least one member is loaded and a topic filter
                                                                // other than "none" is active. It is never hidden
                                                                // here.
                                                                if(obMessageLogic.lstConversationMembers.Count > 0)
                                                                {
                                                                    if(obMessageLogic.strTopicFilter != "none")
                                                                    {
                                                                        obMsgComSubPart.FilterBdr.Visibility = Visibility.Visible;
                                                                    }
                                                                }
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

        private void ObMessageLogic_evtDeleteMessage(object sender, EventArgs e)
        {
            try
            {
                // Only a NewMessageDetails1 sender is handled; any other sender is ignored without
                // logging.
                if (sender != null && sender is Logic.NewMessageDetails1)
                {
                    Logic.NewMessageDetails1 obNew = sender as Logic.NewMessageDetails1;

                    DeleteMsg(obNew);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DialogueLibCommonStaticData_evtUPdateProfile(object sender, EventArgs e)
        {
            try
            {
                // The pattern match both tests the type and binds obVD, the member whose profile
                // changed.
                if (sender != null && sender is DialogueVisualPanel.DialogueVisualPanelData obVD)
                {
                    // Finds the entry with the same strId and updates its image path on the UI
                    // thread. For example, if strId "7" matches the second entry, only that entry
                    // changes.
                    foreach (DialogueVisualPanel.DialogueVisualPanelData ob in obMessageLogic.lstRecieverSenderFilterName)
                    {
                        if (ob.strId == obVD.strId)
                        {
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    new System.Threading.ThreadStart(() =>
                                                    {
                                                        try
                                                        {
                                                            ob.strImagePath = obVD.strImagePath;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Console.WriteLine(ex.StackTrace);
                                                        }
                                                    }));

                            // Stops at the first match, so any later entries with the same strId
                            // keep their old image path.
                            break;
                        }
                    }

                    // The person panel in the send area is refreshed only when the send panel and
                    // its visual panel both exist.
                    if (obMessageLogic.MsgSend != null && obMessageLogic.MsgSend.obPersonVisualPanel != null)
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    new System.Threading.ThreadStart(() =>
                                                    {
                                                        try
                                                        {
                                                            // An empty list box is skipped, so UpdateImage only
                                                            // runs when there are items to update.
                                                            if (obMessageLogic.MsgSend.obPersonVisualPanel.VisualPanellstbx.Items.Count > 0)
                                                            {
                                                                obMessageLogic.MsgSend.obPersonVisualPanel.UpdateImage(obVD);
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Console.WriteLine(ex.StackTrace);
                                                        }
                                                    }));
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwarded without a try block, so subscriber exceptions reach the logic.
        /// </summary>
        private void ObMessageLogic_evtUpdateMemberStatus(object sender, EventArgs e)
        {
            evtUpdateMemberStatus?.Invoke(sender, e);
        }

        private void ObMessageLogic_evtShowOtherNotfy(object sender, EventArgs e)
        {
            try
            {
                if(obMsgComSubPart != null)
                {
                    // The sender must be a boxed bool. Any other type makes the cast throw, and
                    // the exception is caught and logged below.
                    obMsgComSubPart.ShowNotification((bool)sender);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwarded without a try block.
        /// </summary>
        private void ObMessageLogic_evtUpdateTimeOut(object sender, EventArgs e)
        {
            evtUpdateTimeOut?.Invoke(sender, e);
        }

        private void ObMessageLogic_evtSelectAllTopic(object sender, EventArgs e)
        {
            try
            {
                // Selecting all topics means clearing the topic filter to "none", with "app" given
                // as the source of the request.
                SelectTopicFromAPP("none", "app");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtUpdateTopicNotification(object sender, EventArgs e)
        {
            // Forwarded without a try block, as is the topic refresh below.
            evtUpdateTopicNotification?.Invoke(sender, e);
        }

        private void ObMessageLogic_evtAppTopicRefresh(object sender, EventArgs e)
        {
            evtAppTopicRefresh?.Invoke(sender, e);
        }

        private void ObMessageLogic_evtLoadedMessageFirst(object sender, EventArgs e)
        {
            try
            {
                evtLoadedMessageFirst?.Invoke(sender,e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtSelectCommunity(object sender, EventArgs e)
        {
            try
            {
                // The call runs synchronously on the UI thread so CliCkForCom can update controls.
                // The arguments "0", "0", the empty string and false are passed with the logic's
                // currently selected community.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Threading.ThreadStart(() =>
                    {
                        try
                        {
                            CliCkForCom("0", "0", "", false, obMessageLogic.obSelectedCommunity);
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

        private void ObMessageLogic_evtShowNotificationBallon(object sender, EventArgs e)
        {
            // Forwarded without a try block.
            evtShowNotificationBallon?.Invoke(sender, e);
        }

        private void ObMessageLogic_evtJumpToBottom(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtUpdatePinProgress(object sender, EventArgs e)
        {
            try
            {
                // Exceptions from subscribers are logged to the console and not rethrown.
                evtUpdatePinProgress?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtNotification(object sender, EventArgs e)
        {
            try
            {
                evtNotification?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtSessionExpire(object sender, EventArgs e)
        {
            try
            {
                // A session expiry from the logic is surfaced to the host as a logout request.
                evtLogout?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtInvitation(object sender, EventArgs e)
        {
            try
            {
                // If a subscriber of evtInvitation throws, evtUpdateInvitationCount is not raised
                // for that invitation.
                evtInvitation?.Invoke(sender, e);
                evtUpdateInvitationCount?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtInternetUpdate(object sender, EventArgs e)
        {
            try
            {
                // Forwards the logic's connectivity change unchanged.
                evtInternetUpdate?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMessageLogic_evtAction(object sender, EventArgs e)
        {
            try
            {
                // Relays to evtAction; the constructor does not subscribe this handler to the
                // logic.
                evtAction?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        public void InitializeComponent()
        {
            BaseGrid = new Grid();
            this.Content = BaseGrid;
        }

        /// <summary>
        /// Recomputes how each file message is displayed (file name, download button or the file
        /// itself) from its download and status values and the auto-display setting. It then asks
        /// the logic to load messages again.
        /// </summary>
        public void ResetMessageStyle()
        {
            try
            {
                // Progress is shown before the loop so the user sees activity while flags are
                // reset and messages are requested.
                ShowCircularProgress(true, false, true);

                foreach (Logic.NewMessageDetails1 obNew in obMessageLogic.lstMsgDetails)
                {
                    // Only messages flagged as files ("Yes") are changed; all other messages keep
                    // their current flags.
                    if (obNew.fl == "Yes")
                    {
                        // Defaults are set first, so the skipped cases below end up showing the
                        // file name with a download option.
                        obNew.isViewFileName = true;

                        obNew.blDownloadImage = true;

                        obNew.blViewFile = false;

                        // When intDownload is 0 and intMsgStatus is 2, the defaults are kept.
                        if (obNew.intDownload == 0 && obNew.intMsgStatus == 2)
                        {
                            continue;
                        }
                        else
                        {
                            // When intMsgStatus is 2 and intDownload is outside 0 to 2, the
                            // defaults are also kept. So with status 2, only intDownload 1 or 2
                            // reaches the next check; for example, 5 is skipped and 1 is checked.
                            if ((obNew.intDownload != 0 && obNew.intDownload != 1 && obNew.intDownload != 2) && obNew.intMsgStatus == 2)
                            {
                                continue;
                            }
                            else
                            {
                                // Needs the global auto-display setting, an "Image" file type and
                                // a positive intDownload. For example, an Image with intDownload 1
                                // and auto-display on shows the file itself.
                                if(Logic.DialogueLibCommonStaticData.obSettingDetails.blAutoDisplay 
                                    && obNew.ft == "Image" && obNew.intDownload > 0)
                                {
                                    obNew.isViewFileName = false;

                                    obNew.blDownloadImage = false;

                                    obNew.blViewFile = true;
                                }
                                else
                                {
                                    // Any message that does not qualify, such as a non-image file
                                    // or auto-display turned off, returns to the file-name and
                                    // download view.
                                    obNew.isViewFileName = true;

                                    obNew.blDownloadImage = true;

                                    obNew.blViewFile = false;
                                }

                            }
                        }
                    }
                }
                // Runs after every flag has been reset, so the reloaded messages are shown with
                // the new display state.
                obMessageLogic.CallRequestMessageAsync(this.Dispatcher, this.obMessageType, false, true, false, false);
            }
            catch (Exception ex)
            {
                // A failure anywhere, including in the reload request, is only logged, and the
                // progress shown at the start is not cleared here.
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
