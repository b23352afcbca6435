/*
 * Holds the app's shared state as static fields: server URLs, resource and file names, folder
 * paths, counters, flags and timeouts. Alongside that state sit a few helpers. DownloadProfile
 * starts a background thread that works through lstMemberProfileDownload. For each entry it
 * downloads a thumbnail into a temp folder, moves it into the member's folder, updates the
 * matching entry in the caller's list and raises evtUPdateProfile. The folder path fields must be
 * assigned before that runs, and createBaseURLArray fills dicBaseURLs from strArrBaseAPIURLs and
 * intBaseIndex. resetVariable puts part of the state back to its defaults, and GetText reads from
 * dicAllTexts.
 */
using TelleTra.Model;
using DialogueVisualPanel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Threading;

namespace DialogueLibrary.Logic
{
    /// <summary>
    /// Every member is static, so each value is shared by the whole process; only resetVariable
    /// puts any of them back, and it covers just part of them.
    /// </summary>
    public class DialogueLibCommonStaticData
    {
        /// <summary>Reply status of the APIs.</summary>
        public enum WebResponse { FAIL = 0, SUCCESS = 1 }

        #region String

        // Url
        public static Dictionary<string, string> dicBaseURLs = new Dictionary<string, string>();

        /// <summary>
        /// createBaseURLArray picks one entry by intBaseIndex; an appSettings value can replace the
        /// whole array with a single entry.
        /// </summary>
        public static string[] strArrBaseAPIURLs = { "https://apin.chatservice.example/", "http://api.chatservice-uk.example/", "http://api.chatservice-in.example/" };
        /// <summary>
        /// Must stay within strArrBaseAPIURLs; after the array shrinks to one configured URL, only
        /// 0 is valid, and any other index throws inside createBaseURLArray, which is caught there
        /// and leaves "newbase" unset.
        /// </summary>
        public static int intBaseIndex = 0;
        public static string strImagePath = "pack://application:,,,/DialogueUILib;component/Images/";
        public static string strEmoticonsPath = "pack://application:,,,/DialogueUILib;component/Images/Emoticons/";
        /// <summary>
        /// Built once when the type initializes, from the name of the assembly holding this class,
        /// whereas the image paths above name DialogueUILib directly.
        /// </summary>
        public static string strTextsPath = "pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Texts/";
        public static List<LanguageDetails> lstLanguageDetails = new List<LanguageDetails>();
        /// <summary>
        /// Lookup table for GetText; a key that is absent here makes GetText return the caller's
        /// default.
        /// </summary>
        public static Dictionary<string, string> dicAllTexts = new Dictionary<string, string>();
        public static bool isMinimizeMode = false;
        /// <summary>
        /// Both language codes start as "en"; resetVariable leaves them as they are.
        /// </summary>
        internal static string strSelectedLanguage = "en";
        internal static string strDefaultLanguage = "en";

        #region FileName

        // folder and file name
        internal static string strAppVersionFileName = "appversion.txt";

        /// <summary>
        /// Bare file names without a folder; a folder path has to be put in front of them before
        /// any file access.
        /// </summary>
        internal static string strLanguageFileName = "languages.bin";
        public static string strSplashDateTime = "SplashDateTime.txt";
        public static string strEmojisDt = "EmojisDt.bin";
        internal static string strSettingFileName = "Settings.bin";

        internal static string strNotesFileName = "Notes.bin";

        internal static string strQueueNotesFileName = "QueueNotes.bin";

        internal static string strQueueHeaderFileName = "QueueList.bin";

        internal static string strAutoSaveFile = "AutoSaveFile.bin";

        internal static string strMessagesFileName = "MessageConfig.bin";

        internal static string strLastMemberEventFile = "LastMemberEvent.txt";

        #endregion FileName

        // image editor
        public static string strImageEditorFeature = "rotate,fliphor,flipver";

