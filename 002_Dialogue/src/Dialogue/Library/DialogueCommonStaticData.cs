using System.Configuration;
using TelleTra;

namespace Dialogue.Library
{
    /// <summary>
    /// Values the program's screens share: image folders, layout percent, the open page, paths of the signed-in member, servers.
    /// </summary>
    public static class DialogueCommonStaticData
    {
        #region Images and layout

        /// <summary>Images of the dialogue UI library (DialogueUILib).</summary>
        public static string strDiaLibImagePath = "pack://application:,,,/DialogueUILib;component/Images/";

        /// <summary>Images of the program itself.</summary>
        public static string strImagePath = "pack://application:,,,/Dialogue;component/Images/";

        public static int intPercent = 0;

        /// <summary>Name of the page on screen ("Message", "Team", "Communities", "Invitations", ...).</summary>
        public static string strCurrentPage = "";

        public static bool blDisplayException = false;

        public static string strAppName = "Dialogue";

        #endregion

        #region Paths of the signed-in member (set by DialogueCommonFunction.UserFolderCreation)

        public static string strPathMemberIdFolder = "";
        public static string strPathQueueUploadTempFolder = "";

        #endregion

        #region Servers and versions

        /// <summary>Meeting (Jive) server: appSettings "JiveBaseAPIURL", else the main server; ends with "/" as JiveLib's WebServiceAPI appends the API name.</summary>
        public static string strJiveBaseAPIURL = (ConfigurationManager.AppSettings["JiveBaseAPIURL"] ?? CytazaStaticData.strBaseAPIURL).TrimEnd('/') + "/";

        /// <summary>The program's version (kept by TelleTra at start).</summary>
        public static string appVersion { get { return CytazaStaticData.appVersion; } }

        public static int intTimeOut { get { return CytazaStaticData.intTimeOut; } }

        public static string strInstallerName64 = "DialogueSetup64.exe";
        public static string strInstallerName32 = "DialogueSetup32.exe";
        public static string strUpdateVersionURL64 = "";
        public static string strUpdateVersionURL32 = "";

        #endregion
    }
}
