namespace DialogueVisualList
{
    /// <summary>
    /// Plain data for one context-menu entry. The two flags are set once per entry and are left for
    /// callers to read.
    /// </summary>
    public class DialogueContextMenuData
    {
        /// <summary>Id field of data</summary>
        public string id { get; set; }

        /// <summary>Name field of data</summary>
        public string name { get; set; }

        /// <summary>Name field of data for local db</summary>
        public string replacename { get; set; }

        /// <summary>Proactive link Present / Notpresent to enable intenet link for proactive insights</summary>
        public bool blInternetEnable { get; set; }

        /// <summary>Enable / Disable link for data fields which can be replaced such as keyterm/topics/tasks/cases</summary>
        public bool blReplaceEnable { get; set; }

        /// <summary>Constructor for DialogueContextMenuData class</summary>
        /// <param name="id">id of data</param>
        /// <param name="name">name of data</param>
        /// <param name="replacename">name of data for local db</param>
        /// <param name="blIntenetEnable">link present/notpresent</param>
        /// <param name="blReplaceEnable">link present/notpresent</param>
        public DialogueContextMenuData(string id, string name, string replacename, bool blIntenetEnable, bool blReplaceEnable)
        {
            // The id is stored as given. Null and empty values are kept without any check.
            this.id = id;
            this.name = name;
            this.replacename = replacename;
            // The parameter is spelled blIntenetEnable, but it fills the property
            // blInternetEnable.
            this.blInternetEnable = blIntenetEnable;
            this.blReplaceEnable = blReplaceEnable;
        }
    }
}
