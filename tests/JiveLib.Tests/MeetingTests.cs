using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Backend;
using JiveLib;
using JiveLib.Jive.CommunicationProtocol.DataStructure;
using JiveLib.Jive.Library.Logic;
using JiveLib.Jive.Library.ParsingClasses;
using Meeting;
using Xunit;

namespace JiveLib.Tests
{
    /// <summary>
    /// JiveLib's engine against the backend and meeting stand-ins, and the rules its jobs rest on
    /// (under Mono: no dispatcher, no PresentationFramework)
    /// </summary>
    public class MeetingTests
    {
        /// <summary>JiveLogic as JiveUC.HostMemberJoinJive makes it (no window, no dispatcher)</summary>
        private static JiveLogic NewLogic(NewPeerSessionParsing obParsing, string strType)
        {
            return new JiveLogic(obParsing, "", strType, "", null, int.Parse(obParsing.connectport), 6000, "sys", "Test", "text,file,multimember,typeaction", false, false, "Meeting", false, null, true, false,
                true, "no", true, 0, obParsing.connect, "Meeting", "", "member", false, "yes", false, "All", "", false, null, null, false, false, "all", false, false, "all", false, false, false, false, false, 0, 0, "both", "", "",
                new ClsSocketEnable() { isDataRequired = true, isResendDataRequired = true }, "", true, false, false, true, true, false, false, MeetingCollectionType.Default, "", false, null, false, 0, false);
        }

        private static NewPeerSessionParsing Offline()
        {
            return new NewPeerSessionParsing() { status = 1, connect = "127.0.0.1", connectport = "9" };
        }

        private static void WaitFor(Func<bool> fnDone, int intTries = 100)
        {
            for (int i = 0; i < intTries && !fnDone(); i++)
                Thread.Sleep(100);
        }

        /// <summary>
        /// joins the meeting by number and password (newmeetingmember) and starts its engine as JiveUC.HostMemberJoinJive does;
        /// returns once the router knows its text and message sockets, null when the backend refuses
        /// </summary>
        private static JiveLogic Join(MeetingServer obMeeting, BackendServer obBackend, string strNumber, string strPassword, string strName, string strType)
        {
            WebServiceAPI obWSA = new WebServiceAPI();
            NewPeerSessionParsing obParsing = obWSA.GetServiceResponse(obWSA.GetPost(obBackend.strBaseURL + "/", "newmeetingmember", "", 5000, "ref", strNumber, "password", strPassword, "name", strName, "type", strType), typeof(NewPeerSessionParsing)) as NewPeerSessionParsing;
            if (obParsing == null || obParsing.status != 1)
                return null;
            JiveLogic obLogic = NewLogic(obParsing, strType);
            obLogic.strPeerSessionId = obParsing.meeting;
            obLogic.strPeerSessionNumber = obParsing.number;
            obLogic.strPeerSessionKey = obParsing.key;
            obLogic.strBaseAPIURL = obBackend.strBaseURL + "/";
            obLogic.obOwnDetails.name = strName;
            obLogic.ConnectOrDisconnect(false);
            WaitFor(() => obMeeting.FindClient(obLogic.obOwnDetails.id) != null && obMeeting.FindClient(obLogic.obOwnDetails.id).dicEndpoints.ContainsKey("text") && obMeeting.FindClient(obLogic.obOwnDetails.id).dicEndpoints.ContainsKey("udpmessage"));
            return obLogic;
        }

