using System;
using System.Threading;
using System.Collections.Generic;
using AssistantLib.Data;

namespace AssistantLib.Logic
{
    #region Assistant Logic Class
    /// <summary>
    /// AssistantLogic class contains main private and public methods to managed assistant data value
    /// </summary>
    public class AssistantLogic
    {
        #region "Internal  Variables"
        /// <summary>
        /// List which contains added API's in it data , assistant class process all API's using thread.
        /// </summary>
        private List<AssistantData> lstAssistantData;

        /// <summary>
        /// variable intTimeout defines the time(in milli seconds) which determines request time out value
        /// </summary>
        private static int intTimeout = 10000;

        /// <summary>
        /// variable intInternet defines whether internet is available or not, assistant library only make request if internet is avaialble.
        /// </summary>
        private static int intInternet = 1;

        /// <summary>
        /// variable to store result of operation processed , will fire from external
        /// </summary>
        public event EventHandler<AssistantQResultArgs> evtOperationResult;

        /// <summary>
        /// variable to manage progress , from external
        /// </summary>
        public event EventHandler evtProgress;
        #endregion

        #region "Internal Private Variables"
        /// <summary>
        /// object to manage internet lock
        /// </summary>
        private static object obLockInternet = new object();
        /// <summary>
        /// object to manage timeout lock
        /// </summary>
        private static object obLockTimeout = new object();
        /// <summary>
        /// loack to managed operation running status , if operation is running , it will holds object 
        /// so that it not process other request until current opration status done.
        /// </summary>
        private bool blQRunning = false;
        /// <summary>
        /// variale to store current applications baseurl
        /// </summary>
        private string strBaseUrl = "";
        /// <summary>
        /// varibale to store current session id 
        /// </summary>
        private string strSessionId = "";
        /// <summary>
        /// local webserviceapi object to process webservices request , 
        /// webserviceapi used httpwebrequest to manage web services calls
        /// </summary>
        private WebServiceAPI objWebServiceAPI = null;
        /// <summary>
        /// Variable to store max limit for retry request , so that after this limit caller recieve result
        /// operatation fail instead  of retry in further also.
        /// </summary>
        private int intMaxAttempCount = 3;
        /// <summary>
        /// global variable to manage that application going to signout
        /// </summary>
        public bool isSignout = false;

        #region "Object locks" 
        /// <summary>
        /// Object locks
        /// </summary>
        private object obLockBaseURL = new object();
        private object obLockSessionId = new object();
        private object obLockSignout = new object();
        /// <summary>
        /// Guards lstAssistantData in AddAPIInAssitant, ProcessQueue and onOperationResult.
        /// </summary>
        private object obLockAddItem = new object();
        private object obLockStartQueue = new object();
        #endregion
        #endregion

        #region Public methods
        #region Constructor
        /// <summary>
        /// Constructor for assistant logic , it initialize pre-called function values
        /// </summary>
        /// <param name="baseURL"></param>
        /// <param name="sessionId"></param>
        /// <param name="timeout"></param>
        /// <param name="internet"></param>
        /// <param name="intMaxAttempCount"></param>
        public AssistantLogic(string baseURL,  string sessionId, int timeout , int internet , int intMaxAttempCount)
        {
            strSessionId = sessionId;
            strBaseUrl = baseURL;
            // intTimeout and intInternet are static, so these assignments change the timeout and
            // internet status for every instance and every WebServiceAPI request.
            intTimeout = timeout;
            intInternet = internet;
            this.intMaxAttempCount = intMaxAttempCount;
            lstAssistantData = new List<AssistantData>();
            objWebServiceAPI = new WebServiceAPI();
            objWebServiceAPI.evtProgress += ObjWebServiceAPI_evtProgress;
        }

