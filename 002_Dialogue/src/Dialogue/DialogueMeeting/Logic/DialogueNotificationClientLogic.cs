/*
 * Connects the meeting client to a notification service. Incoming JSON strings arrive through
 * OnDataFromNotificationManager and are deserialized into a parsing object. They are then routed
 * by notifydata.action, or by whichever payload field is set, into events and into the pending
 * lists kept by ScheduleMeetingLogic, PushNotificationLogic and PingStickerLogic. Outgoing data
 * from those helpers' events, pings and acks all leave through NotificationClientLogic, which the
 * constructor builds and hands this object as its client. Sent meeting invitations stay in a
 * locked list until an ackmeetingrequest arrives; a waiter thread resends after 15 seconds and
 * reports failure after 30.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web.Script.Serialization;
using TelleTra.Device;
using NotificationClientLib.NotificationClient.Logic;
using NotificationClientLib.NotificationClient.Data;
using NotificationClientLib;
using TelleTra;

namespace Dialogue.DialogueMeeting.Logic
{
    public class DialogueNotificationClientLogic: INotificationClient
    {

        [System.Runtime.InteropServices.DllImport("wininet.dll")]
        extern static bool InternetGetConnectedState(out int intDescription, int intReservedValue);

        /// <summary>
        /// Used only as a timed wait by Sleep; nothing in this class sets it, so each wait runs for
        /// its full timeout.
        /// </summary>
        private ManualResetEvent obSleepEvent;

        /// <summary>
        /// Owns the connection to the notification server; every send, the isUDPListenRunning flag
        /// and the device id, name and type put in outgoing messages come from this object.
        /// </summary>
        public NotificationClientLogic obNotificationClientLogic = null;
        /// <summary>
        /// Helper objects that keep their own pending items. The constructor wires their send
        /// events to SendDataInThread, and UDPListen removes their items when the matching ack
        /// action arrives.
        /// </summary>
        public PushNotificationLogic pushNotificationLogic = null;
        public PingStickerLogic obPingStickerLogic = null;
        public ScheduleMeetingLogic scheduleMeetingLogic = null;

        /// <summary>
        /// Invitations sent by SendMeetingInvitation that are not yet acknowledged, looked up by
        /// meetingid. Every access goes through lockMeetingInvitation because the listener, sender
        /// and waiter threads all touch it.
        /// </summary>
        List<notifydata> lstMeetingInvitation;
        object lockMeetingInvitation = null;

        /// <summary>
        /// Single reusable ping message; RequestMembersStatus overwrites its fields on each call
        /// instead of creating a new object.
        /// </summary>
        notifydata pingData = new notifydata();

        //~~~~~~~~~~~~~~~~~~Event handlers~~~~~~~~~~~~~~~~~~~~//
        public event EventHandler<ScheduleMeetingData> evtSavedSchduleMeeting;
        /// <summary>
        /// Events are raised on whichever thread handled the message: the caller of
        /// OnDataFromNotificationManager for the synchronous cases, or a background worker thread
        /// for the others. Handlers that touch UI must marshal the call themselves.
        /// </summary>
        public event EventHandler<ScheduleMeetingData> evtStartSchduleMeeting;
        public event EventHandler<notifydata> evtGotMeetingInvitation;
        public event EventHandler<notifydata> evtMeetingInvitationFailed;
        public event EventHandler<notifydata> evtStatusRequestJoinSchduleMeeting;
        public event EventHandler<notifydata> evtResponseJoinScheduledMeeting;
        public event EventHandler<SendMemberData> evtRequestedMember;
        public event EventHandler<string> evtMeetingJoinFailed;
        public event EventHandler<string> evtMeetingJoinSuccess;
        public event EventHandler<string> evtUpdateAvailablityStatus;
        public event EventHandler<string> evtDeleteScheduledMeeting;
        public event EventHandler evtAskAvailablity;
        public event EventHandler<communitymemberstatus> evtUpdateMembersStatus;
        public event EventHandler<pushnotification> evtGotPushNotification;
        public event EventHandler<NotificationClientLib.NotificationClient.Data.sticker> evtGotPingStickerData;

        /// <summary>
        /// Identity given to the constructor; both values go into NotificationClientLogic and into
        /// every ping.
        /// </summary>
        private string strMemberId;
        private string strType;

        /// <summary>
        /// Each lock pairs an ack handler with its status handler, so moving an item from the
        /// pending list to the ack-pending list and the later lookup in the ack-pending list never
        /// interleave.
        /// </summary>
        private object obLockScheduleAck = new object();
        private object obLockRequestJoinScheduleAck = new object();

        /// <summary>
        /// Builds the client and its helpers and wires their send events. The device id comes from
        /// the static session data when set, otherwise from DeviceLogic.
        /// </summary>
        public DialogueNotificationClientLogic(string strMemberId, string strType)
        {
            this.strMemberId = strMemberId;
            this.strType = strType;
            string strDeviceId =  TelleTra.CytazaStaticData.strDeviceId;
            if( string.IsNullOrEmpty(strDeviceId) )
            {
                strDeviceId = new DeviceLogic().GetUniqueNumber();
            }
            // A built-in server address and port are used unless the session status supplies its
            // own values.
            string strNotifyIP = "203.0.113.10";
            int intPort = 59;
            if (!string.IsNullOrEmpty(CytazaStaticData.obSessionStatus.strNotifyIP))
            {
                strNotifyIP = CytazaStaticData.obSessionStatus.strNotifyIP;
            }
            if (!string.IsNullOrEmpty(CytazaStaticData.obSessionStatus.strNotifyPort))
            {
                // A port string that is not a valid int (for example "abc", or a value beyond int
                // range) makes int.Parse throw; the catch logs it and keeps the default port.
                try
                {
                    intPort = int.Parse(CytazaStaticData.obSessionStatus.strNotifyPort);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                    intPort = 59;
                }
            }
            // This object is passed in as the INotificationClient. The device name is the session
            // user name followed by "'s Windows", and the device type is "computer".
            obNotificationClientLogic = new NotificationClientLogic(false, "", strMemberId, strType, strDeviceId, CytazaStaticData.obSessionStatus.strUserName + "'s Windows", "computer", CytazaStaticData.strAppId, CytazaStaticData.strDisplayAppName, this, strNotifyIP, intPort);
            obSleepEvent = new ManualResetEvent(false);
            lockMeetingInvitation = new object();
            lstMeetingInvitation = new List<notifydata>();
            pushNotificationLogic = new PushNotificationLogic(strDeviceId);
            // Each helper's send event is routed to SendDataInThread, so the items the helpers
            // raise go out through the same client connection as everything else.
            pushNotificationLogic.evtSendPushNotification += PushNotificationLogic_evtSendPushNotification;

            scheduleMeetingLogic = new ScheduleMeetingLogic();
            scheduleMeetingLogic.evtSendScheduleMeetingData += ScheduleMeetingLogic_evtSendScheduleMeetingData;
            scheduleMeetingLogic.evtSendRemoveScheduleMeetingData += ScheduleMeetingLogic_evtSendRemoveScheduleMeetingData;
            scheduleMeetingLogic.evtSendRequestJoinScheduleMeetingData += ScheduleMeetingLogic_evtSendRequestJoinScheduleMeetingData;

            obPingStickerLogic = new PingStickerLogic();
            obPingStickerLogic.evtSendPingStickerData += ObPingStickerLogic_evtSendPingStickerData;
        }

        /// <summary>
        /// Forwards a sticker raised by PingStickerLogic; a later acksticker removes it from that
        /// helper using the key in notifydata.data. Exceptions are logged here, so a failed send
        /// does not propagate back into the helper that raised the event.
        /// </summary>
        private void ObPingStickerLogic_evtSendPingStickerData(object sender, NotificationClientLib.NotificationClient.Data.sticker e)
        {
            try
            {
                SendDataInThread(e);
            }
            catch( Exception ex )
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards a join request. Its ackrequestjoinschedulemeeting moves the entry to the
        /// ack-pending list, and statusrequestjoinschedulemeeting completes it.
        /// </summary>
        private void ScheduleMeetingLogic_evtSendRequestJoinScheduleMeetingData(object sender,notifydata e)
        {
            try
            {
                SendDataInThread(e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards a removal; ackremoveschedulemeeting drops the stored entry and raises
        /// evtDeleteScheduledMeeting.
        /// </summary>
        private void ScheduleMeetingLogic_evtSendRemoveScheduleMeetingData(object sender, notifydata e)
        {
            try
            {
                SendDataInThread(e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards a new scheduled meeting; ackschedulemeeting and then statusschedulemeeting
        /// complete it.
        /// </summary>
        private void ScheduleMeetingLogic_evtSendScheduleMeetingData(object sender, ScheduleMeetingData e)
        {
            try
            {
                SendDataInThread(e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards a push notification; ackpushnotification removes it from PushNotificationLogic.
        /// </summary>
        private void PushNotificationLogic_evtSendPushNotification(object sender, pushnotification e)
        {
            try
            {
                SendDataInThread(e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Blocks the calling thread for up to intMiliSeconds; WaitForAckMeetingInvitation uses it
        /// as its one-second tick. Passing true for exitContext leaves any synchronization domain
        /// before the wait.
        /// </summary>
        public void Sleep(int intMiliSeconds)
        {
            try
            {
                obSleepEvent.WaitOne(intMiliSeconds, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends a ping carrying this device's status and community selection. An ackping reply is
        /// handled in UDPListen, which raises evtUpdateAvailablityStatus and counts toward
        /// evtAskAvailablity.
        /// </summary>
        public void RequestMembersStatus(string strMyStatus, string strCommunities, string strSelctedCommunities, string timestamp,
            string strVerify)
        {
            try
            {
                pingData.action = "ping";
                pingData.data = "";
                pingData.memberid = strMemberId;
                pingData.memberjiveid = "";
                pingData.type = strType;
                pingData.message = "";
                pingData.status = strMyStatus;
                pingData.deviceid = obNotificationClientLogic.strDeviceId;
                pingData.devicename = obNotificationClientLogic.strDeviceName;
                pingData.devicetype = obNotificationClientLogic.strDeviceType;
                pingData.appid = CytazaStaticData.strAppId;
                pingData.appname = CytazaStaticData.strDisplayAppName;
                // otherdata is cleared rather than replaced when it already exists. Without the
                // clear, the Add calls below would throw on keys left over from the previous ping.
                if (pingData.otherdata == null)
                    pingData.otherdata = new Dictionary<string, string>();
                else pingData.otherdata.Clear();
                pingData.otherdata.Add("communities", strCommunities);
                pingData.otherdata.Add("selectedcommunity", strSelctedCommunities);
                pingData.otherdata.Add("timestamp", timestamp);
                // verify is added only when given, so a ping carries three or four otherdata
                // entries.
                if (!string.IsNullOrEmpty(strVerify))
                    pingData.otherdata.Add("verify", strVerify);
                SendDataInThread(pingData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Decodes one incoming JSON message and dispatches it. A message with notifydata is routed
        /// by its action. Otherwise only the first non-null of SendMemberData,
        /// communitymemberstatus, pushnotification, ScheduleMeetingData and sticker is handled, in
        /// that order. Unknown actions, empty input and input that fails to deserialize are
        /// ignored.
        /// </summary>
        public void UDPListen(string strMessage)
        {
            try
            {
                if (!string.IsNullOrEmpty(strMessage))
                {
                    parsing objDataParser = GetServiceResponse(strMessage, typeof(parsing)) as parsing;
                    if (objDataParser != null)
                    {
                        if (objDataParser.notifydata != null)
                        {
                            switch (objDataParser.notifydata.action)
                            {
                                // Sticker ack: the sticker keyed by data is dropped from
                                // PingStickerLogic. The removal runs on a background thread, so
                                // the caller returns without waiting for it.
                                case "acksticker":
                                {
                                    Thread t = new Thread((sender) => {
                                        try
                                        {
                                            if (sender!=null && sender is notifydata)
                                            {
                                                notifydata pingData = sender as notifydata;
                                                obPingStickerLogic.RemovePingSticker(pingData.data);
                                            }
                                        }
                                        catch(Exception ex )
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                    t.IsBackground = true;
                                    t.Start(objDataParser.notifydata);
                                    break;
                                }
                                // The ack is sent on the calling thread before the event, echoing
                                // data, memberid, deviceid and message back. The event handler
                                // then runs on its own background thread with the original
                                // notifydata.
                                case "responsejoinschedulemeeting":
                                {
                                    notifydata objnotifydata = new notifydata();
                                    objnotifydata.action = "ackresponsejoinschedulemeeting";
                                    objnotifydata.data = objDataParser.notifydata.data;
                                    objnotifydata.memberid = objDataParser.notifydata.memberid;
                                    objnotifydata.deviceid = objDataParser.notifydata.deviceid;
                                    objnotifydata.message = objDataParser.notifydata.message;

                                    SendDataInThread(objnotifydata);

                                    Thread t = new Thread((sender) =>
                                    {
                                        try
                                        {
                                            evtResponseJoinScheduledMeeting?.Invoke(null, sender as notifydata);
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                    t.IsBackground = true;
                                    t.Start(objDataParser.notifydata);
                                    break;
                                }
                                // Removal ack: the pending removal is dropped if one is found.
                                // evtDeleteScheduledMeeting is raised with data even when no
                                // pending entry matched.
                                case "ackremoveschedulemeeting":
                                {
                                    Thread t = new Thread((sender)=>{
                                        try
                                        {
                                            if( sender != null && sender is notifydata )
                                            {
                                                notifydata objnotifydata = sender as notifydata;
                                                notifydata obRemoveScheduleMeeting = scheduleMeetingLogic.GetRemoveScheduleMeeting(objnotifydata.data);
                                                if (obRemoveScheduleMeeting != null)
                                                {
                                                    scheduleMeetingLogic.RemoveRemoveScheduleMeeting(obRemoveScheduleMeeting);
                                                }
                                                evtDeleteScheduledMeeting?.Invoke(null, objnotifydata.data);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });

                                    t.IsBackground = true;
                                    t.Start(objDataParser.notifydata);
                                    break;
                                }
                                // First step of saving a scheduled meeting: under
                                // obLockScheduleAck, the entry is moved from the pending list to
                                // the ack-pending list. If data matches nothing pending, nothing
                                // changes.
                                case "ackschedulemeeting":
                                {
                                    Thread t1 = new Thread((sender) => {
                                        System.Threading.Monitor.Enter(obLockScheduleAck);
                                        try
                                        {
                                            if (sender != null && sender is notifydata)
                                            {
                                                notifydata objnotifydata = sender as notifydata;
                                                // The data string is the key shared by all of
                                                // ScheduleMeetingLogic's lookups for this meeting.
                                                ScheduleMeetingData obScheduleMeetingData = scheduleMeetingLogic.GetScheduleMeeting(objnotifydata.data);
                                                if (obScheduleMeetingData != null)
                                                {
                                                    scheduleMeetingLogic.RemoveScheduleMeeting(obScheduleMeetingData);
                                                    scheduleMeetingLogic.AddUniqueNewScheduleMeetingAck(obScheduleMeetingData);

                                                }
                                            
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            System.Threading.Monitor.Exit(obLockScheduleAck);
                                        }

                                    });
                                    t1.IsBackground = true;
                                    t1.Start(objDataParser.notifydata);
                                    break;
                                }
                                // Second step: the meeting is looked up in the ack-pending list
                                // and removed. evtSavedSchduleMeeting is raised only when message
                                // equals "success"; any other message drops the entry without an
                                // event. A status handled before its ack finds nothing and raises
                                // no event.
                                case "statusschedulemeeting":
                                {
                                    Thread t2 = new Thread((sender) => {
                                        System.Threading.Monitor.Enter(obLockScheduleAck);
                                        try
                                        {
                                            if (sender != null && sender is notifydata)
                                            {
                                                notifydata objnotifydata = sender as notifydata;
                                                ScheduleMeetingData obScheduleMeetingData = scheduleMeetingLogic.GetScheduleMeetingAck(objnotifydata.data);
                                                if (obScheduleMeetingData != null)
                                                {
                                                    scheduleMeetingLogic.RemoveScheduleMeetingAck(obScheduleMeetingData);
                                                    if (objnotifydata.message == "success")
                                                    {
                                                        evtSavedSchduleMeeting?.Invoke(this, obScheduleMeetingData);
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            System.Threading.Monitor.Exit(obLockScheduleAck);
                                        }

                                    });
                                    t2.IsBackground = true;
                                    t2.Start(objDataParser.notifydata);
                                    break;
                                }
                                // Same two-step pattern for join requests, guarded by
                                // obLockRequestJoinScheduleAck: the ack moves the request from the
                                // pending list to the ack-pending list.
                                case "ackrequestjoinschedulemeeting":
                                {
                                    Thread t1 = new Thread((sender) => {
                                        System.Threading.Monitor.Enter(obLockRequestJoinScheduleAck);
                                        try
                                        {
                                            if (sender != null && sender is notifydata)
                                            {
                                                notifydata objnotifydata = sender as notifydata;
                                                notifydata obScheduleMeetingData = scheduleMeetingLogic.GetRequestJoinScheduleMeeting(objnotifydata.data);
                                                if (obScheduleMeetingData != null)
                                                {
                                                    scheduleMeetingLogic.RequestJoinRemoveScheduleMeeting(obScheduleMeetingData);
                                                    scheduleMeetingLogic.AddUniqueNewRequestJoinScheduleMeetingAck(obScheduleMeetingData);
                                                }

                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            System.Threading.Monitor.Exit(obLockRequestJoinScheduleAck);
                                        }

                                    });
                                    t1.IsBackground = true;
                                    t1.Start(objDataParser.notifydata);
                                    break;
                                }
                                // Completes a join request: the entry leaves the ack-pending list
                                // and evtStatusRequestJoinSchduleMeeting is raised. The server's
                                // message string is the sender and the stored request is the data,
                                // for every message value, unlike the schedule-meeting status,
                                // which filters on "success".
                                case "statusrequestjoinschedulemeeting":
                                {
                                    Thread t2 = new Thread((sender) => {
                                        System.Threading.Monitor.Enter(obLockRequestJoinScheduleAck);
                                        try
                                        {
                                            if (sender != null && sender is notifydata)
                                            {
                                                notifydata objnotifydata = sender as notifydata;
                                                notifydata obScheduleMeetingData = scheduleMeetingLogic.GetRequestJoinScheduleMeetingAck(objnotifydata.data);
                                                if (obScheduleMeetingData != null)
                                                {
                                                    scheduleMeetingLogic.RequestJoinRemoveScheduleMeetingAck(obScheduleMeetingData);
                                                    evtStatusRequestJoinSchduleMeeting?.Invoke(objnotifydata.message, obScheduleMeetingData);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            System.Threading.Monitor.Exit(obLockRequestJoinScheduleAck);
                                        }

                                    });
                                    t2.IsBackground = true;
                                    t2.Start(objDataParser.notifydata);
                                    break;
                                }
                                // Push notification ack: the notification keyed by data is removed
                                // from PushNotificationLogic on a background thread.
                                case "ackpushnotification":
                                {
                                    Thread t = new Thread((sender) => {
                                        try
                                        {
                                            if (sender != null && sender is notifydata)
                                            {
                                                notifydata pushNotificationData = sender as notifydata;
                                                pushNotificationLogic.RemovePushNotification(pushNotificationData.data);

                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                    t.IsBackground = true;
                                    t.Start(objDataParser.notifydata);
                                    break;
                                }
                                // Handled on the calling thread. A non-empty status is reported
                                // with the whole notifydata as sender, whether or not the ack
                                // carries a verify entry; an empty status raises nothing.
                                case "ackping":
                                {
                                    if (objDataParser.notifydata.otherdata != null && objDataParser.notifydata.otherdata.Count > 0 && objDataParser.notifydata.otherdata.ContainsKey("verify"))
                                    {
                                        if (!string.IsNullOrEmpty(objDataParser.notifydata.status))
                                        {
                                            evtUpdateAvailablityStatus?.Invoke(objDataParser.notifydata, objDataParser.notifydata.status);
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(objDataParser.notifydata.status))
                                        {
                                            evtUpdateAvailablityStatus?.Invoke(objDataParser.notifydata, objDataParser.notifydata.status);
                                        }
                                    }
                                     // ackCount starts at 0 and is incremented after the check.
                                     // evtAskAvailablity therefore fires on the 6th ackping (it
                                     // sees 5, resets to 0, raises, then counts to 1) and then on
                                     // every 5th after that: 11th, 16th and so on.
                                     if (ackCount >= 5)
                                    {
                                        ackCount = 0;
                                        evtAskAvailablity?.Invoke(null, null);
                                    }
                                    ackCount++;
                                    break;
                                }
                                // Incoming invitation: an ackmeetingrequest is built that
                                // addresses the sender, whose senderdeviceid and sendermemberid
                                // become deviceid and memberid, and names this device and member
                                // as sender. It is sent before evtGotMeetingInvitation is raised,
                                // so the ack does not wait on the handler.
                                case "meetingrequest":
                                {
                                    Thread t = new Thread((obj) =>
                                    {
                                        try
                                        {
                                            notifydata notifydata = obj as notifydata;
                                            notifydata objnotifydata = new notifydata()
                                            {
                                                action = "ackmeetingrequest",
                                                deviceid = notifydata.senderdeviceid,
                                                senderdeviceid = obNotificationClientLogic.strDeviceId,
                                                appid = CytazaStaticData.strAppId,
                                                meetingid = notifydata.meetingid,
                                                memberid = notifydata.sendermemberid,
                                                sendermemberid = CytazaStaticData.obSessionStatus.strMemberAPIId
                                            };
                                            SendDataInThread(objnotifydata);
                                            evtGotMeetingInvitation?.Invoke(this, notifydata);
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                    t.IsBackground = true;
                                    t.Start(objDataParser.notifydata);
                                    break;
                                }
                                // Ack for an invitation this client sent. Removing it from
                                // lstMeetingInvitation is what ends WaitForAckMeetingInvitation's
                                // loop without a failure event.
                                case "ackmeetingrequest":
                                {
                                    notifydata objInvitation = GetMeetingInvitation(objDataParser.notifydata.meetingid);
                                    if (objInvitation != null)
                                        RemoveMeetingInvitation(objInvitation);
                                    break;
                                }
                                // The declining notifydata goes to the same event that an
                                // invitation timeout raises.
                                case "declinemeetingrequest":
                                {
                                    evtMeetingInvitationFailed?.Invoke(this, objDataParser.notifydata);
                                    break;
                                }
                                // A member lookup with no result raises the event with the member
                                // id as sender and null data. A found member arrives as
                                // SendMemberData with its id as sender, so handlers tell the two
                                // apart by the null.
                                case "nomember":
                                {
                                    evtRequestedMember?.Invoke(objDataParser.notifydata.memberid, null);
                                    break;
                                }
                            }
                        }
                        else if (objDataParser.SendMemberData != null)
                        {
                            evtRequestedMember?.Invoke(objDataParser.SendMemberData.id, objDataParser.SendMemberData);
                        }
                        else if(objDataParser.communitymemberstatus != null)
                        {
                            // Member status updates are passed straight through, with no ack sent.
                            evtUpdateMembersStatus?.Invoke(null, objDataParser.communitymemberstatus);
                        }
                        else if(objDataParser.pushnotification != null)
                        {
                            // Server push notifications are acknowledged before the event is
                            // raised. The ack carries the push id in data and this device and
                            // member in both the target and the sender fields.
                            notifydata ndata = new notifydata()
                            {
                                action = "ackforserverpushnotification",
                                data = objDataParser.pushnotification.id,
                                deviceid = obNotificationClientLogic.strDeviceId,
                                senderdeviceid = obNotificationClientLogic.strDeviceId,
                                appid = CytazaStaticData.strAppId,
                                meetingid = "",
                                memberid = CytazaStaticData.obSessionStatus.strMemberAPIId,
                                sendermemberid = CytazaStaticData.obSessionStatus.strMemberAPIId
                            };
                            SendDataInThread(ndata);
                            evtGotPushNotification?.Invoke(this, objDataParser.pushnotification);
                        }
                        else if (objDataParser.ScheduleMeetingData != null )
                        {
                            // A ScheduleMeetingData payload without notifydata is raised as
                            // evtStartSchduleMeeting and is not matched against any pending list.
                            evtStartSchduleMeeting?.Invoke(this, objDataParser.ScheduleMeetingData);
                        }
                        else if (objDataParser.sticker != null)
                        {
                            // Stickers from the server get the same kind of ack as push
                            // notifications, with the sticker id in data.
                            notifydata ndata = new notifydata()
                            {
                                action = "ackforserversticker",
                                data = objDataParser.sticker.id,
                                deviceid = obNotificationClientLogic.strDeviceId,
                                senderdeviceid = obNotificationClientLogic.strDeviceId,
                                appid = CytazaStaticData.strAppId,
                                meetingid = "",
                                memberid = CytazaStaticData.obSessionStatus.strMemberAPIId,
                                sendermemberid = CytazaStaticData.obSessionStatus.strMemberAPIId
                            };
                            SendDataInThread(ndata);
                            evtGotPingStickerData?.Invoke(this, objDataParser.sticker);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions from parsing or dispatch on the calling thread; the worker
                // threads catch their own exceptions.
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.Source);
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Counts ackping messages handled by UDPListen; the ackping case decides when it resets.
        /// </summary>
        int ackCount = 0;

        private static string GetJSON(object Item)
        {
            string strJSONvalue = "";
            try
            {
                var jsonSerialiser = new JavaScriptSerializer();
                strJSONvalue = jsonSerialiser.Serialize(Item);
                strJSONvalue = "{\"" + Item.GetType().Name.ToString()
                               + "\":" + strJSONvalue + "}";
            }
            catch( Exception ex )
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strJSONvalue;
        }


        /// <summary>
        /// Deserializes strResult into type t with JavaScriptSerializer. Malformed JSON, or a shape
        /// that cannot be converted, is logged with the raw input between ====== markers. Null is
        /// returned instead of throwing, which UDPListen treats as nothing to do.
        /// </summary>
        public object GetServiceResponse(string strResult, Type t)
        {
            object obj = null;
            try
            {
                var jsonSerialiser = new JavaScriptSerializer();
                obj = jsonSerialiser.Deserialize(strResult, t);
                return obj;
            }
            catch (Exception ex)
            {
                Console.WriteLine("======");
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine(strResult);
                Console.WriteLine("======");
            }
            return obj;
        }

        /// <summary>
        /// Adds without checking for duplicates; SendMeetingInvitation checks by meetingid first.
        /// </summary>
        public void AddMeetingInvitation(notifydata obInvitationData)
        {
            System.Threading.Monitor.Enter(lockMeetingInvitation);
            try
            {
                lstMeetingInvitation.Add(obInvitationData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockMeetingInvitation);
            }
        }

        /// <summary>
        /// Removing the entry is the signal that ends any WaitForAckMeetingInvitation loop for that
        /// meeting.
        /// </summary>
        public void RemoveMeetingInvitation(notifydata obInvitationData)
        {
            System.Threading.Monitor.Enter(lockMeetingInvitation);
            try
            {
                lstMeetingInvitation.Remove(obInvitationData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockMeetingInvitation);
            }
        }

        /// <summary>
        /// Returns the first pending invitation whose meetingid matches, or null when none does,
        /// since List.Find returns default when nothing matches.
        /// </summary>
        public notifydata GetMeetingInvitation(string meetingId)
        {
            notifydata obInvitation = null;
            System.Threading.Monitor.Enter(lockMeetingInvitation);
            try
            {
                obInvitation = lstMeetingInvitation.Find(k => (k.meetingid == meetingId));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockMeetingInvitation);
            }
            return obInvitation;
        }

        /// <summary>
        /// Sends an invitation on a background thread. It is recorded only when no entry with that
        /// meetingid exists, so a resend keeps the original entry. When wait is "yes", a waiter
        /// thread is started.
        /// </summary>
        public void SendMeetingInvitation(notifydata obInvitationData)
        {
            try
            {
                Thread t = new Thread((obj) =>
                {
                    try
                    {
                        notifydata objMeetingInvitationAckData = obj as notifydata;
                        if (GetMeetingInvitation(objMeetingInvitationAckData.meetingid) == null)
                            AddMeetingInvitation(objMeetingInvitationAckData);
                        // SendData is called directly on this worker thread, unlike the other
                        // sends, which go through SendDataInThread.
                        obNotificationClientLogic.SendData(objMeetingInvitationAckData);
                        if (objMeetingInvitationAckData.wait == "yes")
                            WaitForAckMeetingInvitation(obInvitationData);
                    }
                    catch( Exception ex )
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                t.IsBackground = true;
                t.Start(obInvitationData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Polls once per second for up to 30 ticks while the listener runs and the invitation is
        /// still pending. With no ack, tick 15 resends the invitation. After tick 30 the loop ends
        /// with the entry still present, so the failure event is raised and the entry removed. An
        /// ack at tick 20 removes the entry and ends the loop with no event.
        /// </summary>
        public void WaitForAckMeetingInvitation(notifydata obInvitationData)
        {
            try
            {
                Thread t = new Thread((sender) => {
                    try
                    {
                        notifydata objInvitationData = sender as notifydata;
                        int intCount = 0;
                        while (obNotificationClientLogic.isUDPListenRunning && GetMeetingInvitation(objInvitationData.meetingid) != null && intCount < 30)
                        {
                            Sleep(1000);
                            intCount++;
                            if (intCount == 15)
                            {
                                // wait is set to "no" on the passed object before resending;
                                // otherwise the resend would start another waiter thread.
                                objInvitationData.wait = "no";
                                SendMeetingInvitation(objInvitationData);
                            }
                        }

                        // Failure is reported only when the loop ran out of ticks. An ack or a
                        // stopped listener that ends the loop raises nothing.
                        if ( obNotificationClientLogic.isUDPListenRunning && ( GetMeetingInvitation(objInvitationData.meetingid) != null ) && !(intCount < 30 ))
                        {
                            evtMeetingInvitationFailed?.Invoke(this, objInvitationData);
                            RemoveMeetingInvitation(objInvitationData);
                        }
                    }
                    catch( Exception ex )
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                t.IsBackground = true;
                t.Start(obInvitationData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Incoming messages enter here and are handled synchronously by UDPListen on the caller's
        /// thread; only some actions hand work to background threads.
        /// </summary>
        public void OnDataFromNotificationManager(string strMessage)
        {
            try
            {
                UDPListen(strMessage);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes the app id to NotificationClientLogic.SendRemoveMe; exceptions are logged, not
        /// thrown.
        /// </summary>
        public void SendRemoveMe()
        {
            try
            {
                obNotificationClientLogic.SendRemoveMe(CytazaStaticData.strAppId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the flag that WaitForAckMeetingInvitation checks on each tick. Setting it to false
        /// ends pending waits without raising evtMeetingInvitationFailed.
        /// </summary>
        public void SetIsUDPListenRunning(bool isUDPListenRunning)
        {
            try
            {
                obNotificationClientLogic.isUDPListenRunning = isUDPListenRunning;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Common outgoing path for pings, acks and helper items. Exceptions thrown by the client
        /// are logged and not passed to the caller.
        /// </summary>
        public void SendDataInThread(object obData)
        {
            try
            {
                obNotificationClientLogic.SendDataInThread(obData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
