#region Usings

using TelmeRel.Library;
using GalveLio.Data;
using GalveLio.Logic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows.Threading;
using VisualPanel;
using System.Windows;
using System.Windows.Controls;
using TimeLibrary1.Library.Logic;
using DialogueUILib;



#endregion

namespace TimeLibrary1.TimeAccount
{
    /// <summary>
    /// Keeps the on-screen list of time accounts under one parent (strParentId) and sends changes
    /// through the shared queue. Queue results are applied back to rows by matching verify, or by
    /// matching id. Changes to lstTimeAccounts and its rows go through the dispatcher passed in.
    /// </summary>
    public class TimeAccountsLogic
    {

        #region Properties

        #region Event Handler

        // For Show Progress
        public event EventHandler evtShowProgress;

        // For Updating the Count Text Display Data
        public event EventHandler evtUpdateCount = null;

        #endregion

        // Stores the current page id to be downloaded
        public int intPageNumber = 1;

        // Search Text
        public string strSearchText = "";

        // Status Filter
        public string strStatusFilter = "live";

        // Type Filter
        public string strTypeFilter = "none";

        // Stores the TimeAccounts list based on the filter
        public ObservableCollection<TimeAccountData> lstTimeAccounts = null;

        // Stores the timeaccount types for displaying on the filter bar
        public List<VisualPanelData> lstTypesVD;

        // Flag true for selecting timeaccount for Project
        public static bool blSelection = false;

        // Object for queue logic
        public ClsQueueLogic objClsQueueLogic;

        // Object for Loader - Common Loader
        TimeCommonFunction obCommonFun;

        // Stores parent project id is category timeaccount or project id is project timeaccount
        public string strParentId;

        // Object for calling webservice
        public WebServiceAPI obWebServiceAPI;

        #endregion

        #region constructer
        ///<summary>
        /// constructer -  initialize all object and variables
        ///</summary>
        public TimeAccountsLogic(ClsQueueLogic objClsQueueLogic, string strParentId)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            // Shared loader instance; also supplies GetInternetValue for the online check in
            // DeleteTimeAccountLogic.
            obCommonFun = TimeCommonFunction.GetInstance();
            this.strParentId = strParentId;
            obWebServiceAPI = new WebServiceAPI();
            lstTimeAccounts = new ObservableCollection<TimeAccountData>();
            lstTypesVD = new List<VisualPanelData>();
            // "none" matches the default strTypeFilter and means no type filter.
            // GetInMainThreadTimeAccountCategories replaces these three entries once the server
            // types arrive.
            lstTypesVD.Add(new VisualPanelData() { strId = "none", strName = "Type", strImagePath = TimeCommonStaticData.strImagePath + "type.png" });
            lstTypesVD.Add(new VisualPanelData() { strId = "common", strName = "Common", strImagePath = TimeCommonStaticData.strImagePath + "common.png" });
            lstTypesVD.Add(new VisualPanelData() { strId = "project", strName = "Project", strImagePath = TimeCommonStaticData.strImagePath + "project.png" });
        }
        #endregion

        #region OnOperationResult
        ///<summary>
        /// This handler is used to implement response of different api called
        /// for Timeaccount module
        ///</summary>
        /// <param name="e">response got from different api call 
        /// of timeaccount queue</param>
        public Dictionary<string, string> OnOperationResult(ClsQResultArgs e, Dispatcher dispatcher)

        {
            Dictionary<string, string> dicResult = null;

            try
            {
                // A null strResult leaves dicResult null, and the matching row is then marked
                // "error". The dictionary is also returned, with "id" added for non-add successes
                // and for failed edits, so the caller can tell which item the result was for.
                dicResult = e.strResult != null ? this.obWebServiceAPI.GetServiceResponse(e.strResult) : null;

                //If it is not a queue item or the response is not for add Timeaccount
                if (!e.IsVerify || (e.IsVerify && e.objClsHeaderQueue.strOperation != "add"))
                {
                    // This branch handles every result that is not a flagged add. The row is the
                    // one whose verify equals the queue entry's verify id, which is the timestamp
                    // set when the operation was queued.
                    TimeAccountData obTimeAccountData = null;
                    foreach (TimeAccountData objTimeAccount in lstTimeAccounts)
                    {
                        if (objTimeAccount.verify == e.objClsHeaderQueue.strVerifyId)
                        {
                            // Row fields are changed on the UI thread through the dispatcher,
                            // because the list is an ObservableCollection shown in the UI.
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                        //If result is successful then check for return status
                        if (dicResult != null)
                                {
                                    // Only the string "1" counts as success; any other status
                                    // marks the row "error".
                                    if (dicResult["status"] == "1")
                                    {
                                        objTimeAccount.queuestatus = "live";
                                        if (e.objClsHeaderQueue.strOperation == "add")
                                        {
                                            // An add receives its server id here, replacing the id
                                            // the queued row had until now.
                                            objTimeAccount.id = dicResult["id"];
                                        }
                                        else
                                        {
                                            // Non-add replies are given the item id that was sent
                                            // with the request, so callers can find the row.
                                            dicResult.Add("id", e.objClsHeaderQueue.objHashMapData["item"]);
                                            if (e.objClsHeaderQueue.strOperation != "edit")
                                            {
                                                // Edits are already applied in place. Delete,
                                                // approve, complete and draft rows are remembered so
                                                // the list can be adjusted against the current
                                                // filters after the loop.
                                                obTimeAccountData = objTimeAccount;
                                            }
                                        }
                                        objTimeAccount.datastatus = dicResult["datastatus"];
                                    }
                                    else
                                    {
                                        objTimeAccount.queuestatus = "error";

                                        //For a failed edit, pass back the item id with the result
                                        if (e.objClsHeaderQueue.strOperation == "edit" && e.objClsHeaderQueue.objHashMapData.ContainsKey("ref"))
                                        {
                                            // AddTimeAccountinQueue always adds "ref" for edits,
                                            // so a failed edit normally gets its item id back as
                                            // well.
                                            dicResult.Add("id", e.objClsHeaderQueue.objHashMapData["item"]);
                                        }
                                    }
                                }
                                else
                                {
                                    objTimeAccount.queuestatus = "error";
                                }

                            }));

                            // Verify ids are treated as unique, so the scan stops at the first
                            // match.
                            break;
                        }
                    }