        /// <summary>
        /// Event handler for progress , when webserviceapi class progress , atribute to call
        /// progress status to caller come via assistance.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjWebServiceAPI_evtProgress(object sender, EventArgs e)
        {
            try
            {
                // Forwards the original sender. Subscriber exceptions are logged here and do not
                // reach WebServiceAPI.
                if (evtProgress != null)
                {
                    evtProgress(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Get-Set methods
        /// <summary>
        /// method to set internet status.
        /// </summary>
        /// <param name="internet"></param>
        public static void SetInternet(int internet)
        {
            lock (obLockInternet)
            {
                try
                {
                    // Storing the status does not resume a stopped queue; StartAssistantQueue has
                    // to be called afterwards.
                    intInternet = internet;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// method to get internet status 
        /// </summary>
        /// <returns></returns>
        public static int GetInternetStatus()
        {
            // Any nonzero value counts as online, because callers only compare against 0.
            int intRC = 0;
            lock (obLockInternet)
            {
                try
                {
                    intRC = intInternet;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            return intRC;
        }
        /// <summary>
        /// method to set timeout value which used as request timeout 
        /// </summary>
        /// <param name="timeout"></param>
        public static void SetTimeoutValue(int timeout)
        {
            lock (obLockTimeout)
            {
                try
                {
                    // Milliseconds. WebServiceAPI reads this on every request for both Timeout and
                    // WriteTimeout, so a change applies from the next request.
                    intTimeout = timeout;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// method to get timeout value
        /// </summary>
        /// <returns></returns>
        internal static int GetTimeoutValue()
        {
            int intRC = 0;
            lock (obLockTimeout)
            {
                try
                {
                    intRC = intTimeout;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            return intRC;
        }
        /// <summary>
        /// method to set base url 
        /// </summary>
        /// <param name="baseURL"></param>
        public void SetBaseURL(string baseURL)
        {
            lock (obLockBaseURL)
            {
                try
                {
                    strBaseUrl = baseURL;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// method to get base url 
        /// </summary>
        /// <returns></returns>
        internal string GetBaseURL()
        {
            string strRC = "";
            lock (obLockBaseURL)
            {
                try
                {
                    strRC = strBaseUrl;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            return strRC;
        }
        /// <summary>
        /// method to method to set session id
        /// </summary>
        /// <param name="sessionId"></param>
        public void SetSessionId(string sessionId)
        {
            lock (obLockSessionId)
            {
                try
                {
                    strSessionId = sessionId;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// method to get session id 
        /// </summary>
        /// <returns></returns>
        internal string GetSessionid()
        {
            string strRC = "";
            lock (obLockSessionId)
            {
                try
                {
                    strRC = strSessionId;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            return strRC;
        }
        /// <summary>
        /// method to set signout status 
        /// </summary>
        /// <param name="signOut"></param>
        public void SetIsSignout(bool signOut)
        {
            lock (obLockSignout)
            {
                try
                {
                    isSignout = signOut;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// method to get signout status 
        /// </summary>
        /// <returns></returns>
        internal bool GetIsSignout()
        {
            bool blRC = false;
            lock (obLockSignout)
            {
                try
                {
                    blRC = isSignout;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            return blRC;
        }
        #endregion

        #region Data Manipulations
        /// <summary>
        /// method to add a-p-i in object list which then processed in sequence via request processing
        /// </summary>
        /// <param name="obAssistantData"></param>
        /// <param name="needToRemoveAllOther"></param>
        /// <param name="needToSendRestultOnProcessing"></param>
        public void AddAPIInAssitant(AssistantData obAssistantData , bool needToRemoveAllOther , bool needToSendRestultOnProcessing = false ,
            bool needToCompareKey = false)
        {
            lock (obLockAddItem)
            {
                try
                {
                    bool blShouldWeNeedToAdd = true;
                    // The duplicate check runs only when needToCompareKey is set and the new key
                    // is non-empty. An existing entry with the same id and the same non-empty key
                    // blocks the add, but the queue is still started below.
                    if (needToCompareKey && !String.IsNullOrEmpty(obAssistantData.key))
                    {
                        foreach (AssistantData objTempAssistant in lstAssistantData)
                        {
                            if (!String.IsNullOrEmpty(objTempAssistant.key)) {
                                if (objTempAssistant.id == obAssistantData.id && objTempAssistant.key == obAssistantData.key)
                                {
                                    blShouldWeNeedToAdd = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (blShouldWeNeedToAdd)
                    {
                        AssistantData objAssistantData = null;
                        if (!needToRemoveAllOther)
                        {
                            // No need to remove all other then it will not remove already added API's only and if any are processing it will not
                            // remove that also
                            foreach (AssistantData objTempAssistant in lstAssistantData)
                            {
                                // The first waiting entry with the same id is dropped, and the new
                                // entry goes to the end, so the request loses its old position.
                                // In-progress entries with this id found before it keep running,
                                // with needToSendResult set to the caller's flag.
                                if (objTempAssistant.id == obAssistantData.id)
                                {
                                    if (!objTempAssistant.isProgressing)
                                    {
                                        objAssistantData = objTempAssistant;
                                        break;
                                    }
                                    else
                                    {
                                        // Mean API id already running and need to send result on finish time
                                        objTempAssistant.needToSendResult = needToSendRestultOnProcessing;
                                    }
                                }
                            }
                            if (objAssistantData != null)
                            {
                                if (!objAssistantData.isProgressing) {
                                    lstAssistantData.Remove(objAssistantData);
                                }
                                else
                                {
                                    objAssistantData.needToSendResult = needToSendRestultOnProcessing;
                                }
                            }
                            // Here we are making sure that api which are added with menu , needed to remove
                            // if in future they want to remove or not available to be process.
                            if (lstAssistantData.Count > 0 && obAssistantData.lstOtherRemovableAPIs != null && obAssistantData.lstOtherRemovableAPIs.Count > 0)
                            {
                                // Find returns only the first entry per listed id. An in-progress
                                // match is kept, but its result is suppressed.
                                foreach (string strApiID in obAssistantData.lstOtherRemovableAPIs)
                                {
                                    AssistantData obAssistantDataToRemove = lstAssistantData.Find(s => s.id == strApiID);
                                    if (obAssistantDataToRemove != null)
                                    {
                                        if (!obAssistantDataToRemove.isProgressing)
                                        {
                                            lstAssistantData.Remove(obAssistantDataToRemove);
                                        }
                                        else
                                        {
                                            // Here we are making sure that if other api which are needs to removed in near future
                                            // are still processing , then we mark need to send result of false
                                            // so that , we will not take that in account
                                            obAssistantDataToRemove.needToSendResult = false;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // remove all other except API which are processing
                            int intIndex = 0;
                            // The index advances only when an entry is kept, because Remove shifts
                            // later entries down. Example: [A running, B, C] becomes [A], with
                            // A.needToSendResult set to the flag.
                            while (lstAssistantData.Count != intIndex)
                            {
                                AssistantData objReqData = lstAssistantData[intIndex];
                                if (objReqData.isProgressing)
                                {
                                    objAssistantData = objReqData;
                                    objReqData.needToSendResult = needToSendRestultOnProcessing;
                                    intIndex += 1;
                                }
                                else
                                {
                                    lstAssistantData.Remove(objReqData);
                                }
                            }
                        }

                        // Always appended at the end. It may sit beside an in-progress entry with
                        // the same id; that entry stays ahead of it.
                        lstAssistantData.Add(obAssistantData);
                    }
                    // Called even when nothing was added, while still holding obLockAddItem.
                    StartAssistantQueue();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        #endregion

        #endregion

        #region Thread logic
        /// <summary>
        /// method to start assistant thread if there is data is added already to process
        /// </summary>
        public void StartAssistantQueue()
        {
            lock (obLockStartQueue)
            {
                try
                {
                    // blQRunning is set by the worker, not here, so two quick calls can both start
                    // a thread. ProcessQueue repeats this check under obLockAddItem, so only one
                    // of them takes an entry.
                    if (GetInternetStatus() != 0 && !GetIsSignout() && !blQRunning && lstAssistantData.Count > 0)
                    {
                        Thread objProcessQueue = new Thread(new ThreadStart(ProcessQueue));
                        // A background thread, so pending requests do not keep the process alive
                        // on exit.
                        objProcessQueue.IsBackground = true;
                        objProcessQueue.Start();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// method to process thread , to process all queue items
        /// </summary>
        private void ProcessQueue()
        {
            try
            {
                AssistantData objAssistantData = null;
                lock (obLockAddItem)
                {
                    // The head entry is read but left in the list; onOperationResult removes it
                    // after the call. While offline or signed out nothing is taken, and entries
                    // wait until StartAssistantQueue runs again.
                    if (GetInternetStatus() != 0 && !GetIsSignout() && !blQRunning && lstAssistantData.Count > 0)
                    {
                        blQRunning = true;
                        objAssistantData = lstAssistantData[0];
                    }
                }
                if (objAssistantData != null)
                {
                    // intAttempt starts at 0 and rises before each request. With intMaxAttempCount
                    // 3, requests go out at counts 0, 1, 2 and 3, which is four tries. The fifth
                    // pickup sees 4 and fails the entry.
                    if (objAssistantData.intAttempt <= this.intMaxAttempCount && objAssistantData.needToSendResult)
                    {
                        doOperation(objAssistantData);
                    }
                    else
                    {
                        // Entries over the limit, or whose result was cancelled, are dropped
                        // without a request. The event fires with an empty result only if
                        // needToSendResult is still true.
                        onOperationResult(objAssistantData, "", false);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// method to do opration on assistant data object , this method will call webservice api to get data
        /// </summary>
        /// <param name="obAssistantData"></param>
        public void doOperation(AssistantData obAssistantData)
        {
            try
            {
                string[] strArrPostData = GetArrFromDictionary(obAssistantData.parameters);
                // The attempt is counted before the request, so a throwing call still counts.
                // isProgressing keeps AddAPIInAssitant from removing the entry while the request
                // runs.
                obAssistantData.intAttempt += 1;
                obAssistantData.isProgressing = true;
                string strResponse = objWebServiceAPI.GetPost(this.strBaseUrl, obAssistantData.apiName, this.strSessionId, strArrPostData);

                // GetPost returns an empty string on any error or non-JSON body. In that case the
                // entry is released and ProcessQueue picks the head again, usually this entry, as
                // a retry on the same thread.
                if (strResponse != null && strResponse.Length > 0)
                {
                    onOperationResult(obAssistantData, strResponse, false);
                }
                else
                {
                    obAssistantData.isProgressing = false;
                    blQRunning = false;
                    ProcessQueue();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                obAssistantData.isProgressing = false;
                blQRunning = false;
                ProcessQueue();
            }
        }
        /// <summary>
        /// Method to get dictionary parameters in form of array so that it can be send with request objects of webservices
        /// </summary>
        /// <param name="objDicParam"></param>
        /// <returns></returns>
        private string[] GetArrFromDictionary(Dictionary<string, string> objDicParam)
        {
            try
            {
                // Flattens to name/value pairs in dictionary order. Example: {"id":"5","q":"a&b"}
                // gives ["id","5","q","a%26b"].
                List<string> objProperties = new List<string>(objDicParam.Keys);
                string[] strArrRC = new string[objProperties.Count * 2];

                for (int intIndex = 0; intIndex < objProperties.Count * 2; intIndex += 2)
                {
                    strArrRC[intIndex] = objProperties[intIndex / 2];
                    // A null value becomes an empty string. Only values are escaped; keys go out
                    // as they are.
                    strArrRC[intIndex + 1] = objDicParam[strArrRC[intIndex]] != null ? ReplaceSpecialCharToAscii(objDicParam[strArrRC[intIndex]]) : "";
                }
                return strArrRC;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                // A null array makes GetPost return an empty string, so doOperation treats it as a
                // failed attempt.
                return null;
            }
        }
        /// <summary>
        /// method to replace special char with its ascii code
        /// it is very much specific to passed values
        /// </summary>
        /// <param name="strOrgnalString"></param>
        /// <returns></returns>
        public static String ReplaceSpecialCharToAscii(String strOrgnalString)
        {
            try
            {
                // The two arrays are paired by index, and the length check skips all replacement
                // if they differ. Example: "a+b?" becomes "a%2Bb%3F". Replacement text holds only
                // '%', digits and letters, so later passes never re-escape earlier output.
                String[] strArrSpecialChars = {"'","\"","&","!","+","?","#","|"};
                String[] strArrSpecialAscii = {"27","22","26","21","2B","3F","23","7C"};
                if (strArrSpecialChars.Length == strArrSpecialAscii.Length)
                {
                    for (int intIndex = 0; intIndex < strArrSpecialChars.Length; intIndex++)
                    {
                        strOrgnalString = strOrgnalString.Replace(strArrSpecialChars[intIndex] , "%"+strArrSpecialAscii[intIndex])  ;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strOrgnalString;
        }
        /// <summary>
        /// method which will fire event when data received from server or operation break on failure at that time
        /// this method will call again to send event of operation failed , to resend when require
        /// </summary>
        /// <param name="obAssistantData"></param>
        /// <param name="strResponse"></param>
        public void onOperationResult(AssistantData obAssistantData, String strResponse, Boolean blIsVerify)
        {
            try
            {
                List<AssistantData> objReqQue = this.lstAssistantData;
                // The result is suppressed when AddAPIInAssitant cleared needToSendResult because
                // a newer request took over or listed this id as removable.
                if (obAssistantData.needToSendResult)
                {
                    if (evtOperationResult != null)
                    {
                        try
                        {
                            AssistantQResultArgs obResultArgs = new AssistantQResultArgs();
                            obResultArgs.strResult = strResponse;
                            obResultArgs.obAssistantData = obAssistantData;
                            obResultArgs.IsVerify = blIsVerify;
                            // Sender is null. The event is raised on the worker thread, outside
                            // obLockAddItem, so a handler may call AddAPIInAssitant without
                            // blocking. Handler exceptions are caught, so the entry is still
                            // removed.
                            evtOperationResult(null, obResultArgs);
                        }
                        catch (Exception exResult)
                        {
                            Console.WriteLine(exResult.StackTrace);
                        }
                    }
                }
                lock (obLockAddItem)
                {
                    int intindex = -1;
                    // Removal is by id, not by reference. New entries are only appended, so the
                    // first match is the entry picked from the head.
                    for (int intIndex = 0; intIndex < objReqQue.Count; intIndex++)
                    {
                        if (objReqQue[intIndex].id == obAssistantData.id)
                        {
                            intindex = intIndex;
                            break;
                        }
                    }
                    if (intindex != -1 && intindex < objReqQue.Count)
                    {
                        objReqQue.RemoveAt(intindex);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                // Always runs, even if the handler or the removal throws, so the worker moves on
                // to the next entry.
                blQRunning = false;
                ProcessQueue();
            }
        }

        #endregion
    }
    #endregion
}
