using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DialogueVisualPanel
{
    /// <summary> One tile of the visual panel: image, counter, status mark, name and meta text</summary>
    public partial class DialogueVisualPanelItem : UserControl
    {
        public DialogueVisualPanelItem()
        {
            InitializeComponent();
        }

        /// <summary> Sets width of the tile</summary>
        public void SetItemWidth(double dbWidth)
        {
            this.Width = dbWidth;
            TextGrid.Width = dbWidth;
        }

        /// <summary> Sets size of the image, clipped to a circle when asked</summary>
        public void SetImageSize(double dbSize, bool isCircular)
        {
            Img.Width = dbSize;
            Img.Height = dbSize;
            Img.Clip = isCircular && dbSize > 0 ? new EllipseGeometry(new Point(dbSize / 2, dbSize / 2), dbSize / 2, dbSize / 2) : null;
        }

        /// <summary> Sets height of the name text</summary>
        public void SetTextHeight(double dbHeight)
        {
            txt.Height = dbHeight;
        }

        /// <summary> Lets the name text grow up to its set height when meta text follows</summary>
        public void SetMaxTextHeight()
        {
            txt.MaxHeight = txt.Height;
            txt.Height = double.NaN;
        }

        /// <summary> Sets margin round the tile</summary>
        public void SetMarginToItem(double dbMargin)
        {
            this.Margin = new Thickness(dbMargin);
        }

        /// <summary> Sets the name text</summary>
        public void SetText(string strText)
        {
            txt.Text = strText;
        }

        /// <summary> Sets font of the name and counter, and the name colour when given</summary>
        public void SetFont(FontFamily ff, double dbTextSize, double dbCountSize, SolidColorBrush scbText)
        {
            txt.FontFamily = ff;
            txt.FontSize = dbTextSize;
            CountTxt.FontFamily = ff;
            CountTxt.FontSize = dbCountSize;
            if (scbText != null)
                txt.Foreground = scbText;
        }

        /// <summary> Shows meta text under the name</summary>
        public void SetMetaData(string strMeta, FontFamily ff, double dbSize, SolidColorBrush scbMeta)
        {
            MetaTxt.Text = strMeta;
            MetaTxt.FontFamily = ff;
            MetaTxt.FontSize = dbSize;
            if (scbMeta != null)
                MetaTxt.Foreground = scbMeta;
            MetaTxt.Visibility = string.IsNullOrEmpty(strMeta) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary> Sets background and border of the name by its index (0 plain, 1 own, 2 shared) and type (1 wrapped, 2 one line)</summary>
        public void SetxtBackgroundBorderColor(int intIndex, int intType)
        {
            DialogueUILib.StyleLibrary obStyle = DialogueUILib.StyleLibrary.Instance();
            SolidColorBrush[] arrBackground = { obStyle.scbBGColorWhite, obStyle.scbBGColorYellow, obStyle.scbAppBGColor };
            SolidColorBrush[] arrBorder = { obStyle.scbBdrColorGray, obStyle.scbBdrColorYellow, obStyle.scbAppMainBodr };
            TextBd.Background = arrBackground[intIndex];
            TextBd.BorderBrush = arrBorder[intIndex];
            TextBd.BorderThickness = obStyle.BdThickness0_5;
            TextBd.CornerRadius = obStyle.BdCornorRadius3;
            txt.TextWrapping = intType == 2 ? TextWrapping.NoWrap : TextWrapping.Wrap;
        }
    }
}
