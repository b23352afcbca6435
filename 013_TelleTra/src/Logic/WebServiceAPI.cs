using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace TelleTra.Logic
{
    /// <summary>
    /// Calls of TelleTra (and of the program, Dialogue.Library.WebServiceAPI) to the server: POST {url}/{api}/{session}/?
    /// with k=v&amp;... fields, JSON replies.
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
        /// {url}/{api}/{session}/?k=v&amp;... for downloads and uploads.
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
            {
                throw new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc");
            }
            string strPostData = string.Empty;
            for (int i = 0; i < strArrPostData.Length; i = i + 2)
            {
                strPostData += string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]);
            }
            return strPostData.Length > 0 ? strPostData.Remove(0, 1) : strPostData;
        }

        /// <summary>
        /// The JSON reply as a dictionary, null when it is not one.
        /// </summary>
        public Dictionary<string, string> GetServiceResponse(string strResult)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
                return serializer.Deserialize<Dictionary<string, string>>(strResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return null;
            }
        }

        public object GetServiceResponse(string strResult, Type t)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
            return serializer.Deserialize(strResult, t);
        }

        /// <summary>
        /// Downloads uri to strDownloadedFile; intProgress ends at 100 when the whole file came.
        /// </summary>
        public void DownloadFile(string uri, string strDownloadedFile, ref int intProgress, int intInternet)
        {
            try
            {
                if (intInternet == 1)
                {
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
                    webRequest.Timeout = 30000;
                    webRequest.ReadWriteTimeout = 30000;
                    using (HttpWebResponse httpWebResponse = (HttpWebResponse)webRequest.GetResponse())
                    using (Stream responseStream = httpWebResponse.GetResponseStream())
                    using (Stream fileStream = File.Create(strDownloadedFile))
                    {
                        long lnLength = httpWebResponse.ContentLength;
                        long lnRead = 0;
                        byte[] buffer = new byte[64 * 1024];
                        int bytesRead;
                        while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fileStream.Write(buffer, 0, bytesRead);
                            lnRead += bytesRead;
                            if (lnLength > 0)
                                intProgress = (int)(lnRead * 100 / lnLength);
                        }
                        if (lnLength <= 0)
                            intProgress = 100;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "   DownloadFileWebServiceAPI");
            }
        }

        /// <summary>
        /// Uploads a file (multipart, field "file") to strUrl; returns the JSON reply or "".
        /// </summary>
        public string uploadFile(string strUrl, string strPath, string strFileName, int intInternet)
        {
            string strRetVal = string.Empty;
            try
            {
                if (intInternet == 1 && File.Exists(strPath))
                {
                    using (WebClient webClient = new WebClient())
                    {
                        webClient.Encoding = new UTF8Encoding();
                        string strResponse = Encoding.UTF8.GetString(webClient.UploadFile(new Uri(strUrl), strPath));
                        strRetVal = CytazaStaticData.IsJson(strResponse) ? strResponse : string.Empty;
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            return strRetVal;
        }
    }
}
