using System.ComponentModel;

namespace DialogueVisualPanel
{
    /// <summary> One item (community, conversation, topic, member, note, case, task, menu entry...) shown by the visual panel and list</summary>
    public class DialogueVisualPanelData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _strName;
        private string _strImagePath;
        private bool _blBold;
        private bool _blSelectColor;

        public string strId { get; set; }
        /// <summary> Name shown for the item</summary>
        public string strName { get { return _strName; } set { _strName = value; OnPropertyChanged("strName"); } }
        /// <summary> Image path (pack URI or file path)</summary>
        public string strImagePath { get { return _strImagePath; } set { _strImagePath = value; OnPropertyChanged("strImagePath"); } }
        public string strDefaultImagePath { get; set; }
        public string strMessageCounter { get; set; }
        public string strMeta { get; set; }
        public string strText { get; set; }
        public string strType { get; set; }
        public string strDataStatus { get; set; }
        public string strQueueStatus { get; set; }
        public string strCommunityId { get; set; }
        public string strDescription { get; set; }
        public string strVerify { get; set; }
        public string strEditSchedule { get; set; }
        public string strMethod { get; set; }
        public string strMessageId { get; set; }
        public string strCat { get; set; }
        /// <summary> Status colour "#aarrggbb"</summary>
        public string color { get; set; }
        public int intStart { get; set; }
        public int intEnd { get; set; }
        /// <summary> Item name drawn bold (unread)</summary>
        public bool blBold { get { return _blBold; } set { _blBold = value; OnPropertyChanged("blBold"); } }
        /// <summary> Item drawn as selected</summary>
        public bool blSelectColor { get { return _blSelectColor; } set { _blSelectColor = value; OnPropertyChanged("blSelectColor"); } }
        public bool blContextMenu { get; set; }
        public bool blMetaColor { get; set; }
        /// <summary> Item shown in the panel</summary>
        public bool isVisible { get; set; } = true;
        /// <summary> Item a menu entry acts on</summary>
        public DialogueVisualPanelData obRefVisualData { get; set; }

        private void OnPropertyChanged(string strProperty)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strProperty));
        }
    }

    /// <summary> Scroll and wrap settings of the panel's list box</summary>
    public class BindVisualPanelProperty
    {
        public int intHorizontalScrollVisiblity { get; set; }
        public int intVerticalScrollVisiblity { get; set; }
        public int intWrapPanelOrientation { get; set; }
        public bool blIsItemHost { get; set; }
    }

    /// <summary> Search and add box of the visual panel (same as DialogueVisualList.UI.DialogueVLPlaceHolderTextBox)</summary>
    public class DialogueVPPlaceHolderTextBox : DialogueVisualList.UI.DialogueVLPlaceHolderTextBox
    {
    }
}
