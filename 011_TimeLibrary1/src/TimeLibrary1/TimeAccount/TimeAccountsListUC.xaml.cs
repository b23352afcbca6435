/*
 * Builds, after the control first loads, a header and a time account grid view, and fetches the
 * accounts from a server on background threads. The header holds a New button, status, type and
 * search filters, a sort box and a list/grid toggle. A filter change writes the value into the
 * shared TimeAccountsLogic and calls DisplayTimeAccountOfServer, which takes a static lock, asks
 * the logic to load the list, then reports through evtProgress and evtDisplayTimeAccountList.
 * Selecting accounts swaps the header for an action menu whose entries depend on the selection's
 * statuses, and a chosen action is queued through the logic for each selected account. Results of
 * queued operations return through the queue's evtOperationResult and are handed to the logic.
 */
using GalveLio.Logic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DialogueLibrary.Assets;
using DialogueUILib.Assets;
using TimeLibrary1.Library.Logic;
using DialogueUILib;
using VisualPanel;

namespace TimeLibrary1.TimeAccount
{
    /// <summary>
    /// Interaction logic for TimeAccountsListUC.xaml
    /// </summary>
    public partial class TimeAccountsListUC : UserControl
    {
        #region Objects and Variables

        /// <summary>
        /// Shared with the grid view, the add form and the filter handlers. It holds the displayed
        /// lstTimeAccounts, the filter strings, the page number and the type list, so all of them
        /// work on one state.
        /// </summary>
        public TimeAccountsLogic obTimeAccountsLogic = null;
        /// <summary>
        /// Debounces typing in SearchTxt: each text change restarts it, and only its tick, 500 ms
        /// after the last keystroke, can start a server reload. It is created in
        /// DesignTimeAccountListUI, so it is null until the control has loaded.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer SearchTextChangeTimer = null;
        public ScrollViewer TimeAccountListScroll;
        /// <summary>
        /// Holds the New button, the status and type filters and the search box as the header's
        /// filter row; it is collapsed while the action menu is shown.
        /// </summary>
        public WrapPanel AddTimeAccountImageStack;

        /// <summary>
        /// Parent identifier handed to TimeAccountsLogic when the logic is created in the
        /// constructor; ResetFilters overwrites this field.
        /// </summary>
        private string strParentId = "";
        /// <summary>
        /// Feature flags set through UpdateParameters. isNewNeed, isFilterNeed,
        /// isCategoryFilterNeed, isSearchNeed and isChangeCollectionType are read only while
        /// DesignTimeAccountListUI builds the header, so changing them after Loaded does not change
        /// the layout.
        /// </summary>
        private bool isNewNeed = true;
        private bool isInviteNeed = true;
        private bool isFilterNeed = true;
        private bool isCategoryFilterNeed = true;
        private bool isSearchNeed = true;
        private bool isChangeCollectionType = true;
        /// <summary>
        /// Read once in the Loaded handler: true loads page one from the server, false only hides
        /// the progress indicator.
        /// </summary>
        private bool isDisplayDefaultList = true;
        /// <summary>
        /// Read on every view request: true fetches the account's details on a worker thread before
        /// raising evtView, false raises evtView at once with the grid item.
        /// </summary>
        private bool isViewDetailsNeed = true;
        /// <summary>
        /// Chooses the starting display mode: true starts with the list box ("grid"), false with
        /// the table ("list"). When isChangeCollectionType is false, the table is forced
        /// regardless.
        /// </summary>
        private bool IsDefaultCollectionStypeIsGrid = true;

        /// <summary>
        /// Each value array is paired by index with a unit array and handed to AddRowCol, whose
        /// third argument is 1 for the column arrays and 0 for the row arrays. The design code
        /// later indexes ColumnDefinitions[2] and places the header stacks in row 5, so these
        /// lengths must stay in step with those indexes.
        /// </summary>
        double[] dbArrMainGridCol = new double[] { 0, 10, 0 };
        double[] dbArrMainGridColUnit = new double[] { 0, 3, 0 };
        double[] dbArrMainGridRow = new double[] { 10, 0, 0, 0, 24, 24, 0, 0, 0, 0 };
        double[] dbArrMainGridRowUnit = new double[] { 0, 0, 0, 0, 1, 1, 0, 0, 0, 0 };
        double[] dbArrAddTimeAccountImageGridCol = new double[] { 24, 10 };
        double[] dbArrAddTimeAccountImageGridColUnit = new double[] { 1, 3 };
        /// <summary>
        /// Used twice, once with the column argument and once with the row argument, so the add
        /// form's grid gets its columns and rows from the same single-entry pair.
        /// </summary>
        double[] dbArrAddNewTimeAccountGrid = new double[] { 10 };
        double[] dbArrAddNewTimeAccountGridUnit = new double[] { 3 };

        public Grid MainGrid;
        public Grid AddTimeAccountImageGrid;
        public Grid AddNewTimeAccountGrid;
        public DockPanel MainDockPanel;

        private Border NewBtnBd;
        private Border StatusCBoxBd;
        private Border TypeCBoxBd;
        private Border SearchBd;
        private Border SortBd;
        private Grid NewBtnGrid;
        private Grid NewBtnUpperGrid;
        public TextBlock TitleTxt;
        public Button AddTimeAccountBtn;
        public ImageCombobox StatusFilterImgCmBx;
        public ImageCombobox TypeFilterImgCmBx;
        public ImageCombobox SortCmBx;
        public StackPanel SearchStack;
        public StackPanel AddTimeAccountImageStack1;
        public StackPanel RightHeaderStack;
        public Image SearchImg;
        public Image ListGridImg;
        public PlaceHolderTextBox SearchTxt;
        /// <summary>
        /// Inline form for creating a time account. It sits in AddNewTimeAccountGrid, which stays
        /// collapsed until the New button opens it.
        /// </summary>
        public Add_TimeAccount obAdd_TimeAccount;

        /// <summary>
        /// Shows lstTimeAccounts either as a list box (grid mode) or as a table (list mode). It
        /// keeps lstSelectedTimeAccount, which drives the action menu.
        /// </summary>
        public TimeAccountsGridView obTimeAccountsGridView;
        /// <summary>
        /// Replaces the header's filter row while one or more accounts are selected; its entries
        /// are built in DisplayVisualPanel.
        /// </summary>
        public ActionMenu obActionMenu;

        TimeCommonFunction obCommonFun;

        /// <summary>
        /// Queue whose evtOperationResult reports the results of queued operations back to this
        /// control.
        /// </summary>
        ClsQueueLogic objClsQueueLogic;


        /// <summary>
        /// Static, so loads started by any instance of this control run one after another. Each
        /// background load holds it for the whole fetch.
        /// </summary>
        static object objLockTimeAccountList = new object();


