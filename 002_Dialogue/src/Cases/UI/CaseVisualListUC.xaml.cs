/*
 * A WPF user control lists cases in lstView, bound to the collection held by a
 * CaseVisualListProvider. It debounces search text into evtTextSearch and highlights one item at a
 * time on left click, raising evtSelctedItem. A right click starts a multi-select mode:
 * lstSelectedCase collects flagged cases, DisplayActions builds an action menu from their
 * statuses, and blSelection switches left clicks from highlighting to toggling. Choosing an action
 * confirms, raises evtChangeStatus once per selected case, then empties the selection and hides
 * the menu. DisplayVisualList must run first, since it creates the provider that the add, insert,
 * lookup and click paths use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using VisualPanel;

using Dialogue;
using Dialogue.Library;

using Cases;
using Cases.Library;
using Cases.Logic;

namespace Cases.UI
{
    /// <summary>
    /// Interaction logic for CaseVisualListUC.xaml
    /// </summary>
    public partial class CaseVisualListUC : UserControl
    {
        /// <summary>
        /// Created by the first DisplayVisualList call. Before that, AddData, InsertData,
        /// SelectItem(string, string) and GetListOfData fail inside their catch blocks and do
        /// nothing or return null or false.
        /// </summary>
        public CaseVisualListProvider visualListProvider;

        /// <summary>
        /// Raised with the highlighted item as sender. The args are null when the grid name is
        /// empty or "app", and EventArgs.Empty for any other name, such as "none" from the Edit
        /// action.
        /// </summary>
        public event EventHandler evtSelctedItem;
        public event EventHandler evtAddCase;
        public event EventHandler evtEdit;
        /// <summary>
        /// Raised once per selected case by the action menu. The sender is the status word
        /// ("complete", "cancel", "approve", "draft" or "delete") and the case is in obNoteData.
        /// </summary>
        public event EventHandler<CaseDropArgs> evtChangeStatus;
        /// <summary>
        /// Raised by the search timer with the filter text as sender and null args.
        /// </summary>
        public event EventHandler<CaseDropArgs> evtTextSearch;

        public List<CaseContextMenuData> lstMenu;

        DialogueCommonFunction obCommonFun;
        CaseVisualListProvider.strListType obStrListType;

        /// <summary>
        /// Item highlighted by the last left click outside selection mode. Each DisplayVisualList
        /// call resets it, so the next click clears the highlight of every item.
        /// </summary>
        public CaseVisualPanelData obLastSelectedItem = null;
        /// <summary>
        /// Cases flagged with blSelect in selection mode. DisplayActions derives the action buttons
        /// from it, and the action menu handler drains it.
        /// </summary>
        public List<CaseVisualPanelData> lstSelectedCase = new List<CaseVisualPanelData>();

        // Whether always to be bold
        bool blAlwaysBold = false;

        // Whether no selection
        bool NoSelection = false;

        // Whether no bold
        bool NoBold = false;

        // Whether need to open main image
        bool needOpenMainImage = false;

        bool needToChangeStatusOnClick = false;

        /// <summary>
        /// True while the action menu is shown, that is, while DisplayActions finds at least one
        /// selected case. Left clicks then toggle selection instead of highlighting.
        /// </summary>
        public bool blSelection = false;

        private System.Windows.Threading.DispatcherTimer SearchTextChangeTimer = null;

        int ChangeDate = 2;

        public CaseVisualListUC()
        {
            InitializeComponent();
            obCommonFun = DialogueCommonFunction.GetInstance();

            // A DispatcherTimer ticks on the UI thread, so the tick handler can read SearchTxt
            // directly.
            SearchTextChangeTimer = new System.Windows.Threading.DispatcherTimer();
            SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(1000);
            SearchTextChangeTimer.Tick += new EventHandler(SearchTextChangeCaser_Tick);

        }

        /// <summary>
        /// Restarting the timer on every change debounces typing. Typing "abc" quickly raises one
        /// search, 1000 ms after the last key.
        /// </summary>
        private void SearchTextTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                if (SearchTextChangeTimer != null)
                {
                    SearchTextChangeTimer.Stop();
                    SearchTextChangeTimer.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);

            }
        }

        private void SearchTextChangeCaser_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes each pause in typing produce one search instead of one
                // search per second.
                SearchTextChangeTimer.Stop();
                string strFilter = SearchTxt.Text;
                // Text equal to the placeholder counts as no filter, so subscribers receive an
                // empty string.
                if (SearchTxt.Text == SearchTxt.PlaceHolderText)
                {
                    strFilter = "";
                }

                evtTextSearch?.Invoke(strFilter, null);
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
        /// Configures the control for a caller. Only the first call creates the provider and binds
        /// lstView to obcVisualListData, or to a new collection when it is null, plus 1000
        /// generated items when blDummyData is set. Later calls keep that binding and only replace
        /// the flags, search visibility and menu.
        /// </summary>
        public void DisplayVisualList(bool needToChangeStatusOnClick, bool needOpenMainImage, ObservableCollection<CaseVisualPanelData> obcVisualListData, List<CaseContextMenuData> lstMenu, CaseVisualListProvider.strListType strType, bool blSearch, bool blContextMenu, bool blLocAlwaysBold, bool blDummyData = false, bool blAdd = false, bool blNoSelection = false, bool blNoBold = false, bool blAllowDrop = false, string strDummy = "")
        {
            try
            {
                // With no remembered item, the next left click clears bold and select colour on
                // every item before highlighting its own.
                obLastSelectedItem = null;

                if (visualListProvider == null)
                {
                    visualListProvider = new CaseVisualListProvider();
                    lstView.ItemsSource = visualListProvider.GetCollectionOfData(obcVisualListData, blDummyData, strDummy);

                    CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lstView.ItemsSource);
                    // UserFilter accepts every item, so the view shows the whole collection.
                    view.Filter = UserFilter;

                    // To hightlight the first data in list view.
                    SelectItem();
                }

                // Change the below based on caller
                this.needToChangeStatusOnClick = needToChangeStatusOnClick;
                this.needOpenMainImage = needOpenMainImage;
                obStrListType = strType;
                // These flags are stored after the first-time SelectItem call above. On the first
                // call, item 0 is therefore highlighted using the values from before this call,
                // false by default, so it is drawn bold and coloured.
                NoSelection = blNoSelection;
                NoBold = blNoBold;

                blAlwaysBold = blLocAlwaysBold;

                // Show search box
                if (blSearch)
                {
                    SearchStack.Visibility = Visibility.Visible;
                }
                else
                {
                    SearchStack.Visibility = Visibility.Collapsed;
                }

                // Assign context menu

                this.lstMenu = lstMenu;

                // blank or null context menu will not open
                // non null should have  context menu

                if (!blContextMenu || lstMenu == null)
                {
                    // The menu is only ever cleared here. Once a call removes the ContextMenu, a
                    // later call with a menu does not bring it back; otherwise lstView keeps the
                    // ContextMenu it already has.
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
        /// Forwards to the provider. Because the provider's list is the ItemsSource collection, the
        /// new item appears in lstView. Before DisplayVisualList the provider is null and the
        /// failure is only logged.
        /// </summary>
        public void AddData(string strName, string strId, string strPath, string strNumber, string strMeta, bool blBold)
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
        /// An index outside 0..Count makes the insert throw ArgumentOutOfRangeException, which is
        /// logged, and nothing is inserted.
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

        public void InsertData(int index, CaseVisualPanelData obData)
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
        /// Filter of the list view; every item is accepted.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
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

        /// <summary>
        /// Re-applies the filter and any sort on the default view. It does nothing until a list is
        /// bound.
        /// </summary>
        public void RefreshTable()
        {
            try
            {
                if (lstView.ItemsSource != null)
                    CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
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
        /// Looks up the first item with this id and highlights it through the left click handler.
        /// Returns false when no item matches or any step throws, including before any list is
        /// bound. With an empty strGridName no evtSelctedItem is raised, since the handler then
        /// gets null mouse args and an empty name.
        /// </summary>
        public bool SelectItem(string strId, string strGridName)
        {
            bool blSelected = false;

            try
            {
                CaseVisualPanelData obVPData = visualListProvider.GetData(strId);

                if (obVPData != null)
                {
                    SelectItem(obVPData, strGridName);
                    blSelected = true;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
            }

            return blSelected;
        }

        /// <summary>
        /// Returns the provider's list, the same instance bound to lstView, so changes to it show
        /// in the view. Returns null before DisplayVisualList.
        /// </summary>
        public ObservableCollection<CaseVisualPanelData> GetListOfData()
        {
            try
            {
            return visualListProvider.list;
            }
            catch (Exception ex)
            {
                 Console.WriteLine(ex.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// Builds a detached Grid whose Tag carries the item and whose Name chooses the event
        /// variant. It then calls the left click handler with null mouse args, so programmatic
        /// selection follows the same highlighting path as a click.
        /// </summary>
        public void SelectItem(CaseVisualPanelData obVPData, string strGridName = "")
        {
            try
            {
                Grid obGrid = new Grid();
                obGrid.Name = strGridName;
                obGrid.Tag = obVPData;
                Grid_MouseLeftButtonDown(obGrid, null);
            }
            catch (Exception ex)
            {
            }
            finally
            {
            }
        }


        /// <summary>
        /// Selecting index 0 runs ListView_SelectionChanged, which applies bold and select colour
        /// to the first item.
        /// </summary>
        public void SelectItem()
        {
            try
            {
                if (lstView.Items.Count > 0)
                    lstView.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Keeps the highlight flags in step with the lstView selection. Only the first removed
        /// item and the first added item of each change are touched.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (e.RemovedItems.Count > 0)
                {
                    CaseVisualPanelData obVPData = (CaseVisualPanelData)e.RemovedItems[0];

                    // Remove the highlight form selected
                    if (!blAlwaysBold)
                        obVPData.blBold = false;

                    // The item leaving the selection always loses its select colour; it keeps bold
                    // only when blAlwaysBold is set.
                    obVPData.blSelectColor = false;

                }
                else
                {
                }
                if (e.AddedItems.Count > 0)
                {
                    CaseVisualPanelData obVPData = (CaseVisualPanelData)e.AddedItems[0];

                    // Add highlight to selected
                    if (!NoBold)
                        obVPData.blBold = true;
                    else
                        obVPData.blBold = false;

                    if (!NoSelection)

                        obVPData.blSelectColor = true;
                    else
                        obVPData.blSelectColor = false;


                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears blSelect on each selected case and empties the list, but leaves the action menu
        /// and blSelection unchanged. Callers follow with DisplayActions to update them.
        /// </summary>
        public void UnselectAllCases()
        {
            try
            {
                for (int i = 0; i < lstSelectedCase.Count; i++)
                {
                    lstSelectedCase[i].blSelect = false;
                }
                lstSelectedCase.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears blSelect on every item of the bound collection, not just one. If ItemsSource is
        /// not an ObservableCollection of CaseVisualPanelData, the cast yields null and the loop
        /// throws into the catch.
        /// </summary>
        private void UnSelectLastSelectedGrid()
        {
            try
            {
                ObservableCollection<CaseVisualPanelData> obService = lstView.ItemsSource as ObservableCollection<CaseVisualPanelData>;

                foreach (CaseVisualPanelData obVPData in obService)
                {
                    obVPData.blSelect = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the action menu from lstSelectedCase. Any buttons shown mean selection mode is
        /// on; no buttons switch the control back to normal mode with the search box visible.
        /// </summary>
        public void DisplayActions()
        {
            try
            {
                List<VisualPanelData> lstVPData = new List<VisualPanelData>();
                int count = lstSelectedCase.Count;

                if (count > 0)
                {
                    // Back is added for any non-empty selection, so the menu is shown exactly when
                    // lstSelectedCase has items.
                    lstVPData.Add(new VisualPanelData() { strId = "Back", strName = "Back", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "prev.png", strMessageCounter = "" });

                    // Each true flag survives only if every selected case passes its test: all
                    // queuestatus "live", all datastatus "Active", or all "Draft". blDelete turns
                    // true if any queuestatus is "Delete".
                    bool blLive = true;
                    bool blActive = true;
                    bool blDraft = true;
                    bool blDelete = false;

                    foreach (CaseVisualPanelData obData in lstSelectedCase)
                    {
                        CaseVisualPanelData obService = (CaseVisualPanelData)obData;
                        if (obService.queuestatus != "live")
                            blLive = false;
                        if (obService.datastatus != "Active")
                            blActive = false;
                        if (obService.datastatus != "Draft")
                            blDraft = false;
                        if (obService.queuestatus == "Delete")
                            blDelete = true;
                    }


                    // Two live Active cases give Back, Draft, Complete, Cancel and Delete. One
                    // live Draft case gives Back, View, Edit, Approve, Cancel and Delete. A mix of
                    // Active and Draft gives Back, Cancel and Delete. Any case that is not live,
                    // or is marked Delete, leaves only Back.
                    if (!blDelete)
                    {
                        if (blLive)
                        {
                            if (count == 1)
                                lstVPData.Add(new VisualPanelData() { strId = "View", strName = "View", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "view.png", strMessageCounter = "" });
                            if (blActive)
                            {
                                if (count == 1)
                                    lstVPData.Add(new VisualPanelData() { strId = "Edit", strName = "Edit", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "edit.png", strMessageCounter = "" });
                                lstVPData.Add(new VisualPanelData() { strId = "Draft", strName = "Draft", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "drafts.png", strMessageCounter = "" });
                                lstVPData.Add(new VisualPanelData() { strId = "Complete", strName = "Complete", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "complete.png", strMessageCounter = "" });
                            }
                            else if (blDraft)
                            {
                                if (count == 1)
                                    lstVPData.Add(new VisualPanelData() { strId = "Edit", strName = "Edit", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "edit.png", strMessageCounter = "" });
                                lstVPData.Add(new VisualPanelData() { strId = "Approve", strName = "Approve", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "approve.png", strMessageCounter = "" });
                            }
                            lstVPData.Add(new VisualPanelData() { strId = "Cancel", strName = "Cancel", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "suspendmember.png", strMessageCounter = "" });
                            lstVPData.Add(new VisualPanelData() { strId = "Delete", strName = "Delete", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "deleteoption.png", strMessageCounter = "" });
                        }
                    }
                }

                // Shows the action menu in place of the search box and turns selection mode on.
                if (lstVPData.Count > 0)
                {
                    blSelection = true;
                    SearchStack.Visibility = Visibility.Collapsed;

                    obActionMenu.Visibility = Visibility.Visible;
                    obActionMenu.TheObject.Visibility = Visibility.Visible;
                    obActionMenu.DisplayActionMenu(lstVPData, false);
                }
                else
                {
                    blSelection = false;
                    // Makes the search box visible regardless of the blSearch value given to
                    // DisplayVisualList. The empty list is still passed to DisplayActionMenu.
                    SearchStack.Visibility = Visibility.Visible;

                    obActionMenu.Visibility = Visibility.Collapsed;
                    obActionMenu.TheObject.Visibility = Visibility.Collapsed;
                    obActionMenu.DisplayActionMenu(lstVPData, false);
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
        /// Toggles one case in or out of lstSelectedCase according to its queuestatus and
        /// GetInternetValue, then refreshes the action menu.
        /// </summary>
        private void SelectionOfCase(CaseVisualPanelData obCaseData)
        {
            try
            {
                // A case can be toggled only when its queuestatus is "live" and GetInternetValue
                // is non-zero, or "queue" and GetInternetValue is zero.
                bool blLiveOnline = (obCaseData.queuestatus == "live" && obCommonFun.GetInternetValue() != 0);
                bool blQueue = (obCaseData.queuestatus == "queue" && obCommonFun.GetInternetValue() == 0);

                if (blLiveOnline || blQueue)
                {
                    // An item already flagged while the list is empty keeps its flag and is added
                    // to lstSelectedCase below.
                    if (obCaseData.blSelect && lstSelectedCase.Count <= 0)
                    {
                        if (lstSelectedCase.Count == 0 && !obCaseData.blSelect)
                        {
                            UnSelectLastSelectedGrid();
                            obCaseData.blSelect = true;
                        }
                    }
                    else
                    {
                        // Starting a fresh selection first clears stale blSelect flags on every
                        // item.
                        if (lstSelectedCase.Count == 0 && !obCaseData.blSelect)
                        {
                            UnSelectLastSelectedGrid();
                        }
                        obCaseData.blSelect = !obCaseData.blSelect;
                    }

                    // Adding or removing follows the toggled flag, so this path lists an item at
                    // most once.
                    if (obCaseData.blSelect)
                    {
                        lstSelectedCase.Add(obCaseData);
                    }
                    else
                        lstSelectedCase.Remove(obCaseData);

                    DisplayActions();
                }
                else if (obCommonFun.GetInternetValue() == 0)
                {
                    // When GetInternetValue is zero and the case is not eligible, a flagged case
                    // can still be unselected but never selected. When GetInternetValue is
                    // non-zero, an ineligible case is left untouched.
                    if (obCaseData.blSelect)
                    {
                        obCaseData.blSelect = !obCaseData.blSelect;
                        lstSelectedCase.Remove(obCaseData);

                        DisplayActions();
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
            try
            {
                // Sender and args are both null; subscribers get no case.
                evtAddCase?.Invoke(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void ShowProgressText(bool isVisible, string strProgress)
        {
            try
            {
                // Dispatcher.Invoke is synchronous, so calls from background threads block until
                // the text has been updated on the UI thread.
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        if (isVisible)
                        {
                            ProgressTxt.Text = strProgress;
                            ProgressTxt.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ProgressTxt.Visibility = Visibility.Collapsed;
                        }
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

        public void ShowAddBtn(bool isVisible)
        {
            try
            {
                if (isVisible)
                {
                    AddImg.Visibility = Visibility.Visible;
                }
                else
                {
                    AddImg.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, this one passes the exception on to the caller.
                throw;
            }
        }

        private void Grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A right click always goes to SelectionOfCase, which is how selection mode
                // starts: the first eligible case fills lstSelectedCase, and DisplayActions sets
                // blSelection.
                SelectionOfCase((CaseVisualPanelData)((Grid)sender).Tag);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles both real clicks on item grids and synthetic calls from SelectItem, reading the
        /// case from the grid's Tag.
        /// </summary>
        public void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;

                CaseVisualPanelData obVPData = (CaseVisualPanelData)obGrid.Tag;

                if (!blSelection)
                {
                    // Unselect the last selected data
                    if (obLastSelectedItem != null)
                    {
                        // Remove the highlight form selected
                        if (!blAlwaysBold)
                            obLastSelectedItem.blBold = false;
                        obLastSelectedItem.blSelectColor = false;
                    }
                    else
                    {
                        // With no remembered item, as after DisplayVisualList, every item loses
                        // bold and select colour, even when blAlwaysBold is set.
                        foreach (CaseVisualPanelData vp in visualListProvider.list)
                        {
                            vp.blBold = false;
                            vp.blSelectColor = false;
                        }
                    }

                    // The event fires for a real click (non-null e), or for a programmatic call
                    // that passes a grid name, and only when there are subscribers. The View
                    // action passes "app", so subscribers get null args; Edit passes "none", so
                    // they get EventArgs.Empty.
                    if ((e != null || (obGrid.Name != null && obGrid.Name.Length > 0)) && evtSelctedItem != null)
                    {
                        if (obGrid.Name == null || obGrid.Name.Length <= 0)
                            evtSelctedItem.Invoke(obVPData, null);
                        else
                        {
                            if (obGrid.Name == "app")
                            {
                                evtSelctedItem.Invoke(obVPData, null);
                            }
                            else
                            {
                                evtSelctedItem.Invoke(obVPData, EventArgs.Empty);
                            }
                        }
                    }

                    // Add highlight to selected

                    if (!NoBold)
                        obVPData.blBold = true;
                    else
                        obVPData.blBold = false;

                    if (!NoSelection)

                        obVPData.blSelectColor = true;
                    else
                        obVPData.blSelectColor = false;

                    // Setting SelectedItem also runs ListView_SelectionChanged, which unhighlights
                    // the previously selected list item and applies the same flags to this one.
                    lstView.SelectedItem = obVPData;
                    obLastSelectedItem = obVPData;
                }
                else
                {
                    // In selection mode a left click toggles the case, just as a right click does.
                    SelectionOfCase(obVPData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Walks the visual tree depth first in pre-order and lazily yields every descendant of
        /// type T. For a panel holding a grid that holds a text block, searching for any element
        /// yields the grid before the text block. A null root yields nothing.
        /// </summary>
        public IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                        yield return (T)child;
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        /// <summary>
        /// Runs the action chosen in the menu. The sender is the VisualPanelData built by
        /// DisplayActions, and its strId selects the branch.
        /// </summary>
        private void obActionMenu_evtSelected(object sender, EventArgs e)
        {
            try
            {
                VisualPanelData obData = (VisualPanelData)sender;

                switch (obData.strId)
                {
                    case "Back":
                        UnselectAllCases();
                        break;

                    case "Complete":
                        MessageBoxResult dialogResultc = MessageBox.Show("Confirm Complete?", "Case", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (dialogResultc == MessageBoxResult.Yes)
                        {
                            // The loop always takes index 0 and also removes it in the catch, so
                            // it ends even when a subscriber throws; in that case the blSelect of
                            // that case is left as it was.
                            while (lstSelectedCase.Count > 0)
                            {
                                CaseVisualPanelData obCase = lstSelectedCase[0];
                                try
                                {
                                    evtChangeStatus?.Invoke("complete", new CaseDropArgs() { obNoteData = obCase });

                                    // Dispatcher.Invoke runs the delegate synchronously, directly
                                    // when already on the UI thread.
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                                    {
                                        obCase.blSelect = false;
                                    }));
                                    lstSelectedCase.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                    lstSelectedCase.RemoveAt(0);
                                }
                            }
                        }
                        break;

                    case "Cancel":
                        MessageBoxResult dialogResultcan = MessageBox.Show("Confirm Cancel?", "Case", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (dialogResultcan == MessageBoxResult.Yes)
                        {
                            while (lstSelectedCase.Count > 0)
                            {
                                CaseVisualPanelData obCase = lstSelectedCase[0];
                                try
                                {
                                    evtChangeStatus?.Invoke("cancel", new CaseDropArgs() { obNoteData = obCase });
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                                    {
                                        obCase.blSelect = false;
                                    }));
                                    lstSelectedCase.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                    lstSelectedCase.RemoveAt(0);
                                }
                            }
                        }
                        break;

                    case "Approve":
                        MessageBoxResult dialogResulta = MessageBox.Show("Confirm approve?", "Case", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (dialogResulta == MessageBoxResult.Yes)
                        {
                            while (lstSelectedCase.Count > 0)
                            {
                                CaseVisualPanelData obCase = lstSelectedCase[0];
                                try
                                {
                                    evtChangeStatus?.Invoke("approve", new CaseDropArgs() { obNoteData = obCase });
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                                    {
                                        obCase.blSelect = false;
                                    }));
                                    lstSelectedCase.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                    lstSelectedCase.RemoveAt(0);
                                }
                            }
                        }
                        break;

                    case "Draft":
                        MessageBoxResult dialogResultd = MessageBox.Show("Confirm Draft?", "Case", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (dialogResultd == MessageBoxResult.Yes)
                        {
                            while (lstSelectedCase.Count > 0)
                            {
                                CaseVisualPanelData obCase = lstSelectedCase[0];
                                try
                                {
                                    evtChangeStatus?.Invoke("draft", new CaseDropArgs() { obNoteData = obCase });
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                                    {
                                        obCase.blSelect = false;
                                    }));
                                    lstSelectedCase.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                    lstSelectedCase.RemoveAt(0);
                                }
                            }
                        }
                        break;

                    case "Delete":
                        MessageBoxResult dialogResultday = MessageBox.Show("Confirm delete?", "Case", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (dialogResultday == MessageBoxResult.Yes)
                        {
                            while (lstSelectedCase.Count > 0)
                            {
                                CaseVisualPanelData obCase = lstSelectedCase[0];
                                try
                                {
                                    evtChangeStatus?.Invoke("delete", new CaseDropArgs() { obNoteData = obCase });
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                                    {
                                        obCase.blSelect = false;
                                    }));
                                    lstSelectedCase.RemoveAt(0);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                    lstSelectedCase.RemoveAt(0);
                                }
                            }
                        }
                        break;

                    case "View":
                        // View and Edit are offered only when exactly one case is selected, so
                        // index 0 exists. blSelection is reset first so the click handler
                        // highlights the case instead of toggling it.
                        CaseVisualPanelData obSelected = lstSelectedCase[0];
                        UnselectAllCases();
                        blSelection = false;
                        SelectItem(obSelected, "app");
                        break;
                    case "Edit":
                        // Passing "none" rather than "app" makes evtSelctedItem carry
                        // EventArgs.Empty, which is how subscribers tell Edit from View.
                        CaseVisualPanelData obSelectedd = lstSelectedCase[0];
                        UnselectAllCases();
                        blSelection = false;
                        SelectItem(obSelectedd, "none");
                        break;
                }
                // Runs after every choice. After a declined confirmation or Back it clears the
                // selection, and DisplayActions then hides the menu and ends selection mode.
                UnselectAllCases();
                DisplayActions();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Sort()
        {
            try
            {
                // Replaces any existing sort on the default view with ascending order of the name
                // property, then refreshes it.
                ICollectionView view = CollectionViewSource.GetDefaultView(lstView.ItemsSource);

                view.SortDescriptions.Clear();

                SortDescription sd = new SortDescription("name", System.ComponentModel.ListSortDirection.Ascending);
                view.SortDescriptions.Add(sd);

                view.Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    #region Visual List Provider


    /// <summary>
    /// Event arguments pairing a name with one case item.
    /// </summary>
    public class ItemContextMenuArgs : EventArgs
    {
        public string strName { get; set; }
        public CaseVisualPanelData obVisualPanelData { get; set; }

        public ItemContextMenuArgs()
        {

        }
    }

    #endregion


}
