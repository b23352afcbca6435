/*
 * WPF user control that shows a sorted list of time entries with a date picker, a debounced search
 * box and context menus, and turns user actions into events for its host. DisplayVisualList must
 * run first, because it creates the provider that owns the bound collection and sets the display
 * flags read by the click and selection handlers. A left click normally single-selects an entry
 * and raises evtSelctedItem. A right click, or a left click while blSelection is set, instead
 * toggles the entry in lstSelectedTime, and DisplayActions rebuilds the action bar from that list.
 * Action-bar and context-menu choices are reported through evtChangeStatus with a lowercase action
 * name as sender, while date and search changes go out through evtDateChange and evtTextSearch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TimeLibrary1.Library.Logic;
using TimeVisualList1.Library;
using TimeVisualList1.Logic;
using VisualPanel;

namespace TimeVisualList1.UI
{
    /// <summary>
    /// Interaction logic for TimeVisualListUC.xaml
    /// </summary>
    public partial class TimeVisualListUC : UserControl
    {
        /// <summary>
        /// Owns the bound collection and stays null until the first DisplayVisualList call, so
        /// AddData, InsertData and GetListOfData called earlier throw inside their try blocks and
        /// only log, with GetListOfData then returning null.
        /// </summary>
        public TimeVisualListProvider visualListProvider = null;

        /// <summary>
        /// Raised by Grid_MouseLeftButtonDown with the clicked TimeVisualPanelData as sender. The
        /// args are null for a real click on an unnamed grid or a programmatic select named "app",
        /// and EventArgs.Empty for any other grid name, so handlers can tell the two apart.
        /// </summary>
        public event EventHandler evtSelctedItem = null;

        public event EventHandler evtEditSelctedItem;

        /// <summary>
        /// Sender is the picker's new nullable DateTime, which is never null when the event is
        /// raised; the args are null.
        /// </summary>
        public event EventHandler evtDateChange;

        public event EventHandler evtShowMainImage;

        public event EventHandler<TimeDropArgs> evtDrop;

        public event EventHandler<TimeDropArgs> evtAddDrop;

        /// <summary>
        /// Sender is the lowercase action name "approve", "delete", "draft" or "complete", and the
        /// args carry the affected entry in obNoteData.
        /// </summary>
        public event EventHandler<TimeDropArgs> evtChangeStatus;

        /// <summary>
        /// Sender is the search string, which is empty when the box shows its placeholder; the args
        /// are null.
        /// </summary>
        public event EventHandler<TimeDropArgs> evtTextSearch;

        /// <summary>
        /// Sender is either the clicked MenuItem from ContextMenu_Opened, whose Name is the menu id
        /// and whose Tag is the entry, or the list's selected entry from ViewDtMI_Click, so
        /// handlers must check the type.
        /// </summary>
        public event EventHandler evtItemContextMenu;

        /// <summary>
        /// Raised by the add button with a null sender and null args.
        /// </summary>
        public event EventHandler evtAddItem;

        /// <summary>
        /// Menu definitions. A null value removes the list's context menu in DisplayVisualList and
        /// closes any menu opened through ContextMenu_Opened.
        /// </summary>
        public List<TimeContextMenuData> lstMenu;

        /// <summary>
        /// Entry highlighted by the last single-select click. Every DisplayVisualList call resets
        /// it to null, after which the next click clears the highlight flags on every entry instead
        /// of just this one.
        /// </summary>
        public TimeVisualPanelData obLastSelectedItem = null;

        /// <summary>
        /// Entry whose context menu is open, set in ContextMenu_Opened_1 and cleared in
        /// ContextMenu_Closed; the Approve, Delete, Draft and Complete menu handlers report this
        /// value.
        /// </summary>
        private TimeVisualPanelData obContextMenuData = null;

        /// <summary>
        /// Multi-selection kept in the order entries were picked. View and Edit act on index 0, and
        /// DisplayActions derives the action bar from the whole list.
        /// </summary>
        public List<TimeVisualPanelData> lstSelectedTime = new List<TimeVisualPanelData>();

        private TimeCommonFunction obCommonFun;

        private TimeVisualListProvider.strListType obStrListType;

        /// <summary>
        /// When true, an entry keeps its bold flag after it loses the selection.
        /// </summary>
        private bool blAlwaysBold = false;

        /// <summary>
        /// When true, selecting an entry leaves its highlight colour off.
        /// </summary>
        private bool NoSelection = false;

        /// <summary>
        /// When true, selecting an entry leaves it not bold.
        /// </summary>
        private bool NoBold = false;

        private bool needOpenMainImage = false;

        private bool needToChangeStatusOnClick = false;

        /// <summary>
        /// True while the action bar replaces the date and search rows. It is set by DisplayActions
        /// and cleared by the View and Edit actions, and while it is true left clicks toggle
        /// multi-selection.
        /// </summary>
        public bool blSelection = false;

        /// <summary>
        /// Restarted on every text change, so the search event fires once, 1000 ms after the last
        /// change.
        /// </summary>
        private DispatcherTimer SearchTextChangeTimer = null;

        /// <summary>
        /// Header entry whose isHeader flag DisplayActions turns off in selection mode and back on
        /// in normal mode.
        /// </summary>
        public TimeVisualPanelData obHeaderData = null;

        public TimeVisualListUC()
        {
            InitializeComponent();
            obCommonFun = TimeCommonFunction.GetInstance();
            // The date is set before the handler is attached, so this subscription does not raise
            // evtDateChange for the initial value.
            SelectDatePick.SelectedDate = DateTime.Now.Date;
            SelectDatePick.SelectedDateChanged += SelectDatePick_SelectedDateChanged;
            SearchTextChangeTimer = new DispatcherTimer();
            SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(1000);
            SearchTextChangeTimer.Tick += SearchTextChangeTimer_Tick;
        }

        /// <summary>
        /// Debounces typing. Each change restarts the timer, and only the tick that follows a pause
        /// raises the search.
        /// </summary>
        private void SearchTextTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (SearchTextChangeTimer != null)
                {
                    // Stop followed by Start restarts the countdown. For example, typing "abc"
                    // with gaps under a second yields one search for "abc", one second after the
                    // last letter.
                    SearchTextChangeTimer.Stop();
                    SearchTextChangeTimer.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SearchTextChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes each burst of typing produce exactly one tick rather than a
                // search every second.
                SearchTextChangeTimer.Stop();
                string strSearchText;
                // The placeholder text counts as no search, so the host receives an empty string.
                if (SearchTxt.Text != SearchTxt.PlaceHolderText)
                    strSearchText = SearchTxt.Text;
                else
                    strSearchText = "";
                evtTextSearch?.Invoke(strSearchText, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Binds the list and sets its display options; the options are read later by the click,
        /// selection and menu handlers.
        /// </summary>
        public void DisplayVisualList(bool needToChangeStatusOnClick, bool needOpenMainImage,
            System.Collections.ObjectModel.ObservableCollection<TimeVisualPanelData> obcVisualListData,
            List<TimeContextMenuData> lstMenu, TimeVisualListProvider.strListType strType, bool blSearch,
            bool blContextMenu, bool blLocAlwaysBold, bool blDummyData = false, bool blAdd = false,
            bool blNoSelection = false, bool blNoBold = false, bool blAllowDrop = false, string strDummy = "")
        {
            try
            {
                obLastSelectedItem = null;
                // Creating the provider, binding, filtering, sorting and selecting the first item
                // happen only on the first call. Later calls change only the flags and visibility
                // below and ignore obcVisualListData, blDummyData and strDummy.
                if (visualListProvider == null)
                {
                    visualListProvider = new TimeVisualListProvider();
                    lstView.ItemsSource = visualListProvider.GetCollectionOfData(obcVisualListData, blDummyData,
                        strDummy);
                    // The default view is shared with RefreshTable and Sort, so the filter and
                    // sort set on it apply to everything the ListView shows.
                    var cvs = (CollectionView) System.Windows.Data.CollectionViewSource.GetDefaultView(lstView.ItemsSource);
                    cvs.Filter = UserFilter;
                    Sort();
                    // This runs before the flag fields below are assigned, so on the first call
                    // the selection handler it triggers uses their previous values, which are
                    // false on a new control.
                    SelectItem();
                }
                this.needToChangeStatusOnClick = needToChangeStatusOnClick;
                this.needOpenMainImage = needOpenMainImage;
                obStrListType = strType;
                NoSelection = blNoSelection;
                NoBold = blNoBold;
                blAlwaysBold = blLocAlwaysBold;
                if (blSearch)
                {
                    SearchStack.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden keeps the row's layout space, unlike Collapsed.
                    SearchStack.Visibility = Visibility.Hidden;
                }
                this.lstMenu = lstMenu;
                // This only removes the menu. No path in this method attaches one again, so a
                // later call with blContextMenu true does not restore it.
                if (!blContextMenu || lstMenu == null)
                {
                    lstView.ContextMenu = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void LstView_Drop(object sender, DragEventArgs e)
        {
        }

        private void LstView_DragOver(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Passes straight to the provider's collection, which the view shows in its "from" sort
        /// order.
        /// </summary>
        public void AddData(string strName, string strId, string strPath, string strNumber, string strMeta,
            bool blBold)
        {
            try
            {
                visualListProvider.AddData(strName, strId, strPath, strNumber, strMeta, blBold);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The index refers to the underlying collection; the sorted view still displays entries
        /// ordered by "from".
        /// </summary>
        public void InsertData(int index, string strName, string strId, string strPath, string strNumber)
        {
            try
            {
                visualListProvider.InsertData(index, strName, strId, strPath, strNumber);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void InsertData(int index, TimeVisualPanelData obData)
        {
            try
            {
                visualListProvider.InsertData(index, obData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Accepts every item. RefreshTable re-runs it, so narrowing the list means changing this
        /// predicate.
        /// </summary>
        private bool UserFilter(object item)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return true;
            }
        }

        public void RefreshTable()
        {
            try
            {
                // Refresh re-applies the filter and the "from" sort after entries change. It is
                // skipped before the first DisplayVisualList binds a source.
                if (lstView.ItemsSource != null)
                    System.Windows.Data.CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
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
        /// Looks the entry up by id through the provider and selects it as if clicked. Returns
        /// false when the id is unknown or when any exception is swallowed.
        /// </summary>
        public bool SelectItem(string strId, string strGridName)
        {
            bool blSel = false;
            try
            {
                TimeVisualPanelData obVPData = visualListProvider.GetData(strId);
                if (obVPData != null)
                {
                    SelectItem(obVPData, strGridName);
                    blSel = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
            }
            return blSel;
        }

        /// <summary>
        /// Returns the provider's live collection, so changes made to it show in the list.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TimeVisualPanelData> GetListOfData()
        {
            try
            {
                return visualListProvider.list;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Simulates a left click by handing Grid_MouseLeftButtonDown a new Grid whose Tag carries
        /// the entry and whose Name steers evtSelctedItem. With the default empty name and null
        /// args no event is raised and only the highlight moves. In selection mode the call toggles
        /// multi-selection instead.
        /// </summary>
        public void SelectItem(TimeVisualPanelData obVPData, string strGridName = "")
        {
            try
            {
                Grid obGrid = new Grid();
                obGrid.Name = strGridName;
                obGrid.Tag = obVPData;
                Grid_MouseLeftButtonDown(obGrid, null);
            }
            catch (Exception)
            {
            }
            finally
            {
            }
        }
        public void SelectItem()
        {
            try
            {
                // Setting SelectedIndex raises ListView_SelectionChanged, which applies the bold
                // and highlight flags to the first entry in the sorted view.
                if (lstView.Items.Count > 0) lstView.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first removed item and the first added item are handled; the ListView's
                // own selection is single-item in this flow.
                if (e.RemovedItems.Count > 0)
                {
                    TimeVisualPanelData obRemovedItem = (TimeVisualPanelData) e.RemovedItems[0];
                    if (!blAlwaysBold) obRemovedItem.blBold = false;
                    obRemovedItem.blSelectColor = false;
                }

                if (e.AddedItems.Count > 0)
                {
                    TimeVisualPanelData obAddedItem = (TimeVisualPanelData) e.AddedItems[0];
                    if (!NoBold)
                        obAddedItem.blBold = true;
                    else
                        obAddedItem.blBold = false;
                    if (!NoSelection)
                        obAddedItem.blSelectColor = true;
                    else
                        obAddedItem.blSelectColor = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void UnselectAllTimes()
        {
            try
            {
                // Clears the flag on each multi-selected entry, then empties the list.
                // DisplayActions must be called afterwards to leave selection mode.
                for (int i = 0; i < lstSelectedTime.Count; i++)
                {
                    lstSelectedTime[i].blSelect = false;
                }

                lstSelectedTime.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void UnSelectLastSelectedGrid()
        {
            try
            {
                // If ItemsSource is not an ObservableCollection of entries, c is null and the
                // foreach throws into the catch, leaving the flags as they were.
                var c = lstView.ItemsSource as System.Collections.ObjectModel.ObservableCollection<TimeVisualPanelData>;
                foreach (var obData in c)
                {
                    obData.blSelect = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the action bar from lstSelectedTime and switches between selection mode and
        /// normal mode. For example, two entries that are both live and active give Back, Draft,
        /// Archive and Delete. One live draft gives Back, View, Edit, Approve and Delete. Any
        /// deleted entry, or a mix of live and queued entries, leaves Back only.
        /// </summary>
        public void DisplayActions()
        {
            try
            {
                List<VisualPanelData> lstActions = new List<VisualPanelData>();
                int intCount = lstSelectedTime.Count;
                // An empty selection leaves lstActions empty, which selects normal mode below. Any
                // selection adds Back, so the bar is always shown when something is selected.
                if (intCount > 0)
                {
                    lstActions.Add(new VisualPanelData(){strId = "Back", strName = "Back",
                        strImagePath = TimeCommonStaticData.strImagePath + "prev.png", strMessageCounter = ""});

                    // blLive, blActive and blDraft hold only if every entry matches, while
                    // blDeleted holds if any entry matches. queuestatus is compared
                    // case-sensitively, but datastatus is lowercased first, and a null datastatus
                    // throws into the catch before the bar changes.
                    bool blLive = true;
                    bool blActive = true;
                    bool blDraft = true;
                    bool blDeleted = false;
                    foreach (TimeVisualPanelData obTime in lstSelectedTime)
                    {
                        if (obTime.queuestatus != "live") blLive = false;
                        if (obTime.datastatus.ToLower() != "active") blActive = false;
                        if (obTime.datastatus.ToLower() != "draft") blDraft = false;
                        if (obTime.queuestatus == "deleted") blDeleted = true;
                    }

                    if (!blDeleted)
                    {
                        // Live entries that are neither all active nor all draft still get Delete,
                        // plus View when only one entry is selected.
                        if (blLive)
                        {
                            // View and Edit act on a single entry, so they appear only when
                            // exactly one entry is selected.
                            if (intCount == 1) lstActions.Add(new VisualPanelData()
                            {
                                strId = "View", strName = "View",
                                strImagePath = TimeCommonStaticData.strImagePath + "view.png", strMessageCounter = ""
                            });
                            if (blActive)
                            {
                                if (intCount == 1) lstActions.Add(new VisualPanelData()
                                {
                                    strId = "Edit", strName = "Edit",
                                    strImagePath = TimeCommonStaticData.strImagePath + "edit.png",
                                    strMessageCounter = ""
                                });
                                lstActions.Add(new VisualPanelData()
                                {
                                    strId = "Draft", strName = "Draft",
                                    strImagePath = TimeCommonStaticData.strImagePath + "drafts.png",
                                    strMessageCounter = ""
                                });
                                lstActions.Add(new VisualPanelData()
                                {
                                    strId = "Complete", strName = "Archive",
                                    strImagePath = TimeCommonStaticData.strImagePath + "complete.png",
                                    strMessageCounter = ""
                                });
                            }
                            else if (blDraft)
                            {
                                if (intCount == 1) lstActions.Add(new VisualPanelData()
                                {
                                    strId = "Edit", strName = "Edit",
                                    strImagePath = TimeCommonStaticData.strImagePath + "edit.png",
                                    strMessageCounter = ""
                                });
                                lstActions.Add(new VisualPanelData()
                                {
                                    strId = "Approve", strName = "Approve",
                                    strImagePath = TimeCommonStaticData.strImagePath + "approve.png",
                                    strMessageCounter = ""
                                });
                            }

                            lstActions.Add(new VisualPanelData()
                            {
                                strId = "Delete", strName = "Delete",
                                strImagePath = TimeCommonStaticData.strImagePath + "deleteoption.png",
                                strMessageCounter = ""
                            });
                        }
                    }
                }

                if (lstActions.Count > 0)
                {
                    // Selection mode hides the date and search rows and shows the action menu in
                    // their place.
                    blSelection = true;
                    DateWrap.Visibility = Visibility.Hidden;
                    SearchStack.Visibility = Visibility.Hidden;
                    obActionMenu.Visibility = Visibility.Visible;
                    if (obHeaderData != null) obHeaderData.isHeader = false;
                    obActionMenu.TheObject.Visibility = Visibility.Visible;
                    obActionMenu.DisplayActionMenu(lstActions, false);
                }
                else
                {
                    // Normal mode shows the search row even when DisplayVisualList hid it with
                    // blSearch false.
                    blSelection = false;
                    DateWrap.Visibility = Visibility.Visible;
                    SearchStack.Visibility = Visibility.Visible;
                    obActionMenu.Visibility = Visibility.Hidden;
                    if (obHeaderData != null) obHeaderData.isHeader = true;
                    obActionMenu.TheObject.Visibility = Visibility.Hidden;
                    // DisplayActionMenu also receives the empty list in normal mode.
                    obActionMenu.DisplayActionMenu(lstActions, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Toggles an entry in the multi-selection. An entry qualifies when it is "live" and
        /// GetInternetValue is non-zero, or "queue" and GetInternetValue is zero. Other entries can
        /// only be removed, and only while GetInternetValue is zero.
        /// </summary>
        private void SelectionOfTime(TimeVisualPanelData obTimeData)
        {
            try
            {
                bool needEditOnServer = (obTimeData.queuestatus == "live" && obCommonFun.GetInternetValue() != 0);
                bool needEditOffline = (obTimeData.queuestatus == "queue" && obCommonFun.GetInternetValue() == 0);
                if (needEditOnServer | needEditOffline)
                {
                    // This branch covers an unflagged entry, or any entry while a selection
                    // already exists, and in both cases it flips the flag.
                    if (!obTimeData.blSelect || lstSelectedTime.Count > 0)
                    {
                        // Starting a new selection clears blSelect on every entry, so no stale
                        // flag survives into it.
                        if (lstSelectedTime.Count == 0 && !obTimeData.blSelect)
                        {
                            UnSelectLastSelectedGrid();
                        }

                        obTimeData.blSelect = !obTimeData.blSelect;
                    }
                    else
                    {
                        // Reached when the entry is already flagged and the list is empty. The
                        // inner test needs an unflagged entry, so nothing changes here, and the
                        // still-flagged entry is added to the list below.
                        if (lstSelectedTime.Count == 0 && !obTimeData.blSelect)
                        {
                            UnSelectLastSelectedGrid();
                            obTimeData.blSelect = true;
                        }
                    }

                    // The list follows the flag: a flagged entry is added and an unflagged one is
                    // removed, where removing an absent entry does nothing.
                    if (obTimeData.blSelect)
                    {
                        lstSelectedTime.Add(obTimeData);
                    }
                    else lstSelectedTime.Remove(obTimeData);
                    DisplayActions();
                }
                else if (obCommonFun.GetInternetValue() == 0)
                {
                    // If item is selected then remove it from the list of selected items
                    if (obTimeData.blSelect)
                    {
                        obTimeData.blSelect = false;
                        lstSelectedTime.Remove(obTimeData);
                        DisplayActions();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Right clicks always go to multi-selection, whatever blSelection holds.
                TimeVisualPanelData obTimeData = (TimeVisualPanelData) ((Grid) sender).Tag;
                SelectionOfTime(obTimeData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Public so that SelectItem can call it with a synthetic Grid and null args.
        /// </summary>
        public void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid) sender;
                TimeVisualPanelData obVPData = (TimeVisualPanelData) obGrid.Tag;
                // Outside selection mode, a click single-selects the entry.
                if (!blSelection)
                {
                    // Only the last highlighted entry is cleared. With none recorded, bold and
                    // highlight are cleared on every entry, regardless of blAlwaysBold.
                    if (obLastSelectedItem != null)
                    {
                        if (!blAlwaysBold) obLastSelectedItem.blBold = false;
                        obLastSelectedItem.blSelectColor = false;
                    }
                    else
                    {
                        foreach (var obData in visualListProvider.list)
                        {
                            obData.blBold = false;
                            obData.blSelectColor = false;
                        }
                    }

                    // A real click (non-null args) or a programmatic select with a name raises the
                    // event; SelectItem with an empty name does not.
                    if ((e != null || (obGrid.Name != null && obGrid.Name.Length > 0)) && evtSelctedItem != null)
                    {
                        if (obGrid.Name == null || obGrid.Name.Length <= 0)
                            evtSelctedItem(obVPData, null);
                        else
                        {
                            if (obGrid.Name == "app")
                            {
                                evtSelctedItem(obVPData, null);
                            }
                            else
                            {
                                evtSelctedItem(obVPData, EventArgs.Empty);
                            }
                        }
                    }

                    if (!NoBold)
                        obVPData.blBold = true;
                    else
                        obVPData.blBold = false;
                    if (!NoSelection)
                        obVPData.blSelectColor = true;
                    else
                        obVPData.blSelectColor = false;
                    // Setting SelectedItem raises ListView_SelectionChanged, which applies the
                    // same NoBold and NoSelection rules and removes the highlight from the
                    // previous ListView selection.
                    lstView.SelectedItem = obVPData;
                    obLastSelectedItem = obVPData;
                }
                else
                {
                    // In selection mode a left click toggles multi-selection just like a right
                    // click.
                    SelectionOfTime(obVPData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Walks the visual tree depth-first, yielding each matching descendant before its own
        /// children. depObj itself is not tested, and null yields nothing. Results are produced
        /// lazily, so the tree is read as the caller enumerates.
        /// </summary>
        public IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                        yield return (T) child;

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// Decides which status actions the menu offers for the entry in its Tag, based on
        /// datastatus. Draft shows approve and delete; active shows draft, complete and delete;
        /// complete shows delete; inactive hides everything; other statuses leave the items as they
        /// were. Shown items are enabled only when queuestatus is "live". The list stays disabled
        /// until ContextMenu_Closed re-enables it.
        /// </summary>
        private void ContextMenu_Opened_1(object sender, RoutedEventArgs e)
        {
            try
            {
                lstView.IsEnabled = false;
                var item = sender as ContextMenu;
                if (lstMenu != null)
                {
                    TimeVisualPanelData obTag = (TimeVisualPanelData) item.Tag;
                    obContextMenuData = obTag;
                    foreach (var menuItemEx in item.Items)
                    {
                        var obItem = menuItemEx as MenuItem;
                        // Items are matched by their Tag text, compared exactly in lowercase. An
                        // item with a null Tag throws and stops the loop.
                        string strHeader = obItem.Tag.ToString();
                        switch (obTag.datastatus.ToLower())
                        {
                            case "draft":
                                if (strHeader == "approve" || strHeader == "delete")
                                {
                                    obItem.Visibility = Visibility.Visible;
                                    obItem.IsEnabled = (obTag.queuestatus == "live");
                                }
                                else
                                {
                                    obItem.Visibility = Visibility.Hidden;
                                }

                                break;
                            case "active":
                                if (strHeader == "draft" || strHeader == "complete" || strHeader == "delete")
                                {
                                    obItem.Visibility = Visibility.Visible;
                                    obItem.IsEnabled = (obTag.queuestatus == "live");
                                }
                                else
                                {
                                    obItem.Visibility = Visibility.Hidden;
                                }

                                break;
                            case "complete":
                                if (strHeader == "delete")
                                {
                                    obItem.Visibility = Visibility.Visible;
                                    obItem.IsEnabled = (obTag.queuestatus == "live");
                                }
                                else
                                {
                                    obItem.Visibility = Visibility.Hidden;
                                }

                                break;
                            case "inactive":
                                obItem.Visibility = Visibility.Hidden;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Re-enables the list that was disabled on open and clears the entry that the menu
        /// handlers report.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            try
            {
                lstView.IsEnabled = true;
                obContextMenuData = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ApproveMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;
                TimeVisualPanelData obTag = obContextMenuData;
                // Reports the entry saved when the menu opened, not anything read from the clicked
                // item.
                evtChangeStatus?.Invoke("approve",
                    new TimeDropArgs() {obNoteData = obTag});
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DeleteMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;
                TimeVisualPanelData obTag = obContextMenuData;
                evtChangeStatus?.Invoke("delete",
                    new TimeDropArgs() {obNoteData = obTag});
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DraftMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;
                TimeVisualPanelData obTag = obContextMenuData;
                evtChangeStatus?.Invoke("draft",
                    new TimeDropArgs() {obNoteData = obTag});
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CompleteMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;
                TimeVisualPanelData obTag = obContextMenuData;
                evtChangeStatus?.Invoke("complete",
                    new TimeDropArgs() { obNoteData = obTag });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the image's context menu when its entry's queuestatus is "inactive" in any
        /// letter case; this runs whenever the image becomes visible or hidden. A missing Tag makes
        /// obData null and throws into the catch.
        /// </summary>
        private void StatusImg_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var obImg = sender as Image;
                TimeVisualPanelData obData = obImg.Tag as TimeVisualPanelData;
                if (obData.queuestatus.ToLower() == "inactive")
                {
                    obImg.ContextMenu = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void PrevImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Stepping from an empty picker falls back to today. Changing SelectedDate raises
                // SelectDatePick_SelectedDateChanged, which reports the new date.
                if (SelectDatePick.SelectedDate != null)
                {
                    SelectDatePick.SelectedDate = ((DateTime) SelectDatePick.SelectedDate).AddDays(-1);
                }
                else
                {
                    SelectDatePick.SelectedDate = DateTime.Now.Date;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Gate for date propagation. The handler acts only when the value is above 1 and always
        /// leaves it at 2, so a value of 1 or less set before a change makes that one change skip
        /// both the mirroring and the event.
        /// </summary>
        private int ChangeDate = 2;

        private void SelectDatePick_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ChangeDate > 1)
                {
                    ChangeDate = 2;
                    // When the list's Tag holds an EditTime, its picker follows this one.
                    if (lstView.Tag != null && lstView.Tag is TimeLibrary1.EditTime)
                    {
                        ((TimeLibrary1.EditTime) lstView.Tag).DatePick.SelectedDate = SelectDatePick.SelectedDate;
                    }

                    // A cleared date is mirrored into the EditTime picker but not reported.
                    if (SelectDatePick.SelectedDate != null)
                    {
                        evtDateChange?.Invoke(SelectDatePick.SelectedDate, null);
                    }
                }
                else
                {
                    ChangeDate = 2;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the action chosen on the action bar against lstSelectedTime. Afterwards it always
        /// clears the multi-selection and redraws the bar, so answering No to a confirmation also
        /// leaves selection mode.
        /// </summary>
        private void obActionMenu_evtSelected(object sender, EventArgs e)
        {

            try
            {
                VisualPanelData obVPData = (VisualPanelData) sender;
                switch (obVPData.strId)
                {

                    case "Back":
                        UnselectAllTimes();
                        break;
                    case "Complete":
                        MessageBoxResult resComplete = MessageBox.Show("Confirm Archive?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (resComplete == MessageBoxResult.Yes)
                        {
                            // Drains the list from the front: each entry is reported, unflagged
                            // and removed. The catch also removes the entry, so a failing handler
                            // cannot make the loop repeat on it forever. Dispatcher.Invoke runs
                            // the unflagging synchronously before the removal.
                            while (lstSelectedTime.Count > 0)
                            {
                                TimeVisualPanelData obTime = lstSelectedTime[0];
                                try
                                {
                                    // Complete is labelled Archive on the bar and in the prompt,
                                    // but it is reported as "complete".
                                    evtChangeStatus?.Invoke("complete",
                                        new TimeDropArgs() {obNoteData = obTime});
                                    Dispatcher.Invoke(DispatcherPriority.Normal,
                                        new ThreadStart(delegate { obTime.blSelect = false; }));
                                    lstSelectedTime.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    lstSelectedTime.RemoveAt(0);
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }
                        }
                        break;
                    case "Approve":
                        MessageBoxResult resApprove = MessageBox.Show("Confirm approve?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (resApprove == MessageBoxResult.Yes)
                        {
                            while (lstSelectedTime.Count > 0)
                            {
                                TimeVisualPanelData obTime = lstSelectedTime[0];
                                try
                                {
                                    evtChangeStatus?.Invoke("approve",
                                        new TimeDropArgs() { obNoteData = obTime });
                                    Dispatcher.Invoke(DispatcherPriority.Normal,
                                        new ThreadStart(delegate { obTime.blSelect = false; }));
                                    lstSelectedTime.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    lstSelectedTime.RemoveAt(0);
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }
                        }
                        break;
                    case "Draft":
                        MessageBoxResult resDraft = MessageBox.Show("Confirm Draft?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (resDraft == MessageBoxResult.Yes)
                        {
                            while (lstSelectedTime.Count > 0)
                            {
                                TimeVisualPanelData obTime = lstSelectedTime[0];
                                try
                                {
                                    evtChangeStatus?.Invoke("draft",
                                        new TimeDropArgs() { obNoteData = obTime });
                                    Dispatcher.Invoke(DispatcherPriority.Normal,
                                        new ThreadStart(delegate { obTime.blSelect = false; }));
                                    lstSelectedTime.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    lstSelectedTime.RemoveAt(0);
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }
                        }
                        break;
                    case "Delete":
                        MessageBoxResult resDelete = MessageBox.Show("Confirm delete?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (resDelete == MessageBoxResult.Yes)
                        {
                            while (lstSelectedTime.Count > 0)
                            {
                                TimeVisualPanelData obTime = lstSelectedTime[0];
                                try
                                {
                                    evtChangeStatus?.Invoke("delete",
                                        new TimeDropArgs() { obNoteData = obTime });
                                    Dispatcher.Invoke(DispatcherPriority.Normal,
                                        new ThreadStart(delegate { obTime.blSelect = false; }));
                                    lstSelectedTime.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    lstSelectedTime.RemoveAt(0);
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }
                        }
                        break;
                    case "View":
                        // Takes the first picked entry. blSelection is cleared before SelectItem,
                        // so the synthetic click single-selects and raises evtSelctedItem with
                        // null args because the grid name is "app".
                        TimeVisualPanelData obVSData = lstSelectedTime[0];
                        UnselectAllTimes();
                        blSelection = false;
                        SelectItem(obVSData, "app");
                        break;
                    case "Edit":
                        TimeVisualPanelData obEditData = lstSelectedTime[0];
                        UnselectAllTimes();
                        blSelection = false;
                        // "none" is a non-empty name other than "app", so evtSelctedItem is raised
                        // with EventArgs.Empty, which distinguishes Edit from View.
                        SelectItem(obEditData, "none");
                        break;
                }

                // This runs after every action, including Back and a declined confirmation, and
                // returns the control to normal mode once the list is empty.
                UnselectAllTimes();
                DisplayActions();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirrors PrevImg_MouseLeftButtonDown one day forward, with the same fallback to today and
        /// the same date-change event.
        /// </summary>
        private void NextImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (SelectDatePick.SelectedDate != null)
                {
                    SelectDatePick.SelectedDate = ((DateTime) SelectDatePick.SelectedDate).AddDays(1);
                }
                else
                {
                    SelectDatePick.SelectedDate = DateTime.Now.Date;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the menu from lstMenu on every open, one item per definition. Each item is
        /// tagged with the entry and named with the menu id for the host to read in
        /// evtItemContextMenu. Items are enabled only when
        /// TimeVisualListProvider.intVisualListInternet is non-zero and the entry's blContextMenu
        /// is true.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = sender as ContextMenu;
                if (lstMenu != null)
                {
                    TimeVisualPanelData obTag = (TimeVisualPanelData) item.Tag;
                    item.Items.Clear();
                    for (int i = 0; i < lstMenu.Count; i++)
                    {
                        TimeContextMenuData obCMData = lstMenu[i];

                        bool blLocContextMenu = obTag.blContextMenu;
                        MenuItem obItem = new MenuItem();
                        obItem.Header = obCMData.name;
                        obItem.Tag = obTag;
                        obItem.Click += MenuItem1_Click;
                        // WPF throws when Name is not a valid identifier, which would stop the
                        // loop and leave the remaining items missing.
                        obItem.Name = obCMData.id;
                        item.Items.Add(obItem);
                        if (TimeVisualListProvider.intVisualListInternet == 0 || !blLocContextMenu)
                        {
                            obItem.IsEnabled = false;
                        }
                        else
                        {
                            obItem.IsEnabled = true;
                        }
                    }
                }
                else
                {
                    // With no definitions, the menu closes as soon as it opens.
                    item.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Forwards the MenuItem itself, so the host reads the chosen id from its Name and
                // the entry from its Tag.
                if (evtItemContextMenu != null)
                {
                    evtItemContextMenu(sender, null);
                }
            }
            catch (Exception)
            {
            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                evtAddItem?.Invoke(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddBtn_Drop(object sender, DragEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears any earlier sort and orders the view by each item's "from" property, ascending.
        /// The property is looked up by name at run time, so renaming it is not caught by the
        /// compiler.
        /// </summary>
        private void Sort()
        {
            try
            {
                System.ComponentModel.ICollectionView dataView =
                    System.Windows.Data.CollectionViewSource.GetDefaultView(lstView.ItemsSource);
                dataView.SortDescriptions.Clear();
                System.ComponentModel.SortDescription sd = new System.ComponentModel.SortDescription("from",
                    System.ComponentModel.ListSortDirection.Ascending);
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reports the list's current selection, not the context-menu entry, and does nothing when
        /// nothing is selected.
        /// </summary>
        private void ViewDtMI_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstView.SelectedIndex > -1)
                {
                    if (evtItemContextMenu != null)
                    {
                        evtItemContextMenu((TimeVisualPanelData)lstView.SelectedItem, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
