using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AssistantLib.Logic;
using Cases;
using Dialogue.Library;
using Dialogue.Tasks1;
using DialogueLibrary;
using DialogueLibrary.ConversationMember;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueUILib;
using DialogueVisualPanel;
using GalveLio.Logic;
using PelreZo.Notes;
using SolreVex.CustomControl.Documents;
using SolreVex.CustomControl.Documents.Library.Logic;
using TelleTra;
using TelleTra.Model;
using TelmeRel.CustomControl.Schedules;
using TelmeRel.CustomControl.Schedules.Library.Logic;
using TimeLibrary1;

namespace Dialogue.CustomControl
{
    /// <summary>
    /// The home page of the main window: the live messages (DialogueStartUpClass) in the All tab, which also shows
    /// the cases and times lists, and the tasks, notes, files and schedules of the selected community in their tabs.
    /// </summary>
    public class HomePageUC : UserControl, DialogueStartUpClass.GetNotesInterface
    {
        #region VARIABLES

        public DialogueStartUpClass obDialogueStartUpClass;
        public TasksListUC obTasksListUC;
        public NotesListUC obNotesListUC;
        public CasesListUC obCasesListUC;
        public TimesListUC obTimesListUC;
        public DocumentsListUC obDocumentsListUC;
        public DocumentsLogic obDocumentLogic;
        public SchedulesListUC objSchedulesListUC;
        public SchedulesLogic objSchedulesLogic;

        public TabControl obTabControl;
        public TabItem AllTab, TasksTab, NotesTab, FilesTab, SchedulesTab;

        public string strSelectedConverssationImage = "", strSelectedCommunityImage = "", strSelectedConversation = "", strSelctedComName = "All";
        public bool isCallDiaplay = false, isSelectedStatusDisplay = false;
        public DialogueVisualPanelData obSelectedConversation;

        public event EventHandler evtSelectCom, evtShowProgress, evtSelectCon, evtUpdateInternet, evtSessionExpire, evtUpdateMemberStatus, evtLoadedMessages,
            evtShowNotification, evtInvitation, evtUpdateInvitationCount, evtUpdateStatus, evtRefreshAvailablity;
        public event EventHandler<string> evtStartChat;
        public event EventHandler<NewMessageDetails1> evtSendPushNotification, evtDeleteMessagePN;
        public event EventHandler<DialogueVisualPanelData> evtSelectedPersonUpdateStatusColor;

        private ClsQueueLogic objClsQueueLogic;
        private AssistantLogic obAssistantLogic;

        #endregion

