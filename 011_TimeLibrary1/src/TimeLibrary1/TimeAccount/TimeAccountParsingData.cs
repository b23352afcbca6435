using System.Collections.Generic;

namespace TimeLibrary1.TimeAccount
{
    //Data class for timeaccounttypes which is then passed
    //for filter panel section

    class ClsTypeData
        {
            /// <summary>
            /// id becomes the filter entry id; name also chooses the icon, lower-cased plus ".png".
            /// </summary>
            public string id { get; set; }
            public string name { get; set; }
        }

    //Data class for parsing the timeaccount type result
    class ClsTypeParsing
    {
        /// <summary>
        /// Only status 1 is taken as success; list is read only then.
        /// </summary>
        public int status { get; set; }
        public string messages { get; set; }
        public int volume { get; set; }
        public List<ClsTypeData> list { get; set; }
    }
}
