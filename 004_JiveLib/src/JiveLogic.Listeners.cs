/*
 * Runs the background receivers for a meeting session and builds the byte framing used with them.
 * Each listener method starts one background thread that loops on a TCP stream or a UDP client
 * while its flag stays true, notifies the ping-tracking object on each receipt, and hands decoded
 * text or raw bytes to handlers. File blocks from the data socket are queued per sender and
 * drained by one worker per file, which decrypts, checks a SHA-1, reorders by index and writes in
 * sequence. Screen packets share one queue whose worker rebuilds frames from numbered slots.
 * Exceptions are caught and their stack traces written to the console.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using Application = System.Windows.Application;

namespace JiveLib
{
    public partial class JiveLogic
    {
        #region Common functions

        /// <summary>
        /// sends data to the passed peersession member
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obPeerSessionMember"></param>
        public void SendVideoThroughServerUDP(byte[] data, PeerSessionMemberData obPeerSessionMember)
        {
            try
            {
                // Only the exact string "direct" bypasses the server; any other value of way,
                // including null, takes the routed branch through the server video endpoint.
                if (obPeerSessionMember.way == "direct")
                {
                    // The direct branch sends the data unchanged through SendVideoUDP, with no
                    // routing header added.
                    SendVideoUDP(data, obPeerSessionMember);
                }
                else
                {
                    // Nothing is sent when data is null or the server video endpoint is not set
                    // yet, so frames passed in before that endpoint is known are dropped silently.
                    if (data != null && ServerVideoEndpoint != null)
                    {
                        // With an empty id list, a zero count and isRoute true, the header holds
                        // only this client's own id when one is known: "0001", the id, then the
                        // data. With no own id it is just "0000" followed by the data.
                        byte[] notifybyte = GetDataWithArrayofConnecionId("", 0, data, true);

                        UDPVideoClientSend(notifybyte, ServerVideoEndpoint);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller never learns that a frame was not sent.
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Always takes the routed path to the server video endpoint, with the same header and null
        /// checks as the routed branch of the overload above.
        /// </summary>
        public void SendVideoThroughServerUDP(byte[] data)
        {
            try
            {
                if (data != null && ServerVideoEndpoint != null)
                {
                    byte[] notifybyte = GetDataWithArrayofConnecionId("", 0, data, true);

                    UDPVideoClientSend(notifybyte, ServerVideoEndpoint);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// appends ip port and data in one byte array
        /// </summary>
        /// <param name="serverIPEP"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] GetIpEndPoint(IPEndPoint serverIPEP, byte[] data)
        {
            // Stays null, and null is returned, when reading the endpoint throws, for example on a
            // null endpoint, because the catch below swallows the exception.
            byte[] ipEndPoint = null;
            try
            {
                // Reduces the endpoint to its dotted text form and its port so that the string
                // overload can build the 17-byte header.
                ipEndPoint = GetIpEndPoint(serverIPEP.Address.ToString(), serverIPEP.Port, data);
                // The string overload allocates its buffer before anything else, so this fallback
                // to a zero-filled buffer of the same size only covers a null return.
                if (ipEndPoint == null)
                {
                    ipEndPoint = new byte[17 + data.Length];
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return ipEndPoint;
        }

        /// <summary>
        /// appends IP PORT and data in one byte array
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="intFilePort"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] GetIpEndPoint(string strIP, int intFilePort, byte[] data)
        {
            // Layout: bytes 0-11 hold the IPv4 address as twelve digits, bytes 12-16 the port as
            // five digits, and the data starts at byte 17. The allocation sits outside the try, so
            // a null data array throws out of this method.
            byte[] ipEndPoint = new byte[17 + data.Length];
            try
            {
                // Zero-pads the port to five digits, enough for any port up to 65535; for example
                // 8080 becomes "08080".
                string strPort = intFilePort.ToString("00000");
                // Fewer than four dot-separated parts makes the indexing below throw; the catch
                // logs it and the header stays zero-filled.
                string[] strsplittedAddress = strIP.Split('.');
                if (int.TryParse(strsplittedAddress[0], out int inaddress1) && int.TryParse(strsplittedAddress[1], out int inaddress2)
                    && int.TryParse(strsplittedAddress[2], out int inaddress3) && int.TryParse(strsplittedAddress[3], out int inaddress4))
                {
                    strIP = inaddress1.ToString("000") + inaddress2.ToString("000") + inaddress3.ToString("000") + inaddress4.ToString("000");
                }
                // Digits are ASCII, so each character encodes to one byte; GetBytes does not emit
                // the byte-order mark, and the second flag makes invalid input throw instead of
                // being replaced.
                UTF8Encoding encoding = new UTF8Encoding(true, true);
                encoding.GetBytes(strIP).CopyTo(ipEndPoint, 0);
                // The port starts right after the twelve address bytes and the data right after
                // the five port bytes, which accounts for the 17 extra bytes allocated above.
                encoding.GetBytes(strPort).CopyTo(ipEndPoint, 12);
                data.CopyTo(ipEndPoint, 17);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return ipEndPoint;
        }

        /// <summary>
        /// sync notification, screen block notification with route
        /// strConnectionIds " "+data
        /// intTotalConnections must be 0
        /// data can be empty array
        /// </summary>
        /// <param name="strConnectionIds"></param>
        /// <param name="intTotalConnections"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] GetDataWithArrayofConnecionId(string strConnectionIds, int intTotalConnections, byte[] data, bool isRoute)
        {
            // Routed packets carry the sender's own id ahead of any other ids and count it, so a
            // count of 0 with an empty id string becomes a count of 1 followed by just the own id.
            if (isRoute && obOwnDetails != null && !string.IsNullOrEmpty(obOwnDetails.id))
            {
                strConnectionIds = obOwnDetails.id + strConnectionIds;
                intTotalConnections++;
            }
            // The buffer is sized from the character count of the ids, so the ids are expected to
            // encode to one byte per character. The layout is a four-digit count, the ids, then
            // the data, the shape ListenDataUDP reads when exactly one 15-byte id precedes the
            // payload.
            byte[] arrDataWithConnectionIds = new byte[strConnectionIds.Length + 4 + data.Length];
            try
            { 
                // The count is written as four decimal digits, so 1 becomes "0001".
                string strConnectionsCount = intTotalConnections.ToString("0000");
                int index = strConnectionIds.Length + 4;
                UTF8Encoding encoding = new UTF8Encoding(true, true);
                encoding.GetBytes(strConnectionsCount).CopyTo(arrDataWithConnectionIds, 0);
                encoding.GetBytes(strConnectionIds).CopyTo(arrDataWithConnectionIds, 4);
                // The data always starts right after the ids, at offset 4 plus the id length.
                data.CopyTo(arrDataWithConnectionIds, index);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            // If a copy throws, the partly filled buffer is still returned after the stack trace
            // is logged.
            return arrDataWithConnectionIds;
        }

        /// <summary>
        /// get json of object to send threw udp or tcp
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        private string GetJSON(object Item)
        {
            // Starts empty, so if serialization throws, the empty string is returned.
            string strJSON = "";
            try
            {
                JavaScriptSerializer json_serializer = new JavaScriptSerializer();
                strJSON = json_serializer.Serialize(Item);
                // Wraps the serialized object in an outer object keyed by its runtime class name:
                // an instance of a class Foo with a field a set to 1 becomes {"Foo":{"a":1}}.
                strJSON = "{\"" + Item.GetType().Name.ToString() + "\":" + strJSON + "}";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strJSON;
        }

        #endregion Common functions

        #region Listeners

        /// <summary>
        /// listens notifications from server and other peers at the meeting port
        /// </summary>
        private void ListenTCP()
        {
            try
            {
                // The thread reads the meeting TCP stream, reassembles text frames of the form
                // [!]payload[@] separated by [#], and passes each payload to ProcessMessage.
                ThreadTCPListen = new Thread(() =>
                {
                    // strRecievedNotification carries any incomplete frame from one read over to
                    // the next.
                    byte[] NotificationBytes = new byte[4096];
                    int NotificationBytesCount = 0;
                    string strRecievedNotification = "";
                    // The loop stops when MessageTCPListen is cleared or TCPClient becomes null,
                    // but a blocked Read only returns once data arrives or the stream closes.
                    while (MessageTCPListen && TCPClient != null)
                    {
                        try
                        {
                            if (TCPClient != null)
                            {
                                // Read returns at most 4096 bytes and reports how many arrived, so
                                // a frame or even one of its markers can be split across reads.
                                NotificationBytesCount = TCPClient.GetStream().Read(NotificationBytes, 0, NotificationBytes.Length);
                                // A zero-byte read means the remote side closed the connection, so
                                // the thread ends for good; listening again needs a new call to
                                // ListenTCP.
                                if (NotificationBytesCount == 0) { return; }
                                try
                                {
                                    // Each chunk is decoded separately and appended to the
                                    // carried-over text before framing is checked.
                                    strRecievedNotification += System.Text.Encoding.UTF8.GetString(NotificationBytes, 0, NotificationBytesCount);
                                    // Any received bytes count as activity: the own-details
                                    // timestamp and the ping logic are refreshed before the text
                                    // is parsed.
                                    obOwnDetails.lastnotification = DateTime.Now.Ticks;
                                    obPingRequiredLogic.SetTCPMsgRec();
                                }
                                catch (Exception ex)
                                {
                                    // A failure in this block discards everything accumulated,
                                    // including any partial frame carried over from earlier reads.
                                    strRecievedNotification = "";
                                    Console.WriteLine(ex.StackTrace);
                                }
                                // Text of nine characters or fewer is left to accumulate until a
                                // later read makes it longer.
                                if (!string.IsNullOrEmpty(strRecievedNotification) && strRecievedNotification.Length > 9)
                                {
                                    string[] strSplitChar = { "[#]" };
                                    // The buffer is cleared right after splitting, and only a
                                    // trailing piece that looks like the start of a frame is put
                                    // back. Example: "[#][!]abc[@][#][!]de" splits into "",
                                    // "[!]abc[@]" and "[!]de", so "abc" is processed and "[!]de"
                                    // waits; a next chunk of "f[@][#]" completes it as "def".
                                    string[] strSpliterAndUnSpliteredMessages = strRecievedNotification.Split(strSplitChar, StringSplitOptions.None);
                                    strRecievedNotification = "";
                                    foreach (string strSpliter in strSpliterAndUnSpliteredMessages)
                                    {
                                        // Pieces longer than three characters that do not start
                                        // with [!] are dropped.
                                        if (!string.IsNullOrEmpty(strSpliter) && strSpliter.Length > 3)
                                        {
                                            string strBeginning = strSpliter.Substring(0, 3);
                                            if (strBeginning == "[!]")
                                            {
                                                string strMessage = strSpliter.Substring(3);
                                                if (strMessage.Length > 3)
                                                {
                                                    // A piece needs at least one payload character
                                                    // between [!] and [@]. When it is shorter, or [@] is
                                                    // missing, it is kept as the carried-over text.
                                                    string strEnd = strMessage.Substring(strMessage.Length - 3);
                                                    if (strEnd == "[@]")
                                                    {
                                                        // The markers are stripped, so ProcessMessage
                                                        // receives only the text between [!] and [@].
                                                        ProcessMessage(strMessage.Substring(0, strMessage.Length - 3));
                                                    }
                                                    else
                                                    {
                                                        // Each assignment replaces the carry-over, so only
                                                        // the last incomplete piece of a read survives.
                                                        strRecievedNotification = strSpliter;
                                                    }
                                                }
                                                else
                                                {
                                                    strRecievedNotification = strSpliter;
                                                }
                                            }
                                        }
                                        else if (!string.IsNullOrEmpty(strSpliter) && "[!]".StartsWith(strSpliter, StringComparison.Ordinal))
                                        {
                                            strRecievedNotification = strSpliter;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                });
                // Background threads do not keep the process alive when it exits.
                ThreadTCPListen.IsBackground = true;
                // The thread object is stored even when the flag is false, but it is started only
                // if MessageTCPListen is already true.
                if (MessageTCPListen) ThreadTCPListen.Start();
            }
            catch (Exception exx)
            {
                Console.WriteLine(exx.StackTrace);
            }
        }

        /// <summary>
        /// listens notification from other peers at the port we've seen sent text
        /// </summary>
        private void ListenMessageUDP()
        {
            try
            {
                // The thread blocks on the message UDP client and hands each datagram, decoded as
                // UTF-8, to ProcessUDPMessage.
                ThreadMessageUDPListen = new Thread(() =>
                {
                    while (MessageUDPListen)
                    {
                        try
                        {
                            // Receive overwrites the endpoint passed by ref with the sender's
                            // address, so a local copy is passed and the LocalUDPMessageEP field
                            // keeps its value.
                            IPEndPoint localText = LocalUDPMessageEP;
                            if (localText != null)
                            {
                                Byte[] RecievedData = UDPMessageClient.Receive(ref localText);
                                string returnData = Encoding.UTF8.GetString(RecievedData, 0, RecievedData.Length);
                                // The ping logic is told about the datagram before it is
                                // processed.
                                obPingRequiredLogic.SetUDPMsgRec();
                                ProcessUDPMessage(returnData);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors, including those from a closed socket, are logged, and the
                            // loop carries on while MessageUDPListen stays true.
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                });
                ThreadMessageUDPListen.IsBackground = true;
                // Started only when MessageUDPListen is already true; clearing the flag later ends
                // the loop after the current Receive returns.
                if (MessageUDPListen) ThreadMessageUDPListen.Start();
            }
            catch (Exception exx)
            {
                Console.WriteLine(exx.StackTrace);
            }
        }

        /// <summary>
        /// gets all the text messages of the peers at the port sent text
        /// </summary>
        private void ListenTextUDP()
        {
            try
            {
                // Same receive loop as ListenMessageUDP, but on the text client and with a
                // one-second pause while its endpoint or client is missing.
                ThreadTextUDPListen = new Thread(() =>
                {
                    while (TextUDPListen)
                    {
                        try
                        {
                            IPEndPoint localText = LocalTextEP;
                            if (localText != null && UDPTextClient != null)
                            {
                                // After the call, localText holds the sender's endpoint, which
                                // ProcessText receives together with the decoded text.
                                Byte[] RecievedData = UDPTextClient.Receive(ref localText);
                                string returnData = Encoding.UTF8.GetString(RecievedData, 0, RecievedData.Length);
                                obPingRequiredLogic.SetTextRec();
                                ProcessText(returnData, localText);
                            }
                            else
                            {
                                // The pause keeps the loop from spinning while the endpoint or
                                // client is not set up.
                                Sleep(1000);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                });
                ThreadTextUDPListen.IsBackground = true;
                if (TextUDPListen) ThreadTextUDPListen.Start();
            }
            catch (Exception exx)
            {
                Console.WriteLine(exx.StackTrace);
            }
        }

        /// <summary>
        /// listenes file, screen block, external ip port at the port we have sent text to
        /// </summary>
        private void ListenDataUDP()
        {
            try
            {
                // The data socket carries three kinds of datagrams, told apart by sender and
                // length: file blocks from peers, a short notice from the route server, and a JSON
                // reply from the server carrying a port for this client.
                ThreadDataUDPListener = new Thread(() =>
                {
                    try
                    {
                        while (DataUDPListen)
                        {
                            try
                            {
                                IPEndPoint localData = LocalDataEP;
                                if (localData != null)
                                {
                                    // Receive replaces localData with the sender's endpoint, which
                                    // the checks below compare as strings.
                                    Byte[] RecievedData = UDPDataClient.Receive(ref localData);
                                    obPingRequiredLogic.SetDataRec();
                                    // Peer traffic is anything not from the server's address and
                                    // not from exactly the router's address and port; a datagram
                                    // from the router's address on a different port still counts
                                    // as peer traffic.
                                    if ((localData.Address.ToString() == RouterEndpoint.Address.ToString() && localData.Port != RouterEndpoint.Port
                                        || localData.Address.ToString() != RouterEndpoint.Address.ToString()) && localData.Address.ToString() != ServerEndpoint.Address.ToString())
                                    {
                                        // Above 20 bytes, bytes 0-3 are a prefix that is skipped,
                                        // bytes 4-18 the 15-byte sender id and the rest the
                                        // payload; for a 25-byte datagram the payload is bytes
                                        // 19-24, six bytes.
                                        if (RecievedData.Length > 20)
                                        {
                                            byte[] UserIdBytes = ((IEnumerable<byte>)RecievedData).Skip(4).Take(15).ToArray();
                                            string strFromUserId = UTF8Encoding.UTF8.GetString(UserIdBytes);
                                            byte[] DataBytes = ((IEnumerable<byte>)RecievedData).Skip(19).ToArray();
                                            
                                            // A payload of one byte or less is ignored.
                                            if (DataBytes.Length > 1)
                                            {
                                                // The member is looked up by sender id through
                                                // UpdateTime; datagrams from unknown senders, or
                                                // from members with no received file, are dropped.
                                                PeerSessionMemberData obMember = UpdateTime(strFromUserId);
                                                if (obMember != null && obMember.receivedFile != null)
                                                {
                                                    // The block queue is created on first use.
                                                    if (obMember.receivedFile.lstBlockBytes == null)
                                                    {
                                                        obMember.receivedFile.lstBlockBytes = new List<byte[]>();
                                                    }
                                                    // Appending and starting the worker happen under the
                                                    // same lock the worker uses to remove blocks and to
                                                    // clear its running flag, so a block added while the
                                                    // worker is finishing is still picked up.
                                                    lock (obMember.receivedFile)
                                                    {
                                                        obMember.receivedFile.lstBlockBytes.Add(DataBytes);
                                                        DownloadFileBlocks(obMember);
                                                    }
                                                }
                                            }
                                        }
                                        else if (RecievedData.Length <= 15)
                                        {
                                            //from route server inform me syncing done
                                            isRouteDataServerConnected = true;
                                            // Peer datagrams of 15 bytes or less mark the route
                                            // data server as connected and run AfterSyncWithRoute;
                                            // lengths from 16 to 20 bytes match neither branch and
                                            // are ignored.
                                            AfterSyncWithRoute();
                                        }
                                    }
                                    else
                                    {
                                        //from server get external ip port
                                        string String = Encoding.UTF8.GetString(RecievedData, 0, RecievedData.Length);
                                        // A datagram from the server address or the exact router
                                        // endpoint is parsed as JSON into Parsing. When it holds
                                        // info, the reported port is stored as this client's data
                                        // port and obSleepMakeConnectionEvent is set, releasing
                                        // threads that wait on it.
                                        Parsing obParsing = (Parsing)GetServiceResponse(String, typeof(Parsing));
                                        if (obParsing.info != null)
                                        {
                                            onDebug?.Invoke(null, "Data Got Ip Port");
                                            info obInfo = obParsing.info;
                                            obOwnDetails.dataport = obInfo.port;
                                            obSleepMakeConnectionEvent.Set();
                                        }
                                    }
                                }
                                else
                                {
                                    // Pauses one second while the data endpoint is not set.
                                    Sleep(1000);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A bad datagram only skips itself; the receive loop keeps
                                // running.
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        Console.WriteLine(exx.StackTrace);
                    }
                });
                ThreadDataUDPListener.IsBackground = true;
                if (DataUDPListen) ThreadDataUDPListener.Start();
            }
            catch (Exception exx)
            {
                Console.WriteLine(exx.StackTrace);
            }
        }

        /// <summary>
        /// file download
        /// </summary>
        /// <param name="obMember"></param>
        private void DownloadFileBlocks(PeerSessionMemberData obMember)
        {
            try
            {
                // At most one worker runs per received file: the flag is set here and cleared only
                // in the worker's outer finally, and both callers in this code hold the
                // receivedFile lock when they call this method.
                if (!obMember.receivedFile.isDownloadRunning && obMember.receivedFile.lstBlockBytes.Count > 0)
                {
                    obMember.receivedFile.isDownloadRunning = true;
                    // The worker takes encrypted blocks from the front of lstBlockBytes, one at a
                    // time, until the queue is empty or the meeting is closing.
                    Thread thDownloadFileBlocks = new Thread(() =>
                    {
                        try
                        {
                            try
                            {
                                while (!isClosingMeeting && obMember.receivedFile.lstBlockBytes.Count > 0)
                                {
                                    try
                                    {
                                        // Records when the last block was handled, before
                                        // decryption, so blocks that are later rejected also
                                        // update it.
                                        obMember.receivedFile.lgReceiveBlock = DateTime.Now.Ticks;
                                        // Blocks are decrypted with the peer session key; a null
                                        // result skips the block, and the finally still removes
                                        // it.
                                        byte[] decryptedbyte = EncryptDecrypt.Decrypt(obMember.receivedFile.lstBlockBytes[0], strPeerSessionKey);
                                        if (decryptedbyte != null)
                                        {
                                            // Decrypted layout: bytes 0-3 hold the block index,
                                            // bytes 4-23 a SHA-1 hash of the content, and bytes 24
                                            // onward the content. A block shorter than 24 bytes
                                            // makes this allocation throw, and the catch drops the
                                            // block.
                                            byte[] bytes = new byte[decryptedbyte.Length - 24];
                                            byte[] BlockIndexBytes = new byte[4];
                                            byte[] BlockHashBytes = new byte[20];
                                            int j = 0;
                                            int k = 0;
                                            // Copies each decrypted byte by position into the
                                            // index, hash or content buffer.
                                            for (int i = 0; i < decryptedbyte.Length; i++)
                                            {
                                                if (i <= 3)
                                                {
                                                    BlockIndexBytes[i] = decryptedbyte[i];
                                                }
                                                else if (i > 3 && i <= 23)
                                                {
                                                    BlockHashBytes[k] = decryptedbyte[i];
                                                    k++;
                                                }
                                                else
                                                {
                                                    bytes[j] = decryptedbyte[i];
                                                    j++;
                                                }
                                            }
                                            // The index is read with BitConverter, so it follows
                                            // the machine's byte order.
                                            int intIndex = BitConverter.ToInt32(BlockIndexBytes, 0);
                                            byte[] hashBytes = null;
                                            using (SHA1CryptoServiceProvider sha1HashProd = new SHA1CryptoServiceProvider())
                                            {
                                                hashBytes = sha1HashProd.ComputeHash(bytes);
                                            }
                                            // A block whose content does not hash to the embedded
                                            // value is discarded without changing the download
                                            // state.
                                            if (hashBytes != null && BlockHashBytes.SequenceEqual(hashBytes))
                                            {
                                                // intDownloadIndex is the index last written to the
                                                // file. A difference of 1 means this block comes
                                                // next in order, a difference above 1 means earlier
                                                // blocks are missing, and 0 or less means a repeated
                                                // or late block.
                                                int lastindex = intIndex - obMember.receivedFile.intDownloadIndex;
                                                if (lastindex == 1)
                                                {
                                                    // The output stream is opened on the first in-order
                                                    // block, with a name built from the session download
                                                    // path and the file name in the file details.
                                                    if (obMember.receivedFile.downloadStream == null)
                                                    {
                                                        string strFileName = obCommonFun.FileName(strPeerSessionDownload, obMember.receivedFile.obFileDetails.name);
                                                        obMember.receivedFile.InitializeDownloadStream(strFileName);
                                                    }
                                                    obMember.receivedFile.FileWrite(bytes);
                                                    // Drops any pending entry for this index, such as an
                                                    // empty placeholder created when the gap was first
                                                    // seen.
                                                    block obB = obMember.receivedFile.blocks.Find(obBlock => obBlock.index == intIndex);
                                                    if (obB != null)
                                                    {
                                                        obMember.receivedFile.blocks.Remove(obB);
                                                    }
                                                    // Advances the write position and counts this block
                                                    // toward progress.
                                                    obMember.receivedFile.intDownloadIndex = intIndex;
                                                    obMember.receivedFile.dbTotalRecievedCount++;
                                                    // Flushes buffered blocks that now follow on,
                                                    // writing the front entry while it holds data and
                                                    // its index is one past the last written. These
                                                    // blocks were counted when buffered, so the counter
                                                    // is not raised here. Example: with entries [7
                                                    // empty, 8 with data], writing 7 later also writes 8
                                                    // and sets intDownloadIndex to 8.
                                                    while (!isClosingMeeting && obMember.receivedFile.blocks.Count > 0 && obMember.receivedFile.blocks[0].data != null && (obMember.receivedFile.blocks[0].index - obMember.receivedFile.intDownloadIndex) == 1)
                                                    {
                                                        obMember.receivedFile.FileWrite(obMember.receivedFile.blocks[0].data);
                                                        obMember.receivedFile.intDownloadIndex = obMember.receivedFile.blocks[0].index;
                                                        obMember.receivedFile.blocks.RemoveAt(0);
                                                    }
                                                    if (isClosingMeeting)
                                                    {
                                                        break;
                                                    }
                                                }
                                                else if (lastindex > 1)
                                                {
                                                    // Handles an out-of-order block: each gap becomes an
                                                    // empty placeholder entry, and the block itself is
                                                    // buffered with its data.
                                                    string strNotification = "";
                                                    int nextIndex = obMember.receivedFile.intDownloadIndex;
                                                    if (obMember.receivedFile.blocks == null) obMember.receivedFile.blocks = new List<block>();
                                                    // When blocks is not empty, the gap is measured from
                                                    // the highest index already listed, since
                                                    // placeholders up to that index already exist.
                                                    if (obMember.receivedFile.blocks.Count > 0)
                                                    {
                                                        nextIndex = obMember.receivedFile.blocks.Last().index;
                                                        lastindex = intIndex - nextIndex;
                                                    }
                                                    // Example with intDownloadIndex 5 and blocks empty:
                                                    // block 8 gives a gap of 3, adds placeholders 6 and
                                                    // 7, builds "6,7" and stores 8 with its data.
                                                    if (lastindex > 0)
                                                    {
                                                        int notificationcount = 0;
                                                        // First collects the indices of the still-empty
                                                        // placeholders at the front of blocks.
                                                        while (!isClosingMeeting && obMember.receivedFile.blocks.Count > 0 && (notificationcount < obMember.receivedFile.blocks.Count) && obMember.receivedFile.blocks[notificationcount].data == null)
                                                        {
                                                            strNotification += obMember.receivedFile.blocks[notificationcount].index.ToString() + ",";
                                                            notificationcount++;
                                                        }
                                                        // A closing meeting stops the worker before any
                                                        // placeholders are added, and the finally still
                                                        // removes the current block.
                                                        if (isClosingMeeting)
                                                        {
                                                            break;
                                                        }
                                                        
                                                        int notificationIndex = 0;
                                                        // Adds one empty placeholder for each index strictly
                                                        // between nextIndex and the received index,
                                                        // appending each index to the comma list.
                                                        for (int i = 1; i < lastindex; i++)
                                                        {
                                                            notificationIndex = nextIndex + i;
                                                            obMember.receivedFile.blocks.Add(AddNewBlockInList(notificationIndex, null));
                                                            strNotification += notificationIndex.ToString() + ",";
                                                        }
                                                        // The trailing comma is removed, and the received
                                                        // block is stored and counted only when the list
                                                        // holds at least one index.
                                                        if (!string.IsNullOrEmpty(strNotification))
                                                        {
                                                            strNotification = strNotification.Remove(strNotification.Length - 1, 1);
                                                            obMember.receivedFile.blocks.Add(AddNewBlockInList(intIndex, bytes));
                                                            obMember.receivedFile.dbTotalRecievedCount++;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The index is at or below the highest listed entry,
                                                        // so the block fills its empty placeholder. With
                                                        // entries [6, 7, 8] and 7 arriving first, the gap is
                                                        // 7 - 8 = -1 and entry 7 receives the data. A block
                                                        // with no empty placeholder to fill is ignored.
                                                        block obBl = obMember.receivedFile.blocks.Find(obBlock => obBlock.index == intIndex && obBlock.data == null);
                                                        if (obBl != null)
                                                        {
                                                            obBl.data = bytes;
                                                            obMember.receivedFile.dbTotalRecievedCount++;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A repeated or late block only removes an empty
                                                    // placeholder that has its index, if one exists.
                                                    block obB = obMember.receivedFile.blocks.Find(obBlock => obBlock.index == intIndex && obBlock.data == null);
                                                    if (obB != null)
                                                    {
                                                        obMember.receivedFile.blocks.Remove(obB);
                                                    }
                                                }
                                                double dbX = 0;
                                                // Progress is the received count divided by the
                                                // block count parsed from the file details, scaled
                                                // so that all blocks received reports 80; 50 of 100
                                                // blocks gives 40. No event is raised when the count
                                                // text does not parse.
                                                if (double.TryParse(obMember.receivedFile.obFileDetails.blockscount, out dbX))
                                                {
                                                    double y = ((obMember.receivedFile.dbTotalRecievedCount / dbX) * 100) * 0.8;
                                                    OnUpdateProgress?.Invoke(obMember.receivedFile, (int)y);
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
                                        lock (obMember.receivedFile)
                                        {
                                            // The head block is removed whether it was processed,
                                            // rejected or failed, under the same lock used for
                                            // appending.
                                            obMember.receivedFile.lstBlockBytes.RemoveAt(0);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                        finally
                        {
                            // Clearing the flag and checking the queue again under the lock covers
                            // blocks appended after the loop last found the queue empty; the
                            // nested call starts a new worker only if blocks are waiting.
                            if (obMember != null && obMember.receivedFile != null)
                            {
                                lock (obMember.receivedFile)
                                {
                                    obMember.receivedFile.isDownloadRunning = false;
                                    if (!isClosingMeeting) DownloadFileBlocks(obMember);
                                }
                            }
                        }
                    });
                    thDownloadFileBlocks.IsBackground = true;
                    thDownloadFileBlocks.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Download Screen

        /// <summary>
        /// stop show received screen, show own screen
        /// </summary>
        /// <param name="obJ"></param>
        private void StopGotScreen(object obJ = null)
        {
            try
            {
                // Signals the end of the received screen by raising OnStartedScreenShare with
                // false, passing obJ through as the sender, then resets the screen state to an
                // empty value.
                OnStartedScreenShare?.Invoke(obJ, false);
                UpdateScreenState("");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// screen download
        /// </summary>
        /// <param name="obMember1"></param>
        /// <param name="screenData1"></param>
        private void DownloadScreenBlocks1(PeerSessionMemberData obMember1, byte[] screenData1)
        {
            try
            {
                // Every packet is queued in arrival order. Only the caller that finds no worker
                // running starts one, and that choice is made under obScreenRecQListLock together
                // with the enqueue.
                bool isStartScreenRecQ = false;
                lock (obScreenRecQListLock)
                {
                    lstScreenRecQData.Add(new ScreenRecQData() { obMember = obMember1, screenData = screenData1 });
                    if (!isClosingMeeting && !isScreenRecQRunning)
                    {
                        isScreenRecQRunning = true;
                        isStartScreenRecQ = true;
                    }
                }
                if (isStartScreenRecQ)
                {
                    isScreenRecQRunning = true;
                    // The worker holds obScreenRecQLock for its whole run, so a worker started
                    // just as the previous one ends waits for it, and packets are handled by one
                    // thread at a time.
                    Thread thScreenRecQData = new Thread(() =>
                    {
                        Monitor.Enter(obScreenRecQLock);
                        try
                        {
                            try
                            {
                                isScreenRecQRunning = true;
                                // When the queue is empty, HasScreenRecQData clears the running
                                // flag under the list lock, so a packet queued afterwards starts a
                                // new worker instead of being left behind.
                                while (!isClosingMeeting && HasScreenRecQData())
                                {
                                    try
                                    {
                                        // The head entry is read here and removed only in the
                                        // finally, after it has been handled.
                                        PeerSessionMemberData obMember = lstScreenRecQData[0].obMember;
                                        byte[] screenData = lstScreenRecQData[0].screenData;

                                        // Packets are decrypted with the session key only when
                                        // needScreenEncription is set; a null result skips the
                                        // packet.
                                        byte[] decryptedbyte = needScreenEncription ? EncryptDecrypt.Decrypt(screenData, strPeerSessionKey) : screenData;
                                        if (decryptedbyte != null)
                                        {
                                            // Packet layout: byte 0 is the type character, bytes
                                            // 2-5 and 6-9 are two 32-bit integers read with
                                            // BitConverter, and bytes 10 onward are screen data. A
                                            // packet shorter than 10 bytes makes this allocation
                                            // throw, and the catch drops it.
                                            byte[] ScreenBytes = new byte[decryptedbyte.Length - 10];
                                            byte[] BytesInitiator = new byte[4];
                                            byte[] BytesBlockCount = new byte[4];
                                            char c1 = Convert.ToChar(decryptedbyte[0]);
                                            char c2 = Convert.ToChar(decryptedbyte[1]);
                                            int ScreenBytesCount = 0;
                                            int intDownloadInitiatedIndex = 0;
                                            int intTotalBlocks = 0;
                                            // tt starts from the differential count kept from the
                                            // last type '3' packet, so later type '2' packets of
                                            // the same frame use that count.
                                            int tt = intScreenDiffBlockCount;
                                            switch (c1)
                                            {
                                                // Type '2' is a follow-on block whose bytes 6-9 give
                                                // its slot in blocks, read into intTotalBlocks.
                                                case '2':
                                                    // Splits the packet by position into the two
                                                    // integers and the screen data; types '1' and '3'
                                                    // repeat the same split.
                                                    for (int i = 2; i < decryptedbyte.Length; i++)
                                                    {
                                                        if (i <= 5)
                                                        {
                                                            BytesInitiator[i - 2] = decryptedbyte[i];
                                                        }
                                                        else if (i > 5 && i <= 9)
                                                        {
                                                            BytesBlockCount[i - 6] = decryptedbyte[i];
                                                        }
                                                        else
                                                        {
                                                            ScreenBytes[ScreenBytesCount] = decryptedbyte[i];
                                                            ScreenBytesCount++;
                                                        }
                                                    }
                                                    intTotalBlocks = BitConverter.ToInt32(BytesBlockCount, 0);
                                                    intDownloadInitiatedIndex = BitConverter.ToInt32(BytesInitiator, 0);
                                                    System.Console.WriteLine(intTotalBlocks);
                                                    break;

                                                // Type '1' starts a full frame: bytes 6-9 give the
                                                // block count, the received state is reset, the list
                                                // is refilled with that many empty slots, and this
                                                // packet's data goes into slot 0.
                                                case '1':
                                                    OnStartedScreenShare?.Invoke(null, true);
                                                    for (int i = 2; i < decryptedbyte.Length; i++)
                                                    {
                                                        if (i <= 5)
                                                        {
                                                            BytesInitiator[i - 2] = decryptedbyte[i];
                                                        }
                                                        else if (i > 5 && i <= 9)
                                                        {
                                                            BytesBlockCount[i - 6] = decryptedbyte[i];
                                                        }
                                                        else
                                                        {
                                                            ScreenBytes[ScreenBytesCount] = decryptedbyte[i];
                                                            ScreenBytesCount++;
                                                        }
                                                    }
                                                    obMember.receivedScreen.intBlockCount = BitConverter.ToInt32(BytesBlockCount, 0);
                                                    intTotalBlocks = 0;
                                                    intDownloadInitiatedIndex = 0;
                                                    obMember.receivedScreen.intDownloadIndex = -1;
                                                    obMember.receivedScreen.intTotalRecievedBytes = 0;
                                                    obMember.receivedScreen.intTotalRecievedCount = 0;
                                                    obMember.receivedScreen.isMissingDownloadRunning = false;
                                                    obMember.receivedScreen.isDiffrential = false;
                                                    if (obMember.receivedScreen.blocks != null)
                                                    {
                                                        obMember.receivedScreen.blocks.Clear();
                                                    }
                                                    else
                                                    {
                                                        obMember.receivedScreen.blocks = new List<block>();
                                                    }
                                                    for (int i = 0; i < obMember.receivedScreen.intBlockCount; i++)
                                                    {
                                                        obMember.receivedScreen.blocks.Add(null);
                                                    }
                                                    break;

                                                // Type '3' starts a differential frame: bytes 6-9
                                                // give the block count and bytes 2-5 the number of
                                                // received blocks after which the frame is shown.
                                                // The list is only resized, so slots that are not
                                                // resent keep the previous frame's data.
                                                case '3':
                                                    OnStartedScreenShare?.Invoke(null, true);
                                                    for (int i = 2; i < decryptedbyte.Length; i++)
                                                    {
                                                        if (i <= 5)
                                                        {
                                                            BytesInitiator[i - 2] = decryptedbyte[i];
                                                        }
                                                        else if (i > 5 && i <= 9)
                                                        {
                                                            BytesBlockCount[i - 6] = decryptedbyte[i];
                                                        }
                                                        else
                                                        {
                                                            ScreenBytes[ScreenBytesCount] = decryptedbyte[i];
                                                            ScreenBytesCount++;
                                                        }
                                                    }
                                                    obMember.receivedScreen.intBlockCount = BitConverter.ToInt32(BytesBlockCount, 0);
                                                    tt = intScreenDiffBlockCount = BitConverter.ToInt32(BytesInitiator, 0);
                                                    intTotalBlocks = 0;
                                                    intDownloadInitiatedIndex = 0;
                                                    obMember.receivedScreen.isDiffrential = true;
                                                    // Pads with empty slots, or trims from the end,
                                                    // until the list length equals the block count; for
                                                    // example 10 slots and a count of 12 adds two empty
                                                    // slots.
                                                    if (obMember.receivedScreen.blocks.Count < obMember.receivedScreen.intBlockCount)
                                                    {
                                                        int temp = obMember.receivedScreen.intBlockCount - obMember.receivedScreen.blocks.Count;
                                                        for (int i = 0; i < temp; i++)
                                                        {
                                                            obMember.receivedScreen.blocks.Add(null);
                                                        }
                                                    }
                                                    else if (obMember.receivedScreen.blocks.Count > obMember.receivedScreen.intBlockCount)
                                                    {
                                                        int temp = obMember.receivedScreen.blocks.Count - obMember.receivedScreen.intBlockCount;
                                                        for (int i = 0; i < temp; i++)
                                                        {
                                                            obMember.receivedScreen.blocks.RemoveAt(obMember.receivedScreen.blocks.Count - 1);
                                                        }
                                                    }
                                                    obMember.receivedScreen.intTotalRecievedCount = 0;
                                                    obMember.receivedScreen.isMissingDownloadRunning = false;
                                                    break;

                                                // Type '0' ends the received screen through
                                                // StopGotScreen.
                                                case '0':
                                                    StopGotScreen();
                                                    break;
                                            }

                                            // Screen data is placed into slots only while this
                                            // client is not sending its own screen; otherwise
                                            // receiving a packet turns local sending off.
                                            if (!isScreenShareSending)
                                            {
                                                if (!obMember.receivedScreen.isDiffrential)
                                                {
                                                    // The slot at intTotalBlocks is replaced with a new
                                                    // block; an index outside the list throws, and the
                                                    // catch drops the packet.
                                                    obMember.receivedScreen.blocks.RemoveAt(intTotalBlocks);
                                                    obMember.receivedScreen.blocks.Insert(intTotalBlocks, AddNewBlockInList(intTotalBlocks, ScreenBytes));
                                                    obMember.receivedScreen.intDownloadIndex = intTotalBlocks;
                                                    obMember.receivedScreen.intTotalRecievedCount++;
                                                    obMember.receivedScreen.intTotalRecievedBytes += ScreenBytes.Length;
                                                    // Full mode assembles the frame once the received
                                                    // count equals the block count. With a count of 3,
                                                    // the type '1' packet fills slot 0 and two type '2'
                                                    // packets fill slots 1 and 2, after which all slots
                                                    // are joined in order.
                                                    if (obMember.receivedScreen.intTotalRecievedCount == obMember.receivedScreen.intBlockCount)
                                                    {
                                                        bool issuccess = true;
                                                        // The buffer is sized from the total bytes received.
                                                        // An empty slot stops the join, and a block that
                                                        // would overflow the buffer is skipped.
                                                        byte[] bytes = new byte[obMember.receivedScreen.intTotalRecievedBytes];
                                                        int j = 0;
                                                        foreach (block obB in obMember.receivedScreen.blocks)
                                                        {
                                                            if (obB != null && obB.data != null)
                                                            {
                                                                if ((obB.data.Length + j) <= obMember.receivedScreen.intTotalRecievedBytes)
                                                                {
                                                                    obB.data.CopyTo(bytes, j);
                                                                    j += obB.data.Length;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                issuccess = false;
                                                                break;
                                                            }
                                                        }
                                                        // The frame is decompressed and displayed only when
                                                        // every slot was present and the joined length
                                                        // exactly equals the buffer size.
                                                        if (issuccess && bytes != null && bytes.Length > 0 && bytes.Length == j)
                                                        {
                                                            byte[] UncompressedBytes = obScreenShot.Decompress(bytes);
                                                            if (UncompressedBytes != null && UncompressedBytes.Length > 0)
                                                                OnDisplayScreen?.Invoke(null, UncompressedBytes);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    obMember.receivedScreen.blocks.RemoveAt(intTotalBlocks);
                                                    obMember.receivedScreen.blocks.Insert(intTotalBlocks, AddNewBlockInList(intTotalBlocks, ScreenBytes));
                                                    obMember.receivedScreen.intTotalRecievedCount++;
                                                    // Differential mode shows a frame only when the
                                                    // count from the type '3' header is above 1 and that
                                                    // many blocks have arrived since the header. The
                                                    // join covers every slot, including slots kept from
                                                    // earlier frames, and any empty slot prevents
                                                    // display.
                                                    if (tt > 1)
                                                    {
                                                        if (obMember.receivedScreen.intTotalRecievedCount == tt)
                                                        {
                                                            bool issuccess = true;
                                                            List<byte> bytes = new List<byte>();
                                                            foreach (block obB in obMember.receivedScreen.blocks)
                                                            {
                                                                if (obB != null && obB.data != null)
                                                                {
                                                                    bytes.AddRange(obB.data);
                                                                }
                                                                else
                                                                {
                                                                    issuccess = false;
                                                                }
                                                            }
                                                            if (issuccess)
                                                            {
                                                                byte[] UncompressedBytes = obScreenShot.Decompress(bytes.ToArray());
                                                                if (UncompressedBytes != null && UncompressedBytes.Length > 0)
                                                                    OnDisplayScreen?.Invoke(null, UncompressedBytes);
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Receiving a screen while sharing ends the local
                                                // share: both share flags are cleared, the sync
                                                // member data is reset and OnStartedScreenShare
                                                // reports false.
                                                isScreenShareSending = false;
                                                isManuallyStartScreen = false;
                                                ClearSyncScreenMemberData();
                                                OnStartedScreenShare?.Invoke(new object(), false);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        lock (obScreenRecQListLock)
                                        {
                                            // The handled entry is removed even when handling
                                            // threw, so one bad packet cannot stall the queue.
                                            lstScreenRecQData.RemoveAt(0);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                        finally
                        {
                            // The lock is released last, so any worker started after
                            // HasScreenRecQData cleared the flag waits until this one has
                            // finished.
                            isScreenRecQRunning = false;
                            Monitor.Exit(obScreenRecQLock);
                        }
                    });
                    thScreenRecQData.IsBackground = true;
                    thScreenRecQData.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Guards lstScreenRecQData and the decisions that set or clear isScreenRecQRunning.
        /// </summary>
        private readonly object obScreenRecQListLock = new object();

        /// <summary>
        /// Number of received differential blocks after which a differential frame is shown, taken
        /// from bytes 2-5 of the last type '3' packet and kept across packets.
        /// </summary>
        private int intScreenDiffBlockCount;

        /// <summary>
        /// Reports whether queued screen packets remain, and on an empty queue also clears the
        /// running flag inside the same lock, so the check and the clear form one step relative to
        /// enqueueing.
        /// </summary>
        private bool HasScreenRecQData()
        {
            lock (obScreenRecQListLock)
            {
                if (lstScreenRecQData != null && lstScreenRecQData.Count > 0) return true;
                isScreenRecQRunning = false;
                return false;
            }
        }

        #endregion Download Screen

        #endregion Listeners
    }
}
