namespace PingLib
{
    /// <summary>
    /// What the Pings panel needs from its host window: the signed-in member, the notification setting,
    /// the badge on the Pings button and the sending of a sticker (to the notification manager)
    /// </summary>
    public interface IPingSticker
    {
        void ShowPingBadge(bool blShow);
        string GetMemberId();
        string GetMemberName();
        bool isNotificationEnabled();
        void AddNewPingSticker(string id, string stickerid, string authorid, string authorname, string communityid, string communityname, string recipientid, string recipienttype, string datetime);
    }
}
