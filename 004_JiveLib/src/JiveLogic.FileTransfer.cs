/*
 * Sets up the routed connection to the server and finishes incoming file transfers on the
 * receiving side. The route path runs in order: UpdatePortInfo parses the ten port strings and
 * builds the endpoints, then StartSyncWithRoute runs a background thread. That thread connects
 * TCP, repeats reqroute on every channel until each required route flag is set, then keeps a
 * one-second heartbeat that checks liveness and restarts the sockets on failure.
 * GotFileSendComplete starts a per-file checker thread that waits for late blocks, writes blocks
 * in order, then sends recievedall or asks for the missing indices through SendLastMissingBlock
 * and WaitForGotLastMissing. The remaining methods resend the addmembers description of this
 * client until acknowledged and raise the restart event; all threads stop early once
 * isClosingMeeting is set.
 */
using JiveLib.Jive.Library.ParsingClasses;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace JiveLib
{
    public partial class JiveLogic
    {
        #region Route Information.
        /// <summary>
        /// Proceeds only when all ten port strings in CI parse as integers. It then marks the route
        /// sync as started, builds every server endpoint from CI.routerip and starts the sync
        /// thread with a one-second step. Every failure path raises onDebug and then OnTimeOut, and
        /// an exception is only written to the console, so callers get no return value.
        /// </summary>
        private void UpdatePortInfo(portinfo CI, bool needConnectUDP)
        {
            try
            {
                // Each value is used only when all ten parse, so the -1 start values never reach
                // the endpoints. The text-port check below therefore fires only when CI.textport
                // itself is the string "-1".
                int intMessagePort = -1;
                int intTextPort = -1;
                int intDataPort = -1;
                int intResendDataPort = -1;
                int intScreenPort = -1;
                int intUDPMessagePort = -1;
                int intAudioPort = -1;
                int intMouseControlPort = -1;
                int intKeyboardControlPort = -1;
                int intVideoPort = -1;

                // The && chain short-circuits, so the first field that fails to parse stops the
                // rest and the whole update is rejected; a missing or non-numeric port for any one
                // channel is enough.
                if (int.TryParse(CI.messageport, out intMessagePort) && int.TryParse(CI.udpmessageport, out intUDPMessagePort) && int.TryParse(CI.textport, out intTextPort) && int.TryParse(CI.dataport, out intDataPort) && int.TryParse(CI.resenddataport, out intResendDataPort) && int.TryParse(CI.screenport, out intScreenPort) && int.TryParse(CI.audioport, out intAudioPort) && int.TryParse(CI.mousecontrolport, out intMouseControlPort) && int.TryParse(CI.keyboardcontrolport, out intKeyboardControlPort) && int.TryParse(CI.videoport, out intVideoPort))
                {
                    // A text port of -1 is treated the same as an unparsable port: the connection
                    // is reported as timed out rather than built with an invalid endpoint.
                    if (intTextPort != -1)
                    {
                        // The flag is raised before the endpoints are built and the thread is
                        // started.
                        isStartedRouteSync = true;
                        // needConnectUDP is passed through unchanged; the same routerip is paired
                        // with each of the ten ports to form the channel endpoints.
                        IntializeRouteIPEndPoint(CI.routerip, intMessagePort, intTextPort, intDataPort, intResendDataPort, intScreenPort, intUDPMessagePort, intAudioPort, intMouseControlPort, intKeyboardControlPort, intVideoPort, needConnectUDP);

                        // The value 1000 is both the sleep between reqroute rounds and the step
                        // added to the sync timer, so the number of rounds is intSyncTimeout /
                        // 1000.
                        StartSyncWithRoute(1000);
                    }
                    else
                    {
                        // Both failure branches end in the same OnTimeOut message and differ only
                        // in the debug text, which tells the two cases apart in logs.
                        onDebug?.Invoke("", "Closing due to did not get correct route port.");
                        OnTimeOut?.Invoke("", "Error in connection...");
                    }
                }
                else
                {
                    onDebug?.Invoke("", "Closing due to did not get correct route port 2.");
                    OnTimeOut?.Invoke("", "Error in connection...");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Returns at once; all work runs on a background thread in three phases. First it makes up
        /// to 15 TCP connect attempts with 5 s between failures. Then it sends reqroute rounds
        /// until every required route flag is set or intSyncTimeout is used up. Finally it runs a
        /// heartbeat that ends on closing, lost TCP, a missing client object or liveness failure.
        /// For example, with intSleepValue 1000 and an intSyncTimeout of 30000, at most 30 request
        /// rounds are sent.
        /// </summary>
        public void StartSyncWithRoute(int intSleepValue)
        {
            try
            {
                onDebug?.Invoke(null, "Start route sync.");

                // Counts only the sleep time between request rounds, so the real time spent in the
                // sync phase is somewhat longer than intSyncTimeout.
                int intRouteSyncTimer = 0;

                // When the own id is still empty, the raw UDP channels get this two-byte payload;
                // otherwise they get the UTF-8 bytes of the id. The encoder is set to throw on
                // invalid characters, and GetBytes never adds the byte-order mark.
                byte[] twoBytes = { 1, 1 };

                if (!string.IsNullOrEmpty(obOwnDetails.id))
                {
                    System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(true, true);
                    twoBytes = encoding.GetBytes(obOwnDetails.id);
                }    

                // Captured by the thread lambda; it limits connect attempts to 15, which is up to
                // 75 s of waiting before the thread gives up.
                int intAttempt = 0;

                Thread myThread = new Thread(() => {
                    try {

                        // Leaves the loop as soon as the meeting is closing, the client is gone,
                        // the socket is connected, or 15 attempts have failed.
                        while (!isClosingMeeting && TCPClient != null && !TCPClient.Connected && intAttempt < 15)
                        {
                            try
                            {
                                // A successful connect sets MessageTCPListen and stamps
                                // lastnotification with the current time. The heartbeat's
                                // 10-second liveness check therefore measures from the moment of
                                // connection until a newer value replaces it.
                                TCPClient.Client.Connect(ServerMessageEndpoint);
                                MessageTCPListen = true;
                                obOwnDetails.lastnotification = DateTime.Now.Ticks;
                                ListenTCP();
                            }
                            catch (Exception ex)
                            {
                                // Any connect error counts as one attempt and waits 5 s before the
                                // next try.
                                Sleep(5000);
                                intAttempt++;
                            }
                        }

                        // Turns false in the heartbeat when no notification has been stamped for
                        // more than 10 s; that ends the heartbeat and triggers the restart further
                        // down.
                        bool isValid = true;

                        if (!isClosingMeeting && TCPClient != null && TCPClient.Connected)
                        {
                            // In the request loop below, a null obClsSocketEnable means every
                            // optional channel is required; otherwise each is*Required flag
                            // decides. The message, UDP message and text routes are required in
                            // every case. The loop also stops when intRouteSyncTimer reaches
                            // intSyncTimeout or the TCP connection drops.
                            onDebug?.Invoke(null, "Connected to TCP.");


                            // Send request route to all routers..
                            while (!isClosingMeeting && (((obClsSocketEnable == null && !isRouteDataServerConnected) || (obClsSocketEnable != null && obClsSocketEnable.isDataRequired && !isRouteDataServerConnected)) || !isRouteMessageServerConnected || !isRouteUDPMessageServerConnected || !isRouteTextServerConnected || ((obClsSocketEnable == null && !isRouteResendDataServerConnected) || (obClsSocketEnable != null && obClsSocketEnable.isResendDataRequired && !isRouteResendDataServerConnected)) || ((obClsSocketEnable == null && !isRouteScreenServerConnected) || (obClsSocketEnable != null && obClsSocketEnable.isScreenRequired && !isRouteScreenServerConnected)) || ((obClsSocketEnable == null && !isRouteAudioServerConnected) || (obClsSocketEnable != null && obClsSocketEnable.isAudioRequired && !isRouteAudioServerConnected)) || ((obClsSocketEnable == null && !isRouteMouseControlServerConnected) || (obClsSocketEnable != null && obClsSocketEnable.isMouseControlRequired && !isRouteMouseControlServerConnected)) || ((obClsSocketEnable == null && !isRouteKeyboardControlServerConnected) || (obClsSocketEnable != null && obClsSocketEnable.isKeyboardControlRequired && !isRouteKeyboardControlServerConnected)) || ((obClsSocketEnable == null && !isRouteVideoServerConnected) || (obClsSocketEnable != null && obClsSocketEnable.isVideoRequired && !isRouteVideoServerConnected))) && intRouteSyncTimer < intSyncTimeout && TCPClient != null && TCPClient.Connected)
                            {
                                // The TCP request carries membersTimeStamp, while the UDP text and
                                // message requests carry only the connection id.
                                SendMessageTCP(new notification()
                                {
                                    action = "reqroute",
                                    connectionid = obOwnDetails.id,
                                    member = membersTimeStamp
                                });

                                SendTextUDP(new notification()
                                {
                                    action = "reqroute",
                                    connectionid = obOwnDetails.id
                                }, ServerTextEndpoint);

                                SendMessageUDP(new notification()
                                {
                                    action = "reqroute",
                                    connectionid = obOwnDetails.id
                                });

                                // Data and resend-data payloads go out in every round, whether or
                                // not obClsSocketEnable marks them as required. Only screen,
                                // mouse, keyboard and video are gated below.
                                UDPDataClientSend(twoBytes, ServerDataEndpoint);
                                UDPResendDataClientSend(twoBytes, ServerResendDataEndpoint);

                                if (obClsSocketEnable == null || obClsSocketEnable.isScreenRequired)
                                    UDPScreenClientSend(twoBytes, ServerScreenEndpoint);

                                if (obClsSocketEnable == null || obClsSocketEnable.isMouseControlRequired)
                                    UDPMouseControlClientSend(twoBytes, ServerMouseControlEndpoint);

                                if (obClsSocketEnable == null || obClsSocketEnable.isKeyboardControlRequired)
                                    UDPKeyboardControlClientSend(twoBytes, ServerKeyboardControlEndpoint);

                                if (obClsSocketEnable == null || obClsSocketEnable.isVideoRequired)
                                    UDPVideoClientSend(twoBytes, ServerVideoEndpoint);

                                // The audio send takes no endpoint argument, unlike the other UDP
                                // channels.
                                UDPAudioClientSend(twoBytes);

                                // The timer advances by the sleep value only after a full round,
                                // so a round always completes even if the timeout falls inside it.
                                Sleep(intSleepValue);
                                intRouteSyncTimer += intSleepValue;
                            }

                            // Check UDP sync is completed..
                            if (!isClosingMeeting && intRouteSyncTimer < intSyncTimeout)
                            {
                                // Heartbeat loop, entered only when the sync finished before the
                                // timeout. It runs while TextUDPListen is set, the client object
                                // of every required UDP channel exists, TCP stays connected and
                                // isValid holds. The null-versus-required rule for each channel
                                // matches the request loop above.
                                while (!isClosingMeeting && TextUDPListen && ((obClsSocketEnable != null && !obClsSocketEnable.isDataRequired) || UDPDataClient != null) && UDPTextClient != null && UDPMessageClient != null && ((obClsSocketEnable != null && !obClsSocketEnable.isResendDataRequired) || UDPResendDataClient != null) && ((obClsSocketEnable != null && !obClsSocketEnable.isScreenRequired) || UDPScreenClient != null) && ((obClsSocketEnable != null && !obClsSocketEnable.isAudioRequired) || UDPAudioClient != null) && ((obClsSocketEnable != null && !obClsSocketEnable.isMouseControlRequired) || UDPMouseControlClient != null) && ((obClsSocketEnable != null && !obClsSocketEnable.isKeyboardControlRequired) || UDPKeyboardControlClient != null) && ((obClsSocketEnable != null && !obClsSocketEnable.isVideoRequired) || UDPVideoClient != null) && TCPClient != null && TCPClient.Connected && isValid)
                                {
                                    // Covers an id that was empty when the thread started: once
                                    // the id is known, the two-byte placeholder is replaced. An id
                                    // shorter than 15 UTF-8 bytes is re-encoded on every pass,
                                    // while a longer one is kept.
                                    if (!string.IsNullOrEmpty(obOwnDetails.id) && twoBytes.Length < 15)
                                    {
                                        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(true, true);
                                        twoBytes = encoding.GetBytes(obOwnDetails.id);
                                    }

                                    // One pass per second, so each heartbeat message below goes
                                    // out about once a second for as long as the loop holds.
                                    Sleep(1000);

                                    UDPDataClientSend(twoBytes, ServerDataEndpoint);

                                    // Unlike the sync-phase request, the heartbeat TCP message
                                    // adds data "live" and the member name.
                                    SendMessageTCP(new notification()
                                    {
                                        action = "reqroute",
                                        connectionid = obOwnDetails.id,
                                        data = "live",
                                        membername = obOwnDetails.name,
                                        member = membersTimeStamp
                                    });

                                    SendMessageUDP(new notification()
                                    {
                                        action = "reqroute",
                                        connectionid = obOwnDetails.id
                                    });

                                    SendTextUDP(new notification()
                                    {
                                        action = "reqroute",
                                        connectionid = obOwnDetails.id
                                    }, ServerTextEndpoint);

                                    UDPResendDataClientSend(twoBytes, ServerResendDataEndpoint);

                                    if (obClsSocketEnable == null || obClsSocketEnable.isScreenRequired)
                                        UDPScreenClientSend(twoBytes, ServerScreenEndpoint);

                                    UDPAudioClientSend(twoBytes);

                                    if (obClsSocketEnable == null || obClsSocketEnable.isMouseControlRequired)
                                        UDPMouseControlClientSend(twoBytes, ServerMouseControlEndpoint);

                                    if (obClsSocketEnable == null || obClsSocketEnable.isKeyboardControlRequired)
                                        UDPKeyboardControlClientSend(twoBytes, ServerKeyboardControlEndpoint);

                                    if (obClsSocketEnable == null || obClsSocketEnable.isVideoRequired)
                                        UDPVideoClientSend(twoBytes, ServerVideoEndpoint);

                                    // Ticks are 100 ns units; for example, a last notification 12
                                    // s ago gives 120,000,000 ticks, 12 s, which is over 10 and
                                    // clears isValid. This loop never refreshes lastnotification
                                    // itself, and the loop exits after finishing the current pass.
                                    long lgDiff = (DateTime.Now.Ticks - obOwnDetails.lastnotification);

                                    if (TimeSpan.FromTicks(lgDiff).TotalSeconds > 10)
                                    {
                                        isValid = false;
                                    }

                                    // Raised on every heartbeat pass while audio is available, so
                                    // handlers run about once a second.
                                    if (isAudioAvailable)
                                        evtAudioDevice?.Invoke(null, null);

                                    // Screen watchdog: while a screen share is being received and
                                    // the own screen state is not "close", 10 s or more since the
                                    // last received screen data stops the share.
                                    if (GetScreenShareReceiving() && GetScreenReceivingMember() != null && obOwnDetails.screenstate != "close")
                                    {
                                        lgDiff = (DateTime.Now.Ticks - GetScreenReceivingTime());

                                        if (TimeSpan.FromTicks(lgDiff).TotalSeconds >= 10)
                                        {
                                            StopGotScreen(null);
                                        }
                                    }

                                    // Same 10-second watchdog for received video, skipped when the
                                    // own video state is "close".
                                    if (GetVideoReceiving() && GetVideoReceivingMember() != null && obOwnDetails.videostate != "close")
                                    {
                                        lgDiff = (DateTime.Now.Ticks - GetVideoReceivingTime());

                                        if (TimeSpan.FromTicks(lgDiff).TotalSeconds >= 10)
                                        {
                                            StopGotVideo(null);
                                        }
                                    }
                                   
                                }
                            }
                            else
                            {
                                // The sync timed out, or the heartbeat was never entered. The
                                // sockets are restarted with a flag telling whether the own id is
                                // still empty.
                                if (!isClosingMeeting)
                                {
                                    RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                                }

                            }
                        }

                        // Runs after the heartbeat or a failed connect phase: a dropped TCP
                        // connection or a failed liveness check restarts the sockets, unless the
                        // meeting is closing.
                        if (!isClosingMeeting && ((TCPClient != null && !TCPClient.Connected) || !isValid))
                        {
                            try
                            {
                                // Restart socket.
                                RestartSockets(string.IsNullOrEmpty(obOwnDetails.id));
                            }
                            catch (Exception e) { Console.WriteLine(e.StackTrace); }
                        }
                    }
                    catch (Exception e) {
                        // On an unexpected error, a timeout is reported only if some required
                        // route is still unconfirmed. The condition is the negation of the
                        // request-loop test, so errors after a completed sync are only logged.
                        if (!isClosingMeeting && !(((obClsSocketEnable != null && !obClsSocketEnable.isDataRequired) || isRouteDataServerConnected) && (isRouteMessageServerConnected && isRouteUDPMessageServerConnected) && isRouteTextServerConnected && ((obClsSocketEnable != null && !obClsSocketEnable.isResendDataRequired) || isRouteResendDataServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isScreenRequired) || isRouteScreenServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isAudioRequired) || isRouteAudioServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isMouseControlRequired) || isRouteMouseControlServerConnected) && ((obClsSocketEnable != null && !obClsSocketEnable.isKeyboardControlRequired) || isRouteKeyboardControlServerConnected) && (((obClsSocketEnable != null && !obClsSocketEnable.isVideoRequired) || isRouteVideoServerConnected))))
                        {
                            onDebug?.Invoke("", "Closing due to not able to sync with router 3.");
                            OnTimeOut?.Invoke(null, "Error while sync with router");
                        }
                        Console.WriteLine(e.StackTrace);
                    }
                });
                // A background thread does not keep the process alive when the application exits.
                myThread.IsBackground = true;
                myThread.Start();
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        #endregion

        #region File Transfer.
        /// <summary>
        /// Handles the sender's notice that all blocks of a file were sent. It answers
        /// gotfilesendcomplete right away. If no checker is running for the member's current file,
        /// it starts a thread that waits for late blocks, builds a comma-terminated list of missing
        /// block indices, and writes contiguous blocks to the file. The thread ends by sending
        /// recievedall or by requesting the missing blocks.
        /// </summary>
        private void GotFileSendComplete(string strConnectionId, string strFileID)
        {
            try
            {
                // Captured by the checker thread and filled there; it starts empty on each call,
                // and an empty value at each decision point means no block is known to be missing.
                string strMissingFiles = "";
                PeerSessionMemberData obMember = GetPeerSessionMember(strConnectionId);

                // The notice is ignored unless the member has a received file whose id matches and
                // whose blockscount is non-empty.
                if (obMember != null && obMember.receivedFile != null && obMember.receivedFile.obFileDetails != null && !string.IsNullOrEmpty(obMember.receivedFile.obFileDetails.blockscount) && obMember.receivedFile.obFileDetails.id == strFileID)
                {
                    SendMessageThroughServerTCP(new notification()
                    {
                        action = "gotfilesendcomplete",
                        data = strFileID,
                        member = obMember.id,
                        membername = obMember.name,
                        connectionid = obOwnDetails.id
                    }, obMember);

                    // Keeps one checker per received file; the flag is cleared again before
                    // missing blocks are requested or on an exception, so a later notice can start
                    // a new checker.
                    if (!obMember.receivedFile.isSendAllRunning)
                    {
                        obMember.receivedFile.isSendAllRunning = true;

                        Dictionary<string, object> dicParams = new Dictionary<string, object>();
                        dicParams.Add("fileid", strFileID);
                        dicParams.Add("member", obMember);

                        // The member and file id arrive through the Start argument as a
                        // dictionary; the file id is also compared against strFileID captured from
                        // the outer call.
                        Thread myThread = new Thread((object sender) => {
                            Dictionary<string, object> dicValues = sender as Dictionary<string, object>;
                            PeerSessionMemberData obFileMember = dicValues["member"] as PeerSessionMemberData;
                            string strId = dicValues["fileid"].ToString();
                            // The per-file lock orders checker threads for the same received file,
                            // so their block writes and list edits do not interleave.
                            object obLock = obFileMember.receivedFile.lockSendAll;

                            Monitor.Enter(obLock);
                            try
                            {
                                if (obFileMember != null && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails != null && obFileMember.receivedFile.obFileDetails.id == strFileID)
                                {
                                    int intBlocksCount = 0;

                                    if (int.TryParse(obFileMember.receivedFile.obFileDetails.blockscount, out intBlocksCount))
                                    {
                                        // When the received count already equals blockscount, the
                                        // wait and the first missing-block scan are skipped and
                                        // the writing step runs directly.
                                        if (intBlocksCount != obFileMember.receivedFile.dbTotalRecievedCount)
                                        {
                                            // Wait while blocks are still arriving.
                                            double dbIdleSeconds = TimeSpan.FromTicks(DateTime.Now.Ticks - obFileMember.receivedFile.lgReceiveBlock).TotalSeconds;

                                            while (!isClosingMeeting && dbIdleSeconds < 5 && obFileMember.receivedFile != null && !obFileMember.receivedFile.isErrorinFileDownload && obFileMember.receivedFile.obFileDetails.id == strFileID)
                                            {
                                                Sleep(2000);

                                                SendMessageThroughServerTCP(new notification()
                                                {
                                                    action = "downloadingblocks",
                                                    data = strId,
                                                    member = obFileMember.id,
                                                    membername = obFileMember.name,
                                                    connectionid = obOwnDetails.id
                                                }, obFileMember);

                                                dbIdleSeconds = TimeSpan.FromTicks(DateTime.Now.Ticks - obFileMember.receivedFile.lgReceiveBlock).TotalSeconds;
                                            }

                                            if (obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isErrorinFileDownload)
                                            {
                                                // After the wait, blocks still short are listed in
                                                // two ways. First come placeholders whose data is
                                                // null, then every index after the last listed block
                                                // up to blockscount - 1. For example, blockscount 10
                                                // and a list of 3 (no data), 4, 5 yields
                                                // "3,6,7,8,9,". The last element is taken as the
                                                // highest index, so the list is expected in
                                                // ascending order.
                                                if (!isClosingMeeting && intBlocksCount != obFileMember.receivedFile.dbTotalRecievedCount)
                                                {
                                                    if (obFileMember.receivedFile.blocks != null)
                                                    {
                                                        foreach (block obBlock in obFileMember.receivedFile.blocks)
                                                        {
                                                            if (obBlock.data == null)
                                                            {
                                                                strMissingFiles = strMissingFiles + obBlock.index.ToString() + ",";
                                                            }
                                                        }

                                                        if (obFileMember.receivedFile.blocks.Count > 0)
                                                        {
                                                            int intLastIndex = obFileMember.receivedFile.blocks[obFileMember.receivedFile.blocks.Count - 1].index;

                                                            if (intLastIndex != intBlocksCount - 1)
                                                            {
                                                                for (int intIndex = intLastIndex + 1; intIndex < intBlocksCount; intIndex++)
                                                                {
                                                                    strMissingFiles = strMissingFiles + intIndex.ToString() + ",";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Writing only starts when the scan found nothing missing
                                        // and the download has not been flagged as failed.
                                        if (!isClosingMeeting && string.IsNullOrEmpty(strMissingFiles) && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isErrorinFileDownload)
                                        {
                                            // Write the blocks which are in order.
                                            while (!isClosingMeeting && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isErrorinFileDownload && obFileMember.receivedFile.blocks.Count > 0 && obFileMember.receivedFile.blocks[0].data != null)
                                            {
                                                // intDownloadIndex is the index of the last block
                                                // written to the file. A difference of 1 writes the
                                                // head block, advances the index and removes the
                                                // block. A larger gap inserts a null-data
                                                // placeholder for the next index, which ends the
                                                // loop. A difference of 0 or less drops the head as
                                                // already written. For example, index 4 with head 7
                                                // inserts placeholder 5 and stops.
                                                int intDiff = obFileMember.receivedFile.blocks[0].index - obFileMember.receivedFile.intDownloadIndex;

                                                if (intDiff == 1)
                                                {
                                                    obFileMember.receivedFile.FileWrite(obFileMember.receivedFile.blocks[0].data);
                                                    obFileMember.receivedFile.intDownloadIndex = obFileMember.receivedFile.blocks[0].index;
                                                    obFileMember.receivedFile.blocks.RemoveAt(0);
                                                }
                                                else if (intDiff > 1)
                                                {
                                                    obFileMember.receivedFile.blocks.Insert(0, AddNewBlockInList(obFileMember.receivedFile.intDownloadIndex + 1, null));
                                                }
                                                else
                                                {
                                                    obFileMember.receivedFile.blocks.RemoveAt(0);
                                                }
                                            }

                                            // Blocks left after writing mean a gap is at the head.
                                            // This pass walks the list from the last written index
                                            // and records each expected index that is absent or
                                            // has no data. When a block sits further ahead than
                                            // expected, a placeholder is inserted and the block is
                                            // checked again at the next position. For example,
                                            // index 4 with 5 (no data), 7 yields "5,6," and a
                                            // placeholder 6.
                                            if (!isClosingMeeting && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isErrorinFileDownload && obFileMember.receivedFile.blocks.Count > 0)
                                            {
                                                int intPosition = 0;
                                                int intExpectedIndex = obFileMember.receivedFile.intDownloadIndex;

                                                while (intPosition < obFileMember.receivedFile.blocks.Count)
                                                {
                                                    block obBlock = obFileMember.receivedFile.blocks[intPosition];
                                                    int intGap = obBlock.index - intExpectedIndex;

                                                    if (intGap == 1)
                                                    {
                                                        intExpectedIndex = obBlock.index;
                                                        if (obBlock.data == null)
                                                        {
                                                            strMissingFiles = strMissingFiles + obBlock.index.ToString() + ",";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        intExpectedIndex++;
                                                        obFileMember.receivedFile.blocks.Insert(intPosition, AddNewBlockInList(intExpectedIndex, null));
                                                        strMissingFiles = strMissingFiles + intExpectedIndex.ToString() + ",";
                                                    }

                                                    intPosition++;
                                                }
                                            }

                                            // An empty missing list means the file is complete.
                                            // Completion is reported before the stream is
                                            // finalized, and the send result only changes the
                                            // debug text.
                                            if (!isClosingMeeting && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isErrorinFileDownload && string.IsNullOrEmpty(strMissingFiles))
                                            {
                                                onDebug?.Invoke(null, "sending recievedall");

                                                bool isSent = SendMessageThroughServerTCP(new notification()
                                                {
                                                    action = "recievedall",
                                                    member = obFileMember.id,
                                                    membername = obFileMember.name,
                                                    data = obFileMember.receivedFile.obFileDetails.id,
                                                    connectionid = obOwnDetails.id
                                                }, obFileMember);

                                                if (isSent)
                                                {
                                                    onDebug?.Invoke(null, "Sent recievedall");
                                                }
                                                else
                                                {
                                                    onDebug?.Invoke(null, "Error in Sending recievedall");
                                                }

                                                long lgFileSize = 0;

                                                // The file is finalized only when the announced size
                                                // parses; lgFileSize is not used otherwise.
                                                // Finalizing records the stream path on the message,
                                                // clears the block buffers, closes the stream, marks
                                                // images viewable, and sets the download and message
                                                // status values.
                                                if (long.TryParse(obFileMember.receivedFile.obFileDetails.size, out lgFileSize))
                                                {
                                                    try
                                                    {
                                                        obFileMember.receivedFile.path = obFileMember.receivedFile.GetDownloadStreamPath();
                                                        obFileMember.receivedFile.obMessagDt.strFilePath = obFileMember.receivedFile.path;

                                                        if (obFileMember.receivedFile.lstBlockBytes != null)
                                                            obFileMember.receivedFile.lstBlockBytes.Clear();

                                                        if (obFileMember.receivedFile.lstFileProgress != null)
                                                            obFileMember.receivedFile.lstFileProgress.Clear();

                                                        obFileMember.receivedFile.CloseStream();

                                                        if (obFileMember.receivedFile.obMessagDt.ft == "Image")
                                                            obFileMember.receivedFile.obMessagDt.blViewFile = true;

                                                        obFileMember.receivedFile.obMessagDt.intDownload = 1;
                                                        obFileMember.receivedFile.obMessagDt.intMsgStatus = 2;
                                                    }
                                                    catch (Exception exStream)
                                                    {
                                                        Console.WriteLine(exStream.StackTrace);
                                                    }
                                                }

                                                // Progress 100 and the completed flag are set even
                                                // when the size did not parse. The completed flag
                                                // also lets the finally block below detach the file.
                                                OnUpdateProgress?.Invoke(obFileMember.receivedFile, 100);
                                                obFileMember.receivedFile.isDownloadCompleted = true;

                                                // After a 2 s pause, recievedall is repeated every 2
                                                // s, up to 15 times, until isGotRecievedAll is set.
                                                // That is at most 16 sends over about 32 s.
                                                int intResendAttempt = 0;

                                                Sleep(2000);

                                                while (!isClosingMeeting && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isGotRecievedAll && intResendAttempt < 15)
                                                {
                                                    SendMessageThroughServerTCP(new notification()
                                                    {
                                                        action = "recievedall",
                                                        member = obFileMember.id,
                                                        membername = obFileMember.name,
                                                        data = obFileMember.receivedFile.obFileDetails.id,
                                                        connectionid = obOwnDetails.id
                                                    }, obFileMember);

                                                    Sleep(2000);
                                                    intResendAttempt++;
                                                }
                                            }
                                            else
                                            {
                                                // Missing indices were found during the ordering
                                                // pass, so the running flag is cleared and the list
                                                // is requested with a follow-up watcher.
                                                if (!isClosingMeeting && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isErrorinFileDownload)
                                                {
                                                    obFileMember.receivedFile.isSendAllRunning = false;
                                                    SendLastMissingBlock(obFileMember, strMissingFiles, true);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Missing indices were found during the wait phase, so
                                            // they are requested the same way without writing
                                            // anything.
                                            if (!isClosingMeeting && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isErrorinFileDownload)
                                            {
                                                obFileMember.receivedFile.isSendAllRunning = false;
                                                SendLastMissingBlock(obFileMember, strMissingFiles, true);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A blockscount that does not parse means the transfer
                                        // cannot be checked, so an errorinfilerec notice with
                                        // empty data is sent instead.
                                        if (!isClosingMeeting && obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails.id == strFileID && !obFileMember.receivedFile.isErrorinFileDownload)
                                        {
                                            onDebug?.Invoke(null, "send errorinfilerec");

                                            SendMessageThroughServerTCP(new notification()
                                            {
                                                action = "errorinfilerec",
                                                member = obFileMember.id,
                                                membername = obFileMember.name,
                                                data = "",
                                                connectionid = obOwnDetails.id
                                            }, obFileMember);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Clearing the running flag here lets a later gotfilesendcomplete
                                // start a new checker after a failure.
                                Console.WriteLine(ex.StackTrace);

                                if (obFileMember.receivedFile != null)
                                    obFileMember.receivedFile.isSendAllRunning = false;
                            }
                            finally
                            {
                                // The lock is released before the member's received file is
                                // detached. A completed file has its message data and file object
                                // dropped only if it is still the same file.
                                Monitor.Exit(obLock);

                                if (obFileMember.receivedFile != null && obFileMember.receivedFile.obFileDetails != null && obFileMember.receivedFile.obFileDetails.id == strFileID && obFileMember.receivedFile.isDownloadCompleted)
                                {
                                    obFileMember.receivedFile.obMessagDt = null;
                                    obFileMember.receivedFile = null;
                                }
                            }
                        });

                        AddThread(myThread);
                        myThread.IsBackground = true;
                        myThread.Start(dicParams);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Removes the trailing comma left by the list builders, so the input must be non-empty. An
        /// empty string makes Remove throw ArgumentOutOfRangeException, which is only logged, and
        /// no request is sent.
        /// </summary>
        private void SendMissingBlock(PeerSessionMemberData obMember, string strMissingFiles)
        {
            try
            {
                strMissingFiles = strMissingFiles.Remove(strMissingFiles.Length - 1, 1);

                onDebug?.Invoke(null, "sending requestedmissing");

                bool isSent = SendMessageThroughServerTCP(new notification()
                {
                    action = "requestedmissing",
                    data = strMissingFiles,
                    member = obMember.id,
                    membername = obMember.name,
                    connectionid = obOwnDetails.id
                }, obMember);

                if (isSent)
                {
                    onDebug?.Invoke(null, "Sent requestedmissing");
                }
                else
                {
                    onDebug?.Invoke(null, "Error in Sending requestedmissing");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// With needWait, the trailing comma is removed and a long list is cut to about 250
        /// characters. The retry watcher is started after a successful send. Without needWait, the
        /// list is sent exactly as given; the watcher uses this form for its resends so it does not
        /// trim again or start another watcher.
        /// </summary>
        private void SendLastMissingBlock(PeerSessionMemberData obMember, string strMissingFiles, bool needWait)
        {
            try
            {
                if (needWait)
                {
                    if (strMissingFiles.Length > 0)
                    {
                        // Unlike SendMissingBlock, an empty list is passed through unchanged, so
                        // the request can carry empty data.
                        strMissingFiles = strMissingFiles.Remove(strMissingFiles.Length - 1, 1);

                        // Limit the request length.
                        if (strMissingFiles.Length > 250)
                        {
                            // Entries are re-added until the text first exceeds 250 characters, so
                            // the result can run one entry past the limit. For example, indices
                            // 1000 and up are 5 characters each with the comma: 51 entries give
                            // 255, and dropping the final comma leaves 254.
                            string[] arrMissing = strMissingFiles.Split(new char[] { ',' });
                            strMissingFiles = "";

                            foreach (string strBlock in arrMissing)
                            {
                                strMissingFiles = strMissingFiles + strBlock + ",";

                                if (strMissingFiles.Length > 250)
                                {
                                    break;
                                }
                            }

                            if (strMissingFiles.Length > 0)
                            {
                                strMissingFiles = strMissingFiles.Remove(strMissingFiles.Length - 1, 1);
                            }
                        }
                    }
                }

                onDebug?.Invoke(null, "sending requestedlastmissing");

                // Cleared before each send; WaitForGotLastMissing keeps resending only while this
                // field stays null.
                obMember.receivedFile.strLastRequestedMissing = null;

                bool isSent = SendMessageThroughServerTCP(new notification()
                {
                    action = "requestedlastmissing",
                    data = strMissingFiles,
                    member = obMember.id,
                    membername = obMember.name,
                    connectionid = obOwnDetails.id
                }, obMember);

                if (isSent)
                {
                    // The watcher is given the trimmed list, so its resends repeat exactly what
                    // was just requested.
                    if (needWait)
                        WaitForGotLastMissing(strMissingFiles, obMember, obMember.receivedFile.obFileDetails.id);

                    onDebug?.Invoke(null, "Sent requestedlastmissing");
                }
                else
                {
                    onDebug?.Invoke(null, "Error in Sending requestedlastmissing");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Starts a background watcher that waits 5 s, then resends the same request up to 2 times,
        /// 5 s apart. It stops once strLastRequestedMissing becomes non-null, the member's file
        /// changes, or the meeting closes. If it never becomes non-null, three requests are sent in
        /// total.
        /// </summary>
        private void WaitForGotLastMissing(string strMissingBlocks, PeerSessionMemberData obMember, string strFileId)
        {
            try
            {
                int intAttemp = 0;

                Thread myThread = new Thread(() => {
                    try
                    {
                        Sleep(5000);

                        // Each resend clears strLastRequestedMissing to null again inside
                        // SendLastMissingBlock, so the loop keeps running until another value
                        // arrives between resends.
                        while (!isClosingMeeting && intAttemp < 2 && obMember != null && obMember.receivedFile != null && obMember.receivedFile.obFileDetails != null && obMember.receivedFile.obFileDetails.id == strFileId && obMember.receivedFile.strLastRequestedMissing == null && obMember.receivedFile.strLastRequestedMissing != strMissingBlocks)
                        {
                            SendLastMissingBlock(obMember, strMissingBlocks, false);
                            intAttemp++;
                            Sleep(5000);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                myThread.IsBackground = true;
                myThread.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Screen counterpart of SendMissingBlock. The request carries only the list and the own
        /// connection id, without member fields, and it has the same non-empty input requirement.
        /// </summary>
        private void SendMissingScreenBlock(PeerSessionMemberData obMember, string strMissingFiles)
        {
            try
            {
                strMissingFiles = strMissingFiles.Remove(strMissingFiles.Length - 1, 1);

                onDebug?.Invoke(null, "sending requestedscreenmissing");

                bool isSent = SendMessageThroughServerTCP(new notification()
                {
                    action = "requestedscreenmissing",
                    data = strMissingFiles,
                    connectionid = obOwnDetails.id
                }, obMember);

                if (isSent)
                {
                    onDebug?.Invoke(null, "Sent requestedscreenmissing");
                }
                else
                {
                    onDebug?.Invoke(null, "Error in Sending requestedscreenmissing");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Video counterpart of SendMissingBlock, with the same message shape as the screen request
        /// and the same requirement for a non-empty, comma-terminated list.
        /// </summary>
        private void SendMissingVideoBlock(PeerSessionMemberData obMember, string strMissingFiles)
        {
            try
            {
                strMissingFiles = strMissingFiles.Remove(strMissingFiles.Length - 1, 1);

                onDebug?.Invoke(null, "sending requestedvideomissing");

                bool isSent = SendMessageThroughServerTCP(new notification()
                {
                    action = "requestedvideomissing",
                    data = strMissingFiles,
                    connectionid = obOwnDetails.id
                }, obMember);

                if (isSent)
                {
                    onDebug?.Invoke(null, "Sent requestedvideomissing");
                }
                else
                {
                    onDebug?.Invoke(null, "Error in Sending requestedvideomissing");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
        #endregion

        #region Own Details.
        /// <summary>
        /// strId is not used; every member gets the default.png path under
        /// JiveLibData.strImagePath.
        /// </summary>
        public string GetMemberImagePath(string strId)
        {
            string strPath = "";
            try
            {
                strPath = JiveLibData.strImagePath + "default.png";
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return strPath;
        }

        /// <summary>
        /// Announces this client to the route. It sets appstate on the UI thread, then sends the
        /// addmembers message every 5 s until isMemberDetailsAdded is set or intPingTimeOut
        /// milliseconds have passed. On timeout it raises OnTimeOut.
        /// </summary>
        public void UpdateOwnDetailsToServer(string action = "")
        {
            try
            {
                int intUpdateDetailTimer = 0;

                // Invoke blocks until the UI thread has run the delegate, so appstate is set
                // before the sending thread builds its message. A minimized window reports
                // "background"; any other state reports "active".
                dispatcher.Invoke(new Action(() => {
                    try
                    {
                        if (obParentWindow != null)
                        {
                            if (((Window)obParentWindow).WindowState == WindowState.Minimized)
                            {
                                obOwnDetails.appstate = "background";
                            }
                            else
                            {
                                obOwnDetails.appstate = "active";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));

                Thread myThread = new Thread(() => {
                    try
                    {
                        // Built once, before the loop, so later changes to the own details are not
                        // picked up by the resends.
                        addmembers obAddMembers = GetOwnMemberAddMemberOb();

                        while (!isClosingMeeting && !isMemberDetailsAdded && intUpdateDetailTimer < intPingTimeOut)
                        {
                            SendMessageTCP(obAddMembers);
                            Sleep(5000);
                            intUpdateDetailTimer += 5000;
                        }

                        // Logged whether the loop ended by acknowledgement, closing or timeout.
                        onDebug?.Invoke(null, "Member Details Send.");

                        // The timer advances only by the 5 s sleeps, so the timeout is hit after
                        // intPingTimeOut / 5000 sends, rounded up.
                        if (!isClosingMeeting && intUpdateDetailTimer >= intPingTimeOut)
                        {
                            onDebug?.Invoke("", "Closing due to not able to add members in route.");
                            OnTimeOut?.Invoke(null, "Error in start " + JiveLibData.strDisplayAppName + ".");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Pairs with AddThread below, so the thread is dropped from the tracked
                        // list however it ends.
                        RemoveThread(Thread.CurrentThread);
                    }
                });
                AddThread(myThread);
                myThread.IsBackground = true;
                myThread.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Copies the own details into an addmembers message holding exactly one member. The
        /// message id is strPeerSessionNumber, the connection id is the own id and the action is
        /// empty. It returns null if building fails.
        /// </summary>
        private addmembers GetOwnMemberAddMemberOb()
        {
            addmembers obAddMembers = null;
            try
            {
                obAddMembers = new addmembers()
                {
                    connectionid = obOwnDetails.id,
                    id = strPeerSessionNumber,
                    members = new List<member>(),
                    action = ""
                };

                member obMember = new member()
                {
                    connection = obOwnDetails.connection,
                    dataport = obOwnDetails.dataport,
                    resenddataport = obOwnDetails.resenddataport,
                    screenport = obOwnDetails.screenport,
                    audioport = obOwnDetails.audioport,
                    mousecontrolport = obOwnDetails.mousecontrolport,
                    keyboardcontrolport = obOwnDetails.keyboardcontrolport,
                    videoport = obOwnDetails.videoport,
                    id = obOwnDetails.id,
                    ipaddress = obOwnDetails.ipaddress,
                    memberid = obOwnDetails.member,
                    messageport = obOwnDetails.messageport,
                    udpmessageport = obOwnDetails.udpmessageport,
                    name = obOwnDetails.name,
                    network = obOwnDetails.network,
                    textport = obOwnDetails.textport,
                    type = obOwnDetails.type,
                    tag = obOwnDetails.tag,
                    system = obOwnDetails.system,
                    appstate = obOwnDetails.appstate,
                    screenstate = obOwnDetails.screenstate,
                    audiostate = obOwnDetails.audiostate,
                    videostate = obOwnDetails.videostate
                };

                obAddMembers.members.Add(obMember);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return obAddMembers;
        }

        /// <summary>
        /// The new name is stored first, so the broadcast snapshot includes it. The broadcast is
        /// skipped while an earlier one is still unacknowledged.
        /// </summary>
        public void UpdateOwnName(string strName)
        {
            try
            {
                obOwnDetails.name = strName;
                UpdateOwnDetailsToOthers();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// isUpdatedDetailsToOthers true means no update is outstanding; it is cleared before the
        /// thread starts, and this code never sets it back. The thread sends once, then resends
        /// every 5 s, up to 10 more times, until the flag turns true. If it never does, later calls
        /// start no new broadcast.
        /// </summary>
        public void UpdateOwnDetailsToOthers()
        {
            try
            {
                if (isUpdatedDetailsToOthers)
                {
                    isUpdatedDetailsToOthers = false;

                    Thread myThread = new Thread(() => {
                        // The monitor keeps broadcast threads from overlapping, and the snapshot
                        // is built after the lock is taken so it reflects the latest details.
                        Monitor.Enter(obUpdateOwnDetailsToOthers);
                        try
                        {
                            addmembers obAddMembers = GetOwnMemberAddMemberOb();
                            int intTimer = 0;
                            int intAttempt = 0;

                            SendMessageTCP(obAddMembers);

                            while (!isClosingMeeting && !isUpdatedDetailsToOthers && intAttempt < 10)
                            {
                                // The timer grows by 1000 per pass, so it reaches exactly 5000
                                // after five passes. That gives one resend every 5 s, about 55 s
                                // in total when every attempt goes unanswered.
                                if (intTimer == 5000)
                                {
                                    SendMessageTCP(obAddMembers);
                                    intTimer = 0;
                                    intAttempt++;
                                }

                                Sleep(1000);
                                intTimer += 1000;
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            RemoveThread(Thread.CurrentThread);
                            // The thread is removed from the tracked list before the monitor is
                            // released.
                            Monitor.Exit(obUpdateOwnDetailsToOthers);
                        }
                    });
                    AddThread(myThread);
                    myThread.IsBackground = true;
                    myThread.Start();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
        #endregion

        #region Restart the process.
        /// <summary>
        /// Marks the process as restarting and raises OnRestartSession with the own member value.
        /// The event also gets one comma-joined string of session id, session key, own id, own type
        /// and session number, in that order.
        /// </summary>
        private void RestartJiveWindow()
        {
            try
            {
                isRestartingProcess = true;
                OnRestartSession?.Invoke(obOwnDetails.member, strPeerSessionId + "," + strPeerSessionKey + "," + obOwnDetails.id + "," + obOwnDetails.type + "," + strPeerSessionNumber);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }
        #endregion

    }
}