        public static string strImageEditorFeatureValue = "AutoResize=0";
        public static string strImageEditorFeatureProfile = "rotate,fliphor,flipver";
        public static string strImageEditorFeatureProfileValue = "AutoResize=1";
        public static string strApiId = "YOUR_API_ID";
        public static string strAppId = "dialogue";

        /// <summary>
        /// Begins with a comma, so splitting it on commas yields an empty first element, then "On"
        /// and the category names.
        /// </summary>
        public static string strDefaultAutoDownloadSetting = ",On,WiFi,MobileData,Image,Animage,Video,Audio,Documents,Text,Others,Unknown,HTML,Drawings,LargeFile";

        public static string strAppName = "Dialogue";

        public static string strComImage = "qcom.png";
        public static string strInvitationImage = "invites.png";
        public static string strCurrentPage = "Login";
        public static string strLoginEmail = "";
        public static string strLoginPass = "";
        public static string strForgetPasswordEmail = "";
        public static string strSignUpEmail = "";
        public static string strDateFormat = "d-m-y24";

        #endregion String

        #region Number

        /// <summary>
        /// resetVariable sets this back to 1, not 0.
        /// </summary>
        public static int intStopDownload = 1;

        public static int intAutoSave = 0;

        // integer value (represent download splash is completed or not) 1(completed) or 0(not completed)
        public static int intSplashDownload = 0;

        // integer value (represent download Login Image is completed or not) 1(completed) or 0(not completed)
        public static int intLoginDownload = 0;

        // integer value (represent network connection available or not) 1(available) or 0(not available)
        public static int internet = 1;

        // integer value (represent user has been logged in or not) 1(yes) or 0(no)
        public static int login = 0;

        // to count the new unread message
        public static int intMessageNotificationCount = 0;

        // default state : 0, 1 : busy
        public static int intWaitCursor = 0;

        // default state : 20,000
        public static int intDefaultTimeOut = 20000;

        // default state : 20,000
        public static int intMessageWithRefTimeout = 20000;

        // default state : 60,000
        public static int intMessageWithoutRefTimeout = 60000;

        // to count the invite list in search
        public static int intInvitationCount = 0;

        // up date check message
        public static int intCheckMsgCount = 0;

        // up date  community check message
        public static int intCheckCommunities = 0;

        /// <summary>
        /// Set back to 0 by resetVariable.
        /// </summary>
        public static int intMemberEvents = 0;

        // intAccClose number of times check get_account_close returned ok (account freeze or account delete)
        public static int intAccClose = 1;

        /// <summary>
        /// resetVariable does not reset this field.
        /// </summary>
        public static int intPercent = 0;

        #region Record audio parameter

        /// <summary>
        /// Holds seconds despite the int prefix and the double type: 180 is three minutes.
        /// </summary>
        public static double intAudioRecordingLimitSec = 180;

        #endregion Record audio parameter

        #region DisplayException

        public static bool blDisplayException = false;

        #endregion DisplayException

        // port status : false (not occupied), true (occupied)
        public static bool blPort = false;

        #region Scroll vertival position state

        /// <summary>
        /// Both scroll positions are set back to 0 by resetVariable.
        /// </summary>
        public static double dbScrolVertivalPos = 0;
        public static double dbScrolVerArch = 0;

        #endregion Scroll vertival position state

        // integer value system parameter
        internal static int intSystem = 0;

        #endregion Number

        #region Boolean

        // bool welcome check
        public static bool blWelcome = false;

        /// <summary>
        /// Kept as a string, with "0" as the starting value; resetVariable restores "0" for this
        /// field and the next one.
        /// </summary>
        public static string strSelectedComRef = "0";

        public static string strLastSelectedComRef = "0";

        // check Do app is splash download
        public static bool blDownloadSplash = false;

        // check Do login image is downloaded
        public static bool blDownloadLoginImage = false;

        public static bool blRightClick = false;

        // bool : community not reachable
        public static bool blDialogueAvailablity = false;

