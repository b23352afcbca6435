/*
 * Hosts an embedded edit form, obEditTimeAccount, inside a styled frame with a title, a Done area
 * and a Cancel area, and passes the form's submit, back and status events on to whoever listens to
 * this control. The constructor loads the XAML and then applies the shared styles. Clicking the
 * title or the close image raises evtBack. Clicking Done runs the embedded form's own submit
 * handler instead of submitting anything here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimeLibrary1.TimeAccount
{
    /// <summary>
    /// Interaction logic for Add_TimeAccount.xaml
    /// </summary>
    public partial class Add_TimeAccount : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised only when the embedded form raises its own submit event; the sender and args are
        /// passed on unchanged.
        /// </summary>
        public event EventHandler evtSubmit;
        public event EventHandler evtBack;
        public event EventHandler evtUpdateStatus;

        public Add_TimeAccount()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the named elements styled in UpdateUI are
            // only assigned there.
            UpdateUI();
        }

        private void UpdateUI()
        {
            try
            {
                // All fonts, sizes, brushes and thicknesses are read from the one object returned
                // by Instance().
                DialogueUILib.StyleLibrary obStyleLibraryFactory = DialogueUILib.StyleLibrary.Instance();  //Take the styles from the factory object

                TitleTb.FontFamily = obStyleLibraryFactory.ffApp;
                TitleTb.FontSize = obStyleLibraryFactory.dbTitleFontSize;
                TitleTb.Foreground = obStyleLibraryFactory.scbAppMainColor;
                TitleTb.FontWeight = obStyleLibraryFactory.fwBold;

                MainBd.BorderBrush = obStyleLibraryFactory.scbGrayColor;
                MainBd.Background = obStyleLibraryFactory.scbWhiteColor;
                MainBd.BorderThickness = obStyleLibraryFactory.BdThickness0_5;

                DoneBd.BorderBrush = obStyleLibraryFactory.scbGrayColor;
                DoneBd.Background = obStyleLibraryFactory.scbAppMainColor;
                DoneBd.BorderThickness = obStyleLibraryFactory.BdThickness0_5;

                DoneTb.FontFamily = obStyleLibraryFactory.ffApp;
                DoneTb.FontWeight = obStyleLibraryFactory.fwSemiBold;
                DoneTb.FontSize = obStyleLibraryFactory.dbTextFontSize;
                DoneTb.Foreground = obStyleLibraryFactory.scbWhiteColor;

                CancelBd.BorderBrush = obStyleLibraryFactory.scbGrayColor;
                CancelBd.Background = obStyleLibraryFactory.scbAppMainColor;
                CancelBd.BorderThickness = obStyleLibraryFactory.BdThickness0_5;

                CancelTb.FontFamily = obStyleLibraryFactory.ffApp;
                CancelTb.FontWeight = obStyleLibraryFactory.fwSemiBold;
                CancelTb.FontSize = obStyleLibraryFactory.dbTextFontSize;
                CancelTb.Foreground = obStyleLibraryFactory.scbWhiteColor;
            }
            catch (Exception ex)
            {
                // If a property fails, the assignments after it are skipped and those elements
                // keep their XAML values.
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void obEditTimeAccount_evtSubmit(object sender, EventArgs e)
        {
            if (evtSubmit != null) evtSubmit(sender, e);
        }

        private void TitleTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The title behaves like the close image: both raise evtBack with a null sender and
            // null args, unlike the pass-through in obEditTimeAccount_evtBack.
            if (evtBack != null) evtBack(null, null);
        }

        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (evtBack != null) evtBack(null, null);
        }

        private void DoneGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Runs the embedded form's submit handler with null sender and args. Subscribers
                // only hear a result if the form then raises evtSubmit, which is relayed by
                // obEditTimeAccount_evtSubmit. Exceptions here are dropped without being logged.
                this.obEditTimeAccount.SubmitImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception)
            {
            }
        }

        private void obEditTimeAccount_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                // Exceptions thrown by subscribers are caught and logged here, so they do not
                // reach the embedded form.
                if (evtUpdateStatus != null)
                    evtUpdateStatus(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void obEditTimeAccount_evtBack(object sender, EventArgs e)
        {
            if (evtBack != null) evtBack(sender, e);
        }
    }
}
