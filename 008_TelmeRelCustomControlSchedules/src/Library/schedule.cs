/*
 * Pairs a date string with a list of Activity records; the list starts null.
 */
using System;
using System.Collections.Generic;

namespace TelmeRel.CustomControl.Schedules.Library
{
    [Serializable]
    public class schedule
    {
        public string strDate { get; set; }
        public List<Activity> lstDateActivity { get; set; }
    }
}
