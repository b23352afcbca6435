using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Dialogue.CustomControl.Team.Logic;
using Dialogue.DialogueMeeting.Logic;
using NotificationClientLib;
using Notify;
using TelleTra;
using TelleTra.Model;
using Xunit;

// the test classes of this assembly all set TelleTra.CytazaStaticData (static): run them one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dialogue.Tests
{
    /// <summary>
    /// The program's notification client (DialogueNotificationClientLogic, as TeamUC creates and uses it) against the
    /// notification stand-in: calls between two clients, scheduled meetings, push notifications.
    /// </summary>
    public class MeetingNotificationTests : IDisposable
    {
        private readonly NotifyServer obServer = NotifyServer.Start();
        private readonly List<DialogueNotificationClientLogic> lstClients = new List<DialogueNotificationClientLogic>();

        public void Dispose()
        {
            foreach (DialogueNotificationClientLogic obClient in lstClients)
                obClient.SetIsUDPListenRunning(false);
            obServer.Dispose();
        }

        /// <summary>A signed-in member's client (the session names the notify server), once the server has its ping.</summary>
        private DialogueNotificationClientLogic Connect(string strMember, string strDevice)
        {
            CytazaStaticData.strAppId = "dialogue";
            CytazaStaticData.strDisplayAppName = "Dialogue";
            CytazaStaticData.strDeviceId = strDevice;
            CytazaStaticData.obSessionStatus = new SessionStatus() { strMemberAPIId = strMember, strUserName = strMember, strNotifyIP = obServer.strHost, strNotifyPort = obServer.intPort.ToString() };
            DialogueNotificationClientLogic obClient = new DialogueNotificationClientLogic(strMember, "dialoguemember");
            obClient.SetIsUDPListenRunning(true);
            lstClients.Add(obClient);
            Until(() => obServer.Devices(strMember, strDevice).Count > 0);
            return obClient;
        }

        private static void Until(Func<bool> fnDone)
        {
            for (int i = 0; i < 100 && !fnDone(); i++)
                Thread.Sleep(100);
            Assert.True(fnDone());
        }

        private static T Take<T>(BlockingCollection<T> colItems)
        {
            T obItem;
            Assert.True(colItems.TryTake(out obItem, 10000));
            return obItem;
        }

        /// <summary>The call request TeamUC.StartChat sends to the callee's device.</summary>
        private static notifydata CallRequest(string strMeetingId)
        {
            return new notifydata()
            {
                action = "meetingrequest", appid = "dialogue", deviceid = "d2", senderdeviceid = "d1", meetingid = strMeetingId, memberid = "m2", wait = "yes", data = "c1", sendermemberid = "m1",
                otherdata = new Dictionary<string, string>() { { "community", "c1" }, { "callername", "Ann" }, { "meetingnumber", "555" }, { "calleename", "Bob" } }
            };
        }

        [Fact]
        public void MeetingInvitationIsAckedBySecondClient()
        {
            DialogueNotificationClientLogic obCaller = Connect("m1", "d1");
            DialogueNotificationClientLogic obCallee = Connect("m2", "d2");
            BlockingCollection<notifydata> colInvitations = new BlockingCollection<notifydata>();
            obCallee.evtGotMeetingInvitation += (s, e) => colInvitations.Add(e);
            bool blFailed = false;
            obCaller.evtMeetingInvitationFailed += (s, e) => blFailed = true;

            obCaller.SendMeetingInvitation(CallRequest("mt1"));

            notifydata obInvitation = Take(colInvitations);
            Assert.Equal("mt1", obInvitation.meetingid);
            Assert.Equal("Ann", obInvitation.otherdata["callername"]);
            Until(() => obCaller.GetMeetingInvitation("mt1") == null);
            Assert.False(blFailed);
        }

        [Fact]
        public void DeclinedInvitationFailsAtCaller()
        {
            DialogueNotificationClientLogic obCaller = Connect("m1", "d1");
            DialogueNotificationClientLogic obCallee = Connect("m2", "d2");
            BlockingCollection<notifydata> colFailed = new BlockingCollection<notifydata>();
            obCaller.evtMeetingInvitationFailed += (s, e) => colFailed.Add(e);
            obCallee.evtGotMeetingInvitation += (s, e) =>
            {
                // the callee declines as TeamUC.SendDeclineMeetingRequest(e, "decline", false) does
                e.action = "declinemeetingrequest";
                e.memberid = e.sendermemberid;
                e.deviceid = e.senderdeviceid;
                e.sendermemberid = "m2";
                e.otherdata["calleename"] = "Bob";
                e.otherdata["callee"] = "m2";
                e.otherdata["meetingstatus"] = "decline";
                obCallee.SendDataInThread(e);
            };

            obCaller.SendMeetingInvitation(CallRequest("mt2"));

            notifydata obFailed = Take(colFailed);
            Assert.Equal("mt2", obFailed.meetingid);
            Assert.Equal("decline", obFailed.otherdata["meetingstatus"]);
            Assert.Equal("m2", obFailed.otherdata["callee"]);
        }

        [Fact]
        public void RequestedMemberGivesDevicesOrNoMember()
        {
            DialogueNotificationClientLogic obCaller = Connect("m1", "d1");
            Connect("m2", "d2");
            BlockingCollection<Tuple<object, SendMemberData>> colAnswers = new BlockingCollection<Tuple<object, SendMemberData>>();
            obCaller.evtRequestedMember += (s, e) => colAnswers.Add(Tuple.Create(s, e));

            obCaller.SendDataInThread(new notifydata() { action = "requestmember", appid = "dialogue", memberid = "m2", deviceid = "d1", senderdeviceid = "d1", sendermemberid = "m1" });
            Tuple<object, SendMemberData> obOnline = Take(colAnswers);
            Assert.Equal("m2", obOnline.Item1);
            Assert.Equal("d2", obOnline.Item2.devices[0].deviceid);

            obCaller.SendDataInThread(new notifydata() { action = "requestmember", appid = "dialogue", memberid = "m9", deviceid = "d1", senderdeviceid = "d1", sendermemberid = "m1" });
            Tuple<object, SendMemberData> obOffline = Take(colAnswers);
            Assert.Equal("m9", obOffline.Item1);
            Assert.Null(obOffline.Item2);
        }

        [Fact]
        public void ScheduledMeetingSavedThenDeleted()
        {
            DialogueNotificationClientLogic obHost = Connect("m1", "d1");
            ScheduleLogic obScheduleLogic = new ScheduleLogic();
            obHost.evtSavedSchduleMeeting += (s, e) => obScheduleLogic.AddScheduleMeeting(e);
            obHost.evtDeleteScheduledMeeting += (s, e) => obScheduleLogic.RemoveScheduleMeeting(e);

            obHost.scheduleMeetingLogic.AddNewScheduleMeeting("sm1", "Weekly", "pw", "2026-12-12", "10:00", "01:00", "key1", "777001", "conn1", "m1", "Ann", "127.0.0.1", "8092", "d1");

            Until(() => obScheduleLogic.GetScheduleMeeting("777001") != null);
            Assert.Equal("Weekly", obScheduleLogic.lstScheduleMeeting[0].name);
            Assert.Equal(0, obHost.scheduleMeetingLogic.GetScheduleMeetingCount());
            Assert.True(obServer.dicMeetings.ContainsKey("sm1"));

            obHost.scheduleMeetingLogic.AddNewRemoveScheduleMeeting("sm1", "deleted", "m1");
            Until(() => obScheduleLogic.lstScheduleMeeting.Count == 0);
            Assert.False(obServer.dicMeetings.ContainsKey("sm1"));
        }

        [Fact]
        public void JoinRequestForScheduledMeetingIsAnsweredWhenItStarts()
        {
            DialogueNotificationClientLogic obHost = Connect("m1", "d1");
            DialogueNotificationClientLogic obMember = Connect("m2", "d2");
            obHost.scheduleMeetingLogic.AddNewScheduleMeeting("sm2", "Review", "pw2", "2026-12-12", "11:00", "00:30", "key2", "777002", "conn2", "m1", "Ann", "127.0.0.1", "8092", "d1");
            Until(() => obServer.dicMeetings.ContainsKey("sm2"));
            BlockingCollection<string> colStatus = new BlockingCollection<string>();
            BlockingCollection<notifydata> colResponses = new BlockingCollection<notifydata>();
            obMember.evtStatusRequestJoinSchduleMeeting += (s, e) => colStatus.Add(s + ":" + e.data);
            obMember.evtResponseJoinScheduledMeeting += (s, e) => colResponses.Add(e);

            // a member joins by number before the host started it (TeamUC's onWrongMeetingid path)
            obMember.scheduleMeetingLogic.AddNewRequestJoinScheduleMeeting("777002", "join", "m2", "d2");
            Assert.Equal("success:777002", Take(colStatus));

            // the host starts it (TeamUC's OnMeetingStartedOnce of a scheduled meeting)
            obHost.scheduleMeetingLogic.AddNewRemoveScheduleMeeting("sm2", "started", "m1");
            notifydata obResponse = Take(colResponses);
            Assert.Equal("777002", obResponse.data);
            Assert.Equal("started", obResponse.message);
            Assert.Equal("pw2", obResponse.otherdata["password"]);
        }

        [Fact]
        public void ScheduledMeetingIsStartedAtItsTime()
        {
            DialogueNotificationClientLogic obHost = Connect("m1", "d1");
            BlockingCollection<ScheduleMeetingData> colStarts = new BlockingCollection<ScheduleMeetingData>();
            obHost.evtStartSchduleMeeting += (s, e) => colStarts.Add(e);
            DateTime dtNow = DateTime.Now;

            // as NewMeetingUC's date ("yyyy-MM-dd") and start ("HH:mm") reach TeamUC.NewMeetingUC_evtDone
            obHost.scheduleMeetingLogic.AddNewScheduleMeeting("sm3", "Standup", "pw3", dtNow.ToString("yyyy-MM-dd"), dtNow.ToString("HH:mm"), "00:15", "key3", "777003", "conn3", "m1", "Ann", "127.0.0.1", "8092", "d1");

            ScheduleMeetingData obStart = Take(colStarts);
            Assert.Equal("777003", obStart.number);
            Assert.Equal("key3", obStart.key);
        }

        [Fact]
        public void PushNotificationDelivered()
        {
            DialogueNotificationClientLogic obSender = Connect("m1", "d1");
            DialogueNotificationClientLogic obRecipient = Connect("m2", "d2");
            BlockingCollection<pushnotification> colPushes = new BlockingCollection<pushnotification>();
            obRecipient.evtGotPushNotification += (s, e) => colPushes.Add(e);

            obSender.pushNotificationLogic.AddNewPushNotification("c1", "i1", "Ann", "hello", "message", new Dictionary<string, string>() { { "type", "Personal" }, { "key", "k1" } }, "m2", "m1");

            pushnotification obPush = Take(colPushes);
            Assert.Equal("hello", obPush.text);
            Assert.Equal("m1", obPush.sendermember);
            Until(() => obSender.pushNotificationLogic.GetPushNotificationCount() == 0);
        }
        [Fact]
        public void PresencePingGivesOwnAndMembersStatus()
        {
            DialogueNotificationClientLogic obClient = Connect("m1", "d1");
            Connect("m2", "d2");
            BlockingCollection<string> colOwn = new BlockingCollection<string>();
            BlockingCollection<communitymemberstatus> colMembers = new BlockingCollection<communitymemberstatus>();
            obClient.evtUpdateAvailablityStatus += (s, e) => colOwn.Add(e);
            obClient.evtUpdateMembersStatus += (s, e) => colMembers.Add(e);

            obClient.RequestMembersStatus("busy", "c1", "c1", "0", "v1");

            Assert.Equal("busy", Take(colOwn));
            communitymemberstatus obStatus = Take(colMembers);
            Assert.Equal("c1", obStatus.id);
            Assert.Equal("busy", obStatus.members.Find(k => k.id == "m1").status);
            Assert.NotNull(obStatus.members.Find(k => k.id == "m2"));
        }

        [Fact]
        public void PingStickerDelivered()
        {
            DialogueNotificationClientLogic obSender = Connect("m1", "d1");
            DialogueNotificationClientLogic obRecipient = Connect("m2", "d2");
            BlockingCollection<NotificationClientLib.NotificationClient.Data.sticker> colStickers = new BlockingCollection<NotificationClientLib.NotificationClient.Data.sticker>();
            obRecipient.evtGotPingStickerData += (s, e) => colStickers.Add(e);

            obSender.obPingStickerLogic.AddNewPingSticker("st1", "smile", "m1", "Ann", "d1", "c1", "Team", "m2", "member", "202612121000");

            Assert.Equal("smile", Take(colStickers).si);
            Until(() => obSender.obPingStickerLogic.GetPingStickerCount() == 0);
        }
    }
}
