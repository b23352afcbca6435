using System;

namespace TelleTra.Model
{
    /// <summary>
    /// The user's settings, saved in User\&lt;member&gt;\Settings.bin (BinaryFormating).
    /// </summary>
    [Serializable]
    public class SettingDetails
    {
        // 0 ask every time, 1 sign in again, 2/3 keep signed in
        public int intLoginOption;
        public int intR;
        public int intG;
        public int intB;
        public string strRingtoneName;
        public bool isRingtoneEnable;
        public double dbRingtoneVolume;
        public string strAutoDownload;
        public string strDownloadFolder;
        public int intDownloadFolderType;
        // 2 = on
        public int isNotificationEnabled;
        public bool blEnableNotification;
        public bool blMessageShadow;
        public bool isMinimizeModeEnable;
        public bool isTopMinimizeModeEnable;
        public string strAvailability;
        public string strSelectedLanguage;
        public bool IsDefaultCollectionStypeIsGrid;
        public bool blAutoDisplay;
        public int intArchive;
        public string strStartWeekDay;
        public bool isStartOnStartUp;
        public bool isOpenAlways;
        public bool isEditDirect;
        public bool isNeedToAskConfirmation;
        public bool isAutoSave;
        public bool isAutoView;
        public bool isArchiveEnable;
    }
}
