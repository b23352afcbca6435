using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueVisualPanel;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// The rest of the message screen: the interface members of its logic and notes host,
    /// the send queue hand-over, the action panel (SubMenu) and the handlers of its children's events.
    /// </summary>
    public partial class MessageMaster
    {
        #region MessageLogicInterface

        /// <summary>Conversation partners of the shown messages, for the left panel's conversation list.</summary>
        public void AddFilterName(List<ConversationFilterData> lstFilterName)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (lstFilterName == null) return;
                    foreach (ConversationFilterData obFilter in lstFilterName.Distinct(new ConversationFilterDataEqualityComparer()))
                        if (!obMessageLogic.lstRecieverSenderFilterName.Any(k => k.strId == obFilter.strId))
                            obMessageLogic.lstRecieverSenderFilterName.Add(new DialogueVisualPanelData()
                            {
                                strId = obFilter.strId, strName = obFilter.strName, strType = obFilter.strType, strMessageCounter = "0", strMeta = "",
                                strImagePath = DialogueLibCommonStaticData.strImagePath + (obFilter.strType == "Group" ? "group.png" : "member.png")
                            });
                    obMessageLogic.lstConversationMembers.Clear();
                    obMessageLogic.lstConversationMembers.AddRange(obMessageLogic.lstRecieverSenderFilterName);
                    if (obMsgLeftPanel != null) obMsgLeftPanel.ConversationlstV.RefreshTable();
                }));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Local archive: shows the loaded archive day with the current filters.</summary>
        public void ArchiveFilter(bool blDeleted)
        {
            try
            {
                obMessageLogic.intMainMessageCount = obMessageLogic.intMessageAttachmentCount = obMessageLogic.intMessageDraftCount = 0;
                obMessageLogic.strLstFilterUsrName.Clear();
                foreach (NewMessageDetails1 obMsg in obMessageLogic.lstMsgDetails.ToList())
                    obMessageLogic.VerifyingMessage(obMsg, obMessageLogic.strSelectedArchiveComId, true, Dispatcher);
                AddFilterName(obMessageLogic.strLstFilterUsrName);
                RefreshMessageList();
                obMessageLogic.DisplayNumMessage(0, Dispatcher);
                if (blDeleted && obMsgComSubPart != null && obMsgComSubPart.obArchiveDateChange != null && obMessageLogic.lstMsgDetails.Count(k => !k.blHeaderVisiblity) == 0)
                    obMsgComSubPart.obArchiveDateChange.GetArchiveDate();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        public void DisplayNumber(int intCount, int intAttachment, int intDraft)
        {
            try
            {
                if (obMsgComSubPart == null) return;
                obMsgComSubPart.AllMsgComTxt.Text = (obMessageType == MessagesType.live ? (obMessageLogic.obSelectedCommunity != null ? obMessageLogic.obSelectedCommunity.strName : "")
                    : obMessageLogic.strSelectedArchiveComName) + (intCount >= 0 ? " (" + intCount + ")" : " (...)");
                if (AllMsgHyperlink != null) AllMsgHyperlink.Inlines.Clear();
                if (AllMsgHyperlink != null) AllMsgHyperlink.Inlines.Add(DialogueLibCommonStaticData.GetText("all", "All") + " " + Math.Max(intCount, 0));
                if (AttachMsgHyperLink != null) { AttachMsgHyperLink.Inlines.Clear(); AttachMsgHyperLink.Inlines.Add(DialogueLibCommonStaticData.GetText("attachments", "Attachments") + " " + intAttachment); }
                if (DraftMsgHyperlink != null) { DraftMsgHyperlink.Inlines.Clear(); DraftMsgHyperlink.Inlines.Add(DialogueLibCommonStaticData.GetText("drafts", "Drafts") + " " + intDraft); }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Shows the message list: the rows the filters let through (and the date header).</summary>
        public void RefreshMessageList()
        {
            try
            {
                if (messageListView == null) return;
                if (messageListView.lstView.ItemsSource != obMessageLogic.lstMsgDetails)
                {
                    messageListView.DisplayVisualList(obMessageLogic.lstMsgDetails);
                    ICollectionView obView = CollectionViewSource.GetDefaultView(obMessageLogic.lstMsgDetails);
                    obView.Filter = o => { NewMessageDetails1 obMsg = o as NewMessageDetails1; return obMsg != null && (obMsg.blHeaderVisiblity || obMsg.isVisible); };
                }
                messageListView.FilterListView();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Badges: messages per community / conversation / topic of the loaded list.</summary>
        public void UpdateComMsgCount(string strComId, bool canCalAllMsg, bool isTopicChange, bool isContactChange)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    List<NewMessageDetails1> lstMsg = obMessageLogic.lstMsgDetails.Where(k => !k.blHeaderVisiblity && k.io == "in" && k.intMsgStatus == 2).ToList();
                    if (canCalAllMsg)
                        foreach (DialogueVisualPanelData obCom in obMessageLogic.lstComPopUpData)
                            obCom.strMessageCounter = (obCom.strId == "0" ? lstMsg.Count : lstMsg.Count(k => k.co == obCom.strId)).ToString();
                    foreach (DialogueVisualPanelData obTopic in obMessageLogic.lstTopics)
                        obTopic.strMessageCounter = lstMsg.Count(k => k.cv == obTopic.strId && (strComId == "0" || k.co == strComId)).ToString();
                    if (obMsgLeftPanel != null)
                    {
                        obMsgLeftPanel.CommunitylstV.RefreshTable();
                        obMsgLeftPanel.TopiclstV.RefreshTable();
                    }
                }));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion

        #region NotesInterface

        public void UpdateNewNote(NewMessageDetails1 obMSg, string strName, bool blNew, DialogueVisualPanelData obData)
        {
            try
            {
                if (obGetNotesInterface != null)
                    obGetNotesInterface.UpdateNewNote(obMSg, strName, blNew, obData);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion

        #region Send queue

        /// <summary>After the compose box queued a message: reset the box (and a reply), then hand the message to the queue.</summary>
        public void onClickSend(object sender, EventArgs e)
        {
            try
            {
                NewMessageDetails1 obMsg = sender as NewMessageDetails1;
                Dispatcher.Invoke(new Action(() =>
                {
                    if (obMessageLogic.MsgSend != null && obMessageLogic.MsgSend.strParentName != "MainMessageSend")
                        HideReply();
                    else if (obMessageLogic.MsgSend != null)
                        obMessageLogic.MsgSend.ResetAttachMent();
                    HideDeleteForward(true);
                }));
                if (obMsg != null)
                    AfterAddToQueue(obMsg, true);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// Puts a queued message in the list (once) and in the send queue (unless a draft or a child of a multiple send),
        /// writes the file and, with blStartSend, starts sending.
        /// </summary>
        public void AfterAddToQueue(NewMessageDetails1 obMsg, bool blStartSend = true)
        {
            try
            {
                if (obMsg == null || obMessageLogic.obMessageSend == null) return;
                Dispatcher.Invoke(new Action(() =>
                {
                    obMessageLogic.EnterMonitorMessageList("Enter AfterAddToQueue");
                    try
                    {
                        if (!obMessageLogic.lstMsgDetails.Contains(obMsg))
                        {
                            int intAt = obMessageLogic.lstMsgDetails.Count > 0 && obMessageLogic.lstMsgDetails[0].blHeaderVisiblity ? 1 : 0;
                            obMessageLogic.lstMsgDetails.Insert(intAt, obMsg);
                        }
                        obMessageLogic.VerifyingMessage(obMsg, DialogueLibCommonStaticData.strSelectedComRef, true, Dispatcher);
                        if (obMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obMsg.strParentMessage))
                        {
                            List<NewMessageDetails1> lstQueue = obMsg.fl == "Yes" ? obMessageLogic.obMessageSend.lstSendingMsgWithFile : obMessageLogic.obMessageSend.lstSendingMsgWithoutFile;
                            if (!lstQueue.Contains(obMsg)) lstQueue.Add(obMsg);
                        }
                        obMessageLogic.WriteMessageFile();
                    }
                    finally
                    {
                        obMessageLogic.ExitMonitorMessageList("Exit AfterAddToQueue");
                    }
                    RefreshMessageList();
                    obMessageLogic.DisplayNumMessage(0, Dispatcher);
                    TopImg_MouseLeftButtonDown(null, null);
                }));
                if (blStartSend)
                    obMessageLogic.obMessageSend.onThreadSendMsg(false);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void ObMessageSend_evtUpdateStatus(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => evtUpdateStatus?.Invoke(sender, e)));
        }

        private void ObMessageSend_evtClose(object sender, EventArgs e)
        {
            ShowCircularProgress(false, false, true);
        }

        private void ObMessageSend_evtOpenQueue(object sender, UpDownEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => { if (e != null && e.obMsgDetails != null) { e.obMsgDetails.blProgress = true; messageListView?.FilterListView(); } }));
        }

        private void ObMessageSend_evtProgressQueue(object sender, ProgressEventArgs e)
        {
            NewMessageDetails1 obMsg = sender as NewMessageDetails1;
            if (obMsg != null && e != null) obMsg.intDownloadProgress = e.intProgress;
        }

        /// <summary>A message failed (status 3) or changed: redraw its row.</summary>
        private void ObMessageSend_evtUpdateError(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => messageListView?.FilterListView()));
        }

        private void ObMessageSend_evtWriteFile(object sender, EventArgs e)
        {
            obMessageLogic.EnterMonitorMessageList("Enter evtWriteFile");
            try { obMessageLogic.WriteMessageFile(); }
            finally { obMessageLogic.ExitMonitorMessageList("Exit evtWriteFile"); }
        }

        private void ObMessageSend_evtAddNewTopic(object sender, EventArgs e)
        {
            NewMessageDetails1 obMsg = sender as NewMessageDetails1;
            if (obMsg != null) obMessageLogic.AddNewTopicInList(obMsg, Dispatcher);
        }

        #endregion

        #region Message actions (SubMenu)

        /// <summary>Opens the actions of a message (reply, forward, delete, use text, send / save file, copy, notes...) under it.</summary>
        public void MessageActionClick(NewMessageDetails1 obMsg, Grid ActionGrid)
        {
            try
            {
                if (obMsg == null || ActionGrid == null) return;
                bool blSame = obSubMenu != null && obSubMenu.Tag == obMsg;
                HideReply(true, false);
                HideDeleteForward(true);
                if (blSame) return;
                obSubMenu = new SubMenu(obMessageLogic.isShowTopicContext, obMessageLogic) { Tag = obMsg };
                obSubMenu.evtAction += (s, e) => SubMenuAction(Convert.ToString(s), obMsg, ActionGrid);
                obSubMenu.evtHideVisualPanel += EvtHideVisualPanel;
                obSubMenu.evtDisplayDetails += MsgSend_evtDisplayDetails;
                obSubMenu.evtShowProgress += (s, e) => ShowCircularProgress(s is bool && (bool)s, false, true);
                obSubMenu.evtSelectedNote += (s, e) =>
                {
                    // the row picked: an "Old" note gets the message, else a new note of the name typed (or the message's first words)
                    DialogueVisualPanelData obRow = (s as FrameworkElement)?.Tag as DialogueVisualPanelData;
                    string strName = obSubMenu.NoteNameTxt.Text.Trim();
                    if (strName.Length == 0 || strName == obSubMenu.NoteNameTxt.PlaceHolderText)
                        strName = obMessageLogic.GetNoteName(obMsg.tx, "Note");
                    UpdateNewNote(obMsg, strName, obRow == null || obRow.strType != "Old", obRow);
                };
                obSubMenu.evtSelectedNote1 += (s, e) => UpdateNewNote(obMsg, obMessageLogic.GetNoteName(obMsg.tx, "Note"), false, (s as FrameworkElement)?.Tag as DialogueVisualPanelData);
                obSubMenu.SendForwardImg.MouseLeftButtonDown += onSendForward;
                obSubMenu.SendForwardImg.Tag = obMsg;
                obSubMenu.YesTxt.Tag = obMsg;
                obSubMenu.YesTxt.MouseLeftButtonDown += onYesDeleteTap;
                obSubMenu.NoTxt.MouseLeftButtonDown += (s, e) => obSubMenu.DeleteMsgGrid.Visibility = Visibility.Collapsed;
                obSubMenu.CreateMessageAction(obMsg, obMessageType, obMessageLogic.FileExists(obMsg), obCommonFun.GetInternetValue(), obMsg.st ?? "", obMessageLogic.strActions);
                ActionGrid.Children.Clear();
                ActionGrid.Children.Add(obSubMenu);
                obMsg.blActionVisiblity = true;
                obMessageLogic.intLastDelForTag = 1;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void SubMenuAction(string strAction, NewMessageDetails1 obMsg, Grid ActionGrid)
        {
            switch (strAction)
            {
                case "Reply": HideDeleteForward(true); onReplyMessage(ActionGrid); break;
                case "Delete": onDeleteTap(obMsg, null); break;
                case "Forward": onForwardTap(obMsg, null); break;
                case "UseText": HideDeleteForward(true); UseTextMouseLeftButtonDown(ActionGrid); break;
                case "SendFile": HideDeleteForward(true); SendFileMouseLeftButtonDown(ActionGrid); break;
                case "SaveFile": new Thread(() => obMessageLogic.obDownloadFileLogic.DownloadFun(false, 0, obMsg, false, Dispatcher)) { IsBackground = true }.Start(); break;
                case "Copy": Clipboard.SetText(obMsg.tx ?? ""); break;
                case "Notes": obSubMenu.DisplayNoteList(true, "Notes", GetNotesActionList()); break;
                case "Call": evtStartChat?.Invoke(obMsg, obMsg.io == "in" ? obMsg.au : obMsg.ps); break;
                case "AddTask": evtAddTask?.Invoke(obMsg, null); break;
                case "AddActivity": evtAddActivity?.Invoke(obMsg, null); break;
                case "AddCase": evtAddCase?.Invoke(obMsg, null); break;
                case "AddFile": evtAddFile?.Invoke(obMsg, null); break;
            }
        }

        /// <summary>Closes the action panel of a message (blHide: also forget it).</summary>
        public void HideDeleteForward(bool blHide)
        {
            try
            {
                if (obSubMenu == null) return;
                NewMessageDetails1 obMsg = obSubMenu.Tag as NewMessageDetails1;
                Grid obParent = obSubMenu.Parent as Grid;
                if (obParent != null) obParent.Children.Remove(obSubMenu);
                if (obMsg != null) obMsg.blActionVisiblity = false;
                if (blHide) obSubMenu = null;
                obMessageLogic.intLastDelForTag = -1;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion

        #region Progress, scroll, search

        public void ShowCircularProgress(bool blShow, bool blOnlyProgress, bool blHide)
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() => evtProgressBarVisiblity?.Invoke(this, new VisibleArgs(blShow, blOnlyProgress))));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void ObMessageLogic_evtShowProgress(object sender, EventArgs e)
        {
            ShowCircularProgress(sender is bool && (bool)sender, false, true);
        }

        private void ProgressDownloadDia(object sender, ProgressEventArgs e)
        {
            NewMessageDetails1 obMsg = sender as NewMessageDetails1;
            if (obMsg != null && e != null)
                Dispatcher.BeginInvoke(new Action(() => { obMsg.intDownloadProgress = e.intProgress; messageListView?.FilterListView(); }));
        }

        /// <summary>A download started / ended: redraw the row (its file can be shown).</summary>
        public void UpdateDownloadUI(bool blVisible, WebServiceAPI obWSA, NewMessageDetails1 obMsgDt)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (obMsgDt != null) { obMsgDt.obWSA = obWSA; obMsgDt.blProgress = blVisible; }
                messageListView?.FilterListView();
            }));
        }

        /// <summary>The message screen's settings: poll interval from the session settings and the list order.</summary>
        private void AssignSettings()
        {
            try
            {
                obMessageLogic.intTimeout = DialogueLibCommonStaticData.intDefaultTimeOut;
                if (JumpToTopGrid != null) JumpToTopGrid.Visibility = Visibility.Collapsed;
                if (DialogueLibCommonStaticData.obSettingDetails != null && string.IsNullOrEmpty(DialogueLibCommonStaticData.obSettingDetails.strAutoDownload))
                    DialogueLibCommonStaticData.obSettingDetails.strAutoDownload = DialogueLibCommonStaticData.strDefaultAutoDownloadSetting;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Every half second: messages the poll thread queued for the UI are shown (the list is refreshed when its count changed).</summary>
        private int intLastShownCount = -1;
        private void DisTMessage_Tick(object sender, EventArgs e)
        {
            try
            {
                if (obMessageLogic.lstMsgDetails.Count != intLastShownCount)
                {
                    intLastShownCount = obMessageLogic.lstMsgDetails.Count;
                    RefreshMessageList();
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void MsgScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                MessageScroll = e.OriginalSource as ScrollViewer ?? MessageScroll;
                if (JumpToTopGrid != null && MessageScroll != null)
                    JumpToTopGrid.Visibility = MessageScroll.VerticalOffset > 200 ? Visibility.Visible : Visibility.Collapsed;
                DialogueLibCommonStaticData.dbScrolVertivalPos = MessageScroll != null ? MessageScroll.VerticalOffset : 0;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void TopImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MessageScroll != null) MessageScroll.ScrollToTop();
        }

        private void SearchTextImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string strSearch = obMsgComSubPart.SearchTextTxt.Text == obMsgComSubPart.SearchTextTxt.PlaceHolderText ? "" : obMsgComSubPart.SearchTextTxt.Text.Trim();
            obMessageLogic.strMsgSearchText = strSearch;
            obMessageLogic.lstMsgSearchText.Clear();
            obMessageLogic.lstMsgSearchText.AddRange(obMessageLogic.RemovePunctuationsGetArr(strSearch.ToLower()));
            obMessageLogic.CallRequestMessageAsync(Dispatcher, obMessageType, false, true, false, false);
        }

        private void SearchTextTxt_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) SearchTextImg_MouseLeftButtonDown(sender, null);
        }

        private void SelectAllDeleteCb_Click(object sender, RoutedEventArgs e)
        {
            obMsgComSubPart.SelectAllDeleteCb.Tag = obMsgComSubPart.SelectAllDeleteCb.IsChecked == true;
        }

        private void ActionImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (obMsgComSubPart.ActionImg.ContextMenu != null)
            {
                obMsgComSubPart.ActionImg.ContextMenu.PlacementTarget = obMsgComSubPart.ActionImg;
                obMsgComSubPart.ActionImg.ContextMenu.IsOpen = true;
            }
        }

        private void GroupDetailsGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e != null && e.OriginalSource == GroupDetailsGrid)
            {
                GroupDetailsGrid.Children.Clear();
                GroupDetailsGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void EvtHideVisualPanel(object sender, EventArgs e)
        {
            try
            {
                string strFrom = Convert.ToString(sender);
                if (strFrom != "Filter" && obMsgComSubPart != null) obMsgComSubPart.obRecieverSenderFilterVisualPanel.Visibility = Visibility.Collapsed;
                if (strFrom != "Forward" && obSubMenu != null) obSubMenu.HideAllVisualPanel(false);
                if (obMessageLogic.MsgSend != null && strFrom != obMessageLogic.MsgSend.strParentName) obMessageLogic.MsgSend.HideAllVisualPanel(false);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void MsgSend_evtDisplayDetails(object sender, EventArgs e)
        {
            DialogueVisualPanelData obData = sender as DialogueVisualPanelData;
            if (obData != null) ShowMemberOrGroup(obData);
        }

        /// <summary>A person: the app shows the profile; a group: its members in a popup.</summary>
        private void ShowMemberOrGroup(DialogueVisualPanelData obData)
        {
            if (obData.strType != null && obData.strType.ToLower() == "group")
            {
                GroupMembersList obGroup = new GroupMembersList(new ObservableCollection<DialogueVisualPanelData>(obMessageLogic.lstConversationMembers))
                { MaxWidth = 320, MaxHeight = 420, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Background = DialogueUILib.StyleLibrary.Instance().scbWhiteColor };
                obGroup.GroupNameTxt.Text = obData.strName;
                obGroup.MembersCountTxt.Text = obMessageLogic.lstConversationMembers.Count + " " + DialogueLibCommonStaticData.GetText("members", "members");
                obGroup.evtSelected += GroupMembersList_evtSelected;
                GroupDetailsGrid.Children.Clear();
                GroupDetailsGrid.Children.Add(obGroup);
                GroupDetailsGrid.Visibility = Visibility.Visible;
            }
            else
                evtShowMemberImage?.Invoke(obData, null);
        }

        private void GroupMembersList_evtSelected(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => evtShowMemberImage?.Invoke(sender, e)));
        }

        public void CommonStaticData_evtResetSelection(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (obMsgLeftPanel != null && obMsgLeftPanel.CommunitylstV != null)
                        obMsgLeftPanel.CommunitylstV.SelectItem("0", "app");
                }));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion

        #region Share archive

        /// <summary>The share form over the message list (action "ShareArchive" of the archive's action menu).</summary>
        private void ShowShareArchive()
        {
            ShareArchiveMessage obShare = new ShareArchiveMessage() { strFirstToken = "|~|", strSecondToken = "~|~" };
            obShare.TitleTxt.Text = DialogueLibCommonStaticData.GetText("sharearchivetitle", "Share archived messages");
            obShare.GetArchiveDate();
            obShare.evtHide += (s, e) => { ShareArchiveGrid.Children.Clear(); ShareArchiveGrid.Visibility = Visibility.Collapsed; };
            ShareArchiveGrid.Children.Clear();
            ShareArchiveGrid.Children.Add(obShare);
            ShareArchiveGrid.Visibility = Visibility.Visible;
        }

        #endregion

        #region Message list events

        /// <summary>The header row of the list shows what is filtered (community, partner, topic).</summary>
        private void MessageListView_evtLoadHeader(object sender, EventArgs e)
        {
            Grid obHeader = sender as Grid;
            if (obHeader == null) return;
            string strTitle = obMessageType == MessagesType.live ? (obMessageLogic.obSelectedCommunity != null ? obMessageLogic.obSelectedCommunity.strName : "") : obMessageLogic.strSelectedArchiveComName;
            if (obMessageLogic.strFilterConId != "All") strTitle += " / " + obMessageLogic.strFilterConName;
            if (obMessageLogic.strTopicFilter != "none") strTitle += " / " + obMessageLogic.strTopicFilterName;
            obHeader.Children.Clear();
            obHeader.Children.Add(new TextBlock() { Text = strTitle, FontFamily = obFL.ffApp, FontSize = obFL.dbMetaFontSize, Foreground = obFL.scbMetaColor, HorizontalAlignment = HorizontalAlignment.Center });
        }

        /// <summary>An attachment clicked: download it (then it is shown), or show it when it is there.</summary>
        private void MessageListView_evtDownloadViewAttachMent(object sender, EventArgs e)
        {
            NewMessageDetails1 obMsg = sender as NewMessageDetails1;
            if (obMsg == null || obMessageLogic.obDownloadFileLogic == null) return;
            new Thread(() =>
            {
                obMessageLogic.obDownloadFileLogic.DownloadFun(false, 1, obMsg, false, Dispatcher);
                Dispatcher.BeginInvoke(new Action(() => messageListView?.FilterListView()));
            }) { IsBackground = true }.Start();
        }

        private void MessageListView_evtOpenURL(object sender, EventArgs e)
        {
            evtOpenLinkDown?.Invoke(this, new ClsBrowserControl(0, Convert.ToString(sender)));
        }

        #endregion

        #region Left panel, filters, archives

        private void ObMsgLeftPanel_evtSelectedCommunity(object sender, EventArgs e)
        {
            DialogueVisualPanelData obCom = sender as DialogueVisualPanelData;
            if (obCom == null) return;
            CliCkForCom("", obCom.strId, obCom.strName);
            evtSelectedComLeftPanel?.Invoke(sender, e);
        }

        /// <summary>A conversation partner picked: only the messages with that person / group.</summary>
        private void ObMsgLeftPanel_evtSelectedConversation(object sender, EventArgs e)
        {
            DialogueVisualPanelData obCon = sender as DialogueVisualPanelData;
            if (obCon == null) return;
            obMessageLogic.strFilterConId = obCon.strId == "0" ? "All" : obCon.strId;
            obMessageLogic.strFilterConName = obCon.strName;
            obMessageLogic.strFilterConType = obCon.strId == "0" ? "none" : obCon.strType;
            obMsgComSubPart.RecieverSenderFilterTxt.Text = obCon.strName;
            obMessageLogic.CallRequestMessageAsync(Dispatcher, obMessageType, false, true, false, true);
            UpdateSelectedFilter();
            evtSelectCon?.Invoke(sender, e);
        }

        /// <summary>A topic picked: only its messages; the compose box writes to it.</summary>
        private void ObMsgLeftPanel_evtSelectedTopic(object sender, EventArgs e)
        {
            DialogueVisualPanelData obTopic = sender as DialogueVisualPanelData;
            if (obTopic == null) return;
            bool blAll = obTopic.strId == "0" || obTopic.strId == "none";
            obMessageLogic.strTopicFilter = blAll ? "none" : obTopic.strId;
            obMessageLogic.strTopicFilterName = blAll ? "All" : obTopic.strName;
            obMessageLogic.strTopicFilterCommunityId = blAll ? "none" : obTopic.strCommunityId;
            obMessageLogic.strTopicType = blAll ? "none" : obTopic.strType;
            obMessageLogic.CallRequestMessageAsync(Dispatcher, obMessageType, false, true, true, false);
            evtSelectTopicId?.Invoke(obTopic.strId, e);
        }

        private void ObMsgLeftPanel_evtSelcetedCommunityContextMenu(object sender, EventArgs e)
        {
            evtGetCommunityDetails?.Invoke(MenuItemData(sender), e);
        }

        private void ObMsgLeftPanel_evtSelectedConversationContextMenu(object sender, EventArgs e)
        {
            DialogueVisualPanelData obData = MenuItemData(sender);
            if (obData != null) ShowMemberOrGroup(obData);
        }

        private void ObMsgLeftPanel_evtSelectedTopicsContextMenu(object sender, EventArgs e)
        {
            evtConversationView?.Invoke(MenuItemData(sender), e);
        }

        /// <summary>The item of a list's context menu entry (MenuItem.Tag) or the item itself.</summary>
        private static DialogueVisualPanelData MenuItemData(object sender)
        {
            MenuItem obItem = sender as MenuItem;
            return obItem != null ? obItem.Tag as DialogueVisualPanelData : sender as DialogueVisualPanelData;
        }

        private void ObMsgLeftPanel_evtAddTopic(object sender, EventArgs e)
        {
            evtAddTopic?.Invoke(sender, e);
        }

        private void ObMsgLeftPanel_evtShowMemberImage(object sender, EventArgs e)
        {
            DialogueVisualPanelData obData = sender as DialogueVisualPanelData;
            if (obData != null) ShowMemberOrGroup(obData);
        }

        private void ObMsgComSubPart_evtCommunitySelection(object sender, EventArgs e)
        {
            ObMsgLeftPanel_evtSelectedCommunity(sender, e);
        }

        private void ObMsgComSubPart_evtRecieverSenderFilterNameSelection(object sender, EventArgs e)
        {
            ObMsgLeftPanel_evtSelectedConversation(sender, e);
        }

        private void ObMsgComSubPart_evtSelectConversation(object sender, EventArgs e)
        {
            ObMsgLeftPanel_evtSelectedTopic(sender, e);
        }

        /// <summary>Online archive: the messages of the picked day.</summary>
        private void ObMsgComSubPart_evtSelectedDate(object sender, EventArgs e)
        {
            string strDate = Convert.ToString(sender);
            ShowCircularProgress(true, true, true);
            new Thread(() =>
            {
                try
                {
                    Dispatcher.Invoke(new Action(() => { obMessageLogic.lstMsgDetails.Clear(); obMessageLogic.AddHeaderObjectToTop(obMessageLogic.lstMsgDetails); }));
                    obMessageLogic.AddNewMessage("OnlineArchive", Dispatcher, strDate);
                    obMessageLogic.GetArchiveCommunitiesData(strDate, Dispatcher);
                    obMessageLogic.OnlineArchiveFilter("OnlineArchive", Dispatcher, false, false, false);
                }
                catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            }) { IsBackground = true }.Start();
        }

        private void ObArchiveDateChange_evtFilter(object sender, EventArgs e)
        {
            ArchiveFilter(false);
        }

        private void ObArchiveDateChange_evtDisable(object sender, EventArgs e)
        {
            obMessageLogic.lstMsgDetails.Clear();
            RefreshMessageList();
            evtDisable?.Invoke(sender, e);
        }

        /// <summary>Local archive delete: the checked messages (or, with select all, every shown one) leave the archive day.</summary>
        private void ObArchiveDateChange_evtDeleteMessage(object sender, EventArgs e)
        {
            try
            {
                bool blAll = obMsgComSubPart.SelectAllDeleteCb.IsChecked == true;
                List<NewMessageDetails1> lstDelete = obMessageLogic.lstMsgDetails.Where(k => !k.blHeaderVisiblity && k.isVisible && (blAll || k.blCancel)).ToList();
                foreach (NewMessageDetails1 obMsg in lstDelete)
                    obMessageLogic.lstMsgDetails.Remove(obMsg);
                SaveArchiveMessage();
                obMsgComSubPart.SelectAllDeleteCb.IsChecked = false;
                ArchiveFilter(true);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion
    }
}
