/*
 * Builds and maintains the in-memory message list lstMsgDetails and keeps the display, download
 * queue and send queues in step with it. RequestForMessage takes one of three paths. If no
 * messages file exists, it may first seed one from recent archive days, then rebuild the list
 * through AddMessgeFirstTime. If the file exists but the list is empty, it deserializes the file
 * and prepares each message again. Otherwise it only re-filters the list already in memory. Each
 * path holds the message-list monitor, and UI work is marshalled through dispatcher.Invoke, so
 * these methods can run on a worker thread, as OnlineArchiveFilter does.
 */
#pragma warning disable 1591
using BinaryFormating = TelleTra.Logic.BinaryFormating;

namespace DialogueLibrary.CustomControl.Message.Logic
{
    using DialogueLibrary;
    using DialogueLibrary.CustomControl.Message.Logic;
    using DialogueLibrary.Logic;
    using DialogueLibrary.Message.Logic;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using System.Linq;
    using System.Threading;
    using System.Windows;
    using MessageBox = DialogueLibrary.Logic.DialogueLibMessageBox;

    using Microsoft.Win32;

    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Threading;
    using System.IO;

    public partial class MessageLogic
    {
        /// <summary>
        /// Returns true only when the list was restored from the messages file on disk. A fresh
        /// rebuild or a re-filter of the in-memory list returns false. isFirstTime and
        /// blChangeCommunity also decide which follow-up fetches the finally block runs.
        /// </summary>
        public bool RequestForMessage(string strType, bool blChangeCommunity, bool blHideProgress, bool isFirstTime, Dispatcher dispatcher, bool isTopicChange, bool isContactChange)
        {
            // The result stays false unless the deserialized file yields a usable
            // ObservableCollection.
            bool blIsMessageRetrieved = false;
            try
            {
                // Archive seeding needs both conditions: no messages file on disk and nothing in
                // memory. The existence test is repeated at the next step rather than cached, so
                // that step sees the disk as it is after this archive work has run.
                if (!System.IO.File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName) &&
                    (lstMsgDetails == null || lstMsgDetails.Count == 0))
                {
                    // Each Enter call in this method is paired with an Exit in a finally block, so
                    // the monitor is released even when the guarded work throws.
                    EnterMonitorMessageList("Enter 1 RequestForMessage");
                    try
                    {
                        // The archive is consulted only when the intArchive setting equals 1.
                        // Otherwise this step does nothing.
                        if (DialogueLibCommonStaticData.obSettingDetails.intArchive == 1)
                            GetMessageFromArchiveandUpdate();
                    }
                    finally
                    {
                        ExitMonitorMessageList("Exit 1 RequestForMessage");
                    }
                }
                // No file on disk means the list is built from scratch. If a file exists, the else
                // branch either loads it or re-filters the list already in memory.
                if (!System.IO.File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName))
                {
                    EnterMonitorMessageList("Enter 2 RequestForMessage");
                    try
                    {
                        // evtUpdatePinProgress is raised with null arguments before the
                        // long-running work and again with a non-null EventArgs after it. The args
                        // value is the only difference between the two raises, and both happen
                        // only when intLoginOption equals 3.
                        dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                        {
                            try
                            {
                                if (DialogueLibCommonStaticData.obSettingDetails.intLoginOption == 3)
                                {
                                    if (evtUpdatePinProgress != null) evtUpdatePinProgress(null, null);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        });

                        // AddMessgeFirstTime clears or creates the list, fills it from the server
                        // or from queued drafts, and writes the messages file. It runs outside the
                        // dispatcher, so only the UI notifications around it are marshalled.
                        AddMessgeFirstTime(strType, dispatcher);

                        dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                        {
                            try
                            {
                                if (DialogueLibCommonStaticData.obSettingDetails.intLoginOption == 3)
                                {
                                    if (evtUpdatePinProgress != null) evtUpdatePinProgress(null, new EventArgs());
                                }
                                // After a rebuild, every send-area element is made visible and the
                                // view is scrolled to the bottom.
                                if (obMessageLogicInterface != null) obMessageLogicInterface.MainMsgSendVisiblity(true, true, true, true, true);
                                if (evtJumpToBottom != null)
                                    evtJumpToBottom(null, null);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        });
                    }
                    finally
                    {
                        ExitMonitorMessageList("Exit 2 RequestForMessage");
                    }
                }
                else
                {
                    // The file exists here, so the list is either loaded from it (when empty) or
                    // re-filtered (when already populated).
                    EnterMonitorMessageList("Enter 3 RequestForMessage");
                    {
                        try
                        {
                            // A null list or one with zero items triggers a load from disk. Any
                            // loaded list is left as it is and only filtered.
                            if (lstMsgDetails == null || (!(lstMsgDetails.Count > 0)))
                            {
                                // The file must deserialize to an
                                // ObservableCollection<NewMessageDetails1>. A null result or any
                                // other type falls to the else branch below, which rebuilds the
                                // list exactly as when no file exists.
                                BinaryFormating obBinaryFormat = new BinaryFormating();
                                object obj = obBinaryFormat.BinaryFormattingDeserializing(
                                DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strMessagesFileName);
                                if (obj != null && obj is ObservableCollection<NewMessageDetails1>)
                                {
                                    lstMsgDetails = obj as ObservableCollection<NewMessageDetails1>;
                                    if (lstMsgDetails != null)
                                    {
                                        blIsMessageRetrieved = true;
                                        dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                                        {
                                            try
                                            {
                                                if (DialogueLibCommonStaticData.obSettingDetails.intLoginOption == 3)
                                                {
                                                    if (evtUpdatePinProgress != null) evtUpdatePinProgress(null, null);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.StackTrace);
                                            }
                                        });

                                        try
                                        {
                                            // Old messages are removed before the per-message
                                            // pass, so the loop below only prepares what remains.
                                            RemoveOldMessages(dispatcher);

                                            // sntMsgCode records the reply code of the first
                                            // status-2 message in list order that yields a
                                            // non-empty code. Once set, later messages no longer
                                            // change it or strLastMessageCode. For example, with
                                            // [header, A(status 2, io "in", id "a1"), B(status 2,
                                            // id "b1")], the result is "a1". If A's code were
                                            // empty, B's would be used instead.
                                            string sntMsgCode = "";
                                            for (int intCount = 0; intCount < lstMsgDetails.Count; intCount++)
                                            {
                                                NewMessageDetails1 obMsg = lstMsgDetails[intCount];
                                                // Header entries are skipped. Each list begins with
                                                // the separator object that AddHeaderObjectToTop
                                                // inserts.
                                                if (!obMsg.blHeaderVisiblity)
                                                {
                                                    // Display flags are reset on every load, so values
                                                    // persisted in the file for these four fields never
                                                    // survive a restart.
                                                    obMsg.intActionColor = 1;
                                                    obMsg.intReplyColor = 1;
                                                    obMsg.isOnlyMesssage = true;
                                                    obMsg.blViewFile = false;

                                                    // Turning status -1 into 1 makes the message
                                                    // eligible for the send queues further down in this
                                                    // same iteration.
                                                    if (obMsg.intMsgStatus == -1)
                                                    {
                                                        obMsg.intMsgStatus = 1; //ToRetry 
                                                    }
                                                    else if (obMsg.intMsgStatus == 2 && sntMsgCode == string.Empty && (!obMsg.blHeaderVisiblity))
                                                    {
                                                        string strReplyCode = "";
                                                        // The code depends on direction. An io of "in" uses
                                                        // id. An outgoing message uses id when
                                                        // blUpdateMsgCode is set, and strSentMsgCode
                                                        // otherwise.
                                                        strReplyCode = ((obMsg.io == "in") ? obMsg.id : ((obMsg.blUpdateMsgCode) ? obMsg.id : obMsg.strSentMsgCode));
                                                        if (strReplyCode.Length > 0)
                                                        {
                                                            sntMsgCode = strReplyCode;
                                                            strLastMessageCode = strReplyCode;
                                                        }
                                                    }
                                                    // VerifyingMessage runs for every non-header message
                                                    // here with the current community ref. Its returned
                                                    // string is not used in this loop.
                                                    VerifyingMessage(obMsg, DialogueLibCommonStaticData.strSelectedComRef, true, dispatcher);
                                                // Only messages whose fl is "Yes" go through file
                                                // handling. A download progress of 1 is reset to 0
                                                // so it no longer appears to be in progress after a
                                                // reload.
                                                if (obMsg.fl == "Yes")
                                                    {
                                                        obMsg.isViewFileName = true;
                                                        obMsg.blDownloadImage = true;
                                                        if (obMsg.intDownloadProgress == 1)
                                                        {
                                                            obMsg.intDownloadProgress = 0;
                                                        }
                                                        // A sent or received (status 2) message is queued
                                                        // for download when intDownload is 0, or when
                                                        // intDownload is any value other than 0, 1 or 2
                                                        // after being reset to 0. A non-numeric fs makes
                                                        // Int32.Parse throw, which ends this loop in the
                                                        // empty catch below.
                                                        if (obMsg.intDownload == 0 && obMsg.intMsgStatus == 2)
                                                        {
                                                            obDownloadFileLogic.AddDownloadQueue(DialogueLibCommonStaticData.obSettingDetails.strAutoDownload, obMsg.id, obMsg.ft, Int32.Parse(obMsg.fs));
                                                        }
                                                        else if (obMsg.intDownload != 0 && obMsg.intDownload != 1 && obMsg.intDownload != 2 && obMsg.intMsgStatus == 2)
                                                        {
                                                            obMsg.intDownload = 0;
                                                            obDownloadFileLogic.AddDownloadQueue(DialogueLibCommonStaticData.obSettingDetails.strAutoDownload, obMsg.id, obMsg.ft, Int32.Parse(obMsg.fs));
                                                        }
                                                        else
                                                        {
                                                            // This is reached for intDownload 1 or 2, or any
                                                            // status other than 2. For example, with intDownload
                                                            // 2, ft "Image" and blAutoDisplay on, the image is
                                                            // shown directly instead of offering its file name
                                                            // or a download button.
                                                            if (DialogueLibCommonStaticData.obSettingDetails.blAutoDisplay && obMsg.ft == "Image" && obMsg.intDownload > 0)
                                                            {
                                                                obMsg.blDownloadImage = false;
                                                                obMsg.isViewFileName = false;
                                                                obMsg.blViewFile = true;
                                                            }
                                                        }
                                                    }
                                                    // Status 1 without a parent message goes to a send
                                                    // queue. fl "No" selects the list without files. Any
                                                    // other fl value, including null, goes to the list
                                                    // with files.
                                                    if (obMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obMsg.strParentMessage))
                                                    {
                                                        if (obMsg.fl == "No")
                                                            obMessageSend.lstSendingMsgWithoutFile.Add(obMsg);
                                                        else
                                                            obMessageSend.lstSendingMsgWithFile.Add(obMsg);
                                                    }
                                                }
                                            }
                                            // Duplicates are removed with
                                            // ConversationFilterDataEqualityComparer. ToList
                                            // creates a new list, so any reference to the old list
                                            // held elsewhere keeps its duplicates.
                                            if (strLstFilterUsrName != null)
                                            {
                                                List<ConversationFilterData> lstDistinct =
                                                    strLstFilterUsrName.Distinct
                                                    (new ConversationFilterDataEqualityComparer()).ToList();
                                                strLstFilterUsrName = lstDistinct;
                                            }
                                            // RefreshMessageList is called on the current thread
                                            // here, while the visibility and scroll updates that
                                            // follow are marshalled to the dispatcher.
                                            if (obMessageLogicInterface != null)
                                                obMessageLogicInterface.RefreshMessageList();
                                            dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                                            {
                                                try
                                                {
                                                    if (obMessageLogicInterface != null) obMessageLogicInterface.MainMsgSendVisiblity(true, true, true, true, true);
                                                    if (evtJumpToBottom != null)
                                                        evtJumpToBottom(null, null);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Console.WriteLine(ex.StackTrace);
                                                }
                                            });
                                            // The send thread is started only after the queues
                                            // above are filled, so restored unsent messages are
                                            // picked up in this run.
                                            obMessageSend.onThreadSendMsg(false);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        finally
                                        {
                                            dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                                            {
                                                try
                                                {
                                                    // The closing progress raise happens whether the
                                                    // pass succeeded or not, and only when
                                                    // intLoginOption equals 3.
                                                    if (DialogueLibCommonStaticData.obSettingDetails != null && DialogueLibCommonStaticData.obSettingDetails.intLoginOption == 3)
                                                    {
                                                        if (evtUpdatePinProgress != null) evtUpdatePinProgress(null, new EventArgs());
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Console.WriteLine(ex.StackTrace);
                                                }
                                            });
                                        }
                                    }
                                }
                                else
                                {
                                    // The file existed but did not hold the expected collection.
                                    // The list is rebuilt from the server or drafts, and
                                    // AddMessgeFirstTime writes a new file.
                                    dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                                    {
                                        try
                                        {
                                            if (DialogueLibCommonStaticData.obSettingDetails.intLoginOption == 3)
                                            {
                                                if (evtUpdatePinProgress != null) evtUpdatePinProgress(null, null);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });

                                    AddMessgeFirstTime(strType, dispatcher);

                                    dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                                    {
                                        try
                                        {
                                            if (DialogueLibCommonStaticData.obSettingDetails.intLoginOption == 3)
                                            {
                                                if (evtUpdatePinProgress != null) evtUpdatePinProgress(null, new EventArgs());
                                            }
                                            if (obMessageLogicInterface != null) obMessageLogicInterface.MainMsgSendVisiblity(true, true, true, true, true);
                                            if (evtJumpToBottom != null)
                                                evtJumpToBottom(null, null);
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                }
                            }
                            else
                            {
                                // With a populated list no file is read. The existing messages are
                                // re-filtered for the selected community, and the list of file
                                // types that can be viewed is also passed in.
                                FilterAllMessage1(lstMsgDetails, DialogueLibCommonStaticData.strSelectedComRef,
                                    DialogueLibCommonStaticData.strArrViewFileType, strAttachFilter, dispatcher, blChangeCommunity, isTopicChange, isContactChange);

                                dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
                                {
                                    try
                                    {
                                        // The strSetValue that FilterAllMessage1 just computed is
                                        // copied only into a sender whose strParentName is
                                        // "MainMessageSend".
                                        if ((MsgSend != null) && (MsgSend.strParentName == "MainMessageSend"))
                                        {
                                            MsgSend.strSetValue = strSetValue;
                                        }
                                        // On this path the send area is made visible only after a
                                        // community change, unlike the rebuild and load paths,
                                        // which always do it. FilterAllMessage1 has already jumped
                                        // to the top, and this then scrolls to the bottom.
                                        if (blChangeCommunity)
                                        {
                                            if (obMessageLogicInterface != null) obMessageLogicInterface.MainMsgSendVisiblity(true, true, true, true, true);
                                        }
                                        if (evtJumpToBottom != null)
                                            evtJumpToBottom(null, null);
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures inside the third path are only written out as a stack
                            // trace. The outer catch below handles failures elsewhere.
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            ExitMonitorMessageList("Exit 3 RequestForMessage");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A message box is shown only when blDisplayException is set. Otherwise the error
                // is dropped and the finally block still runs.
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "RequestForMessage");
            }
            finally
            {
                // This finally block runs on every path, even after an exception. It publishes the
                // filter names and resets the displayed message count to 0.
                if (obMessageLogicInterface != null) obMessageLogicInterface.AddFilterName(strLstFilterUsrName);

                DisplayNumMessage(0, dispatcher);
                // Follow-up fetches happen only for live messages. Archive mode skips them.
                if (obMessageType == MessagesType.live)
                {
                    // On first load, communities and the conversation list are fetched, and the
                    // last event id is read from disk. If that file is missing, strLastEventId
                    // keeps its previous value. If the file is present but empty, the value
                    // becomes "none".
                    if (isFirstTime)
                    {
                        GetCommunitiesData(DialogueLibCommonStaticData.obSessionStatus, dispatcher, -1, canAskAppToSelectCom);
                        GetConversationList("none", dispatcher);
                        if (System.IO.File.Exists(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strLastMemberEventFile))
                        {
                            strLastEventId = System.IO.File.ReadAllText(DialogueLibCommonStaticData.strPathMemberIdFolder + DialogueLibCommonStaticData.strLastMemberEventFile);
                            if (string.IsNullOrEmpty(strLastEventId))
                                strLastEventId = "none";
                        }
                        if (evtLoadedMessageFirst != null)
                            evtLoadedMessageFirst(null, null);
                    }
                    else if (blChangeCommunity && isReuiredTopicsForAll && DialogueLibCommonStaticData.strSelectedComRef == "0")
                    {
                        GetConversationList("none", dispatcher);
                    }
                }
            }
            return blIsMessageRetrieved;
        }

        //Iterate through list of messages
        private void FilterAllMessage1(ObservableCollection<NewMessageDetails1> lstMsgDt, string sreSelcetedComRef, string[] strArrFileType,
            string strAttachFilter, Dispatcher dispatcher, bool blChangeCommunity, bool isTopicChange, bool isContactChange)
        {
            // Re-runs VerifyingMessage over every non-header message for the given community ref,
            // after clearing the filter names and zeroing the three counters. For live messages it
            // records the st of the first message whose verification result is non-empty. The view
            // is then refreshed and scrolled to the top on the dispatcher, and the filter names
            // are deduplicated. RequestForMessage and OnlineArchiveFilter both call it, with
            // different community refs.
            try
            {
                if (evtShowOtherNotfy != null)
                    evtShowOtherNotfy(true, null);

                // strSetValue is cleared first so that the first matching message in this pass
                // wins.
                strSetValue = "";

                // The filter names are cleared in place before VerifyingMessage runs. A null
                // strLstFilterUsrName throws here, and the outer catch ends the method before any
                // message is visited.
                if ((strLstFilterUsrName.Count > 0)) strLstFilterUsrName.RemoveRange(0, strLstFilterUsrName.Count);

                // Community message counts are updated only for live messages, and only when the
                // community, topic or contact changed.
                if (obMessageType == MessagesType.live && (blChangeCommunity || isTopicChange || isContactChange))
                    obMessageLogicInterface.UpdateComMsgCount(obSelectedCommunity.strId, blChangeCommunity, isTopicChange, isContactChange);

                // All three counters are zeroed before the pass, so the counts reflect only this
                // filter run.
                intMainMessageCount = 0;
                intMessageAttachmentCount = 0;
                intMessageDraftCount = 0;

                try
                {
                    // This inner try means a failure on one message stops the pass but still lets
                    // the view refresh below run.
                    for (int intCount = 0; intCount < lstMsgDt.Count; intCount++)
                    {
                        NewMessageDetails1 obMsg = lstMsgDt[intCount];
                        if (!obMsg.blHeaderVisiblity)
                        {
                            string strMessage =
                                VerifyingMessage(obMsg, sreSelcetedComRef, true, dispatcher);
                            if (strMessage != "")
                            {
                                if (obMessageType == MessagesType.live)
                                {
                                    // For example, if visible messages have st values "x" and then
                                    // "y", strSetValue ends as "x". Archive mode leaves it empty.
                                    if (strSetValue == null || strSetValue.Length == 0)
                                    {
                                        strSetValue = obMsg.st;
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
                // Invoke is synchronous, so the refresh and jump to top finish before the filter
                // names are deduplicated below.
                dispatcher.Invoke(new Action(delegate
                {
                    try
                    {
                        RefreshMessageListView();
                        if (evtJumpToTop != null)
                            evtJumpToTop(null, null);
                    }

                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
                // The filter list is replaced by a deduplicated copy, as in RequestForMessage and
                // AddNewMessage.
                if (this.strLstFilterUsrName != null)
                {
                    List<ConversationFilterData> lstDistinct =
                        this.strLstFilterUsrName.Distinct
                        (new ConversationFilterDataEqualityComparer()).ToList();
                    strLstFilterUsrName = lstDistinct;
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // On the .NET Framework a caught ThreadAbortException is raised again at the end
                // of the catch block, so the empty handler above only keeps a message box from
                // appearing for it. Other errors show a box titled "InsertAllMessage" when
                // blDisplayException is set.
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "InsertAllMessage");
            }
        }

        //Filters the loaded messages by the selected archive community
        public void OnlineArchiveFilter(string strType, Dispatcher dispatcher, bool blChangeCommunity, bool isTopicChange, bool isContactChange)
        {

            // Shows the progress indicator, then re-filters lstMsgDetails on a new background
            // thread, using strSelectedArchiveComId as the community ref instead of the selected
            // live community. The method returns as soon as the thread starts. The thread hides
            // the indicator in its finally block, even when filtering throws. IsBackground lets
            // the process exit without waiting for it.
            try
            {
                ShowCircularProgress(true, true, true);

                Thread t = new Thread(delegate()
                {

                    try
                    {
                        FilterAllMessage1(lstMsgDetails, strSelectedArchiveComId, DialogueLibCommonStaticData.strArrViewFileType,
                            strAttachFilter, dispatcher, blChangeCommunity, isTopicChange, isContactChange);
                        obMessageLogicInterface.AddFilterName(strLstFilterUsrName);

                        DisplayNumMessage(0, dispatcher);

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        ShowCircularProgress(false, false, true);
                    }
                });

                t.IsBackground = true;
                t.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        //Requests for new messages from server
        public void AddNewMessage(string strType, Dispatcher dispatcher, string strDate = "none")
        {
            // Fetches new messages from the "messages" endpoint at the "newbase" URL, using the
            // session status and the timeout for calls without a reference, and sends the date
            // format and strDate. In live mode, queued drafts are merged exactly once per call
            // whatever the response was, and the download and send threads are started afterwards.
            // Server messages are appended to lstMsgDetails through the dispatcher and verified
            // one by one.
            try
            {
                BinaryFormating obBF = new BinaryFormating();
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                // The counters are zeroed here. VerifyingMessage is then called for each server
                // message and for each merged draft.
                intMainMessageCount = 0;
                intMessageAttachmentCount = 0;
                intMessageDraftCount = 0;
                string strSelectedCom = "";
                if (obMessageType == MessagesType.live)
                {
                    // A community name is taken only when the community list is non-empty. Archive
                    // mode leaves it as an empty string.
                    strSelectedCom = (lstComDetails.Count > 0) ? obSelectedCommunity.strName : "";
                }
                // intMsgCount becomes the server item count, and UpdateDraftMessage then adds the
                // draft count. For example, 5 server messages and 2 drafts give 7. With an empty
                // response it is just the draft count.
                intMsgCount = 0;
                // Archive mode verifies messages against ref "0" rather than the selected live
                // community.
                string strSelectedComRef = (obMessageType == MessagesType.live) ? DialogueLibCommonStaticData.strSelectedComRef : "0";
                string jsonMessageContet = obWebServiceAPI.GetMessagePost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "messages", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intMessageWithoutRefTimeout,
                                                                            new String[] { "dt", DialogueLibCommonStaticData.strDateFormat, "date", strDate });
                // An empty response skips parsing entirely but still merges drafts in live mode.
                if (jsonMessageContet != string.Empty)
                {
                    MessageAPIResponse objWebServiceMessages = (MessageAPIResponse)obWebServiceAPI.GetServiceResponse(jsonMessageContet, typeof(MessageAPIResponse));

                    // A status other than 1 is treated like an empty response: no server messages
                    // are added, and only drafts are merged.
                    if (objWebServiceMessages.status == 1)
                    {
                        intMsgCount = objWebServiceMessages.list.Count;

                        // Drafts are merged before the server messages, so they come first in
                        // lstMsgDetails. strLastMessageCode takes the id of the first server item.
                        if (obMessageType == MessagesType.live) UpdateDraftMessage(obBF, dispatcher);
                        if (obMessageType == MessagesType.live && objWebServiceMessages.list.Count > 0) strLastMessageCode = objWebServiceMessages.list[0].id;

                        for (int intCount = 0; intCount < objWebServiceMessages.list.Count; intCount++)
                        {
                            NewMessageDetails1 obWSMsg = objWebServiceMessages.list[intCount];
                            // fn is passed for both the file name and the original file name, and
                            // "none" fills the form JSON slot. Download state 0 and status 2 are
                            // fixed, and the final flag (blUpdateMsgCode in the conversion
                            // elsewhere in this file) is always true for server messages.
                            NewMessageDetails1 obMsg = GetMessageDetailsObject(obWSMsg.id, obWSMsg.dt, obWSMsg.tx, obWSMsg.ul, obWSMsg.fl, obWSMsg.fn, obWSMsg.fn,
                                                            obWSMsg.ft, obWSMsg.fs, obWSMsg.ty, obWSMsg.pn, obWSMsg.ps, obWSMsg.gn, obWSMsg.gr, obWSMsg.an, obWSMsg.au, obWSMsg.cn, obWSMsg.co, obWSMsg.io,
                                                            "none", obWSMsg.vn, obWSMsg.cv, obWSMsg.st, obWSMsg.ct, 0, 2, false, false, true, false, (obWSMsg.fl == "Yes"), true, true);

                            // Each add waits on the dispatcher thread before the message is
                            // verified, so verification sees the message already in the list.
                            dispatcher.Invoke(new Action(delegate
                            {
                                try
                                {
                                    lstMsgDetails.Add(obMsg);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                            int intViewStatus = GetViewFileStatus(obMsg.ft, DialogueLibCommonStaticData.strArrViewFileType);

                            string strMessageView = VerifyingMessage(obMsg, strSelectedComRef, true, dispatcher);

                            if (obMessageType == MessagesType.live)
                            {
                                // File messages in live mode have their local availability checked
                                // first. Only when intDownload is still 0 is the file queued for
                                // download, using the server item's fs parsed as an integer.
                                if (obMsg.fl == "Yes")
                                {
                                    GetFileAvailable(obMsg);
                                    if (obMsg.intDownload == 0)
                                        obDownloadFileLogic.AddDownloadQueue(DialogueLibCommonStaticData.obSettingDetails.strAutoDownload, obWSMsg.id, obWSMsg.ft, Int32.Parse(obWSMsg.fs));
                                    else
                                    {
                                        // Images that are already downloaded are shown directly
                                        // when auto display is on. Any other downloaded file is
                                        // shown without the view-file flag.
                                        if (DialogueLibCommonStaticData.obSettingDetails.blAutoDisplay && obMsg.ft == "Image" && obMsg.intDownload > 0)
                                        {
                                            obMsg.blViewFile = true;
                                        }
                                        else
                                        {
                                            obMsg.blViewFile = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (obMessageType == MessagesType.live) UpdateDraftMessage(obBF, dispatcher);
                    }
                }
                else
                {
                    if (obMessageType == MessagesType.live) UpdateDraftMessage(obBF, dispatcher);
                }
                // Downloads and sends are started only after all server messages and drafts are in
                // the lists and queues.
                if (obMessageType == MessagesType.live)
                {
                    obDownloadFileLogic.onThreadDownload(dispatcher);
                    obMessageSend.onThreadSendMsg(false);
                }
                if (this.strLstFilterUsrName != null)
                {
                    List<ConversationFilterData> lstDistinct = this.strLstFilterUsrName.Distinct(new ConversationFilterDataEqualityComparer()).ToList();
                    strLstFilterUsrName = lstDistinct;
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Errors appear only as a message box titled "AddNewMessage" when
                // blDisplayException is set. Otherwise they are dropped.
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "AddNewMessage");
            }
        }

        //Add Messages - first time
        private void AddMessgeFirstTime(string strType, Dispatcher dispatcher)
        {
            // Resets lstMsgDetails to hold only the separator header and refreshes the view. When
            // GetInternetValue returns 1 it fetches from the server through AddNewMessage. Any
            // other value merges only queued drafts (live mode) and deduplicates the filter names.
            // WriteMessageFile runs in both cases, so the file reflects whatever was gathered.
            try
            {
                if (lstMsgDetails == null) lstMsgDetails = new ObservableCollection<NewMessageDetails1>();
                else lstMsgDetails.Clear();
                // The header is inserted while the list is empty, and later additions append, so
                // it stays at index 0.
                AddHeaderObjectToTop(lstMsgDetails);
                if (obMessageLogicInterface != null)
                    obMessageLogicInterface.RefreshMessageList();
                int intResult = obCommonFun.GetInternetValue();

                // Only a return value of exactly 1 counts as online. AddNewMessage also
                // deduplicates the filter names itself.
                if (intResult == 1)
                    AddNewMessage(strType, dispatcher);
                else
                {
                    if (obMessageType == MessagesType.live)
                        UpdateDraftMessage(new BinaryFormating(), dispatcher);
                    if (this.strLstFilterUsrName != null)
                    {
                        List<ConversationFilterData> lstDistinct =
                        this.strLstFilterUsrName.Distinct
                        (new ConversationFilterDataEqualityComparer()).ToList();
                        strLstFilterUsrName = lstDistinct;
                    }
                }
                WriteMessageFile();
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "RequestForMessage");
            }
        }

        //Get Message From Archive and Update file
        private void GetMessageFromArchiveandUpdate()
        {
            // Seeds messages from per-day archive files named after dates in yyyyMMdd form, listed
            // in ArchiveFileDetails.txt and separated by '|'. Entries are walked from last to
            // first. Days that are 0 or 1 days before today are loaded, and the walk stops at the
            // first entry outside that range. Drafts are then merged, a header is added on top,
            // and the result is written under objLockWriteFile. Nothing is written when no
            // messages were found.
            try
            {
                string path = DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt";
                BinaryFormating obBF = new BinaryFormating();

                ObservableCollection<NewMessageDetails1> lstMsgDv = new ObservableCollection<NewMessageDetails1>();

                if (File.Exists(path))
                {

                    string contents = File.ReadAllText(path);
                    // An empty entry, for example from a trailing '|', or any text that does not
                    // match yyyyMMdd makes ParseExact throw, which ends the whole method in the
                    // catch below.
                    string[] split_con = contents.Split('|');

                    DateTime dtCurrDate = System.DateTime.Now.Date;
                    // For example, with entries [D-3, D-1, D0], D0 (span 0) and D-1 (span 1) are
                    // loaded and D-3 (span 3) stops the walk. Messages end up grouped newest day
                    // first.
                    for (int intCount = split_con.Length - 1; intCount >= 0; intCount--)
                    {
                        var day = split_con[intCount];
                        string strValue = (System.DateTime.ParseExact(day, "yyyyMMdd",
                         System.Globalization.CultureInfo.InvariantCulture)).ToString("yyyy-MM-dd");
                        DateTime dtime;

                        bool result = DateTime.TryParse(strValue, out dtime);
                        if (result)
                        {
                            // Both values are midnight dates, so span.Days counts whole calendar
                            // days. A future entry gives a negative span and also stops the walk.
                            TimeSpan span = dtCurrDate - dtime;

                            if (span.Days < 2 && (span.Days >= 0))
                            {
                                // Passing true rewrites a day file stored in the older
                                // NewMessageDetails form into the current form.
                                List<NewMessageDetails1> lstMDt = GetListNewMessageDetails1(obBF, DialogueLibCommonStaticData.strPathUserArchiveFolder + day + ".bin", true);

                                if (lstMDt != null)
                                {
                                    foreach (NewMessageDetails1 obMs in lstMDt)
                                        lstMsgDv.Add(obMs);
                                }
                                else
                                {
                                    // A null result means the day file is missing, unreadable or
                                    // holds neither list type. An existing but unreadable file is
                                    // deleted so later runs skip it.
                                    if (File.Exists(DialogueLibCommonStaticData.strPathUserArchiveFolder + day + ".bin"))
                                    {
                                        File.Delete(DialogueLibCommonStaticData.strPathUserArchiveFolder + day + ".bin");
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }

                if (lstMsgDv.Count > 0)
                {

                    UpdateDraftMessage1(obBF, lstMsgDv);
                    AddHeaderObjectToTop(lstMsgDv);
                    // objLockWriteFile makes this write wait for any other code holding the same
                    // lock.
                    lock (objLockWriteFile)
                    {
                        obCommonFun.WriteMessageFile(obMessageType, lstMsgDv);
                    }
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "GetMessageFromArchiveandUpdate");
            }
        }

        //It adds a header object - to separate dates
        public void AddHeaderObjectToTop(ObservableCollection<NewMessageDetails1> lstNewMsgDetails)
        {
            // Inserts a separator object at index 0 built with empty strings, "none" in the form
            // JSON slot, download 0 and status 2. It passes true in the first flag position where
            // the message conversions in this file pass false. Calling it twice puts two headers
            // at the top.
            try
            {
                NewMessageDetails1 obMesDetails = GetMessageDetailsObject("", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "none", "", "", "", "", 0, 2, true, false, false, false, false, false, true);
                lstNewMsgDetails.Insert(0, obMesDetails);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //It returns view file status either 0 or 1 based on 1 - ViewFileType
        public int GetViewFileStatus(string strFileType, string[] strArrFileType)
        {
            // Returns 1 when strFileType exactly equals an entry of strArrFileType, using
            // case-sensitive ordinal comparison, and 0 otherwise. For example, "Image" against
            // ["Image", "Video"] gives 1, while "image" gives 0. A null or empty type gives 0
            // without scanning. A null array throws, is caught, and gives 0.
            int intViewFileStatus = 0;

            try
            {
                if (!string.IsNullOrEmpty(strFileType))
                {
                    for (int intCount = 0; intCount < strArrFileType.Length; intCount++)
                    {
                        if (strFileType == strArrFileType[intCount])
                        {
                            intViewFileStatus = 1;
                            break;
                        }
                    }
                }
                return intViewFileStatus;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return intViewFileStatus;
        }

        //Get Messages Details List 
        public List<NewMessageDetails1> GetListNewMessageDetails1(BinaryFormating obBF, string strFilePath, bool needToUpdateFile = false)
        {
            // Reads a binary file of messages. It returns the list when the file holds
            // List<NewMessageDetails1>. When it holds List<NewMessageDetails>, each item is
            // converted, keeping its download state, status and blUpdateMsgCode. It returns null
            // when the file is missing, holds another type, or deserialization fails. Because the
            // messages file stores an ObservableCollection, it is read separately in
            // RequestForMessage and not through this method.
            List<NewMessageDetails1> lstMsgDtls = null;
            try
            {
                if (File.Exists(strFilePath))
                {
                    Object obj = obBF.BinaryFormattingDeserializing(strFilePath);
                    if (obj != null && obj is List<NewMessageDetails1>)
                    {
                        lstMsgDtls = (List<NewMessageDetails1>)obj;
                    }
                    else
                    {
                        // The same file is deserialized a second time and checked against the
                        // older element type.
                        obj = obBF.BinaryFormattingDeserializing(strFilePath);
                        if (obj != null && obj is List<NewMessageDetails>)
                        {
                            List<NewMessageDetails> lstMsg = (List<NewMessageDetails>)obj;
                            if (lstMsg != null)
                            {
                                lstMsgDtls = new List<NewMessageDetails1>();
                                foreach (NewMessageDetails obmsg in lstMsg)
                                {
                                    // Unlike server messages, the original file name and form JSON
                                    // come from the stored object rather than being derived from
                                    // fn or set to "none".
                                    NewMessageDetails1 obMsgD = GetMessageDetailsObject(obmsg.id, obmsg.dt, obmsg.tx, obmsg.ul,
                                        obmsg.fl, obmsg.fn, obmsg.strOrignalFileName, obmsg.ft, obmsg.fs, obmsg.ty, obmsg.pn,
                                        obmsg.ps, obmsg.gn, obmsg.gr, obmsg.an, obmsg.au, obmsg.cn, obmsg.co, obmsg.io, obmsg.strFormJSON,
                                        obmsg.vn, obmsg.cv, obmsg.st, obmsg.ct, obmsg.intDownload, obmsg.intMsgStatus,
                                        false, false, true, false, (obmsg.fl == "Yes"), true, obmsg.blUpdateMsgCode);
                                    lstMsgDtls.Add(obMsgD);
                                }
                                // Writing back converts the file once, so later reads succeed on
                                // the first type check. GetMessageFromArchiveandUpdate asks for
                                // this, while the draft merge does not.
                                if (needToUpdateFile)
                                {
                                    obBF.BinaryFormatingSerializing(lstMsgDtls, strFilePath);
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
            return lstMsgDtls;
        }

        //To Update the Draft Messages
        private void UpdateDraftMessage(BinaryFormating obBF, Dispatcher dispatcher)
        {
            // Merges drafts from QueueDraft.bin in the member folder into lstMsgDetails, then
            // deletes the file so the same drafts are not merged twice. Each draft is verified
            // against the selected community, added through the dispatcher, and queued for sending
            // when its status is 1 and it has no parent message. If the file is missing or
            // unreadable, nothing happens and no file is deleted.
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                List<NewMessageDetails1> lstMsgDtls = GetListNewMessageDetails1(obBF, DialogueLibCommonStaticData.strPathMemberIdFolder + "QueueDraft.bin");
                if (lstMsgDtls != null)
                {
                    string strMonthDate = System.DateTime.Now.ToString("dd-") + DialogueLibCommonStaticData.strMonth[System.DateTime.Now.Month - 1] + System.DateTime.Now.ToString("-yy HH:mm");
                    // The draft count is added to whatever intMsgCount already holds, which
                    // AddNewMessage sets to the server count beforehand.
                    intMsgCount = intMsgCount + lstMsgDtls.Count;
                    for (int intCount = 0; intCount < lstMsgDtls.Count; intCount++)
                    {
                        NewMessageDetails1 obMsg = lstMsgDtls[intCount];
                        bool canAdd = true;
                        // Status -1 becomes 1 so the draft is queued by the send check below.
                        if (obMsg.intMsgStatus == -1) obMsg.intMsgStatus = 1;
                        if (canAdd)
                        {
                            int intViewFileStatus = GetViewFileStatus(obMsg.ft, DialogueLibCommonStaticData.strArrViewFileType);
                            string strMessageView = VerifyingMessage(obMsg, DialogueLibCommonStaticData.strSelectedComRef, true, dispatcher);
                            dispatcher.Invoke(new Action(delegate
                            {
                                try
                                {
                                    lstMsgDetails.Add(obMsg);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                            // As in RequestForMessage, fl "No" picks the queue without files, and
                            // every other value picks the queue with files.
                            if (obMsg != null && obMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obMsg.strParentMessage))
                            {
                                if (obMsg.fl == "No")
                                    obMessageSend.lstSendingMsgWithoutFile.Add(obMsg);
                                else
                                    obMessageSend.lstSendingMsgWithFile.Add(obMsg);
                            }
                        }
                    }
                    // Deletion happens only after every draft has been added. An exception earlier
                    // in the loop leaves the file in place, so the drafts are merged again on a
                    // later call.
                    System.IO.File.Delete(DialogueLibCommonStaticData.strPathMemberIdFolder + "QueueDraft.bin");
                }
            }
            catch (Exception ex)
            {
                // Errors here are only written as a stack trace, and only when blDisplayException
                // is set. The caller continues normally.
                if (DialogueLibCommonStaticData.blDisplayException)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
    }
}
