using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VisualPanel
{
    /// <summary>
    /// one tile of VisualPanelList: image (with play icon and counter) over a text
    /// </summary>
    public partial class VisualPanelItem : UserControl
    {
        //text backgrounds and borders chosen by index (0 none, 1 plain box, 2 highlighted box)
        private static readonly SolidColorBrush[] arrScbBackground = { Brushes.Transparent, new SolidColorBrush(Color.FromRgb(245, 245, 245)), new SolidColorBrush(Color.FromRgb(229, 241, 251)) };
        private static readonly SolidColorBrush[] arrScbBorder = { Brushes.Transparent, new SolidColorBrush(Color.FromRgb(211, 211, 211)), new SolidColorBrush(Color.FromRgb(126, 180, 234)) };

        public VisualPanelItem()
        {
            InitializeComponent();
        }

        public void SetItemWidth(double dbWidth)
        {
            this.Width = dbWidth;
        }

        public void SetImageSize(double dbSize)
        {
            Img.Width = dbSize;
            Img.Height = dbSize;
            if (dbSize <= 0) MainGrid.RowDefinitions[0].Height = new GridLength(0);
        }

        public void SetTextHeight(double dbHeight)
        {
            TextGrid.RowDefinitions[1].Height = new GridLength(dbHeight);
        }

        public void SetMarginToItem(double dbMargin)
        {
            this.Margin = new Thickness(dbMargin);
        }

        public void SetText(string strText)
        {
            txt.Text = strText;
        }

        public void SetFont(FontFamily ff, double dbTextSize, double dbCountSize, SolidColorBrush scbText)
        {
            txt.FontFamily = ff;
            txt.FontSize = dbTextSize;
            CountTxt.FontFamily = ff;
            CountTxt.FontSize = dbCountSize;
            if (scbText != null)
            {
                txt.Foreground = scbText;
                CountTxt.Foreground = scbText;
            }
        }

        public void SetxtBackgroundBorderColor(int intBackIndex, int intBorderIndex)
        {
            TxtBd.Background = arrScbBackground[intBackIndex];
            TxtBd.BorderBrush = arrScbBorder[intBorderIndex];
        }

        public void SetMetaData(string strMeta, FontFamily ff, double dbSize, SolidColorBrush scbMeta)
        {
            MetaTxt.Text = strMeta;
            MetaTxt.FontFamily = ff;
            MetaTxt.FontSize = dbSize;
            if (scbMeta != null) MetaTxt.Foreground = scbMeta;
            MetaTxt.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// text row takes the height it needs (text and meta), at most the height set before
        /// </summary>
        public void SetMaxTextHeight()
        {
            txt.MaxHeight = TextGrid.RowDefinitions[1].Height.Value;
            TextGrid.RowDefinitions[1].Height = GridLength.Auto;
        }
    }
}
