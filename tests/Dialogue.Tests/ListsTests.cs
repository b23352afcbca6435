using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Backend;
using Cases.Library;
using Cases.Library.Logic;
using Dialogue.CustomControl.Communities;
using Dialogue.CustomControl.CommunityInvitations;
using Dialogue.CustomControl.Groups;
using Dialogue.CustomControl.Invitations1;
using Dialogue.Tasks1;
using DialogueLibrary.Logic;
using DialogueVisualPanel;
using GalveLio.Data;
using GalveLio.Logic;
using TelleTra;
using TelleTra.Model;
using Xunit;

namespace Dialogue.Tests
{
    /// <summary>
    /// The lists of 002 (cases, case groups, tasks, communities, groups, community invitations, invitations, join requests)
    /// through their logic classes against the backend stand-in; queued operations come back through the queue's
    /// evtOperationResult routed to OnOperationResult as the host does. One class: the static data is shared.
    /// </summary>
    public class ListsTests : IDisposable
    {
        private readonly BackendServer obServer = BackendServer.Start();
        private readonly Account obMe;
        /// <summary>The list's dispatcher: a thread running Dispatcher.Run (as the UI thread of the program).</summary>
        private readonly Dispatcher obDispatcher;
        private readonly ClsQueueLogic obQueue;
        private readonly BlockingCollection<ClsQResultArgs> colResults = new BlockingCollection<ClsQResultArgs>();
        private readonly EventHandler<ClsQResultArgs> fnResult;
        private readonly string strCommunityId;

        public ListsTests()
        {
            obMe = obServer.NewAccount("me@dialogue.test", "Me", "pw", new Request());
            obServer.dicSessions["s1"] = obMe.strId;
            CytazaStaticData.strBaseAPIURL = obServer.strBaseURL;
            CytazaStaticData.obSessionStatus = new SessionStatus() { strSessionStatus = "s1", strMemberAPIId = obMe.strId, strMemberId = obMe.strId };
            DialogueLibCommonStaticData.dicBaseURLs["newbase"] = obServer.strBaseURL;
            DialogueLibCommonStaticData.obSessionStatus = CytazaStaticData.obSessionStatus;

            string strDir = Path.Combine(Path.GetTempPath(), "DialogueTests") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(strDir);
            obQueue = ClsQueueLogic.GetInstance(strDir, strDir, obServer.strBaseURL, true);
            obQueue.updateBaseUrl(obServer.strBaseURL);
            obQueue.updateSessionId("s1");
            ManualResetEvent obReady = new ManualResetEvent(false);
            Dispatcher obUI = null;
            new Thread(() => { obUI = Dispatcher.CurrentDispatcher; obReady.Set(); Dispatcher.Run(); }) { IsBackground = true }.Start();
            obReady.WaitOne();
            obDispatcher = obUI;
            fnResult = (s, e) => colResults.Add(e);
            obQueue.evtOperationResult += fnResult;

            strCommunityId = Record("community", "name", "Team A", "status", "active", "members", obMe.strId, "owner", obMe.strId);
        }

        public void Dispose()
        {
            obQueue.evtOperationResult -= fnResult;
            obDispatcher.InvokeShutdown();
            obServer.Dispose();
        }

        private string Record(string strKind, params string[] arrFields)
        {
            Dictionary<string, object> dicRecord = new Dictionary<string, object>() { { "id", obServer.NewId() } };
            for (int i = 0; i + 1 < arrFields.Length; i += 2)
                dicRecord[arrFields[i]] = arrFields[i + 1];
            lock (obServer.objLock)
                obServer.Records(strKind).Add(dicRecord);
            return (string)dicRecord["id"];
        }

        private string Status(string strKind, string strId)
        {
            Dictionary<string, object> dicRecord = obServer.FindRecord(strKind, strId);
            return dicRecord == null ? null : (string)dicRecord["status"];
        }

        /// <summary>The next queue result, passed on as the host does.</summary>
        private T NextResult<T>(Func<ClsQResultArgs, T> fnRoute)
        {
            ClsQResultArgs obArgs;
            Assert.True(colResults.TryTake(out obArgs, 15000), "no queue result");
            return fnRoute(obArgs);
        }

        // Mono's Dispatcher.Invoke does not return here (neither on the test thread nor to a thread running Dispatcher.Run),
        // and CaseFromServer / OnOperationResult use Dispatcher.Invoke(Action), which Mono lacks: the tests take the
        // paths of each job that post to the server without the dispatcher, and check the server's records.

        [Fact]
        public void CasesAddAndCompleteThroughTheQueue()
        {
            CasesLogic obLogic = new CasesLogic(obQueue, null, obMe.strId, strCommunityId, null, new List<DialogueVisualPanelData>(), new List<DialogueVisualPanelData>());
            obLogic.AddCaseinList(new CaseVisualPanelData() { id = "v1", verify = "v1", name = "Leak", description = "", scheduled = "",
                community = strCommunityId, datastatus = "Active", queuestatus = "queue" }, true, "add", true);
            Assert.Equal("queue", obLogic.lstCases[0].queuestatus);
            NextResult(e => e);
            string strNew = obServer.dicVerify["v1"];
            Assert.Equal(strCommunityId, obServer.FindRecord("case", strNew)["ref"]);

            CaseVisualPanelData obCase = new CaseVisualPanelData() { id = strNew, name = "Broken door", description = "", community = strCommunityId, datastatus = "Active" };
            Assert.True(obLogic.AddOtherCaseOperationToQueue(obCase, "complete", obDispatcher));
            ClsQResultArgs obResult = NextResult(e => e);
            Assert.Equal(strNew, obResult.objClsHeaderQueue.objHashMapData["item"]);
            Assert.Equal("complete", Status("case", strNew));
        }