        public static bool blCommunityContextMenu = false;

        #endregion Boolean

        /// <summary>
        /// Work queue for DownloadProfile; the worker always takes index 0 and acts on strMeta
        /// ("delete" or "no"), dropping entries with any other value.
        /// </summary>
        public static List<DialogueVisualPanelData> lstMemberProfileDownload = new List<DialogueVisualPanelData>();
        public static string[] strArrViewFileType = new string[] { "Image", "Video", "Audio", "HTML", "Documents", "Drawings", "Text", "Animage" };
        public static string[] strArr = new string[] { "Image" };
        public static int[] intArrFileType = new int[] { 1 };
        /// <summary>
        /// Both arrays hold eight entries in the same order.
        /// </summary>
        public static string[] strArrSpecialChar = new string[] { "'", "\"", "&", "!", "+", "?", "#", "|" };
        public static string[] strArrSpecialCharAscii = new string[] { "27", "22", "26", "21", "2B", "3F", "23", "7C" };

        /// <summary>
        /// Guards reads of internet; DownloadProfile copies the value into a local under this lock
        /// and passes the copy to each download.
        /// </summary>
        public static object objLockUpdateInternet = new object();
        public static object objLockUpdateMessageRec = new object();

        /// <summary>
        /// Index 0 is "Jan" and index 11 is "Dec".
        /// </summary>
        public static string[] strMonth = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        #region "Property"

        // path
        public static string strBasePath;

        /// <summary>
        /// All paths are null until assigned; resetVariable does not clear them.
        /// </summary>
        public static string strEmojisPath;
        public static string strAppDataPath;
        public static string strPathUpload;
        public static string strPathQueueUpload;
        public static string strPathTextsFolder;
        public static string strPathCaptureFolder;
        public static string strPathUserFolder;
        public static string strPathMemberIdFolder;
        public static string strPathMemberIdRecipientFolder;
        /// <summary>
        /// DownloadProfile appends strId straight onto this, so the value must end with a backslash
        /// for the member folder to be a subfolder; e.g. "...\Members\" plus "42" gives
        /// "...\Members\42\".
        /// </summary>
        public static string strPathOtherMembersFolder;
        public static string strPathOtherMembersImageFolder;
        /// <summary>
        /// Deleted and recreated before every thumbnail download, so each download starts in an
        /// empty folder.
        /// </summary>
        public static string strPathTempThumbailFolder;
        public static string strPathUserArchiveFolder;
        public static string strPathUserArchiveDownloadsFolder;

        #endregion "Property"
        /// <summary>
        /// Raised by the download worker with the matching caller-list entry as sender, which can
        /// be null, and null event args; resetVariable drops every subscriber.
        /// </summary>
        public static event EventHandler evtUPdateProfile;

        #region "Logic"

