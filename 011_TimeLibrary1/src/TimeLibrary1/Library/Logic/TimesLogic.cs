#region Usings

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using AssistantLib.Data;
using AssistantLib.Logic;
using GalveLio.Data;
using GalveLio.Logic;
using TelmeRel.Library;
using TimeLibrary1.Library.ParsingClass;
using TimeLibrary1.TimeAccount;
using TimeVisualList1.Library;
using VisualPanel;

#endregion

namespace TimeLibrary1.Library.Logic
{
    /// <summary>
    /// Server logic of the times of a day: list ("times"), detail ("time"), the account picker ("timeaccounts"),
    /// add / edit / status changes through the queue ("newtime", "edittime", op + "time").
    /// </summary>
    public class TimesLogic
    {
        #region Properties

        public event EventHandler evtShowProgress;
        public event EventHandler evtUpdateDuration;

        public ObservableCollection<TimeVisualPanelData> lstTimes = null;
        public ObservableCollection<VisualPanelData> lstTimeAccounts = null;
        public TimeVisualPanelData obHeaderData = null;
        public string strTotalDuration = "00:00";
        public int intTotalDuration = 0;
        public int intPageNumber = 1;
        public string strSearchText = "";
        public string strStatusFilter = "live";
        public string strMemberId;
        public string strCommunityId;
        public string strSelcetedDate;
        public string strSelectedDisplaydate;

        private ClsQueueLogic objClsQueueLogic;
        private AssistantLogic obAssistantLogic;
        private WebServiceAPI obWebServiceAPI;
        private string strBaseURL;
        private string strSession;
        private string strUserName;
        private List<string> lstRemovableApis;

        #endregion

        #region Constructor

        public TimesLogic(ClsQueueLogic objClsQueueLogic, AssistantLogic obAssistantLogic, string strMemberId, string strCommunityId,
            string strBaseURL, string strSession, string strUserName, List<string> lstRemovableApis)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            this.strMemberId = strMemberId;
            this.strCommunityId = strCommunityId;
            this.strBaseURL = strBaseURL;
            this.strSession = strSession;
            this.strUserName = strUserName;
            this.lstRemovableApis = lstRemovableApis;
            obWebServiceAPI = new WebServiceAPI();
            lstTimes = new ObservableCollection<TimeVisualPanelData>();
            lstTimeAccounts = new ObservableCollection<VisualPanelData>();
            obHeaderData = new TimeVisualPanelData() { id = "header", isHeader = true, queuestatus = "live", datastatus = "active" };
            strSelcetedDate = DateTime.Today.ToString("yyyy-MM-dd");
            strSelectedDisplaydate = DateTime.Today.ToString("dd-MM-yyyy");
        }

        #endregion

        #region Times list

