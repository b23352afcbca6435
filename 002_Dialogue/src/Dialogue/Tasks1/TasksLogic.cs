/*
 * Keeps the task list of the Dialogue tasks panel in step with the server and with a local
 * outgoing queue. Lists are loaded either by a direct "tasks" post or through the assistant, and
 * pending queue entries are then laid over the result: queued adds become placeholder rows at the
 * top, and queued edits are copied onto the matching rows. New and edited tasks become queue
 * headers, and when the queue reports back, OnOperationResult turns placeholders into live rows or
 * marks them as errors. Delete, complete, approve, draft and single-task refresh post straight to
 * the server and then adjust the list. The network paths change lstTasks through
 * dispatcher.Invoke, and strStatusFilter decides which rows stay in view after each change.
 */
using AssistantLib.Data;
using AssistantLib.Logic;
using Dialogue.Library;
using WebServiceAPI = Dialogue.Library.WebServiceAPI;
using DialogueLibrary.Logic;
using DialogueVisualPanel;
using GalveLio.Data;
using GalveLio.Logic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;

namespace Dialogue.Tasks1
{
    /// <summary>
    /// The instance state ties the methods together. lstTasks is the bound collection that every
    /// method edits. strMemberId is sent as "ref" in list, add, delete, complete, approve and draft
    /// requests. strStatusFilter and strSearchText go out as the "status" and "text" of list
    /// requests, and strStatusFilter later decides whether an added, edited, approved or drafted
    /// row stays in view. Rows carry two states: strDataStatus, which comes from the server, and
    /// strQueueStatus, which is "queue" while a change waits to be sent, "live" once it is
    /// confirmed and "error" when the result failed.
    /// </summary>
    public class TasksLogic
    {
        //Selection Flag if multiple canot be added as new task.
        public static bool blSelection;

        /// <summary>
        /// Progress dialog messages event rising
        /// </summary>
        public event EventHandler evtShowProgressMessage;
        /// <summary>
        /// Rising Show Progress event by calling refresh and list drive 
        /// dialog functions. 
        /// </summary>
        public event EventHandler evtShowProgress;


        #region Variables

        /// <summary>
        /// Tasks List
        /// </summary>
        public ObservableCollection<DialogueVisualPanelData> lstTasks = null;

        /// <summary>
        /// Method List
        /// </summary>
        public List<DialogueVisualPanelData> lstMethod = null;

        /// <summary>
        /// Queue Logic Class
        /// </summary>
        public ClsQueueLogic objClsQueueLogic;

        /// <summary>
        /// Assistant Logic Class
        /// </summary>
        public AssistantLogic obAssistantLogic;

        /// <summary>
        /// Dialogue Common Function Class
        /// </summary>
        DialogueCommonFunction obCommonFun;

        /// <summary>
        /// Web Service API Class
        /// </summary>
        public WebServiceAPI obWebServiceAPI;

        /// <summary>
        /// Current member Id.
        /// </summary>
        public string strMemberId;

        /// <summary>
        /// Current Community Id.   
        /// </summary>
        public string strCommunityId;

        /// <summary>
        /// Page Index.
        /// </summary>
        public int intPageNumber = 1;       

        /// <summary>
        /// Searching String.
        /// </summary>
        public string strSearchText = "";

        /// <summary>
        /// Filtering Status
        /// </summary>
        public string strStatusFilter = "live";

        /// <summary>
        /// List Width
        /// </summary>
        public double dbTaskItemWidth;

        /// <summary>
        /// List Height
        /// </summary>
        public double dbTaskItemHeight;

        /// <summary>
        /// List of Removable apis
        /// </summary>
        List<string> lstRemovableApis = null;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TasksLogic" /> class.
        /// </summary>
        /// <param name="objClsQueueLogic">The object CLS queue logic.</param>
        /// <param name="obAssistantLogic">The ob assistant logic.</param>
        /// <param name="strMemberId">The string member identifier.</param>
        /// <param name="strCommunityId">The string community identifier.</param>
        public TasksLogic(ClsQueueLogic objClsQueueLogic, AssistantLogic obAssistantLogic, string strMemberId, string strCommunityId)
        {
            // Only the queue and assistant objects come from outside; the web service client and
            // the task collection are created here, so a new TasksLogic holds an empty list until
            // one of the load methods runs.
            this.objClsQueueLogic = objClsQueueLogic;
            // The shared helper is used in this class only for the internet check in
            // DeleteTaskLogic.
            obCommonFun = DialogueCommonFunction.GetInstance();
            obWebServiceAPI = new WebServiceAPI();
            lstTasks = new ObservableCollection<DialogueVisualPanelData>();

            //Assign Current Logged Member ID in secific Variable.
            this.strMemberId = strMemberId;
            this.strCommunityId = strCommunityId;
            this.obAssistantLogic = obAssistantLogic;

            // These six API names are copied into each assistant request that
            // GetTasksListFromServerUsingAssistance builds, as lstOtherRemovableAPIs.
            lstRemovableApis = new List<string>();
            lstRemovableApis.Add("cases");
            lstRemovableApis.Add("notes");
            lstRemovableApis.Add("files");
            lstRemovableApis.Add("schedule");
            lstRemovableApis.Add("times");
            lstRemovableApis.Add("timeaccounts");
            // Two method choices with ids "multiple" and "single" and no images; the list is built
            // once here and nothing else in this class changes it.
            lstMethod = new List<DialogueVisualPanelData>();
            lstMethod.Add(new DialogueVisualPanelData() { strId = "multiple", strName = "Multiple", strImagePath = "" });
            lstMethod.Add(new DialogueVisualPanelData() { strId = "single", strName = "Single", strImagePath = "" });
        }

        #endregion Constructor

        #region Dialogue.Logic Library Functionilaty

