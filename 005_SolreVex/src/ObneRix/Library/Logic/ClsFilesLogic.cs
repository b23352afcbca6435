/*
 * Holds the state of a WPF cloud file browser and runs its server calls. lstClsFileData holds the
 * items of the folder being shown, and lstDirId is the breadcrumb path whose last entry is that
 * folder. Listing, properties, delete, approve, archive, move and download each run on a
 * background thread and report through events: the sender carries the data, and the EventArgs is
 * the shared tempArg or null to signal the outcome. Local uploads, new folders and edits become
 * ClsHeaderQueue entries keyed by a timestamp "verify" id. ClsQueueLogic runs them and raises
 * evtOperationResult, whose handler marks the matching item live or error, stores the server id
 * and repoints queued children from the temporary id to that server id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using SolreVex.ObneRix.Data;
using SolreVex.Library;
using GalveLio.Data;
using GalveLio.Logic;
using TelleTra;

namespace SolreVex.ObneRix.Library.Logic
{
    /// <summary>
    /// Single shared instance: the constructor is private and GetInstance creates the object once.
    /// </summary>
    public class ClsFilesLogic
    {
        /// <summary>
        /// Queue shared with the rest of the program; the constructor obtains it and subscribes to
        /// its operation results.
        /// </summary>
        public ClsQueueLogic objClsQueueLogic;
        
        private WebServiceAPI objWebServiceAPI;
        private Dispatcher dispatcher;
        private static ClsFilesLogic objClsFilesLogic;
        /// <summary>
        /// One EventArgs object used only as a non-null marker. A non-null e means success for
        /// delete, approve, archive and move, "folder" for evtGotFileData, "disable the view" for
        /// evtProgress and "saved, not viewed" for evtDownloadedFile. Subscribers therefore test e
        /// against null instead of reading it.
        /// </summary>
        private EventArgs tempArg;
        /// <summary>
        /// Items of the folder currently shown. GetFiles refills it with folders first, then files,
        /// and queued or newly created items are inserted at index 0 so they appear on top.
        /// </summary>
        public ObservableCollection<ClsFileData> lstClsFileData;
        private String strDownloadFolder;
        private string strQUploadFolder;
        /// <summary>
        /// blDisableView is the second argument every properties, delete, approve, archive and move
        /// call passes to ChangeVisiblityOfProgress. blDownloadRunning is the guard DownloadQueue
        /// checks before starting a download.
        /// </summary>
        bool blDisableView = true, blDownloadRunning = false;
        CommonFunction objCommonFun = CommonFunction.GetInstance();
        public event EventHandler evtProgress;
        public event EventHandler evtGotFilesData;
        public event EventHandler evtGotFileData;
        public event EventHandler evtDeleteFileData;
        public event EventHandler evtApproveFileData;
        public event EventHandler evtMoveFileFolderData;
        public event EventHandler evtArchiveFileData;
        public event EventHandler evtAddedFileInList;  
        public event EventHandler evtDownloadedFile;

        /// <summary>
        /// Chooses the layout SetLayoutPropertyInItem applies to items created here: true for the
        /// list layout, false for the tile layout.
        /// </summary>
        public bool blList = true;
        /// <summary>
        /// Byte limits compared against FileInfo.Length. A single file above lgMaxFileSize is
        /// listed as an error and not queued; a folder tree above lgMaxFolderSize is rejected as a
        /// whole.
        /// </summary>
        public long lgMaxFileSize = 0, lgMaxFolderSize = 0;
        
        /// <summary>
        /// Running total and stop flag shared by the recursive GetFolderSize calls.
        /// GetFilesAndAddToQueue1 resets both before each measurement, so one measurement must
        /// finish before another starts.
        /// </summary>
        private long directorySize = 0;
        private bool blSizeLimitDone = false;
        /// <summary>
        /// Breadcrumb of visited folders: index 0 is the first level and the last entry is the
        /// folder whose contents are in lstClsFileData. Many methods read lstDirId[Count - 1] as
        /// "current folder id", so the list must not be left empty.
        /// </summary>
        public List<ClsPreDirData> lstDirId = new List<ClsPreDirData>();
        public String strPasteDirId = "";
        /// <summary>
        /// Items the user has selected, kept in step with each item's isSelected flag by
        /// ChangeSelectedStateCloudFiles and DeselectCloudFiles.
        /// </summary>
        public List<ClsFileData> selectedCloudFiles = new List<ClsFileData>();
        public List<ClsFileData> cutCloudFiles = new List<ClsFileData>();
        /// <summary>
        /// Files waiting to be downloaded. DownloadQueue appends to it and starts the download of
        /// its first element.
        /// </summary>
        public List<ClsFileData> downloadCloudFiles = new List<ClsFileData>();
        /// <summary>
        /// Queue headers built by AddFolderInMainListAndQueue (folders) and
        /// AddFileInMainListAndQueue (files), kept in separate lists.
        /// </summary>
        public List<ClsHeaderQueue> lstFolderQueue = new List<ClsHeaderQueue>();
        public List<ClsHeaderQueue> lstFileQueue = new List<ClsHeaderQueue>();
        /// <summary>
        /// The upload folder must be stored before ClsQueueLogic.GetInstance is called below,
        /// because that call receives it.
        /// </summary>
        private ClsFilesLogic(Dispatcher dispatcher, String strQUploadFolder, String strDownloadFolder)
        {
            this.strQUploadFolder = strQUploadFolder;
            this.strDownloadFolder = strDownloadFolder;
            // 104857600 is 100 × 1024 × 1024 bytes and 1073741824 is 1024 × 1024 × 1024 bytes.
            lgMaxFileSize = 104857600;
            lgMaxFolderSize = 1073741824;
            this.dispatcher = dispatcher;
            tempArg = new EventArgs();
            // Seeds the breadcrumb with the root entry, so that reads of the last entry succeed
            // before the first listing has run.
            lstDirId.Add(new ClsPreDirData { strId = "root", strName = "Root" });
            lstClsFileData = new ObservableCollection<ClsFileData>();
            objWebServiceAPI = new WebServiceAPI();
            // The final argument and the queue's behaviour belong to ClsQueueLogic; only the
            // result event is used from here.
            objClsQueueLogic = ClsQueueLogic.GetInstance(CytazaStaticData.strPathMemberIdFolder, strQUploadFolder, CytazaStaticData.strBaseAPIURL, true);
            // Every queue result returns through ObjClsQueueLogic_evtOperationResult, which
            // updates list items on the UI thread.
            objClsQueueLogic.evtOperationResult += ObjClsQueueLogic_evtOperationResult;
        }

        /// <summary>
        /// Get the result of each queue operaton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjClsQueueLogic_evtOperationResult(object sender, ClsQResultArgs e)
        {
            try
            {
                // A null strResult gives a null dictionary, which the branches below treat as a
                // failed operation.
                Dictionary<string, String> dicResult = e.strResult != null ? objWebServiceAPI.GetServiceResponse(e.strResult) : null;
                // Equivalent to "not a verify result, or an operation other than add". Those
                // results update the one item carrying this verify id. Verify results of an add
                // take the sync path below, which must also check whether a listing already holds
                // the created object.
                if (!e.IsVerify || (e.IsVerify && e.objClsHeaderQueue.strOperation != "add"))
                {
                    //File Operation
                    foreach (ClsFileData objQ in lstClsFileData)
                    {
                        // Items are matched by their temporary verify key, not by id, because
                        // queued items have no server id until their add succeeds.
                        if (objQ.verify == e.objClsHeaderQueue.strVerifyId)
                        {
                            // Invoke blocks until the UI thread has run the update, so the break
                            // below runs after the item has changed.
                            dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                            {
                                try
                                {
                                    if (dicResult != null)
                                    {
                                        if (dicResult["status"] == "1")
                                        {
                                            // A description edit's response is not used for the
                                            // name, so the displayed name is kept; every other
                                            // successful result renames the item from the
                                            // response.
                                            if(e.objClsHeaderQueue.strOperation!="editdescription")
                                                objQ.name = dicResult["name"];
                                            objQ.queuestatus = "live";
                                            if (e.objClsHeaderQueue.strOperation == "add")
                                            {
                                                // A successful add gives the item its server id,
                                                // which later calls such as delete, move and approve
                                                // send as "ref".
                                                objQ.id = dicResult["id"];
                                                if (objQ.icontype == "File")
                                                {
                                                    // A file type of "None", or "unknown" in any letter
                                                    // case (for example "Unknown"), becomes "Other"; any
                                                    // other value is kept as returned.
                                                    objQ.filetype = dicResult["filetype"] == "None" || dicResult["filetype"].ToLower() == "unknown" ? "Other" : dicResult["filetype"];
                                                }
                                            }
                                        }
                                        else
                                        {
                                            objQ.queuestatus = "error";
                                        }
                                    }
                                    else
                                    {
                                        objQ.queuestatus = "error";
                                    }
                                }
                                catch (Exception x)
                                {
                                    Console.WriteLine(x.StackTrace);
                                }
                            }));
                            // Only the first item with this verify key is updated.
                            break;
                        }
                    }
                    // Queued entries created inside a folder that was itself queued carry that
                    // folder's temporary verify key in their "ref". Once the folder exists on the
                    // server, both queues are rewritten to use its server id: false selects the
                    // non-file queue and true the file queue, as in DeleteFileFolder. Example: a
                    // child with "ref" equal to the folder key gets "ref" equal to the id from the
                    // response.
                    if(dicResult["status"] == "1" && e.objClsHeaderQueue.strOperation != "editdescription")
                    {
                        if(e.objClsHeaderQueue.strObjType=="dir")
                        {
                            List<ClsHeaderQueue> tempQueue = objClsQueueLogic.getArrHeaderQueueData(false);
                            foreach (var item in tempQueue)
                            {
                                if(item.objHashMapData["ref"] == e.objClsHeaderQueue.strVerifyId)
                                {
                                    item.objHashMapData["ref"] = dicResult["id"];
                                }
                            }
                            tempQueue = objClsQueueLogic.getArrHeaderQueueData(true);
                            foreach (var item in tempQueue)
                            {
                                if (item.objHashMapData["ref"] == e.objClsHeaderQueue.strVerifyId)
                                {
                                    item.objHashMapData["ref"] = dicResult["id"];
                                }
                            }
                        }
                    }
                }
                else
                {
                    //Sync Operation
                    ClsFileData objQ = null, objMain = null;
                    // Sync path: finds the queued item with this verify key (objQ) and any live
                    // item that already has the server id from the response (objMain). The loop
                    // stops once both are found, or once objQ is found when there is no response
                    // to compare with.
                    foreach (ClsFileData item in lstClsFileData)
                    {
                        if(item.verify == e.objClsHeaderQueue.strVerifyId && item.queuestatus == "queue")
                        {
                            objQ = item;
                            if (objMain != null || dicResult == null) break;
                        }
                        if (dicResult != null && item.id == dicResult["id"] && item.queuestatus == "live")
                        {
                            objMain = item;
                            if (objQ != null) break;
                        }
                    }
                    dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        try
                        {
                            // With no live twin, a null response turns the queued item into an
                            // error, and otherwise makes it live with the server id and normalised
                            // type. With a live twin, for example after a fresh listing already
                            // returned the created folder, the queued copy is removed so the
                            // object appears once.
                            if(objMain == null)
                            {
                                if (objQ != null && dicResult == null)
                                {
                                    objQ.queuestatus = "error";
                                }
                                else if (objQ != null)
                                {
                                    objQ.queuestatus = "live";
                                    objQ.id = dicResult["id"];
                                    objQ.filetype = dicResult["filetype"] == "None" || dicResult["filetype"].ToLower() == "unknown" ? "Other" : dicResult["filetype"];
                                }
                            }
                            else
                            {
                                if(objQ != null)
                                {
                                    lstClsFileData.Remove(objQ);
                                }
                            }
                        }
                        catch (Exception x)
                        {
                            Console.WriteLine(x.StackTrace);
                        }
                    }));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Get instance of Files logic class, every time it would return the same instance
        /// it first time it would create the object the pass the arguments
        /// </summary>
        /// <param name="dispatcher">WPF Dispatcher object to navigate</param>
        /// <param name="strQUploadFolder">Folder where our Queue files would be uploaded</param>
        /// <param name="strDownloadFolder">Folder where the download file would be downloaded</param>
        /// <returns></returns>
        public static ClsFilesLogic GetInstance(Dispatcher dispatcher, String strQUploadFolder, String strDownloadFolder)
        {
            // Only the first call's arguments are used; later calls get the existing instance and
            // their arguments are ignored.
            if (objClsFilesLogic == null) objClsFilesLogic = new ClsFilesLogic(dispatcher, strQUploadFolder, strDownloadFolder);
            return objClsFilesLogic;
        }

        /// <summary>
        /// Get services call related to Files
        /// </summary>
        /// <param name="strDirId">Directory reference where file located</param>
        public void GetFiles(String strDirId,String strDirName, int intPageNumber = 0, int intLengthOfPage = 1000)
        {
            try
            {
                // Shows progress with the view disabled. The finally block hides it only after the
                // dispatcher update has finished, because dispatcher.Invoke is synchronous.
                ChangeVisiblityOfProgress(true,true);
                Thread objFilesThread = new Thread(() =>
                {
                    try
                    {
                        // The request sends only the folder id as "ref"; the page number and page
                        // length parameters take no part in it.
                        String strJsonResponse = objWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, ApiName.files.ToString(), "", "ref",strDirId);
                        if (strJsonResponse != null && strJsonResponse.Length > 0)
                        {
                            // Breadcrumb update, done before the response status is checked.
                            // Opening root clears the path. Opening a folder already on the path
                            // cuts the path at that entry and appends it again. Example: [root, A,
                            // B] with GetFiles("A") finds index 1, removes A and B, then appends
                            // A, giving [root, A]. An id not on the path is appended, so the same
                            // call with "C" gives [root, A, B, C].
                            if(strDirId == "root")
                            {
                                lstDirId.Clear();
                            }
                            else{
                                int intIndexOfClick = lstDirId.FindIndex(k => k.strId == strDirId);
                                if(intIndexOfClick != -1)
                                {
                                    while (intIndexOfClick < lstDirId.Count)
                                    {
                                        lstDirId.RemoveAt(intIndexOfClick);
                                    }
                                }
                            }
                            lstDirId.Add(new ClsPreDirData { strId = strDirId,strName= strDirName });
                            ClsFilesApiResponse objClsFilesApiResponse = (ClsFilesApiResponse)objWebServiceAPI.GetServiceResponse(strJsonResponse, typeof(ClsFilesApiResponse));
                            dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                            {
                                try
                                {
                                    // Cleared even when status is not 1, so a failed listing shows
                                    // only the queued items added below.
                                    lstClsFileData.Clear();
                                    if (objClsFilesApiResponse.status == 1)
                                    {
                                        List<ClsFileData> filelist = objClsFilesApiResponse.files;
                                        List<ClsFileData> folderlist = objClsFilesApiResponse.directories;
                                        if (folderlist != null)
                                        {
                                            // Server items are marked live and leave edit mode;
                                            // folders are added before files.
                                            foreach (ClsFileData objClsFileData in folderlist)
                                            {
                                                objClsFileData.queuestatus = "live";
                                                objClsFileData.icontype = "Folder";
                                                objClsFileData.isEdit = false;
                                                lstClsFileData.Add(objClsFileData);
                                            }
                                        }
                                        if (filelist != null)
                                        {
                                            foreach (ClsFileData objClsFileData in filelist)
                                            {
                                                objClsFileData.queuestatus = "live";
                                                objClsFileData.icontype = "File";
                                                objClsFileData.isEdit = false;
                                                lstClsFileData.Add(objClsFileData);
                                            }
                                        }
                                    }
                                    // Called on the UI thread, so it can insert straight into the
                                    // collection. It puts pending queue entries on top and starts
                                    // the queue.
                                    AddQueueToTopOfList();
                                    // Raised with null sender and args; subscribers read
                                    // lstClsFileData rather than the event.
                                    evtGotFilesData?.Invoke(null, null);
                                }
                                catch (Exception x)
                                {
                                    Console.WriteLine(x.StackTrace);
                                }
                            }));
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                    finally
                    {
                        ChangeVisiblityOfProgress(false,true);
                    }
                });
                objFilesThread.IsBackground = true;
                objFilesThread.Start();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Get File/Folder information like Attribute,Versions,Properties
        /// </summary>
        /// <param name="strRef">ID of the File/Folder</param>
        /// <param name="blFile">File or Folder</param>
        public void GetFileDirectoryProperties(String strRef, bool blFile)
        {
            try
            {
                ChangeVisiblityOfProgress(true,blDisableView);
                Thread objFilesThread = new Thread(() =>
                {
                    try
                    {
                        // The same "ref" parameter is sent to the file or the directory endpoint,
                        // chosen by blFile.
                        String strJsonResponse = objWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, blFile ? ApiName.file.ToString() : ApiName.directory.ToString(), "", "ref", strRef);
                        if (strJsonResponse != null && strJsonResponse.Length > 0)
                        {
                            ClsFileApiResponse objClsFileApiResponse = (ClsFileApiResponse)objWebServiceAPI.GetServiceResponse(strJsonResponse, typeof(ClsFileApiResponse));
                            // The sender is the parsed response and e marks a folder: null for a
                            // file, tempArg for a folder. The event is raised on this background
                            // thread, not through the dispatcher.
                            evtGotFileData?.Invoke(objClsFileApiResponse, blFile ? null : tempArg);
                        }
                        else
                        {
                            // An empty response is reported with both sender and e null.
                            evtGotFileData?.Invoke(null, null);
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                    finally{
                        ChangeVisiblityOfProgress(false,blDisableView);
                    }
                });
                objFilesThread.IsBackground = true;
                objFilesThread.Start();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Delete the File or Folder from the server
        /// </summary>
        /// <param name="objClsFileData">ClsFileData object of Files or Folder</param>
        public void DeleteFileFolder(ClsFileData objClsFileData)
        {
            try
            {
                ChangeVisiblityOfProgress(true,blDisableView);
                Thread objFilesThread = new Thread(() =>
                {
                    // Paths that hide progress themselves before raising the event clear this
                    // flag, so the finally block does not hide it a second time. The
                    // empty-response and exception paths leave it set and rely on the finally
                    // block.
                    bool blEndProgressBar = true;
                    try
                    {
                        // Only live items are deleted on the server, by server id; any other item
                        // is removed from the local queues instead.
                        if(objClsFileData.queuestatus == "live")
                        {
                            String strJsonResponse = objWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, objClsFileData.icontype == "File" ? ApiName.deletefile.ToString() : ApiName.deletedirectory.ToString(), "", "ref", objClsFileData.id);
                            if (strJsonResponse != null && strJsonResponse.Length > 0)
                            {
                                Dictionary<string, String> dicResult = objWebServiceAPI.GetServiceResponse(strJsonResponse);
                                if (dicResult["status"] == "1")
                                {
                                    ChangeVisiblityOfProgress(false,blDisableView);
                                    blEndProgressBar = false;
                                    // After a server folder is deleted, queued entries whose "ref"
                                    // is that folder's server id are dropped from both queues.
                                    // Matches are first copied to NonFileQ, so the removal calls
                                    // do not run while the list returned by getArrHeaderQueueData
                                    // is being enumerated.
                                    if(objClsFileData.icontype == "Folder")
                                    {
                                        List<ClsHeaderQueue> nonFileQHd = objClsQueueLogic.getArrHeaderQueueData(false);
                                        List<ClsHeaderQueue> NonFileQ = new List<ClsHeaderQueue>();
                                        foreach (ClsHeaderQueue fd in nonFileQHd)
                                        {
                                            if(fd.objHashMapData["ref"] == objClsFileData.id)
                                            {
                                                NonFileQ.Add(fd);
                                            }
                                        }
                                        foreach (ClsHeaderQueue fd in NonFileQ)
                                        {
                                            objClsQueueLogic.removeFromNonFileQueue(fd.strVerifyId, true);
                                        }
                                        nonFileQHd = objClsQueueLogic.getArrHeaderQueueData(true);
                                        NonFileQ.Clear();
                                        foreach (ClsHeaderQueue fd in nonFileQHd)
                                        {
                                            if (fd.objHashMapData["ref"] == objClsFileData.id)
                                            {
                                                NonFileQ.Add(fd);
                                            }
                                        }
                                        foreach (ClsHeaderQueue fd in NonFileQ)
                                        {
                                            objClsQueueLogic.removeFromFileQueue(fd.strVerifyId, true);
                                        }
                                    }
                                    // Success raises the event with e set to tempArg; a status
                                    // other than 1 raises it with the item and null e; an empty
                                    // response raises it with both null.
                                    evtDeleteFileData?.Invoke(objClsFileData, tempArg);
                                }
                                else
                                {
                                    ChangeVisiblityOfProgress(false, blDisableView);
                                    blEndProgressBar = false;
                                    evtDeleteFileData?.Invoke(objClsFileData, null);
                                }
                            }
                            else
                            {
                                evtDeleteFileData?.Invoke(null, null);
                            }
                        }
                        else
                        {
                            // A queued folder loses its own add entry, then every entry in either
                            // queue whose "ref" is its verify key. Matching is one level deep:
                            // only entries that name this folder's key as their "ref" are removed.
                            if(objClsFileData.icontype == "Folder")
                            {
                                objClsQueueLogic.removeFromNonFileQueue(objClsFileData.verify, true);
                                
                                List<ClsHeaderQueue> tempQueue = new List<ClsHeaderQueue>();
                                List<ClsHeaderQueue> nonFileQHd = objClsQueueLogic.getArrHeaderQueueData(false);
                                foreach (ClsHeaderQueue fd in nonFileQHd)
                                {
                                    if (fd.objHashMapData["ref"] == objClsFileData.verify)
                                    {
                                        tempQueue.Add(fd);
                                    }
                                }
                                foreach (ClsHeaderQueue fd in tempQueue)
                                {
                                    objClsQueueLogic.removeFromNonFileQueue(fd.strVerifyId, true);
                                }
                                nonFileQHd = objClsQueueLogic.getArrHeaderQueueData(true);
                                tempQueue.Clear();
                                foreach (ClsHeaderQueue fd in nonFileQHd)
                                {
                                    if (fd.objHashMapData["ref"] == objClsFileData.verify)
                                    {
                                        tempQueue.Add(fd);
                                    }
                                }
                                foreach (ClsHeaderQueue fd in tempQueue)
                                {
                                    objClsQueueLogic.removeFromFileQueue(fd.strVerifyId, true);
                                }
                            }
                            else
                            {
                                // A queued file only needs its own entry removed from the file
                                // queue, found by its verify key.
                                objClsQueueLogic.removeFromFileQueue(objClsFileData.verify, true);
                            }

                            // No server call was made, so progress is hidden and the event is
                            // raised with the item and null e, the same shape as a server-side
                            // failure.
                            ChangeVisiblityOfProgress(false,blDisableView);
                            blEndProgressBar = false;
                            evtDeleteFileData?.Invoke(objClsFileData, null);
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                    finally{
                        if (blEndProgressBar) ChangeVisiblityOfProgress(false,blDisableView);
                    }
                });
                objFilesThread.IsBackground = true;
                objFilesThread.Start();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Approve the document
        /// </summary>
        /// <param name="objClsFileData">ClsFileData object of Files or Folder</param>
        public void ApproveFileFolder(ClsFileData objClsFileData)
        {
            try
            {
                ChangeVisiblityOfProgress(true,blDisableView);
                Thread objFilesThread = new Thread(() =>
                {
                    bool blEndProgressBar = true;
                    try
                    {
                        // Sends the item's server id to the file or the directory approve
                        // endpoint, chosen by icontype; the item itself is not changed here.
                        String strJsonResponse = objWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, objClsFileData.icontype == "File" ? ApiName.approvefile.ToString() : ApiName.approvedirectory.ToString(), "", "ref", objClsFileData.id);
                        if (strJsonResponse != null && strJsonResponse.Length > 0)
                        {
                            Dictionary<string, String> dicResult = objWebServiceAPI.GetServiceResponse(strJsonResponse);
                            // Same outcome convention as delete: e is tempArg when status is 1,
                            // null on failure, and sender and e are both null when there is no
                            // response.
                            if (dicResult["status"] == "1")
                            {
                                ChangeVisiblityOfProgress(false,blDisableView);
                                blEndProgressBar = false;
                                evtApproveFileData?.Invoke(objClsFileData, tempArg);
                            }
                            else
                            {
                                ChangeVisiblityOfProgress(false, blDisableView);
                                blEndProgressBar = false;
                                evtApproveFileData?.Invoke(objClsFileData, null);
                            }
                        }
                        else
                        {
                            evtApproveFileData?.Invoke(null, null);
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                    finally{
                        if (blEndProgressBar) ChangeVisiblityOfProgress(false,blDisableView);
                    }
                });
                objFilesThread.IsBackground = true;
                objFilesThread.Start();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Archive the document
        /// </summary>
        /// <param name="objClsFileData">ClsFileData object of Files or Folder</param>
        public void ArchiveFile(ClsFileData objClsFileData)
        {
            try
            {
                ChangeVisiblityOfProgress(true,blDisableView);
                Thread objFilesThread = new Thread(() =>
                {
                    bool blEndProgressBar = true;
                    try
                    {
                        // The same pattern as approve, aimed at the archive endpoints.
                        String strJsonResponse = objWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, objClsFileData.icontype == "File" ? ApiName.archivefile.ToString() : ApiName.archivedirectory.ToString(), "", "ref", objClsFileData.id);
                        if (strJsonResponse != null && strJsonResponse.Length > 0)
                        {
                            Dictionary<string, String> dicResult = objWebServiceAPI.GetServiceResponse(strJsonResponse);
                            if (dicResult["status"] == "1")
                            {
                                // Both status fields are set to "Complete" whatever the item's
                                // type, on this background thread, before subscribers are told.
                                objClsFileData.filestatus = "Complete";
                                objClsFileData.directorystatus = "Complete";
                                ChangeVisiblityOfProgress(false,blDisableView);
                                blEndProgressBar = false;
                                evtArchiveFileData?.Invoke(objClsFileData, tempArg);
                            }
                            else
                            {
                                ChangeVisiblityOfProgress(false, blDisableView);
                                blEndProgressBar = false;
                                evtArchiveFileData?.Invoke(objClsFileData, null);
                            }
                        }
                        else
                        {
                            evtArchiveFileData?.Invoke(null, null);
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                    finally{
                        if (blEndProgressBar) ChangeVisiblityOfProgress(false,blDisableView);
                    }
                });
                objFilesThread.IsBackground = true;
                objFilesThread.Start();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Move the file or folder fron one directory to other
        /// </summary>
        /// <param name="objClsFileData">ClsFileData object of Files or Folder</param>
        /// <param name="strNewDirId">ID of the new directory where file/folder would be moved</param>
        public void MoveFileFolder(ClsFileData objClsFileData,String strNewDirId)
        {
            try
            {
                ChangeVisiblityOfProgress(true,blDisableView);
                Thread objFilesThread = new Thread(() =>
                {
                    bool blEndProgressBar = true;
                    try
                    {
                        // Sends the item's id as "ref" and the target folder id as "dir".
                        // lstClsFileData is not changed here; removing the item from view is left
                        // to evtMoveFileFolderData subscribers.
                        String strJsonResponse = objWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, objClsFileData.icontype == "File" ? ApiName.movefile.ToString() : ApiName.movedirectory.ToString(), "", "ref",objClsFileData.id,"dir",strNewDirId);
                        if (strJsonResponse != null && strJsonResponse.Length > 0)
                        {
                            Dictionary<string, String> dicResult = objWebServiceAPI.GetServiceResponse(strJsonResponse);  
                            if(dicResult["status"] == "1")
                            {
                                ChangeVisiblityOfProgress(false,blDisableView);
                                blEndProgressBar = false;
                                evtMoveFileFolderData?.Invoke(objClsFileData, tempArg);
                            }
                            else
                            {
                                ChangeVisiblityOfProgress(false, blDisableView);
                                blEndProgressBar = false;
                                evtMoveFileFolderData?.Invoke(objClsFileData,null);
                            }
                        }
                        else
                        {
                            evtMoveFileFolderData?.Invoke(null, null);
                        }
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                    finally{
                        if (blEndProgressBar) ChangeVisiblityOfProgress(false,blDisableView);
                    }
                });
                objFilesThread.IsBackground = true;
                objFilesThread.Start();
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Change the visiblity of progress bar
        /// </summary>
        /// <param name="blVisiblity">Set visiblity</param>
        /// <param name="blDisable">Enable or Disable the Subview</param>
        private void ChangeVisiblityOfProgress(bool blVisiblity,bool blDisable)
        {
            // The sender is the boxed visibility flag, and e is tempArg when the view should also
            // be disabled, otherwise null.
            evtProgress?.Invoke(blVisiblity, blDisable ? tempArg : null);
        }

        /// <summary>
        /// Add the user selected path containing Files and Folders to the list and the upload queue
        /// </summary>
        /// <param name="blCalculateSize">should calculate size or apply admin size</param>
        /// <param name="strPath">User selected path</param>
        /// <param name="strDirId">Folder in which the current path folder belongs 
        /// to it can be null is the current path is not a folder</param>
        /// <returns>"done", or "sizelimitexeed" when the folder is larger than the allowed size</returns>
        public string GetFilesAndAddToQueue1(bool blCalculateSize, String strPath, String strDirId = "root")
        {
            // Stays "done" unless the size check fails. An exception, for example on a path that
            // no longer exists, is logged and still returns "done".
            string status = "done";
            try{
                FileAttributes attr = File.GetAttributes(strPath);
                // When the caller keeps the default "root" while the user is inside a subfolder,
                // items go to the current folder, the last breadcrumb entry. With a breadcrumb of
                // just [root] the target stays root. Recursive calls pass a real key, so they skip
                // this.
                if(strDirId == "root" && lstDirId.Count > 1)
                {
                    strDirId = lstDirId[lstDirId.Count - 1].strId;
                }

                bool blIsFolder = false,blAddFile=false;
                
                if (attr.HasFlag(FileAttributes.Directory))
                {
                    blIsFolder = true;
                    // Only the top-level call measures, and it measures the whole tree once;
                    // recursive calls pass false so subfolders are not measured again.
                    if (blCalculateSize)
                    {
                        directorySize = 0;
                        blSizeLimitDone = false;
                        GetFolderSize(strPath);
                        // A size exactly at the limit is accepted. Example: with the
                        // 1073741824-byte limit, a tree totalling 1073741825 bytes makes
                        // GetFolderSize stop early with directorySize above the limit, so
                        // blAddFile stays false and "sizelimitexeed" is returned.
                        if (directorySize <= lgMaxFolderSize)
                        {
                            // Allow upload of file here!!
                            blAddFile = true;
                        }
                    }
                    else
                    {
                        // Allow upload of file here!!
                        blAddFile = true;
                    }
                }
                else
                {
                    blAddFile = true;
                }

                if (blAddFile)
                {
                    if (blIsFolder)
                    {
                        // The folder is queued first so its verify key can be passed down as the
                        // "ref" of its contents. Subfolders are then handled recursively, before
                        // this folder's own files.
                        string strDid = AddFolderInMainListAndQueue(strPath, strDirId);
                        foreach (var dir in Directory.GetDirectories(strPath))
                        {
                            GetFilesAndAddToQueue1(false, dir, strDid);
                        }
                        foreach (var file in Directory.GetFiles(strPath))
                        {
                            // Each file goes through the size rule in AddFileInMainListAndQueue,
                            // so an oversized file inside an accepted folder is listed as an error
                            // but not queued.
                            AddFileInMainListAndQueue(file, strDid);
                        }
                    }
                    else
                    {
                        // Add file to List and Queue
                        AddFileInMainListAndQueue(strPath, strDirId);
                    }
                }
                else
                {
                    status = "sizelimitexeed";
                }
                
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Get the size of given directory
        /// </summary>
        private void GetFolderSize(String strPath)
        {
            try
            {
                // Adds byte lengths into directorySize and sets blSizeLimitDone as soon as the
                // total passes lgMaxFolderSize.
                FileAttributes attr = File.GetAttributes(strPath);
                bool blIsFolder = false;
                if (attr.HasFlag(FileAttributes.Directory))
                {
                    blIsFolder = true;
                }
                if (blIsFolder)
                {
                    foreach (var dir in Directory.GetDirectories(strPath))
                    {
                        // Checking the flag before and after each recursive call lets a stop deep
                        // in the tree end every level above it.
                        if (blSizeLimitDone) break;
                        GetFolderSize(dir);
                        if (blSizeLimitDone) break;
                    }
                    foreach (var file in Directory.GetFiles(strPath))
                    {
                        if (blSizeLimitDone) break;
                        FileInfo info = new FileInfo(file);
                        directorySize += info.Length;
                        if (directorySize > lgMaxFolderSize)
                        {
                            blSizeLimitDone = true;
                            break;
                        }
                    }
                }
                else
                {
                    // A plain file path adds its length without the limit check; only the
                    // directory loop checks the limit.
                    FileInfo info = new FileInfo(strPath);
                    directorySize += info.Length;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Add the given File in user assets list and the upload queue
        /// </summary>
        private void AddFileInMainListAndQueue(String strPath, String strDirId = "")
        {
            try{
                if (File.Exists(strPath))
                {
                    // A timestamp to the millisecond, with trailing zero fractions dropped by FFF.
                    // It serves as the item's verify key, the queue entry's verify and object id,
                    // and the name of the copied file.
                    String strRandomKey = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                    FileInfo info = new FileInfo(strPath);
                    String strFileName = info.Name, strFileSize = info.Length.ToString(),
                        strExt = info.Extension, strFileType = "Other";
                    if(strExt!=null && strExt.Length > 0)
                    {
                        strFileType = objCommonFun.GetFileType(strExt);
                    }
                    else
                    {
                        strExt = "";
                    }
                    // Copy target is the upload folder string followed by the key and the original
                    // extension, for example the key plus ".txt". A file with no extension gets
                    // the bare key.
                    String strRepFilePath = strQUploadFolder + strRandomKey + strExt;
                    // Oversized files are not copied. File.Copy without overwrite throws when the
                    // target exists, which ends this call before the item is listed or queued.
                    if(info.Length <= lgMaxFileSize)
                        File.Copy(strPath, strRepFilePath);

                    ////Add in the list
                    ClsFileData objClsFileData = new ClsFileData();
                    objClsFileData.filename = strFileName;
                    objClsFileData.filesize = strFileSize;
                    objClsFileData.filestatus = "Active";
                    objClsFileData.filetype = strFileType;
                    objClsFileData.verify = strRandomKey;
                    objClsFileData.name = strFileName;
                    // An oversized file still appears in the list, marked as an error, but gets no
                    // queue entry below.
                    objClsFileData.queuestatus = info.Length <= lgMaxFileSize ? "queue" : "error";
                    objClsFileData.icontype = "File";
                    objClsFileData.dir = strDirId;
                    SetLayoutPropertyInItem(blList, objClsFileData);

                    // Synchronous, so the item is in the list before the queue entry is built. It
                    // is shown only when its target folder is the folder currently open; otherwise
                    // it stays in the queue alone. objClsFilesLogic is the single instance, the
                    // same object as this.
                    dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        try
                        {
                            if(strDirId == lstDirId[lstDirId.Count - 1].strId)
                                objClsFilesLogic.lstClsFileData.Insert(0, objClsFileData);
                        }
                        catch (Exception x)
                        {
                            Console.WriteLine(x.StackTrace);
                        }
                    }));

                    ////Add to queue
                    if (info.Length <= lgMaxFileSize){
                        // A file-upload header: isFileUploading is true and strFilePath points to
                        // the copy in the upload folder, not to the user's original.
                        ClsHeaderQueue objClsHeaderQueue = new ClsHeaderQueue();
                        objClsHeaderQueue.intAttempt = 0;
                        objClsHeaderQueue.isFileUploading = true;
                        objClsHeaderQueue.strApiName = "newfile";
                        objClsHeaderQueue.strFilePath = strRepFilePath;
                        objClsHeaderQueue.strObjectId = strRandomKey;
                        objClsHeaderQueue.strObjType = "file";
                        objClsHeaderQueue.strOperation = "add";
                        objClsHeaderQueue.strStatus = "queue";
                        objClsHeaderQueue.strVerifyId = strRandomKey;
                        objClsHeaderQueue.strFileName = strFileName;
                        objClsHeaderQueue.strFileSize = strFileSize;
                        objClsHeaderQueue.strFileType = strFileType;
                        Dictionary<String, String> dicHash = new Dictionary<string, string>();
                        dicHash.Add("name", strFileName);
                        dicHash.Add("verify", strRandomKey);
                        dicHash.Add("created", info.CreationTime.ToString("yyyy-MM-dd HH-mm-ss"));
                        dicHash.Add("updated", info.LastWriteTime.ToString("yyyy-MM-dd HH-mm-ss"));
                        // "ref" is either a server folder id or the verify key of a folder still
                        // in the queue; evtOperationResult rewrites the key once that folder is
                        // created.
                        dicHash.Add("ref", strDirId);
                        objClsHeaderQueue.objHashMapData = dicHash;
                        lstFileQueue.Add(objClsHeaderQueue);
                        // Waiting one millisecond before returning makes the next item's timestamp
                        // key differ from this one.
                        Thread.Sleep(1);
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        // Set the layout properties list view 
        public void SetLayoutPropertyInItem(bool blLocList, ClsFileData objClsFileData)
        {
            try
            {
                // List layout: 20-pixel icons, orientation 1, width and height NaN, no margins,
                // alignment 0. Tile layout: 48-pixel icons, orientation 0, fixed 80 × 100 stack,
                // 10 margins, alignment 2. Only these seven properties are set; nothing else on
                // the item changes.
                if (blLocList)
                {
                    objClsFileData.intImageSize = 20;
                    objClsFileData.intMainStackOrientation = 1;
                    objClsFileData.dbStackWidth = double.NaN;
                    objClsFileData.dbStackHeight = double.NaN;
                    objClsFileData.dbStackTopMargin = 0;
                    objClsFileData.intTextAlignment = 0;
                    objClsFileData.intMainStackMargin = 0;
                }
                else
                {
                    objClsFileData.intImageSize = 48;
                    objClsFileData.intMainStackOrientation = 0;
                    objClsFileData.dbStackWidth = 80;
                    objClsFileData.dbStackHeight = 100;
                    objClsFileData.dbStackTopMargin = 10;
                    objClsFileData.intTextAlignment = 2;
                    objClsFileData.intMainStackMargin = 10;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Add the given folder in user assets list and the upload queue
        /// </summary>
        /// <param name="strPath">Path of the folder</param>
        /// <returns>Returns the verify key given to the folder</returns>
        private String AddFolderInMainListAndQueue(String strPath, String strDirId = "")
        {
            // Built before the try so the key is returned even when the folder is missing or an
            // exception occurs; the caller always gets a key to use as "ref".
            String strReturnHash = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
            try
            {
                if (Directory.Exists(strPath))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(strPath);

                    String strRandomKey = strReturnHash;
                    String strFileName = directoryInfo.Name;

                    ////Add in the list
                    ClsFileData objClsFileData = new ClsFileData();
                    objClsFileData.filename = "";
                    objClsFileData.filesize = "";
                    objClsFileData.directorystatus = "Active";
                    objClsFileData.filetype = "";
                    objClsFileData.verify = strRandomKey;
                    objClsFileData.name = strFileName;
                    objClsFileData.queuestatus = "queue";
                    objClsFileData.icontype = "Folder";
                    objClsFileData.dir = strDirId;
                    SetLayoutPropertyInItem(blList, objClsFileData);
                    // Same rule as for files: the folder is shown only when it belongs to the
                    // folder currently open.
                    dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        try
                        {
                            if (strDirId == lstDirId[lstDirId.Count - 1].strId)
                                objClsFilesLogic.lstClsFileData.Insert(0, objClsFileData);
                        }
                        catch (Exception x)
                        {
                            Console.WriteLine(x.StackTrace);
                        }
                    }));

                    ////Add to queue
                    ClsHeaderQueue objClsHeaderQueue = new ClsHeaderQueue();
                    objClsHeaderQueue.intAttempt = 0;
                    objClsHeaderQueue.isFileUploading = false;
                    objClsHeaderQueue.strApiName = "newdirectory";
                    objClsHeaderQueue.strObjectId = strRandomKey;
                    objClsHeaderQueue.strObjType = "dir";
                    objClsHeaderQueue.strOperation = "add";
                    objClsHeaderQueue.strStatus = "queue";
                    objClsHeaderQueue.strVerifyId = strRandomKey;
                    objClsHeaderQueue.strFileName = "";
                    objClsHeaderQueue.strFileSize = "";
                    objClsHeaderQueue.strFileType = "";
                    Dictionary<String, String> dicHash = new Dictionary<string, string>();
                    dicHash.Add("name", strFileName);
                    dicHash.Add("verify", strRandomKey);
                    dicHash.Add("ref", strDirId);
                    objClsHeaderQueue.objHashMapData = dicHash;
                    lstFolderQueue.Add(objClsHeaderQueue);
                    // Keeps the next key distinct, as in AddFileInMainListAndQueue.
                    Thread.Sleep(1);
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
            return strReturnHash;
        }

        /// <summary>
        /// Add queues in the list 
        /// </summary>
        public void AddQueueToTopOfList()
        {
            try
            {
                // The file queue is handled before the non-file queue. Since every item is
                // inserted at index 0, later insertions end up above earlier ones, so queued
                // folders show above queued files. The queue is started afterwards.
                List<ClsHeaderQueue> lstTemp = objClsQueueLogic.getArrHeaderQueueData(true);
                AddItemToTopOfList(lstTemp);
                lstTemp = objClsQueueLogic.getArrHeaderQueueData(false);
                AddItemToTopOfList(lstTemp);
                objClsQueueLogic.StartQueue();
            }
            catch (Exception) { }
            
        }
        private void AddItemToTopOfList(List<ClsHeaderQueue> lstTemp)
        {
            try
            {
                if (lstTemp != null)
                {
                    // Read once, so all entries are compared with the folder open at the moment of
                    // the call.
                    String strCurrentPId = lstDirId[lstDirId.Count-1].strId;
                    foreach (var item in lstTemp)
                    {
                        // Pending "add" entries become placeholder items rebuilt from the header.
                        // They are added only when their "ref" equals the current folder id.
                        if (item.strOperation == "add")
                        {
                            ClsFileData objClsFileData = new ClsFileData();
                            objClsFileData.filename = item.objHashMapData["name"];
                            objClsFileData.filesize = item.strFileSize;
                            objClsFileData.filestatus = "Active";
                            objClsFileData.directorystatus = "Active";
                            objClsFileData.filetype = item.strFileType;
                            objClsFileData.verify = item.strVerifyId;
                            objClsFileData.name = item.objHashMapData["name"];
                            objClsFileData.queuestatus = "queue";
                            objClsFileData.icontype = item.strObjType == "file" ? "File" : "Folder";

                            String strPId = item.strObjType == "file" ? item.objHashMapData["ref"] : item.objHashMapData["ref"];
                           
                            SetLayoutPropertyInItem(blList, objClsFileData);
                            if(strPId == strCurrentPId)
                                lstClsFileData.Insert(0, objClsFileData);
                        }
                        else
                        {
                            if(lstClsFileData != null)
                            {
                                foreach (var item1 in lstClsFileData)
                                {
                                    if(item1.verify == item.strVerifyId)
                                    {
                                        item1.filename = item.objHashMapData["name"];
                                        item1.filesize = item.strFileSize;
                                        item1.filestatus = "Active";
                                        item1.filetype = item.strFileType;
                                        item1.verify = item.strVerifyId;
                                        item1.name = item.objHashMapData["name"];
                                        item1.queuestatus = "queue";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// Download the Queue file
        /// </summary>
        /// <param name="blView">True if the file is to view only else False</param>
        /// <param name="strDirectory">Download path</param>
        public void DownloadQueue(bool blView, String strDirectory="")
        {
            try
            {
                // Only files are taken; selected folders are skipped. Each file is marked running
                // and appended to the pending list, and the whole selection is then cleared.
                foreach (var item in selectedCloudFiles)
                {
                    if (item.icontype == "File")
                    {
                        item.isDownloadRunning = true;
                        downloadCloudFiles.Add(item);
                    }
                }
                ResetAllSelctedCloudFiles();
                // Starts only the first pending file, and only when no download is flagged running
                // and GetInternetValue reports something other than 0.
                if (!blDownloadRunning && downloadCloudFiles.Count > 0 && objCommonFun.GetInternetValue() != 0)
                {
                    DownloadDoc(downloadCloudFiles[0], blView, strDirectory);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Download the given Document as File
        /// </summary>
        /// <param name="objClsFileData">File to Download</param>
        /// <param name="blView">True if the file is to view only else False</param>
        /// <param name="strDirectory">Download path</param>
        public void DownloadDoc(ClsFileData objClsFileData, bool blView, string strDirectory = "")
        {
            string strPath = "";
            try
            {
                ChangeVisiblityOfProgress(true, false);
                Thread objFileThread = new Thread(() =>
                {
                    bool blEndProgress = true;
                    try
                    {
                        // The download URL is built from the item's server id, so the item needs
                        // one.
                        String strViewUrl = objWebServiceAPI.GetURL(CytazaStaticData.strBaseAPIURL, ApiName.viewfile.ToString(), "", "ref", objClsFileData.id);
                        String strDownloadPath = "";
                        String strDownloadFolder = this.strDownloadFolder;
                        // View mode deletes and recreates the download folder each time, so it
                        // holds only the latest viewed file. If the item has no file name,
                        // strDownloadPath stays empty.
                        if (blView)
                        {
                            try
                            {
                                if (Directory.Exists(this.strDownloadFolder))
                                    Directory.Delete(this.strDownloadFolder, true);
                                objCommonFun.CreateDirectory(this.strDownloadFolder);
                            }
                            catch (Exception) { }

                            String strViewFileName = objClsFileData.filename != null ? Path.GetFileName(objClsFileData.filename) : null;
                            if (strViewFileName != null && strViewFileName.Length > 0)
                            {
                                strDownloadPath = strDownloadFolder + strViewFileName;
                            }
                        }
                        else
                        {
                            // Save mode uses the chosen folder, or the user's profile Downloads
                            // folder when none is given. objCommonFun.FileName computes the final
                            // path inside it.
                            strDownloadFolder = strDirectory.Length == 0 ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads\\" : strDirectory + "\\";
                            String strFilePath = objCommonFun.FileName(strDownloadFolder, objClsFileData.filename != null ? Path.GetFileName(objClsFileData.filename) : objClsFileData.filename);
                            strDownloadPath = strFilePath;
                        }
                        Dictionary<string, string> dicResult = objWebServiceAPI.DownloadFile(strViewUrl, strDownloadPath, CommonFunction.GetInstance().GetInternetValue(), strDownloadFolder,"");
                        // Progress is hidden before subscribers run, and blEndProgress stops the
                        // finally block from hiding it again.
                        ChangeVisiblityOfProgress(false, false);
                        blEndProgress = false;
                        objClsFileData.isDownloadRunning = false;
                        // Success needs a "status" of "Done". The path from the result is stored
                        // on the item only when a subscriber exists, and the event's e is null for
                        // viewing and tempArg for saving.
                        if (dicResult != null && dicResult["status"] == "Done")
                        {
                            strPath = dicResult["path"];
                            if (evtDownloadedFile != null)
                            {
                                objClsFileData.downloadpath = strPath;
                                evtDownloadedFile(objClsFileData, blView ? null : tempArg);
                            }
                        }
                        else
                        {
                            ShowDownloadError();
                        }
                    }
                    catch (Exception) { }
                    finally
                    {
                        if (blEndProgress) ChangeVisiblityOfProgress(false, false);
                    }
                });
                objFileThread.IsBackground = true;
                objFileThread.Start();
            }
            catch (Exception)
            {
                // Errors while starting the thread propagate only when
                // CommonStaticData.blDisplayException is set; otherwise they are swallowed.
                if (CommonStaticData.blDisplayException) throw;
            }
        }

        /// <summary>
        /// Tells the user that the download failed (a method of its own: the download thread also runs where WPF is absent)
        /// </summary>
        private void ShowDownloadError()
        {
            // Modal box with an OK button and an error icon, called directly from the download
            // thread.
            MessageBox.Show("Error in file download.", "Files", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Add the new Directory to the list UI
        /// </summary>
        public void AddNewDirectoryUI()
        {
            try
            {
                // The new folder belongs to the folder currently open, the last breadcrumb entry.
                string strCurrentDirId = lstDirId[lstDirId.Count - 1].strId;
                strCurrentDirId = strCurrentDirId == "root" ? "root" : strCurrentDirId;
                String strRandomKey = DateTime.Now.ToString("yyyyMMddHHmmssFFF");

                ////Add in the list
                ClsFileData objClsFileData = new ClsFileData();
                objClsFileData.filename = "";
                objClsFileData.filesize = "0";
                objClsFileData.directorystatus = "Active";
                objClsFileData.filetype = "";
                objClsFileData.verify = strRandomKey;
                objClsFileData.name = "New Folder";
                objClsFileData.queuestatus = "queue";
                objClsFileData.icontype = "Folder";
                objClsFileData.dir = strCurrentDirId;
                // isEdit and isNew mark an unnamed placeholder; nothing is queued until
                // AddNewDirectoryToQueue runs with the chosen name.
                objClsFileData.isEdit = true;
                objClsFileData.isNew = true;
                SetLayoutPropertyInItem(blList, objClsFileData);
                dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    try
                    {
                        // Inserted at the top whatever the item's "dir", since it was created for
                        // the current folder.
                        objClsFilesLogic.lstClsFileData.Insert(0, objClsFileData);
                    }
                    catch (Exception x)
                    {
                        Console.WriteLine(x.StackTrace);
                    }
                }));
            }
            catch (Exception x) { Console.WriteLine(x.StackTrace); }
        }

        /// <summary>
        /// Add this Folder to the Queue
        /// </summary>
        public void AddNewDirectoryToQueue(ClsFileData objClsFileData,string strName)
        {
            try
            {
                // Only items still in edit mode are queued; for any other item this call does
                // nothing.
                if (objClsFileData.isEdit)
                {
                    // A fresh key for every submission, so each queue result matches this
                    // submission and not an earlier one.
                    String strRandomKey = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                    ////Add to queue
                    ClsHeaderQueue objClsHeaderQueue = new ClsHeaderQueue();
                    objClsHeaderQueue.intAttempt = 0;
                    objClsHeaderQueue.isFileUploading = false;
                    objClsHeaderQueue.strFilePath = "";
                    objClsHeaderQueue.strObjectId = strRandomKey;
                    objClsHeaderQueue.strStatus = "queue";
                    objClsHeaderQueue.strVerifyId = strRandomKey;
                    objClsHeaderQueue.strFileName = strName;
                    objClsHeaderQueue.strFileSize = "";
                    objClsHeaderQueue.strFileType = "";
                    Dictionary<String, String> dicHash = new Dictionary<string, string>();
                    dicHash.Add("name", strName);
                    dicHash.Add("description", objClsFileData.description!=null ? objClsFileData.description : "");
                    dicHash.Add("verify", strRandomKey);
                    // A new folder becomes an "add" to newdirectory with its parent folder as
                    // "ref".
                    if (objClsFileData.isNew)
                    {
                        if (objClsFileData.icontype == "Folder")
                        {
                            objClsHeaderQueue.strObjType = "dir";
                            dicHash.Add("ref", objClsFileData.dir);
                            objClsHeaderQueue.strApiName = "newdirectory";
                            objClsHeaderQueue.strOperation = "add";
                        }
                    }
                    else{
                        // An existing item becomes an "edit" whose "ref" is its server id, sent to
                        // editdirectory or editfile by icontype.
                        objClsHeaderQueue.strOperation = "edit";
                        dicHash.Add("ref", objClsFileData.id);
                        if (objClsFileData.icontype == "Folder")
                        {
                            objClsHeaderQueue.strObjType = "dir";
                            objClsHeaderQueue.strApiName = "editdirectory";
                        }
                        else
                        {
                            objClsHeaderQueue.strObjType = "file";
                            objClsHeaderQueue.strApiName = "editfile";
                        }
                    }
                    
                    // The item takes the new key so evtOperationResult can find it, and leaves
                    // edit and new mode so a second call does nothing.
                    objClsFileData.verify = strRandomKey;
                    objClsFileData.isEdit = false;
                    objClsFileData.isNew = false;
                    objClsHeaderQueue.objHashMapData = dicHash;
                    // The entry goes into the queue through handleObject, and StartQueue then
                    // starts processing.
                    objClsQueueLogic.handleObject(objClsHeaderQueue);
                    objClsQueueLogic.StartQueue();
                }
            }
            catch (Exception x) { Console.WriteLine(x.StackTrace); }
        }

        /// <summary>
        /// Edit discription of File or Folder and add to the queue
        /// </summary>
        /// <param name="objClsFileData">File/Folder data object</param>
        /// <param name="strDes">Description text</param>
        /// <param name="strType">Type- file or folder</param>
        public void EditFileDirectoryDesToQueue(ClsFileData objClsFileData, string strDes,string strType)
        {
            try
            {
                String strRandomKey = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                ////Add to queue
                ClsHeaderQueue objClsHeaderQueue = new ClsHeaderQueue();
                objClsHeaderQueue.intAttempt = 0;
                objClsHeaderQueue.isFileUploading = false;
                objClsHeaderQueue.strFilePath = "";
                objClsHeaderQueue.strObjectId = strRandomKey;
                // Any strType other than "file" is stored as "dir", while the raw strType is still
                // sent in the "type" field.
                objClsHeaderQueue.strObjType = strType != "file" ? "dir" : strType;
                objClsHeaderQueue.strOperation = "editdescription";
                objClsHeaderQueue.strStatus = "queue";
                objClsHeaderQueue.strVerifyId = strRandomKey;
                objClsHeaderQueue.strFileName = objClsFileData.name;
                objClsHeaderQueue.strFileSize = "";
                objClsHeaderQueue.strFileType = "";
                objClsHeaderQueue.strApiName = "editdescription";
                
                Dictionary<String, String> dicHash = new Dictionary<string, string>();
                dicHash.Add("ref", objClsFileData.id);
                dicHash.Add("type", strType);
                dicHash.Add("description", strDes);
                dicHash.Add("verify", strRandomKey);

                // The item takes the new key so the result finds it; for "editdescription"
                // evtOperationResult keeps the item's name.
                objClsFileData.verify = strRandomKey;
                
                objClsHeaderQueue.objHashMapData = dicHash;
                objClsQueueLogic.handleObject(objClsHeaderQueue);
                objClsQueueLogic.StartQueue();
            }
            catch (Exception x) { Console.WriteLine(x.StackTrace); }
        }

        /// <summary>
        /// Reset all selected cloud files
        /// </summary>
        public void ResetAllSelctedCloudFiles()
        {
            try
            {
                // DeselectCloudFiles removes its argument from selectedCloudFiles, so taking index
                // 0 until the list is empty clears everything without changing the list inside a
                // foreach.
                while (selectedCloudFiles.Count > 0)
                {
                    DeselectCloudFiles(selectedCloudFiles[0]);
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Deselect or Remove cloud file from the selection
        /// </summary>
        public void DeselectCloudFiles(ClsFileData objClsFileData)
        {
            try
            {
                // The flag is cleared and the item removed by equality; an item not in the list
                // just has its flag cleared.
                objClsFileData.isSelected = false;
                selectedCloudFiles.Remove(objClsFileData);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Change the state of cloud files its Selected or Deselected
        /// </summary>
        /// <param name="objClsFileData">File object</param>
        public void ChangeSelectedStateCloudFiles(ClsFileData objClsFileData, bool blDeselect = true)
        {
            try
            {
                // Toggles selection. With blDeselect false, a call on a selected item leaves it
                // selected, so the call can only add to the selection.
                if (!selectedCloudFiles.Contains(objClsFileData))
                {
                    objClsFileData.isSelected = true;
                    selectedCloudFiles.Add(objClsFileData);
                }
                else
                {
                    if (blDeselect)
                    {
                        DeselectCloudFiles(objClsFileData);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Remove all files from Queue which are selected
        /// </summary>
        public void RemoveAllQueue()
        {
            try
            {
                // Non-live selected items are first copied to a separate list, because
                // DeselectCloudFiles removes from selectedCloudFiles, which cannot change during
                // its own foreach. Those items are only deselected; live items stay selected, and
                // no queue or list entry is removed here.
                List<ClsFileData> lstSelectedFile = new List<ClsFileData>();
                foreach (var item in selectedCloudFiles)
                {
                    if(item.queuestatus != "live")
                    {
                        lstSelectedFile.Add(item);
                    }
                }
                foreach (var item in lstSelectedFile)
                {
                    DeselectCloudFiles(item);
                }
            }
            catch (Exception) { }
        }
    }
}
