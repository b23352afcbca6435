using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Backend;
using GalveLio.Data;
using GalveLio.Logic;
using Xunit;

namespace GalveLio.Tests
{
    /// <summary>The offline write queue and the file queue against the backend stand-in.</summary>
    public class QueueTests : IDisposable
    {
        private readonly BackendServer obServer = BackendServer.Start();
        private readonly string strDir = Path.Combine(Path.GetTempPath(), "GalveLioTests", Guid.NewGuid().ToString("N"));
        private readonly BlockingCollection<ClsQResultArgs> obResults = new BlockingCollection<ClsQResultArgs>();

        public QueueTests()
        {
            Directory.CreateDirectory(strDir);
            obServer.dicAccounts["a1"] = new Account() { strId = "a1" };
            obServer.dicSessions["s1"] = "a1";
        }

        public void Dispose()
        {
            obServer.Dispose();
        }

        private ClsNonSingltionQueueLogic NewQueue(bool blDeleteAfterSent = false)
        {
            ClsNonSingltionQueueLogic obQueue = new ClsNonSingltionQueueLogic(strDir, strDir + "/", obServer.strBaseURL, blDeleteAfterSent);
            obQueue.updateSessionId("s1");
            obQueue.evtOperationResult += (s, e) => obResults.Add(e);
            return obQueue;
        }

        private static ClsHeaderQueue Item(string strApi, string strOperation, string strVerify, params string[] arrFields)
        {
            Dictionary<string, string> dicFields = new Dictionary<string, string>();
            for (int i = 0; i + 1 < arrFields.Length; i += 2)
                dicFields[arrFields[i]] = arrFields[i + 1];
            dicFields["verify"] = strVerify;
            return new ClsHeaderQueue() { strApiName = strApi, strOperation = strOperation, strObjType = "sample", strVerifyId = strVerify, strObjectId = strVerify, strStatus = "queue", objHashMapData = dicFields };
        }

        private ClsQResultArgs NextResult()
        {
            ClsQResultArgs obArgs;
            Assert.True(obResults.TryTake(out obArgs, 15000), "no queue result");
            return obArgs;
        }

        /// <summary>The queue drops an item just after reporting its result.</summary>
        private static List<ClsHeaderQueue> Drained(List<ClsHeaderQueue> lstQueue)
        {
            for (int i = 0; i < 100 && lstQueue.Count > 0; i++)
                Thread.Sleep(20);
            return lstQueue;
        }

        private string WriteFile(string strName, string strText)
        {
            string strPath = Path.Combine(strDir, "src_" + strName);
            File.WriteAllText(strPath, strText);
            return strPath;
        }

        /// <summary>The contents of the uploads the stand-in keeps, oldest first.</summary>
        private byte[][] Uploads()
        {
            return Directory.GetFiles(obServer.strFilesFolder, "*", SearchOption.AllDirectories).OrderBy(f => File.GetLastWriteTimeUtc(f)).ThenBy(f => f).Select(File.ReadAllBytes).ToArray();
        }

        [Fact]
        public void SingletonQueuePostsAddAndEditAndEmptiesItsFile()
        {
            ClsQueueLogic obQueue = ClsQueueLogic.GetInstance(strDir, strDir + "/", obServer.strBaseURL, false);
            obQueue.updateSessionId("s1");
            obQueue.evtOperationResult += (s, e) => obResults.Add(e);

            obQueue.handleObject(Item("newsample", "add", "v1", "name", "Plan & test?"));
            obQueue.StartQueue();
            ClsQResultArgs obAdd = NextResult();
            string strId = Convert.ToString(obServer.Records("sample").Single()["id"]);
            obQueue.handleObject(Item("editsample", "edit", "v2", "ref", strId, "name", "Planned"));
            obQueue.StartQueue();
            ClsQResultArgs obEdit = NextResult();

            Assert.False(obAdd.IsVerify);
            Assert.Contains("\"id\":\"" + strId + "\"", obAdd.strResult);
            Assert.Contains("\"status\":\"1\"", obEdit.strResult);
            Assert.Equal("Planned", obServer.FindRecord("sample", strId)["name"]);
            Assert.Empty(Drained(obQueue.getArrHeaderQueueData(false)));
            Thread.Sleep(100);
            Assert.Empty(NewQueue().getArrHeaderQueueData(false));
        }

