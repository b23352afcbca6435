/*
 * Code-behind for a tab header that shows a title and a notification badge. Setting
 * NotificationCount stores the value under a lock and pushes its text to the badge on the UI
 * thread, showing the badge only for a nonzero count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace JiveLib
{
    /// <summary>
    /// Interaction logic for MeetingTabsHeader.xaml
    /// </summary>
    public partial class MeetingTabsHeader : UserControl
    {
        private int _NotificationCount;
        public int NotificationCount
        {
            get
            {
                return _NotificationCount;
            }
            set
            {
                lock (obLock)
                {
                    try
                    {
                        _NotificationCount = value;
                        UpdateNotification(value.ToString());
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                }
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this lock exists when the
        /// constructor sets NotificationCount.
        /// </summary>
        private object obLock = new object();
        public MeetingTabsHeader()
        {
            InitializeComponent();
            // Setting zero through the property collapses the badge at start.
            NotificationCount = 0;
        }


        public void UpdateHeaderTitle(string strHeaderTitle)
        {
            try
            {
                // Writes the element directly, so the call must come from the UI thread; otherwise
                // WPF throws and the error is only logged.
                HeaderTxt.Text = strHeaderTitle;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        private void UpdateNotification(string strNotificationCount)
        {
            try
            {
                // Invoke blocks the caller until the UI thread has run the update, so the setter
                // holds its lock for that whole time.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        NotificationTxt.Text = strNotificationCount;

                        // For example, 0 collapses the badge, while 3 or -1 shows it.
                        if (!string.IsNullOrEmpty(strNotificationCount) && strNotificationCount != "0")
                        {
                            NotificationBd.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            NotificationBd.Visibility = Visibility.Collapsed;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                }
                ));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}
