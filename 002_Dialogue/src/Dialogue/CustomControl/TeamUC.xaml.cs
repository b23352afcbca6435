using Dialogue.CustomControl.Assets;
using Dialogue.CustomControl.Team.Logic;
using Dialogue.DialogueMeeting.Logic;
using Dialogue.Library;
using DialogueLibrary.Logic;
using DialogueUILib;
using JiveLib;
using JiveLib.Jive.CommunicationProtocol.DataStructure;
using NotificationClientLib;
using NotificationClientLib.NotificationClient.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TelleTra;
using LanreRen;
using LanreRen.Assets;
using System.Configuration;
using ToastMessage = JiveLib.Assets.ToastMessage;
using CytazaToastMessage = JiveLib.Assets.ToastMessage;

namespace Dialogue.CustomControl
{
    /// <summary>
    /// Interaction logic for TeamUC.xaml
    /// </summary>
    public partial class TeamUC : UserControl, IJiveLib, JiveLogic.JiveLoginInterface
    {
        #region Events

        public event EventHandler evtUpdateStatus;

        public event EventHandler evtShowProgress;

        public event EventHandler evtClose;

        public event EventHandler evtAskAvailablity;

        public event EventHandler evtUpdateMeetingCount;

        public event EventHandler<bool> evtMicMute;

        public event EventHandler<bool> evtStartMeeting;

        public event EventHandler<bool> evtFullDisplayPopup;

        public event System.EventHandler<bool> evtFullScreen;

        public event System.EventHandler<JiveMessageDetails> evtUPdateNotification;

        public event System.EventHandler<SendMemberData> evtGotDevices;

        public event System.EventHandler<string> evtUpdateAvailablityStatus;

        public event EventHandler<string> evtMeetingStartedOnce;

        public event EventHandler<string> evtSendDialogueMessageCall;

        public event System.EventHandler<communitymemberstatus> evtUpdateMembersStatus;

        public event System.EventHandler<pushnotification> evtGotPushNotification;

        public event System.EventHandler<NotificationClientLib.NotificationClient.Data.sticker> evtGotPingStickerData;
        #endregion

        #region Public Veriables

        public JiveUC obJiveUC = null;

        public DialogueNotificationClientLogic obDialogueNotificationClientLogic = null;
        #endregion

        #region Private Veriables
        private List<DialogueVisualPanel.DialogueVisualPanelData> lstMemberForCallingRequest = null;
        private ITeamUC obITeamUC;
        private Window obParentWindows = null;

        private string strMeetingHostId;
        private string strMeetingCommunity;
        private string strMeetingId;

        private ScheduleLogic obScheduleLogic = null;

        private List<notifydata> lstMeetingRequest = null;
        private List<CallNotification> lstCallNotification = null;

        private bool isHost = false;

        public bool isCallDiaplay = false;

        public int intNotificationCount = 0;

        private SetupSpeedTest obSetupSpeedTest = null;
        private readonly ManualResetEvent obSleepEvent = new ManualResetEvent(false);

        private int intConnectionPort = 50;

        private string ConnectionIP = "203.0.113.10";

        #endregion

        #region Constructor
        public TeamUC(Window obParentWindows, ITeamUC obITeamUC)
        {
            InitializeComponent();

            this.obITeamUC = obITeamUC;

            this.obScheduleLogic = new ScheduleLogic();

            this.lstCallNotification = new List<CallNotification>();

            this.lstMeetingRequest = new List<notifydata>();

            this.obParentWindows = obParentWindows;

            lstMemberForCallingRequest = new List<DialogueVisualPanel.DialogueVisualPanelData>();

            obJiveUC = new JiveUC("Dialogue", CytazaStaticData.strBasePath, DialogueCommonStaticData.strJiveBaseAPIURL, CytazaStaticData.intTimeOut, "text,file,screen,audio,maudio,saudio,paudio,multimeet,grid,multimember,speaker,close,edit,info,typeaction,control", false, true, false, MeetingCollectionType.Default, 10, this);
            obJiveUC.evtClose += ObJiveUC_evtClose;
            obJiveUC.evtUpdateNotification += ObJiveUC_evtUpdateNotification;
            obJiveUC.evtCompleteMeeting += ObJiveUC_evtCompleteMeeting;
            obJiveUC.evtSelectedChat += ObJiveUC_evtSelectedChat;
            obJiveUC.evtRemovedSelectedChat += ObJiveUC_evtRemovedSelectedChat;
            obJiveUC.evtCloseAppMeeting += ObJiveUC_evtCloseAppMeeting;
            obJiveUC.evtStartChat += ObJiveUC_evtStartChat;
            obJiveUC.evtGetAppData += ObJiveUC_evtGetAppData;
            obJiveUC.OnUpadteDuration += ObJiveUC_OnUpadteDuration;
            obJiveUC.evtUpdateAvailablity += ObJiveUC_evtUpdateAvailablity;
            obJiveUC.OnServerResponse += ObJiveUC_OnServerResponse;
            obJiveUC.evtDisplayPopup += ObJiveUC_evtDisplayPopup;
            obJiveUC.evtHidePopUp += ObJiveUC_evtHidePopUp;
            obJiveUC.evtMicMute += ObJiveUC_evtMicMute;
            obJiveUC.OnMeetingStartedOnce += ObJiveUC_OnMeetingStartedOnce;
            obJiveUC.evtStartScreenMeeting += ScreenSendingLogic_evtStartMeeting;
            obJiveUC.evtFullDisplayPopup += ObJiveUC_evtFullDisplayPopup;
            obJiveUC.onWrongMeetingid += ObJiveUC_onWrongMeetingid;
            obJiveUC.evtRemovedMeeting += ObJiveUC_evtRemovedMeeting;
            obJiveUC.evtFullScreen += ObJiveUC_evtFullScreen;

            obJiveUC.evtDeclineCall += ObJiveUC_evtDeclineCall;

            obJiveUC.evtInvitationFailed += ObJiveUC_evtInvitationFailed;
            BaseGrid.Children.Add(obJiveUC);

            obDialogueNotificationClientLogic = new DialogueNotificationClientLogic(TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId, "dialoguemember");
            obDialogueNotificationClientLogic.evtGotMeetingInvitation += ObDialogueNotificationClientLogic_evtGotMeetingInvitation;
            obDialogueNotificationClientLogic.evtMeetingInvitationFailed += ObDialogueNotificationClientLogic_evtMeetingInvitationFailed;
            obDialogueNotificationClientLogic.evtRequestedMember += ObDialogueNotificationClientLogic_evtRequestedMember;
            obDialogueNotificationClientLogic.evtAskAvailablity += ObDialogueNotificationClientLogic_evtAskAvailablity;
            obDialogueNotificationClientLogic.evtUpdateAvailablityStatus += ObDialogueNotificationClientLogic_evtUpdateAvailablityStatus;
            obDialogueNotificationClientLogic.evtUpdateMembersStatus += ObDialogueNotificationClientLogic_evtUpdateMembersStatus;
            obDialogueNotificationClientLogic.evtGotPushNotification += ObDialogueNotificationClientLogic_evtGotPushNotification;

            obDialogueNotificationClientLogic.evtSavedSchduleMeeting += ObDialogueNotificationClientLogic_evtSavedSchduleMeeting;
            obDialogueNotificationClientLogic.evtDeleteScheduledMeeting += ObDialogueNotificationClientLogic_evtDeleteScheduledMeeting;
            obDialogueNotificationClientLogic.evtStatusRequestJoinSchduleMeeting += ObDialogueNotificationClientLogic_evtStatusRequestJoinSchduleMeeting;
            obDialogueNotificationClientLogic.evtStartSchduleMeeting += ObDialogueNotificationClientLogic_evtStartSchduleMeeting;
            obDialogueNotificationClientLogic.evtResponseJoinScheduledMeeting += ObDialogueNotificationClientLogic_evtResponseJoinScheduledMeeting;

            obDialogueNotificationClientLogic.evtGotPingStickerData += ObDialogueNotificationClientLogic_evtGotPingStickerData;

            obDialogueNotificationClientLogic.SetIsUDPListenRunning(true);

            obSetupSpeedTest = new SetupSpeedTest();
            obSetupSpeedTest.evtSpeedUpdate += ObSetupSpeedTest_evtSpeedUpdate;
        }