        [Fact]
        public void CaseGroupsAddEligibleMembersAndDelete()
        {
            string strCase = Record("case", "ref", strCommunityId, "name", "Leak", "status", "active");
            string strG1 = Record("group", "name", "Plumbers"), strG2 = Record("group", "name", "Owners");
            Account obOther = obServer.NewAccount("other@dialogue.test", "Other", "pw", new Request());
            obServer.FindRecord("community", strCommunityId)["members"] = obMe.strId + "," + obOther.strId;
            CasesLogic obLogic = new CasesLogic(obQueue, null, obMe.strId, strCommunityId, null, new List<DialogueVisualPanelData>(), new List<DialogueVisualPanelData>());
            CaseVisualPanelData obCase = new CaseVisualPanelData() { id = strCase };

            obLogic.NewGroupMembers("", strG1 + "," + strG2, obCase, obDispatcher);
            Assert.Equal(strG1 + "," + strG2, obServer.FindRecord("case", strCase)["groups"]);

            ManualResetEvent obEligible = new ManualResetEvent(false);
            obLogic.evtEligibleMembersDownloaded += (s, e) => obEligible.Set();
            obLogic.GetGroupMembers("eligible", strCase, obDispatcher);
            Assert.True(obEligible.WaitOne(10000));
            Assert.Equal(new[] { obMe.strId, obOther.strId }.OrderBy(s => s), obLogic.lstEligbleMembers.Select(m => m.strId).OrderBy(s => s));

            obLogic.DeleteCaseMemberFromServer("", strG1 + "," + strG2, obCase, obDispatcher);
            Assert.Equal("", obServer.FindRecord("case", strCase)["groups"]);
        }

        [Fact]
        public void TasksAddSeveralFromTextThroughTheQueue()
        {
            TasksLogic obLogic = new TasksLogic(obQueue, null, obMe.strId, strCommunityId);
            obLogic.AddTaskinList(new DialogueVisualPanelData() { strId = "t1", strVerify = "t1", strName = "Call", strText = "Call the bank\nPay rent",
                strMethod = "multiple", strEditSchedule = "", strMeta = "", strMessageCounter = "", strCommunityId = strCommunityId, strDataStatus = "Active", strQueueStatus = "queue" }, true, true, true);
            Assert.Contains("\"datastatus\":\"Active\"", NextResult(e => e.strResult));
            Assert.Equal(new[] { "Call the bank", "Pay rent" }, obServer.Records("task").Where(t => (string)t["group"] == strCommunityId).Select(t => (string)t["name"]).OrderBy(n => n));
        }

        [Fact]
        public void CommunitiesCategoriesAddThroughTheQueueAndView()
        {
            CommunitiesLogic obLogic = new CommunitiesLogic(obQueue, null);
            obLogic.GetInMainThreadCommunityCategories();
            Assert.Equal(new[] { "None", "General", "Work" }, obLogic.lstCategoriesVD.Select(c => c.strName));

            obLogic.AddCommunityinQueue(new CommunityData() { id = "c1", verify = "c1", name = "Club", description = "", category = "", datastatus = "Draft", queuestatus = "queue" }, true);
            NextResult(e => e);
            string strNew = obServer.dicVerify["c1"];
            CommunityData obDetails = obLogic.GetSelectedCommunity(new CommunityData() { id = strNew });
            Assert.Equal("Club", obDetails.name);
            Assert.Equal("managecommunity,managegroups", obDetails.settings);
            Assert.NotEmpty(obDetails.grouptypes);
        }

        [Fact]
        public void GroupsComplete()
        {
            string strGroup = Record("group", "ref", strCommunityId, "name", "Cooks", "status", "active");
            GroupsLogic obLogic = new GroupsLogic(obQueue, null, new CommunityData() { id = strCommunityId, settings = "managegroups" }, null);
            Assert.True(obLogic.CompleteGroupFromServer(strGroup, obDispatcher));
            Assert.Equal("completed", Status("group", strGroup));
            Assert.False(obLogic.CompleteGroupFromServer("nogroup", obDispatcher));
        }

        [Fact]
        public void CommunityInvitationsInvite()
        {
            CommunityInvitationsLogic obLogic = new CommunityInvitationsLogic(new CommunityData() { id = strCommunityId });
            Assert.True(obLogic.InviteMemberFromServer("friend@dialogue.test"));
            Dictionary<string, object> dicInvitation = obServer.Records("communityinvitation").Single();
            Assert.Equal("friend@dialogue.test", dicInvitation["member"]);
            Assert.Equal(strCommunityId, dicInvitation["ref"]);
        }

        [Fact]
        public void InvitationsAcceptJoinsTheCommunityAndDeclineCancels()
        {
            string strOther = Record("community", "name", "Team B", "status", "active", "members", "");
            string strAccept = Record("communityinvitation", "ref", strOther, "member", obMe.dicFields["email"], "status", "draft");
            string strDecline = Record("communityinvitation", "ref", strCommunityId, "member", obMe.dicFields["email"], "status", "draft");
            InvitationsLogic obLogic = new InvitationsLogic();

            Assert.True(obLogic.AcceptInvitationFromServer(strAccept, strOther, obDispatcher));
            Assert.Equal(obMe.strId, obServer.FindRecord("community", strOther)["members"]);
            Assert.True(obLogic.DeclineInvitationFromServer(strDecline, strCommunityId, obDispatcher));
            Assert.Equal("cancelled", Status("communityinvitation", strDecline));
            Assert.False(obLogic.AcceptInvitationFromServer(strDecline, strCommunityId, obDispatcher));
        }
    }
}
