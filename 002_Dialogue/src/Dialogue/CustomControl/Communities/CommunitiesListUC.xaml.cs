/*
 * Builds a community browsing page entirely in code: a header with New and Join buttons, status
 * and category filters, a search box, a sort box and a list/grid toggle, placed above a
 * CommunitiesGridView bound to CommunitiesLogic.lstCommunities. Filter, search and paging changes
 * set fields on CommunitiesLogic and call DisplayCommunityOfServer. That method fetches on a
 * background thread under a static lock and reports progress through evtProgress. Selecting rows
 * swaps the header for an ActionMenu whose entries depend on the selected items' statuses. Chosen
 * bulk actions run item by item on worker threads and marshal UI changes through the Dispatcher.
 */
using Dialogue.Library;
using DialogueLibrary.Assets;
using DialogueUILib.Assets;
using DialogueVisualPanel;
using GalveLio.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using TelleTra;
using PingLib;
using System.ComponentModel;
using System.Windows.Threading;
using Dialogue;
using DialogueUILib;
using VisualPanel;
using Microsoft.Win32;
using AssistantLib;
using AssistantLib.Logic;
namespace Dialogue.CustomControl.Communities
{
    /// <summary>
    /// Interaction logic for CommunitiesListUC.xaml
    /// </summary>
    public partial class CommunitiesListUC : UserControl
    {
        #region Public Variables
            /// <summary>
            /// Holds the filter, search and paging state (strStatusFilter, strCategoryFilter,
            /// strSearchText, intPageNumber) and the lstCommunities collection that both views bind
            /// to. It is created in the constructor and shared with the grid view and the embedded
            /// edit form.
            /// </summary>
            public CommunitiesLogic obCommunitiesLogic = null;
            private AssistantLogic obAssistantLogic = null;
            /// <summary>
            /// The controls below are created in DesignCommunityListUI, not in XAML. They stay null
            /// until the constructor has run it, and they are public so the host can reach them.
            /// </summary>
            public ScrollViewer CommunityListScroll;
            public WrapPanel AddCommunityImageStack;
            public Grid MainGrid;
            public Grid AddCommunityImageGrid;
            public Grid AddNewCommunityGrid;
            public DockPanel MainDockPanel;
            /// <summary>
            /// The host supplies this text block. The page title is written into it, and
            /// UpdateCommunityCount receives it after every list change.
            /// </summary>
            public TextBlock TitleTxt;
            public Button AddCommunityBtn;
            public Button JoinCommunityBtn;
            public ImageCombobox StatusFilterImgCmBx;
            public ImageCombobox CategoryFilterImgCmBx;
            public ImageCombobox SortCmBx;
            public StackPanel SearchStack;
            public StackPanel AddCommunityImageStack1;
            public StackPanel RightHeaderStack;
            public Image SearchImg;
            public Image ListGridImg;
            public PlaceHolderTextBox SearchTxt;
            /// <summary>
            /// The add form, the data view and the action menu. The view's lstSelectedCommunity
            /// decides both what the action menu offers and which items the bulk actions touch.
            /// </summary>
            public Add_Community obAdd_Community;
            public CommunitiesGridView obCommunitiesGridView;
            public ActionMenu obActionMenu;
        #endregion

        #region Private Variable
            /// <summary>
            /// Debounces the search box: every text change restarts it, so its tick runs only after
            /// typing pauses.
            /// </summary>
            DispatcherTimer SearchTextChangeTimer = null;
            /// <summary>
            /// Size and unit values for MainGrid, paired index by index when passed to AddRowCol.
            /// This gives three columns and ten rows. The header stacks sit in row 5, columns 1 and
            /// 2, and column 2 is switched to Auto width after creation.
            /// </summary>
            double[] dbArrMainGridCol = { 20, 10, 0 };
            double[] dbArrMainGridColUnit = { 0, 3, 0 };
            double[] dbArrMainGridRow = { 10, 0, 0, 0, 24, 24, 0, 0, 0, 0 };
            double[] dbArrMainGridRowUnit = { 0, 0, 0, 0, 1, 1, 0, 0, 0, 0 };
            /// <summary>
            /// One column pair for AddCommunityImageGrid. AddNewCommunityGrid uses its single pair
            /// twice, once for its one column and once for its one row.
            /// </summary>
            double[] dbArrAddCommunityImageGridCol = { 24, 10 };
            double[] dbArrAddCommunityImageGridColUnit = { 1, 3 };
            double[] dbArrAddNewCommunityGrid = { 10 };
            double[] dbArrAddNewCommunityGridUnit = { 3 };
            /// <summary>
            /// Shared helper instance, used for grid row/column building, image loading and the
            /// internet value sent with each fetch.
            /// </summary>
            private Dialogue.Library.DialogueCommonFunction obCommonFun;
            /// <summary>
            /// evtView carries the CommunityData as sender. Its EventArgs is null for viewing and
            /// non-null for editing.
            /// </summary>
            public event EventHandler evtView;
            public event EventHandler evtDisplayCommunityList;
            /// <summary>
            /// evtProgress passes the wanted visibility as a boxed bool in the sender slot. It can
            /// be raised from worker threads, so subscribers must do their own marshalling.
            /// </summary>
            public event EventHandler evtProgress;
            public event EventHandler evtStateDownloaded;
            public event EventHandler evtUpdateStatus;
            /// <summary>
            /// Re-raises CommunitiesLogic notifications unchanged, keeping the sender and the
            /// key/value payload.
            /// </summary>
            public event EventHandler<Dictionary<string, string>> evtSendNotification;
            private ClsQueueLogic objClsQueueLogic;
            private Border NewBtnBd;
            private Border JoinBtnBd;
            private Border StatusCBoxBd;
            private Border CategoryCBoxBd;
            private Border SearchBd;
            private Border SortBd;
            private Grid NewBtnGrid;
            private Grid NewBtnUpperGrid;
            private Grid JoinBtnGrid;
            private Grid JoinBtnUpperGrid;
            private Join_Community obJoin_Community;
            /// <summary>
            /// Card width computed once by GetCommunityHeightWidth. It is stamped on each community
            /// added to the list and sent with every server fetch; the height is derived from it.
            /// </summary>
            private double dbCommunityItemWidth;
            private double dbCommunityItemHeight;
            /// <summary>
            /// Static, so only one fetch at a time runs across every instance of this control.
            /// Worker threads from DisplayCommunityOfServer wait on it in turn.
            /// </summary>
            private static object objLockCommunityList = new object();
        #endregion

        #region Private Properties
            /// <summary>
            /// Layout switches. All of them start true, and the constructor builds the UI before
            /// any caller can change them, so the first build always shows every part.
            /// UpdateParameters changes them afterwards and rearranges the header.
            /// </summary>
            private bool isNewNeed = true;
            private bool isFilterNeed = true;
            private bool isCategoryFilterNeed = true;
            private bool isSearchNeed = true;
            private bool isChangeCollectionType = true;
            private bool isDisplayDefaultList = true;
            private bool isViewDetailsNeed = true;
        #endregion


        #region Constructor
            /// <summary>
            /// Order matters here. InitializeComponent supplies BaseGrid. The logic object must
            /// exist before DesignCommunityListUI binds combo boxes and the view to it. TitleTxt
            /// must be stored before UpdateAllText writes to it. Logic events are wired before the
            /// first load, and CommunitiesListUC_Loaded runs here rather than on the Loaded event,
            /// so the first server fetch starts during construction.
            /// </summary>
            public CommunitiesListUC(ClsQueueLogic obQueueLogic,AssistantLogic obAssistantLogic,List<DialogueVisualPanelData> lstAvailablities,TextBlock TitleTxt)
            {
                this.InitializeComponent();
                obCommonFun = Dialogue.Library.DialogueCommonFunction.GetInstance();
                objClsQueueLogic = obQueueLogic;
                this.obAssistantLogic = obAssistantLogic;
                obCommunitiesLogic = new CommunitiesLogic(objClsQueueLogic, lstAvailablities);
                this.TitleTxt = TitleTxt;
                obCommunitiesLogic.evtShowProgress += ObCommunitiesLogic_evtShowProgress;
                obCommunitiesLogic.evtStateDownloaded += ObCommunitiesLogic_evtStateDownloaded;
                obCommunitiesLogic.evtSendNotification += ObCommunitiesLogic_evtSendNotification;
                CommunitiesListUC_Loaded();
            }

