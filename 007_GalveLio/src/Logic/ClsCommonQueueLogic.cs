using GalveLio.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;

namespace GalveLio.Logic
{
    public class ClsCommonQueueLogic
    {
        WebServiceAPI objWebServiceAPI = null;

        bool blDisplayException;
        List<ClsHeaderQueue> _arrHeaderQueue;
        List<ClsHeaderQueue> _arrFileHeaderQueue;
        public event EventHandler<ClsQResultArgs> evtOperationResult;
        public event EventHandler evtProgress;

        bool blQRunning = false;
        bool blFileQRunning = false;
        bool isDirect = false;
        String strQDataDirPath = "";
        String strQDataFileName = "QData";
        String strQFileDataFileName = "QFileData";
        String strQDataFilePath = "";
        String strQFileDataFilePath = "";
        String strFileTempDir = "";
        String strBaseUrl = "";
        String strSessionId = "";
        bool blDeleteAfterSent = false;

        public bool isSignout = false;

        public ClsCommonQueueLogic(String strQDataDirPath, String strFileTempDir, String strBaseURL, bool blDeleteAfterSent, bool isDirect = false)
        {
            objWebServiceAPI = new WebServiceAPI();
            this.strQDataDirPath = strQDataDirPath;
            objWebServiceAPI.evtProgress += ObjWebServiceAPI_evtProgress;
            this.blDeleteAfterSent = blDeleteAfterSent;
            this.strFileTempDir = strFileTempDir;
            this.isDirect = isDirect;
            updateBaseUrl(strBaseURL);
            initialize();
        }

