using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Dialogue.Library;
using GalveLio.Data;
using GalveLio.Logic;
using TelleTra;

namespace Dialogue.CustomControl.SystemMonitor.Library.Logic
{
    /// <summary>
    /// Watches whether the member works at this computer while signed in: every dbIntervalSeconds it reads the time since
    /// the last keyboard/mouse input; after intIdleSeconds without input the status becomes "idle", on new input "active"
    /// again. Each change is sent to the server (API newmonitoring: status) through its own offline queue.
    /// </summary>
    public class SystemMonitoringLogic
    {
        #region Variables

        public ClsNonSingltionQueueLogic obClsNonSingltionQueueLogic;
        public string strStatus;
        private int intIdleSeconds;
        private System.Timers.Timer obTimer;

        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        #endregion

        #region Constructor

        /// <param name="blDeleteAfterSent">queue: drop an item once sent</param>
        /// <param name="isDirect">queue: post without the verify step</param>
        /// <param name="dbIntervalSeconds">how often the input is read</param>
        /// <param name="strStatus">the status at start ("active")</param>
        /// <param name="blSendOnStart">send the start status at once</param>
        /// <param name="blStart">start watching now (not while the workstation is locked)</param>
        /// <param name="intIdleSeconds">seconds without input before "idle"</param>
        public SystemMonitoringLogic(bool blDeleteAfterSent, bool isDirect, double dbIntervalSeconds, string strStatus, bool blSendOnStart, bool blStart, int intIdleSeconds)
        {
            this.strStatus = strStatus;
            this.intIdleSeconds = intIdleSeconds;
            string strQueueFolder = Path.Combine(DialogueCommonStaticData.strPathMemberIdFolder, "SystemMonitor");
            Directory.CreateDirectory(strQueueFolder);
            obClsNonSingltionQueueLogic = new ClsNonSingltionQueueLogic(strQueueFolder, DialogueCommonStaticData.strPathQueueUploadTempFolder, CytazaStaticData.strBaseAPIURL, blDeleteAfterSent, isDirect);
            obClsNonSingltionQueueLogic.updateSessionId(CytazaStaticData.obSessionStatus.strSessionStatus);
            obClsNonSingltionQueueLogic.StartQueue();

            obTimer = new System.Timers.Timer(dbIntervalSeconds * 1000);
            obTimer.Elapsed += ObTimer_Elapsed;
            if (blSendOnStart)
                AddStatusInQueue(strStatus);
            if (blStart)
                obTimer.Start();
        }

        #endregion

        #region Methods

        private void ObTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                LASTINPUTINFO obInfo = new LASTINPUTINFO();
                obInfo.cbSize = (uint)Marshal.SizeOf(obInfo);
                if (GetLastInputInfo(ref obInfo))
                    CheckActivity(((uint)Environment.TickCount - obInfo.dwTime) / 1000.0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the status from the seconds since the last input; a change is sent
        /// </summary>
        public void CheckActivity(double dbIdleSeconds)
        {
            try
            {
                string strNewStatus = dbIdleSeconds >= intIdleSeconds ? "idle" : "active";
                if (strNewStatus != strStatus)
                {
                    strStatus = strNewStatus;
                    AddStatusInQueue(strStatus);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The workstation is locked: the member is away ("idle") until RestartMonitoring
        /// </summary>
        public void PauseMonitoring()
        {
            try
            {
                obTimer.Stop();
                CheckActivity(intIdleSeconds);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The workstation is unlocked: the member is "active" and watched again
        /// </summary>
        public void RestartMonitoring()
        {
            try
            {
                CheckActivity(0);
                obTimer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddStatusInQueue(string strNewStatus)
        {
            string strVerify = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            ClsHeaderQueue header = new ClsHeaderQueue();
            header.strObjType = "monitoring";
            header.strObjectId = strVerify;
            header.strVerifyId = strVerify;
            header.strStatus = "queue";
            header.strApiName = "newmonitoring";
            header.strOperation = "add";
            header.objHashMapData = new Dictionary<string, string>() { { "status", strNewStatus }, { "verify", strVerify } };
            obClsNonSingltionQueueLogic.handleObject(header);
            obClsNonSingltionQueueLogic.StartQueue();
        }

        #endregion
    }
}
