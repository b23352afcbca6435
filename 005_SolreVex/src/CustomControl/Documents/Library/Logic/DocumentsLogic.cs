using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SolreVex.Library;
using SolreVex.CustomControl.Documents.Library.Data;
using GalveLio.Data;
using GalveLio.Logic;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
using VisualPanel;
using System.IO;
using System.Collections;
using System.Windows.Threading;
using AssistantLib.Logic;
using AssistantLib.Data;

namespace SolreVex.CustomControl.Documents.Library.Logic
{
    public class DocumentsLogic
    {
        public System.Collections.ObjectModel.ObservableCollection<document> lstDocuments = null;
        public List<VisualPanelData> lstTypeVD;
        public bool blSelection = false;
        public int intPageNumber = 1;
        public event EventHandler evtShowProgress;
        public event EventHandler evtUpdateProgressText;
        private document obSelectedDocumentData = null;

        public string strTypeFilterId = "none";
        public string strSearchText = "";
        public string strStatusFilter = "live";
        public DateTime? strStartDateFilter = null;
        public DateTime? strEndDateFilter = null;

        public string strSuperParentId = "";

        CommonFunction obCommonFun;
        WebServiceAPI obWebServiceAPI;
        ClsQueueLogic obQueueLogic;
        AssistantLogic obAssistantLogic;
        public double dbDocumentItemWidth;
        public double dbDocumentItemHeight;
        public long lgMaxFileSize;
        public String strBaseURL, strIdType, strQUploadFolder, strDownloadFolder, strSessionId;
        public String strParentStatus;
        public String strObjectType, strDisplayType, strSingularDisplayText, strPluralDisplayText;
        public String strGroupName, strGroupKey, strGroupType, strGroupParentId;
        public String strFileADDUpload;
        public String strParentIdParameterKey, strEditItemParameterKey, strParentType;
        public String strViewItemParameterKey, strFileDownloadApi;
        public bool isAddGroupUINeeded;
        public bool isGroupRequired;
        public bool isGroupEditable;
        public bool isNeedToRefreshGroup;
        public bool isGroupHasImage;
        public bool isFileHasGroups;
        public bool isFileHasName;
        public bool isFileHasDescription;
        public bool isMultipleFileSelectionEnable;
        public bool isAddByRef;
        private List<string> lstRemovableApis = null;

        public DocumentsLogic(ClsQueueLogic obQueueLogic, AssistantLogic obAssistantLogic, String strBaseURL, String strIdType, String strQUploadFolder,
            long lgMaxFileSize, String strDownloadFolder, String strSessionId, String strParentStatus, SolidColorBrush scbAppColor,
            String strObjectType, String strDisplayType, String strSingularDisplayText, String strPluralDisplayText, String strGroupName, String strGroupKey, String strGroupType, String strGroupParentId, String strFileADDUpload,
            String strParentIdParameterKey, String strEditItemParameterKey, String strParentType, String strSuperParentId,String strViewItemParameterKey,
            bool isAddGroupUINeeded, bool isGroupRequired, bool isGroupEditable, bool isNeedToRefreshGroup, bool isGroupHasImage, bool isFileHasGroups,
            bool isFileHasName, bool isFileHasDescription, bool isMultipleFileSelectionEnable, bool isAddByRef, List<string> lstRemovableApis, string strFileDownloadApi)
        {
             
            this.strParentStatus = strParentStatus;
            BramevelDocsStyleLibrary.Instance().scbTitleTextColor = scbAppColor;
            BramevelDocsStyleLibrary.Instance().scbAppColor = scbAppColor;
            this.strFileDownloadApi = strFileDownloadApi;
            this.obQueueLogic = obQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            this.strQUploadFolder = strQUploadFolder;
            this.strDownloadFolder = strDownloadFolder;
            this.strSessionId = strSessionId;
            this.strObjectType = strObjectType;
            this.strDisplayType = strDisplayType;
            this.strSingularDisplayText = strSingularDisplayText;
            this.strPluralDisplayText = strPluralDisplayText;
            this.strGroupName = strGroupName;
            this.strGroupKey = strGroupKey;
            this.strGroupParentId = strGroupParentId;
            this.strGroupType = strGroupType;
            this.strFileADDUpload = strFileADDUpload;
            this.strParentIdParameterKey = strParentIdParameterKey;
            this.strEditItemParameterKey = strEditItemParameterKey;
            this.strViewItemParameterKey = strViewItemParameterKey;
            this.strParentType = strParentType;
            this.strSuperParentId = strSuperParentId;
            this.isAddGroupUINeeded = isAddGroupUINeeded;

            this.isGroupRequired = isGroupRequired;
            this.isGroupEditable = isGroupEditable;
            this.isNeedToRefreshGroup = isNeedToRefreshGroup;
            this.isGroupHasImage = isGroupHasImage;
            this.isFileHasGroups = isFileHasGroups;
            this.isFileHasName = isFileHasName;
            this.isFileHasDescription = isFileHasDescription;
            this.isMultipleFileSelectionEnable = isMultipleFileSelectionEnable;
            this.isAddByRef = isAddByRef;
            this.lgMaxFileSize = lgMaxFileSize;
            this.lstRemovableApis = lstRemovableApis;
            obCommonFun = CommonFunction.GetInstance();
            lstDocuments = new ObservableCollection<document>();
            obWebServiceAPI = new WebServiceAPI();
            this.strBaseURL = strBaseURL;
            this.strIdType = strIdType;
            lstTypeVD = new List<VisualPanelData>();
        }

