using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Threading;
using Dialogue.CustomControl.Communities;
using Dialogue.Library;
using DialogueVisualPanel;
using GalveLio.Data;
using GalveLio.Logic;
using TelleTra;

namespace Dialogue.CustomControl.Groups
{
    /// <summary>
    /// The groups of a community: list ("groups"), view ("group"), approve / draft / complete / delete, and add / edit
    /// through the offline queue (newgroup / editgroup; the queue's results come back to OnOperationResult).
    /// </summary>
    public class GroupsLogic
    {
        public static bool blSelection;
        public ObservableCollection<GroupData> lstGroups = new ObservableCollection<GroupData>();
        public List<DialogueVisualPanelData> lstTypesVD;
        public List<DialogueVisualPanelData> lstAvailablities;
        public CommunityData obCommunityData;
        public GroupData obSelectedGroupData;
        public ClsQueueLogic objClsQueueLogic;
        public WebServiceAPI obWebServiceAPI = new WebServiceAPI();
        public int intPageNumber = 1;
        public string strSearchText = "";
        public string strStatusFilter = "live";
        public string strTypeFilter = "none";

        public event EventHandler evtShowProgress;
        public event EventHandler<Dictionary<string, string>> evtSendNotification;

        /// <summary>Reply of "group".</summary>
        private class GroupParsingData
        {
            public int status { get; set; }
            public GroupData data { get; set; }
        }

        public GroupsLogic(ClsQueueLogic objClsQueueLogic, List<DialogueVisualPanelData> lstGroupTypes, CommunityData obCommunityData, List<DialogueVisualPanelData> lstAvailablities)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            this.lstTypesVD = lstGroupTypes ?? new List<DialogueVisualPanelData>();
            this.obCommunityData = obCommunityData;
            this.lstAvailablities = lstAvailablities;
            if (objClsQueueLogic != null)
                objClsQueueLogic.evtOperationResult += (s, e) => OnOperationResult(e);
        }

        public void GetGroupsListFromServer(string strBaseUrl, string strSessionId, int intInternet, double dbWidth, Dispatcher dispatcher, string strTypeId, string strSearchText, string strStatus)
        {
            try
            {
                if (intPageNumber == 1)
                    dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => lstGroups.Clear()));
                if (intInternet != 0)
                {
                    string strResult = obWebServiceAPI.GetPost(strBaseUrl, "groups", strSessionId, "ref", obCommunityData.id, "type", strTypeId, "text", strSearchText, "status", strStatus, "page", intPageNumber.ToString());
                    if (strResult != string.Empty)
                    {
                        GroupsParsingData obParsingData = (GroupsParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(GroupsParsingData));
                        if (obParsingData != null && obParsingData.status == 1 && obParsingData.list != null)
                        {
                            dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                foreach (GroupData obGroup in obParsingData.list)
                                {
                                    obGroup.queuestatus = DialogueConstants.StatusLive;
                                    obGroup.dbGroupItemWidth = dbWidth;
                                    lstGroups.Add(obGroup);
                                }
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>The group's details from the server, copied into obGroup; null when not had.</summary>
        public GroupData GetSelectedGroup(GroupData obGroup, Dispatcher dispatcher)
        {
            try
            {
                string strResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "group", CytazaStaticData.obSessionStatus.strSessionStatus, "ref", obGroup.id);
                GroupParsingData obReply = strResult != string.Empty ? (GroupParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(GroupParsingData)) : null;
                if (obReply != null && obReply.status == 1 && obReply.data != null)
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        obGroup.name = obReply.data.name;
                        obGroup.description = obReply.data.description;
                        obGroup.type = obReply.data.type;
                        obGroup.datastatus = obReply.data.datastatus;
                    }));
                    return obGroup;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        public bool ApproveGroupFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            return GroupOperation("approvegroup", "Approve Group", strSelectedId);
        }

