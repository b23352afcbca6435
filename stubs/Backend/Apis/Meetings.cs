// Stand-in APIs of JiveLib's online meetings (004 JiveLib's JiveUC, 002's TeamUC / NewMeetingUC / JoinMeetingUC):
// newmeeting (a meeting with its number, key and password), newmeetingmember (joins it by number or id, password checked),
// completemeeting, and text (the meeting's files uploaded through newfile, as the chat's old messages).
// The replies name the meeting stand-in (stubs/Meeting) as the connection manager: strConnectIP / intConnectPort (Accounts.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Backend
{
    public partial class BackendServer
    {
        void RegisterMeetings()
        {
            Api("newmeeting", r =>
            {
                Dictionary<string, object> dicMeeting = AddRecord("meeting", r);
                lock (objLock)
                {
                    dicMeeting["number"] = (100000000 + Math.Abs(Guid.NewGuid().GetHashCode()) % 900000000).ToString();
                    dicMeeting["key"] = Guid.NewGuid().ToString("N");
                    dicMeeting["status"] = "active";
                }
                return MeetingReply(dicMeeting, r.obAccount == null ? "" : r.obAccount.strId);
            }, true);
            Api("newmeetingmember", r =>
            {
                string strRef = r.Get("meeting").Length > 0 ? r.Get("meeting") : r.Get("ref");
                Dictionary<string, object> dicMeeting;
                lock (objLock)
                    dicMeeting = Records("meeting").FirstOrDefault(m => Convert.ToString(m["number"]) == strRef || Convert.ToString(m["id"]) == strRef);
                if (dicMeeting == null || Convert.ToString(dicMeeting["status"]) == "completed")
                    return Fail("nomeeting");
                string strPassword = dicMeeting.ContainsKey("password") ? Convert.ToString(dicMeeting["password"]) : "";
                if (strPassword.Length > 0 && r.dicFields.ContainsKey("password") && r.Get("password") != strPassword)
                    return Fail("wrongpassword");
                Dictionary<string, object> dicMember = AddRecord("meetingmember", r);
                lock (objLock)
                    dicMember["meeting"] = dicMeeting["id"];
                return MeetingReply(dicMeeting, Convert.ToString(dicMember["id"]));
            }, true);
            Api("completemeeting", r =>
            {
                Dictionary<string, object> dicMeeting = FindRecord("meeting", r.Get("meeting"));
                if (dicMeeting == null)
                    return Fail("nomeeting");
                lock (objLock)
                    dicMeeting["status"] = "completed";
                return Ok();
            }, true);
            Api("text", r =>
            {
                List<Dictionary<string, object>> lstMessages;
                lock (objLock)
                    lstMessages = Records("file").Where(f => f.ContainsKey("meeting") && Convert.ToString(f["meeting"]) == r.Get("meeting")).Select(f => new Dictionary<string, object>()
                    {
                        { "id", f["id"] }, { "fl", "Yes" }, { "fn", MeetingText(f, "name", "filename") }, { "fs", MeetingText(f, "size", "filesize") },
                        { "ft", MeetingText(f, "type", "filetype") }, { "io", "in" }, { "au", MeetingText(f, "ref", "ref") }, { "an", MeetingText(f, "from", "from") },
                        { "at", "member" }, { "dt", MeetingText(f, "created", "created") }, { "ps", "none" }, { "pn", "Everyone" }, { "pt", "Everyone" }, { "ty", "Everyone" }
                    }).ToList();
                return Ok("text", ToJson(new Dictionary<string, object>() { { "messages", lstMessages } }));
            }, true);
        }

        /// <summary>The reply both meeting APIs give (NewPeerSessionParsing): the meeting, its number and key, and the connection manager.</summary>
        private Dictionary<string, object> MeetingReply(Dictionary<string, object> dicMeeting, string strHost)
        {
            lock (objLock)
                return new Dictionary<string, object>()
                {
                    { "status", 1 }, { "id", dicMeeting["id"] }, { "meeting", dicMeeting["id"] }, { "number", dicMeeting["number"] }, { "key", dicMeeting["key"] },
                    { "meetingname", MeetingText(dicMeeting, "name", "name") }, { "host", strHost }, { "connect", strConnectIP }, { "connectport", intConnectPort.ToString() },
                    { "datastatus", "1" }
                };
        }

        private static string MeetingText(Dictionary<string, object> dicRecord, string strKey, string strOther)
        {
            object obValue;
            return dicRecord.TryGetValue(strKey, out obValue) || dicRecord.TryGetValue(strOther, out obValue) ? Convert.ToString(obValue) : "";
        }
    }
}
