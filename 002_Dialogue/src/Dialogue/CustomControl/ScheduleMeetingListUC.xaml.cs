/*
 * Shows a list of scheduled meetings and turns clicks on each row into actions. The back image
 * raises evtBack, and a row's start border raises evtStart with that meeting. The invite border
 * copies the meeting's details to the clipboard, and the delete border raises evtDelete only after
 * a Yes in a confirmation box. Each row's meeting is read from the Tag of the clicked Border, and
 * the events are raised with a null sender.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Dialogue.CustomControl
{
    /// <summary>
    /// Interaction logic for ScheduleMeetingListUC.xaml
    /// </summary>
    public partial class ScheduleMeetingListUC : UserControl
    {
        public event EventHandler evtBack;
        public event EventHandler<NotificationClientLib.ScheduleMeetingData> evtStart;
        public event EventHandler<NotificationClientLib.ScheduleMeetingData> evtDelete;
        /// <summary>
        /// The list is bound at once, so the control shows it from construction.
        /// </summary>
        public ScheduleMeetingListUC(List<NotificationClientLib.ScheduleMeetingData> scheduleMeetingDatas)
        {
            InitializeComponent();
            RefreshMeetingsList(scheduleMeetingDatas);
        }

        public void RefreshMeetingsList(List<NotificationClientLib.ScheduleMeetingData> scheduleMeetingDatas)
        {
            try
            {
                // Clearing ItemsSource first makes the view rebuild even when the same List
                // instance is passed again, since a plain List raises no change notifications.
                ScheduledMeetingslstView.ItemsSource = null;
                ScheduledMeetingslstView.ItemsSource = scheduleMeetingDatas;
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                evtBack?.Invoke(null, null);
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        private void StartMeetingBd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Border obBorder = sender as Border;
                // The meeting comes from the clicked Border's Tag; the subscriber decides how to
                // start it.
                evtStart?.Invoke(null, obBorder.Tag as NotificationClientLib.ScheduleMeetingData);
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        private void InviteBd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Border obBorder = sender as Border;
                var item = obBorder.Tag as NotificationClientLib.ScheduleMeetingData;

                // Builds blank-line separated text holding the name, the id, either the password
                // or a note that none is needed, the date with time, and the duration.
                string strText = "Meeting name: " + item.name + "\r\n\r\nMeeting id: " + item.number;
                if (!string.IsNullOrEmpty(item.password))
                    strText += "\r\n\r\nPassword: " + item.password;
                else strText += "\r\n\r\nNo Password required";

                strText += "\r\n\r\nSchedule: " + item.date + " " + item.time + "\r\n\r\nDuration: " + item.duration;

                Clipboard.SetText(strText);
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        private void DeleteBd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show(
                 "Confirm Delete?",
                  TelleTra.CytazaStaticData.strDisplayAppName,
                  MessageBoxButton.YesNo,
                  MessageBoxImage.Question);

                // Only an explicit Yes raises evtDelete; No or closing the box does nothing.
                if (result == MessageBoxResult.Yes)
                {
                    Border obBorder = sender as Border;
                    evtDelete?.Invoke(null, obBorder.Tag as NotificationClientLib.ScheduleMeetingData);
                }
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }
    }
}
