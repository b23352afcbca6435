/*
 * Holds the parsed reply of the community categories request. ClsCategoryParsing carries status,
 * messages, volume and a list of ClsCategoryData id/name pairs, which CommunitiesLogic turns into
 * filter entries when status is 1.
 */
namespace Dialogue.CustomControl.Communities
{
    using System.Collections.Generic;

    internal class ClsCategoryData
    {
        public string id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string name
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Category Parsing
    /// </summary>
    internal class ClsCategoryParsing
    {
        public int status { get; set; }
        public string messages { get; set; }
        public int volume { get; set; }
        public List<ClsCategoryData> list { get; set; }
    }
}
