/*
 * Declares the shared state of the JiveLogic partial class for a meeting client. This includes the
 * events it raises to subscribers, plus the local and server endpoints, TCP and UDP clients and
 * listener threads for each channel: message, text, data, resend data, screen, audio, mouse
 * control, keyboard control and video. It also holds the flags, timeouts, frame buffers, queues
 * and lock objects those channels use. The constructor only records the meeting number; every
 * other value comes from a field initializer or is assigned from outside. Setting a UDP listen
 * property to true stores the flag and immediately calls that channel's Listen method. Switching
 * the screen or video sending property off clears frame buffers and counters and raises a quality
 * event with false.
 */
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using JiveLib.Jive.Library.Logic;
using JiveLib.Jive.Library.ParsingClasses;
using VisualPanel;
using System.Management;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using JiveLib.Jive.Library;
using System.Windows.Controls.Primitives;
using Concentus.Structs;
using Concentus;
using Concentus.Enums;
using JiveLib;

namespace JiveLib
{
    public partial class JiveLogic
    {
        /// <summary>
        /// Win32 InternetGetConnectedState from wininet.dll returns true when the system reports an
        /// internet connection and writes connection flags into intDescription. The second argument
        /// is reserved and is passed as 0.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private extern static bool InternetGetConnectedState(out int intDescription, int intReservedValue);

        #region delare Event

        /// <summary>
        /// Like every event here, these delegates are null until a handler subscribes. Raising one
        /// therefore needs the null check the setters below use, because invoking a null delegate
        /// throws NullReferenceException.
        /// </summary>
        public event EventHandler<string> OnServerResponse;
        public event EventHandler<string> OnStartChat;
        public event EventHandler<string> OnStopChat;
        public event EventHandler<string> OnNotification;
        public event EventHandler<string> onWrongMeetingid;
        public event EventHandler<string> OnTimeOut;
        public event EventHandler<string> onDebug;
        public event EventHandler<String> OnRequestingMissing;
        public event EventHandler<String> OnRequestingMissingAtLast;
        public event EventHandler<String> OnRecievedAllBytes;
        public event EventHandler<String> OnStartSendingData;
        public event EventHandler<string> OnRestartSession;
        public event EventHandler<String> OnGotFileSendComplete;
        public event EventHandler<string> OnGotDownloadingBlocks;
        public event EventHandler<string> OnRecAPIFileDtAck;
        public event EventHandler<string> evtRequestUnMute;
        public event EventHandler<String> OnMeetingStartedOnce;

        /// <summary>
        /// Events with typed payloads such as a message, a file or an integer. evtScreenCount is
        /// raised from isScreenShareSending with the number of monitors.
        /// </summary>
        public event EventHandler<message> OnGotText;
        public event EventHandler<file> OnRecievingData;
        public event EventHandler<int> OnUpdateProgress;
        public event EventHandler<int> evtScreenCount;
        public event EventHandler<int> evtVideoCount;
        /// <summary>
        /// Parameterless events give subscribers only the sender and EventArgs, so any detail has
        /// to be read back from this object's public fields.
        /// </summary>
        public event EventHandler OnSyncedWithRoute;
        public event EventHandler OnAddedDetailsToServer;
        public event EventHandler onUpdateUIAfterAdd;

        public event EventHandler evtAudioDevice;
        public event EventHandler evtResetConnectionMuteAudio;
        public event EventHandler evtStartScreenManually;
        public event EventHandler evtStartVideoManually;
        public event EventHandler OnRemoveMemberFromFileQ;
        public event EventHandler evtResetSelectedMember;
        public event EventHandler evtScreenShareFull;
        public event EventHandler evtVideoFull;
        public event EventHandler evtHandleCursor;

