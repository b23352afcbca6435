using System;
using System.Windows;
using System.Windows.Controls;
using GalveLio.Logic;

namespace TimeLibrary1.TimeAccount
{
    /// <summary>
    /// One time account, opened by the program from the community tabs (TimeTabs.evtTimeAccountView):
    /// Details tab and Edit tab (the edit goes through the queue as "edittimeaccount").
    /// </summary>
    public partial class TimeAccountsTabs : UserControl
    {
        public event EventHandler evtBack;
        public event EventHandler evtUpdateStatus;

        public TimeAccountsLogic obTimeAccountsLogic;

        public TimeAccountsTabs(ClsQueueLogic obQueueLogic, string strParentId)
        {
            InitializeComponent();
            obTimeAccountsLogic = new TimeAccountsLogic(obQueueLogic, strParentId);
            obEditTimeAccount.objTimeAccountsLogic = obTimeAccountsLogic;
            obEditTimeAccount.CategoryCmBx.SetDataToCombobox(obTimeAccountsLogic.lstTypesVD);
        }

        /// <summary>
        /// Shows the account (as TimeAccountsLogic.GetSelectedTimeAccount gives it); blEdit opens the Edit tab.
        /// </summary>
        public void DisplayTimeAccount(TimeAccountData obTimeAccount, bool blEdit)
        {
            try
            {
                DataContext = obTimeAccount;
                obEditTimeAccount.SetTimeAccount(obTimeAccount);
                EditTab.Visibility = obTimeAccount.queuestatus == "live" ? Visibility.Visible : Visibility.Collapsed;
                TimeAccountTc.SelectedItem = blEdit ? EditTab : DetailsTab;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            obEditTimeAccount.SubmitImg_MouseLeftButtonDown(null, null);
        }

        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            evtBack?.Invoke(DataContext, null);
        }

        private void obEditTimeAccount_evtBack(object sender, EventArgs e)
        {
            TimeAccountTc.SelectedItem = DetailsTab;
            evtBack?.Invoke(sender, e);
        }

        private void obEditTimeAccount_evtUpdateStatus(object sender, EventArgs e)
        {
            evtUpdateStatus?.Invoke(sender, e);
        }
    }
}
