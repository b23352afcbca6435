using System;
using System.Collections.Generic;

namespace DialogueLibrary.Logic
{
    #region JSON replies (JavaScriptSerializer)

    /// <summary>Reply of "check" / "session".</summary>
    public class Check
    {
        public int status { get; set; }
        public string messages { get; set; }
        /// <summary>poll interval, ms</summary>
        public int check { get; set; }
        public int timeout { get; set; }
        public string onlinestatus { get; set; }
        public int messagesall { get; set; }
        public int messagesreceived { get; set; }
        public int memberevents { get; set; }
    }

    /// <summary>Reply of "messages".</summary>
    public class MessageAPIResponse
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<NewMessageDetails1> list { get; set; }
    }

    /// <summary>Reply of "newmessage" (and of a file upload).</summary>
    public class MessageSendResponse
    {
        public int status { get; set; }
        public string messages { get; set; }
        public string id { get; set; }
        public string datetime { get; set; }
        public string conversation { get; set; }
        public List<MessageSendList> list { get; set; }
    }

    /// <summary>One receiver of a sent message.</summary>
    public class MessageSendList
    {
        public string id { get; set; }
        public string person { get; set; }
        public string ps { get; set; }
        public string group { get; set; }
        public string gr { get; set; }
        public string type { get; set; }
        public string ty { get; set; }
    }

    /// <summary>One community of "communities".</summary>
    public class RecComList
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string categoryname { get; set; }
        public string category { get; set; }
        public string created { get; set; }
        public string logo { get; set; }
        public string members { get; set; }
        public string type { get; set; }
        public string membertype { get; set; }
        public string messagesettings { get; set; }
        public string listsettings { get; set; }
    }

    /// <summary>Reply of "communities" / "archivecommunities".</summary>
    public class RecComData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<RecComList> list { get; set; }
        public List<DialogueInvitationData> invitations { get; set; }
    }

    /// <summary>A community invitation (also a list row: width and brushes are set by the client).</summary>
    public class DialogueInvitationData
    {
        public string id { get; set; }
        public string community { get; set; }
        public string name { get; set; }
        public string author { get; set; }
        public string created { get; set; }
        public string status { get; set; }
        public string strId { get; set; }
        public string strCommunityId { get; set; }
        public bool blBold { get; set; }
        public bool blSelectColor { get; set; }
        public bool isVisible { get; set; } = true;
        public double dbInvitationItemWidth { get; set; }
        /// <summary>SolidColorBrush</summary>
        public object scbBackground { get; set; }
        /// <summary>SolidColorBrush</summary>
        public object scbBorder { get; set; }
    }

    /// <summary>One conversation (topic) of "conversations".</summary>
    public class ConversationList
    {
        public string id { get; set; }
        public string community { get; set; }
        public string name { get; set; }
        public string author { get; set; }
        public string created { get; set; }
        public string updated { get; set; }
        public string datastatus { get; set; }
        public string type { get; set; }
    }

    /// <summary>Reply of "conversations".</summary>
    public class ConversationResponse
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<ConversationList> list { get; set; }
    }

    /// <summary>A community member of "messagepeoplegroups" / "conversation".</summary>
    public class MembersData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string status { get; set; }
        public string thumbnail { get; set; }
        public string imagedatetime { get; set; }
        public string type { get; set; }
    }

    /// <summary>Reply of "messagepeoplegroups": members and groups of a community.</summary>
    public class ComMemberGroup
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<MembersData> members { get; set; }
        public List<MembersData> groups { get; set; }
    }

    /// <summary>A conversation of "newconversation" / "conversation".</summary>
    public class DiaConversationData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string community { get; set; }
        public string description { get; set; }
        public string author { get; set; }
        public string created { get; set; }
        public string updated { get; set; }
        public string datastatus { get; set; }
        public string type { get; set; }
    }

    public class ClsCompleteResponse
    {
        public int status { get; set; }
        public string messages { get; set; }
    }

    public class NewConversationMemberResponse
    {
        public int status { get; set; }
        public string messages { get; set; }
        public string id { get; set; }
    }

    #endregion

    #region Client data

    /// <summary>A community as the message screen keeps it (saved in CommunitiesDetails.bin).</summary>
    [Serializable]
    public class CommunitiesDetails
    {
        public string strId, strName, strCat, strDescription, strCreated, strLogo, strMembers, strMemberType, strListSettings, strNewMsgFormatting, strCategoryFull, strComType;
        public int bin = 0;
        /// <summary>Ticks of the last member/group list load (0: reload).</summary>
        public long availablitytimestamp = 0;

        public CommunitiesDetails(string strId, string strName, string strCat, string strDescription, string strCreated, string strLogo,
            string strMembers, string strMemberType, string strListSettings, string strNewMsgFormatting, string strCategoryFull, string strComType)
        {
            this.strId = strId; this.strName = strName; this.strCat = strCat; this.strDescription = strDescription;
            this.strCreated = strCreated; this.strLogo = strLogo; this.strMembers = strMembers; this.strMemberType = strMemberType;
            this.strListSettings = strListSettings; this.strNewMsgFormatting = strNewMsgFormatting; this.strCategoryFull = strCategoryFull; this.strComType = strComType;
        }
    }

    /// <summary>Verify code of a sent message waiting for "verify".</summary>
    public class ClsSentCodeDetails
    {
        public string strVerify, strMessageCode;
        public NewMessageDetails1 obMsg;
        public ClsSentCodeDetails(string strVerify, string strMessageCode, NewMessageDetails1 obMsg)
        {
            this.strVerify = strVerify; this.strMessageCode = strMessageCode; this.obMsg = obMsg;
        }
    }

    public class ProgressEventArgs : EventArgs
    {
        public int intProgress;
        public ProgressEventArgs(int intProgress) { this.intProgress = intProgress; }
    }

    public class UpDownEventArgs : EventArgs
    {
        public string strFileName, strText;
        public NewMessageDetails1 obMsgDetails;
        public UpDownEventArgs(string strFileName, string strText) { this.strFileName = strFileName; this.strText = strText; }
    }

    public class VisibleArgs : EventArgs
    {
        public bool blVisiblity, blCancel;
        public VisibleArgs(bool blVisiblity, bool blCancel) { this.blVisiblity = blVisiblity; this.blCancel = blCancel; }
    }

    /// <summary>A link or file to show in the library's browser.</summary>
    public class ClsBrowserControl : EventArgs
    {
        public int intFileType;
        public string strURL;
        public ClsBrowserControl(int intFileType, string strURL) { this.intFileType = intFileType; this.strURL = strURL; }
    }

    /// <summary>An attachment to zip when saving messages.</summary>
    public class SaveFileData
    {
        public string strPath, strFileName;
    }

    #endregion
}

namespace DialogueLibrary.Logic
{
    /// <summary>A member of a conversation ("conversation" reply members, the members screen rows).</summary>
    public class ConversationMemberData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string person { get; set; }
        public string type { get; set; }
        public string created { get; set; }
        public string verify { get; set; }
        public string datastatus { get; set; }
        public string queuestatus { get; set; }
        public string onlinestatus { get; set; }
        public string color { get; set; }
        public string image { get; set; }
        public double dbConversationMemberItemWidth { get; set; }
        /// <summary>SolidColorBrush</summary>
        public object scbBackground { get; set; }
        /// <summary>SolidColorBrush</summary>
        public object scbBorder { get; set; }
    }

    /// <summary>winmm: number of sound input devices (the compose box dims its audio button without one).</summary>
    public static class WaveNative
    {
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        public static extern int waveInGetNumDevs();
    }
}
