using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VisualPanel
{
    /// <summary>
    /// one item of a VisualPanelList / VisualListUC (and of the pickers and menus built on them)
    /// </summary>
    public class VisualPanelData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _strName;
        private string _strImagePath;
        private string _strMessageCounter;
        private string _strMeta;
        private string _strRightImagePath;
        private bool _blBold;
        private bool _blSelectColor;

        public string strId { get; set; }
        public string strType { get; set; }
        public string strText { get; set; }
        public string strSecondRef { get; set; }
        public string color { get; set; }
        public VisualPanelData obRefVisualData { get; set; }
        public bool isDisplayPlay { get; set; }
        public bool blContextMenu { get; set; }

        public string strName { get { return _strName; } set { SetValue(ref _strName, value); } }
        public string strImagePath { get { return _strImagePath; } set { SetValue(ref _strImagePath, value); } }
        public string strMessageCounter { get { return _strMessageCounter; } set { SetValue(ref _strMessageCounter, value); } }
        public string strMeta { get { return _strMeta; } set { SetValue(ref _strMeta, value); } }
        public string strRightImagePath { get { return _strRightImagePath; } set { SetValue(ref _strRightImagePath, value); } }
        public bool blBold { get { return _blBold; } set { SetValue(ref _blBold, value); } }
        public bool blSelectColor { get { return _blSelectColor; } set { SetValue(ref _blSelectColor, value); } }

        private void SetValue<T>(ref T field, T value, [CallerMemberName] string strProperty = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strProperty));
        }
    }

    /// <summary>
    /// scroll and wrap orientation of VisualPanelList, bound in VisualPanelList.xaml (1 = visible / horizontal)
    /// </summary>
    public class BindVisualPanelProperty
    {
        public int intHorizontalScrollVisiblity { get; set; }
        public int intVerticalScrollVisiblity { get; set; }
        public int intWrapPanelOrientation { get; set; }
        public bool blIsItemHost { get; set; }
    }
}