        /// <summary>
        /// Card width derived from the main window width in GetTimeAccountHeightWidth. It is sent
        /// with every server request and stamped on newly added accounts.
        /// </summary>
        private double dbTimeAccountItemWidth, dbTimeAccountItemHeight;

        #endregion Objects and Variables

        #region Event

        /// <summary>
        /// Raised with the TimeAccountData as sender; non-null EventArgs means edit and null means
        /// view. When isViewDetailsNeed is true it is raised from a worker thread.
        /// </summary>
        public event EventHandler evtView;
        /// <summary>
        /// Raised from the load thread after every server load, with the blTypeCal flag boxed as
        /// the sender and null args.
        /// </summary>
        public event EventHandler evtDisplayTimeAccountList;
        /// <summary>
        /// Raised with a boxed bool as sender, true to show and false to hide a progress indicator;
        /// it can arrive on a worker thread.
        /// </summary>
        public event EventHandler evtProgress;
        /// <summary>
        /// Relays the add form's evtUpdateStatus unchanged.
        /// </summary>
        public event EventHandler evtUpdateStatus;

        #endregion Envent

        #region Intialization
        /// <summary>
        /// Only wires state here: the logic is created with the queue and parent id, while the
        /// visual tree is built later in the Loaded handler. Fields such as SortCmBx, SearchTxt and
        /// obTimeAccountsGridView therefore stay null until the control is loaded.
        /// </summary>
        public TimeAccountsListUC(ClsQueueLogic obQueueLogic, TextBlock TitleTxt, bool IsDefaultCollectionStypeIsGrid, string strParentId)
        {
            InitializeComponent();
            this.TitleTxt = TitleTxt;
            this.strParentId = strParentId;
            this.IsDefaultCollectionStypeIsGrid = IsDefaultCollectionStypeIsGrid;
            obCommonFun = TimeCommonFunction.GetInstance();
            objClsQueueLogic = obQueueLogic;
            obTimeAccountsLogic = new TimeAccountsLogic(obQueueLogic, strParentId);
            obTimeAccountsLogic.evtShowProgress += ObTimeAccountsLogic_evtShowProgress;
            // The queue reports results for every object type, so the handler filters them before
            // passing them on.
            obQueueLogic.evtOperationResult += ObQueueLogic_evtOperationResult;
            this.Loaded += TimeAccountsListUC_Loaded;
        }

