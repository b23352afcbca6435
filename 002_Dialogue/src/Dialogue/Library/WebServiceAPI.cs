using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using TelleTra;

namespace Dialogue.Library
{
    /// <summary>
    /// Calls of the program to the server: POST {url}/{api}/{session}/? with k=v&amp;... fields, JSON replies ("" when not JSON).
    /// </summary>
    public class WebServiceAPI
    {
        public string GetPost(string strUrl, string strAPI = "", string strSessionId = "", params string[] strArrPostData)
        {
            try
            {
                string strResult = string.Empty;
                byte[] arrPostData = new UTF8Encoding(true, true).GetBytes(JoinFields(strArrPostData));
                WebRequest obRequest = WebRequest.Create(GetURL(strUrl, strAPI, strSessionId));
                obRequest.Method = "POST";
                obRequest.ContentType = "application/x-www-form-urlencoded";
                obRequest.ContentLength = arrPostData.Length;
                obRequest.Timeout = CytazaStaticData.intTimeOut;
                using (Stream obStream = obRequest.GetRequestStream())
                {
                    obStream.WriteTimeout = CytazaStaticData.intTimeOut;
                    obStream.Write(arrPostData, 0, arrPostData.Length);
                }
                using (WebResponse obResponse = obRequest.GetResponse())
                using (StreamReader sr = new StreamReader(obResponse.GetResponseStream()))
                {
                    strResult = sr.ReadToEnd();
                }
                return CytazaStaticData.IsJson(strResult) ? strResult : "";
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message + "   GetPostWebServiceAPI");
                return string.Empty;
            }
        }

        /// <summary>
        /// {url}/{api}/{session}/?k=v&amp;... for downloads.
        /// </summary>
        public string GetURL(string strUrl, string strAPI = "", string strSessionId = "", params string[] strArrPostData)
        {
            // the program's base has no trailing "/", the message library's (dicBaseURLs) has one
            strUrl = strUrl.TrimEnd('/') + (strAPI != null && strAPI.Length > 0 ? "/" + strAPI : "") + (strSessionId != null && strSessionId.Length > 0 ? "/" + strSessionId : "");
            return strUrl + "/?" + JoinFields(strArrPostData);
        }

        private static string JoinFields(string[] strArrPostData)
        {
            if (strArrPostData.Length % 2 != 0)
                throw new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc");
            StringBuilder sbPostData = new StringBuilder();
            for (int i = 0; i < strArrPostData.Length; i = i + 2)
                sbPostData.AppendFormat("{0}{1}={2}", i == 0 ? "" : "&", strArrPostData[i], strArrPostData[i + 1]);
            return sbPostData.ToString();
        }

        /// <summary>
        /// The JSON reply as a dictionary, null when it is not one.
        /// </summary>
        public Dictionary<string, string> GetServiceResponse(string strResult)
        {
            try
            {
                return new JavaScriptSerializer() { MaxJsonLength = int.MaxValue }.Deserialize<Dictionary<string, string>>(strResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return null;
            }
        }

        public object GetServiceResponse(string strResult, Type t)
        {
            return new JavaScriptSerializer() { MaxJsonLength = int.MaxValue }.Deserialize(strResult, t);
        }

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
