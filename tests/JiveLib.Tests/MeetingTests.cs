using System;
using System.Collections.Generic;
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

        private static void WaitFor(Func<bool> fnDone)
        {
            for (int i = 0; i < 100 && !fnDone(); i++)
                Thread.Sleep(100);
        }

        [Fact]
        public void MemberJoinsMeetingThroughBackendAndRouter()
        {
            using (MeetingServer obMeeting = MeetingServer.Start())
            using (BackendServer obBackend = BackendServer.Start())
            {
                obBackend.intConnectPort = obMeeting.intConnectPort;
                string strBase = obBackend.strBaseURL + "/";
                WebServiceAPI obWSA = new WebServiceAPI();
                Dictionary<string, object> dicMeeting = obWSA.GetServiceResponse1(obWSA.GetPost(strBase, "newmeeting", "", 5000, "name", "Review", "password", "pw"));
                NewPeerSessionParsing obParsing = obWSA.GetServiceResponse(obWSA.GetPost(strBase, "newmeetingmember", "", 5000, "ref", dicMeeting["number"].ToString(), "password", "pw", "name", "Ann", "type", "member"), typeof(NewPeerSessionParsing)) as NewPeerSessionParsing;
                Assert.Equal(obMeeting.intConnectPort.ToString(), obParsing.connectport);

                JiveLogic obLogic = NewLogic(obParsing, "member");
                obLogic.strPeerSessionNumber = obParsing.number;
                obLogic.ConnectOrDisconnect(false);
                Func<Meeting.MeetingServer.Client> fnRouted = () => obMeeting.FindClient(obLogic.obOwnDetails.id);
                WaitFor(() => fnRouted() != null && fnRouted().dicEndpoints.ContainsKey("text") && fnRouted().dicEndpoints.ContainsKey("udpmessage"));
                obLogic.isClosingMeeting = true;

                Assert.Equal(15, obLogic.obOwnDetails.id.Length);
                Assert.NotNull(fnRouted());
                Assert.True(fnRouted().dicEndpoints.ContainsKey("text") && fnRouted().dicEndpoints.ContainsKey("udpmessage"));
                Assert.False(string.IsNullOrEmpty(obLogic.obOwnDetails.dataport));
            }
        }

        /// <summary>A member of the meeting strNumber through the backend and the router, with its details sent to the
        /// router as UpdateOwnDetailsToServer sends them (that method itself uses Dispatcher.Invoke(Action), missing under Mono).</summary>
        private static JiveLogic Join(MeetingServer obMeeting, BackendServer obBackend, string strNumber, string strType, EventHandler<string> fnWrongMeetingid = null)
        {
            WebServiceAPI obWSA = new WebServiceAPI();
            NewPeerSessionParsing obParsing = obWSA.GetServiceResponse(obWSA.GetPost(obBackend.strBaseURL + "/", "newmeetingmember", "", 5000, "ref", strNumber, "password", "pw", "name", strType, "type", strType), typeof(NewPeerSessionParsing)) as NewPeerSessionParsing;
            JiveLogic obLogic = NewLogic(obParsing, strType);
            obLogic.strPeerSessionNumber = strNumber;
            obLogic.obOwnDetails.name = strType;
            obLogic.onWrongMeetingid += fnWrongMeetingid;
            obLogic.ConnectOrDisconnect(false);
            WaitFor(() => obMeeting.FindClient(obLogic.obOwnDetails.id) != null && obMeeting.FindClient(obLogic.obOwnDetails.id).dicEndpoints.ContainsKey("text"));
            obLogic.SendMessageTCP(typeof(JiveLogic).GetMethod("GetOwnMemberAddMemberOb", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(obLogic, null));
            return obLogic;
        }

        private static string NewMeeting(BackendServer obBackend)
        {
            WebServiceAPI obWSA = new WebServiceAPI();
            return obWSA.GetServiceResponse1(obWSA.GetPost(obBackend.strBaseURL + "/", "newmeeting", "", 5000, "name", "Review", "password", "pw"))["number"].ToString();
        }

        [Fact]
        public void MemberBeforeTheHostIsToldOnceAndNotAfterIt()
        {
            using (MeetingServer obMeeting = MeetingServer.Start())
            using (BackendServer obBackend = BackendServer.Start())
            {
                obBackend.intConnectPort = obMeeting.intConnectPort;
                string strNumber = NewMeeting(obBackend);
                int intEarly = 0, intLater = 0;
                JiveLogic obEarly = Join(obMeeting, obBackend, strNumber, "member", (s, e) => Interlocked.Increment(ref intEarly));
                WaitFor(() => intEarly > 0);
                // its details again, as UpdateOwnDetailsToServer repeats them every 5 s until added
                obEarly.SendMessageTCP(typeof(JiveLogic).GetMethod("GetOwnMemberAddMemberOb", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(obEarly, null));

                JiveLogic obHost = Join(obMeeting, obBackend, strNumber, "host");
                JiveLogic obMember = Join(obMeeting, obBackend, strNumber, "member", (s, e) => Interlocked.Increment(ref intLater));
                WaitFor(() => obMeeting.FindClient(obMember.obOwnDetails.id).strMeeting == strNumber);
                Thread.Sleep(500);
                obEarly.isClosingMeeting = obHost.isClosingMeeting = obMember.isClosingMeeting = true;

                Assert.Equal(1, intEarly);
                Assert.Equal(0, intLater);
            }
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
            Assert.Empty(obLogic.obMemberTypeControl.lstReqMakeHost);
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
