using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssistantLib.Data;
using AssistantLib.Logic;
using Backend;
using GalveLio.Data;
using GalveLio.Logic;
using PelreZo.Library;
using Xunit;

namespace PelreZo.Tests
{
    public class NotesLogicTests : IDisposable
    {
        private readonly BackendServer obServer = BackendServer.Start();
        private readonly string strDir = Path.Combine(Path.GetTempPath(), "PelreZoTests", Guid.NewGuid().ToString("N"));

        public NotesLogicTests()
        {
            Directory.CreateDirectory(strDir);
            obServer.dicAccounts["a1"] = new Account() { strId = "a1", dicFields = { { "name", "Ann" } } };
            obServer.dicSessions["s1"] = "a1";
        }

        public void Dispose()
        {
            obServer.Dispose();
        }

        /// <summary>The program's queue, signed in as a1, its results collected.</summary>
        private ClsQueueLogic Queue(BlockingCollection<ClsQResultArgs> obQueueResults)
        {
            ClsQueueLogic.setIntInternet(1);
            ClsQueueLogic obQueue = ClsQueueLogic.GetInstance(strDir, strDir + "/", obServer.strBaseURL, false);
            obQueue.updateBaseUrl(obServer.strBaseURL);
            obQueue.updateSessionId("s1");
            obQueue.evtOperationResult += (s, e) => obQueueResults.Add(e);
            return obQueue;
        }

        [Fact]
        public void SavedNoteGoesLiveAndIsListedThroughTheAssistant()
        {
            AssistantLogic obAssistant = new AssistantLogic(obServer.strBaseURL, "s1", 10000, 1, 3);
            BlockingCollection<ClsQResultArgs> obQueueResults = new BlockingCollection<ClsQResultArgs>();
            NotesLogic obNotes = new NotesLogic(Queue(obQueueResults), obAssistant);
            BlockingCollection<AssistantQResultArgs> obAssistantResults = new BlockingCollection<AssistantQResultArgs>();
            obAssistant.evtOperationResult += (s, e) => obAssistantResults.Add(e);

            NoteData obSaved = obNotes.SaveNotes(new List<string>() { "call the bank" }, "c7", "Bank").Single();
            Assert.Equal("queue", obSaved.strQueueStatus);
            ClsQResultArgs obQueueResult;
            Assert.True(obQueueResults.TryTake(out obQueueResult, 15000));
            Assert.Same(obSaved, obNotes.OnOperationResult(obQueueResult));
            Assert.Equal("live", obSaved.strQueueStatus);
            Assert.Equal(Convert.ToString(obServer.Records("note").Single()["id"]), obSaved.strId);

            obNotes.GetNotesUsingAssistant("c7");
            AssistantQResultArgs obResult;
            Assert.True(obAssistantResults.TryTake(out obResult, 15000));
            Assert.Equal("c7", obResult.obAssistantData.parameters["group"]);
            NoteData obListed = obNotes.HandleNotesResponse(obResult.strResult, obResult.obAssistantData).Single();
            Assert.Equal("call the bank", obListed.strText);
            Assert.Equal("Bank", obListed.strName);
            Assert.Equal("Active", obListed.strStatus);
            Assert.StartsWith("Ann ", obListed.strMeta);
        }

        /// <summary>An opened note edited (editnote), then selected and deleted (deletenote), as NotesListUC does.</summary>
        [Fact]
        public void NoteIsEditedAndDeletedThroughTheQueue()
        {
            BlockingCollection<ClsQResultArgs> obQueueResults = new BlockingCollection<ClsQResultArgs>();
            NotesLogic obNotes = new NotesLogic(Queue(obQueueResults), null);
            ClsQResultArgs obResult;
            NoteData obNote = obNotes.SaveNotes(new List<string>() { "buy paper" }, "none").Single();
            Assert.True(obQueueResults.TryTake(out obResult, 15000));
            obNotes.OnOperationResult(obResult);

            obNotes.EditNote(obNote, "buy paper and ink");
            Assert.Equal("queue", obNote.strQueueStatus);
            Assert.True(obQueueResults.TryTake(out obResult, 15000));
            Assert.Same(obNote, obNotes.OnOperationResult(obResult));
            Assert.Equal("live", obNote.strQueueStatus);
            Assert.Equal("buy paper and ink", Convert.ToString(obServer.FindRecord("note", obNote.strId)["text"]));

            obNotes.DeleteNotes(new List<NoteData>() { obNote });
            Assert.DoesNotContain(obNote, obNotes.lstNotes);
            Assert.True(obQueueResults.TryTake(out obResult, 15000));
            Assert.Null(obServer.FindRecord("note", obNote.strId));
        }

        [Fact]
        public void FirstPageReplacesLiveNotesAndKeepsQueuedOnes()
        {
            NotesLogic obNotes = new NotesLogic(null, null);
            obNotes.lstNotes.Add(new NoteData() { strId = "q1", strQueueStatus = "queue" });
            obNotes.lstNotes.Add(new NoteData() { strId = "old", strQueueStatus = "live" });
            // an edit of n1 still in the queue: the server's n1 does not come in beside it
            obNotes.lstNotes.Add(new NoteData() { strId = "n1", strQueueStatus = "queue" });
            AssistantData obPage = new AssistantData("notes", "notes", "notes", null, null, "");
            obPage.parameters.Add("page", "1");
            obNotes.HandleNotesResponse("{\"status\":\"1\",\"list\":[{\"id\":\"n1\",\"text\":\"a\"}]}", obPage);
            obPage.parameters["page"] = "2";
            obNotes.HandleNotesResponse("{\"status\":\"1\",\"list\":[{\"id\":\"n2\",\"text\":\"b\"}]}", obPage);

            Assert.Equal(new[] { "q1", "n1", "n2" }, obNotes.lstNotes.Select(n => n.strId).ToArray());
        }
    }
}
