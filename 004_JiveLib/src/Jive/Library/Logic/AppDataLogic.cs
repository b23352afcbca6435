/*
 * Queues outgoing app-data messages and delivers them one at a time to a chosen peer, waiting for
 * an acknowledgement before the next. A public SendAppData call enqueues an item and starts a
 * background sender. The sender claims the running flag, sends the head of the queue, and starts a
 * waiter thread. The waiter resends on a timer until the id is acknowledged or retries run out,
 * then dequeues the item and starts the next. For incoming data, GetAppData replies with an
 * "ackappdata" notification and passes the data to IJiveAddData. GetAppDataAck clears the pending
 * id, which releases the waiter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JiveLib.Jive.CommunicationProtocol.DataStructure;

namespace JiveLib.Jive.Library.Logic
{
    interface IAddData
    {
        void GetAppData(appdata obAppdata);
        void GetAppDataAck(string strAppDataAckId);
    }

    public class AppDataLogic : IAddData
    {
        /// <summary>
        /// isRunning is true while one item is in flight; obRunningLock guards it, obLockAppData
        /// guards lstAppData, and obAckLock guards client.lstAppDataAck.
        /// </summary>
        bool isRunning = false;
        List<queueappdata> lstAppData = null;
        object obLockAppData = null;
        object obRunningLock = null;
        object obAckLock = null;

        JiveLogic client = null;
        IJiveAddData obIJiveAddData = null;

        public AppDataLogic(JiveLogic client,IJiveAddData obIJiveAddData)
        {
            this.client = client;
            this.obIJiveAddData = obIJiveAddData;
            obLockAppData = new object();
            obRunningLock = new object();
            obAckLock = new object();
            lstAppData = new List<queueappdata>();
        }

        #region Null Event
        /// <summary>
        /// Releases the queue and references; after this, the other methods here hit null
        /// references and only log them.
        /// </summary>
        public void NullEvent()
        {
            try
            {
                lstAppData.Clear();
                lstAppData = null;
                client = null;
                obIJiveAddData = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Must run before anything is sent, since the ack helpers and SendAppData read
        /// client.lstAppDataAck; it also registers this instance as the client's IAddData.
        /// </summary>
        public void UpdateInterface()
        {
            try
            {
                client.lstAppDataAck = new List<string>();
                client.obIAddData = this;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region General Method
        bool GetRunning()
        {
            lock (obRunningLock)
                return isRunning;
        }

        void SetRunning(bool running)
        {
            lock (obRunningLock)
                isRunning = running;
        }

        /// <summary>
        /// Check and set happen under one lock, so two sender threads that both passed SendData's
        /// first check cannot both claim the queue.
        /// </summary>
        bool TrySetRunning()
        {
            lock (obRunningLock)
            {
                if (isRunning)
                    return false;
                isRunning = true;
                return true;
            }
        }

        /// <summary>
        /// The finally block releases the lock even after the return; the trailing false is reached
        /// only if Contains throws.
        /// </summary>
        bool IsAckIdAvailable(string strId)
        {
            Monitor.Enter(obAckLock);
            try
            {
                return client.lstAppDataAck.Contains(strId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obAckLock);
            }
            return false;
        }

        void AddAckId(string strId)
        {
            Monitor.Enter(obAckLock);
            try
            {
                client.lstAppDataAck.Add(strId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obAckLock);
            }
        }

        bool RemoveAckId(string strId)
        {
            Monitor.Enter(obAckLock);
            try
            {
                return client.lstAppDataAck.Remove(strId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obAckLock);
            }
            return false;
        }

        /// <summary>
        /// Stamps the sender's own connection id and the current session id, then appends, so items
        /// go out in FIFO order.
        /// </summary>
        void AddAppData(string strId, string strName, Dictionary<string, string> dicData, PeerSessionMemberData obRecipent)
        {
            Monitor.Enter(obLockAppData);
            try
            {
                appdata obAppData = new appdata(){connectionid = this.client.obOwnDetails.id,meetingid = this.client.strPeerSessionId,id =  strId, name = strName, data = dicData};
                queueappdata obQueueappdata = new queueappdata(){id = strId, obAppData = obAppData,recipient  = obRecipent};
                lstAppData.Add(obQueueappdata);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockAppData);
            }
        }

        /// <summary>
        /// Looks up the first item with this id, then removes that exact object; returns false when
        /// no item matches.
        /// </summary>
        bool RemoveAppData(string strId)
        {
            bool isSuccess = false;
            try
            {
                queueappdata obQueueAppData = GetAppDataData(strId);
                if(obQueueAppData != null)
                    isSuccess = RemoveAppData(obQueueAppData);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return isSuccess;
        }

        bool RemoveAppData(queueappdata obAppData)
        {
            bool isSuccess = false;
            Monitor.Enter(obLockAppData);
            try
            {
                isSuccess = lstAppData.Remove(obAppData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockAppData);
            }
            return isSuccess;
        }

        bool RemoveAppData(int index)
        {
            bool isSuccess = false;
            Monitor.Enter(obLockAppData);
            try
            {
                if (lstAppData.Count > index)
                {
                    isSuccess = true;
                    lstAppData.RemoveAt(index);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockAppData);
            }
            return isSuccess;
        }

        queueappdata GetAppDataData(string strId)
        {
            queueappdata obData = null;
            Monitor.Enter(obLockAppData);
            try
            {
                obData = lstAppData.Find(k => k.id == strId);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockAppData);
            }
            return obData;
        }

        /// <summary>
        /// An out-of-range index throws inside the try, which is logged, and null is returned;
        /// SendData checks for that null.
        /// </summary>
        queueappdata GetAppDataData(int index)
        {
            queueappdata obData = null;
            Monitor.Enter(obLockAppData);
            try
            {
                obData = lstAppData[index];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockAppData);
            }
            return obData;
        }

        /// <summary>
        /// Returns -1 only if reading the count throws; callers test "&gt; 0", so that case counts
        /// as an empty queue.
        /// </summary>
        int GetAppDataCount()
        {
            Monitor.Enter(obLockAppData);
            try
            {
                return lstAppData.Count;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockAppData);
            }
            return -1;
        }

#endregion

        #region Private Methods

        //Send App Data to reciepent, currently only one reciepent
        public void SendAppData(string strId, string strName, Dictionary<string, string> dicData, PeerSessionMemberData obRecipent)
        {
            try
            {
                // If a sender is already running, the new item waits; the running sender's
                // completion calls SendData again and picks it up.
                AddAppData(strId,strName,dicData,obRecipent);
                SendData();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        void SendData()
        {
            try
            {
                // A cheap pre-check to avoid spawning a thread; the thread checks again because
                // the state can change before it runs.
                if (!client.isClosingMeeting && !GetRunning() && GetAppDataCount() > 0)
                {
                    Thread obDataSendThread = new Thread(() =>
                    {
                        try
                        {
                            if (!client.isClosingMeeting && GetAppDataCount() > 0 && TrySetRunning())
                            {
                                // Always the head of the queue, so one slow item holds back the
                                // ones behind it.
                                queueappdata obFileSendData = GetAppDataData(0);
                                if (obFileSendData == null)
                                    SetRunning(false);
                                else if (!SendAppData(obFileSendData, true) && !IsAckIdAvailable(obFileSendData.id))
                                {
                                    // Reached when there is no recipient or sending threw, and no
                                    // waiter owns the item, so this thread drops it and moves on.
                                    RemoveAppData(obFileSendData);
                                    SetRunning(false);
                                    SendData();
                                }
                            }
                        }

                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    });
                    obDataSendThread.IsBackground = true;
                    obDataSendThread.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// With isRequiredWait, the id is registered and the waiter started before the message goes
        /// out, so a fast ack still finds the id to remove; returns false only for a null recipient
        /// or an exception.
        /// </summary>
        bool SendAppData(queueappdata obData, bool isRequiredWait)
        {
            try
            {
                PeerSessionMemberData obMember = obData.recipient;
                if (obMember != null)
                {
                    if (isRequiredWait)
                    {
                        client.lstAppDataAck.Add(obData.id);
                        WaitForAckAppData(obData);
                    }
                    client.SendMessageThroughServerTCP(obData.obAppData, obMember);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Polls every 500 ms; every 10 polls (about 5 s) it resends without starting another
        /// waiter, and j counts the resends.
        /// </summary>
        public void WaitForAckAppData(queueappdata obQueueAppData)
        {
            try
            {
                Thread obDataSendThread = new Thread(new ParameterizedThreadStart((sender) =>
                    {
                        try
                        {
                            queueappdata obAppData = sender as queueappdata;
                            int i = 0;
                            int j = 0;
                            // Ends when the meeting is closing, when GetAppDataAck removes the id,
                            // or after the fifth resend sets j to 5, about 25 s after the first
                            // send.
                            while (!client.isClosingMeeting && IsAckIdAvailable(obAppData.id) && !(j > 4))
                            {
                                client.Sleep(500);
                                i++;
                                if (i == 10)
                                {
                                    bool isSuccess = SendAppData(obAppData, false);
                                    if (!isSuccess)
                                    {
                                        // A failed resend drops the pending id, which ends the
                                        // loop and lets the queue move on.
                                        RemoveAckId(obAppData.id);
                                    }
                                    i = 0; j++;
                                }
                            }
                            // Retries are used up, so stop waiting for this ack.
                            if (j > 4 && IsAckIdAvailable(obAppData.id))
                            {
                                RemoveAckId(obAppData.id);
                            }
                            // Whether acknowledged or abandoned, the item leaves the queue and the
                            // next send starts; while the meeting is closing, the item stays
                            // queued and the running flag stays set.
                            if (!client.isClosingMeeting && !IsAckIdAvailable(obAppData.id))
                            {
                                RemoveAppData(obAppData);
                                SetRunning(false);
                                SendData();
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));
                obDataSendThread.IsBackground = true;
                obDataSendThread.Start(obQueueAppData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on its own background thread; a sender not found by connectionid gets no ack, and
        /// its data is not forwarded.
        /// </summary>
        void SendAppDataAck(appdata obAppData)
        {
            try
            {
                Thread obDataSendThread = new Thread(new ParameterizedThreadStart((sender) =>
                {
                    try
                    {
                        if (sender != null && sender is appdata)
                        {
                            appdata apptempdata = sender as appdata;
                            PeerSessionMemberData obMember = client.GetPeerSessionMember(apptempdata.connectionid);
                            if (obMember != null)
                            {
                                notification notify = new notification()
                                {
                                    action = "ackappdata",
                                    connectionid = client.obOwnDetails.id,
                                    data = apptempdata.id
                                };
                                // The ack carries the received message id, which the sender's
                                // GetAppDataAck removes from its pending list.
                                client.SendMessageThroughServerTCP(notify, obMember);
                                if (obIJiveAddData != null)
                                    obIJiveAddData.GetAppData(apptempdata);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
                obDataSendThread.IsBackground = true;
                obDataSendThread.Start(obAppData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void GetAppData(appdata obAppdata)
        {
            try
            {
                // Returns at once; the ack and the hand-off to IJiveAddData happen on another
                // thread.
                SendAppDataAck(obAppdata);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        public void GetAppDataAck(string strAppDataAckId)
        {
            try
            {
                // Ends the waiting loop for the matching item; an unknown id is ignored because
                // Remove returns false.
                RemoveAckId(strAppDataAckId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