        public HomePageUC(ClsQueueLogic objClsQueueLogic, AssistantLogic obAssistantLogic, bool blResetMessages, Window obWindow)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            SessionStatus obSession = CytazaStaticData.obSessionStatus;
            obDialogueStartUpClass = new DialogueStartUpClass(obSession.strMessageUpdateType, MessagesType.live, null, "reply,forward,delete,usetext,sendfile,savefile,copy,addnote,addtask,addcase", this, objClsQueueLogic, obAssistantLogic, obWindow, true);
            obDialogueStartUpClass.evtSelectCom += (s, e) =>
            {
                CommunitiesDetails obCom = s as CommunitiesDetails;
                strSelctedComName = obCom == null || obCom.strId == "0" ? "All" : obCom.strName;
                strSelectedConversation = "";
                DisplaySelectedTab();
                if (!NotesTab.IsSelected) // the community's notes, offered by a message's "add to note" menu
                {
                    if (obNotesListUC == null)
                        CreateNotesListUC();
                    obNotesListUC.DisplayNotes(GetSelectedGroup());
                }
                evtSelectCom?.Invoke(s, e);
            };
            obDialogueStartUpClass.evtSelectCon += (s, e) =>
            {
                DialogueVisualPanelData obCon = s as DialogueVisualPanelData;
                obSelectedConversation = obCon;
                strSelectedConversation = obCon == null || obCon.strId == "none" || obCon.strId == "All" ? "" : obCon.strName;
                evtSelectCon?.Invoke(s, e);
            };
            obDialogueStartUpClass.evtShowProgress += (s, e) => evtShowProgress?.Invoke(s, e);
            obDialogueStartUpClass.evtUpdateInternet += (s, e) => evtUpdateInternet?.Invoke(s, e);
            obDialogueStartUpClass.evtSessionExpire += (s, e) => evtSessionExpire?.Invoke(s, e);
            obDialogueStartUpClass.evtUpdateMemberStatus += (s, e) => evtUpdateMemberStatus?.Invoke(s, e);
            obDialogueStartUpClass.evtLoadedMessageFirst += (s, e) => evtLoadedMessages?.Invoke(s, e);
            obDialogueStartUpClass.evtShowNotification += (s, e) => evtShowNotification?.Invoke(s, e);
            obDialogueStartUpClass.evtInvitation += (s, e) => evtInvitation?.Invoke(s, e);
            obDialogueStartUpClass.evtUpdateInvitationCount += (s, e) => evtUpdateInvitationCount?.Invoke(s, e);
            obDialogueStartUpClass.evtUpdateStatus += (s, e) => evtUpdateStatus?.Invoke(s, e);
            obDialogueStartUpClass.evtRefreshAvailablity += (s, e) => evtRefreshAvailablity?.Invoke(s, e);
            obDialogueStartUpClass.evtStartChat += (s, e) => evtStartChat?.Invoke(s, e);
            obDialogueStartUpClass.evtSendPushNotification += (s, e) => evtSendPushNotification?.Invoke(s, e);
            obDialogueStartUpClass.evtDeleteMessagePN += (s, e) => evtDeleteMessagePN?.Invoke(s, e);
            obDialogueStartUpClass.evtSelectedPersonUpdateStatusColor += (s, e) => evtSelectedPersonUpdateStatusColor?.Invoke(s, e);
            obDialogueStartUpClass.evtAddTask += ObDialogueStartUpClass_evtAddTask;
            obDialogueStartUpClass.evtAddCase += ObDialogueStartUpClass_evtAddCase;
            obDialogueStartUpClass.evtSaveNotes += ObDialogueStartUpClass_evtSaveNotes;
            obDialogueStartUpClass.evtAddTopic += ObDialogueStartUpClass_evtAddTopic;
            objClsQueueLogic.evtProgress += (s, e) =>
            {
                GalveLio.Data.ClsHeaderQueue obHeader = s as GalveLio.Data.ClsHeaderQueue;
                if (obHeader != null && obHeader.strObjType == "file" && obDocumentLogic != null)
                    obDocumentLogic.UpdateProgress(obHeader.intFileProgress.ToString(), obHeader.strVerifyId, Dispatcher);
            };

            UpdateSessionAndBaseURL(CytazaStaticData.strBaseAPIURL, obSession.strSessionStatus);
            SettingDetails obSettings = CytazaStaticData.obSettingDetails;
            obDialogueStartUpClass.IntitialzeDialogueLibrary(obSession.strSessionStatus, obSession.strMemberId, obSession.strMemberAPIId, obSession.strUserName,
                obSession.strUTCTimeOffset, obSession.datSessiondate, CytazaStaticData.strBasePath, CytazaStaticData.dicAllTexts, false,
                true, true, true, true, blResetMessages, obSettings.isArchiveEnable, true, true, false, true, false, true, true, true, true,
                obSettings.blAutoDisplay, obSettings.isArchiveEnable, true, obSettings.intLoginOption, "Communities", "Conversations", "Topics",
                "Conversation", "All", obSettings.strAutoDownload, obSettings.strDownloadFolder, obSettings.intDownloadFolderType, new List<DialogueVisualPanelData>());

            obTabControl = new TabControl();
            AllTab = new TabItem() { Header = "All", Content = obDialogueStartUpClass };
            TasksTab = new TabItem() { Header = "Tasks" };
            NotesTab = new TabItem() { Header = "Notes" };
            FilesTab = new TabItem() { Header = "Files" };
            SchedulesTab = new TabItem() { Header = "Schedules" };
            foreach (TabItem obTab in new[] { AllTab, TasksTab, NotesTab, FilesTab, SchedulesTab })
                obTabControl.Items.Add(obTab);
            obTabControl.SelectionChanged += (s, e) => { if (e.OriginalSource == obTabControl) DisplaySelectedTab(); };
            Content = obTabControl;
        }

        /// <summary>"none" when no community is selected, else the selected community id</summary>
        private string GetSelectedGroup()
        {
            return DialogueLibCommonStaticData.strSelectedComRef == "0" ? "none" : DialogueLibCommonStaticData.strSelectedComRef;
        }

