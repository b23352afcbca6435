using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GalveLio.Data;
using System.Web.Script.Serialization;

namespace GalveLio.Logic
{
    class WebServiceAPI
    {
        private WebClient webClient = null;

        private int intProgressValue = 0;
        private ClsHeaderQueue ObClsHeaderQueue = null;

        public event EventHandler evtProgress = null;

        private volatile String strUploadingResult = string.Empty;

        private readonly ManualResetEvent mreUploadDone = new ManualResetEvent(false);

        public string GetPost(string strUrl, string strAPI = "", string strSessionId = "", params string[] strArrPostData)
        {
            try
            {
                int intInternet = 0;
                lock (CommonStaticData.objLockUpdateInternet)
                {
                    intInternet = CommonStaticData.internet;
                }
                    string strResult = string.Empty;
                    string strPostData = string.Empty;
                    Encoding encoding = new UTF8Encoding(true, true);
                    if (strArrPostData.Length % 2 != 0)
                    {
                        throw new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc");
                    }
                    for (int i = 0; i < strArrPostData.Length; i = i + 2)
                    {
                        strPostData += string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]);
                    }
                    if (strPostData.Length > 0)
                        strPostData = strPostData.Remove(0, 1);
                    byte[] arrPostData = encoding.GetBytes(strPostData);
                    strUrl += (strAPI != null && strAPI.Length > 0 ? "/" + strAPI : "") + (strSessionId != null && strSessionId.Length > 0 ? "/" + strSessionId : "");
                    strUrl += "/?";
                    WebRequest WebRequest = WebRequest.Create(strUrl);
                    WebRequest.Method = "POST";
                    WebRequest.ContentType = "application/x-www-form-urlencoded";
                    WebRequest.ContentLength = arrPostData.Length;
                    WebRequest.Timeout = CommonStaticData.intTimeOut;
                    System.IO.Stream newStream = WebRequest.GetRequestStream();
                    newStream.WriteTimeout = CommonStaticData.intTimeOut;
                    newStream.Write(arrPostData, 0, arrPostData.Length);
                    newStream.Close();
                    WebResponse WebResponse = WebRequest.GetResponse();
                    newStream = WebResponse.GetResponseStream();
                    StreamReader sr = new StreamReader(newStream);
                    strResult = sr.ReadToEnd();

                    int iLength = strResult.Length;
                    sr.Close();

                    //  Code to check the string is a Valid JSON or Not.
                    if (!IsJson(strResult))
                    {
                        strResult = "";
                    }

