using System;
using System.Windows;
using System.Windows.Controls;
using NotificationClientLib;

namespace Dialogue.CustomControl.Team
{
    /// <summary>
    /// The bar Home shows when a member it calls is online (TeamUC.evtGotDevices): pick the member's device, call or cancel.
    /// </summary>
    public partial class RequestingCall : UserControl
    {
        /// <summary>sender = the called member (DialogueVisualPanelData), e = the chosen device id (for TeamUC.StartChat)</summary>
        public event EventHandler<string> evtCall;

        /// <summary>sender = the called member (DialogueVisualPanelData)</summary>
        public event EventHandler evtDecline;

        public DialogueVisualPanel.DialogueVisualPanelData obMember = null;

        public RequestingCall()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the devices of the called member.
        /// </summary>
        public void ShowRequest(DialogueVisualPanel.DialogueVisualPanelData obMember, SendMemberData obSendMemberData)
        {
            try
            {
                this.obMember = obMember;
                NameTb.Text = "Call " + obMember.strName + " on";
                DevicesCmb.ItemsSource = obSendMemberData.devices;
                DevicesCmb.SelectedIndex = 0;
                this.Visibility = Visibility.Visible;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void CallBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SendMemberDeviceData obDevice = DevicesCmb.SelectedItem as SendMemberDeviceData;
                if (obDevice != null)
                {
                    this.Visibility = Visibility.Collapsed;
                    evtCall?.Invoke(obMember, obDevice.deviceid);
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void DeclineBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Visibility = Visibility.Collapsed;
                evtDecline?.Invoke(obMember, null);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
    }
}
