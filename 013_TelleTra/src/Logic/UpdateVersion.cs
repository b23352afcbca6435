/*
 * Downloads an installer into a fresh folder under strBasePath and launches it once the download
 * finishes, signalling the caller through three events. UpdateVersionFun raises evtProgress with
 * true and starts an asynchronous download. The completion handler starts the file and raises
 * evtShutDownApp on success, or raises evtErrorInProcess when the download reports an error.
 * strAppPath is shared between the two, so a second call made before the first completes changes
 * which path the first handler launches. The events pass a bool as sender rather than the source
 * object.
 */
using System;
using VisualPanel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace TelleTra.Logic
{
    public class UpdateVersion
    {

        private CommonFunction obCommonFun;
        private string strAppPath;
        private string strFileName;
        /// <summary>
        /// Reset to 0 for each call and overwritten with the latest percentage the download
        /// reports.
        /// </summary>
        private int intDownloadProgress = 0;

        public event EventHandler evtProgress;
        public event EventHandler evtShutDownApp;
        public event EventHandler evtErrorInProcess;

        public UpdateVersion()
        {
            obCommonFun = CommonFunction.GetInstance();
        }

        public void UpdateVersionFun(string strDownloadURL, string strFileName)
        {
            try
            {
                this.strFileName = strFileName;
                // The sender true marks the start of the download; the completion handler later
                // sends false.
                if (evtProgress != null) { evtProgress(true, null); }

                try
                {
                    string Download_Url = strDownloadURL;
                    intDownloadProgress = 0;
                    // 60000 milliseconds, applied to each request through
                    // MyWebClient.GetWebRequest.
                    MyWebClient myWebClient = new MyWebClient(60000);
                    myWebClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
                    myWebClient.DownloadProgressChanged += Client_DownloadProgressChanged;
                    string strUpdateInstallerFolder = CytazaStaticData.strBasePath + "UpdateInstaler";
                    try
                    {
                        // Removes any earlier installer folder with its contents so the new file
                        // lands in an empty folder. A failed delete is only logged, and the
                        // download still proceeds.
                        if (System.IO.Directory.Exists(strUpdateInstallerFolder))
                        {
                            System.IO.Directory.Delete(strUpdateInstallerFolder, true);
                        }
                    }
                    catch(Exception obEx)
                    {
                        Console.WriteLine(obEx.StackTrace);
                    }
                    obCommonFun.CreateDirectory(strUpdateInstallerFolder);
                    strAppPath = strUpdateInstallerFolder + "\\" + strFileName;
                    object obToken="";
                    // Returns at once, and the outcome arrives in client_DownloadFileCompleted.
                    // Failures during the transfer show up there as e.Error, not in the catch
                    // below.
                    myWebClient.DownloadFileAsync(new Uri(Download_Url), strAppPath, obToken);
                    
                }
                catch (Exception obEx)
                {
                    Console.WriteLine(obEx.StackTrace);
                }
            }
            catch (Exception objEx)
            {
                throw;
            }
        }

        private void Client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            try
            {
                intDownloadProgress = e.ProgressPercentage;
            }
            catch (Exception objEx)
            {

            }
        }

        private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            bool blStatus = true;            
            try
            {
                try
                {
                    string strPath = strAppPath;
                    // A download cancelled without an error raises neither event, but the finally
                    // block still sends evtProgress with false.
                    if (e.Error == null && !e.Cancelled)
                    {                        
                        // StartProcess skips a missing file without raising anything, yet shutdown
                        // is still signalled.
                        StartProcess(strPath);
                        if (evtShutDownApp != null) { evtShutDownApp(null, null); };
                    }
                    else
                    {
                        if (e.Error != null)
                        {                            
                            if (evtErrorInProcess != null) { evtErrorInProcess(this, null); };
                            blStatus = false;
                        }
                    }
                }
                catch (Exception objEx)
                {
                    Console.WriteLine(objEx.StackTrace);
                }
            }
            finally
            {
                // After an error the busy signal is not cleared here; evtErrorInProcess is raised
                // instead.
                if (blStatus)
                {
                    if (evtProgress != null) { evtProgress(false, null); }
                }
            }
        }

        private void StartProcess(string strPath)
        {
            try
            {
                if (System.IO.File.Exists(strPath))
                {                   
                    Process proc = new Process();
                    // With shell execution on, the file opens through the Windows shell's file
                    // associations rather than being run directly.
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.FileName = strPath;
                    proc.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Sets the caller-given timeout, in milliseconds, on each WebRequest the base class creates.
    /// </summary>
    class MyWebClient : WebClient
    {
        int intTimeout;
        public MyWebClient(int Timeout)
        {
            this.intTimeout = Timeout;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            w.Timeout = intTimeout;
            return w;
        }
    }
}
