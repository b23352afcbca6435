using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JiveLib.Assets;
using JiveLib.Jive;
using JiveLib.Jive.CommunicationProtocol.DataStructure;
using JiveLib.Jive.Library.Logic;
using JiveLib.Jive.Library.ParsingClasses;

namespace JiveLib
{
    #region Jive Meeting UC

    /// <summary>
    /// one meeting: its JiveLogic, its chat view and the shared screen it receives
    /// </summary>
    public class JiveMeetingUC : UserControl, IUIVisiblity, IJiveAddData
    {
        public JiveLogic obJiveLogic = null;
        public ChatView obChatView = null;
        public AppDataLogic obAppDataLogic = null;
        public JiveAudioLogic obAudioLogic = null;
        public Image ScreenImg = new Image() { Stretch = Stretch.Uniform, Focusable = true };
        private Grid BaseGrid = new Grid();
        private ColumnDefinition ScreenColumn = new ColumnDefinition() { Width = new GridLength(0) };

        public event EventHandler evtClosed;
        public event EventHandler evtPin;
        public event EventHandler<bool> evtDisplayPopUp;
        public event EventHandler<bool> evtHidePopUp;
        public event EventHandler evtShowSelfScreenWindow;
        public event EventHandler<appdata> evtGetAppData;

        public JiveMeetingUC(JiveLogic obJiveLogic, string strOwnName, string strOtherName, string strMyMemberId)
        {
            this.obJiveLogic = obJiveLogic;
            BaseGrid.ColumnDefinitions.Add(ScreenColumn);
            BaseGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            BaseGrid.Children.Add(ScreenImg);
            obChatView = new ChatView(obJiveLogic, strOwnName, strOtherName, strMyMemberId, this);
            Grid.SetColumn(obChatView, 1);
            BaseGrid.Children.Add(obChatView);
            Content = BaseGrid;
            obAppDataLogic = new AppDataLogic(obJiveLogic, this);
            obAppDataLogic.UpdateInterface();
            if (obJiveLogic.isAudioAvailable)
                obAudioLogic = new JiveAudioLogic(obJiveLogic, obChatView);

            obJiveLogic.OnGotText += obChatView.Client_OnResultsUpdate;
            obJiveLogic.OnRecievingData += obChatView.Client_OnFilesUpdate;
            obJiveLogic.OnDisplayScreen += ObJiveLogic_OnDisplayScreen;
            obJiveLogic.OnStartedScreenShare += ObJiveLogic_OnStartedScreenShare;
            obJiveLogic.evtPrivateCall += ObJiveLogic_evtPrivateCall;
            obChatView.evtPin += (s, e) => evtPin?.Invoke(this, null);
            obChatView.evtDisplayPopUp += (s, e) => evtDisplayPopUp?.Invoke(s, e);
            obChatView.evtHidePopUp += (s, e) => evtHidePopUp?.Invoke(s, e);
            obChatView.evtShowSelfScreen += (s, e) => evtShowSelfScreenWindow?.Invoke(this, null);
            obChatView.evtClose += (s, e) => OnCloseMeeting();
            ScreenImg.MouseMove += (s, e) => SendMouse(e, "move");
            ScreenImg.MouseLeftButtonDown += (s, e) => { ScreenImg.Focus(); SendMouse(e, "leftdown"); };
            ScreenImg.MouseLeftButtonUp += (s, e) => SendMouse(e, "leftup");
            ScreenImg.MouseRightButtonDown += (s, e) => SendMouse(e, "rightdown");
            ScreenImg.MouseRightButtonUp += (s, e) => SendMouse(e, "rightup");
        }

        /// <summary>
        /// drops the handlers of the former host (the meeting moves to another window)
        /// </summary>
        public void NullEvent()
        {
            evtClosed = null;
            evtPin = null;
            evtDisplayPopUp = null;
            evtHidePopUp = null;
            evtShowSelfScreenWindow = null;
            if (Parent is Panel)
                ((Panel)Parent).Children.Remove(this);
        }

