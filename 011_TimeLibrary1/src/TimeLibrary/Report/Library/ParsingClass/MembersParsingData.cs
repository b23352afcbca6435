/*
 * Data shapes for a parsed response: an integer status, a message string, and a list of id and
 * name pairs, both held as strings.
 */
using System.Collections.Generic;

namespace TimeLibrary.Report.Library.ParsingClass
{
    public class MembersParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<IdNameClass> list { get; set; }
    }

    public class IdNameClass
    {
        public string id{ get; set; }
        public string name { get; set; }
    }
}
