/*
 * Pulls a meeting's stored chat history from a web service and replays entries not yet shown into
 * the chat list, queuing file entries for download. It keeps two lock-guarded lists of members who
 * have been sent a screen-port or video-port sync notification, and a background watcher re-sends
 * to whoever is still listed every ten seconds until the list empties. It negotiates end-to-end
 * encryption with the other meeting member through send-and-wait loops that poll a shared string
 * field for up to 20 seconds. It also detaches every event handler when the object is torn down.
 * Network and waiting work runs on background threads, and UI changes go through a Dispatcher's
 * Invoke.
 */
namespace JiveLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;

    public partial class JiveLogic
    {
        /// <summary>
        /// Implementers answer a single yes/no query, so code holding this interface can gate a
        /// control without knowing the implementing type.
        /// </summary>
        public interface JiveLoginInterface
        {
            /// <summary>
            /// common method to check control allowed to use.
            /// </summary>
            /// <returns>To check control allowed to use.</returns>
            bool isControlAllowed();
        }

        /// <summary>
        /// Get text from meeting.
        /// </summary>
        /// <param name="dispatcher">Dispatcher to invoke whenever used.</param>
        public void GetText(Dispatcher dispatcher, int intAttempt = 0)
        {
            // This outer try only covers creating and starting the worker thread; failures inside
            // the thread are caught by the thread's own handler.
            try
            {
                // The request, parsing and retry waits run on a worker thread so the caller,
                // usually the UI thread, is not blocked for the request timeout or the five-second
                // retry sleeps.
                Thread trd = new Thread(() =>
                {
                    try
                    {
                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                        // Calls the "text" endpoint with an empty body and JiveLibData.intTimeout,
                        // passing a parameter array that pairs "meeting" with the current
                        // strPeerSessionId and "key" with a fixed value.
                        string strResponse = obWebServiceAPI.GetPost(strBaseAPIURL, "text", "", JiveLibData.intTimeout, new string[] { "meeting", strPeerSessionId, "key", "<APP_KEY>" });

                        // An empty or null response skips parsing and drops to the retry branch at
                        // the bottom.
                        if (!string.IsNullOrEmpty(strResponse))
                        {
                            // Dictionary indexing below throws KeyNotFoundException if "status" or
                            // "text" is absent; that is logged by the thread's catch and no retry
                            // follows.
                            Dictionary<string, string> obServiceResponse = obWebServiceAPI.GetServiceResponse(strResponse);
                            // A null parse result goes to the same five-second retry as an empty
                            // response, while a status other than "1" ends the call with no retry.
                            if (obServiceResponse != null)
                            {
                                //Confirm Service Status Code OK.
                                if (obServiceResponse["status"] == "1")
                                {
                                    //Text data.
                                    if (!string.IsNullOrEmpty(obServiceResponse["text"]))
                                    {
                                        //Remove escaping slashes, where the text does not read as it comes.
                                        string strText = obServiceResponse["text"].Replace("\\\"", "\"");
                                        // Runs after the first Replace has already turned each \"
                                        // into a plain quote, so it only strips leftover
                                        // backslashes; for example a\/b becomes a/b.
                                        strText = strText.Replace("\\", "");

                                        // The raw text is parsed first, and the unescaped copy is
                                        // tried only when that returns null, because ?? evaluates
                                        // its right side only on null.
                                        oldmessages obOldMessage = (obWebServiceAPI.GetServiceResponse(obServiceResponse["text"], typeof(oldmessages)) ?? obWebServiceAPI.GetServiceResponse(strText, typeof(oldmessages))) as oldmessages;
                                        // An absent or empty messages list means there is nothing
                                        // to replay and the thread simply ends.
                                        if (obOldMessage.messages != null && obOldMessage.messages.Count > 0)
                                        {
                                            foreach (datamanagermessage message in obOldMessage.messages)
                                            {
                                                // With strOldMessageParsingType set to "All" every
                                                // entry passes; any other value keeps only entries
                                                // whose ty equals it exactly.
                                                if (strOldMessageParsingType == "All" || message.ty == strOldMessageParsingType)
                                                {
                                                    //Message Available or not.
                                                    if (obTextSendingLogic.lstMessageDt.FirstOrDefault(k => k.id == message.id) == null)
                                                    {
                                                        // Each entry whose id is already in lstMessageDt was
                                                        // skipped just above, so repeated calls do not add
                                                        // duplicates. An fl of "No" marks a text or URL
                                                        // entry; any other value, including null, is handled
                                                        // as a file.
                                                        if (message.fl == "No")
                                                        {
                                                            //text or url
                                                            string strTextData = !string.IsNullOrEmpty(message.tx) ? message.tx : (!string.IsNullOrEmpty(message.ul) ? message.ul : "");
                                                            // tx takes priority over ul. For example tx "hi"
                                                            // gives content "hi" as "text", empty tx with ul
                                                            // "x.com" gives "url", and both empty gives empty
                                                            // content typed "text".
                                                            string strContentType = !string.IsNullOrEmpty(message.tx) ? "text" : (!string.IsNullOrEmpty(message.ul) ? "url" : "text");

                                                            // messagetype is "out" only when the author id au
                                                            // equals the local user's id, otherwise "in". The
                                                            // stored time is reduced to local HH:mm by
                                                            // GetLocalTime.
                                                            message obmessage = new message()
                                                            {
                                                                attempt = 1,
                                                                connectionid = message.au,
                                                                content = strTextData,
                                                                contenttype = strContentType,
                                                                encrypted = "yes",
                                                                from = message.an,
                                                                fromtype = message.at,
                                                                id = message.id,
                                                                meetingid = strPeerSessionId,
                                                                messagedatetime = GetLocalTime(message.dt),
                                                                messagetype = message.au == obOwnDetails.id ? "out" : "in",
                                                                to = message.ps,
                                                                toname = message.pn,
                                                                totype = message.pt
                                                            };

                                                            // The entry is added only when some member has
                                                            // blSelectColor set; with no such member it is
                                                            // dropped without being shown.
                                                            PeerSessionMemberData obmember = lstPeerSessionMembers.FirstOrDefault(k => k.blSelectColor);
                                                            if (obmember != null)
                                                            {
                                                                // Dispatcher.Invoke runs the add on the UI thread
                                                                // and blocks this worker until it finishes, so
                                                                // entries are added one at a time in the order the
                                                                // server returned them.
                                                                dispatcher.Invoke(() =>
                                                                {
                                                                    try
                                                                    {
                                                                        //Add Message In List.
                                                                        obTextSendingLogic.AddMessageInList(obmessage, strPeerSessionId, obmessage.content, obmember, false);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        // An exception while adding one entry is logged and
                                                                        // the loop continues with the next entry.
                                                                        Console.WriteLine(ex.StackTrace);
                                                                    }
                                                                });
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The file wrapper is built from the entry's short
                                                            // fields, with name, size and type taken from fn, fs
                                                            // and ft, and the time converted the same way as
                                                            // text entries.
                                                            @file fileDetails = new @file();
                                                            fileDetails.isAPIDownload = true;
                                                            filedetails obFileDetails = new filedetails();
                                                            obFileDetails.meetingid = strPeerSessionId;
                                                            obFileDetails.id = message.id;
                                                            obFileDetails.time = GetLocalTime(message.dt);
                                                            obFileDetails.name = message.fn;
                                                            obFileDetails.size = message.fs;
                                                            obFileDetails.type = message.ft;
                                                            // io is stored as the file's send type and passed on
                                                            // without interpretation here.
                                                            obFileDetails.filesendtype = message.io;
                                                            obFileDetails.to = message.ps;
                                                            obFileDetails.toname = message.pn;
                                                            obFileDetails.totype = message.pt;
                                                            obFileDetails.connectionid = message.au;
                                                            obFileDetails.from = message.an;
                                                            obFileDetails.fromtype = message.at;

                                                            // The filled details are attached before the wrapper
                                                            // is handed to the UI list and the download queue.
                                                            fileDetails.obFileDetails = obFileDetails;

                                                            // Same selected-member rule as the text branch;
                                                            // without such a member the file is neither listed
                                                            // nor queued for download.
                                                            PeerSessionMemberData obmember = lstPeerSessionMembers.FirstOrDefault(k => k.blSelectColor);
                                                            if (obmember != null)
                                                            {
                                                                // Invoke returns only after the UI add has run or
                                                                // failed, and the download is queued from
                                                                // fileDetails.obMessagDt afterwards even if that add
                                                                // threw.
                                                                dispatcher.Invoke(() =>
                                                                {
                                                                    try
                                                                    {
                                                                        // The side uses the same rule as messagetype: the
                                                                        // local user's own entries count as "out".
                                                                        string strSide = message.au == obOwnDetails.id ? "out" : "in";
                                                                        //Add File In List.
                                                                        obTextSendingLogic.AddFileInList(fileDetails, message.an, strSide, strPeerSessionId, obmember);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        Console.WriteLine(ex.StackTrace);
                                                                    }
                                                                });

                                                                //Add File Download Queue
                                                                obDownloadFileLogic.AddDownloadQueue(fileDetails.obMessagDt);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (!isClosingMeeting && intAttempt < 5)
                            {
                                // Reached when the response could not be parsed. Unless the
                                // meeting is closing, waits five seconds and calls again with the
                                // next attempt number; intAttempt goes 0 to 5, so one call makes
                                // at most six requests. Each retry starts a new worker thread, and
                                // this one then ends.
                                Sleep(5000);
                                GetText(dispatcher, intAttempt + 1);
                            }
                        }
                        else if (!isClosingMeeting && intAttempt < 5)
                        {
                            // Same five-second retry rule, applied when the server returned
                            // nothing.
                            Sleep(5000);
                            GetText(dispatcher, intAttempt + 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a missing dictionary key or a null parsed message
                        // object, ends this attempt with only a logged stack trace.
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                // A background thread does not keep the process alive if the application exits
                // while a request or retry sleep is pending.
                trd.IsBackground = true;
                trd.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the input as UTC in the exact form dd-MM-yyyy HH:mm, converts it to the machine's
        /// local zone and keeps only the time of day. For example 08:47 UTC becomes 14:17 at a
        /// +05:30 offset, and the date is dropped even if the conversion crosses midnight.
        /// </summary>
        private string GetLocalTime(string strUTCTime)
        {
            // Defaulting to the input means any parse failure, including a null or differently
            // formatted string, returns the original text unchanged.
            string strLocalTime = strUTCTime;
            try
            {
                //09-11-2018 08:47
                strLocalTime = DateTime.SpecifyKind(DateTime.ParseExact(strUTCTime, "dd-MM-yyyy HH:mm", null), DateTimeKind.Utc).ToLocalTime().ToString("HH:mm");
            }
            catch (Exception ex)
            {
                // Parse failures are logged only, and the caller gets the raw string.
                Console.WriteLine(ex.StackTrace);
            }

            return strLocalTime;
        }

        /// <summary>
        /// To Close Event Objects.
        /// </summary>
        public void NullEvents()
        {
            // Nulling each event field removes every subscriber, so later raises reach no handler
            // and the handlers' objects are no longer referenced from here.
            try
            {
                OnServerResponse = null;
                OnStartChat = null;
                OnStopChat = null;
                OnNotification = null;
                OnTimeOut = null;
                onDebug = null;
                OnRequestingMissing = null;
                OnRequestingMissingAtLast = null;
                OnRecievedAllBytes = null;
                OnStartSendingData = null;
                OnRestartSession = null;
                OnGotFileSendComplete = null;
                OnRecAPIFileDtAck = null;
                evtRequestUnMute = null;
                OnMeetingStartedOnce = null;
                OnGotText = null;
                OnRecievingData = null;
                OnUpdateProgress = null;
                OnSyncedWithRoute = null;
                OnAddedDetailsToServer = null;
                onUpdateUIAfterAdd = null;
                evtAudioDevice = null;
                evtResetConnectionMuteAudio = null;
                OnRemoveMemberFromFileQ = null;
                evtResetSelectedMember = null;
                evtShowProgress = null;
                OnStartedScreenShare = null;
                OnStartedVideo = null;
                evtCloseFileThread = null;
                evtResetFileManualEvent = null;
				evtUpdateSpeakerStatus = null;
                evtUpdateMicStatus = null;
                evtAckRequestMakeHost = null;
                evtAckRequestMakeCoHost = null;
                evtAckRequestMakeMember = null;
                evtAckResponseMakeHost = null;
                evtAckResponseMakeCoHost = null;
                evtAckResponseMakeMember = null;
                OnDisplayScreen = null;
                OnDisplayVideo = null;
                OnPlayAudio = null;
                evtPrivateCall = null;
                evtRaiseUnmuteRequest = null;
                evtAckRequestMemberMute = null;
                evtAckRequestMemberUnMute = null;
                evtRequestMemberMute = null;
                evtRequestMemberUnMute = null;
                OnUpadteDuration = null;
                evtUpdateAvailablity = null;
                evtNotifyOnLeavingParticipant = null;
                evtNotifyOnJoiningParticipant = null;
                
                // Each helper is asked to drop its own event subscribers before the reference to
                // it is released. The null checks make a second NullEvents call do nothing
                // further.
                if (this.obTextSendingLogic != null)
                {
                    this.obTextSendingLogic.NullEvent();
                }
                // After this, obTextSendingLogic and obDownloadFileLogic are null, so a GetText
                // still running would fail into its own catch. Call this only when the meeting's
                // chat work has ended.
                this.obTextSendingLogic = null;
                if (this.obMemberTypeControl != null)
                {
                    this.obMemberTypeControl.NullEvent();
                }
                this.obMemberTypeControl = null;
                if (this.obDownloadFileLogic != null) this.obDownloadFileLogic.NullEvent();
                this.obDownloadFileLogic = null;
                // This helper gets no NullEvent call; only the reference is released.
                this.obNewPeerSessionParsing = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// To Send Syncscreen port of member.
        /// </summary>
        public void SendSyncScreenPort(bool allMembers, bool resendAttempt, PeerSessionMemberData obMemberData = null)
        {
            try
            {
                // The notification carries only the local user's id and name with empty data; the
                // same object is reused by every branch below.
                notification obnotification = new notification()
                {
                    action = "syncscreenport",
                    member = obOwnDetails.id,
                    membername = obOwnDetails.name,
                    data = "",
                    connectionid = obOwnDetails.id
                };

                // There are three modes. A first send to all members rebuilds the pending list
                // from current membership; a first send to one member appends that member; and a
                // resend routes the notification to whoever is still pending without changing the
                // list or starting a watcher.
                if (!resendAttempt)
                {
                    if (allMembers)
                    {
                        // Clearing first makes the pending list reflect current membership rather
                        // than leftovers from an earlier round.
                        this.ClearSyncScreenMemberData();
                        // Entries with id "none" are placeholders and never become pending.
                        foreach (PeerSessionMemberData obSyncPort in lstPeerSessionMembers)
                        {
                            //None => Member Data Is empty.
                            if (obSyncPort.id != "none")
                                this.AddSyncScreenMemberData(obSyncPort);
                        }
                        // This branch sends once without naming a member, whereas the
                        // single-member branch passes the member to the send call.
                        SendMessageThroughServerTCP(obnotification);
                    }
                    else
                    {
                        if (obMemberData != null)
                        {
                            // A member added twice appears twice, and each
                            // RemoveSyncScreenMemberData call removes only one occurrence.
                            this.AddSyncScreenMemberData(obMemberData);
                            this.SendMessageThroughServerTCP(obnotification, obMemberData);
                        }
                    }

                    // The flag is set before the thread starts, so a second call arriving in
                    // between sees a watcher as running and does not start another.
                    if (!isAckSyncScreenPortRunning && GetCountSyncScreenMemberData() > 0)
                    {
                        this.isAckSyncScreenPortRunning = true;
                        Thread trd = new Thread(() =>
                        {
                            // Holding obAckSyncScreenPort for the whole loop means a newly started
                            // watcher waits until any earlier one has fully exited.
                            Monitor.Enter(this.obAckSyncScreenPort);
                            try
                            {
                                int intLoop = 0;
                                // The loop stops when the meeting is closing, when
                                // isAckSyncScreenPortRunning is cleared elsewhere, or when the
                                // pending list becomes empty.
                                while (!isClosingMeeting && this.isAckSyncScreenPortRunning && GetCountSyncScreenMemberData() > 0)
                                {
                                    this.isAckSyncScreenPortRunning = true;
                                    // The loop ticks once a second, and every tenth tick triggers
                                    // a resend. A member still pending at 10 s and 20 s is sent
                                    // the notification again each time.
                                    Sleep(1000);
                                    intLoop++;
                                    if (intLoop == 10)
                                    {
                                        // The resend runs synchronously on this watcher thread
                                        // and, because resendAttempt is true, it neither edits the
                                        // list nor starts another watcher.
                                        SendSyncScreenPort(false, true);
                                        intLoop = 0;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                            finally
                            {
                                // Clearing the flag in finally lets the next first-time send start
                                // a fresh watcher, even if this loop ended with an exception.
                                this.isAckSyncScreenPortRunning = false;
                                // The lock is released last, after the flag is cleared.
                                Monitor.Exit(this.obAckSyncScreenPort);
                            }
                        });
                        trd.IsBackground = true;
                        trd.Start();
                    }
                }
                else
                {
                    // Ids come from a copied snapshot, so routing does not run while holding the
                    // list lock.
                    List<string> lstString = new List<string>();
                    List<PeerSessionMemberData> lstSyncPort = GetSyncScreenPortList();
                    foreach (PeerSessionMemberData obSyncPort in lstSyncPort)
                    {
                        lstString.Add(obSyncPort.id);
                    }

                    // Routes the notification to the listed ids only; an empty list means no
                    // member is still pending.
                    this.RouteMessageTCP(obnotification, lstString, "");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// To get SyncScreen MemberData into list.
        /// </summary>
        /// <returns>List of PeerSessionMembers.</returns>
        public List<PeerSessionMemberData> GetSyncScreenPortList()
        {
            // The method returns a copy, so callers can iterate it while other threads add or
            // remove pending members. The copy is empty when the backing list is null.
            List<PeerSessionMemberData> lstNewList = new List<PeerSessionMemberData>();
            Monitor.Enter(this.obLstSyncScreenPort);
            try
            {
                if (this.lstSyncScreenMember != null)
                    lstNewList.AddRange(this.lstSyncScreenMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncScreenPort);
            }
            return lstNewList;
        }

        /// <summary>
        /// To delete syncscreen member data.
        /// </summary>
        /// <param name="memberData">SyncScreen member details to delete.</param>
        public void RemoveSyncScreenMemberData(PeerSessionMemberData memberData)
        {
            // List.Remove uses the element type's Equals and removes only the first match.
            // Removing the last pending member lets the resend watcher end on its next tick.
            Monitor.Enter(this.obLstSyncScreenPort);
            try
            {
                if (this.lstSyncScreenMember != null)
                    this.lstSyncScreenMember.Remove(memberData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncScreenPort);
            }
        }

        /// <summary>
        /// To Clear all SyncScreenMemberData.
        /// </summary>
        public void ClearSyncScreenMemberData()
        {
            // Runs under the same lock as the other list accessors, so a watcher reading the count
            // never sees a half-cleared list.
            Monitor.Enter(this.obLstSyncScreenPort);
            try
            {
                if (this.lstSyncScreenMember != null)
                    this.lstSyncScreenMember.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncScreenPort);
            }
        }

        /// <summary>
        /// To Add SyncScreenMemberData.
        /// </summary>
        /// <param name="memberData">To Add SyncScreen data.</param>
        public void AddSyncScreenMemberData(PeerSessionMemberData memberData)
        {
            // Appends without a duplicate check, and does nothing when the backing list is null.
            Monitor.Enter(this.obLstSyncScreenPort);
            try
            {
                if (this.lstSyncScreenMember != null)
                    this.lstSyncScreenMember.Add(memberData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncScreenPort);
            }
        }

        /// <summary>
        /// To Add Synscreen member data.
        /// </summary>
        /// <param name="lstMemberData">List of syncscreen list</param>
        public void AddRangeSyncScreenMemberData(List<PeerSessionMemberData> lstMemberData)
        {
            // A null argument makes AddRange throw ArgumentNullException, which is logged and
            // leaves the list unchanged.
            Monitor.Enter(this.obLstSyncScreenPort);
            try
            {
                if (this.lstSyncScreenMember != null)
                    this.lstSyncScreenMember.AddRange(lstMemberData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncScreenPort);
            }
        }

        /// <summary>
        /// To get total syncscreen data count.
        /// </summary>
        /// <returns>Count of syncscreen list.</returns>
        public int GetCountSyncScreenMemberData()
        {
            // Returns 0 when the backing list is null, which the send and watcher loops treat as
            // nothing pending.
            int intCount = 0;
            Monitor.Enter(this.obLstSyncScreenPort);
            try
            {
                if (this.lstSyncScreenMember != null)
                    intCount = this.lstSyncScreenMember.Count;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncScreenPort);
            }
            return intCount;
        }

        /// <summary>
        /// To get specific syncscreen member data.
        /// </summary>
        /// <param name="id">ConneectionId/MemberId</param>
        /// <returns>SynscScreen member data.</returns>
        public PeerSessionMemberData GetSyncScreenMemberData(string id)
        {
            // Returns the first entry with a matching id, or null when none matches. If the
            // backing list is null, the exception is logged and null is returned.
            PeerSessionMemberData result = null;
            Monitor.Enter(this.obLstSyncScreenPort);
            try
            {
                result = this.lstSyncScreenMember.FirstOrDefault(k => k.id == id);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncScreenPort);
            }

            return result;
        }

        /// <summary>
        /// To Send Syncvideo port of member.
        /// </summary>
        public void SendSyncVideoPort(bool allMembers, bool resendAttempt, PeerSessionMemberData obMemberData = null)
        {
            try
            {
                // Video counterpart of the screen-port send, using the "syncvideoport" action and
                // its own list, lock and running flag, so the two watchers run independently.
                notification obnotification = new notification()
                {
                    action = "syncvideoport",
                    member = obOwnDetails.id,
                    membername = obOwnDetails.name,
                    data = "",
                    connectionid = obOwnDetails.id
                };

                if (!resendAttempt)
                {
                    if (allMembers)
                    {
                        // The video pending list is rebuilt from current membership, again
                        // skipping "none" placeholders.
                        this.ClearSyncVideoMemberData();
                        foreach (PeerSessionMemberData obSyncPort in lstPeerSessionMembers)
                        {
                            //None => Member Data Is empty.
                            if (obSyncPort.id != "none")
                                this.AddSyncVideoMemberData(obSyncPort);
                        }
                        SendMessageThroughServerTCP(obnotification);
                    }
                    else
                    {
                        if (obMemberData != null)
                        {
                            this.AddSyncVideoMemberData(obMemberData);
                            this.SendMessageThroughServerTCP(obnotification, obMemberData);
                        }
                    }
                    // Starts at most one video watcher at a time, using the same flag-before-start
                    // rule as the screen watcher.
                    if (!isAckSyncVideoPortRunning && GetCountSyncVideoMemberData() > 0)
                    {
                        this.isAckSyncVideoPortRunning = true;
                        Thread trd = new Thread(() =>
                        {
                            // obAckSyncVideoPort serializes video watchers the same way
                            // obAckSyncScreenPort serializes screen watchers.
                            Monitor.Enter(this.obAckSyncVideoPort);
                            try
                            {
                                int intLoop = 0;
                                while (!isClosingMeeting && this.isAckSyncVideoPortRunning && GetCountSyncVideoMemberData() > 0)
                                {
                                    this.isAckSyncVideoPortRunning = true;
                                    Sleep(1000);
                                    intLoop++;
                                    // Every tenth one-second tick re-sends to the members still
                                    // pending in the video list.
                                    if (intLoop == 10)
                                    {
                                        SendSyncVideoPort(false, true);
                                        intLoop = 0;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                            finally
                            {
                                // Clearing the flag in finally allows a later first-time video
                                // send to start a new watcher.
                                this.isAckSyncVideoPortRunning = false;
                                Monitor.Exit(this.obAckSyncVideoPort);
                            }
                        });
                        trd.IsBackground = true;
                        trd.Start();
                    }
                }
                else
                {
                    // Ids come from a copied snapshot of the video list, and RouteMessageTCP
                    // targets only those.
                    List<string> lstString = new List<string>();
                    List<PeerSessionMemberData> lstSyncPort = GetSyncVideoPortList();
                    foreach (PeerSessionMemberData obSyncPort in lstSyncPort)
                    {
                        lstString.Add(obSyncPort.id);
                    }

                    this.RouteMessageTCP(obnotification, lstString, "");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// To get SyncVideo MemberData into list.
        /// </summary>
        /// <returns>List of PeerSessionMembers.</returns>
        public List<PeerSessionMemberData> GetSyncVideoPortList()
        {
            // Returns a copy of the video list taken under its lock, or an empty list when the
            // backing list is null.
            List<PeerSessionMemberData> lstNewList = new List<PeerSessionMemberData>();
            Monitor.Enter(this.obLstSyncVideoPort);
            try
            {
                if (this.lstSyncVideoMember != null)
                    lstNewList.AddRange(this.lstSyncVideoMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncVideoPort);
            }
            return lstNewList;
        }

        /// <summary>
        /// To delete syncvideo member data.
        /// </summary>
        /// <param name="memberData">SyncVideo member details to delete.</param>
        public void RemoveSyncVideoMemberData(PeerSessionMemberData memberData)
        {
            // Removes the first matching entry by Equals; an empty list ends the video watcher's
            // loop.
            Monitor.Enter(this.obLstSyncVideoPort);
            try
            {
                if (this.lstSyncVideoMember != null)
                    this.lstSyncVideoMember.Remove(memberData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncVideoPort);
            }
        }

        /// <summary>
        /// To Clear all SyncVideoMemberData.
        /// </summary>
        public void ClearSyncVideoMemberData()
        {
            Monitor.Enter(this.obLstSyncVideoPort);
            try
            {
                if (this.lstSyncVideoMember != null)
                    this.lstSyncVideoMember.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncVideoPort);
            }
        }

        /// <summary>
        /// To Add SyncVideoMemberData.
        /// </summary>
        /// <param name="memberData">To Add SyncVideo data.</param>
        public void AddSyncVideoMemberData(PeerSessionMemberData memberData)
        {
            // Appends without a duplicate check, under obLstSyncVideoPort.
            Monitor.Enter(this.obLstSyncVideoPort);
            try
            {
                if (this.lstSyncVideoMember != null)
                    this.lstSyncVideoMember.Add(memberData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncVideoPort);
            }
        }

        /// <summary>
        /// To Add Syncvideo member data.
        /// </summary>
        /// <param name="lstMemberData">List of syncvideo list</param>
        public void AddRangeSyncVideoMemberData(List<PeerSessionMemberData> lstMemberData)
        {
            // A null argument is logged and leaves the list unchanged.
            Monitor.Enter(this.obLstSyncVideoPort);
            try
            {
                if (this.lstSyncVideoMember != null)
                    this.lstSyncVideoMember.AddRange(lstMemberData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncVideoPort);
            }
        }

        /// <summary>
        /// To get total syncvideo data count.
        /// </summary>
        /// <returns>Count of syncvideo list.</returns>
        public int GetCountSyncVideoMemberData()
        {
            // Returns 0 when the backing list is null, which stops or prevents the video watcher.
            int intCount = 0;
            Monitor.Enter(this.obLstSyncVideoPort);
            try
            {
                if (this.lstSyncVideoMember != null)
                    intCount = this.lstSyncVideoMember.Count;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncVideoPort);
            }
            return intCount;
        }

        /// <summary>
        /// To get specific syncvideo member data.
        /// </summary>
        /// <param name="id">ConneectionId/MemberId</param>
        /// <returns>SyncVideo member data.</returns>
        public PeerSessionMemberData GetSyncVideoMemberData(string id)
        {
            // Returns null when no id matches, or when the backing list is null and the lookup
            // throws.
            PeerSessionMemberData result = null;
            Monitor.Enter(this.obLstSyncVideoPort);
            try
            {
                result = this.lstSyncVideoMember.FirstOrDefault(k => k.id == id);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(this.obLstSyncVideoPort);
            }

            return result;
        }

        /// <summary>
        /// To Set End To End Encription.
        /// </summary>
        /// <param name="strCode">End to end code.</param>
        public void SetEndToEndEncription(string strCode)
        {
            // The outer try covers only the member-count check and starting the thread.
            try
            {
                //End To End Encription Must be done for only two members Not More Than That.
                if (lstPeerSessionMembers.Count == 2)
                {
                    // The code travels as the thread-start argument and is turned back into a
                    // string inside the thread.
                    Thread trd = new Thread(new ParameterizedThreadStart((sender) =>
                    {
                        try
                        {
                            string strEndToEndCode = sender.ToString();
                            // Takes the first entry that is not a "none" placeholder; if both
                            // entries are placeholders, the else branch shows a toast instead.
                            PeerSessionMemberData obMember1 = lstPeerSessionMembers.FirstOrDefault(k => k.id != "none");
                            if (obMember1 != null)
                            {
                                // Subscribers are told to show progress before sending and to hide
                                // it after the wait, whether or not it succeeded.
                                evtShowProgress?.Invoke(this, true);
                                SendMessageThroughServerTCP(new notification()
                                {
                                    action = "sete2eencryption",
                                    connectionid = obOwnDetails.id,
                                    data = strEndToEndCode,
                                    member = obMember1.id,
                                    membername = obMember1.name
                                },
                                obMember1);
                                int intSeconds = 0;
                                // The field is set to "sent" after the first send, and the loop
                                // waits only while it still reads "sent". Any other value ends the
                                // wait early.
                                strSetE2EEncryption = "sent";
                                while (!isClosingMeeting && intSeconds < 20 && strSetE2EEncryption == "sent")
                                {
                                    // Sends once at 0 s and again when intSeconds reaches 10, then
                                    // gives up at 20 s, so at most two requests go out.
                                    if (intSeconds == 10 && !isClosingMeeting)
                                    {
                                        SendMessageThroughServerTCP(new notification()
                                        {
                                            action = "sete2eencryption",
                                            connectionid = obOwnDetails.id,
                                            data = strEndToEndCode,
                                            member = obMember1.id,
                                            membername = obMember1.name
                                        },
                                        obMember1);
                                    }
                                    Sleep(1000);
                                    intSeconds++;
                                }
                                // The failure toast appears only when the full 20 seconds ran out.
                                // An early exit, including one caused by the meeting closing,
                                // leaves intSeconds below 20 and shows nothing.
                                if (intSeconds >= 20 && !string.IsNullOrEmpty(strSetE2EEncryption))
                                {
                                    // Toasts are marshalled to the UI thread because this code
                                    // runs on the worker thread.
                                    dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            JiveLib.Assets.ToastMessage.ShowMessage("Failed to enabled End to End Encription, Please try again.");
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                }
                                // Progress is hidden on both the timeout path and the early-exit
                                // path.
                                evtShowProgress?.Invoke(this, false);
                            }
                            else
                            {
                                dispatcher.Invoke(() =>
                                {
                                    try
                                    {
                                        JiveLib.Assets.ToastMessage.ShowMessage("Meeting must have two members to set End to end encryption.");
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }));
                    trd.IsBackground = true;
                    trd.Start(strCode);
                }
                else
                {
                    // This toast is shown directly on the caller's thread, unlike the others,
                    // which go through the dispatcher.
                    JiveLib.Assets.ToastMessage.ShowMessage("Meetting should have only two members to set End to end encryption.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// To send End To End Encryption status to member.
        /// </summary>
        /// <param name="obMember1">Member to send status.</param>
        /// <param name="blStatus">Status of encryption.</param>
        /// <param name="strCode">End to end code.</param>
        public void SendStatusE2EEncryption(PeerSessionMemberData obMember1, bool blStatus, string strCode)
        {
            // Uses the same pattern as the set request, but polls strStatusE2EEncryption. When
            // blStatus is false it sends empty data instead of the code.
            try
            {
                Thread trd = new Thread(() =>
                {
                    try
                    {
                        if (obMember1 != null)
                        {
                            evtShowProgress?.Invoke(this, true);
                            // The captured parameter is replaced by its encrypted form once, so
                            // the 10-second resend sends the same ciphertext and does not encrypt
                            // it again. If encryption fails, the value becomes "" and empty data
                            // is sent.
                            strCode = EncryptE2ECode(strCode);
                            SendMessageThroughServerTCP(new notification()
                            {
                                action = "statuse2eencryption",
                                connectionid = obOwnDetails.id,
                                data = blStatus ? strCode : "",
                                member = obMember1.id,
                                membername = obMember1.name
                            },
                            obMember1);
                            // The status field is set to "sent" after the first send, and the wait
                            // ends early only when it changes.
                            int intSeconds = 0;
                            strStatusE2EEncryption = "sent";
                            while (!isClosingMeeting && intSeconds < 20 && strStatusE2EEncryption == "sent")
                            {
                                // There is one resend at 10 s, and the wait gives up at 20 s.
                                if (intSeconds == 10 && !isClosingMeeting)
                                {
                                    SendMessageThroughServerTCP(new notification()
                                    {
                                        action = "statuse2eencryption",
                                        connectionid = obOwnDetails.id,
                                        data = blStatus ? strCode : "",
                                        member = obMember1.id,
                                        membername = obMember1.name
                                    },
                                    obMember1);
                                }
                                Sleep(1000);
                                intSeconds++;
                            }
                            // The failure toast is shown only after the full 20-second timeout.
                            if (intSeconds >= 20 && !string.IsNullOrEmpty(strStatusE2EEncryption))
                            {
                                dispatcher.Invoke(() =>
                                {
                                    try
                                    {
                                        JiveLib.Assets.ToastMessage.ShowMessage("Failed to update confirmation of End to End Encryption, Please try again.");
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                });
                            }
                            // Progress is hidden whether the wait timed out or ended early.
                            evtShowProgress?.Invoke(this, false);
                        }
                        else
                        {
                            // A null member skips all sending and shows only a toast.
                            dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    JiveLib.Assets.ToastMessage.ShowMessage("Meetting must have two members to set End to end encryption.");
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                trd.IsBackground = true;
                trd.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// To Encrypt Key.
        /// </summary>
        /// <param name="strCode">Text to Encrypt.</param>
        /// <returns>Encrypted Text.</returns>
        public string EncryptE2ECode(string strCode)
        {
            // Returns an empty string, not null, when encryption throws, so callers cannot tell a
            // failure from empty input.
            string strEncriptedData = "";
            try
            {

                // Uses strPeerSessionKey, so only a peer holding the same session key can reverse
                // it.
                strEncriptedData = EncryptDecrypt.Encrypt(strCode, this.strPeerSessionKey);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strEncriptedData;
        }

        /// <summary>
        /// To Decrypt Key.
        /// </summary>
        /// <param name="strCode">Text to Decrypt.</param>
        /// <returns>Decrypted Text.</returns>
        public string DencryptE2ECode(string strCode)
        {
            // Mirrors EncryptE2ECode with the same strPeerSessionKey, and returns an empty string
            // if decryption throws, for example on a wrong key or malformed input.
            string strDencriptedData = "";
            try
            {
                strDencriptedData = EncryptDecrypt.Decrypt(strCode, this.strPeerSessionKey);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strDencriptedData;
        }

        /// <summary>
        /// To Set Screen Video Quality.
        /// </summary>
        /// <param name="isAuto">Auto or Quality</param>
        public void SetScreenVideoQuality(bool isAuto)
        {
            try
            {
                // The flag is stored before the event is raised, so subscribers reading
                // isScreenVideoQualityAuto during the callback see the new value.
                this.isScreenVideoQualityAuto = isAuto;
                evtScreenVideoQualityAuto?.Invoke(this, this.isScreenVideoQualityAuto);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// To change Screen Video Quality State.
        /// </summary>
        public void ChangeScreenVideoQualityAuto()
        {
            try
            {
                // Raises the event with the current value without changing it, letting subscribers
                // resynchronise their display.
                evtScreenVideoQualityAuto?.Invoke(this, this.isScreenVideoQualityAuto);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
