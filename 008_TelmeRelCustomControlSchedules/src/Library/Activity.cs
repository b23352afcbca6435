/*
 * Holds one activity record as a plain mutable data object. Nearly every field, dates and times
 * included, is a string, with a few flags as bool and one download count as int. No property
 * converts or checks its value.
 */
using System;

namespace TelmeRel.CustomControl.Schedules.Library
{
    /// <summary>
    /// Runtime serializers that honour this attribute can copy the whole object, so every property
    /// type must stay serializable.
    /// </summary>
    [Serializable]
    public class Activity
    {
        public string id { get; set; }
        public string itemref { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string date { get; set; }
        public string dated { get; set; }
        public string time { get; set; }
        public string duration { get; set; }
        public string activitytype { get; set; }
        public string activitytypeid { get; set; }
        public string group { get; set; }
        public string groupid { get; set; }
        public string created { get; set; }
        public string updated { get; set; }
        public string datastatus { get; set; }
        public string verify { get; set; }
        public bool checkfilter { get; set; }
        public int intDownloaded { get; set; }
        public Boolean isPin { get; set; }
        public Boolean isDateChanged { get; set; }
        public string strQueueStatus { get; set; }
        public string strQueueOperation { get; set; }
    }
}
