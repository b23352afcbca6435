namespace Dialogue.CustomControl.Requests1
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>A request to join a community (reply of "newmemberrequests").</summary>
    public class RequestData : INotifyPropertyChanged
    {
        private string _datastatus;

        public string id { get; set; }
        /// <summary>The member who asks.</summary>
        public string member { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string created { get; set; }
        public string datastatus { get { return _datastatus; } set { _datastatus = value; OnPropertyChanged("datastatus"); } }
        public string queuestatus { get; set; }
        public double dbRequestItemWidth { get; set; }
        public bool blSelect { get; set; }

        /// <summary>Brushes of the row (object: the data stays free of PresentationCore).</summary>
        public object scbBackground { get; set; }
        public object scbBorder { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string strName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strName));
        }
    }

    /// <summary>Reply of "newmemberrequests".</summary>
    public class RequestsParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<RequestData> list { get; set; }
    }
}
