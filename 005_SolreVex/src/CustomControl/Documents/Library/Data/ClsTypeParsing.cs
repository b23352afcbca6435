using System.Collections.Generic;

namespace SolreVex.CustomControl.Documents.Library.Data
{
    /// <summary>Reply of the types API.</summary>
    public class ClsTypeParsing
    {
        public int status { get; set; }
        public List<ClsTypeData> types { get; set; }
    }

    public class ClsTypeData
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}

namespace Groups
{
    /// <summary>Reply of the groups API.</summary>
    public class GroupsParsingData
    {
        public int status { get; set; }
        public List<group> list { get; set; }
    }

    public class group
    {
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>Directory of the group's files.</summary>
        public string directory { get; set; }
    }
}
