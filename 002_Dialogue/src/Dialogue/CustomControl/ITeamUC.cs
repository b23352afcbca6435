namespace Dialogue.CustomControl
{
    /// <summary>
    /// What TeamUC asks of the window that holds it (Home).
    /// </summary>
    public interface ITeamUC
    {
        /// <summary>
        /// The profile image (path or pack URI) of a member, shown on the incoming call of that member.
        /// </summary>
        string GetMemberProfileImage(string strMemberId);
    }
}
