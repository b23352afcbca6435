/*
 * Sends a peer session's UDP traffic on separate channels: text, messages, data, resend data,
 * screen, audio, mouse control, keyboard control and video. Public methods take raw bytes, or
 * encode a string or a GetJSON result as UTF-8. They choose a route from each member's way field.
 * "direct" goes straight to the member's endpoint for that channel, and any other value goes to
 * the channel's server endpoint with target ids attached. Private per-channel helpers hold that
 * channel's lock object while sending, then report the send to obPingRequiredLogic. Exceptions are
 * caught and their stack traces written to the console, so a failure shows only as a false return
 * or as nothing sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace JiveLib
{
    public partial class JiveLogic
    {
        /// <summary>
        /// Encodes the string as UTF-8 and hands the bytes to UDPTextClientSend for EP. The method
        /// returns false only when something throws here. A null string makes GetBytes throw
        /// ArgumentNullException. A string with an unpaired surrogate also throws, because the
        /// second constructor argument makes this encoder throw on invalid input.
        /// </summary>
        public bool SendTextUDP(string strJSON, IPEndPoint EP)
        {
            bool returnValue = true;

            try
            {
                // GetBytes does not write the byte order mark even though the first argument
                // enables it; only GetPreamble returns it, so the datagram begins with the first
                // character of the text.
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(strJSON);

                if (data != null)
                {
                    UDPTextClientSend(data, EP);
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Same as SendTextUDP(string, IPEndPoint), except that the bytes go to UDPTextClientSend1;
        /// the caller chooses the send helper by choosing the overload.
        /// </summary>
        public bool SendTextUDP1(string strJSON, IPEndPoint EP)
        {
            bool returnValue = true;

            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(strJSON);

                if (data != null)
                {
                    UDPTextClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Serializes Item with GetJSON, then encodes and sends it to EP like the string overload;
        /// a serialization failure is caught and reported as false.
        /// </summary>
        public bool SendTextUDP(object Item, IPEndPoint EP)
        {
            bool returnValue = true;

            try
            {
                string strJSON = GetJSON(Item);

                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(strJSON);

                if (data != null)
                {
                    UDPTextClientSend(data, EP);
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Sends one item to one member. If the member's way is "direct", the JSON goes straight to
        /// its TextEndpoint and strType is not used. Any other way goes through RouteTextUDP with a
        /// one-element id list holding the member's id. The result reflects only exceptions thrown
        /// in this method, such as a null member failing at the way check. A false from the inner
        /// SendTextUDP is not inspected, so this method still returns true.
        /// </summary>
        public bool SendTextThroughServerUDP(object Item, PeerSessionMemberData obPeerSessionMember, string strType)
        {
            bool returnValue = true;

            try
            {
                if (obPeerSessionMember.way == "direct")
                {
                    SendTextUDP(Item, obPeerSessionMember.TextEndpoint);
                }
                else
                {
                    List<string> lstConnectionIds = new List<string>();

                    lstConnectionIds.Add(obPeerSessionMember.id);

                    RouteTextUDP(Item, lstConnectionIds, strType);
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Broadcasts an acknowledgement item to every session member whose id is not "none". Each
        /// such member is first passed to obTextSendingLogic.AddMessageinQueue. Direct members are
        /// then sent to one at a time, and the rest are collected for a single RouteTextUDP call of
        /// type "text". Example: A is direct, B and C are relayed and D has id "none". A gets one
        /// datagram at its TextEndpoint, the server gets one envelope listing [B, C], and D is
        /// neither queued nor sent to.
        /// </summary>
        public void SendTextThroughServerUDP(AcknowledgementData Item)
        {
            try
            {
                // A null member list sends nothing and raises no error.
                if (lstPeerSessionMembers != null)
                {
                    List<string> lstConnectionIds = new List<string>();

                    foreach (PeerSessionMemberData obPeerSessionMember in lstPeerSessionMembers)
                    {
                        if (obPeerSessionMember.id != "none")
                        {
                            if (obPeerSessionMember.way == "direct")
                            {
                                // AddMessageinQueue is called before any send in both branches, so
                                // it runs even if the send afterwards fails.
                                obTextSendingLogic.AddMessageinQueue(Item, obPeerSessionMember);

                                // Only Item.obMessageDetails goes on the wire; the
                                // AcknowledgementData wrapper itself is passed only to the queue.
                                SendTextThroughServerUDP(Item.obMessageDetails, obPeerSessionMember, "text");
                            }
                            else
                            {
                                obTextSendingLogic.AddMessageinQueue(Item, obPeerSessionMember);

                                lstConnectionIds.Add(obPeerSessionMember.id);
                            }
                        }
                    }

                    // An exception from the queue call or from iterating the list skips this step,
                    // so relayed members collected so far get nothing. Failures in the direct send
                    // are caught inside SendTextThroughServerUDP and do not stop the loop.
                    if (lstConnectionIds.Count > 0)
                    {
                        RouteTextUDP(Item.obMessageDetails, lstConnectionIds, "text");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the relay envelope. Item is serialized to a JSON string, which is stored in
        /// serverdata.json next to the target ids and strType. The whole serverdata is then
        /// serialized again, so the item's JSON travels as the value of the json field. When
        /// ServerTextEndpoint is null the envelope is built but not sent.
        /// </summary>
        public void RouteTextUDP(object Item, List<string> lstConnectionIds, string strType)
        {
            try
            {
                string jsondata = GetJSON(Item);

                serverdata obData = new serverdata();

                obData.connectionids = lstConnectionIds;
                obData.json = jsondata;
                obData.type = strType;

                string sendjsondata = GetJSON(obData);

                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(sendjsondata);

                if (data != null && ServerTextEndpoint != null)
                {
                    UDPTextClientSend(data, ServerTextEndpoint);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends through UDPMessageClient's two-argument Send, which uses the remote host set
        /// earlier by Connect. Without one, UdpClient throws InvalidOperationException, which is
        /// caught here. obSendUDPMessage is held for the whole send, so concurrent callers such as
        /// the thread from SendMessageUDPInThread go one at a time. SetUDPMsgSend runs only when a
        /// client exists and the send did not throw.
        /// </summary>
        private void UDPMessageClientSend(byte[] data)
        {
            // Enter sits outside the try so the finally block never calls Exit for a lock that was
            // not taken, while any exception after Enter still releases it.
            Monitor.Enter(obSendUDPMessage);
            try
            {
                if (UDPMessageClient != null)
                {
                    UDPMessageClient.Send(data, data.Length);

                    obPingRequiredLogic.SetUDPMsgSend();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendUDPMessage);
            }
        }

        /// <summary>
        /// Sends to an explicit endpoint through the underlying Socket.SendTo instead of the
        /// connected default, under the same obSendUDPMessage lock. Unlike UDPMessageClientSend, it
        /// calls SetUDPMsgSend even when UDPMessageClient is null.
        /// </summary>
        private void UDPMessageClientSend1(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendUDPMessage);
            try
            {
                if (UDPMessageClient != null)
                    UDPMessageClient.Client.SendTo(data, EP);

                obPingRequiredLogic.SetUDPMsgSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendUDPMessage);
            }
        }

        /// <summary>
        /// Encodes the string and sends it to the message client's connected destination; no
        /// endpoint is involved. A null string or invalid surrogate returns false. A failure inside
        /// UDPMessageClientSend is caught there, so this method still returns true.
        /// </summary>
        public bool SendMessageUDP(string strJSON)
        {
            bool returnValue = true;

            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(strJSON);

                if (data != null)
                {
                    UDPMessageClientSend(data);
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Same encoding as SendMessageUDP(string), but the bytes are addressed to EP through
        /// UDPMessageClientSend1. This is the path direct members take in
        /// SendMessageThroughServerUDP.
        /// </summary>
        public bool SendMessageUDP1(string strJSON, IPEndPoint EP)
        {
            bool returnValue = true;

            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(strJSON);

                if (data != null)
                {
                    UDPMessageClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Serializes Item with GetJSON and sends it to the message client's connected destination,
        /// like the string overload.
        /// </summary>
        public bool SendMessageUDP(object Item)
        {
            bool returnValue = true;

            try
            {
                string strJSON = GetJSON(Item);

                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(strJSON);

                if (data != null )
                {
                    UDPMessageClientSend(data);
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Runs the broadcast SendMessageThroughServerUDP(object) on a new thread and returns at
        /// once, so the caller gets no result and no completion signal. Because obj is typed object
        /// inside the lambda, the single-argument overload is chosen. A null Item starts no thread.
        /// </summary>
        public void SendMessageUDPInThread(object Item)
        {
            try
            {
                if (Item != null)
                {
                    Thread t1 = new Thread(obj =>
                    {
                        try
                        {
                            SendMessageThroughServerUDP(obj);                            
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }

                    });

                    // A background thread does not keep the process alive, so a broadcast still
                    // running when the process exits is abandoned.
                    t1.IsBackground = true;
                    t1.Start(Item);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Message version of the single-member text send. Direct members get GetJSON(Item) at
        /// their UDPMessageEndpoint, and others are relayed through RouteMessageUDP with a one-id
        /// list. GetJSON runs in this method, so a serialization failure, like a null member, is
        /// caught here and returns false.
        /// </summary>
        public bool SendMessageThroughServerUDP(object Item, PeerSessionMemberData obPeerSessionMember, string strType = "")
        {
            bool returnValue = true;

            try
            {
                if (obPeerSessionMember.way == "direct")
                {
                    SendMessageUDP1(GetJSON(Item), obPeerSessionMember.UDPMessageEndpoint);
                }
                else
                {
                    List<string> lstConnectionIds = new List<string>();

                    lstConnectionIds.Add(obPeerSessionMember.id);
                    
                    RouteMessageUDP(Item, lstConnectionIds, strType);
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                Console.WriteLine(ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Broadcast without acknowledgement queuing. Members with id "none" are skipped, direct
        /// members are sent to one by one, and all others go into a single RouteMessageUDP call
        /// with the default empty type. Members A (direct) and B, C (relayed) give one datagram to
        /// A's UDPMessageEndpoint and one envelope naming [B, C].
        /// </summary>
        public void SendMessageThroughServerUDP(object Item)
        {
            try
            {
                if (lstPeerSessionMembers != null)
                {
                    List<string> lstConnectionIds = new List<string>();

                    foreach (PeerSessionMemberData obPeerSessionMember in lstPeerSessionMembers)
                    {
                        if (obPeerSessionMember.id != "none")
                        {
                            if (obPeerSessionMember.way == "direct")
                                SendMessageThroughServerUDP(Item, obPeerSessionMember);
                            else
                            {
                                lstConnectionIds.Add(obPeerSessionMember.id);
                            }
                        }
                    }

                    if(lstConnectionIds.Count > 0)
                    {
                        RouteMessageUDP(Item, lstConnectionIds);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the same serverdata envelope as RouteTextUDP. ServerUDPMessageEndpoint only
        /// decides whether to send. The bytes go through UDPMessageClientSend, which uses the
        /// message client's connected destination rather than this endpoint.
        /// </summary>
        public void RouteMessageUDP(object Item, List<string> lstConnectionIds, string strType = "")
        {
            try
            {
                string jsondata = GetJSON(Item);

                serverdata obData = new serverdata();

                obData.connectionids = lstConnectionIds;
                obData.json = jsondata;
                obData.type = strType;
                
                string sendjsondata = GetJSON(obData);

                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(sendjsondata);

                if(data != null && ServerUDPMessageEndpoint != null)
                {
                    UDPMessageClientSend(data);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Data channel send to an explicit endpoint through Socket.SendTo while holding
        /// obSendData, then SetDataSend. It serves both member DataEndpoints and
        /// ServerDataEndpoint. SetDataSend runs even when UDPDataClient is null.
        /// </summary>
        private void UDPDataClientSend(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendData);
            try
            {
                if (UDPDataClient != null)
                    UDPDataClient.Client.SendTo(data, EP);

                obPingRequiredLogic.SetDataSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendData);
            }
        }

        /// <summary>
        /// Same as UDPDataClientSend, but it goes through UdpClient.Send with an endpoint argument;
        /// here only the probe in SendDataUDP(IPEndPoint) uses it.
        /// </summary>
        private void UDPDataClientSend1(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendData);
            try
            {
                if (UDPDataClient != null)
                    UDPDataClient.Send(data, data.Length, EP);

                obPingRequiredLogic.SetDataSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendData);
            }
        }

        /// <summary>
        /// Sends the bytes unchanged to each member that has a DataEndpoint; unlike the per-member
        /// overload, no id framing is added. A null member list throws on iteration and is caught,
        /// so nothing is sent. Send errors are caught inside UDPDataClientSend, so one failing
        /// endpoint does not stop the remaining members.
        /// </summary>
        public void SendDataUDP(byte[] data)
        {
            try
            {
                foreach (PeerSessionMemberData obPeerSessionMember in lstPeerSessionMembers)
                {
                    if (data != null && obPeerSessionMember.DataEndpoint != null)
                    {
                        UDPDataClientSend(data, obPeerSessionMember.DataEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the fixed UTF-8 text "getipport" to EP on the data channel through
        /// UDPDataClientSend1.
        /// </summary>
        public void SendDataUDP(IPEndPoint EP)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes("getipport");

                if (data != null)
                {
                    UDPDataClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Frames the bytes with GetDataWithArrayofConnecionId using this client's own id, a count
        /// of 1 and false, then sends the result straight to the member's DataEndpoint. A null
        /// member throws after the framing step and is caught.
        /// </summary>
        public void SendDataUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                // For Receiving FEC, Need to know the member id
                byte[] sendData = GetDataWithArrayofConnecionId(obOwnDetails.id, 1, data, false);

                UDPDataClientSend(sendData, obPeerSessionMember.DataEndpoint);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Direct members get the own-id framing of SendDataUDP(data, member). Otherwise the frame
        /// carries the target member's id with a count of 1 and true, and goes to
        /// ServerDataEndpoint. So the direct path frames with this client's id and the server path
        /// with the recipient's. A null member fails at the way check before the else branch's null
        /// test, and the exception is caught.
        /// </summary>
        public void SendDataThroughServerUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                if (obPeerSessionMember.way == "direct")
                {
                    SendDataUDP(data, obPeerSessionMember);
                }
                else
                {
                    if (data != null && ServerDataEndpoint != null && obPeerSessionMember != null)
                    {
                        // If Connection Tooken from Server, adding one new member record to the join, This will be create the complete data for delivery throught server

                        byte[] sendData = GetDataWithArrayofConnecionId(obPeerSessionMember.id, 1, data, true);

                        UDPDataClientSend(sendData, ServerDataEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This Method is used for the purpose of FEC Re Sending Request to different peers via server
        /// </summary>
        /// <param name="data">FEC Data Request</param>
        public void SendDataThroughServerUDP(byte[] data, string strConnectionids, int intTotalConnections)
        {
            try
            {
                // All four conditions must hold: an empty id string or a count of zero or less
                // sends nothing and raises no error. The id string and the count are passed on
                // exactly as given and are not checked against each other here.
                if (data != null && ServerDataEndpoint != null && !string.IsNullOrEmpty(strConnectionids) && intTotalConnections > 0)
                {
                    // If Connection Tooken from JSON, This will be create the complete data for delivery throught server
                    byte[] sendData = GetDataWithArrayofConnecionId(strConnectionids, intTotalConnections, data, true);

                    // The frame goes to ServerDataEndpoint, never to a member endpoint, even if
                    // some listed members are direct.
                    UDPDataClientSend(sendData, ServerDataEndpoint);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Resend data counterpart of UDPDataClientSend. It uses Socket.SendTo under
        /// obSendResendData, then calls SetResendDataSend, which runs even when UDPResendDataClient
        /// is null. Its lock is separate from the data channel's, so resends and data sends do not
        /// wait on each other.
        /// </summary>
        private void UDPResendDataClientSend(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendResendData);
            try
            {
                if (UDPResendDataClient != null)
                    UDPResendDataClient.Client.SendTo(data, EP);

                obPingRequiredLogic.SetResendDataSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendResendData);
            }
        }

        /// <summary>
        /// Endpoint-argument UdpClient.Send variant of the resend helper; here only the probe in
        /// SendResendDataUDP(IPEndPoint) uses it.
        /// </summary>
        private void UDPResendDataClientSend1(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendResendData);
            try
            {
                if (UDPResendDataClient != null)
                    UDPResendDataClient.Send(data, data.Length, EP);

                obPingRequiredLogic.SetResendDataSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendResendData);
            }
        }

        /// <summary>
        /// Sends the bytes unframed to each member that has a ResendDataEndpoint. A null member
        /// list is caught and sends nothing. Per-endpoint failures are caught in the helper and do
        /// not stop the loop.
        /// </summary>
        public void SendResendDataUDP(byte[] data)
        {
            try
            {
                foreach (PeerSessionMemberData obPeerSessionMember in lstPeerSessionMembers)
                {
                    if (data != null && obPeerSessionMember.ResendDataEndpoint != null)
                    {
                        UDPResendDataClientSend(data, obPeerSessionMember.ResendDataEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the fixed UTF-8 text "getipport" to EP on the resend channel through
        /// UDPResendDataClientSend1.
        /// </summary>
        public void SendResendDataUDP(IPEndPoint EP)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes("getipport");

                if (data != null)
                {
                    UDPResendDataClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Frames the bytes with the own id, a count of 1 and false, and sends them directly to the
        /// member's ResendDataEndpoint; a null member is caught after framing.
        /// </summary>
        public void SendResendDataUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                // For Receiving FEC, Need to know the member id
                byte[] sendData = GetDataWithArrayofConnecionId(obOwnDetails.id, 1, data, false);

                UDPResendDataClientSend(sendData, obPeerSessionMember.ResendDataEndpoint);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same routing as SendDataThroughServerUDP(byte[], PeerSessionMemberData) on the resend
        /// channel. Direct members get own-id framing at their ResendDataEndpoint. Others get
        /// target-id framing with a count of 1 and true, sent to ServerResendDataEndpoint.
        /// </summary>
        public void SendResendDataThroughServerUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                if (obPeerSessionMember.way == "direct")
                {
                    SendResendDataUDP(data, obPeerSessionMember);
                }
                else
                {
                    if (data != null && ServerResendDataEndpoint != null && obPeerSessionMember != null)
                    {
                        // If Connection Tooken from Server, adding one new member record to the join, This will be create the complete data for delivery throught server

                        byte[] sendData = GetDataWithArrayofConnecionId(obPeerSessionMember.id, 1, data, true);
                        
                        UDPResendDataClientSend(sendData, ServerResendDataEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// This Method is used for the purpose of FEC Re Sending Request to different peers via server
        /// </summary>
        /// <param name="data">FEC Data Request</param>
        public void SendResendDataThroughServerUDP(byte[] data, string strConnectionids, int intTotalConnections)
        {
            try
            {
                // Same guard as the data channel version. A null endpoint, null data, an empty id
                // string or a non-positive count each skip the send silently.
                if (data != null && ServerResendDataEndpoint != null && !string.IsNullOrEmpty(strConnectionids) && intTotalConnections > 0)
                {
                    // If Connection Tooken from JSON, This will be create the complete data for delivery throught server

                    byte[] sendData = GetDataWithArrayofConnecionId(strConnectionids, intTotalConnections, data, true);
                                            
                    UDPResendDataClientSend(sendData, ServerResendDataEndpoint);                                            
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Screen channel send to an explicit endpoint through Socket.SendTo under obSendScreen,
        /// followed by SetScreenSend, which runs even when UDPScreenClient is null.
        /// </summary>
        private void UDPScreenClientSend(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendScreen);
            try
            {
                if(UDPScreenClient != null)
                    UDPScreenClient.Client.SendTo(data, EP);

                obPingRequiredLogic.SetScreenSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendScreen);
            }
        }

        /// <summary>
        /// Endpoint-argument UdpClient.Send variant for the screen channel; here only the probe in
        /// SendScreenUDP(IPEndPoint) uses it.
        /// </summary>
        private void UDPScreenClientSend1(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendScreen);
            try
            {
                if (UDPScreenClient != null)
                    UDPScreenClient.Send(data, data.Length, EP);

                obPingRequiredLogic.SetScreenSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendScreen);
            }
        }

        /// <summary>
        /// Sends the bytes unframed to each member that has a ScreenEndpoint. A null member list is
        /// caught and sends nothing, and a failing endpoint does not stop the loop.
        /// </summary>
        public void SendScreenUDP(byte[] data)
        {
            try
            {
                foreach (PeerSessionMemberData obPeerSessionMember in lstPeerSessionMembers)
                {
                    if (data != null && obPeerSessionMember.ScreenEndpoint != null)
                    {
                        UDPScreenClientSend(data, obPeerSessionMember.ScreenEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the fixed UTF-8 text "getipport" to EP on the screen channel through
        /// UDPScreenClientSend1.
        /// </summary>
        public void SendScreenUDP(IPEndPoint EP)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes("getipport");

                if (data != null)
                {
                    UDPScreenClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Frames with the own id, a count of 1 and false, then sends directly to the member's
        /// ScreenEndpoint.
        /// </summary>
        public void SendScreenUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                // For Receiving FEC, Need to know the member id
                byte[] sendData = GetDataWithArrayofConnecionId(obOwnDetails.id, 1, data, false);

                UDPScreenClientSend(sendData, obPeerSessionMember.ScreenEndpoint);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Direct members get own-id framing through SendScreenUDP(data, member). On the server
        /// path the frame gets an empty id string, a count of 0 and true, so unlike the data and
        /// resend channels it names no recipient. The member only selects the route.
        /// </summary>
        public void SendScreenThroughServerUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                if (obPeerSessionMember.way == "direct")
                {
                    SendScreenUDP(data, obPeerSessionMember);
                }
                else
                {
                    if (data != null && ServerScreenEndpoint != null)
                    {
                        // The empty id and zero count here differ from the data channel, which
                        // passes the recipient's id and 1; any change must match whatever reads
                        // ServerScreenEndpoint traffic.
                        byte[] sendData = GetDataWithArrayofConnecionId("", 0, data, true);

                        UDPScreenClientSend(sendData, ServerScreenEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Sends the bytes to ServerScreenEndpoint with the same empty-id, zero-count framing,
        /// without checking any member's way; null data or a null endpoint sends nothing.
        /// </summary>
        public void SendScreenThroughServerUDP(byte[] data)
        {
            try
            {
                if(data != null && ServerScreenEndpoint != null)
                {
                    byte[] sendData = GetDataWithArrayofConnecionId("", 0, data, true);

                    UDPScreenClientSend(sendData, ServerScreenEndpoint);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Audio send with no endpoint argument: UdpClient.Send(data, length) goes to the address
        /// set by an earlier Connect and throws InvalidOperationException, caught here, if there is
        /// none. It is guarded by obSendAudio and followed by SetAudioSend, which runs even when
        /// UDPAudioClient is null.
        /// </summary>
        private void UDPAudioClientSend(byte[] data)
        {
            Monitor.Enter(obSendAudio);
            try
            {
                if (UDPAudioClient != null)
                    UDPAudioClient.Send(data, data.Length);

                obPingRequiredLogic.SetAudioSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendAudio);
            }
        }

        /// <summary>
        /// Audio send to an explicit endpoint through UdpClient.Send; here only the probe in
        /// SendAudioUDP(IPEndPoint) uses it.
        /// </summary>
        private void UDPAudioClientSend1(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendAudio);
            try
            {
                if (UDPAudioClient != null)
                    UDPAudioClient.Send(data, data.Length, EP);

                obPingRequiredLogic.SetAudioSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendAudio);
            }
        }

        /// <summary>
        /// Sends the fixed UTF-8 text "getipport" to EP on the audio channel through
        /// UDPAudioClientSend1.
        /// </summary>
        public void SendAudioUDP(IPEndPoint EP)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes("getipport");

                if (data != null)
                {
                    UDPAudioClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Frames the bytes with the own id, a count of 1 and false, then sends them to the audio
        /// client's connected destination. No member endpoint is involved, so every frame goes to
        /// the same place.
        /// </summary>
        public void SendAudioUDP(byte[] data)
        {
            try
            {
                byte[] sendData = GetDataWithArrayofConnecionId(obOwnDetails.id, 1, data, false);

                UDPAudioClientSend(sendData);                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds an audio packet from the encrypted payload with a four-byte peak level in front.
        /// Only the payload is encrypted, with CryptorEngine.Encrypt and strPeerSessionKey; the
        /// peak bytes stay plain. The combined buffer is then framed with the own id, a count of 1
        /// and false, and sent to the audio client's connected destination.
        /// </summary>
        public void SendAudioWithEncriptionUDP(byte[] data, float amplitudePeak)
        {
            try
            {
                byte[] sendData = CryptorEngine.Encrypt(data, strPeerSessionKey);


                // The peak is scaled by 100 and truncated toward zero, keeping two decimal places.
                // Example: 0.437 becomes 43.7 and then 43, and a negative peak such as -0.019
                // becomes 0.
                int intAmpPeak = (int)(amplitudePeak * 100);
                // BitConverter writes the int in the machine's byte order, which is little-endian
                // on x86 and x64, so 43 becomes the bytes 2B 00 00 00.
                byte[] ampPeakByte = BitConverter.GetBytes(intAmpPeak);

                // Layout is bytes 0 to 3 for the peak and byte 4 onward for the ciphertext. A
                // 100-byte ciphertext gives a 104-byte buffer before framing.
                byte[] dataWithAmpPeak = new byte[sendData.Length + 4];

                ampPeakByte.CopyTo(dataWithAmpPeak, 0);
                sendData.CopyTo(dataWithAmpPeak, 4);


                byte[] sendDataWithConnectionIds = GetDataWithArrayofConnecionId(obOwnDetails.id, 1, dataWithAmpPeak, false);

                UDPAudioClientSend(sendDataWithConnectionIds);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Relays audio for a non-direct member. The frame carries the member's id, a count of 1
        /// and true. ServerAudioEndpoint only decides whether to send: UDPAudioClientSend goes to
        /// the client's connected destination, not to that endpoint.
        /// </summary>
        public void SendAudioThroughServerUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                if (obPeerSessionMember.way == "direct")
                {
                }
                else
                {
                    if (data != null && ServerAudioEndpoint != null && obPeerSessionMember != null)
                    {
                        // If Connection Tooken from Server, adding one new member record to the join, This will be create the complete data for delivery throught server

                        byte[] sendData = GetDataWithArrayofConnecionId(obPeerSessionMember.id, 1, data, true);

                        UDPAudioClientSend(sendData);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Frames the bytes with the caller's id string and count and true, and sends them to the
        /// audio client's connected destination. Null data, a null ServerAudioEndpoint, an empty id
        /// string or a count of zero or less sends nothing.
        /// </summary>
        public void SendAudioThroughServerUDP(byte[] data, string strConnectionids, int intTotalConnections)
        {            
            try
            {
                if (data != null && ServerAudioEndpoint != null && !string.IsNullOrEmpty(strConnectionids) && intTotalConnections > 0)
                {
                    byte[] sendData = GetDataWithArrayofConnecionId(strConnectionids, intTotalConnections, data, true);

                    UDPAudioClientSend(sendData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Raises evtUpdateMicStatus only when the new value differs from the isMicAvailable field;
        /// the field is not assigned here. Whether a second call with the same value fires again
        /// depends on whatever code updates the field. Exceptions thrown by a handler are caught
        /// and logged.
        /// </summary>
        public void UpdateMicStatus(bool isMicAvailable)
        {
            try
            {
                if(isMicAvailable != this.isMicAvailable)
                {
                    evtUpdateMicStatus?.Invoke(this, isMicAvailable);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Speaker version of UpdateMicStatus: it raises evtUpdateSpeakerStatus only when the value
        /// differs from isSpeakerAvailable, without assigning the field.
        /// </summary>
        public void UpdateSpeakerStatus(bool isSpeakerAvailable)
        {
            try
            {
                if (isSpeakerAvailable != this.isSpeakerAvailable)
                {
                    evtUpdateSpeakerStatus?.Invoke(this, isSpeakerAvailable);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Mouse control send to an explicit endpoint through Socket.SendTo under
        /// obSendMouseControl, then SetMouseControlSend, which runs even when UDPMouseControlClient
        /// is null.
        /// </summary>
        private void UDPMouseControlClientSend(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendMouseControl);
            try
            {
                if (UDPMouseControlClient != null)
                    UDPMouseControlClient.Client.SendTo(data, EP);

                obPingRequiredLogic.SetMouseControlSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendMouseControl);
            }
        }

        /// <summary>
        /// Mouse control send with no endpoint, using the client's connected destination; without
        /// one, the InvalidOperationException is caught. It shares obSendMouseControl with the
        /// other two helpers, so all mouse sends go one at a time.
        /// </summary>
        private void UDPMouseControlClientSend(byte[] data)
        {
            Monitor.Enter(obSendMouseControl);
            try
            {
                if (UDPMouseControlClient != null)
                    UDPMouseControlClient.Send(data, data.Length);

                obPingRequiredLogic.SetMouseControlSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendMouseControl);
            }
        }

        /// <summary>
        /// Endpoint-argument UdpClient.Send variant for mouse control; here only the probe in
        /// SendMouseControlUDP(IPEndPoint) uses it.
        /// </summary>
        private void UDPMouseControlClientSend1(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendMouseControl);
            try
            {
                if (UDPMouseControlClient != null)
                    UDPMouseControlClient.Send(data, data.Length, EP);

                obPingRequiredLogic.SetMouseControlSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendMouseControl);
            }
        }

        /// <summary>
        /// Sends the bytes unframed to each member that has a MouseControlEndpoint. A null member
        /// list is caught and sends nothing, and a failing endpoint does not stop the loop.
        /// </summary>
        public void SendMouseControlUDP(byte[] data)
        {
            try
            {
                foreach (PeerSessionMemberData obPeerSessionMember in lstPeerSessionMembers)
                {
                    if (data != null && obPeerSessionMember.MouseControlEndpoint != null)
                    {
                        UDPMouseControlClientSend(data, obPeerSessionMember.MouseControlEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 and sends it unframed to the mouse client's connected
        /// destination. A null string or an unpaired surrogate throws in GetBytes and is caught, so
        /// nothing is sent.
        /// </summary>
        public void SendMouseControlUDP(string strData)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(strData);

                if (data != null)
                {
                    UDPMouseControlClientSend(data);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the fixed UTF-8 text "getipport" to EP on the mouse control channel through
        /// UDPMouseControlClientSend1.
        /// </summary>
        public void SendMouseControlUDP(IPEndPoint EP)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes("getipport");

                if (data != null)
                {
                    UDPMouseControlClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Frames with the own id, a count of 1 and false, then sends directly to the member's
        /// MouseControlEndpoint.
        /// </summary>
        public void SendMouseControlUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                // For Receiving FEC, Need to know the member id
                byte[] sendData = GetDataWithArrayofConnecionId(obOwnDetails.id, 1, data, false);

                UDPMouseControlClientSend(sendData, obPeerSessionMember.MouseControlEndpoint);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Direct members get own-id framing at their MouseControlEndpoint. Otherwise the bytes go
        /// to ServerMouseControlEndpoint with an empty id string, a count of 0 and true, the same
        /// relay framing as the screen channel.
        /// </summary>
        public void SendMouseControlThroughServerUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                if (obPeerSessionMember.way == "direct")
                {
                    SendMouseControlUDP(data, obPeerSessionMember);
                }
                else
                {
                    if (data != null && ServerMouseControlEndpoint != null)
                    {
                        byte[] sendData = GetDataWithArrayofConnecionId("", 0, data, true);

                        UDPMouseControlClientSend(sendData, ServerMouseControlEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Sends to ServerMouseControlEndpoint with empty-id, zero-count framing regardless of any
        /// member's way; null data or a null endpoint sends nothing.
        /// </summary>
        public void SendMouseControlThroughServerUDP(byte[] data)
        {
            try
            {
                if (data != null && ServerMouseControlEndpoint != null)
                {
                    byte[] sendData = GetDataWithArrayofConnecionId("", 0, data, true);

                    UDPMouseControlClientSend(sendData, ServerMouseControlEndpoint);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Keyboard control send to an explicit endpoint through Socket.SendTo under
        /// obSendKeyboardControl, then SetKeyboardControlSend, which runs even when
        /// UDPKeyboardControlClient is null.
        /// </summary>
        private void UDPKeyboardControlClientSend(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendKeyboardControl);
            try
            {
                if (UDPKeyboardControlClient != null)
                    UDPKeyboardControlClient.Client.SendTo(data, EP);

                obPingRequiredLogic.SetKeyboardControlSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendKeyboardControl);
            }
        }

        /// <summary>
        /// Keyboard control send to the client's connected destination, under the same lock as the
        /// other two keyboard helpers; with no connected destination, the exception is caught.
        /// </summary>
        private void UDPKeyboardControlClientSend(byte[] data)
        {
            Monitor.Enter(obSendKeyboardControl);
            try
            {
                if (UDPKeyboardControlClient != null)
                    UDPKeyboardControlClient.Send(data, data.Length);

                obPingRequiredLogic.SetKeyboardControlSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendKeyboardControl);
            }
        }

        /// <summary>
        /// Endpoint-argument UdpClient.Send variant for keyboard control; here only the probe in
        /// SendKeyboardControlUDP(IPEndPoint) uses it.
        /// </summary>
        private void UDPKeyboardControlClientSend1(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendKeyboardControl);
            try
            {
                if (UDPKeyboardControlClient != null)
                    UDPKeyboardControlClient.Send(data, data.Length, EP);

                obPingRequiredLogic.SetKeyboardControlSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendKeyboardControl);
            }
        }

        /// <summary>
        /// Sends the bytes unframed to each member that has a KeyboardControlEndpoint. A null
        /// member list is caught and sends nothing, and a failing endpoint does not stop the loop.
        /// </summary>
        public void SendKeyboardControlUDP(byte[] data)
        {
            try
            {
                foreach (PeerSessionMemberData obPeerSessionMember in lstPeerSessionMembers)
                {
                    if (data != null && obPeerSessionMember.KeyboardControlEndpoint != null)
                    {
                        UDPKeyboardControlClientSend(data, obPeerSessionMember.KeyboardControlEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 and sends it unframed to the keyboard client's connected
        /// destination; an encoding failure is caught and nothing is sent.
        /// </summary>
        public void SendKeyboardControlUDP(string strData)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes(strData);

                if (data != null)
                {
                    UDPKeyboardControlClientSend(data);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the fixed UTF-8 text "getipport" to EP on the keyboard control channel through
        /// UDPKeyboardControlClientSend1.
        /// </summary>
        public void SendKeyboardControlUDP(IPEndPoint EP)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes("getipport");

                if (data != null)
                {
                    UDPKeyboardControlClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Frames with the own id, a count of 1 and false, then sends directly to the member's
        /// KeyboardControlEndpoint.
        /// </summary>
        public void SendKeyboardControlUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                // For Receiving FEC, Need to know the member id
                byte[] sendData = GetDataWithArrayofConnecionId(obOwnDetails.id, 1, data, false);

                UDPKeyboardControlClientSend(sendData, obPeerSessionMember.KeyboardControlEndpoint);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Direct members get own-id framing at their KeyboardControlEndpoint. Others are sent to
        /// ServerKeyboardControlEndpoint with an empty id string, a count of 0 and true.
        /// </summary>
        public void SendKeyboardControlThroughServerUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                if (obPeerSessionMember.way == "direct")
                {
                    SendKeyboardControlUDP(data, obPeerSessionMember);
                }
                else
                {
                    if (data != null && ServerKeyboardControlEndpoint != null)
                    {
                        byte[] sendData = GetDataWithArrayofConnecionId("", 0, data, true);

                        UDPKeyboardControlClientSend(sendData, ServerKeyboardControlEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends to ServerKeyboardControlEndpoint with empty-id, zero-count framing regardless of
        /// any member's way; null data or a null endpoint sends nothing.
        /// </summary>
        public void SendKeyboardControlThroughServerUDP(byte[] data)
        {
            try
            {
                if (data != null && ServerKeyboardControlEndpoint != null)
                {
                    byte[] sendData = GetDataWithArrayofConnecionId("", 0, data, true);

                    UDPKeyboardControlClientSend(sendData, ServerKeyboardControlEndpoint);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Video send to an explicit endpoint through Socket.SendTo under obSendVideo, then
        /// SetVideoSend, which runs even when UDPVideoClient is null.
        /// </summary>
        private void UDPVideoClientSend(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendVideo);
            try
            {
                if (UDPVideoClient != null)
                    UDPVideoClient.Client.SendTo(data, EP);

                obPingRequiredLogic.SetVideoSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendVideo);
            }
        }

        /// <summary>
        /// Endpoint-argument UdpClient.Send variant for video; here only the probe in
        /// SendVideoUDP(IPEndPoint) uses it.
        /// </summary>
        private void UDPVideoClientSend1(byte[] data, IPEndPoint EP)
        {
            Monitor.Enter(obSendVideo);
            try
            {
                if (UDPVideoClient != null)
                    UDPVideoClient.Send(data, data.Length, EP);

                obPingRequiredLogic.SetVideoSend();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                Monitor.Exit(obSendVideo);
            }
        }

        /// <summary>
        /// Sends the bytes unframed to each member that has a VideoEndpoint. A null member list is
        /// caught and sends nothing. Per-endpoint failures are caught in UDPVideoClientSend, so the
        /// remaining members still get the frame.
        /// </summary>
        public void SendVideoUDP(byte[] data)
        {
            try
            {
                foreach (PeerSessionMemberData obPeerSessionMember in lstPeerSessionMembers)
                {
                    if (data != null && obPeerSessionMember.VideoEndpoint != null)
                    {
                        UDPVideoClientSend(data, obPeerSessionMember.VideoEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the fixed UTF-8 text "getipport" to EP on the video channel through
        /// UDPVideoClientSend1.
        /// </summary>
        public void SendVideoUDP(IPEndPoint EP)
        {
            try
            {
                Encoding utf8 = new UTF8Encoding(true, true);
                byte[] data = utf8.GetBytes("getipport");

                if (data != null)
                {
                    UDPVideoClientSend1(data, EP);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Frames with the own id, a count of 1 and false, then sends directly to the member's
        /// VideoEndpoint. A null member throws after framing and is caught, so nothing is sent.
        /// </summary>
        public void SendVideoUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                // For Receiving FEC, Need to know the member id
                byte[] sendData = GetDataWithArrayofConnecionId(obOwnDetails.id, 1, data, false);

                UDPVideoClientSend(sendData, obPeerSessionMember.VideoEndpoint);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