        /// <summary>
        /// Boolean events pass an on/off state. evtScreenControlStart receives the value just
        /// assigned to isControlSending. evtScreenVideoQualityAuto receives false whenever screen
        /// or video sending is switched off.
        /// </summary>
        public event EventHandler<bool> evtShowProgress;
        public event EventHandler<bool> OnStartedScreenShare;
        public event EventHandler<bool> OnStartedVideo;
        public event EventHandler<bool> evtCloseFileThread;
        public event EventHandler<bool> evtResetFileManualEvent;
        public event EventHandler<bool> evtUpdateSpeakerStatus;
        public event EventHandler<bool> evtUpdateMicStatus;
        public event EventHandler<bool> evtScreenVideoQualityAuto;
        public event EventHandler<bool> evtScreenShareRecieveing;
        public event EventHandler<bool> evtVideoRecieveing;
        public event EventHandler<bool> evtScreenControlStart;
        public event EventHandler<bool> evtAckRequestMakeHost;
        public event EventHandler<bool> evtAckRequestMakeCoHost;
        public event EventHandler<bool> evtAckRequestMakeMember;
        public event EventHandler<bool> evtAckResponseMakeHost;
        public event EventHandler<bool> evtAckResponseMakeCoHost;
        public event EventHandler<bool> evtAckResponseMakeMember;

        /// <summary>
        /// Byte-array events pass the array reference itself, so a handler that modifies the array
        /// changes what any later handler on the same event sees.
        /// </summary>
        public event EventHandler<byte[]> OnDisplayScreen;
        public event EventHandler<byte[]> OnDisplayVideo;
        public event EventHandler<byte[]> OnPlayAudio;
        public event EventHandler<string> evtPrivateCall;
        public event EventHandler<string> evtRaiseUnmuteRequest;
        public event EventHandler<string> evtAckRequestMemberMute;
        public event EventHandler<string> evtAckRequestMemberUnMute;
        public event EventHandler<string> evtRequestMemberMute;
        public event EventHandler<string> evtRequestMemberUnMute;
        public event EventHandler<string> OnUpadteDuration;
        public event EventHandler<string> evtGotSetE2EEncryption;
        public event EventHandler<string> evtSentE2EEncryptionRequest;
        public event EventHandler<string> evtStatusE2EEncryptionRequest;
        public event EventHandler<string> evtSentStatusE2EEncryptionRequest;
        /// <summary>
        /// Member events pass the affected participant's PeerSessionMemberData object rather than
        /// an id, so handlers work on the same instance this class holds.
        /// </summary>
        public event EventHandler<PeerSessionMemberData> evtUpdateAvailablity;
        public event EventHandler<PeerSessionMemberData> evtNotifyOnLeavingParticipant;
        public event EventHandler<PeerSessionMemberData> evtNotifyOnJoiningParticipant;

        #endregion

        #region Declare Variable

        //IPEndPoint declaration
        private IPEndPoint LocalTextEP = null;
        /// <summary>
        /// Local endpoints, one per channel. LocalTextEP, LocalAudioEP, both control endpoints and
        /// LocalUDPMessageEP are explicitly set to null. Class fields default to null anyway, so
        /// every local endpoint starts unset.
        /// </summary>
        private IPEndPoint LocalDataEP;
        private IPEndPoint LocalResendDataEP;
        private IPEndPoint LocalScreenEP;
        private IPEndPoint LocalVideoEP;
        private IPEndPoint LocalAudioEP = null;
        private IPEndPoint LocalMouseControlEP = null;
        private IPEndPoint LocalKeyboardControlEP = null;
        private IPEndPoint LocalUDPMessageEP = null;
        public IPAddress InternetAccessAdapter;

        /// <summary>
        /// Remote endpoints for the server, the router and each channel. They are public and start
        /// null, so any caller may set them, and code reading one before it is set sees null.
        /// </summary>
        public IPEndPoint ServerEndpoint = null;
        public IPEndPoint RouterEndpoint = null;
        public IPEndPoint ServerUDPMessageEndpoint = null;
        public IPEndPoint ServerMessageEndpoint = null;
        public IPEndPoint ServerTextEndpoint = null;
        public IPEndPoint ServerDataEndpoint = null;
        public IPEndPoint ServerResendDataEndpoint = null;
        public IPEndPoint ServerScreenEndpoint = null;
        public IPEndPoint ServerAudioEndpoint = null;
        public IPEndPoint ServerMouseControlEndpoint = null;
        public IPEndPoint ServerKeyboardControlEndpoint = null;
        public IPEndPoint ServerVideoEndpoint = null;

