// Stand-in APIs of the Schedules screen (008 TelmeRel's SchedulesLogic): the month list "schedule", the pickers
// "activities" (activity types) and "groups" (also the groups of a community, with their detail "group"), the detail
// "activity". Activities are records of kind "activity", written by the generic newactivity / editactivity and changed
// by complete/cancel/draft/approve/deleteactivity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Backend
{
    public partial class BackendServer
    {
        void RegisterSchedules()
        {
            foreach (string strType in new[] { "Meeting", "Call", "Visit" })
                Records("activitytype").Add(new Dictionary<string, object>() { { "id", NewId() }, { "name", strType } });

            // my = MMyy; date of an activity is yyyy-MM-dd; status "live" = all; group / activity "none" = all.
            Api("schedule", r =>
            {
                string strMy = r.Get("my");
                List<Dictionary<string, object>> lstList;
                lock (objLock)
                {
                    lstList = Records("activity").Where(a =>
                    {
                        string strDate = Convert.ToString(a["date"]);
                        return strDate.Length == 10 && strDate.Substring(5, 2) + strDate.Substring(2, 2) == strMy
                            && Field(a, "ref") == r.Get("ref") && Field(a, "type") == r.Get("type")
                            && (r.Get("status", "live") == "live" || Field(a, "status") == r.Get("status"))
                            && (r.Get("group", "none") == "none" || r.Get("group") == "" || Field(a, "group") == r.Get("group"))
                            && (r.Get("activity", "none") == "none" || Field(a, "activitytype") == r.Get("activity"));
                    }).Select(ActivityReply).ToList();
                }
                return Ok("messages", "", "yearfrom", 2014, "yearto", DateTime.Now.Year + 5, "month", strMy, "volume", lstList.Count, "list", lstList);
            });

            Api("activities", r => Ok("messages", "", "volume", Records("activitytype").Count, "activities", IdNames("activitytype")));

            // SolreVex and the groups of a community (GroupsLogic) read "list", the schedules "groups": both are the group records
            // of the community "ref" ("none" or none sent: all), of the type sent ("none" or none: all), status and text as sent;
            // the page of 100 "page" names when sent.
            Api("groups", r =>
            {
                string strType = r.Get("type", "none");
                List<Dictionary<string, object>> lstGroups = Page(Find("group", r, "ref").Where(g => strType == "none" || strType.Length == 0 || !g.ContainsKey("type") || Field(g, "type") == strType).ToList(), r);
                return Ok("messages", "", "datastatus", lstGroups.Count > 0 ? "1" : "0", "volume", lstGroups.Count, "list", lstGroups.Select(GroupRow).ToList(),
                    "groups", lstGroups.Select(g => new Dictionary<string, object>() { { "id", g["id"] }, { "name", Field(g, "name") } }).ToList());
            });
            // the details of a group (GroupsLogic reads "data")
            Api("group", r =>
            {
                Dictionary<string, object> dicGroup = FindRecord("group", r.Get("ref"));
                return dicGroup == null ? Fail("norecord") : Ok("data", GroupRow(dicGroup));
            });

            Api("activity", r =>
            {
                Dictionary<string, object> dicActivity = FindRecord("activity", r.Get("ref"));
                if (dicActivity == null)
                    return Fail("norecord");
                return Ok("messages", "", "name", Field(dicActivity, "name"), "description", Field(dicActivity, "description"), "date", Field(dicActivity, "date"),
                    "time", Field(dicActivity, "time"), "duration", Field(dicActivity, "duration"), "activitystatus", Field(dicActivity, "status"),
                    "pin", "no", "created", Field(dicActivity, "created"), "updated", Field(dicActivity, "updated"));
            });
        }

        private static string Field(Dictionary<string, object> dicRecord, string strKey)
        {
            object obValue;
            return dicRecord.TryGetValue(strKey, out obValue) ? Convert.ToString(obValue) : string.Empty;
        }

        /// <summary>A group as GroupData reads it ("ref" is its community; datastatus Active / Draft / ...).</summary>
        private static Dictionary<string, object> GroupRow(Dictionary<string, object> dicGroup)
        {
            return new Dictionary<string, object>()
            {
                { "id", dicGroup["id"] }, { "name", Field(dicGroup, "name") }, { "description", Field(dicGroup, "description") }, { "type", Field(dicGroup, "type") },
                { "community", Field(dicGroup, "ref") }, { "directory", Field(dicGroup, "directory") }, { "datastatus", DataStatus(dicGroup) }
            };
        }

        private List<Dictionary<string, object>> IdNames(string strKind)
        {
            lock (objLock)
                return Records(strKind).Select(t => new Dictionary<string, object>() { { "id", t["id"] }, { "name", Field(t, "name") } }).ToList();
        }

        /// <summary>An activity record in the shape of 008's Activity.</summary>
        private Dictionary<string, object> ActivityReply(Dictionary<string, object> dicActivity)
        {
            Dictionary<string, object> dicGroup = FindRecord("group", Field(dicActivity, "group"));
            return new Dictionary<string, object>()
            {
                { "id", dicActivity["id"] }, { "itemref", Field(dicActivity, "item") }, { "name", Field(dicActivity, "name") },
                { "description", Field(dicActivity, "description") }, { "date", Field(dicActivity, "date") }, { "time", Field(dicActivity, "time") },
                { "duration", Field(dicActivity, "duration") }, { "activitytype", "" }, { "activitytypeid", Field(dicActivity, "activitytype") },
                { "group", dicGroup == null ? "" : Field(dicGroup, "name") }, { "groupid", Field(dicActivity, "group") },
                { "created", Field(dicActivity, "created") }, { "updated", Field(dicActivity, "updated") },
                { "datastatus", Field(dicActivity, "status") }, { "verify", Field(dicActivity, "verify") }
            };
        }
    }
}
