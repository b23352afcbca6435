using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using AssistantLib.Logic;
using Dialogue.CustomControl;
using Dialogue.CustomControl.Assets;
using Dialogue.CustomControl.Communities;
using Dialogue.CustomControl.Invitations1;
using Dialogue.CustomControl.SystemMonitor.Library.Logic;
using Dialogue.CustomControl.Team;
using Dialogue.Library;
using DialogueLibrary.Logic;
using DialogueUILib;
using DialogueVisualPanel;
using GalveLio.Data;
using JiveLib;
using NotificationClientLib;
using PingLib;
using TelleTra;
using TimeLibrary1.TimeAccount;
using VisualPanel;

namespace Dialogue.Screen
{
    /// <summary>
    /// The main window: its layout root, its handlers, the PIN lock, sign-out, the team/meeting glue and the
    /// ping sticker and team interfaces
    /// </summary>
    public partial class Home : Window, ITeamUC, IPingSticker
    {
        #region VARIABLES

        private HomePageUC obHomePageUC;
        private TeamUC obTeamUC;
        private SolreVex.ObneRix.ObneRixUC obObneRixUC;
        private AssistantLogic obAssistantLogic;
        private SystemMonitoringLogic obSystemMonitoringLogic;
        private CommunitiesTabs objCommunityTabs;
        private CommunitiesListUC obCommunityListUC;
        private RequestingCall obRequestingCall;
        private AccountDetailsUC obAccountDetailsUC;
        private KeyHandle obKeyHandle = new KeyHandle();
        private IntPtr _hookID = IntPtr.Zero;
        private bool isLockSystem = false, blResetMessages = false, clicked = false;
        private Point lmAbs = new Point();
        private Dictionary<object, string> dicPages = new Dictionary<object, string>();

        #endregion

        #region LAYOUT ARRAYS

        private double[] dbArrFirstGridRow = { 44, 2, 1, 24 };
        private double[] dbArrFirstGridRowUnit = { 0, 0, 2, 0 };
        private double[] dbArrFrameGridCol = { 75, 60, 1 };
        private double[] dbArrFrameGridColUnit = { 0, 0, 2 };
        private double[] dbArrMainGridRow = { 1 };
        private double[] dbArrMainGridRowUnit = { 2 };
        private double[] dbArrMainGridCol = { 1 };
        private double[] dbArrMainGridColUnit = { 2 };
        private double[] dbArrLeftMenuGridRow = { 1, 10, 50, 10, 50 };
        private double[] dbArrLeftMenuGridRowUnit = { 2, 0, 0, 0, 0 };
        private double[] dbArrBottomAboutGridCol = { 10, 36, 10, 1 };
        private double[] dbArrBottomAboutGridColUnit = { 0, 0, 0, 2 };
        private double[] dbArrAccGridCol = { 10, 36, 10, 1, 5, 12, 10 };
        private double[] dbArrAccGridColUnit = { 0, 0, 0, 1, 0, 0, 0 };
        private double[] dbArrLeftPanelGridRow = { 1, 1, 10, 50, 10 };
        private double[] dbArrLeftPanelGridRowUnit = { 1, 2, 0, 0, 0 };

        #endregion

        public Home()
        {
            _proc = HookCallback;
            InitializeComponent();
        }

        /// <summary>The layout root (built in code as the rest of the window is)</summary>
        private void InitializeComponent()
        {
            BaseGrid = new Grid();
            BgWindowImg = new Image() { Stretch = Stretch.UniformToFill };
            obHomePingUC = new HomePingUC();
            BaseGrid.Children.Add(BgWindowImg);
            BaseGrid.Children.Add(obHomePingUC);
            Panel.SetZIndex(obHomePingUC, 1);
            Content = BaseGrid;
            Title = CytazaStaticData.strDisplayAppName;
            WindowState = WindowState.Maximized;
            MinWidth = 1100;
            MinHeight = 650;
            Loaded += Window_Loaded;
            StateChanged += Window_StateChanged;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            _hookID = obKeyHandle.SetHook(_proc);
        }

