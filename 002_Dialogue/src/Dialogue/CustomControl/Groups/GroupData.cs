namespace Dialogue.CustomControl.Groups
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>A group of a community: a row of the groups list and the reply of "group".</summary>
    public class GroupData : INotifyPropertyChanged
    {
        private string _name, _description, _datastatus, _queuestatus;
        private bool _blSelect;
        private object _scbBackground, _scbBorder;

        public int status { get; set; }
        public string id { get; set; }
        public string verify { get; set; }
        public string community { get; set; }
        public string type { get; set; }
        public string name { get { return _name; } set { _name = value; OnPropertyChanged("name"); } }
        public string description { get { return _description; } set { _description = value; OnPropertyChanged("description"); } }
        public string datastatus { get { return _datastatus; } set { _datastatus = value; OnPropertyChanged("datastatus"); } }
        public string queuestatus { get { return _queuestatus; } set { _queuestatus = value; OnPropertyChanged("queuestatus"); } }
        public double dbGroupItemWidth { get; set; }
        public bool blSelect { get { return _blSelect; } set { _blSelect = value; OnPropertyChanged("blSelect"); } }

        /// <summary>Brushes of the row (object: the data stays free of PresentationCore).</summary>
        public object scbBackground { get { return _scbBackground; } set { _scbBackground = value; OnPropertyChanged("scbBackground"); } }
        public object scbBorder { get { return _scbBorder; } set { _scbBorder = value; OnPropertyChanged("scbBorder"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string strName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strName));
        }
    }

    /// <summary>Reply of "groups".</summary>
    public class GroupsParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<GroupData> list { get; set; }
    }
}
