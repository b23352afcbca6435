using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;

namespace JiveLib
{
    #region Ping Required Logic

    /// <summary>
    /// the last send and receive time of each socket
    /// </summary>
    public class PingRequiredLogic
    {
        public long lgTCPMsgSend, lgTCPMsgRec, lgUDPMsgSend, lgUDPMsgRec, lgTextSend, lgTextRec, lgDataSend, lgDataRec;
        public long lgResendDataSend, lgScreenSend, lgAudioSend, lgVideoSend, lgMouseControlSend, lgKeyboardControlSend;

        public void SetTCPMsgSend() { lgTCPMsgSend = DateTime.Now.Ticks; }
        public void SetTCPMsgRec() { lgTCPMsgRec = DateTime.Now.Ticks; }
        public void SetUDPMsgSend() { lgUDPMsgSend = DateTime.Now.Ticks; }
        public void SetUDPMsgRec() { lgUDPMsgRec = DateTime.Now.Ticks; }
        public void SetTextSend() { lgTextSend = DateTime.Now.Ticks; }
        public void SetTextRec() { lgTextRec = DateTime.Now.Ticks; }
        public void SetDataSend() { lgDataSend = DateTime.Now.Ticks; }
        public void SetDataRec() { lgDataRec = DateTime.Now.Ticks; }
        public void SetResendDataSend() { lgResendDataSend = DateTime.Now.Ticks; }
        public void SetScreenSend() { lgScreenSend = DateTime.Now.Ticks; }
        public void SetAudioSend() { lgAudioSend = DateTime.Now.Ticks; }
        public void SetVideoSend() { lgVideoSend = DateTime.Now.Ticks; }
        public void SetMouseControlSend() { lgMouseControlSend = DateTime.Now.Ticks; }
        public void SetKeyboardControlSend() { lgKeyboardControlSend = DateTime.Now.Ticks; }
    }

    #endregion

    #region Screen Shot

    /// <summary>
    /// screen capture as JPEG (quality low, medium, high) and the GZip (de)compression of the frames
    /// </summary>
    public class ScreenShot
    {
        public string strScreenQuality = "medium";

