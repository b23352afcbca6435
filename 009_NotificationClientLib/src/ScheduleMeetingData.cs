/*
 * Carries the details of a scheduled meeting as plain properties. All of them are strings,
 * including date, time, duration and connect port, so any conversion to numbers or times happens
 * outside this class; the Serializable attribute marks the type for runtime serialization.
 */
namespace NotificationClientLib
{
    using System;

    [Serializable]
    public class ScheduleMeetingData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string password { get; set; }
        public string date { get; set; }
        public string time { get; set; }
        public string duration { get; set; }
        public string key { get; set; }
        public string number { get; set; }
        public string connectionid { get; set; }
        public string membername { get; set; }
        public string memberid { get; set; }
        public string connectip { get; set; }
        public string connectport { get; set; }
        public string deviceid { get; set; }
        public ScheduleMeetingData()
        {
        }
    }
}
