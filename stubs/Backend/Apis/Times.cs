// Stand-in APIs of 011 TimeLibrary1: times of a day ("times", "time", the Reports tab's "timereport" / "timemembers";
// times are records of kind "time" written by the generic newtime / edittime / approve|draft|complete|deletetime, ref = time id)
// and time accounts ("timeaccounts", "timeaccount", "timeaccounttypes", newtimeaccount / edittimeaccount and the status
// changes, which name the account by "item" and reply with its datastatus).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Backend
{
    public partial class BackendServer
    {
        private static readonly string[,] arrTimeAccountTypes = { { "common", "Common" }, { "project", "Project" } };

        void RegisterTimes()
        {
            Api("times", r => Ok("messages", "", "list", r.Get("page", "1") != "1" ? new List<Dictionary<string, object>>() : TimeRows(t =>
                Field(t, "group") == r.Get("ref") && Field(t, "ref") == r.Get("member") && Field(t, "date") == r.Get("date")
                && (r.Get("status", "live") == "live" || Field(t, "status") == r.Get("status"))
                && (r.Get("text").Length == 0 || (Field(t, "name") + " " + Field(t, "description")).IndexOf(r.Get("text"), StringComparison.OrdinalIgnoreCase) >= 0))));

            Api("time", r =>
            {
                Dictionary<string, object> dicTime = FindRecord("time", r.Get("ref"));
                return dicTime == null ? Fail("norecord") : Ok("messages", "", "name", Field(dicTime, "name"), "description", Field(dicTime, "description"),
                    "author", Field(dicTime, "owner"), "created", Field(dicTime, "created"), "updated", Field(dicTime, "updated"), "datastatus", Field(dicTime, "status"));
            });

            // from / to: yyyy-MM-dd, member "none" = all members of the community
            Api("timereport", r => Ok("messages", "", "list", TimeRows(t =>
                Field(t, "group") == r.Get("ref") && (r.Get("member", "none") == "none" || Field(t, "ref") == r.Get("member"))
                && string.CompareOrdinal(Field(t, "date"), r.Get("from")) >= 0 && (r.Get("to").Length == 0 || string.CompareOrdinal(Field(t, "date"), r.Get("to")) <= 0))));

            Api("timemembers", r =>
            {
                List<Dictionary<string, object>> lstMembers;
                lock (objLock)
                    lstMembers = Records("time").Where(t => Field(t, "group") == r.Get("ref")).Select(t => Field(t, "ref")).Distinct().Select(strId =>
                    {
                        Account obAccount;
                        string strName = dicAccounts.TryGetValue(strId, out obAccount) && obAccount.dicFields.ContainsKey("name") ? obAccount.dicFields["name"] : strId;
                        return new Dictionary<string, object>() { { "id", strId }, { "name", strName } };
                    }).ToList();
                return Ok("messages", "", "list", lstMembers);
            });

            Api("timeaccounttypes", r => Ok("messages", "", "volume", arrTimeAccountTypes.GetLength(0), "list",
                Enumerable.Range(0, arrTimeAccountTypes.GetLength(0)).Select(i => new Dictionary<string, object>() { { "id", arrTimeAccountTypes[i, 0] }, { "name", arrTimeAccountTypes[i, 1] } }).ToList()));

            // ref = community, group = type ("none" = all), status "live" = all but deleted ("inactive")
            Api("timeaccounts", r =>
            {
                List<Dictionary<string, object>> lstList;
                lock (objLock)
                    lstList = Records("timeaccount").Where(a => Field(a, "ref") == r.Get("ref")
                        && (r.Get("status", "live") == "live" ? Field(a, "status") != "inactive" : Field(a, "status") == r.Get("status"))
                        && (r.Get("group", "none") == "none" || Field(a, "group") == r.Get("group"))
                        && (r.Get("text").Length == 0 || Field(a, "name").IndexOf(r.Get("text"), StringComparison.OrdinalIgnoreCase) >= 0))
                        .Select(TimeAccountReply).ToList();
                return Ok("messages", "", "list", lstList);
            });

            Api("timeaccount", r =>
            {
                Dictionary<string, object> dicAccount = FindRecord("timeaccount", r.Get("item"));
                return dicAccount == null ? Fail("norecord") : TimeAccountReply(dicAccount);
            });

            Api("newtimeaccount", r =>
            {
                Dictionary<string, object> dicAccount = AddRecord("timeaccount", r);
                return Ok("id", dicAccount["id"], "datastatus", dicAccount["status"]);
            });

            Api("edittimeaccount", r => ChangeTimeAccount(r, dicAccount =>
            {
                foreach (string strKey in new[] { "name", "description", "group" })
                    dicAccount[strKey] = r.Get(strKey);
                dicAccount["updated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                dicVerify[r.Get("verify")] = Convert.ToString(dicAccount["id"]);
            }));
            foreach (string[] arrVerb in new[] { new[] { "approve", "active" }, new[] { "draft", "draft" }, new[] { "complete", "complete" }, new[] { "delete", "inactive" }, new[] { "leave", "inactive" } })
            {
                string strStatus = arrVerb[1];
                Api(arrVerb[0] + "timeaccount", r => ChangeTimeAccount(r, dicAccount => dicAccount["status"] = strStatus));
            }
        }

        /// <summary>Applies a change to the time account named by "item"; replies its datastatus (the client adds the id itself).</summary>
        private object ChangeTimeAccount(Request obRequest, Action<Dictionary<string, object>> fnChange)
        {
            Dictionary<string, object> dicAccount = FindRecord("timeaccount", obRequest.Get("item"));
            if (dicAccount == null)
                return Fail("norecord");
            lock (objLock)
                fnChange(dicAccount);
            return Ok("datastatus", dicAccount["status"]);
        }

        private List<Dictionary<string, object>> TimeRows(Func<Dictionary<string, object>, bool> fnWhere)
        {
            lock (objLock)
                return Records("time").Where(fnWhere).OrderBy(t => Field(t, "date") + Field(t, "from")).Select(t =>
                {
                    Dictionary<string, object> dicAccount = FindRecord("timeaccount", Field(t, "account"));
                    string strDate = Field(t, "date");
                    return new Dictionary<string, object>()
                    {
                        { "id", t["id"] }, { "name", Field(t, "name") }, { "description", Field(t, "description") }, { "date", strDate },
                        { "displaydate", strDate.Length == 10 ? strDate.Substring(8, 2) + "-" + strDate.Substring(5, 2) + "-" + strDate.Substring(0, 4) : strDate },
                        { "from", Field(t, "from") }, { "to", Field(t, "to") }, { "duration", Field(t, "duration") }, { "account", Field(t, "account") },
                        { "accountname", dicAccount == null ? "" : Field(dicAccount, "name") }, { "community", Field(t, "group") }, { "datastatus", Field(t, "status") }
                    };
                }).ToList();
        }

        /// <summary>A time account record in the shape of TimeAccountData (group = the type's name).</summary>
        private static Dictionary<string, object> TimeAccountReply(Dictionary<string, object> dicAccount)
        {
            string strGroup = Field(dicAccount, "group");
            for (int i = 0; i < arrTimeAccountTypes.GetLength(0); i++)
                if (arrTimeAccountTypes[i, 0] == strGroup)
                    strGroup = arrTimeAccountTypes[i, 1];
            string strCreated = Field(dicAccount, "created");
            return Ok("id", dicAccount["id"], "name", Field(dicAccount, "name"), "description", Field(dicAccount, "description"), "group", strGroup,
                "datastatus", Field(dicAccount, "status"), "author", Field(dicAccount, "owner"), "created", strCreated,
                "createddate", strCreated.Length >= 10 ? strCreated.Substring(0, 10) : strCreated, "updated", Field(dicAccount, "updated"),
                "updateddate", Field(dicAccount, "updated").Length >= 10 ? Field(dicAccount, "updated").Substring(0, 10) : "");
        }
    }
}
