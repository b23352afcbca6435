/*
 * Holds outgoing messages in two lists, one for messages without a file and one for messages with
 * a file, and drains each list on its own background thread. onThreadSendMsg starts a worker for
 * each non-empty list under a static lock. A worker reads the head of its list and, when
 * intSendTry is 1, first calls VerifyMessage; unless that reports the message as delivered, it
 * hands the message to sendMessage. sendMessage posts the fields or uploads the queued file, then
 * sets intMsgStatus, removes the message and raises events according to the reply. A "nosession"
 * reply clears the shared isSessionActive flag, which stops both workers. SendMessageQueue and
 * SendManualMessage build messages from input and pass them out through events.
 */
using Formatting = JiveLib.Formatting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Serialization;
using DialogueLibrary.Logic;
using ImageEditor;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// An instance is bound to one MessageMaster, whose strTypeOfMessageUpdate,
    /// SendPushNotification and Dispatcher are used below; the two worker threads and outside
    /// callers all reach the same lists and flags.
    /// </summary>
    public class MessageSend
    {
        /// <summary>
        /// Worker for lstSendingMsgWithoutFile; onThreadSendMsg replaces it with a new thread only
        /// when it is null or no longer alive, so that method does not start a second worker while
        /// IsAlive is true.
        /// </summary>
        public Thread tdSendWithoutFile;
        /// <summary>
        /// Worker for lstSendingMsgWithFile, created and replaced the same way as
        /// tdSendWithoutFile.
        /// </summary>
        public Thread tdSendWithFile;
        /// <summary>
        /// Holds the WebServiceAPI of the upload that sendMessage is running; it is set just before
        /// uploadFileQueue is called, and ThreadSendWithFile sets it back to null after each
        /// attempt.
        /// </summary>
        internal WebServiceAPI obUploadWebServiceAPI = null;

        readonly DialogueLibCommonFunction obCommonFun=new DialogueLibCommonFunction();
        readonly Formatting obFormatting = Formatting.Instance();

        /// <summary>
        /// Both worker loops run only while this is true, and ThreadSendWithFile empties the upload
        /// queue folder afterwards only if it is still true; setting it false ends each loop after
        /// its current pass.
        /// </summary>
        public bool blSignout=true;
        /// <summary>
        /// Set from the return value of uploadFileQueue in sendMessage; while it is true,
        /// sendMessage waits in a loop with an empty body, so only another thread can turn it
        /// false.
        /// </summary>
        public bool blUploading=true;
        /// <summary>
        /// Queue of messages whose fl is "No"; each pass of the worker reads index 0, and
        /// RemoveMessageFromQueue checks fl again to decide which of the two lists a message
        /// leaves.
        /// </summary>
        public List<NewMessageDetails1> lstSendingMsgWithoutFile = new List<NewMessageDetails1>();
        /// <summary>
        /// Queue for messages whose fl is anything other than "No"; their files are read from
        /// strPathQueueUpload plus fn, and that folder is deleted and recreated once this list
        /// drains while blSignout is true.
        /// </summary>
        public List<NewMessageDetails1> lstSendingMsgWithFile = new List<NewMessageDetails1>();
        MessageMaster obMessageMaster;
        /// <summary>
        /// Sent records, one ClsSentCodeDetails per confirmed send, holding the local message id
        /// used as verify code, the server's message id and the message object.
        /// </summary>
        public List<ClsSentCodeDetails> lstSentMsg=new List<ClsSentCodeDetails>();
        /// <summary>
        /// Static, so the lock in onThreadSendMsg is shared by every MessageSend instance, not only
        /// this one.
        /// </summary>
        private static Object startqueue = new Object();

        /// <summary>
        /// Cleared when the server answers "nosession" to VerifyMessage or to the newmessage call;
        /// both worker loops stop when it is false, and onThreadSendMsg sets it back to true before
        /// starting them again.
        /// </summary>
        bool isSessionActive = true;

        /// <summary>
        /// The MessageMaster is kept for push notifications, for its strTypeOfMessageUpdate check
        /// and for the Dispatcher used by the formatting calls in SendMessageQueue.
        /// </summary>
        public MessageSend(MessageMaster obMessageMaster)
        {
            this.obMessageMaster = obMessageMaster;
        }

        /// <summary>
        /// Drains lstSendingMsgWithoutFile until it is empty, blSignout or isSessionActive turns
        /// false, or GetInternetValue returns 0. The head leaves the list only inside the called
        /// methods, or here when it is null; otherwise the same head is read again on the next
        /// pass. Every exception, a thread abort included, ends the thread without a trace, and
        /// onThreadSendMsg can start a new one later.
        /// </summary>
        private void ThreadSendWithoutFile()
        {
            try
            {
                // The internet value is read before the first pass and again at the end of each
                // pass, so a 0 reading ends the loop before the next message is tried.
                int intInternetCount = obCommonFun.GetInternetValue();
                while (blSignout && lstSendingMsgWithoutFile.Count > 0 && intInternetCount != 0 && isSessionActive)
                {
                    NewMessageDetails1 obSendMsg = lstSendingMsgWithoutFile[0];

                    // Only messages with intMsgStatus below 2 are sent: sendMessage sets -1 and
                    // the failure paths set 1, both of which stay eligible, while
                    // UpdateStatusAfterMessageSend sets 2 and the rejected path sets 3.
                    if (obSendMsg != null && obSendMsg.intMsgStatus <2)
                    {
                        bool blSendMsg = true;

                        // sendMessage sets intSendTry to 1 just before it posts, so a message
                        // arriving here with 1 may already have reached the server; its id, which
                        // sendMessage also sends as the "verify" field, is checked first so that a
                        // message the server already has is not posted twice.
                        if (obSendMsg.intSendTry==1)
                        {
                            MessageSendResponse obMsgRes = VerifyMessage(DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, obSendMsg.id, new WebServiceAPI());
                            if (obMsgRes != null)
                            {
                                // Status 1 from the verify call is treated as delivered: the
                                // message is not sent again, members are notified and it is
                                // removed with evtRemoveMsg raised for it and its children.
                                if (obMsgRes.status == 1)
                                {
                                    blSendMsg = false;
                                    if (obSendMsg != null)
                                    {
                                        SendPushNOtification(obSendMsg);
                                        RemoveMessageFromQueue(true, obSendMsg);
                                    }
                                    
                                }
                                else
                                {
                                    // Any other status resets intMsgStatus to 1 and still resends,
                                    // except a "nosession" reply, which skips the send and,
                                    // through the shared flag, stops this worker and the other
                                    // one.
                                    if (obSendMsg != null) obSendMsg.intMsgStatus = 1;
                                    if (obMsgRes.messages== "nosession")
                                    {
                                        isSessionActive = false;
                                        blSendMsg = false;
                                    }
                                }
                            }
                            else
                            {
                                // VerifyMessage returns null on a 0 internet reading or on an
                                // exception; the message is then marked 1 and sent anyway.
                                if (obSendMsg != null) obSendMsg.intMsgStatus = 1;
                            }
                        }

                        if(blSendMsg)sendMessage(obSendMsg);
                    }
                    else if(obSendMsg == null)
                    {
                        // A null head can never take the first branch, so it is removed here to
                        // let the loop reach the next entry.
                        lstSendingMsgWithoutFile.Remove(obSendMsg);
                    }

                    intInternetCount = obCommonFun.GetInternetValue();
                }
            }
            catch (ThreadAbortException)
            {
                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like ThreadSendWithoutFile on lstSendingMsgWithFile, with three differences:
        /// obUploadWebServiceAPI is cleared after each send attempt, a head with intMsgStatus 2 or
        /// more is dropped when its intStopUpload is 1, and the queue upload folder is reset once
        /// the list is empty.
        /// </summary>
        private void ThreadSendWithFile()
        {
            try
            {
                int intInternetCount = obCommonFun.GetInternetValue();
                while (blSignout && lstSendingMsgWithFile.Count > 0 && intInternetCount != 0 && isSessionActive)
                {
                    NewMessageDetails1 obSendMsg = lstSendingMsgWithFile[0];

                    if (obSendMsg != null && obSendMsg.intMsgStatus < 2)
                    {
                        bool blSendMsg = true;

                        // A file message with intSendTry 1 may have been uploaded already, so the
                        // server is asked about its id before the file is sent again.
                        if (obSendMsg.intSendTry == 1)
                        {
                            MessageSendResponse obMsgRes = VerifyMessage(DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, obSendMsg.id, new WebServiceAPI());
                            if (obMsgRes != null)
                            {
                                if (obMsgRes.status == 1)
                                {
                                    blSendMsg = false;
                                    if (obSendMsg != null)
                                    {
                                        SendPushNOtification(obSendMsg);
                                        RemoveMessageFromQueue(true, obSendMsg);
                                    }

                                }
                                else
                                {
                                    if (obSendMsg != null) obSendMsg.intMsgStatus = 1;
                                    if (obMsgRes.messages == "nosession")
                                    {
                                        isSessionActive = false;
                                        blSendMsg = false;
                                    }
                                }
                            }
                            else
                            {
                                if (obSendMsg != null) obSendMsg.intMsgStatus = 1;
                            }
                        }

                        if (blSendMsg) sendMessage(obSendMsg);
                        // sendMessage stores the upload's WebServiceAPI in this field; clearing it
                        // after each attempt leaves it null between messages.
                        obUploadWebServiceAPI = null;
                    }
                    else if (obSendMsg != null && obSendMsg.intStopUpload ==1 || obSendMsg == null)
                    {
                        // && binds tighter than ||, so the head is removed when it is null, or
                        // when it is non-null with intStopUpload 1; other heads with intMsgStatus
                        // 2 or more stay in the list.
                        lstSendingMsgWithFile.Remove(obSendMsg);
                    }

                    intInternetCount = obCommonFun.GetInternetValue();
                }

                // When the loop ended with the list empty and the user still signed in, the whole
                // strPathQueueUpload folder is deleted recursively and recreated empty; if the
                // loop ended for lack of internet or session with messages left, their queued
                // files are kept.
                if (blSignout && lstSendingMsgWithFile.Count==0)
                {
                    Directory.Delete(DialogueLibCommonStaticData.strPathQueueUpload, true);
                    obCommonFun.CreateDirectory(DialogueLibCommonStaticData.strPathQueueUpload);
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the workers when there is something to send. The static lock keeps two callers
        /// from both seeing a dead thread and starting two workers for the same list; a worker is
        /// started only when GetInternetValue is nonzero and its list is not empty. Exceptions
        /// inside are swallowed.
        /// </summary>
        public void onThreadSendMsg(bool Verify=false)
        {
            lock (startqueue)
            {
                try
                {
                    // Reset before the checks so that messages stopped by an earlier "nosession"
                    // reply are tried again on this call.
                    isSessionActive = true;
                    int intInternetCount = obCommonFun.GetInternetValue();
                    if (intInternetCount != 0 && lstSendingMsgWithoutFile.Count > 0)
                    {
                        if (tdSendWithoutFile==null ||  !tdSendWithoutFile.IsAlive)
                        {
                            tdSendWithoutFile = new Thread(ThreadSendWithoutFile);
                            // Background threads do not keep the process alive, so an unfinished
                            // queue does not hold up shutdown.
                            tdSendWithoutFile.IsBackground = true;
                            tdSendWithoutFile.Start();
                        }
                    }

                    if (intInternetCount != 0 && lstSendingMsgWithFile.Count > 0)
                    {
                        if (tdSendWithFile==null || !tdSendWithFile.IsAlive)
                        {
                            tdSendWithFile = new Thread(ThreadSendWithFile);
                            tdSendWithFile.IsBackground = true;
                            tdSendWithFile.Start();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Removes obMsg from the list chosen by fl: "No" selects lstSendingMsgWithoutFile, and any
        /// other value, null included, selects lstSendingMsgWithFile. Removing a message that is
        /// not in the list does nothing. With blRemoveMsg false the message only leaves the list,
        /// as in the rejected paths of sendMessage, which raise evtUpdateMessageUI instead. A null
        /// obMsg throws inside and the exception is swallowed.
        /// </summary>
        public void RemoveMessageFromQueue(bool blRemoveMsg, NewMessageDetails1 obMsg)
        {
            try
            {
                if (obMsg.fl == "No")
                {
                    lstSendingMsgWithoutFile.Remove(obMsg);
                }
                else
                {
                    lstSendingMsgWithFile.Remove(obMsg);
                }

                if (blRemoveMsg)
                {
                    if (evtRemoveMsg != null) evtRemoveMsg(obMsg, null);
                    // Each child is announced with itself as sender, and the child list is then
                    // cleared so a later call does not raise the event for those children again.
                    if (obMsg.lstChildMessages!=null && obMsg.lstChildMessages.Count>0)
                    {
                        foreach (NewMessageDetails1 child in obMsg.lstChildMessages)
                        {
                            evtRemoveMsg?.Invoke(child, null);
                        }
                        obMsg.lstChildMessages.Clear();
                    }
                }
            }
            catch (Exception)
            {       
            }
        }

        /// <summary>
        /// Overload used after a confirmed send: takes the message out of its list in the same way
        /// but raises no event, and instead appends a ClsSentCodeDetails with the verify code and
        /// the server's message code to lstSentMsg.
        /// </summary>
        public void RemoveMessageFromQueue(NewMessageDetails1 obMsg, string strVerifyCode,string strMessageCode)
        {
            try
            {
                if (obMsg.fl == "No")
                {
                    lstSendingMsgWithoutFile.Remove(obMsg);
                }
                else
                {
                    lstSendingMsgWithFile.Remove(obMsg);
                }

                lstSentMsg.Add(new ClsSentCodeDetails(strVerifyCode,strMessageCode,obMsg));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raised with the removed message, or one of its children, as sender and null event args.
        /// </summary>
        public event EventHandler evtRemoveMsg;
        
        /// <summary>
        /// Asks the server about a message with the given verify code and parses the reply into a
        /// MessageSendResponse. An empty reply leads to a pause of intDefaultTimeOut and another
        /// call of this method with the same arguments, so it returns only after a non-empty reply,
        /// a 0 internet reading (null) or an exception (null).
        /// </summary>
        MessageSendResponse VerifyMessage(string strSessioId, string strVerify, WebServiceAPI obWebServiceAPI)
        {
            MessageSendResponse obMsgRes = null;
            try
            {
                int intInternetCount = obCommonFun.GetInternetValue();
                if (intInternetCount != 0)
                {
                    // The "verify" endpoint under the "newbase" URL receives type message, action
                    // add, ref none and the verify code; the session value comes from
                    // DialogueLibCommonStaticData, and the trailing arguments alternate field name
                    // and value.
                    string strResponce = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "verify",
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,DialogueLibCommonStaticData.intDefaultTimeOut, "type", "message",
                        "action", "add", "ref", "none", "verify", strVerify);

                    if (strResponce != string.Empty)
                    {
                        // The cast is unchecked at compile time; if the parsed object is not a
                        // MessageSendResponse the cast throws, the catch below swallows it, and
                        // null is returned.
                        obMsgRes = (MessageSendResponse)obWebServiceAPI.GetServiceResponse(strResponce, typeof(MessageSendResponse));

                    }
                    else
                    {
                        // Thread.Sleep takes milliseconds, so the same intDefaultTimeOut value
                        // passed to GetPost as timeout is used here as the pause before the retry.
                        Thread.Sleep(DialogueLibCommonStaticData.intDefaultTimeOut);
                        obMsgRes = VerifyMessage(strSessioId, strVerify, obWebServiceAPI);
                    }
                }
            }
            catch (Exception)
            {
                
            }

            return obMsgRes;
        }

        /// <summary>
        /// Sends one queued message and settles its state from the reply. A fresh WebServiceAPI is
        /// made per call, and its queue events are forwarded to this class's evtClose, evtOpenQueue
        /// and evtProgressQueue. Messages with fl "No" are posted to "newmessage"; the others
        /// upload the queued file with the same fields. Replies are sorted into confirmed (status
        /// 1), already sent (status 0 with "sent"), no session (status 0 with "nosession") and
        /// rejected (other status 0, or nothing parsed); an empty reply falls back to
        /// VerifyMessage. Exceptions are written to the console.
        /// </summary>
        private void sendMessage(NewMessageDetails1 obSendMsg)
        {
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                obWebServiceAPI.evtCloseQueue += ObWebServiceAPI_evtClose;
                obWebServiceAPI.evtOpenQueue += ObWebServiceAPI_evtOpenQueue;
                obWebServiceAPI.evtProgressQueue += ObWebServiceAPI_evtProgressQueue;

                int intInternetCount = obCommonFun.GetInternetValue();
                // Set before the internet and session checks, so a message skipped here keeps -1,
                // which is below 2 and lets the worker pick it again on its next pass.
                obSendMsg.intMsgStatus = -1;
                if (intInternetCount != 0 && DialogueLibCommonStaticData.obSessionStatus != null)
                {

                    string strResponce = string.Empty;

                    bool blReply = obSendMsg.blReply;

                    string strOriginalMessage = obSendMsg.tx;
                    // The text goes through the shared DialogueLibCommonFunction replacement,
                    // using the strArrSpecialChar and strArrSpecialCharAscii tables from static
                    // data.
                    string strTextMessage = obCommonFun.ReplaceSpecialCharToAscii(strOriginalMessage,
                        DialogueLibCommonStaticData.strArrSpecialChar,
                        DialogueLibCommonStaticData.strArrSpecialCharAscii);

                    string strCommunity = obSendMsg.strCommunityCode;
                    string strLink = obSendMsg.ul;
                    // The link is URL-encoded; if HttpUtility.UrlEncode throws, the same
                    // special-character replacement used for the text is applied instead.
                    try
                    {
                        strLink = HttpUtility.UrlEncode(obSendMsg.ul);
                    }
                    catch (Exception)
                    {
                        strLink = obCommonFun.ReplaceSpecialCharToAscii(obSendMsg.ul,
                            DialogueLibCommonStaticData.strArrSpecialChar,
                            DialogueLibCommonStaticData.strArrSpecialCharAscii);
                    }


                    // A null or empty ul sends an empty url field, whatever the encoding step
                    // produced.
                    string strSendLink = obSendMsg.ul != null && obSendMsg.ul.Length > 0 ? strLink : "";

                    // Person target: strMultiplePerson when set, which is the comma list of a
                    // multi-recipient send. Otherwise, unless strAction is "reply", it is
                    // strSenderCode for a "Personal" type or a set reply flag, else "0". For
                    // example ty "Group", strAction "new", blReply false and no multiple list give
                    // "0", which becomes "none" below. The single | evaluates both sides but gives
                    // the same result as ||.
                    string strSendMessageToPerson = string.IsNullOrEmpty(obSendMsg.strMultiplePerson)
                        ? (obSendMsg.strAction != "reply"
                            ? (obSendMsg.ty == "Personal" | blReply ? obSendMsg.strSenderCode : "0")
                            : "0")
                        : obSendMsg.strMultiplePerson;

                    // Group target: strMultipleGroup when set, otherwise strSenderCode for a
                    // "Group" type, else "0"; unlike the person and everyone fields, a "reply"
                    // action does not change it.
                    string strSendMessageToGroup = string.IsNullOrEmpty(obSendMsg.strMultipleGroup)
                        ? (obSendMsg.ty == "Group" ? obSendMsg.strSenderCode : "0")
                        : obSendMsg.strMultipleGroup;

                    // Everyone target: strSenderCode only for ty "Everyone" on a non-reply. It
                    // becomes "yes" below only if that code is exactly "1", which is what
                    // SendMessageQueue stores for an everyone send when it copies strSendEveryOne
                    // into strSenderId.
                    string strSendMessageToEveryOne = obSendMsg.strAction != "reply"
                        ? ((obSendMsg.ty == "Everyone") && !blReply ? obSendMsg.strSenderCode : "0")
                        : "0";

                    string strMessageAuthor = obSendMsg.strAuthor;
                    string strFeature = obSendMsg.strFeature != null ? obSendMsg.strFeature : "";
                    string strData = obSendMsg.strData;
                    string strLanguage = DialogueLibCommonStaticData.strSelectedLanguage;
                    // The message's own id is sent as the verify code, the same value the workers
                    // pass to VerifyMessage when intSendTry is 1.
                    string strSessionID = obSendMsg.id;

                    // Values as the server receives them: "0" becomes "none" for person and group,
                    // and the everyone field becomes "yes" or "no".
                    strSendMessageToPerson = strSendMessageToPerson == "0" ? "none" : strSendMessageToPerson;
                    strSendMessageToGroup = strSendMessageToGroup == "0" ? "none" : strSendMessageToGroup;
                    strSendMessageToEveryOne = strSendMessageToEveryOne == "1" ? "yes" : "no";

                    // intSendTry is set and evtWriteFile raised before the request, so handlers
                    // see the attempt marked even if the request never returns a reply; on a later
                    // pass a worker then verifies before posting again.
                    obSendMsg.intSendTry = 1;
                    if (evtWriteFile != null)
                    {
                        evtWriteFile(null, null);
                    }

                    
                    string strActionMessageTimestamp = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                    // An empty or null strActionMessageId is sent as "none".
                    string strActionMessageId = obSendMsg.strActionMessageId != null && obSendMsg.strActionMessageId.Length > 0 ? obSendMsg.strActionMessageId : "none";
                    // The conversation name gets the same special-character replacement as the
                    // text.
                    string strConversationName = strLink = obCommonFun.ReplaceSpecialCharToAscii(obSendMsg.name,
                        DialogueLibCommonStaticData.strArrSpecialChar,
                        DialogueLibCommonStaticData.strArrSpecialCharAscii);

                    // A non-empty name requests a new conversation ("new"); otherwise the existing
                    // cv is sent. SendManualMessage stores an empty name and cv "none", so its
                    // messages send "none".
                    string strConversationId = strConversationName != null && strConversationName.Length > 0 ? "new" : obSendMsg.cv;

                    // fl "No" takes the plain post; any other fl value takes the upload path
                    // below.
                    if (obSendMsg.fl == "No")
                    {
                        // Posted with intMessageWithoutRefTimeout; the "set" field carries st as
                        // stored on the message, while the upload path always sends "1".
                        strResponce = obWebServiceAPI.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "newmessage",
                            DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intMessageWithoutRefTimeout,
                            "name", strConversationName,
                            "conversation", strConversationId,
                            "ref", strCommunity,
                            "text", strTextMessage,
                            "url", strSendLink,
                            "person", strSendMessageToPerson,
                            "group", strSendMessageToGroup,
                            "everyone", strSendMessageToEveryOne,
                            "author", strMessageAuthor,
                            "fe", strFeature,
                            "data", strData,
                            "action", obSendMsg.strAction,
                            "message", strActionMessageId,
                            "la", strLanguage,
                            "ge", "",
                            "set",obSendMsg.st,
                            "verify", strSessionID
                            );

                        if (strResponce != null && strResponce != string.Empty)
                        {
                            string strSendTime = DateTime.Now.ToString("yyyyMMddHHmmssFFF");

                            MessageSendResponse obMsgRes = null;
                            obMsgRes = (MessageSendResponse)obWebServiceAPI.GetServiceResponse(strResponce, typeof(MessageSendResponse));
                            // Confirmed: unless strTypeOfMessageUpdate is "check", the members
                            // named in the reply's list are notified, then
                            // UpdateStatusAfterGotStatus1FromNewMessage applies the server ids and
                            // date to the message and its children.
                            if (obMsgRes != null && obMsgRes.status == 1)
                            {
                                if (obMessageMaster.strTypeOfMessageUpdate != "check")
                                {
                                    List<string> lstMembers = GetMemberIds(obMsgRes);
                                    obMessageMaster.SendPushNotification(lstMembers, obSendMsg);
                                }

                                UpdateStatusAfterGotStatus1FromNewMessage(obSendMsg, obMsgRes);
                            }
                            else if (obMsgRes != null && obMsgRes.status == 0 && obMsgRes.messages == "sent")
                            {
                                // Status 0 with "sent" is treated as already delivered: members
                                // are taken from the local message and its children, and the
                                // message is removed with evtRemoveMsg.
                                SendPushNOtification(obSendMsg);
                                RemoveMessageFromQueue(true, obSendMsg); 
                            }
                            else if (obMsgRes != null && obMsgRes.status == 0 && obMsgRes.messages == "nosession")
                            {
                                // No session: the message stays queued with intMsgStatus 1, both
                                // workers stop, and intSendTry goes back to 0 so the next attempt
                                // posts directly instead of verifying first.
                                obSendMsg.intMsgStatus = 1;
                                isSessionActive = false;
                                obSendMsg.intSendTry = 0;
                                if (evtWriteFile != null)
                                {
                                    evtWriteFile(null, null);
                                }
                            }
                            else if (obMsgRes != null && obMsgRes.status == 0 || obMsgRes == null)
                            {
                                // Reached for any other status 0 reply or for no parsed reply,
                                // since && binds tighter than ||. The message is rejected: it and
                                // its children get intMsgStatus 3 and evtUpdateMessageUI, and it
                                // leaves the queue without evtRemoveMsg.
                                if (obSendMsg != null) obSendMsg.intMsgStatus = 3;
                                if (evtUpdateMessageUI != null) evtUpdateMessageUI(obSendMsg, null);
                                RemoveMessageFromQueue(false, obSendMsg);
                                
                                if(obSendMsg.lstChildMessages!=null && obSendMsg.lstChildMessages.Count>0)
                                {
                                    foreach (NewMessageDetails1 child in obSendMsg.lstChildMessages)
                                    {
                                        child.intMsgStatus = 3;
                                        if (evtUpdateMessageUI != null) evtUpdateMessageUI(child, null);
                                    }
                                }

                                if (evtWriteFile != null)
                                {
                                    evtWriteFile(null, null);
                                }

                            }
                        }
                        else
                        {
                            // Empty reply body: the attempt is marked again and VerifyMessage asks
                            // the server, through the same API object, whether the message
                            // arrived; the outcomes follow the workers' check before sending, and
                            // evtWriteFile is raised after a failed check.
                            obSendMsg.intSendTry = 1;
                            if (evtWriteFile != null)
                            {
                                evtWriteFile(null, null);
                            }
                            MessageSendResponse obMsgRes = VerifyMessage(DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, strSessionID, obWebServiceAPI);
                            if (obMsgRes != null)
                            {
                                if (obMsgRes.status == 1)
                                {
                                    if (obSendMsg != null)
                                    {
                                        SendPushNOtification(obSendMsg);
                                        RemoveMessageFromQueue(true, obSendMsg);
                                    }

                                }
                                else
                                {
                                    if (obSendMsg != null) obSendMsg.intMsgStatus = 1;
                                    if (obMsgRes.messages == "nosession")
                                    {
                                        isSessionActive = false;
                                    }
                                    if (evtWriteFile != null)
                                    {
                                        evtWriteFile(null, null);
                                    }
                                }
                            }
                            else
                            {
                                if (obSendMsg != null) obSendMsg.intMsgStatus = 1;
                                if (evtWriteFile != null)
                                {
                                    evtWriteFile(null, null);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The upload path needs the copy that SendMessageQueue writes to
                        // strPathQueueUpload under the name it stores in fn; if that file is gone,
                        // the message is removed with evtRemoveMsg and nothing is sent.
                        if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obSendMsg.fn))
                        {
                            strFeature = "file";
                            // The fields are built into a URL string that uploadFileQueue receives
                            // together with the file; compared with the text post it adds "file"
                            // with the original name, forces "fe" to "file" and sends "set" as
                            // "1".
                            string strUrl = obWebServiceAPI.GetNewURL(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "newmessage",
                                DialogueLibCommonStaticData.obSessionStatus.strSessionStatus,
                                "name", strConversationName,
                                "conversation", strConversationId,
                                "ref", strCommunity,
                                "text", strTextMessage,
                                "url", strSendLink,
                                "person", strSendMessageToPerson,
                                "group", strSendMessageToGroup,
                                "everyone", strSendMessageToEveryOne,
                                "author", strMessageAuthor,
                                "file", obSendMsg.strOrignalFileName,
                                "fe", strFeature,
                                "data", strData,
                                "action", obSendMsg.strAction,
                                "message", strActionMessageId,
                                "la", strLanguage,
                                "ge", "",
                                "set", "1",
                                "verify", strSessionID
                                );


                            int intLength = strUrl.Length;

                            // The upload's API object is exposed through obUploadWebServiceAPI
                            // while the upload runs; ThreadSendWithFile clears it afterwards.
                            obUploadWebServiceAPI = obWebServiceAPI;
                            // The file is read from strPathQueueUpload plus fn and passed along
                            // with strOrignalFileName; the return value tells whether an upload is
                            // under way.
                            blUploading = obWebServiceAPI.uploadFileQueue(strUrl, DialogueLibCommonStaticData.strPathQueueUpload + obSendMsg.fn, obSendMsg.strOrignalFileName,
                                1, 0, intInternetCount, obSendMsg);

                            // When the upload does not start, a file named after
                            // strOrignalFileName in the queue folder is deleted if present and
                            // evtClose is raised with the message as sender; the reply handling
                            // below still runs.
                            if (!blUploading)
                            {
                                try
                                {
                                    if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + obSendMsg.strOrignalFileName))
                                        File.Delete(DialogueLibCommonStaticData.strPathQueueUpload + obSendMsg.strOrignalFileName);
                                    ObWebServiceAPI_evtClose(obSendMsg, EventArgs.Empty);
                                }
                                catch (Exception excepn)
                                {
                                    Console.WriteLine(excepn.StackTrace);
                                }
                            }

                            // The reply is read from obMsgResponse only after this wait ends.
                            while (blUploading)
                            {

                            }

                            // The parsed reply of the upload is read from obMsgResponse on the API
                            // object and sorted into the same four outcomes as a text post.
                            if (obWebServiceAPI.obMsgResponse != null)
                            {
                                if (obWebServiceAPI.obMsgResponse != null && obWebServiceAPI.obMsgResponse.status == 1)
                                {
                                    if (obMessageMaster.strTypeOfMessageUpdate != "check")
                                    {
                                        List<string> lstMembers = GetMemberIds(obWebServiceAPI.obMsgResponse);
                                        obMessageMaster.SendPushNotification(lstMembers, obSendMsg);
                                    }

                                    UpdateStatusAfterGotStatus1FromNewMessage(obSendMsg, obWebServiceAPI.obMsgResponse);
                                }
                                else if (obWebServiceAPI.obMsgResponse != null && obWebServiceAPI.obMsgResponse.status == 0 && obWebServiceAPI.obMsgResponse.messages == "sent")
                                {
                                    SendPushNOtification(obSendMsg);
                                    RemoveMessageFromQueue(true, obSendMsg);
                                }
                                else if (obWebServiceAPI.obMsgResponse != null && obWebServiceAPI.obMsgResponse.status == 0 && obWebServiceAPI.obMsgResponse.messages == "nosession")
                                {
                                    obSendMsg.intMsgStatus = 1;
                                    isSessionActive = false;
                                    obSendMsg.intSendTry = 0;
                                    if (evtWriteFile != null)
                                    {
                                        evtWriteFile(null, null);
                                    }
                                }
                                else if (obWebServiceAPI.obMsgResponse != null && obWebServiceAPI.obMsgResponse.status == 0 || obWebServiceAPI.obMsgResponse == null)
                                {
                                    // Here the message leaves the queue before evtUpdateMessageUI
                                    // is raised, the reverse of the text path, and children are
                                    // null-checked before their status is set.
                                    if (obSendMsg != null) obSendMsg.intMsgStatus = 3;
                                    RemoveMessageFromQueue(false, obSendMsg);
                                    if (evtUpdateMessageUI != null) evtUpdateMessageUI(obSendMsg, null);

                                    if (obSendMsg.lstChildMessages != null && obSendMsg.lstChildMessages.Count > 0)
                                    {
                                        foreach (NewMessageDetails1 child in obSendMsg.lstChildMessages)
                                        {
                                            if (child != null) child.intMsgStatus = 3;
                                            if (evtUpdateMessageUI != null) evtUpdateMessageUI(child, null);

                                        }
                                    }

                                    if (evtWriteFile != null)
                                    {
                                        evtWriteFile(null, null);
                                    }
                                }
                            }
                            else
                            {
                                // No parsed reply: a nonzero intStopUpload on the API object leads
                                // to a verify call as in the text path, while zero removes the
                                // message with evtRemoveMsg.
                                if (obWebServiceAPI.intStopUpload != 0)
                                {

                                    obSendMsg.intSendTry = 1;
                                    if (evtWriteFile != null)
                                    {
                                        evtWriteFile(null, null);
                                    }
                                    MessageSendResponse obMsgRes = VerifyMessage(DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, strSessionID, obWebServiceAPI);
                                    if (obMsgRes != null)
                                    {
                                        if (obMsgRes.status == 1)
                                        {
                                            if (obSendMsg != null)
                                            {
                                                SendPushNOtification(obSendMsg);
                                                RemoveMessageFromQueue(true, obSendMsg);
                                            }
                                        }
                                        else
                                        {
                                            if (obSendMsg != null) obSendMsg.intMsgStatus = 1;
                                            if (obMsgRes.messages == "nosession")
                                            {
                                                isSessionActive = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (obSendMsg != null) obSendMsg.intMsgStatus = 1;
                                    }
                                }
                                else
                                {
                                    RemoveMessageFromQueue(true, obSendMsg);
                                }
                            }
                        }
                        else
                        {
                            RemoveMessageFromQueue(true, obSendMsg);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Notifies members when delivery is confirmed without a member list from the server, using
        /// ids taken from the message and its children; nothing is sent when strTypeOfMessageUpdate
        /// is "check".
        /// </summary>
        void SendPushNOtification(NewMessageDetails1 obSendMsg)
        {
            try
            {
                if (obMessageMaster.strTypeOfMessageUpdate != "check")
                {
                    List<string> lstMembers = GetMemberIds(obSendMsg);
                    obMessageMaster.SendPushNotification(lstMembers, obSendMsg);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Collects member ids from a server reply: "person" entries give their person value and
        /// "group" entries their group value, while "everyone" and any other type add nothing. For
        /// a list of person "12", group "7" and everyone, the result is ["12", "7"]. A null list
        /// throws, the exception is logged, and an empty list is returned.
        /// </summary>
        List<string> GetMemberIds(MessageSendResponse messageSendResponse)
        {
            List<string> lstMembers = new List<string>();
            try
            {
                foreach (MessageSendList msgSendList in messageSendResponse.list)
                {
                    switch (msgSendList.type)
                    {
                        case "person":
                            lstMembers.Add(msgSendList.person);
                            break;

                        case "group":
                            lstMembers.Add(msgSendList.group);
                            break;

                        case "everyone":
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return lstMembers;
        }

        /// <summary>
        /// Collects member ids from a local message and its children: "Personal" adds ps and
        /// "Group" adds gr. A null lstChildMessages makes AddRange throw before any id is added, so
        /// the result is then empty.
        /// </summary>
        List<string> GetMemberIds(NewMessageDetails1 messageDetails1)
        {
            List<string> lstMembers = new List<string>();
            try
            {
                List<NewMessageDetails1> lstMsgs = new List<NewMessageDetails1>();
                lstMsgs.Add(messageDetails1);
                lstMsgs.AddRange(messageDetails1.lstChildMessages);

                foreach (NewMessageDetails1 msgSendList in lstMsgs)
                {
                    switch (msgSendList.ty)
                    {
                        case "Personal":
                            lstMembers.Add(msgSendList.ps);
                            break;

                        case "Group":
                            lstMembers.Add(msgSendList.gr);
                            break;

                        case "Everyone":
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return lstMembers;
        }

        /// <summary>
        /// Applies a status 1 reply. A named conversation in the reply turns the message into a
        /// "Conversation" message with that cv. With children, each list entry is matched either to
        /// the parent (its strSenderCode equals the entry's person or group, or the entry is a
        /// conversation or everyone entry) or to a child with the same ps or gr, and each match is
        /// marked sent with the entry's id. Without children, the reply's own id is used for the
        /// parent. evtWriteFile is raised at the end.
        /// </summary>
        void UpdateStatusAfterGotStatus1FromNewMessage(NewMessageDetails1 obSendMsg, MessageSendResponse obMsgResponse)
        {
            try
            {

                if (obMsgResponse.conversation != null && obMsgResponse.conversation.Length >0 && obMsgResponse.conversation != "none")
                {
                    obSendMsg.ty = "Conversation";
                    obSendMsg.cv = obMsgResponse.conversation;
                    // vn takes the new conversation's name only when a name was given; otherwise
                    // vn keeps its value.
                    if(obSendMsg.name != null && obSendMsg.name.Length>0)obSendMsg.vn = obSendMsg.name;
                    
                }

                if (obSendMsg.lstChildMessages != null && obSendMsg.lstChildMessages.Count > 0)
                {
                    foreach (MessageSendList msgSendList in obMsgResponse.list)
                    {
                        switch(msgSendList.type)
                        {
                            case "person":

                                // The parent's own recipient is confirmed, so the parent leaves
                                // the queue and its verify code is recorded.
                                if(obSendMsg.strSenderCode == msgSendList.person)
                                {
                                    UpdateStatusAfterMessageSend(obSendMsg, msgSendList.id, 
                                        obMsgResponse.datetime, obSendMsg.id,true);
                                }
                                else
                                {
                                    // Find returns the first child with that person id; because
                                    // the child is removed after its update, a repeated id in the
                                    // reply finds the next matching child or none, and no child is
                                    // updated twice.
                                    NewMessageDetails1 child = obSendMsg.lstChildMessages.Find(k => k.ps == msgSendList.person);
                                    if(child!=null)
                                    {
                                        // Children pass false, so they are only added to
                                        // lstSentMsg and not looked up in the queue lists.
                                        UpdateStatusAfterMessageSend(child, msgSendList.id, obMsgResponse.datetime, child.id,false);
                                        obSendMsg.lstChildMessages.Remove(child);
                                    }
                                }
                                
                                
                            break;

                            case "group":
                                if (obSendMsg.strSenderCode == msgSendList.group)
                                {
                                    UpdateStatusAfterMessageSend(obSendMsg, msgSendList.id,
                                    obMsgResponse.datetime, obSendMsg.id,true);
                                }
                                else
                                {
                                    NewMessageDetails1 child = obSendMsg.lstChildMessages.Find(k => k.gr == msgSendList.group);
                                    if (child != null)
                                    {
                                        UpdateStatusAfterMessageSend(child, msgSendList.id, 
                                            obMsgResponse.datetime, child.id,false);
                                        obSendMsg.lstChildMessages.Remove(child);
                                    }
                                }
                                break;

                                case "conversation":

                                UpdateStatusAfterMessageSend(obSendMsg, msgSendList.id,
                                    obMsgResponse.datetime, obSendMsg.id,true);
                                break;

                            case "everyone":

                            UpdateStatusAfterMessageSend(obSendMsg, msgSendList.id,
                                obMsgResponse.datetime, obSendMsg.id,true);
                            break;
                        }
                        
                    }

                    // Matched children were removed above, so any child left had no entry in the
                    // reply; these get intMsgStatus 3 and a UI update.
                    if(obSendMsg.lstChildMessages.Count>0)
                    {
                        foreach (NewMessageDetails1 child in obSendMsg.lstChildMessages)
                        {
                            child.intMsgStatus = 3;
                            if (evtUpdateMessageUI != null) evtUpdateMessageUI(child, null);
                        }
                    }
                }
                else
                {
                    UpdateStatusAfterMessageSend(obSendMsg, obMsgResponse.id, obMsgResponse.datetime, obSendMsg.id,true);
                }

                if (evtWriteFile != null)
                {
                    evtWriteFile(null, null);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Marks a message as sent: intMsgStatus 2, server id in strSentMsgCode and server date in
        /// dt. needRemoveFromQueue chooses between the removing overload of RemoveMessageFromQueue
        /// and a plain lstSentMsg record. For "usefile" actions, and "resend" with an original file
        /// name, the earlier message's archived file is copied under the new server id so the
        /// message shows it as downloaded. evtUpdateMessageUI is raised last.
        /// </summary>
        void UpdateStatusAfterMessageSend(NewMessageDetails1 obSendMsg, string strMessageId, string strMessageDate,string strVerify, bool needRemoveFromQueue)
        {
            try
            {
                obSendMsg.intMsgStatus = 2;
                obSendMsg.strSentMsgCode = strMessageId;
                obSendMsg.dt = strMessageDate;
                if (needRemoveFromQueue) RemoveMessageFromQueue(obSendMsg, strVerify, strMessageId);
                else
                {
                    lstSentMsg.Add(new ClsSentCodeDetails(strVerify, strMessageId, obSendMsg));
                }
                if ((obSendMsg.strAction == "usefile") ||
                    (obSendMsg.strAction == "resend" && obSendMsg.strOrignalFileName != null && obSendMsg.strOrignalFileName.Length > 0))
                {
                    // The extension is the part after the last dot, lowercased: "Report.Final.PDF"
                    // gives "pdf", and a name without a dot gives an empty extension.
                    string[] strArrOriginalFileName = obSendMsg.strOrignalFileName.Split('.');
                    String strExt = "";

                    if (strArrOriginalFileName.Length > 1)
                    {
                        strExt = strArrOriginalFileName[strArrOriginalFileName.Length - 1].ToLower();
                    }


                    // Folder names come from GetFileName applied to the earlier message's date and
                    // to the server date of this send.
                    string strSendFileMessageDate = obCommonFun.GetFileName(obSendMsg.strSendFileMessageDate);

                    string strTargetFolder = obCommonFun.GetFileName(strMessageDate);

                    // Source path: archive folder, the earlier message's date folder, then
                    // strActionMessageId plus the extension, for example "A1.pdf" for id "A1" and
                    // extension "pdf".
                    string strPath = DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder
                                     + strSendFileMessageDate
                                     + @"\" + obSendMsg.strActionMessageId + "." + strExt;

                    if (File.Exists(strPath))
                    {

                        // The target uses the new server id, so id "M9" gives "M9.pdf" in the
                        // folder for this send's date.
                        string strFileName = strMessageId + "." + strExt;
                        string strNewPath = DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder
                                            + strTargetFolder
                                            + @"\" + strFileName;

                        // File.Copy without overwrite throws when the target exists, so an
                        // existing copy is kept rather than replaced.
                        if (!File.Exists(strNewPath))
                        File.Copy(strPath, strNewPath);

                        // The message now points at the copied file: fl becomes "Yes" and fn the
                        // new name, so a later RemoveMessageFromQueue on it looks in the with-file
                        // list.
                        obSendMsg.intDownload = 1;
                        obSendMsg.fl = "Yes";
                        obSendMsg.fn = strFileName;
                        obSendMsg.blDownloadImage = true;

                        obSendMsg.isViewFileName = true;
                        // The file is opened for display only when the auto display setting is on
                        // and ft is "Image".
                        if (DialogueLibCommonStaticData.obSettingDetails.blAutoDisplay &&
                            obSendMsg.ft == "Image")
                        {
                            obSendMsg.blViewFile = true;
                        }
                    }



                }

                if (evtUpdateMessageUI != null) evtUpdateMessageUI(obSendMsg, null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Raised through ObWebServiceAPI_evtClose, either forwarded from the upload API's
        /// evtCloseQueue or raised by sendMessage when the upload does not start.
        /// </summary>
        public event EventHandler evtClose;

        /// <summary>
        /// Forwards upload progress unchanged; unlike the other two forwarders it has no try block,
        /// so an exception from a subscriber propagates to the code that raised the progress event.
        /// </summary>
        private void ObWebServiceAPI_evtProgressQueue(object sender, ProgressEventArgs e)
        {
            if (evtProgressQueue != null) evtProgressQueue(sender, e);
        }

        /// <summary>
        /// Forwards the upload API's open event to this class's subscribers and logs any exception
        /// they throw.
        /// </summary>
        private void ObWebServiceAPI_evtOpenQueue(object sender, UpDownEventArgs e)
        {
            try
            {
                if (evtOpenQueue != null)
                {
                    evtOpenQueue(sender, e);
                }
            }
            catch (Exception excepn)
            {
                Console.WriteLine(excepn.StackTrace);
            }
        }

        /// <summary>
        /// Forwards the upload API's close event in the same way; sendMessage also calls it
        /// directly, with the message as sender.
        /// </summary>
        private void ObWebServiceAPI_evtClose(object sender, EventArgs e)
        {
            try
            {
                if (evtClose != null)
                {
                    evtClose(sender, e);
                }
            }
            catch (Exception excepn)
            {
                Console.WriteLine(excepn.StackTrace);
            }
        }


        /// <summary>
        /// Raised with a message as sender and null args whenever intMsgStatus or file fields of a
        /// message change in a way the UI shows.
        /// </summary>
        public event EventHandler evtUpdateMessageUI;
        /// <summary>
        /// Raised with null sender and args after intSendTry or intMsgStatus changes and after a
        /// confirmed reply is applied.
        /// </summary>
        public event EventHandler evtWriteFile;
        public event EventHandler evtAddNewTopic;
        /// <summary>
        /// Raised by SendMessageQueue with a text string as sender, either fixed text or text from
        /// GetText, when it refuses the input.
        /// </summary>
        public event EventHandler evtUpdateStatus;
        /// <summary>
        /// Raised by SendManualMessage with the new message as sender.
        /// </summary>
        public event EventHandler evtSendManualMesage;
        /// <summary>
        /// Re-raises the upload API's open-queue event for subscribers of this class.
        /// </summary>
        public event EventHandler<UpDownEventArgs> evtOpenQueue;
        /// <summary>
        /// Re-raises the upload API's progress event for subscribers of this class.
        /// </summary>
        public event EventHandler<ProgressEventArgs> evtProgressQueue;

        /// <summary>
        /// Builds one message, or a parent with children for comma lists of recipients, from the
        /// compose controls and hands them to evtSendMsg and evtMultipleSend. Returns 1 when
        /// messages were built, 2 when the recipient check fails, and 0 otherwise: empty text, no
        /// community, missing conversation name, no session, a draft without a community code, or
        /// an exception. Refusals are reported through evtUpdateStatus. It reads and changes WPF
        /// controls, which must be done on the thread that owns them.
        /// </summary>
        public int SendMessageQueue(string strMessageText, string strComCode, string strMessageid, string strFilePath, String strSendFileMessageDate, string strSendFileFileSize,
            string strPerFileName, string strPerLink, String StrPerReplySender, string strSendPersonName, String strSendGroupName,
            String strSendPersonCode, String strSendGroupCode, string strData, string strAction, string strConversationName,
            string strConversationId, string strSelectedConversationName, string strSetValue, string strConversationType, int intInternet,
            CommunitiesDetails obSelectedCommunity, int intSendPersonIndex, int intSendGroupIndex, bool blDraftSend, bool blReply, bool blSendFile,
            bool blUseText, bool blConversationVisible, bool isSaveMessage, bool needDeleteDraftFile,
            CheckBox EveryoneChb, System.Windows.Controls.Image DeleteImg, System.Windows.Controls.Image SubmitImg,
            Grid EveryoneGrid, Grid SendPersonGrid, Grid SendGroupGrd,
            EventHandler evtSendMsg, EventHandler evtMultipleSend, EventHandler evtRemoveDraft,
            Hyperlink replyFirstMember, Hyperlink replySecondMember, List<CommunitiesDetails> lstComDetails,
            System.Windows.Controls.RichTextBox msgRichTextBox = null
            )
        {
            int intStatus = 0;
            try
            {
                // A local DialogueLibCommonFunction hides the field of the same name inside this
                // method.
                DialogueLibCommonFunction obCommonFun = new DialogueLibCommonFunction();
                int intLength = 0;
                if (msgRichTextBox != null)
                {
                    // The rich text box, when given, replaces strMessageText with its trimmed
                    // plain text; an image-only document has length 0 but counts as 1 so it is not
                    // rejected as empty.
                    strMessageText = new TextRange(msgRichTextBox.Document.ContentStart, msgRichTextBox.Document.ContentEnd).Text.Trim();
                    intLength = strMessageText.Length;
                    if (intLength == 0)
                        intLength = JiveLib.NewFormatting.Instance().ContainsImage(msgRichTextBox.Document, this.obMessageMaster.Dispatcher).blImage ? 1 : 0;
                }

                // Without a rich text box, the passed text must contain something other than
                // whitespace.
                if ((msgRichTextBox != null && intLength > 0) || strMessageText.TrimEnd().Length > 0)
                {
                    string strComName = "";
                    string strLocComCode = "";
                    // A fresh compose (no draft, reply, file send or use-text) with a selected
                    // community whose strId is not "0" and no strComCode uses the selected
                    // community. Otherwise strComCode decides: its name is looked up in
                    // lstComDetails and stays empty if not found, and a null strComCode clears
                    // obSelectedCommunity so the send is refused below.
                    if (!blDraftSend && !blReply && !blSendFile && !blUseText && obSelectedCommunity != null && obSelectedCommunity.strId != "0" && strComCode == null)
                    {
                        strLocComCode = obSelectedCommunity.strId;
                        strComName = obSelectedCommunity.strName;
                    }
                    else
                    {
                        if (strComCode != null)
                        {

                            CommunitiesDetails obCommunitiesDetails = lstComDetails.Find(k => k.strId == strComCode);
                            strLocComCode = strComCode;
                            if (obCommunitiesDetails != null) strComName = obCommunitiesDetails.strName;
                        }
                        else
                        {
                            obSelectedCommunity = null;
                        }

                    }


                    // In the strComCode case obSelectedCommunity is kept, so its
                    // strNewMsgFormatting still drives the recipient checks even though the
                    // community code came from strComCode.
                    if (obSelectedCommunity != null)
                    {
                        // When the conversation panel is visible a conversation name is required;
                        // when it is hidden, no name is needed.
                        if (!blConversationVisible || (blConversationVisible && strConversationName != null && strConversationName.Length > 0))
                        {
                            if (DialogueLibCommonStaticData.obSessionStatus != null)
                            {
                                NewMessageDetails1 obMsg = null;
                                // A message object in SubmitImg.Tag lends its id to the new
                                // message, and the object itself is reused when the result stays a
                                // draft (intAllowToSendMsg 0).
                                if (SubmitImg != null && SubmitImg.Tag != null && SubmitImg.Tag is NewMessageDetails1)
                                {
                                    obMsg = (NewMessageDetails1)SubmitImg.Tag;
                                }
                                string strFormatting = obSelectedCommunity.strNewMsgFormatting;
                                // Each FindKeyInString result tells whether the key appears in
                                // strNewMsgFormatting; an absent key turns the matching selector
                                // into -1 below, and a present everyone key takes 1 or 0 from the
                                // checkbox.
                                bool blPresonal = obCommonFun.FindKeyInString(strFormatting, "person");
                                bool blGRoup = obCommonFun.FindKeyInString(strFormatting, "group");
                                int intEveryOne = obCommonFun.FindKeyInString(strFormatting, "everyone") ? (bool)EveryoneChb.IsChecked ? 1 : 0 : -1;
                                int intSendPerson = blPresonal ? intSendPersonIndex : -1;
                                int intSedGroup = blGRoup ? intSendGroupIndex : -1;

                                int intAllowToSendMsg = 1;

                                // A file send passes this check when a visible person grid goes
                                // with a person key, a visible group grid with a group key, or the
                                // formatting has neither key; a non-file send always passes.
                                // Example: a file send with only a person key and a collapsed
                                // person grid gives false.
                                bool blIsFileAvaliable = (blSendFile && (blPresonal && SendPersonGrid.Visibility == Visibility.Visible ||
                                                                        blGRoup && SendGroupGrd.Visibility == Visibility.Visible ||
                                                                        (!blPresonal &&
                                                                        !blGRoup)) ||
                                                                        !blSendFile);

                                // All three recipient grids collapsed while some recipient key
                                // exists, on a non-reply outside a conversation, sets
                                // intAllowToSendMsg to 0, and isSaveMessage does so on its own
                                // because the last || binds loosest. A 0 later copies any file to
                                // strPathUpload instead of the queue folder and, unless
                                // isSaveMessage is set, gives the receiver type "Draft".
                                if (EveryoneGrid.Visibility == Visibility.Collapsed 
                                   && (SendPersonGrid.Visibility == Visibility.Collapsed)
                                   && (SendGroupGrd.Visibility == Visibility.Collapsed)
                                   && (intSendPerson != -1 || intSedGroup != -1 || intEveryOne != -1)
                                   && !blReply && strConversationId=="none" || isSaveMessage)
                                {
                                    intAllowToSendMsg = 0;
                                }


                                // Recipient gate. A conversation id other than "none" always
                                // passes. Otherwise the file check must pass, and either
                                // intAllowToSendMsg is 0, no recipient key is present, some
                                // present selector is above 0, or it is a reply with a message id.
                                // Example: person key with index 0, everyone key unchecked, no
                                // group key, a visible grid and no conversation: every selector is
                                // 0 or -1, so a non-reply send is refused with status 2.
                                if (((!(intSendPerson <= 0 && intSedGroup <= 0 && intEveryOne <= 0 && !(blReply && strMessageid != null)
                                    && (intSendPerson != -1 || intSedGroup != -1 || intEveryOne != -1)) || intAllowToSendMsg == 0) && blIsFileAvaliable)
                                    || strConversationId != "none")
                                {
                                    // A draft being sent needs a community code; without one the
                                    // user is told the community is not available and 0 is
                                    // returned.
                                    if (!blDraftSend || (blDraftSend && strComCode != null))
                                    {
                                        if (msgRichTextBox != null)
                                        {
                                            // The box gets a fresh FlowDocument, which clears the
                                            // editor, and the old document is turned into the text
                                            // to send, replacing the plain text read earlier.
                                            FlowDocument tempDoc = msgRichTextBox.Document;
                                            msgRichTextBox.Document = new FlowDocument();
                                            strMessageText = JiveLib.NewFormatting.Instance().GetSendingMsgText(tempDoc, this.obMessageMaster.Dispatcher);
                                            intLength = strMessageText.Length;
                                        }
                                        String strSendMsg = strMessageText;
                                        if (DeleteImg != null) DeleteImg.Visibility = Visibility.Collapsed;
                                        String strSendLink = strPerLink.TrimEnd().Length == 0 ? "" : strPerLink;
                                        // New messages take a timestamp code; FFF drops trailing
                                        // zeros of the fraction, so the code length can differ
                                        // between messages.
                                        String strMsgCode = obMsg == null ? DateTime.Now.ToString("yyyyMMddHHmmssFFF") : obMsg.id;
                                        // The display date takes its month name from the static
                                        // strMonth table, indexed by month minus one, rather than
                                        // from the culture.
                                        String strMsgDate = DateTime.Now.ToString("dd-") + DialogueLibCommonStaticData.strMonth[DateTime.Now.Month - 1] + DateTime.Now.ToString("-yy HH:mm");

                                        // Only a direct send (allowed and outside a conversation)
                                        // or a save fills the recipient fields; in every other
                                        // case all three stay "0".
                                        bool blSendMesage = (intAllowToSendMsg == 1 && strConversationId == "none" || isSaveMessage);
                                        // Recipient precedence: a chosen person wins over a group,
                                        // and a group over everyone; a reply that is not a save
                                        // targets strMessageid, with group and everyone "0".
                                        // Example: person index 2 and group index 3 give the
                                        // person code, "0" and "0".
                                        string strSendMsgId = blSendMesage ? (!blReply || isSaveMessage ? (intSendPerson > 0 ? strSendPersonCode : "0") : strMessageid) : "0";
                                        string strSendGrp = blSendMesage ? (intSendPerson > 0 || blReply ? "0" : (intSedGroup > 0 ? strSendGroupCode : "0")) : "0";
                                        string strSendEveryOne = blSendMesage ? (intSendPerson > 0 || intSedGroup > 0 || blReply ? "0" : "1") : "0";
                                        // strSent is "yes" only for a reply with a first-member
                                        // link that is not bold; it is later stored as strAuthor
                                        // and sent as the "author" field.
                                        string strSent = blReply ? (replyFirstMember == null ? "no" : replyFirstMember.FontWeight == FontWeights.Bold ? "no" : "yes") : "no";
                                        string strConversation = "";

                                        // Type of a reply: no first-member link gives "Personal",
                                        // a bold link takes ty of the message in its Tag, and a
                                        // plain link gives "Personal" and clears the conversation
                                        // id and name.
                                        if (blReply)
                                        {
                                            if (replyFirstMember == null)
                                            {
                                                strConversation = "Personal";
                                            }
                                            else
                                            {
                                                if (replyFirstMember.FontWeight == FontWeights.Bold)
                                                {
                                                    strConversation = (replyFirstMember.Tag as NewMessageDetails1).ty;
                                                }
                                                else
                                                {
                                                    strConversation = "Personal";
                                                    strConversationId = "none";
                                                    strConversationName = "";
                                                }
                                            }
                                        }

                                        // IsChecked is a nullable bool; an indeterminate checkbox
                                        // counts as unchecked here.
                                        bool blIsChecked = EveryoneChb.IsChecked.HasValue ? (bool)EveryoneChb.IsChecked : false;

                                        // Receiver type. Outside a conversation and not replying:
                                        // "Personal" if strSendMsgId is set, else "Group" if
                                        // strSendGrp is set, else "Everyone" for a direct send, or
                                        // for a save "Everyone" when the checkbox is ticked and
                                        // "Draft" when not; with intAllowToSendMsg 0 and no save
                                        // it is "Draft". Inside a conversation it is
                                        // "Conversation", and replies use strConversation in both
                                        // cases.
                                        string strMsgReceiverType = strConversationId == "none" ? (!blReply ?
                                                                                (intAllowToSendMsg == 1 || isSaveMessage ? (strSendMsgId != "0" ? "Personal" : (strSendGrp != "0" ? "Group" : (!isSaveMessage ? "Everyone" : blIsChecked ? "Everyone" : "Draft"))) : "Draft") : strConversation) :
                                                                                (!blReply ? "Conversation" : strConversation);


                                        string strMsgGroupname = strSendGrp != "0" ? strSendGroupName : "";
                                        // Display label: the person name for a non-reply personal
                                        // send, the group name for a group, empty for a
                                        // conversation, or the same Everyone/Draft choice; inside
                                        // a conversation it is the selected conversation name
                                        // unless replying.
                                        string strMsgGroupId = strConversationId == "none" ? (intAllowToSendMsg == 1 || isSaveMessage ? (strMsgReceiverType == "Personal" ? (!blReply ? strSendPersonName : "") : (strMsgReceiverType == "Group" ? strMsgGroupname : (strMsgReceiverType == "Conversation" ? "" : (!isSaveMessage ? "Everyone" : blIsChecked ? "Everyone" : "Draft")))) : "Draft") : (!blReply ? strSelectedConversationName : "");

                                        // Replies with no label take it from the reply links:
                                        // StrPerReplySender when there is no first-member link,
                                        // otherwise the text of the first Run in the bold first
                                        // link or in the second link. A first inline that is not a
                                        // Run gives an empty label.
                                        if (strMsgGroupId == "" && blReply)
                                        {
                                            if (replyFirstMember == null)
                                            {
                                                strMsgGroupId = StrPerReplySender;
                                            }
                                            else
                                            {
                                                if (replyFirstMember.FontWeight == FontWeights.Bold)
                                                {
                                                    object childRespect = replyFirstMember.Inlines.FirstOrDefault();
                                                    Run run = childRespect != null ? (childRespect as Run) : null;
                                                    string strRun = childRespect == null ? string.Empty : (run == null ? string.Empty : run.Text);

                                                    if (strMsgReceiverType == "Group")
                                                    {
                                                        strMsgGroupname = strRun;
                                                        strMsgGroupId = strRun;
                                                    }
                                                    else if (strMsgReceiverType == "Conversation")
                                                    {
                                                        strSelectedConversationName = strRun;
                                                        strMsgGroupId = strRun;
                                                    }
                                                    else
                                                    {
                                                        strMsgGroupId = strRun;
                                                    }
                                                }
                                                else
                                                {
                                                    object childRespect = replySecondMember.Inlines.FirstOrDefault();

                                                    Run run = childRespect != null ? (childRespect as Run) : null;
                                                    string strRun = childRespect == null ? string.Empty : (run == null ? string.Empty : run.Text);

                                                    strMsgGroupId = strRun;


                                                    strSelectedConversationName = "";

                                                }
                                            }
                                        }

                                        // strSenderId becomes strSenderCode, from which
                                        // sendMessage fills the person, group or everyone field:
                                        // the person code, the group code (strSendMsgId on a
                                        // reply), or for other types strSendEveryOne ("1" for
                                        // everyone) unless replying.
                                        string strSenderId = strMsgReceiverType == "Personal" ? strSendMsgId : (strMsgReceiverType == "Group" ? (!blReply ? strSendGrp : strSendMsgId) : (!blReply ? strSendEveryOne : strSendMsgId));
                                        // The person code is kept only for a personal message
                                        // outside a conversation, and the group code only for a
                                        // group type; other cases store "none".
                                        string strSenderName = strMsgReceiverType == "Personal" && strConversationId == "none" ? strSendPersonCode : "none";
                                        string strMsgReceiverId = strMsgReceiverType == "Group" ? strSendGroupCode : "none";

                                        bool blNewAttachment = false;
                                        string strAttachment = "";
                                        string strSavedFileName = "";
                                        string strFileName = "";
                                        string strFileType = "";
                                        string strFileSize = "";
                                        string strFeature = "";
                                        // A file path that exists becomes an attachment saved as
                                        // the message code plus the lowercased extension:
                                        // "Photo.JPG" with code C gives "C.jpg" and the type from
                                        // GetFileType(".jpg"), while a name without a dot gives
                                        // type "Others" and just C.
                                        if (strFilePath != null && strFilePath.Length > 0)
                                        {
                                            if (File.Exists(strFilePath))
                                            {
                                                strFileName = strPerFileName;
                                                string[] strArrFileName = strFileName.Split('.');
                                                if (strArrFileName.Length > 1)
                                                {
                                                    String strExt = "." + strArrFileName[strArrFileName.Length - 1];
                                                    strExt = strExt.ToLower();



                                                    strFileType = obCommonFun.GetFileType(strExt);
                                                    strSavedFileName = strMsgCode + strExt;
                                                }
                                                else
                                                {
                                                    strFileType = "Others";
                                                    strSavedFileName = strMsgCode;
                                                }

                                                strAttachment = "Yes";
                                                blNewAttachment = true;
                                                // A message that will be sent copies the file into
                                                // the queue upload folder, where sendMessage reads
                                                // it, and a sent draft's own file is deleted when
                                                // needDeleteDraftFile is set; a draft copies it to
                                                // strPathUpload only if no file of that name is
                                                // there yet.
                                                if (intAllowToSendMsg == 1)
                                                {
                                                    File.Copy(strFilePath, DialogueLibCommonStaticData.strPathQueueUpload + strSavedFileName);
                                                    if (blDraftSend && needDeleteDraftFile)
                                                        File.Delete(strFilePath);
                                                }
                                                else
                                                {
                                                    if(!File.Exists(DialogueLibCommonStaticData.strPathUpload + strSavedFileName)) File.Copy(strFilePath, DialogueLibCommonStaticData.strPathUpload + strSavedFileName, true);
                                                }

                                                // Images in the queue folder are resized in place
                                                // before the size is read, so the stored size
                                                // matches the file that will be uploaded; the .png
                                                // flag is passed to Resize. For a draft the size is
                                                // read from the source file.
                                                if (File.Exists(DialogueLibCommonStaticData.strPathQueueUpload + strSavedFileName))
                                                {
                                                    string strCheckImageExt = new FileInfo(DialogueLibCommonStaticData.strPathQueueUpload + strSavedFileName).Extension.ToLower();
                                                    string strCheckImage = obCommonFun.GetFileType(strCheckImageExt);
                                                    if (strCheckImage == "Image")
                                                    {
                                                        ResizeImageLib objResizeImageLib = new ResizeImageLib();
                                                        objResizeImageLib.Resize(DialogueLibCommonStaticData.strPathQueueUpload + strSavedFileName, 1000, 1000, strCheckImageExt.ToLower() == ".png");
                                                    }
                                                    strFileSize = new FileInfo(DialogueLibCommonStaticData.strPathQueueUpload + strSavedFileName).Length.ToString();
                                                }
                                                else
                                                {
                                                    strFileSize = new FileInfo(strFilePath).Length.ToString();
                                                }
                                                strFeature = "file";
                                            }
                                            else
                                            {
                                                // A path that does not exist on disk sends the
                                                // message without attachment.
                                                strAttachment = "No";
                                            }
                                        }
                                        else
                                        {
                                            strAttachment = "No";
                                        }

                                        // For file sends and resends the name, type and size come
                                        // from the parameters instead, overriding the values
                                        // above; a name without a dot keeps the earlier type.
                                        // blNewAttachment is set for file sends or for a real name
                                        // other than "none".
                                        if (blSendFile || strAction == "resend")
                                        {
                                            strFileName = strPerFileName;
                                            string[] strArrFileName = strFileName.Split('.');
                                            if (strArrFileName.Length > 1)
                                            {
                                                String strExt = "." + strArrFileName[strArrFileName.Length - 1];
                                                strExt = strExt.ToLower();

                                                strFileType = obCommonFun.GetFileType(strExt);
                                            }

                                            strFileSize = strSendFileFileSize;
                                            if (blSendFile || (!string.IsNullOrEmpty(strPerFileName) && strPerFileName != "none"))
                                                blNewAttachment = true;
                                        }

                                        // A fresh object is made unless a message from
                                        // SubmitImg.Tag is being kept as a draft.
                                        if (obMsg == null || intAllowToSendMsg == 1)
                                        {
                                            obMsg = new NewMessageDetails1();
                                        }

                                        // Single path: neither code list has a comma and at least
                                        // one of them is empty. Example: person "5" with group ""
                                        // goes here, while "5,8", or person "5" with group "9",
                                        // goes to the multi path.
                                        if (!strSendPersonCode.Contains(",")
                                            && !strSendGroupCode.Contains(",")
                                            && (string.IsNullOrEmpty(strSendPersonCode) || string.IsNullOrEmpty(strSendGroupCode)))
                                        {
                                            // Arguments are positional: the label goes to pn,
                                            // strSenderName to ps, the group name to gn and
                                            // strMsgReceiverId to gr; strSent lands in strAuthor
                                            // and intAllowToSendMsg in intMsgStatus. The empty
                                            // multiple lists and parent code make a message
                                            // without children.
                                            UpdateMessageDetails(obMsg, strMsgCode, strMsgDate, strSendMsg, strSendLink, strAttachment,
                                                strSavedFileName, strFileName, strFileType, strFileSize, strMsgReceiverType, strMsgGroupId,
                                                strSenderName, strMsgGroupname, strMsgReceiverId, DialogueLibCommonStaticData.obSessionStatus.strUserName,
                                                DialogueLibCommonStaticData.obSessionStatus.strMemberId, strComName,
                                                strLocComCode, strFeature, "out", strSenderId, strSent, (strAction == "usefile" || strAction == "resend" ? strMessageid : ""),
                                                strSendFileMessageDate, strData, strAction, strMessageid, strConversationName, strConversationId, strSelectedConversationName,
                                                strSetValue, strConversationType, 0, intAllowToSendMsg, blReply, blNewAttachment, "", "", "");
                                            // evtRemoveDraft gets null args for a send and an
                                            // EventArgs instance for a draft, so handlers can tell
                                            // the two apart by checking the args for null.
                                            if (evtSendMsg != null) evtSendMsg(obMsg, EventArgs.Empty);
                                            if (blDraftSend)
                                            {

                                                EventArgs eventArgs = null;
                                                if (intAllowToSendMsg == 0)
                                                {
                                                    eventArgs = new EventArgs();
                                                }
                                                if (evtRemoveDraft != null) evtRemoveDraft(obMsg, eventArgs);
                                            }
                                        }
                                        else
                                        {
                                            // Names and codes are split on commas and matched by
                                            // index, so both lists need the same order and count.
                                            string[] strPersonNames = strSendPersonName.Split(',');
                                            string[] strPersonCode = strSendPersonCode.Split(',');
                                            string[] strGroupNames = strSendGroupName.Split(',');
                                            string[] strGroupCode = strSendGroupCode.Split(',');
                                            String strMsgGrpId = "0";
                                            String strMsgGrpName = "";
                                            String strMsgPName = "";
                                            String strMsgPId = "0";

                                            // The last person code becomes the parent's own
                                            // recipient and is blanked so the child loop skips it;
                                            // the last group takes that role only when the person
                                            // list has a single entry. Example: persons "5,8" and
                                            // group "9" give a parent for 8 and children for 5 and
                                            // 9.
                                            if (strPersonCode.Length > 1)
                                            {
                                                strMsgPId = strPersonCode[strPersonCode.Length - 1];
                                                strMsgPName = strPersonNames[strPersonCode.Length - 1];
                                                strPersonCode[strPersonCode.Length - 1] = "";
                                                strPersonNames[strPersonCode.Length - 1] = "";
                                                strSenderId = strMsgPId;
                                                strMsgReceiverType = "Personal";
                                            }
                                            else if (strGroupCode.Length > 1)
                                            {
                                                strMsgGrpId = strGroupCode[strGroupCode.Length - 1];
                                                strMsgGrpName = strGroupNames[strGroupCode.Length - 1];
                                                strSenderId = strMsgGrpId;
                                                strGroupCode[strGroupCode.Length - 1] = "";
                                                strGroupNames[strGroupCode.Length - 1] = "";
                                                strMsgReceiverType = "Group";
                                            }

                                            // The parent also carries the full comma lists as
                                            // strMultiplePerson and strMultipleGroup, which
                                            // sendMessage sends instead of the single target.
                                            UpdateMessageDetails(obMsg, strMsgCode, strMsgDate, strSendMsg, strSendLink, strAttachment,
                                            strSavedFileName, strFileName, strFileType, strFileSize, strMsgReceiverType, strMsgPName,
                                            strMsgPId, strMsgGrpName, strMsgGrpId, DialogueLibCommonStaticData.obSessionStatus.strUserName,
                                            DialogueLibCommonStaticData.obSessionStatus.strMemberId, strComName,
                                            strLocComCode, strFeature, "out", strSenderId, strSent, (strAction == "usefile" || strAction == "resend" ? strMessageid : ""),
                                            strSendFileMessageDate, strData, strAction, strMessageid, strConversationName, strConversationId, strSelectedConversationName,
                                            strSetValue, strConversationType, 0, intAllowToSendMsg, blReply, blNewAttachment, strSendPersonCode, strSendGroupCode, "");

                                            if (evtSendMsg != null) evtSendMsg(obMsg, EventArgs.Empty);
                                            if (blDraftSend)
                                            {

                                                EventArgs eventArgs = null;
                                                if (intAllowToSendMsg == 0)
                                                {
                                                    eventArgs = new EventArgs();
                                                }
                                                if (evtRemoveDraft != null) evtRemoveDraft(obMsg, eventArgs);
                                            }

                                            // Children are built after evtSendMsg has already
                                            // received the parent, and are linked to it through
                                            // lstChildMessages and through strParentMessage
                                            // holding the parent's code.
                                            obMsg.lstChildMessages = new List<NewMessageDetails1>();
                                            List<NewMessageDetails1> lstChilds = obMsg.lstChildMessages;
                                            string strParentMsg = strMsgCode;

                                            // Lists are walked from the end; each child gets its
                                            // own timestamp code after a 1 ms sleep, an empty
                                            // strSenderId and the parent's code, and is announced
                                            // through evtMultipleSend.
                                            for (int i = strPersonCode.Length - 1; i >= 0; i--)
                                            {
                                                string strPCode = strPersonCode[i];

                                                if (!string.IsNullOrEmpty(strPCode))
                                                {
                                                    Thread.Sleep(1);
                                                    strMsgCode = DateTime.Now.ToString("yyyyMMddhhmmssfff");
                                                    strSenderId = "" ;
                                                    strMsgReceiverType = "Personal";
                                                    strMsgPId = strPCode;
                                                    strMsgPName = strPersonNames[i];
                                                    strMsgGrpName = "" ;
                                                    strMsgGrpId = "0";

                                                    obMsg = new NewMessageDetails1();

                                                    UpdateMessageDetails(obMsg, strMsgCode, strMsgDate, strSendMsg, strSendLink, strAttachment,
                                                    strSavedFileName, strFileName, strFileType, strFileSize, strMsgReceiverType, strMsgPName,
                                                    strMsgPId, strMsgGrpName, strMsgGrpId, DialogueLibCommonStaticData.obSessionStatus.strUserName,
                                                    DialogueLibCommonStaticData.obSessionStatus.strMemberId, strComName,
                                                    strLocComCode, strFeature, "out", strSenderId, strSent, (strAction == "usefile" || strAction == "resend" ? strMessageid : ""),
                                                    strSendFileMessageDate, strData, strAction, strMessageid, strConversationName, strConversationId, strSelectedConversationName,
                                                    strSetValue, strConversationType, 0, intAllowToSendMsg, blReply, blNewAttachment, "", "", strParentMsg);

                                                    lstChilds.Add(obMsg);

                                                    if (evtMultipleSend != null) evtMultipleSend(obMsg, null);
                                                }
                                            }

                                            // Groups follow the same pattern as persons, with the
                                            // person fields reset to "0" and empty.
                                            for (int i = strGroupCode.Length - 1; i >= 0; i--)
                                            {
                                                string strGroup = strGroupCode[i];

                                                if (!string.IsNullOrEmpty(strGroup))
                                                {
                                                    Thread.Sleep(1);
                                                    strSenderId = "";
                                                    strMsgReceiverType = "Group";
                                                    strMsgCode = DateTime.Now.ToString("yyyyMMddhhmmssfff");
                                                    strMsgPId = "0";
                                                    strMsgPName = "";
                                                    strMsgGrpName = strGroupNames[i];
                                                    strMsgGrpId = strGroup;

                                                    obMsg = new NewMessageDetails1();

                                                    UpdateMessageDetails(obMsg, strMsgCode, strMsgDate, strSendMsg, strSendLink, strAttachment,
                                                    strSavedFileName, strFileName, strFileType, strFileSize, strMsgReceiverType, strMsgPName,
                                                    strMsgPId, strMsgGrpName, strMsgGrpId, DialogueLibCommonStaticData.obSessionStatus.strUserName,
                                                    DialogueLibCommonStaticData.obSessionStatus.strMemberId, strComName,
                                                    strLocComCode, strFeature, "out", strSenderId, strSent, (strAction == "usefile" || strAction == "resend" ? strMessageid : ""),
                                                    strSendFileMessageDate, strData, strAction, strMessageid, strConversationName, strConversationId, strSelectedConversationName,
                                                    strSetValue, strConversationType, 0, intAllowToSendMsg, blReply, blNewAttachment, "", "", strParentMsg);


                                                    lstChilds.Add(obMsg);

                                                    if (evtMultipleSend != null) evtMultipleSend(obMsg, null);
                                                }
                                            }
                                        }
                                        
                                        strFilePath = null;
                                        // 1 tells the caller that the message objects were built
                                        // and handed out.
                                        intStatus = 1;
                                    }
                                    else
                                    {
                                        if (evtUpdateStatus != null) evtUpdateStatus("Community is not available to send message.", null);
                                    }

                                }
                                else
                                {
                                    // Status 2: the recipient gate refused the send, and the
                                    // localized alert is passed out through evtUpdateStatus.
                                    intStatus = 2;
                                    if (evtUpdateStatus != null) evtUpdateStatus(DialogueLibCommonStaticData.GetText("messageformpersonalert", ""), null);
                                }

                            }

                        }
                        else
                        {
                            if (evtUpdateStatus != null) evtUpdateStatus("Enter Conversation name or unselect conversation.", null);
                        }

                    }
                    else
                    {
                        if (evtUpdateStatus != null) evtUpdateStatus("Community is not available to send message.", null);
                    }


                }
                else
                {
                    if (evtUpdateStatus != null) evtUpdateStatus(DialogueLibCommonStaticData.GetText("messageformtextalert", ""), null);
                }
            }
            catch (Exception e)
            {
                // Exceptions are shown in a message box only when blDisplayException is set; the
                // method then returns the status reached so far.
                if (DialogueLibCommonStaticData.blDisplayException) System.Windows.MessageBox.Show(e.Message, "SubmitImg_MouseDown");
            }

            return intStatus;
        }

        /// <summary>
        /// Copies the given values onto obMsg by position and resets its display flags to fixed
        /// starting values. Many adjacent parameters are strings, so swapped arguments still
        /// compile; the callers in this class depend on the order shown.
        /// </summary>
        public void UpdateMessageDetails(NewMessageDetails1 obMsg, string strMsgCode, string strMsgDate, string strMsg, string strLink, string strAttachment,
            string strSavedFileName, string strFileName, string strFileType, string strFileSize, string strMessageReciverType, string strSenderPerson,
            string strSenderId, string strMsgGroupName, string strMsgGroupId, string strUserName, string strUserId, string strLocComName,
            string strLocComCode, String strFeature, string strInOut, string strSenderCode, string strMsgAuthor, String strSendFileMessageCode,
            String strSendFileMessageDate, string strData, string strAction, String strActionMessageId, string strConversationName,
            string strConversationId, string strSelectedConversatonName, string strSetValue, string strConversationType, int intDownload, int intDraft,
            bool blReply, bool isViewFileName, string strMultiplePerson, string strMultipleGroup, string strParentMessage)
        {
            try
            {
                obMsg.id = strMsgCode;
                obMsg.dt = strMsgDate;
                obMsg.tx = strMsg;
                obMsg.ul = strLink;


                obMsg.fl = strAttachment;
                obMsg.fn = strSavedFileName;
                obMsg.strOrignalFileName = strFileName;
                obMsg.ft = strFileType;
                obMsg.fs = strFileSize;

                obMsg.ty = strMessageReciverType;
                obMsg.pn = strSenderPerson;
                obMsg.ps = strSenderId;
                obMsg.gn = strMsgGroupName;
                obMsg.gr = strMsgGroupId;
                obMsg.an = strUserName;
                obMsg.au = strUserId;

                obMsg.cn = strLocComName;
                // The community code is stored twice, in co and in strCommunityCode; sendMessage
                // reads strCommunityCode for the "ref" field.
                obMsg.co = strLocComCode;
                obMsg.strCommunityCode = strLocComCode;

                obMsg.strFeature = strFeature;

                obMsg.io = strInOut;
                obMsg.st = strSetValue;
                obMsg.vn = strSelectedConversatonName;
                obMsg.name = strConversationName;
                obMsg.cv = strConversationId;
                obMsg.ct = strConversationType;

                obMsg.strSenderCode = strSenderCode;
                obMsg.strAuthor = strMsgAuthor;

                obMsg.strSendFileMessageCode = strSendFileMessageCode;
                obMsg.strSendFileMessageDate = strSendFileMessageDate;

                obMsg.strData = strData;
                obMsg.strAction = strAction;
                obMsg.strActionMessageId = strActionMessageId;
                obMsg.intDownload = intDownload;

                // intMsgStatus starts at intDraft: SendMessageQueue passes intAllowToSendMsg (0 or
                // 1) and SendManualMessage passes 1, both below the 2 at which the workers stop
                // sending.
                obMsg.intMsgStatus = intDraft;
                obMsg.blReply = blReply;
                obMsg.isVisible = true;
                obMsg.intActionColor = 1;
                obMsg.intReplyColor = 1;
                obMsg.blReply = blReply;
                obMsg.blActionVisiblity = false;
                obMsg.blFooterVisiblity = false;
                obMsg.blHeaderVisiblity = false;
                obMsg.blCancel = false;
                obMsg.blDownloadImage = true;
                obMsg.blProgress = false;
                obMsg.blViewFile = false;
                // isViewFileName takes the bool the caller gives; SendMessageQueue passes
                // blNewAttachment here.
                obMsg.isViewFileName = isViewFileName;
                obMsg.isOnlyMesssage = true;
                obMsg.strMultiplePerson = strMultiplePerson;
                obMsg.strMultipleGroup = strMultipleGroup;
                obMsg.strParentMessage = strParentMessage;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        string ReplaceSpecialCharToAscii(String strOrgnalString, string[] strArrSpChar, String[] strArrAscii)
        {
            try
            {
                if (strArrSpChar.Length == strArrAscii.Length)
                {
                    for (int i = 0; i < strArrSpChar.Length; i++)
                    {
                        strOrgnalString = strOrgnalString.Replace(strArrSpChar[i], "%" + strArrAscii[i]);
                    }
                }
                return strOrgnalString;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Builds a plain personal text message to one recipient and raises evtSendManualMesage
        /// with it; it does not add the message to a queue itself. Through the positional arguments
        /// the recipient id lands in ps and in strSenderCode, and with ty "Personal", no multiple
        /// list and action "new", sendMessage would send it as the person field. The conversation
        /// id is "none", set is "1", and intMsgStatus starts at 1.
        /// </summary>
        public void SendManualMessage(string strMessageText, string strURL, string strRecipientName, string strRecipientId,
            string strCommunityName, string strCommunityId)
        {
            try
            {
                NewMessageDetails1 messageDetails = new NewMessageDetails1();
                
                // The timestamp is the message id and therefore the verify code that sendMessage
                // sends.
                string strMsgCode = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                // MMM uses the current culture's month abbreviation, unlike the strMonth table
                // used in SendMessageQueue.
                string strMsgDate = DateTime.Now.ToString("dd-MMM-yy HH:mm");

                UpdateMessageDetails(messageDetails, strMsgCode, strMsgDate, strMessageText, strURL, "No", "", "", "", "",
                "Personal", strRecipientName, strRecipientId, "", "none", DialogueLibCommonStaticData.obSessionStatus.strUserName,
                DialogueLibCommonStaticData.obSessionStatus.strMemberId, strCommunityName, strCommunityId,
                "", "out", strRecipientId, "no", "", "", "", "new", "", "", "none", "", "1", "none", 0, 1, false, false, "", "", "");

                if (evtSendManualMesage != null) evtSendManualMesage(messageDetails, EventArgs.Empty);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}
