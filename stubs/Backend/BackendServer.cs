// Stand-in for the product's backend server, which can't be had here. A small HttpListener program that
// answers "POST {base}/{api}/{session}/?" with the JSON replies the parts read, and keeps accounts, sessions,
// records and files in memory (files in a temp folder). Each part's APIs are registered by a method named
// Register* in its own file under Apis/; an API that no part registers falls to the generic record APIs below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Backend
{
    /// <summary>One request as the handlers see it.</summary>
    public class Request
    {
        public string strApi = string.Empty;
        public string strSession = string.Empty;
        /// <summary>Path segments after the API name and the session.</summary>
        public List<string> lstExtraPath = new List<string>();
        /// <summary>Form fields and query string fields, URL-decoded.</summary>
        public Dictionary<string, string> dicFields = new Dictionary<string, string>();
        /// <summary>Multipart files: field name, file name, bytes.</summary>
        public List<UploadedFile> lstFiles = new List<UploadedFile>();
        public byte[] arrBody = new byte[0];
        public string strContentType = string.Empty;
        /// <summary>Account of the session, null when the session is unknown.</summary>
        public Account obAccount = null;
        public HttpListenerRequest obHttpRequest = null;

        public string Get(string strKey, string strDefault = "")
        {
            string strValue;
            return dicFields.TryGetValue(strKey, out strValue) ? strValue : strDefault;
        }
    }

    public class UploadedFile
    {
        public string strField = string.Empty;
        public string strFileName = string.Empty;
        public byte[] arrData = new byte[0];
    }

    /// <summary>An account of the stand-in; every other value lives in dicFields.</summary>
    public class Account
    {
        public string strId = string.Empty;
        public Dictionary<string, string> dicFields = new Dictionary<string, string>();
    }

    /// <summary>A file reply: the handler returns it to send bytes instead of JSON.</summary>
    public class FileReply
    {
        public string strPath = string.Empty;
        public string strContentType = "application/octet-stream";
    }

    public partial class BackendServer : IDisposable
    {
        #region Fields

        private HttpListener obListener = null;
        private Thread thListen = null;
        private readonly JavaScriptSerializer obSerializer = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
        private readonly Dictionary<string, Func<Request, object>> dicApis = new Dictionary<string, Func<Request, object>>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> setOpenApis = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private int intNextId = 1000;

        /// <summary>Everything the stand-in keeps is guarded by this lock.</summary>
        public readonly object objLock = new object();
        public readonly Dictionary<string, Account> dicAccounts = new Dictionary<string, Account>();
        /// <summary>Session id to account id.</summary>
        public readonly Dictionary<string, string> dicSessions = new Dictionary<string, string>();
        /// <summary>Records by kind (the API name without its verb: "task", "case", ...).</summary>
        public readonly Dictionary<string, List<Dictionary<string, object>>> dicRecords = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Verify id of an applied add / edit to the id of its record.</summary>
        public readonly Dictionary<string, string> dicVerify = new Dictionary<string, string>();

        public int intPort { get; private set; }
        /// <summary>The base URL the clients post to.</summary>
        public string strBaseURL { get { return "http://127.0.0.1:" + intPort; } }
        /// <summary>Folder of the uploaded and served files.</summary>
        public string strFilesFolder { get; private set; }

        #endregion

        #region Start and stop

        public static BackendServer Start(int intPort = 0)
        {
            BackendServer obServer = new BackendServer();
            obServer.Listen(intPort);
            return obServer;
        }

        public BackendServer()
        {
            strFilesFolder = Path.Combine(Path.GetTempPath(), "BackendStandIn", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFilesFolder);
            foreach (MethodInfo obMethod in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (obMethod.Name.StartsWith("Register") && obMethod.GetParameters().Length == 0 && obMethod.DeclaringType == typeof(BackendServer))
                    obMethod.Invoke(this, null);
            }
        }

        private void Listen(int intWantedPort)
        {
            intPort = intWantedPort > 0 ? intWantedPort : FreePort();
            obListener = new HttpListener();
            obListener.Prefixes.Add("http://127.0.0.1:" + intPort + "/");
            obListener.Start();
            thListen = new Thread(ListenLoop) { IsBackground = true, Name = "BackendStandIn" };
            thListen.Start();
        }

        public static int FreePort()
        {
            TcpListener obTcp = new TcpListener(IPAddress.Loopback, 0);
            obTcp.Start();
            int intFree = ((IPEndPoint)obTcp.LocalEndpoint).Port;
            obTcp.Stop();
            return intFree;
        }

        public void Dispose()
        {
            try
            {
                if (obListener != null)
                    obListener.Close();
            }
            catch (Exception) { }
        }

        #endregion

        #region Registration

        /// <summary>Registers an API; blOpen: answered without a known session.</summary>
        public void Api(string strName, Func<Request, object> fnHandler, bool blOpen = false)
        {
            dicApis[strName] = fnHandler;
            if (blOpen)
                setOpenApis.Add(strName);
        }

        public string NewId()
        {
            return Interlocked.Increment(ref intNextId).ToString();
        }

        public static Dictionary<string, object> Ok(params object[] arrKeyValues)
        {
            Dictionary<string, object> dicReply = new Dictionary<string, object>() { { "status", "1" } };
            for (int i = 0; i + 1 < arrKeyValues.Length; i += 2)
                dicReply[arrKeyValues[i].ToString()] = arrKeyValues[i + 1];
            return dicReply;
        }

        public static Dictionary<string, object> Fail(string strMessage)
        {
            return new Dictionary<string, object>() { { "status", "0" }, { "messages", strMessage } };
        }

        public string ToJson(object obValue)
        {
            return obSerializer.Serialize(obValue);
        }

        #endregion

        #region Serving

        private void ListenLoop()
        {
            while (obListener != null && obListener.IsListening)
            {
                HttpListenerContext obContext;
                try
                {
                    obContext = obListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(obContext));
            }
        }

        private void Serve(HttpListenerContext obContext)
        {
            object obReply;
            try
            {
                Request obRequest = ReadRequest(obContext.Request);
                obReply = Dispatch(obRequest);
            }
            catch (Exception exc)
            {
                obReply = Fail(exc.Message);
            }
            try
            {
                byte[] arrOut;
                FileReply obFile = obReply as FileReply;
                if (obFile != null)
                {
                    obContext.Response.ContentType = obFile.strContentType;
                    arrOut = File.ReadAllBytes(obFile.strPath);
                }
                else if (obReply is byte[])
                {
                    obContext.Response.ContentType = "application/octet-stream";
                    arrOut = (byte[])obReply;
                }
                else
                {
                    obContext.Response.ContentType = "application/json";
                    arrOut = Encoding.UTF8.GetBytes(obReply as string ?? ToJson(obReply));
                }
                obContext.Response.ContentLength64 = arrOut.Length;
                obContext.Response.OutputStream.Write(arrOut, 0, arrOut.Length);
                obContext.Response.OutputStream.Close();
            }
            catch (Exception) { }
        }

        private Request ReadRequest(HttpListenerRequest obHttp)
        {
            Request obRequest = new Request() { obHttpRequest = obHttp, strContentType = obHttp.ContentType ?? string.Empty };
            List<string> lstPath = obHttp.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToList();
            if (lstPath.Count > 0)
                obRequest.strApi = lstPath[0];
            if (lstPath.Count > 1)
                obRequest.strSession = lstPath[1];
            if (lstPath.Count > 2)
                obRequest.lstExtraPath = lstPath.Skip(2).ToList();
            AddPairs(obRequest.dicFields, obHttp.Url.Query.TrimStart('?'));
            using (MemoryStream obBody = new MemoryStream())
            {
                obHttp.InputStream.CopyTo(obBody);
                obRequest.arrBody = obBody.ToArray();
            }
            if (obRequest.strContentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
                ReadMultipart(obRequest);
            else if (obRequest.arrBody.Length > 0)
                AddPairs(obRequest.dicFields, Encoding.UTF8.GetString(obRequest.arrBody).TrimStart('\uFEFF'));
            lock (objLock)
            {
                string strAccountId;
                if (dicSessions.TryGetValue(obRequest.strSession, out strAccountId))
                    dicAccounts.TryGetValue(strAccountId, out obRequest.obAccount);
            }
            return obRequest;
        }

        /// <summary>k=v&amp;k=v, URL-decoded.</summary>
        private static void AddPairs(Dictionary<string, string> dicFields, string strPairs)
        {
            foreach (string strPair in strPairs.Split('&'))
            {
                if (strPair.Length == 0)
                    continue;
                int intEq = strPair.IndexOf('=');
                string strKey = intEq < 0 ? strPair : strPair.Substring(0, intEq);
                string strValue = intEq < 0 ? string.Empty : strPair.Substring(intEq + 1);
                dicFields[Uri.UnescapeDataString(strKey)] = Uri.UnescapeDataString(strValue.Replace('+', ' '));
            }
        }

        /// <summary>Multipart body: file parts go to lstFiles, the others to dicFields. Lines may end in \r\n or \n.</summary>
        private static void ReadMultipart(Request obRequest)
        {
            int intB = obRequest.strContentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (intB < 0)
                return;
            byte[] arrBoundary = Encoding.ASCII.GetBytes("--" + obRequest.strContentType.Substring(intB + 9).Trim('"', ' '));
            byte[] arrBody = obRequest.arrBody;
            int intPos = IndexOf(arrBody, arrBoundary, 0);
            while (intPos >= 0)
            {
                int intStart = intPos + arrBoundary.Length;
                int intNext = IndexOf(arrBody, arrBoundary, intStart);
                if (intNext < 0)
                    break;
                int intHeaderEnd = IndexOf(arrBody, new byte[] { 10, 10 }, intStart);
                int intHeaderEndCr = IndexOf(arrBody, new byte[] { 13, 10, 13, 10 }, intStart);
                int intDataStart;
                if (intHeaderEndCr >= 0 && intHeaderEndCr < intNext && (intHeaderEnd < 0 || intHeaderEndCr < intHeaderEnd))
                    intDataStart = intHeaderEndCr + 4;
                else if (intHeaderEnd >= 0 && intHeaderEnd < intNext)
                    intDataStart = intHeaderEnd + 2;
                else
                {
                    intPos = intNext;
                    continue;
                }
                string strHeaders = Encoding.UTF8.GetString(arrBody, intStart, intDataStart - intStart);
                int intDataEnd = intNext;
                if (intDataEnd > intDataStart && arrBody[intDataEnd - 1] == 10)
                    intDataEnd--;
                if (intDataEnd > intDataStart && arrBody[intDataEnd - 1] == 13)
                    intDataEnd--;
                byte[] arrData = new byte[Math.Max(0, intDataEnd - intDataStart)];
                Array.Copy(arrBody, intDataStart, arrData, 0, arrData.Length);
                string strName = HeaderValue(strHeaders, "name");
                string strFileName = HeaderValue(strHeaders, "filename");
                if (strFileName != null)
                    obRequest.lstFiles.Add(new UploadedFile() { strField = strName ?? string.Empty, strFileName = strFileName, arrData = arrData });
                else if (strName != null)
                    obRequest.dicFields[strName] = Encoding.UTF8.GetString(arrData);
                intPos = intNext;
            }
        }

        private static string HeaderValue(string strHeaders, string strKey)
        {
            int intAt = strHeaders.IndexOf(" " + strKey + "=\"", StringComparison.OrdinalIgnoreCase);
            if (intAt < 0)
                intAt = strHeaders.IndexOf(";" + strKey + "=\"", StringComparison.OrdinalIgnoreCase);
            if (intAt < 0)
                return null;
            int intStart = intAt + strKey.Length + 3;
            int intEnd = strHeaders.IndexOf('"', intStart);
            return intEnd < 0 ? null : strHeaders.Substring(intStart, intEnd - intStart);
        }

        private static int IndexOf(byte[] arrData, byte[] arrFind, int intFrom)
        {
            for (int i = intFrom; i <= arrData.Length - arrFind.Length; i++)
            {
                int j = 0;
                while (j < arrFind.Length && arrData[i + j] == arrFind[j])
                    j++;
                if (j == arrFind.Length)
                    return i;
            }
            return -1;
        }

        private object Dispatch(Request obRequest)
        {
            Func<Request, object> fnHandler;
            bool blKnown = dicApis.TryGetValue(obRequest.strApi, out fnHandler);
            if (!setOpenApis.Contains(obRequest.strApi) && obRequest.obAccount == null)
                return Fail("nosession");
            if (blKnown)
                return fnHandler(obRequest);
            return GenericRecordApi(obRequest);
        }

        #endregion

        #region Generic record APIs

        private static readonly string[] arrStatusVerbs = { "delete", "approve", "draft", "complete", "cancel", "archive", "active", "inactive" };

        /// <summary>The records of a kind, created on first use.</summary>
        public List<Dictionary<string, object>> Records(string strKind)
        {
            lock (objLock)
            {
                List<Dictionary<string, object>> lstKind;
                if (!dicRecords.TryGetValue(strKind, out lstKind))
                    dicRecords[strKind] = lstKind = new List<Dictionary<string, object>>();
                return lstKind;
            }
        }

        public Dictionary<string, object> FindRecord(string strKind, string strId)
        {
            lock (objLock)
                return Records(strKind).FirstOrDefault(r => Convert.ToString(r["id"]) == strId);
        }

        /// <summary>new{kind}: stores the fields as a record, answers its id; the verify id is remembered.</summary>
        public Dictionary<string, object> AddRecord(string strKind, Request obRequest)
        {
            Dictionary<string, object> dicRecord = obRequest.dicFields.ToDictionary(p => p.Key, p => (object)p.Value);
            string strId = NewId();
            dicRecord["id"] = strId;
            if (!dicRecord.ContainsKey("status"))
                dicRecord["status"] = "draft";
            dicRecord["created"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dicRecord["owner"] = obRequest.obAccount == null ? string.Empty : obRequest.obAccount.strId;
            lock (objLock)
            {
                Records(strKind).Add(dicRecord);
                if (obRequest.Get("verify").Length > 0)
                    dicVerify[obRequest.Get("verify")] = strId;
            }
            return dicRecord;
        }

        /// <summary>The page "page" (of 100) of a list when the request sends one, else the whole list.</summary>
        public static List<T> Page<T>(List<T> lstList, Request obRequest)
        {
            int intPage;
            return int.TryParse(obRequest.Get("page"), out intPage) && intPage > 0 ? lstList.Skip((intPage - 1) * 100).Take(100).ToList() : lstList;
        }

        /// <summary>The id an edit or status call names: ref, item or id.</summary>
        public static string RecordId(Request obRequest)
        {
            foreach (string strKey in new[] { "ref", "item", "id" })
                if (obRequest.Get(strKey).Length > 0)
                    return obRequest.Get(strKey);
            return string.Empty;
        }

        private object GenericRecordApi(Request obRequest)
        {
            string strApi = obRequest.strApi.ToLowerInvariant();
            if (strApi.StartsWith("new") && strApi.Length > 3)
            {
                Dictionary<string, object> dicRecord = AddRecord(strApi.Substring(3), obRequest);
                return Ok("id", dicRecord["id"]);
            }
            if (strApi.StartsWith("edit") && strApi.Length > 4)
            {
                string strKind = strApi.Substring(4);
                Dictionary<string, object> dicRecord = null;
                foreach (string strId in RecordId(obRequest).Split(','))
                {
                    dicRecord = FindRecord(strKind, strId) ?? dicRecord;
                }
                if (dicRecord == null)
                    return Fail("norecord");
                lock (objLock)
                {
                    foreach (KeyValuePair<string, string> obField in obRequest.dicFields)
                        if (obField.Key != "id" && obField.Key != "ref")
                            dicRecord[obField.Key] = obField.Value;
                    if (obRequest.Get("verify").Length > 0)
                        dicVerify[obRequest.Get("verify")] = Convert.ToString(dicRecord["id"]);
                }
                return Ok("id", dicRecord["id"]);
            }
            foreach (string strVerb in arrStatusVerbs)
            {
                if (strApi.StartsWith(strVerb) && strApi.Length > strVerb.Length)
                {
                    string strKind = strApi.Substring(strVerb.Length);
                    int intDone = 0;
                    lock (objLock)
                    {
                        foreach (string strId in RecordId(obRequest).Split(','))
                        {
                            Dictionary<string, object> dicRecord = FindRecord(strKind, strId);
                            if (dicRecord == null)
                                continue;
                            intDone++;
                            if (strVerb == "delete")
                                Records(strKind).Remove(dicRecord);
                            else
                                dicRecord["status"] = strVerb == "cancel" ? "cancelled" : strVerb == "complete" ? "completed" : strVerb == "approve" ? "active" : strVerb;
                        }
                    }
                    return intDone > 0 ? Ok() : Fail("norecord");
                }
            }
            lock (objLock)
            {
                string strId = RecordId(obRequest);
                if (dicRecords.ContainsKey(strApi) && strId.Length > 0)
                {
                    Dictionary<string, object> dicRecord = FindRecord(strApi, strId);
                    return dicRecord == null ? Fail("norecord") : Ok("data", dicRecord);
                }
                string strKind = strApi.EndsWith("s") ? strApi.Substring(0, strApi.Length - 1) : strApi;
                List<Dictionary<string, object>> lstRecords = Records(strKind).ToList();
                return Ok("datastatus", lstRecords.Count > 0 ? "1" : "0", "list", lstRecords);
            }
        }

        #endregion

        #region Program

        public static void Main(string[] arrArgs)
        {
            int intWantedPort = arrArgs.Length > 0 ? int.Parse(arrArgs[0]) : 8090;
            using (BackendServer obServer = Start(intWantedPort))
            {
                Console.WriteLine("Backend stand-in at " + obServer.strBaseURL + "  (files in " + obServer.strFilesFolder + "); Ctrl+C ends it");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        #endregion
    }
}
