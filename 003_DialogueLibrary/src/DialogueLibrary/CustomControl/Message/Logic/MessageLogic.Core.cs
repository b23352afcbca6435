using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using AssistantLib.Data;
using AssistantLib.Logic;
using DialogueLibrary.Logic;
using DialogueLibrary.Message.Logic;
using DialogueVisualPanel;
using BinaryFormating = TelleTra.Logic.BinaryFormating;

namespace DialogueLibrary.CustomControl.Message.Logic
{
    /// <summary>
    /// Core of the message screen's logic: state, events and the interfaces of its host.
    /// </summary>
    public partial class MessageLogic
    {
        #region Interfaces

        /// <summary>What the message screen (MessageMaster) does for the logic.</summary>
        public interface MessageLogicInterface
        {
            void AddFilterName(List<ConversationFilterData> lstFilterName);
            void ArchiveFilter(bool blDeleted);
            void DisplayNumber(int intCount, int intAttachment, int intDraft);
            void MainMsgSendVisiblity(bool blUpdateNotes, bool blUpdateConversation, bool blUpdateMemberGroup, bool blUpdateFileViewer = true, bool blDisplayMessageList = true);
            void RefreshMessageList();
            void RemoveAllMessage();
            void UpdateComMsgCount(string strComId, bool canCalAllMsg, bool isTopicChange, bool isContactChange);
        }

        #endregion

        #region Fields

        /// <summary>The compose box (a MessageEdit; kept as object so the logic also loads where WPF is absent).</summary>
        private object obMsgSend = null;
        public MessageEdit MsgSend { get { return obMsgSend as MessageEdit; } set { obMsgSend = value; } }
        /// <summary>The send queue (a MessageSend; kept as object for the same reason).</summary>
        private object obMsgSendQueue = null;
        public MessageSend obMessageSend { get { return obMsgSendQueue as MessageSend; } set { obMsgSendQueue = value; } }
        public DownloadFileLogic obDownloadFileLogic = null;
        public DialogueLibCommonFunction obCommonFun = new DialogueLibCommonFunction();
        public MessageLogicInterface obMessageLogicInterface = null;
        public MessagesType obMessageType = MessagesType.live;
        public AssistantLogic obDialogueAssistantLogic = null;
        public CommunitiesDetails obSelectedCommunity = null;
        public CommunitiesDetails obAllCommunity = new CommunitiesDetails("0", "All", "", "", "", "", "", "", "", "", "", "");

        public ObservableCollection<NewMessageDetails1> lstMsgDetails = new ObservableCollection<NewMessageDetails1>();
        public List<CommunitiesDetails> lstComDetails = new List<CommunitiesDetails>();
        public ObservableCollection<DialogueVisualPanelData> lstComPopUpData = new ObservableCollection<DialogueVisualPanelData>();
        public ObservableCollection<DialogueVisualPanelData> lstArchiveCommunities = new ObservableCollection<DialogueVisualPanelData>();
        public ObservableCollection<DialogueVisualPanelData> lstTopics = new ObservableCollection<DialogueVisualPanelData>();
        public ObservableCollection<DialogueVisualPanelData> lstRecieverSenderFilterName = new ObservableCollection<DialogueVisualPanelData>();
        public List<DialogueVisualPanelData> lstConversationMembers = new List<DialogueVisualPanelData>();
        public ObservableCollection<DialogueInvitationData> lstInvitations = new ObservableCollection<DialogueInvitationData>();
        public List<DialogueVisualPanelData> lstMemberDt = new List<DialogueVisualPanelData>();
        public List<DialogueVisualPanelData> lstGroupDt = new List<DialogueVisualPanelData>();
        public List<DialogueVisualPanelData> lstJiveAvailablities = new List<DialogueVisualPanelData>();
        public List<ConversationFilterData> strLstFilterUsrName = new List<ConversationFilterData>();
        public List<NewMessageDetails1> lstMessagesWhileOpenReply = new List<NewMessageDetails1>();
        public List<string> lstMsgSearchText = new List<string>();

        public Thread tdUpdateMessage = null;
        public Thread tdUpdateFilterMsg = null;
        public object objLockMsgList = new object();
        public object objLockWriteFile = new object();
        public object objLockFilterUpdateMsg = new object();
        public object obLock = new object();
        public object obLockAddTopic = new object();
        public object obLockCommNot = new object();
        public static object obLockInvitationsArr = new object();