        /// <summary>
        /// leaves the meeting (the host's stop ends it for everyone) and closes it
        /// </summary>
        public void OnCloseMeeting()
        {
            try
            {
                if (!obJiveLogic.isClosingMeeting)
                {
                    if (obJiveLogic.obOwnDetails.type == "host")
                        obJiveLogic.SendStop(obJiveLogic.obOwnDetails.member, obJiveLogic.obOwnDetails.name);
                    obJiveLogic.RemoveMemberFromList(obJiveLogic.obOwnDetails.id, "leave");
                    obJiveLogic.isClosingMeeting = true;
                    obJiveLogic.CloseSocket(true, true, true, true);
                    obJiveLogic.NullEvents();
                    obChatView.NullEvent();
                    obAppDataLogic.NullEvent();
                    if (obAudioLogic != null)
                        obAudioLogic.Close();
                }
                evtClosed?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// the shared screen shown in the pop up comes back into the meeting
        /// </summary>
        public void AddBackSCreen(Image img)
        {
            ScreenImg.Source = img.Source;
        }

        private void ObJiveLogic_OnStartedScreenShare(object sender, bool e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ScreenColumn.Width = e ? new GridLength(2, GridUnitType.Star) : new GridLength(0);
                if (!e) ScreenImg.Source = null;
                obChatView.StartRecScreenData(e);
            }));
        }