        private void ObDialogueNotificationClientLogic_evtGotPingStickerData(object sender, sticker e)
        {
            try
            {
                if (evtGotPingStickerData != null)
                {
                    evtGotPingStickerData(sender, e);
                }
            }
            catch(Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtInvitationFailed(object sender, EventArgs e)
        {
            try
            {
                string strMeetingId = sender.ToString();

                notifydata obData = lstMeetingRequest.Find(k => k.meetingid == strMeetingId);
                if (obData != null)
                {
                    if (!obData.otherdata.ContainsKey("callee"))
                        obData.otherdata.Add("callee", obData.memberid);
                    else
                        obData.otherdata["callee"] = obData.memberid;

                    if (evtUpdateStatus != null)
                        evtUpdateStatus("Failed to connect call with " + obData.otherdata["calleename"] + ".", null);

                    this.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            if (evtSendDialogueMessageCall != null)
                                evtSendDialogueMessageCall(obData.otherdata, "<i><b>" + " I failed to connect call with you. " + "</b></i>");
                        }
                        catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                    });
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtDeclineCall(object sender, EventArgs e)
        {
            try
            {
                string strMeetingId = sender.ToString();

                notifydata obData = lstMeetingRequest.Find(k => k.meetingid == strMeetingId);
                if (obData != null)
                {
                    SendDeclineMeetingRequest(obData, "closed", true);
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtFullScreen(object sender, EventArgs e)
        {
            try
            {
                bool isFullScreen = (bool)sender;
                if(isFullScreen)
                {
                    MenuGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    MenuGrid.Visibility = Visibility.Collapsed;
                }
                evtFullScreen?.Invoke(sender, isFullScreen);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtRemovedMeeting(object sender, EventArgs e)
        {
            try
            {
                if (evtUpdateMeetingCount != null)
                    evtUpdateMeetingCount(null, null);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_onWrongMeetingid(object sender, string e)
        {
            try
            {
                JiveLogic obLogic = sender as JiveLogic;
                var strPin = obLogic.obNewPeerSessionParsing.number;
                strPin = obLogic.strPeerSessionNumber;
                var strMeetingName = obLogic.obOwnDetails.member;

                ScheduleMeetingData obdata = obScheduleLogic.GetScheduleMeeting(strPin);
                if (obdata != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            obJiveUC.CloseMeeting(obJiveUC.GetMeeting(strPin));
                            ScheduleMeetingListUC_evtStart(null, obdata);
                        }
                        catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                    });
                }
                else
                {
                    obDialogueNotificationClientLogic.scheduleMeetingLogic.AddNewRequestJoinScheduleMeeting(strPin, "join", TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId, obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId);
                }

            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtResponseJoinScheduledMeeting(object sender, notifydata e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        JiveMeetingUC obJiveMeeting = obJiveUC.GetMeeting(e.data);
                        if (obJiveMeeting != null)
                        {
                            obJiveUC.CloseMeeting(obJiveMeeting);

                            Thread obThread = new Thread(sender1 =>
                            {
                                try
                                {
                                    notifydata obData = sender1 as notifydata;
                                    if (obData.message == "started" || obData.message == "startedwithoutdelete")
                                    {
                                        string Password = "";
                                        if (obData.otherdata != null && obData.otherdata.ContainsKey("password"))
                                        {
                                            Password = obData.otherdata["password"];
                                        }
                                        string strTimeZone = JiveLib.JiveLibCommonFunction.GetInstance().GetTimeZone();
                                        JiveLib.WebServiceAPI obWSA = new JiveLib.WebServiceAPI();
                                        string strResult = obWSA.GetPost(DialogueCommonStaticData.strJiveBaseAPIURL, "newmeetingmember", "", DialogueCommonStaticData.intTimeOut, "ref", obData.data, "password", Password, "name", "", "description", "", "type", "member");
                                        this.Dispatcher.Invoke(() =>
                                        {
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(strResult))
                                                {
                                                    NewPeerSessionParsing obPsess = obWSA.GetServiceResponse(strResult, typeof(NewPeerSessionParsing)) as NewPeerSessionParsing;
                                                    if (obPsess != null)
                                                    {
                                                        if (obPsess.status == 1)
                                                        {
                                                            var strDisplayName = obPsess.meetingname != null ? obPsess.meetingname : "";
                                                            HostMemberJoinJive(TelleTra.CytazaStaticData.obSessionStatus.strUserName, strDisplayName, Password, "", "", "", "", "", "member", "", "", obData.data, "", 60000, obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, 1800000, TelleTra.CytazaStaticData.strDisplayAppName, obPsess, "none", "", TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId, true, false, "all", true, false, "all", false, false, false, true, true, false, "joinschduledmeeting");
                                                            CloseMeetingPopUP();
                                                        }
                                                        else
                                                        {
                                                            ToastMessage.ShowMessage("Error in join meeting. Meeting id or Password is wrong.");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ToastMessage.ShowMessage("Error in join meeting.");
                                                    }
                                                }
                                                else
                                                {
                                                    ToastMessage.ShowMessage("Slow Internet, Please try again.");
                                                }
                                            }
                                            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                                        });
                                    }
                                }
                                catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                            });
                            obThread.IsBackground = true;
                            obThread.Start(e);
                        }
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                });
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtStartSchduleMeeting(object sender, ScheduleMeetingData e)
        {
            try
            {
                this.Dispatcher.Invoke(() => ScheduleMeetingListUC_evtStart(null, e));
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtStatusRequestJoinSchduleMeeting(object sender, notifydata e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        string datastatus = sender.ToString();
                        if (datastatus == "success")
                        {
                            obJiveUC.ShowWaitingPage(e.data, "");
                        }
                        else
                        {
                            ToastMessage.ShowMessage("Meeting is not valid, please verify details.");
                            obJiveUC.CloseMeeting(obJiveUC.GetMeeting(e.data));
                        }
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                });
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtDeleteScheduledMeeting(object sender, string e)
        {
            try
            {
                obScheduleLogic.RemoveScheduleMeeting(e);
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        if (obScheduleLogic.lstScheduleMeeting != null && obScheduleLogic.lstScheduleMeeting.Count > 0)
                        {
                            if (MeetingPopupContainerGrid.Children.Count == 1 && MeetingPopupContainerGrid.Children[0] is ScheduleMeetingListUC)
                            {
                                (MeetingPopupContainerGrid.Children[0] as ScheduleMeetingListUC).RefreshMeetingsList(obScheduleLogic.lstScheduleMeeting);
                            }
                        }
                        else
                        {
                            CloseMeetingPopUP();
                        }
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                });
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtSavedSchduleMeeting(object sender, ScheduleMeetingData e)
        {
            try
            {
                obScheduleLogic.AddScheduleMeeting(e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtFullDisplayPopup(object sender, bool e)
        {
            try
            {
                if (evtFullDisplayPopup != null)
                    evtFullDisplayPopup(sender, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtGotPushNotification(object sender, pushnotification e)
        {
            try
            {
                if (evtGotPushNotification != null)
                    evtGotPushNotification(sender, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtUpdateMembersStatus(object sender, communitymemberstatus e)
        {
            try
            {
                if (evtUpdateMembersStatus != null)
                    evtUpdateMembersStatus(sender, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtUpdateAvailablityStatus(object sender, string e)
        {
            try
            {
                if (evtUpdateAvailablityStatus != null)
                    evtUpdateAvailablityStatus(sender, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtAskAvailablity(object sender, EventArgs e)
        {
            try
            {
                if (evtAskAvailablity != null)
                    evtAskAvailablity(sender, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtRequestedMember(object sender, SendMemberData e)
        {
            try
            {
                var memberid = sender.ToString();

                if (lstMemberForCallingRequest.Count > 0)
                {
                    var obMember = lstMemberForCallingRequest.Find(k => k.strId == memberid);
                    if (obMember != null)
                    {
                        obSleepEvent.Set();
                        lstMemberForCallingRequest.Remove(obMember);

                        if (e != null && e.devices != null && e.devices.Count > 0)
                        {
                            if (evtGotDevices != null)
                                evtGotDevices(obMember, e);
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    if (evtUpdateStatus != null)
                                        evtUpdateStatus(obMember.strName + " is not online, Please try to call later.", null);

                                    if (evtGotDevices != null)
                                        evtGotDevices(obMember, null);

                                    Dictionary<string, string> otherdata = new Dictionary<string, string>();
                                    otherdata.Add("callee", obMember.strId);
                                    otherdata.Add("calleename", obMember.strName);
                                    otherdata.Add("community", obMember.strCommunityId);
                                    if (evtSendDialogueMessageCall != null)
                                        evtSendDialogueMessageCall(otherdata, "<i><b>" + " I tried to call you but you were not online. " + "</b></i>");
                                }
                                catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                            });
                        }
                    }
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_OnMeetingStartedOnce(object sender, string e)
        {
            try
            {
                if (evtMeetingStartedOnce != null)
                    evtMeetingStartedOnce(sender, e);
                JiveLogic obJIveLogic = sender as JiveLogic;
                if (obJIveLogic.isThisSchduledMeeting)
                    obDialogueNotificationClientLogic.scheduleMeetingLogic.AddNewRemoveScheduleMeeting(obJIveLogic.strPeerSessionId, "started", TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtMicMute(object sender, bool e)
        {
            try
            {
                if (evtMicMute != null)
                    evtMicMute(sender, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ScreenSendingLogic_evtStartMeeting(object sender, bool e)
        {
            try
            {
                if (evtStartMeeting != null)
                    evtStartMeeting(sender, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtMeetingInvitationFailed(object sender, notifydata e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        if (!e.otherdata.ContainsKey("callee") || e.otherdata["callee"] != TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId)
                        {
                            if (obJiveUC != null)
                            {
                                var jmu = obJiveUC.GetMeeting(e.meetingid);
                                if (jmu != null)
                                {
                                    jmu.OnCloseMeeting();
                                }

                                if (!e.otherdata.ContainsKey("meetingstatus") || e.otherdata["meetingstatus"] == "decline")
                                    evtUpdateStatus?.Invoke(e.otherdata["calleename"] + " declined your call.", null);
                                else if (e.otherdata.ContainsKey("meetingstatus") && e.otherdata["meetingstatus"] == "missed")
                                {
                                    string strMissCallMsg = e.otherdata["calleename"] + " missed your call.";
                                    evtUpdateStatus?.Invoke(strMissCallMsg, null);
                                    evtSendDialogueMessageCall?.Invoke(e.otherdata, "<i><b>" + " You missed my call. " + "</b></i>");
                                }
                                else if (!e.otherdata.ContainsKey("meetingstatus") || e.otherdata["meetingstatus"] == "busy")
                                    evtUpdateStatus?.Invoke(e.otherdata["calleename"] + " is busy.", null);
                            }
                        }
                        else
                        {
                            CallNotification obCallNotification = lstCallNotification.Find(k => k.obEventData.meetingid == e.meetingid);
                            if (obCallNotification != null)
                            {
                                obCallNotification.Close();
                                evtUpdateStatus?.Invoke(e.otherdata["callername"] + "has stopped calling request.", null);
                            }
                        }
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                });
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObDialogueNotificationClientLogic_evtGotMeetingInvitation(object sender, notifydata e)
        {
            try
            {
                HandleMeetingRequest(e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtDisplayPopup(object sender, bool e)
        {
            try
            {
                ShowPopup(sender as UIElement);
                if (e)
                {
                    CloseImg.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtHidePopUp(object sender, bool e)
        {
            try
            {
                CloseImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ResetPopUpUI();
                FilePopupGrid.Visibility = Visibility.Collapsed;
                PopupContainerGrid.Children.Clear();
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ShowPopup(UIElement obElement)
        {
            try
            {
                CloseImg.Visibility = Visibility.Visible;
                ResetPopUpUI();
                PopupContainerGrid.Children.Clear();
                PopupContainerGrid.Children.Add(obElement);
                FilePopupGrid.Visibility = Visibility.Visible;
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ResetPopUpUI()
        {
            try
            {
                if (PopupContainerGrid.Children.Count > 0)
                {
                    if (PopupContainerGrid.Children[0] is GifFullScreen2)
                    {
                        var child = PopupContainerGrid.Children[0] as GifFullScreen2;
                        child.NullGif();
                    }
                    else if (PopupContainerGrid.Children[0] is Image)
                    {
                        Image img = PopupContainerGrid.Children[0] as Image;
                        if (img.Tag != null && img.Tag is JiveMeetingUC)
                        {
                            PopupContainerGrid.Children.Clear();
                            JiveMeetingUC obMeeting = img.Tag as JiveMeetingUC;
                            obMeeting.AddBackSCreen(img);
                        }
                    }
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_OnServerResponse(object sender, string e)
        {
            try
            {
                if (sender != null && (sender is JiveLogic))
                {
                    JiveLogic obJIveLogic = sender as JiveLogic;
                    notifydata obData = lstMeetingRequest.Find(k => k.meetingid == obJIveLogic.strPeerSessionId);
                    if (obData != null)
                    {
                        obDialogueNotificationClientLogic.SendMeetingInvitation(obData);
                    }
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtUpdateAvailablity(object sender, JiveLib.PeerSessionMemberData e)
        {
            try
            {
                JiveLogic obJiveLogic = sender as JiveLogic;
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_OnUpadteDuration(object sender, string e)
        {
            try
            {
                if (sender != null && sender is JiveLogic)
                {
                    JiveLogic obJiveLogic = sender as JiveLogic;
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtGetAppData(object sender, appdata e)
        {
            try { }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtStartChat(object sender, EventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    JiveMeetingUC obJiveMeetingUC = sender as JiveMeetingUC;

                    JiveLogic obJivLogic = obJiveMeetingUC.obJiveLogic;
                    notifydata nd = lstMeetingRequest.Find(k => k.meetingid == obJiveMeetingUC.obJiveLogic.strPeerSessionId);
                    if (nd != null)
                    {
                        lstMeetingRequest.Remove(nd);
                    }
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtCloseAppMeeting(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is JiveMeetingUC)
                {
                    JiveMeetingUC obMeeting = sender as JiveMeetingUC;

                    notifydata nd = lstMeetingRequest.Find(k => k.meetingid == obMeeting.obJiveLogic.strPeerSessionId);
                    if (nd != null)
                    {
                        lstMeetingRequest.Remove(nd);
                    }

                    if (obJiveUC.obAudioEnabledChatView == null)
                    {
                        if (evtMicMute != null)
                            evtMicMute(obJiveUC.obAudioEnabledChatView, true);
                    }
                    else
                    {
                        if (obJiveUC.obAudioEnabledChatView.obJiveLogic.strPeerSessionId == obMeeting.obJiveLogic.strPeerSessionId)
                        {
                            if (evtMicMute != null)
                                evtMicMute(null, true);
                        }
                    }
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtRemovedSelectedChat(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtSelectedChat(object sender, string e)
        {
            try
            {
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtCompleteMeeting(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is JiveLogic)
                {
                    try
                    {
                        JiveLogic obLogic = sender as JiveLogic;

                        Dialogue.Library.WebServiceAPI obWSA = new Dialogue.Library.WebServiceAPI();
                        if (CytazaStaticData.obSessionStatus != null)
                        {
                            string strMissCallResult = obWSA.GetPost(CytazaStaticData.strBaseAPIURL, "completemeeting", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obLogic.strParentId, "person", obLogic.obOwnDetails.id, "meeting", obLogic.strPeerSessionId);
                            strMeetingId = "";
                            strMeetingCommunity = "";
                            strMeetingHostId = "";
                            isHost = false;
                        }
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtUpdateNotification(object sender, JiveMessageDetails e)
        {
            try
            {
                if (sender != null && sender is JiveMeetingUC)
                {
                    JiveMeetingUC obMeeting = sender as JiveMeetingUC;

                }

                if (DialogueCommonStaticData.strCurrentPage != "Team")
                {
                    intNotificationCount++;
                    if (evtUPdateNotification != null)
                        evtUPdateNotification(intNotificationCount, e);
                }

                if (obParentWindows != null && (obParentWindows.WindowState == WindowState.Minimized || obParentWindows.IsActive == false))
                {
                    if (CytazaStaticData.obSettingDetails.isNotificationEnabled == 2)
                    {
                        CytazaToastMessage.ShowMessage("Team has notification.", "Dialogue Team");
                    }
                }

            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveUC_evtClose(object sender, EventArgs e)
        {
            try
            {
                MessageTb.Visibility = Visibility.Visible;
                if (isHost == false)
                {
                    strMeetingId = "";
                    strMeetingCommunity = "";
                    strMeetingHostId = "";
                    isHost = false;
                }
                intNotificationCount = 0;
                if (evtUPdateNotification != null)
                    evtUPdateNotification(intNotificationCount, null);
                if (evtClose != null)
                    evtClose(sender, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        #endregion

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                double intWidth = MainGrid.ActualWidth / 2 -75;

                if (MainGrid.ActualWidth < 500)
                {
                    MenuStack.Visibility = Visibility.Collapsed;
                    TestAudioBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MenuStack.Visibility = Visibility.Visible;
                    TestAudioBtn.Visibility = Visibility.Visible;
                    intWidth = intWidth < 500 ? 500 : intWidth;
                }

                MessageTb.Margin = new Thickness(intWidth, MessageTb.Margin.Top, MessageTb.Margin.Right, MessageTb.Margin.Bottom);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        #region Functions
        private void HandleMeetingRequest(notifydata obData1)
        {
            try
            {
                Thread obThread = new Thread(obj =>
                {
                    try
                    {
                        notifydata obData = obj as notifydata;

                        this.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                if (lstCallNotification.Find(k => k.obEventData.meetingid == obData.meetingid) == null)
                                {
                                    if (lstMeetingRequest.Find(k => k.memberid == obData.sendermemberid) == null)
                                    {
                                        if (obJiveUC == null || obJiveUC.GetMeeting(obData.meetingid) == null)
                                        {
                                            string strProfileImage = DialogueCommonStaticData.strImagePath + "default.png";
                                            if (obITeamUC != null)
                                                strProfileImage = obITeamUC.GetMemberProfileImage(obData.sendermemberid);
                                            CallNotification obCallNotification = new CallNotification(obData, strProfileImage);
                                            obCallNotification.evtDeclineCall += ObCallNotification_evtDeclineCall;
                                            obCallNotification.evtAcceptCall += ObCallNotification_evtAcceptCall;
                                            obCallNotification.evtMissedCall += ObCallNotification_evtMissedCall;
                                            obCallNotification.evtClose += ObCallNotification_evtClose;
                                            lstCallNotification.Add(obCallNotification);
                                            obCallNotification.Show();
                                        }
                                    }
                                }
                            }
                            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                        });
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                });
                obThread.IsBackground = true;
                obThread.Start(obData1);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObCallNotification_evtMissedCall(object sender, notifydata e)
        {
            try
            {
                SendDeclineMeetingRequest(e, "missed", false);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObCallNotification_evtClose(object sender, EventArgs e)
        {
            try
            {
                lstCallNotification.Remove(sender as CallNotification);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObCallNotification_evtAcceptCall(object sender, notifydata e)
        {
            try
            {
                JoinChat(e, sender != null && sender is string ? sender.ToString() : "", "JoinCall");
                if (e.otherdata.ContainsKey("callername"))
                    evtUpdateStatus?.Invoke("Accepted call of " + e.otherdata["callername"], null);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void SendDeclineMeetingRequest(notifydata e, string strStatus, bool isCloseByHost)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(true, null);
                Thread obThread = new Thread(() =>
                {
                    try
                    {
                        try
                        {

                            e.action = "declinemeetingrequest";
                            if (isCloseByHost == false)
                            {
                                e.memberid = e.sendermemberid;
                                e.deviceid = e.senderdeviceid;
                                e.sendermemberid = CytazaStaticData.obSessionStatus.strMemberAPIId;

                                if (!e.otherdata.ContainsKey("calleename"))
                                    e.otherdata.Add("calleename", CytazaStaticData.obSessionStatus.strUserName);
                                else
                                    e.otherdata["calleename"] = CytazaStaticData.obSessionStatus.strUserName;

                                if (!e.otherdata.ContainsKey("callee"))
                                    e.otherdata.Add("callee", CytazaStaticData.obSessionStatus.strMemberAPIId);
                                else
                                    e.otherdata["callee"] = CytazaStaticData.obSessionStatus.strMemberAPIId;
                            }
                            else
                            {
                                if (!e.otherdata.ContainsKey("callee"))
                                    e.otherdata.Add("callee", e.memberid);
                                else
                                    e.otherdata["callee"] = e.memberid;
                            }
                            if (!e.otherdata.ContainsKey("meetingstatus"))
                                e.otherdata.Add("meetingstatus", strStatus);
                            else
                                e.otherdata["meetingstatus"] = strStatus;
                            obDialogueNotificationClientLogic.SendDataInThread(e);
                            if (e.otherdata.ContainsKey("callername"))
                            {
                                if (strStatus == "decline")
                                    evtUpdateStatus?.Invoke("Declined call of " + e.otherdata["callername"], null);
                                else if (strStatus == "missed")
                                    evtUpdateStatus?.Invoke("Missed call of " + e.otherdata["callername"], null);
                            }
                        }
                        catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                    }
                    finally
                    {
                        if (evtShowProgress != null)
                            evtShowProgress(false, null);
                    }
                });
                obThread.IsBackground = true;
                obThread.Start();
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObCallNotification_evtDeclineCall(object sender, notifydata e)
        {
            try
            {
                SendDeclineMeetingRequest(e, "decline", false);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        public void RequestToCall(DialogueVisualPanel.DialogueVisualPanelData obData, string strCommunity)
        {
            try
            {
                obData.strCommunityId = strCommunity;
                lstMemberForCallingRequest.Clear();
                lstMemberForCallingRequest.Add(obData);
                obSleepEvent.Reset();
                obDialogueNotificationClientLogic.SendDataInThread(new notifydata() { action = "requestmember", appid = TelleTra.CytazaStaticData.strAppId, appname = TelleTra.CytazaStaticData.strDisplayAppName, memberid = obData.strId, deviceid = obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, senderdeviceid = obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, devicename = obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceName, sendermemberid = CytazaStaticData.obSessionStatus.strMemberAPIId });
                Thread obThread = new Thread(sender =>
                {
                    DialogueVisualPanel.DialogueVisualPanelData obDialogueVisualPanelData = sender as DialogueVisualPanel.DialogueVisualPanelData;
                    int attempt = 0;

                    while (attempt < 10 && lstMemberForCallingRequest.Find(k => k.strId == obDialogueVisualPanelData.strId) != null)
                    {
                        obSleepEvent.WaitOne(1000, true);
                        attempt++;
                    }

                    while (attempt >= 10 && lstMemberForCallingRequest.Find(k => k.strId == obDialogueVisualPanelData.strId) != null)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                attempt = 0;
                                lstMemberForCallingRequest.Clear();
                                if (evtUpdateStatus != null)
                                    evtUpdateStatus("Not able to connect with " + obData.strName + ", Please try to call later.", null);

                                if (evtGotDevices != null)
                                    evtGotDevices(obData, null);
                            }
                            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                        });
                    }
                });
                obThread.IsBackground = true;
                obThread.Start(obData);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        public bool verifyCalBeforeStart(DialogueVisualPanel.DialogueVisualPanelData obData)
        {
            bool isValid = false;
            try
            {
                isValid = true;
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
            return isValid;
        }

        public void StartChat(DialogueVisualPanel.DialogueVisualPanelData obData, string strDeviceId, string strMeetingType)
        {
            try
            {
                bool isValid = true;
                if (isValid)
                {
                    if (evtShowProgress != null)
                        evtShowProgress(true, null);
                    Thread obThread = new Thread(() =>
                    {
                        try
                        {
                            strMeetingCommunity = "";
                            Dialogue.Library.WebServiceAPI obWSA = new Dialogue.Library.WebServiceAPI();

                            string strResult = obWSA.GetPost(CytazaStaticData.strBaseAPIURL, "newmeeting", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obData.strCommunityId, "person", obData.strId, "name", CytazaStaticData.obSessionStatus.strUserName);
                            if (!string.IsNullOrEmpty(strResult))
                            {
                                NewPeerSessionParsing obNewPeerSessionParsing = obWSA.GetServiceResponse(strResult, typeof(NewPeerSessionParsing)) as NewPeerSessionParsing;
                                if (obNewPeerSessionParsing != null)
                                {
                                    if (obNewPeerSessionParsing.status == 1)
                                    {
                                        this.Dispatcher.Invoke(() =>
                                        {
                                            try
                                            {
                                                if (lstCallNotification.Find(k => k.obEventData.sendermemberid == obData.strId) == null)
                                                {
                                                    this.isHost = true;
                                                    strMeetingId = obNewPeerSessionParsing.id;
                                                    strMeetingCommunity = obData.strCommunityId;
                                                    Dictionary<string, string> otherdata = new Dictionary<string, string>();
                                                    otherdata.Add("community", strMeetingCommunity);
                                                    otherdata.Add("callername", CytazaStaticData.obSessionStatus.strUserName);
                                                    otherdata.Add("callernumber", CytazaStaticData.obSessionStatus.strMemberId);
                                                    otherdata.Add("meetingnumber", obNewPeerSessionParsing.number);
                                                    otherdata.Add("calleename", obData.strName);
                                                    notifydata obData1 = new notifydata() { action = "meetingrequest", appid = CytazaStaticData.strAppId, deviceid = strDeviceId, senderdeviceid = obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, meetingid = strMeetingId, memberid = obData.strId, wait = "yes", data = strMeetingCommunity, sendermemberid = CytazaStaticData.obSessionStatus.strMemberAPIId, otherdata = otherdata };
                                                    lstMeetingRequest.Add(obData1);
                                                    HostMemberJoinJive(CytazaStaticData.obSessionStatus.strUserName, obData.strName, "", "", "", "", "", "", "host", strMeetingId, "", "", "", 60000, obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, 90000, CytazaStaticData.strDisplayAppName,obNewPeerSessionParsing, strMeetingCommunity, obData.strImagePath, CytazaStaticData.obSessionStatus.strMemberAPIId, true, false, "all", true, false, "all", false, false, true, true, true, false, strMeetingType);
                                                }
                                                else
                                                {
                                                    evtUpdateStatus?.Invoke(obData.strName + " is calling.", null);
                                                }
                                            }
                                            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                                        });
                                    }
                                    else
                                    {
                                        evtUpdateStatus?.Invoke("Error in progress, Please try again.", null);
                                    }
                                }
                                else
                                {
                                    evtUpdateStatus?.Invoke("Error in progress, Please try again.", null);
                                }
                            }
                            else
                            {
                                evtUpdateStatus?.Invoke("Slow Internet", null);
                            }
                        }
                        catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                        finally
                        {
                            if (evtShowProgress != null)
                                evtShowProgress(false, null);
                        }
                    });
                    obThread.IsBackground = true;
                    obThread.Start();
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void MeetingCloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CloseMeetingPopUP();
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void CloseMeetingPopUP()
        {
            try
            {
                MeetingPopupContainerGrid.Children.Clear();
                MeetingPopupGrid.Visibility = Visibility.Collapsed;
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ShowMeetingPopUP(UIElement obView)
        {
            try
            {
                MeetingPopupContainerGrid.Children.Clear();
                MeetingPopupContainerGrid.Children.Add(obView);
                MeetingPopupGrid.Visibility = Visibility.Visible;
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void StartMeetingBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NewMeetingUC obnewMeetingUC = new NewMeetingUC();
                obnewMeetingUC.evtClose += NewMeetingUC_evtClose;
                obnewMeetingUC.evtDone += NewMeetingUC_evtDone;


                ShowMeetingPopUP(obnewMeetingUC);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void NewMeetingUC_evtDone(object sender, NewPeerSessionParsing e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        Dictionary<string, string> dicPara = sender as Dictionary<string, string>;
                        if (dicPara["schedule"] == "no")
                        {
                            HostMemberJoinJive(dicPara["yourname"], dicPara["name"], dicPara["password"], dicPara["date"], dicPara["displaydate"], dicPara["from"], dicPara["duration"], dicPara["description"], "host", "", "", "", "", 1800000, obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, 1800000, TelleTra.CytazaStaticData.strDisplayAppName, e, "none", "", TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId, true, false, "all", true, false, "all", false, false, false, true, true, false, "StartMultiMeeting");
                        }
                        else
                        {
                            obDialogueNotificationClientLogic.scheduleMeetingLogic.AddNewScheduleMeeting(e.id, dicPara["name"], dicPara["password"], dicPara["date"], dicPara["from"], dicPara["duration"], e.key, e.number, e.host, TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId, dicPara["yourname"],e.connect,e.connectport, obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId);
                        }
                        CloseMeetingPopUP();
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                });
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void NewMeetingUC_evtClose(object sender, EventArgs e)
        {
            try
            {
                CloseMeetingPopUP();
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void JoinMeetingBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                JoinMeetingUC obJoin = new JoinMeetingUC(this);
                obJoin.evtDone += ObJoinMeetingUC_evtDone;
                obJoin.evtClose += OnBack;

                ShowMeetingPopUP(obJoin);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJoinMeetingUC_evtDone(object sender, NewPeerSessionParsing e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        Dictionary<string, string> dicPara = sender as Dictionary<string, string>;

                        HostMemberJoinJive(dicPara["yourname"], "", dicPara["password"], "", "", "", "", "", "member", "", "", dicPara["id"], "", 60000, obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, 1800000, TelleTra.CytazaStaticData.strDisplayAppName, e, "none", "", TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId, true, false, "all", true, false, "all", false, false, false, true, true, false, "JoinMultiMeeting");
                        CloseMeetingPopUP();
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                });
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void OnBack(object sender, EventArgs e)
        {
            try
            {
                CloseMeetingPopUP();
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ScheduleMeetingBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (obScheduleLogic.lstScheduleMeeting != null && obScheduleLogic.lstScheduleMeeting.Count > 0)
                {
                    ScheduleMeetingListUC obScheduleMeetingListUC = new ScheduleMeetingListUC(obScheduleLogic.lstScheduleMeeting);
                    obScheduleMeetingListUC.evtBack += ScheduleMeetingListUC_evtBack;
                    obScheduleMeetingListUC.evtStart += ScheduleMeetingListUC_evtStart;
                    obScheduleMeetingListUC.evtDelete += ScheduleMeetingListUC_evtDelete;
                    ShowMeetingPopUP(obScheduleMeetingListUC);
                }
                else
                {
                    CytazaToastMessage.ShowMessage("No Scheduled meeting available.");
                }

            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ScheduleMeetingListUC_evtDelete(object sender, ScheduleMeetingData e)
        {
            try
            {
                obDialogueNotificationClientLogic.scheduleMeetingLogic.AddNewRemoveScheduleMeeting(e.id, "deleted", TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ScheduleMeetingListUC_evtStart(object sender, ScheduleMeetingData e)
        {
            try
            {
                NewPeerSessionParsing obPsess = new NewPeerSessionParsing();
                obPsess.connect = e.connectip;
                obPsess.connectport = e.connectport;
                obPsess.datastatus = "Active";
                obPsess.host = e.connectionid;
                obPsess.id = e.id;
                obPsess.key = e.key;
                obPsess.meeting = e.id;
                obPsess.meetingname = e.name;
                obPsess.number = e.number;
                obPsess.status = 1;

                HostMemberJoinJive(TelleTra.CytazaStaticData.obSessionStatus.strUserName, e.name, string.IsNullOrEmpty(e.password) ? "" : e.password , e.date, e.date, e.time, e.duration, "", "host", "", "", "", "", 1800000, obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, 1800000, TelleTra.CytazaStaticData.strDisplayAppName, obPsess, "none", "", TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId, true, false, "all", true, false, "all", false, false, false, true, true, true, "StartScheduledMeeting");
                CloseMeetingPopUP();
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void TestAudioBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (obJiveUC != null)
                {
                    obJiveUC.TestAudio();
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }
        private void ScheduleMeetingListUC_evtBack(object sender, EventArgs e)
        {
            try
            {
                CloseMeetingPopUP();
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void UserControl_SizeChanged_1(object sender, SizeChangedEventArgs e)
        {
        }
        private void HostMemberJoinJive(string userName, string strName, string strPassword, string strDate, string strDisplayDate, string strFrom, string strDuration, string strDescription, string strMemberType, string strPeerSessionId, string strOldConnectionId, string strPeerSessionNumber, string strPeerSessionKey, int intConnectionTimeOut, string strSystemId, int intHostConnectionTimeout, string strAppName, NewPeerSessionParsing obNewPeerSessionParsing, string strParentId, string strImagePath, string strTag, bool needToNotifyHostOnLeavingParticipant, bool needToNotifyMemberOnLeavingParticipant, string strTypeTagForLeavingStatus, bool needToNotifyHostOnJoiningParticipant, bool needToNotifyMemberOnJoiningParticipant, string strTypeTagForJoiningingStatus, bool blNotifyJoiningLeavingStatusByTag, bool canHostWaitforNextJoin, bool isCallMeetingDetails, bool needDisplayMeetingId, bool needDisplayInitiatorName, bool isThisSchduledMeeting, string strMeetingType)
        {
            try
            {

                if (string.IsNullOrEmpty(userName))
                {
                    userName = "Guest_" + DateTime.Now.ToString("hhmmss");
                }

                if (!string.IsNullOrEmpty(CytazaStaticData.obSessionStatus.strConnectIP))
                {
                    ConnectionIP = CytazaStaticData.obSessionStatus.strConnectIP;
                }
                if (!string.IsNullOrEmpty(CytazaStaticData.obSessionStatus.strConnectPort))
                {
                    try
                    {
                        intConnectionPort = int.Parse(CytazaStaticData.obSessionStatus.strConnectPort);
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); intConnectionPort = 50; }
                }

                obJiveUC.HostMemberJoinJive(obParentWindows, userName, strName, strPassword, strDate, strDisplayDate, strFrom, strDuration, strDescription, strMemberType, strPeerSessionId, strOldConnectionId, strPeerSessionNumber, strPeerSessionKey, intConnectionTimeOut, strParentId, "", "", "", "meeting", intConnectionPort, strImagePath, false, strSystemId, intHostConnectionTimeout, strAppName, false, needDisplayInitiatorName, false, "Meeting", needDisplayMeetingId, obNewPeerSessionParsing, true, false, false, isCallMeetingDetails, "no", true, 0, ConnectionIP, strTag, "member", false, "yes", false, "All","", false, null, null, needToNotifyHostOnLeavingParticipant, needToNotifyMemberOnLeavingParticipant, strTypeTagForLeavingStatus, needToNotifyHostOnJoiningParticipant, needToNotifyMemberOnJoiningParticipant, strTypeTagForJoiningingStatus, blNotifyJoiningLeavingStatusByTag, canHostWaitforNextJoin, false,false,false,0,0,"both", "",  "", new JiveLib.Jive.Library.ParsingClasses.ClsSocketEnable() { isAudioRequired = true, isDataRequired = true, isResendDataRequired = true, isScreenRequired = true, isMouseControlRequired = false, isKeyboardControlRequired = false }, CytazaStaticData.strBasePath, true, false,false,true,true, false, isThisSchduledMeeting, strMeetingType, this, false, false, true, 0, false);

                MessageTb.Visibility = Visibility.Collapsed;
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }
        #endregion

        private void ObJiveWindow_evtCloseAppMeeting(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is JiveMeetingUC)
                {
                    JiveMeetingUC obMeeting = sender as JiveMeetingUC;
                    notifydata nd = lstMeetingRequest.Find(k => k.meetingid == obMeeting.obJiveLogic.strPeerSessionId);
                    if (nd != null)
                    {
                        lstMeetingRequest.Remove(nd);
                    }
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveWindow_evtCompleteMeeting(object sender, EventArgs e)
        {
            try
            {

                if (this.isHost && sender != null && sender is JiveLogic)
                {
                    try
                    {
                        JiveLogic obLogic = sender as JiveLogic;

                        Dialogue.Library.WebServiceAPI obWSA = new Dialogue.Library.WebServiceAPI();
                        string strMissCallResult = obWSA.GetPost(CytazaStaticData.strBaseAPIURL, "completemeeting", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obLogic.strParentId, "person", obLogic.obOwnDetails.id, "meeting", obLogic.strPeerSessionId);
                        strMeetingId = "";
                        strMeetingCommunity = "";
                        strMeetingHostId = "";
                        this.isHost = false;
                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveWindow_evtStartChat(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is JiveMeetingUC)
                {
                    JiveMeetingUC obJiveMeetingUC = sender as JiveMeetingUC;
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObJiveWindow_evtClose(object sender, EventArgs e)
        {
            try
            {
                if (this.isHost == false)
                {
                    strMeetingId = "";
                    strMeetingCommunity = "";
                    strMeetingHostId = "";
                    this.isHost = false;
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        public void JoinChat(notifydata obData, string strMemberImage, string strMeetingType)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        if (evtShowProgress != null)
                            evtShowProgress(true, null);
                        Thread obThread = new Thread(() =>
                        {
                            try
                            {
                                strMeetingCommunity = "";
                                Dialogue.Library.WebServiceAPI obWSA = new Dialogue.Library.WebServiceAPI();

                                string strResult = obWSA.GetPost(CytazaStaticData.strBaseAPIURL, "newmeetingmember", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obData.otherdata["community"], "meeting", obData.otherdata["meetingnumber"]);
                                if (!string.IsNullOrEmpty(strResult))
                                {
                                    NewPeerSessionParsing obNewPeerSessionParsing = obWSA.GetServiceResponse(strResult, typeof(NewPeerSessionParsing)) as NewPeerSessionParsing;
                                    if (obNewPeerSessionParsing != null)
                                    {
                                        if (obNewPeerSessionParsing.status == 1)
                                        {
                                            this.Dispatcher.Invoke(() =>
                                            {
                                                try
                                                {
                                                    this.isHost = false;
                                                    strMeetingId = obNewPeerSessionParsing.id;
                                                    strMeetingCommunity = obData.otherdata["community"];

                                                    HostMemberJoinJive(CytazaStaticData.obSessionStatus.strUserName, "", "", "", "", "", "", "", "member", "", "", obData.otherdata["meetingnumber"], "", 60000, obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, 60000, CytazaStaticData.strDisplayAppName,obNewPeerSessionParsing, strMeetingCommunity, strMemberImage,  CytazaStaticData.obSessionStatus.strMemberAPIId, true, false, "all", true, false, "all", false, false, false, true, true, false, strMeetingType);
                                                }
                                                catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                                            });
                                        }
                                        else
                                        {
                                            evtUpdateStatus?.Invoke("Error in progress, Please try again.", null);
                                        }
                                    }
                                    else
                                    {
                                        evtUpdateStatus?.Invoke("Error in progress, Please try again.", null);
                                    }
                                }
                                else
                                {
                                    evtUpdateStatus?.Invoke("Slow Internet", null);
                                }

                            }
                            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
                            finally
                            {
                                if (evtShowProgress != null)
                                    evtShowProgress(false, null);
                            }
                        });
                        obThread.IsBackground = true;
                        obThread.Start();

                    }
                    catch (Exception exce) { Console.WriteLine(exce.StackTrace); }

                });
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        public void UpdateUserName(string strNewName)
        {
            try
            {
                if (obJiveUC != null)
                {
                    obJiveUC.UpdateOwnName(strNewName);
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        public void evtScreenQualityAuto(JiveLib.JiveLogic jiveLogic, bool isAutoScreenQuality)
        {
            try
            {

                if (isAutoScreenQuality)
                {
                    obSetupSpeedTest.StartNewSpeedTest(ConfigurationManager.AppSettings["SpeedTestIP"] ?? "203.0.113.20", int.Parse(ConfigurationManager.AppSettings["SpeedTestPort"] ?? "61"), jiveLogic.strPeerSessionId, jiveLogic.obOwnDetails.id, 60000);
                }
                else
                {
                    obSetupSpeedTest.StopSpeedTest(jiveLogic.strPeerSessionId, jiveLogic.obOwnDetails.id);
                }
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        private void ObSetupSpeedTest_evtSpeedUpdate(object sender, string e)
        {
            try
            {
                SpeedTestClientLogic obLogic = sender as SpeedTestClientLogic;
                if (obJiveUC != null)
                    obJiveUC.UpdateScreenQualityAccInternetSpeed(obLogic.strMeetingId, e);
            }
            catch (Exception exce) { Console.WriteLine(exce.StackTrace); }
        }

        public bool isControlAllowed()
        {
            if(DialogueLibCommonStaticData.isMinimizeMode)
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        CytazaToastMessage.ShowMessage("Remote control is not allowed in minimized mode.", CytazaStaticData.strDisplayAppName);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                });
            }
            return !DialogueLibCommonStaticData.isMinimizeMode;
        }
    }
}
