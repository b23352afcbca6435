/*
 * Plain data holders for peer-to-peer file transfer and session membership messages. FileProgress
 * tracks one peer's transfer through mutable flags, a progress value and an attempt count. block
 * carries one indexed chunk of bytes. info, portinfo and member describe a peer's address and its
 * per-channel ports as strings, while serverdata, addmembers and removemembers wrap server
 * messages. None of the types validates or initializes anything, so list properties start null and
 * every value is whatever the caller last assigned.
 */
using System;
using System.Collections.Generic;
using JiveLib;

namespace JiveLib
{
    #region Class Hands Hand Shaking Data
    /// <summary>
    /// Per-peer transfer state where each property passes straight through to its backing field, so
    /// the flags carry no ordering or consistency rule of their own and callers must set and reset
    /// them.
    /// </summary>
    public class FileProgress
    {
        private int _progress;
        private int _attempt;
        private PeerSessionMemberData _peerSessionMember;
        bool _isStatSendingFile;
        bool _isRecievedAll;
        bool _isGotSendAll;
        bool _isRequestingMissiging;
        bool _isError;
        public PeerSessionMemberData peerSessionMember
        {
            get
            {
                return _peerSessionMember;
            }
            set
            {
                _peerSessionMember = value;
            }
        }

        public int progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
            }
        }

        public int attempt
        {
            get
            {
                return _attempt;
            }
            set
            {
                _attempt = value;
            }
        }
        public bool isError
        {
            get
            {
                return _isError;
            }
            set
            {
                _isError = value;
            }
        }

        /// <summary>
        /// Backed by _isStatSendingFile, the only property here whose field name differs from its
        /// own.
        /// </summary>
        public bool isStartSendingFile
        {
            get
            {
                return _isStatSendingFile;
            }
            set
            {
                _isStatSendingFile = value;
            }
        }

        public bool isRecievedAll
        {
            get
            {
                return _isRecievedAll;
            }
            set
            {
                _isRecievedAll = value;
            }
        }


        public bool isGotSendAll
        {
            get
            {
                return _isGotSendAll;
            }
            set
            {
                _isGotSendAll = value;
            }
        }

        public bool isRequestingMissiging
        {
            get
            {
                return _isRequestingMissiging;
            }
            set
            {
                _isRequestingMissiging = value;
            }
        }
    }

    /// <summary>
    /// Serializable, so a formatter such as BinaryFormatter can copy it; data is null until
    /// assigned, and no rule links its length to id or index.
    /// </summary>
    [Serializable]
    public class block
    {
        public int id { set; get; }
        public int index { set; get; }
        public byte[] data { set; get; }
    }

    [Serializable]
    public class info
    {
        public string ipaddress { set; get; }
        public string port { set; get; }
        public portinfo portinfo { set; get; }
    }

    /// <summary>
    /// json keeps its nested payload as a string rather than a typed object, so reading it takes a
    /// second deserialization step; connectionids is null until assigned.
    /// </summary>
    [Serializable]
    public class serverdata
    {
        public string type { set; get; }
        public string json { set; get; }
        public List<string> connectionids { set; get; }
    }

    /// <summary>
    /// Every port is a string, so converting it to a number and handling null or empty values is
    /// left to the reader.
    /// </summary>
    [Serializable]
    public class portinfo
    {
        public string routerip { set; get; }
        public string messageport { set; get; }
        public string udpmessageport { set; get; }
        public string textport { set; get; }
        public string dataport { set; get; }
        public string resenddataport { set; get; }
        public string screenport { set; get; }
        public string audioport { set; get; }
        public string mousecontrolport { set; get; }
        public string keyboardcontrolport { set; get; }
        public string videoport { set; get; }
    }

    public class addmembers
    {
        public string id { set; get; }
        public string connectionid { set; get; }
        public string action { set; get; }
        public List<member> members { set; get; }
    }

    /// <summary>
    /// Same identifying fields as addmembers but no member list.
    /// </summary>
    public class removemembers
    {
        public string id { set; get; }
        public string connectionid { set; get; }
        public string action { set; get; }
    }

    /// <summary>
    /// Holds a member's identity, its address with the same port set as portinfo, and free-text
    /// state fields; all are strings and none is checked.
    /// </summary>
    public class member
    {
        public string id { set; get; }
        public string name { set; get; }
        public string memberid { set; get; }
        public string type { set; get; }
        public string tag { set; get; }
        public string connection { set; get; }
        public string ipaddress { set; get; }
        public string network { set; get; }
        public string messageport { set; get; }
        public string udpmessageport { set; get; }
        public string textport { set; get; }
        public string dataport { set; get; }
        public string resenddataport { set; get; }
        public string screenport { set; get; }
        public string audioport { set; get; }
        public string mousecontrolport { set; get; }
        public string keyboardcontrolport { set; get; }
        public string videoport { set; get; }
        public string system { set; get; }
        public string appstate { set; get; }
        public string screenstate { set; get; }
        public string audiostate { set; get; }
        public string videostate { set; get; }
        public string availability { set; get; }
    }
    #endregion
}