        //Client declaration
        private TcpClient TCPClient = new TcpClient();
        /// <summary>
        /// Only TCPClient, UDPMessageClient and UDPTextClient are created at construction, and each
        /// new UdpClient() opens its own socket. The data, resend, screen, audio, mouse control,
        /// keyboard control and video clients stay null until assigned.
        /// </summary>
        private UdpClient UDPMessageClient = new UdpClient();
        private UdpClient UDPTextClient = new UdpClient();
        private UdpClient UDPDataClient = null;
        private UdpClient UDPResendDataClient = null;
        private UdpClient UDPScreenClient = null;
        private UdpClient UDPAudioClient = null;
        private UdpClient UDPMouseControlClient = null;
        private UdpClient UDPKeyboardControlClient = null;
        private UdpClient UDPVideoClient = null;

        //Thread declaration
        private Thread ThreadTextUDPListen;
        /// <summary>
        /// Listener threads, one per channel. tdListner is explicitly null and all other thread
        /// fields default to null.
        /// </summary>
        private Thread ThreadDataUDPListener;
        private Thread ThreadResendDataUDPListener;
        private Thread ThreadScreenUDPListener;
        private Thread ThreadAudioUDPListener;

        private Thread ThreadTCPListen;
        private Thread ThreadMessageUDPListen;
        private Thread ThreadMouseControlUDPListener;
        private Thread ThreadKeyboardControlUDPListener;
        private Thread ThreadVideoUDPListener;
        private Thread tdListner = null;

        //Get, Set property for UDPTextListen thread
        private bool _TextUDPListen = false;
        /// <summary>
        /// Backing fields for the listen properties further down. Writing these fields directly
        /// only changes the flag; only the properties trigger the Listen calls.
        /// </summary>
        private bool _DataUDPListen = false;
        private bool _ResendDataUDPListen = false;
        private bool _ScreenUDPListen = false;
        private bool _AudioUDPListen = false;
        //Get, Set property for UDPMouseControlListen thread
        private bool _MouseControlUDPListen = false;
        private bool _KeyboardControlUDPListen = false;
        //Get, Set property for TCPListen thread
        private bool _MessageTCPListen = false;
        private bool _MessageUDPListen = false;
        private bool _VideoUDPListen = false;

        /// <summary>
        /// List&lt;T&gt; is not thread-safe, so if this audio list is filled and drained from
        /// different threads, every access has to hold one shared lock such as obLockAudio.
        /// </summary>
        private List<byte[]> lstAudioData = new List<byte[]>();
        private object obLockAudio = new object();
        private object obLocklog = new object();

        public DispatcherObject obParentWindow;
        public Dispatcher dispatcher;

        /// <summary>
        /// Two separate lock objects, so code holding one never waits on the other.
        /// </summary>
        private object lockRequestMemberMute = new object();
        private object lockRequestMemberUnMute = new object();

        //Chat Setup Bool
        private bool isChatSetUp = false;
        private bool isWaitToUpdateUI = false;
        private bool isRequestRec = false;
        private bool isTextRequestRec = false;

        // SOCKET DECLARATION
        private bool isRouteUDPMessageServerConnected = false;
        /// <summary>
        /// Per-channel connection flags, all false at construction. Because each channel has its
        /// own flag, one channel can be marked connected while the others are not.
        /// </summary>
        private bool isRouteMessageServerConnected = false;
        private bool isRouteTextServerConnected = false;
        private bool isRouteDataServerConnected = false;
        private bool isRouteResendDataServerConnected = false;
        private bool isRouteScreenServerConnected = false;
        private bool isRouteAudioServerConnected = false;
        private bool isRouteMouseControlServerConnected = false;
        private bool isRouteKeyboardControlServerConnected = false;
        private bool isRouteVideoServerConnected = false;

        private bool isStartingPeer = false;
        private bool isStartedRouteSync = false;
        private bool isRequestedForUnMute = false;
        private bool isRequestedForMute = false;

