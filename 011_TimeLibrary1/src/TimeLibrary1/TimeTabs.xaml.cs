/*
 * Hosts an accounts tab and a reports tab, and creates each tab's list control the first time that
 * tab is selected while TimeCommonFunction reports a non-zero internet value. Later selections
 * reuse the same control and ask it to reload. Progress, status, view and display-ready events
 * from the list controls are passed on through this control's public events, so a parent
 * subscribes only here. OnDisplayTimeAccountList and OnDisplayReportList raise progress as true,
 * and it is set back to false only in DisplayTimeAccountsUI or DisplayReportsUI.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TimeLibrary1.Library.Logic;
using TimeLibrary1.Report;

namespace TimeLibrary1
{
    /// <summary>
    /// Interaction logic for TimeTabs.xaml
    /// </summary>
    public partial class TimeTabs : UserControl
    {
        #region Declarations
        /// <summary>
        /// Shared instance taken in the constructor; while it is null, tab changes load nothing.
        /// </summary>
        TimeCommonFunction obCommonFun = null;
        GalveLio.Logic.ClsQueueLogic objClsQueueLogic;
        /// <summary>
        /// Stays null until the accounts tab is first selected online, then is kept and reused.
        /// </summary>
        public TimeAccount.TimeAccountsListUC obTimeAccountListUC;
        public ReportsListUC obReportListUC = null;

        /// <summary>
        /// When this control raises it, the sender is a boxed bool (true = busy). Forwarded child
        /// progress passes the child's sender unchanged.
        /// </summary>
        public event EventHandler evtShowProgress;
        public event EventHandler evtUpdateStatus;
        public event EventHandler evtTimeAccountView;
        public event EventHandler evtReportView;

        /// <summary>
        /// Handed to the account list only, and only when it is created or its filters are reset.
        /// </summary>
        private bool isDisplayTypeIsGrid = false;
        string strParentId = "";

        #endregion

        /// <summary>
        /// InitializeComponent must run first, because the list controls are later given the header
        /// text blocks that it creates.
        /// </summary>
        public TimeTabs(GalveLio.Logic.ClsQueueLogic objClsQueueLogic, bool isDisplayTypeIsGrid, string strCommunityId)
        {
            InitializeComponent();
            obCommonFun = TimeCommonFunction.GetInstance();
            this.objClsQueueLogic = objClsQueueLogic;
            ResetData(isDisplayTypeIsGrid, strCommunityId);
        }

        /// <summary>
        /// Only stores the values. A list that already exists picks them up only on the blNewObject
        /// true path of OnDisplayTimeAccountList or OnDisplayReportList.
        /// </summary>
        public void ResetData(bool isDisplayTypeIsGrid, string strCommunityId)
        {
            try
            {
                this.isDisplayTypeIsGrid = isDisplayTypeIsGrid;
                strParentId = strCommunityId;
            }
            catch (Exception we)
            {
                Console.WriteLine(we.StackTrace);
            }
        }

        private void TimeTc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged also bubbles up from selectors nested inside the tab content,
                // so the added item must be a TabItem with the expected name.
                if (e.AddedItems.Count > 0 && e.AddedItems[0] is TabItem && (e.AddedItems[0] as TabItem).Name == "ReportsTab")
                {
                    // With an internet value of zero, selecting a tab neither creates nor
                    // refreshes its list.
                    if (obCommonFun != null && obCommonFun.GetInternetValue() != 0)
                    {
                        if (obReportListUC != null)
                        {
                            // Uses the list's own parent id, not strParentId, so an id passed to
                            // ResetData does not reach an existing report list here.
                            obReportListUC.ResetFilters(obReportListUC.strParentId);
                            obReportListUC.GetFiterData();
                        }
                        else
                        {
                            // On this null branch blNewObject is not read; the list is simply
                            // created.
                            OnDisplayReportList(true);
                        }
                    }
                }
                else if (e.AddedItems.Count > 0 && e.AddedItems[0] is TabItem && (e.AddedItems[0] as TabItem).Name == "AccountsTab")
                {
                    if (obCommonFun != null && obCommonFun.GetInternetValue() != 0)
                    {
                        if (obTimeAccountListUC != null)
                        {
                            // Reloads from the server without resetting filters, unlike the
                            // blNewObject path of OnDisplayTimeAccountList.
                            obTimeAccountListUC.DisplayTimeAccountOfServer(0, false);
                        }
                        else
                        {
                            OnDisplayTimeAccountList(true);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void OnDisplayTimeAccountList(bool blNewObject)
        {
            try
            {
                // Progress stays on until DisplayTimeAccountsUI runs, either when the list raises
                // evtDisplayTimeAccountList or on the back path below.
                ChangeProgress(true, null);
                if (obTimeAccountListUC == null)
                {
                    obTimeAccountListUC = new TimeAccount.TimeAccountsListUC(objClsQueueLogic, AccountsHeaderTxt, isDisplayTypeIsGrid, strParentId);
                    // All four list events are subscribed once, at creation; the list is never
                    // rebuilt, so they are never subscribed twice.
                    obTimeAccountListUC.evtDisplayTimeAccountList += ObTimeAccountListUC_evtDisplayTimeAccountList;
                    obTimeAccountListUC.evtProgress += obTimeAccountViewUC_evtShowProgress;
                    obTimeAccountListUC.evtView += ObTimeAccountListUC_evtView;
                    obTimeAccountListUC.evtUpdateStatus += ObTimeAccountListUC_evtUpdateStatus;
                    AccountsTab.Content = obTimeAccountListUC;
                }
                else
                {
                    // True means reset the filters to the current display type and parent id, then
                    // reload. False, used by the back handler, only resets the UI and shows the
                    // list already loaded.
                    if (blNewObject)
                    {
                        obTimeAccountListUC.ResetFilters(isDisplayTypeIsGrid, strParentId);
                        obTimeAccountListUC.DisplayTimeAccountOfServer(0, true);
                    }
                    else
                    {
                        obTimeAccountListUC.ResetUI();
                        DisplayTimeAccountsUI();
                    }
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }
        /// <summary>
        /// Copies the application font family, size and normal weight from the style library onto
        /// both tab header text blocks.
        /// </summary>
        private void UpdateStyle()
        {
            try
            {
                DialogueUILib.StyleLibrary obStyle = DialogueUILib.StyleLibrary.Instance();
                AccountsHeaderTxt.FontFamily = obStyle.ffApp;
                AccountsHeaderTxt.FontSize = obStyle.dbTextFontSize;
                AccountsHeaderTxt.FontWeight = obStyle.fwNormal;

                ReportsHeaderTxt.FontFamily = obStyle.ffApp;
                ReportsHeaderTxt.FontSize = obStyle.dbTextFontSize;
                ReportsHeaderTxt.FontWeight = obStyle.fwNormal;
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        /// <summary>
        /// Passes list status updates to the parent unchanged.
        /// </summary>
        private void ObTimeAccountListUC_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                if (evtUpdateStatus != null)
                    evtUpdateStatus(sender, e);
            }
            catch (Exception r)
            {
                Console.WriteLine(r.StackTrace);
            }
        }

        /// <summary>
        /// Has no try block and assumes obTimeAccountListUC exists, so any exception reaches the
        /// caller. It puts the list back into the tab, writes the count of loaded accounts into the
        /// list's title, and turns progress off.
        /// </summary>
        private void DisplayTimeAccountsUI()
        {
            AccountsTab.Content = obTimeAccountListUC;
            obTimeAccountListUC.obTimeAccountsLogic.UpdateTimeAccountCount(obTimeAccountListUC.TitleTxt, obTimeAccountListUC.obTimeAccountsLogic.lstTimeAccounts.Count);
            ChangeProgress(false, null);
        }

        private void ObTimeAccountListUC_evtView(object sender, EventArgs e)
        {
            try
            {
                if (evtTimeAccountView != null)
                    evtTimeAccountView(sender, e);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void ObTimeAccountListUC_evtDisplayTimeAccountList(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the delegate on the UI thread and blocks until it finishes,
            // so the list can raise this event from a background thread. Errors are rethrown to
            // the raiser.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                try
                {
                    DisplayTimeAccountsUI();
                }
                catch (Exception)
                {
                    throw;
                }
            }));
        }

        private void obTimeAccountViewUC_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // Forwards the list's sender as the progress value.
                ChangeProgress(sender, null);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        /// <summary>
        /// Returns to the existing account list without reloading it.
        /// </summary>
        private void obTimeAccountViewUC_evtBack(object sender, EventArgs e)
        {
            OnDisplayTimeAccountList(false);
        }

        /// <summary>
        /// Follows the same lazy create-or-refresh pattern as OnDisplayTimeAccountList.
        /// </summary>
        private void OnDisplayReportList(bool blNewObject)
        {
            try
            {
                ChangeProgress(true, null);
                if (obReportListUC == null)
                {
                    // Receives only the header and parent id; no display-type flag is passed to
                    // reports.
                    obReportListUC = new ReportsListUC(ReportsHeaderTxt, strParentId);
                    obReportListUC.evtDisplayReportList += ObReportListUC_evtDisplayReportList;
                    obReportListUC.evtProgress += obReportViewUC_evtShowProgress;
                    obReportListUC.evtView += ObReportListUC_evtView;
                    obReportListUC.evtUpdateStatus += ObReportListUC_evtUpdateStatus;
                    ReportsTab.Content = obReportListUC;
                }
                else
                {
                    if (blNewObject)
                    {
                        // Resets the filters to the current parent id and fetches filtered data
                        // again; progress is cleared when the list raises evtDisplayReportList.
                        obReportListUC.ResetFilters(strParentId);
                        obReportListUC.GetFiterData();
                    }
                    else
                    {
                        obReportListUC.ResetUI();
                        DisplayReportsUI();
                    }
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }
        private void ObReportListUC_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                if (evtUpdateStatus != null)
                    evtUpdateStatus(sender, e);
            }
            catch (Exception r)
            {
                Console.WriteLine(r.StackTrace);
            }
        }

        private void DisplayReportsUI()
        {
            // Unlike the accounts path, no count is written to a title here.
            ReportsTab.Content = obReportListUC;
            ChangeProgress(false, null);
        }

        private void ObReportListUC_evtView(object sender, EventArgs e)
        {
            try
            {
                if (evtReportView != null)
                    evtReportView(sender, e);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void ObReportListUC_evtDisplayReportList(object sender, EventArgs e)
        {
            // Marshalled to the UI thread for the same reason as the account list's display event.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                try
                {
                    DisplayReportsUI();
                }
                catch (Exception)
                {
                    throw;
                }
            }));
        }

        private void obReportViewUC_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                ChangeProgress(sender, null);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        /// <summary>
        /// Returns to the existing report list without refetching.
        /// </summary>
        private void obReportViewUC_evtBack(object sender, EventArgs e)
        {
            OnDisplayReportList(false);
        }

        /// <summary>
        /// Raises evtShowProgress when anyone is subscribed. An exception thrown by a subscriber is
        /// only written to the console, so a failing progress handler never stops the load that
        /// called it.
        /// </summary>
        private void ChangeProgress(object sender, EventArgs e)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(sender, e);
            }
            catch (Exception r)
            {
                Console.WriteLine(r.StackTrace);
            }
        }
    }
}
