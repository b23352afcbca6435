/*
 * Carries settings and session values from one page or class to another as a plain property bag.
 * Every member is an auto-property with no validation, so any value left unassigned keeps its type
 * default: null for strings, lists and objects, 0 for ints, and false for bools. Consumers must
 * therefore check strings and lists for null before using them, and any flag left unset reads as
 * off.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

namespace JiveLib.Jive.Library.ParsingClasses
{
    // this class we need to transfer the data between two page/class
    public class JiveParams
    {
        /// <summary>
        /// This is the only member that holds a WPF object, and a Window has thread affinity, so
        /// code on other threads must reach it through its Dispatcher.
        /// </summary>
        public Window parentWindow { get; set; }
        public string userName { get; set; }
        public string strName { get; set; }
        public string strPassword { get; set; }
        public string strDate { get; set; }
        public string strDisplayDate { get; set; }
        public string strFrom { get; set; }
        public string strDuration { get; set; }
        public string strDescription { get; set; }
        public string strMemberType { get; set; }
        public string strPeerSessionId { get; set; }
        public string strOldConnectionId { get; set; }
        public string strPeerSessionNumber { get; set; }
        public string strPeerSessionKey { get; set; }
        /// <summary>
        /// The integer timeouts, ports and intervals in this class carry no unit or range check
        /// here, and an unassigned one reads as 0.
        /// </summary>
        public int intConnectionTimeOut { get; set; }
        public string strParentId { get; set; }
        public string strInvitingMemberId { get; set; }
        public string strSessionId { get; set; }
        public string strLoggedInMemberId { get; set; }
        public string strAPIName { get; set; }
        public int intConnectionManagerPort { get; set; }
        public string strProfileImagePath { get; set; }
        public bool needToCalInviteMember { get; set; }
        public string strSystemId { get; set; }
        public int intHostConnectionTimeout { get; set; }
        public string strAppName { get; set; }
        public bool needToTakeSystemName { get; set; }
        public bool needDiaplyName { get; set; }
        public bool needDisplaySchedule { get; set; }
        public string strMeetingType { get; set; }
        public bool needDisplayMeetingId { get; set; }
        public NewPeerSessionParsing obNewPeerSessionParsing { get; set; }
        public bool isMemebrDropDown { get; set; }
        public bool needToHideMemberNonPrivate { get; set; }
        public bool isALLHasAllMessages { get; set; }
        public bool isCallMeetingDetails { get; set; }
        public string strStartDataManager { get; set; }
        public bool isItControlMeeting { get; set; }
        public int ScreenInterval { get; set; }
        public int VideoInterval { get; set; }
        public string connectionManagerIP { get; set; }
        public string strMemberTag { get; set; }
        public string strAfterMakeHostType { get; set; }
        public bool isHostSpeakerOnly { get; set; }
        public string strAllowToRemoveInActiveMember { get; set; }
        public bool needToLoadOldText { get; set; }
        public string strOldMessageParsingType { get; set; }
        public string strAddmemberAction { get; set; }
        public bool isDemoApp { get; set; }
        /// <summary>
        /// Both lists stay null until assigned. WaitingUI's constructor takes a
        /// List&lt;AppActionData&gt; and treats null the same as empty, collapsing its more-actions
        /// image.
        /// </summary>
        public List<JiveMessageDetails> lstWaitingMessage { get; set; }
        public List<AppActionData> lstAppAction { get; set; }
        public bool needToNotifyHostOnLeavingParticipant { get; set; }
        public bool needToNotifyMemberOnLeavingParticipant { get; set; }
        public bool canHostWaitforNextJoin { get; set; }
        public bool needPlaySoundOnStartChat { get; set; }
        public bool canNotifyidleMember { get; set; }
        public bool canNotifyidleCohost { get; set; }
        /// <summary>
        /// idleNotifyTime and idleRemoveTime are independent ints, and this class does not check
        /// that one is smaller than the other.
        /// </summary>
        public int idleNotifyTime { get; set; }
        public int idleRemoveTime { get; set; }
        public string strCheckIdleMessageType { get; set; }
        public string strAppCloseTime { get; set; }
        public string strLastMessageForIdle { get; set; }
        /// <summary>
        /// The seven bool flags in ClsSocketEnable all start false, so an instance created without
        /// setting any of them requests none of the listed streams. This property itself is null
        /// until assigned.
        /// </summary>
        public ClsSocketEnable clsSocketEnable { get; set; }
        public string strBasePath { get; set; }
        public bool canFileUploadThroughtAPI { get; set; }
        /// <summary>
        /// The encryption switches are separate bools, and nothing in this class ties the screen or
        /// video switch to canHaveEndToEndEncryption.
        /// </summary>
        public bool canHaveEndToEndEncryption { get; set; }
        public bool needScreenEncription { get; set; }
        public bool needVideoEncription { get; set; }
        public bool isAuthotNameDisplay { get; set; }
        public bool needDisplayTypingMemberName { get; set; }
        public bool needShowNotificationOnStartChat { get; set; }
        public bool isThisSchduledMeeting { get; set; }
    }
}
