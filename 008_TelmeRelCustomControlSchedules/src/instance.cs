/*
 * Declares four internal delegate types for schedule callbacks: three return nothing and take a
 * flag, while one maps schedule details to an activity.
 */
using TelmeRel.CustomControl.Schedules.Library;
using SharedLib.Library;

namespace TelmeRel.CustomControl.Schedules
{
    internal delegate void delUpdateCheck(ScheduleDetails obScheduleDetails, bool blPer);
    internal delegate void delUpdateStatus(Activity obSchedule, bool blPer);
    internal delegate Activity delGetSchedule(ScheduleDetails obScheduleDetails);
    /// <summary>
    /// Receives the status flag together with both the details and the activity.
    /// </summary>
    internal delegate void delUpdateUIAfterDelete(bool blStatus, ScheduleDetails obScheduleDetails, Activity obSchedule);

}
