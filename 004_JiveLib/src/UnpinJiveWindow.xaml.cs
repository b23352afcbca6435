/*
 * Hosts a JiveMeetingUC in a separate window as the unpinned view and hands it back when the user
 * pins it again. The constructor subscribes to the control's events: closing ends this window, a
 * pin request is forwarded as evtPIN, and popup requests show or clear an overlay grid. Closing
 * the window raises evtClose with the hosted control. PINMeeting detaches the control and closes
 * the window without that path. While the meeting sends its screen share, minimizing the window
 * turns it into a small draggable, topmost thumbnail; the full-screen image undoes this and
 * maximizes the window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace JiveLib
{
    /// <summary>
    /// Interaction logic for UnpinJiveWindow.xaml
    /// </summary>
    public partial class UnpinJiveWindow : Window
    {
        /// <summary>
        /// Before hosting, the constructor hides the control's own meeting-close image and shows
        /// the pin icon with the tooltip "Pin meeting". PINMeeting reverses both when the control
        /// goes back.
        /// </summary>
        public UnpinJiveWindow(JiveMeetingUC obJiveUC)
        {
            InitializeComponent();
            obJiveUC.NullEvent();
            obJiveUC.obChatView.MeetingCloseImg.Visibility = Visibility.Collapsed;
            obJiveUC.evtClosed += ObJiveUC_evtClosed;
            obJiveUC.evtPin += ObJiveUC_evtPin;
            obJiveUC.evtDisplayPopUp += ObJiveUC_evtDisplayPopUp;
            obJiveUC.evtHidePopUp += ObJiveUC_evtHidePopUp;
            obJiveUC.evtShowSelfScreenWindow += ObJiveUC_evtShowSelfScreenWindow;
            BaseGrid.Children.Add(obJiveUC);
            JiveLibCommonFunction.GetInstance().ChangeImage("pin.png", obJiveUC.obChatView.PinImg);
            obJiveUC.obChatView.PinImg.ToolTip = "Pin meeting";
        }

        private void ObJiveUC_evtShowSelfScreenWindow(object sender, EventArgs e)
        {
            try
            {
                // The image arrives as the sender. Anything that is not a BitmapImage makes the
                // cast yield null, which clears the thumbnail.
                SharingScreenImg.Source = sender as BitmapImage;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void ObJiveUC_evtDisplayPopUp(object sender, bool e)
        {
            try
            {
                ShowPopup(sender as UIElement);
                // ShowPopup has just made CloseImg visible, so a true flag must hide it
                // afterwards, not before.
                if (e)
                {
                    CloseImg.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        private void ObJiveUC_evtHidePopUp(object sender, bool e)
        {
            try
            {
                // This reuses the close handler with null arguments, which that handler never
                // reads.
                CloseImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // ResetGif runs while the old content is still in the container, so a GIF is
                // cleared and a borrowed screen image is returned before the container is emptied.
                ResetGif();
                PopupGrid.Visibility = Visibility.Collapsed;
                PopupContainerGrid.Children.Clear();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        private void ShowPopup(UIElement obElement)
        {
            try
            {
                ResetGif();
                CloseImg.Visibility = Visibility.Visible;
                PopupContainerGrid.Children.Clear();
                PopupContainerGrid.Children.Add(obElement);
                PopupGrid.Visibility = Visibility.Visible;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Only the first child of the popup container is inspected. A GifFullScreen2 has its image
        /// location cleared. An Image whose Tag is a JiveMeetingUC is given back to that control;
        /// any other content is left for the caller's Clear.
        /// </summary>
        private void ResetGif()
        {
            try
            {
                if (PopupContainerGrid.Children.Count > 0)
                {
                    if(PopupContainerGrid.Children[0] is GifFullScreen2)
                    {
                        GifFullScreen2 obImage = PopupContainerGrid.Children[0] as GifFullScreen2;
                        obImage.GifImg.ImageLocation = null;
                    }else if (PopupContainerGrid.Children[0] is Image)
                    {
                        Image obImage = PopupContainerGrid.Children[0] as Image;
                        if (obImage.Tag != null && obImage.Tag is JiveMeetingUC)
                        {
                            // The image is removed from this grid before AddBackSCreen because a
                            // WPF element can have only one visual parent.
                            PopupContainerGrid.Children.Clear();
                            JiveMeetingUC juc = obImage.Tag as JiveMeetingUC;
                            juc.AddBackSCreen(obImage);
                        }                        
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }            
        }


        private void ObJiveUC_evtClosed(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the close on the window's own thread, since this event
                // may be raised from another thread. isClosed is set first so Window_Closing skips
                // OnCloseMeeting for a meeting that has already ended.
                Dispatcher.Invoke(new Action(() => {
                    try
                    {
                        isClosed = true;
                        Close();
                    }
                    catch (Exception err)
                    {
                        Console.WriteLine(err.StackTrace);
                    }
                }));
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public event EventHandler evtPIN;
        private void ObJiveUC_evtPin(object sender, EventArgs e)
        {
            try
            {
                // The window itself is the sender, so the subscriber can call PINMeeting on it.
                evtPIN?.Invoke(this, null);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        private bool isClosed = false;
        /// <summary>
        /// This handler runs for a user close and for ObJiveUC_evtClosed, but not for PINMeeting,
        /// which detaches it. evtClose receives the hosted control as its sender.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (BaseGrid.Children.Count > 0)
                {
                    JiveMeetingUC obJiveUC = BaseGrid.Children[0] as JiveMeetingUC;
                    if (!isClosed)
                        obJiveUC.OnCloseMeeting();
                    evtClose?.Invoke(obJiveUC, null);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public event EventHandler evtClose;
        /// <summary>
        /// These defaults match the MinHeight and MinWidth that FullScreenImg_MouseLeftButtonDown
        /// restores.
        /// </summary>
        private double lastHeight = 525;
        private double lastWidth = 380;
        /// <summary>
        /// clicked is true from a mouse down on the thumbnail until mouse up or leave, and only
        /// while it is true does MouseMove drag the window.
        /// </summary>
        private bool clicked = false;
        private bool isMax = false;
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                (BaseGrid.Children[0] as JiveMeetingUC).Height = this.ActualHeight - (60);

                    // The control is 60 below the window height. A window 800 wide caps the
                    // control at 500, while one 400 wide gives 350. If BaseGrid is empty the
                    // indexer throws and the catch logs it.
                    if (this.ActualWidth >= 540)
                    {
                        (BaseGrid.Children[0] as JiveMeetingUC).Width = 500;
                    }
                    else
                    {
                        (BaseGrid.Children[0] as JiveMeetingUC).Width = this.ActualWidth - 50;
                    }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// The control is returned with the unpin icon, the tooltip "Unpin meeting" and its close
        /// image visible, ready to be hosted again. If BaseGrid is empty the catch logs the error
        /// and null is returned.
        /// </summary>
        public JiveMeetingUC PINMeeting()
        {
            JiveMeetingUC objJiveMeetingUC = null;
            try
            {
                objJiveMeetingUC = BaseGrid.Children[0] as JiveMeetingUC;
                objJiveMeetingUC.NullEvent();
                objJiveMeetingUC.obChatView.MeetingCloseImg.Visibility = Visibility.Visible;
                JiveLibCommonFunction.GetInstance().ChangeImage("unpin.png", objJiveMeetingUC.obChatView.PinImg);
                objJiveMeetingUC.obChatView.PinImg.ToolTip = "Unpin meeting";
                // The control is cleared from BaseGrid so the caller can place it elsewhere.
                BaseGrid.Children.Clear();
                // Detaching Window_Closing first means this close neither ends the meeting nor
                // raises evtClose.
                Closing -= Window_Closing;
                Close();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
            return objJiveMeetingUC;
        }

        private string strLastState ="";
        /// <summary>
        /// The window turns into a thumbnail only when screen sharing is active, the window is
        /// minimizing and this meeting's logic is sending. The previous strSelfScreenState is saved
        /// so the full-screen handler can restore it.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            try
            {
                if (ScreenSendingLogic.isScreenSharing)
                {
                    if (BaseGrid.Children.Count == 1)
                    {
                        if (WindowState == WindowState.Minimized)
                        {
                            JiveMeetingUC obJiveUC = BaseGrid.Children[0] as JiveMeetingUC;
                            if (obJiveUC.obChatView != null && obJiveUC.obJiveLogic != null && obJiveUC.obJiveLogic.isScreenShareSending)
                            {
                                strLastState = obJiveUC.obJiveLogic.strSelfScreenState;
                                obJiveUC.obJiveLogic.strSelfScreenState = "windowmin";
                                // The window is set back to Normal at once, so it stays on screen
                                // as the thumbnail instead of minimizing.
                                WindowState = WindowState.Normal;
                                isMax = false;
                                BaseGrid.Visibility = Visibility.Collapsed;
                                SharingScreenGrid.Visibility = Visibility.Visible;
                                lastHeight = this.Height;
                                lastWidth = this.Width;
                                // Equal minimum and maximum sizes lock the thumbnail at 177 by
                                // 102.
                                this.MinHeight = 102;
                                this.MinWidth = 177;
                                this.MaxHeight = 102;
                                this.MaxWidth = 177;
                                WindowStyle = WindowStyle.None;
                                WindowState = WindowState.Normal;
                                Background = Brushes.Transparent;
                                WindowState = WindowState.Normal;
                                Topmost = true;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void SharingScreenImg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                clicked = true;
                // The drag anchor is the pointer's position in the window plus the window's Left
                // and Top, each rounded to a whole number, which gives a screen-relative point.
                lmAbs = e.GetPosition(this);
                lmAbs.Y = Convert.ToInt16(Top) + lmAbs.Y;
                lmAbs.X = Convert.ToInt16(Left) + lmAbs.X;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void SharingScreenImg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                clicked = false;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        private void SharingScreenImg_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                clicked = false;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        private Point lmAbs = new Point();
        private void SharingScreenImg_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (clicked)
                {
                    Point m = e.GetPosition(this);

                    Point rAbs = new Point();
                    rAbs.X = Convert.ToInt16(Left) + m.X;
                    rAbs.Y = Convert.ToInt16(Top) + m.Y;
                    // For example, with the anchor at (310,220), Left 300, Top 200 and the pointer
                    // now at (15,25) in the window, the new point is (315,225). The window moves
                    // by (5,5) to 305,205, and that point becomes the next anchor.
                    double changeX = Left + (rAbs.X - lmAbs.X);
                    double changeY = Top + (rAbs.Y - lmAbs.Y);

                    Left = changeX;
                    Top = changeY;
                    lmAbs = rAbs;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void FullScreenImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // This undoes the thumbnail state from Window_StateChanged: the saved screen state
                // and the usual size limits and border come back, and the window is maximized
                // instead of restored to its earlier size.
                if (BaseGrid.Children.Count == 1)
                {
                    isMax = true;
                    JiveMeetingUC obJiveUC = BaseGrid.Children[0] as JiveMeetingUC;
                    if (obJiveUC.obChatView != null && obJiveUC.obJiveLogic != null && obJiveUC.obJiveLogic.isScreenShareSending)
                    {
                        obJiveUC.obJiveLogic.strSelfScreenState = strLastState;
                        strLastState = "";
                        BaseGrid.Visibility = Visibility.Visible;
                        SharingScreenGrid.Visibility = Visibility.Collapsed;
                        MinHeight = 525;
                        MinWidth = 380;
                        MaxHeight = double.PositiveInfinity;
                        MaxWidth = double.PositiveInfinity;
                        WindowStyle = WindowStyle.SingleBorderWindow;
                        if (AllowsTransparency)
                            AllowsTransparency = false;
                        Background = Brushes.White;
                        Topmost = false;
                        WindowState = WindowState.Maximized;
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
    }
}