            /// <summary>
            /// Passes the logic's notification straight to the host. An exception thrown by a host
            /// handler is logged, not propagated.
            /// </summary>
            private void ObCommunitiesLogic_evtSendNotification(object sender, Dictionary<string, string> e)
            {
                try
                {
                    evtSendNotification?.Invoke(sender, e);
                }
                catch (Exception ex)
                {

                    Console.WriteLine(ex.StackTrace);
                }

            }

            /// <summary>
            /// Forwards only while the shared current page is not Communities, so nothing is raised
            /// while this page is showing. Unlike the other handlers, this one rethrows exceptions
            /// instead of logging them.
            /// </summary>
            private void ObCommunitiesLogic_evtStateDownloaded(object sender, EventArgs e)
            {
                try
                {
                    if (DialogueCommonStaticData.strCurrentPage != "Communities")
                    {
                        evtStateDownloaded?.Invoke(sender, e);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            /// <summary>
            /// CommunitiesLogic raises this with the visibility as a boxed bool sender, possibly
            /// off the UI thread. Invoke blocks the raising thread until the UI thread has passed
            /// the value on through evtProgress. A sender that is not a bool throws
            /// InvalidCastException, which is logged.
            /// </summary>
            private void ObCommunitiesLogic_evtShowProgress(object sender, EventArgs e)
            {
                try
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        ChangeProgressVisiblity((bool)sender);
                    }));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        #endregion

        #region Page Loading
            /// <summary>
            /// Builds the UI, sets texts and styles, then sizes the cards before any fetch, because
            /// DisplayCommunityOfServer sends dbCommunityItemWidth with the request.
            /// isDisplayDefaultList is still true at construction, so page 1 is always requested
            /// here with blTypeCal true, which also loads the categories.
            /// </summary>
            private void CommunitiesListUC_Loaded()
            {
                try
                {
                    DesignCommunityListUI();
                    UpdateAllText();
                    UpdateStyleCommunityList();
                    GetCommunityHeightWidth();

                    if (isDisplayDefaultList)
                        DisplayCommunityOfServer(0, true);
                    else
                    {
                        ChangeProgressVisiblity(false);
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

        #endregion

        #region Public Methods
            /// <summary>
            /// Stores the flags and rebuilds the header from the elements made in
            /// DesignCommunityListUI, in the fixed order New, Join, status, category, search. Both
            /// panels are cleared first because WPF throws when adding an element that is already a
            /// child of a panel. isDisplayDefaultList is only stored here, since the first load has
            /// already run.
            /// </summary>
            public void UpdateParameters(bool isNewNeed = true, bool isFilterNeed = true,bool isCategoryFilterNeed=true, bool isSearchNeed = true, bool isChangeCollectionType = true, bool isDisplayDefaultList = true, bool isViewDetailsNeed = true)
            {
                try
                {
                    this.isNewNeed = isNewNeed;
                    this.isFilterNeed = isFilterNeed;
                    this.isSearchNeed = isSearchNeed;
                    this.isChangeCollectionType = isChangeCollectionType;
                    this.isDisplayDefaultList = isDisplayDefaultList;
                    this.isViewDetailsNeed = isViewDetailsNeed;
                    this.isCategoryFilterNeed = isCategoryFilterNeed;
                    AddCommunityImageStack.Children.Clear();
                    if (isNewNeed)
                    {
                        AddCommunityImageStack.Children.Add(NewBtnGrid);
                        AddCommunityImageStack.Children.Add(JoinBtnGrid);
                    }
                    if (isFilterNeed)
                        AddCommunityImageStack.Children.Add(StatusCBoxBd);
                    if (isCategoryFilterNeed)
                        AddCommunityImageStack.Children.Add(CategoryCBoxBd);
                    if (isSearchNeed)
                        AddCommunityImageStack.Children.Add(SearchBd);
                    // With isChangeCollectionType false, the right header stays empty and the view
                    // is locked into list mode. List mode also hides SortBd.
                    RightHeaderStack.Children.Clear();
                    if (isChangeCollectionType)
                    {
                        RightHeaderStack.Children.Add(SortBd);
                        RightHeaderStack.Children.Add(ListGridImg);
                    }
                    else
                    {
                        ShowSelectionCollectionType("list");
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

            }
            /// <summary>
            /// Returns the page to its starting state for a new availability list. Search becomes
            /// empty, status becomes live and category becomes none; every combo box returns to its
            /// first entry, and the view mode follows the user's default setting. The sort handler
            /// is detached during the reset so resetting SortCmBx cannot trigger SortGrid. Nothing
            /// here calls DisplayCommunityOfServer directly.
            /// </summary>
            public void ResetFilters(List<DialogueVisualPanelData> lst)
            {
                try
                {
                    try
                    {
                        SortCmBx.evtSelectedItem -= SortCmBx_evtSelectedItem;
                        // Clear plus AddRange keeps the same list instance, so any other holder of
                        // lstAvailablities sees the new entries.
                        obCommunitiesLogic.lstAvailablities.Clear();
                        obCommunitiesLogic.lstAvailablities.AddRange(lst);
                        obCommunitiesLogic.strSearchText = "";
                        obCommunitiesLogic.strStatusFilter = "live";
                        obCommunitiesLogic.strCategoryFilter = "none";
                        // Setting Text restarts the search timer. Whether the box ends up empty or
                        // showing the placeholder, the tick maps it to an empty string, finds it
                        // equal to the already cleared strSearchText, and skips the reload.
                        SearchTxt.Text = "";
                        SearchTxt.setPlaceholder();
                        if (CategoryFilterImgCmBx != null)
                        {
                            CategoryFilterImgCmBx.SelectZeroToCombobox();
                        }
                        if (StatusFilterImgCmBx != null)
                        {
                            StatusFilterImgCmBx.SelectZeroToCombobox();
                        }
                        if (SortCmBx != null)
                        {
                            SortCmBx.SelectZeroToCombobox();
                        }
                        // The default view mode comes from the user's settings, not from the mode
                        // that was showing before the reset.
                        if (!CytazaStaticData.obSettingDetails.IsDefaultCollectionStypeIsGrid)
                        {
                            ShowSelectionCollectionType("list");
                        }
                        else
                        {
                            ShowSelectionCollectionType("grid");
                        }
                        if (obCommunitiesGridView != null)
                            obCommunitiesGridView.UnselectAllCommunities();
                        // ResetUI puts the filter header back and closes any open add or join
                        // form, whatever state the selection left behind.
                        ResetUI();
                        UpdateStyleCommunityList();
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    // The handler is removed and then added again, so it is reattached even if the
                    // body threw, without stacking a second copy on top of the one removed
                    // earlier.
                    SortCmBx.evtSelectedItem -= SortCmBx_evtSelectedItem;
                    SortCmBx.evtSelectedItem += SortCmBx_evtSelectedItem;
                }

            }
            /// <summary>
            /// Restores the normal header (empty action list, blSelection false) and closes the
            /// add/join overlay, resetting both forms.
            /// </summary>
            public void ResetUI()
            {
                try
                {
                    DisplayVisualPanel(0);
                    HideAddJoinCommunity();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

            }
        #endregion


        #region Create UI
            /// <summary>
            /// Creates every control in code and wires its handlers, then assembles the tree.
            /// BaseGrid holds MainDockPanel (header grid docked above the communities view) and
            /// AddNewCommunityGrid, an overlay for the add and join forms that starts hidden.
            /// Creation comes before assembly because the view mode switch touches SortBd,
            /// ListGridImg and the grid view, which must already exist. An exception is logged and
            /// leaves the tree partly built.
            /// </summary>
            private void DesignCommunityListUI()
            {
                try
                {
                    MainDockPanel = new DockPanel();
                    CommunityListScroll = new ScrollViewer();
                    CommunityListScroll.Margin = new Thickness(0, 10, 0, 0);
                    CommunityListScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    CommunityListScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    AddCommunityImageStack = new WrapPanel();
                    AddCommunityImageStack.Orientation = Orientation.Horizontal;
                    AddCommunityImageStack1 = new StackPanel();
                    Grid.SetColumn(AddCommunityImageStack1, 1);
                    Grid.SetRow(AddCommunityImageStack1, 5);
                    AddCommunityImageStack1.Orientation = Orientation.Vertical;
                    RightHeaderStack = new StackPanel();
                    RightHeaderStack.Orientation = Orientation.Horizontal;
                    RightHeaderStack.VerticalAlignment = VerticalAlignment.Top;
                    RightHeaderStack.Height = 37;
                    RightHeaderStack.Margin = new Thickness(0, 10, 0, 0);
                    Grid.SetColumn(RightHeaderStack, 2);
                    Grid.SetRow(RightHeaderStack, 5);
                    MainGrid = new Grid();
                    // The third argument is 1 for the column arrays and 0 for the row arrays
                    // throughout this method.
                    obCommonFun.AddRowCol(dbArrMainGridCol, dbArrMainGridColUnit, 1, MainGrid, 0);
                    obCommonFun.AddRowCol(dbArrMainGridRow, dbArrMainGridRowUnit, 0, MainGrid, 0);
                    // Auto width lets the right-hand column size itself to the sort box and the
                    // toggle icon.
                    MainGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                    AddCommunityImageGrid = new Grid();
                    obCommonFun.AddRowCol(dbArrAddCommunityImageGridCol, dbArrAddCommunityImageGridColUnit, 1, AddCommunityImageGrid, 0);
                    AddNewCommunityGrid = new Grid();
                    obCommonFun.AddRowCol(dbArrAddNewCommunityGrid, dbArrAddNewCommunityGridUnit, 1, AddNewCommunityGrid, 0);
                    obCommonFun.AddRowCol(dbArrAddNewCommunityGrid, dbArrAddNewCommunityGridUnit, 0, AddNewCommunityGrid, 0);
                    AddNewCommunityGrid.Visibility = Visibility.Hidden;
                    // New Button
                    NewBtnGrid = new Grid();
                    // Fixed-size host made of a Border around the button and a grid layered on top
                    // of it. The top grid takes the clicks and the hover, and hovering dims the
                    // border to half opacity.
                    NewBtnGrid.Width = 100;
                    NewBtnGrid.Height = 32;
                    NewBtnGrid.Margin = new Thickness(0, 10, 0, 0);
                    StautusFilterUC NewBtnGridUC = new StautusFilterUC();
                    NewBtnGridUC.SetStatus("New", "adds.png");
                    NewBtnBd = new Border();
                    AddCommunityBtn = new Button();
                    AddCommunityBtn.Content = NewBtnGridUC;
                    AddCommunityBtn.HorizontalAlignment = HorizontalAlignment.Center;
                    AddCommunityBtn.VerticalAlignment = VerticalAlignment.Center;
                    AddCommunityBtn.Click += AddCommunityBtn_Click;
                    AddCommunityBtn.Margin = new Thickness(0, 0, 0, 0);
                    AddCommunityBtn.Cursor = Cursors.Hand;
                    NewBtnUpperGrid = new Grid();
                    // A non-null background makes the grid hit-testable in WPF, so it receives
                    // mouse events over the whole button area.
                    NewBtnUpperGrid.Background = StyleLibrary.Instance().scbTransprent;
                    NewBtnUpperGrid.Cursor = Cursors.Hand;
                    // AddCommunityBtn_Click takes RoutedEventArgs, which MouseButtonEventArgs
                    // derives from, so one handler serves both the button and the overlay grid.
                    // The sender is non-null either way, so the open/close toggle applies.
                    NewBtnUpperGrid.MouseLeftButtonDown += AddCommunityBtn_Click;
                    NewBtnUpperGrid.MouseEnter += NewBtnUpperGrid_MouseEnter;
                    NewBtnUpperGrid.MouseLeave += NewBtnUpperGrid_MouseLeave;
                    // Join Button
                    JoinBtnGrid = new Grid();
                    JoinBtnGrid.Width = 100;
                    JoinBtnGrid.Height = 32;
                    JoinBtnGrid.Margin = new Thickness(0, 10, 0, 0);
                    StautusFilterUC JoinBtnGridUC = new StautusFilterUC();
                    JoinBtnGridUC.SetStatus("Join", "adds.png");
                    JoinBtnBd = new Border();
                    JoinCommunityBtn = new Button();
                    JoinCommunityBtn.Content = JoinBtnGridUC;
                    JoinCommunityBtn.HorizontalAlignment = HorizontalAlignment.Center;
                    JoinCommunityBtn.VerticalAlignment = VerticalAlignment.Center;
                    JoinCommunityBtn.Click += JoinCommunityBtn_Click;
                    JoinCommunityBtn.Margin = new Thickness(0, 0, 0, 0);
                    JoinCommunityBtn.Cursor = Cursors.Hand;
                    JoinBtnUpperGrid = new Grid();
                    JoinBtnUpperGrid.Background = StyleLibrary.Instance().scbTransprent;
                    JoinBtnUpperGrid.Cursor = Cursors.Hand;
                    JoinBtnUpperGrid.MouseLeftButtonDown += JoinCommunityBtn_Click;
                    JoinBtnUpperGrid.MouseEnter += JoinBtnUpperGrid_MouseEnter;
                    JoinBtnUpperGrid.MouseLeave += JoinBtnUpperGrid_MouseLeave;
                    // The embedded edit form shares this logic object and gets the categories
                    // loaded at this moment. Later category reloads refresh only
                    // CategoryFilterImgCmBx.
                    obAdd_Community = new Add_Community();
                    obAdd_Community.evtBack += ObAdd_Community_evtBack;
                    obAdd_Community.evtSubmit += ObEditCommunity_evtSubmit;
                    obAdd_Community.obEditCommunity.objCommunitiesLogic = obCommunitiesLogic;
                    obAdd_Community.obEditCommunity.CategoryCmBx.SetDataToCombobox(obCommunitiesLogic.lstCategoriesVD);
                    obAdd_Community.evtUpdateStatus += ObAdd_Community_evtUpdateStatus;
                    obAdd_Community.Margin = new Thickness(5);
                    obAdd_Community.Visibility = Visibility.Hidden;

                    // Join community
                    obJoin_Community = new Join_Community();
                    obJoin_Community.evtBack += ObJoin_Community_evtBack;
                    obJoin_Community.evtUpdateStatus += ObJoin_Community_evtUpdateStatus;
                    obJoin_Community.Margin = new Thickness(5);
                    obJoin_Community.Visibility = Visibility.Hidden;
                    // Hidden until items are selected; DisplayVisualPanel fills it and swaps it in
                    // for the filter header.
                    obActionMenu = new ActionMenu();
                    obActionMenu.evtSelected += ObActionVisualPanl_evtSelected;
                    obActionMenu.Visibility = Visibility.Hidden;
                    obActionMenu.Margin = new Thickness(0, 10, 0, 0);
                    // Card mode is bound here. ShowSelectionCollectionType later decides whether
                    // the cards or the table hold lstCommunities.
                    obCommunitiesGridView = new CommunitiesGridView(obCommunitiesLogic);
                    obCommunitiesGridView.evtChangePage += ObCommunitiesGridView_evtChangePage;
                    obCommunitiesGridView.evtSelection += ObCommunityDt_evtSelection;
                    obCommunitiesGridView.evtView += ObCommunitiesGridView_evtView;
                    obCommunitiesGridView.Communitieslstbx.ItemsSource = obCommunitiesLogic.lstCommunities;



                    // Status CombBox
                    StatusCBoxBd = new Border();
                    StatusCBoxBd.Padding = new Thickness(1);
                    StatusCBoxBd.Width = 150;
                    StatusCBoxBd.Height = 32;
                    StatusCBoxBd.Margin = new Thickness(0, 10, 0, 0);
                    StatusFilterImgCmBx = new ImageCombobox();
                    StatusFilterImgCmBx.evtSelectedItem += StatusFilterImgCmBx_evtSelectedItem;
                    // The status entries come from the logic. Their strId values are what
                    // StatusFilterImgCmBx_evtSelectedItem compares with strStatusFilter.
                    StatusFilterImgCmBx.SetDataToCombobox(obCommunitiesLogic.CreateStatusFilterList());

                    //Catogary CombBox
                    CategoryCBoxBd = new Border();
                    CategoryCBoxBd.Padding = new Thickness(1);
                    CategoryCBoxBd.MinWidth = 150;
                    CategoryCBoxBd.Height = 32;
                    CategoryCBoxBd.Margin = new Thickness(0, 10, 0, 0);
                    // Starts hidden and becomes visible only after a category load returns more
                    // than one entry.
                    CategoryCBoxBd.Visibility = Visibility.Hidden;
                    CategoryFilterImgCmBx = new ImageCombobox();
                    CategoryFilterImgCmBx.evtSelectedItem += CategoryFilterImgCmBx_evtSelectedItem;
                    CategoryFilterImgCmBx.SetDataToCombobox(obCommunitiesLogic.lstCategoriesVD);



                    //Search 
                    SearchBd = new Border();
                    SearchBd.Padding = new Thickness(1);
                    SearchBd.Width = 250;
                    SearchBd.Height = 32;
                    SearchBd.Margin = new Thickness(0, 10, 0, 0);
                    SearchStack = new StackPanel();
                    SearchStack.Orientation = Orientation.Horizontal;
                    SearchStack.Margin = new Thickness(0, 0, 0, 0);
                    SearchTxt = new PlaceHolderTextBox();
                    SearchTxt.isBoldText = false;
                    SearchTxt.isBlackText = true;
                    SearchTxt.Padding = new Thickness(3, 0, 3, 0);
                    SearchTxt.VerticalContentAlignment = VerticalAlignment.Center;
                    SearchTxt.PlaceHolderText = "Search";
                    SearchTxt.Width = 250;
                    SearchTxt.BorderThickness = new Thickness(0);
                    SearchTxt.Background = Brushes.Transparent;
                    SearchTxt.TextChanged += SearchTxt_TextChanged;
                    SearchImg = new Image();
                    obCommonFun.ChangeImage("search.png", SearchImg);
                    SearchImg.Width = 24;
                    SearchImg.Height = 24;
                    RenderOptions.SetBitmapScalingMode(SearchImg, BitmapScalingMode.HighQuality);
                    SearchImg.Cursor = Cursors.Hand;
                    SearchImg.MouseLeftButtonDown += SearchImg_MouseLeftButtonDown;
                    SearchImg.Margin = new Thickness(10, 0, 10, 0);
                    SearchImg.MouseEnter += Img_MouseEnter;
                    SearchImg.MouseLeave += Img_MouseLeave;
                                        // Restarted on every keystroke, so the tick fires only
                                        // after 500 ms without typing.
                                        SearchTextChangeTimer = new DispatcherTimer();
                    SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(500);
                    SearchTextChangeTimer.Tick += SearchTextChangeTimer_Tick;

                    SearchStack.Children.Add(SearchTxt);
                    SearchStack.Children.Add(SearchImg);
                    // Sorting
                    SortBd = new Border();
                    SortBd.Padding = new Thickness(1);
                    SortBd.Margin = new Thickness(20, 0, 20, 0);
                    SortBd.Width = 120;
                    SortBd.Height = 32;
                    SortCmBx = new ImageCombobox();
                    // The sort handler is attached further down, after the initial view mode has
                    // been chosen.
                    SortCmBx.SetDataToCombobox(obCommunitiesLogic.CreateSortList());

                    //ListGrid
                    ListGridImg = new Image();
                    RenderOptions.SetBitmapScalingMode(ListGridImg, BitmapScalingMode.HighQuality);
                    ListGridImg.Margin = new Thickness(10, 0, 10, 0);
                    ListGridImg.VerticalAlignment = VerticalAlignment.Center;
                    ListGridImg.Width = 32;
                    ListGridImg.Height = 32;
                    ListGridImg.Cursor = Cursors.Hand;
                    ListGridImg.MouseEnter += Img_MouseEnter;
                    ListGridImg.MouseLeave += Img_MouseLeave;
                    ListGridImg.MouseLeftButtonDown += ListGridImg_MouseLeftButtonDown;

                    // isChangeCollectionType is always true during construction, so the user's
                    // default view setting decides the starting mode.
                    if (isChangeCollectionType)
                    {
                        if (!CytazaStaticData.obSettingDetails.IsDefaultCollectionStypeIsGrid)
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


                    // Attached only after the initial view switch, so any selection event from the
                    // first SortCmBx reset cannot reach SortGrid during construction.
                    SortCmBx.evtSelectedItem += SortCmBx_evtSelectedItem;
                    StatusCBoxBd.Child = StatusFilterImgCmBx;
                    CategoryCBoxBd.Child = CategoryFilterImgCmBx;                   
                    SearchBd.Child = SearchStack;
                    NewBtnBd.Child = AddCommunityBtn;                   
                    NewBtnGrid.Children.Add(NewBtnBd);
                    NewBtnGrid.Children.Add(NewBtnUpperGrid);
                    JoinBtnBd.Child = JoinCommunityBtn;
                    JoinBtnGrid.Children.Add(JoinBtnBd);
                    JoinBtnGrid.Children.Add(JoinBtnUpperGrid);

                    // Same order as UpdateParameters uses; keep the two in step when adding a
                    // header element.
                    if (isNewNeed)
                    {
                        AddCommunityImageStack.Children.Add(NewBtnGrid);
                        AddCommunityImageStack.Children.Add(JoinBtnGrid);
                    }
                    if (isFilterNeed)
                        AddCommunityImageStack.Children.Add(StatusCBoxBd);
                    if (isCategoryFilterNeed)
                        AddCommunityImageStack.Children.Add(CategoryCBoxBd);
                    if (isSearchNeed)
                        AddCommunityImageStack.Children.Add(SearchBd);
                    // The filter row and the action menu share one vertical stack, and
                    // DisplayVisualPanel toggles which of the two is visible.
                    AddCommunityImageStack1.Children.Add(AddCommunityImageStack);
                    AddCommunityImageStack1.Children.Add(obActionMenu);
                    SortBd.Child = SortCmBx;
                    if (isChangeCollectionType)
                    {
                        RightHeaderStack.Children.Add(SortBd);
                        RightHeaderStack.Children.Add(ListGridImg);
                    }
                    MainGrid.Children.Add(AddCommunityImageStack1);
                    MainGrid.Children.Add(RightHeaderStack);
                    DockPanel.SetDock(MainGrid, Dock.Top);
                    DockPanel.SetDock(obCommunitiesGridView, Dock.Top);
                    MainDockPanel.Children.Add(MainGrid);
                    MainDockPanel.Children.Add(obCommunitiesGridView);
                    AddNewCommunityGrid.Children.Add(obAdd_Community);
                    AddNewCommunityGrid.Children.Add(obJoin_Community);
                    // Added after MainDockPanel, so the add/join overlay draws on top of the list
                    // in the shared BaseGrid cell.
                    BaseGrid.Children.Add(MainDockPanel);
                    BaseGrid.Children.Add(AddNewCommunityGrid);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }


            }

            /// <summary>
            /// The add form's status message is passed on to the host unchanged.
            /// </summary>
            private void ObAdd_Community_evtUpdateStatus(object sender, EventArgs e)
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
            /// The join form's status message goes to the same evtUpdateStatus as the add form's.
            /// </summary>
            private void ObJoin_Community_evtUpdateStatus(object sender, EventArgs e)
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
            /// Opens the join form only when the overlay is hidden and a sender is present;
            /// otherwise it closes the overlay. Clicking Join while the add form is open therefore
            /// closes the form instead of switching to Join. ResetJoin runs on open, so input from
            /// an earlier visit does not persist.
            /// </summary>
            private void JoinCommunityBtn_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    if (AddNewCommunityGrid.Visibility != Visibility.Visible && sender != null)
                    {
                        AddNewCommunityGrid.Visibility = Visibility.Visible;
                        obJoin_Community.Visibility = Visibility.Visible;
                        obJoin_Community.ResetJoin();
                        obAdd_Community.Visibility = Visibility.Hidden;
                        obAdd_Community.obEditCommunity.BaseGrid.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        HideAddJoinCommunity();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            private void JoinBtnUpperGrid_MouseLeave(object sender, MouseEventArgs e)
            {
                try
                {
                    JoinBtnBd.Opacity = 1;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            /// <summary>
            /// Hovering over the top grid dims the join border to half opacity, and leaving
            /// restores it, the same as the New button.
            /// </summary>
            private void JoinBtnUpperGrid_MouseEnter(object sender, MouseEventArgs e)
            {
                try
                {
                    JoinBtnBd.Opacity = 0.5;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            /// <summary>
            /// BeginInvoke queues the close on the UI thread, so it runs there whichever thread
            /// raised the back event.
            /// </summary>
            private void ObJoin_Community_evtBack(object sender, EventArgs e)
            {
                try
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
                        try
                        {
                            HideAddJoinCommunity();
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

            private void NewBtnUpperGrid_MouseLeave(object sender, MouseEventArgs e)
            {
                try
                {
                    NewBtnBd.Opacity = 1;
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
                    NewBtnBd.Opacity = 0.5;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }



            /// <summary>
            /// The combo box passes the chosen DialogueVisualPanelData as sender, and its strId is
            /// the sort key for SortGrid. Any other sender type makes the as-cast null, the
            /// property access throws, and the error is logged.
            /// </summary>
            private void SortCmBx_evtSelectedItem(object sender, EventArgs e)
            {
                try
                {
                    DialogueVisualPanelData obData = sender as DialogueVisualPanelData;
                    obCommunitiesGridView.SortGrid(obData.strId); 
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            /// <summary>
            /// Tag always names the mode the next click switches to. The sort handler is detached
            /// during the switch, so resetting SortCmBx in card mode does not trigger a second
            /// sort, and the finally block reattaches it.
            /// </summary>
            private void ListGridImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                try
                {
                    try
                    {
                        SortCmBx.evtSelectedItem -= SortCmBx_evtSelectedItem;
                        ShowSelectionCollectionType(ListGridImg.Tag.ToString());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }
                finally
                {
                    SortCmBx.evtSelectedItem -= SortCmBx_evtSelectedItem;
                    SortCmBx.evtSelectedItem += SortCmBx_evtSelectedItem;
                }

            }
            /// <summary>
            /// "list" binds lstCommunities to the table, unbinds the cards, hides sorting and
            /// resets the table to name ascending. Any other value binds the cards, shows sorting,
            /// sorts by name and selects the first sort entry. The inactive control gets a null
            /// ItemsSource, so only one view tracks the collection. For example, after "list" the
            /// Tag becomes "grid", so the next click passes "grid" back.
            /// </summary>
            private void ShowSelectionCollectionType(string strTag)
            {
                try
                {
                    if (strTag == "list")
                    {
                        obCommunitiesGridView.Communitieslstbx.ItemsSource = null;
                        obCommunitiesGridView.Communitieslstbx.Visibility = Visibility.Hidden;
                        obCommunitiesGridView.CommunityTableStack.Visibility = Visibility.Visible;
                        SortBd.Visibility = Visibility.Hidden;
                        obCommunitiesGridView.Communitytbx.ItemsSource = obCommunitiesLogic.lstCommunities;
                        obCommonFun.ChangeImage("grid.png", ListGridImg);
                        ListGridImg.Tag = "grid";
                        ListGridImg.ToolTip = "Show Grid";
                        obCommunitiesGridView.ResetSort("name", ListSortDirection.Ascending);
                    }
                    else
                    {
                        obCommunitiesGridView.Communitieslstbx.ItemsSource = obCommunitiesLogic.lstCommunities;
                        obCommunitiesGridView.Communitieslstbx.Visibility = Visibility.Visible;
                        obCommunitiesGridView.CommunityTableStack.Visibility = Visibility.Hidden;
                        obCommunitiesGridView.Communitytbx.ItemsSource = null;
                        SortBd.Visibility = Visibility.Visible;
                        obCommonFun.ChangeImage("list.png", ListGridImg);
                        ListGridImg.Tag = "list";
                        ListGridImg.ToolTip = "Show List";
                        obCommunitiesGridView.SortGrid("name");
                        if (SortCmBx != null)
                        {
                            SortCmBx.SelectZeroToCombobox();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            /// <summary>
            /// Restores full opacity on whichever image the mouse left. A sender that is not an
            /// Image throws, and the error is logged.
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
            /// Dims the hovered image, shared by the search icon and the list/grid toggle.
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
            /// Stop followed by Start restarts the 500 ms countdown instead of letting an earlier
            /// tick fire.
            /// </summary>
            private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
            {
                try
                {
                    SearchTextChangeTimer.Stop();
                    SearchTextChangeTimer.Start();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            /// <summary>
            /// Stops the timer first so it fires once per pause. Text equal to the placeholder
            /// counts as empty. A reload of page 1 happens only when the text differs from the last
            /// searched text. For example, if "abc" was searched and the user deletes and retypes
            /// the c within 500 ms, the tick sees "abc" again and skips the fetch.
            /// </summary>
            private void SearchTextChangeTimer_Tick(object sender, EventArgs e)
            {
                try
                {
                    SearchTextChangeTimer.Stop();
                    string strCurrentSearchText = SearchTxt.Text != SearchTxt.PlaceHolderText ? SearchTxt.Text : "";
                    if (strCurrentSearchText != obCommunitiesLogic.strSearchText)
                    {
                        obCommunitiesLogic.strSearchText = strCurrentSearchText;
                        // Every string length meets this test, so any changed text, including a
                        // cleared box, leads to a reload.
                        if (obCommunitiesLogic.strSearchText.Length == 0 || obCommunitiesLogic.strSearchText.Length >= 1)
                            DisplayCommunityOfServer(0,false);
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
            /// Unlike the timer, a click on the search icon always reloads page 1, even when the
            /// text is unchanged.
            /// </summary>
            private void SearchImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                try
                {
                    obCommunitiesLogic.strSearchText = SearchTxt.Text != SearchTxt.PlaceHolderText ? SearchTxt.Text : "";
                    DisplayCommunityOfServer(0,false);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            /// <summary>
            /// Reloads page 1 only when the chosen strId differs from the current status filter, so
            /// picking the same entry again does nothing. A sender that is not
            /// DialogueVisualPanelData throws, and the error is logged.
            /// </summary>
            private void StatusFilterImgCmBx_evtSelectedItem(object sender, EventArgs e)
            {
                try
                {
                    DialogueVisualPanelData obData = (DialogueVisualPanelData)sender;
                    if (obCommunitiesLogic.strStatusFilter != obData.strId)
                    {
                        obCommunitiesLogic.strStatusFilter = obData.strId;
                        DisplayCommunityOfServer(0, false);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            /// <summary>
            /// A null sender is ignored. Otherwise it behaves like the status filter: it reloads
            /// page 1 only on a real change of category id.
            /// </summary>
            private void CategoryFilterImgCmBx_evtSelectedItem(object sender, EventArgs e)
            {
                try
                {
                    if (sender != null)
                    {
                        DialogueVisualPanelData obData = (DialogueVisualPanelData)sender;
                        if (obCommunitiesLogic.strCategoryFilter != obData.strId)
                        {
                            obCommunitiesLogic.strCategoryFilter = obData.strId;
                            DisplayCommunityOfServer(0, false);
                        }
                    }
                }
                catch (Exception ex)
                {

                    Console.WriteLine(ex.StackTrace);
                }
            }
            /// <summary>
            /// Raises evtProgress on whatever thread calls it, with the visibility boxed as sender
            /// and null args. DisplayCommunityOfServer and the bulk actions call it from worker
            /// threads.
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
            //View
            private void ObCommunitiesGridView_evtView(object sender, EventArgs e)
            {
                // The view raises this with the CommunityData as sender; e is null for viewing and
                // non-null for editing. With isViewDetailsNeed false, the event goes straight to
                // the host. Otherwise a background thread fetches the full record.
                // obSelectedCommunityData is cleared first, so a failed lookup leaves no stale
                // selection, and it is set to the clicked item only on success. ViewCommunity then
                // raises evtView from that worker thread with the edit flag kept.
                try
                {
                    CommunityData obCommunityData = (CommunityData)sender;
                    if (isViewDetailsNeed)
                    {
                        this.ChangeProgressVisiblity(true);
                        Thread progressThread = new Thread(() =>
                        {
                            try
                            {
                                obCommunitiesLogic.obSelectedCommunityData = null;
                                CommunityData obCommunity = obCommunitiesLogic.GetSelectedCommunity(obCommunityData);
                                if (obCommunity != null)
                                {
                                    obCommunitiesLogic.obSelectedCommunityData = obCommunityData;
                                    ViewCommunity(obCommunity, e != null);
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                            finally
                            {
                                this.ChangeProgressVisiblity(false);
                            }
                        });
                        progressThread.IsBackground = true;
                        progressThread.Start();
                    }
                    else
                    {
                        evtView?.Invoke(obCommunityData, e);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            //GridPage
            private void ObCommunitiesGridView_evtChangePage(object sender, EventArgs e)
            {
            // Passing 1 keeps intPageNumber instead of resetting it to 1. blTypeCal false reloads
            // categories only when none are loaded yet.
            try
            {
                 DisplayCommunityOfServer(1, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            }
            /// <summary>
            /// Closes the overlay and resets both forms, the same as the join form's back button.
            /// </summary>
            private void ObAdd_Community_evtBack(object sender, EventArgs e)
            {
                HideAddJoinCommunity();
            }
            /// <summary>
            /// Picks the largest column count (4, then 3, then 2, then 1) whose card width reaches
            /// the minimum for that count. The width is 65% of the main window minus 50 per card.
            /// For example, a 1600 wide window gives 1040, and 1040/4 - 50 = 210 is under 251. Then
            /// 1040/3 - 50 = 296.67 passes 201, so the width is 296.67 and the height 415.33.
            /// </summary>
            private void GetCommunityHeightWidth()
            {
                try
                {
                    // Uses the main window's width at the moment of the call. The constructor
                    // calls this once, so later resizing does not change the cached size.
                    double communityWidth = System.Windows.Application.Current.MainWindow.ActualWidth * 0.65;
                    dbCommunityItemWidth = (communityWidth / 4) - 50;
                    if (dbCommunityItemWidth < 251)
                    {
                        dbCommunityItemWidth = (communityWidth / 3) - 50;
                        // For a 1000 wide window: 650/4 - 50 = 112.5 and 650/3 - 50 = 166.67 both
                        // fail, so 650/2 - 50 = 275 is kept.
                        if (dbCommunityItemWidth < 201)
                        {
                            dbCommunityItemWidth = (communityWidth / 2) - 50;
                            if (dbCommunityItemWidth < 176) dbCommunityItemWidth = communityWidth - 50;
                        }
                    }
                    // Cards keep a fixed 1 : 1.4 width-to-height ratio.
                    dbCommunityItemHeight = dbCommunityItemWidth * 1.4;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            //Display Visual Panel
            private void DisplayVisualPanel(int intCount,CommunityData obCommunity=null)
            {
            // Builds the action menu for intCount selected items. Zero yields an empty list, which
            // restores the filter header and hides the menu. Otherwise Back always comes first,
            // and the remaining entries are chosen from flags computed over every item in
            // obCommunitiesGridView.lstSelectedCommunity. A non-empty list sets
            // CommunitiesLogic.blSelection and shows the menu in place of the header.
            try
            {
                List<DialogueVisualPanelData> lstAvailablities = new List<DialogueVisualPanelData>();
                if (intCount > 0)
                {
                    lstAvailablities.Add(new DialogueVisualPanelData()
                    {
                        strId = "Back",
                        strName = "Back",
                        strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "prev.png",
                        strMessageCounter = ""
                    });
                    // The All flags start true and are cleared by any item that fails their test,
                    // so they mean every selected item is live, Active or Draft.
                    // isAllcompletedInActive works the other way: one Inactive or Complete item
                    // sets it. blSettingAll needs every item's settings to contain
                    // managecommunity, and a null settings clears it.
                    bool blLiveAll = true;
                    bool blEditAll = true;
                    bool blDraftAll = true;

                    bool isAllcompletedInActive = false;
                    bool blSettingAll = true;
                    foreach (CommunityData obSelectedCommunity in obCommunitiesGridView.lstSelectedCommunity)
                    {
                        if (obSelectedCommunity.queuestatus != "live")
                        {
                            blLiveAll = false;
                        }
                        if (obSelectedCommunity.datastatus!= "Active")
                        {
                            blEditAll = false;
                        }
                        if (obSelectedCommunity.datastatus != "Draft")
                        {
                            blDraftAll = false;
                        }
                        if (obSelectedCommunity.datastatus == "Inactive"||obSelectedCommunity.datastatus=="Complete")
                        {
                            isAllcompletedInActive = true;
                        }

                        if (obSelectedCommunity.settings==null|| !obSelectedCommunity.settings.Contains("managecommunity"))
                        {
                            blSettingAll = false;
                        }

                    }
                    // Worked cases: two items, both live and Active with the right, give Back,
                    // Complete, Draft and Delete. Both live and Draft give Back, Approve and
                    // Delete. Two live items mixing Active and Draft give Back and Delete. Any
                    // Inactive or Complete item, a missing right, or a non-live item leaves only
                    // Back.
                    if (!isAllcompletedInActive && blSettingAll)
                    {
                        if (blLiveAll)
                        {
                            // View, and Edit below, are offered only for a single item, because
                            // those actions open one community.
                            if (intCount == 1)
                                lstAvailablities.Add(new DialogueVisualPanelData()
                                {
                                    strId = "View",
                                    strName = "View",
                                    strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "view.png",
                                    strMessageCounter = ""
                                });
                            if (blEditAll)
                            {
                                if (intCount == 1)
                                    lstAvailablities.Add(new DialogueVisualPanelData()
                                    {
                                        strId = "Edit",
                                        strName = "Edit",
                                        strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "edit.png",
                                        strMessageCounter = ""
                                    });
                                lstAvailablities.Add(new DialogueVisualPanelData()
                                {
                                    strId = "Complete",
                                    strName = "Complete",
                                    strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "complete.png",
                                    strMessageCounter = ""
                                });
                                lstAvailablities.Add(new DialogueVisualPanelData()
                                {
                                    strId = "Draft",
                                    strName = "Draft",
                                    strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "drafts.png",
                                    strMessageCounter = ""
                                });
                            }
                            else if (blDraftAll)
                            {
                                if (intCount == 1)
                                    lstAvailablities.Add(new DialogueVisualPanelData()
                                    {
                                        strId = "Edit",
                                        strName = "Edit",
                                        strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "edit.png",
                                        strMessageCounter = ""
                                    });
                                lstAvailablities.Add(new DialogueVisualPanelData()
                                {
                                    strId = "Approve",
                                    strName = "Approve",
                                    strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "approve.png",
                                    strMessageCounter = ""
                                });
                            }
                            // Delete is offered for any live selection with the right, whatever
                            // mix of data statuses it holds.
                            lstAvailablities.Add(new DialogueVisualPanelData()
                            {
                                strId = "Delete",
                                strName = "Delete",
                                strImagePath = DialogueCommonStaticData.strDiaLibImagePath + "deleteoption.png",
                                strMessageCounter = ""
                            });

                        }
                    }
                }

                // Always true when intCount > 0, because Back was added first.
                if (lstAvailablities.Count > 0)
                {
                    CommunitiesLogic.blSelection = true;
                    // The filter header and the action menu trade places: exactly one of the two
                    // is visible at a time.
                    AddCommunityImageStack.Visibility = Visibility.Hidden;
                    RightHeaderStack.Visibility = Visibility.Hidden;
                    obActionMenu.Visibility = Visibility.Visible;
                    obActionMenu.DisplayActionMenu(lstAvailablities);

                }
                else
                {
                    CommunitiesLogic.blSelection = false;
                    AddCommunityImageStack.Visibility = Visibility.Visible;
                    RightHeaderStack.Visibility = Visibility.Visible;
                    obActionMenu.Visibility = Visibility.Hidden;
                    obActionMenu.DisplayActionMenu(lstAvailablities);
                }

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.StackTrace);
            }

            }
            //Action Menu Selection
            private void ObActionVisualPanl_evtSelected(object sender, EventArgs e)
            {
                // Runs on the UI thread for the chosen entry's strId. Complete, Approve, Draft and
                // Delete confirm first, then empty lstSelectedCommunity on a background thread.
                // Each pass takes item 0, calls the server, updates status and blSelect through
                // Dispatcher.Invoke, removes the item and refreshes the title count. intFailedItem
                // starts at the selection size and drops on each success, so 3 selected with 1
                // failure gives the singular message.
                try
                {
                    DialogueVisualPanelData obDialogueVisualPanelData = (DialogueVisualPanelData)sender;
                    switch (obDialogueVisualPanelData.strId)
                    {
                        case "Back":
                            {
                                obCommunitiesGridView.UnselectAllCommunities();

                                // The header comes back through DisplayVisualPanel(0) after the
                                // switch.
                                break;
                            }
                        case "Complete":
                            {
                                MessageBoxResult resultComplete = MessageBox.Show("Confirm Complete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (resultComplete == MessageBoxResult.Yes)
                                {
                                    ChangeProgressVisiblity(true);
                                    Thread progressThread = new Thread(() =>
                                    {
                                        try
                                        {
                                            // Items are removed from the shared selection list on
                                            // this worker thread, while property changes on them
                                            // go through the UI thread.
                                            int intFailedItem = obCommunitiesGridView.lstSelectedCommunity.Count;
                                            while (obCommunitiesGridView.lstSelectedCommunity.Count > 0)
                                            {
                                                CommunityData obCommunity = obCommunitiesGridView.lstSelectedCommunity[0];
                                                // The logic gets the Dispatcher so it can reach the
                                                // UI thread itself during the request.
                                                if (obCommunitiesLogic.CompleteCommunityFromServer(obCommunity.id, this.Dispatcher))
                                                {
                                                    intFailedItem--;
                                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                        obCommunity.datastatus = "Complete";
                                                    }));
                                                }
                                                // blSelect is cleared for failures as well as
                                                // successes, so every processed item ends up
                                                // unselected.
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                    obCommunity.blSelect = false;
                                                }));
                                                obCommunitiesGridView.lstSelectedCommunity.RemoveAt(0);
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    obCommunitiesLogic.UpdateCommunityCount(TitleTxt, obCommunitiesLogic.lstCommunities.Count);
                                                }));
                                            }
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                if (intFailedItem > 0)
                                                {
                                                    string strToolTip = intFailedItem == 1 ? " Community is not comleted." : " Communities are not completed.";
                                                    // evtUpdateStatus receives the message string as its
                                                    // sender.
                                                    evtUpdateStatus(strToolTip, null);
                                                }
                                                obCommunitiesGridView.UnselectAllCommunities();
                                            }));
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            // Progress is turned off from the worker thread,
                                            // whether the loop finished or threw.
                                            ChangeProgressVisiblity(false);
                                        }

                                    });
                                    progressThread.IsBackground = true;
                                    progressThread.Start();

                                }
                                break;
                            }
                        case "Approve":
                            {
                                MessageBoxResult resultApprove = MessageBox.Show("Confirm approve?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (resultApprove == MessageBoxResult.Yes)
                                {
                                    ChangeProgressVisiblity(true);
                                    Thread progressThread = new Thread(() =>
                                    {
                                        try
                                        {
                                            // Same loop as Complete; a success marks the item
                                            // Active.
                                            int intFailedItem = obCommunitiesGridView.lstSelectedCommunity.Count;
                                            while (obCommunitiesGridView.lstSelectedCommunity.Count > 0)
                                            {
                                                CommunityData obCommunity = obCommunitiesGridView.lstSelectedCommunity[0];
                                                if (obCommunitiesLogic.ApproveCommunityFromServer(obCommunity.id, this.Dispatcher))
                                                {
                                                    intFailedItem--;
                                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                        obCommunity.datastatus = "Active";
                                                    }));
                                                }
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                    obCommunity.blSelect = false;
                                                }));
                                                obCommunitiesGridView.lstSelectedCommunity.RemoveAt(0);
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    obCommunitiesLogic.UpdateCommunityCount(TitleTxt, obCommunitiesLogic.lstCommunities.Count);
                                                }));
                                            }
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                if (intFailedItem > 0)
                                                {
                                                    string strToolTip = intFailedItem == 1 ? " Community is not approved." : " Communities are not approved.";
                                                    evtUpdateStatus(strToolTip, null);
                                                }
                                                obCommunitiesGridView.UnselectAllCommunities();
                                            }));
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
                                    progressThread.IsBackground = true;
                                    progressThread.Start();

                                }
                                break;
                            }
                        case "Draft":
                            {
                                MessageBoxResult resultDraft = MessageBox.Show("Confirm Draft?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (resultDraft == MessageBoxResult.Yes)
                                {
                                    ChangeProgressVisiblity(true);
                                    Thread progressThread = new Thread(() =>
                                    {
                                        try
                                        {
                                            // Same loop as Complete; a success marks the item
                                            // Draft.
                                            int intFailedItem = obCommunitiesGridView.lstSelectedCommunity.Count;
                                            while (obCommunitiesGridView.lstSelectedCommunity.Count > 0)
                                            {
                                                CommunityData obCommunity = obCommunitiesGridView.lstSelectedCommunity[0];
                                                if (obCommunitiesLogic.DraftCommunityFromServer(obCommunity.id, this.Dispatcher))
                                                {
                                                    intFailedItem--;
                                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                        obCommunity.datastatus = "Draft";
                                                    }));
                                                }
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                    obCommunity.blSelect = false;
                                                }));
                                                obCommunitiesGridView.lstSelectedCommunity.RemoveAt(0);
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    obCommunitiesLogic.UpdateCommunityCount(TitleTxt, obCommunitiesLogic.lstCommunities.Count);
                                                }));
                                            }
                                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                if (intFailedItem > 0)
                                                {
                                                    string strToolTip = intFailedItem == 1 ? " Community is not drafted." : " Communities are not drafted.";
                                                    evtUpdateStatus(strToolTip, null);
                                                }
                                                obCommunitiesGridView.UnselectAllCommunities();
                                            }));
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
                                    progressThread.IsBackground = true;
                                    progressThread.Start();
                                }
                                break;
                            }
                        case "Delete":
                            {
                                MessageBoxResult resultDelete = MessageBox.Show("Confirm delete?", "Dialogue", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (resultDelete == MessageBoxResult.Yes)
                                {
                                    ChangeProgressVisiblity(true);
                                    Thread progressThread = new Thread(() =>
                                    {
                                        try
                                        {
                                            // Same loop, but a success changes nothing on the item
                                            // here, because DeleteCommunityLogic receives the
                                            // whole CommunityData. The failure message is raised
                                            // only when something failed, and
                                            // UnselectAllCommunities is not called at the end.
                                            int intFailedItem = obCommunitiesGridView.lstSelectedCommunity.Count;
                                            while (obCommunitiesGridView.lstSelectedCommunity.Count>0)
                                            {
                                                CommunityData obCommunity = obCommunitiesGridView.lstSelectedCommunity[0];
                                                if (obCommunitiesLogic.DeleteCommunityLogic(obCommunity, this.Dispatcher))
                                                {
                                                    intFailedItem--;
                                                }
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                    obCommunity.blSelect = false;
                                                }));
                                                obCommunitiesGridView.lstSelectedCommunity.RemoveAt(0);
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                {
                                                    obCommunitiesLogic.UpdateCommunityCount(TitleTxt, obCommunitiesLogic.lstCommunities.Count);
                                                }));
                                            }
                                            if (intFailedItem > 0)
                                            {
                                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => {
                                                    string strToolTip = intFailedItem == 1 ? " Community is not deleted." : " Communities are not deleted";
                                                    evtUpdateStatus(strToolTip, null);
                                                }));
                                            }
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
                                    progressThread.IsBackground = true;
                                    progressThread.Start();
                                }
                                break;
                            }
                        case "View":
                            {
                                // Item 0 is read before the selection is cleared, so this needs a
                                // non-empty selection; the menu offers View only for one item.
                                // Null args select view mode.
                                ObCommunitiesGridView_evtView(obCommunitiesGridView.lstSelectedCommunity[0], null);
                                obCommunitiesGridView.UnselectAllCommunities();
                                break;
                            }
                        case "Edit":
                            {
                                // Non-null args make the same path open the community for editing.
                                ObCommunitiesGridView_evtView(obCommunitiesGridView.lstSelectedCommunity[0], new EventArgs());
                                obCommunitiesGridView.UnselectAllCommunities();
                                break;
                            }
                    }
                    // Runs right after any worker thread has started, not after it ends, so the
                    // header returns while a bulk action may still be running.
                    DisplayVisualPanel(0);
                    obCommunitiesLogic.UpdateCommunityCount(TitleTxt, obCommunitiesLogic.lstCommunities.Count);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

            }
            /// <summary>
            /// The form's sender is the saved CommunityData. It is added to the display list with
            /// both the queue and operation flags true, then the overlay is hidden and the edit
            /// form cleared.
            /// </summary>
            private void ObEditCommunity_evtSubmit(object sender, EventArgs e)
            {
                try
                {
                    CommunityData obCommunityData = (CommunityData)sender;
                    this.AddCommunityInDisplayList(obCommunityData, true,true);
                    AddNewCommunityGrid.Visibility = Visibility.Hidden;
                    obAdd_Community.obEditCommunity.BaseGrid.Visibility = Visibility.Hidden;
                    obAdd_Community.obEditCommunity.ResetCommunity();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            //Get Communities
            public void DisplayCommunityOfServer(int intRemove, bool blTypeCal)
            {
            // intRemove 0 starts from page 1 (filters, search, first load), and any other value
            // keeps intPageNumber. Progress turns on at once on the calling thread. The fetch runs
            // on a background thread holding objLockCommunityList, so overlapping calls from any
            // instance run one after another. The request carries the card width, the helper's
            // internet value, and the current category, search and status filters.
            try
            {
                if (intRemove == 0)
                    obCommunitiesLogic.intPageNumber = 1;
                this.ChangeProgressVisiblity(true);                
                 Thread communityThread = new Thread(() => {
                     // The lock is taken before the try, so the finally's Monitor.Exit runs only
                     // after Enter has succeeded.
                     Monitor.Enter(objLockCommunityList);
                     try
                     {
                         int intInternetSpeed = obCommonFun.GetInternetValue();
                         obCommunitiesLogic.GetCommunitiesListFromServer(CytazaStaticData.strBaseAPIURL, CytazaStaticData.obSessionStatus.strSessionStatus, intInternetSpeed, dbCommunityItemWidth, this.Dispatcher, obCommunitiesLogic.strCategoryFilter,obCommunitiesLogic.strSearchText, obCommunitiesLogic.strStatusFilter);
                         // The title count is updated on the UI thread, once the fetch call has
                         // returned.
                         this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                         {
                             obCommunitiesLogic.UpdateCommunityCount(TitleTxt, obCommunitiesLogic.lstCommunities.Count);
                         }));
                     }
                     catch (Exception ex)
                     {
                         Console.WriteLine(ex.StackTrace);
                     }
                     finally
                     {
                         // Categories reload when blTypeCal is true (the first load) or none are
                         // loaded. The category call runs on this worker, and the UI update is
                         // queued with BeginInvoke, so the thread does not wait for it.
                         if (blTypeCal || obCommunitiesLogic.lstCategoriesVD.Count == 0)
                         {
                             obCommunitiesLogic.GetInMainThreadCommunityCategories();
                             this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                             {
                                 try
                                 {
                                     // At least two entries are needed to show the filter; one
                                     // entry or none keeps it hidden.
                                     if (obCommunitiesLogic.lstCategoriesVD!=null&& obCommunitiesLogic.lstCategoriesVD.Count > 1)
                                     {
                                         CategoryCBoxBd.Visibility = Visibility.Visible;
                                         CategoryFilterImgCmBx.SetDataToCombobox(obCommunitiesLogic.lstCategoriesVD);
                                     }
                                     else
                                     {
                                         CategoryCBoxBd.Visibility = Visibility.Hidden;
                                     }
                                 }
                                 catch (Exception ex)
                                 {
                                     Console.WriteLine(ex.StackTrace);
                                 }
                             }));
                         }
                         // Progress off and evtDisplayCommunityList (with blTypeCal boxed as
                         // sender) both run on this worker thread, before the lock is released.
                         ChangeProgressVisiblity(false);
                         if(evtDisplayCommunityList!=null)
                         {
                             evtDisplayCommunityList(blTypeCal, null);
                         }
                        // The lock is released in finally, so a failed fetch does not block later
                        // calls.
                        Monitor.Exit(objLockCommunityList);
                     }
                 });
                communityThread.IsBackground = true;
                communityThread.Start(); 


            }catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            }
            #endregion

            #region Community List Implementation
            /// <summary>
            /// Stamps the current card width and the white background and gray border brushes on
            /// the item, then hands it to the logic together with the title text block so the count
            /// can be refreshed.
            /// </summary>
            private void AddCommunityInDisplayList(CommunityData obCommunityData,Boolean blAddQueue=false, Boolean blAddOperation = true)
            {
                try
                {
                    obCommunityData.dbCommunityItemWidth = dbCommunityItemWidth;
                    obCommunityData.scbBackground = StyleLibrary.Instance().scbBGColorWhite;
                    obCommunityData.scbBorder = StyleLibrary.Instance().scbBdrColorGray;
                    this.obCommunitiesLogic.AddCommunityinList(obCommunityData,blAddQueue, blAddOperation,this.TitleTxt);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            private void ObCommunityDt_evtView(object sender, EventArgs e)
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
            /// Turns blEdit back into the null or non-null EventArgs convention the host expects,
            /// so viewing and editing share one event.
            /// </summary>
            private void ViewCommunity(CommunityData obCommunity,bool blEdit=false)
            {
                try
                {
                    if (evtView != null)
                    {
                        evtView(obCommunity, !blEdit ? null : new EventArgs());
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            /// <summary>
            /// The view raises this with the toggled item as sender. A non-empty selection rebuilds
            /// the action menu for its size, and an empty one refreshes the title count and
            /// restores the header.
            /// </summary>
            private void ObCommunityDt_evtSelection(object sender, EventArgs e)
            {
            try
            {
                if (obCommunitiesGridView.lstSelectedCommunity.Count > 0)
                {
                    int intCount = obCommunitiesGridView.lstSelectedCommunity.Count;
                    DisplayVisualPanel(intCount, (CommunityData)sender);
                }
                else
                {
                    obCommunitiesLogic.UpdateCommunityCount(TitleTxt, obCommunitiesLogic.lstCommunities.Count);
                    DisplayVisualPanel(0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            }
            #endregion

            #region New or Join Community Implmentation
            /// <summary>
            /// Opens the add form only when the overlay is hidden and a sender is present;
            /// otherwise it closes the overlay. Clicking New while the join form is open therefore
            /// closes it instead of switching. ResetCommunity runs on open, so each new community
            /// starts from a blank form.
            /// </summary>
            private void AddCommunityBtn_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    if (AddNewCommunityGrid.Visibility != Visibility.Visible && sender != null)
                    {
                        AddNewCommunityGrid.Visibility = Visibility.Visible;
                        obJoin_Community.Visibility = Visibility.Hidden;
                        obAdd_Community.Visibility = Visibility.Visible;
                        obAdd_Community.obEditCommunity.BaseGrid.Visibility = Visibility.Visible;
                        obAdd_Community.obEditCommunity.ResetCommunity();
                    }
                    else
                    {
                        HideAddJoinCommunity();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

            }
            //Hide New and Join Community UI
            private void HideAddJoinCommunity()
            {
                // Hides the overlay and both forms and resets their inputs. Every close path goes
                // through here, so each reopen starts clean.
                try
                {
                    AddNewCommunityGrid.Visibility = Visibility.Hidden;
                    obAdd_Community.Visibility = Visibility.Hidden;
                    obJoin_Community.Visibility = Visibility.Hidden;
                    obJoin_Community.ResetJoin();
                    obAdd_Community.obEditCommunity.BaseGrid.Visibility = Visibility.Hidden;
                    obAdd_Community.obEditCommunity.ResetCommunity();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            #endregion
        #region Design and Update Style
            /// <summary>
            /// Writes the page title into the host-supplied TitleTxt and sets the New button
            /// tooltip.
            /// </summary>
            private void UpdateAllText()
            {
                try
                {
                    TitleTxt.Text = "Communities";
                    AddCommunityBtn.ToolTip = "Create New Community";
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            /// <summary>
            /// Applies the shared StyleLibrary brushes and fonts to the two buttons and the header
            /// borders. DesignCommunityListUI must run first, since it creates every element styled
            /// here.
            /// </summary>
            private void UpdateStyleCommunityList()
            {
                try
                {
                    StyleLibrary obStyle = StyleLibrary.Instance();
                    AddCommunityBtn.Background = obStyle.ButtonLGB;
                    AddCommunityBtn.BorderBrush = obStyle.scbBdrColorGray;
                    AddCommunityBtn.BorderThickness = new Thickness(0);
                    AddCommunityBtn.FontFamily = obStyle.ffApp;
                    AddCommunityBtn.FontWeight = obStyle.fwNormal;
                    AddCommunityBtn.FontSize = obStyle.dbContentFontSize;
                    AddCommunityBtn.Foreground = obStyle.scbTextColor;
                    JoinCommunityBtn.Background = obStyle.ButtonLGB;
                    JoinCommunityBtn.BorderBrush = obStyle.scbBdrColorGray;
                    JoinCommunityBtn.BorderThickness = new Thickness(0);
                    JoinCommunityBtn.FontFamily = obStyle.ffApp;
                    JoinCommunityBtn.FontWeight = obStyle.fwNormal;
                    JoinCommunityBtn.FontSize = obStyle.dbContentFontSize;
                    JoinCommunityBtn.Foreground = obStyle.scbTextColor;
                    StatusCBoxBd.BorderBrush = obStyle.scbBdrColorGray;
                    StatusCBoxBd.BorderThickness = obStyle.BdThickness0_5;
                    StatusCBoxBd.Background = obStyle.ButtonLGB;
                    CategoryCBoxBd.BorderBrush = obStyle.scbBdrColorGray;
                    CategoryCBoxBd.BorderThickness = obStyle.BdThickness0_5;
                    CategoryCBoxBd.Background = obStyle.ButtonLGB;
                    SortBd.BorderBrush = obStyle.scbBdrColorGray;
                    SortBd.BorderThickness = obStyle.BdThickness0_5;
                    SortBd.Background = obStyle.ButtonLGB;
                    NewBtnBd.BorderBrush = obStyle.scbBdrColorGray;
                    NewBtnBd.BorderThickness = obStyle.BdThickness0_5;
                    NewBtnBd.Background = obStyle.ButtonLGB;
                    JoinBtnBd.BorderBrush = obStyle.scbBdrColorGray;
                    JoinBtnBd.BorderThickness = obStyle.BdThickness0_5;
                    JoinBtnBd.Background = obStyle.ButtonLGB;
                    SearchBd.BorderBrush = obStyle.scbBdrColorGray;
                    SearchBd.BorderThickness = obStyle.BdThickness0_5;
                    SearchBd.Background = obStyle.ButtonLGB;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

        #endregion


    }
}
