/*
 * Keeps the community list that a view binds to in step with the server and with an operation
 * queue. Creating or editing a community inserts or updates a list item marked as queued and hands
 * a ClsHeaderQueue entry to objClsQueueLogic. When the queue reports back, OnOperationResult finds
 * that item by its verify value and marks it live or in error. Loading page 1 replaces the list
 * from the server and then merges still-queued entries on top, while later pages append. Status
 * changes call the server directly, then update or drop the item according to the current status
 * and category filters, with list changes marshalled through the given Dispatcher.
 */
namespace Dialogue.CustomControl.Communities
{
    using DialogueVisualPanel;
    using global::Dialogue.Library;
    using GalveLio.Logic;
    using GalveLio.Data;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using TelleTra;
    using DialogueUILib;

    public class CommunitiesLogic
    {
        /// <summary>
        /// OnOperationResult, the loading methods and the status calls change this collection
        /// through the passed Dispatcher; AddCommunityinList and AddCommunityinQueue change it on
        /// the calling thread.
        /// </summary>
        public ObservableCollection<CommunityData> lstCommunities = null;
        /// <summary>
        /// Category choices rebuilt by GetInMainThreadCommunityCategories, always headed by a
        /// "None" entry whose id is "none".
        /// </summary>
        public List<DialogueVisualPanelData> lstCategoriesVD;
        /// <summary>
        /// Group types of the last community fetched by GetSelectedCommunity, headed by an "All"
        /// entry whose id is "none".
        /// </summary>
        public List<DialogueVisualPanelData> lstGroupType = null;
        private DialogueCommonFunction obCommonFun;

        /// <summary>
        /// Page sent to the server. A value of 1 makes GetCommunitiesListFromServer clear the list
        /// first and merge queued items afterwards; higher values only append.
        /// </summary>
        public int intPageNumber = 1;
        public string strSearchText = "";
        /// <summary>
        /// The status and category filters the list was loaded with. Adding, editing, approving and
        /// drafting compare items against them to decide whether an item stays visible; a category
        /// filter equal to DialogueConstants.strObjectNone means no category filter.
        /// </summary>
        public string strStatusFilter = "live";
        public string strCategoryFilter = "none";
        /// <summary>
        /// Filled in the constructor with the items of the caller's list, so later adds or removes
        /// on the caller's list do not reach it.
        /// </summary>
        public List<DialogueVisualPanelData> lstAvailablities;
        /// <summary>
        /// 10485760 bytes is 10 × 1024 × 1024, i.e. 10 MiB.
        /// </summary>
        public long lgMaxFileSize = 10485760;
        public static bool blSelection;
        public ClsQueueLogic objClsQueueLogic;

        /// <summary>
        /// WebService
        /// </summary>
        public WebServiceAPI obWebServiceAPI;
        /// <summary>
        /// The item that the last edit, delete or status call worked on. Lookups reuse it when its
        /// id matches the requested one and otherwise search lstCommunities and reassign it.
        /// </summary>
        public CommunityData obSelectedCommunityData;

        public event EventHandler evtStateDownloaded;
        /// <summary>
        /// Raised with a bool as the sender: true before the category fetch starts, false when it
        /// ends.
        /// </summary>
        public event EventHandler evtShowProgress;
        /// <summary>
        /// Carries the notification fields built by SendPushNotification to whoever sends them on.
        /// </summary>
        public event EventHandler<Dictionary<string, string>> evtSendNotification;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunitiesLogic"/> class.
        /// </summary>
        /// <param name="objClsQueueLogic">The object cls queue logic.</param>
        /// <param name="lstAvailablities">The list of availabilites.</param>
        public CommunitiesLogic(ClsQueueLogic objClsQueueLogic, List<DialogueVisualPanelData> lstAvailablities)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            this.obCommonFun = DialogueCommonFunction.GetInstance();
            this.obWebServiceAPI = new WebServiceAPI();
            this.lstCommunities = new ObservableCollection<CommunityData>();
            this.lstCategoriesVD = new List<DialogueVisualPanelData>();
            this.lstGroupType = new List<DialogueVisualPanelData>();
            this.lstAvailablities = new List<DialogueVisualPanelData>();

            // A null argument leaves lstAvailablities as an empty list, never null.
            if (lstAvailablities != null)
            {
                this.lstAvailablities.AddRange(lstAvailablities);
            }
        }

