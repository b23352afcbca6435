using System;
using System.Collections.Generic;
using NotificationClientLib;

namespace Dialogue.CustomControl.Team.Logic
{
    /// <summary>
    /// The scheduled meetings the notification manager saved for this member (listed by ScheduleMeetingListUC);
    /// the sending queue of them is NotificationClientLib.ScheduleMeetingLogic.
    /// </summary>
    public class ScheduleLogic
    {
        public List<ScheduleMeetingData> lstScheduleMeeting = null;
        private object obLockScheduleMeeting = null;

        public ScheduleLogic()
        {
            lstScheduleMeeting = new List<ScheduleMeetingData>();
            obLockScheduleMeeting = new object();
        }

        /// <summary>
        /// Adds a saved meeting (replaces the one of the same id).
        /// </summary>
        public void AddScheduleMeeting(ScheduleMeetingData obScheduleMeeting)
        {
            lock (obLockScheduleMeeting)
            {
                try
                {
                    lstScheduleMeeting.RemoveAll(k => k.id == obScheduleMeeting.id);
                    lstScheduleMeeting.Add(obScheduleMeeting);
                }
                catch (Exception e) { Console.WriteLine(e.StackTrace); }
            }
        }

        public void RemoveScheduleMeeting(string strId)
        {
            lock (obLockScheduleMeeting)
            {
                try
                {
                    lstScheduleMeeting.RemoveAll(k => k.id == strId);
                }
                catch (Exception e) { Console.WriteLine(e.StackTrace); }
            }
        }

        /// <summary>
        /// The saved meeting of this id or meeting number (the number is what members join with), else null.
        /// </summary>
        public ScheduleMeetingData GetScheduleMeeting(string strId)
        {
            lock (obLockScheduleMeeting)
            {
                try
                {
                    return lstScheduleMeeting.Find(k => k.id == strId || k.number == strId);
                }
                catch (Exception e) { Console.WriteLine(e.StackTrace); }
            }
            return null;
        }
    }
}
