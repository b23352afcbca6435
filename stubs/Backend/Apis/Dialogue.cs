// Stand-in APIs of 002 Dialogue's lists: cases (and their members / groups), tasks, communities (profiles, details,
// categories, status changes, join / leave), community invitations, my invitations and join requests. Records of kinds
// "case", "task", "community", "communitycategory", "grouptype", "communityinvitation", "request" (groups: kind "group",
// answered by Schedules.cs's "groups" / "group"); a community's members are the account ids in its field "members".
// Replies carry "datastatus" (Active / Draft / Complete / Cancelled / Inactive) as the lists compare it; the lists of
// communities, community invitations and join requests (and "groups") answer the page of 100 "page" names when sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Backend
{
    public partial class BackendServer
    {
        void RegisterDialogue()
        {
            foreach (string strName in new[] { "General", "Work" })
                Records("communitycategory").Add(new Dictionary<string, object>() { { "id", NewId() }, { "name", strName } });
            foreach (string strName in new[] { "Team", "Project" })
                Records("grouptype").Add(new Dictionary<string, object>() { { "id", NewId() }, { "name", strName } });

            #region Cases

            Api("cases", r => Ok("messages", "", "list", Find("case", r, "ref").Select(CaseRow).ToList()));
            Api("case", r =>
            {
                Dictionary<string, object> dicCase = FindRecord("case", r.Get("ref"));
                if (dicCase == null)
                    return Fail("norecord");
                Dictionary<string, object> dicReply = CaseRow(dicCase);
                dicReply["status"] = "1";
                dicReply["members"] = Ids(dicCase, "persons").Select(AccountRow).Where(m => m != null).ToList();
                dicReply["groups"] = Ids(dicCase, "groups").Select(g => FindRecord("group", g)).Where(g => g != null)
                    .Select(g => new Dictionary<string, object>() { { "id", g["id"] }, { "name", Field(g, "name") } }).ToList();
                return dicReply;
            });
            Api("newcase", r => NewRecordReply("case", r, "active"));
            Api("editcase", r => EditRecordReply("case", r.Get("ref"), r));
            foreach (string strVerb in new[] { "approve", "draft", "complete", "cancel", "delete" })
            {
                string strOperation = strVerb;
                Api(strOperation + "case", r => StatusReply("case", r.Get("item"), strOperation));
            }
            // type "eligible": members of the case's community not in the case; else the case's members
            Api("casemembers", r =>
            {
                Dictionary<string, object> dicCase = FindRecord("case", r.Get("ref"));
                if (dicCase == null)
                    return Fail("norecord");
                List<string> lstIds = Ids(dicCase, "persons");
                if (r.Get("type") == "eligible")
                {
                    Dictionary<string, object> dicCommunity = FindRecord("community", Field(dicCase, "ref"));
                    lstIds = dicCommunity == null ? new List<string>() : Ids(dicCommunity, "members").Except(lstIds).ToList();
                }
                return Ok("messages", "", "community", Field(dicCase, "ref"), "name", Field(dicCase, "name"), "datastatus", DataStatus(dicCase),
                    "list", lstIds.Select(AccountRow).Where(m => m != null).ToList());
            });
            Api("newcasemember", r =>
            {
                Dictionary<string, object> dicCase = FindRecord("case", r.Get("ref"));
                if (dicCase == null)
                    return Fail("norecord");
                lock (objLock)
                {
                    dicCase["persons"] = string.Join(",", Ids(dicCase, "persons").Union(Split(r.Get("person"))));
                    dicCase["groups"] = string.Join(",", Ids(dicCase, "groups").Union(Split(r.Get("group"))));
                }
                return Ok();
            });
            // replies the ids it removed
            Api("deletecasemember", r =>
            {
                Dictionary<string, object> dicCase = FindRecord("case", r.Get("ref"));
                if (dicCase == null)
                    return Fail("norecord");
                Dictionary<string, object> dicReply = Ok();
                lock (objLock)
                {
                    foreach (string strKey in new[] { "person", "group" })
                    {
                        List<string> lstHad = Ids(dicCase, strKey + "s");
                        List<string> lstRemoved = Split(r.Get(strKey)).Where(lstHad.Contains).ToList();
                        dicCase[strKey + "s"] = string.Join(",", lstHad.Except(lstRemoved));
                        dicReply[strKey] = string.Join(",", lstRemoved);
                    }
                }
                return dicReply;
            });

            #endregion

            #region Tasks

            // ref = the member, group = the community
            Api("tasks", r => Ok("messages", "", "volume", "", "datastatus", "", "list", Find("task", r, "group").Select(TaskRow).ToList()));
            Api("task", r =>
            {
                Dictionary<string, object> dicTask = FindRecord("task", r.Get("ref"));
                if (dicTask == null)
                    return Fail("norecord");
                Dictionary<string, object> dicReply = TaskRow(dicTask);
                dicReply["status"] = "1";
                return dicReply;
            });
            // method "multiple": one task per line of the text; from a message (item): one task named after it
            Api("newtask", r =>
            {
                string strText = r.Get("text");
                List<string> lstNames = r.Get("item").Length > 0 ? new List<string>() { "Task of message " + r.Get("item") }
                    : r.Get("method") == "multiple" ? strText.Split('\n').Select(t => t.Trim()).Where(t => t.Length > 0).ToList() : new List<string>() { strText.Trim() };
                List<Dictionary<string, object>> lstAdded = new List<Dictionary<string, object>>();
                foreach (string strName in lstNames)
                {
                    Dictionary<string, object> dicTask = AddRecord("task", r);
                    lock (objLock)
                    {
                        dicTask["name"] = strName.Length > 100 ? strName.Substring(0, 100) : strName;
                        dicTask["description"] = strText;
                        dicTask["status"] = "active";
                    }
                    lstAdded.Add(new Dictionary<string, object>() { { "id", dicTask["id"] }, { "name", dicTask["name"] }, { "scheduled", Field(dicTask, "scheduled") } });
                }
                return Ok("datastatus", "Active", "list", lstAdded);
            });
            Api("edittask", r => EditRecordReply("task", r.Get("ref"), r));
            foreach (string strVerb in new[] { "approve", "draft", "complete", "delete" })
            {
                string strOperation = strVerb;
                Api(strOperation + "task", r => StatusReply("task", r.Get("item"), strOperation));
            }

            #endregion

            #region Communities

            // the communities of the session's member
            Api("communityprofiles", r =>
            {
                List<Dictionary<string, object>> lstList;
                lock (objLock)
                    lstList = Records("community").Where(c => Ids(c, "members").Contains(r.obAccount.strId) && Matches(c, r)
                        && (r.Get("category", "none") == "none" || Field(c, "category") == r.Get("category"))).Select(c => CommunityRow(c, r)).ToList();
                return Ok("messages", "", "list", Page(lstList, r));
            });
            Api("community", r =>
            {
                Dictionary<string, object> dicCommunity = FindRecord("community", r.Get("ref"));
                if (dicCommunity == null)
                    return Fail("norecord");
                Dictionary<string, object> dicReply = CommunityRow(dicCommunity, r);
                dicReply["status"] = "1";
                dicReply["grouptypes"] = IdNames("grouptype");
                return dicReply;
            });
            Api("communitycategories", r => Ok("messages", "", "volume", Records("communitycategory").Count, "list", IdNames("communitycategory")));
            Api("newcommunity", r =>
            {
                Dictionary<string, object> dicReply = NewRecordReply("community", r, "draft");
                Dictionary<string, object> dicCommunity = FindRecord("community", Convert.ToString(dicReply["id"]));
                lock (objLock)
                    dicCommunity["members"] = r.obAccount.strId;
                return dicReply;
            });
            // the reply has no "id": the client adds the edited id itself
            Api("editcommunity", r =>
            {
                Dictionary<string, object> dicReply = EditRecordReply("community", r.Get("ref"), r);
                dicReply.Remove("id");
                return dicReply;
            });
            foreach (string strVerb in new[] { "approve", "draft", "complete", "delete" })
            {
                string strOperation = strVerb;
                Api(strOperation + "community", r => StatusReply("community", r.Get("ref"), strOperation));
            }
            Api("leavecommunity", r =>
            {
                Dictionary<string, object> dicCommunity = FindRecord("community", r.Get("ref"));
                if (dicCommunity == null || !Ids(dicCommunity, "members").Contains(r.obAccount.strId))
                    return Fail("nomember");
                lock (objLock)
                    dicCommunity["members"] = string.Join(",", Ids(dicCommunity, "members").Where(m => m != r.obAccount.strId));
                return Ok();
            });
            // ref = the community's number (its id): a join request for its administrators
            Api("joincommunity", r =>
            {
                Dictionary<string, object> dicCommunity = FindRecord("community", r.Get("ref"));
                if (dicCommunity == null)
                    return Fail("nocommunity");
                AddRequestRecord("request", dicCommunity, r.obAccount.strId, Field(dicCommunity, "name"));
                return Ok();
            });

            #endregion

            #region Invitations and join requests

            Api("communityinvitations", r => Ok("messages", "", "list", Page(Find("communityinvitation", r, "ref"), r).Select(InvitationRow).ToList()));
            Api("newcommunityinvitation", r =>
            {
                Dictionary<string, object> dicCommunity = FindRecord("community", r.Get("ref"));
                if (dicCommunity == null || r.Get("email").Length == 0)
                    return Fail("norecord");
                return Ok("id", AddRequestRecord("communityinvitation", dicCommunity, r.Get("email"), r.Get("email"))["id"]);
            });
            Api("deletecommunityinvitation", r => StatusReply("communityinvitation", r.Get("item"), "delete"));
            Api("invitations", r => Ok("messages", "", "list", InvitationsOf(r.obAccount)));
            Api("acceptinvitation", r => AnswerReply("communityinvitation", r.Get("ref"), true, r.obAccount.strId));
            Api("declineinvitation", r => AnswerReply("communityinvitation", r.Get("ref"), false, r.obAccount.strId));
            Api("newmemberrequests", r => Ok("messages", "", "list", Page(Find("request", r, "ref"), r).Select(InvitationRow).ToList()));
            Api("processnewmemberrequest", r =>
            {
                Dictionary<string, object> dicRequest = FindRecord("request", r.Get("item"));
                return AnswerReply("request", r.Get("item"), r.Get("type") == "approve", dicRequest == null ? "" : Field(dicRequest, "member"));
            });

            #endregion
        }

        #region Helpers of the Dialogue APIs

        private static List<string> Split(string strIds)
        {
            return strIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }

        private static List<string> Ids(Dictionary<string, object> dicRecord, string strField)
        {
            return Split(Field(dicRecord, strField));
        }

        /// <summary>Active / Draft / Complete / Cancelled / Inactive of a record's status.</summary>
        private static string DataStatus(Dictionary<string, object> dicRecord)
        {
            string strStatus = Field(dicRecord, "status").ToLowerInvariant();
            strStatus = strStatus == "completed" ? "complete" : strStatus == "deleted" ? "inactive" : strStatus;
            return strStatus.Length == 0 ? "" : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(strStatus);
        }

        /// <summary>status ("live" = any), text (in name or description) as the lists filter.</summary>
        private static bool Matches(Dictionary<string, object> dicRecord, Request obRequest)
        {
            string strStatus = obRequest.Get("status", "live").ToLowerInvariant();
            string strText = obRequest.Get("text");
            return (strStatus == "live" || strStatus.Length == 0 || DataStatus(dicRecord).ToLowerInvariant() == strStatus)
                && (strText.Length == 0 || (Field(dicRecord, "name") + " " + Field(dicRecord, "description")).IndexOf(strText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>The records of a kind whose field strRefField is the request's same field (when it names one) and that match status / text.</summary>
        private List<Dictionary<string, object>> Find(string strKind, Request obRequest, string strRefField)
        {
            string strRef = obRequest.Get(strRefField);
            bool blAll = strRef.Length == 0 || strRef == "none" || strRef == "0";
            lock (objLock)
                return Records(strKind).Where(c => (blAll || Field(c, strRefField) == strRef) && Matches(c, obRequest)).ToList();
        }

        private Dictionary<string, object> AccountRow(string strAccountId)
        {
            Account obAccount;
            lock (objLock)
                if (!dicAccounts.TryGetValue(strAccountId, out obAccount))
                    return null;
            return new Dictionary<string, object>() { { "id", obAccount.strId }, { "name", obAccount.dicFields["name"] }, { "image", "" }, { "color", "" }, { "datastatus", "Active" } };
        }

        private static Dictionary<string, object> CaseRow(Dictionary<string, object> dicCase)
        {
            return new Dictionary<string, object>()
            {
                { "id", dicCase["id"] }, { "name", Field(dicCase, "name") }, { "description", Field(dicCase, "description") }, { "community", Field(dicCase, "ref") },
                { "scheduled", Field(dicCase, "scheduled") }, { "messageid", Field(dicCase, "item") }, { "member", Field(dicCase, "owner") },
                { "created", Field(dicCase, "created") }, { "updated", Field(dicCase, "updated") }, { "datastatus", DataStatus(dicCase) }
            };
        }

        private static Dictionary<string, object> TaskRow(Dictionary<string, object> dicTask)
        {
            return new Dictionary<string, object>()
            {
                { "id", dicTask["id"] }, { "name", Field(dicTask, "name") }, { "description", Field(dicTask, "description") }, { "scheduled", Field(dicTask, "scheduled") },
                { "actions", Field(dicTask, "actions") }, { "community", Field(dicTask, "group") }, { "created", Field(dicTask, "created") },
                { "updated", Field(dicTask, "updated") }, { "datastatus", DataStatus(dicTask) }
            };
        }

        /// <summary>settings: what the member may do (the founder manages the community and its groups).</summary>
        private static Dictionary<string, object> CommunityRow(Dictionary<string, object> dicCommunity, Request obRequest)
        {
            return new Dictionary<string, object>()
            {
                { "id", dicCommunity["id"] }, { "name", Field(dicCommunity, "name") }, { "description", Field(dicCommunity, "description") },
                { "category", Field(dicCommunity, "category") }, { "datastatus", DataStatus(dicCommunity) },
                { "settings", Field(dicCommunity, "owner") == obRequest.obAccount.strId ? "managecommunity,managegroups" : "" }
            };
        }

        /// <summary>A row of community invitations (member = the email) and of join requests (member = the account).</summary>
        private static Dictionary<string, object> InvitationRow(Dictionary<string, object> dicRecord)
        {
            return new Dictionary<string, object>()
            {
                { "id", dicRecord["id"] }, { "community", Field(dicRecord, "ref") }, { "member", Field(dicRecord, "member") }, { "name", Field(dicRecord, "name") },
                { "description", Field(dicRecord, "description") }, { "created", Field(dicRecord, "created") }, { "datastatus", DataStatus(dicRecord) }
            };
        }

        /// <summary>The open invitations to the account's email (also counted by "communities").</summary>
        private List<Dictionary<string, object>> InvitationsOf(Account obAccount)
        {
            lock (objLock)
                return Records("communityinvitation").Where(i => Field(i, "status") == "draft"
                    && string.Equals(Field(i, "member"), obAccount.dicFields["email"], StringComparison.OrdinalIgnoreCase)).Select(i =>
                    {
                        Dictionary<string, object> dicCommunity = FindRecord("community", Field(i, "ref"));
                        return new Dictionary<string, object>() { { "id", i["id"] }, { "community", Field(i, "ref") }, { "name", dicCommunity == null ? "" : Field(dicCommunity, "name") },
                            { "author", Field(i, "owner") }, { "created", Field(i, "created") }, { "status", Field(i, "status") } };
                    }).ToList();
        }

        private Dictionary<string, object> AddRequestRecord(string strKind, Dictionary<string, object> dicCommunity, string strMember, string strName)
        {
            Account obAccount;
            lock (objLock)
                dicAccounts.TryGetValue(strMember, out obAccount);
            Dictionary<string, object> dicRecord = new Dictionary<string, object>()
            {
                { "id", NewId() }, { "ref", dicCommunity["id"] }, { "member", strMember }, { "name", obAccount != null ? obAccount.dicFields["name"] : strName },
                { "description", Field(dicCommunity, "name") }, { "status", "draft" }, { "owner", Field(dicCommunity, "owner") }, { "created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }
            };
            lock (objLock)
                Records(strKind).Add(dicRecord);
            return dicRecord;
        }

        private Dictionary<string, object> NewRecordReply(string strKind, Request obRequest, string strStatus)
        {
            Dictionary<string, object> dicRecord = AddRecord(strKind, obRequest);
            lock (objLock)
            {
                dicRecord["status"] = strStatus;
                dicRecord["updated"] = dicRecord["created"];
            }
            return Ok("id", dicRecord["id"], "datastatus", DataStatus(dicRecord));
        }

        /// <summary>Changes the posted fields of a record (not its id, ref, type).</summary>
        private Dictionary<string, object> EditRecordReply(string strKind, string strId, Request obRequest)
        {
            Dictionary<string, object> dicRecord = FindRecord(strKind, strId);
            if (dicRecord == null)
                return Fail("norecord");
            lock (objLock)
            {
                foreach (KeyValuePair<string, string> obField in obRequest.dicFields)
                    if (obField.Key != "id" && obField.Key != "ref" && obField.Key != "type")
                        dicRecord[obField.Key] = obField.Value;
                dicRecord["updated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                if (obRequest.Get("verify").Length > 0)
                    dicVerify[obRequest.Get("verify")] = strId;
            }
            return Ok("id", strId, "datastatus", DataStatus(dicRecord));
        }

        /// <summary>approve / draft / complete / cancel / delete of records (ids comma separated).</summary>
        private Dictionary<string, object> StatusReply(string strKind, string strIds, string strOperation)
        {
            Dictionary<string, object> dicRecord = null;
            lock (objLock)
            {
                foreach (string strId in Split(strIds))
                {
                    dicRecord = FindRecord(strKind, strId) ?? dicRecord;
                    if (dicRecord == null)
                        continue;
                    if (strOperation == "delete")
                        Records(strKind).Remove(dicRecord);
                    dicRecord["status"] = strOperation == "approve" ? "active" : strOperation == "delete" ? "inactive" : strOperation == "cancel" ? "cancelled" : strOperation;
                }
            }
            return dicRecord == null ? Fail("norecord") : Ok("datastatus", DataStatus(dicRecord));
        }

        /// <summary>An invitation or join request answered: accepted ones make the member one of the community's.</summary>
        private Dictionary<string, object> AnswerReply(string strKind, string strId, bool blAccept, string strMember)
        {
            Dictionary<string, object> dicRecord = FindRecord(strKind, strId);
            if (dicRecord == null || Field(dicRecord, "status") != "draft")
                return Fail("norecord");
            lock (objLock)
            {
                dicRecord["status"] = blAccept ? "active" : "cancelled";
                Dictionary<string, object> dicCommunity = FindRecord("community", Field(dicRecord, "ref"));
                if (blAccept && dicCommunity != null && strMember.Length > 0)
                    dicCommunity["members"] = string.Join(",", Ids(dicCommunity, "members").Union(new[] { strMember }));
            }
            return Ok("datastatus", DataStatus(dicRecord));
        }

        #endregion
    }
}
