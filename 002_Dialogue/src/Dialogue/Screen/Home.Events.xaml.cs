/*
 * Sets up the main window after sign-in and routes events from its child controls. Window_Loaded
 * fills in missing values in the shared static settings and saves them if any changed. If a
 * session exists, it builds the window and starts a 500 ms one-shot timer; otherwise it logs out.
 * The timer's tick creates, in order, the upload queue, the assistant queue, the system monitor,
 * the home page control and the team control, then fills the status combo, starts the queues, a
 * download thread and a 3-second timer. Assistant results are routed by id to the list control
 * currently showing the selected group, and team and home page events reach handlers here that
 * send messages or push notifications or reshape the window.
 */
using DialogueUILib;
using DialogueLibrary.Logic;
using DialogueUILib.CustomControl;
using DialogueVisualPanel;
using JiveLib;
using Microsoft.Win32;
using NotificationClientLib;
using NotificationClientLib.NotificationClient.Data;
using PingLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using TelleTra;
using System.Web.Script.Serialization;
using System.Windows.Threading;
using DialogueLibrary.Logic;
using Dialogue.Library;
using LanreRen.Assets;
using System.Security.Cryptography;
using AssistantLib.Logic;
using Cases;
using TimeLibrary1;
using GalveLio.Data;
using GalveLio.Logic;
using Dialogue.CustomControl.SystemMonitor.Library.Logic;
using Dialogue.CustomControl;
using System.Windows.Media.Animation;
using System.Diagnostics.Eventing.Reader;
using System.Text.RegularExpressions;
using AssistantLib.Data;
using System.Windows.Interop;
using PelreZo;
using VisualPanel;

