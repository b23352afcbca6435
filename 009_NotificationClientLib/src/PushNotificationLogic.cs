/*
 * Queues outgoing push notifications and passes them one at a time to subscribers of
 * evtSendPushNotification. Requests with a member list are split on background threads into
 * notifications of at most five comma-separated members, and each gets a unique id and is appended
 * under obLockPN. Each append starts a sender, and isPNSending, checked under obLockSendingPN,
 * lets only one worker run at a time. The worker raises the event for the queue head and keeps
 * re-raising it until a RemovePushNotification overload or ClearPushNotification takes it away,
 * then moves to the next.
 */
namespace NotificationClientLib
{
    using System;
	using System.Net.Sockets;
	using System.Threading;
	using System.Web;
    using System.Web.Script.Serialization;
    using System.Collections.Generic;

    public class PushNotificationLogic
    {
        /// <summary>
        /// Public field, but every method here reads or changes it only under obLockPN; direct
        /// access from outside bypasses that lock.
        /// </summary>
        public List<pushnotification> pushnotifications = null;
        private Object obLockPN;
        private Object obLockSendingPN;
        /// <summary>
        /// True while a worker thread is draining the queue; it stops a second worker from
        /// starting.
        /// </summary>
        private bool isPNSending = false;
        public event EventHandler<pushnotification> evtSendPushNotification = null;
        private string deviceId = "";
        /// <summary>
        /// Counter appended to generated ids. It is incremented with Interlocked because batches
        /// are added from several threads.
        /// </summary>
        private int intPNCounter = 0;

