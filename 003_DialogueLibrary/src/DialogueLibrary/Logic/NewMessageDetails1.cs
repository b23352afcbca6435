using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DialogueLibrary.Logic
{
    /// <summary>
    /// One message row: the server's short fields (JSON of "messages") and the client's state.
    /// Saved with BinaryFormating (message file, queue and archive files).
    /// </summary>
    [Serializable]
    public class NewMessageDetails1 : INotifyPropertyChanged
    {
        #region Server fields

        public string id = "";
        public string tx = "";
        public string fl = "No";
        public string fn = "";
        public string ft = "";
        public string ty = "";
        public string pn = "";
        public string ps = "";
        public string gn = "";
        public string gr = "";
        public string au = "";
        public string cn = "";
        public string co = "";
        public string io = "";
        public string vn = "";
        public string cv = "";
        public string st = "";
        public string ct = "";
        public string type = "";
        public string name = "";
        public string person = "";
        public string group = "";

        #endregion

        #region Client fields

        public string strSentMsgCode = "";
        public string strFormJSON = "none";
        public bool blUpdateMsgCode = false;
        public int intDownload = 0;
        public int intDownloadProgress = 0;
        /// <summary>0 sent, 1 in the send queue, 2 received / verified, -1 sending</summary>
        public int intMsgStatus = 2;
        public int intSendTry = 0;
        public int intStopUpload = 0;
        public int intIndex = 0;
        public string strCommunityCode = "";
        public string strSenderCode = "";
        public string strAuthor = "";
        public string strFeature = "";
        public string strData = "";
        public string strAction = "";
        public string strActionMessageId = "";
        public string strParentMessage = "";
        public string strMultiplePerson = "";
        public string strMultipleGroup = "";
        public string strArchiveFileName = "";
        public string strSendFileMessageCode = "";
        public string strSendFileMessageDate = "";
        public string strCancelTag = "";
        public List<NewMessageDetails1> lstChildMessages = null;
        [NonSerialized]
        public WebServiceAPI obWSA = null;
        public bool blReply = false;
        public bool blCancel = false;
        public bool blDownloadImage = false;
        public bool blFooterVisiblity = false;
        public bool isActionOpened = false;
        public bool isProfileView = false;
        public bool isVisible = true;
        public int intActionColor = 1;
        public int intReplyColor = 1;
        public string actionname = "";

        #endregion

        #region Bound properties

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _blActionVisiblity = false;
        public bool blActionVisiblity
        {
            get { return _blActionVisiblity; }
            set { _blActionVisiblity = value; OnPropertyChanged("blActionVisiblity"); }
        }

        // Fields the row binds (MessageListView.xaml): author, date, link, file name and size, and the row's parts shown
        private string _an = "", _dt = "", _ul = "", _fs = "0", _strOrignalFileName = "";
        private bool _blHeaderVisiblity = false, _isOnlyMesssage = true, _isViewFileName = false, _blProgress = false, _blViewFile = false;
        public string an { get { return _an; } set { _an = value; OnPropertyChanged("an"); } }
        public string dt { get { return _dt; } set { _dt = value; OnPropertyChanged("dt"); } }
        public string ul { get { return _ul; } set { _ul = value; OnPropertyChanged("ul"); } }
        public string fs { get { return _fs; } set { _fs = value; OnPropertyChanged("fs"); } }
        public string strOrignalFileName { get { return _strOrignalFileName; } set { _strOrignalFileName = value; OnPropertyChanged("strOrignalFileName"); } }
        public bool blHeaderVisiblity { get { return _blHeaderVisiblity; } set { _blHeaderVisiblity = value; OnPropertyChanged("blHeaderVisiblity"); } }
        public bool isOnlyMesssage { get { return _isOnlyMesssage; } set { _isOnlyMesssage = value; OnPropertyChanged("isOnlyMesssage"); } }
        public bool isViewFileName { get { return _isViewFileName; } set { _isViewFileName = value; OnPropertyChanged("isViewFileName"); } }
        public bool blProgress { get { return _blProgress; } set { _blProgress = value; OnPropertyChanged("blProgress"); } }
        public bool blViewFile { get { return _blViewFile; } set { _blViewFile = value; OnPropertyChanged("blViewFile"); } }

        // Cursor / tooltip / TextDecorationCollection of the action and reply links (WPF values, not saved)
        [NonSerialized] private object _actioncursor, _actiontooltip, _actiontextdecoration, _replycursor, _replytooltip, _replytextdecoration;
        public object actioncursor { get { return _actioncursor; } set { _actioncursor = value; OnPropertyChanged("actioncursor"); } }
        public object actiontooltip { get { return _actiontooltip; } set { _actiontooltip = value; OnPropertyChanged("actiontooltip"); } }
        public object actiontextdecoration { get { return _actiontextdecoration; } set { _actiontextdecoration = value; OnPropertyChanged("actiontextdecoration"); } }
        public object replycursor { get { return _replycursor; } set { _replycursor = value; OnPropertyChanged("replycursor"); } }
        public object replytooltip { get { return _replytooltip; } set { _replytooltip = value; OnPropertyChanged("replytooltip"); } }
        public object replytextdecoration { get { return _replytextdecoration; } set { _replytextdecoration = value; OnPropertyChanged("replytextdecoration"); } }

        /// <summary>The text as a FlowDocument with emoticons (a FlowDocument; built when the row binds it, not saved).</summary>
        [NonSerialized] private object _document;
        public object document
        {
            get
            {
                if (_document == null && !string.IsNullOrEmpty(tx))
                    _document = DialogueLibCommonFunction.TextDocument(tx);
                return _document;
            }
        }

        public void OnPropertyChanged(string strName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strName));
        }

        #endregion
    }

    /// <summary>Message row of the older message files (read only to convert them).</summary>
    [Serializable]
    public class NewMessageDetails
    {
        public string id, dt, tx, ul, fl, fn, strOrignalFileName, ft, fs, ty, pn, ps, gn, gr, an, au, cn, co, io, strFormJSON, vn, cv, st, ct;
        public int intDownload, intMsgStatus;
        public bool blUpdateMsgCode;
    }
}
