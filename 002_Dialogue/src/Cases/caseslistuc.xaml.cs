/*
 * A WPF user control that lists cases, lets the user search, open, edit, add and change the status
 * of cases, and passes the outcomes to its host through events. The constructor builds a
 * CasesLogic from the queue and assistant objects, wires its progress events, sets up the add-case
 * child panel and binds the visual list to obCasesLogic.lstCases. Server work runs on background
 * threads: loading the list, fetching one case, and bulk status changes. Those threads come back
 * to the UI through the Dispatcher. A static lock lets only one list load run at a time, and
 * progress reaches the host as evtProgress with a boxed bool sender.
 */
using AssistantLib.Logic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Input;
using Dialogue.Library;
using Cases.Library;
using Cases.Library.Logic;
using Cases.Logic;
using GalveLio.Logic;
using Cases.UI;

namespace Cases
{
    /// <summary>
    /// Interaction logic for CasesListUC.xaml
    /// </summary>
    public partial class CasesListUC : UserControl
    {

        /// <summary>
        /// Public so the host can reach the logic object. Its lstCases is the collection shown by
        /// CasesVLst, and its search text, status filter, ids and page number decide what
        /// DisplayCasesOfServer fetches.
        /// </summary>
        public CasesLogic obCasesLogic = null;
        DialogueCommonFunction obCommonFun;
        ClsQueueLogic objClsQueueLogic;
        /// <summary>
        /// All flags start true. isCallAPIUsingAssistant is set only by the constructor. It picks
        /// the server call used by DisplayCasesOfServer and whether that method shows the
        /// empty-list text afterwards.
        /// </summary>
        private bool isNewNeed = true, isFilterNeed = true, isSearchNeed = true, isChangeCollectionType = true, isDisplayDefaultList = true, isViewDetailsNeed = true,isCallAPIUsingAssistant = true;
        AssistantLogic obAssistantLogic;