                    // Runs after the foreach has finished, so the collection is never changed
                    // while it is being enumerated.
                    if (obTimeAccountData != null)
                    {
                        dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                switch (e.objClsHeaderQueue.strOperation)
                                {
                                    // A delete always removes the row and refreshes the count,
                                    // whatever filter is active.
                                    case "delete":
                                        {
                                            lstTimeAccounts.Remove(obTimeAccountData);
                                            if (this.evtUpdateCount != null)
                                            {
                                                evtUpdateCount.Invoke(null, null);
                                            }
                                            break;
                                        }
                                    case "approve":
                                        {
                                            // The row stays when the filter is "live" or when it
                                            // equals the new datastatus. Otherwise it no longer
                                            // belongs in the list. For example, with filter
                                            // "draft" and new datastatus "active", the row is
                                            // removed.
                                            if (strStatusFilter != obTimeAccountData.datastatus && strStatusFilter != "live")
                                            {
                                                lstTimeAccounts.Remove(obTimeAccountData);
                                                this.evtUpdateCount?.Invoke(null, null);
                                            }
                                            break;
                                        }
                                    case "complete":
                                        {
                                            // A completed row is always dropped from the list and
                                            // the count is refreshed.
                                            lstTimeAccounts.Remove(obTimeAccountData);
                                            if (this.evtUpdateCount != null)
                                            {
                                                evtUpdateCount.Invoke(null, null);
                                            }
                                            break;
                                        }
                                    case "draft":
                                        {
                                            // Same rule as approve. With filter "draft" and new
                                            // datastatus "draft", the row stays.
                                            if (strStatusFilter != obTimeAccountData.datastatus && strStatusFilter != "live")
                                            {
                                                lstTimeAccounts.Remove(obTimeAccountData);
                                                this.evtUpdateCount?.Invoke(null, null);
                                            }
                                            break;
                                        }

                                }
                            }catch(Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));

                    }
                }

            
                //If response from API for add Timeaccount 
                //The respective timeaccount object has to be moved from the queue 
                //object to the main object
                else
                {

                    // objQ is the queued placeholder row and objMain is a live row that already
                    // has the server id. Both can exist once a page-1 reload lists the server copy
                    // and also re-adds the queued add at the top.
                    TimeAccountData objQ = null;
                    TimeAccountData objMain = null;

                    //Getting hold of timeaccount queue item and timeaccount main item with new id
                    // for respective verify id which is present in queue object
                    foreach (TimeAccountData objTimeAccount in lstTimeAccounts)
                    {
                        if (objTimeAccount.verify == e.objClsHeaderQueue.strVerifyId
                          && objTimeAccount.queuestatus == "queue")
                        {
                            objQ = objTimeAccount;
                            // Without a result there is no server id to look for, so the first
                            // queued match ends the scan.
                            if(objMain != null || dicResult == null)
                            {
                                break;
                            }
                        }
                       if(dicResult != null)
                        {
                            // Every successful add reply must contain "id". If the key is missing,
                            // the outer catch ends the method and no row is updated.
                            if (objTimeAccount.id == dicResult["id"]
                        && objTimeAccount.queuestatus == "live")
                        {
                            objMain = objTimeAccount;
                            if(objQ != null)
                            {
                                break;
                            }
                        }
                        }
                     }

                    // If a live copy already exists, the placeholder is removed rather than
                    // promoted, so one account never shows as two rows.
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                    //If there is no main object, that means this is not an item which
                    //is added on module load with the queue
                    //Hence we can directly update the queue object to reflect edits
                    if (objMain == null)
                        {
                            if (objQ != null)
                            {
                                if (dicResult != null)
                                {
                                    objQ.queuestatus = "live";
                                    objQ.id = dicResult["id"];
                                    objQ.datastatus = dicResult["datastatus"];
                                }
                                else
                                {
                                    objQ.queuestatus = "error";
                                }
                            }
                        }//If main object is present then delete queue object and transfer its data
                        else
                        {
                            if (objQ != null)
                            {
                                lstTimeAccounts.Remove(objQ);
                            }
                        }

                    }));
                }
            }
            catch(Exception)
            {
            }
            // Null when the call returned nothing; callers must check before reading keys.
            return dicResult;
        }
        #endregion

        #region AddTimeAccountinList
        ///<summary>
        /// Add timeaccount to list.
        ///</summary>
        /// <param name="objTimeAccountdata"> timeaccount object to be added</param>
        /// <param name="blAddQueue">when timeaccount data is added in any status other than "queue",
        /// we add it to queue to be uploaded to server.
        /// but some case like timeaccount getting added on module load, we don't need to add those to queue again
        /// hence we don't add in this case</param>
        /// <param name="blAddOperation"> if add in queue then we check weather its for
        ///addtimeaccount or edit timeaccount</param>
        /// <param name="tb"> Textblock whose text needs to be shown with total count of items</param>

        public void AddTimeAccountinList(TimeAccountData objTimeAccountdata,
            bool blAddQueue, bool blAddOperation, TextBlock tb = null)
        {
            try
            {
                // Without blAddQueue the item is appended as it is, with no filter check and
                // nothing queued. This is used for items that are already known, such as those
                // loaded with the module.
                if (!blAddQueue)
                    lstTimeAccounts.Add(objTimeAccountdata);
                else
                {
                    // A queued item is shown at the top only if it passes both filters, but it is
                    // queued either way. ToLower lets "Draft" match the filter "draft". With
                    // filter "complete", a draft item is queued but not shown.
                    if ((strStatusFilter == objTimeAccountdata.datastatus.ToLower()
                        || strStatusFilter == "live")
                        && (strTypeFilter == "none" || strTypeFilter == objTimeAccountdata.group))
                        lstTimeAccounts.Insert(0, objTimeAccountdata);
                    // blAddOperation false means edit. Other operations go through
                    // AddOtherTimeAccountOperationToQueue.
                    AddTimeAccountinQueue(objTimeAccountdata, blAddOperation == true ? "add" : "edit");
                }
                if (tb != null)
                    UpdateTimeAccountCount(tb, lstTimeAccounts.Count);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region AddOtherTimeAccountOperationToQueue
        ///<summary>
        /// This function adds a timeaccount operation like delete, approve to queue
        ///</summary>
        /// <param name="obTimeAccountData"> timeaccount object for which operation needs to be queued</param>
        /// <param name="strOperation"> operation  to be performed on selected timeaccount
        ///like delete, approve etc</param>
        /// <param name="dispatcher"> dispatcher object used to invike main thread
        /// to execute any UI change</param>
        public bool AddOtherTimeAccountOperationToQueue(TimeAccountData obTimeAccountData,
            string strOperation, Dispatcher dispatcher)
        {
            bool blResult = false;
            try
            {
                // verify becomes a 17-digit timestamp (4+2+2+2+2+2+3 for yyyyMMddhhmmssfff).
                // OnOperationResult and removeFromNonFileQueue find the row and its queue entry by
                // this value.
                obTimeAccountData.verify = DateTime.Now.ToString("yyyyMMddhhmmssfff");
                // The row stays "queue" until OnOperationResult sets it to "live" or "error".
                obTimeAccountData.queuestatus = "queue";
                AddTimeAccountinQueue(obTimeAccountData, strOperation);
                blResult = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;
        }
        #endregion

        #region AddTimeAccountinQueue
        ///<summary>
        /// Takes a timeaccount data object and adds to queue
        /// with all the respective properties of Queue
        ///</summary>
        /// <param name="objTimeAccountdata"> timeaccount object to be added </param>
        ///<param name="strOperation"> notes operation to be added </param>
        public void AddTimeAccountinQueue(TimeAccountData objTimeAccountdata, string strOperation)
        {
            try
            {
                ClsHeaderQueue objClsHeaderQueue = new ClsHeaderQueue();

                objClsHeaderQueue.intAttempt = 0;
                objClsHeaderQueue.isFileUploading = false;
                objClsHeaderQueue.strFilePath = "";
                // Both the object id and the verify id are the row's verify value, which is the
                // key OnOperationResult matches on.
                objClsHeaderQueue.strObjectId = objTimeAccountdata.verify;
                objClsHeaderQueue.strObjType = "timeaccount";
                objClsHeaderQueue.strStatus = "queue";
                objClsHeaderQueue.strVerifyId = objTimeAccountdata.verify;
                objClsHeaderQueue.strFileName = "";
                objClsHeaderQueue.strFileSize = "";
                objClsHeaderQueue.strFileType = "";


                Dictionary<string, string> hashMapData = new Dictionary<string, string>();

                // An add sends only the entered fields and the parent ref, because the server
                // assigns the id.
                if (strOperation == "add")
                {
                    hashMapData.Add("name", objTimeAccountdata.name);
                    hashMapData.Add("verify", objTimeAccountdata.verify);
                    hashMapData.Add("description", objTimeAccountdata.description);
                    hashMapData.Add("group", objTimeAccountdata.group);

                    objClsHeaderQueue.strApiName = "newtimeaccount";
                    objClsHeaderQueue.strOperation = "add";
                    hashMapData.Add("ref", this.strParentId);

                }
                else if (strOperation == "edit")
                {

                    hashMapData.Add("name", objTimeAccountdata.name);
                    hashMapData.Add("verify", objTimeAccountdata.verify);
                    hashMapData.Add("description", objTimeAccountdata.description);
                    hashMapData.Add("group", objTimeAccountdata.group);                 
                    objClsHeaderQueue.strApiName = "edittimeaccount";
                    objClsHeaderQueue.strOperation = "edit";
                    hashMapData.Add("ref", this.strParentId);
                    // An edit also sends the server id as "item", which OnOperationResult copies
                    // back into its reply.
                    hashMapData.Add("item", objTimeAccountdata.id);


                    // The shown row can be a different object from objTimeAccountdata, so it is
                    // found by id. It is then updated, or removed if the edited values no longer
                    // pass the filters.
                    TimeAccountData objSelectedTimeAccount = null;
                    foreach (TimeAccountData objTimeAccount in lstTimeAccounts)
                    {
                        if (objTimeAccount.id == objTimeAccountdata.id)
                        {
                            objSelectedTimeAccount = objTimeAccount;
                            break;
                        }
                    }
                    if (objSelectedTimeAccount != null)
                    {
                        if ((strStatusFilter == objTimeAccountdata.datastatus.ToLower() || strStatusFilter == "live")
                           && (strTypeFilter == "none" || strTypeFilter == objTimeAccountdata.group))
                        {
                            // Copying the new verify lets the edit's result find this row.
                            objSelectedTimeAccount.verify = objTimeAccountdata.verify;
                            objSelectedTimeAccount.name = objTimeAccountdata.name;
                            objSelectedTimeAccount.description = objTimeAccountdata.description;
                            objSelectedTimeAccount.queuestatus = "queue";
                        }
                        else
                        {
                            lstTimeAccounts.Remove(objSelectedTimeAccount);
                        }
                    }


                }
                else
                {
                    // Other operations get an API name by adding a suffix, so "delete" becomes
                    // "deletetimeaccount". They send only ref and item.
                    objClsHeaderQueue.strApiName = strOperation + "timeaccount";
                    objClsHeaderQueue.strOperation = strOperation;
                    hashMapData.Add("ref", this.strParentId);
                    hashMapData.Add("item", objTimeAccountdata.id);

                }


                objClsHeaderQueue.objHashMapData = hashMapData;
                objClsHeaderQueue.dicDisplayData = new Dictionary<string, string>();
                // AddQueueTimeAccountsAtTopOfList reads groupname back from here to rebuild queued
                // rows after a reload.
                objClsHeaderQueue.dicDisplayData.Add("groupname", objTimeAccountdata.groupname);

                // Without a queue logic the entry is built but never handed on.
                if (this.objClsQueueLogic != null)
                {
                    objClsQueueLogic.handleObject(objClsHeaderQueue);
                    objClsQueueLogic.StartQueue();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region GetTimeAccountsListFromServer
        ///<summary>
        /// Gets timeaccount list from the server for display
        ///</summary>
        /// <param name="strBaseUrl"> BaseURL  </param>
        /// <param name="strSessionId"> Seesion Id </param>
        /// <param name="intInternet"> Internet </param>
        /// <param name="dbWidth"> width to show timeaccount item </param>
        /// <param name="dispatcher"> dispatcher used to invoke main thread </param>
        /// <param name="strTypeId">Timeaccount type Id selected from the bar</param>
        /// <param name="strSearchText">Search Text </param>
        /// <param name="strStatus">Status for filtering the list </param>
        public void GetTimeAccountsListFromServer(string strBaseUrl, string strSessionId, int intInternet,
             double dbWidth, Dispatcher dispatcher, string strTypeId, string strSearchText, string strStatus)
        {
            try
            {

                // Page 1 is a fresh load, so the list is cleared first, on the UI thread. Other
                // pages append.
                if (intPageNumber == 1)
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        if (lstTimeAccounts != null)
                        {
                            lstTimeAccounts.Clear();
                        }
                        else
                        {
                            lstTimeAccounts = new ObservableCollection<TimeAccountData>();
                        }

                    }));
                }
                // With intInternet 0 nothing is fetched, but page 1 still shows the queued items.
                if (intInternet != 0)
                {
                    // The group filter comes from the strTypeFilter field; text and status come
                    // from the arguments.
                    string strResult = obWebServiceAPI.GetPost(strBaseUrl, "timeaccounts"
                           , strSessionId, new String[] { "ref", this.strParentId, "text", strSearchText, "status", strStatus, "group", strTypeFilter });

                    // An empty result leaves the list as it was after clearing.
                    if (strResult != string.Empty)
                    {
                        TimeAccountsParsingData objTimeAccountsParsingData = (TimeAccountsParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(TimeAccountsParsingData));
                        if (objTimeAccountsParsingData != null)
                        {
                            if (objTimeAccountsParsingData.status == 1)
                            {
                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {
                                    // Server rows are normalised. A null datastatus becomes
                                    // "draft". groupname keeps the original text and group is
                                    // lower-cased for filter checks, so "Project" gives groupname
                                    // "Project" and group "project".
                                    foreach (TimeAccountData objTimeAccountdata in objTimeAccountsParsingData.list)
                                    {
                                        objTimeAccountdata.queuestatus = "live";
                                        objTimeAccountdata.datastatus = objTimeAccountdata.datastatus == null ? "draft" : objTimeAccountdata.datastatus;
                                        objTimeAccountdata.dbTimeAccountItemWidth = dbWidth;
                                        objTimeAccountdata.groupname = objTimeAccountdata.group;
                                        objTimeAccountdata.group = objTimeAccountdata.group.ToLower();
                                        objTimeAccountdata.scbBackground = StyleLibrary.Instance().scbWhiteColor;
                                        objTimeAccountdata.scbBorder = StyleLibrary.Instance().scbGrayColor;
                                        lstTimeAccounts.Add(objTimeAccountdata);
                                    }

                                }));
                            }
                        }


                    }
                }

                // Queued items are added after the server rows, each at index 0, so they sit above
                // them in reverse queue order. Queued A then B shows B, A, then the server rows.
                if (this.intPageNumber == 1)
                    this.AddQueueTimeAccountsAtTopOfList(dbWidth, dispatcher);
            }
            catch (Exception)
            {
            }


        }




        #endregion
        #region AddQueueTimeAccountsAtTopOfList
        //<summary>
        ///This function is used to add queue timeaccount
        ///operations at top of the list after the list is retrieved from the server
        ///</summary>
        ///<param name="dbWidth">width to show timeaccount item</param>
        ///<param name="dispatcher">dispatcher used to invoke main thread</param>
        private void AddQueueTimeAccountsAtTopOfList(double dbWidth, Dispatcher dispatcher)
        {
            try
            {
                if (this.objClsQueueLogic != null)
                {
                    // Getting timeaccount queue items
                    List<ClsHeaderQueue> obQComnLst = this.objClsQueueLogic.getArrHeaderQueueData(false);

                    if (obQComnLst != null)
                    {
                        foreach (ClsHeaderQueue queueItem in obQComnLst)
                        {
                            // Only timeaccount entries are handled here; the queue is shared with
                            // other object types.
                            if (queueItem.strObjType == "timeaccount")
                            {
                                //If timeaccount operation is add
                                //then create a timeaccount data object and add to the top of the list
                                if (queueItem.strOperation == "add")
                                {
                                    //We only add item to list if the type filter matches and the status filter is draft or live
                                    if ((strTypeFilter == "none" || strTypeFilter == queueItem.objHashMapData["group"])
                                        && (strStatusFilter == "draft" || strStatusFilter == "live"))
                                    {
                                        // A queued add has no server id yet, so the verify id also
                                        // serves as id. DeleteTimeAccountLogic then finds the row
                                        // through DeleteFromList. Rows are built only for adds
                                        // that match the type filter while the status filter is
                                        // "draft" or "live".
                                        TimeAccountData objTimeAccountData = new TimeAccountData();
                                        objTimeAccountData.datastatus = "Draft";
                                        objTimeAccountData.id = queueItem.strVerifyId;
                                        objTimeAccountData.verify = queueItem.strVerifyId;
                                        objTimeAccountData.name = queueItem.objHashMapData["name"];
                                        objTimeAccountData.dbTimeAccountItemWidth = dbWidth;
                                        objTimeAccountData.description = queueItem.objHashMapData["description"];
                                        objTimeAccountData.group = queueItem.objHashMapData["group"];
                                        // Requires the "groupname" display key that
                                        // AddTimeAccountinQueue always sets.
                                        objTimeAccountData.groupname = queueItem.dicDisplayData["groupname"];
                                        objTimeAccountData.queuestatus = "queue";
                                        objTimeAccountData.scbBackground = StyleLibrary.Instance().scbWhiteColor;
                                        objTimeAccountData.scbBorder = StyleLibrary.Instance().scbGrayColor;

                                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                        {
                                            lstTimeAccounts.Insert(0, objTimeAccountData);
                                        }));
                                    }
                                }
                                //If timeaccount operation is edit then update timeaccount main data with
                                // new verify id  so that action can be done on item
                                else if (queueItem.strOperation == "edit")
                                {
                                    if (lstTimeAccounts != null)
                                    {
                                        // The scan runs on this thread and only the field changes
                                        // go through the dispatcher. The first row with the edited
                                        // id is updated.
                                        foreach (TimeAccountData objTimeAccountData in lstTimeAccounts)
                                        {
                                            if (objTimeAccountData.id == queueItem.objHashMapData["item"])
                                            {
                                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    // The edit's verify id lets its result find this row
                                                    // once the queue runs.
                                                    objTimeAccountData.verify = queueItem.strVerifyId;
                                                    objTimeAccountData.name = queueItem.objHashMapData["name"];
                                                    objTimeAccountData.dbTimeAccountItemWidth = dbWidth;
                                                    objTimeAccountData.description = queueItem.objHashMapData["description"];
                                                    objTimeAccountData.group = queueItem.objHashMapData["group"];
                                                    objTimeAccountData.groupname = queueItem.dicDisplayData["groupname"];
                                                    objTimeAccountData.queuestatus = "queue";
                                                }));
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //For operations like delete, approve, complete
                                    if (lstTimeAccounts != null)
                                    {
                                        foreach (TimeAccountData objTimeData in lstTimeAccounts)
                                        {
                                            if (objTimeData.id == queueItem.objHashMapData["item"])
                                            {
                                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    try
                                                    {
                                                        // A new verify id and "queue" status tie this row to
                                                        // the pending operation until OnOperationResult
                                                        // reports back.
                                                        objTimeData.verify = queueItem.strVerifyId;
                                                        objTimeData.queuestatus = "queue";
                                                    }catch(Exception ex)
                                                    {
                                                        Console.WriteLine(ex.StackTrace);
                                                    }
                                                }));
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            //Start the Queue for Execution
                            if (obQComnLst.Count > 0)
                            {
                                this.objClsQueueLogic.StartQueue();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region DeleteTimeAccount

        //Delete the selected timeaccount Logic
        public bool DeleteTimeAccountLogic(TimeAccountData obRefTimeAccount, Dispatcher dispatcher)
        {
            bool blResult = false;
            try
            {
                // A live row is deleted directly on the server, and only when online. Offline,
                // nothing happens and false is returned.
                if (obRefTimeAccount.queuestatus == "live")
                {
                    if (obCommonFun.GetInternetValue() != 0)
                        blResult = DeleteTimeAccountFromServer(obRefTimeAccount.id, dispatcher);
                }
                //If this timeaccount is still in the queue then the operation done 
                // is a delete in queue
                else if (obRefTimeAccount.queuestatus == "queue")
                {
                    if (this.objClsQueueLogic != null)
                    {
                        // A row that is still queued is withdrawn from the queue by verify and
                        // dropped locally. This path and rows in "error" state both return false.
                        this.objClsQueueLogic.removeFromNonFileQueue(obRefTimeAccount.verify, false);
                        DeleteFromList(dispatcher, obRefTimeAccount.id);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;
        }
        //Delete the selected timeaccount from the lstTimeAccounts
        private void DeleteFromList(Dispatcher dispatcher, string strSelectedId)
        {
            try
            {
                TimeAccountData obSelectedTimeAccountData = null;
                // The search runs on the calling thread and only the removal goes through the
                // dispatcher. Only the first row with the id is removed.
                foreach (TimeAccountData objTimeAccount in lstTimeAccounts)
                {
                    if (objTimeAccount.id == strSelectedId)
                    {
                        obSelectedTimeAccountData = objTimeAccount;
                        break;

                    }
                }
                if (obSelectedTimeAccountData != null)
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        lstTimeAccounts.Remove(obSelectedTimeAccountData);
                    }));
                }
            }
            catch (Exception)
            {
            }
        }

        public void UpdateTimeAccountCount(TextBlock txt, int intCount)
        {
            try
            {


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region GetSelectedTimeAccount

        /* This function gets a timeaccount data object as parameter .
		 * 1. call server api to get its full details 
		 * 2. Create the timeaccount object with all fields specified and pass the same 
		 *    for binding
		 */
        public TimeAccountData GetSelectedTimeAccount(TimeAccountData obSelTimeAccountData, Dispatcher dispatcher)
        {
            // Returns null when the call fails or status is not 1. On success it returns the same
            // object that was passed in, updated in place.
            TimeAccountData objTimeAccountData = null;
            try
            {

                //It gets the base below timeaccount detail
                string strResult = obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "timeaccount",
                                TimeCommonStaticData.strSession, new String[] { "ref", this.strParentId, "item", obSelTimeAccountData.id });

                if (strResult != string.Empty)
                {
                    TimeAccountData obSelectedTimeAccountData = (TimeAccountData)obWebServiceAPI.GetServiceResponse(strResult, typeof(TimeAccountData));

                    if (obSelectedTimeAccountData != null)
                    {
                        // If data is received , Construct the data for notifying timeaccount panel
                        if (obSelectedTimeAccountData.status == 1)
                        {
                            obSelTimeAccountData.name = obSelectedTimeAccountData.name;
                            obSelTimeAccountData.author = obSelectedTimeAccountData.author;
                            obSelTimeAccountData.created = obSelectedTimeAccountData.created;
                            obSelTimeAccountData.createddate = obSelectedTimeAccountData.createddate;
         
                            obSelTimeAccountData.datastatus = obSelectedTimeAccountData.datastatus;
                            obSelTimeAccountData.description = obSelectedTimeAccountData.description;
                            // As with list loading, groupname keeps the server text and group is
                            // lower-cased for filter comparison.
                            obSelTimeAccountData.groupname = obSelectedTimeAccountData.group;
                            obSelTimeAccountData.group = obSelectedTimeAccountData.group.ToLower();
                            obSelTimeAccountData.updated = obSelectedTimeAccountData.updated;
                            obSelTimeAccountData.updateddate = obSelectedTimeAccountData.updateddate;
                            obSelTimeAccountData.queuestatus = "live";
                            objTimeAccountData = obSelTimeAccountData;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return objTimeAccountData;
        }
        #endregion

        #region GetTimeAccountCategories

        ///<summary>
        /// This function gets the timeaccount Categories
        ///from API in the mentioned base URL.
        ///Called to fill up the category drop down
        ///used in add or edit timeaccount window.
        ///</summary>
        /// 
        public void GetTimeAccountCategories()
        {
            try
            {
                //Calling common loader to show loader
                if (this.evtShowProgress != null)
                {
                    // The bool is passed as sender: true before the fetch, then false in finally,
                    // even if the fetch throws.
                    this.evtShowProgress(true, null);
                }

                // The fetch runs off the caller's thread; IsBackground lets the process exit
                // without waiting for it.
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        GetInMainThreadTimeAccountCategories();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        //Calling common loader to hide loader
                        if (this.evtShowProgress != null)
                        {
                            // Raised on the worker thread, so handlers that touch UI must marshal
                            // to the dispatcher themselves.
                            this.evtShowProgress(false, null);
                        }
                    }
                }));
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        ///<summary>
        /// To get timeaccount categories
        ///This function is needed to get fetched in main thread 
        ///because datagrid is bound to DependencyData object which
        ///can only be modified by main thread
        ///</summary>

        public void GetInMainThreadTimeAccountCategories()
        {
            try
            {
                /// Webservice API call to get the timeaccount Categories
                string strResult = this.obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "timeaccounttypes",
                    TimeCommonStaticData.strSession, new string[] { });
                // An empty result leaves the existing type entries unchanged.
                if (strResult != string.Empty)
                {

                    // The list is cleared before parsing, so a bad reply or a non-1 status leaves
                    // only the "none" entry.
                    if (this.lstTypesVD != null)
                    {
                        this.lstTypesVD.Clear();
                    }
                    else
                    {
                        this.lstTypesVD = new List<VisualPanelData>();
                    }
                    // Replaces the constructor's "Type" entry with the same id "none" but name
                    // None and image all.png.
                    this.lstTypesVD.Add(new VisualPanelData() { strId = "none", strName = "None", strImagePath = TimeCommonStaticData.strImagePath + "all.png" });
                    ClsTypeParsing objTypeParsing = (ClsTypeParsing)this.obWebServiceAPI.GetServiceResponse(strResult, typeof(ClsTypeParsing));

                    // If the get the timeaccount status , add those in the combo box
                    if (objTypeParsing != null)
                    {
                        if (objTypeParsing.status == 1)
                        {
                            foreach (ClsTypeData objTypedata in objTypeParsing.list)
                            {
                                // The icon file is the lower-cased type name, so the name "Common"
                                // gives "common.png" under strImagePath.
                                this.lstTypesVD.Add(new VisualPanelData() { strId = objTypedata.id, strName = objTypedata.name, strImagePath = TimeCommonStaticData.strImagePath + objTypedata.name.ToLower() + ".png" });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion


        #region DeleteTimeAccountFromServer


        //This function deletes a timeaccount
        public bool DeleteTimeAccountFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            bool blResult = false;
            try
            {
                string strResult = obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "deletetimeaccount", TimeCommonStaticData.strSession,
                    new String[] { "ref", "", "item", strSelectedId });


                if (strResult != string.Empty)
                {
                    // status must be exactly "1"; a missing key lands in the catch and returns
                    // false.
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);

                    if (dicResult["status"] == "1")
                    {
                        // On success the row is dropped by id whatever filter is active.
                        this.DeleteFromList(dispatcher, strSelectedId);
                        blResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;
        }
        #endregion

        #region CompleteTimeAccountFromServer


        /*Complete the selected timeaccount
		 *calling server api to change the status as complete
		 *delete selected timeaccount from list if  the below action  happens  successfully
		 */
        public bool CompleteTimeAccountFromServer(string strSelectedId, Dispatcher dispatcher)
        {

            bool blResult = false;
            try
            {

                string strResult = obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "completetimeaccount",
                        TimeCommonStaticData.strSession, new String[] { "ref", "", "item", strSelectedId });

                // On successful api call, it deletes the time account
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);

                    if (dicResult["status"] == "1")
                    {
                        // A completed account leaves the list immediately; only blResult tells the
                        // caller it succeeded.
                        this.DeleteFromList(dispatcher, strSelectedId);

                        blResult = true;
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;


        }

        #endregion

        #region LeaveTimeAccountFromServer


        /*Leave timeaccount the selected timeaccount
		 *calling server api to change the status as left
		 *delete selected timeaccount from list if  the below action  happens  successfully
		 */
        public bool LeaveTimeAccountFromServer(string strSelectedId, Dispatcher dispatcher)
        {

            bool blResult = false;
            try
            {

                string strResult = obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "leavetimeaccount",
                        TimeCommonStaticData.strSession, new String[] { "ref", "", "item", strSelectedId });

                // On successful api call, it deletes the time account
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);

                    if (dicResult["status"] == "1")
                    {
                        // Leaving removes the row the same way as delete and complete.
                        this.DeleteFromList(dispatcher, strSelectedId);
                        blResult = true;
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;


        }

        #endregion


        #region ApproveTimeAccountFromServer


        /*Approves a selected time account
		 * changes the datastatus of the object
		 * 
		 */
        public bool ApproveTimeAccountFromServer(string strSelectedId, Dispatcher dispatcher)
        {

            bool blResult = false;
            string strResult;
            try
            {

                strResult = obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "approvetimeaccount",
                        TimeCommonStaticData.strSession, new String[] { "ref", "", "item", strSelectedId });


                // On successful api call, it approves the timeaccount
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);

                    if (dicResult["status"] == "1")
                    {
                        TimeAccountData obSelectedTimeAccountData = null;

                        //Getting the selected timeaccount object
                        foreach (TimeAccountData objTimeAccount in lstTimeAccounts)
                        {
                            if (objTimeAccount.id == strSelectedId)
                            {
                                obSelectedTimeAccountData = objTimeAccount;
                                break;
                            }
                        }
                        //Update timeaccount status in live tab
                        //Remove the time account in drafts or completed tab
                        if (obSelectedTimeAccountData != null)
                        {
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                // The "active" and "live" filters still show an approved account,
                                // so only its datastatus changes; any other filter removes it.
                                if (strStatusFilter == "active" || strStatusFilter == "live")
                                {
                                    obSelectedTimeAccountData.datastatus = dicResult["datastatus"];


                                }
                                else
                                {
                                    lstTimeAccounts.Remove(obSelectedTimeAccountData);
                                }
                            }
                            ));
                        }


                        blResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;
        }
        #endregion

        #region DraftTimeAccountFromServer

        /*drafts a selected timeaccount
		 * changes the datastatus of the object
		 * 
		 */
        public bool DraftTimeAccountFromServer(string strSelectedId, Dispatcher dispatcher)
        {

            bool blResult = false;
            string strResult;
            try
            {

                strResult = obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "drafttimeaccount",
                        TimeCommonStaticData.strSession, new String[] { "ref", "", "item", strSelectedId });



                // On successful api call, it sends the time account to drafts
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);

                    if (dicResult["status"] == "1")
                    {
                        TimeAccountData obSelectedTimeAccountData = null;

                        // Getting the selected timeaccount object
                        foreach (TimeAccountData objTimeAccount in lstTimeAccounts)
                        {
                            if (objTimeAccount.id == strSelectedId)
                            {
                                obSelectedTimeAccountData = objTimeAccount;
                                break;
                            }
                        }
                        // Update timeaccount status in live tab and draft tab
                        // Remove the time account in completed tab
                        if (obSelectedTimeAccountData != null)
                        {
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                // The "draft" and "live" filters still show a drafted account;
                                // under "active", "complete" or "inactive" the row is removed.
                                if (strStatusFilter == "draft" || strStatusFilter == "live")
                                {
                                    obSelectedTimeAccountData.datastatus = dicResult["datastatus"];

                                }
                                else
                                {
                                    lstTimeAccounts.Remove(obSelectedTimeAccountData);
                                }
                            }
                            ));
                        }


                        blResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;
        }
        #endregion


        #region CreateStatusFilterList

        // This function contains the static status filter list
        public List<VisualPanelData> CreateStatusFilterList()
        {
            List<VisualPanelData> lstSortData = new List<VisualPanelData>();


            try
            {
                // The ids are the values strStatusFilter is compared with; the labels differ, for
                // example "complete" shows as Archived and "inactive" as Deleted.
                lstSortData.Add(new VisualPanelData() { strId = "live", strName = "Live", strImagePath = TimeCommonStaticData.strImagePath + "live.png" });
                lstSortData.Add(new VisualPanelData() { strId = "active", strName = "Active", strImagePath = TimeCommonStaticData.strImagePath + "active.png" });
                lstSortData.Add(new VisualPanelData() { strId = "draft", strName = "Draft", strImagePath = TimeCommonStaticData.strImagePath + "draftst.png" });
                lstSortData.Add(new VisualPanelData() { strId = "complete", strName = "Archived", strImagePath = TimeCommonStaticData.strImagePath + "completes.png" });
                lstSortData.Add(new VisualPanelData() { strId = "inactive", strName = "Deleted", strImagePath = TimeCommonStaticData.strImagePath + "inactive.png" });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lstSortData;
        }
        #endregion

        #region CreateSortList

        // This function contains the static sorting list
        public List<VisualPanelData> CreateSortList()
        {

            List<VisualPanelData> lstSortData = new List<VisualPanelData>();


            try
            {
                // The ids match TimeAccountData property names; "groupname" is the original-case
                // type text, not the lower-cased group.
                lstSortData.Add(new VisualPanelData() { strId = "name", strName = "Name", strImagePath = "" });
                lstSortData.Add(new VisualPanelData() { strId = "groupname", strName = "Type", strImagePath = "" });
                lstSortData.Add(new VisualPanelData() { strId = "createddate", strName = "Since", strImagePath = "" });
                lstSortData.Add(new VisualPanelData() { strId = "datastatus", strName = "Status ", strImagePath = "" });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return lstSortData;
        }
        #endregion
    }
}