        /// <summary>
        /// A send time and a receive time for each channel. All of them are zero until assigned.
        /// </summary>
        private long tcpMsgSendTime;
        private long tcpMsgRecTime;
        private long udpMsgSendTime;
        private long udpMsgRecTime;
        private long textSendTime;
        private long textRecTime;
        private long dataSendTime;
        private long dataRecTime;
        private long resenddataSendTime;
        private long resenddataRecTime;
        private long audioSendTime;
        private long audioRecTime;
        private long screenSendTime;
        private long screenRecTime;
        private long videoSendTime;
        private long videoRecTime;

        public List<AppActionData> lstAppAction = null;
        public ClsSocketEnable obClsSocketEnable = null;

        private List<PeerSessionMemberData> lstRequestMemberMute = null;
        private List<PeerSessionMemberData> lstRequestMemberUnMute = null;
        #endregion

        #region declare Common public property

        /// <summary>
        /// Null until assigned. An ObservableCollection raises CollectionChanged on add and remove
        /// so WPF bindings refresh, which means it has to be changed on the thread that owns the
        /// bound UI.
        /// </summary>
        public ObservableCollection<PeerSessionMemberData> lstPeerSessionMembers = null;

        /// <summary>
        /// Plain wrapper over _isMeetingSelected with no side effects.
        /// </summary>
        public bool isMeetingSelected { get { return _isMeetingSelected; } set { _isMeetingSelected = value; } }

        /// <summary>
        /// Every assignment, even of the same value, clears isControlSendingPause and then raises
        /// evtScreenControlStart with the new value if a handler is attached.
        /// </summary>
        public bool isControlSending { get { return _isControlSending; } set { _isControlSending = value; isControlSendingPause = false; if (evtScreenControlStart != null) { evtScreenControlStart(this, value); } } }
        /// <summary>
        /// Side effects run on every assignment, even when the value does not change. Assigning
        /// false twice repeats the whole reset and raises the events twice.
        /// </summary>
        public bool isScreenShareSending
        {
            get { return _isScreenShareSending; }
            set
            {
                _isScreenShareSending = value;
                if (_isScreenShareSending)
                {
                    // evtScreenCount is raised only when sharing starts in a full-screen meeting.
                    // With two monitors attached, Screen.AllScreens.Length is 2 and subscribers
                    // receive 2.
                    if (isFullScreenMeeting)
                    {
                        if (evtScreenCount != null)
                        {
                            evtScreenCount(this, System.Windows.Forms.Screen.AllScreens.Length);
                        }
                    }

                    // Runs after the backing field is already true, so
                    // ChangeScreenVideoQualityAuto sees sharing as on.
                    ChangeScreenVideoQualityAuto();
                }
                else
                {
                    // Turning sharing off first ends control receiving, then drops the frame
                    // state.
                    SetControlReceiving(false);
                    // Both screen buffers go back to null and the send count to 0, so the next
                    // share starts from an empty state.
                    oldBytesArr = null;
                    currBytesArr = null;
                    intScreenSendCount = 0;
                    // obControlLogic must be non-null here, otherwise assigning false throws
                    // NullReferenceException. All three control member references are cleared so
                    // none survives the end of the share.
                    obControlLogic.obRequestedCloseControlMember = null;
                    obControlLogic.obRequestedStartControlMember = null;
                    obControlLogic.obMemeberControlSending = null;

                    // Subscribers learn that automatic quality is off only when sending stops;
                    // turning sending on raises no such event here.
                    if (evtScreenVideoQualityAuto != null)
                    {
                        evtScreenVideoQualityAuto(this, false);
                    }
                }

                // Runs for both true and false, after whichever branch above was taken.
                ResetMembersPanelUIOnChangeMemberType();
            }
        }
        /// <summary>
        /// Same pattern as isScreenShareSending, but for video. There is no monitor count event, no
        /// control reset and no member panel reset.
        /// </summary>
        public bool isVideoSending
        {
            get { return _isVideoSending; }
            set
            {
                _isVideoSending = value;
                if (_isVideoSending)
                {
                    ChangeScreenVideoQualityAuto();
                }
                else
                {
                    // Clears only the video buffers and video counter; the screen buffers are
                    // untouched.
                    oldVideoBytesArr = null;
                    currVideoBytesArr = null;
                    intVideoSendCount = 0;

                    // Raised with false on every assignment of false, matching the screen setter.
                    if (evtScreenVideoQualityAuto != null)
                    {
                        evtScreenVideoQualityAuto(this, false);
                    }
                }
            }
        }