        public int intCheckSleep = 5000;
        public int intTimeout = DialogueLibCommonStaticData.intDefaultTimeOut;
        public int intMainMessageCount = 0;
        public int intMessageAttachmentCount = 0;
        public int intMessageDraftCount = 0;
        public int intMsgCount = 0;
        public int intMsgFun = 0;
        public int intOneTime = 0;
        public int intLastDelForTag = -1;
        public int intLastReplytag = -1;
        public int intMemberForward = 0;
        public int intTotalInvitations = 0;
        public int intTotalOtherComMsg = 0;

        public bool blThreadRun = true;
        public bool blSignout = true;
        public bool blArchiveRun = false;
        public bool isFirstCheckCall = true;
        public bool blFirstTimeInternetUpdate = true;
        public bool isLoadedCommunity = false;
        public bool isLoadedConversation = false;
        public bool isCallingCommunities = false;
        public bool needToRefreshAvailablity = false;
        public bool canAskAppToSelectCom = false;
        public bool isRequiredToRemoveOldMessageAfterReadFile = false;
        public bool needToCalRecientAPIEveryTime = false;
        public bool needToCalCommunityAPIEveryTime = false;
        public bool isTopToBottomList = false, isMessageEditInScroll = false, isShowCommunities = true, isShowConversation = true, isShowTopics = true,
            isDateArchive = false, isReuiredTopicsForAll = false, isAllRequired = true, isShowTopicContext = false, isMsgEditInAll4Conversation = false,
            isBadgeRequiredInAll = false, isReplyActionOpened = false, isSkipNotification = false;

        public string strTypeOfMessageUpdate = "both";
        public string strActions = "";
        public string strMsgType = "all";
        public string strMsgSearchText = "";
        public string strAttachFilter = "All";
        public string strDraftFilter = "All";
        public string strLastMessageCode = "none";
        public string strLastEventId = "none";
        public string strSetValue = "";
        public string strMemberStatus = "";
        public string strFilterConId = "All", strFilterConName = "All", strFilterConType = "none";
        public string strTopicFilter = "none", strTopicFilterName = "All", strTopicFilterCommunityId = "none", strTopicType = "none", strTopicFilterMember = "All";
        public string strSelectedArchiveComId = "0", strSelectedArchiveComName = "All";
        public string strConversationOrTopic = "", strCommunityDisplay = "";
        /// <summary>Community whose people / groups lstMemberDt and lstGroupDt hold.</summary>
        public string strMemberListComRef = "";
        List<DialogueVisualPanelData> lstAvailablities = new List<DialogueVisualPanelData>();

        #endregion

        public MessageLogic(Dispatcher dispatcher, string strTypeOfMessageUpdate, MessageLogicInterface obMessageLogicInterface, object obNotesHost,
            MessagesType obMessageType, string strActions, bool canAskAppToSelectCom, bool isRequiredToRemoveOldMessageAfterReadFile,
            bool needToCalRecientAPIEveryTime, bool needToCalCommunityAPIEveryTime)
        {
            this.obDispatcher = dispatcher;
            this.strTypeOfMessageUpdate = strTypeOfMessageUpdate;
            this.obMessageLogicInterface = obMessageLogicInterface;
            this.obMessageType = obMessageType;
            this.strActions = strActions ?? "";
            this.canAskAppToSelectCom = canAskAppToSelectCom;
            this.isRequiredToRemoveOldMessageAfterReadFile = isRequiredToRemoveOldMessageAfterReadFile;
            this.needToCalRecientAPIEveryTime = needToCalRecientAPIEveryTime;
            this.needToCalCommunityAPIEveryTime = needToCalCommunityAPIEveryTime;
            obSelectedCommunity = obAllCommunity;
        }

        #region Message list lock and file

        public void EnterMonitorMessageList(string strMessage = "")
        {
            Monitor.Enter(objLockMsgList);
        }

