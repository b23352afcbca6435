/*
 * Provides a waiting panel that stores a meeting number and name. After a Yes/No confirmation it
 * raises evtClose so the owner can react to the close.
 */
using JiveLib.Jive.Library;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JiveLib.Jive
{
    /// <summary>
    /// Interaction logic for WaitingHostPage.xaml
    /// </summary>
    public partial class WaitingHostPage : UserControl
    {
        #region Events
        public event EventHandler evtClose;
        #endregion

        #region Declaration
        /// <summary>
        /// Both fields start as empty strings rather than null and are replaced by
        /// UpdateMeeetingData.
        /// </summary>
        public string strMeetingNumber="";
        public string strMeetingName="";
        #endregion



        #region Constructor
        public WaitingHostPage()
        {
            InitializeComponent();
        }
        #endregion

        public void UpdateMeeetingData(string number,string name)
        {
            try
            {
                strMeetingName = name;
                strMeetingNumber = number;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Events
        private void CloseImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {                
                // The dialog blocks until it is answered, and any answer other than Yes raises
                // nothing and leaves the page as it is.
                MessageBoxResult obMessageBoxResult = MessageBox.Show("Do you want to close while meetings are in waiting?", JiveLibData.strDisplayAppName, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                if (obMessageBoxResult == MessageBoxResult.Yes)
                {
                    // The event is raised with null EventArgs, and the null-conditional skips the
                    // call when no handler is attached.
                    evtClose?.Invoke(this, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
