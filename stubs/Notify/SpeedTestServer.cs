// Stand-in for the product's UDP speed-test server, which can't be had here. On its control port it answers
// "startspeedtest$<id>" with "speedtestport$<id>$<port>" and opens that test port; there it echoes the client's
// 1-byte pings until the upload burst ({1,1,1,1}, data, end marker) arrives, times it and replies the
// "uploadspeed" notifydata (longer than 200 bytes), sends the download burst when the client asks ({0,0}),
// and closes the test port on "stopspeedtest$<id>". The program's Main starts both stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Notify
{
    public class SpeedTestServer : IDisposable
    {
        #region Fields

        private UdpClient obControl = null;
        private readonly Dictionary<string, UdpClient> dicTests = new Dictionary<string, UdpClient>();

        public string strHost { get; private set; }
        public int intPort { get; private set; }

        #endregion

        #region Start and stop

        public static SpeedTestServer Start(int intPort = 0, string strHost = "127.0.0.1")
        {
            SpeedTestServer obServer = new SpeedTestServer() { strHost = strHost };
            obServer.obControl = new UdpClient(new IPEndPoint(IPAddress.Parse(strHost), intPort));
            obServer.intPort = ((IPEndPoint)obServer.obControl.Client.LocalEndPoint).Port;
            new Thread(obServer.ControlLoop) { IsBackground = true, Name = "SpeedTestStandIn" }.Start();
            return obServer;
        }

        public void Dispose()
        {
            try
            {
                obControl.Close();
                lock (dicTests)
                    foreach (UdpClient obTest in dicTests.Values)
                        obTest.Close();
            }
            catch (Exception) { }
        }

        #endregion

        #region Control port

        private void ControlLoop()
        {
            while (true)
            {
                IPEndPoint obFrom = new IPEndPoint(IPAddress.Any, 0);
                string[] arrParts;
                try
                {
                    arrParts = Encoding.UTF8.GetString(obControl.Receive(ref obFrom)).TrimStart('\uFEFF').Split('$');
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    if (obControl.Client == null)
                        return;
                    continue;
                }
                if (arrParts.Length < 2)
                    continue;
                if (arrParts[0] == "startspeedtest")
                {
                    UdpClient obTest = new UdpClient(new IPEndPoint(IPAddress.Parse(strHost), 0));
                    lock (dicTests)
                        dicTests[arrParts[1]] = obTest;
                    new Thread(() => TestLoop(obTest)) { IsBackground = true }.Start();
                    byte[] arrReply = Encoding.UTF8.GetBytes("speedtestport$" + arrParts[1] + "$" + ((IPEndPoint)obTest.Client.LocalEndPoint).Port);
                    obControl.Send(arrReply, arrReply.Length, obFrom);
                }
                else if (arrParts[0] == "stopspeedtest")
                {
                    lock (dicTests)
                    {
                        UdpClient obTest;
                        if (dicTests.TryGetValue(arrParts[1], out obTest))
                        {
                            dicTests.Remove(arrParts[1]);
                            obTest.Close();
                        }
                    }
                }
            }
        }

        #endregion

        #region Test port

        /// <summary>One test: pings are echoed until the first upload starts; {0,0} asks for the download burst.</summary>
        private void TestLoop(UdpClient obTest)
        {
            bool blUpload = false, blStarted = false;
            long lgBytes = 0;
            DateTime dtStart = DateTime.UtcNow;
            while (true)
            {
                IPEndPoint obFrom = new IPEndPoint(IPAddress.Any, 0);
                byte[] arrData;
                try
                {
                    arrData = obTest.Receive(ref obFrom);
                }
                catch (Exception)
                {
                    if (obTest.Client == null)
                        return;
                    continue;
                }
                try
                {
                    if (arrData.Length == 4 && arrData[0] == 1)
                    {
                        blUpload = blStarted = true;
                        lgBytes = 4;
                        dtStart = DateTime.UtcNow;
                    }
                    else if (blUpload && arrData.Length == 4)
                    {
                        blUpload = false;
                        lgBytes += 4;
                        long lgMs = Math.Max(1, (long)(DateTime.UtcNow - dtStart).TotalMilliseconds);
                        Dictionary<string, object> dicSpeed = new[] { "action", "memberid", "memberjiveid", "type", "data", "otherdata", "message", "wait", "deviceid", "senderdeviceid",
                            "devicename", "devicetype", "appid", "appname", "appstatus", "status", "sendermemberid", "meetingid" }.ToDictionary(k => k, k => (object)null);
                        dicSpeed["action"] = "uploadspeed";
                        dicSpeed["data"] = lgBytes.ToString();
                        dicSpeed["message"] = lgMs.ToString();
                        Send(obTest, obFrom, Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(new Dictionary<string, object>() { { "notifydata", dicSpeed } })));
                    }
                    else if (blUpload)
                        lgBytes += arrData.Length;
                    else if (arrData.Length == 2)
                    {
                        Send(obTest, obFrom, new byte[] { 1, 1, 1, 1 });
                        byte[] arrChunk = Enumerable.Repeat((byte)2, 127).ToArray();
                        for (int i = 0; i < 200; i++)
                            Send(obTest, obFrom, arrChunk);
                        Send(obTest, obFrom, new byte[] { 0, 0, 0, 0 });
                    }
                    else if (arrData.Length == 1 && !blStarted)
                        Send(obTest, obFrom, arrData);
                }
                catch (Exception exc)
                {
                    Console.WriteLine("Speed-test stand-in: " + exc.Message);
                }
            }
        }

        private static void Send(UdpClient obTest, IPEndPoint obTo, byte[] arrData)
        {
            obTest.Send(arrData, arrData.Length, obTo);
        }

        #endregion

        #region Program

        /// <summary>Notify.exe [notifyPort=8091] [speedTestPort=8093] [host=127.0.0.1]</summary>
        public static void Main(string[] arrArgs)
        {
            string strHost = arrArgs.Length > 2 ? arrArgs[2] : "127.0.0.1";
            using (NotifyServer obNotify = NotifyServer.Start(arrArgs.Length > 0 ? int.Parse(arrArgs[0]) : 8091, strHost))
            using (SpeedTestServer obSpeed = Start(arrArgs.Length > 1 ? int.Parse(arrArgs[1]) : 8093, strHost))
            {
                Console.WriteLine("Notification stand-in at " + strHost + ":" + obNotify.intPort + ", speed-test stand-in at " + strHost + ":" + obSpeed.intPort + "; Ctrl+C ends them");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        #endregion
    }
}
