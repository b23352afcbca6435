using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Backend;
using GalveLio.Data;
using GalveLio.Logic;
using SolreVex.ObneRix.Data;
using SolreVex.ObneRix.Library.Logic;
using TelleTra;
using Xunit;

namespace SolreVex.Tests
{
    /// <summary>One stand-in, dispatcher thread and ObneRix files logic (a singleton) for the tests.</summary>
    public class FilesFixture : IDisposable
    {
        public readonly BackendServer obServer = BackendServer.Start();
        public readonly string strDir = Path.Combine(Path.GetTempPath(), "SolreVexTests", Guid.NewGuid().ToString("N"));
        public readonly ClsFilesLogic obLogic;
        private Dispatcher obDispatcher;

        public FilesFixture()
        {
            Directory.CreateDirectory(strDir + "/upload/");
            CytazaStaticData.strBaseAPIURL = obServer.strBaseURL;
            CytazaStaticData.strPathMemberIdFolder = strDir;
            ClsQueueLogic.setIntInternet(1);
            ManualResetEvent obReady = new ManualResetEvent(false);
            new Thread(() => { obDispatcher = Dispatcher.CurrentDispatcher; obReady.Set(); Dispatcher.Run(); }) { IsBackground = true }.Start();
            obReady.WaitOne();
            obLogic = ClsFilesLogic.GetInstance(obDispatcher, strDir + "/upload/", strDir + "/view/");
        }

        public void Dispose()
        {
            obDispatcher.InvokeShutdown();
            obServer.Dispose();
        }
    }

    public class FilesLogicTests : IClassFixture<FilesFixture>
    {
        private readonly FilesFixture obFixture;
        private ClsFilesLogic obLogic { get { return obFixture.obLogic; } }

        public FilesLogicTests(FilesFixture obFixture)
        {
            this.obFixture = obFixture;
        }

        /// <summary>Drops a local file or folder as FileSelector does: list + queue, then the queue runs.</summary>
        private void Upload(string strPath)
        {
            obLogic.GetFilesAndAddToQueue1(true, strPath);
            foreach (ClsHeaderQueue obItem in obLogic.lstFolderQueue.Concat(obLogic.lstFileQueue))
                obLogic.objClsQueueLogic.handleObject(obItem);
            obLogic.lstFolderQueue.Clear();
            obLogic.lstFileQueue.Clear();
            obLogic.objClsQueueLogic.StartQueue();
        }

        private static void WaitFor(Func<bool> fnDone)
        {
            for (int i = 0; i < 300 && !fnDone(); i++)
                Thread.Sleep(50);
            Assert.True(fnDone(), "timed out");
        }

        private List<ClsFileData> List(string strDirId)
        {
            AutoResetEvent obGot = new AutoResetEvent(false);
            EventHandler fnGot = (s, e) => obGot.Set();
            obLogic.evtGotFilesData += fnGot;
            obLogic.GetFiles(strDirId, strDirId);
            Assert.True(obGot.WaitOne(15000), "no list");
            obLogic.evtGotFilesData -= fnGot;
            return obLogic.lstClsFileData.ToList();
        }

        private ClsFileData UploadedFile(string strName, string strText)
        {
            string strPath = Path.Combine(obFixture.strDir, strName);
            File.WriteAllText(strPath, strText);
            Upload(strPath);
            WaitFor(() => obFixture.obServer.Records("file").Any(f => Convert.ToString(f["name"]) == strName));
            return List("root").Single(f => f.name == strName);
        }

        [Fact]
        public void DroppedFolderIsUploadedWithItsFile()
        {
            string strFolder = Path.Combine(obFixture.strDir, "src", "Reports");
            Directory.CreateDirectory(strFolder);
            File.WriteAllText(Path.Combine(strFolder, "q1.txt"), "quarter one");
            Upload(strFolder);
            WaitFor(() => obFixture.obServer.Records("file").Any(f => Convert.ToString(f["name"]) == "q1.txt"));

            ClsFileData obFolder = List("root").Single(f => f.name == "Reports");
            Assert.Equal("Folder", obFolder.icontype);
            ClsFileData obFile = List(obFolder.id).Single();
            Assert.Equal("q1.txt", obFile.filename);
            Assert.Equal("Text", obFile.filetype);
            Assert.Equal("live", obFile.queuestatus);
        }

        [Fact]
        public void DownloadWritesTheUploadedBytes()
        {
            ClsFileData obFile = UploadedFile("notes.txt", "downloaded text");
            AutoResetEvent obDone = new AutoResetEvent(false);
            EventHandler fnDone = (s, e) => obDone.Set();
            obLogic.evtDownloadedFile += fnDone;
            obLogic.DownloadDoc(obFile, false, Path.Combine(obFixture.strDir, "down"));
            Assert.True(obDone.WaitOne(15000), "no download");
            obLogic.evtDownloadedFile -= fnDone;
            Assert.Equal("downloaded text", File.ReadAllText(obFile.downloadpath));
        }

        [Fact]
        public void DeleteReportsAFailedServerDelete()
        {
            ClsFileData obFile = UploadedFile("old.txt", "x");
            List<EventArgs> lstArgs = new List<EventArgs>();
            AutoResetEvent obDone = new AutoResetEvent(false);
            EventHandler fnDone = (s, e) => { lstArgs.Add(e); obDone.Set(); };
            obLogic.evtDeleteFileData += fnDone;
            obLogic.DeleteFileFolder(obFile);
            Assert.True(obDone.WaitOne(15000));
            obLogic.DeleteFileFolder(obFile);
            Assert.True(obDone.WaitOne(15000));
            obLogic.evtDeleteFileData -= fnDone;

            Assert.NotNull(lstArgs[0]);
            Assert.Null(lstArgs[1]);
            Assert.DoesNotContain(obFixture.obServer.Records("file"), f => Convert.ToString(f["id"]) == obFile.id);
        }

        [Fact]
        public void CutAndPasteMovesTheFileIntoTheFolder()
        {
            ClsFileData obFile = UploadedFile("move.txt", "x");
            AutoResetEvent obAdded = new AutoResetEvent(false);
            EventHandler<ClsQResultArgs> fnAdded = (s, e) => { if (e.objClsHeaderQueue.strApiName == "newdirectory") obAdded.Set(); };
            obLogic.objClsQueueLogic.evtOperationResult += fnAdded;
            obLogic.AddNewDirectoryUI();
            WaitFor(() => obLogic.lstClsFileData.Any(f => f.isNew));
            obLogic.AddNewDirectoryToQueue(obLogic.lstClsFileData.First(f => f.isNew), "Archive");
            Assert.True(obAdded.WaitOne(15000));
            obLogic.objClsQueueLogic.evtOperationResult -= fnAdded;
            ClsFileData obFolder = List("root").Single(f => f.name == "Archive");

            AutoResetEvent obMoved = new AutoResetEvent(false);
            EventArgs obArgs = null;
            EventHandler fnMoved = (s, e) => { obArgs = e; obMoved.Set(); };
            obLogic.evtMoveFileFolderData += fnMoved;
            obLogic.MoveFileFolder(obFile, obFolder.id);
            Assert.True(obMoved.WaitOne(15000));
            obLogic.evtMoveFileFolderData -= fnMoved;

            Assert.NotNull(obArgs);
            Assert.Contains(List(obFolder.id), f => f.id == obFile.id);
        }
    }
}
