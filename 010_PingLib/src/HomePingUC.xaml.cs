/*
 * Hosts the ping sticker panel: it sends stickers through a popup, receives stickers from a
 * notification client, and keeps a newest-first history of both in a list bound to lstPing. A
 * sticker picked in PingPopUp is reported to the host through IPingSticker and then logged. An
 * incoming sticker is matched against PingLogic's catalog on a worker thread, then handed to the
 * UI thread, which shows a toast, a badge or a floating image and logs it.
 * NotificationSliderContainerGrid.Opacity works as the panel's open flag (1.0 open, 0.9 closed),
 * and lstPing.Tag holds "yes" or "no" for whether the speech synthesizer is free. Calls to the
 * host are skipped while obIPingSticker is null, so InitIPingSticker has to run first for the host
 * to take part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using PingToastMessage = JiveLib.Assets.ToastMessage;

namespace PingLib
{
    /// <summary>
    /// Interaction logic for HomePingUC.xaml
    /// </summary>
    public partial class HomePingUC : UserControl
    {
        #region Class members
        /// <summary>
        /// Owns the sticker catalog and the bound history collection; it is created once in the
        /// constructor and passed to every popup this control opens.
        /// </summary>
        PingLogic obPingLogic = null;
        /// <summary>
        /// The popup that is open now, or null after it closes; GotPingSticker reads it to decide
        /// whether the app has focus.
        /// </summary>
        PingPopUp obPingPopUp = null;
        /// <summary>
        /// Reads sticker text aloud; its state changes control further speaking through
        /// lstPing.Tag.
        /// </summary>
        System.Speech.Synthesis.SpeechSynthesizer synthesizer;
        /// <summary>
        /// Host callbacks for member identity, notification settings, the badge and forwarding of
        /// sent stickers; it is null until InitIPingSticker, and each use checks for null or uses
        /// ?.
        /// </summary>
        IPingSticker obIPingSticker = null;
        /// <summary>
        /// Passed as the second argument of every toast this control shows.
        /// </summary>
        public string strDisplayAppName = "";
        #endregion

        #region Class constructors and destructors
        public HomePingUC()
        {
            InitializeComponent();
            obPingLogic = new PingLogic();
            // Because the list is bound to the ObservableCollection, each AddIOPingData insert
            // appears in the list without further code.
            lstPing.ItemsSource = obPingLogic.lstPingListData;
            synthesizer = new System.Speech.Synthesis.SpeechSynthesizer();
            synthesizer.StateChanged += Synthesizer_StateChanged;
            synthesizer.Volume = 100;
            synthesizer.Rate = 0;
            // Picks the first installed voice for the current UI culture; if there is none, the
            // synthesizer keeps its default voice.
            var voices = synthesizer.GetInstalledVoices(System.Globalization.CultureInfo.CurrentUICulture);
            if (voices.Count > 0)
                synthesizer.SelectVoice(voices[0].VoiceInfo.Name);
        }

        /// <summary>
        /// Maps the synthesizer state onto lstPing.Tag: "no" while speaking or paused, "yes" once
        /// ready; the click handlers only start speech when the tag reads "yes".
        /// </summary>
        private void Synthesizer_StateChanged(object sender, System.Speech.Synthesis.StateChangedEventArgs e)
        {
            try
            {
                if (e.State == System.Speech.Synthesis.SynthesizerState.Paused || e.State == System.Speech.Synthesis.SynthesizerState.Speaking)
                {
                    lstPing.Tag = "no";
                }
                else if (e.State == System.Speech.Synthesis.SynthesizerState.Ready)
                {
                    lstPing.Tag = "yes";
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        #endregion

        #region Class helper methods

        /// <summary>
        /// Stores the host callbacks and the app name used in toasts.
        /// </summary>
        public void InitIPingSticker(IPingSticker obIPingSticker, string strDisplayAppName)
        {
            try
            {
                this.obIPingSticker = obIPingSticker;
                this.strDisplayAppName = strDisplayAppName;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Completed handler for an animation; it hides the host's ping badge when a host is set.
        /// </summary>
        private void DoubleAnimation_Completed_1(object sender, EventArgs e)
        {
            try
            {
                if (obIPingSticker != null)
                    obIPingSticker.ShowPingBadge(false);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void DoubleAnimation_Completed_2(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        #region Other Classes Methods
        /// <summary>
        /// Toggles the panel: opening sets opacity to 1.0 and shows the empty-state stack only when
        /// the history has no entries; otherwise opacity drops back to 0.9.
        /// </summary>
        public void OpenCloseINOUTPingStickerPanel()
        {
            try
            {
                if (NotificationSliderContainerGrid.Opacity != 1.0)
                {
                    NotificationSliderContainerGrid.Opacity = 1.0;
                    if (obPingLogic.lstPingListData.Count > 0)
                    {
                        NoPingStack.Visibility = Visibility.Hidden;
                    }
                    else
                        NoPingStack.Visibility = Visibility.Visible;
                }
                else
                    NotificationSliderContainerGrid.Opacity = 0.9;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        /// <summary>
        /// Opens a PingPopUp for one recipient, placed beside the mouse, modal unless
        /// noNeedToSHowAsDialogue is true. Each call replaces the field with a new popup, and both
        /// handlers are attached before it is shown, so a pick made in a modal popup is handled
        /// while ShowDialog is still waiting.
        /// </summary>
        public void OpenPingUpUp(Window obOwnerWindow,string recipientid, string recipientname, string communityid, string communityname, bool noNeedToSHowAsDialogue)
        {
            try
            {
               
                obPingPopUp = new PingPopUp(obPingLogic, recipientid, recipientname, communityid, communityname, noNeedToSHowAsDialogue);
                obPingPopUp.evtSelectedSticker += ObPingPopUp_evtSelectedSticker;
                obPingPopUp.Closed += ObPingPopUp_Closed;

                obPingPopUp.Owner = obOwnerWindow;

                // The horizontal position is the window's Left plus the mouse X plus 15; if that
                // is not past half the window's width the popup opens to the right, otherwise it
                // is shifted left by its own width. For example, Left 100, mouse X 300 and width
                // 1000 give 415, which is at most 500, so Left becomes 415.
                double dLeftPos = Application.Current.MainWindow.Left + Mouse.GetPosition(Application.Current.MainWindow).X + 15;
                if (dLeftPos <= Application.Current.MainWindow.ActualWidth / 2)
                {
                    obPingPopUp.Left = dLeftPos;
                }
                else
                {
                    obPingPopUp.Left = dLeftPos - obPingPopUp.Width;
                }

                // The vertical position is the window's Top plus the mouse Y plus 30; when the
                // popup would not fit below that, it is moved up by its own height and clamped so
                // it never starts above 0.
                double dTopPos = Application.Current.MainWindow.Top + Mouse.GetPosition(Application.Current.MainWindow).Y + 30;
                if (dTopPos <= Application.Current.MainWindow.ActualHeight - obPingPopUp.Height)
                {
                    obPingPopUp.Top = dTopPos;
                }
                else
                {
                    dTopPos = dTopPos - obPingPopUp.Height;
                    dTopPos = dTopPos < 0 ? 0 : dTopPos;
                    obPingPopUp.Top = dTopPos;
                }

                // ShowDialog blocks here until the popup closes; Show returns at once.
                if (!noNeedToSHowAsDialogue)
                    obPingPopUp.ShowDialog();
                else
                    obPingPopUp.Show();

            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Clearing the field lets GotPingSticker treat the app as unfocused when the main window
        /// is also inactive.
        /// </summary>
        private void ObPingPopUp_Closed(object sender, EventArgs e)
        {
            try
            {
                obPingPopUp = null;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Handles a sticker picked in the popup. The popup supplies the recipient and community
        /// and the host supplies the sender. The host is told through AddNewPingSticker, and an
        /// "out" record goes to the top of the history.
        /// </summary>
        private void ObPingPopUp_evtSelectedSticker(object sender, Data.pingdata e)
        {
            try
            {
                PingPopUp popup = sender as PingPopUp;
                // The record id is the member id followed by a 17-digit UTC timestamp down to
                // milliseconds; with no host set, the id is just the timestamp.
                string id = obIPingSticker?.GetMemberId()  + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
                string image = e.image;
                string authorid = obIPingSticker?.GetMemberId();
                string authorname = obIPingSticker?.GetMemberName();
                string recipientid = popup.recipientid;
                string recipientname = popup.recipientname;
                // A minute-precision UTC stamp in the yyyyMMddHHmm form that AddIOPingData parses
                // back and shows in local time.
                string datetime = DateTime.UtcNow.ToString("yyyyMMddHHmm");
                string communityid = popup.communityid;
                string communityname = popup.communityname;
                // The history text is "Sent to " plus the name plus " of <community> community.",
                // or the name plus "." when there is no community name.
                string text = "Sent to " + recipientname + (!string.IsNullOrEmpty(communityname)? " of " + communityname + " community." : ".");
                string inout = "out";
                
                if (obIPingSticker != null)
                {
                    // e.id is the catalog id of the chosen sticker; "Personal" is passed as a
                    // fixed value.
                    obIPingSticker.AddNewPingSticker(id, e.id, authorid, authorname, communityid, communityname, recipientid, "Personal", datetime);
                }
                obPingLogic.AddIOPingData(id, text, image, authorid, authorname, recipientid, recipientname, datetime, communityid, communityname, inout);
                // Hides the empty-state stack now that the history has at least one entry.
                if (obPingLogic.lstPingListData.Count > 0) NoPingStack.Visibility = Visibility.Hidden;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Entry point for stickers from the notification client. A background thread finds the
        /// catalog entry whose id equals obSticker.si and builds the text. Dispatcher.Invoke then
        /// runs GotPingSticker on the UI thread, and the worker waits until it finishes. A sticker
        /// with no catalog match is dropped and no record is added.
        /// </summary>
        public void OnRecieviedPingSticker(NotificationClientLib.NotificationClient.Data.sticker e)
        {
            try
            {
                System.Threading.Thread obThread = new System.Threading.Thread((parsender) =>
                {
                    try
                    {
                        NotificationClientLib.NotificationClient.Data.sticker obSticker = (parsender) as NotificationClientLib.NotificationClient.Data.sticker;
                        Data.pingdata obPingData = obPingLogic.lstPingData.Find(k => k.id == obSticker.si);
                        if (obPingData != null)
                        {
                            // Catalog texts begin with a space, so this gives obSticker.an, then "
                            // from " and obSticker.cn when cn is set, then a fragment such as " is
                            // busy.".
                            string strText = obSticker.an + (!string.IsNullOrEmpty(obSticker.cn) ? " from " + obSticker.cn : "") + obPingData.text;
                            this.Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    GotPingSticker(obPingData, obSticker, strText);
                                }
                                catch (Exception err)
                                {
                                    Console.WriteLine(err.StackTrace);
                                }
                            });
                        }



                    }
                    catch (Exception err)
                    {
                        Console.WriteLine(err.StackTrace);
                    }
                });
                // Marked as background so a pending lookup does not keep the process alive at
                // exit.
                obThread.IsBackground = true;
                obThread.Start(e);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }



        /// <summary>
        /// Runs on the UI thread. If the main window is minimized, or it and the popup are both
        /// inactive, it shows a toast when the host allows notifications and lights the badge when
        /// the panel is closed. Otherwise, if the panel is closed, a clickable 96x96 image of the
        /// sticker floats up the grid. In every case an "in" record is then logged.
        /// </summary>
        private void GotPingSticker(Data.pingdata obPingData, NotificationClientLib.NotificationClient.Data.sticker obSticker, string strText)
        {
            try
            {
                if (Application.Current.MainWindow.WindowState == WindowState.Minimized || (!Application.Current.MainWindow.IsActive && (obPingPopUp == null || !obPingPopUp.IsActive)))
                {
                    if (obIPingSticker != null && obIPingSticker.isNotificationEnabled())
                    {
                        PingToastMessage.ShowMessage(strText, strDisplayAppName);
                    }
                    if (obIPingSticker != null && NotificationSliderContainerGrid.Opacity != 1.0)
                        obIPingSticker.ShowPingBadge(true);
                }
                else
                {
                    if (NotificationSliderContainerGrid.Opacity != 1.0)
                    {
                        Image img = new Image();
                        img.Tag = strText;
                        img.Height = 96;
                        img.Width = 96;
                        img.VerticalAlignment = VerticalAlignment.Bottom;
                        img.HorizontalAlignment = HorizontalAlignment.Center;
                        // Catalog images are absolute pack URIs, so UriKind.Absolute matches them.
                        img.Source = new BitmapImage(new Uri(obPingData.image, UriKind.Absolute));
                        img.Margin = new Thickness(0, 0, 0, 15);
                        img.Cursor = Cursors.Hand;
                        RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.HighQuality);
                        img.MouseLeftButtonDown += Img_MouseLeftButtonDown;

                        TranslateTransform transform = new TranslateTransform();
                        img.RenderTransform = transform;
                        // The image rises over 5 seconds to 200 px short of the grid's top; with
                        // ActualHeight 600 it ends at Y = -400.
                        DoubleAnimation anim1 = new DoubleAnimation(0, (PingStickerGrid.ActualHeight - 200) * -1, TimeSpan.FromSeconds(5));
                        DoubleAnimation anim2 = null;
                        Random obRandom = new Random();
                        // The horizontal drift changes side with the child count (an odd count
                        // drifts right) and is random in [0, width/2 - 50), floored at 0; a 500 px
                        // wide grid gives 0 to 199 px.
                        if (PingStickerGrid.Children.Count % 2 == 1)
                            anim2 = new DoubleAnimation(0, obRandom.Next(0, Math.Max(0, (int)(PingStickerGrid.ActualWidth / 2) - 50)), TimeSpan.FromSeconds(5));
                        else
                            anim2 = new DoubleAnimation(0, obRandom.Next(0, Math.Max(0, (int)(PingStickerGrid.ActualWidth / 2) - 50)) * -1, TimeSpan.FromSeconds(5));
                        anim1.Completed += Anim1_Completed;
                        // Images are appended, so Children[0] is the oldest floating sticker, the
                        // one Anim1_Completed checks.
                        PingStickerGrid.Children.Add(img);
                        img.RenderTransform.BeginAnimation(TranslateTransform.YProperty, anim1);
                        img.RenderTransform.BeginAnimation(TranslateTransform.XProperty, anim2);
                    }


                }


                // These recipient variables hold the sender's fields from the sticker and are
                // passed in the author slots of AddIOPingData, so the stored record has the sender
                // as author and the local member as recipient.
                string id = obSticker.id;
                string image = obPingData.image;
                string authorid = obIPingSticker?.GetMemberId();
                string authorname = obIPingSticker?.GetMemberName();
                string recipientid = obSticker.ai;
                string recipientname = obSticker.an;
                string datetime = obSticker.dt;
                string communityid = obSticker.ci;
                string communityname = obSticker.cn;
                string text = strText;
                string inout = "in";

                obPingLogic.AddIOPingData(id, text, image, recipientid, recipientname, authorid, authorname, datetime, communityid, communityname, inout);
                if (obPingLogic.lstPingListData.Count > 0) NoPingStack.Visibility = Visibility.Hidden;

            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// After each rise finishes, removes the first floating image only if it has climbed at
        /// least (ActualHeight - 220) px; with ActualHeight 600 that threshold is -380, which a
        /// finished run to -400 passes.
        /// </summary>
        private void Anim1_Completed(object sender, EventArgs e)
        {
            try
            {
                if (PingStickerGrid.Children.Count > 0)
                {
                    if ((PingStickerGrid.Children[0] as Image).RenderTransform.Value.OffsetY <= (PingStickerGrid.ActualHeight - 220) * -1)
                        PingStickerGrid.Children.RemoveAt(0);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Clicking a floating sticker speaks its text when the synthesizer is free, or shows a
        /// wait toast otherwise, then removes the image and opens the panel.
        /// </summary>
        private void Img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = sender as Image;
                string strText = img.Tag.ToString();
                if(!string.IsNullOrEmpty(strText))
                {
                    if(lstPing.Tag.ToString()=="yes")
                    {
                        synthesizer.SpeakAsync(strText);
                    }
                    else
                    {
                        PingToastMessage.ShowMessage("Please wait to finish speech.", strDisplayAppName);
                    }
                }
               
                PingStickerGrid.Children.Remove(img);
                if (NotificationSliderContainerGrid.Opacity != 1.0)
                {

                    NotificationSliderContainerGrid.Opacity = 1.0;

                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Click on a history item's image: it expects the Tag to hold the inoutpingdata record and
        /// speaks that record's text when the synthesizer is free.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lstPing.Tag.ToString() == "yes")
                {
                    Image img = sender as Image;
                    PingLib.Data.inoutpingdata obData = img.Tag as PingLib.Data.inoutpingdata;
                    synthesizer.SpeakAsync(obData.text);
                }
                else
                {
                    PingToastMessage.ShowMessage("Please wait to finish speech.", strDisplayAppName);
                }

            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Closes the panel by setting its opacity back to 0.9.
        /// </summary>
        private void Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                NotificationSliderContainerGrid.Opacity = 0.9;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        /// <summary>
        /// Closes the panel and drops the floating stickers, whose animation targets were fixed
        /// from the grid's size when they started.
        /// </summary>
        public void OnMainWindowsSizeChanged()
        {
            try
            {
                if (NotificationSliderContainerGrid.Opacity == 1.0)
                    NotificationSliderContainerGrid.Opacity = 0.9;

                PingStickerGrid.Children.Clear();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }


        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }


        /// <summary>
        /// Replies to a history item by opening a modal popup addressed to the record's author and
        /// community; for an incoming record that author is the sender.
        /// </summary>
        private void ReplyImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = sender as Image;
                PingLib.Data.inoutpingdata obData = img.Tag as PingLib.Data.inoutpingdata;
                OpenPingUpUp(Application.Current.MainWindow, obData.authorid, obData.authorname, obData.communityid, obData.communityname,false);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        #endregion
        #endregion
    }
}
