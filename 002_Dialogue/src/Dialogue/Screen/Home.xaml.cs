/*
 * Declares the fields of the `Home` window, which the other parts of this partial class use. They
 * hold references to its grids, images, text blocks, panels and borders, plus helper objects, a
 * keyboard-hook delegate, two Win32 key-release message codes and an import of a WinINet
 * connectivity check. All fields start at their defaults, null, false or zero, except the two
 * constants.
 */
using System;
using System.Data.SqlClient;
using PelreZo;
using System.Net.Cache;
using VisualList.UI;
using VisualPanel;
using AssistantLib;
using PingLib;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using static JiveLib.KeyHandle;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using LanreRen.Assets;
using Dialogue.Library;
using Dialogue.CustomControl;
using Dialogue.CustomControl.Assets;
using DialogueUILib.CustomControl.Login;
using GalveLio.Logic;
using System.Web.Script.Serialization;
using TimeLibrary1.TimeAccount;
using System.Windows.Controls.Primitives;

namespace Dialogue.Screen
{
    public partial class Home : Window, ITeamUC, IPingSticker
    {

        #region VARIABLES

        /// <summary>
        /// Being readonly, this can only be assigned in a constructor. A delegate handed to native
        /// code stays reachable only while something managed references it, so this field keeps it
        /// from being garbage-collected.
        /// </summary>
        private readonly LowLevelKeyboardProc _proc;
        /// <summary>
        /// Starts false, so no thread is marked as running until code sets it.
        /// </summary>
        private bool blThreadRun = false;
        /// <summary>
        /// Null until assigned, so any use must follow its creation.
        /// </summary>
        private Library.WebServiceAPI obWSA = null;

        /* Panel UI changes */
        #region Grid

        private Grid FirstGrid, HomeGrid, HomeMainGrid, HomeShadowGrid, FrameGrid;
        private Grid MainGrid, PinGrid, DownGrid;
        private Grid leftPanelGrid, LeftMenuGrid, WhiteBackGrid;
        private Grid DisableGrid, DisableTopBand, DocViewerGrid, AccountGrid, AccountMainGrid, AccountSelcctionGrid;
        private Grid BottomAboutGrid, BottomMainAboutGrid, BottomSelectionAboutGrid;
        private Grid BottomCommunityGrid, BottomMainCommunityGrid, BottomSelectionCommunityGrid;
        private Grid CommonAddPopUpGrid;
        private Grid MeetingBtnGrid, MeetingBtnMainGrid;
        private Grid FloatingMainGrid;

        #endregion

        #region Image

        private Image HomeImg, InternetImg, ArchiveImg, OnlineArchiveImg, MenuImg, BackImg, DownArrowImg, SettingsImg;
        private Image ProfileImg, TeamImg, AboutImg, FreeImg, BusyImg, CommunitiesImg, InvitationsImg;
        private Image SelectedFilterImage, SelectedConversationImage, CommunityImg;
        private Image MaxmizeImg, CallImg, StickerImg, MicImg, ScreenShareImg, MeetingArrowImg;
        private Image StickersListImg;

        #endregion

        #region TextBlock

        private TextBlock TitleTb, SubTitleTb, UserNameTb, AboutTb, MessageNotifyNumber;
        private TextBlock CommunityNameTb, MeetingTb;

        #endregion

        #region Frame

        private Frame frmContent;

        #endregion

        #region Stack Panel

        private StackPanel LeftTopStack, RightTopStack, LeftPanelStack;
        private StackPanel BusyStack, InvitationStack;
        private DockPanel TitleBadgeNotificationStack;

        #endregion

        #region ProgressBar

        private ProgressBar HomeProgressBar;

        #endregion

        #region Object

        private DialogueCommonFunction obCommonFun;
        private MenuImageCombobox obStatusCmBx;

        #endregion

        #region Border

        private Border AccountBd, BusyStatusBd, SelectedPersonStatusBd;
        private Border NotificationBd, InvitationBadge, PingBadge;

        #endregion

        #region Local Variables

        private SaveCredential obSCr;
        private Settings obSet;
        private VisualPanelList obMenuVisualPanel;
        private VisualListUC obMenuVisualPanelList;
        private BottomStatusBar obStatusBar;
        private ClsQueueLogic objClsQueueLogic;

        #endregion

        #region Ellipse

        private EllipseGeometry obSelectedFilterEllipse, obSelectedConversationEllipse;

        #endregion

        #region Animation

        /// <summary>
        /// No access modifier is given, so both storyboards are private like the other fields.
        /// </summary>
        Storyboard obMenuVisualPanelListStoryboardVisible, obMenuVisualPanelListStoryboardCollapsed;

        #endregion

        private CommonControl obCC;

        private TimeAccountsTabs objTimeAccountTabs;

        #endregion

        #region CONSTANTS

        /// <summary>
        /// Standard Win32 message code sent when a key is released.
        /// </summary>
        const int WM_KEYUP = 0x0101;
        /// <summary>
        /// Standard Win32 message code for releasing a key while Alt is held, or for F10, so key-up
        /// handling must check both codes.
        /// </summary>
        const int WM_SYSKEYUP = 0x0105;

        #endregion

        #region LAYOUT

        /// <summary>
        /// Internal rather than private, so other types in the same assembly can reach these layout
        /// elements.
        /// </summary>
        internal Grid BaseGrid;
        internal Image BgWindowImg;
        internal HomePingUC obHomePingUC;

        #endregion

        #region DLLIMPORT

        /// <summary>
        /// Returns true when Windows reports an internet connection. The out value receives
        /// connection flags, and the second argument is reserved and passed as zero.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int intDescription, int intReservedValue);

        #endregion

        /// <summary>
        /// Like `dbLastHeight`, this is 0 until code assigns it.
        /// </summary>
        double dbLastWidth;

        double dbLastHeight;
    }
}
