namespace TelmeRel.Library.ModelData
{
    /// <summary>
    /// Reply of the "activity" API.
    /// </summary>
    public class SelectedSchedule
    {
        public int status { get; set; }
        public string messages { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string date { get; set; }
        public string time { get; set; }
        public string duration { get; set; }
        public string activitystatus { get; set; }
        public string pin { get; set; }
        public string created { get; set; }
        public string updated { get; set; }
    }
}