        private void ObJiveLogic_OnDisplayScreen(object sender, byte[] e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    BitmapImage obImage = new BitmapImage();
                    obImage.BeginInit();
                    obImage.StreamSource = new MemoryStream(e);
                    obImage.CacheOption = BitmapCacheOption.OnLoad;
                    obImage.EndInit();
                    ScreenImg.Source = obImage;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }));
        }

        /// <summary>
        /// a private call: the callee is asked and accepts or declines it; the caller acks the answer
        /// </summary>
        private void ObJiveLogic_evtPrivateCall(object sender, string e)
        {
            try
            {
                PeerSessionMemberData obMember = sender as PeerSessionMemberData;
                if (e == "startprivatecall")
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (MessageBox.Show(obMember.name + " calls you privately. Accept?", obJiveLogic.strAppName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            obJiveLogic.obPrivateCallMember = obMember;
                            obJiveLogic.AcceptPrivateCall(obMember);
                            obChatView.obMemberListUC.SetPrivateCallRunning(obMember, true);
                        }
                        else
                            obJiveLogic.DeclinePrivateCall(obMember);
                    }));
                }
                else if (e == "acceptprivatecall" || e == "declineprivatecall" || e == "busyprivatecall")
                {
                    obJiveLogic.obStratingPrivateCall = null;
                    if (e != "busyprivatecall")
                        obJiveLogic.AckAcceptDeclinePrivateCall(obMember);
                    if (e == "acceptprivatecall")
                        obChatView.obMemberListUC.SetPrivateCallRunning(obMember, true);
                    else
                        obChatView.obMemberListUC.ResetPrivateCallRunning();
                }
                else if (e == "errorinstartprivatecall")
                    obChatView.obMemberListUC.ResetPrivateCallRunning();
                else if (e == "endprivatecall")
                {
                    obJiveLogic.AckEndPrivateCall(obMember);
                    obChatView.obMemberListUC.ResetPrivateCallRunning();
                }
                else if (e == "ackendprivatecall" || e == "errorinendprivatecall")
                {
                    obJiveLogic.obEndPrivateCall = null;
                    obJiveLogic.obPrivateCallMember = null;
                    obChatView.obMemberListUC.ResetPrivateCallRunning();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SendMouse(MouseEventArgs e, string strAction)
        {
            try
            {
                if (obJiveLogic.isControlSending && obJiveLogic.GetScreenShareReceiving() && ScreenImg.ActualWidth > 0)
                {
                    Point obPoint = e.GetPosition(ScreenImg);
                    double dbX = obPoint.X * obJiveLogic.obControlLogic.dbReceiverScreenWidth / ScreenImg.ActualWidth;
                    double dbY = obPoint.Y * obJiveLogic.obControlLogic.dbReceiverScreenHeight / ScreenImg.ActualHeight;
                    SendControl(true, (int)dbX + "," + (int)dbY + "," + strAction);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SendControl(bool isMouse, string strData)
        {
            byte[] data = Encoding.UTF8.GetBytes(strData);
            if (obJiveLogic.needControlEncription)
                data = EncryptDecrypt.Encrypt(data, obJiveLogic.strPeerSessionKey);
            if (isMouse)
                obJiveLogic.SendMouseControlThroughServerUDP(data);
            else
                obJiveLogic.SendKeyboardControlThroughServerUDP(data);
        }

        public void ScreenImg_KeyDown(Key key)
        {
            SendControl(false, KeyInterop.VirtualKeyFromKey(key) + ",down");
        }

        public void ScreenImg_KeyUp(Key key)
        {
            SendControl(false, KeyInterop.VirtualKeyFromKey(key) + ",up");
        }

        #region IUIVisiblity (the meeting has no buttons of its own beside the chat view's)
        public void StartScreenShareVisiblity(Visibility visibility) { }
        public void StopScreenShareVisiblity(Visibility visibility) { }
        public void ViewScreenShareVisiblity(Visibility visibility) { }
        public void SpeakerVisiblity(Visibility visibility) { }
        public void MicVisiblity(Visibility visibility) { }
        public void InfoVisiblity(Visibility visibility) { }
        #endregion

        public void GetAppData(appdata obAppdata)
        {
            evtGetAppData?.Invoke(this, obAppdata);
        }
    }

    #endregion

    #region Jive UC

    /// <summary>
    /// the meetings of the application: creates or joins a meeting through the backend and starts its JiveLogic
    /// </summary>
    public class JiveUC : UserControl
    {
        public event EventHandler evtClose;
        public event EventHandler evtStartChat;
        public event EventHandler evtCompleteMeeting;
        public event EventHandler evtShowSelfScreenWindow;
        public event EventHandler evtFullScreen;
        public event EventHandler evtCloseAppMeeting;
        public event EventHandler evtRemovedSelectedChat;
        public event EventHandler evtRemovedMeeting;
        public event EventHandler evtDeclineCall;
        public event EventHandler evtInvitationFailed;
        public event EventHandler<bool> evtDisplayPopup;
        public event EventHandler<bool> evtHidePopUp;
        public event EventHandler<bool> evtFullDisplayPopup;
        public event EventHandler<bool> evtMicMute;
        public event EventHandler<bool> evtStartScreenMeeting;
        public event EventHandler<string> evtSelectedChat;
        public event EventHandler<string> OnServerResponse;
        public event EventHandler<string> OnMeetingStartedOnce;
        public event EventHandler<string> onWrongMeetingid;
        public event EventHandler<string> OnUpadteDuration;
        public event EventHandler<PeerSessionMemberData> evtUpdateAvailablity;
        public event EventHandler<appdata> evtGetAppData;
        public event EventHandler<JiveMessageDetails> evtUpdateNotification;

        public ChatView obAudioEnabledChatView = null;
        public JiveMeetingUC obFullScreenShareMeetingUC = null;
        public List<JiveMeetingUC> lstMeetings = new List<JiveMeetingUC>();

        private string strBaseURL;
        private string strFeatures;
        private int intTimeout;
        private int intMaxMeeting;
        private MeetingCollectionType ObCollectionType;
        private IJiveLib obIJiveLib;
        private Grid MeetingsGrid = new Grid();

        public JiveUC(string strDisplayAppName, string strAppDir, string strBaseURL, int intTimeout, string strFeatures, bool needSetMaxWidth, bool needToCloseOnWindowsClose,
            bool isLandscap, MeetingCollectionType ObCollectionType, int intMaxMeeting, IJiveLib obIJiveLib)
        {
            this.strBaseURL = strBaseURL.EndsWith("/") ? strBaseURL : strBaseURL + "/";
            this.strFeatures = strFeatures;
            this.intTimeout = intTimeout;
            this.intMaxMeeting = intMaxMeeting;
            this.ObCollectionType = ObCollectionType;
            this.obIJiveLib = obIJiveLib;
            JiveLibData.strDisplayAppName = strDisplayAppName;
            JiveLibData.strJiveDir = Path.Combine(strAppDir ?? Path.GetTempPath(), "Jive") + "\\";
            JiveLibData.strJiveDownload = JiveLibData.strJiveDir + "Download\\";
            JiveLibData.strEmotunesPath = JiveLibData.strJiveDir + "Emotunes\\";
            JiveLibData.intTimeout = intTimeout;
            Content = MeetingsGrid;
        }

        /// <summary>
        /// the host creates the meeting (newmeeting) and everyone joins it (newmeetingmember) unless the caller did;
        /// then the meeting's JiveLogic and chat view are made and its connection is started
        /// </summary>
        public void HostMemberJoinJive(Window obParentWindow, string userName, string strName, string strPassword, string strDate,
            string strDisplayDate, string strFrom, string strDuration, string strDescription, string strMemberType,
            string strPeerSessionId, string strOldConnectionId, string strPeerSessionNumber, string strPeerSessionKey,
            int intConnectionTimeOut, string strParentId, string strInvitingMemberId, string strSessionId,
            string strLoggedInMemberId, string strAPIName, int intConnectionManagerPort, string strProfileImagePath,
            bool needToCalInviteMember, string strSystemId, int intHostConnectionTimeout, string strAppName,
            bool needToTakeSystemName, bool needDiaplyName, bool needDisplaySchedule, string strMeetingTitle,
            bool needDisplayMeetingId, NewPeerSessionParsing obNewPeerSessionParsing, bool isMemebrDropDown,
            bool needToHideMemberNonPrivate, bool isALLHasAllMessages, bool isCallMeetingDetails,
            string strStartDataManager, bool isItControlMeeting, int ScreenInterval, string connectionManagerIP, string strMemberTag, string strAfterMakeHostType, bool isHostSpeakerOnly, string strAllowToRemoveInActiveMember, bool needToLoadOldText, string strOldMessageParsingType, string strAddmemberAction, bool isDemoApp, List<JiveMessageDetails> lstWaitingMessage, List<AppActionData> lstAppAction, bool needToNotifyHostOnLeavingParticipant, bool needToNotifyMemberOnLeavingParticipant, string strTypeTagForLeavingStatus, bool needToNotifyHostOnJoiningParticipant, bool needToNotifyMemberOnJoiningParticipant, string strTypeTagForJoiningingStatus, bool blNotifyJoiningLeavingStatusByTag, bool canHostWaitforNextJoin, bool needPlaySoundOnStartChat, bool canNotifyidleMember, bool canNotifyidleCohost, int idleNotifyTime, int idleRemoveTime, string strCheckIdleMessageType, string strAppCloseTime, string strLastMessageForIdle, ClsSocketEnable clsSocketEnable, string strBasePath, bool canFileUploadThroughtAPI, bool canHaveEndToEndEncryption, bool needScreenEncription, bool isAuthotNameDisplay, bool needDisplayTypingMemberName, bool needShowNotificationOnStartChat, bool isThisSchduledMeeting, string strMeetingType, JiveLogic.JiveLoginInterface obJiveLoginInterface, bool needControlEncryption, bool isFullScreenMeeting, bool needCloseMeetingInfo, int VideoInterval, bool needVideoEncription)
        {
            try
            {
                if (lstMeetings.Count >= intMaxMeeting)
                {
                    ToastMessage.ShowMessage("Only " + intMaxMeeting + " meetings can be open at a time.", JiveLibData.strDisplayAppName);
                    return;
                }
                WebServiceAPI obWSA = new WebServiceAPI();
                if (obNewPeerSessionParsing == null || string.IsNullOrEmpty(obNewPeerSessionParsing.key))
                {
                    if (strMemberType == "host" && string.IsNullOrEmpty(strPeerSessionNumber))
                    {
                        NewPeerSessionParsing obMeeting = obWSA.GetServiceResponse(obWSA.GetPost(strBaseURL, "newmeeting", strSessionId, intTimeout, "name", strName, "description", strDescription, "date", strDate, "time", strFrom, "duration", strDuration, "password", strPassword), typeof(NewPeerSessionParsing)) as NewPeerSessionParsing;
                        if (obMeeting == null || obMeeting.status != 1)
                        {
                            ToastMessage.ShowMessage("Error in creating meeting.", JiveLibData.strDisplayAppName);
                            return;
                        }
                        strPeerSessionNumber = obMeeting.number;
                    }
                    if (string.IsNullOrEmpty(strPeerSessionNumber) && obNewPeerSessionParsing != null)
                        strPeerSessionNumber = obNewPeerSessionParsing.number;
                    obNewPeerSessionParsing = obWSA.GetServiceResponse(obWSA.GetPost(strBaseURL, "newmeetingmember", strSessionId, intTimeout, "ref", strPeerSessionNumber, "password", strPassword, "name", userName, "description", "", "type", strMemberType), typeof(NewPeerSessionParsing)) as NewPeerSessionParsing;
                    if (obNewPeerSessionParsing == null || obNewPeerSessionParsing.status != 1)
                    {
                        ToastMessage.ShowMessage("Error in join meeting. Meeting id or Password is wrong.", JiveLibData.strDisplayAppName);
                        onWrongMeetingid?.Invoke(this, strPeerSessionNumber);
                        return;
                    }
                }
                if (string.IsNullOrEmpty(strPeerSessionId))
                    strPeerSessionId = !string.IsNullOrEmpty(obNewPeerSessionParsing.meeting) ? obNewPeerSessionParsing.meeting : obNewPeerSessionParsing.id;
                if (string.IsNullOrEmpty(strPeerSessionNumber))
                    strPeerSessionNumber = obNewPeerSessionParsing.number;
                if (string.IsNullOrEmpty(strPeerSessionKey))
                    strPeerSessionKey = obNewPeerSessionParsing.key;
                if (!string.IsNullOrEmpty(obNewPeerSessionParsing.connect))
                    connectionManagerIP = obNewPeerSessionParsing.connect;
                int intPort;
                if (int.TryParse(obNewPeerSessionParsing.connectport, out intPort))
                    intConnectionManagerPort = intPort;

                JiveLogic obJiveLogic = new JiveLogic(obNewPeerSessionParsing, strParentId, strMemberType, strProfileImagePath, Dispatcher, intConnectionManagerPort, intHostConnectionTimeout, strSystemId,
                    strAppName, strFeatures, needDiaplyName, needDisplaySchedule, strMeetingTitle, needDisplayMeetingId, obParentWindow, isMemebrDropDown, needToHideMemberNonPrivate,
                    isALLHasAllMessages, strStartDataManager, isItControlMeeting, ScreenInterval, connectionManagerIP, strName, strMemberTag, strAfterMakeHostType, isHostSpeakerOnly,
                    strAllowToRemoveInActiveMember, needToLoadOldText, strOldMessageParsingType, strAddmemberAction, isDemoApp, lstWaitingMessage, lstAppAction,
                    needToNotifyHostOnLeavingParticipant, needToNotifyMemberOnLeavingParticipant, strTypeTagForLeavingStatus, needToNotifyHostOnJoiningParticipant, needToNotifyMemberOnJoiningParticipant, strTypeTagForJoiningingStatus,
                    blNotifyJoiningLeavingStatusByTag, canHostWaitforNextJoin, needPlaySoundOnStartChat, canNotifyidleMember, canNotifyidleCohost, idleNotifyTime, idleRemoveTime, strCheckIdleMessageType,
                    strAppCloseTime, strLastMessageForIdle, clsSocketEnable, strBasePath, canFileUploadThroughtAPI, canHaveEndToEndEncryption, needScreenEncription, isAuthotNameDisplay, needDisplayTypingMemberName, needShowNotificationOnStartChat,
                    isThisSchduledMeeting, ObCollectionType, strMeetingType, needControlEncryption, obJiveLoginInterface, isFullScreenMeeting, VideoInterval, needVideoEncription);
                obJiveLogic.strPeerSessionId = strPeerSessionId;
                obJiveLogic.strPeerSessionNumber = strPeerSessionNumber;
                obJiveLogic.strPeerSessionKey = strPeerSessionKey;
                obJiveLogic.strBaseAPIURL = strBaseURL;
                obJiveLogic.strSessionStatus = strSessionId;
                obJiveLogic.intConnectionTimeout = intConnectionTimeOut;
                obJiveLogic.strPeerSessionDownload = JiveLibData.strJiveDownload + strPeerSessionId + "\\";
                JiveLibCommonFunction.GetInstance().CreateDirectory(obJiveLogic.strPeerSessionDownload);
                obJiveLogic.obOwnDetails.name = userName;
                obJiveLogic.obOwnDetails.member = strLoggedInMemberId;
                obJiveLogic.obOwnDetails.id = strOldConnectionId;

                JiveMeetingUC obMeetingUC = new JiveMeetingUC(obJiveLogic, userName, strName, strLoggedInMemberId);
                JoinEvents(obMeetingUC);
                lstMeetings.Add(obMeetingUC);
                MeetingsGrid.Children.Add(obMeetingUC);
                if (needToLoadOldText)
                    obJiveLogic.GetText(Dispatcher);
                obJiveLogic.ConnectOrDisconnect(false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void JoinEvents(JiveMeetingUC obMeetingUC)
        {
            JiveLogic obJiveLogic = obMeetingUC.obJiveLogic;
            obJiveLogic.OnSyncedWithRoute += (s, e) => obJiveLogic.UpdateOwnDetailsToServer("");
            obJiveLogic.OnServerResponse += (s, e) => OnServerResponse?.Invoke(obJiveLogic, e);
            obJiveLogic.OnMeetingStartedOnce += (s, e) => OnMeetingStartedOnce?.Invoke(obJiveLogic, e);
            bool blWaitingForHost = false;
            obJiveLogic.onWrongMeetingid += (s, e) => { blWaitingForHost = true; onWrongMeetingid?.Invoke(obJiveLogic, e); };
            obJiveLogic.OnUpadteDuration += (s, e) => OnUpadteDuration?.Invoke(obJiveLogic, e);
            obJiveLogic.evtUpdateAvailablity += (s, e) => evtUpdateAvailablity?.Invoke(obJiveLogic, e);
            obJiveLogic.OnStartChat += (s, e) => Dispatcher.Invoke(new Action(() => evtStartChat?.Invoke(obMeetingUC, null)));
            obJiveLogic.OnTimeOut += (s, e) => Dispatcher.Invoke(new Action(() =>
            {
                // a member before the host: the meeting stays the waiting entry that its start (TeamUC) closes and joins anew
                if (blWaitingForHost)
                {
                    MeetingsGrid.Children.Remove(obMeetingUC);
                    return;
                }
                ToastMessage.ShowMessage(e, JiveLibData.strDisplayAppName);
                if (obJiveLogic.obOwnDetails.type == "host")
                    evtInvitationFailed?.Invoke(obJiveLogic.strPeerSessionId, null);
                CloseMeeting(obMeetingUC);
            }));
            obJiveLogic.OnStopChat += (s, e) => Dispatcher.Invoke(new Action(() => CloseMeeting(obMeetingUC)));
            obJiveLogic.evtScreenVideoQualityAuto += (s, e) => { if (obIJiveLib != null) obIJiveLib.evtScreenQualityAuto(obJiveLogic, e); };
            obMeetingUC.evtGetAppData += (s, e) => evtGetAppData?.Invoke(obMeetingUC, e);
            obMeetingUC.obChatView.evtUpdateNotification += (s, e) => evtUpdateNotification?.Invoke(obMeetingUC, e);
            obMeetingUC.obChatView.evtMicStatus += (s, e) => { obAudioEnabledChatView = obMeetingUC.obChatView; evtMicMute?.Invoke(obMeetingUC.obChatView, e); };
            obMeetingUC.obChatView.evtStartScreenMeeting += (s, e) => evtStartScreenMeeting?.Invoke(s, e);
            obMeetingUC.obChatView.evtShowScreenShare += (s, e) => { obFullScreenShareMeetingUC = obMeetingUC; evtFullScreen?.Invoke(obMeetingUC, null); };
            JoinMeetingEvents(obMeetingUC);
        }

        /// <summary>
        /// the handlers of the meeting UC (dropped by its NullEvent when it moves to another window)
        /// </summary>
        private void JoinMeetingEvents(JiveMeetingUC obMeetingUC)
        {
            obMeetingUC.evtPin += (s, e) => UnpinMeeting(obMeetingUC);
            obMeetingUC.evtClosed += (s, e) => RemoveMeeting(obMeetingUC);
            obMeetingUC.evtDisplayPopUp += (s, e) => evtDisplayPopup?.Invoke(s, e);
            obMeetingUC.evtHidePopUp += (s, e) => evtHidePopUp?.Invoke(s, e);
            obMeetingUC.evtShowSelfScreenWindow += (s, e) => evtShowSelfScreenWindow?.Invoke(obMeetingUC, null);
        }

        /// <summary>
        /// the meeting moves into its own window; pinned again it comes back here
        /// </summary>
        private void UnpinMeeting(JiveMeetingUC obMeetingUC)
        {
            try
            {
                UnpinJiveWindow obWindow = new UnpinJiveWindow(obMeetingUC);
                obWindow.evtPIN += (s, e) =>
                {
                    obWindow.BaseGrid.Children.Clear();
                    obWindow.Close();
                    obMeetingUC.NullEvent();
                    JoinMeetingEvents(obMeetingUC);
                    MeetingsGrid.Children.Add(obMeetingUC);
                    JiveLibCommonFunction.GetInstance().ChangeImage("unpin.png", obMeetingUC.obChatView.PinImg);
                    obMeetingUC.obChatView.MeetingCloseImg.Visibility = Visibility.Visible;
                };
                obWindow.evtClose += (s, e) => RemoveMeeting(obMeetingUC);
                obWindow.Show();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void RemoveMeeting(JiveMeetingUC obMeetingUC)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (!lstMeetings.Remove(obMeetingUC))
                    return;
                MeetingsGrid.Children.Remove(obMeetingUC);
                foreach (WaitingHostPage obWaitingHostPage in MeetingsGrid.Children.OfType<WaitingHostPage>().Where(k => k.strMeetingNumber == obMeetingUC.obJiveLogic.strPeerSessionNumber).ToList())
                    MeetingsGrid.Children.Remove(obWaitingHostPage);
                if (obFullScreenShareMeetingUC == obMeetingUC) obFullScreenShareMeetingUC = null;
                if (obAudioEnabledChatView == obMeetingUC.obChatView) obAudioEnabledChatView = null;
                if (obMeetingUC.obJiveLogic.obOwnDetails.type == "host")
                {
                    // a call the host ends: the callee still ringing is told (the host's app sends the decline)
                    evtDeclineCall?.Invoke(obMeetingUC.obJiveLogic.strPeerSessionId, null);
                    evtCompleteMeeting?.Invoke(obMeetingUC.obJiveLogic, null);
                }
                evtCloseAppMeeting?.Invoke(obMeetingUC, null);
                evtRemovedMeeting?.Invoke(obMeetingUC, null);
                if (lstMeetings.Count == 0)
                    evtClose?.Invoke(this, null);
            }));
        }

        public JiveMeetingUC GetMeeting(string strMeetingId)
        {
            return lstMeetings.FirstOrDefault(k => k.obJiveLogic.strPeerSessionId == strMeetingId || k.obJiveLogic.strPeerSessionNumber == strMeetingId);
        }

        public int GetMeetingCount()
        {
            return lstMeetings.Count;
        }

        public void CloseMeeting(JiveMeetingUC obMeetingUC)
        {
            if (obMeetingUC != null)
                obMeetingUC.OnCloseMeeting();
        }

        public bool CanShowMessage()
        {
            return lstMeetings.Count > 0;
        }

        /// <summary>
        /// closes every meeting; false: the window may close
        /// </summary>
        public bool OnClosing()
        {
            foreach (JiveMeetingUC obMeetingUC in lstMeetings.ToList())
                obMeetingUC.OnCloseMeeting();
            return false;
        }

        /// <summary>
        /// the self screen state of the sharing meeting becomes strState; returns the former one
        /// </summary>
        public string UpdateSelfScreenStateAsPerWindowsState(string strState)
        {
            JiveMeetingUC obMeetingUC = lstMeetings.FirstOrDefault(k => k.obJiveLogic.isScreenShareSending);
            if (obMeetingUC == null)
                return "";
            string strOldState = obMeetingUC.obJiveLogic.strSelfScreenState;
            obMeetingUC.obJiveLogic.strSelfScreenState = strState;
            return string.IsNullOrEmpty(strOldState) ? "min" : strOldState;
        }

        /// <summary>
        /// a waiting page with the meeting number until the host starts the meeting
        /// </summary>
        public void ShowWaitingPage(string strMeetingNumber, string strMeetingName)
        {
            WaitingHostPage obWaitingHostPage = new WaitingHostPage();
            obWaitingHostPage.UpdateMeeetingData(strMeetingNumber, strMeetingName);
            obWaitingHostPage.evtClose += (s, e) =>
            {
                MeetingsGrid.Children.Remove(obWaitingHostPage);
                CloseMeeting(GetMeeting(strMeetingNumber));
            };
            MeetingsGrid.Children.Add(obWaitingHostPage);
        }

        public void UpdateOwnName(string strName)
        {
            foreach (JiveMeetingUC obMeetingUC in lstMeetings)
                obMeetingUC.obJiveLogic.UpdateOwnName(strName);
        }

        /// <summary>
        /// screen quality of the meeting from the speed test's grade (SpeedTestClientLogic: excelent, verygood, good, slow, low)
        /// </summary>
        public void UpdateScreenQualityAccInternetSpeed(string strMeetingId, string strSpeed)
        {
            JiveMeetingUC obMeetingUC = GetMeeting(strMeetingId);
            if (obMeetingUC != null && obMeetingUC.obJiveLogic.isScreenVideoQualityAuto)
                obMeetingUC.obJiveLogic.obScreenShot.strScreenQuality = strSpeed == "excelent" || strSpeed == "verygood" ? "high" : strSpeed == "good" ? "medium" : "low";
        }

        /// <summary>
        /// plays a second of a tone on the default output
        /// </summary>
        public void TestAudio()
        {
            try
            {
                NAudio.Wave.WaveOutEvent obWaveOut = new NAudio.Wave.WaveOutEvent();
                NAudio.Wave.SampleProviders.SignalGenerator obSignal = new NAudio.Wave.SampleProviders.SignalGenerator() { Frequency = 440, Gain = 0.2 };
                obWaveOut.Init(new NAudio.Wave.SampleProviders.SampleToWaveProvider(new NAudio.Wave.SampleProviders.OffsetSampleProvider(obSignal) { Take = TimeSpan.FromSeconds(1) }));
                obWaveOut.PlaybackStopped += (s, e) => obWaveOut.Dispose();
                obWaveOut.Play();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    #endregion
}
