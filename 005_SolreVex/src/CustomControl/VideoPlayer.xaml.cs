/*
 * Plays one audio or video file in a MediaElement, with play/pause, stop, mute and a seek slider.
 * The constructor styles the controls and picks the audio or video layout; VideoLoad then sets the
 * source, rewinds and starts playback. When the media first opens, myMedia_MediaOpened sizes the
 * slider to the duration, picks a time format and creates a one-second DispatcherTimer. Each tick
 * copies the position into the slider, the progress text and the static obCurrentTime. Play, pause
 * and stop start or stop that timer, and the isDragging flag keeps ticks from moving the slider
 * while the user drags it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SolreVex.Library;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;

namespace SolreVex.CustomControl
{
    /// <summary>
    /// Interaction logic for VideoPlayer.xaml
    /// </summary>
    public partial class VideoPlayer : UserControl
    {
        /// <summary>
        /// Created only in the first myMedia_MediaOpened; until then, every start or stop call on
        /// it is skipped by the null checks.
        /// </summary>
        DispatcherTimer obTimer = null;
        /// <summary>
        /// True between mouse down and mouse up on the slider; timer ticks leave the slider alone
        /// while it is set.
        /// </summary>
        private bool isDragging = false;
        string strTimeFormat = "";
        CommonFunction obCommonFun;
        /// <summary>
        /// Static, so it is shared by every VideoPlayer instance. The timer writes the current
        /// position here, and a later MediaOpened seeks back to it.
        /// </summary>
        public static TimeSpan obCurrentTime;
        /// <summary>
        /// Kept so myMedia_MediaFailed can pass the file to Process.Start when playback fails.
        /// </summary>
        string strMainFilePath = "";

        public event System.EventHandler evtFullSreen;
        public event System.EventHandler evtClose;

        /// <summary>
        /// Constructor of the player
        /// </summary>
        public VideoPlayer(bool blAudio, double dbWidth)
        {
            InitializeComponent();
            obCommonFun = CommonFunction.GetInstance();
            UpdateStyle();
            UpdatePlayer(blAudio, dbWidth);
            DisplayText();

        }

        /// <summary>
        /// Audio mode collapses the first row of MainGrid to zero height, fixes the control's width
        /// to dbWidth and centres it. Video mode gives that row a 10-star height and ignores
        /// dbWidth. The fullscreen button is collapsed in both modes, and any exception is rethrown
        /// to the constructor.
        /// </summary>
        private void UpdatePlayer(bool blAudio, double dbWidth)
        {
            try
            {
                if (blAudio)
                {
                    MainGrid.RowDefinitions[0].Height = new System.Windows.GridLength(0);
                    Width = dbWidth;
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    fullscreenButt.Visibility = Visibility.Collapsed;
                }
                else
                {
                    fullscreenButt.Visibility = Visibility.Collapsed;
                    MainGrid.RowDefinitions[0].Height = new System.Windows.GridLength(10, GridUnitType.Star);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void DisplayText()
        {
            try
            {
                // These first tooltips fit a stopped, unmuted player; VideoPlay, VideoPause,
                // VideoStop and VideoMute rewrite the play and mute tooltips as the state changes.
                playButt.ToolTip = "Play";
                stopButt.ToolTip = "Stop";
                muteButt.ToolTip = "Mute";
                fullscreenButt.ToolTip = "Fullscreen";
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "DisplayText");
            }
        }

        private void UpdateStyle()
        {
            try
            {
                BramevelDocsStyleLibrary obNixDocsStyleLib = BramevelDocsStyleLibrary.Instance();

                System.Windows.Media.RenderOptions.SetBitmapScalingMode(playButt, System.Windows.Media.BitmapScalingMode.HighQuality);
                System.Windows.Media.RenderOptions.SetBitmapScalingMode(stopButt, System.Windows.Media.BitmapScalingMode.HighQuality);
                System.Windows.Media.RenderOptions.SetBitmapScalingMode(muteButt, System.Windows.Media.BitmapScalingMode.HighQuality);
                System.Windows.Media.RenderOptions.SetBitmapScalingMode(fullscreenButt, System.Windows.Media.BitmapScalingMode.HighQuality);

                // The casts assume the library's colour is a SolidColorBrush. If it is not, the
                // InvalidCastException is caught below and shown only when blDisplayException is
                // set.
                totalTimeTxt.Foreground = (System.Windows.Media.SolidColorBrush)obNixDocsStyleLib.scbTextColor;
                totalTimeTxt.FontFamily = obNixDocsStyleLib.ffApp;
                totalTimeTxt.FontSize = obNixDocsStyleLib.dbMetaFontSize;
                totalTimeTxt.FontWeight = obNixDocsStyleLib.fwNormal;

                progressTxt.Foreground = (System.Windows.Media.SolidColorBrush)obNixDocsStyleLib.scbTextColor;
                progressTxt.FontFamily = obNixDocsStyleLib.ffApp;
                progressTxt.FontSize = obNixDocsStyleLib.dbMetaFontSize;
                progressTxt.FontWeight = obNixDocsStyleLib.fwNormal;

                errorTxt.Foreground = (System.Windows.Media.SolidColorBrush)obNixDocsStyleLib.scbTextColor;
                errorTxt.FontFamily = obNixDocsStyleLib.ffApp;
                errorTxt.FontSize = obNixDocsStyleLib.dbMetaFontSize;
                errorTxt.FontWeight = obNixDocsStyleLib.fwNormal;
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "UpdateStyle");
            }
        }

        public void VideoLoad(string strVideoPath)
        {
            try
            {
                strMainFilePath = strVideoPath;
                // new Uri throws for a relative or malformed path. That skips the stop and play
                // calls, and the error is reported only when blDisplayException is set.
                myMedia.Source = new Uri(strVideoPath);
                // Stopping with blUpdateUI false rewinds playback without touching the slider or
                // progress text, and playback then starts straight away.
                VideoStop(false);
                VideoPlay();
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "VideoLoad");
            }
        }

        public void VideoPlay()
        {
            try
            {
                myMedia.Play();
                // The Tag string holds the play button's state: mediaPlay reads Pause here and so
                // treats the next click as a pause.
                playButt.Tag = "Pause";
                obCommonFun.ChangeImage("pause.png", playButt);
                playButt.ToolTip = "Pause";
                // The timer is started only if it already exists; on the first load,
                // myMedia_MediaOpened creates and starts it instead.
                if (obTimer != null && !obTimer.IsEnabled)
                    obTimer.Start();
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "VideoPlay");
            }
        }

        public void VideoStop(bool blUpdateUI = true)
        {
            try
            {
                myMedia.Stop();
                playButt.Tag = "Play";
                obCommonFun.ChangeImage("play.png", playButt);
                playButt.ToolTip = "Play";
                if (obTimer != null && obTimer.IsEnabled)
                    obTimer.Stop();
                // A stop by the user or at the end of the media rewinds the slider to zero and
                // refreshes the text; VideoLoad passes false to skip this.
                if (blUpdateUI)
                {
                    progressSlider.Value = 0;
                    UpdateProgressText();
                }
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "VideoStop");
            }
        }

        public void VideoPause()
        {
            try
            {
                myMedia.Pause();
                playButt.Tag = "Play";
                obCommonFun.ChangeImage("play.png", playButt);
                playButt.ToolTip = "Play";
                if (obTimer != null && obTimer.IsEnabled)
                    obTimer.Stop();
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "VideoPause");
            }
        }

        public void VideoMute()
        {
            try
            {
                // Any non-zero volume counts as unmuted, so muting sets zero and unmuting sets 100
                // rather than the earlier level.
                if (myMedia.Volume != 0)
                {
                    myMedia.Volume = 0;
                    muteButt.Tag = "Mute";
                    obCommonFun.ChangeImage("mute.png", muteButt);
                    muteButt.ToolTip = "Un-Mute";
                }
                else
                {
                    myMedia.Volume = 100;
                    muteButt.Tag = "Listen";
                    obCommonFun.ChangeImage("listen.png", muteButt);
                    muteButt.ToolTip = "Mute";
                }
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "VideoMute");
            }
        }

        #region Events
        private void mediaMute(object sender, MouseButtonEventArgs e)
        {
            VideoMute();
        }

        private void mediaStop(object sender, MouseButtonEventArgs e)
        {
            VideoStop();
        }

        private void mediaPlay(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Tag equals Play after a stop or pause, so the click plays; after VideoPlay it
                // equals Pause, so the click pauses. A null Tag makes Equals throw, and the catch
                // below handles it.
                if (playButt.Tag.Equals("Play"))
                {
                    VideoPlay();
                }
                else
                    VideoPause();
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "mediaPlay");
            }
        }

        private void fullscreenButt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The progress timer is stopped before the layout change and is started again only by
            // a later VideoPlay or myMedia_MediaOpened.
            if (obTimer != null && obTimer.IsEnabled)
                obTimer.Stop();

            // The Tag toggles between Full and Normal. Both branches set the same row height, but
            // the event gets null arguments when switching to Normal and a new EventArgs when
            // switching to Full, so a handler can tell the two apart.
            if (fullscreenButt.Tag.Equals("Full"))
            {
                fullscreenButt.Tag = "Normal";
                fullscreenButt.ToolTip = "Normal";
                MainGrid.RowDefinitions[0].Height = new GridLength(10, GridUnitType.Star);
                if (evtFullSreen != null)
                {
                    evtFullSreen(this, null);
                }
            }
            else
            {
                fullscreenButt.Tag = "Full";
                fullscreenButt.ToolTip = "Fullscreen";
                MainGrid.RowDefinitions[0].Height = new GridLength(10, GridUnitType.Star);
                if (evtFullSreen != null)
                {
                    evtFullSreen(this, new EventArgs());
                }
            }
        }

        private void progressSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Set on preview mouse down so the next timer tick does not overwrite the value
                // the user is dragging.
                isDragging = true;
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "progressSlider_PreviewMouseLeftButtonDown");
            }
        }

        private void progressSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (isDragging)
                {
                    // The slider value is in seconds and is truncated to whole seconds; for
                    // example, 83.7 becomes a seek to 00:01:23.
                    TimeSpan ts = new TimeSpan(0, 0, 0, (int)progressSlider.Value);
                    changePostion(ts);
                }

                isDragging = false;
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "progressSlider_PreviewMouseLeftButtonUp");
            }
        }

        private void changePostion(TimeSpan ts)
        {
            try
            {
                myMedia.Position = ts;
                UpdateProgressText();
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "changePostion");
            }
        }

        private void UpdateProgressText()
        {
            try
            {
                // Uses the same format as the total time; for example, a position of 187 seconds
                // shows as 03:07 under mm\:ss.
                progressTxt.Text = myMedia.Position.ToString(strTimeFormat);
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "UpdateProgressText");
            }
        }

        private void myMedia_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null timer marks this control's first open. Later opens, such as after the
                // source is set again, only restore the position and restart the timer.
                if (obTimer == null)
                {
                    progressSlider.Maximum = myMedia.NaturalDuration.TimeSpan.TotalSeconds;
                    progressSlider.Value = 0;
                    // Media shorter than one hour shows minutes and seconds; longer media adds
                    // hours. For example, 45 minutes gives 45:00 and 1 h 30 min gives 01:30:00.
                    strTimeFormat = myMedia.NaturalDuration.TimeSpan.TotalHours < 1 ? "mm\\:ss" : "hh\\:mm\\:ss";
                    string strTotalTime = myMedia.NaturalDuration.TimeSpan.ToString(strTimeFormat);
                    totalTimeTxt.Text = strTotalTime;
                    UpdateProgressText();
                    obTimer = new DispatcherTimer();
                    obTimer.Interval = new TimeSpan(0, 0, 1);
                    obTimer.Tick += new EventHandler(ObTimer_Tick);
                    obTimer.Start();
                }
                else
                {
                    // The saved position is static, so it may come from another player instance; a
                    // zero value leaves the position unchanged.
                    if (obCurrentTime.TotalSeconds > 0)
                        myMedia.Position = obCurrentTime;
                    if (obTimer != null && !obTimer.IsEnabled)
                        obTimer.Start();
                }
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "myMedia_MediaOpened");
            }
        }

        private void ObTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Skipping the update while dragging keeps the slider under the mouse, and
                // obCurrentTime is also frozen during the drag.
                if (!isDragging)
                {
                    obCurrentTime = myMedia.Position;
                    progressSlider.Value = obCurrentTime.TotalSeconds;
                    UpdateProgressText();
                }
            }
            catch (Exception obEx)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(obEx.Message, "ObTimer_Tick");
            }
        }

        private void myMedia_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Reaching the end works like pressing stop: the timer halts, the slider and text go
            // back to zero and the play image returns.
            VideoStop();
        }

        private void myMedia_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // On failure, the player controls are hidden and an 18-pixel row shows the error text
            // instead.
            BaseGrid.RowDefinitions[0].Height = new System.Windows.GridLength(0);
            BaseGrid.RowDefinitions[1].Height = new System.Windows.GridLength(18);
            errorTxt.Text = "Error in progress";
            errorTxt.Visibility = Visibility.Visible;
            MainGrid.Visibility = Visibility.Collapsed;

            // If the path names an existing file, it is passed to Process.Start, so the file is
            // opened outside this control.
            if (System.IO.File.Exists(strMainFilePath))
            {
                System.Diagnostics.Process ob = new System.Diagnostics.Process();
                ob.StartInfo.FileName = strMainFilePath;
                ob.Start();
            }
        }
        #endregion
    }
}
