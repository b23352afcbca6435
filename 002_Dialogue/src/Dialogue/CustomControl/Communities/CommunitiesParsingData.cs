namespace Dialogue.CustomControl.Communities
{
    using System.Collections.Generic;

    /// <summary>
    /// CommunitiesListData
    /// </summary>
    public class CommunitiesParsingData
    {
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public int status
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the messages.
        /// </summary>
        public string messages
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the list.
        /// </summary>
        public List<CommunityData> list
        {
            // Read only when status is 1; each item is marked live, sized and styled before being
            // added to the list.
            get;
            set;
        }
    }
}
