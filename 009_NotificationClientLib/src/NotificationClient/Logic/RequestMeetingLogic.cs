/*
 * Queues meeting-request records and hands them, oldest first, to evtSendRequestMeetingData on a
 * background worker, raising the front record again after each eighth one-second wait until it is
 * removed from the queue. AddNewRequestMeeting appends under obLockRMQ and then calls
 * StartSendingRequestMeeting, which on its own thread tests and sets isRMSending under
 * obLockSendingRM, so a new worker starts only while none is flagged as running. The worker clears
 * the flag under the same lock when it ends, and restarts if records remain. A separate list with
 * its own lock, obLockRMAck, offers the same add, find, remove and count operations, plus an add
 * that skips duplicate ids. Failures are caught where they occur and only their stack traces are
 * printed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NotificationClientLib.NotificationClient.Data;

namespace NotificationClientLib.NotificationClient.Logic
{
    /// <summary>
    /// Usable as soon as it is constructed: the constructor creates both lists and all three locks,
    /// and this class never replaces them.
    /// </summary>
    public class RequestMeetingLogic
    {
        /// <summary>
        /// The front record (index 0) is the one the worker is sending and waiting on. The field is
        /// public, but the methods here touch it only while holding obLockRMQ.
        /// </summary>
        public List<RequestMeetingData> requestmeetingsQueue = null;
        /// <summary>
        /// Kept under obLockRMAck, apart from the queue, so the sending worker never waits on it.
        /// </summary>
        public List<RequestMeetingData> requestmeetingsAck = null;

        /// <summary>
        /// obLockRMQ guards requestmeetingsQueue, obLockRMAck guards requestmeetingsAck, and
        /// obLockSendingRM covers every read and write of isRMSending.
        /// </summary>
        private Object obLockRMQ = null;
        private Object obLockRMAck = null;
        private Object obLockSendingRM = null;

        /// <summary>
        /// Handlers run on the worker thread, once for the first send of a record and once for each
        /// resend. The field is read again before each raise, so a handler attached during sending
        /// is called from the next raise on.
        /// </summary>
        public event EventHandler<RequestMeetingData> evtSendRequestMeetingData;

        /// <summary>
        /// Read and written only while obLockSendingRM is held, both where a worker is started and
        /// where it finishes.
        /// </summary>
        private bool isRMSending = false;

        public RequestMeetingLogic()
        {
            requestmeetingsQueue = new List<RequestMeetingData>();
            requestmeetingsAck = new List<RequestMeetingData>();
            this.obLockRMQ = new Object();
            this.obLockRMAck = new Object();
            this.obLockSendingRM = new Object();
        }

        /// <summary>
        /// Never blocks the caller: the flag check runs on a new background thread, and a call made
        /// while a worker is flagged as running, or while the queue is empty, ends without effect.
        /// </summary>
        public void StartSendingRequestMeeting()
        {
            try
            {
                Thread thSendRequestMeeting = new Thread(() =>
                {
                    // Holding the lock makes the test and set of isRMSending atomic, so two racing
                    // calls cannot both start a worker.
                    Monitor.Enter(this.obLockSendingRM);

                    try
                    {
                        if (isRMSending == false && GetRequestMeetingCount() > 0)
                        {
                            // Set before the worker thread is created, so a start request that
                            // arrives before the worker runs already sees it.
                            isRMSending = true;
                            Thread thSendRequestMeetingQueue = new Thread(() =>
                            {
                                try
                                {
                                    // Counts one-second waits while the same record stays at the
                                    // front of the queue.
                                    int nRetry = 0;
                                    // Keeps going while any record is queued; the worker itself
                                    // never removes records, so it moves on only after some caller
                                    // removes the front record or clears the queue.
                                    while (GetRequestMeetingCount() > 0)
                                    {
                                        // A null here means the queue emptied since the count
                                        // check, and the pass is skipped without raising the
                                        // event.
                                        RequestMeetingData obRequestMeeting = GetRequestMeeting(0);
                                        if (obRequestMeeting != null)
                                        {
                                            if (this.evtSendRequestMeetingData != null)
                                                this.evtSendRequestMeetingData(this, obRequestMeeting);
                                            // Waits one second before checking whether the front
                                            // record has been removed.
                                            Thread.Sleep(1000);
                                            // Waits as long as the front record has the same id as
                                            // the one just raised; removing it, clearing the
                                            // queue, or a different id reaching the front ends the
                                            // wait, and the outer loop raises the new front.
                                            // String == compares the ids by content, so a distinct
                                            // object with an equal id also keeps the wait going.
                                            for (RequestMeetingData stickerQ = GetRequestMeeting(0); (GetRequestMeetingCount() > 0) && (stickerQ != null) && (stickerQ.id == obRequestMeeting.id); stickerQ = GetRequestMeeting(0))
                                            {
                                                nRetry++;
                                                Thread.Sleep(1000);
                                                // Example: starting from 0, the eighth wait here
                                                // makes nRetry 8, so the record is raised again
                                                // roughly nine seconds after its first send (one
                                                // second before the loop, eight inside it), and the
                                                // counter returns to 0.
                                                if (nRetry == 8)
                                                {
                                                    if (this.evtSendRequestMeetingData != null)
                                                        this.evtSendRequestMeetingData(this, obRequestMeeting);
                                                    nRetry = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)     
                                {
                                    // Reached when a handler or a queue call throws; the worker's
                                    // loop is abandoned and the finally below decides whether to
                                    // start another.
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    // Clearing the flag under the starter's lock means a
                                    // concurrent start either sees the flag still set and does
                                    // nothing, or sees it cleared and proceeds.
                                    lock (this.obLockSendingRM)
                                    {
                                        isRMSending = false;
                                    }
                                    // Re-checked after the flag is cleared, because a record added
                                    // while the flag was set started nothing; this call sends it,
                                    // and also resumes after a handler exception left records
                                    // behind.
                                    if (GetRequestMeetingCount() > 0)
                                        this.StartSendingRequestMeeting();
                                }
                            });
                            // A background thread, so a pending queue does not keep the process
                            // running.
                            thSendRequestMeetingQueue.IsBackground = true;
                            thSendRequestMeetingQueue.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Released in finally so that a failure during the check cannot leave
                        // obLockSendingRM held and stall every later start.
                        Monitor.Exit(this.obLockSendingRM);
                    }
                });

                thSendRequestMeeting.IsBackground = true;
                thSendRequestMeeting.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a RequestMeetingData from the four arguments as given, with no checks for null or
        /// empty, and queues it through the overload below.
        /// </summary>
        public void AddNewRequestMeeting(String id, String initiatorid, String initiatordeviceid, String recipientid)
        {
            try
            {
                RequestMeetingData obRequestMeeting = new RequestMeetingData
                {
                    id = id,
                    initiatorid = initiatorid,
                    initiatordeviceid = initiatordeviceid,
                    recipientid = recipientid
                };
                this.AddNewRequestMeeting(obRequestMeeting);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Appends at the end, so records go out in insertion order; a record with an id already
        /// queued is added again.
        /// </summary>
        public void AddNewRequestMeeting(RequestMeetingData obRequestMeeting)
        {
            Monitor.Enter(this.obLockRMQ);

            try
            {
                this.requestmeetingsQueue.Add(obRequestMeeting);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMQ);

                // Runs after obLockRMQ is released, so the starter thread's count check never
                // waits on this caller, and it runs even if Add threw.
                this.StartSendingRequestMeeting();
            }
        }

        /// <summary>
        /// Matches by reference, because RequestMeetingData does not override Equals; this removal
        /// is what releases a worker waiting on the front record.
        /// </summary>
        public void RemoveRequestMeeting(RequestMeetingData obRequestMeeting)
        {
            Monitor.Enter(this.obLockRMQ);

            try
            {
                this.requestmeetingsQueue.Remove(obRequestMeeting);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMQ);
            }
        }

        /// <summary>
        /// An index outside the queue throws in RemoveAt; the exception is caught and logged, and
        /// the queue stays as it was.
        /// </summary>
        public void RemoveRequestMeeting(int index)
        {
            Monitor.Enter(this.obLockRMQ);

            try
            {
                this.requestmeetingsQueue.RemoveAt(index);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMQ);
            }
        }

        /// <summary>
        /// Looks up the first record with this id, then removes that object under a second lock
        /// acquisition; if another thread removed it in between, nothing happens. With repeated ids
        /// only the first is removed.
        /// </summary>
        public void RemoveRequestMeeting(String strId)
        {
            try
            {
                RequestMeetingData rm = this.GetRequestMeeting(strId);
                if (rm != null)
                {
                    this.RemoveRequestMeeting(rm);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Clearing ends a running worker, since its waiting and outer loops both stop at a count
        /// of zero.
        /// </summary>
        public void ClearRequestMeeting()
        {
            Monitor.Enter(this.obLockRMQ);

            try
            {
                this.requestmeetingsQueue.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMQ);
            }
        }

        /// <summary>
        /// Returns the first record whose id matches, or null; String.Equals treats null and null
        /// as equal, so a null id can match.
        /// </summary>
        public RequestMeetingData GetRequestMeeting(String id)
        {
            RequestMeetingData ret = null;
            Monitor.Enter(this.obLockRMQ);

            try
            {
                ret = this.requestmeetingsQueue.Find(k => String.Equals(k.id, id));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMQ);
            }

            return ret;
        }

        /// <summary>
        /// Returns null rather than throwing when index is at or past the end, which lets the
        /// worker tolerate a queue that emptied between calls. A negative index throws inside the
        /// try and also returns null.
        /// </summary>
        public RequestMeetingData GetRequestMeeting(int index)
        {
            RequestMeetingData ret = null;

            Monitor.Enter(this.obLockRMQ);

            try
            {
                if (this.requestmeetingsQueue.Count > index)
                    ret = this.requestmeetingsQueue[index];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMQ);
            }

            return ret;
        }

        /// <summary>
        /// The value can change as soon as the lock is released, so callers must not assume a later
        /// GetRequestMeeting(0) finds a record.
        /// </summary>
        public int GetRequestMeetingCount()
        {
            int ret = 0;

            Monitor.Enter(this.obLockRMQ);

            try
            {
                ret = this.requestmeetingsQueue.Count;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMQ);
            }

            return ret;
        }

        /// <summary>
        /// Adds only when no record in the second list shares the id, so the first record stored
        /// for an id is the one kept.
        /// </summary>
        public void AddUniqueNewRequestMeetingAck(RequestMeetingData obRequestMeeting)
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                RequestMeetingData reqMeetingExist = this.requestmeetingsAck.Find(k => String.Equals(k.id, obRequestMeeting.id));
                if (reqMeetingExist == null)
                    this.requestmeetingsAck.Add(obRequestMeeting);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMAck);
            }
        }

        /// <summary>
        /// Adds unconditionally, so duplicates by id are possible, unlike
        /// AddUniqueNewRequestMeetingAck.
        /// </summary>
        public void AddNewRequestMeetingAck(RequestMeetingData obRequestMeeting)
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                this.requestmeetingsAck.Add(obRequestMeeting);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMAck);
            }
        }

        /// <summary>
        /// Removes by reference, like RemoveRequestMeeting(RequestMeetingData).
        /// </summary>
        public void RemoveRequestMeetingAck(RequestMeetingData obRequestMeeting)
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                this.requestmeetingsAck.Remove(obRequestMeeting);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMAck);
            }
        }

        /// <summary>
        /// An out-of-range index is caught and logged, and the list is left unchanged.
        /// </summary>
        public void RemoveRequestMeetingAck(int index)
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                this.requestmeetingsAck.RemoveAt(index);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMAck);
            }
        }

        /// <summary>
        /// Two-step lookup and removal on the second list, as in RemoveRequestMeeting(String).
        /// </summary>
        public void RemoveRequestMeetingAck(String strId)
        {
            try
            {
                RequestMeetingData rm = this.GetRequestMeetingAck(strId);
                if (rm != null)
                {
                    this.RemoveRequestMeetingAck(rm);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Only the second list is cleared; the queue and any running worker are unaffected.
        /// </summary>
        public void ClearRequestMeetingAck()
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                this.requestmeetingsAck.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMAck);
            }
        }

        /// <summary>
        /// First-match id lookup on the second list, returning null if there is no match.
        /// </summary>
        public RequestMeetingData GetRequestMeetingAck(String id)
        {
            RequestMeetingData ret = null;
            Monitor.Enter(this.obLockRMAck);

            try
            {
                ret = this.requestmeetingsAck.Find(k => String.Equals(k.id, id));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMAck);
            }

            return ret;
        }

        /// <summary>
        /// Returns null when index is at or past the end, or negative.
        /// </summary>
        public RequestMeetingData GetRequestMeetingAck(int index)
        {
            RequestMeetingData ret = null;

            Monitor.Enter(this.obLockRMAck);

            try
            {
                if (this.requestmeetingsAck.Count > index)
                    ret = this.requestmeetingsAck[index];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMAck);
            }

            return ret;
        }

        /// <summary>
        /// A count of the second list taken under obLockRMAck; it can be stale once returned.
        /// </summary>
        public int GetRequestMeetingAckCount()
        {
            int ret = 0;

            Monitor.Enter(this.obLockRMAck);

            try
            {
                ret = this.requestmeetingsAck.Count;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMAck);
            }

            return ret;
        }
    }
}