        /// <summary>Writes the live message list to its file.</summary>
        public void WriteMessageFile()
        {
            try
            {
                lock (objLockWriteFile)
                    obCommonFun.WriteMessageFile(obMessageType, lstMsgDetails);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        public void ShowCircularProgress(bool blShow, bool blOnlyProgress, bool blHide)
        {
            evtShowProgress?.Invoke(blShow, null);
        }

        public void RefreshMessageListView()
        {
            obMessageLogicInterface?.RefreshMessageList();
        }

        #endregion

        #region Message objects and filters

        public NewMessageDetails1 GetMessageDetailsObject(string id, string dt, string tx, string ul, string fl, string fn, string strOrignalFileName,
            string ft, string fs, string ty, string pn, string ps, string gn, string gr, string an, string au, string cn, string co, string io,
            string strFormJSON, string vn, string cv, string st, string ct, int intDownload, int intMsgStatus, bool blHeaderVisiblity, bool blReply,
            bool isOnlyMesssage, bool blViewFile, bool isViewFileName, bool blFooterVisiblity, bool blUpdateMsgCode)
        {
            return new NewMessageDetails1()
            {
                id = id, dt = dt, tx = tx, ul = ul, fl = fl, fn = fn, strOrignalFileName = strOrignalFileName, ft = ft, fs = fs, ty = ty,
                pn = pn, ps = ps, gn = gn, gr = gr, an = an, au = au, cn = cn, co = co, io = io, strFormJSON = strFormJSON, vn = vn, cv = cv,
                st = st, ct = ct, intDownload = intDownload, intMsgStatus = intMsgStatus, blHeaderVisiblity = blHeaderVisiblity, blReply = blReply,
                isOnlyMesssage = isOnlyMesssage, blViewFile = blViewFile, isViewFileName = isViewFileName, blFooterVisiblity = blFooterVisiblity,
                blUpdateMsgCode = blUpdateMsgCode, strCommunityCode = co, strSenderCode = au, strAuthor = an
            };
        }

        /// <summary>
        /// Applies the filters (community, in / out, attachments, drafts, conversation partner, topic, search text) to a message:
        /// sets isVisible, counts it and lists its partner; returns its id when shown, "" when filtered out.
        /// </summary>
        public string VerifyingMessage(NewMessageDetails1 obMsg, string strComRef, bool blCount, Dispatcher dispatcher)
        {
            if (obMsg == null || obMsg.blHeaderVisiblity)
                return "";
            bool blIn = obMsg.io == "in";
            string strPartnerId = obMsg.ty == "Group" ? obMsg.gr : (blIn ? obMsg.au : obMsg.ps);
            string strPartnerName = obMsg.ty == "Group" ? obMsg.gn : (blIn ? obMsg.an : obMsg.pn);
            bool blVisible = (string.IsNullOrEmpty(strComRef) || strComRef == "0" || obMsg.co == strComRef || obMsg.strCommunityCode == strComRef)
                && (strMsgType == "all" || obMsg.io == strMsgType)
                && (strAttachFilter == "All" || obMsg.fl == "Yes")
                && (strDraftFilter == "All" || obMsg.intMsgStatus == 0)
                && (strTopicFilter == "none" || obMsg.cv == strTopicFilter)
                && (strFilterConId == "All" || (strFilterConType == "Group" ? obMsg.gr == strFilterConId : (obMsg.ty != "Group" && strPartnerId == strFilterConId)));
            if (blVisible && !string.IsNullOrEmpty(strMsgSearchText))
            {
                string strText = ((obMsg.tx ?? "") + " " + (obMsg.strOrignalFileName ?? "") + " " + (obMsg.an ?? "")).ToLower();
                string[] arrWords = lstMsgSearchText.Count > 0 ? lstMsgSearchText.ToArray() : RemovePunctuationsGetArr(strMsgSearchText.ToLower());
                blVisible = arrWords.All(w => strText.Contains(w));
            }
            obMsg.isVisible = blVisible;
            if (!blVisible)
                return "";
            if (blCount)
            {
                intMainMessageCount++;
                if (obMsg.fl == "Yes") intMessageAttachmentCount++;
                if (obMsg.intMsgStatus == 0) intMessageDraftCount++;
            }
            if (!string.IsNullOrEmpty(strPartnerId) && strPartnerId != "0" && strPartnerId != "none" && obMsg.ty != "Everyone" && obMsg.ty != "Conversation")
                strLstFilterUsrName.Add(new ConversationFilterData() { strId = strPartnerId, strName = strPartnerName, strType = obMsg.ty == "Group" ? "Group" : "Personal" });
            return string.IsNullOrEmpty(obMsg.id) ? "shown" : obMsg.id;
        }

        /// <summary>The lower-case words of a search text without punctuation.</summary>
        public string[] RemovePunctuationsGetArr(string strText)
        {
            StringBuilder sbText = new StringBuilder();
            foreach (char c in strText ?? "")
                sbText.Append(char.IsPunctuation(c) ? ' ' : c);
            return sbText.ToString().Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion

        #region Refresh after the last message code

        /// <summary>
        /// Reply of "messages" after strLastMessageCode: new messages go on top of the list (a message this client sent
        /// replaces its queued copy), the last code and counts are updated, the file is written, new "in" messages notified.
        /// </summary>
        public void UpdateMessageResponseHandle(string strMsgResponse, Dispatcher dispatcher, int intNewTotalMessageCount)
        {
            if (string.IsNullOrEmpty(strMsgResponse))
                return;
            MessageAPIResponse obResponse = new WebServiceAPI().GetServiceResponse(strMsgResponse, typeof(MessageAPIResponse)) as MessageAPIResponse;
            if (obResponse == null || obResponse.status != 1 || obResponse.list == null)
                return;
            int intInCount = 0;
            NewMessageDetails1 obLastIn = null;
            EnterMonitorMessageList("Enter UpdateMessageResponseHandle");
            try
            {
                List<NewMessageDetails1> lstNew = new List<NewMessageDetails1>();
                foreach (NewMessageDetails1 obWSMsg in obResponse.list)
                {
                    if (lstMsgDetails.Any(k => k.id == obWSMsg.id))
                        continue;
                    NewMessageDetails1 obMsg = GetMessageDetailsObject(obWSMsg.id, obWSMsg.dt, obWSMsg.tx, obWSMsg.ul, obWSMsg.fl, obWSMsg.fn, obWSMsg.fn,
                        obWSMsg.ft, obWSMsg.fs, obWSMsg.ty, obWSMsg.pn, obWSMsg.ps, obWSMsg.gn, obWSMsg.gr, obWSMsg.an, obWSMsg.au, obWSMsg.cn, obWSMsg.co, obWSMsg.io,
                        "none", obWSMsg.vn, obWSMsg.cv, obWSMsg.st, obWSMsg.ct, 0, 2, false, false, true, false, (obWSMsg.fl == "Yes"), true, true);
                    lstNew.Add(obMsg);
                    if (obMsg.io == "in")
                    {
                        intInCount++;
                        if (obLastIn == null) obLastIn = obMsg;
                    }
                }
                if (obResponse.list.Count > 0)
                    strLastMessageCode = obResponse.list[0].id;
                ExitMonitorMessageList("Exit UpdateMessageResponseHandle before dispatcher");
                try
                {
                OnDispatcher(dispatcher, () =>
                {
                    int intAt = lstMsgDetails.Count > 0 && lstMsgDetails[0].blHeaderVisiblity ? 1 : 0;
                    for (int i = lstNew.Count - 1; i >= 0; i--)
                    {
                        NewMessageDetails1 obSentCopy = lstMsgDetails.FirstOrDefault(k => !k.blHeaderVisiblity && k.io == "out" && k.intMsgStatus == 2
                            && !k.blUpdateMsgCode && k.tx == lstNew[i].tx && lstNew[i].io == "out");
                        if (obSentCopy != null)
                        {
                            obSentCopy.id = lstNew[i].id;
                            obSentCopy.dt = lstNew[i].dt;
                            obSentCopy.blUpdateMsgCode = true;
                            continue;
                        }
                        lstMsgDetails.Insert(intAt, lstNew[i]);
                    }
                });
                }
                finally
                {
                    EnterMonitorMessageList("Enter UpdateMessageResponseHandle after dispatcher");
                }
                foreach (NewMessageDetails1 obMsg in lstNew)
                {
                    VerifyingMessage(obMsg, DialogueLibCommonStaticData.strSelectedComRef, true, dispatcher);
                    if (obMsg.fl == "Yes" && obDownloadFileLogic != null)
                    {
                        GetFileAvailable(obMsg);
                        if (obMsg.intDownload == 0)
                            obDownloadFileLogic.AddDownloadQueue(DialogueLibCommonStaticData.obSettingDetails.strAutoDownload, obMsg.id, obMsg.ft, int.Parse(obMsg.fs));
                    }
                }
                if (intNewTotalMessageCount != -1)
                    DialogueLibCommonStaticData.intCheckMsgCount = intNewTotalMessageCount;
                if (lstNew.Count > 0)
                    WriteMessageFile();
            }
            finally
            {
                ExitMonitorMessageList("Exit UpdateMessageResponseHandle");
            }
            if (lstNew_Count(obResponse) > 0)
            {
                if (obMessageLogicInterface != null)
                {
                    OnDispatcher(dispatcher, RefreshMessageListView);
                    DisplayNumMessage(0, dispatcher);
                }
                if (intInCount > 0 && obLastIn != null)
                    ShowLocalNotification(intInCount, "yes");
            }
            if (obDownloadFileLogic != null)
                obDownloadFileLogic.onThreadDownload(dispatcher);
        }

        /// <summary>Runs the work on the dispatcher's thread (in place when already on it).</summary>
        private static void OnDispatcher(Dispatcher dispatcher, Action obWork)
        {
            if (dispatcher.CheckAccess())
                obWork();
            else
                dispatcher.Invoke(DispatcherPriority.Normal, obWork);
        }

        private int lstNew_Count(MessageAPIResponse obResponse)
        {
            return obResponse.list == null ? 0 : obResponse.list.Count;
        }

        #endregion

        #region Assistant queue and member events

        /// <summary>The logic's own assistant queue (messages and member events are asked through it).</summary>
        public void CreateAssitantLibrary()
        {
            try
            {
                if (obDialogueAssistantLogic != null || DialogueLibCommonStaticData.obSessionStatus == null)
                    return;
                obDialogueAssistantLogic = new AssistantLogic(DialogueLibCommonStaticData.dicBaseURLs["newbase"].TrimEnd('/'), DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                    DialogueLibCommonStaticData.intDefaultTimeOut, obCommonFun.GetInternetValue(), 3);
                obDialogueAssistantLogic.evtOperationResult += ObDialogueAssistantLogic_evtOperationResult;
                obDialogueAssistantLogic.StartAssistantQueue();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        public Dispatcher obDispatcher = null;

        private void ObDialogueAssistantLogic_evtOperationResult(object sender, AssistantQResultArgs e)
        {
            try
            {
                Dispatcher dispatcher = obDispatcher ?? Dispatcher.CurrentDispatcher;
                if (e.obAssistantData.apiName == "messages")
                    UpdateMessageResponseHandle(e.strResult, dispatcher, -1);
                else if (e.obAssistantData.apiName == "memberevents")
                    MemberEventsResponseHandle(e.strResult, dispatcher);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        public void MessagesAPIAssistantLib()
        {
            if (obDialogueAssistantLogic == null) return;
            AssistantData obData = new AssistantData("messages", "", "messages", null, null, "");
            obData.parameters.Add("message", strLastMessageCode);
            obData.parameters.Add("dt", DialogueLibCommonStaticData.strDateFormat);
            obDialogueAssistantLogic.AddAPIInAssitant(obData, false, true, false);
        }

        public void MemberEventsAPIAssistantLib()
        {
            if (obDialogueAssistantLogic == null) return;
            AssistantData obData = new AssistantData("memberevents", "", "memberevents", null, null, "");
            obData.parameters.Add("event", strLastEventId);
            obDialogueAssistantLogic.AddAPIInAssitant(obData, false, true, false);
        }

        /// <summary>Asks the member events after the last one (the check reply counted intCount of them).</summary>
        public void GetMemberEvents(int intCount, Dispatcher dispatcher)
        {
            string strResponse = new WebServiceAPI().GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "memberevents",
                DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intDefaultTimeOut, new string[] { "event", strLastEventId });
            if (MemberEventsResponseHandle(strResponse, dispatcher))
                DialogueLibCommonStaticData.intMemberEvents = intCount;
        }

        /// <summary>
        /// Member events {status, list[{id, type, ref, name, status, community}]}: a member / group removed or added,
        /// a member's availability, a message deleted; the last event id is kept in its file.
        /// </summary>
        public bool MemberEventsResponseHandle(string strResponse, Dispatcher dispatcher)
        {
            Dictionary<string, object> dicReply = string.IsNullOrEmpty(strResponse) ? null : new WebServiceAPI().GetServiceResponse1(strResponse);
            if (dicReply == null || Convert.ToString(dicReply["status"]) != "1" || !dicReply.ContainsKey("list"))
                return false;
            foreach (object obItem in (System.Collections.IEnumerable)dicReply["list"])
            {
                Dictionary<string, object> dicEvent = obItem as Dictionary<string, object>;
                if (dicEvent == null) continue;
                Func<string, string> Get = k => dicEvent.ContainsKey(k) ? Convert.ToString(dicEvent[k]) : "";
                strLastEventId = Get("id");
                string strRef = Get("ref");
                DialogueVisualPanelData obMember = lstMemberDt.Find(k => k.strId == strRef);
                DialogueVisualPanelData obGroup = lstGroupDt.Find(k => k.strId == strRef);
                switch (Get("type"))
                {
                    case "deletemember":
                        if (obMember != null) { lstMemberDt.Remove(obMember); evtDeletedMember?.Invoke(obMember, null); }
                        break;
                    case "deletegroup":
                        if (obGroup != null) { lstGroupDt.Remove(obGroup); evtDeletedGroup?.Invoke(obGroup, null); }
                        break;
                    case "newgroup":
                        if (obGroup == null && Get("community") == strMemberListComRef)
                        {
                            obGroup = new DialogueVisualPanelData() { strId = strRef, strName = Get("name"), strType = "group", strMessageCounter = "0", strMeta = "", strImagePath = DialogueLibCommonStaticData.strImagePath + "group.png" };
                            lstGroupDt.Add(obGroup);
                            evtAddGroup?.Invoke(obGroup, null);
                        }
                        break;
                    case "availability":
                        DialogueVisualPanelData obAvailability = lstAvailablities.Find(k => k.strId == Get("status"));
                        if (obMember != null && obAvailability != null) evtUpdateStatusColor?.Invoke(obMember, obAvailability.color);
                        break;
                    case "deletemessage":
                        NewMessageDetails1 obMsg = lstMsgDetails.FirstOrDefault(k => k.id == strRef);
                        if (obMsg != null) evtDeleteMessage?.Invoke(obMsg, null);
                        break;
                    default:
                        evtNotification?.Invoke(dicEvent, null);
                        break;
                }
            }
            try
            {
                File.WriteAllText(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strLastMemberEventFile, strLastEventId);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return true;
        }

        public void UpdateCommunityNotificationToApp(object obCommunity)
        {
            int intCount = lstComPopUpData.Where(k => k.strId != "0").Sum(k => { int i; return int.TryParse(k.strMessageCounter, out i) ? i : 0; });
            evtUpdateCommunityNotification?.Invoke(obCommunity, intCount);
        }

        #endregion

        #region Permissions and availability

        public List<DialogueVisualPanelData> GetListofAvailablity()
        {
            return lstAvailablities;
        }

        public void SetListofAvailablity(List<DialogueVisualPanelData> lstAvailablities)
        {
            this.lstAvailablities = lstAvailablities ?? new List<DialogueVisualPanelData>();
            needToRefreshAvailablity = true;
            evtRefreshAvailablity?.Invoke(null, null);
        }

        private CommunitiesDetails ComOf(NewMessageDetails1 obMsg)
        {
            return obMsg == null ? null : lstComDetails.Find(k => k.strId == obMsg.co);
        }

        /// <summary>A message can be answered when its community still exists and allows sending (person, group or everyone).</summary>
        public bool HasMessageReplyPermission(NewMessageDetails1 obMsg)
        {
            CommunitiesDetails obCom = ComOf(obMsg);
            return obCom != null && (obCommonFun.FindKeyInString(obCom.strNewMsgFormatting, "person") || obCommonFun.FindKeyInString(obCom.strNewMsgFormatting, "group")
                || obCommonFun.FindKeyInString(obCom.strNewMsgFormatting, "everyone"));
        }

        /// <summary>Answering the author personally needs the person setting.</summary>
        public bool HasMessageAuthorReplyPermission(NewMessageDetails1 obMsg)
        {
            CommunitiesDetails obCom = ComOf(obMsg);
            return obCom != null && obCommonFun.FindKeyInString(obCom.strNewMsgFormatting, "person");
        }

        public bool HasMessageSendFilePermission(NewMessageDetails1 obMsg)
        {
            CommunitiesDetails obCom = obSelectedCommunity != null && obSelectedCommunity.strId != "0" ? obSelectedCommunity : ComOf(obMsg);
            return obCom != null && obCommonFun.FindKeyInString(obCom.strNewMsgFormatting, "file");
        }

        /// <summary>Whether the selected community has the "jive" (peer session) setting.</summary>
        public bool IsJiveinCommunity()
        {
            return obSelectedCommunity != null && obCommonFun.FindKeyInString(obSelectedCommunity.strListSettings, "jive");
        }

        /// <summary>Name of a note made from a message: its first words (at most 50 characters).</summary>
        public string GetNoteName(string strMessage, string strDefaultName)
        {
            string strName = string.Join(" ", RemovePunctuationsGetArr(strMessage ?? ""));
            if (strName.Length == 0) return strDefaultName;
            return strName.Length > 50 ? strName.Substring(0, 50) : strName;
        }

        #endregion

        #region Delete, complete, export

        /// <summary>Deletes a message on the server ("deletemessage", ref = its id) and takes it out of the list.</summary>
        public bool DeleteMessage(string strMessageCode, string strCommunityCode, NewMessageDetails1 obMsg)
        {
            bool blDeleted = false;
            try
            {
                if (obMsg != null && obMsg.intMsgStatus != 2)
                    blDeleted = true;
                else if (obCommonFun.GetInternetValue() != 0)
                {
                    string strResponse = new WebServiceAPI().GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "deletemessage",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intDefaultTimeOut, new string[] { "ref", strMessageCode, "community", strCommunityCode });
                    Dictionary<string, string> dicResult = string.IsNullOrEmpty(strResponse) ? null : new WebServiceAPI().GetServiceResponse(strResponse);
                    blDeleted = dicResult != null && dicResult.ContainsKey("status") && dicResult["status"] == "1";
                }
                if (blDeleted && obMsg != null)
                {
                    EnterMonitorMessageList("Enter DeleteMessage");
                    try
                    {
                        lstMsgDetails.Remove(obMsg);
                        WriteMessageFile();
                    }
                    finally { ExitMonitorMessageList("Exit DeleteMessage"); }
                    if (obMsg.intMsgStatus == 2 && obMsg.io == "out")
                        evtDeleteMessagePN?.Invoke(this, obMsg);
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return blDeleted;
        }

        /// <summary>Takes a message out of the local archive shown and rewrites its archive file.</summary>
        public void DeleteMessageFromArcive(NewMessageDetails1 obMsg)
        {
            try
            {
                lstMsgDetails.Remove(obMsg);
                if (string.IsNullOrEmpty(obMsg.strArchiveFileName)) return;
                string strFile = DialogueLibCommonStaticData.strPathUserArchiveFolder + obMsg.strArchiveFileName + ".bin";
                BinaryFormating obBF = new BinaryFormating();
                List<NewMessageDetails1> lstArchive = GetListNewMessageDetails1(obBF, strFile);
                if (lstArchive != null && lstArchive.RemoveAll(k => k.id == obMsg.id) > 0)
                    obBF.BinaryFormatingSerializing(lstArchive, strFile);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Completes a conversation on the server ("completeconversation") and drops it from the topics.</summary>
        public bool CompleteConversation(string strConversationId, Dispatcher dispatcher)
        {
            string strResponse = new WebServiceAPI().GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "completeconversation",
                DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intDefaultTimeOut, new string[] { "ref", strConversationId, "messages", "yes" });
            Dictionary<string, string> dicResult = string.IsNullOrEmpty(strResponse) ? null : new WebServiceAPI().GetServiceResponse(strResponse);
            bool blDone = dicResult != null && dicResult.ContainsKey("status") && dicResult["status"] == "1";
            if (blDone)
                dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    DialogueVisualPanelData obTopic = lstTopics.FirstOrDefault(k => k.strId == strConversationId);
                    if (obTopic != null) lstTopics.Remove(obTopic);
                    evtRemoveTopics?.Invoke(strConversationId, null);
                }));
            return blDone;
        }

        /// <summary>
        /// The shown (filtered) messages as text for a note / .txt / .xlsx ("Text", and "Rows": one string[] per message:
        /// date, author, to, text, link, file) and their attachments ("Files": List&lt;SaveFileData&gt;).
        /// </summary>
        public Dictionary<string, object> GetFilteredMessageString(bool blText, bool blFiles = false)
        {
            Dictionary<string, object> dicResult = new Dictionary<string, object>();
            StringBuilder sbText = new StringBuilder();
            List<string[]> lstRows = new List<string[]>();
            List<SaveFileData> lstFiles = new List<SaveFileData>();
            foreach (NewMessageDetails1 obMsg in lstMsgDetails.Where(k => !k.blHeaderVisiblity && k.isVisible).ToList())
            {
                string strTo = obMsg.ty == "Group" ? obMsg.gn : obMsg.ty == "Conversation" ? obMsg.vn : obMsg.ty == "Everyone" ? "Everyone" : obMsg.pn;
                string[] arrRow = { obMsg.dt, obMsg.an, strTo, obMsg.tx, obMsg.ul, obMsg.fl == "Yes" ? obMsg.strOrignalFileName : "" };
                lstRows.Add(arrRow);
                if (blText)
                    sbText.AppendLine(obMsg.dt + " " + obMsg.an + " > " + strTo + ": " + obMsg.tx + (string.IsNullOrEmpty(obMsg.ul) ? "" : " " + obMsg.ul) + (arrRow[5].Length > 0 ? " [" + arrRow[5] + "]" : ""));
                if (blFiles && obMsg.fl == "Yes")
                {
                    string strPath = GetFileAvailable(obMsg);
                    if (File.Exists(strPath))
                        lstFiles.Add(new SaveFileData() { strPath = strPath, strFileName = obMsg.strOrignalFileName });
                }
            }
            dicResult["Text"] = sbText.ToString();
            dicResult["Rows"] = lstRows;
            dicResult["Files"] = lstFiles;
            return dicResult;
        }

        #endregion

        #region Events

        public event EventHandler evtShowProgress;
        public event EventHandler evtShowMemberDetails;
        public event EventHandler evtJumpToTop;
        public event EventHandler evtJumpToBottom;
        public event EventHandler evtInternetUpdate;
        public event EventHandler evtInvitation;
        public event EventHandler evtSessionExpire;
        public event EventHandler evtNotification;
        public event EventHandler evtUpdatePinProgress;
        public event EventHandler evtShowNotificationBallon;
        public event EventHandler evtResetSelection;
        public event EventHandler evtSelectCommunity;
        public event EventHandler evtRefreshCommunitySelectionOnSessionUpdate;
        public event EventHandler evtLoadedMessageFirst;
        public event EventHandler evtAppTopicRefresh;
        public event EventHandler evtUpdateTopicNotification;
        public event EventHandler evtSelectAllTopic;
        public event EventHandler evtRemoveTopics;
        public event EventHandler evtUpdateTimeOut;
        public event EventHandler evtShowOtherNotfy;
        public event EventHandler evtUpdateMemberStatus;
        public event EventHandler evtDeleteMessage;
        public event EventHandler evtLoadedConversationMembers;
        public event EventHandler evtDeletedGroup;
        public event EventHandler evtDeletedMember;
        public event EventHandler evtAddGroup;
        public event EventHandler evtRefreshNote;
        public event EventHandler evtRefreshAvailablity;
        public event EventHandler evtAcceptPeerSessionInvitation;
        public event EventHandler evtNewConversationRequest;
        public event EventHandler evtNewPeerSessionMember;
        public event EventHandler evtCompletePeerSession;
        public event EventHandler evtInvitationDeclined;
        public event EventHandler evtAskAppToSelectCommunity;
        public event EventHandler evtUpdateToAppAfter;
        public event EventHandler evtProgressBar;
        public event EventHandler<string> evtUpdateStatusColor;
        public event EventHandler<int> evtUpdateCommunityNotification;
        public event EventHandler<int> evtUpdateConversationNotification;
        public event EventHandler<NewMessageDetails1> evtDeleteMessagePN;
        public event EventHandler<DialogueVisualPanelData> evtSelectedPersonUpdateStatusColor;

        #endregion
    }
}