        public PushNotificationLogic(string deviceId)
        {
            this.deviceId = deviceId;
            pushnotifications = new List<pushnotification>();
            obLockPN = new Object();
            obLockSendingPN = new Object();
        }
        /// <summary>
        /// Returns at once. A helper thread takes obLockSendingPN and, only if no worker is running
        /// and the queue is not empty, marks sending and starts the worker; calls made while a
        /// worker runs do nothing.
        /// </summary>
        public void StartSendingPushNotification()
        {
            try
            {
                Thread thPNSending = new Thread(delegate()
                {
                    Monitor.Enter(obLockSendingPN);
                    try
                    {
                        if (!isPNSending && GetPushNotificationCount() > 0)
                        {
                            isPNSending = true;
                            Thread thexePNSend = new Thread(delegate()
                            {
                                try
                                {
                                    int intcounter = 0;
                                    // The worker never removes items itself; it only reads the
                                    // head.
                                    while (GetPushNotificationCount() > 0)
                                    {
                                        pushnotification obPN = GetPushNotification(0);
                                        if (obPN != null)
                                        {
                                            if (evtSendPushNotification != null)
                                            {
                                                evtSendPushNotification(this, obPN);
                                            }
                                            Thread.Sleep(1000);
                                            // Waits once a second while the head still has the
                                            // same id, and each time intcounter reaches 8 it
                                            // raises the notification again. For the first item a
                                            // worker handles, a head that stays 20 s is raised at
                                            // the start and again after about 9 and 17 s.
                                            for (pushnotification ob = GetPushNotification(0); GetPushNotificationCount() > 0 && ob != null && ob.id == obPN.id; ob = GetPushNotification(0))
                                            {
                                                intcounter++;
                                                Thread.Sleep(1000);
                                                if (intcounter == 8)
                                                {
                                                    if (evtSendPushNotification != null)
                                                    {
                                                        evtSendPushNotification(this, obPN);
                                                    }
                                                    intcounter = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception er) { Console.WriteLine(er.StackTrace); }
                                finally
                                {
                                    // Clearing the flag and re-checking the count picks up items
                                    // added after the loop saw an empty queue but before the flag
                                    // dropped; their own start calls had found a worker still
                                    // running.
                                    isPNSending = false;
                                    if (GetPushNotificationCount() > 0)
                                        StartSendingPushNotification();
                                }
                            });
                            thexePNSend.IsBackground = true;
                            thexePNSend.Start();
                        }
                    }
                    catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                    finally { Monitor.Exit(obLockSendingPN); }
                });
                thPNSending.IsBackground = true;
                thPNSending.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Builds the request. The optional "type" and "key" extras go into data only when not
        /// empty, and the member list is then split into batches on a background thread.
        /// </summary>
        public void SendPushNotification(List<string> members, string strItemId, string strName, string strRef, string strText, string strId, string strPNType, string strSenderMemberId, string strDeviceId, string strDataType, string strKey)
        {
            try
            {
                pushnotification1 pnJson = new pushnotification1
                {
                    item = strItemId,
                    device = strDeviceId,
                    members = members,
                    id = strId,
                    name = strName,
                    @ref = strRef,
                    text = strText,
                    type = strPNType,
                    sendermember = strSenderMemberId
                };
                pnJson.data = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(strDataType))
                    pnJson.data.Add("type", strDataType);
                if (!string.IsNullOrEmpty(strKey))
                    pnJson.data.Add("key", strKey);
                AddNewPushNotificationInThread(pnJson);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// On a background thread, cuts the member list into runs of five and queues one
        /// notification per run, all sharing the same data dictionary. For example, 12 members give
        /// "m1,...,m5", "m6,...,m10" and "m11,m12". An empty list queues one notification with
        /// members "", and a null list throws inside the thread, which is logged, and nothing is
        /// queued.
        /// </summary>
        public void AddNewPushNotificationInThread(pushnotification1 pushnotification)
        {
            try
            {
                Thread thPNSending = new Thread(delegate(object sender)
                {
                    try
                    {

                        if (sender != null && sender is pushnotification1)
                        {
                            pushnotification1 obPushnotification = sender as pushnotification1;
                            int index = 0;
                            string members = "";
                            if (obPushnotification.members.Count > 0)
                            {
                                foreach (string strId in obPushnotification.members)
                                {
                                    members += strId + ",";
                                    index += 1;
                                    if (index == 5)
                                    {

                                        if (!string.IsNullOrEmpty(members))
                                        {
                                            // Drops the trailing comma added after the batch's
                                            // last id.
                                            members = members.Remove(members.Length - 1, 1);
                                        }
                                        AddNewPushNotification(obPushnotification.@ref, obPushnotification.item, obPushnotification.name,
                                            obPushnotification.text, obPushnotification.type, obPushnotification.data,
                                             members, obPushnotification.sendermember);
                                        members = "";
                                        index = 0;
                                    }
                                }
                                if (!string.IsNullOrEmpty(members))
                                {
                                    if (!string.IsNullOrEmpty(members))
                                    {
                                        members = members.Remove(members.Length - 1, 1);
                                    }
                                    AddNewPushNotification(obPushnotification.@ref, obPushnotification.item, obPushnotification.name,
                                                obPushnotification.text, obPushnotification.type, obPushnotification.data,
                                                 members, obPushnotification.sendermember);
                                }
                            }
                            else
                            {
                                AddNewPushNotification(obPushnotification.@ref, obPushnotification.item, obPushnotification.name,
                                            obPushnotification.text, obPushnotification.type, obPushnotification.data,
                                             members, obPushnotification.sendermember);
                            }
                        }
                    }
                    catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                });
                thPNSending.IsBackground = true;
                thPNSending.Start(pushnotification);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// For "message" and "memberevent" types whose data type is "Group", the member ids move
        /// into data["group"] and members becomes empty, unless data already has a "group" entry.
        /// </summary>
        public void AddNewPushNotification(string @ref, string item, string name, string text, string type, Dictionary<string, string> data, string members, string strSenderMember)
        {
            try
            {
                if (type == "message" || type == "memberevent")
                {
                    if (data != null && data.ContainsKey("type"))
                    {
                        if (data["type"] == "Group")
                        {
                            // Copies the dictionary first. All batches of one request share the
                            // same data object, so adding "group" to it directly would make later
                            // batches see the key and skip their own members.
                            data = new Dictionary<string, string>(data);
                            if (!data.ContainsKey("group"))
                            {
                                data.Add("group", members);
                                members = "";
                            }
                        }
                    }
                }
                pushnotification pnJson = new pushnotification
                {
                    data = data,
                    device = "",
                    id = deviceId + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Interlocked.Increment(ref intPNCounter),
                    item = item,
                    members = members,
                    name = name,
                    @ref = @ref,
                    text = text,
                    type = type,
                    sendermember = strSenderMember
                };
                AddNewPushNotification(pnJson);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Appends under obLockPN, then starts a sender after releasing the lock; the sender starts
        /// even if the add failed.
        /// </summary>
        public void AddNewPushNotification(pushnotification obPushNotification)
        {
            Monitor.Enter(obLockPN);
            try
            {
                pushnotifications.Add(obPushNotification);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally
            {
                Monitor.Exit(obLockPN);
                StartSendingPushNotification();
            }
        }
        /// <summary>
        /// List.Remove removes the first element equal to the argument, and pushnotification does
        /// not override Equals, so this matches by reference.
        /// </summary>
        public void RemovePushNotification(pushnotification obPushNotification)
        {
            Monitor.Enter(obLockPN);
            try
            {
                pushnotifications.Remove(obPushNotification);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally
            {
                Monitor.Exit(obLockPN);
            }
        }
        /// <summary>
        /// An out-of-range index throws ArgumentOutOfRangeException, which is logged, and the list
        /// stays unchanged.
        /// </summary>
        public void RemovePushNotification(int index)
        {
            Monitor.Enter(obLockPN);
            try
            {
                pushnotifications.RemoveAt(index);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally
            {
                Monitor.Exit(obLockPN);
            }
        }
        /// <summary>
        /// Removing the current head this way is what ends the worker's wait on it.
        /// </summary>
        public void RemovePushNotification(string strId)
        {
            try
            {
                pushnotification obPN = GetPushNotification(strId);
                if (obPN != null)
                {
                    RemovePushNotification(obPN);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        public void ClearPushNotification()
        {
            Monitor.Enter(obLockPN);
            try
            {
                pushnotifications.Clear();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally
            {
                Monitor.Exit(obLockPN);
            }
        }
        /// <summary>
        /// Returns the first item whose id matches, or null.
        /// </summary>
        public pushnotification GetPushNotification(string id)
        {
            pushnotification obPN = null;
            Monitor.Enter(obLockPN);
            try
            {
                obPN = pushnotifications.Find(k => k.id == id);

            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally
            {
                Monitor.Exit(obLockPN);
            }

            return obPN;
        }
        /// <summary>
        /// Returns null rather than throwing when the index is past the end. A negative index
        /// throws inside the method and is logged, also giving null.
        /// </summary>
        public pushnotification GetPushNotification(int index)
        {
            pushnotification obPN = null;
            Monitor.Enter(obLockPN);
            try
            {
                if (pushnotifications.Count > index)
                    obPN = pushnotifications[index];

            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally
            {
                Monitor.Exit(obLockPN);
            }

            return obPN;
        }
        public int GetPushNotificationCount()
        {
            int count = 0;
            Monitor.Enter(obLockPN);
            try
            {
                count = pushnotifications.Count;

            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            finally
            {
                Monitor.Exit(obLockPN);
            }
            return count;
        }
    }
}
