/*
 * Keeps the member list of one conversation in step with a web service and with a background queue
 * of pending changes. New or edited members are first shown as rows with queuestatus "queue" and
 * handed to ClsQueueLogic as headers. OnOperationResult later matches each queue reply to its row
 * by the verify token and marks the row "live" or "error", or drops it as a duplicate.
 * GetConversationMembersListFromServer reloads the members and messages; GetMembersInMainThread
 * builds a pick list of community members who are not yet in the conversation. The direct server
 * calls (approve, draft, delete, complete, contact) post form pairs and, on status "1", update or
 * remove the row held in obSelectedConversationMemberData. Many methods run off the UI thread and
 * change the bound collection through a Dispatcher, and strStatusFilter and strTypeFilterId decide
 * whether a changed row stays visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.IO;
using System.Web.Script.Serialization;
using DialogueLibrary.Logic;
using System.Windows.Controls;
using DialogueVisualPanel;
using GalveLio.Data;
using System.Threading;
using System.Windows;
using DialogueUILib;
using System.Linq;
using System.Windows.Threading;
using TelleTra;
using GalveLio.Logic;

namespace DialogueLibrary.ConversationMembers
{
    /// <summary>
    /// One instance serves one conversation. obConversationVPDt supplies the conversation id
    /// (strId) and its community (strCommunityId) to every request and queue header, so it must be
    /// non-null before any method here runs.
    /// </summary>
    public class ConversationMembersLogic
    {
        #region Declaration

        /// <summary>
        /// Raised from the worker thread in GetMembersAndTypes after the member fetch ends, with
        /// null sender and args, and only when the caller asked for it.
        /// </summary>
        public event EventHandler evtProfessionalDownloaded;
        /// <summary>
        /// The sender is a boxed bool: true before the member fetch starts, on the caller's thread,
        /// and false from the worker thread when it ends. The args are null.
        /// </summary>
        public event EventHandler evtShowProgress;
        /// <summary>
        /// Raised by DeleteFromList when the removed member is the signed-in member. The sender is
        /// the conversation id string and the args are null.
        /// </summary>
        public event EventHandler evtDelete;

        /// <summary>
        /// Community members who are not yet in the conversation, by id or by person.
        /// GetMembersInMainThread and UpdateMembersList clear and rebuild it.
        /// </summary>
        public List<DialogueVisualPanelData> lstMembersVD;
        /// <summary>
        /// Member types for a picker. GetTypesInMainThread puts a "none" entry first, which matches
        /// the default of strTypeFilterId.
        /// </summary>
        public List<DialogueVisualPanelData> lstTypesVD;
        /// <summary>
        /// Cache of every community member. While it holds entries, GetMembersInMainThread skips
        /// the server and only filters this cache.
        /// </summary>
        public List<DialogueVisualPanelData> lstComMembers;
        /// <summary>
        /// Availability entries. A member's status id is matched against strId here to pick the
        /// colour of that member's row.
        /// </summary>
        private List<DialogueVisualPanelData> lstAvailabilities;
        public static bool blSelection = false;
        public ClsQueueLogic objClsQueueLogic;
        DialogueLibCommonFunction obCommonFun;
        /// <summary>
        /// The list bound to the member view. The background methods change it through the passed
        /// Dispatcher; AddConversationMemberinList and AddConversationMemberinQueue change it
        /// directly.
        /// </summary>
        public ObservableCollection<ConversationMemberData> lstConversationMembers = null;
        /// <summary>
        /// Messages of the conversation, filled by the same request that loads the members.
        /// </summary>
        public ObservableCollection<NewMessageDetails1> lstConversationMessages = null;
        public WebServiceAPI obWebServiceAPI;

        public int intPageNumber = 1;
        /// <summary>
        /// "none" turns the type filter off. Any other value must equal the "type" sent with a
        /// queued add for that placeholder row to be shown again.
        /// </summary>
        public string strTypeFilterId = "none";
        public string strSearchText = "";
        /// <summary>
        /// Holds an id from CreateStatusFilterList. "live" acts as show-all in the checks that
        /// decide whether a changed row stays in the list.
        /// </summary>
        public string strStatusFilter = "live";
        /// <summary>
        /// Row that the edit, approve, draft and delete steps act on. Each step reuses it when its
        /// id matches the target; otherwise it searches lstConversationMembers, and a search with
        /// no match leaves the field unchanged.
        /// </summary>
        public ConversationMemberData obSelectedConversationMemberData;
        /// <summary>
        /// Set to null at the start of each reload and filled only when the server answers with
        /// status 1, so null after a reload means the load did not succeed.
        /// </summary>
        public DiaConversationData obDiaConversationData = null;

        public DialogueVisualPanelData obConversationVPDt;
        /// <summary>
        /// The width is passed back into GetConversationMembersListFromServer when an edit succeeds
        /// and the list is reloaded.
        /// </summary>
        public double dbConversationMemberItemWidth, dbConversationMemberItemHeight;
        public List<DialogueVisualPanelData> lstComData;
        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760 bytes.
        /// </summary>
        public long lgMaxFileSize = 10 * 1024 * 1024;
        #endregion

        /// <summary>
        /// Takes the shared queue, the conversation, an optional starting member cache, the
        /// availability colours and lstComData. The last two are kept by reference.
        /// </summary>
        public ConversationMembersLogic(ClsQueueLogic objClsQueueLogic, DialogueVisualPanelData obConversationVPDt, List<DialogueVisualPanelData> lstComMembers, List<DialogueVisualPanelData> lstAvailabilities, List<DialogueVisualPanelData> lstComData)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            this.obConversationVPDt = obConversationVPDt;
            this.lstAvailabilities = lstAvailabilities;
            obCommonFun = new DialogueLibCommonFunction();
            obWebServiceAPI = new WebServiceAPI();

            lstConversationMembers = new ObservableCollection<ConversationMemberData>();
            lstMembersVD = new List<DialogueVisualPanelData>();
            lstTypesVD = new List<DialogueVisualPanelData>();
            lstConversationMessages = new ObservableCollection<NewMessageDetails1>();
            this.lstComMembers = new List<DialogueVisualPanelData>();
            this.lstComData = lstComData;
            // The given members are copied into a new list, so later Clear calls on lstComMembers
            // do not empty the caller's list.
            if (lstComMembers != null && lstComMembers.Count > 0) this.lstComMembers.AddRange(lstComMembers);
        }

        #region Queue Manager

        /// <summary>
        /// When data operation completed in background
        /// </summary>
        /// <param name="e">your queue opration response</param>
        public void OnOperationResult(ClsQResultArgs e, System.Windows.Threading.Dispatcher dispatcher)
        {
            // Handles replies for this conversation's member headers. It has two paths: one
            // updates a row found by its verify token, and the other settles a queued add against
            // a row the server already lists.
            try
            {
                // A null strResult gives a null dictionary, and the branches below treat that as a
                // failed operation.
                Dictionary<string, string> dicResult = e.strResult != null ? obWebServiceAPI.GetServiceResponse(e.strResult) : null;
                // "ref" was set to this conversation's id when the header was queued. Replies for
                // other conversations pass through untouched.
                if (obConversationVPDt.strId == e.objClsHeaderQueue.objHashMapData["ref"])
                {
                    // Non-verify replies and verify replies to edits take this path. Verify
                    // replies to adds take the else branch, where the placeholder may have to be
                    // merged with a row the server already lists.
                    if (!e.IsVerify || (e.IsVerify && e.objClsHeaderQueue.strOperation != "add"))
                    {
                        foreach (ConversationMemberData objConversationMember in lstConversationMembers)
                        {
                            // The verify token was stored as strVerifyId when the header was
                            // built, so it links the reply to the row it came from.
                            if (objConversationMember.verify == e.objClsHeaderQueue.strVerifyId)
                            {
                                // The row is bound to the UI, so its fields change on the
                                // dispatcher thread. Invoke is synchronous, so the lambda has
                                // finished before the loop breaks.
                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {
                                    try
                                    {
                                        if (dicResult != null)
                                        {
                                            // A reply that parses but whose status is not "1"
                                            // marks the row "error", the same as a missing reply.
                                            if (dicResult["status"] == "1")
                                            {
                                                objConversationMember.queuestatus = "live";
                                                if (e.objClsHeaderQueue.strOperation == "add")
                                                {
                                                    // For an add, the row's id was the temporary verify
                                                    // token. It now takes the person id that was sent in
                                                    // the request.
                                                    objConversationMember.id = e.objClsHeaderQueue.objHashMapData["person"];
                                                }
                                                else
                                                {
                                                    dicResult.Add("id", e.objClsHeaderQueue.objHashMapData["person"]);
                                                }
                                                // A reply without "datastatus" throws here. The
                                                // catch below prints the stack trace, and
                                                // queuestatus keeps the "live" value set just above.
                                                objConversationMember.datastatus = dicResult["datastatus"];
                                            }
                                            else
                                            {
                                                objConversationMember.queuestatus = "error";
                                            }
                                        }
                                        else
                                        {
                                            objConversationMember.queuestatus = "error";
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                }));
                                // Only the first row with this verify token is updated.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // objQ is the placeholder still waiting in the queue. objMain is a live
                        // row that already has the id the server returned. For example, if the
                        // placeholder has verify "v1" and the server returns id "42" while a
                        // reload has already added a live row with id "42", then both are set.
                        ConversationMemberData objQ = null, objMain = null;
                        foreach (var item in lstConversationMembers)
                        {
                            if (item.verify == e.objClsHeaderQueue.strVerifyId && item.queuestatus == "queue")
                            {
                                objQ = item;
                                // With no reply there is no id to search for, so finding the
                                // placeholder is enough to stop.
                                if (objMain != null || dicResult == null)
                                    break;
                            }
                            // Reading dicResult["id"] throws when the reply has no "id" key, and
                            // the outer catch then ends the method without changing any row.
                            if (dicResult != null && item.id == dicResult["id"] && item.queuestatus == "live")
                            {
                                objMain = item;
                                if (objQ != null)
                                    break;
                            }
                        }
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                // Outcomes: no live twin and no reply marks the placeholder
                                // "error"; no live twin with a reply promotes the placeholder to
                                // "live" with the server id; a live twin present removes the
                                // placeholder, so the member is not listed twice.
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
                                        lstConversationMembers.Remove(objQ);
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
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Add in List and Queue

        /// <summary>
        ///  Add a new conversation Member in list without server response
        /// </summary>
        public void AddConversationMemberinList(ConversationMemberData objConversationMemberdata, bool blAddQueue, bool blAddOperation, TextBlock tb = null)
        {
            // When blAddQueue is false, the row is appended at the end and nothing is queued. When
            // it is true, the row goes to the top if it passes the status filter, and it is queued
            // whether or not it was shown.
            try
            {
                if (!blAddQueue)
                    lstConversationMembers.Add(objConversationMemberdata);
                else
                {
                    // Example: filter "draft" and datastatus "Draft" give "draft" == "draft", so
                    // the row is inserted. With filter "active" the row is not inserted but is
                    // still queued. A null datastatus throws here, and the catch then skips the
                    // queue step as well.
                    if (strStatusFilter == objConversationMemberdata.datastatus.ToLower() || strStatusFilter == "live")
                        lstConversationMembers.Insert(0, objConversationMemberdata);
                    AddConversationMemberinQueue(objConversationMemberdata, blAddOperation);
                }
                // The label counts the rows now in the list, including placeholders.
                if (tb != null)
                    UpdateConversationMemberCount(tb, lstConversationMembers.Count);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one queue header for an add or an edit and starts the queue. For an edit it also
        /// updates or removes the visible row at once, without waiting for the reply.
        /// </summary>
        public void AddConversationMemberinQueue(ConversationMemberData objConversationMemberdata, bool blAddOperation)
        {
            try
            {
                ClsHeaderQueue objHeaderQueue = new ClsHeaderQueue();
                objHeaderQueue.intAttempt = 0;
                objHeaderQueue.isFileUploading = false;
                objHeaderQueue.strFilePath = "";
                // The verify token is used as both the object id and the verify id.
                // OnOperationResult, AddQueueConversationMembersAtTopOfList and
                // DeleteConversationMemberLogic find the row again through it.
                objHeaderQueue.strObjectId = objConversationMemberdata.verify;
                objHeaderQueue.strObjType = "conversationmember";
                objHeaderQueue.strStatus = "queue";
                objHeaderQueue.strVerifyId = objConversationMemberdata.verify;
                objHeaderQueue.strFileName = "";
                objHeaderQueue.strFileSize = "";
                objHeaderQueue.strFileType = "";

                // The request fields the queue sends. "ref" is read back in OnOperationResult, and
                // "type" is read back when placeholders are rebuilt.
                Dictionary<string, string> dicHashMap = new Dictionary<string, string>();
                dicHashMap.Add("ref", obConversationVPDt.strId);
                dicHashMap.Add("verify", objConversationMemberdata.verify);
                dicHashMap.Add("type", objConversationMemberdata.type);
                // An add sends the chosen person's id. An edit sends the id of the existing
                // conversation-member row.
                if (blAddOperation)
                {
                    objHeaderQueue.strApiName = "newconversationmember";
                    objHeaderQueue.strOperation = "add";
                    dicHashMap.Add("person", objConversationMemberdata.person);
                }
                else
                {
                    objHeaderQueue.strApiName = "editconversationmember";
                    objHeaderQueue.strOperation = "edit";
                    dicHashMap.Add("person", objConversationMemberdata.id);

                    // Reuses the selected row when it is the one being edited; otherwise it
                    // searches the list by id.
                    bool blSelect = false;
                    if (obSelectedConversationMemberData != null)
                    {
                        if (obSelectedConversationMemberData.id == objConversationMemberdata.id)
                        {
                            blSelect = true;
                        }
                    }

                    if (!blSelect)
                    {
                        foreach (ConversationMemberData obtemp in lstConversationMembers)
                        {
                            if (obtemp.id == objConversationMemberdata.id)
                            {
                                obSelectedConversationMemberData = obtemp;
                                break;
                            }
                        }
                    }

                    // When no selected row exists at this point, the header is still queued but no
                    // visible row changes.
                    if (obSelectedConversationMemberData != null)
                    {
                        // If the edited status still passes the filter, the row shows the new name
                        // and the queue state. If it does not, the row is removed from the
                        // filtered view.
                        if (strStatusFilter == objConversationMemberdata.datastatus.ToLower() || strStatusFilter == "live")
                        {
                            obSelectedConversationMemberData.verify = objConversationMemberdata.verify;
                            obSelectedConversationMemberData.name = objConversationMemberdata.name;
                            obSelectedConversationMemberData.queuestatus = "queue";
                        }
                        else
                        {
                            lstConversationMembers.Remove(obSelectedConversationMemberData);
                        }
                    }
                }
                // "name" is stored for display, so a placeholder row can be rebuilt from the queue
                // alone.
                objHeaderQueue.dicDisplayData = new Dictionary<string, string>();
                objHeaderQueue.dicDisplayData.Add("name", objConversationMemberdata.name);
                objHeaderQueue.objHashMapData = dicHashMap;

                // Without a queue object the header is built and then dropped, and nothing is
                // sent.
                if (objClsQueueLogic != null)
                {
                    objClsQueueLogic.handleObject(objHeaderQueue);
                    objClsQueueLogic.StartQueue();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Server API calling

        /// <summary>
        /// Get Conversation Member list from server and add to the listview.
        /// </summary>
        /// <param name="strBaseUrl">serverapi url</param>
        /// <param name="strSessionId">session information of user</param>
        /// <param name="intInternet">Check for internet is on/off</param>
        /// <param name="dbWidth">width of the listview item</param>
        /// <param name="dispatcher">dispatcher to update ui from the background thread.</param>
        public void GetConversationMembersListFromServer(string strBaseUrl, string strSessionId, int intInternet, double dbWidth, Dispatcher dispatcher)
        {
            // Clears the members and messages, then loads the conversation, its members and its
            // messages in a single request. When offline or on failure, the lists stay empty and
            // obDiaConversationData stays null.
            try
            {
                // The member list is bound to the UI, so it is cleared on the dispatcher thread.
                // The message list below is cleared on the calling thread.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        if (lstConversationMembers != null)
                        {
                            lstConversationMembers.Clear();
                        }
                        else
                        {
                            lstConversationMembers = new ObservableCollection<ConversationMemberData>();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
                if (lstConversationMessages != null)
                {
                    lstConversationMessages.Clear();
                }
                else
                {
                    lstConversationMessages = new ObservableCollection<NewMessageDetails1>();
                }

                obDiaConversationData = null;

                // An intInternet value of 0 means offline. The method then stops with both lists
                // cleared.
                if (intInternet != 0)
                {
                    // "ref" carries the community id and "item" carries the conversation id.
                    string result = obWebServiceAPI.GetPost(strBaseUrl, "conversation", strSessionId, DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strCommunityId,
                        "item",obConversationVPDt.strId });

                    // An empty string means the post produced no reply.
                    if (result != string.Empty)
                    {
                        ConversationMembersParsingData obConversationMembersParsingData = (ConversationMembersParsingData)obWebServiceAPI.GetServiceResponse(result, typeof(ConversationMembersParsingData));
                        if (obConversationMembersParsingData != null)
                        {
                            if (obConversationMembersParsingData.status == 1)
                            {
                                if (lstConversationMessages != null)
                                {
                                    lstConversationMessages.Clear();
                                }
                                else
                                {
                                    lstConversationMessages = new ObservableCollection<NewMessageDetails1>();
                                }
                                obDiaConversationData = new DiaConversationData();
                                obDiaConversationData.name = obConversationMembersParsingData.name;
                                obDiaConversationData.community = obConversationMembersParsingData.community;
                                obDiaConversationData.description = obConversationMembersParsingData.description;
                                obDiaConversationData.author = obConversationMembersParsingData.author;
                                obDiaConversationData.created = obConversationMembersParsingData.created;
                                obDiaConversationData.updated = obConversationMembersParsingData.updated;
                                obDiaConversationData.datastatus = obConversationMembersParsingData.datastatus;

                                // Members are added on the dispatcher thread. Each member gets a
                                // colour, the "live" state, the fixed styling and an image path
                                // before it is added.
                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {
                                    try
                                    {
                                        foreach (ConversationMemberData obConversationMember in obConversationMembersParsingData.members)
                                        {
                                            // Only a status id that matches an availability entry
                                            // sets the colour; otherwise the colour stays as
                                            // parsed.
                                            if (lstAvailabilities != null)
                                            {
                                                foreach (DialogueVisualPanelData obVPDt in lstAvailabilities)
                                                {
                                                    if (obConversationMember.onlinestatus == obVPDt.strId)
                                                    {
                                                        obConversationMember.color = obVPDt.color;
                                                        break;
                                                    }
                                                }
                                            }

                                            obConversationMember.queuestatus = "live";
                                            // The width is fixed at 200.0 here, whatever width the
                                            // caller passed in.
                                            obConversationMember.dbConversationMemberItemWidth = 200.0;

                                            obConversationMember.scbBackground = StyleLibrary.Instance().scbWhiteColor;
                                            obConversationMember.scbBorder = StyleLibrary.Instance().scbGrayColor;

                                            // Image choice: the signed-in member uses the profile
                                            // thumbnail held in CytazaStaticData, or default.png.
                                            // Any other member uses the first file in that
                                            // member's thumbnail folder, or default.png when the
                                            // folder is missing or empty.
                                            string strImg = DialogueLibCommonStaticData.strImagePath;
                                            string strMemberId = obConversationMember.id;
                                            if (strMemberId == DialogueLibCommonStaticData.obSessionStatus.strMemberAPIId)
                                            {
                                                if (!string.IsNullOrEmpty(CytazaStaticData.strProfileThumbnail))
                                                {
                                                    strImg = CytazaStaticData.strProfileThumbnail;
                                                }
                                                else
                                                {
                                                    strImg += "default.png";
                                                }
                                            }
                                            else
                                            {
                                                string memberFolder = DialogueLibCommonStaticData.strPathOtherMembersFolder + strMemberId + "\\";
                                                if (Directory.Exists(memberFolder))
                                                {
                                                    string objectFolder = memberFolder + "\\thumbnail\\";
                                                    if (Directory.Exists(objectFolder))
                                                    {
                                                        // files[0] is whichever file GetFiles lists first.
                                                        // The order of that listing is not specified.
                                                        string[] files = Directory.GetFiles(objectFolder);
                                                        if (files.Length > 0)
                                                        {
                                                            strImg = files[0];
                                                        }
                                                        else
                                                        {
                                                            strImg += "default.png";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strImg += "default.png";
                                                    }
                                                }
                                                else
                                                {
                                                    strImg += "default.png";
                                                }
                                            }
                                            obConversationMember.image = strImg;
                                            lstConversationMembers.Add(obConversationMember);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                }));

                                // Messages are added on the calling thread, not through the
                                // dispatcher.
                                foreach (NewMessageDetails1 objMsg in obConversationMembersParsingData.list)
                                {
                                    // Messages written by the signed-in member are marked "out".
                                    // Other messages keep the io value they were parsed with.
                                    if (DialogueLibCommonStaticData.obSessionStatus.strMemberAPIId == objMsg.au)
                                    {
                                        objMsg.io = "out";
                                    }
                                    lstConversationMessages.Add(objMsg);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fetches the community's members from "messagepeople1groups" and replaces lstComMembers
        /// with a new list. An empty or failed reply leaves the old cache in place.
        /// </summary>
        public void GetCommunityMemberList()
        {
            {
                try
                {
                    WebServiceAPI webServiceAPI = new WebServiceAPI();
                    string result = webServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "messagepeople1groups",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strCommunityId });
                    if (result != string.Empty)
                    {
                        // Unlike the other calls, which pass typeof(...), this overload is given a
                        // ComMemberGroup instance.
                        ComMemberGroup parsingData = (ComMemberGroup)webServiceAPI.GetServiceResponse(result, new ComMemberGroup());
                        if (parsingData != null && parsingData.status == 1)
                        {                           
                            if (parsingData.members != null && parsingData.members.Count > 0)
                            {
                                // The local and the field point to the same new list, so the
                                // entries added below end up in lstComMembers.
                                List<DialogueVisualPanelData> lstCommunityMembers = lstComMembers = new List<DialogueVisualPanelData>();
                                for (int i = 0; i < parsingData.members.Count; i++)
                                {
                                    // "#00ffffff" is in #AARRGGBB form with alpha 00, so the
                                    // colour is fully transparent.
                                    String strClr = "#00ffffff";
                                    lstCommunityMembers.Add(new DialogueVisualPanelData
                                    {
                                       
                                        strId = parsingData.members[i].id,
                                        strName = parsingData.members[i].name,
                                        strImagePath = DialogueLibCommonStaticData.strImagePath + "member.png",
                                        strType = "Person",
                                        color = strClr

                                    });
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
        }

        /// <summary>
        /// internal operation - get Queue conversationMembers item and add on the listview.
        /// </summary>
        /// <param name="dbWidth"> conversationMember item width</param>
        /// <param name="dispatcher"> ui thread dispatcher</param>
        private void AddQueueConversationMembersAtTopOfList(double dbWidth, Dispatcher dispatcher)
        {
            // Rebuilds rows from headers that are still waiting in the queue. Pending adds appear
            // as draft placeholders at the top, and rows with pending edits are marked as queued.
            try
            {
                if (objClsQueueLogic != null)
                {
                    List<ClsHeaderQueue> arrHeaderQueue = objClsQueueLogic.getArrHeaderQueueData(false);
                    if (arrHeaderQueue != null)
                    {
                        foreach (ClsHeaderQueue queueItem in arrHeaderQueue)
                        {
                            // Headers of other object types share the queue and are skipped here.
                            if (queueItem.strObjType == "conversationmember")
                            {
                                if (queueItem.strOperation == "add")
                                {
                                    // New members are drafts, so their placeholders are shown only
                                    // under the "draft" or "live" filter and when the type filter
                                    // is "none" or equals the queued type.
                                    if ((strTypeFilterId == "none" || strTypeFilterId == queueItem.objHashMapData["type"]) &&
                                        (strStatusFilter == "draft" || strStatusFilter == "live"))
                                    {
                                        ConversationMemberData objConversationMemberData = new ConversationMemberData();

                                        objConversationMemberData.datastatus = "Draft";
                                        // Until OnOperationResult supplies the server id, the
                                        // placeholder's id is its verify token. A delete of the
                                        // placeholder therefore uses the token as the id.
                                        objConversationMemberData.id = queueItem.strVerifyId;
                                        objConversationMemberData.verify = queueItem.strVerifyId;
                                        objConversationMemberData.name = queueItem.dicDisplayData["name"];
                                        objConversationMemberData.dbConversationMemberItemWidth = dbWidth;
                                        objConversationMemberData.queuestatus = "queue";
                                        objConversationMemberData.scbBackground = StyleLibrary.Instance().scbWhiteColor;
                                        objConversationMemberData.scbBorder = StyleLibrary.Instance().scbGrayColor;

                                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                        {
                                            try
                                            {
                                                lstConversationMembers.Insert(0, objConversationMemberData);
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
                                    // For an edit, the matching row keeps its id and status but
                                    // takes the queued name and the queue state.
                                    if (lstConversationMembers != null)
                                    {
                                        foreach (ConversationMemberData objConversationMemberData in lstConversationMembers)
                                        {
                                            if (objConversationMemberData.verify == queueItem.strVerifyId)
                                            {
                                                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    try
                                                    {
                                                        objConversationMemberData.verify = queueItem.strVerifyId;
                                                        objConversationMemberData.name = queueItem.dicDisplayData["name"];
                                                        objConversationMemberData.dbConversationMemberItemWidth = dbWidth;
                                                        objConversationMemberData.queuestatus = "queue";
                                                    }
                                                    catch (Exception ex)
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
                            // This check sits inside the loop, so StartQueue runs once for every
                            // header returned. Three queued headers of any type give three calls.
                            if (arrHeaderQueue.Count > 0)
                            {
                                objClsQueueLogic.StartQueue();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Delete a conversationMembers from server or from queue.
        /// </summary>
        /// <param name="obRefConversationMember"> selected conversationMember</param>
        /// <param name="dispatcher"> ui thread dispatcher</param>
        /// <returns> return is server process status or not </returns>
        public bool DeleteConversationMemberLogic(ConversationMemberData obRefConversationMember, System.Windows.Threading.Dispatcher dispatcher)
        {
            // Returns true only when a live member was deleted on the server. Removing a queued
            // row returns false even though the row goes away. Rows in any other state, such as
            // "error", are left as they are.
            bool blResult = false;
            try
            {
                if (obRefConversationMember.queuestatus == "live")
                {
                    int intInternet = obCommonFun.GetInternetValue();

                    // Offline, a live member is neither deleted nor removed, and false is
                    // returned.
                    if (intInternet != 0)//on
                        blResult = DeleteConversationMemberFromServer(obRefConversationMember.id, dispatcher);
                }
                else if (obRefConversationMember.queuestatus == "queue")
                {
                    if (objClsQueueLogic != null)
                    {
                        // The pending header is dropped first and the row is removed afterwards.
                        // If no queue object exists, neither step happens.
                        objClsQueueLogic.removeFromNonFileQueue(obRefConversationMember.verify, false);
                        DeleteFromList(dispatcher, obRefConversationMember.id);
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
        /// Removes the row with the given id through the dispatcher. If that id belongs to the
        /// signed-in member, it raises evtDelete.
        /// </summary>
        private void DeleteFromList(System.Windows.Threading.Dispatcher dispatcher, string strSelectedId)
        {
            try
            {
                bool blSelect = false;
                if (obSelectedConversationMemberData != null)
                {
                    if (obSelectedConversationMemberData.id == strSelectedId)
                    {
                        blSelect = true;
                    }
                }

                // If no row has the id, the previously selected row stays in the field, and that
                // row is the one passed to Remove below.
                if (!blSelect)
                {
                    foreach (ConversationMemberData obtemp in lstConversationMembers)
                    {
                        if (obtemp.id == strSelectedId)
                        {
                            obSelectedConversationMemberData = obtemp;
                            break;
                        }
                    }
                }
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        lstConversationMembers.Remove(obSelectedConversationMemberData);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
                // The comparison is made with the signed-in member's API id from the session.
                if(strSelectedId == DialogueLibCommonStaticData.obSessionStatus.strMemberAPIId)
                {
                    if (evtDelete != null)
                    {
                        evtDelete(obConversationVPDt.strId, null);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void UpdateConversationMemberCount(TextBlock txt, int intCount)
        {
            try
            {
                // Examples: 0 gives "Members", 1 gives "Member [1]" and 5 gives "Members [5]". A
                // negative count also falls through to "Member [...]".
                txt.Text = intCount == 0 ? "Members" : intCount > 1 ? "Members [" + intCount.ToString() + "]" : "Member [" + intCount.ToString() + "]";
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
        #endregion

        #region Member and Types
        /// <summary>
        /// get members for creating a conversationMember.
        /// </summary>
        public void GetMembersAndTypes(bool needEvent, string strCommunityId)
        {
            // Shows progress, then fetches the members on a background thread. The progress is
            // hidden and the optional event is raised in finally, so they happen even when the
            // fetch throws.
            try
            {
                if (evtShowProgress != null)
                {
                    evtShowProgress(true, null);
                }

                // Only the member fetch runs on this thread. Handlers of both events raised in
                // finally run on this worker thread, not on the UI thread.
                Thread regThread = new Thread(delegate () {
                    try
                    {
                        GetMembersInMainThread(strCommunityId);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtShowProgress != null)
                        {
                            evtShowProgress(false, null);
                        }
                        if (needEvent && evtProfessionalDownloaded != null) evtProfessionalDownloaded(null, null);
                    }
                });
                // As a background thread, it does not keep the process alive at shutdown.
                regThread.IsBackground = true;
                regThread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// member of community with thumnail
        /// </summary>
        public void GetMembersInMainThread(string strCommunityId)
        {
            try
            {
                // An empty cache triggers a server fetch that refills both lstComMembers and
                // lstMembersVD. A filled cache is only filtered into lstMembersVD.
                if (lstComMembers == null || lstComMembers.Count == 0)
                {
                    string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
    "messagepeoplegroups",
    DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
    DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", strCommunityId });

                    if (result != string.Empty)
                    {
                        ComMemberGroup objMemberParsing = (ComMemberGroup)obWebServiceAPI.GetServiceResponse(result, typeof(ComMemberGroup));
                        if (objMemberParsing != null)
                        {
                            // Both lists are cleared once the reply parses, before the status
                            // check. A reply with a status other than 1 therefore leaves both
                            // lists empty.
                            if (lstMembersVD != null)
                            {
                                lstMembersVD.Clear();
                            }
                            else
                            {
                                lstMembersVD = new List<DialogueVisualPanelData>();
                            }

                            if (lstComMembers != null)
                            {
                                lstComMembers.Clear();
                            }
                            else
                            {
                                lstComMembers = new List<DialogueVisualPanelData>();
                            }

                            if (objMemberParsing.status == 1)
                            {
                                // These are declared once, outside the loop. Every branch below
                                // sets the path, the thumbnail text and the meta value, so nothing
                                // is carried over from the previous member.
                                string strThumbnailPath = string.Empty, strMemberImagePath = string.Empty, maxModifiedThumbnailPath = string.Empty, strThumbnailBase64 = string.Empty, strMetaImage = string.Empty;

                                foreach (MembersData item in objMemberParsing.members)
                                {
                                    string strClr = "#00ffffff";
                                    if (lstAvailabilities != null)
                                    {
                                        foreach (DialogueVisualPanelData obVPDt in lstAvailabilities)
                                        {
                                            if (item.status == obVPDt.strId)
                                            {
                                                strClr = obVPDt.color;
                                                break;
                                            }
                                        }
                                    }

                                    // Image states recorded in strMeta: "yes" when a thumbnail
                                    // named after imagedatetime already exists; "delete" when only
                                    // other thumbnail files exist; "no" when there is no thumbnail
                                    // folder or file. Except for "yes", strText carries the
                                    // server's thumbnail data.
                                    strMemberImagePath = DialogueLibCommonStaticData.strPathOtherMembersFolder + item.id + "\\";

                                    if (Directory.Exists(strMemberImagePath))
                                    {
                                        strThumbnailPath = strMemberImagePath + "thumbnail\\";

                                        if (Directory.Exists(strThumbnailPath))
                                        {
                                            // Example: an imagedatetime of "abc" gives the path
                                            // <member folder>\thumbnail\abc.png.
                                            maxModifiedThumbnailPath = strThumbnailPath + item.imagedatetime + ".png";

                                            if (File.Exists(maxModifiedThumbnailPath))
                                            {
                                                strMemberImagePath = maxModifiedThumbnailPath;
                                                strThumbnailBase64 = String.Empty;
                                                strMetaImage = "yes";
                                            }
                                            else
                                            {
                                                string[] arrFiles = Directory.GetFiles(strThumbnailPath);
                                                if (arrFiles.Length > 0)
                                                {
                                                    strMemberImagePath = arrFiles[0];
                                                    strThumbnailBase64 = item.thumbnail;
                                                    strMetaImage = "delete";
                                                }
                                                else
                                                {
                                                    strMemberImagePath = DialogueLibCommonStaticData.strImagePath + "member.png";
                                                    strThumbnailBase64 = item.thumbnail;
                                                    strMetaImage = "no";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            strMemberImagePath = DialogueLibCommonStaticData.strImagePath + "member.png";
                                            strThumbnailBase64 = item.thumbnail;
                                            strMetaImage = "no";
                                        }
                                    }
                                    else
                                    {
                                        strMemberImagePath = DialogueLibCommonStaticData.strImagePath + "member.png";
                                        strThumbnailBase64 = item.thumbnail;
                                        strMetaImage = "no";
                                    }

                                    DialogueVisualPanelData obComMembers = new DialogueVisualPanelData
                                    {
                                        strId = item.id,
                                        strName = item.name,
                                        strImagePath = strMemberImagePath,
                                        strDefaultImagePath = DialogueLibCommonStaticData.strImagePath + "default.png",
                                        strType = "Person",
                                        color = strClr,
                                        strText = strThumbnailBase64,
                                        strMeta = strMetaImage,
                                        strDataStatus = item.imagedatetime
                                    };
                                    lstComMembers.Add(obComMembers);
                                    // A member counts as already present when some row's id equals
                                    // the member id, or when a row's non-empty person equals it.
                                    // The list is copied with ToList before searching.
                                    if (lstConversationMembers.ToList().FindIndex(k => k.id == item.id || (k.person != null && k.person.Length > 0 && k.person == item.id)) == (-1))
                                    {
                                        lstMembersVD.Add(obComMembers);
                                    };
                                    // Members whose current thumbnail is not on disk are added to
                                    // the shared download list.
                                    if (strMetaImage != "yes" && DialogueLibCommonStaticData.lstMemberProfileDownload != null)
                                    {
                                        DialogueLibCommonStaticData.lstMemberProfileDownload.Add(obComMembers);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With the cache in place, no request is made. The cache is only filtered
                    // against the current rows.
                    UpdateMembersList(lstComMembers);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// conversation member Types
        /// </summary>
        public void GetTypesInMainThread()
        {
            // Loads member types. The "none" entry is added before the reply is checked, so the
            // list holds at least that entry even when the call fails.
            try
            {
                // The request is posted with no form fields.
                string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
    "conevrsationmembertypes",
    DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
    DialogueLibCommonStaticData.intDefaultTimeOut, new string[] { });

                if (lstTypesVD != null)
                {
                    lstTypesVD.Clear();
                }
                else
                {
                    lstTypesVD = new List<DialogueVisualPanelData>();
                }
                lstTypesVD.Add(new DialogueVisualPanelData
                {
                    strId = "none",
                    strName = "None",
                    strImagePath = DialogueLibCommonStaticData.strImagePath + "member.png"
                });

                if (result != string.Empty)
                {
                    ClsMemberParsing objMemberTypeParsing = (ClsMemberParsing)obWebServiceAPI.GetServiceResponse(result, typeof(ClsMemberParsing));
                    if (objMemberTypeParsing != null)
                    {
                        if (objMemberTypeParsing.status == 1)
                        {
                            foreach (ClsMemberData obTypedItem in objMemberTypeParsing.list)
                            {
                                lstTypesVD.Add(new DialogueVisualPanelData
                                {
                                    strId = obTypedItem.id,
                                    strName = obTypedItem.name,
                                    strImagePath = DialogueLibCommonStaticData.strImagePath + "member.png"
                                });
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
        /// update Member List , remove the same member
        /// </summary>
        private void UpdateMembersList(List<DialogueVisualPanelData> lstNewMembers)
        {
            // Same exclusion rule as in GetMembersInMainThread: a candidate is dropped when a
            // row's id or its non-empty person equals the candidate's strId.
            try
            {
                if (lstMembersVD != null)
                {
                    lstMembersVD.Clear();
                }
                else
                {
                    lstMembersVD = new List<DialogueVisualPanelData>();
                }
                foreach (DialogueVisualPanelData obComMembers in lstNewMembers)
                {
                    {
                        if (lstConversationMembers.ToList().FindIndex(k => k.id == obComMembers.strId || (k.person != null && k.person.Length > 0 && k.person == obComMembers.strId)) == (-1))
                            lstMembersVD.Add(obComMembers);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Conversation API Calling
        /// <summary>
        /// Returns true only when the reply parses to a dictionary with "status" equal to "1". A
        /// missing key throws, is caught, and gives false. Local lists are not changed.
        /// </summary>
        public bool DeleteConversationFromServer()
        {
            bool result = false;
            try
            {
                string response = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "deleteconversation",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strCommunityId,
                        "item", obConversationVPDt.strId });

                if (response != string.Empty)
                {
                    Dictionary<String, String> maxResult = obWebServiceAPI.GetServiceResponse(response);
                    if (maxResult["status"] == "1")
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Sends "messages" = "yes" with the conversation and community ids. The as-cast yields
        /// null for an unexpected type, and the status read then throws into the catch, giving
        /// false.
        /// </summary>
        public bool CompleteConversationFromServer()
        {
            bool result = false;
            try
            {
                string response = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "completeconversation",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strCommunityId,
                        "item",obConversationVPDt.strId,
                        "messages", "yes"});

                if (response != string.Empty)
                {
                    ClsCompleteResponse objConversation = obWebServiceAPI.GetServiceResponse(response, typeof(ClsCompleteResponse)) as ClsCompleteResponse;
                    if (objConversation.status == 1)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Creating a conversationMember.
        /// </summary>
        /// <param name="strSelectedId">type selected member [id]</param>
        /// <param name="dispatcher">ui thread dispatcher</param>
        public int NewConversationMemberFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            // Result codes: 1 means the server accepted the add, -1 means no reply, and 0 means
            // any other outcome, including an exception. The local list is not touched.
            int intResult = 0;
            try
            {
                string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "newconversationmember",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strCommunityId,
                        "conversation",obConversationVPDt.strId,
                        "person",strSelectedId
                        });

                if (result != string.Empty)
                {
                    NewConversationMemberResponse objActionParsing = obWebServiceAPI.GetServiceResponse(result, typeof(NewConversationMemberResponse)) as NewConversationMemberResponse;
                    if (objActionParsing.status == 1)
                    {
                                intResult = 1;
                    }
                }
                else
                {
                    intResult = -1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return intResult;
        }

        /// <summary>
        /// Edits a conversationMember's type.
        /// </summary>
        /// <param name="strSelectedId">new type selected member Id</param>
        /// <param name="strConversationMemberId">selected conversationMember</param>
        /// <param name="dispatcher">ui thread dispatcher</param>
        public bool EditConversationMemberFromServer(string strSelectedId, string strConversationMemberId, Dispatcher dispatcher)
        {
            // strSelectedId is the new type and strConversationMemberId is the member row's id. On
            // success the whole list is reloaded on this thread with the current connection state
            // and the stored item width.
            bool blResult = false;
            try
            {
                string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "editconversationmember",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strCommunityId,
                        "conversation",obConversationVPDt.strId,
                        "person",strConversationMemberId,
                        "type",strSelectedId
                        });

                if (result != string.Empty)
                {
                    Dictionary<String, String> dictResult = obWebServiceAPI.GetServiceResponse(result);
                    if (dictResult["status"] == "1")
                    {
                        GetConversationMembersListFromServer(DialogueLibCommonStaticData.dicBaseURLs["newbase"], DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        obCommonFun.GetInternetValue(), dbConversationMemberItemWidth, dispatcher);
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
        /// Deletes a conversationMember from server.
        /// </summary>
        /// <param name="strSelectedId">delete item id</param>
        /// <param name="dispatcher">ui thread dispatcher</param>
        public bool DeleteConversationMemberFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            // On status "1" the row is removed locally through DeleteFromList, which may also
            // raise evtDelete. On any other outcome the list stays as it is.
            bool blResult = false;
            try
            {
                string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "deleteconversationmember",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strCommunityId,
                        "conversation",obConversationVPDt.strId,
                        "person",strSelectedId
                        });

                if (result != string.Empty)
                {
                    Dictionary<String, String> dictResult = obWebServiceAPI.GetServiceResponse(result);
                    if (dictResult["status"] == "1")
                    {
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
        /// Completes a conversationMember from server.
        /// </summary>
        /// <param name="strSelectedId">id of the selected CM item</param>
        /// <param name="dispatcher">ui thread dispatcher</param>
        public bool CompleteConversationMemberFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            // Unlike the calls above, "ref" here is the conversation id, not the community id. On
            // success the completed member is removed from the list.
            bool blResult = false;
            try
            {
                string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "completeconversationmember",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strId,
                        "person",strSelectedId
                        });

                if (result != string.Empty)
                {
                    Dictionary<String, String> dictResult = obWebServiceAPI.GetServiceResponse(result);
                    if (dictResult["status"] == "1")
                    {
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
        /// Approves a conversationMember from server.
        /// </summary>
        /// <param name="strSelectedId">id of the selected CM item</param>
        /// <param name="dispatcher">ui thread dispatcher</param>
        public bool ApproveConversationMemberFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            // On success the target row is found the same way as in DeleteFromList. It keeps its
            // place and takes the new datastatus under the "active" or "live" filter; under any
            // other filter it is removed from the view.
            bool blResult = false;
            try
            {
                string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "approveconversationmember",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strId,
                        "person",strSelectedId
                        });

                if (result != string.Empty)
                {
                    Dictionary<String, String> dicResult = obWebServiceAPI.GetServiceResponse(result);
                    if (dicResult["status"] == "1")
                    {
                        bool blSelect = false;
                        if (obSelectedConversationMemberData != null)
                        {
                            if (obSelectedConversationMemberData.id == strSelectedId)
                            {
                                blSelect = true;
                            }
                        }

                        if (!blSelect)
                        {
                            foreach (ConversationMemberData obtemp in lstConversationMembers)
                            {
                                if (obtemp.id == strSelectedId)
                                {
                                    obSelectedConversationMemberData = obtemp;
                                    break;
                                }
                            }
                        }

                        // If neither the selected row nor a search found a row,
                        // obSelectedConversationMemberData may be null here. The write then throws
                        // inside the lambda and is caught there, and true is still returned.
                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                if (strStatusFilter == "active" || strStatusFilter == "live")
                                {
                                    obSelectedConversationMemberData.datastatus = dicResult["datastatus"];
                                }
                                else
                                {
                                    lstConversationMembers.Remove(obSelectedConversationMemberData);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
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
        /// Same flow as the approve call, but a row stays visible only under the "draft" or "live"
        /// filter, because the member's status becomes a draft one.
        /// </summary>
        public bool DraftConversationMemberFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            bool blResult = false;
            try
            {
                string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "draftconversationmember",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strId,
                        "person",strSelectedId
                        });

                if (result != string.Empty)
                {
                    Dictionary<String, String> dicResult = obWebServiceAPI.GetServiceResponse(result);
                    if (dicResult["status"] == "1")
                    {
                        bool blSelect = false;
                        if (obSelectedConversationMemberData != null)
                        {
                            if (obSelectedConversationMemberData.id == strSelectedId)
                            {
                                blSelect = true;
                            }
                        }

                        if (!blSelect)
                        {
                            foreach (ConversationMemberData obtemp in lstConversationMembers)
                            {
                                if (obtemp.id == strSelectedId)
                                {
                                    obSelectedConversationMemberData = obtemp;
                                    break;
                                }
                            }
                        }

                        dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                if (strStatusFilter == "draft" || strStatusFilter == "live")
                                {
                                    obSelectedConversationMemberData.datastatus = dicResult["datastatus"];
                                }
                                else
                                {
                                    lstConversationMembers.Remove(obSelectedConversationMemberData);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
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
        /// Connact to a conversationMember from server.
        /// </summary>
        /// <param name="strSelectedId">id of the selected CM item</param>
        /// <param name="dispatcher">ui thread dispatcher</param>
        public bool ConversationContactFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            // Posts the contact request for one member and reports whether the status was "1". No
            // local state changes.
            bool blResult = false;
            try
            {
                string result = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        "conversationcontact",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                        DialogueLibCommonStaticData.intDefaultTimeOut, new string[] {
                        "ref", obConversationVPDt.strId,
                        "person",strSelectedId
                        });

                if (result != string.Empty)
                {
                    Dictionary<String, String> dicResult = obWebServiceAPI.GetServiceResponse(result);
                    if (dicResult["status"] == "1")
                    {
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

        #region Create List
        /// <summary>
        /// changing status list - bind list
        /// </summary>
        public List<DialogueVisualPanelData> CreateStatusFilterList()
        {
            // The strId values here are the strings that strStatusFilter is compared against.
            // "complete" is labelled "Archived" and "inactive" is labelled "Deleted".
            List<DialogueVisualPanelData> lst = new List<DialogueVisualPanelData>();
            try
            {
                lst.Add(new DialogueVisualPanelData
                {
                    strId = "live",
                    strName = "Live",
                    strImagePath = DialogueLibCommonStaticData.strImagePath + "live.png"
                });
                lst.Add(new DialogueVisualPanelData
                {
                    strId = "active",
                    strName = "Active",
                    strImagePath = DialogueLibCommonStaticData.strImagePath + "active.png"
                });
                lst.Add(new DialogueVisualPanelData
                {
                    strId = "draft",
                    strName = "Draft",
                    strImagePath = DialogueLibCommonStaticData.strImagePath + "drafts.png"
                });
                lst.Add(new DialogueVisualPanelData
                {
                    strId = "complete",
                    strName = "Archived",
                    strImagePath = DialogueLibCommonStaticData.strImagePath + "completes.png"
                });
                lst.Add(new DialogueVisualPanelData
                {
                    strId = "inactive",
                    strName = "Deleted",
                    strImagePath = DialogueLibCommonStaticData.strImagePath + "inactive.png"
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lst;
        }

        /// <summary>
        /// sort list - bind list
        /// </summary>
        public List<DialogueVisualPanelData> CreateSortList()
        {
            // The second entry's strId and strName both end with a space, so any comparison
            // against this id must include that trailing space.
            List<DialogueVisualPanelData> lst = new List<DialogueVisualPanelData>();
            try
            {
                lst.Add(new DialogueVisualPanelData
                {
                    strId = "name",
                    strName = "Name",
                    strImagePath = ""
                });
                lst.Add(new DialogueVisualPanelData
                {
                    strId = "status ",
                    strName = "Status ",
                    strImagePath = ""
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lst;
        }

        #endregion
    }
}
