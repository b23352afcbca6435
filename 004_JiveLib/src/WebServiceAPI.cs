using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace JiveLib
{
    /// <summary>
    /// JiveLib's calls of the web services: form POST, JSON parsing, download URL and file download with progress
    /// (the shape of DialogueLibrary.Logic.WebServiceAPI)
    /// </summary>
    public class WebServiceAPI
    {
        public int intStopDownload = 0;
        public int intStopUpload = 0;
        private int intLocProgress = 0;

        /// <summary>raised with the JiveMessageDetails as sender and the percentage</summary>
        public event EventHandler<int> evtDownProgress;

        /// <summary>
        /// POST {url}{api}/{session}/? with the pairs as a form body; returns the JSON reply or ""
        /// </summary>
        public string GetPost(string strUrl, string strAPIName, string strSession, int intTimeout, params string[] strArrPostData)
        {
            try
            {
                string strResult = string.Empty;
                if (JiveLibData.GetInternet() == 1)
                {
                    string strData = string.Empty;
                    if (strArrPostData.Length % 2 != 0)
                        return "";
                    for (int i = 0; i < strArrPostData.Length; i = i + 2)
                        strData += string.Format("&{0}={1}", WebUtility.UrlEncode(strArrPostData[i]), WebUtility.UrlEncode(strArrPostData[i + 1]));
                    if (strData.Length > 0)
                        strData = strData.Remove(0, 1);
                    byte[] postDataAsBytes = new UTF8Encoding(true, true).GetBytes(strData);
                    strUrl += strAPIName + "/";
                    if (!string.IsNullOrEmpty(strSession))
                        strUrl += strSession + "/";
                    strUrl += "?";
                    WebRequest objWebReq = WebRequest.Create(strUrl);
                    objWebReq.Method = "POST";
                    objWebReq.ContentType = "application/x-www-form-urlencoded";
                    objWebReq.ContentLength = postDataAsBytes.Length;
                    objWebReq.Timeout = intTimeout;
                    using (Stream requestStream = objWebReq.GetRequestStream())
                        requestStream.Write(postDataAsBytes, 0, postDataAsBytes.Length);
                    using (WebResponse objResponse = objWebReq.GetResponse())
                    using (StreamReader objReader = new StreamReader(objResponse.GetResponseStream()))
                        strResult = objReader.ReadToEnd();
                }
                if ((strResult.StartsWith("{") && strResult.EndsWith("}")) || (strResult.StartsWith("[") && strResult.EndsWith("]")))
                    return strResult;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return string.Empty;
        }

        public Dictionary<string, string> GetServiceResponse(string strResult)
        {
            try
            {
                return new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(strResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        public Dictionary<string, object> GetServiceResponse1(string strResult)
        {
            try
            {
                return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(strResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        public object GetServiceResponse(string strResult, Type t)
        {
            try
            {
                return new JavaScriptSerializer() { MaxJsonLength = int.MaxValue }.Deserialize(strResult, t);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// {url}{api}/{session}/?k=v&amp;k=v
        /// </summary>
        public string GetNewURL(string strUrl, string strAPIName, string strSession, params string[] strArrPostData)
        {
            try
            {
                string strData = string.Empty;
                if (strArrPostData.Length % 2 != 0)
                    return "";
                for (int i = 0; i < strArrPostData.Length; i = i + 2)
                    strData += string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]);
                if (strData.Length > 0)
                    strData = strData.Remove(0, 1);
                strUrl += strAPIName + "/";
                if (!string.IsNullOrEmpty(strSession))
                    strUrl += strSession + "/";
                return strUrl + "?" + strData;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// downloads the URL into the file; intProgress ends at 100 when all the bytes came
        /// </summary>
        public void DownloadFileMessage(string uri, string strDownloadedFile, ref int intProgress, int intInternet, JiveMessageDetails obMsgDt, ref int intPerStopDownload)
        {
            try
            {
                if (intInternet == 1 && strDownloadedFile.Length > 1)
                {
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
                    webRequest.ReadWriteTimeout = JiveLibData.intTimeout;
                    webRequest.Timeout = JiveLibData.intTimeout;
                    using (HttpWebResponse httpWebResponse = (HttpWebResponse)webRequest.GetResponse())
                    {
                        if (httpWebResponse.ContentType != null && httpWebResponse.ContentType.StartsWith("application/json"))
                            return;
                        long contentLength = httpWebResponse.ContentLength;
                        long totalBytesRead = 0;
                        using (Stream responseStream = httpWebResponse.GetResponseStream())
                        using (Stream fileStream = File.Create(strDownloadedFile))
                        {
                            byte[] buffer = new byte[64 * 1024];
                            int bytesRead = 0;
                            intStopDownload = 1;
                            intPerStopDownload = intStopDownload;
                            do
                            {
                                if (intStopDownload != 1)
                                {
                                    intPerStopDownload = intStopDownload;
                                    break;
                                }
                                bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                                totalBytesRead += bytesRead;
                                fileStream.Write(buffer, 0, bytesRead);
                                intProgress = contentLength > 0 ? (int)(totalBytesRead * 100 / contentLength) : 100;
                                if (intProgress != intLocProgress)
                                {
                                    intLocProgress = intProgress;
                                    evtDownProgress?.Invoke(obMsgDt, intProgress);
                                }
                            } while (bytesRead != 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}
