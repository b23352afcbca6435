using System;
using System.Windows;
using TelleTra;

namespace Dialogue.CustomControl
{
    /// <summary>
    /// What the program keeps once the main window is up: the window (wrCurrent), whether the member has signed out
    /// (intSignOut: 0 signed in, 1 signed out) and the tray icon (notifyApp) that brings the window back.
    /// </summary>
    public class CommonControl
    {
        #region Variables

        public static Window wrCurrent;
        public static int intSignOut = 0;
        public static System.Windows.Forms.NotifyIcon notifyApp;

        #endregion

        #region Constructor

        public CommonControl()
        {
            try
            {
                if (notifyApp == null)
                {
                    notifyApp = new System.Windows.Forms.NotifyIcon();
                    notifyApp.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetEntryAssembly().Location);
                    notifyApp.Text = CytazaStaticData.strDisplayAppName;
                    notifyApp.MouseClick += NotifyApp_MouseClick;
                    Application.Current.Exit += Current_Exit;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Tray icon clicked: show the signed-in main window again
        /// </summary>
        private void NotifyApp_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (intSignOut == 0 && wrCurrent != null)
                {
                    wrCurrent.Show();
                    if (wrCurrent.WindowState == WindowState.Minimized)
                        wrCurrent.WindowState = WindowState.Maximized;
                    wrCurrent.Activate();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The program ends: take the icon out of the tray
        /// </summary>
        private void Current_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                notifyApp.Visible = false;
                notifyApp.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion
    }
}
