// Stand-in for the product's UDP notification manager, which can't be had here. It listens on one UDP port and
// answers from it: one JSON object per datagram keyed by the payload's class name (notifydata, pushnotification,
// sticker, ScheduleMeetingData; it sends SendMemberData and communitymemberstatus too). It keeps the devices it
// has seen by member, device and app (latest address wins), acks each message and relays it as the client
// library expects (ping -> ackping; pushnotification / sticker -> ack and delivery to the members' devices;
// ScheduleMeetingData -> ack then status, and at its date and time (yyyy-MM-dd, HH:mm, this machine's clock) the
// ScheduleMeetingData back to the owner's device (memberid, deviceid) to start it; meeting request / ack / decline ->
// the other member's device;
// requestmember -> SendMemberData or nomember).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Notify
{
    /// <summary>A device of a member, as its pings describe it.</summary>
    public class NotifyDevice
    {
        public string strMemberId = "";
        public string strDeviceId = "";
        public string strAppId = "";
        public string strDeviceName = "";
        public string strDeviceType = "";
        public string strAppName = "";
        public string strType = "";
        public string strStatus = "";
        public IPEndPoint obEndPoint = null;
    }

    public class NotifyServer : IDisposable
    {
        #region Fields

        private UdpClient obUdp = null;
        private readonly JavaScriptSerializer obSerializer = new JavaScriptSerializer();
        private static readonly string[] arrNotifyFields = { "action", "memberid", "memberjiveid", "type", "data", "otherdata", "message", "wait", "deviceid",
            "senderdeviceid", "devicename", "devicetype", "appid", "appname", "appstatus", "status", "sendermemberid", "meetingid" };

        public readonly object objLock = new object();
        public readonly List<NotifyDevice> lstDevices = new List<NotifyDevice>();
        /// <summary>Scheduled meetings by id.</summary>
        public readonly Dictionary<string, Dictionary<string, object>> dicMeetings = new Dictionary<string, Dictionary<string, object>>();
        /// <summary>Join requests waiting for a meeting to start, by meeting id.</summary>
        public readonly Dictionary<string, List<Dictionary<string, object>>> dicJoinRequests = new Dictionary<string, List<Dictionary<string, object>>>();
        /// <summary>When each scheduled meeting's owner is told to start it, by meeting id (until told).</summary>
        public readonly Dictionary<string, DateTime> dicStartTimes = new Dictionary<string, DateTime>();
        private bool blRunning = true;

        public string strHost { get; private set; }
        public int intPort { get; private set; }

        #endregion

        #region Start and stop

        public static NotifyServer Start(int intPort = 0, string strHost = "127.0.0.1")
        {
            NotifyServer obServer = new NotifyServer();
            obServer.obUdp = new UdpClient(new IPEndPoint(IPAddress.Parse(strHost), intPort));
            obServer.strHost = strHost;
            obServer.intPort = ((IPEndPoint)obServer.obUdp.Client.LocalEndPoint).Port;
            Thread thListen = new Thread(obServer.ListenLoop) { IsBackground = true, Name = "NotifyStandIn" };
            thListen.Start();
            new Thread(obServer.StartScheduledMeetings) { IsBackground = true, Name = "NotifyStandInSchedule" }.Start();
            return obServer;
        }

        public void Dispose()
        {
            blRunning = false;
            try
            {
                obUdp.Close();
            }
            catch (Exception) { }
        }

        private void ListenLoop()
        {
            while (true)
            {
                IPEndPoint obFrom = new IPEndPoint(IPAddress.Any, 0);
                byte[] arrData;
                try
                {
                    arrData = obUdp.Receive(ref obFrom);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    if (obUdp.Client == null)
                        return;
                    continue;
                }
                try
                {
                    Handle(Encoding.UTF8.GetString(arrData).TrimStart('\uFEFF'), obFrom);
                }
                catch (Exception exc)
                {
                    Console.WriteLine("Notify stand-in: " + exc.Message);
                }
            }
        }

        #endregion

        #region Messages

        private void Handle(string strJson, IPEndPoint obFrom)
        {
            Dictionary<string, object> dicMessage = obSerializer.Deserialize<Dictionary<string, object>>(strJson);
            Dictionary<string, object> dicData;
            if (Part(dicMessage, "notifydata", out dicData))
                HandleNotifyData(dicData, strJson, obFrom);
            else if (Part(dicMessage, "pushnotification", out dicData))
            {
                Send(obFrom, Notify("ackpushnotification", "data", Str(dicData, "id")));
                string strMembers = Str(dicData, "members");
                Dictionary<string, object> dicExtra = dicData.ContainsKey("data") ? dicData["data"] as Dictionary<string, object> : null;
                if (strMembers.Length == 0 && dicExtra != null)
                    strMembers = Str(dicExtra, "group");
                foreach (string strMember in strMembers.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    foreach (NotifyDevice obDevice in Devices(strMember.Trim(), null))
                        if (!obDevice.obEndPoint.Equals(obFrom))
                            SendRaw(obDevice.obEndPoint, strJson);
            }
            else if (Part(dicMessage, "sticker", out dicData))
            {
                Send(obFrom, Notify("acksticker", "data", Str(dicData, "id")));
                foreach (NotifyDevice obDevice in Devices(Str(dicData, "ri"), null))
                    SendRaw(obDevice.obEndPoint, strJson);
            }
            else if (Part(dicMessage, "ScheduleMeetingData", out dicData))
            {
                string strId = Str(dicData, "id");
                lock (objLock)
                    dicMeetings[strId] = dicData;
                Send(obFrom, Notify("ackschedulemeeting", "data", strId));
                // the status follows the ack, as the server's does
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Thread.Sleep(200);
                    Send(obFrom, Notify("statusschedulemeeting", "data", strId, "message", "success"));
                    DateTime dtStart;
                    if (DateTime.TryParseExact(Str(dicData, "date") + " " + Str(dicData, "time"), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtStart))
                        lock (objLock)
                            dicStartTimes[strId] = dtStart;
                });
            }
        }

        private void HandleNotifyData(Dictionary<string, object> dicData, string strJson, IPEndPoint obFrom)
        {
            string strAction = Str(dicData, "action");
            switch (strAction)
            {
                case "ping":
                    {
                        NotifyDevice obDevice = Seen(dicData, obFrom);
                        Dictionary<string, object> dicOther = dicData.ContainsKey("otherdata") ? dicData["otherdata"] as Dictionary<string, object> : null;
                        Dictionary<string, object> dicAck = Notify("ackping", "status", obDevice.strStatus);
                        if (dicOther != null && dicOther.ContainsKey("verify"))
                            ((Dictionary<string, object>)dicAck["notifydata"])["otherdata"] = new Dictionary<string, object>() { { "verify", dicOther["verify"] } };
                        Send(obFrom, dicAck);
                        if (dicOther != null && dicOther.ContainsKey("communities"))
                        {
                            List<Dictionary<string, object>> lstMembers;
                            lock (objLock)
                                lstMembers = lstDevices.GroupBy(d => d.strMemberId).Select(g => new Dictionary<string, object>() { { "id", g.Key }, { "status", g.Last().strStatus } }).ToList();
                            Send(obFrom, new Dictionary<string, object>() { { "communitymemberstatus", new Dictionary<string, object>() {
                                { "id", dicOther.ContainsKey("selectedcommunity") ? dicOther["selectedcommunity"] : "" }, { "timestamp", DateTime.UtcNow.Ticks }, { "members", lstMembers } } } });
                        }
                        break;
                    }
                case "removeme":
                    lock (objLock)
                        lstDevices.RemoveAll(d => d.strMemberId == Str(dicData, "memberid") && d.strDeviceId == Str(dicData, "deviceid") && d.strAppId == Str(dicData, "appid"));
                    break;
                case "meetingrequest":
                case "ackmeetingrequest":
                case "declinemeetingrequest":
                    foreach (NotifyDevice obDevice in Devices(Str(dicData, "memberid"), Str(dicData, "deviceid")))
                        SendRaw(obDevice.obEndPoint, strJson);
                    break;
                case "requestmember":
                    {
                        List<NotifyDevice> lstFound = Devices(Str(dicData, "memberid"), null);
                        if (lstFound.Count == 0)
                        {
                            Send(obFrom, Notify("nomember", "memberid", Str(dicData, "memberid")));
                            break;
                        }
                        Send(obFrom, new Dictionary<string, object>() { { "SendMemberData", new Dictionary<string, object>() {
                            { "id", Str(dicData, "memberid") }, { "jiveid", "" }, { "type", lstFound[0].strType },
                            { "devices", lstFound.Select(d => new Dictionary<string, object>() { { "deviceid", d.strDeviceId }, { "devicename", d.strDeviceName },
                                { "type", d.strDeviceType }, { "appid", d.strAppId }, { "appname", d.strAppName }, { "ipaddress", d.obEndPoint.Address.ToString() },
                                { "port", d.obEndPoint.Port }, { "status", d.strStatus } }).ToList() } } } });
                        break;
                    }
                case "removeschedulemeeting":
                    {
                        string strId = Str(dicData, "data");
                        Send(obFrom, Notify("ackremoveschedulemeeting", "data", strId));
                        List<Dictionary<string, object>> lstWaiting = null;
                        Dictionary<string, object> dicMeeting = null;
                        lock (objLock)
                        {
                            if (dicMeetings.TryGetValue(strId, out dicMeeting))
                                dicMeetings.Remove(strId);
                            dicStartTimes.Remove(strId);
                            if (dicJoinRequests.TryGetValue(strId, out lstWaiting))
                                dicJoinRequests.Remove(strId);
                        }
                        foreach (Dictionary<string, object> dicJoin in lstWaiting ?? new List<Dictionary<string, object>>())
                        {
                            Dictionary<string, object> dicResponse = Notify("responsejoinschedulemeeting", "data", Str(dicJoin, "data"), "message", Str(dicData, "message"),
                                "memberid", Str(dicJoin, "memberid"), "deviceid", Str(dicJoin, "deviceid"));
                            ((Dictionary<string, object>)dicResponse["notifydata"])["otherdata"] = new Dictionary<string, object>() { { "password", dicMeeting == null ? "" : Str(dicMeeting, "password") } };
                            foreach (NotifyDevice obDevice in Devices(Str(dicJoin, "memberid"), Str(dicJoin, "deviceid")))
                                Send(obDevice.obEndPoint, dicResponse);
                        }
                        break;
                    }
                case "requestjoinschedulemeeting":
                    {
                        string strPin = Str(dicData, "data");
                        Send(obFrom, Notify("ackrequestjoinschedulemeeting", "data", strPin));
                        string strMeetingId = null;
                        lock (objLock)
                        {
                            strMeetingId = dicMeetings.Where(p => p.Key == strPin || Str(p.Value, "number") == strPin).Select(p => p.Key).FirstOrDefault();
                            if (strMeetingId != null)
                            {
                                if (!dicJoinRequests.ContainsKey(strMeetingId))
                                    dicJoinRequests[strMeetingId] = new List<Dictionary<string, object>>();
                                dicJoinRequests[strMeetingId].Add(dicData);
                            }
                        }
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            Thread.Sleep(200);
                            Send(obFrom, Notify("statusrequestjoinschedulemeeting", "data", strPin, "message", strMeetingId != null ? "success" : "notfound"));
                        });
                        break;
                    }
            }
        }

        /// <summary>Each second: the owner's device of every scheduled meeting whose time has come gets it back, once.</summary>
        private void StartScheduledMeetings()
        {
            while (blRunning)
            {
                List<Dictionary<string, object>> lstDue;
                lock (objLock)
                {
                    lstDue = dicStartTimes.Where(p => p.Value <= DateTime.Now && dicMeetings.ContainsKey(p.Key)).Select(p => dicMeetings[p.Key]).ToList();
                    foreach (Dictionary<string, object> dicMeeting in lstDue)
                        dicStartTimes.Remove(Str(dicMeeting, "id"));
                }
                foreach (Dictionary<string, object> dicMeeting in lstDue)
                    foreach (NotifyDevice obDevice in Devices(Str(dicMeeting, "memberid"), Str(dicMeeting, "deviceid")))
                        Send(obDevice.obEndPoint, new Dictionary<string, object>() { { "ScheduleMeetingData", dicMeeting } });
                Thread.Sleep(1000);
            }
        }

        /// <summary>Records (or refreshes) the device a ping comes from.</summary>
        private NotifyDevice Seen(Dictionary<string, object> dicData, IPEndPoint obFrom)
        {
            lock (objLock)
            {
                NotifyDevice obDevice = lstDevices.Find(d => d.strMemberId == Str(dicData, "memberid") && d.strDeviceId == Str(dicData, "deviceid") && d.strAppId == Str(dicData, "appid"));
                if (obDevice == null)
                {
                    obDevice = new NotifyDevice() { strMemberId = Str(dicData, "memberid"), strDeviceId = Str(dicData, "deviceid"), strAppId = Str(dicData, "appid") };
                    lstDevices.Add(obDevice);
                }
                obDevice.obEndPoint = obFrom;
                obDevice.strDeviceName = Str(dicData, "devicename");
                obDevice.strDeviceType = Str(dicData, "devicetype");
                obDevice.strAppName = Str(dicData, "appname");
                obDevice.strType = Str(dicData, "type");
                if (Str(dicData, "status").Length > 0)
                    obDevice.strStatus = Str(dicData, "status");
                return obDevice;
            }
        }

        /// <summary>The devices of a member (of one device id when given).</summary>
        public List<NotifyDevice> Devices(string strMemberId, string strDeviceId)
        {
            lock (objLock)
                return lstDevices.Where(d => d.strMemberId == strMemberId && (string.IsNullOrEmpty(strDeviceId) || d.strDeviceId == strDeviceId)).ToList();
        }

        #endregion

        #region Helpers

        /// <summary>{"notifydata":{...}} with every field of the client's class (null unless given).</summary>
        private static Dictionary<string, object> Notify(string strAction, params string[] arrKeyValues)
        {
            Dictionary<string, object> dicData = arrNotifyFields.ToDictionary(k => k, k => (object)null);
            dicData["action"] = strAction;
            for (int i = 0; i + 1 < arrKeyValues.Length; i += 2)
                dicData[arrKeyValues[i]] = arrKeyValues[i + 1];
            return new Dictionary<string, object>() { { "notifydata", dicData } };
        }

        private static bool Part(Dictionary<string, object> dicMessage, string strKey, out Dictionary<string, object> dicData)
        {
            object obValue;
            dicData = dicMessage.TryGetValue(strKey, out obValue) ? obValue as Dictionary<string, object> : null;
            return dicData != null;
        }

        private static string Str(Dictionary<string, object> dicData, string strKey)
        {
            object obValue;
            return dicData.TryGetValue(strKey, out obValue) && obValue != null ? Convert.ToString(obValue) : "";
        }

        private void Send(IPEndPoint obTo, object obMessage)
        {
            SendRaw(obTo, obSerializer.Serialize(obMessage));
        }

        private void SendRaw(IPEndPoint obTo, string strJson)
        {
            try
            {
                byte[] arrOut = Encoding.UTF8.GetBytes(strJson);
                lock (obUdp)
                    obUdp.Send(arrOut, arrOut.Length, obTo);
            }
            catch (Exception exc)
            {
                Console.WriteLine("Notify stand-in: " + exc.Message);
            }
        }

        #endregion
    }
}
