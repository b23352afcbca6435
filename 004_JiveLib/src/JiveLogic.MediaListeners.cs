using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace JiveLib
{
    /// <summary>
    /// TCP message dispatcher, the media UDP listeners and the helpers the other parts call
    /// </summary>
    public partial class JiveLogic
    {
        #region Message Dispatcher

        /// <summary>
        /// a framed TCP message of the router: a notification, the members of the meeting (addmembers) or a member that left (removemembers)
        /// </summary>
        /// <param name="strMessage"></param>
        private void ProcessMessage(string strMessage)
        {
            try
            {
                Dictionary<string, object> dicMessage = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue }.DeserializeObject(strMessage) as Dictionary<string, object>;
                if (dicMessage == null)
                    return;
                if (dicMessage.ContainsKey("notification"))
                {
                    Parsing obParsing = (Parsing)GetServiceResponse(strMessage, typeof(Parsing));
                    if (obParsing != null && obParsing.notification != null)
                    {
                        notification obNotification = obParsing.notification;
                        if (obNotification.action == "routeack" && string.IsNullOrEmpty(obOwnDetails.id) && !string.IsNullOrEmpty(obNotification.connectionid))
                            obOwnDetails.id = obNotification.connectionid;
                        ProcessMessageNotification(obNotification);
                    }
                }
                else if (dicMessage.ContainsKey("addmembers"))
                {
                    addmembers obAddMembers = (addmembers)((Dictionary<string, addmembers>)GetServiceResponse(strMessage, typeof(Dictionary<string, addmembers>)))["addmembers"];
                    AddMembers(obAddMembers);
                }
                else if (dicMessage.ContainsKey("removemembers"))
                {
                    removemembers obRemoveMembers = ((Dictionary<string, removemembers>)GetServiceResponse(strMessage, typeof(Dictionary<string, removemembers>)))["removemembers"];
                    PeerSessionMemberData obMember = GetPeerSessionMember(obRemoveMembers.connectionid);
                    if (obMember != null)
                    {
                        RemoveMemberFromListInDispatcher(obMember);
                        if ((obOwnDetails.type == "host" && needToNotifyHostOnLeavingParticipant) || (obOwnDetails.type != "host" && needToNotifyMemberOnLeavingParticipant))
                        {
                            if (!blNotifyJoiningLeavingStatusByTag || strTypeTagForLeavingStatus == "all" || strTypeTagForLeavingStatus == obMember.tag)
                                evtNotifyOnLeavingParticipant?.Invoke(this, obMember);
                        }
                        if (lstPeerSessionMembers.Count <= 1)
                            WaitForBeforeClose();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// adds (or updates) the members the router names, then starts the connection with them
        /// </summary>
        /// <param name="obAddMembers"></param>
        private void AddMembers(addmembers obAddMembers)
        {
            try
            {
                if (obAddMembers == null || obAddMembers.members == null)
                    return;
                bool isAdded = false;
                foreach (member obWireMember in obAddMembers.members)
                {
                    if (obWireMember == null || string.IsNullOrEmpty(obWireMember.id) || obWireMember.id == obOwnDetails.id)
                        continue;
                    PeerSessionMemberData obMember = GetPeerSessionMember(obWireMember.id);
                    bool isNew = obMember == null;
                    if (isNew)
                        obMember = new PeerSessionMemberData() { id = obWireMember.id, way = "none", image = JiveLibData.strImagePath + "default.png", receivedScreen = new videodata(), receivedVideo = new videodata() };
                    obMember.name = obWireMember.name;
                    obMember.member = obWireMember.memberid;
                    obMember.type = obWireMember.type;
                    obMember.tag = obWireMember.tag;
                    obMember.connection = obWireMember.connection;
                    obMember.ipaddress = obWireMember.ipaddress;
                    obMember.network = obWireMember.network;
                    obMember.system = obWireMember.system;
                    obMember.messageport = obWireMember.messageport;
                    obMember.udpmessageport = obWireMember.udpmessageport;
                    obMember.textport = obWireMember.textport;
                    obMember.dataport = obWireMember.dataport;
                    obMember.resenddataport = obWireMember.resenddataport;
                    obMember.screenport = obWireMember.screenport;
                    obMember.audioport = obWireMember.audioport;
                    obMember.mousecontrolport = obWireMember.mousecontrolport;
                    obMember.keyboardcontrolport = obWireMember.keyboardcontrolport;
                    obMember.videoport = obWireMember.videoport;
                    obMember.appstate = obWireMember.appstate;
                    obMember.screenstate = obWireMember.screenstate;
                    obMember.audiostate = obWireMember.audiostate;
                    obMember.videostate = obWireMember.videostate;
                    obMember.availability = obWireMember.availability;
                    obMember.lastnotification = DateTime.Now.Ticks;
                    obMember.isAllowPrivateMessage = IsAllowPrivateMessage(obMember.type);
                    GetWay(obMember, isNew);
                    InitializeEP(obMember);
                    UpdateMemberPanelUI(obMember);
                    if (isNew)
                    {
                        isAdded = true;
                        if (dispatcher != null)
                            dispatcher.Invoke(new Action(() => lstPeerSessionMembers.Add(obMember)));
                        else
                            lstPeerSessionMembers.Add(obMember);
                        if ((obOwnDetails.type == "host" && needToNotifyHostOnJoiningParticipant) || (obOwnDetails.type != "host" && needToNotifyMemberOnJoiningParticipant))
                        {
                            if (!blNotifyJoiningLeavingStatusByTag || strTypeTagForJoiningStatus == "all" || strTypeTagForJoiningStatus == obMember.tag)
                                evtNotifyOnJoiningParticipant?.Invoke(this, obMember);
                        }
                    }
                }
                if (isAdded)
                {
                    WaitForBeforeAdd();
                    if (!isStartConnection)
                    {
                        isStartConnection = true;
                        StartConnectionWithClient();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region UDP Listeners

        /// <summary>
        /// one media socket: a reply of the connection manager (own port), a route ack (at most 15 bytes)
        /// or a routed packet (count, sender connection id, payload)
        /// </summary>
        private Thread ListenMediaUDP(Func<bool> fnListen, Func<UdpClient> fnClient, Func<IPEndPoint> fnLocal, Action<string> actPort, Action actRouteAck, Action<PeerSessionMemberData, byte[]> actData)
        {
            Thread thListener = new Thread(() =>
            {
                while (fnListen())
                {
                    try
                    {
                        IPEndPoint localEP = fnLocal();
                        UdpClient obClient = fnClient();
                        if (localEP != null && obClient != null)
                        {
                            byte[] RecievedData = obClient.Receive(ref localEP);
                            if ((localEP.Address.ToString() == RouterEndpoint.Address.ToString() && localEP.Port != RouterEndpoint.Port
                                || localEP.Address.ToString() != RouterEndpoint.Address.ToString()) && localEP.Address.ToString() != ServerEndpoint.Address.ToString())
                            {
                                if (RecievedData.Length > 19)
                                {
                                    string strFromUserId = Encoding.UTF8.GetString(RecievedData, 4, 15);
                                    byte[] DataBytes = RecievedData.Skip(19).ToArray();
                                    PeerSessionMemberData obMember = UpdateTime(strFromUserId);
                                    if (obMember != null && DataBytes.Length > 2
                                        && (localEP.Address.ToString() == RouterEndpoint.Address.ToString() || localEP.Address.ToString() == obMember.ipaddress))
                                        actData(obMember, DataBytes);
                                }
                                else if (RecievedData.Length <= 15)
                                {
                                    actRouteAck();
                                    AfterSyncWithRoute();
                                }
                            }
                            else
                            {
                                Parsing obParsing = (Parsing)GetServiceResponse(Encoding.UTF8.GetString(RecievedData), typeof(Parsing));
                                if (obParsing != null && obParsing.info != null)
                                {
                                    actPort(obParsing.info.port);
                                    obSleepMakeConnectionEvent.Set();
                                }
                            }
                        }
                        else
                        {
                            Sleep(1000);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }
            });
            thListener.IsBackground = true;
            thListener.Start();
            return thListener;
        }

        /// <summary>
        /// missing file blocks sent again
        /// </summary>
        private void ListenResendDataUDP()
        {
            ThreadResendDataUDPListener = ListenMediaUDP(() => ResendDataUDPListen, () => UDPResendDataClient, () => LocalResendDataEP,
                strPort => obOwnDetails.resenddataport = strPort, () => isRouteResendDataServerConnected = true,
                (obMember, DataBytes) =>
                {
                    if (obMember.receivedFile != null)
                    {
                        if (obMember.receivedFile.lstBlockBytes == null)
                            obMember.receivedFile.lstBlockBytes = new List<byte[]>();
                        lock (obMember.receivedFile)
                        {
                            obMember.receivedFile.lstBlockBytes.Add(DataBytes);
                            DownloadFileBlocks(obMember);
                        }
                    }
                });
        }

        /// <summary>
        /// screen blocks of the sharing member
        /// </summary>
        private void ListenScreenUDP()
        {
            ThreadScreenUDPListener = ListenMediaUDP(() => ScreenUDPListen, () => UDPScreenClient, () => LocalScreenEP,
                strPort => obOwnDetails.screenport = strPort, () => isRouteScreenServerConnected = true,
                (obMember, DataBytes) =>
                {
                    if (obMember.receivedScreen == null)
                        obMember.receivedScreen = new videodata();
                    SetScreenShareReceiving(true);
                    SetScreenReceivingMember(obMember);
                    SetScreenReceivingTime(DateTime.Now.Ticks);
                    DownloadScreenBlocks1(obMember, DataBytes);
                });
        }

        /// <summary>
        /// audio frames of the members
        /// </summary>
        private void ListenAudioUDP()
        {
            ThreadAudioUDPListener = ListenMediaUDP(() => AudioUDPListen, () => UDPAudioClient, () => LocalAudioEP,
                strPort => obOwnDetails.audioport = strPort, () => isRouteAudioServerConnected = true,
                (obMember, DataBytes) =>
                {
                    if (!isMuteSpeaker && (obPrivateCallMember == null || obPrivateCallMember.id == obMember.id))
                        OnPlayAudio?.Invoke(obMember, DataBytes);
                });
        }

        /// <summary>
        /// video frames of the member sending video
        /// </summary>
        private void ListenVideoUDP()
        {
            ThreadVideoUDPListener = ListenMediaUDP(() => VideoUDPListen, () => UDPVideoClient, () => LocalVideoEP,
                strPort => obOwnDetails.videoport = strPort, () => isRouteVideoServerConnected = true,
                (obMember, DataBytes) =>
                {
                    SetVideoReceiving(true);
                    SetVideoReceivingMember(obMember);
                    SetVideoReceivingTime(DateTime.Now.Ticks);
                    byte[] decryptedbyte = needVideoEncription ? EncryptDecrypt.Decrypt(DataBytes, strPeerSessionKey) : DataBytes;
                    if (decryptedbyte != null && !isVideoSending)
                    {
                        OnStartedVideo?.Invoke(null, true);
                        OnDisplayVideo?.Invoke(obMember, decryptedbyte);
                    }
                });
        }

        /// <summary>
        /// mouse actions of the member controlling this device
        /// </summary>
        private void ListenMouseControlUDP()
        {
            ThreadMouseControlUDPListener = ListenMediaUDP(() => MouseControlUDPListen, () => UDPMouseControlClient, () => LocalMouseControlEP,
                strPort => obOwnDetails.mousecontrolport = strPort, () => isRouteMouseControlServerConnected = true,
                (obMember, DataBytes) =>
                {
                    if (isScreenShareSending && obControlLogic.obMemeberControlSending != null && obControlLogic.obMemeberControlSending.id == obMember.id)
                        obControlLogic.DoMouseControl(GetControlText(DataBytes));
                });
        }

        /// <summary>
        /// keys of the member controlling this device
        /// </summary>
        private void ListenKeyboardControlUDP()
        {
            ThreadKeyboardControlUDPListener = ListenMediaUDP(() => KeyboardControlUDPListen, () => UDPKeyboardControlClient, () => LocalKeyboardControlEP,
                strPort => obOwnDetails.keyboardcontrolport = strPort, () => isRouteKeyboardControlServerConnected = true,
                (obMember, DataBytes) =>
                {
                    if (isScreenShareSending && obControlLogic.obMemeberControlSending != null && obControlLogic.obMemeberControlSending.id == obMember.id)
                        obControlLogic.DoKeyboardControl(GetControlText(DataBytes));
                });
        }

        private string GetControlText(byte[] DataBytes)
        {
            byte[] decryptedbyte = needControlEncription ? EncryptDecrypt.Decrypt(DataBytes, strPeerSessionKey) : DataBytes;
            return decryptedbyte == null ? "" : Encoding.UTF8.GetString(decryptedbyte);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// JSON to an object of the type (null when it is not)
        /// </summary>
        private object GetServiceResponse(string strResult, Type t)
        {
            try
            {
                return new JavaScriptSerializer() { MaxJsonLength = int.MaxValue }.Deserialize(strResult.TrimStart('\uFEFF'), t);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// the member of that connection id
        /// </summary>
        public PeerSessionMemberData GetPeerSessionMember(string strConnectionId)
        {
            try
            {
                if (lstPeerSessionMembers != null && !string.IsNullOrEmpty(strConnectionId))
                    return lstPeerSessionMembers.ToList().FirstOrDefault(k => k != null && k.id == strConnectionId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        private block AddNewBlockInList(int intIndex, byte[] data)
        {
            return new block() { id = intIndex, index = intIndex, data = data };
        }

        /// <summary>
        /// stop show received video, show own video
        /// </summary>
        private void StopGotVideo(object obJ = null)
        {
            try
            {
                SetVideoReceiving(false);
                OnStartedVideo?.Invoke(obJ, false);
                UpdateVideoState("");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// the actions of each member's panel after the own type or sharing changed
        /// </summary>
        private void ResetMembersPanelUIOnChangeMemberType()
        {
            try
            {
                if (lstPeerSessionMembers != null && obOwnDetails != null)
                {
                    foreach (PeerSessionMemberData obMember in lstPeerSessionMembers.ToList())
                    {
                        if (obMember.id != "none")
                            UpdateMemberPanelUI(obMember);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// appends a line to the meeting's log file, in order, on one thread
        /// </summary>
        private void WriteLog(string strLog)
        {
            try
            {
                if (string.IsNullOrEmpty(strLogFile))
                    return;
                lock (obLocklog)
                {
                    lstLog.Add(strLog);
                    if (tdLog != null && tdLog.IsAlive)
                        return;
                    tdLog = new Thread(() =>
                    {
                        while (true)
                        {
                            string strLine;
                            lock (obLocklog)
                            {
                                if (lstLog.Count == 0)
                                    return;
                                strLine = lstLog[0];
                                lstLog.RemoveAt(0);
                            }
                            try
                            {
                                File.AppendAllText(strLogFile, strLine);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                    });
                    tdLog.IsBackground = true;
                    tdLog.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion
    }
}
