/*
 * Builds a filterable list of community groups in code when the control first loads, with a header
 * row (New button, status filter, category filter, search box, sort combo and list/grid toggle)
 * above a GroupsGridView, and an Add_Group form overlaid in the same base grid. Filter, search and
 * paging changes write their values into the shared GroupsLogic instance and then call
 * DisplayGroupOfServer, which fetches on a background thread under a static lock and sends UI
 * updates back through the Dispatcher. Selecting groups swaps the header for an ActionMenu whose
 * items depend on the selected groups' statuses. Bulk actions run group by group on worker
 * threads. UpdateParameters has effect only if called before the Loaded event, because the feature
 * flags are read once while the UI is built. Progress, view, list-loaded, status and notification
 * changes go out as events for the hosting view to handle.
 */
using Dialogue.CustomControl;
using Dialogue.CustomControl.Communities;
using Dialogue.Library;
using DialogueLibrary.Assets;
using DialogueUILib.Assets;
using DialogueUILib.Assets;
using DialogueVisualPanel;
using GalveLio.Logic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TelleTra;
using DialogueUILib;
using VisualPanel;

namespace Dialogue.CustomControl.Groups
{
    /// <summary>
    /// Interaction logic for GroupsListUC.xaml
    /// </summary>
    public partial class GroupsListUC : UserControl
    {
        #region !.. Local Member ..!
        /// <summary>
        /// Static, so a single lock is shared by every instance of this control:
        /// DisplayGroupOfServer holds it for a whole fetch, so fetches from any instance run one at
        /// a time.
        /// </summary>
        private static System.Object objLockGroupList = new System.Object();

        /// <summary>
        /// These public controls stay null until DesignGroupListUI creates them in the Loaded
        /// handler, so code outside this class must not touch them before the control has loaded.
        /// </summary>
        public ScrollViewer GroupListScroll;
        /// <summary>
        /// Holds the New button, status filter, category filter and search box. DisplayVisualPanel
        /// collapses it while the action menu is shown.
        /// </summary>
        public WrapPanel AddGroupImageStack;
        public Grid MainGrid;
        public Grid AddGroupImageGrid;
        public Grid AddNewGroupGrid;
        public DockPanel MainDockPanel;
        private Border NewBtnBd;
        private Border StatusCBoxBd;
        private Border TypeCBoxBd;
        private Border SearchBd;
        private Border SortBd;
        private Grid NewBtnGrid;
        private Grid NewBtnUpperGrid;
        public TextBlock TitleTxt;
        public Button AddGroupBtn;
        /// <summary>
        /// The three image combos raise evtSelectedItem with the chosen DialogueVisualPanelData as
        /// the sender. The handlers read its strId.
        /// </summary>
        public ImageCombobox StatusFilterImgCmBx;
        public ImageCombobox TypeFilterImgCmBx;
        public ImageCombobox SortCmBx;
        public StackPanel SearchStack;
        public StackPanel AddGroupImageStack1;
        public StackPanel RightHeaderStack;
        public Image SearchImg;
        public Image ListGridImg;
        public PlaceHolderTextBox SearchTxt;
        /// <summary>
        /// Add-group form. It sits inside AddNewGroupGrid, which covers the list while it is
        /// visible.
        /// </summary>
        public Add_Group obAdd_Group;
        public GroupsGridView obGroupsGridView;
        public ActionMenu obActionMenu;
        private DialogueCommonFunction obCommonFun;
        private ClsQueueLogic objClsQueueLogic;
        /// <summary>
        /// Card width worked out by GetGroupHeightWidth in the Loaded handler. It is passed to
        /// every fetch and stamped onto groups added through AddGroupInDisplayList.
        /// </summary>
        private double dbGroupItemWidth;
        /// <summary>
        /// Set to 1.4 times the card width.
        /// </summary>
        private double dbGroupItemHeight;

        /// <summary>
        /// Shared state for the whole control: filters, search text, page number, type list,
        /// selected group and the lstGroups collection that both views bind to.
        /// </summary>
        public GroupsLogic obGroupsLogic = null;
        /// <summary>
        /// Debounce timer for the search box. It is created in DesignGroupListUI.
        /// </summary>
        private DispatcherTimer SearchTextChangeTimer = null;

        /// <summary>
        /// Feature flags written by UpdateParameters. DesignGroupListUI and the Loaded handler read
        /// them once, so later changes do not alter an already built UI.
        /// </summary>
        private bool isNewNeed = true;
        private bool isInviteNeed = true;
        private bool isFilterNeed = true;
        private bool isCategoryFilterNeed = true;
        private bool isSearchNeed = true;
        private bool isChangeCollectionType = true;
        private bool isDisplayDefaultList = true;
        private bool isViewDetailsNeed = true;

        /// <summary>
        /// Column sizes and their unit codes for MainGrid. They are passed in pairs to AddRowCol
        /// with 1 for the column arrays and 0 for the row arrays. Column 2 is later set to Auto,
        /// and row 5 holds both header stacks.
        /// </summary>
        private double[] dbArrMainGridCol = new double[] { 0, 10, 0 };
        private double[] dbArrMainGridColUnit = new double[] { 0, 3, 0 };
        private double[] dbArrMainGridRow = new double[] { 10, 0, 0, 0, 24, 24, 0, 0, 0, 0 };
        private double[] dbArrMainGridRowUnit = new double[] { 0, 0, 0, 0, 1, 1, 0, 0, 0, 0 };

        private double[] dbArrAddGroupImageGridCol = new double[] { 24, 10 };
        private double[] dbArrAddGroupImageGridColUnit = new double[] { 1, 3 };

        /// <summary>
        /// The same single-entry size and unit arrays are used for both the one column and the one
        /// row of AddNewGroupGrid.
        /// </summary>
        private double[] dbArrAddNewGroupGrid = new double[] { 10 };
        private double[] dbArrAddNewGroupGridUnit = new double[] { 3 };

        #endregion !.. Local Member ..!

        #region !.. Constructor ..!
        /// <summary>
        /// Takes the host's title TextBlock, which UpdateGroupCount rewrites with the group count
        /// after each change. It creates the GroupsLogic from the queue logic, type list, community
        /// and availabilities. No child controls are built here: that waits for the first Loaded
        /// event.
        /// </summary>
        public GroupsListUC(ClsQueueLogic obQueueLogic, List<DialogueVisualPanelData> lstGroupTypes, CommunityData obCommunityData, TextBlock TitleTxt, List<DialogueVisualPanelData> lstAvailablities)
        {
            InitializeComponent();
            this.TitleTxt = TitleTxt;
            obCommonFun = DialogueCommonFunction.GetInstance();
            objClsQueueLogic = obQueueLogic;
            // GroupsLogic is created before the UI exists, so the combos built later can read its
            // type, status and sort lists.
            obGroupsLogic = new GroupsLogic(obQueueLogic, lstGroupTypes, obCommunityData, lstAvailablities);
            obGroupsLogic.evtShowProgress += ObGroupsLogic_evtShowProgress;
            obGroupsLogic.evtSendNotification += ObGroupsLogic_evtSendNotification;
            this.Loaded += GroupsListUC_Loaded;
        }

