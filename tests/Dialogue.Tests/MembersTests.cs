using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Backend;
using Dialogue.CustomControl.Communities;
using Dialogue.CustomControl.Members;
using TelleTra;
using TelleTra.Model;
using Xunit;

namespace Dialogue.Tests
{
    /// <summary>The Members tab of a community: its members and their roles from the server.</summary>
    public class MembersTests : IDisposable
    {
        private readonly BackendServer obServer = BackendServer.Start();

        public void Dispose()
        {
            obServer.Dispose();
        }

        [Fact]
        public void MembersOfTheCommunityWithTheirRoles()
        {
            Account obMe = obServer.NewAccount("owner@dialogue.test", "Owner", "pw", new Request());
            Account obAdmin = obServer.NewAccount("admin@dialogue.test", "Admin", "pw", new Request());
            Account obOther = obServer.NewAccount("other@dialogue.test", "Other", "pw", new Request());
            obServer.NewAccount("outsider@dialogue.test", "Outsider", "pw", new Request());
            obServer.dicSessions["s2"] = obMe.strId;
            string strCommunity = obServer.NewId();
            lock (obServer.objLock)
                obServer.Records("community").Add(new Dictionary<string, object>() { { "id", strCommunity }, { "name", "Team" }, { "owner", obMe.strId },
                    { "members", string.Join(",", obMe.strId, obAdmin.strId, obOther.strId) }, { "admins", obAdmin.strId } });
            CytazaStaticData.strBaseAPIURL = obServer.strBaseURL;
            CytazaStaticData.obSessionStatus = new SessionStatus() { strSessionStatus = "s2", strMemberId = obMe.strId };

            MembersLogic obLogic = new MembersLogic(new CommunityData() { id = strCommunity });
            obLogic.GetMembersListFromServer(Dispatcher.CurrentDispatcher);

            Assert.Equal(new[] { "Owner:owner", "Admin:admin", "Other:member" }, obLogic.lstMembers.Select(m => m.name + ":" + m.type).ToArray());
            Assert.All(obLogic.lstMembers, m => Assert.Equal(strCommunity, m.community));
        }
    }
}