        public bool DraftGroupFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            return GroupOperation("draftgroup", "Draft Group", strSelectedId);
        }

        public bool CompleteGroupFromServer(string strSelectedId, Dispatcher dispatcher)
        {
            return GroupOperation("completegroup", "Complete Group", strSelectedId);
        }

        /// <summary>A live group is deleted on the server, a queued one leaves the queue; either leaves the list.</summary>
        public bool DeleteGroupLogic(GroupData obRefGroup, Dispatcher dispatcher)
        {
            bool blResult = false;
            try
            {
                if (obRefGroup.queuestatus == DialogueConstants.StatusLive)
                    blResult = GroupOperation("deletegroup", "Delete Group", obRefGroup.id);
                else if (objClsQueueLogic != null)
                {
                    objClsQueueLogic.removeFromNonFileQueue(obRefGroup.verify, false);
                    blResult = true;
                }
                if (blResult)
                    dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => lstGroups.Remove(obRefGroup)));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return blResult;
        }

        private bool GroupOperation(string strApi, string strNotification, string strSelectedId)
        {
            try
            {
                string strResult = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, strApi, CytazaStaticData.obSessionStatus.strSessionStatus, "ref", strSelectedId);
                Dictionary<string, string> dicResult = strResult != string.Empty ? obWebServiceAPI.GetServiceResponse(strResult) : null;
                if (dicResult != null && dicResult["status"] == "1")
                {
                    SendPushNotification(strNotification, obCommunityData.id);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        /// <summary>Shows a new / changed group and queues it (newgroup / editgroup).</summary>
        public void AddGroupinList(GroupData obGroupData, bool blAddQueue, bool blAddOperation, TextBlock tb = null)
        {
            try
            {
                if (blAddOperation)
                    lstGroups.Insert(0, obGroupData);
                if (blAddQueue && objClsQueueLogic != null)
                {
                    Dictionary<string, string> dicPostValues = new Dictionary<string, string>()
                    {
                        { "verify", obGroupData.verify }, { "name", obGroupData.name }, { "description", obGroupData.description ?? "" }, { "type", obGroupData.type ?? "" }
                    };
                    dicPostValues.Add("ref", blAddOperation ? obCommunityData.id : obGroupData.id);
                    objClsQueueLogic.handleObject(new ClsHeaderQueue()
                    {
                        intAttempt = 0, isFileUploading = false, strFilePath = "", strFileName = "", strFileSize = "", strFileType = "",
                        strObjectId = obGroupData.verify, strVerifyId = obGroupData.verify, strObjType = "group", strStatus = DialogueConstants.StatusQueue,
                        strApiName = blAddOperation ? "newgroup" : "editgroup", strOperation = blAddOperation ? DialogueConstants.Operation_add : DialogueConstants.Operation_edit,
                        objHashMapData = dicPostValues, dicDisplayData = new Dictionary<string, string>() { { "community", obCommunityData.id } }
                    });
                    objClsQueueLogic.StartQueue();
                }
                if (tb != null)
                    UpdateGroupCount(tb, lstGroups.Count);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>A queued group reached the server: it becomes live with its id (or error).</summary>
        public void OnOperationResult(ClsQResultArgs e)
        {
            try
            {
                if (e.objClsHeaderQueue == null || e.objClsHeaderQueue.strObjType != "group")
                    return;
                Dictionary<string, string> dicResult = e.strResult != null ? obWebServiceAPI.GetServiceResponse(e.strResult) : null;
                foreach (GroupData obGroup in lstGroups)
                {
                    if (obGroup.verify == e.objClsHeaderQueue.strVerifyId)
                    {
                        bool blOk = dicResult != null && dicResult["status"] == "1";
                        obGroup.queuestatus = blOk ? DialogueConstants.StatusLive : DialogueConstants.StatusError;
                        if (blOk && e.objClsHeaderQueue.strOperation == DialogueConstants.Operation_add && dicResult.ContainsKey("id"))
                        {
                            obGroup.id = dicResult["id"];
                            SendPushNotification("New Group", obCommunityData.id);
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void UpdateGroupCount(TextBlock txt, int intCount)
        {
            try
            {
                txt.Text = intCount == 0 ? "Groups" : intCount > 1 ? "Groups [" + intCount.ToString() + "]" : "Group [" + intCount.ToString() + "]";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public List<DialogueVisualPanelData> CreateStatusFilterList()
        {
            return new List<DialogueVisualPanelData>()
            {
                new DialogueVisualPanelData() { strId = "live", strName = "Live", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "live.png" },
                new DialogueVisualPanelData() { strId = "active", strName = "Active", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "active.png" },
                new DialogueVisualPanelData() { strId = "draft", strName = "Draft", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "draftst.png" },
                new DialogueVisualPanelData() { strId = "complete", strName = "Complete", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "completes.png" },
                new DialogueVisualPanelData() { strId = "inactive", strName = "Deleted", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "inactive.png" }
            };
        }

        public List<DialogueVisualPanelData> CreateSortList()
        {
            return new List<DialogueVisualPanelData>()
            {
                new DialogueVisualPanelData() { strId = "name", strName = "Name", strImagePath = "" },
                new DialogueVisualPanelData() { strId = "datastatus", strName = "Status", strImagePath = "" }
            };
        }

        private void SendPushNotification(string strName, string strRef)
        {
            Dictionary<string, string> dicPushData = new Dictionary<string, string>()
            {
                { "members", "" }, { "item", "" }, { "name", strName }, { "ref", strRef }, { "text", "" }, { "id", "" }, { "pntype", "memberevent" },
                { "sender", CytazaStaticData.obSessionStatus.strMemberAPIId }, { "device", "" }, { "type", "Everyone" }, { "key", "" }
            };
            evtSendNotification?.Invoke(this, dicPushData);
        }
    }
}
