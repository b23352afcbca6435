/*
 * Handles the message view's response to community selection and configures the message-send
 * editor's recipient controls. It also applies member and group list updates that come back from
 * the assistant queue. State is shared through obMessageLogic fields and the static
 * DialogueLibCommonStaticData (mainly strSelectedComRef, the selected community reference).
 * CliCkForCom resets filters and asks obMessageLogic to reload messages. MainMsgSendVisiblity
 * reads the community's new-message formatting string ("everyone", "person", "group") to choose
 * which recipient grids show, and may queue a "messagepeoplegroups" request whose reply reaches
 * UpdateMessagePeopleGroupsResponse. The remaining methods forward interface calls to
 * obMessageLogic or obMsgLeftPanel, log any exception to the console, and return null, false or a
 * default.
 */
using AssistantLib.Data;
using AssistantLib.Logic;
using DialogueVisualPanel;
using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Media;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for MessageMaster.xaml
    /// </summary>
    public partial class MessageMaster : UserControl, DialogueLibrary.Message.Logic.DownloadFileLogic.DownloadFileLogicInterface, MessageLogic.MessageLogicInterface, MessageMaster.NotesInterface
    {
        /// <summary>
        /// Display badge with topics
        /// </summary>
        /// <param name="intMsgCount">total topics</param>
        public void DisplayTopicsBadge(int intMsgCount)
        {
            // Errors are printed to the console and swallowed, so callers never see an exception;
            // nearly every method in this class follows the same pattern.
            try
            {
                // Dispatcher.Invoke runs the update on the UI thread and blocks the caller until
                // it is done, so this method can be called from background threads.
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // When the left panel has not been created, the count is ignored and
                        // nothing changes.
                        if (obMsgLeftPanel != null)
                        {
                            // Example: a count of 3 shows the badge with text "3"; a count of 0 or
                            // any negative count only collapses the badge.
                            if (intMsgCount > 0)
                            {
                                obMsgLeftPanel.TopicNumBd.Visibility = Visibility.Visible;
                                obMsgLeftPanel.TopicNumberTxt.Text = intMsgCount.ToString();
                            }
                            else
                            {
                                // The old number stays in TopicNumberTxt but is hidden along with
                                // the border.
                                obMsgLeftPanel.TopicNumBd.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
                });
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }

        }

        /// <summary>
        /// User Click on community name
        /// </summary>
        /// <param name="strTag"></param>
        /// <param name="strComCode">community code</param>
        /// <param name="blDisplayMessageList">is need to message list</param>
        public void CliCkForCom(string strTag, string strComCode, string strComName, bool blDisplayMessageList = true, CommunitiesDetails obSelectedCom = null)
        {
            // Both tag values are set to -1 here, so no earlier delete or reply selection carries
            // over to the newly chosen community.
            try
            {
                obMessageLogic.intLastDelForTag = -1;
                obMessageLogic.intLastReplytag = -1;
                HideDeleteForward(true);

                // In live mode, the member and group lists, the selected community and the message
                // type, search, attachment and draft filters are all reset. In archive mode, only
                // the archive community id and name are recorded and shown.
                if (obMessageType == MessagesType.live)
                {
                    obMessageLogic.lstMemberDt.Clear();
                    obMessageLogic.lstGroupDt.Clear();

                    // The previous reference is saved before it is overwritten, so both the last
                    // and the current community refs stay available in the static data.
                    DialogueLibCommonStaticData.strLastSelectedComRef = DialogueLibCommonStaticData.strSelectedComRef;
                    DialogueLibCommonStaticData.strSelectedComRef = strComCode;
                    // Find returns null when strComCode is not in lstComDetails;
                    // obSelectedCommunity then becomes null and the timestamp reset is skipped.
                    obMessageLogic.obSelectedCommunity = obMessageLogic.lstComDetails.Find(k => k.strId == strComCode);
                    if (obMessageLogic.obSelectedCommunity != null) obMessageLogic.obSelectedCommunity.availablitytimestamp = 0;
                    obMessageLogic.isReplyActionOpened = false;

                    obMessageLogic.strMsgType = "all";
                    obMessageLogic.strMsgSearchText = "";
                    obMessageLogic.lstMsgSearchText.Clear();
                    // The filter labels are reset to match strMsgType "all": "All" becomes bold,
                    // and "In" and "Out" become regular.
                    var boldFont = FontWeights.Bold;
                    var regularFont = FontWeights.Regular;
                    obMsgComSubPart.AllTxt.FontWeight = boldFont;
                    obMsgComSubPart.InTxt.FontWeight = regularFont;
                    obMsgComSubPart.OutTxt.FontWeight = regularFont;
                    obMsgComSubPart.SearchTextTxt.Text = "";
                    obMsgComSubPart.SearchTextTxt.setPlaceholder();
                    obMessageLogic.strAttachFilter = "All";
                    obMessageLogic.strDraftFilter = "All";

                    // Each hyperlink is null-checked before its weight is set, so a missing link
                    // does not stop the rest of the reset.
                    if (AllMsgHyperlink != null) AllMsgHyperlink.FontWeight = FontWeights.Bold;
                    if (AttachMsgHyperLink != null) AttachMsgHyperLink.FontWeight = FontWeights.Regular;
                    if (DraftMsgHyperlink != null) DraftMsgHyperlink.FontWeight = FontWeights.Regular;
                }
                else
                {
                    // Archive mode keeps its own community id and name fields, separate from the
                    // live selection in DialogueLibCommonStaticData.
                    obMessageLogic.strSelectedArchiveComId = strComCode;
                    obMessageLogic.strSelectedArchiveComName = strComName;

                    obMsgComSubPart.AllMsgComTxt.Text = obMessageLogic.strSelectedArchiveComName;
                }

                // The conversation and topic filters are cleared in both modes. Id and type fields
                // return to "none" or "All", and the display names return to "All".
                obMessageLogic.lstRecieverSenderFilterName.Clear();
                obMessageLogic.strFilterConId = "All";
                obMessageLogic.strFilterConName = "All";

                obMessageLogic.strFilterConType = "none";
                obMessageLogic.strTopicFilter = "none";
                obMessageLogic.strTopicFilterCommunityId = "none";
                obMessageLogic.strTopicFilterName = "All";
                obMessageLogic.strTopicType = "none";
                obMessageLogic.strTopicFilterMember = "All";

                obMsgComSubPart.RecieverSenderFilterTxt.Text = "All";
                // The filter indicator is hidden because all filters were just reset.
                obMsgComSubPart.FilterBdr.Visibility = Visibility.Collapsed;

                // The reload is requested only after every filter field is reset, so the request
                // runs against the cleared filter state.
                obMessageLogic.CallRequestMessageAsync(Dispatcher, obMessageType, true, false, false, false);

                if (obMessageType == MessagesType.live)
                {
                    // In minimize mode or file-view mode, the Messages tab is selected when it is
                    // visible. Otherwise the Conversation tab is selected, but only if it is
                    // currently visible.
                    if ((DialogueLibCommonStaticData.isMinimizeMode || isFileViewMode) &&
                        obMsgLeftPanel.MessagesTab.Visibility == Visibility.Visible)
                    {
                        obMsgLeftPanel.MessagesTab.IsSelected = true;
                    }
                    else
                    {
                        if (obMsgLeftPanel != null)
                        {
                            if (obMsgLeftPanel.ConversationTab.IsVisible)
                            {
                                obMsgLeftPanel.ConversationTab.IsSelected = true;
                            }
                        }
                    }
                }
                else
                {
                    // Archive mode never switches to the Messages tab; it only selects the
                    // Conversation tab when that tab is visible.
                    if (obMsgLeftPanel != null)
                    {
                        if (obMsgLeftPanel.ConversationTab.IsVisible)
                        {
                            obMsgLeftPanel.ConversationTab.IsSelected = true;
                        }
                    }
                }
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Update all message send visiablity
        /// </summary>
        /// <param name="blUpdateNotes">is need to update notes</param>
        /// <param name="blUpdateConversation">is need to update converation filter list</param>
        /// <param name="blDisplayMessageList">is need to display message list</param>
        public void MainMsgSendVisiblity(bool blUpdateNotes, bool blUpdateConversation, bool blUpdateMemberGroup, bool blUpdateFileViewer = true, bool blDisplayMessageList = true)
        {
            try
            {
                // Set to false on the reload path, which raises evtRefreshNotes itself or hands
                // blUpdateNotes on to UpdateMemberlist. The final notes refresh at the end of the
                // method then does not fire a second time.
                bool isNeedToUpdateNote = true;

                // The whole method does nothing when the communication sub-part has not been
                // created.
                if (obMsgComSubPart != null)
                {
                    // Only the value 1 is tested below; any other value keeps the Everyone option
                    // hidden in the cached-list path.
                    int netValue = obCommonFun.GetInternetValue();
                    // The formatting string normally comes from the selected community, when it is
                    // a real one (id not "0"). When editing across all conversations with no real
                    // community selected, it comes from the topic filter's community. In every
                    // other case it stays empty.
                    string strNewMsgFormatting = "";
                    if (obMessageLogic.obSelectedCommunity != null &&
                        obMessageLogic.obSelectedCommunity.strId != "0")
                    {
                        strNewMsgFormatting = obMessageLogic.obSelectedCommunity.strNewMsgFormatting;
                    }
                    else if (obMessageLogic.isMsgEditInAll4Conversation &&
                        obMessageLogic.strTopicFilterCommunityId != null && obMessageLogic.strTopicFilterCommunityId.Length > 0 &&
                        obMessageLogic.strTopicFilterCommunityId != "none")
                    {
                        var obCommunity = obMessageLogic.lstComDetails.Find(k => k.strId == obMessageLogic.strTopicFilterCommunityId);
                        if (obCommunity != null)
                        {
                            strNewMsgFormatting = obCommunity.strNewMsgFormatting;
                        }
                    }
                    // The same formatting string is searched for the keys "everyone", "person" and
                    // "group" to decide which recipient pickers may appear.
                    bool isEveryOneOptionOn = obCommonFun.FindKeyInString(strNewMsgFormatting, "everyone");
                    obMsgComSubPart.AllComMsgStack.Visibility = Visibility.Collapsed;

                    // A main editor is built when none exists. If the current editor belongs to
                    // another parent such as "Draft", all editors are hidden first and the main
                    // one is shown. An editor that is already the main one is left as is.
                    if (obMessageLogic.MsgSend == null)
                        MsgCommunictionMsgSendVisblity(true, strNewMsgFormatting, netValue);
                    else if (obMessageLogic.MsgSend.strParentName != "MainMessageSend")
                    {
                        AllMsgSendHide(true, false);
                        MsgCommunictionMsgSendVisblity(true, strNewMsgFormatting, netValue);
                    }

                    if (obMessageLogic.MsgSend != null)
                    {
                        // For the main editor, strComCode gets the topic filter's community id
                        // only in the all-conversation edit case; otherwise it is null. Example:
                        // selected id "0", isMsgEditInAll4Conversation true and
                        // strTopicFilterCommunityId "c7" give strComCode "c7".
                        if (obMessageLogic.MsgSend.strParentName == "MainMessageSend")
                        {
                            obMessageLogic.MsgSend.strSetValue = obMessageLogic.strSetValue;
                            obMessageLogic.MsgSend.strComCode = obMessageLogic.isMsgEditInAll4Conversation && 
                                    (obMessageLogic.obSelectedCommunity == null || obMessageLogic.obSelectedCommunity.strId == "0") && 
                                    obMessageLogic.strTopicFilterCommunityId != "none" ?
                                obMessageLogic.strTopicFilterCommunityId : null;
                        }

                        // All visual panels are hidden before visibility is worked out again, so
                        // no popup stays open from the previous state.
                        obMessageLogic.MsgSend.HideAllVisualPanel(true);

                        var obSelectedCom = obMessageLogic.obSelectedCommunity;
                        // The community name label is empty when no community is selected.
                        obMessageLogic.MsgSend.MsgComNameTxt.Text = obSelectedCom != null ? obSelectedCom.strName : "";

                        // Recipient pickers are worked out only when no topic filter is active.
                        // With a topic filter set, the else branch collapses every recipient grid.
                        if (obMessageLogic.strTopicFilter == "none")
                        {
                            // A real community (id other than "0") shows person, group and
                            // Everyone pickers. The "all communities" selection shows only the
                            // community picker.
                            if (obSelectedCom != null && obSelectedCom.strId != "0")
                            {
                                if (obSelectedCom != null)
                                    obMessageLogic.MsgSend.HideMessageSendControl(obSelectedCom.strNewMsgFormatting, false);

                                obMessageLogic.MsgSend.CommunityGrd.Visibility = Visibility.Collapsed;
                                // This is a first setting only. Example: netValue 1 with
                                // "everyone" in the formatting string shows the grid, but the
                                // cached-list branch below may hide it again.
                                if (netValue == 1)
                                {
                                    if (isEveryOneOptionOn) obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Visible;
                                    else obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                                }
                                else
                                    obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;

                                // These two flags mean the lists already hold data; they decide
                                // whether cached lists can be reused instead of being reloaded.
                                bool isPersonPopupVisible = (obMessageLogic.lstMemberDt != null && obMessageLogic.lstMemberDt.Count > 0);
                                bool isGrpPopupVisible = (obMessageLogic.lstGroupDt != null && obMessageLogic.lstGroupDt.Count > 0);
                                // Cached lists are reused only when the caller did not ask for a
                                // member and group update and at least one list is non-empty.
                                // Otherwise the lists are rebuilt in the else branch.
                                if (!blUpdateMemberGroup && (isPersonPopupVisible || isGrpPopupVisible))
                                {
                                    bool isPersonSet = obCommonFun.FindKeyInString(strNewMsgFormatting, "person");
                                    bool isGroupSet = obCommonFun.FindKeyInString(strNewMsgFormatting, "group");

                                    if (isPersonPopupVisible && isPersonSet)
                                    {
                                        // The person picker is reset when no conversation filter
                                        // is set, or when the filter id differs from the id stored
                                        // in SendPersonTxt.Tag. Example: filter "Personal"/"p1"
                                        // with a tag of "p2" resets the picker and then preselects
                                        // "p1".
                                        if (obMessageLogic.strFilterConId == "All" ||
                                               obMessageLogic.strFilterConId != obMessageLogic.MsgSend.SendPersonTxt.Tag.ToString())
                                        {
                                           
                                            obMessageLogic.MsgSend.ResetSendPerson();
                                            if (obMessageType == MessagesType.live &&
                                               obMessageLogic.strFilterConType == "Personal" &&
                                       DialogueLibCommonStaticData.strSelectedComRef != "0" &&
                                           obMessageLogic.MsgSend != null &&
                                           obMessageLogic.MsgSend.strParentName == "MainMessageSend")
                                            {
                                                obMessageLogic.MsgSend.SetSelectedPersonGroup(obMessageLogic.strFilterConType,
                                                    obMessageLogic.strFilterConName, obMessageLogic.strFilterConId);
                                            }
                                        }
                                        obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        // The local flag is cleared so that the Everyone check
                                        // below counts only pickers that are actually shown.
                                        isPersonPopupVisible = false;
                                        obMessageLogic.MsgSend.ResetSendPerson();
                                        obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Collapsed;
                                    }
                                    // The group picker follows the same rule as the person picker,
                                    // using SendGroupTxt.Tag and the filter type "Group".
                                    if (isGrpPopupVisible && isGroupSet)
                                    {
                                        if (obMessageLogic.strFilterConId == "All" ||
                                                  obMessageLogic.strFilterConId != obMessageLogic.MsgSend.SendGroupTxt.Tag.ToString())
                                        {
                                            obMessageLogic.MsgSend.ResetSendGroup();
                                            if (obMessageType == MessagesType.live &&
                                                    obMessageLogic.strFilterConType == "Group" &&
                                      DialogueLibCommonStaticData.strSelectedComRef != "0" &&
                                            obMessageLogic.MsgSend != null &&
                                            obMessageLogic.MsgSend.strParentName == "MainMessageSend")
                                            {
                                                obMessageLogic.MsgSend.SetSelectedPersonGroup(obMessageLogic.strFilterConType,
                                                    obMessageLogic.strFilterConName, obMessageLogic.strFilterConId);
                                            }
                                        }
                                        obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        // As with the person picker, the flag is cleared so the
                                        // group picker does not count toward showing Everyone.
                                        isGrpPopupVisible = false;
                                        obMessageLogic.MsgSend.ResetSendGroup();
                                        obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Collapsed;
                                    }
                                    // This overrides the earlier netValue-based choice. Everyone
                                    // is shown only when a person or group picker is visible and
                                    // the formatting string contains "everyone".
                                    if ((isPersonPopupVisible || isGrpPopupVisible) && isEveryOneOptionOn)
                                    {
                                        obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Visible;
                                    }
                                    else
                                        obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    // Rebuild path: the conversation list is filtered again, the
                                    // topic table is refreshed and both pickers' panel data is
                                    // cleared before the member lists are reloaded.
                                    obMessageLogic.FilterConversation(Dispatcher);

                                    if (obMsgLeftPanel != null)
                                        obMsgLeftPanel.TopiclstV.RefreshTable();

                                    obMessageLogic.MsgSend.obPersonVisualPanel.ClearAllData();
                                    obMessageLogic.MsgSend.obGroupVisualPanel.ClearAllData();

                                    isNeedToUpdateNote = false;

                                    // With an assistant present, NeedUpdateMemberlist decides what
                                    // happens next. A non-zero result queues a
                                    // "messagepeoplegroups" request whose reply is handled by
                                    // UpdateMessagePeopleGroupsResponse. A result of 0 applies the
                                    // cached lists at once through AfterUpdateMemberList.
                                    if (obAssistantLogic != null)
                                    {
                                        obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Collapsed;
                                        obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Collapsed;
                                        obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                                        bool isPersonSet = obCommonFun.FindKeyInString(strNewMsgFormatting, "person");
                                        bool isGroupSet = obCommonFun.FindKeyInString(strNewMsgFormatting, "group");

                                        int isUpdated = obCommonFun.NeedUpdateMemberlist(obMessageLogic, new WebServiceAPI(),
                                                 isPersonSet, isGroupSet, obMessageLogic.MsgSend.SendPersonGrid, obMessageLogic.MsgSend.strParentName,
                                                 obMessageLogic.MsgSend.SendGroupGrd, obMessageLogic.lstMemberDt, obMessageLogic.lstGroupDt,
                                                 obMessageLogic.GetListofAvailablity(), DialogueLibCommonStaticData.lstMemberProfileDownload,
                                                strNewMsgFormatting, Dispatcher,
                                                obMessageLogic.needToCalRecientAPIEveryTime, null, null, null, DialogueLibCommonStaticData.strSelectedComRef);

                                        if (isUpdated != 0)
                                        {
                                            // The "ref" parameter and the "strNewMSgFormat"
                                            // non-parameter must keep these exact keys.
                                            // UpdateMessagePeopleGroupsResponse reads them back by
                                            // name to match the reply to the community and
                                            // formatting string.
                                            AssistantData ad = new AssistantData("messagepeoplegroups", "", "messagepeoplegroups",
                                          null, null, "");
                                            ad.parameters.Add("ref", DialogueLibCommonStaticData.strSelectedComRef);
                                            ad.nonParameters = new Dictionary<string, string>();
                                            ad.nonParameters.Add("blUpdateNotes", blUpdateNotes.ToString());
                                            ad.nonParameters.Add("strNewMSgFormat", strNewMsgFormatting);
                                            obAssistantLogic.AddAPIInAssitant(ad, false, false, false);
                                        }
                                        else if (isUpdated != 1)
                                        {
                                            // Draft details and the editor are passed on only when
                                            // the editor is a "Draft" whose SubmitImg.Tag holds a
                                            // NewMessageDetails1; otherwise both stay null.
                                            NewMessageDetails1 obMsgDt1 = null;
                                            MessageEdit obMsgEdit1 = null;

                                            if (obMessageLogic.MsgSend.strParentName == "Draft" &&
                                                obMessageLogic.MsgSend.SubmitImg.Tag != null &&
                                                obMessageLogic.MsgSend.SubmitImg.Tag is NewMessageDetails1)
                                            {
                                                obMsgEdit1 = obMessageLogic.MsgSend;
                                                obMsgDt1 = obMessageLogic.MsgSend.SubmitImg.Tag as NewMessageDetails1;
                                            }

                                            // This control is passed as the callback target only
                                            // when the editor is the main one; for other parents
                                            // null is passed.
                                            bool isMyTopic = obMessageLogic.MsgSend.strParentName == "MainMessageSend";
                                            obCommonFun.AfterUpdateMemberList(Dispatcher, obMessageLogic.MsgSend.SendPersonGrid, obMessageLogic.MsgSend.SendGroupGrd,
                                                obMessageLogic.MsgSend.EveryoneGrid, isEveryOneOptionOn, isMyTopic ? this : null, blUpdateNotes,
                                                obMsgDt1, obMsgEdit1, obMessageLogic.lstMemberDt, DialogueLibCommonStaticData.strSelectedComRef, null);
                                        }

                                        // The notes are refreshed here because isNeedToUpdateNote
                                        // was cleared, so the refresh at the end of the method
                                        // will not run.
                                        if (blUpdateNotes)
                                        {
                                            evtRefreshNotes?.Invoke(DialogueLibCommonStaticData.strSelectedComRef, null);
                                        }

                                        // Unless the result is 1, the app is asked to pick a
                                        // contact for the selected community when no conversation
                                        // filter is set.
                                        if (isUpdated != 1)
                                        {
                                            if (obMessageLogic.strFilterConId == "All")
                                            {
                                                evtAskAppToSelectContact?.Invoke(obMessageLogic.obSelectedCommunity, null);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without an assistant, UpdateMemberlist runs directly
                                        // with an empty result string and receives blUpdateNotes
                                        // so it can handle the notes itself.
                                        bool isMyTopic = obMessageLogic.MsgSend.strParentName == "MainMessageSend";
                                        obCommonFun.UpdateMemberlist(obMessageLogic, "", true, isMyTopic ? this : null,
                                            blUpdateNotes, null, null, obMessageLogic.isShowTopicContext,
                                            netValue, DialogueLibCommonStaticData.dicBaseURLs["newbase"], DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                                            DialogueLibCommonStaticData.strSelectedComRef,
                                            obMessageLogic.MsgSend.SendPersonGrid, obMessageLogic.MsgSend.strParentName, obMessageLogic.MsgSend.SendGroupGrd,
                                            obMessageLogic.MsgSend.EveryoneGrid, obMessageLogic.lstMemberDt, obMessageLogic.lstGroupDt,
                                            obMessageLogic.GetListofAvailablity(), DialogueLibCommonStaticData.lstMemberProfileDownload,
                                            strNewMsgFormatting, Dispatcher,
                                            obMessageLogic.needToCalRecientAPIEveryTime, null, null, null, null);
                                    }

                                    // Both pickers are reset after the lists are rebuilt, so no
                                    // selection from before the reload remains.
                                    obMessageLogic.MsgSend.ResetSendGroup();
                                    obMessageLogic.MsgSend.ResetSendPerson();
                                }
                            }
                            else
                            {
                                // This is the "all communities" case (community null or id "0").
                                // The community picker is shown only when lstComPopUpData has more
                                // than one entry. Example: one entry collapses it; two entries
                                // show it.
                                obMessageLogic.MsgSend.ResetSendCommunity();
                                obMessageLogic.MsgSend.HideMessageSendControl(strNewMsgFormatting, false);
                                if (obMessageLogic.lstComPopUpData.Count > 1)
                                    obMessageLogic.MsgSend.CommunityGrd.Visibility = Visibility.Visible;
                                else
                                    obMessageLogic.MsgSend.CommunityGrd.Visibility = Visibility.Collapsed;

                                obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Collapsed;
                                obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Collapsed;
                                obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            // An active topic filter fixes the target, so the community, person,
                            // group and Everyone pickers are all collapsed.
                            obMessageLogic.MsgSend.HideMessageSendControl(strNewMsgFormatting, false);

                            obMessageLogic.MsgSend.CommunityGrd.Visibility = Visibility.Collapsed;
                            obMessageLogic.MsgSend.SendPersonGrid.Visibility = Visibility.Collapsed;
                            obMessageLogic.MsgSend.SendGroupGrd.Visibility = Visibility.Collapsed;
                            obMessageLogic.MsgSend.EveryoneGrid.Visibility = Visibility.Collapsed;
                        }
                    }

                    // evtDisplayMessageList receives blUpdateFileViewer as its first argument.
                    if (blDisplayMessageList)
                        evtDisplayMessageList?.Invoke(blUpdateFileViewer, null);

                    // The Topics tab follows isShowTopics. Its last selected item is cleared
                    // before the tab is shown again.
                    if (blUpdateConversation)
                    {
                        if (obMessageLogic.isShowTopics)
                        {
                            obMsgLeftPanel.TopiclstV.obLastSelectedItem = null;
                            obMsgLeftPanel.TopicsTab.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            obMsgLeftPanel.TopicsTab.Visibility = Visibility.Collapsed;
                        }
                    }
                    // The final notes refresh runs only when the caller asked for it and the
                    // rebuild path did not already handle it.
                    if (blUpdateNotes && isNeedToUpdateNote)
                    {
                        evtRefreshNotes?.Invoke(DialogueLibCommonStaticData.strSelectedComRef, null);
                    }
                }
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Refresh UI of Availablity List
        /// </summary>
        /// <param name="blUpdateNotes"></param>
        public void RefreshAvailablity(bool blUpdateNotes)
        {
            try
            {
                // The formatting string is resolved the same way as in MainMsgSendVisiblity:
                // selected real community first, then the topic filter's community in
                // all-conversation edit mode, else empty.
                string strNewMsgFormatting = "";

                if (obMessageLogic.obSelectedCommunity != null &&
                    obMessageLogic.obSelectedCommunity.strId != "0")
                {
                    strNewMsgFormatting = obMessageLogic.obSelectedCommunity.strNewMsgFormatting;
                }
                else if (obMessageLogic.isMsgEditInAll4Conversation && obMessageLogic.strTopicFilterCommunityId != null &&
                        obMessageLogic.strTopicFilterCommunityId.Length > 0 && obMessageLogic.strTopicFilterCommunityId != "none")
                {
                    var obCommunity = obMessageLogic.lstComDetails.Find(k => k.strId == obMessageLogic.strTopicFilterCommunityId);
                    if (obCommunity != null)
                    {
                        strNewMsgFormatting = obCommunity.strNewMsgFormatting;
                    }
                }
                bool isEveryOneOptionOn = obCommonFun.FindKeyInString(strNewMsgFormatting, "everyone");
                bool isPersonSet = obCommonFun.FindKeyInString(strNewMsgFormatting, "person");
                bool isGroupSet = obCommonFun.FindKeyInString(strNewMsgFormatting, "group");
                // Unlike MainMsgSendVisiblity, this method never queues an assistant request. It
                // only reapplies the current lists, and only when the result is not 1.
                int isUpdated = obCommonFun.NeedUpdateMemberlist(obMessageLogic, new WebServiceAPI(),
                       isPersonSet, isGroupSet, obMessageLogic.MsgSend.SendPersonGrid, obMessageLogic.MsgSend.strParentName,
                       obMessageLogic.MsgSend.SendGroupGrd, obMessageLogic.lstMemberDt, obMessageLogic.lstGroupDt,
                       obMessageLogic.GetListofAvailablity(), DialogueLibCommonStaticData.lstMemberProfileDownload,
                       strNewMsgFormatting, Dispatcher,
                       obMessageLogic.needToCalRecientAPIEveryTime, null, null,null, DialogueLibCommonStaticData.strSelectedComRef);

                if (isUpdated != 1)
                {
                    // Draft details and the editor are filled only for a "Draft" editor whose
                    // SubmitImg.Tag is a NewMessageDetails1; otherwise null is passed.
                    NewMessageDetails1 obMsgDt1 = null;
                    MessageEdit obMsgEdit1 = null;

                    if (obMessageLogic.MsgSend.strParentName == "Draft" &&
                        obMessageLogic.MsgSend.SubmitImg.Tag != null &&
                        obMessageLogic.MsgSend.SubmitImg.Tag is NewMessageDetails1)
                    {
                        obMsgEdit1 = obMessageLogic.MsgSend;
                        obMsgDt1 = obMessageLogic.MsgSend.SubmitImg.Tag as NewMessageDetails1;
                    }

                    bool isMyTopic = obMessageLogic.MsgSend.strParentName == "MainMessageSend";
                    obCommonFun.AfterUpdateMemberList(Dispatcher, obMessageLogic.MsgSend.SendPersonGrid, obMessageLogic.MsgSend.SendGroupGrd,
                        obMessageLogic.MsgSend.EveryoneGrid, isEveryOneOptionOn, isMyTopic ? this : null, blUpdateNotes,
                        obMsgDt1, obMsgEdit1, obMessageLogic.lstMemberDt, DialogueLibCommonStaticData.strSelectedComRef, null);
                }
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }


        /// <summary>
        /// Update people groups response
        /// </summary>
        /// <param name="strResult"></param>
        public void UpdateMessagePeopleGroupsResponse(string strResult, AssistantData obAssistantData)
        {
            try
            {
                // The reply is applied synchronously on the UI thread, because it updates editor
                // grids and lists bound to the UI.
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (obMessageLogic.MsgSend != null)
                        {
                            bool isMainTopic = obMessageLogic.MsgSend.strParentName == "MainMessageSend";

                            // Reads the formatting string stored when the request was queued. If
                            // the key is missing, the lookup throws and the inner catch logs it,
                            // so nothing is updated.
                            string newmsgformat = obAssistantData.nonParameters["strNewMSgFormat"];
                            NewMessageDetails1 obMsgDt = null;
                            MessageEdit obMsgEdit = null;

                            // A draft editor passes its details along, so its recipients can be
                            // matched against the refreshed lists.
                            if (obMessageLogic.MsgSend.strParentName == "Draft" &&
                                obMessageLogic.MsgSend.SubmitImg.Tag != null &&
                                obMessageLogic.MsgSend.SubmitImg.Tag is NewMessageDetails1)
                            {
                                obMsgEdit = obMessageLogic.MsgSend;
                                obMsgDt = obMessageLogic.MsgSend.SubmitImg.Tag as NewMessageDetails1;
                            }

                            // The availability timestamp is reset only when the reply belongs to
                            // the community that is still selected and the response status is "1".
                            // The member list update below runs in either case.
                            if (obMessageLogic.obSelectedCommunity != null &&
                                obMessageLogic.obSelectedCommunity.strId == obAssistantData.parameters["ref"])
                            {
                                if (!string.IsNullOrEmpty(strResult))
                                {
                                    try
                                    {
                                        WebServiceAPI obWA1 = new WebServiceAPI();
                                        Dictionary<string, object> result1 = obWA1.GetServiceResponse1(strResult);
                                        // A reply that fails to parse, or lacks "status", is
                                        // caught by the local try, so UpdateMemberlist below still
                                        // runs.
                                        if (result1 != null && result1["status"].ToString() == "1")
                                        {
                                            obMessageLogic.obSelectedCommunity.availablitytimestamp = 0;
                                        }
                                    }
                                    catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
                                }
                            }

                            // The member and group lists are rebuilt from the reply text, using
                            // the formatting string that was stored with the request rather than
                            // the current one.
                            obCommonFun.UpdateMemberlist(obMessageLogic, strResult, false,
                                isMainTopic ? this : null,
                                false, obMsgDt, obMsgEdit, obMessageLogic.isShowTopicContext, obCommonFun.GetInternetValue(), DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                                DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.strSelectedComRef, obMessageLogic.MsgSend.SendPersonGrid,
                                obMessageLogic.MsgSend.strParentName, obMessageLogic.MsgSend.SendGroupGrd, obMessageLogic.MsgSend.EveryoneGrid, obMessageLogic.lstMemberDt, obMessageLogic.lstGroupDt,
                                obMessageLogic.GetListofAvailablity(), DialogueLibCommonStaticData.lstMemberProfileDownload,
                                newmsgformat, Dispatcher, obMessageLogic.needToCalRecientAPIEveryTime, null, null, null, null);

                            // After the lists are rebuilt, a draft editor re-applies its
                            // recipients from the NewMessageDetails1 held in SubmitImg.Tag.
                            if (obMessageLogic.MsgSend.strParentName == "Draft" &&
                                obMessageLogic.MsgSend.SubmitImg.Tag != null &&
                                obMessageLogic.MsgSend.SubmitImg.Tag is NewMessageDetails1)
                            {
                                obMessageLogic.MsgSend.UpdateReciepent(obMessageLogic.MsgSend.SubmitImg.Tag as NewMessageDetails1);
                            }
                        }
                    }
                    catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
                }));
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Update selected filter with communication
        /// </summary>
        public void UpdateSelectedFilter()
        {
            try
            {
                // The conversation filter is applied as the preselected recipient only when a real
                // community is selected, a filter type other than "none" is set, and the main
                // editor is active.
                if (DialogueLibCommonStaticData.strSelectedComRef != "0" &&
                obMessageLogic.strFilterConType != "none" &&
                obMessageLogic != null && obMessageLogic.MsgSend != null && obMessageLogic.MsgSend.strParentName == "MainMessageSend")
                {
                    obMessageLogic.MsgSend.SetSelectedPersonGroup(obMessageLogic.strFilterConType,
                       obMessageLogic.strFilterConName, obMessageLogic.strFilterConId);
                }
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Download block UI update from download logic
        /// </summary>
        /// <param name="blVisible"></param>
        /// <param name="obWSA"></param>
        /// <param name="obMsgDt"></param>
        void DialogueLibrary.Message.Logic.DownloadFileLogic.DownloadFileLogicInterface.UpdateDownloadUI(bool blVisible, WebServiceAPI obWSA, NewMessageDetails1 obMsgDt)
        {
            // This explicit interface member forwards the same three arguments to the class's own
            // UpdateDownloadUI method.
            try
            {
                UpdateDownloadUI(blVisible, obWSA, obMsgDt);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        #region MESSAGE LOGIC INTERFACE

        /// <summary>
        /// Get the Notes list to return to MessageMaster for use - HAS TO BE PUBLIC!
        /// </summary>
        /// <returns>Observable collection of Visual panel data</returns>
        public ObservableCollection<DialogueVisualPanelData> GetNotesActionList()
        {
            // Null is returned when no notes provider has been set, or when the provider throws.
            ObservableCollection<DialogueVisualPanelData> lstNotes = null;
            try
            {
                if (obGetNotesInterface != null)
                {
                    lstNotes = obGetNotesInterface.GetNotesActionList();
                }
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
            return lstNotes;
        }


        /// <summary>
        /// Display topic selected from app
        /// </summary>
        /// <param name="strTopicId">topic id</param>
        /// <param name="strName">topic name</param>
        /// <returns>success of fail</returns>
        public bool SelectTopicFromAPP(string strTopicId, string strName)
        {
            try
            {
                // If the left panel is null or its lookup throws, the exception is logged and
                // false is returned.
                return obMsgLeftPanel.SelectTopicFromAPP(strTopicId, strName);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
            return false;
        }

        /// <summary>
        /// Display Conversation selected from app
        /// </summary>
        /// <param name="strConversationId">conversation id</param>
        /// <param name="strName">conversation name</param>
        /// <returns>success of fail</returns>
        public bool SelectConversationFromAPP(string strConversationId, string strName)
        {
            try
            {
                // Failures are reported as false, the same as in SelectTopicFromAPP.
                return obMsgLeftPanel.SelectConversationFromAPP(strConversationId, strName);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
            return false;
        }

        /// <summary>
        /// Display Community selected from app
        /// </summary>
        /// <param name="strCommunityId">community id</param>
        /// <param name="strName">community name</param>
        /// <returns>success of fail</returns>
        public bool SelectCommunityFromAPP(string strCommunityId, string strName)
        {
            try
            {
                // Failures are reported as false, the same as in SelectTopicFromAPP.
                return obMsgLeftPanel.SelectCommunityFromAPP(strCommunityId, strName);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
            return false;
        }

        /// <summary>
        /// Reset last selected topic filter
        /// </summary>
        public void ResetTopicFilter()
        {
            try
            {
                // The same topic filter values are written as in CliCkForCom, but the conversation
                // filter fields are left as they are.
                obMessageLogic.strTopicFilter = "none";
                obMessageLogic.strTopicFilterCommunityId = "none";
                obMessageLogic.strTopicFilterName = "All";
                obMessageLogic.strTopicType = "none";
                obMessageLogic.strTopicFilterMember = "All";
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Get list of topics from community
        /// </summary>
        /// <returns>lst of topics</returns>
        public ObservableCollection<DialogueVisualPanelData> GetListOfTopics()
        {
            try
            {
                // Returns null when the left panel is missing or its call throws.
                return obMsgLeftPanel.GetListOfTopics();
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
            return null;
        }

        /// <summary>
        /// Set lst of availablity to message master
        /// </summary>
        /// <param name="lstAvailablities">lst of availablity</param>
        public void SetListofAvailablity(List<DialogueVisualPanelData> lstAvailablities)
        {
            try
            {
                // The list is handed to obMessageLogic, which is also the source
                // GetListofAvailablity reads back from.
                obMessageLogic.SetListofAvailablity(lstAvailablities);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Get list of lst of availablity
        /// </summary>
        /// <returns>lst of availablity</returns>
        public List<DialogueVisualPanelData> GetListofAvailablity()
        {
            try
            {
                // Returns null when the logic object throws; callers must handle a null list.
                return obMessageLogic.GetListofAvailablity();
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
            return null;
        }

        /// <summary>
        /// Set Member status in MessageMaster
        /// </summary>
        /// <param name="strMemStatus">member status</param>
        public void SetMemberStatus(string strMemStatus)
        {
            try
            {
                // The member status is forwarded unchanged to the message logic.
                obMessageLogic.SetMemberStatus(strMemStatus);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Add new topic in MessageMaster
        /// </summary>
        /// <param name="obConversationdata"></param>
        public void AddNewTopic(DialogueVisualPanelData obConversationdata)
        {
            try
            {
                // The Dispatcher is passed so the logic can update the topic list on the UI
                // thread.
                obMessageLogic.AddNewTopicInList(obConversationdata, Dispatcher);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Change invitation count by the given amount
        /// </summary>
        public void ChangeInvitationCountBy1(int intChangeCount)
        {
            try
            {
                // The given amount is forwarded unchanged, whatever its sign or size.
                obMessageLogic.ChangeInvitationCountBy1(intChangeCount);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
        }

        /// <summary>
        /// Get Name from message
        /// </summary>
        /// <param name="strMessage">message content</param>
        /// <param name="strDefaultName">if Name is not found use it</param>
        /// <returns></returns>
        public string GetNameFromMessage(string strMessage, string strDefaultName)
        {
            try
            {
                // If the logic throws, the caller's default name is returned instead.
                return obMessageLogic.GetNoteName(strMessage, strDefaultName);
            }
            catch (Exception ee) { Console.WriteLine(ee.StackTrace); }
            return strDefaultName;
        }

        /// <summary>
        /// Common conversation badge fuction gets activated in MessageMaster.cs as interface
        /// </summary>
        /// <param name="isFileDraftNotify"></param>
        /// <param name="isIONotify"></param>
        /// <param name="isSearchNotify"></param>
        public void DisplayOthersBadges(bool isFileDraftNotify, bool isIONotify, bool isSearchNotify)
        {
        }

        #endregion
    }
}
