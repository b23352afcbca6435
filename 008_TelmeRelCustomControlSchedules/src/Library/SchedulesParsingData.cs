/*
 * Bundles a status, message, year range, month and volume with a list of Activity records. None of
 * these values are checked here.
 */
using System.Collections.Generic;

namespace TelmeRel.CustomControl.Schedules.Library
{
    internal class SchedulesParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public int yearfrom { get; set; }
        public int yearto { get; set; }
        /// <summary>
        /// The month is a string, while both years are integers.
        /// </summary>
        public string month { get; set; }
        public int volume { get; set; }
        public List<Activity> list { get; set; }
    }
}
