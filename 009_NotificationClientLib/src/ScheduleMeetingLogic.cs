/*
 * Holds three outgoing queues (new scheduled meetings, meeting removals and join requests). For
 * each one it runs a background sender that raises an event for the head item and keeps raising it
 * again until another caller takes that item off the head. Adding an item appends it under that
 * queue's lock, then calls the matching StartSending method. That method spawns a short-lived
 * thread which, under a per-queue sending lock, launches a worker only if the queue is non-empty
 * and its sending flag is clear. The worker moves on when the head changes, and on exit clears the
 * flag and restarts itself if items remain. Two acknowledgement lists, for meetings and join
 * requests, sit beside the queues with their own locks and helpers, and every public list
 * operation catches its exceptions and writes the stack trace to the console instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace NotificationClientLib
{
    public class ScheduleMeetingLogic
    {
        /// <summary>
        /// Raised from the background worker threads, not the caller's thread. A handler that
        /// throws ends the current worker loop; the worker's finally block then starts a new sender
        /// if items are still queued.
        /// </summary>
        public event EventHandler<ScheduleMeetingData> evtSendScheduleMeetingData;
        public event EventHandler<notifydata> evtSendRemoveScheduleMeetingData;
        public event EventHandler<notifydata> evtSendRequestJoinScheduleMeetingData;

        /// <summary>
        /// Meetings recorded by id through the Ack helpers below; the sending loop reads only
        /// schedulemeetingsQueue and does not look at this list.
        /// </summary>
        public List<ScheduleMeetingData> schedulemeetingsAck;
        /// <summary>
        /// Index 0 is the item currently being sent. The worker keeps resending it until someone
        /// else removes it, so removing the head is what lets the next item go out.
        /// </summary>
        public List<ScheduleMeetingData> schedulemeetingsQueue = null;
        /// <summary>
        /// Pending meeting-removal notices, sent head-first by StartSendingRemoveScheduleMeeting
        /// and matched on their data field, which holds the meeting id.
        /// </summary>
        public List<notifydata> removeScheduledMeetings = null;
        /// <summary>
        /// Pending join requests, sent head-first by StartSendingRequestJoinScheduleMeeting and
        /// matched on their data field.
        /// </summary>
        public List<notifydata> requestJoinSchedulemeetingsQueue;
        /// <summary>
        /// Join requests recorded through the RequestJoin Ack helpers, matched on data; the sending
        /// loop does not read this list.
        /// </summary>
        public List<notifydata> requestJoinSchedulemeetingsAck;

        /// <summary>
        /// One flag per queue. It is set under that queue's sending lock when a worker is launched
        /// and cleared by the worker on exit, so a second StartSending call skips launching while a
        /// worker is running.
        /// </summary>
        bool isSMSending = false, isRSMSending = false, isRJSMSending = false;

        /// <summary>
        /// Each list has its own lock (SMQ for the meeting queue, SMAck and RJSMAck for the ack
        /// lists, RemovedSchMeeting and RJSMQ for the other queues); the three Sending locks only
        /// serialise the starter threads. Code that uses the public list fields directly does not
        /// take these locks.
        /// </summary>
        object obLockSMQ, obLockSMAck, obLockSendingSM, obLockSendingRSM, obLockRemovedSchMeeting, obLockRJSMQ, obLockRJSMAck, obLockSendingRJSM;

        /// <summary>
        /// All five lists and all eight lock objects are created here, so no method has to handle a
        /// null list unless a caller overwrites one of the public fields.
        /// </summary>
        public ScheduleMeetingLogic()
        {
            schedulemeetingsQueue = new List<ScheduleMeetingData>();
            schedulemeetingsAck = new List<ScheduleMeetingData>();
            removeScheduledMeetings = new List<notifydata>();
            requestJoinSchedulemeetingsQueue = new List<notifydata>();
            requestJoinSchedulemeetingsAck = new List<notifydata>();

            obLockSMQ = new object();
            obLockSMAck = new object();
            obLockSendingSM = new object();
            obLockSendingRSM = new object();
            obLockRemovedSchMeeting = new object();
            obLockRJSMQ = new object();
            obLockRJSMAck = new object();
            obLockSendingRJSM = new object();
        }

        /// <summary>
        /// Returns at once: all work happens on a starter thread, which may launch the worker
        /// thread. Calling it repeatedly is harmless apart from the extra short-lived threads,
        /// because only a call that finds the flag clear and the queue non-empty launches a worker.
        /// </summary>
        public void StartSendingScheduleMeeting()
        {
            try
            {
                // The starter thread holds obLockSendingSM while it tests and sets isSMSending, so
                // two concurrent starters cannot both see the flag clear and launch two workers.
                Thread startSendScheduleMeetingTreard = new Thread(() =>
                {
                    Monitor.Enter(obLockSendingSM);
                    try
                    {
                        // An empty queue or an active worker means there is nothing to launch; the
                        // running worker will pick up newly added items because it loops until the
                        // queue is empty.
                        if (isSMSending == false && GetScheduleMeetingCount() > 0)
                        {
                            // Set before the worker starts, so any starter queued behind this one
                            // sees true once it gets the lock.
                            isSMSending = true;

                            // The worker runs outside obLockSendingSM: the starter releases that
                            // lock as soon as the worker is started, and the worker only takes
                            // obLockSMQ briefly inside each Get call.
                            Thread sendScheduleMeetingTreard = new Thread(() =>
                            {
                                try
                                {
                                    // Declared outside the item loop, so it carries over from one
                                    // item to the next. If the head changes when the count is 3,
                                    // the next item is raised at once and raised again after 1 + 5
                                    // = 6 seconds instead of 9.
                                    int intSleepCounter = 0;
                                    // The worker loop itself never removes items. It ends only
                                    // when the queue is empty, which depends on callers of the
                                    // Remove or Clear methods.
                                    while (GetScheduleMeetingCount() > 0)
                                    {
                                        // Count and head are read under separate lock
                                        // acquisitions, so the queue may have been emptied in
                                        // between; the null check covers that case and the outer
                                        // loop then re-tests the count.
                                        ScheduleMeetingData obScheduleMeeting = GetScheduleMeeting(0);
                                        if (obScheduleMeeting != null)
                                        {
                                            // First raise for this head item; no ack is awaited
                                            // here, and the following loop just watches whether
                                            // the item is still at index 0.
                                            evtSendScheduleMeetingData?.Invoke(this, obScheduleMeeting);
                                            Thread.Sleep(1000);

                                            // Polls once a second while the same id stays at the
                                            // head. Timing for an item that is never removed:
                                            // raised at t=0, the sleep above reaches t=1, passes 1
                                            // to 8 reach t=9 and raise it again, then t=17, t=25
                                            // and so on.
                                            while (true)
                                            {
                                                ScheduleMeetingData obCurrentScheduleMeeting = GetScheduleMeeting(0);
                                                // Any of an emptied queue, a vanished head or a
                                                // different id at the head breaks out, so the outer
                                                // loop moves to whatever is now first. Items are
                                                // matched by id, not by reference.
                                                if (GetScheduleMeetingCount() > 0 && obCurrentScheduleMeeting != null && obCurrentScheduleMeeting.id == obScheduleMeeting.id)
                                                {
                                                    ++intSleepCounter;
                                                    Thread.Sleep(1000);

                                                    if (intSleepCounter == 8)
                                                    {
                                                        evtSendScheduleMeetingData?.Invoke(this, obScheduleMeeting);
                                                        intSleepCounter = 0;
                                                    }
                                                }
                                                else
                                                    break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Logged and swallowed; the finally block below still clears
                                    // the flag and may start a new sender.
                                    Console.WriteLine(e.StackTrace);
                                }
                                finally
                                {
                                    // Cleared without taking obLockSendingSM, right before the
                                    // count check, so a starter that runs after this point sees
                                    // the flag clear.
                                    isSMSending = false;
                                    // Covers items added after the loop saw an empty queue but
                                    // while the flag was still set: their own StartSending call
                                    // skipped launching, so this restart sends them.
                                    if (GetScheduleMeetingCount() > 0)
                                        StartSendingScheduleMeeting();
                                }
                            });
                            // Background threads do not keep the process alive, so a worker
                            // waiting for an item to be removed will not block shutdown.
                            sendScheduleMeetingTreard.IsBackground = true;
                            sendScheduleMeetingTreard.Start();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                    finally
                    {
                        Monitor.Exit(obLockSendingSM);
                    }
                });

                startSendScheduleMeetingTreard.IsBackground = true;
                startSendScheduleMeetingTreard.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a ScheduleMeetingData from the individual fields, with deviceID going into the
        /// deviceid property, and queues it through the object overload, which also starts sending.
        /// </summary>
        public void AddNewScheduleMeeting(string id, string name, string password, string date, string time, string duration, string key, string number, string connectionid, string memberid, string membername, string connectip, string connectport, string deviceID)
        {
            try
            {
                ScheduleMeetingData obScheduleMeeting = new ScheduleMeetingData()
                {
                    connectionid = connectionid,
                    date = date,
                    duration = duration,
                    id = id,
                    key = key,
                    memberid = memberid,
                    membername = membername,
                    name = name,
                    password = password,
                    number = number,
                    time = time,
                    connectip = connectip,
                    connectport = connectport,
                    deviceid = deviceID,
                };

                // Duplicate ids are not filtered, so the same meeting can sit in the queue twice
                // and be sent twice.
                AddNewScheduleMeeting(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Appends to the tail, so a new meeting waits until every earlier one has been taken off
        /// the head.
        /// </summary>
        public void AddNewScheduleMeeting(ScheduleMeetingData obScheduleMeeting)
        {
            Monitor.Enter(obLockSMQ);
            try
            {
                schedulemeetingsQueue.Add(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMQ);
                // Runs in finally after the lock is released, so sending is started even if Add
                // threw. Each call creates one starter thread.
                StartSendingScheduleMeeting();
            }
        }

        /// <summary>
        /// List.Remove drops the first element it considers equal and does nothing if none matches.
        /// Removing the current head lets the worker move on within about a second.
        /// </summary>
        public void RemoveScheduleMeeting(ScheduleMeetingData obScheduleMeeting)
        {
            Monitor.Enter(obLockSMQ);
            try
            {
                schedulemeetingsQueue.Remove(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMQ);
            }
        }

        /// <summary>
        /// An index outside 0..Count-1 makes RemoveAt throw, which is caught and logged, and the
        /// queue is left unchanged.
        /// </summary>
        public void RemoveScheduleMeeting(int index)
        {
            Monitor.Enter(obLockSMQ);
            try
            {
                schedulemeetingsQueue.RemoveAt(index);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMQ);
            }
        }

        /// <summary>
        /// The lookup and the removal take obLockSMQ separately. If the item has already gone by
        /// the time Remove runs, Remove simply finds nothing.
        /// </summary>
        public void RemoveScheduleMeeting(string strId)
        {
            try
            {
                ScheduleMeetingData obScheduleMeeting = GetScheduleMeeting(strId);
                if (obScheduleMeeting != null)
                {
                    RemoveScheduleMeeting(obScheduleMeeting);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Emptying the queue ends a running worker at its next check, and its finally block sees a
        /// count of zero and does not restart.
        /// </summary>
        public void ClearScheduleMeeting()
        {
            Monitor.Enter(obLockSMQ);
            try
            {
                schedulemeetingsQueue.Clear();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMQ);
            }
        }

        /// <summary>
        /// Returns the first queued meeting whose id matches, or null when none does.
        /// </summary>
        public ScheduleMeetingData GetScheduleMeeting(string id)
        {
            ScheduleMeetingData obScheduleMeeting = null;
            Monitor.Enter(obLockSMQ);
            try
            {
                obScheduleMeeting = schedulemeetingsQueue.Find(k => k.id == id);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMQ);
            }
            return obScheduleMeeting;
        }

        /// <summary>
        /// Returns null rather than throwing when index is past the end. A negative index passes
        /// the Count test, makes the indexer throw, and the catch also leaves null.
        /// </summary>
        public ScheduleMeetingData GetScheduleMeeting(int index)
        {
            ScheduleMeetingData obScheduleMeeting = null;

            Monitor.Enter(obLockSMQ);
            try
            {
                if (schedulemeetingsQueue.Count > index)
                    obScheduleMeeting = schedulemeetingsQueue[index];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMQ);
            }

            return obScheduleMeeting;
        }

        /// <summary>
        /// A snapshot only: the count can change as soon as the lock is released, which is why the
        /// worker re-checks the head for null.
        /// </summary>
        public int GetScheduleMeetingCount()
        {
            int intCount = 0;
            Monitor.Enter(obLockSMQ);
            try
            {
                intCount = schedulemeetingsQueue.Count;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMQ);
            }

            return intCount;
        }

        /// <summary>
        /// Keeps the first entry per id. A later call with an id already present adds nothing, even
        /// if its other fields differ.
        /// </summary>
        public void AddUniqueNewScheduleMeetingAck(ScheduleMeetingData obScheduleMeeting)
        {
            Monitor.Enter(obLockSMAck);
            try
            {
                // Uses the argument's id inside the lambda, so a null argument throws here and is
                // caught, adding nothing.
                ScheduleMeetingData obDuplicateScheduleMeeting = schedulemeetingsAck.Find(k => k.id == obScheduleMeeting.id);

                if (obDuplicateScheduleMeeting == null)
                    schedulemeetingsAck.Add(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMAck);
            }
        }

        /// <summary>
        /// Appends without checking ids, so the same id can appear more than once; Find-based
        /// lookups then return the earliest.
        /// </summary>
        public void AddNewScheduleMeetingAck(ScheduleMeetingData obScheduleMeeting)
        {
            Monitor.Enter(obLockSMAck);
            try
            {
                schedulemeetingsAck.Add(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMAck);
            }
        }

        /// <summary>
        /// Removes the first element List.Remove considers equal to the argument; no match is not
        /// an error.
        /// </summary>
        public void RemoveScheduleMeetingAck(ScheduleMeetingData obScheduleMeeting)
        {
            Monitor.Enter(obLockSMAck);
            try
            {
                schedulemeetingsAck.Remove(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMAck);
            }
        }

        /// <summary>
        /// An out-of-range index throws inside RemoveAt, which is caught and logged.
        /// </summary>
        public void RemoveScheduleMeetingAck(int index)
        {
            Monitor.Enter(obLockSMAck);
            try
            {
                schedulemeetingsAck.RemoveAt(index);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMAck);
            }
        }

        /// <summary>
        /// Lookup and removal take obLockSMAck separately, so only the first entry with the id is
        /// removed.
        /// </summary>
        public void RemoveScheduleMeetingAck(string strId)
        {
            try
            {
                ScheduleMeetingData obScheduleMeeting = GetScheduleMeetingAck(strId);
                if (obScheduleMeeting != null)
                {
                    RemoveScheduleMeetingAck(obScheduleMeeting);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Clears only the ack list; the send queue and any running worker are not affected.
        /// </summary>
        public void ClearScheduleMeetingAck()
        {
            Monitor.Enter(obLockSMAck);
            try
            {
                schedulemeetingsAck.Clear();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMAck);
            }
        }

        /// <summary>
        /// First ack entry with the given id, or null.
        /// </summary>
        public ScheduleMeetingData GetScheduleMeetingAck(string id)
        {
            ScheduleMeetingData obScheduleMeeting = null;
            Monitor.Enter(obLockSMAck);
            try
            {
                obScheduleMeeting = schedulemeetingsAck.Find(k => k.id == id);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMAck);
            }
            return obScheduleMeeting;
        }

        /// <summary>
        /// Same bounds rule as GetScheduleMeeting(int): too large gives null through the Count
        /// test, negative gives null through the caught exception.
        /// </summary>
        public ScheduleMeetingData GetScheduleMeetingAck(int index)
        {
            ScheduleMeetingData obScheduleMeeting = null;

            Monitor.Enter(obLockSMAck);
            try
            {
                if (schedulemeetingsAck.Count > index)
                    obScheduleMeeting = schedulemeetingsAck[index];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMAck);
            }

            return obScheduleMeeting;
        }

        /// <summary>
        /// Count of ack entries at the moment the lock was held.
        /// </summary>
        public int GetScheduleMeetingAckCount()
        {
            int intCount = 0;

            Monitor.Enter(obLockSMAck);
            try
            {
                intCount = schedulemeetingsAck.Count;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockSMAck);
            }

            return intCount;
        }

        /// <summary>
        /// Same two-thread scheme as StartSendingScheduleMeeting, using obLockSendingRSM,
        /// isRSMSending and removeScheduledMeetings, and raising evtSendRemoveScheduleMeetingData.
        /// </summary>
        public void StartSendingRemoveScheduleMeeting()
        {
            try
            {
                Thread startSendRemoveScheduleMeetingTreard = new Thread(() =>
                {
                    Monitor.Enter(obLockSendingRSM);
                    try
                    {
                        if (isRSMSending == false && GetRemoveScheduleMeetingCount() > 0)
                        {
                            isRSMSending = true;

                            Thread sendRemoveScheduleMeetingTreard = new Thread(() =>
                            {
                                try
                                {
                                    int intSleepCounter = 0;
                                    // Head items are compared by their data field (the meeting
                                    // id), so a different notice for the same meeting id at the
                                    // head counts as the same item and does not restart the
                                    // timing.
                                    while (GetRemoveScheduleMeetingCount() > 0)
                                    {
                                        notifydata obSchMeeting = GetRemoveScheduleMeeting(0);
                                        if (obSchMeeting != null)
                                        {
                                            evtSendRemoveScheduleMeetingData?.Invoke(this, obSchMeeting);
                                            Thread.Sleep(1000);

                                            while (true)
                                            {
                                                notifydata obCurrentSchMeeting = GetRemoveScheduleMeeting(0);
                                                if (GetRemoveScheduleMeetingCount() > 0 && obCurrentSchMeeting != null
                                                && obCurrentSchMeeting.data == obSchMeeting.data)
                                                {
                                                    ++intSleepCounter;
                                                    Thread.Sleep(1000);

                                                    // Same timing as the meeting queue: raised again at
                                                    // t=9, t=17 and so on while the same data stays
                                                    // first, with the counter carried over between
                                                    // items.
                                                    if (intSleepCounter == 8)
                                                    {
                                                        evtSendRemoveScheduleMeetingData?.Invoke(this, obSchMeeting);
                                                        intSleepCounter = 0;
                                                    }
                                                }
                                                else
                                                    break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }
                                finally
                                {
                                    // Clearing the flag and then re-checking the count picks up
                                    // notices queued while this worker was finishing.
                                    isRSMSending = false;
                                    if (GetRemoveScheduleMeetingCount() > 0)
                                        StartSendingRemoveScheduleMeeting();
                                }
                            });

                            sendRemoveScheduleMeetingTreard.IsBackground = true;
                            sendRemoveScheduleMeetingTreard.Start();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                    finally
                    {
                        Monitor.Exit(obLockSendingRSM);
                    }
                });

                startSendRemoveScheduleMeetingTreard.IsBackground = true;
                startSendRemoveScheduleMeetingTreard.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Wraps the meeting id in a notifydata with the action string shown; lookups on this queue
        /// match the id against data.
        /// </summary>
        public void AddNewRemoveScheduleMeeting(string strMeetingId, string message, string memberid)
        {
            try
            {
                notifydata obSchMeeting = new notifydata()
                {
                    action = "removeschedulemeeting",
                    data = strMeetingId,
                    message = message,
                    memberid = memberid,
                };

                AddNewRemoveScheduleMeeting(obSchMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Appends under obLockRemovedSchMeeting, then starts sending outside the lock, in finally,
        /// as the meeting queue does.
        /// </summary>
        public void AddNewRemoveScheduleMeeting(notifydata obScheduleMeeting)
        {
            Monitor.Enter(obLockRemovedSchMeeting);
            try
            {
                removeScheduledMeetings.Add(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRemovedSchMeeting);
                StartSendingRemoveScheduleMeeting();
            }
        }

        /// <summary>
        /// Removing the head notice is what lets the removal sender move on to the next one.
        /// </summary>
        public void RemoveRemoveScheduleMeeting(notifydata obScheduleMeeting)
        {
            Monitor.Enter(obLockRemovedSchMeeting);
            try
            {
                removeScheduledMeetings.Remove(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRemovedSchMeeting);
            }
        }

        /// <summary>
        /// Out-of-range indexes are caught and logged, leaving the list unchanged.
        /// </summary>
        public void RemoveRemoveScheduleMeeting(int index)
        {
            Monitor.Enter(obLockRemovedSchMeeting);
            try
            {
                removeScheduledMeetings.RemoveAt(index);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRemovedSchMeeting);
            }
        }

        /// <summary>
        /// Finds by meeting id through the data field, then removes that entry in a second lock
        /// acquisition.
        /// </summary>
        public void RemoveRemoveScheduleMeeting(string strId)
        {
            try
            {
                notifydata obScheduleMeeting = GetRemoveScheduleMeeting(strId);
                if (obScheduleMeeting != null)
                {
                    RemoveRemoveScheduleMeeting(obScheduleMeeting);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// An emptied list ends the running removal worker at its next one-second check.
        /// </summary>
        public void ClearRemoveScheduleMeeting()
        {
            Monitor.Enter(obLockRemovedSchMeeting);
            try
            {
                removeScheduledMeetings.Clear();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRemovedSchMeeting);
            }
        }

        /// <summary>
        /// Matches the given id against data, not against memberid or message.
        /// </summary>
        public notifydata GetRemoveScheduleMeeting(string id)
        {
            notifydata obScheduleMeeting = null;
            Monitor.Enter(obLockRemovedSchMeeting);
            try
            {
                obScheduleMeeting = removeScheduledMeetings.Find(k => k.data == id);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRemovedSchMeeting);
            }
            return obScheduleMeeting;
        }

        /// <summary>
        /// Null for an index past the end, and also for a negative one via the caught indexer
        /// exception.
        /// </summary>
        public notifydata GetRemoveScheduleMeeting(int index)
        {
            notifydata obScheduleMeeting = null;

            Monitor.Enter(obLockRemovedSchMeeting);
            try
            {
                if (removeScheduledMeetings.Count > index)
                    obScheduleMeeting = removeScheduledMeetings[index];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRemovedSchMeeting);
            }

            return obScheduleMeeting;
        }

        /// <summary>
        /// Count of removal notices, read under obLockRemovedSchMeeting.
        /// </summary>
        public int GetRemoveScheduleMeetingCount()
        {
            int intCount = 0;
            Monitor.Enter(obLockRemovedSchMeeting);
            try
            {
                intCount = removeScheduledMeetings.Count;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRemovedSchMeeting);
            }

            return intCount;
        }

        /// <summary>
        /// Same two-thread scheme again, with obLockSendingRJSM, isRJSMSending and
        /// requestJoinSchedulemeetingsQueue, raising evtSendRequestJoinScheduleMeetingData.
        /// </summary>
        public void StartSendingRequestJoinScheduleMeeting()
        {
            try
            {
                Thread startSendRequestJoinScheduleMeetingTreard = new Thread(() =>
                {
                    Monitor.Enter(obLockSendingRJSM);
                    try
                    {
                        if (isRJSMSending == false && GetRequestJoinScheduleMeetingCount() > 0)
                        {
                            isRJSMSending = true;

                            Thread sendRequestJoinScheduleMeetingTreard = new Thread(() => {
                                try
                                {
                                    int intSleepCounter = 0;
                                    // Runs until the join-request queue is empty; the loop itself
                                    // removes nothing, so requests leave the queue only through
                                    // the RequestJoinRemove or Clear methods.
                                    while (GetRequestJoinScheduleMeetingCount() > 0)
                                    {
                                        notifydata obSchMeeting = GetRequestJoinScheduleMeeting(0);
                                        if (obSchMeeting != null)
                                        {
                                            evtSendRequestJoinScheduleMeetingData?.Invoke(this, obSchMeeting);
                                            Thread.Sleep(1000);

                                            while (true)
                                            {
                                                notifydata obCurrentSchMeeting = GetRequestJoinScheduleMeeting(0);
                                                // Compares data (the meeting id), so two requests
                                                // for the same meeting queued back to back are
                                                // treated as one continuing item.
                                                if (GetRequestJoinScheduleMeetingCount() > 0 && obCurrentSchMeeting != null
                                                && obCurrentSchMeeting.data == obSchMeeting.data)
                                                {
                                                    ++intSleepCounter;
                                                    Thread.Sleep(1000);

                                                    if (intSleepCounter == 8)
                                                    {
                                                        evtSendRequestJoinScheduleMeetingData?.Invoke(this, obSchMeeting);
                                                        intSleepCounter = 0;
                                                    }
                                                }
                                                else
                                                    break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.StackTrace);
                                }
                                finally
                                {
                                    // Same restart rule: requests added while the worker was
                                    // exiting are sent by the new starter.
                                    isRJSMSending = false;
                                    if (GetRequestJoinScheduleMeetingCount() > 0)
                                        StartSendingRequestJoinScheduleMeeting();
                                }
                            });

                            sendRequestJoinScheduleMeetingTreard.IsBackground = true;
                            sendRequestJoinScheduleMeetingTreard.Start();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                    finally
                    {
                        Monitor.Exit(obLockSendingRJSM);
                    }
                });

                startSendRequestJoinScheduleMeetingTreard.IsBackground = true;
                startSendRequestJoinScheduleMeetingTreard.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a join request carrying the meeting id in data along with memberid and deviceId,
        /// then queues it and starts sending.
        /// </summary>
        public void AddNewRequestJoinScheduleMeeting(string strMeetingId, string message, string memberid, string deviceId)
        {
            try
            {
                notifydata obSchMeeting = new notifydata()
                {
                    action = "requestjoinschedulemeeting",
                    data = strMeetingId,
                    message = message,
                    memberid = memberid,
                    deviceid = deviceId,
                };

                AddNewRequestJoinScheduleMeeting(obSchMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Appends under obLockRJSMQ and starts the join-request sender after the lock is released.
        /// </summary>
        public void AddNewRequestJoinScheduleMeeting(notifydata obScheduleMeeting)
        {
            Monitor.Enter(obLockRJSMQ);
            try
            {
                requestJoinSchedulemeetingsQueue.Add(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMQ);
                StartSendingRequestJoinScheduleMeeting();
            }
        }

        /// <summary>
        /// Despite the name, this removes from the join-request queue, not from
        /// removeScheduledMeetings.
        /// </summary>
        public void RequestJoinRemoveScheduleMeeting(notifydata obScheduleMeeting)
        {
            Monitor.Enter(obLockRJSMQ);
            try
            {
                requestJoinSchedulemeetingsQueue.Remove(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMQ);
            }
        }

        /// <summary>
        /// Removes by position from the join-request queue; bad indexes are caught and logged.
        /// </summary>
        public void RequestJoinRemoveScheduleMeeting(int index)
        {
            Monitor.Enter(obLockRJSMQ);
            try
            {
                requestJoinSchedulemeetingsQueue.RemoveAt(index);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMQ);
            }
        }

        /// <summary>
        /// Looks up by meeting id in data and removes that first match, in two separate lock
        /// acquisitions.
        /// </summary>
        public void RequestJoinRemoveScheduleMeeting(string strId)
        {
            try
            {
                notifydata obScheduleMeeting = GetRequestJoinScheduleMeeting(strId);
                if (obScheduleMeeting != null)
                {
                    RequestJoinRemoveScheduleMeeting(obScheduleMeeting);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Empties the join-request queue, which stops its worker at its next check without a
        /// restart.
        /// </summary>
        public void ClearRequestJoinScheduleMeeting()
        {
            Monitor.Enter(obLockRJSMQ);
            try
            {
                requestJoinSchedulemeetingsQueue.Clear();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMQ);
            }
        }

        /// <summary>
        /// First queued join request whose data equals id, or null.
        /// </summary>
        public notifydata GetRequestJoinScheduleMeeting(string id)
        {
            notifydata obScheduleMeeting = null;
            Monitor.Enter(obLockRJSMQ);
            try
            {
                obScheduleMeeting = requestJoinSchedulemeetingsQueue.Find(k => k.data == id);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMQ);
            }
            return obScheduleMeeting;
        }

        /// <summary>
        /// Null for any index outside the list, by the Count test or the caught exception.
        /// </summary>
        public notifydata GetRequestJoinScheduleMeeting(int index)
        {
            notifydata obScheduleMeeting = null;

            Monitor.Enter(obLockRJSMQ);
            try
            {
                if (requestJoinSchedulemeetingsQueue.Count > index)
                    obScheduleMeeting = requestJoinSchedulemeetingsQueue[index];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMQ);
            }

            return obScheduleMeeting;
        }

        /// <summary>
        /// Count of queued join requests under obLockRJSMQ.
        /// </summary>
        public int GetRequestJoinScheduleMeetingCount()
        {
            int intCount = 0;
            Monitor.Enter(obLockRJSMQ);
            try
            {
                intCount = requestJoinSchedulemeetingsQueue.Count;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMQ);
            }

            return intCount;
        }

        /// <summary>
        /// Keeps one ack per data value; a second ack for the same meeting id is ignored.
        /// </summary>
        public void AddUniqueNewRequestJoinScheduleMeetingAck(notifydata obScheduleMeeting)
        {
            Monitor.Enter(obLockRJSMAck);
            try
            {
                notifydata obDuplicateScheduleMeeting = requestJoinSchedulemeetingsAck.Find(k => k.data == obScheduleMeeting.data);

                if (obDuplicateScheduleMeeting == null)
                    requestJoinSchedulemeetingsAck.Add(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMAck);
            }
        }

        /// <summary>
        /// Appends without the data check that AddUniqueNewRequestJoinScheduleMeetingAck does.
        /// </summary>
        public void AddNewRequestJoinScheduleMeetingACK(notifydata obScheduleMeeting)
        {
            Monitor.Enter(obLockRJSMAck);
            try
            {
                requestJoinSchedulemeetingsAck.Add(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMAck);
            }
        }

        /// <summary>
        /// Removes from the join-request ack list only; the queue is left as it is.
        /// </summary>
        public void RequestJoinRemoveScheduleMeetingAck(notifydata obScheduleMeeting)
        {
            Monitor.Enter(obLockRJSMAck);
            try
            {
                requestJoinSchedulemeetingsAck.Remove(obScheduleMeeting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMAck);
            }
        }

        /// <summary>
        /// An out-of-range index is caught and logged, leaving the ack list unchanged.
        /// </summary>
        public void RequestJoinRemoveScheduleMeetingAck(int index)
        {
            Monitor.Enter(obLockRJSMAck);
            try
            {
                requestJoinSchedulemeetingsAck.RemoveAt(index);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMAck);
            }
        }

        /// <summary>
        /// Finds the first ack whose data equals strId and removes it, in two separate lock
        /// acquisitions.
        /// </summary>
        public void RequestJoinRemoveScheduleMeetingAck(string strId)
        {
            try
            {
                notifydata obScheduleMeeting = GetRequestJoinScheduleMeetingAck(strId);
                if (obScheduleMeeting != null)
                {
                    RequestJoinRemoveScheduleMeetingAck(obScheduleMeeting);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Clears the join-request ack list without touching the join-request queue.
        /// </summary>
        public void ClearRequestJoinScheduleMeetingAck()
        {
            Monitor.Enter(obLockRJSMAck);
            try
            {
                requestJoinSchedulemeetingsAck.Clear();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMAck);
            }
        }

        /// <summary>
        /// First join-request ack whose data equals id, or null.
        /// </summary>
        public notifydata GetRequestJoinScheduleMeetingAck(string id)
        {
            notifydata obScheduleMeeting = null;
            Monitor.Enter(obLockRJSMAck);
            try
            {
                obScheduleMeeting = requestJoinSchedulemeetingsAck.Find(k => k.data == id);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMAck);
            }
            return obScheduleMeeting;
        }

        /// <summary>
        /// Null when index is past the end or negative.
        /// </summary>
        public notifydata GetRequestJoinScheduleMeetingAck(int index)
        {
            notifydata obScheduleMeeting = null;

            Monitor.Enter(obLockRJSMAck);
            try
            {
                if (requestJoinSchedulemeetingsAck.Count > index)
                    obScheduleMeeting = requestJoinSchedulemeetingsAck[index];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMAck);
            }

            return obScheduleMeeting;
        }

        /// <summary>
        /// Snapshot count of join-request acks.
        /// </summary>
        public int GetRequestJoinScheduleMeetingAckCount()
        {
            int intCount = 0;

            Monitor.Enter(obLockRJSMAck);
            try
            {
                intCount = requestJoinSchedulemeetingsAck.Count;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Monitor.Exit(obLockRJSMAck);
            }

            return intCount;
        }
    }
}