        /// <summary>
        /// Gets the times of the selected date; blTypeCal also loads the time accounts of the picker.
        /// </summary>
        public void GetTimesListFromServer(int intInternet, Dispatcher dispatcher, bool blTypeCal)
        {
            try
            {
                evtShowProgress?.Invoke(true, null);
                if (intInternet != 0)
                {
                    string strResult = obWebServiceAPI.GetPost(strBaseURL, "times", strSession, "ref", strCommunityId, "member", strMemberId,
                        "date", strSelcetedDate, "text", strSearchText, "status", strStatusFilter, "page", intPageNumber.ToString());
                    HandleResponse(strResult, dispatcher);
                    if (blTypeCal)
                        GetTimeAccountsListFromServer(dispatcher);
                }
                else
                {
                    HandleResponse(null, dispatcher);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                evtShowProgress?.Invoke(false, null);
            }
        }

        /// <summary>
        /// Same through the assistant; its replies come back by the host to HandleResponse / HandleTimeAccountsResponse.
        /// </summary>
        public void GetTimesListFromServerUsingAssistant(Dispatcher dispatcher, bool blTypeCal)
        {
            try
            {
                AssistantData obTimesData = new AssistantData("times", "times", "times", null, null, "");
                obTimesData.parameters.Add("ref", strCommunityId);
                obTimesData.parameters.Add("member", strMemberId);
                obTimesData.parameters.Add("date", strSelcetedDate);
                obTimesData.parameters.Add("text", strSearchText);
                obTimesData.parameters.Add("status", strStatusFilter);
                obTimesData.parameters.Add("page", intPageNumber.ToString());
                if (lstRemovableApis != null && lstRemovableApis.Count > 0)
                    obTimesData.lstOtherRemovableAPIs = new List<string>(lstRemovableApis);
                obAssistantLogic.AddAPIInAssitant(obTimesData, false, false, false);
                if (blTypeCal)
                {
                    AssistantData obAccountsData = new AssistantData("timeaccounts", "timeaccounts", "timeaccounts", null, null, "");
                    obAccountsData.parameters.Add("ref", strCommunityId);
                    obAccountsData.parameters.Add("text", "");
                    obAccountsData.parameters.Add("status", "active");
                    obAccountsData.parameters.Add("group", "none");
                    obAssistantLogic.AddAPIInAssitant(obAccountsData, false, false, false);
                }
                AddQueueTimesAtTopOfList(dispatcher);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills lstTimes (header row first, then by start time) and the total duration.
        /// </summary>
        public void HandleResponse(string strResult, Dispatcher dispatcher)
        {
            try
            {
                TimesParsingData obTimesParsingData = string.IsNullOrEmpty(strResult) ? null : (TimesParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(TimesParsingData));
                InvokeUI(dispatcher, () =>
                {
                    lstTimes.Clear();
                    lstTimes.Add(obHeaderData);
                    intTotalDuration = 0;
                    if (obTimesParsingData != null && obTimesParsingData.status == 1 && obTimesParsingData.list != null)
                    {
                        foreach (TimeVisualPanelData obTime in obTimesParsingData.list.OrderBy(k => k.from))
                        {
                            obTime.queuestatus = "live";
                            obTime.datastatus = obTime.datastatus ?? "draft";
                            obTime.blContextMenu = true;
                            lstTimes.Add(obTime);
                            intTotalDuration += GetMinutes(obTime.duration);
                        }
                    }
                });
                AddQueueTimesAtTopOfList(dispatcher);
                UpdateTotalDuration(0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds the queued adds of the selected date and marks queued edits.
        /// </summary>
        private void AddQueueTimesAtTopOfList(Dispatcher dispatcher)
        {
            try
            {
                List<ClsHeaderQueue> lstQueue = objClsQueueLogic == null ? null : objClsQueueLogic.getArrHeaderQueueData(false);
                if (lstQueue == null)
                    return;
                InvokeUI(dispatcher, () =>
                {
                    foreach (ClsHeaderQueue objClsHeaderQueue in lstQueue.Where(k => k.strObjType == "time"))
                    {
                        Dictionary<string, string> dicData = objClsHeaderQueue.objHashMapData;
                        if (objClsHeaderQueue.strOperation == "add" && dicData["date"] == strSelcetedDate && !lstTimes.Any(k => k.verify == objClsHeaderQueue.strVerifyId))
                        {
                            lstTimes.Add(new TimeVisualPanelData()
                            {
                                id = objClsHeaderQueue.strVerifyId, verify = objClsHeaderQueue.strVerifyId, name = dicData["name"], description = dicData["description"],
                                date = dicData["date"], from = dicData["from"], to = dicData["to"], duration = dicData["duration"], account = dicData["account"],
                                accountname = objClsHeaderQueue.dicDisplayData["accountname"], community = dicData["group"], datastatus = "Active", queuestatus = "queue"
                            });
                            intTotalDuration += GetMinutes(dicData["duration"]);
                        }
                        else if (objClsHeaderQueue.strOperation != "add")
                        {
                            TimeVisualPanelData obTime = lstTimes.FirstOrDefault(k => k.id == dicData["ref"]);
                            if (obTime != null)
                            {
                                obTime.verify = objClsHeaderQueue.strVerifyId;
                                obTime.queuestatus = "queue";
                            }
                        }
                    }
                });
                if (lstQueue.Count > 0)
                    objClsQueueLogic.StartQueue();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Time accounts of the picker

        public void GetTimeAccountsListFromServer(Dispatcher dispatcher)
        {
            try
            {
                string strResult = obWebServiceAPI.GetPost(strBaseURL, "timeaccounts", strSession, "ref", strCommunityId, "text", "", "status", "active", "group", "none");
                HandleTimeAccountsResponse(strResult, dispatcher);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills lstTimeAccounts: "none" first, then the accounts.
        /// </summary>
        public void HandleTimeAccountsResponse(string strResult, Dispatcher dispatcher)
        {
            try
            {
                TimeAccountsParsingData obParsingData = string.IsNullOrEmpty(strResult) ? null : (TimeAccountsParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(TimeAccountsParsingData));
                InvokeUI(dispatcher, () =>
                {
                    lstTimeAccounts.Clear();
                    lstTimeAccounts.Add(new VisualPanelData() { strId = "none", strName = "None", strImagePath = TimeCommonStaticData.strImagePath + "type.png" });
                    if (obParsingData != null && obParsingData.status == 1 && obParsingData.list != null)
                        foreach (TimeAccountData obAccount in obParsingData.list)
                            lstTimeAccounts.Add(new VisualPanelData() { strId = obAccount.id, strName = obAccount.name, strImagePath = TimeCommonStaticData.strImagePath + "type.png" });
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region One time

        /// <summary>
        /// Reads the time's details into obRefTime; "done" or "error".
        /// </summary>
        public string TimeFromServer(TimeVisualPanelData obRefTime, Dispatcher dispatcher)
        {
            try
            {
                string strResult = obWebServiceAPI.GetPost(strBaseURL, "time", strSession, "ref", obRefTime.id);
                TimesParsingData obData = string.IsNullOrEmpty(strResult) ? null : (TimesParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(TimesParsingData));
                if (obData == null || obData.status != 1)
                    return "error";
                InvokeUI(dispatcher, () =>
                {
                    obRefTime.name = obData.name;
                    obRefTime.description = obData.description;
                    obRefTime.datastatus = obData.datastatus ?? obRefTime.datastatus;
                });
                return "done";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return "error";
            }
        }

        /// <summary>
        /// Duration HH:mm of from - to (00:00 when to is not after from).
        /// </summary>
        public string GetDuration(string strFromHour, string strFromMin, string strToHour, string strToMin)
        {
            int intMinutes = Math.Max(0, int.Parse(strToHour) * 60 + int.Parse(strToMin) - int.Parse(strFromHour) * 60 - int.Parse(strFromMin));
            return (intMinutes / 60).ToString("00") + ":" + (intMinutes % 60).ToString("00");
        }

        /// <summary>
        /// Shows an added / edited time in the list and, with blAddQueue, puts it in the queue.
        /// </summary>
        public void AddTimeinList(TimeVisualPanelData obTimeData, bool blAddQueue, string strOperation, bool isInsertAtZero)
        {
            try
            {
                int intChange = GetMinutes(obTimeData.duration);
                if (strOperation == "add")
                {
                    if (obTimeData.date == strSelcetedDate)
                    {
                        if (isInsertAtZero)
                            lstTimes.Insert(1, obTimeData);
                        else
                            lstTimes.Add(obTimeData);
                    }
                    else
                        intChange = 0;
                }
                else
                    intChange -= GetMinutes(obTimeData.oldduration);
                UpdateTotalDuration(intChange);
                if (blAddQueue)
                    AddTimeinQueue(obTimeData, strOperation);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Approve, draft, complete (archive) or delete through the queue.
        /// </summary>
        public bool AddOtherTimeOperationToQueue(TimeVisualPanelData obTimeData, string strOperation, Dispatcher dispatcher)
        {
            try
            {
                InvokeUI(dispatcher, () =>
                {
                    obTimeData.verify = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    obTimeData.queuestatus = "queue";
                });
                AddTimeinQueue(obTimeData, strOperation);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return false;
            }
        }

        private void AddTimeinQueue(TimeVisualPanelData obTimeData, string strOperation)
        {
            ClsHeaderQueue objClsHeaderQueue = new ClsHeaderQueue()
            {
                intAttempt = 0, isFileUploading = false, strFilePath = "", strFileName = "", strFileSize = "", strFileType = "",
                strObjectId = obTimeData.verify, strVerifyId = obTimeData.verify, strObjType = "time", strStatus = "queue", strOperation = strOperation
            };
            Dictionary<string, string> dicData = new Dictionary<string, string>() { { "verify", obTimeData.verify } };
            if (strOperation == "add" || strOperation == "edit")
            {
                dicData.Add("ref", strOperation == "add" ? strMemberId : obTimeData.id);
                dicData.Add("group", obTimeData.community ?? strCommunityId);
                dicData.Add("account", obTimeData.account);
                dicData.Add("name", obTimeData.name);
                dicData.Add("description", obTimeData.description);
                dicData.Add("date", obTimeData.date);
                dicData.Add("from", obTimeData.from);
                dicData.Add("to", obTimeData.to);
                dicData.Add("duration", obTimeData.duration);
                objClsHeaderQueue.strApiName = strOperation == "add" ? "newtime" : "edittime";
            }
            else
            {
                dicData.Add("ref", obTimeData.id);
                objClsHeaderQueue.strApiName = strOperation + "time";
            }
            objClsHeaderQueue.objHashMapData = dicData;
            objClsHeaderQueue.dicDisplayData = new Dictionary<string, string>() { { "accountname", obTimeData.accountname ?? "" }, { "author", strUserName ?? "" } };
            if (objClsQueueLogic != null)
            {
                objClsQueueLogic.handleObject(objClsHeaderQueue);
                objClsQueueLogic.StartQueue();
            }
        }

        /// <summary>
        /// The queue's result of a "time" operation (routed by TimesListUC): live with its id, or error; delete removes it.
        /// </summary>
        public Dictionary<string, string> OnOperationResult(ClsQResultArgs e, Dispatcher dispatcher)
        {
            Dictionary<string, string> dicResult = null;
            try
            {
                dicResult = string.IsNullOrEmpty(e.strResult) ? null : obWebServiceAPI.GetServiceResponse(e.strResult);
                bool blDone = dicResult != null && dicResult.ContainsKey("status") && dicResult["status"] == "1";
                InvokeUI(dispatcher, () =>
                {
                    TimeVisualPanelData obTime = lstTimes.FirstOrDefault(k => k.verify == e.objClsHeaderQueue.strVerifyId);
                    if (obTime == null)
                        return;
                    obTime.queuestatus = blDone ? "live" : "error";
                    if (!blDone)
                        return;
                    switch (e.objClsHeaderQueue.strOperation)
                    {
                        case "add": obTime.id = dicResult["id"]; break;
                        case "approve": obTime.datastatus = "Active"; break;
                        case "draft": obTime.datastatus = "Draft"; break;
                        case "complete": obTime.datastatus = "Complete"; break;
                        case "delete":
                            lstTimes.Remove(obTime);
                            intTotalDuration -= GetMinutes(obTime.duration);
                            break;
                    }
                });
                UpdateTotalDuration(0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return dicResult;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Runs on the UI thread: directly when already on it, else through the dispatcher.
        /// </summary>
        private static void InvokeUI(Dispatcher dispatcher, Action fnAction)
        {
            if (dispatcher.CheckAccess())
                fnAction();
            else
                dispatcher.Invoke(DispatcherPriority.Normal, fnAction);
        }

        private int GetMinutes(string strDuration)
        {
            string[] arrParts = (strDuration ?? "").Split(':');
            int intHours, intMinutes;
            return arrParts.Length == 2 && int.TryParse(arrParts[0], out intHours) && int.TryParse(arrParts[1], out intMinutes) ? intHours * 60 + intMinutes : 0;
        }

        private void UpdateTotalDuration(int intChange)
        {
            intTotalDuration += intChange;
            strTotalDuration = (intTotalDuration / 60).ToString("00") + ":" + (intTotalDuration % 60).ToString("00");
            evtUpdateDuration?.Invoke(strTotalDuration, null);
        }

        #endregion
    }
}