        [Fact]
        public void PersistedItemsResumeAfterRestartWithVerifyFirst()
        {
            // a previous run: one add reached the server, the other did not; both were in flight (attempt 1)
            ClsNonSingltionQueueLogic obBefore = NewQueue();
            foreach (string strVerify in new[] { "applied", "lost" })
            {
                ClsHeaderQueue obItem = Item("newsample", "add", strVerify, "name", strVerify);
                obItem.intAttempt = 1;
                obBefore.handleObject(obItem);
            }
            obServer.dicVerify["applied"] = Convert.ToString(obServer.AddRecord("sample", new Request() { dicFields = { { "name", "applied" } } })["id"]);

            ClsNonSingltionQueueLogic obAfter = NewQueue();
            Assert.Equal(2, obAfter.getArrHeaderQueueData(false).Count);
            obAfter.StartQueue();
            ClsQResultArgs obFirst = NextResult();
            ClsQResultArgs obSecond = NextResult();

            Assert.True(obFirst.IsVerify);
            Assert.Contains("\"id\":\"" + obServer.dicVerify["applied"] + "\"", obFirst.strResult);
            Assert.False(obSecond.IsVerify);
            Assert.Equal(new[] { "applied", "lost" }, obServer.Records("sample").Select(r => r["name"]).ToArray());
        }

        [Fact]
        public void NoSessionPausesQueueUntilNewSession()
        {
            ClsNonSingltionQueueLogic obQueue = NewQueue();
            obQueue.updateSessionId("expired");
            ClsHeaderQueue obItem = Item("newsample", "add", "v3", "name", "later");
            obQueue.handleObject(obItem);
            obQueue.StartQueue();
            for (int i = 0; i < 100 && !(obItem.strStatus == "process" && obItem.intAttempt == 0); i++)
                Thread.Sleep(50);

            Assert.Equal(0, obItem.intAttempt);
            Assert.Empty(obResults);
            Assert.Single(obQueue.getArrHeaderQueueData(false));

            obQueue.updateSessionId("s1");
            obQueue.StartQueue();
            Assert.Contains("\"status\":\"1\"", NextResult().strResult);
            Assert.Equal("later", obServer.Records("sample").Single()["name"]);
        }

        [Fact]
        public void UnansweredVerifyRetriesOnAFreshThreadUntilTheServerAnswers()
        {
            string strDownURL;
            using (BackendServer obDown = BackendServer.Start())
                strDownURL = obDown.strBaseURL;
            ClsNonSingltionQueueLogic obQueue = NewQueue();
            obQueue.UpdateTimeout(500);
            try
            {
                obQueue.obClsCommonQueueLogic.updateBaseUrl(strDownURL);
                ClsHeaderQueue obItem = Item("newsample", "add", "v5", "name", "later");
                obItem.intAttempt = 1;
                obQueue.handleObject(obItem);
                // the queue's own retry, while the server gives no reply: it hands on and returns, not deeper into itself
                Thread obRetry = new Thread(() => obQueue.obClsCommonQueueLogic.verifyOperation(obItem)) { IsBackground = true };
                obRetry.Start();
                Assert.True(obRetry.Join(5000));

                obQueue.obClsCommonQueueLogic.updateBaseUrl(obServer.strBaseURL);
                Assert.Contains("\"status\":\"1\"", NextResult().strResult);
                Assert.Equal("later", obServer.Records("sample").Single()["name"]);
            }
            finally
            {
                obQueue.UpdateTimeout(30000);
            }
        }

        [Fact]
        public void SingleFileUploadsWithProgressAndDeletesSource()
        {
            ClsNonSingltionQueueLogic obQueue = NewQueue(true);
            List<int> lstProgress = new List<int>();
            obQueue.evtProgress += (s, e) => lstProgress.Add(((ClsHeaderQueue)s).intFileProgress);
            string strPath = WriteFile("notes.txt", new string('x', 20000));
            ClsHeaderQueue obItem = Item("newfile", "add", "f1", "name", "notes.txt", "ref", "dir1");
            obItem.isFileUploading = true;
            obItem.strFilePath = strPath;
            obItem.strFileName = "notes.txt";
            obQueue.handleObject(obItem);
            obQueue.StartQueue();

            Assert.Contains("\"status\":\"1\"", NextResult().strResult);
            Dictionary<string, object> dicFile = obServer.Records("file").Single();
            Assert.Equal("dir1", dicFile["ref"]);
            Assert.Equal(new string('x', 20000), Encoding.UTF8.GetString(Uploads().Single()));
            Assert.False(File.Exists(strPath));
            // WebClient may raise its last progress on another thread after the upload completed
            SpinWait.SpinUntil(() => lstProgress.Count > 0, 5000);
            Assert.NotEmpty(lstProgress);
            Assert.Empty(Drained(obQueue.getArrHeaderQueueData(true)));
        }

