using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace JiveLib
{
    #region Peer Session Member Data

    /// <summary>
    /// a member of the meeting: its wire details (as in member), endpoints, UI flags and transfer state
    /// </summary>
    public class PeerSessionMemberData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string memberid { get; set; }
        public string type { get; set; }
        public string tag { get; set; }
        public string system { get; set; }
        public string member { get; set; }
        public string ipaddress { get; set; }
        public string network { get; set; }
        public string connection { get; set; }
        public string way { get; set; }
        public string image { get; set; }
        /// <summary>the name and image as the member picker (ImageCombobox) binds them</summary>
        public string strName { get { return name; } }
        public string strImagePath { get { return image; } }
        public string appstate { get; set; }
        public string screenstate { get; set; }
        public string videostate { get; set; }
        public string audiostate { get; set; }
        public string availability { get; set; }
        public long lastnotification { get; set; }
        public int notificationcount { get; set; }

        public string messageport { get; set; }
        public string udpmessageport { get; set; }
        public string textport { get; set; }
        public string dataport { get; set; }
        public string resenddataport { get; set; }
        public string screenport { get; set; }
        public string audioport { get; set; }
        public string mousecontrolport { get; set; }
        public string keyboardcontrolport { get; set; }
        public string videoport { get; set; }

        public IPEndPoint MessageEndpoint { get; set; }
        public IPEndPoint UDPMessageEndpoint { get; set; }
        public IPEndPoint TextEndpoint { get; set; }
        public IPEndPoint DataEndpoint { get; set; }
        public IPEndPoint ResendDataEndpoint { get; set; }
        public IPEndPoint ScreenEndpoint { get; set; }
        public IPEndPoint AudioEndpoint { get; set; }
        public IPEndPoint MouseControlEndpoint { get; set; }
        public IPEndPoint KeyboardControlEndpoint { get; set; }
        public IPEndPoint VideoEndpoint { get; set; }

        public bool isSelect { get; set; }
        public bool blBold { get; set; }
        public bool blSelectColor { get; set; }
        public bool isAllowPrivateMessage { get; set; }
        public bool isMicAvailable { get; set; }
        public bool isMicMute { get; set; }
        public bool isMicEnable { get; set; }
        public bool isSpeakerAvailable { get; set; }
        public bool isSpeakerMute { get; set; }
        public bool isRemove { get; set; }
        public bool isPrivateCall { get; set; }
        public int privatecallstatus { get; set; }
        public bool isMakeHostVisible { get; set; }
        public bool isMakeCoHostVisible { get; set; }
        public bool isMakeMemberVisible { get; set; }
        public bool isMakeHostEnable { get; set; }
        public bool isMakeCoHostEnable { get; set; }
        public bool isMakeMemberEnable { get; set; }
        public bool isControlOnVisible { get; set; }
        public bool isControlOffVisible { get; set; }

        public file receivedFile { get; set; }
        public videodata receivedScreen { get; set; }
        public videodata receivedVideo { get; set; }
        public List<AcknowledgementData> lstAfterUploadFiles { get; set; }
        public bool blFileUQRunning { get; set; }
        public ManualResetEvent obSendStartedEvent { get; set; }
    }

    #endregion

    #region Wire Objects

    [Serializable]
    public class notification
    {
        public string action { set; get; }
        public string connectionid { set; get; }
        public string member { set; get; }
        public string membername { set; get; }
        public string data { set; get; }
        public string id { set; get; }
    }

    [Serializable]
    public class message
    {
        public string id { set; get; }
        public string meetingid { set; get; }
        public string connectionid { set; get; }
        public string from { set; get; }
        public string fromtype { set; get; }
        public string to { set; get; }
        public string toname { set; get; }
        public string totype { set; get; }
        public string content { set; get; }
        public string contenttype { set; get; }
        public string messagedatetime { set; get; }
        public string messagetype { set; get; }
        public string encrypted { set; get; }
        public int attempt { set; get; }
    }

    [Serializable]
    public class filedetails
    {
        public string id { set; get; }
        public string meetingid { set; get; }
        public string connectionid { set; get; }
        public string name { set; get; }
        public string size { set; get; }
        public string type { set; get; }
        public string time { set; get; }
        public string from { set; get; }
        public string fromtype { set; get; }
        public string to { set; get; }
        public string toname { set; get; }
        public string totype { set; get; }
        public string filesendtype { set; get; }
        public string blockscount { set; get; }
        public int attempt { set; get; }
    }

    /// <summary>
    /// a reply of the connection manager, the router or a peer: one of its members is set
    /// </summary>
    [Serializable]
    public class Parsing
    {
        public notification notification { set; get; }
        public message message { set; get; }
        public info info { set; get; }
        public portinfo portinfo { set; get; }
        public filedetails filedetails { set; get; }
    }

    #endregion

    #region File

    /// <summary>
    /// a file being sent or received in blocks
    /// </summary>
    public class file
    {
        public filedetails obFileDetails { get; set; }
        public JiveMessageDetails obMessagDt { get; set; }
        public bool isAPIDownload { get; set; }
        public string path { get; set; }
        public int progress { get; set; }
        public List<FileProgress> lstFileProgress { get; set; }
        public List<block> blocks { get; set; }
        public List<byte[]> lstBlockBytes { get; set; }
        public int intDownloadIndex { get; set; }
        public double dbTotalRecievedCount { get; set; }
        public long lgReceiveBlock { get; set; }
        public bool isDownloadRunning { get; set; }
        public bool isSendAllRunning { get; set; }
        public object lockSendAll = new object();
        public bool isErrorinFileDownload { get; set; }
        public bool isGotRecievedAll { get; set; }
        public bool isDownloadCompleted { get; set; }
        public string strLastRequestedMissing { get; set; }
        public FileStream downloadStream { get; set; }

        private string strDownloadStreamPath = "";

        public void InitializeDownloadStream(string strPath)
        {
            strDownloadStreamPath = strPath;
            downloadStream = new FileStream(strPath, FileMode.Create, FileAccess.Write);
        }

        public void FileWrite(byte[] bytes)
        {
            downloadStream.Write(bytes, 0, bytes.Length);
        }

        public void CloseStream()
        {
            if (downloadStream != null)
            {
                downloadStream.Flush();
                downloadStream.Close();
                downloadStream = null;
            }
        }

        public string GetDownloadStreamPath()
        {
            return strDownloadStreamPath;
        }
    }

    #endregion

    #region Received Queues

    public class ScreenRecQData
    {
        public PeerSessionMemberData obMember { get; set; }
        public byte[] screenData { get; set; }
    }

    public class VideoRecQData
    {
        public PeerSessionMemberData obMember { get; set; }
        public byte[] videoData { get; set; }
    }

    #endregion

    #region Meeting Actions

    public class AppActionData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string image { get; set; }

        public AppActionData() { }

        public AppActionData(string id, string name, string image)
        {
            this.id = id;
            this.name = name;
            this.image = image;
        }
    }

    #endregion
}
