/*
 * Brings up a meeting client's network channels and keeps them alive. A chain of background
 * threads registers one UDP channel after another with the server at ServerEndpoint. Each stage
 * waits until its port field in obOwnDetails is filled, then starts the next stage, in the order
 * resend data, screen, video, mouse control, keyboard control and audio, ending in either text
 * sync or ConnectUDP. A stage that gets no port within its attempts calls RestartSockets instead
 * of going on, and every hand-off first resets the shared obSleepMakeConnectionEvent.
 * StartConnectionWithClient then handshakes with peers and sends periodic live probes, directly or
 * routed through the server by connection id, through TCP framing helpers that serialize writes
 * under a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;


namespace JiveLib
{
    public partial class JiveLogic
    {
        /// <summary>
        /// First stage of the channel chain. It runs on a new background thread and returns at
        /// once. An exception inside the thread is only printed, which ends the chain with no
        /// restart.
        /// </summary>
        private void SyncWithConnectionMangerByResendData()
        {
            try
            {
                // Counts registration attempts. The loop runs while this is at most 10, so there
                // are up to 11 sends with up to 2 s of waiting after each, roughly 22 s before the
                // stage gives up.
                int intAttemp = 0;

                //Sync with connmanger
                var workerObject = new Thread(() =>
                {
                    try
                    {
                        // A null obClsSocketEnable means every channel is wanted. Otherwise the
                        // stage is skipped when isResendDataRequired is false, and the chain goes
                        // straight to the screen stage.
                        if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isResendDataRequired))
                        {

                            // The client is created only when the field is null; an existing
                            // client is reused as it is.
                            if (UDPResendDataClient == null)
                            {
                                UDPResendDataClient = new UdpClient();
                            }


                            // Stops as soon as resenddataport is non-empty, when the meeting
                            // starts closing, or when attempts run out. This method never fills
                            // the port itself.
                            while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.resenddataport) && intAttemp <= 10)
                            {
                                if (onDebug != null) onDebug(null, "Sync Resend Data");
                                // The registration is sent again on every pass, so a lost datagram
                                // is simply retried on the next round.
                                SendResendDataUDP(ServerEndpoint);

                                // Read on every pass after the send. An unbound socket has no
                                // local endpoint until it is bound or sends, so the cast value can
                                // be null before that.
                                LocalResendDataEP = (IPEndPoint)UDPResendDataClient.Client.LocalEndPoint;

                                // The flag and its debug message are raised only on the first pass
                                // where the flag is still false.
                                if (!ResendDataUDPListen)
                                {
                                    if (onDebug != null) onDebug(null, "Start Resend Rec");
                                    ResendDataUDPListen = true;
                                }

                                // Waits up to 2 s on the shared event. A signal ends the wait
                                // early, so the loop checks the port again at once. The true
                                // argument exits the synchronization context before the wait.
                                obSleepMakeConnectionEvent.WaitOne(2000, true);
                                intAttemp++;
                            }

                            // Failure case: no port and the meeting is not closing. RestartSockets
                            // gets true only when obOwnDetails.id is still empty.
                            if (!isClosingMeeting && (string.IsNullOrEmpty(obOwnDetails.resenddataport)))
                            {
                                RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                            }
                            else
                            {
                                // Reset before the hand-off, so a signal left on the shared event
                                // does not make the next stage's first waits return at once.
                                obSleepMakeConnectionEvent.Reset();

                                // Starts the next stage on its own new thread; this worker then
                                // ends.
                                SyncWithConnectionMangerByScreen();
                            }
                        }
                        else
                        {
                            // Stage disabled: the event is reset the same way before moving on, so
                            // the skip behaves like a success.
                            obSleepMakeConnectionEvent.Reset();

                            SyncWithConnectionMangerByScreen();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the stack trace is printed. No restart follows, so the chain stops
                        // at this stage.
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {

                    }
                });
                workerObject.IsBackground = true;
                workerObject.Start();
            }
            catch (Exception ex)
            {
                // Guards only the creation and start of the thread; errors inside the worker are
                // caught within it.
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Second stage, with the same pattern as the resend data stage. With manuallyInitialize
        /// true, it runs even when screen is disabled. On that path it neither restarts on failure
        /// nor continues the chain; it connects the screen client to ServerScreenEndpoint once a
        /// port is known.
        /// </summary>
        public void SyncWithConnectionMangerByScreen(bool manuallyInitialize = false)
        {
            try
            {
                int intAttemp = 0;

                //Sync with connmanger
                var workerObject = new Thread(() =>
                {
                    try
                    {
                        // The manual flag overrides both a disabled screen channel and the default
                        // of obClsSocketEnable.
                        if ((obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isScreenRequired)) || manuallyInitialize)
                        {

                            if (UDPScreenClient == null)
                            {
                                // A new client gets NAT traversal, an unrestricted IP protection
                                // level, address reuse and a 10 s send timeout. These options are
                                // set only when the client is created here.
                                UDPScreenClient = new UdpClient();
                                UDPScreenClient.AllowNatTraversal(true);
                                UDPScreenClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                                UDPScreenClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                                UDPScreenClient.Client.SendTimeout = 10000;
                                // Manual path only: marks screen as wanted, so later checks of
                                // isScreenRequired, such as the probes in
                                // StartConnectionWithClient, include it. This happens only when
                                // the client is new.
                                if (manuallyInitialize)
                                {
                                    obClsSocketEnable.isScreenRequired = true;
                                }
                            }


                            // If the screen port is already known, no registration is sent and the
                            // code goes straight to the branch below.
                            while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.screenport) && intAttemp <= 10)
                            {
                                if (onDebug != null) onDebug(null, "Sync Screen");
                                SendScreenUDP(ServerEndpoint);

                                LocalScreenEP = (IPEndPoint)UDPScreenClient.Client.LocalEndPoint;


                                if (!ScreenUDPListen)
                                {
                                    if (onDebug != null) onDebug(null, "Start Screen Rec");
                                    ScreenUDPListen = true;
                                }

                                obSleepMakeConnectionEvent.WaitOne(2000, true);
                                intAttemp++;
                            }

                            // On the manual path a failure just ends this thread; the chain and
                            // the other sockets are left alone.
                            if (!isClosingMeeting && (string.IsNullOrEmpty(obOwnDetails.screenport)))
                            {
                                if (!manuallyInitialize) RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                            }
                            else
                            {
                                if (!manuallyInitialize)
                                {

                                    obSleepMakeConnectionEvent.Reset();

                                    SyncWithConnectionMangerByVideo();
                                }
                                else
                                {
                                    // Connect gives the client a default remote host, so later
                                    // UdpClient.Send calls without an endpoint go to the server's
                                    // screen endpoint. The step is skipped if either object is
                                    // null.
                                    if (UDPScreenClient != null && ServerScreenEndpoint != null)
                                        UDPScreenClient.Connect(ServerScreenEndpoint);


                                }
                            }
                        }
                        else
                        {
                            obSleepMakeConnectionEvent.Reset();

                            SyncWithConnectionMangerByVideo();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {

                    }
                });
                workerObject.IsBackground = true;
                workerObject.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Third stage. It mirrors the screen stage for video, with no debug messages, and
        /// continues to mouse control, or with manuallyInitialize connects to ServerVideoEndpoint
        /// instead.
        /// </summary>
        public void SyncWithConnectionMangerByVideo(bool manuallyInitialize = false)
        {
            try
            {
                int intAttemp = 0;

                //Sync with connmanger
                var workerObject = new Thread(() =>
                {
                    try
                    {
                        // Same rule as the screen stage: the manual flag forces the stage even
                        // when video is disabled.
                        if ((obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isVideoRequired)) || manuallyInitialize)
                        {

                            if (UDPVideoClient == null)
                            {
                                UDPVideoClient = new UdpClient();
                                UDPVideoClient.AllowNatTraversal(true);
                                UDPVideoClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                                UDPVideoClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                                UDPVideoClient.Client.SendTimeout = 10000;
                                if (manuallyInitialize)
                                {
                                    // Manual path on a newly created client only: turns video on
                                    // for later isVideoRequired checks.
                                    obClsSocketEnable.isVideoRequired = true;
                                }
                            }


                            // The same limit of 11 registration rounds, each followed by a wait of
                            // up to 2 s, applies to the video port.
                            while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.videoport) && intAttemp <= 10)
                            {
                                SendVideoUDP(ServerEndpoint);

                                LocalVideoEP = (IPEndPoint)UDPVideoClient.Client.LocalEndPoint;

                                if (!VideoUDPListen)
                                {
                                    VideoUDPListen = true;
                                }

                                obSleepMakeConnectionEvent.WaitOne(2000, true);
                                intAttemp++;
                            }

                            if (!isClosingMeeting && (string.IsNullOrEmpty(obOwnDetails.videoport)))
                            {
                                // With manuallyInitialize false, a missing video port restarts the
                                // sockets. On the manual path the thread just ends.
                                if (!manuallyInitialize) RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                            }
                            else
                            {
                                if (!manuallyInitialize)
                                {

                                    obSleepMakeConnectionEvent.Reset();

                                    SyncWithConnectionMangerByMouseControl();
                                }
                                else
                                {
                                    // Makes ServerVideoEndpoint the default remote host of the
                                    // video client; this happens only on the manual path.
                                    if (UDPVideoClient != null && ServerVideoEndpoint != null)
                                        UDPVideoClient.Connect(ServerVideoEndpoint);


                                }
                            }
                        }
                        else
                        {
                            obSleepMakeConnectionEvent.Reset();

                            SyncWithConnectionMangerByMouseControl();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {

                    }
                });
                workerObject.IsBackground = true;
                workerObject.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Fourth stage, the same pattern for mouse control. It continues to keyboard control, or
        /// with manuallyInitialize connects to ServerMouseControlEndpoint instead.
        /// </summary>
        public void SyncWithConnectionMangerByMouseControl(bool manuallyInitialize = false)
        {
            try
            {
                int intAttemp = 0;

                //Sync with connmanger
                var workerObject = new Thread(() =>
                {
                    try
                    {
                        if ((obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isMouseControlRequired)) || manuallyInitialize)
                        {

                            if (UDPMouseControlClient == null)
                            {
                                UDPMouseControlClient = new UdpClient();
                                UDPMouseControlClient.AllowNatTraversal(true);
                                UDPMouseControlClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                                UDPMouseControlClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                                UDPMouseControlClient.Client.SendTimeout = 10000;
                                if (manuallyInitialize)
                                {
                                    // Manual path on a newly created client only: turns mouse
                                    // control on for later isMouseControlRequired checks.
                                    obClsSocketEnable.isMouseControlRequired = true;
                                }
                            }


                            // Polls mousecontrolport with the same limits as the earlier stages:
                            // at most 11 sends, each followed by a wait of up to 2 s.
                            while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.mousecontrolport) && intAttemp <= 10)
                            {
                                SendMouseControlUDP(ServerEndpoint);

                                LocalMouseControlEP = (IPEndPoint)UDPMouseControlClient.Client.LocalEndPoint;

                                if (!MouseControlUDPListen)
                                {
                                    MouseControlUDPListen = true;
                                }

                                obSleepMakeConnectionEvent.WaitOne(2000, true);
                                intAttemp++;
                            }

                            if (!isClosingMeeting && (string.IsNullOrEmpty(obOwnDetails.mousecontrolport)))
                            {
                                if (!manuallyInitialize) RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                            }
                            else
                            {
                                if (!manuallyInitialize)
                                {

                                    obSleepMakeConnectionEvent.Reset();

                                    SyncWithConnectionMangerByKeyboardControl();
                                }
                                else
                                {
                                    // Sets the server's mouse control endpoint as the default
                                    // remote host once the port is known.
                                    if (UDPMouseControlClient != null && ServerMouseControlEndpoint != null)
                                        UDPMouseControlClient.Connect(ServerMouseControlEndpoint);


                                }
                            }
                        }
                        else
                        {
                            obSleepMakeConnectionEvent.Reset();

                            SyncWithConnectionMangerByKeyboardControl();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {

                    }
                });
                workerObject.IsBackground = true;
                workerObject.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Fifth stage, the same pattern for keyboard control. It continues to the audio stage, the
        /// last in the chain, or with manuallyInitialize connects to ServerKeyboardControlEndpoint
        /// instead.
        /// </summary>
        public void SyncWithConnectionMangerByKeyboardControl(bool manuallyInitialize = false)
        {
            try
            {
                int intAttemp = 0;

                //Sync with connmanger
                var workerObject = new Thread(() =>
                {
                    try
                    {
                        if ((obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isKeyboardControlRequired)) || manuallyInitialize)
                        {

                            if (UDPKeyboardControlClient == null)
                            {
                                UDPKeyboardControlClient = new UdpClient();
                                UDPKeyboardControlClient.AllowNatTraversal(true);
                                UDPKeyboardControlClient.Client.SetIPProtectionLevel(IPProtectionLevel.Unrestricted);
                                UDPKeyboardControlClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                                UDPKeyboardControlClient.Client.SendTimeout = 10000;
                                if (manuallyInitialize)
                                {
                                    // Manual path on a newly created client only: turns keyboard
                                    // control on for later isKeyboardControlRequired checks.
                                    obClsSocketEnable.isKeyboardControlRequired = true;
                                }
                            }


                            while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.keyboardcontrolport) && intAttemp <= 10)
                            {
                                SendKeyboardControlUDP(ServerEndpoint);

                                LocalKeyboardControlEP = (IPEndPoint)UDPKeyboardControlClient.Client.LocalEndPoint;

                                if (!KeyboardControlUDPListen)
                                {
                                    KeyboardControlUDPListen = true;
                                }

                                obSleepMakeConnectionEvent.WaitOne(2000, true);
                                intAttemp++;
                            }

                            if (!isClosingMeeting && (string.IsNullOrEmpty(obOwnDetails.keyboardcontrolport)))
                            {
                                // The restart argument is the same as in every stage: true only
                                // while the server has not given this client an id.
                                if (!manuallyInitialize) RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                            }
                            else
                            {
                                if (!manuallyInitialize)
                                {

                                    obSleepMakeConnectionEvent.Reset();

                                    SyncWithConnectionMangerByAudio();
                                }
                                else
                                {
                                    // Makes ServerKeyboardControlEndpoint the default remote host
                                    // of the keyboard client on the manual path.
                                    if (UDPKeyboardControlClient != null && ServerKeyboardControlEndpoint != null)
                                        UDPKeyboardControlClient.Connect(ServerKeyboardControlEndpoint);


                                }
                            }
                        }
                        else
                        {
                            obSleepMakeConnectionEvent.Reset();

                            SyncWithConnectionMangerByAudio();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {

                    }
                });
                workerObject.IsBackground = true;
                workerObject.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Last UDP stage. It is private and has no manual mode. Unlike the earlier stages, it
        /// decides between finishing setup and going on to the text channel stage.
        /// </summary>
        private void SyncWithConnectionMangerByAudio()
        {
            try
            {
                int intAttemp = 0;

                //Sync with connmanger
                var workerObject = new Thread(() =>
                {
                    try
                    {
                        if (obClsSocketEnable == null || (obClsSocketEnable != null && obClsSocketEnable.isAudioRequired))
                        {

                            if (UDPAudioClient == null)
                            {
                                // Created without the NAT traversal, protection level, reuse and
                                // timeout options that the screen, video and control clients get.
                                UDPAudioClient = new UdpClient();
                            }


                            // Waits for audioport in the same way, at most 11 sends with waits of
                            // up to 2 s, and logs each pass through onDebug.
                            while (!isClosingMeeting && string.IsNullOrEmpty(obOwnDetails.audioport) && intAttemp <= 10)
                            {
                                if (onDebug != null) onDebug(null, "Sync Audio");
                                SendAudioUDP(ServerEndpoint);

                                LocalAudioEP = (IPEndPoint)UDPAudioClient.Client.LocalEndPoint;

                                if (!AudioUDPListen)
                                {
                                    if (onDebug != null) onDebug(null, "Start Audio Rec");
                                    AudioUDPListen = true;
                                }

                                obSleepMakeConnectionEvent.WaitOne(2000, true);
                                intAttemp++;
                            }

                            // No audio port after all attempts, and not closing: restart, with
                            // true only when the client still has no id.
                            if (!isClosingMeeting && (string.IsNullOrEmpty(obOwnDetails.audioport)))
                            {
                                RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                            }
                            else
                            {
                                // Setup finishes here only when the text port is already known and
                                // the meeting is not closing. In every other case, including while
                                // closing, the text stage runs next.
                                if (!isClosingMeeting && !string.IsNullOrEmpty(obOwnDetails.textport))
                                {
                                    obSleepMakeConnectionEvent.Reset();

                                    // ConnectUDP is skipped only for a member whose type is host
                                    // and whose strPeerSessionNumber is empty. Any other type, or
                                    // a host with a session number, connects.
                                    if (!(obOwnDetails.type == "host") || !string.IsNullOrEmpty(strPeerSessionNumber)) ConnectUDP();

                                    // Raises OnServerResponse with the string new to signal that
                                    // the chain has finished.
                                    if (OnServerResponse != null) OnServerResponse(this, "new");
                                }
                                else
                                {
                                    obSleepMakeConnectionEvent.Reset();

                                    SyncWithConnectionMangerByText();
                                }
                            }
                        }
                        else
                        {
                            // Audio disabled: makes the same finish-or-text decision without
                            // registering audio.
                            if (!isClosingMeeting && !string.IsNullOrEmpty(obOwnDetails.textport))
                            {
                                obSleepMakeConnectionEvent.Reset();

                                if (!(obOwnDetails.type == "host") || !string.IsNullOrEmpty(strPeerSessionNumber)) ConnectUDP();
                                if (OnServerResponse != null) OnServerResponse(this, "new");
                            }
                            else
                            {
                                obSleepMakeConnectionEvent.Reset();

                                SyncWithConnectionMangerByText();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {

                    }
                });
                workerObject.IsBackground = true;
                workerObject.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Classifies the connection by reading two netsh reports. It falls back to mobile whenever
        /// a report cannot be read or parsed.
        /// </summary>
        private string GetConnectionType10()
        {
            string strType = "mobile";//network/wifi/tether/mobile

            try
            {
                // Reads the wireless interface report. ReadToEnd blocks until the process closes
                // its output.
                Process p = new Process();
                p.StartInfo.FileName = "netsh.exe";
                p.StartInfo.Arguments = "wlan show interfaces ";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                string output = p.StandardOutput.ReadToEnd();

                // Asks only about an interface named Ethernet. A wired adapter with any other name
                // gives output without the Connect state line.
                Process p1 = new Process();
                p1.StartInfo.FileName = "netsh.exe";
                p1.StartInfo.Arguments = "interface show interface name=\"Ethernet\" ";
                p1.StartInfo.UseShellExecute = false;
                p1.StartInfo.RedirectStandardOutput = true;
                p1.StartInfo.CreateNoWindow = true;
                p1.Start();
                string output1 = p1.StandardOutput.ReadToEnd();

                // Takes the first line containing each label. FirstOrDefault gives null when a
                // label is missing; the Contains calls below then throw, and the empty catch
                // returns mobile.
                string strEthernetStatus = output1.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(l => l.Contains("Connect state"));
                string strWlanStatus = output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(l => l.Contains("State"));

                // Matching is case-sensitive: lowercase disconnected on the WLAN line,
                // Disconnected on the Ethernet line. Wi-Fi up with Ethernet down gives wifi, Wi-Fi
                // down with Ethernet up gives network, and both up or both down give mobile.
                if (!strWlanStatus.Contains("disconnected") && strEthernetStatus.Contains("Disconnected"))
                {
                    strType = "wifi";
                }
                else if (strWlanStatus.Contains("disconnected") && !strEthernetStatus.Contains("Disconnected"))
                {
                    strType = "network";
                }
                else if (!strWlanStatus.Contains("disconnected") && !strEthernetStatus.Contains("Disconnected"))
                {
                    strType = "mobile";
                }
                else
                {
                    strType = "mobile";
                }

                return strType;


            }
            catch (Exception)
            {

            }

            return strType;
        }

        /// <summary>
        /// Classifies the connection from the interfaces that are up. It skips loopback and tunnel
        /// types, names starting with vEthernet, and descriptions containing Hyper-v.
        /// </summary>
        private string GetConnectionType()
        {
            // Stays mobile when no interface qualifies or the enumeration throws.
            string strType = "mobile";//network/wifi/tether/mobile

            try
            {
                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface ni in nics)
                {
                    if ((ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel) &&
                        ni.OperationalStatus == OperationalStatus.Up && !ni.Name.StartsWith("vEthernet") && !ni.Description.Contains("Hyper-v"))
                    {
                        // A wired name whose description lacks ndis wins outright and stops the
                        // scan, so network beats every other kind regardless of order.
                        if ((ni.Name.ToLower().StartsWith("local area") || ni.Name.ToLower().StartsWith("ethernet")) && !ni.Description.ToLower().Contains("ndis"))
                        {
                            strType = "network";
                            break;
                        }
                        else if (ni.Name.ToLower().StartsWith("bluetooth") || ni.Description.ToLower().Contains("ndis"))
                        {
                            // Tether and wifi results are overwritten by each later qualifying
                            // interface, so the last one decides. Wi-Fi then Bluetooth gives
                            // tether; Bluetooth then Wi-Fi gives wifi.
                            strType = "tether";
                        }
                        else
                        {
                            // Any other qualifying interface, whatever its name, counts as wifi.
                            strType = "wifi";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }


            return strType;
        }

        /// <summary>
        /// Uses WMI to find an address of the interface that carries the IPv4 default route.
        /// Returns null if nothing is found or a query throws.
        /// </summary>
        private IPAddress GetAdapterWithInternetAccess()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2",
                "SELECT * FROM Win32_IP4RouteTable WHERE Destination=\"0.0.0.0\"");

                // Stays -1 when there is no default route. The second query then matches no
                // adapter and null is returned.
                var interfaceId = -1;

                // With several default routes, the InterfaceIndex of the last row returned wins.
                foreach (ManagementObject mo in searcher.Get())
                    interfaceId = Convert.ToInt32(mo["InterfaceIndex"]);

                searcher = new ManagementObjectSearcher("root\\CIMV2",
                string.Format("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE InterfaceIndex={0}", interfaceId));

                foreach (ManagementObject mo in searcher.Get())
                {
                    // IPAddress can hold both IPv4 and IPv6 entries. The first one listed is
                    // returned, whichever family it belongs to.
                    string[] arrIPAddress = (string[])mo["IPAddress"];
                    if (arrIPAddress != null)
                    {
                        foreach (string address in arrIPAddress)
                        {
                            return IPAddress.Parse(address);
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Returns the first IPv4 address from a DNS lookup of the machine's own host name. Returns
        /// null when there is none or the lookup throws; the order is whatever the resolver
        /// returns.
        /// </summary>
        public IPAddress GetLocalIPAddress()
        {
            IPAddress addr = null;

            try
            {
                var host = Dns.GetHostEntry(Dns.GetHostName());

                foreach (var ip in host.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        addr = ip;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return addr;
        }

        /// <summary>
        /// Sends the stop notification three times, 50 ms apart, to every listed member through the
        /// broadcast overload. The caller is blocked for about 150 ms.
        /// </summary>
        public void SendStop(string strMyMemberId, string strMyName)
        {
            try
            {
                int i = 0;
                while (i < 3)
                {
                    // Each copy is built afresh and goes direct or routed per member, as
                    // SendMessageThroughServerTCP(notification) decides.
                    SendMessageThroughServerTCP(new notification()
                    {
                        action = "stop",
                        member = strMyMemberId,
                        membername = strMyName,
                        data = "",
                        connectionid = obOwnDetails.id
                    });

                    Thread.Sleep(50);
                    i++;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same three stop sends with 50 ms spacing, but addressed to one member: direct on the own
        /// TCP connection, otherwise routed by that member's id.
        /// </summary>
        public void SendStop(string strMyMemberId, string strMyName, PeerSessionMemberData obMember)
        {
            try
            {
                int i = 0;
                while (i < 3)
                {
                    SendMessageThroughServerTCP(new notification()
                    {
                        action = "stop",
                        member = strMyMemberId,
                        membername = strMyName,
                        data = "",
                        connectionid = obOwnDetails.id
                    }, obMember);

                    Thread.Sleep(50);
                    i++;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the peer handshake and then the keep-alive loop on one background thread. A
        /// handshake that times out restarts all sockets instead.
        /// </summary>
        private void StartConnectionWithClient()
        {
            try
            {
                // Probe payloads: the one-byte array goes to data, resend data and audio; the
                // two-byte array goes to screen, mouse, keyboard and video.
                byte[] data = new byte[] { 1 };
                byte[] data2 = new byte[] { 1, 54 };
                // Grows by 500 per pass rather than by measured time, so time spent sending is not
                // counted. intSyncTimeout is compared in the same unit.
                int connectionTime = 0;

                var workerObject = new Thread(() =>
                {
                    try
                    {

                        // Phase one, the handshake. It runs while chat is not set up, more than
                        // one member is listed and time remains. For example, an intSyncTimeout of
                        // 10000 allows 20 passes.
                        while (!isClosingMeeting && !isChatSetUp && lstPeerSessionMembers != null && lstPeerSessionMembers.Count() > 1 && connectionTime < intSyncTimeout)
                        {
                            // Only the member at index 1 is handshaken in this phase.
                            PeerSessionMemberData obMember = lstPeerSessionMembers[1];

                            if (obMember.way == "direct" || obMember.way == "route")
                            {
                                SendMessageThroughServerTCP(new notification()
                                {
                                    action = "req",
                                    member = obOwnDetails.member,
                                    membername = obOwnDetails.name,
                                    data = "",
                                    connectionid = obOwnDetails.id
                                }, obMember);

                                // Once isRequestRec is set, an ack follows the req on every pass.
                                if (isRequestRec)
                                {
                                    SendMessageThroughServerTCP(new notification()
                                    {
                                        action = "ack",
                                        member = obOwnDetails.member,
                                        membername = obOwnDetails.name,
                                        data = "",
                                        connectionid = obOwnDetails.id
                                    }, obMember);
                                }
                            }
                            else if (obMember.way == "trydirect")
                            {
                                // Members marked trydirect get the direct attempt on every pass
                                // instead of req and ack.
                                TryDirectRequest(obMember, data, data2);
                            }

                            Sleep(500);

                            connectionTime += 500;
                        }

                        // True when phase one ended early for any reason: chat set up, meeting
                        // closing, list null or down to one member. Only a full timeout reaches
                        // the restart branch.
                        if (connectionTime < intSyncTimeout)
                        {

                            connectionTime = 0;
                            // Reused on each round and cleared at its start; it collects the ids
                            // of routed members.
                            List<string> serverids = new List<string>();

                            // Phase two, keep-alive. One round runs about every second until the
                            // meeting closes or at most one member remains; isChatSetUp is not
                            // checked here.
                            while (!isClosingMeeting && lstPeerSessionMembers != null && lstPeerSessionMembers.Count() > 1)
                            {
                                try
                                {
                                    notification objNote = new notification()
                                    {
                                        action = "live",
                                        membername = obOwnDetails.name,
                                        member = obOwnDetails.member,
                                        data = "",
                                        connectionid = obOwnDetails.id
                                    };

                                    // stritem joins the routed ids with no separator and iitem
                                    // counts them. For example, ids a1 and b2 give a1b2 and 2,
                                    // which go to the batched probe senders.
                                    string stritem = "";
                                    int iitem = 0;
                                    serverids.Clear();

                                    foreach (PeerSessionMemberData member in lstPeerSessionMembers)
                                    {
                                        // Members whose id is none are skipped entirely.
                                        if (member.id != "none")
                                        {
                                            if (member.way == "direct" || member.way == "route")
                                            {
                                                if (member.way == "direct")
                                                {
                                                    // Direct members get the live note over TCP, over
                                                    // message UDP and over text UDP tagged sync. Each
                                                    // enabled channel then gets its own probe to that
                                                    // member.
                                                    SendMessageThroughServerTCP(objNote, member);
                                                    //Send UDPPortcheck
                                                    SendMessageThroughServerUDP(objNote, member, "");
                                                    //Send Text UDPPortcheck
                                                    SendTextThroughServerUDP(objNote, member, "sync");

                                                    if (obClsSocketEnable == null || obClsSocketEnable.isDataRequired) SendDataThroughServerUDP(data, member);
                                                    if (obClsSocketEnable == null || obClsSocketEnable.isResendDataRequired) SendResendDataThroughServerUDP(data, member);
                                                    if (obClsSocketEnable == null || obClsSocketEnable.isScreenRequired) SendScreenThroughServerUDP(data2, member);
                                                    if (obClsSocketEnable == null || obClsSocketEnable.isAudioRequired) SendAudioThroughServerUDP(data, member);
                                                    if (obClsSocketEnable == null || obClsSocketEnable.isMouseControlRequired) SendMouseControlThroughServerUDP(data2, member);
                                                    if (obClsSocketEnable == null || obClsSocketEnable.isKeyboardControlRequired) SendKeyboardControlThroughServerUDP(data2, member);
                                                    if (obClsSocketEnable == null || obClsSocketEnable.isVideoRequired) SendVideoThroughServerUDP(data2, member);

                                                }
                                                else
                                                {
                                                    serverids.Add(member.id);
                                                    stritem += member.id;
                                                    iitem++;
                                                }
                                            }
                                            else if (member.way == "trydirect")
                                            {
                                                TryDirectRequest(member, data, data2);
                                            }
                                        }
                                    }

                                    // Routed members share one batch of channel probes. The
                                    // screen, mouse and video calls take only the payload.
                                    if (!string.IsNullOrEmpty(stritem) && iitem > 0)
                                    {
                                        if (obClsSocketEnable == null || obClsSocketEnable.isDataRequired) SendDataThroughServerUDP(data, stritem, iitem);
                                        if (obClsSocketEnable == null || obClsSocketEnable.isResendDataRequired) SendResendDataThroughServerUDP(data, stritem, iitem);
                                        if (obClsSocketEnable == null || obClsSocketEnable.isAudioRequired) SendAudioThroughServerUDP(data, stritem, iitem);
                                        if (obClsSocketEnable == null || obClsSocketEnable.isScreenRequired) SendScreenThroughServerUDP(data2);
                                        if (obClsSocketEnable == null || obClsSocketEnable.isMouseControlRequired) SendMouseControlThroughServerUDP(data2);
                                        if (obClsSocketEnable == null || obClsSocketEnable.isVideoRequired) SendVideoThroughServerUDP(data2);
                                    }

                                    if (serverids.Count > 0)
                                    {
                                        // The live note is routed over TCP, message UDP and text
                                        // UDP to all routed ids, with one call each.
                                        RouteMessageTCP(objNote, serverids);
                                        RouteMessageUDP(objNote, serverids, "");
                                        RouteTextUDP(objNote, serverids, "sync");
                                    }

                                    // Paces rounds; the send time in a round adds to this one
                                    // second.
                                    Sleep(1000);

                                }
                                catch (Exception ex)
                                {
                                    // An error ends only the current round, and the loop goes on.
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }
                        }
                        else
                        {
                            // Timeout case: unless closing, all sockets are restarted with false.
                            if (!isClosingMeeting)
                            {
                                //Close All Udp Sockets and Connect UDP
                                RestartSockets(false);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {

                    }
                });
                workerObject.IsBackground = true;
                workerObject.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Tries to open a direct path to one member. It sends req on the own TCP connection, sends
        /// reqtext over text UDP to the member's TextEndpoint and over message UDP, and asks the
        /// server to pass reqdirect to the member's id. It then probes every enabled channel whose
        /// member endpoint is known.
        /// </summary>
        private void TryDirectRequest(PeerSessionMemberData obMember, byte[] data, byte[] data2)
        {
            try
            {

                // Goes out on this client's own TCP connection, not wrapped for routing by member
                // id.
                SendMessageTCP(new notification()
                {
                    action = "req",
                    member = obOwnDetails.member,
                    membername = obOwnDetails.name,
                    data = "",
                    connectionid = obOwnDetails.id
                });

                SendTextUDP(new notification()
                {
                    action = "reqtext",
                    member = obOwnDetails.member,
                    membername = obOwnDetails.name,
                    data = "",
                    connectionid = obOwnDetails.id
                }, obMember.TextEndpoint);




                SendMessageUDP(new notification()
                {
                    action = "reqtext",
                    member = obOwnDetails.member,
                    membername = obOwnDetails.name,
                    data = "",
                    connectionid = obOwnDetails.id
                });

                List<string> serverids = new List<string>();
                serverids.Add(obMember.id);

                // Of the requests here, only this one is wrapped for the server to relay by member
                // id.
                RouteMessageTCP(new notification()
                {
                    action = "reqdirect",
                    member = obOwnDetails.member,
                    membername = obOwnDetails.name,
                    data = "",
                    connectionid = obOwnDetails.id
                }, serverids);

                // Each probe needs both a known endpoint on the member and its channel enabled; a
                // null obClsSocketEnable counts as enabled.
                if (obMember.DataEndpoint != null && (obClsSocketEnable == null || obClsSocketEnable.isDataRequired))
                {
                    SendDataUDP(data, obMember);
                }
                if (obMember.ResendDataEndpoint != null && (obClsSocketEnable == null || obClsSocketEnable.isResendDataRequired))
                {
                    SendResendDataUDP(data, obMember);
                }
                if (obMember.ScreenEndpoint != null && (obClsSocketEnable == null || obClsSocketEnable.isScreenRequired))
                {
                    SendScreenUDP(data2, obMember);
                }
                if (obMember.AudioEndpoint != null && (obClsSocketEnable == null || obClsSocketEnable.isAudioRequired))
                {
                    SendAudioUDP(data);
                }
                if (obMember.MouseControlEndpoint != null && (obClsSocketEnable == null || obClsSocketEnable.isMouseControlRequired))
                {
                    SendMouseControlUDP(data2, obMember);
                }
                if (obMember.KeyboardControlEndpoint != null && (obClsSocketEnable == null || obClsSocketEnable.isKeyboardControlRequired))
                {
                    SendKeyboardControlUDP(data2, obMember);
                }
                if (obMember.VideoEndpoint != null && (obClsSocketEnable == null || obClsSocketEnable.isVideoRequired))
                {
                    SendVideoUDP(data2, obMember);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Marks the member as routed through the server. isNew does not affect the result, so this
        /// method never leaves a member direct or trydirect.
        /// </summary>
        public void GetWay(PeerSessionMemberData obPeerSessionMemberData, bool isNew)
        {
            try
            {
                obPeerSessionMemberData.way = "route";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes a framed message to the TCP stream while holding obSendMessage, so concurrent
        /// senders cannot interleave the bytes of two frames. Nothing is written, and no error is
        /// raised, when the client is null or not connected. Write errors are logged and swallowed.
        /// </summary>
        private void TCPMessageClientSend(byte[] data)
        {
            lock (obSendMessage)
            {
                try
                {
                    if (TCPClient != null && TCPClient.Connected)
                    {
                        NetworkStream stream = TCPClient.GetStream();
                        stream.Write(data, 0, data.Length);
                        // Reached only after a successful write, so only real sends are reported.
                        obPingRequiredLogic.SetTCPMsgSend();
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Serializes the item with GetJSON and frames it as [!], the JSON, then [@][#] before
        /// writing. Returns false only if serializing or encoding throws. Because
        /// TCPMessageClientSend swallows its own errors, true does not mean the bytes were written.
        /// </summary>
        public bool SendMessageTCP(object Item)
        {
            bool blnGood = true;
            try
            {
                string strJson = GetJSON(Item);

                // With throwOnInvalidBytes true, GetBytes throws on invalid surrogates instead of
                // replacing them, which makes such a message return false. GetBytes does not add a
                // byte order mark even though the first flag is true.
                UTF8Encoding utfEncoding = new UTF8Encoding(true, true);

                strJson = "[!]" + strJson + "[@][#]";
                byte[] data = utfEncoding.GetBytes(strJson);

                if (data != null)
                {
                    TCPMessageClientSend(data);
                }
            }
            catch (Exception ex)
            {
                blnGood = false;
                Console.WriteLine(ex.StackTrace);
            }

            return blnGood;
        }

        /// <summary>
        /// Direct members get the frame on the own TCP connection with no addressing. Every other
        /// way, including route and trydirect, is wrapped for the server with the member's id. The
        /// result reflects only exceptions thrown here; the callees' return values are ignored.
        /// </summary>
        public bool SendMessageThroughServerTCP(object Item, PeerSessionMemberData obPeerSessionMember)
        {
            bool blnGood = true;
            try
            {

                if (obPeerSessionMember.way == "direct")
                {
                    SendMessageTCP(Item);
                }
                else
                {
                    List<string> serverids = new List<string>();
                    serverids.Add(obPeerSessionMember.id);
                    RouteMessageTCP(Item, serverids);
                }
            }
            catch (Exception ex)
            {
                blnGood = false;
                Console.WriteLine(ex.StackTrace);
            }

            return blnGood;
        }

        /// <summary>
        /// Broadcasts a notification to every listed member except those whose id is none. Nothing
        /// happens when the list is null.
        /// </summary>
        public void SendMessageThroughServerTCP(notification Item)
        {
            try
            {
                if (lstPeerSessionMembers != null)
                {
                    List<string> serverids = new List<string>();

                    foreach (PeerSessionMemberData member in lstPeerSessionMembers)
                    {
                        if (member.id != "none")
                        {
                            if (member.way == "direct")
                            {
                                // Each direct member causes its own SendMessageTCP call, so with
                                // two direct members the same frame is written twice on the one
                                // connection.
                                SendMessageThroughServerTCP(Item, member);
                            }
                            else
                            {
                                serverids.Add(member.id);
                            }
                        }
                    }

                    // All non-direct members share a single routed frame.
                    if (serverids.Count > 0)
                    {
                        RouteMessageTCP(Item, serverids);
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Wraps an item for the server to relay. The item is serialized to JSON, that string
        /// becomes the json field of a serverdata holding the target ids and strType, and the
        /// wrapper is serialized again. The item's JSON therefore travels as an escaped string.
        /// Framing matches SendMessageTCP, and errors are only logged.
        /// </summary>
        public void RouteMessageTCP(object Item, List<string> lstConnectionIds, string strType = "")
        {
            try
            {
                string strJson = GetJSON(Item);

                serverdata obRouteMessage = new serverdata()
                {
                    connectionids = lstConnectionIds,
                    json = strJson,
                    type = strType
                };

                string strRouteMessageJson = GetJSON(obRouteMessage);

                UTF8Encoding utfEncoding = new UTF8Encoding(true, true);

                strRouteMessageJson = "[!]" + strRouteMessageJson + "[@][#]";
                byte[] data = utfEncoding.GetBytes(strRouteMessageJson);

                if (data != null)
                {
                    TCPMessageClientSend(data);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends a datagram on the text socket through Socket.SendTo while holding obSendText, the
        /// lock it shares with UDPTextClientSend1. SetTextSend runs even when UDPTextClient is
        /// null, because only the send itself is guarded.
        /// </summary>
        private void UDPTextClientSend(byte[] data, IPEndPoint EP)
        {
            lock (obSendText)
            {
                try
                {
                    if (UDPTextClient != null) UDPTextClient.Client.SendTo(data, EP);
                    obPingRequiredLogic.SetTextSend();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Same as UDPTextClientSend, but uses UdpClient.Send with an endpoint. That call throws
        /// InvalidOperationException if the client already has a default remote host from Connect;
        /// the error is logged here.
        /// </summary>
        private void UDPTextClientSend1(byte[] data, IPEndPoint EP)
        {
            lock (obSendText)
            {
                try
                {
                    if (UDPTextClient != null) UDPTextClient.Send(data, data.Length, EP);
                    obPingRequiredLogic.SetTextSend();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
    }
}
