/*
 * Hosts the JiveUC meeting control in a top-level window and relays JiveUC's events to the
 * window's own subscribers. It also links the window's life to an optional parent window: the
 * parent is hidden on construction and shown, or closed, when this window goes. While the window
 * shows a remote screen that it is controlling, a low-level keyboard hook forwards keys to the
 * full-screen share view. It also blocks some modifier keys so the local system does not act on
 * them. If screen sharing is active when the window is minimized, the window turns into a small,
 * topmost, draggable thumbnail. Clicking it restores the full, maximized view.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace JiveLib
{
    /// <summary>
    /// Interaction logic for JiveWindow.xaml
    /// </summary>
    public partial class JiveWindow : Window, JiveLogic.JiveLoginInterface
    {
        /// <summary>
        /// Re-raised versions of JiveUC events, so callers subscribe here instead of reaching into
        /// obJiveUC.
        /// </summary>
        public event EventHandler evtClose;
        public event EventHandler evtStartChat;
        public event EventHandler evtCompleteMeeting;
        public event EventHandler evtCloseAppMeeting;
        public event EventHandler<string> evtSelectedChat;
        public event EventHandler<string> OnServerResponse;
        public event EventHandler<string> OnMeetingStartedOnce;
        public event EventHandler<string> onWrongMeetingid;
        /// <summary>
        /// The GWL_STYLE index and the maximize-box style bit, used by Window_SourceInitialized to
        /// take the maximize button off the title bar.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;

        /// <summary>
        /// Kept in a field so the delegate stays referenced for as long as the native hook holds
        /// it.
        /// </summary>
        readonly KeyHandle.LowLevelKeyboardProc _proc;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);
        /// <summary>
        /// Handle of the installed keyboard hook. It is set in OnSourceInitialized, and zero means
        /// no hook needs removing in OnClosed.
        /// </summary>
        private IntPtr _hookID = IntPtr.Zero;
        private System.Windows.Window ParentWindow = null;

        /// <summary>
        /// JiveUC Object to perform the operation
        /// </summary>
        public JiveUC obJiveUC = null;
        private string strAppName = "";
        /// <summary>
        /// Chooses the close path. True means closing goes through Window_Closing with the
        /// open-meeting check. False means a close requested by JiveUC shows the parent itself and
        /// bypasses Window_Closing.
        /// </summary>
        private bool needToCloseOnWindowsClose = true;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYUP = 0x105;
        KeyHandle obKeyHandle = new KeyHandle();
        private IJiveLib obIJiveLib;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strDisplayAppName"></param>
        /// <param name="strAppDir"></param>
        /// <param name="strBaseURL"></param>
        /// <param name="intTimeout"></param>
        /// <param name="ParentWindow"></param>
        /// <param name="needSetMaxWidth"></param>
        /// <param name="isLandscap"></param>
        /// <param name="ObCollectionType"></param>
        public JiveWindow(string strDisplayAppName, string strAppDir, string strBaseURL, int intTimeout,
            System.Windows.Window ParentWindow, string strFeatures, bool needSetMaxWidth, bool isLandscap,
            MeetingCollectionType ObCollectionType, bool needToCloseOnWindowsClose, int intMaxMeeting, IJiveLib obIJiveLib)
        {
            InitializeComponent();
            // Any failure below is only logged, so the window can still open with obJiveUC null or
            // only part-wired.
            try
            {
                this.obIJiveLib = obIJiveLib;
                this.needToCloseOnWindowsClose = needToCloseOnWindowsClose;
                this.ParentWindow = ParentWindow;

                if (ParentWindow != null)
                {
                    // The parent is hidden while this window is open and shown again by the close
                    // paths below.
                    ParentWindow.Hide();
                }

                Title = strDisplayAppName;

                obJiveUC = new JiveUC(strDisplayAppName, strAppDir, strBaseURL, intTimeout, strFeatures, true, true,
                    isLandscap, ObCollectionType, intMaxMeeting, this.obIJiveLib);
                obJiveUC.evtClose += ObJiveUC_evtClose;
                obJiveUC.evtStartChat += ObJiveUC_evtStartChat;
                obJiveUC.evtCompleteMeeting += ObJiveUC_evtCompleteMeeting;
                obJiveUC.evtShowSelfScreenWindow += ObJiveUC_evtShowSelfScreenWindow;
                obJiveUC.evtFullScreen += ObJiveUC_evtFullScreen;
                obJiveUC.evtSelectedChat += ObJiveUC_evtSelectedChat;
                obJiveUC.evtRemovedSelectedChat += ObJiveUC_evtRemovedSelectedChat;
                obJiveUC.OnServerResponse += ObJiveUC_OnServerResponse;
                obJiveUC.OnMeetingStartedOnce += ObJiveUC_OnMeetingStartedOnce;
                obJiveUC.evtCloseAppMeeting += ObJiveUC_evtCloseAppMeeting;
                obJiveUC.onWrongMeetingid += ObJiveUC_onWrongMeetingid;
                // JiveUC sits inside BaseGrid, and Window_SizeChanged keeps its size equal to the
                // grid's.
                BaseGrid.Children.Add(obJiveUC);
                // With needSetMaxWidth, the window cannot grow wider than its first laid-out
                // width, and it loses its maximize button once its handle exists.
                if (needSetMaxWidth)
                {
                    this.Loaded += Window_Loaded;
                    SourceInitialized += Window_SourceInitialized;
                }
                // Must be assigned before the window is shown, because OnSourceInitialized passes
                // _proc to the hook setup.
                _proc = HookCallback;
            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }
        }

        /// <summary>
        /// Same relay pattern as the handlers below: it forwards JiveUC's sender and argument
        /// unchanged when anyone is subscribed, and only logs a subscriber's exception.
        /// </summary>
        private void ObJiveUC_onWrongMeetingid(object sender, string e)
        {
            try
            {
                if (onWrongMeetingid != null)
                {
                    onWrongMeetingid(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObJiveUC_OnMeetingStartedOnce(object sender, string e)
        {
            try
            {
                if (OnMeetingStartedOnce != null)
                {
                    OnMeetingStartedOnce(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObJiveUC_evtCloseAppMeeting(object sender, EventArgs e)
        {

        }

        private void ObJiveUC_OnServerResponse(object sender, string e)
        {
            if (OnServerResponse != null)
                OnServerResponse(sender, e);
        }

        private void ObJiveUC_evtRemovedSelectedChat(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObJiveUC_evtSelectedChat(object sender, string e)
        {
            try
            {
                if (evtSelectedChat != null)
                {
                    evtSelectedChat(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// JiveUC sends a boxed bool as the sender rather than in the event args. Anything else
        /// fails the cast, and the exception is only logged.
        /// </summary>
        private void ObJiveUC_evtFullScreen(object sender, EventArgs e)
        {
            try
            {
                ShowWindowsBorder((bool)sender);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// True brings back a 3D border but leaves WindowState as it is. False removes the border
        /// and maximizes, giving the full-screen look.
        /// </summary>
        private void ShowWindowsBorder(bool isDisplayBorder)
        {
            try
            {
                if (isDisplayBorder)
                {
                    WindowStyle = WindowStyle.ThreeDBorderWindow;
                }
                else
                {
                    WindowStyle = WindowStyle.None;
                    WindowState = WindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObJiveUC_evtCompleteMeeting(object sender, EventArgs e)
        {
            try
            {
                if (evtCompleteMeeting != null)
                {
                    evtCompleteMeeting(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObJiveUC_evtStartChat(object sender, EventArgs e)
        {
            try
            {
                if (evtStartChat != null)
                {
                    evtStartChat(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObJiveUC_evtShowSelfScreenWindow(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a BitmapImage yields null, which clears the thumbnail
                // image.
                SharingScreenImg.Source = (sender as BitmapImage);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// With needToCloseOnWindowsClose false, this path shows the parent, raises evtClose with
        /// null sender and args, and clears ScreenSendingLogic events itself. It then detaches
        /// Window_Closing so that Close does not reach that handler's else branch, which would
        /// close the parent. Otherwise Close goes through Window_Closing with its meeting check.
        /// </summary>
        private void ObJiveUC_evtClose(object sender, EventArgs e)
        {
            try
            {
                if (!needToCloseOnWindowsClose)
                {
                    if (ParentWindow != null)
                    {
                        ParentWindow.Show();
                    }

                    if (evtClose != null)
                    {
                        evtClose(null, null);
                    }

                    ScreenSendingLogic.NullEvent();
                    Closing -= Window_Closing;
                }
                Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Called to join in jive
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="strPassword"></param>
        /// <param name="strDate"></param>
        /// <param name="strDisplayDate"></param>
        /// <param name="strFrom"></param>
        /// <param name="strDuration"></param>
        /// <param name="strDescription"></param>
        /// <param name="strMemberType"></param>
        /// <param name="strPeerSessionId"></param>
        /// <param name="strOldConnectionId"></param>
        /// <param name="strPeerSessionNumber"></param>
        /// <param name="strPeerSessionKey"></param>
        /// <param name="intConnectionTimeOut"></param>
        /// <param name="strParentId"></param>
        /// <param name="strInvitingMemberId"></param>
        /// <param name="strSessionId"></param>
        /// <param name="strLoggedInMemberId"></param>
        /// <param name="strAPIName"></param>
        /// <param name="intConnectionManagerPort"></param>
        /// <param name="strProfileImagePath"></param>
        /// <param name="needToCalInviteMember"></param>
        /// <param name="strSystemId"></param>
        /// <param name="intHostConnectionTimeout"></param>
        /// <param name="strAppName"></param>
        /// <param name="needToTakeSystemName"></param>
        /// <param name="needDiaplyName"></param>
        /// <param name="needDisplaySchedule"></param>
        /// <param name="needDisplayMeetingId"></param>
        /// <param name="obNewPeerSessionParsing"></param>
        /// <param name="isMemebrDropDown"></param>
        /// <param name="needToHideMemberNonPrivate"></param>
        /// <param name="isALLHasAllMessages"></param>
        /// <param name="isCallMeetingDetails"></param>
        /// <param name="strStartDataManager"></param>
        /// <param name="isItControlMeeting"></param>
        /// <param name="ScreenInterval"></param>
        /// <param name="connectionManagerIP"></param>
        public void HostMemberJoinJive(string userName, string strName, string strPassword, string strDate,
            string strDisplayDate, string strFrom, string strDuration, string strDescription, string strMemberType,
            string strPeerSessionId, string strOldConnectionId, string strPeerSessionNumber, string strPeerSessionKey,
            int intConnectionTimeOut, string strParentId, string strInvitingMemberId, string strSessionId,
            string strLoggedInMemberId, string strAPIName, int intConnectionManagerPort, string strProfileImagePath,
            bool needToCalInviteMember, string strSystemId, int intHostConnectionTimeout, string strAppName,
            bool needToTakeSystemName, bool needDiaplyName, bool needDisplaySchedule, string strMeetingTitle,
            bool needDisplayMeetingId, NewPeerSessionParsing obNewPeerSessionParsing, bool isMemebrDropDown,
            bool needToHideMemberNonPrivate, bool isALLHasAllMessages, bool isCallMeetingDetails,
            string strStartDataManager, bool isItControlMeeting, int ScreenInterval, string connectionManagerIP, string strMemberTag, string strAfterMakeHostType, bool isHostSpeakerOnly, string strAllowToRemoveInActiveMember, bool needToLoadOldText, string strOldMessageParsingType, string strAddmemberAction, bool isDemoApp, System.Collections.Generic.List<JiveMessageDetails> lstWaitingMessage, System.Collections.Generic.List<AppActionData> lstAppAction, bool needToNotifyHostOnLeavingParticipant, bool needToNotifyMemberOnLeavingParticipant, string strTypeTagForLeavingStatus, bool needToNotifyHostOnJoiningParticipant, bool needToNotifyMemberOnJoiningParticipant, string strTypeTagForJoiningingStatus, bool blNotifyJoiningLeavingStatusByTag, bool canHostWaitforNextJoin, bool needPlaySoundOnStartChat, bool canNotifyidleMember, bool canNotifyidleCohost, int idleNotifyTime, int idleRemoveTime, string strCheckIdleMessageType, string strAppCloseTime, string strLastMessageForIdle, JiveLib.Jive.Library.ParsingClasses.ClsSocketEnable clsSocketEnable, string strBasePath, bool canFileUploadThroughtAPI, bool canHaveEndToEndEncryption, bool needScreenEncription, bool isAuthotNameDisplay, bool needDisplayTypingMemberName, bool needShowNotificationOnStartChat, bool isThisSchduledMeeting, string strMeetingType, bool needControlEncryption, bool isFullScreenMeeting, bool needCloseMeetingInfo, int VideoInterval, bool needVideoEncription)
        {
            // Passes every argument on in the same order, with this window supplied twice: first,
            // and again after strMeetingType. strAppName is stored for the caption of the close
            // prompt.
            try
            {
                this.strAppName = strAppName;
                obJiveUC.HostMemberJoinJive(this, userName, strName, strPassword, strDate, strDisplayDate, strFrom,
                    strDuration, strDescription, strMemberType, strPeerSessionId, strOldConnectionId,
                    strPeerSessionNumber, strPeerSessionKey, intConnectionTimeOut, strParentId, strInvitingMemberId,
                    strSessionId, strLoggedInMemberId, strAPIName, intConnectionManagerPort, strProfileImagePath,
                    needToCalInviteMember, strSystemId, intHostConnectionTimeout, strAppName, needToTakeSystemName,
                    needDiaplyName, needDisplaySchedule, strMeetingTitle, needDisplayMeetingId, obNewPeerSessionParsing,
                    isMemebrDropDown, needToHideMemberNonPrivate, isALLHasAllMessages, isCallMeetingDetails,
                    strStartDataManager, isItControlMeeting, ScreenInterval, connectionManagerIP, strMemberTag, strAfterMakeHostType, isHostSpeakerOnly, strAllowToRemoveInActiveMember, needToLoadOldText, strOldMessageParsingType, strAddmemberAction, isDemoApp, lstWaitingMessage, lstAppAction, needToNotifyHostOnLeavingParticipant, needToNotifyMemberOnLeavingParticipant, strTypeTagForLeavingStatus, needToNotifyHostOnJoiningParticipant, needToNotifyMemberOnJoiningParticipant, strTypeTagForJoiningingStatus, blNotifyJoiningLeavingStatusByTag, canHostWaitforNextJoin, needPlaySoundOnStartChat, canNotifyidleMember, canNotifyidleCohost, idleNotifyTime, idleRemoveTime, strCheckIdleMessageType, strAppCloseTime, strLastMessageForIdle, clsSocketEnable, strBasePath, canFileUploadThroughtAPI, canHaveEndToEndEncryption, needScreenEncription, isAuthotNameDisplay, needDisplayTypingMemberName, needShowNotificationOnStartChat, isThisSchduledMeeting, strMeetingType, this, needControlEncryption, isFullScreenMeeting, needCloseMeetingInfo, VideoInterval, needVideoEncription);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies only when needToCloseOnWindowsClose is true. If JiveUC reports meetings in
        /// progress, the user is asked first, and any answer other than Yes cancels. Otherwise
        /// JiveUC.OnClosing decides whether to cancel. Only a close that goes ahead shows the
        /// parent, raises evtClose and clears ScreenSendingLogic events.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (needToCloseOnWindowsClose)
                {

                    bool needToCheckForOpenMeeting = true;
                    if ((obJiveUC.CanShowMessage()))
                    {
                        MessageBoxResult strMessage = System.Windows.MessageBox.Show(
                                "Do you want to close while meetings are in progress?", strAppName, MessageBoxButton.YesNo,
                                MessageBoxImage.Question);

                        if (strMessage != MessageBoxResult.Yes)
                        {
                            needToCheckForOpenMeeting = false;
                            e.Cancel = true;
                        }
                    }

                    if (needToCheckForOpenMeeting)
                    {
                        e.Cancel = obJiveUC.OnClosing();
                        if (!e.Cancel)
                        {
                            if (ParentWindow != null)
                            {
                                ParentWindow.Show();
                            }

                            if (evtClose != null)
                            {
                                evtClose(null, null);
                            }

                            ScreenSendingLogic.NullEvent();
                        }
                    }
                }
                else
                {
                    // Reached when the flag is false and the window is closed directly rather than
                    // through ObJiveUC_evtClose; the parent window is closed with it.
                    if (ParentWindow != null)
                    {
                        ParentWindow.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // Clears only the maximize-box bit and keeps all other style bits. For example, a
                // style with 0x10000 set becomes style & ~0x10000.
                IntPtr hwnd = new WindowInteropHelper((Window)sender).Handle;
                int windowStyle = GetWindowLong(hwnd, GWL_STYLE);
                SetWindowLong(hwnd, GWL_STYLE, windowStyle & (~WS_MAXIMIZEBOX));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook is installed once the window has a native handle and is removed in
            // OnClosed.
            _hookID = obKeyHandle.SetHook(_proc);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_hookID != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_hookID);
                _hookID = IntPtr.Zero;
            }
            base.OnClosed(e);
        }

        public IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative nCode means the hook must not handle the message and must pass it
            // straight to CallNextHookEx.
            if (nCode >= 0)
            {
                // Keys are captured only while this window is active and the full-screen share
                // view is receiving a screen with control sending on. Each link in the chain is
                // null-checked first.
                if (this.IsActive && obJiveUC != null && obJiveUC.obFullScreenShareMeetingUC != null && obJiveUC.obFullScreenShareMeetingUC.obJiveLogic != null && obJiveUC.obFullScreenShareMeetingUC.obJiveLogic.GetScreenShareReceiving() && obJiveUC.obFullScreenShareMeetingUC.obJiveLogic.isControlSending)
                {
                    // lParam points to the low-level keyboard data, whose first 32-bit field is
                    // the virtual-key code.
                    int vkCode = Marshal.ReadInt32(lParam);
                    Key key = KeyInterop.KeyFromVirtualKey(vkCode);
                    // Key-up and system key-up messages go to ScreenImg_KeyUp. Every other
                    // message, including system key-down, goes to ScreenImg_KeyDown.
                    if (wParam == (IntPtr)WM_KEYUP || wParam == (IntPtr)WM_SYSKEYUP)
                    {
                        obJiveUC.obFullScreenShareMeetingUC.ScreenImg_KeyUp(key);
                    }
                    else
                    {
                        obJiveUC.obFullScreenShareMeetingUC.ScreenImg_KeyDown(key);
                        // A non-zero return swallows the key-down locally, so Tab, Windows, Alt,
                        // Ctrl and Shift reach only the remote side and do not, for example,
                        // switch windows here. Their key-ups and all other keys still go on to the
                        // next hook.
                        if (key == Key.Tab || key == Key.LWin || key == Key.RWin || key == Key.LeftAlt || key == Key.RightAlt || key == Key.System || key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftShift || key == Key.RightShift)
                        {
                            return (IntPtr)1;
                        }
                    }
                }
            }
            return KeyHandle.CallNextHookEx(_hookID, nCode, wParam, lParam);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Sized from BaseGrid's actual size, so JiveUC follows the window as it is
                // resized.
                obJiveUC.Height = BaseGrid.ActualHeight;
                obJiveUC.Width = BaseGrid.ActualWidth;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The first laid-out width becomes the maximum width, so the window can later be
                // narrowed but not widened.
                this.MaxWidth = this.ActualWidth;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The size before the window shrinks to the thumbnail. The defaults match the normal
        /// MinHeight and MinWidth restored in FullScreenImg_MouseLeftButtonDown.
        /// </summary>
        private double lastHeight = 525;
        private double lastWidth = 380;
        /// <summary>
        /// Drag state for the thumbnail: clicked is true between mouse-down and mouse-up or leave,
        /// and lmAbs holds the last pointer position in screen terms.
        /// </summary>
        private bool clicked = false;
        private Point lmAbs = new Point();
        private bool isMax = false;

        private void Window_StateChanged(object sender, EventArgs e)
        {
            try
            {
                // Only while this side is sharing its screen: instead of staying minimized, the
                // window is put back to Normal and, 350 ms later, turned into the thumbnail.
                // JiveUC's returned state string is carried in the timer's Tag, and an empty
                // string leaves the window minimized.
                if (ScreenSendingLogic.isScreenSharing)
                {
                    if (obJiveUC != null)
                    {
                        if (WindowState == WindowState.Minimized)
                        {
                            string strStateType = obJiveUC.UpdateSelfScreenStateAsPerWindowsState("windowmin");
                            if (!string.IsNullOrEmpty(strStateType))
                            {
                                WindowState = WindowState.Normal;
                                DispatcherTimer disTimer = new DispatcherTimer();
                                disTimer.Interval = TimeSpan.FromMilliseconds(350);
                                disTimer.Tag = strStateType;
                                disTimer.Tick += DisTimer_Tick;
                                disTimer.Start();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private string strLastState = "";

        /// <summary>
        /// A one-shot timer: it stops itself and detaches its handler. It saves the state string
        /// for the later restore, swaps BaseGrid for SharingScreenGrid, and pins the window to a
        /// borderless, transparent, topmost 177×102 size.
        /// </summary>
        private void DisTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                DispatcherTimer dt = sender as DispatcherTimer;
                dt.Stop();
                WindowState = WindowState.Normal;
                strLastState = dt.Tag.ToString();
                isMax = false;

                BaseGrid.Visibility = Visibility.Hidden;
                SharingScreenGrid.Visibility = Visibility.Visible;

                lastHeight = Height;
                lastWidth = Width;

                MinHeight = 102;
                MinWidth = 177;
                MaxHeight = 102;
                MaxWidth = 177;
                WindowStyle = WindowStyle.None;
                WindowState = WindowState.Normal;
                Background = Brushes.Transparent;
                Topmost = true;

                dt.Tick -= DisTimer_Tick;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SharingScreenImg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                clicked = true;

                // Turns the window-relative pointer position into screen terms by adding Left and
                // Top. Convert.ToInt16 rounds them to whole numbers and throws outside ±32767, and
                // that exception is only logged.
                lmAbs = e.GetPosition(this);
                lmAbs.Y = Convert.ToInt16(Top) + lmAbs.Y;
                lmAbs.X = Convert.ToInt16(Left) + lmAbs.X;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SharingScreenImg_MouseUp(object sender, MouseButtonEventArgs e)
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

        private void SharingScreenImg_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Leaving the image also ends the drag, so a quick move off the thumbnail stops it
                // following the pointer.
                clicked = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SharingScreenImg_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Moves the window by how far the pointer moved since the last event. For example,
                // with lmAbs.X 300, Left 250 and a pointer at X 60 in the window, d.X is 310, so
                // Left becomes 260 and lmAbs.X becomes 310.
                if (clicked)
                {
                    Point a = e.GetPosition(this);
                    Point d = new Point();
                    d.X = Convert.ToInt16(Left) + a.X;
                    d.Y = Convert.ToInt16(Top) + a.Y;
                    double j = Left + (d.X - lmAbs.X);
                    double k = Top + (d.Y - lmAbs.Y);
                    Left = j;
                    Top = k;
                    lmAbs = d;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Undoes the thumbnail. It hands JiveUC the state saved in DisTimer_Tick, clears it, swaps
        /// the grids back and restores the normal size limits and border, then maximizes.
        /// </summary>
        private void FullScreenImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (obJiveUC != null)
                {
                    isMax = true;
                    obJiveUC.UpdateSelfScreenStateAsPerWindowsState(strLastState);
                    strLastState = "";
                    BaseGrid.Visibility = Visibility.Visible;
                    SharingScreenGrid.Visibility = Visibility.Hidden;

                    MinHeight = 525;
                    MinWidth = 380;
                    MaxHeight = double.PositiveInfinity;
                    MaxWidth = double.PositiveInfinity;
                    WindowStyle = WindowStyle.SingleBorderWindow;
                    // AllowsTransparency can only change before the window has a handle, so it is
                    // set only in that case.
                    if (new WindowInteropHelper(this).Handle == IntPtr.Zero)
                        AllowsTransparency = false;
                    Background = Brushes.White;
                    Topmost = false;
                    WindowState = WindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Interface member with no action in this window.
        /// </summary>
        public void evtScreenQualityAuto(JiveLogic jiveLogic, bool isAutoScreenQuality)
        {
        }

        /// <summary>
        /// Interface member; this window allows control in every case.
        /// </summary>
        public bool isControlAllowed()
        {
            return true;
        }
    }
}
