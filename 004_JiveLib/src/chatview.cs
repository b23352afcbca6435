/*
 * Drives the chat panel of a meeting. The constructor wires ChatView to the shared JiveLogic
 * client and to its text, file, screen and open-file helpers, then shows or hides each control by
 * testing substrings of client.strFeature. Helper events are marshalled onto the Dispatcher before
 * they touch controls, while network sends (typing notices, messages, files, member commands) run
 * on background threads. Outgoing text is encrypted with strPeerSessionKey, echoed locally through
 * Client_OnResultsUpdate, then sent over UDP either to everyone (a to value of "none") or to the
 * member picked in MembersCmbx; that choice, held in obSelectedMember, also filters the list and
 * routes files. Screen-share, audio and pop-up actions are mostly handed to the hosting window
 * through the evt* events, and NullEvent detaches handlers and helpers when the view is discarded.
 */
using System;
using System.Threading;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Diagnostics;
using JiveLib.Assets;
using System.Windows.Media.Imaging;
using System.Windows.Forms.Integration;
using Microsoft.Win32;
using System.Windows.Documents;
using System.Windows.Threading;
using VisualPanel;
namespace JiveLib
{
	public partial class ChatView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		/// <summary>
		/// Set by the host. For floating meetings it decides whether UIUpdateforOneMeeting enables
		/// writing and whether ViewShareImg opens a received share small or large.
		/// </summary>
		public Boolean isChatMinimize{ get; set;}
		/// <summary>
		/// While true, ObOpenFileLogic_evtVideoFullSreen refuses to move a video into the
		/// full-screen pop-up and shows a toast instead.
		/// </summary>
		public Boolean isFullScreenShareChat{ get; set;}
		/// <summary>
		/// Events the hosting window subscribes to. The bool ones carry a state such as pinned,
		/// enabled or muted. Some pass a control or bitmap as the sender for the host to display,
		/// for example evtDisplayPopUp and evtShowSelfScreen.
		/// </summary>
		public event EventHandler<bool> evtPin;
		public event EventHandler<bool> evtDisplayPopUp;
		public event EventHandler<bool> evtHidePopUp;
		public event EventHandler<bool> evtTextUI;
		public event EventHandler<bool> evtFloatEdit;
		public event EventHandler<bool> evtAudioEnable;
		public event EventHandler<bool> evtDisableScroll;
		public event EventHandler<bool> evtRequestUnMute;
		public event EventHandler<bool> evtMicStatus;
		public event EventHandler<bool> evtSpeakerStatus;
		public event EventHandler<bool> evtStartScreenMeeting;
		public event EventHandler<bool> evtViewMinimizeFloating;
		public event EventHandler evtShowMeetingInfo;
		public event EventHandler evtShowScreenShare;
		public event EventHandler evtShowSelfScreen;
		public event EventHandler evtClose;
		public event EventHandler evtUpdateAudioDetails;
		public event EventHandler evtPrivateCall;
		public event EventHandler evtAction;
		public event EventHandler<JiveMessageDetails> evtUpdateNotification;
		public event EventHandler<string> evtUpdateEncode;
		public event EventHandler<float> evtUpdateMicProgress;
		#region "Global Variables"
		/// <summary>
		/// Shared meeting client given to the constructor and read throughout the class; NullEvent
		/// sets it back to null.
		/// </summary>
		public JiveLogic obJiveLogic = null;
        /// <summary>
        /// strMyMemberId and strMyName go into typing notices. strOtherUserName is only the initial
        /// to value in SendMessage, and it is always replaced by the chosen recipient before
        /// sending.
        /// </summary>
        public string strMyName = "",strOtherUserName="",strMyMemberId="";
        /// <summary>
        /// One-second timer that every keystroke restarts; it ticks only after a full second
        /// without keys, and the tick sends a stoptyping notice.
        /// </summary>
        DispatcherTimer obDispatcherTimer = null;
        /// <summary>
        /// Maximum character count of the editor. The key, paste and emoticon checks use it, and it
        /// is also the piece size when a long message is split on send.
        /// </summary>
        int intTextLengthLimit = 500;
        /// <summary>
        /// True from the first keystroke that sends a typing notice until the timer tick that sends
        /// stoptyping, so only one typing notice goes out per burst of keys.
        /// </summary>
        bool isTyping=false;
        /// <summary>
        /// Whether the text entry area is shown. EnableWrite and HideTextUI flip it, and
        /// UserControl_Loaded refocuses the editor only while it is true.
        /// </summary>
        public bool  isWritingEnable=false;
        public FileSendingLogic obFileSendingLogic=null;
        public ScreenSendingLogic obScreenSendingLogic=null; 
        public TextSendingLogic obTextSendingLogic=null;
        /// <summary>
        /// Recipient chosen in the member picker; null or an id of "none" means the whole meeting.
        /// It starts as client.lstPeerSessionMembers[0], so that list must not be empty at
        /// construction.
        /// </summary>
        public PeerSessionMemberData obSelectedMember = null;
        /// <summary>
        /// clicked and lmAbs track a drag of the small shared-screen preview. lmAbs is the last
        /// accepted pointer position, shifted by the preview's margin into its container's
        /// coordinates.
        /// </summary>
        bool clicked = false;
        Point lmAbs = new Point();
        public IUIVisiblity obIUIVisiblity=null;
        /// <summary>
        /// Grid a video player was taken out of when it went full screen, so the player can be put
        /// back on exit.
        /// </summary>
        System.Windows.Controls.Grid gridLast = null;
        #endregion
        /// <summary>
        /// Needs a client with at least one member. Creates file, screen and open-file helpers for
        /// this view but reuses the client's TextSendingLogic, so its message list and unread
        /// counts are shared through the client. Every later feature check only decides visibility;
        /// the handlers behind hidden controls remain attached.
        /// </summary>
        public ChatView(JiveLogic client,string strOwnName, string strOtherUserName,string strMyMemberId,IUIVisiblity obIUIVisiblity)
		{
			this.InitializeComponent();
            this.obIUIVisiblity = obIUIVisiblity;
            this.strMyMemberId = strMyMemberId;
            obJiveLogic = client;
            strMyName = strOwnName;
            this.strOtherUserName = strOtherUserName;
            obCommon = JiveLibCommonFunction.GetInstance();
            // Indexing throws on an empty member list. The first member becomes the initial
            // recipient and the starting filter.
            obSelectedMember = client.lstPeerSessionMembers[0];
            obFileSendingLogic = new FileSendingLogic(client,Dispatcher);
            obFileSendingLogic.evtUpdate += ObFileSendingLogic_evtUpdate;
            // File entries raised by the sending helper reach the message list through
            // Client_OnFilesUpdate.
            obFileSendingLogic.evtAddFile +=Client_OnFilesUpdate;
            obScreenSendingLogic = new ScreenSendingLogic(client);
            obScreenSendingLogic.evtStartMeeting += ScreenSendingLogic_evtStartMeeting;
            obScreenSendingLogic.evtDisplayScreen += ObScreenSendingLogic_evtDisplayScreen;
            // The text helper is taken from the client rather than created here, and NullEvent
            // later only releases this reference to it.
            obTextSendingLogic = client.obTextSendingLogic;
            obTextSendingLogic.evtUpdateNotification += ObTextSendingLogic_evtUpdateNotification;
            obTextSendingLogic.evtUpdateMemberNotification += ObTextSendingLogic_evtUpdateMemberNotification;
            obTextSendingLogic.evtFilterDone += ObTextSendingLogic_evtFilterDone;
            obTextSendingLogic.evtSendDemoMessages += ObTextSendingLogic_evtSendDemoMessages;
            obMessageLst.DisplayVisualList(obTextSendingLogic.lstMessageDt);
            obOpenFileLogic = new OpenFileLogic(client);
            obOpenFileLogic.evtGifDisplay += ObOpenFileLogic_evtGifDisplay;
            obOpenFileLogic.evtOpenLinkDown += ObOpenFileLogic_evtOpenLinkDown;
            obOpenFileLogic.evtVideoFullSreen += ObOpenFileLogic_evtVideoFullSreen;
            obOpenFileLogic.evtEmotunePlay += ObOpenFileLogic_evtEmotunePlay;
            obMessageLst.lstView.Tag = obOpenFileLogic;
            // Placeholder text shown until the editor takes focus; PlaceHolderTxt and TextTxt swap
            // visibility in the focus handlers.
            PlaceHolderTxt.Selection.Text = "Write here..";
            // Members appear in three places: the picker combo, a list box given the live
            // collection, and the overlay member list.
            MembersCmbx.SetDataToCombobox(client.lstPeerSessionMembers);
            Memberslstbx.ItemsSource = client.lstPeerSessionMembers;
            obMemberListUC.DisplayVisualList(client.lstPeerSessionMembers);
            obDispatcherTimer = new DispatcherTimer();
            obDispatcherTimer.Interval = TimeSpan.FromSeconds(1);
            obDispatcherTimer.Tick += ObDispatcherTimer_Tick;
            ShowMemberList(client);
            // Picker visibility is recomputed whenever members join or leave, not only once here.
            client.lstPeerSessionMembers.CollectionChanged += (s, e) => ShowMemberList(client);
            // Feature switches are substring tests on strFeature, so a token can match inside a
            // longer one; for example "maudio" or "audioconfig" alone already satisfies the
            // "audio" test. Where obIUIVisiblity has a matching control, it is set together with
            // the local image so both stay in step.
            if (client.strFeature.Contains("screen"))
            {
                ScreenShareImg.Visibility = Visibility.Visible;
                obIUIVisiblity.StartScreenShareVisiblity(Visibility.Visible);
            }
            else
            {
                ScreenShareImg.Visibility = Visibility.Collapsed;
                obIUIVisiblity.StartScreenShareVisiblity(Visibility.Collapsed);
            }
            // The info button also stays hidden for floating meetings, even when the info feature
            // is present.
            if (client.strFeature.Contains("info")&&client.ObCollectionType!=MeetingCollectionType.floating)
            {
                InfoImg.Visibility = Visibility.Visible;
                obIUIVisiblity.InfoVisiblity(Visibility.Visible);
            }
            else
            {
                InfoImg.Visibility = Visibility.Collapsed;
                obIUIVisiblity.InfoVisiblity(Visibility.Collapsed);
            }
            if (client.strFeature.Contains("file"))
            {
                AttachImg.Visibility=Visibility.Visible;
            }
            else
             AttachImg.Visibility= Visibility.Collapsed;
            // Mic, speaker and audio-config options are only examined inside the audio branch.
            // Without audio, all four local audio controls and both external mic and speaker
            // controls are collapsed.
            if (client.strFeature.Contains("audio"))
            {
                if (client.strFeature.Contains("maudio"))
                {
                    VoiceGrid.Visibility = Visibility.Visible;
                    obIUIVisiblity.MicVisiblity(Visibility.Visible);
                }
                else
                {
                    VoiceGrid.Visibility = Visibility.Collapsed;
                    obIUIVisiblity.MicVisiblity(Visibility.Collapsed);
                }
                if (client.strFeature.Contains("saudio"))
                {
                    SpeakerImg.Visibility = Visibility.Visible;
                    obIUIVisiblity.SpeakerVisiblity(Visibility.Visible);
                }
                else
                {
                    SpeakerImg.Visibility = Visibility.Collapsed;
                    obIUIVisiblity.SpeakerVisiblity(Visibility.Collapsed);
                }
                // The codec button shows whenever audio is on, independent of whether the
                // configuration stack is shown.
                EncodeImg.Visibility = Visibility.Visible;
                if (client.strFeature.Contains("audioconfig"))
                {
                    AudioConfigStack.Visibility = Visibility.Visible;
                }
                else
                {
                    AudioConfigStack.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                VoiceGrid.Visibility = Visibility.Collapsed;
                SpeakerImg.Visibility = Visibility.Collapsed;
                EncodeImg.Visibility = Visibility.Collapsed;
                AudioConfigStack.Visibility = Visibility.Collapsed;
                obIUIVisiblity.MicVisiblity(Visibility.Collapsed);
                obIUIVisiblity.SpeakerVisiblity(Visibility.Collapsed);
            }
            if (client.strFeature.Contains("pin"))
            {
                PinImg.Visibility = Visibility.Visible;
            }
            else
                PinImg.Visibility = Visibility.Collapsed;
            if (client.strFeature.Contains("edit"))
            {
                WriteImg.Visibility = Visibility.Visible;
            }
            else
            {
                WriteImg.Visibility = Visibility.Collapsed;
            }
            if (client.strFeature.Contains("close"))
            {
                MeetingCloseImg.Visibility = Visibility.Visible;
            }
            else
            {
                MeetingCloseImg.Visibility = Visibility.Collapsed;
            }
            // When end-to-end encryption is possible, an entry with id end2endencryption is
            // appended to the client's action list (created if null) before the menu is built from
            // that list.
            if (client.strFeature.Contains("appaction"))
            {
                MeetingAppActionImg.Visibility = Visibility.Visible;
                if (obJiveLogic.canHaveEndToEndEncryption)
                {
                    if(obJiveLogic.lstAppAction==null)
                    {
                        obJiveLogic.lstAppAction = new List<AppActionData>();
                    }
                    obJiveLogic.lstAppAction.Add(new AppActionData("end2endencryption","End to End Encryption",JiveLibData.strImagePath+ "shield.png"));
                }
                // The list is cleared once its menu exists, so these entries are used up by this
                // view; a later view only gets actions added again.
                if(obJiveLogic.lstAppAction!=null&&obJiveLogic.lstAppAction.Count>0)
                {
                    AddAction(obJiveLogic.lstAppAction);
                    obJiveLogic.lstAppAction.Clear();
                }
            }
            else
            {
                MeetingAppActionImg.Visibility = Visibility.Collapsed;
            }
            if (client.strFeature.Contains("url"))
            {
                URLToggleBtn.Visibility = Visibility.Visible;
            }
            else
                URLToggleBtn.Visibility = Visibility.Collapsed;
            // Text support overrides the earlier edit result: without it WriteImg is hidden even
            // when "edit" is present. With it, the editor starts collapsed behind the placeholder.
            if (client.isTextAvailable)
            {
                StyleToolBar.Visibility = Visibility.Visible;
                TextTxt.Visibility = Visibility.Collapsed;
                PlaceHolderTxt.Visibility = Visibility.Visible;
                SendImg.Visibility = Visibility.Visible;
                if (client.strFeature.Contains("edit")) WriteImg.Visibility = Visibility.Visible;
            }
            else
            {
                StyleToolBar.Visibility = Visibility.Collapsed;
                TextTxt.Visibility = Visibility.Collapsed;
                PlaceHolderTxt.Visibility = Visibility.Collapsed;
                SendImg.Visibility = Visibility.Collapsed;
                WriteImg.Visibility = Visibility.Collapsed;
            }
            obDownloadEmotunes = new DownloadEmotunes();
            // A profile picture is applied only when the path is set and ChangeImage1 returns a
            // bitmap; otherwise ProfilePicBd keeps its default background.
            if (!string.IsNullOrEmpty(obJiveLogic.strPathOtherMembersFolder))
            {
                BitmapSource obProfileImage = JiveLibCommonFunction.GetInstance().ChangeImage1(obJiveLogic.strPathOtherMembersFolder);
                if (obProfileImage != null)
                {
                    ProfilePicBd.Background = new ImageBrush(obProfileImage);
                }
            }
            // Start-of-chat sound and toast are independent switches on the client; either, both
            // or neither may happen.
            if (client.needPlaySoundOnStartChat)
            {
                PlayNotification();
            }
            if (client.needShowNotificationOnStartChat)
            {
                ToastMessage.ShowMessage("A new chat has started.", client.strAppName);
            }
        }
        /// <summary>
        /// the member picker (or the member row) shows once the meeting has members beside "All"
        /// </summary>
        private void ShowMemberList(JiveLogic client)
        {
            try
            {
                // Both controls are collapsed first, so a shrinking member list hides them again.
                // Only one of the two is then considered: the dropdown needs more than one member,
                // the list box more than two. Example: with 2 members the dropdown shows but the
                // list box stays hidden.
                MembersBd.Visibility = Visibility.Collapsed;
                Memberslstbx.Visibility = Visibility.Collapsed;
                if (client.isVisibleMemberList)
                {
                    if (client.isMemebrDropDown)
                    {
                        if (client.lstPeerSessionMembers.Count > 1) MembersBd.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        if (client.lstPeerSessionMembers.Count > 2) Memberslstbx.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds a fresh context menu for MeetingAppActionImg, one item per action, with the
        /// action's id in Tag for Item_Click. No icon is set on the items.
        /// </summary>
        private void AddAction(List<AppActionData> lstAppAction)
        {
            try
            {
                ContextMenu menu = new ContextMenu();
                foreach (AppActionData data in lstAppAction)
                {
                    MenuItem item = new MenuItem();
                    item.Header =data.name;
                    item.Tag = data.id;
                    item.Click += new RoutedEventHandler(Item_Click);
                    item.Icon = null;
                    menu.Items.Add(item);
                }
                MeetingAppActionImg.ContextMenu = menu;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Re-enables the whole chat view when a menu closes, undoing Menu_Opened.
        /// </summary>
        private void Menu_Closed(object sender, RoutedEventArgs e)
        {
            try
            {
                IsEnabled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Disables the whole chat view while a menu is open; it stays disabled until Menu_Closed
        /// runs.
        /// </summary>
        private void Menu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                IsEnabled = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Ids come from the Tag values set in AddAction. The encryption panel is reset and shown
        /// only for end2endencryption when encryption is allowed, and every clicked id is then also
        /// raised through evtAction as the sender.
        /// </summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem item = sender as MenuItem;
                string strId = item.Tag.ToString();
                if(obJiveLogic.canHaveEndToEndEncryption&&strId== "end2endencryption")
                {
                    obSetEndToEndEncryption.Reset();
                    obSetEndToEndEncryption.Visibility = Visibility.Visible;
                }
                if(evtAction!=null)
                {
                    evtAction(item.Tag, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Each demo string is sent straight through SendMessage as a text message to the current
        /// recipient.
        /// </summary>
        private void ObTextSendingLogic_evtSendDemoMessages(object sender, string e)
        {
            try
            {
                SendMessage(e, "text");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "Member Notification"
        /// <summary>
        /// The count is of unread member messages: the picker border turns OrangeRed while it is
        /// above zero and LightGray otherwise. Dispatcher.Invoke lets this run from any thread and
        /// blocks the caller until the border is set.
        /// </summary>
        private void ObTextSendingLogic_evtUpdateMemberNotification(object sender, int e)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (e > 0)
                        {
                            MembersBd.BorderBrush = Brushes.OrangeRed;
                        }
                        else
                        {
                            MembersBd.BorderBrush = Brushes.LightGray;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        public void Unsubscribe()
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "ScreenSending"
        /// <summary>
        /// Handles each captured frame of the user's own screen, as JPEG/PNG-style encoded bytes
        /// that BitmapImage can decode.
        /// </summary>
        private void ObScreenSendingLogic_evtDisplayScreen(object sender, byte[] e)
        {
            try
            {
                // Frames are dropped entirely while the own preview state is close.
                if (obJiveLogic.strSelfScreenState != "close")
                {
                    using (MemoryStream ms = new MemoryStream(e))
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                BitmapImage bi = new BitmapImage();
                                bi.BeginInit();
                                // OnLoad decodes the whole image inside EndInit, and
                                // Dispatcher.Invoke waits for that, so the MemoryStream can safely
                                // be disposed when the using block ends.
                                bi.CacheOption = BitmapCacheOption.OnLoad;
                                bi.StreamSource = ms;
                                bi.EndInit();
                                // min draws into the draggable preview, which is hidden for
                                // floating meetings. max and windowmin pass the bitmap as the
                                // sender of evtShowSelfScreen. Any other state shows nothing.
                                if (obJiveLogic.strSelfScreenState == "min")
                                {
                                    if (obJiveLogic.ObCollectionType != MeetingCollectionType.floating)
                                    {
                                        SharingScreenImg.Source = bi;
                                        SharingScreenGrid.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        SharingScreenGrid.Visibility = Visibility.Collapsed;
                                    }
                                }
                                else if (obJiveLogic.strSelfScreenState == "max")
                                {
                                    evtShowSelfScreen?.Invoke(bi, null);
                                }
                                else if (obJiveLogic.strSelfScreenState == "windowmin")
                                {
                                    evtShowSelfScreen?.Invoke(bi, null);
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
        #endregion
        /// <summary>
        /// The sender's string is the emotune id, which PlayEmotune turns into a file name.
        /// </summary>
        private void ObOpenFileLogic_evtEmotunePlay(object sender, EventArgs e)
        {
            try
            {
                PlayEmotune(sender.ToString());
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs after the list is refiltered for a new recipient. It jumps to the newest entry,
        /// hides the new-message badge and puts the caret in the editor, swapping out the
        /// placeholder if it is still shown.
        /// </summary>
        private void ObTextSendingLogic_evtFilterDone(object sender, EventArgs e)
        {
            try
            {
                if (obMessageLst != null && obMessageLst.MsgScrol != null)
                {
                    JumpNotificationBd.Visibility = Visibility.Collapsed;
                    obMessageLst.MsgScrol.ScrollToBottom();
                }
                if (obJiveLogic.isTextAvailable)
                {
                    if (PlaceHolderTxt.Visibility == Visibility.Visible)
                    {
                        PlaceHolderTxt.Visibility = Visibility.Collapsed;
                        TextTxt.Visibility = Visibility.Visible;
                        TextTxt.Focus();
                    }
                    else
                        TextTxt.Focus();
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// The sender must be a string; anything else is ignored. A string that differs from
        /// strPeerSessionId is a notice from elsewhere: true hides the start button, and false
        /// brings it back only if neither the stop nor the view button is showing, so start never
        /// shows beside them. A matching string is forwarded unchanged through
        /// evtStartScreenMeeting.
        /// </summary>
        public void ScreenSendingLogic_evtStartMeeting(object sender, bool e)
        {
            try
            {
                if (sender != null && sender is string)
                {
                    string strFrom = sender.ToString();
                    if (strFrom != obJiveLogic.strPeerSessionId)
                    {
                        if (e)
                        {
                            ScreenShareImg.Visibility = Visibility.Collapsed;
                            obIUIVisiblity.StartScreenShareVisiblity(Visibility.Collapsed);
                        }
                        else
                        {
                            if (StopShareImg.Visibility == Visibility.Collapsed && ViewShareImg.Visibility == Visibility.Collapsed)
                            {
                                ScreenShareImg.Visibility = Visibility.Visible;
                                obIUIVisiblity.StartScreenShareVisiblity(Visibility.Visible);
                            }
                        }
                    }
                    else
                    {
                        evtStartScreenMeeting?.Invoke(sender, e);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Passes message notifications up to the host unchanged.
        /// </summary>
        private void ObTextSendingLogic_evtUpdateNotification(object sender, JiveMessageDetails e)
        {
            try
            {
                evtUpdateNotification?.Invoke(sender, e);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "OpenFileLogic"
        private void ObOpenFileLogic_evtVideoFullSreen(object sender, EventArgs e)
        {
            try
            {
                VideoPlayer player = (VideoPlayer)sender;
                // A null EventArgs means enter full screen; any other value means leave full
                // screen.
                if (e == null)
                {
                    if(!isFullScreenShareChat)
                    {
                        // The player is detached from its Grid before it is handed to the pop-up,
                        // because a WPF element can have only one parent. gridLast remembers where
                        // to put the player back.
                        gridLast = player.Parent is System.Windows.Controls.Grid ? player.Parent as System.Windows.Controls.Grid : null;
                        if (gridLast != null)
                        {
                            gridLast.Children.Clear();
                        }
                        evtDisplayPopUp?.Invoke(player, true);
                    }else
                    {
                        // Resets the player's button to its not-full-screen tag and tooltip, so
                        // the button matches the refusal.
                        player.fullscreenButt.Tag = "Full";
                        player.fullscreenButt.ToolTip= "Full Screen";
                        ToastMessage.ShowMessage("Full screen video is not allowed while watching screen sharing in full screen.", JiveLibData.strDisplayAppName);
                    }
                }
                else
                {
                    // On leaving, the pop-up is hidden first; the player is re-added only if it
                    // originally came from a Grid.
                    evtHidePopUp?.Invoke(player,false);
                    if (gridLast != null)gridLast.Children.Add(player);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows a DiaWebBrowser for the link in the pop-up area; its evtClose hides the pop-up
        /// again through ObDiaWeb_evtClose.
        /// </summary>
        private void ObOpenFileLogic_evtOpenLinkDown(object sender, string e)
        {
            try
            {
                DiaWebBrowser obDiaWebBrowser = new DiaWebBrowser();
                obDiaWebBrowser.intTypeFile = 1;
                obDiaWebBrowser.strLinkUrl = e;
                obDiaWebBrowser.evtClose += ObDiaWeb_evtClose;
                obDiaWebBrowser.VerticalAlignment = VerticalAlignment.Center;
                obDiaWebBrowser.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                obDiaWebBrowser.DisplayData();
                evtDisplayPopUp?.Invoke(obDiaWebBrowser, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ObDiaWeb_evtClose(object sender, EventArgs e)
        {
            evtHidePopUp?.Invoke(null, false);
        }
        /// <summary>
        /// The sender's string is passed to GifFullScreen2, and the resulting view is shown in the
        /// pop-up area.
        /// </summary>
        private void ObOpenFileLogic_evtGifDisplay(object sender, EventArgs e)
        {
            try
            {
                GifFullScreen2 ObjGifFullScreen = new GifFullScreen2(sender.ToString());
                evtDisplayPopUp?.Invoke(ObjGifFullScreen, false);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        private void ObFileSendingLogic_evtUpdate(object sender, string e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills the shared emo panel with the emoticon set and sets its Tag to "Emoticons". The
        /// toggle buttons and the selection and focus handlers read that Tag to tell which set is
        /// loaded.
        /// </summary>
        public void CreateEmoticonsList()
        {
            try
            {
                obEmoVisualPanel.Tag = "Emoticons";
                DialogueUILib.StyleLibrary appSktin = DialogueUILib.StyleLibrary.Instance();
                obEmoVisualPanel.DisplayVisualPanel(Brushes.Black, Formatting.lstEmoticonsData, appSktin.scbAppMainColor, appSktin.scbWhiteColor,appSktin.scbAppMainColor, appSktin.BdThickness1, appSktin.BdThickness1, appSktin.ffApp, appSktin.dbMetaFontSize, appSktin.dbCounterFontSize, appSktin.dbContentFontSize, 24, 16, 0, 0, 2, 150, false, false, false, false, "", "");
            }catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Same panel, loaded with the downloaded emotunes and Tag "Emotunes". Only the data, the
        /// Tag and the two numeric arguments after the font sizes differ from the emoticon call.
        /// </summary>
        public void CreateEmotunesList()
        {
            try
            {
                obEmoVisualPanel.Tag = "Emotunes";
                DialogueUILib.StyleLibrary appSktin = DialogueUILib.StyleLibrary.Instance();
                obEmoVisualPanel.DisplayVisualPanel(Brushes.Black, obDownloadEmotunes.lstEmotunes, appSktin.scbAppMainColor, appSktin.scbWhiteColor, appSktin.scbAppMainColor, appSktin.BdThickness1, appSktin.BdThickness1, appSktin.ffApp, appSktin.dbMetaFontSize, appSktin.dbCounterFontSize, appSktin.dbContentFontSize, 64, 36, 0, 0, 2, 150, false, false, false, false, "", "");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Fires one second after the last keystroke. Stopping the timer makes it act once, and
        /// resetting isTyping lets the next key send a fresh typing notice. stoptyping goes out on
        /// a background thread with no member argument, unlike the typing notice, which may target
        /// the selected member.
        /// </summary>
        private void ObDispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                obDispatcherTimer.Stop();
                isTyping = false;
                Thread obThread = new Thread(() =>
                {
                    try
                    {
                        obJiveLogic.SendMessageThroughServerTCP(new notification()
                        {
                            action = "stoptyping",
                            member = strMyMemberId,
                            membername = strMyName,
                            data = "",
                            connectionid = obJiveLogic.obOwnDetails.id
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                obThread.IsBackground = true;
                obThread.Start();
             }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Adds one message to the shared list on the UI thread. SendMessage also calls it to echo
        /// outgoing text, and Invoke blocks the caller until the entry is added.
        /// </summary>
        public void Client_OnResultsUpdate(object sender, message e)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        string id = "";
                        obTextSendingLogic.AddMessageInList(e, obJiveLogic.strPeerSessionId, e.content, obSelectedMember, true);
                        // Keeps the reader's position when they are scrolled up: more than 50
                        // units above the bottom, the jump badge appears instead. Example:
                        // ScrollableHeight 1000 and offset 940 gives 940 <= 950, so the badge
                        // shows; offset 960 scrolls to the bottom.
                        if (obMessageLst.MsgScrol != null)
                        {
                            if (obMessageLst.MsgScrol.VerticalOffset <= obMessageLst.MsgScrol.ScrollableHeight - 50)
                            {
                                JumpNotificationBd.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                JumpNotificationBd.Visibility = Visibility.Collapsed;
                                obMessageLst.MsgScrol.ScrollToBottom();
                            }
                        }
                        // Reused here to put focus back in the editor after 250 ms when writing is
                        // enabled.
                        UserControl_Loaded(null, null);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch
            {

            }

        }
        public void Client_OnFilesUpdate(object sender, file e)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        string strPersionId = "All";
                        string strType = "";
                        // A null sender marks an incoming file, labelled with the sender name from
                        // its file details; any non-null sender marks the user's own outgoing
                        // file, labelled with the user's own name. The same 50-unit scroll rule as
                        // for messages follows.
                        if (sender == null)
                        {
                            strPersionId = e.obFileDetails.from;
                            strType = "in";
                        }
                        else
                        {
                            strPersionId = obJiveLogic.obOwnDetails.name;
                            strType = "out";
                        }
                        obTextSendingLogic.AddFileInList(e, strPersionId, strType, obJiveLogic.strPeerSessionId,obSelectedMember);
                        if (obMessageLst.MsgScrol != null)
                        {
                            if (obMessageLst.MsgScrol.VerticalOffset <= obMessageLst.MsgScrol.ScrollableHeight - 50)
                            {
                                JumpNotificationBd.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                JumpNotificationBd.Visibility = Visibility.Collapsed;
                                obMessageLst.MsgScrol.ScrollToBottom();
                            }
                        }
                        UserControl_Loaded(null,null);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch
            {

            }
        }
        /// <summary>
        /// Saves a copy of a chat file to the user's machine.
        /// </summary>
        private void Downloadlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Hyperlink link = sender as Hyperlink;
                string strpath = "";
                // When the link has no target yet, the target is taken from the file object in
                // Tag, but only if that path exists on disk.
                if (link.NavigateUri == null)
                {
                    if (link.Tag != null && link.Tag is file)
                    {
                        strpath = (link.Tag as file).path;
                        if (!string.IsNullOrEmpty(strpath)&&File.Exists(strpath))
                        {
                            link.NavigateUri=new Uri(strpath);
                        }
                    }
                }
                if (link.NavigateUri!=null&&!string.IsNullOrEmpty(link.NavigateUri.LocalPath)){
                    if (File.Exists(link.NavigateUri.LocalPath))
                    {
                        FileInfo fileinfo = new FileInfo(link.NavigateUri.LocalPath);
                        // Copies into the user's Downloads folder when it exists, under a name
                        // produced by obCommon.FileName. Otherwise a save dialog asks for the
                        // target, filtered to the file's own extension.
                        string strNewSavepath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads\\";
                        if (Directory.Exists(strNewSavepath))
                        {
                            string strNewPath = obCommon.FileName(strNewSavepath, fileinfo.Name);
                            // The two-argument File.Copy does not overwrite, so an existing target
                            // throws and ends in the catch below.
                            File.Copy(link.NavigateUri.LocalPath, strNewPath);
                        }
                        else
                        {
                            SaveFileDialog openFileDialog = new SaveFileDialog();
                            string strExtention = fileinfo.Extension.ToLower();
                            string strType = obCommon.GetFileType(strExtention);
                            // Example: a file ending in .PDF gives the extension .pdf and a filter
                            // of the type name followed by (*.pdf)|*.pdf.
                            openFileDialog.Filter = strType + " (*" + strExtention + ")|*" + strExtention + "";
                            openFileDialog.DefaultExt = strExtention; // Default file extension
                            openFileDialog.FileName = fileinfo.Name;
                            if (openFileDialog.ShowDialog() == true)
                            {
                                strNewSavepath = openFileDialog.FileName;
                                File.Copy(link.NavigateUri.LocalPath, strNewSavepath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void Img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Same resolve-and-save steps as Downloadlink_Click, triggered by a mouse press instead of
        /// a click.
        /// </summary>
        private void Downloadlink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Hyperlink link = sender as Hyperlink;
                string strpath = "";
                if (link.NavigateUri == null)
                {
                    if (link.Tag != null && link.Tag is file)
                    {
                        strpath = (link.Tag as file).path;
                        if (!string.IsNullOrEmpty(strpath) && File.Exists(strpath))
                        {
                            link.NavigateUri = new Uri(strpath);
                        }
                    }
                }
                if (link.NavigateUri != null && !string.IsNullOrEmpty(link.NavigateUri.LocalPath))
                {
                    if (File.Exists(link.NavigateUri.LocalPath))
                    {
                        FileInfo fileinfo = new FileInfo(link.NavigateUri.LocalPath);
                        string strNewSavepath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads\\";
                        if (Directory.Exists(strNewSavepath))
                        {
                            string strNewPath = obCommon.FileName(strNewSavepath, fileinfo.Name);
                            File.Copy(link.NavigateUri.LocalPath, strNewPath);
                        }
                        else
                        {
                            SaveFileDialog openFileDialog = new SaveFileDialog();
                            string strExtention = fileinfo.Extension.ToLower();
                            string strType = obCommon.GetFileType(strExtention);
                            openFileDialog.Filter = strType + " (*" + strExtention + ")|*" + strExtention + "";
                            openFileDialog.DefaultExt = strExtention; // Default file extension
                            openFileDialog.FileName = fileinfo.Name;
                            if (openFileDialog.ShowDialog() == true)
                            {
                                strNewSavepath = openFileDialog.FileName;
                                File.Copy(link.NavigateUri.LocalPath, strNewSavepath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Resolves the link target the same way, then opens the existing local file through
        /// obCommon.StartProcess instead of copying it.
        /// </summary>
        private void TextLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Hyperlink link = sender as Hyperlink;
                string strpath = "";
                if (link.NavigateUri == null)
                {
                    if (link.Tag != null && link.Tag is file)
                    {
                        strpath = (link.Tag as file).path;
                        if (!string.IsNullOrEmpty(strpath) && File.Exists(strpath))
                        {
                            link.NavigateUri = new Uri(strpath);
                        }
                    }
                }
                if (link.NavigateUri != null && !string.IsNullOrEmpty(link.NavigateUri.LocalPath))
                {
                    if (File.Exists(link.NavigateUri.LocalPath))
                    {
                        obCommon.StartProcess(link.NavigateUri.LocalPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Plays the sound file set as the current user's default notification sound, read from the
        /// default value of that registry key. If the key or value is missing, or playback throws,
        /// it falls back to the system beep.
        /// </summary>
        public void PlayNotificationSound()
        {
            bool isPlay=false;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"AppEvents\Schemes\Apps\.Default\Notification.Default\.Current"))
                {
                    if (key != null)
                    {
                        Object o = key.GetValue(null); // pass null to get the default value
                        if (o != null)
                        {
                            System.Media.SoundPlayer player = new System.Media.SoundPlayer(o as String);
                            player.Play();
                            // Set only after Play returns, so a failure in the player or in Play
                            // leaves it false, which leads to the beep.
                            isPlay = true;
                        }
                    }
                }
            }catch
            {

            }
            if(!isPlay)  System.Media.SystemSounds.Beep.Play();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        /// <summary>
        /// Also called directly with null arguments after messages, files and EnableWrite. When
        /// writing is enabled, a background thread sleeps 250 ms, then on the UI thread swaps the
        /// placeholder for the editor and focuses it. Nothing happens while writing is disabled or
        /// text is unavailable.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isWritingEnable)
                {
                    Thread obThread = new Thread(() =>
                    {
                        Thread.Sleep(250);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                if (obJiveLogic.isTextAvailable)
                                {
                                    if (PlaceHolderTxt.Visibility == Visibility.Visible)
                                    {
                                        PlaceHolderTxt.Visibility = Visibility.Collapsed;
                                        TextTxt.Visibility = Visibility.Visible;
                                        TextTxt.Focus();
                                    }
                                    else
                                        TextTxt.Focus();
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    });
                    obThread.IsBackground = true;
                    obThread.Start();
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void TextTxt_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Ctrl+S sends and Ctrl+E toggles the emoticon panel. These shortcuts neither send
                // typing notices nor restart the timer.
                if ((Keyboard.Modifiers == ModifierKeys.Control) &&
                    (e.Key == Key.S))
                {
                    SendImg_MouseLeftButtonDown(null, null);
                }
                else if ((Keyboard.Modifiers == ModifierKeys.Control) && (e.Key == Key.E))
                {
                    EmoticonsToggleBtn_Click(null, null);
                }
                else
                {
                    // Any other key sends at most one typing notice per burst: to the selected
                    // member, or to everyone when that member is null or "none". The member is
                    // copied into a local first, so a later picker change does not reroute the
                    // notice.
                    if (!isTyping)
                    {
                        isTyping = true;
                        PeerSessionMemberData obPeerSessionMemberData = obSelectedMember;
                        Thread obThread = new Thread(() =>
                        {
                            try
                            {
                                notification obNotification = new notification()
                                {
                                    action = "typing",
                                    member = strMyMemberId,
                                    membername = strMyName,
                                    data = "",
                                    connectionid = obJiveLogic.obOwnDetails.id
                                };
                                if (obPeerSessionMemberData == null || obPeerSessionMemberData.id == "none")
                                {
                                    obJiveLogic.SendMessageThroughServerTCP(obNotification);
                                }
                                else
                                {
                                    obJiveLogic.SendMessageThroughServerTCP(obNotification, obPeerSessionMemberData);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        });
                        obThread.IsBackground = true;
                        obThread.Start();
                    }
                    // Stop then Start restarts the one-second countdown, so stoptyping follows
                    // only after a full second without keys.
                    obDispatcherTimer.Stop();
                    obDispatcherTimer.Start();
                }
                // Once the document text is at or over intTextLengthLimit (500) characters,
                // KeyDown is marked handled; the check runs after the shortcut branches.
                TextRange tr = new TextRange(TextTxt.Document.ContentStart, TextTxt.Document.ContentEnd);
                if (tr.Text.Length >= intTextLengthLimit)
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        public void DisplayNotification(string strNotification, object sender)
        {
            try{
                // typing shows "Typing...". When needDisplayTypingMemberName is set, it shows the
                // membername of a notification sender instead; an empty name, or a sender of
                // another type, falls back to "Typing...".
                if (strNotification == "typing")
                {
                    string strText = "Typing...";
                    if(obJiveLogic.needDisplayTypingMemberName)
                    {
                        strText = sender != null && sender is notification ? (sender as notification).membername : "";
                        strText = string.IsNullOrEmpty(strText) ? "Typing..." : strText + " is typing...";
                    }
                    NotificationTb.Visibility = Visibility.Visible;
                    NotificationTb.Text = strText;
                }else if(strNotification == "speaking")
                {
                    string strText = "Speaking...";
                    // speaking is shown only for the first speaker or the same speaker again. A
                    // different member is ignored until a notification other than typing or
                    // speaking clears obLastSpeakingMember. Example: A speaks, then B speaks, and
                    // the line still shows A.
                    PeerSessionMemberData obPeerSessionMemberData = sender != null && sender is PeerSessionMemberData ? sender as PeerSessionMemberData : null;
                    if(obPeerSessionMemberData!=null&&(obLastSpeakingMember==null||obPeerSessionMemberData.Equals(obLastSpeakingMember)))
                    {
                        obLastSpeakingMember = obPeerSessionMemberData;
                        strText = obPeerSessionMemberData.name;
                        strText = string.IsNullOrEmpty(strText) ? "Speaking..." : strText + " is speaking...";
                        NotificationTb.Visibility = Visibility.Visible;
                        NotificationTb.Text = strText;
                    }
                }
                else
                {
                    // Any other notification string hides the line (Hidden, which keeps its space
                    // in the layout) and forgets the last speaker.
                    obLastSpeakingMember = null;
                    NotificationTb.Visibility = Visibility.Hidden;
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Member whose speaking text is shown; only the final branch of DisplayNotification clears
        /// it.
        /// </summary>
        PeerSessionMemberData obLastSpeakingMember = null;
        #region "TextUI"
        /// <summary>
        /// Shows the bold, italic and emoticon buttons only while the editor has focus. Hiding them
        /// also unchecks the emoticon toggle but leaves the emo panel itself as it is.
        /// </summary>
        private void VisibleStyleIcon(bool isVisible)
        {
            try
            {
                if (isVisible)
                {
                    BoldToggleBtn.Visibility = Visibility.Visible;
                    ItalicToggleBtn.Visibility = Visibility.Visible;
                    EmoticonsToggleBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    BoldToggleBtn.Visibility = Visibility.Collapsed;
                    ItalicToggleBtn.Visibility = Visibility.Collapsed;
                    EmoticonsToggleBtn.Visibility = Visibility.Collapsed;
                    EmoticonsToggleBtn.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Looks up OverflowGrid and MainPanelBorder in the ToolBar template by name, hides the
        /// overflow and removes the panel margin; a name absent from the template is skipped. The
        /// style icons start hidden unless the editor already has focus.
        /// </summary>
        private void StyleToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var toolBar = sender as ToolBar;
                var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
                if (overflowGrid != null)
                {
                    overflowGrid.Visibility = Visibility.Collapsed;
                }
                var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
                if (mainPanelBorder != null)
                {
                    mainPanelBorder.Margin = new Thickness(0);
                    if(!TextTxt.IsFocused)VisibleStyleIcon(false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the style icons, and checks the emoticon toggle only when the open panel holds the
        /// emoticon set.
        /// </summary>
        private void TextTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                VisibleStyleIcon(true);
                if (obEmoVisualPanel.Visibility == Visibility.Visible&&obEmoVisualPanel.Tag.ToString()=="Emoticons") EmoticonsToggleBtn.IsChecked = true;
                else EmoticonsToggleBtn.IsChecked = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// An editor holding only whitespace and no inline image swaps back to the placeholder and
        /// closes the emo panel. Any text or image keeps the editor visible.
        /// </summary>
        private void TextTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                VisibleStyleIcon(false);
                TextRange tr = new TextRange(TextTxt.Document.ContentStart, TextTxt.Document.ContentEnd);
                var trimmedText = tr.Text.TrimEnd();
                int intLen= trimmedText.Length;
                if (intLen == 0)
                {
                    bool isContainImg = Formatting.Instance().ContainsImage(TextTxt);
                    if (!isContainImg)
                    {
                        TextTxt.Visibility = Visibility.Collapsed;
                        PlaceHolderTxt.Visibility = Visibility.Visible;
                        obEmoVisualPanel.Visibility = Visibility.Collapsed;
                        EmoticonsToggleBtn.IsChecked = false;
                        EmotuneToggleBtn.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Mirrors the selection's formatting in the toggles. For a mixed selection
        /// GetPropertyValue returns DependencyProperty.UnsetValue, whose string never matches, so
        /// the toggle shows off.
        /// </summary>
        private void TextTxt_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                TextRange tr = new TextRange(TextTxt.Selection.Start, TextTxt.Selection.End);
                if (tr.GetPropertyValue(RichTextBox.FontWeightProperty).ToString() == System.Windows.FontWeights.Bold.ToString())
                {
                    BoldToggleBtn.IsChecked = true;
                }
                else
                {
                    BoldToggleBtn.IsChecked = false;
                }
                if (tr.GetPropertyValue(RichTextBox.FontStyleProperty).ToString() == System.Windows.FontStyles.Italic.ToString())
                {
                    ItalicToggleBtn.IsChecked = true;
                }
                else
                {
                    ItalicToggleBtn.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void TextTxt_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if ((Keyboard.Modifiers == ModifierKeys.Control) &&
                (e.Key == Key.B))
                {
                    if (BoldToggleBtn.IsChecked == true)
                    {
                        BoldToggleBtn.IsChecked = false;
                    }
                    else
                    {
                        BoldToggleBtn.IsChecked = true;
                    }
                }
                else if ((Keyboard.Modifiers == ModifierKeys.Control) &&
                    (e.Key == Key.I))
                {
                    if (ItalicToggleBtn.IsChecked == true)
                    {
                        ItalicToggleBtn.IsChecked = false;
                    }
                    else
                    {
                        ItalicToggleBtn.IsChecked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void TextTxt_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                // Bitmap pastes and drag-drop data are cancelled here; dropped files are attached
                // by TextTxt_Drop instead.
                if (e.FormatToApply == "Bitmap"||e.IsDragDrop)
                {
                    e.CancelCommand();
                }
                else
                {
                    TextRange tr = new TextRange(TextTxt.Document.ContentStart, TextTxt.Document.ContentEnd);
                    int intAlreadyInBox = tr.Text.Length;
                    // A box already at the limit refuses the paste altogether.
                    if (intAlreadyInBox < intTextLengthLimit)
                    {
                        string strText = System.Windows.Clipboard.GetText();
                        int intCopiedLen = strText.Length;
                        int intNewLen = intAlreadyInBox + intCopiedLen;
                        // Overflow case. Example: 480 characters in the box and 50 on the
                        // clipboard give intNewLen 530 and intDiff 30.
                        if (intNewLen > intTextLengthLimit)
                        {
                            int intDiff = intNewLen - intTextLengthLimit;
                            if (e.FormatToApply == "UnicodeText")
                            {
                                // Text containing &#, <b> or <i> markers is inserted by Formatting
                                // with the overflow count, and the default paste is cancelled.
                                // Plain text is shortened on the clipboard instead.
                                if (strText.Contains("&#") || strText.Contains("<b>") || strText.Contains("<i>"))
                                {
                                    Formatting.Instance().TextFormatingAndEmoticonsPaste(strText, TextTxt, intDiff);
                                    e.CancelCommand();
                                }
                                else
                                {
                                    SetRemainingTextToClipBoard(intNewLen, intCopiedLen, intDiff, strText);
                                }
                            }
                            else
                            {
                                SetRemainingTextToClipBoard(intNewLen, intCopiedLen, intDiff, strText);
                            }
                        }
                        else
                        {
                            // Within the limit, marked-up text still goes through Formatting with
                            // no overflow. Plain text with line breaks is normalised to CRLF:
                            // a\r\nb\nc becomes a\nb\nc and then a\r\nb\r\nc, so existing CRLFs
                            // are not doubled.
                            if (e.FormatToApply == "UnicodeText" && (strText.Contains("&#") || strText.Contains("<b>") || strText.Contains("<i>")))
                            {
                                Formatting.Instance().TextFormatingAndEmoticonsPaste(strText, TextTxt, 0);
                                e.CancelCommand();
                            }else if(e.FormatToApply == "UnicodeText" && strText.Contains("\n"))
                            {
                                strText = strText.Replace("\r\n", "\n");
                                strText = strText.Replace("\n", "\r\n");
                                System.Windows.Clipboard.SetText(strText);
                            }
                        }
                    }
                    else
                    {
                        e.CancelCommand();
                    }
                }
            }


            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Called as (total, copied length, overflow, text), so the second parameter holds the
        /// copied length and the text is cut to copied minus overflow characters. Example: 50
        /// copied with overflow 30 removes 30 characters from index 20, leaving the first 20 on the
        /// clipboard.
        /// </summary>
        private void SetRemainingTextToClipBoard(int Total,int intNewLen,int intDiff,string strText)
        {
            try
            {
                    strText = strText.Remove(intNewLen - intDiff, intDiff);
                    System.Windows.Clipboard.SetText(strText);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void TextTxt_Copying(object sender, DataObjectCopyingEventArgs e)
        {
            try
            {
                RichTextBox obRichTextBox = (RichTextBox)sender;

                // When the selection holds an image, Formatting's copy command handles the copy;
                // other selections use the default copy.
                bool blResult = Formatting.Instance().ContainsCopyImage(obRichTextBox);
                if (blResult)
                {
                    Formatting.Instance().CopyTextCommand(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void PlaceHolderTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Focus on the placeholder is passed straight on to the real editor.
                PlaceHolderTxt.Visibility = Visibility.Collapsed;
                TextTxt.Visibility = Visibility.Visible;
                TextTxt.Focus();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        #region "Smiley UI"

        private void obEmoVisualPanel_evtSelected(object sender, EventArgs e)
        {
            try
            {
                VisualPanelData obVisualPanelData = (VisualPanelData)sender;
                // With the emoticon set loaded, a pick is inserted into the editor as an image,
                // but only while the text is below the limit. With the emotune set loaded, the
                // pick's id is sent at once as an emotune message.
                if (obEmoVisualPanel.Tag.ToString() == "Emoticons")
                {
                   if(new TextRange(TextTxt.Document.ContentStart, TextTxt.Document.ContentEnd).Text.Length<intTextLengthLimit)
                    {
                        Formatting.Instance().GetImage(obVisualPanelData.strName, true, TextTxt);
                        // dis is created once and restarted on each pick, so a quick series of
                        // picks refocuses the editor only once, 250 ms after the last pick.
                        if (dis == null)
                        {
                            dis = new DispatcherTimer();
                            dis.Interval = TimeSpan.FromMilliseconds(250);
                            dis.Tick += Dis_Tick;
                            dis.Start();
                        }
                        else
                        {
                            dis.Stop();
                            dis.Start();
                        }
                    }
                }
                else
                {
                    SendMessage(obVisualPanelData.strId, "emotune");
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Debounce timer for refocusing after emoticon inserts; obEmoVisualPanel_evtSelected
        /// creates it on first use.
        /// </summary>
        DispatcherTimer dis=null;
        /// <summary>
        /// Refocuses the editor, and scrolls to the end only when the caret already sits at the end
        /// of the document.
        /// </summary>
        private void Dis_Tick(object sender, EventArgs e)
        {
            try
            {
                (sender as DispatcherTimer).Stop();
                TextTxt.Focus();
                if (TextTxt.CaretPosition == TextTxt.Document.ContentEnd)
                {
                    TextTxt.ScrollToEnd();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// One player reused for every emotune preview; it is created with its handlers on first
        /// use.
        /// </summary>
        MediaPlayer obMediaPlayer = null;
        /// <summary>
        /// Plays the file strEmotunesPath + id + ".mp3". Stop before Play makes a repeated call
        /// start again from the beginning.
        /// </summary>
        private void PlayEmotune(string strEmotuneID)
        {
            try
            {
                if (obMediaPlayer == null)
                {
                    obMediaPlayer = new MediaPlayer();
                    obMediaPlayer.MediaOpened += ObMediaPlayer_MediaOpened;
                    obMediaPlayer.MediaEnded += ObMediaPlayer_MediaEnded;
                    obMediaPlayer.MediaFailed += ObMediaPlayer_MediaFailed;
                }
                string strEmotunePath = JiveLibData.strEmotunesPath + strEmotuneID + ".mp3";
                obMediaPlayer.Open(new Uri(strEmotunePath));
                obMediaPlayer.Stop();
                obMediaPlayer.Play();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Previews an emotune from the panel without sending it.
        /// </summary>
        private void obEmoVisualPanel_evtPlay(object sender, EventArgs e)
        {
            try
            {
                VisualPanelData obVisualPanelData = (VisualPanelData)sender;
                PlayEmotune(obVisualPanelData.strId);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Stopping on failure, and likewise on end, rewinds the shared player so the next
        /// PlayEmotune call starts cleanly.
        /// </summary>
        private void ObMediaPlayer_MediaFailed(object sender, ExceptionEventArgs e)
        {
            try
            {
                if(obMediaPlayer!=null)obMediaPlayer.Stop();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ObMediaPlayer_MediaEnded(object sender, EventArgs e)
        {
            try
            {
                if (obMediaPlayer != null) obMediaPlayer.Stop();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ObMediaPlayer_MediaOpened(object sender, EventArgs e)
        {
            try
            {
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// A closed panel opens with emoticons, reloading only if the other set was loaded. An open
        /// emoticon panel closes and unchecks both toggles; an open emotune panel stays open and is
        /// reloaded with emoticons.
        /// </summary>
        private void EmoticonsToggleBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (obEmoVisualPanel.Visibility == Visibility.Collapsed)
                {
                    if(obEmoVisualPanel.Tag.ToString() != "Emoticons") CreateEmoticonsList();
                    obEmoVisualPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    if(obEmoVisualPanel.Tag.ToString() == "Emoticons")
                    {
                        obEmoVisualPanel.Visibility = Visibility.Collapsed;
                        EmoticonsToggleBtn.IsChecked = false;
                        EmotuneToggleBtn.IsChecked = false;
                    }
                    else
                    {
                        EmotuneToggleBtn.IsChecked = false;
                        CreateEmoticonsList();
                    }
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Mirror of the emoticon toggle for the emotune set.
        /// </summary>
        private void EmotuneToggleBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (obEmoVisualPanel.Visibility == Visibility.Collapsed)
                {
                    if (obEmoVisualPanel.Tag.ToString() != "Emotunes") CreateEmotunesList();
                    obEmoVisualPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    if (obEmoVisualPanel.Tag.ToString() == "Emotunes")
                    {
                        obEmoVisualPanel.Visibility = Visibility.Collapsed;
                        EmoticonsToggleBtn.IsChecked = false;
                        EmotuneToggleBtn.IsChecked = false;
                    }
                    else
                    {
                        EmoticonsToggleBtn.IsChecked = false;
                        CreateEmotunesList();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        private void AttachImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                // The first entry accepts any file; the other entries only narrow what the dialog
                // lists.
                openFileDialog.Filter = "All files (*.*)|*.*|Images (*.BMP;*.JPG;*.PNG)|*.BMP;*.JPG;*.PNG|Animation (*.GIF)|*.GIF|Video (*.MP4;*.MOV;*.AVI;*.3GP;*.FLV;*.M4A)|*.MP4;*.MOV;*.AVI;*.3GP;*.FLV;*.M4A|Audio (*.MP3;*.WAV)|*.MP3;*.WAV|Documents (*.DOC;*.DOCX;*.XLS;*.XLSX;*.PPT;*.PPTX;*.PDF)|*.DOC;*.DOCX;*.XLS;*.XLSX;*.PPT;*.PPTX;*.PDF";
                bool result = (bool)openFileDialog.ShowDialog();
                if (result)
                {
                    AttachFile(openFileDialog.FileName);
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void AttachFile(string strFilePath)
        {
            try
            {
                FileInfo obFileInfo = new FileInfo(strFilePath);
                // Files larger than intMaxFileUploadAPI bytes are rejected with a toast. The size
                // check runs on the calling thread, before any work is queued.
                if (obFileInfo.Length <= obFileSendingLogic.intMaxFileUploadAPI)
                {
                    Thread obThread = new Thread(() =>
                    {
                        try
                        {
                            PeerSessionMemberData obPeerSessionMemberData = obSelectedMember;
                            string strTo = "none";
                            string strToName = "Everyone";
                            string strToType = "Everyone";
                            List<PeerSessionMemberData> lstReceivers = new List<PeerSessionMemberData>();
                            // A specific recipient gets the file alone. Otherwise every member
                            // except the "none" entry is a receiver, and the target is recorded as
                            // Everyone.
                            if (obPeerSessionMemberData != null && obPeerSessionMemberData.id != "none")
                            {
                                strTo = obPeerSessionMemberData.id;
                                strToName = obPeerSessionMemberData.name;
                                strToType = obPeerSessionMemberData.type;
                                lstReceivers.Add(obPeerSessionMemberData);
                            }
                            else
                            {
                                foreach (PeerSessionMemberData obMember in obJiveLogic.lstPeerSessionMembers)
                                {
                                    if (obMember.id != "none")
                                    {
                                        lstReceivers.Add(obMember);
                                    }
                                }
                            }
                            // Queued from the background thread. Afterwards the list is scrolled
                            // to the bottom on the UI thread so the new entry is in view.
                            obFileSendingLogic.AddFileinQueue(strFilePath, lstReceivers, this.Dispatcher, strTo, strToName, strToType, false);
                            Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    JumpNotificationBd.Visibility = Visibility.Collapsed;
                                    if (obMessageLst.MsgScrol != null) obMessageLst.MsgScrol.ScrollToBottom();
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                        }catch(Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    });
                    obThread.IsBackground = true;
                    obThread.Start();
                }
                else
                {
                    ToastMessage.ShowMessage("File size should be less than and equal to 100 Mb.",JiveLibData.strDisplayAppName);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "General"
        private void InfoImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opening meeting info is left entirely to the host.
                evtShowMeetingInfo?.Invoke(null, null);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "Screen"
        /// <summary>
        /// Called when a remote share starts or stops. Start shows only the view button. Stop hides
        /// the view and stop buttons and restores the start button only when the static
        /// ScreenSendingLogic.isScreenSharing flag says no share is running. Each change is
        /// mirrored to obIUIVisiblity.
        /// </summary>
        public void StartRecScreenData(bool isStart)
        {
            try
            {
                if (isStart)
                {
                    ScreenShareImg.Visibility = Visibility.Collapsed;
                    ViewShareImg.Visibility = Visibility.Visible;
                    StopShareImg.Visibility = Visibility.Collapsed;
                    obIUIVisiblity.StartScreenShareVisiblity(Visibility.Collapsed);
                    obIUIVisiblity.ViewScreenShareVisiblity(Visibility.Visible);
                    obIUIVisiblity.StopScreenShareVisiblity(Visibility.Collapsed);
                }
                else
                {
                    ViewShareImg.Visibility = Visibility.Collapsed;
                    StopShareImg.Visibility = Visibility.Collapsed;
                    obIUIVisiblity.ViewScreenShareVisiblity(Visibility.Collapsed);
                    obIUIVisiblity.StopScreenShareVisiblity(Visibility.Collapsed);
                    if (!ScreenSendingLogic.isScreenSharing)
                    {
                        ScreenShareImg.Visibility = Visibility.Visible;
                        obIUIVisiblity.StartScreenShareVisiblity(Visibility.Visible);
                    }
                    else
                    {
                        ScreenShareImg.Visibility = Visibility.Collapsed;
                        obIUIVisiblity.StartScreenShareVisiblity(Visibility.Collapsed);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion "Screen"
        private void JumpEndImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Hides the new-message badge and jumps to the newest entry.
                JumpNotificationBd.Visibility = Visibility.Collapsed;
                obMessageLst.MsgScrol.ScrollToBottom();
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMessageLst_evtScrollChange(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if(obMessageLst!=null&&obMessageLst.MsgScrol != null)
                {
                    // At the exact bottom, both the jump arrow and the new-message badge hide.
                    // Anywhere above, only the arrow shows and the badge keeps its state.
                    if(obMessageLst.MsgScrol.VerticalOffset == obMessageLst.MsgScrol.ScrollableHeight)
                    {
                        JumpEndImg.Visibility = Visibility.Collapsed;
                        JumpNotificationBd.Visibility = Visibility.Collapsed;
                    }
                    else
                        JumpEndImg.Visibility = Visibility.Visible;
                }else
                {
                    JumpEndImg.Visibility = Visibility.Collapsed;
                    JumpNotificationBd.Visibility = Visibility.Collapsed;
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void PinImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The current pin state is read from the tooltip text: "Unpin meeting" raises
                // evtPin with false, and any other tooltip raises it with true.
                if(PinImg.ToolTip.ToString()== "Unpin meeting")
                {
                    evtPin?.Invoke(null, false);
                }
                else
                {
                    evtPin?.Invoke(null, true);
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMessageLst_evtDownloadViewAttachMent(object sender, int e)
        {
            try
            {
                // Forwards the sender's message details and e to DownloadFun, with both flags
                // false.
                obJiveLogic.obDownloadFileLogic.DownloadFun(false, e, sender as JiveMessageDetails, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void WriteImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Passing the current isWritingEnable as canDisable makes this a toggle: shown
                // text is hidden and hidden text is shown.
                WritingEnableDisable(isWritingEnable,true);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// canDisable false shows the text area and true hides it. evtTextUI always reports the new
        /// state; evtFloatEdit is raised only when needFloatEdit is set.
        /// </summary>
        public void WritingEnableDisable(bool canDisable,bool needFloatEdit)
        {
            try
            {
                if(canDisable==false)
                {
                    EnableWrite();
                    evtTextUI?.Invoke(this, true);
                    if(needFloatEdit)evtFloatEdit?.Invoke(this, true);
                }else
                {
                    HideTextUI();
                    evtTextUI?.Invoke(this, false);
                    if (needFloatEdit) evtFloatEdit?.Invoke(this, false);
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Collapses the text area and sets the icon to edit.png with the tooltip Show text.
        /// HandleHostSpeaker then runs, and in host-speaker-only meetings it may make WriteImg
        /// visible again.
        /// </summary>
        public void HideTextUI()
        {
            try
            {
                isWritingEnable = false;
                BottomViewStack.Visibility = Visibility.Collapsed;
                obCommon.ChangeImage("edit.png", WriteImg);
                WriteImg.ToolTip = "Show text";
                HandleHostSpeaker();
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the text area and sets the icon to editdisable.png with the tooltip Hide text.
        /// HandleHostSpeaker then runs and can collapse the area again for a cohost writing to
        /// everyone. Finally the editor is focused after 250 ms.
        /// </summary>
        public void EnableWrite()
        {
            try
            {
                isWritingEnable = true;
                BottomViewStack.Visibility = Visibility.Visible;
                obCommon.ChangeImage("editdisable.png", WriteImg);
                WriteImg.ToolTip = "Hide text";
                HandleHostSpeaker();
                    UserControl_Loaded(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void MembersCmbx_evtSelectedItem_1(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Hides the pin. The close button shows only when the close feature is on and
        /// isOneMeetingHasClose is true. Text is enabled unless the meeting is floating and the
        /// chat is minimized, and evtTextUI is raised with true either way.
        /// </summary>
        public void UIUpdateforOneMeeting(bool isOneMeetingHasClose)
        {
            try
            {
                PinImg.Visibility = Visibility.Collapsed;
                    if (obJiveLogic.strFeature.Contains("close"))
                    {
                    if (!isOneMeetingHasClose)
                        MeetingCloseImg.Visibility = Visibility.Collapsed;
                    else
                        MeetingCloseImg.Visibility = Visibility.Visible;
                }
                    else
                    {
                        MeetingCloseImg.Visibility = Visibility.Collapsed;
                    }
                if(obJiveLogic.ObCollectionType!=MeetingCollectionType.floating||!isChatMinimize)
                {
                    EnableWrite();
                }
                else 
                {
                    HideTextUI();
                }
                evtTextUI?.Invoke(this, true);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void SharingScreenImg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                clicked = true;
                // Records the press point relative to the preview, shifted by the preview's margin
                // into its container's coordinates; Convert.ToInt16 rounds the margin to a whole
                // number.
                lmAbs = e.GetPosition(SharingScreenGrid);
                lmAbs.Y = Convert.ToInt16(SharingScreenGrid.Margin.Top) + lmAbs.Y;
                lmAbs.X = Convert.ToInt16(SharingScreenGrid.Margin.Left) + lmAbs.X;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void SharingScreenImg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                clicked = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void SharingScreenImg_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                clicked = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void SharingScreenImg_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (clicked)
                {
                    //Get current point
                    Point pAbs = e.GetPosition(SharingScreenGrid);
                    //Take offset into account
                    Point lm;
                    lm = new Point();
                    lm.X = Convert.ToInt16(SharingScreenGrid.Margin.Left) + pAbs.X; ;
                    lm.Y = Convert.ToInt16(SharingScreenGrid.Margin.Top) + pAbs.Y;

                    // The margin moves by the pointer's change since the last accepted point.
                    // Example: margin left 100 and a press at 20 inside the preview gives lmAbs.X
                    // 120; the pointer at 30 inside then gives lm.X 130 and dx 110.
                    double dx = (SharingScreenGrid.Margin.Left) + (lm.X - lmAbs.X);
                    double dy = SharingScreenGrid.Margin.Top + (lm.Y - lmAbs.Y);
                    Point topLeftofGrid = CenterGrid.TranslatePoint(new Point(0, 0), MainGrid);

                    // A move is applied only if the whole preview stays inside CenterGrid. A
                    // rejected move keeps lmAbs, so the next event measures from the last accepted
                    // point.
                    if (dx >= 0 && dy >= 0 && dx + SharingScreenGrid.ActualWidth < CenterGrid.ActualWidth && dy + SharingScreenGrid.ActualHeight <CenterGrid.ActualHeight)
                    {
                       SharingScreenGrid.Margin= new Thickness(dx, dy, 0, 0);


                        lmAbs = lm;

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "Sharing into small window or big window"
        private void MinimizeScreenImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // For the user's own share, only the local preview state becomes close, and the
                // view button comes back unless the meeting is floating. For a received share, the
                // editor is re-enabled and close is reported through UpdateScreenState before the
                // view button returns.
                if (obJiveLogic.isScreenShareSending)
                {
                    obJiveLogic.strSelfScreenState = "close";
                    if (obJiveLogic.ObCollectionType != MeetingCollectionType.floating)
                    {
                        ViewShareImg.Visibility = Visibility.Visible;
                        obIUIVisiblity.ViewScreenShareVisiblity(Visibility.Visible);
                    }else
                    {
                        ViewShareImg.Visibility = Visibility.Collapsed;
                        obIUIVisiblity.ViewScreenShareVisiblity(Visibility.Collapsed);
                    }
                    SharingScreenGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextTxt.IsEnabled = true;
                    obJiveLogic.UpdateScreenState("close");
                    ViewShareImg.Visibility = Visibility.Visible;
                    obIUIVisiblity.ViewScreenShareVisiblity(Visibility.Visible);
                    SharingScreenGrid.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CenterGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Only the user's own preview in state min is adjusted. Each edge is checked with
                // dx + 171 and dy + 96 against CenterGrid and clamped back inside. Example: width
                // shrinks to 400 with left margin 300; 300 + 171 exceeds 400, so the left margin
                // becomes 229.
                if(obJiveLogic.isScreenShareSending&&obJiveLogic.strSelfScreenState=="min")
                {
                    double dx = SharingScreenGrid.Margin.Left;
                    double dy = SharingScreenGrid.Margin.Top;
                    if(!(dx>=0&& dy >= 0 && dx + 171 < CenterGrid.ActualWidth)||!(dy + 96 < CenterGrid.ActualHeight))
                    {
                        if(dx<0)
                        {
                            dx = 0;
                        }else if(dx+171> CenterGrid.ActualWidth)
                        {
                            dx = CenterGrid.ActualWidth- 171;
                        }
                        if (dy < 0)
                        {
                            dy = 0;
                        }
                        else if (dy + 96 > CenterGrid.ActualHeight)
                        {
                            dy = CenterGrid.ActualHeight- 96;
                        }
                        SharingScreenGrid.Margin = new Thickness(dx, dy, 0, 0);
                    }
                }
            }catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        private void LowMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = (MenuItem)sender;
                string strValue = menuItem.Tag.ToString();
                // auto keeps the current strScreenQuality and switches on automatic quality; any
                // other tag becomes the new quality. The tooltip takes the item's header, and the
                // icon is loaded from the tag plus .png.
                obJiveLogic.obScreenShot.strScreenQuality = strValue == "auto" ? obJiveLogic.obScreenShot.strScreenQuality : menuItem.Tag.ToString();
                ShareQualityImg.ToolTip = menuItem.Header.ToString();
                obCommon.ChangeImage(strValue+ ".png", ShareQualityImg);


                if (strValue== "auto")
                {
                    obJiveLogic.SetScreenVideoQuality(true);
                }
                else
                {
                    obJiveLogic.SetScreenVideoQuality(false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        #region "IUI Audio and Video config"
        #region "Video"

        private void EncryptionMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The item's Tag is the instruction name that UpdateEncription uses for both the
                // icon and the setting.
                MenuItem menuItem = (MenuItem)sender;
                string strInstruction = menuItem.Tag.ToString();
                UpdateEncription(strInstruction);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// The icon and tooltip follow the instruction. Only "encryption" turns
        /// needScreenEncription on; any other instruction turns it off.
        /// </summary>
        private void UpdateEncription(string strInstruction)
        {
            try
            {
                obCommon.ChangeImage(strInstruction + ".png", ShareEncriptionImg);
                ShareEncriptionImg.ToolTip = strInstruction;
                    obJiveLogic.needScreenEncription = strInstruction == "encryption";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion "Video"

        #region "Audio" 
        private void VoiceImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Outside a controlled meeting, the mic toggles locally and the new state is
                // reported. In a controlled meeting, unmuting is only requested and the mic grid
                // is disabled meanwhile, while muting sends a request that waits for an
                // acknowledgement and does not report the state itself.
                if (!obJiveLogic.isItControlMeeting)
                {
                    if (obJiveLogic.isMuteMic)
                    {
                        UnMute(true, false);
                    }
                    else
                    {
                        MuteAudio(true, false,false);
                    }
                }else
                {
                    if (obJiveLogic.isMuteMic)
                    {
                        VoiceGrid.IsEnabled = false;
                        obJiveLogic.RequestUnmute(true);
                    }
                    else
                    {
                        MuteAudio(false, true,true);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the level bar in place of the muted-mic icon. Unmuting the mic also unmutes the
        /// speaker, which raises evtAudioEnable and evtSpeakerStatus through UnMuteSpeaker before
        /// evtMicStatus fires.
        /// </summary>
        public void UnMute(bool needUpdateState,bool needToRequestUnmute=false)
        {
            try
            {
                if (needToRequestUnmute) obJiveLogic.RequestUnmute(true);
                AudioProgressStack.Visibility = Visibility.Visible;
                VoiceImg.Visibility = Visibility.Collapsed;
                obJiveLogic.isMuteMic = false;
                if (needUpdateState)
                {
                    obJiveLogic.UpadteAudioState("unmute");
                }
                UnMuteSpeaker();
                evtMicStatus?.Invoke(this, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// The local mute flag is set whether or not a request is sent, and the speaker is left as
        /// it is.
        /// </summary>
        public void MuteAudio(bool needUpdateState, bool needToRequestMute,bool neetWaitAckReuestMute)
        {
            try
            {
                if (needToRequestMute)
                {
                    obJiveLogic.RequestMute(neetWaitAckReuestMute);
                }
                    obJiveLogic.isMuteMic = true;
                AudioProgressStack.Visibility = Visibility.Collapsed;
                VoiceImg.Visibility = Visibility.Visible;
                if (needUpdateState)
                {
                    obJiveLogic.UpadteAudioState("mute");
                }
                evtMicStatus?.Invoke(this, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Only unmuting raises evtAudioEnable; MuteSpeaker raises just evtSpeakerStatus.
        /// </summary>
        public void UnMuteSpeaker()
        {
            try
            {
                SpeakerImg.ToolTip = "Mute";
                obCommon.ChangeImage("speaker.png", SpeakerImg);
                obJiveLogic.isMuteSpeaker = false;
                evtAudioEnable?.Invoke(this, true);
                evtSpeakerStatus?.Invoke(this, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        public void MuteSpeaker()
        {
            try
            {
                obJiveLogic.isMuteSpeaker = true;
                SpeakerImg.ToolTip = "Unmute";
                obCommon.ChangeImage("nospeaker.png", SpeakerImg);
                evtSpeakerStatus?.Invoke(this, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Both branches mute the mic, so a returning device re-enables the controls but leaves the
        /// mic muted. Outside a controlled meeting the mute is reported locally; inside one it is
        /// requested with acknowledgement. A lost device first saves isMuteMic into isOldMicStatus,
        /// then the controls are dimmed to half opacity and disabled.
        /// </summary>
        public void UpdateMicStatus(bool isMIcAvialable)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (isMIcAvialable)
                        {
                            AudioProgressPb.Opacity = 1;
                            AudioProgressPb.IsEnabled = true;
                            VoiceImg.Opacity = 1;
                            VoiceImg.IsEnabled = true;
                            MuteAudio(!obJiveLogic.isItControlMeeting, obJiveLogic.isItControlMeeting,true);
                        }
                        else
                        {
                            obJiveLogic.isOldMicStatus = obJiveLogic.isMuteMic;
                            MuteAudio(!obJiveLogic.isItControlMeeting, obJiveLogic.isItControlMeeting,true);
                            VoiceImg.IsEnabled = false;
                            VoiceImg.Opacity = 0.5;
                            AudioProgressPb.Opacity = 0.5;
                            AudioProgressPb.IsEnabled = false;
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
        /// <summary>
        /// A returning device unmutes the speaker only if isOldSpeakerStatus, saved when the device
        /// was lost, says it was not muted then. Example: speaker muted, device lost (true saved),
        /// device back: the speaker stays muted.
        /// </summary>
        public void UpdateSpeakerStatus(bool isSpeakerAvailable)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (isSpeakerAvailable)
                        {
                            SpeakerImg.Opacity = 1;
                            SpeakerImg.IsEnabled = true;
                            if (!obJiveLogic.isOldSpeakerStatus)
                            {
                                UnMuteSpeaker();
                            }
                        }
                        else
                        {
                            obJiveLogic.isOldSpeakerStatus = obJiveLogic.isMuteSpeaker;
                            MuteSpeaker();
                            SpeakerImg.IsEnabled = false;
                            SpeakerImg.Opacity = 0.5;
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
        private void Img_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Hover dims images and progress bars to half opacity; Img_MouseLeave restores
                // full opacity.
                if (sender is Image) (sender as Image).Opacity = 0.5; else if (sender is System.Windows.Controls.ProgressBar)
                {
                    (sender as System.Windows.Controls.ProgressBar).Opacity = 0.5;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void Img_MouseLeave(object sender, MouseEventArgs e)
        {

            try
            {
                if (sender is Image) (sender as Image).Opacity = 1; else if (sender is System.Windows.Controls.ProgressBar)
                {
                    (sender as System.Windows.Controls.ProgressBar).Opacity = 1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion "Audio"
        private void SpeakerImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (obJiveLogic.isMuteSpeaker)
                {
                    UnMuteSpeaker();
                }
                else
                {
                    MuteSpeaker();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "Audio Configuration"
        private void EncodeImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the codec menu; Handled keeps the press from bubbling to parent elements.
                EncodeImg.ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void NoneMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A codec item stores its tag, the codec name, in EncodeImg.Tag, where DoneImg
                // reads it, then rebuilds the option menus for that codec.
                MenuItem menuItem = (MenuItem)sender;
                string strValue = menuItem.Tag.ToString();
                EncodeImg.ToolTip = menuItem.Header.ToString();
                EncodeImg.Tag = strValue;
                UpdateContextMenuAccCodec(strValue);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void UpdateContextMenuAccCodec(string strCodec)
        {
            try
            {
                // opus gets its own sample rates, bit values and frame sizes, with Channels hidden
                // and FrameSize shown; every other codec gets the other lists with FrameSize
                // hidden. Each option image starts at the given default, such as 24000 for opus
                // and 22050 otherwise. Channels is filled in both branches, so DoneImg reads it
                // for opus too.
                if (strCodec!="opus")
                {
                    string[] samplerate = new string[] { "11025", "22050", "44100", "48000" };
                    string[] bit = new string[] { "8", "16" };
                    string[] channels = new string[] { "1", "2" };
                    string[] blocksize = new string[] { "2", "4", "8" };
                    UpdateContextMenuAccCodec(SampleRate, samplerate, "22050");
                    UpdateContextMenuAccCodec(BitRate, bit, "16");
                    UpdateContextMenuAccCodec(Channels, channels, "2");
                    UpdateContextMenuAccCodec(BlockSize, blocksize, "2");
                    FrameSize.Visibility = Visibility.Collapsed;
                    Channels.Visibility = Visibility.Visible;
                }
                else
                {
                    Channels.Visibility = Visibility.Collapsed;
                    FrameSize.Visibility = Visibility.Visible;
                    string[] samplerate = new string[] { "8000", "12000", "16000", "24000", "48000" };
                    string[] bit = new string[] { "8", "16", "32", "64", "128", "256", "512" };
                    string[] framesize = new string[] { "2.5", "5", "10", "20", "40", "60" };
                    string[] channels = new string[] { "1","2"};
                    string[] blocksize = new string[] { "2", "4", "8" };
                    UpdateContextMenuAccCodec(SampleRate, samplerate, "24000");
                    UpdateContextMenuAccCodec(BitRate, bit, "16");
                    UpdateContextMenuAccCodec(FrameSize, framesize, "20");
                    UpdateContextMenuAccCodec(Channels, channels, "2");
                    UpdateContextMenuAccCodec(BlockSize, blocksize, "2");
                }
                DoneImg.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Replaces the image's menu items with one item per value, each pointing back to the image
        /// through its Tag. The image's Tag and tooltip hold the current value, starting at strTag.
        /// </summary>
        private void UpdateContextMenuAccCodec(Image img,string[] strData,string strTag)
        {
            try
            {
                if (img.ContextMenu == null)
                { img.ContextMenu = new System.Windows.Controls.ContextMenu();
                    }else
                {
                    img.ContextMenu.Items.Clear();
                }
                foreach (string strSample in strData)
                {
                    System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem();
                    item.Header =strSample;
                    item.Tag =img;
                    item.Click += new RoutedEventHandler(ObItem_Click);
                    img.ContextMenu.Items.Add(item);
                }
                img.Visibility = Visibility.Visible;
                img.Tag = strTag;
                img.ToolTip = strTag;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ObItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Writes the chosen value, the item header, into the owning image's Tag, which
                // DoneImg later reads.
                System.Windows.Controls.MenuItem menuItem = (System.Windows.Controls.MenuItem)sender;
                System.Windows.Controls.Image img = (System.Windows.Controls.Image)menuItem.Tag;
                img.Tag = menuItem.Header;
                img.ToolTip = menuItem.Header.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ImgContext_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                (sender as Image).ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ShareEncriptionImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        #endregion
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the member overlay; obMemberListUC_evtClose and a private-call action
                // close it.
                MembersListGrid.Visibility = Visibility.Visible;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtSelctedItem(object sender, EventArgs e)
        {
            try
            {
                PeerSessionMemberData ob=sender as PeerSessionMemberData;
                // When the overlay grid has children, a pick selects that member in the combo and
                // closes the overlay. Otherwise, 100 ms later on the UI thread, the item's
                // highlight and bold flags and the list's last selection are cleared, undoing the
                // selection look.
                if(MembersListGrid.Children.Count>0)
                {
                    MembersCmbx.SelectDataToCombobox(sender as PeerSessionMemberData);
                    MembersListGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Thread obThread = new Thread(() =>
                     {
                         try
                         {
                             Thread.Sleep(100);
                             this.Dispatcher.Invoke(new Action(() =>
                             {
                                 try
                                 {
                                     ob.blSelectColor = false;
                                     ob.blBold = false;
                                     obMemberListUC.obLastSelectedItem = null;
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
                     });
                           obThread.IsBackground=true;
                           obThread.Start();
                }
        }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtClose(object sender, EventArgs e)
        {
            try
            {
                MembersListGrid.Visibility = Visibility.Collapsed;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtRequestMemberAudio(object sender, string e)
        {
            try
            {
                // Requests the opposite of the member's current mic state; isMicEnable is cleared
                // on the member either way.
                PeerSessionMemberData obPeerSessionMemberData = sender as PeerSessionMemberData;
                if (obPeerSessionMemberData.isMicMute)
                {
                    obJiveLogic.RequestMemberUnMute(obPeerSessionMemberData);
                    obPeerSessionMemberData.isMicEnable = false;
                }
                else
                {
                    obJiveLogic.RequestMemberMute(obPeerSessionMemberData);
                    obPeerSessionMemberData.isMicEnable = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtRemoveMember(object sender, PeerSessionMemberData e)
        {
            try
            {
                // Only a Yes answer continues. The removal is then sent on a background thread
                // with the user's own id and name, after isMakeHostEnable is cleared on the
                // member.
                MessageBoxResult messageBoxResult = MessageBox.Show("Confirm remove?", obJiveLogic.strAppName, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    Thread obThread = new Thread(() =>
                    {
                        try
                        {
                            e.isMakeHostEnable = false;
                            e.isMakeHostEnable = false;
                            obJiveLogic.SendStop(obJiveLogic.obOwnDetails.id, obJiveLogic.obOwnDetails.name, e);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    });
                    obThread.IsBackground = true;
                    obThread.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtMakeHost(object sender, EventArgs e)
        {
            try
            {
                // Only a member sender is handled. After confirmation, ResetHostEnableUI(false)
                // runs before the host request; a No answer changes nothing.
                if (sender != null && sender is PeerSessionMemberData)
                {
                    PeerSessionMemberData obPeerSessionMemberData = sender as PeerSessionMemberData;
                    MessageBoxResult messageBoxResult = MessageBox.Show("Do you want to make " + obPeerSessionMemberData.name + "  host?", obJiveLogic.strAppName, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        obJiveLogic.obMemberTypeControl.ResetHostEnableUI(false);
                        obJiveLogic.obMemberTypeControl.RequestMakeHost(obPeerSessionMemberData);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtMakeCoHost(object sender, EventArgs e)
        {
            try
            {
                // Same confirm-then-request flow as making a host, for the co-host role.
                if (sender != null && sender is PeerSessionMemberData)
                {
                    PeerSessionMemberData obPeerSessionMemberData = sender as PeerSessionMemberData;
                    MessageBoxResult messageBoxResult = MessageBox.Show("Do you want to make " + obPeerSessionMemberData.name + "  co-host?", obJiveLogic.strAppName, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        obJiveLogic.obMemberTypeControl.ResetHostEnableUI(false);
                        obJiveLogic.obMemberTypeControl.RequestMakeCoHost(obPeerSessionMemberData);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtMakeMember(object sender, EventArgs e)
        {
            try
            {
                // Same confirm-then-request flow, returning the member to the plain member role.
                if (sender != null && sender is PeerSessionMemberData)
                {
                    PeerSessionMemberData obPeerSessionMemberData = sender as PeerSessionMemberData;
                    MessageBoxResult messageBoxResult = MessageBox.Show("Do you want to make " + obPeerSessionMemberData.name + "  member?", obJiveLogic.strAppName, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        obJiveLogic.obMemberTypeControl.ResetHostEnableUI(false);
                        obJiveLogic.obMemberTypeControl.RequestMakeMember(obPeerSessionMemberData);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void TextTxt_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                // Only the first of several dropped files is attached.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    var array = (string[])e.Data.GetData(DataFormats.FileDrop);
                    AttachFile(array[0]);
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void TextTxt_PreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                // Marking file drags handled in the preview stage stops the editor's own drag-over
                // handling for them.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    e.Handled = true;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void MeetingAppActionImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the menu built by AddAction under the image; Handled keeps the press from
                // bubbling.
                MeetingAppActionImg.ContextMenu.PlacementTarget = MeetingAppActionImg;
                MeetingAppActionImg.ContextMenu.IsOpen = true;
                e.Handled = true;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "URL"
        public void ShowSendURL(bool isVisible)
        {
            try
            {
                // Hiding also clears the typed URL and unchecks the toggle, so the next open
                // starts empty.
                if(isVisible)
                {
                    obSendURLUC.Visibility = Visibility.Visible;
                }else
                {
                    obSendURLUC.URLTxt.Text = "";
                    obSendURLUC.Visibility = Visibility.Collapsed;
                    URLToggleBtn.IsChecked = false;
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obSendURLUC_evtClose(object sender, string e)
        {
            try
            {
                ShowSendURL(false);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obSendURLUC_evtSend(object sender, string e)
        {
            try
            {
                // Empty input is not sent; a URL is encrypted with strPeerSessionKey and sent as
                // content type url. The panel closes in both cases.
                if (!string.IsNullOrEmpty(e))
                {
                    e = EncryptDecrypt.Encrypt(e, obJiveLogic.strPeerSessionKey);
                    SendMessage(e, "url");
                }
                ShowSendURL(false);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void URLToggleBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ShowSendURL(true);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMessageLst_evtOpenURL(object sender, EventArgs e)
        {
            try
            {
                string strUrl = sender.ToString();
                Uri obUri;
                if (!Uri.TryCreate(strUrl, UriKind.Absolute, out obUri))
                {
                    Uri.TryCreate("http://" + strUrl, UriKind.Absolute, out obUri);
                }
                if (obUri != null && (obUri.Scheme == Uri.UriSchemeHttp || obUri.Scheme == Uri.UriSchemeHttps))
                {
                    obCommon.StartProcess(obUri.AbsoluteUri);
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion URL
        private void DoneImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Builds the audio settings from the Tags the option images carry. frameSize is
                // included only while FrameSize is visible, which is the opus case. The dictionary
                // is passed as the sender of evtUpdateAudioDetails.
                Dictionary<string, string> obAudioConfig = new Dictionary<string, string>();
                obAudioConfig.Add("encoding", EncodeImg.Tag.ToString());
                obAudioConfig.Add("samplesPerSecond", SampleRate.Tag.ToString());
                obAudioConfig.Add("bitsPerSample", BitRate.Tag.ToString());
                obAudioConfig.Add("channels", Channels.Tag.ToString());
                obAudioConfig.Add("blocksize", BlockSize.Tag.ToString());
                if (FrameSize.Visibility == Visibility.Visible) obAudioConfig.Add("frameSize", FrameSize.Tag.ToString());
                evtUpdateAudioDetails?.Invoke(obAudioConfig, null);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The image's Tag carries the member, and a privatecallstatus of 2 is ignored.
                // With no private call running, the member list hides its running markers and the
                // call starts; otherwise the call with this member is ended.
                PeerSessionMemberData obData = ((sender as Image).Tag as PeerSessionMemberData);
                if (obData.privatecallstatus == 2) return;
                if (obJiveLogic.obPrivateCallMember == null)
                {
                    obMemberListUC.HidePrivateCallRunning();
                    obJiveLogic.StartPrivateCall(obData);
                }else
                {
                    obJiveLogic.EndPrivateCall(obData);
                    obMemberListUC.EndPrivateCallRunning(obData);
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtPrivateCall(object sender, EventArgs e)
        {
            try
            {
                PeerSessionMemberData obPeerSessionMemberData = sender as PeerSessionMemberData;
                // Same start-or-end rule as the image click, started from the member list; the
                // overlay closes afterwards.
                if (obJiveLogic.obPrivateCallMember == null)obJiveLogic.StartPrivateCall(obPeerSessionMemberData); else
                {
                    obJiveLogic.EndPrivateCall(obPeerSessionMemberData);
                    obMemberListUC.EndPrivateCallRunning(obPeerSessionMemberData);
                }
                MembersListGrid.Visibility = Visibility.Collapsed;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void SelectionGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid Grd = sender as Grid;
                // The grid's Tag carries the member to select in the combo.
                MembersCmbx.SelectDataToCombobox(Grd.Tag as PeerSessionMemberData);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ShareQualityImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the share-quality menu whose items run LowMenu_Click.
                ShareQualityImg.ContextMenu.IsOpen = true;
                e.Handled = true;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obSetEndToEndEncryption_evtClose(object sender, string e)
        {
            try
            {
                obSetEndToEndEncryption.Visibility = Visibility.Collapsed;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void SharingScreenGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The full-screen button is offered only for someone else's share; the user's own
                // preview hides it.
                if (SharingScreenGrid.Visibility == Visibility.Visible)
                {
                    if(!obJiveLogic.isScreenShareSending)
                    {
                        FullScreenImg.Visibility = Visibility.Visible;
                    }else  FullScreenImg.Visibility= Visibility.Collapsed;
                }
                    
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtStartControl(object sender, PeerSessionMemberData e)
        {
            try
            {
                // Remote control of a member is handled entirely by the client's control logic.
                obJiveLogic.obControlLogic.StartControl(e);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obMemberListUC_evtCloseControl(object sender, PeerSessionMemberData e)
        {
            try
            {
                obJiveLogic.obControlLogic.CloseControl(e);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ShareRefreshImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                (sender as Image).ContextMenu.IsOpen = true;
                e.Handled = true;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void FiveMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = (MenuItem)sender;
                // The Tag is parsed as the screen refresh count; a non-numeric tag throws and ends
                // in the catch, leaving the count unchanged.
                obScreenSendingLogic.intScreenRefreshCount = int.Parse(menuItem.Tag.ToString());

                ShareRefreshImg.ToolTip = obScreenSendingLogic.intScreenRefreshCount.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obSetEndToEndEncryption_evtSend(object sender, string e)
        {
            try
            {
                // The entered code is encrypted by EncryptE2ECode before it is set on the client.
                string strPassword = obJiveLogic.EncryptE2ECode(e);
                obJiveLogic.SetEndToEndEncription(strPassword);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obConfirmEndToEndEncryption_evtClose(object sender, string e)
        {
            try
            {
                // The sender is the member whose request is answered: close replies false and send
                // replies true, each passing the string on.
                obJiveLogic.SendStatusE2EEncryption(sender as PeerSessionMemberData, false, e);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obConfirmEndToEndEncryption_evtSend(object sender, string e)
        {
            try
            {
                obJiveLogic.SendStatusE2EEncryption(sender as PeerSessionMemberData, true, e);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void FullScreenImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // For the user's own share, state max makes later frames go to evtShowSelfScreen
                // instead of the preview. For a received share, large is reported and the host
                // shows the big view.
                if (obJiveLogic.isScreenShareSending)
                {
                    obJiveLogic.strSelfScreenState = "max";
                    SharingScreenGrid.Visibility = Visibility.Collapsed;
                    return;
                }
                obJiveLogic.UpdateScreenState("large");
                SharingScreenGrid.Visibility = Visibility.Collapsed;
                evtShowScreenShare?.Invoke(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "IUI Close"
        public void MeetingCloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Closing happens only after a Yes, and the host carries it out through evtClose.
                MessageBoxResult messageBoxResult = MessageBox.Show("Confirm close meeting?", obJiveLogic.strAppName , MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    evtClose?.Invoke(null,null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        public void ScreenShareImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Without a socket-enable object, or when it reports that a screen is required,
                // sharing starts here: the sending flag is set, the preview state is min, the port
                // is synced, then capture starts on this dispatcher. Otherwise the buttons switch
                // to stop, isManuallyStartScreen is set, and the start is handed to the
                // connection-manager sync.
                if (obJiveLogic.obClsSocketEnable == null || obJiveLogic.obClsSocketEnable.isScreenRequired)
                {
                    ScreenShareImg.Visibility = Visibility.Collapsed;
                    StopShareImg.Visibility = Visibility.Visible;
                    obIUIVisiblity.StartScreenShareVisiblity(Visibility.Collapsed);
                    obIUIVisiblity.StopScreenShareVisiblity(Visibility.Visible);
                    obJiveLogic.isScreenShareSending = true;
                    obJiveLogic.strSelfScreenState = "min";
                    obJiveLogic.SendSyncScreenPort(true, false, null);
                    obScreenSendingLogic.StartScreenShare(this.Dispatcher);
                }
                else
                {
                    obJiveLogic.isManuallyStartScreen = true;
                    ScreenShareImg.Visibility = Visibility.Collapsed;
                    StopShareImg.Visibility = Visibility.Visible;
                    obIUIVisiblity.StartScreenShareVisiblity(Visibility.Collapsed);
                    obIUIVisiblity.StopScreenShareVisiblity(Visibility.Visible);
                    obJiveLogic.SyncWithConnectionMangerByScreen(true);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void StopShareImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Resets the buttons to start, clears the sending and manual flags and the sync
                // data, closes the preview and clears its image, and then stops the sender.
                ScreenShareImg.Visibility = Visibility.Visible;
                StopShareImg.Visibility = Visibility.Collapsed;
                ViewShareImg.Visibility = Visibility.Collapsed;
                obIUIVisiblity.StartScreenShareVisiblity(Visibility.Visible);
                obIUIVisiblity.StopScreenShareVisiblity(Visibility.Collapsed);
                obIUIVisiblity.ViewScreenShareVisiblity(Visibility.Collapsed);
                obJiveLogic.isScreenShareSending = false;
                obJiveLogic.isManuallyStartScreen = false;
                obJiveLogic.ClearSyncScreenMemberData();
                obJiveLogic.strSelfScreenState = "close";
                SharingScreenGrid.Visibility = Visibility.Collapsed;
                SharingScreenImg.Source = null;
                obScreenSendingLogic.StopSendingScreen();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ViewShareImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // For a received share, the view opens small in the preview unless the user's
                // state is already small, or the meeting is floating and the chat is not
                // minimized; in those cases it goes large through evtShowScreenShare. A minimized
                // chat also toggles writing. For the user's own share, a closed preview is
                // reopened as min so the next frame shows there.
                if (!obJiveLogic.isScreenShareSending)
                {
                    if (obJiveLogic.obOwnDetails.screenstate != "small"&&(obJiveLogic.ObCollectionType!=MeetingCollectionType.floating||isChatMinimize))
                    {
                        SharingScreenGrid.Visibility = Visibility.Visible;
                        obJiveLogic.UpdateScreenState("small");
                        
                    }
                    else
                    {
                        SharingScreenGrid.Visibility = Visibility.Collapsed;
                        evtShowScreenShare?.Invoke(null, null);
                        obJiveLogic.UpdateScreenState("large");
                    }
                    if (isChatMinimize)
                    {
                        WritingEnableDisable(isWritingEnable, true);
                    }
                }
                else
                {
                    if (obJiveLogic.strSelfScreenState == "close")
                    {
                        obJiveLogic.strSelfScreenState = "min";
                        ViewShareImg.Visibility = Visibility.Collapsed;
                        obIUIVisiblity.ViewScreenShareVisiblity(Visibility.Collapsed);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MembersCmbx_evtSelectedItem(object sender, EventArgs e)
        {
            // Holds the text helper's notification lock while unread counts change.
            lock (obTextSendingLogic.obLockNotification)
            {
                try
                {
                    if (sender != null)
                    {
                        PeerSessionMemberData ob = sender as PeerSessionMemberData;
                        if (obSelectedMember != null) obSelectedMember.isSelect = false;
                        if (ob != null) ob.isSelect = true;
                        // The chosen member's unread count leaves the total, clamped at zero.
                        // Example: total 7 and member 3 gives 4; total 2 and member 3 gives 0.
                        obTextSendingLogic.intTotalNotification = obTextSendingLogic.intTotalNotification - ob.notificationcount;
                        if(obTextSendingLogic.intTotalNotification<0)
                        {
                            obTextSendingLogic.intTotalNotification = 0;
                        }
                        if (ob != null) ob.notificationcount = 0;
                        obSelectedMember = ob;
                        // Refilters the shared list for the new recipient.
                        obTextSendingLogic.FilterMessage(ob,this.Dispatcher);
                        // In host-speaker-only meetings, a cohost writing to everyone (id "none")
                        // loses the write button and text area. Any other choice restores them
                        // according to the edit feature and isWritingEnable.
                        if (obJiveLogic.isHostSpeakerOnly)
                        {
                            if (ob.id == "none" && obJiveLogic.obOwnDetails.type == "cohost")
                            {
                                WriteImg.Visibility = Visibility.Collapsed;
                                BottomViewStack.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                if (obJiveLogic.strFeature.Contains("edit"))
                                {
                                    WriteImg.Visibility = Visibility.Visible;
                                }
                                if (isWritingEnable)
                                {
                                    BottomViewStack.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        public void HandleHostSpeaker()
        {
            try
            {
                // Same restriction as in the picker handler, read from the combo's current
                // selection; with no selection the area stays restored.
                if (obJiveLogic.isHostSpeakerOnly)
                {
                    if (isWritingEnable)
                    {
                        BottomViewStack.Visibility = Visibility.Visible;
                    }
                    if (obJiveLogic.strFeature.Contains("edit")) WriteImg.Visibility = Visibility.Visible;
                    PeerSessionMemberData ob = MembersCmbx.getSelectedItem();
                    if(ob!=null)
                    {
                        if (ob.id == "none" && obJiveLogic.obOwnDetails.type == "cohost")
                        {
                            WriteImg.Visibility = Visibility.Collapsed;
                            BottomViewStack.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SendImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The document is detached and replaced first, so the editor is already empty
                // while the text is extracted and sent.
                FlowDocument obMyDocument = TextTxt.Document;
                TextTxt.Document = new FlowDocument();
                string strText = NewFormatting.Instance().GetSendingMsgText(obMyDocument,this.Dispatcher);
                if (!string.IsNullOrEmpty(strText))
                {
                    // Text over the limit goes out as consecutive messages, each encrypted on its
                    // own. Example: 1,200 characters with no &# near a cut go out as 500, 500 and
                    // 200; text of exactly 500 is sent whole by the else branch.
                    if (strText.Length > intTextLengthLimit)
                    {
                        while (strText.Length > 0)
                        {
                            if(strText.Length< intTextLengthLimit)
                            {
                                strText= EncryptDecrypt.Encrypt(strText,obJiveLogic.strPeerSessionKey);
                                SendMessage(strText, "text");
                                strText = "";
                            }
                            else
                            {
                                strText = SendMessageAfterRemoveUnwanterChar(strText);
                            }
                        }
                    }
                    else
                    {
                        strText = EncryptDecrypt.Encrypt(strText, obJiveLogic.strPeerSessionKey);
                        SendMessage(strText, "text");
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                // Runs even when sending fails: closes the emo panel, unchecks both toggles and
                // returns focus to the now empty editor.
                obEmoVisualPanel.Visibility = Visibility.Collapsed;
                EmoticonsToggleBtn.IsChecked = false;
                EmotuneToggleBtn.IsChecked = false;
                TextTxt.ScrollToEnd();
                TextTxt.Focus();
            }
        }
        /// <summary>
        /// Sends one limit-sized piece and returns the rest. If the last &amp;# in the piece starts
        /// within its final 8 characters, the piece ends just before it, so that sequence goes
        /// whole into the next piece. Example: &amp;# at index 495 gives intRemaining 5, so 495
        /// characters are sent and removed.
        /// </summary>
        private string SendMessageAfterRemoveUnwanterChar(string strText)
        {
            try
            {
                string strSendText = strText.Substring(0, intTextLengthLimit);
                int intRemaining = 0;
                int intEmiticonsLastIndex = strSendText.LastIndexOf("&#");
                if (intEmiticonsLastIndex != -1)
                {
                    intRemaining = strSendText.Length - intEmiticonsLastIndex;
                    if (intRemaining < 9)
                    {
                        strSendText = strText.Substring(0, intTextLengthLimit - intRemaining);
                    }
                    else
                    {
                        intRemaining = 0;
                    }
                }
                strSendText = EncryptDecrypt.Encrypt(strSendText, obJiveLogic.strPeerSessionKey);
                SendMessage(strSendText, "text");
                strText = strText.Remove(0, intTextLengthLimit - intRemaining);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strText;
        }
        public void SendMessage(string strText, string strContentType)
        {
            try
            {
                        // The message id is the local time to the millisecond, encrypted with the
                        // user's own connection id as key.
                        string id = EncryptDecrypt.Encrypt(DateTime.Now.ToString("yyyyMMddhhmmssfff"), obJiveLogic.obOwnDetails.id);
                        // Built with a local HH:mm time for the local echo. The background thread
                        // below overwrites it with a UTC dd-MM-yyyy HH:mm value before the same
                        // object is sent.
                        message obMessage = new message()
                        {
                            meetingid = obJiveLogic.strPeerSessionId,
                            connectionid = obJiveLogic.obOwnDetails.id,
                            id = id,
                            from = strMyName,
                            fromtype = obJiveLogic.obOwnDetails.type,
                            to = strOtherUserName,
                            content = strText,
                            contenttype = strContentType,
                            messagedatetime = DateTime.Now.ToString("HH:mm"),
                            messagetype = "out",
                            encrypted = "yes",
                            attempt=1
                        };
                        // The recipient is copied once, so the echo, the routing and the queued
                        // acknowledgement all use the same member even if the picker changes
                        // meanwhile.
                        PeerSessionMemberData obPeerSessionMemberData= obSelectedMember;
                        if (obPeerSessionMemberData == null || obPeerSessionMemberData.id == "none")
                        {
                            obMessage.to = "none";
                            obMessage.toname = "Everyone";
                            obMessage.totype = "Everyone";
                        }
                        else
                        {
                            obMessage.to = obPeerSessionMemberData.id;
                            obMessage.toname = obPeerSessionMemberData.name;
                            obMessage.totype = obPeerSessionMemberData.type;
                        }
                        // Local echo: the message enters the user's own list through the same path
                        // as received ones, with the recipient as the sender.
                        Client_OnResultsUpdate(obPeerSessionMemberData, obMessage);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                JumpNotificationBd.Visibility = Visibility.Collapsed;
                                if (obMessageLst.MsgScrol != null) obMessageLst.MsgScrol.ScrollToBottom();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                        Thread obThread = new Thread(() =>
                        {
                            try
                            {
                                obMessage.attempt = 1;
                                obMessage.messagedatetime = DateTime.UtcNow.ToString("dd-MM-yyyy HH:mm");
                                AcknowledgementData obAcknowledgementData = new AcknowledgementData()
                                {
                                    obMessageDetails = obMessage
                                };
                                // Broadcasts go out by UDP wrapped in acknowledgement data. A
                                // direct message is also queued with AddMessageinQueue for that
                                // member before it is sent.
                                if(obMessage.to=="none")
                                {
                                    obJiveLogic.SendTextThroughServerUDP(obAcknowledgementData);
                                }else
                                {
                                    obMessage.to = obPeerSessionMemberData.id;
                                    obTextSendingLogic.AddMessageinQueue(obAcknowledgementData, obPeerSessionMemberData);
                                    obJiveLogic.SendTextThroughServerUDP(obMessage, obPeerSessionMemberData, "text");
                                }
                            }catch(Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        });
                        obThread.IsBackground = true;
                        obThread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Detaches the view: clears the listed public events and the client reference, lets the
        /// screen, open-file and file helpers drop their own handlers, and stops the typing timer.
        /// The shared text helper is only released here.
        /// </summary>
        public void NullEvent()
        {
            try
            {
                obJiveLogic = null;
                evtPin = null;
                evtDisplayPopUp = null;
                evtHidePopUp = null;
                evtTextUI = null;
                evtAudioEnable = null;
                evtDisableScroll = null;
                evtRequestUnMute = null;
                evtMicStatus = null;
                evtShowMeetingInfo = null;
                evtShowScreenShare = null;
                evtShowSelfScreen = null;
                evtClose = null;
                evtUpdateAudioDetails = null;
                evtPrivateCall = null;
                evtAction = null;
                evtUpdateNotification = null;
                evtUpdateEncode = null;
                if (obScreenSendingLogic != null)
                {
                    obScreenSendingLogic.NullEvent1();
                }
                obScreenSendingLogic = null;
                if (obOpenFileLogic != null) obOpenFileLogic.NullEvent();
                obOpenFileLogic = null;
                obTextSendingLogic = null;
                obDownloadEmotunes = null;
                if (obFileSendingLogic != null)
                {
                    obFileSendingLogic.NullEvent();
                }
                obFileSendingLogic = null;
                if (obDispatcherTimer != null)
                {
                    obDispatcherTimer.Stop();
                }
                obDispatcherTimer = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region "ringtone"
        private void PlayNotification()
        {
           
                try
                {
                    // When the client's base folder exists, notification.mp3 is written there once
                    // from the embedded resource JiveLib.Resources.notification.mp3 and then
                    // played with a new MediaPlayer. Without that folder, the notification sound
                    // read from the registry plays instead.
                    if (Directory.Exists(obJiveLogic.strBasePath))
                    {
                        string strRingToneBasePath = obJiveLogic.strBasePath + "notification.mp3";
                        if (!File.Exists(strRingToneBasePath))
                        {
                            string strRingToneAssetsPath = "pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/notification.mp3";
                        string[] abc=Assembly.GetExecutingAssembly().GetManifestResourceNames();
                        using (var resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("JiveLib.Resources.notification.mp3"))
                        {
                            using (var fileStream = new System.IO.FileStream(strRingToneBasePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                            {
                                resourceStream.CopyTo(fileStream);
                            }
                        }
                    }
                        if (File.Exists(strRingToneBasePath))
                        {

                        ringtone = new MediaPlayer();
                        ringtone.Open(new Uri(strRingToneBasePath, UriKind.RelativeOrAbsolute));
                        ringtone.MediaOpened += Ringtone_MediaOpened;
                        ringtone.MediaEnded += Ringtone_MediaEnded;
                        ringtone.MediaFailed += Ringtone_MediaFailed1; ;
                        ringtone.Volume = 100;
                        ringtone.Play();
                    }
                }
                    else
                    {
                        PlayNotificationSound();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
        }
        /// <summary>
        /// Player for the start-of-chat sound, kept in a field so it stays referenced while it
        /// plays.
        /// </summary>
        MediaPlayer ringtone = null;
        private void Ringtone_MediaFailed1(object sender, ExceptionEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void Ringtone_MediaEnded(object sender, EventArgs e)
        {
            try
            {
                // Stops the ringtone once it reaches the end.
                if (ringtone != null)
                {
                    ringtone.Stop();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void Ringtone_MediaOpened(object sender, EventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion "ringtone"
        #region "Microphone"
        /// <summary>
        /// Sets the level bar directly, so callers must be on the UI thread. The peak is also
        /// forwarded through evtUpdateMicProgress during full-screen meetings.
        /// </summary>
        public void UpdateMicAmplitude(float amplitudePeak)
        {
            try
            {
                AudioProgressPb.Value = amplitudePeak;
                if(obJiveLogic.isFullScreenMeeting)
                {
                    evtUpdateMicProgress?.Invoke(this, amplitudePeak);
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
