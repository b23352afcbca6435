/*
 * Downloads message attachments from the web service, either on demand or through a queue of
 * message codes that a background worker drains. After a download, each file is marked for
 * viewing, kept where it was downloaded, or copied to the user's download folder. AddDownloadQueue
 * uses the auto-download setting, file type, size and connection value to decide whether a code
 * joins the queue, and onThreadDownload starts the worker that calls DownloadFun for each entry.
 * DownloadFun shows the progress UI through the callback interface and runs StartDownload1 in line
 * or StartDownload on its own thread; both end in CallBackDownload, which runs CloseDia on the
 * dispatcher. CloseDia hides the UI, updates the message's download fields, saves the message file
 * under the MessageLogic monitor and deletes files from failed downloads.
 */
using BinaryFormating = TelleTra.Logic.BinaryFormating;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using MessageBox = DialogueLibrary.Logic.DialogueLibMessageBox;
using System.IO;
using System.IO.Compression;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.CustomControl;
using DialogueLibrary.CustomControl.Message;
using DialogueLibrary.Logic;
using System.Security.Cryptography;
using System.Linq;
/**For the download and display of files and image icons.**/
namespace DialogueLibrary.Message.Logic
{
    public class DownloadFileLogic
    {
        /// <summary>
        /// Taken from the MessageLogic passed to the constructor; supplies the connection value,
        /// the message lookup by code and target file names.
        /// </summary>
        private DialogueLibCommonFunction obCommonFun;
        /// <summary>
        /// Callback the owning view implements: UpdateDownloadUI is called with true and the
        /// WebServiceAPI instance before a download starts, and with false and a null service when
        /// CloseDia finishes.
        /// </summary>
        public interface DownloadFileLogicInterface
        {
            void UpdateDownloadUI(bool blVisible, WebServiceAPI obWSA, NewMessageDetails1 obMsgDt);
        }
        /// <summary>
        /// CloseDia checks this for null before use; the call in DownloadFun relies on its own
        /// try/catch instead.
        /// </summary>
        private DownloadFileLogicInterface obDownloadFileLogicInterface;

        /// <summary>
        /// Carries the web service's progress events, forwarded unchanged by ProgressDownloadDia;
        /// handlers run on whichever thread raised the original event.
        /// </summary>
        public event EventHandler<ProgressEventArgs> evtShowProgress;
        private MessageLogic obMessageLogic = null;
        /// <summary>
        /// Queue worker; onThreadDownload replaces it only when it is null or has finished, so a
        /// running worker keeps draining codes added after it started.
        /// </summary>
        public Thread obThreadDownload;
        /// <summary>
        /// Message codes waiting for auto-download, always taken from index 0; DownloadFun can move
        /// an entry to the front and CloseDia removes entries by message id.
        /// </summary>
        private List<String> lstDownloadFileQueue = new List<string>();

        /// <summary>
        /// Downloads are skipped entirely when this is MessagesType.localarchive.
        /// </summary>
        private MessagesType obMessageType;
        
