// Stand-in for JiveLib's meeting connection manager and router, which can't be had here. A small program (or
// library: MeetingServer.Start() in tests) that answers the port discovery of the connection manager on one UDP
// socket and relays a meeting's traffic as the router on one TCP and nine UDP sockets:
// - connection manager (strConnectIP:intConnectPort): "getipport", "getipport$n", "connect$n" ->
//   {"info":{ipaddress, port, portinfo}} (portinfo, the router's ports, for the text socket's "$n" requests);
// - router (strRouterIP, another loopback address so the clients tell it from the connection manager):
//   TCP "[!]json[@][#]": reqroute -> routeack (a new 15-character connection id when the client has none),
//   addmembers -> addmembersresult Done and the members sent to each other (a member that is not a host while no
//   host is there -> wrongmeetingid, once, and it stays out), responsemake{host|cohost|member}
//   (a member's yes to a role request, data "requester id[,requester's role after]") -> ackreqmake{role} (data: the
//   member) to the requester, ackresponse{role} to the member and addmembers of the two (their new roles) to the
//   meeting's other members, removemembers / stoppeer / a closed connection ->
//   the member dropped, serverdata -> its json relayed to the connection ids it lists;
//   UDP text and message: reqroute -> routeack, serverdata relayed; UDP data, resend, screen, audio, mouse, keyboard,
//   video: an id or {1,1} -> a one-byte ack, a counted packet (4-digit count, 15-character ids, payload) -> relayed
//   as "0001" + sender id + payload to the ids listed (or to the sender's meeting).
// Run: Meeting.exe [connectport] [connectip] [routerip]   (defaults 5050 127.0.0.1 127.0.0.2)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Meeting
{
    public class MeetingServer : IDisposable
    {
        #region Fields

        /// <summary>One client of the router: its connection id, meeting number, TCP stream and UDP endpoints.</summary>
        public class Client
        {
            public string strId = string.Empty;
            public string strMeeting = string.Empty;
            public TcpClient obTcp = null;
            public Dictionary<string, IPEndPoint> dicEndpoints = new Dictionary<string, IPEndPoint>();
            public Dictionary<string, object> dicMember = null;
            public bool blRefused = false;
        }

        public static readonly string[] arrJsonChannels = { "udpmessage", "text" };
        public static readonly string[] arrBinaryChannels = { "data", "resenddata", "screen", "audio", "mousecontrol", "keyboardcontrol", "video" };

        public string strConnectIP { get; private set; }
        public int intConnectPort { get; private set; }
        public string strRouterIP { get; private set; }
        public int intMessagePort { get; private set; }
        public readonly Dictionary<string, int> dicPorts = new Dictionary<string, int>();

        public readonly object objLock = new object();
        public readonly Dictionary<string, Client> dicClients = new Dictionary<string, Client>();
        private readonly Dictionary<string, DateTime> dicMeetingStart = new Dictionary<string, DateTime>();
        private readonly Dictionary<string, UdpClient> dicUdp = new Dictionary<string, UdpClient>();
        private UdpClient obConnectionManager = null;
        private TcpListener obTcpListener = null;
        private readonly JavaScriptSerializer obSerializer = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
        private bool blRunning = true;
        private long lgNextId = 0;

        #endregion

        #region Start and stop

        public static MeetingServer Start(int intConnectPort = 0, string strConnectIP = "127.0.0.1", string strRouterIP = "127.0.0.2")
        {
            MeetingServer obServer = new MeetingServer();
            obServer.strConnectIP = strConnectIP;
            obServer.strRouterIP = strRouterIP;
            obServer.obConnectionManager = new UdpClient(new IPEndPoint(IPAddress.Parse(strConnectIP), intConnectPort));
            obServer.intConnectPort = ((IPEndPoint)obServer.obConnectionManager.Client.LocalEndPoint).Port;
            obServer.obTcpListener = new TcpListener(IPAddress.Parse(strRouterIP), 0);
            obServer.obTcpListener.Start();
            obServer.intMessagePort = ((IPEndPoint)obServer.obTcpListener.LocalEndpoint).Port;
            foreach (string strChannel in arrJsonChannels.Concat(arrBinaryChannels))
            {
                UdpClient obUdp = new UdpClient(new IPEndPoint(IPAddress.Parse(strRouterIP), 0));
                obServer.dicUdp[strChannel] = obUdp;
                obServer.dicPorts[strChannel] = ((IPEndPoint)obUdp.Client.LocalEndPoint).Port;
                string strName = strChannel;
                obServer.Run(() => obServer.ListenUdp(strName, obUdp));
            }
            obServer.Run(obServer.ListenConnectionManager);
            obServer.Run(obServer.ListenTcp);
            return obServer;
        }

        private void Run(ThreadStart obStart)
        {
            new Thread(obStart) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            blRunning = false;
            try
            {
                obConnectionManager.Close();
                obTcpListener.Stop();
                foreach (UdpClient obUdp in dicUdp.Values)
                    obUdp.Close();
                lock (objLock)
                    foreach (Client obClient in dicClients.Values)
                        if (obClient.obTcp != null) obClient.obTcp.Close();
            }
            catch (Exception) { }
        }

        #endregion

        #region Connection manager

        private Dictionary<string, object> PortInfo()
        {
            Dictionary<string, object> dicInfo = new Dictionary<string, object>() { { "routerip", strRouterIP }, { "messageport", intMessagePort.ToString() } };
            foreach (KeyValuePair<string, int> obPort in dicPorts)
                dicInfo[obPort.Key + "port"] = obPort.Value.ToString();
            return dicInfo;
        }

        private void ListenConnectionManager()
        {
            while (blRunning)
            {
                try
                {
                    IPEndPoint obRemote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] arrData = obConnectionManager.Receive(ref obRemote);
                    string strRequest = Encoding.UTF8.GetString(arrData).TrimStart('\uFEFF');
                    if (strRequest.StartsWith("{"))
                    {
                        Dictionary<string, object> dicNotification = Section(strRequest, "notification");
                        if (dicNotification != null && Get(dicNotification, "action") == "stoppeer")
                            DropClient(Get(dicNotification, "connectionid"), true);
                        continue;
                    }
                    if (!strRequest.StartsWith("getipport") && !strRequest.StartsWith("connect$"))
                        continue;
                    Dictionary<string, object> dicInfo = new Dictionary<string, object>() { { "ipaddress", obRemote.Address.ToString() }, { "port", obRemote.Port.ToString() } };
                    if (strRequest.Contains("$"))
                        dicInfo["portinfo"] = PortInfo();
                    byte[] arrReply = Encoding.UTF8.GetBytes(obSerializer.Serialize(new Dictionary<string, object>() { { "info", dicInfo } }));
                    obConnectionManager.Send(arrReply, arrReply.Length, obRemote);
                }
                catch (Exception) { }
            }
        }

        #endregion

        #region Router TCP

        private void ListenTcp()
        {
            while (blRunning)
            {
                try
                {
                    TcpClient obTcp = obTcpListener.AcceptTcpClient();
                    Run(() => ReadTcp(obTcp));
                }
                catch (Exception) { }
            }
        }

        private void ReadTcp(TcpClient obTcp)
        {
            string strPending = string.Empty;
            byte[] arrBuffer = new byte[65536];
            Client obOwner = null;
            try
            {
                NetworkStream obStream = obTcp.GetStream();
                int intRead;
                while (blRunning && (intRead = obStream.Read(arrBuffer, 0, arrBuffer.Length)) > 0)
                {
                    strPending += Encoding.UTF8.GetString(arrBuffer, 0, intRead);
                    int intEnd;
                    while ((intEnd = strPending.IndexOf("[@][#]", StringComparison.Ordinal)) >= 0)
                    {
                        string strFrame = strPending.Substring(0, intEnd).TrimStart('\uFEFF');
                        strPending = strPending.Substring(intEnd + 6);
                        int intStart = strFrame.IndexOf("[!]", StringComparison.Ordinal);
                        if (intStart >= 0)
                            obOwner = ProcessTcp(strFrame.Substring(intStart + 3), obTcp) ?? obOwner;
                    }
                }
            }
            catch (Exception) { }
            if (obOwner != null && obOwner.obTcp == obTcp)
                DropClient(obOwner.strId, true);
        }

        /// <summary>One framed JSON message of a client; returns the client it comes from when known.</summary>
        private Client ProcessTcp(string strJson, TcpClient obTcp)
        {
            Dictionary<string, object> dicMessage = obSerializer.DeserializeObject(strJson) as Dictionary<string, object>;
            if (dicMessage == null)
                return null;
            if (dicMessage.ContainsKey("notification"))
            {
                Dictionary<string, object> dicNotification = (Dictionary<string, object>)dicMessage["notification"];
                string strAction = Get(dicNotification, "action");
                string strId = Get(dicNotification, "connectionid");
                if (strAction == "reqroute")
                {
                    Client obClient = GetOrAddClient(strId);
                    obClient.obTcp = obTcp;
                    SendTcp(obClient, RouteAck(obClient));
                    return obClient;
                }
                if (strAction == "stoppeer")
                    DropClient(strId, true);
                if (strAction.StartsWith("responsemake"))
                    RelayRoleResponse(strAction.Substring(12), FindClient(strId), Get(dicNotification, "data"));
                return FindClient(strId);
            }
            if (dicMessage.ContainsKey("addmembers"))
            {
                Dictionary<string, object> dicAdd = (Dictionary<string, object>)dicMessage["addmembers"];
                Client obClient = FindClient(Get(dicAdd, "connectionid"));
                if (obClient == null || obClient.blRefused)
                    return obClient;
                object[] arrMembers = dicAdd.ContainsKey("members") ? dicAdd["members"] as object[] : null;
                if (arrMembers == null || arrMembers.Length == 0)
                {
                    SendTcp(obClient, Notification("addmembersresult", "EmptyList"));
                    return obClient;
                }
                List<Client> lstOthers;
                lock (objLock)
                {
                    // a member early for a (scheduled) meeting: its host is not there yet
                    obClient.blRefused = Get((Dictionary<string, object>)arrMembers[0], "type") != "host"
                        && !MeetingClients(Get(dicAdd, "id")).Any(k => k != obClient && k.dicMember != null && Get(k.dicMember, "type") == "host");
                    if (!obClient.blRefused)
                        obClient.strMeeting = Get(dicAdd, "id");
                }
                if (obClient.blRefused)
                {
                    // on its TCP stream, which the client has from its first reqroute (JiveLogic.ProcessMessageNotification)
                    SendTcp(obClient, Notification("wrongmeetingid", ""));
                    return obClient;
                }
                lock (objLock)
                {
                    obClient.dicMember = (Dictionary<string, object>)arrMembers[0];
                    if (!dicMeetingStart.ContainsKey(obClient.strMeeting))
                        dicMeetingStart[obClient.strMeeting] = DateTime.Now;
                    lstOthers = MeetingClients(obClient.strMeeting).Where(k => k != obClient && k.dicMember != null).ToList();
                }
                SendTcp(obClient, Notification("addmembersresult", "Done"));
                if (lstOthers.Count > 0)
                    SendTcp(obClient, AddMembers(obClient.strMeeting, lstOthers.Select(k => k.dicMember)));
                foreach (Client obOther in lstOthers)
                    SendTcp(obOther, AddMembers(obClient.strMeeting, new[] { obClient.dicMember }));
                return obClient;
            }
            if (dicMessage.ContainsKey("removemembers"))
            {
                Dictionary<string, object> dicRemove = (Dictionary<string, object>)dicMessage["removemembers"];
                DropClient(Get(dicRemove, "connectionid"), true);
                return null;
            }
            if (dicMessage.ContainsKey("serverdata"))
            {
                Dictionary<string, object> dicServerData = (Dictionary<string, object>)dicMessage["serverdata"];
                foreach (string strTarget in Ids(dicServerData))
                {
                    Client obTarget = FindClient(strTarget);
                    if (obTarget != null)
                        SendTcp(obTarget, Get(dicServerData, "json"));
                }
            }
            return null;
        }

        private void SendTcp(Client obClient, string strJson)
        {
            try
            {
                TcpClient obTcp = obClient.obTcp;
                if (obTcp == null)
                    return;
                byte[] arrData = Encoding.UTF8.GetBytes("[!]" + strJson + "[@][#]");
                lock (obTcp)
                    obTcp.GetStream().Write(arrData, 0, arrData.Length);
            }
            catch (Exception) { }
        }

        #endregion

        #region Router UDP

        private void ListenUdp(string strChannel, UdpClient obUdp)
        {
            bool blJson = arrJsonChannels.Contains(strChannel);
            while (blRunning)
            {
                try
                {
                    IPEndPoint obRemote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] arrData = obUdp.Receive(ref obRemote);
                    if (blJson)
                        ProcessUdpJson(strChannel, obUdp, obRemote, Encoding.UTF8.GetString(arrData).TrimStart('\uFEFF'));
                    else
                        ProcessUdpBinary(strChannel, obUdp, obRemote, arrData);
                }
                catch (Exception) { }
            }
        }

        private void ProcessUdpJson(string strChannel, UdpClient obUdp, IPEndPoint obRemote, string strJson)
        {
            Dictionary<string, object> dicNotification = Section(strJson, "notification");
            if (dicNotification != null)
            {
                string strId = Get(dicNotification, "connectionid");
                string strAction = Get(dicNotification, "action");
                if (strAction == "reqroute")
                {
                    Client obClient = FindClient(strId);
                    if (obClient != null)
                        lock (objLock) obClient.dicEndpoints[strChannel] = obRemote;
                    byte[] arrAck = Encoding.UTF8.GetBytes(obClient != null ? RouteAck(obClient) : Notification("routeack", ""));
                    obUdp.Send(arrAck, arrAck.Length, obRemote);
                }
                else if (strAction == "stoppeer")
                    DropClient(strId, true);
                return;
            }
            Dictionary<string, object> dicServerData = Section(strJson, "serverdata");
            if (dicServerData == null)
                return;
            byte[] arrInner = Encoding.UTF8.GetBytes(Get(dicServerData, "json"));
            foreach (string strTarget in Ids(dicServerData))
            {
                IPEndPoint obTarget = Endpoint(strTarget, strChannel);
                if (obTarget != null)
                    obUdp.Send(arrInner, arrInner.Length, obTarget);
            }
        }

        private void ProcessUdpBinary(string strChannel, UdpClient obUdp, IPEndPoint obRemote, byte[] arrData)
        {
            if (arrData.Length <= 15)
            {
                Client obClient = FindClient(Encoding.UTF8.GetString(arrData));
                if (obClient != null)
                    lock (objLock) obClient.dicEndpoints[strChannel] = obRemote;
                obUdp.Send(new byte[] { 1 }, 1, obRemote);
                return;
            }
            int intCount;
            if (!int.TryParse(Encoding.ASCII.GetString(arrData, 0, 4), out intCount) || intCount < 1 || arrData.Length < 4 + intCount * 15)
                return;
            List<string> lstIds = new List<string>();
            for (int i = 0; i < intCount; i++)
                lstIds.Add(Encoding.UTF8.GetString(arrData, 4 + i * 15, 15));
            Client obSender = FindClient(lstIds[0]);
            if (obSender == null)
                return;
            lock (objLock) obSender.dicEndpoints[strChannel] = obRemote;
            List<string> lstTargets = lstIds.Skip(1).ToList();
            if (lstTargets.Count == 0)
                lock (objLock) lstTargets = MeetingClients(obSender.strMeeting).Where(k => k != obSender).Select(k => k.strId).ToList();
            int intPayload = 4 + intCount * 15;
            byte[] arrOut = new byte[19 + arrData.Length - intPayload];
            Encoding.ASCII.GetBytes("0001").CopyTo(arrOut, 0);
            Encoding.UTF8.GetBytes(obSender.strId).CopyTo(arrOut, 4);
            Array.Copy(arrData, intPayload, arrOut, 19, arrData.Length - intPayload);
            foreach (string strTarget in lstTargets)
            {
                IPEndPoint obTarget = Endpoint(strTarget, strChannel);
                if (obTarget != null)
                    obUdp.Send(arrOut, arrOut.Length, obTarget);
            }
        }

        #endregion

        #region Members

        private Client GetOrAddClient(string strId)
        {
            lock (objLock)
            {
                Client obClient = FindClient(strId);
                if (obClient == null)
                {
                    obClient = new Client() { strId = string.IsNullOrEmpty(strId) ? "C" + (DateTime.Now.Ticks % 100000000L).ToString("00000000") + Interlocked.Increment(ref lgNextId).ToString("000000") : strId };
                    dicClients[obClient.strId] = obClient;
                }
                return obClient;
            }
        }

        public Client FindClient(string strId)
        {
            lock (objLock)
            {
                Client obClient;
                return !string.IsNullOrEmpty(strId) && dicClients.TryGetValue(strId, out obClient) ? obClient : null;
            }
        }

        private List<Client> MeetingClients(string strMeeting)
        {
            return dicClients.Values.Where(k => !string.IsNullOrEmpty(strMeeting) && k.strMeeting == strMeeting).ToList();
        }

        private IPEndPoint Endpoint(string strId, string strChannel)
        {
            lock (objLock)
            {
                Client obClient = FindClient(strId);
                IPEndPoint obEndpoint;
                return obClient != null && obClient.dicEndpoints.TryGetValue(strChannel, out obEndpoint) ? obEndpoint : null;
            }
        }

        /// <summary>Drops a member; the others of its meeting get removemembers, a member removed by another gets routeremove.</summary>
        public void DropClient(string strId, bool blNotify)
        {
            Client obClient;
            List<Client> lstOthers;
            lock (objLock)
            {
                obClient = FindClient(strId);
                if (obClient == null)
                    return;
                dicClients.Remove(strId);
                lstOthers = MeetingClients(obClient.strMeeting);
            }
            if (!blNotify)
                return;
            string strRemove = obSerializer.Serialize(new Dictionary<string, object>() { { "removemembers", new Dictionary<string, object>() { { "id", obClient.strMeeting }, { "connectionid", strId }, { "action", "remove" } } } });
            foreach (Client obOther in lstOthers)
                SendTcp(obOther, strRemove);
            SendTcp(obClient, Notification("routeremove", ""));
        }

        /// <summary>A member's yes to a role request: the requester and the member get their acks, the meeting's other members the new roles; the new roles are kept.</summary>
        private void RelayRoleResponse(string strRole, Client obMember, string strData)
        {
            string[] arrData = strData.Split(',');
            Client obRequester = FindClient(arrData[0]);
            if (obMember == null || obRequester == null)
                return;
            List<Client> lstOthers;
            string strChanged;
            lock (objLock)
            {
                if (obMember.dicMember != null)
                    obMember.dicMember["type"] = strRole;
                if (strRole == "host" && arrData.Length > 1 && obRequester.dicMember != null)
                    obRequester.dicMember["type"] = arrData[1];
                lstOthers = MeetingClients(obMember.strMeeting).Where(k => k != obMember && k != obRequester && k.dicMember != null).ToList();
                strChanged = AddMembers(obMember.strMeeting, new[] { obRequester.dicMember, obMember.dicMember }.Where(k => k != null));
            }
            SendTcp(obRequester, Notification("ackreqmake" + strRole, obMember.strId, obMember.strId));
            SendTcp(obMember, Notification("ackresponse" + strRole, "", obRequester.strId));
            foreach (Client obOther in lstOthers)
                SendTcp(obOther, strChanged);
        }

        #endregion

        #region JSON

        private string RouteAck(Client obClient)
        {
            DateTime dtStart;
            string strDuration = "0";
            lock (objLock)
                if (dicMeetingStart.TryGetValue(obClient.strMeeting, out dtStart))
                    strDuration = ((int)(DateTime.Now - dtStart).TotalSeconds).ToString();
            return obSerializer.Serialize(new Dictionary<string, object>() { { "notification", new Dictionary<string, object>() { { "action", "routeack" }, { "connectionid", obClient.strId }, { "member", "" }, { "data", strDuration } } } });
        }

        private string Notification(string strAction, string strData, string strConnectionId = "")
        {
            return obSerializer.Serialize(new Dictionary<string, object>() { { "notification", new Dictionary<string, object>() { { "action", strAction }, { "connectionid", strConnectionId }, { "data", strData } } } });
        }

        private string AddMembers(string strMeeting, IEnumerable<Dictionary<string, object>> lstMembers)
        {
            return obSerializer.Serialize(new Dictionary<string, object>() { { "addmembers", new Dictionary<string, object>() { { "id", strMeeting }, { "connectionid", "" }, { "action", "add" }, { "members", lstMembers.ToList() } } } });
        }

        private Dictionary<string, object> Section(string strJson, string strName)
        {
            try
            {
                Dictionary<string, object> dicMessage = obSerializer.DeserializeObject(strJson) as Dictionary<string, object>;
                return dicMessage != null && dicMessage.ContainsKey(strName) ? dicMessage[strName] as Dictionary<string, object> : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string Get(Dictionary<string, object> dicValues, string strKey)
        {
            object obValue;
            return dicValues.TryGetValue(strKey, out obValue) && obValue != null ? obValue.ToString() : string.Empty;
        }

        private static IEnumerable<string> Ids(Dictionary<string, object> dicServerData)
        {
            object[] arrIds = dicServerData.ContainsKey("connectionids") ? dicServerData["connectionids"] as object[] : null;
            return arrIds == null ? Enumerable.Empty<string>() : arrIds.Select(k => Convert.ToString(k));
        }

        #endregion

        #region Program

        public static void Main(string[] arrArgs)
        {
            using (MeetingServer obServer = Start(arrArgs.Length > 0 ? int.Parse(arrArgs[0]) : 5050, arrArgs.Length > 1 ? arrArgs[1] : "127.0.0.1", arrArgs.Length > 2 ? arrArgs[2] : "127.0.0.2"))
            {
                Console.WriteLine("Meeting stand-in: connection manager " + obServer.strConnectIP + ":" + obServer.intConnectPort + ", router " + obServer.strRouterIP + " (TCP " + obServer.intMessagePort + "); Ctrl+C ends it");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        #endregion
    }
}