        /// <summary>
        /// host and member of one meeting, each listing the other as AddMembers does from the router's addmembers
        /// (under Mono the TCP notifications stop at Dispatcher.Invoke(Action), which Mono's WindowsBase lacks)
        /// </summary>
        private static void Meet(MeetingServer obMeeting, BackendServer obBackend, Action<JiveLogic, JiveLogic> actMeeting)
        {
            obBackend.intConnectPort = obMeeting.intConnectPort;
            string strNumber = NewMeeting(obBackend);
            JiveLogic obHost = Join(obMeeting, obBackend, strNumber, "pw", "Ann", "host");
            JiveLogic obMember = Join(obMeeting, obBackend, strNumber, "pw", "Bob", "member");
            try
            {
                obHost.lstPeerSessionMembers.Add(new PeerSessionMemberData() { id = obMember.obOwnDetails.id, name = "Bob", type = "member", way = "route" });
                obMember.lstPeerSessionMembers.Add(new PeerSessionMemberData() { id = obHost.obOwnDetails.id, name = "Ann", type = "host", way = "route" });
                actMeeting(obHost, obMember);
            }
            finally
            {
                obHost.isClosingMeeting = obMember.isClosingMeeting = true;
            }
        }

        /// <summary>a chat line as ChatView.SendMessage sends it (the text encrypted with the meeting key); obTo null: to everyone</summary>
        private static void SendLine(JiveLogic obLogic, string strText, PeerSessionMemberData obTo)
        {
            message obMessage = new message() { id = Guid.NewGuid().ToString("N"), meetingid = obLogic.strPeerSessionId, connectionid = obLogic.obOwnDetails.id, from = obLogic.obOwnDetails.name,
                content = EncryptDecrypt.Encrypt(strText, obLogic.strPeerSessionKey), contenttype = "text", messagetype = "out", encrypted = "yes", attempt = 1,
                to = obTo == null ? "none" : obTo.id, toname = obTo == null ? "Everyone" : obTo.name };
            if (obTo == null)
                obLogic.SendTextThroughServerUDP(new AcknowledgementData() { obMessageDetails = obMessage });
            else
                obLogic.SendTextThroughServerUDP(obMessage, obTo, "text");
        }

        [Fact]
        public void MembersJoinByPasswordAndSeeEachOthersLines()
        {
            using (MeetingServer obMeeting = MeetingServer.Start())
            using (BackendServer obBackend = BackendServer.Start())
                Meet(obMeeting, obBackend, (obHost, obMember) =>
                {
                    Assert.Null(Join(obMeeting, obBackend, obHost.strPeerSessionNumber, "wrong", "Bob", "member"));
                    MeetingServer.Client obRouted = obMeeting.FindClient(obMember.obOwnDetails.id);
                    Assert.Equal(15, obMember.obOwnDetails.id.Length);
                    Assert.True(obRouted.dicEndpoints.ContainsKey("text") && obRouted.dicEndpoints.ContainsKey("udpmessage"));
                    Assert.False(string.IsNullOrEmpty(obMember.obOwnDetails.dataport));
                    // the rows as ChatView.Client_OnResultsUpdate adds them
                    obHost.OnGotText += (s, e) => obHost.obTextSendingLogic.AddMessageInList(e, obHost.strPeerSessionId, e.content, null, true);
                    obMember.OnGotText += (s, e) => obMember.obTextSendingLogic.AddMessageInList(e, obMember.strPeerSessionId, e.content, null, true);
                    SendLine(obHost, "hello all", null);
                    SendLine(obMember, "only for Ann", obMember.lstPeerSessionMembers.Last());
                    WaitFor(() => obMember.obTextSendingLogic.lstAllMessageDt.Count > 0 && obHost.obTextSendingLogic.lstAllMessageDt.Count > 0);

                    JiveMessageDetails obAtBob = obMember.obTextSendingLogic.lstAllMessageDt.First(), obAtAnn = obHost.obTextSendingLogic.lstAllMessageDt.First();
                    Assert.Equal(new[] { "Ann", "hello all", "none" }, new[] { obAtBob.an, obAtBob.tx, obAtBob.obMessage.to });
                    Assert.Equal(new[] { "Bob", "only for Ann", obHost.obOwnDetails.id }, new[] { obAtAnn.an, obAtAnn.tx, obAtAnn.obMessage.to });
                });
        }

