/*
 * Pairs an integer status and a message string with an id string.
 */
namespace TelmeRel.CustomControl.Schedules.Library
{
    public class AddScheduleStatus
    {
        public int status { get; set; }
        public string messages { get; set; }
        public string id { get; set; }
    }
}