        /// <summary>
        /// Holds the last worker thread; DownloadProfile checks IsAlive on it so it does not start
        /// a second worker while one is still running.
        /// </summary>
        private static Thread tdDownloadProfile = null;
        public static bool isDownloadProfileRunning = false;
        /// <summary>
        /// Returns at once and starts a worker only if four things hold: the queue is not empty,
        /// there is no live worker, the internet snapshot is nonzero and the running flag is false.
        /// lstMemberDt is the caller's list; matching entries in it get the new image path.
        /// </summary>
        public static void DownloadProfile(List<DialogueVisualPanelData> lstMemberDt)
        {
            try
            {
                // A snapshot of internet taken under the lock; it is also the value the "no"
                // branch passes to DownloadFile.
                int intInternet = 0;
                lock (objLockUpdateInternet)
                {
                    try
                    {
                        intInternet = internet;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }
                if (lstMemberProfileDownload != null && lstMemberProfileDownload.Count > 0 && (tdDownloadProfile == null || tdDownloadProfile.IsAlive == false) && intInternet != 0 && !isDownloadProfileRunning)
                {
                    tdDownloadProfile = new Thread(() =>
                    {
                        try
                        {
                            // The flag is set inside the thread and cleared in finally, so it goes
                            // back to false even when the loop throws.
                            isDownloadProfileRunning = true;
                            // Waits five seconds before the first download.
                            Thread.Sleep(5000);
                            WebServiceAPI objWebServiceAPI = new WebServiceAPI();

                            // Each pass handles the head entry: a success or an unknown strMeta
                            // removes it, and a failed download breaks out. A failed entry
                            // therefore stays first in the queue for the next DownloadProfile
                            // call.
                            while (lstMemberProfileDownload.Count > 0)
                            {
                                DialogueVisualPanelData obData = lstMemberProfileDownload[0];
                                // Before downloading, this branch takes a fresh internet snapshot
                                // under the lock.
                                if (obData.strMeta == "delete")
                                {
                                    lock (objLockUpdateInternet)
                                    {
                                        try
                                        {
                                            intInternet = internet;
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }
                                    int intPercentage = 0;
                                    // For strDataStatus "7" and strId "42", the file name is
                                    // "7.png" and the target is strPathOtherMembersFolder +
                                    // "42\thumbnail\".
                                    string strFileName = obData.strDataStatus + ".png";
                                    string strFilePath = strPathOtherMembersFolder + obData.strId + @"\thumbnail\";
                                    // delete temp folder
                                    if (Directory.Exists(strPathTempThumbailFolder)) { Directory.Delete(strPathTempThumbailFolder, true); }
                                    // create temp folder
                                    CreateDirectory(strPathTempThumbailFolder);
                                    string strTempFilePath = strPathTempThumbailFolder + strFileName;

                                    // The URL comes from strText; only an intPercentage of exactly
                                    // 100 counts as success.
                                    objWebServiceAPI.DownloadFile(obData.strText, strTempFilePath, ref intPercentage, intInternet);
                                    if (intPercentage == 100)
                                    {
                                        // Removes the old thumbnail folder with all its files so
                                        // that only the new image remains. File.Move would
                                        // otherwise throw if a file with the same name were
                                        // already there.
                                        if (Directory.Exists(strFilePath))
                                        {
                                            Directory.Delete(strFilePath, true);
                                        }
                                        CreateDirectory(strFilePath);
                                        File.Move(strTempFilePath, strFilePath + strFileName);
                                        obData.strImagePath = strFilePath + strFileName;
                                        // Marks the entry as done: strMeta becomes "yes" and the
                                        // URL in strText is cleared, and the caller-list entry
                                        // gets the same values.
                                        obData.strMeta = "yes";
                                        obData.strText = "";
                                        // Matched by strId; the queue entry and the caller's entry
                                        // can be different objects, so both are updated.
                                        DialogueVisualPanelData temp = lstMemberDt.Find(k => k.strId == obData.strId);
                                        if (temp != null)
                                        {
                                            temp.strImagePath = strFilePath + strFileName;
                                            temp.strMeta = "yes";
                                            temp.strText = "";
                                        }
                                        // Raised even when no matching caller entry was found, in
                                        // which case the sender is null.
                                        evtUPdateProfile?.Invoke(temp, null);
                                        lstMemberProfileDownload.Remove(obData);
                                    }
                                    else
                                    {
                                        // Removes the partial temp file and stops the loop,
                                        // leaving this entry first in the queue.
                                        if (File.Exists(strTempFilePath)) { File.Delete(strTempFilePath); }
                                        break;
                                    }
                                }
                                else if (obData.strMeta == "no")
                                {
                                    // Unlike the "delete" branch, this one builds the member and
                                    // thumbnail folders before downloading and reuses the internet
                                    // snapshot taken when DownloadProfile was called.
                                    int intPercentage = 0;
                                    string strFilePath = strPathOtherMembersFolder + obData.strId + @"\";
                                    CreateDirectory(strFilePath);
                                    string strThumbnialPath = strFilePath + @"thumbnail\";
                                    CreateDirectory(strThumbnialPath);
                                    string strFileName = obData.strDataStatus + ".png";
                                    // For strId "42" and strDataStatus "7" this gives
                                    // strPathOtherMembersFolder + "42\thumbnail\7.png".
                                    string strThumbnailFilePath = strThumbnialPath + strFileName;
                                    // delete temp folder
                                    if (Directory.Exists(strPathTempThumbailFolder)) { Directory.Delete(strPathTempThumbailFolder, true); }
                                    // create temp folder
                                    CreateDirectory(strPathTempThumbailFolder);
                                    string strTempFilePath = strPathTempThumbailFolder + strFileName;

                                    objWebServiceAPI.DownloadFile(obData.strText, strTempFilePath, ref intPercentage, intInternet);
                                    if (intPercentage == 100)
                                    {
                                        // Clears and recreates the thumbnail folder, as in the
                                        // "delete" branch, so File.Move finds no file with the
                                        // same name.
                                        if (Directory.Exists(strThumbnialPath))
                                        {
                                            Directory.Delete(strThumbnialPath, true);
                                        }
                                        CreateDirectory(strThumbnialPath);
                                        File.Move(strTempFilePath, strThumbnailFilePath);
                                        obData.strImagePath = strThumbnailFilePath;
                                        obData.strMeta = "yes";
                                        obData.strText = "";
                                        DialogueVisualPanelData temp = lstMemberDt.Find(k => k.strId == obData.strId);
                                        if (temp != null)
                                        {
                                            temp.strImagePath = strThumbnailFilePath;
                                            temp.strMeta = "yes";
                                            temp.strText = "";
                                        }
                                        evtUPdateProfile?.Invoke(temp, null);
                                        lstMemberProfileDownload.Remove(obData);
                                    }
                                    else
                                    {
                                        if (File.Exists(strTempFilePath)) { File.Delete(strTempFilePath); }
                                        break;
                                    }
                                }
                                else
                                {
                                    // Entries with any other strMeta are dropped without a
                                    // download, so the loop keeps going.
                                    lstMemberProfileDownload.Remove(obData);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception ends the worker; the entries still queued stay for a
                            // later call.
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            isDownloadProfileRunning = false;
                        }
                    });
                    // As a background thread, it does not keep the process running at exit.
                    tdDownloadProfile.IsBackground = true;
                    tdDownloadProfile.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Acts only when the folder is missing; a folder that already exists keeps its
        /// permissions. Any failure, whether in creating the folder or setting its rules, is
        /// printed and not passed to the caller.
        /// </summary>
        public static void CreateDirectory(string strDirName)
        {
            try
            {
                if (!Directory.Exists(strDirName))
                {
                    Directory.CreateDirectory(strDirName);
                    DirectoryInfo objDirInfo = new DirectoryInfo(strDirName);
                    DirectorySecurity objSecurity = objDirInfo.GetAccessControl();
                    // Grants the well-known Everyone SID full control. The container and object
                    // inherit flags pass the rule to subfolders and files, and NoPropagateInherit
                    // stops it at direct children, so grandchildren do not receive it.
                    objSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                    objDirInfo.SetAccessControl(objSecurity);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Example: 15000 sets the default to 15000 and the with-reference timeout to 20000, while
        /// 30000 sets both to 30000; the without-reference timeout always goes back to 60000.
        /// </summary>
        public static void UpdateTimeout(int intTimeout)
        {
            try
            {
                intDefaultTimeOut = intTimeout;
                intMessageWithoutRefTimeout = 60000;

                intMessageWithRefTimeout = intTimeout >= 20000 ? intTimeout : 20000;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so a second call throws because "newbase" already exists. The catch
        /// prints it, and the URL from the first call stays.
        /// </summary>
        public static void createBaseURLArray()
        {
            try
            {
                // appSettings "DialogueBaseAPIURL" (e.g. the backend stand-in, http://127.0.0.1:8090/) replaces the servers above
                string strSettingURL = System.Configuration.ConfigurationManager.AppSettings["DialogueBaseAPIURL"];
                if (!string.IsNullOrEmpty(strSettingURL))
                    strArrBaseAPIURLs = new string[] { strSettingURL };
                // Reads the entry at intBaseIndex; with the default index 0 this is the first
                // server, or the configured URL when one is set.
                dicBaseURLs.Add("newbase", strArrBaseAPIURLs[intBaseIndex]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores defaults for the fields listed here and stops the download work. Paths,
        /// language codes, URLs, texts, internet, login and the splash and login download counters
        /// keep their values.
        /// </summary>
        public static void resetVariable(Dispatcher dispatcher)
        {
            try
            {
                // Setting the event to null removes all handlers, so a worker that is still
                // finishing raises it to no one.
                evtUPdateProfile = null;
                isMinimizeMode = false;
                intStopDownload = 1;
                strSelectedComRef = "0";
                strLastSelectedComRef = "0";
                strComImage = "qcom.png";
                strInvitationImage = "invites.png";
                strCurrentPage = "";

                intMessageNotificationCount = 0;
                blDownloadSplash = false;
                blDownloadLoginImage = false;
                blWelcome = false;
                intProgressValue = 0;
                intWaitCursor = 0;
                dbScrolVertivalPos = 0;
                dbScrolVerArch = 0;
                intInvitationCount = 0;
                intCheckMsgCount = 0;
                intCheckCommunities = 0;
                intAccClose = 1;
                intMemberEvents = 0;
                obSettingDetails = null;
                obSessionStatus = null;
                strLoginEmail = "";
                strLoginPass = "";
                strForgetPasswordEmail = "";
                strSignUpEmail = "";
                // Emptying the queue first makes a running worker's while condition fail on its
                // next check; the thread is then aborted if it is still alive.
                lstMemberProfileDownload.Clear();
                isDownloadProfileRunning = false;
                try
                { if (tdDownloadProfile != null && tdDownloadProfile.IsAlive) tdDownloadProfile.Abort(); }
                catch (ThreadAbortException) { }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns defaulttext when dicAllTexts is null or the key is absent. A null key makes
        /// ContainsKey throw ArgumentNullException, which the catch turns into defaulttext.
        /// </summary>
        public static string GetText(string key, string defaulttext = "")
        {
            try
            {
                if (dicAllTexts != null)
                {
                    return dicAllTexts.ContainsKey(key) ? dicAllTexts[key] : defaulttext;
                }
                else return defaulttext;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return defaulttext;
        }

        /// <summary>
        /// Checks only the first and last characters after trimming, without parsing: "  [1,2] "
        /// gives true and "{]" gives false. A null input throws, since nothing here catches it.
        /// </summary>
        public static bool IsJson(string input)
        {
            input = input.Trim();
            // Because && binds tighter than ||, each opening character must be paired with its
            // matching closing one.
            return input.StartsWith("{") && input.EndsWith("}") || input.StartsWith("[") && input.EndsWith("]");
        }

        /// <summary>
        /// Appends only to a log.txt that already exists under strAppDataPath; the file is never
        /// created here.
        /// </summary>
        public static void LogFile(string strMessage, string strFunctionName)
        {
            try
            {
                string strLogFilePath = strAppDataPath + "log.txt";
                string strLog = "";
                if (File.Exists(strLogFilePath))
                {
                    File.AppendAllText(strLogFilePath, strLog);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// resetVariable sets this to 0 and sets obSettingDetails and obSessionStatus to null.
        /// </summary>
        public static int intProgressValue;
        public static SettingDetails obSettingDetails;
        public static SessionStatus obSessionStatus;

        #endregion "Logic"
    }
}