        /// <summary>
        /// Session identity and display strings. Most start empty; others default to plain values
        /// such as "Meeting", "yes", "member", "all", "min" and "Everyone". strSessionStatus and
        /// strParentId have no initializer, so they start null rather than empty, and code reading
        /// them has to allow for null.
        /// </summary>
        public string strPeerSessionId = "";
        public string strPeerSessionKey = "";
        public string strPeerSessionNumber = "";
        public string strPeerSessionDownload = "";
        public string strActions = "";
        public string strAppName = "";
        public string strFeature = "";
        public string strMeetingTitle = "Meeting";
        public string strStartDataManager = "yes";       
        public string strAllowToRemoveInActiveMember = "yes";
        public string strMeetingName = "";
        public string strMeetingType = "";
        public string strAfterMakeHostType = "member";
        public string strBasePath = "";
        public string strTypeTagForLeavingStatus = "all";
        public string strTypeTagForJoiningStatus = "all";
        public string strSelfScreenState = "min";
        public string strSelfVideoState = "min";        
        public string strOldMessageParsingType = "Everyone";
        public string strAddmemberAction = "";
        public string strSessionStatus;
        public string strParentId;

        /// <summary>
        /// Backing fields for the four properties above. Writing them directly skips every setter
        /// side effect: no events, no buffer reset and no Listen call.
        /// </summary>
        private bool _isMeetingSelected = false;
        private bool _isControlSending = false;
        private bool _isScreenShareSending = false;
        private bool _isVideoSending = false;

        /// <summary>
        /// Mixed feature and state flags. isMuteMic, isMuteSpeaker and their old-status copies
        /// start true, while the availability flags start false.
        /// </summary>
        public bool isControlSendingPause = false;
        public bool isDurationEnabled = false;
        public bool isHostSpeakerOnly = false;
        public bool isScreenVideoQualityAuto = true;
        public bool needToLoadOldText = false;
        public bool isManuallyStartScreen = false;
        public bool isManuallyStartVideo = false;
        public bool canFileUploadThroughtAPI = true;
        public bool canHaveEndToEndEncryption = false;
        private bool isScreenShareReceiving = false;
        private bool isVideoReceiving = false;
        private bool isControlReceiving = false;
        public bool isMemberDetailsAdded = false;
        public bool isUpdatedDetailsToOthers = false;
        public bool isGotOtherMemberDetails = false;
        public bool isMeetingStartedOnce = false;
        public bool isThisSchduledMeeting = false;
        public bool isStartConnection = false;
        public bool isRestartingProcess = false;
        public bool isBeforeConnectionRestart = false;
        public bool isStartedSession = false;
        public bool needToNotifyHostOnLeavingParticipant = false;
        public bool needToNotifyMemberOnLeavingParticipant = false;
        public bool needToNotifyHostOnJoiningParticipant = false;
        public bool needToNotifyMemberOnJoiningParticipant = false;
        public bool blNotifyJoiningLeavingStatusByTag = false;
        public bool canHostWaitforNextJoin = false;
        public bool isCheckingChangeofNetwork = false;
        public bool isMemebrDropDown = true;
        public bool needToHideMemberNonPrivate = false;
        public bool isALLHasAllMessages = true;
        public bool isItControlMeeting = true;
        public bool isTypeActionAllow = true;
        public bool isAuthotNameDisplay = true;
        public bool needDisplayTypingMemberName = true;
        public bool needShowNotificationOnStartChat = false;
        public bool isFullScreenMeeting = false;
        public bool needDiaplyName;
        public bool needDisplaySchedule;
        public bool needDisplayMeetingId;