        /// <summary>
        /// Shows the list of the selected tab for the selected community (a list is made again when the community changed)
        /// </summary>
        public void DisplaySelectedTab()
        {
            try
            {
                string strGroup = GetSelectedGroup();
                SessionStatus obSession = CytazaStaticData.obSessionStatus;
                if (TasksTab.IsSelected)
                {
                    if (obTasksListUC == null || (string)obTasksListUC.Tag != strGroup)
                    {
                        obTasksListUC = new TasksListUC(objClsQueueLogic, obAssistantLogic, obSession.strMemberAPIId, strGroup, true, true) { Tag = strGroup };
                        obTasksListUC.evtView += ObTasksListUC_evtView;
                        obTasksListUC.evtProgress += (s, e) => evtShowProgress?.Invoke(s, e);
                        obTasksListUC.evtUpdateStatus += (s, e) => evtUpdateStatus?.Invoke(s, e);
                    }
                    TasksTab.Content = obTasksListUC;
                }
                else if (NotesTab.IsSelected)
                {
                    if (obNotesListUC == null)
                        CreateNotesListUC();
                    NotesTab.Content = obNotesListUC;
                    obNotesListUC.DisplayNotes(strGroup);
                }
                else if (FilesTab.IsSelected)
                {
                    if (obDocumentsListUC == null || (string)obDocumentsListUC.Tag != strGroup)
                    {
                        obDocumentLogic = new DocumentsLogic(objClsQueueLogic, obAssistantLogic, CytazaStaticData.strBaseAPIURL, strGroup == "none" ? obSession.strMemberAPIId : strGroup, DialogueCommonStaticData.strPathQueueUploadTempFolder,
                            104857600, CytazaStaticData.obSettingDetails.strDownloadFolder, obSession.strSessionStatus, "Active", StyleLibrary.Instance().scbAppColor, "file", "File", "File", "Files",
                            "Group", "group", "websitefile", "none", "Add ", "ref", "item", strGroup == "none" ? "member" : "community", strGroup, "item", false, false, true, true, false, false, true, true, true, true, null, "viewfile");
                        TextBlock obCountTb = new TextBlock() { Text = "Files" };
                        FilesTab.Header = obCountTb;
                        obDocumentsListUC = new DocumentsListUC(objClsQueueLogic, obAssistantLogic, obDocumentLogic, obCountTb, 0,
                            new Dictionary<string, double>() { { "name", 300 }, { "type", 150 }, { "date", 150 }, { "status", 100 } }, true, true, false, false, false, true,
                            ActualWidth, true, true, true, true, true, false, true) { Tag = strGroup };
                        obDocumentsListUC.evtProgress += (s, e) => evtShowProgress?.Invoke(s, e);
                        obDocumentsListUC.evtView += ObDocumentsListUC_evtView;
                    }
                    FilesTab.Content = obDocumentsListUC;
                }
                else if (SchedulesTab.IsSelected)
                {
                    if (objSchedulesListUC == null || (string)objSchedulesListUC.Tag != strGroup)
                    {
                        objSchedulesLogic = new SchedulesLogic(objClsQueueLogic, obAssistantLogic, CytazaStaticData.strBaseAPIURL, strGroup == "none" ? obSession.strMemberAPIId : strGroup,
                            strGroup == "none" ? "member" : "community", obSession.strSessionStatus, "live", StyleLibrary.Instance().scbAppColor, "none", false, null);
                        objSchedulesListUC = new SchedulesListUC(objSchedulesLogic, true) { Tag = strGroup };
                        objSchedulesListUC.evtProgress += (s, e) => evtShowProgress?.Invoke(s, e);
                    }
                    SchedulesTab.Content = objSchedulesListUC;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the cases (strList "cases") or the times ("times") of the selected community in the All tab; "messages" the messages
        /// </summary>
        public void DisplayAllTabList(string strList)
        {
            try
            {
                string strGroup = GetSelectedGroup();
                SessionStatus obSession = CytazaStaticData.obSessionStatus;
                if (strList == "cases")
                {
                    if (obCasesListUC == null || (string)obCasesListUC.Tag != strGroup)
                    {
                        MessageLogic obMessageLogic = obDialogueStartUpClass.obMessageMaster.obMessageLogic;
                        obCasesListUC = new CasesListUC(objClsQueueLogic, obAssistantLogic, obSession.strMemberAPIId, strGroup, true, true, null, obMessageLogic.lstMemberDt, obMessageLogic.lstGroupDt) { Tag = strGroup };
                        obCasesListUC.evtView += (s, e) => Dispatcher.Invoke(() =>
                        {
                            CaseGroupsListUC obCaseGroups = new CaseGroupsListUC(objClsQueueLogic, obCasesListUC.obCasesLogic, (Cases.Library.CaseVisualPanelData)s);
                            obCaseGroups.evtBack += (s1, e1) => AllTab.Content = obCasesListUC;
                            AllTab.Content = obCaseGroups;
                        });
                        obCasesListUC.evtEdit += (s, e) => Dispatcher.Invoke(() =>
                        {
                            EditCase obEditCase = new EditCase();
                            obEditCase.Initializer((Cases.Library.CaseVisualPanelData)s, obCasesListUC.obCasesLogic, true);
                            obEditCase.evtBack += (s1, e1) => AllTab.Content = obCasesListUC;
                            AllTab.Content = obEditCase;
                        });
                        obCasesListUC.evtProgress += (s, e) => evtShowProgress?.Invoke(s, e);
                        obCasesListUC.evtUpdateStatus += (s, e) => evtUpdateStatus?.Invoke(s, e);
                    }
                    AllTab.Content = obCasesListUC;
                }
                else if (strList == "times")
                {
                    TimeLibrary1.Library.Logic.TimeCommonStaticData.strBaseURL = CytazaStaticData.strBaseAPIURL;
                    TimeLibrary1.Library.Logic.TimeCommonStaticData.strSession = obSession.strSessionStatus;
                    if (obTimesListUC == null || (string)obTimesListUC.Tag != strGroup)
                    {
                        obTimesListUC = new TimesListUC(objClsQueueLogic, obAssistantLogic, obSession.strMemberAPIId, obSession.strUserName, strGroup, true, CytazaStaticData.strBaseAPIURL,
                            obSession.strSessionStatus, true, null, "") { Tag = strGroup };
                        obTimesListUC.evtView += (s, e) => Dispatcher.Invoke(() =>
                        {
                            TimeView obTimeView = new TimeView(obTimesListUC.obTimesLogic, (TimeVisualList1.Library.TimeVisualPanelData)s);
                            obTimeView.evtBack += (s1, e1) => AllTab.Content = obTimesListUC;
                            obTimeView.evtProgress += (s1, e1) => evtShowProgress?.Invoke(s1, e1);
                            obTimeView.evtUpdateStatus += (s1, e1) => evtUpdateStatus?.Invoke(s1, e1);
                            obTimeView.evtEdit += (s1, e1) =>
                            {
                                EditTime obEditTime = new EditTime(obTimeView, obTimesListUC.obTimesLogic, true, null);
                                obEditTime.UpdateAccount();
                                obEditTime.evtBack += (s2, e2) => AllTab.Content = obTimesListUC;
                                obEditTime.evtUpdateStatus += (s2, e2) => evtUpdateStatus?.Invoke(s2, e2);
                                AllTab.Content = obEditTime;
                            };
                            AllTab.Content = obTimeView;
                        });
                        obTimesListUC.evtProgress += (s, e) => evtShowProgress?.Invoke(s, e);
                        obTimesListUC.evtUpdateStatus += (s, e) => evtUpdateStatus?.Invoke(s, e);
                        // the add form's back image (status changes raise evtBack with their time): the messages again
                        obTimesListUC.evtBack += (s, e) => { if (s == null) DisplayAllTabList("messages"); };
                    }
                    AllTab.Content = obTimesListUC;
                }
                else
                    AllTab.Content = obDialogueStartUpClass;
                AllTab.IsSelected = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObTasksListUC_evtView(object sender, EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => ObTasksListUC_evtView(sender, e));
                return;
            }
            try
            {
                TaskView obTaskView = new TaskView(obTasksListUC.obTasksLogic, (DialogueVisualPanelData)sender);
                obTaskView.evtBack += (s, e1) => TasksTab.Content = obTasksListUC;
                obTaskView.evtProgress += (s, e1) => evtShowProgress?.Invoke(s, e1);
                obTaskView.evtUpdateStatus += (s, e1) => evtUpdateStatus?.Invoke(s, e1);
                obTaskView.evtEdit += (s, e1) =>
                {
                    EditTask obEditTask = new EditTask(obTaskView, obTasksListUC.obTasksLogic);
                    obEditTask.evtBack += (s2, e2) => TasksTab.Content = obTasksListUC;
                    obEditTask.evtUpdateStatus += (s2, e2) => evtUpdateStatus?.Invoke(s2, e2);
                    TasksTab.Content = obEditTask;
                };
                TasksTab.Content = obTaskView;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>The notes list of the Notes tab (made on first use); a note clicked opens in its edit form</summary>
        private void CreateNotesListUC()
        {
            obNotesListUC = new NotesListUC(objClsQueueLogic, obAssistantLogic);
            obNotesListUC.evtView += ObNotesListUC_evtView;
        }

        /// <summary>A note of the Notes tab opened: Done queues its new text, the list shows again</summary>
        private void ObNotesListUC_evtView(object sender, EventArgs e)
        {
            try
            {
                PelreZo.Library.NoteData obNote = (PelreZo.Library.NoteData)sender;
                EditNote obEditNote = new EditNote(obNote.strText);
                obEditNote.evtSubmit += (s, e1) =>
                {
                    obNotesListUC.EditNote(obNote, (string)s);
                    NotesTab.Content = obNotesListUC;
                };
                obEditNote.evtBack += (s, e1) => NotesTab.Content = obNotesListUC;
                NotesTab.Content = obEditNote;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>A document of the Files tab: its details (e != null: its edit form)</summary>
        private void ObDocumentsListUC_evtView(object sender, EventArgs e)
        {
            try
            {
                SolreVex.CustomControl.Documents.Library.document obDocument = (SolreVex.CustomControl.Documents.Library.document)sender;
                DocumentViewUC obDocumentView = new DocumentViewUC(objClsQueueLogic, obAssistantLogic, obDocumentLogic, obDocument, true, true, true, true);
                obDocumentView.evtBack += (s, e1) => Dispatcher.Invoke(() => FilesTab.Content = obDocumentsListUC);
                obDocumentView.evtShowProgress += (s, e1) => evtShowProgress?.Invoke(s, e1);
                if (e != null)
                    obDocumentView.SetDocumentEdit(obDocument, true);
                else
                    obDocumentView.SetDocumentView(obDocument);
                FilesTab.Content = obDocumentView;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>"+" of the topics: the new topic form in the All tab; a topic made is added to the topics</summary>
        private void ObDialogueStartUpClass_evtAddTopic(object sender, EventArgs e)
        {
            AddConversation obAddConversation = new AddConversation(strSelctedComName, DialogueLibCommonStaticData.strSelectedComRef,
                new List<DialogueVisualPanelData>(obDialogueStartUpClass.obMessageMaster.obMessageLogic.lstComPopUpData), false);
            obAddConversation.evtBack += (s, e1) => Dispatcher.Invoke(() =>
            {
                if (s != null)
                    obDialogueStartUpClass.AddNewTopic((DialogueVisualPanelData)s);
                AllTab.Content = obDialogueStartUpClass;
            });
            obAddConversation.evtProgress += (s, e1) => evtShowProgress?.Invoke(s, e1);
            obAddConversation.evtUpdateStatus += (s, e1) => evtUpdateStatus?.Invoke(s, e1);
            AllTab.Content = obAddConversation;
            AllTab.IsSelected = true;
        }

        /// <summary>"Add task" of a message: the task is added in the Tasks tab</summary>
        private void ObDialogueStartUpClass_evtAddTask(object sender, EventArgs e)
        {
            TasksTab.IsSelected = true;
            if (obTasksListUC != null && sender is NewMessageDetails1)
                obTasksListUC.obTasksLogic.AddTaskFromMessage((NewMessageDetails1)sender);
        }

        /// <summary>"Add case" of a message: the case is added to the cases of the All tab</summary>
        private void ObDialogueStartUpClass_evtAddCase(object sender, EventArgs e)
        {
            DisplayAllTabList("cases");
            if (obCasesListUC != null && sender is NewMessageDetails1)
                obCasesListUC.obCasesLogic.AddCaseFromMessage((NewMessageDetails1)sender);
        }

        /// <summary>Texts of messages saved as notes of the selected community</summary>
        private void ObDialogueStartUpClass_evtSaveNotes(object sender, EventArgs e)
        {
            NotesTab.IsSelected = true;
            if (obNotesListUC != null && sender is List<string>)
                obNotesListUC.SaveNotes((List<string>)sender, GetSelectedGroup());
        }

        #region Home calls

        /// <summary>
        /// The base URL and (when not null) the session of the program copied into the message library
        /// </summary>
        public void UpdateSessionAndBaseURL(string strBaseURL, string strSession)
        {
            try
            {
                // the message library appends "api/" to its base: hand it on with its trailing "/"
                DialogueLibCommonStaticData.dicBaseURLs["newbase"] = strBaseURL.TrimEnd('/') + "/";
                DialogueLibCommonStaticData.dicBaseURLs["oldbase"] = strBaseURL.TrimEnd('/') + "/";
                TimeLibrary1.Library.Logic.TimeCommonStaticData.strBaseURL = strBaseURL;
                if (strSession != null)
                {
                    SessionStatus obSession = CytazaStaticData.obSessionStatus;
                    obDialogueStartUpClass.UpdateSessionInfo(strSession, obSession.strMemberId, obSession.strMemberAPIId, obSession.strUserName, obSession.strUTCTimeOffset, obSession.datSessiondate);
                    TimeLibrary1.Library.Logic.TimeCommonStaticData.strSession = strSession;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Only the messages (minimize mode) or all tabs; blSelect selects the messages of the All tab
        /// </summary>
        public void DisplayMessgaeTab(bool blOnlyMessages, bool blSelect, bool blShowMessages)
        {
            foreach (TabItem obTab in new[] { TasksTab, NotesTab, FilesTab, SchedulesTab })
                obTab.Visibility = blOnlyMessages ? Visibility.Collapsed : Visibility.Visible;
            if (blShowMessages)
                AllTab.Content = obDialogueStartUpClass;
            if (blSelect)
                AllTab.IsSelected = true;
        }

        /// <summary>The tabs show their lists again (views and edit forms closed)</summary>
        public void ResetAllSelection()
        {
            if (obTasksListUC != null && TasksTab.Content != null)
                TasksTab.Content = obTasksListUC;
            if (FilesTab.Content is DocumentViewUC)
                FilesTab.Content = obDocumentsListUC;
            if (NotesTab.Content is EditNote)
                NotesTab.Content = obNotesListUC;
            if (AllTab.Content is TimeView || AllTab.Content is EditTime)
                AllTab.Content = obTimesListUC;
            if (AllTab.Content is CaseGroupsListUC || AllTab.Content is EditCase)
                AllTab.Content = obCasesListUC;
        }

        public void SaveUserSettings()
        {
            DialogueCommonFunction.GetInstance().SaveSetting();
        }

        public bool IsJiveinCommunity()
        {
            return obDialogueStartUpClass.IsJiveinCommunity();
        }

        #endregion

        #region GetNotesInterface

        /// <summary>A new-note row and the notes of the selected community ("Old": the message is added to it), offered by a message's "add to note" menu</summary>
        public System.Collections.ObjectModel.ObservableCollection<DialogueVisualPanelData> GetNotesActionList()
        {
            System.Collections.ObjectModel.ObservableCollection<DialogueVisualPanelData> lstNotes = new System.Collections.ObjectModel.ObservableCollection<DialogueVisualPanelData>();
            lstNotes.Add(new DialogueVisualPanelData() { strId = "new", strName = CytazaStaticData.GetText("newnotetitle", "New Note"), strType = "New" });
            if (obNotesListUC != null)
                foreach (PelreZo.Library.NoteData obNote in obNotesListUC.obNotesLogic.lstNotes)
                    lstNotes.Add(new DialogueVisualPanelData() { strId = obNote.strId, strName = string.IsNullOrEmpty(obNote.strName) ? obNote.strText : obNote.strName, strType = "Old" }); // notes of messages have no name
            return lstNotes;
        }

        /// <summary>A message saved as a new note named strName, or (blNew false) added to the end of the note obData of GetNotesActionList</summary>
        public void UpdateNewNote(NewMessageDetails1 obMSg, string strName, bool blNew, DialogueVisualPanelData obData)
        {
            if (obNotesListUC == null)
                CreateNotesListUC();
            PelreZo.Library.NoteData obNote = blNew || obData == null ? null : obNotesListUC.obNotesLogic.lstNotes.Find(k => k.strId == obData.strId);
            if (obNote != null)
                obNotesListUC.EditNote(obNote, obNote.strText + Environment.NewLine + obMSg.tx);
            else
                obNotesListUC.SaveNotes(new List<string>() { obMSg.tx }, GetSelectedGroup(), strName);
        }

        #endregion
    }
}
