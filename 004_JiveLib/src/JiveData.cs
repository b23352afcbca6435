/*
 * Shared static settings for the library plus the shapes of peer-session replies. JiveLibData
 * holds resource paths, file-type name tables and an internet status value that SetInternet and
 * GetInternet guard with the same lock object, so a read never overlaps a write.
 * NewPeerSessionParsing and NewPeerSessionParsing1 are two forms of a session record: the first
 * keeps members as one string and excludes its member list from field serialization, and the
 * second takes members as a list of membertypes.
 */
using System;
using System.Management;
using System.Threading;
using JiveLib;
using System.Web.Script.Serialization;
using System.Collections.Generic;

namespace JiveLib
{
    #region Jive Lib Data
    public class JiveLibData
    {
        public static Int32 internet = 1;
        public static Int32 intTimeout = 30000;

        /// <summary>
        /// Pack URIs that resolve to resources embedded in the JiveLib assembly; the paths end in a
        /// slash, so a file name can be appended directly.
        /// </summary>
        public static string strImagePath = "pack://application:,,,/JiveLib;component/Images/";
        public static string strEmoticonsPath = "pack://application:,,,/JiveLib;component/Images/Emoticons/";
        /// <summary>
        /// Null until assigned elsewhere, like strJiveDir, strJiveDownload and strDisplayAppName
        /// below.
        /// </summary>
        public static string strEmojisPath;
        public static string strEmotunesPath = "D:\\DevUser\\Development\\Project\\Current\\Jive\\JiveUILib\\Emotunes\\";
        public static string strEmotunesImagePath = "pack://application:,,,/JiveLib;component/Images/";

        public static string strJiveDir;
        public static string strJiveDownload;
        public static string strDisplayAppName;

        /// <summary>
        /// Private lock object shared by SetInternet and GetInternet; both must use it for the lock
        /// to mean anything.
        /// </summary>
        private static readonly object objInternet = new object();

        public static void SetInternet(Int32 intInternet)
        {
            // Monitor.Enter with Exit in finally acts like the lock statement in GetInternet, so
            // the monitor is released even if the body throws.
            Monitor.Enter(objInternet);
            try
            {
                JiveLibData.internet = intInternet;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(objInternet);
            }
        }

        public static Int32 GetInternet()
        {
            lock (objInternet)
            {
                return JiveLibData.internet;
            }
        }


        public static string[] strArrViewFileType = { "Image", "Video", "Audio", "HTML", "Documents", "Drawings", "Text", "Animage" };
        public static string[] strArr = { "Image" };
        public static int[] intArrFileType = { 1 };
    }
    #endregion

    [Serializable]
    public class NewPeerSessionParsing
    {
        /// <summary>
        /// NonSerialized keeps the member list out of field-based formatters such as
        /// BinaryFormatter, so after such a round trip list is null.
        /// </summary>
        [NonSerialized]
        private List<PeerSessionMemberData> _list;
        public int status { get; set; }
        public string messages { get; set; }
        public string id { get; set; }
        public string meeting { get; set; }
        public string meetingname { get; set; }
        public string number { get; set; }
        public string host { get; set; }
        public string hostname { get; set; }
        public string members { get; set; }
        public string cohosts { get; set; }
        public string observers { get; set; }
        public string username { get; set; }
        public string connect { get; set; }
        public string connectport { get; set; }
        public string title { get; set; }
        public string key { get; set; }
        public string extraappdata { get; set; }
        public string datastatus { get; set; }
        public string meetingstate { get; set; }
        public string appclosetime { get; set; }
        public string lastmessageidle { get; set; }
        public int volume { get; set; }

        public List<PeerSessionMemberData> list
        {
            get
            {
                return _list;
            }
            set
            {
                _list = value;
            }
        }
    }

    public class NewPeerSessionParsing1
    {
        public int status { get; set; }
        public string messages { get; set; }
        public string id { get; set; }
        public string meeting { get; set; }
        public string meetingname { get; set; }
        public string number { get; set; }
        public string host { get; set; }
        /// <summary>
        /// Unlike NewPeerSessionParsing, members here is a list of id, name and type entries, not
        /// one string.
        /// </summary>
        public List<membertypes> members { get; set; }
        public string cohosts { get; set; }
        public string observers { get; set; }
        public string connect { get; set; }
        public string connectport { get; set; }
        public string key { get; set; }
        public string datastatus { get; set; }
        public int volume { get; set; }
        public List<PeerSessionMemberData> list { get; set; }
    }

    public class membertypes
    {
        public string id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
    }
}
