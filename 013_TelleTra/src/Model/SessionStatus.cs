using System;
using System.Collections.Generic;

namespace TelleTra.Model
{
    /// <summary>
    /// The signed-in session, saved in AppConfig.bin (BinaryFormating).
    /// </summary>
    [Serializable]
    public class SessionStatus
    {
        public string strSessionStatus;
        public string strMemberAPIId;
        public string strMemberId;
        public string strUserName;
        public string strPassword;
        public string strPIN;
        public string strEmail;
        public string strType;
        public string strFunction;
        public string strRequired;
        public string strProtected;
        public string strAvailability;
        public DateTime datSessiondate;
        public string strUTCTimeOffset;
        public string strNewestVersion;
        public string strUpdateURL;
        public string strImage;
        public string strThumbnail;
        public string strImageDateTime;
        public string strNetwork;
        public string strNetworkName;
        public string strNetworkDescription;
        public string strNetworkLogo;
        public string strFeatures;
        public string strDialogue;
        public string strDialogueNumber;
        public string strDialogueCommunity;
        public string strDialogueSession;
        public string strNotifyIP;
        public string strNotifyPort;
        public string strConnectIP;
        public string strConnectPort;
        public string strMessageUpdateType;
        public List<App> apps;
        public Settings settings;
        public List<Network> networks;
    }
}
