namespace Cases.Library
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Cases.Library.ParsingClass;

    /// <summary>A case: a row of the cases list, and the reply of "case" (with its members and groups).</summary>
    public class CaseVisualPanelData : INotifyPropertyChanged
    {
        private string _name, _description, _scheduled, _displayscheduled, _datastatus, _queuestatus;
        private bool _blBold, _blSelect, _blSelectColor, _blContextMenu;

        public int status { get; set; }
        public string id { get; set; }
        public string verify { get; set; }
        public string messageid { get; set; }
        public string name { get { return _name; } set { _name = value; OnPropertyChanged("name"); } }
        public string description { get { return _description; } set { _description = value; OnPropertyChanged("description"); } }
        public string created { get; set; }
        public string updated { get; set; }
        public string community { get; set; }
        public string member { get; set; }
        public string scheduled { get { return _scheduled; } set { _scheduled = value; OnPropertyChanged("scheduled"); } }
        public string displayscheduled { get { return _displayscheduled; } set { _displayscheduled = value; OnPropertyChanged("displayscheduled"); } }
        public string datastatus { get { return _datastatus; } set { _datastatus = value; OnPropertyChanged("datastatus"); } }
        public string queuestatus { get { return _queuestatus; } set { _queuestatus = value; OnPropertyChanged("queuestatus"); } }
        public bool blMetaColor { get; set; }
        public bool blContextMenu { get { return _blContextMenu; } set { _blContextMenu = value; OnPropertyChanged("blContextMenu"); } }
        public bool blBold { get { return _blBold; } set { _blBold = value; OnPropertyChanged("blBold"); } }
        public bool blSelect { get { return _blSelect; } set { _blSelect = value; OnPropertyChanged("blSelect"); } }
        public bool blSelectColor { get { return _blSelectColor; } set { _blSelectColor = value; OnPropertyChanged("blSelectColor"); } }
        public List<CaseMemberData> members { get; set; }
        public List<CaseMemberData> groups { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string strName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strName));
        }
    }

    /// <summary>Reply of "cases".</summary>
    public class CasesParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<CaseVisualPanelData> list { get; set; }
    }
}
