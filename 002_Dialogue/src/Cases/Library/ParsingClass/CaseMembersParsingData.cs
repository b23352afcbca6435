namespace Cases.Library.ParsingClass
{
    using System.Collections.Generic;

    /// <summary>Contains Member data.</summary>
    public class CaseMembersParsingData
    {
        /// <summary>Gets or sets the status.</summary>
        public int status { get; set; }

        /// <summary>Gets or sets the message.</summary>
        public string messages { get; set; }

        /// <summary>Gets or sets the community.</summary>
        public string community { get; set; }

        /// <summary>Gets or sets the name.</summary>
        public string name { get; set; }

        /// <summary>Gets or sets the description.</summary>
        public string description { get; set; }

        /// <summary>Gets or sets the status.</summary>
        public string datastatus { get; set; }

        /// <summary>Gets or sets the author.</summary>
        public string author { get; set; }

        /// <summary>Gets or sets the created time.</summary>
        public string created { get; set; }

        /// <summary>Gets or sets the Updated time.</summary>
        public string updated { get; set; }

        /// <summary>Gets or sets the list.</summary>
        public List<CaseMemberData> list { get; set; }
    }
}
