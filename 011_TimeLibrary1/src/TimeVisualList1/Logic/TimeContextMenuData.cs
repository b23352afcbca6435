/*
 * A single context-menu entry: id, name, an alternative name, and two flags set through the
 * constructor. The blIntenetEnable argument is stored in blInternetEnable.
 */
namespace TimeVisualList1.Logic
{
    public class TimeContextMenuData
    {
        public string id { get; set; }
        public string name { get; set; }
        public string replacename { get; set; }
        public bool blInternetEnable { get; set; }
        public bool blReplaceEnable { get; set; }

        public TimeContextMenuData(string id, string name,string replacename, bool blIntenetEnable, bool blReplaceEnable)
        {
            this.id = id;
            this.name = name;
            this.replacename = replacename;
            this.blInternetEnable = blIntenetEnable;
            this.blReplaceEnable= blReplaceEnable;
        }
    }
}
