using System;
using System.Collections.Generic;

namespace JiveLib
{
    #region Jive Globals

    public class JiveGlobals
    {
        public enum ChatMsgStatus { SENDING = 0, DELIVERED = 1, SENT = 2, FAILED = 3 }
        public enum DownloadFileStatus { NOTDOWNLOADED = 0, DOWNLOADED = 1, SAVED = 2 }
        public enum DownloadProgressStatus { DOWNLOADPROGRESS = 0 }
        public enum ImageDisplayStatus { NotDisplay = 0, Display = 1 }
    }

    #endregion

    #region Message Details

    /// <summary>
    /// a chat message or file as the message list shows it
    /// </summary>
    public class JiveMessageDetails
    {
        public string id { get; set; }
        public string fl { get; set; }
        public string fn { get; set; }
        public string ft { get; set; }
        public string fs { get; set; }
        public string tx { get; set; }
        public string io { get; set; }
        public string an { get; set; }
        public string dt { get; set; }
        public string content { get; set; }
        public int intMsgStatus { get; set; }
        public int intDownload { get; set; }
        public int intDownloadProgress { get; set; }
        public string strFilePath { get; set; }
        public string strOrignalFileName { get; set; }
        public string strProgress { get; set; }
        public bool blProgress { get; set; }
        public bool blDownloadImage { get; set; }
        public bool blViewFile { get; set; }
        public bool blCancel { get; set; }
        public string strCancelTag { get; set; }
        public filedetails obFileDetails { get; set; }
        public message obMessage { get; set; }
        public WebServiceAPI obWSA { get; set; }
        public List<JiveMessageDetails> lstChildMessages { get; set; }
        public string strParentMessage { get; set; }
        public bool isProfileView { get; set; }
        public bool blActionVisiblity { get; set; }
        public string actionname { get; set; }
        /// <summary>the action and reply cursors (Cursor) and text decorations (TextDecorationCollection), kept as object so the list loads without PresentationCore</summary>
        public object actioncursor { get; set; }
        public string actiontooltip { get; set; }
        public object actiontextdecoration { get; set; }
        public object replycursor { get; set; }
        public string replytooltip { get; set; }
        public object replytextdecoration { get; set; }
    }

    #endregion

    #region Old Messages

    /// <summary>
    /// the "text" API's messages of a meeting
    /// </summary>
    public class oldmessages
    {
        public List<datamanagermessage> messages { get; set; }
    }

    public class datamanagermessage
    {
        public string id { get; set; }
        public string tx { get; set; }
        public string ul { get; set; }
        public string fl { get; set; }
        public string fn { get; set; }
        public string fs { get; set; }
        public string ft { get; set; }
        public string io { get; set; }
        public string au { get; set; }
        public string an { get; set; }
        public string at { get; set; }
        public string dt { get; set; }
        public string ps { get; set; }
        public string pn { get; set; }
        public string pt { get; set; }
        public string ty { get; set; }
    }

    #endregion
}