        /// <summary>
        /// Called when [operation result].
        /// </summary>
        /// <param name="e">The result.</param>
        public Dictionary<string, string> OnOperationResult(ClsQResultArgs e, Dispatcher dispatcher)
        {
            // Result fields parsed from the server reply the queue passes in. The value stays null
            // when that reply is null, and every branch below then treats the item as failed.
            Dictionary<string, string> dicResult = null;
            try
            {
                // GetServiceResponse turns the JSON reply into key/value pairs; the code below
                // reads its "status", "id" and "datastatus" keys.
                dicResult = e.strResult != null ? this.obWebServiceAPI.GetServiceResponse(e.strResult) : null;
                // Results where IsVerify is false, and verified results for edits or other
                // operations, update the single item whose verify value matches. Only verified
                // adds go to the second branch, where a live copy of the new community may already
                // be in the list.
                if (!e.IsVerify || (e.IsVerify && e.objClsHeaderQueue.strOperation != DialogueConstants.Operation_add))
                {
                    foreach (CommunityData objCommunity in this.lstCommunities)
                    {
                        // Only the first item with this verify value is updated; the break after
                        // the Invoke ends the search.
                        if (objCommunity.verify == e.objClsHeaderQueue.strVerifyId)
                        {
                            // The item is bound to the view, so its fields are set on the
                            // dispatcher thread. Invoke blocks until the lambda has run, so any
                            // strObjectId entry it adds to dicResult is present when the
                            // dictionary is returned.
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                if (dicResult != null)
                                {
                                    // Status "1" means success: the item goes live and takes its
                                    // datastatus from the response.
                                    if (dicResult["status"] == "1")
                                    {
                                        objCommunity.queuestatus = DialogueConstants.StatusLive;
                                        if (e.objClsHeaderQueue.strOperation == DialogueConstants.Operation_add)
                                        {
                                            // The item's id is replaced by the id the server
                                            // assigned, and a New Community notification is sent
                                            // with that id.
                                            objCommunity.id = dicResult["id"];
                                            SendPushNotification("New Community", objCommunity.id);
                                        }
                                        else if (e.objClsHeaderQueue.strOperation == DialogueConstants.Operation_edit)
                                        {
                                            // For an edit, the ref queued by AddCommunityinQueue
                                            // is copied into the returned dictionary under
                                            // strObjectId, so the result names the edited
                                            // community.
                                            dicResult.Add(DialogueConstants.strObjectId, e.objClsHeaderQueue.objHashMapData[DialogueConstants.strObjectRef]);
                                        }
                                        // datastatus is copied for every successful operation, not
                                        // only for adds.
                                        objCommunity.datastatus = dicResult["datastatus"];
                                    }
                                    else
                                    {
                                        objCommunity.queuestatus = DialogueConstants.StatusError;
                                        // On failure the ref is added only when the queued data
                                        // contains it; the success path above reads it without
                                        // that check.
                                        if (e.objClsHeaderQueue.strOperation == DialogueConstants.Operation_edit && e.objClsHeaderQueue.objHashMapData.ContainsKey(DialogueConstants.strObjectRef))
                                        {
                                            dicResult.Add(DialogueConstants.strObjectId, e.objClsHeaderQueue.objHashMapData[DialogueConstants.strObjectRef]);
                                        }
                                    }
                                }
                                else
                                {
                                    // A reply that could not be parsed at all is also shown as an
                                    // error.
                                    objCommunity.queuestatus = DialogueConstants.StatusError;
                                }
                            }));
                            break;
                        }
                    }
                }
                else
                {
                    // Verified add: objQ will be the queued placeholder with this verify value,
                    // and objMain a live item that already holds the server's new id, such as one
                    // loaded by a page refresh after the add went through.
                    CommunityData objQ = null;
                    CommunityData objMain = null;
                    foreach (CommunityData objCommunity in this.lstCommunities)
                    {
                        // Only a placeholder still in the queued state counts, so an item that was
                        // already promoted is not matched again.
                        if (objCommunity.verify == e.objClsHeaderQueue.strVerifyId && objCommunity.queuestatus == DialogueConstants.StatusQueue)
                        {
                            objQ = objCommunity;
                            // Without a result no live item can match, so the search stops at the
                            // placeholder; with a result it stops as soon as both items are found.
                            if (objMain != null || dicResult == null)
                            {
                                break;
                            }
                        }

                        // dicResult is tested first so that its "id" key is read only when a
                        // response exists.
                        if (dicResult != null && objCommunity.id == dicResult["id"] && objCommunity.queuestatus == DialogueConstants.StatusLive)
                        {
                            objMain = objCommunity;
                            if (objQ != null)
                            {
                                break;
                            }
                        }
                    }

                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        // No live copy exists, so the placeholder itself becomes the real item, or
                        // an error if the server gave nothing back. Example: a placeholder with
                        // verify v1 and a response id of 42 ends with id 42 and queue status Live.
                        if (objMain == null)
                        {
                            if (objQ != null && dicResult == null)
                            {
                                objQ.queuestatus = DialogueConstants.StatusError;
                            }
                            else if (objQ != null)
                            {
                                objQ.queuestatus = DialogueConstants.StatusLive;
                                // Promotion changes the same object in place rather than replacing
                                // it in the list.
                                objQ.id = dicResult["id"];
                                objQ.datastatus = dicResult["datastatus"];
                            }
                        }
                        else
                        {
                            // A live copy is already listed, so the queued placeholder is removed
                            // to avoid showing the community twice.
                            if (objQ != null)
                            {
                                this.lstCommunities.Remove(objQ);
                            }
                        }
                    }));
                }
            }
            catch (Exception)
            {
            }

            // Null when there was no reply or parsing failed; any exception is swallowed, and
            // whatever had been parsed so far is returned.
            return dicResult;
        }

        /// <summary>
        /// Builds the fixed notification fields for a community event, with strRef as the community
        /// id and the session's member API id as sender, and raises evtSendNotification; nothing is
        /// sent if no handler is attached.
        /// </summary>
        private void SendPushNotification(string strName, string strRef)
        {
            try
            {
                Dictionary<string, string> dicPushData = new Dictionary<string, string>();
                dicPushData.Add(DialogueConstants.strObjectMembers, "");
                dicPushData.Add(DialogueConstants.strobjectItem, "");
                dicPushData.Add(DialogueConstants.stringNameObject, strName);
                dicPushData.Add(DialogueConstants.strObjectRef, strRef);
                dicPushData.Add(DialogueConstants.strObjectText, "");
                dicPushData.Add(DialogueConstants.strObjectId, "");
                dicPushData.Add(DialogueConstants.strObjectPnType, "memberevent");
                dicPushData.Add(DialogueConstants.strObjectSender, CytazaStaticData.obSessionStatus.strMemberAPIId);
                dicPushData.Add(DialogueConstants.strObjectDevice, "");
                // The notification is addressed to everyone; most other fields stay empty strings.
                dicPushData.Add("type", "Everyone");
                dicPushData.Add(DialogueConstants.strobjectKey, "");
                if (this.evtSendNotification != null)
                {
                    this.evtSendNotification(this, dicPushData);
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and no notification is raised in that
                // case.
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds the community item.
        /// </summary>
        /// <param name="objCommunitydata">The object community data.</param>
        /// <param name="blAddQueue">if set to <c>true</c> [bl add queue].</param>
        /// <param name="blAddOperation">if set to <c>true</c> [bl add operation].</param>
        public void AddCommunityinList(CommunityData objCommunitydata, bool blAddQueue, bool blAddOperation, TextBlock tb = null)
        {
            try
            {
                // With blAddQueue false the item is appended at the end, with no filter check and
                // nothing queued.
                if (!blAddQueue)
                    this.lstCommunities.Add(objCommunitydata);
                else
                {
                    // A queued item is shown at the top only if it fits the current filters. Its
                    // lower-cased datastatus must equal the status filter, or the status filter
                    // must be StatusLive, and the category filter must be strObjectNone or equal
                    // its category. Example: filter "draft" and datastatus "Draft" gives "draft",
                    // so the item is shown.
                    if ((this.strStatusFilter == objCommunitydata.datastatus.ToLower() || this.strStatusFilter == DialogueConstants.StatusLive) &&
                        (this.strCategoryFilter == DialogueConstants.strObjectNone || this.strCategoryFilter == objCommunitydata.category))
                        this.lstCommunities.Insert(0, objCommunitydata);

                    // Queued whether or not it is shown, so an item hidden by the filters still
                    // reaches the server.
                    AddCommunityinQueue(objCommunitydata, blAddOperation);
                }

                // The count shown is lstCommunities.Count after the change, so items hidden by the
                // filters are not counted.
                if (tb != null)
                    this.UpdateCommunityCount(tb, this.lstCommunities.Count);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns a community into a queue entry keyed by its verify value and carrying its form
        /// fields. For an edit it also brings the listed copy in line before the queue is started.
        /// </summary>
        public void AddCommunityinQueue(CommunityData objCommunitydata, bool blAddOperation)
        {
            try
            {
                ClsHeaderQueue objHeaderQueue = new ClsHeaderQueue();
                // A new entry starts at zero attempts with no file attached; community operations
                // carry only form fields.
                objHeaderQueue.intAttempt = 0;
                objHeaderQueue.isFileUploading = false;
                objHeaderQueue.strFilePath = "";
                // verify is used as both object id and verify id, and OnOperationResult later
                // finds the list item by this value.
                objHeaderQueue.strObjectId = objCommunitydata.verify;
                objHeaderQueue.strObjType = DialogueConstants.strObjectCommunity;
                objHeaderQueue.strStatus = DialogueConstants.StatusQueue;
                objHeaderQueue.strVerifyId = objCommunitydata.verify;
                objHeaderQueue.strFileName = "";
                objHeaderQueue.strFileSize = "";
                objHeaderQueue.strFileType = "";
                Dictionary<string, string> dicPostValues = new Dictionary<string, string>();
                dicPostValues.Add("name", objCommunitydata.name);
                dicPostValues.Add("verify", objCommunitydata.verify);
                dicPostValues.Add("description", objCommunitydata.description);
                dicPostValues.Add(DialogueConstants.strObjectCategory, objCommunitydata.category);
                // Add and edit differ only in API name, operation name and, for an edit, the ref
                // that carries the server id.
                if (blAddOperation)
                {
                    objHeaderQueue.strApiName = DialogueConstants.strApi_newcommunity;
                    objHeaderQueue.strOperation = DialogueConstants.Operation_add;
                }
                else
                {
                    objHeaderQueue.strApiName = DialogueConstants.strApi_editcommunity;
                    objHeaderQueue.strOperation = DialogueConstants.Operation_edit;
                    // The server id goes under strObjectRef, which OnOperationResult reads back
                    // from objHashMapData after an edit result.
                    dicPostValues.Add(DialogueConstants.strObjectRef, objCommunitydata.id);
                    bool blFound = false;
                    // Reuse the selected item when it is the one being edited; otherwise search
                    // the list by id.
                    if (this.obSelectedCommunityData != null)
                    {
                        if (this.obSelectedCommunityData.id == objCommunitydata.id)
                        {
                            blFound = true;
                        }
                    }

                    if (!blFound)
                    {
                        foreach (CommunityData objCommunity in this.lstCommunities)
                        {
                            if (objCommunity.id == objCommunitydata.id)
                            {
                                this.obSelectedCommunityData = objCommunity;
                                break;
                            }
                        }
                    }

                    if (this.obSelectedCommunityData != null)
                    {
                        // Same filter test as AddCommunityinList: if the edited item still fits,
                        // it is updated and marked queued; if not, it is taken out of the view.
                        if ((this.strStatusFilter == objCommunitydata.datastatus.ToLower() || this.strStatusFilter == DialogueConstants.StatusLive) &&
                                (this.strCategoryFilter == DialogueConstants.strObjectNone || this.strCategoryFilter == objCommunitydata.category))
                        {
                            // Copying the new verify value lets OnOperationResult find this item
                            // when the edit result arrives.
                            this.obSelectedCommunityData.verify = objCommunitydata.verify;
                            this.obSelectedCommunityData.name = objCommunitydata.name;
                            this.obSelectedCommunityData.description = objCommunitydata.description;
                            this.obSelectedCommunityData.queuestatus = DialogueConstants.StatusQueue;
                        }
                        else
                        {
                            // This removal runs on the calling thread, not through a Dispatcher.
                            this.lstCommunities.Remove(this.obSelectedCommunityData);
                        }
                    }
                }

                // The entry is handed to the queue before the queue is started; when there is no
                // queue logic, the change is only reflected in the list.
                objHeaderQueue.objHashMapData = dicPostValues;
                if (this.objClsQueueLogic != null)
                {
                    this.objClsQueueLogic.handleObject(objHeaderQueue);
                    this.objClsQueueLogic.StartQueue();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets to the community list from server.
        /// </summary>
        /// <param name="strBaseUrl">The STR base URL.</param>
        /// <param name="strSessionId">The STR session id.</param>
        /// <param name="intInternet">The int internet.</param>
        /// <param name="dbWidth">Width of the community UI.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="strTypeId"></param>
        /// <param name="strSearchText"></param>
        /// <param name="strStatus"></param>
        public void GetCommunitiesListFromServer(string strBaseUrl, string strSessionId, int intInternet, double dbWidth, Dispatcher dispatcher, string strTypeId, string strSearchText, string strStatus)
        {
            // The HTTP call runs on the calling thread, and the list is changed only through the
            // dispatcher, so this method can run on a worker thread.
            try
            {
                // Page 1 starts from an empty list; later pages append to what is already there.
                if (this.intPageNumber == 1)
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        if (this.lstCommunities != null)
                        {
                            // Clearing or recreating happens inside Invoke, which blocks until it
                            // is done, so server items are added only to the emptied list.
                            this.lstCommunities.Clear();
                        }
                        else
                        {
                            this.lstCommunities = new ObservableCollection<CommunityData>();
                        }
                    }));
                }

                // Search text and status come from the arguments, while the category filter and
                // page number come from the fields.
                string jsonResult = this.obWebServiceAPI.GetPost(strBaseUrl, "communityprofiles", 
                    strSessionId, new string[] {"text", strSearchText, "status", strStatus, "category", this.strCategoryFilter, "page", this.intPageNumber.ToString() });
                // An empty reply, a failed parse or a status other than 1 adds nothing from the
                // server; page 1 still receives the queued items below.
                if (jsonResult != string.Empty)
                {
                    CommunitiesParsingData obCommunitiesParsingData = (CommunitiesParsingData)this.obWebServiceAPI.GetServiceResponse(jsonResult, typeof(CommunitiesParsingData));
                    if (obCommunitiesParsingData != null)
                    {
                        if (obCommunitiesParsingData.status == 1)
                        {
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                            {
                                foreach (CommunityData obCommunity in obCommunitiesParsingData.list)
                                {
                                    // Server items are marked live and given the item width and
                                    // the StyleLibrary background and border brushes.
                                    obCommunity.queuestatus = DialogueConstants.StatusLive;
                                    obCommunity.dbCommunityItemWidth = dbWidth;
                                    obCommunity.scbBackground = StyleLibrary.Instance().scbBGColorWhite;
                                    obCommunity.scbBorder = StyleLibrary.Instance().scbBdrColorGray; 
                                    this.lstCommunities.Add(obCommunity);
                                }
                            }));
                        }
                    }
                }

                // Queued items are merged after the server items, so inserting at index 0 puts
                // them above, and queued edits overwrite the server copies that were just loaded.
                if (this.intPageNumber == 1)
                    AddQueueCommunitiesAtTopOfList(dbWidth, dispatcher);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows operations still waiting in the queue in the freshly loaded list: pending adds
        /// become placeholders at the top, and pending edits overwrite the matching item.
        /// </summary>
        private void AddQueueCommunitiesAtTopOfList(double dbWidth, Dispatcher dispatcher)
        {
            try
            {
                if (this.objClsQueueLogic != null)
                {
                    // Entries of any object type come back; only community entries are turned into
                    // list changes.
                    List<ClsHeaderQueue> lstData = this.objClsQueueLogic.getArrHeaderQueueData(false);
                    if (lstData != null)
                    {
                        foreach (ClsHeaderQueue queueItem in lstData)
                        {
                            if (queueItem.strObjType == DialogueConstants.strObjectCommunity)
                            {
                                if (queueItem.strOperation == DialogueConstants.Operation_add)
                                {
                                    // A pending add is listed only when its queued category fits
                                    // the category filter and the status filter is StatusDraft or
                                    // StatusLive.
                                    if ((this.strCategoryFilter == DialogueConstants.strObjectNone || this.strCategoryFilter == queueItem.objHashMapData[DialogueConstants.strObjectCategory]) &&
                                        (this.strStatusFilter == DialogueConstants.StatusDraft || this.strStatusFilter == DialogueConstants.StatusLive))
                                    {
                                        CommunityData objCommunityData = new CommunityData();
                                        objCommunityData.datastatus = "Draft";
                                        // The id is set to the verify value until
                                        // OnOperationResult replaces it with the server id.
                                        // DeleteCommunityLogic removes a queued item from the list
                                        // by this id.
                                        objCommunityData.id = queueItem.strVerifyId;
                                        objCommunityData.verify = queueItem.strVerifyId;
                                        objCommunityData.name = queueItem.objHashMapData["name"];
                                        objCommunityData.dbCommunityItemWidth = dbWidth;
                                        objCommunityData.description = queueItem.objHashMapData["description"];
                                        objCommunityData.queuestatus = DialogueConstants.StatusQueue;
                                        objCommunityData.scbBackground = StyleLibrary.Instance().scbBGColorWhite;
                                        objCommunityData.scbBorder = StyleLibrary.Instance().scbBdrColorGray;
                                        // Each placeholder is inserted at index 0, so with queued
                                        // adds A then B the list reads B, A, then the server
                                        // items.
                                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                        {
                                            this.lstCommunities.Insert(0, objCommunityData);
                                        }));
                                    }
                                }
                                else
                                {
                                    // Any operation other than add is handled as an edit. The item
                                    // whose verify value equals the queued one takes the queued
                                    // name and description and is marked queued.
                                    if (this.lstCommunities != null)
                                    {
                                        foreach (CommunityData objCommunityData in this.lstCommunities)
                                        {
                                            if (objCommunityData.verify == queueItem.strVerifyId)
                                            {
                                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    objCommunityData.verify = queueItem.strVerifyId;
                                                    objCommunityData.name = queueItem.objHashMapData["name"];
                                                    objCommunityData.dbCommunityItemWidth = dbWidth;
                                                    objCommunityData.description = queueItem.objHashMapData["description"];
                                                    objCommunityData.queuestatus = DialogueConstants.StatusQueue;
                                                }));
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // This check sits inside the loop, so StartQueue is called once per
                            // queue entry, whatever its type.
                            if (lstData.Count > 0)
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

        /// <summary>
        /// Acts by queue state: a live community is deleted on the server only when
        /// GetInternetValue is nonzero, and a queued one is only taken out of the queue and the
        /// list. Any other queue status, or a zero internet value, returns false.
        /// </summary>
        public bool DeleteCommunityLogic(CommunityData obRefCommunity, Dispatcher dispatcher)
        {
            bool blResult = false;
            try
            {
                if (obRefCommunity.queuestatus == DialogueConstants.StatusLive)
                {
                    if (this.obCommonFun.GetInternetValue() != 0)
                        blResult = DeleteCommunityFromServer(obRefCommunity.id, dispatcher);
                }
                else if (obRefCommunity.queuestatus == DialogueConstants.StatusQueue)
                {
                    if (this.objClsQueueLogic != null)
                    {
                        // The queue entry is removed by verify value and the list item by id; for
                        // a placeholder built by AddQueueCommunitiesAtTopOfList both hold the
                        // verify value.
                        this.objClsQueueLogic.removeFromNonFileQueue(obRefCommunity.verify, false);
                        DeleteFromList(dispatcher, obRefCommunity.id);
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

        /// <summary>
        /// Finds the item by id, reusing obSelectedCommunityData when it already matches, and
        /// removes it on the dispatcher thread. The found item stays selected afterwards.
        /// </summary>
        private void DeleteFromList(Dispatcher dispatcher, string strSelectedId)
        {
            try
            {
                bool blFound = false;
                if (this.obSelectedCommunityData != null)
                {
                    if (this.obSelectedCommunityData.id == strSelectedId)
                    {
                        blFound = true;
                    }
                }

                if (!blFound)
                {
                    // The selection is cleared before the search, so if no id matches, the
                    // previously selected item is not the one removed.
                    this.obSelectedCommunityData = null;
                    foreach (CommunityData objCommunity in this.lstCommunities)
                    {
                        if (objCommunity.id == strSelectedId)
                        {
                            this.obSelectedCommunityData = objCommunity;
                            break;
                        }
                    }
                }

                // Invoke waits for the removal; when the selection is null, Remove finds nothing
                // and the collection is unchanged.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    this.lstCommunities.Remove(this.obSelectedCommunityData);
                }));
            }
            catch (Exception)
            {
            }
        }

        #region UpdateCommunityCount
        /// <summary>
        /// The text is set directly, so this must be called on the thread that owns the TextBlock.
        /// </summary>
        public void UpdateCommunityCount(TextBlock txt, int intCount)
        {
            try
            {
                // Zero shows the plural label alone; one uses the singular label and larger counts
                // the plural label, each followed by the count. Examples: 1 gives txtCommunity + "
                // [1]", and 5 gives txtCommunities + " [5]".
                txt.Text = intCount == 0 ? DialogueConstants.txtCommunities : intCount > 1 ? DialogueConstants.txtCommunities + " [" + intCount.ToString() + "]" : DialogueConstants.txtCommunity + " [" + intCount.ToString() + "]";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Fetches the full details of one community by id, marks the result live and sets its id
        /// from the argument, and rebuilds lstGroupType from its group types. Returns null on an
        /// empty reply, a status other than 1, or an exception.
        /// </summary>
        public CommunityData GetSelectedCommunity(CommunityData obSelCommunityData)
        {
            CommunityData objReturn = null;
            try
            {
                string jsonResult = this.obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, DialogueConstants.strApi_community,
                    CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", obSelCommunityData.id });
                if (jsonResult != string.Empty)
                {
                    // The reply is parsed straight into CommunityData, whose own status field
                    // signals success.
                    CommunityData obCommunity = (CommunityData)this.obWebServiceAPI.GetServiceResponse(jsonResult, typeof(CommunityData));
                    if (obCommunity != null)
                    {
                        if (obCommunity.status == 1)
                        {
                            obCommunity.queuestatus = DialogueConstants.StatusLive;
                            objReturn = obCommunity;
                            objReturn.id = obSelCommunityData.id;
                            // The group list is cleared on every successful fetch. It stays empty
                            // when the community has no grouptypes, and otherwise starts with an
                            // "All" entry whose id is "none".
                            this.lstGroupType.Clear();
                            if (objReturn.grouptypes != null)
                            {
                                this.lstGroupType.Add(new DialogueVisualPanelData() { strId = "none", strName = "All", strImagePath = "" });
                                foreach (Grouptype obGrp in objReturn.grouptypes)
                                {
                                    this.lstGroupType.Add(new DialogueVisualPanelData() { strId = obGrp.id, strName = obGrp.name, strImagePath = "" });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return objReturn;
        }

        /// <summary>
        /// Fetches categories on a background thread wrapped in evtShowProgress true and false, and
        /// returns at once, so lstCategoriesVD is filled later.
        /// </summary>
        public void GetCommunityCategories()
        {
            try
            {
                if (this.evtShowProgress != null)
                {
                    // The bool travels as the sender argument, and the event data is null.
                    this.evtShowProgress(true, null);
                }

                Thread thread = new Thread(delegate ()
                {
                    try
                    {
                        GetInMainThreadCommunityCategories();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Raised in finally, so the progress indicator is turned off even when the
                        // fetch throws. This raise happens on the worker thread, so handlers that
                        // touch UI must marshal.
                        if (this.evtShowProgress != null)
                        {
                            this.evtShowProgress(false, null);
                        }
                    }
                });

                // A background thread does not keep the process alive when the application exits.
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs synchronously on whichever thread calls it; GetCommunityCategories calls it on a
        /// worker thread. An empty reply leaves lstCategoriesVD unchanged.
        /// </summary>
        public void GetInMainThreadCommunityCategories()
        {
            try
            {
                string jsonResult = this.obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, DialogueConstants.strApi_communitycategories,
                    CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { });
                if (jsonResult != string.Empty)
                {
                    if (this.lstCategoriesVD != null)
                    {
                        this.lstCategoriesVD.Clear();
                    }
                    else
                        this.lstCategoriesVD = new List<DialogueVisualPanelData>();

                    // The "None" entry is added before parsing, so a failed parse leaves it as the
                    // only choice.
                    this.lstCategoriesVD.Add(new DialogueVisualPanelData() { strId = "none", strName = "None", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "all.png" });
                    ClsCategoryParsing obCategorys = (ClsCategoryParsing)this.obWebServiceAPI.GetServiceResponse(jsonResult, typeof(ClsCategoryParsing));
                    if (obCategorys != null)
                    {
                        if (obCategorys.status == 1)
                        {
                            foreach (ClsCategoryData obCat in obCategorys.list)
                            {
                                // Icon paths come from the lower-cased name: a category named
                                // "Sports" maps to strDiaLibImagePath + "sports.png".
                                this.lstCategoriesVD.Add(new DialogueVisualPanelData() { strId = obCat.id, strName = obCat.name, strImagePath = DialogueCommonStaticData.strDiaLibImagePath + obCat.name.ToLower() + ".png" });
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

        /// <summary>
        /// Deletes the community from server.
        /// </summary>
        /// <param name="strSelectedId">The string selected identifier.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <returns></returns>
        public bool DeleteCommunityFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            bool blResult = false;

            try
            {
                string jsonResult = this.obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, DialogueConstants.strApi_deletecommunity,
                    CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", strSelectedId });
                if (jsonResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = this.obWebServiceAPI.GetServiceResponse(jsonResult);
                    // Only status "1" sends the Delete Community notification, removes the item
                    // from the list and returns true. Any other status or an empty reply returns
                    // false.
                    if (dicResult["status"] == "1")
                    {
                        SendPushNotification("Delete Community", strSelectedId);
                        DeleteFromList(dispatcher, strSelectedId);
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

        /// <summary>
        /// Completes the community from server.
        /// </summary>
        /// <param name="strSelectedId">The string selected identifier.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <returns></returns>
        public bool CompleteCommunityFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            bool blResult = false;

            try
            {
                string jsonResult = this.obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, DialogueConstants.strApi_completecommunity,
                    CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", strSelectedId });
                if (jsonResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = this.obWebServiceAPI.GetServiceResponse(jsonResult);
                    // Same flow as delete: on success the completed community leaves the list
                    // whatever the current filter.
                    if (dicResult["status"] == "1")
                    {
                        SendPushNotification("Complete Community", strSelectedId);
                        DeleteFromList(dispatcher, strSelectedId);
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

        /// <summary>
        /// Approve Community From Server
        /// </summary>
        /// <param name="strSelectedId"></param>
        /// <param name="dispatcher"></param>
        /// <returns></returns>
        public bool ApproveCommunityFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            bool blResult = false;

            try
            {
                string jsonResult = this.obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, DialogueConstants.strApi_approvecommunity,
                    CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { DialogueConstants.strObjectRef, strSelectedId });
                if (jsonResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = this.obWebServiceAPI.GetServiceResponse(jsonResult);
                    if (dicResult["status"] == "1")
                    {
                        // Locates the approved item, reusing obSelectedCommunityData when its id
                        // matches and otherwise searching the list.
                        bool blFound = false;
                        if (this.obSelectedCommunityData != null)
                        {
                            if (this.obSelectedCommunityData.id == strSelectedId)
                            {
                                blFound = true;
                            }
                        }

                        if (!blFound)
                        {
                            foreach (CommunityData objCommunity in this.lstCommunities)
                            {
                                if (objCommunity.id == strSelectedId)
                                {
                                    this.obSelectedCommunityData = objCommunity;
                                    break;
                                }
                            }
                        }

                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            // Under the Active or Live filter the item stays and takes its new
                            // datastatus from the response. Under any other filter it no longer
                            // fits and is removed.
                            if (this.strStatusFilter == DialogueConstants.StatusActive || this.strStatusFilter == DialogueConstants.StatusLive)
                            {
                                this.obSelectedCommunityData.datastatus = dicResult["datastatus"];
                            }
                            else
                            {
                                this.lstCommunities.Remove(this.obSelectedCommunityData);
                            }
                        }));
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

        public bool DraftCommunityFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            bool blResult = false;

            try
            {
                string jsonResult = this.obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, DialogueConstants.strApi_draftcommunity,
                    CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { DialogueConstants.strObjectRef, strSelectedId });
                if (jsonResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = this.obWebServiceAPI.GetServiceResponse(jsonResult);
                    if (dicResult["status"] == "1")
                    {
                        // Unlike approve, a draft change sends a notification before the list is
                        // updated.
                        SendPushNotification("Draft Community", strSelectedId);
                        bool blFound = false;
                        if (this.obSelectedCommunityData != null)
                        {
                            if (this.obSelectedCommunityData.id == strSelectedId)
                            {
                                blFound = true;
                            }
                        }

                        if (!blFound)
                        {
                            foreach (CommunityData objCommunity in this.lstCommunities)
                            {
                                if (objCommunity.id == strSelectedId)
                                {
                                    this.obSelectedCommunityData = objCommunity;
                                    break;
                                }
                            }
                        }

                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            // Draft or Live filters keep the item with its new datastatus; any
                            // other filter drops it from the list.
                            if (this.strStatusFilter == DialogueConstants.StatusDraft || this.strStatusFilter == DialogueConstants.StatusLive)
                            {
                                this.obSelectedCommunityData.datastatus = dicResult["datastatus"];
                            }
                            else
                            {
                                this.lstCommunities.Remove(this.obSelectedCommunityData);
                            }
                        }));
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

        /// <summary>
        /// Leaves the community from server.
        /// </summary>
        /// <param name="strSelectedId">The string selected identifier.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <returns></returns>
        public bool LeaveCommunityFromServer(string strSelectedId, string strNote, Dispatcher dispatcher)
        {
            bool blResult = false;

            try
            {
                // The note is sent along with the ref. On status "1" the community leaves the
                // list, as it does after a delete.
                string jsonResult = this.obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, DialogueConstants.strApi_leavecommunity,
                    CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", strSelectedId, "note", strNote });
                if (jsonResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = this.obWebServiceAPI.GetServiceResponse(jsonResult);
                    if (dicResult["status"] == "1")
                    {
                        SendPushNotification("Leve Community", strSelectedId);
                        DeleteFromList(dispatcher, strSelectedId);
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

        #region CreateFilterList
        /// <summary>
        /// Builds the five status filter choices. Their ids are values strStatusFilter can hold,
        /// with "live" matching its default, and the id "inactive" is shown as "Deleted".
        /// </summary>
        public List<DialogueVisualPanelData> CreateStatusFilterList()
        {
            List<DialogueVisualPanelData> lstReturn = new List<DialogueVisualPanelData>();
            try
            {
                lstReturn.Add(new DialogueVisualPanelData() { strId = "live", strName = "Live", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "live" + ".png" });
                lstReturn.Add(new DialogueVisualPanelData() { strId = "active", strName = "Active", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "active" + ".png" });
                lstReturn.Add(new DialogueVisualPanelData() { strId = "draft", strName = "Draft", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "draftst" + ".png" });
                lstReturn.Add(new DialogueVisualPanelData() { strId = "complete", strName = "Complete", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "completes" + ".png" });
                lstReturn.Add(new DialogueVisualPanelData() { strId = "inactive", strName = "Deleted", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "inactive" + ".png" });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return lstReturn;
        }

        /// <summary>
        /// Builds the five sort choices, each pairing an id with a display name and no icon.
        /// </summary>
        public List<DialogueVisualPanelData> CreateSortList()
        {
            List<DialogueVisualPanelData> lstReturn = new List<DialogueVisualPanelData>();
            try
            {
                lstReturn.Add(new DialogueVisualPanelData() { strId = "name", strName = "Name", strImagePath = "" });
                lstReturn.Add(new DialogueVisualPanelData() { strId = "categoryname", strName = "Category", strImagePath = "" });
                lstReturn.Add(new DialogueVisualPanelData() { strId = "createddate", strName = "Created", strImagePath = "" });
                lstReturn.Add(new DialogueVisualPanelData() { strId = "founder", strName = "Founder", strImagePath = "" });
                lstReturn.Add(new DialogueVisualPanelData() { strId = "datastatus ", strName = "Status ", strImagePath = "" });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return lstReturn;
        }
        #endregion
    }
}
