using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Backend;
using DialogueLibrary.ConversationMembers;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueVisualPanel;
using TelleTra.Model;
using Xunit;

namespace DialogueLibrary.Tests
{
    /// <summary>
    /// The backend stand-in with two members of one community and the library's paths in a temp folder. Mono's Dispatcher.Invoke
    /// to another thread never returns, so the logic gets the test thread's dispatcher (Invoke then runs the work in place).
    /// </summary>
    public class MessagesFixture : IDisposable
    {
        public readonly BackendServer obServer = BackendServer.Start();
        public readonly string strDir = Path.Combine(Path.GetTempPath(), "DialogueLibraryTests", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        public Dispatcher obDispatcher { get { return Dispatcher.CurrentDispatcher; } }
        public const string strMe = "me", strOther = "other";

        public MessagesFixture()
        {
            foreach (string strId in new[] { strMe, strOther })
            {
                obServer.dicAccounts[strId] = new Account() { strId = strId, dicFields = { { "name", strId + " name" } } };
                obServer.dicSessions["s-" + strId] = strId;
            }
            obServer.Records("community").Add(new Dictionary<string, object>() { { "id", "c1" }, { "name", "Team" }, { "messagesettings", "person,group,everyone" } });
        }

        /// <summary>The library signed in as strMe (static state is shared: set it in each test).</summary>
        public void SignIn()
        {
            DialogueLibCommonStaticData.dicBaseURLs["newbase"] = obServer.strBaseURL + "/";
            DialogueLibCommonStaticData.internet = 1;
            DialogueLibCommonStaticData.obSessionStatus = new SessionStatus() { strSessionStatus = "s-" + strMe, strMemberId = strMe, strMemberAPIId = strMe, strUserName = "me name" };
            DialogueLibCommonStaticData.obSettingDetails = new SettingDetails() { intArchive = 1, strAutoDownload = "" };
            DialogueLibCommonStaticData.strPathUserFolder = strDir + "User" + Path.DirectorySeparatorChar;
            new DialogueLibCommonFunction().UserFolderCreation(strMe, true);
        }

        /// <summary>Posts a message as the program's send queue does (MessageSend.sendMessage); returns the reply.</summary>
        public MessageSendResponse Send(string strSession, string strText, string strPerson, string strVerify)
        {
            WebServiceAPI obAPI = new WebServiceAPI();
            string strReply = obAPI.GetPost(obServer.strBaseURL + "/", "newmessage", strSession, 20000, "name", "", "conversation", "none", "ref", "c1",
                "text", new DialogueLibCommonFunction().ReplaceSpecialCharToAscii(strText, DialogueLibCommonStaticData.strArrSpecialChar, DialogueLibCommonStaticData.strArrSpecialCharAscii),
                "url", "", "person", strPerson, "group", "none", "everyone", strPerson == "none" ? "yes" : "no", "author", "", "fe", "", "data", "",
                "action", "new", "message", "none", "la", "en", "ge", "", "set", "1", "verify", strVerify);
            return (MessageSendResponse)obAPI.GetServiceResponse(strReply, typeof(MessageSendResponse));
        }

        public void Dispose()
        {
            obServer.Dispose();
        }
    }

    public class MessageLogicTests : IClassFixture<MessagesFixture>
    {
        private readonly MessagesFixture obFixture;

        public MessageLogicTests(MessagesFixture obFixture)
        {
            this.obFixture = obFixture;
            obFixture.SignIn();
        }

        private MessageLogic NewLogic()
        {
            return new MessageLogic(obFixture.obDispatcher, "check", null, null, MessagesType.live, "reply,forward,delete", false, false, false, false);
        }

        [Fact]
        public void SendThenVerifyThenResendAnswersSent()
        {
            string strVerify = "v" + Guid.NewGuid().ToString("N");
            MessageSendResponse obSent = obFixture.Send("s-" + MessagesFixture.strMe, "Hello & 'you'", MessagesFixture.strOther, strVerify);
            Assert.Equal(1, obSent.status);
            Assert.Equal("person", obSent.list.Single().type);

            WebServiceAPI obAPI = new WebServiceAPI();
            MessageSendResponse obVerify = (MessageSendResponse)obAPI.GetServiceResponse(obAPI.GetPost(obFixture.obServer.strBaseURL + "/", "verify", "s-me", 20000,
                "type", "message", "action", "add", "ref", "none", "verify", strVerify), typeof(MessageSendResponse));
            Assert.Equal(1, obVerify.status);
            Assert.Equal(obSent.id, obVerify.id);

            MessageSendResponse obAgain = obFixture.Send("s-" + MessagesFixture.strMe, "Hello & 'you'", MessagesFixture.strOther, strVerify);
            Assert.Equal(0, obAgain.status);
            Assert.Equal("sent", obAgain.messages);
        }

