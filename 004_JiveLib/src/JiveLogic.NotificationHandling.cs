/*
 * Routes each control notification from the route servers to the right piece of local state or UI
 * event, chosen by the notification's action string. The cases cover remote control, roles, route
 * sync, file transfer, private calls, mute and E2E status. Most cases first resolve the sender
 * through UpdateTime, which looks the peer up by connection id and stamps when it was last heard
 * from; a null result means an unknown sender and the case does nothing. Each route server's
 * routeack, on the message channel here and the text channel in ProcessText, feeds
 * AfterSyncWithRoute. That method starts the session once every required server has reported
 * connected. ProcessText parses text-channel payloads and handles the chat message, notification,
 * own-address info or port info they carry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Management;
using System.Security.Cryptography;
using System.Threading;
using NAudio.Wave;
using System.Windows;
using Concentus.Enums;
using Concentus.Structs;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace JiveLib
{
    public partial class JiveLogic
    {

        #region All Process

        /// <summary>
        /// Handles one decoded notification by its action; callers get nothing back, and any
        /// exception inside a case is caught at the bottom and only its stack trace is written to
        /// the console, so the rest of that case is skipped.
        /// </summary>
        private void ProcessMessageNotification(notification notification)
        {
            try
            {
                // Stamped before the switch, so even an unknown action updates the time the last
                // route message arrived, in ticks of 100 nanoseconds.
                gotMessageFromRoute = DateTime.Now.Ticks;

                // Captured by the dispatcher lambda in the audiostate case, so it must be a local
                // that outlives the switch statement.
                PeerSessionMemberData obMemberData = null;

                #region notification

                // Each of these starts null and is assigned by whichever case runs; several cases
                // reuse the same local for an unrelated purpose, so the name says nothing about
                // the case using it.
                PeerSessionMemberData obMemberRdDirect = null;

                PeerSessionMemberData obMemberAfterTp = null;

                PeerSessionMemberData obMemberRmToServerUDP = null;

                PeerSessionMemberData obMemberRmToServerTCPAck = null;

                PeerSessionMemberData obMemberRmToServerTCPAckUpdate = null;

                PeerSessionMemberData obMemberRmToServerTCPAckEnd = null;

                PeerSessionMemberData obMemberRmToServerAckAddFileSend = null;

                PeerSessionMemberData obMemberRmToServerAckAddFileRec = null;

                PeerSessionMemberData obMemberFileSendComplete = null;

                PeerSessionMemberData obMemberGotFileDownload = null;

                PeerSessionMemberData obMemberRecievedAll = null;

                PeerSessionMemberData obMemberRequestedMissingAtLast = null;

                PeerSessionMemberData obMemberErrorInSending = null;

                #endregion

                // Matching is exact and case-sensitive; an action not listed falls to default and
                // is dropped without any reply or event.
                switch (notification.action)
                {
                    #region Meeting Broker

                    #region Control

                    // The receiver of startcontrol becomes the controlling side if allowed: it
                    // acks, stores the sender's screen size, records the sender as
                    // obMemberControlRecieving, sets isControlSending and shows "Got control of
                    // ...".
                    case "startcontrol":

                        // Control is allowed by default when no login interface is attached; only
                        // that interface can refuse it.
                        bool blnControlAllowed = true;
                        if (obJiveLoginInterface != null)
                        {
                            blnControlAllowed = obJiveLoginInterface.isControlAllowed();
                        }

                        if (blnControlAllowed)
                        {
                            // An unknown sender yields null here, so nothing is acked and no
                            // control state changes; the request is silently dropped.
                            obMemberRmToServerTCPAck = UpdateTime(notification.connectionid);

                            if (obMemberRmToServerTCPAck != null)
                            {
                                // The empty data field is the accept signal: the peer's
                                // ackstartcontrol case treats empty data as accepted and anything
                                // else as declined.
                                SendMessageThroughServerTCP(new notification()
                                {
                                    action = "ackstartcontrol",
                                    data = "",
                                    connectionid = obOwnDetails.id,
                                }, obMemberRmToServerTCPAck);

                                // Data is expected as "width,height"; "1920,1080" sets width 1920
                                // and height 1080. With fewer than two parts the old values stay,
                                // and a part that fails to parse writes 0 into its field through
                                // the out parameter.
                                var strScreenSizes = notification.data.Split(',');

                                if (strScreenSizes.Length > 1)
                                {
                                    double.TryParse(strScreenSizes[0], out obControlLogic.dbReceiverScreenWidth);
                                    double.TryParse(strScreenSizes[1], out obControlLogic.dbReceiverScreenHeight);
                                }

                                // From here on this peer is the one whose screen the local control
                                // input is aimed at; closecontrol and ackleavecontrol clear it
                                // again.
                                obControlLogic.obMemberControlRecieving = obMemberRmToServerTCPAck;

                                isControlSending = true;

                                // Switches the local screen share to full when it is in any other
                                // state.
                                if (obOwnDetails.screenstate != "full")
                                {
                                    if (evtScreenShareFull != null)
                                        evtScreenShareFull(null, null);
                                }

                                if (evtHandleCursor != null)
                                    evtHandleCursor(null, null);

                                ShowToast("Got control of " + obMemberRmToServerTCPAck.name + "'s device.");
                            }
                        }
                        else
                        {
                            // Refusal path: the peer is still stamped and answered, with the
                            // non-empty "noallowed" data that the peer reads as a decline.
                            obMemberRmToServerTCPAck = UpdateTime(notification.connectionid);

                            if (obMemberRmToServerTCPAck != null)
                            {
                                SendMessageThroughServerTCP(new notification()
                                {
                                    action = "ackstartcontrol",
                                    data = "noallowed",
                                    connectionid = obOwnDetails.id,
                                }, obMemberRmToServerTCPAck);
                            }
                        }

                        break;
                    // Only an ack from the peer we asked, held in obRequestedStartControlMember,
                    // counts; acks from anyone else, or when no request is pending, are ignored.
                    // Both accept and decline clear the pending request.
                    case "ackstartcontrol":

                        obMemberRmToServerTCPAckUpdate = UpdateTime(notification.connectionid);
                        if (obMemberRmToServerTCPAckUpdate != null && obControlLogic.obRequestedStartControlMember != null && obControlLogic.obRequestedStartControlMember.id == obMemberRmToServerTCPAckUpdate.id)
                        {
                            // Empty data means the peer accepted: it is recorded as
                            // obMemeberControlSending and control receiving is switched on.
                            if (string.IsNullOrEmpty(notification.data))
                            {
                                obControlLogic.obRequestedStartControlMember = null;
                                obControlLogic.obMemeberControlSending = obMemberRmToServerTCPAckUpdate;

                                SetControlReceiving(true);

                                ShowToast(obMemberRmToServerTCPAckUpdate.name + " got control of your device.");
                            }
                            else
                            {
                                obControlLogic.obRequestedStartControlMember = null;

                                SetControlReceiving(false);

                                ShowToast(obMemberRmToServerTCPAckUpdate.name +
                                          " is declined to take control of your device.");
                            }

                            // The members panel refresh runs on a new background thread because
                            // dispatcher.Invoke waits until the UI thread finishes; calling it
                            // here would block this handler meanwhile. IsBackground keeps the
                            // thread from holding the process open.
                            Thread zz = new Thread(() =>
                            {
                                try
                                {
                                    dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            ResetMembersPanelUIOnChangeMemberType();
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                        finally
                                        {
                                        }
                                    });
                                }
                                catch (Exception exx)
                                {
                                    Console.WriteLine(exx.StackTrace);
                                }
                            });

                            zz.IsBackground = true;
                            zz.Start();
                        }

                        break;
                    // The controlled peer ends the session: after acking, the local side stops
                    // sending control. No check is made that the sender is the peer currently
                    // being controlled.
                    case "closecontrol":

                        obMemberRmToServerTCPAckEnd = UpdateTime(notification.connectionid);
                        if (obMemberRmToServerTCPAckEnd != null)
                        {
                            SendMessageThroughServerTCP(new notification()
                            {
                                action = "ackclosecontrol",
                                data = "",
                                connectionid = obOwnDetails.id,
                            }, obMemberRmToServerTCPAckEnd);

                            // Clearing the target and isControlSending together keeps the two in
                            // step; the same pair is set in startcontrol.
                            obControlLogic.obMemberControlRecieving = null;

                            isControlSending = false;

                            ShowToast(obMemberRmToServerTCPAckEnd.name + " has taken back control of his device.");
                        }

                        break;
                    // Accepted only from the peer held in obRequestedCloseControlMember; the
                    // pending request is cleared, control receiving is switched off and the
                    // members panel is refreshed.
                    case "ackclosecontrol":

                        obMemberRmToServerAckAddFileSend = UpdateTime(notification.connectionid);

                        if (obMemberRmToServerAckAddFileSend != null && obControlLogic.obRequestedCloseControlMember != null
                        && obControlLogic.obRequestedCloseControlMember.id ==
                                                       obMemberRmToServerAckAddFileSend.id)
                        {
                            obControlLogic.obRequestedCloseControlMember = null;

                            obControlLogic.obMemeberControlSending = null;

                            SetControlReceiving(false);
                            ShowToast("Taken back control from " + obMemberRmToServerAckAddFileSend.name + ".");

                            // Same background-thread refresh as in ackstartcontrol, so the handler
                            // does not wait on the UI thread.
                            Thread zz = new Thread(() =>
                            {
                                try
                                {
                                    dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            ResetMembersPanelUIOnChangeMemberType();
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                }
                                catch (Exception exx)
                                {
                                    Console.WriteLine(exx.StackTrace);
                                }
                            });

                            zz.IsBackground = true;
                            zz.Start();
                        }

                        break;
                    // The controlling peer has let go: the local side acks, forgets
                    // obMemeberControlSending and stops receiving control. The sender's identity
                    // is not compared with the current controller.
                    case "leavecontrol":

                        obMemberRmToServerAckAddFileRec = UpdateTime(notification.connectionid);
                        if (obMemberRmToServerAckAddFileRec != null)
                        {
                            SendMessageThroughServerTCP(new notification()
                            {
                                action = "ackleavecontrol",
                                data = "",
                                connectionid = obOwnDetails.id,
                            }, obMemberRmToServerAckAddFileRec);

                            obControlLogic.obMemeberControlSending = null;

                            SetControlReceiving(false);

                            ShowToast(obMemberRmToServerAckAddFileRec.name + " left control of your device.");

                            // Panel refresh again goes through a background thread for the same
                            // blocking reason as above.
                            Thread zz = new Thread(() =>
                            {
                                try
                                {
                                    dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            ResetMembersPanelUIOnChangeMemberType();
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                }
                                catch (Exception exx)
                                {
                                    Console.WriteLine(exx.StackTrace);
                                }
                            });

                            zz.IsBackground = true;
                            zz.Start();
                        }

                        break;
                    // Confirms our own leave request, and only when it comes from
                    // obRequestedLeaveControlMember; the local side then stops sending control.
                    case "ackleavecontrol":

                        obMemberFileSendComplete = UpdateTime(notification.connectionid);

                        if (obMemberFileSendComplete != null && obControlLogic.obRequestedLeaveControlMember != null && obControlLogic.obRequestedLeaveControlMember.id ==
                                                       obMemberFileSendComplete.id)
                        {
                            obControlLogic.obRequestedLeaveControlMember = null;

                            obControlLogic.obMemberControlRecieving = null;

                            isControlSending = false;

                            ShowToast("You left control of " + obMemberFileSendComplete.name + "'s device.");
                        }

                        break;
                    // Accepted only from the peer we currently control; the new size uses the same
                    // "width,height" format and keep-old-values rule as startcontrol.
                    case "updatescreensize":

                        obMemberGotFileDownload = UpdateTime(notification.connectionid);
                        if (obMemberGotFileDownload != null && obControlLogic.obMemberControlRecieving != null && obControlLogic.obMemberControlRecieving.id ==
                                                       obMemberGotFileDownload.id)
                        {
                            // The ack goes out before the size is parsed, so the peer is answered
                            // even if the data is malformed.
                            SendMessageThroughServerTCP(new notification()
                            {
                                action = "ackupdatescreensize",
                                data = "",
                                connectionid = obOwnDetails.id,
                            }, obMemberGotFileDownload);

                            var strScreenSizes = notification.data.Split(',');

                            if (strScreenSizes.Length > 1)
                            {
                                double.TryParse(strScreenSizes[0], out obControlLogic.dbReceiverScreenWidth);
                                double.TryParse(strScreenSizes[1], out obControlLogic.dbReceiverScreenHeight);
                            }
                        }

                        break;
                    // Clears the pending screen-size request only when the matching peer acks it.
                    case "ackupdatescreensize":

                        obMemberGotFileDownload = UpdateTime(notification.connectionid);
                        if (obMemberGotFileDownload != null && obControlLogic.obRequestedUpdatedScreenSizeControlMember != null && obControlLogic.obRequestedUpdatedScreenSizeControlMember.id == obMemberGotFileDownload.id)
                        {
                            obControlLogic.obRequestedUpdatedScreenSizeControlMember = null;
                        }

                        break;
                    #endregion

                    #region Make Host,Make Member

                    // Role and connection timeout change together; every case that makes this side
                    // host also switches to intHostConnectionTimeout.
                    case "makehost":
                        obOwnDetails.type = "host";
                        intConnectionTimeout = intHostConnectionTimeout;
                        break;
                    // Demotes to member and ends the chat through OnStopChat, which stop also
                    // raises without a role change.
                    case "makememberstop":

                        obOwnDetails.type = "member";
                        if (OnStopChat != null)
                            OnStopChat(null, null);
                        break;
                    case "stop":
                        if (OnStopChat != null)
                            OnStopChat(null, null);
                        break;

                    #endregion

                    #region Route

                    // Only the first request is acted on while isRequestRec is false. Since a
                    // message arrived from the peer, a path of "none" or "trydirect" is promoted
                    // to "direct"; isRequestRec is set only when the peer is known.
                    case "req":

                        if (!isRequestRec)
                        {
                            obMemberRmToServerUDP = UpdateTime(notification.connectionid);
                            if (obMemberRmToServerUDP != null)
                            {
                                if (obMemberRmToServerUDP.way == "none" || obMemberRmToServerUDP.way == "trydirect")
                                    obMemberRmToServerUDP.way = "direct";

                                if (OnStartChat != null)
                                    OnStartChat(null, null);
                                isRequestRec = true;
                            }
                        }
                        break;
                    // Marks chat setup done; repeated acks change nothing.
                    case "ack":
                        if (!isChatSetUp)
                        {
                            isChatSetUp = true;
                        }
                        break;
                    // Before a request was received, live acts like req. When the sender is
                    // unknown, blnIsFound is false and both flags are reset to false. After a
                    // request, it only stamps the sender and leaves both flags true even for an
                    // unknown sender.
                    case "live":

                        bool blnIsFound = true;
                        if (!isRequestRec)
                        {
                            obMemberRmToServerUDP = UpdateTime(notification.connectionid);
                            if (obMemberRmToServerUDP != null)
                            {
                                if (obMemberRmToServerUDP.way == "none" || obMemberRmToServerUDP.way == "trydirect")
                                    obMemberRmToServerUDP.way = "direct";

                                if (OnStartChat != null)
                                    OnStartChat(null, null);
                            }
                            else
                            {
                                blnIsFound = false;
                            }
                        }
                        else
                        {
                            obMemberRmToServerUDP = UpdateTime(notification.connectionid);
                        }

                        isRequestRec = blnIsFound;

                        isChatSetUp = blnIsFound;

                        break;
                    // A direct-path request promotes only "none" to "direct", then answers with
                    // ackdirect naming the requester in member and membername.
                    case "reqdirect":

                        obMemberRdDirect = UpdateTime(notification.connectionid);

                        if (obMemberRdDirect != null)
                        {
                            if (obMemberRdDirect.way == "none")
                                obMemberRdDirect.way = "direct";

                            // The list holds the requester's id alone and is passed with the
                            // ackdirect reply to RouteMessageTCP.
                            List<string> lstNotMmebers = new List<string>();

                            lstNotMmebers.Add(obMemberRdDirect.id);

                            RouteMessageTCP(
                                new notification()
                                {
                                    action = "ackdirect",
                                    member = obMemberRdDirect.id,
                                    membername = obMemberRdDirect.name,
                                    data = "",
                                    connectionid = obOwnDetails.id
                                }, lstNotMmebers);
                        }

                        break;
                    // Only "trydirect" is promoted here; a path still at "none" stays as it is.
                    case "ackdirect":

                        obMemberAfterTp = UpdateTime(notification.connectionid);

                        if (obMemberAfterTp != null)
                        {
                            if (obMemberAfterTp.way == "trydirect")
                                obMemberAfterTp.way = "direct";
                        }

                        break;
                    // Message-server sync: notification.member carries the members timestamp and
                    // data the duration passed to OnUpadteDuration. The server is then marked
                    // connected and AfterSyncWithRoute checks whether every required server is
                    // ready.
                    case "routeack":

                        membersTimeStamp = notification.member;

                        if (OnUpadteDuration != null)
                            OnUpadteDuration(this, notification.data);

                        isRouteMessageServerConnected = true;

                        AfterSyncWithRoute();

                        break;
                    // The router dropped this client; OnTimeOut carries the display name followed
                    // by "closed.".
                    case "routeremove":

                        if (onDebug != null)
                            onDebug("", "Closing due to router removed me.");

                        if (OnTimeOut != null)
                            OnTimeOut(null, JiveLibData.strDisplayAppName + " closed.");

                        break;
                    // The peer acknowledged a file offer, so sending starts with the peer id and
                    // the data payload.
                    case "ackfile":

                        if (onDebug != null)
                            onDebug(null, "Got Ack of File");

                        if (OnStartSendingData != null)
                            OnStartSendingData(notification.connectionid, notification.data);

                        break;
                    // Accepted and ignored.
                    case "reqfile":

                        break;
                    #endregion

                    #region Text Sync Hanle

                    // Typing state is not processed here; the whole notification and its action go
                    // to OnNotification.
                    case "typing":

                        if (OnNotification != null) OnNotification(notification, notification.action);

                        break;
                    case "stoptyping":

                        if (OnNotification != null) OnNotification(notification, notification.action);

                        break;
                    #endregion

                    #region File Transfer

                    case "filesendcomplete":

                        if (onDebug != null)
                            onDebug(null, "Got filesendcomplete");

                        // GotFileSendComplete receives the sender id and the data payload of the
                        // completed transfer.
                        GotFileSendComplete(notification.connectionid, notification.data);

                        break;
                    case "gotfilesendcomplete":

                        if (OnGotFileSendComplete != null)
                            OnGotFileSendComplete(notification.data, notification.connectionid);

                        break;
                    case "downloadingblocks":

                        if (OnGotDownloadingBlocks != null)
                            OnGotDownloadingBlocks(notification.data, notification.connectionid);

                        break;
                    // OnRecievedAllBytes fires with "Done" before the sender is looked up, so it
                    // fires even for an unknown sender; the gotrecievedall reply echoing data goes
                    // only to a known peer.
                    case "recievedall":

                        if (onDebug != null)
                            onDebug(null, "got recievedall");

                        if (OnRecievedAllBytes != null)
                            OnRecievedAllBytes(notification.connectionid, "Done");

                        obMemberRecievedAll = UpdateTime(notification.connectionid);

                        if (obMemberRecievedAll != null)
                        {
                            SendMessageThroughServerTCP(new notification()
                            {
                                action = "gotrecievedall",
                                data = notification.data,
                                connectionid = obOwnDetails.id,
                            }, obMemberRecievedAll);
                        }
                        break;
                    case "gotrecievedall":

                        // The echoed data is compared with the id of the file currently held in
                        // receivedFile, so a reply for an earlier file does not set the flag.
                        obMemberGotFileDownload = UpdateTime(notification.connectionid);

                        if (obMemberGotFileDownload != null)
                        {
                            if (obMemberGotFileDownload.receivedFile != null && obMemberGotFileDownload.receivedFile.obFileDetails != null && obMemberGotFileDownload.receivedFile.obFileDetails.id == notification.data)
                            {
                                obMemberGotFileDownload.receivedFile.isGotRecievedAll = true;
                            }
                        }

                        break;
                    // Non-empty data is a list of missing parts passed on; empty data means
                    // nothing is missing, so the transfer is reported as "Done".
                    case "requestedmissing":

                        if (onDebug != null)
                            onDebug(null, "got requestedmissing");

                        string strRequestedMissing = notification.data;

                        if (!string.IsNullOrEmpty(strRequestedMissing))
                        {
                            if (OnRequestingMissing != null)
                                OnRequestingMissing(notification.connectionid, strRequestedMissing);
                        }
                        else
                        {
                            if (onDebug != null)
                                onDebug(null, "got blank requestedmissing");

                            if (OnRecievedAllBytes != null)
                                OnRecievedAllBytes(notification.connectionid, "Done");
                        }

                        break;
                    case "requestedlastmissing":

                        if (onDebug != null)
                            onDebug(null, "got requestedlastmissing");

                        string strRequestedLastMissing = notification.data;

                        // The list is echoed back as gotrequestedlastmissing before it is handled,
                        // and the empty-means-done rule from requestedmissing applies afterwards.
                        obMemberRequestedMissingAtLast = UpdateTime(notification.connectionid);

                        SendMessageThroughServerTCP(new notification()
                        {
                            action = "gotrequestedlastmissing",
                            data = strRequestedLastMissing,
                            connectionid = obOwnDetails.id,
                        }, obMemberRequestedMissingAtLast);

                        if (!string.IsNullOrEmpty(strRequestedLastMissing))
                        {
                            if (OnRequestingMissingAtLast != null)
                                OnRequestingMissingAtLast(notification.connectionid, strRequestedLastMissing);
                        }
                        else
                        {
                            if (onDebug != null)
                                onDebug(null, "got blank requestedlastmissing");

                            if (OnRecievedAllBytes != null)
                                OnRecievedAllBytes(notification.connectionid, "Done");
                        }
                        break;
                    case "gotrequestedlastmissing":

                        // Stores the echoed last-missing list on the current received file; null
                        // data is stored as an empty string.
                        obMemberRmToServerTCPAckUpdate = UpdateTime(notification.connectionid);
                        if (obMemberRmToServerTCPAckUpdate != null && obMemberRmToServerTCPAckUpdate.receivedFile != null)
                        {
                            obMemberRmToServerTCPAckUpdate.receivedFile.strLastRequestedMissing =
                                notification.data != null ? notification.data : "";
                        }

                        break;
                    case "errorinfilerec":

                        if (onDebug != null)
                            onDebug(null, "got errorinfilerec");

                        // Reports the transfer to the sender as ended with "Error" instead of
                        // "Done".
                        if (OnRecievedAllBytes != null)
                            OnRecievedAllBytes(notification.connectionid, "Error");

                        break;
                    case "errorinsending":

                        // Progress -1 is reported with the current file object before it is
                        // detached. After that the member holds no receivedFile, so later file
                        // notifications from this peer find no file.
                        obMemberErrorInSending = UpdateTime(notification.connectionid);
                        if (obMemberErrorInSending != null)
                        {
                            if (OnUpdateProgress != null)
                                OnUpdateProgress(obMemberErrorInSending.receivedFile, -1);
                            obMemberErrorInSending.receivedFile.isErrorinFileDownload = true;
                            obMemberErrorInSending.receivedFile = null;
                        }

                        break;
                    #endregion

                    #region Meeting ID

                    // Raises both events on each such notification; the text-channel version
                    // raises them only once through isWrong.
                    case "wrongmeetingid":

                        if (onWrongMeetingid != null)
                            onWrongMeetingid(this, "");

                        if (OnTimeOut != null)
                            OnTimeOut(null, "Meeting Id is not correct.");
                        break;

                    #endregion

                    #region Send Members Details
                    // Data has the form "Status:rest", and only the part before the first colon
                    // picks the case; "Done:abc" selects "Done". Unknown statuses fall through
                    // without action.
                    case "addmembersresult":

                        string[] myStringArray = notification.data.Split(':');

                        switch (myStringArray[0])
                        {
                            case "Done":

                                // Set on every Done; other cases read it to know the server holds
                                // our details.
                                if (!isUpdatedDetailsToOthers)
                                    isUpdatedDetailsToOthers = true;

                                // isMemberDetailsAdded keeps repeated Done results from running
                                // the start-up logic more than once.
                                if (!isMemberDetailsAdded)
                                {
                                    isMemberDetailsAdded = true;
                                    if (onDebug != null)
                                        onDebug(null, "Member Details Send Done.");


                                    // Three paths: a normal start raises OnAddedDetailsToServer. A
                                    // restart without isBeforeConnectionRestart starts the client
                                    // connection at once and marks request and chat as set up. A
                                    // restart with it finishes the restart: members get
                                    // OnAddedDetailsToServer, the host stops the network check and
                                    // hides the progress display.
                                    if (!isRestartingProcess)
                                    {
                                        if (OnAddedDetailsToServer != null)
                                            OnAddedDetailsToServer(null, null);
                                    }
                                    else
                                    {
                                        if (!isBeforeConnectionRestart)
                                        {
                                            // The flags are set before StartConnectionWithClient,
                                            // so anything it triggers already sees the session as
                                            // requested and set up.
                                            isStartConnection = true;
                                            isRequestRec = true;
                                            isChatSetUp = true;
                                            StartConnectionWithClient();
                                            if (OnStartChat != null)
                                                OnStartChat(null, null);
                                        }
                                        else
                                        {
                                            isRestartingProcess = false;
                                            if (obOwnDetails.type != "host")
                                            {
                                                if (OnAddedDetailsToServer != null)
                                                    OnAddedDetailsToServer(null, null);
                                            }
                                            else
                                            {
                                                isCheckingChangeofNetwork = false;

                                                if (evtShowProgress != null)
                                                    evtShowProgress(null,
                                                                    false);
                                            }
                                        }
                                    }
                                }

                                // OnMeetingStartedOnce fires on the first Done only, also across
                                // later restarts, as long as isMeetingStartedOnce stays set.
                                if (!isMeetingStartedOnce)
                                {
                                    isMeetingStartedOnce = true;
                                    if (OnMeetingStartedOnce != null)
                                        OnMeetingStartedOnce(this, null);
                                }

                                break;
                            // EmptyList and WrongId both end the start-up with the same retry
                            // message through OnTimeOut.
                            case "EmptyList":
                                if (onDebug != null)
                                    onDebug("", "Closing due to Add members Empty");

                                if (OnTimeOut != null)
                                    OnTimeOut(null, "Error in starting " + JiveLibData.strDisplayAppName + ", retry again.");
                                break;
                            case "WrongId":
                                if (onDebug != null)
                                    onDebug(null, "Closing due to Add members sent Wrong Id");

                                if (OnTimeOut != null)
                                    OnTimeOut(null, "Error in starting " + JiveLibData.strDisplayAppName + ", retry again.");
                                break;
                        }
                        break;

                    #endregion

                    #region Private Call

                    // A new call is offered to the UI only when none of the four private-call
                    // slots is in use; otherwise the caller is told at once through
                    // BusyPrivateCall.
                    case "startprivatecall":

                        obMemberRmToServerAckAddFileSend = UpdateTime(notification.connectionid);

                        if (obMemberRmToServerAckAddFileSend != null)
                        {
                            if (obStratingPrivateCall == null && obAcceptDeclinePrivateCall == null && obPrivateCallMember == null && obEndPrivateCall == null)
                            {
                                if (evtPrivateCall != null)
                                    evtPrivateCall(obMemberRmToServerAckAddFileSend, notification.action);
                            }
                            else
                            {
                                BusyPrivateCall(obMemberRmToServerAckAddFileSend);
                            }
                        }

                        break;
                    // The accepting peer becomes obPrivateCallMember and the UI is told. Then
                    // addprivatecall, holding that peer's id, is sent from a background thread so
                    // the send does not hold up this handler.
                    case "acceptprivatecall":

                        obMemberRmToServerAckAddFileSend = UpdateTime(notification.connectionid);

                        if (obMemberRmToServerAckAddFileSend != null)
                        {
                            obPrivateCallMember = obMemberRmToServerAckAddFileSend;

                            if (evtPrivateCall != null)
                                evtPrivateCall(obMemberRmToServerAckAddFileSend, notification.action);

                            // The lambda reads notification.connectionid from the captured
                            // parameter, so the id sent is the sender of this accept.
                            System.Threading.Thread obPrivateCallThread = new System.Threading.Thread(() =>
                            {
                                try
                                {
                                    SendMessageTCP(new notification()
                                    {
                                        action = "addprivatecall",
                                        connectionid = obOwnDetails.id,
                                        data = notification.connectionid,
                                    });
                                }
                                catch (Exception exception)
                                {
                                    Console.WriteLine(exception.StackTrace);
                                }
                            });
                            obPrivateCallThread.IsBackground = true;
                            obPrivateCallThread.Start();
                        }
                        break;
                    // Decline, busy and ackend only forward their action with the known sender to
                    // evtPrivateCall; no call state changes here.
                    case "declineprivatecall":

                        obMemberRmToServerAckAddFileSend = UpdateTime(notification.connectionid);

                        if (obMemberRmToServerAckAddFileSend != null)
                        {
                            if (evtPrivateCall != null)
                                evtPrivateCall(obMemberRmToServerAckAddFileSend, notification.action);
                        }
                        break;
                    case "busyprivatecall":
                        obMemberRmToServerAckAddFileSend = UpdateTime(notification.connectionid);
                        if (obMemberRmToServerAckAddFileSend != null)
                        {
                            if (evtPrivateCall != null)
                                evtPrivateCall(obMemberRmToServerAckAddFileSend, notification.action);
                        }
                        break;
                    // Clears obPrivateCallMember before telling the UI, then sends
                    // deleteprivatecall with the ender's id on a background thread, as in the
                    // accept case.
                    case "endprivatecall":

                        obMemberRmToServerAckAddFileSend = UpdateTime(notification.connectionid);

                        if (obMemberRmToServerAckAddFileSend != null)
                        {
                            obPrivateCallMember = null;

                            if (evtPrivateCall != null)
                                evtPrivateCall(obMemberRmToServerAckAddFileSend, notification.action);

                            System.Threading.Thread obPrivateCallThread = new System.Threading.Thread(() =>
                            {
                                try
                                {
                                    SendMessageTCP(new notification()
                                    {
                                        action = "deleteprivatecall",
                                        connectionid = obOwnDetails.id,
                                        data = notification.connectionid,
                                    });
                                }
                                catch (Exception exception)
                                {
                                    Console.WriteLine(exception.StackTrace);
                                }
                            });
                            obPrivateCallThread.IsBackground = true;
                            obPrivateCallThread.Start();
                        }

                        break;
                    case "ackendprivatecall":
                        obMemberRmToServerAckAddFileSend = UpdateTime(notification.connectionid);

                        if (obMemberRmToServerAckAddFileSend != null)
                        {
                            if (evtPrivateCall != null)
                                evtPrivateCall(obMemberRmToServerAckAddFileSend, notification.action);
                        }
                        break;
                    // Clears the pending accept or decline only when the ack comes from the peer
                    // it was sent to.
                    case "ackacceptdeclineprivatecall":
                        if (obAcceptDeclinePrivateCall != null && obAcceptDeclinePrivateCall.id == notification.connectionid)
                        {
                            obAcceptDeclinePrivateCall = null;
                        }
                        break;

                    #endregion

                    #region Mute UnMUte

                    case "ackunmute":

                        // Clears the pending unmute flag and passes the peer's answer in data to
                        // the UI.
                        isRequestedForUnMute = false;

                        if (evtRequestUnMute != null)
                            evtRequestUnMute(null, notification.data);

                        break;
                    case "audiostate":
                        
                        // Uses GetPeerSessionMember instead of UpdateTime, so this notification
                        // does not refresh the sender's lastnotification.
                        obMemberData = GetPeerSessionMember(notification.connectionid);
                        if (obMemberData != null)
                        {
                            // The new state is written on the dispatcher's thread, and Invoke
                            // holds this handler until the write is done; a failure there is only
                            // logged.
                            dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    obMemberData.audiostate = notification.data;
                                }
                                catch (Exception ee)
                                {
                                    Console.WriteLine(ee.StackTrace);
                                }
                            });
                        }

                        break;
                    case "reqraise":

                        // Raise-to-unmute requests go to the UI only for the host, or for a cohost
                        // when isAllowedControlMeetingbyCohost is set; anyone else ignores them.
                        if (obOwnDetails.type == "host" || (isAllowedControlMeetingbyCohost && (obOwnDetails.type == "cohost")))
                        {
                            if (evtRaiseUnmuteRequest != null)
                                evtRaiseUnmuteRequest(null, notification.connectionid);
                        }

                        break;
                    case "ackmute":

                        isRequestedForMute = false;

                        break;
                    case "reqmembermute":

                        // The UI is told first, then ResponseMemberMute answers the requester by
                        // its connection id.
                        if (evtRequestMemberMute != null)
                            evtRequestMemberMute(null, "");

                        ResponseMemberMute(notification.connectionid);

                        break;
                    case "ackmembermute":

                        // The confirming member leaves the pending-mute list and the UI gets it
                        // with "mute"; the unmute ack below passes the peer's data instead.
                        obMemberRmToServerAckAddFileSend = GetPeerSessionMember(notification.connectionid);

                        if (obMemberRmToServerAckAddFileSend != null)
                        {
                            RemoveMemberFromRequestMuteList(
                                obMemberRmToServerAckAddFileSend);

                            if (evtAckRequestMemberMute != null)
                                evtAckRequestMemberMute(obMemberRmToServerAckAddFileSend, "mute");
                        }

                        break;
                    case "reqmemberunmute":

                        // Same order as the mute request: the UI is told, then
                        // ResponseMemberUnMute answers the requester.
                        if (evtRequestMemberUnMute != null)
                            evtRequestMemberUnMute(null, "");

                        ResponseMemberUnMute(
                            notification.connectionid);

                        break;
                    case "ackmemberunmute":
                        obMemberRmToServerAckAddFileSend = GetPeerSessionMember(notification.connectionid);

                        if (obMemberRmToServerAckAddFileSend != null)
                        {
                            RemoveMemberFromRequestUnMuteList(
                                obMemberRmToServerAckAddFileSend);
                            if (evtAckRequestMemberUnMute != null)
                                evtAckRequestMemberUnMute(obMemberRmToServerAckAddFileSend, notification.data);
                        }
                        break;
                    #endregion

                    case "ackappdata":
                        // Passes the app-data ack payload on only when an app-data handler is
                        // attached.
                        if (obIAddData != null)
                        {
                            obIAddData.GetAppDataAck(notification.data);
                        }
                        break;

                    #region Make Host
                    case "reqmakehost":
                        // A request to become host is always answered "yes"; no check is made
                        // here.
                        obMemberTypeControl.ResponseMakeHost(notification.connectionid, notification.data, "yes");
                        break;
                    case "ackreqmakehost":
                        // The role taken after handing over host comes from strAfterMakeHostType,
                        // and the non-host timeout is applied with it.
                        obOwnDetails.type = strAfterMakeHostType;
                        obMemberTypeControl.GotAckOfMakeHostRequest(notification.data, true);
                        intConnectionTimeout = intNonHostConnectionTimeout;
                        break;
                    case "ackresponsehost":
                        // Becoming host switches to the host connection timeout, as in the
                        // makehost case.
                        obOwnDetails.type = "host";
                        obMemberTypeControl.GotAckOfMakeHostResponse(notification.connectionid, true);
                        intConnectionTimeout = intHostConnectionTimeout;
                        break;
                    // Cohost and member changes only update obOwnDetails.type on the final
                    // response ack; the request and its ack pass through obMemberTypeControl.
                    case "reqmakecohost":
                        obMemberTypeControl.ResponseMakeCoHost(notification.connectionid);
                        break;
                    case "ackreqmakecohost":
                        obMemberTypeControl.GotAckOfMakeCoHostRequest(notification.data, true);
                        break;
                    case "ackresponsecohost":
                        obOwnDetails.type = "cohost";
                        obMemberTypeControl.GotAckOfMakeCoHostResponse(notification.connectionid, true);
                        break;
                    case "reqmakemember":
                        obMemberTypeControl.ResponseMakeMember(notification.connectionid);
                        break;
                    case "ackreqmakemember":
                        obMemberTypeControl.GotAckOfMakeMemberRequest(notification.data, true);
                        break;
                    case "ackresponsemember":
                        obOwnDetails.type = "member";
                        obMemberTypeControl.GotAckOfMakeMemberResponse(notification.connectionid, true);
                        break;
                    // Asks and replies about making this member host are passed to
                    // obMemberTypeControl as they arrive.
                    case "askmakehost":
                        obMemberTypeControl.GotAskedMakeMeHost(notification.connectionid, notification.data);
                        break;
                    case "ackaskmakehost":
                        obMemberTypeControl.GotAckAskMakeHost();
                        break;
                    case "replingmakehost":
                        obMemberTypeControl.GotReplyMakeHost(notification.data);
                        break;
                    #endregion

                    // The lookup and update run on a background thread, so this handler returns at
                    // once. The member is found directly in lstPeerSessionMembers, without a
                    // timestamp, and handlers get the updated member.
                    case "memberavailability":
                        System.Threading.Thread zx = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                    {
                        try
                        {
                            PeerSessionMemberData map = lstPeerSessionMembers.FirstOrDefault(k => (k.id == notification.connectionid));

                            if (map != null)
                            {
                                try
                                {
                                    map.availability = notification.data;

                                    if (evtUpdateAvailablity != null)
                                        evtUpdateAvailablity(this, map);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));
                        zx.IsBackground = true;
                        zx.Start();
                        break;

                    #region Sync Screen TCP Udp Port
                    // A known sender gets an acksyncscreenport reply. Then, whether or not the
                    // sender is known, the screen socket is synced when obClsSocketEnable exists
                    // and marks the screen as not required.
                    case "syncscreenport":

                        PeerSessionMemberData objConUdpPort = lstPeerSessionMembers.FirstOrDefault(k => (k.id == notification.connectionid));

                        if (objConUdpPort != null)
                        {
                            notification notificationNone = new notification()
                            {
                                action = "acksyncscreenport",
                                member = obOwnDetails.id,
                                membername = obOwnDetails.name,
                                data = "",
                                connectionid = obOwnDetails.id,
                            };

                            SendMessageThroughServerTCP(notificationNone, objConUdpPort);
                        }

                        if (obClsSocketEnable != null && !obClsSocketEnable.isScreenRequired)
                        {
                            SyncWithConnectionMangerByScreen(true);
                        }

                        break;
                    case "acksyncscreenport":

                        // The count check skips the lookup when no screen sync is pending; an ack
                        // from a member that is listed removes it.
                        if (GetCountSyncScreenMemberData() > 0)
                        {
                            PeerSessionMemberData objConUdpPort1 = GetSyncScreenMemberData(notification.connectionid);

                            if (objConUdpPort1 != null)
                            {
                                RemoveSyncScreenMemberData(objConUdpPort1);
                            }
                        }

                        break;
                    // Same handling as syncscreenport, for the video socket and its
                    // isVideoRequired flag.
                    case "syncvideoport":

                        PeerSessionMemberData objConUdpPort2 = lstPeerSessionMembers.FirstOrDefault(k => (k.id == notification.connectionid));

                        if (objConUdpPort2 != null)
                        {
                            notification notificationNone = new notification()
                            {
                                action = "acksyncvideoport",
                                member = obOwnDetails.id,
                                membername = obOwnDetails.name,
                                data = "",
                                connectionid = obOwnDetails.id,
                            };

                            SendMessageThroughServerTCP(notificationNone, objConUdpPort2);
                        }

                        if (obClsSocketEnable != null && !obClsSocketEnable.isVideoRequired)
                        {
                            SyncWithConnectionMangerByVideo(true);
                        }

                        break;
                    case "acksyncvideoport":

                        // Removes the acking member from the pending video-sync list, as
                        // acksyncscreenport does for screen.
                        if (GetCountSyncVideoMemberData() > 0)
                        {
                            PeerSessionMemberData objConUdpPort3 = GetSyncVideoMemberData(notification.connectionid);

                            if (objConUdpPort3 != null)
                            {
                                RemoveSyncVideoMemberData(objConUdpPort3);
                            }
                        }

                        break;
                    #endregion

                    #region Set E2E Encryption

                    // The requested E2E setting in data is echoed back in acke2eencryption, with
                    // member set to the sender, before the UI is told.
                    case "sete2eencryption":

                        PeerSessionMemberData obSetE2EEncryption = lstPeerSessionMembers.FirstOrDefault(k => (k.id == notification.connectionid));

                        if (obSetE2EEncryption != null)
                        {
                            SendMessageThroughServerTCP(new notification()
                            {
                                action = "acke2eencryption",
                                connectionid = obOwnDetails.id,
                                data = notification.data,
                                member = notification.connectionid,
                                membername = obSetE2EEncryption.name,
                            }, obSetE2EEncryption);

                            if (evtGotSetE2EEncryption != null)
                                evtGotSetE2EEncryption(obSetE2EEncryption, notification.data);
                        }

                        break;
                    case "acke2eencryption":

                        // Any acke2eencryption sets the state to "ack", with no check of which
                        // peer sent it.
                        strSetE2EEncryption = "ack";

                        if (evtSentE2EEncryptionRequest != null)
                            evtSentE2EEncryptionRequest(null, "");
                        break;
                    #endregion

                    #region StatusE2EEncryption

                    case "statuse2eencryption":

                        PeerSessionMemberData obSetStatusE2EEncryption = lstPeerSessionMembers.FirstOrDefault(k => (k.id == notification.connectionid));

                        if (obSetStatusE2EEncryption != null)
                        {
                            // A status query clears the pending set state, echoes the status data
                            // back and passes it to the UI.
                            strSetE2EEncryption = "";

                            SendMessageThroughServerTCP(new notification()
                            {
                                action = "ackstatuse2eencryption",
                                connectionid = obOwnDetails.id,
                                data = notification.data,
                                member = notification.connectionid,
                                membername = obSetStatusE2EEncryption.name,
                            }, obSetStatusE2EEncryption);

                            if (evtStatusE2EEncryptionRequest != null)
                                evtStatusE2EEncryptionRequest(obSetStatusE2EEncryption, notification.data);
                        }

                        break;
                    case "ackstatuse2eencryption":

                        PeerSessionMemberData obStatusSetE2EEncryption = lstPeerSessionMembers.FirstOrDefault(k => (k.id == notification.connectionid));

                        if (obStatusSetE2EEncryption != null)
                        {
                            // Clears the pending status request only when the ack comes from a
                            // known member.
                            strStatusE2EEncryption = "";

                            if (evtSentStatusE2EEncryptionRequest != null)
                                evtSentStatusE2EEncryptionRequest(obStatusSetE2EEncryption, notification.data);
                        }
                        break;
                    #endregion

                    default:
                        break;
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure in a case is only logged; nothing is answered or retried.
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks up the peer for a connection id and stamps its lastnotification with the current
        /// ticks. A null or empty id, or one not found, returns null; an exception is logged and
        /// null or the member already found is returned.
        /// </summary>
        private PeerSessionMemberData UpdateTime(String strConnecionId)
        {
            PeerSessionMemberData obMember = null;

            try
            {
                if (!string.IsNullOrEmpty(strConnecionId))
                {
                    obMember = GetPeerSessionMember(strConnecionId);
                    if (obMember != null)
                    {
                        obMember.lastnotification = DateTime.Now.Ticks;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return obMember;
        }


        /// <summary>
        /// Called after each routeack, from this file's message channel and from ProcessText. The
        /// lock on obAfterSyncRouter stops two acks on different threads from both passing the
        /// check and starting the session twice.
        /// </summary>
        private void AfterSyncWithRoute()
        {
            try
            {
                lock (obAfterSyncRouter)
                {
                    try
                    {
                        // Message, text and UDP message servers are always required. Each other
                        // server counts as ready when obClsSocketEnable marks it not required or
                        // its connected flag is set; with obClsSocketEnable null, all of them must
                        // be connected. For example, with isVideoRequired false,
                        // isRouteVideoServerConnected is ignored.
                        if (!isStartingPeer && isRouteMessageServerConnected && isRouteTextServerConnected && ((obClsSocketEnable != null && !obClsSocketEnable.isDataRequired) || isRouteDataServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isResendDataRequired) || isRouteResendDataServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isScreenRequired) || isRouteScreenServerConnected) && isRouteUDPMessageServerConnected && ((obClsSocketEnable != null && !obClsSocketEnable.isAudioRequired) || isRouteAudioServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isMouseControlRequired) || isRouteMouseControlServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isKeyboardControlRequired) || isRouteKeyboardControlServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isVideoRequired) || isRouteVideoServerConnected))
                        {
                            if (onDebug != null)
                                onDebug(null, "After Sync.");

                            // Set inside the lock before any start work, so later routeacks skip
                            // this block while isStartingPeer stays true.
                            isStartingPeer = true;

                            // On a restart, own details are always re-sent; on a first start only
                            // the host sends them, and a member raises OnSyncedWithRoute instead.
                            if (!isRestartingProcess)
                            {
                                if (obOwnDetails.type == "host")
                                    UpdateOwnDetailsToServer("");
                                else
                                {
                                    if (OnSyncedWithRoute != null)
                                        OnSyncedWithRoute(null, null);
                                }
                            }
                            else
                            {
                                UpdateOwnDetailsToServer("");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        #endregion

        #region Text Sync Handling

        /// <summary>
        /// Parses one text-channel payload into a Parsing object, then handles the first part
        /// present, in this order: message, notification, info, bare portinfo.
        /// </summary>
        private void ProcessText(string strResult, IPEndPoint EP = null)
        {
            try
            {
                Parsing obLjp = (Parsing)GetServiceResponse(strResult, typeof(Parsing));

                if (obLjp.message != null)
                {
                    message obMessage = obLjp.message;

                    // Null for an unknown sender; the message is still shown and acked with a null
                    // member.
                    PeerSessionMemberData pxsdMember = UpdateTime(obMessage.connectionid);

                    // An attempt of 0 or 1 is a first delivery and is always shown. A later
                    // attempt is shown only when lstMessageDt holds no entry with that id whose fl
                    // is not "Yes". Attempt 2 with a matching entry whose fl is "No" is not shown
                    // again.
                    bool blnIsNotScreenNotification = obMessage.attempt <= 1;

                    if (!blnIsNotScreenNotification)
                    {
                        JiveMessageDetails objMessageDetails = obTextSendingLogic.lstMessageDt.LastOrDefault(k => k.fl != "Yes" && k.id == obMessage.id);
                        if (objMessageDetails == null)
                        {
                            blnIsNotScreenNotification = true;
                        }
                    }

                    if (blnIsNotScreenNotification)
                    {
                        // Marked incoming and stamped with the local time as hours and minutes in
                        // 24-hour form, for example "14:05".
                        obMessage.messagetype = "in";
                        obMessage.messagedatetime = DateTime.Now.ToString("HH:mm");

                        if (OnGotText != null)
                            OnGotText(pxsdMember, obMessage);

                        if (isDemoApp)
                        {
                            obTextSendingLogic.DemoChatStart();
                        }
                    }

                    // Acked over UDP with the message id even when display was suppressed, so a
                    // repeated delivery is also acknowledged.
                    bool blnDone = SendMessageThroughServerUDP(new notification()
                    {
                        action = "acktext",
                        member = "",
                        membername = "",
                        data = obLjp.message.id,
                        connectionid = obOwnDetails.id,
                    }, pxsdMember);

                }
                else if (obLjp.notification != null)
                {
                    notification obUrNotification = obLjp.notification;

                    switch (obUrNotification.action)
                    {
                        // Text-server sync marks its flag and lets AfterSyncWithRoute recheck all
                        // servers, the same as routeack on the message channel.
                        case "routeack":

                            isRouteTextServerConnected = true;

                            AfterSyncWithRoute();

                            break;
                        case "wrongmeetingid":

                            // isWrong makes the wrong-meeting events fire once on this channel,
                            // however many such notifications arrive.
                            if (!isWrong)
                            {
                                isWrong = true;

                                if (onWrongMeetingid != null)
                                    onWrongMeetingid(this, "");

                                if (OnTimeOut != null)
                                    OnTimeOut(null, "Meeting Id is not correct.");
                            }

                            break;
                        default:
                            break;
                    }
                }
                else if (obLjp.info != null)
                {
                    info obPxInfo = obLjp.info;

                    // With no port info anywhere, only our network, public address and text port
                    // are recorded.
                    if (obPxInfo.portinfo == null && obLjp.portinfo == null)
                    {
                        if (onDebug != null)
                            onDebug(null, "Text Got Ip Port without route");

                        obOwnDetails.network = InternetAccessAdapter.ToString();
                        obOwnDetails.ipaddress = obPxInfo.ipaddress;
                        obOwnDetails.textport = obPxInfo.port;
                    }
                    else
                    {
                        if (onDebug != null)
                            onDebug(null, "Text Got Ip Port with route");

                        obOwnDetails.network = InternetAccessAdapter.ToString();
                        obOwnDetails.ipaddress = obPxInfo.ipaddress;
                        obOwnDetails.textport = obPxInfo.port;

                        // Port info inside info wins over the top-level one. Either is applied
                        // unless this side is host and route sync has already started, so a host
                        // does not overwrite ports mid-sync.
                        bool isHost = obOwnDetails.type == "host";

                        if (obPxInfo.portinfo != null)
                        {
                            if (!(isHost && isStartedRouteSync))
                                UpdatePortInfo(obPxInfo.portinfo, isHost);
                        }
                        else
                        {
                            if (obLjp.portinfo != null)
                            {
                                if (!(isHost && isStartedRouteSync))
                                    UpdatePortInfo(obLjp.portinfo, isHost);
                            }
                        }
                    }

                    // obSleepMakeConnectionEvent is signalled when there was no top-level port
                    // info or this side is a member; a host that received top-level port info does
                    // not signal it here.
                    if (obLjp.portinfo == null || obOwnDetails.type == "member")
                        obSleepMakeConnectionEvent.Set();
                }
                else if (obLjp.portinfo != null)
                {
                    // A payload with only port info is applied as host and only before route sync
                    // starts; later ones are ignored.
                    portinfo obPxInfo = obLjp.portinfo;

                    if (!isStartedRouteSync)
                    {
                        UpdatePortInfo(obPxInfo, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse or handling failures are only logged, and the payload is dropped.
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