        /// <summary>
        /// Counter starting at 0.
        /// </summary>
        private long gotMessageFromRoute = 0;

        public PeerSessionMemberData obOwnDetails = null;
        public PeerSessionMemberData obPrivateCallMember = null;

        public MeetingCollectionType ObCollectionType;
        public DownloadFileLogic obDownloadFileLogic;
        public TextSendingLogic obTextSendingLogic;

        public MemberTypeControl obMemberTypeControl;
        public PingRequiredLogic obPingRequiredLogic;

        public String strPathOtherMembersFolder = "";
        public string membersTimeStamp = "";
        public string strLogFile;
        public string strBaseAPIURL;

        public bool isClosingMeeting = false;
        public bool isAudioAvailable = false;
        public bool isMAudioAndSAudio = false;
        public bool isTextAvailable = false;
        public bool isScreenShareAvailable = false;
        public bool isVideoAvailable = false;
        public bool isControlAvailable = false;
        public bool isVisibleMemberList = false;
        public bool isMuteMic = true;
        public bool isMuteSpeaker = true;
        public bool isOldMicStatus = true;
        public bool isOldSpeakerStatus = true;
        public bool isMicAvailable = false;
        public bool isSpeakerAvailable = false;
        public bool isPrivateCallAvailable = false;
        public bool needScreenEncription = false;
        public bool needVideoEncription = false;
        public bool needControlEncription = false;
        public bool isAllowedControlMeetingbyCohost = false;
        public bool needPlaySoundOnStartChat = false;

        /// <summary>
        /// Reset events are public and null until created. Calling Wait or Set on one before it is
        /// assigned throws NullReferenceException.
        /// </summary>
        public ManualResetEvent obSleepEvent;
        public ManualResetEvent obSleepMakeConnectionEvent;
        public ManualResetEvent obPauseEvent;

        public long lgLastMessageForIdle = 0;
        public long lgIdleNotifyTime = 0;



        /// <summary>
        /// Timeout defaults. The host connection timeout (6000) is one tenth of the non-host one
        /// (60000), and the sync timeout (30000) is half the general connection timeout.
        /// </summary>
        public int intConnectionTimeout = 60000;
        public int intSyncTimeout = 30000;
        public int intPingTimeOut = 60000;
        public int intHostConnectionTimeout = 6000;
        public int intNonHostConnectionTimeout = 60000;
        /// <summary>
        /// Screen and video intervals start at 0 until configured.
        /// </summary>
        public int ScreenInterval = 0;
        public int VideoInterval = 0;

        public int intScreenSharingNumber = 0;

        #endregion

        #region declare Object

        public NewPeerSessionParsing obNewPeerSessionParsing = null;

        private PeerSessionMemberData obScreenReceivingMember = null;
        private PeerSessionMemberData obVideoReceivingMember = null;
        private JiveLoginInterface obJiveLoginInterface = null;

        private long obScreenReceivingTime = 0;
        private long obVideoReceivingTime = 0;

        #endregion

        public bool isDemoApp = false;

        /// <summary>
        /// Previous and current frame buffers for screen and video. The matching sending setter
        /// nulls both when sending is switched off.
        /// </summary>
        public byte[] oldBytesArr = null;
        public byte[] currBytesArr = null;
        public byte[] oldVideoBytesArr = null;
        public byte[] currVideoBytesArr = null;

        /// <summary>
        /// Send counters. The matching sending setter resets each one to 0 when sending stops.
        /// </summary>
        public int intScreenSendCount = 0;
        public int intVideoSendCount = 0;

        public bool canNotifyidleMember = false;
        public bool canNotifyidleCohost = false;
        /// <summary>
        /// Idle thresholds. The removal value defaults to 1200, twice the notify value of 600, so
        /// when both are measured in the same unit the notify threshold is reached first.
        /// </summary>
        public int idleNotifyTime = 600;
        public int idleRemoveTime = 1200;
        public string strCheckIdleMessageType = "out";

