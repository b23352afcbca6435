/*
 * Sets up and tears down the peer session engine and starts its handshake with the connection
 * manager. The constructor copies the caller's settings, works out an idle baseline from two saved
 * tick values, builds the helper objects, forwards their member-type events, creates the optional
 * UDP clients and parses the feature string into flags. ConnectOrDisconnect starts a chain of
 * background threads that asks for the text port, then the UDP message port, then the data port,
 * then hands over to the resend-data stage. Each of these stages tries 11 times, 2 seconds apart,
 * and falls back to RestartSockets. The stages share the port fields on obOwnDetails, the
 * obSleepMakeConnectionEvent wait handle (reset between stages) and the isClosingMeeting stop
 * flag, while CloseSocket clears the listen flags, closes the clients and aborts the listener
 * threads.
 */
using JiveLib.Jive.Library.ParsingClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;

namespace JiveLib
{
    public partial class JiveLogic
    {
        #region Constructor

        /// <summary>
        /// Takes the whole session configuration in one call. strFeature must not be null, because
        /// it is searched with Contains further down. connectionManagerIP must be an IP literal,
        /// because IPAddress.Parse throws FormatException on anything else (a host name, for
        /// example), and that exception is not caught here.
        /// </summary>
        public JiveLogic(NewPeerSessionParsing obNewPeerSessionParsing, string strParentId, string strMemberType, string strPathOtherMembersFolder, Dispatcher dispatcher, int intConnectionManagerPort, int intHostConnectionTimeout, string strSystemId,
            string strAppName, string strFeature, bool needDiaplyName, bool needDisplaySchedule, string strMeetingTitle, bool needDisplayMeetingId, System.Windows.Threading.DispatcherObject obParentWindow, bool isMemebrDropDown, bool needToHideMemberNonPrivate,
            bool isALLHasAllMessages, string strStartDataManager, bool isItControlMeeting, int ScreenInterval, string connectionManagerIP, string strMeetingName, string strMemberTag, string strAfterMakeHostType, bool isHostSpeakerOnly,
            string strAllowToRemoveInActiveMember, bool needToLoadOldText, string strOldMessageParsingType, string strAddmemberAction, bool isDemoApp, List<JiveMessageDetails> lstWaitingMessage, List<AppActionData> lstAppAction,
            bool needToNotifyHostOnLeavingParticipant, bool needToNotifyMemberOnLeavingParticipant, string strTypeTagForLeavingStatus, bool needToNotifyHostOnJoiningParticipant, bool needToNotifyMemberOnJoiningParticipant, string strTypeTagForJoiningingStatus,
            bool blNotifyJoiningLeavingStatusByTag, bool canHostWaitforNextJoin, bool needPlaySoundOnStartChat, bool canNotifyidleMember, bool canNotifyidleCohost, int idleNotifyTime, int idleRemoveTime, string strCheckIdleMessageType,
            string strAppCloseTime, string strLastMessageForIdle, ClsSocketEnable obClsSocketEnable, string strBasePath, bool canFileUploadThroughtAPI, bool canHaveEndToEndEncryption, bool needScreenEncription, bool isAuthotNameDisplay, bool needDisplayTypingMemberName, bool needShowNotificationOnStartChat,
            bool isThisSchduledMeeting, MeetingCollectionType ObCollectionType, string strMeetingType, bool needControlEncription, JiveLoginInterface obJiveLoginInterface, bool isFullScreenMeeting,
            int VideoInterval, bool needVideoEncription)
        {
            this.isFullScreenMeeting = isFullScreenMeeting;
            this.obJiveLoginInterface = obJiveLoginInterface;
            this.strMeetingType = strMeetingType;
            this.ObCollectionType = ObCollectionType;
            this.isThisSchduledMeeting = isThisSchduledMeeting;

            this.obNewPeerSessionParsing = obNewPeerSessionParsing;

            this.needShowNotificationOnStartChat = needShowNotificationOnStartChat;
            this.needDisplayTypingMemberName = needDisplayTypingMemberName;
            this.isAuthotNameDisplay = isAuthotNameDisplay;
            this.needScreenEncription = needScreenEncription;
            this.needControlEncription = needControlEncription;
            this.needVideoEncription = needVideoEncription;

            this.canHaveEndToEndEncryption = canHaveEndToEndEncryption;
            this.canFileUploadThroughtAPI = canFileUploadThroughtAPI;
            this.strBasePath = strBasePath;
            this.obClsSocketEnable = obClsSocketEnable;
            this.canNotifyidleMember = canNotifyidleMember;
            this.canNotifyidleCohost = canNotifyidleCohost;
            this.idleNotifyTime = idleNotifyTime;
            this.idleRemoveTime = idleRemoveTime;
            this.strCheckIdleMessageType = strCheckIdleMessageType;
            this.strAppCloseTime = strAppCloseTime;
            // Builds an idle baseline only when both the last-message time and the app-close time
            // are present, parse as long tick counts, and the close time is later than the last
            // message. In every other case lgLastMessageForIdle is left as it was.
            if (!string.IsNullOrEmpty(strLastMessageForIdle)) {
                if (!string.IsNullOrEmpty(strAppCloseTime)) {
                    long lgClosetime = 0;
                    long lgLastMessage = 0;
                    if (long.TryParse(strAppCloseTime, out lgClosetime)) {
                        if (long.TryParse(strLastMessageForIdle, out lgLastMessage)) {
                            if (lgClosetime > lgLastMessage) {
                                // lgClosedBy is how long the app ran after the last message before
                                // it closed. lgDiff is how long it has been closed until now. Both
                                // are in ticks.
                                long lgClosedBy = (lgClosetime - lgLastMessage);
                                long lgDiff = (DateTime.Now.Ticks - lgClosetime);

                                TimeSpan timeToChekLastMessageForIdle = TimeSpan.FromTicks(lgClosedBy);

                                // The app was already idle for at least idleNotifyTime seconds
                                // before it closed, so the baseline is placed exactly
                                // idleNotifyTime seconds before now. This makes the idle notice
                                // due at once.
                                if (timeToChekLastMessageForIdle.TotalSeconds >= idleNotifyTime) {
                                    this.lgLastMessageForIdle = TimeSpan.FromSeconds(TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds - idleNotifyTime).Ticks;
                                } else {
                                    // lgCheck equals now minus the last message time: the full
                                    // gap, counting the time the app was closed.
                                    long lgCheck = lgDiff + lgClosedBy;
                                    timeToChekLastMessageForIdle = TimeSpan.FromTicks(lgCheck);
                                    // If that full gap reaches idleNotifyTime, the baseline is
                                    // again set to idleNotifyTime seconds before now.
                                    if (timeToChekLastMessageForIdle.TotalSeconds >= idleNotifyTime) {
                                        this.lgLastMessageForIdle = TimeSpan.FromSeconds(TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds - idleNotifyTime).Ticks;
                                    } else {
                                        // Otherwise the time the app was closed is not counted as
                                        // idle, because the last message time is shifted forward
                                        // by lgDiff. Example: idleNotifyTime is 300, the last
                                        // message was at T, the app closed at T+100 s and now is
                                        // T+160 s. Then lgClosedBy is 100 s, lgDiff is 60 s and
                                        // lgCheck is 160 s, which is below 300, so the baseline
                                        // becomes T+60 s.
                                        this.lgLastMessageForIdle = lgLastMessage + lgDiff;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            this.needPlaySoundOnStartChat = needPlaySoundOnStartChat;

            this.needToNotifyHostOnLeavingParticipant = needToNotifyHostOnLeavingParticipant;
            this.needToNotifyMemberOnLeavingParticipant = needToNotifyMemberOnLeavingParticipant;
            this.strTypeTagForLeavingStatus = strTypeTagForLeavingStatus;
            this.needToNotifyHostOnJoiningParticipant = needToNotifyHostOnJoiningParticipant;
            this.needToNotifyMemberOnJoiningParticipant = needToNotifyMemberOnJoiningParticipant;
            // The constructor parameter is spelled strTypeTagForJoiningingStatus. It is stored in
            // strTypeTagForJoiningStatus.
            this.strTypeTagForJoiningStatus = strTypeTagForJoiningingStatus;
            this.blNotifyJoiningLeavingStatusByTag = blNotifyJoiningLeavingStatusByTag;
            this.canHostWaitforNextJoin = canHostWaitforNextJoin;

            this.lstAppAction = lstAppAction;

            this.isDemoApp = isDemoApp;
            // Also used further down to build ServerEndpoint and RouterEndpoint.
            strConnectionManagerIP = connectionManagerIP;
            this.strParentId = strParentId;
            this.ScreenInterval = ScreenInterval;
            this.VideoInterval = VideoInterval;
            this.isItControlMeeting = isItControlMeeting;
            this.obParentWindow = obParentWindow;
            this.strMeetingName = strMeetingName;
            this.strAfterMakeHostType = strAfterMakeHostType;
            this.isHostSpeakerOnly = isHostSpeakerOnly;
            // These two lists start empty for every instance.
            lstRequestMemberMute = new List<PeerSessionMemberData>();
            lstRequestMemberUnMute = new List<PeerSessionMemberData>();
            this.strAllowToRemoveInActiveMember = strAllowToRemoveInActiveMember;
            this.needToLoadOldText = needToLoadOldText;
            this.strOldMessageParsingType = strOldMessageParsingType;
            this.strAddmemberAction = strAddmemberAction;
            obPingRequiredLogic = new PingRequiredLogic();

            // The hook casts obParentWindow to System.Windows.Window. Anything passed here must
            // therefore be a WPF window, or the cast throws out of the constructor.
            if (obParentWindow != null)
                HookParentWindowState();

            // The event starts signalled, so code that waits on it runs freely until something
            // resets it. It is created before TextSendingLogic, which receives it at construction.
            if (obPauseEvent == null)
                obPauseEvent = new ManualResetEvent(initialState: true);
            this.strStartDataManager = strStartDataManager;
            this.isMemebrDropDown = isMemebrDropDown;
            this.needToHideMemberNonPrivate = needToHideMemberNonPrivate;
            this.isALLHasAllMessages = isALLHasAllMessages;
            this.needDisplayMeetingId = needDisplayMeetingId;
            this.strMeetingTitle = strMeetingTitle;
            this.needDiaplyName = needDiaplyName;
            this.needDisplaySchedule = needDisplaySchedule;
            this.strFeature = strFeature;
            this.strAppName = strAppName;
            // The capture objects are created before the full-screen check below, which sets their
            // quality.
            obScreenShot = new ScreenShot();
            obVideoCapture = new VideoCapture();
            this.intHostConnectionTimeout = intHostConnectionTimeout;
            // TextSendingLogic gets this instance while obOwnDetails, lstPeerSessionMembers and
            // the endpoints are still unassigned. They are set further down in this constructor.
            obTextSendingLogic = new TextSendingLogic(this, obPauseEvent, lstWaitingMessage);
            // Each of the six acknowledgement events from MemberTypeControl is routed through a
            // local handler. The handler resets the members panel and then raises the matching
            // event on this class.
            obMemberTypeControl = new MemberTypeControl(this);
            obMemberTypeControl.evtAckRequestMakeCoHost += ObMemberTypeControl_evtAckRequestMakeCoHost;
            obMemberTypeControl.evtAckRequestMakeHost += ObMemberTypeControl_evtAckRequestMakeHost;
            obMemberTypeControl.evtAckRequestMakeMember += ObMemberTypeControl_evtAckRequestMakeMember;
            obMemberTypeControl.evtAckResponseMakeCoHost += ObMemberTypeControl_evtAckResponseMakeCoHost;
            obMemberTypeControl.evtAckResponseMakeHost += ObMemberTypeControl_evtAckResponseMakeHost;
            obMemberTypeControl.evtAckResponseMakeMember += ObMemberTypeControl_evtAckResponseMakeMember;
            // Full-screen meetings force "high" quality on both the screen and the video capture.
            if (isFullScreenMeeting) {
                obScreenShot.strScreenQuality = "high";
                obVideoCapture.strVideoQuality = "high";
            }
            obControlLogic = new ControlLogic(this);
            // If an event already exists it is reused and reset to non-signalled. Otherwise a new
            // one is created non-signalled, so waiters block until Set is called.
            if (obSleepEvent == null)
                obSleepEvent = new ManualResetEvent(initialState: false);
            else
                obSleepEvent.Reset();
            // Passes the dispatcher parameter, not the field, because this.dispatcher is only
            // assigned a few lines later.
            obDownloadFileLogic = new DownloadFileLogic(this, dispatcher);
            // A cleared closing flag lets the connection-manager sync loops run.
            isClosingMeeting = false;
            // Every sync stage waits on this event for up to 2 seconds between attempts. Setting
            // it cuts a wait short.
            obSleepMakeConnectionEvent = new ManualResetEvent(initialState: false);
            // Both endpoints use the same connection manager address and port.
            ServerEndpoint = new IPEndPoint(IPAddress.Parse(strConnectionManagerIP), intConnectionManagerPort);
            RouterEndpoint = new IPEndPoint(IPAddress.Parse(strConnectionManagerIP), intConnectionManagerPort);
            lstAllThread = new List<Thread>();
            lstThreadCloseAtlast = new List<Thread>();
            this.dispatcher = dispatcher;
            this.strPathOtherMembersFolder = strPathOtherMembersFolder;
            // These are plain substring tests, so one token can turn on several flags. For
            // example, "paudio" or "maudio" alone also makes isAudioAvailable true, and
            // isMAudioAndSAudio needs both "maudio" and "saudio".
            isAudioAvailable = strFeature.Contains("audio");
            isMAudioAndSAudio = strFeature.Contains("maudio") && strFeature.Contains("saudio");
            isTextAvailable = strFeature.Contains("text");
            isScreenShareAvailable = strFeature.Contains("screen");
            isControlAvailable = strFeature.Contains("control");
            isVideoAvailable = strFeature.Contains("video");
            isVisibleMemberList = strFeature.Contains("multimember");
            isDurationEnabled = strFeature.Contains("duration");
            isTypeActionAllow = strFeature.Contains("typeaction");
            isPrivateCallAvailable = strFeature.Contains("paudio");
            obOwnDetails = new PeerSessionMemberData();
            lstPeerSessionMembers = new ObservableCollection<PeerSessionMemberData>();
            // Builds a fixed "All" entry that stands for the whole group in the member list. It is
            // marked selected and allowed private messages, with no endpoints and with its mic and
            // speaker shown as muted.
            obAllMember = new PeerSessionMemberData
            {
                MessageEndpoint = null,
                DataEndpoint = null,
                dataport = "0",
                id = "none",
                image = JiveLibData.strImagePath + "all.png",
                ipaddress = "",
                name = "All",
                network = "",
                messageport = "0",
                system = "",
                isSelect = true,
                isAllowPrivateMessage = true,
                blBold = true,
                blSelectColor = true,
                isMicAvailable = false,
                isMicMute = true,
                isSpeakerAvailable = false,
                isRemove = false,
                isSpeakerMute = true,
                isPrivateCall = false,
                privatecallstatus = 0
            };
            // "All" goes in at index 0. CloseSocket relies on this when it clears the list,
            // because it keeps the first item.
            lstPeerSessionMembers.Add(obAllMember);
            obCommonFun = JiveLibCommonFunction.GetInstance();
            obOwnDetails.type = strMemberType;
            obOwnDetails.system = strSystemId;
            obOwnDetails.screenstate = "";
            obOwnDetails.videostate = "";
            // The own member starts muted, with empty screen and video states.
            obOwnDetails.audiostate = "mute";
            // lastnotification is stamped with the current local time in ticks.
            obOwnDetails.lastnotification = DateTime.Now.Ticks;
            obOwnDetails.tag = strMemberTag;
            // Sockets are configured before GetConnectionType is called, and obOwnDetails.type is
            // already set by this point.
            SetAllSocketsProperties();
            obOwnDetails.connection = GetConnectionType();
        }

        /// <summary>
        /// Resets the members panel for the new member type, then raises this class's
        /// evtAckResponseMakeMember with the same sender and flag. The other five handlers below
        /// follow the same pattern.
        /// </summary>
        private void ObMemberTypeControl_evtAckResponseMakeMember(object sender, bool e) {
            ResetMembersPanelUIOnChangeMemberType();
            evtAckResponseMakeMember?.Invoke(sender, e);
        }

        private void ObMemberTypeControl_evtAckRequestMakeMember(object sender, bool e) {
            ResetMembersPanelUIOnChangeMemberType();
            evtAckRequestMakeMember?.Invoke(sender, e);
        }

        private void ObMemberTypeControl_evtAckResponseMakeHost(object sender, bool e) {
            ResetMembersPanelUIOnChangeMemberType();
            evtAckResponseMakeHost?.Invoke(sender, e);
        }

        private void ObMemberTypeControl_evtAckResponseMakeCoHost(object sender, bool e) {
            ResetMembersPanelUIOnChangeMemberType();
            evtAckResponseMakeCoHost?.Invoke(sender, e);
        }

        private void ObMemberTypeControl_evtAckRequestMakeHost(object sender, bool e) {
            ResetMembersPanelUIOnChangeMemberType();
            evtAckRequestMakeHost?.Invoke(sender, e);
        }

        private void ObMemberTypeControl_evtAckRequestMakeCoHost(object sender, bool e) {
            ResetMembersPanelUIOnChangeMemberType();
            evtAckRequestMakeCoHost?.Invoke(sender, e);
        }

        #endregion Constructor


        /// <summary>
        /// the app state follows the parent window (kept apart so the engine loads without PresentationFramework)
        /// </summary>
        private void HookParentWindowState() {
            ((System.Windows.Window)obParentWindow).StateChanged += ObParentWindow_StateChanged;
        }

        /// <summary>
        /// Reports the app state only after isStartingPeer is set. Minimized maps to "background"
        /// and any other window state maps to "active". The state is stored on obOwnDetails and
        /// sent as an "appstate" notification. Exceptions are caught and their stack trace is
        /// printed.
        /// </summary>
        private void ObParentWindow_StateChanged(object sender, EventArgs e) {
            try {
                if (isStartingPeer && sender != null) {
                    System.Windows.Window obWindow = sender as System.Windows.Window;
                    if (obWindow.WindowState == System.Windows.WindowState.Minimized) {
                        obOwnDetails.appstate = "background";
                        SendMessageUDP(new notification() { action = "appstate", connectionid = obOwnDetails.id, data = "background" });
                    } else {
                        obOwnDetails.appstate = "active";
                        SendMessageUDP(new notification() { action = "appstate", connectionid = obOwnDetails.id, data = "active" });
                    }
                }
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Common Function

        /// <summary>
        /// Records the new screen state on obOwnDetails and sends it as a "screenstate"
        /// notification. If obOwnDetails is null, nothing happens.
        /// </summary>
        public void UpdateScreenState(string strState) {
            try {
                if (obOwnDetails != null) {
                    obOwnDetails.screenstate = strState;
                    SendMessageUDP(new notification() { action = "screenstate", connectionid = obOwnDetails.id, data = strState });
                }
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as UpdateScreenState, but for the video state and the "videostate" action.
        /// </summary>
        public void UpdateVideoState(string strState) {
            try {
                if (obOwnDetails != null) {
                    obOwnDetails.videostate = strState;
                    SendMessageUDP(new notification() { action = "videostate", connectionid = obOwnDetails.id, data = strState });
                }
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Stops the session's networking. First it tells the server to stop the peer when this
        /// instance is host. Then it clears the listen flags, closes and nulls each socket, and
        /// aborts the listener threads that are still alive. Clearlist empties the member list
        /// except "All". The finally block always runs the optional thread cleanup and the
        /// file-thread event, even when closing throws.
        /// </summary>
        public void CloseSocket(bool Clearlist, bool needToCloseAllThread, bool needToCloseFileThread, bool needToCloseAtLastThread) {
            try {
                try {
                    // "stoppeer" goes out before any socket is closed. It is skipped during a
                    // restart, so the server keeps the session.
                    if (obOwnDetails.type == "host" && !isRestartingProcess) {
                        SendTextUDP(new notification { action = "stoppeer", connectionid = obOwnDetails.id }, ServerEndpoint);
                    }
                    // The listen flags are cleared before the sockets close.
                    TextUDPListen = false;
                    DataUDPListen = false;
                    ResendDataUDPListen = false;
                    ScreenUDPListen = false;
                    AudioUDPListen = false;
                    MouseControlUDPListen = false;
                    KeyboardControlUDPListen = false;
                    VideoUDPListen = false;
                    MessageTCPListen = false;
                    MessageUDPListen = false;
                    lstAudioData.Clear();
                    if (Clearlist) {
                        // The member list is an ObservableCollection, so it is changed through the
                        // dispatcher with a synchronous Invoke. The loop removes from index 1
                        // until one item is left, which keeps the "All" entry at index 0.
                        dispatcher.Invoke(new Action(() => {
                            try {
                                if (lstPeerSessionMembers != null) {
                                    try {
                                        while (lstPeerSessionMembers.Count > 1) {
                                            lstPeerSessionMembers.RemoveAt(1);
                                        }
                                    } catch (Exception ex) {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                }
                            } catch (Exception ex) {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    }
                    // Each client is closed only if it exists, then set to null. Because of this,
                    // a second CloseSocket call skips clients that are already gone.
                    if (UDPTextClient != null) { UDPTextClient.Close(); }
                    if (UDPMessageClient != null) { UDPMessageClient.Close(); }
                    if (UDPDataClient != null) UDPDataClient.Close();
                    if (UDPResendDataClient != null) UDPResendDataClient.Close();
                    if (UDPScreenClient != null) UDPScreenClient.Close();
                    if (UDPAudioClient != null) UDPAudioClient.Close();
                    if (UDPMouseControlClient != null) UDPMouseControlClient.Close();
                    if (UDPKeyboardControlClient != null) UDPKeyboardControlClient.Close();
                    if (UDPVideoClient != null) UDPVideoClient.Close();
                    UDPMessageClient = null;
                    UDPTextClient = null;
                    UDPDataClient = null;
                    UDPResendDataClient = null;
                    UDPScreenClient = null;
                    UDPAudioClient = null;
                    UDPMouseControlClient = null;
                    UDPKeyboardControlClient = null;
                    UDPVideoClient = null;
                    // The TCP client is closed only when it is connected, but it is set to null
                    // either way.
                    if (TCPClient != null && TCPClient.Connected) TCPClient.Close();
                    TCPClient = null;
                    // Each listener thread is aborted only when it exists and is still alive. A
                    // failure on one thread is printed, and the method moves on to the next.
                    if (ThreadMessageUDPListen != null && ThreadMessageUDPListen.IsAlive) {
                        try {
                            ThreadMessageUDPListen.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    if (ThreadTextUDPListen != null && ThreadTextUDPListen.IsAlive) {
                        try {
                            ThreadTextUDPListen.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    if (ThreadDataUDPListener != null && ThreadDataUDPListener.IsAlive) {
                        try {
                            ThreadDataUDPListener.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    if (ThreadResendDataUDPListener != null && ThreadResendDataUDPListener.IsAlive) {
                        try {
                            ThreadResendDataUDPListener.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    if (ThreadScreenUDPListener != null && ThreadScreenUDPListener.IsAlive) {
                        try {
                            ThreadScreenUDPListener.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    if (ThreadAudioUDPListener != null && ThreadAudioUDPListener.IsAlive) {
                        try {
                            ThreadAudioUDPListener.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    if (ThreadMouseControlUDPListener != null && ThreadMouseControlUDPListener.IsAlive) {
                        try {
                            ThreadMouseControlUDPListener.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    if (ThreadKeyboardControlUDPListener != null && ThreadKeyboardControlUDPListener.IsAlive) {
                        try {
                            ThreadKeyboardControlUDPListener.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    if (ThreadVideoUDPListener != null && ThreadVideoUDPListener.IsAlive) {
                        try {
                            ThreadVideoUDPListener.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    // tdListner is set to null in finally, so it is cleared even when Abort
                    // throws.
                    if (tdListner != null) {
                        try {
                            if (tdListner.IsAlive)
                                tdListner.Abort();
                        } catch (Exception ex) {
                            Console.WriteLine(ex.StackTrace);
                        } finally {
                            tdListner = null;
                        }
                    }
                    if (ThreadTCPListen != null && ThreadTCPListen.IsAlive) {
                        try {
                            ThreadTCPListen.Abort();
                        } catch (ThreadAbortException ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                } catch (Exception ex) {
                    Console.WriteLine(ex.StackTrace);
                }
            } finally {
                // needToCloseAtLastThread is passed to CloseAllThread. It has no effect unless
                // needToCloseAllThread is true.
                if (needToCloseAllThread)
                    CloseAllThread(needToCloseAtLastThread);
                if (needToCloseFileThread) evtCloseFileThread?.Invoke(null, true);
            }
        }

        /// <summary>
        /// Expects the message and text clients to exist already and only configures them. Each of
        /// the seven other clients is created and configured only when obClsSocketEnable is null
        /// (treated as everything enabled) or when its matching flag is set. Every client gets NAT
        /// traversal, an unrestricted IP protection level, ReuseAddress and a 10-second send
        /// timeout. One try block covers all of them, so an exception stops the clients that follow
        /// from being set up.
        /// </summary>
        private void SetAllSocketsProperties() {
            try {
                UDPMessageClient.AllowNatTraversal(true);
                UDPMessageClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                UDPMessageClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                UDPMessageClient.Client.SendTimeout = 10000;

                UDPTextClient.AllowNatTraversal(true);
                UDPTextClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                UDPTextClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                UDPTextClient.Client.SendTimeout = 10000;

                if (obClsSocketEnable == null || obClsSocketEnable.isDataRequired) {
                    UDPDataClient = new UdpClient();
                    UDPDataClient.AllowNatTraversal(true);
                    UDPDataClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                    UDPDataClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    UDPDataClient.Client.SendTimeout = 10000;
                }

                if (obClsSocketEnable == null || obClsSocketEnable.isResendDataRequired) {
                    UDPResendDataClient = new UdpClient();
                    UDPResendDataClient.AllowNatTraversal(true);
                    UDPResendDataClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                    UDPResendDataClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    UDPResendDataClient.Client.SendTimeout = 10000;
                }
                if (obClsSocketEnable == null || obClsSocketEnable.isScreenRequired) {
                    UDPScreenClient = new UdpClient();
                    UDPScreenClient.AllowNatTraversal(true);
                    UDPScreenClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                    UDPScreenClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    UDPScreenClient.Client.SendTimeout = 10000;
                }
                if (obClsSocketEnable == null || obClsSocketEnable.isAudioRequired) {
                    UDPAudioClient = new UdpClient();
                    UDPAudioClient.AllowNatTraversal(true);
                    UDPAudioClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                    UDPAudioClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    UDPAudioClient.Client.SendTimeout = 10000;
                }
                if (obClsSocketEnable == null || obClsSocketEnable.isMouseControlRequired) {
                    UDPMouseControlClient = new UdpClient();
                    UDPMouseControlClient.AllowNatTraversal(true);
                    UDPMouseControlClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                    UDPMouseControlClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    UDPMouseControlClient.Client.SendTimeout = 10000;
                }
                if (obClsSocketEnable == null || obClsSocketEnable.isKeyboardControlRequired) {
                    UDPKeyboardControlClient = new UdpClient();
                    UDPKeyboardControlClient.AllowNatTraversal(true);
                    UDPKeyboardControlClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                    UDPKeyboardControlClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    UDPKeyboardControlClient.Client.SendTimeout = 10000;
                }
                if (obClsSocketEnable == null || obClsSocketEnable.isVideoRequired) {
                    UDPVideoClient = new UdpClient();
                    UDPVideoClient.AllowNatTraversal(true);
                    UDPVideoClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                    UDPVideoClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    UDPVideoClient.Client.SendTimeout = 10000;
                }
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts the connection handshake and returns at once, because the work runs on background
        /// threads. The "Start Listener" debug message therefore fires before the handshake ends.
        /// </summary>
        public void ConnectOrDisconnect(bool isBeforeAPICall) {
            try {
                // A call made before the API call clears the restart flag. After that, CloseSocket
                // sends "stoppeer" again for a host.
                if (isBeforeAPICall) {
                    isRestartingProcess = false;
                }
                // Falls back to GetLocalIPAddress when no adapter with internet access is found.
                InternetAccessAdapter = GetAdapterWithInternetAccess();
                if (InternetAccessAdapter == null) {
                    InternetAccessAdapter = GetLocalIPAddress();
                }
                onDebug?.Invoke(null, "Got Local Ip");
                // Resetting the event here means the first attempt waits the full 2 seconds unless
                // the event is set.
                obSleepMakeConnectionEvent.Reset();
                // Without a session number, the handshake starts at the text stage. With one, it
                // jumps to the UDP message stage.
                if (string.IsNullOrEmpty(strPeerSessionNumber)) SyncWithConnectionMangerByText(); else {
                    SyncWithConnectionMangerByUDPMessage();
                }

                onDebug?.Invoke(null, "Start Listener");
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks the connection manager for this peer's text port on a background thread. The
        /// request is "getipport" for a host with no session yet, and otherwise a session-specific
        /// "getipport$" or "connect$" message. Attempts run while intAttemp is 0 through 10, which
        /// makes 11 tries and about 22 seconds at most. The loop ends early once
        /// obOwnDetails.textport has a value or the meeting is closing.
        /// </summary>
        private void SyncWithConnectionMangerByText() {
            try {
                int intAttemp = 0;
                Thread thrSyncUP = new Thread(() => {
                    try {
                        while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.textport) && !(intAttemp > 10)) {
                            onDebug?.Invoke(null, "Sync Text");
                            if (obOwnDetails.type == "host" && string.IsNullOrEmpty(strPeerSessionNumber)) {
                                SendTextUDP1("getipport", ServerEndpoint);
                            } else {
                                if (!isNewConnectionManager) SendTextUDP1("getipport$" + strPeerSessionNumber, ServerEndpoint); else SendTextUDP1("connect$" + strPeerSessionNumber, ServerEndpoint);
                            }
                            // LocalTextEP is read after the first send, once the client has a
                            // local endpoint.
                            LocalTextEP = ((IPEndPoint)UDPTextClient.Client.LocalEndPoint);
                            // TextUDPListen is turned on only once and stays on across retries.
                            if (!TextUDPListen) {
                                onDebug?.Invoke(null, "Start Text Rec");
                                TextUDPListen = true;
                            }
                            obSleepMakeConnectionEvent.WaitOne(2000, true);
                            intAttemp++;
                        }
                        // If the text port never arrived, the sockets are restarted, passing
                        // whether an own id is still missing. If the text port arrived but the UDP
                        // message port is still empty, the UDP message stage runs next. If both
                        // are set, ConnectUDP runs, except for a host starting a new session, and
                        // then "restart" is reported through OnServerResponse.
                        if (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.textport)) {
                            RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                        } else if (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.udpmessageport)) {
                            obSleepMakeConnectionEvent.Reset();
                            SyncWithConnectionMangerByUDPMessage();
                        } else {
                            obSleepMakeConnectionEvent.Reset();
                            if (!(obOwnDetails.type == "host" && string.IsNullOrEmpty(strPeerSessionNumber)))
                                ConnectUDP();
                            if (OnServerResponse != null) OnServerResponse(this, "restart");
                        }
                    } catch (Exception ex) {
                        Console.WriteLine(ex.StackTrace);
                    } finally {

                    }
                });
                thrSyncUP.IsBackground = true;
                thrSyncUP.Start();
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same retry pattern as the text stage, using "getipport" on the UDP message client: 11
        /// tries, 2 seconds apart, until obOwnDetails.udpmessageport is set. Success moves on to
        /// the data stage. Failure restarts the sockets.
        /// </summary>
        private void SyncWithConnectionMangerByUDPMessage() {
            try {
                int intAttemp = 0;
                Thread thrSyncUP = new Thread(() => {
                    try {
                        while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.udpmessageport) && !(intAttemp > 10)) {
                            onDebug?.Invoke(null, "Sync UDP Message");
                            SendMessageUDP1("getipport", ServerEndpoint);
                            // LocalUDPMessageEP is captured after the send, as in the text stage.
                            LocalUDPMessageEP = ((IPEndPoint)UDPMessageClient.Client.LocalEndPoint);
                            if (!MessageUDPListen) {
                                onDebug?.Invoke(null, "Start UDP Message Rec");
                                MessageUDPListen = true;
                            }
                            obSleepMakeConnectionEvent.WaitOne(2000, true);
                            intAttemp++;
                        }
                        if (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.udpmessageport)) {
                            RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                        } else {
                            obSleepMakeConnectionEvent.Reset();
                            SyncWithConnectionMangerByData();
                        }
                    } catch (Exception ex) {
                        Console.WriteLine(ex.StackTrace);
                    } finally {

                    }
                });
                thrSyncUP.IsBackground = true;
                thrSyncUP.Start();
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs the data-port stage only when data sockets are enabled (obClsSocketEnable null or
        /// isDataRequired). It creates the data client if CloseSocket or the constructor left it
        /// null, then retries up to 11 times until obOwnDetails.dataport is set. When data is
        /// disabled, it goes straight to the resend-data stage.
        /// </summary>
        private void SyncWithConnectionMangerByData() {
            try {
                int intAttemp = 0;
                Thread thrSyncUP = new Thread(() => {
                    try {
                        if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isDataRequired)) {
                            if (UDPDataClient == null) {
                                UDPDataClient = new UdpClient();
                            }
                            while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.dataport) && !(intAttemp > 10)) {
                                onDebug?.Invoke(null, "Sync Data");
                                SendDataUDP(ServerEndpoint);
                                LocalDataEP = ((IPEndPoint)UDPDataClient.Client.LocalEndPoint);
                                if (!DataUDPListen) {
                                    onDebug?.Invoke(null, "Start Data Rec");
                                    DataUDPListen = true;
                                }
                                obSleepMakeConnectionEvent.WaitOne(2000, true);
                                intAttemp++;
                            }
                            // If the data port is still empty after the tries, the sockets are
                            // restarted. Otherwise the event is reset and the resend-data stage
                            // starts.
                            if (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.dataport)) {
                                RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                            } else {
                                obSleepMakeConnectionEvent.Reset();
                                SyncWithConnectionMangerByResendData();
                            }
                        } else {
                            // This branch skips the data port entirely but still continues the
                            // handshake chain.
                            obSleepMakeConnectionEvent.Reset();
                            SyncWithConnectionMangerByResendData();
                        }
                    } catch (Exception ex) {
                        Console.WriteLine(ex.StackTrace);
                    } finally {

                    }
                });
                thrSyncUP.IsBackground = true;
                thrSyncUP.Start();
            } catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion
    }
}
