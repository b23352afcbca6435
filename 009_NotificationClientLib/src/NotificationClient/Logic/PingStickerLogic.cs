/*
 * Keeps a locked list of pending sticker entries and delivers them one at a time through
 * evtSendPingStickerData on background threads, re-raising the front entry until something removes
 * it from the list. Adding an entry calls StartSendingPingSticker, whose short-lived thread takes
 * obLockSendingRM, tests the isRMSending flag and, if it is clear and the list is not empty, sets
 * it and starts one worker that walks the front of the list. A second list, guarded by its own
 * lock, sits alongside, and nothing in this class moves entries between the two lists. Every
 * method catches its own exceptions and only writes their stack traces to the console.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NotificationClientLib.NotificationClient.Data;

namespace NotificationClientLib.NotificationClient.Logic
{
    /// <summary>
    /// Each instance owns its lists, locks and sending flag, so separate instances send
    /// independently of one another.
    /// </summary>
    public class PingStickerLogic
    {
        /// <summary>
        /// Pending entries in the order they were added; index 0 is the entry the worker raises and
        /// then waits on. The methods below touch this list only while holding obLockRMQ.
        /// </summary>
        public List<sticker> pingstickersQueue = null;
        /// <summary>
        /// Second list, guarded by obLockRMAck rather than obLockRMQ, so work on it never waits on
        /// the pending list's lock.
        /// </summary>
        public List<sticker> pingstickersAck = null;

        /// <summary>
        /// obLockRMQ guards pingstickersQueue, obLockRMAck guards pingstickersAck, and
        /// obLockSendingRM makes the test and set of isRMSending in StartSendingPingSticker a
        /// single step.
        /// </summary>
        private Object obLockRMQ = null;
        private Object obLockRMAck = null;
        private Object obLockSendingRM = null;

        /// <summary>
        /// Raised on the worker thread for each send and each resend; a handler that throws ends
        /// the current worker loop, and its finally then decides whether to restart.
        /// </summary>
        public event EventHandler<sticker> evtSendPingStickerData;

        /// <summary>
        /// Set just before a worker is started and cleared in that worker's finally; while it is
        /// set, further StartSendingPingSticker calls start nothing.
        /// </summary>
        private bool isRMSending = false;

        public PingStickerLogic()
        {
            pingstickersQueue = new List<sticker>();
            pingstickersAck = new List<sticker>();
            this.obLockRMQ = new Object();
            this.obLockRMAck = new Object();
            this.obLockSendingRM = new Object();
        }

        /// <summary>
        /// Returns at once, because all checks run on a new background thread, so callers such as
        /// AddNewPingSticker never block on obLockSendingRM. Calling it when a worker is running or
        /// the list is empty has no effect.
        /// </summary>
        public void StartSendingPingSticker()
        {
            try
            {
                Thread thSendPingSticker = new Thread(() =>
                {
                    // Holding obLockSendingRM across the test and set below means that, of two
                    // calls racing here, only the first sees isRMSending false.
                    Monitor.Enter(this.obLockSendingRM);

                    try
                    {
                        if (isRMSending == false && GetPingStickerCount() > 0)
                        {
                            // The flag is set before the worker thread starts, so a call that
                            // arrives before the worker runs still sees it and does not start a
                            // second one.
                            isRMSending = true;
                            Thread thSendPingStickerQueue = new Thread(() =>
                            {
                                try
                                {
                                    // Counts one-second waits spent while the same entry stays at
                                    // the front of the list.
                                    int nRetry = 0;
                                    // Ends only when the list is empty; entries leave it only
                                    // through the Remove and Clear methods, so the worker keeps
                                    // waiting on the front entry until one of them drops it.
                                    while (GetPingStickerCount() > 0)
                                    {
                                        // GetPingSticker(0) returns null rather than throwing if
                                        // the list emptied after the count check, and the null
                                        // test then skips this pass.
                                        sticker obPingSticker = GetPingSticker(0);
                                        if (obPingSticker != null)
                                        {
                                            if (this.evtSendPingStickerData != null)
                                                this.evtSendPingStickerData(this, obPingSticker);
                                            // Allows one second for the front entry to be removed
                                            // before the waiting loop starts checking.
                                            Thread.Sleep(1000);
                                            // Keeps waiting while the front of the list still has
                                            // the id of the entry just sent; once that entry is
                                            // removed, the list empties, or an entry with another
                                            // id comes to the front, the loop ends and the outer
                                            // while sends the new front. Comparing string ids with
                                            // == compares their contents.
                                            for (sticker stickerQ = GetPingSticker(0); (GetPingStickerCount() > 0) && (stickerQ != null) && (stickerQ.id == obPingSticker.id); stickerQ = GetPingSticker(0))
                                            {
                                                nRetry++;
                                                Thread.Sleep(1000);
                                                // Example: with nRetry at 0 when an entry is sent,
                                                // the eighth one-second wait brings it to 8, so the
                                                // entry is raised again about nine seconds after the
                                                // first send (one second before the loop plus eight
                                                // inside it). The count then restarts at zero.
                                                if (nRetry == 8)
                                                {
                                                    if (this.evtSendPingStickerData != null)
                                                        this.evtSendPingStickerData(this, obPingSticker);
                                                    nRetry = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)     
                                {
                                    // Any exception, including one thrown by an event handler,
                                    // ends this worker; the finally below still runs.
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    // Clearing the flag lets the next StartSendingPingSticker call
                                    // start a fresh worker.
                                    isRMSending = false;
                                    // Count is checked again after the flag is cleared: an entry
                                    // added while the flag was still set started no worker, and
                                    // this call picks it up. It also resumes sending when a
                                    // handler exception left entries behind.
                                    if (GetPingStickerCount() > 0)
                                        this.StartSendingPingSticker();
                                }
                            });
                            // As a background thread it does not keep the process alive, so
                            // entries still pending at exit are not sent.
                            thSendPingStickerQueue.IsBackground = true;
                            thSendPingStickerQueue.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Exit sits in finally so that an exception in the check cannot leave
                        // obLockSendingRM held and block every later start.
                        Monitor.Exit(this.obLockSendingRM);
                    }
                });

                thSendPingSticker.IsBackground = true;
                thSendPingSticker.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies each argument into the matching property of a new sticker and queues it through
        /// the overload below. No argument is checked, so null or empty values are stored as given.
        /// </summary>
        public void AddNewPingSticker(String id, String stickerid, String senderid, String sendername, String senderdeviceid, String communityid, String communityname, String recipientid, String recipienttype, String dateTime)
        {
            try
            {
                sticker obPingSticker = new sticker
                {
                    id = id,
                    si = stickerid,
                    ai = senderid,
                    ad = senderdeviceid,
                    an = sendername,
                    ci = communityid,
                    cn = communityname,
                    ri = recipientid,
                    rt = recipienttype,
                    dt = dateTime
                };
                this.AddNewPingSticker(obPingSticker);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Appends to the end of the list, so entries are sent in the order they were added; an
        /// entry whose id or reference is already present is still added.
        /// </summary>
        public void AddNewPingSticker(sticker obPingSticker)
        {
            Monitor.Enter(this.obLockRMQ);

            try
            {
                this.pingstickersQueue.Add(obPingSticker);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLockRMQ);

                // Called after the lock is released, and even when Add threw. It only spawns a
                // thread, so this method returns without waiting for any sending.
                this.StartSendingPingSticker();
            }
        }

        /// <summary>
        /// List.Remove matches by reference, because sticker does not override Equals, so a
        /// different object with the same id stays in the list. Removing the front entry is what
        /// lets a waiting worker move on.
        /// </summary>
        public void RemovePingSticker(sticker obPingSticker)
        {
            Monitor.Enter(this.obLockRMQ);

            try
            {
                this.pingstickersQueue.Remove(obPingSticker);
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
        /// An index outside the list makes RemoveAt throw; the exception is caught and logged, and
        /// the list is left unchanged.
        /// </summary>
        public void RemovePingSticker(int index)
        {
            Monitor.Enter(this.obLockRMQ);

            try
            {
                this.pingstickersQueue.RemoveAt(index);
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
        /// Finds the first entry with this id and then removes that object. Lookup and removal each
        /// take the lock separately, so if another thread removes the entry in between, Remove
        /// finds nothing. When ids repeat, only the first match goes.
        /// </summary>
        public void RemovePingSticker(String strId)
        {
            try
            {
                sticker rm = this.GetPingSticker(strId);
                if (rm != null)
                {
                    this.RemovePingSticker(rm);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Emptying the list also ends a running worker, because both its waiting loop and its
        /// outer loop require a count above zero.
        /// </summary>
        public void ClearPingSticker()
        {
            Monitor.Enter(this.obLockRMQ);

            try
            {
                this.pingstickersQueue.Clear();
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
        /// Returns the first entry whose id equals the argument, or null if there is none;
        /// String.Equals counts two nulls as equal, so a null id matches an entry whose id is null.
        /// </summary>
        public sticker GetPingSticker(String id)
        {
            sticker ret = null;
            Monitor.Enter(this.obLockRMQ);

            try
            {
                ret = this.pingstickersQueue.Find(k => String.Equals(k.id, id));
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
        /// Returns null instead of throwing when index is at or past the end, which the worker
        /// relies on when the list empties between calls. A negative index throws inside the try
        /// and also yields null.
        /// </summary>
        public sticker GetPingSticker(int index)
        {
            sticker ret = null;

            Monitor.Enter(this.obLockRMQ);

            try
            {
                if (this.pingstickersQueue.Count > index)
                    ret = this.pingstickersQueue[index];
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
        /// Only a snapshot that can change once the lock is released, which is why the worker still
        /// null-checks what GetPingSticker(0) returns.
        /// </summary>
        public int GetPingStickerCount()
        {
            int ret = 0;

            Monitor.Enter(this.obLockRMQ);

            try
            {
                ret = this.pingstickersQueue.Count;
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
        /// Adds only when no entry in the second list has the same id, so repeated calls with one
        /// id keep the first object added.
        /// </summary>
        public void AddUniqueNewPingStickerAck(sticker obPingSticker)
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                sticker stickerExist = this.pingstickersAck.Find(k => String.Equals(k.id, obPingSticker.id));
                if (stickerExist == null)
                    this.pingstickersAck.Add(obPingSticker);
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
        /// Adds without the id check, so the same id can appear more than once.
        /// </summary>
        public void AddNewPingStickerAck(sticker obPingSticker)
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                this.pingstickersAck.Add(obPingSticker);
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
        /// Matches by reference, like RemovePingSticker(sticker).
        /// </summary>
        public void RemovePingStickerAck(sticker obPingSticker)
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                this.pingstickersAck.Remove(obPingSticker);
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
        public void RemovePingStickerAck(int index)
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                this.pingstickersAck.RemoveAt(index);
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
        /// Removes the first entry with this id from the second list, with the same separate lookup
        /// and removal as RemovePingSticker(String).
        /// </summary>
        public void RemovePingStickerAck(String strId)
        {
            try
            {
                sticker rm = this.GetPingStickerAck(strId);
                if (rm != null)
                {
                    this.RemovePingStickerAck(rm);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes obLockRMAck only, so it leaves the pending list and a running worker untouched.
        /// </summary>
        public void ClearPingStickerAck()
        {
            Monitor.Enter(this.obLockRMAck);

            try
            {
                this.pingstickersAck.Clear();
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
        /// Same first-match lookup as GetPingSticker(String), run against the second list.
        /// </summary>
        public sticker GetPingStickerAck(String id)
        {
            sticker ret = null;
            Monitor.Enter(this.obLockRMAck);

            try
            {
                ret = this.pingstickersAck.Find(k => String.Equals(k.id, id));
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
        /// Returns null when index is at or past the end, and also for a negative index once the
        /// exception is caught.
        /// </summary>
        public sticker GetPingStickerAck(int index)
        {
            sticker ret = null;

            Monitor.Enter(this.obLockRMAck);

            try
            {
                if (this.pingstickersAck.Count > index)
                    ret = this.pingstickersAck[index];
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
        /// A snapshot under obLockRMAck that may be stale as soon as it returns.
        /// </summary>
        public int GetPingStickerAckCount()
        {
            int ret = 0;

            Monitor.Enter(this.obLockRMAck);

            try
            {
                ret = this.pingstickersAck.Count;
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
