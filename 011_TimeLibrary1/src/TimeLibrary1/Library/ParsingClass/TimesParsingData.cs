/*
 * Holds one parsed result: a numeric status, message text, descriptive metadata strings such as
 * author and timestamps, and a list of TimeVisualPanelData items.
 */
using System.Collections.Generic;
using TimeVisualList1.Library;


namespace TimeLibrary1.Library.ParsingClass
{
    //Main data parsing class
    public class TimesParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string author { get; set; }
        public string created { get; set; }
        public string updated { get; set; }
        public string datastatus { get; set; }        
        /// <summary>
        /// Left null until assigned, so readers should check it before iterating.
        /// </summary>
        public List<TimeVisualPanelData> list { get; set; }
    }    
}