namespace Dialogue.Screen
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : Window, ITeamUC,IPingSticker
    {
        /// <summary>
        /// Fills in the shared settings before anything reads them. Each missing or zero value gets
        /// a default, and isToSave records whether any changed, so SaveSetting runs at most once.
        /// The window is built only when both the settings and the session status exist. A null in
        /// either, or any exception, goes to the logout handler with (null, false).
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CytazaStaticData.obSettingDetails != null )
                {
                    // Stays false when every stored value is already usable, so an unchanged
                    // profile is not written back.
                    bool isToSave = false;
                    // Any value below 1 counts as unset, so both 0 and -1 become 2.
                    if (CytazaStaticData.obSettingDetails.isNotificationEnabled < 1)
                    {
                        CytazaStaticData.obSettingDetails.isNotificationEnabled = 2;
                        isToSave = true;
                    }
                    // The default path is filled only for folder types below 2, and only when no
                    // folder is stored. For example, type 1 with an empty folder becomes the user
                    // profile path followed by \Downloads\.
                    if (CytazaStaticData.obSettingDetails.intDownloadFolderType < 2)
                    {
                        if (string.IsNullOrEmpty(CytazaStaticData.obSettingDetails.strDownloadFolder))
                        {
                            CytazaStaticData.obSettingDetails.strDownloadFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads\\";
                            isToSave = true;
                        }
                    }
                    // All three channels at zero is read as "no colour chosen", so a stored black
                    // (0, 0, 0) is also replaced, by (130, 0, 95).
                    if (CytazaStaticData.obSettingDetails.intR == 0 && CytazaStaticData.obSettingDetails.intG == 0 && CytazaStaticData.obSettingDetails.intB == 0)
                    {
                        CytazaStaticData.obSettingDetails.intR = 130;
                        CytazaStaticData.obSettingDetails.intG = 0;
                        CytazaStaticData.obSettingDetails.intB = 95;
                        isToSave = true;
                    }
                    // The brush is built after the default check, so an unset setting never yields
                    // a black app colour. Each cast to byte keeps only the low 8 bits, so a stored
                    // 256 would become 0.
                    StyleLibrary.Instance().scbAppColor = new SolidColorBrush(Color.FromRgb((byte)CytazaStaticData.obSettingDetails.intR, (byte)CytazaStaticData.obSettingDetails.intG, (byte)CytazaStaticData.obSettingDetails.intB));
                    // Only null triggers the default here, so an empty string is kept;
                    // strAvailability below also replaces an empty value.
                    if (CytazaStaticData.obSettingDetails.strAutoDownload == null)
                    {
                        CytazaStaticData.obSettingDetails.strAutoDownload = CytazaStaticData.strDefaultAutoDownloadSetting;
                        isToSave = true;
                    }
                    if(string.IsNullOrEmpty(CytazaStaticData.obSettingDetails.strAvailability))
                    {
                        CytazaStaticData.obSettingDetails.strAvailability = "Auto";
                        isToSave = true;

                    }
                    // A null ringtone name resets all three ringtone fields together: enabled, at
                    // volume 1. An empty name is left as it is.
                    if (CytazaStaticData.obSettingDetails.strRingtoneName == null)
                    {
                        CytazaStaticData.obSettingDetails.strRingtoneName = "ringtone.mp3";
                        CytazaStaticData.obSettingDetails.isRingtoneEnable = true;
                        CytazaStaticData.obSettingDetails.dbRingtoneVolume = 1;
                        isToSave = true;
                    }
                  
                    // Assigned here so it is ready for the save below and for the timer tick. The
                    // tick creates the user folder through it, and CreateAssistantQueueLibrary
                    // reads the internet value from it.
                    obCommonFun = DialogueCommonFunction.GetInstance();
                    if (isToSave)
                    {
                        obCommonFun.SaveSetting();
                    }

                    if (CytazaStaticData.obSessionStatus !=null)
                    {
                        // This default is set in memory on the session status only; it is not part
                        // of the settings that were saved above.
                        if (string.IsNullOrEmpty(CytazaStaticData.obSessionStatus.strMessageUpdateType))
                        {
                            CytazaStaticData.obSessionStatus.strMessageUpdateType = "both";
                        }
                        // The installer URLs are plain concatenations with no separator added: a
                        // base of "u/" plus a name "n" gives "u/n". A null or empty base leaves
                        // the existing URLs as they were.
                        if (CytazaStaticData.obSessionStatus.strUpdateURL!=null && CytazaStaticData.obSessionStatus.strUpdateURL.Length>0)
                        {
                            DialogueCommonStaticData.strUpdateVersionURL64 = CytazaStaticData.obSessionStatus.strUpdateURL + DialogueCommonStaticData.strInstallerName64;
                            DialogueCommonStaticData.strUpdateVersionURL32 = CytazaStaticData.obSessionStatus.strUpdateURL + DialogueCommonStaticData.strInstallerName32;
                        }

                        // Set before the tick runs, because the tick subscribes to
                        // Application.Current.MainWindow.SizeChanged and that subscription must
                        // land on this window.
                        Application.Current.MainWindow = this;
                        obWSA = new Library.WebServiceAPI();
                        DesignHome();
                        UpdateStyle();

                        // The ping control gets this window as its IPingSticker host together with
                        // the display name.
                        obHomePingUC.InitIPingSticker(this, CytazaStaticData.strDisplayAppName);
                        // The heavier setup is deferred to the dispatcher so that Loaded returns
                        // first. The tick stops this timer on its first run, so the setup happens
                        // once.
                        DispatcherTimer obDispatcherTimer = new DispatcherTimer();
                        obDispatcherTimer.Interval = TimeSpan.FromMilliseconds(500);
                        obDispatcherTimer.Tick += ObDispatcherTimer_Tick;
                        obDispatcherTimer.Start();



                    }
                    else
                    {
                        // Settings exist but there is no session status, so the window is not
                        // built and the logout path runs instead.
                        ObAccountDetailsUC_evtLogout(null, false);
                    }
                }
                else
                {
                    ObAccountDetailsUC_evtLogout(null, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                ObAccountDetailsUC_evtLogout(null, false);
            }
        }

        /// <summary>
        /// Call order matters here. HomePageUC's constructor takes objClsQueueLogic and
        /// obAssistantLogic, so both queues must be created before CreateHomePageObject. The home
        /// page must exist before its availability list is read for the status combo. Any exception
        /// along the way ends in logout.
        /// </summary>
        private void ObDispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                ((DispatcherTimer)sender).Stop();

                // Relies on Window_Loaded having confirmed that obSessionStatus is non-null before
                // it started this timer.
                obCommonFun.UserFolderCreation(CytazaStaticData.obSessionStatus.strMemberId);

                CreateQueueLibrary();
                CreateAssistantQueueLibrary();
                CreateSystemMonitor();


                CreateHomePageObject();
                CreateTeam();
                // Copies id, name and colour from each availability entry except the one with id
                // "offline", so offline never appears as a choice in obStatusCmBx.
                List<VisualPanelData> obStatusList = new List<VisualPanelData>();
                foreach (DialogueVisualPanel.DialogueVisualPanelData x in obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.lstJiveAvailablities)
                {
                    if (x.strId != "offline")
                        obStatusList.Add(new VisualPanelData()
                        {
                            strId = x.strId,
                            strName = x.strName,
                            color = x.color
                        });
                }
                // The combo is filled before DisplayHomePage runs.
                obStatusCmBx.SetDataToCombobox(obStatusList);

                blThreadRun = true;
                ReadBackgroundData();
                DisplayHomePage();
                SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;

                // The upload queue is always started here. The assistant queue starts only when
                // obAssistantLogic exists, and CreateAssistantQueueLibrary leaves it unset if the
                // session status is missing or construction throws.
                objClsQueueLogic.StartQueue();
                if(obAssistantLogic!=null)
                    obAssistantLogic.StartAssistantQueue();

                Application.Current.MainWindow.SizeChanged += MainWindow_SizeChanged;
                // onDownload runs on a background thread, so it does not keep the process alive
                // once the foreground threads end.
                Thread daDownload = new Thread(onDownload);
                daDownload.IsBackground = true;
                daDownload.Start();
                // A second timer runs DisTimer_Tick every 3 seconds. Unlike the setup timer,
                // nothing here stops it.
                DispatcherTimer DisTimer = new DispatcherTimer();
                DisTimer.Interval = TimeSpan.FromMilliseconds(3000);
                DisTimer.Tick += DisTimer_Tick;
                DisTimer.Start();

                // Resets CommonControl's static state for this window: intSignOut goes to 0,
                // wrCurrent points here, and the tray icon is shown.
                obCC = new CommonControl();
                CommonControl.intSignOut = 0;
                CommonControl.wrCurrent = this;
                CommonControl.notifyApp.Visible = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                ObAccountDetailsUC_evtLogout(null, false);
            }
        }
        /// <summary>
        /// All of the monitor's options are literals except one, which is the negation of
        /// isLockSystem. A failure is only written to the console, so setup continues with
        /// obSystemMonitoringLogic possibly unset.
        /// </summary>
        void CreateSystemMonitor()
        {
            try
            {
                obSystemMonitoringLogic = new SystemMonitoringLogic(true, false, 10.0, "active", false, !isLockSystem, 600);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Gets the queue logic through GetInstance instead of constructing it. It clears the
        /// signout flag, hooks the result and progress events, and passes the current session id. A
        /// missing session or any failure leads to logout.
        /// </summary>
        void CreateQueueLibrary()
        {
            try
            {
                if(CytazaStaticData.obSessionStatus!=null)
                {
                    // The member folder and the upload temp folder come from
                    // DialogueCommonStaticData, which must already hold this member's paths.
                    objClsQueueLogic = ClsQueueLogic.GetInstance(DialogueCommonStaticData.strPathMemberIdFolder, DialogueCommonStaticData.strPathQueueUploadTempFolder, CytazaStaticData.strBaseAPIURL, true);
                    objClsQueueLogic.obClsCommonQueueLogic.isSignout = false;

                    objClsQueueLogic.evtOperationResult += ObjClsQueueLogic_evtOperationResult;
                    objClsQueueLogic.evtProgress += ObjClsQueueLogic_evtProgress;
                    objClsQueueLogic.updateSessionId(CytazaStaticData.obSessionStatus.strSessionStatus);
                }
                else
                {
                    ObAccountDetailsUC_evtLogout(null, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                ObAccountDetailsUC_evtLogout(null, false);
            }
        }


        /// <summary>
        /// Unlike the queue logic, a new AssistantLogic is constructed on each call. It takes the
        /// base URL, the session id, the timeout, obCommonFun's current internet value and a
        /// literal 5, so obCommonFun must already be set by Window_Loaded.
        /// </summary>
        void CreateAssistantQueueLibrary()
        {
            try
            {
                if (CytazaStaticData.obSessionStatus != null)
                {
                    obAssistantLogic = new AssistantLogic(CytazaStaticData.strBaseAPIURL, CytazaStaticData.obSessionStatus.strSessionStatus, CytazaStaticData.intTimeOut, obCommonFun.GetInternetValue(), 5);
                    obAssistantLogic.evtOperationResult += ObAssistantLogic_evtOperationResult;
                   
                }
                else
                {
                    ObAccountDetailsUC_evtLogout(null, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                ObAccountDetailsUC_evtLogout(null, false);
            }
        }

        /// <summary>
        /// Routes one assistant result, by its id, to the matching list control, but only while the
        /// result still matches what is on screen. For most ids, the request's "group" or "ref"
        /// parameter must equal the selected community, with a selection of "0" compared as "none".
        /// Results for a group the user has left, or for a tab that is not selected, are dropped.
        /// Unknown ids do nothing, and any exception is only logged.
        /// </summary>
        private void ObAssistantLogic_evtOperationResult(object sender, AssistantQResultArgs e)
        {
            try
            {

                switch (e.obAssistantData.id)
                {
                    case "messagepeoplegroups":
                        if (obHomePageUC != null)
                        {
                            if (obHomePageUC.obDialogueStartUpClass != null && obHomePageUC.obDialogueStartUpClass.obMessageMaster != null)
                            {
                                // This case compares "ref" with the raw selection, without the "0"
                                // to "none" mapping the other cases use.
                                if (DialogueLibCommonStaticData.strSelectedComRef == e.obAssistantData.parameters["ref"])
                                {
                                    obHomePageUC.obDialogueStartUpClass.obMessageMaster.UpdateMessagePeopleGroupsResponse(e.strResult, e.obAssistantData);
                                }
                            }
                        }
                      
                        break;
                    case "notes":
                        if (obHomePageUC != null)
                        {
                            // also while the Notes tab is not shown: a message's "add to note" menu offers these notes
                            if (obHomePageUC.obNotesListUC != null)
                            {
                                // Example: a selection of "0" becomes "none", so only a response
                                // requested with group "none" is applied; a selection of "12"
                                // needs group "12".
                                String strCurrentGroup = DialogueLibCommonStaticData.strSelectedComRef == "0" ? "none" : DialogueLibCommonStaticData.strSelectedComRef;
                                if (strCurrentGroup == e.obAssistantData.parameters["group"])
                                {
                                    obHomePageUC.obNotesListUC.HandleNotesResponse(e.strResult, e.obAssistantData);
                                }
                            }
                        }
                        break;
                    case "tasks":
                        if (obHomePageUC != null)
                        {
                            bool blTasksSelected = false;
                            // The tab's selection is read inside Dispatcher.Invoke, which blocks
                            // until the value is set. If the read fails, the flag stays false and
                            // the response is dropped.
                            Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    blTasksSelected = obHomePageUC.TasksTab.IsSelected;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                            // Tasks are handled only while their tab is selected and the list
                            // control and its logic both exist.
                            if (blTasksSelected && obHomePageUC.obTasksListUC != null && obHomePageUC.obTasksListUC.obTasksLogic != null)
                            {
                                String strCurrentGroup = DialogueLibCommonStaticData.strSelectedComRef == "0" ? "none" : DialogueLibCommonStaticData.strSelectedComRef;
                                if (strCurrentGroup == e.obAssistantData.parameters["group"])
                                {
                                    // The task logic receives the Dispatcher for its own UI work.
                                    // The empty-state text is then chosen from lstTasks: a null or
                                    // empty list shows "No tasks available.", and any task hides
                                    // the text.
                                    obHomePageUC.obTasksListUC.obTasksLogic.HandleTasksResponse(e.strResult, Dispatcher);
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        if (obHomePageUC.obTasksListUC.obTasksLogic.lstTasks != null && obHomePageUC.obTasksListUC.obTasksLogic.lstTasks.Count > 0)
                                        {
                                            obHomePageUC.obTasksListUC.TasksVLst.ShowProgressText(false, "");
                                        }
                                        else
                                        {
                                            obHomePageUC.obTasksListUC.TasksVLst.ShowProgressText(true, "No tasks available.");
                                        }
                                    });
                                }
                            }
                        }
                        break;
                    case "files":
                        if (obHomePageUC != null)
                        {
                            bool blFilesSelected = false;
                            Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    blFilesSelected = obHomePageUC.FilesTab.IsSelected;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                            // Both the documents list and obDocumentLogic must exist, although
                            // only the list handles the response.
                            if (blFilesSelected && obHomePageUC.obDocumentsListUC != null && obHomePageUC.obDocumentLogic != null)
                            {
                                String strCurrentGroup = DialogueLibCommonStaticData.strSelectedComRef == "0" ? "none" : DialogueLibCommonStaticData.strSelectedComRef;
                                if (strCurrentGroup == e.obAssistantData.parameters["group"])
                                {
                                    obHomePageUC.obDocumentsListUC.HandleResponse(e.strResult, e.obAssistantData);
                                }
                            }
                        }
                        break;
                    case "schedule":
                        if (obHomePageUC != null)
                        {
                            bool blSchedulesSelected = false;
                            Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    blSchedulesSelected = obHomePageUC.SchedulesTab.IsSelected;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                            if (blSchedulesSelected && obHomePageUC.objSchedulesListUC != null && obHomePageUC.objSchedulesLogic != null)
                            {
                                // Schedules match the schedule logic's strIdType against "ref"
                                // rather than the selected community, so no "0" mapping applies.
                                if (obHomePageUC.objSchedulesLogic.strIdType == e.obAssistantData.parameters["ref"])
                                {
                                    obHomePageUC.objSchedulesListUC.HandleResponse(e.strResult, e.obAssistantData);
                                }
                            }
                        }
                        break;
                    case "cases":
                        if (obHomePageUC != null)
                        {
                            bool blCasesSelected = false;
                            Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    // Cases share AllTab with the time lists, so the tab must be
                                    // visible, selected and currently hosting a CasesListUC. The
                                    // type of Content decides which list the tab belongs to.
                                    blCasesSelected = obHomePageUC.AllTab.Visibility == System.Windows.Visibility.Visible&&obHomePageUC.AllTab.IsSelected && obHomePageUC.AllTab.Content!=null && obHomePageUC.AllTab.Content is Cases.CasesListUC;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                            if (blCasesSelected && obHomePageUC.obCasesListUC != null)
                            {
                                String strCurrentGroup = DialogueLibCommonStaticData.strSelectedComRef == "0" ? "none" : DialogueLibCommonStaticData.strSelectedComRef;
                                if (strCurrentGroup == e.obAssistantData.parameters["ref"])
                                {
                                    obHomePageUC.obCasesListUC.HandleResponse(e.strResult);
                                }
                            }
                        }
                        break;
                    case "times":
                        if (obHomePageUC != null)
                        {
                            bool blCasesSelected = false;
                            Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    // Times are applied only while AllTab is visible, selected and
                                    // hosting a TimesListUC.
                                    blCasesSelected = obHomePageUC.AllTab.Visibility == System.Windows.Visibility.Visible && obHomePageUC.AllTab.IsSelected && obHomePageUC.AllTab.Content != null && obHomePageUC.AllTab.Content is TimeLibrary1.TimesListUC;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                            if (blCasesSelected && obHomePageUC.obTimesListUC != null)
                            {
                                String strCurrentGroup = DialogueLibCommonStaticData.strSelectedComRef == "0" ? "none" : DialogueLibCommonStaticData.strSelectedComRef;
                                if (strCurrentGroup == e.obAssistantData.parameters["ref"])
                                {
                                    obHomePageUC.obTimesListUC.HandleResponse(e.strResult);
                                }
                            }
                        }
                        break;
                    // Uses the same AllTab and TimesListUC check and the same "ref" match as
                    // "times"; only the handler differs, HandleResponseTimeAccouts instead of
                    // HandleResponse.
                    case "timeaccounts":
                        if (obHomePageUC != null)
                        {
                            bool blCasesSelected = false;
                            Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    blCasesSelected = obHomePageUC.AllTab.Visibility == System.Windows.Visibility.Visible && obHomePageUC.AllTab.IsSelected && obHomePageUC.AllTab.Content != null && obHomePageUC.AllTab.Content is TimeLibrary1.TimesListUC;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                            if (blCasesSelected && obHomePageUC.obTimesListUC != null)
                            {
                                String strCurrentGroup = DialogueLibCommonStaticData.strSelectedComRef == "0" ? "none" : DialogueLibCommonStaticData.strSelectedComRef;
                                if (strCurrentGroup == e.obAssistantData.parameters["ref"])
                                {
                                    obHomePageUC.obTimesListUC.HandleResponseTimeAccouts(e.strResult);
                                }
                            }
                        }
                        break;


                }

            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// HomePageUC receives the queue and assistant logic created just before, blResetMessages,
        /// and this window. Its events are then wired to handlers on this window. evtUpdateStatus
        /// shares ObCommunityListUC_evtUpdateStatus with TeamUC's event of the same name. Any
        /// failure here logs out.
        /// </summary>
        void CreateHomePageObject()
        {
            try
            {
                obHomePageUC = new HomePageUC(objClsQueueLogic, obAssistantLogic, blResetMessages, this);
                 obHomePageUC.evtSelectCom += ObHomePageUC_evtSelectCom;
                obHomePageUC.evtShowProgress += ObHomePageUC_evtShowProgress;
                obHomePageUC.evtSelectCon += ObHomePageUC_evtSelectCon;
                obHomePageUC.evtUpdateInternet += ObHomePageUC_evtUpdateInternet;
                obHomePageUC.evtSessionExpire += ObHomePageUC_evtSessionExpire;
                obHomePageUC.evtUpdateMemberStatus += ObHomePageUC_evtUpdateMemberStatus;
                obHomePageUC.evtLoadedMessages += ObHomePageUC_evtLoadedMessages;
                obHomePageUC.evtShowNotification += ObHomePageUC_evtShowNotification;
                obHomePageUC.evtInvitation += ObHomePageUC_evtInvitation;
                obHomePageUC.evtUpdateInvitationCount += ObHomePageUC_evtUpdateInvitationCount;
                obHomePageUC.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                obHomePageUC.evtRefreshAvailablity += ObHomePageUC_evtRefreshAvailablity;
                obHomePageUC.evtStartChat += ObHomePageUC_evtStartChat;
                obHomePageUC.evtSendPushNotification += obHomePageUC_evtSendPushNotification;
                obHomePageUC.evtDeleteMessagePN += ObHomePageUC_evtDeleteMessagePN;
                obHomePageUC.evtSelectedPersonUpdateStatusColor += ObHomePageUC_evtSelectedPersonUpdateStatusColor;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                ObAccountDetailsUC_evtLogout(null, false);
            }
        }

        /// <summary>
        /// Acts only when the update's strId matches the data stored in CallImg.Tag. In that case
        /// both CallImg and StickerImg take the new data, and the status border takes the colour
        /// string if one is given, for example "#FF0000". The border is shown only on the "Message"
        /// page while isSelectedStatusDisplay is set.
        /// </summary>
        private void ObHomePageUC_evtSelectedPersonUpdateStatusColor(object sender, DialogueVisualPanel.DialogueVisualPanelData e)
        {
            try
            {
                DialogueVisualPanel.DialogueVisualPanelData strStatus=    CallImg.Tag as DialogueVisualPanel.DialogueVisualPanelData;
                if (strStatus.strId == e.strId)
                {
                    CallImg.Tag = e;
                    StickerImg.Tag = e;
                    if(!string.IsNullOrEmpty(e.color))
                    SelectedPersonStatusBd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(e.color));
                    if (obHomePageUC.isSelectedStatusDisplay && DialogueCommonStaticData.strCurrentPage == "Message")
                    {
                        VisiblePersonStatusBd();
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// TeamUC receives this window for both constructor parameters, and its events feed back to
        /// handlers here. Unlike the other create methods, a failure is only written to the console
        /// and does not trigger logout.
        /// </summary>
        void CreateTeam()
        {
            try
            {
                obTeamUC = new TeamUC(this, this);
                obTeamUC.evtShowProgress += obInvitationViewUC_evtShowProgress;
                obTeamUC.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                obTeamUC.evtUPdateNotification += ObTeamUC_evtUPdateNotification;
                obTeamUC.evtStartMeeting += ObTeamUC_evtStartMeeting;
                obTeamUC.evtMeetingStartedOnce += ObTeamUC_evtMeetingStartedOnce;
                obTeamUC.evtMicMute += ObTeamUC_evtMicMute;
                obTeamUC.evtClose += ObTeamUC_evtClose;
                obTeamUC.evtGotDevices += ObTeamUC_evtGotDevices;
                obTeamUC.evtUpdateAvailablityStatus += ObTeamUC_evtUpdateAvailablityStatus;
                obTeamUC.evtUpdateMembersStatus += ObTeamUC_evtUpdateMembersStatus;
                obTeamUC.evtAskAvailablity += ObTeamUC_evtAskAvailablity;
                obTeamUC.evtGotPushNotification += ObTeamUC_evtGotPushNotification;
                obTeamUC.evtFullDisplayPopup += ObTeamUC_evtFullDisplayPopup;
                obTeamUC.evtUpdateMeetingCount += ObTeamUC_evtUpdateMeetingCount;
                obTeamUC.evtSendDialogueMessageCall += ObTeamUC_evtSendDialogueMessageCall;
                obTeamUC.evtGotPingStickerData += ObTeamUC_evtGotPingStickerData;
                obTeamUC.evtFullScreen += ObTeamUC_evtFullScreen;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes a received sticker to the ping control that Window_Loaded initialised with this
        /// window.
        /// </summary>
        private void ObTeamUC_evtGotPingStickerData(object sender, sticker e)
        {
            try
            {
                obHomePingUC.OnRecieviedPingSticker(e);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The call details arrive as the sender, cast to a string dictionary, and all of
        /// "calleename", "callee" and "community" must be present. When the community id is found
        /// in lstComDetails, a fixed notice is sent to the callee in that community through
        /// Dispatcher.Invoke. A missing key or an unknown community sends nothing.
        /// </summary>
        private void ObTeamUC_evtInvitationFailed(object sender, string e)
        {
            try
            {
                Dictionary<string, string> obJsonDetails = sender as Dictionary<string, string>;
                if (obHomePageUC != null && obHomePageUC.obDialogueStartUpClass != null && obHomePageUC.obDialogueStartUpClass.obMessageMaster !=null && obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic!=null)
                {
                    if (obJsonDetails.ContainsKey("calleename") && obJsonDetails.ContainsKey("callee") && obJsonDetails.ContainsKey("community"))
                    {
                        string strCommunityID = obJsonDetails["community"];
                        string strRecipientName = obJsonDetails["calleename"];
                        string strRecipientId = obJsonDetails["callee"];
                        CommunitiesDetails obCom = obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.lstComDetails.Find(k => k.strId == strCommunityID);
                        if(obCom!=null)
                        {
                            string strCommunityName = obCom.strName;
                            Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    // The message text is sent as HTML-style markup, with an empty
                                    // second argument.
                                    obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.obMessageSend.SendManualMessage("<i><b> I failed to connect call with you. </b></i>","", strRecipientName, strRecipientId, strCommunityName, strCommunityID);
                                }
                                catch(Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Does the same key check and community lookup as the invitation-failed handler, but sends
        /// the event text e as the message, on the calling thread rather than through
        /// Dispatcher.Invoke.
        /// </summary>
        private void ObTeamUC_evtSendDialogueMessageCall(object sender, string e)
        {
            try
            {
                Dictionary<string, string> obJsonDetails = sender as Dictionary<string, string>;
                if (obHomePageUC != null && obHomePageUC.obDialogueStartUpClass != null && obHomePageUC.obDialogueStartUpClass.obMessageMaster != null && obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic != null)
                {
                    if (obJsonDetails.ContainsKey("calleename") && obJsonDetails.ContainsKey("callee") && obJsonDetails.ContainsKey("community"))
                    {
                        string strCommunityID = obJsonDetails["community"];
                        CommunitiesDetails obCom = obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.lstComDetails.Find(k => k.strId == strCommunityID);
                        if (obCom != null)
                        {
                            obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.obMessageSend.SendManualMessage(e,"", obJsonDetails["calleename"], obJsonDetails["callee"], obCom.strName, strCommunityID);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Does nothing in minimise mode. When e is true, the framed layout comes back: a bordered,
        /// resizable window with the side column at 75 and the top and bottom rows at 44 and 24.
        /// When e is false, the border is removed; the state goes to Normal before the style change
        /// and back to Maximized after it, so the maximise is applied to the borderless window. The
        /// column and both rows then collapse to 0.
        /// </summary>
        private void ObTeamUC_evtFullScreen(object sender, bool e)
        {
            try
            {
                if (!DialogueLibCommonStaticData.isMinimizeMode)
                {
                    if (e)
                    {
                        this.WindowStyle = WindowStyle.ThreeDBorderWindow;
                        // Column 0 of FrameGrid and rows 0 and 3 of FirstGrid must exist, or the
                        // indexer throws and the change stops part way.
                        FrameGrid.ColumnDefinitions[0].Width = new GridLength(75);
                        this.ResizeMode = ResizeMode.CanResize;
                        FirstGrid.RowDefinitions[0].Height = new GridLength(44);
                        FirstGrid.RowDefinitions[3].Height = new GridLength(24);
                    }
                    else
                    {
                        this.WindowState = WindowState.Normal;
                        this.WindowStyle = WindowStyle.None;
                        this.ResizeMode = ResizeMode.NoResize;
                        this.WindowState = WindowState.Maximized;
                        FrameGrid.ColumnDefinitions[0].Width = new GridLength(0);
                        FirstGrid.RowDefinitions[0].Height = new GridLength(0);
                        FirstGrid.RowDefinitions[3].Height = new GridLength(0);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Acts only while the meeting button is visible. A count of 1 gives "Meeting[1]" and 3
        /// gives "Meetings[3]". At 0, the button collapses and the handlers are called with mic
        /// mute true and start meeting false.
        /// </summary>
        private void ObTeamUC_evtUpdateMeetingCount(object sender, EventArgs e)
        {
            try
            {
                if (MeetingBtnMainGrid.Visibility == Visibility.Visible)
                {
                    int intCurrentCallCount = obTeamUC.obJiveUC.GetMeetingCount();
                    if (intCurrentCallCount > 0)
                    {
                        MeetingBtnMainGrid.Visibility = Visibility.Visible;
                        MeetingTb.Text = intCurrentCallCount > 1 ? "Meetings[" + intCurrentCallCount.ToString() + "]" : "Meeting[" + intCurrentCallCount.ToString() + "]";
                    }
                    else
                    {
                        MeetingBtnMainGrid.Visibility = Visibility.Collapsed;
                        ObTeamUC_evtMicMute(null, true);
                        ObTeamUC_evtStartMeeting(null, false);
                    }
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// Opens the team view through DisplayTeam(null) when either the floating grid is visible
        /// or e is true.
        /// </summary>
        private void ObTeamUC_evtFullDisplayPopup(object sender, bool e)
        {
            try
            {
                if (FloatingMainGrid.Visibility == Visibility.Visible | e)
                {
                    DisplayTeam(null);
                }
                
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The button is updated inside Dispatcher.Invoke. It is shown only when the jive control
        /// exists, the current page is not "Team" and the meeting count is positive. Every other
        /// case collapses it. The label follows the same singular/plural rule as the count handler.
        /// </summary>
        private void ObTeamUC_evtMeetingStartedOnce(object sender, string e)
        {
            try
            {
                Dispatcher.Invoke(() => {
                    try
                    {
                        if (obTeamUC.obJiveUC != null)
                        {
                            if (DialogueCommonStaticData.strCurrentPage != "Team")
                            {
                                int intCurrentCallCount = obTeamUC.obJiveUC.GetMeetingCount();
                                if (intCurrentCallCount > 0)
                                {
                                    MeetingBtnMainGrid.Visibility = Visibility.Visible;
                                    MeetingTb.Text = intCurrentCallCount > 1 ? "Meetings[" + intCurrentCallCount.ToString() + "]" : "Meeting[" + intCurrentCallCount.ToString() + "]";
                                }
                                else
                                    MeetingBtnMainGrid.Visibility = Visibility.Collapsed;
                            }
                            else
                                MeetingBtnMainGrid.Visibility = Visibility.Collapsed;
                        }
                        else
                            MeetingBtnMainGrid.Visibility = Visibility.Collapsed;


                    }
                    catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                });
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// e must contain all of members, item, name, ref, text, id, pntype, sender, device, type
        /// and key. A missing key makes the Dictionary indexer throw, which is only logged, so
        /// nothing is sent.
        /// </summary>
        private void MemberEvents_evtSendNotification(object sender, Dictionary<string, string> e)
        {
            try
            {
                List<string> lstMembers = null;
                if (!string.IsNullOrEmpty(e["members"]))
                {
                    // members is a comma-separated list: "a,b" gives [a, b] and an empty value
                    // gives an empty list. Entries are not trimmed, so "a, b" keeps the leading
                    // space on " b".
                    string[] strMembers = e["members"].Split(',');
                    lstMembers = strMembers.ToList();
                }
                else
                {
                    lstMembers = new List<string>();
                }
              
                SendPushNotification(lstMembers, e["item"], e["name"], e["ref"], e["text"], e["id"], e["pntype"], e["sender"], e["device"], e["type"], e["key"]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender carries the recipient member ids as a List&lt;string&gt;. Arguments follow
        /// MemberEvents_evtSendNotification's order: the item is the message id, the name is
        /// "Delete Message", the ref is co, the pntype is "memberevent", and the sender is the
        /// signed-in member's API id. The type is ty, and the key is "messagedeleted" for any type
        /// other than "Personal", which gets an empty key.
        /// </summary>
        private void ObHomePageUC_evtDeleteMessagePN(object sender, NewMessageDetails1 e)
        {
            try
            {
                List<string> strmemberid = sender as List<string>;
                SendPushNotification(strmemberid, e.id, "Delete Message", e.co, "", "", "memberevent", CytazaStaticData.obSessionStatus.strMemberAPIId, "", e.ty, e.ty != "Personal" ? "messagedeleted" : "");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