                    return strResult;
            }
            catch (Exception exc)
            {
                if (CommonStaticData.blDisplayException)
                    Console.WriteLine(exc.Message + "   GetPostWebServiceAPI");
                return string.Empty;
            }
        }

        public string GetPost1(string strUrl, string strAPI = "", string strSessionId = "", string strInfoData = "", params string[] strArrPostData)
        {
            try
            {
                int intInternet = 0;
                lock (CommonStaticData.objLockUpdateInternet)
                {
                    intInternet = CommonStaticData.internet;
                }
                string strResult = string.Empty;
                string strPostData = string.Empty;
                Encoding encoding = new UTF8Encoding(true, true);
                if (strArrPostData.Length % 2 != 0)
                {
                    throw new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc");
                }
                for (int i = 0; i < strArrPostData.Length; i = i + 2)
                {
                    strPostData += string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]);
                }
                if (strPostData.Length > 0)
                    strPostData = strPostData.Remove(0, 1);

                strPostData = strPostData + strInfoData;

                byte[] arrPostData = encoding.GetBytes(strPostData);

                strUrl += (strAPI != null && strAPI.Length > 0 ? "/" + strAPI : "") + (strSessionId != null && strSessionId.Length > 0 ? "/" + strSessionId : "");
                strUrl += "/?";

                WebRequest WebRequest = WebRequest.Create(strUrl);
                WebRequest.Method = "POST";
                WebRequest.ContentType = "application/x-www-form-urlencoded";
                WebRequest.ContentLength = arrPostData.Length;
                WebRequest.Timeout = CommonStaticData.intTimeOut;
                System.IO.Stream newStream = WebRequest.GetRequestStream();
                newStream.WriteTimeout = CommonStaticData.intTimeOut;
                newStream.Write(arrPostData, 0, arrPostData.Length);
                newStream.Close();
                WebResponse WebResponse = WebRequest.GetResponse();
                newStream = WebResponse.GetResponseStream();
                StreamReader sr = new StreamReader(newStream);
                strResult = sr.ReadToEnd();

                int iLength = strResult.Length;
                sr.Close();

                //  Code to check the string is a Valid JSON or Not.
                if (!IsJson(strResult))
                {
                    strResult = "";
                }

                return strResult;
            }
            catch (Exception exc)
            {
                if (CommonStaticData.blDisplayException)
                    Console.WriteLine(exc.Message + "   GetPostWebServiceAPI");
                return string.Empty;
            }
        }

        public string GetPostAI(string strURL, string strKey, Dictionary<string, string> strArrPostData)
        {
            try
            {
                int intInternet = 1;
                string strResult = string.Empty;
                string strPostData = string.Empty;
                Encoding encoding = new UTF8Encoding(true, true);
                string strMessage = "{\"messages\": [{\"role\": \"system\", \"content\": \"You are a " + EscapeJson(strArrPostData["topic"]) + " assistant.\"},{\"role\": \"user\", \"content\": \"" + EscapeJson(strArrPostData["message"]) + "\"}],\"model\": \"gpt-3.5-turbo\"}";
                byte[] arrPostData = encoding.GetBytes(strMessage);

                System.Net.WebRequest webRequest = WebRequest.Create(strURL);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Headers.Add("Authorization", "Bearer " + strKey);

                webRequest.ContentLength = arrPostData.Length;
                webRequest.Timeout = 300000;
                System.IO.Stream newstream = webRequest.GetRequestStream();
                newstream.WriteTimeout = 300000;

                newstream.Write(arrPostData, 0, arrPostData.Length);
                newstream.Close();
                System.Net.WebResponse webResponse = webRequest.GetResponse();
                newstream = webResponse.GetResponseStream();
                StreamReader sr = new StreamReader(newstream);
                strResult = sr.ReadToEnd();

                int iLength = strResult.Length;

                sr.Close();

                //  Code to check the string is a Valid JSON or Not.
                if (!IsJson(strResult))
                {
                    strResult = "";
                }
                return strResult;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
                return  "error";                                    
            }
        }

        private static string EscapeJson(string strValue)
        {
            string strQuoted = new JavaScriptSerializer().Serialize(strValue ?? string.Empty);
            return strQuoted.Substring(1, strQuoted.Length - 2);
        }

        public string GetURL(string strUrl, string strAPI = "", string strSessionId = "", params string[] strArrPostData)
        {
            try
            {
                string strPostData = string.Empty;
                ASCIIEncoding encoding = new ASCIIEncoding();
                if (strArrPostData.Length % 2 != 0)
                {
                    throw new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc");
                }
                for (int i = 0; i < strArrPostData.Length; i = i + 2)
                {
                    strPostData += string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]);
                }
                if (strPostData.Length > 0)
                    strPostData = strPostData.Remove(0, 1);

                strUrl += (strAPI != null && strAPI.Length > 0 ? "/" + strAPI : "") + (strSessionId != null && strSessionId.Length > 0 ? "/" + strSessionId : "");
                strUrl += "/?";
                return strUrl + strPostData;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        public Dictionary<string, string> GetServiceResponse11(string strResult)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                serializer.MaxJsonLength = int.MaxValue;
                Dictionary<string, string> Resdata = serializer.Deserialize<Dictionary<string, string>>(strResult);
                return Resdata;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        public Dictionary<string, object> GetServiceResponse1(string strResult)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                serializer.MaxJsonLength = int.MaxValue;
                Dictionary<string, object> Resdata = serializer.Deserialize<Dictionary<string, object>>(strResult);
                return Resdata;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        public object GetServiceResponse(string strResult, Type t)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                serializer.MaxJsonLength = int.MaxValue;
                object Resdata = serializer.Deserialize(strResult, t);
                return Resdata;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        void OnCompleteUploadFile(object sender, UploadFileCompletedEventArgs e)
        {
            int iLineNo = 0;
            try
            {

                byte[] arrData = e.Result;
                string strResponse = arrData != null ? Encoding.UTF8.GetString(arrData) : null;
                strResponse = strResponse != null ? (IsJson(strResponse) ? strResponse : null) : null;
                strUploadingResult = strResponse;
            }
            catch (Exception exc)
            {
                strUploadingResult = null;
                if (CommonStaticData.blDisplayException)
                    Console.WriteLine(exc.Message + "---Line No---- " + iLineNo + "     OnCompleteUploadFileWebServiceAPI");

            }
            finally
            {
                mreUploadDone.Set();
            }
        }

        void onProgressChangedUpload(object sender, UploadProgressChangedEventArgs e)
        {
            try
            {
                int i = e.ProgressPercentage;

                if (intProgressValue != i)
                {
                    intProgressValue = i;
                    ObClsHeaderQueue.intFileProgress = i;
                    if (evtProgress != null)
                    {
                        evtProgress(ObClsHeaderQueue, null);
                    }
                }

            }
            catch (Exception exc) { Console.WriteLine(exc.StackTrace); }
        }

        public string uploadFile(string strUrl, string strPath, int intInternet, ClsHeaderQueue ObClsHeaderQueue)
        {
            string strRetVal = string.Empty;
            try
            {
                if (intInternet == 1)
                {
                    this.ObClsHeaderQueue = ObClsHeaderQueue;
                    webClient = new WebClient();
                    intProgressValue = 0;
                    webClient.UploadFileCompleted += new UploadFileCompletedEventHandler(OnCompleteUploadFile);
                    webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(onProgressChangedUpload);

                    if (File.Exists(strPath))
                    {
                        webClient.Encoding = new System.Text.UTF8Encoding();
                        strUploadingResult = string.Empty;
                        mreUploadDone.Reset();
                        SynchronizationContext objPrevContext = SynchronizationContext.Current;
                        SynchronizationContext.SetSynchronizationContext(null);
                        try
                        {
                            webClient.UploadFileAsync(new Uri(strUrl), strPath);
                        }
                        finally
                        {
                            SynchronizationContext.SetSynchronizationContext(objPrevContext);
                        }
                        while (strUploadingResult == string.Empty)
                        {
                            mreUploadDone.WaitOne();
                        }
                        strRetVal = strUploadingResult == null ? string.Empty : strUploadingResult;
                        webClient = null;
                    }
                }
            }
            catch (Exception exc)
            {
                strRetVal = string.Empty;
                Console.WriteLine(exc.StackTrace);
            }
            return strRetVal;
        }

        public byte[] UploadFiles(string address, List<UploadFile> files, Dictionary<string, string> values)
        {
            byte[] response = null;

            try
            {
                var request = WebRequest.Create(address);
                request.Method = "POST";
                var boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x", System.Globalization.NumberFormatInfo.InvariantInfo);
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                boundary = "--" + boundary;
                using (var requestStream = request.GetRequestStream())
                {
                    // Write the values
                    foreach (var name in values.Keys)
                    {
                        var buffer = Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
                        requestStream.Write(buffer, 0, buffer.Length);
                        buffer = Encoding.ASCII.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"{1}{1}", name, Environment.NewLine));
                        requestStream.Write(buffer, 0, buffer.Length);
                        buffer = Encoding.UTF8.GetBytes(values[name] + Environment.NewLine);
                        requestStream.Write(buffer, 0, buffer.Length);
                    }


                    // Write the files
                    foreach (var file in files)
                    {
                        if (file.isFileAvailable)
                        {
                            file.Stream = File.Open(file.NewFilePath, FileMode.Open);
                            var buffer = Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
                            requestStream.Write(buffer, 0, buffer.Length);
                            buffer = Encoding.UTF8.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"{2}", file.Name, file.Filename, Environment.NewLine));
                            requestStream.Write(buffer, 0, buffer.Length);
                            buffer = Encoding.ASCII.GetBytes(string.Format("Content-Type: {0}{1}{1}", file.ContentType, Environment.NewLine));
                            requestStream.Write(buffer, 0, buffer.Length);
                            file.Stream.CopyTo(requestStream);
                            buffer = Encoding.ASCII.GetBytes(Environment.NewLine);
                            requestStream.Write(buffer, 0, buffer.Length);
                        }

                    }
                    var boundaryBuffer = Encoding.ASCII.GetBytes(boundary + "--");
                    requestStream.Write(boundaryBuffer, 0, boundaryBuffer.Length);
                }
                using (var responseReader = request.GetResponse())
                {
                    using (var responseStream = responseReader.GetResponseStream())
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            responseStream.CopyTo(memoryStream);
                            response = memoryStream.ToArray();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            finally
            {
                foreach (var item in files)
                {
                    try
                    {
                        if (item.Stream != null)
                        {
                            item.Stream.Flush();
                            item.Stream.Close();
                            item.Stream.Dispose();
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.StackTrace);
                    }
                }
            }

            return response;
        }

        public void CancelUploading()
        {
            try
            {
                if (webClient != null)
                {
                    if (webClient.IsBusy)
                    {
                        webClient.CancelAsync();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        bool IsJson(string input)
        {
            input = input.Trim();
            return (input.StartsWith("{") && input.EndsWith("}")) || (input.StartsWith("[") && input.EndsWith("]"));
        }

    }
}