        public void RefreshDocumentsLogic(String strIdType, String strSessionId, String strParentStatus, String strGroupParentId, string strSuperParentId)
        {
            try
            {
                this.strIdType = strIdType;
                this.strSessionId = strSessionId;
                this.strParentStatus = strParentStatus;
                this.strGroupParentId = strGroupParentId;
                this.strSuperParentId = strSuperParentId;
                if (lstTypeVD != null)
                    lstTypeVD.Clear();
                if (lstDocuments != null)
                    lstDocuments.Clear();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        #region Operation on queuefinish

        public Dictionary<string, string> OnOperationResult(ClsQResultArgs e, Dispatcher dispatcher)
        {
            Dictionary<string, string> dicResult = null;
            try
            {

                dicResult = e.strResult != null ? obWebServiceAPI.GetServiceResponse(e.strResult) : null;
                if (e.objClsHeaderQueue.strOperation == "add" || e.objClsHeaderQueue.strOperation == "edit")
                {
                    if (!e.IsVerify || (e.IsVerify && e.objClsHeaderQueue.strOperation != "add"))
                    {
                        foreach (document objDocument in lstDocuments)
                        {
                            if (objDocument.verify == e.objClsHeaderQueue.strVerifyId)
                            {
                                dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    try
                                    {
                                        if (dicResult != null)
                                        {
                                            if (dicResult["status"] == "1")
                                            {
                                                objDocument.queuestatus = "live";
                                                if (e.objClsHeaderQueue.strOperation == "add")
                                                {
                                                    objDocument.id = dicResult["id"];
                                                }
                                                else
                                                {
                                                    dicResult.Add("id", objDocument.id);
                                                }
                                                objDocument.datastatus = dicResult["datastatus"];
                                            }
                                            else
                                                objDocument.queuestatus = "error";
                                        }
                                        else
                                            objDocument.queuestatus = "error";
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
                    else
                    {
                        document objQ = null;
                        document objMain = null;
                        foreach (document document in lstDocuments)
                        {
                            if (document.verify == e.objClsHeaderQueue.strVerifyId && document.queuestatus == "queue")
                            {
                                objQ = document;
                                if (objMain != null || dicResult == null)
                                {
                                    break;
                                }
                            }
                            if (dicResult != null && document.id == dicResult["id"] && document.queuestatus == "live")
                            {
                                objMain = document;
                                if (objQ != null)
                                {
                                    break;
                                }
                            }
                        }

                            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate 
                            {
                                try
                                {
                                if(objMain==null)
                                {
                                    if (objQ != null && dicResult == null)
                                    {
                                        objQ.queuestatus = "error";
                                    }
                                    else if (objQ != null)
                                    {
                                        objQ.queuestatus = "live";
                                        objQ.id = dicResult["id"];
                                        objQ.filetype = dicResult["filetype"]=="None" || dicResult["filetype"].ToLower() == "unknown" ? "Other" : dicResult["filetype"];
                                    }
                                }
                                else
                                {
                                    if (objQ != null)
                                    {
                                        lstDocuments.Remove(objQ);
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
            catch (Exception) { }
            return dicResult;
        }

        #endregion

        #region Add list
        public void AddDocumentinList(document objDocumentData, bool blAddQueue, bool blAddOperation, System.Windows.Controls.TextBlock tb = null)
        {
            try
            {
                if (!blAddQueue)
                    lstDocuments.Add(objDocumentData);
                else
                {
                    if((strTypeFilterId == "none" || strTypeFilterId==objDocumentData.group) &&
        (strStatusFilter == "live" || strStatusFilter == objDocumentData.datastatus.ToLower()) &&
        (!(strStartDateFilter != null || strEndDateFilter != null) || (strEndDateFilter >= DateTime.Now.Date)))
                    lstDocuments.Insert(0, objDocumentData);
                    AddInQueue(objDocumentData, blAddOperation);
                }

                if (tb != null)
                    UpdateDocumentCount(tb, lstDocuments.Count);
                if (evtUpdateProgressText != null)
                    evtUpdateProgressText(null, null);

            }
            catch (Exception e)
            {
                if (CommonStaticData.blDisplayException) MessageBox.Show(e.Message + "AddDocumentinList");
            }
        }

        public void AddInQueue(document objDocumentData, bool blAddOperation)
        {
            try
            {
                if (objDocumentData.blNeedToUpdateFile && File.Exists(objDocumentData.filepath) || !objDocumentData.blNeedToUpdateFile)
                {
                    String strFilePath = "", strFileName = "", strFileSize = "", strFileType = "";
                    if (objDocumentData.blNeedToUpdateFile)
                    {
                        #region AddFileInUploadFolder

                        // Add file in Queue_Upload_Folder
                        String strCurTime = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                        FileInfo file = new FileInfo(objDocumentData.filepath);
                        strFileName = file.Name;
                        Int64 lgFileLen = file.Length;
                        strFileSize = lgFileLen.ToString();

                        string strExtension = file.Extension;
                        strFileType = "Other";
                        if(strExtension!=null && strExtension.Length>0)
                        {
                            strFileType = obCommonFun.GetFileType(strExtension);
                        }
                        else
                        {
                            strExtension = "";
                        }
                        strFilePath = strQUploadFolder + strCurTime + strExtension;
                        if (lgFileLen <= lgMaxFileSize)
                        {
                            File.Copy(objDocumentData.filepath, strFilePath);
                        }

                        objDocumentData.filename = strFileName;
                        objDocumentData.filetype = strFileType;
                        objDocumentData.filesize = strFileSize;
                        #endregion
                    }


                    ClsHeaderQueue obClsHeaderQueue = new ClsHeaderQueue();
                    obClsHeaderQueue.intAttempt = 0;
                    obClsHeaderQueue.isFileUploading = objDocumentData.blNeedToUpdateFile;
                    obClsHeaderQueue.strFilePath = strFilePath;
                    obClsHeaderQueue.strObjectId = objDocumentData.verify;
                    obClsHeaderQueue.strObjType = strObjectType;
                    obClsHeaderQueue.strStatus = "queue";
                    obClsHeaderQueue.strVerifyId = objDocumentData.verify;

                    obClsHeaderQueue.strFileName = strFileName;
                    obClsHeaderQueue.strFileSize = strFileSize;
                    obClsHeaderQueue.strFileType = strFileType;
                    Dictionary<string, string> dicallData = new Dictionary<string, string>();
                    dicallData.Add("verify", objDocumentData.verify);
                    dicallData.Add("type", strParentType);

                    if (blAddOperation)
                    {
                        //Add Query
                        obClsHeaderQueue.strApiName = "new" + strObjectType;
                        obClsHeaderQueue.strOperation = "add";
                        dicallData.Add("ref", strIdType);
                        if (!isAddByRef)
                        {
                            dicallData.Add("group", objDocumentData.group);
                            if (isFileHasName)
                                dicallData.Add("name", objDocumentData.name);
                            if (isFileHasDescription)
                                dicallData.Add("description", objDocumentData.description);


                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(objDocumentData.itemref))
                            {
                                dicallData.Add("group", objDocumentData.group);
                                dicallData.Add("item", objDocumentData.itemref);
                            }
                            else
                            {
                                dicallData.Add("item", "none");
                                if(!String.IsNullOrEmpty(strSuperParentId))
                                    dicallData.Add("group", strSuperParentId);
                                if (isFileHasName)
                                    dicallData.Add("name", objDocumentData.name);
                                if (isFileHasDescription)
                                    dicallData.Add("description", objDocumentData.description);
                            }
                        }
                    }
                    else
                    {
                        dicallData.Add("group", objDocumentData.group);
                        if (isFileHasName)
                            dicallData.Add("name", objDocumentData.name);
                        if (isFileHasDescription)
                            dicallData.Add("description", objDocumentData.description);
                        //Edit Query
                        obClsHeaderQueue.strApiName = "edit"+ strObjectType;
                        obClsHeaderQueue.strOperation = "edit";
                      
                        dicallData.Add(strParentIdParameterKey, strIdType);
                        dicallData.Add(strEditItemParameterKey, objDocumentData.id);
                        obSelectedDocumentData = null;
                        foreach (document document in lstDocuments)
                        {
                            if (document.id == objDocumentData.id)
                            {
                                obSelectedDocumentData = document;
                                break;
                            }
                        }

                        if (obSelectedDocumentData!=null)
                        {
                            if ((strTypeFilterId == "none" || strTypeFilterId == objDocumentData.group) &&
            (strStatusFilter == "live" || strStatusFilter == objDocumentData.datastatus.ToLower()) &&
            (!(strStartDateFilter != null || strEndDateFilter != null) || (strEndDateFilter >= DateTime.Now.Date)))
                            {
                                obSelectedDocumentData.verify = objDocumentData.verify;
                                obSelectedDocumentData.name = objDocumentData.name;
                                obSelectedDocumentData.description = objDocumentData.description;
                                obSelectedDocumentData.groupname = objDocumentData.groupname;
                                obSelectedDocumentData.group = objDocumentData.group;
                                obSelectedDocumentData.filename = objDocumentData.filename;
                                obSelectedDocumentData.filetype = objDocumentData.filetype;
                                obSelectedDocumentData.filesize = objDocumentData.filesize;
                                obSelectedDocumentData.queuestatus = "queue";
                            }
                            else
                            {
                                lstDocuments.Remove(obSelectedDocumentData);
                            }
                        }
                    }
                    obClsHeaderQueue.objHashMapData = dicallData;
                    obClsHeaderQueue.dicDisplayData = new Dictionary<string, string>();
                    obClsHeaderQueue.dicDisplayData.Add("groupname", objDocumentData.groupname);
                    if (!isFileHasName && !string.IsNullOrEmpty(objDocumentData.name))
                    {
                        obClsHeaderQueue.dicDisplayData.Add("name", objDocumentData.name);
                    }
                    obQueueLogic.handleObject(obClsHeaderQueue);
                    obQueueLogic.StartQueue();
                }
            }
            catch (Exception e)
            {
                if (CommonStaticData.blDisplayException) MessageBox.Show(e.Message + "AddQueue");
            }
        }

        public void AddInQueueAsRef(document objDocumentData, bool blAddOperation)
        {
            try
            {
                if (objDocumentData.blNeedToUpdateFile && File.Exists(objDocumentData.filepath) || !objDocumentData.blNeedToUpdateFile)
                {
                    String strFilePath = "", strFileName = "", strFileSize = "", strFileType = "";

                    if (objDocumentData.blNeedToUpdateFile)
                    {
                        #region AddFileInUploadFolder

                        // Add file in Queue_Upload_Folder
                        String strCurTime = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                        FileInfo file = new FileInfo(objDocumentData.filepath);
                        strFileName = file.Name;
                        Int64 lgFileLen = file.Length;
                        strFileSize = lgFileLen.ToString();

                        string strExtension = file.Extension;
                        strFileType = "Other";
                        if (strExtension != null && strExtension.Length > 0)
                        {
                            strFileType=obCommonFun.GetFileType(strExtension);
                              
                        }
                        else
                        {
                            strExtension = "";
                        }
                          strFilePath = strQUploadFolder + strCurTime + strExtension;
                        if (lgFileLen <= lgMaxFileSize)
                        {
                            File.Copy(objDocumentData.filepath, strFilePath);
                        }
                        objDocumentData.filename = strFileName;
                        objDocumentData.filetype = strFileType;
                        objDocumentData.filesize = strFileSize;

                        #endregion
                    }

                    ClsHeaderQueue obClsHeaderQueue = new ClsHeaderQueue();
                    obClsHeaderQueue.intAttempt = 0;
                    obClsHeaderQueue.isFileUploading = objDocumentData.blNeedToUpdateFile;
                    obClsHeaderQueue.strFilePath = strFilePath;
                    obClsHeaderQueue.strObjectId = objDocumentData.verify;
                    obClsHeaderQueue.strObjType = strObjectType;
                    obClsHeaderQueue.strStatus = "queue";
                    obClsHeaderQueue.strVerifyId = objDocumentData.verify;

                    obClsHeaderQueue.strFileName = strFileName;
                    obClsHeaderQueue.strFileSize = strFileSize;
                    obClsHeaderQueue.strFileType = strFileType;
                    Dictionary<string, string> dicallData = new Dictionary<string, string>();
                    dicallData.Add("verify", objDocumentData.verify);
                    dicallData.Add("group", objDocumentData.group);
                    if (isFileHasName)
                        dicallData.Add("name", objDocumentData.name);
                    if (isFileHasDescription)
                        dicallData.Add("description", objDocumentData.description);
                    dicallData.Add("type", strParentType);

                    if (blAddOperation)
                    {
                        //Add Query
                        obClsHeaderQueue.strApiName = "new" + strObjectType;
                        obClsHeaderQueue.strOperation = "add";
                        dicallData.Add("ref", strIdType);
                    }
                    else
                    {
                        //Edit Query
                        obClsHeaderQueue.strApiName = "edit"+strObjectType;
                        obClsHeaderQueue.strOperation = "edit";
                        dicallData.Add(strParentIdParameterKey, strIdType);
                        dicallData.Add(strEditItemParameterKey, objDocumentData.id);
                        
                        obSelectedDocumentData = null;
                        foreach (document document in lstDocuments)
                        {
                            if (document.id == objDocumentData.id)
                            {
                                obSelectedDocumentData = document;
                                break;
                            }
                        }

                        if (obSelectedDocumentData!=null)
                        {
                        if ((strTypeFilterId == "none" || strTypeFilterId == objDocumentData.group) &&
        (strStatusFilter == "live" || strStatusFilter == objDocumentData.datastatus.ToLower()) &&
        (!(strStartDateFilter != null || strEndDateFilter != null) || (strEndDateFilter >= DateTime.Now.Date)))
                            {
                                obSelectedDocumentData.verify = objDocumentData.verify;
                                obSelectedDocumentData.name = objDocumentData.name;
                                obSelectedDocumentData.description = objDocumentData.description;
                                obSelectedDocumentData.groupname = objDocumentData.groupname;
                                obSelectedDocumentData.group = objDocumentData.group;
                                obSelectedDocumentData.filename = objDocumentData.filename;
                                obSelectedDocumentData.filetype = objDocumentData.filetype;
                                obSelectedDocumentData.filesize = objDocumentData.filesize;
                                obSelectedDocumentData.queuestatus = "queue";
                            }
                            else
                            {
                                lstDocuments.Remove(obSelectedDocumentData);
                            }
                        }
                    }
                    obClsHeaderQueue.objHashMapData = dicallData;
                    obClsHeaderQueue.dicDisplayData = new Dictionary<string, string>();
                    obClsHeaderQueue.dicDisplayData.Add("groupname", objDocumentData.groupname);
                    obQueueLogic.handleObject(obClsHeaderQueue);
                    obQueueLogic.StartQueue();
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region Start/Null Queue Event
        public void NullQueueEvent()
        {
            try
            {
            }
            catch (Exception )
            {
                if (CommonStaticData.blDisplayException) throw;
            }
        }
        #endregion

        #region GetListFromServer

        public void GetDocumentsListFromServer(String strSessionId, String strTypeId, String strText, int intInternet, String strStatus, String strStartDate, String strEndDate, Dispatcher dispatcher, double dbWidth, bool blTypeCal)
        {
            try
            {
                try
                {
                    WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                    
                    if (intPageNumber == 1)
                    {
                        if (lstDocuments != null)
                        {
                            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                              {
                                  try
                                  {
                                      lstDocuments.Clear();
                                  }
                                  catch (Exception e)
                                  {
                                      Console.WriteLine(e.StackTrace);
                                  }
                              }));
                        }
                        else
                        {
                            lstDocuments = new ObservableCollection<document>();
                        }
                    }

                    if(intInternet!=0)
                    {
                        if(!string.IsNullOrEmpty(strSuperParentId))
                        {
                            strTypeId = strSuperParentId;
                        }
                        string strResult = obWebServiceAPI.GetPost(strBaseURL, strObjectType + "s", strSessionId, "ref", strIdType, "type", strParentType, "group", strTypeId, "text", strText, "status", strStatus, "from", strStartDate, "to", strEndDate, "page", intPageNumber.ToString());
                        HandleResponse(strResult, dbWidth, dispatcher);
                    }
                    else
                    {
                        if (intPageNumber == 1)
                        {
                            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                try
                                {
                                    AddQueueDocumentsAtTopOfList();
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }
                            }));
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                if (blTypeCal)
                    GetTypeInMainThread();
            }
        }

        public void GetDocumentsListFromServerUsingAssistant(String strTypeId, String strText, String strStatus, String strStartDate, String strEndDate, Dispatcher dispatcher, double dbWidth, bool blTypeCal)
        {
            try
            {
                try
                {
                    WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                    
                    if (intPageNumber == 1)
                    {
                        if (lstDocuments != null)
                        {
                            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                try
                                {
                                    lstDocuments.Clear();
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }
                            }));
                        }
                        else
                        {
                            lstDocuments = new ObservableCollection<document>();
                        }
                    }
                    if (!string.IsNullOrEmpty(strSuperParentId))
                    {
                        strTypeId = strSuperParentId;
                    }
                    string strTaskName = strObjectType + "s";
                    AssistantData obAssistantData = new AssistantData(strTaskName, strTaskName, strTaskName, null, null, "");
                    obAssistantData.parameters.Add("ref", strIdType);
                    obAssistantData.parameters.Add("type", strParentType);
                    obAssistantData.parameters.Add("group", strTypeId);
                    obAssistantData.parameters.Add("text", strText);
                    obAssistantData.parameters.Add("status", strStatus);
                    obAssistantData.parameters.Add("from", strStartDate);
                    obAssistantData.parameters.Add("to", strEndDate);
                    obAssistantData.parameters.Add("page", intPageNumber.ToString());
                    obAssistantData.nonParameters = new Dictionary<string, string>();
                    obAssistantData.nonParameters.Add("blTypeCal", blTypeCal.ToString());
                    if (lstRemovableApis != null && lstRemovableApis.Count > 0)
                    {
                        obAssistantData.lstOtherRemovableAPIs = new List<string>(lstRemovableApis);
                    }
                    obAssistantLogic.AddAPIInAssitant(obAssistantData, false, false, false);
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                if (blTypeCal)
                    GetTypeInMainThread();
            }
        }

        public void HandleResponse(string strResult, double dbWidth, Dispatcher dispatcher)
        {
            try
            {
                if (intPageNumber == 1)
                {
                    if (lstDocuments != null)
                    {
                        dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            try
                            {
                                lstDocuments.Clear();
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.StackTrace);
                            }
                        }));
                    }
                    else
                    {
                        lstDocuments = new ObservableCollection<document>();
                    }
                }

                if (strResult != string.Empty)
                {
                    DocumentsParsingData obDocumentsParsingData = (DocumentsParsingData)obWebServiceAPI.GetServiceResponse(strResult,typeof(DocumentsParsingData));
                    if (obDocumentsParsingData != null)
                    {
                        if (obDocumentsParsingData.status == 1 && obDocumentsParsingData.list != null)
                        {
                            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate {
                                try
                                {
                                    foreach (document document in obDocumentsParsingData.list)
                                    {
                                        document.queuestatus = "live";
                                        document.progress = "";
                                        document.dbDocumentItemWidth = dbWidth;
                                        if (string.IsNullOrEmpty(document.name))
                                        {
                                            document.name = document.filename;
                                        }
                                        if (string.IsNullOrEmpty(document.datastatus))
                                        {
                                            document.datastatus = "Active";
                                        }
                                        document.scbBackground = BramevelDocsStyleLibrary.Instance().scbBGColorYellow;
                                        document.scbBorder = BramevelDocsStyleLibrary.Instance().scbBdrColorYellow;
                                        lstDocuments.Add(document);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }
                            })
                            );
                        }
                    }
                }

                if (intPageNumber == 1)
                {
                    dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        try
                        {
                            AddQueueDocumentsAtTopOfList();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.StackTrace);
                        }
                    }));
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }

        }

        private void AddQueueDocumentsAtTopOfList()
        {
            try
            {
                List<ClsHeaderQueue> lstHeaderQueueData = obQueueLogic.getArrHeaderQueueData(true);
                if (lstHeaderQueueData != null)
                {
                    foreach (ClsHeaderQueue obHeaderQueueData in lstHeaderQueueData)
                    {
                        if (obHeaderQueueData.strObjType == strObjectType)
                        {
                            if (obHeaderQueueData.strOperation == "add")
                            {
                                if (strIdType == obHeaderQueueData.objHashMapData["ref"])
                                {
                                    if (!String.IsNullOrEmpty(strSuperParentId) && strSuperParentId != "none" && (!obHeaderQueueData.objHashMapData.ContainsKey("group") || strSuperParentId !=obHeaderQueueData.objHashMapData["group"]))
                                        continue;
                                    document objNomCaseData = new document();
                                    objNomCaseData.datastatus = "Active";
                                    objNomCaseData.id = obHeaderQueueData.strVerifyId;
                                    objNomCaseData.verify = obHeaderQueueData.strVerifyId;
                                    objNomCaseData.updated = DateTime.Now.ToString("dd-MMM-yyyy HH:mm");
                                    if (isFileHasName && obHeaderQueueData.objHashMapData.ContainsKey("name"))
                                        objNomCaseData.name = obHeaderQueueData.objHashMapData["name"];
                                    else if (obHeaderQueueData.dicDisplayData.ContainsKey("name"))
                                    {
                                        objNomCaseData.name = obHeaderQueueData.dicDisplayData["name"];
                                    }
                                    if (isFileHasDescription && obHeaderQueueData.objHashMapData.ContainsKey("description"))
                                        objNomCaseData.description = obHeaderQueueData.objHashMapData["description"];
                                    if (isFileHasGroups && obHeaderQueueData.objHashMapData.ContainsKey("group"))
                                    {
                                        objNomCaseData.group = obHeaderQueueData.objHashMapData["group"];
                                        objNomCaseData.groupname = obHeaderQueueData.dicDisplayData["groupname"];
                                    }
                                    if (isAddByRef)
                                    {
                                        if (obHeaderQueueData.objHashMapData.ContainsKey("item"))
                                            objNomCaseData.itemref = obHeaderQueueData.objHashMapData["item"];
                                    }
                                    objNomCaseData.filename = obHeaderQueueData.strFileName;
                                    objNomCaseData.filesize = obHeaderQueueData.strFileSize;
                                    objNomCaseData.filetype = obHeaderQueueData.strFileType;
                                    objNomCaseData.queuestatus = "queue";
                                    objNomCaseData.created = DateTime.Now.ToString("dd-MMM-yyyy HH:mm");
                                    objNomCaseData.dbDocumentItemWidth = dbDocumentItemWidth;
                                    objNomCaseData.queueoperation = "add";
                                    objNomCaseData.scbBackground = BramevelDocsStyleLibrary.Instance().scbBGColorYellow;
                                    objNomCaseData.scbBorder = BramevelDocsStyleLibrary.Instance().scbBdrColorYellow;
                                    lstDocuments.Insert(0, objNomCaseData);
                                }
                            }
                            else
                            {
                                if (lstDocuments != null)
                                {
                                    foreach (document objDocument in lstDocuments)
                                    {
                                        if (objDocument.id == obHeaderQueueData.objHashMapData[strEditItemParameterKey])
                                        {
                                            objDocument.verify = obHeaderQueueData.strVerifyId;
                                            if (isFileHasName)
                                                objDocument.name = obHeaderQueueData.objHashMapData["name"];
                                            if (isFileHasDescription)
                                                objDocument.description = obHeaderQueueData.objHashMapData["description"];
                                            if (isFileHasGroups)
                                            objDocument.group = obHeaderQueueData.objHashMapData.ContainsKey("group") ? obHeaderQueueData.objHashMapData["group"] : "";
                                            objDocument.filename = obHeaderQueueData.strFileName;
                                            objDocument.filesize = obHeaderQueueData.strFileSize;
                                            objDocument.filetype = obHeaderQueueData.strFileType;
                                            objDocument.updated = DateTime.Now.ToString("dd-MMM-yyyy HH:mm");
                                            objDocument.queuestatus = "queue";
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }

                    if (lstHeaderQueueData.Count > 0)
                    {
                        obQueueLogic.StartQueue();
                    }

                }
            }
            catch (Exception)
            {
            }

        }

        #endregion

        #region Selected document

        public document GetSelectedDocument(string strRef)
        {
            document objDocument = null;
            try
            {
                WebServiceAPI webServiceAPIData_S = new WebServiceAPI();
                String strResult_S = webServiceAPIData_S.GetPost(strBaseURL, strObjectType, strSessionId,strParentIdParameterKey,strIdType,strViewItemParameterKey,strRef,"type",strParentType);
                if (strResult_S != string.Empty)
                {
                    SelectedDocument obSelectedDocument = (SelectedDocument)webServiceAPIData_S.GetServiceResponse(strResult_S, typeof(SelectedDocument));
                    if (obSelectedDocument!=null)
                    {
                        if (obSelectedDocument.status == 1)
                        {
                            objDocument = new document
                            {
                                datastatus = obSelectedDocument.datastatus,
                                updated = obSelectedDocument.updated,
                                displayfilepath = obSelectedDocument.filepath,
                                html = obSelectedDocument.html,
                                id = strRef,
                                created = obSelectedDocument.created,
                                description = obSelectedDocument.description,
                                name = obSelectedDocument.name,
                                queuestatus = "live",
                                filename = obSelectedDocument.filename,
                                groupname = obSelectedDocument.groupname,
                                group = obSelectedDocument.group,
                                filetype = obSelectedDocument.filetype,
                                filesize = obSelectedDocument.filesize
                            };
                        }
                        
                    }
                   
                }  
            }
            catch (Exception )
            {
                if (CommonStaticData.blDisplayException) throw;
            }
            return objDocument;
        }

        #endregion

        #region Get GroupList

        private String strGetIdList(List<document> lstSelectedDocument)
        {
            String strGroup = "";

            try
            {
                foreach (document objDocument in lstSelectedDocument)
                {
                    strGroup += objDocument.id + ",";
                }
                strGroup = strGroup.Remove(strGroup.Length - 1);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }

            return strGroup;
        }

        #endregion

        #region Delete


        public int DeleteDocumentFromServer(List<document> lstDocument, Dispatcher dispatcher)
        {
            int intDeleteVolume = 0;
            try
            {

                String strSelectedId = strGetIdList(lstDocument);

                String strResult = obWebServiceAPI.GetPost(strBaseURL, "delete"+ strObjectType, strSessionId, strParentIdParameterKey, strIdType, strEditItemParameterKey, strSelectedId, "type", strParentType);
                if (strResult != string.Empty)
                {
                    Dictionary<String, String> dicResult = obWebServiceAPI.GetServiceResponse((strResult));
                    if (dicResult["status"] == "1")
                    {

                        intDeleteVolume = DeleteFromList(dispatcher, dicResult["list"], lstDocument, int.Parse(dicResult["volume"]));

                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return intDeleteVolume;

        }

        public int DeleteDocumentLogic(List<document> lstSelectedDocuments, Dispatcher dispatcher)
        {
            int intDeleteVolume = 0;
            try
            {
                document objDocument = lstSelectedDocuments[0];
                if (objDocument.queuestatus == "live")
                {
                    if (obCommonFun.GetInternetValue() != 0)
                        intDeleteVolume = DeleteDocumentFromServer(lstSelectedDocuments, dispatcher);
                }
                else if (objDocument.queuestatus == "queue")
                {
                    foreach (document obDocument in lstSelectedDocuments)
                        obQueueLogic.removeFromFileQueue(obDocument.verify,true);
                    String strSelectedId = strGetIdList(lstSelectedDocuments);
                    intDeleteVolume = DeleteFromList(dispatcher, strSelectedId, lstSelectedDocuments, lstSelectedDocuments.Count);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return intDeleteVolume;

        }

        private int DeleteFromList(Dispatcher dispatcher, string strSelectedId, List<document> lstSelectedDocument, int intVolume)
        {
            int intDeleteVolume = lstSelectedDocument.Count - intVolume;
            try
            {
                String[] strArray = strSelectedId.Split(',');

                for (int intTemp = 0; intTemp < strArray.Length; intTemp++)
                {
                    document obMatchedDocument = null;
                    foreach (document obDocumentOB in lstDocuments)
                    {
                        if (obDocumentOB.id == strArray[intTemp])
                        {
                            obMatchedDocument = obDocumentOB;
                            break;
                        }
                    }
                    if (obMatchedDocument != null)
                    {
                        dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            try
                            {
                                obMatchedDocument.blSelect = false;
                                lstDocuments.Remove(obMatchedDocument);
                                lstSelectedDocument.Remove(obMatchedDocument);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.StackTrace);
                            }
                        }));
                    }
                }
            }
            catch (Exception)
            {
            }
            return intDeleteVolume;
        }

        #endregion

        #region Update Document Count
        public void UpdateDocumentCount(TextBlock txt, int intCount)
        {
            try
            {
                String strReturnDisplay = strSingularDisplayText;
                if (txt.Tag != null)
                    txt.Text = intCount == 0 ? "No " + strPluralDisplayText :
              intCount > 1 ? intCount.ToString() + " " + strPluralDisplayText : intCount.ToString() + " " + strSingularDisplayText;
                else
                    txt.Text = intCount == 0 ? strPluralDisplayText :
              intCount > 1 ? strPluralDisplayText + " (" + intCount.ToString() + ")" : strSingularDisplayText + " (" + intCount.ToString() + ")";

            }
            catch (Exception e)
            {
                if (CommonStaticData.blDisplayException) throw e;
            }
        }

        #endregion

        #region Complete

        public int CompleteDocumentFromServer(List<document> lstSelectedDocument, Dispatcher dispatcher)
        {
            int intCompletedVolume = 0;
            try
            {

                String strSelectedId = strGetIdList(lstSelectedDocument);

                String strResult = obWebServiceAPI.GetPost(strBaseURL, "complete" + strObjectType, strSessionId, strParentIdParameterKey, strIdType, strEditItemParameterKey, strSelectedId, "type", strParentType);
                if (strResult != string.Empty)
                {
                    Dictionary<String, String> dicResult = obWebServiceAPI.GetServiceResponse((strResult));
                    if (dicResult["status"] == "1")
                    {

                        intCompletedVolume = DeleteFromList(dispatcher, dicResult["list"], lstSelectedDocument, int.Parse(dicResult["volume"]));

                    } 
                }		
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return intCompletedVolume;

        }

        #endregion

        #region Approve

        public int ApproveDocumentFromServer(List<document> lstSelectedDocument, Dispatcher dispatcher)
        {
            int intApprovedVolume = 0;
            try
            {
                String strSelectedId = strGetIdList(lstSelectedDocument);
      
                String strResult = obWebServiceAPI.GetPost(strBaseURL, "approve"+ strObjectType, strSessionId, strParentIdParameterKey, strIdType, strEditItemParameterKey, strSelectedId, "type", strParentType);
                if (strResult != string.Empty)
                {
                    Dictionary<String, String> dicResult = obWebServiceAPI.GetServiceResponse((strResult));
                    if (dicResult["status"] == "1")
                    {
                        int intVolume = 0;
                        int.TryParse(dicResult["volume"], out intVolume);
                        intApprovedVolume = lstSelectedDocument.Count - intVolume;
                        try
                        {
                            String[] strArray = dicResult["list"].Split(',');

                            for (int intTemp = 0; intTemp < strArray.Length; intTemp++)
                            {
                                document obMatchedDocument = null;
                                foreach (document obDocumentOB in lstDocuments)
                                {
                                    if (obDocumentOB.id == strArray[intTemp])
                                    {
                                        obMatchedDocument = obDocumentOB;
                                        break;
                                    }
                                }
                                if (obMatchedDocument != null)
                                {
                                    dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                    {
                                        try
                                        {
                                            if (strStatusFilter == "active" || strStatusFilter == "live")
                                            {
                                                obMatchedDocument.datastatus = dicResult["datastatus"];
                                            }
                                            else
                                            {
                                                lstDocuments.Remove(obMatchedDocument);
                                            }
                                            obMatchedDocument.blSelect = false;
                                            lstSelectedDocument.Remove(obMatchedDocument);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.StackTrace);
                                        }
                                    }));
                                }

                            }
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return intApprovedVolume;


        }

        #endregion

        #region Draft
        public int DraftDocumentFromServer(List<document> lstSelectedDocument, Dispatcher dispatcher)
        {
            int intApprovedVolume = 0;
            try
            {
                String strSelectedId = strGetIdList(lstSelectedDocument);

                String strResult = obWebServiceAPI.GetPost(strBaseURL, "draft" + strObjectType, strSessionId, strParentIdParameterKey, strIdType, strEditItemParameterKey, strSelectedId, "type", strParentType);
                if (strResult != string.Empty)
                {
                    Dictionary<String, String> dicResult = obWebServiceAPI.GetServiceResponse((strResult));
                    if (dicResult["status"] == "1")
                    {
                        int intVolume = 0;
                        int.TryParse(dicResult["volume"], out intVolume);
                        intApprovedVolume = lstSelectedDocument.Count - intVolume;
                        try
                        {
                            String[] strArray = dicResult["list"].Split(',');

                            for (int intTemp = 0; intTemp < strArray.Length; intTemp++)
                            {
                                document obMatchedDocument = null;
                                foreach (document obDocumentOB in lstDocuments)
                                {
                                    if (obDocumentOB.id == strArray[intTemp])
                                    {
                                        obMatchedDocument = obDocumentOB;
                                        break;
                                    }
                                }
                                if (obMatchedDocument != null)
                                {
                                    dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                    {
                                        try
                                        {
                                            if (strStatusFilter == "draft" || strStatusFilter == "live")
                                            {
                                                obMatchedDocument.datastatus = dicResult["datastatus"];
                                            }
                                            else
                                            {
                                                lstDocuments.Remove(obMatchedDocument);
                                            }
                                            obMatchedDocument.blSelect = false;
                                            lstSelectedDocument.Remove(obMatchedDocument);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.StackTrace);
                                        }
                                    }));
                                }

                            }
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return intApprovedVolume;


        }


        #endregion

        #region UpdateGroupListFromServer

        public void GetTypesDocument()
        {
            try
            {
                if (evtShowProgress != null)
                {
                    evtShowProgress(true, null);
                }
                Thread objThread = new Thread(delegate()
                {
                    try
                    {
                        #region Get list of types
                        try
                        {
                            GetTypeInMainThread();
                        }
                        catch (Exception aex)
                        {
                            Console.WriteLine(aex.StackTrace);
                        }
                        #endregion
                    }
                    finally
                    {
                        if (evtShowProgress != null)
                        {
                            evtShowProgress(false, null);
                        }
                    }

                });
                objThread.IsBackground = true;
                objThread.Start();
            }
            catch (Exception )
            {
                if (CommonStaticData.blDisplayException) throw;
            }

        }

        public void GetTypeInMainThread()
        {
            try
            {
                #region Get list of types

                String strResult = obWebServiceAPI.GetPost(strBaseURL, "groups", strSessionId, "ref", strGroupParentId, "type", strGroupType, "status", "active");
                if (strResult != string.Empty)
                {
                    Groups.GroupsParsingData obGroupsParsingData = (Groups.GroupsParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(Groups.GroupsParsingData));
                    if (obGroupsParsingData != null)
                    {
                        if (lstTypeVD != null)
                        {
                            lstTypeVD.Clear();
                        }
                        else
                        {
                            lstTypeVD = new List<VisualPanelData>();
                        }

                        if (obGroupsParsingData.status == 1)
                        {
                            foreach (Groups.group group in obGroupsParsingData.list)
                            {
                                lstTypeVD.Add(new VisualPanelData()
                                {
                                    strId = group.id,
                                    strName = group.name,
                                    strImagePath = CommonStaticData.strImagePath + (isGroupHasImage ? group.name.ToLower().Replace(" ", "") : "none") +".png"
                                });
                            }
                        }
                    }

                }
                #endregion
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }

        }

        public void GetTypeInMainThread1()
        {
            try
            {
                #region Get list of types -
                String strResult = obWebServiceAPI.GetPost(strBaseURL, "types", strSessionId, "type", strObjectType);
                if (strResult != string.Empty)
                {
                    ClsTypeParsing obClsTypeParsing = (ClsTypeParsing)obWebServiceAPI.GetServiceResponse(strResult, typeof(ClsTypeParsing));
                    if (obClsTypeParsing != null)
                    {
                        if (lstTypeVD != null)
                        {
                            lstTypeVD.Clear();
                        }
                        else
                        {
                            lstTypeVD = new List<VisualPanelData>();
                        }

                        if (obClsTypeParsing.status == 1)
                        {
                            foreach (ClsTypeData obClsTypeData in obClsTypeParsing.types)
                            {

                                lstTypeVD.Add(new VisualPanelData()
                                {
                                    strId = obClsTypeData.id,
                                    strName = obClsTypeData.name,
                                    strImagePath = CommonStaticData.strImagePath + obClsTypeData.name.ToLower().Replace(" ", "") + ".png"
                                });

                            }

                        }
                    }

                }
                #endregion
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }

        }
        #endregion

        #region Download

        public Dictionary<String, String> DownloadDoc(String strId, String strFileName, String strFileType,String strFileSize, bool blSaveInDownload = false)
        {
            Dictionary<String, String> dicResult = null;
            try
            {
                strFileType = strFileType.ToLower();
                WebServiceAPI webServiceAPIData_S = new WebServiceAPI();
                String strResult = webServiceAPIData_S.GetURL(strBaseURL, strFileDownloadApi, strSessionId, strParentIdParameterKey, strIdType, strViewItemParameterKey, strId, "type", strParentType);
                bool blCrtFolder = false;
                String strFilePath = "";
                String strFolder = strDownloadFolder;
                if (!blSaveInDownload ? (strFileType == "other" || strFileType == "others" || strFileType == "none" || strFileType == "unknown" || strFileType.Length == 0) : true)
                {
                    strFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads\\";
                    blCrtFolder = true;
                }
                if (strFileName != null && strFileName.Length > 0)
                {
                    if (blCrtFolder)
                        strFilePath = obCommonFun.FileName(strFolder, strFileName);
                    else
                        strFilePath = obCommonFun.FileName(strFolder, strFileName, strFileType);
                    strFolder = "";
                }
                dicResult = webServiceAPIData_S.DownloadFile(strResult, strFilePath, obCommonFun.GetInternetValue(), strFolder, strFileSize);


            }
            catch (Exception) 
            {
                if (CommonStaticData.blDisplayException) throw;
            }
            return dicResult;
        }

        private void DeleteFile(String strId)
        {
            try
            {
                string[] fileList = Directory.GetFiles(CommonStaticData.strPathDownloadFolder);
                foreach (String strFile in fileList)
                {
                    if (strFile.Contains(strId))
                    {
                        if (File.Exists(strFile))
                            File.Delete(strFile);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) throw;
            }
        }

        private bool VerifyDocument()
        {
            return true;
        }

        #endregion

        public Dictionary<String,String> RenameDocumentFromServer(String strSelectedId, String strFileName)
        {
            Dictionary<string, string> dicResult = null;
            try
            {

                String strResult = obWebServiceAPI.GetPost(strBaseURL, "rename"+ strObjectType, strSessionId, "website", strIdType, "ref", strSelectedId, "filename", strFileName);
                if (strResult != string.Empty)
                {
                    Dictionary<String, String> dicResult1 = obWebServiceAPI.GetServiceResponse((strResult));
                    if (dicResult1["status"] == "1")
                    {
                        dicResult = dicResult1;                     
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) throw;
            }
            return dicResult;
        }

        public bool CopyDocumentFromServer(String strSelectedId, String strName, String strFileName, String strDescription)
        {
            bool blIsCopied = false;
                try
            {

                    String strResult = obWebServiceAPI.GetPost(strBaseURL, "copy" + strObjectType, strSessionId, "website", strIdType, "ref", strSelectedId, "name", strName, "description", strDescription, "filename", strFileName);
                if (strResult != string.Empty)
                {
                    Dictionary<String, String> dicResult1 = obWebServiceAPI.GetServiceResponse((strResult));
                    if (dicResult1["status"] == "1")
                    {
                        blIsCopied = true;
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) throw;
            }
            return blIsCopied;
        }


        public void UpdateProgress(String strProgress,String strId, Dispatcher dispatcher)
        {
            try
            {
                    foreach(document objDC in lstDocuments)
                    {
                        if (objDC.id == strId)
                        {
                            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                try
                                {
                                    objDC.progress = strProgress;
                                    if (strProgress == "100")
                                        objDC.progress = "";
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
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }


        #region Create Sort
        public List<VisualPanelData> CreateSortList()
        {
            List<VisualPanelData> lstSortVPD = new List<VisualPanelData>();
            try
            {
                lstSortVPD.Add(new VisualPanelData()
                {
                    strId = "name",
                    strName = "Name",
                    strImagePath = CommonStaticData.strImagePath + "sort.png"
                });

                if(isFileHasGroups)
                lstSortVPD.Add(new VisualPanelData()
                {
                    strId = "groupname",
                    strName = strGroupName,
                    strImagePath = CommonStaticData.strImagePath + "sort.png"
                });

                lstSortVPD.Add(new VisualPanelData()
                {
                    strId = "filename",
                    strName = "File Name",
                    strImagePath = CommonStaticData.strImagePath + "sort.png"
                });

                lstSortVPD.Add(new VisualPanelData()
                {
                    strId = "updatedsort",
                    strName = "Date",
                    strImagePath = CommonStaticData.strImagePath + "sort.png"
                });

                lstSortVPD.Add(new VisualPanelData()
                {
                    strId = "datastatus",
                    strName = "Status",
                    strImagePath = CommonStaticData.strImagePath + "sort.png"
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lstSortVPD;
        }

        #endregion
    }
}
