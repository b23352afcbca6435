using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using System.Net.NetworkInformation;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
namespace GalveLio.Data
{
    /// <summary>
    /// Carries the state of one queued item: its identity, status, attempt count, target API, flags
    /// and any attached files or key-value data, with every field reached through a public
    /// property.
    /// </summary>
    [Serializable]
    public class ClsHeaderQueue
    {
        /// <summary>
        /// Each field starts at null, false or 0, the same as its type default, so a newly built
        /// item has nothing set and readers must handle null strings and collections.
        /// </summary>
        private string _strObjectId = null;
        private string _strObjType = null;
        private string _strVerifyId = null;
        private string _strStatus = null;
        private string _strOperation = null;
        /// <summary>
        /// Nothing in this class changes the attempt count after creation, so any counting is done
        /// by callers through the setter.
        /// </summary>
        private int _intAttempt = 0;
        private string _strApiName = null;
        private bool _isFileUploading = false;
        private bool _isEncrypt = false;
        private bool _isAICall = false;
        private string _strFilePath = null;
        /// <summary>
        /// strFileName and intFileProgress are auto-properties with no explicit backing field,
        /// unlike the other members, but they are read and written the same way.
        /// </summary>
        public string strFileName { get; set; }
        public int intFileProgress { get; set; }
        private string _strFileSize=null;
        private string _strFileType = null;
        private string _strPassword = null;
        /// <summary>
        /// A plain pass-through property with no checks, so it stores and returns exactly what
        /// callers assign, including null.
        /// </summary>
        public string strPassword {
            get
            {
                return _strPassword;
            }
            set
            {
                _strPassword = value;
            }
        }     
        private List<UploadFile> _lstUploadFile = null;
        /// <summary>
        /// Both dictionaries stay null until a caller assigns one, and the setters store the given
        /// reference, so the caller and this item then share the same dictionary instance.
        /// </summary>
        private Dictionary<string,string> _objHashMapData = null;
        private Dictionary<string,string> _dicDisplayData = null;
        public string strObjectId
        {
            get
            {
                return _strObjectId;
            }
            set
            {
                _strObjectId = value;
            }
        }
        public string strObjType
        {
            get
            {
                return _strObjType;
            }
            set
            {
                _strObjType = value;
            }
        }
        public string strVerifyId
        {
            get
            {
                return _strVerifyId;
            }
            set
            {
                _strVerifyId = value;
            }
        }
        public string strStatus
        {
            get
            {
                return _strStatus;
            }
            set
            {
                _strStatus = value;
            }
        }
        public string strOperation
        {
            get
            {
                return _strOperation;
            }
            set
            {
                _strOperation = value;
            }
        }
        public int intAttempt
        {
            get
            {
                return _intAttempt;
            }
            set
            {
                _intAttempt = value;
            }
        }

        public string strApiName
        {
            get
            {
                return _strApiName;
            }
            set
            {
                _strApiName = value;
            }
        }
        public bool isFileUploading
        {
            get
            {
                return _isFileUploading;
            }
            set
            {
                _isFileUploading = value;
            }
        }
        public bool isEncrypt
        {
            get
            {
                return _isEncrypt;
            }
            set
            {
                _isEncrypt = value;
            }
        }
        public bool isAICall
        {
            get
            {
                return _isAICall;
            }
            set
            {
                _isAICall = value;
            }
        }
        public string strFilePath
        {
            get
            {
                return _strFilePath;
            }
            set
            {
                _strFilePath = value;
            }
        }

        public Dictionary<string, string> objHashMapData
        {
            get
            {
                return _objHashMapData;
            }
            set
            {
                _objHashMapData = value;
            }
        }

        public Dictionary<string, string> dicDisplayData
        {
            get
            {
                return _dicDisplayData;
            }
            set
            {
                _dicDisplayData = value;
            }
        }
        public string strFileSize
        {
            get
            {
                return _strFileSize;
            }
            set
            {
                _strFileSize = value;
            }
        }

        public string strFileType
        {
            get
            {
                return _strFileType;
            }
            set
            {
                _strFileType = value;
            }
        }

        /// <summary>
        /// The setter stores the list reference it is given, so files added to that list later by
        /// anyone holding it also appear here.
        /// </summary>
        public List<UploadFile> LstUploadFile
        {
            get
            {
                return _lstUploadFile;
            }
            set
            {
                _lstUploadFile = value;
            }
        }
    }

    /// <summary>
    /// Describes one file attached to an upload, giving its original and new paths, size, names,
    /// availability flag and an optional open stream.
    /// </summary>
    [Serializable]
    public class UploadFile
    {
        
        public string FilePath { get; set; }
        public string NewFilePath { get; set; }
        public string FileSize { get; set; }
        public string Name { get; set; }
        public string Filename { get; set; }
        public string ContentType { get; set; }
        public bool isFileAvailable { get; set; }
        public UploadFile()
        {
            // Defaults the content type to the generic binary MIME type, so a file with no
            // detected type still carries a usable value until a caller sets a specific one.
            ContentType = "application/octet-stream";
        }
        /// <summary>
        /// The class neither opens nor disposes this stream, so whoever assigns it keeps
        /// responsibility for closing it.
        /// </summary>
        public Stream Stream { get; set; }
    }

    /// <summary>
    /// Event data that passes a handler the result text, the item that produced it and a verify
    /// flag, so one handler can tell which item the result belongs to.
    /// </summary>
    public class ClsQResultArgs : EventArgs
    {
        public string strResult { get; set; }
        public ClsHeaderQueue objClsHeaderQueue { get; set; }
        public bool IsVerify { get; set; }
    }

    /// <summary>
    /// Static values shared by all code in the assembly, since the class has no access modifier and
    /// is therefore internal, with the same values seen by every thread.
    /// </summary>
    class CommonStaticData
    {
        public static int internet = 1;
        /// <summary>
        /// A mutable static rather than a constant, so a change made at runtime is seen by every
        /// later reader.
        /// </summary>
        public static int intTimeOut = 30000;
        public static bool blDisplayException = false;
        /// <summary>
        /// A dedicated object that code updating the shared internet value can lock on, so
        /// concurrent updates from several threads run one at a time.
        /// </summary>
        public static object objLockUpdateInternet = new object();
    }
}
