using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NotificationClientLib;
using NotificationClientLib.NotificationClient.Data;
using NotificationClientLib.NotificationClient.Logic;
using Notify;
using Xunit;

namespace NotificationClientLib.Tests
{
    /// <summary>An INotificationClient that keeps every datagram the client library hands on.</summary>
    public class Recorder : INotificationClient
    {
        public readonly BlockingCollection<parsing> obReceived = new BlockingCollection<parsing>();
        public Action<parsing> fnOnData = null;
        /// <summary>The client whose parser reads the datagrams.</summary>
        public NotificationClientLogic obClient = null;

        public void OnDataFromNotificationManager(string strMessage)
        {
            parsing obData = obClient.GetServiceResponse(strMessage, typeof(parsing)) as parsing;
            fnOnData?.Invoke(obData);
            obReceived.Add(obData);
        }

        /// <summary>The first datagram that matches, within 15 s.</summary>
        public parsing Wait(Func<parsing, bool> fnMatch)
        {
            DateTime dtEnd = DateTime.Now.AddSeconds(15);
            parsing obData;
            while (obReceived.TryTake(out obData, Math.Max(0, (int)(dtEnd - DateTime.Now).TotalMilliseconds)))
                if (fnMatch(obData))
                    return obData;
            throw new TimeoutException("no matching datagram");
        }

        public static bool Action(parsing obData, string strAction)
        {
            return obData.notifydata != null && obData.notifydata.action == strAction;
        }
    }

    public class NotificationTests : IDisposable
    {
        private readonly NotifyServer obServer = NotifyServer.Start();
        private readonly List<NotificationClientLogic> lstClients = new List<NotificationClientLogic>();

        public void Dispose()
        {
            foreach (NotificationClientLogic obClient in lstClients)
                obClient.isUDPListenRunning = false;
            obServer.Dispose();
        }

        private NotificationClientLogic Connect(string strMember, string strDevice, Recorder obRecorder, bool canUpdateStatus = false, string strStatus = "")
        {
            NotificationClientLogic obClient = new NotificationClientLogic(canUpdateStatus, strStatus, strMember, "dialoguemember", strDevice, strMember + "'s Windows", "computer",
                "dialogue", "Dialogue", obRecorder, obServer.strHost, obServer.intPort);
            obRecorder.obClient = obClient;
            obClient.isUDPListenRunning = true;
            lstClients.Add(obClient);
            obRecorder.Wait(d => Recorder.Action(d, "ackping"));
            return obClient;
        }

        [Fact]
        public void PresencePingIsAckedStatusUpdatedAndRemoveMeForgetsDevice()
        {
            Recorder obRecorder = new Recorder();
            NotificationClientLogic obClient = Connect("m1", "d1", obRecorder, true, "available");
            Assert.Equal("available", obServer.Devices("m1", "d1").Single().strStatus);

            obClient.UpdatePingStatus("busy");
            Assert.Equal("busy", obRecorder.Wait(d => Recorder.Action(d, "ackping") && d.notifydata.status == "busy").notifydata.status);

            // only datagrams from the server's address are handed on
            using (UdpClient obStranger = new UdpClient())
            {
                byte[] arrFake = Encoding.UTF8.GetBytes("{\"notifydata\":{\"action\":\"fake\"}}");
                obStranger.Send(arrFake, arrFake.Length, obServer.Devices("m1", "d1").Single().obEndPoint);
            }
            obClient.SendRemoveMe("dialogue");
            for (int i = 0; i < 100 && obServer.Devices("m1", null).Count > 0; i++)
                Thread.Sleep(20);
            Assert.Empty(obServer.Devices("m1", null));
            Assert.DoesNotContain(obRecorder.obReceived.ToArray(), d => Recorder.Action(d, "fake"));
        }

        [Fact]
        public void PushNotificationChunksAreAckedAndDelivered()
        {
            Recorder obSender = new Recorder(), obMember = new Recorder();
            NotificationClientLogic obClient = Connect("m1", "d1", obSender);
            Connect("m7", "d7", obMember);
            PushNotificationLogic obPush = new PushNotificationLogic("d1");
            obPush.evtSendPushNotification += (s, e) => obClient.SendData(e);
            obSender.fnOnData = d => { if (Recorder.Action(d, "ackpushnotification")) obPush.RemovePushNotification(d.notifydata.data); };

            obPush.SendPushNotification(new List<string>() { "m2", "m3", "m4", "m5", "m6", "m7" }, "t1", "Task", "r1", "New task", "", "task", "m1", "d1", "", "");
            pushnotification obGot = obMember.Wait(d => d.pushnotification != null).pushnotification;
            for (int i = 0; i < 100 && obPush.GetPushNotificationCount() > 0; i++)
                Thread.Sleep(50);

            Assert.Equal("m7", obGot.members);
            Assert.Equal("New task", obGot.text);
            Assert.Equal(0, obPush.GetPushNotificationCount());
        }
    }

    public class SpeedTestTests
    {
        [Fact]
        public void SpeedTestRoundIsGraded()
        {
            using (SpeedTestServer obServer = SpeedTestServer.Start())
            {
                SetupSpeedTest obSetup = new SetupSpeedTest();
                BlockingCollection<string> obGrades = new BlockingCollection<string>();
                SpeedTestClientLogic obSender = null;
                obSetup.evtSpeedUpdate += (s, e) => { obSender = s as SpeedTestClientLogic; obGrades.Add(e); };
                obSetup.StartNewSpeedTest(obServer.strHost, obServer.intPort, "meet1", "conn1", 600000);
                string strGrade;
                bool blGraded = obGrades.TryTake(out strGrade, 30000);
                obSetup.StopSpeedTest("meet1", "conn1");

                Assert.True(blGraded);
                Assert.Contains(strGrade, new[] { "excelent", "verygood", "good", "slow" });
                Assert.True(obSender.dbUploadSpeed > 0 && obSender.dbDownlaodSpeed > 0);
                Assert.Empty(obSetup.lstSpeedTestClientLogic);
            }
        }
    }
}
