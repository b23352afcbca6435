using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dialogue.Library;
using TelleTra;
using NotificationClientLib;
using System.Reflection;
using DialogueLibrary.Logic;
using System;

namespace Dialogue
{
    /// <summary>
    /// Interaction logic for CallNotification.xaml
    /// </summary>
    public partial class CallNotification : Window
    {
        #region declarations
        public NotificationClientLib.notifydata obEventData = null;
        public event EventHandler evtClose;

        public event EventHandler<NotificationClientLib.notifydata> evtAcceptCall;

        public event EventHandler<NotificationClientLib.notifydata> evtDeclineCall;

        public event EventHandler<NotificationClientLib.notifydata> evtMissedCall;
        #endregion

        System.Windows.Media.MediaPlayer ringtone = null;
        System.Windows.Threading.DispatcherTimer dicTimer = null;
        string strMemberImage = "";
        bool clicked = false;//used for moving notifiation window
        bool isMax = false;
        System.Windows.Point lmAbs = new System.Windows.Point();
        string strLastState = "";
        #region ctor
        public CallNotification(NotificationClientLib.notifydata obEventData, string strMemberImage)
        {
            InitializeComponent();
            if (CytazaStaticData.obSettingDetails.strRingtoneName == null)
            {
                CytazaStaticData.obSettingDetails.strRingtoneName = "ringtone.mp3";
                CytazaStaticData.obSettingDetails.isRingtoneEnable = true;
                CytazaStaticData.obSettingDetails.dbRingtoneVolume = 1.0;
            }
            if (CytazaStaticData.obSettingDetails.isRingtoneEnable)
            {
                CallMuteImg.Visibility = Visibility.Visible;
            }
            else
            {
                CallMuteImg.Visibility = Visibility.Collapsed;
            }
            this.obEventData = obEventData;
            CallingNameTxt.Text = obEventData.otherdata["callername"];
            this.strMemberImage = strMemberImage;
            if (strMemberImage != null && strMemberImage.Length > 0)
            {
                if (strMemberImage.Contains("pack://application:"))
                {
                    ProfileImg.Source = Dialogue.Library.DialogueCommonFunction.GetInstance().ChangeImage1(strMemberImage);
                }
                else
                {
                    ProfileImg.Source = Dialogue.Library.DialogueCommonFunction.GetInstance().ChangeImage(strMemberImage);
                }
            }
        }
        #endregion
        #region Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                
                string path = CytazaStaticData.strBasePath + CytazaStaticData.obSettingDetails.strRingtoneName;
                if (!File.Exists(path))
                {
                    string packpath = "pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/" + CytazaStaticData.obSettingDetails.strRingtoneName;
                    string[] arr = Assembly.GetExecutingAssembly().GetManifestResourceNames();
                    using (Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream("Dialogue.Resources." + CytazaStaticData.obSettingDetails.strRingtoneName))
                    {
                        using (Stream output = new FileStream(path, FileMode.Create, System.IO.FileAccess.Write))
                        {
                            input.CopyTo(output);
                        }
                    }
                }
                if (CytazaStaticData.obSettingDetails.isRingtoneEnable && File.Exists(path))
                {
                    ringtone = new System.Windows.Media.MediaPlayer();
                    ringtone.Open(new System.Uri(path, UriKind.RelativeOrAbsolute));
                    ringtone.MediaOpened += new EventHandler(Ringtone_MediaOpened);
                    ringtone.MediaEnded += new EventHandler(Ringtone_MediaEnded);
                    ringtone.MediaFailed += new EventHandler<ExceptionEventArgs>(Ringtone_MediaFailed1);
                    ringtone.Volume = CytazaStaticData.obSettingDetails.dbRingtoneVolume;
                    ringtone.Play();
                }

                dicTimer = new System.Windows.Threading.DispatcherTimer();
                dicTimer.Interval = TimeSpan.FromMinutes(0.5);
                dicTimer.Tick += new EventHandler(DicTimer_Tick);
                dicTimer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DicTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                dicTimer.Stop();
                evtMissedCall?.Invoke(null, this.obEventData);
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Ringtone_MediaFailed1(object sender, ExceptionEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Ringtone_MediaEnded(object sender, EventArgs e)
        {
            try
            {
                if (ringtone != null)
                {
                    ringtone.Stop();
                    ringtone.Play();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Ringtone_MediaOpened(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AcceptCallImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                evtAcceptCall?.Invoke(this.strMemberImage, this.obEventData);
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DeclineCallImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                evtDeclineCall?.Invoke(null, this.obEventData);
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MoveGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                clicked = true;
                //used to move notification window
                lmAbs = e.GetPosition(this);
                lmAbs.Y = System.Convert.ToInt16(this.Top) + lmAbs.Y;
                lmAbs.X = System.Convert.ToInt16(this.Left) + lmAbs.X;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MoveGrid_MouseUp(object sender, MouseButtonEventArgs e)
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

        private void MoveGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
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

        private void CallMuteImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (CallMuteImg.ToolTip.ToString() == "Mute")
                {
                    CallMuteImg.ToolTip = "Unmute";
                    Dialogue.Library.DialogueCommonFunction.GetInstance().ChangeImage("callmute.png", CallMuteImg);
                    if (ringtone != null)
                    {
                        ringtone.Volume = 0.0;
                    }
                }
                else
                {
                    CallMuteImg.ToolTip = "Mute";
                    Dialogue.Library.DialogueCommonFunction.GetInstance().ChangeImage("callunmute.png", CallMuteImg);
                    if (ringtone != null)
                    {
                        ringtone.Volume = CytazaStaticData.obSettingDetails.dbRingtoneVolume;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MoveGrid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (clicked)
                {
                    System.Windows.Point lmNewAbs = e.GetPosition(this);
                    System.Windows.Point lmNewOff = new System.Windows.Point();
                    lmNewOff.X = System.Convert.ToInt16(this.Left) + lmNewAbs.X;
                    lmNewOff.Y = System.Convert.ToInt16(this.Top) + lmNewAbs.Y;
                    double hOff = this.Left + (lmNewOff.X - lmAbs.X);
                    double vOff = this.Top + (lmNewOff.Y - lmAbs.Y);
                    //setting old offset with new offset to define next position.
                    this.Left = hOff;
                    this.Top = vOff;
                    lmAbs = lmNewOff;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ringtone != null)
                {
                    ringtone.Stop();
                }
                if (dicTimer != null)
                    dicTimer.Stop();
                evtClose?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