        [Fact]
        public void FileSentInTheMeetingArrivesEqual()
        {
            JiveLibData.strJiveDir = Path.Combine(Path.GetTempPath(), "jive" + Guid.NewGuid().ToString("N")) + "/";
            string strPath = JiveLibData.strJiveDir + "notes.bin";
            byte[] arrSent = Enumerable.Range(0, 5000).Select(k => (byte)(k * 7)).ToArray();
            Directory.CreateDirectory(JiveLibData.strJiveDir);
            File.WriteAllBytes(strPath, arrSent);
            using (MeetingServer obMeeting = MeetingServer.Start())
            using (BackendServer obBackend = BackendServer.Start())
                Meet(obMeeting, obBackend, (obHost, obMember) =>
                {
                    file obGot = null;
                    obMember.OnRecievingData += (s, e) => obGot = e;
                    // the sender's chat view: the file is listed, then uploaded (encrypted) and announced
                    FileSendingLogic obSending = new FileSendingLogic(obHost, null);
                    obSending.evtAddFile += (s, e) => obHost.obTextSendingLogic.AddFileInList(e, "Ann", "out", obHost.strPeerSessionId, null);
                    obSending.AddFileinQueue(strPath, obHost.lstPeerSessionMembers.Where(k => k.id != "none").ToList(), null, "none", "Everyone", "Everyone", false);
                    WaitFor(() => obGot != null, 300); // the announcement goes again every 10 s until acked

                    // the receiver's download as DownloadFileLogic does it: the file API, then the meeting key
                    string strDownloaded = JiveLibData.strJiveDir + "down", strSaved = JiveLibData.strJiveDir + "saved";
                    int intProgress = 0, intStop = 0;
                    WebServiceAPI obWSA = new WebServiceAPI();
                    obWSA.DownloadFileMessage(obWSA.GetNewURL(obMember.strBaseAPIURL, "file", obMember.strSessionStatus, "meeting", obMember.strPeerSessionId, "ref", obMember.obOwnDetails.id, "item", obGot.obFileDetails.id),
                        strDownloaded, ref intProgress, 1, null, ref intStop);
                    Assert.Equal(100, intProgress);
                    Assert.True(EncryptDecrypt.Decrypt(strDownloaded, strSaved, obMember.strPeerSessionKey));
                    Assert.Equal(arrSent, File.ReadAllBytes(strSaved));
                });
        }

        private static string NewMeeting(BackendServer obBackend)
        {
            WebServiceAPI obWSA = new WebServiceAPI();
            return obWSA.GetServiceResponse1(obWSA.GetPost(obBackend.strBaseURL + "/", "newmeeting", "", 5000, "name", "Review", "password", "pw"))["number"].ToString();
        }

        [Fact]
        public void RoutedTextIsFramedWithItsConnectionIds()
        {
            JiveLogic obLogic = NewLogic(Offline(), "host");
            using (System.Net.Sockets.UdpClient obRouterText = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                int intPort = ((System.Net.IPEndPoint)obRouterText.Client.LocalEndPoint).Port;
                obLogic.IntializeRouteIPEndPoint("127.0.0.1", 1, intPort, 1, 1, 1, 1, 1, 1, 1, 1, true);
                obLogic.RouteTextUDP(new message() { id = "m1", content = "hi" }, new List<string>() { "C00000000000002", "C00000000000003" }, "text");
                System.Net.IPEndPoint obFrom = null;
                obRouterText.Client.ReceiveTimeout = 5000;
                string strSent = Encoding.UTF8.GetString(obRouterText.Receive(ref obFrom));
                serverdata obData = ((Dictionary<string, serverdata>)new WebServiceAPI().GetServiceResponse(strSent, typeof(Dictionary<string, serverdata>)))["serverdata"];
                Assert.Equal("text", obData.type);
                Assert.Equal(new List<string>() { "C00000000000002", "C00000000000003" }, obData.connectionids);
                Assert.StartsWith("{\"message\":{\"id\":\"m1\"", obData.json);
            }
        }

