/*
 * Shows a message's text in a user control and saves it to a file the user picks, optionally
 * zipping attached files beside it. The constructor stores the text, the attachment list, the file
 * type label and the extension. The done handler opens a save dialog and then writes the file on a
 * background thread. For the "Text" type it writes the raw text; for any other type it uses
 * WriteMessageExcelFile, whose own attachment list replaces the one supplied. Two events report
 * progress: evtShowProgress carries true or false as its sender, and evtBack returns to the
 * previous screen.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using DialogueLibrary.Logic;
using DialogueLibrary.CustomControl;
using DialogueLibrary.CustomControl.Message.Logic;
using System.Diagnostics;
using System.Threading;
using GalveLio;
using System.IO;
using DialogueLibrary.Message.Logic;
using System.ComponentModel.Composition;
using System.IO.Compression;
using DialogueLibrary.Message;
using Microsoft.Win32;

namespace DialogueLibrary.Message
{
    /// <summary>
    /// Interaction logic for SaveMessageAsText.xaml
    /// </summary>
    public partial class SaveMessageAsText : UserControl
    {
        /// <summary>
        /// Stored by the constructor but never read in this class.
        /// </summary>
        private DialogueLibrary.Logic.DialogueLibCommonFunction obCommonFun;
        public event EventHandler evtBack;
        public event EventHandler evtShowProgress;

        private List<SaveFileData> lstSaveFiles = null;
        private string strMessageText = "";
        private string strExtension = "";
        private string strFileType = "";
        /// <summary>
        /// Handed to WriteMessageExcelFile when the chosen type is not "Text".
        /// </summary>
        private MessageLogic obMessageLogic = null;

        /// <summary>
        /// strFileType serves as the dialog filter label and also chooses the writer, so only the
        /// exact value "Text" selects plain-text output.
        /// </summary>
        public SaveMessageAsText(MessageLogic obMessagesLogic, string strMessageText, List<SaveFileData> lstSaveFiles, string strFileType, string strExtension, DialogueLibCommonFunction obCommonFun)
        {
            InitializeComponent();

            obMessageLogic = obMessagesLogic;

            this.strMessageText = strMessageText;
            this.lstSaveFiles = lstSaveFiles;
            this.strExtension = strExtension;
            this.strFileType = strFileType;
            this.obCommonFun = obCommonFun;

            MessagesTxt.Text = strMessageText;
            // The placeholder is removed first so the generated name shows as real text.
            this.FileNameTxt.removePlaceHolder();
            this.FileNameTxt.Text = "Message_" + DateTime.Now.ToString("yyyyMMddhhmmsss") + strExtension;
            // The attachment checkbox is shown and pre-ticked only when there is at least one
            // attachment, so it stays hidden and unticked for a null or empty list.
            if (lstSaveFiles != null && lstSaveFiles.Count > 0)
            {
                this.SaveAttachFileChb.IsChecked = true;
                this.SaveAttachFileChb.Visibility = Visibility.Visible;
            }
            else
            {
                this.SaveAttachFileChb.IsChecked = false;
                this.SaveAttachFileChb.Visibility = Visibility.Collapsed;
            }
        }

        // event handler for clicking on done
        private void DoneGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string file = FileNameTxt.Text;
                // A name the user has cleared falls back to a freshly timestamped one.
                file = file.Length > 0 ? file : "Message_" + DateTime.Now.ToString("yyyyMMddhhmmss") + strExtension;
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // With strFileType "Text" and strExtension ".txt" this builds the filter "Text
                // (*.txt)|*.txt".
                saveFileDialog.Filter = strFileType + " (*" + strExtension + ")|*" + strExtension;
                saveFileDialog.DefaultExt = strExtension;
                saveFileDialog.FileName = file;

                if (saveFileDialog.ShowDialog() == true)
                {
                    // The checkbox is read here on the UI thread, because the worker thread below
                    // cannot touch WPF controls directly.
                    bool isSaveFiles = (bool)SaveAttachFileChb.IsChecked;
                    evtShowProgress?.Invoke(true, null);

                    // The write runs off the UI thread so a large export does not freeze the
                    // window while the progress indicator shows.
                    Thread thread = new Thread(() =>
                    {
                        try
                        {
                            string path = saveFileDialog.FileName;
                            if (strFileType == "Text")
                            {
                                File.WriteAllText(path, strMessageText);
                            }
                            else
                            {
                                WriteMessageExcelFile objExcel = new WriteMessageExcelFile(obMessageLogic, path, true);

                                // The stored list, which the caller passed in, is emptied and
                                // replaced with the attachment list the Excel writer gathered.
                                lstSaveFiles?.Clear();
                                lstSaveFiles = objExcel.lstSaveFiles;
                            }

                            if (isSaveFiles && lstSaveFiles != null && lstSaveFiles.Count > 0)
                            {
                                FileInfo fi = new FileInfo(path);
                                string strDirectoryPath = fi.DirectoryName;
                                // A root folder such as "C:\" already ends in a separator, so no
                                // second backslash is added there.
                                if (strDirectoryPath.Substring(strDirectoryPath.Length - 1, 1) != "\\")
                                {
                                    strDirectoryPath += "\\";
                                }
                                // The base name is the text before the first dot, so
                                // "Report.v2.csv" gives "Report" and the archive becomes
                                // "Report.zip".
                                string[] strFileName = fi.Name.Split('.');
                                string strBackUPFilName = "";
                                if (strFileName.Length > 0)
                                {
                                    strBackUPFilName = strFileName[0];
                                }
                                else
                                {
                                    strBackUPFilName = "MessagesFiles_" + DateTime.Now.ToString("yyyyMMddhhmmss");
                                }
                                string fileZip = strBackUPFilName + ".zip";
                                // ZipArchiveMode.Create fails if the archive already exists, so
                                // any old zip is deleted first; File.Delete does not throw when
                                // the file is absent.
                                File.Delete(strDirectoryPath + fileZip);
                                //store all message files into the zip
                                using (var obZipFile = ZipFile.Open(strDirectoryPath + fileZip, ZipArchiveMode.Create))
                                {
                                    foreach (SaveFileData objFileData in lstSaveFiles)
                                    {
                                        //check messagefiles exist or not
                                        try
                                        {
                                            // Missing files are skipped, and the per-entry catch
                                            // keeps one unreadable file from aborting the whole
                                            // archive.
                                            if (File.Exists(objFileData.strPath))
                                            {
                                                obZipFile.CreateEntryFromFile(objFileData.strPath, objFileData.strFileName);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }

                                    }
                                }

                            }
                        }
                        catch (Exception exc)
                        {
                            Console.WriteLine(exc.StackTrace);
                            // The error box is marshalled to the UI thread through the Dispatcher,
                            // since MessageBox cannot be shown from this worker thread.
                            Dispatcher.Invoke(new Action(() => MessageBox.Show(exc.Message, saveFileDialog.FileName)));
                        }
                        finally
                        {
                            // These events fire on the worker thread whether the save succeeded or
                            // failed, so their handlers must dispatch any UI work themselves.
                            evtShowProgress?.Invoke(false, null);
                            evtBack?.Invoke(null, null);
                        }
                    });
                    // As a background thread it does not keep the process alive if the application
                    // closes mid-save.
                    thread.IsBackground = true;
                    thread.Start();
                }
                else
                {
                    // A cancelled dialog still raises evtBack, which returns to the previous
                    // screen.
                    evtBack?.Invoke(null, null); //navigating to save options form if csv/text file not saved
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Back-Button-Click
        /// <summary>
        /// Returns to the previous screen without saving anything.
        /// </summary>
        private void BackImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                evtBack?.Invoke(null, null);//to to previous screen
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
        }
        #endregion
    }
}
