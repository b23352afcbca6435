/*
 * Handles the meeting's UDP side: it turns incoming UDP text into member updates, acknowledgements
 * and file downloads, and it works out the endpoints that the per-channel UdpClients send to.
 * ProcessUDPMessage parses each message and acts on the first part that is set: a notification, an
 * info reply or file details. InitializeEP builds a member's ten channel endpoints from its
 * address fields. IntializeRouteIPEndPoint builds the matching server endpoints on the router
 * address and can call ConnectUDP, which connects each client only once the endpoints it needs
 * exist. The remaining methods set per-member panel flags from our own role and the feature
 * switches, run short background threads, and send list changes and toasts to the dispatcher
 * thread. They share obOwnDetails, lstPeerSessionMembers and dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using JiveLib;

namespace JiveLib
{
    #region Meeting UDP Connection

    /// <summary>
    /// This class handle UDP messages, audio and video.
    /// </summary>
    public partial class JiveLogic
    {
        /// <summary>
        /// Sets the panel flags on the given member from our own role in obOwnDetails.type and from
        /// the feature switches. Nothing is returned; the caller sees the change on the same
        /// object. Any exception is written to the console, so a throw partway leaves the flags
        /// half set.
        /// </summary>
        private void UpdateMemberPanelUI(PeerSessionMemberData obMember)
        {
            try
            {
                if (isAudioAvailable)
                {
                    // Only a host can toggle a member's mic, or a cohost when
                    // isAllowedControlMeetingbyCohost is set. For example, if our type is "cohost"
                    // and that switch is off, isMicEnable is false.
                    if (obOwnDetails.type == "host" || (isAllowedControlMeetingbyCohost && obOwnDetails.type == "cohost"))
                    {
                        obMember.isMicEnable = true;
                    }
                    else
                    {
                        obMember.isMicEnable = false;
                    }
                    // A private call is offered only when no private call is in progress
                    // (obPrivateCallMember is null) and both isMAudioAndSAudio and
                    // isPrivateCallAvailable are true.
                    if (obPrivateCallMember == null && isMAudioAndSAudio && isPrivateCallAvailable)
                        obMember.isPrivateCall = true;
                    else
                        obMember.isPrivateCall = false;
                    obMember.isMicAvailable = true;
                }
                else
                {
                    // Without audio, every mic and private-call flag is off whatever our role is.
                    obMember.isPrivateCall = false;
                    obMember.isMicAvailable = false;
                    obMember.isMicEnable = false;
                }
                // Resets privatecallstatus to 0 each time the panel is refreshed.
                obMember.privatecallstatus = 0;
                if (isTypeActionAllow)
                {
                    // Role matrix. A host may remove anyone, and a cohost may remove anyone except
                    // a host. Make-host is offered for any non-host, make-cohost only for members
                    // who are neither host nor cohost, and make-member only for cohosts. Example:
                    // we are host and the member is cohost, so remove is true, make-host true,
                    // make-cohost false and make-member true.
                    obMember.isRemove = (obOwnDetails.type == "host" || (obOwnDetails.type == "cohost" && obMember.type != "host"));
                    obMember.isMakeHostVisible = (obOwnDetails.type == "host" && obMember.type != "host");
                    obMember.isMakeCoHostVisible = (obOwnDetails.type == "host" && obMember.type != "host" && obMember.type != "cohost");
                    obMember.isMakeMemberVisible = (obOwnDetails.type == "host" && obMember.type != "host" && obMember.type == "cohost");                   
                }
                else
                {
                    obMember.isRemove = false;
                    obMember.isMakeHostVisible = false;
                    obMember.isMakeCoHostVisible = false;
                    obMember.isMakeMemberVisible = false;
                }
                // Control buttons appear only while control is available and we are sending our
                // screen. If a member already holds control, only that member shows "off" and the
                // others show neither button. If nobody holds control, every member shows "on".
                if (isControlAvailable)
                {
                    if (isScreenShareSending)
                    {
                        if (obControlLogic.obMemeberControlSending != null)
                        {
                            if (obControlLogic.obMemeberControlSending.id == obMember.id)
                            {
                                obMember.isControlOffVisible = true;
                                obMember.isControlOnVisible = false;
                            }
                            else
                            {
                                obMember.isControlOffVisible = false;
                                obMember.isControlOnVisible = false;
                            }
                        }
                        else
                        {
                            obMember.isControlOffVisible = false;
                            obMember.isControlOnVisible = true;
                        }
                    }
                    else
                    {
                        obMember.isControlOffVisible = false;
                        obMember.isControlOnVisible = false;
                    }
                }
                else
                {
                    obMember.isControlOffVisible = false;
                    obMember.isControlOnVisible = false;
                }
                // These enable and speaker flags are set on every call, whatever the role or
                // features.
                obMember.isMakeHostEnable = true;
                obMember.isMakeCoHostEnable = true;
                obMember.isMakeMemberEnable = true;
                obMember.isSpeakerAvailable = false;
                obMember.isSpeakerMute = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Returns true unless needToHideMemberNonPrivate is set and the type is neither "host" nor
        /// "cohost". Example: with the flag set, "member" gives false, and so does null, because
        /// string == compares null without throwing.
        /// </summary>
        private bool IsAllowPrivateMessage(string strmemberType)
        {
            bool isAllowPM = true;
            try
            {
                if (needToHideMemberNonPrivate && !(strmemberType == "host")
                    && !(strmemberType == "cohost"))
                    isAllowPM = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return isAllowPM;
        }
        /// <summary>
        /// Parses one UDP payload and handles only the first non-null part: notification, then
        /// info, then filedetails. Any exception, including from parsing, is caught and logged, so
        /// that message is dropped.
        /// </summary>
        private void ProcessUDPMessage(string strResult)
        {
            try
            {
                Parsing obService = (Parsing)GetServiceResponse(strResult, typeof(Parsing));
                if (obService.notification != null)
                {
                    switch (obService.notification.action)
                    {
                        // The route server answered, so it is marked reachable before
                        // AfterSyncWithRoute continues the setup that depends on it.
                        case "routeack":
                            {
                                isRouteUDPMessageServerConnected = true;
                                AfterSyncWithRoute();
                                break;
                            }
                        case "ackapifile":
                            {
                                // Each member case first calls UpdateTime with the sender's
                                // connection id. When it returns null, the case does nothing, so
                                // messages from unknown connections are ignored.
                                PeerSessionMemberData objFromMember = UpdateTime(obService.notification.connectionid);
                                if (objFromMember != null)
                                {
                                    // This is the far end of the "ackapifile" notification that
                                    // the filedetails branch below sends back, with the file id as
                                    // data.
                                    OnRecAPIFileDtAck?.Invoke(objFromMember, obService.notification.data);
                                }
                                break;
                            }
                        case "acktext":
                            {
                                PeerSessionMemberData objFromMember = UpdateTime(obService.notification.connectionid);
                                if (objFromMember != null)
                                {
                                    obTextSendingLogic.GotTextMessage(obService.notification.data, objFromMember);
                                }
                                break;
                            }
                        // The state cases copy the raw data string onto the sender without
                        // checking it.
                        case "appstate":
                            {
                                PeerSessionMemberData objFromMember = UpdateTime(obService.notification.connectionid);
                                if (objFromMember != null)
                                {
                                    objFromMember.appstate = obService.notification.data;
                                }
                                break;
                            }
                        case "screenstate":
                            {
                                PeerSessionMemberData objFromMember = UpdateTime(obService.notification.connectionid);
                                if (objFromMember != null)
                                {
                                    objFromMember.screenstate = obService.notification.data;
                                }
                                break;
                            }
                        case "videostate":
                            {
                                PeerSessionMemberData objFromMember = UpdateTime(obService.notification.connectionid);
                                if (objFromMember != null)
                                {
                                    objFromMember.videostate = obService.notification.data;
                                }
                                break;
                            }
                        case "audiometa":
                            {
                                // audiometa is only logged, with a local timestamp that has
                                // milliseconds. Actions not listed fall out of the switch
                                // silently.
                                WriteLog(obService.notification.data + " at " + DateTime.Now.ToString("dd-MM-yyyy hh:mm:ss:fff") + "\r\n");
                                break;
                            }

                    }
                }
                else if (obService.info != null)
                {
                    // The info reply carries our own UDP message port. It is stored before
                    // obSleepMakeConnectionEvent is set, so whatever waits on that event sees the
                    // port.
                    onDebug?.Invoke(null, "UDP Message Got Ip Port");
                    info objInfo = obService.info;
                    obOwnDetails.udpmessageport = objInfo.port;
                    obSleepMakeConnectionEvent.Set();
                }
                else if (obService.filedetails != null)
                {
                    onDebug?.Invoke(null, "got file details");
                    // File details from a connection that is not in the member list are dropped
                    // without an acknowledgement.
                    PeerSessionMemberData objSrcMember = GetPeerSessionMember(obService.filedetails.connectionid);
                    if (objSrcMember != null)
                    {
                        // Duplicate guard: a first attempt is always queued. A retry is queued
                        // only if lstMessageDt has no entry with fl "Yes" and the same id.
                        // Example: attempt 2 of an id already in that list is not queued again,
                        // but it is still acknowledged below.
                        if (obService.filedetails.attempt == 1 || obTextSendingLogic.lstMessageDt.LastOrDefault(k => k.fl == "Yes" && k.id == obService.filedetails.id) == null)
                        {
                            @file obFile = new @file();
                            obFile.obFileDetails = obService.filedetails;
                            obFile.obFileDetails.filesendtype = "in";
                            obFile.isAPIDownload = true;
                            // The time is converted with GetLocalTime before the file is raised to
                            // listeners and added to the download queue.
                            obFile.obFileDetails.time = GetLocalTime(obFile.obFileDetails.time);
                            OnRecievingData?.Invoke(null, obFile);
                            obDownloadFileLogic.AddDownloadQueue(obFile.obMessagDt);
                        }
                        // The acknowledgement goes to the sender for every attempt, duplicates
                        // included, with the file id as data and our own id as connectionid.
                        SendMessageThroughServerUDP(new notification
                        {
                            action = "ackapifile",
                            member = "",
                            membername = "",
                            data = obService.filedetails.id,
                            connectionid = obOwnDetails.id
                        }, objSrcMember, "");
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Starts a background thread that checks every 5 seconds while the meeting is not closing
        /// and at most one member is in the list, until intAttemp reaches intPingTimeOut
        /// milliseconds. Example: a timeout of 30000 allows six sleeps. If someone joins or closing
        /// starts, the loop ends early and nothing fires.
        /// </summary>
        private void WaitForBeforeClose()
        {
            try
            {
                int intAttemp = 0;
                var obThread = new Thread(() =>
                {
                    try
                    {
                        while (!isClosingMeeting && lstPeerSessionMembers.Count <= 1 && intAttemp < intPingTimeOut)
                        {
                            Sleep(5000);
                            // intAttemp counts elapsed milliseconds in steps of 5000. It is a
                            // local captured by this thread only.
                            intAttemp += 5000;
                        }
                        // The loop can end on timeout, on a join or on closing, so the conditions
                        // are checked again and OnTimeOut is raised only when we are still alone
                        // and not closing.
                        if (!isClosingMeeting && lstPeerSessionMembers.Count <= 1)
                        {
                            onDebug?.Invoke("", "Closing due to all members left.");
                            OnTimeOut?.Invoke(null, JiveLibData.strDisplayAppName + " Closed due to all members left.");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // The thread removes itself through RemoveThread however it ends,
                        // including after an exception.
                        RemoveThread(Thread.CurrentThread);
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
        /// Raises onUpdateUIAfterAdd on a new background thread and returns at once, so slow
        /// handlers do not hold up the caller.
        /// </summary>
        private void WaitForBeforeAdd()
        {
            try
            {
                var obThread = new Thread(() =>
                {
                    try
                    {
                        onUpdateUIAfterAdd?.Invoke(null, null);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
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
        /// Removes the member from lstPeerSessionMembers through dispatcher.Invoke, which blocks
        /// until the removal has run on the dispatcher thread. If dispatcher is null, the list is
        /// left untouched, but OnRemoveMemberFromFileQ is still raised.
        /// </summary>
        private void RemoveMemberFromListInDispatcher(PeerSessionMemberData obMember)
        {
            try
            {
                if (dispatcher != null)
                {
                    dispatcher.Invoke(() =>
                    {
                        try
                        {
                            lstPeerSessionMembers.Remove(obMember);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    });
                }
                OnRemoveMemberFromFileQ?.Invoke(obMember, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Chooses the member's address, then creates or updates its ten channel endpoints from the
        /// string port fields.
        /// </summary>
        private void InitializeEP(PeerSessionMemberData obMember)
        {
            IPAddress ipaddress = null;
            try
            {
                // If the member shares our ipaddress and is not reached through "route", the
                // network field decides. A network equal to ours gives IPAddress.Any; otherwise
                // the member's network string is parsed as the address. In all other cases the
                // member's own ipaddress is used.
                if (obMember.ipaddress == obOwnDetails.ipaddress && obMember.way != "route")
                {
                    if (obMember.network == obOwnDetails.network)//WAN address
                    {
                        ipaddress = IPAddress.Any;
                    }
                    else
                    {
                        ipaddress = IPAddress.Parse(obMember.network);//ipaddress of destination network
                    }
                }
                else
                {
                    // A parse failure here leaves ipaddress null, so the second block is skipped
                    // and the endpoints keep their old values.
                    ipaddress = IPAddress.Parse(obMember.ipaddress);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            try
            {
                if (ipaddress != null)
                {
                    int messageport = -1;
                    int textport = -1;
                    int dataport = -1;
                    int resenddataport = -1;
                    int screenport = -1;
                    int udpmessageport = -1;
                    int audioport = -1;
                    int mousecontrolport = -1;
                    int keyboardcontrolport = -1;
                    int videoport = -1;
                    // All ten ports must parse, and && stops at the first failure. If any port is
                    // null, empty or not numeric, no endpoint changes. A number above 65535
                    // parses, but the IPEndPoint constructor or Port setter then throws
                    // ArgumentOutOfRangeException. That is caught, and the endpoints already
                    // handled keep their new values.
                    if (int.TryParse(obMember.messageport, out messageport)
                        && int.TryParse(obMember.textport, out textport)
                        && int.TryParse(obMember.dataport, out dataport)
                        && int.TryParse(obMember.resenddataport, out resenddataport)
                        && int.TryParse(obMember.screenport, out screenport)
                        && int.TryParse(obMember.udpmessageport, out udpmessageport)
                        && int.TryParse(obMember.audioport, out audioport)
                        && int.TryParse(obMember.mousecontrolport, out mousecontrolport)
                        && int.TryParse(obMember.keyboardcontrolport, out keyboardcontrolport)
                        && int.TryParse(obMember.videoport, out videoport))
                    {

                        // An existing endpoint is changed in place instead of replaced, so any
                        // other holder of the same IPEndPoint instance sees the new address and
                        // port.
                        if (obMember.MessageEndpoint == null)
                            obMember.MessageEndpoint = new IPEndPoint(ipaddress, messageport);
                        else
                        {
                            obMember.MessageEndpoint.Address = ipaddress;
                            obMember.MessageEndpoint.Port = messageport;
                        }

                        if (obMember.TextEndpoint == null)
                            obMember.TextEndpoint = new IPEndPoint(ipaddress, textport);
                        else
                        {
                            obMember.TextEndpoint.Address = ipaddress;
                            obMember.TextEndpoint.Port = textport;
                        }
                        if (obMember.DataEndpoint == null)
                            obMember.DataEndpoint = new IPEndPoint(ipaddress, dataport);
                        else
                        {
                            obMember.DataEndpoint.Address = ipaddress;
                            obMember.DataEndpoint.Port = dataport;
                        }

                        if (obMember.ResendDataEndpoint == null)
                            obMember.ResendDataEndpoint = new IPEndPoint(ipaddress, resenddataport);
                        else
                        {
                            obMember.ResendDataEndpoint.Address = ipaddress;
                            obMember.ResendDataEndpoint.Port = resenddataport;
                        }

                        if (obMember.ScreenEndpoint == null)
                            obMember.ScreenEndpoint = new IPEndPoint(ipaddress, screenport);
                        else
                        {
                            obMember.ScreenEndpoint.Address = ipaddress;
                            obMember.ScreenEndpoint.Port = screenport;
                        }

                        if (obMember.AudioEndpoint == null)
                            obMember.AudioEndpoint = new IPEndPoint(ipaddress, audioport);
                        else
                        {
                            obMember.AudioEndpoint.Address = ipaddress;
                            obMember.AudioEndpoint.Port = audioport;
                        }

                        if (obMember.MouseControlEndpoint == null)
                            obMember.MouseControlEndpoint = new IPEndPoint(ipaddress, mousecontrolport);
                        else
                        {
                            obMember.MouseControlEndpoint.Address = ipaddress;
                            obMember.MouseControlEndpoint.Port = mousecontrolport;
                        }

                        if (obMember.KeyboardControlEndpoint == null)
                            obMember.KeyboardControlEndpoint = new IPEndPoint(ipaddress, keyboardcontrolport);
                        else
                        {
                            obMember.KeyboardControlEndpoint.Address = ipaddress;
                            obMember.KeyboardControlEndpoint.Port = keyboardcontrolport;
                        }

                        if (obMember.VideoEndpoint == null)
                            obMember.VideoEndpoint = new IPEndPoint(ipaddress, videoport);
                        else
                        {
                            obMember.VideoEndpoint.Address = ipaddress;
                            obMember.VideoEndpoint.Port = videoport;
                        }

                        if (obMember.UDPMessageEndpoint == null)
                            obMember.UDPMessageEndpoint = new IPEndPoint(ipaddress, udpmessageport);
                        else
                        {
                            obMember.UDPMessageEndpoint.Address = ipaddress;
                            obMember.UDPMessageEndpoint.Port = udpmessageport;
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
        /// RouterEndpoint must already exist, because only its Address is set. Fresh server
        /// endpoints are then made for each channel on that address. An invalid IP string throws
        /// before any server endpoint changes, and the exception is caught. Pass needConnectUDP to
        /// connect the clients right away.
        /// </summary>
        public void IntializeRouteIPEndPoint(string strRouterIP, int messageport, int textport, int dataport, int resenddataport,
            int screenport, int udpmessageport, int audioport, int mousecontrolport, int keyboardcontrolport, int videoport,
            bool needConnectUDP)
        {
            try
            {
                RouterEndpoint.Address = IPAddress.Parse(strRouterIP);
                ServerMessageEndpoint = new IPEndPoint(RouterEndpoint.Address, messageport);
                ServerTextEndpoint = new IPEndPoint(RouterEndpoint.Address, textport);
                ServerDataEndpoint = new IPEndPoint(RouterEndpoint.Address, dataport);
                ServerResendDataEndpoint = new IPEndPoint(RouterEndpoint.Address, resenddataport);
                ServerScreenEndpoint = new IPEndPoint(RouterEndpoint.Address, screenport);
                ServerUDPMessageEndpoint = new IPEndPoint(RouterEndpoint.Address, udpmessageport);
                ServerAudioEndpoint = new IPEndPoint(RouterEndpoint.Address, audioport);
                ServerMouseControlEndpoint = new IPEndPoint(RouterEndpoint.Address, mousecontrolport);
                ServerKeyboardControlEndpoint = new IPEndPoint(RouterEndpoint.Address, keyboardcontrolport);
                ServerVideoEndpoint = new IPEndPoint(RouterEndpoint.Address, videoport);
                if (needConnectUDP)
                {
                    ConnectUDP();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Connects only when the text and UDP-message server endpoints are set and every other
        /// channel either has an endpoint or is marked not required in obClsSocketEnable. If
        /// obClsSocketEnable is null, every channel's endpoint is required. UdpClient.Connect fixes
        /// each client's default remote host, and an exception from one Connect skips the clients
        /// after it.
        /// </summary>
        public void ConnectUDP()
        {
            try
            {
                if (ServerTextEndpoint != null && ((obClsSocketEnable != null && !obClsSocketEnable.isDataRequired) || ServerDataEndpoint != null)
                    && ((obClsSocketEnable != null && !obClsSocketEnable.isResendDataRequired) || ServerResendDataEndpoint != null) &&
                    ((obClsSocketEnable != null && !obClsSocketEnable.isScreenRequired) || ServerScreenEndpoint != null) && ServerUDPMessageEndpoint != null &&
                    ((obClsSocketEnable != null && !obClsSocketEnable.isAudioRequired) || ServerAudioEndpoint != null) &&
                    ((obClsSocketEnable != null && !obClsSocketEnable.isMouseControlRequired) || ServerMouseControlEndpoint != null) &&
                    ((obClsSocketEnable != null && !obClsSocketEnable.isMouseControlRequired) || ServerMouseControlEndpoint != null) &&
                    ((obClsSocketEnable != null && !obClsSocketEnable.isKeyboardControlRequired) || ServerKeyboardControlEndpoint != null) &&
                    ((obClsSocketEnable != null && !obClsSocketEnable.isKeyboardControlRequired) || ServerKeyboardControlEndpoint != null) &&
                    ((obClsSocketEnable != null && !obClsSocketEnable.isVideoRequired) || ServerVideoEndpoint != null))
                {
                    // The text and message clients are not checked for an endpoint again, because
                    // the guard above already required both.
                    if (UDPTextClient != null)
                        UDPTextClient.Connect(ServerTextEndpoint);
                    if (UDPDataClient != null && ServerDataEndpoint != null)
                    {
                        UDPDataClient.Connect(ServerDataEndpoint);
                    }
                    if (UDPResendDataClient != null && ServerResendDataEndpoint != null)
                    {
                        UDPResendDataClient.Connect(ServerResendDataEndpoint);
                    }
                    if (UDPScreenClient != null && ServerScreenEndpoint != null)
                    {
                        UDPScreenClient.Connect(ServerScreenEndpoint);
                    }
                    if (UDPMessageClient != null)
                    {
                        UDPMessageClient.Connect(ServerUDPMessageEndpoint);
                    }
                    if (UDPAudioClient != null && ServerAudioEndpoint !=null)
                    {
                        UDPAudioClient.Connect(ServerAudioEndpoint);
                    }
                    if (UDPMouseControlClient != null && ServerMouseControlEndpoint != null)
                    {
                        UDPMouseControlClient.Connect(ServerMouseControlEndpoint);
                    }
                    if (UDPKeyboardControlClient != null && ServerKeyboardControlEndpoint != null)
                    {
                        UDPKeyboardControlClient.Connect(ServerKeyboardControlEndpoint);
                    }
                    if (UDPVideoClient != null && ServerVideoEndpoint != null)
                    {
                        UDPVideoClient.Connect(ServerVideoEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the toast on the dispatcher thread and waits for it. If dispatcher is null, the
        /// exception is caught and no toast appears.
        /// </summary>
        private void ShowToast(string strMessage)
        {
            try
            {
                dispatcher.Invoke(() =>
                {
                    try
                    {
                        Assets.ToastMessage.ShowMessage(strMessage, JiveLibData.strDisplayAppName);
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
    }
    #endregion
}
