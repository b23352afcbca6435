/*
 * Wraps HTTP calls to a message web service and the JSON handling around them for a desktop
 * client. The GetPost variants and GetMessagePost turn name/value pairs into a form-encoded POST
 * body. They send it only when the shared internet flag reads 1 or the first value is "ping", and
 * return the reply only if it looks like a JSON object or array; the GetServiceResponse overloads
 * then deserialize that text. Downloads stream a response into a file in 64 KiB chunks and report
 * whole percentages through evtDownProgress. Queued uploads copy the file into the upload queue
 * folder and send it with WebClient asynchronously; the completion handler archives a copy per
 * recipient and raises evtCloseQueue. The upload and download loops are stopped by writing 0 into
 * the public stop fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using TelleTra.Logic;
using System.Windows;
using MessageBox = DialogueLibrary.Logic.DialogueLibMessageBox;
using System.Windows.Controls;

namespace DialogueLibrary.Logic
{
    /*
     * Class contains methods which is used to interact with web services
     */
    public class WebServiceAPI
    {
        /// <summary>
        /// Message of the upload started most recently by uploadFileQueue. Both upload event
        /// handlers read it instead of their event arguments and pass it on as the event sender.
        /// </summary>
        private NewMessageDetails1 obGlobleMessageUI;
        /// <summary>
        /// Parsed reply of the last completed queue upload, written by OnCompleteUploadFileQueue.
        /// It is set to null when parsing starts, and to a status 0 object when the completion
        /// handling throws before any reply was parsed.
        /// </summary>
        public MessageSendResponse obMsgResponse;

        /* 
         * obCommonFun is used to get common functions.
         */
        DialogueLibCommonFunction obCommonFun = new DialogueLibCommonFunction();
        

        /* 
         * intDraftOrNot is used to store whether the message is draft or not.
         */
        public int intDraftOrNot = 0;

        /// <summary>
        /// When true, every GetPost reply is appended to ApiLogs.txt in the app data folder,
        /// labelled with the value of the first post pair.
        /// </summary>
        private bool blSaveLogs = false;
        /// <summary>
        /// When true, the download loops skip the percentage calculation and raise no progress
        /// events.
        /// </summary>
        public bool blAllDownload = false;
        /// <summary>
        /// Upload keep-going flags. uploadFileQueue sets both to 1 before sending, and
        /// onProgressChangedUploadQueue cancels the WebClient as soon as either of them reads 0.
        /// </summary>
        public int intStopUpload = 0;
        public int intSignoutStopUpload = 0;
        /// <summary>
        /// Download keep-going flag. Each download sets it to 1 just before its read loop, and a
        /// later write of 0 makes the loop stop before its next read.
        /// </summary>
        public int intStopDownload = 0;
        /// <summary>
        /// Last percentage passed to evtDownProgress. updateDownloadProgress compares against it so
        /// that an unchanged value is not raised twice; it is not reset between downloads.
        /// </summary>
        public int intLocProgress = 0;
        /// <summary>
        /// Last upload percentage raised through evtProgressQueue, reset to 0 when a new queued
        /// upload starts.
        /// </summary>
        private int intProgressValue = 0;
        /*
         * strUploadingPath is used to store uploadingpath
         */
        private string strUploadingPath;

        /* 
         * Event raised when an upload from the queue has completed
         **/
        public event EventHandler evtCloseQueue;

        /* 
         * Event raised when an upload from the queue starts
         **/
        public event EventHandler<UpDownEventArgs> evtOpenQueue;
        /// <summary>
        /// Raised with the upload message as sender whenever the doubled, capped upload percentage
        /// changes.
        /// </summary>
        public event EventHandler<ProgressEventArgs> evtProgressQueue;
        /// <summary>
        /// Raised by updateDownloadProgress. The sender is the message passed to
        /// DownloadFileMessage, or null when DownloadFile reports.
        /// </summary>
        public event EventHandler<ProgressEventArgs> evtDownProgress;
        public event EventHandler<ProgressEventArgs> evtArchProgress;
        public event EventHandler evtArchClose;

        /* 
         * GetPost method is used to get response when URL is called.
         **/
        public string GetPost(string strUrl, int intTimeout, params string[] strArrPostData)
        {
            // Any failure lands in the catch below and yields an empty string, including a missing
            // second post value, a timeout, a network error or text the strict encoder rejects.
            try
            {
                int intInternet = 0;
                // The shared internet flag is read under objLockUpdateInternet and copied, so the
                // check below uses one value without holding the lock during the request.
                Monitor.Enter(DialogueLibCommonStaticData.objLockUpdateInternet);
                try
                {
                    intInternet = DialogueLibCommonStaticData.internet;
                }
                finally
                {
                    Monitor.Exit(DialogueLibCommonStaticData.objLockUpdateInternet);
                }
                string strResult = string.Empty;
                // The request is sent only when the copied flag is 1 or the first pair's value is
                // "ping", so a ping can reach the server while the flag says offline. When the
                // flag is not 1, a post array with fewer than two entries makes this index throw,
                // and the method returns empty.
                if (intInternet == 1 || strArrPostData[1] == "ping")
                {
                    string strData = string.Empty;
                    // The second true makes GetBytes throw on unpaired surrogates instead of
                    // substituting them. GetBytes does not write the byte order mark that the
                    // first true enables.
                    System.Text.Encoding encodedText = new UTF8Encoding(true, true);
                    // Values arrive as name, value pairs; an odd count cannot be paired and
                    // returns an empty string without contacting the server.
                    if (strArrPostData.Length % 2 != 0)
                    {
                        return "";
                    }
                    // Example: {"api","ping","id","5"} builds "&api=ping&id=5", and removing the
                    // first character gives "api=ping&id=5". Names and values are inserted as
                    // given, without URL encoding.
                    for (int i = 0; i < strArrPostData.Length; i = i + 2)
                    {
                        strData += (string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]));
                    }
                    // With no pairs the string is still empty here, so Remove throws and the catch
                    // returns an empty string.
                    strData = strData.Remove(0, 1);

                    byte[] postDataAsBytes = encodedText.GetBytes(strData);
                    WebRequest objWebReq = WebRequest.Create(strUrl);
                    objWebReq.Method = "POST";
                    objWebReq.ContentType = "application/x-www-form-urlencoded";
                    // ContentLength has to match the encoded byte count, because the whole body is
                    // written in one call right after.
                    objWebReq.ContentLength = postDataAsBytes.Length;
                    // WebRequest.Timeout is in milliseconds and covers getting the request stream
                    // and the response. The same value becomes the write timeout of the body
                    // stream.
                    objWebReq.Timeout = intTimeout;
                    Stream requestStream = objWebReq.GetRequestStream();
                    requestStream.WriteTimeout = intTimeout;
                    requestStream.Write(postDataAsBytes, 0, postDataAsBytes.Length);
                    // Closing the request stream completes the body before GetResponse is called.
                    requestStream.Close();
                    WebResponse objResponse = objWebReq.GetResponse();
                    requestStream = objResponse.GetResponseStream();
                    var objReader = new StreamReader(requestStream);
                    strResult = objReader.ReadToEnd();
                    // Each log entry names the call by strArrPostData[1], the value of the first
                    // pair, followed by the raw reply.
                    if (blSaveLogs)
                        File.AppendAllText(DialogueLibCommonStaticData.strAppDataPath + "ApiLogs.txt", "----------------" + strArrPostData[1] + "============" + strResult);
                    objReader.Close();
                }
                // Only text that starts with { and ends with }, or starts with [ and ends with ],
                // is returned. Any other reply gives an empty string, as does the offline case
                // where strResult stays empty. Unlike IsJson, the text is not trimmed first, so
                // leading or trailing whitespace also yields an empty string.
                if ((strResult.StartsWith("{") && strResult.EndsWith("}")) || (strResult.StartsWith("[") && strResult.EndsWith("]")))
                {
                    return strResult;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                // Errors are shown in a message box only when the shared display flag is set.
                // Either way the caller gets an empty string.
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(e.Message + "---Line No---- ", "GetPostWebServiceAPI");
                return string.Empty;
            }
        }

        /* 
         * GetPost method is used to get response when URL is called.
         **/
        public string GetPost(string strUrl, string strAPIName, string strSession, int intTimeout, params string[] strArrPostData)
        {
            try
            {
                int intInternet = 0;
                Monitor.Enter(DialogueLibCommonStaticData.objLockUpdateInternet);
                try
                {
                    intInternet = DialogueLibCommonStaticData.internet;
                }
                finally
                {
                    Monitor.Exit(DialogueLibCommonStaticData.objLockUpdateInternet);
                }
                string strResult = string.Empty;
                // As in the first overload, the flag or a "ping" first value lets the request go.
                // strArrPostData[1] is evaluated only when the flag is not 1, so an empty array
                // throws and returns empty while offline, but sends an empty body while online.
                if (intInternet == 1 || strArrPostData[1] == "ping")
                {
                    string strData = string.Empty;
                    System.Text.Encoding encodedText = new UTF8Encoding(true, true);
                    // An empty pair list is allowed here and leaves the body empty; otherwise the
                    // pairs are joined and the leading ampersand removed as in the first overload.
                    if (strArrPostData.Length != 0)
                    {
                        if (strArrPostData.Length % 2 != 0)
                        {
                            return "";
                        }
                        for (int i = 0; i < strArrPostData.Length; i = i + 2)
                        {
                            strData += (string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]));
                        }
                        strData = strData.Remove(0, 1);
                    }
                    byte[] postDataAsBytes = encodedText.GetBytes(strData);
                    // The endpoint is the base URL, then the API name, an optional session segment
                    // and a trailing ?, with nothing inserted between strUrl and the API name.
                    // Example: base "svc/", API "login" and session "abc" give "svc/login/abc/?";
                    // a null or empty session gives "svc/login/?".
                    strUrl += strAPIName + "/";
                    if (strSession != null && strSession.Length > 0)
                    {
                        strUrl += strSession + "/";
                    }
                    strUrl += "?";
                    WebRequest objWebReq = WebRequest.Create(strUrl);
                    objWebReq.Method = "POST";
                    objWebReq.ContentType = "application/x-www-form-urlencoded";
                    objWebReq.ContentLength = postDataAsBytes.Length;
                    objWebReq.Timeout = intTimeout;
                    Stream requestStream = objWebReq.GetRequestStream();
                    requestStream.WriteTimeout = intTimeout;
                    requestStream.Write(postDataAsBytes, 0, postDataAsBytes.Length);
                    requestStream.Close();
                    WebResponse objResponse = objWebReq.GetResponse();
                    requestStream = objResponse.GetResponseStream();
                    var objReader = new StreamReader(requestStream);
                    strResult = objReader.ReadToEnd();
                    if (blSaveLogs)
                        File.AppendAllText(DialogueLibCommonStaticData.strAppDataPath + "ApiLogs.txt", "----------------" + strArrPostData[1] + "============" + strResult);
                    objReader.Close();
                }

                // The same JSON shape check as the first overload, without trimming.
                if ((strResult.StartsWith("{") && strResult.EndsWith("}")) || (strResult.StartsWith("[") && strResult.EndsWith("]")))
                {
                    return strResult;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(e.Message + "---Line No---- ", "GetPostWebServiceAPI");
                return string.Empty;
            }
        }

        /* 
         * GetMessagePost method is used to get response when URL is called.
         **/
        public string GetMessagePost(string strUrl, string strAPIName, string strSession, int intTimeout, params string[] strArrPostData)
        {
            try
            {
                int intInternet = 0;
                Monitor.Enter(DialogueLibCommonStaticData.objLockUpdateInternet);
                try
                {
                    intInternet = DialogueLibCommonStaticData.internet;
                }
                finally
                {
                    Monitor.Exit(DialogueLibCommonStaticData.objLockUpdateInternet);
                }
                string strResult = string.Empty;
                // The same online-or-ping gate as GetPost. An empty pair list always ends with an
                // empty result: offline the index throws, and online the Remove below throws on
                // the empty string.
                if (intInternet == 1 || strArrPostData[1] == "ping")
                {
                    string strData = string.Empty;
                    System.Text.Encoding encodedText = new UTF8Encoding(true, true);
                    if (strArrPostData.Length % 2 != 0)
                    {
                        return "";
                    }
                    for (int i = 0; i < strArrPostData.Length; i = i + 2)
                    {
                        strData += (string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]));
                    }
                    strData = strData.Remove(0, 1);

                    byte[] postDataAsBytes = encodedText.GetBytes(strData);
                    // The session segment is added even when it is null or empty. Base "svc/", API
                    // "send" and a null session give "svc/send//?".
                    strUrl += strAPIName + "/" + strSession + "/?";
                    WebRequest objWebReq = WebRequest.Create(strUrl);
                    objWebReq.Method = "POST";
                    objWebReq.ContentType = "application/x-www-form-urlencoded";
                    objWebReq.ContentLength = postDataAsBytes.Length;
                    objWebReq.Timeout = intTimeout;
                    Stream requestStream = objWebReq.GetRequestStream();
                    requestStream.WriteTimeout = intTimeout;
                    requestStream.Write(postDataAsBytes, 0, postDataAsBytes.Length);
                    requestStream.Close();
                    WebResponse objResponse = objWebReq.GetResponse();
                    requestStream = objResponse.GetResponseStream();
                    var objReader = new StreamReader(requestStream);
                    strResult = objReader.ReadToEnd();
                    objReader.Close();
                }
                // IsJson trims before it checks, so a JSON reply surrounded by whitespace is
                // accepted here, but the untrimmed text is what gets returned.
                strResult = IsJson(strResult) ? strResult : "";
                return strResult;
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(e.Message + "---Line No---- ", "GetPostWebServiceAPI");
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends an empty POST to base + API + "/" + session + "/?" and returns the reply only if
        /// IsJson accepts it. It does not read the internet flag, so it always attempts the
        /// request.
        /// </summary>
        public string GetCheckPost(string strUrl, string strAPIName, string strSession, int intTimeOut)
        {
            try
            {
                string strResult = string.Empty;
                System.Text.Encoding encodedText = new UTF8Encoding(true, true);
                strUrl += strAPIName + "/" + strSession + "/?";
                WebRequest objWebReq = WebRequest.Create(strUrl);
                objWebReq.Method = "POST";
                objWebReq.ContentType = "application/x-www-form-urlencoded";
                objWebReq.Timeout = intTimeOut;
                // The request stream is opened and closed without anything being written, so the
                // POST carries no body.
                Stream requestStream = objWebReq.GetRequestStream();
                requestStream.WriteTimeout = intTimeOut;
                requestStream.Close();
                WebResponse objResponse = objWebReq.GetResponse();
                requestStream = objResponse.GetResponseStream();
                var objReader = new StreamReader(requestStream);
                strResult = objReader.ReadToEnd();
                objReader.Close();
                strResult = IsJson(strResult) ? strResult : "";
                return strResult;
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(e.Message + "---Line No---- ", "GetPostWebServiceAPI");
                return string.Empty;
            }
        }

        /*
         * GetServiceResponse method is used to convert string to dictionary format.
         **/
        public Dictionary<string, string> GetServiceResponse(string strResult)
        {
            /* 
             * objDictionary is the local instance of type Dictionary that is used to store <string,string> data
             */
            Dictionary<string, string> objDictionary = null;
            try
            {
                var js = new JavaScriptSerializer();
                // JavaScriptSerializer maps a JSON object onto the dictionary. If the text doesn't
                // fit this shape or is null, the exception is swallowed after the stack trace is
                // written to the console, and null is returned.
                objDictionary = js.Deserialize<Dictionary<string, string>>(strResult);
                return objDictionary;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return objDictionary;
        }

        /*
         * GetServiceResponse1 method is used to convert string to dictionary format.
         **/
        public Dictionary<string, object> GetServiceResponse1(string strResult)
        {
            /* 
             * objDictionary is the local instance of type Dictionary that is used to store <string,object> data
             */
            Dictionary<string, object> objDictionary = null;
            try
            {
                var js = new JavaScriptSerializer();
                // The values keep whatever types the serializer produces for them, so callers must
                // cast each value; on failure, null is returned.
                objDictionary = js.Deserialize<Dictionary<string, object>>(strResult);
                return objDictionary;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return objDictionary;
        }

        /*
         * GetServiceResponse method is used to convert string to an object of the given type.
         **/
        public object GetServiceResponse(string strResult, Type t)
        {
            try
            {
                var js = new JavaScriptSerializer();
                // Deserializes into the runtime type t, and the caller casts the result. Any
                // failure returns null without logging; OnCompleteUploadFileQueue uses this
                // overload for MessageSendResponse.
                return js.Deserialize(strResult, t);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /*
         * GetJsonFromList method is used to convert an object to JSON string.
         **/
        public string GetJsonFromList(object lst)
        {
            string strVal = "";
            try
            {
                var js = new JavaScriptSerializer();
                // Serializes any object graph to JSON text. A serializer failure, for example on a
                // circular reference, returns an empty string.
                return strVal = js.Serialize(lst);
            }
            catch (Exception)
            {

            }
            return strVal;
        }

        /* 
         * GetServiceResponse method is used to convert string to DefaultTextResponse class.
         **/
        public DefaultTextsResponse GetServiceResponse(string strResult, DefaultTextsResponse ob)
        {

            /* 
             * objDictionary is the local instance of type DefaultTextsResponse that is used to store DefaultTextsResponse data
             */
            DefaultTextsResponse objDictionary = null;
            try
            {
                var js = new JavaScriptSerializer();
                // The ob argument only selects this overload by its static type and its value is
                // never read, so a null variable of this type is enough.
                objDictionary = js.Deserialize<DefaultTextsResponse>(strResult);
                return objDictionary;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return objDictionary;
        }

        /* 
         * GetServiceResponse method is used to convert string to TextsResponse class.
         **/
        public TextsResponse GetServiceResponse(string strResult, TextsResponse ob)
        {

            /* 
             * objDictionary is the local instance of type TextsResponse that is used to store TextsResponse data
             */
            TextsResponse objDictionary = null;
            try
            {
                var js = new JavaScriptSerializer();
                // Same pattern as the DefaultTextsResponse overload: ob picks the target type, and
                // a parse failure returns null.
                objDictionary = js.Deserialize<TextsResponse>(strResult);
                return objDictionary;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return objDictionary;
        }

        /* 
         * GetServiceResponse method is used to convert string to TextGroupsResponse class.
         **/
        public TextGroupsResponse GetServiceResponse(string strResult, TextGroupsResponse ob)
        {

            /* 
             * objDictionary is the local instance of type TextGroupsResponse that is used to store TextGroupsResponse data
             */
            TextGroupsResponse objDictionary = null;
            try
            {
                var js = new JavaScriptSerializer();
                // ob only picks TextGroupsResponse as the target type; a parse failure returns
                // null after logging to the console.
                objDictionary = js.Deserialize<TextGroupsResponse>(strResult);
                return objDictionary;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return objDictionary;
        }

        /* 
         * GetServiceResponse method is used to convert string to LanguageResponse class.
         **/
        public LanguageResponse GetServiceResponse(string strResult, LanguageResponse ob)
        {

            /* 
             * objDictionary is the local instance of type LanguageResponse that is used to store LanguageResponse data
             */
            LanguageResponse objDictionary = null;
            try
            {
                var js = new JavaScriptSerializer();
                // ob only picks LanguageResponse as the target type; a parse failure returns null
                // after logging to the console.
                objDictionary = js.Deserialize<LanguageResponse>(strResult);
                return objDictionary;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return objDictionary;
        }

        /* 
         * GetServiceResponse method is used to convert string to ComMemberGroup class.
         **/
        public ComMemberGroup GetServiceResponse(string strResult, ComMemberGroup ob)
        {

            /* 
             * objDictionary is the local instance of type ComMemberGroup that is used to store ComMemberGroup data
             */
            ComMemberGroup objDictionary = null;
            try
            {
                var js = new JavaScriptSerializer();
                // ob only picks ComMemberGroup as the target type; a parse failure returns null
                // after logging to the console.
                objDictionary = js.Deserialize<ComMemberGroup>(strResult);
                return objDictionary;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return objDictionary;
        }

        /* 
         * GetServiceResponse method is used to convert string to RecComData class.
         **/
        public RecComData GetServiceResponse(string strResult, int indicator)
        {

            /* 
             * objDictionary is the local instance of type RecComData that is used to store RecComData data
             */
            try
            {
                var js = new JavaScriptSerializer();
                // The int parameter only separates this overload from the others, and its value is
                // not read.
                var objDictionary = js.Deserialize<RecComData>(strResult);
                return objDictionary;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        /*
         * DownloadFile method is used to download a file from server to client system.
         **/
        public void DownloadFile(string uri, string strDownloadedFile, ref int intProgress, int intInternet)
        {
            // intLoc records how far the method got and is appended to the exception message box,
            // so a failure can be placed within the method.
            int intLoc = 0;
            try
            {
                // 30 seconds in milliseconds, used for the connection, the per-read timeout and
                // the stream write timeout.
                int Timeoutt = 30000;
                intLoc = 1;
                // Nothing is requested unless the caller passes 1. The value is tested again on
                // every pass of the read loop, but as a by-value argument it cannot change during
                // the download.
                if (intInternet == 1)
                {
                    intLoc = 2;
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
                    webRequest.ReadWriteTimeout = Timeoutt;
                    webRequest.Timeout = Timeoutt;
                    intLoc = 3;
                    intLoc = 4;
                    HttpWebResponse httpWebResponse = (HttpWebResponse)webRequest.GetResponse();
                    intLoc = 5;
                    intLoc = 6;
                    intLoc = 7;
                    intLoc = 8;
                    int contentLength;
                    // A missing or unparsable Content-Length leaves contentLength at 0, the value
                    // TryParse assigns when it fails.
                    if (int.TryParse(httpWebResponse.Headers.Get("Content-Length"), out contentLength))
                    {
                        intLoc = 12;
                    }
                    intLoc = 13;
                    int totalBytesRead = 0;
                    intLoc = 30;
                    // A destination path of one character or less skips the body, and the method
                    // returns without writing a file.
                    if (strDownloadedFile.Length > 1)
                    {
                        intLoc = 31;
                        using (Stream responseStream = httpWebResponse.GetResponseStream())
                        {
                            intLoc = 32;
                            // File.OpenWrite creates the file, or opens an existing one without
                            // truncating it, and writes from the start.
                            using (Stream fileStream = File.OpenWrite(strDownloadedFile))
                            {
                                intLoc = 33;
                                // Reads go through a 64 KiB buffer. A Read may return fewer bytes
                                // than that, and only bytesRead bytes are written each pass.
                                byte[] buffer = new byte[64 * 1024];
                                intLoc = 34;
                                int bytesRead = 0;
                                bool blReadFailed = false;
                                intLoc = 35;
                                intLoc = 36;
                                // Because the stop flag is armed here, a 0 written by another
                                // thread during the loop ends the download at the next pass,
                                // leaving the bytes already written in the file.
                                intStopDownload = 1;
                                intLoc = 37;
                                responseStream.ReadTimeout = Timeoutt;
                                responseStream.WriteTimeout = Timeoutt;
                                do
                                {
                                    intLoc = 38;
                                    // Once the flag has been cleared, bytesRead is forced to 0 so
                                    // that the do-while ends without another read.
                                    if (intInternet == 1 && intStopDownload == 1)
                                    {
                                        intLoc = 39;
                                        try
                                        {
                                            intLoc = 40;
                                            bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                                            intLoc = 41;
                                        }
                                        catch (Exception)
                                        {
                                            // A read error, such as the 30-second read timeout,
                                            // stops the loop and marks the file for deletion
                                            // below.
                                            blReadFailed = true;
                                            break;
                                        }
                                        intLoc = 42;
                                        totalBytesRead += bytesRead;
                                        intLoc = 43;
                                        fileStream.Write(buffer, 0, bytesRead);
                                        intLoc = 44;
                                        if (!blAllDownload)
                                        {
                                            // Example: with a Content-Length of 200000, the first
                                            // 65536 bytes give 32.768, reported as 32. Percentages
                                            // are truncated, not rounded.
                                            double intpercentage = ((double)totalBytesRead / (double)contentLength) * 100;
                                            intLoc = 45;
                                            intLoc = 46;
                                            intProgress = (int)intpercentage;
                                            updateDownloadProgress(intProgress);
                                            intLoc = 47;
                                        }
                                    }
                                    else
                                    {
                                        intLoc = 48;
                                        bytesRead = 0;
                                        intLoc = 49;
                                    }
                                    intLoc = 50;
                                } while (bytesRead != 0);
                                intLoc = 51;
                                // The partly written file is closed before it is deleted, because
                                // File.Delete fails on a file that fileStream still holds open.
                                if (blReadFailed)
                                {
                                    fileStream.Close();
                                    File.Delete(strDownloadedFile);
                                }
                            }
                            intLoc = 52;
                        }
                        intLoc = 53;
                    }
                    intLoc = 54;
                    intLoc = 55;
                }
                intLoc = 56;
            }
            catch (Exception e)
            {
                // Errors are only shown, never rethrown. The caller cannot tell a failed download
                // from a finished one except by inspecting the file.
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(e.Message + "---Line No---- " + intLoc, "DownloadFileWebServiceAPI");
            }
        }

        /*
         * DownloadFileMessage method is used to download a message file from server to client system.
         **/
        public void DownloadFileMessage(string uri, string strDownloadedFile, ref int intProgress, int intInternet, NewMessageDetails1 obMsgDt, ref int intPerStopDownload)
        {
            // Works like DownloadFile, but reports progress with the message as sender and copies
            // the stop flag back through intPerStopDownload. intLoc is never advanced here, so the
            // error box always shows 0.
            int intLoc = 0;
            try
            {
                int Timeoutt = 30000;
                if (intInternet == 1)
                {
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
                    webRequest.ReadWriteTimeout = Timeoutt;
                    webRequest.Timeout = Timeoutt;
                    HttpWebResponse httpWebResponse = (HttpWebResponse)webRequest.GetResponse();
                    int contentLength;
                    if (int.TryParse(httpWebResponse.Headers.Get("Content-Length"), out contentLength))
                    {
                    }
                    int totalBytesRead = 0;
                    if (strDownloadedFile.Length > 1)
                    {
                        using (Stream responseStream = httpWebResponse.GetResponseStream())
                        {
                            using (Stream fileStream = File.OpenWrite(strDownloadedFile))
                            {
                                byte[] buffer = new byte[64 * 1024];
                                int bytesRead = 0;
                                intStopDownload = 1;
                                // intPerStopDownload starts at 1 and is rewritten from
                                // intStopDownload when a read fails or the flag stops the loop. It
                                // stays 1 after a normal finish or a failed read, and holds the
                                // cleared flag value when the download was stopped.
                                intPerStopDownload = intStopDownload;
                                responseStream.ReadTimeout = Timeoutt;
                                responseStream.WriteTimeout = Timeoutt;
                                do
                                {
                                    if (intInternet == 1 && intStopDownload == 1)
                                    {
                                        try
                                        {
                                            bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                                        }
                                        catch (Exception)
                                        {
                                            // A failed read only records the flag and leaves the
                                            // loop; the partly written file stays on disk.
                                            intPerStopDownload = intStopDownload;
                                            break;
                                        }
                                        totalBytesRead += bytesRead;
                                        fileStream.Write(buffer, 0, bytesRead);
                                        if (!blAllDownload)
                                        {
                                            double intpercentage = ((double)totalBytesRead / (double)contentLength) * 100;
                                            // 0/0 gives NaN, for example with an empty body and no
                                            // Content-Length; in that case 100 is reported.
                                            if (!double.IsNaN(intpercentage))
                                                intProgress = (int)intpercentage;
                                            else
                                                intProgress = 100;
                                            updateDownloadProgress(intProgress, obMsgDt);
                                        }
                                    }
                                    else
                                    {
                                        intPerStopDownload = intStopDownload;
                                        bytesRead = 0;
                                    }
                                } while (bytesRead != 0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(e.Message + "---Line No---- " + intLoc, "DownloadFileWebServiceAPI");
            }
        }

        /*
         * updateDownloadProgress method is used to update the download progressbar to client and display the percentage to client.
         **/
        private void updateDownloadProgress(int intPer, NewMessageDetails1 obMessage = null)
        {
            int intLoc = 0;
            try
            {
                intLoc = 1;
                // The event fires only when the value differs from intLocProgress, so consecutive
                // chunks within the same whole percent raise nothing.
                if (intPer != intLocProgress)
                {
                    intLocProgress = intPer;
                    ProgressEventArgs evtProgress = new ProgressEventArgs(intPer);
                    intLoc = 2;
                    if (evtDownProgress != null)
                    {
                        intLoc = 3;
                        // The sender is obMessage, which is null when DownloadFile reports, so
                        // handlers must accept a null sender.
                        evtDownProgress(obMessage, evtProgress);
                        intLoc = 4;
                    }
                    intLoc = 5;
                }
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(e.Message + "---Line No---- " + intLoc, "updateDownloadProgresseWebServiceAPI");
            }
        }

        /*
         * GetURL method is used to get complete URL and passe the URL to call API.
         **/
        public string GetURL(string strUrl, params string[] strArrPostData)
        {
            // Appends the joined pairs directly after strUrl with nothing inserted, so any ? or &
            // must already be on strUrl. Example: "svc/list?" with {"a","1","b","2"} gives
            // "svc/list?a=1&b=2".
            try
            {
                string strData = string.Empty;
                System.Text.ASCIIEncoding encodedText = new ASCIIEncoding();
                if (strArrPostData.Length % 2 != 0)
                {
                    return "";
                }
                for (int i = 0; i < strArrPostData.Length; i = i + 2)
                {
                    strData += (string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]));
                }
                // An empty pair list leaves strData empty, so Remove throws here and the method
                // returns an empty string.
                strData = strData.Remove(0, 1);
                return strUrl + strData;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return "";
        }

        /*
         * GetNewURL method is used to get complete URL and passe the URL to call API.
         **/
        public string GetNewURL(string strUrl, string strAPIName, string strSession, params string[] strArrPostData)
        {
            // Uses the same query building as GetURL, placed after the API name, the optional
            // session and a ? as in the second GetPost. Example: "svc/", "list", "abc" and
            // {"a","1"} give "svc/list/abc/?a=1". An empty or odd pair list returns empty.
            try
            {
                string strData = string.Empty;
                System.Text.ASCIIEncoding encodedText = new ASCIIEncoding();
                if (strArrPostData.Length % 2 != 0)
                {
                    return "";
                }
                for (int i = 0; i < strArrPostData.Length; i = i + 2)
                {
                    strData += (string.Format("&{0}={1}", strArrPostData[i], strArrPostData[i + 1]));
                }
                strData = strData.Remove(0, 1);

                strUrl += strAPIName + "/";
                if (strSession != null && strSession.Length > 0)
                {
                    strUrl += strSession + "/";
                }
                strUrl += "?";
                return strUrl + strData;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return "";
        }

        /*
         * OnComplete method is used to get result and status of the process after uploading file to server.
         **/
        private void OnCompleteUploadFileQueue(object sender, UploadFileCompletedEventArgs e)
        {
            int intLoc = 0;
            try
            {
                // The message comes from obGlobleMessageUI, not from sender, so this handler acts
                // on whichever message uploadFileQueue stored last.
                if (e != null && obGlobleMessageUI != null)
                {
                    NewMessageDetails1 obMsg = obGlobleMessageUI;
                    if (obMsg != null)
                    {
                        try
                        {
                            // e.Result throws when the upload was cancelled or failed, which
                            // routes those uploads to the cleanup catch below.
                            byte[] result = e.Result;
                            obMsgResponse = null;
                            // The reply bytes are decoded as UTF-8 and kept only if IsJson accepts
                            // them. Otherwise strResult becomes null and the else branch removes
                            // the queued copy.
                            string strResult = result != null ? Encoding.UTF8.GetString(result) : null;
                            strResult = strResult != null ? (IsJson(strResult) ? strResult : null) : null;
                            if (strResult != null)
                            {
                                obMsgResponse = (MessageSendResponse)GetServiceResponse(strResult, typeof(MessageSendResponse));
                                // Status 1 is treated as success. Any other status, or a reply
                                // that did not deserialize, only deletes the queued copy.
                                if (obMsgResponse != null && obMsgResponse.status == 1)
                                {
                                    // The copy that uploadFileQueue made under strOrignalFileName
                                    // is removed first. The queue-folder file named by obMsg.fn is
                                    // the one archived below.
                                    if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName))
                                        File.Delete(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName);
                                    if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.fn))
                                    {
                                        string[] splstrFileName = obMsg.fn.Split(new char[] { '.' });

                                        // The archive keeps the queued file's extension, and the
                                        // folder is named by GetFileName from the server's
                                        // datetime. Each copy is named by a message id; id 42 and
                                        // extension .jpg give 42.jpg.
                                        string strExt = Path.GetExtension(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.fn);
                                        string strFileN = obCommonFun.GetFileName(obMsgResponse.datetime);
                                        string pathDownload = DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder + strFileN + "\\";
                                        if (!Directory.Exists(pathDownload))
                                            obCommonFun.CreateDirectory(pathDownload);
                                        // The source path is captured here because CopyFile
                                        // overwrites obMsg.fn with the archived name.
                                        string strOriginalFileName = DialogueLibCommonStaticData.strPathQueueUpload + obMsg.fn;
                                        // With child messages, the reply list gives each recipient
                                        // its own message id. A person or group entry goes to the
                                        // parent when it matches the sender code, otherwise to the
                                        // child whose ps or gr matches. Conversation and everyone
                                        // entries go to the parent, and unmatched entries or other
                                        // types are skipped.
                                        if (obMsg.lstChildMessages != null && obMsg.lstChildMessages.Count > 0)
                                        {
                                            foreach (MessageSendList ob in obMsgResponse.list)
                                            {
                                                switch (ob.type)
                                                {
                                                    case "person":
                                                        if (obMsg.strSenderCode == ob.person)
                                                        {
                                                            CopyFile(ob.id, strExt, strOriginalFileName, obMsg, pathDownload);
                                                        }
                                                        else
                                                        {
                                                            NewMessageDetails1 objChildMsg = obMsg.lstChildMessages.Find(k => k.ps == ob.person);
                                                            if (objChildMsg != null)
                                                            {
                                                                CopyFile(ob.id, strExt, strOriginalFileName, objChildMsg, pathDownload);
                                                            }
                                                        }
                                                        break;
                                                    case "group":
                                                        if (obMsg.strSenderCode == ob.group)
                                                        {
                                                            CopyFile(ob.id, strExt, strOriginalFileName, obMsg, pathDownload);
                                                        }
                                                        else
                                                        {
                                                            NewMessageDetails1 objChildMsg = obMsg.lstChildMessages.Find(k => k.gr == ob.group);
                                                            if (objChildMsg != null)
                                                            {
                                                                CopyFile(ob.id, strExt, strOriginalFileName, objChildMsg, pathDownload);
                                                            }
                                                        }
                                                        break;
                                                    case "conversation":
                                                        CopyFile(ob.id, strExt, strOriginalFileName, obMsg, pathDownload);
                                                        break;
                                                    case "everyone":
                                                        CopyFile(ob.id, strExt, strOriginalFileName, obMsg, pathDownload);
                                                        break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without children, a single copy is archived under
                                            // the id at the top level of the reply.
                                            CopyFile(obMsgResponse.id, strExt, strOriginalFileName, obMsg, pathDownload);
                                        }
                                        if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.fn))
                                            File.Delete(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.fn);
                                    }
                                }
                                else
                                {
                                    if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName))
                                        File.Delete(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName);

                                }
                            }
                            else
                            {
                                if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName))
                                    File.Delete(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName);
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure in the block above, including a cancelled or failed
                            // upload, deletes both queued files. It leaves a status 0 response
                            // unless a reply was already parsed.
                            if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName))
                                File.Delete(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName);
                            if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.fn))
                                File.Delete(DialogueLibCommonStaticData.strPathQueueUpload + obMsg.fn);
                            if (obMsgResponse == null)
                            {
                                obMsgResponse = new MessageSendResponse();
                                obMsgResponse.status = 0;
                                obMsgResponse.messages = "";
                            }
                        }
                    }
                }
                // Raised after the success, failure and cleanup paths alike, with the uploaded
                // message as sender. Listeners have to check obMsgResponse to learn the result.
                if (evtCloseQueue != null)
                {
                    intLoc = 2;
                    evtCloseQueue(obGlobleMessageUI, EventArgs.Empty);
                    intLoc = 3;
                }
                intLoc = 4;
                intLoc = 5;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message + "---Line No---- " + intLoc, "OnCompleteUploadFileWebServiceAPI");
            }
        }
        /// <summary>
        /// Copies the queued upload into the archive folder as id plus extension and marks the
        /// message as downloaded under the new name. File.Copy does not overwrite, so an existing
        /// file with that name makes the copy fail; the error only goes to the console and the
        /// message stays unchanged. Images are flagged for display only when the auto display
        /// setting is on.
        /// </summary>
        private void CopyFile(string strMessageId, string strExt, string strOrignalFileName, NewMessageDetails1 obMsg, string pathDownload)
        {
            try
            {
                string strArchivedFileName = strMessageId + strExt;
                File.Copy(strOrignalFileName, pathDownload + strArchivedFileName);
                obMsg.intDownload = 1;
                obMsg.fn = strArchivedFileName;
                if (DialogueLibCommonStaticData.obSettingDetails.blAutoDisplay && obMsg.ft == "Image")
                {
                    obMsg.blViewFile = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /*
         * OnProgressChanged method is used to update the upload progressbar to client and display the percentage to client.
         **/
        void onProgressChangedUploadQueue(object sender, UploadProgressChangedEventArgs e)
        {
            try
            {
                // progress indicator

                int intVal = e.ProgressPercentage * 2;
                // The WebClient percentage is doubled and capped at 100: 20 becomes 40, and 60
                // becomes 120, which is reported as 100.
                intVal = intVal <= 100 ? intVal : 100;
                // Only changes are raised, so several callbacks at the same value produce a single
                // event.
                if (intProgressValue != intVal)
                {
                    intProgressValue = intVal;
                    ProgressEventArgs evtProgress = new ProgressEventArgs(intVal);
                    if (evtProgressQueue != null)
                    {
                        evtProgressQueue(obGlobleMessageUI, evtProgress);
                    }
                }
                // Each callback also checks the stop flags. If either has been set to 0,
                // CancelAsync ends the upload, and the completion handler then takes its cleanup
                // path.
                if (intStopUpload == 0 || intSignoutStopUpload == 0)
                {
                    if (sender != null && sender is WebClient)
                        ((WebClient)sender).CancelAsync();
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "onProgressChangedUploadWebServiceAPI");
            }
        }

        /*
         * uploadFileQueue method is used to upload file to server.
         **/
        public bool uploadFileQueue(string strUrl, string strPath, string strFileName, int DraftOrNot, int intArchForward, int intInternet, NewMessageDetails1 obMsg)
        {
            // Returns true only once the asynchronous upload has started; the outcome arrives
            // later through OnCompleteUploadFileQueue and evtCloseQueue.
            bool blVal = false;
            int intLoc = 0;
            try
            {
                intLoc = 1;
                if (intInternet == 1 && obMsg != null)
                {
                    intLoc = 2;
                    // Stored for the progress and completion handlers, which read it instead of
                    // their event arguments.
                    obGlobleMessageUI = obMsg;
                    if (obMsg != null)
                    {
                        intProgressValue = 0;
                        // A new WebClient is made on each call with both handlers attached. Its
                        // events are raised after this method has returned.
                        WebClient wc = new WebClient();
                        wc.UploadFileCompleted += new UploadFileCompletedEventHandler(OnCompleteUploadFileQueue);
                        wc.UploadProgressChanged += new UploadProgressChangedEventHandler(onProgressChangedUploadQueue);
                        // evtOpenQueue fires before the file checks, so listeners hear about an
                        // upload even when the method then returns false.
                        if (evtOpenQueue != null)
                        {
                            UpDownEventArgs evtOpen = new UpDownEventArgs(obMsg.strOrignalFileName, "Uploading");
                            evtOpen.obMsgDetails = obMsg;
                            evtOpenQueue(this, evtOpen);
                        }
                        if (strPath != null)
                        {
                            if (File.Exists(strPath))
                            {
                                // The queue folder is created if it is absent. A failure here is
                                // ignored and shows up as a failed copy below.
                                if (!Directory.Exists(DialogueLibCommonStaticData.strPathQueueUpload))
                                {
                                    try
                                    {
                                        new DialogueLibCommonFunction().CreateDirectory(DialogueLibCommonStaticData.strPathQueueUpload);
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                                bool blLoc = false;
                                try
                                {
                                    // The source is copied into the queue folder under
                                    // strOrignalFileName, overwriting any earlier copy, and that
                                    // copy is what gets sent. The completion handler deletes it
                                    // afterwards.
                                    File.Copy(strPath, DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName, true);
                                    blLoc = true;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                if (blLoc)
                                {
                                    wc.Encoding = new System.Text.UTF8Encoding();
                                    // Both stop flags are armed before sending; writing 0 to
                                    // either one cancels the upload at the next progress callback.
                                    intSignoutStopUpload = 1;
                                    intStopUpload = 1;

                                    // UploadFileAsync returns at once. A strUrl that is not an
                                    // absolute address makes the Uri constructor throw, and the
                                    // method returns false.
                                    wc.UploadFileAsync(new Uri(strUrl), DialogueLibCommonStaticData.strPathQueueUpload + obMsg.strOrignalFileName);
                                    intLoc = 6;
                                    blVal = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(e.Message + "---Line No---- " + intLoc, "uploadFileWebServiceAPI");
            }
            return blVal;
        }
        /// <summary>
        /// Checks only the first and last characters after trimming, so "{x}" passes while valid
        /// JSON such as a bare number or string fails. A null input throws, so callers handle null
        /// before calling.
        /// </summary>
        private bool IsJson(string input)
        {
            input = input.Trim();
            return (input.StartsWith("{") && input.EndsWith("}"))
                   || //For object
                   (input.StartsWith("[") && input.EndsWith("]")); //For array
        }
        /// <summary>
        /// Writes 0 to the static intStopDownload in DialogueLibCommonStaticData. Being static, it
        /// reads and writes no instance fields of this class.
        /// </summary>
        public static void onCancelDownLoadUpload()
        {
            try
            {
                DialogueLibCommonStaticData.intStopDownload = 0;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "onCancelDownLoadUpload");
            }
        }
    }
}