        /// <summary>
        /// Screen sync bookkeeping: a member list, a running flag, and separate lock objects for
        /// the flag and for the list.
        /// </summary>
        private List<PeerSessionMemberData> lstSyncScreenMember = new List<PeerSessionMemberData>();

        private bool isAckSyncScreenPortRunning = false;

        private object obAckSyncScreenPort = new object();
        private object obLstSyncScreenPort = new object();

        private List<PeerSessionMemberData> lstSyncVideoMember = new List<PeerSessionMemberData>();

        private bool isAckSyncVideoPortRunning = false;

        private object obAckSyncVideoPort = new object();
        private object obLstSyncVideoPort = new object();

        private JiveLibCommonFunction obCommonFun = null;
        public ControlLogic obControlLogic = null;
        public ScreenShot obScreenShot = null;
        public VideoCapture obVideoCapture = null;

        public List<string> lstAppDataAck;


        private List<Thread> lstAllThread;
        private List<Thread> lstThreadCloseAtlast;

        /// <summary>
        /// One lock object per channel and task. Because they are separate objects, holding the
        /// lock for one channel never blocks code that locks another.
        /// </summary>
        private object obSendUDPMessage = new object();
        private object obSendMessage = new object();
        private object obSendText = new object();
        private object obSendData = new object();
        private object obSendResendData = new object();
        private object obSendScreen = new object();
        private object obSendVideo = new object();
        private object obSendAudio = new object();
        private object obSendMouseControl = new object();
        private object obSendKeyboardControl = new object();
        private object obAfterSyncRouter = new object();
        private object obRestart = new object();
        private object obPlayAudio = new object();

        /// <summary>
        /// Separate locks for screen, video and control receive state. The receiving member and the
        /// receive time each have their own lock, so updating one does not wait on the other.
        /// </summary>
        private object obScreenReceiving = new object();
        private object obScreenByteReceiveMember = new object();
        private object obScreenByteReceiveTime = new object();
        private object obVideoReceiving = new object();
        private object obVideoByteReceiveMember = new object();
        private object obVideoByteReceiveTime = new object();
        private object obControlReceiving = new object();

        public bool isNewConnectionManager = false;
        private string strConnectionManagerIP = "203.0.113.6";

        #region declare common public variable

        internal IAddData obIAddData;

        #endregion

        #region Main Code

        /// <summary>
        /// Only the meeting number is set in the body. Field initializers have already run by then,
        /// so the three pre-created clients exist and meetingDurationValueinSec holds the time of
        /// day at construction.
        /// </summary>
        public JiveLogic(string strMeetingNumber)
        {
            strPeerSessionNumber = strMeetingNumber;
        }

        public PeerSessionMemberData obAllMember = null;

        /// <summary>
        /// Screen and video receive queues. Each List has its own lock object and a running flag.
        /// </summary>
        private List<ScreenRecQData> lstScreenRecQData = new List<ScreenRecQData>();
        private object obScreenRecQLock = new object();
        private bool isScreenRecQRunning = false;

        private List<VideoRecQData> lstVideoRecQData = new List<VideoRecQData>();
        private object obVideoRecQLock = new object();
        private bool isVideoRecQRunning = false;

        private List<string> lstLog = new List<string>();

        private Thread tdLog = null;

        private bool isWrong = false;

        #endregion

        #region Public Function

        private object obUpdateOwnDetailsToOthers = new object();

        #endregion

        #region Private Calls

        public PeerSessionMemberData obStratingPrivateCall = null;
        public PeerSessionMemberData obAcceptDeclinePrivateCall = null;
        public PeerSessionMemberData obEndPrivateCall = null;

        #endregion

        /// <summary>
        /// Null until created. A DispatcherTimer raises Tick on the dispatcher thread that created
        /// it.
        /// </summary>
        DispatcherTimer meetingDuration = null;
        /// <summary>
        /// Starts as the local time of day when the object is created, not zero. For example,
        /// constructing at 14:30:00 gives a TimeSpan of 14 hours 30 minutes.
        /// </summary>
        public TimeSpan meetingDurationValueinSec = DateTime.Now.TimeOfDay;

