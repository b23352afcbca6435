/*
 * Declares callbacks for host and co-host requests and replies, each reporting success; one
 * carries a member and a meeting id.
 */
using System.Windows.Controls;

namespace JiveLib
{
    public interface IMemberControl
    {
        void OnAskedToMakeHost(bool isSuccess);
        void OnAskingMakeHost(PeerSessionMemberData obMember, string strMeetingId);
        void OnRepliedOfMakeHost(bool isSuccess);
        void OnAskedToMakeCoHost(bool isSuccess);
        void OnRepliedOfMakeCoHost(bool isSuccess);
    }
}