        [Fact]
        public void EncryptedFileArrivesAesEncryptedWithThePassword()
        {
            ClsNonSingltionQueueLogic obQueue = NewQueue();
            string strPath = WriteFile("secret.txt", "meeting notes");
            ClsHeaderQueue obItem = Item("newfile", "add", "f2", "meeting", "m1");
            obItem.isFileUploading = true;
            obItem.strFilePath = strPath;
            obItem.strFileName = "secret.txt";
            obItem.isEncrypt = true;
            obItem.strPassword = "peer-key";
            obQueue.handleObject(obItem);
            obQueue.StartQueue();

            Assert.Contains("\"status\":\"1\"", NextResult().strResult);
            byte[] arrStored = Uploads().Single();
            using (RijndaelManaged obAes = new RijndaelManaged() { KeySize = 256, BlockSize = 128, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            {
                obAes.Key = new Rfc2898DeriveBytes(Encoding.ASCII.GetBytes("peer-key"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 1000).GetBytes(32);
                obAes.IV = Enumerable.Repeat((byte)1, 16).ToArray();
                byte[] arrPlain = obAes.CreateDecryptor().TransformFinalBlock(arrStored, 0, arrStored.Length);
                Assert.Equal("meeting notes", Encoding.UTF8.GetString(arrPlain));
            }
            Assert.True(File.Exists(strPath));
        }

        [Fact]
        public void SeveralFilesGoInOneMultipartPost()
        {
            ClsNonSingltionQueueLogic obQueue = NewQueue();
            ClsHeaderQueue obItem = Item("newfile", "add", "f3", "name", "pair");
            obItem.isFileUploading = true;
            obItem.LstUploadFile = new List<UploadFile>()
            {
                new UploadFile() { FilePath = WriteFile("a.txt", "first"), Name = "file1", Filename = "a.txt" },
                new UploadFile() { FilePath = WriteFile("b.txt", "second"), Name = "file2", Filename = "b.txt" }
            };
            obQueue.handleObject(obItem);
            obQueue.StartQueue();

            Assert.Contains("\"status\":\"1\"", NextResult().strResult);
            Dictionary<string, object> dicFile = obServer.Records("file").Single();
            Assert.Equal("pair", dicFile["name"]);
            Assert.Equal("f3", dicFile["verify"]);
            Assert.Equal(new[] { "first", "second" }, Uploads().Select(Encoding.UTF8.GetString).OrderBy(t => t).ToArray());
        }

        [Fact]
        public void WaitingFileIsRemovedFromQueueAndDisk()
        {
            ClsNonSingltionQueueLogic obQueue = NewQueue();
            string strPath = WriteFile("drop.txt", "x");
            ClsHeaderQueue obItem = Item("newfile", "add", "f4");
            obItem.isFileUploading = true;
            obItem.strFilePath = strPath;
            obItem.strFileName = "drop.txt";
            obQueue.handleObject(obItem);

            obQueue.removeFromFileQueue("f4", true);

            Assert.Empty(obQueue.getArrHeaderQueueData(true));
            Assert.Empty(NewQueue().getArrHeaderQueueData(true));
            Assert.False(File.Exists(strPath));
        }

        [Fact]
        public void AiCallGetsTheChatAnswer()
        {
            ClsNonSingltionQueueLogic obQueue = NewQueue();
            ClsHeaderQueue obItem = Item("", "add", "ai1", "topic", "planning", "message", "What first?");
            obItem.isAICall = true;
            obItem.strPassword = "key";
            obQueue.handleObject(obItem);
            obQueue.StartQueue();

            string strResult = NextResult().strResult;
            Assert.Contains("\"choices\"", strResult);
            Assert.Contains("planning", strResult);
        }
    }
}
