/*
 * Runs the handshakes that move peers in a meeting between the host, cohost and member roles, with
 * every send and every wait on its own background thread. For each role, a Request method records
 * the target in a locked pending list, sends a request through the server and starts a waiter that
 * polls that list. The matching GotAck method removes the entry, sets the new type and raises an
 * event, or the waiter calls it with false after ten polls. The Response methods send a reply and
 * keep it in a string until an ack clears it, resending once at ten polls and reporting failure at
 * twenty. A separate ask flow, driven by strAskedToMakeHost, lets a peer ask the current host to
 * hand over the role and reports the outcome through IMemberControl.
 */
using JiveLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Linq.Expressions;

namespace JiveLib
{
    /// <summary>
    /// Holds the per-role pending lists, the outstanding reply strings and the callback reference
    /// that the handshake threads share. Each instance is tied to one JiveLogic, whose
    /// isClosingMeeting flag stops every waiting loop and whose Sleep paces them.
    /// </summary>
    public class MemberTypeControl
    {
        //Declare delegates
        public event EventHandler<bool> evtAckRequestMakeHost;
        public event EventHandler<bool> evtAckRequestMakeCoHost;
        public event EventHandler<bool> evtAckRequestMakeMember;
        /// <summary>
        /// Response events are raised with the tracked reply string as sender; on a host timeout
        /// that string is the whole stored "connectionId,type" pair rather than a bare id.
        /// </summary>
        public event EventHandler<bool> evtAckResponseMakeHost;
        public event EventHandler<bool> evtAckResponseMakeCoHost;
        public event EventHandler<bool> evtAckResponseMakeMember;

        /// <summary>
        /// Supplies messaging, the peer roster, this peer's own id and the closing flag; it is set
        /// to null by NullEvent, after which the handshake methods cannot run.
        /// </summary>
        private JiveLogic obJiveLogic;

        /// <summary>
        /// A non-empty value means a reply was sent and its ack is still awaited; the waiters poll
        /// these strings and the GotAck...Response methods clear them. For host the value is
        /// "connectionId,newType", for cohost and member just the connection id.
        /// </summary>
        public string strResponseForMakeHost = "";
        public string strResponseForMakeCoHost = "";
        public string strResponseForMakeMember = "";
        /// <summary>
        /// Ask-to-host state, read and written through the lockAskedMakeHost accessors: empty when
        /// idle, "sent" after AskToMakeMeHost, "ack" after GotAckAskMakeHost; only "sent" triggers
        /// a resend.
        /// </summary>
        public string strAskedToMakeHost = "";
        public string strAskedToMakeCoHost = "";

        /// <summary>
        /// Targets of outgoing role requests still waiting for an ack, one list per role; an
        /// entry's presence keeps its waiter polling, and List.Add does not prevent duplicates.
        /// </summary>
        public List<PeerSessionMemberData> lstReqMakeHost;
        public List<PeerSessionMemberData> lstReqMakeCoHost;
        public List<PeerSessionMemberData> lstReqMakeMember;

        /// <summary>
        /// repliedMakeHost is set when this peer approves an ask, repliedMakeCoHost when it asks a
        /// cohost; GotAckOfMakeHostRequest matches the acked member by id against them, fires the
        /// matching IMemberControl callback and clears the field so it fires once.
        /// </summary>
        private PeerSessionMemberData repliedMakeHost = null;
        private PeerSessionMemberData repliedMakeCoHost = null;
        /// <summary>
        /// One lock per pending list plus one for the ask state, so adds, lookups and removals on a
        /// list never overlap.
        /// </summary>
        private object lockRequestMakeHost = new object();
        private object lockRequestMakeCoHost = new object();
        private object lockRequestMakeMember = new object();
        private object lockAskedMakeHost = new object();
        private object lockAskedMakeCoHost = new object();
        /// <summary>
        /// Optional UI callback set by SetIMemberControlRef; every call site checks it for null
        /// first.
        /// </summary>
        private IMemberControl obIMemberControl = null;

        /// <summary>
        /// Creates the three empty pending lists; the JiveLogic passed in is dereferenced by every
        /// handshake thread, so it has to be usable before any of them starts.
        /// </summary>
        public MemberTypeControl(JiveLogic obJiveLogic)
        {
            this.obJiveLogic = obJiveLogic;
            lstReqMakeHost = new List<PeerSessionMemberData>();
            lstReqMakeCoHost = new List<PeerSessionMemberData>();
            lstReqMakeMember = new List<PeerSessionMemberData>();
        }

