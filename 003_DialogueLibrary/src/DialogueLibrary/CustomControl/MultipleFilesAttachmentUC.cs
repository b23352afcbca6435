/*
 * Lets the user gather up to intMaxLimit attachments, either picked files or voice clips recorded
 * through an AudioRecorderUI, in an observable list shown in lstView. It hands that list to
 * listeners through evtSelcetedFiles or evtBack. Files enter through AttachFile, which checks
 * existence, size, name length and the presence of a dot, and uses GetFileType to pick a preview
 * image. After each change the code compares the count with intMaxLimit, collapsing AttachmentWrap
 * once the cap is reached and showing it again below the cap. The first click on the audio icon
 * creates the recorder, CloseAudioRecoder removes it, and its stop event feeds the recorded file
 * into AttachFile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TelleTra;
using System.Windows.Controls;
using System.Windows;
using DialogueUILib;
using DialogueLibrary.Logic;


namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for MultipleFilesAttachmentUC.xaml
    /// </summary>
    public partial class MultipleFilesAttachmentUC : UserControl
    {
        /// <summary>
        /// Both events pass the attachment collection itself as sender and null event args, so
        /// handlers cast sender to read the files.
        /// </summary>
        public event EventHandler evtSelcetedFiles;
        public event EventHandler evtBack;

        /// <summary>
        /// The constructor binds this collection as lstView's ItemsSource, so every Add, Remove or
        /// Clear here shows in the list with no further code.
        /// </summary>
        private ObservableCollection<DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData> lstFiles = new ObservableCollection<DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData>();
        /// <summary>
        /// Non-null only while a recorder is shown; clicks on AudioImg use it to choose between
        /// starting and closing a recording.
        /// </summary>
        public AudioRecorder.AudioRecorderUI obAudioRecoder;
        /// <summary>
        /// Each add path checks this cap before calling AttachFile, and reaching it collapses
        /// AttachmentWrap.
        /// </summary>
        public int intMaxLimit = 25;

        /// <summary>
        /// Copies at most intMaxLimit items from the given list: with 30 items passed, the first 25
        /// are kept, the rest are dropped and the wrap is collapsed.
        /// </summary>
        public MultipleFilesAttachmentUC(List<DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData> lstFiles)
        {
            InitializeComponent();

            foreach (DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData obFiles in lstFiles)
            {
                if (this.lstFiles.Count < intMaxLimit)
                {
                    this.lstFiles.Add(obFiles);
                }
                else
                {
                    break;
                }
            }

            lstView.ItemsSource = this.lstFiles;

            if (this.lstFiles.Count >= intMaxLimit)
            {
                AttachmentWrap.Visibility = Visibility.Collapsed;
            }
            else
                AttachmentWrap.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Stops any running recording before raising evtSelcetedFiles with the current collection.
        /// </summary>
        private void DoneTxt_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (obAudioRecoder != null)
                {
                    obAudioRecoder.StopRecording(true, true);
                }

                evtSelcetedFiles?.Invoke(lstFiles, null);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Attaches the picked files in order until intMaxLimit is hit; with 23 already attached
        /// and 5 picked, only the first 2 reach AttachFile.
        /// </summary>
        private void FileAttachImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Multiselect = true;
                dlg.Filter = "All files (*.*)|*.*|Images (*.BMP;*.JPG;*.PNG)|*.BMP;*.JPG;*.PNG|Animation (*.GIF)|*.GIF|Video (*.MP4;*.MOV;*.AVI;*.3GP;*.FLV;*.M4A)|*.MP4;*.MOV;*.AVI;*.3GP;*.FLV;*.M4A|Audio (*.MP3;*.WAV)|*.MP3;*.WAV|Documents (*.DOC;*.DOCX;*.XLS;*.XLSX;*.PPT;*.PPTX;*.PDF)|*.DOC;*.DOCX;*.XLS;*.XLSX;*.PPT;*.PPTX;*.PDF";

                // ShowDialog returns a nullable bool whose Value is true only when the user
                // confirmed.
                if (dlg.ShowDialog().Value)
                {
                    for (int intLoop = 0; intLoop < dlg.FileNames.Length; intLoop++)
                    {
                        if (lstFiles.Count < intMaxLimit)
                        {
                            // FileNames holds full paths and SafeFileNames the bare names at the
                            // same index.
                            AttachFile(dlg.FileNames[intLoop], dlg.SafeFileNames[intLoop], "File");
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (lstFiles.Count >= intMaxLimit)
                    {
                        AttachmentWrap.Visibility = Visibility.Collapsed;
                    }
                    else
                        AttachmentWrap.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a file only if it exists, is non-empty, is no larger than 104857600 bytes (100 ×
        /// 1024 × 1024), has a name of at most 100 characters and contains a dot. A file that fails
        /// any check is dropped without notice. The method does not check intMaxLimit itself, so
        /// its callers do.
        /// </summary>
        public void AttachFile(string strLocFilePath, string strLocFileName, string strFileType)
        {
            try
            {
                if (System.IO.File.Exists(strLocFilePath))
                {
                    System.IO.FileInfo objFileInfo = new System.IO.FileInfo(strLocFilePath);
                    long lngLocFileSize = objFileInfo.Length;

                    if (lngLocFileSize <= 104857600)
                    {
                        if (lngLocFileSize > 0)
                        {
                            if (strLocFileName.Length <= 100)
                            {
                                string[] strLocSplitFileName = strLocFileName.Split('.');
                                // Splitting on '.' gives more than one part only when the name has
                                // a dot: "report" yields one part and is rejected, while
                                // "report.pdf" yields two.
                                if (strLocSplitFileName.Length > 1)
                                {
                                    string strImagePath = "";

                                    // Image files preview as themselves, and every other file gets
                                    // the shared attach.png icon from the library's image folder.
                                    if (GetFileType(objFileInfo.Extension) == "Image")
                                    {
                                        strImagePath = strLocFilePath;
                                    }
                                    else
                                    {
                                        strImagePath = DialogueLibCommonStaticData.strImagePath + "attach.png";
                                    }

                                    lstFiles.Add(new DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData()
                                    {
                                        name = strLocFileName,
                                        filepath = strLocFilePath,
                                        imagepath = strImagePath
                                    });


                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "AttachFile");
            }
            finally
            {
                // Runs after success, rejection or exception, so the wrap's visibility matches the
                // current count.
                if (lstFiles.Count >= intMaxLimit)
                {
                    AttachmentWrap.Visibility = Visibility.Collapsed;
                }
                else
                    AttachmentWrap.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Maps an extension with its leading dot, as FileInfo.Extension gives it, to a category
        /// name. The lowercased extension is looked up in strLocArrExtension, and the value at the
        /// same position in intLocArrIndex selects the name in strLocArrFileType. For example,
        /// ".JPG" becomes ".jpg" at position 1, intLocArrIndex[1] is 0, and the result is "Image";
        /// ".gif" sits at position 2, whose index 7 gives "Animage".
        /// </summary>
        private string GetFileType(string strContentType)
        {
            string strFileType = "";

            try
            {
                string[] strLocArrFileType = { "Image", "Video", "Audio", "HTML", "Documents", "Drawings", "Text", "Animage" };
                string[] strLocArrExtension = { ".jpeg", ".jpg", ".gif", ".bmp", ".png", ".mp4", ".avi", ".mov", ".mp3", ".wav", ".wma", ".html", ".xml", ".htm", ".doc", ".docx", ".ppt", ".pptx", ".xls", ".xlsx", ".ods", ".pdf", ".3ds", ".dwg", ".dwf", ".txt", ".text" };
                int[] intLocArrIndex = { 0, 0, 7, 0, 0, 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 4, 4, 4, 4, 4, 5, 5, 5, 6, 6 };

                // With a null extension the ?. yields null, and IndexOf returns -1 because no
                // entry is null, so the result is "Others".
                int intLocReplyIndex = Array.IndexOf(strLocArrExtension, strContentType?.ToLowerInvariant());

                if (intLocReplyIndex != -1)
                {
                    strFileType = strLocArrFileType[intLocArrIndex[intLocReplyIndex]];
                }
                else
                {
                    strFileType = "Others";
                }

            }
            catch (Exception)
            {
            }
            return strFileType;
        }

        /// <summary>
        /// Scales the image so its longer side becomes 40 while keeping the aspect ratio: 200 by
        /// 100 gives a ratio of 0.2 and a size of 40 by 20. Equal sides take the height branch.
        /// </summary>
        private static Size GetThumbnailSize(System.Windows.Controls.Image original)
        {
            var origWidth = original.Width;
            var origHeight = original.Height;

            double dblRatio;

            if (origWidth > origHeight)
            {
                dblRatio = (40 / origWidth);
            }
            else
            {
                dblRatio = (40 / origHeight);
            }

            return new Size(origWidth * dblRatio, origHeight * dblRatio);
        }
        #region Voice Message
        /// <summary>
        /// The first click creates, shows and starts a recorder, and the next click closes it
        /// through CloseAudioRecoder(true, false). Clicks do nothing while AudioImg is disabled.
        /// </summary>
        private void AudioImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (AudioImg.IsEnabled)
                {
                    if (obAudioRecoder == null)
                    {
                        obAudioRecoder = new AudioRecorder.AudioRecorderUI();
                        obAudioRecoder.Margin = new Thickness(0, 5, 0, 5);
                        AudioRecoderGrid.Children.Add(obAudioRecoder);
                        AudioRecoderGrid.Visibility = Visibility.Visible;
                        // The stop handler is attached before recording starts, so a stop raised
                        // by the recorder is not missed.
                        obAudioRecoder.evtStop += ObAudioRecoder_evtStop;
                        obAudioRecoder.StartRecodring();
                    }
                    else
                    {
                        CloseAudioRecoder(true, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Entering dims any image to 0.5, and leaving restores 1 only for enabled images, so a
        /// disabled icon keeps the opacity UpdateAudioIconOpacity gave it.
        /// </summary>
        private void Img_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                System.Windows.Controls.Image obImg = sender as System.Windows.Controls.Image;

                if (obImg.IsEnabled) obImg.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Img_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                (sender as System.Windows.Controls.Image).Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A value of exactly 1 enables the audio icon with a tooltip and a hand cursor; any other
        /// value disables it and uses the value as its opacity. Each branch acts only on a change
        /// of state, so repeated calls with the same value do nothing.
        /// </summary>
        public void UpdateAudioIconOpacity(double dbValue)
        {
            try
            {
                if (dbValue == 1)
                {
                    if (AudioImg.IsEnabled == false)
                    {
                        AudioImg.IsEnabled = true;
                        // While the pointer is over the icon, its 0.5 hover opacity is kept until
                        // Img_MouseLeave restores 1.
                        if (AudioImg.IsMouseOver == false) AudioImg.Opacity = dbValue;
                        AudioImg.ToolTip = DialogueLibCommonStaticData.GetText("audiomessagetext", "");
                        AudioImg.Cursor = System.Windows.Input.Cursors.Hand;
                    }
                }
                else
                {
                    if (AudioImg.IsEnabled)
                    {
                        AudioImg.IsEnabled = false;
                        AudioImg.Opacity = dbValue;
                        AudioImg.ToolTip = null;
                        AudioImg.Cursor = System.Windows.Input.Cursors.Arrow;
                    }
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "UpdateAudioIconOpacity");
            }
        }

        /// <summary>
        /// Removes the recorder from the grid and clears the field so the next AudioImg click
        /// creates a new one. StopRecording is called only when blStopAudioRecoder is true, and
        /// blSaveFile is passed on to it.
        /// </summary>
        public void CloseAudioRecoder(bool blStopAudioRecoder, bool blSaveFile)
        {
            try
            {
                if (obAudioRecoder != null)
                {
                    AudioRecoderGrid.Children.Clear();
                    AudioRecoderGrid.Visibility = Visibility.Collapsed;

                    if (blStopAudioRecoder)
                    {
                        obAudioRecoder.StopRecording(blSaveFile, false);
                    }
                    obAudioRecoder = null;
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "CloseAudioRecoder");
            }
        }

        /// <summary>
        /// The recorder passes the recorded file path as sender, and an empty path is reported to
        /// the user as an unavailable microphone.
        /// </summary>
        private void ObAudioRecoder_evtStop(object sender, EventArgs e)
        {
            try
            {
                string strFilePath = sender.ToString();
                // Passes false for stopping because this handler answers the recorder's own stop
                // event.
                CloseAudioRecoder(false, false);

                if (strFilePath.Length > 0)
                {
                    if (lstFiles.Count < intMaxLimit)
                    {
                        // The name is built from the current time and ends in .wav, so it passes
                        // AttachFile's dot check. The cap is checked here because AttachFile does
                        // not check it.
                        AttachFile(strFilePath, "audio_" + DateTime.Now.ToString("yyyyMMddhhmmsssfff") + ".wav", "Audio");
                    }

                    if (lstFiles.Count >= intMaxLimit)
                    {
                        AttachmentWrap.Visibility = Visibility.Collapsed;
                    }
                    else
                        AttachmentWrap.Visibility = Visibility.Visible;
                }
                else
                {
                    MessageBox.Show("Microphone is not available.", DialogueLibCommonStaticData.GetText("logodetail", ""));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// The clicked image's Tag must hold the AttachFileData item to remove, and dropping below
        /// the cap shows the wrap again.
        /// </summary>
        private void RemoveImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Controls.Image obImg = sender as System.Windows.Controls.Image;

                DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData obData = obImg.Tag as DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData;
                lstFiles.Remove(obData);

                if (lstFiles.Count >= intMaxLimit)
                {
                    AttachmentWrap.Visibility = Visibility.Collapsed;
                }
                else
                    AttachmentWrap.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        private void CancelTxt_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {

                MessageBoxResult objMsgBoxResult = MessageBox.Show("Confirm Clear files?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (objMsgBoxResult == MessageBoxResult.Yes)
                {
                    // After clearing, the count is 0, so the wrap is shown unless intMaxLimit has
                    // been set to 0 or below.
                    lstFiles.Clear();
                    if (lstFiles.Count >= intMaxLimit)
                    {
                        AttachmentWrap.Visibility = Visibility.Collapsed;
                    }
                    else
                        AttachmentWrap.Visibility = Visibility.Visible;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Works like the done handler but raises evtBack: it still stops any recording and passes
        /// the current collection.
        /// </summary>
        private void BackImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (obAudioRecoder != null)
                {
                    obAudioRecoder.StopRecording(true, true);
                }

                evtBack?.Invoke(lstFiles, null);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