        /// <summary>
        /// obMessageLogic must not be null because its obCommonFun is read here; the interface
        /// argument may be null.
        /// </summary>
        public DownloadFileLogic(MessageLogic obMessageLogic, DownloadFileLogicInterface obOpenFileInterface, MessagesType obMessageType)
        {
            this.obMessageType = obMessageType;
            this.obMessageLogic = obMessageLogic;
            this.obCommonFun = obMessageLogic.obCommonFun;
            InitializeOpenFileInterface(obOpenFileInterface);
        }
        /// <summary>
        /// Starts the queue worker only when the connection value is non-zero and the queue has
        /// entries; the dispatcher is handed on so UI callbacks run on the UI thread. While the
        /// worker is alive nothing happens, since its loop picks up newly added codes.
        /// </summary>
        public void onThreadDownload(System.Windows.Threading.Dispatcher dispatcher)
        {
            try
            {
                int intInternet = obCommonFun.GetInternetValue();
                if (intInternet != 0)
                {
                    if (lstDownloadFileQueue.Count > 0)
                    {
                        if (obThreadDownload == null) // condition added to avoid thread reinitialization for every new messageposted
                        {
                            obThreadDownload = new Thread(new ThreadStart(delegate
                            {
                                DownloadFileInThread(dispatcher);
                            }));
                            // Background thread, so an unfinished queue does not keep the process
                            // alive on exit.
                            obThreadDownload.IsBackground = true;
                            obThreadDownload.Start();
                        }
                        else if (!obThreadDownload.IsAlive)// condition added to avoid thread reinitialization for every new messageposted
                        {
                            obThreadDownload = new Thread(new ThreadStart(delegate
                            {
                                DownloadFileInThread(dispatcher);
                            }));
                            obThreadDownload.IsBackground = true;
                            obThreadDownload.Start();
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
        /// Drains the queue head first while obMessageLogic.blSignout is true, the connection value
        /// is non-zero and entries remain. The connection value is read again after every entry, so
        /// losing the connection stops the loop and leaves the remaining codes for the next
        /// onThreadDownload call.
        /// </summary>
        private void DownloadFileInThread(System.Windows.Threading.Dispatcher dispatcher)
        {
            try
            {
                int intInternet = obCommonFun.GetInternetValue();
                while (obMessageLogic.blSignout && intInternet != 0 && lstDownloadFileQueue.Count > 0)
                {
                    string msgCode = lstDownloadFileQueue[0];
                    // Looks up the message for this code in the shared message list; a null result
                    // drops the code in the else branch below.
                    NewMessageDetails1 newMesgDet = obCommonFun.GetMessageAccordingToMessageCode(obMessageLogic.lstMsgDetails, msgCode, obMessageLogic);
                    if (newMesgDet != null)
                    {
                        // Only messages neither downloaded (intDownload 0) nor in progress
                        // (intDownloadProgress 0) are fetched; any other state just removes the
                        // code.
                        if (newMesgDet != null && newMesgDet.intDownload == 0 && newMesgDet.intDownloadProgress == 0)
                        {
                            int intQueueReturn = 0;
                            // Runs as a new automatic download with intDisplayFile 0, so
                            // DownloadFun downloads synchronously on this worker thread and
                            // returns 1 only when CloseDia saved the file.
                            intQueueReturn = DownloadFun(true, 0, newMesgDet, true, dispatcher);
                            // A return of 1 means success, and a progress still at 0 means
                            // DownloadFun started no download. Otherwise the code stays at the
                            // head, and the next pass removes it through the else branch unless
                            // both download fields are back to 0.
                            if (intQueueReturn == 1 || newMesgDet.intDownloadProgress == 0)
                            {
                                lstDownloadFileQueue.Remove(msgCode);
                            }
                        }
                        else
                        {
                            lstDownloadFileQueue.Remove(msgCode);
                        }
                        intInternet = obCommonFun.GetInternetValue();
                    }
                    else
                    {
                        lstDownloadFileQueue.Remove(msgCode);
                        intInternet = obCommonFun.GetInternetValue();
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Queues a message code only when the setting string contains "On", the file type, a
        /// connection type matching the current connection value, and, for files over the size
        /// limit, "LargeFile". Matching is by substring, so each token only has to appear somewhere
        /// in the setting.
        /// </summary>
        public void AddDownloadQueue(string strSetting, string strMessgeCode, string strAutoDownloadFileType, int intAutoDownloadFileSize)
        {
            try
            {
                // A missing setting is replaced by the default, which is also serialised to the
                // member's settings file so later calls read it.
                if (strSetting == null)
                {
                    strSetting = DialogueLibCommonStaticData.strDefaultAutoDownloadSetting;
                    DialogueLibCommonStaticData.obSettingDetails.strAutoDownload = strSetting;
                    BinaryFormating obBf = new BinaryFormating();
                    obBf.BinaryFormatingSerializing(DialogueLibCommonStaticData.obSettingDetails, DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strSettingFileName);
                }
                bool blOnSetting, blFileTypeSetting, blConnectTypeWifiSetting, blConnectTypeMobileSetting, blLargeFileSetting, blConnect;
                blOnSetting = false;
                blFileTypeSetting = false;
                blConnectTypeWifiSetting = false;
                blConnectTypeMobileSetting = false;
                blLargeFileSetting = false;
                blConnect = false;
                blOnSetting = strSetting.Contains("On");
                if (blOnSetting)
                {
                    blFileTypeSetting = strSetting.Contains(strAutoDownloadFileType);
                    blConnectTypeWifiSetting = strSetting.Contains("WiFi");
                    blConnectTypeMobileSetting = strSetting.Contains("MobileData");
                    blLargeFileSetting = strSetting.Contains("LargeFile");

                    blConnect = false;
                    int intInternet = obCommonFun.GetInternetValue();

                    // Files of at most 3145728 bytes (3 × 1024 × 1024) pass the size check without
                    // "LargeFile": a 1,000,000-byte file passes, while a 5,000,000-byte file
                    // passes only if the setting contains "LargeFile".
                    if(!blLargeFileSetting && !(intAutoDownloadFileSize > 3145728))
                    {
                        blLargeFileSetting = true;
                    }

                    // With both connection types any positive connection value allows queuing;
                    // with one type the value must be 1; with neither, blConnect stays false and
                    // nothing is queued.
                    if (blConnectTypeWifiSetting && blConnectTypeMobileSetting)
                    {
                        blConnect = intInternet > 0;
                    }
                    else if (blConnectTypeWifiSetting)
                    {
                        blConnect = intInternet == 1;
                    }
                    else if (blConnectTypeMobileSetting)
                    {
                        blConnect = intInternet == 1;
                    }
                    // Example: a setting containing "On", "Image" and "WiFi", file type "Image",
                    // size 2,000,000 bytes and connection value 1 makes all three flags true and
                    // the code is queued; with connection value 2 it is not.
                    if (blFileTypeSetting & blLargeFileSetting & blConnect)
                        lstDownloadFileQueue.Add(strMessgeCode);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Handles one message's attachment for download, viewing or manual save, and acts only
        /// when intMsgStatus is 2 and fl is "Yes". With intDownload 0 it starts a download: in line
        /// when intDisplayFile is 0, returning CloseDia's status, otherwise through the queue or a
        /// new thread, returning 0. With a non-zero intDownload the file is already local, so only
        /// the view flag or the copy-out is handled. Any exception runs CloseDia's failure path.
        /// </summary>
        public int DownloadFun(bool newDownload, int intDisplayFile, NewMessageDetails1 obMsgDt, bool blAutoDownload, System.Windows.Threading.Dispatcher dispatcher)
        {
            /// update database when download successful
            int intStatus = 0;
            int intLineNo = 0;
            string strFileNameExExf = "";
            int intPerStopDownload;//to know before download the progres value which is used to remove the items from queue.
            string strFileName;
            try
            {
                #region Download Button Click
                /// Download the Corresposing file and update into database
                if (obMsgDt.intMsgStatus == 2 && obMsgDt.fl == "Yes")
                {
                    intPerStopDownload = obMsgDt.intDownload;
                    // Local path for the attachment as given by MessageLogic: the download target
                    // when not yet downloaded, and the copy source when it is.
                    strFileName = obMessageLogic.GetFileAvailable(obMsgDt);
                    
                    if (obMsgDt.intDownload == 0)
                    {

                        // Local archive messages are never fetched, and file names of one
                        // character or fewer are skipped.
                        if (obMessageType != MessagesType.localarchive && strFileName.Length > 1)//will not work for the filename , which may contain of just spaces
                        {
                            strFileNameExExf = strFileName;
                            WebServiceAPI objWSA = new WebServiceAPI();

                            // Invoke blocks until the UI shows the downloading state, so the
                            // progress display is in place before the transfer starts.
                            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                try
                                {
                                    obDownloadFileLogicInterface.UpdateDownloadUI(true, objWSA, obMsgDt);//Please wait .. File Downloading..DS
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                            if (intDisplayFile == 0)
                            {
                                // Marks the message as in progress before the synchronous
                                // download; the queue worker reads this field to decide whether to
                                // remove the code.
                                obMsgDt.intDownloadProgress = 1;
                                intStatus = StartDownload1(newDownload, strFileNameExExf, obMsgDt, intDisplayFile, objWSA, blAutoDownload, dispatcher);
                            }
                            else
                            {
                                // If the message id is already queued somewhere after the head, it
                                // is moved to the front so the worker fetches it next; if it is at
                                // the head or not queued, a separate thread downloads it at once.
                                bool bl = lstDownloadFileQueue.IndexOf(obMsgDt.id) > 0 ? lstDownloadFileQueue.Remove(obMsgDt.id) : false;
                                if (bl)
                                {
                                    lstDownloadFileQueue.Insert(0, obMsgDt.id);
                                }
                                else
                                {
                                    var thrd = new Thread(() => StartDownload(newDownload, strFileNameExExf, obMsgDt, intDisplayFile, objWSA, blAutoDownload, dispatcher));
                                    thrd.IsBackground = true;
                                    thrd.Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Already downloaded: a view-only request just flags the message for
                        // display.
                        if (newDownload == false && intDisplayFile == 1)
                        {
                            obMsgDt.blViewFile = true;
                        }
                        else if (blAutoDownload == false)
                        {
                            // intDownload 1 marks a file that is held locally but not yet copied
                            // out; SaveFileToUserChossedFolder sets it to 2 after copying, and the
                            // message file is then saved while MessageLogic's monitor is held.
                            if (obMsgDt.intDownload == 1)
                            {
                                SaveFileToUserChossedFolder(strFileName, obMsgDt);
                                obMessageLogic.EnterMonitorMessageList("Enter Write DownloadFun");
                                try
                                {
                                    obMessageLogic.WriteMessageFile();
                                }
                                finally
                                {
                                    obMessageLogic.ExitMonitorMessageList("Exit Write DownloadFun");
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Error path: CloseDia runs with progress 0, so it hides the UI and deletes any
                // partial file, while the stop flag 1 leaves the code in the queue.
                if(DialogueLibCommonStaticData.blDisplayException)MessageBox.Show(ex.Message + "---- Line No -----" + intLineNo, "onAttachClick");
                dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    CloseDia(0, 0, newDownload, strFileNameExExf, obMsgDt, blAutoDownload, 1, dispatcher);
                }));
            }
            return intStatus;
        }
        /// <summary>
        /// Copies an existing local file out for the user and sets intDownload to 2. With
        /// intDownloadFolderType below 2 the file goes to the configured download folder and
        /// overwrites a file of the same name; otherwise a save dialog asks for the target. Nothing
        /// happens if the source file is missing or the dialog is cancelled.
        /// </summary>
        private void SaveFileToUserChossedFolder(string strFilePath, NewMessageDetails1 obMsgDt)
        {
            try
            {
                if (File.Exists(strFilePath))
                {
                    string destinationPath = "";
                    if (DialogueLibCommonStaticData.obSettingDetails.intDownloadFolderType < 2)
                    {
                        destinationPath = obCommonFun.FileName(DialogueLibCommonStaticData.obSettingDetails.strDownloadFolder, obMsgDt.strOrignalFileName);
                        obMsgDt.intDownload = 2;
                        File.Copy(strFilePath, destinationPath, true);
                    }
                    else
                    {
                        Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                        FileInfo FI = new FileInfo(strFilePath); //For ex filename.ext
                        string ext = FI.Extension;
                        // Example: ft "Image" with extension ".png" gives the filter "Image
                        // (*.png)|*.png".
                        dlg.Filter = (obMsgDt.ft) + " (*" + ext + ")|*" + ext;
                        dlg.DefaultExt = ext; // Default file extension
                        dlg.FileName = obMsgDt.strOrignalFileName;
                    
                        // ShowDialog returns a nullable bool, so only an explicit true counts as
                        // confirmation.
                        if (dlg.ShowDialog() == true)
                        {
                            // Save document
                            destinationPath = dlg.FileName;
                            obCommonFun.FileName(dlg.FileName,obMsgDt.strOrignalFileName);
                            obMsgDt.intDownload = 2;
                            File.Copy(strFilePath, destinationPath, true);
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
        /// Synchronous download used by DownloadFun when intDisplayFile is 0. It subscribes the
        /// progress relay, builds the messagefile URL from the "newbase" base URL, the session
        /// status and ref set to the message id, downloads into strDownLoadFileName, and returns
        /// CallBackDownload's status: 1 on success, 0 otherwise.
        /// </summary>
        private int StartDownload1(bool blDownload, string strDownLoadFileName, NewMessageDetails1 obMsgDt, int intDisplayFile, WebServiceAPI objWSA, bool blAutoDownload,System.Windows.Threading.Dispatcher dispatcher)
        {
            int intStatus = 0;
            try
            {
                int intInternet = obCommonFun.GetInternetValue();
                objWSA.evtDownProgress += new EventHandler<ProgressEventArgs>(ProgressDownloadDia);//for displaying the download progress percentage
                string requestUri = objWSA.GetNewURL(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "messagefile", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, ((new string[] { "ref", obMsgDt.id })));
                int intProgress = 0;
                int intStopDownload = 1;//to know before download the progres value which is used to remove the items from queue.
                // Final progress and the stop flag come back through the ref parameters; CloseDia
                // treats any progress other than 100 as failure.
                objWSA.DownloadFileMessage(requestUri, strDownLoadFileName, ref intProgress, intInternet, obMsgDt, ref intStopDownload);
                intStatus = CallBackDownload(intProgress, intDisplayFile, blDownload, strDownLoadFileName, obMsgDt, blAutoDownload, intStopDownload, dispatcher);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "StartDownload");
            }
            return intStatus;
        }
        /// <summary>
        /// Same steps as StartDownload1, but run on its own thread from DownloadFun, so the status
        /// is discarded and the outcome is visible only through CloseDia's updates.
        /// </summary>
        private void StartDownload(bool blDownload, string strDownLoadFileName, NewMessageDetails1 obMsgDt, int intDisplayFile, WebServiceAPI objWSA, bool blAutoDownload, System.Windows.Threading.Dispatcher dispatcher)
        {
            try
            {
                int intInternet = obCommonFun.GetInternetValue();
                objWSA.evtDownProgress += new EventHandler<ProgressEventArgs>(ProgressDownloadDia);//for displaying the download progress percentage
                string requestUri = objWSA.GetNewURL(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "messagefile", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, ((new string[] { "ref", obMsgDt.id })));
                int intProgress = 0;
                int intStopDownload = 1;//to know before download the progres value which is used to remove the items from queue.
                objWSA.DownloadFileMessage(requestUri, strDownLoadFileName, ref intProgress, intInternet, obMsgDt, ref intStopDownload);
                CallBackDownload(intProgress, intDisplayFile, blDownload, strDownLoadFileName, obMsgDt, blAutoDownload, intStopDownload, dispatcher);
            }
            catch (Exception ex)
            {
                if(DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "StartDownload");
            }
        }
        /// <summary>
        /// Relays each web service progress event to evtShowProgress with the original sender.
        /// </summary>
        private void ProgressDownloadDia(object sender, ProgressEventArgs e)
        {
            try
            {
                evtShowProgress?.Invoke(sender,e);//for showing progress of file download
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "CloseDia");
            }
        }
        /// <summary>
        /// Runs CloseDia on the dispatcher thread; Invoke waits for it, so the status captured in
        /// the delegate is set before this method returns. If that throws, CloseDia runs again with
        /// progress 0 to take the failure path.
        /// </summary>
        private int CallBackDownload(int intProgress, int DisplayFile, bool blDownload, string DownloadFileName, NewMessageDetails1 obMsgDt, bool blAutoDownload, int intStopDownload,System.Windows.Threading.Dispatcher dispatcher)
        {
            int intStatus = 0;
            int intLineno = 0;
            try
            {
                intLineno = 3;
                dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    intStatus = CloseDia(intProgress, DisplayFile, blDownload, DownloadFileName, obMsgDt, blAutoDownload, intStopDownload, dispatcher);
                }));
            }
            catch (Exception ex)
            {
                if(DialogueLibCommonStaticData.blDisplayException)MessageBox.Show(ex.Message + "---- Line No -----" + intLineno, "CallBackDownload");
                dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    CloseDia(0, 0, blDownload, DownloadFileName, obMsgDt, blAutoDownload, intStopDownload, dispatcher);
                }));
            }
            return intStatus;
        }
        /// <summary>
        /// Finishes a download on the UI thread. It first hides the progress UI, then treats the
        /// download as successful only if the file name is non-empty, the file exists and progress
        /// is 100. Success updates the stored name and download state, saves the message file under
        /// the MessageLogic monitor and returns 1; failure deletes any partial file and returns 0.
        /// </summary>
        private int CloseDia(int intProgress, int intDisplayFile, bool blDownload, string strDownLoadFileName, NewMessageDetails1 obMsgDt, bool blAutoDownload, int intPerStopDownload,System.Windows.Threading.Dispatcher dispatcher)
        {
            int intStatus = 0;
            int intLineNo = 0;
            try
            {
                dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    if (obDownloadFileLogicInterface != null)
                        obDownloadFileLogicInterface.UpdateDownloadUI(false, null, obMsgDt);//Please wait .. File Downloading..DS
                }));
                if (strDownLoadFileName.Length > 0 && File.Exists(strDownLoadFileName) && intProgress == 100)
                {
                    bool blupdate = true;

                    if (blupdate == true)
                    {
                        // The file is flagged for display for a view request or any image, so
                        // images show after every successful download.
                        if ((!blDownload && intDisplayFile == 1) || obMsgDt.ft == "Image")
                            obMsgDt.blViewFile = true;
                    }

                    if (blupdate == true)
                    {
                        // Keeps the last path segment as the stored name; for example
                        // C:\Files\a.pdf gives a.pdf.
                        string[] arr = strDownLoadFileName.Split(new string[] { "\\" }, StringSplitOptions.None);
                        obMsgDt.fn = arr[arr.Length - 1];
                        // View and automatic downloads stay local with intDownload 1; a manual
                        // download is copied out at once, which sets intDownload to 2 if it
                        // succeeds.
                        if ((!blDownload && intDisplayFile == 1) || blAutoDownload)
                        {
                            obMsgDt.intDownload = 1;
                        }
                        else
                        {
                            //Move downloaded message file to user choosed folder.
                            SaveFileToUserChossedFolder(strDownLoadFileName, obMsgDt);
                        }

                        // WriteMessageFile runs only while the message list monitor is held, and
                        // the finally block releases the monitor even when writing throws.
                        obMessageLogic.EnterMonitorMessageList("Enter Write CloseDia");
                        try
                        {
                            obMessageLogic.WriteMessageFile();
                        }
                        finally
                        {
                            obMessageLogic.ExitMonitorMessageList("Exit Write CloseDia");
                        }
                        intStatus = 1;
                    }
                    else
                    {
                        intStatus = 0;
                    }
                }
                else
                {
                    // A stop flag of 0 from the download takes the message id out of the queue, so
                    // the worker does not try it again.
                    if (intPerStopDownload == 0)
                        lstDownloadFileQueue.Remove(obMsgDt.id); //removes the files from queue while on second fails
                    intStatus = 0;
                    // Removes the incomplete file left by a failed or partial download.
                    if (System.IO.File.Exists(strDownLoadFileName)) System.IO.File.Delete(strDownLoadFileName);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message + "---- Line No -----" + intLineNo, "CloseDia");
            }
            return intStatus;
        }
        
        /// <summary>
        /// Stores the UI callback; a null value makes CloseDia skip its hide call.
        /// </summary>
        private void InitializeOpenFileInterface(DownloadFileLogicInterface obDownloadFileLogicInterface)
        {
            try
            {
                this.obDownloadFileLogicInterface = obDownloadFileLogicInterface;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
