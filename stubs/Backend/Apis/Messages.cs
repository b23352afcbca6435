// Stand-in APIs of the message screen (003 DialogueLibrary): check, messages, newmessage (form post or file upload),
// deletemessage, memberevents, communities, archivecommunities, messagepeoplegroups, conversations, conversation,
// newconversation, complete/deleteconversation, conevrsationmembertypes, the conversation member APIs, sharearchive and messagefile.
// Messages, conversations and conversation members are records ("message", "conversation", "conversationmember");
// communities ("community") and groups ("group") are the generic records others create, with an optional "members"
// field (comma separated account ids; empty = open to every account). "verify" is in Apis/Queue.cs (dicVerify).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Backend
{
    public partial class BackendServer
    {
        /// <summary>Member events (member / group removed or added, availability, message deleted), in order.</summary>
        public readonly List<Dictionary<string, object>> lstMemberEvents = new List<Dictionary<string, object>>();

        void RegisterMessages()
        {
            Api("check", r =>
            {
                List<Dictionary<string, object>> lstMine = VisibleMessages(r.obAccount.strId);
                return Ok("check", "5000", "timeout", "20000", "onlinestatus", r.obAccount.dicFields.ContainsKey("availability") ? r.obAccount.dicFields["availability"] : "",
                    "messagesall", lstMine.Count.ToString(), "messagesreceived", lstMine.Count(m => Field(m, "au") != r.obAccount.strId).ToString(),
                    "memberevents", lstMemberEvents.Count.ToString(), "messages", "");
            });

            // all messages of the account, or those after "message" (an id), or those of one day ("date" yyyy-MM-dd); newest first
            Api("messages", r =>
            {
                long lgAfter = 0;
                bool blAfter = long.TryParse(r.Get("message"), out lgAfter);
                string strDate = r.Get("date", "none");
                List<Dictionary<string, object>> lstList = VisibleMessages(r.obAccount.strId)
                    .Where(m => !blAfter || long.Parse(Field(m, "id")) > lgAfter)
                    .Where(m => strDate == "none" || strDate.Length == 0 || Field(m, "date") == strDate)
                    .OrderByDescending(m => long.Parse(Field(m, "id")))
                    .Select(m => MessageFor(m, r.obAccount.strId)).ToList();
                return Ok("messages", "", "list", lstList);
            });

            Api("newmessage", r => NewMessage(r));
            Api("deletemessage", r =>
            {
                Dictionary<string, object> dicMessage = FindRecord("message", r.Get("ref"));
                if (dicMessage == null || Field(dicMessage, "au") != r.obAccount.strId)
                    return Fail("norecord");
                lock (objLock)
                {
                    Records("message").Remove(dicMessage);
                    lstMemberEvents.Add(new Dictionary<string, object>() { { "id", (lstMemberEvents.Count + 1).ToString() }, { "type", "deletemessage" }, { "ref", Field(dicMessage, "id") }, { "community", Field(dicMessage, "co") } });
                }
                return Ok();
            });

            // events after "event" (an event id, or "none")
            Api("memberevents", r =>
            {
                int intAfter;
                int.TryParse(r.Get("event"), out intAfter);
                lock (objLock)
                    return Ok("list", lstMemberEvents.Skip(intAfter).ToList());
            });

            Api("communities", r =>
            {
                List<Dictionary<string, object>> lstList = MyCommunities(r.obAccount.strId).Select(c => CommunityRow(c)).ToList();
                return Ok("messages", "", "list", lstList, "invitations", InvitationsOf(r.obAccount));
            });

            // communities that have messages of the account on "date"
            Api("archivecommunities", r =>
            {
                HashSet<string> setIds = new HashSet<string>(VisibleMessages(r.obAccount.strId).Where(m => Field(m, "date") == r.Get("date")).Select(m => Field(m, "co")));
                return Ok("messages", "", "list", MyCommunities(r.obAccount.strId).Where(c => setIds.Contains(Field(c, "id"))).Select(c => CommunityRow(c)).ToList());
            });

            // people and groups of a community
            Api("messagepeoplegroups", r =>
            {
                Dictionary<string, object> dicCommunity = FindRecord("community", r.Get("ref"));
                if (dicCommunity == null)
                    return Fail("norecord");
                List<Dictionary<string, object>> lstMembers = CommunityMembers(dicCommunity).Where(a => a.strId != r.obAccount.strId).Select(a => new Dictionary<string, object>()
                {
                    { "id", a.strId }, { "name", a.dicFields.ContainsKey("name") ? a.dicFields["name"] : a.strId },
                    { "status", a.dicFields.ContainsKey("availability") ? a.dicFields["availability"] : "" },
                    { "thumbnail", "" }, { "imagedatetime", a.dicFields.ContainsKey("imagedatetime") ? a.dicFields["imagedatetime"] : "" }
                }).ToList();
                List<Dictionary<string, object>> lstGroups;
                lock (objLock)
                    lstGroups = Records("group").Where(g => Field(g, "community") == r.Get("ref") || Field(g, "ref") == r.Get("ref"))
                        .Select(g => new Dictionary<string, object>() { { "id", g["id"] }, { "name", Field(g, "name") } }).ToList();
                return Ok("messages", "", "members", lstMembers, "groups", lstGroups);
            });

            Api("conversations", r =>
            {
                HashSet<string> setComs = new HashSet<string>(MyCommunities(r.obAccount.strId).Select(c => Field(c, "id")));
                List<Dictionary<string, object>> lstList;
                lock (objLock)
                    lstList = Records("conversation").Where(c => setComs.Contains(Field(c, "community")) && (r.Get("ref", "none") == "none" || Field(c, "community") == r.Get("ref"))
                        && Field(c, "datastatus") != "completed").ToList();
                return Ok("messages", "", "list", lstList);
            });

            Api("newconversation", r =>
            {
                Dictionary<string, object> dicConversation = NewConversation(r.Get("ref"), r.Get("name"), r.Get("description"), r.obAccount);
                lock (objLock)
                {
                    dicConversation["date"] = r.Get("date");
                    dicConversation["duration"] = r.Get("duration");
                }
                return Ok("id", dicConversation["id"], "community", dicConversation["community"], "type", dicConversation["type"], "datastatus", dicConversation["datastatus"]);
            });

            // a conversation: its data, members and messages
            Api("conversation", r =>
            {
                Dictionary<string, object> dicConversation = FindRecord("conversation", r.Get("item"));
                if (dicConversation == null)
                    return Fail("norecord");
                List<Dictionary<string, object>> lstMembers, lstMessages;
                lock (objLock)
                    lstMembers = Records("conversationmember").Where(m => Field(m, "conversation") == r.Get("item") && Field(m, "datastatus") != "deleted").ToList();
                lstMessages = VisibleMessages(r.obAccount.strId).Where(m => Field(m, "cv") == r.Get("item")).OrderByDescending(m => long.Parse(Field(m, "id")))
                    .Select(m => MessageFor(m, r.obAccount.strId)).ToList();
                return Ok("messages", "", "name", Field(dicConversation, "name"), "community", Field(dicConversation, "community"), "description", Field(dicConversation, "description"),
                    "author", Field(dicConversation, "author"), "created", Field(dicConversation, "created"), "updated", Field(dicConversation, "updated"),
                    "datastatus", Field(dicConversation, "datastatus"), "members", lstMembers, "list", lstMessages);
            });

            Api("completeconversation", r => SetStatus("conversation", r.Get("item", r.Get("ref")), "completed"));
            Api("deleteconversation", r =>
            {
                Dictionary<string, object> dicConversation = FindRecord("conversation", r.Get("item"));
                if (dicConversation == null)
                    return Fail("norecord");
                lock (objLock)
                    Records("conversation").Remove(dicConversation);
                return Ok("datastatus", "deleted");
            });

            Api("conevrsationmembertypes", r => Ok("messages", "", "volume", "3", "list", new[] { "member", "moderator", "guest" }
                .Select(t => new Dictionary<string, object>() { { "id", t }, { "name", t } }).ToList()));

            // a person joins a conversation (person = account id; the verify id of the write queue is kept)
            Api("newconversationmember", r =>
            {
                Account obPerson;
                lock (objLock)
                    obPerson = dicAccounts.Values.FirstOrDefault(a => a.strId == r.Get("person"));
                // the direct add names the conversation in "conversation" (ref = community); the queued add in "ref"
                string strConversation = r.Get("conversation", r.Get("ref"));
                if (obPerson == null || FindRecord("conversation", strConversation) == null)
                    return Fail("norecord");
                Dictionary<string, object> dicMember = AddRecord("conversationmember", r);
                lock (objLock)
                {
                    dicMember["conversation"] = strConversation;
                    dicMember["name"] = obPerson.dicFields.ContainsKey("name") ? obPerson.dicFields["name"] : obPerson.strId;
                    dicMember["datastatus"] = "live";
                    dicMember["queuestatus"] = "live";
                    dicMember["type"] = r.Get("type", "member");
                }
                return Ok("id", dicMember["id"], "datastatus", "live");
            });
            Api("editconversationmember", r =>
            {
                Dictionary<string, object> dicMember = FindRecord("conversationmember", r.Get("person"));
                if (dicMember == null)
                    return Fail("norecord");
                lock (objLock)
                {
                    dicMember["type"] = r.Get("type");
                    if (r.Get("verify").Length > 0)
                        dicVerify[r.Get("verify")] = Field(dicMember, "id");
                }
                return Ok("id", dicMember["id"], "datastatus", Field(dicMember, "datastatus"));
            });
            Api("deleteconversationmember", r => SetStatus("conversationmember", r.Get("person"), "deleted"));
            Api("completeconversationmember", r => SetStatus("conversationmember", r.Get("person"), "completed"));
            Api("approveconversationmember", r => SetStatus("conversationmember", r.Get("person"), "live"));
            Api("draftconversationmember", r => SetStatus("conversationmember", r.Get("person"), "draft"));
            Api("conversationcontact", r => FindRecord("conversationmember", r.Get("person")) == null ? Fail("norecord") : Ok("datastatus", "contact"));

            // archived messages a member shares (ShareArchiveMessage): kept as a record of kind "sharearchive"
            Api("sharearchive", r =>
            {
                Dictionary<string, object> dicShare = AddRecord("sharearchive", r);
                lock (objLock)
                    dicShare["messages"] = r.Get("messages");
                return Ok("id", dicShare["id"]);
            });

            // the file of a message: messagefile/<session>/?ref=<message id>
            Api("messagefile", r =>
            {
                Dictionary<string, object> dicMessage = FindRecord("message", r.Get("ref"));
                if (dicMessage == null || Field(dicMessage, "path").Length == 0 || !File.Exists(Field(dicMessage, "path")))
                    return Fail("norecord");
                return new FileReply() { strPath = Field(dicMessage, "path") };
            });
        }

        #region Message helpers

        /// <summary>The file type the message screen sorts attachments by.</summary>
        private static string MessageFileType(string strFileName)
        {
            string strExt = Path.GetExtension(strFileName).TrimStart('.').ToLowerInvariant();
            if (strExt == "gif") return "Animage";
            if (new[] { "jpg", "jpeg", "png", "bmp" }.Contains(strExt)) return "Image";
            if (new[] { "mp4", "avi", "wmv", "mov" }.Contains(strExt)) return "Video";
            if (new[] { "mp3", "wav", "wma", "ogg", "m4a" }.Contains(strExt)) return "Audio";
            if (new[] { "txt", "rtf", "csv" }.Contains(strExt)) return "Text";
            if (new[] { "doc", "docx", "xls", "xlsx", "ppt", "pptx", "pdf" }.Contains(strExt)) return "Documents";
            return "Others";
        }

        private IEnumerable<Account> CommunityMembers(Dictionary<string, object> dicCommunity)
        {
            string[] arrMembers = Field(dicCommunity, "members").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            lock (objLock)
                return dicAccounts.Values.Where(a => arrMembers.Length == 0 || arrMembers.Contains(a.strId) || Field(dicCommunity, "owner") == a.strId).ToList();
        }

        private List<Dictionary<string, object>> MyCommunities(string strAccountId)
        {
            lock (objLock)
                return Records("community").Where(c => Field(c, "status") != "deleted" && CommunityMembers(c).Any(a => a.strId == strAccountId)).ToList();
        }

        private static Dictionary<string, object> CommunityRow(Dictionary<string, object> c)
        {
            return new Dictionary<string, object>()
            {
                { "id", c["id"] }, { "name", Field(c, "name") }, { "description", Field(c, "description") }, { "categoryname", Field(c, "categoryname").Length > 0 ? Field(c, "categoryname") : "community" },
                { "category", Field(c, "category") }, { "created", Field(c, "created") }, { "logo", Field(c, "logo") }, { "members", Field(c, "members") },
                { "type", Field(c, "type").Length > 0 ? Field(c, "type") : "people" }, { "membertype", Field(c, "membertype") },
                { "messagesettings", Field(c, "messagesettings").Length > 0 ? Field(c, "messagesettings") : "person,group,everyone,url,file,photo,video,audio" },
                { "listsettings", Field(c, "listsettings") }
            };
        }

        /// <summary>Messages the account sent or may read: to it, to a group / everyone / a conversation of its communities.</summary>
        private List<Dictionary<string, object>> VisibleMessages(string strAccountId)
        {
            HashSet<string> setComs = new HashSet<string>(MyCommunities(strAccountId).Select(c => Field(c, "id")));
            lock (objLock)
                return Records("message").Where(m => Field(m, "au") == strAccountId
                    || (Field(m, "ty") == "Personal" && Field(m, "ps") == strAccountId)
                    || (Field(m, "ty") != "Personal" && setComs.Contains(Field(m, "co")) && (Field(m, "ty") != "Group" || GroupHas(Field(m, "gr"), strAccountId)))).ToList();
        }

        private bool GroupHas(string strGroupId, string strAccountId)
        {
            Dictionary<string, object> dicGroup = FindRecord("group", strGroupId);
            string strMembers = dicGroup == null ? "" : Field(dicGroup, "members");
            return strMembers.Length == 0 || strMembers.Split(',').Contains(strAccountId);
        }

        /// <summary>A message as the reader sees it: io is "out" for its author.</summary>
        private static Dictionary<string, object> MessageFor(Dictionary<string, object> m, string strAccountId)
        {
            Dictionary<string, object> dicCopy = m.Where(p => p.Key != "path" && p.Key != "owner" && p.Key != "verify").ToDictionary(p => p.Key, p => p.Value);
            dicCopy["io"] = Field(m, "au") == strAccountId ? "out" : "in";
            return dicCopy;
        }

        private Dictionary<string, object> NewConversation(string strCommunity, string strName, string strDescription, Account obAuthor)
        {
            Dictionary<string, object> dicConversation = new Dictionary<string, object>()
            {
                { "id", NewId() }, { "community", strCommunity }, { "name", strName }, { "description", strDescription ?? "" },
                { "author", obAuthor.dicFields.ContainsKey("name") ? obAuthor.dicFields["name"] : obAuthor.strId }, { "owner", obAuthor.strId },
                { "created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, { "updated", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                { "datastatus", "live" }, { "type", "conversation" }
            };
            lock (objLock)
                Records("conversation").Add(dicConversation);
            return dicConversation;
        }

        private Dictionary<string, object> SetStatus(string strKind, string strId, string strStatus)
        {
            Dictionary<string, object> dicRecord = FindRecord(strKind, strId);
            if (dicRecord == null)
                return Fail("norecord");
            lock (objLock)
            {
                dicRecord["datastatus"] = strStatus;
                dicRecord["updated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return Ok("datastatus", strStatus);
        }

        /// <summary>
        /// newmessage: one message per receiver (each person, each group, everyone, a conversation, or the author of the
        /// message answered); a repeated verify id answers "sent". A file comes as a multipart part (fields in the query).
        /// </summary>
        private object NewMessage(Request r)
        {
            string strVerify = r.Get("verify");
            lock (objLock)
                if (strVerify.Length > 0 && dicVerify.ContainsKey(strVerify))
                    return Fail("sent");
            Dictionary<string, object> dicCommunity = FindRecord("community", r.Get("ref"));
            string strAuthorName = r.obAccount.dicFields.ContainsKey("name") ? r.obAccount.dicFields["name"] : r.obAccount.strId;
            string strConversation = r.Get("conversation", "none"), strConversationName = r.Get("name");
            if (strConversation == "new" && strConversationName.Length > 0)
                strConversation = Convert.ToString(NewConversation(r.Get("ref"), strConversationName, "", r.obAccount)["id"]);
            Dictionary<string, object> dicConversation = strConversation == "none" ? null : FindRecord("conversation", strConversation);

            List<string[]> lstTo = new List<string[]>();   // type, person / group id
            if (r.Get("action") == "reply")
            {
                Dictionary<string, object> dicAnswered = FindRecord("message", r.Get("message"));
                if (dicAnswered == null)
                    return Fail("norecord");
                if (Field(dicAnswered, "ty") == "Group") lstTo.Add(new[] { "group", Field(dicAnswered, "gr") });
                else lstTo.Add(new[] { "person", Field(dicAnswered, "au") });
            }
            else if (dicConversation != null)
                lstTo.Add(new[] { "conversation", "" });
            else
            {
                foreach (string strPerson in r.Get("person", "none").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Where(p => p != "none" && p != "0"))
                    lstTo.Add(new[] { "person", strPerson });
                foreach (string strGroup in r.Get("group", "none").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Where(g => g != "none" && g != "0"))
                    lstTo.Add(new[] { "group", strGroup });
                if (lstTo.Count == 0 && r.Get("everyone") == "yes")
                    lstTo.Add(new[] { "everyone", "" });
            }
            if (lstTo.Count == 0)
                return Fail("norecipient");

            string strPath = "", strFileName = "", strFileSize = "0";
            if (r.lstFiles.Count > 0)
            {
                strFileName = r.Get("file", r.lstFiles[0].strFileName);
                strPath = Path.Combine(strFilesFolder, NewId() + "_" + Path.GetFileName(r.lstFiles[0].strFileName));
                File.WriteAllBytes(strPath, r.lstFiles[0].arrData);
                strFileSize = r.lstFiles[0].arrData.Length.ToString();
            }
            DateTime dtNow = DateTime.Now;
            string strDt = dtNow.ToString("dd-MMM-yy HH:mm", CultureInfo.InvariantCulture);
            List<Dictionary<string, object>> lstReply = new List<Dictionary<string, object>>();
            string strFirstId = null;
            foreach (string[] arrTo in lstTo)
            {
                Account obPerson = null;
                Dictionary<string, object> dicGroup = arrTo[0] == "group" ? FindRecord("group", arrTo[1]) : null;
                lock (objLock)
                    if (arrTo[0] == "person") obPerson = dicAccounts.Values.FirstOrDefault(a => a.strId == arrTo[1]);
                string strId = NewId();
                strFirstId = strFirstId ?? strId;
                Dictionary<string, object> dicMessage = new Dictionary<string, object>()
                {
                    { "id", strId }, { "dt", strDt }, { "date", dtNow.ToString("yyyy-MM-dd") }, { "tx", r.Get("text") }, { "ul", r.Get("url") },
                    { "fl", strPath.Length > 0 ? "Yes" : "No" }, { "fn", strFileName }, { "fs", strFileSize },
                    { "ft", strPath.Length > 0 ? MessageFileType(strFileName) : "" }, { "path", strPath },
                    { "ty", arrTo[0] == "person" ? "Personal" : arrTo[0] == "group" ? "Group" : arrTo[0] == "conversation" ? "Conversation" : "Everyone" },
                    { "pn", obPerson != null && obPerson.dicFields.ContainsKey("name") ? obPerson.dicFields["name"] : "" }, { "ps", arrTo[0] == "person" ? arrTo[1] : "0" },
                    { "gn", dicGroup != null ? Field(dicGroup, "name") : "" }, { "gr", arrTo[0] == "group" ? arrTo[1] : "0" },
                    { "an", strAuthorName }, { "au", r.obAccount.strId }, { "cn", dicCommunity != null ? Field(dicCommunity, "name") : "" }, { "co", r.Get("ref") },
                    { "vn", dicConversation != null ? Field(dicConversation, "name") : "" }, { "cv", dicConversation != null ? strConversation : "none" },
                    { "st", r.Get("set") }, { "ct", dicConversation != null ? "conversation" : "community" }, { "owner", r.obAccount.strId }, { "verify", strVerify },
                    { "action", r.Get("action") }, { "message", r.Get("message") }, { "fe", r.Get("fe") }, { "data", r.Get("data") }
                };
                lock (objLock)
                    Records("message").Add(dicMessage);
                lstReply.Add(new Dictionary<string, object>() { { "id", strId }, { "type", arrTo[0] }, { "person", arrTo[0] == "person" ? arrTo[1] : "" }, { "group", arrTo[0] == "group" ? arrTo[1] : "" } });
            }
            lock (objLock)
                if (strVerify.Length > 0)
                    dicVerify[strVerify] = strFirstId;
            return Ok("messages", "", "id", strFirstId, "datetime", strDt, "conversation", dicConversation != null ? strConversation : "none", "list", lstReply);
        }

        #endregion
    }
}