        /// <summary>
        /// Tears the instance down by dropping event handlers, the JiveLogic and callback
        /// references, and clearing and then nulling the pending lists. Waiter threads still
        /// looping afterwards hit a NullReferenceException on obJiveLogic at their next check and
        /// end in their own catch blocks.
        /// </summary>
        public void NullEvent()
        {
            try
            {
                //Null delegates
                evtAckRequestMakeHost = null;
                evtAckRequestMakeCoHost = null;
                evtAckRequestMakeMember = null;
                evtAckResponseMakeHost = null;
                evtAckResponseMakeCoHost = null;
                evtAckResponseMakeMember = null;
                obJiveLogic = null;
                if (lstReqMakeHost != null) lstReqMakeHost.Clear();
                if (lstReqMakeCoHost != null) lstReqMakeCoHost.Clear();
                if (lstReqMakeMember != null) lstReqMakeMember.Clear();
                lstReqMakeHost = null;
                lstReqMakeCoHost = null;
                lstReqMakeMember = null;

                obIMemberControl = null;
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        //type host

        /// <summary>
        /// member will request to make host
        /// </summary>
        public void RequestMakeHost(PeerSessionMemberData obMember)
        {
            // Sends a make-host request to obMember through the server, carrying
            // obJiveLogic.strAfterMakeHostType as data, and starts a ten-pass waiter for its ack.
            // The whole sequence runs on a new thread, so the call returns at once.
            try
            {
                Thread myThread = new Thread((obj) =>
                {
                    PeerSessionMemberData obTempMember = obj as PeerSessionMemberData;
                    // The entry is added before the send so that an ack arriving quickly still
                    // finds it in GotAckOfMakeHostRequest(string); without it that lookup returns
                    // null and the ack is ignored.
                    AddMemberInRequestMakeHostList(obMember);
                    //to peer make host
                    obJiveLogic.SendMessageThroughServerTCP(new notification()
                    {
                        action = "reqmakehost",
                        connectionid = obJiveLogic.obOwnDetails.id,
                        data = obJiveLogic.strAfterMakeHostType
                    }, obTempMember);

                    //wait for request result
                    WaitForAckRequestMakeHost(obTempMember);
                });
                // Background threads do not keep the process alive, so a handshake still pending
                // at exit is simply abandoned.
                myThread.IsBackground = true;
                myThread.Start(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// make peer able to host
        /// </summary>
        //member responses approval
        public void ResponseMakeHost(string connectionId, string afterMakeMember, string strWait)
        {
            // Packs the three arguments into one comma-joined string for the thread, which splits
            // it back, so none of them may contain a comma. Example: ("c1", "cohost", "yes")
            // becomes "c1,cohost,yes", the stored reply becomes "c1,cohost" and a waiter starts.
            // Passing "no" sends without starting a waiter, which is how WaitForAckResposeMakeHost
            // resends.
            try
            {
                Thread myThread = new Thread((obj) =>
                   {
                       if(obj != null && obj is string)
                       {
                           string connectionAndMemberType = obj as string;
                           if(!string.IsNullOrEmpty(connectionAndMemberType))
                           {
                               string[] connectionIdAndMemberTypeArr = connectionAndMemberType.Split(',');
                               // Fewer than three parts means nothing is stored or sent; parts
                               // past the third are ignored.
                               if(connectionIdAndMemberTypeArr != null && connectionIdAndMemberTypeArr.Length > 2)
                               {
                                   // Only the connection id and new type are kept, so the waiter
                                   // and GotAckOfMakeHostResponse can split the stored reply into
                                   // exactly those two fields. The reply goes out through
                                   // SendMessageTCP without a target member, unlike the requests,
                                   // which go through the server to one member.
                                   strResponseForMakeHost = connectionIdAndMemberTypeArr[0] + "," + connectionIdAndMemberTypeArr[1];
                                   //to peer make host
                                   obJiveLogic.SendMessageTCP(new notification()
                                   {
                                       action = "responsemakehost",
                                       connectionid = obJiveLogic.obOwnDetails.id,
                                       data = strResponseForMakeHost,
                                   });
                                   // Only a first reply starts a waiter; the resend at pass ten
                                   // passes "no", so a single waiter tracks the reply.
                                   if(connectionIdAndMemberTypeArr[2] == "yes")
                                     WaitForAckResposeMakeHost();
                               }
                           }
                       }
                   });
                myThread.IsBackground = true;
                myThread.Start(connectionId + "," + afterMakeMember + "," + strWait);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// wait for response to make host already sent
        /// </summary>
        public void WaitForAckResposeMakeHost()
        {
            // Polls the stored host reply once per Sleep(1000) for up to 20 passes, stopping as
            // soon as an ack clears it or the meeting closes. At pass 10 it resends the same reply
            // once. If the reply is still stored after pass 20, it reports failure through
            // GotAckOfMakeHostResponse, passing the whole "id,type" string as the connection id.
            try
            {
                Thread myThread = new Thread(() =>
                {
                    try
                    {
                        int wait = 0;
                        while (!obJiveLogic.isClosingMeeting && !string.IsNullOrEmpty(strResponseForMakeHost) && wait < 20)
                        {
                            obJiveLogic.Sleep(1000);
                            wait++;
                            // Example with no ack: pass 10 resends, passes 11 to 20 keep polling,
                            // and the loop exits with wait at 20.
                            if (wait == 10)
                            {
                                // Re-checked because an ack on another thread can clear the string
                                // between the loop test and this point.
                                if (!string.IsNullOrEmpty(strResponseForMakeHost))
                                {
                                    string[] connectionIdAndMemberTypeArr = strResponseForMakeHost.Split(',');
                                    if (connectionIdAndMemberTypeArr != null && connectionIdAndMemberTypeArr.Length > 1)
                                        ResponseMakeHost(connectionIdAndMemberTypeArr[0], connectionIdAndMemberTypeArr[1], "no");
                                }
                            }
                        }

                        // The wait >= 20 test separates a timeout from an exit caused by an ack or
                        // by closing, and neither of those may report failure.
                        if (!obJiveLogic.isClosingMeeting && !string.IsNullOrEmpty(strResponseForMakeHost) && wait >= 20)
                        {
                            //peer did not acknowledge make host response
                            GotAckOfMakeHostResponse(strResponseForMakeHost, false);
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
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// got ack ofg response of make host
        /// </summary>
        public void GotAckOfMakeHostResponse(string strConnectionID, bool blResult)
        {
            // Finishes a host reply, either when its ack arrives or from the waiter with false. If
            // this peer still has an ask pending, the ask state is cleared and the outcome goes to
            // OnRepliedOfMakeHost; otherwise it goes to OnRepliedOfMakeCoHost.
            try
            {
                if (!IsStrAskedToMakeHostBlank())
                {
                    SetStrAskedToMakeHost("");
                    if (obIMemberControl != null)
                    {
                        this.obIMemberControl.OnRepliedOfMakeHost(blResult);
                    }
                }
                else
                {
                    if (obIMemberControl != null)
                    {
                        this.obIMemberControl.OnRepliedOfMakeCoHost(blResult);
                    }
                }
                // the requester's row takes the role it asked to have after
                string[] arrResponse = strResponseForMakeHost.Split(',');
                // The stored reply is split before it is cleared below, because its second part is
                // the new type. Example: with "c1,cohost" and a successful ack, the member found
                // for c1 gets type "cohost". On the timeout path blResult is false, so no type
                // changes.
                PeerSessionMemberData obRequester = obJiveLogic.GetPeerSessionMember(strConnectionID);
                if (blResult && obRequester != null && arrResponse.Length > 1)
                    obRequester.type = arrResponse[1];
                // Clearing the reply ends the WaitForAckResposeMakeHost loop at its next check.
                strResponseForMakeHost = "";
                evtAckResponseMakeHost?.Invoke(strConnectionID, blResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds under the host-list lock so the waiter's lookups never see the list mid-change.
        /// </summary>
        private void AddMemberInRequestMakeHostList(PeerSessionMemberData obMember)
        {
            Monitor.Enter(lockRequestMakeHost);
            try
            {
                lstReqMakeHost.Add(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeHost);
            }
        }
        /// <summary>
        /// Polls up to 10 passes while the member's id is still pending; a real ack goes through
        /// GotAckOfMakeHostRequest, which removes the entry and ends the loop. If the entry is
        /// still pending after pass 10, the request is completed with false, which removes it and
        /// raises evtAckRequestMakeHost. Requests are never resent.
        /// </summary>
        public void WaitForAckRequestMakeHost(PeerSessionMemberData obMember)
        {
            
            try
            {
                Thread myThread = new Thread((obj) =>
                {
                    try
                    {
                        // A null member makes the id read throw, which the catch below logs.
                        PeerSessionMemberData obTempMember = obj as PeerSessionMemberData;
                        int wait = 0;
                        while (!obJiveLogic.isClosingMeeting && hasMemberInRequestMakeHost(obTempMember.id) && wait < 10)
                        {
                            obJiveLogic.Sleep(1000);
                            wait++;
                        }

                        // The list is checked again so an ack that arrived during the last sleep
                        // is not overridden by a false result.
                        if (!obJiveLogic.isClosingMeeting && hasMemberInRequestMakeHost(obTempMember.id) && wait >= 10)
                        {
                            GotAckOfMakeHostRequest(obTempMember, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                myThread.IsBackground = true;
                myThread.Start(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Entry point for an ack that arrives by connection id. An id that is no longer pending,
        /// such as one whose request already timed out, yields null, and the overload then does
        /// nothing.
        /// </summary>
        public void GotAckOfMakeHostRequest(string strConnectionID, bool blResult)
        {
            try
            {
                PeerSessionMemberData obMember = GetMemberFromRequestMakeHost(strConnectionID);
                GotAckOfMakeHostRequest(obMember, blResult);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Completes a host request. When the ids match, it first fires the IMemberControl reply
        /// for an approved ask (repliedMakeHost) or a cohost ask (repliedMakeCoHost), clearing that
        /// field. On success the member's type becomes "host"; the entry is then removed, which
        /// stops the waiter, and evtAckRequestMakeHost is raised.
        /// </summary>
        public void GotAckOfMakeHostRequest(PeerSessionMemberData obMember, bool blResult)
        {
            try
            {
                if (obMember != null)
                {
                    if(repliedMakeHost!=null && repliedMakeHost.id == obMember.id)
                    {
                        repliedMakeHost = null;
                        if (obIMemberControl != null)
                        {
                            obIMemberControl.OnRepliedOfMakeHost(blResult);
                        }
                    }
                    if(repliedMakeCoHost!=null && repliedMakeCoHost.id == obMember.id)
                    {
                        repliedMakeCoHost = null;
                        if (obIMemberControl != null)
                        {
                            obIMemberControl.OnRepliedOfMakeCoHost(blResult);
                        }
                    }
                    if (blResult)
                        obMember.type = "host";
                    RemoveMemberFromRequestMakeHost(obMember);
                    evtAckRequestMakeHost?.Invoke(obMember, blResult);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads under the host-list lock; the return inside try still releases it through finally.
        /// blResult is returned only when Find throws, for example after NullEvent has nulled the
        /// list, and the waiter then stops.
        /// </summary>
        private bool hasMemberInRequestMakeHost(string strConnectionId)
        {
            bool blResult = false;
            Monitor.Enter(lockRequestMakeHost);
            try
            {
                return (lstReqMakeHost.Find(k => k.id == strConnectionId) != null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeHost);
            }
            return blResult;
        }
        /// <summary>
        /// Returns the first pending entry with this id, or null when none matches or the lookup
        /// throws.
        /// </summary>
        private PeerSessionMemberData GetMemberFromRequestMakeHost(string strConnectionId)
        {
            PeerSessionMemberData obMember = null;
            Monitor.Enter(lockRequestMakeHost);
            try
            {
                obMember = lstReqMakeHost.Find(k => k.id == strConnectionId);
                return obMember;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeHost);
            }
            return obMember;
        }
        /// <summary>
        /// Removes the first entry equal to obMember under the lock; a member not in the list is
        /// left as is by List.Remove.
        /// </summary>
        private void RemoveMemberFromRequestMakeHost(PeerSessionMemberData obMember)
        {
            Monitor.Enter(lockRequestMakeHost);
            try
            {
                lstReqMakeHost.Remove(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {

                Monitor.Exit(lockRequestMakeHost);
            }
        }

        //type cohost
        /// <summary>
        /// member will request to make cohost
        /// </summary>
        public void RequestMakeCoHost(PeerSessionMemberData obMember)
        {
            // Same flow as RequestMakeHost, but sends "reqmakecohost" with the target's own id as
            // data and tracks the target in lstReqMakeCoHost.
            try
            {
                Thread myThread = new Thread((obj) =>
                {
                    PeerSessionMemberData obTempMember = obj as PeerSessionMemberData;
                    AddMemberInRequestMakeCoHostList(obMember);
                    //to peer make cohost
                    obJiveLogic.SendMessageThroughServerTCP(new notification()
                    {
                        action = "reqmakecohost",
                        connectionid = obJiveLogic.obOwnDetails.id,
                        data = obTempMember.id
                    }, obTempMember);

                    //wait for request result
                    WaitForAckRequestMakeCoHost(obTempMember);
                });
                myThread.IsBackground = true;
                myThread.Start(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// make peer able to cohost
        /// </summary>
        //member responses approval
        public void ResponseMakeCoHost(string connectionId)
        {
            // Stores the connection id as the outstanding cohost reply, sends it, and always
            // starts a waiter. The waiter resends by calling this method again at pass 10, so each
            // resend also starts another waiter thread next to the first one.
            try
            {
                Thread myThread = new Thread((obj) =>
                {
                    strResponseForMakeCoHost = obj as string;
                    obJiveLogic.SendMessageTCP(new notification()
                    {
                        action = "responsemakecohost",
                        connectionid = obJiveLogic.obOwnDetails.id,
                        data = strResponseForMakeCoHost,
                    });
                    WaitForAckResposeMakeCoHost();
                });
                myThread.IsBackground = true;
                myThread.Start(connectionId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// wait for response to make cohost already sent
        /// </summary>
        public void WaitForAckResposeMakeCoHost()
        {
            // Same timing as the host reply waiter: up to 20 passes, one resend at pass 10 and a
            // false result after pass 20. It ends early when GotAckOfMakeCoHostResponse clears the
            // string.
            try
            {
                Thread myThread = new Thread(() =>
                {
                    try
                    {
                        int wait = 0;
                        while (!obJiveLogic.isClosingMeeting && !string.IsNullOrEmpty(strResponseForMakeCoHost) && wait < 20)
                        {
                            obJiveLogic.Sleep(1000);
                            wait++;
                            if (wait == 10)
                            {
                                if (!string.IsNullOrEmpty(strResponseForMakeCoHost))
                                {
                                    ResponseMakeCoHost(strResponseForMakeCoHost);
                                }
                            }
                        }

                        if (!obJiveLogic.isClosingMeeting && !string.IsNullOrEmpty(strResponseForMakeCoHost) && wait >= 20)
                        {
                            //peer did not acknowledge make cohost response
                            GotAckOfMakeCoHostResponse(strResponseForMakeCoHost, false);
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
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// got ack ofg response of make cohost
        /// </summary>
        public void GotAckOfMakeCoHostResponse(string strConnectionID, bool blResult)
        {
            // Unlike the host version, this touches no role and no UI callback; it only clears the
            // reply, which ends the waiter, and raises the event.
            try
            {
                strResponseForMakeCoHost = "";
                evtAckResponseMakeCoHost?.Invoke(strConnectionID, blResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Guarded by lockRequestMakeCoHost, a lock separate from the host list's.
        /// </summary>
        private void AddMemberInRequestMakeCoHostList(PeerSessionMemberData obMember)
        {
            Monitor.Enter(lockRequestMakeCoHost);
            try
            {
                lstReqMakeCoHost.Add(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeCoHost);
            }
        }
        /// <summary>
        /// Same ten-pass wait as WaitForAckRequestMakeHost, checked against the cohost list; on
        /// timeout the request completes with false.
        /// </summary>
        public void WaitForAckRequestMakeCoHost(PeerSessionMemberData obMember)
        {

            try
            {
                Thread myThread = new Thread((obj) =>
                {
                    try
                    {
                        PeerSessionMemberData obTempMember = obj as PeerSessionMemberData;
                        int wait = 0;
                        while (!obJiveLogic.isClosingMeeting && hasMemberInRequestMakeCoHost(obTempMember.id) && wait < 10)
                        {
                            obJiveLogic.Sleep(1000);
                            wait++;
                        }

                        if (!obJiveLogic.isClosingMeeting && hasMemberInRequestMakeCoHost(obTempMember.id) && wait >= 10)
                        {
                            GotAckOfMakeCoHostRequest(obTempMember, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                myThread.IsBackground = true;
                myThread.Start(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Looks up the pending cohost request by id; ids whose requests already timed out give
        /// null and are ignored.
        /// </summary>
        public void GotAckOfMakeCoHostRequest(string strConnectionID, bool blResult)
        {
            try
            {
                PeerSessionMemberData obMember = GetMemberFromRequestMakeCoHost(strConnectionID);
                GotAckOfMakeCoHostRequest(obMember, blResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Sets type "cohost" on success, removes the entry to stop the waiter and raises
        /// evtAckRequestMakeCoHost. It has no repliedMake checks, so no IMemberControl callback
        /// fires here.
        /// </summary>
        public void GotAckOfMakeCoHostRequest(PeerSessionMemberData obMember, bool blResult)
        {
            try
            {
                if (obMember != null)
                {
                    if (blResult)
                        obMember.type = "cohost";
                    RemoveMemberFromRequestMakeCoHost(obMember);
                    evtAckRequestMakeCoHost?.Invoke(obMember, blResult);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns false when Find throws, as it does after NullEvent has nulled the list.
        /// </summary>
        private bool hasMemberInRequestMakeCoHost(string strConnectionId)
        {
            bool blResult = false;
            Monitor.Enter(lockRequestMakeCoHost);
            try
            {
                return (lstReqMakeCoHost.Find(k => k.id == strConnectionId) != null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeCoHost);
            }
            return blResult;
        }
        /// <summary>
        /// Returns the first matching cohost entry, or null.
        /// </summary>
        private PeerSessionMemberData GetMemberFromRequestMakeCoHost(string strConnectionId)
        {
            PeerSessionMemberData obMember = null;
            Monitor.Enter(lockRequestMakeCoHost);
            try
            {
                obMember = lstReqMakeCoHost.Find(k => k.id == strConnectionId);
                return obMember;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeCoHost);
            }
            return obMember;
        }
        /// <summary>
        /// Removes the first equal cohost entry under its lock.
        /// </summary>
        private void RemoveMemberFromRequestMakeCoHost(PeerSessionMemberData obMember)
        {
            Monitor.Enter(lockRequestMakeCoHost);
            try
            {
                lstReqMakeCoHost.Remove(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {

                Monitor.Exit(lockRequestMakeCoHost);
            }
        }

        //type member
        /// <summary>
        /// member will request to make member
        /// </summary>
        public void RequestMakeMember(PeerSessionMemberData obMember)
        {
            // Same flow as RequestMakeHost, but sends "reqmakemember" with the target's id as data
            // and tracks the target in lstReqMakeMember.
            try
            {
                Thread myThread = new Thread((obj) =>
                {
                    PeerSessionMemberData obTempMember = obj as PeerSessionMemberData;
                    AddMemberInRequestMakeMemberList(obMember);
                    //to peer make member
                    obJiveLogic.SendMessageThroughServerTCP(new notification()
                    {
                        action = "reqmakemember",
                        connectionid = obJiveLogic.obOwnDetails.id,
                        data = obTempMember.id
                    }, obTempMember);

                    //wait for request result
                    WaitForAckRequestMakeMember(obTempMember);
                });
                myThread.IsBackground = true;
                myThread.Start(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// make peer able to Resign
        /// </summary>
        //member responses approval
        public void ResponseMakeMember(string connectionId)
        {
            // Same as ResponseMakeCoHost for the member reply, including a new waiter for each
            // resend.
            try
            {
                Thread myThread = new Thread((obj) =>
                {
                    strResponseForMakeMember = obj as string;
                    obJiveLogic.SendMessageTCP(new notification()
                    {
                        action = "responsemakemember",
                        connectionid = obJiveLogic.obOwnDetails.id,
                        data = strResponseForMakeMember,
                    });
                    WaitForAckResposeMakeMember();
                });
                myThread.IsBackground = true;
                myThread.Start(connectionId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// wait for response to make member already sent
        /// </summary>
        public void WaitForAckResposeMakeMember()
        {
            // Twenty passes with one resend at pass 10; the loop ends early once
            // GotAckOfMakeMemberResponse clears the reply.
            try
            {
                Thread myThread = new Thread(() =>
                {
                    try
                    {
                        int wait = 0;
                        while (!obJiveLogic.isClosingMeeting && !string.IsNullOrEmpty(strResponseForMakeMember) && wait < 20)
                        {
                            obJiveLogic.Sleep(1000);
                            wait++;
                            if (wait == 10)
                            {
                                if (!string.IsNullOrEmpty(strResponseForMakeMember))
                                {
                                    ResponseMakeMember(strResponseForMakeMember);
                                }
                            }
                        }

                        if (!obJiveLogic.isClosingMeeting && !string.IsNullOrEmpty(strResponseForMakeMember) && wait >= 20)
                        {
                            //peer did not acknowledge make member response
                            GotAckOfMakeMemberResponse(strResponseForMakeMember, false);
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
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// got ack ofg response of make member
        /// </summary>
        public void GotAckOfMakeMemberResponse(string strConnectionID, bool blResult)
        {
            // Clears the member reply, which ends its waiter, and then raises
            // evtAckResponseMakeMember.
            try
            {
                strResponseForMakeMember = "";
                evtAckResponseMakeMember?.Invoke(strConnectionID, blResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Guarded by lockRequestMakeMember.
        /// </summary>
        private void AddMemberInRequestMakeMemberList(PeerSessionMemberData obMember)
        {
            Monitor.Enter(lockRequestMakeMember);
            try
            {
                lstReqMakeMember.Add(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeMember);
            }
        }
        /// <summary>
        /// Same ten-pass wait as the host request waiter, checked against the member list.
        /// </summary>
        public void WaitForAckRequestMakeMember(PeerSessionMemberData obMember)
        {

            try
            {
                Thread myThread = new Thread((obj) =>
                {
                    try
                    {
                        PeerSessionMemberData obTempMember = obj as PeerSessionMemberData;
                        int wait = 0;
                        while (!obJiveLogic.isClosingMeeting && hasMemberInRequestMakeMember(obTempMember.id) && wait < 10)
                        {
                            obJiveLogic.Sleep(1000);
                            wait++;
                        }

                        if (!obJiveLogic.isClosingMeeting && hasMemberInRequestMakeMember(obTempMember.id) && wait >= 10)
                        {
                            GotAckOfMakeMemberRequest(obTempMember, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                myThread.IsBackground = true;
                myThread.Start(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Unknown or timed-out ids give null and are ignored by the overload.
        /// </summary>
        public void GotAckOfMakeMemberRequest(string strConnectionID, bool blResult)
        {
            try
            {
                PeerSessionMemberData obMember = GetMemberFromRequestMakeMember(strConnectionID);
                GotAckOfMakeMemberRequest(obMember, blResult);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Sets type "member" on success, removes the entry and raises evtAckRequestMakeMember; no
        /// IMemberControl callback fires here.
        /// </summary>
        public void GotAckOfMakeMemberRequest(PeerSessionMemberData obMember, bool blResult)
        {
            try
            {
                if (obMember != null)
                {
                    if (blResult)
                        obMember.type = "member";
                    RemoveMemberFromRequestMakeMember(obMember);
                    evtAckRequestMakeMember?.Invoke(obMember, blResult);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns false when Find throws, as it does after NullEvent.
        /// </summary>
        private bool hasMemberInRequestMakeMember(string strConnectionId)
        {
            bool blResult = false;
            Monitor.Enter(lockRequestMakeMember);
            try
            {
                return (lstReqMakeMember.Find(k => k.id == strConnectionId) != null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeMember);
            }
            return blResult;
        }
        /// <summary>
        /// Returns the first matching member entry, or null.
        /// </summary>
        private PeerSessionMemberData GetMemberFromRequestMakeMember(string strConnectionId)
        {
            PeerSessionMemberData obMember = null;
            Monitor.Enter(lockRequestMakeMember);
            try
            {
                obMember = lstReqMakeMember.Find(k => k.id == strConnectionId);
                return obMember;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(lockRequestMakeMember);
            }
            return obMember;
        }
        /// <summary>
        /// Removes the first equal member entry under its lock.
        /// </summary>
        private void RemoveMemberFromRequestMakeMember(PeerSessionMemberData obMember)
        {
            Monitor.Enter(lockRequestMakeMember);
            try
            {
                lstReqMakeMember.Remove(obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {

                Monitor.Exit(lockRequestMakeMember);
            }
        }
        /// <summary>
        /// All access to the ask state goes through these lock-wrapped accessors, so the asking
        /// thread, its waiter and incoming acks and replies each read a whole value.
        /// </summary>
        private void SetStrAskedToMakeHost(string status)
        {
            lock (lockAskedMakeHost)
            {
                strAskedToMakeHost = status;
            }
        }
        private string GetStrAskedToMakeHost()
        {
            lock (lockAskedMakeHost)
            {
                return strAskedToMakeHost;
            }
        }

        private bool IsStrAskedToMakeHostBlank()
        {
            lock (lockAskedMakeHost)
            {
                return string.IsNullOrEmpty(strAskedToMakeHost);
            }
        }
        /// <summary>
        /// Exact comparison; whether the state is "sent" or "ack" decides whether a resend is due.
        /// </summary>
        private bool CompareStrAskedToMakeHost(string status)
        {
            lock (lockAskedMakeHost)
            {
                return strAskedToMakeHost == status;
            }
        }
        /// <summary>
        /// Asks the current host to hand over the role, sending this peer's session id. When no
        /// host is found, nothing is sent, the ask state is untouched and no callback fires.
        /// needWait is true for a first ask; resends pass false so only one waiter runs.
        /// </summary>
        public void AskToMakeMeHost(bool needWait)
        {
            try
            {
                Thread myThread = new Thread((sender) =>
                {
                    try
                    {
                        bool shouldWait = (bool)sender;
                        // When several roster entries have type "host", only the first one is
                        // asked.
                        PeerSessionMemberData obMember = obJiveLogic.lstPeerSessionMembers.FirstOrDefault(k => k.type == "host");
                        if(obMember!=null)
                        {
                            obJiveLogic.SendMessageThroughServerTCP(new notification()
                            {
                                action = "askmakehost",
                                connectionid = obJiveLogic.obOwnDetails.id,
                                data = obJiveLogic.strPeerSessionId,
                                member = obMember.id
                            }, obMember);
                            // Marks the ask as sent, so the waiter keeps it alive and resends
                            // until an ack changes the state to "ack".
                            SetStrAskedToMakeHost("sent");
                            if (obIMemberControl != null)
                            {
                                this.obIMemberControl.OnAskedToMakeHost(true);
                            }
                            if (shouldWait)
                            {
                                WaitForReplyofMakeHost();
                            }
                        }

                        

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                myThread.IsBackground = true;
                myThread.Start(needWait);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Waits in rounds of 30 passes, up to 4 rounds, while the ask is pending, resending at the
        /// end of a round only if no ack came. Example: an ack at pass 12 sets "ack", and the
        /// rounds end at passes 30, 60, 90 and 120 with no resend. If no reply has cleared the
        /// state by then, it is cleared here and OnRepliedOfMakeHost(false) is called.
        /// </summary>
        private void WaitForReplyofMakeHost()
        {
            try
            {
                Thread myThread = new Thread(() =>
                {
                    try
                    {
                        int wait = 0;
                        int resendAttempts = 0;
                        while (!obJiveLogic.isClosingMeeting && !IsStrAskedToMakeHostBlank() && resendAttempts < 4)
                        {
                            obJiveLogic.Sleep(1000);
                            wait++;
                            if (wait == 30)
                            {
                                if (CompareStrAskedToMakeHost("sent"))
                                {
                                    AskToMakeMeHost(false);
                                }
                                // The round counts even when no resend is made, so the wait is
                                // bounded at 120 passes either way.
                                resendAttempts++;
                                wait = 0;
                            }
                        }

                        // resendAttempts >= 4 separates a timeout from an exit caused by a reply
                        // or by closing.
                        if (!obJiveLogic.isClosingMeeting && !IsStrAskedToMakeHostBlank() && resendAttempts >= 4)
                        {
                            SetStrAskedToMakeHost("");
                            if (obIMemberControl != null)
                            {
                                this.obIMemberControl.OnRepliedOfMakeHost(false);
                            }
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
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Host side of an ask: looks up the asking peer, acknowledges with "ackaskmakehost"
        /// carrying strMeetingId, and then approves at once through ReplingMakeHost(true). A peer
        /// not in the roster gets neither an ack nor a reply.
        /// </summary>
        public void GotAskedMakeMeHost(string strAskingConnectionId, string strMeetingId)
        {
            try
            {
                Thread myThread = new Thread((sender) =>
                {
                    try
                    {
                        // A null id makes ToString throw, and the catch logs it.
                        string askingConnectionId = sender.ToString();
                        PeerSessionMemberData obMember = obJiveLogic.GetPeerSessionMember(askingConnectionId);
                        if(obMember!=null)
                        {
                            obJiveLogic.SendMessageThroughServerTCP(new notification()
                            {
                                action = "ackaskmakehost",
                                connectionid = obJiveLogic.obOwnDetails.id,
                                member = obMember.id,
                                data = strMeetingId
                            }, obMember);
                            // The ack is sent before the approval starts its own make-host
                            // request.
                            ReplingMakeHost(true, obMember);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                myThread.IsBackground = true;
                myThread.Start(strAskingConnectionId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Moves the ask from "sent" to "ack"; this stops resends in WaitForReplyofMakeHost, but
        /// the wait goes on until a reply or the timeout.
        /// </summary>
        public void GotAckAskMakeHost()
        {
            try
            {
                SetStrAskedToMakeHost("ack");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Approval records the asker in repliedMakeHost and starts RequestMakeHost toward it; the
        /// asker's ack of that request later fires OnRepliedOfMakeHost in GotAckOfMakeHostRequest.
        /// Refusal sends "replingmakehost" with data "no" instead. Both values reach the thread
        /// packed in a dictionary.
        /// </summary>
        public void ReplingMakeHost(bool isApproved,PeerSessionMemberData obMember)
        {
            try
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic["approved"] = isApproved;
                dic["member"] = obMember;

                Thread myThread = new Thread((sender) =>
                {
                    try
                    {
                        Dictionary<string, object> dicReply = sender as Dictionary<string, object>;
                        bool blApprove = (bool)dicReply["approved"];
                        PeerSessionMemberData obTempMember = dicReply["member"] as PeerSessionMemberData;
                        if (blApprove)
                        {
                            if (obTempMember != null)
                            {
                                // Set before the request starts, so its ack, which is handled on
                                // another thread, finds the match.
                                repliedMakeHost = obTempMember;
                                RequestMakeHost(obTempMember);
                            }
                        }
                        else
                        {
                            obJiveLogic.SendMessageThroughServerTCP(new notification()
                            {
                                action = "replingmakehost",
                                connectionid = obJiveLogic.obOwnDetails.id,
                                data = "no"
                            }, obTempMember);
                        }

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                myThread.IsBackground = true;
                myThread.Start(dic);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Only "yes" counts as approval; any other value, including null, reports false. The ask
        /// state is cleared only when a callback is registered.
        /// </summary>
        public void GotReplyMakeHost(string approve)
        {
            try
            {
                if (obIMemberControl != null)
                {
                    SetStrAskedToMakeHost("");
                    this.obIMemberControl.OnRepliedOfMakeHost((approve == "yes"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Finds the first roster entry with type "cohost" and sends it a make-host request through
        /// RequestMakeHost, recording it in repliedMakeCoHost so the ack of that request fires
        /// OnRepliedOfMakeCoHost. With no cohost, nothing is sent and no callback fires.
        /// </summary>
        public void AskToMakeMeCoHost()
        {
            try
            {
                Thread myThread = new Thread(() =>
                {
                    try
                    {
                        PeerSessionMemberData obMember = obJiveLogic.lstPeerSessionMembers.FirstOrDefault(k => k.type == "cohost");
                        if(obMember!=null)
                        {
                            if (obIMemberControl != null)
                            {
                                this.obIMemberControl.OnAskedToMakeCoHost(true);
                            }
                            RequestMakeHost(obMember);
                            // This assignment comes after RequestMakeHost has started its thread;
                            // the match in GotAckOfMakeHostRequest fires only if this line runs
                            // before that request's ack or timeout is handled.
                            repliedMakeCoHost = obMember;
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
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// at app start all make cohost, host, member controls will be enabled
        /// and when a peer wants to become any of them,
        /// and can become that based on request means no one already have become that type
        /// we will disable all the make cohost, host, member controls
        /// </summary>
        public void ResetHostEnableUI(bool isEnable)
        {
            // Sets all three make-role flags to the same value on each roster entry.
            try
            {
                foreach (PeerSessionMemberData obMember in obJiveLogic.lstPeerSessionMembers)
                {
                    // Entries whose id is "none" are skipped and keep their flags.
                    if (obMember.id != "none")
                    {
                        obMember.isMakeHostEnable = isEnable;
                        obMember.isMakeCoHostEnable = isEnable;
                        obMember.isMakeMemberEnable = isEnable;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Stores the callback used for ask and reply notifications; passing null turns them off,
        /// since every call site checks for null.
        /// </summary>
        public void SetIMemberControlRef(IMemberControl iMemberControl)
        {
            try
            {
                obIMemberControl = iMemberControl;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