        /// <summary>
        /// Create Status filter List
        /// </summary>
        /// <returns></returns>
        public List<DialogueVisualPanelData> CreateStatusFilterList()
        {
            // Each strId is a raw status value of the kind strStatusFilter is compared with in
            // this class ("live", "active", "draft"), while strName is only the label, so
            // "complete" is shown as Archived and "inactive" as Deleted.
            List<DialogueVisualPanelData> lstVisualData = new List<DialogueVisualPanelData>();

            try
            {
                // "live" is also the default of strStatusFilter, and several methods here treat it
                // as a view that keeps rows of any data status.
                lstVisualData.Add(new DialogueVisualPanelData() { strId = "live", strName = "Live", strImagePath = DialogueLibCommonStaticData.strImagePath + "live.png" });
                lstVisualData.Add(new DialogueVisualPanelData() { strId = "active", strName = "Active", strImagePath = DialogueLibCommonStaticData.strImagePath + "active.png" });
                lstVisualData.Add(new DialogueVisualPanelData() { strId = "draft", strName = "Draft", strImagePath = DialogueLibCommonStaticData.strImagePath + "drafts.png" });
                // The image file names do not follow the ids ("completes.png" for "complete"), so
                // renaming an id does not rename its image.
                lstVisualData.Add(new DialogueVisualPanelData() { strId = "complete", strName = "Archived", strImagePath = DialogueLibCommonStaticData.strImagePath + "completes.png" });
                lstVisualData.Add(new DialogueVisualPanelData() { strId = "inactive", strName = "Deleted", strImagePath = DialogueLibCommonStaticData.strImagePath + "inactive.png" });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            // A new list is built on each call, so a caller can change its copy without affecting
            // other callers.
            return lstVisualData;

        }

        /// <summary>
        /// Create Sort List
        /// </summary>
        /// <returns></returns>
        public List<DialogueVisualPanelData> CreateSortList()
        {
            // Sort choices by name or status; as with the filter list, a fresh list is returned on
            // each call.
            List<DialogueVisualPanelData> lstVisualData = new List<DialogueVisualPanelData>();

            try
            {
                lstVisualData.Add(new DialogueVisualPanelData() { strId = "name", strName = "Name", strImagePath = "" });
                lstVisualData.Add(new DialogueVisualPanelData() { strId = "status ", strName = "Status ", strImagePath = "" });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lstVisualData;
        }

        /// <summary>
        /// This method will update the Task count from Assistantion.
        /// </summary>
        /// <param name="txt">The text.</param>
        /// <param name="intCount">The integer count.</param>
        public void UpdateTaskCount(TextBlock txt, int intCount)
        {
            try
            {
                // A count of zero gives the bare label "Tasks". Both non-zero branches build the
                // same text, so any other count, for example 3, gives "Tasks [3]".
                txt.Text = intCount == 0 ? "Tasks" : intCount > 1 ? "Tasks [" + intCount.ToString() + "]" : "Tasks [" + intCount.ToString() + "]";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion Dialogue.Logic Library Functionilaty

        #region Tasks UI Operation Functionality

        #region Event of Add New Task of Context Menu in List of Task

        #region events

        /// <summary>
        /// Handle the result from server of add ,edit functionality using queue.
        /// Update In Server.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="dispatcher"></param>
        public TasksParsingData1 OnOperationResult(ClsQResultArgs e, Dispatcher dispatcher)
        {
            // Stays null when the queue supplied no result text, and it is returned either way so
            // the caller can read the parsed reply.
            TasksParsingData1 obTaskParsingData = null;
            try
            {
                // A null result string short-circuits to null, and the steps below then treat the
                // operation as failed for every matching row.
                obTaskParsingData = e.strResult != null ? obWebServiceAPI.GetServiceResponse(e.strResult, typeof(TasksParsingData1)) as TasksParsingData1 : null;
                // There are two paths. The first takes every non-verify result and the verify
                // results of non-add operations, and it matches rows by verify id. The second
                // takes verify results of adds and reconciles a queued placeholder with a row that
                // may already be live under the server id.
                if (!e.IsVerify || (e.IsVerify && e.objClsHeaderQueue.strOperation != "add"))
                {
                    // The delegates below capture this variable through the closure. Once the
                    // first matching row takes the first server task, the value 1 stays set for
                    // the later passes of the loop.
                    int intIndex = 0;
                    // The loop runs over a snapshot because the delegates, which Invoke runs
                    // synchronously, insert into and remove from lstTasks during the loop;
                    // enumerating the collection itself would fail after its first change.
                    foreach (DialogueVisualPanelData objTask in new List<DialogueVisualPanelData>(lstTasks))
                    {
                        // Several rows can share one verify id, because AddTaskFromMessage gives
                        // every line of a message the same id, so a single add result reaches each
                        // of them here.
                        if (objTask.strVerify == e.objClsHeaderQueue.strVerifyId)
                        {
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                          {
                              try
                              {
                                  if (intIndex == 1 && e.objClsHeaderQueue.strOperation == "add")
                                  {
                                      // the server's tasks of this add are shown already: drop the further placeholder
                                      lstTasks.Remove(objTask);
                                      return;
                                  }
                                  // A null parse, a status other than 1, or an add reply without a
                                  // list all set the row to "error" rather than removing it, so it
                                  // stays in the list in that state.
                                  if (obTaskParsingData != null)
                                  {
                                      if (obTaskParsingData.status == 1)
                                      {
                                          // On success the row is confirmed: it becomes live, its
                                          // context menu is enabled, and the server's datastatus
                                          // replaces the local one only when the reply carries
                                          // one.
                                          objTask.strQueueStatus = "live";
                                          objTask.blContextMenu = true;
                                          objTask.strDataStatus = obTaskParsingData.datastatus != null ? obTaskParsingData.datastatus : objTask.strDataStatus;
                                          if (e.objClsHeaderQueue.strOperation == "add")
                                          {
                                              if (obTaskParsingData.list != null)
                                              {
                                                  // Example: a reply listing T1, T2 and T3 for one
                                                  // placeholder fills the placeholder with T1 and sets
                                                  // intIndex to 1. T2 and then T3 are inserted at
                                                  // index 0 as new live rows, so T3 ends up above T2.
                                                  foreach (TaskData s in obTaskParsingData.list)
                                                  {
                                                      if (intIndex == 0)
                                                      {
                                                          // Here the placeholder's time-based id is replaced
                                                          // by the server id, which later delete requests send
                                                          // as "item" and edit requests send as "ref".
                                                          objTask.strName = s.name;
                                                          objTask.strId = s.id;
                                                          objTask.strMeta = s.scheduled;
                                                          intIndex = 1;

                                                      }
                                                      else
                                                      {
                                                          // Create new String
                                                          DialogueVisualPanelData obTasks = new DialogueVisualPanelData()
                                                          {
                                                              strId = s.id,
                                                              strName = s.name,
                                                              strText = "",
                                                              strMeta = s.scheduled,
                                                              strMessageCounter = "",
                                                              strType = objTask.strType,
                                                              strCommunityId = objTask.strCommunityId,
                                                              strDataStatus = objTask.strDataStatus,
                                                              strQueueStatus = "live",
                                                              blMetaColor = true,
                                                              blContextMenu = true,
                                                          };
                                                          // Insert it in list.
                                                          lstTasks.Insert(0, obTasks);
                                                      }
                                                  }
                                              }
                                              else
                                              {
                                                  // An add reply with status 1 but no list still fails
                                                  // the row.
                                                  objTask.strQueueStatus = "error";
                                              }
                                          }
                                          else
                                          {
                                              // For any operation other than add, the reply's id
                                              // is overwritten with the "ref" that was sent in the
                                              // queued request. For edits that is the task's own
                                              // id, so the returned object tells the caller which
                                              // task was changed.
                                              obTaskParsingData.id = e.objClsHeaderQueue.objHashMapData["ref"];
                                          }
                                      }
                                      else
                                      {
                                          objTask.strQueueStatus = "error";
                                      }
                                  }
                                  else
                                  {
                                      objTask.strQueueStatus = "error";
                                  }
                              }
                              catch (Exception ex)
                              {
                                  Console.WriteLine(ex.StackTrace);
                              }
                          }));
                        }
                    }
                }
                else
                {
                    // objQ is the placeholder still waiting under this verify id, and objMain is a
                    // row that is already live under the server id named in the reply.
                    DialogueVisualPanelData objQ = null;
                    DialogueVisualPanelData objMain = null;

                    // This loop only reads, so it runs over lstTasks itself; all changes happen
                    // afterwards in one Invoke.
                    foreach (DialogueVisualPanelData objTask in lstTasks)
                    {
                        if (objTask.strVerify == e.objClsHeaderQueue.strVerifyId && objTask.strQueueStatus == "queue")
                        {
                            objQ = objTask;
                            // The search stops at the placeholder when the live row is already
                            // known, or when there is no parsed reply and therefore no server id
                            // to look for.
                            if (objMain != null || obTaskParsingData == null) { break; }
                        }
                        else if (obTaskParsingData != null && objTask.strId == obTaskParsingData.id && objTask.strQueueStatus == "live")
                        {
                            objMain = objTask;
                            // The search stops once both rows are found; otherwise it keeps
                            // scanning for the one still missing.
                            if (objQ != null) { break; }
                        }
                    }
                    dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        try
                        {
                            // If neither row was found nothing changes. A placeholder without a
                            // parsed reply becomes "error".
                            if (objMain == null)
                            {
                                // Have only Que message of Add functionality then convert que to live and add in live list.
                                if (objQ != null && obTaskParsingData == null)
                                {
                                    objQ.strQueueStatus = "error";
                                }
                                else if (objQ != null)
                                {
                                    objQ.strQueueStatus = "live";
                                    objQ.strId = obTaskParsingData.id;
                                    objQ.strDataStatus = obTaskParsingData.datastatus;
                                }
                            }
                            else
                            {
                                // When the task is already live under its server id, the
                                // placeholder duplicates it and is dropped.
                                if (objQ != null)
                                {
                                    //Remove Que Message Data.
                                    lstTasks.Remove(objQ);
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
            // The value is returned even if a step above threw, because the outer catch ignores
            // the exception; the caller then gets whatever was parsed before the failure.
            return obTaskParsingData;
        }

        #endregion events

        /// <summary>
        /// Add in list from different tasks, message.
        /// </summary>
        /// <param name="objTaskdata"></param>
        public void AddTaskinList(DialogueVisualPanelData objTaskdata, bool blAddQueue, bool blAddOperation,bool isInsertAtZero)
        {
            try
            {
                // On this path the row is only displayed: it is appended, or put first when
                // isInsertAtZero is set. strStatusFilter is not checked and nothing is queued.
                if (!blAddQueue)
                {
                    if (!isInsertAtZero)                   
                      lstTasks.Add(objTaskdata);
                    else
                        lstTasks.Insert(0 ,objTaskdata);
                }
                else
                {
                    // A queued row is shown only when its lowercased data status equals the
                    // filter, or, for an add, when the filter is "live". For example, an "Active"
                    // add is shown under "live" and "active" but is only queued under "draft".
                    if (strStatusFilter == objTaskdata.strDataStatus.ToLower()
                        || (strStatusFilter == "live" && blAddOperation))
                    {
                        lstTasks.Insert(0, objTaskdata);
                    }

                    // The row is queued whether or not it was shown, so the server still receives
                    // the change.
                    AddTaskinQueue(objTaskdata, blAddOperation);
                }
                // Raised with a null sender and null arguments on every path, including the plain
                // insert, so listeners cannot tell which row changed.
                if (evtShowProgressMessage != null)
                {
                    evtShowProgressMessage(null, null);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates a new task in Logic and UI layer.
        /// </summary>
        /// <param name="obNewMessageDetails">The ob new message details.</param>
        public void AddTaskFromMessage(NewMessageDetails1 obNewMessageDetails)
        {
            try
            {
                // The whole message is cleaned first, with no length limit and no default name. A
                // message made only of spaces, tags or the removed character references becomes
                // empty and is refused below.
                string strFinalStr = GetTextWithoutFormatedText(obNewMessageDetails.tx, "", 0, false);
                if (strFinalStr.Length > 0)
                {
                    // Splits on every kind of line break and keeps empty entries, which the loop
                    // below skips.
                    string[] strArrMessageList = strFinalStr.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                    // One id built from the current time down to milliseconds is used by every
                    // line of this message as both strId and strVerify. This shared id lets
                    // OnOperationResult match all the placeholders to the single queued add.
                    string strId = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                    // The same time fills both halves of strType, which loaded rows fill as
                    // "created| updated".
                    string strDateTime = DateTime.Now.ToString("d-MMM-yy HH:mm");
                    bool blIsFirst = true;

                    // Create Recidents Add new task.
                    List<DialogueVisualPanelData> lstResidents = new List<DialogueVisualPanelData>();
                    // Incoming messages use their own id. Outgoing ones use it only when
                    // blUpdateMsgCode is set and otherwise use strSentMsgCode. When the chosen
                    // value is non-empty, AddTaskinQueue sends it as "item" with start and end
                    // instead of the text.
                    string strMessageId = obNewMessageDetails.io == "in"? obNewMessageDetails.id: obNewMessageDetails.blUpdateMsgCode?obNewMessageDetails.id: obNewMessageDetails.strSentMsgCode;
                    // Lines are taken from last to first and each is later inserted at index 0, so
                    // they end up at the top in their original order; lines A, B, C are built as
                    // C, B, A and shown as A, B, C.
                    for (int i = strArrMessageList.Length - 1; i >= 0; i--)
                    {
                        string strMesStr = strArrMessageList[i];
                        if (strMesStr.Length > 0)
                        {

                            // Each name is kept to one line and, although 100 is passed, cut to 50
                            // characters. A line that cleans down to nothing is named "New task".
                            string strTaskName = GetTextWithoutFormatedText(strMesStr, "New task", 100, true);
                            DialogueVisualPanelData objTaskData = new DialogueVisualPanelData()
                            {
                                strId = strId,
                                strVerify = strId,
                                strMessageId = strMessageId,
                                strName = strTaskName,
                                strText = strMesStr,
                                strMeta = obNewMessageDetails.dt,
                                strMessageCounter = "",
                                strType = strDateTime + "| " + strDateTime,
                                strCommunityId = obNewMessageDetails.co,
                                strDataStatus = "Active",
                                strQueueStatus = "queue",
                                blMetaColor = true,
                                blContextMenu = false
                            };
                            // The "queue" status and the disabled context menu mark these rows as
                            // placeholders until the server answers.
                            lstResidents.Add(objTaskData);
                        }
                    }

                    if (lstResidents.Count > 0)
                    {
                        foreach (DialogueVisualPanelData objTask in lstResidents)
                        {
                            // Only the first entry, which is the message's last non-empty line,
                            // goes through the queue; the rest are only displayed. The server
                            // therefore receives one add for the whole message, and
                            // OnOperationResult later resolves all the placeholders through the
                            // shared verify id.
                            AddTaskinList(objTask, blIsFirst, true,true);
                            blIsFirst = false;
                        }
                    }
                }
                else
                {
                    // Shown when cleaning leaves nothing, for example for a message that holds
                    // only bold tags and spaces.
                    MessageBox.Show("This Message cannot be possible to add as task.", "Dialogue");
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console; rows inserted before a failure stay in
                // the list.
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Handel if message contains Emojis and text styles
        /// </summary>
        /// <param name="strMessage"></param>
        public string GetTextWithoutFormatedText(string strMessage, string strDefaultName, int intMaxLen, bool isRemoveNewLine)
        {
            // If a step throws, the catch below ignores it and whatever strData held at that point
            // is returned.
            string strData = "";
            try
            {
                // If a length is given then make it Subtring.
                if (intMaxLen > 0)
                {
                    // Only the sign of intMaxLen matters: any positive value cuts the text to its
                    // first 50 characters, counted before tags and references are removed.
                    // Example: "<b>Buy milk</b>\nnow" has 19 characters and fits whole; the
                    // newline becomes a space and the tags are removed, giving "Buy milk now".
                    int intLen = strMessage.Length; ;
                    intLen = intLen >= 50 ? 50 : intLen;
                    strData = strMessage.Substring(0, intLen);
                }
                else
                {
                    strData = strMessage;
                }
                // Show task list on one line.
                if (isRemoveNewLine)
                {
                    // "\r\n" is replaced first, so a Windows line end becomes one space instead of
                    // two.
                    strData = strData.Replace("\r\n", " ");
                    strData = strData.Replace("\r", " ");
                    strData = strData.Replace("\n", " ");
                }

                // Remove rich text tags.
                strData = strData.Replace("<b>", "");
                // Only bold and italic tags in exactly these lowercase forms are removed; any
                // other markup stays in the text.
                strData = strData.Replace("</b>", "");
                strData = strData.Replace("<i>", "");
                strData = strData.Replace("</i>", "");

                // The loop runs only when a reference marker is present, which spares plain text
                // 56 replacements.
                if (strData.Contains("&#"))
                {
                    // Removes numeric character references written as "&#N;" for each N from
                    // 128512 through 128567; other references are left as they are.
                    for (int i = 128512; i <= 128567; i++)
                    {
                        strData = strData.Replace("&#" + i.ToString() + ";", "");

                    }
                }
                // If task have only empty spaces then
                if (strData.TrimEnd().Length == 0)
                {
                    // TrimEnd turns an all-whitespace string into an empty one, so such text is
                    // replaced by strDefaultName; any other text is returned without trimming.
                    strData = strDefaultName;
                }
            }
            catch (Exception)
            {
            }
            return strData;
        }

        /// <summary>
        /// Adds the task in queue.
        /// </summary>
        /// <param name="objTaskdata">The object taskdata.</param>
        public void AddTaskinQueue(DialogueVisualPanelData objTaskdata, bool blAddOperation)
        {
            try
            {
                // Each call builds a new header. Tasks use none of the file fields, so those are
                // left empty and the attempt count starts at zero.
                ClsHeaderQueue header = new ClsHeaderQueue();
                header.intAttempt = 0;
                header.isFileUploading = false;
                header.strFilePath = "";
                // Both strObjectId and strVerifyId carry the row's verify id, which
                // OnOperationResult and DeleteTaskLogic later use to find the row or the queue
                // entry again.
                header.strObjectId = objTaskdata.strVerify;
                header.strObjType = "task";
                header.strStatus = "queue";
                header.strVerifyId = objTaskdata.strVerify;
                header.strFileName = "";
                header.strFileSize = "";
                header.strFileType = "";

                // dicMsgData becomes objHashMapData, the parameters that are posted. Its "ref" is
                // read back by OnOperationResult for non-add results and by
                // AddQueueTasksAtTopOfList to find the edited row.
                Dictionary<string, string> dicMsgData = new Dictionary<string, string>();
                dicMsgData.Add("verify", objTaskdata.strVerify);
                if (blAddOperation)
                {
                    // For adds "ref" is the member id, while for edits it is the task id, so code
                    // that reads "ref" back as a task id does so only for non-add operations.
                    dicMsgData.Add("ref", strMemberId);
                    dicMsgData.Add("group", objTaskdata.strCommunityId);
                    dicMsgData.Add("type", "member");
                    dicMsgData.Add("list", "array");
                    // "add" is the operation value that OnOperationResult and
                    // AddQueueTasksAtTopOfList test for.
                    header.strApiName = "newtask";
                    header.strOperation = "add";


                    // Method and schedule are taken from the row as they stand; AddTaskFromMessage
                    // sets neither, so such rows send whatever values the row object holds by
                    // default.
                    dicMsgData.Add("method", objTaskdata.strMethod);
                    dicMsgData.Add("scheduled", objTaskdata.strEditSchedule);

                    // A row linked to a message sends the message id together with its intStart
                    // and intEnd values; a row without one sends its text, or "" when the text is
                    // null.
                    if (!string.IsNullOrEmpty(objTaskdata.strMessageId))
                    {
                        dicMsgData.Add("item", objTaskdata.strMessageId);
                        dicMsgData.Add("start", objTaskdata.intStart.ToString());
                        dicMsgData.Add("end", objTaskdata.intEnd.ToString());
                    }
                    else
                    {
                        dicMsgData.Add("text", objTaskdata.strText == null ? "" : objTaskdata.strText);
                    }
                }
                else
                {
                    // Edits go to "edittask", keyed by the task's server id, and send name,
                    // description, schedule and actions, the last taken from strMessageCounter.
                    header.strApiName = "edittask";
                    header.strOperation = "edit";
                    dicMsgData.Add("ref", objTaskdata.strId);
                    dicMsgData.Add("name", objTaskdata.strName);
                    dicMsgData.Add("description", objTaskdata.strText);
                    dicMsgData.Add("scheduled", objTaskdata.strEditSchedule);
                    dicMsgData.Add("actions", objTaskdata.strMessageCounter);

                    //Remove Task From List.
                    if (objTaskdata != null)
                    {
                        // The edited row stays only under the "live" filter or under a filter
                        // equal to its lowercased data status; otherwise it is removed at once, on
                        // the calling thread rather than through the dispatcher.
                        if (strStatusFilter == objTaskdata.strDataStatus.ToLower()
                            || strStatusFilter == "live")
                        {
                        }
                        else
                        {
                            lstTasks.Remove(objTaskdata);
                        }
                    }
                }
                // dicDisplayData keeps what the UI shows, including strMeta and the community, so
                // that AddQueueTasksAtTopOfList can rebuild a placeholder or an edited row from
                // the queue alone after the list is reloaded.
                header.dicDisplayData = new Dictionary<string, string>();
                header.dicDisplayData.Add("name", objTaskdata.strName);
                header.dicDisplayData.Add("description", objTaskdata.strText);
                header.dicDisplayData.Add("scheduled", objTaskdata.strMeta);
                header.dicDisplayData.Add("actions", objTaskdata.strMessageCounter);
                header.dicDisplayData.Add("community", objTaskdata.strCommunityId);
                header.objHashMapData = dicMsgData;

                // The header is handed over and the queue is started right away; with no queue
                // object the change is neither stored nor sent.
                if (objClsQueueLogic != null)
                {
                    objClsQueueLogic.handleObject(header);
                    objClsQueueLogic.StartQueue();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Event of Add New Task of Context Menu in List of Task

        #region Add Task in queue.

        #region Get Tasks List from server.

        /// <summary>
        /// Handle Tasks response from server.
        /// </summary>
        /// <param name="strResult"></param>
        /// <param name="dispatcher"></param>
        public void HandleTasksResponse(string strResult, Dispatcher dispatcher)
        {
            // Replaces the list with the server's reply: the list is cleared, the reply is parsed
            // into rows, and queued items are laid over the result.
            try
            {
                // The collection is cleared or recreated on the UI thread. Recreating it replaces
                // the object, so anything still holding the old lstTasks reference keeps the old
                // collection.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    try
                    {
                        if (lstTasks != null)
                        {
                            lstTasks.Clear();
                        }
                        else
                        {
                            lstTasks = new ObservableCollection<DialogueVisualPanelData>();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));

                // An empty reply skips parsing, which leaves the list empty apart from the queued
                // items added below.
                if (strResult != string.Empty)
                {
                    TasksParsingData resultData = (TasksParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(TasksParsingData));
                    if (resultData != null)
                    {
                        // The list is filled only for status 1; any other status leaves it as it
                        // would be with no reply.
                        if (resultData.status == 1)
                        {
                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                          {
                              try
                              {
                                  // Rows are appended in the server's order, each marked live with
                                  // its context menu enabled, and strType joins the created and
                                  // updated values as "created| updated".
                                  foreach (TaskData s in resultData.list)
                                  {
                                      DialogueVisualPanelData obTasks = new DialogueVisualPanelData()
                                      {
                                          strId = s.id,
                                          strName = s.name,
                                          strText = s.description,
                                          strMeta = s.scheduled,
                                          strMessageCounter = s.actions,
                                          strType = s.created + "| " + s.updated,
                                          strCommunityId = s.community,
                                          strDataStatus = s.datastatus,
                                          strQueueStatus = "live",
                                          blMetaColor = true,
                                          blContextMenu = true,
                                      };
                                      lstTasks.Add(obTasks);
                                  }
                              }
                              catch (Exception ex)
                              {
                                  Console.WriteLine(ex.StackTrace);
                              }
                          }));

                        }
                    }
                }
                // Runs whether or not the reply succeeded, so queued adds and edits are shown over
                // whatever server rows were loaded.
                AddQueueTasksAtTopOfList(dispatcher);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// This method will call API and call parsing method and show UI.
        /// </summary>
        /// <param name="strBaseUrl"></param>
        /// <param name="strSessionId"></param>
        /// <param name="intInternet"></param>
        /// <param name="dispatcher"></param>
        public void GetTasksListFromServer(string strBaseUrl, string strSessionId, int intInternet, Dispatcher dispatcher)
        {
            // Loads the list with a direct post when intInternet is non-zero; otherwise only the
            // queued items are shown.
            try
            {

                // The list is cleared here so the old rows disappear while the request runs;
                // HandleTasksResponse clears it again before filling it.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    try
                    {
                        if (lstTasks != null)
                        {
                            lstTasks.Clear();
                        }
                        else
                        {
                            lstTasks = new ObservableCollection<DialogueVisualPanelData>();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));

                // With intInternet at 0 no request is sent.
                if (intInternet != 0)
                {
                    // The filter and the search text go out as "status" and "text", together with
                    // the member and community, as name and value pairs in a single array.
                    string strResult = obWebServiceAPI.GetPost(strBaseUrl, "tasks", strSessionId,
                              new string[] { "ref", strMemberId, "type", "member", "group", strCommunityId, 
                            "text",strSearchText , "status", strStatusFilter });

                    HandleTasksResponse(strResult, dispatcher);

                }
                else
                {
                    AddQueueTasksAtTopOfList(dispatcher);
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This method will add Tasks Api in Assitant.
        /// </summary>
        /// <param name="dispatcher"></param>
        public void GetTasksListFromServerUsingAssistance(Dispatcher dispatcher)
        {
            // Registers the list request with the assistant instead of posting it; this method
            // itself adds only the queued items.
            try
            {
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    try
                    {
                        if (lstTasks != null)
                        {
                            lstTasks.Clear();
                        }
                        else
                        {
                            lstTasks = new ObservableCollection<DialogueVisualPanelData>();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));

                // The request carries the same member, community, status and text parameters as
                // the direct post in GetTasksListFromServer.
                AssistantData structData = new AssistantData("tasks", "tasks",
                    "tasks", null, null, "");
                structData.parameters.Add("ref", strMemberId);
                structData.parameters.Add("type", "member");
                structData.parameters.Add("group", strCommunityId);
                structData.parameters.Add("status", strStatusFilter);
                structData.parameters.Add("text", strSearchText);
                if (lstRemovableApis != null && lstRemovableApis.Count > 0)
                {
                    // A copy is passed, so the assistant cannot change lstRemovableApis through
                    // the reference.
                    structData.lstOtherRemovableAPIs = new List<string>(lstRemovableApis);
                }
                obAssistantLogic.AddAPIInAssitant(structData, false, false, false);
                // Queued items are added right after the request is registered, without waiting
                // for its reply.
                AddQueueTasksAtTopOfList(dispatcher);

            }
            catch (Exception)
            {

            }
        }
        #endregion Get Tasks List from server.
        #region Get Queue items of messages from Queue.

        /// <summary>
        /// Get Queue messages from Query table and add in list
        /// Show in UI.
        /// </summary>
        private void AddQueueTasksAtTopOfList(Dispatcher dispatcher)
        {
            //get Unsent message count from Queue Business Logic.
            try
            {
                // Without a queue object nothing is added.
                if (objClsQueueLogic != null)
                {
                    List<ClsHeaderQueue> arrQueueData = objClsQueueLogic.getArrHeaderQueueData(false);
                    if (arrQueueData != null)
                    {
                        foreach (ClsHeaderQueue queueItem in arrQueueData)
                        {
                            // Only headers whose object type is "task" change the list; headers of
                            // other types are skipped.
                            if (queueItem.strObjType == "task")
                            {
                                if (queueItem.strOperation == "add")
                                {
                                    // Queued adds appear only under the "draft" and "live"
                                    // filters, even though the placeholder's data status is set to
                                    // "Active".
                                    if (strStatusFilter == "draft" || strStatusFilter == "live")
                                    {
                                        // A placeholder is shown when the selected community ref
                                        // is "0", when the header has no non-empty community, or
                                        // when its community equals the selected one.
                                        if (DialogueLibCommonStaticData.strSelectedComRef == "0"
                                            || (!(queueItem.dicDisplayData.ContainsKey("community") && !string.IsNullOrEmpty(queueItem.dicDisplayData["community"]))
                                            || queueItem.dicDisplayData["community"] == DialogueLibCommonStaticData.strSelectedComRef))
                                        {
                                            string strDateTime = DateTime.Now.ToString("d-MMM-yy HH:mm");

                                            DialogueVisualPanelData objTaskData = new DialogueVisualPanelData();
                                            // The verify id also serves as the temporary strId, as
                                            // in AddTaskFromMessage, so OnOperationResult can
                                            // match the row when the queue finishes.
                                            objTaskData.strId = queueItem.strVerifyId;
                                            objTaskData.strVerify = queueItem.strVerifyId;
                                            // Only adds made from a message carry "item"; for the
                                            // others the message id is "".
                                            objTaskData.strMessageId = queueItem.objHashMapData.ContainsKey("item") ? queueItem.objHashMapData["item"] : "";
                                            objTaskData.strName = queueItem.dicDisplayData["name"];
                                            objTaskData.strText = queueItem.dicDisplayData["description"];
                                            objTaskData.strMeta = queueItem.dicDisplayData["scheduled"];
                                            objTaskData.strMessageCounter = queueItem.dicDisplayData["actions"];
                                            objTaskData.strCommunityId = queueItem.dicDisplayData["community"];
                                            objTaskData.strType = strDateTime + "| " + strDateTime;
                                            objTaskData.strDataStatus = "Active";
                                            objTaskData.strQueueStatus = "queue";
                                            objTaskData.blMetaColor = true;
                                            objTaskData.blContextMenu = false;

                                            // Each placeholder is inserted at index 0 as soon as
                                            // it is built, so the screen shows queue order
                                            // reversed, with the header read last at the top.
                                            dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                            {
                                                try
                                                {
                                                    lstTasks.Insert(0, objTaskData);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Console.WriteLine(ex.StackTrace);
                                                }
                                            }));
                                        }
                                    }
                                }
                                else
                                {
                                    // Any operation other than add is handled as an edit: the
                                    // first row whose id equals the header's "ref" takes the
                                    // queued values and returns to the "queue" state.
                                    if (lstTasks != null)
                                    {
                                        foreach (DialogueVisualPanelData objTaskData in lstTasks)
                                        {
                                            if (objTaskData.strId == queueItem.objHashMapData["ref"])
                                            {
                                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                                {
                                                    try
                                                    {
                                                        objTaskData.strVerify = queueItem.strVerifyId;
                                                        objTaskData.strName = queueItem.dicDisplayData["name"];
                                                        // strEditSchedule comes from the sent parameters and
                                                        // strMeta from the display copy, so the row keeps
                                                        // both the value to send and the value to show.
                                                        objTaskData.strEditSchedule = queueItem.objHashMapData["scheduled"];
                                                        objTaskData.strText = queueItem.dicDisplayData["description"];
                                                        objTaskData.strMeta = queueItem.dicDisplayData["scheduled"];
                                                        objTaskData.strMessageCounter = queueItem.dicDisplayData["actions"];
                                                        objTaskData.strCommunityId = queueItem.dicDisplayData["community"];
                                                        objTaskData.strQueueStatus = "queue";
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Console.WriteLine(ex.StackTrace);
                                                    }
                                                }));
                                                // Only the first matching row is updated.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // This check sits inside the loop, so StartQueue is called once for
                            // each header read, whatever its type.
                            if (arrQueueData.Count > 0)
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

        #endregion Get Queue items of messages from Queue.

        #endregion Add Task in queue.

        #region Delete Task

        /// <summary>
        /// Decide from Queue, live and In DB you have to manipulate data. This 
        /// Functions handle this.
        /// </summary>
        /// <param name="obRefTask"></param>
        public bool DeleteTaskLogic(DialogueVisualPanelData obRefTask, Dispatcher dispatcher)
        {
            // Stays false unless a server delete succeeds.
            bool blStatus = false;
            try
            {
                // Live rows are deleted on the server, and only when the internet check returns
                // non-zero. Queued rows are removed from the queue by verify id and from the list
                // without any request. Rows in other states, such as "error", are left as they
                // are.
                if (obRefTask.strQueueStatus == "live")
                {
                    if (obCommonFun.GetInternetValue() != 0)
                        blStatus = DeleteTaskFromServer(obRefTask, dispatcher);
                }
                else if (obRefTask.strQueueStatus == "queue")
                {
                    if (objClsQueueLogic != null)
                    {
                        objClsQueueLogic.removeFromNonFileQueue(obRefTask.strVerify, false);
                        // For a queued row the method still returns false, even though the row is
                        // gone, because only DeleteTaskFromServer sets blStatus.
                        DeleteFromList(dispatcher, obRefTask);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blStatus;
        }

        /// <summary>
        /// Delete Task from List.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="obTaskdata"></param>
        private void DeleteFromList(Dispatcher dispatcher, DialogueVisualPanelData obTaskdata)
        {
            try
            {
                // The removal runs on the UI thread and first tries to remove the exact object.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    try
                    {
                        bool blRemove = lstTasks.Remove(obTaskdata);
                        // When the exact object is no longer in the list, for instance after a
                        // reload replaced every row with new objects, the first row with the same
                        // strId is removed instead.
                        if (!blRemove)
                        {
                            DialogueVisualPanelData obRefTask = null;
                            foreach (var varTask in lstTasks)
                            {
                                if (varTask.strId == obTaskdata.strId)
                                {
                                    obRefTask = varTask;
                                    break;
                                }
                            }
                            if (obRefTask != null)
                            {
                                lstTasks.Remove(obRefTask);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Delete Task on server.
        /// </summary>
        /// <param name="obTaskData"></param>
        /// <returns></returns>
        public bool DeleteTaskFromServer(DialogueVisualPanelData obTaskData, Dispatcher dispatcher)
        {
            bool blStatus = false;
            try
            {
                // Posts to the "newbase" URL with the shared session, naming the member and
                // sending the task's server id as "item".
                string strResult = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "deletetask"
                  , DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", strMemberId, "type", "member", "item", obTaskData.strId });
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);
                    // Only a "status" of "1" counts as success; a reply without that key throws,
                    // and the exception is caught, so false is returned.
                    if (dicResult["status"] == "1")
                    {
                        // The row is removed whatever the current filter.
                        DeleteFromList(dispatcher, obTaskData);
                        blStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blStatus;
        }

        #endregion Delete Task

        #region Complete Task

        /// <summary>
        /// Complete Task on server.
        /// </summary>
        /// <param name="obTaskData"></param>
        /// <returns></returns>
        public bool CompleteTaskFromServer(DialogueVisualPanelData obTaskData, Dispatcher dispatcher)
        {
            bool blStatus = false;
            try
            {
                // Built the same way as the delete request, but sent to "completetask".
                string strResult = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "completetask"
                  , DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", strMemberId, "item", obTaskData.strId, "type", "member" });
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);

                    if (dicResult["status"] == "1")
                    {
                        // A completed task is removed from the list whatever the filter, unlike
                        // approve and draft, which can keep the row.
                        DeleteFromList(dispatcher, obTaskData);
                        blStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blStatus;
        }

        #endregion Complete Task

        #region Approve Task

        /// <summary>
        /// Approve Task on server.
        /// </summary>
        /// <param name="obTaskData"></param>
        /// <returns></returns>
        public bool ApproveTaskFromServer(DialogueVisualPanelData obTaskData, Dispatcher dispatcher)
        {
            bool blStatus = false;
            try
            {
                // Built the same way as the complete request, but sent to "approvetask".
                string strResult = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "approvetask"
                  , DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", strMemberId, "item", obTaskData.strId, "type", "member" });
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);

                    if (dicResult["status"] == "1")
                    {
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            try
                            {
                                // Under "active" or "live" the row stays and takes the returned
                                // "datastatus"; under any other filter it is removed. A reply
                                // without "datastatus" throws inside the delegate, the exception
                                // is only logged, and true is still returned.
                                if (strStatusFilter == "active" || strStatusFilter == "live")
                                {
                                    obTaskData.strDataStatus = dicResult["datastatus"];
                                }
                                else
                                {
                                    lstTasks.Remove(obTaskData);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));

                        blStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blStatus;
        }

        #endregion Approve Task

        #region Draft Task

        /// <summary>
        /// Draft Task data from server.
        /// </summary>
        /// <param name="obTaskData"></param>
        /// <returns></returns>
        public bool DraftTaskFromServer(DialogueVisualPanelData obTaskData, Dispatcher dispatcher)
        {
            bool blStatus = false;
            try
            {
                // Built the same way as the approve request, but sent to "drafttask".
                string strResult = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "drafttask"
                  , DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", strMemberId, "item", obTaskData.strId, "type", "member" });
                if (strResult != string.Empty)
                {
                    Dictionary<string, string> dicResult = obWebServiceAPI.GetServiceResponse(strResult);
                    if (dicResult["status"] == "1")
                    {
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            try
                            {
                                // Under "draft" or "live" the row stays and takes the returned
                                // "datastatus"; under any other filter it is removed from view.
                                if (strStatusFilter == "draft" || strStatusFilter == "live")
                                {
                                    obTaskData.strDataStatus = dicResult["datastatus"];
                                }
                                else
                                {
                                    lstTasks.Remove(obTaskData);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));

                        blStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blStatus;
        }

        #endregion Draft Task

        #region Select Task from List.

        /// <summary>
        /// Get Task data from server.
        /// </summary>
        /// <param name="obRefTaskData"></param>
        /// <returns></returns>
        public string TaskFromServer(DialogueVisualPanelData obRefTaskData, Dispatcher dispatcher)
        {
            // Returns "" when there is no reply or a step throws, "done" for status 1 and "error"
            // for any other status.
            string strTaskStatus = "";
            try
            {
                // The task is requested by its id alone, sent as "ref"; unlike the other requests,
                // no member id is sent.
                string strResult = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "task"
                  , DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", obRefTaskData.strId });
                if (strResult != string.Empty)
                {
                    // The reply is parsed straight into a TaskData whose own status field signals
                    // success, and the refreshed fields are copied onto the row on the UI thread.
                    TaskData dicResult = obWebServiceAPI.GetServiceResponse(strResult, typeof(TaskData)) as TaskData;
                    if (dicResult.status == 1)
                    {
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                          {
                              try
                              {
                                  obRefTaskData.strMessageCounter = dicResult.actions;
                                  obRefTaskData.strDataStatus = dicResult.datastatus;
                                  obRefTaskData.strText = dicResult.description;
                                  obRefTaskData.strName = dicResult.name;
                                  obRefTaskData.strMeta = dicResult.scheduled;
                                  // strType is rebuilt as "created| updated", the same format
                                  // HandleTasksResponse uses for loaded rows.
                                  obRefTaskData.strType = dicResult.created + "| " + dicResult.updated;
                              }
                              catch (Exception ex)
                              {
                                  Console.WriteLine(ex.StackTrace);
                              }
                          }));
                        strTaskStatus = "done";
                    }
                    else
                    {
                        strTaskStatus = "error";
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strTaskStatus;
        }

        #endregion Select Task from List.
        #endregion Tasks UI Operation Functionality
    }
}
