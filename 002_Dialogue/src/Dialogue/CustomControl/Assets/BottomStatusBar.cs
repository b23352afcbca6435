using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DialogueUILib;

namespace Dialogue.CustomControl.Assets
{
    /// <summary>
    /// The status line at the bottom of the main window: shows the last status message (a list's or the team's
    /// evtUpdateStatus) for a few seconds.
    /// </summary>
    public class BottomStatusBar : UserControl
    {
        #region Variables

        public TextBlock StatusTb;
        private DispatcherTimer obHideTimer;

        #endregion

        #region Constructor

        public BottomStatusBar()
        {
            try
            {
                StyleLibrary oSL = StyleLibrary.Instance();
                StatusTb = new TextBlock();
                StatusTb.VerticalAlignment = VerticalAlignment.Center;
                StatusTb.Margin = new Thickness(10, 0, 10, 0);
                StatusTb.TextTrimming = TextTrimming.CharacterEllipsis;
                StatusTb.FontFamily = oSL.ffApp;
                StatusTb.FontWeight = oSL.fwNormal;
                StatusTb.FontSize = oSL.dbMetaFontSize;
                StatusTb.Foreground = oSL.scbTextColor;
                this.Content = StatusTb;

                obHideTimer = new DispatcherTimer();
                obHideTimer.Interval = TimeSpan.FromSeconds(5);
                obHideTimer.Tick += ObHideTimer_Tick;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a status message; it goes after 5 seconds
        /// </summary>
        public void ShowStatus(string strMessage)
        {
            try
            {
                StatusTb.Text = strMessage;
                obHideTimer.Stop();
                obHideTimer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObHideTimer_Tick(object sender, EventArgs e)
        {
            obHideTimer.Stop();
            StatusTb.Text = "";
        }

        #endregion
    }
}