        [Fact]
        public void RefreshTakesOnlyMessagesAfterTheLastCode()
        {
            MessageSendResponse obFirst = obFixture.Send("s-" + MessagesFixture.strOther, "first", "none", "v" + Guid.NewGuid().ToString("N"));
            MessageSendResponse obSecond = obFixture.Send("s-" + MessagesFixture.strOther, "second #2", MessagesFixture.strMe, "v" + Guid.NewGuid().ToString("N"));
            MessageLogic obLogic = NewLogic();
            obLogic.strLastMessageCode = obFirst.id;

            obLogic.UpdateMessage("all", obFixture.obDispatcher, -1);

            NewMessageDetails1 obMsg = obLogic.lstMsgDetails.Single();
            Assert.Equal(obSecond.id, obMsg.id);
            Assert.Equal("second #2", obMsg.tx);
            Assert.Equal("other name", obMsg.an);
            Assert.Equal("in", obMsg.io);
            Assert.Equal(obSecond.id, obLogic.strLastMessageCode);
            Assert.True(File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + "MessageConfig.bin"));
        }

        [Fact]
        public void NewMessagesArriveWhileMemberEventsAreAsked()
        {
            MessageSendResponse obFirst = obFixture.Send("s-" + MessagesFixture.strOther, "before", "none", "v" + Guid.NewGuid().ToString("N"));
            MessageSendResponse obSecond = obFixture.Send("s-" + MessagesFixture.strOther, "after an event", "none", "v" + Guid.NewGuid().ToString("N"));
            MessageLogic obLogic = NewLogic();
            obLogic.strLastMessageCode = obFirst.id;
            obLogic.obDispatcher = null; // the replies are handled on the assistant's thread (Mono's Invoke to another thread never returns)

            // as the poll queues them (UpdateMessageInThread, onCheckAPI)
            obLogic.CreateAssitantLibrary();
            obLogic.MessagesAPIAssistantLib();
            obLogic.MemberEventsAPIAssistantLib();

            for (int i = 0; i < 100 && !obLogic.lstMsgDetails.Any(k => k.id == obSecond.id); i++)
                Thread.Sleep(100);
            Assert.Contains(obLogic.lstMsgDetails, k => k.id == obSecond.id);
        }

        [Fact]
        public void AnsweredInvitationsLowerTheCountToHidden()
        {
            MessageLogic obLogic = NewLogic();
            List<int> lstShown = new List<int>();
            obLogic.evtInvitation += (s, e) => lstShown.Add((int)s);
            obLogic.intTotalInvitations = 2;

            obLogic.ChangeInvitationCountBy1(-1);
            Assert.Equal(1, DialogueLibCommonStaticData.intInvitationCount);
            obLogic.ChangeInvitationCountBy1(-1);
            obLogic.ChangeInvitationCountBy1(-1);
            Assert.Equal(new[] { 1, 0, 0 }, lstShown.ToArray());
        }

        [Fact]
        public void InOutFilterAndSearchShowOnlyMatchingMessages()
        {
            MessageLogic obLogic = NewLogic();
            NewMessageDetails1[] arrMsg = {
                new NewMessageDetails1() { id = "1", io = "in", ty = "Everyone", tx = "Lunch at noon?", an = "Ann", co = "c1" },
                new NewMessageDetails1() { id = "2", io = "out", ty = "Everyone", tx = "Lunch is late", co = "c1" },
                new NewMessageDetails1() { id = "3", io = "in", ty = "Everyone", tx = "Build is green", an = "Bob", co = "c1" } };

            obLogic.strMsgType = "in";
            Assert.Equal(new[] { "1", "", "3" }, arrMsg.Select(m => obLogic.VerifyingMessage(m, "0", false, obFixture.obDispatcher)).ToArray());
            obLogic.strMsgType = "out";
            Assert.Equal(new[] { "", "2", "" }, arrMsg.Select(m => obLogic.VerifyingMessage(m, "0", false, obFixture.obDispatcher)).ToArray());
            obLogic.strMsgType = "all";
            obLogic.strMsgSearchText = "lunch, noon";
            Assert.Equal(new[] { "1", "", "" }, arrMsg.Select(m => obLogic.VerifyingMessage(m, "0", false, obFixture.obDispatcher)).ToArray());
        }

        [Fact]
        public void DeleteTakesTheOwnMessageOffTheServerAndTheList()
        {
            MessageSendResponse obMine = obFixture.Send("s-" + MessagesFixture.strMe, "to delete", MessagesFixture.strOther, "v" + Guid.NewGuid().ToString("N"));
            MessageSendResponse obTheirs = obFixture.Send("s-" + MessagesFixture.strOther, "not mine", MessagesFixture.strMe, "v" + Guid.NewGuid().ToString("N"));
            MessageLogic obLogic = NewLogic();
            NewMessageDetails1 obMsg = new NewMessageDetails1() { id = obMine.id, io = "out", co = "c1", intMsgStatus = 2 };
            obLogic.lstMsgDetails.Add(obMsg);

            Assert.True(obLogic.DeleteMessage(obMine.id, "c1", obMsg));
            Assert.Empty(obLogic.lstMsgDetails);
            Assert.Null(obFixture.obServer.FindRecord("message", obMine.id));
            Assert.False(obLogic.DeleteMessage(obTheirs.id, "c1", new NewMessageDetails1() { id = obTheirs.id, io = "in", intMsgStatus = 2 }));
            Assert.NotNull(obFixture.obServer.FindRecord("message", obTheirs.id));
        }