        /// <summary>
        /// Hands the queue's results of time account operations to the logic
        /// </summary>
        private void ObQueueLogic_evtOperationResult(object sender, GalveLio.Data.ClsQResultArgs e)
        {
            // Only results whose header object type is "timeaccount" reach the logic, and the
            // control's Dispatcher is handed along with each result.
            if (e.objClsHeaderQueue.strObjType == "timeaccount")
                obTimeAccountsLogic.OnOperationResult(e, Dispatcher);
        }
        /// <summary>
        /// Build the UI and load the time account list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeAccountsListUC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Detaches itself first because WPF raises Loaded again each time the control
                // re-enters a visual tree. Without this the UI would be built twice and a second
                // set of children added to BaseGrid.
                this.Loaded -= TimeAccountsListUC_Loaded;
                // Order matters: the design step creates every control that the text, style and
                // size steps touch. The width computed by GetTimeAccountHeightWidth is then sent
                // with the first server request.
                DesignTimeAccountListUI();
                NewBtnGrid.Visibility = Visibility.Visible;
                UpdateAllText();
                UpdateStyleTimeAccountList();
                GetTimeAccountHeightWidth();
                // The true flag makes the load refresh the type filter combobox afterwards.
                if (isDisplayDefaultList) DisplayTimeAccountOfServer(0, true);
                else
                {
                    ChangeProgressVisiblity(false);
                }
            }
            catch (Exception ex)
            {
                // Errors here, as in the other handlers, are only written to the console. A
                // failure midway leaves the later steps undone without any further signal.
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Progress display event of time account logic
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObTimeAccountsLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                // The logic can raise this from a worker thread, so the change is marshalled
                // synchronously onto the UI thread. The sender must be a boxed bool; any other
                // value makes the cast throw into the catch.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    ChangeProgressVisiblity((bool)sender);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Update paramentet for display UI feature
        /// </summary>
        /// <param name="isNewNeed">New TimeAccount creating button visible needed or not</param>
        /// <param name="isInviteNeed">Invite friends display button visible needed or not</param>
        /// <param name="isFilterNeed">Filter box visible needed or not</param>
        /// <param name="isSearchNeed">Search box visible needed or not</param>
        /// <param name="isChangeCollectionType">Change collection type visible needed or not</param>
        /// <param name="isDisplayDefaultList">Display time account list at intialization or not</param>
        /// <param name="isViewDetailsNeed">Time Account view need require call from serevr or not</param>
        public void UpdateParameters(bool isNewNeed = true, bool isInviteNeed = true, bool isFilterNeed = true, bool isCategoryFilterNeed = true, bool isSearchNeed = true, bool isChangeCollectionType = true, bool isDisplayDefaultList = true, bool isViewDetailsNeed = true)
        {
            try
            {
                // Only stores the flags. To change the built header, this must be called before
                // the control's Loaded event.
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
        /// Puts the filters, search text, selection and display mode back to their defaults but
        /// starts no server reload itself. It needs the Loaded handler to have run, since SortCmBx
        /// and SearchTxt are created there.
        /// </summary>
        public void ResetFilters(bool IsDefaultCollectionStypeIsGrid, string strParentId)
        {
            try
            {
                this.strParentId = strParentId;
                this.IsDefaultCollectionStypeIsGrid = IsDefaultCollectionStypeIsGrid;
                // The sort handler is detached while the comboboxes and display mode are reset. A
                // selection event raised by resetting the sort box, or the SortGrid("name") in
                // grid mode, therefore cannot sort again through SortCmBx_evtSelectedItem.
                SortCmBx.evtSelectedItem -= new EventHandler(SortCmBx_evtSelectedItem);
                obTimeAccountsLogic.strSearchText = "";
                // The filters return to status "live" and type "none". The combobox handlers
                // reload only when an id differs from these strings, so reselecting entries with
                // the same ids starts no load.
                obTimeAccountsLogic.strStatusFilter = "live";
                obTimeAccountsLogic.strTypeFilter = "none";
                SearchTxt.Text = "";
                SearchTxt.setPlaceholder();
                if (TypeFilterImgCmBx != null)
                {
                    TypeFilterImgCmBx.SelectZeroToCombobox();
                }
                if (StatusFilterImgCmBx != null)
                {
                    StatusFilterImgCmBx.SelectZeroToCombobox();
                }
                if (SortCmBx != null)
                {
                    SortCmBx.SelectZeroToCombobox();
                }
                if (!IsDefaultCollectionStypeIsGrid)
                {
                    ShowSelectionCollectionType("list");
                }
                else
                {
                    ShowSelectionCollectionType("grid");
                }

                // Checked because the grid view exists only after the design step.
                if (obTimeAccountsGridView != null) obTimeAccountsGridView.UnselectAllTimeAccounts();

                // Restores the header in place of the action menu and closes the add form.
                ResetUI();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                // Removing before adding leaves exactly one subscription whether or not the
                // earlier removal happened, since removing an absent handler does nothing.
                SortCmBx.evtSelectedItem -= new EventHandler(SortCmBx_evtSelectedItem);
                SortCmBx.evtSelectedItem += new EventHandler(SortCmBx_evtSelectedItem);
            }
        }
        /// <summary>
        /// Reset UI elements
        /// </summary>
        public void ResetUI()
        {
            try
            {
                // A count of 0 restores the filter row and sort header, hides the action menu and
                // clears TimeAccountsLogic.blSelection.
                DisplayVisualPanel(0);
                HideAddJoinTimeAccount();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion Intialization
        #region Design-------------------------------------

        /// <summary>
        /// Design UI for time account list
        /// </summary>
        private void DesignTimeAccountListUI()
        {
            try
            {
                // Builds the whole visual tree in code: a DockPanel with the header grid on top
                // and the grid view below, plus a separate grid for the add form. Both are added
                // to BaseGrid from the XAML.
                MainDockPanel = new DockPanel();
                TimeAccountListScroll = new ScrollViewer();
                TimeAccountListScroll.Margin = new Thickness(0, 10, 0, 0);
                TimeAccountListScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                TimeAccountListScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                // Horizontal WrapPanel, so the New button, filters and search box wrap onto
                // further lines when the header is narrow.
                AddTimeAccountImageStack = new WrapPanel();
                AddTimeAccountImageStack.Orientation = Orientation.Horizontal;
                AddTimeAccountImageStack1 = new StackPanel();
                // Placed in row 5, column 1 of MainGrid, next to RightHeaderStack in column 2.
                AddTimeAccountImageStack1.SetValue(Grid.ColumnProperty, 1);
                AddTimeAccountImageStack1.SetValue(Grid.RowProperty, 5);
                AddTimeAccountImageStack1.Orientation = Orientation.Vertical;
                RightHeaderStack = new StackPanel();
                RightHeaderStack.Orientation = Orientation.Horizontal;
                RightHeaderStack.VerticalAlignment = VerticalAlignment.Top;
                RightHeaderStack.Height = 37;
                RightHeaderStack.Margin = new Thickness(0, 10, 0, 0);
                RightHeaderStack.SetValue(Grid.ColumnProperty, 2);
                RightHeaderStack.SetValue(Grid.RowProperty, 5);
                MainGrid = new Grid();
                obCommonFun.AddRowCol(dbArrMainGridCol, dbArrMainGridColUnit, 1, MainGrid, 0);
                obCommonFun.AddRowCol(dbArrMainGridRow, dbArrMainGridRowUnit, 0, MainGrid, 0);
                // Column 2 holds the sort box and the toggle, so it is switched to Auto to take
                // their width after AddRowCol has created it.
                MainGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                AddTimeAccountImageGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddTimeAccountImageGridCol, dbArrAddTimeAccountImageGridColUnit, 1, AddTimeAccountImageGrid, 0);

                AddNewTimeAccountGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddNewTimeAccountGrid, dbArrAddNewTimeAccountGridUnit, 1, AddNewTimeAccountGrid, 0);
                obCommonFun.AddRowCol(dbArrAddNewTimeAccountGrid, dbArrAddNewTimeAccountGridUnit, 0, AddNewTimeAccountGrid, 0);
                // Starts collapsed; the New button toggles it.
                AddNewTimeAccountGrid.Visibility = Visibility.Collapsed;

                NewBtnGrid = new Grid();
                NewBtnGrid.Width = 100;
                NewBtnGrid.Height = 32;
                NewBtnGrid.Margin = new Thickness(0, 10, 0, 0);

                StautusFilterUC objStautusFilterUC = new StautusFilterUC();
                objStautusFilterUC.SetStatus("New", "adds.png");
                NewBtnBd = new Border();
                AddTimeAccountBtn = new Button();
                AddTimeAccountBtn.Content = objStautusFilterUC;
                AddTimeAccountBtn.HorizontalAlignment = HorizontalAlignment.Center;
                AddTimeAccountBtn.VerticalAlignment = VerticalAlignment.Center;
                AddTimeAccountBtn.Click += AddTimeAccountBtn_Click;
                AddTimeAccountBtn.Margin = new Thickness(0);
                AddTimeAccountBtn.Cursor = Cursors.Hand;
                // Transparent overlay added after the border in the same grid, so it lies on top
                // and receives clicks and hover for the whole button area. A Transparent
                // background, unlike a null one, is hit-testable in WPF, which lets it get mouse
                // events.
                NewBtnUpperGrid = new Grid();
                NewBtnUpperGrid.Background = StyleLibrary.Instance().scbTransprent;
                NewBtnUpperGrid.Cursor = Cursors.Hand;
                // Both this and the button's Click go to AddTimeAccountBtn_Click;
                // MouseButtonEventArgs derives from RoutedEventArgs, so one handler fits both.
                NewBtnUpperGrid.MouseLeftButtonDown += AddTimeAccountBtn_Click;
                NewBtnUpperGrid.MouseEnter += NewBtnUpperGrid_MouseEnter;
                NewBtnUpperGrid.MouseLeave += NewBtnUpperGrid_MouseLeave;

                obAdd_TimeAccount = new Add_TimeAccount();
                obAdd_TimeAccount.evtBack += ObAdd_TimeAccount_evtBack;
                obAdd_TimeAccount.evtSubmit += ObEditTimeAccount_evtSubmit;
                // The add form's editor shares this control's logic instance and its type list, so
                // a new account uses the same state the list shows.
                obAdd_TimeAccount.obEditTimeAccount.objTimeAccountsLogic = obTimeAccountsLogic;
                obAdd_TimeAccount.obEditTimeAccount.CategoryCmBx.SetDataToCombobox(obTimeAccountsLogic.lstTypesVD);
                obAdd_TimeAccount.Margin = new Thickness(5);
                obAdd_TimeAccount.evtUpdateStatus += ObAdd_TimeAccount_evtUpdateStatus;
                obActionMenu = new ActionMenu();
                obActionMenu.evtSelected += ObActionVisualPanl_evtSelected;
                obActionMenu.Visibility = Visibility.Collapsed;
                obActionMenu.Margin = new Thickness(0, 10, 0, 0);
                // The grid view gets the same logic. Its page, selection and view events come back
                // to this control, and its list box starts bound to lstTimeAccounts.
                obTimeAccountsGridView = new TimeAccountsGridView(obTimeAccountsLogic);
                obTimeAccountsGridView.evtChangePage += ObTimeAccountsGridView_evtChangePage;
                obTimeAccountsGridView.evtSelection += ObTimeAccountDt_evtSelection;
                obTimeAccountsGridView.evtView += ObTimeAccountsGridView_evtView;
                obTimeAccountsGridView.TimeAccountslstbx.ItemsSource = obTimeAccountsLogic.lstTimeAccounts;

                StatusCBoxBd = new Border();
                StatusCBoxBd.Padding = new Thickness(1);
                StatusCBoxBd.Width = 150;
                StatusCBoxBd.Height = 32;
                StatusCBoxBd.Margin = new Thickness(0, 10, 0, 0);
                StatusFilterImgCmBx = new ImageCombobox();
                StatusFilterImgCmBx.evtSelectedItem += StatusFilterImgCmBx_evtSelectedItem;
                // Status entries come from the logic; a selection reloads only if its id differs
                // from strStatusFilter.
                StatusFilterImgCmBx.SetDataToCombobox(obTimeAccountsLogic.CreateStatusFilterList());

                TypeCBoxBd = new Border();
                TypeCBoxBd.Padding = new Thickness(1);
                TypeCBoxBd.MinWidth = 150;
                TypeCBoxBd.Height = 32;
                TypeCBoxBd.Margin = new Thickness(0, 10, 0, 0);
                // Hidden until a load finds more than one entry in lstTypesVD.
                TypeCBoxBd.Visibility = Visibility.Collapsed;
                TypeFilterImgCmBx = new ImageCombobox();
                TypeFilterImgCmBx.evtSelectedItem += CategoryFilterImgCmBx_evtSelectedItem;
                TypeFilterImgCmBx.SetDataToCombobox(obTimeAccountsLogic.lstTypesVD);

                SearchBd = new Border();
                SearchBd.Padding = new Thickness(1);
                SearchBd.Width = 250;
                SearchBd.Height = 32;
                SearchBd.Margin = new Thickness(0, 10, 0, 0);

                SearchStack = new StackPanel();
                SearchStack.Orientation = Orientation.Horizontal;
                SearchStack.Margin = new Thickness(0);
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

                // Each TextChanged restarts this 500 ms timer and the tick stops it, so typing
                // "abc" quickly causes a single request half a second after the last key.
                SearchTextChangeTimer = new System.Windows.Threading.DispatcherTimer();
                SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(500);
                SearchTextChangeTimer.Tick += SearchTextChangeTimer_Tick;
                SearchStack.Children.Add(SearchTxt);
                SearchStack.Children.Add(SearchImg);

                SortBd = new Border();
                SortBd.Padding = new Thickness(1);
                SortBd.Margin = new Thickness(20, 0, 20, 0);
                SortBd.Width = 120;
                SortBd.Height = 32;
                SortCmBx = new ImageCombobox();
                SortCmBx.SetDataToCombobox(obTimeAccountsLogic.CreateSortList());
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
                // The display mode is set before SortCmBx.evtSelectedItem is subscribed below, so
                // the initial sort and combobox selection in grid mode don't run the sort handler.
                // SortBd and ListGridImg must already exist, because the mode switch changes them.
                if (isChangeCollectionType)
                {
                    if (!IsDefaultCollectionStypeIsGrid)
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
                    // Without the toggle, table mode is forced, and the sort box and toggle are
                    // never added to the header.
                    ShowSelectionCollectionType("list");
                }

                SortCmBx.evtSelectedItem += SortCmBx_evtSelectedItem;

                StatusCBoxBd.Child = StatusFilterImgCmBx;
                TypeCBoxBd.Child = TypeFilterImgCmBx;
                SearchBd.Child = SearchStack;
                NewBtnBd.Child = AddTimeAccountBtn;
                NewBtnGrid.Children.Add(NewBtnBd);
                NewBtnGrid.Children.Add(NewBtnUpperGrid);
                // Each optional part is added only when its flag is set. Omitted controls are
                // still created, so code that touches them keeps working.
                if (isNewNeed)
                {
                    AddTimeAccountImageStack.Children.Add(NewBtnGrid);
                }
                if (isFilterNeed) AddTimeAccountImageStack.Children.Add(StatusCBoxBd);
                if (isCategoryFilterNeed) AddTimeAccountImageStack.Children.Add(TypeCBoxBd);
                if (isSearchNeed) AddTimeAccountImageStack.Children.Add(SearchBd);
                AddTimeAccountImageStack1.Children.Add(AddTimeAccountImageStack);
                // The action menu sits under the filter row in the same stack, and
                // DisplayVisualPanel shows one or the other.
                AddTimeAccountImageStack1.Children.Add(obActionMenu);
                SortBd.Child = SortCmBx;
                if (isChangeCollectionType)
                {
                    RightHeaderStack.Children.Add(SortBd);
                    RightHeaderStack.Children.Add(ListGridImg);
                }

                MainGrid.Children.Add(AddTimeAccountImageStack1);
                MainGrid.Children.Add(RightHeaderStack);
                // Both are docked to the top, so the header stays above the grid view.
                DockPanel.SetDock(MainGrid, Dock.Top);
                DockPanel.SetDock(obTimeAccountsGridView, Dock.Top);
                MainDockPanel.Children.Add(MainGrid);
                MainDockPanel.Children.Add(obTimeAccountsGridView);
                AddNewTimeAccountGrid.Children.Add(obAdd_TimeAccount);


                // The add form grid is added after the dock panel, so it renders above the list
                // where the two overlap.
                BaseGrid.Children.Add(MainDockPanel);
                BaseGrid.Children.Add(AddNewTimeAccountGrid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ObAdd_TimeAccount_evtUpdateStatus(object sender, EventArgs e)
        {
            try
            {
                // Sender and args are passed through exactly as the add form raised them.
                if (evtUpdateStatus != null) evtUpdateStatus.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// button leave event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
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
        /// <summary>
        /// button element enter mouse event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewBtnUpperGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Dims the button border to half opacity while the pointer is over the overlay;
                // the leave handler restores full opacity.
                NewBtnBd.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// selection sorting parameter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SortCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                // The combobox reports the chosen entry as a VisualPanelData sender, and its strId
                // is the sort key passed to the grid view.
                VisualPanel.VisualPanelData obVisualPanelData = (VisualPanel.VisualPanelData)sender;
                obTimeAccountsGridView.SortGrid(obVisualPanelData.strId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Change collection type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListGridImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Detached during the switch so the first-entry reselection done in grid mode does
                // not sort a second time; finally restores a single subscription.
                SortCmBx.evtSelectedItem -= new EventHandler(SortCmBx_evtSelectedItem);
                // The Tag holds the mode the image switches to, so each click toggles. In table
                // mode the Tag is "grid"; in grid mode it is "list".
                ShowSelectionCollectionType(ListGridImg.Tag.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                SortCmBx.evtSelectedItem -= new EventHandler(SortCmBx_evtSelectedItem);
                SortCmBx.evtSelectedItem += new EventHandler(SortCmBx_evtSelectedItem);
            }
        }
        /// <summary>
        /// Show selection collection type
        /// </summary>
        /// <param name="strTag"></param>
        private void ShowSelectionCollectionType(string strTag)
        {
            try
            {
                // Any value other than "list" selects grid mode. Only one of the two views is
                // bound to lstTimeAccounts at a time, and the other gets a null ItemsSource.
                if (strTag == "list")
                {
                    obTimeAccountsGridView.TimeAccountslstbx.ItemsSource = null;
                    obTimeAccountsGridView.TimeAccountslstbx.Visibility = Visibility.Collapsed;
                    obTimeAccountsGridView.TimeAccountTableStack.Visibility = Visibility.Visible;
                    // The sort combobox applies only to grid mode, so its border is hidden here
                    // and the table is reset to name ascending.
                    SortBd.Visibility = Visibility.Collapsed;
                    obTimeAccountsGridView.TimeAccounttbx.ItemsSource = obTimeAccountsLogic.lstTimeAccounts;
                    obCommonFun.ChangeImage("grid.png", ListGridImg);
                    // The image now offers the other mode: grid icon and Tag "grid".
                    ListGridImg.Tag = "grid";
                    ListGridImg.ToolTip = "Show Grid";

                    obTimeAccountsGridView.ResetSort("name", ListSortDirection.Ascending);
                }
                else
                {
                    obTimeAccountsGridView.TimeAccountslstbx.ItemsSource = obTimeAccountsLogic.lstTimeAccounts;
                    obTimeAccountsGridView.TimeAccountslstbx.Visibility = Visibility.Visible;
                    obTimeAccountsGridView.TimeAccountTableStack.Visibility = Visibility.Collapsed;
                    obTimeAccountsGridView.TimeAccounttbx.ItemsSource = null;
                    SortBd.Visibility = Visibility.Visible;

                    obCommonFun.ChangeImage("list.png", ListGridImg);
                    ListGridImg.Tag = "list";
                    ListGridImg.ToolTip = "Show List";

                    // Grid mode starts sorted by name, with the sort combobox back on its first
                    // entry.
                    obTimeAccountsGridView.SortGrid("name");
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
        /// Image mouse leave event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Shared by SearchImg and ListGridImg. The cast fails for any other sender, and
                // the error is only logged.
                Image obImgButton = (Image)sender;
                obImgButton.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// image mouse enter event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Image obImgButton = (Image)sender;
                obImgButton.Opacity = 0.5;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// search text change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Stop then Start resets the interval, so the tick comes only once typing pauses
                // for 500 ms.
                SearchTextChangeTimer.Stop();
                SearchTextChangeTimer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// text change time out
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopped first so the repeating DispatcherTimer fires once per pause.
                SearchTextChangeTimer.Stop();
                // The placeholder text counts as empty. The reload runs only when the text differs
                // from the search already applied, and it restarts at page one.
                string strSearchText = SearchTxt.Text != SearchTxt.PlaceHolderText ? SearchTxt.Text : "";
                if (strSearchText != obTimeAccountsLogic.strSearchText)
                {
                    obTimeAccountsLogic.strSearchText = strSearchText;
                    if (obTimeAccountsLogic.strSearchText.Length == 0 || obTimeAccountsLogic.strSearchText.Length >= 1)
                        DisplayTimeAccountOfServer(0, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Search Image mouse left button down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Unlike the timer, the search icon reloads even when the text is unchanged.
                obTimeAccountsLogic.strSearchText = SearchTxt.Text != SearchTxt.PlaceHolderText ? SearchTxt.Text : "";
                DisplayTimeAccountOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Filter time account based on time account status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StatusFilterImgCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                // Reloads from page one only when the chosen status id differs from the current
                // filter, so reselecting the same entry sends no request.
                VisualPanel.VisualPanelData obVisualPanelData = (VisualPanel.VisualPanelData)sender;
                if (obTimeAccountsLogic.strStatusFilter != obVisualPanelData.strId)
                {
                    obTimeAccountsLogic.strStatusFilter = obVisualPanelData.strId;
                    DisplayTimeAccountOfServer(0, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Filter time account based on user access entry type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CategoryFilterImgCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                // A null sender is ignored here, unlike in the status handler.
                if (sender != null)
                {
                    VisualPanel.VisualPanelData obVisualPanelData = (VisualPanel.VisualPanelData)sender;

                    if (obTimeAccountsLogic.strTypeFilter != obVisualPanelData.strId)
                    {
                        obTimeAccountsLogic.strTypeFilter = obVisualPanelData.strId;
                        DisplayTimeAccountOfServer(0, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Progress bar vibility change event
        /// </summary>
        /// <param name="blVisiblity"></param>
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            try
            {
                // The bool is boxed into the sender with null args. This runs on whatever thread
                // calls it, including the load and view worker threads.
                if (evtProgress != null) evtProgress(blVisiblity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Time account view event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObTimeAccountsGridView_evtView(object sender, EventArgs e)
        {
            try
            {
                // The grid view sends the clicked TimeAccountData as sender. When called from the
                // action menu, e is null for View and non-null for Edit.
                TimeAccountData objTimeAccountData = (TimeAccountData)sender;
                if (isViewDetailsNeed)
                {
                    ChangeProgressVisiblity(true);
                    // Details are fetched on a background thread; GetSelectedTimeAccount receives
                    // the Dispatcher. evtView is then raised on this worker thread, and a null
                    // result raises nothing.
                    Thread obThread = new Thread(() =>
                    {
                        try
                        {
                            TimeAccountData obTimeAccount = obTimeAccountsLogic.GetSelectedTimeAccount(objTimeAccountData, Dispatcher);
                            if (obTimeAccount != null)
                            {
                                // e != null becomes blEdit, so Edit from the action menu opens the
                                // account for editing and View does not.
                                ViewTimeAccount(obTimeAccount, e != null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            // Hides progress whether the fetch succeeded, returned null or threw.
                            ChangeProgressVisiblity(false);
                        }
                    });
                    // A background thread does not keep the process alive at exit.
                    obThread.IsBackground = true;
                    obThread.Start();
                }
                else
                {
                    // Without details fetching, the grid item itself is passed on, again with null
                    // args.
                    if (evtView != null) evtView(objTimeAccountData, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ObTimeAccountsGridView_evtChangePage(object sender, EventArgs e)
        {
            try
            {
                // 1 keeps the logic's current page number instead of resetting to page one.
                DisplayTimeAccountOfServer(1, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Back button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObAdd_TimeAccount_evtBack(object sender, EventArgs e)
        {
            HideAddJoinTimeAccount();
        }

        /// <summary>
        /// Get Time Account width and height
        /// </summary>
        private void GetTimeAccountHeightWidth()
        {
            try
            {
                // Cards are sized from 65% of the main window width, trying four, three, two and
                // then one per row; the first layout whose width passes its threshold wins. For a
                // 1600 wide window, 1040 / 4 − 50 = 210 is under 251, so 1040 / 3 − 50 ≈ 296.7 is
                // used, giving a height of about 415.3.
                double dbTotalWidth = Application.Current.MainWindow.ActualWidth * .65;
                dbTimeAccountItemWidth = (dbTotalWidth / 4) - 50;
                if (dbTimeAccountItemWidth < 251)
                {
                    dbTimeAccountItemWidth = (dbTotalWidth / 3) - 50;
                    if (dbTimeAccountItemWidth < 201)
                    {
                        // For an 800 wide window the total is 520: 520 / 4 − 50 = 80 and 520 / 3 −
                        // 50 ≈ 123.3 both fail, and 520 / 2 − 50 = 210 passes.
                        dbTimeAccountItemWidth = (dbTotalWidth / 2) - 50;
                        if (dbTimeAccountItemWidth < 176)
                        {
                            // Reached only when the total is under 452, which is a window narrower
                            // than about 695.
                            dbTimeAccountItemWidth = (dbTotalWidth) - 50;
                        }
                    }
                }

                // Height keeps a 1.4 ratio to the width.
                dbTimeAccountItemHeight = dbTimeAccountItemWidth * 1.4;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion --------------------------------------Design
        /// <summary>
        /// Create visua panel list to display
        /// </summary>
        /// <param name="intCount"></param>
        private void DisplayVisualPanel(int intCount, TimeAccountData obTimeAccount = null)
        {
            try
            {

                // intCount is the number of selected accounts. A count of 0 builds an empty list,
                // which restores the header instead of showing the menu.
                List<VisualPanelData> lstVisualPanelData = new List<VisualPanelData>();

                if (intCount > 0)
                {
                    // Back comes first whenever anything is selected, so for any positive count
                    // the list is non-empty and the action menu is shown.
                    lstVisualPanelData.Add(new VisualPanelData() { strId = "Back", strName = "Back", strImagePath = TimeCommonStaticData.strImagePath + "prev.png", strMessageCounter = "" });
                    // The flags start true, and any selected account that doesn't match clears
                    // them, so they describe the whole selection. blLIVE needs every queuestatus
                    // to equal "live" (case-sensitive). blACTIVE and blDRAFT need every datastatus
                    // to be "active" or "draft", ignoring case. One "inactive" account sets
                    // blDELETED.
                    bool blLIVE = true;
                    bool blACTIVE = true;
                    bool blDRAFT = true;
                    bool blDELETED = false;
                    bool blViewAuthUserAccess = true;
                    foreach (TimeAccountData obTimeAccountData in obTimeAccountsGridView.lstSelectedTimeAccount)
                    {
                        if (obTimeAccountData.queuestatus != "live")
                            blLIVE = false;

                        if (obTimeAccountData.datastatus.ToLower() != "active")
                            blACTIVE = false;

                        if (obTimeAccountData.datastatus.ToLower() != "draft")
                            blDRAFT = false;

                        if (obTimeAccountData.datastatus.ToLower() == "inactive")
                            blDELETED = true;
                    }
                    // Any inactive account leaves only Back. Two live, active accounts give Back,
                    // Archive, Draft and Delete; View and Edit need exactly one selection. One
                    // live draft account gives Back, View, Edit, Approve and Delete. A mix of
                    // active and draft accounts clears both flags and leaves just Back.
                    if (!blDELETED && blViewAuthUserAccess)
                    {

                        if (blLIVE)
                        {
                            if (intCount == 1)
                                lstVisualPanelData.Add(new VisualPanelData() { strId = "View", strName = "View", strImagePath = TimeCommonStaticData.strImagePath + "view.png", strMessageCounter = "" });
                            if (blACTIVE)
                            {

                                if (intCount == 1)
                                    lstVisualPanelData.Add(new VisualPanelData() { strId = "Edit", strName = "Edit", strImagePath = TimeCommonStaticData.strImagePath + "edit.png", strMessageCounter = "" });
                                // Archive carries the id "Complete", which the selection handler
                                // queues as the "complete" operation.
                                lstVisualPanelData.Add(new VisualPanelData() { strId = "Complete", strName = "Archive", strImagePath = TimeCommonStaticData.strImagePath + "complete.png", strMessageCounter = "" });

                                lstVisualPanelData.Add(new VisualPanelData() { strId = "Draft", strName = "Draft", strImagePath = TimeCommonStaticData.strImagePath + "drafts.png", strMessageCounter = "" });
                                lstVisualPanelData.Add(new VisualPanelData() { strId = "Delete", strName = "Delete", strImagePath = TimeCommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "" });
                            }
                            else if (blDRAFT)
                            {
                                if (intCount == 1)
                                    lstVisualPanelData.Add(new VisualPanelData() { strId = "Edit", strName = "Edit", strImagePath = TimeCommonStaticData.strImagePath + "edit.png", strMessageCounter = "" });
                                lstVisualPanelData.Add(new VisualPanelData() { strId = "Approve", strName = "Approve", strImagePath = TimeCommonStaticData.strImagePath + "approve.png", strMessageCounter = "" });
                                lstVisualPanelData.Add(new VisualPanelData() { strId = "Delete", strName = "Delete", strImagePath = TimeCommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "" });
                            }
                        }
                    }
                }
                if (lstVisualPanelData.Count > 0)
                {
                    // Static flag on TimeAccountsLogic, shared by every instance, set while a
                    // selection menu is up.
                    TimeAccountsLogic.blSelection = true;
                    AddTimeAccountImageStack.Visibility = Visibility.Collapsed;
                    RightHeaderStack.Visibility = Visibility.Collapsed;
                    obActionMenu.Visibility = Visibility.Visible;
                    obActionMenu.DisplayActionMenu(lstVisualPanelData, true);
                }
                else
                {
                    TimeAccountsLogic.blSelection = false;
                    AddTimeAccountImageStack.Visibility = Visibility.Visible;
                    RightHeaderStack.Visibility = Visibility.Visible;
                    obActionMenu.Visibility = Visibility.Collapsed;
                    obActionMenu.DisplayActionMenu(lstVisualPanelData, true);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Selction event of visual panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObActionVisualPanl_evtSelected(object sender, EventArgs e)
        {
            try
            {
                // Each action works on obTimeAccountsGridView.lstSelectedTimeAccount. The bulk
                // actions ask for confirmation once and then empty that list.
                VisualPanel.VisualPanelData objVisualPanelData = (VisualPanel.VisualPanelData)sender;

                switch (objVisualPanelData.strId)
                {
                    case "Back":
                        obTimeAccountsGridView.UnselectAllTimeAccounts();
                        break;
                    case "Complete":
                        MessageBoxResult obMessageBoxResult = MessageBox.Show("Confirm Archive?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (obMessageBoxResult == MessageBoxResult.Yes)
                        {
                            // Queues the operation for each selected account in order and clears
                            // its blSelect through the Dispatcher. The item is removed in finally,
                            // so the loop always moves on, even when queueing throws.
                            while (obTimeAccountsGridView.lstSelectedTimeAccount.Count > 0)
                            {
                                TimeAccountData obTimeAccount = obTimeAccountsGridView.lstSelectedTimeAccount[0];
                                try
                                {
                                    obTimeAccountsLogic.AddOtherTimeAccountOperationToQueue(obTimeAccount, "complete", Dispatcher);
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
                                    {
                                        obTimeAccount.blSelect = false;
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    obTimeAccountsGridView.lstSelectedTimeAccount.RemoveAt(0);
                                }
                            }
                        }
                        break;
                    case "Approve":
                        MessageBoxResult obMessageBoxResult2 = MessageBox.Show("Confirm approve?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (obMessageBoxResult2 == MessageBoxResult.Yes)
                        {
                            // Same loop as Archive, queuing the "approve" operation.
                            while (obTimeAccountsGridView.lstSelectedTimeAccount.Count > 0)
                            {
                                TimeAccountData obTimeAccount = obTimeAccountsGridView.lstSelectedTimeAccount[0];
                                try
                                {
                                    obTimeAccountsLogic.AddOtherTimeAccountOperationToQueue(obTimeAccount, "approve", Dispatcher);
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
                                    {
                                        obTimeAccount.blSelect = false;
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    obTimeAccountsGridView.lstSelectedTimeAccount.RemoveAt(0);
                                }
                            }
                        }
                        break;
                    case "Draft":
                        MessageBoxResult obMessageBoxResult1 = MessageBox.Show("Confirm Draft?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (obMessageBoxResult1 == MessageBoxResult.Yes)
                        {
                            // Same loop, queuing the "draft" operation.
                            while (obTimeAccountsGridView.lstSelectedTimeAccount.Count > 0)
                            {
                                TimeAccountData obTimeAccount = obTimeAccountsGridView.lstSelectedTimeAccount[0];
                                try
                                {
                                    obTimeAccountsLogic.AddOtherTimeAccountOperationToQueue(obTimeAccount, "draft", Dispatcher);
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
                                    {
                                        obTimeAccount.blSelect = false;
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    obTimeAccountsGridView.lstSelectedTimeAccount.RemoveAt(0);
                                }
                            }
                        }
                        break;
                    case "Delete":
                        MessageBoxResult obMessageBoxResult3 = MessageBox.Show("Confirm delete?", "Time", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (obMessageBoxResult3 == MessageBoxResult.Yes)
                        {
                            // Same loop, queuing the "delete" operation.
                            while (obTimeAccountsGridView.lstSelectedTimeAccount.Count > 0)
                            {
                                TimeAccountData obTimeAccount = obTimeAccountsGridView.lstSelectedTimeAccount[0];
                                try
                                {
                                    obTimeAccountsLogic.AddOtherTimeAccountOperationToQueue(obTimeAccount, "delete", Dispatcher);
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
                                    {
                                        obTimeAccount.blSelect = false;
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                                finally
                                {
                                    obTimeAccountsGridView.lstSelectedTimeAccount.RemoveAt(0);
                                }
                            }
                        }
                        break;
                    case "View":
                        // Uses the first selected account with null args, meaning view. The
                        // account is read before the selection is cleared, so clearing it
                        // afterwards does not affect the view.
                        ObTimeAccountsGridView_evtView(obTimeAccountsGridView.lstSelectedTimeAccount[0], null);
                        obTimeAccountsGridView.UnselectAllTimeAccounts();
                        break;
                    case "Edit":
                        // A non-null EventArgs makes ViewTimeAccount pass blEdit = true.
                        ObTimeAccountsGridView_evtView(obTimeAccountsGridView.lstSelectedTimeAccount[0], new EventArgs());
                        obTimeAccountsGridView.UnselectAllTimeAccounts();
                        break;
                }
                // Whatever the action, the header returns and the title count is refreshed from
                // lstTimeAccounts.
                DisplayVisualPanel(0);
                obTimeAccountsLogic.UpdateTimeAccountCount(TitleTxt, obTimeAccountsLogic.lstTimeAccounts.Count);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Time account new entry adding event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObEditTimeAccount_evtSubmit(object sender, EventArgs e)
        {
            try
            {
                // The add form sends the new account as sender. It is added with blAddQueue and
                // blAddOperation both true, then the form is hidden and its editor reset.
                TimeAccountData obAddedTimeAccountData = (TimeAccountData)sender;

                AddTimeAccountInDisplayList(obAddedTimeAccountData, true, true);
                AddNewTimeAccountGrid.Visibility = Visibility.Collapsed;
                obAdd_TimeAccount.obEditTimeAccount.BaseGrid.Visibility = Visibility.Collapsed;
                obAdd_TimeAccount.obEditTimeAccount.ResetTimeAccount();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Display list TimeAccounts from server
        /// </summary>
        /// <param name="blTypeCal"></param>
        public void DisplayTimeAccountOfServer(int intRemove, bool blTypeCal)
        {
            try
            {
                // 0 starts from page one, as for a filter, search or first load. Any other value
                // keeps the page the logic holds, as for the grid view's page change.
                if (intRemove == 0)
                    obTimeAccountsLogic.intPageNumber = 1;

                // Progress is shown on the calling thread before the worker starts, and the worker
                // hides it in finally.
                ChangeProgressVisiblity(true);
                Thread obThreaddisplay = new Thread(() =>
                {
                    // The static lock serialises loads: a second request waits here until the
                    // first finishes, so two fetches never run at once.
                    Monitor.Enter(objLockTimeAccountList);
                    try
                    {
                        // The filter strings are read from the logic when the worker runs, not
                        // when the request was made.
                        int intType = obCommonFun.GetInternetValue();
                        obTimeAccountsLogic.GetTimeAccountsListFromServer(TimeCommonStaticData.strBaseURL, TimeCommonStaticData.strSession, intType, dbTimeAccountItemWidth, Dispatcher, obTimeAccountsLogic.strTypeFilter, obTimeAccountsLogic.strSearchText, obTimeAccountsLogic.strStatusFilter);

                        // The title count is updated synchronously on the UI thread.
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
                        {
                            obTimeAccountsLogic.UpdateTimeAccountCount(TitleTxt, obTimeAccountsLogic.lstTimeAccounts.Count);
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {

                        // The type combobox is refreshed when blTypeCal asks for it or when no
                        // types are known yet. BeginInvoke queues that work without waiting, so it
                        // may run after the lock is released.
                        if (blTypeCal || obTimeAccountsLogic.lstTypesVD.Count == 0)
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
                            {

                                try
                                {
                                    // More than one type shows the type filter; zero or one hides
                                    // it.
                                    if (obTimeAccountsLogic.lstTypesVD != null && obTimeAccountsLogic.lstTypesVD.Count > 1)
                                    {
                                        TypeCBoxBd.Visibility = Visibility.Visible;
                                        TypeFilterImgCmBx.SetDataToCombobox(obTimeAccountsLogic.lstTypesVD);
                                    }
                                    else
                                    {
                                        TypeCBoxBd.Visibility = Visibility.Collapsed;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }

                            });
                        }
                        // These run on the worker thread while the lock is still held.
                        ChangeProgressVisiblity(false);
                        if (evtDisplayTimeAccountList != null)
                        {
                            evtDisplayTimeAccountList(blTypeCal, null);
                        }
                        Monitor.Exit(objLockTimeAccountList);

                    }
                });
                obThreaddisplay.IsBackground = true;
                obThreaddisplay.Start();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region Time Account UI Element setting
        /// <summary>
        /// Add time account in desplay list
        /// </summary>
        /// <param name="obTimeAccountData"></param>
        /// <param name="blAddQueue"></param>
        /// <param name="blAddOperation"></param>
        private void AddTimeAccountInDisplayList(TimeAccountData obTimeAccountData, bool blAddQueue = false, bool blAddOperation = true)
        {
            try
            {
                // Stamps the current card width, white background and gray border on the account
                // before the logic inserts it and updates the title count.
                obTimeAccountData.dbTimeAccountItemWidth = dbTimeAccountItemWidth;
                obTimeAccountData.scbBackground = StyleLibrary.Instance().scbWhiteColor;
                obTimeAccountData.scbBorder = StyleLibrary.Instance().scbGrayColor;
                obTimeAccountsLogic.AddTimeAccountinList(obTimeAccountData, blAddQueue, blAddOperation, TitleTxt);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Mouse Double Click event of time account
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObTimeAccountDt_evtView(object sender, EventArgs e)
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
        /// Display TimeAccount details
        /// </summary>
        /// <param name="obTimeAccount"></param>
        private void ViewTimeAccount(TimeAccountData obTimeAccount, bool blEdit = false)
        {
            try
            {
                // Null EventArgs means view and non-null means edit; nothing happens when no
                // handler is attached.
                if (evtView != null)
                {
                    evtView(obTimeAccount, blEdit ? new EventArgs() : null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Display visal panel
        /// </summary>
        /// <param name="objSelectedDt"></param>
        /// <param name="e"></param>
        private void ObTimeAccountDt_evtSelection(object sender, EventArgs e)
        {
            try
            {
                // Any positive selection count rebuilds the action menu for the whole selection.
                // An empty selection refreshes the title count and restores the header.
                if (obTimeAccountsGridView.lstSelectedTimeAccount.Count > 0)
                {
                    int intVisualPanelCount = obTimeAccountsGridView.lstSelectedTimeAccount.Count;
                    DisplayVisualPanel(intVisualPanelCount, (TimeAccountData)sender);
                }
                else
                {
                    obTimeAccountsLogic.UpdateTimeAccountCount(TitleTxt, obTimeAccountsLogic.lstTimeAccounts.Count);
                    DisplayVisualPanel(0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Open new entry UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddTimeAccountBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Toggles the add form: it opens with a reset editor when collapsed and hides when
                // visible. A null sender always hides it.
                if (AddNewTimeAccountGrid.Visibility != Visibility.Visible && sender != null)
                {
                    AddNewTimeAccountGrid.Visibility = Visibility.Visible;
                    obAdd_TimeAccount.obEditTimeAccount.BaseGrid.Visibility = Visibility.Visible;
                    obAdd_TimeAccount.obEditTimeAccount.ResetTimeAccount();
                }
                else
                {
                    HideAddJoinTimeAccount();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Hide new entry UI
        /// </summary>
        private void HideAddJoinTimeAccount()
        {
            try
            {
                // Collapses the form and resets the editor before it is next opened.
                AddNewTimeAccountGrid.Visibility = Visibility.Collapsed;
                obAdd_TimeAccount.obEditTimeAccount.BaseGrid.Visibility = Visibility.Collapsed;
                obAdd_TimeAccount.obEditTimeAccount.ResetTimeAccount();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion Time Account UI Element setting
        #region UpdateStyles

        /// <summary>
        /// Update display text
        /// </summary>
        private void UpdateAllText()
        {
            try
            {
                AddTimeAccountBtn.ToolTip = "Create New TimeAccount";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Update style of the UI
        /// </summary>
        private void UpdateStyleTimeAccountList()
        {
            try
            {
                // Needs the controls from DesignTimeAccountListUI. The New, status, type, sort and
                // search borders all get the same gray border, thickness and ButtonLGB background.
                StyleLibrary obStyleLibrary = StyleLibrary.Instance();

                AddTimeAccountBtn.Background = obStyleLibrary.ButtonLGB;
                AddTimeAccountBtn.BorderBrush = obStyleLibrary.scbGrayColor;
                AddTimeAccountBtn.BorderThickness = new Thickness(0);
                AddTimeAccountBtn.FontFamily = obStyleLibrary.ffApp;
                AddTimeAccountBtn.FontWeight = obStyleLibrary.fwNormal;
                AddTimeAccountBtn.FontSize = obStyleLibrary.dbTextFontSize;
                AddTimeAccountBtn.Foreground = obStyleLibrary.scbTextColor;

                StatusCBoxBd.BorderBrush = obStyleLibrary.scbGrayColor;
                StatusCBoxBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                StatusCBoxBd.Background = obStyleLibrary.ButtonLGB;
                TypeCBoxBd.BorderBrush = obStyleLibrary.scbGrayColor;
                TypeCBoxBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                TypeCBoxBd.Background = obStyleLibrary.ButtonLGB;
                SortBd.BorderBrush = obStyleLibrary.scbGrayColor;
                SortBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                SortBd.Background = obStyleLibrary.ButtonLGB;

                NewBtnBd.BorderBrush = obStyleLibrary.scbGrayColor;
                NewBtnBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                NewBtnBd.Background = obStyleLibrary.ButtonLGB;
                SearchBd.BorderBrush = obStyleLibrary.scbGrayColor;
                SearchBd.BorderThickness = obStyleLibrary.BdThickness0_5;
                SearchBd.Background = obStyleLibrary.ButtonLGB;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion UpdateStyles
    }
}
