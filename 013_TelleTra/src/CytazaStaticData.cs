using System;
using System.Collections.Generic;
using TelleTra.Model;

namespace TelleTra
{
    /// <summary>
    /// Values the whole program shares: configuration (set by ClsStartUpLogic.UpdateAppData), paths,
    /// the signed-in session and settings, texts. (Also called CytazaStaticData by older callers.)
    /// </summary>
    public static class CytazaStaticData
    {
        #region Session

        public static SessionStatus obSessionStatus;
        public static SettingDetails obSettingDetails;

        #endregion

        #region URL

        public static string strBaseAPIURL = "";
        public static string strBaseAPIURL1 = "";
        public static string[] strArrBaseURLs = new string[0];
        public static int intBaseIndex = 0;

        #endregion

        #region Texts

        public static Dictionary<string, string> dicAllTexts = new Dictionary<string, string>();
        public static List<LanguageDetails> lstLanguageDetails = new List<LanguageDetails>();
        public static string strSelectedLanguage = "";
        public static string strDefaultLanguage = "en";
        public static string[] strMonth = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        // default texts.txt / keys.txt shipped beside the program
        public static string strTextsPath = AppDomain.CurrentDomain.BaseDirectory + "Texts\\";

        #endregion

        #region Path and file name

        public static string strBasePath = "";
        public static string strAppDataPath = "";
        public static string strPathTextsFolder = "";
        public static string strPathUserFolder = "";
        public static string strPathMemberIdFolder = "";
        public static string strAppConfigFile = "AppConfig.bin";
        public static string strSettingFileName = "Settings.bin";
        public static string strLanguageFileName = "languages.bin";
        public static string strAppVersionFileName = "appversion.txt";
        public static string strSplashDateTime = "SplashDateTime.txt";
        public static string strImagePath = "pack://application:,,,/DialogueUILib;component/Images/";
        public static string strProfileImage = "";
        public static string strProfileThumbnail = "";

        #endregion

        #region App

        public static string strAppId = "";
        public static string strApiId = "";
        public static string strAppName = "";
        public static string strDisplayAppName = "";
        public static string appVersion = "";
        public static string appVersionDate = "";
        public static string strDeviceId = "";
        public static string strDateFormat = "d-m-y24";
        public static string strCurrentPage = "";
        public static string strDefaultAutoDownloadSetting = ",On,WiFi,MobileData,Image,Animage,Video,Audio,Documents,Text,Others,Unknown,HTML,Drawings,LargeFile";
        public static string strTermWebLink = "";
        public static string strPolicyWebLink = "";
        public static string strCompanyWebLink = "";
        public static string strAppWebLink = "";
        public static string strCompanyName = "";
        public static string strAppCopyWrite = "";

        #endregion

        #region State

        // request timeout (ms); the session reply sets it
        public static int intTimeOut = 20000;
        public static int intCheck = 0;
        public static bool blDateChanged = false;
        public static bool blWelcome = false;
        public static bool isChangePasswordSignout = false;

        #endregion

        /// <summary>
        /// The text of a key in the selected language, or strDefault.
        /// </summary>
        public static string GetText(string strKey, string strDefault)
        {
            string strText;
            if (dicAllTexts != null && dicAllTexts.TryGetValue(strKey, out strText) && !string.IsNullOrEmpty(strText))
                return strText;
            return strDefault;
        }

        public static bool IsJson(string strInput)
        {
            strInput = strInput.Trim();
            return (strInput.StartsWith("{") && strInput.EndsWith("}")) || (strInput.StartsWith("[") && strInput.EndsWith("]"));
        }
    }
}
