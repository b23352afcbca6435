namespace Dialogue.CustomControl.CommunityInvitations
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>An invitation a community sent (reply of "communityinvitations").</summary>
    public class CommunityInvitationData : INotifyPropertyChanged
    {
        private string _datastatus, _queuestatus;
        private bool _blSelect;

        public string id { get; set; }
        public string community { get; set; }
        /// <summary>The invited email.</summary>
        public string name { get; set; }
        public string description { get; set; }
        public string created { get; set; }
        public string datastatus { get { return _datastatus; } set { _datastatus = value; OnPropertyChanged("datastatus"); } }
        public string queuestatus { get { return _queuestatus; } set { _queuestatus = value; OnPropertyChanged("queuestatus"); } }
        public bool blSelect { get { return _blSelect; } set { _blSelect = value; OnPropertyChanged("blSelect"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string strName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strName));
        }
    }

    /// <summary>Reply of "communityinvitations".</summary>
    public class CommunityInvitationsParsingData
    {
        public int status { get; set; }
        public string messages { get; set; }
        public List<CommunityInvitationData> list { get; set; }
    }
}
