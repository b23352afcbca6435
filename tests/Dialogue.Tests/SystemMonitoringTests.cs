using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Backend;
using Dialogue.CustomControl.SystemMonitor.Library.Logic;
using Dialogue.Library;
using GalveLio.Data;
using TelleTra;
using TelleTra.Model;
using Xunit;

namespace Dialogue.Tests
{
    /// <summary>The member's activity watch: status changes go to the server through its own queue.</summary>
    public class SystemMonitoringTests : IDisposable
    {
        private readonly BackendServer obServer = BackendServer.Start();

        public void Dispose()
        {
            obServer.Dispose();
        }

        [Fact]
        public void IdleAndActiveAgainAreSentOnce()
        {
            Account obMe = obServer.NewAccount("mon@dialogue.test", "Mon", "pw", new Request());
            obServer.dicSessions["m1"] = obMe.strId;
            CytazaStaticData.strBaseAPIURL = obServer.strBaseURL;
            CytazaStaticData.obSessionStatus = new SessionStatus() { strSessionStatus = "m1", strMemberId = obMe.strId };
            DialogueCommonStaticData.strPathMemberIdFolder = Path.Combine(Path.GetTempPath(), "DialogueMonitor", Guid.NewGuid().ToString("N"));
            DialogueCommonStaticData.strPathQueueUploadTempFolder = DialogueCommonStaticData.strPathMemberIdFolder + Path.DirectorySeparatorChar;

            SystemMonitoringLogic obMonitor = new SystemMonitoringLogic(true, false, 10.0, "active", false, false, 600);
            obMonitor.obClsNonSingltionQueueLogic.updateBaseUrl(obServer.strBaseURL);
            obMonitor.obClsNonSingltionQueueLogic.updateSessionId("m1");
            BlockingCollection<ClsQResultArgs> colResults = new BlockingCollection<ClsQResultArgs>();
            obMonitor.obClsNonSingltionQueueLogic.evtOperationResult += (s, e) => { if (!e.IsVerify) colResults.Add(e); };

            obMonitor.CheckActivity(100);
            obMonitor.CheckActivity(700);
            obMonitor.CheckActivity(800);
            ClsQResultArgs obResult;
            Assert.True(colResults.TryTake(out obResult, 15000), "idle not sent");
            obMonitor.RestartMonitoring();
            Assert.True(colResults.TryTake(out obResult, 15000), "active not sent");
            obMonitor.PauseMonitoring();
            Assert.True(colResults.TryTake(out obResult, 15000), "idle on lock not sent");

            Assert.Equal(new[] { "idle", "active", "idle" }, obServer.Records("monitoring").Select(r => Convert.ToString(r["status"])).ToArray());
            Assert.All(obServer.Records("monitoring"), r => Assert.Equal(obMe.strId, r["owner"]));
        }
    }
}
