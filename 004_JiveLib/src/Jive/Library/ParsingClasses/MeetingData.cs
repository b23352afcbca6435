/*
 * Plain data shapes for a meeting and its members, each value held as an unvalidated
 * auto-property, with MeetingData nesting its members in list.
 */
using System.Collections.Generic;

namespace JiveLib.Jive.Library.ParsingClasses
{
    /*
         These class are intended to represent the object which  we use in the entire project
    */

  public class MeetingMemberData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string type { get; set; }
        public string created { get; set; }
        public string datastatus { get; set; }
    }
  public class MeetingData
    {
        /// <summary>
        /// Only status and volume are numbers. Date, time, duration and connectport are kept as
        /// strings that callers must parse.
        /// </summary>
        public int status { get; set; }
        public string messages { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string number { get; set; }
        public string date { get; set; }
        public string time { get; set; }
        public string password { get; set; }
        public string duration { get; set; }
        public string connect { get; set; }
        public string connectport { get; set; }
        public string key { get; set; }
        public string created { get; set; }
        public string datastatus { get; set; }
        public int volume { get; set; }
        /// <summary>
        /// This list is null until assigned, so readers must check it before iterating.
        /// </summary>
        public List<MeetingMemberData> list { get; set; }
    }
}
