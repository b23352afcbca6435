/*
 * Keeps a UDP session with one notification manager endpoint. A background loop sends a JSON ping
 * about every 3 seconds. A listener thread accepts datagrams only from that endpoint and hands
 * each one that parses to the INotificationClient, and an "ackping" reply refreshes the
 * last-received time. If 20 seconds pass without an ackping, the ping loop closes the socket,
 * waits for connectivity and starts over. Setting isUDPListenRunning switches the session: true
 * creates the socket and both threads, and false closes the socket and wakes a sleeping ping loop
 * through obSleepEvent; objects are sent as JSON wrapped under their type name, and all sends
 * share one lock.
 */
namespace NotificationClientLib
{
    using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Web;
	using System.Text;
    using System.Web.Script.Serialization;

    public class NotificationClientLogic
    {
        private bool _isUDPListenRunning = false;
        /// <summary>
        /// CloseSocket sets this to cut a pending Sleep short, and it is reset before each start so
        /// the ping interval really waits.
        /// </summary>
        private ManualResetEvent obSleepEvent;
        private INotificationClient obINotificationClient = null;
        public string strMemberId = "";

        /// <summary>
        /// The manager's address. Incoming datagrams from any other endpoint are ignored, and
        /// outgoing ones go here unless an overload names another endpoint.
        /// </summary>
        private IPEndPoint UDPEndPoint = null;
        /// <summary>
        /// Recreated each time listening starts. It is null until the first start, and SendData
        /// sends nothing while it is null.
        /// </summary>
        private UdpClient UDPServer = null;

        /// <summary>
        /// Serialized ping used when status updates are off or when pingData is null; SendRemoveMe
        /// overwrites it with the removeme message.
        /// </summary>
        private string strPingJson = "";

        public event EventHandler evtStatusIsnotAvailable = null;
        /// <summary>
        /// Win32 call that reports whether the machine has an internet connection; RestartSocket
        /// polls it while waiting to reconnect.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);

        public string strDeviceName = "";
        public string strDeviceId = "";
        public string strDeviceType = "";

        private Object lockPingReceiveTime = new Object();
        private Object lockSendData = new Object();
        /// <summary>
        /// DateTime ticks of the last ackping, or of the last start; the ping loop compares this
        /// with the current time to detect a silent manager.
        /// </summary>
        private long lgPingReceivingTime = 0;
        notifydata pingData = null;
        private object pingDataLock = new object();
        /// <summary>
        /// When true, the ping JSON is rebuilt from pingData on every send so that UpdatePingStatus
        /// changes take effect, and an ackping with an empty status raises evtStatusIsnotAvailable.
        /// </summary>
        private bool canUpdateStatus = false;

