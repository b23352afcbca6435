/*
 * Rebuilds every socket after a network change, and sends the private-call, mute, unmute and
 * audio-state notifications of a meeting session. It also tracks screen, video and control receive
 * state. Most requests set a shared pending field, flag or list entry, send a notification over
 * TCP, and start a background watcher. The watcher polls once a second through Sleep until
 * something clears the pending state or an attempt limit is reached; it then raises a failure
 * event and clears the state itself. Each watcher stops early once isClosingMeeting is set, and
 * CloseAllThread sets that flag and signals obSleepEvent. Each receive-state field has its own
 * lock object, and the duration timer and idle watcher report through events.
 */
using Microsoft.Win32;
using NAudio.CoreAudioApi;
using NAudio.Mixer;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using NAudio.Wave.SampleProviders;
using System.Threading;
using NAudio.Utils;

namespace JiveLib
{
    public partial class JiveLogic
    {
        /// <summary>
        /// Tears down and rebuilds all connection state on a background thread, ending with
        /// ConnectOrDisconnect(isBeforeAPICall), which receives the caller's flag unchanged. The
        /// method returns at once; the rebuild itself runs asynchronously.
        /// </summary>
        private void RestartSockets(bool isBeforeAPICall)
        {
            try
            {
                // isCheckingChangeofNetwork admits one rebuild at a time: a second call made while
                // a rebuild runs does nothing, and the worker's finally block clears the flag.
                if (!isCheckingChangeofNetwork)
                {
                    isCheckingChangeofNetwork = true;
                    // Raises evtShowProgress with true before the worker starts; nothing in this
                    // method raises it again with false.
                    evtShowProgress?.Invoke(null, true);
                    // Runs as a background thread, so it does not keep the process alive. It is
                    // not registered through AddThread, so CloseAllThread does not abort it.
                    System.Threading.Thread obThread = new System.Threading.Thread(delegate ()
                    {
                        try
                        {

                            onDebug?.Invoke(null, "Resetting Connection...");
                            System.Threading.Thread.Sleep(50);
                            int Description = 0;

                            // Screen and video sharing are stopped before any socket is closed,
                            // while the streams still have their old endpoints.
                            if (isScreenShareAvailable)
                            {
                                StopGotScreen(new object());
                            }

                            if (isVideoAvailable)
                            {
                                StopGotVideo(new object());
                            }


                            // Blocks the rebuild until InternetGetConnectedState reports a
                            // connection, checking once a second. With no connection this loop
                            // never ends, and the guard flag stays set for that whole time.
                            bool connected = InternetGetConnectedState(out Description, 0);
                            while (!connected)
                            {
                                System.Threading.Thread.Sleep(1000);
                                connected = InternetGetConnectedState(out Description, 0);
                            }

                            onDebug?.Invoke(null, "Resetting Internet available...");


                            // isRestartingProcess is set only after connectivity returns, so it
                            // marks the socket rebuild itself and not the wait for the network.
                            isRestartingProcess = true;

                            // When the chat was never set up, isBeforeConnectionRestart records
                            // that this restart happened before the first connection completed.
                            if (!isChatSetUp)
                            {
                                isBeforeConnectionRestart = true;
                            }

                            // evtResetFileManualEvent is raised with true here and with false
                            // further down, once the old sockets are closed and own details are
                            // cleared. File handling is told about the reset on both sides of the
                            // teardown.
                            evtResetFileManualEvent?.Invoke(null, true);


                            // evtResetConnectionMuteAudio fires only when audio is available and
                            // more than two session members are listed. With exactly two members,
                            // or fewer, audio is left as it is.
                            if (isAudioAvailable && lstPeerSessionMembers.Count > 2)  evtResetConnectionMuteAudio?.Invoke(null, null);


                            CloseSocket(false, true, false, false);
                           
                            // A fixed two-second pause separates closing the old sockets from
                            // clearing member data and creating new clients.
                            System.Threading.Thread.Sleep(2000);

                            onDebug?.Invoke(null, "Resetting After Close Socket...");

                            ClearSyncScreenMemberData();
                            ClearSyncVideoMemberData();


                            // Every endpoint and port held in obOwnDetails is blanked, so nothing
                            // from the old network is reused. lastnotification is restamped with
                            // the current tick count, not cleared.
                            obOwnDetails.connection = "";

                            obOwnDetails.DataEndpoint = null;
                            obOwnDetails.dataport = "";
                            obOwnDetails.ipaddress = "";
                            obOwnDetails.lastnotification = DateTime.Now.Ticks;
                            obOwnDetails.MessageEndpoint = null;
                            obOwnDetails.messageport = "";
                            obOwnDetails.udpmessageport = "";
                            obOwnDetails.network = "";
                            obOwnDetails.receivedFile = null;
                            obOwnDetails.ResendDataEndpoint = null;
                            obOwnDetails.resenddataport = "";
                            obOwnDetails.ScreenEndpoint = null;
                            obOwnDetails.screenport = "";

                            obOwnDetails.AudioEndpoint = null;
                            obOwnDetails.audioport = "";

                            obOwnDetails.MouseControlEndpoint = null;
                            obOwnDetails.KeyboardControlEndpoint = null;
                            obOwnDetails.mousecontrolport = "";
                            obOwnDetails.keyboardcontrolport = "";

                            obOwnDetails.VideoEndpoint = null;
                            obOwnDetails.videoport = "";

                            obOwnDetails.TextEndpoint = null;
                            obOwnDetails.UDPMessageEndpoint = null;
                            obOwnDetails.textport = "";

                            // isClosingMeeting is cleared and obSleepEvent reset before any new
                            // work starts. Without this, later Sleep calls would not wait their
                            // full time, and every watcher loop guarded by isClosingMeeting would
                            // exit immediately.
                            this.isClosingMeeting = false;
                            obSleepEvent.Reset();

                            evtResetFileManualEvent?.Invoke(null, false);


                            // The message and text UDP clients are always recreated. Each other
                            // UDP client is recreated when obClsSocketEnable is null or its
                            // matching flag is true. Example: with obClsSocketEnable set and
                            // isVideoRequired false, UDPVideoClient is not reassigned and keeps
                            // whatever it already held.
                            UDPMessageClient = new UdpClient();
                            UDPTextClient = new UdpClient();
                            if(obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isDataRequired))  UDPDataClient = new UdpClient();
                            if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isResendDataRequired)) UDPResendDataClient = new UdpClient();
                            if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isScreenRequired)) UDPScreenClient = new UdpClient();
                            if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isAudioRequired)) UDPAudioClient = new UdpClient();
                            if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isMouseControlRequired)) UDPMouseControlClient = new UdpClient();
                            if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isKeyboardControlRequired)) UDPKeyboardControlClient = new UdpClient();
                            if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isVideoRequired)) UDPVideoClient = new UdpClient();

                            // The TCP client is always recreated, whatever obClsSocketEnable says.
                            TCPClient = new TcpClient();

                            // Called after every client above has been assigned.
                            SetAllSocketsProperties();

                            // Clearing the local endpoints means each one is filled again during
                            // reconnection rather than left pointing at the old sockets.
                            LocalResendDataEP = null;
                            LocalScreenEP = null;
                            LocalTextEP = null;
                            LocalDataEP = null;
                            LocalAudioEP = null;
                            LocalMouseControlEP = null;
                            LocalKeyboardControlEP = null;
                            LocalVideoEP = null;
                            LocalUDPMessageEP = null;

                            // The router address is parsed again from strConnectionManagerIP. If
                            // that string is not a valid IP address, IPAddress.Parse throws
                            // FormatException; the catch below logs it and ConnectOrDisconnect is
                            // never reached.
                            RouterEndpoint.Address = IPAddress.Parse(strConnectionManagerIP);

                            // Every session and route-connection flag goes back to false, and
                            // gotMessageFromRoute to 0, so the reconnect starts from the same
                            // state as a first connection.
                            isChatSetUp = false;
                            isWaitToUpdateUI = false;
                            isRequestRec = false;
                            isTextRequestRec = false;

                            isRouteUDPMessageServerConnected = false;
                            isRouteMessageServerConnected = false;
                            isRouteTextServerConnected = false;
                            isRouteDataServerConnected = false;
                            isRouteResendDataServerConnected = false;
                            isRouteScreenServerConnected = false;
                            isRouteAudioServerConnected = false;
                            isRouteMouseControlServerConnected = false;
                            isRouteKeyboardControlServerConnected = false;
                            isRouteVideoServerConnected = false;

                            isStartingPeer = false;
                            isMemberDetailsAdded = false;
                            isGotOtherMemberDetails = false;
                            isStartConnection = false;
                            isStartedRouteSync = false;
                            isStartedSession = false;
                            isManuallyStartScreen = false;
                            isManuallyStartVideo = false;
                            gotMessageFromRoute = 0;

                            // The connection type is recomputed only after all old endpoint data
                            // is gone, so it reflects the network now in use.
                            obOwnDetails.connection = GetConnectionType();

                            onDebug?.Invoke(null, "Resetting Calling Connect...");


                            // Reconnection is started last, once sockets, endpoints and flags are
                            // fully reset.
                            ConnectOrDisconnect(isBeforeAPICall);

                        }
                        catch (System.Exception e)
                        {
                            System.Console.WriteLine(e.StackTrace);
                        }
                        finally
                        {
                            // Clearing the guard in finally means a failed rebuild still lets the
                            // next RestartSockets call run.
                            isCheckingChangeofNetwork = false;
                        }


                    });
                    obThread.IsBackground = true;
                    obThread.Start();
                }
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Asks the server over TCP to apply strAction to the member identified by strConectionId.
        /// The request is sent as a removemembers message carrying the current session number as
        /// its id. A failed send is only logged.
        /// </summary>
        public void RemoveMemberFromList(string strConectionId,string strAction)
        {
            try
            {
                
                    removemembers msg = new removemembers();
                    msg.connectionid = strConectionId;
                    msg.id = strPeerSessionNumber;
                    msg.action = strAction;
                    SendMessageTCP(msg);
                
                
        }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Registers a thread in lstAllThread, which CloseAllThread aborts on every call and then
        /// empties.
        /// </summary>
        public void AddThread(System.Threading.Thread td)
        {
            try
            {
                lstAllThread.Add(td);
            }
            catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
            finally { }

        }
        /// <summary>
        /// Registers a thread in lstThreadCloseAtlast. Those threads are aborted only when
        /// CloseAllThread is called with true, and the list is never cleared here.
        /// </summary>
        public void AddThreadCloseAtlast(System.Threading.Thread td)
        {
            try
            {
                lstThreadCloseAtlast.Add(td);
            }
            catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
            finally { }

        }
        public void RemoveThread(System.Threading.Thread td)
        {

        }
        /// <summary>
        /// Shuts down the registered threads in two steps. First it signals all loops to stop and
        /// waits one second, so they can exit on their own. Then it aborts any still alive.
        /// </summary>
        public void CloseAllThread(bool needToCloseThreadCloseAtlast)
        {
            try
            {
                // isClosingMeeting must be set before the events are signalled, so a watcher woken
                // early from Sleep sees the flag on its next loop check and exits.
                this.isClosingMeeting = true;
                obSleepEvent.Set();
                obSleepMakeConnectionEvent.Set();
                
                // One-second grace period before Abort. Loops that check isClosingMeeting get a
                // chance to finish cleanly first.
                System.Threading.Thread.Sleep(1000);
                foreach (System.Threading.Thread td in lstAllThread)
                {
                    if (td != null && td.IsAlive)
                    {
                        try
                        {
                            // An exception thrown by one Abort is logged per thread, so the
                            // remaining threads are still processed.
                            td.Abort();
                        }
                        catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                    }
                }
                // Threads in lstThreadCloseAtlast are spared unless needToCloseThreadCloseAtlast
                // is true.
                if (needToCloseThreadCloseAtlast)
                {
                    foreach (System.Threading.Thread td in lstThreadCloseAtlast)
                    {
                        if (td != null && td.IsAlive)
                        {
                            try
                            {
                                td.Abort();
                            }
                            catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                        }
                    }

                }
            }
            catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
            finally
            {
                // Only lstAllThread is emptied, even when an exception occurs.
                // lstThreadCloseAtlast keeps its entries for a later call with true.
                lstAllThread.Clear();
            }

        }

        /// <summary>
        /// Waits up to intMiliSeconds, but returns sooner when obSleepEvent is signalled. This is
        /// how CloseAllThread wakes every watcher loop below at once instead of waiting out the
        /// full second.
        /// </summary>
        public void Sleep(int intMiliSeconds)
        {
            try
            {
                obSleepEvent.WaitOne(intMiliSeconds, true);

            }
            catch (Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Starts a private call: the target member goes into obStratingPrivateCall, a
        /// startprivatecall notification carrying both ids is sent through the server, and the
        /// reply watcher starts. Another part of the class must clear obStratingPrivateCall for the
        /// call to count as answered.
        /// </summary>
        public void StartPrivateCall(PeerSessionMemberData obMemberData)
        {

            try
            {
                obStratingPrivateCall = obMemberData;
                notification msg = new notification();
                msg.action = "startprivatecall";
                msg.connectionid = obOwnDetails.id;
                msg.data = obMemberData.id;
                SendMessageThroughServerTCP(msg, obMemberData);

                WaitForAcceptDeclinePrivateCall();
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }

       

        /// <summary>
        /// Waits up to 35 one-second Sleep intervals, about 35 seconds, for obStratingPrivateCall
        /// to be cleared. The loop also stops early when the meeting closes.
        /// </summary>
        public void WaitForAcceptDeclinePrivateCall()
        {
            try
            {
                int intAttemp = 0;
                
                System.Threading.Thread obThread = new System.Threading.Thread(delegate ()
                {
                    try
                    {
                        while((!isClosingMeeting) && obStratingPrivateCall != null && intAttemp < 35)
                        {
                            Sleep(1000);
                            intAttemp++;

                        }

                        // The loop exits for three reasons, and the full condition is rechecked to
                        // tell them apart. Only a real timeout raises errorinstartprivatecall and
                        // clears the pending member. An answered call, where the field is null, or
                        // a closing meeting raises nothing.
                        if ((!isClosingMeeting) && obStratingPrivateCall != null && (intAttemp >= 35))
                        {
                            evtPrivateCall?.Invoke(obStratingPrivateCall, "errorinstartprivatecall");

                            obStratingPrivateCall = null;
                        }
                    }
                    catch(System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                    finally
                    {
                        this.RemoveThread(System.Threading.Thread.CurrentThread);
                    }
                });
                obThread.IsBackground = true;
                obThread.Start();
               
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Watches obAcceptDeclinePrivateCall with the same pattern but only 10 attempts, about 10
        /// seconds. On timeout it raises errorinstartprivatecall and clears the field.
        /// </summary>
        public void WaitForAckAcceptDeclinePrivateCall()
        {
            try
            {
                int intAttemp = 0;
              
                System.Threading.Thread obThread = new System.Threading.Thread(delegate ()
                {
                    try
                    {
                        while ((!isClosingMeeting) && obAcceptDeclinePrivateCall != null && intAttemp < 10)
                        {
                            Sleep(1000);
                            intAttemp++;
                        }
                        if ((!isClosingMeeting) && obAcceptDeclinePrivateCall != null && (intAttemp >= 10))
                        {
                            evtPrivateCall?.Invoke(obAcceptDeclinePrivateCall, "errorinstartprivatecall");
                            obAcceptDeclinePrivateCall = null;
                        }
                    }
                    catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                    finally
                    {
                        this.RemoveThread(System.Threading.Thread.CurrentThread);
                    }
                });
                obThread.IsBackground = true;
                obThread.Start();
                
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }



        /// <summary>
        /// Stores the caller in obAcceptDeclinePrivateCall, sends acceptprivatecall through the
        /// server, and starts the 10-second acknowledgement watcher.
        /// </summary>
        public void AcceptPrivateCall(PeerSessionMemberData obMemberData)
        {
            try
            {
                obAcceptDeclinePrivateCall = obMemberData;
                notification msg = new notification();
                msg.action = "acceptprivatecall";
                msg.connectionid = obOwnDetails.id;
                msg.data = obMemberData.id;
                SendMessageThroughServerTCP(msg, obMemberData);

                WaitForAckAcceptDeclinePrivateCall();
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }


        }
        /// <summary>
        /// Shares obAcceptDeclinePrivateCall and the same watcher with AcceptPrivateCall. Accepting
        /// or declining a second call before the first is acknowledged overwrites the pending
        /// member.
        /// </summary>
        public void DeclinePrivateCall(PeerSessionMemberData obMemberData)
        {

            try
            {
                obAcceptDeclinePrivateCall = obMemberData;
                notification msg = new notification();
                msg.action = "declineprivatecall";
                msg.connectionid = obOwnDetails.id;
                msg.data = obMemberData.id;
                SendMessageThroughServerTCP(msg, obMemberData);

                WaitForAckAcceptDeclinePrivateCall();
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }
        /// <summary>
        /// Sends the acknowledgement that the other side's watcher waits for. No pending field is
        /// set and no watcher is started.
        /// </summary>
        public void AckAcceptDeclinePrivateCall(PeerSessionMemberData obMemberData)
        {
            try
            {

                notification msg = new notification();
                msg.action = "ackacceptdeclineprivatecall";
                msg.connectionid = obOwnDetails.id;
                msg.data = obMemberData.id;
                SendMessageThroughServerTCP(msg, obMemberData);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Sends busyprivatecall back to a caller as a single message, with no pending state and no
        /// watcher.
        /// </summary>
        public void BusyPrivateCall(PeerSessionMemberData obMemberData)
        {
            try
            {
               
                notification msg = new notification();
                msg.action = "busyprivatecall";
                msg.connectionid = obOwnDetails.id;
                msg.data = obMemberData.id;
                SendMessageThroughServerTCP(msg, obMemberData);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }


        /// <summary>
        /// Marks obEndPrivateCall as pending, sends endprivatecall through the server, and waits up
        /// to 20 seconds for it to be cleared.
        /// </summary>
        public void EndPrivateCall(PeerSessionMemberData obMemberData)
        {
            try
            {
                obEndPrivateCall = obMemberData;
                notification msg = new notification();
                msg.action = "endprivatecall";
                msg.connectionid = obOwnDetails.id;
                msg.data = obMemberData.id;
                SendMessageThroughServerTCP(msg, obMemberData);

                WaitForAckEndPrivateCall();
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }


        }
        /// <summary>
        /// Sends ackendprivatecall to the member ending the call; only the send is done here.
        /// </summary>
        public void AckEndPrivateCall(PeerSessionMemberData obMemberData)
        {
            try
            {

                notification msg = new notification();
                msg.action = "ackendprivatecall";
                msg.connectionid = obOwnDetails.id;
                msg.data = obMemberData.id;
                SendMessageThroughServerTCP(msg, obMemberData);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Same polling pattern, with a 20-attempt limit. On timeout it raises
        /// errorinendprivatecall and clears obEndPrivateCall.
        /// </summary>
        public void WaitForAckEndPrivateCall()
        {
            try
            {
              
                System.Threading.Thread obThread = new System.Threading.Thread(delegate ()
                {
                    try
                    {
                        int intAttemp = 0;
                        while ((!isClosingMeeting) && obEndPrivateCall != null && intAttemp < 20)
                        {
                            Sleep(1000);
                            intAttemp++;
                        }
                        if ((!isClosingMeeting) && obEndPrivateCall != null && (intAttemp >= 20))
                        {
                            evtPrivateCall?.Invoke(obEndPrivateCall, "errorinendprivatecall");
                            obEndPrivateCall = null;
                        }

                    }
                    catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                    
                });
                obThread.IsBackground = true;
                obThread.Start();
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Sends requnmute from a background thread. isRequestedForUnMute is set before sending, so
        /// a reply can clear it even if it arrives before the watcher starts. The watcher runs only
        /// when needToWaitForAck is true.
        /// </summary>
        public void RequestUnmute(bool needToWaitForAck)
        {

            try
            {

                
                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {
                    isRequestedForUnMute = true;
                    notification msg = new notification();
                    msg.action = "requnmute";
                    msg.connectionid = obOwnDetails.id;

                    SendMessageTCP(msg);
                    // The thread argument is the boxed needToWaitForAck. The resend made from the
                    // watcher passes false, so it never starts a second watcher.
                    if((bool)obj)
                        WaitForAckRequestUnmute();

                }));
                obThread.IsBackground = true;
                obThread.Start(needToWaitForAck);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }

        /// <summary>
        /// Waits up to 20 seconds for isRequestedForUnMute to be cleared, sending the request again
        /// once along the way.
        /// </summary>
        public void WaitForAckRequestUnmute()
        {
            try
            {

               
                System.Threading.Thread obThread = new System.Threading.Thread(delegate ()
                {
                    try
                    {
                        int intAttemp = 0;
                        while ((!isClosingMeeting) && isRequestedForUnMute && intAttemp < 20)
                        {
                            Sleep(1000);
                            intAttemp++;
                            // At the tenth attempt the request is sent once more through
                            // RequestUnmute(false). Example: with no reply, sends happen at 0 s
                            // and about 10 s, and the watcher gives up after about 20 s.
                            if (intAttemp == 10)
                            {
                                RequestUnmute(false);
                            }
                        }
                        // On timeout the flag is cleared and evtRequestUnMute fires with "no". An
                        // answer that clears the flag first, or a closing meeting, raises nothing
                        // here.
                        if ((!isClosingMeeting) && isRequestedForUnMute && (intAttemp >= 20))
                        {
                           isRequestedForUnMute = false;
                            evtRequestUnMute?.Invoke(null, "no");

                        }

                    }
                    catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                    
                });
                obThread.IsBackground = true;
                obThread.Start();
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Mirror of RequestUnmute for reqmute, built on isRequestedForMute.
        /// </summary>
        public void RequestMute(bool needToWaitForAck)
        {

            try
            {

                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {
                    isRequestedForMute = true;
                    notification msg = new notification();
                    msg.action = "reqmute";
                    msg.connectionid = obOwnDetails.id;

                    SendMessageTCP(msg);
                    if ((bool)obj)
                        WaitForAckRequestMute();

                }));
                obThread.IsBackground = true;
                obThread.Start(needToWaitForAck);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }

        /// <summary>
        /// Same 20-attempt watcher with a resend at attempt 10, but on timeout it only clears
        /// isRequestedForMute and raises no event.
        /// </summary>
        public void WaitForAckRequestMute()
        {
            try
            {

                
                System.Threading.Thread obThread = new System.Threading.Thread(delegate ()
                {
                    try
                    {
                        int intAttemp = 0;
                        while ((!isClosingMeeting) && isRequestedForMute && intAttemp < 20)
                        {
                            Sleep(1000);
                            intAttemp++;
                            if (intAttemp == 10)
                            {
                                RequestMute(false);
                            }
                        }
                        if ((!isClosingMeeting) && isRequestedForMute && (intAttemp >= 20))
                        {
                            isRequestedForMute = false;
                        

                        }

                    }
                    catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                   
                });
                obThread.IsBackground = true;
                obThread.Start();
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Stores the new audio state in obOwnDetails, then sends it as an audiostate notification
        /// from a background thread, so the caller does not wait on the TCP send.
        /// </summary>
        public void UpadteAudioState(string strState)
        {

            try
            {
                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {
                    try
                    {
                        // obj is strState passed through Thread.Start; if strState is null,
                        // ToString throws here, and the catch logs it.
                        string strAudioState = obj.ToString();
                        obOwnDetails.audiostate = strAudioState;
                        notification msg = new notification();
                        msg.action = "audiostate";
                        msg.connectionid = obOwnDetails.id;
                        msg.data = strAudioState;


                        SendMessageTCP(msg);
                    }
                    catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                   
                }));
                obThread.IsBackground = true;
                obThread.Start(strState);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }

        /// <summary>
        /// Asks one member to mute. The member is recorded in lstRequestMemberMute, reqmembermute
        /// is sent through the server, and a 10-second watcher waits for the entry to be removed.
        /// </summary>
        public void RequestMemberMute(PeerSessionMemberData obMember)
        {

            try
            {

                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {

                    PeerSessionMemberData obMemberData = obj as PeerSessionMemberData;

                    // The list entry is added before the send, so a fast reply finds it present.
                    // Calling this twice for the same member adds two entries.
                    AddMemberInRequestMuteList(obMember);
                    notification msg = new notification();
                    msg.action = "reqmembermute";
                    msg.connectionid = obOwnDetails.id;
                    msg.data = obMemberData.id;


                    SendMessageThroughServerTCP(msg, obMemberData);
                    WaitForAckRequestMemberMute(obMemberData);
                   

                }));
                obThread.IsBackground = true;
                obThread.Start(obMember);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }

        /// <summary>
        /// Polls hasMemberInRequestMuteList by member id for up to 10 attempts. If the entry is
        /// still present after that, it removes the entry and raises evtAckRequestMemberMute with
        /// "unmute".
        /// </summary>
        public void WaitForAckRequestMemberMute(PeerSessionMemberData obMember)
        {
            try
            {
                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {
                    try
                    {
                        PeerSessionMemberData obMemberDatas = obj as PeerSessionMemberData;
                        int intAttemp = 0;
                        while ((!isClosingMeeting) && hasMemberInRequestMuteList(obMemberDatas.id) && intAttemp < 10)
                        {
                            Sleep(1000);
                            intAttemp++;
                        }
                        // The entry was checked by id, but RemoveMemberFromRequestMuteList removes
                        // it with List.Remove. List.Remove matches using the type's Equals, and
                        // each call removes at most one entry.
                        if ((!isClosingMeeting) && hasMemberInRequestMuteList(obMemberDatas.id) && (intAttemp >= 10))
                        {
                            RemoveMemberFromRequestMuteList(obMemberDatas);
                            evtAckRequestMemberMute?.Invoke(obMemberDatas, "unmute");

                        }

                    }
                    catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                   
                }));
                obThread.IsBackground = true;
                obThread.Start(obMember);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Sends responsemembermute carrying the given connection id, sets isRequestedForMute, and
        /// reuses WaitForAckRequestMute.
        /// </summary>
        public void ResponseMemberMute(string connectionId)
        {

            try
            {
                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {
                    isRequestedForMute = true;
                    notification msg = new notification();
                    msg.action = "responsemembermute";
                    msg.connectionid = obOwnDetails.id;

                    msg.data = obj.ToString();
                    SendMessageTCP(msg);
                    // The watcher's resend at attempt 10 goes through RequestMute, so the second
                    // message sent is reqmute, not responsemembermute.
                    WaitForAckRequestMute();

                }));
                obThread.IsBackground = true;
                obThread.Start(connectionId);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }

        /// <summary>
        /// Unmute counterpart of RequestMemberMute, using lstRequestMemberUnMute. The request goes
        /// out with SendMessageTCP instead of SendMessageThroughServerTCP.
        /// </summary>
        public void RequestMemberUnMute(PeerSessionMemberData obMember)
        {

            try
            {

                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {

                    PeerSessionMemberData obMemberData = obj as PeerSessionMemberData;

                    AddMemberInRequestUnMuteList(obMember);
                    notification msg = new notification();
                    msg.action = "reqmemberunmute";
                    msg.connectionid = obOwnDetails.id;
                    msg.data = obMemberData.id;


                    SendMessageTCP(msg);
                    WaitForAckRequestMemberUnMute(obMemberData);


                }));
                obThread.IsBackground = true;
                obThread.Start(obMember);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }

        /// <summary>
        /// Polls hasMemberInRequestUnMuteList for up to 10 attempts. On timeout it removes the
        /// entry and raises evtAckRequestMemberUnMute with "mute".
        /// </summary>
        public void WaitForAckRequestMemberUnMute(PeerSessionMemberData obMember)
        {
            try
            {
                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {
                    try
                    {
                        PeerSessionMemberData obMemberDatas = obj as PeerSessionMemberData;
                        int intAttemp = 0;
                        while ((!isClosingMeeting) && hasMemberInRequestUnMuteList(obMemberDatas.id) && intAttemp < 10)
                        {
                            Sleep(1000);
                            intAttemp++;
                        }
                        if ((!isClosingMeeting) && hasMemberInRequestUnMuteList(obMemberDatas.id) && (intAttemp >= 10))
                        {
                            RemoveMemberFromRequestUnMuteList(obMemberDatas);
                            evtAckRequestMemberUnMute?.Invoke(obMemberDatas, "mute");

                        }

                    }
                    catch (System.Exception err) { System.Console.WriteLine(err.StackTrace); }
                   
                }));
                obThread.IsBackground = true;
                obThread.Start(obMember);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Sends responsememberunmute with the given id, sets isRequestedForUnMute, and reuses
        /// WaitForAckRequestUnmute. Its resend at attempt 10 sends requnmute.
        /// </summary>
        public void ResponseMemberUnMute(string connectionId)
        {

            try
            {
                System.Threading.Thread obThread = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object obj) {
                    isRequestedForUnMute = true;
                    notification msg = new notification();
                    msg.action = "responsememberunmute";
                    msg.connectionid = obOwnDetails.id;

                    msg.data = obj.ToString();
                    SendMessageTCP(msg);
                    WaitForAckRequestUnmute();

                }));
                obThread.IsBackground = true;
                obThread.Start(connectionId);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }

        }

        
        /// <summary>
        /// Returns true when any pending mute request has this id. The check runs under
        /// lockRequestMemberMute, the same lock used by the add and remove methods below. The false
        /// after finally is reached only if Find throws.
        /// </summary>
        bool hasMemberInRequestMuteList(string strConnectionId)
        {
            bool boolResponse = false;
            System.Threading.Monitor.Enter(lockRequestMemberMute);
            try
            {
                return (lstRequestMemberMute.Find(delegate (PeerSessionMemberData obMemberData)
                {
                    return obMemberData.id == strConnectionId;
                }) != null);


            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockRequestMemberMute);
            }
            return boolResponse;

        }
        /// <summary>
        /// Appends under lockRequestMemberMute, with no duplicate check.
        /// </summary>
        void AddMemberInRequestMuteList(PeerSessionMemberData obMember)
        {
            System.Threading.Monitor.Enter(lockRequestMemberMute);
            try
            {

                lstRequestMemberMute.Add(obMember);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockRequestMemberMute);
            }

        }

        /// <summary>
        /// Removes one matching entry under lockRequestMemberMute; a member not in the list leaves
        /// it unchanged.
        /// </summary>
        void RemoveMemberFromRequestMuteList(PeerSessionMemberData obMember)
        {
            System.Threading.Monitor.Enter(lockRequestMemberMute);
            try
            {

                lstRequestMemberMute.Remove(obMember);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockRequestMemberMute);
            }

        }
        /// <summary>
        /// Unmute counterpart of hasMemberInRequestMuteList, guarded by lockRequestMemberUnMute.
        /// </summary>
        bool hasMemberInRequestUnMuteList(string strConnectionId)
        {
            bool boolResponse = false;
            System.Threading.Monitor.Enter(lockRequestMemberUnMute);
            try
            {
                return (lstRequestMemberUnMute.Find(delegate (PeerSessionMemberData obMemberData)
                {
                    return obMemberData.id == strConnectionId;
                }) != null);


            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockRequestMemberUnMute);
            }
            return boolResponse;

        }
        /// <summary>
        /// Appends under lockRequestMemberUnMute, with no duplicate check.
        /// </summary>
        void AddMemberInRequestUnMuteList(PeerSessionMemberData obMember)
        {
            System.Threading.Monitor.Enter(lockRequestMemberUnMute);
            try
            {

                lstRequestMemberUnMute.Add(obMember);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockRequestMemberUnMute);
            }

        }

        /// <summary>
        /// Removes one matching entry under lockRequestMemberUnMute.
        /// </summary>
        void RemoveMemberFromRequestUnMuteList(PeerSessionMemberData obMember)
        {
            System.Threading.Monitor.Enter(lockRequestMemberUnMute);
            try
            {

                lstRequestMemberUnMute.Remove(obMember);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockRequestMemberUnMute);
            }

        }













        /// <summary>
        /// Sets the screen-receiving flag under obScreenReceiving and raises
        /// evtScreenShareRecieveing with the new value.
        /// </summary>
        public void SetScreenShareReceiving(bool isScreenShareReceiving)
        {
            lock (obScreenReceiving)
            {
                this.isScreenShareReceiving = isScreenShareReceiving;
                // The event is raised while the lock is held. A handler on another thread that
                // calls GetScreenShareReceiving blocks until this setter finishes; the same thread
                // can re-enter because the Monitor is reentrant.
                evtScreenShareRecieveing?.Invoke(this, isScreenShareReceiving);
                // Turning screen receiving off also clears the member being controlled and stops
                // control sending, so remote control ends together with the screen stream.
                if (!isScreenShareReceiving)
                {
                    this.obControlLogic.obMemberControlRecieving = null;
                    isControlSending = false;
                }
            }
        }
        public bool GetScreenShareReceiving()
        {
            lock (obScreenReceiving)
            {
                return this.isScreenShareReceiving;
            }
        }

        /// <summary>
        /// Screen receive flag, member and time each have their own lock object, so reading one
        /// never waits on an update to another.
        /// </summary>
        public void SetScreenReceivingMember(PeerSessionMemberData obMember)
        {
            lock (obScreenByteReceiveMember)
            {
                obScreenReceivingMember = obMember;
            }
        }
        public PeerSessionMemberData GetScreenReceivingMember()
        {
            lock (obScreenByteReceiveMember)
            {
                return obScreenReceivingMember;
            }
        }



        /// <summary>
        /// Stores a long timestamp; its unit comes from the caller.
        /// </summary>
        public void SetScreenReceivingTime(long obScreenReceivingTime)
        {
            lock (obScreenByteReceiveTime)
            {
                this.obScreenReceivingTime = obScreenReceivingTime;
            }
        }
        public long GetScreenReceivingTime()
        {
            lock (obScreenByteReceiveTime)
            {
                return obScreenReceivingTime;
            }
        }


        /// <summary>
        /// Unlike the screen and video setters, this raises no event.
        /// </summary>
        public void SetControlReceiving(bool isControlReceiving)
        {
            lock (obControlReceiving)
            {
                this.isControlReceiving = isControlReceiving;

            }
        }
        public bool GetControlReceiving()
        {
            lock (obControlReceiving)
            {
                return this.isControlReceiving;
            }
        }







        /// <summary>
        /// Sets the video-receiving flag under obVideoReceiving and raises evtVideoRecieveing with
        /// the new value while still holding the lock.
        /// </summary>
        public void SetVideoReceiving(bool isVideoReceiving)
        {
            lock (obVideoReceiving)
            {
                this.isVideoReceiving = isVideoReceiving;
                evtVideoRecieveing?.Invoke(this, isVideoReceiving);
            }
        }
        public bool GetVideoReceiving()
        {
            lock (obVideoReceiving)
            {
                return this.isVideoReceiving;
            }
        }

        /// <summary>
        /// Video receive member, guarded by its own obVideoByteReceiveMember lock.
        /// </summary>
        public void SetVideoReceivingMember(PeerSessionMemberData obMember)
        {
            lock (obVideoByteReceiveMember)
            {
                obVideoReceivingMember = obMember;
            }
        }
        public PeerSessionMemberData GetVideoReceivingMember()
        {
            lock (obVideoByteReceiveMember)
            {
                return obVideoReceivingMember;
            }
        }



        /// <summary>
        /// Video counterpart of SetScreenReceivingTime, guarded by obVideoByteReceiveTime.
        /// </summary>
        public void SetVideoReceivingTime(long obVideoReceivingTime)
        {
            lock (obVideoByteReceiveTime)
            {
                this.obVideoReceivingTime = obVideoReceivingTime;
            }
        }
        public long GetVideoReceivingTime()
        {
            lock (obVideoByteReceiveTime)
            {
                return obVideoReceivingTime;
            }
        }


        /// <summary>
        /// Creates and starts the meeting-duration timer only once; later calls find it already set
        /// and do nothing.
        /// </summary>
        public void StartDurationTimer()
        {
            try
            {
                if (meetingDuration == null)
                {
                    // A DispatcherTimer raises Tick on the dispatcher of the thread that created
                    // it, so this method must run on the thread whose dispatcher should handle the
                    // updates.
                    meetingDuration = new DispatcherTimer();
                    meetingDuration.Interval = TimeSpan.FromSeconds(1);
                    meetingDuration.Tick += MeetingDuration_Tick;
                    // The start point is stored as time of day, not as a full date and time, so
                    // elapsed time is a difference of clock times.
                    meetingDurationValueinSec = DateTime.Now.TimeOfDay;
                    meetingDuration.Start();
                }


            }catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Once a second, formats the elapsed time as HH:mm:ss and passes it to OnUpadteDuration.
        /// </summary>
        private void MeetingDuration_Tick(object sender, System.EventArgs e)
        {
            try
            {
                TimeSpan now = DateTime.Now.TimeOfDay;


                // Example: start 10:15:30, now 11:20:05, gives a difference of 1 h 4 min 35 s,
                // formatted "01:04:35".
                TimeSpan dif = now - meetingDurationValueinSec;


                string strHour = dif.Hours.ToString("00");
                string strMin = dif.Minutes.ToString("00");
                string strSec = dif.Seconds.ToString("00");

                string strTime = strHour + ":" + strMin + ":" + strSec;

                OnUpadteDuration?.Invoke(this, strTime);
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Starts idle tracking only for a member or cohost whose matching setting allows it. The
        /// loop first shows an idle notice, then raises OnTimeOut once the idle time passes the
        /// removal limit.
        /// </summary>
        public void StartIdleNotification()
        {
            try
            {

                if ((canNotifyidleMember && obOwnDetails.type == "member") || (canNotifyidleCohost && obOwnDetails.type == "cohost"))
                {
                    // lgLastMessageForIdle is set only when it is still 0, so a value already
                    // stored elsewhere is kept as the idle starting point.
                    if (lgLastMessageForIdle == 0)
                        lgLastMessageForIdle = DateTime.Now.Ticks;

                    System.Threading.Thread obThread = new System.Threading.Thread(delegate ()
                    {
                        try
                        {
                            while (!this.isClosingMeeting)
                            {
                                // Idle time is measured from lgLastMessageForIdle in ticks of 100
                                // ns, and TimeSpan.FromTicks converts it to seconds.
                                long lgIdleDif = DateTime.Now.Ticks - lgLastMessageForIdle;

                                // The notice is shown only while lgIdleNotifyTime is 0, so it
                                // appears once per idle period. Example: with idleNotifyTime 60
                                // and idleRemoveTime 120, the notice appears at about 60 s of
                                // idleness.
                                if (lgIdleNotifyTime == 0 && TimeSpan.FromTicks(lgIdleDif).TotalSeconds >= idleNotifyTime)
                                {

                                    // dispatcher.Invoke is synchronous: the loop waits until the
                                    // notice has been added on the UI thread.
                                    dispatcher.Invoke(new Action(() =>
                                    {
                                        try
                                        {
                                            this.obTextSendingLogic.AddNotificationForIdle();
                                        }
                                        catch (System.Exception err)
                                        {
                                            System.Console.WriteLine(err.StackTrace);
                                        }
                                    }));
                                    // A nonzero lgIdleNotifyTime marks that the notice was shown
                                    // and turns on the timeout check below.
                                    lgIdleNotifyTime = DateTime.Now.Ticks;


                                }
                                // Both limits are measured from the same last-message time, not
                                // from when the notice appeared. In the example, OnTimeOut fires
                                // at about 120 s and then on every later pass while the condition
                                // holds.
                                if (lgIdleNotifyTime > 0 && TimeSpan.FromTicks(lgIdleDif).TotalSeconds >= idleRemoveTime)
                                {
                                   
                                    OnTimeOut?.Invoke(null, null);
                                   
                                }
                                // Sleep returns early when obSleepEvent is signalled, so closing
                                // the meeting ends this loop without waiting out the full second.
                                this.Sleep(1000);
                            }

                        }
                        catch (System.Exception err)
                        {
                            System.Console.WriteLine(err.StackTrace);
                        }

                    });
                    obThread.IsBackground = true;
                    obThread.Start();
                }
            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.StackTrace);
            }
        }
    }

}