        /// <summary>
        /// Overwrites six of the flags at once, so any argument left out goes back to true rather
        /// than keeping its earlier value. For example, UpdateParameters(isNewNeed: false) after an
        /// earlier isFilterNeed false leaves isFilterNeed true again.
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
        /// Puts the logic back to an empty search and the "live" status filter for the given member
        /// and community, then clears the search box and the selection. No reload starts here; the
        /// new filters take effect only when DisplayCasesOfServer next runs.
        /// </summary>
        public void ResetFilters(string strMember,string strCommunityId)
        {
            try
            {
                obCasesLogic.strSearchText = "";
                obCasesLogic.strStatusFilter = "live";
                obCasesLogic.strMemberId = strMember;
                obCasesLogic.strCommunityId = strCommunityId;
                CasesVLst.SearchTxt.Text = "";
                CasesVLst.SearchTxt.setPlaceholder();
                // The selection is emptied before DisplayActions so the action buttons are
                // refreshed for a list with nothing selected.
                CasesVLst.lstSelectedCase.Clear();
                CasesVLst.DisplayActions();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Constructor

        /// <summary>
        /// The queue and assistant objects, ids and member or group lists go straight into the
        /// CasesLogic. needTocallAPI decides whether the first page is loaded at once, and
        /// isCallAPIUsingAssistant picks the server path for every later load.
        /// </summary>
        public CasesListUC(ClsQueueLogic obQueueLogic,AssistantLogic obAssistantLogic, string strMemberId, string strCommunityId, bool needTocallAPI,bool isCallAPIUsingAssistant,
            List<string> lstRemovableApis, List<DialogueVisualPanel.DialogueVisualPanelData> lstComMembers, List<DialogueVisualPanel.DialogueVisualPanelData> lstComGroups)
        {
            InitializeComponent();

            obCommonFun = DialogueCommonFunction.GetInstance();

            objClsQueueLogic = obQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            this.isCallAPIUsingAssistant = isCallAPIUsingAssistant;
            
            // The logic object owns the cases collection and the filter state that the rest of
            // this control reads and changes.
            obCasesLogic = new Cases.Library.Logic.CasesLogic(objClsQueueLogic,obAssistantLogic, strMemberId, strCommunityId, lstRemovableApis,lstComMembers,lstComGroups);

            // The logic raises this to show "No cases available.", which appears only while the
            // list is empty.
            obCasesLogic.evtShowProgressMessage += ObCasesLogic_evtShowProgressMessage;

            // This event carries the wanted progress visibility as a bool in sender, and the
            // handler moves it to the UI thread.
            obCasesLogic.evtNewGroupMembersProgress += ObConversationMembersLogic_evtShowProgress;

            // The add-case panel shares the same logic object, so cases it creates or changes go
            // through the same queue and list.
            obAddCase.Initializer(null, obCasesLogic, false);

            List<CaseContextMenuData> lstContextMenu = new List<CaseContextMenuData>();

            // Only one entry exists. Its name "view" is the key matched in
            // CasesVLst_evtItemContextMenu.
            lstContextMenu.Add(new CaseContextMenuData("view", "View", "", false, false));

            // The list is bound to obCasesLogic.lstCases. DisplayCasesOfServer clears that same
            // instance instead of replacing it whenever it exists, so this binding keeps showing
            // fresh results.
            CasesVLst.DisplayVisualList(false, false, obCasesLogic.lstCases, lstContextMenu, CaseVisualListProvider.strListType.Case, true, false, false, false, false, false, false, false, "");
	
            this.SizeChanged += CasesListUC_SizeChanged;

            // The first load starts at page 1 and passes true as blTypeCal, which reaches the host
            // as the sender of evtDisplayCaseList.
            if (needTocallAPI)
                DisplayCasesOfServer(0, true);
        }
        #endregion

        /// <summary>
        /// The passed text is shown only if lstCases is empty; ShowProgress hides the text
        /// otherwise.
        /// </summary>
        private void ObCasesLogic_evtShowProgressMessage(object sender, EventArgs e)
        {
            try
            {
                ShowProgress("No cases available.");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Relays the account selection unchanged to the host.
        /// </summary>
        private void ObEditCase_evtAccountSelected(object sender, EventArgs e)
        {
            try
            {
                evtAccountSelected?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CasesListUC_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Relays the status change unchanged to the host.
        /// </summary>
        private void ObEditCase_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                evtUpdateStatus?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// sender must be a boxed bool; any other value makes the cast throw inside the inner
        /// catch. Dispatcher.Invoke blocks the raising thread until the UI thread has run the
        /// change, so the logic can raise this from a worker thread.
        /// </summary>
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

        #region Events
        /// <summary>
        /// Delegate Case View
        /// </summary>
        public event EventHandler evtView;
        /// <summary>
        /// Delegate Case Back
        /// </summary>
        public event EventHandler evtBack;
        /// <summary>
        /// Delegate Case Edit
        /// </summary>
        public event EventHandler evtEdit;
        /// <summary>
        /// Delegate Case Delete
        /// </summary>
        public event EventHandler evtDelete;
        /// <summary>
        /// Delegate Display case list
        /// </summary>
        public event EventHandler evtDisplayCaseList;
        /// <summary>
        /// Delegate Progress changed
        /// </summary>
        public event EventHandler evtProgress;
        /// <summary>
        /// Delegate Status Changed
        /// </summary>
        public event EventHandler evtUpdateStatus;
        /// <summary>
        /// Delegate for Account selected
        /// </summary>
        public event EventHandler evtAccountSelected;
        public event EventHandler evtProfessionalDownloaded;
        /// <summary>
        /// Delegate evtUpdateConversationContact
        /// </summary>
        public event EventHandler evtUpdateConversationContact;
        #endregion

        #region Element Event
        /// <summary>
        /// sender is the clicked MenuItem, and its Tag holds the case the menu was opened on. Names
        /// other than "view" do nothing.
        /// </summary>
        private void CasesVLst_evtItemContextMenu(object sender, EventArgs e)
        {
            try
            {
                MenuItem obMenu = sender as MenuItem;

                CaseVisualPanelData obRefCase = obMenu.Tag as CaseVisualPanelData;

                switch (obMenu.Name)
                {
                    case "view":
                        // Passing null EventArgs sends the selected-item handler down its view
                        // branch, so evtView is raised rather than evtEdit.
                        CasesVLst_evtSelctedItem(obRefCase, null);                        
                        break;

                    default:
                      

                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Opens a case only when its queue status is "live"; cases in any other queue status are
        /// ignored without a message. The case is fetched on a worker thread. "done" raises evtView
        /// when e is null, and evtEdit otherwise. "error" shows a message box, and any other result
        /// does nothing.
        /// </summary>
        private void CasesVLst_evtSelctedItem(object sender, EventArgs e)
        {
            try
            {
                CaseVisualPanelData obRefCase = sender as CaseVisualPanelData;

                if (obRefCase.queuestatus == "live")
                {

                    // Progress is switched on before the thread starts. The finally block below
                    // switches it off again, even when the fetch throws.
                    evtProgress?.Invoke(true, null);

                    Thread obLoadId = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            // The Dispatcher is passed so CaseFromServer can update UI-bound data
                            // from this worker thread. evtView and evtEdit are then raised on this
                            // worker thread, not the UI thread.
                            string strResult = obCasesLogic.CaseFromServer(obRefCase, this.Dispatcher);

                            if (strResult == "done")
                            {
                                if (e == null)
                                    evtView?.Invoke(obRefCase, null);
                                else
                                {

                                    evtEdit?.Invoke(obRefCase, null);

                                }
                            }
                            else if (strResult == "error")
                            {
                                // MessageBox is marshalled to the UI thread because this code runs
                                // on the worker thread.
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                 {
                                     MessageBox.Show("Error in process. Please try again.", "Case");

                                 }));


                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                            
                        }finally
                        {
                            // Raised from the worker thread, so evtProgress handlers must marshal
                            // any UI work themselves.
                            evtProgress?.Invoke(false, null);
                        }
                        

                    }
                    ));


                    // A background thread does not keep the process alive if the application
                    // closes mid-fetch.
                    obLoadId.IsBackground = true;
                    obLoadId.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// sender is the operation name: approve, draft, complete, cancel or delete. Each name
        /// queues the same call with that name. evtBack is raised with the case only when the queue
        /// call returns true, and unknown names are ignored. SelectedCasesOperation also calls this
        /// directly with a plain string sender.
        /// </summary>
        private void CasesVLst_evtChangeStatus(object sender, CaseDropArgs e)
        {
            try
            {
                CaseVisualPanelData obData = e.obNoteData;

                // A null sender makes ToString throw, and the outer catch then skips the whole
                // operation.
                switch (sender.ToString())
                {
                    case "approve":
                        try
                        {
                            // The bool result says whether the operation was queued. A false or an
                            // exception leaves the host without an evtBack.
                            if (obCasesLogic.AddOtherCaseOperationToQueue(obData, "approve", this.Dispatcher))
                            {
                                evtBack?.Invoke(obData, null);
                            }
                           
                           
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                            
                        }
                        break;

                    case "draft":
                        try
                        {
                            
                            if (obCasesLogic.AddOtherCaseOperationToQueue(obData, "draft",this.Dispatcher))
                            {
                                evtBack?.Invoke(obData, null);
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
                            
                            if(obCasesLogic.AddOtherCaseOperationToQueue(obData, "complete", this.Dispatcher))
                            {
                                evtBack?.Invoke(obData, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                            
                        }
                        break;

                    case "cancel":
                        try
                        {
                           
                            if(obCasesLogic.AddOtherCaseOperationToQueue(obData, "cancel", this.Dispatcher))
                            {
                                evtBack?.Invoke(obData, null);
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
                            
                            if(obCasesLogic.AddOtherCaseOperationToQueue(obData, "delete", this.Dispatcher))
                            {
                                evtBack?.Invoke(obData, null);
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
        /// Restores full opacity when the pointer leaves. sender must be an Image, or the cast
        /// throws and is logged.
        /// </summary>
        private void Img_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Image obImg = (Image)sender;
                obImg.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Halves the opacity as hover feedback; Img_MouseLeave sets it back to 1.
        /// </summary>
        private void Img_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Image obImg = (Image)sender;
                obImg.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Searching
        /// <summary>
        /// sender carries the current search text. A reload starts only when it differs from the
        /// stored text, so raising the same text twice costs one load. intRemove 0 sends the search
        /// back to page 1.
        /// </summary>
        private void CasesVLst_evtTextSearch(object sender, CaseDropArgs e)
        {
            try
            {
                if (sender.ToString() != obCasesLogic.strSearchText)
                {
                    obCasesLogic.strSearchText = sender.ToString();
                    DisplayCasesOfServer(0,false);
                }

                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Display Functions using external functions

        /// <summary>
        /// The visibility is passed as the boxed sender of evtProgress. The event is raised on
        /// whatever thread calls this, which for the menu threads is a worker thread.
        /// </summary>
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            try
            {
                
                if (this.evtProgress != null)
                    this.evtProgress(blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion


        #region (AddCase) Add Edit Child View Events
        /// <summary>
        /// Resets the add panel so its next use starts empty, then swaps it back for the list.
        /// Hidden keeps the panel's layout space while it is not shown.
        /// </summary>
        private void obAddCase_evtBack(object sender, EventArgs e)
        {
            try
            {
                obAddCase.ResetData();
                obAddCase.Visibility = System.Windows.Visibility.Hidden;
                CasesVLst.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Relays status changes from the add panel to the host unchanged.
        /// </summary>
        private void obAddCase_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                if (evtUpdateStatus != null)
                    evtUpdateStatus(sender, e);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Add,Edit,Delete

        /// <summary>
        /// Same fetch as CasesVLst_evtSelctedItem for "live" cases only, but a "done" result always
        /// raises evtEdit.
        /// </summary>
        private void CasesVLst_evtEdit(object sender, EventArgs e)
        {
            try
            {
                CaseVisualPanelData obRefCase = sender as CaseVisualPanelData;

                if (obRefCase.queuestatus == "live")
                {


                    evtProgress?.Invoke(true, null);

                    Thread obLoadId = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            string strResult = obCasesLogic.CaseFromServer(obRefCase, this.Dispatcher);

                            if (strResult == "done")
                            {
                                evtEdit?.Invoke(obRefCase, null);
                            }
                            else if (strResult == "error")
                            {
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {
                                    MessageBox.Show("Error in process. Please try again.", "Case");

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
                    }
                    ));


                    obLoadId.IsBackground = true;
                    obLoadId.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Clearing the panel before showing it keeps a previous entry from appearing in the new
        /// case form.
        /// </summary>
        private void CasesVLst_evtAddCase(object sender, EventArgs e)
        {
            try
            {
                obAddCase.ResetData();
                obAddCase.Visibility = Visibility.Visible;
                CasesVLst.Visibility = Visibility.Hidden;
               
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Confirms on the UI thread, then queues a delete for every selected case on a worker
        /// thread. Progress is shown before the thread starts and hidden in its finally block.
        /// </summary>
        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                MessageBoxResult result = MessageBox.Show("Confirm Delete?", "Case", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    ChangeProgressVisiblity(true);
                    Thread obSearch = new Thread(new ThreadStart(() =>
                    {

                        try
                        {
                            // Although this runs on the worker thread, SelectedCasesOperation
                            // moves the actual work back onto the UI thread.
                            SelectedCasesOperation("delete");
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            ChangeProgressVisiblity(false);
                        }

                    }));

                    obSearch.IsBackground = true;
                    obSearch.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            

        }


        /// <summary>
        /// Same flow as DeleteMenu_Click, but it queues the "complete" operation for each selected
        /// case.
        /// </summary>
        private void CompleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show("Confirm complete?", "Case", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {

                    ChangeProgressVisiblity(true);
                    Thread obSearch = new Thread(new ThreadStart(() =>
                    {

                        try
                        {
                            SelectedCasesOperation("complete");
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            ChangeProgressVisiblity(false);
                        }

                    }));

                    obSearch.IsBackground = true;
                    obSearch.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Queues an operation for each selected case (the menu's threads).
        /// </summary>
        private void SelectedCasesOperation(string strOperation)
        {
            // Runs on the UI thread because lstSelectedCase belongs to the visual list. The loop
            // walks a copy, so changes to the selection made while one case is handled don't break
            // it. For example, three selected cases give three queue calls and up to three evtBack
            // events.
            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (CaseVisualPanelData obData in new List<CaseVisualPanelData>(CasesVLst.lstSelectedCase))
                    CasesVLst_evtChangeStatus(strOperation, new CaseDropArgs() { obNoteData = obData });
            }));
        }

        #endregion

        /// <summary>
        /// Passing 1 leaves obCasesLogic.intPageNumber as it is, so the load fetches whichever page
        /// the logic now holds instead of going back to page 1.
        /// </summary>
        private void ObConversationMembersGridView_evtChangePage(object sender, EventArgs e)
        {
            try
            {
                DisplayCasesOfServer(1, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

    

        private void ObAdd_ConversationMember_evtBack(object sender, EventArgs e)
        {

        }

        #region Conversation Member Collection Functions

        /// <summary>
        /// Static, so the lock is shared by every instance of this control. A second load waits at
        /// Monitor.Enter until the first one has released it.
        /// </summary>
        static object objLockConversationMemberList = new Object();
        /// <summary>
        /// intRemove 0 resets the logic to page 1, and any other value keeps the current page.
        /// blTypeCal is only passed on as the sender of evtDisplayCaseList. The loading text and
        /// overlay are set directly, so this must be called on the UI thread. The list is cleared
        /// and refilled on a worker thread.
        /// </summary>
        public void DisplayCasesOfServer(int intRemove, bool blTypeCal)
        {
            try
            {
                if (intRemove == 0)
                    obCasesLogic.intPageNumber = 1;

                // The overlay blocks input to the list while the load runs; the finally block on
                // the worker thread hides it again.
                CasesVLst.ShowProgressText(true, "Loading...");
                DiableGrid.Visibility = Visibility.Visible;

                Thread obLoadConversationMembers = new Thread(new ThreadStart(() =>
                {
                    System.Threading.Monitor.Enter(objLockConversationMemberList);

                    try
                    {

                        // The collection is cleared in place on the UI thread because the list is
                        // bound to it. A new one is created only when none exists yet.
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            try
                            {
                                if (obCasesLogic.lstCases != null)
                                {
                                    obCasesLogic.lstCases.Clear();
                                }
                                else
                                {
                                    obCasesLogic.lstCases = new ObservableCollection<CaseVisualPanelData>();

                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));

                        // Without the assistant, the current internet value from the shared helper
                        // is passed as the working type. With it, only the Dispatcher is passed.
                        if (!isCallAPIUsingAssistant)
                        {
                            int intWorkingType = obCommonFun.GetInternetValue();

                            obCasesLogic.GetCasesListFromServer(intWorkingType, this.Dispatcher);
                        }else
                        {
                            obCasesLogic.GetCasesListFromServerUsingAssistant(this.Dispatcher);
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Hidden again in finally, so the overlay is removed even when the server
                        // call throws.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                DiableGrid.Visibility = Visibility.Hidden;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }

                        }));

                        // On the assistant path no empty-list text is shown here.
                        if (!isCallAPIUsingAssistant)
                        {
                            ShowProgress("No cases available.");
                        }
                        // Raised on the worker thread, with blTypeCal boxed as the sender.
                        if (evtDisplayCaseList != null)
                            evtDisplayCaseList(blTypeCal, null);

                        // Exit sits in finally on the same thread that called Enter, as Monitor
                        // requires. This releases the lock even when the load throws.
                        System.Threading.Monitor.Exit(objLockConversationMemberList);

                    }
                }));


                // The worker is a background thread, so an unfinished load does not keep the
                // process alive on exit.
                obLoadConversationMembers.IsBackground = true;
                obLoadConversationMembers.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Safe to call from any thread because the work is marshalled through Dispatcher.Invoke.
        /// When lstCases has items, the text is hidden. When it is null or empty, strMessage is
        /// shown, for example "No cases available." after a load that returned nothing.
        /// </summary>
        public void ShowProgress(string strMessage)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {

                    if (obCasesLogic.lstCases != null && obCasesLogic.lstCases.Count > 0)
                    {
                        CasesVLst.ShowProgressText(false, "");
                    }
                    else
                    {
                        CasesVLst.ShowProgressText(true, strMessage);
                    }
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Chooses an icon from the queue status, and for "live" cases also from the data status.
        /// Both are lowercased first, so "Live" and "Complete" map to completes.png. Returns null
        /// when no file matches, for example "live" with an unknown data status. A null argument
        /// throws in ToLower, and null is returned after logging.
        /// </summary>
        public BitmapImage GetStatusImage(string strQueueStatus, string strDataStatus)
        {
            BitmapImage obImage = null;

            try
            {
                string strImagePath = "";

                strQueueStatus = strQueueStatus.ToLower();
                strDataStatus = strDataStatus.ToLower();

                switch (strQueueStatus)
                {
                    // "queue" and "process" share the same icon.
                    case "queue":
                        strImagePath = "process.png";
                        break;

                    case "process":
                        strImagePath = "process.png";
                        break;

                    case "live":
                        // "draft" matches none of the checks in the chain below, so draftst.png
                        // stays chosen.
                        if (strDataStatus == "draft")
                        {
                            strImagePath = "draftst.png";
                        }

                        if (strDataStatus == "active")
                            strImagePath = "active.png";
                        else if (strDataStatus == "complete")
                            strImagePath = "completes.png";
                        else if (strDataStatus == "inactive")
                            strImagePath = "inactive.png";
                        else if (strDataStatus == "cancelled")
                            strImagePath = "cancelleds.png";
                        break;

                    case "error":
                        strImagePath = "error.png";
                        break;

                    // Deleted cases reuse the inactive icon.
                    case "deleted":
                        strImagePath = "inactive.png";
                        break;
                }

                if (strImagePath.Length > 0)
                {
                    // The prefix must make an absolute URI, because UriKind.Absolute makes the Uri
                    // constructor throw otherwise, and null is then returned.
                    strImagePath = DialogueCommonStaticData.strDiaLibImagePath + strImagePath;


                    obImage = new BitmapImage(new Uri(strImagePath, UriKind.Absolute));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return obImage;
        }
        #endregion Conversation Member Collections


        #region Response Operations
        /// <summary>
        /// Passes a raw server response string and the Dispatcher to the logic object, which can
        /// then update the bound list from the calling thread.
        /// </summary>
        public void HandleResponse(string strResult)
        {
            try
            {
                obCasesLogic.HandleResponse(strResult,this.Dispatcher);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }        

        }

        #endregion Response Operations


    }
}
