/*
 * Keeps a WPF panel's list of cases in step with a web service and with a local operation queue.
 * Local changes follow one path: a case is added to the list as a placeholder with queuestatus
 * "queue" and a time-based verify id. AddCaseinQueue wraps it in a queue header and hands it to
 * the queue logic. When the queue reports back, OnOperationResult finds the entry by that verify
 * id and marks it live or error, or removes it. Reloading the list (by direct post or through the
 * assistant) lays the still-pending queue items over it afterwards. Member and group downloads
 * split a case's people into current and eligible lists.
 */
using System;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Dialogue.Library;
using WebServiceAPI = Dialogue.Library.WebServiceAPI;
using System.Threading;
using TelleTra;
using Cases.Library.ParsingClass;
using AssistantLib.Data;
using AssistantLib.Logic;
using GalveLio.Logic;
using GalveLio.Data;
using System.Windows;
using DialogueLibrary.Logic;
using DialogueVisualPanel;
using System.IO;

namespace Cases.Library.Logic
{
    /// <summary>
    /// One instance serves one member and community view. lstCases is the collection a panel binds
    /// to, while the queue logic, the assistant and the community member and group lists are
    /// supplied by the caller. Most list changes go through a caller-supplied Dispatcher because
    /// network work may run off the UI thread.
    /// </summary>
    public class CasesLogic
    {
        /// <summary>
        /// Static, so one value is shared by every CasesLogic instance.
        /// </summary>
        public static bool blSelection = false;
        public ClsQueueLogic objClsQueueLogic;
        DialogueCommonFunction obCommonFun;                     //Dialogue library common function object
        public WebServiceAPI obWebServiceAPI;                   //Web service api object reference
        public string strMemberId;                              //MemberID of user
        public string strCommunityId;                           //Current selected community id
        public double dbCaseItemWidth;                          //Current conversation item width
        public double dbCaseItemHeight;                         //Current conversation item height
        public int intPageNumber = 1;                           //Used for number of conversations to download
        /// <summary>
        /// Sent as the "text" parameter by both GetCasesListFromServer and
        /// GetCasesListFromServerUsingAssistant.
        /// </summary>
        public string strSearchText = "";                       //Used for storing conversation search text
        /// <summary>
        /// The removal checks in OnOperationResult and AddCaseinQueue treat "live" as
        /// keep-everything. A filter of "draft" or "live" also lets AddQueueCasesAtTopOfList show
        /// queued adds. Other values remove cases whose datastatus no longer matches.
        /// </summary>
        public string strStatusFilter = "live";                 //Used for storing conversation status filter
        /// <summary>
        /// Copied into each assistant request built by GetCasesListFromServerUsingAssistant, and
        /// only when it holds at least one entry.
        /// </summary>
        List<string> lstRemovableApis = null;                   //List for API removable from assistant
        AssistantLogic obAssistantLogic = null;                 //Object of AssistantLogic
        #region Event Handlers                                  //Event Handlers
        /// <summary>
        /// Raised with null sender and arguments after lstCases changes, so a listener can refresh
        /// the case count.
        /// </summary>
        public event EventHandler evtShowProgressMessage;
        public event EventHandler evtNewGroupMembersProgress;
        /// <summary>
        /// Raised by GetGroupMembers from its background thread, so handlers that touch UI must
        /// marshal to the dispatcher themselves.
        /// </summary>
        public event EventHandler evtEligibleMembersDownloaded;
        public event EventHandler evtGroupMemberDownloded;
        #endregion                                              //Event Handlers

        /// <summary>
        /// Holds server cases and local placeholders side by side. A placeholder's id equals its
        /// verify id until the server returns the real id.
        /// </summary>
        public ObservableCollection<CaseVisualPanelData> lstCases = null;
        /// <summary>
        /// Rebuilt by CaseFromServer and GetGroupMembers. lstGroups and lstEligbleGroups below stay
        /// null until CaseFromServer first creates them.
        /// </summary>
        public ObservableCollection<CaseMemberData> lstMembers = null;
        public ObservableCollection<CaseMemberData> lstGroups = null;
        /// <summary>
        /// Community members and groups that are not yet in the case, filled by CaseFromServer and,
        /// for members, by GetGroupMembers with type "eligible".
        /// </summary>
        public List<DialogueVisualPanelData> lstEligbleMembers = null;
        public List<DialogueVisualPanelData> lstEligbleGroups = null;
        /// <summary>
        /// Read by CaseFromServer as the full community roster to compare against the case's
        /// members and groups. This class never replaces them.
        /// </summary>
        public List<DialogueVisualPanelData> lstComMembers = null;
        public List<DialogueVisualPanelData> lstComGroups = null;

        /// <summary>
        /// Contructor for CasesLogic 
        /// </summary>
        public CasesLogic(ClsQueueLogic objClsQueueLogic, AssistantLogic obAssistantLogic, string strMemberId, string strCommunityId, List<string> lstRemovableApis, List<DialogueVisualPanelData> lstComMembers, List<DialogueVisualPanelData> lstComGroups)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            obCommonFun = DialogueCommonFunction.GetInstance();
            // Each instance gets its own WebServiceAPI, used for every post and for parsing every
            // response in this class.
            obWebServiceAPI = new WebServiceAPI();
            // Only the case, member and eligible-member collections are created here; the group
            // collections are left null.
            lstCases = new ObservableCollection<CaseVisualPanelData>();
            lstMembers = new ObservableCollection<CaseMemberData>();
            lstEligbleMembers = new List<DialogueVisualPanelData>();
            this.lstComGroups = lstComGroups;
            this.lstComMembers = lstComMembers;
            this.strMemberId = strMemberId;
            this.strCommunityId = strCommunityId;
            this.lstRemovableApis = lstRemovableApis;
            this.obAssistantLogic = obAssistantLogic;
        }

