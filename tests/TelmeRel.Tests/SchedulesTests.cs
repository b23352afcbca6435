using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using AssistantLib.Data;
using AssistantLib.Logic;
using Backend;
using GalveLio.Data;
using GalveLio.Logic;
using TelmeRel.CustomControl.Schedules.Library;
using TelmeRel.CustomControl.Schedules.Library.Logic;
using TelmeRel.Library;
using Xunit;

namespace TelmeRel.Tests
{
    /// <summary>SchedulesLogic against the backend stand-in: queued add / edit, queue results, status actions, pickers.</summary>
    public class SchedulesTests
    {
        private static readonly BackendServer obServer = BackendServer.Start();
        private static readonly ClsQueueLogic obQueue;
        private static readonly BlockingCollection<ClsQResultArgs> obResults = new BlockingCollection<ClsQResultArgs>();

        static SchedulesTests()
        {
            obServer.dicAccounts["a1"] = new Account() { strId = "a1" };
            obServer.dicSessions["s1"] = "a1";
            string strDir = Path.Combine(Path.GetTempPath(), "TelmeRelTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            obQueue = ClsQueueLogic.GetInstance(strDir, strDir + "/", obServer.strBaseURL, false);
            obQueue.updateSessionId("s1");
            obQueue.evtOperationResult += (s, e) => obResults.Add(e);
        }

        /// <summary>
        /// SchedulesLogic's constructor takes a SolidColorBrush (PresentationCore, absent under Mono): the logic is made
        /// without it and given what the constructor sets, its queue-result subscription included.
        /// </summary>
        private static SchedulesLogic NewLogic()
        {
            SchedulesLogic obLogic = (SchedulesLogic)FormatterServices.GetUninitializedObject(typeof(SchedulesLogic));
            Set(obLogic, "obQueueLogic", obQueue);
            Set(obLogic, "obCommonFun", CommonFunction.GetInstance());
            Set(obLogic, "obWebServiceAPI", new WebServiceAPI());
            obLogic.lstSchedules = new List<schedule>() { new schedule() { strDate = "2026-12-05", lstDateActivity = new List<Activity>() } };
            obLogic.lstTypeVD = new List<VisualPanel.VisualPanelData>();
            obLogic.lstGroupVD = new List<VisualPanel.VisualPanelData>();
            obLogic.strBaseURL = obServer.strBaseURL;
            obLogic.strIdType = "m1";
            obLogic.strDataType = "member";
            obLogic.strSessionId = "s1";
            obLogic.strSuperParentId = "none";
            obLogic.strActivtyTypeId = "none";
            obQueue.evtOperationResult += (EventHandler<ClsQResultArgs>)Delegate.CreateDelegate(typeof(EventHandler<ClsQResultArgs>), obLogic, "ObQueueLogic_evtOperationResult");
            return obLogic;
        }

        private static void Set(object obTarget, string strField, object obValue)
        {
            obTarget.GetType().GetField(strField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(obTarget, obValue);
        }

        private static Activity AddLive(SchedulesLogic obLogic, string strName, string strGroup = "none")
        {
            ClsQueueLogic.setIntInternet(1);
            Activity obActivity = new Activity() { verify = Guid.NewGuid().ToString("N"), name = strName, description = "d", date = "2026-12-05", time = "10:00", duration = "01:00", groupid = strGroup, group = "", strQueueStatus = "queue", datastatus = "Active" };
            obLogic.lstSchedules[0].lstDateActivity.Insert(0, obActivity);
            int intAdded = 0;
            obLogic.evtAddQueueListData += (s, e) => Interlocked.Increment(ref intAdded);
            obLogic.AddInQueue(obActivity, true);
            // the logic marks the row live before it raises evtAddQueueListData
            for (int i = 0; i < 500 && (obActivity.strQueueStatus == "queue" || intAdded == 0); i++)
                Thread.Sleep(20);
            Assert.Equal(1, intAdded);
            return obActivity;
        }

        [Fact]
        public void QueuedAdd_BecomesLiveWithServerId_AndDetailReadsIt()
        {
            SchedulesLogic obLogic = NewLogic();
            Activity obActivity = AddLive(obLogic, "Review");
            Assert.Equal("live", obActivity.strQueueStatus);
            Activity obDetail = obLogic.GetSelectedActivity(obActivity.id);
            Assert.Equal("Review", obDetail.name);
            Assert.Equal("2026-12-05", obDetail.date);
            Assert.Equal("01:00", obDetail.duration);
        }

        /// <summary>The list reply as SchedulesLogic.HandleResponse reads it (its SchedulesParsingData is internal).</summary>
        public class ListReply
        {
            public int status { get; set; }
            public List<Activity> list { get; set; }
        }

        /// <summary>
        /// The Schedules tab of a community (HomePageUC: ref = community, group filter "none"): an activity of the group
        /// picked in the form goes live, the assistant's list (routed by Home on the logic's ref) holds it, it is edited and deleted.
        /// </summary>
        [Fact]
        public void CommunitySchedule_AddListEditDelete()
        {
            SchedulesLogic obLogic = NewLogic();
            obLogic.strIdType = "c5";
            obLogic.strDataType = "community";
            AssistantLogic obAssistant = new AssistantLogic(obServer.strBaseURL, "s1", 10000, 1, 3);
            BlockingCollection<AssistantQResultArgs> obListed = new BlockingCollection<AssistantQResultArgs>();
            obAssistant.evtOperationResult += (s, e) => obListed.Add(e);
            Set(obLogic, "obAssistantLogic", obAssistant);
            Activity obActivity = AddLive(obLogic, "Standup", "g1");
            Assert.Equal("live", obActivity.strQueueStatus);

            obLogic.GetSchedulesListFromServerUsingAssistant("1226", "live", false, "12", 2026);
            AssistantQResultArgs obResult;
            Assert.True(obListed.TryTake(out obResult, 15000));
            Assert.Equal(obLogic.strIdType, obResult.obAssistantData.parameters["ref"]);
            ListReply obList = (ListReply)new WebServiceAPI().GetServiceResponse(obResult.strResult, typeof(ListReply));
            Assert.Equal("Standup", obList.list.Single(k => k.id == obActivity.id).name);

            Activity obEdit = new Activity() { id = obActivity.id, verify = Guid.NewGuid().ToString("N"), name = "Retro", description = "d", date = "2026-12-05", time = "11:00", duration = "00:30", groupid = "g1" };
            obLogic.lstSchedules[0].lstDateActivity.Add(obEdit);
            obLogic.AddInQueue(obEdit, false);
            for (int i = 0; i < 500 && obEdit.strQueueStatus != "live"; i++)
                Thread.Sleep(20);
            Assert.Equal("Retro", obLogic.GetSelectedActivity(obActivity.id).name);
            Assert.True(obLogic.DeleteScheduleLogic(obActivity, obQueue));
            Assert.Null(obLogic.GetSelectedActivity(obActivity.id));
        }

        [Fact]
        public void StatusActions_ChangeServerAndList()
        {
            SchedulesLogic obLogic = NewLogic();
            Activity obActivity = AddLive(obLogic, "Call");
            Assert.True(obLogic.CompleteActivity(obActivity));
            Assert.Equal("Complete", obActivity.datastatus);
            Assert.True(obLogic.DraftScheduleFromServer(obActivity.id));
            Assert.Equal("draft", obLogic.GetSelectedActivity(obActivity.id).datastatus);
            Assert.True(obLogic.ApproveActivity(obActivity));
            Assert.Equal("active", obLogic.GetSelectedActivity(obActivity.id).datastatus);
            Assert.True(obLogic.CancelActivity(obActivity));
            Assert.Equal("Canceled", obActivity.datastatus);
            Assert.True(obLogic.DeleteScheduleLogic(obActivity, obQueue));
            Assert.Null(obLogic.GetSelectedActivity(obActivity.id));
        }

        [Fact]
        public void Offline_QueuedEditIsMerged_AndDeleteIsNotReportedDone()
        {
            SchedulesLogic obLogic = NewLogic();
            Activity obActivity = AddLive(obLogic, "Old");
            ClsQueueLogic.setIntInternet(0);
            try
            {
                Activity obEdit = new Activity() { id = obActivity.id, verify = Guid.NewGuid().ToString("N"), name = "New", description = "d2", date = "2026-12-05", time = "11:00", duration = "00:30", groupid = "none" };
                obLogic.AddInQueue(obEdit, false);
                obLogic.AddQueueSchedulesAtTopOfList();
                Assert.Equal("New", obActivity.name);
                Assert.Equal("queue", obActivity.strQueueStatus);
                Assert.False(obLogic.DeleteScheduleLogic(obActivity, obQueue));
                obQueue.removeFromNonFileQueue(obEdit.verify, true);
            }
            finally
            {
                ClsQueueLogic.setIntInternet(1);
            }
        }

        [Fact]
        public void Pickers_ListActivityTypesAndGroups()
        {
            obServer.Records("group").Add(new Dictionary<string, object>() { { "id", "g1" }, { "name", "Team" } });
            SchedulesLogic obLogic = NewLogic();
            obLogic.GetTypesSchedule();
            for (int i = 0; i < 500 && obLogic.lstGroupVD.Count == 0; i++)
                Thread.Sleep(20);
            Assert.Equal(new[] { "None", "Meeting", "Call", "Visit" }, obLogic.lstTypeVD.Select(k => k.strName));
            Assert.Equal("Team", obLogic.lstGroupVD.Single().strName);
        }
    }
}
