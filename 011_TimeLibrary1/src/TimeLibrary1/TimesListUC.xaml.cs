/*
 * A WPF user control that shows a day's time entries in a visual list with an edit panel beside
 * it, and loads those entries from a server on background threads. The constructor creates the
 * logic object, wires its progress and duration events and the queue's result event, builds the
 * edit panel, binds the list to the logic's collection and, when asked, starts the first load.
 * DisplayTimesOfServer resets the shared collection to a single header row on the UI thread, then
 * fetches either directly or through the assistant, while a static lock makes loads run one at a
 * time. Replies handed to HandleResponse and HandleResponseTimeAccouts update the total duration,
 * the edit panel's start time and the account selector. Item clicks, status changes, date changes
 * and search changes are passed to the logic or raised as this control's own events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Web.Script.Serialization;
using AssistantLib.Logic;
using TimeLibrary1.Library.Logic;
using TimeVisualList1.Library;
using TimeVisualList1.Logic;
using GalveLio.Logic;
using VisualPanel;
using System.Threading;

namespace TimeLibrary1
{
    /// <summary>
    /// Interaction logic for TimesListUC.xaml
    /// </summary>
    public partial class TimesListUC : UserControl
    {
        /// <summary>
        /// Static, so it is shared by every instance of this control: loads started by two
        /// different instances also run one after the other. DisplayTimesOfServer's worker thread
        /// holds it for the whole clear, fetch and update sequence.
        /// </summary>
        private static Object objLockConversationMemberList = new Object();
        /// <summary>
        /// Singleton from GetInstance; here it only supplies the value that the direct fetch path
        /// passes to GetTimesListFromServer.
        /// </summary>
        TimeCommonFunction obCommonFun;//Refers common functions class

        /// <summary>
        /// Its evtOperationResult is subscribed in the constructor, and only results whose header
        /// object type is "time" are passed on to the logic.
        /// </summary>
        private ClsQueueLogic objClsQueueLogic;  //QueueLogic obj
        /// <summary>
        /// Holds the bound list collection, header row, filters, page number and duration totals
        /// that this control reads and writes; created in the constructor before anything that uses
        /// it.
        /// </summary>
        public TimesLogic obTimesLogic = null;//Refers times logic class 

        /// <summary>
        /// Created once in the constructor and also stored in the list view's Tag; server replies
        /// drive its start time and its account selector.
        /// </summary>
        EditTime obEditTime = null;
        private bool isNewNeed = true;
        private bool isFilterNeed = true;
        /// <summary>
        /// isSearchNeed is read only once, when the constructor calls DisplayVisualList, so
        /// changing it later through UpdateParameters does not change the list that is already
        /// shown.
        /// </summary>
        private bool isSearchNeed = true;
        private bool isChangeCollectionType = true;
        private bool isDisplayDefaultList = true;
        private bool isViewDetailsNeed = true;
        /// <summary>
        /// Chooses in DisplayTimesOfServer between fetching directly and fetching through the
        /// assistant; it is set only by the constructor.
        /// </summary>
        private bool isCallAPIUsingAssistant = true;
        /// <summary>
        /// Account id to preselect in the accounts combo box. ResetFilters sets it, and
        /// HandleResponseTimeAccouts replaces an empty value with "none", so every later reply
        /// looks for an account whose id is "none".
        /// </summary>
        private string strSelcetedAccountId = "";

        /// <summary>
        /// Several of these events are raised on background threads (evtView, evtDisplayTimeList,
        /// and evtProgress from the item fetch paths), so handlers that touch UI must marshal to
        /// the UI thread themselves.
        /// </summary>
        public event System.EventHandler evtView; //Notifies that some event occurred in the class
        public event System.EventHandler evtBack; //Notifies that back button pressed
        public event System.EventHandler evtDelete; //Notifies that some delete opr is pressed
        public event System.EventHandler evtDisplayTimeList; //Notifies that list to be displayed   
        /// <summary>
        /// The sender is a boxed bool, true to show progress and false to hide it, and the event
        /// args are null.
        /// </summary>
        public event System.EventHandler evtProgress;
        public event System.EventHandler evtUpdateStatus;
        public event System.EventHandler evtAccountSelected;
        public event System.EventHandler evtProfessionalDownloaded;
        public event System.EventHandler evtUpdateConversationContact;

        AssistantLogic obAssistantLogic = null;

        /// <summary>
        /// Overwrites all six flags at once. Any argument that is left out becomes true rather than
        /// keeping its earlier value, so UpdateParameters(isNewNeed: false) also turns filtering
        /// back on if it had been off.
        /// </summary>
        public void UpdateParameters(bool isNewNeed = true, bool isFilterNeed = true, bool isSearchNeed = true, bool isChangeCollectionType = true, bool isDisplayDefaultList = true, bool isViewDetailsNeed = true)
        {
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

        /// <summary>
        /// InitializeComponent must run first because TimesVLst is used later in this method, and
        /// obTimesLogic must exist before EditTime and DisplayVisualList are built, because both
        /// take its members. The connection arguments are passed on to TimesLogic unchanged.
        /// </summary>
        public TimesListUC(ClsQueueLogic obQueueLogic, AssistantLogic obAssistantLogic,string strMemberId, string strUserName, string strCommunityId, bool needTocallAPI, string strBaseURL, string strSession, bool isCallAPIUsingAssistant, List<string> lstRemovableApis, string strSelcetedAccountId)
        {
            InitializeComponent();
            obCommonFun = TimeCommonFunction.GetInstance();
            this.objClsQueueLogic = obQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            this.isCallAPIUsingAssistant = isCallAPIUsingAssistant;
            obTimesLogic = new TimesLogic(objClsQueueLogic, obAssistantLogic, strMemberId, strCommunityId, strBaseURL, strSession, strUserName, lstRemovableApis);
            // These handlers are attached before the optional first load at the end of this
            // method, so progress and duration updates from that load are not missed.
            obTimesLogic.evtShowProgress += ObConversationMembersLogic_evtShowProgress;
            obTimesLogic.evtUpdateDuration += ObTimesLogic_evtUpdateDuration;
            // The queue raises results for every kind of object; the handler below filters them by
            // type.
            objClsQueueLogic.evtOperationResult += ObjClsQueueLogic_evtOperationResult;

            // Only one entry is built here, and TimesVLst_evtItemContextMenu acts on a menu item
            // named "view".
            List<TimeContextMenuData> lstContexMenus = new List<TimeContextMenuData>();
            lstContexMenus.Add(new TimeContextMenuData("view", "View", "", false, false));

            obEditTime = new EditTime(null,obTimesLogic,false, TimesVLst.lstView);
            obEditTime.evtAccountSelected += ObEditTime_evtAccountSelected;
            obEditTime.evtUpdateStatus += ObEditTime_evtUpdateStatus;
            // The edit panel's back request is relayed with a null sender and null args, unlike
            // the status-change path, which passes the affected item.
            obEditTime.evtBack += (s, e) => evtBack?.Invoke(null, null);
            obEditTime.HorizontalAlignment = HorizontalAlignment.Left;
            // Copies the list's selected date into the panel only once, here;
            // TimesVLst_evtDateChange later updates the logic but not the panel.
            obEditTime.DatePick.SelectedDate = TimesVLst.SelectDatePick.SelectedDate;
            // The community id travels in the panel's Tag, and ResetFilters refreshes it when the
            // community changes.
            obEditTime.Tag = strCommunityId;
            obEditTime.TimeAccountsCmBx.SetDataToCombobox(obTimesLogic.lstTimeAccounts);
            // Storing the panel in the list view's Tag lets code that holds only the list view
            // reach the panel.
            TimesVLst.lstView.Tag = obEditTime;

            // Binds obTimesLogic.lstTimes. DisplayTimesOfServer clears and refills this same
            // instance whenever it is not null, so the binding stays valid across reloads.
            TimesVLst.DisplayVisualList(needToChangeStatusOnClick: false, needOpenMainImage: false, obcVisualListData: obTimesLogic.lstTimes, lstMenu: lstContexMenus, strType: TimeVisualListProvider.strListType.Time,
                    blSearch: isSearchNeed, blContextMenu: true, blLocAlwaysBold: false);
            // The same header object is added as the first row on each reload in
            // DisplayTimesOfServer.
            TimesVLst.obHeaderData = obTimesLogic.obHeaderData;
            // Keeps the edit panel 15 units narrower than this control as the control resizes.
            this.SizeChanged += TimesListUC_SizeChanged;

            // An index of 0 restarts at page 1, and true is passed on as blTypeCal for this first
            // load.
            if (needTocallAPI)
                DisplayTimesOfServer(0, true);
        }

        /// <summary>
        /// Hands the queue's results of time operations to the logic
        /// </summary>
        private void ObjClsQueueLogic_evtOperationResult(object sender, GalveLio.Data.ClsQResultArgs e)
        {
            // The match is exact and case-sensitive, so a type of "Time" is not handled. This
            // control's Dispatcher is passed so the logic can reach the UI thread.
            if (e.objClsHeaderQueue.strObjType == "time")
                obTimesLogic.OnOperationResult(e, this.Dispatcher);
        }

        private void ObEditTime_evtAccountSelected(object sender, EventArgs e)
        {
            try {
                // Relays the panel's event with its original sender and args; an exception thrown
                // by a subscriber is printed and does not reach the panel.
                evtAccountSelected?.Invoke(sender, e);
            } catch(Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObEditTime_evtUpdateStatus(object sender, EventArgs e)
        {
            try {
                // Relayed the same way as the account selection event, with the subscriber's
                // exceptions caught here.
                evtUpdateStatus?.Invoke(sender, e);
            } catch(Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObTimesLogic_evtUpdateDuration(object sender, EventArgs e)
        {
            try
            {
                // The logic may raise this event from a worker thread, so the text box is updated
                // through a synchronous Invoke, and strTotalDuration is read when the delegate
                // runs on the UI thread.
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        TimesVLst.TottalDurationTb.Text = obTimesLogic.strTotalDuration;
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

        /// <summary>
        /// Resises the view components
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimesListUC_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // For example, an ActualWidth of 800 gives a panel width of 785. A control
                // narrower than 15 gives a negative width, which WPF rejects; that exception is
                // caught below.
                obEditTime.Width = this.ActualWidth - 15;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Switches the member and community, sets search to empty and the status filter to "live",
        /// clears the selection and the account list, and hides the account selector. No reload
        /// starts here; the list changes on the next DisplayTimesOfServer.
        /// </summary>
        public void ResetFilters(string strMember, string strCommunityId, string strSelectedAccountID)
        {
            try
            {
                // This id is used when the next accounts reply reaches HandleResponseTimeAccouts.
                strSelcetedAccountId = strSelectedAccountID;
                obTimesLogic.strSearchText = "";
                obTimesLogic.strStatusFilter = "live";
                obTimesLogic.strMemberId = strMember;
                obTimesLogic.strCommunityId = strCommunityId;
                if (obEditTime != null)
                    obEditTime.Tag = strCommunityId;
                TimesVLst.SearchTxt.Text = "";
                // The text is cleared first so that the placeholder can be shown again.
                TimesVLst.SearchTxt.setPlaceholder();
                TimesVLst.lstSelectedTime.Clear();
                // Runs after the selection has been emptied, so the actions reflect having no
                // selected time.
                TimesVLst.DisplayActions();

                // The account selector stays hidden until HandleResponseTimeAccouts receives more
                // than one account.
                obEditTime.TimeAccountsBd.Visibility = Visibility.Collapsed;
                if (obTimesLogic != null)
                    obTimesLogic.lstTimeAccounts.Clear();
                obEditTime.ResetData(0, 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void TimesVLst_evtItemContextMenu(object sender, EventArgs e)
        {
            try
            {
                // The clicked menu item's Tag carries the row's data. For "view", the selection
                // handler is reused with that data as the sender and null args.
                MenuItem tmpMenu = sender as MenuItem;
                TimeVisualPanelData obRefConversation = tmpMenu.Tag as TimeVisualPanelData;
                switch (tmpMenu.Name)
                {
                    case "view":
                        TimesVLst_evtSelctedItem(obRefConversation, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Only rows whose queuestatus is "live" are fetched; rows that are queued, in process or
        /// in error are ignored. Progress is shown before the worker starts, and the finally block
        /// hides it again even if the fetch throws.
        /// </summary>
        private void TimesVLst_evtEditSelctedItem(object sender, EventArgs e)
        {
            try
            {
                TimeVisualPanelData obRefTime = sender as TimeVisualPanelData;
                if (obRefTime.queuestatus == "live")
                {
                    evtProgress?.Invoke(true, null);
                    Thread th = new Thread(() =>
                    {
                        try
                        {
                            // TimeFromServer blocks this worker thread. "done" raises evtView from
                            // this thread with EventArgs.Empty, "error" shows a message on the UI
                            // thread, and any other result only hides the progress.
                            String result = obTimesLogic.TimeFromServer(obRefTime, this.Dispatcher);
                            if (result == "done")
                            {
                                evtView?.Invoke(obRefTime, EventArgs.Empty);
                            }
                            else if (result == "error")
                            {
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {

                                    MessageBox.Show("Error in process. Please try again.", "Time");
                                }));
                            }

                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            evtProgress?.Invoke(false, null);
                        }
                    });
                    // A background thread does not keep the process alive if the window closes
                    // while a fetch is running.
                    th.IsBackground = true;
                    th.Start();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Works the same way as the edit path, except that evtView receives the incoming args,
        /// which are null when the call comes from the context menu.
        /// </summary>
        private void TimesVLst_evtSelctedItem(object sender, EventArgs e)
        {
            try
            {
                TimeVisualPanelData obRefTime = sender as TimeVisualPanelData;
                // A sender that is not a TimeVisualPanelData gives null here, and the resulting
                // exception is caught by the outer handler.
                if (obRefTime.queuestatus == "live")
                {
                    evtProgress?.Invoke(true, null);
                    Thread th = new Thread(() =>
                    {
                        try
                        {
                            string result = obTimesLogic.TimeFromServer(obRefTime, this.Dispatcher);
                            if (result == "done") {
                                evtView?.Invoke(obRefTime, e);
                            } else if (result == "error") {
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {

                                    MessageBox.Show("Error in process. Please try again.", "Time");
                                }));
                            }

                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            evtProgress?.Invoke(false, null);
                        }
                    });                    
                    th.IsBackground = true;
                    th.Start();                    
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Event handler  to change the note status among draft approved ,complete etc
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimesVLst_evtChangeStatus(object sender, TimeDropArgs e)
        {
            try
            {
                TimeVisualPanelData obRefNotes = e.obNoteData;
                switch (sender.ToString())
                {
                    case "approve":

                        try
                        {
                            if (obTimesLogic.AddOtherTimeOperationToQueue(obRefNotes, "approve", this.Dispatcher))
                            {
                                evtBack?.Invoke(obRefNotes, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        break;

                    case "draft"://Move to draft

                        try
                        {

                            if (obTimesLogic.AddOtherTimeOperationToQueue(obRefNotes, "draft", this.Dispatcher))
                            {
                                evtBack?.Invoke(obRefNotes, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        break;


                    case "complete":
                        try
                        {

                            if (obTimesLogic.AddOtherTimeOperationToQueue(obRefNotes, "complete", this.Dispatcher))
                            {
                                evtBack?.Invoke(obRefNotes, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        break;

                    case "delete":
                        try
                        {

                            if (obTimesLogic.AddOtherTimeOperationToQueue(obRefNotes, "delete", this.Dispatcher))
                            {
                                evtBack?.Invoke(obRefNotes, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Gets the image for the given queue and data status
        /// </summary>
        /// <returns>returns the image source with the specified status</returns>
        public BitmapImage GetStatusImage( string strQueueStatus,string strDataStatus)
        {
            BitmapImage objRetImage = null;
            try
            {
               

                String path = "";

                strQueueStatus = strQueueStatus.ToLower();
                strDataStatus = strDataStatus.ToLower();

                switch (strQueueStatus)
                {
                    //Note in the queue
                    case "queue":
                        path = "process.png";
                        break;

                    // Note in process
                    case "process":
                        path = "process.png";
                        break;

                    case "live":
                        if (strDataStatus == "draft")
                        {
                            path = "draftst.png";
                        }
                        else if (strDataStatus == "active")
                            path = "active.png";
                        else if (strDataStatus == "complete")
                            path = "completes.png";
                        else if (strDataStatus == "inactive")
                            path = "inactive.png";
                        else if (strDataStatus == "cancelled")
                            path = "cancelleds.png";
                        break;

                    // Note failed in the server

                    case "error":
                        path = "error.png";
                        break;

                    case "deleted":
                        path = "inactive.png";
                        break;
                }
                if (path.Length > 0)
                {
                    path = TimeCommonStaticData.strImagePath + path;
                    objRetImage = new BitmapImage(new Uri(path,UriKind.Absolute));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return objRetImage;
        }
        /// <summary>
        /// Shows or hides the progress on the UI thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObConversationMembersLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    try
                    {
                        ChangeProgressVisiblity((bool)sender);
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


        /// <summary>
        /// Event fired when date filter changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimesVLst_evtDateChange(object sender, EventArgs e)
        {
            try
            {
                DateTime dtRef = (DateTime)sender;
                obTimesLogic.strSelcetedDate = dtRef.ToString("yyyy-MM-dd");
                obTimesLogic.strSelectedDisplaydate = dtRef.ToString("dd-MM-yyyy");
                DisplayTimesOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores the image opacity
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A sender that is not an Image becomes null, and the resulting exception is caught.
            try
            {
                (sender as System.Windows.Controls.Image).Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Dims the image under the mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                (sender as System.Windows.Controls.Image).Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Event fired when the search text has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimesVLst_evtTextSearch(object sender, TimeDropArgs e)
        {
            try
            {
                if (sender.ToString() != obTimesLogic.strSearchText)
                {
                    obTimesLogic.strSearchText = sender.ToString();
                    DisplayTimesOfServer(0, false);
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Raises evtProgress on whichever thread calls this method, with the flag as the sender.
        /// </summary>
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            try
            {
                if (evtProgress != null)
                    evtProgress(blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// On Yes, progress is shown and a background thread starts whose finally block hides it
        /// again, raising evtProgress from that worker thread. On No, nothing happens.
        /// </summary>
        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult obResult = MessageBox.Show("Confirm Delete?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (obResult == MessageBoxResult.Yes)
                {
                    ChangeProgressVisiblity(true);

                    Thread th = new Thread(() =>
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
                            ChangeProgressVisiblity(false);

                        }
                    });
                    th.IsBackground = true;
                    th.Start();

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }



        /// <summary>
        /// Uses the same confirm, show progress and hide in finally pattern as the delete menu,
        /// with an archive prompt.
        /// </summary>
        private void CompleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult obResult = MessageBox.Show("Confirm archive?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (obResult == MessageBoxResult.Yes)
                {
                    ChangeProgressVisiblity(true);
                    Thread th = new Thread(() =>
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
                            ChangeProgressVisiblity(false);
                        }
                    });
                    th.IsBackground = true;
                    th.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Passing 1 leaves intPageNumber as it is, because only 0 resets it. The list is still
        /// cleared to its header row before the fetch.
        /// </summary>
        private void ObConversationMembersGridView_evtChangePage(object sender, EventArgs e)
        {
            try
            {
                DisplayTimesOfServer(1, false);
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
        /// Gets the times list from the server
        /// </summary>
        /// <param name="intRemove">0 restarts from the first page</param>
        public void DisplayTimesOfServer(int intRemove, bool blTypeCal)
        {
            try
            {
                if (intRemove == 0)
                    obTimesLogic.intPageNumber = 1;
                DiableGrid.Visibility = Visibility.Visible;
                // Resets the panel's start time to 0,0 before the reload; HandleResponse sets it
                // again from the last row once the data arrives.
                obEditTime.SetSystemStartTime(0, 0);
                Thread th = new Thread(() =>
                {
                    // Enter is outside the try, so the Exit in finally runs only after the lock
                    // has actually been taken.
                    Monitor.Enter(objLockConversationMemberList);
                    try
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                // The collection is cleared in place rather than replaced, so the
                                // list bound in the constructor keeps showing it.
                                if (obTimesLogic.lstTimes != null)
                                {
                                    obTimesLogic.lstTimes.Clear();
                                }
                                else
                                {
                                    obTimesLogic.lstTimes = new ObservableCollection<TimeVisualPanelData>();
                                }
                                // The header goes in as the first row, so a list with no entries
                                // has a Count of 1; this is why HandleResponse checks for Count >
                                // 1.
                                obTimesLogic.lstTimes.Add(obTimesLogic.obHeaderData);
                                obTimesLogic.intTotalDuration = 0;
                                obTimesLogic.strTotalDuration = "00:00";
                                TimesVLst.TottalDurationTb.Text = obTimesLogic.strTotalDuration;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));

                        if (!isCallAPIUsingAssistant) {
                            // The value from the common functions is passed to the fetch
                            // unchanged.
                            int intRes = obCommonFun.GetInternetValue();

                            obTimesLogic.GetTimesListFromServer(intRes, this.Dispatcher, blTypeCal);
                            this.Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    // A total that is null or shorter than 3 characters shows as
                                    // "00:00"; for example "5" becomes "00:00", while "1:30" is
                                    // kept.
                                    if (obTimesLogic.strTotalDuration == null || obTimesLogic.strTotalDuration.Length < 3)
                                    {
                                        obTimesLogic.strTotalDuration = "00:00";
                                    }
                                    TimesVLst.TottalDurationTb.Text = obTimesLogic.strTotalDuration;                                    
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            });
                        } else {
                            obTimesLogic.GetTimesListFromServerUsingAssistant(this.Dispatcher, blTypeCal);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Runs whether the fetch succeeded or threw: the overlay is hidden,
                        // evtDisplayTimeList is raised on this worker thread, and the lock is
                        // released last, so a waiting load starts only after all of this has
                        // finished.
                        this.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                DiableGrid.Visibility = Visibility.Collapsed;                                
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        });
                        evtDisplayTimeList?.Invoke(blTypeCal, null);
                        Monitor.Exit(objLockConversationMemberList);
                    }

                });
                th.IsBackground = true;
                th.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// The logic parses the reply first. Then, on the UI thread, the total is set with the same
        /// short-text rule as the direct fetch, and the panel's start time is taken from the last
        /// row in the list view.
        /// </summary>
        public void HandleResponse(string strResult)
        {
            try {
                obTimesLogic.HandleResponse(strResult, this.Dispatcher);
                this.Dispatcher.Invoke(() => {
                    try {
                        if(obTimesLogic.strTotalDuration == null || obTimesLogic.strTotalDuration.Length < 3) {
                            obTimesLogic.strTotalDuration = "00:00";
                        }
                        TimesVLst.TottalDurationTb.Text = obTimesLogic.strTotalDuration;
                        ObservableCollection<TimeVisualPanelData> lstTemp = TimesVLst.lstView.ItemsSource as ObservableCollection<TimeVisualPanelData>;
                        // A Count above 1 means at least one real entry follows the header row.
                        if (lstTemp.Count > 1) {
                            TimeVisualPanelData obData = TimesVLst.lstView.Items[TimesVLst.lstView.Items.Count - 1] as TimeVisualPanelData;
                            // The row's "to" text is split on ':'; for example "14:30" calls
                            // SetSystemStartTime(14, 30). A value with no ':' or with non-numeric
                            // parts throws, and the catch leaves only the duration updated.
                            String[] time = obData.to.Split(new char[] { ':' });
                            obEditTime.SetSystemStartTime(int.Parse(time[0]), int.Parse(time[1]));
                        }
                    }
                    catch (Exception ex) {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
            }
            catch (Exception e) {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// The logic parses the accounts reply, then the selector is shown only when more than one
        /// account came back; with one account or none it is hidden.
        /// </summary>
        public void HandleResponseTimeAccouts(string strResult)
        {
            try {
                obTimesLogic.HandleTimeAccountsResponse(strResult, this.Dispatcher);
                this.Dispatcher.Invoke(() => {
                    try {
                        if (obTimesLogic.lstTimeAccounts.Count > 1) {

                            obEditTime.TimeAccountsBd.Visibility = Visibility.Visible;
                            // An empty stored id is turned into "none", so if the list holds an
                            // entry whose strId is "none", that entry is selected.
                            if (string.IsNullOrEmpty(strSelcetedAccountId)) {
                                strSelcetedAccountId = "none";
                            }
                            VisualPanelData dataToSelect = null;
                            // The first account whose strId matches exactly is selected; when none
                            // matches, the combo box falls back to SelectZeroToCombobox.
                            foreach (VisualPanelData obData in obTimesLogic.lstTimeAccounts) {
                                if(obData.strId == strSelcetedAccountId) {
                                    dataToSelect = obData;
                                    break;
                                }
                            }
                            if(dataToSelect != null) {
                                obEditTime.TimeAccountsCmBx.SelectDataToCombobox(dataToSelect);
                            } else {
                                obEditTime.TimeAccountsCmBx.SelectZeroToCombobox();
                            }
                        } else {
                            obEditTime.TimeAccountsBd.Visibility = Visibility.Collapsed;
                        }
                    }
                    catch (Exception ex) {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
            }
            catch (Exception ex) {
                Console.WriteLine(ex.StackTrace);
            }
        }

    }
}