        /// <summary>
        /// Both E2E encryption strings start empty.
        /// </summary>
        private string strSetE2EEncryption = "";
        private string strStatusE2EEncryption = "";

        /// <summary>
        /// Setting true stores the flag first and then calls ListenMessageUDP synchronously on the
        /// caller's thread. Setting false only stores the flag. Assigning true again while already
        /// true calls ListenMessageUDP again.
        /// </summary>
        public bool MessageUDPListen
        {
            get
            {
                return _MessageUDPListen;
            }

            set
            {
                _MessageUDPListen = value;

                if (value)
                {
                    ListenMessageUDP();
                }
            }
        }
         

        /// <summary>
        /// Text channel, same pattern: true stores the flag and calls ListenTextUDP, false only
        /// stores the flag.
        /// </summary>
        public bool TextUDPListen
        {
            get
            {
                return _TextUDPListen;
            }

            set
            {
                _TextUDPListen = value;

                if (value)
                {
                    ListenTextUDP();
                }
            }
        }

        /// <summary>
        /// Data channel: true calls ListenDataUDP after storing the flag; false only stores it.
        /// </summary>
        public bool DataUDPListen
        {
            get
            {
                return _DataUDPListen;
            }

            set
            {
                _DataUDPListen = value;

                if (value)
                {
                    ListenDataUDP();
                }
            }
        }

        /// <summary>
        /// Resend-data channel: true calls ListenResendDataUDP after storing the flag; false only
        /// stores it.
        /// </summary>
        public bool ResendDataUDPListen
        {
            get
            {
                return _ResendDataUDPListen;
            }

            set
            {
                _ResendDataUDPListen = value;

                if (value)
                {
                    ListenResendDataUDP();
                }
            }
        }

        /// <summary>
        /// Screen channel: true calls ListenScreenUDP after storing the flag; false only stores it.
        /// </summary>
        public bool ScreenUDPListen
        {
            get
            {
                return _ScreenUDPListen;
            }

            set
            {
                _ScreenUDPListen = value;

                if (value)
                {
                    ListenScreenUDP();
                }
            }
        }

        /// <summary>
        /// Audio channel: true calls ListenAudioUDP after storing the flag; false only stores it.
        /// </summary>
        public bool AudioUDPListen
        {
            get
            {
                return _AudioUDPListen;
            }

            set
            {
                _AudioUDPListen = value;

                if (value)
                {
                    ListenAudioUDP();
                }
            }
        }

        /// <summary>
        /// Mouse control channel: true calls ListenMouseControlUDP after storing the flag; false
        /// only stores it.
        /// </summary>
        public bool MouseControlUDPListen
        {
            get
            {
                return _MouseControlUDPListen;
            }

            set
            {
                _MouseControlUDPListen = value;

                if (value)
                {
                    ListenMouseControlUDP();
                }
            }
        }

        /// <summary>
        /// Keyboard control channel: true calls ListenKeyboardControlUDP after storing the flag;
        /// false only stores it.
        /// </summary>
        public bool KeyboardControlUDPListen
        {
            get
            {
                return _KeyboardControlUDPListen;
            }

            set
            {
                _KeyboardControlUDPListen = value;

                if (value)
                {
                    ListenKeyboardControlUDP();
                }
            }
        }

        /// <summary>
        /// Video channel: true calls ListenVideoUDP after storing the flag; false only stores it.
        /// </summary>
        public bool VideoUDPListen
        {
            get
            {
                return _VideoUDPListen;
            }

            set
            {
                _VideoUDPListen = value;

                if (value)
                {
                    ListenVideoUDP();
                }
            }
        }

        /// <summary>
        /// Unlike the UDP listen properties, this setter only stores the flag and calls no Listen
        /// method.
        /// </summary>
        public bool MessageTCPListen
        {
            get
            {
                return _MessageTCPListen;
            }

            set
            {
                _MessageTCPListen = value;
            }
        }


        /// <summary>
        /// Starts as an empty string until assigned.
        /// </summary>
        public string strAppCloseTime = "";
    }
}
