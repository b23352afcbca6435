/*
 * Holds one context menu entry for the case list: an id, a name, a replacename and the flags
 * blInternetEnable and blReplaceEnable, all settable after construction.
 */
namespace Cases.Logic
{
    public class CaseContextMenuData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string replacename { get; set; }
        public bool blInternetEnable { get; set; }
        public bool blReplaceEnable { get; set; }

        public CaseContextMenuData(string id, string name, string replacename, bool blIntenetEnable, bool blReplaceEnable)
        {
            this.id = id;
            this.name = name;
            this.replacename = replacename;
            this.blInternetEnable = blIntenetEnable;
            this.blReplaceEnable = blReplaceEnable;
        }
    }
}
