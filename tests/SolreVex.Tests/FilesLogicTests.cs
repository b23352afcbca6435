using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Backend;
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

        private static void WaitFor(Func<bool> fnDone)
        {
            for (int i = 0; i < 300 && !fnDone(); i++)
                Thread.Sleep(50);
            Assert.True(fnDone(), "timed out");
        }

        /// <summary>The folder's list. Mono's Dispatcher.Invoke never returns: the list thread stays blocked after the list is shown.</summary>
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

        /// <summary>A new folder as the "New Folder" item is queued (the item is not put in the shown list: that needs Dispatcher.Invoke).</summary>
        private string NewFolder(string strName, string strParent)
        {
            obLogic.AddNewDirectoryToQueue(new ClsFileData() { name = "New Folder", icontype = "Folder", dir = strParent, isEdit = true, isNew = true }, strName);
            WaitFor(() => obFixture.obServer.Records("directory").Any(d => Convert.ToString(d["name"]) == strName));
            return Convert.ToString(obFixture.obServer.Records("directory").Single(d => Convert.ToString(d["name"]) == strName)["id"]);
        }

        /// <summary>A file the stand-in keeps (its upload path is GalveLio's, tested there).</summary>
        private ClsFileData StoredFile(string strName, string strText, string strDir = "root")
        {
            string strId = obFixture.obServer.NewId(), strStored = Path.Combine(obFixture.obServer.strFilesFolder, strId + "_" + strName);
            File.WriteAllText(strStored, strText);
            obFixture.obServer.Records("file").Add(new Dictionary<string, object>() { { "id", strId }, { "name", strName }, { "filename", strName }, { "filesize", strText.Length.ToString() }, { "filetype", "Text" }, { "stored", strStored }, { "ref", strDir }, { "datastatus", "Active" } });
            return List(strDir).Single(f => f.id == strId);
        }

        [Fact]
        public void QueuedFolderIsListedWithItsFiles()
        {
            string strFolder = NewFolder("Reports", "root");
            StoredFile("q1.txt", "quarter one", strFolder);

            ClsFileData obFolder = List("root").Single(f => f.name == "Reports");
            Assert.Equal("Folder", obFolder.icontype);
            Assert.Equal("Active", obFolder.directorystatus);
            ClsFileData obFile = List(strFolder).Single();
            Assert.Equal("q1.txt", obFile.filename);
            Assert.Equal("File", obFile.icontype);
            Assert.Equal("live", obFile.queuestatus);
        }

        /// <summary>"Rename" sets isEdit, the name box hands the new name on (a copy of the row: its queue result would need Dispatcher.Invoke).</summary>
        [Fact]
        public void RenamedFolderIsListedUnderItsNewName()
        {
            string strFolder = NewFolder("Drafts", "root");
            obLogic.AddNewDirectoryToQueue(new ClsFileData() { id = strFolder, name = "Drafts", icontype = "Folder", dir = "root", isEdit = true, isNew = false }, "Final");
            WaitFor(() => Convert.ToString(obFixture.obServer.FindRecord("directory", strFolder)["name"]) == "Final");

            Assert.Equal("Final", List("root").Single(f => f.id == strFolder).name);
        }

        [Fact]
        public void DownloadWritesTheFileBytes()
        {
            ClsFileData obFile = StoredFile("notes.txt", "downloaded text");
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
            ClsFileData obFile = StoredFile("old.txt", "x");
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
        public void PastedFileMovesIntoTheFolderButAFolderNotIntoItself()
        {
            ClsFileData obFile = StoredFile("move.txt", "x");
            string strFolder = NewFolder("Archive", "root");
            ClsFileData obFolder = List("root").Single(f => f.id == strFolder);
            List<EventArgs> lstArgs = new List<EventArgs>();
            AutoResetEvent obMoved = new AutoResetEvent(false);
            EventHandler fnMoved = (s, e) => { lstArgs.Add(e); obMoved.Set(); };
            obLogic.evtMoveFileFolderData += fnMoved;
            obLogic.MoveFileFolder(obFile, strFolder);
            Assert.True(obMoved.WaitOne(15000));
            obLogic.MoveFileFolder(obFolder, strFolder);
            Assert.True(obMoved.WaitOne(15000));
            obLogic.evtMoveFileFolderData -= fnMoved;

            Assert.NotNull(lstArgs[0]);
            Assert.Null(lstArgs[1]);
            Assert.Contains(List(strFolder), f => f.id == obFile.id);
        }
    }
}
