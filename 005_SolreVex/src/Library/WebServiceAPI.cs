using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace SolreVex.Library
{
    /// <summary>
    /// Calls of SolreVex to the server: those of TelleTra's WebServiceAPI ({url}/{api}/{session}/?k=v...), and its file downloads.
    /// </summary>
    public class WebServiceAPI : TelleTra.Logic.WebServiceAPI
    {
        /// <summary>
        /// Downloads the URL to strFilePath (or, when it is empty, to strFolder under the server's file name).
        /// Returns status "Done" with the path, or status "Error".
        /// </summary>
        public Dictionary<string, string> DownloadFile(string strUrl, string strFilePath, int intInternet, string strFolder, string strFileSize)
        {
            Dictionary<string, string> dicResult = new Dictionary<string, string>() { { "status", "Error" }, { "path", "" } };
            try
            {
                if (intInternet == 0)
                    return dicResult;
                HttpWebRequest obRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                obRequest.Method = "POST";
                obRequest.ContentLength = 0;
                using (HttpWebResponse obResponse = (HttpWebResponse)obRequest.GetResponse())
                {
                    if (obResponse.ContentType != null && obResponse.ContentType.StartsWith("application/json"))
                        return dicResult;
                    if (string.IsNullOrEmpty(strFilePath))
                    {
                        string strName = obResponse.Headers["Content-Disposition"];
                        strName = strName != null && strName.Contains("filename=") ? strName.Substring(strName.IndexOf("filename=") + 9).Split(';')[0].Trim('"', ' ') : DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                        strFilePath = CommonFunction.GetInstance().FileName(strFolder, Path.GetFileName(strName));
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(strFilePath));
                    using (Stream obIn = obResponse.GetResponseStream())
                    using (FileStream obOut = File.Create(strFilePath))
                        obIn.CopyTo(obOut);
                }
                dicResult["status"] = "Done";
                dicResult["path"] = strFilePath;
            }
            catch (Exception exc)
            {
                if (CommonStaticData.blDisplayException)
                    Console.WriteLine(exc.Message + "   DownloadFile");
            }
            return dicResult;
        }
    }
}