        /// <summary>
        /// method are handle result of operation
        /// </summary>
        public Dictionary<string, string> OnOperationResult(ClsQResultArgs e, Dispatcher dispatcher)
        {
            // Stays null when the queue reported no result string, or when parsing throws before
            // assignment. A null result later marks the matching case as "error".
            Dictionary<string, string> dicResult = null;
            try
            {
                if (e.strResult != null)
                {
                    dicResult = obWebServiceAPI.GetServiceResponse(e.strResult);
                }

                // A verify result for an "add" goes to the else branch, because the server copy of
                // that new case may already be in the list. Every other result, verify or not, is
                // matched by verify id here.
                if (!e.IsVerify || (e.IsVerify && (e.objClsHeaderQueue.strOperation != "add")))
                {
                    CaseVisualPanelData obCase = null;

                    // Only the first entry whose verify equals the queue item's verify id is
                    // updated, because of the break below.
                    foreach (CaseVisualPanelData objCase in lstCases)
                    {
                        if (objCase.verify == e.objClsHeaderQueue.strVerifyId)
                        {
                            // Invoke is synchronous, so obCase has been assigned (or not) before
                            // the removal check further down runs.
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                try
                                {
                                    if (dicResult != null)
                                    {
                                        // The service reports success as the string "1"; any other
                                        // status marks the case as error.
                                        if (dicResult["status"] == "1")
                                        {
                                            objCase.queuestatus = "live";
                                            objCase.blContextMenu = true;
                                            if (e.objClsHeaderQueue.strOperation == "add")
                                            {
                                                // Replaces the placeholder's temporary id (its
                                                // verify timestamp) with the id the server gave the
                                                // new case.
                                                objCase.id = dicResult["id"];
                                            }
                                            else
                                            {
                                                // Writes the case id that was sent back into the
                                                // returned dictionary, so the caller sees an id for
                                                // every operation. Edits sent it as "ref"; approve,
                                                // complete, delete and the others sent it as "item"
                                                // (see AddCaseinQueue).
                                                dicResult["id"] = e.objClsHeaderQueue.objHashMapData[e.objClsHeaderQueue.strOperation == "edit" ? "ref" : "item"];
                                                // Only operations other than add and edit go on to
                                                // the list removal below.
                                                if (e.objClsHeaderQueue.strOperation != "edit")
                                                {
                                                    obCase = objCase;
                                                }
                                            }
                                            // A null datastatus in the response keeps the case's
                                            // current value.
                                            objCase.datastatus = dicResult["datastatus"] != null ? dicResult["datastatus"] : objCase.datastatus;
                                        }
                                        else
                                        {
                                            objCase.queuestatus = "error";
                                        }
                                    }
                                    else
                                    {
                                        objCase.queuestatus = "error";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                            break;
                        }
                    }

                    // Non-null only when an operation other than add or edit succeeded for a case
                    // found in the list.
                    if (obCase != null)
                    {
                        dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                // Delete, complete and cancel always drop the case. Approve and
                                // draft drop it only when the filter is neither "live" nor the
                                // case's new datastatus. For example, with the filter "live" an
                                // approved case stays. Any other operation leaves the list as it
                                // is.
                                switch (e.objClsHeaderQueue.strOperation)
                                {
                                    case "delete":
                                        lstCases.Remove(obCase);
                                        break;
                                    case "approve":
                                        if (strStatusFilter != obCase.datastatus && strStatusFilter != "live")
                                        {
                                            lstCases.Remove(obCase);
                                        }
                                        break;
                                    case "complete":
                                        lstCases.Remove(obCase);
                                        break;
                                    case "cancel":
                                        lstCases.Remove(obCase);
                                        break;
                                    case "draft":
                                        if (strStatusFilter != obCase.datastatus && strStatusFilter != "live")
                                        {
                                            lstCases.Remove(obCase);
                                        }
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    }
                }
                else
                {
                    // objQ is the queued placeholder for this add, and objMain is a live entry
                    // already carrying the server's new id, for instance after a reload listed the
                    // new case.
                    CaseVisualPanelData objQ = null;
                    CaseVisualPanelData objMain = null;

                    foreach (CaseVisualPanelData objCase in lstCases)
                    {
                        if (objCase.verify == e.objClsHeaderQueue.strVerifyId && objCase.queuestatus == "queue")
                        {
                            objQ = objCase;

                            // Both entries have been found, so the scan can stop.
                            if (objMain != null)       //If find M object already then used break to fast execution 
                            {
                                break;
                            }

                            // Without a response no live copy can be matched by id, so the first
                            // placeholder is enough.
                            if (dicResult == null)
                            {
                                break;
                            }
                        }

                        if (dicResult != null && objCase.id == dicResult["id"] && objCase.queuestatus == "live")
                        {
                            objMain = objCase;

                            if (objQ != null)       //If find Q object already then used break to fast execution 
                            {
                                break;
                            }
                        }
                    }

                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        try
                        {
                            // With no live copy, the placeholder itself becomes the case: it goes
                            // live with the server id and datastatus, or turns to error without a
                            // response. With a live copy present, the placeholder is removed so
                            // the case is not listed twice.
                            if (objMain == null)
                            {
                                if (objQ != null && dicResult == null)
                                {
                                    objQ.queuestatus = "error";
                                }
                                else if (objQ != null)
                                {
                                    objQ.queuestatus = "live";
                                    objQ.id = dicResult["id"];
                                    objQ.datastatus = dicResult["datastatus"];
                                }
                            }
                            else
                            {
                                if (objQ != null)
                                {
                                    lstCases.Remove(objQ);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));
                }
            }
            catch (Exception)
            {
            }
            // All errors above are swallowed, so callers only see a null or a parsed dictionary.
            return dicResult;
        }
        /// <summary>
        /// method are add new case in list
        /// Addig In List 
        /// it contained 3 parameter first object otherwise bool(Adding it in queue) and string (operation like add,edit)
        /// </summary>
        public void AddCaseinList(CaseVisualPanelData objCasedata, bool blAddQueue, string strOperation, bool isInsertAtZero)
        {
            try
            {
                // Without queueing, the case is only placed in the list, at the end or at the top
                // as asked.
                if (!blAddQueue)
                {
                    if (!isInsertAtZero)
                        lstCases.Add(objCasedata);
                    else
                        lstCases.Insert(0, objCasedata);
                }
                else
                {
                    // A queued case is shown only when the filter equals its lowercased
                    // datastatus, or when it is a new case under the "live" filter. It is queued
                    // either way. A null datastatus throws here, and the catch then skips both the
                    // insert and the queueing.
                    if (strStatusFilter == objCasedata.datastatus.ToLower() || (strStatusFilter == "live" && strOperation == "add"))
                        lstCases.Insert(0, objCasedata);
                    AddCaseinQueue(objCasedata, strOperation);
                }
                //To update case count
                evtShowProgressMessage?.Invoke(null, null);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Method are called for adding case from messages
        /// </summary>
        public void AddCaseFromMessage(NewMessageDetails1 obNewMessageDetails)
        {
            try
            {
                // The local time to milliseconds serves as both temporary id and verify id. The
                // FFF specifier drops trailing zeros, so these ids can vary in length.
                string strVerifyId = DateTime.Now.ToString("yyyyMMddHHmmssFFF");

                // Shown as created and updated time until CaseFromServer copies the server's
                // values over them.
                string timestamp = DateTime.Now.ToString("d-MMM-yy HH:mm");
                List<CaseVisualPanelData> lstCase = new List<CaseVisualPanelData>();

                // An incoming message supplies its own id. An outgoing one uses its id only when
                // blUpdateMsgCode is set, and otherwise its sent message code.
                string msgId = obNewMessageDetails.io == "in" ? obNewMessageDetails.id : (obNewMessageDetails.blUpdateMsgCode ? obNewMessageDetails.id : obNewMessageDetails.strSentMsgCode);
                // The case name is the message text with newlines and formatting removed, cut to
                // 100 characters, or "New case" when nothing readable remains.
                string caseName = GetTextWithoutFormatedText(obNewMessageDetails.tx, "New case", 100, true);

                CaseVisualPanelData obCaseData = new CaseVisualPanelData()
                {
                    id = strVerifyId,
                    verify = strVerifyId,
                    messageid = msgId,
                    name = caseName,
                    description = "",
                    created = timestamp,
                    updated = timestamp,
                    community = obNewMessageDetails.co,
                    scheduled = "",
                    displayscheduled = "",
                    datastatus = "Active",
                    queuestatus = "queue",
                    blMetaColor = true,
                    blContextMenu = false
                };

                // Queued as an "add" and inserted at the top, as long as the filter check in
                // AddCaseinList passes.
                AddCaseinList(obCaseData, true, "add", true);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
        /// <summary>
        /// Method are get text without any formatted test and
        /// Allow remove new line from text
        /// </summary>
        public string GetTextWithoutFormatedText(string strMessage, string strDefaultName, int intMaxLen, bool isRemoveNewLine)
        {
            // If strMessage is null, the first Replace throws and the catch returns null, not
            // strDefaultName.
            string strString = "";

            try
            {
                strString = strMessage;
                if (isRemoveNewLine)
                {
                    // "\r\n" is replaced before the single characters, so a Windows line break
                    // becomes one space rather than two.
                    strString = strString.Replace("\r\n", " ");
                    strString = strString.Replace("\r", " ");
                    strString = strString.Replace("\n", " ");
                }

                // Only these four tags are stripped; any other markup stays in the text.
                strString = strString.Replace("<b>", "");
                strString = strString.Replace("</b>", "");
                strString = strString.Replace("<i>", "");
                strString = strString.Replace("</i>", "");

                //This is given to remove emojis from the message
                if (strString.Contains("&#"))
                {
                    // Removes the decimal entities "&#N;" for each N from 128512 through 128567.
                    // Other entities and plain characters are kept.
                    for (int iCount = 128512; iCount <= 128567; iCount++)
                        strString = strString.Replace("&#" + iCount.ToString() + ";", "");
                }

                // Truncation comes after cleaning, so the limit applies to visible text. A limit
                // of zero or less keeps the full length; for example, 150 characters with a limit
                // of 100 leave the first 100.
                if (intMaxLen > 0)
                {
                    int intLength = strString.Length;
                    intLength = intLength >= intMaxLen ? intMaxLen : intLength;
                    strString = strString.Substring(0, intLength);
                }

                // Whitespace-only text counts as empty. For example, "<b> </b>" cleans to " " and
                // the default name is returned.
                if (strString.TrimEnd().Length == 0)
                    strString = strDefaultName;
            }
            catch (Exception)
            {
            }
            return strString;
        }
        /// <summary>
        /// method are add new case in queue
        /// Addig In Queue
        /// it contained 3 parameter first object otherwise bool(Adding it in queue) and string (operation like add,edit)
        /// </summary>
        public void AddCaseinQueue(CaseVisualPanelData objCasedata, string strOperation)
        {
            try
            {
                // Object id and verify id are both the case's verify value. That is the key
                // OnOperationResult uses to find the case again when the queue reports back.
                ClsHeaderQueue obHeaderQueue = new ClsHeaderQueue();
                obHeaderQueue.intAttempt = 0;
                obHeaderQueue.isFileUploading = false;
                obHeaderQueue.strFilePath = "";
                obHeaderQueue.strObjectId = objCasedata.verify;
                obHeaderQueue.strObjType = "case";
                obHeaderQueue.strStatus = "queue";
                obHeaderQueue.strVerifyId = objCasedata.verify;
                obHeaderQueue.strFileName = "";
                obHeaderQueue.strFileSize = "";
                obHeaderQueue.strFileType = "";

                Dictionary<string, string> dicParameters = new Dictionary<string, string>();
                // Every operation sends the verify id alongside its own parameters.
                dicParameters.Add("verify", objCasedata.verify);


                if (strOperation == "add")
                {
                    dicParameters.Add("name", objCasedata.name);
                    dicParameters.Add("description", objCasedata.description);
                    dicParameters.Add("scheduled", objCasedata.scheduled);
                    if (string.IsNullOrEmpty(objCasedata.messageid))
                    {
                        // The "none" fallback is also written back onto the case object, not only
                        // into the request.
                        objCasedata.messageid = "none";
                    }
                    dicParameters.Add("item", objCasedata.messageid);
                    // For a new case, "ref" carries the case's community and "item" carries the
                    // source message id.
                    dicParameters.Add("ref", objCasedata.community);
                    obHeaderQueue.strApiName = "newcase";
                    obHeaderQueue.strOperation = "add";
                }
                else if (strOperation == "edit")
                {
                    dicParameters.Add("name", objCasedata.name);
                    dicParameters.Add("description", objCasedata.description);
                    dicParameters.Add("scheduled", objCasedata.scheduled);

                    obHeaderQueue.strApiName = "editcase";
                    obHeaderQueue.strOperation = "edit";
                    // An edit identifies the case by "ref"; OnOperationResult reads this same key
                    // back to report the id.
                    dicParameters.Add("ref", objCasedata.id);
                    if (objCasedata != null)
                    {
                        // After an edit the case leaves the list when the filter is not "live" and
                        // no longer equals its lowercased status.
                        if (strStatusFilter != objCasedata.datastatus.ToLower() && strStatusFilter != "live")
                        {
                            lstCases.Remove(objCasedata);
                        }
                    }
                }
                else
                {
                    // The API name is the operation followed by "case", so "approve" becomes
                    // "approvecase". "ref" is the current community and "item" is the case id,
                    // which OnOperationResult and AddQueueCasesAtTopOfList read back.
                    obHeaderQueue.strApiName = strOperation + "case";
                    obHeaderQueue.strOperation = strOperation;
                    dicParameters.Add("ref", strCommunityId);
                    //Adding item for approve and complete operation
                    dicParameters.Add("item", objCasedata.id);
                }

                //Add display data in data object
                obHeaderQueue.dicDisplayData = new Dictionary<string, string>();
                // AddQueueCasesAtTopOfList reads this "community" entry to decide whether a queued
                // add belongs to the community being shown.
                obHeaderQueue.dicDisplayData.Add("community", objCasedata.community);
                // Add and edit already carry name and description in their parameters; other
                // operations keep them only here.
                if (strOperation != "add" && strOperation != "edit")//It is deafult for add, edit
                {
                    obHeaderQueue.dicDisplayData.Add("name", objCasedata.name);
                    obHeaderQueue.dicDisplayData.Add("description", objCasedata.description);
                }

                obHeaderQueue.objHashMapData = dicParameters;

                // With no queue logic the header is built and discarded, so nothing is sent.
                if (objClsQueueLogic != null)
                {
                    // The item is handed over before the queue is started, so the started run can
                    // see it.
                    objClsQueueLogic.handleObject(obHeaderQueue);
                    objClsQueueLogic.StartQueue();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Method are used for get conversations list from server
        /// </summary>
        /// <param name="intInternet"></param>
        /// <param name="dispatcher"></param>
        public void GetCasesListFromServer(int intInternet, Dispatcher dispatcher)
        {
            try
            {
                // Any nonzero intInternet makes a direct request. Zero skips the network and only
                // lays queued operations over the current list.
                if (intInternet != 0)
                {
                    // The status parameter is always "live", whatever strStatusFilter holds.
                    string strResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "cases", CytazaStaticData.obSessionStatus.strSessionStatus,
                    "ref", strCommunityId, "text", strSearchText, "status", "live");
                    HandleResponse(strResult, dispatcher);
                }
                else
                {
                    AddQueueCasesAtTopOfList(dispatcher);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
            }
        }

        /// <summary>
        /// method are get activity data from api
        /// </summary>
        public void GetCasesListFromServerUsingAssistant(Dispatcher dispatcher)
        {
            try
            {
                // Only registers the request with the assistant. No response is read here, so
                // lstCases is not cleared before the queued items are applied.
                AssistantData obAssistantData = new AssistantData("cases", "cases", "cases", null, null, "");
                obAssistantData.parameters.Add("ref", strCommunityId);

                obAssistantData.parameters.Add("text", strSearchText);
                obAssistantData.parameters.Add("status", "live");

                if (lstRemovableApis != null && lstRemovableApis.Count > 0)
                {
                    // A copy, so later changes to lstRemovableApis do not alter a request already
                    // handed over.
                    obAssistantData.lstOtherRemovableAPIs = new List<string>(lstRemovableApis);
                }

                obAssistantLogic.AddAPIInAssitant(obAssistantData, false, false, false);
                AddQueueCasesAtTopOfList(dispatcher);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handle response from server
        /// </summary>
        /// <param name="strResult"></param>
        public void HandleResponse(string strResult, Dispatcher dispatcher)
        {
            try
            {
                // The list is emptied first and synchronously. An empty, failed or unparsable
                // response therefore leaves only the queued placeholders.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        if (lstCases != null)
                        {
                            lstCases.Clear();
                        }
                        else
                            lstCases = new ObservableCollection<CaseVisualPanelData>();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                }));

                // An empty response skips parsing but still applies queued items and raises the
                // count event.
                if (strResult != string.Empty)
                {
                    // A null parse or a status other than 1 leaves the list empty at this point.
                    CasesParsingData obCasesParsingData = (CasesParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(CasesParsingData));
                    if (obCasesParsingData != null)
                    {
                        if (obCasesParsingData.status == 1)
                        {
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                try
                                {
                                    foreach (CaseVisualPanelData obCaseData in obCasesParsingData.list)
                                    {
                                        // Server cases are ready for actions at once: menu
                                        // enabled, marked live, and display date taken from
                                        // scheduled.
                                        obCaseData.blContextMenu = true;
                                        obCaseData.queuestatus = "live";
                                        obCaseData.displayscheduled = obCaseData.scheduled;
                                        lstCases.Add(obCaseData);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }
                            }));
                        }
                    }
                }

                // Runs after the server cases are in place. Queued adds then sit above them, and
                // queued edits and other operations can find their server case by id.
                AddQueueCasesAtTopOfList(dispatcher);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                //To update case count
                evtShowProgressMessage?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Add queued cases found in the queue at the top of the list
        /// </summary>
        /// <param name="dispatcher"></param>
        private void AddQueueCasesAtTopOfList(Dispatcher dispatcher)
        {
            try
            {
                if (objClsQueueLogic != null)
                {
                    List<ClsHeaderQueue> lstHeaderQData = objClsQueueLogic.getArrHeaderQueueData(false);
                    if (lstHeaderQData != null)
                    {
                        foreach (ClsHeaderQueue queueItem in lstHeaderQData)
                        {
                            // Queue items of other object types are skipped here, though they
                            // still trigger the queue start below.
                            if (queueItem.strObjType == "case")
                            {
                                if (queueItem.strOperation == "add")
                                {
                                    // Pending new cases are shown only under the "draft" or "live"
                                    // filter.
                                    if (strStatusFilter == "draft" || strStatusFilter == "live")
                                    {
                                        // A pending add is shown in any of these cases: the
                                        // current community is "none" or "0"; the queued item has
                                        // no non-empty community; or its community equals the
                                        // current one.
                                        if (strCommunityId == "none" || strCommunityId == "0"
                                        || !(queueItem.dicDisplayData.ContainsKey("community") && !string.IsNullOrEmpty(queueItem.dicDisplayData["community"])) || queueItem.dicDisplayData["community"] == strCommunityId)
                                        {
                                            string timestamp = DateTime.Now.ToString("d-MMM-yy HH:mm");
                                            // The placeholder is rebuilt from queued parameters.
                                            // Its id and verify are the queue's verify id, so a
                                            // later result can match it, and it has no community
                                            // or message id.
                                            CaseVisualPanelData objCaseData = new CaseVisualPanelData();
                                            objCaseData.id = queueItem.strVerifyId;
                                            objCaseData.verify = queueItem.strVerifyId;
                                            objCaseData.name = queueItem.objHashMapData["name"];
                                            objCaseData.description = queueItem.objHashMapData["description"];
                                            objCaseData.datastatus = "Active";
                                            objCaseData.queuestatus = "queue";
                                            objCaseData.blMetaColor = true;
                                            objCaseData.blContextMenu = false;

                                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                            {
                                                try
                                                {
                                                    // Each pending add goes to index 0, so the order is
                                                    // reversed. Queue A then B shows B, then A, then the
                                                    // server cases.
                                                    lstCases.Insert(0, objCaseData);
                                                }
                                                catch (Exception e)
                                                {
                                                    Console.WriteLine(e.StackTrace);
                                                }
                                            }));
                                        }
                                    }
                                }
                                else if (queueItem.strOperation == "edit")
                                {
                                    // A pending edit is laid over the listed case whose id equals
                                    // the queued "ref". It takes the queued name, description and
                                    // community and is marked as queued.
                                    if (lstCases != null)
                                    {
                                        foreach (CaseVisualPanelData objCaseData in lstCases)
                                        {
                                            if (objCaseData.id == queueItem.objHashMapData["ref"])
                                            {
                                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    try
                                                    {
                                                        // The new verify links this listed case to the
                                                        // pending edit, so OnOperationResult can find it.
                                                        objCaseData.verify = queueItem.strVerifyId;
                                                        objCaseData.name = queueItem.objHashMapData["name"];
                                                        objCaseData.description = queueItem.objHashMapData["description"];
                                                        objCaseData.community = queueItem.dicDisplayData["community"];
                                                        objCaseData.queuestatus = "queue";
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        Console.WriteLine(e.StackTrace);
                                                    }
                                                }));
                                                // Only the first case with a matching id is updated.
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Other pending operations are matched by the queued "item"
                                    // id. Only verify and queue status change, so the case shows
                                    // as pending.
                                    if (lstCases != null)
                                    {
                                        foreach (CaseVisualPanelData objCaseData in lstCases)
                                        {
                                            if (objCaseData.id == queueItem.objHashMapData["item"])
                                            {
                                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    try
                                                    {
                                                        objCaseData.verify = queueItem.strVerifyId;
                                                        objCaseData.queuestatus = "queue";
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        Console.WriteLine(e.StackTrace);
                                                    }
                                                }));
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // Because this sits inside the loop, StartQueue is called once for
                            // every queued item, of any type.
                            if (lstHeaderQData.Count > 0)
                            {
                                objClsQueueLogic.StartQueue();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Remove from list
        /// </summary>
        /// <param name="obCasedata"></param>
        private void DeleteFromList(Dispatcher dispatcher, CaseVisualPanelData obCasedata)
        {
            try
            {
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        // Removal is by reference first. If that object is not in the list, the
                        // first entry with the same id is removed instead.
                        bool blResult = lstCases.Remove(obCasedata);
                        if (!blResult)
                        {
                            CaseVisualPanelData objTempRemove = null;
                            foreach (CaseVisualPanelData objTemp in lstCases)
                            {
                                if (objTemp.id == obCasedata.id)
                                {
                                    objTempRemove = objTemp;
                                    break;
                                }
                            }

                            if (objTempRemove != null)
                            {
                                lstCases.Remove(objTempRemove);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the TextBlock directly, so it must be called on the UI thread. Zero shows "Cases";
        /// any other count shows it in brackets, for example 3 gives "Cases [3]".
        /// </summary>
        public void UpdateCaseCount(TextBlock txt, int intCount)
        {
            try
            {
                txt.Text = intCount == 0 ? "Cases" : intCount > 1 ? "Cases [" + (intCount).ToString() + "]" : "Cases [" + intCount + "]";
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Method are used for get case get from server
        /// </summary>
        public string CaseFromServer(CaseVisualPanelData obRefCaseData, Dispatcher dispatcher)
        {
            // Returns "done" when the server reports status 1 and "error" for any other status. An
            // empty response or an exception returns "".
            string strRetVal = "";
            try
            {
                // All four member and group collections are created or emptied synchronously
                // before the request, so stale entries never mix with the new ones.
                dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (lstMembers == null)
                            lstMembers = new ObservableCollection<CaseMemberData>();
                        else
                            lstMembers.Clear();

                        if (lstEligbleMembers == null)
                            lstEligbleMembers = new List<DialogueVisualPanelData>();
                        else
                            lstEligbleMembers.Clear();

                        if (lstGroups == null)
                            lstGroups = new ObservableCollection<CaseMemberData>();
                        else
                            lstGroups.Clear();

                        if (lstEligbleGroups == null)
                            lstEligbleGroups = new List<DialogueVisualPanelData>();
                        else
                            lstEligbleGroups.Clear();

                    }
                    catch (Exception exResult)
                    {
                        Console.WriteLine(exResult.StackTrace);
                    }
                }));


                // Blocks the calling thread for the request, so callers use it away from the UI
                // thread.
                string strResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "case", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obRefCaseData.id);
                if (strResult != string.Empty)
                {
                    object obFeedback = obWebServiceAPI.GetServiceResponse(strResult, typeof(CaseVisualPanelData));

                    // A failed parse gives null here. The status read then throws, and the outer
                    // catch returns "".
                    CaseVisualPanelData dicResult = obFeedback as CaseVisualPanelData;
                    if (dicResult.status == 1)
                    {
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                // The fields are copied onto the passed object rather than
                                // replacing it, so a list entry bound to the UI refreshes in
                                // place.
                                obRefCaseData.name = dicResult.name;
                                obRefCaseData.scheduled = dicResult.scheduled;
                                obRefCaseData.displayscheduled = dicResult.scheduled;
                                obRefCaseData.created = dicResult.created;
                                obRefCaseData.updated = dicResult.updated;
                                obRefCaseData.community = dicResult.community;
                                obRefCaseData.description = dicResult.description;

                                obRefCaseData.member = dicResult.member;

                                // The signed-in member is added first, with the profile thumbnail
                                // or the library's default image. Only the first match is taken.
                                foreach (CaseMemberData ObMemberData in dicResult.members)
                                {
                                    if (ObMemberData.id == CytazaStaticData.obSessionStatus.strMemberAPIId)
                                    {
                                        if (!string.IsNullOrEmpty(CytazaStaticData.strProfileThumbnail))
                                            ObMemberData.image = CytazaStaticData.strProfileThumbnail;
                                        else
                                            ObMemberData.image = DialogueCommonStaticData.strDiaLibImagePath + "default.png";

                                        ObMemberData.queuestatus = "live";
                                        ObMemberData.datastatus = "Active";

                                        lstMembers.Add(ObMemberData);
                                        break;
                                    }
                                }

                                // Each community member either joins lstMembers, taking colour and
                                // image from the community data, or goes to the eligible list. For
                                // example, community A, B and C with case member B gives members B
                                // and eligible A and C.
                                foreach (DialogueVisualPanelData ObGroupMembers in lstComMembers)
                                {
                                    //Check is member correct or not
                                    CaseMemberData itemMemberFound = null;

                                    if (dicResult.members != null)
                                    {
                                        foreach (CaseMemberData ObMemberData in dicResult.members)
                                        {
                                            if (ObMemberData.id == ObGroupMembers.strId)
                                            {
                                                ObMemberData.color = ObGroupMembers.color;
                                                ObMemberData.image = ObGroupMembers.strImagePath;
                                                itemMemberFound = ObMemberData;

                                                ObMemberData.queuestatus = "live";
                                                ObMemberData.datastatus = "Active";

                                                lstMembers.Add(ObMemberData);
                                                break;
                                            }
                                        }
                                    }

                                    if (itemMemberFound == null)
                                    {
                                        lstEligbleMembers.Add(ObGroupMembers);
                                    }
                                    else
                                    {
                                        // Matched entries are removed from the response list, so
                                        // later searches scan fewer items.
                                        dicResult.members.Remove(itemMemberFound);
                                    }
                                }

                                // Groups are split the same way as members, taking the image but
                                // not the colour from the community data.
                                foreach (DialogueVisualPanelData ObGroup in lstComGroups)
                                {
                                    //Check is group correct or not
                                    CaseMemberData itemFound = null;

                                    if (dicResult.groups != null)
                                    {
                                        foreach (CaseMemberData ObGroupMemberData in dicResult.groups)
                                        {
                                            if (ObGroupMemberData.id == ObGroup.strId)
                                            {
                                                ObGroupMemberData.image = ObGroup.strImagePath;
                                                itemFound = ObGroupMemberData;
                                                ObGroupMemberData.queuestatus = "live";
                                                ObGroupMemberData.datastatus = "Active";
                                                lstGroups.Add(ObGroupMemberData);
                                                break;
                                            }
                                        }
                                    }

                                    if (itemFound == null)
                                    {
                                        lstEligbleGroups.Add(ObGroup);
                                    }
                                    else
                                    {
                                        dicResult.groups.Remove(itemFound);
                                    }
                                }
                            }
                            catch (Exception exResult)
                            {
                                Console.WriteLine(exResult.StackTrace);
                            }
                        }));

                        // Set after the synchronous Invoke returns. An exception inside that block
                        // is swallowed there, so "done" can still follow a partial rebuild.
                        strRetVal = "done";
                    }
                    else
                    {
                        strRetVal = "error";
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return strRetVal;
        }

        public bool AddOtherCaseOperationToQueue(CaseVisualPanelData obCaseData, string strOperation, Dispatcher dispatcher)
        {
            bool blRetVal = false;
            try
            {
                // Gives the case a fresh verify id so the operation's result can be matched back.
                // This format uses 12-hour hours and three fixed fraction digits.
                obCaseData.verify = DateTime.Now.ToString("yyyyMMddhhmmssfff");
                obCaseData.queuestatus = "queue";

                AddCaseinQueue(obCaseData, strOperation);
                // True once AddCaseinQueue returns. That method swallows its own errors, so true
                // does not prove the item was queued.
                blRetVal = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }

            return blRetVal;
        }

        public int DeleteCaseMemberFromServer(string strSelectedId, string strGroupIds, CaseVisualPanelData obCasedata, Dispatcher dispatcher)
        {
            // -1 covers an empty response, a status other than "1" and any exception.
            int intRetVal = -1;
            try
            {
                // Counts the person ids when any are selected, otherwise the group ids. For
                // example, "a,b,c" counts 3, and an empty string still counts 1.
                int intSLen = (strSelectedId.Length > 0 ? strSelectedId : strGroupIds).Split(',').Length;

                string strResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "deletecasemember", CytazaStaticData.obSessionStatus.strSessionStatus,
                    "ref", obCasedata.id,
                    "group", strGroupIds != null ? strGroupIds : "",
                    "person", strSelectedId != null ? strSelectedId : "");

                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);

                    if (dicResult["status"] == "1")
                    {
                        // Reads the response field matching the kind of id that was sent.
                        string strType = strSelectedId.Length > 0 ? "person" : "group";
                        string[] strRemoved = dicResult[strType].Split(',');

                        //Parsing string ids
                        string refRetVal = CaseFromServer(obCasedata, dispatcher);

                        // The result is the number sent minus the number of ids in that field. For
                        // example, 3 sent with "c" returned gives 2, and an empty field splits to
                        // one element.
                        intRetVal = intSLen - strRemoved.Length;

                        // A failed refresh after a successful call reports -2. An empty or failed
                        // refresh response ("") keeps the computed count.
                        if (refRetVal == "error")
                        {
                            intRetVal = -2;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return intRetVal;
        }

        public void NewGroupMembers(string strMembersId, string strGroups, CaseVisualPanelData ObRefCaseData, Dispatcher dispatcher)
        {
            try
            {
                string strResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "newcasemember", CytazaStaticData.obSessionStatus.strSessionStatus,
                    "ref", ObRefCaseData.id,
                    "person", strMembersId == null ? "" : strMembersId,
                    "group", strGroups == null ? "" : strGroups);

                // An empty response does nothing, with no refresh and no message.
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);
                    if (dicResult["status"] == "1")
                    {
                        // On success the case is reloaded, which rebuilds its member, group and
                        // eligible lists.
                        CaseFromServer(ObRefCaseData, dispatcher);
                    }
                    else
                    {
                        // BeginInvoke queues the error box without waiting for it to be closed.
                        dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            MessageBox.Show("Error in process", "New Case Member", MessageBoxButton.OK, MessageBoxImage.Error);
                        }));
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Method are called for get grop member related to conversation
        /// </summary> 
        public void GetGroupMembers(string strType, string strCaseId, Dispatcher dispatcher)
        {
            try
            {
                // The eligible list is a plain List that is not bound, so it is cleared on the
                // caller's thread. The bound lstMembers is cleared through the dispatcher.
                if (strType == "eligible")
                {
                    if (lstEligbleMembers != null)
                        lstEligbleMembers.Clear();
                    else
                        lstEligbleMembers = new List<DialogueVisualPanelData>();
                }
                else
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        try
                        {
                            if (lstMembers != null)
                                lstMembers.Clear();
                            else
                                lstMembers = new ObservableCollection<CaseMemberData>();
                        }
                        catch (Exception exResult)
                        {
                            Console.WriteLine(exResult.StackTrace);
                        }
                    }));
                }

                // The request runs on a background thread, so this method returns at once.
                // Completion is signalled only by the events raised in finally.
                Thread objThread = new Thread(() =>
                {
                    try
                    {
                        // This request uses the "newbase" address from the library's URL table,
                        // not the base URL used elsewhere in this class.
                        string strResult = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "casemembers", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", strCaseId, "type", strType);
                        if (strResult != string.Empty)
                        {
                            CaseMembersParsingData objCaseMembersParsingData = (CaseMembersParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(CaseMembersParsingData));
                            if (objCaseMembersParsingData != null)
                            {
                                if (objCaseMembersParsingData.status == 1)
                                {
                                    foreach (CaseMemberData obMemberData in objCaseMembersParsingData.list)
                                    {
                                        obMemberData.queuestatus = "live";

                                        string strDefaultImgPath = DialogueLibCommonStaticData.strImagePath;

                                        // This local hides the strMemberId field. The comparison
                                        // below is against the session's API member id.
                                        string strMemberId = obMemberData.id;
                                        if (strMemberId == DialogueLibCommonStaticData.obSessionStatus.strMemberAPIId)
                                        {
                                            if (!string.IsNullOrEmpty(CytazaStaticData.strProfileThumbnail))
                                                strDefaultImgPath = CytazaStaticData.strProfileThumbnail;
                                            else
                                                strDefaultImgPath = strDefaultImgPath + "default.png";
                                        }
                                        else
                                        {
                                            // Other members take the first file in their thumbnail
                                            // folder under the other-members path, as returned by
                                            // Directory.GetFiles in no set order. A missing folder
                                            // or an empty one gives default.png.
                                            string strMemberFolder = DialogueLibCommonStaticData.strPathOtherMembersFolder + strMemberId + "\\";
                                            if (Directory.Exists(strMemberFolder))
                                            {
                                                string strThumbFolder = strMemberFolder + "thumbnail\\";
                                                if (Directory.Exists(strThumbFolder))
                                                {
                                                    var thumbnails = Directory.GetFiles(strThumbFolder);
                                                    if (thumbnails.Length > 0)
                                                    {
                                                        strDefaultImgPath = thumbnails[0];
                                                    }
                                                    else
                                                    {
                                                        strDefaultImgPath = strDefaultImgPath + "default.png";
                                                    }
                                                }
                                                else
                                                {
                                                    strDefaultImgPath = strDefaultImgPath + "default.png";
                                                }
                                            }
                                            else
                                            {
                                                strDefaultImgPath = strDefaultImgPath + "default.png";
                                            }
                                        }

                                        obMemberData.image = strDefaultImgPath;

                                        // Eligible members are converted to panel data and added
                                        // from this background thread. Current members are added
                                        // to the bound collection through the dispatcher, with a
                                        // fixed item width of 300.
                                        if (strType == "eligible")
                                        {
                                            DialogueVisualPanelData objDialogueVPData = new DialogueVisualPanelData()
                                            {
                                                strId = obMemberData.id,
                                                strName = obMemberData.name,
                                                strDataStatus = obMemberData.datastatus,
                                                strImagePath = strDefaultImgPath,
                                                color = obMemberData.color,
                                            };
                                            lstEligbleMembers.Add(objDialogueVPData);
                                        }
                                        else
                                        {
                                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                            {
                                                try
                                                {
                                                    obMemberData.dbConversationMemberItemWidth = 300;
                                                    lstMembers.Add(obMemberData);
                                                }
                                                catch (Exception exResult)
                                                {
                                                    Console.WriteLine(exResult.StackTrace);
                                                }
                                            }));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                    finally
                    {
                        // Raised whether the download succeeded or failed, so listeners read the
                        // lists to learn what arrived.
                        if (strType == "eligible")
                            evtEligibleMembersDownloaded?.Invoke(null, null);
                        else
                        {
                            evtGroupMemberDownloded?.Invoke(null, null);
                        }
                    }
                });
                // A background thread does not keep the process alive if the application exits
                // during the request.
                objThread.IsBackground = true;
                objThread.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
        public List<CaseVisualPanelData> CreateStatusFilterList()
        {
            List<CaseVisualPanelData> lstStatusFilters = new List<CaseVisualPanelData>();
            try
            {
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return lstStatusFilters;
        }
        public List<CaseVisualPanelData> CreateSortList()
        {
            List<CaseVisualPanelData> lstSorting = new List<CaseVisualPanelData>();
            try
            {
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return lstSorting;
        }
    }
}