        [Fact]
        public void RoutedDataIsCountedWithTheSendersIdFirst()
        {
            JiveLogic obLogic = NewLogic(Offline(), "member");
            obLogic.obOwnDetails.id = "C00000000000001";
            using (System.Net.Sockets.UdpClient obRouterData = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                // the data socket as ConnectOrDisconnect makes it
                typeof(JiveLogic).GetField("UDPDataClient", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(obLogic, new System.Net.Sockets.UdpClient());
                obLogic.IntializeRouteIPEndPoint("127.0.0.1", 1, 1, ((System.Net.IPEndPoint)obRouterData.Client.LocalEndPoint).Port, 1, 1, 1, 1, 1, 1, 1, true);
                obLogic.SendDataThroughServerUDP(new byte[] { 7, 8 }, "C00000000000002", 1);
                System.Net.IPEndPoint obFrom = null;
                obRouterData.Client.ReceiveTimeout = 5000;
                byte[] arrSent = obRouterData.Receive(ref obFrom);
                Assert.Equal("0002C00000000000001C00000000000002", Encoding.UTF8.GetString(arrSent, 0, 34));
                Assert.Equal(new byte[] { 7, 8 }, arrSent.Skip(34).ToArray());
            }
        }

        [Fact]
        public void StoppeerGoesToTheConnectionManagerNotTheRouter()
        {
            JiveLogic obLogic = NewLogic(Offline(), "host");
            obLogic.obOwnDetails.id = "C00000000000001";
            using (System.Net.Sockets.UdpClient obManager = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            using (System.Net.Sockets.UdpClient obRouterText = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                obLogic.ServerEndpoint = (System.Net.IPEndPoint)obManager.Client.LocalEndPoint;
                obLogic.IntializeRouteIPEndPoint("127.0.0.1", 1, ((System.Net.IPEndPoint)obRouterText.Client.LocalEndPoint).Port, 1, 1, 1, 1, 1, 1, 1, 1, true);
                // as the host's CloseSocket sends it (CloseSocket itself uses Dispatcher.Invoke(Action), missing under Mono)
                obLogic.SendTextUDP(new notification { action = "stoppeer", connectionid = obLogic.obOwnDetails.id }, obLogic.ServerEndpoint);
                System.Net.IPEndPoint obFrom = null;
                obManager.Client.ReceiveTimeout = 5000;
                Assert.Contains("\"stoppeer\"", Encoding.UTF8.GetString(obManager.Receive(ref obFrom)));
                Assert.Equal(0, obRouterText.Available);
            }
        }

        [Fact]
        public void MessageToADirectMemberGoesToItsOwnEndpoint()
        {
            JiveLogic obLogic = NewLogic(Offline(), "host");
            obLogic.obOwnDetails.id = "C00000000000001";
            using (System.Net.Sockets.UdpClient obRouterMessage = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            using (System.Net.Sockets.UdpClient obPeerMessage = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                // the message socket connected to the router, as ConnectUDP leaves it; Bob reached directly (UDP port check)
                obLogic.IntializeRouteIPEndPoint("127.0.0.1", 1, 1, 1, 1, 1, ((System.Net.IPEndPoint)obRouterMessage.Client.LocalEndPoint).Port, 1, 1, 1, 1, true);
                obLogic.lstPeerSessionMembers.Add(new PeerSessionMemberData() { id = "C00000000000002", name = "Bob", way = "direct", UDPMessageEndpoint = (System.Net.IPEndPoint)obPeerMessage.Client.LocalEndPoint });
                obLogic.SendMessageThroughServerUDP(new notification { action = "videostate", connectionid = obLogic.obOwnDetails.id, data = "on" });
                System.Net.IPEndPoint obFrom = null;
                obPeerMessage.Client.ReceiveTimeout = 5000;
                Assert.Contains("\"videostate\"", Encoding.UTF8.GetString(obPeerMessage.Receive(ref obFrom)));
                Assert.Equal(0, obRouterMessage.Available);
            }
        }

        private class AppDataSink : IJiveAddData
        {
            public appdata obGot = null;
            public void GetAppData(appdata obAppdata) { obGot = obAppdata; }
        }

        [Fact]
        public void AppDataWaitsForItsAckAndIncomingIsHandedOn()
        {
            JiveLogic obLogic = NewLogic(Offline(), "host");
            obLogic.obOwnDetails.id = "C00000000000001";
            PeerSessionMemberData obPeer = new PeerSessionMemberData() { id = "C00000000000002", name = "Bob", way = "route" };
            obLogic.lstPeerSessionMembers.Add(obPeer);
            AppDataSink obSink = new AppDataSink();
            AppDataLogic obAppData = new AppDataLogic(obLogic, obSink);
            obAppData.UpdateInterface();

            obAppData.SendAppData("a1", "vote", new Dictionary<string, string>() { { "k", "v" } }, obPeer);
            WaitFor(() => obLogic.lstAppDataAck.Contains("a1"));
            Assert.Contains("a1", obLogic.lstAppDataAck);
            obAppData.GetAppDataAck("a1");
            Assert.DoesNotContain("a1", obLogic.lstAppDataAck);

            obAppData.GetAppData(new appdata() { id = "x", connectionid = "C99999999999999" });
            obAppData.GetAppData(new appdata() { id = "b1", connectionid = obPeer.id, name = "vote" });
            WaitFor(() => obSink.obGot != null);
            Assert.Equal("b1", obSink.obGot.id);
            obLogic.isClosingMeeting = true;
        }

        [Fact]
        public void MakeHostRequestEndsWithTheMembersAckOnly()
        {
            JiveLogic obLogic = NewLogic(Offline(), "host");
            obLogic.obOwnDetails.id = "C00000000000001";
            PeerSessionMemberData obPeer = new PeerSessionMemberData() { id = "C00000000000002", name = "Bob", type = "member", way = "route" };
            obLogic.lstPeerSessionMembers.Add(obPeer);
            List<bool> lstAcks = new List<bool>();
            obLogic.evtAckRequestMakeHost += (s, e) => lstAcks.Add(e);

            obLogic.obMemberTypeControl.RequestMakeHost(obPeer);
            WaitFor(() => obLogic.obMemberTypeControl.lstReqMakeHost.Count == 1);
            obLogic.obMemberTypeControl.GotAckOfMakeHostRequest("C99999999999999", true);
            Assert.Empty(lstAcks);
            Assert.Single(obLogic.obMemberTypeControl.lstReqMakeHost);
            obLogic.obMemberTypeControl.GotAckOfMakeHostRequest(obPeer.id, true);
            Assert.Equal(new List<bool>() { true }, lstAcks);
            Assert.Equal("host", obPeer.type);
            Assert.Empty(obLogic.obMemberTypeControl.lstReqMakeHost);
            obLogic.isClosingMeeting = true;
        }

        [Fact]
        public void AnsweredRoleChangeGivesTheMenuOfTheNewRole()
        {
            JiveLogic obLogic = NewLogic(Offline(), "member");
            obLogic.obOwnDetails.id = "C00000000000003";
            PeerSessionMemberData obHost = new PeerSessionMemberData() { id = "C00000000000001", name = "Ann", type = "host", way = "route" };
            PeerSessionMemberData obPeer = new PeerSessionMemberData() { id = "C00000000000002", name = "Bob", type = "member", way = "route" };
            obLogic.lstPeerSessionMembers.Add(obHost);
            obLogic.lstPeerSessionMembers.Add(obPeer);
            // the router's acks to a member that said yes, as ProcessMessageNotification takes them (ackresponse{role};
            // the method itself uses Dispatcher.Invoke(Action), missing under Mono)
            obLogic.obOwnDetails.type = "cohost";
            obLogic.obMemberTypeControl.GotAckOfMakeCoHostResponse(obHost.id, true);
            Assert.Equal(new[] { true, false, false }, new[] { obPeer.isRemove, obHost.isRemove, obPeer.isMakeCoHostVisible });
            obLogic.obOwnDetails.type = "host";
            obLogic.obMemberTypeControl.strResponseForMakeHost = obHost.id + ",member"; // as ResponseMakeHost leaves it
            obLogic.obMemberTypeControl.GotAckOfMakeHostResponse(obHost.id, true);
            Assert.Equal(new[] { true, true, true, false }, new[] { obPeer.isRemove, obPeer.isMakeHostVisible, obPeer.isMakeCoHostVisible, obPeer.isMakeMemberVisible });
            Assert.True(obHost.isMakeCoHostVisible);
            obLogic.obOwnDetails.type = "member";
            obLogic.obMemberTypeControl.GotAckOfMakeMemberResponse(obHost.id, true);
            Assert.False(obPeer.isRemove || obPeer.isMakeHostVisible || obPeer.isMakeCoHostVisible || obHost.isRemove);
            obLogic.isClosingMeeting = true;
        }

        [Fact]
        public void MissingFileBlocksAreFoundAndRequested()
        {
            JiveLogic obLogic = NewLogic(Offline(), "member");
            obLogic.obOwnDetails.id = "C00000000000001";
            PeerSessionMemberData obSender = new PeerSessionMemberData() { id = "C00000000000002", name = "Bob", way = "route" };
            obSender.receivedFile = new file()
            {
                obFileDetails = new filedetails() { id = "f1", blockscount = "5", size = "500" },
                obMessagDt = new JiveMessageDetails(),
                intDownloadIndex = 0,
                dbTotalRecievedCount = 2,
                blocks = new List<block>() { new block() { index = 2, data = new byte[] { 2 } }, new block() { index = 4, data = new byte[] { 4 } } }
            };
            obLogic.lstPeerSessionMembers.Add(obSender);
            List<string> lstDebug = new List<string>();
            obLogic.onDebug += (s, e) => { lock (lstDebug) lstDebug.Add(e); };

            typeof(JiveLogic).GetMethod("GotFileSendComplete", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(obLogic, new object[] { obSender.id, "f1" });
            WaitFor(() => { lock (lstDebug) return lstDebug.Contains("sending requestedlastmissing"); });
            obLogic.isClosingMeeting = true;

            Assert.Equal(new[] { 1, 2, 3, 4 }, obSender.receivedFile.blocks.Select(k => k.index).ToArray());
            Assert.Equal(new byte[] { 2 }, obSender.receivedFile.blocks[1].data);
            Assert.Null(obSender.receivedFile.blocks[2].data);
            lock (lstDebug) Assert.Contains("sending requestedlastmissing", lstDebug);
        }

        [Fact]
        public void EncryptionRoundTripsAndWrongKeyFails()
        {
            byte[] arrData = Encoding.UTF8.GetBytes("block of a file");
            byte[] arrSealed = EncryptDecrypt.Encrypt(arrData, "session-key");
            Assert.NotEqual(arrData, arrSealed);
            Assert.Equal(arrData, EncryptDecrypt.Decrypt(arrSealed, "session-key"));
            Assert.NotEqual(arrData, EncryptDecrypt.Decrypt(arrSealed, "other-key") ?? new byte[0]);
            Assert.Equal("hello", EncryptDecrypt.Decrypt(EncryptDecrypt.Encrypt("hello", "k"), "k"));
            Assert.Equal(arrData, CryptorEngine.Decrypt(CryptorEngine.Encrypt(arrData, "k"), "k"));
            Assert.Equal("hello", CryptorEngine.Decrypt(CryptorEngine.Encrypt("hello", true), true));
        }
    }
}
