/*
 * A plain property bag for one time account: an integer status, text fields, and a list of account
 * types, with no logic of its own.
 */
using System.Collections.Generic;

namespace TimeLibrary1.TimeAccount
{
    class SelectedTimeAccount
    {
        /// <summary>
        /// Only the status is an integer; every other scalar field here is a string.
        /// </summary>
        public int status { get; set; }
        public string messages { get; set; }
        public string number { get; set; }
        public string url { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string category { get; set; }
        public string categoryname { get; set; }
        public string logo { get; set; }
        public string created { get; set; }
        public string datastatus { get; set; }
        public string invitations { get; set; }
        public string requests { get; set; }
        public string restrictions { get; set; }
        public string settings { get; set; }
        /// <summary>
        /// This has no initializer, so it stays null until it is assigned.
        /// </summary>
        public List<TimeAccounttype> timeaccounttypes { get; set; }

    }
}