        /// <summary>
        /// Passes the notification dictionary from GroupsLogic on to this control's own
        /// evtSendNotification subscribers unchanged, with the same sender.
        /// </summary>
        private void ObGroupsLogic_evtSendNotification(object sender, Dictionary<string, string> e)
        {
            try
            {
                this.evtSendNotification?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs only once. It builds the UI, applies text and style, works out card size, and then
        /// either loads page 1 or simply hides the progress indicator.
        /// </summary>
        private void GroupsListUC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unsubscribes first, because WPF raises Loaded again each time the control is put
                // back into a visual tree, and a second run would build a second copy of the whole
                // UI into BaseGrid.
                this.Loaded -= GroupsListUC_Loaded;
                DesignGroupListUI();
                // The New button is shown only when the community settings contain "managegroups".
                // DisplayVisualPanel uses the same check to allow any action beyond Back.
                if (obGroupsLogic.obCommunityData.settings.Contains("managegroups"))
                {
                    NewBtnGrid.Visibility = Visibility.Visible;
                }
                else NewBtnGrid.Visibility = Visibility.Collapsed;
                // UpdateAllText and UpdateStyleGroupList use controls created by
                // DesignGroupListUI, so they must come after it.
                UpdateAllText();
                UpdateStyleGroupList();
                // Must run before DisplayGroupOfServer, because the fetch thread reads
                // dbGroupItemWidth.
                GetGroupHeightWidth();
                // With blTypeCal true, the first fetch also refreshes the category filter combo
                // from the type list the server returned.
                if (isDisplayDefaultList) DisplayGroupOfServer(0, true);
                else
                {
                    ChangeProgressVisiblity(false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// GroupsLogic passes the visibility as a boxed bool in sender. Dispatcher.Invoke runs the
        /// update on the UI thread whatever thread raised the event, and blocks the raiser until it
        /// is done.
        /// </summary>
        private void ObGroupsLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    ChangeProgressVisiblity((bool)sender);
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion !.. Constructor ..!

        #region !.. Global Properties ..!
        /// <summary>
        /// Raised with a GroupData as sender. A null EventArgs means view and a non-null one means
        /// edit. When isViewDetailsNeed is set it is raised from a worker thread.
        /// </summary>
        public event EventHandler evtView;
        /// <summary>
        /// Raised from the fetch worker thread after each DisplayGroupOfServer completes, with the
        /// boxed blTypeCal as sender.
        /// </summary>
        public event EventHandler evtDisplayGroupList;
        /// <summary>
        /// Raised with the boxed bool visibility as sender. It can be raised from the UI thread or
        /// from worker threads.
        /// </summary>
        public event System.EventHandler evtProgress;
        /// <summary>
        /// Raised either with a failure message string as sender after a bulk action, or passed on
        /// from Add_Group.
        /// </summary>
        public event EventHandler evtUpdateStatus;
        public event System.EventHandler<Dictionary<string, string>> evtSendNotification;

        /// <summary>
        /// Stores which parts of the UI to build and whether to load a default list. Only the
        /// values present when Loaded fires are used.
        /// </summary>
        public void UpdateParameters(bool isNewNeed = true, bool isInviteNeed = true, bool isFilterNeed = true,
            bool isCategoryFilterNeed = true, bool isSearchNeed = true, bool isChangeCollectionType = true, bool isDisplayDefaultList = true,
             bool isViewDetailsNeed = true)
        {
            try
            {
                this.isNewNeed = isNewNeed;
                this.isInviteNeed = isInviteNeed;
                this.isFilterNeed = isFilterNeed;
                this.isSearchNeed = isSearchNeed;
                this.isChangeCollectionType = isChangeCollectionType;
                this.isDisplayDefaultList = isDisplayDefaultList;
                this.isViewDetailsNeed = isViewDetailsNeed;
                this.isCategoryFilterNeed = isCategoryFilterNeed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Points the control at a community and restores the default filters: empty search, status
        /// "live" and type "none". It does not fetch by itself.
        /// </summary>
        public void ResetFilters(CommunityData obCommunity)
        {
            try
            {
                // Detached so that resetting the combos and the view mode does not call SortGrid
                // part-way through the reset. The finally block removes and re-adds the handler,
                // so it ends up attached exactly once even if it was already detached.
                this.SortCmBx.evtSelectedItem -= SortCmBx_evtSelectedItem;
                // The defaults are written to GroupsLogic before the combos are reset. So if a
                // combo raises a selection event for its first item and that item's id equals the
                // default, the status and category handlers see no change and do not start a
                // fetch.
                obGroupsLogic.obCommunityData = obCommunity;
                obGroupsLogic.strSearchText = "";
                obGroupsLogic.strStatusFilter = "live";
                obGroupsLogic.strTypeFilter = "none";//Default
                // Clearing the text fires TextChanged, which restarts the debounce timer. When it
                // ticks, the search text maps to "" (either empty or the placeholder), which
                // equals the strSearchText just set, so no refetch happens.
                this.SearchTxt.Text = "";
                this.SearchTxt.setPlaceholder();
                if (this.TypeFilterImgCmBx != null)
                {
                    this.TypeFilterImgCmBx.SelectZeroToCombobox();
                }
                if (this.StatusFilterImgCmBx != null)
                {
                    this.StatusFilterImgCmBx.SelectZeroToCombobox();
                }
                if (this.SortCmBx != null)
                {
                    this.SortCmBx.SelectZeroToCombobox();
                }
                // Puts the view back to the default layout from the static settings.
                if (CytazaStaticData.obSettingDetails.IsDefaultCollectionStypeIsGrid == false)
                {
                    ShowSelectionCollectionType("list");
                }
                else
                {
                    ShowSelectionCollectionType("grid");
                }
                // Clears the grid's selection. ResetUI then rebuilds the header with an empty
                // action list, so the filters show again.
                if (obGroupsGridView != null) obGroupsGridView.UnselectAllGroups();
                ResetUI();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                this.SortCmBx.evtSelectedItem -= SortCmBx_evtSelectedItem;
                this.SortCmBx.evtSelectedItem += SortCmBx_evtSelectedItem;
            }
        }
        /// <summary>
        /// DisplayVisualPanel(0) builds an empty action list. That shows the header, hides the
        /// action menu and clears GroupsLogic.blSelection. The add form is then closed and reset.
        /// </summary>
        public void ResetUI()
        {
            try
            {
                DisplayVisualPanel(0);
                HideAddJoinGroup();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion !.. Global Properties ..!

        #region !.. Local Methods ..!
        /// <summary>
        /// Creates every child control in code, wires its events and places it into BaseGrid. The
        /// flags decide which header parts are added. Any exception stops the build part-way and is
        /// only written to the console.
        /// </summary>
        private void DesignGroupListUI()
        {
            try
            {
                MainDockPanel = new DockPanel();

                GroupListScroll = new ScrollViewer();
                GroupListScroll.Margin = new Thickness(0, 10, 0, 0);
                GroupListScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                GroupListScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                AddGroupImageStack = new WrapPanel();
                AddGroupImageStack.Orientation = Orientation.Horizontal;

                // Vertical stack in row 5, column 1. It holds the header wrap panel above the
                // action menu, so the two swap places in the same cell when a selection starts or
                // ends.
                AddGroupImageStack1 = new StackPanel();
                Grid.SetColumn(AddGroupImageStack1, 1);
                Grid.SetRow(AddGroupImageStack1, 5);
                AddGroupImageStack1.Orientation = Orientation.Vertical;

                // Right-hand header in row 5, column 2, holding the sort combo and the list/grid
                // toggle. The whole stack is collapsed while a selection is active.
                RightHeaderStack = new StackPanel();
                RightHeaderStack.Orientation = Orientation.Horizontal;
                RightHeaderStack.VerticalAlignment = VerticalAlignment.Top;
                RightHeaderStack.Height = 37;
                RightHeaderStack.Margin = new Thickness(0, 10, 0, 0);
                Grid.SetColumn(RightHeaderStack, 2);
                Grid.SetRow(RightHeaderStack, 5);


                MainGrid = new Grid();
                obCommonFun.AddRowCol(dbArrMainGridCol, dbArrMainGridColUnit, 1, MainGrid);
                obCommonFun.AddRowCol(dbArrMainGridRow, dbArrMainGridRowUnit, 0, MainGrid);

                // Auto width lets column 2 size itself to the sort combo and toggle image.
                MainGrid.ColumnDefinitions[2].Width = GridLength.Auto;

                AddGroupImageGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddGroupImageGridCol, dbArrAddGroupImageGridColUnit, 1, AddGroupImageGrid);

                AddNewGroupGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddNewGroupGrid, dbArrAddNewGroupGridUnit, 1, AddNewGroupGrid);
                obCommonFun.AddRowCol(dbArrAddNewGroupGrid, dbArrAddNewGroupGridUnit, 0, AddNewGroupGrid);
                // Starts collapsed. AddGroupBtn_Click opens and closes it.
                AddNewGroupGrid.Visibility = Visibility.Collapsed;
                //New
                NewBtnGrid = new Grid();
                NewBtnGrid.Width = 100;
                NewBtnGrid.Height = 32;
                NewBtnGrid.Margin = new Thickness(0, 10, 0, 0);
                StautusFilterUC newUC = new StautusFilterUC();
                newUC.SetStatus("New", "adds.png");
                NewBtnBd = new Border();
                AddGroupBtn = new Button();
                AddGroupBtn.Content = newUC;
                AddGroupBtn.HorizontalAlignment = HorizontalAlignment.Center;
                AddGroupBtn.VerticalAlignment = VerticalAlignment.Center;
                AddGroupBtn.Click += AddGroupBtn_Click;
                AddGroupBtn.Margin = new Thickness(0, 0, 0, 0);
                AddGroupBtn.Cursor = Cursors.Hand;
                // A transparent grid placed over the button in the same cell. A transparent brush,
                // unlike a null background, still receives mouse hits, so clicks anywhere on the
                // area reach AddGroupBtn_Click and hovering dims the button border.
                NewBtnUpperGrid = new Grid();
                NewBtnUpperGrid.Background = StyleLibrary.Instance().scbTransprent;
                NewBtnUpperGrid.Cursor = Cursors.Hand;
                // MouseButtonEventArgs derives from RoutedEventArgs, so the click handler can also
                // handle mouse-down. Because its sender is non-null, the toggle logic treats this
                // as a real click.
                NewBtnUpperGrid.MouseLeftButtonDown += AddGroupBtn_Click;
                NewBtnUpperGrid.MouseEnter += NewBtnUpperGrid_MouseEnter;
                NewBtnUpperGrid.MouseLeave += NewBtnUpperGrid_MouseLeave;
                //AddGroup
                this.obAdd_Group = new Add_Group();
                this.obAdd_Group.evtBack += ObAdd_Group_evtBack;
                this.obAdd_Group.evtSubmit += ObEditGroup_evtSubmit;
                this.obAdd_Group.obEditGroup.objGroupsLogic = obGroupsLogic;
                this.obAdd_Group.obEditGroup.CategoryCmBx.SetDataToCombobox(obGroupsLogic.lstTypesVD);
                this.obAdd_Group.Margin = new Thickness(5);
                this.obAdd_Group.evtUpdateStatus += ObAdd_Group_evtUpdateStatus;

                //ActionMenus
                this.obActionMenu = new ActionMenu();
                this.obActionMenu.evtSelected += ObActionVisualPanl_evtSelected;
                this.obActionMenu.Visibility = Visibility.Collapsed;
                this.obActionMenu.Margin = new Thickness(0, 10, 0, 0);

                //GroupsGridView
                this.obGroupsGridView = new GroupsGridView(obGroupsLogic);
                this.obGroupsGridView.evtChangePage += ObGroupsGridView_evtChangePage;
                this.obGroupsGridView.evtSelection += ObGroupDt_evtSelection;
                this.obGroupsGridView.evtView += ObGroupsGridView_evtView;
                // Bound first to the card list. ShowSelectionCollectionType then rebinds so that
                // only the visible view, cards or table, holds lstGroups.
                this.obGroupsGridView.Groupslstbx.ItemsSource = obGroupsLogic.lstGroups;

                //Status
                this.StatusCBoxBd = new Border();
                this.StatusCBoxBd.Padding = new Thickness(1);
                this.StatusCBoxBd.Width = 150;
                this.StatusCBoxBd.Height = 32;
                this.StatusCBoxBd.Margin = new Thickness(0, 10, 0, 0);
                this.StatusFilterImgCmBx = new ImageCombobox();
                this.StatusFilterImgCmBx.evtSelectedItem += StatusFilterImgCmBx_evtSelectedItem;
                // The status choices come from GroupsLogic. Their strId values become
                // strStatusFilter.
                this.StatusFilterImgCmBx.SetDataToCombobox(this.obGroupsLogic.CreateStatusFilterList());

                //CategoryFilter
                this.TypeCBoxBd = new Border();
                this.TypeCBoxBd.Padding = new Thickness(1);
                this.TypeCBoxBd.MinWidth = 150;
                this.TypeCBoxBd.Height = 32;
                this.TypeCBoxBd.Margin = new Thickness(0, 10, 0, 0);
                // Starts collapsed. After a fetch it is shown only if the type list has more than
                // one entry.
                this.TypeCBoxBd.Visibility = Visibility.Collapsed;
                this.TypeFilterImgCmBx = new ImageCombobox();
                this.TypeFilterImgCmBx.evtSelectedItem += CategoryFilterImgCmBx_evtSelectedItem;
                this.TypeFilterImgCmBx.SetDataToCombobox(this.obGroupsLogic.lstTypesVD);

                //Search
                this.SearchBd = new Border();
                this.SearchBd.Padding = new Thickness(1);
                this.SearchBd.Width = 250;
                this.SearchBd.Height = 32;
                this.SearchBd.Margin = new Thickness(0, 10, 0, 0);
                this.SearchStack = new StackPanel();
                this.SearchStack.Orientation = Orientation.Horizontal;
                this.SearchStack.Margin = new Thickness(0);
                this.SearchTxt = new PlaceHolderTextBox();
                this.SearchTxt.isBoldText = false;
                this.SearchTxt.isBlackText = true;
                this.SearchTxt.Padding = new Thickness(3, 0, 3, 0);
                this.SearchTxt.VerticalContentAlignment = VerticalAlignment.Center;
                this.SearchTxt.PlaceHolderText = "Search";
                this.SearchTxt.Width = 250;
                this.SearchTxt.BorderThickness = new Thickness(0);
                this.SearchTxt.Background = Brushes.Transparent;
                this.SearchTxt.TextChanged += SearchTxt_TextChanged;
                this.SearchImg = new Image();
                obCommonFun.ChangeImage("search.png", SearchImg);
                this.SearchImg.Width = 24;
                this.SearchImg.Height = 24;
                RenderOptions.SetBitmapScalingMode(this.SearchImg, BitmapScalingMode.HighQuality);
                this.SearchImg.Cursor = Cursors.Hand;
                this.SearchImg.MouseLeftButtonDown += SearchImg_MouseLeftButtonDown;
                this.SearchImg.Margin = new Thickness(10, 0, 10, 0);
                this.SearchImg.MouseEnter += Img_MouseEnter;
                this.SearchImg.MouseLeave += Img_MouseLeave;
                // Each keystroke restarts this 500 ms timer, so a search runs only after typing
                // pauses. For example, typing four letters 100 ms apart gives one fetch, about 500
                // ms after the last letter.
                this.SearchTextChangeTimer = new DispatcherTimer();
                this.SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(500);
                this.SearchTextChangeTimer.Tick += SearchTextChangeTimer_Tick;
                this.SearchStack.Children.Add(this.SearchTxt);
                this.SearchStack.Children.Add(this.SearchImg);

                //CollectionType
                this.SortBd = new Border();
                this.SortBd.Padding = new Thickness(1);
                this.SortBd.Margin = new Thickness(20, 0, 20, 0);
                this.SortBd.Width = 120;
                this.SortBd.Height = 32;
                this.SortCmBx = new ImageCombobox();
                this.SortCmBx.SetDataToCombobox(this.obGroupsLogic.CreateSortList());
                // The Tag of this image holds the mode that a click switches to. It is always the
                // opposite of the current mode.
                this.ListGridImg = new Image();
                RenderOptions.SetBitmapScalingMode(this.ListGridImg, BitmapScalingMode.HighQuality);
                this.ListGridImg.Margin = new Thickness(10, 0, 10, 0);
                this.ListGridImg.VerticalAlignment = VerticalAlignment.Center;
                this.ListGridImg.Width = 32;
                this.ListGridImg.Height = 32;
                this.ListGridImg.Cursor = Cursors.Hand;
                this.ListGridImg.MouseEnter += Img_MouseEnter;
                this.ListGridImg.MouseLeave += Img_MouseLeave;
                this.ListGridImg.MouseLeftButtonDown += ListGridImg_MouseLeftButtonDown;
                // When changing the view mode is not allowed, the control is fixed in list mode
                // and the toggle and sort combo are never added.
                if (isChangeCollectionType)
                {
                    if (CytazaStaticData.obSettingDetails.IsDefaultCollectionStypeIsGrid == false)
                    {
                        ShowSelectionCollectionType("list");
                    }
                    else
                    {
                        ShowSelectionCollectionType("grid");
                    }
                }
                else
                {
                    ShowSelectionCollectionType("list");
                }
                // Attached only after the first ShowSelectionCollectionType call, so the
                // SelectZeroToCombobox in grid mode does not cause a second sort while the UI is
                // being built.
                this.SortCmBx.evtSelectedItem += SortCmBx_evtSelectedItem;
                this.StatusCBoxBd.Child = this.StatusFilterImgCmBx;
                this.TypeCBoxBd.Child = this.TypeFilterImgCmBx;
                this.SearchBd.Child = this.SearchStack;
                this.NewBtnBd.Child = this.AddGroupBtn;


                // Order matters: the transparent overlay is added second so it draws above the
                // bordered button and catches the mouse first.
                this.NewBtnGrid.Children.Add(this.NewBtnBd);
                this.NewBtnGrid.Children.Add(NewBtnUpperGrid);
                // When isNewNeed is false the New button is never placed, and the managegroups
                // visibility set in the Loaded handler has no visible effect.
                if (isNewNeed)
                {
                    this.AddGroupImageStack.Children.Add(NewBtnGrid);
                }

                if (isFilterNeed)
                    this.AddGroupImageStack.Children.Add(this.StatusCBoxBd);

                if (isCategoryFilterNeed)
                    this.AddGroupImageStack.Children.Add(this.TypeCBoxBd);
                if (isSearchNeed)
                    this.AddGroupImageStack.Children.Add(this.SearchBd);


                // The header panel and the action menu share this stack. DisplayVisualPanel shows
                // only one of them at a time.
                this.AddGroupImageStack1.Children.Add(AddGroupImageStack);
                this.AddGroupImageStack1.Children.Add(this.obActionMenu);
                this.SortBd.Child = this.SortCmBx;

                if (isChangeCollectionType)
                {
                    this.RightHeaderStack.Children.Add(SortBd);
                    this.RightHeaderStack.Children.Add(ListGridImg);
                }



                this.MainGrid.Children.Add(AddGroupImageStack1);
                this.MainGrid.Children.Add(RightHeaderStack);

                // Both children dock to the top. Because DockPanel's LastChildFill defaults to
                // true, the grid view, added last, takes the remaining height.
                DockPanel.SetDock(MainGrid, Dock.Top);
                DockPanel.SetDock(obGroupsGridView, Dock.Top);

                MainDockPanel.Children.Add(MainGrid);
                MainDockPanel.Children.Add(obGroupsGridView);
                this.AddNewGroupGrid.Children.Add(obAdd_Group);
                // Both children sit in the same cell of BaseGrid. AddNewGroupGrid is added last,
                // so when it is visible it draws over the list.
                BaseGrid.Children.Add(MainDockPanel);
                BaseGrid.Children.Add(AddNewGroupGrid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes Add_Group status updates on to this control's evtUpdateStatus subscribers with
        /// the same sender and args.
        /// </summary>
        private void ObAdd_Group_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                this.evtUpdateStatus?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores full opacity when the mouse leaves the New button overlay, undoing the dimming
        /// applied on enter.
        /// </summary>
        private void NewBtnUpperGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                this.NewBtnBd.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void NewBtnUpperGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                this.NewBtnBd.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the chosen sort item. Its strId is passed straight to the grid view as the
        /// sort key.
        /// </summary>
        private void SortCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                DialogueVisualPanelData obDialogueVisualPanelData = sender as DialogueVisualPanelData;
                obGroupsGridView.SortGrid(obDialogueVisualPanelData.strId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Switches between list and grid view. The sort handler is detached first so the grid
        /// branch's SelectZeroToCombobox does not sort a second time after SortGrid("name"). The
        /// finally block re-attaches it exactly once.
        /// </summary>
        private void ListGridImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SortCmBx.evtSelectedItem -= SortCmBx_evtSelectedItem;
                // The Tag was set by the last ShowSelectionCollectionType call. It names the mode
                // to switch to, not the current one.
                ShowSelectionCollectionType(ListGridImg.Tag.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                SortCmBx.evtSelectedItem -= SortCmBx_evtSelectedItem;
                SortCmBx.evtSelectedItem += SortCmBx_evtSelectedItem;
            }
        }
        /// <summary>
        /// "list" shows the table (Grouptbx inside GroupTableStack) and hides the sort combo. Any
        /// other value shows the cards. Only the visible control is bound to lstGroups, and the
        /// other has a null ItemsSource. The toggle image and Tag are then set to the opposite
        /// mode; for example, passing "grid" shows cards and leaves the Tag as "list".
        /// </summary>
        private void ShowSelectionCollectionType(String strTag)
        {
            try
            {
                if (strTag == "list")
                {
                    obGroupsGridView.Groupslstbx.ItemsSource = null;
                    obGroupsGridView.Groupslstbx.Visibility = Visibility.Collapsed;
                    obGroupsGridView.GroupTableStack.Visibility = Visibility.Visible;
                    this.SortBd.Visibility = Visibility.Collapsed;
                    this.obGroupsGridView.Grouptbx.ItemsSource = obGroupsLogic.lstGroups;
                    obCommonFun.ChangeImage("grid.png", ListGridImg);
                    ListGridImg.Tag = "grid";
                    ListGridImg.ToolTip = "Show Grid";
                    // The table view resets to name ascending. The sort combo is hidden in this
                    // mode, so it is not reset here.
                    obGroupsGridView.ResetSort("name", ListSortDirection.Ascending);
                }
                else
                {
                    obGroupsGridView.Groupslstbx.ItemsSource = obGroupsLogic.lstGroups;
                    obGroupsGridView.Groupslstbx.Visibility = Visibility.Visible;
                    obGroupsGridView.GroupTableStack.Visibility = Visibility.Collapsed;
                    this.obGroupsGridView.Grouptbx.ItemsSource = null;
                    this.SortBd.Visibility = Visibility.Visible;
                    obCommonFun.ChangeImage("list.png", ListGridImg);
                    ListGridImg.Tag = "list";
                    ListGridImg.ToolTip = "Show List";
                    // Card view sorts by name and moves the sort combo back to its first entry, so
                    // the combo and the order start out in step.
                    obGroupsGridView.SortGrid("name");
                    if (this.SortCmBx != null)
                    {
                        this.SortCmBx.SelectZeroToCombobox();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared by the search and toggle images. It works on whichever Image raised the event,
        /// restoring full opacity on leave.
        /// </summary>
        private void Img_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                (sender as Image).Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared by the search and toggle images, dimming whichever one the mouse entered to half
        /// opacity.
        /// </summary>
        private void Img_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                (sender as Image).Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Stop then Start restarts the full 500 ms interval on each change, rather than letting an
        /// earlier countdown finish.
        /// </summary>
        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.SearchTextChangeTimer.Stop();
                this.SearchTextChangeTimer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Fires once per pause in typing. The timer is stopped first so it does not keep ticking
        /// every 500 ms.
        /// </summary>
        private void SearchTextChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                SearchTextChangeTimer.Stop();

                // If the box shows its placeholder, that counts as an empty search, so "Search" is
                // never sent as a query.
                String strSearchText = this.SearchTxt.Text != this.SearchTxt.PlaceHolderText ? this.SearchTxt.Text : "";
                // Fetches only when the text differs from the last applied search. Page numbering
                // restarts at 1 for the new query.
                if (strSearchText != obGroupsLogic.strSearchText)
                {
                    obGroupsLogic.strSearchText = strSearchText;
                    if (obGroupsLogic.strSearchText.Length == 0 || obGroupsLogic.strSearchText.Length >= 1)
                        DisplayGroupOfServer(0, false);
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
        /// Clicking the icon always fetches page 1 with the current text, even when it equals the
        /// last search. This lets the user refresh results without typing.
        /// </summary>
        private void SearchImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                obGroupsLogic.strSearchText = this.SearchTxt.Text != this.SearchTxt.PlaceHolderText ? this.SearchTxt.Text : "";
                DisplayGroupOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the chosen status item. The list is refetched from page 1 only when its
        /// strId differs from the current status filter.
        /// </summary>
        private void StatusFilterImgCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                DialogueVisualPanelData obDialogueVisualPanelData = (DialogueVisualPanelData)sender;
                if (this.obGroupsLogic.strStatusFilter != obDialogueVisualPanelData.strId)
                {
                    this.obGroupsLogic.strStatusFilter = obDialogueVisualPanelData.strId;
                    DisplayGroupOfServer(0, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the status handler, but for the category (type) filter. A null sender is
        /// ignored.
        /// </summary>
        private void CategoryFilterImgCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    DialogueVisualPanelData obDialogueVisualPanelData = (DialogueVisualPanelData)sender;
                    if (this.obGroupsLogic.strTypeFilter != obDialogueVisualPanelData.strId)
                    {
                        this.obGroupsLogic.strTypeFilter = obDialogueVisualPanelData.strId;
                        DisplayGroupOfServer(0, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes the visibility to the host as a boxed bool in sender. Subscribers run on whatever
        /// thread called this method, which may be a worker thread.
        /// </summary>
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            try
            {
                if (this.evtProgress != null) evtProgress(blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the group to open. e is null to view and non-null to edit; the Edit action
        /// passes new EventArgs. With isViewDetailsNeed, full details are loaded on a worker thread
        /// before evtView fires. Otherwise evtView is raised at once with the row as given.
        /// </summary>
        private void ObGroupsGridView_evtView(object sender, EventArgs e)
        {
            try
            {
                GroupData obGroupData = (GroupData)sender;
                if (this.isViewDetailsNeed)
                {
                    ChangeProgressVisiblity(true);
                    Thread thViewMsg = new Thread(() =>
                    {
                        try
                        {
                            // Cleared before the request, so obSelectedGroupData stays null if the
                            // detail fetch returns nothing.
                            this.obGroupsLogic.obSelectedGroupData = null;
                            GroupData obSelectedGroup = this.obGroupsLogic.GetSelectedGroup(obGroupData, this.Dispatcher);
                            if (obSelectedGroup != null)
                            {
                                // Stores the list row that was clicked, while the fetched details
                                // go to the subscribers. ViewGroup raises evtView on this worker
                                // thread.
                                this.obGroupsLogic.obSelectedGroupData = obGroupData;
                                ViewGroup(obSelectedGroup, e != null);
                            }
                        }
                        catch (Exception exT)
                        {
                            Console.WriteLine(exT.StackTrace);
                        }
                        finally
                        {
                            ChangeProgressVisiblity(false);
                        }
                    });
                    thViewMsg.IsBackground = true;
                    thViewMsg.Start();
                }
                else
                {
                    if (evtView != null) evtView(obGroupData, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes 1 so DisplayGroupOfServer keeps the current page number. GroupsLogic handles
        /// moving to the next page.
        /// </summary>
        private void ObGroupsGridView_evtChangePage(object sender, EventArgs e)
        {
            try
            {
                DisplayGroupOfServer(1, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Called when Add_Group raises its back event. It hides and resets the add form.
        /// </summary>
        private void ObAdd_Group_evtBack(object sender, EventArgs e)
        {
            HideAddJoinGroup();
        }
        /// <summary>
        /// Picks a card width from 65% of the main window width. It tries 4 columns, then 3, then
        /// 2, then 1, each less 50, stopping at the first result that reaches 251, 201 or 176 in
        /// turn. For example, a 1200 wide window gives 780, then 145 (too small), then 210, which
        /// passes, so the height is 294. It runs once on load and is not recalculated when the
        /// window is resized.
        /// </summary>
        private void GetGroupHeightWidth()
        {
            try
            {
                Double dbWidth = Application.Current.MainWindow.ActualWidth * 0.65;
                dbGroupItemWidth = (dbWidth / 4) - 50;
                if (dbGroupItemWidth < 251)
                {
                    dbGroupItemWidth = (dbWidth / 3) - 50;
                    if (dbGroupItemWidth < 201)
                    {
                        dbGroupItemWidth = (dbWidth / 2) - 50;
                        if (dbGroupItemWidth < 176)
                        {
                            dbGroupItemWidth = (dbWidth) - 50;
                        }
                    }
                }
                dbGroupItemHeight = dbGroupItemWidth * 1.4;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// intCount is the number of selected groups. Zero gives an empty list and the normal
        /// header. Any positive count always adds Back, plus the actions that every selected group
        /// allows when the community has "managegroups" and no selected group is in "Delete"
        /// status.
        /// </summary>
        private void DisplayVisualPanel(int intCount, GroupData obGroup = null)
        {
            try
            {
                System.Collections.Generic.List<DialogueVisualPanelData> lstVisibleVisualPanel = new System.Collections.Generic.List<DialogueVisualPanelData>();

                if (intCount > 0)
                {
                    lstVisibleVisualPanel.Add(new DialogueVisualPanelData { strId = "Back", strName = "Back", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "prev.png", strMessageCounter = "" });
                    // These flags are true only if every selected group matches: queuestatus
                    // "live", datastatus "Active", datastatus "Draft". blDeleted becomes true if
                    // any one group is in "Delete" status.
                    Boolean blSelected = true;
                    Boolean blSelectedActive = true;
                    Boolean blSelectedDraft = true;
                    Boolean blDeleted = false;
                    Boolean blManageGroups = obGroupsLogic.obCommunityData.settings.Contains("managegroups");
                    foreach (GroupData obGD in obGroupsGridView.lstSelectedGroup)
                    {
                        if (obGD.queuestatus != "live") blSelected = false;
                        if (obGD.datastatus != "Active") blSelectedActive = false;
                        if (obGD.datastatus != "Draft") blSelectedDraft = false;
                        if (obGD.datastatus == "Delete") blDeleted = true;
                    }
                    if (!blDeleted && blManageGroups)
                    {
                        // Examples: two live Active groups give Back, Complete, Draft and Delete.
                        // One live Draft group gives Back, View, Edit, Approve and Delete. A live
                        // Active group selected with a live Draft group gives only Back and
                        // Delete. View and Edit need exactly one selection.
                        if (blSelected)
                        {
                            if (intCount == 1)
                                lstVisibleVisualPanel.Add(new DialogueVisualPanelData { strId = "View", strName = "View", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "view.png", strMessageCounter = "" });
                            if (blSelectedActive)
                            {
                                if (intCount == 1)
                                    lstVisibleVisualPanel.Add(new DialogueVisualPanelData { strId = "Edit", strName = "Edit", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "edit.png", strMessageCounter = "" });

                                lstVisibleVisualPanel.Add(new DialogueVisualPanelData { strId = "Complete", strName = "Complete", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "complete.png", strMessageCounter = "" });
                                lstVisibleVisualPanel.Add(new DialogueVisualPanelData { strId = "Draft", strName = "Draft", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "drafts.png", strMessageCounter = "" });
                            }
                            else if (blSelectedDraft)
                            {
                                if (intCount == 1)
                                    lstVisibleVisualPanel.Add(new DialogueVisualPanelData { strId = "Edit", strName = "Edit", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "edit.png", strMessageCounter = "" });
                                lstVisibleVisualPanel.Add(new DialogueVisualPanelData { strId = "Approve", strName = "Approve", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "approve.png", strMessageCounter = "" });
                            }
                            lstVisibleVisualPanel.Add(new DialogueVisualPanelData { strId = "Delete", strName = "Delete", strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "deleteoption.png", strMessageCounter = "" });
                        }
                    }

                }
                // The list is non-empty exactly when intCount is positive, because Back is always
                // added then. The header and right stack are hidden so the action menu takes their
                // place.
                if (lstVisibleVisualPanel.Count > 0)
                {
                    // blSelection is static on GroupsLogic, so the value is shared by every
                    // instance.
                    GroupsLogic.blSelection = true;
                    this.AddGroupImageStack.Visibility = Visibility.Collapsed;
                    this.RightHeaderStack.Visibility = Visibility.Collapsed;
                    this.obActionMenu.Visibility = Visibility.Visible;
                    this.obActionMenu.DisplayActionMenu(lstVisibleVisualPanel);
                }
                else
                {
                    GroupsLogic.blSelection = false;
                    this.AddGroupImageStack.Visibility = Visibility.Visible;
                    this.RightHeaderStack.Visibility = Visibility.Visible;
                    this.obActionMenu.Visibility = Visibility.Collapsed;
                    this.obActionMenu.DisplayActionMenu(lstVisibleVisualPanel);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the chosen menu item. Complete, Approve, Draft and Delete ask for
        /// confirmation on the UI thread and then work through the selection on a worker thread.
        /// After the switch, the header is restored and the count refreshed at once, without
        /// waiting for those threads.
        /// </summary>
        private void ObActionVisualPanl_evtSelected(object sender, EventArgs e)
        {
            try
            {
                DialogueVisualPanelData obData = (DialogueVisualPanelData)sender;
                switch (obData.strId)
                {
                    case "Back":
                        obGroupsGridView.UnselectAllGroups();
                        break;
                    case "Complete":
                        MessageBoxResult CompleteResult = MessageBox.Show("Confirm Complete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        if (CompleteResult == MessageBoxResult.Yes)
                        {
                            ChangeProgressVisiblity(true);
                            Thread thApproveProcess = new Thread(() =>
                            {
                                try
                                {
                                    // Starts at the selection size and drops by one per success,
                                    // so whatever is left is the number that failed. For example,
                                    // 3 selected with 1 failure leaves 1 and the singular message.
                                    int intFailedItem = obGroupsGridView.lstSelectedGroup.Count;
                                    // Always takes item 0 and then removes it, so the loop empties
                                    // lstSelectedGroup whatever the outcome of each call.
                                    while (obGroupsGridView.lstSelectedGroup.Count > 0)
                                    {
                                        GroupData obGroup = obGroupsGridView.lstSelectedGroup[0];
                                        Boolean blSuccess = obGroupsLogic.CompleteGroupFromServer(obGroup.id, this.Dispatcher);
                                        if (blSuccess)
                                        {
                                            intFailedItem--;
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                            {
                                                // The status is changed on the UI thread only after
                                                // the server reports success, so failed groups keep
                                                // their old status.
                                                obGroup.datastatus = "Complete";
                                            }));
                                        }
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            // blSelect is cleared on every group whether it
                                            // succeeded or failed, before it is removed from the
                                            // selection.
                                            obGroup.blSelect = false;
                                        }));
                                        obGroupsGridView.lstSelectedGroup.RemoveAt(0);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            obGroupsLogic.UpdateGroupCount(TitleTxt, obGroupsLogic.lstGroups.Count);
                                        }));
                                    }
                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                    {
                                        if (intFailedItem > 0)
                                        {
                                            // The message starts with a space and carries no
                                            // number. The host receives it as the sender of
                                            // evtUpdateStatus.
                                            String strMesg = intFailedItem == 1 ? " Group is not completed." : " Groups are not completed.";
                                            if (this.evtUpdateStatus != null) evtUpdateStatus(strMesg, null);
                                        }
                                        obGroupsGridView.UnselectAllGroups();
                                    }));
                                }
                                catch (Exception exT)
                                {
                                    Console.WriteLine(exT.StackTrace);
                                }
                                finally
                                {
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            thApproveProcess.IsBackground = true;
                            thApproveProcess.Start();
                        }
                        break;
                    // Same drain loop as Complete, but calls ApproveGroupFromServer and sets
                    // datastatus to "Active" on each success.
                    case "Approve":
                        MessageBoxResult result = MessageBox.Show("Confirm approve?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        if (result == MessageBoxResult.Yes)
                        {
                            ChangeProgressVisiblity(true);
                            Thread thApproveFormProcess = new Thread(() =>
                            {
                                try
                                {
                                    int intFailedItem = obGroupsGridView.lstSelectedGroup.Count;
                                    while (obGroupsGridView.lstSelectedGroup.Count > 0)
                                    {
                                        GroupData obGroup = obGroupsGridView.lstSelectedGroup[0];
                                        Boolean blSuccess = obGroupsLogic.ApproveGroupFromServer(obGroup.id, this.Dispatcher);
                                        if (blSuccess)
                                        {
                                            intFailedItem--;
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                            {
                                                obGroup.datastatus = "Active";
                                            }));
                                        }
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            obGroup.blSelect = false;
                                        }));
                                        obGroupsGridView.lstSelectedGroup.RemoveAt(0);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            obGroupsLogic.UpdateGroupCount(TitleTxt, obGroupsLogic.lstGroups.Count);
                                        }));
                                    }
                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                    {
                                        if (intFailedItem > 0)
                                        {
                                            String strMesg = intFailedItem == 1 ? " Group is not approved." : " Groups are not approved.";
                                            if (this.evtUpdateStatus != null) evtUpdateStatus(strMesg, null);
                                        }
                                        obGroupsGridView.UnselectAllGroups();
                                    }));
                                }
                                catch (Exception exT)
                                {
                                    Console.WriteLine(exT.StackTrace);
                                }
                                finally
                                {
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            thApproveFormProcess.IsBackground = true;
                            thApproveFormProcess.Start();
                        }
                        break;
                    // Same drain loop, calling DraftGroupFromServer and setting datastatus to
                    // "Draft" on each success.
                    case "Draft":
                        MessageBoxResult result2 = MessageBox.Show("Confirm Draft?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        if (result2 == MessageBoxResult.Yes)
                        {
                            ChangeProgressVisiblity(true);
                            Thread thDraftMsgs = new Thread(() =>
                            {
                                try
                                {
                                    int intFailedItem = obGroupsGridView.lstSelectedGroup.Count;
                                    while (obGroupsGridView.lstSelectedGroup.Count > 0)
                                    {
                                        GroupData obGroup = obGroupsGridView.lstSelectedGroup[0];
                                        Boolean blSuccess = obGroupsLogic.DraftGroupFromServer(obGroup.id, this.Dispatcher);
                                        if (blSuccess)
                                        {
                                            intFailedItem--;
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                            {
                                                obGroup.datastatus = "Draft";
                                            }));
                                        }
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            obGroup.blSelect = false;
                                        }));
                                        obGroupsGridView.lstSelectedGroup.RemoveAt(0);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            obGroupsLogic.UpdateGroupCount(TitleTxt, obGroupsLogic.lstGroups.Count);
                                        }));
                                    }
                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                    {
                                        if (intFailedItem > 0)
                                        {
                                            String strMesg = intFailedItem == 1 ? " Group is not drafted." : " Groups are not drafted.";
                                            if (this.evtUpdateStatus != null) evtUpdateStatus(strMesg, null);
                                        }
                                        obGroupsGridView.UnselectAllGroups();
                                    }));
                                }
                                catch (Exception exT)
                                {
                                    Console.WriteLine(exT.StackTrace);
                                }
                                finally
                                {
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            thDraftMsgs.IsBackground = true;
                            thDraftMsgs.Start();
                        }
                        break;

                    // Same drain loop, but the whole GroupData goes to DeleteGroupLogic. Any
                    // status or list change is left to that call, and there is no
                    // UnselectAllGroups at the end.
                    case "Delete":
                        MessageBoxResult result1 = MessageBox.Show("Confirm delete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        if (result1 == MessageBoxResult.Yes)
                        {
                            ChangeProgressVisiblity(true);
                            Thread thDeleteMsgs = new Thread(() =>
                            {
                                try
                                {
                                    int intFailedItem = obGroupsGridView.lstSelectedGroup.Count;
                                    while (obGroupsGridView.lstSelectedGroup.Count > 0)
                                    {
                                        GroupData obGroup = obGroupsGridView.lstSelectedGroup[0];
                                        Boolean blSuccess = obGroupsLogic.DeleteGroupLogic(obGroup, this.Dispatcher);
                                        if (blSuccess)
                                        {
                                            intFailedItem--;
                                        }
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            obGroup.blSelect = false;
                                        }));
                                        obGroupsGridView.lstSelectedGroup.RemoveAt(0);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            obGroupsLogic.UpdateGroupCount(TitleTxt, obGroupsLogic.lstGroups.Count);
                                        }));
                                    }
                                    // The failure message is sent to the UI thread only when at
                                    // least one delete failed.
                                    if (intFailedItem > 0)
                                    {
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            String strMesg = intFailedItem == 1 ? " Group is not deleted." : " Groups are not deleted";
                                            if (this.evtUpdateStatus != null) evtUpdateStatus(strMesg, null);
                                        }));
                                    }
                                }
                                catch (Exception exT)
                                {
                                    Console.WriteLine(exT.StackTrace);
                                }
                                finally
                                {
                                    ChangeProgressVisiblity(false);
                                }
                            });
                            thDeleteMsgs.IsBackground = true;
                            thDeleteMsgs.Start();
                        }
                        break;

                    // Opens the first selected group in view mode (null args) through the normal
                    // view path, then clears the selection.
                    case "View":
                        ObGroupsGridView_evtView(obGroupsGridView.lstSelectedGroup[0], null);
                        obGroupsGridView.UnselectAllGroups();
                        break;
                    // Non-null args make the view path raise evtView in edit mode.
                    case "Edit":
                        ObGroupsGridView_evtView(obGroupsGridView.lstSelectedGroup[0], new EventArgs());
                        obGroupsGridView.UnselectAllGroups();
                        break;
                }
                // Runs straight after the switch. For the threaded actions this is before the
                // workers finish, so the header comes back while the groups are still being
                // processed.
                DisplayVisualPanel(0);
                obGroupsLogic.UpdateGroupCount(TitleTxt, obGroupsLogic.lstGroups.Count);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the group just created by the form. It is added to the list with
        /// blAddQueue true, and the form is then hidden and reset for the next use.
        /// </summary>
        private void ObEditGroup_evtSubmit(object sender, EventArgs e)
        {
            try
            {
                GroupData obGroupData = (GroupData)sender;
                AddGroupInDisplayList(obGroupData, true, true);
                AddNewGroupGrid.Visibility = Visibility.Collapsed;
                this.obAdd_Group.obEditGroup.BaseGrid.Visibility = Visibility.Collapsed;
                obAdd_Group.obEditGroup.ResetGroup();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// intRemove 0 restarts at page 1 for a new query. Any other value keeps the current page,
        /// as used for paging. blTypeCal forces the category filter to refresh from the fetched
        /// types.
        /// </summary>
        public void DisplayGroupOfServer(int intRemove, bool blTypeCal)
        {
            try
            {
                if (intRemove == 0) obGroupsLogic.intPageNumber = 1;

                ChangeProgressVisiblity(true);
                Thread thGetMsgFromServer = new Thread(() =>
                {
                    // Held for the whole fetch, so overlapping requests from any instance run one
                    // at a time. The filters are read once this thread holds the lock, so a queued
                    // fetch uses the filter values current at that moment, not those at call time.
                    System.Threading.Monitor.Enter(GroupsListUC.objLockGroupList);
                    try
                    {
                        // The value from GetInternetValue is passed to the fetch as its period
                        // argument.
                        int intPeriod = obCommonFun.GetInternetValue();
                        obGroupsLogic.GetGroupsListFromServer(CytazaStaticData.strBaseAPIURL, CytazaStaticData.obSessionStatus.strSessionStatus, intPeriod, this.dbGroupItemWidth, this.Dispatcher, obGroupsLogic.strTypeFilter, obGroupsLogic.strSearchText, obGroupsLogic.strStatusFilter);
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            obGroupsLogic.UpdateGroupCount(TitleTxt, obGroupsLogic.lstGroups.Count);
                        }));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Also refreshes when the type list is still empty. The combo is shown
                        // only with more than one type; with one type or none it stays collapsed.
                        if (blTypeCal || obGroupsLogic.lstTypesVD.Count == 0)
                        {
                            // BeginInvoke does not wait, so the lock is released without waiting
                            // for the UI update.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                try
                                {
                                    if (obGroupsLogic.lstTypesVD != null && obGroupsLogic.lstTypesVD.Count > 1)
                                    {
                                        TypeCBoxBd.Visibility = Visibility.Visible;
                                        TypeFilterImgCmBx.SetDataToCombobox(obGroupsLogic.lstTypesVD);
                                    }
                                    else
                                    {
                                        TypeCBoxBd.Visibility = Visibility.Collapsed;
                                    }
                                }
                                catch (Exception exD)
                                {
                                    Console.WriteLine(exD.StackTrace);
                                }
                            }));
                        }
                        // Runs on the worker thread even if the fetch threw, so progress is always
                        // hidden and evtDisplayGroupList always fires before the lock is released.
                        ChangeProgressVisiblity(false);
                        if (this.evtDisplayGroupList != null)
                        {
                            evtDisplayGroupList(blTypeCal, null);
                        }
                        System.Threading.Monitor.Exit(GroupsListUC.objLockGroupList);
                    }
                });
                thGetMsgFromServer.IsBackground = true;
                thGetMsgFromServer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Gives the group the current card width and the default white background and gray border,
        /// then hands it to GroupsLogic, which adds it to lstGroups and updates the title.
        /// </summary>
        private void AddGroupInDisplayList(GroupData obGroupData, Boolean blAddQueue = false, Boolean blAddOperation = true)
        {
            try
            {
                obGroupData.dbGroupItemWidth = dbGroupItemWidth;
                obGroupData.scbBackground = StyleLibrary.Instance().scbBGColorWhite;
                obGroupData.scbBorder = StyleLibrary.Instance().scbBdrColorGray;

                this.obGroupsLogic.AddGroupinList(obGroupData, blAddQueue, blAddOperation, this.TitleTxt);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObGroupDt_evtView(object sender, EventArgs e)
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
        /// Maps the edit flag to the same EventArgs convention as evtView: non-null args mean edit
        /// and null args mean view.
        /// </summary>
        private void ViewGroup(GroupData obGroup, Boolean blEdit = false)
        {
            try
            {
                if (evtView != null)
                {
                    evtView(obGroup, blEdit ? new EventArgs() : null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is the group whose selection changed. A non-empty selection rebuilds the
        /// action menu for the current count. An empty one refreshes the title count and restores
        /// the header.
        /// </summary>
        private void ObGroupDt_evtSelection(object sender, EventArgs e)
        {
            try
            {
                if (obGroupsGridView.lstSelectedGroup.Count > 0)
                {
                    int intCount = obGroupsGridView.lstSelectedGroup.Count;
                    DisplayVisualPanel(intCount, (GroupData)sender);
                }
                else
                {
                    obGroupsLogic.UpdateGroupCount(TitleTxt, obGroupsLogic.lstGroups.Count);
                    DisplayVisualPanel(0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Toggles the add form. It opens, with the form reset to blank, only when the form is not
        /// already visible and the sender is non-null. Every other case hides it.
        /// </summary>
        private void AddGroupBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AddNewGroupGrid.Visibility != Visibility.Visible && sender != null)
                {
                    AddNewGroupGrid.Visibility = Visibility.Visible;
                    this.obAdd_Group.obEditGroup.BaseGrid.Visibility = Visibility.Visible;
                    obAdd_Group.obEditGroup.ResetGroup();
                }
                else
                {
                    HideAddJoinGroup();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Collapses the add form and resets it, so the next open starts blank. Used by back, the
        /// New toggle and ResetUI.
        /// </summary>
        private void HideAddJoinGroup()
        {
            try
            {
                AddNewGroupGrid.Visibility = Visibility.Collapsed;
                this.obAdd_Group.obEditGroup.BaseGrid.Visibility = Visibility.Collapsed;
                obAdd_Group.obEditGroup.ResetGroup();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void UpdateAllText()
        {
            try
            {
                // Sets the New button tooltip text shown on hover.
                this.AddGroupBtn.ToolTip = "Create New Group";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies the shared StyleLibrary brushes, fonts and borders to the New button and the
        /// four bordered header parts. It relies on DesignGroupListUI having created them.
        /// </summary>
        private void UpdateStyleGroupList()
        {
            try
            {
                StyleLibrary obReqSty = StyleLibrary.Instance();
                this.AddGroupBtn.Background = obReqSty.ButtonLGB;
                this.AddGroupBtn.BorderBrush = obReqSty.scbBdrColorGray;
                this.AddGroupBtn.BorderThickness = new Thickness(0);
                this.AddGroupBtn.FontFamily = obReqSty.ffApp;
                this.AddGroupBtn.FontWeight = obReqSty.fwNormal;
                this.AddGroupBtn.FontSize = obReqSty.dbContentFontSize;
                this.AddGroupBtn.Foreground = obReqSty.scbTextColor;
                this.StatusCBoxBd.BorderBrush = obReqSty.scbBdrColorGray;
                this.StatusCBoxBd.BorderThickness = obReqSty.BdThickness0_5;
                this.StatusCBoxBd.Background = obReqSty.ButtonLGB;
                this.TypeCBoxBd.BorderBrush = obReqSty.scbBdrColorGray;
                this.TypeCBoxBd.BorderThickness = obReqSty.BdThickness0_5;
                this.TypeCBoxBd.Background = obReqSty.ButtonLGB;
                this.SortBd.BorderBrush = obReqSty.scbBdrColorGray;
                this.SortBd.BorderThickness = obReqSty.BdThickness0_5;
                this.SortBd.Background = obReqSty.ButtonLGB;
                this.NewBtnBd.BorderBrush = obReqSty.scbBdrColorGray;
                this.NewBtnBd.BorderThickness = obReqSty.BdThickness0_5;
                this.NewBtnBd.Background = obReqSty.ButtonLGB;
                this.SearchBd.BorderBrush = obReqSty.scbBdrColorGray;
                this.SearchBd.BorderThickness = obReqSty.BdThickness0_5;
                this.SearchBd.Background = obReqSty.ButtonLGB;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion !.. Local Methods ..!
    }
}
