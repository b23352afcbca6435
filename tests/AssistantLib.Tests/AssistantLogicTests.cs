using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using AssistantLib.Data;
using AssistantLib.Logic;
using Backend;
using Xunit;

namespace AssistantLib.Tests
{
    /// <summary>The read-request queue against the backend stand-in (one class: the queue's internet flag is static).</summary>
    public class AssistantLogicTests
    {
        private static BackendServer StartWithSession(string strSession)
        {
            BackendServer obServer = BackendServer.Start();
            obServer.dicAccounts["a1"] = new Account() { strId = "a1" };
            obServer.dicSessions[strSession] = "a1";
            return obServer;
        }

        private static List<AssistantQResultArgs> WaitResults(BlockingCollection<AssistantQResultArgs> obResults, int intCount)
        {
            List<AssistantQResultArgs> lstResults = new List<AssistantQResultArgs>();
            AssistantQResultArgs obArgs;
            while (lstResults.Count < intCount && obResults.TryTake(out obArgs, 10000))
                lstResults.Add(obArgs);
            return lstResults;
        }

        [Fact]
        public void QueuedReadsRunOneAtATimeLatestWinsAndDropRemovable()
        {
            using (BackendServer obServer = StartWithSession("s1"))
            {
                obServer.Records("sample").Add(new Dictionary<string, object>() { { "id", "7" }, { "name", "Write tests" } });
                AssistantLogic obLogic = new AssistantLogic(obServer.strBaseURL, "s1", 5000, 0, 2);
                BlockingCollection<AssistantQResultArgs> obResults = new BlockingCollection<AssistantQResultArgs>();
                obLogic.evtOperationResult += (s, e) => obResults.Add(e);

                // offline: entries wait in the queue
                obLogic.AddAPIInAssitant(new AssistantData("tasks", "Tasks", "samples", new Dictionary<string, string>() { { "page", "1" } }, null, "k1"), false);
                obLogic.AddAPIInAssitant(new AssistantData("tasks", "Tasks", "samples", new Dictionary<string, string>() { { "page", "9" } }, null, "k1"), false, false, true);
                obLogic.AddAPIInAssitant(new AssistantData("cases", "Cases", "samples", new Dictionary<string, string>() { { "page", "1" } }, null), false);
                obLogic.AddAPIInAssitant(new AssistantData("cases", "Cases", "samples", new Dictionary<string, string>() { { "page", "2" } }, null), false);
                obLogic.AddAPIInAssitant(new AssistantData("notes", "Notes", "samples", null, null), false);
                obLogic.AddAPIInAssitant(new AssistantData("schedule", "Schedule", "samples", null, null) { lstOtherRemovableAPIs = new List<string>() { "notes" } }, false);

                AssistantLogic.SetInternet(1);
                obLogic.StartAssistantQueue();
                List<AssistantQResultArgs> lstResults = WaitResults(obResults, 3);
                Thread.Sleep(300);

                Assert.Equal(3, lstResults.Count);
                Assert.Empty(obResults);
                Assert.Equal("tasks", lstResults[0].obAssistantData.id);
                Assert.Equal("1", lstResults[0].obAssistantData.parameters["page"]);
                Assert.Contains("Write tests", lstResults[0].strResult);
                Assert.Equal("cases", lstResults[1].obAssistantData.id);
                Assert.Equal("2", lstResults[1].obAssistantData.parameters["page"]);
                Assert.Equal("schedule", lstResults[2].obAssistantData.id);
                Assert.Contains("\"status\":\"1\"", lstResults[2].strResult);
            }
        }

        [Fact]
        public void FailedReadIsRetriedThenReportedEmpty()
        {
            AssistantLogic obLogic = new AssistantLogic("http://127.0.0.1:" + BackendServer.FreePort(), "s1", 2000, 1, 2);
            BlockingCollection<AssistantQResultArgs> obResults = new BlockingCollection<AssistantQResultArgs>();
            obLogic.evtOperationResult += (s, e) => obResults.Add(e);

            obLogic.AddAPIInAssitant(new AssistantData("tasks", "Tasks", "samples", null, null), false);
            List<AssistantQResultArgs> lstResults = WaitResults(obResults, 1);

            Assert.Single(lstResults);
            Assert.Equal("", lstResults[0].strResult);
            Assert.Equal(3, lstResults[0].obAssistantData.intAttempt);
        }
    }
}
