using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TimeVisualList1.Library
{
    /// <summary>
    /// One time entry of the times list (also the list's header row, isHeader); "from" / "to" are HH:mm, duration HH:mm.
    /// </summary>
    public class TimeVisualPanelData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _id;
        public string id { get { return _id; } set { _id = value; OnPropertyChanged(); } }

        private string _name;
        public string name { get { return _name; } set { _name = value; OnPropertyChanged(); } }

        private string _description;
        public string description { get { return _description; } set { _description = value; OnPropertyChanged(); } }

        private string _date;
        public string date { get { return _date; } set { _date = value; OnPropertyChanged(); } }

        private string _displaydate;
        public string displaydate { get { return _displaydate; } set { _displaydate = value; OnPropertyChanged(); } }

        private string _from;
        public string from { get { return _from; } set { _from = value; OnPropertyChanged(); } }

        private string _to;
        public string to { get { return _to; } set { _to = value; OnPropertyChanged(); } }

        private string _duration;
        public string duration { get { return _duration; } set { _duration = value; OnPropertyChanged(); } }

        private string _oldduration;
        public string oldduration { get { return _oldduration; } set { _oldduration = value; OnPropertyChanged(); } }

        private string _account;
        public string account { get { return _account; } set { _account = value; OnPropertyChanged(); } }

        private string _accountname;
        public string accountname { get { return _accountname; } set { _accountname = value; OnPropertyChanged(); } }

        private string _community;
        public string community { get { return _community; } set { _community = value; OnPropertyChanged(); } }

        private string _verify;
        public string verify { get { return _verify; } set { _verify = value; OnPropertyChanged(); } }

        private string _queuestatus;
        public string queuestatus { get { return _queuestatus; } set { _queuestatus = value; OnPropertyChanged(); } }

        private string _datastatus;
        public string datastatus { get { return _datastatus; } set { _datastatus = value; OnPropertyChanged(); } }

        private bool _blSelect;
        public bool blSelect { get { return _blSelect; } set { _blSelect = value; OnPropertyChanged(); } }

        private bool _blSelectColor;
        public bool blSelectColor { get { return _blSelectColor; } set { _blSelectColor = value; OnPropertyChanged(); } }

        private bool _blBold;
        public bool blBold { get { return _blBold; } set { _blBold = value; OnPropertyChanged(); } }

        private bool _blContextMenu;
        public bool blContextMenu { get { return _blContextMenu; } set { _blContextMenu = value; OnPropertyChanged(); } }

        private bool _isHeader;
        public bool isHeader { get { return _isHeader; } set { _isHeader = value; OnPropertyChanged(); } }

        private void OnPropertyChanged([CallerMemberName] string strProperty = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strProperty));
        }
    }
}
