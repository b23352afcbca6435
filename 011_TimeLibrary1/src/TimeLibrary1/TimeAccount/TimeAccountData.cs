using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TimeLibrary1.TimeAccount
{
    /// <summary>
    /// One time account (list row of "timeaccounts", reply of "timeaccount").
    /// </summary>
    public class TimeAccountData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int status { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string group { get; set; }
        public string groupname { get; set; }
        public string verify { get; set; }
        public string author { get; set; }
        public string created { get; set; }
        public string createddate { get; set; }
        public string updated { get; set; }
        public string updateddate { get; set; }
        public double dbTimeAccountItemWidth { get; set; }

        private string _queuestatus, _datastatus;
        private bool _blSelect;
        private object _scbBackground, _scbBorder;
        public string queuestatus { get { return _queuestatus; } set { _queuestatus = value; OnPropertyChanged(); } }
        public string datastatus { get { return _datastatus; } set { _datastatus = value; OnPropertyChanged(); } }
        public bool blSelect { get { return _blSelect; } set { _blSelect = value; OnPropertyChanged(); } }
        /// <summary>Brushes of the tile (SolidColorBrush; typed object so that the logic loads without PresentationCore).</summary>
        public object scbBackground { get { return _scbBackground; } set { _scbBackground = value; OnPropertyChanged(); } }
        public object scbBorder { get { return _scbBorder; } set { _scbBorder = value; OnPropertyChanged(); } }

        private void OnPropertyChanged([CallerMemberName] string strProperty = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strProperty));
        }
    }

    /// <summary>
    /// Reply of the "timeaccounts" API.
    /// </summary>
    public class TimeAccountsParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<TimeAccountData> list { get; set; }
    }
}

namespace TimeLibrary1.TimeAccount
{
    /// <summary>
    /// A time account type (list of SelectedTimeAccount).
    /// </summary>
    public class TimeAccounttype
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
