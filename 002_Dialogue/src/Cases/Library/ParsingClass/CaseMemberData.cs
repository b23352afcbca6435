namespace Cases.Library.ParsingClass
{
    using System.ComponentModel;

    /// <summary>A member or group of a case (replies of "case" and "casemembers").</summary>
    public class CaseMemberData : INotifyPropertyChanged
    {
        private bool _blSelect;
        private object _scbBackground, _scbBorder;

        public string id { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string color { get; set; }
        public string queuestatus { get; set; }
        public string datastatus { get; set; }
        public string person { get; set; }
        public string group { get; set; }
        public double dbConversationMemberItemWidth { get; set; }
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
}
