using System;
using System.IO;
using System.Net;

namespace Dialogue.Library
{
    /// <summary>
    /// Calls of the program to the server: those of TelleTra's WebServiceAPI (POST {url}/{api}/{session}/? with k=v&amp;...
    /// fields, JSON replies, "" when not JSON), and downloads through a temporary file.
    /// </summary>
    public class WebServiceAPI : TelleTra.Logic.WebServiceAPI
    {
        /// <summary>
        /// Downloads uri to strDownloadedFile when online (intInternet 1), through strTempFile when given
        /// (the file is replaced only once it came whole); strOldFile, when given, is deleted after a download.
        /// </summary>
        public bool DownloadFile(string uri, string strDownloadedFile, int intInternet, string strTempFile, string strOldFile)
        {
            try
            {
                if (intInternet != 1)
                    return false;
                string strTarget = string.IsNullOrEmpty(strTempFile) ? strDownloadedFile : strTempFile;
                using (WebClient obClient = new WebClient())
                    obClient.DownloadFile(uri, strTarget);
                if (strTarget != strDownloadedFile)
                {
                    if (File.Exists(strDownloadedFile))
                        File.Delete(strDownloadedFile);
                    File.Move(strTarget, strDownloadedFile);
                }
                if (!string.IsNullOrEmpty(strOldFile) && strOldFile != strDownloadedFile && File.Exists(strOldFile))
                    File.Delete(strOldFile);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "   DownloadFileWebServiceAPI");
                return false;
            }
        }
    }
}
