/*
 * Shows one shared popup message at a time and closes it after 13 seconds. The static constructor
 * builds a single Popup holding a TextBlock, plus a DispatcherTimer; ShowMessage replaces the
 * text, opens the popup and restarts the timer, and the tick handler closes the popup and stops
 * the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace JiveLib
{
    public class Toast1
    {
        static Popup codePopup;
        static TextBlock popupText;
        private static DispatcherTimer disTimer;

        static Toast1()
        {
            if (codePopup == null)
            {
                codePopup = new Popup();
                popupText = new TextBlock();
                popupText.Background = Brushes.LightBlue;
                popupText.Foreground = Brushes.Blue;
                codePopup.Child = popupText;
            }

            // DispatcherTimer binds to the dispatcher of the thread running the static
            // constructor, so ticks arrive on that thread.
            disTimer = new DispatcherTimer();
            disTimer.Tick += new EventHandler(DisTimer_Tick);
            disTimer.Interval = TimeSpan.FromSeconds(13);
        }
        private static void DisTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                codePopup.IsOpen = false;
                disTimer.Stop();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public static void ShowMessage(string MessageText)
        {
            
            try
            {
                popupText.Text = MessageText;
                codePopup.IsOpen = true;
                // Stop then Start resets the countdown, so a message shown 10 seconds after
                // another still stays up the full 13 seconds.
                disTimer.Stop();
                disTimer.Start();

            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}
