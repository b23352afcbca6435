/*
 * Keeps the Home window's header, toolbar icons and window frame in step with session,
 * connectivity and selection events from the home page control, and with workstation lock and
 * window state changes. When a session expires, the handler logs in again with the stored
 * encrypted password. On success it passes the new session id to each queue logic, the startup
 * class and the home page control, then checks for a newer version; on a definite failure it signs
 * out. The selection handlers show or hide the call, sticker and status icons and then rebuild the
 * title through UpdateHeadertext, which reads the names held on obHomePageUC. ShowMinimizView
 * switches between a borderless 430-pixel compact window, which is dragged by the HomeGrid mouse
 * handlers sharing the clicked and lmAbs fields, and the maximized full layout. Most handlers
 * catch every exception and only write the stack trace to the console.
 */
using AssistantLib.Logic;
using Dialogue.CustomControl;
using Dialogue.Library;
using DialogueLibrary.Logic;
using Microsoft.Win32;
using GalveLio.Logic;
using PingLib;
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TimeLibrary1.TimeAccount;
using TelleTra;
using TelleTra.Logic;
using static Dialogue.Library.DialogueCommonStaticData;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;

namespace Dialogue.Screen
{
    /// <summary>
    /// This is the Main Home page of Dialogue
    /// </summary>
    public partial class Home : Window, ITeamUC, IPingSticker
    {
        /// <summary>
        /// This function is to check for the update and will inform if there is update avaliable
        /// </summary>
        private void CheckForUpdate()
        {
            // The update check runs only when the shared session status holds a non-empty
            // newest-version string; without one nothing happens.
            try
            {
                if (TelleTra.CytazaStaticData.obSessionStatus != null && TelleTra.CytazaStaticData.obSessionStatus.strNewestVersion != null && TelleTra.CytazaStaticData.obSessionStatus.strNewestVersion.Length > 0)
                {

                    // The server's newest version is compared with the running application's
                    // version string.
                    string strWebVersion = TelleTra.CytazaStaticData.obSessionStatus.strNewestVersion;
                    string strAppversion = DialogueCommonStaticData.appVersion;

                    Version outAppWebVersion = null;
                    Version outAppVersion = null;
                    // Both strings must parse as System.Version. If either fails, the comparison
                    // is skipped without any message rather than being treated as an update.
                    if (Version.TryParse(strWebVersion, out outAppWebVersion) && Version.TryParse(strAppversion, out outAppVersion))
                    {
                        // Version compares the parts as numbers, one by one, so 1.10.0 counts as
                        // newer than 1.9.5 although a plain string comparison would order them the
                        // other way.
                        if (outAppWebVersion > outAppVersion)
                        {
                            UpdateVersion();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only written to the console, so the user sees no error from a
                // failed check.
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Call avaliblity service
        /// </summary>
        private void CallAvaliblity()
        {
            try
            {
                // Availability is fetched only when the shared blDialogueAvailablity flag is true;
                // otherwise the status combo is left as it is.
                if (DialogueLibCommonStaticData.blDialogueAvailablity == true)
                    obStatusCmBx.GetAvaiablityAndSet();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Event called only for session expire
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObHomePageUC_evtSessionExpire(object sender, EventArgs e)
        {
            try
            {
                // Automatic re-login is tried only when this expiry is not a sign-out after a
                // password change and an encrypted password is stored. Every other case falls to
                // the else branch and signs out at once.
                if (TelleTra.CytazaStaticData.isChangePasswordSignout==false && TelleTra.CytazaStaticData.obSessionStatus != null && TelleTra.CytazaStaticData.obSessionStatus.strPassword != null && TelleTra.CytazaStaticData.obSessionStatus.strPassword.Length > 0)
                {
                    var objCryptor = new CryptorEngine();
                    // The attempt counter is set back to zero before this login call. The failure
                    // branch below compares it with loginAttempt.
                    obCommonFun.loginAttempCount = 0;
                    // The stored password is decrypted here and passed to loginInThread together
                    // with the stored member id.
                    var strPassword = objCryptor.Decrypt(TelleTra.CytazaStaticData.obSessionStatus.strPassword, true);
                    var outValue = obCommonFun.loginInThread(TelleTra.CytazaStaticData.obSessionStatus.strMemberId, strPassword);
                    // A result of 1 counts as success and 0 as a failure that signs out at once.
                    // Any other value is a failure that signs out only after the attempt count
                    // passes the limit.
                    if (outValue == 1)
                    {
                        if (objClsQueueLogic != null)
                        {
                            // The new session id is set before the queue restarts, so the
                            // restarted queue runs with the new id.
                            objClsQueueLogic.updateSessionId(TelleTra.CytazaStaticData.obSessionStatus.strSessionStatus);

                            objClsQueueLogic.StartQueue();
                        }
                        if (obAssistantLogic != null)
                        {
                            // The assistant logic follows the same order: set the session id
                            // first, then start its queue.
                            obAssistantLogic.SetSessionId(TelleTra.CytazaStaticData.obSessionStatus.strSessionStatus);

                            obAssistantLogic.StartAssistantQueue();
                        }

                        // The monitoring queue is touched only when both the monitoring logic and
                        // its queue object exist.
                        if(obSystemMonitoringLogic != null && obSystemMonitoringLogic.obClsNonSingltionQueueLogic != null)
                        {
                            obSystemMonitoringLogic.obClsNonSingltionQueueLogic.updateSessionId(TelleTra.CytazaStaticData.obSessionStatus.strSessionStatus);
                            obSystemMonitoringLogic.obClsNonSingltionQueueLogic.StartQueue();
                            
                        }

                        // The startup class receives all the refreshed session fields from the
                        // shared session status. The two trailing flags are passed as false and
                        // true.
                        obHomePageUC.obDialogueStartUpClass.UpdateSession(TelleTra.CytazaStaticData.obSessionStatus.strSessionStatus, TelleTra.CytazaStaticData.obSessionStatus.strMemberId, TelleTra.CytazaStaticData.obSessionStatus.strMemberAPIId,
                            TelleTra.CytazaStaticData.obSessionStatus.strUserName, TelleTra.CytazaStaticData.obSessionStatus.strUTCTimeOffset, TelleTra.CytazaStaticData.obSessionStatus.datSessiondate,
                            false, true);

                        // The home page control gets the current base URL together with the new
                        // session id.
                        obHomePageUC.UpdateSessionAndBaseURL(TelleTra.CytazaStaticData.strBaseAPIURL, TelleTra.CytazaStaticData.obSessionStatus.strSessionStatus);
                        // BeginInvoke queues CheckForUpdate on the window's UI thread and returns
                        // without waiting. The sign-out branches below use Invoke, which blocks
                        // until SignOut has run.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            CheckForUpdate();
                        }));

                    }
                    else if (outValue == 0)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            SignOut(false, true);
                        }));

                    }
                    else
                    {
                        // A negative loginAttempt turns this limit off, so repeated failures never
                        // sign out from here. With a limit of 3, sign-out happens once the count
                        // reaches 4, because the test is strictly greater.
                        if (obCommonFun.loginAttempt > -1 && obCommonFun.loginAttempCount > obCommonFun.loginAttempt)
                        {
                            // The counter is reset before signing out, so a later sequence of
                            // attempts starts counting from zero.
                            obCommonFun.loginAttempCount = 0;
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                SignOut(false, true);
                            }));
                        }
                    }

                }
                else
                {
                    // No password is stored, or this follows a password change: the user is signed
                    // out at once without a login attempt.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        SignOut(false, true);
                    }));
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This would called only on login time
        /// Set internet value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObHomePageUC_evtUpdateInternet(object sender, EventArgs e)
        {
            try
            {
                // The connectivity value arrives boxed in sender, and a null sender counts as 1. A
                // sender that is not a boxed int makes the cast throw, and the catch below
                // swallows it.
                int value = sender != null ? (int)sender : 1;
                obCommonFun.SetInternetValue(value);
                // Only the value 1 restores online mode. Any other value disables the status
                // combo, dims it to 0.75 opacity and swaps both logos for the disabled image.
                if (value == 1)
                {
                    // TrimEnd removes every trailing slash from the "newbase" entry, so a value
                    // ending in "//" loses both. A missing "newbase" key throws and is caught
                    // below.
                    TelleTra.CytazaStaticData.strBaseAPIURL = DialogueLibCommonStaticData.dicBaseURLs["newbase"].TrimEnd('/');
                    if (obHomePageUC != null)
                    {
                        // The session argument is passed as null here; only the base URL is
                        // supplied.
                        obHomePageUC.UpdateSessionAndBaseURL(TelleTra.CytazaStaticData.strBaseAPIURL, null);
                    }
                    if (objClsQueueLogic != null)
                        objClsQueueLogic.StartQueue();
                    if (obAssistantLogic != null)
                        obAssistantLogic.StartAssistantQueue();

                    obStatusCmBx.IsEnabled = true;
                    obStatusCmBx.Opacity = 1;

                    // The monitoring queue restarts only when both the monitoring logic and its
                    // queue object exist.
                    if (obSystemMonitoringLogic != null && obSystemMonitoringLogic.obClsNonSingltionQueueLogic != null)
                    {
                        obSystemMonitoringLogic.obClsNonSingltionQueueLogic.StartQueue();
                    }

                    obCommonFun.ChangeImage("32x32-Logo.png", AboutImg);
                    obCommonFun.ChangeImage("32x32-Logo.png", HomeImg);
                    // Availability is requested only while the status combo is empty, so a
                    // reconnect after the list has loaded does not request it again.
                    if (obStatusCmBx.GetItemCount() == 0)
                    {
                        CallAvaliblity();

                    }
                }
                else
                {
                    obStatusCmBx.IsEnabled = false;
                    obStatusCmBx.Opacity = 0.75;
                    obCommonFun.ChangeImage("disabledlogo.png", AboutImg);
                    obCommonFun.ChangeImage("disabledlogo.png", HomeImg);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Event call on selection conversation message, group chat, personal chat
        /// Show and visible the call icon, person status,sticker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObHomePageUC_evtSelectCon(object sender, EventArgs e)
        {
            try
            {
                // The sender is expected to be a DialogueVisualPanelData. Any other type becomes
                // null through "as", and the member access below then throws into the catch.
                DialogueVisualPanel.DialogueVisualPanelData obselectItem = sender as DialogueVisualPanel.DialogueVisualPanelData;
                // The ids "none" and "All" stand for no single conversation. That case goes to the
                // else branch, which hides all person controls and clears the conversation image.
                if (obselectItem.strId != "none" && obselectItem.strId!="All")
                {
                    // The call and sticker icons appear only for a personal chat while
                    // IsJiveinCommunity returns true. Each icon keeps the selected item in its
                    // Tag.
                    if (obselectItem.strType == "Personal" && obHomePageUC != null && obHomePageUC.IsJiveinCommunity() )
                    {
                        obHomePageUC.isCallDiaplay = true;
                        CallImg.Visibility = Visibility.Visible;
                        CallImg.Tag = obselectItem;

                        StickerImg.Visibility = Visibility.Visible;
                        StickerImg.Tag = obselectItem;
                        VisiblePersonStatusBd();

                    }
                    else
                    {
                        obHomePageUC.isCallDiaplay = false;
                        obHomePageUC.isSelectedStatusDisplay = false;
                        CallImg.Visibility = Visibility.Collapsed;
                        StickerImg.Visibility = Visibility.Collapsed;
                        SelectedPersonStatusBd.Visibility = Visibility.Collapsed;
                        // A personal chat that fails the condition above keeps its icons hidden,
                        // but they still receive the item in their Tag, and VisiblePersonStatusBd
                        // still runs.
                        if (obselectItem.strType == "Personal")
                        {
                            CallImg.Tag = obselectItem;
                            StickerImg.Tag = obselectItem;
                            VisiblePersonStatusBd();
                        }

                    }
                    // The conversation image is stored before the header is rebuilt, so
                    // UpdateHeadertext sees it together with the community image already selected.
                    obHomePageUC.strSelectedConverssationImage = obselectItem.strImagePath;
                    UpdateHeadertext(obselectItem.strImagePath, obHomePageUC.strSelectedCommunityImage);
                }
                else
                {
                    obHomePageUC.isCallDiaplay = false;
                        obHomePageUC.isSelectedStatusDisplay = false;
                        CallImg.Visibility = Visibility.Collapsed;
                        StickerImg.Visibility = Visibility.Collapsed;
                        SelectedPersonStatusBd.Visibility = Visibility.Collapsed;
                    // Clearing the conversation image also makes UpdateHeadertext take its branch
                    // that hides the person controls.
                    obHomePageUC.strSelectedConverssationImage = "";
                    UpdateHeadertext(obHomePageUC.strSelectedConverssationImage, obHomePageUC.strSelectedCommunityImage);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This event is called on Progress bar visibility
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObHomePageUC_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // The flag arrives boxed in sender. Invoke runs the progress bar change on the
                // window's UI thread and waits for it, so the handler also works when raised from
                // another thread.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ChangeVisiblityOfProgressBar((bool)sender, true, true);
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This event is called on selection community in community panel
        /// Click Community
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObHomePageUC_evtSelectCom(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not CommunitiesDetails becomes null, and the next line then
                // throws into the catch.
                var obselectItem = sender as DialogueLibrary.Logic.CommunitiesDetails;
                // The image path is the library image folder, then the category in lower case,
                // then ".png". For example, category "Sports" gives a file named sports.png in
                // that folder.
                string strCommunityImagePath = DialogueCommonStaticData.strDiaLibImagePath + obselectItem.strCat.ToLower() + ".png";
                obHomePageUC.strSelectedCommunityImage = strCommunityImagePath;
                // Choosing a community clears the conversation image, so the header then shows
                // only the community.
                obHomePageUC.strSelectedConverssationImage = "";
                // The id "0" hides the bottom community grid; any other id shows that community's
                // image and name in it.
                if (obselectItem.strId != "0")
                {
                    CommunityImg.Source = obCommonFun.ChangeImage1(strCommunityImagePath);
                    CommunityNameTb.Text = obselectItem.strName;
                    BottomMainCommunityGrid.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    BottomMainCommunityGrid.Visibility = System.Windows.Visibility.Collapsed;

                }
                // Changing community always hides the call, sticker and status controls and clears
                // both display flags, whatever conversation was selected before.
                obHomePageUC.isCallDiaplay = false;
                obHomePageUC.isSelectedStatusDisplay = false;
                CallImg.Visibility = Visibility.Collapsed;
                StickerImg.Visibility = Visibility.Collapsed;
                SelectedPersonStatusBd.Visibility = Visibility.Collapsed;
                UpdateHeadertext(obHomePageUC.strSelectedConverssationImage, strCommunityImagePath);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This code call for update head 
        /// </summary>
        /// <param name="strImagePath"></param>
        /// <param name="strCommunityImage"></param>
        private void UpdateHeadertext(string strImagePath, string strCommunityImage)
        {
            try
            {
                // The "All" default is replaced at once by strSelctedComName. If that name is
                // null, the check below leaves TitleTb with its previous text.
                string strtitle = "All";
                string strSubTitle = "";
                strtitle = obHomePageUC.strSelctedComName;
                // A subtitle is added only for a real conversation. With community "Design" and
                // conversation "Weekly", the title becomes "Design: " and the subtitle "Weekly".
                // For null, empty or "All", the title is just the community name and the subtitle
                // is empty.
                if (obHomePageUC.strSelectedConversation != null && obHomePageUC.strSelectedConversation.Length > 0 && obHomePageUC.strSelectedConversation != "All")
                {
                    strtitle += ": ";
                    strSubTitle = obHomePageUC.strSelectedConversation;
                }
                // ResetAllSelection runs before the header texts and images are set.
                obHomePageUC.ResetAllSelection();
                if (strtitle != null)
                {
                    TitleTb.Text = strtitle;
                    SelectedFilterImage.ToolTip = strtitle;
                }
                if (strSubTitle != null)
                {
                    SubTitleTb.Text = strSubTitle;
                    SelectedConversationImage.ToolTip = strSubTitle;
                }
                if (!string.IsNullOrEmpty(strCommunityImage))
                {
                    if (strCommunityImage.Contains("pack://application"))
                    {
                        SelectedFilterImage.Source = obCommonFun.ChangeImage1(strCommunityImage);
                        SelectedFilterImage.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        SelectedFilterImage.Source = obCommonFun.ChangeImage(strCommunityImage);
                        SelectedFilterImage.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    SelectedFilterImage.Visibility = Visibility.Collapsed;
                }
                // The conversation image is handled the same way. An empty path is treated as no
                // conversation, so the person controls are hidden and both flags are cleared.
                if (!string.IsNullOrEmpty(strImagePath))
                {
                    if (strImagePath.Contains("pack://application"))
                    {
                        SelectedConversationImage.Source = obCommonFun.ChangeImage1(strImagePath);
                        SelectedConversationImage.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        SelectedConversationImage.Source = obCommonFun.ChangeImage(strImagePath);
                        SelectedConversationImage.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    obHomePageUC.isCallDiaplay = false;
                    obHomePageUC.isSelectedStatusDisplay = false;
                    SelectedConversationImage.Visibility = System.Windows.Visibility.Collapsed;
                    CallImg.Visibility = System.Windows.Visibility.Collapsed;
                    StickerImg.Visibility = System.Windows.Visibility.Collapsed;
                    SelectedPersonStatusBd.Visibility = System.Windows.Visibility.Collapsed;

                }
                // In minimize mode the subtitle is always hidden. Otherwise it shows only when the
                // window is wider than 1130, the same threshold used in MainWindow_SizeChanged and
                // ShowMinimizView.
                if (DialogueLibCommonStaticData.isMinimizeMode)
                {
                    SubTitleTb.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TitleTb.Visibility = System.Windows.Visibility.Visible;
                    if (this.ActualWidth <= 1130)
                    {
                        SubTitleTb.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        SubTitleTb.Visibility = Visibility.Visible;

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This event triggers on Main Window's changes size
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // On the Message page the first column's width less 100 is split 70/30 between
                // title and subtitle. A 600-wide column gives 500, so the title is capped at 350
                // and the subtitle at 150.
                if (TitleTb != null && HomeGrid != null && HomeGrid.ColumnDefinitions.Count > 0 && Dialogue.Library.DialogueCommonStaticData.strCurrentPage == "Message")
                {
                    
                        double actWidth = HomeGrid.ColumnDefinitions[0].ActualWidth - 100;
                        TitleTb.MaxWidth = actWidth * 0.7;
                        SubTitleTb.MaxWidth = actWidth * 0.3;
                   
                }
                // The menu is hidden on resize only in the full layout; compact mode leaves it
                // alone.
                if (!DialogueLibCommonStaticData.isMinimizeMode)
                    changeMenuVisiblity(false);
                // The ping control is told about every size change, whatever page is shown.
                obHomePingUC.OnMainWindowsSizeChanged();
                if (Dialogue.Library.DialogueCommonStaticData.strCurrentPage == "Message")
                {
                    // The subtitle's visibility follows the same 1130 width threshold as
                    // UpdateHeadertext, but only on the Message page.
                    if (this.ActualWidth <= 1130)
                    {
                        SubTitleTb.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        SubTitleTb.Visibility = Visibility.Visible;

                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Downloads the splash and login images for the primary screen's shape into the
        /// application data folder. Each image is fetched in two variants: one with the parameter
        /// pair "o","l" and one with "o","p".
        /// </summary>
        void onDownload()
        {
            try
            {
                string strUrl = "";
                String strScreenRes = "";

                Point p = new Point();
                p.X = SystemParameters.PrimaryScreenWidth;
                p.Y = SystemParameters.PrimaryScreenHeight;
                string x = obCommonFun.AspectRatio(p.X, p.Y);
                // Only an exact "16:9" from AspectRatio selects "169"; any other ratio falls back
                // to "43".
                if (x == "16:9") strScreenRes = "169"; else strScreenRes = "43";
                // The connectivity value is read once for the splash pair and read again before
                // the login pair.
                int intInternet = obCommonFun.GetInternetValue();
                Library.WebServiceAPI objWeb = new Library.WebServiceAPI();

                // The files are saved as splashl_1.png, splashp_1.png, loginl_1.png and
                // loginp_1.png in strAppDataPath.
                strUrl = objWeb.GetURL(TelleTra.CytazaStaticData.strBaseAPIURL, "splashimage", "", new string[] { "d", strScreenRes, "o", "l" });
                 objWeb.DownloadFile(strUrl,  TelleTra.CytazaStaticData.strAppDataPath + "splashl_1.png", intInternet, "", "");
                strUrl = objWeb.GetURL(TelleTra.CytazaStaticData.strBaseAPIURL,"splashimage", "", new string[] { "d", strScreenRes, "o", "p" });
                 objWeb.DownloadFile(strUrl,  TelleTra.CytazaStaticData.strAppDataPath + "splashp_1.png", intInternet, "", "");

                intInternet = obCommonFun.GetInternetValue();
                strUrl = objWeb.GetURL(TelleTra.CytazaStaticData.strBaseAPIURL, "loginimage", "", new string[] { "d", strScreenRes, "o", "l" });
                 objWeb.DownloadFile(strUrl, TelleTra.CytazaStaticData.strAppDataPath + "loginl_1.png", intInternet, "", "");
                strUrl = objWeb.GetURL(TelleTra.CytazaStaticData.strBaseAPIURL, "loginimage", "", new string[] { "d", strScreenRes, "o", "p" });
                 objWeb.DownloadFile(strUrl, TelleTra.CytazaStaticData.strAppDataPath + "loginp_1.png", intInternet, "", "");

            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // A ThreadAbortException is ignored. Other errors are shown in a message box only
                // when blDisplayException is set, and otherwise dropped.
                if (Dialogue.Library.DialogueCommonStaticData.blDisplayException) System.Windows.MessageBox.Show(ex.Message, "onDownload");
            }
        }

        /// <summary>
        /// Handles workstation lock and unlock
        /// </summary>
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {              
                // Only lock and unlock are handled; every other switch reason does nothing. This
                // handler has no try/catch, so exceptions from these calls leave it.
                switch (e.Reason)
                {
                    case SessionSwitchReason.SessionLock:
              
                       // On lock, the flag is set, the user settings are saved and monitoring
                       // pauses. On unlock, the flag is cleared, monitoring restarts and the pin
                       // dialog is shown.
                       isLockSystem = true;
                       if (obHomePageUC != null)
                            obHomePageUC.SaveUserSettings();
                         if (obSystemMonitoringLogic != null )
                            {
                                obSystemMonitoringLogic.PauseMonitoring();
                            }
                        break;
                    case SessionSwitchReason.SessionUnlock:
                        isLockSystem = false;
                         if (obSystemMonitoringLogic != null )
                        {
                            obSystemMonitoringLogic.RestartMonitoring();
                        }
                        ShowPinDialogue();
                        break;
                    
                }            
        }

        /// <summary>
        /// Window state change event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            try
            {
                // The sender is cast to Window, so a sender of another type throws and is handled
                // by the catch below.
                Window objWin = (Window)sender;
                // Maximizing shows the pin dialog and moves the window to the top-left corner.
                if (objWin.WindowState == WindowState.Maximized)
                {
                    ShowPinDialogue();
                    Left = 0;
                    Top = 0;
                }
                else if (objWin.WindowState == WindowState.Minimized)
                {

                    // A minimize is intercepted only when the setting allows it, compact mode is
                    // not already active and the Message page is shown. The window is then set
                    // back to Normal and switched to compact view; in every other case it
                    // minimizes as usual.
                    if (CytazaStaticData.obSettingDetails.isMinimizeModeEnable)
                    {
                        if (DialogueLibCommonStaticData.isMinimizeMode == false && Dialogue.Library.DialogueCommonStaticData.strCurrentPage == "Message")
                        {
                            objWin.WindowState = WindowState.Normal;
                            ShowMinimizView(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors appear in a message box only when blDisplayException is set.
                if (Dialogue.Library.DialogueCommonStaticData.blDisplayException) System.Windows.MessageBox.Show(ex.Message, "Window_StateChanged");
            }
        }

        /// <summary>
        /// This function call for Show minimize and Maximize window
        /// </summary>
        /// <param name="isShowMinimizView"></param>
        private void ShowMinimizView(bool isShowMinimizView)
        {
            try
            {
                // Both directions do nothing unless obHomePageUC exists.
                if (isShowMinimizView)
                {
                    if (obHomePageUC != null)
                    {
                        // Compact view gives the first frame column zero width, hides the menu and
                        // the right-hand top stack, and shows the maximize icon.
                        FrameGrid.ColumnDefinitions[0].Width = new GridLength(0);
                        MenuImg.Visibility = Visibility.Collapsed;
                        RightTopStack.Visibility = Visibility.Collapsed;
                        MaxmizeImg.Visibility = Visibility.Visible;
                        SelectedFilterImage.Margin = new Thickness(10, 0, 10, 0);
                        clicked = false;
                        // The flag is set before DisplayMessgaeTab and DisplayTeamTab run, so
                        // anything that reads isMinimizeMode during those calls sees compact mode.
                        DialogueLibCommonStaticData.isMinimizeMode = true;
                        obHomePageUC.DisplayMessgaeTab(true, true, true);
                        Grid objGrid = null;
                        if (obHomePageUC != null && obHomePageUC.obDialogueStartUpClass != null && obHomePageUC.obDialogueStartUpClass.obMessageMaster != null && obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMsgLeftPanel != null)
                        {
                            // DisplayTeamTab(true) returns the grid that is passed to DisplayTeam.
                            // The grid stays null when any object in the chain is missing.
                            objGrid = obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMsgLeftPanel.DisplayTeamTab(true);
                        }
                        HideFloatingMeeting();
                        DisplayTeam(objGrid);
                        // Equal MinWidth and MaxWidth fix the width at 430. SizeToContent.Width
                        // then works inside that bound, the height starts at 600, and the height
                        // can shrink no lower than 430.
                        this.MinWidth = 430;
                        this.MaxWidth = 430;
                        this.MinHeight = 430;
                        WindowState = WindowState.Normal;                      
                        WindowStyle = WindowStyle.None;
                        SizeToContent = SizeToContent.Width;
                        this.Height = 600;
                        // Whether the compact window stays on top comes from the
                        // isTopMinimizeModeEnable setting.
                        Topmost = CytazaStaticData.obSettingDetails.isTopMinimizeModeEnable;
                        ResizeMode = ResizeMode.CanResize;
                        // The four drag handlers are removed before they are added. Removing a
                        // handler that is not attached has no effect, so repeated calls never
                        // attach them twice, which would move the window twice per mouse move.
                        HomeGrid.MouseDown -= HomeGrid_MouseDown;
                        HomeGrid.MouseUp -= HomeGrid_MouseUp;
                        HomeGrid.MouseMove -= HomeGrid_MouseMove;
                        HomeGrid.MouseLeave -= HomeGrid_MouseLeave;
                        HomeGrid.MouseDown += HomeGrid_MouseDown;
                        HomeGrid.MouseUp += HomeGrid_MouseUp;
                        HomeGrid.MouseLeave += HomeGrid_MouseLeave;
                        HomeGrid.MouseMove += HomeGrid_MouseMove;
                        StickersListImg.Visibility = Visibility.Collapsed;
                        SubTitleTb.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (obHomePageUC != null)
                    {
                        // Restoring ends any drag and detaches the drag handlers, so the full
                        // layout cannot be dragged by HomeGrid.
                        clicked = false;
                        HomeGrid.MouseDown -= HomeGrid_MouseDown;
                        HomeGrid.MouseUp -= HomeGrid_MouseUp;
                        HomeGrid.MouseMove -= HomeGrid_MouseMove;
                        HomeGrid.MouseLeave -= HomeGrid_MouseLeave;
                        // The full layout restores the 75-wide first column, a minimum of 1100 by
                        // 650, unlimited width, no topmost, manual sizing and a bordered,
                        // maximized window.
                        FrameGrid.ColumnDefinitions[0].Width = new GridLength(75);
                        this.MinWidth = 1100;
                        this.MinHeight = 650;
                        this.MaxWidth = double.PositiveInfinity;
                        Topmost = false;
                        ResizeMode = ResizeMode.CanResize;
                        SizeToContent = SizeToContent.Manual;
                        MenuImg.Visibility = Visibility.Visible;
                        SelectedFilterImage.Margin = new Thickness(0, 0, 10, 0);
                        RightTopStack.Visibility = Visibility.Visible;
                        MaxmizeImg.Visibility = Visibility.Collapsed;
                        obHomePageUC.DisplayMessgaeTab(false, true, true);
                        WindowStyle = WindowStyle.ThreeDBorderWindow;
                        WindowState = WindowState.Maximized;
                        // In this direction the flag is cleared only after
                        // DisplayMessgaeTab(false, ...) and the style changes have run.
                        DialogueLibCommonStaticData.isMinimizeMode = false;
                        if (obHomePageUC != null && obHomePageUC.obDialogueStartUpClass != null && obHomePageUC.obDialogueStartUpClass.obMessageMaster != null && obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMsgLeftPanel != null)
                            obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMsgLeftPanel.DisplayTeamTab(false);
                        StickersListImg.Visibility = Visibility.Visible;
                        TitleTb.Visibility = Visibility.Visible;
                        
                        // The subtitle follows the same 1130 width threshold used elsewhere.
                        if (this.ActualWidth <= 1130)
                        {
                            SubTitleTb.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            SubTitleTb.Visibility = Visibility.Visible;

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
        /// Leaving the grid ends the drag, so the window stops following the pointer even if the
        /// button is released outside.
        /// </summary>
        private void HomeGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                clicked = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void HomeGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {

                // The pointer's position in the window plus Left and Top gives a screen-based
                // point, and the window moves by the change from the previous point. With Left 100
                // and the pointer at X 20, n.X is 120; if lmAbs.X was 115, Left becomes 105 and
                // lmAbs.X becomes 120.
                if (clicked)
                {
                    var p = e.GetPosition(this);
                    Point n = new Point();
                    // Convert.ToInt16 rounds Left and Top to whole numbers. It throws
                    // OverflowException beyond 32767, and the catch below takes it.
                    n.X = Convert.ToInt16(Left) + p.X;
                    n.Y = Convert.ToInt16(Top) + p.Y;
                    Left += n.X - lmAbs.X;
                    Top += n.Y - lmAbs.Y;
                    lmAbs = n;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void HomeGrid_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                clicked = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void HomeGrid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Pressing the button starts the drag and records the starting point in the same
                // window-plus-offset form that MouseMove compares against.
                clicked = true;
                lmAbs = e.GetPosition(this);
                lmAbs.Y = Convert.ToInt16(Top) + lmAbs.Y;
                lmAbs.X = Convert.ToInt16(Left) + lmAbs.X;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Event wrapper that runs UpdateStatus and only logs any failure.
        /// </summary>
        private void UpdateStatusEvent(object sender, EventArgs e)
        {
            try
            {
                UpdateStatus();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Loads Community Tabs view in content frame
        /// </summary>
        /// <param name="blNewObject"></param>
        /// <param name="blEditCommunity"></param>
        /// <param name="obCommunity"></param>
        private void OnDisplayCommunityTabs(bool blNewObject = true, Dialogue.CustomControl.Communities.CommunityData obCommunity = null, bool blEditCommunity = false)
        {
            try
            {
                
                    // A new CommunitiesTabs is built when one is requested or none exists yet, and
                    // its handlers are attached only then. Otherwise the existing instance is
                    // shown again with the handlers it already has.
                    if (blNewObject || objCommunityTabs == null)
                    {
                        objCommunityTabs = new Dialogue.CustomControl.Communities.CommunitiesTabs(objClsQueueLogic, obAssistantLogic, obCommunityListUC.obCommunitiesLogic, obCommunity, blEditCommunity);
                        objCommunityTabs.evtEdit += ObjCommunityTabs_evtEdit;
                        objCommunityTabs.evtBack += obCommunityViewUC_evtBack;
                        objCommunityTabs.evtShowProgress += obCommunityViewUC_evtShowProgress;
                        objCommunityTabs.evtGroupView += ObjCommunityTabs_evtGroupView;
                        objCommunityTabs.evtMemberView += ObjCommunityTabs_evtMemberView;
                        objCommunityTabs.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                        objCommunityTabs.evtTimeAccountView += ObjCommunityTabs_evtTimeAccountView;
                        objCommunityTabs.evtSendNotification += MemberEvents_evtSendNotification;

                    }
                    // The page name is the passed community's name when given, and otherwise the
                    // name of the community held by the current tabs.
                    string strPageName = "Community";
                    if (obCommunity != null)
                    {
                        strPageName = obCommunity.name;
                    }
                    else
                    {
                        if (objCommunityTabs != null)
                        {
                            strPageName = objCommunityTabs.obCommunity.name;
                        }
                    }
                    // The tabs control is placed in the content frame under the key
                    // "CommunityTabs".
                    SetContentToFrame(objCommunityTabs, "CommunityTabs", "", strPageName, true, true,false);
                    // When an existing instance is reused, the member and group header counts are
                    // refreshed from the current list sizes. Each count is updated only when its
                    // list is loaded.
                    if (!blNewObject)
                    {
                        if (objCommunityTabs != null)
                        {
                            if (objCommunityTabs.obMemberListUC != null && objCommunityTabs.obMemberListUC.obMembersLogic != null && objCommunityTabs.obMemberListUC.obMembersLogic.lstMembers != null)
                            {
                                objCommunityTabs.obMemberListUC.obMembersLogic.UpdateMemberCount(objCommunityTabs.MembersHeaderTxt, objCommunityTabs.obMemberListUC.obMembersLogic.lstMembers.Count);
                            }
                            if (objCommunityTabs.obGroupListUC != null && objCommunityTabs.obGroupListUC.obGroupsLogic != null && objCommunityTabs.obGroupListUC.obGroupsLogic.lstGroups != null)
                            {
                                objCommunityTabs.obGroupListUC.obGroupsLogic.UpdateGroupCount(objCommunityTabs.GroupsHeaderTxt, objCommunityTabs.obGroupListUC.obGroupsLogic.lstGroups.Count);
                            }
                        }
                    }
                
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Opens time-account tabs for a TimeAccountData sender; senders of any other type are
        /// ignored. Any non-null EventArgs selects edit mode, and null selects view mode; the tabs
        /// are opened on the UI thread through Invoke.
        /// </summary>
        private void ObjCommunityTabs_evtTimeAccountView(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is TimeAccountData)
                {

                    bool blEditTimeAccount = e == null ? false : true;
                    TimeAccountData obTimeAccount = (TimeAccountData)sender;
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        OnDisplayTimeAccountTabs(true, obTimeAccount, blEditTimeAccount);
                    }));

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Event to take Community name for Commuity Tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjCommunityTabs_evtEdit(object sender, EventArgs e)
        {
            // Puts the edited community's name in the subtitle. A sender that is not CommunityData
            // becomes null here and the access throws into the catch.
            try
            {
                Dialogue.CustomControl.Communities.CommunityData obCommunity = sender as Dialogue.CustomControl.Communities.CommunityData;
                SubTitleTb.Text = obCommunity.name;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Opens member tabs for a MemberData sender, using the same rule: any non-null EventArgs
        /// means edit mode. The two remaining flags are passed as false and true.
        /// </summary>
        private void ObjCommunityTabs_evtMemberView(object sender, EventArgs e)
        {
            try
            {

                if (sender != null && sender is Dialogue.CustomControl.Members.MemberData)
                {
                    bool blEditMember = e == null ? false : true;
                    Dialogue.CustomControl.Members.MemberData obMember = (Dialogue.CustomControl.Members.MemberData)sender;
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        OnDisplayMemberTabs(obMember, blEditMember, false, true);
                    }));


                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Event to call Group's view for Commuity Tabs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjCommunityTabs_evtGroupView(object sender, EventArgs e)
        {
            // Opens new group tabs for a GroupData sender on the UI thread. Any non-null EventArgs
            // selects edit mode.
            try
            {

                if (sender != null && sender is Dialogue.CustomControl.Groups.GroupData)
                {
                    bool blEditGroup = e == null ? false : true;
                    Dialogue.CustomControl.Groups.GroupData obGroup = (Dialogue.CustomControl.Groups.GroupData)sender;
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        OnDisplayGroupTabs(true, obGroup, blEditGroup);
                    }));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }



    }
}
