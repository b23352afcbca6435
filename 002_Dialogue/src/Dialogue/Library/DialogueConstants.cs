namespace Dialogue.Library
{
    /// <summary>
    /// Names the program sends and compares: queue operations and statuses, API names, post and push-notification keys, titles.
    /// </summary>
    public static class DialogueConstants
    {
        #region Queue operations and statuses

        public const string Operation_add = "add";
        public const string Operation_edit = "edit";

        public const string StatusLive = "live";
        public const string StatusQueue = "queue";
        public const string StatusError = "error";
        public const string StatusDraft = "draft";
        public const string StatusActive = "active";

        #endregion

        #region APIs

        public const string strApi_community = "community";
        public const string strApi_communitycategories = "communitycategories";
        public const string strApi_newcommunity = "newcommunity";
        public const string strApi_editcommunity = "editcommunity";
        public const string strApi_deletecommunity = "deletecommunity";
        public const string strApi_completecommunity = "completecommunity";
        public const string strApi_approvecommunity = "approvecommunity";
        public const string strApi_draftcommunity = "draftcommunity";
        public const string strApi_leavecommunity = "leavecommunity";

        #endregion

        #region Keys

        public const string strObjectCommunity = "community";
        public const string strObjectCategory = "category";
        public const string strObjectRef = "ref";
        public const string strObjectId = "id";
        public const string strObjectNone = "none";
        public const string strObjectMembers = "members";
        public const string strobjectItem = "item";
        public const string stringNameObject = "name";
        public const string strObjectText = "text";
        public const string strObjectPnType = "pntype";
        public const string strObjectSender = "sender";
        public const string strObjectDevice = "device";
        public const string strobjectKey = "key";

        #endregion

        #region Titles

        public const string txtCommunities = "Communities";
        public const string txtCommunity = "Community";

        #endregion
    }
}
