using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace TelmeRel.Library
{
    /// <summary>
    /// Posts the schedules APIs: POST {base}/{api}/{session}/? with the form body k=v&amp;k=v (as the queues post).
    /// </summary>
    public class WebServiceAPI
    {
        public string GetPost(string strUrl, string strAPI = "", string strSessionId = "", params string[] strArrPostData)
        {
            try
            {
                if (strArrPostData.Length % 2 != 0)
                {
                    throw new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc");
                }
                string strPostData = string.Empty;
                for (int i = 0; i < strArrPostData.Length; i = i + 2)
                {
                    strPostData += string.Format("&{0}={1}", WebUtility.UrlEncode(strArrPostData[i]), WebUtility.UrlEncode(strArrPostData[i + 1]));
                }
                if (strPostData.Length > 0)
                    strPostData = strPostData.Remove(0, 1);
                byte[] arrPostData = new UTF8Encoding(false).GetBytes(strPostData);
                strUrl += (!string.IsNullOrEmpty(strAPI) ? "/" + strAPI : "") + (!string.IsNullOrEmpty(strSessionId) ? "/" + strSessionId : "") + "/?";
                WebRequest obRequest = WebRequest.Create(strUrl);
                obRequest.Method = "POST";
                obRequest.ContentType = "application/x-www-form-urlencoded";
                obRequest.ContentLength = arrPostData.Length;
                obRequest.Timeout = CommonStaticData.intTimeOut;
                using (Stream obStream = obRequest.GetRequestStream())
                {
                    obStream.Write(arrPostData, 0, arrPostData.Length);
                }
                string strResult;
                using (StreamReader obReader = new StreamReader(obRequest.GetResponse().GetResponseStream()))
                {
                    strResult = obReader.ReadToEnd().Trim();
                }
                //  A reply that is not JSON counts as no reply.
                return strResult.StartsWith("{") && strResult.EndsWith("}") ? strResult : string.Empty;
            }
            catch (Exception exc)
            {
                if (CommonStaticData.blDisplayException)
                    Console.WriteLine(exc.Message + "   GetPostWebServiceAPI");
                return string.Empty;
            }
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
    }
}
