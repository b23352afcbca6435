/*
 * Measures upload and download throughput to a test server over UDP and turns each result into a
 * rating label. Construction at once registers with the server on its main port under a generated
 * testId. A setup listener then waits for a reply naming a dedicated test port, and setting
 * isUDPListenRunning opens a fresh socket to that port and starts a receive loop plus a keep-alive
 * ping loop. The receive loop acts on packet length: short packets start upload rounds, 4-byte
 * packets bracket download timing, and large JSON packets report upload results and trigger the
 * next download request. After three samples of each, the test stops, raises evtSpeedUpdate and
 * schedules a repeat; all threads share the socket, endpoint, flags and sample lists as plain
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices;

namespace NotificationClientLib
{
    /// <summary>
    /// Contains the logic to test the client speed connectivity
    /// </summary>
    public class SpeedTestClientLogic
    {
        /// <summary>
        /// Timed-wait handle behind Sleep. CloseSocket sets it so pending Sleep calls in the ping
        /// and restart threads return at once. RestartSocket and WaitToRestartTest reset it before
        /// waiting again.
        /// </summary>
        private ManualResetEvent obSleepEvent;

        /// <summary>
        /// Backing fields for the two phase properties. Assigning the properties, not these fields,
        /// is what opens sockets and starts threads.
        /// </summary>
        bool _isUDPListenRunning = false;
        bool _isUDPListenBeforeSetupRunning = false;

        /// <summary>
        /// Server port used for the startspeedtest and stopspeedtest messages; the constructor
        /// replaces it with intPort.
        /// </summary>
        int Port = 61;
        /// <summary>
        /// Per-test port taken from the server's speedtestport reply; all measurement traffic goes
        /// there.
        /// </summary>
        public int testPort = 0;
        /// <summary>
        /// Milliseconds that WaitToRestartTest waits after a finished test before registering
        /// again.
        /// </summary>
        public int intRepeatTestTime = 60000;
        /// <summary>
        /// Current target endpoint. Receive also overwrites it with the sender's endpoint, so
        /// replies go to whoever sent the last packet.
        /// </summary>
        IPEndPoint UDPEndPoint = null;
        /// <summary>
        /// Single socket shared by every thread here. Each phase swaps in a new UdpClient, and
        /// CloseSocket sets it to null, which turns later sends into no-ops.
        /// </summary>
        UdpClient UDPServer = null;
        /// <summary>
        /// Payload of one upload round, built once in the constructor and resent unchanged each
        /// round.
        /// </summary>
        List<byte[]> lstData = null;

        /// <summary>
        /// Set when the first short packet starts the upload phase; from then on the ping loop only
        /// pings while allowPing is true. CloseSocket clears it.
        /// </summary>
        bool isTestingStarted = false;
        /// <summary>
        /// Opened during the pauses before an upload round and before a download request, so
        /// keep-alives still flow while measurement traffic is idle.
        /// </summary>
        bool allowPing = false;
        /// <summary>
        /// Cleared by StopSpeedTest; WaitToRestartTest checks it to decide whether to register for
        /// another test.
        /// </summary>
        public bool isTestRunnung = true;

        /// <summary>
        /// Ticks of the last received packet. The ping loop restarts the socket when this lags the
        /// clock by 30 seconds. Guarded by lockPingReceiveTime.
        /// </summary>
        long lgPingReceivingTime = 0;
        long lgDownloadStartTime = 0;
        long lsDownloadEndTime = 0;

        object lockPingReceiveTime = new object();

        /// <summary>
        /// Per-round speed samples; each list is averaged and emptied once it holds three entries.
        /// </summary>
        List<double> lstUploadSpeed = null;
        List<double> lstDownloadSpeed = null;

        /// <summary>
        /// Two-byte request sent to ask the server to begin a download round.
        /// </summary>
        byte[] downloadStart = new byte[2];

        public string strMeetingId = "";
        /// <summary>
        /// Unique per registration: member id, meeting id and UTC ticks joined together. For
        /// example, member "m7", meeting "q2" and ticks 12345 give "m7q212345". Server replies are
        /// matched against it.
        /// </summary>
        public string testId = "";
        public string strMemberId = "";
        IPAddress TestServerIPAddress = null;

        /// <summary>
        /// Rating labels; each reads "low" until its first set of three samples has been averaged.
        /// </summary>
        public string strDownloadSpeed = "low";
        public string strUploadSpeed = "low";

        /// <summary>
        /// Single-byte packet sent as keep-alive and as acknowledgement of each download packet.
        /// </summary>
        byte[] pingByte = new byte[] { 4 };
        /// <summary>
        /// Lock that keeps upload rounds from overlapping when several are scheduled close
        /// together.
        /// </summary>
        object obUploadSpeedTest = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strIPAddress"></param>
        /// <param name="intPort"></param>
        /// <param name="strMeetingId"></param>
        /// <param name="strMemberId"></param>
        /// <param name="intRepeatTestTime"></param>
        public SpeedTestClientLogic(string strIPAddress, int intPort, string strMeetingId, string strMemberId, int intRepeatTestTime)
        {
            this.intRepeatTestTime = intRepeatTestTime;


            Port = intPort;
            this.strMemberId = strMemberId;
            this.strMeetingId = strMeetingId;
            lstData = new List<byte[]>();
            // A round opens with a 4-byte packet of ones, followed by 200 packets of 127 bytes
            // each, 25,404 bytes in all.
            byte[] ds = new byte[] { 1, 1, 1, 1 };

            lstData.Add(ds);

            byte[] data = new byte[127];

            for (int intCount = 0; intCount < 127; intCount++)
            {
                data[intCount] = 2;
            }

            // All 200 entries are the same array object; nothing writes to it after the loop
            // above.
            for (int intCount = 0; intCount < 200; intCount++)
            {
                lstData.Add(data);
            }

            lstUploadSpeed = new List<double>();
            lstDownloadSpeed = new List<double>();

            obSleepEvent = new ManualResetEvent(false);

            // Parse throws FormatException on a malformed address, so construction fails before
            // any socket exists.
            TestServerIPAddress = IPAddress.Parse(strIPAddress);

            // Assigning the property, not the field, starts registration from the constructor. The
            // setup listener and the send thread are already running when the constructor returns.
            isUDPListenBeforeSetupRunning = true;
        }

        /// <summary>
        /// Clearing isTestRunnung keeps WaitToRestartTest from re-registering. Clearing the setup
        /// flag ends the setup loop. Clearing isUDPListenRunning closes the socket, which ends the
        /// receive and ping loops and wakes any pending Sleep.
        /// </summary>
        public void StopSpeedTest()
        {
            try
            {
                isTestRunnung = false;
                isUDPListenBeforeSetupRunning = false;
                isUDPListenRunning = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Raised once per completed test, with the upload rating string as its argument.
        /// </summary>
        public event EventHandler<string> evtSpeedUpdate;


        /// <summary>
        /// Setting true opens a new socket to the main port, makes a new testId, starts the setup
        /// listener and sends "startspeedtest$" plus testId on a background thread. Setting false
        /// only lets the listener loop exit.
        /// </summary>
        public bool isUDPListenBeforeSetupRunning
        {
            get { return _isUDPListenBeforeSetupRunning; }
            set
            {
                _isUDPListenBeforeSetupRunning = value;

                if (value)
                {
                    UDPEndPoint = new IPEndPoint(TestServerIPAddress, Port);
                    UDPServer = new UdpClient();
                    testId = strMemberId + strMeetingId + DateTime.UtcNow.Ticks.ToString();
                    string strSpeedTestData = "startspeedtest$" + testId;
                    // Any exception from Receive is swallowed and the loop retries, so the
                    // listener can already be running before the request is sent.
                    USPListenerBeforeSetupSpeedTest();


                    // The string overload is chosen here, so the text goes out as raw UTF-8 rather
                    // than JSON-wrapped.
                    SendDatainThread(strSpeedTestData, UDPEndPoint);
                }
                else
                {

                }
            }
        }
        /// <summary>
        /// Background loop for the registration phase. It waits for
        /// "speedtestport$&lt;testId&gt;$&lt;port&gt;" and ignores other messages and replies
        /// carrying a different testId.
        /// </summary>
        private void USPListenerBeforeSetupSpeedTest()
        {
            try
            {
                Thread UDPListenThread = new Thread(() =>
                {
                    try
                    {

                        // Exits once the setup flag is cleared, by a matching reply or
                        // StopSpeedTest, or once the socket is gone.
                        while (isUDPListenBeforeSetupRunning && UDPServer != null)
                        {
                            try
                            {

                                byte[] receiveData = null;

                                try
                                {
                                    // Receive blocks and replaces UDPEndPoint with the sender's
                                    // endpoint.
                                    receiveData = UDPServer.Receive(ref UDPEndPoint);
                                }
                                catch (Exception)
                                {
                                }
                                if (receiveData != null)
                                {
                                    try
                                    {
                                        string str = "";

                                        try
                                        {
                                            IPEndPoint RemoteIpEndPoint = new IPEndPoint(UDPEndPoint.Address, UDPEndPoint.Port);

                                            str = Encoding.UTF8.GetString(receiveData);
                                            // For example, "speedtestport$m7q212345$5001" splits
                                            // into three parts. A reply with fewer parts throws
                                            // inside this try and is only logged.
                                            string[] strArr = str.Split(new char[] { '$' });

                                            switch (strArr[0])
                                            {
                                                case "speedtestport":
                                                    {
                                                        if (testId == strArr[1])
                                                        {
                                                            // Order matters: clearing the setup flag ends this
                                                            // loop, and testPort must be set before
                                                            // isUDPListenRunning, whose setter builds the
                                                            // endpoint from it.
                                                            isUDPListenBeforeSetupRunning = false;
                                                            testPort = int.Parse(strArr[2]);
                                                            isUDPListenRunning = true;
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                Console.WriteLine(ex.Source);
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });

                UDPListenThread.IsBackground = true;
                UDPListenThread.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Setting true starts the measurement phase on testPort: a fresh socket, a watchdog
        /// timestamp reset to now, the receive loop, then the ping loop. Setting false closes the
        /// socket through CloseSocket.
        /// </summary>
        public bool isUDPListenRunning
        {
            get { return _isUDPListenRunning; }
            set
            {
                _isUDPListenRunning = value;

                if (value)
                {
                    UDPEndPoint = new IPEndPoint(TestServerIPAddress, testPort);
                    UDPServer = new UdpClient();
                    // Resetting the timestamp keeps a stale value from an earlier phase from
                    // tripping the 30-second watchdog on its first check.
                    SetPingReceivingTime(DateTime.Now.Ticks);
                    UDPListen();
                    SendPing();
                }
                else
                {
                    CloseSocket();
                }
            }
        }

        /// <summary>
        /// Keep-alive and watchdog. It pings every 3 seconds, except while a round is sending with
        /// allowPing false. After 30 seconds without any received packet, it leaves the loop and
        /// restarts the socket.
        /// </summary>
        private void SendPing()
        {
            try
            {
                Thread UDPListenThread = new Thread(() =>
                {
                    try
                    {
                        bool blnRestrtSocketRequired = false;

                        while (isUDPListenRunning)
                        {
                            if (!isTestingStarted || allowPing)
                            {
                                SendData(pingByte, UDPEndPoint);
                            }

                            // Sleep returns early once CloseSocket sets obSleepEvent, so the loop
                            // notices a closed phase quickly.
                            Sleep(3000);

                            long ls = DateTime.Now.Ticks - GetPingReceivingTime();

                            // For example, with the last packet at tick T and now at T +
                            // 310,000,000, the gap is 31 seconds, so the loop breaks.
                            if (TimeSpan.FromTicks(ls).TotalSeconds >= 30)
                            {
                                blnRestrtSocketRequired = true;
                                break;
                            }
                        }

                        if (blnRestrtSocketRequired)
                        {
                            // The restart starts a new ping thread of its own, so this thread ends
                            // after the call.
                            RestartSocket();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });

                UDPListenThread.IsBackground = true;
                UDPListenThread.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Waits up to the given milliseconds and returns early once obSleepEvent is set. The
        /// second argument makes the wait exit the synchronization context first.
        /// </summary>
        public void Sleep(int intMiliSeconds)
        {
            try
            {
                obSleepEvent.WaitOne(intMiliSeconds, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Ends the measurement phase. Upload samples are cleared and isTestingStarted is reset, so
        /// the next short packet starts a new upload. The socket is closed and nulled, so sends
        /// become no-ops and Receive fails, and waiters are released. Download samples are kept.
        /// </summary>
        private void CloseSocket()
        {
            try
            {
                lstUploadSpeed.Clear();
                isTestingStarted = false;
                if (UDPServer != null)
                {
                    UDPServer.Close();
                    UDPServer = null;
                }
                obSleepEvent.Set();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Windows connectivity check, used only by RestartSocket to wait until a network
        /// connection is reported.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int intDescription, int intReservedValue);

        /// <summary>
        /// Recovers from a silent server. It closes the phase, waits until connectivity is
        /// reported, pauses 1.1 seconds, then reopens on the same testPort with new listener and
        /// ping threads.
        /// </summary>
        private void RestartSocket()
        {
            try
            {
                isUDPListenRunning = false;
                int intDescription;
                bool blnState = true;
                try { blnState = InternetGetConnectedState(out intDescription, 0); } catch (DllNotFoundException) { } // wininet is Windows-only: elsewhere reconnect at once
                while (!blnState)
                {
                    Thread.Sleep(1000);
                    blnState = InternetGetConnectedState(out intDescription, 0);
                }

                Thread.Sleep(1100);


                SetPingReceivingTime(DateTime.Now.Ticks);
                // The reset must come before reopening. Otherwise Sleep in the new ping thread
                // would return at once, because CloseSocket left the event set.
                obSleepEvent.Reset();
                isUDPListenRunning = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Selects which four-byte end marker closes the next upload round; it flips between 3 and
        /// 0 each round.
        /// </summary>
        int alternative = 3;

        /// <summary>
        /// Runs one upload round on a background thread. After a pause of sec milliseconds with
        /// pings allowed, it sends the 201 packets of lstData back to back, then one end marker.
        /// The lock keeps packets from two rounds from interleaving.
        /// </summary>
        private void UploadSpeedTest(int sec)
        {
            try
            {
                Thread UploadSpeedThread = new Thread(() =>
                {
                    Monitor.Enter(obUploadSpeedTest);
                    try
                    {
                        try
                        {
                            allowPing = true;
                            // sec is in milliseconds; callers pass 0 for the first round and 2000
                            // for later ones.
                            Thread.Sleep(sec);

                            allowPing = false;

                            foreach (byte[] item in lstData)
                            {
                                SendData(item, UDPEndPoint);
                            }

                            // The first round sends endBytes and sets 0; the second sends
                            // endBytes1 and sets 3. Consecutive rounds therefore end with
                            // different markers.
                            if (alternative == 3)
                            {
                                alternative = 0;
                                SendData(endBytes, UDPEndPoint);
                            }
                            else
                            {
                                alternative = 3;
                                SendData(endBytes1, UDPEndPoint);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    finally
                    {
                        Monitor.Exit(obUploadSpeedTest);
                    }
                });

                UploadSpeedThread.IsBackground = true;
                UploadSpeedThread.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Both end markers are four bytes long, the same length the receive loop uses for download
        /// start and end packets.
        /// </summary>
        byte[] endBytes = new byte[4];
        byte[] endBytes1 = new byte[] { 3, 3, 3, 3 };


        /// <summary>
        /// Download timing state written by the receive loop. The opening 4-byte packet sets the
        /// start and resets the byte count to 4, each data packet adds its length, and the closing
        /// 4-byte packet sets the end and adds 4.
        /// </summary>
        long lgDownloadStartTicks = 0;
        long lgDownloadEndTicks = 0;
        long totalDownloadLen = 0;

        int count1 = 0;
        /// <summary>
        /// Receive loop of the measurement phase. Each packet refreshes the watchdog timestamp,
        /// then its length decides the handling: over 200 bytes is a JSON report, exactly 4 bytes
        /// brackets a download round, 5 to 200 bytes is download data, and 3 bytes or fewer starts
        /// the first upload round.
        /// </summary>
        public void UDPListen()
        {
            Thread UDPListenThread = new Thread(() =>
            {
                try
                {
                    while (isUDPListenRunning && UDPServer != null)
                    {
                        try
                        {
                            byte[] receiveData = null;

                            try
                            {
                                receiveData = UDPServer.Receive(ref UDPEndPoint);
                            }
                            catch (Exception)
                            {
                            }
                            if (receiveData != null)
                            {
                                try
                                {
                                    SetPingReceivingTime(DateTime.Now.Ticks);

                                    // A large packet that fails to deserialize or lacks notifydata
                                    // still leads to a download request, so one bad report does
                                    // not stall the cycle.
                                    if (receiveData.Length > 200)
                                    {
                                        string str = "";
                                        try
                                        {
                                            // Copies the sender now, because later Receive calls
                                            // overwrite UDPEndPoint while the upload thread may
                                            // still be running.
                                            IPEndPoint RemoteIpEndPoint = new IPEndPoint(UDPEndPoint.Address, UDPEndPoint.Port);
                                            str = Encoding.UTF8.GetString(receiveData);
                                            if (!string.IsNullOrEmpty(str))
                                            {
                                                // GetServiceResponse returns null on malformed JSON
                                                // instead of throwing, which leads to the else
                                                // branch below.
                                                Parsing ParseData = GetServiceResponse(str, typeof(Parsing)) as Parsing;
                                                if (ParseData != null)
                                                {
                                                    if (ParseData.notifydata != null)
                                                    {
                                                        switch (ParseData.notifydata.action)
                                                        {
                                                            case "uploadspeed":
                                                                {
                                                                    // The work runs on its own thread because
                                                                    // StartDownloadSpeedTest, called in finally, sleeps
                                                                    // two seconds and would otherwise block this receive
                                                                    // loop.
                                                                    Thread UploadSpeedThread = new Thread((sender1) =>
                                                                    {
                                                                        try
                                                                        {
                                                                            notifydata sendData = sender1 as notifydata;

                                                                            double dbWBPS = 0;

                                                                            if (double.TryParse(sendData.data, out dbWBPS))
                                                                            {
                                                                                if (dbWBPS > 0)
                                                                                {
                                                                                    if (!string.IsNullOrEmpty(sendData.message))
                                                                                    {
                                                                                        double dbTime = double.Parse(sendData.message);
                                                                                        // For example, data 1000 and message 2 give 500,
                                                                                        // then 500 / 125 = 4 and 4 * 3 = 12. A message of 0
                                                                                        // yields infinity, which the averaging below skips.
                                                                                        // A non-numeric message throws, but finally still
                                                                                        // requests the download.
                                                                                        double dbSpeed = dbWBPS / dbTime;
                                                                                        dbSpeed /= 125;
                                                                                        dbSpeed *= 3;
                                                                                        lstUploadSpeed.Add(dbSpeed);
                                                                                        // Reaching three samples triggers averaging, which
                                                                                        // empties the list and drops infinite samples from
                                                                                        // both sum and divisor. For example, 6, infinity and
                                                                                        // 12 give 18 / 2 = 9, which rates as good.
                                                                                        if (lstUploadSpeed.Count >= 3)
                                                                                        {
                                                                                            double Count = lstUploadSpeed.Count;
                                                                                            double dbFinalSpeed = 0;
                                                                                            while (lstUploadSpeed.Count > 0)
                                                                                            {
                                                                                                if (!Double.IsInfinity(lstUploadSpeed[0]))
                                                                                                {
                                                                                                    dbFinalSpeed += lstUploadSpeed[0];
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    Count--;
                                                                                                }
                                                                                                lstUploadSpeed.RemoveAt(0);
                                                                                            }
                                                                                            // If every sample was infinite, Count is 0 and the
                                                                                            // result is NaN. NaN fails every comparison below
                                                                                            // and rates as slow.
                                                                                            dbFinalSpeed /= Count;
                                                                                            dbUploadSpeed = dbFinalSpeed;

                                                                                            // UploadSpeed in Mbps

                                                                                            if (dbUploadSpeed >= 15)
                                                                                            {
                                                                                                strUploadSpeed = "excelent";
                                                                                            }
                                                                                            else if (dbUploadSpeed >= 10)
                                                                                            {
                                                                                                strUploadSpeed = "verygood";
                                                                                            }
                                                                                            else if (dbUploadSpeed >= 5)
                                                                                            {
                                                                                                strUploadSpeed = "good";
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                strUploadSpeed = "slow";
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                            Console.WriteLine(ex.StackTrace);
                                                                        }
                                                                        finally
                                                                        {
                                                                            // Runs whether or not the report parsed, so each
                                                                            // uploadspeed report is followed by a download
                                                                            // request to the copied sender endpoint.
                                                                            StartDownloadSpeedTest(RemoteIpEndPoint);
                                                                        }
                                                                    });

                                                                    UploadSpeedThread.IsBackground = true;
                                                                    UploadSpeedThread.Start(ParseData.notifydata);
                                                                }
                                                                break;
                                                            // Recognized but not acted on. Neither this action
                                                            // nor any unlisted one requests a download.
                                                            case "downloaddetail":
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // These fallbacks call StartDownloadSpeedTest on the
                                                        // receive thread itself, so receiving pauses for its
                                                        // two-second wait.
                                                        StartDownloadSpeedTest(RemoteIpEndPoint);
                                                    }
                                                }
                                                else
                                                {
                                                    StartDownloadSpeedTest(RemoteIpEndPoint);
                                                }
                                            }
                                            else
                                            {
                                                StartDownloadSpeedTest(RemoteIpEndPoint);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }
                                    else if (receiveData.Length > 3)
                                    {
                                        if (receiveData.Length == 4)
                                        {
                                            // A leading 1 opens a download round; any other first
                                            // byte closes it. Both markers are acknowledged with a
                                            // ping, like data packets.
                                            if (receiveData[0] == 1)
                                            {
                                                SendData(pingByte, UDPEndPoint);
                                                // Start and end both use UTC ticks, so a time zone
                                                // change between them does not skew the interval.
                                                lgDownloadStartTicks = DateTime.UtcNow.Ticks;
                                                totalDownloadLen = 4;
                                                count1 = 1;
                                            }
                                            else
                                            {
                                                SendData(pingByte, UDPEndPoint);

                                                lgDownloadEndTicks = DateTime.UtcNow.Ticks;
                                                totalDownloadLen += 4;
                                                count1++;
                                                // Computed on a separate thread because the
                                                // completion path sends the stop request, closes the
                                                // socket and sleeps a second before scheduling the
                                                // restart.
                                                Thread DownloadSpeedThread = new Thread(() =>
                                                {
                                                    try
                                                    {
                                                        // For example, 25,000 bytes over 100 ms give 250,
                                                        // then 250 / 125 = 2 and 2 * 4 = 8, which rates as
                                                        // good. A zero interval gives infinity, which the
                                                        // averaging drops.
                                                        double dbTime = TimeSpan.FromTicks(lgDownloadEndTicks - lgDownloadStartTicks).TotalMilliseconds;
                                                        double dbSpeed = (double)(totalDownloadLen / dbTime);
                                                        dbSpeed /= 125;
                                                        dbSpeed *= 4;
                                                        lstDownloadSpeed.Add(dbSpeed);
                                                        // With fewer than three samples, another upload
                                                        // round is scheduled after 2 seconds. That round
                                                        // leads to the next upload report and download
                                                        // round.
                                                        if (lstDownloadSpeed.Count >= 3)
                                                        {
                                                            double Count = lstDownloadSpeed.Count;
                                                            double dbFinalSpeed = 0;
                                                            while (lstDownloadSpeed.Count > 0)
                                                            {
                                                                if (!Double.IsInfinity(lstDownloadSpeed[0]))
                                                                {
                                                                    dbFinalSpeed += lstDownloadSpeed[0];
                                                                }
                                                                else
                                                                {
                                                                    Count--;
                                                                }
                                                                lstDownloadSpeed.RemoveAt(0);
                                                            }
                                                            dbFinalSpeed /= Count;

                                                            // The stop request goes to the main port, not
                                                            // testPort. It must leave before the socket is
                                                            // closed just below, since sends are no-ops once
                                                            // UDPServer is null.
                                                            SendData("stopspeedtest$" + testId, new IPEndPoint(TestServerIPAddress, Port));
                                                            isUDPListenRunning = false;

                                                            dbDownlaodSpeed = dbFinalSpeed;

                                                            //speed in Mbps
                                                            if (dbDownlaodSpeed >= 15)
                                                            {
                                                                strDownloadSpeed = "excelent";
                                                            }
                                                            else if (dbDownlaodSpeed >= 10)
                                                            {
                                                                strDownloadSpeed = "verygood";
                                                            }
                                                            else if (dbDownlaodSpeed >= 5)
                                                            {
                                                                strDownloadSpeed = "good";
                                                            }
                                                            else
                                                            {
                                                                strDownloadSpeed = "slow";
                                                            }

                                                            // The event argument is the upload label; the
                                                            // download result is in strDownloadSpeed and
                                                            // dbDownlaodSpeed.
                                                            evtSpeedUpdate?.Invoke(this, strUploadSpeed);
                                                            Thread.Sleep(1000);
                                                            // Schedules the next full cycle after
                                                            // intRepeatTestTime, unless StopSpeedTest has run by
                                                            // then.
                                                            WaitToRestartTest();
                                                        }
                                                        else
                                                        {
                                                            UploadSpeedTest(2000);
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

                                                DownloadSpeedThread.IsBackground = true;
                                                DownloadSpeedThread.Start();
                                            }
                                        }
                                        else
                                        {
                                            // Data packet: acknowledged with a ping, and its
                                            // length added to the running byte total.
                                            SendData(pingByte, UDPEndPoint);
                                            totalDownloadLen += receiveData.Length;
                                            count1++;
                                        }
                                    }
                                    else
                                    {
                                        // Only the first short packet of a phase starts uploading;
                                        // later ones are ignored until CloseSocket clears
                                        // isTestingStarted.
                                        if (!isTestingStarted)
                                        {
                                            isTestingStarted = true;
                                            UploadSpeedTest(0);
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                            Console.WriteLine(ex.Source);
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            });

            UDPListenThread.IsBackground = true;
            UDPListenThread.Start();
        }

        /// <summary>
        /// Asks the server to start a download round. It keeps pings flowing for 2 seconds, then
        /// sends the two-byte downloadStart request to the given endpoint, all on the caller's
        /// thread.
        /// </summary>
        private void StartDownloadSpeedTest(IPEndPoint iPEndPoint)
        {
            try
            {
                allowPing = true;
                Thread.Sleep(2000);

                allowPing = false;

                lgDownloadStartTime = 0;
                lsDownloadEndTime = 0;
                SendData(downloadStart, iPEndPoint);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Convert Object Item into JSON Format
        /// </summary>
        /// <param name="Item"></param>
        /// <returns>JSON String</returns>
        private string GetJSON(object Item)
        {
            string strObjToReturn = "";
            try
            {
                var jsonSerialiser = new JavaScriptSerializer();

                strObjToReturn = jsonSerialiser.Serialize(Item);
                // Wraps the serialized value in an object keyed by its runtime type name; for
                // example, the string abc becomes {"String":"abc"}. If Serialize throws, the empty
                // string is returned and callers skip sending.
                strObjToReturn = "{\"" + Item.GetType().Name.ToString() + "\":" + strObjToReturn + "}";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strObjToReturn;
        }


        /// <summary>
        /// Convert JSON object to Proper expected Type
        /// </summary>
        /// <param name="strResult">JSON to be converted</param>
        /// <param name="t">Type In which convert</param>
        /// <returns>Converted Object</returns>
        public object GetServiceResponse(string strResult, Type t)
        {

            object Result = null;
            try
            {
                var jsonSerialiser = new JavaScriptSerializer();
                // Returns null when the JSON is malformed or does not fit t, after writing the
                // offending text to the console.
                Result = (jsonSerialiser.Deserialize(strResult, t));

                return Result;
            }
            catch (Exception ex)
            {
                Console.WriteLine("======");
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine(strResult);
                Console.WriteLine("======");

                return Result;
            }
        }

        /// <summary>
        /// Send Data as Byte in the form of JSON at Provided End Point
        /// </summary>
        /// <param name="obData">Data to be sent, need to be an object to convert in JSON string</param>
        /// <param name="Ep">IP Endpoint where data to be sent</param>
        private void SendData(object obData, IPEndPoint Ep)
        {
            try
            {
                // Object overload: it is picked only for arguments that are neither string nor
                // byte[], since those have their own overloads. The value goes out JSON-wrapped by
                // GetJSON.
                string strTemp = GetJSON(obData);
                if (!String.IsNullOrEmpty(strTemp))
                {
                    SendData(strTemp, Ep);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as SendData(object), except that it also echoes the JSON to the console before
        /// sending.
        /// </summary>
        private void SendData1(object obData, IPEndPoint Ep)
        {
            try
            {

                string strTemp = GetJSON(obData);
                if (!String.IsNullOrEmpty(strTemp))
                {
                    Console.WriteLine(strTemp);
                    SendData(strTemp, Ep);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// These thread-based variants send without blocking the caller. A string argument resolves
        /// to the string variant and goes out as is, while this variant JSON-wraps its argument.
        /// </summary>
        private void SendDatainThread(object obData, IPEndPoint Ep)
        {
            try
            {
                Thread Send = new Thread(() =>
                {
                    try
                    {
                        string strTemp = GetJSON(obData);
                        if (!String.IsNullOrEmpty(strTemp))
                            SendData(strTemp, Ep);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                Send.IsBackground = true;
                Send.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SendDatainThread(byte[] bytes, IPEndPoint Ep)
        {
            try
            {
                Thread Send = new Thread((sender) =>
                {
                    try
                    {
                        // The array comes in through Thread.Start's argument and is sent
                        // unchanged.
                        byte[] temp = (byte[])sender;
                        SendData(temp, Ep);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                Send.IsBackground = true;
                Send.Start(bytes);


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SendDatainThread(string strJson, IPEndPoint Ep)
        {
            try
            {
                Thread Send = new Thread(() =>
                {
                    try
                    {
                        // Null or empty text is dropped without sending.
                        if (!String.IsNullOrEmpty(strJson))
                            SendData(strJson, Ep);
                    }

                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                Send.IsBackground = true;
                Send.Start();
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Send Data at Provided Ep
        /// </summary>
        /// <param name="strData">String to be sent</param>
        /// <param name="Ep">IP endpoint where data to be sent</param>
        private void SendData(string strData, IPEndPoint Ep)
        {
            try
            {
                // GetBytes never emits the byte order mark, so the first flag does not change the
                // packet. The second flag makes invalid UTF-16 input throw; the exception is
                // caught and logged, and the packet is skipped.
                Encoding UTF8 = new UTF8Encoding(true, true);
                Byte[] sendBytes = UTF8.GetBytes(strData);
                // A null socket means the phase is closed, so the send is skipped.
                if (UDPServer != null)
                    UDPServer.Send(sendBytes, sendBytes.Length, Ep);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Send Data as in the form of byte array
        /// </summary>
        /// <param name="Bytes">Data to be Sent</param>
        /// <param name="Ep">IP endpoint where data to be sent</param>
        private void SendData(byte[] Bytes, IPEndPoint Ep)
        {
            try
            {
                if (UDPServer != null)
                    UDPServer.Send(Bytes, Bytes.Length, Ep);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// The lock keeps 64-bit reads and writes of the timestamp whole across the ping, listener
        /// and restart threads, which matters on 32-bit runtimes.
        /// </summary>
        public void SetPingReceivingTime(long obScreenReceivingTime)
        {
            lock (lockPingReceiveTime)
            {
                lgPingReceivingTime = obScreenReceivingTime;
            }
        }


        public long GetPingReceivingTime()
        {
            lock (lockPingReceiveTime)
            {
                return lgPingReceivingTime;
            }
        }

        /// <summary>
        /// Latest averaged speeds. The labels come from thresholds of 15, 10 and 5, with anything
        /// below 5 rated slow.
        /// </summary>
        public double dbUploadSpeed = 0D;

        public double dbDownlaodSpeed = 0D;

        /// <summary>
        /// Starts a background wait of intRepeatTestTime milliseconds, then re-registers with a new
        /// testId if the test has not been stopped. StopSpeedTest closes the socket, which sets
        /// obSleepEvent and ends the wait early.
        /// </summary>
        public void WaitToRestartTest()
        {
            try
            {
                Thread Restart = new Thread(() =>
                {
                    try
                    {

                        // The reset is needed because the CloseSocket call that precedes this left
                        // the event set, which would make the wait return immediately.
                        obSleepEvent.Reset();
                        Sleep(intRepeatTestTime);
                        if (isTestRunnung)
                        {
                            isUDPListenBeforeSetupRunning = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });

                Restart.IsBackground = true;
                Restart.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
