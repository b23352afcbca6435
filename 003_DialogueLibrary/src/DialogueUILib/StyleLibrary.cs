using System.Windows;
using System.Windows.Media;

namespace DialogueUILib
{
    /// <summary>
    /// The one style library of the application: colours, fonts, sizes, borders and text lengths used by every screen.
    /// Other parts may add members in separate files StyleLibrary.&lt;Part&gt;.cs.
    /// </summary>
    public partial class StyleLibrary
    {
        #region Instance
        private static StyleLibrary obStyleLibrary = null;

        /// <summary> Returns the single StyleLibrary object</summary>
        public static StyleLibrary Instance()
        {
            if (obStyleLibrary == null)
                obStyleLibrary = new StyleLibrary();
            return obStyleLibrary;
        }

        /// <summary> Frozen brush of the given colour, so logic threads may hand it to the UI</summary>
        private static SolidColorBrush Brush(byte a, byte r, byte g, byte b)
        {
            SolidColorBrush scb = new SolidColorBrush(Color.FromArgb(a, r, g, b));
            scb.Freeze();
            return scb;
        }
        #endregion

        #region Brushes
        public SolidColorBrush scbAppMainColor = Brush(255, 0, 120, 190);
        public SolidColorBrush scbAppColor = Brush(255, 0, 120, 190);
        public SolidColorBrush scbAppSecondColor = Brush(255, 0, 150, 136);
        public SolidColorBrush scbAppMainBodr = Brush(255, 0, 96, 152);
        public SolidColorBrush scbAppBGColor = Brush(255, 240, 244, 248);
        public SolidColorBrush scbBGColorWhite = Brush(255, 255, 255, 255);
        public SolidColorBrush scbBGColorYellow = Brush(255, 255, 249, 196);
        public SolidColorBrush scbBdrColorGray = Brush(255, 204, 204, 204);
        public SolidColorBrush scbBdrColorYellow = Brush(255, 240, 200, 60);
        public SolidColorBrush scbTextBoxBodrColor = Brush(255, 170, 170, 170);
        public SolidColorBrush scbWhiteColor = Brush(255, 255, 255, 255);
        public SolidColorBrush scbWhiteTransprentColor = Brush(128, 255, 255, 255);
        public SolidColorBrush scbTransprent = Brush(0, 255, 255, 255);
        public SolidColorBrush scbGray = Brush(255, 128, 128, 128);
        public SolidColorBrush scbGrayColor = Brush(255, 128, 128, 128);
        public SolidColorBrush scbLightGray = Brush(255, 211, 211, 211);
        public SolidColorBrush scbLightGrayColor = Brush(255, 211, 211, 211);
        public SolidColorBrush scbTextColor = Brush(255, 33, 33, 33);
        public SolidColorBrush scbTitleTextColor = Brush(255, 0, 0, 0);
        public SolidColorBrush scbMetaColor = Brush(255, 117, 117, 117);
        public SolidColorBrush scbErrorColor = Brush(255, 211, 47, 47);
        public SolidColorBrush scbRedColor = Brush(255, 255, 0, 0);
        /// <summary> Background of buttons</summary>
        public LinearGradientBrush ButtonLGB = ButtonBrush();

        private static LinearGradientBrush ButtonBrush()
        {
            LinearGradientBrush lgb = new LinearGradientBrush(Color.FromRgb(255, 255, 255), Color.FromRgb(224, 224, 224), 90);
            lgb.Freeze();
            return lgb;
        }
        #endregion

        #region Fonts
        public FontFamily ffApp = new FontFamily("Segoe UI");
        public FontWeight fwNormal = FontWeights.Normal;
        public FontWeight fwSemiBold = FontWeights.SemiBold;
        public FontWeight fwBold = FontWeights.Bold;
        public double dbTitleFontSize = 16;
        public double dbHeadingFontSize = 15;
        public double dbContentFontSize = 14;
        public double dbTextFontSize = 13;
        public double dbMenuFontSize = 13;
        public double dbMetaFontSize = 12;
        public double dbCounterFontSize = 11;
        #endregion

        #region Borders
        public Thickness BdThickness0_5 = new Thickness(0.5);
        public Thickness BdThickness1 = new Thickness(1);
        public CornerRadius BdCornorRadius = new CornerRadius(5);
        public CornerRadius BdCornorRadius3 = new CornerRadius(3);
        public CornerRadius BdCornorRadius6 = new CornerRadius(6);
        #endregion

        #region Text lengths
        public int intFiftyMaxLength = 50;
        public int intHundredMaxLength = 100;
        public int intFiveHFiftyMaxLength = 550;
        public int intFourMaxLength = 4;
        public int intTwentyMaxLength = 20;
        public int intFiveHundrebMaxLength = 500;
        #endregion
    }
}