        public NotificationClientLogic(bool canUpdateStatus, string strDefaultStatus, string strMemberId, string strType, string strDeviceId, string strDeviceName, string strDeviceType, string strAppId, string strAppName, INotificationClient obINotificationClient, string strIpAddress, int Port)
        {
            this.canUpdateStatus = canUpdateStatus;
            this.strMemberId = strMemberId;
            this.strDeviceId = strDeviceId;
            this.strDeviceName = strDeviceName;
            this.strDeviceType = strDeviceType;
            SetINotificationClientRef(obINotificationClient);
            // IPAddress.Parse throws FormatException on a malformed address, so construction fails
            // before any thread starts.
            UDPEndPoint = new IPEndPoint(IPAddress.Parse(strIpAddress), Port);
            pingData = new notifydata()
            {
                action = "ping",
                data = "",
                memberid = strMemberId,
                memberjiveid = "",
                type = strType,
                message = "",
                deviceid = strDeviceId,
                devicename = strDeviceName,
                devicetype = strDeviceType,
                appid = strAppId,
                appname = strAppName,
                status = strDefaultStatus
            };
            // Snapshot taken with the default status. It stays the ping payload when
            // canUpdateStatus is false, because that path never re-serializes pingData.
            strPingJson = GetJSON(pingData);

            obSleepEvent = new ManualResetEvent(false);
            lockPingReceiveTime = new Object();
        }
        /// <summary>
        /// Changes the status under pingDataLock and sends one ping at once on a background thread
        /// instead of waiting for the next 3-second round. It does nothing once pingData is null,
        /// which SendRemoveMe causes when canUpdateStatus is true.
        /// </summary>
        public void UpdatePingStatus(string strStatus)
        {
            Monitor.Enter(pingDataLock);
            try
            {
                if (pingData != null)
                {
                    pingData.status = strStatus;
                    Thread thPingstatus = new Thread(delegate()
                    {
                        try
                        {
                            SendData(GetPINGJSON(), this.UDPEndPoint);
                        }
                        catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                    });
                    thPingstatus.IsBackground = true;
                    thPingstatus.Start();
                }
            }
            catch(Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally { Monitor.Exit(pingDataLock); }
        }

        /// <summary>
        /// Serializes the current pingData under pingDataLock. It falls back to strPingJson when
        /// pingData is null, and after SendRemoveMe that is the removeme message.
        /// </summary>
        public string GetPINGJSON()
        {
            string strPing = strPingJson;
            Monitor.Enter(pingDataLock);
            try
            {
                if (pingData != null)
                    strPing = GetJSON(pingData);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally { Monitor.Exit(pingDataLock); }
            return strPing;
        }
        /// <summary>
        /// Waits up to the given milliseconds but returns at once when CloseSocket sets
        /// obSleepEvent, so a stopping ping loop does not sit out its full 3-second wait.
        /// </summary>
        public void Sleep(int intMiliSeconds)
        {
            try
            {
                this.obSleepEvent.WaitOne(intMiliSeconds, true);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }
        public bool isUDPListenRunning
        {
            get
            {
                return _isUDPListenRunning;
            }
            set
            {
                _isUDPListenRunning = value;
                // Order matters here. The event is reset so Sleep waits again, the socket exists
                // before the listener reads it, and the receive time is stamped now so the
                // 20-second check does not fire at once on a stale value from the previous
                // session.
                if (value)
                {
                    this.obSleepEvent.Reset();
                    UDPServer = new UdpClient();
                    SetPingReceivingTime(DateTime.Now.Ticks);
                    UDPListen();
                    SendPing();
                }
                else { CloseSocket(); }
            }
        }

        /// <summary>
        /// Closing the UdpClient makes a blocked Receive throw, so the listener loop can re-check
        /// the flag and end, and setting the event wakes the ping loop. If this is called before
        /// any start, UDPServer is null and the NullReferenceException is caught and logged.
        /// </summary>
        private void CloseSocket()
        {
            try
            {
                UDPServer.Close();
                this.obSleepEvent.Set();

            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        /// <summary>
        /// Called on the ping thread after 20 silent seconds. It stops listening, polls the
        /// connection state once a second until online, waits a further 1.1 s, then sets the flag
        /// true, which builds a fresh socket and new listener and ping threads; the calling ping
        /// thread then ends.
        /// </summary>
        private void RestartSocket()
        {
            try
            {
                isUDPListenRunning = false;
                int desc = 0;
                bool online = true;
                try { online = InternetGetConnectedState(out desc, 0); } catch (DllNotFoundException) { } // wininet is Windows-only: elsewhere reconnect at once
                while (!online)
                {
                    Thread.Sleep(1000);
                    online = InternetGetConnectedState(out desc, 0);
                }
                Thread.Sleep(1100);
                this.obSleepEvent.Reset();

                isUDPListenRunning = true;
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        /// <summary>
        /// Runs on a background thread. When status updates are on it clears pingData, so later
        /// GetPINGJSON calls fall back to strPingJson. It then replaces strPingJson with a removeme
        /// message carrying only the member, device and app ids, sends it, and after 300 ms stops
        /// listening and closes the socket.
        /// </summary>
        public void SendRemoveMe(string strAppId)
        {
            try
            {
                Thread thRemoveMe = new Thread(delegate()
                    {
                        if (canUpdateStatus)
                        {
                            pingData = null;
                        }
                        notifydata nfremove = new notifydata()
                        {
                            action = "removeme",
                            data = "",
                            memberid = strMemberId,
                            memberjiveid = "",
                            type = "",
                            message = "",
                            deviceid = strDeviceId,
                            appid = strAppId
                        };
                        strPingJson = GetJSON(nfremove);
                        SendData(strPingJson, UDPEndPoint);
                        Thread.Sleep(300);
                        isUDPListenRunning = false;
                    });
                thRemoveMe.IsBackground = true;
                thRemoveMe.Start();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void SendPing()
        {
            try
            {
                Thread thsendping = new Thread(delegate()
                {
                    try
                    {
                        bool blPingFailed = false;
                        while (isUDPListenRunning)
                        {
                            // With status updates off, the fixed snapshot is sent; otherwise
                            // pingData is re-serialized each round so the latest status goes out.
                            if (!canUpdateStatus)
                                SendData(strPingJson, UDPEndPoint);
                            else
                            {
                                SendData(GetPINGJSON(), UDPEndPoint);
                            }
                            // Roughly 3 s between pings. The wait returns early when CloseSocket
                            // sets the event, so a stopped session's loop reaches its exit check
                            // without sitting out the interval.
                            Sleep(3000);
                            
                            // Example: if the last ackping was stamped at t=0 and this runs at
                            // t=21 s, lgDiff is 210,000,000 ticks of 100 ns, and 21 s is at least
                            // 20, so the loop breaks and the socket restarts. An ackping at t=19 s
                            // would have restarted the window.
                            long lgDiff = DateTime.Now.Ticks - GetPingReceivingTime();
                            if (TimeSpan.FromTicks(lgDiff).TotalSeconds >= 20)
                            {
                                blPingFailed = true;
                                break;
                            }
                        }
                        
                        if (blPingFailed)
                        {
                            RestartSocket();
                        }
                    }
                    catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                });
                thsendping.IsBackground = true;
                thsendping.Start();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// The long is read and written under a lock because 64-bit reads and writes are not
        /// guaranteed atomic on 32-bit runtimes.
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
        /// Removes every subscriber of evtStatusIsnotAvailable at once.
        /// </summary>
        public void NullEvent()
        {
            try
            {
                evtStatusIsnotAvailable = null;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        /// <summary>
        /// Background loop that ends when isUDPListenRunning is false at the top of an iteration. A
        /// Receive failure, such as the one raised when CloseSocket closes the socket, is swallowed
        /// and leaves receiveBytes null, so that iteration does nothing.
        /// </summary>
        private void UDPListen()
        {
            Thread thListen = new Thread(delegate()
            {
                try
                {
                    while (isUDPListenRunning)
                    {
                        try
                        {
                            Byte[] receiveBytes = null;
                            // Receive overwrites this with the sender's address; it starts as
                            // Any:0 only because the call needs a ref argument.
                            IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                            try
                            {
                                receiveBytes = UDPServer.Receive(ref remoteEndPoint);
                            }
                            catch (Exception) { }
                            // Datagrams from any address other than UDPEndPoint are dropped;
                            // IPEndPoint.Equals compares both address and port.
                            if (receiveBytes != null && UDPEndPoint.Equals(remoteEndPoint))
                            {
                                string returnData = "";
                                try
                                {
                                    returnData = Encoding.UTF8.GetString(receiveBytes);
                                    if (!string.IsNullOrEmpty(returnData))
                                    {
                                        // Expects {"notifydata":{...}}, the shape GetJSON
                                        // produces. Text that fails to deserialize yields null and
                                        // is dropped, while valid JSON without a notifydata key
                                        // still reaches the client.
                                        Parsing jsonData = GetServiceResponse(returnData, typeof(Parsing)) as Parsing;
                                        if (jsonData != null)
                                        {
                                            if (jsonData.notifydata != null)
                                            {
                                                if (jsonData.notifydata.action == "ackping")
                                                {
                                                    // An ackping with an empty status is reported as
                                                    // status not available, with both sender and args
                                                    // null.
                                                    if (string.IsNullOrEmpty(jsonData.notifydata.status) && canUpdateStatus)
                                                    {
                                                        if (evtStatusIsnotAvailable != null)
                                                        {
                                                            evtStatusIsnotAvailable(null, null);
                                                        }
                                                    }
                                                    // Any ackping, with or without a status, restarts
                                                    // the 20-second window that the ping loop checks.
                                                    SetPingReceivingTime(DateTime.Now.Ticks);
                                                }
                                            }
                                            // Every successfully parsed message, not only ackping,
                                            // is handed on as the raw JSON text.
                                            if (obINotificationClient != null)
                                            {
                                                obINotificationClient.OnDataFromNotificationManager(returnData);
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    returnData = "";
                                }
                            }
                        }
                        catch (Exception e) { Console.WriteLine(e.Message); Console.WriteLine(e.Source); Console.WriteLine(e.StackTrace); }
                    }
                }
                catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            });
            thListen.IsBackground = true;
            thListen.Start();
        }

        /// <summary>
        /// Serializes the object with JavaScriptSerializer and wraps the result under its runtime
        /// type name. For example, a notifydata with action "ping" becomes
        /// {"notifydata":{"action":"ping",...}}. On failure it returns an empty string, which
        /// SendData then skips.
        /// </summary>
        private string GetJSON(Object Item)
        {
            string sendJson = "";
            try
            {

                JavaScriptSerializer js = new JavaScriptSerializer();
                sendJson = js.Serialize(Item);
                sendJson = "{\"" + Item.GetType().Name.ToString() + "\":" + sendJson + "}";
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return sendJson;
        }
        /// <summary>
        /// Returns the deserialized object, or null after logging the message and the input text
        /// when deserialization throws.
        /// </summary>
        public object GetServiceResponse(string strResult, Type t)
        {
            object obResult = null;
            try
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                obResult = js.Deserialize(strResult, t);
                return obResult;
            }
            catch (Exception ex)
            {
                Console.WriteLine("======");
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine(strResult);
                Console.WriteLine("======");
            }
            return obResult;
        }
        /// <summary>
        /// All sends pass through here under lockSendData, so threads never interleave on the
        /// socket. Empty or null text sends nothing. Because throwOnInvalidBytes is set, text with
        /// unpaired surrogates throws and is logged rather than sent with replacement characters,
        /// and GetBytes adds no byte-order mark.
        /// </summary>
        private void SendData(string strData, IPEndPoint Ep)
        {
            Monitor.Enter(lockSendData);
            try
            {
                if (!string.IsNullOrEmpty(strData))
                {
                    UTF8Encoding utf8e = new UTF8Encoding(true, true);
                    Byte[] sendBytes = utf8e.GetBytes(strData);
                    if (UDPServer != null)
                        UDPServer.Send(sendBytes, sendBytes.Length, Ep);
                }
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
            finally { Monitor.Exit(lockSendData); }
        }
        /// <summary>
        /// Wraps the object under its type name, serializes it and sends it to the manager on the
        /// calling thread.
        /// </summary>
        public void SendData(object obData)
        {
            try
            {
                string strJson = GetJSON(obData);
                SendData(strJson, this.UDPEndPoint);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }
        /// <summary>
        /// Sends already-serialized JSON as it is, without the type-name wrapper.
        /// </summary>
        public void SendData(string strJson)
        {
            try
            {
                SendData(strJson, this.UDPEndPoint);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }
        private void SendData(object obData, IPEndPoint Ep)
        {
            try
            {
                string strJson = GetJSON(obData);
                SendData(strJson, Ep);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }
        /// <summary>
        /// Same as the object overload, but runs on a new background thread so the caller never
        /// blocks on the send lock.
        /// </summary>
        private void SendDataInThread(object obData, IPEndPoint Ep)
        {
            try
            {
                Thread thSend = new Thread(delegate()
                {
                    try
                    {
                        string strJson = GetJSON(obData);
                        SendData(strJson, Ep);
                    }
                    catch (Exception e) { Console.WriteLine(e.StackTrace); }
                });
                thSend.IsBackground = true;
                thSend.Start();
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }
        public void SendDataInThread(object obData)
        {
            try
            {
                SendDataInThread(obData, this.UDPEndPoint);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }
        public void SetINotificationClientRef(INotificationClient obINotificationClient)
        {
            try
            {
                this.obINotificationClient = obINotificationClient;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
    }
}