        public void SetSignOut(bool isSignout)
        {
            try
            {
                this.isSignout = isSignout;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public bool GetSignOut()
        {
            return isSignout;
        }

        private void ObjWebServiceAPI_evtProgress(object sender, EventArgs e)
        {
            try
            {
                evtProgress?.Invoke(sender, e);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void initialize()
        {
            try
            {
                if (!string.IsNullOrEmpty(strQDataDirPath))
                {
                    strQDataFilePath = strQDataDirPath + "/" + strQDataFileName + ".txt";
                    strQFileDataFilePath = strQDataDirPath + "/" + strQFileDataFileName + ".txt";
                }
                if (!isDirect && !string.IsNullOrEmpty(strQDataFilePath))
                    _arrHeaderQueue = (List<ClsHeaderQueue>)readQueueDataFromFile(strQDataFilePath);
                if (_arrHeaderQueue == null)
                {
                    _arrHeaderQueue = new List<ClsHeaderQueue>();
                    if (!string.IsNullOrEmpty(strQDataFilePath))
                        writeQueueDataToFile(_arrHeaderQueue, strQDataFilePath);
                }

                if (!isDirect && !string.IsNullOrEmpty(strQFileDataFilePath))
                    _arrFileHeaderQueue = (List<ClsHeaderQueue>)readQueueDataFromFile(strQFileDataFilePath);
                if (_arrFileHeaderQueue == null)
                {
                    _arrFileHeaderQueue = new List<ClsHeaderQueue>();
                    if (!string.IsNullOrEmpty(strQFileDataFilePath))
                        writeQueueDataToFile(_arrFileHeaderQueue, strQFileDataFilePath);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }

        }

        public static int getIntInternet()
        {
            lock (CommonStaticData.objLockUpdateInternet)
            {
                return CommonStaticData.internet;
            }
        }

        public static void setIntInternet(int Internet)
        {
            lock (CommonStaticData.objLockUpdateInternet)
            {
                CommonStaticData.internet = Internet;
            }
        }

        public void updateBaseUrl(String strBaseUrl)
        {
            this.strBaseUrl = strBaseUrl;
        }

        public void updateSessionId(String strSessionId)
        {
            this.strSessionId = strSessionId;
        }

        public void handleObject(ClsHeaderQueue objHeaderQueue)
        {
            try
            {
                if (!objHeaderQueue.isFileUploading)
                {
                    lock (_arrHeaderQueue)
                    {
                        _arrHeaderQueue.Add(objHeaderQueue);
                        if (!isDirect && !string.IsNullOrEmpty(strQDataFilePath))
                            writeQueueDataToFile(_arrHeaderQueue, strQDataFilePath);
                    }
                }
                else
                {
                    lock (_arrFileHeaderQueue)
                    {
                        _arrFileHeaderQueue.Add(objHeaderQueue);
                        if (!isDirect && !string.IsNullOrEmpty(strQFileDataFilePath))
                            writeQueueDataToFile(_arrFileHeaderQueue, strQFileDataFilePath);
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void StartQueue()
        {
            try
            {
                Thread processQueueThread = new Thread(ProcessQueue1);
                processQueueThread.IsBackground = true;
                processQueueThread.Start();

                Thread processFileQueueThread = new Thread(ProcessFileQueue1);
                processFileQueueThread.IsBackground = true;
                processFileQueueThread.Start();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void UpdateTimeout(int intNewTimeout)
        {
            try
            {
                CommonStaticData.intTimeOut = intNewTimeout;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        private void startQueueThread(ThreadStart objStart)
        {
            Thread objThread = new Thread(objStart);
            objThread.IsBackground = true;
            objThread.Start();
        }

        object process1 = new object();
        object processfile = new object();

        private void ProcessQueue1()
        {
            try
            {
                if ((isDirect || getIntInternet() != 0) && !isSignout && !blQRunning && _arrHeaderQueue.Count > 0)
                {
                    Monitor.Enter(process1);
                    try
                    {
                        if ((isDirect || getIntInternet() != 0) && !isSignout && !blQRunning && _arrHeaderQueue.Count > 0)
                        {
                            ProcessQueue();
                        }
                    }
                    catch (Exception err)
                    {
                        Console.WriteLine(err.StackTrace);
                    }
                    Monitor.Exit(process1);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void ProcessFileQueue1()
        {
            try
            {
                if ((isDirect || getIntInternet() != 0) && !isSignout && !blFileQRunning && _arrFileHeaderQueue.Count > 0)
                {
                    Monitor.Enter(processfile);
                    try
                    {
                        if ((isDirect || getIntInternet() != 0) && !isSignout && !blFileQRunning && _arrFileHeaderQueue.Count > 0)
                        {
                            ProcessFileQueue();
                        }
                    }
                    catch (Exception err)
                    {
                        Console.WriteLine(err.StackTrace);
                    }
                    Monitor.Exit(processfile);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void ProcessQueue()
        {
            try
            {
                if ((isDirect || getIntInternet() != 0) && !isSignout && !blQRunning && _arrHeaderQueue.Count > 0)
                {
                    blQRunning = true;
                    ClsHeaderQueue objHeaderQueue = _arrHeaderQueue[0];
                    if (objHeaderQueue.strVerifyId != null && objHeaderQueue.strVerifyId.Length > 0)
                    {
                        if (objHeaderQueue.intAttempt > 0)
                        {
                            verifyOperation(objHeaderQueue);
                        }
                        else
                        {
                            doOperation(objHeaderQueue);
                        }
                    }
                    else
                    {
                        String strResponse = "{\"status\":0,\"messages\":\"none\"}";
                        onOperationResult(objHeaderQueue, strResponse, false);
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void ProcessFileQueue()
        {
            try
            {
                if ((isDirect || getIntInternet() != 0) && !isSignout && !blFileQRunning && _arrFileHeaderQueue.Count > 0)
                {
                    blFileQRunning = true;
                    ClsHeaderQueue objHeaderQueue = _arrFileHeaderQueue[0];
                    if (objHeaderQueue.strVerifyId != null && objHeaderQueue.strVerifyId.Length > 0)
                    {
                        if (objHeaderQueue.intAttempt > 0)
                        {
                            verifyOperation(objHeaderQueue);
                        }
                        else
                        {
                            doOperation(objHeaderQueue);
                        }
                    }
                    else
                    {
                        String strResponse = "{\"status\":0,\"messages\":\"none\"}";
                        onOperationResult(objHeaderQueue, strResponse, false);
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void verifyOperation(ClsHeaderQueue objHeaderQueue)
        {
            try
            {
                String strOperation = objHeaderQueue.strOperation;
                String strResponse = objWebServiceAPI.GetPost(strBaseUrl, "verify", strSessionId, new String[] { "type", objHeaderQueue.strObjType, "action", objHeaderQueue.strOperation, "ref", strOperation == "add" ? "none" : objHeaderQueue.strObjectId, "verify", objHeaderQueue.strVerifyId });
                if (strResponse != null && strResponse.Length > 0)
                {
                    Dictionary<string, object> objResponse = objWebServiceAPI.GetServiceResponse1(strResponse);
                    int iStatus = int.Parse(objResponse["status"].ToString());
                    if (iStatus == 1)
                    {
                        onOperationResult(objHeaderQueue, strResponse, true);
                    }
                    else
                    {
                        if (objResponse.ContainsKey("messages") && !string.IsNullOrEmpty(objResponse["messages"].ToString()) && objResponse["messages"].ToString() == "nosession")
                        {
                            if (!objHeaderQueue.isFileUploading)
                            {
                                blQRunning = false;
                            }
                            else
                            {
                                blFileQRunning = false;
                            }
                        }
                        else
                            doOperation(objHeaderQueue);
                    }
                }
                else
                {
                    Thread.Sleep(CommonStaticData.intTimeOut);
                    if (!objHeaderQueue.isFileUploading)
                    {
                        blQRunning = false;
                        startQueueThread(ProcessQueue1);
                    }
                    else
                    {
                        blFileQRunning = false;
                        startQueueThread(ProcessFileQueue1);
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace + "  verifyOperation ");
            }
        }

        public void doOperation(ClsHeaderQueue objHeaderQueue)
        {
            try
            {
                if (objHeaderQueue.isFileUploading)
                {
                    objHeaderQueue.intAttempt = objHeaderQueue.intAttempt + 1;
                    objHeaderQueue.strStatus = "process";
                    if (!string.IsNullOrEmpty(strQFileDataFilePath))
                        writeQueueDataToFile(_arrFileHeaderQueue, strQFileDataFilePath);

                    if (objHeaderQueue.LstUploadFile == null || objHeaderQueue.LstUploadFile.Count == 0)
                    {
                        startFileUpload(objHeaderQueue.strFilePath, objHeaderQueue.strApiName, objHeaderQueue.objHashMapData, objHeaderQueue);
                    }
                    else
                    {
                        startFilesUpload(objHeaderQueue);
                    }
                }
                else
                {
                    if (!objHeaderQueue.isAICall)
                    {
                        String[] objDicArr = GetArrFromDictionary(objHeaderQueue.objHashMapData);
                        objHeaderQueue.intAttempt = objHeaderQueue.intAttempt + 1;
                        objHeaderQueue.strStatus = "process";
                        if (!string.IsNullOrEmpty(strQDataFilePath))
                            writeQueueDataToFile(_arrHeaderQueue, strQDataFilePath);

                        String strResponse = objWebServiceAPI.GetPost(strBaseUrl, objHeaderQueue.strApiName, strSessionId, objDicArr);
                        if (strResponse != null && strResponse.Length > 0)
                        {
                            Dictionary<string, object> objResponse = objWebServiceAPI.GetServiceResponse1(strResponse);
                            int iStatus = int.Parse(objResponse["status"].ToString());
                            if (iStatus == 1)
                            {
                                onOperationResult(objHeaderQueue, strResponse, false);
                            }
                            else
                            {
                                // Error
                                if (objResponse.ContainsKey("messages") && !string.IsNullOrEmpty(objResponse["messages"].ToString()) && objResponse["messages"].ToString() == "nosession")
                                {
                                    blQRunning = false;
                                    objHeaderQueue.intAttempt = 0;
                                }
                                else
                                    onOperationResult(objHeaderQueue, strResponse, false);
                            }
                        }
                        else
                        {
                            if (!isDirect)
                            {
                                blQRunning = false;
                                ProcessQueue();
                            }
                            else
                            {
                                onOperationResult(objHeaderQueue, "", false);
                            }
                        }
                    }
                    else
                    {
                        objHeaderQueue.intAttempt = objHeaderQueue.intAttempt + 1;
                        objHeaderQueue.strStatus = "process";
                        if (!string.IsNullOrEmpty(strQDataFilePath))
                            writeQueueDataToFile(_arrHeaderQueue, strQDataFilePath);
                        if (!string.IsNullOrEmpty(objHeaderQueue.objHashMapData["topic"]))
                            objHeaderQueue.objHashMapData["topic"] = ReplaceSpecialCharToAscii(objHeaderQueue.objHashMapData["topic"]);

                        if (!string.IsNullOrEmpty(objHeaderQueue.objHashMapData["message"]))
                            objHeaderQueue.objHashMapData["message"] = ReplaceSpecialCharToAscii(objHeaderQueue.objHashMapData["message"]);

                        String strResponse = objWebServiceAPI.GetPostAI(strBaseUrl, objHeaderQueue.strPassword, objHeaderQueue.objHashMapData);
                        if (strResponse != null && strResponse.Length > 0 && strResponse != "error")
                        {
                            onOperationResult(objHeaderQueue, strResponse, false);
                        }
                        else
                        {
                            if (!isDirect)
                            {
                                if(strResponse != "error")
                                {
                                    blQRunning = false;
                                    ProcessQueue();
                                }
                                else { onOperationResult(objHeaderQueue, "", false); }
                                
                            }
                            else
                            {
                                onOperationResult(objHeaderQueue, "", false);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private String[] GetArrFromDictionary(Dictionary<String, String> objDicParam)
        {
            try
            {
                List<string> ObjFieldList = new List<string>(objDicParam.Keys);
                string[] objDicArr = new string[ObjFieldList.Count * 2];

                for (int i = 0; i < ObjFieldList.Count * 2; i += 2)
                {
                    objDicArr[i] = ObjFieldList[i / 2];
                    objDicArr[i + 1] = objDicParam[objDicArr[i]] != null ? ReplaceSpecialCharToAscii(objDicParam[objDicArr[i]]) : "";
                }
                return objDicArr;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
                return null;
            }
        }

        public static string ReplaceSpecialCharToAscii(string strOrgnalString)
        {
            try
            {
                string[] myChar = new string[] { "'", "\"", "&", "!", "+", "?", "#", "|" };     //Original Char
                string[] myCharAsci = new string[] { "27", "22", "26", "21", "2B", "3F", "23", "7C" };      //Original Char ascii code

                if (myChar.Length == myCharAsci.Length)
                {
                    for (int i = 0; i < myChar.Length; i++)
                    {
                        strOrgnalString = strOrgnalString.Replace(myChar[i], "%" + myCharAsci[i]);
                    }

                }
                return strOrgnalString;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void onOperationResult(ClsHeaderQueue objHeaderQueue, String strResponse, bool blIsVerify)
        {
            try
            {
                List<ClsHeaderQueue> _arrHeaderQueueData = objHeaderQueue.isFileUploading ? _arrFileHeaderQueue : _arrHeaderQueue;
                int i = -1;
                for (i = 0; i < _arrHeaderQueueData.Count; i++)
                {
                    if (_arrHeaderQueueData[i].strVerifyId == objHeaderQueue.strVerifyId)
                    {
                        break;
                    }
                }
                if (evtOperationResult != null)
                {
                    ClsQResultArgs oEventArgs = new ClsQResultArgs();
                    oEventArgs.strResult = strResponse;
                    oEventArgs.objClsHeaderQueue = objHeaderQueue;
                    oEventArgs.IsVerify = blIsVerify;
                    evtOperationResult(null, oEventArgs);
                }
                lock (_arrHeaderQueueData)
                {
                    if (i < _arrHeaderQueueData.Count)
                    {
                        _arrHeaderQueueData.RemoveAt(i);
                    }
                }
                if (!objHeaderQueue.isFileUploading ? !string.IsNullOrEmpty(strQDataFilePath) : !string.IsNullOrEmpty(strQFileDataFilePath))
                    writeQueueDataToFile(_arrHeaderQueueData, objHeaderQueue.isFileUploading ? strQFileDataFilePath : strQDataFilePath);
                printLog("GalveLioTest", "success " + objHeaderQueue.strOperation);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
            finally
            {
                if (!objHeaderQueue.isFileUploading)
                {
                    blQRunning = false;
                    startQueueThread(ProcessQueue1);
                }
                else
                {
                    blFileQRunning = false;
                    startQueueThread(ProcessFileQueue1);
                }
            }
        }

        private void startFileUpload(string strLocFilePath, String strApiName, Dictionary<string, string> objHashmapData, ClsHeaderQueue objHeaderQueue)
        {
            String strResponse = null;
            try
            {
                if (File.Exists(strLocFilePath))
                {
                    String[] objDicArr = GetArrFromDictionary(objHashmapData);
                    String strUploadUrl = objWebServiceAPI.GetURL(strBaseUrl, strApiName, strSessionId, objDicArr);
                    String strTempFilePath = strFileTempDir + objHeaderQueue.strFileName;
                    try
                    {
                        if (File.Exists(strTempFilePath))
                        {
                            File.Delete(strTempFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    if (!objHeaderQueue.isEncrypt)
                        File.Copy(strLocFilePath, strTempFilePath);
                    else
                    {
                        QEncryptDecrypt.Encrypt(strLocFilePath, strTempFilePath, objHeaderQueue.strPassword);
                    }
                    strResponse = objWebServiceAPI.uploadFile(strUploadUrl, strTempFilePath, getIntInternet(), objHeaderQueue);
                    if (strResponse != null && strResponse.Length > 0)
                    {
                        Dictionary<string, object> objResponse = objWebServiceAPI.GetServiceResponse1(strResponse);
                        int iStatus = int.Parse(objResponse["status"].ToString());
                        if (iStatus == 1)
                        {
                            if (File.Exists(strTempFilePath))
                            {
                                try
                                {
                                    File.Delete(strTempFilePath);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }
                            if (blDeleteAfterSent)
                            {
                                if (File.Exists(strLocFilePath))
                                {
                                    try
                                    {
                                        File.Delete(strLocFilePath);
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                }
                            }

                            onOperationResult(objHeaderQueue, strResponse, false);
                        }
                        else
                        {
                            // Error
                            if (objResponse.ContainsKey("messages") && !string.IsNullOrEmpty(objResponse["messages"].ToString()) && objResponse["messages"].ToString() == "nosession")
                            {
                                blFileQRunning = false;
                                objHeaderQueue.intAttempt = 0;
                            }
                            else
                                onOperationResult(objHeaderQueue, strResponse, false);
                        }
                    }
                    else
                    {
                        if (!isDirect)
                        {
                            blFileQRunning = false;
                            ProcessFileQueue();
                        }
                        else
                        {
                            onOperationResult(objHeaderQueue, "", false);
                        }
                    }
                }
                else
                {
                    onOperationResult(objHeaderQueue, strResponse, false);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
                blFileQRunning = false;
            }
        }

        private void startFilesUpload(ClsHeaderQueue objHeaderQueue)
        {
            String strResponse = null;
            try
            {
                bool isFileNotAvailable = false;
                foreach (UploadFile uFile in objHeaderQueue.LstUploadFile)
                {
                    if (File.Exists(uFile.FilePath))
                    {
                        String strTempFilePath = strFileTempDir + uFile.Filename;
                        if (File.Exists(strTempFilePath))
                        {
                            File.Delete(strTempFilePath);
                        }
                        File.Copy(uFile.FilePath, strTempFilePath);
                        uFile.NewFilePath = strTempFilePath;
                        uFile.isFileAvailable = true;
                    }
                    else
                    {
                        uFile.isFileAvailable = false;
                        isFileNotAvailable = true;
                    }
                }
                if (!isFileNotAvailable)
                {
                    byte[] objReturnByte = objWebServiceAPI.UploadFiles(strBaseUrl + "/" + objHeaderQueue.strApiName + "/" + strSessionId + "/", objHeaderQueue.LstUploadFile, objHeaderQueue.objHashMapData);
                    if (objReturnByte != null)
                    {
                        strResponse = Encoding.UTF8.GetString(objReturnByte);
                        if (strResponse != null && strResponse.Length > 0)
                        {
                            Dictionary<string, object> objResponse = objWebServiceAPI.GetServiceResponse1(strResponse);
                            int iStatus = int.Parse(objResponse["status"].ToString());
                            if (iStatus == 1)
                            {
                                foreach (UploadFile uFile in objHeaderQueue.LstUploadFile)
                                {
                                    if (uFile.FilePath != null && File.Exists(uFile.FilePath))
                                    {
                                        File.Delete(uFile.FilePath);
                                    }
                                    if (uFile.NewFilePath != null && File.Exists(uFile.NewFilePath))
                                    {
                                        File.Delete(uFile.NewFilePath);
                                    }
                                }
                                onOperationResult(objHeaderQueue, strResponse, false);
                            }
                            else
                            {
                                        if (objResponse.ContainsKey("messages") && !string.IsNullOrEmpty(objResponse["messages"].ToString()) && objResponse["messages"].ToString() == "nosession")
                                {
                                    blFileQRunning = false;
                                    objHeaderQueue.intAttempt = 0;
                                }
                                else
                                    onOperationResult(objHeaderQueue, strResponse, false);
                            }
                        }
                        else
                        {
                            if (!isDirect)
                            {
                                blFileQRunning = false;
                                ProcessFileQueue();
                            }
                            else
                            {
                                onOperationResult(objHeaderQueue, "", false);
                            }
                        }
                    }
                    else
                    {
                        if (!isDirect)
                        {
                            blFileQRunning = false;
                            ProcessFileQueue();
                        }
                        else
                        {
                            onOperationResult(objHeaderQueue, "", false);
                        }
                    }
                }
                else
                {
                    onOperationResult(objHeaderQueue, strResponse, false);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        object readQueueDataFromFile(String strFilePath)
        {
            try
            {
                using (Stream objStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Binder = new QueueDataBinder();
                    var objData = binaryFormatter.Deserialize(objStream);
                    return objData;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void writeQueueDataToFile(Object objQueueData, string strFilePath)
        {
            try
            {
                if (!isDirect)
                {
                    using (Stream objStream = new FileStream(strFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        BinaryFormatter binaryFormatter = new BinaryFormatter();
                        lock (objQueueData)
                            binaryFormatter.Serialize(objStream, objQueueData);
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public List<ClsHeaderQueue> getArrHeaderQueueData(bool IsFileUpload)
        {
            return IsFileUpload ? _arrFileHeaderQueue : _arrHeaderQueue;
        }

        public void printLog(String tag, String message)
        {
            try
            {
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void removeFromNonFileQueue(string strVerifyId, bool UpdateQueueFile = false)
        {
            try
            {
                ClsHeaderQueue objHeaderQueue = null;
                foreach (ClsHeaderQueue headerQueue in _arrHeaderQueue)
                {
                    if (headerQueue.strVerifyId == strVerifyId)
                    {
                        objHeaderQueue = headerQueue;
                        break;
                    }
                }
                if (objHeaderQueue != null)
                {
                    if (objHeaderQueue.strStatus == "process")
                    {
                        _arrHeaderQueue.Remove(objHeaderQueue);
                    }
                    else
                    {
                        _arrHeaderQueue.Remove(objHeaderQueue);
                    }
                }
                if (UpdateQueueFile)
                {
                    if (!string.IsNullOrEmpty(strQDataFilePath))
                        writeQueueDataToFile(_arrHeaderQueue, strQDataFilePath);
                }
            }
            catch (Exception ex)
            {

            }

        }

        public void removeFromFileQueue(string strVerifyId, bool UpdateQueueFile = false)
        {
            try
            {
                ClsHeaderQueue objHeaderQueue = null;
                foreach (ClsHeaderQueue headerQueue in _arrFileHeaderQueue)
                {
                    if (headerQueue.strVerifyId == strVerifyId)
                    {
                        objHeaderQueue = headerQueue;
                        break;
                    }
                }
                if (objHeaderQueue != null)
                {
                    if (objHeaderQueue.strStatus == "process")
                    {
                        objWebServiceAPI.CancelUploading();
                    }
                    else
                    {
                        _arrFileHeaderQueue.Remove(objHeaderQueue);
                        try
                        {
                            if (File.Exists(objHeaderQueue.strFilePath))
                            {
                                File.Delete(objHeaderQueue.strFilePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                }
                if (UpdateQueueFile)
                {
                    if (!string.IsNullOrEmpty(strQFileDataFilePath))
                        writeQueueDataToFile(_arrFileHeaderQueue, strQFileDataFilePath);
                }
            }
            catch (Exception ex)
            {

            }

        }

        private sealed class QueueDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type objType = Type.GetType(typeName + ", " + assemblyName, false);
                if (objType == null || !IsAllowedType(objType))
                    throw new SerializationException("Type not allowed in queue data: " + typeName);
                return objType;
            }

            private static bool IsAllowedType(Type objType)
            {
                if (objType.IsArray)
                    return IsAllowedType(objType.GetElementType());
                if (objType.IsGenericType && !objType.IsGenericTypeDefinition)
                {
                    if (!IsAllowedType(objType.GetGenericTypeDefinition()))
                        return false;
                    foreach (Type objArgType in objType.GetGenericArguments())
                    {
                        if (!IsAllowedType(objArgType))
                            return false;
                    }
                    return true;
                }
                if (objType.Assembly == typeof(QueueDataBinder).Assembly)
                    return true;
                if (objType.IsPrimitive || objType.IsEnum || objType == typeof(string) || objType == typeof(decimal)
                    || objType == typeof(DateTime) || objType == typeof(TimeSpan) || objType == typeof(Guid) || objType == typeof(Nullable<>))
                    return true;
                return objType.Assembly == typeof(object).Assembly
                    && (objType.Namespace == "System.Collections.Generic" || objType.Namespace == "System.Collections");
            }
        }
    }
}
