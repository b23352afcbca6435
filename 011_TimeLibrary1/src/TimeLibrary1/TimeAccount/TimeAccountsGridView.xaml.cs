using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TimeLibrary1.TimeAccount
{
    /// <summary>
    /// The time accounts as tiles (TimeAccountslstbx) or as a table (TimeAccounttbx); multi-selection, double click = view.
    /// </summary>
    public partial class TimeAccountsGridView : UserControl
    {
        public event EventHandler evtChangePage;
        public event EventHandler evtSelection;
        public event EventHandler evtView;

        public List<TimeAccountData> lstSelectedTimeAccount = new List<TimeAccountData>();
        private TimeAccountsLogic obTimeAccountsLogic;

        public TimeAccountsGridView(TimeAccountsLogic obTimeAccountsLogic)
        {
            InitializeComponent();
            this.obTimeAccountsLogic = obTimeAccountsLogic;
        }

        public void UnselectAllTimeAccounts()
        {
            foreach (TimeAccountData obTimeAccount in lstSelectedTimeAccount)
                obTimeAccount.blSelect = false;
            lstSelectedTimeAccount.Clear();
            TimeAccountslstbx.UnselectAll();
            TimeAccounttbx.UnselectAll();
        }

        /// <summary>
        /// Sorts the tiles by a TimeAccountData property (name, groupname, createddate, datastatus).
        /// </summary>
        public void SortGrid(string strProperty)
        {
            ResetSort(strProperty, ListSortDirection.Ascending);
        }

        public void ResetSort(string strProperty, ListSortDirection obDirection)
        {
            try
            {
                ICollectionView obView = CollectionViewSource.GetDefaultView(obTimeAccountsLogic.lstTimeAccounts);
                obView.SortDescriptions.Clear();
                obView.SortDescriptions.Add(new SortDescription(strProperty, obDirection));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void TimeAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                TimeAccountData obChanged = null;
                foreach (TimeAccountData obTimeAccount in e.RemovedItems)
                {
                    obTimeAccount.blSelect = false;
                    lstSelectedTimeAccount.Remove(obTimeAccount);
                    obChanged = obTimeAccount;
                }
                foreach (TimeAccountData obTimeAccount in e.AddedItems)
                {
                    obTimeAccount.blSelect = true;
                    if (!lstSelectedTimeAccount.Contains(obTimeAccount))
                        lstSelectedTimeAccount.Add(obTimeAccount);
                    obChanged = obTimeAccount;
                }
                if (obChanged != null)
                    evtSelection?.Invoke(obChanged, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void TimeAccounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TimeAccountData obTimeAccount = ((ListBox)sender).SelectedItem as TimeAccountData;
            if (obTimeAccount != null && obTimeAccount.queuestatus == "live")
                evtView?.Invoke(obTimeAccount, null);
        }

        private void TimeAccounts_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset >= e.ExtentHeight - e.ViewportHeight)
                evtChangePage?.Invoke(null, null);
        }
    }
}
