// Stand-in APIs of 002 Dialogue's community members (the Members tab of CommunitiesTabs, MembersTabs): a community's
// members are the accounts of its field "members" (and its "owner"); its administrators the ids of its field "admins".
using System;
using System.Collections.Generic;
using System.Linq;

namespace Backend
{
    public partial class BackendServer
    {
        void RegisterMembers()
        {
            // ref = community: its members
            Api("communitymembers", r =>
            {
                Dictionary<string, object> dicCommunity = FindRecord("community", r.Get("ref"));
                if (dicCommunity == null)
                    return Fail("norecord");
                return Ok("messages", "", "list", CommunityMembers(dicCommunity).Select(a => MemberRow(dicCommunity, a)).ToList());
            });
            // ref = community, person = member, type = admin | member: the member's role
            Api("editcommunitymember", r =>
            {
                Dictionary<string, object> dicCommunity = FindRecord("community", r.Get("ref"));
                if (dicCommunity == null || !CommunityMembers(dicCommunity).Any(a => a.strId == r.Get("person")))
                    return Fail("nomember");
                lock (objLock)
                {
                    List<string> lstAdmins = Ids(dicCommunity, "admins").Where(a => a != r.Get("person")).ToList();
                    if (r.Get("type") == "admin")
                        lstAdmins.Add(r.Get("person"));
                    dicCommunity["admins"] = string.Join(",", lstAdmins);
                }
                return Ok("id", r.Get("person"));
            });
        }

        private Dictionary<string, object> MemberRow(Dictionary<string, object> dicCommunity, Account obAccount)
        {
            string strValue;
            return new Dictionary<string, object>()
            {
                { "id", obAccount.strId },
                { "name", obAccount.dicFields.TryGetValue("name", out strValue) ? strValue : obAccount.strId },
                { "email", obAccount.dicFields.TryGetValue("email", out strValue) ? strValue : "" },
                { "availability", obAccount.dicFields.TryGetValue("availability", out strValue) ? strValue : "" },
                { "type", Field(dicCommunity, "owner") == obAccount.strId ? "owner" : Ids(dicCommunity, "admins").Contains(obAccount.strId) ? "admin" : "member" },
                { "community", Field(dicCommunity, "id") }
            };
        }
    }
}
