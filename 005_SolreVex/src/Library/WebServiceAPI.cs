using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace SolreVex.Library
{
    /// <summary>
    /// Posts to the server ({url}/{api}/{session}/?k=v...) and downloads its files.
    /// </summary>
    public class WebServiceAPI
    {
        public string GetPost(string strUrl, string strAPI = "", string strSessionId = "", params string[] strArrPostData)
        {
            try
            {
                byte[] arrPostData = new UTF8Encoding(false).GetBytes(JoinParameters(strArrPostData));
                WebRequest obRequest = WebRequest.Create(BuildUrl(strUrl, strAPI, strSessionId));
                obRequest.Method = "POST";
                obRequest.ContentType = "application/x-www-form-urlencoded";
                obRequest.ContentLength = arrPostData.Length;
                using (Stream obStream = obRequest.GetRequestStream())
                    obStream.Write(arrPostData, 0, arrPostData.Length);
                string strResult;
                using (WebResponse obResponse = obRequest.GetResponse())
                using (StreamReader obReader = new StreamReader(obResponse.GetResponseStream()))
                    strResult = obReader.ReadToEnd();
                return IsJson(strResult) ? strResult : string.Empty;
            }
            catch (Exception exc)
            {
                if (CommonStaticData.blDisplayException)
                    Console.WriteLine(exc.Message + "   GetPostWebServiceAPI");
                return string.Empty;
            }
        }

        public string GetURL(string strUrl, string strAPI = "", string strSessionId = "", params string[] strArrPostData)
        {
            return BuildUrl(strUrl, strAPI, strSessionId) + JoinParameters(strArrPostData);
        }

        public Dictionary<string, string> GetServiceResponse(string strResult)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
            return serializer.Deserialize<Dictionary<string, string>>(strResult);
        }

        public object GetServiceResponse(string strResult, Type t)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
            return serializer.Deserialize(strResult, t);
        }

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
                        strName = strName != null && strName.Contains("filename=") ? strName.Substring(strName.IndexOf("filename=") + 9).Trim('"', ' ') : DateTime.Now.ToString("yyyyMMddHHmmssFFF");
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

        private static string BuildUrl(string strUrl, string strAPI, string strSessionId)
        {
            return strUrl + (!string.IsNullOrEmpty(strAPI) ? "/" + strAPI : "") + (!string.IsNullOrEmpty(strSessionId) ? "/" + strSessionId : "") + "/?";
        }

        private static string JoinParameters(string[] strArrPostData)
        {
            if (strArrPostData.Length % 2 != 0)
                throw new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc");
            StringBuilder sbData = new StringBuilder();
            for (int i = 0; i < strArrPostData.Length; i += 2)
                sbData.Append(i == 0 ? "" : "&").Append(strArrPostData[i]).Append("=").Append(strArrPostData[i + 1]);
            return sbData.ToString();
        }

        private static bool IsJson(string input)
        {
            input = input.Trim();
            return (input.StartsWith("{") && input.EndsWith("}")) || (input.StartsWith("[") && input.EndsWith("]"));
        }
    }
}
