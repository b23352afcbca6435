/*
 * Shows one time entry, bound as the DataContext, with a context menu of edit, delete, archive,
 * draft and approve actions. The menu items shown depend on the entry's datastatus and on
 * GetInternetValue. Each status-changing action asks for confirmation and raises
 * evtProgress(true). It then queues the operation through TimesLogic.AddOtherTimeOperationToQueue
 * on a background thread and raises evtProgress(false) in a finally block. On success it raises
 * evtBack; on failure it raises evtUpdateStatus with the message text. Edit raises evtEdit, first
 * loading time accounts from the server when the cached list is empty and GetInternetValue is
 * nonzero. UpdateStatus applies a result dictionary to the bound entry when the ids match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimeLibrary1.Library.Logic;
using TimeVisualList1.Library;
using Threading = System.Threading;

namespace TimeLibrary1
{
    /// <summary>
    /// Interaction logic for TimeView.xaml
    /// </summary>
    public partial class TimeView : UserControl
    {
        /// <summary>
        /// Supplied by the creator; its lstTimeAccounts decides whether edit needs a server fetch,
        /// and it performs every queued operation.
        /// </summary>
        TimesLogic obTimesLogic = null;
        /// <summary>
        /// Only GetInternetValue is used here: a nonzero result takes the branches that show the
        /// status menu or fetch from the server.
        /// </summary>
        TimeCommonFunction obCommonFun;
        public event EventHandler evtBack;
        /// <summary>
        /// The payload travels in the sender: a boxed true when work starts and false when it ends,
        /// with null args.
        /// </summary>
        public event EventHandler evtProgress;
        /// <summary>
        /// Raised with this view as sender, so a handler can reach obRefTime through it.
        /// </summary>
        public event EventHandler evtEdit;
        /// <summary>
        /// The sender is the error message string and the args are null.
        /// </summary>
        public event EventHandler evtUpdateStatus;

        /// <summary>
        /// The entry this view acts on; it is also the DataContext, so the XAML bindings read from
        /// it.
        /// </summary>
        public TimeVisualList1.Library.TimeVisualPanelData obRefTime;

        public TimeView(TimesLogic obTimesLogic, TimeVisualList1.Library.TimeVisualPanelData obRefTime)
        {
            InitializeComponent();
            this.obTimesLogic = obTimesLogic;

            obCommonFun = TimeCommonFunction.GetInstance();
            this.obRefTime = obRefTime;
            this.DataContext = obRefTime;
            
        }


        /// <summary>
        /// Runs the edit path at once on the caller's thread, whereas StartEdit waits first.
        /// </summary>
        public void SetEdit()
        {
            try
            {
                EditMenu_Click(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void StartEdit()
        {
            try
            {
                // StartEdit returns immediately. A background thread waits 200 ms and then runs
                // EditMenu_Click on the UI thread through Dispatcher.Invoke, catching and logging
                // exceptions on both threads.
                Threading::Thread objThread = new Threading::Thread(delegate () {
                    try
                    {
                        Threading::Thread.Sleep(200);
                        this.Dispatcher.Invoke(delegate
                        {
                            try
                            {
                                EditMenu_Click(null, null);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        });
                    }
                    catch (Exception ex)
                    {

                        Console.WriteLine(ex.StackTrace);
                    }
                });
                // A background thread does not keep the process running at exit if the wait is
                // still pending.
                objThread.IsBackground = true;
                objThread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Expects the keys "id" and "status", and also "datastatus" when status is "1". For a
        /// matching id, {status "1", datastatus "Complete"} sets queuestatus "live" and datastatus
        /// "Complete". Any other status sets "error" and leaves datastatus alone. A missing key
        /// throws and is logged; if only datastatus is missing, queuestatus has already become
        /// "live".
        /// </summary>
        public void UpdateStatus(Dictionary<string, string> dicResult)
        {
            try
            {
                if (dicResult["id"] == obRefTime.id)
                {
                    if (dicResult["status"] == "1")
                    {
                        obRefTime.queuestatus = "live";
                        obRefTime.datastatus = dicResult["datastatus"];
                    }
                    else
                    {
                        obRefTime.queuestatus = "error";
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void BackImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (evtBack != null)
                evtBack(null, null);
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                // Scrolling stays off while the menu is open and is turned back on in
                // ContextMenu_Closed.
                MainScrol.IsEnabled = false;
                // Every item is hidden first so that only those chosen below show; an unlisted
                // datastatus leaves the menu empty when GetInternetValue is nonzero.
                EditMenu.Visibility = Visibility.Collapsed;
                DeleteMenu.Visibility = Visibility.Collapsed;
                CompleteMenu.Visibility = Visibility.Collapsed;
                DraftMenu.Visibility = Visibility.Collapsed;
                ApproveMenu.Visibility = Visibility.Collapsed;
                // For example, with a nonzero value, "Draft" shows Edit, Delete and Approve, and
                // "Complete" shows Delete only; with zero, only Edit shows, whatever the status.
                if (obCommonFun.GetInternetValue() != 0)
                {
                    switch (obRefTime.datastatus)
                    {
                        case "Active":
                            EditMenu.Visibility = Visibility.Visible;
                            DeleteMenu.Visibility = Visibility.Visible;
                            CompleteMenu.Visibility = Visibility.Visible;
                            DraftMenu.Visibility = Visibility.Visible;
                            break;
                        case "Draft":
                            EditMenu.Visibility = Visibility.Visible;
                            DeleteMenu.Visibility = Visibility.Visible;
                            ApproveMenu.Visibility = Visibility.Visible;
                            break;
                        case "Complete":
                            DeleteMenu.Visibility = Visibility.Visible;
                            break;
                        case "Cancelled":
                            DeleteMenu.Visibility = Visibility.Visible;
                            break;
                    }
                }
                else
                {
                    EditMenu.Visibility = Visibility.Visible;
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void EditMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A non-empty cached list raises evtEdit at once, with no progress events and no
                // server call.
                if (obTimesLogic.lstTimeAccounts.Count > 0)
                {
                    if (evtEdit != null)
                        evtEdit(this, null);
                }
                else
                {
                    // With an empty list and a nonzero value, accounts are fetched on a background
                    // thread first; with zero, evtEdit is raised anyway and the list stays empty.
                    if (obCommonFun.GetInternetValue() != 0)
                    {
                        if (evtProgress != null)
                            evtProgress(true, null);
                        Threading::Thread objThread = new Threading::Thread(delegate ()
                        {
                            try
                            {
                                try
                                {
                                    // evtEdit is raised on the UI thread only after this call
                                    // returns; if it throws, the Invoke is skipped and evtEdit is
                                    // not raised.
                                    obTimesLogic.GetTimeAccountsListFromServer(this.Dispatcher);
                                    this.Dispatcher.Invoke(delegate
                                    {
                                        try
                                        {
                                            if (evtEdit != null)
                                                evtEdit(this, null);
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }
                            finally
                            {
                                // The finally block turns progress off even when the fetch fails;
                                // it runs on the background thread, so subscribers receive it
                                // there.
                                if (evtProgress != null)
                                    evtProgress(false, null);
                            }
                        });

                        objThread.IsBackground = true;
                        objThread.Start();
                    }
                    else
                    {
                        if (evtEdit != null)
                            evtEdit(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        
        /// <summary>
        /// Queues the operation "complete", which the user sees as an archive.
        /// </summary>
        private void CompleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               // Show blocks until the user answers; any answer but Yes does nothing and raises no
               // progress events.
               MessageBoxResult result = MessageBox.Show("Confirm Archive?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if(result == MessageBoxResult.Yes)
                {
                    if (evtProgress != null)
                        evtProgress(true, null);
                    Threading::Thread objThread = new Threading::Thread(delegate ()
                    {
                        try
                        {
                            try
                            {
                                // A true result raises evtBack straight from this background
                                // thread; a false result reports the error on the UI thread.
                                if (obTimesLogic.AddOtherTimeOperationToQueue(obRefTime, "complete", this.Dispatcher))
                                {
                                    if (evtBack != null)
                                        evtBack(null, null);
                                }
                                else
                                {
                                    // The sender of evtUpdateStatus carries the message text shown
                                    // to the listener.
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Threading::ThreadStart(delegate//UI is called from other thread, so we need dispatcher
                                    {
                                        if (evtUpdateStatus != null)
                                            evtUpdateStatus("Error in archive time.", null);
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                        finally
                        {
                            // Progress is turned off after success, failure or an exception in the
                            // queue call.
                            if (evtProgress != null)
                                evtProgress(false, null);
                        }
                    });

                    objThread.IsBackground = true;
                    objThread.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Follows the same confirm, progress, queue and report pattern as CompleteMenu_Click, with
        /// the operation "draft".
        /// </summary>
        private void DraftMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show("Confirm Draft?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    if (evtProgress != null)
                        evtProgress(true, null);
                    Threading::Thread objThread = new Threading::Thread(delegate ()
                    {
                        try
                        {
                            try
                            {
                                if (obTimesLogic.AddOtherTimeOperationToQueue(obRefTime, "draft", this.Dispatcher))
                                {
                                    if (evtBack != null)
                                        evtBack(null, null);
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Threading::ThreadStart(delegate//UI is called from other thread, so we need dispatcher
                                    {
                                        if (evtUpdateStatus != null)
                                            evtUpdateStatus("Error in draft time.", null);
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                        finally
                        {
                            if (evtProgress != null)
                                evtProgress(false, null);
                        }
                    });

                    objThread.IsBackground = true;
                    objThread.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Follows the same pattern with the operation "delete"; on success evtBack is raised.
        /// </summary>
        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show("Confirm Delete?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    if (evtProgress != null)
                         evtProgress(true, null);
                    Threading::Thread objThread = new Threading::Thread(delegate ()
                    {
                        try
                        {
                            try
                            {
                                if (obTimesLogic.AddOtherTimeOperationToQueue(obRefTime, "delete", this.Dispatcher))
                                {
                                    if (evtBack != null)
                                        evtBack(null, null);
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Threading::ThreadStart(delegate//UI is called from other thread, so we need dispatcher
                                    {
                                        if (evtUpdateStatus != null)
                                            evtUpdateStatus("Error in delete time.", null);
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                        finally
                        {
                            if (evtProgress != null)
                                evtProgress(false, null);
                        }
                    });

                    objThread.IsBackground = true;
                    objThread.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Paired with ContextMenu_Opened, which disabled scrolling.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            MainScrol.IsEnabled = true;
        }

        /// <summary>
        /// Follows the same pattern with the operation "approve"; this item is only offered for
        /// Draft entries when GetInternetValue is nonzero.
        /// </summary>
        private void ApproveMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show("Confirm Approve?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    if (evtProgress != null)
                        evtProgress(true, null);
                    Threading::Thread objThread = new Threading::Thread(delegate ()
                    {
                        try
                        {
                            try
                            {
                                if (obTimesLogic.AddOtherTimeOperationToQueue(obRefTime, "approve", this.Dispatcher))
                                {
                                    if (evtBack != null)
                                        evtBack(null, null);
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Threading::ThreadStart(delegate//UI is called from other thread, so we need dispatcher
                                    {
                                        if (evtUpdateStatus != null)
                                            evtUpdateStatus("Error in approve time.", null);
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                        finally
                        {
                            if (evtProgress != null)
                                evtProgress(false, null);
                        }
                    });

                    objThread.IsBackground = true;
                    objThread.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MoreImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens MainGrid's context menu from the More image; if the grid has no
                // ContextMenu, the resulting exception is logged.
                MainGrid.ContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
