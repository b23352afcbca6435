/*
 * Wraps an embedded obEditCommunity control in a styled panel with a title, a close image and
 * styled Done and Cancel buttons, and forwards that control's submit, back and status events to
 * this control's own subscribers. The constructor loads the XAML and then applies fonts, colours
 * and borders taken from DialogueUILib.StyleLibrary.Instance(). Clicking the title or the close
 * image raises evtBack directly. The Done area instead calls the embedded control's submit
 * handler, so submission runs inside that control.
 */
using DialogueLibrary.Logic;
using Microsoft.Win32;
using NotificationClientLib;
using System;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dialogue.CustomControl.Communities
{
    /// <summary>
    /// Interaction logic for Add_Community.xaml
    /// </summary>
    public partial class Add_Community : UserControl
    {
        /// <summary>
        /// Relayed from the embedded control's evtSubmit with its original sender and arguments.
        /// </summary>
        public event EventHandler evtSubmit;
        /// <summary>
        /// Raised with a null sender and null args when the title or close image is clicked, but
        /// with the original arguments when the embedded control raises its own evtBack, so
        /// subscribers should not rely on either argument.
        /// </summary>
        public event EventHandler evtBack;
        public event EventHandler evtUpdateStatus;
        public Add_Community()
        {
            // InitializeComponent must run first, because the named elements that UpdateUI styles
            // only exist once the XAML has been loaded.
            this.InitializeComponent();
            this.UpdateUI();
        }
        #region[Helper Methods]
        /// <summary>
        /// Descritption   : To update UI.
        /// </summary>
        private void UpdateUI()
        {
            // One try covers every assignment, so an exception from any one of them is written to
            // the console and every later element keeps its XAML defaults.
            try
            {
                DialogueUILib.StyleLibrary obStyle = DialogueUILib.StyleLibrary.Instance();
                #region Header Title
                this.TitleTb.FontFamily = obStyle.ffApp;
                this.TitleTb.FontSize = obStyle.dbTitleFontSize;
                this.TitleTb.Foreground = obStyle.scbAppColor;
                this.TitleTb.FontWeight = obStyle.fwBold;
                #endregion
               #region Main

                this.MainBd.BorderBrush = obStyle.scbBdrColorGray;
                this.MainBd.Background = obStyle.scbBGColorWhite;
                this.MainBd.BorderThickness = obStyle.BdThickness0_5;
                #endregion

                #region Done button
                this.DoneBd.BorderBrush = obStyle.scbBdrColorGray;
                this.DoneBd.Background = obStyle.scbAppColor;
                this.DoneBd.BorderThickness = obStyle.BdThickness0_5;

                this.DoneTb.FontFamily = obStyle.ffApp;
                this.DoneTb.FontWeight = obStyle.fwSemiBold;
                this.DoneTb.FontSize = obStyle.dbContentFontSize;
                this.DoneTb.Foreground = obStyle.scbWhiteColor;
                #endregion

                #region Cancel button
                this.CancelBd.BorderBrush = obStyle.scbBdrColorGray;
                this.CancelBd.Background = obStyle.scbAppColor;
                this.CancelBd.BorderThickness = obStyle.BdThickness0_5;

                this.CancelTb.FontFamily = obStyle.ffApp;
                this.CancelTb.FontWeight = obStyle.fwSemiBold;
                this.CancelTb.FontSize = obStyle.dbContentFontSize;
                this.CancelTb.Foreground = obStyle.scbWhiteColor;
                #endregion
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
        #region[Events]
        private void obEditCommunity_evtSubmit(object sender, EventArgs e)
        {
            if (evtSubmit != null)
            {
                this.evtSubmit(sender, e);
            }
        }
        private void TitleTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.evtBack != null)
                this.evtBack(null, null);
        }

        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.evtBack != null)
                this.evtBack(null, null);
        }

        private void DoneGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Passes null for both sender and args, so the embedded handler must not read
                // either argument when called from here.
                this.obEditCommunity.SubmitImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception)
            {


            }
        }
        #endregion
        private void obEditCommunity_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                // The sender and args from the embedded control pass through unchanged, so
                // whatever status value it sends reaches this control's subscribers as is.
                if (this.evtUpdateStatus != null)
                    this.evtUpdateStatus(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obEditCommunity_evtBack(object sender, EventArgs e)
        {
            if (evtBack != null)
            {
                this.evtBack(sender, e);
            }
        }
    }
}
