using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Backend;
using GalveLio.Data;
using GalveLio.Logic;
using TimeLibrary1.Library.Logic;
using TimeLibrary1.TimeAccount;
using TimeVisualList1.Library;
using Xunit;

namespace TimeLibrary1.Tests
{
    /// <summary>Times (TimesLogic) and time accounts (TimeAccountsLogic) against the backend stand-in, results routed as the screens route them.</summary>
    public class TimesTests
    {
        private static readonly BackendServer obServer = BackendServer.Start();
        private static readonly ClsQueueLogic obQueue;
        private static readonly BlockingCollection<ClsQResultArgs> obResults = new BlockingCollection<ClsQResultArgs>();

        static TimesTests()
        {
            obServer.dicAccounts["a1"] = new Account() { strId = "a1" };
            obServer.dicSessions["s1"] = "a1";
            TimeCommonStaticData.strBaseURL = obServer.strBaseURL;
            TimeCommonStaticData.strSession = "s1";
            string strDir = Path.Combine(Path.GetTempPath(), "TimeLibrary1Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            ClsQueueLogic.setIntInternet(1);
            obQueue = ClsQueueLogic.GetInstance(strDir, strDir + "/", obServer.strBaseURL, false);
            obQueue.updateSessionId("s1");
            obQueue.evtOperationResult += (s, e) => obResults.Add(e);
        }

        /// <summary>
        /// The next queue result of the kind. Mono's Dispatcher.Invoke never returns, so the logic gets the test thread's
        /// dispatcher and the result is handed to it on that thread, as TimesListUC hands it on.
        /// </summary>
        private static ClsQResultArgs NextResult(string strObjType)
        {
            ClsQResultArgs obArgs;
            do
                Assert.True(obResults.TryTake(out obArgs, 15000), "no queue result");
            while (obArgs.objClsHeaderQueue.strObjType != strObjType);
            return obArgs;
        }

        private static TimesLogic NewTimesLogic()
        {
            TimesLogic obLogic = new TimesLogic(obQueue, null, "m1", "c1", obServer.strBaseURL, "s1", "user", null);
            obLogic.strSelcetedDate = "2026-12-05";
            return obLogic;
        }

        private static TimeVisualPanelData AddTime(TimesLogic obLogic, string strName, string strFrom, string strTo, string strAccount = "none")
        {
            string strVerify = Guid.NewGuid().ToString("N");
            string[] arrFrom = strFrom.Split(':'), arrTo = strTo.Split(':');
            TimeVisualPanelData obTime = new TimeVisualPanelData() { id = strVerify, verify = strVerify, name = strName, description = "", date = obLogic.strSelcetedDate, from = strFrom, to = strTo, account = strAccount, community = "c1", datastatus = "Active", queuestatus = "queue" };
            obTime.duration = obLogic.GetDuration(arrFrom[0], arrFrom[1], arrTo[0], arrTo[1]);
            obLogic.AddTimeinList(obTime, true, "add", false);
            obLogic.OnOperationResult(NextResult("time"), Dispatcher.CurrentDispatcher);
            return obTime;
        }

        [Fact]
        public void Duration_IsEndMinusStart_NeverNegative()
        {
            TimesLogic obLogic = NewTimesLogic();
            Assert.Equal("01:45", obLogic.GetDuration("09", "30", "11", "15"));
            Assert.Equal("00:00", obLogic.GetDuration("11", "15", "09", "30"));
        }

        [Fact]
        public void QueuedTimes_AreListedForTheirDay_WithTotalAndDetail()
        {
            TimesLogic obLogic = NewTimesLogic();
            TimeVisualPanelData obFirst = AddTime(obLogic, "Design", "09:00", "10:30");
            Assert.Equal("live", obFirst.queuestatus);
            Assert.NotEqual(obFirst.verify, obFirst.id);
            AddTime(obLogic, "Review", "08:00", "08:15");
            Assert.Equal("01:45", obLogic.strTotalDuration);

            TimesLogic obReload = NewTimesLogic();
            obReload.GetTimesListFromServer(1, Dispatcher.CurrentDispatcher, false);
            Assert.True(obReload.lstTimes[0].isHeader);
            Assert.Equal(new[] { "Review", "Design" }, obReload.lstTimes.Skip(1).Select(k => k.name));
            Assert.Equal("01:45", obReload.strTotalDuration);
            Assert.Equal("done", obReload.TimeFromServer(obReload.lstTimes[2], Dispatcher.CurrentDispatcher));

            obReload.strSelcetedDate = "2026-12-06";
            obReload.GetTimesListFromServer(1, Dispatcher.CurrentDispatcher, false);
            Assert.Single(obReload.lstTimes);
        }

        /// <summary>An edit saves the account the picker shows (EditTime.UpdateAccount selects the time's own account).</summary>
        [Fact]
        public void EditedTime_KeepsItsAccount()
        {
            obServer.Records("timeaccount").Add(new Dictionary<string, object>() { { "id", "ta1" }, { "name", "Billable" }, { "ref", "c1" }, { "status", "active" } });
            TimesLogic obLogic = NewTimesLogic();
            obLogic.strSelcetedDate = "2026-12-08";
            obLogic.GetTimeAccountsListFromServer(Dispatcher.CurrentDispatcher);
            TimeVisualPanelData obTime = AddTime(obLogic, "Plan", "09:00", "09:30", obLogic.lstTimeAccounts.Single(k => k.strName == "Billable").strId);

            obTime.name = "Plan again";
            obTime.verify = Guid.NewGuid().ToString("N");
            obTime.oldduration = obTime.duration;
            obLogic.AddTimeinList(obTime, true, "edit", false);
            obLogic.OnOperationResult(NextResult("time"), Dispatcher.CurrentDispatcher);
            TimesLogic obReload = NewTimesLogic();
            obReload.strSelcetedDate = "2026-12-08";
            obReload.GetTimesListFromServer(1, Dispatcher.CurrentDispatcher, false);
            TimeVisualPanelData obListed = obReload.lstTimes.Single(k => !k.isHeader);
            Assert.Equal("Plan again", obListed.name);
            Assert.Equal("ta1", obListed.account);
        }

        [Fact]
        public void TimeStatusChanges_GoThroughTheQueue()
        {
            TimesLogic obLogic = NewTimesLogic();
            obLogic.strSelcetedDate = "2026-12-07";
            TimeVisualPanelData obTime = AddTime(obLogic, "Call", "10:00", "10:30");
            Assert.True(obLogic.AddOtherTimeOperationToQueue(obTime, "draft", Dispatcher.CurrentDispatcher));
            obLogic.OnOperationResult(NextResult("time"), Dispatcher.CurrentDispatcher);
            Assert.Equal("Draft", obTime.datastatus);
            Assert.Equal("draft", Convert.ToString(obServer.FindRecord("time", obTime.id)["status"]));
            Assert.True(obLogic.AddOtherTimeOperationToQueue(obTime, "delete", Dispatcher.CurrentDispatcher));
            obLogic.OnOperationResult(NextResult("time"), Dispatcher.CurrentDispatcher);
            Assert.DoesNotContain(obTime, obLogic.lstTimes);
            Assert.Equal("00:00", obLogic.strTotalDuration);
            Assert.Null(obServer.FindRecord("time", obTime.id));
        }

        [Fact]
        public void TimeAccount_AddEditStatus_ThroughTheQueue()
        {
            TimeAccountsLogic obLogic = new TimeAccountsLogic(obQueue, "c2");
            string strVerify = Guid.NewGuid().ToString("N");
            TimeAccountData obAccount = new TimeAccountData() { id = strVerify, verify = strVerify, name = "Alpha", description = "a", group = "project", groupname = "Project", datastatus = "Draft", queuestatus = "queue" };
            obLogic.AddTimeAccountinQueue(obAccount, "add");
            Dictionary<string, string> dicAdded = obLogic.obWebServiceAPI.GetServiceResponse(NextResult("timeaccount").strResult);
            Assert.Equal("draft", dicAdded["datastatus"]);

            obLogic.AddTimeAccountinQueue(new TimeAccountData() { id = dicAdded["id"], verify = Guid.NewGuid().ToString("N"), name = "Beta", description = "b", group = "project", datastatus = "draft" }, "edit");
            NextResult("timeaccount");
            TimeAccountData obDetail = obLogic.GetSelectedTimeAccount(new TimeAccountData() { id = dicAdded["id"] }, Dispatcher.CurrentDispatcher);
            Assert.Equal("Beta", obDetail.name);
            Assert.Equal("project", obDetail.group);
            Assert.Equal("Project", obDetail.groupname);

            Assert.True(obLogic.AddOtherTimeAccountOperationToQueue(obDetail, "approve", Dispatcher.CurrentDispatcher));
            Assert.Equal("active", obLogic.obWebServiceAPI.GetServiceResponse(NextResult("timeaccount").strResult)["datastatus"]);
            Assert.True(obLogic.AddOtherTimeAccountOperationToQueue(obDetail, "delete", Dispatcher.CurrentDispatcher));
            NextResult("timeaccount");
            Assert.Equal("inactive", obLogic.GetSelectedTimeAccount(new TimeAccountData() { id = dicAdded["id"] }, Dispatcher.CurrentDispatcher).datastatus);
        }
    }
}