        [Fact]
        public void MessageFileReloadsAndOldDaysGoToTheArchive()
        {
            MessageLogic obLogic = NewLogic();
            obLogic.AddHeaderObjectToTop(obLogic.lstMsgDetails);
            string strToday = DateTime.Now.ToString("dd-MMM-yy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            string strOld = DateTime.Now.AddDays(-3).ToString("dd-MMM-yy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            obLogic.lstMsgDetails.Add(new NewMessageDetails1() { id = "3", dt = strToday, tx = "today", intMsgStatus = 2 });
            obLogic.lstMsgDetails.Add(new NewMessageDetails1() { id = "2", dt = strOld, tx = "old", intMsgStatus = 2 });
            obLogic.lstMsgDetails.Add(new NewMessageDetails1() { id = "1", dt = strOld, tx = "draft", intMsgStatus = 0 });
            obLogic.WriteMessageFile();

            obLogic.ArchiveMessage(true);

            string strDay = DateTime.Now.AddDays(-3).ToString("yyyyMMdd");
            Assert.Contains(strDay, File.ReadAllText(DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt").Split('|'));
            List<NewMessageDetails1> lstArchived = obLogic.GetListNewMessageDetails1(new TelleTra.Logic.BinaryFormating(), DialogueLibCommonStaticData.strPathUserArchiveFolder + strDay + ".bin");
            Assert.Equal(new[] { "old" }, lstArchived.Select(k => k.tx).ToArray());
            List<NewMessageDetails1> lstDrafts = obLogic.GetListNewMessageDetails1(new TelleTra.Logic.BinaryFormating(), DialogueLibCommonStaticData.strPathMemberIdFolder + "QueueDraft.bin");
            Assert.Equal(new[] { "draft" }, lstDrafts.Select(k => k.tx).ToArray());
        }

        [Fact]
        public void ConversationFilterKeepsOnlyThePartnersMessages()
        {
            MessageLogic obLogic = NewLogic();
            NewMessageDetails1 obFromAnn = new NewMessageDetails1() { id = "1", io = "in", ty = "Personal", au = "ann", an = "Ann", co = "c1", intMsgStatus = 2 };
            NewMessageDetails1 obToAnn = new NewMessageDetails1() { id = "2", io = "out", ty = "Personal", ps = "ann", pn = "Ann", co = "c1", intMsgStatus = 2 };
            NewMessageDetails1 obFromBob = new NewMessageDetails1() { id = "3", io = "in", ty = "Personal", au = "bob", an = "Bob", co = "c1", intMsgStatus = 2 };
            NewMessageDetails1 obGroup = new NewMessageDetails1() { id = "4", io = "in", ty = "Group", au = "bob", gr = "ann", gn = "A group", co = "c1", intMsgStatus = 2 };
            obLogic.strFilterConId = "ann";
            obLogic.strFilterConType = "Personal";

            string[] arrShown = new[] { obFromAnn, obToAnn, obFromBob, obGroup }.Select(m => obLogic.VerifyingMessage(m, "c1", true, obFixture.obDispatcher)).ToArray();

            Assert.Equal(new[] { "1", "2", "", "" }, arrShown);
            Assert.Equal(2, obLogic.intMainMessageCount);
            Assert.Equal(new[] { "ann" }, obLogic.strLstFilterUsrName.Select(k => k.strId).Distinct().ToArray());
        }

        [Fact]
        public void ConversationMemberIsAddedFromTheCommunityMembers()
        {
            obFixture.obServer.Records("conversation").Add(new Dictionary<string, object>() { { "id", "cv1" }, { "community", "c1" }, { "name", "Plan" }, { "datastatus", "live" } });
            ConversationMembersLogic obLogic = new ConversationMembersLogic(null, new DialogueVisualPanelData() { strId = "cv1", strCommunityId = "c1", strName = "Plan" },
                null, new List<DialogueVisualPanelData>(), new List<DialogueVisualPanelData>());

            obLogic.GetMembersInMainThread("c1");
            DialogueVisualPanelData obPick = obLogic.lstMembersVD.Single();
            Assert.Equal("other name", obPick.strName);

            Assert.Equal(1, obLogic.NewConversationMemberFromServer(obPick.strId, obFixture.obDispatcher));
            Dictionary<string, object> dicMember = obFixture.obServer.Records("conversationmember").Single(m => Convert.ToString(m["conversation"]) == "cv1");
            Assert.Equal(MessagesFixture.strOther, dicMember["person"]);
            Assert.Equal("live", dicMember["datastatus"]);
        }
    }
}