        /// <summary>Keys go to the remote screen while this window controls a shared screen</summary>
        public IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && IsActive && obTeamUC != null && obTeamUC.obJiveUC != null && obTeamUC.obJiveUC.obFullScreenShareMeetingUC != null
                && obTeamUC.obJiveUC.obFullScreenShareMeetingUC.obJiveLogic != null && obTeamUC.obJiveUC.obFullScreenShareMeetingUC.obJiveLogic.GetScreenShareReceiving()
                && obTeamUC.obJiveUC.obFullScreenShareMeetingUC.obJiveLogic.isControlSending)
            {
                Key key = KeyInterop.KeyFromVirtualKey(Marshal.ReadInt32(lParam));
                if (wParam == (IntPtr)WM_KEYUP || wParam == (IntPtr)WM_SYSKEYUP)
                    obTeamUC.obJiveUC.obFullScreenShareMeetingUC.ScreenImg_KeyUp(key);
                else
                    obTeamUC.obJiveUC.obFullScreenShareMeetingUC.ScreenImg_KeyDown(key);
            }
            return KeyHandle.CallNextHookEx(_hookID, nCode, wParam, lParam);
        }

        #region Pages

        /// <summary>
        /// Shows a page in the content frame with its header
        /// </summary>
        private void SetContentToFrame(object obContent, string strPage, string strTitle, string strSubTitle, bool blBack, bool blHideConversation, bool blMessageHeader)
        {
            try
            {
                changeMenuVisiblity(false);
                HideFloatingMeeting();
                DialogueCommonStaticData.strCurrentPage = strPage;
                dicPages[obContent] = strPage;
                if (!string.IsNullOrEmpty(strTitle))
                    TitleTb.Text = strTitle;
                SubTitleTb.Text = strSubTitle;
                BackImg.Visibility = blBack ? Visibility.Visible : Visibility.Collapsed;
                if (blHideConversation)
                {
                    SelectedConversationImage.Visibility = CallImg.Visibility = StickerImg.Visibility = SelectedPersonStatusBd.Visibility = Visibility.Collapsed;
                    NotificationBd.Visibility = Visibility.Collapsed;
                }
                SelectedFilterImage.Visibility = blMessageHeader ? Visibility.Visible : Visibility.Collapsed;
                CommonAddPopUpGrid.Visibility = Visibility.Collapsed;
                frmContent.Navigate(obContent);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DisplayHomePage()
        {
            try
            {
                SetContentToFrame(obHomePageUC, "Message", obHomePageUC.strSelctedComName, obHomePageUC.strSelectedConversation, false, false, true);
                UpdateHeadertext(obHomePageUC.strSelectedConverssationImage, obHomePageUC.strSelectedCommunityImage);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The team page: in the content frame, or (minimize mode) in the grid the message panel gives
        /// </summary>
        private void DisplayTeam(Grid objGrid)
        {
            try
            {
                Panel obOldParent = obTeamUC.Parent as Panel;
                if (obOldParent != null)
                    obOldParent.Children.Remove(obTeamUC);
                else if (frmContent.Content == obTeamUC)
                    frmContent.Content = null;
                MeetingBtnMainGrid.Visibility = Visibility.Collapsed;
                obTeamUC.intNotificationCount = 0;
                TeamImg.ToolTip = "Team";
                if (objGrid != null)
                {
                    objGrid.Children.Add(obTeamUC);
                    DialogueCommonStaticData.strCurrentPage = "Message";
                }
                else
                    SetContentToFrame(obTeamUC, "Team", "Team", "", true, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The ObneRix cloud file manager (made once: its files logic is one for the program)
        /// </summary>
        private void DisplayCloudFiles()
        {
            try
            {
                if (obObneRixUC == null)
                {
                    obObneRixUC = new SolreVex.ObneRix.ObneRixUC(DialogueCommonStaticData.strPathQueueUploadTempFolder, DialogueCommonStaticData.strPathMemberIdFolder + "CloudFilesView\\"); // its views' scratch folder, emptied at each view
                    obObneRixUC.obFileSelector.evtProgress += ObHomePageUC_evtShowProgress;
                }
                SetContentToFrame(obObneRixUC, "CloudFiles", "Cloud Files", "", true, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void HideFloatingMeeting()
        {
            FloatingMainGrid.Children.Clear();
            FloatingMainGrid.Visibility = Visibility.Collapsed;
        }

        private void OnDisplayMemberTabs(Dialogue.CustomControl.Members.MemberData obMember, bool blEditMember, bool blNewObject, bool blBack)
        {
            try
            {
                Dialogue.CustomControl.Members.MembersTabs obMembersTabs = new Dialogue.CustomControl.Members.MembersTabs(objClsQueueLogic, obMember, blEditMember);
                obMembersTabs.evtBack += (s, e) => OnDisplayCommunityTabs(false);
                obMembersTabs.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                obMembersTabs.evtShowProgress += obCommunityViewUC_evtShowProgress;
                SetContentToFrame(obMembersTabs, "MemberTabs", "", obMember.name, blBack, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>A group of the community: its details, or (blEditGroup) its form, whose submit queues editgroup</summary>
        private void OnDisplayGroupTabs(bool blNewObject, Dialogue.CustomControl.Groups.GroupData obGroup, bool blEditGroup)
        {
            try
            {
                if (blEditGroup)
                {
                    Dialogue.CustomControl.Groups.GroupsLogic obGroupsLogic = objCommunityTabs.obGroupListUC.obGroupsLogic;
                    Dialogue.CustomControl.Groups.EditGroup obEditGroup = new Dialogue.CustomControl.Groups.EditGroup() { objGroupsLogic = obGroupsLogic };
                    obEditGroup.CategoryCmBx.SetDataToCombobox(obGroupsLogic.lstTypesVD);
                    obEditGroup.ShowGroup(obGroup);
                    obEditGroup.evtBack += (s, e) => OnDisplayCommunityTabs(false);
                    obEditGroup.evtSubmit += (s, e) =>
                    {
                        Dialogue.CustomControl.Groups.GroupData obEdited = (Dialogue.CustomControl.Groups.GroupData)s;
                        obGroup.name = obEdited.name;
                        obGroup.description = obEdited.description;
                        obGroup.type = obEdited.type;
                        obGroup.verify = obEdited.verify;
                        obGroup.queuestatus = obEdited.queuestatus;
                        obGroupsLogic.AddGroupinList(obGroup, true, false);
                        OnDisplayCommunityTabs(false);
                    };
                    SetContentToFrame(obEditGroup, "GroupTabs", "", obGroup.name, true, true, false);
                }
                else
                {
                    StackPanel obGroupStack = new StackPanel() { Margin = new Thickness(20) };
                    DialogueVisualPanelData obType = objCommunityTabs.obGroupListUC.obGroupsLogic.lstTypesVD.Find(t => t.strId == obGroup.type);
                    foreach (string strLine in new[] { obGroup.name, obGroup.description, obType == null ? "" : obType.strName, obGroup.datastatus })
                        obGroupStack.Children.Add(new TextBlock() { Text = strLine, FontFamily = StyleLibrary.Instance().ffApp, FontSize = StyleLibrary.Instance().dbContentFontSize, Margin = new Thickness(0, 0, 0, 10) });
                    SetContentToFrame(obGroupStack, "GroupTabs", "", obGroup.name, true, true, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void OnDisplayTimeAccountTabs(bool blNewObject, TimeAccountData obTimeAccount, bool blEditTimeAccount)
        {
            try
            {
                objTimeAccountTabs = new TimeAccountsTabs(objClsQueueLogic, objCommunityTabs.obCommunity.id);
                objTimeAccountTabs.evtBack += (s, e) => OnDisplayCommunityTabs(false);
                objTimeAccountTabs.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                objTimeAccountTabs.DisplayTimeAccount(obTimeAccount, blEditTimeAccount);
                SetContentToFrame(objTimeAccountTabs, "TimeAccountTabs", "", obTimeAccount.name, true, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void FrmContent_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            string strPage;
            if (e.Content != null && dicPages.TryGetValue(e.Content, out strPage))
            {
                DialogueCommonStaticData.strCurrentPage = strPage;
                BackImg.Visibility = e.Content == obHomePageUC ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void BackImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (frmContent.CanGoBack)
                frmContent.GoBack();
            else
                DisplayHomePage();
        }

        private void HomeImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            obHomePageUC.DisplayAllTabList("messages");
            DisplayHomePage();
        }

        private void TeamImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DisplayTeam(null);
        }

        private void MeetingBtnGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DisplayTeam(null);
        }

        private void ArchiveImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ArchivePageUC obArchivePageUC = new ArchivePageUC(obHomePageUC.obDialogueStartUpClass);
                obArchivePageUC.evtShowProgress += ObHomePageUC_evtShowProgress;
                obArchivePageUC.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                obArchivePageUC.evtSendPushNotification += obHomePageUC_evtSendPushNotification;
                SetContentToFrame(obArchivePageUC, "Archive", "Saved Data", "", true, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void OnlineArchiveImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                OnlineArchivePageUC obOnlineArchivePageUC = new OnlineArchivePageUC();
                obOnlineArchivePageUC.evtShowProgress += ObHomePageUC_evtShowProgress;
                obOnlineArchivePageUC.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                obOnlineArchivePageUC.InitializeOnlineArchive(obHomePageUC.obDialogueStartUpClass);
                SetContentToFrame(obOnlineArchivePageUC, "OnlineArchive", "Archive", "", true, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CommunitiesImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                obCommunityListUC = new CommunitiesListUC(objClsQueueLogic, obAssistantLogic, obHomePageUC.obDialogueStartUpClass.GetListofAvailablity(), TitleTb);
                obCommunityListUC.evtView += (s, e1) => Dispatcher.Invoke(() => OnDisplayCommunityTabs(true, s as CommunityData, e1 != null));
                obCommunityListUC.evtProgress += obCommunityViewUC_evtShowProgress;
                obCommunityListUC.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                obCommunityListUC.evtSendNotification += MemberEvents_evtSendNotification;
                SetContentToFrame(obCommunityListUC, "Communities", "Communities", "", true, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void InvitationsImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                InvitationsListUC obInvitationsListUC = new InvitationsListUC(obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.lstInvitations);
                obInvitationsListUC.evtProgress += obInvitationViewUC_evtShowProgress;
                obInvitationsListUC.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                obInvitationsListUC.evtSendNotification += MemberEvents_evtSendNotification;
                obInvitationsListUC.evtDelete += (s, e1) => obHomePageUC.obDialogueStartUpClass.ChangeInvitationCountBy1(-1);
                obInvitationsListUC.evtBack += (s, e1) => DisplayHomePage();
                SetContentToFrame(obInvitationsListUC, "Invitations", "Invitations", "", true, true, false);
                obInvitationsListUC.DisplayInvitationOfServer(0, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void obCommunityViewUC_evtBack(object sender, EventArgs e)
        {
            CommunitiesImg_MouseLeftButtonDown(null, null);
        }

        private void obCommunityViewUC_evtShowProgress(object sender, EventArgs e)
        {
            ObHomePageUC_evtShowProgress(sender, e);
        }

        private void obInvitationViewUC_evtShowProgress(object sender, EventArgs e)
        {
            ObHomePageUC_evtShowProgress(sender, e);
        }

        /// <summary>The lists' messages (sender: the text) in the status bar</summary>
        private void ObCommunityListUC_evtUpdateStatus(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => obStatusBar.ShowStatus(Convert.ToString(sender))));
        }

        #endregion

        #region Header and menu

        /// <summary>The menu: messages, cases, times and the left bar's pages</summary>
        private void MenuImg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (obMenuVisualPanelList.IsViaualPanelProviderNul())
                {
                    System.Collections.ObjectModel.ObservableCollection<VisualPanelData> obcMenu = new System.Collections.ObjectModel.ObservableCollection<VisualPanelData>();
                    foreach (string[] strArrMenu in new[] { new[] { "messages", "Messages", "all.png" }, new[] { "cases", "Cases", "cases.png" }, new[] { "times", "Times", "times.png" },
                        new[] { "team", "Team", "onlinearchive.png" }, new[] { "communities", "Communities", "communities.png" }, new[] { "invitations", "Invitations", "invitations.png" },
                        new[] { "cloudfiles", "Cloud Files", "savefile.png" } })
                        obcMenu.Add(new VisualPanelData() { strId = strArrMenu[0], strName = strArrMenu[1], strImagePath = DialogueCommonStaticData.strDiaLibImagePath + strArrMenu[2] });
                    obMenuVisualPanelList.DisplayVisualList(false, StyleLibrary.Instance().scbWhiteColor, StyleLibrary.Instance().scbTextColor, obcMenu, null,
                        VisualList.VisualListProvider.strListType.Menu, false, false, false);
                }
                changeMenuVisiblity(obMenuVisualPanelList.Visibility != Visibility.Visible);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void changeMenuVisiblity(bool blVisible)
        {
            obMenuVisualPanelList.Visibility = blVisible ? Visibility.Visible : Visibility.Collapsed;
            MainGrid.Visibility = obMenuVisualPanelList.Visibility;
            MainGrid.Margin = new Thickness(250, 0, 0, 0);
            MainGrid.Background = Brushes.Transparent;
            FrameGrid.ColumnDefinitions[0].Width = new GridLength(blVisible ? 250 : (DialogueLibCommonStaticData.isMinimizeMode ? 0 : 75));
        }

        private void ObMenuVisualPanelList_evtSelctedItem(object sender, EventArgs e)
        {
            VisualPanelData obItem = sender as VisualPanelData;
            if (obItem == null)
                return;
            switch (obItem.strId)
            {
                case "team": DisplayTeam(null); break;
                case "communities": CommunitiesImg_MouseLeftButtonDown(null, null); break;
                case "invitations": InvitationsImg_MouseLeftButtonDown(null, null); break;
                case "cloudfiles": DisplayCloudFiles(); break;
                default:
                    obHomePageUC.DisplayAllTabList(obItem.strId);
                    DisplayHomePage();
                    break;
            }
            changeMenuVisiblity(false);
        }

        /// <summary>The title (community) opens the community picker</summary>
        private void TitleTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (DialogueCommonStaticData.strCurrentPage != "Message")
                    return;
                List<VisualPanelData> lstCommunities = obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.lstComDetails
                    .Select(k => new VisualPanelData() { strId = k.strId, strName = k.strName, strImagePath = DialogueCommonStaticData.strDiaLibImagePath + k.strCat.ToLower() + ".png" }).ToList();
                obMenuVisualPanel.ClearAllData();
                obMenuVisualPanel.DisplayVisualPanel(StyleLibrary.Instance().scbTextColor, lstCommunities, StyleLibrary.Instance().scbLightGray, StyleLibrary.Instance().scbWhiteColor,
                    StyleLibrary.Instance().scbAppColor, new Thickness(1), new Thickness(0), StyleLibrary.Instance().ffApp, StyleLibrary.Instance().dbContentFontSize,
                    StyleLibrary.Instance().dbCounterFontSize, StyleLibrary.Instance().dbContentFontSize, 100, 48, 20, 36, 10, 400, false, false, true, false, "Search", "", blClose: true);
                if (!CommonAddPopUpGrid.Children.Contains(obMenuVisualPanel))
                    CommonAddPopUpGrid.Children.Add(obMenuVisualPanel);
                CommonAddPopUpGrid.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMenuVisualPanel_evtSelected(object sender, EventArgs e)
        {
            VisualPanelData obCommunity = sender as VisualPanelData;
            CommonAddPopUpGrid.Visibility = Visibility.Collapsed;
            if (obCommunity != null)
                obHomePageUC.obDialogueStartUpClass.SelectCommunity(obCommunity.strId);
        }

        private void ObMenuVisualPanel_evtClose(object sender, EventArgs e)
        {
            CommonAddPopUpGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>The conversation (subtitle, its image) shows its members</summary>
        private void SubTitleTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogueVisualPanelData obConversation = obHomePageUC.obSelectedConversation;
            if (DialogueCommonStaticData.strCurrentPage == "Message" && obConversation != null)
                obHomePageUC.obDialogueStartUpClass.OnDisplayMemberList(true, obConversation);
        }

        private void SelectedConversationImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SubTitleTb_MouseLeftButtonDown(sender, e);
        }

        private void MainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainGrid.Visibility = Visibility.Collapsed;
            changeMenuVisiblity(false);
        }

        private void MaxmizeImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowMinimizView(false);
        }

        private void SetHover(object sender, bool blEnter)
        {
            UIElement obElement = sender as UIElement;
            if (obElement != null)
                obElement.Opacity = blEnter ? 0.7 : 1;
        }

        private void Img_MouseEnter(object sender, MouseEventArgs e) { SetHover(sender, true); }
        private void Img_MouseLeave(object sender, MouseEventArgs e) { SetHover(sender, false); }
        private void TitleTb_MouseEnter(object sender, MouseEventArgs e) { SetHover(sender, true); }
        private void TitleTb_MouseLeave(object sender, MouseEventArgs e) { SetHover(sender, false); }
        private void SubTitleTb_MouseEnter(object sender, MouseEventArgs e) { SetHover(sender, true); }
        private void SubTitleTb_MouseLeave(object sender, MouseEventArgs e) { SetHover(sender, false); }
        private void SelectedFilterImg_MouseEnter(object sender, MouseEventArgs e) { SetHover(sender, true); }
        private void SelectedFilterImg_MouseLeave(object sender, MouseEventArgs e) { SetHover(sender, false); }
        private void SelectedConversationImage_MouseEnter(object sender, MouseEventArgs e) { SetHover(sender, true); }
        private void SelectedConversationImage_MouseLeave(object sender, MouseEventArgs e) { SetHover(sender, false); }
        private void AccountSelcctionGrid_MouseEnter(object sender, MouseEventArgs e) { AccountSelcctionGrid.Background = StyleLibrary.Instance().scbLightGray; }
        private void AccountSelcctionGrid_MouseLeave(object sender, MouseEventArgs e) { AccountSelcctionGrid.Background = StyleLibrary.Instance().scbTransprent; }
        private void MeetingBtnGrid_MouseEnter(object sender, MouseEventArgs e) { MeetingBtnGrid.Background = StyleLibrary.Instance().scbLightGray; }
        private void MeetingBtnGrid_MouseLeave(object sender, MouseEventArgs e) { MeetingBtnGrid.Background = StyleLibrary.Instance().scbTransprent; }

        private void UpdateStyle()
        {
            BaseGrid.Background = StyleLibrary.Instance().scbAppBGColor;
            foreach (TextBlock obTb in new[] { TitleTb, SubTitleTb, UserNameTb, AboutTb, CommunityNameTb, MeetingTb, MessageNotifyNumber })
            {
                obTb.FontFamily = StyleLibrary.Instance().ffApp;
                obTb.FontSize = StyleLibrary.Instance().dbContentFontSize;
                obTb.Foreground = StyleLibrary.Instance().scbTextColor;
            }
            TitleTb.FontWeight = StyleLibrary.Instance().fwBold;
            MessageNotifyNumber.Foreground = StyleLibrary.Instance().scbWhiteColor;
            leftPanelGrid.Background = StyleLibrary.Instance().scbAppColor;
        }

        /// <summary>The window background from the program's data folder, when there is one</summary>
        private void ReadBackgroundData()
        {
            string strBackground = CytazaStaticData.strAppDataPath + "background.png";
            if (File.Exists(strBackground))
                BgWindowImg.Source = obCommonFun.ChangeImage(strBackground);
            Thread tdInternet = new Thread(() =>
            {
                while (blThreadRun)
                {
                    int intDescription;
                    bool blOnline = InternetGetConnectedState(out intDescription, 0);
                    Dispatcher.BeginInvoke(new Action(() => InternetImg.Visibility = blOnline ? Visibility.Collapsed : Visibility.Visible));
                    Thread.Sleep(5000);
                }
            });
            tdInternet.IsBackground = true;
            tdInternet.Start();
        }

        private void ChangeVisiblityOfProgressBar(bool blVisible, bool blDisableTop, bool blDisableAll)
        {
            HomeProgressBar.Visibility = blVisible ? Visibility.Visible : Visibility.Collapsed;
            DisableTopBand.Visibility = blVisible && blDisableTop ? Visibility.Visible : Visibility.Collapsed;
            DisableGrid.Visibility = blVisible && blDisableAll ? Visibility.Visible : Visibility.Collapsed;
        }

        private void VisiblePersonStatusBd()
        {
            DialogueVisualPanelData obPerson = CallImg.Tag as DialogueVisualPanelData;
            if (obPerson == null || string.IsNullOrEmpty(obPerson.color))
                return;
            obHomePageUC.isSelectedStatusDisplay = true;
            SelectedPersonStatusBd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(obPerson.color));
            SelectedPersonStatusBd.Visibility = Visibility.Visible;
        }

        #endregion

        #region Availability, mic, call, stickers

        /// <summary>The member picked an availability: kept, saved and told to the notification server</summary>
        private void ObStatusCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            VisualPanelData obStatus = sender as VisualPanelData;
            if (obStatus == null)
                return;
            CytazaStaticData.obSessionStatus.strAvailability = obStatus.strId;
            CytazaStaticData.obSettingDetails.strAvailability = obStatus.strId;
            obCommonFun.SaveSetting();
            UpdateStatus();
        }

        /// <summary>Shows the own availability and sends it with the member status request</summary>
        private void UpdateStatus()
        {
            try
            {
                string strAvailability = CytazaStaticData.obSessionStatus.strAvailability;
                DialogueVisualPanelData obStatus = obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.lstJiveAvailablities.Find(k => k.strId == strAvailability);
                if (obStatus != null && !string.IsNullOrEmpty(obStatus.color))
                    BusyStatusBd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(obStatus.color));
                obHomePageUC.obDialogueStartUpClass.SetMemberStatus(strAvailability);
                string strCommunities = string.Join(",", obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.lstComDetails.Select(k => k.strId));
                obTeamUC.obDialogueNotificationClientLogic.RequestMembersStatus(strAvailability, strCommunities, DialogueLibCommonStaticData.strSelectedComRef, DateTime.UtcNow.ToString("yyyyMMddHHmmss"), "");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void FreeImg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FreeImg.Visibility = Visibility.Collapsed;
            BusyImg.Visibility = Visibility.Visible;
            CytazaStaticData.obSessionStatus.strAvailability = "busy";
            UpdateStatus();
        }

        private void BusyImg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            BusyImg.Visibility = Visibility.Collapsed;
            FreeImg.Visibility = Visibility.Visible;
            CytazaStaticData.obSessionStatus.strAvailability = CytazaStaticData.obSettingDetails.strAvailability;
            UpdateStatus();
        }

        private void MicImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (obTeamUC.obJiveUC.obAudioEnabledChatView == null)
                return;
            if ((string)MicImg.Tag == "unmute")
                obTeamUC.obJiveUC.obAudioEnabledChatView.MuteAudio(true, false, false);
            else
                obTeamUC.obJiveUC.obAudioEnabledChatView.UnMute(true);
        }

        private void ScreenShareImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DisplayTeam(null);
        }

        private void StickersListImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowPingBadge(false);
            obHomePingUC.OpenCloseINOUTPingStickerPanel();
        }

        private void StickerImg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DialogueVisualPanelData obPerson = StickerImg.Tag as DialogueVisualPanelData;
            if (obPerson != null)
                obHomePingUC.OpenPingUpUp(this, obPerson.strId, obPerson.strName, DialogueLibCommonStaticData.strSelectedComRef, obHomePageUC.strSelctedComName, false);
        }

        /// <summary>The call button asks the member's devices (TeamUC.evtGotDevices then offers them)</summary>
        private void CallImg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DialogueVisualPanelData obPerson = CallImg.Tag as DialogueVisualPanelData;
            if (obPerson != null)
                obTeamUC.RequestToCall(obPerson, DialogueLibCommonStaticData.strSelectedComRef);
        }

        /// <summary>A device of the member was picked: the call starts</summary>
        private void ObRequestingCall_evtCall(object sender, string e)
        {
            obTeamUC.StartChat((DialogueVisualPanelData)sender, e, "StartCall");
            DisplayTeam(null);
        }

        private void ObRequestingCall_evtDecline(object sender, EventArgs e)
        {
            DialogueVisualPanelData obPerson = sender as DialogueVisualPanelData;
            obStatusBar.ShowStatus("Call to " + (obPerson != null ? obPerson.strName : "") + " cancelled.");
        }

        #endregion

        #region Team events

        private void ObTeamUC_evtGotDevices(object sender, SendMemberData e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e != null)
                    obRequestingCall.ShowRequest(sender as DialogueVisualPanelData, e);
            }));
        }

        /// <summary>A screen share started / stopped</summary>
        private void ObTeamUC_evtStartMeeting(object sender, bool e)
        {
            Dispatcher.BeginInvoke(new Action(() => ScreenShareImg.Visibility = e ? Visibility.Visible : Visibility.Collapsed));
        }

        /// <summary>The mic of the audio meeting (sender its chat view, none: no audio meeting) is on (e) or off</summary>
        private void ObTeamUC_evtMicMute(object sender, bool e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                MicImg.Visibility = sender == null ? Visibility.Collapsed : Visibility.Visible;
                MicImg.Tag = e ? "unmute" : "mute";
                obCommonFun.ChangeImage(e ? "unmute.png" : "mute.png", MicImg);
            }));
        }

        private void ObTeamUC_evtClose(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ObTeamUC_evtMeetingStartedOnce(sender, null);
                HideFloatingMeeting();
            }));
        }

        /// <summary>Unread meeting messages (sender: their count) on the team button</summary>
        private void ObTeamUC_evtUPdateNotification(object sender, JiveMessageDetails e)
        {
            Dispatcher.BeginInvoke(new Action(() => TeamImg.ToolTip = (int)sender > 0 ? "Team (" + sender + ")" : "Team"));
        }

        private void ObTeamUC_evtUpdateAvailablityStatus(object sender, string e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                CytazaStaticData.obSessionStatus.strAvailability = e;
                obStatusCmBx.GetAvaiablityAndSet();
            }));
        }

        /// <summary>Members' availability from the notification server, into the message library</summary>
        private void ObTeamUC_evtUpdateMembersStatus(object sender, communitymemberstatus e)
        {
            Dispatcher.BeginInvoke(new Action(() => obHomePageUC.obDialogueStartUpClass.obMessageMaster.RefreshAvailablity(false)));
        }

        private void ObTeamUC_evtAskAvailablity(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => UpdateStatus()));
        }

        /// <summary>A push notification: the member events are read again</summary>
        private void ObTeamUC_evtGotPushNotification(object sender, pushnotification e)
        {
            Thread tdEvents = new Thread(() => obHomePageUC.obDialogueStartUpClass.obMessageMaster.obMessageLogic.GetMemberEvents(DialogueLibCommonStaticData.intMemberEvents + 1, Dispatcher));
            tdEvents.IsBackground = true;
            tdEvents.Start();
        }

        #endregion

        #region Home page events

        private void ObHomePageUC_evtLoadedMessages(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ChangeVisiblityOfProgressBar(false, false, false);
                obStatusCmBx.Visibility = Visibility.Visible;
                BusyStack.Visibility = FreeImg.Visibility = Visibility.Visible;
                CallAvaliblity();
            }));
        }

        /// <summary>A member event the message list does not show itself (sender: its fields), in the status bar</summary>
        private void ObHomePageUC_evtShowNotification(object sender, EventArgs e)
        {
            IDictionary<string, object> dicEvent = sender as IDictionary<string, object>;
            if (dicEvent != null && dicEvent.ContainsKey("type"))
                Dispatcher.BeginInvoke(new Action(() => obStatusBar.ShowStatus(dicEvent["type"] + (dicEvent.ContainsKey("name") ? ": " + dicEvent["name"] : ""))));
        }

        /// <summary>Pending invitations (sender: 1) show the invitations button</summary>
        private void ObHomePageUC_evtInvitation(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => InvitationsImg.Visibility = sender is int && (int)sender > 0 ? Visibility.Visible : Visibility.Collapsed));
        }

        private void ObHomePageUC_evtUpdateInvitationCount(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => InvitationsImg.ToolTip = "Invitations (" + DialogueLibCommonStaticData.intInvitationCount + ")"));
        }

        private void ObHomePageUC_evtUpdateMemberStatus(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!string.IsNullOrEmpty(sender as string))
                {
                    CytazaStaticData.obSessionStatus.strAvailability = (string)sender;
                    obStatusCmBx.GetAvaiablityAndSet();
                }
            }));
        }

        private void ObHomePageUC_evtRefreshAvailablity(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => CallAvaliblity()));
        }

        /// <summary>"Call" of a message: the member (e) is called</summary>
        private void ObHomePageUC_evtStartChat(object sender, string e)
        {
            NewMessageDetails1 obMsg = sender as NewMessageDetails1;
            if (obMsg == null || string.IsNullOrEmpty(e))
                return;
            obTeamUC.RequestToCall(new DialogueVisualPanelData() { strId = e, strName = obMsg.io == "in" ? obMsg.an : obMsg.pn, strType = "Personal" }, obMsg.co);
        }

        private void obHomePageUC_evtSendPushNotification(object sender, NewMessageDetails1 e)
        {
            SendPushNotification(sender as List<string>, e.id, "New Message", e.co, e.tx, "", "memberevent", CytazaStaticData.obSessionStatus.strMemberAPIId, "", e.ty, e.ty != "Personal" ? "newmessage" : "");
        }

        private void SendPushNotification(List<string> lstMembers, string strItemId, string strName, string strRef, string strText, string strId, string strPNType,
            string strSenderMemberId, string strDeviceId, string strDataType, string strKey)
        {
            if (obTeamUC != null && obTeamUC.obDialogueNotificationClientLogic != null)
                obTeamUC.obDialogueNotificationClientLogic.pushNotificationLogic.SendPushNotification(lstMembers ?? new List<string>(), strItemId, strName, strRef, strText, strId, strPNType,
                    strSenderMemberId, strDeviceId, strDataType, strKey);
        }

        #endregion

        #region Queue, timers, version

        /// <summary>The queue's results go to the list that queued the object</summary>
        private void ObjClsQueueLogic_evtOperationResult(object sender, ClsQResultArgs e)
        {
            try
            {
                string strObjType = e.objClsHeaderQueue.strObjType;
                if (strObjType == "task" && obHomePageUC.obTasksListUC != null)
                    obHomePageUC.obTasksListUC.obTasksLogic.OnOperationResult(e, Dispatcher);
                else if (strObjType == "case" && obHomePageUC.obCasesListUC != null)
                    obHomePageUC.obCasesListUC.obCasesLogic.OnOperationResult(e, Dispatcher);
                else if (strObjType == DialogueConstants.strObjectCommunity && obCommunityListUC != null)
                    obCommunityListUC.obCommunitiesLogic.OnOperationResult(e, Dispatcher);
                else if (strObjType == "file" && obHomePageUC.obDocumentLogic != null)
                    obHomePageUC.obDocumentLogic.OnOperationResult(e, Dispatcher);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>Upload progress of a queued file</summary>
        private void ObjClsQueueLogic_evtProgress(object sender, EventArgs e)
        {
            ClsHeaderQueue obHeader = sender as ClsHeaderQueue;
            if (obHeader != null)
                Dispatcher.BeginInvoke(new Action(() => obStatusBar.ShowStatus("Uploading " + obHeader.intFileProgress + "%")));
        }

        /// <summary>3 s after the start: the update check and the member's availability</summary>
        private void DisTimer_Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            CheckForUpdate();
            CallAvaliblity();
        }

        /// <summary>Downloads the installer of the newest version and runs it; the program then ends</summary>
        private void UpdateVersion()
        {
            TelleTra.Logic.UpdateVersion obUpdateVersion = new TelleTra.Logic.UpdateVersion();
            obUpdateVersion.evtShutDownApp += (s, e) => Dispatcher.BeginInvoke(new Action(() => Application.Current.Shutdown()));
            obUpdateVersion.evtErrorInProcess += (s, e) => Dispatcher.BeginInvoke(new Action(() => obStatusBar.ShowStatus("The update could not be installed.")));
            bool bl64 = Environment.Is64BitOperatingSystem;
            obUpdateVersion.UpdateVersionFun(bl64 ? DialogueCommonStaticData.strUpdateVersionURL64 : DialogueCommonStaticData.strUpdateVersionURL32,
                bl64 ? DialogueCommonStaticData.strInstallerName64 : DialogueCommonStaticData.strInstallerName32);
        }

        #endregion

        #region PIN lock

        /// <summary>The PIN lock (login option 3: always signed in, with PIN) when the window comes back</summary>
        private void ShowPinDialogue()
        {
            if (CytazaStaticData.obSettingDetails == null || CytazaStaticData.obSettingDetails.intLoginOption != 3 || PinGrid == null)
                return;
            UpdatePinPopUp(2);
            Panel.SetZIndex(PinGrid, 2);
            PinGrid.Visibility = Visibility.Visible;
            obSCr.PinTxt.Focus();
        }

        /// <summary>1: set a PIN (PIN and its confirmation), 2: enter the PIN</summary>
        private void UpdatePinPopUp(int intMode)
        {
            obSCr.PinTxt.Password = obSCr.PinTxt1.Password = obSCr.ErrorTxt.Text = "";
            obSCr.PinGrid.Visibility = Visibility.Visible;
            obSCr.PinGrid1.Visibility = intMode == 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void PinTxtPasswordChanged(object sender, RoutedEventArgs e)
        {
            obSCr.ErrorTxt.Text = "";
            if (obSCr.PinTxt.Password.Length == 4)
                SubmitImg_MouseLeftButtonDown(null, null);
        }

        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string strPin = obSCr.PinTxt.Password;
            int intResult = GetAccountDetailsUC(false).obAccountsLogic.VerifyPin(strPin);
            if (intResult == 1)
                PinGrid.Visibility = Visibility.Collapsed;
            else
            {
                obSCr.PinTxt.Password = "";
                obSCr.ErrorTxt.Text = intResult == 0 ? "Wrong PIN." : "No connection to the server.";
            }
        }

        private void SignoutImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SignOut(true, false);
        }

        /// <summary>A new PIN (set with the account password) also opens the lock</summary>
        private void ChangePinImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LanreRen.Accounts.ChangePINUC obChangePINUC = new LanreRen.Accounts.ChangePINUC(GetAccountDetailsUC(false).obAccountsLogic);
            obChangePINUC.evtEditPIN += (s, e1) =>
            {
                PinGrid.Children.Remove(obChangePINUC);
                PinGrid.Visibility = Visibility.Collapsed;
            };
            PinGrid.Children.Add(obChangePINUC);
        }

        #endregion

        #region Account, about, sign out

        /// <summary>The account menu (it holds the account logic), shown in the pop-up area</summary>
        private AccountDetailsUC GetAccountDetailsUC(bool blShow)
        {
            if (obAccountDetailsUC == null)
            {
                obAccountDetailsUC = new AccountDetailsUC();
                obAccountDetailsUC.evtLogout += ObAccountDetailsUC_evtLogout;
                obAccountDetailsUC.evtBack += (s, e) => CommonAddPopUpGrid.Visibility = Visibility.Collapsed;
                obAccountDetailsUC.evtUpdateStatus += ObCommunityListUC_evtUpdateStatus;
                obAccountDetailsUC.evtUpdateProfile += (s, e) => obCommonFun.ChangeImage(ProfileImg, Convert.ToString(s));
            }
            if (blShow)
            {
                CommonAddPopUpGrid.Children.Clear();
                CommonAddPopUpGrid.Children.Add(obAccountDetailsUC);
                CommonAddPopUpGrid.Visibility = Visibility.Visible;
            }
            return obAccountDetailsUC;
        }

        private void AccountSelcctionGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetAccountDetailsUC(true);
        }

        private void BottomSelectionAboutGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetAccountDetailsUC(true).ShowAbout();
        }

        private void SettingsImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (obSet == null)
            {
                obSet = new Settings();
                obSet.evtBack += (s, e1) => CommonAddPopUpGrid.Visibility = Visibility.Collapsed;
            }
            CommonAddPopUpGrid.Children.Clear();
            CommonAddPopUpGrid.Children.Add(obSet);
            CommonAddPopUpGrid.Visibility = Visibility.Visible;
        }

        /// <summary>Signs out as AccountsLogic.Logout does (its evtLogout then ends the session here)</summary>
        private void SignOut(bool blApi, bool isRuninMainThread)
        {
            GetAccountDetailsUC(false).obAccountsLogic.Logout(blApi, isRuninMainThread);
        }

        /// <summary>
        /// The session ended (sender null: it never started): queues, threads and the message library stop,
        /// and the program starts again at its login
        /// </summary>
        private void ObAccountDetailsUC_evtLogout(object sender, bool e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    blThreadRun = false;
                    CommonControl.intSignOut = 1;
                    if (CommonControl.notifyApp != null)
                        CommonControl.notifyApp.Visible = false;
                    if (objClsQueueLogic != null)
                        objClsQueueLogic.SetSignOut(true);
                    if (obTeamUC != null && obTeamUC.obDialogueNotificationClientLogic != null)
                        obTeamUC.obDialogueNotificationClientLogic.SendRemoveMe();
                    if (obHomePageUC != null)
                        obHomePageUC.obDialogueStartUpClass.SignOut();
                    KeyHandle.UnhookWindowsHookEx(_hookID);
                    CytazaStaticData.obSessionStatus = null;
                    if (sender == null && File.Exists(CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile))
                        File.Delete(CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile);
                    System.Diagnostics.Process.Start(System.Reflection.Assembly.GetEntryAssembly().Location);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
                Application.Current.Shutdown();
            }));
        }

        #endregion

        #region ITeamUC, IPingSticker

        /// <summary>The stored picture of a member (the message library keeps them), "" when there is none</summary>
        public string GetMemberProfileImage(string strMemberId)
        {
            string strImage = DialogueLibCommonStaticData.strPathOtherMembersFolder + strMemberId + "\\" + strMemberId + ".png";
            return File.Exists(strImage) ? strImage : "";
        }

        public void ShowPingBadge(bool blShow)
        {
            Dispatcher.BeginInvoke(new Action(() => PingBadge.Visibility = blShow ? Visibility.Visible : Visibility.Hidden));
        }

        public string GetMemberId()
        {
            return CytazaStaticData.obSessionStatus.strMemberAPIId;
        }

        public string GetMemberName()
        {
            return CytazaStaticData.obSessionStatus.strUserName;
        }

        public bool isNotificationEnabled()
        {
            return CytazaStaticData.obSettingDetails.isNotificationEnabled == 2;
        }

        public void AddNewPingSticker(string id, string stickerid, string authorid, string authorname, string communityid, string communityname, string recipientid, string recipienttype, string datetime)
        {
            obTeamUC.obDialogueNotificationClientLogic.obPingStickerLogic.AddNewPingSticker(id, stickerid, authorid, authorname,
                obTeamUC.obDialogueNotificationClientLogic.obNotificationClientLogic.strDeviceId, communityid, communityname, recipientid, recipienttype, datetime);
        }

        #endregion
    }
}
