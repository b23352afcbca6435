/*
 * Keeps an in-memory month of activities, grouped by day in lstSchedules, in step with a remote
 * service and a local upload queue. Additions and edits go into the queue through AddInQueue. When
 * the queue reports a result for an "activity" object, ObQueueLogic_evtOperationResult passes it
 * to OnOperationResult, which marks the matching local entry live or error and merges duplicates.
 * Month data is loaded either directly (GetSchedulesListFromServer, then HandleResponse) or
 * through the assistant, and each loading path then calls AddQueueSchedulesAtTopOfList to lay
 * still-pending queue items over the loaded days. Activity types and then groups are fetched one
 * after the other on background threads, and the status actions post to the service and patch the
 * local copy on success.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using AssistantLib.Logic;
using GalveLio.Data;
using GalveLio.Logic;
using TelmeRel.Library;
using DialogueUILib;
using VisualPanel;
using System.Web;
using System.Web.Script.Serialization;
using System.Linq;
using TelmeRel.Library.ModelData;
using AssistantLib.Data;

#endregion

namespace TelmeRel.CustomControl.Schedules.Library.Logic
{
    /// <summary>
    /// Holds the request context (base URL, session, ref id, data type, group filter) that every
    /// service call reads. Activities are only ever placed into day entries that already exist in
    /// lstSchedules, because nothing here creates schedule objects; the caller has to build the
    /// days before a load.
    /// </summary>
    public class SchedulesLogic
    {
        #region Constructor & Declaration

        /// <summary>
        /// Raised by AddInQueue with the Activity as sender. The EventArgs is null for an add and a
        /// new EventArgs for an edit, which is the only way a handler can tell the two cases apart.
        /// </summary>
        public event EventHandler evtDisplayQueueMessage;
        /// <summary>
        /// Raised after OnOperationResult has updated the local lists, with the ClsQResultArgs
        /// itself passed as the sender and null as the event args.
        /// </summary>
        public event EventHandler evtAddQueueListData;
        /// <summary>
        /// The sender is a boxed bool: true when a type or group fetch starts and false when it
        /// ends. The false call comes from the worker thread, so handlers that touch controls must
        /// marshal to the UI thread.
        /// </summary>
        public event EventHandler evtShowProgress;

        /// <summary>
        /// One schedule per day. Lookups match schedule.strDate against the queued "date" value or
        /// Activity.date by plain string equality, so both must use the same format for an activity
        /// to find its day.
        /// </summary>
        public List<schedule> lstSchedules = null;
        /// <summary>
        /// Index plus one is the month number ("Mar" is index 2, month 3). GetSelectedMonth,
        /// GetSelectedMY, GetMonthThreeChar and AddMonthYearAccServer all depend on this exact
        /// order and spelling.
        /// </summary>
        public string[] strArrMonth = {"Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"};
        /// <summary>
        /// Step used for the minute combo boxes: 15 yields 0, 15, 30 and 45. It must stay positive,
        /// because AddMinMaxItemToComboBox loops until the count passes its maximum.
        /// </summary>
        public int intMinIntervalForApp = 15;
        Activity obSelectedActivityData = null;
        CommonFunction obCommonFun;
        /// <summary>
        /// Filled by GetTypesSchedule on a worker thread, with a leading "none" entry followed by
        /// one entry per type returned by the service.
        /// </summary>
        public List<VisualPanelData> lstTypeVD;
        /// <summary>
        /// Filled by GetGroupsSchedule on a worker thread with one entry per group, with no "none"
        /// entry.
        /// </summary>
        public List<VisualPanelData> lstGroupVD;
        /// <summary>
        /// Static, so the value is shared by every instance of this class rather than held per
        /// control.
        /// </summary>
        public static bool blSelection;
        /// <summary>
        /// Static, like blSelection. RefreshScheduleLogic sets it and AddMonthYearAccServer resets
        /// it to false once the month and year boxes have been rebuilt.
        /// </summary>
        public static bool blStartUp;
        public string strGroupFilterId = "none";
        /// <summary>
        /// Group filter. An empty value or "none" means no filtering in OnOperationResult and
        /// AddQueueSchedulesAtTopOfList, and the value is sent as the "group" parameter of every
        /// schedule request.
        /// </summary>
        public string strSuperParentId = "";
        /// <summary>
        /// Sent as the "activity" parameter of schedule requests. The default "none" matches the id
        /// of the first entry GetTypesSchedule puts into lstTypeVD.
        /// </summary>
        public string strActivtyTypeId = "none";
        WebServiceAPI obWebServiceAPI;
        ClsQueueLogic obQueueLogic;
        AssistantLogic obAssistantLogic;
        public string strBaseURL;
        public string strIdType;
        public string strDataType;
        public string strSessionId;
        public string strParentStatus = "";
        public bool isOnDateClickAdd = true;
        /// <summary>
        /// When true, add requests built by AddInQueue also carry the activity's itemref under
        /// "item".
        /// </summary>
        bool isRefAdd = false;
        private List<string> lstRemovableApis = null;

        /// <summary>
        /// Stores the request context, points both StyleLibrary brushes at scbAppColor and
        /// subscribes to the queue's result event. NullQueueEvent does not detach that
        /// subscription, so queue results keep reaching this object afterwards.
        /// </summary>
        public SchedulesLogic(ClsQueueLogic obQueueLogic, AssistantLogic obAssistantLogic, string strBaseURL, string strIdType,
           string strDataType, string strSessionId, string strParentStatus, SolidColorBrush scbAppColor, string strGroupId, bool isRefAdd, List<string> lstRemovableApis)
        {
            this.strParentStatus = strParentStatus;
            // Title text and app colour are set to the same brush on the shared StyleLibrary
            // instance.
            StyleLibrary.Instance().scbTitleTextColor = scbAppColor;
            StyleLibrary.Instance().scbAppColor = scbAppColor;
            this.obQueueLogic = obQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            obCommonFun = CommonFunction.GetInstance();
            this.isRefAdd = isRefAdd;
            lstSchedules = new List<schedule>();
            obWebServiceAPI = new WebServiceAPI();
            this.strBaseURL = strBaseURL;
            this.strIdType = strIdType;
            this.strDataType = strDataType;

            this.strSessionId = strSessionId;
            // The incoming group id becomes the group filter that is used for requests and for
            // matching queued items.
            strSuperParentId = strGroupId;
            lstTypeVD = new List<VisualPanelData>();
            lstGroupVD = new List<VisualPanelData>();
            this.lstRemovableApis = lstRemovableApis;
            // From here on, every operation result from the shared queue reaches
            // ObQueueLogic_evtOperationResult, including results for other object types, which are
            // filtered out there.
            this.obQueueLogic.evtOperationResult += ObQueueLogic_evtOperationResult;
        }

        #endregion

        #region Method

        #region Public Method

        /// <summary>
        /// Reuses this instance for a new context by replacing the id, type, session, status and
        /// group filter and emptying all three lists. strActivtyTypeId and strBaseURL keep their
        /// old values, and any exception is swallowed.
        /// </summary>
        public void RefreshScheduleLogic(bool blStartUp, string strIdType, string strDataType, string strSessionId, string strParentStatus, string strGroupId)
        {
            try
            {
                // Assigning the static flag changes it for every instance, not only this one.
                SchedulesLogic.blStartUp = blStartUp;
                this.strParentStatus = strParentStatus;
                this.strIdType = strIdType;
                this.strDataType = strDataType;
                this.strSessionId = strSessionId;
                strSuperParentId = strGroupId;

                // After this, lstSchedules holds no days, so the caller has to rebuild the day
                // entries before a load. Otherwise HandleResponse and AddQueueSchedulesAtTopOfList
                // find no matching day and drop everything.
                lstSchedules.Clear();
                lstTypeVD.Clear();
                lstGroupVD.Clear();


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ignores results whose queued object type is not "activity", since the queue is shared
        /// with other object types. The dictionary returned by OnOperationResult is not used here.
        /// </summary>
        private void ObQueueLogic_evtOperationResult(Object sender, ClsQResultArgs e)
        {
            if (e.objClsHeaderQueue.strObjType != "activity")
                return;
            OnOperationResult(e);
            // Listeners are told only after the local status has been updated, so they see the new
            // live or error state.
            if (evtAddQueueListData != null) evtAddQueueListData(e, null);
        }

        /// <summary>
        /// This method call when add or edit schedules
        /// </summary>
        /// <param name="objActivityData"></param>
        /// <param name="blAddOperation"></param>
        public void AddInQueue(Activity objActivityData, bool blAddOperation)
        {
            // Any exception, for example from a null objActivityData, is swallowed, so nothing is
            // queued and the caller gets no signal.
            try
            {
                // The verify token becomes both the object id and the verify id. OnOperationResult
                // later finds the local entry by comparing Activity.verify with strVerifyId.
                ClsHeaderQueue objClsHeaderQueue = new ClsHeaderQueue();
                // A new item starts with zero attempts in the "queue" state and carries no file
                // upload, which is why the file fields are empty.
                objClsHeaderQueue.intAttempt = 0;
                objClsHeaderQueue.isFileUploading = false;
                objClsHeaderQueue.strFilePath = "";
                objClsHeaderQueue.strObjectId = objActivityData.verify;
                objClsHeaderQueue.strObjType = "activity";
                objClsHeaderQueue.strStatus = "queue";
                objClsHeaderQueue.strVerifyId = objActivityData.verify;

                objClsHeaderQueue.strFileName = "";
                objClsHeaderQueue.strFileSize = "";
                objClsHeaderQueue.strFileType = "";


                // The payload sent to the service. Dictionary.Add throws on a duplicate key, so
                // each key may appear only once across this block and the branches below.
                Dictionary<string, string> objHashMapData = new Dictionary<string, string>();
                objHashMapData.Add("verify", objActivityData.verify);
                objHashMapData.Add("group", objActivityData.groupid);
                objHashMapData.Add("date", objActivityData.date);
                objHashMapData.Add("time", objActivityData.time);
                objHashMapData.Add("name", objActivityData.name);
                objHashMapData.Add("description", objActivityData.description);
                objHashMapData.Add("duration", objActivityData.duration);




                // "ref" means different things on the two paths: on an add it is the owning record
                // (strIdType), and on an edit it is the activity's own server id.
                // AddQueueSchedulesAtTopOfList relies on the edit meaning to find the entry to
                // overwrite.
                if (blAddOperation)
                {
                    //Add For Item Reference
                    if (isRefAdd && objActivityData.itemref != null)
                    {
                        objHashMapData.Add("item", objActivityData.itemref);
                    }

                    objHashMapData.Add("ref", strIdType);
                    objHashMapData.Add("type", strDataType);
                    objClsHeaderQueue.strApiName = "newactivity";
                    objClsHeaderQueue.strOperation = "add";
                    // Null event args tell handlers that this is an addition.
                    if (evtDisplayQueueMessage != null) evtDisplayQueueMessage(objActivityData, null);


                }
                else
                {
                    objClsHeaderQueue.strApiName = "editactivity";
                    objClsHeaderQueue.strOperation = "edit";
                    objHashMapData.Add("ref", objActivityData.id);

                    // A non-null EventArgs tells handlers that this is an edit.
                    if (evtDisplayQueueMessage != null) evtDisplayQueueMessage(objActivityData, new EventArgs());
                }

                // Display-only values kept beside the payload. AddQueueSchedulesAtTopOfList reads
                // "group" from here to restore the group name of a queued addition.
                Dictionary<string, string> dicOperationalData = new Dictionary<string, string>();
                dicOperationalData.Add("group", objActivityData.group);
                dicOperationalData.Add("activitytype", objActivityData.activitytype);
                dicOperationalData.Add("type", strDataType);
                objClsHeaderQueue.dicDisplayData = dicOperationalData;

                objClsHeaderQueue.objHashMapData = objHashMapData;

                // The item is handed to the queue first and the queue is started afterwards.
                obQueueLogic.handleObject(objClsHeaderQueue);

                obQueueLogic.StartQueue();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the parsed service response, or null when the result string is null, after
        /// updating the matching local entry. Any exception is swallowed and whatever response was
        /// parsed so far is still returned.
        /// </summary>
        public Dictionary<string, string> OnOperationResult(ClsQResultArgs e)
        {
            Dictionary<string, string> objServiceResponse = null;
            try
            {
                objServiceResponse = e.strResult != null ? obWebServiceAPI.GetServiceResponse(e.strResult) : null;

                // The first branch handles every result except a verify result for an add. For
                // example, IsVerify true with operation "add" goes to the merge branch below,
                // while IsVerify false with "add", or IsVerify true with "edit", goes to the first
                // branch.
                if (!e.IsVerify || (e.IsVerify && e.objClsHeaderQueue.strOperation != "add"))
                {
                    // The group test guards the whole foreach. When a filter is set and the queued
                    // "group" differs from it, no local entry is touched, which is consistent with
                    // such entries never being shown.
                    if (string.IsNullOrEmpty(strSuperParentId) || strSuperParentId == "none"
                        || (e.objClsHeaderQueue.objHashMapData.ContainsKey("group") && strSuperParentId == e.objClsHeaderQueue.objHashMapData["group"]))
                        foreach (schedule obschedule in lstSchedules)
                        {
                            // The day is found by its date string, and the activity within it by
                            // the verify token given when the item was queued.
                            if (obschedule.strDate ==
                                e.objClsHeaderQueue.objHashMapData["date"])
                            {
                                foreach (Activity obActivityData in
                                    obschedule.lstDateActivity)
                                {
                                    if (obActivityData.verify ==
                                        e.objClsHeaderQueue.strVerifyId)
                                    {
                                        if (objServiceResponse != null)
                                        {
                                            // Only "1" counts as success. A response without a
                                            // "status" key throws KeyNotFoundException, which the
                                            // outer catch swallows, leaving the entry unchanged.
                                            if (objServiceResponse["status"] ==
                                                "1")
                                            {
                                                obActivityData.strQueueStatus =
                                                    "live";
                                                if (e.objClsHeaderQueue
                                                        .strOperation == "add")
                                                {
                                                    // A successful add replaces the temporary id (the
                                                    // verify token set by AddQueueSchedulesAtTopOfList)
                                                    // with the id the server assigned.
                                                    obActivityData.id =
                                                        objServiceResponse["id"];
                                                }
                                                else
                                                {
                                                    // For an edit, the local id is copied into the
                                                    // returned dictionary so callers get an id in both
                                                    // cases. If the response already contains "id", Add
                                                    // throws, the catch swallows it, and the entry has
                                                    // already been marked live.
                                                    objServiceResponse.Add("id",
                                                        obActivityData.id);
                                                }
                                            }
                                            else
                                            {
                                                obActivityData.strQueueStatus =
                                                    "error";
                                            }
                                        }
                                        else
                                        {
                                            // A null response, meaning no result string, is
                                            // treated like a failed status.
                                            obActivityData.strQueueStatus =
                                                "error";
                                        }
                                        // Only the first matching activity in the first matching
                                        // day is updated.
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                }
                else
                {
                    // A verify result for an add can find two copies of the same activity in one
                    // day: the queued local copy (matched by verify token, status "queue") and a
                    // live copy loaded from the server (matched by the returned id). Both are
                    // searched for in a single pass.
                    Activity obLocalData = null;
                    Activity obServerData = null;
                    List<Activity> lstActivities = null;

                    foreach (schedule obschedule in lstSchedules)
                    {
                        if (obschedule.strDate ==
                            e.objClsHeaderQueue.objHashMapData["date"])
                        {
                            lstActivities = obschedule.lstDateActivity;
                            foreach (Activity obActivityData in
                                lstActivities)
                            {
                                if (obActivityData.verify ==
                                    e.objClsHeaderQueue.strVerifyId &&
                                    obActivityData.strQueueStatus ==
                                    "queue")
                                {
                                    obLocalData = obActivityData;
                                    // Stops early once both copies are known, or when there is no
                                    // response, since without a response there is no server id to
                                    // look for.
                                    if (obServerData != null ||
                                        objServiceResponse == null)
                                    {
                                        break;
                                    }
                                }
                                // Reading "id" throws if the response lacks it, and the outer
                                // catch then abandons the merge.
                                if (objServiceResponse != null &&
                                         obActivityData.id ==
                                         objServiceResponse["id"] &&
                                         obActivityData.strQueueStatus ==
                                         "live")
                                {
                                    obServerData = obActivityData;
                                    if (obLocalData != null)
                                    {
                                        break;
                                    }
                                }
                            }
                            // Only the first day whose date matches is searched.
                            break;
                        }
                    }

                    // Without a server copy, the local copy becomes the live one and takes the
                    // server id. With one, the local duplicate is removed. For example, if day
                    // "12" holds A (verify v1, "queue") and B (id 77, "live") and the response id
                    // is 77, A is removed and B stays.
                    if (obServerData == null)
                    {
                        if (obLocalData != null)
                        {
                            obLocalData.strQueueStatus = "live";
                            obLocalData.id = objServiceResponse["id"];
                        }
                    }
                    else
                    {
                        if (obLocalData != null && lstActivities != null)
                        {
                            // The removal happens after the loop, so the list is not changed while
                            // it is being enumerated.
                            lstActivities.Remove(obLocalData);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }


            return objServiceResponse;
        }
        #endregion
        #region Private mehtod
        /// <summary>
        /// Lays pending queue items over the loaded days: queued additions are inserted at the top
        /// of their day, and queued edits overwrite the matching entry. Nothing checks whether a
        /// queued addition is already present, so each call inserts another copy unless the day
        /// lists were rebuilt in between.
        /// </summary>
        public void AddQueueSchedulesAtTopOfList()
        {
            try
            {
                // Reads the queue's current header items. The whole method does nothing when the
                // queue returns null.
                List<ClsHeaderQueue> arrHeaderData = obQueueLogic.getArrHeaderQueueData(false);

                if (arrHeaderData != null)
                {
                    foreach (ClsHeaderQueue objClsHeaderQueue in arrHeaderData)
                    {
                        // Other object types share the queue and are skipped.
                        if (objClsHeaderQueue.strObjType == "activity")
                        {
                            foreach (schedule obschedule in lstSchedules)
                            {
                                // Only the first day whose date equals the queued "date" is used,
                                // and items for days not in lstSchedules are ignored.
                                if (obschedule.strDate == objClsHeaderQueue.objHashMapData["date"])
                                {
                                    if (objClsHeaderQueue.strOperation == "add")
                                    {
                                        // Uses the same group filter test as OnOperationResult, so
                                        // a pending addition from another group stays hidden.
                                        if (string.IsNullOrEmpty(strSuperParentId) ||
                                            strSuperParentId == "none" ||
                                            (objClsHeaderQueue.objHashMapData.ContainsKey("group") &&
                                             objClsHeaderQueue.objHashMapData["group"] == strSuperParentId))
                                        {
                                            // The queued entry uses its verify token as a
                                            // temporary id until OnOperationResult stores the
                                            // server id. groupid comes from the payload and the
                                            // display name from dicDisplayData. A missing key
                                            // throws and the catch ends the whole overlay.
                                            Activity obNewData = new Activity
                                            {
                                                id = objClsHeaderQueue.strVerifyId,
                                                name =
                                                objClsHeaderQueue.objHashMapData["name"],
                                                description =
                                                objClsHeaderQueue.objHashMapData["description"],
                                                groupid =
                                                objClsHeaderQueue.objHashMapData["group"],
                                                group =
                                                objClsHeaderQueue.dicDisplayData["group"],
                                                created =
                                                DateTime.Now.ToString("yyyy-MM-dd"),
                                                updated =
                                                DateTime.Now.ToString("yyyy-MM-dd"),
                                                strQueueStatus = "queue",
                                                intDownloaded = 0,
                                                isPin = false,
                                                verify =
                                                objClsHeaderQueue.strVerifyId,
                                                time =
                                                objClsHeaderQueue.objHashMapData["time"],
                                                date =
                                                objClsHeaderQueue.objHashMapData["date"],
                                                dated =
                                                objClsHeaderQueue.objHashMapData["date"],
                                                duration =
                                                objClsHeaderQueue.objHashMapData["duration"],
                                                strQueueOperation = "add",
                                                datastatus = "Active"
                                            };
                                            // Inserting at index 0 makes pending additions appear
                                            // before the server-loaded activities of that day.
                                            obschedule.lstDateActivity.Insert(0, obNewData);
                                        }
                                    }
                                    else
                                    {
                                        // For edits, the payload's "ref" is the activity id (see
                                        // AddInQueue), so the entry shown from the server is
                                        // overwritten in place and marked "queue" with operation
                                        // "edit". The group fields are left as they were.
                                        if (obschedule.lstDateActivity != null)
                                        {
                                            foreach (Activity obActivityData in
                                            obschedule.lstDateActivity)
                                            {
                                                if (obActivityData.id ==
                                                objClsHeaderQueue.objHashMapData[
                                                    "ref"])
                                                {
                                                    obActivityData.verify =
                                                        objClsHeaderQueue
                                                            .strVerifyId;
                                                    obActivityData.name =
                                                        objClsHeaderQueue
                                                            .objHashMapData[
                                                            "name"];
                                                    obActivityData.description =
                                                        objClsHeaderQueue
                                                            .objHashMapData[
                                                            "description"];
                                                    obActivityData.updated =
                                                        DateTime.Now
                                                            .ToString(
                                                                "yyyy-MM-dd");
                                                    obActivityData.strQueueStatus =
                                                        "queue";
                                                    obActivityData.intDownloaded
                                                        = 0;
                                                    obActivityData.isPin = false;
                                                    obActivityData.verify =
                                                        objClsHeaderQueue
                                                            .strVerifyId;
                                                    obActivityData.time =
                                                        objClsHeaderQueue
                                                            .objHashMapData[
                                                            "time"];
                                                    obActivityData.date =
                                                        objClsHeaderQueue
                                                            .objHashMapData[
                                                            "date"];
                                                    obActivityData.duration =
                                                        objClsHeaderQueue
                                                            .objHashMapData[
                                                            "duration"];
                                                    obActivityData.strQueueOperation =
                                                        "edit";
                                                    obActivityData.datastatus =
                                                        "Active";
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // The queue is restarted whenever it holds any item, including items of other
                    // object types.
                    if (arrHeaderData.Count > 0)
                    {
                        obQueueLogic.StartQueue();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Detaches every subscriber of the three events and empties the lists while keeping the
        /// list objects. The queue subscription made in the constructor stays in place. Exceptions
        /// are rethrown only when CommonStaticData.blDisplayException is set.
        /// </summary>
        public void NullQueueEvent()
        {
            try
            {
                evtDisplayQueueMessage = null;
                evtAddQueueListData = null;
                evtShowProgress = null;
                if (lstSchedules != null) lstSchedules.Clear();
                if (lstGroupVD != null) lstGroupVD.Clear();
                if (lstTypeVD != null) lstTypeVD.Clear();
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }
        }

        /// <summary>
        /// intMonth must be 1 to 12: for example 3 gives "Mar", while 0 or 13 throws
        /// IndexOutOfRangeException, which is not caught here.
        /// </summary>
        public string GetMonthThreeChar(int intMonth)
        {
            return strArrMonth[intMonth - 1];
        }

        private bool VerifySchedule()
        {
            bool blCheck = true;

            return blCheck;
        }

        /// <summary>
        /// This method get types of schedule
        /// </summary>
        public void GetTypesSchedule()
        {
            // Any exception from the service call or parsing is written to the console, and the
            // progress-off event and the group fetch still run from the finally block.
            try
            {
                // Raised on the calling thread before the worker starts, so the progress indicator
                // appears at once.
                if (evtShowProgress != null)
                {
                    evtShowProgress(true, null);
                }

                // The worker thread does the blocking service call so the caller does not wait.
                // lstTypeVD is cleared and filled on this thread with no lock.
                Thread obThread = new Thread(() =>
                {
                    try
                    {
                        string strResult = obWebServiceAPI.GetPost(strBaseURL, "activities", strSessionId);
                        // On an empty result or a null parse, lstTypeVD keeps its previous
                        // contents. The list is cleared only once a parsed response exists, even
                        // when that response's status is not 1.
                        if (strResult != string.Empty)
                        {
                            ClsTypeGroupParsing objClsTypeGroupParsing = (ClsTypeGroupParsing)
                                obWebServiceAPI.GetServiceResponse(strResult, typeof(ClsTypeGroupParsing));
                            if (objClsTypeGroupParsing != null)
                            {
                                if (lstTypeVD != null)
                                {
                                    lstTypeVD.Clear();
                                }
                                else
                                {
                                    lstTypeVD = new List<VisualPanelData>();
                                }
                                if (objClsTypeGroupParsing.status == 1)
                                {

                                    // The "none" entry comes first and has the same id as the
                                    // default strActivtyTypeId, so choosing it means no type
                                    // filter.
                                    lstTypeVD.Add(new VisualPanelData
                                    {
                                        strId = "none",
                                        strName = "None",
                                        strImagePath =
                                            CommonStaticData.strImagePath + "type.png"
                                    });

                                    foreach (ClsTypeGroupData m in objClsTypeGroupParsing.activities)
                                    {
                                        lstTypeVD.Add(new VisualPanelData
                                        {

                                            strId = m.id,
                                            strName = m.name,
                                            strImagePath = CommonStaticData.strImagePath + "type.png"

                                        });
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
                        // Runs on the worker thread whether the fetch succeeded or failed.
                        if (evtShowProgress != null)
                        {
                            evtShowProgress(false, null);
                        }

                        // Chains the group fetch so groups always load after types. That fetch
                        // raises its own progress-on event and starts another worker thread.
                        GetGroupsSchedule();
                    }
                });

                // A background thread does not keep the process alive when the application exits.
                obThread.IsBackground = true;
                obThread.Start();
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }


        }

        /// <summary>
        /// Works like GetTypesSchedule but requests "groups" and adds no leading "none" entry. It
        /// fills lstGroupVD from a worker thread and raises the progress events on both threads.
        /// </summary>
        public void GetGroupsSchedule()
        {
            try
            {
                if (evtShowProgress != null)
                {
                    evtShowProgress(true, null);
                }

                Thread obThread = new Thread(() =>
                {
                    try
                    {
                        string strResult = obWebServiceAPI.GetPost(strBaseURL, "groups", strSessionId);
                        if (strResult != string.Empty)
                        {
                            ClsTypeGroupParsing objClsTypeGroupParsing = (ClsTypeGroupParsing)
                                obWebServiceAPI.GetServiceResponse(strResult, typeof(ClsTypeGroupParsing));
                            if (objClsTypeGroupParsing != null)
                            {
                                // The old groups are dropped only when a response was parsed. An
                                // empty result keeps them.
                                if (lstGroupVD != null)
                                {
                                    lstGroupVD.Clear();
                                }
                                else
                                {
                                    lstGroupVD = new List<VisualPanelData>();
                                }

                                if (objClsTypeGroupParsing.status == 1)
                                {

                                    foreach (ClsTypeGroupData m in objClsTypeGroupParsing.groups)
                                    {
                                        lstGroupVD.Add(new VisualPanelData
                                        {

                                            strId = m.id,
                                            strName = m.name,
                                            strImagePath = CommonStaticData.strImagePath + "type.png"

                                        });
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
                        if (evtShowProgress != null)
                        {
                            evtShowProgress(false, null);
                        }
                    }
                });

                obThread.IsBackground = true;
                obThread.Start();
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }


        }

        /// <summary>
        /// This method get schedules based on selected month and year.
        /// </summary>
        /// <param name="strMy"></param>
        /// <param name="blUpdateMonthYearCmb"></param>
        /// <param name="intInternet"></param>
        /// <returns></returns>
        public bool GetSchedulesListFromServer(string strMy, string strStatus,
            bool blUpdateMonthYearCmb, int intInternet, string strSelectedMonth, int intSelectedYear, ComboBox MonthCmBx = null, ComboBox YearCmb = null, Dispatcher dispatcher = null)
        {

            // The response flag is not changed anywhere in this method.
            bool blResponse = false;
            try
            {

                string strURL = strBaseURL;
                // This local instance sends the request, while HandleResponse parses the result
                // with the instance held in the field.
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                // Zero means offline: no request is made, and only the pending queue items are
                // laid over whatever days are already loaded.
                if (intInternet != 0)
                {
                    string strResult = string.Empty;
                    // The call runs synchronously on the calling thread. The parameters are sent
                    // as name and value pairs: month-year code, status, ref id, data type, group
                    // filter and activity type.
                    strResult = obWebServiceAPI.GetPost(strURL, "schedule", strSessionId, "my", strMy,
                        "status", strStatus, "ref", strIdType, "type", strDataType, "group", strSuperParentId, "activity", strActivtyTypeId);
                    // The dispatcher, MonthCmBx and YearCmb must not be null on this path, because
                    // HandleResponse updates the combo boxes through the dispatcher.
                    HandleResponse(strResult, blUpdateMonthYearCmb, MonthCmBx, YearCmb, intSelectedYear, strSelectedMonth, dispatcher);
                }
                else
                {
                    AddQueueSchedulesAtTopOfList();
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }

            return blResponse;
        }


        /// <summary>
        /// This method get schedules based on selected month and year.
        /// </summary>
        /// <param name="strMy"></param>
        /// <param name="blUpdateMonthYearCmb"></param>
        /// <returns></returns>
        public bool GetSchedulesListFromServerUsingAssistant(string strMy, string strStatus,
            bool blUpdateMonthYearCmb, string strSelectedMonth, int intYear)
        {

            bool blResponse = false;
            try
            {

                // Sends the same parameters as the direct request, but through the assistant,
                // which carries out the call and the response handling itself.
                AssistantData objAssistantData = new AssistantData("schedule", "schedule", "schedule", null, null, "");

                objAssistantData.parameters.Add("my", strMy);
                objAssistantData.parameters.Add("status", strStatus);
                objAssistantData.parameters.Add("ref", strIdType);
                objAssistantData.parameters.Add("type", strDataType);
                objAssistantData.parameters.Add("group", strSuperParentId);
                objAssistantData.parameters.Add("activity", strActivtyTypeId);

                // Values the response handler needs but the service does not get. They travel as
                // strings, so the bool becomes "True" or "False" and the year its decimal text.
                objAssistantData.nonParameters = new Dictionary<string, string>();
                objAssistantData.nonParameters.Add("blUpdateMonthYearCmb", blUpdateMonthYearCmb.ToString());
                objAssistantData.nonParameters.Add("strSelectedMonth", strSelectedMonth);
                objAssistantData.nonParameters.Add("intYear", intYear.ToString());

                obAssistantLogic.AddAPIInAssitant(objAssistantData, false, false, false);
                // Called right after the request is handed to the assistant, so pending queue
                // items are laid over the days as they are at that moment.
                AddQueueSchedulesAtTopOfList();


            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }

            return blResponse;
        }

        /// <summary>
        /// Parses a schedule response, rebuilds the month and year boxes on the UI thread when
        /// needed, appends the returned activities to their days and finally lays the queue items
        /// over them. dispatcher.Invoke blocks until the UI work has finished.
        /// </summary>
        public void HandleResponse(string strResult, bool blUpdateMonthYearCmb, ComboBox MonthCmBx, ComboBox YearCmb, int intSelectedYear, string strSelectedMonth, Dispatcher dispatcher)
        {
            try
            {
                // Three outcomes: a parsed response, a response that fails to parse, and an empty
                // result. The last two only fill the combo boxes with the default year range.
                if (strResult != string.Empty)
                {
                    SchedulesParsingData
                        obSchedulesParsingData = (SchedulesParsingData)
                        obWebServiceAPI.GetServiceResponse(strResult,
                    typeof(SchedulesParsingData));
                    if (obSchedulesParsingData != null)
                    {
                        dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {
                                try
                                {
                                    // The boxes are rebuilt when the caller asks for it or when
                                    // either box is empty, so a first load always fills them.
                                    if ((blUpdateMonthYearCmb || MonthCmBx.Items.Count == 0) ||
                                        YearCmb.Items.Count == 0)
                                    {
                                        // A year bound of zero means the service sent none. The
                                        // fallback range starts at 2014 and ends five years after
                                        // the current year.
                                        if (obSchedulesParsingData.yearfrom == 0)
                                        {
                                            obSchedulesParsingData.yearfrom = 2014;
                                        }
                                        if (obSchedulesParsingData.yearto == 0)
                                        {
                                            obSchedulesParsingData.yearto = DateTime.Now.Year + 5;
                                        }
                                        AddMonthYearAccServer(MonthCmBx, YearCmb,
                                            obSchedulesParsingData.yearfrom,
                                            obSchedulesParsingData.yearto);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }
                            }));


                        // Activities are added to the existing day lists, which are not cleared
                        // here. Calling this twice for the same month without rebuilding the days
                        // therefore duplicates them.
                        if (obSchedulesParsingData.status == 1)
                        {
                            foreach (Activity ob in
                            obSchedulesParsingData.list)
                            {
                                // An activity whose date has no day entry in lstSchedules is still
                                // marked live but is not stored anywhere.
                                schedule objSchedule =
                                    lstSchedules.Find(k => k.strDate == ob.date);
                                ob.strQueueStatus = "live";
                                // dated joins the selected year, the month text, the day and the
                                // time. For example, year Y, month "03", date "07" and time
                                // "10:30" give "Y-03-07 10:30", and the month text is used exactly
                                // as the caller passed it.
                                ob.dated = intSelectedYear.ToString() + "-"
                                           + strSelectedMonth + "-" + ob.date + " "
                                           + ob.time;
                                if (objSchedule != null)
                                    objSchedule.lstDateActivity.Add(ob);
                            }
                        }

                    }
                    else
                    {
                        // A result that fails to parse still leaves the boxes usable with the
                        // default year range.
                        dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {
                                try
                                {
                                    if ((blUpdateMonthYearCmb || MonthCmBx.Items.Count == 0) ||
                                        YearCmb.Items.Count == 0)
                                    {
                                        AddMonthYearAccServer(MonthCmBx, YearCmb, 2014,
                                            DateTime.Now.Year + 5);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }
                            }));



                    }
                }
                else
                {
                    // An empty result is handled the same way as a result that fails to parse.
                    dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {
                                try
                                {
                                    if ((blUpdateMonthYearCmb || MonthCmBx.Items.Count == 0) ||
                                        YearCmb.Items.Count == 0)
                                    {
                                        AddMonthYearAccServer(MonthCmBx, YearCmb, 2014,
                                            DateTime.Now.Year + 5);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }

                            }));

                }




                // Runs after every outcome, unless an exception is thrown earlier, so pending
                // local changes are never hidden by a fresh load.
                AddQueueSchedulesAtTopOfList();


            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// This method delete selected schedule.
        /// </summary>
        /// <param name="obRefSchedule"></param>
        /// <param name="obQueueLogic"></param>
        public bool DeleteScheduleLogic(Activity obRefSchedule, ClsQueueLogic obQueueLogic)
        {
            bool blResult = false;
            try
            {

                if (obCommonFun.GetInternetValue() != 0)
                    blResult = DeleteScheduleFromServer(obRefSchedule.id);

            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }

            return blResult;

        }



        /// <summary>
        /// Count the number of schedules
        /// </summary>
        /// <param name="txt"></param>
        public void UpdateActivitiesCount(TextBlock txt, int intCount)
        {
            try
            {
                txt.Text = intCount == 0 ? "No Activities" : intCount > 1 ? intCount + " Activities" : intCount + " Activity";
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException) { throw ex; }
            }
        }

        /// <summary>
        /// Count the number of schedules
        /// </summary>
        /// <param name="txt"></param>
        public void UpdateActivitiesCount(TextBlock txt)
        {
            try
            {
                int intCount = 0;
                foreach (schedule obschedule in lstSchedules)
                {
                    intCount = intCount + obschedule.lstDateActivity.Count;
                }
                txt.Text = intCount == 0 ? "No Activities" : intCount > 1 ? intCount + " Activities" : intCount + " Activity";
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException) { throw ex; }
            }
        }

        /// <summary>
        /// This method update time dropbox.
        /// </summary>
        /// <param name="SelectedDate"></param>
        /// <param name="HourCmb"></param>
        /// <param name="MinCmb"></param>
        /// <param name="HourDCmb"></param>
        /// <param name="MinDCmb"></param>
        public void UpdateTimeDropDown(DateTime? SelectedDate, System.Windows.Controls.ComboBox HourCmb, System.Windows.Controls.ComboBox MinCmb, System.Windows.Controls.ComboBox HourDCmb, System.Windows.Controls.ComboBox MinDCmb)
        {
            try
            {

                System.DateTime obCurDateTime = System.DateTime.Now;

                int intMinHR = 0;
                int intMaxHR = 23;
                int intMinMin = 0;
                int intMaxMin = 59;

                int intMinHRD = 0;
                int intMaxHRD = 24;
                int intMinMinD = 0;
                int intMaxMinD = 59;
                int intInterval = intMinIntervalForApp;

                // The boxes are cleared first, so repeated calls do not append a second set of
                // values.
                HourCmb.Items.Clear();
                MinCmb.Items.Clear();
                HourDCmb.Items.Clear();
                MinDCmb.Items.Clear();

                AddMinMaxItemToComboBox(intMinHR, intMaxHR, HourCmb, 1);
                AddMinMaxItemToComboBox(intMinMin, intMaxMin, MinCmb, intInterval);
                AddMinMaxItemToComboBox(intMinHRD, intMaxHRD, HourDCmb, 1);
                AddMinMaxItemToComboBox(intMinMinD, intMaxMinD, MinDCmb, intInterval);
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }
        }

        /// <summary>
        /// This method add item in  combo box in rang.
        /// </summary>
        /// <param name="intMin"></param>
        /// <param name="intMax"></param>
        /// <param name="cmb"></param>
        /// <param name="intInterval"></param>
        private void AddMinMaxItemToComboBox(int intMin, int intMax, System.Windows.Controls.ComboBox cmb, int intInterval = 1)
        {
            try
            {
                for (int intCount = intMin; intCount <= intMax; intCount = intCount + intInterval)
                {
                    cmb.Items.Add(intCount);
                }
                cmb.SelectedIndex = 0;
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }

        }

        /// <summary>
        /// Maps the selected abbreviation to a month number, for example "Mar" to 3. A value not in
        /// strArrMonth makes IndexOf return -1 and gives 0. An empty box falls back to the current
        /// month, and a null selection throws, since nothing here catches it.
        /// </summary>
        public int GetSelectedMonth(ComboBox MonthCmb)
        {
            if (MonthCmb.Items.Count > 0)
            {
                return Array.IndexOf(strArrMonth, MonthCmb.SelectedValue.ToString()) + 1;
            }
            else
            {
                return DateTime.Now.Month;
            }
        }

        /// <summary>
        /// Parses the selected year item. An empty box falls back to the current year, and a
        /// missing selection throws, since nothing here catches it.
        /// </summary>
        public int GetSelectedYear(ComboBox YearCmb)
        {
            if (YearCmb.Items.Count > 0)
            {
                return int.Parse(YearCmb.SelectedValue.ToString());
            }
            else
            {
                return DateTime.Now.Year;
            }
        }

        /// <summary>
        /// Builds the MMyy code sent as the "my" parameter: "Mar" with 2021 gives "03" plus "21",
        /// that is "0321". Only the month box is checked for items, so the year box must also hold
        /// a selection with at least four characters. An exception not rethrown leaves the result
        /// as "".
        /// </summary>
        public string GetSelectedMY(ComboBox MonthCmb, ComboBox YearCmb)
        {
            string strMy = "";
            try
            {
                if (MonthCmb.Items.Count > 0)
                {
                    int intM = Array.IndexOf(strArrMonth, MonthCmb.SelectedValue.ToString()) + 1;
                    string strNewM = intM < 10 ? "0" + intM : intM + "";
                    string strY = YearCmb.SelectedValue.ToString().Substring(2, 2);
                    strMy = strNewM + strY;
                }
                else
                    strMy = DateTime.Now.ToString("MMyy");

            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }
            return strMy;
        }

        /// <summary>
        /// Rebuilds both boxes, with the twelve months and the years intStartYear to intEndYear
        /// inclusive, and selects the current month and year. When the current year lies outside
        /// the range, the first year is selected.
        /// </summary>
        public void AddMonthYearAccServer(ComboBox MonthCmb, ComboBox YearCmb, int intStartYear, int intEndYear)
        {
            try
            {
                // The abbreviation comes from the current culture. If it matches none of the
                // entries in strArrMonth, the month index stays 0 and "Jan" is selected.
                string strSelectecMonth = DateTime.Now.ToString("MMM");
                int intYear = int.Parse(DateTime.Now.ToString("yyyy"));
                int intSelectedMonthIndex = 0, intSelectedYear = 0;
                MonthCmb.Items.Clear();
                YearCmb.Items.Clear();

                for (int intCount = 0; intCount < strArrMonth.Length; intCount++)
                {
                    string str = strArrMonth[intCount];
                    if (str == strSelectecMonth)
                        intSelectedMonthIndex = intCount;
                    MonthCmb.Items.Add(str);
                }

                for (int intCount = intStartYear; intCount <= intEndYear; intCount++)
                {
                    YearCmb.Items.Add(intCount);
                    if (intYear == intCount)
                        intSelectedYear = YearCmb.Items.Count - 1;
                }

                YearCmb.SelectedIndex = intSelectedYear;
                MonthCmb.SelectedIndex = intSelectedMonthIndex;
                // Clears the static startup flag for all instances once the boxes are filled.
                blStartUp = false;
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }
        }

        /// <summary>
        /// Extracts the day number: "7" or "07" gives 7, and "2021-03-07" splits on '-' and takes
        /// the third part, giving 7. A longer string without '-' gives 0, and unparsable input
        /// either throws or returns 0, depending on blDisplayException.
        /// </summary>
        public int GetIntegerDate(string strDate)
        {
            int intDate = 0;
            try
            {
                if (!(strDate.Length > 2))
                    intDate = int.Parse(strDate);
                else
                {
                    if (strDate.Contains("-"))
                    {
                        string[] arrDate = strDate.Split('-');
                        intDate = int.Parse(arrDate[2]);
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }
            return intDate;
        }

        /// <summary>
        /// Posts the activity's server id as "ref", with strIdType as "item". This is the reverse
        /// of an add in AddInQueue, where strIdType is sent as "ref". On status "1", the local copy
        /// found by date and then id is marked "Complete", and any exception gives false.
        /// </summary>
        public bool CompleteActivity(Activity objActivity)
        {
            bool blResult = false;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResult =
                    obWebServiceAPI.GetPost(strBaseURL, "completeactivity", strSessionId,
                        "ref", objActivity.id,
                    "type", strDataType, "item", strIdType);
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> objServiceResponse =
                        obWebServiceAPI.GetServiceResponse(strResult);
                    // A response without a "status" key throws, and the catch below turns that
                    // into false.
                    blResult = objServiceResponse["status"] == "1";
                    if (blResult)
                        foreach (schedule obschedule in lstSchedules)
                        {
                            if (obschedule.strDate == objActivity.date)
                            {
                                foreach (Activity obActivityData in
                                obschedule.lstDateActivity)
                                {
                                    if (obActivityData.id == objActivity.id)
                                    {
                                        obActivityData.datastatus = "Complete";
                                        break;
                                    }
                                }
                                break;
                            }

                        }



                }

            }
            catch (Exception)
            { }

            return blResult;

        }

        /// <summary>
        /// Same flow as CompleteActivity but calls "cancelactivity" and marks the local copy
        /// "Canceled". Only the first matching day and activity are updated.
        /// </summary>
        public bool CancelActivity(Activity objActivity)
        {
            bool blResult = false;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResult =
                    obWebServiceAPI.GetPost(strBaseURL, "cancelactivity", strSessionId,
                        "ref", objActivity.id,
                    "type", strDataType, "item", strIdType);
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> objServiceResponse =
                        obWebServiceAPI.GetServiceResponse(strResult);
                    blResult = objServiceResponse["status"] == "1";
                    if (blResult)
                        foreach (schedule obschedule in lstSchedules)
                        {
                            if (obschedule.strDate == objActivity.date)
                            {
                                foreach (Activity obActivityData in
                                obschedule.lstDateActivity)
                                {
                                    if (obActivityData.id == objActivity.id)
                                    {
                                        obActivityData.datastatus = "Canceled";
                                        break;
                                    }
                                }
                                break;
                            }

                        }



                }

            }
            catch (Exception)
            { }

            return blResult;

        }

        /// <summary>
        /// Same flow as CompleteActivity but calls "draftactivity" and marks the local copy
        /// "Draft".
        /// </summary>
        public bool DraftActivity(Activity objActivity)
        {
            bool blResult = false;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResult =
                    obWebServiceAPI.GetPost(strBaseURL, "draftactivity", strSessionId,
                        "ref", objActivity.id,
                    "type", strDataType, "item", strIdType);
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> objServiceResponse =
                        obWebServiceAPI.GetServiceResponse(strResult);
                    blResult = objServiceResponse["status"] == "1";
                    if (blResult)
                        foreach (schedule obschedule in lstSchedules)
                        {
                            if (obschedule.strDate == objActivity.date)
                            {
                                foreach (Activity obActivityData in
                                obschedule.lstDateActivity)
                                {
                                    if (obActivityData.id == objActivity.id)
                                    {
                                        obActivityData.datastatus = "Draft";
                                        break;
                                    }
                                }
                                break;
                            }

                        }



                }

            }
            catch (Exception)
            { }

            return blResult;

        }


        /// <summary>
        /// Same flow as CompleteActivity but calls "approveactivity". It marks the local copy
        /// "Active", the same status a queued addition is given.
        /// </summary>
        public bool ApproveActivity(Activity objActivity)
        {
            bool blResult = false;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResult =
                    obWebServiceAPI.GetPost(strBaseURL, "approveactivity", strSessionId,
                        "ref", objActivity.id,
                    "type", strDataType, "item", strIdType);
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> objServiceResponse =
                        obWebServiceAPI.GetServiceResponse(strResult);

                    blResult = objServiceResponse["status"] == "1";
                    if (blResult)
                        foreach (schedule obschedule in lstSchedules)
                        {
                            if (obschedule.strDate == objActivity.date)
                            {
                                foreach (Activity obActivityData in
                                obschedule.lstDateActivity)
                                {
                                    if (obActivityData.id == objActivity.id)
                                    {
                                        obActivityData.datastatus = "Active";
                                        break;
                                    }
                                }
                                break;
                            }

                        }



                }

            }
            catch (Exception)
            { }

            return blResult;

        }



        /// <summary>
        /// Loads a single activity by its server id. It returns null when the result is empty, the
        /// parse fails or the status is not 1. groupid and verify are not filled, and the new
        /// object is not added to lstSchedules.
        /// </summary>
        public Activity GetSelectedActivity(string strRef)
        {
            Activity obResult = null;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResponse = obWebServiceAPI.GetPost(strBaseURL, "activity", strSessionId, "ref", strRef);
                if (strResponse != string.Empty)
                {


                    SelectedSchedule objSelectedSchedule = (SelectedSchedule)
                        obWebServiceAPI.GetServiceResponse(strResponse, typeof(SelectedSchedule));
                    if (objSelectedSchedule != null)
                    {
                        if (objSelectedSchedule.status == 1)
                        {
                            // "yes" in pin becomes true and anything else false. dated here is
                            // only the date and time joined by a space, without the year-month
                            // prefix HandleResponse builds.
                            obResult = new Activity
                            {
                                datastatus = objSelectedSchedule.activitystatus,
                                intDownloaded = 0,
                                updated = objSelectedSchedule.updated,
                                id = strRef,
                                created = objSelectedSchedule.created,
                                description = objSelectedSchedule.description,
                                name = objSelectedSchedule.name,
                                strQueueStatus = "live",
                                isPin = objSelectedSchedule.pin == "yes",
                                time = objSelectedSchedule.time,
                                date = objSelectedSchedule.date,
                                duration = objSelectedSchedule.duration,
                                dated = objSelectedSchedule.date + " " + objSelectedSchedule.time

                            };

                        }
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }

            return obResult;
        }


        /// <summary>
        /// Sends "deleteactivity" with the id as "ref" and returns true only on status "1". The
        /// local day lists are not changed, so the shown entry stays until the caller removes it or
        /// reloads.
        /// </summary>
        public bool DeleteScheduleFromServer(string strSelectedId)
        {
            bool blResult = false;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResult =
                    obWebServiceAPI.GetPost(strBaseURL, "deleteactivity", strSessionId,
                        "ref", strSelectedId,
                    "type", strDataType, "item", strIdType);
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> objServiceResponse =
                        obWebServiceAPI.GetServiceResponse(strResult);
                    if (objServiceResponse["status"] == "1")
                    {
                        blResult = true;
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }
            return blResult;
        }

        /// <summary>
        /// Sends the same request as CompleteActivity but leaves lstSchedules unchanged, and
        /// reports only whether the status was "1".
        /// </summary>
        public bool CompleteScheduleFromServer(string strSelectedId)
        {
            bool blResult = false;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResult =
                    obWebServiceAPI.GetPost(strBaseURL, "completeactivity", strSessionId,
                        "ref",
                    strSelectedId, "type", strDataType, "item", strIdType);
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> objServiceResponse =
                        obWebServiceAPI.GetServiceResponse(strResult);
                    if (objServiceResponse["status"] == "1")
                    {
                        blResult = true;
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }

            return blResult;
        }

        /// <summary>
        /// Sends the same request as ApproveActivity without changing any local entry, and returns
        /// true only on status "1".
        /// </summary>
        public bool ApproveScheduleFromServer(string strSelectedId)
        {
            bool blResult = false;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResult =
                    obWebServiceAPI.GetPost(strBaseURL, "approveactivity", strSessionId,
                        "ref",
                    strSelectedId, "type", strDataType, "item", strIdType);
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> objServiceResponse =
                        obWebServiceAPI.GetServiceResponse(strResult);
                    if (objServiceResponse["status"] == "1")
                    {
                        blResult = true;
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }

            return blResult;
        }

        /// <summary>
        /// Sends the same request as DraftActivity without changing any local entry, and returns
        /// true only on status "1".
        /// </summary>
        public bool DraftScheduleFromServer(string strSelectedId)
        {
            bool blResult = false;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                string strResult =
                    obWebServiceAPI.GetPost(strBaseURL, "draftactivity", strSessionId,
                        "ref",
                    strSelectedId, "type", strDataType, "item", strIdType);
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> objServiceResponse =
                        obWebServiceAPI.GetServiceResponse(strResult);
                    if (objServiceResponse["status"] == "1")
                    {
                        blResult = true;
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) { throw; }
            }

            return blResult;
        }
    }

    #endregion
    #endregion
}
