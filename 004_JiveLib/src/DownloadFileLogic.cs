/*
 * Queues chat messages whose file attachments must be fetched, downloads each one from the web
 * API, decrypts it with the peer session key and updates the message's UI flags. AddDownloadQueue
 * appends a message under objQueueLock and starts a single background worker through
 * onThreadDownload. The worker reads the queue head, passes it to DownloadFun, and removes it only
 * afterwards. DownloadFun either downloads inline or, for a display request, moves the message to
 * the front of the queue or starts a separate thread. After each transfer, CloseDia runs on the
 * dispatcher and either turns the encrypted temporary file into the decrypted file or discards it.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
namespace JiveLib
{
    public class DownloadFileLogic
    {
        /// <summary>
        /// Shared helper from JiveLibCommonFunction.GetInstance; here it builds the decrypted file
        /// name and is passed the saved file name.
        /// </summary>
        JiveLibCommonFunction obCommonFun;
        /// <summary>
        /// Supplies the session data every download needs: peer session id and key, own id, base
        /// API URL and session status.
        /// </summary>
        JiveLogic client = null;
        /// <summary>
        /// The one queue worker. The worker sets this to null itself, under objQueueLock, when it
        /// finds the queue empty, so the next enqueue starts a fresh worker.
        /// </summary>
        public Thread obThreadDownload;
        /// <summary>
        /// Pending messages. The head stays in the list while the worker processes it and is
        /// removed afterwards, so index 0 is the item in progress.
        /// </summary>
        private System.Collections.Generic.List<JiveMessageDetails> lstDownloadFileQueue = new System.Collections.Generic.List<JiveMessageDetails>();
        /// <summary>
        /// UI thread dispatcher; changes to message display flags and the closing step are
        /// marshalled through it.
        /// </summary>
        private Dispatcher dispatcher = null;
        /// <summary>
        /// Guards the queue and the starting and stopping of obThreadDownload. Monitor locks are
        /// reentrant, so onThreadDownload can take this lock again while AddDownloadQueue already
        /// holds it.
        /// </summary>
        private readonly object objQueueLock = new object();

        public DownloadFileLogic(JiveLogic client, Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            this.client = client;
            obCommonFun = JiveLibCommonFunction.GetInstance();
            
        }

        /// <summary>
        /// Detaches the object: drops the client, empties and releases the queue, and forgets the
        /// dispatcher. After this, queue methods hit null references, which their own catch blocks
        /// log.
        /// </summary>
        public void NullEvent() {
            try {
                client = null;
                lock(objQueueLock) {
                    if(lstDownloadFileQueue != null)
                        lstDownloadFileQueue.Clear();
                    lstDownloadFileQueue = null;
                }
                dispatcher = null;
            }catch(Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts a worker only when work is queued and no worker is alive. The IsAlive check and
        /// the start both happen inside the lock, so two callers cannot each start a worker.
        /// </summary>
        public void onThreadDownload()
        {
            try
            {
                lock (objQueueLock)
                {
                    if (lstDownloadFileQueue.Count > 0)
                    {
                        if (obThreadDownload == null || !obThreadDownload.IsAlive)
                        {
                            obThreadDownload = new Thread(() =>
                            {
                                DownloadFileInThread();
                            });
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
        /// Worker loop. It reads the head under the lock, processes it outside the lock so
        /// enqueuers are not blocked during a transfer, then removes that same object by reference.
        /// </summary>
        private void DownloadFileInThread() {
            try {
                while(true) {
                    JiveMessageDetails obMsgDt;
                    lock(objQueueLock) {
                        // Clearing obThreadDownload in the same locked section as the empty check
                        // means an item added just before exit cannot find a live thread that is
                        // about to quit.
                        if(lstDownloadFileQueue.Count == 0) {
                            obThreadDownload = null;
                            break;
                        }
                        obMsgDt = lstDownloadFileQueue[0];
                    }
                    if(obMsgDt != null) {
                        // Only messages never downloaded and not already in progress are fetched,
                        // as automatic non-display downloads; any other message is simply dropped
                        // from the queue.
                        if(obMsgDt != null && obMsgDt.intDownload == 0 && obMsgDt.intDownloadProgress == 0) {
                            // The message is removed whatever status comes back, whether the
                            // transfer succeeded or failed.
                            int intStatus = DownloadFun(true, 0, obMsgDt, true);
                            lock(objQueueLock) {
                                lstDownloadFileQueue.Remove(obMsgDt);
                            }
                        } else {
                            lock(objQueueLock) {
                                lstDownloadFileQueue.Remove(obMsgDt);
                            }
                        }
                    } else {
                        lock(objQueueLock) {
                            lstDownloadFileQueue.Remove(obMsgDt);
                        }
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
        /// Appends the message and requests a worker inside one lock, so the worker cannot see an
        /// empty queue and quit between the two steps. Duplicates are not filtered: the same object
        /// queued twice is visited twice unless the first pass changed intDownload.
        /// </summary>
        public void AddDownloadQueue(JiveMessageDetails obMessageDt) {
            try
            {

                lock (objQueueLock)
                {
                    lstDownloadFileQueue.Add(obMessageDt);
                    onThreadDownload();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Download file from webserver
        /// <summary>
        /// This Function is used to download the file attached to a message
        /// </summary>
        /// <param name="newDownload"></param>
        /// <param name="intDisplayFile"></param>
        /// <param name="obMsgDt"></param>
        /// <param name="blAutoDownload"></param>   
        /// <returns></returns>
        public int DownloadFun(bool newDownload, int intDisplayFile, JiveMessageDetails obMsgDt, bool blAutoDownload)
        {
            // n holds the status from the inline path only: 1 after a file is downloaded and
            // decrypted, otherwise 0. It is also 0 whenever the work goes to another thread or the
            // file was already downloaded.
            int n = 0;
            int intStatus = 0;
            string strDownLoadFileName = "";
            try
            {
                // Only sent messages flagged as carrying a file are downloaded; any other message
                // is removed from the queue.
                if (obMsgDt.intMsgStatus == (int)JiveGlobals.ChatMsgStatus.SENT &&  obMsgDt.fl == "Yes")
                {
                    int intDownload = obMsgDt.intDownload;
                    // Temporary target for the encrypted bytes, made unique per call by the tick
                    // count: download folder, peer session id, a backslash, own id, an underscore,
                    // then the current ticks.
                    string strFileNameRandom = JiveLibData.strJiveDownload + client.strPeerSessionId + "\\" + client.obOwnDetails.id + "_" + DateTime.Now.Ticks.ToString();

                    if (obMsgDt.intDownload == 0)
                    {
                        // Set at once, so the message points at the temporary path while the
                        // transfer runs; CloseDia replaces it with the decrypted path on success.
                        obMsgDt.strFilePath = strFileNameRandom;
                        if (strFileNameRandom.Length > 1)
                        {
                            strDownLoadFileName = strFileNameRandom;
                            WebServiceAPI obWSA = new WebServiceAPI();
                            // Invoke is synchronous, so the progress and cancel state is shown,
                            // and obWSA is attached to the message, before the transfer begins.
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                try {
                                    UpdateDownLoadUI(true, obWSA, obMsgDt);
                                }catch(Exception ex) {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                            // Display value 0 is the queue worker's case: the download runs inline
                            // on the calling thread and its result is returned.
                            // intDownloadProgress is set to 1 first, so the worker's filter skips
                            // this message if it meets it again.
                            if(intDisplayFile == 0)
                            {
                                obMsgDt.intDownloadProgress = 1;
                                n = StartDownload1(newDownload, strDownLoadFileName, obMsgDt, intDisplayFile, obWSA, blAutoDownload);
                            }
                            else
                            {
                                // For a display request, a message waiting behind the head is
                                // moved to the front. IndexOf greater than 0 excludes the head,
                                // which is already in progress. Example: with queue [A, B, C] the
                                // user opens C, giving [C, A, B]; after A finishes and is removed
                                // by reference, the worker takes C.
                                bool blcheckfile;
                                lock (objQueueLock)
                                {
                                    blcheckfile = (lstDownloadFileQueue.IndexOf(obMsgDt) > 0 && lstDownloadFileQueue.Remove(obMsgDt));
                                    if (blcheckfile)
                                    {
                                        lstDownloadFileQueue.Insert(0, obMsgDt);
                                    }
                                }
                                // If the message is not queued, or is the head, it is downloaded
                                // at once on its own background thread, and this call returns 0
                                // without waiting.
                                if (!blcheckfile)
                                {
                                    Thread t = new Thread(() => StartDownload(newDownload, strDownLoadFileName, obMsgDt, intDisplayFile, obWSA, blAutoDownload));
                                    t.IsBackground = true;
                                    t.Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Already downloaded: a view request only marks the message viewable. A
                        // manual download request offers the local copy through the save dialog,
                        // and an automatic one does nothing.
                        if (!newDownload && intDisplayFile == 1)
                        {
                            obMsgDt.blViewFile = true;
                        }
                        else
                        {
                            if (!blAutoDownload)
                            {
                                if (obMsgDt.intDownload != 0)
                                {
                                    SaveFileToUserChossedFolder(obMsgDt.strFilePath, obMsgDt);
                                }

                            }
                        }
                    }
                }
                else
                {
                    lock (objQueueLock)
                    {
                        lstDownloadFileQueue.Remove(obMsgDt);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                // Error path: CloseDia with progress 0 resets the UI and deletes any temporary
                // file, and stop flag 1 keeps the message queued.
                dispatcher.Invoke(DispatcherPriority.Normal , new ThreadStart(delegate
                {
                    CloseDia(0, 0, newDownload, strDownLoadFileName, obMsgDt, blAutoDownload, 1);
                }));
            }
            return n;

        }

        /// <summary>
        /// Copies an existing local file to a path the user picks. The filter is built from the
        /// message's file type and the file's extension, e.g. ft "Image" with ".png" gives "Image
        /// (*.png)|*.png". The status becomes SAVED only when the dialog is confirmed; cancelling,
        /// or a missing file, leaves the message unchanged.
        /// </summary>
        private void SaveFileToUserChossedFolder(string strFilePath, JiveMessageDetails obMsgDt) {
            try
            {
                if (File.Exists(strFilePath))
                {
                    string strPath = "";
                    SaveFileDialog objSaveFileDialog = new SaveFileDialog();
                    FileInfo info = new FileInfo(strFilePath);
                    string fileExtension = info.Extension;
                    objSaveFileDialog.Filter = obMsgDt.ft + " (*" + fileExtension + ")|*" + fileExtension;
                    objSaveFileDialog.DefaultExt = fileExtension;
                    objSaveFileDialog.FileName = obMsgDt.strOrignalFileName;
                    bool? result = objSaveFileDialog.ShowDialog();
                    if (result == true)
                    {
                        strPath = objSaveFileDialog.FileName;
                        obCommonFun.FileName(objSaveFileDialog.FileName, obMsgDt.strOrignalFileName);
                        obMsgDt.intDownload = (int)JiveGlobals.DownloadFileStatus.SAVED;
                        // Passing true overwrites any existing file at the chosen path.
                        File.Copy(strFilePath, strPath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Common Functions

        /// <summary>
        /// Synchronous download for the inline path. It builds the file URL from meeting, ref and
        /// item segments, lets DownloadFileMessage fill in status and progress through ref
        /// arguments, then closes on the UI thread and returns CloseDia's result.
        /// </summary>
        private int StartDownload1(bool blDownload, string strDownLoadFileName, JiveMessageDetails obMsgDt, int intDisplayFile, WebServiceAPI obWSA, bool blAutoDownload)
        {
            int n = 0;
            try
            {
                // Progress events go to ProgressDownloadDia. obWSA is a new instance for each
                // DownloadFun call, so handlers do not pile up across downloads.
                obWSA.evtDownProgress += new EventHandler<int>(ProgressDownloadDia);
                string strDownloadAPI = obWSA.GetNewURL(client.strBaseAPIURL, "file", client.strSessionStatus, new string[] { "meeting", client.strPeerSessionId, "ref", client.obOwnDetails.id, "item", obMsgDt.id });
                int intDownloadStatus = 0;
                int intDownloadProgress = 1;
                // Both ref values are written back by the transfer. intDownloadStatus becomes
                // CloseDia's progress, where only 100 counts as success; intDownloadProgress
                // becomes its stop flag, where 0 removes the message from the queue on failure.
                obWSA.DownloadFileMessage(strDownloadAPI, strDownLoadFileName, ref intDownloadStatus, 1, obMsgDt , ref intDownloadProgress);
                n = CallBackDownload(intDownloadStatus, intDisplayFile, blDownload, strDownLoadFileName, obMsgDt, blAutoDownload, intDownloadProgress);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return n;
        }

        /// <summary>
        /// Same sequence as StartDownload1, but DownloadFun runs it on its own thread, so the close
        /// status is discarded.
        /// </summary>
        private void StartDownload(bool blDownload, string strDownLoadFileName, JiveMessageDetails obMsgDt, int intDisplayFile, WebServiceAPI obWSA, bool blAutoDownload)
        {
            try
            {
                int variable = 1;
                obWSA.evtDownProgress += new EventHandler<int>(ProgressDownloadDia);
                
                string strDownloadAPI = obWSA.GetNewURL(client.strBaseAPIURL, "file", client.strSessionStatus, new string[] {"meeting", client.strPeerSessionId, "ref", client.obOwnDetails.id, "item", obMsgDt.id});
                int intDownloadStatus = 0;
                int intDownloadProgress = 1;
                obWSA.DownloadFileMessage(strDownloadAPI, strDownLoadFileName, ref intDownloadStatus, variable, obMsgDt, ref intDownloadProgress);
                CallBackDownload(intDownloadStatus, intDisplayFile, blDownload, strDownLoadFileName, obMsgDt, blAutoDownload, intDownloadProgress);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles progress reports whose sender is the message itself; other senders are ignored.
        /// Values 1 to 99 show the percentage, e.g. 42 sets strProgress to "42". A value of 0, 100
        /// or anything out of range hides the bar and shows the download icon again.
        /// </summary>
        private void ProgressDownloadDia(object sender, int e)
        {
            try
            {
                if (sender != null && sender is JiveMessageDetails)
                {
                    dispatcher.Invoke(new Action(() => {
                        try {
                            var objMsgDt = sender as JiveMessageDetails;
                                if (e > 0 && e < 100)
                                {
                                    objMsgDt.strProgress = e.ToString();
                                    objMsgDt.blProgress = true;
                                    objMsgDt.blDownloadImage = false;
                                }
                                else
                                {
                                    objMsgDt.strProgress = "";
                                    objMsgDt.blProgress = false;
                                    objMsgDt.blDownloadImage = true;

                                }
                        }catch(Exception ex) {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs CloseDia on the dispatcher and waits for it. Because Invoke is synchronous,
        /// intStatus already holds CloseDia's result when it is returned. If marshalling throws, a
        /// fallback close with progress 0 cleans up and 0 is returned.
        /// </summary>
        private int CallBackDownload(int intProgress, int DisplayFile, bool blDownload, string DownloadFileName, JiveMessageDetails obMsgDt, bool blAutoDownload, int intStopDownload)
        {
            int intStatus = 0;
            int intRepeatCount = 0;
            try
            { 
                intRepeatCount = (int)JiveGlobals.DownloadProgressStatus.DOWNLOADPROGRESS;
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    intStatus = CloseDia(intProgress, DisplayFile, blDownload, DownloadFileName, obMsgDt, blAutoDownload, intStopDownload);
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    CloseDia(0, 0, blDownload, DownloadFileName, obMsgDt, blAutoDownload, intStopDownload);
                }));
            }
            return intStatus;
        }

        /// <summary>
        /// Finishes a transfer. It resets the message UI; then, only if the temporary file exists
        /// and progress reached 100, it decrypts the file under the original name in the peer
        /// session folder, deletes the encrypted copy, points the message at the result and returns
        /// 1. Any other outcome returns 0 and deletes the temporary file.
        /// </summary>
        private int CloseDia(int intProgress, int intDisplayFile, bool blDownload, string strDownLoadFileName, JiveMessageDetails obMsgDt, bool blAutoDownload, int intPerStopDownload)
        {
            int intStatus = 0;
            int intDeleteStatus = 0;

            try
            {
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    // Clears the progress display, cancel button and obWSA, and sets
                    // intDownloadProgress back to 0 in every outcome.
                    UpdateDownLoadUI(false, null, obMsgDt);
                }));
                if (strDownLoadFileName.Length > 0 && File.Exists(strDownLoadFileName) && intProgress == 100)
                {
                    bool blStatus = true;
                    string strDecryptDownloadUrl = obCommonFun.FileName(JiveLibData.strJiveDownload + client.strPeerSessionId + "\\", obMsgDt.strOrignalFileName);
                    // The downloaded bytes are encrypted with the peer session key;
                    // EncryptDecrypt.Decrypt streams them into the new file.
                    EncryptDecrypt.Decrypt(strDownLoadFileName, strDecryptDownloadUrl, client.strPeerSessionKey);
                    try
                    {
                        if (File.Exists(strDownLoadFileName))
                        {
                            File.Delete(strDownLoadFileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    // From here on, the message refers to the decrypted file.
                    strDownLoadFileName = strDecryptDownloadUrl;
                    obMsgDt.strFilePath = strDecryptDownloadUrl;

                    if (blStatus)
                    {
                        string[] strSplit = strDownLoadFileName.Split(new string[] { "\\" }, StringSplitOptions.None);
                        // fn becomes the last backslash-separated segment, e.g. a path ending in
                        // "\\session\\report.pdf" gives "report.pdf".
                        obMsgDt.fn = strSplit[strSplit.Length - 1];
                        if ((!blDownload && intDisplayFile == (int)JiveGlobals.ImageDisplayStatus.Display) || obMsgDt.ft == "Image")
                            obMsgDt.blViewFile = true;
                        // Display requests and automatic downloads are marked DOWNLOADED. A manual
                        // download opens the save dialog instead, which sets SAVED if confirmed.
                        if ((!blDownload && intDisplayFile == (int)JiveGlobals.ImageDisplayStatus.Display) || blAutoDownload)
                            obMsgDt.intDownload = (int)JiveGlobals.DownloadFileStatus.DOWNLOADED;
                        else
                            SaveFileToUserChossedFolder(strDownLoadFileName, obMsgDt);
                        intStatus = 1;
                    }
                    else
                    {
                        intStatus = 0;
                    }
                }
                else
                {
                    // A stop flag of 0 from the transfer drops the message from the queue;
                    // DownloadFun's catch passes 1, which leaves it queued.
                    if(intPerStopDownload == 0)
                        lock(objQueueLock)
                            lstDownloadFileQueue.Remove(obMsgDt);
                    intStatus = 0;
                    if (File.Exists(strDownLoadFileName))
                        File.Delete(strDownLoadFileName);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return intStatus;
        }

        /// <summary>
        /// Switches the message's download UI state. true shows progress and cancel and stores the
        /// request object with cancel tag "Download". false restores the download icon and clears
        /// the object, the progress text and intDownloadProgress.
        /// </summary>
        private void UpdateDownLoadUI(bool blVisible, WebServiceAPI obWSA, JiveMessageDetails obMsgDt)
        {
            try
            {
                if (blVisible)
                {
                    obMsgDt.blDownloadImage = false;
                    obMsgDt.blProgress = true;
                    obMsgDt.blCancel = true;
                    obMsgDt.obWSA = obWSA;
                    obMsgDt.strCancelTag = "Download";
                }
                else
                {
                    obMsgDt.strCancelTag = "";
                    obMsgDt.blDownloadImage = true;
                    obMsgDt.blProgress = false;
                    obMsgDt.blCancel = false;
                    obMsgDt.obWSA = null;
                    obMsgDt.strProgress = "";
                    obMsgDt.intDownloadProgress = 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #endregion
    }
}