        public byte[] Capture()
        {
            try
            {
                System.Drawing.Rectangle obBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                using (Bitmap obBitmap = new Bitmap(obBounds.Width, obBounds.Height))
                using (Graphics obGraphics = Graphics.FromImage(obBitmap))
                using (MemoryStream obStream = new MemoryStream())
                {
                    obGraphics.CopyFromScreen(obBounds.Location, System.Drawing.Point.Empty, obBounds.Size);
                    ImageCodecInfo obCodec = ImageCodecInfo.GetImageEncoders().First(k => k.FormatID == ImageFormat.Jpeg.Guid);
                    EncoderParameters obParams = new EncoderParameters(1);
                    obParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, strScreenQuality == "high" ? 90L : strScreenQuality == "low" ? 30L : 60L);
                    obBitmap.Save(obStream, obCodec, obParams);
                    return Compress(obStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        public byte[] Compress(byte[] bytes)
        {
            using (MemoryStream obOut = new MemoryStream())
            {
                using (GZipStream obZip = new GZipStream(obOut, CompressionMode.Compress))
                    obZip.Write(bytes, 0, bytes.Length);
                return obOut.ToArray();
            }
        }

        public byte[] Decompress(byte[] bytes)
        {
            try
            {
                using (GZipStream obZip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                using (MemoryStream obOut = new MemoryStream())
                {
                    obZip.CopyTo(obOut);
                    return obOut.ToArray();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }
    }

    /// <summary>
    /// stand-in of the camera (a device that can't be had here): it keeps the quality and gives no frames
    /// </summary>
    public class VideoCapture
    {
        public string strVideoQuality = "medium";

        public byte[] Capture()
        {
            return null;
        }
    }

    #endregion

    #region Control Logic

    /// <summary>
    /// remote control of a sharer's screen: the requests and the mouse and keys applied on this device
    /// </summary>
    public class ControlLogic
    {
        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int X, int Y);
        [DllImport("user32.dll")]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, UIntPtr dwExtraInfo);
        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        public double dbReceiverScreenWidth = 0;
        public double dbReceiverScreenHeight = 0;
        public PeerSessionMemberData obMemberControlRecieving = null;
        public PeerSessionMemberData obMemeberControlSending = null;
        public PeerSessionMemberData obRequestedStartControlMember = null;
        public PeerSessionMemberData obRequestedCloseControlMember = null;
        public PeerSessionMemberData obRequestedLeaveControlMember = null;
        public PeerSessionMemberData obRequestedUpdatedScreenSizeControlMember = null;

        private JiveLogic obJiveLogic;

        public ControlLogic(JiveLogic obJiveLogic)
        {
            this.obJiveLogic = obJiveLogic;
        }

        /// <summary>
        /// the sharer lets the member control this device (screen size sent along)
        /// </summary>
        public void StartControl(PeerSessionMemberData obMember)
        {
            try
            {
                obRequestedStartControlMember = obMember;
                System.Drawing.Rectangle obBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                obJiveLogic.SendMessageThroughServerTCP(new notification() { action = "startcontrol", connectionid = obJiveLogic.obOwnDetails.id, data = obBounds.Width + "," + obBounds.Height }, obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void CloseControl(PeerSessionMemberData obMember)
        {
            try
            {
                obRequestedCloseControlMember = obMember;
                obJiveLogic.SendMessageThroughServerTCP(new notification() { action = "closecontrol", connectionid = obJiveLogic.obOwnDetails.id, data = "" }, obMember);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// "x,y,action" with action move, leftdown, leftup, rightdown, rightup
        /// </summary>
        public void DoMouseControl(string strData)
        {
            try
            {
                string[] strParts = strData.Split(',');
                if (strParts.Length < 3) return;
                SetCursorPos((int)double.Parse(strParts[0]), (int)double.Parse(strParts[1]));
                uint intFlag = strParts[2] == "leftdown" ? 0x02u : strParts[2] == "leftup" ? 0x04u : strParts[2] == "rightdown" ? 0x08u : strParts[2] == "rightup" ? 0x10u : 0u;
                if (intFlag != 0) mouse_event(intFlag, 0, 0, 0, UIntPtr.Zero);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// "virtualkey,down|up"
        /// </summary>
        public void DoKeyboardControl(string strData)
        {
            try
            {
                string[] strParts = strData.Split(',');
                if (strParts.Length < 2) return;
                keybd_event(byte.Parse(strParts[0]), 0, strParts[1] == "up" ? 0x02u : 0u, UIntPtr.Zero);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    #endregion

    #region Text Sending Logic

    /// <summary>
    /// the chat list of the meeting, the texts waiting for their ack (sent again until then) and the notification counts
    /// </summary>
    public class TextSendingLogic
    {
        public ObservableCollection<JiveMessageDetails> lstMessageDt = new ObservableCollection<JiveMessageDetails>();
        public List<JiveMessageDetails> lstAllMessageDt = new List<JiveMessageDetails>();
        public int intTotalNotification = 0;
        public object obLockNotification = new object();

        public event EventHandler<JiveMessageDetails> evtUpdateNotification;
        public event EventHandler<int> evtUpdateMemberNotification;
        public event EventHandler evtFilterDone;
        public event EventHandler<string> evtSendDemoMessages;

        private JiveLogic client;
        private ManualResetEvent obPauseEvent;
        private List<KeyValuePair<PeerSessionMemberData, AcknowledgementData>> lstQueue = new List<KeyValuePair<PeerSessionMemberData, AcknowledgementData>>();
        private object obLockQueue = new object();
        private Thread tdQueue = null;
        private PeerSessionMemberData obFilterMember = null;

        public TextSendingLogic(JiveLogic client, ManualResetEvent obPauseEvent, List<JiveMessageDetails> lstWaitingMessage)
        {
            this.client = client;
            this.obPauseEvent = obPauseEvent;
            if (lstWaitingMessage != null)
            {
                foreach (JiveMessageDetails obMsg in lstWaitingMessage)
                {
                    lstAllMessageDt.Add(obMsg);
                    lstMessageDt.Add(obMsg);
                }
            }
        }

        public void NullEvent()
        {
            evtUpdateNotification = null;
            evtUpdateMemberNotification = null;
            evtFilterDone = null;
            evtSendDemoMessages = null;
            lock (obLockQueue) lstQueue.Clear();
        }

        /// <summary>
        /// a text (in or out) to the chat list
        /// </summary>
        public void AddMessageInList(message obMessage, string strPeerSessionId, string strContent, PeerSessionMemberData obSelectedMember, bool needNotification)
        {
            try
            {
                if (lstAllMessageDt.Any(k => k.id == obMessage.id && k.fl != "Yes"))
                    return;
                JiveMessageDetails obMsgDt = new JiveMessageDetails()
                {
                    id = obMessage.id,
                    fl = "No",
                    tx = obMessage.contenttype == "text" || obMessage.contenttype == "url" ? EncryptDecrypt.Decrypt(strContent, client.strPeerSessionKey) : strContent,
                    content = obMessage.contenttype,
                    io = obMessage.messagetype,
                    an = obMessage.from,
                    dt = obMessage.messagedatetime,
                    obMessage = obMessage,
                    intMsgStatus = obMessage.messagetype == "in" ? (int)JiveGlobals.ChatMsgStatus.SENT : (int)JiveGlobals.ChatMsgStatus.SENDING
                };
                AddInList(obMsgDt, needNotification && obMessage.messagetype == "in");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// a file (in or out) to the chat list; the file keeps its list entry
        /// </summary>
        public void AddFileInList(file obFile, string strFrom, string strSide, string strPeerSessionId, PeerSessionMemberData obSelectedMember)
        {
            try
            {
                filedetails obFileDetails = obFile.obFileDetails;
                JiveMessageDetails obMsgDt = new JiveMessageDetails()
                {
                    id = obFileDetails.id,
                    fl = "Yes",
                    fn = obFileDetails.name,
                    ft = obFileDetails.type,
                    fs = obFileDetails.size,
                    io = strSide,
                    an = strFrom,
                    dt = obFileDetails.time,
                    strOrignalFileName = obFileDetails.name,
                    strFilePath = strSide == "out" ? obFile.path : "",
                    obFileDetails = obFileDetails,
                    intMsgStatus = strSide == "in" ? (int)JiveGlobals.ChatMsgStatus.SENT : (int)JiveGlobals.ChatMsgStatus.SENDING,
                    intDownload = strSide == "out" ? (int)JiveGlobals.DownloadFileStatus.DOWNLOADED : 0
                };
                obFile.obMessagDt = obMsgDt;
                AddInList(obMsgDt, strSide == "in");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddInList(JiveMessageDetails obMsgDt, bool needNotification)
        {
            lstAllMessageDt.Add(obMsgDt);
            if (IsInFilter(obMsgDt))
                lstMessageDt.Add(obMsgDt);
            if (needNotification)
            {
                lock (obLockNotification)
                    intTotalNotification++;
                evtUpdateNotification?.Invoke(this, obMsgDt);
            }
        }

        private bool IsInFilter(JiveMessageDetails obMsgDt)
        {
            if (obFilterMember == null || obFilterMember.id == "none")
                return true;
            string strTo = obMsgDt.obMessage != null ? obMsgDt.obMessage.to : (obMsgDt.obFileDetails != null ? obMsgDt.obFileDetails.to : "");
            string strFrom = obMsgDt.obMessage != null ? obMsgDt.obMessage.connectionid : (obMsgDt.obFileDetails != null ? obMsgDt.obFileDetails.connectionid : "");
            return strTo == obFilterMember.id || strFrom == obFilterMember.id;
        }

        /// <summary>
        /// shows the messages with the member (all for "All")
        /// </summary>
        public void FilterMessage(PeerSessionMemberData obMember, Dispatcher dispatcher)
        {
            try
            {
                obFilterMember = obMember;
                dispatcher.Invoke(new Action(() =>
                {
                    lstMessageDt.Clear();
                    foreach (JiveMessageDetails obMsgDt in lstAllMessageDt.Where(IsInFilter))
                        lstMessageDt.Add(obMsgDt);
                    if (obMember != null)
                        obMember.notificationcount = 0;
                    evtUpdateMemberNotification?.Invoke(this, client.lstPeerSessionMembers.Sum(k => k.notificationcount));
                    evtFilterDone?.Invoke(this, EventArgs.Empty);
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// keeps the text until the member acks it; sent again every 5 s, 5 times at most
        /// </summary>
        public void AddMessageinQueue(AcknowledgementData obAckDt, PeerSessionMemberData obMember)
        {
            try
            {
                lock (obLockQueue)
                {
                    lstQueue.Add(new KeyValuePair<PeerSessionMemberData, AcknowledgementData>(obMember, obAckDt));
                    if (tdQueue != null && tdQueue.IsAlive)
                        return;
                    tdQueue = new Thread(ResendQueue) { IsBackground = true };
                    tdQueue.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ResendQueue()
        {
            while (!client.isClosingMeeting)
            {
                client.Sleep(5000);
                List<KeyValuePair<PeerSessionMemberData, AcknowledgementData>> lstResend;
                lock (obLockQueue)
                {
                    lstQueue.RemoveAll(k => k.Value.obMessageDetails == null || k.Value.obMessageDetails.attempt >= 5);
                    if (lstQueue.Count == 0)
                        return;
                    lstResend = lstQueue.ToList();
                }
                if (obPauseEvent != null)
                    obPauseEvent.WaitOne();
                foreach (KeyValuePair<PeerSessionMemberData, AcknowledgementData> obItem in lstResend)
                {
                    obItem.Value.obMessageDetails.attempt++;
                    client.SendTextThroughServerUDP(obItem.Value.obMessageDetails, obItem.Key, "text");
                }
            }
        }

        /// <summary>
        /// acktext of a member: the text is delivered
        /// </summary>
        public void GotTextMessage(string strMessageId, PeerSessionMemberData obMember)
        {
            try
            {
                lock (obLockQueue)
                    lstQueue.RemoveAll(k => k.Key.id == obMember.id && k.Value.obMessageDetails != null && k.Value.obMessageDetails.id == strMessageId);
                JiveMessageDetails obMsgDt = lstAllMessageDt.LastOrDefault(k => k.id == strMessageId && k.fl != "Yes");
                if (obMsgDt != null)
                    obMsgDt.intMsgStatus = (int)JiveGlobals.ChatMsgStatus.SENT;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// demo app: answers a text with one of its own
        /// </summary>
        public void DemoChatStart()
        {
            evtSendDemoMessages?.Invoke(this, "Hello from " + JiveLibData.strDisplayAppName + " at " + DateTime.Now.ToString("HH:mm"));
        }

        /// <summary>
        /// a notification in the chat that the meeting was idle
        /// </summary>
        public void AddNotificationForIdle()
        {
            try
            {
                client.dispatcher.Invoke(new Action(() =>
                {
                    AddInList(new JiveMessageDetails() { id = DateTime.Now.Ticks.ToString(), fl = "No", io = "in", tx = "No message since " + (client.idleNotifyTime / 60) + " minutes.", dt = DateTime.Now.ToString("HH:mm"), intMsgStatus = (int)JiveGlobals.ChatMsgStatus.SENT }, true);
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    #endregion

    #region Screen Sending Logic

    /// <summary>
    /// sends the own screen while sharing: each frame compressed, cut in blocks ('1' first block with the count, '2' the next ones), '0' at stop
    /// </summary>
    public class ScreenSendingLogic
    {
        public static bool isScreenSharing = false;
        public int intScreenRefreshCount = 1;
        public event EventHandler<bool> evtStartMeeting;
        public event EventHandler<byte[]> evtDisplayScreen;

        private const int intBlockSize = 8000;
        private JiveLogic client;
        private Thread tdScreen = null;

        public ScreenSendingLogic(JiveLogic client)
        {
            this.client = client;
        }

        public static void NullEvent()
        {
            isScreenSharing = false;
        }

        public void NullEvent1()
        {
            StopSendingScreen();
            evtStartMeeting = null;
            evtDisplayScreen = null;
        }

        public void StartScreenShare(Dispatcher dispatcher)
        {
            try
            {
                if (tdScreen != null && tdScreen.IsAlive)
                    return;
                isScreenSharing = true;
                evtStartMeeting?.Invoke(client.strPeerSessionId, true);
                tdScreen = new Thread(() =>
                {
                    while (isScreenSharing && client.isScreenShareSending && !client.isClosingMeeting)
                    {
                        byte[] bytes = client.obScreenShot.Capture();
                        if (bytes != null)
                        {
                            evtDisplayScreen?.Invoke(this, client.obScreenShot.Decompress(bytes));
                            foreach (byte[] data in GetBlocks(bytes))
                                client.SendScreenThroughServerUDP(client.needScreenEncription ? EncryptDecrypt.Encrypt(data, client.strPeerSessionKey) : data);
                        }
                        client.Sleep(Math.Max(100, client.ScreenInterval > 0 ? client.ScreenInterval : 1000 / Math.Max(1, intScreenRefreshCount)));
                    }
                });
                tdScreen.IsBackground = true;
                tdScreen.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// the packets of one frame: type, '0', initiator index (4 bytes), block count or index (4 bytes), data
        /// </summary>
        public static List<byte[]> GetBlocks(byte[] bytes)
        {
            List<byte[]> lstBlocks = new List<byte[]>();
            int intCount = (bytes.Length + intBlockSize - 1) / intBlockSize;
            for (int i = 0; i < intCount; i++)
            {
                int intLength = Math.Min(intBlockSize, bytes.Length - i * intBlockSize);
                byte[] data = new byte[10 + intLength];
                data[0] = (byte)(i == 0 ? '1' : '2');
                data[1] = (byte)'0';
                BitConverter.GetBytes(0).CopyTo(data, 2);
                BitConverter.GetBytes(i == 0 ? intCount : i).CopyTo(data, 6);
                Array.Copy(bytes, i * intBlockSize, data, 10, intLength);
                lstBlocks.Add(data);
            }
            return lstBlocks;
        }

        public void StopSendingScreen()
        {
            try
            {
                isScreenSharing = false;
                byte[] data = new byte[10];
                data[0] = (byte)'0';
                data[1] = (byte)'0';
                client.SendScreenThroughServerUDP(client.needScreenEncription ? EncryptDecrypt.Encrypt(data, client.strPeerSessionKey) : data);
                evtStartMeeting?.Invoke(client.strPeerSessionId, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    #endregion

    #region File Sending Logic

    /// <summary>
    /// files sent in the meeting: listed at once, uploaded through the "newfile" API, then announced to the receivers
    /// </summary>
    public class FileSendingLogic
    {
        /// <summary>largest file sent through the API, in bytes (100 MB)</summary>
        public int intMaxFileUploadAPI = 100 * 1024 * 1024;
        public event EventHandler<string> evtUpdate;
        public event EventHandler<file> evtAddFile;

        private JiveLogic client;
        private FileSendingLogicThroughAPI obFileSendingLogicThroughAPI;

        public FileSendingLogic(JiveLogic client, Dispatcher dispatcher)
        {
            this.client = client;
            obFileSendingLogicThroughAPI = new FileSendingLogicThroughAPI(client, dispatcher, client.obPauseEvent);
            client.OnRecAPIFileDtAck += Client_OnRecAPIFileDtAck;
        }

        private void Client_OnRecAPIFileDtAck(object sender, string e)
        {
            obFileSendingLogicThroughAPI.GotFileDetails(e, sender as PeerSessionMemberData);
        }

        public void NullEvent()
        {
            if (client != null)
                client.OnRecAPIFileDtAck -= Client_OnRecAPIFileDtAck;
            obFileSendingLogicThroughAPI.NullEvent();
            evtUpdate = null;
            evtAddFile = null;
        }

        public void AddFileinQueue(string strFilePath, List<PeerSessionMemberData> lstReceivers, Dispatcher dispatcher, string strTo, string strToName, string strToType, bool isResend)
        {
            try
            {
                FileInfo obInfo = new FileInfo(strFilePath);
                if (!obInfo.Exists)
                    return;
                if (obInfo.Length > intMaxFileUploadAPI)
                {
                    evtUpdate?.Invoke(this, "File size must be less than " + intMaxFileUploadAPI / 1024 / 1024 + " MB.");
                    return;
                }
                file obFile = new file()
                {
                    path = strFilePath,
                    lstFileProgress = lstReceivers.Select(k => new FileProgress() { peerSessionMember = k }).ToList(),
                    obFileDetails = new filedetails()
                    {
                        id = client.obOwnDetails.id + DateTime.Now.Ticks,
                        meetingid = client.strPeerSessionId,
                        connectionid = client.obOwnDetails.id,
                        name = obInfo.Name,
                        size = obInfo.Length.ToString(),
                        type = JiveLibCommonFunction.GetInstance().GetFileType(obInfo.Extension),
                        time = DateTime.UtcNow.ToString("dd-MM-yyyy HH:mm"),
                        from = client.obOwnDetails.name,
                        fromtype = client.obOwnDetails.type,
                        to = strTo,
                        toname = strToName,
                        totype = strToType,
                        filesendtype = "out",
                        attempt = 0
                    }
                };
                evtAddFile?.Invoke(this, obFile);
                obFileSendingLogicThroughAPI.AddInQueue(obFile);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    #endregion
}
