/*
 * Keeps the message screen in step with a remote messaging service. A background loop (onCheckAPI)
 * polls the service at a server-tunable interval, tracks whether the network is up, and rotates to
 * another base URL when a poll gets no answer. When a poll reports new totals, member events or a
 * changed timeout, it starts a message refresh, raises events, or kicks the send and download
 * queues. Message refreshes run on worker threads and pass through a one-time start-up sequence
 * driven by the intOneTime counter. The UI is touched only through the supplied Dispatcher or
 * through events. The other methods work out where attachments belong on disk, keep the shared
 * notification count in DialogueLibCommonStaticData, and build the short text shown in
 * notification balloons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using MessageBox = DialogueLibrary.Logic.DialogueLibMessageBox;
using System.Windows.Threading;
using DialogueLibrary.Logic;
using DialogueLibrary.Message.Logic;
using System.Web;
using AssistantLib.Logic;

namespace DialogueLibrary.CustomControl.Message.Logic
{
    public partial class MessageLogic
    {
        /// <summary>
        /// Releases objLockMsgList for the calling thread. If that thread does not own the lock,
        /// the SynchronizationLockException is swallowed, so callers can use this as a best-effort
        /// release in their error paths. The string argument is not read.
        /// </summary>
        public void ExitMonitorMessageList(string StrMessage = "")
        {
            try
            {
                Monitor.Exit(objLockMsgList);
            }
            catch (System.Threading.SynchronizationLockException)
            {

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// GetFilePath To Download Attachement if available
        /// 
        /// </summary>
        /// <param name="obMsgDt"></param>
        /// <returns>full path and file name</returns>
        //to check file get downloaded
        //return full path and file name.
        public string GetFileAvailable(NewMessageDetails1 obMsgDt)
        {
            // Both parts start empty so that, even after an exception, the method returns whatever
            // path was built up to that point.
            string strPath = string.Empty;
            string strFileName = string.Empty;
            // Besides returning the local path, this keeps obMsgDt.intDownload in step with the
            // disk: 1 when a large enough file is present, 0 otherwise. In live mode it rewrites
            // the message file only when that flag actually changes.
            try
            {

                //Create Path To Download file
                string strDate = obCommonFun.GetFileName(obMsgDt.dt);
                // Downloads are grouped in one subfolder per value that GetFileName derives from
                // the message's dt field, under the user's archive downloads folder.
                strPath = DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder + strDate + "\\";
                //Check Is Directory Exists Or Not 
                if (!Directory.Exists(strPath))
                    obCommonFun.CreateDirectory(strPath);
                //End To Directory Exist Check

                //Create FileName To Open It
                strFileName = obMsgDt.fn;
                // When the stored name still equals the original upload name, the file is saved
                // under the message code instead. Only the last extension is kept. For example, fn
                // "report.final.pdf" with code "M12" becomes "M12.pdf", and a name with no dot
                // becomes just "M12".
                if (strFileName == obMsgDt.strOrignalFileName)
                {
                    // Split on '.' is only used to find the last extension, so inner dots in the
                    // name are dropped.
                    string[] filenameExt = strFileName.Split('.');
                    string strSentCode = "";
                    // Incoming messages always use their id. Outgoing ones use id only once
                    // blUpdateMsgCode is set, and otherwise use the code assigned when they were
                    // sent.
                    if (obMsgDt.io == "in")
                    {
                        strSentCode = obMsgDt.id;
                    }
                    else
                    {
                        if (obMsgDt.blUpdateMsgCode) strSentCode = obMsgDt.id;
                        else strSentCode = obMsgDt.strSentMsgCode;
                    }
                    if (filenameExt.Length > 1)
                    {
                        strFileName = strSentCode + "." + filenameExt[filenameExt.Length - 1];
                    }
                    else strFileName = strSentCode;
                }
                //CHECK FILE 
                if (File.Exists(strPath + strFileName))
                {

                    FileInfo info = new FileInfo(strPath + strFileName);
                    // A file counts as downloaded if it is at least 90% of the declared size fs.
                    // For fs "1000", a 950-byte file passes, while an 800-byte file is treated as
                    // a partial download and deleted. If fs is not a number, long.Parse throws and
                    // the catch below handles it.
                    if (info.Length >= (long.Parse(obMsgDt.fs) * .9))
                    {
                        // The flag is written, and the file persisted, only on a change, so
                        // calling this repeatedly for the same message does not rewrite the
                        // message file each time.
                        if (obMsgDt.intDownload != 1)
                        {
                            obMsgDt.intDownload = 1;
                            if (obMessageType == MessagesType.live)
                                WriteMessageFile();
                        }
                    }
                    else
                    {
                        // The short file is removed so that a later download starts from nothing
                        // rather than appending to a partial copy.
                        info.Delete();
                        if (obMsgDt.intDownload != 0)
                        {
                            obMsgDt.intDownload = 0;
                            if (obMessageType == MessagesType.live)
                                WriteMessageFile();
                        }
                    }
                }
                else
                {
                    // No file on disk means the attachment is not downloaded, even if it was
                    // marked as downloaded earlier.
                    if (obMsgDt.intDownload != 0)
                    {
                        obMsgDt.intDownload = 0;
                        if (obMessageType == MessagesType.live)
                            WriteMessageFile();
                    }

                }
                //END FILE CHECK

            }
            catch (Exception ex)
            {
                // Errors appear as a dialog only when the global display flag is on; otherwise
                // they are swallowed silently.
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "GetFileAvailable");
            }

            // The full path is returned even when the file is missing, so callers can use it as
            // the download target.
            return strPath + strFileName;
        }

        /// <summary>
        /// Side-effect-free twin of GetFileAvailable: it builds the same path and name but leaves
        /// intDownload and the message file alone. It does still create the date folder if that
        /// folder is missing.
        /// </summary>
        public bool FileExists(NewMessageDetails1 obMsgDt)
        {
            bool isExists = false;
            try
            {
                string strPath = string.Empty;
                string strFileName = string.Empty;
                string strDate = obCommonFun.GetFileName(obMsgDt.dt);
                strPath = DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder + strDate + "\\";
                //Check Is Directory Exists Or Not 
                if (!Directory.Exists(strPath))
                    obCommonFun.CreateDirectory(strPath);
                //End To Directory Exist Check

                //Create FileName To Open It
                strFileName = obMsgDt.fn;
                if (strFileName == obMsgDt.strOrignalFileName)
                {
                    string[] filenameExt = strFileName.Split('.');
                    // Same choice of code as in GetFileAvailable, folded into one expression: the
                    // id for incoming messages or once blUpdateMsgCode is set, otherwise
                    // strSentMsgCode.
                    string strSentCode = (obMsgDt.io == "in" || obMsgDt.blUpdateMsgCode) ? obMsgDt.id : obMsgDt.strSentMsgCode;
                    if (filenameExt.Length > 1)
                    {
                        strFileName = strSentCode + "." + filenameExt[filenameExt.Length - 1];
                    }
                    else strFileName = strSentCode;
                }

                //CHECK FILE 
                if (File.Exists(strPath + strFileName))
                {
                    isExists = true;
                }


            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "FileExistOrNot");
            }

            // False is also returned when building the path throws.
            return isExists;
        }
        /// <summary>
        /// DisplayNumMessage
        /// To display message count on screen
        /// </summary>
        public void DisplayNumMessage(int intLoadingMessage, Dispatcher dispatcher)
        {
            // A nonzero intLoadingMessage means a load is in progress. The UI then gets -1 as the
            // main count, which it can show as a loading state, and zero for attachments and
            // drafts.
            try
            {
                int intCount = 0;
                int intAttchMent = 0;
                int intDraft = 0;
                //decide count value
                if (intLoadingMessage == 0)
                {
                    intCount = intMainMessageCount;
                    intAttchMent = intMessageAttachmentCount;
                    intDraft = intMessageDraftCount;
                }
                else
                    intCount = -1;

                // Invoke is synchronous: the worker thread waits until the UI thread has applied
                // the counts. Exceptions inside the delegate are caught there and never reach the
                // outer catch.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    try
                    {
                        obMessageLogicInterface.DisplayNumber(intCount, intAttchMent, intDraft);
                    }
                    catch (Exception ee)
                    {
                        Console.WriteLine(ee.StackTrace);
                    }

                }));

            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DisplayNumMessage");
            }
        }

        /// <summary>
        /// Puts the counter into the loading state first, then routes by source. Live messages are
        /// refetched on a new background thread with filtering forced. The local archive is
        /// filtered by the UI interface. Any other type is filtered against the online archive.
        /// </summary>
        public void CallRequestMessageAsync(Dispatcher dispatcher, MessagesType obLocMessageType, bool blChangeCommunity, bool blHideProgress, bool isTopicChange, bool isContactChange)
        {
            try
            {
                // Passing 1 makes DisplayNumMessage send -1, so the old count is not shown while
                // the new list loads.
                DisplayNumMessage(1, dispatcher);
                if (obLocMessageType == MessagesType.live)
                    CallUpdateMessageThread(isTopicChange, isContactChange, true, false, blChangeCommunity, blHideProgress, false, dispatcher, -1, 0);
                else if (obLocMessageType == MessagesType.localarchive)
                {
                    obMessageLogicInterface.ArchiveFilter(false);
                }
                else
                {
                    OnlineArchiveFilter("OnlineArchive", dispatcher, blChangeCommunity, isTopicChange, isContactChange);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "CallUpdateAsync");
            }
        }


        /// <summary>
        /// Clears the displayed list on the UI thread and waits for that to finish before
        /// requesting, so old rows are never mixed with the new result. Returns whatever
        /// RequestForMessage reports, or false if anything throws.
        /// </summary>
        private bool RequesEveryMsg(bool blChangeCommunity, bool blHideProgress, bool isFirstTime, Dispatcher dispatcher, bool isTopicChange, bool isContactChange , string strType)
        {
            bool blIsSuccess = false;
            try
            {
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    try
                    {
                        obMessageLogicInterface.RemoveAllMessage();
                    }
                    catch (Exception ee)
                    {
                        Console.WriteLine(ee.StackTrace);
                    }
                    
                }));
                blIsSuccess = RequestForMessage(strType, blChangeCommunity, blHideProgress, isFirstTime, dispatcher, isTopicChange, isContactChange);

                // intMsgFun is reset here and again in finally, so it is back to 0 on every exit
                // path.
                intMsgFun = 0;

            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "RequestEveryMsg");
            }
            finally
            {
                // The progress indicator is hidden in finally, so an exception during the request
                // does not leave it spinning when the caller asked for it to be hidden.
                intMsgFun = 0;

                //heide progress circle
                if (blHideProgress)
                    ShowCircularProgress(false, false, true);
            }
            return blIsSuccess;
        }

        /// <summary>
        /// Long-running poll loop meant for its own thread. It runs while blThreadRun is true and
        /// exits only when that flag clears or the thread is aborted or interrupted. Every pass
        /// updates the microphone icon, but the service is called only once enough sleep time has
        /// built up in iiSleepTime.
        /// </summary>
        public void onCheckAPI(Dispatcher dispatcher)
        {
            try
            {
                // Starting at intCheckSleep makes the first pass call the service at once instead
                // of waiting a full interval.
                int iiSleepTime = intCheckSleep;
                WebServiceAPI obAPI = new WebServiceAPI();
                while (blThreadRun)
                {
                    try
                    {
                        int numberOfMics = 0;
                        try
                        {
                            // If counting audio input devices fails, the count stays 0 and the
                            // icon is dimmed as if no microphone were present.
                            numberOfMics = WaveNative.waveInGetNumDevs();
                        }
                        catch (Exception)
                        {

                        }

                        if (MsgSend != null)
                        {
                            if (numberOfMics > 0)
                            {
                                // The icon is fully opaque with at least one input device and half
                                // opaque otherwise. BeginInvoke queues the update without blocking
                                // the poll.
                                dispatcher.BeginInvoke(new delDoubleTypePer(MsgSend.UpdateAudioIconOpacity), DispatcherPriority.Normal, new object[] { 1 });
                            }
                            else
                                dispatcher.BeginInvoke(new delDoubleTypePer(MsgSend.UpdateAudioIconOpacity), DispatcherPriority.Normal, new object[] { .5 });
                        }


                        // No polling happens until a session exists. The loop keeps sleeping and
                        // updating the icon until then.
                        if (DialogueLibCommonStaticData.obSessionStatus != null)
                        {
                            if (iiSleepTime >= intCheckSleep)
                            {
                                iiSleepTime = 0;

                                string strCheckPostResponse = "";
                                // In "notify" mode the poll uses the "session" call; every other
                                // mode uses "check". Both go to the current "newbase" URL with the
                                // session token and the current timeout.
                                if (strTypeOfMessageUpdate == "notify")
                                {
                                    strCheckPostResponse = obAPI.GetCheckPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "session", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, intTimeout);
                                }
                                else
                                {
                                    strCheckPostResponse = obAPI.GetCheckPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "check", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, intTimeout);
                                }

                                // An empty response is treated as no connection (handled in the
                                // else branch). Any non-empty response means the service is
                                // reachable.
                                if (strCheckPostResponse != string.Empty)
                                {
                                    //----Hide Internet not available From UI---
                                    if (obCommonFun.GetInternetValue() == 0)
                                    {
                                        // Only the switch from offline to online triggers the
                                        // catch-up below: restart the assistant queue, refresh
                                        // messages and member events in notify mode, and load
                                        // conversations and communities if they are not loaded
                                        // yet.
                                        obCommonFun.SetInternetValue(1);
                                        //if DataSync Is Message then we dont need to check in assistant
                                        if (strTypeOfMessageUpdate != "check")
                                        {
                                            if (obDialogueAssistantLogic != null)
                                            {
                                                AssistantLogic.SetInternet(1);
                                                obDialogueAssistantLogic.StartAssistantQueue();
                                            }
                                        }

                                        if (strTypeOfMessageUpdate == "notify")
                                        {
                                            UpdateMessageInThread(false, false, isFirstCheckCall, false, true, false, true, false, dispatcher, -1, 0);
                                            MemberEventsAPIAssistantLib();
                                        }
                                        if (!isLoadedConversation)
                                        {
                                            GetConversationList("none", dispatcher);
                                        }
                                        if (evtInternetUpdate != null)
                                        {
                                            evtInternetUpdate.Invoke(1, null);
                                        }
                                        if (!isLoadedCommunity)
                                        {
                                            GetCommunitiesData(DialogueLibCommonStaticData.obSessionStatus, dispatcher, -1, canAskAppToSelectCom);
                                        }
                                    }
                                    //-----------------------------
                                    Check check = (Check)obAPI.GetServiceResponse(strCheckPostResponse, typeof(Check));
                                    // A response that does not deserialize still counts as online.
                                    // The poll's settings and actions are simply skipped for this
                                    // pass.
                                    if (check != null)
                                    {
                                        //Update check time
                                        if (check.check != 0) intCheckSleep = check.check;

                                        //Update time out
                                        if (check.timeout != 0)
                                        {
                                            // A zero timeout means no change. A new value is
                                            // broadcast, stored locally and pushed to the shared
                                            // static data, in that order.
                                            if (intTimeout != check.timeout)
                                            {
                                                evtUpdateTimeOut?.Invoke(check.timeout, null);
                                                intTimeout = check.timeout;
                                                DialogueLibCommonStaticData.UpdateTimeout(check.timeout);
                                            }
                                        }

                                        // Status 1 is the normal path. Other statuses either
                                        // expire the session, when the messages text contains
                                        // "nosession", or still run the send and download queues.
                                        if (check.status == 1)
                                        {
                                            // In notify mode, message and member-event updates
                                            // arrive through the assistant library, so only
                                            // "check" mode and other non-notify modes compare the
                                            // counts here.
                                            if (strTypeOfMessageUpdate != "notify")
                                            {
                                                // needToRefreshAvailablity is to decide whether refresh members and communities availability through event
                                                // status of each community and member list available in response of CHECK or SESSION response
                                                if (needToRefreshAvailablity)
                                                {
                                                    // The flag is cleared before the event is raised, so
                                                    // a full availability refresh happens once. Later
                                                    // polls only compare this member's own online
                                                    // status.
                                                    needToRefreshAvailablity = false;
                                                    evtRefreshAvailablity?.Invoke(null, null);
                                                }
                                                else
                                                {
                                                    // update the social status of self if updated
                                                    if (check.onlinestatus != null && check.onlinestatus.Length > 0 && check.onlinestatus != strMemberStatus)
                                                    {
                                                        evtUpdateMemberStatus?.Invoke(check.onlinestatus, null);
                                                    }
                                                }
                                                //Update if total messge count update
                                                if (DialogueLibCommonStaticData.intCheckMsgCount != check.messagesall)
                                                {
                                                    // A total that differs from the last known count
                                                    // triggers a refresh on this polling thread. The new
                                                    // totals are passed along so the update can use
                                                    // them.
                                                    UpdateMessageInThread(false, false, isFirstCheckCall, false, true, false, true, false, dispatcher, check.messagesall, check.messagesreceived);
                                                }
                                                // Update member events if count updated
                                                if (check.memberevents != DialogueLibCommonStaticData.intMemberEvents)
                                                {
                                                    if (strTypeOfMessageUpdate == "check")
                                                        GetMemberEvents(check.memberevents, dispatcher);
                                                    else
                                                    {
                                                        MemberEventsAPIAssistantLib();
                                                    }
                                                        
                                                }
                                            }
                                            // Pending outgoing messages and attachment downloads
                                            // are handled after every successful status-1 poll.
                                            obMessageSend.onThreadSendMsg(false);
                                            //Check Any File For Download
                                            obDownloadFileLogic.onThreadDownload(dispatcher);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                if (check.messages != null && check.messages.Contains("nosession"))
                                                {
                                                    if (evtSessionExpire != null)
                                                        evtSessionExpire.Invoke(null, null);
                                                }
                                                else
                                                {
                                                    obMessageSend.onThreadSendMsg(false);
                                                    //Check Any File For Download
                                                    obDownloadFileLogic.onThreadDownload(dispatcher);
                                                }
                                              
                                            }
                                            catch (Exception ex)
                                            { Console.WriteLine(ex.StackTrace); }
                                            
                                        }
                                        // From here on, refreshes started by this loop no longer
                                        // count as the first check call.
                                        isFirstCheckCall = false;
                                    }
                                    
                                }
                                else
                                {
                                    // On failure the next base URL is chosen in a round-robin way.
                                    // For example, with three URLs and index 2, the index becomes
                                    // 3, which is past the end, so it wraps to 0.
                                    DialogueLibCommonStaticData.intBaseIndex++;
                                    if (DialogueLibCommonStaticData.intBaseIndex > DialogueLibCommonStaticData.strArrBaseAPIURLs.Length - 1)
                                    {
                                        DialogueLibCommonStaticData.intBaseIndex = 0;
                                    }
                                    DialogueLibCommonStaticData.dicBaseURLs["newbase"] = DialogueLibCommonStaticData.strArrBaseAPIURLs[DialogueLibCommonStaticData.intBaseIndex];
                                    if (strTypeOfMessageUpdate != "check")
                                    {
                                        if (obDialogueAssistantLogic != null)
                                        {
                                            // The assistant library is given the same base, with
                                            // any trailing slash trimmed, so both clients talk to
                                            // the same server.
                                            obDialogueAssistantLogic.SetBaseURL(DialogueLibCommonStaticData.dicBaseURLs["newbase"].TrimEnd('/'));
                                        }
                                    }
                                    
                                    // The offline event fires when the state changes to offline.
                                    // It also fires once at start-up, even if the state was
                                    // already 0, because blFirstTimeInternetUpdate starts out
                                    // false.
                                    if (obCommonFun.GetInternetValue() != 0 || !blFirstTimeInternetUpdate)
                                    {
                                        blFirstTimeInternetUpdate = true;
                                        //------------Update Internet not avaialable On UI--------
                                        obCommonFun.SetInternetValue(0);
                                        AssistantLogic.SetInternet(0);
                                        //--------------------------------------------------------
                                        if (evtInternetUpdate != null)
                                        {
                                            evtInternetUpdate.Invoke(0, null);
                                        }
                                    }
                                }
                            }
                        }
                        
                    }
                    catch (ThreadAbortException) { }
                    catch (ThreadInterruptedException) { }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }

                    //sleep at most 5sec for each iteration
                    if (intCheckSleep <= 5000)
                    {
                        // With short intervals the loop sleeps the whole interval and then marks
                        // it as used up, so the next pass polls.
                        Thread.Sleep(intCheckSleep);
                        iiSleepTime = intCheckSleep;
                    }
                    else
                    {
                        // Long intervals are slept in 5-second steps so blThreadRun is checked
                        // often. For intCheckSleep 12000, the counter goes 0, 5000, 10000, 15000,
                        // so the service is called about every 15 seconds.
                        Thread.Sleep(5000);
                        iiSleepTime += 5000;
                    }
                }
                
            }
            catch (ThreadAbortException) { }
            catch (ThreadInterruptedException) { }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region UpdateData

        /// <summary>
        /// After a session change in any mode other than "check", this refreshes messages and
        /// member events, then asks listeners to reselect the current community. Placeholder ids
        /// "none" and "0" are skipped.
        /// </summary>
        public void UpdateOnSessionUpdate(Dispatcher dispatcher)
        {
            try
            {
                if (strTypeOfMessageUpdate != "check")
                {
                    UpdateMessageInThread(false, false, isFirstCheckCall, false, true, false, true, false, dispatcher, -1, 0);
                    MemberEventsAPIAssistantLib();

                    if (obSelectedCommunity != null && obSelectedCommunity.strId != "none" && obSelectedCommunity.strId != "0")
                    {
                        evtRefreshCommunitySelectionOnSessionUpdate?.Invoke(obSelectedCommunity.strId, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Stores this member's status. The poll loop compares it with the server's onlinestatus to
        /// decide whether to raise evtUpdateMemberStatus.
        /// </summary>
        public void SetMemberStatus(string strMemStatus)
        {
            try
            {
                strMemberStatus = strMemStatus;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// CallUpdateMessageThread
        /// 
        /// Starts a background thread that filters
        /// and updates the message list
        /// </summary>
        /// <param name="blHideProgress"></param>
        public void CallUpdateMessageThread(bool isTopicChange, bool isContactChange, bool blFilter, bool blUpdateMessage, bool blChangeCommunity, bool blHideProgress, bool isFirstTime, Dispatcher dispatcher, int intNewTotalMessageCount = -1, int intNewTotalRecicveMessageCount = 0)
        {
            try
            {
                // The refresh runs on a background thread, so it never keeps the process alive.
                // Any earlier thread held in tdUpdateFilterMsg is replaced and left running.
                // isFirstCheckCall is always passed as false from here.
                tdUpdateFilterMsg = new Thread(() => UpdateMessageInThread(isTopicChange, isContactChange, false, blFilter, blUpdateMessage, blChangeCommunity, blHideProgress, isFirstTime, dispatcher, intNewTotalMessageCount, intNewTotalRecicveMessageCount));
                tdUpdateFilterMsg.IsBackground = true;
                tdUpdateFilterMsg.Start();

            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "CallUpdateMessageThread");
            }

        }

        /// <summary>
        /// Runs one refresh. If filtering is requested, it reloads the whole list under
        /// objLockFilterUpdateMsg, so two filter passes cannot overlap. It then fetches newer
        /// messages, either directly in "check" mode or through the assistant library in other
        /// modes.
        /// </summary>
        public void UpdateMessageInThread(bool isTopicChange, bool isContactChange, bool isFirstCheckCall, bool blFilter, bool blUpdateMessage, bool blChangeCommunity, bool blHideProgress, bool isFirstTime, Dispatcher dispatcher, int intNewTotalMessageCount = -1, int intNewTotalRecicveMessageCount = 0)
        {
            try
            {
                WebServiceAPI obWebService = new WebServiceAPI();

                //On first call show loading count and force filter
                if (intOneTime == 0)
                {
                    DisplayNumMessage(1, dispatcher);
                    blFilter = true;
                    intOneTime = 1;
                }

                if (blFilter)
                {
                    lock (objLockFilterUpdateMsg)
                    {
                        // When filtering, the caller's blUpdateMessage is replaced by the request
                        // result, so an incremental fetch follows only if the full request
                        // succeeded.
                        blUpdateMessage = RequesEveryMsg(blChangeCommunity, blHideProgress, isFirstTime, dispatcher, isTopicChange, isContactChange, "live");

                        // the poll starts once at every start, also when the messages came from the file
                        if (blUpdateMessage == false || intOneTime == 1)
                        {
                            if (intOneTime == 1)
                            {
                                intOneTime = 2;
                                //Start Update Message Thread
                                try
                                {
                                    // The message-update thread is started only if it exists and
                                    // is not running. Any exception from Start is swallowed so the
                                    // rest of the start-up work still runs.
                                    if (tdUpdateMessage != null)
                                    {
                                        if (tdUpdateMessage.IsAlive == false)
                                            tdUpdateMessage.Start();
                                    }
                                }
                                catch (Exception)
                                {

                                }
                                // If the full load failed in a non-"check" mode, the assistant
                                // library is asked for messages straight away, plus member events
                                // on a first-time load.
                                if (strTypeOfMessageUpdate != "check" && blUpdateMessage == false)
                                {
                                    if (obDialogueAssistantLogic != null)
                                    {
                                        MessagesAPIAssistantLib();
                                        if (isFirstTime)
                                        {
                                            MemberEventsAPIAssistantLib();
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

                //Get Message from API
                if (blUpdateMessage)
                {
                    // "check" mode fetches messages newer than the last known code through the web
                    // service. Other modes delegate to the assistant library, if one is attached.
                    if (strTypeOfMessageUpdate == "check")
                    {
                        UpdateMessage(strMsgType, dispatcher, intNewTotalMessageCount);
                    }
                    else
                    {
                        if (obDialogueAssistantLogic != null)
                        {
                            MessagesAPIAssistantLib();
                            if (isFirstTime)
                            {
                                MemberEventsAPIAssistantLib();
                            }
                        }

                    }
                }
            }
            catch (ThreadAbortException) { }
            catch (ThreadInterruptedException) { }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateMessageInThread");
            }
        }
        #endregion
        #region Invitation
        /// <summary>
        /// Forwards the visibility value to listeners. Any exception from a handler is swallowed.
        /// </summary>
        private void ShowInvitation(int intVisible)
        {
            try
            {
                if (evtInvitation != null)
                    evtInvitation.Invoke(intVisible, null);
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region Notification Ballon
        /// <summary>
        /// Copies only the "message", "InMessage" and "InMessageCount" entries into a new
        /// dictionary for the balloon event. A missing key throws KeyNotFoundException, and no
        /// event is raised.
        /// </summary>
        public void DisplayNotification(Dictionary<string, object> dicStatus)
        {
            try
            {
                Dictionary<string, object> dicNotification = new Dictionary<string, object>();
                dicNotification.Add("message", dicStatus["message"]);
                dicNotification.Add("InMessage", dicStatus["InMessage"]);
                dicNotification.Add("InMessageCount", dicStatus["InMessageCount"]);

                evtShowNotificationBallon?.Invoke(dicNotification, null);
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DispalyNotificationBallon");
            }
        }

        public void UpdateNotificationVaribleOnActiveWindows()
        {
            try
            {

                // While the message page is showing, the user is already looking at new messages,
                // so the pending notification count is reset.
                if (DialogueLibCommonStaticData.strCurrentPage == "Message")
                {
                    DialogueLibCommonStaticData.intMessageNotificationCount = 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The notification count is the difference between the new and old totals. For example, 12
        /// and 9 give 3. Nothing happens if that is not positive or equals the stored count.
        /// Listeners are notified only when strInMessageRec is "yes", but the count is stored
        /// either way.
        /// </summary>
        public void ShowLocalNotification(int intCount, int intOldCount, string strInMessageRec)
        {
            try
            {
                int notificationCount = intCount - intOldCount;

                if (notificationCount > 0 && notificationCount != DialogueLibCommonStaticData.intMessageNotificationCount)
                {
                    if (strInMessageRec == "yes")
                    {
                        if (evtNotification != null)
                        {
                            evtNotification.Invoke(notificationCount, null);
                        }
                    }
                    DialogueLibCommonStaticData.intMessageNotificationCount = notificationCount;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void ShowLocalNotification(int intNewInMessageCount, string strInMessageRec)
        {
            try
            {

                // This overload adds the new incoming messages to the stored count. For example,
                // stored 2 plus new 3 gives 5. A zero input leaves the sum equal to the stored
                // count, so nothing is raised.
                int notificationCount = intNewInMessageCount + DialogueLibCommonStaticData.intMessageNotificationCount;

                if (notificationCount > 0 && notificationCount != DialogueLibCommonStaticData.intMessageNotificationCount)
                {
                    if (strInMessageRec == "yes")
                    {
                        if (evtNotification != null)
                        {
                            evtNotification.Invoke(notificationCount, null);
                        }
                    }
                    DialogueLibCommonStaticData.intMessageNotificationCount = notificationCount;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a single-line preview: cut to intMaxLen, turn line breaks into spaces, strip
        /// &lt;b&gt; and &lt;i&gt; tags, and drop certain numeric character references. For
        /// example, "Hi\r\n&lt;b&gt;there&lt;/b&gt;" becomes "Hi there". A null message throws
        /// inside the try and gives "". An intMaxLen of 0 or less means no length limit.
        /// </summary>
        public string GetMessage(string strMessage , bool needToRemoveNextLine = true, int intMaxLen = 50)
        {
            string strMsg = "";
            try
            {
                int intLen = strMessage.Length;
                    if (intMaxLen > 0)
                    {
                        intLen = intLen >= intMaxLen ? intMaxLen : intLen;
                        // The cut happens before the tags are removed, so the result can be
                        // shorter than intMaxLen, and a tag cut in half is left as partial text.
                        strMsg = strMessage.Substring(0, intLen);
                    }
                else
                {
                    strMsg = strMessage;
                }
                if (needToRemoveNextLine)
                {
                    // "\r\n" is replaced first so that a Windows line break becomes one space, not
                    // two.
                    strMsg = strMsg.Replace("\r\n", " ");
                    strMsg = strMsg.Replace("\r", " ");
                    strMsg = strMsg.Replace("\n", " ");
                }
                strMsg = strMsg.Replace("<b>", "");
                strMsg = strMsg.Replace("</b>", "");
                strMsg = strMsg.Replace("<i>", "");
                strMsg = strMsg.Replace("</i>", "");

                if (strMsg.Contains("&#"))
                {
                    // Only references of the exact form "&#N;" with N from 128512 to 128567 are
                    // removed. Other references stay. The loop runs only if "&#" appears at all.
                    for (int tmp = 128512; tmp <= 128567; tmp++)
                    {
                        strMsg = strMsg.Replace("&#" + tmp.ToString() + ";", "");
                    }
                }
                if (intMaxLen > 0)
                {
                    // Text that is only whitespace after cleanup becomes "", so callers can check
                    // Length to fall back to a count message.
                    if (strMsg.TrimEnd().Length == 0)
                    {
                        strMsg = "";
                    }
                    else
                    {
                        strMsg = strMsg.Length <= intMaxLen ? strMsg : strMsg.Substring(0, intMaxLen);
                    }
                }
                else
                {
                    if (strMsg.TrimEnd().Length == 0)
                    {
                        strMsg = "";
                    }
                }
            }
            catch (Exception)
            {

            }
            return strMsg;
        }
        //Returns the notification text and the new message count
        public string[] CheckToShowNotificationBallon(int intCount, int intOldCount, NewMessageDetails1 obNotyFyMsg)
        {
            string[] strMsgArr = new string[2];
            try
            {
                int notificationCount = intCount - intOldCount;

                if (notificationCount > 0)
                {
                    if (notificationCount != DialogueLibCommonStaticData.intMessageNotificationCount)
                    {
                        string strMsg = "";
                        if (obNotyFyMsg == null)
                        {
                            // With no message object, a generic count text is used, singular for
                            // exactly 1 ("1 New Message.") and plural otherwise ("3 New
                            // Messages.").
                            strMsg = notificationCount > 1 ? notificationCount.ToString() + " New Messages." : notificationCount.ToString() + " New Message.";
                        }
                        else
                        {
                            string strMesg = GetMessage(obNotyFyMsg.tx, true,50);
                            if (strMesg.Length > 0)
                            {
                                // The sender label depends on ty: an for "Personal", gn for
                                // "Group", vn for "Conversation". Any other type shows the type
                                // string itself.
                                string strSender = obNotyFyMsg.ty == "Personal" ? obNotyFyMsg.an: obNotyFyMsg.ty == "Group" ? obNotyFyMsg.gn : obNotyFyMsg.ty== "Conversation" ? obNotyFyMsg.vn: obNotyFyMsg.ty;
                                strMsg = strSender + ": " + strMesg;
                            }
                            else
                            {
                                strMsg = notificationCount > 1 ? notificationCount.ToString() + " New Messages." : notificationCount.ToString() + " New Message.";
                            }
                        }
                        strMsgArr[0] = strMsg;
                        strMsgArr[1] = notificationCount.ToString();
                        // The count event is raised only when the message page is not showing. The
                        // balloon text is still returned for the caller to use.
                        if (DialogueLibCommonStaticData.strCurrentPage != "Message")
                        {
                            if (evtNotification != null)
                            {
                                evtNotification.Invoke(notificationCount, null);
                            }
                        }
                        DialogueLibCommonStaticData.intMessageNotificationCount = notificationCount;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strMsgArr;
        }

        //Returns the notification text and the new message count
        public string[] CheckToShowNotificationBallon(int intNewInMessageCount, NewMessageDetails1 obNotyFyMsg)
        {
            string[] strMsgArr = new string[2];
            try
            {

                // Same as the overload above, but the new count is the stored count plus
                // intNewInMessageCount, so counts add up across calls until something resets them.
                int notificationCount = intNewInMessageCount + DialogueLibCommonStaticData.intMessageNotificationCount;

                if (notificationCount > 0)
                {
                    if (notificationCount != DialogueLibCommonStaticData.intMessageNotificationCount)
                    {
                        string strMsg = "";
                        if (obNotyFyMsg == null)
                        {
                            strMsg = notificationCount > 1 ? notificationCount.ToString() + " New Messages." : notificationCount.ToString() + " New Message.";
                        }
                        else
                        {
                            string strMesg = GetMessage(obNotyFyMsg.tx, true,50);
                            if (strMesg.Length > 0)
                            {
                                string strSender = obNotyFyMsg.ty == "Personal" ? obNotyFyMsg.an : obNotyFyMsg.ty == "Group" ? obNotyFyMsg.gn : obNotyFyMsg.ty == "Conversation" ? obNotyFyMsg.vn : obNotyFyMsg.ty;
                                strMsg = strSender + ": " + strMesg;
                            }
                            else
                            {
                                strMsg = notificationCount > 1 ? notificationCount.ToString() + " New Messages." : notificationCount.ToString() + " New Message.";
                            }
                        }
                        strMsgArr[0] = strMsg;
                        strMsgArr[1] = notificationCount.ToString();
                        if (DialogueLibCommonStaticData.strCurrentPage != "Message")
                        {
                            if (evtNotification != null)
                            {
                                evtNotification.Invoke(notificationCount, null);
                            }
                        }
                        DialogueLibCommonStaticData.intMessageNotificationCount = notificationCount;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return strMsgArr;
        }

        #endregion
        /// <summary>
        /// Resets the shared pending-notification count, so the next notification starts counting
        /// from zero.
        /// </summary>
        public void SetMessageRecCount()
        {
            DialogueLibCommonStaticData.intMessageNotificationCount = 0;
        }

        /// <summary>
        /// Returns 1 if strMsgCode matches the id of one of the first 20 entries in lstMsgDetails,
        /// and 0 otherwise. Older entries are never searched.
        /// </summary>
        private int MessageAvailable(string strMsgCode)
        {
            int iiReturn = 0;
            try
            {
                int intCount = lstMsgDetails.Count > 20 ? 20 : lstMsgDetails.Count;
                for (int ii = 0; ii < intCount; ii++)
                {
                    var temp = lstMsgDetails[ii];
                    if (temp.id == strMsgCode)
                    {
                        iiReturn = 1;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "MessageAvailable");
            }
            return iiReturn;
        }

        /// <summary>
        /// UpdateMessage
        /// New Online Msg
        /// Update File
        /// </summary>
        /// <param name="strType"></param>
        public void UpdateMessage(string strType, Dispatcher dispatcher, int intNewTotalMessageCount)
        {
            try
            {
                WebServiceAPI obWebService = new WebServiceAPI();

                String strMsgResponse = null;
                // The last known message code is sent as the "message" parameter, so the request
                // can ask for what came after it, along with the configured date format.
                String strCode = strLastMessageCode;

                if (DialogueLibCommonStaticData.obSessionStatus != null)
                {
                    strMsgResponse = obWebService.GetMessagePost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "messages", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intDefaultTimeOut, new String[] { "message", strCode, "dt", DialogueLibCommonStaticData.strDateFormat });

                    // The response is passed on unchecked, even when it is null or empty, together
                    // with the total the poll reported.
                    UpdateMessageResponseHandle(strMsgResponse, dispatcher, intNewTotalMessageCount);

                }
            }
            catch (ThreadAbortException)
            {
                // If the thread is aborted while the response handler holds objLockMsgList, the
                // lock is released here so other threads are not blocked.
                if (Monitor.IsEntered(objLockMsgList))
                    ExitMonitorMessageList("Exit ThreadAbortException UpdateMessage");
            }
            catch (Exception ex)
            {
                // The same release happens for any other failure, before the stack trace is
                // logged.
                if (Monitor.IsEntered(objLockMsgList))
                    ExitMonitorMessageList("Exit Message After Thread Abort UpdateMessage");
                Console.WriteLine(ex.StackTrace);
            }

        }
    }
}
