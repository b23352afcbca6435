/*
 * Hosts a WPF task list backed by one TasksLogic instance, with an add-task panel that swaps
 * visibility with the list. The constructor binds the list to obTasksLogic.lstTasks, hooks the
 * progress events of TasksLogic and can start the first server fetch. DisplayTasksOfServer reloads
 * or pages the list on a background thread; a static lock serializes these fetches, and a flag
 * chooses between the direct API and the assistant path. User actions from the list (view,
 * approve, draft, complete, delete) ask for confirmation, run the matching TasksLogic server call
 * on a new background thread and report busy state through evtProgress, with a boolean as sender.
 * Results reach the host through evtView, evtBack, evtDisplayTaskList and evtUpdateStatus, several
 * of which are raised from background threads. GetStatusImage maps queue and data status strings
 * to an image file under DialogueLibCommonStaticData.strImagePath.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging; 
using System.Windows.Threading;
using Dialogue.Library;
using DialogueLibrary.Logic;
using DialogueVisualList;
using DialogueVisualPanel;
using GalveLio.Logic;

namespace Dialogue.Tasks1
{
    /// <summary>
    /// Interaction logic for TasksListUC.xaml
    /// </summary>
    public partial class TasksListUC : UserControl
    {
        // Variables
        DialogueCommonFunction obCommonFun;
        /// <summary>
        /// Queue logic received from the host; the constructor passes it to TasksLogic together
        /// with the assistant logic.
        /// </summary>
        ClsQueueLogic objClsQueueLogic = null;
        /// <summary>
        /// Public so the host can reach the task list, paging and filter state; the visual list and
        /// the add-task panel are both given this same instance.
        /// </summary>
        public TasksLogic obTasksLogic = null;
        /// <summary>
        /// Assistant logic handed straight to TasksLogic in the constructor; this control only
        /// stores it.
        /// </summary>
        AssistantLib.Logic.AssistantLogic obAssistantLogic = null;
        /// <summary>
        /// Static, so one lock is shared by every TasksListUC instance: at most one
        /// DisplayTasksOfServer fetch runs at a time across all of them, and later fetches wait in
        /// Monitor.Enter.
        /// </summary>
        private static object objLockConversationMemberList = new object(); 

        /// <summary>
        /// View options stored by UpdateParameters; all start as true, the same as the parameter
        /// defaults there.
        /// </summary>
        bool isNewNeed = true;
        bool isFilterNeed = true;
        bool isSearchNeed = true;
        bool isChangeCollectionType = true;
        bool isDisplayDefaultList = true;
        bool isViewDetailsNeed = true;
        /// <summary>
        /// Chooses the fetch path in DisplayTasksOfServer, and also decides whether ShowProgress
        /// runs after a fetch (only when this is false).
        /// </summary>
        bool isCalAPIUsingAssistance = true;

        // Events
        public event EventHandler evtView;
        /// <summary>
        /// Raised with the affected task as sender after a successful approve, draft, complete or
        /// delete; it is raised on the background worker thread, not the UI thread.
        /// </summary>
        public event EventHandler evtBack;
        /// <summary>
        /// The sender is the boxed blTypeCal value given to DisplayTasksOfServer (true for the
        /// constructor's first load, false when paging). It is raised from the worker thread after
        /// each fetch attempt, even a failed one.
        /// </summary>
        public event EventHandler evtDisplayTaskList;
        /// <summary>
        /// The sender is a boxed bool: true while work runs and false when it ends. Raised from
        /// both UI and worker threads, so handlers run on whichever thread raised it.
        /// </summary>
        public event EventHandler evtProgress;
        /// <summary>
        /// Forwards the add-task panel's evtUpdateStatus with its original sender and arguments.
        /// </summary>
        public event EventHandler evtUpdateStatus;

        // Constructor
        public TasksListUC(ClsQueueLogic obQueueLogic, AssistantLib.Logic.AssistantLogic obAssistantLogic, string strMemberId, string strCommunityId, bool needTocallAPI, bool isCalAPIUsingAssistance)
        {
            // Must run first: the named XAML elements TasksVLst and obAddTask are only assigned by
            // InitializeComponent, and the lines below use both.
            InitializeComponent();

            // Set Values
            obCommonFun = DialogueCommonFunction.GetInstance();
            // Stored before TasksLogic is built below, which receives this reference.
            objClsQueueLogic = obQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            // Set before the optional fetch at the end of the constructor, because
            // DisplayTasksOfServer reads it to choose the API path.
            this.isCalAPIUsingAssistance = isCalAPIUsingAssistance;

            // Logic
            obTasksLogic = new TasksLogic(objClsQueueLogic, obAssistantLogic, strMemberId, strCommunityId);
            // Subscribed before any fetch starts, so messages raised by the first load are not
            // missed; this handler shows "No tasks available." only when the list is empty.
            obTasksLogic.evtShowProgressMessage += ObTasksLogic_evtShowProgressMessage;
            // TasksLogic raises this with a bool as sender; the handler moves it to the UI thread
            // before re-raising it as evtProgress.
            obTasksLogic.evtShowProgress += ObConversationMembersLogic_evtShowProgress;

            // Context Menu
            List<DialogueContextMenuData> lstContextMenu = new List<DialogueContextMenuData>();
            // The only context menu entry; its name "view" must match the case in
            // TasksVLst_evtItemContextMenu, which routes it to the same path as selecting the
            // item.
            lstContextMenu.Add(new DialogueContextMenuData("view", DialogueLibCommonStaticData.dicAllTexts["viewtitle"], "", false, false));

            // Display List
            TasksVLst.DisplayVisualList(true, false, obTasksLogic.lstTasks, lstContextMenu, DialogueVisualListProvider.strListType.Tasks, true, false, false, false, false, false, false, false, "", true);

            // Add Task
            obAddTask.InitializeEditTask(null, obTasksLogic);
            // The add panel is initialised with no task and the shared obTasksLogic before its
            // data is prepared, so it works on the same logic object as the list.
            obAddTask.AddTaskUpdateData();

            // Load From Server
            if (needTocallAPI) DisplayTasksOfServer(0, true);
        }

        // Method -- Update List View Parameters
        public void UpdateParameters(bool isNewNeed = true, bool isFilterNeed = true
            , bool isSearchNeed = true, bool isChangeCollectionType = true
            , bool isDisplayDefaultList = true, bool isViewDetailsNeed = true)
        {
            // Only plain field assignments happen here; calling with no arguments sets every
            // option back to true.
            try
            {
                this.isNewNeed = isNewNeed;
                this.isFilterNeed = isFilterNeed;
                this.isSearchNeed = isSearchNeed;
                this.isChangeCollectionType = isChangeCollectionType;
                this.isDisplayDefaultList = isDisplayDefaultList;
                this.isViewDetailsNeed = isViewDetailsNeed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        // Method -- Reset Filters
        public void ResetFilters(string strMember, string strCommunityId)
        {
            try
            {
                // An empty search text and the "live" status filter are the starting filter state;
                // member and community are replaced as well.
                obTasksLogic.strSearchText = "";
                obTasksLogic.strStatusFilter = "live";
                obTasksLogic.strMemberId = strMember;
                obTasksLogic.strCommunityId = strCommunityId;
                // This method only changes filter state and the search box; it does not fetch, so
                // the list changes only after a later DisplayTasksOfServer call.
                TasksVLst.ClearSearch();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        // -- Inner List Events --
        private void TasksVLst_evtItemContextMenu(object sender, EventArgs e)
        {
            try
            {
                // The menu item carries its task in Tag; if sender is not a MenuItem, the null
                // dereference is caught below and nothing happens.
                MenuItem lblbinding = sender as MenuItem;
                // Get Conversation
                DialogueVisualPanelData obTask = (lblbinding.Tag as DialogueVisualPanelData);

                // The switch uses the item's Name, which was set from the first argument of
                // DialogueContextMenuData in the constructor; names other than "view" are ignored.
                switch (lblbinding.Name)
                {
                    case "view":
                        // The task is passed as sender because TasksVLst_evtSelctedItem reads its
                        // data from sender, not from the event args.
                        TasksVLst_evtSelctedItem(obTask, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens a task only when its queue status is exactly "live" (case-sensitive); tasks still
        /// queued, processing or in error are ignored. The server call runs on a worker thread, and
        /// evtView is raised only when TaskFromServer returns "done".
        /// </summary>
        private void TasksVLst_evtSelctedItem(object sender, EventArgs e)
        {
            try
            {
                // Get Conversation
                DialogueVisualPanelData obRefTask = (sender as DialogueVisualPanelData);
                // Check Refernce Data
                if (obRefTask.strQueueStatus == "live")
                {
                    // Display Progress
                    if (evtProgress != null) evtProgress(true, null);

                    // Thread -- Background Processing
                    System.Threading.Thread ttReadMark;
                    // Runs TaskFromServer off the UI thread and gives it this control's
                    // Dispatcher; "done" raises evtView from this worker thread, "error" shows a
                    // message box through the Dispatcher, and any other result is silently
                    // ignored.
                    ttReadMark = new System.Threading.Thread(delegate ()
                    {
                        try
                        {
                            // Get Result
                            string strResult = obTasksLogic.TaskFromServer(obRefTask, this.Dispatcher);

                            // Check Status
                            if (strResult == "done")
                            {
                                // Send Event
                                if (evtView != null) evtView(obRefTask, null);
                            }
                            else if (strResult == "error")
                            {
                                // Error
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate ()
                                {
                                    MessageBox.Show("Error in process. Please try again.", "Dialogue");
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            // Display Progress
                            if (evtProgress != null) evtProgress(false, null);
                        }
                    });
                    // As a background thread it does not keep the process alive if the application
                    // closes while the request is still running.
                    ttReadMark.IsBackground = true;
                    ttReadMark.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles the list's plain status-change event. The task's data status is lowercased, so
        /// "Active" and "ACTIVE" both match; a null status throws in ToLower and is caught below.
        /// </summary>
        private void TasksVLst_evtChangeStatus(object sender, EventArgs e)
        {
            try
            {
                // Get Conversation
                DialogueVisualPanelData obTaskData = (sender as DialogueVisualPanelData);

                // Check
                switch (obTaskData.strDataStatus.ToLower())
                {
                    // An active task, once confirmed, is completed on a worker thread. Unlike the
                    // "complete" case in the DialogueDropArgs overload, evtBack is not raised
                    // here, whatever CompleteTaskFromServer returns.
                    case "active":
                        // Message Box
                        MessageBoxResult ruTasks = MessageBox.Show("Confirm Complete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        // Check Result
                        if (ruTasks == MessageBoxResult.Yes)
                        {
                            // Display Progress
                            ChangeProgressVisiblity(true);

                            // Thread -- Background Processing
                            System.Threading.Thread ttReadMark;
                            // Progress was switched on before this thread starts and is switched
                            // off in its finally block, so it is cleared even if the server call
                            // throws.
                            ttReadMark = new System.Threading.Thread(delegate ()
                            {
                                try
                                {
                                    // Complete
                                    obTasksLogic.CompleteTaskFromServer(obTaskData, this.Dispatcher);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    // Display Progress
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            ttReadMark.IsBackground = true;
                            ttReadMark.Start();
                        }
                        break;
                    // Drafts need no action from this event; status values other than "active" and
                    // "draft" also fall through with no effect.
                    case "draft":
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the add form before showing it, so fields from an earlier task do not carry over.
        /// </summary>
        private void TasksVLst_evtAddOutside(object sender, EventArgs e)
        {
            try
            {
                // Reset Newtasks
                obAddTask.ResetTask();

                // Hide & Show
                TasksVLst.Visibility = Visibility.Hidden;
                // Hidden, rather than Collapsed, keeps the list's layout space while the add panel
                // is shown in its place.
                obAddTask.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returning from the add panel resets it again, so both ways in and out leave the form
        /// empty.
        /// </summary>
        private void obAddTask_evtBack(object sender, EventArgs e)
        {
            try
            {
                // Reset Newtasks
                obAddTask.ResetTask();

                // Hide & Show
                TasksVLst.Visibility = Visibility.Visible;
                // Reverses the swap made in TasksVLst_evtAddOutside.
                obAddTask.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Only relays the event; the host subscribes to evtUpdateStatus to hear about status
        /// changes from the add panel.
        /// </summary>
        private void obAddTask_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {              
                // Check
                if (evtUpdateStatus != null) evtUpdateStatus(sender, e);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Overload for drag-and-drop style actions: the action name comes from sender.ToString()
        /// and the task from e.obNoteData. Each known action asks for confirmation, then runs its
        /// server call on a worker thread and raises evtBack only if that call returns true.
        /// Unknown action names do nothing.
        /// </summary>
        private void TasksVLst_evtChangeStatus(object sender, DialogueDropArgs e)
        {
            try
            {
                // Get Server
                DialogueVisualPanelData obTaskData = e.obNoteData;

                // Check
                switch (sender.ToString())
                {
                    // Approve: a true result from ApproveTaskFromServer raises evtBack with the
                    // task from the worker thread; a false result leaves only the progress reset
                    // in the finally block.
                    case "approve":
                        // Message Box
                        MessageBoxResult ruComplete = MessageBox.Show("Confirm Approve?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        // Check Result
                        if (ruComplete == MessageBoxResult.Yes)
                        {
                            // Display Progress
                            ChangeProgressVisiblity(true);

                            // Thread -- Background Processing
                            System.Threading.Thread ttReadMark;
                            // Each action gets its own thread; nothing here stops two actions on
                            // the same task from running at the same time if the user confirms
                            // twice.
                            ttReadMark = new System.Threading.Thread(delegate ()
                            {
                                try
                                {
                                    // Approve
                                    if (obTasksLogic.ApproveTaskFromServer(obTaskData, this.Dispatcher)) evtBack?.Invoke(obTaskData, null);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    // Display Progress
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            ttReadMark.IsBackground = true;
                            ttReadMark.Start();
                        }
                        break;
                    // Draft follows the same confirm, worker thread and evtBack-on-true pattern,
                    // calling DraftTaskFromServer.
                    case "draft":
                        // Message Box
                        MessageBoxResult ruDraft = MessageBox.Show("Confirm Draft?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        // Check Result
                        if (ruDraft == MessageBoxResult.Yes)
                        {
                            // Display Progress
                            ChangeProgressVisiblity(true);

                            // Thread -- Background Processing
                            System.Threading.Thread ttReadMark;
                            ttReadMark = new System.Threading.Thread(delegate ()
                            {
                                try
                                {
                                    // Draft
                                    if (obTasksLogic.DraftTaskFromServer(obTaskData, this.Dispatcher)) evtBack?.Invoke(obTaskData, null);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    // Display Progress
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            ttReadMark.IsBackground = true;
                            ttReadMark.Start(); 
                        }
                        break;
                    // Complete here raises evtBack on success, unlike the "active" case in the
                    // EventArgs overload, which completes without raising it.
                    case "complete":
                        // Message Box
                        MessageBoxResult ruCompleted = MessageBox.Show("Confirm Complete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        // Check Result
                        if (ruCompleted == MessageBoxResult.Yes)
                        {
                            // Display Progress
                            ChangeProgressVisiblity(true);

                            // Thread -- Background Processing
                            System.Threading.Thread ttReadMark;
                            ttReadMark = new System.Threading.Thread(delegate ()
                            {
                                try
                                {
                                    // Complete
                                    if (obTasksLogic.CompleteTaskFromServer(obTaskData, this.Dispatcher)) evtBack?.Invoke(obTaskData, null);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    // Display Progress
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            ttReadMark.IsBackground = true;
                            ttReadMark.Start();
                        }
                        break;
                    // Delete asks for confirmation like the other actions and raises evtBack only
                    // when DeleteTaskFromServer returns true.
                    case "delete":
                        // Message Box
                        MessageBoxResult ruDelete = MessageBox.Show("Confirm Delete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        // Check Result
                        if (ruDelete == MessageBoxResult.Yes)
                        {
                            // Display Progress
                            ChangeProgressVisiblity(true);

                            // Thread -- Background Processing
                            System.Threading.Thread ttReadMark;
                            ttReadMark = new System.Threading.Thread(delegate ()
                            {
                                try
                                {
                                    // Delete
                                    if (obTasksLogic.DeleteTaskFromServer(obTaskData, this.Dispatcher)) evtBack?.Invoke(obTaskData, null);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    // Display Progress
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            ttReadMark.IsBackground = true;
                            ttReadMark.Start();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        // Image Mouse Events
        private void Img_MouseLeave(object sender, MouseEventArgs e)
        {
            // Together with Img_MouseEnter this gives images a hover effect: half opacity while
            // the pointer is over them and full opacity after it leaves.
            try
            {
                // Get Image Lable
                Image _MyLabel = (sender as Image);
                // Restores full opacity; a sender that is not an Image causes a null dereference,
                // which is caught below.
                _MyLabel.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        private void Img_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Get Image Lable
                Image _MyLabel = (sender as Image);
                // Half opacity marks the image under the pointer.
                _MyLabel.Opacity = .5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        // Method
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            // Forwards the busy flag as evtProgress's sender; this runs on the caller's thread,
            // which is a worker thread when called from a finally block.
            try
            {
                // Check
                if (evtProgress != null) evtProgress(blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks for confirmation, then shows progress, starts a worker thread and hides progress in
        /// that thread's finally block.
        /// </summary>
        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Message Box
                MessageBoxResult ruDelete = MessageBox.Show("Confirm Delete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                // Check Result
                if (ruDelete == MessageBoxResult.Yes)
                {
                    // Display Progress
                    ChangeProgressVisiblity(true);

                    // Thread -- Background Processing
                    System.Threading.Thread ttReadMark;
                    // Progress is cleared in finally, so it always ends even if the thread body
                    // throws.
                    ttReadMark = new System.Threading.Thread(delegate ()
                    {
                        try
                        {
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            // Display Progress
                            ChangeProgressVisiblity(false);
                        }
                    });
                    ttReadMark.IsBackground = true;
                    ttReadMark.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same confirm and progress pattern as DeleteMenu_Click, with its own confirmation text.
        /// </summary>
        private void CompleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Message Box
                MessageBoxResult ruComplete = MessageBox.Show("Confirm complete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                // Check Result
                if (ruComplete == MessageBoxResult.Yes)
                {
                    // Display Progress
                    ChangeProgressVisiblity(true);

                    // Thread -- Background Processing
                    System.Threading.Thread ttReadMark;
                    ttReadMark = new System.Threading.Thread(delegate ()
                    {
                        try
                        {
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            // Display Progress
                            ChangeProgressVisiblity(false);
                        }
                    });
                    ttReadMark.IsBackground = true;
                    ttReadMark.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //---------------- Events ----------------------

        private void ObConversationMembersGridView_evtChangePage(object sender, EventArgs e)
        {
            // Passes 1 so intPageNumber is not reset to 1 and the fetch uses the page number
            // TasksLogic currently holds; false is forwarded as evtDisplayTaskList's sender.
            try
            {
                // Load Nest Records
                DisplayTasksOfServer(1, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObAdd_ConversationMember_evtBack(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// ShowProgress displays this message only when lstTasks is null or empty; otherwise it
        /// hides the list's progress text.
        /// </summary>
        private void ObTasksLogic_evtShowProgressMessage(object sender, EventArgs e)
        {
            try
            {
                // Progress
                ShowProgress("No tasks available.");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// TasksLogic raises this with the busy flag as sender, possibly from a worker thread, so
        /// it is moved onto the UI thread with a synchronous Invoke.
        /// </summary>
        private void ObConversationMembersLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // Display Progress
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate ()
                {
                    try
                    {
                        // Unboxes the sender; a non-bool sender throws InvalidCastException, which
                        // is caught inside the dispatched delegate.
                        ChangeProgressVisiblity((bool)sender);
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

        // ---------------Methods-----------------
        // Method -- Display Tasks From Server
        public void DisplayTasksOfServer(int intRemove, bool blTypeCal)
        {
            // Example: the constructor calls (0, true), so intPageNumber becomes 1 before the
            // fetch; page changes call (1, false), which keep the current page number.
            // ShowProgressText is called directly here, not through the Dispatcher as in
            // ShowProgress.
            try
            {
                // Reset
                if (intRemove == 0) obTasksLogic.intPageNumber = 1;

                // Start and Make Progress Bar Visible
                TasksVLst.ShowProgressText(true, "Loading...");
                // Thread -- Background Processing
                System.Threading.Thread ttCalendarItems;
                // The worker takes the static lock before any server call, so overlapping reloads
                // from any instance run one after another, never in parallel.
                ttCalendarItems = new System.Threading.Thread(delegate ()
                {
                    // Enter is outside the try, so Exit in the finally runs only after the lock
                    // has been taken.
                    System.Threading.Monitor.Enter(objLockConversationMemberList);
                    try
                    {
                        // Get Internet Value
                        int intInternet = obCommonFun.GetInternetValue();
                        // When false, the direct API is called with the "newbase" URL, the current
                        // session status, the internet value and the Dispatcher; otherwise the
                        // assistant path needs only the Dispatcher.
                        if (!isCalAPIUsingAssistance)
                        {
                            // Get Messages
                            obTasksLogic.GetTasksListFromServer(DialogueLibCommonStaticData.dicBaseURLs["newbase"], DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, intInternet, this.Dispatcher);
                        }
                        else
                        {
                            // Get Messages using Assistant API
                            obTasksLogic.GetTasksListFromServerUsingAssistance(this.Dispatcher);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Stop and Make Progress Bar Hide
                        ChangeProgressVisiblity(false);

                        // Event
                        if (evtDisplayTaskList != null) evtDisplayTaskList(blTypeCal, null);
                        // ShowProgress, which replaces the "Loading..." text with the empty-list
                        // message or hides it, runs only on the direct API path;
                        // evtDisplayTaskList has already been raised by this point.
                        if (!isCalAPIUsingAssistance)
                        {
                            // Progress
                            ShowProgress("No tasks available.");
                        }
                        // Thread UnLock
                        System.Threading.Monitor.Exit(objLockConversationMemberList);
                    }
                });
                // As a background thread it does not keep the application alive while a fetch is
                // still waiting for the lock or the server.
                ttCalendarItems.IsBackground = true;
                ttCalendarItems.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        // Method
        public void ShowProgress(string strMessage)
        {
            // Invoke is synchronous, so callers on worker threads wait until the UI update has
            // run.
            try
            {
                // Display Information
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Example: with 0 tasks, or a null list, the given message is shown; with 3
                    // tasks the progress text is hidden. The list's own contents are not touched
                    // here.
                    try
                    {
                        // Check 
                        if (obTasksLogic.lstTasks != null && obTasksLogic.lstTasks.Count > 0)
                        {
                            // Hide Progress
                            TasksVLst.ShowProgressText(false, "");
                        }
                        else
                        {
                            // Show Progress
                            TasksVLst.ShowProgressText(true, strMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        // Method -- Get Image Media From String
        public BitmapImage GetStatusImage(string strQueueStatus, string strDataStatus)
        {
            // Setting &amp; Declaration
            BitmapImage obImgPath = null;
            // Any exception, including a null status in ToLower or a malformed path in the Uri
            // constructor, is caught below and the method returns null.
            try
            {
                // Declaration
                string strImageName = "";

                // Important
                strQueueStatus = strQueueStatus.ToLower();
                // Both statuses are lowercased first, so matching ignores case: ("Live",
                // "Complete") selects "completes.png".
                strDataStatus = strDataStatus.ToLower();

                // Check
                switch (strQueueStatus)
                {
                    // "queue" and "process" share one image, so both show as in progress.
                    case "queue":
                        strImageName = "process.png";
                        break;
                    case "process":
                        strImageName = "process.png";
                        break;
                    // For live tasks the data status picks the image; "draft" is checked before
                    // the switch, and an unlisted data status leaves the name empty, so null is
                    // returned.
                    case "live":
                        // Check Approved
                        if (strDataStatus == "draft") strImageName = "draftst.png";
                        else
                        {
                            // Check
                            switch (strDataStatus)
                            {
                                case "active":
                                    strImageName = "active.png";
                                    break;
                                case "complete":
                                    strImageName = "completes.png";
                                    break;
                                case "inactive":
                                    strImageName = "inactive.png";
                                    break;
                                case "cancelled":
                                    strImageName = "cancelleds.png";
                                    break;
                            }
                        }
                        break;
                    case "error":
                        strImageName = "error.png";
                        break;
                    // Deleted tasks reuse the inactive image.
                    case "deleted":
                        strImageName = "inactive.png";
                        break;
                }

                // Set Message
                if (strImageName.Length > 0)
                {
                    // Set 
                    strImageName = DialogueLibCommonStaticData.strImagePath + strImageName;

                    // Image Path
                    obImgPath = new System.Windows.Media.Imaging.BitmapImage(new Uri(strImageName, UriKind.Absolute));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            // Returns null when no image matched or loading failed; otherwise an image whose
            // absolute Uri is strImagePath followed by the file name, so strImagePath must form an
            // absolute Uri.
            return obImgPath;
        }
    }
}
