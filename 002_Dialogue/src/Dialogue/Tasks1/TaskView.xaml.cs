/*
 * Code-behind for a task detail view whose bindings resolve against the DialogueVisualPanelData
 * given at construction. UpdateStatus lets the owner push a server result into that task,
 * switching its queue state to live or error. The context menu shows only the actions allowed for
 * the task's current data state. Each action asks for confirmation, raises evtProgress with true,
 * then calls the matching TasksLogic server method on a background thread. Success raises evtBack,
 * failure reports a message through evtUpdateStatus on the UI thread, and evtProgress is raised
 * with false in every outcome.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;

using DialogueVisualPanel;
using Dialogue.Library;



namespace Dialogue.Tasks1
{
    /// <summary>
    /// Interaction logic for TaskView.xaml
    /// </summary>
    public partial class TaskView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Performs the server calls for complete, draft, delete and approve.
        /// </summary>
        private TasksLogic obTasksLogic = null;
        DialogueCommonFunction obCommonFun;
        /// <summary>
        /// The task this view shows and acts on; it is also the DataContext, so the view's bindings
        /// read from it.
        /// </summary>
        public DialogueVisualPanelData obRefTask;
        /// <summary>
        /// Events for the host. evtBack asks to leave the view. evtProgress carries a boxed bool as
        /// sender to show or hide progress. evtEdit passes this view as sender, and evtUpdateStatus
        /// carries an error message string as sender.
        /// </summary>
        public event EventHandler evtBack;
        public event EventHandler evtProgress;
        public event EventHandler evtEdit;
        public event EventHandler evtUpdateStatus;

        public TaskView(TasksLogic obTasksLogic, DialogueVisualPanelData obRefTask)
        {
            InitializeComponent();
            this.obTasksLogic = obTasksLogic;
            // Shared instance consulted through GetInternetValue each time the menu opens.
            obCommonFun = DialogueCommonFunction.GetInstance(); 
            this.obRefTask = obRefTask;
            this.DataContext = obRefTask;
        }

        public void UpdateStatus(TasksParsingData1 obTasksParsingData)
        {
            try
            {
                // A result for a different task id leaves this task unchanged.
                if (obTasksParsingData.id == obRefTask.strId)
                {
                    // A status of 1 counts as success; any other value, including 0, marks the
                    // task as error. Both "live" and "error" are queue states that
                    // QueuestatusToImage maps to icons.
                    if (obTasksParsingData.status == 1)
                    {
                        obRefTask.strQueueStatus = "live";
                        // A null datastatus keeps the previous data state, while a value such as
                        // "complete" replaces it.
                        obRefTask.strDataStatus = obTasksParsingData.datastatus != null ? obTasksParsingData.datastatus : obRefTask.strDataStatus;
                    }
                    else
                    {
                        obRefTask.strQueueStatus = "error";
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
            {
                // Raised with null sender and args; the host decides what going back means.
                evtBack(null, null);
            }
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                // Scrolling stays disabled while the menu is open and is re-enabled in
                // ContextMenu_Closed.
                MainScrol.IsEnabled = false;
                // Every item is hidden first, so items shown for an earlier state do not remain
                // visible.
                EditMenu.Visibility = Visibility.Collapsed;
                DeleteMenu.Visibility = Visibility.Collapsed;
                CompleteMenu.Visibility = Visibility.Collapsed;
                DraftMenu.Visibility = Visibility.Collapsed;
                ApproveMenu.Visibility = Visibility.Collapsed;
                // When GetInternetValue returns 0, the state switch is skipped and only Edit is
                // offered.
                if (obCommonFun.GetInternetValue() != 0)
                {
                    // The comparison is case-sensitive. "Active" shows Edit, Delete, Complete and
                    // Draft, while "active" or "Inactive" fall to default and leave every item
                    // hidden.
                    switch (obRefTask.strDataStatus)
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
                        default:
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
            if (evtEdit != null)
            {
                // Unlike the other events, this one passes the view itself as sender.
                evtEdit(this, null);
            }
        }

        private void CompleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any answer but Yes leaves the task untouched and raises no events.
                MessageBoxResult intResult = System.Windows.MessageBox.Show("Confirm Complete?", "Dialogue", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                if (intResult == MessageBoxResult.Yes)
                {
                    if (evtProgress != null)
                    {
                        // Raised on the UI thread before the worker starts, with true boxed as
                        // sender.
                        evtProgress(true, null);
                    }
                    // The server call runs off the UI thread so the view stays responsive; the
                    // view's Dispatcher is handed to CompleteTaskFromServer as well.
                    Thread t = new Thread(() =>
                    {
                        try
                        {
                            if (obTasksLogic.CompleteTaskFromServer(obRefTask, this.Dispatcher))
                            {
                                if (evtBack != null)
                                {
                                    // On success, evtBack is raised directly from the worker
                                    // thread, not through the Dispatcher.
                                    evtBack(null, null);
                                }
                            }
                            else
                            {
                                // The failure message is marshaled to the UI thread with
                                // Dispatcher.Invoke, which blocks the worker until subscribers
                                // return.
                                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    if (evtUpdateStatus != null)
                                    {
                                        evtUpdateStatus("Error in complete task.", null);
                                    }
                                }));
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception from the server call raises neither evtBack nor
                            // evtUpdateStatus; it is only written to the console.
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            // Runs after success, failure or exception, so the earlier
                            // evtProgress(true) is followed by evtProgress(false) in each outcome;
                            // this one is raised on the worker thread.
                            if (evtProgress != null)
                            {
                                evtProgress(false, null);
                            }
                        }
                    });
                    // As a background thread, it does not keep the process alive if the app exits
                    // mid-call.
                    t.IsBackground = true;
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DraftMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same confirm, progress, worker and report sequence as CompleteMenu_Click,
                // calling DraftTaskFromServer instead.
                MessageBoxResult intResult = System.Windows.MessageBox.Show("Confirm Draft?", "Dialogue", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                if (intResult == MessageBoxResult.Yes)
                {
                    if (evtProgress != null)
                    {
                        evtProgress(true, null);
                    }
                    Thread t = new Thread(() =>
                    {
                        try
                        {
                            if (obTasksLogic.DraftTaskFromServer(obRefTask, this.Dispatcher))
                            {
                                if (evtBack != null)
                                {
                                    evtBack(null, null);
                                }
                            }
                            else
                            {
                                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    if (evtUpdateStatus != null)
                                    {
                                        evtUpdateStatus("Error in draft task.", null);
                                    }
                                }));
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            if (evtProgress != null)
                            {
                                evtProgress(false, null);
                            }
                        }
                    });
                    t.IsBackground = true;
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same sequence as CompleteMenu_Click, calling DeleteTaskFromServer; on success
                // evtBack lets the host leave the removed task.
                MessageBoxResult intResult = System.Windows.MessageBox.Show("Confirm Delete?", "Dialogue", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                if (intResult == MessageBoxResult.Yes)
                {
                    if (evtProgress != null)
                    {
                        evtProgress(true, null);
                    }
                    Thread t = new Thread(() =>
                    {
                        try
                        {
                            if (obTasksLogic.DeleteTaskFromServer(obRefTask, this.Dispatcher))
                            {
                                if (evtBack != null)
                                {
                                    evtBack(null, null);
                                }
                            }
                            else
                            {
                                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    if (evtUpdateStatus != null)
                                    {
                                        evtUpdateStatus("Error in delete task.", null);
                                    }
                                }));
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            if (evtProgress != null)
                            {
                                evtProgress(false, null);
                            }
                        }
                    });
                    t.IsBackground = true;
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            // Restores the scrolling that ContextMenu_Opened disabled.
            MainScrol.IsEnabled = true;
        }

        private void ApproveMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same sequence as CompleteMenu_Click, calling ApproveTaskFromServer; the Approve
                // item is offered only for a "Draft" task.
                MessageBoxResult intResult = System.Windows.MessageBox.Show("Confirm Approve?", "Dialogue", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                if (intResult == MessageBoxResult.Yes)
                {
                    if (evtProgress != null)
                    {
                        evtProgress(true, null);
                    }
                    Thread t = new Thread(() =>
                    {
                        try
                        {
                            if (obTasksLogic.ApproveTaskFromServer(obRefTask, this.Dispatcher))
                            {
                                if (evtBack != null)
                                {
                                    evtBack(null, null);
                                }
                            }
                            else
                            {
                                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    if (evtUpdateStatus != null)
                                    {
                                        evtUpdateStatus("Error in approve task.", null);
                                    }
                                }));
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            if (evtProgress != null)
                            {
                                evtProgress(false, null);
                            }
                        }
                    });
                    t.IsBackground = true;
                    t.Start();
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
                // If MainGrid has no ContextMenu, the resulting NullReferenceException is caught
                // and only logged.
                MainGrid.ContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

    }
}
