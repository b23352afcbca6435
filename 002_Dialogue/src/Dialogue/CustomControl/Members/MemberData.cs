using System.Collections.Generic;
using System.ComponentModel;

namespace Dialogue.CustomControl.Members
{
    /// <summary>
    /// A member of a community (API communitymembers): type is owner, admin or member.
    /// </summary>
    public class MemberData : INotifyPropertyChanged
    {
        private string _type, _queuestatus;

        public string id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string availability { get; set; }
        public string community { get; set; }
        public string type { get { return _type; } set { _type = value; OnPropertyChanged("type"); } }
        public string queuestatus { get { return _queuestatus; } set { _queuestatus = value; OnPropertyChanged("queuestatus"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string strName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strName));
        }
    }

    public class MembersParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<MemberData> list { get; set; }
    }
}
