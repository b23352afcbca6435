/*
 * Uploads a file through a server queue, then keeps announcing the uploaded file to each peer
 * session member until that member acknowledges it. AddInQueue gives the queue an encrypted upload
 * job and keeps the file in lstBeforeUpload. The queue's progress and result events find that file
 * by matching its id. A successful result replaces the file id with the server's id, adds an
 * AcknowledgementData to each member's lstAfterUploadFiles and starts ProcessQueue. Per member,
 * blFileUQRunning lets one sender thread run at a time; it resends over UDP every ten seconds
 * until GotFileDetails flags the item, then moves on to the member's next item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using System.IO;
using GalveLio.Data;
using GalveLio.Logic;
using Concentus.Structs;
using System.Windows.Documents;
using Microsoft.Win32;

namespace JiveLib
{
    public class FileSendingLogicThroughAPI
    {
        JiveLogic client;
        ClsNonSingltionQueueLogic obQueueLogic;
        /// <summary>
        /// Every sending loop waits on this event once per round, so resetting it holds all resends
        /// until it is set again.
        /// </summary>
        public ManualResetEvent obPauseEvent;
        /// <summary>
        /// Files stay here from AddInQueue until the queue reports a result; the queue events find
        /// them by comparing obFileDetails.id with the queue object id.
        /// </summary>
        private List<file> lstBeforeUpload = null;//List whose status is now sent
        JiveLibCommonFunction obCommonFun = null;
        WebServiceAPI obWebServiceAPI = null;
        Dispatcher dispatcher = null;

        #region Constructor

        /// <summary>
        /// Builds a per-session working folder (strJiveDir + session id + "\") with a QTemp
        /// subfolder, and puts the debug log inside it before the queue is created and subscribed.
        /// </summary>
        public FileSendingLogicThroughAPI(JiveLogic client, Dispatcher dispatcher,ManualResetEvent obPauseEvent)
        {
            this.dispatcher = dispatcher;
            this.client = client;
            this.obPauseEvent = obPauseEvent;
            obCommonFun = JiveLibCommonFunction.GetInstance();
            obWebServiceAPI = new WebServiceAPI();
            this.lstBeforeUpload = new List<file>();
            string userDirectory = JiveLibData.strJiveDir + client.strPeerSessionId + "\\";
            obCommonFun.CreateDirectory(userDirectory);
            string userQueueDir = userDirectory + "QTemp\\";
            obCommonFun.CreateDirectory(userQueueDir);
            client.strLogFile = userDirectory + client.strPeerSessionId + "_debuglog.txt";

            obQueueLogic = new ClsNonSingltionQueueLogic(userDirectory, userQueueDir, client.strBaseAPIURL, false, false);
            obQueueLogic.evtOperationResult += ObQueueLogic_evtOperationResult;
            obQueueLogic.evtProgress += ObQueueLogic_evtProgress;

        }


        /// <summary>
        /// Drops the held references for teardown. The queue event subscriptions are left in place,
        /// and any exception is only written to the console.
        /// </summary>
        public void NullEvent()
        {
            try
            {
                if (lstBeforeUpload != null)
                    lstBeforeUpload.Clear();
                lstBeforeUpload = null;
                client = null;
                obWebServiceAPI = null;
                obQueueLogic = null;
                dispatcher = null;
                obPauseEvent = null;
            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }
        }
        #endregion

        #region events
        object obLockStartQueue = new object();
        
        /// <summary>
        /// Queue progress is applied on the dispatcher thread, because the matched file object is
        /// presumably bound to the UI.
        /// </summary>
        private void ObQueueLogic_evtProgress(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is ClsHeaderQueue)
                {
                    ClsHeaderQueue obClsHeaderQueue = sender as ClsHeaderQueue;

                    dispatcher.Invoke(delegate
                    {
                        try
                        {
                            //msg
                            file objMsg = lstBeforeUpload.Find(k => k.obFileDetails.id == obClsHeaderQueue.strObjectId);
                            if (objMsg != null && objMsg.obMessagDt != null)
                            {
                                // The queue's value is doubled, so a reported 30 shows as 60; the
                                // result handler later sets 100.
                                objMsg.progress = (obClsHeaderQueue.intFileProgress * 2);
                            }

                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }

                    });
                }
            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }
        }

        /// <summary>
        /// The response is parsed without the dispatcher. A missing "status" or "id" key throws
        /// KeyNotFoundException, which the outer catch writes to the console.
        /// </summary>
        private void ObQueueLogic_evtOperationResult(object sender, ClsQResultArgs e)
        {
            try
            {
                if (e != null && !String.IsNullOrEmpty(e.strResult))
                {
                    #region no need to use dispatcher
                    Dictionary<string, Object> dictionary = obWebServiceAPI.GetServiceResponse1(e.strResult);

                    if (dictionary["status"].ToString() == "1")
                    {
                        //Next in Queue


                        file objMsg = lstBeforeUpload.Find(k => k.obFileDetails.id == e.objClsHeaderQueue.strObjectId);
                        if (objMsg != null && objMsg.obMessagDt != null)
                        {
                            // Status 2 marks success and status 3 marks failure; an image also
                            // becomes viewable here.
                            objMsg.obMessagDt.intMsgStatus = 2;
                            objMsg.progress = 100;
                            if (objMsg.obMessagDt.ft == "Image")
                                objMsg.obMessagDt.blViewFile = true;
                            objMsg.obMessagDt.intDownload = 1;

                            // The file is removed before its id changes, so later progress or
                            // result events for the old id no longer match it.
                            lstBeforeUpload.Remove(objMsg);

                            // After this, the file carries the server's id, and GotFileDetails
                            // must be called with that new id to match it.
                            objMsg.obFileDetails.id = dictionary["id"].ToString();

                            // One instance is added to every member's list, so its
                            // isGotRecievedAll flag is shared by all those members.
                            AcknowledgementData objAcknowledgement = new AcknowledgementData();
                            objAcknowledgement.obFileDetails = objMsg.obFileDetails;
                            foreach (FileProgress obFilePeer in objMsg.lstFileProgress)
                            {
                                if (obFilePeer.peerSessionMember.lstAfterUploadFiles == null)
                                {
                                    obFilePeer.peerSessionMember.lstAfterUploadFiles = new List<AcknowledgementData>();
                                }
                                // The event is created here because ProcessQueue(member) resets it
                                // and the sending loop waits on it.
                                if (obFilePeer.peerSessionMember.obSendStartedEvent == null)
                                    obFilePeer.peerSessionMember.obSendStartedEvent = new ManualResetEvent(false);
                                obFilePeer.peerSessionMember.lstAfterUploadFiles.Add(objAcknowledgement);
                            }

                            ProcessQueue();
                        }

                    }
                    else
                    {
                        file objMsg = lstBeforeUpload.Find(k => k.obFileDetails.id == e.objClsHeaderQueue.strObjectId);
                        if (objMsg != null && objMsg.obMessagDt != null)
                        {
                            objMsg.obMessagDt.intMsgStatus = 3;
                            objMsg.progress = 100;
                            lstBeforeUpload.Remove(objMsg);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }
        }


        #endregion

        #region Addtoqueue

        /// <summary>
        /// Does nothing if the file path does not exist on disk. The job is encrypted with the peer
        /// session key and uses the same id for the object and for verification, so result events
        /// can be matched back.
        /// </summary>
        public void AddInQueue(file obFileDetails)
        {
            try
            {
                if (File.Exists(obFileDetails.path))
                {
                    string strUniqueId = obFileDetails.obFileDetails.id;

                    ClsHeaderQueue obHeaderQueue = new ClsHeaderQueue();
                    obHeaderQueue.intAttempt = 0;
                    obHeaderQueue.isFileUploading = true;
                    obHeaderQueue.strFilePath = obFileDetails.path;
                    obHeaderQueue.strObjectId = strUniqueId;
                    obHeaderQueue.strObjType = "file";
                    obHeaderQueue.strStatus = "queue";
                    obHeaderQueue.strVerifyId = strUniqueId;        //this should be same as our objectid 
                    obHeaderQueue.isEncrypt = true;
                    obHeaderQueue.strPassword = client.strPeerSessionKey;
                    obHeaderQueue.strFileName = obFileDetails.obFileDetails.name;
                    obHeaderQueue.strFileSize = obFileDetails.obFileDetails.size;
                    obHeaderQueue.strFileType = obFileDetails.obFileDetails.type;

                    Dictionary<string, string> objHashReqData = new Dictionary<string, string>();
                    // The request goes to the "newfile" API as an "add" operation, with the verify
                    // id, the meeting (session id) and the sender's own id as form data.
                    obHeaderQueue.strApiName = "newfile";
                    obHeaderQueue.strOperation = "add";
                    objHashReqData.Add("verify", strUniqueId);
                    objHashReqData.Add("meeting", client.strPeerSessionId);
                    objHashReqData.Add("ref", client.obOwnDetails.id);
                    obHeaderQueue.objHashMapData = objHashReqData;
                    obQueueLogic.handleObject(obHeaderQueue);
                    obQueueLogic.StartQueue();
                    // The file is added to the list only after the queue has been started.
                    lstBeforeUpload.Add(obFileDetails);

                
                }

            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }


        }
        #endregion

        #region sendFile
        /// <summary>
        /// The lock covers only the creation of the background thread. The loop over all members
        /// runs afterwards, outside the lock.
        /// </summary>
        private void ProcessQueue()
        {
            Monitor.Enter(obLockStartQueue);
            try
            {
                new Thread(() =>
                {
                    try
                    {
                        foreach (PeerSessionMemberData obMember in client.lstPeerSessionMembers)
                        {
                            ProcessQueue(obMember);
                        }
                    }
                    catch (Exception EX)
                    {
                        Console.WriteLine(EX.StackTrace);
                    }
                }) { IsBackground = true }.Start();
            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockStartQueue);
            }
        }

        /// <summary>
        /// Starts one item only when the meeting is not closing, no sender is running for this
        /// member, and the list has something in it. The oldest item (index 0) goes first.
        /// </summary>
        private void ProcessQueue(PeerSessionMemberData obMember)
        {
            try
            {
                if (!client.isClosingMeeting && !obMember.blFileUQRunning && obMember.lstAfterUploadFiles != null && obMember.lstAfterUploadFiles.Count > 0)
                {
                    obMember.blFileUQRunning = true;
                    AcknowledgementData obAckDt = obMember.lstAfterUploadFiles[0];
                    // The event is reset so a Set left over from a previous item cannot end the
                    // first wait early.
                    obMember.obSendStartedEvent.Reset();
                    InitiateFileSending(obAckDt, obMember);
                }

            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }
        }

        public void InitiateFileSending(AcknowledgementData obAckDt, PeerSessionMemberData obMember)
        {
            try
            {
                Thread obThreadProcess1 = new Thread(() =>
                {
                    try
                    {
                        // Each round increases the attempt count by one and sends once. With no
                        // acknowledgement, sends happen at about 0 s, 10 s, 20 s, and so on.
                        while (!client.isClosingMeeting && !obAckDt.isGotRecievedAll)
                        {
                            //send udp here
                            if (obAckDt.obFileDetails != null)
                            {
                                obAckDt.obFileDetails.attempt = obAckDt.obFileDetails.attempt + 1;
                                client.SendMessageThroughServerUDP(obAckDt.obFileDetails, obMember, "file");
                            }
                            // Waits at most ten seconds. GotFileDetails sets the event to end the
                            // wait at once, and the loop then exits because the flag is true.
                            obMember.obSendStartedEvent.WaitOne(10000, true);//Block till get message from server of acknowledgement
                            // Blocks indefinitely while the shared pause event is reset.
                            obPauseEvent.WaitOne();
                        }
                    }
                    catch (Exception EX)
                    {
                        Console.WriteLine(EX.StackTrace);
                    }
                    finally
                    {
                        // If the meeting is closing, blFileUQRunning stays true and the item stays
                        // in the list, so nothing further starts for this member.
                        if (!client.isClosingMeeting && obAckDt.isGotRecievedAll)
                        {
                            obMember.lstAfterUploadFiles.Remove(obAckDt);
                            obMember.blFileUQRunning = false;
                            //Process Next Queue
                            ProcessQueue(obMember);
                        }
                    }

                });
                // The thread is registered with the client before it starts.
                client.AddThread(obThreadProcess1);
                obThreadProcess1.IsBackground = true;
                obThreadProcess1.Start();
            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }
        }

        /// <summary>
        /// Matches on the server id set by the result handler. Setting the flag and then the event
        /// ends the member's resend loop within the current wait.
        /// </summary>
        public void GotFileDetails(string strFileId, PeerSessionMemberData obMember)
        {
            try
            {
                if (obMember.lstAfterUploadFiles != null && obMember.lstAfterUploadFiles.Count > 0)
                {
                    var findItem = obMember.lstAfterUploadFiles.Find(k => k.obFileDetails != null && k.obFileDetails.id == strFileId);
                    if (findItem != null)
                    {
                        findItem.isGotRecievedAll = true;
                        obMember.obSendStartedEvent.Set();
                    }
                }
            }
            catch (Exception EX)
            {
                Console.WriteLine(EX.StackTrace);
            }
        }

        #endregion
    }

}
