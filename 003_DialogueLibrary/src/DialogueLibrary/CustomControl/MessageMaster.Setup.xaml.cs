/*
 * Builds the MessageMaster control's visual tree and wires its events for one of three message
 * modes: live, local archive or online archive. SetupMessageMaster first copies the display flags
 * into the shared obMessageLogic. It then moves to the dispatcher to create the message list, the
 * sub-part with its filters and actions, the left panel and the overlay grids, and nests them all
 * into BaseGrid. The mode held in obMessageType decides the extra wiring: a MessageSend, a
 * background API-check thread and a half-second timer for live; an ArchiveDateChange for local
 * archive; a date picker for online archive. The other handlers either forward child events to
 * this control's own events, or run export work on background threads and come back to the
 * dispatcher for the save dialog.
 */
using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueLibrary.Message.Logic;
using DialogueLibrary.CustomControl.Message.MessageList.UI;
using static DialogueLibrary.Message.Logic.DownloadFileLogic;
using DialogueUILib;
using DialogueVisualPanel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for MessageMaster.xaml
    /// </summary>
    public partial class MessageMaster : UserControl, MessageMaster.NotesInterface, DownloadFileLogicInterface, MessageLogic.MessageLogicInterface
    {
        /// <summary>
        /// Reads obMessageType, obMessageLogic and obCommonFun, so these must be set before it is
        /// called. obArchiveMsgSend is used only in local-archive mode, and the three tab names go
        /// only to the left panel. Any exception, whether thrown before or inside the dispatcher
        /// block, is caught and written to the console, so a failed setup leaves the control partly
        /// built instead of throwing to the caller.
        /// </summary>
        public void SetupMessageMaster(bool isTopToBottomList, bool isMessageEditInScroll, bool isShowCommunities, bool isShowConversation, 
            bool isShowTopics, bool isDateArchive, bool isShowLeftPanelInLibrary, bool isBottomMessageDisplay, bool isReuiredTopicsForAll, 
            bool isAllRequired, bool isShowTopicContext, bool isMsgEditInAll4Conversation, bool isBadgeRequiredInAll, bool isAddTopic, MessageSend obArchiveMsgSend,
            string strCommunityTabName, string strConversationTabName, string strTopicsTabName, string strConversationOrTopic, string strCommunityDisplay, List<DialogueVisualPanelData> lstMenuItem)
        {
            try
            {
                // The flags are copied into obMessageLogic before any child control is built,
                // because MessageListView, MessageMasterSubPart and MessageLeftPanel all receive
                // obMessageLogic and can read these values while they are constructed.
                obMessageLogic.isTopToBottomList = isTopToBottomList;
                obMessageLogic.isMessageEditInScroll = isMessageEditInScroll;
                obMessageLogic.isShowCommunities = isShowCommunities;
                obMessageLogic.isShowConversation = isShowConversation;
                obMessageLogic.isShowTopics = isShowTopics;
                obMessageLogic.isDateArchive = isDateArchive;

                obMessageLogic.strConversationOrTopic = strConversationOrTopic;                    
                obMessageLogic.strCommunityDisplay = strCommunityDisplay;
                obMessageLogic.isAllRequired = isAllRequired;
                obMessageLogic.isReuiredTopicsForAll = isReuiredTopicsForAll;
                obMessageLogic.isShowTopicContext = isShowTopicContext;
                obMessageLogic.isMsgEditInAll4Conversation = isMsgEditInAll4Conversation;
                obMessageLogic.isBadgeRequiredInAll = isBadgeRequiredInAll;

                // Maps the mode to a page name: live gives "Message", localarchive gives
                // "Archive", and any other value gives "OnlineArchive".
                DialogueLibCommonStaticData.strCurrentPage = obMessageType == MessagesType.live ? "Message" :
                    (obMessageType == MessagesType.localarchive ? "Archive" : "OnlineArchive");

                DialogueLibCommonStaticData.login = 1;

                // Dispatcher.Invoke runs synchronously, so every control is created on the UI
                // thread and the method returns only after the tree is built. Exceptions raised
                // inside are handled by the inner catch and never reach the outer one.
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        // Message List and Compose
                        this.MainGridMsgCom = new Grid();
                        // MainGridMsgCom goes in column 1 of MainGrid, and the left panel uses
                        // column 0 next to it.
                        Grid.SetColumn(MainGridMsgCom, 1);

                        // Message List                        
                        messageListView = new MessageListView(obMessageLogic, obCommonFun);
                        // These subscriptions connect list-item actions (header loading,
                        // attachments, links, reply, profile, scrolling, actions, drafts, tasks)
                        // to handlers in this class, most of them shown further down.
                        messageListView.evtLoadHeader += MessageListView_evtLoadHeader;
                        messageListView.evtDownloadViewAttachMent += MessageListView_evtDownloadViewAttachMent;
                        messageListView.evtOpenURL += MessageListView_evtOpenURL;
                        messageListView.evtReply += MessageListView_evtReply;
                        messageListView.evtHideReply += MessageListView_evtHideReply;
                        messageListView.evtShowProfile += MessageListView_evtShowProfile;
                        messageListView.evtScrollChange += MsgScroll_ScrollChanged;
                        messageListView.evtUPdateScroll += MessageListView_evtUPdateScroll;
                        messageListView.evtShowAction += MessageListView_evtShowAction;
                        messageListView.evtHideAction += MessageListView_evtHideAction;
                        messageListView.evtDraft += MessageListView_evtDraft;
                        messageListView.evtAddTask += MessageListView_evtAddTask;

                        // The sub-part holds the filter texts, the search box, the action button
                        // and the archive controls that the steps below wire up. It receives the
                        // mode, the bottom-display flag and the menu items.
                        obMsgComSubPart = new MessageMasterSubPart(obMessageLogic, obMessageType, isBottomMessageDisplay, lstMenuItem);

                        // OpenFileLogic is given the sub-part as well as the shared logic. Its
                        // GIF, link and full-screen video events are forwarded to this control's
                        // own events by the handlers at the end of this file.
                        obOpenFileLogic = new OpenFileLogic(obCommonFun, obMessageLogic, obMsgComSubPart);
                        obOpenFileLogic.evtGifDisplay += ObOpenFileLogic_evtGifDisplay;
                        obOpenFileLogic.evtOpenLinkDown += ObOpenFileLogic_evtOpenLinkDown;
                        obOpenFileLogic.evtVideoFullSreen += ObOpenFileLogic_evtVideoFullSreen;
                        // Places the OpenFileLogic instance in the list view's Tag, where code
                        // that reads the Tag can reach it without another reference.
                        messageListView.lstView.Tag = obOpenFileLogic;

                        //Group and archive Details
                        GroupDetailsGrid = new Grid();
                        // The group-details overlay starts collapsed and reacts to a left click
                        // through GroupDetailsGrid_MouseLeftButtonDown.
                        GroupDetailsGrid.Background = StyleLibrary.Instance().scbWhiteTransprentColor;
                        GroupDetailsGrid.Visibility = Visibility.Collapsed;
                        GroupDetailsGrid.MouseLeftButtonDown += GroupDetailsGrid_MouseLeftButtonDown;

                        RightPanelDatailsGrid = new Grid();
                        RightPanelDatailsGrid.Background = StyleLibrary.Instance().scbAppBGColor;
                        RightPanelDatailsGrid.Visibility = Visibility.Collapsed;

                        // Message Display filter
                        obMsgComSubPart.InTxt.MouseLeftButtonDown += Txt_MouseDown;
                        // The In, Out and All filter texts share the same three handlers for
                        // click, enter and leave.
                        obMsgComSubPart.InTxt.MouseEnter += Txt_MouseEnter;
                        obMsgComSubPart.InTxt.MouseLeave += Txt_MouseLeave;

                        obMsgComSubPart.OutTxt.MouseLeftButtonDown += Txt_MouseDown;
                        obMsgComSubPart.OutTxt.MouseEnter += Txt_MouseEnter;
                        obMsgComSubPart.OutTxt.MouseLeave += Txt_MouseLeave;

                        obMsgComSubPart.AllTxt.MouseLeftButtonDown += Txt_MouseDown;
                        obMsgComSubPart.AllTxt.MouseEnter += Txt_MouseEnter;
                        obMsgComSubPart.AllTxt.MouseLeave += Txt_MouseLeave;

                        obMsgComSubPart.evtCommunitySelection += ObMsgComSubPart_evtCommunitySelection;
                        obMsgComSubPart.evtRecieverSenderFilterNameSelection += ObMsgComSubPart_evtRecieverSenderFilterNameSelection;

                        obMsgComSubPart.evtHideVisualPanel += EvtHideVisualPanel;

                        obMsgComSubPart.evtSelectConversation += ObMsgComSubPart_evtSelectConversation;
                        obMsgComSubPart.HorizontalAlignment = HorizontalAlignment.Center;

                        //Action Button
                        obMsgComSubPart.ActionImg.MouseLeftButtonDown += ActionImg_MouseLeftButtonDown;
                        obMsgComSubPart.evtSelectAction += ObMsgComSubPart_evtSelectAction;

                        // Run when the visual panel is close
                        obMsgComSubPart.evtContextClose += ObMsgComSubPart_evtContextClose;

                        // Message Master Button,Visibility
                        if (obMessageType == MessagesType.live)
                        {
                            // Live mode builds its own MessageSend, constructed with this control.
                            // The local archive reuses the MessageSend passed in, and online
                            // archive leaves obMessageSend as it was.
                            dummyGrid = new Grid();
                            dummyGrid.Height = 30;
                            obMessageLogic.obMessageSend = new MessageSend(this);
                            obMessageLogic.obMessageSend.evtUpdateStatus += ObMessageSend_evtUpdateStatus;
                            obMessageLogic.obMessageSend.evtRemoveMsg += MsgSend_evtRemoveMsg;
                            obMessageLogic.obMessageSend.evtClose += ObMessageSend_evtClose;
                            obMessageLogic.obMessageSend.evtOpenQueue += ObMessageSend_evtOpenQueue;
                            obMessageLogic.obMessageSend.evtProgressQueue += ObMessageSend_evtProgressQueue;
                            obMessageLogic.obMessageSend.evtUpdateMessageUI += ObMessageSend_evtUpdateError;
                            obMessageLogic.obMessageSend.evtWriteFile += ObMessageSend_evtWriteFile;
                            obMessageLogic.obMessageSend.evtAddNewTopic += ObMessageSend_evtAddNewTopic;                    
                            // In live mode the search box filters on KeyUp, while both archive
                            // modes search on a click of SearchTextImg.
                            obMsgComSubPart.SearchTextGrid.Visibility = Visibility.Visible; // Search Text Grid

                            obMessageLogic.obMessageSend.evtSendManualMesage += ObMessageSend_evtSendManualMesage;
                            obMsgComSubPart.SearchTextTxt.KeyUp += SearchTextTxt_KeyUp;

                            // The thread runs onCheckAPI with this control's Dispatcher so that
                            // the logic can post UI work back. IsBackground lets the process exit
                            // while it still runs. The thread is only created here, not started.
                            obMessageLogic.tdUpdateMessage = new System.Threading.Thread(() =>
                            {
                                obMessageLogic.onCheckAPI(Dispatcher);
                            });
                            obMessageLogic.tdUpdateMessage.IsBackground = true;
                        }
                        else if (obMessageType == MessagesType.localarchive)
                        {
                            obMessageLogic.obMessageSend = obArchiveMsgSend;

                            // ArchiveDateChange is given the shared lstMsgDetails list, the logic
                            // and this control, so its filtering and deleting act on the same data
                            // the list view shows.
                            obMsgComSubPart.obArchiveDateChange = new ArchiveDateChange(obMessageLogic.lstMsgDetails, obMessageLogic, this);
                            obMsgComSubPart.obArchiveDateChange.evtDisable += ObArchiveDateChange_evtDisable;

                            //Message Master Button, Visibility for ArchiveDateChange
                            System.Windows.Controls.Grid.SetColumn(obMsgComSubPart.obArchiveDateChange, 2);
                            obMsgComSubPart.ComArcGrid.Children.Add(obMsgComSubPart.obArchiveDateChange);

                            obMsgComSubPart.obArchiveDateChange.evtDeleteMessage += ObArchiveDateChange_evtDeleteMessage;
                            obMsgComSubPart.SelectAllDeleteCb.Click += SelectAllDeleteCb_Click;

                            obMsgComSubPart.obArchiveDateChange.evtFilter += ObArchiveDateChange_evtFilter;

                            // Show archives dates.
                            obMsgComSubPart.obArchiveDateChange.GetArchiveDate();

                            //Search Text Grid
                            obMsgComSubPart.SearchTextGrid.Visibility = Visibility.Visible;
                            obMsgComSubPart.SearchTextImg.MouseLeftButtonDown += SearchTextImg_MouseLeftButtonDown;
                        }
                        else// online archives
                        {
                            // Because evtSelectedDate is subscribed before
                            // SetFirstDateToOnlineArchive, any date selection that call raises
                            // already reaches ObMsgComSubPart_evtSelectedDate.
                            obMsgComSubPart.DisplayDatePicker();
                            obMsgComSubPart.evtSelectedDate += ObMsgComSubPart_evtSelectedDate;
                            obMsgComSubPart.SetFirstDateToOnlineArchive();
                            // Online archive hides both the filter grid and the search grid and
                            // shows the OnlineArchivetxt label in their place.
                            obMsgComSubPart.FilterGrid.Visibility = Visibility.Collapsed;
                            obMsgComSubPart.SearchTextGrid.Visibility = Visibility.Collapsed;
                            obMsgComSubPart.OnlineArchivetxt.Visibility = Visibility.Visible;
                            obMsgComSubPart.SearchTextImg.MouseLeftButtonDown += SearchTextImg_MouseLeftButtonDown;
                        }

                        // Every mode starts on the "all" filter, so AllTxt is shown bold and the
                        // In and Out texts regular, matching strMsgType.
                        obMessageLogic.strMsgType = "all";//selected tag message txt
                        FontWeight bold = FontWeights.Bold;
                        FontWeight regular = FontWeights.Regular;
                        obMsgComSubPart.AllTxt.FontWeight = bold;
                        obMsgComSubPart.InTxt.FontWeight = regular;
                        obMsgComSubPart.OutTxt.FontWeight = regular;                       

                        MainGrid = new Grid();
                        // MainGrid's columns are built from the dbArrMainGridCol width and unit
                        // arrays. Column 0 can be overridden to 380 below when the left panel is
                        // shown.
                        obCommonFun.AddRowCol(dbArrMainGridCol, dbArrMainGridColUnit, 1, this.MainGrid, DialogueLibCommonStaticData.intPercent);

                        MainGridMsgCom.Children.Add(messageListView);
                        // compose box, filters, search, archive dates and actions below the list
                        MainGridMsgCom.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                        MainGridMsgCom.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        Grid.SetRow(obMsgComSubPart, 1);
                        MainGridMsgCom.Children.Add(obMsgComSubPart);
                        // Live mode fills the community tab from lstComPopUpData, and both archive
                        // modes fill it from lstArchiveCommunities. The conversation and topic
                        // lists are the same for every mode.
                        obMsgLeftPanel = new MessageLeftPanel(obMessageType == MessagesType.live ? obMessageLogic.lstComPopUpData : obMessageLogic.lstArchiveCommunities, 
                            obMessageLogic.lstRecieverSenderFilterName, obMessageLogic.lstTopics,
                            isShowCommunities, isShowConversation, isShowTopics, strCommunityTabName,  strConversationTabName,  strTopicsTabName, 
                            obCommonFun, obMessageLogic, isAddTopic, obMessageType);

                        obMsgLeftPanel.evtSelectedCommunity += ObMsgLeftPanel_evtSelectedCommunity;
                        obMsgLeftPanel.evtSelectedConversationContextMenu += ObMsgLeftPanel_evtSelectedConversationContextMenu;
                        obMsgLeftPanel.evtSelcetedCommunityContextMenu += ObMsgLeftPanel_evtSelcetedCommunityContextMenu;
                        obMsgLeftPanel.evtSelectedConversation += ObMsgLeftPanel_evtSelectedConversation;
                        obMsgLeftPanel.evtSelectedTopic += ObMsgLeftPanel_evtSelectedTopic;
                        obMsgLeftPanel.evtSelectedTopicsContextMenu += ObMsgLeftPanel_evtSelectedTopicsContextMenu;                        
                        // Adding topics and the contact bubble popup are wired only in live mode.
                        if (obMessageType == MessagesType.live)
                        {
                            obMsgLeftPanel.evtAddTopic += ObMsgLeftPanel_evtAddTopic;
                            obMsgLeftPanel.evtShowMemberImage += ObMsgLeftPanel_evtShowMemberImage;//contact bubble popup
                        }
                        // When communities, conversations and topics are all off, the whole panel
                        // collapses. Otherwise each tab whose flag is off is collapsed on its own.
                        if (!obMessageLogic.isShowCommunities && !obMessageLogic.isShowConversation && !obMessageLogic.isShowTopics)
                        {
                            obMsgLeftPanel.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (isShowLeftPanelInLibrary)
                            {
                                MainGrid.ColumnDefinitions[0].Width = new GridLength(380);
                            }

                            if (!obMessageLogic.isShowCommunities)
                            {                              
                                obMsgLeftPanel.ComTab.Visibility = Visibility.Collapsed;
                            }

                            if (!obMessageLogic.isShowConversation)
                            {
                                obMsgLeftPanel.ConversationTab.Visibility = Visibility.Collapsed;
                            }

                            if (!obMessageLogic.isShowTopics)
                            {
                                obMsgLeftPanel.TopicsTab.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                // The topics tab stays visible only when both isShowTopics and
                                // isReuiredTopicsForAll are true. For example, isShowTopics true
                                // with isReuiredTopicsForAll false still collapses it.
                                if (!obMessageLogic.isReuiredTopicsForAll)
                                {
                                    obMsgLeftPanel.TopicsTab.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                        // The left panel is always built and wired, but it enters the tree only
                        // when isShowLeftPanelInLibrary is true. That same flag widens column 0 to
                        // 380.
                        if (isShowLeftPanelInLibrary) MainGrid.Children.Add(obMsgLeftPanel);                                         
                        MainGrid.Children.Add(MainGridMsgCom);
                        
                        JumpToTopGrid = new Grid();
                        // The jump-to-top grid gets its columns from one pair of arrays and its
                        // rows from another. TopImg is placed in cell (1,1) of this grid.
                        obCommonFun.AddRowCol(dbArrJumpToTopGridCol, dbArrJumpToTopGridColUnit, 1, this.JumpToTopGrid, DialogueLibCommonStaticData.intPercent);
                        obCommonFun.AddRowCol(dbArrJumpToTopGridRow, dbArrJumpToTopGridRowUnit, 0, this.JumpToTopGrid, DialogueLibCommonStaticData.intPercent);

                        // FullScreen Video Grid
                        FullScreenVideoGrid = new Grid();
                        FullScreenVideoGrid.Background = StyleLibrary.Instance().scbAppBGColor;
                        FullScreenVideoGrid.Visibility = Visibility.Collapsed;

                        ShareArchiveGrid = new Grid();
                        ShareArchiveGrid.Visibility = Visibility.Collapsed;

                        TopImg = new Image();
                        TopImg.Name = "TopImg";
                        RenderOptions.SetBitmapScalingMode(TopImg, BitmapScalingMode.HighQuality);
                        Grid.SetColumn(TopImg, 1);
                        Grid.SetRow(TopImg, 1);
                        TopImg.Cursor = Cursors.Hand;
                        TopImg.ToolTip = DialogueLibCommonStaticData.GetText("toptitle", "");
                        // The arrow follows the list direction: uparrow24.png when the list runs
                        // top to bottom, and down.png otherwise. The image starts collapsed.
                        if (obMessageLogic.isTopToBottomList)
                            obCommonFun.ChangeImage("uparrow24.png", TopImg);
                        else
                            obCommonFun.ChangeImage("down.png", TopImg);
                        TopImg.MouseLeftButtonDown += TopImg_MouseLeftButtonDown;
                        TopImg.Visibility = Visibility.Collapsed;
                        JumpToTopGrid.Children.Add(TopImg);

                        // None of these three grids sets a row, so they all sit in row 0 over the
                        // message list. WPF draws later children above earlier ones, so
                        // RightPanelDatailsGrid is on top.
                        MainGridMsgCom.Children.Add(JumpToTopGrid);
                        MainGridMsgCom.Children.Add(ShareArchiveGrid);
                        MainGridMsgCom.Children.Add(RightPanelDatailsGrid);
                                                
                        // Only live mode shows the progress indicator at this point. The archive
                        // modes refresh their list at once further down.
                        if (obMessageType == MessagesType.live)
                            ShowCircularProgress(true, false, true);
                        
                        
                        // FullScreenVideoGrid and GroupDetailsGrid are added after MainGrid, so
                        // when made visible they cover the whole control.
                        BaseGrid.Children.Add(MainGrid);
                        BaseGrid.Children.Add(FullScreenVideoGrid);
                        BaseGrid.Children.Add(GroupDetailsGrid);

                        // AssignSettings runs only after every control above exists and is in the
                        // tree.
                        AssignSettings();
                        //Message logic
                        if (obMessageType == MessagesType.live)
                        {
                            // The DispatcherTimer ticks every 0.5 seconds on the UI thread and
                            // calls DisTMessage_Tick. It is created only in live mode.
                            disTMessage = new DispatcherTimer();
                            disTMessage.Tick += DisTMessage_Tick;
                            disTMessage.Interval = TimeSpan.FromSeconds(0.5);
                            disTMessage.Start();
                        }
                        else
                        {
                            // The archive lists are shown straight away. A date header object is
                            // inserted at the top of lstMsgDetails before RefreshMessageList draws
                            // it.
                            obMessageLogic.AddHeaderObjectToTop(obMessageLogic.lstMsgDetails); // Need to add Date Header as it's not on current list.
                            RefreshMessageList();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));//UI change invoke
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The queued message arrives as the sender. If the sender is not a NewMessageDetails1,
        /// null is passed on to AfterAddToQueue.
        /// </summary>
        private void ObMessageSend_evtSendManualMesage(object sender, EventArgs e)
        {
            try
            {
                NewMessageDetails1 obNewMsgDetails = sender as NewMessageDetails1;
                AfterAddToQueue(obNewMsgDetails, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MessageListView_evtAddTask(object sender, EventArgs e)
        {
            try
            {
                // Raises this control's evtAddTaskAfterTextSelection with the list view's sender
                // and arguments unchanged. Nothing happens when no handler is attached.
                evtAddTaskAfterTextSelection?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMsgComSubPart_evtContextClose(object sender, EventArgs e)
        {
            try
            {
                // When the visual panel closes, the list's vertical scrollbar is set back to Auto.
                messageListView.lstView.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The option name comes from sender.ToString(). The work runs on a new background thread
        /// so building the message text does not block the UI. Each save option gets its content
        /// from GetFilteredMessageString, reports empty results through evtUpdateStatus, and leaves
        /// unknown names unhandled.
        /// </summary>
        private void ObMsgComSubPart_evtSelectAction(object sender, EventArgs e)
        {
            try
            {
                System.Threading.Thread tdShow = new System.Threading.Thread(() =>
                {
                    try
                    {
                        string strOptionType = sender.ToString();
                        switch (strOptionType)
                        {
                            case "SaveNote":
                                ShowCircularProgress(true, true, true);
                                // Saving notes keeps the progress indicator up until the text has
                                // been split and handed to evtSaveNotes.
                                Dictionary<string, object> dictNotes = obMessageLogic.GetFilteredMessageString(true);
                                string strMessageNotesText = dictNotes["Text"].ToString();
                                if (!string.IsNullOrEmpty(strMessageNotesText))
                                    AddNotes(strMessageNotesText);
                                else
                                    evtUpdateStatus.Invoke("No messages to save.", null);
                                ShowCircularProgress(false, false, true);
                                break;
                            case "SaveText":
                                ShowCircularProgress(true, true, true);
                                Dictionary<string, object> dictText = obMessageLogic.GetFilteredMessageString(true);
                                string strMessageText = dictText["Text"].ToString();
                                // The progress indicator is hidden before SaveMessagesAsFile opens
                                // the save dialog, so it does not show behind the dialog.
                                ShowCircularProgress(false, false, true);
                                if (!string.IsNullOrEmpty(strMessageText))
                                    SaveMessagesAsFile(".txt", "Text", dictText["Text"].ToString(), false, null);
                                else
                                    evtUpdateStatus.Invoke("No messages to save.", null);
                                break;
                            case "SaveExcel":
                                ShowCircularProgress(true, true, true);
                                Dictionary<string, object> dictExceltext = obMessageLogic.GetFilteredMessageString(true);
                                string strMessageExceltext = dictExceltext["Text"].ToString();
                                ShowCircularProgress(false, false, true);
                                // For a spreadsheet the text is only checked for emptiness. An
                                // empty string is passed because the Excel writer reads
                                // obMessageLogic itself.
                                if (!string.IsNullOrEmpty(strMessageExceltext))
                                    SaveMessagesAsFile(".xlsx", "Spreadsheet", "", false, null);
                                else
                                    evtUpdateStatus.Invoke("No messages to save.", null);
                                break;
                            case "SaveFile":
                                ShowCircularProgress(true, true, true);
                                // Passing (false, true) asks for the "Files" entry. A missing list
                                // or an empty one both lead to the "No files to save." status.
                                Dictionary<string, object> dictfilesText = obMessageLogic.GetFilteredMessageString(false, true);
                                List<SaveFileData> lstSaveFiles = dictfilesText["Files"] as List<SaveFileData>;
                                ShowCircularProgress(false, false, true);
                                if (lstSaveFiles != null && lstSaveFiles.Count > 0)
                                    SaveMessagesAsFile(".zip", "Zip", "", true, lstSaveFiles);
                                else
                                    evtUpdateStatus.Invoke("No files to save.", null);
                                break;
                            case "ShareArchive":
                                // ShowShareArchive touches UI, so it is invoked on the dispatcher
                                // from this background thread.
                                Dispatcher.Invoke(new Action(ShowShareArchive));
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                    }
                });
                tdShow.IsBackground = true;
                tdShow.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Splits the text into chunks of at most 10,000 characters and raises evtSaveNotes with
        /// the list as the sender. For example, 25,000 characters give chunks of 10,000, 10,000 and
        /// 5,000. Exactly 10,000 characters give a single entry through the else branch.
        /// </summary>
        private void AddNotes(string strMessageText)
        {
            try
            {
                List<string> lstNotes = new List<string>();
                if (strMessageText.Length > 10000)
                {
                    while (strMessageText.Length > 0)
                    {
                        // The last chunk takes whatever is left. The loop ends when the remainder
                        // is empty, because each pass cuts intLength characters off the front.
                        int intLength = strMessageText.Length >= 10000 ? 10000 : strMessageText.Length;
                        string strText = strMessageText.Substring(0, intLength);
                        lstNotes.Add(strText);
                        strMessageText = strMessageText.Substring(intLength, strMessageText.Length - intLength);
                    }
                }
                else
                {
                    lstNotes.Add(strMessageText);
                }
                evtSaveNotes?.Invoke(lstNotes, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows a save dialog and then writes plain text, a spreadsheet, or a zip of message
        /// files. It is called from a background thread, so the dialog is opened through
        /// Dispatcher.Invoke.
        /// </summary>
        private void SaveMessagesAsFile(string strExtension, string strFileType, string strMessageText, bool isSaveFiles, List<SaveFileData> lstSaveFiles)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // The default name is "Message_" plus a timestamp. The "hh" format gives a
                        // 12-hour clock hour, so there is no AM/PM marker in the name.
                        string strFileName = "Message_" + DateTime.Now.ToString("yyyyMMddhhmmss") + strExtension;
                        SaveFileDialog saveFileDialog = new SaveFileDialog();
                        // Builds a single-type filter. For example, ".txt" with "Text" gives "Text
                        // (*.txt)|*.txt".
                        saveFileDialog.Filter = strFileType + " (*" + strExtension + ")|*" + strExtension;
                        saveFileDialog.DefaultExt = strExtension;
                        saveFileDialog.FileName = strFileName;// Default file name
                        bool? dialogResult = saveFileDialog.ShowDialog();
                        // If the dialog is cancelled nothing is written, and the progress
                        // indicator, already hidden by the caller, stays hidden.
                        if (dialogResult == true)
                        {
                            ShowCircularProgress(true, true, true);
                            // The file is written on another background thread so the UI stays
                            // responsive. The finally block hides the progress indicator whether
                            // the write succeeds or fails.
                            System.Threading.Thread tdShow = new System.Threading.Thread(() =>
                            {
                                try
                                {
                                    string strFilePath = saveFileDialog.FileName; //Setting saveFilePath
                                    if (!isSaveFiles)
                                    {
                                        // "Text" writes strMessageText straight to the chosen
                                        // path. Any other type constructs WriteMessageExcelFile
                                        // with the path, and that object is not kept afterward.
                                        if (strFileType == "Text")
                                        {
                                            System.IO.File.WriteAllText(strFilePath, strMessageText);
                                        }
                                        else
                                        {
                                            WriteMessageExcelFile obWriteMessageExcelFile = new WriteMessageExcelFile(obMessageLogic, strFilePath, false);
                                        }
                                    }
                                    
                                    // The zip path runs only for the file export, and only with a
                                    // non-empty list.
                                    if (isSaveFiles && lstSaveFiles != null && lstSaveFiles.Count > 0)//File Save
                                    {
                                        FileInfo obFileInfo = new FileInfo(strFilePath);
                                        string strDirName = obFileInfo.DirectoryName; //Setting direcctory
                                        // Makes sure the directory ends with a backslash before
                                        // the zip name is joined to it.
                                        if (strDirName.Substring(strDirName.Length - 1, 1) != "\\")
                                        {
                                            strDirName += "\\";
                                        }
                                        // The zip name is the part before the first dot of the
                                        // chosen name. For example, "my.report.zip" gives "my",
                                        // and the archive is written as "my.zip" in the same
                                        // folder.
                                        string[] arrZipFileName = obFileInfo.Name.Split(new char[] { '.' });
                                        string strZipFileName = "";
                                        if (arrZipFileName.Length > 0)
                                        {
                                            strZipFileName = arrZipFileName[0];
                                        }
                                        else
                                        {
                                            strZipFileName = "MessagesFiles_" + DateTime.Now.ToString("yyyyMMddhhmmss");
                                        }
                                        string strFinalFileName = strZipFileName + ".zip";
                                        // ZipArchiveMode.Create opens the file with
                                        // FileMode.CreateNew, which fails if the file already
                                        // exists. An existing file is therefore deleted first, but
                                        // only when the computed zip path equals the chosen path,
                                        // compared without regard to case.
                                        if (string.Equals(strDirName + strFinalFileName, strFilePath, StringComparison.OrdinalIgnoreCase) && File.Exists(strFilePath))
                                            File.Delete(strFilePath);
                                        // Disposing the archive at the end of the using block
                                        // finishes the zip file on disk.
                                        using (ZipArchive obZipArchive = ZipFile.Open(strDirName + strFinalFileName, ZipArchiveMode.Create))
                                        {
                                            foreach (SaveFileData obSaveFile in lstSaveFiles)
                                            {
                                                try
                                                {
                                                    // Source files that no longer exist are skipped.
                                                    // Each entry has its own try, so one unreadable file
                                                    // does not stop the rest from being added. The entry
                                                    // takes the stored file name, not the name on disk.
                                                    if (File.Exists(obSaveFile.strPath))
                                                    {
                                                        obZipArchive.CreateEntryFromFile(obSaveFile.strPath, obSaveFile.strFileName);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Console.WriteLine(ex.StackTrace);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    ShowCircularProgress(false, false, true);
                                }
                            });
                            tdShow.IsBackground = true;
                            tdShow.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));//UI change invoke
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the message row Grid, whose Tag carries the message. If no reply box is
        /// open, or the open one belongs to a message with a different id, the reply is hidden and
        /// a new "Draft" editor is built in the row.
        /// </summary>
        private void MessageListView_evtDraft(object sender, EventArgs e)
        {
            try
            {
                Grid objGrid = sender as Grid;
                NewMessageDetails1 obNewMessageDetails1 = objGrid.Tag as NewMessageDetails1;

                if (obRpyMsg == null || (obRpyMsg.Tag != null && obRpyMsg.Tag is NewMessageDetails1 && (obRpyMsg.Tag as NewMessageDetails1).id != obNewMessageDetails1.id))
                {
                    HideReply(true, false);
                    obNewMessageDetails1.isOnlyMesssage = false;
                    MakeDraftUseTextSendFileMsgEdit(objGrid, obNewMessageDetails1, "Draft", DialogueLibCommonStaticData.GetText("drafttitle", ""), 0);
                }
                else
                {
                    // Otherwise the existing reply box is moved into this row. It is removed from
                    // its old parent first, because a WPF element can have only one parent and
                    // adding it again would throw.
                    if (obRpyMsg != null && obRpyMsg.Parent != null && obRpyMsg.Parent is Grid)
                    {
                        (obRpyMsg.Parent as Grid).Children.Clear();
                        obNewMessageDetails1.isOnlyMesssage = false;
                        objGrid.Children.Clear();
                        objGrid.Children.Add(obRpyMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MessageListView_evtHideReply(object sender, EventArgs e)
        {
            try
            {
                // Passes whether the event arguments were null on to HideReply. It then resets
                // intLastReplytag to -1 so no reply is tracked as open.
                HideReply(e == null, true);
                obMessageLogic.intLastReplytag = -1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MessageListView_evtReply(object sender, EventArgs e)
        {
            try
            {
                // The row Grid is passed on. A sender that is not a Grid arrives as null.
                onReplyMessage(sender as Grid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MessageListView_evtHideAction(object sender, EventArgs e)
        {
            try
            {
                // Mirrors the reply handler: the null-args flag goes to HideDeleteForward, and
                // intLastDelForTag is reset to -1.
                HideDeleteForward(e == null);
                obMessageLogic.intLastDelForTag = -1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MessageListView_evtShowAction(object sender, EventArgs e)
        {
            try
            {
                // The row Grid's Tag supplies the message that MessageActionClick shows actions
                // for, beside that row.
                Grid objGrid = sender as Grid;
                NewMessageDetails1 obNewMessageDetails1 = objGrid.Tag as NewMessageDetails1;
                MessageActionClick(obNewMessageDetails1, objGrid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MessageListView_evtUPdateScroll(object sender, EventArgs e)
        {
            try
            {
                // Keeps the list's current ScrollViewer in MessageScroll so other code in this
                // class scrolls the same viewer. A non-ScrollViewer sender sets it to null.
                MessageScroll = sender as ScrollViewer;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MessageListView_evtShowProfile(object sender, EventArgs e)
        {
            try
            {
                // Raises evtProfilePic with the list view's sender and arguments unchanged.
                evtProfilePic?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObOpenFileLogic_evtVideoFullSreen(object sender, EventArgs e)
        {
            try
            {
                // Raises evtVideoFullSreen from OpenFileLogic's event, with the same sender and
                // arguments.
                evtVideoFullSreen?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObOpenFileLogic_evtOpenLinkDown(object sender, ClsBrowserControl e)
        {
            try
            {
                // Passes OpenFileLogic's browser control on to evtOpenLinkDown without changing
                // it.
                evtOpenLinkDown?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObOpenFileLogic_evtGifDisplay(object sender, EventArgs e)
        {
            try
            {
                // Raises evtGifDisplay with OpenFileLogic's sender and arguments unchanged.
                evtGifDisplay?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
