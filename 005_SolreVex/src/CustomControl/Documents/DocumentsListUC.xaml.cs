/*
 * A WPF user control that builds a document list screen in code: a toolbar with filters, search,
 * date and group buttons, a sort and view-mode panel, the list itself, and overlay grids for
 * adding and viewing files. Each filter control writes its value into the shared obDocumentsLogic
 * object and then calls DisplayDocumentOfServer, which loads the list on a background thread and
 * writes it into obDocumentsLogic.lstDocuments, the collection the grid view binds to. Selecting
 * documents swaps the toolbar for an action menu. Those actions run server calls on worker threads
 * and return to the UI thread through Dispatcher.Invoke. The constructor must build the layout
 * before the text, style and first load steps, because they all use the controls it creates.
 */
using AssistantLib.Data;
using AssistantLib.Logic;
using DialogueUILib.Assets;
using SolreVex.CustomControl.ViewAttachment;
using SolreVex.CustomControls;
using SolreVex.Library;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using VisualPanel;

namespace SolreVex.CustomControl.Documents
{
    /// <summary>
    /// Interaction logic for DocumentsListUC.xaml
    /// </summary>
    public partial class DocumentsListUC : UserControl
    {
        /// <summary>
        /// Debounce timer for the search box. It is created in DesignDocumentListUI with a 500 ms
        /// interval, restarted on every keystroke, and stops itself on its first tick, so one
        /// search runs after typing pauses.
        /// </summary>
        DispatcherTimer SearchTextChangeTimer = null;
        /// <summary>
        /// Shared logic object supplied by the caller. It holds every filter value (search text,
        /// type id, status, date range), the page number and the loaded lstDocuments, so each fetch
        /// and each UI refresh reads the current state from here.
        /// </summary>
        private Library.Logic.DocumentsLogic obDocumentsLogic = null;
        /// <summary>
        /// Toolbar panel in column 1 of MainGrid. In full mode it holds the upload button, filters,
        /// search, date and groups buttons; in compact mode it holds search and the add image.
        /// DisplayVisualPanel collapses it while the action menu is shown.
        /// </summary>
        private System.Windows.Controls.WrapPanel AddDocumentImageStack;
        /// <summary>
        /// Top bar grid. Its columns come from dbArrMainGridCol and dbArrMainGridColUnit, and
        /// column 2 is switched to Auto width once the grid is created.
        /// </summary>
        public System.Windows.Controls.Grid MainGrid;
        /// <summary>
        /// Overlay grid for the add-document form. It sits on BaseGrid after MainDockPanel, so when
        /// visible it covers the list. AddDocumentBtn_Click and HideAddForm toggle it.
        /// </summary>
        public System.Windows.Controls.Grid AddNewDocumentGrid;
        /// <summary>
        /// Overlay grid for a camera view, collapsed until used. ObCameraUI_evtClose clears and
        /// collapses it again.
        /// </summary>
        public System.Windows.Controls.Grid CameraGrid;
        /// <summary>
        /// Overlay grid that hosts a DocumentViewer1 when files are viewed inside the library
        /// (isViewOutsideLibrary false). It is emptied and collapsed when the viewer closes and in
        /// ResetFilters.
        /// </summary>
        public System.Windows.Controls.Grid FileViewGrid;

        public System.Windows.Controls.DockPanel MainDockPanel;
        public System.Windows.Controls.TextBlock TitleTxt;
        public System.Windows.Controls.TextBlock TextTxt;
        /// <summary>
        /// Count label. It can be handed in by the caller. When null, DesignDocumentListUI creates
        /// a local one with Tag "1". A non-null Tag makes UpdateAllText write the "No ..." text and
        /// makes UpdateStyleDocumentList apply the meta style.
        /// </summary>
        public System.Windows.Controls.TextBlock DocumentCountTxt;
        public System.Windows.Controls.TextBlock SortTb;
        /// <summary>
        /// Status line under the toolbar. DisplayDocumentOfServer shows "Loading..", and
        /// ShowProgress hides it once documents exist or shows "No files available." when the list
        /// is empty.
        /// </summary>
        public System.Windows.Controls.TextBlock ProgressTxt;
        /// <summary>
        /// The inner Button of UploadFileRadusBtn, fetched with GetButon. Content, size and click
        /// handler are set on this button, while visibility is toggled on the RadiusButton wrapper.
        /// </summary>
        public System.Windows.Controls.Button AddDocumentBtn;
        ComboBox DisplayTypeCmBx;
        ComboBox TypeFilterCmBx;
        ComboBox StatusFilterCmBx;
        ComboBox SortCmBx;
        public System.Windows.Controls.StackPanel SearchStack;
        public System.Windows.Controls.Image SearchImg;
        public System.Windows.Controls.Image ListGridImg;
        public System.Windows.Controls.Image AddImg;
        public PlaceHolderTextBox SearchTxt;

        /// <summary>
        /// Right-hand panel holding the "Sort by" label, the sort combobox and the display type
        /// combobox. It is added to MainGrid only when isRightPanelRequired is true, and it is
        /// hidden together with the toolbar while a selection is active.
        /// </summary>
        StackPanel RightMainStack;
        public RadiusButton UploadFileRadusBtn;
        public RadiusButton FilterRadiusBtn;
        public RadiusButton GroupsRadiusBtn;

        public System.Windows.Controls.Button FilterBtn;
        public System.Windows.Controls.Button GroupsBtn;
        public Add_Document obAdd_Document;
        public DocumentsGridView obDocumentsGridView;
        public ActionMenu obActionMenu;
        private int intExtraHeight = 170;
        CommonFunction obCommonFun = null;
        GalveLio.Logic.ClsQueueLogic obQueueLogic = null;
        AssistantLogic obAssistantLogic = null;
        /// <summary>
        /// Widths for the four MainGrid columns, read together with dbArrMainGridColUnit at the
        /// same index by obCommonFun.AddRowCol. Column 0 may later be set to 0 or 20 pixels
        /// depending on isLeftMarginRequired. Column 2 (value 0 here) is overridden to Auto after
        /// creation.
        /// </summary>
        double[] dbArrMainGridCol = new double[] { 20, 10, 00, 20 };
        double[] dbArrMainGridColUnit = new double[] { 0, 3, 0, 0 };

        /// <summary>
        /// One-entry width and unit arrays, used for both the single row and the single column of
        /// each overlay grid (add form, camera, file view).
        /// </summary>
        double[] dbArrAddNewDocumentGrid = new double[] { 10 };
        double[] dbArrAddNewDocumentGridUnit = new double[] { 3 };
        /// <summary>
        /// Layout and behaviour switches, all overwritten by the constructor arguments.
        /// isOtherthanSearchRequied selects full versus compact toolbar, isCalApiUsingAssitant
        /// selects direct or assistant loading, isInViewProgress selects the local DisableGrid
        /// overlay instead of evtProgress, and isFileDetailsAllow decides between a details view
        /// and a direct download.
        /// </summary>
        bool isRightPanelRequired = true;
        bool isOtherthanSearchRequied = true;
        bool isDefaultFileTypeList = false;
        bool isViewOutsideLibrary = false;
        bool isInViewProgress = false;
        bool isCalApiUsingAssitant = true;
        bool isLeftMarginRequired = true;
        bool isAllowMultipleSelection = true;
        bool isFileDetailsAllow = true;
        bool isSerachRequired = true;
        bool isUIatCenter = false;
        bool isAddRequired = true;
        /// <summary>
        /// Static lock object, so it is shared by every DocumentsListUC instance.
        /// DisplayDocumentOfServer holds it for the whole fetch, which means list loads from any
        /// instance run one at a time, never in parallel.
        /// </summary>
        private static object objLockList = new object();
        /// <summary>
        /// Raised on the UI thread with the full document as sender. EventArgs is non-null when the
        /// Edit action opened it and null for a plain View.
        /// </summary>
        public event EventHandler evtView;
        /// <summary>
        /// Raised from the background fetch thread after every DisplayDocumentOfServer attempt,
        /// with the boxed blTypeCal flag as sender. Handlers must marshal to the UI thread
        /// themselves.
        /// </summary>
        public event EventHandler evtDisplayDocumentList;
        /// <summary>
        /// Carries a boxed bool sender: true shows an outer busy indicator and false hides it. It
        /// can be raised from worker threads, and it also forwards progress from the add form.
        /// </summary>
        public event EventHandler evtProgress;
        public event EventHandler evtUpdateColWidth;
        public event EventHandler evtDisplayGroups;
        /// <summary>
        /// Raised with the new DocumentViewer1 as sender when viewing happens outside the library.
        /// The receiver is expected to host that viewer.
        /// </summary>
        public event EventHandler evtViewDownloadFile;
        public event EventHandler evtCloseViewer;
        /// <summary>
        /// Raised with null sender and null args on the UI thread after an Archive, Approve, Draft
        /// or Delete action has finished on the server.
        /// </summary>
        public event EventHandler evtCloseView;
        /// <summary>
        /// Stores the dependencies and flags, builds the UI, applies text and style, sets item
        /// size, and optionally starts the first load. When dbWidth is non-zero, item height is
        /// derived as width × 1.4; for example, 200 gives 280. When dbWidth is zero, the size comes
        /// from the main window width instead.
        /// </summary>
        public DocumentsListUC(GalveLio.Logic.ClsQueueLogic obQueueLogic, AssistantLogic obAssistantLogic, SolreVex.CustomControl.Documents.Library.Logic.DocumentsLogic obDocumentLogic, TextBlock DocumentCountTxt, int intExtraHeight, Dictionary<string, double> dicColWidth, bool isRightPanelRequired, bool isOtherthanSearchRequied, bool isDefaultFileTypeList, bool isViewOutsideLibrary, bool isInViewProgress, bool needToLoadDoccuments, double dbWidth, bool isCalApiUsingAssitant, bool isLeftMarginRequired, bool isAllowMultipleSelection,bool isFileDetailsAllow, bool isSerachRequired, bool isUIatCenter, bool isAddRequired)
        {
            //============================Components
            InitializeComponent();
            //============================
            this.intExtraHeight = intExtraHeight;
            obCommonFun = CommonFunction.GetInstance();
            this.isFileDetailsAllow = isFileDetailsAllow;
            this.isAllowMultipleSelection = isAllowMultipleSelection;
            this.obQueueLogic = obQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            this.DocumentCountTxt = DocumentCountTxt;

            this.obDocumentsLogic = obDocumentLogic;
            this.obDocumentsLogic.NullQueueEvent();
            this.isRightPanelRequired = isRightPanelRequired;
            this.isOtherthanSearchRequied = isOtherthanSearchRequied;
            this.isDefaultFileTypeList = isDefaultFileTypeList;
            this.isViewOutsideLibrary = isViewOutsideLibrary;
            this.isInViewProgress = isInViewProgress;
            this.isCalApiUsingAssitant = isCalApiUsingAssitant;
            this.isLeftMarginRequired = isLeftMarginRequired;
                this.isSerachRequired = isSerachRequired;
            this.isUIatCenter = isUIatCenter;
            this.isAddRequired = isAddRequired;
            // The logic object raises evtShowProgress with a boxed bool sender. It is subscribed
            // before any fetch is started so the first load can already toggle progress.
            this.obDocumentsLogic.evtShowProgress += ObDocuemntsLogic_evtShowProgress;//To change progress

            // Must run first: UpdateAllText, UpdateStyleDocumentList and every handler dereference
            // controls that are created only in DesignDocumentListUI.
            DesignDocumentListUI(dicColWidth);
            UpdateAllText();
            UpdateStyleDocumentList();
            if (dbWidth == 0)
                GetDocumentHeightWidth();
            else
            {
                obDocumentLogic.dbDocumentItemWidth = dbWidth;
                obDocumentLogic.dbDocumentItemHeight = dbWidth * 1.4;
            }
            if (needToLoadDoccuments)
            {
                // First load: page reset to 1 (intRemove 0) and blTypeCal true, so the group
                // filter list is also filled when the files have groups.
                DisplayDocumentOfServer(0, true);
            }
        }
        /// <summary>
        /// Relays the logic's progress signal. The sender must be a boxed bool. Dispatcher.Invoke
        /// moves the visibility change onto the UI thread because the logic may raise the event
        /// from a worker thread. A non-bool sender throws inside the delegate and is only logged.
        /// </summary>
        private void ObDocuemntsLogic_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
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

        //=====================================Documents====================
        public void ResetFilters()
        {
            try
            {
                TypeFilterCmBx.SelectionChanged -= TypeFilterCmBx_SelectionChanged;
                StatusFilterCmBx.SelectionChanged -= StatusFilterCmBx_SelectionChanged;        
                obDocumentsLogic.strSearchText = "";
                // "none" matches the id of the all-groups entry that UpdatedTypeData inserts at
                // index 0, so the stored filter and the selected item agree.
                obDocumentsLogic.strTypeFilterId = "none";
                this.SearchTxt.Text = "";
                this.SearchTxt.setPlaceholder();
                if (TypeFilterCmBx.Items.Count>0)
                    TypeFilterCmBx.SelectedIndex = 0;
                // "live" is the id of entry 0 in UpdateStatusData, matching the SelectedIndex set
                // just below.
                obDocumentsLogic.strStatusFilter = "live";
                    if (StatusFilterCmBx.Items.Count>0)
                    StatusFilterCmBx.SelectedIndex = 0;
                // SortCmBx keeps its handler attached, so returning to index 0 reapplies the first
                // sort option to the current list locally, with no server call.
                if (SortCmBx.Items.Count>0)
                SortCmBx.SelectedIndex = 0;
                this.FileViewGrid.Children.Clear();
                this.FileViewGrid.Visibility = Visibility.Collapsed;
                this.ResetDateFilter();
                HideAddForm();
                // Passing 0 builds an empty action list, which hides the action menu and shows the
                // toolbar and right panel again.
                this.DisplayVisualPanel(0);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                TypeFilterCmBx.SelectionChanged += TypeFilterCmBx_SelectionChanged;
                StatusFilterCmBx.SelectionChanged += StatusFilterCmBx_SelectionChanged;
            }
        }
        /// <summary>
        /// Creates every control in code and wires its handlers, then assembles them into
        /// MainDockPanel and the overlay grids on BaseGrid. Two lists are filled before their
        /// SelectionChanged handlers are attached: the status list and the display type list. This
        /// keeps their initial SelectedIndex from firing a fetch or a view switch. The toolbar
        /// content depends on isOtherthanSearchRequied (full or compact), the logic's group flags
        /// and the parent status.
        /// </summary>
        private void DesignDocumentListUI(Dictionary<String, double> dicColWidth)
        {
            try
            {
                //===========================================Document
                this.MainDockPanel = new DockPanel();
                this.AddDocumentImageStack = new WrapPanel();
                this.AddDocumentImageStack.Orientation = Orientation.Horizontal;
                Grid.SetColumn(this.AddDocumentImageStack, 1);
                this.RightMainStack = new StackPanel();
                Grid.SetColumn(this.RightMainStack, 2);
                this.RightMainStack.VerticalAlignment = VerticalAlignment.Top;
                this.RightMainStack.HorizontalAlignment = HorizontalAlignment.Right;
                this.RightMainStack.Orientation = Orientation.Horizontal;
                this.RightMainStack.Margin = new Thickness(0, 10, 0, 0);
                //====mainGrid
                this.MainGrid = new Grid();
                // The third argument selects columns (1) or rows (0) in AddRowCol, as the trailing
                // markers on these calls show. Column 2 is then forced to Auto so the right panel
                // takes only the width it needs.
                obCommonFun.AddRowCol(dbArrMainGridCol, dbArrMainGridColUnit, 1, this.MainGrid, 0);//Col
                this.MainGrid.ColumnDefinitions[2].Width = GridLength.Auto;

                this.AddNewDocumentGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddNewDocumentGrid, dbArrAddNewDocumentGridUnit, 1, this.AddNewDocumentGrid, 0);//Col
                obCommonFun.AddRowCol(dbArrAddNewDocumentGrid, dbArrAddNewDocumentGridUnit, 0, this.AddNewDocumentGrid, 0);//Row
                this.AddNewDocumentGrid.Background = BramevelDocsStyleLibrary.Instance().scbAppBGColor;
                this.AddNewDocumentGrid.Visibility = Visibility.Collapsed;

                this.CameraGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddNewDocumentGrid, dbArrAddNewDocumentGridUnit, 1, this.CameraGrid, 0);//Col
                obCommonFun.AddRowCol(dbArrAddNewDocumentGrid, dbArrAddNewDocumentGridUnit, 0, this.CameraGrid, 0);//Row
                this.CameraGrid.Background = BramevelDocsStyleLibrary.Instance().scbAppBGColor;
                this.CameraGrid.Visibility = Visibility.Collapsed;

                this.FileViewGrid = new Grid();
                obCommonFun.AddRowCol(dbArrAddNewDocumentGrid, dbArrAddNewDocumentGridUnit, 1, this.FileViewGrid, 0);//Col
                obCommonFun.AddRowCol(dbArrAddNewDocumentGrid, dbArrAddNewDocumentGridUnit, 0, this.FileViewGrid, 0);//Row
                this.FileViewGrid.Background = BramevelDocsStyleLibrary.Instance().scbAppBGColor;
                this.FileViewGrid.Visibility = Visibility.Collapsed;
                //==========Title
                this.TitleTxt = new TextBlock();
                this.TitleTxt.TextWrapping = TextWrapping.Wrap;
                this.TitleTxt.Padding = new Thickness(0);               
                Grid.SetColumn(this.TitleTxt, 1);
                Grid.SetRow(this.TitleTxt, 1);
                //==========TextTxt
                this.TextTxt = new TextBlock();
                obCommonFun.DisplayPageText(this.TextTxt, "", 0);
                Grid.SetColumn(this.TextTxt, 1);
                Grid.SetRow(this.TextTxt, 2);
                //==========DocumentCountTxt
                if(this.DocumentCountTxt==null)
                {
                    this.DocumentCountTxt = new TextBlock();
                    this.DocumentCountTxt.Padding = new Thickness(0);
                    Grid.SetColumn(this.DocumentCountTxt, 2);
                    this.DocumentCountTxt.VerticalAlignment = VerticalAlignment.Center;
                    this.DocumentCountTxt.HorizontalAlignment = HorizontalAlignment.Left;
                    this.DocumentCountTxt.Tag = "1";
                }
                //AddDocumentBtn
                this.UploadFileRadusBtn = new RadiusButton();
                this.AddDocumentBtn=this.UploadFileRadusBtn.GetButon();
                // Label is the upload wording followed by the display type; for example,
                // strFileADDUpload "Upload " and strDisplayType "File" give "Upload File".
                // UpdateAllText sets the same text again later.
                this.AddDocumentBtn.Content = obDocumentsLogic.strFileADDUpload + obDocumentsLogic.strDisplayType;                
                this.AddDocumentBtn.Width = 150;
                this.AddDocumentBtn.Height = 37;
                this.AddDocumentBtn.Margin = new Thickness(0, 10, 10, 0);
                // Compact mode turns the upload button into a 24×24 "+" button. In that mode,
                // however, the toolbar shows AddImg instead of this button.
                if(!this.isOtherthanSearchRequied)
                {
                    this.AddDocumentBtn.Width = 24;
                    this.AddDocumentBtn.Height = 24;
                    this.AddDocumentBtn.Content = "+";
                    this.AddDocumentBtn.Margin = new Thickness(5, 10, 00, 0);
                }
                this.AddDocumentBtn.HorizontalAlignment = HorizontalAlignment.Left;
                this.AddDocumentBtn.Click += AddDocumentBtn_Click;
                
                // Add icon used only by the compact toolbar. It starts collapsed and is made
                // visible only when isAddRequired is true and the parent status allows adding.
                // Hovering halves its opacity, and clicking toggles the add form.
                this.AddImg = new Image();
                obCommonFun.ChangeImage("plus.png", AddImg);
                this.AddImg.Height = 24;
                this.AddImg.Width = 24;
                this.AddImg.MouseEnter += AddImg_MouseEnter;
                this.AddImg.MouseLeave += AddImg_MouseLeave;
                this.AddImg.MouseLeftButtonDown += AddImg_MouseLeftButtonDown;
                this.AddImg.Margin =new Thickness(5, 10, 00, 0);
                this.AddImg.Visibility = Visibility.Collapsed;
                RenderOptions.SetBitmapScalingMode(AddImg, BitmapScalingMode.HighQuality);

                //=======Add Document==============================================================================================================================================================================================
                this.obAdd_Document = new Add_Document();
                this.obAdd_Document.evtBack += ObAdd_Document_evtBack;
                this.obAdd_Document.evtSubmit += ObEditDocument_evtSubmit;
                this.obAdd_Document.evtShowProgress += ObAdd_Document_evtShowProgress; ;
                this.obAdd_Document.obEditDocument.objDocumentsLogic = this.obDocumentsLogic;
                this.obAdd_Document.TitleTb.Text = "Add " + obDocumentsLogic.strDisplayType;
                // Adding is offered only when the parent record is Active, Submitted or Draft. Any
                // other status collapses the add form content.
                if (this.obDocumentsLogic.strParentStatus == "Active" || this.obDocumentsLogic.strParentStatus == "Submitted" || this.obDocumentsLogic.strParentStatus == "Draft")
                {
                    this.obAdd_Document.Visibility = Visibility.Visible;
                }
                else
                {
                    this.obAdd_Document.Visibility = Visibility.Collapsed;
                }
                //=======ActionMenu==============================================================================================================================================================================================
                this.obActionMenu = new ActionMenu();
                this.obActionMenu.evtSelected += ObActionVisualPanl_evtSelected;
                Grid.SetColumn(this.obActionMenu, 1);
                this.obActionMenu.Visibility = Visibility.Collapsed;
                //=======DocumentsGridView==============================================================================================================================================================================================
                this.obDocumentsGridView = new DocumentsGridView();

                // The grid view is bound to the same logic object and receives the saved column
                // widths and the multi-select and group flags. Its events feed column-width
                // persistence, downloads, paging, selection and viewing back into this control.
                this.obDocumentsGridView.RefreshDocumentsGridView(obDocumentsLogic, dicColWidth, false, isAllowMultipleSelection, obDocumentsLogic.isFileHasGroups);
                this.obDocumentsGridView.evtUpdateColWidth += ObDocumentsGridView_evtUpdateColWidth;
                this.obDocumentsGridView.evtDownload += ObDocumentDt_evtDownload;
                this.obDocumentsGridView.evtScrollChanged += ObDocumentsGridView_evtScrollChanged; ;
                this.obDocumentsGridView.evtChangePage += ObDocumentsGridView_evtChangePage;
                this.obDocumentsGridView.evtSelection += this.ObDocumentsGridView_evtSelection;
                this.obDocumentsGridView.evtView += ObDocumentsGridView_evtView;
                Grid.SetColumn(this.obDocumentsGridView, 1);
                Grid.SetRow(this.obDocumentsGridView, 1);
                
                //=======TypeFilterCmBx
                this.TypeFilterCmBx = new ComboBox();
                this.TypeFilterCmBx.Margin = new Thickness(0, 10, 10, 0);
                this.TypeFilterCmBx.SelectionChanged += TypeFilterCmBx_SelectionChanged;
                this.TypeFilterCmBx.Style = this.Resources["RoundComboBox"] as Style;
                if(this.obDocumentsLogic.isGroupHasImage)
                    this.TypeFilterCmBx.ItemTemplate = this.Resources["cmbTemplate"] as DataTemplate;
                this.TypeFilterCmBx.Height = 30;
                this.TypeFilterCmBx.VerticalAlignment = VerticalAlignment.Center;
                //=======SearchTxt
                this.SearchStack = new StackPanel();
                this.SearchStack.Orientation = Orientation.Horizontal;
                this.SearchStack.Margin = new Thickness(0, 10, 0, 0);
                this.SearchTxt = new PlaceHolderTextBox();
                this.SearchTxt.Padding = new Thickness(3,0,3,0);
                this.SearchTxt.VerticalContentAlignment = VerticalAlignment.Center;
                // PlaceHolderTextBox can report the placeholder itself as Text, which is why the
                // search code compares Text with PlaceHolderText before using it.
                this.SearchTxt.PlaceHolderText = "Search";
                this.SearchTxt.Width = 200;
                this.SearchTxt.Height = 30;
                if (this.isOtherthanSearchRequied)
                { 
                    this.SearchTxt.isBoldText = true;
                    this.SearchTxt.isBlackText = true;
                }
                else
                {
                    this.SearchTxt.isBoldText = false;
                    this.SearchTxt.isBlackText = false;
                    this.SearchTxt.Width = 175;
                }
                this.SearchTxt.BorderBrush = Brushes.LightGray;
                ControlTemplate CTDoc = new ControlTemplate();
                CTDoc = this.Resources["TextBoxBase6ControlTemplate"] as ControlTemplate;
                this.SearchTxt.Template = CTDoc;
                this.SearchTxt.TextChanged += SearchTxt_TextChanged;
                this.SearchImg = new Image();
                obCommonFun.ChangeImage("search.png", SearchImg);
                SearchImg.Width = 24;
                SearchImg.Height = 24;
                RenderOptions.SetBitmapScalingMode(SearchImg, BitmapScalingMode.HighQuality);
                SearchImg.Cursor = Cursors.Hand;
                SearchImg.MouseLeftButtonDown += SearchImg_MouseLeftButtonDown;
                SearchImg.Visibility = Visibility.Collapsed;
                // Debounce timer, 500 ms. SearchTxt_TextChanged restarts it on every keystroke, so
                // the search fires half a second after the last one.
                this.SearchTextChangeTimer = new DispatcherTimer();
                this.SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(500);
                this.SearchTextChangeTimer.Tick += SearchTextChangeTimer_Tick;
                //=======ProgressTxt
                this.ProgressTxt = new TextBlock();
                this.ProgressTxt.Visibility = Visibility.Collapsed; ;
                this.ProgressTxt.Text = "Loading...";
                this.ProgressTxt.Margin = new Thickness(0, 10, 0, 5);
                this.ProgressTxt.HorizontalAlignment = HorizontalAlignment.Center;
                //=======StatusFilterCmBx
                this.StatusFilterCmBx = new ComboBox();
                this.StatusFilterCmBx.Margin = new Thickness(0, 10, 10, 0);
                this.StatusFilterCmBx.Style = this.Resources["RoundComboBox"] as Style;
                this.StatusFilterCmBx.ItemTemplate = this.Resources["cmbTemplate"] as DataTemplate;
                this.StatusFilterCmBx.Height = 30;
                this.StatusFilterCmBx.VerticalAlignment = VerticalAlignment.Center;
                this.UpdateStatusData();
                this.StatusFilterCmBx.SelectionChanged += StatusFilterCmBx_SelectionChanged;
                //=======Display collections
                this.FilterRadiusBtn = new RadiusButton ();
                this.FilterRadiusBtn.Margin = new Thickness(10, 10, 10, 0);
                this.FilterBtn = this.FilterRadiusBtn.GetButon();
                this.FilterBtn.Content = "Date";
                this.FilterBtn.Tag = "";
                this.FilterBtn.Click += FilterBtn_Click1;
                this.FilterBtn.VerticalAlignment = VerticalAlignment.Center;
                this.FilterBtn.Width = 155;
                this.FilterBtn.Height = 30;
                this.FilterBtn.Padding = new Thickness(3);
                this.FilterBtn.BorderBrush = Brushes.LightGray;
                this.FilterBtn.Background = BramevelDocsStyleLibrary.Instance().scbTransprent;
                this.FilterBtn.BorderThickness = new Thickness(1);
                this.FilterBtn.Cursor = Cursors.Hand;

                // Raises evtDisplayGroups. It is added to the toolbar only when
                // obDocumentsLogic.isAddGroupUINeeded is true.
                this.GroupsRadiusBtn = new RadiusButton();
                this.GroupsRadiusBtn.Margin = new Thickness(10, 10, 10, 0);
                this.GroupsBtn = this.GroupsRadiusBtn.GetButon();
                this.GroupsBtn.Content = "Groups";
                this.GroupsBtn.Tag = "";
                this.GroupsBtn.Click += GroupsBtn_Click;
                this.GroupsBtn.Width = 100;
                this.GroupsBtn.Height = 30;
                this.GroupsBtn.VerticalAlignment = VerticalAlignment.Center;
                this.GroupsBtn.Padding = new Thickness(3);
                this.GroupsBtn.BorderBrush = Brushes.LightGray;
                this.GroupsBtn.Background = BramevelDocsStyleLibrary.Instance().scbTransprent;
                this.GroupsBtn.BorderThickness = new Thickness(1);
                this.GroupsBtn.Cursor = Cursors.Hand;

                // Toggle icon for switching views. Its Tag always holds the mode to switch to
                // next, and ShowSelectionCollectionType keeps that Tag up to date.
                this.ListGridImg = new Image();
                obCommonFun.ChangeImage("search.png", this.ListGridImg);
                ListGridImg.Width = 24;
                ListGridImg.Height = 24;
                RenderOptions.SetBitmapScalingMode(ListGridImg, BitmapScalingMode.HighQuality);
                ListGridImg.Cursor = Cursors.Hand;
                ListGridImg.MouseLeftButtonDown += ListGridImg_MouseLeftButtonDown;
                this.DisplayTypeCmBx = new ComboBox();
                this.DisplayTypeCmBx.Style = this.Resources["RoundComboBox"] as Style;
                this.DisplayTypeCmBx.ItemTemplate = this.Resources["cmbTemplate"] as DataTemplate;
                this.DisplayTypeCmBx.Height = 30;
                // The view index must follow the order SetDisplayTypeDataToCmbx builds: 0 grid, 1
                // list, 2 file. File mode is forced by isDefaultFileTypeList; otherwise the
                // IsDefaultCollectionStypeIsGrid setting chooses grid or list.
                int intSelectedIndex = 0;//0= Grid, 1 =List, 2 = File
                if (!isDefaultFileTypeList)
                {
                if (!TelleTra.CytazaStaticData.obSettingDetails.IsDefaultCollectionStypeIsGrid)
                            intSelectedIndex = 1;
                    else
                        intSelectedIndex = 0;
                }
                else
                    intSelectedIndex = 2;
                   // Sets the initial index before SelectionChanged is attached, so no view switch
                   // fires here. The explicit ShowSelectionCollectionType call below applies the
                   // same mode.
                   SetDisplayTypeDataToCmbx(intSelectedIndex);
                this.DisplayTypeCmBx.SelectionChanged += DisplayTypeCmBx_SelectionChanged;

                //=====Sort
                this.SortTb = new TextBlock();
                this.SortTb.Text = "Sort by: ";
                this.SortTb.VerticalAlignment = VerticalAlignment.Center;
                this.SortCmBx = new ComboBox();
                this.SortCmBx.Style = this.Resources["RoundComboBox"] as Style;
                this.SortCmBx.VerticalAlignment = VerticalAlignment.Center;
                this.SortCmBx.Margin = new Thickness(0, 0, 10, 0);
                // Sort options come from the logic as VisualPanelData items.
                // SortCmBx_SelectionChanged casts SelectedItem to that type and passes its strId
                // to the grid's SortGrid.
                this.SortCmBx.ItemsSource = this.obDocumentsLogic.CreateSortList();
                this.SortCmBx.DisplayMemberPath = "strName";
                this.SortCmBx.SelectedValuePath = "strId";
                this.SortCmBx.SelectedIndex = 0;
                this.SortCmBx.SelectionChanged += SortCmBx_SelectionChanged;
                this.SortCmBx.Height = 30;

                // Binds lstDocuments to the control for the starting mode, using the same choice
                // as the index above, so the combobox and the visible list agree from the start.
                if (!isDefaultFileTypeList)
                {
                    if (!TelleTra.CytazaStaticData.obSettingDetails.IsDefaultCollectionStypeIsGrid)
                        this.ShowSelectionCollectionType("list");
                    else
                        this.ShowSelectionCollectionType("grid");
                }
                else
                    this.ShowSelectionCollectionType("file");
                //========Document

                this.RightMainStack.Children.Add(this.SortTb);
                this.RightMainStack.Children.Add(this.SortCmBx);
                this.RightMainStack.Children.Add(this.DisplayTypeCmBx);
                
                this.SearchStack.Children.Add(this.SearchTxt);
                this.SearchStack.Children.Add(this.SearchImg);
                // Full toolbar: upload button, the group filter only when files have groups,
                // status filter, optional search, date button, and the groups button only when
                // needed. The left margin column collapses to 0 when isLeftMarginRequired is
                // false.
                if (this.isOtherthanSearchRequied)
                {
                    if(!this.isLeftMarginRequired)
                    this.MainGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
                    this.MainGrid.Margin = new Thickness(0, 0, 10, 0);
                    this.AddDocumentImageStack.Children.Add(this.UploadFileRadusBtn);
                    if(this.obDocumentsLogic.isFileHasGroups)
                    this.AddDocumentImageStack.Children.Add(this.TypeFilterCmBx);
                    this.AddDocumentImageStack.Children.Add(this.StatusFilterCmBx);
                    if(this.isSerachRequired)
                    this.AddDocumentImageStack.Children.Add(this.SearchStack);
                    this.AddDocumentImageStack.Children.Add(this.FilterRadiusBtn);
                    if(this.obDocumentsLogic.isAddGroupUINeeded)
                    this.AddDocumentImageStack.Children.Add(this.GroupsRadiusBtn);
                    if(this.isUIatCenter)
                    {
                        this.AddDocumentImageStack.HorizontalAlignment = HorizontalAlignment.Center;
                        this.obDocumentsGridView.HorizontalAlignment = HorizontalAlignment.Center;
                        this.ProgressTxt.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    else
                        this.ProgressTxt.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    if (this.isLeftMarginRequired)
                        this.MainGrid.ColumnDefinitions[0].Width = new GridLength(20, GridUnitType.Pixel);
                    else
                        this.MainGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
                        if (this.isSerachRequired)
                    this.AddDocumentImageStack.Children.Add(this.SearchStack);
                    this.AddDocumentImageStack.Children.Add(this.AddImg);
                    if (this.isAddRequired)
                    {
                        if (this.obDocumentsLogic.strParentStatus == "Active" || this.obDocumentsLogic.strParentStatus == "Submitted" || this.obDocumentsLogic.strParentStatus == "Draft")
                        {
                            this.AddImg.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.AddImg.Visibility = Visibility.Collapsed;
                        }
                    }
                    if (this.isUIatCenter)
                    {
                        this.AddDocumentImageStack.HorizontalAlignment = HorizontalAlignment.Center;
                        this.obDocumentsGridView.HorizontalAlignment = HorizontalAlignment.Center;
                        this.ProgressTxt.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    else
                        this.ProgressTxt.HorizontalAlignment = HorizontalAlignment.Left;
                }
                // MainGrid, the status line and the grid view are docked to the top in that order.
                // The overlay grids are added to BaseGrid after MainDockPanel, so with equal
                // z-index they draw over the list when visible.
                this.MainGrid.Children.Add(this.AddDocumentImageStack);
                if (this.isRightPanelRequired)
                    this.MainGrid.Children.Add(this.RightMainStack);
                this.MainGrid.Children.Add(this.obActionMenu);
                DockPanel.SetDock(this.MainGrid, Dock.Top);
                DockPanel.SetDock(ProgressTxt, Dock.Top);
                DockPanel.SetDock(this.obDocumentsGridView, Dock.Top);
                this.MainDockPanel.Children.Add(this.MainGrid);
                this.MainDockPanel.Children.Add(this.ProgressTxt);
                this.MainDockPanel.Children.Add(this.obDocumentsGridView);
                this.AddNewDocumentGrid.Children.Add(this.obAdd_Document);
                this.BaseGrid.Children.Add(this.MainDockPanel);
                this.BaseGrid.Children.Add(this.AddNewDocumentGrid);
                this.BaseGrid.Children.Add(this.CameraGrid);
                this.BaseGrid.Children.Add(this.FileViewGrid);
            }
            catch (Exception ex)
            {
                // A failure here leaves the layout partly built. The message is shown only when
                // CommonStaticData.blDisplayException is set, so with the flag off the error is
                // silent.
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "");
            }
        }

        /// <summary>
        /// The compact add icon reuses the button handler with null arguments, so it toggles the
        /// add form in the same way.
        /// </summary>
        private void AddImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.AddDocumentBtn_Click(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddImg_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                this.AddImg.Opacity = 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddImg_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                this.AddImg.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows or hides both add controls together. Hiding also closes and resets an open add
        /// form, so a form cannot stay open after adding is turned off.
        /// </summary>
        public void ShowAddBtn(bool isVisible)
        {
            try
            {
                if(isVisible)
                {
                    this.UploadFileRadusBtn.Visibility = Visibility.Visible;
                    this.AddImg.Visibility = Visibility.Visible;
                }
                else
                {
                    this.UploadFileRadusBtn.Visibility = Visibility.Collapsed;
                    this.AddImg.Visibility = Visibility.Collapsed;
                    HideAddForm();
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sorts the already loaded list inside the grid view without a server call. The loaders
        /// call it with null arguments after each fetch to reapply the current choice. A null
        /// selection throws on strId and is only logged.
        /// </summary>
        private void SortCmBx_SelectionChanged(object sender, SelectionChangedEventArgs e)//#Schedule===Style
        {
            try
            {
                VisualPanelData objComboBoxData = this.SortCmBx.SelectedItem as VisualPanelData;
                this.obDocumentsGridView.SortGrid(objComboBoxData.strId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the chosen status id (live, active, draft, complete, inactive) and reloads from
        /// page 1. blTypeCal is false, so the group list is kept as it is.
        /// </summary>
        private void StatusFilterCmBx_SelectionChanged(object sender, SelectionChangedEventArgs e)//#Schedule===Style
        {
            try
            {
                VisualPanelData objComboBoxData = this.StatusFilterCmBx.SelectedItem as VisualPanelData;
                this.obDocumentsLogic.strStatusFilter = objComboBoxData.strId;
                this.DisplayDocumentOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void GroupsBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.evtDisplayGroups != null)
                    this.evtDisplayGroups(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObAdd_Document_evtShowProgress(object sender, EventArgs e)
        {
            if (this.evtProgress != null)
            {
                this.evtProgress(sender, e);
            }
        }

        /// <summary>
        /// Stores the chosen group id ("none" for all) and reloads from page 1 without rebuilding
        /// the group list. This avoids UpdatedTypeData resetting the selection the user just made.
        /// </summary>
        private void TypeFilterCmBx_SelectionChanged(object sender, SelectionChangedEventArgs e)//#Schedule===Style
        {
            try
            {
                VisualPanelData objComboBoxData = this.TypeFilterCmBx.SelectedItem as VisualPanelData;
                this.obDocumentsLogic.strTypeFilterId = objComboBoxData.strId;
                this.DisplayDocumentOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Rebuilds the group filter from obDocumentsLogic.lstTypeVD with an all-groups entry (id
        /// "none", label strGroupName) in front. For example, three groups give four items with
        /// index 0 selected. An empty or null source hides the combobox. The handler is detached so
        /// resetting the index does not refetch, and the finally block reattaches it.
        /// </summary>
        private void UpdatedTypeData()
        {
            try
            {
                TypeFilterCmBx.SelectionChanged -= TypeFilterCmBx_SelectionChanged;
                List<VisualPanelData> lstTypes = new List<VisualPanelData>();
                if (this.obDocumentsLogic.lstTypeVD != null)
                    lstTypes.AddRange(this.obDocumentsLogic.lstTypeVD);
                if (lstTypes.Count>0)
                {
                    lstTypes.Insert(0, new VisualPanelData { strId = "none", strName = this.obDocumentsLogic.strGroupName, strImagePath = CommonStaticData.strImagePath + "all.png" });
                    // Clearing ItemsSource first makes the combobox rebind even when the new list
                    // replaces a previous one.
                    this.TypeFilterCmBx.ItemsSource = null;
                    this.TypeFilterCmBx.ItemsSource = lstTypes;
                    if (!this.obDocumentsLogic.isGroupHasImage)
                        TypeFilterCmBx.DisplayMemberPath = "strName";
                    this.TypeFilterCmBx.SelectedValuePath = "strId";
                    TypeFilterCmBx.SelectedIndex = 0;
                    this.TypeFilterCmBx.Visibility = Visibility.Visible;
                }
                else
                {
                    this.TypeFilterCmBx.Visibility = Visibility.Collapsed;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                TypeFilterCmBx.SelectionChanged += TypeFilterCmBx_SelectionChanged;
            }
        }
        /// <summary>
        /// Fixed status list. The strId values are what strStatusFilter receives and sends to the
        /// server. The labels differ for two of them: "complete" shows as Archived and "inactive"
        /// as Deleted.
        /// </summary>
        private void UpdateStatusData()
        {
            try
            {
                List<VisualPanelData> lstStatus = new List<VisualPanelData>();
                lstStatus.Add(new VisualPanelData { strId = "live", strName = "Live", strImagePath = CommonStaticData.strImagePath + "live.png" });
                lstStatus.Add(new VisualPanelData { strId = "active", strName = "Active", strImagePath = CommonStaticData.strImagePath + "active.png" });
                lstStatus.Add(new VisualPanelData { strId = "draft", strName = "Draft", strImagePath = CommonStaticData.strImagePath + "drafts.png" });
                lstStatus.Add(new VisualPanelData { strId = "complete", strName = "Archived", strImagePath = CommonStaticData.strImagePath + "completes.png" });
                lstStatus.Add(new VisualPanelData { strId = "inactive", strName = "Deleted", strImagePath = CommonStaticData.strImagePath + "inactive.png" });
                this.StatusFilterCmBx.ItemsSource = lstStatus;
                this.StatusFilterCmBx.SelectedValuePath = "strId";
                this.StatusFilterCmBx.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "StatusValTb_MouseLeftButtonDown");
            }
        }
        private void StatusFilterCmBx_SelectionChanged1(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// The list order defines the index mapping used by the caller: 0 grid, 1 list, 2 file.
        /// </summary>
        private void SetDisplayTypeDataToCmbx(int intSelectedIndex)//0= Grid, 1 =List, 2 = File
        {
            try
            {

                    List<VisualPanelData> lstDisplayType = new List<VisualPanelData>();
                    lstDisplayType.Add(new VisualPanelData { strId = "grid", strName = "Grid", strImagePath = CommonStaticData.strImagePath + "grid.png" });
                    lstDisplayType.Add(new VisualPanelData { strId = "list", strName = "List", strImagePath = CommonStaticData.strImagePath + "list.png" });
                    lstDisplayType.Add(new VisualPanelData { strId = "file", strName = "File", strImagePath = CommonStaticData.strImagePath + "file.png" });
                    this.DisplayTypeCmBx.ItemsSource = lstDisplayType;
                    this.DisplayTypeCmBx.SelectedValuePath = "strId";
                    this.DisplayTypeCmBx.SelectedIndex = intSelectedIndex;
                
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
        /// Passes the chosen strId ("grid", "list" or "file") to ShowSelectionCollectionType.
        /// </summary>
        private void DisplayTypeCmBx_SelectionChanged(object sender, SelectionChangedEventArgs e)//#Schedule===Style
        {
            try
            {
                VisualPanelData objComboBoxData = (VisualPanelData)this.DisplayTypeCmBx.SelectedItem;
                this.ShowSelectionCollectionType(objComboBoxData.strId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
 
        }
        private void ObDocumentsGridView_evtUpdateColWidth(object sender, EventArgs e)
        {
            try
            {
                if(this.evtUpdateColWidth!=null)
                    this.evtUpdateColWidth(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The grid view sends the clicked document as sender. A sender that is not a document
        /// reaches ViewDocument as null.
        /// </summary>
        public void ObDocumentsGridView_evtView(object sender, EventArgs e)
        {
            try
            {
                this.ViewDocument(sender as SolreVex.CustomControl.Documents.Library.document);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A non-empty selection opens the action menu, with the count deciding which actions
        /// apply; the sender is the document whose selection changed. An empty selection recomputes
        /// the count label and restores the toolbar through DisplayVisualPanel(0).
        /// </summary>
        private void ObDocumentsGridView_evtSelection(object sender, EventArgs e)
        {
            try
            {
                if (obDocumentsGridView.lstSelectedDocument.Count > 0)
                {
                    int intCountForActionMenu = obDocumentsGridView.lstSelectedDocument.Count;
                    DisplayVisualPanel(intCountForActionMenu, (SolreVex.CustomControl.Documents.Library.document)sender);
                }
                else
                {
                    obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
                    DisplayVisualPanel(0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Shows exactly one of the three list controls, binds lstDocuments only to that one and
        /// clears the other sources. The sort controls are hidden in list mode, which uses the
        /// table grid, and shown for grid and file modes. Any tag other than "list" or "file" falls
        /// through to grid mode. The toggle icon's Tag is set to the other mode: list → "grid",
        /// grid → "list", file → "grid".
        /// </summary>
        private void ShowSelectionCollectionType(string strTag)//Grid, List, File
        {
            try
            {
                if (strTag == "list")
                {
                    this.obDocumentsGridView.DocumentsFilelstbx.ItemsSource = null;
                    this.obDocumentsGridView.Documentslstbx.ItemsSource = null;
                    this.obDocumentsGridView.Documentslstbx.Visibility = Visibility.Collapsed;
                    this.obDocumentsGridView.DocumentsTableGrid.Visibility = Visibility.Visible;
                    this.obDocumentsGridView.DocumentsFilelstbx.Visibility = Visibility.Collapsed;
                    this.SortCmBx.Visibility = Visibility.Collapsed;
                    this.SortTb.Visibility = Visibility.Collapsed;
                    this.obDocumentsGridView.Documentstbx.ItemsSource = this.obDocumentsLogic.lstDocuments;
                    obCommonFun.ChangeImage("grid.png", ListGridImg);
                    ListGridImg.Tag = "grid";
                    ListGridImg.ToolTip = "Show Grid";
                }
                else if (strTag == "file")
                {
                    this.obDocumentsGridView.Documentstbx.ItemsSource = null;
                    this.obDocumentsGridView.Documentslstbx.ItemsSource = null;
                    this.obDocumentsGridView.Documentslstbx.Visibility = Visibility.Collapsed;
                    this.obDocumentsGridView.DocumentsTableGrid.Visibility = Visibility.Collapsed;
                    this.obDocumentsGridView.DocumentsFilelstbx.Visibility = Visibility.Visible;
                    this.SortCmBx.Visibility = Visibility.Visible;
                    this.SortTb.Visibility = Visibility.Visible;
                    this.obDocumentsGridView.DocumentsFilelstbx.ItemsSource = this.obDocumentsLogic.lstDocuments;

                    obCommonFun.ChangeImage("grid.png", ListGridImg);
                    ListGridImg.Tag = "grid";
                    ListGridImg.ToolTip = "Show Grid";
                }
                else
                {
                    this.obDocumentsGridView.Documentslstbx.ItemsSource = this.obDocumentsLogic.lstDocuments;
                    this.obDocumentsGridView.Documentslstbx.Visibility = Visibility.Visible;
                    this.obDocumentsGridView.DocumentsTableGrid.Visibility = Visibility.Collapsed;
                    this.obDocumentsGridView.DocumentsFilelstbx.Visibility = Visibility.Collapsed;
                    this.obDocumentsGridView.Documentstbx.ItemsSource = null;
                    this.obDocumentsGridView.DocumentsFilelstbx.ItemsSource = null;
                    this.SortCmBx.Visibility = Visibility.Visible;
                    this.SortTb.Visibility = Visibility.Visible;
                    obCommonFun.ChangeImage("list.png", ListGridImg);
                    ListGridImg.Tag = "list";
                    ListGridImg.ToolTip = "Show List";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Switches to the mode stored in the icon's Tag. The Tag is set by the initial
        /// ShowSelectionCollectionType call during construction, so it exists before any click.
        /// </summary>
        private void ListGridImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ShowSelectionCollectionType(ListGridImg.Tag.ToString());

        }

        /// <summary>
        /// Opens a modal date range popup seeded with the current range. The popup is placed 350 px
        /// left of and 30 px below the mouse in main window coordinates. The new range is stored
        /// only on OK, then page 1 is reloaded. The button shows unpadded day/month plus a
        /// two-digit year for each end, but falls back to "Date" when either end is missing, even
        /// though a single stored end still filters the fetch.
        /// </summary>
        private void FilterBtn_Click1(object sender, RoutedEventArgs e)
        {
            try
            {
                DateFilterPopUp obPopUp = new DateFilterPopUp();
                obPopUp.strStartDateFilter = this.obDocumentsLogic.strStartDateFilter;
                obPopUp.strEndDateFilter = this.obDocumentsLogic.strEndDateFilter;
                obPopUp.UpdateData();
                obPopUp.Left = Application.Current.MainWindow.Left + Mouse.GetPosition(Application.Current.MainWindow).X - 350;
                obPopUp.Top = Application.Current.MainWindow.Top + Mouse.GetPosition(Application.Current.MainWindow).Y + 30;
                if (obPopUp.ShowDialog().Value)
                {
                    this.obDocumentsLogic.strStartDateFilter = obPopUp.strStartDateFilter;
                    this.obDocumentsLogic.strEndDateFilter = obPopUp.strEndDateFilter;
                    if(this.obDocumentsLogic.strStartDateFilter.HasValue && this.obDocumentsLogic.strEndDateFilter.HasValue)
                    {
                        this.FilterBtn.Content = this.obDocumentsLogic.strStartDateFilter.Value.Day.ToString() + "/" + this.obDocumentsLogic.strStartDateFilter.Value.Month.ToString() + "/" + this.obDocumentsLogic.strStartDateFilter.Value.ToString("yy") + " - " + this.obDocumentsLogic.strEndDateFilter.Value.Day.ToString() + "/" + this.obDocumentsLogic.strEndDateFilter.Value.Month.ToString() + "/" + this.obDocumentsLogic.strEndDateFilter.Value.ToString("yy");
                    }
                    else
                    {
                        this.FilterBtn.Content = "Date";
                    }
                    this.DisplayDocumentOfServer(0, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ClearUpperGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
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
        /// Clears both ends of the date range and the button caption. It does not reload;
        /// ResetFilters calls it as part of a wider reset.
        /// </summary>
        private void ResetDateFilter()
        {
            try
            {
                this.FilterBtn.Content = "Date";
                this.obDocumentsLogic.strStartDateFilter = null;
                this.obDocumentsLogic.strEndDateFilter = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObDocumentsGridView_evtScrollChanged(object sender, EventArgs e)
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
        /// Stop followed by Start restarts the 500 ms interval, so continuous typing keeps pushing
        /// the search back.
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
        /// Runs once per pause in typing. Placeholder text counts as empty. A fetch starts only
        /// when the text differs from the last stored search and is empty or at least three
        /// characters long. For example, typing "ab" stores it without loading, "abc" loads, and
        /// clearing the box loads the unfiltered list.
        /// </summary>
        private void SearchTextChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                SearchTextChangeTimer.Stop();
                string strText = this.SearchTxt.Text != this.SearchTxt.PlaceHolderText ?  this.SearchTxt.Text: "";
                if (strText != this.obDocumentsLogic.strSearchText)
                {
                    this.obDocumentsLogic.strSearchText = strText;
                    if(this.obDocumentsLogic.strSearchText.Length==0 || this.obDocumentsLogic.strSearchText.Length >= 3)
                        this.DisplayDocumentOfServer(0, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Clicking the search icon searches at once, skipping both the changed-text check and the
        /// three-character minimum.
        /// </summary>
        private void SearchImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.obDocumentsLogic.strSearchText = this.SearchTxt.Text != this.SearchTxt.PlaceHolderText ? this.SearchTxt.Text : "";
                this.DisplayDocumentOfServer(0, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// intRemove 1 keeps intPageNumber as it is instead of resetting it to 1. Which page is
        /// loaded next is left to obDocumentsLogic.
        /// </summary>
        private void ObDocumentsGridView_evtChangePage(object sender, EventArgs e)
        {
            this.DisplayDocumentOfServer(1, false);
        }
        /// <summary>
        /// Creates a viewer for a downloaded file. Inside the library it replaces the contents of
        /// the target grid and shows it; outside, the viewer is handed to evtViewDownloadFile's
        /// subscriber. In both cases the file is then loaded at this control's current width.
        /// </summary>
        private void ShowDocIncluded(Grid grid, string strFilePath, string strFileType, string strFileName,string strDisplayFileType)
        {
            try
            {
                DocumentViewer1 objDocumentViewer1 = new DocumentViewer1();
                objDocumentViewer1.evtCloseViewer += ObjDocumentViewer1_evtCloseViewer;
                if (!this.isViewOutsideLibrary) {
                    grid.Children.Clear();
                    grid.Children.Add(objDocumentViewer1);
                    grid.Visibility = Visibility.Visible;
                }
                else
                {
                    if(this.evtViewDownloadFile!=null)
                        this.evtViewDownloadFile(objDocumentViewer1, null);
                }
                objDocumentViewer1.ViewDocument(strFilePath, strFileType, strFileName,strDisplayFileType, this.ActualWidth);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs on the UI thread through the dispatcher, since the viewer may raise the event from
        /// another thread. It closes the in-library view or forwards to evtCloseViewer. Non-null
        /// EventArgs additionally shows a "File is downloaded." message.
        /// </summary>
        private void ObjDocumentViewer1_evtCloseViewer(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    try
                    {
                        if (!this.isViewOutsideLibrary)
                        {
                            FileViewGrid.Children.Clear();
                            FileViewGrid.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if(this.evtCloseViewer!=null)
                                this.evtCloseViewer(sender, e);
                        }
                        if (e != null)
                        {
                            MessageBox.Show("File is downloaded.", "Files");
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
        private void ObAdd_Document_evtCamera(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The sender must be a boxed Int32. A value of 1 passes the file at strPathMediaFolder +
        /// strImageName to the edit form, and any other value just closes. The camera overlay is
        /// always cleared and collapsed afterwards.
        /// </summary>
        private void ObCameraUI_evtClose(object sender, EventArgs e)
        {
            try
            {
                Int32 intCamSelection = (Int32)sender;
                if (intCamSelection == 1)
                {
                    this.obAdd_Document.obEditDocument.FileSelection(CommonStaticData.strPathMediaFolder + CommonStaticData.strImageName, CommonStaticData.strImageName);
                }
                this.CameraGrid.Children.Clear();
                this.CameraGrid.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Back from the add form reuses the toggle. The form is visible at this point, so the
        /// toggle hides and resets it.
        /// </summary>
        private void ObAdd_Document_evtBack(object sender, EventArgs e)
        {
            AddDocumentBtn_Click(null,null);
        }

        public void DocumentListGrid_Loaded1(object sender, RoutedEventArgs e)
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
        /// Picks the widest item size that still fits in 65% of the main window. It tries 4, then
        /// 3, then 2 columns, each minus 50 px, and falls back to one column. Minimums are 251, 201
        /// and 176 px. For example, a window width of 1600 gives 1040: 4 columns give 210
        /// (&lt;251), 3 columns give about 296.7, which is kept, so height ≈ 415.3. With 800 the
        /// result is 210: 3 columns give about 123.3 and 2 columns give 210.
        /// </summary>
        private void GetDocumentHeightWidth()
        {
            try
            {
                Double dbDocumentListingWidth = Application.Current.MainWindow.ActualWidth * 0.65;
                obDocumentsLogic.dbDocumentItemWidth = (dbDocumentListingWidth/4) - 50;
                if(obDocumentsLogic.dbDocumentItemWidth < 251)
                {
                    obDocumentsLogic.dbDocumentItemWidth = (dbDocumentListingWidth / 3) - 50;
                    if (obDocumentsLogic.dbDocumentItemWidth < 201)
                    {
                        obDocumentsLogic.dbDocumentItemWidth = (dbDocumentListingWidth / 2) - 50;
                        if (obDocumentsLogic.dbDocumentItemWidth < 176)
                        {
                            obDocumentsLogic.dbDocumentItemWidth = dbDocumentListingWidth  - 50;
                        }
                    }
                }
                // Items keep a fixed 1 : 1.4 width-to-height ratio, the same ratio the constructor
                // uses for an explicit width.
                obDocumentsLogic.dbDocumentItemHeight = obDocumentsLogic.dbDocumentItemWidth  * 1.4;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);

            }
        }
        /// <summary>
        /// Builds the action menu for the selection. Actions exist only when the parent status is
        /// Active or Draft. View and Edit need exactly one document. Archive and Draft need every
        /// document live and Active; Approve needs every document live and Draft. Delete is offered
        /// unless a document is queued for "Delete". For example, two live Active documents give
        /// Back, Archive, Draft, Delete, while one live Draft gives Back, View, Edit, Approve,
        /// Delete. An empty list restores the toolbar.
        /// </summary>
        private void DisplayVisualPanel(int intCount, SolreVex.CustomControl.Documents.Library.document obDocument =null)
        {
            try
            {
                List<VisualPanelData> lstData = new List<VisualPanelData>();
                if (this.obDocumentsLogic.strParentStatus == "Active" || this.obDocumentsLogic.strParentStatus == "Draft")
                {
                    if (intCount > 0)
                    {
                        lstData.Add(new VisualPanelData { strId = "Back", strName = "Back", strImagePath = CommonStaticData.strImagePath + "backarrow.png", strMessageCounter = "" });
                        bool blLive = true;
                        bool blActive = true;
                        bool blDraft = true;
                        bool isDeleted = false;
                        foreach (SolreVex.CustomControl.Documents.Library.document curDocument in this.obDocumentsGridView.lstSelectedDocument)
                        {
                            // Each flag stays true only if every selected document passes. A
                            // single non-live document removes View, Edit, Archive, Draft and
                            // Approve, leaving Back and Delete.
                            if (curDocument.queuestatus != "live")
                                blLive = false;
                            if (curDocument.datastatus != "Active")
                                blActive = false;
                            if (curDocument.datastatus != "Draft")
                                blDraft = false;
                            // One document already queued for deletion suppresses every action but
                            // Back.
                            if (curDocument.queuestatus == "Delete")
                                isDeleted = true;
                        }
                        if (!isDeleted)
                        {
                            if (blLive)
                            {
                                if (intCount == 1)
                                    lstData.Add(new VisualPanelData { strId = "View", strName = "View", strImagePath = CommonStaticData.strImagePath + "view.png", strMessageCounter = "" });
                                if (blActive)
                                {
                                    if (intCount == 1)
                                        lstData.Add(new VisualPanelData { strId = "Edit", strName = "Edit", strImagePath = CommonStaticData.strImagePath + "edit.png", strMessageCounter = "" });
                                    lstData.Add(new VisualPanelData { strId = "Complete", strName = "Archive", strImagePath = CommonStaticData.strImagePath + "complete.png", strMessageCounter = "" });
                                    lstData.Add(new VisualPanelData { strId = "Draft", strName = "Draft", strImagePath = CommonStaticData.strImagePath + "draft.png", strMessageCounter = "" });
                                }
                                else if(blDraft)
                                {
                                    if (intCount == 1)
                                        lstData.Add(new VisualPanelData { strId = "Edit", strName = "Edit", strImagePath = CommonStaticData.strImagePath + "edit.png", strMessageCounter = "" });
                                    lstData.Add(new VisualPanelData { strId = "Approve", strName = "Approve", strImagePath = CommonStaticData.strImagePath + "approve.png", strMessageCounter = "" });
                                }
                            }
                            lstData.Add(new VisualPanelData { strId = "Delete", strName = "Delete", strImagePath = CommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "" });
                        }
                    }
                }
                if (lstData.Count > 0)
                {
                    // blSelection tells the logic object that a selection mode is active. It is
                    // cleared in the else branch when the toolbar comes back.
                    obDocumentsLogic.blSelection = true;
                    this.AddDocumentImageStack.Visibility = Visibility.Collapsed;
                    this.RightMainStack.Visibility = Visibility.Collapsed;
                    this.obActionMenu.Visibility = Visibility.Visible;
                    this.obActionMenu.TheObject.Visibility = Visibility.Visible;
                    this.obActionMenu.DisplayActionMenu(lstData);
                }
                else
                {
                    obDocumentsLogic.blSelection = false;
                    this.AddDocumentImageStack.Visibility = Visibility.Visible;
                    this.RightMainStack.Visibility = Visibility.Visible;
                    this.obActionMenu.Visibility = Visibility.Collapsed;
                    this.obActionMenu.TheObject.Visibility = Visibility.Collapsed;
                    this.obActionMenu.DisplayActionMenu(lstData);
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DisplayVisualPanel");
            }
            finally
            {
                // Runs even after an exception, so the delayed DocumentListGrid_Loaded1 call
                // always follows a menu change.
                StartTimerToResetListHeight();
            }
        }
        /// <summary>
        /// Creates a new one-shot timer on each call. After 100 ms the tick handler stops it and
        /// calls DocumentListGrid_Loaded1, so that call happens after the current layout pass
        /// rather than inline.
        /// </summary>
        private void StartTimerToResetListHeight()
        {
            try
            {
                DispatcherTimer Dis = new DispatcherTimer();
                Dis.Interval = TimeSpan.FromMilliseconds(100);
                Dis.Tick += Dis_Tick1;
                Dis.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Stopping through sender stops the timer that fired, so each timer ticks only once.
        /// </summary>
        private void Dis_Tick1(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            DocumentListGrid_Loaded1(null, null);
        }

        /// <summary>
        /// The sender is the chosen VisualPanelData, and its strId selects the action. Archive,
        /// Approve, Draft and Delete ask for confirmation, then call the logic on a background
        /// thread with the grid's selected list and this dispatcher. The selection is cleared and
        /// the count refreshed back on the UI thread. The returned number is reported as the count
        /// of documents not processed. For example, 2 with strDisplayType "File" shows "2 Files are
        /// not archived".
        /// </summary>
        private void ObActionVisualPanl_evtSelected(object sender, EventArgs e)
        {
            try
            {
                VisualPanelData currentVisualPanelData = (VisualPanelData)sender;
                switch (currentVisualPanelData.strId)
                {
                    case "Back":
                        {
                            obDocumentsGridView.UnselectAllDocuments();
                        }
                        break;
                    case "Complete":
                        {
                            MessageBoxResult result = MessageBox.Show("Confirm Archive?", "Documents", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                this.ChangeProgressVisiblity(true);
                                // The worker reads obDocumentsGridView.lstSelectedDocument
                                // directly. UnselectAllDocuments is called only after the server
                                // call returns, so the selection is still in place while the call
                                // runs.
                                Thread obThread = new Thread(() =>
                                {
                                    try
                                    {
                                        Int32 intStatus = this.obDocumentsLogic.CompleteDocumentFromServer(obDocumentsGridView.lstSelectedDocument, this.Dispatcher);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            try
                                            {
                                                this.obDocumentsGridView.UnselectAllDocuments();
                                                this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
                                                if (intStatus > 0)
                                                {
                                                    string strMessage = intStatus == 1 ? " " + obDocumentsLogic.strDisplayType + " is not archived." : " " + obDocumentsLogic.strDisplayType + "s are not archived";
                                                    MessageBox.Show(intStatus + strMessage, TelleTra.CytazaStaticData.strDisplayAppName, MessageBoxButton.OK, MessageBoxImage.Information);
                                                }
                                                if (this.evtCloseView != null)
                                                    this.evtCloseView(null,null);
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
                                    finally
                                    {
                                        // Progress is hidden from the worker thread. "No files
                                        // available." is shown through the dispatcher when the
                                        // archive leaves the list empty. Approve and Draft skip
                                        // this step; Delete repeats it.
                                        ChangeProgressVisiblity(false);
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            try
                                            {
                                                this.ShowProgress("No files available.");
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.StackTrace);
                                            }
                                        }));
                                    }
                                });
                                obThread.IsBackground = true;
                                obThread.Start();
                            }
                        }
                        break;
                    case "Approve":
                        {
                            MessageBoxResult result = MessageBox.Show("Confirm Approve?", "Documents", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                this.ChangeProgressVisiblity(true);
                                Thread obThread = new Thread(() =>
                                {
                                    try
                                    {
                                        Int32 intStatus = this.obDocumentsLogic.ApproveDocumentFromServer(obDocumentsGridView.lstSelectedDocument, this.Dispatcher);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            try
                                            {
                                                this.obDocumentsGridView.UnselectAllDocuments();
                                                this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
                                                if (intStatus > 0)
                                                {
                                                    string strMessage = intStatus == 1 ? " " + obDocumentsLogic.strDisplayType + " is not approved." : " " + obDocumentsLogic.strDisplayType + "s are not approved";
                                                    MessageBox.Show(intStatus + strMessage, TelleTra.CytazaStaticData.strDisplayAppName, MessageBoxButton.OK, MessageBoxImage.Information);
                                                }
                                                if (this.evtCloseView != null)
                                                    this.evtCloseView(null, null);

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
                                    finally
                                    {
                                        ChangeProgressVisiblity(false);
                                    }
                                });
                                obThread.IsBackground = true;
                                obThread.Start();
                            }
                        }
                        break;
                    case "Draft":
                        {
                            MessageBoxResult result = MessageBox.Show("Confirm Draft?", "Documents", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                this.ChangeProgressVisiblity(true);
                                Thread obThread = new Thread(() =>
                                {
                                    try
                                    {
                                        Int32 intStatus = this.obDocumentsLogic.DraftDocumentFromServer(obDocumentsGridView.lstSelectedDocument, this.Dispatcher);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            try
                                            {
                                                this.obDocumentsGridView.UnselectAllDocuments();
                                                this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
                                                if (intStatus > 0)
                                                {
                                                    string strMessage = intStatus == 1 ? " " + obDocumentsLogic.strDisplayType + " is not drafted." : " " + obDocumentsLogic.strDisplayType + "s are not drafted";
                                                    MessageBox.Show(intStatus + strMessage, TelleTra.CytazaStaticData.strDisplayAppName, MessageBoxButton.OK, MessageBoxImage.Information);
                                                }
                                                if (this.evtCloseView != null)
                                                    this.evtCloseView(null, null);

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
                                    finally
                                    {
                                        ChangeProgressVisiblity(false);
                                    }
                                });
                                obThread.IsBackground = true;
                                obThread.Start();
                            }
                        }
                        break;

                    case "Delete":
                        {
                            MessageBoxResult result = MessageBox.Show("Confirm Delete?", "Documents", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                this.ChangeProgressVisiblity(true);
                                Thread obThread = new Thread(() =>
                                {
                                    try
                                    {
                                        Int32 intStatus= this.obDocumentsLogic.DeleteDocumentLogic(obDocumentsGridView.lstSelectedDocument, this.Dispatcher);
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            try
                                            {
                                                this.obDocumentsGridView.UnselectAllDocuments();
                                                this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
                                                if (intStatus > 0)
                                                {
                                                    string strMessage = intStatus == 1 ? " " + obDocumentsLogic.strDisplayType + " is not deleted." : " " + obDocumentsLogic.strDisplayType + "s are not deleted";
                                                    MessageBox.Show(intStatus+ strMessage, TelleTra.CytazaStaticData.strDisplayAppName, MessageBoxButton.OK, MessageBoxImage.Information);
                                                }
                                                if (this.evtCloseView != null)
                                                    this.evtCloseView(null, null);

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
                                    finally
                                    {
                                        this.ChangeProgressVisiblity(false);
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            try
                                            {
                                                this.ShowProgress("No files available.");
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.StackTrace);
                                            }
                                        }));
                                    }
                                });
                                obThread.IsBackground = true;
                                obThread.Start();
                            }
                        }
                        break;
                    case "View":
                        {
                            // Index 0 is valid here because the menu offers View and Edit only
                            // when exactly one document is selected.
                            this.ViewDocument(obDocumentsGridView.lstSelectedDocument[0]);
                            this.obDocumentsGridView.UnselectAllDocuments();
                        }
                        break;
                    case "Edit":
                        {
                            // The true flag makes ViewDocument raise evtView with non-null
                            // EventArgs, which marks the request as an edit.
                            this.ViewDocument(obDocumentsGridView.lstSelectedDocument[0],true);
                            this.obDocumentsGridView.UnselectAllDocuments();
                        }
                        break;

                    default:
                        {

                        }
                        break;
                }
                // Runs on the UI thread right after the switch. For the threaded actions this
                // means the toolbar returns before the server call has finished.
                this.DisplayVisualPanel(0);
                this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObActionVisualPanl_evtSelected");
            }
        }
        /// <summary>
        /// The add form submits the new document as sender. It is marked with queueoperation "add"
        /// and added with blAddQueue and blAddOperation both true. The count label and the
        /// empty-list message are then refreshed.
        /// </summary>
        private void ObEditDocument_evtSubmit(object sender, EventArgs e)
        {
            try
            {
                SolreVex.CustomControl.Documents.Library.document objCurDocument = (SolreVex.CustomControl.Documents.Library.document)sender;
                objCurDocument.queueoperation = "add";
                this.AddDocumentInDisplayList(objCurDocument, true, true);
                this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        this.ShowProgress("No files available.");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ObEditDocument_evtSubmit");
            }

        }

        /// <summary>
        /// Loads the document list on a background thread using the filters stored in
        /// obDocumentsLogic. intRemove 0 resets to page 1; any other value keeps the current page.
        /// blTypeCal asks for group data, and only when files have groups. Unset dates are sent as
        /// empty strings; set dates use yyyy-MM-dd. The static lock makes concurrent loads run one
        /// after another.
        /// </summary>
        public void DisplayDocumentOfServer(int intRemove, bool blTypeCal)
        {
            try
            {
                if (intRemove == 0)
                    this.obDocumentsLogic.intPageNumber = 1;
                ProgressTxt.Text = "Loading..";
                this.ProgressTxt.Visibility = Visibility.Visible; 
                this.ChangeProgressVisiblity(true);
                Thread obThread = new Thread(() =>
                {
                    Monitor.Enter(objLockList);
                    try
                    {
                        // Direct path: the logic fetches with the session id and an internet value
                        // from CommonFunction. Then, on the UI thread, the count is updated, the
                        // current sort reapplied and the group list rebuilt when requested.
                        if (!this.isCalApiUsingAssitant)
                        {
                            int intInternetActionVal = obCommonFun.GetInternetValue();
                            obDocumentsLogic.GetDocumentsListFromServer(obDocumentsLogic.strSessionId, obDocumentsLogic.strTypeFilterId, obDocumentsLogic.strSearchText, intInternetActionVal, obDocumentsLogic.strStatusFilter, obDocumentsLogic.strStartDateFilter.HasValue ? obDocumentsLogic.strStartDateFilter.Value.ToString("yyyy-MM-dd") : "", obDocumentsLogic.strEndDateFilter.HasValue ? obDocumentsLogic.strEndDateFilter.Value.ToString("yyyy-MM-dd") : "", this.Dispatcher, obDocumentsLogic.dbDocumentItemWidth, blTypeCal ? this.obDocumentsLogic.isFileHasGroups : false);
                            if (obDocumentsLogic.lstDocuments != null)
                            {
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                               {
                                   try
                                   {
                                       this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
                                       this.SortCmBx_SelectionChanged(null, null);
                                       if (blTypeCal ? this.obDocumentsLogic.isFileHasGroups : false)
                                           UpdatedTypeData();
                                   }
                                   catch (Exception ex)
                                   {
                                       Console.WriteLine(ex.StackTrace);
                                   }
                               }));
                            }
                        }
                        else
                        {
                            // Assistant path: this only sends the request. The results arrive
                            // later through HandleResponse, which performs the count, sort and
                            // group updates itself. For that reason the empty-list message is
                            // skipped in the finally block for this path.
                            this.obDocumentsLogic.GetDocumentsListFromServerUsingAssistant(obDocumentsLogic.strTypeFilterId, obDocumentsLogic.strSearchText, obDocumentsLogic.strStatusFilter, obDocumentsLogic.strStartDateFilter.HasValue ? obDocumentsLogic.strStartDateFilter.Value.ToString("yyyy-MM-dd") : "", obDocumentsLogic.strEndDateFilter.HasValue ? obDocumentsLogic.strEndDateFilter.Value.ToString("yyyy-MM-dd") : "", this.Dispatcher, obDocumentsLogic.dbDocumentItemWidth, blTypeCal ? this.obDocumentsLogic.isFileHasGroups : false);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Runs on the worker thread after every attempt, failed ones included,
                        // with the boxed blTypeCal as sender.
                        if (this.evtDisplayDocumentList != null)
                        {
                            this.evtDisplayDocumentList(blTypeCal, null);
                        }
                        this.ChangeProgressVisiblity(false);
                        if (!this.isCalApiUsingAssitant)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    this.ShowProgress("No files available.");
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                        }
                        // Releasing the lock in the finally block lets a queued load start even
                        // when this one threw.
                        Monitor.Exit(objLockList);
                    }
                });
                obThread.IsBackground = true;
                obThread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Any loaded document hides the status line. A null or empty list shows the given message
        /// instead, for example "No files available." after a load.
        /// </summary>
        public void ShowProgress(string strMessage)
        {
            try
            {
                if (this.obDocumentsLogic.lstDocuments != null && this.obDocumentsLogic.lstDocuments.Count > 0)
                    this.ProgressTxt.Visibility = Visibility.Collapsed; 
                else
                {
                    this.ProgressTxt.Text = strMessage;
                    this.ProgressTxt.Visibility = Visibility.Visible; ;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Receives the assistant's reply to a fetch started by DisplayDocumentOfServer. The logic
        /// parses strResult into lstDocuments. On the UI thread the count is updated, the sort
        /// reapplied and the group list rebuilt. blTypeCal is read back from the request's
        /// "blTypeCal" parameter, compared without regard to case against "true". The empty-list
        /// message is always refreshed at the end.
        /// </summary>
        public void HandleResponse(string strResult, AssistantData obAssistantData)
        {
            try
            {
                this.obDocumentsLogic.HandleResponse(strResult, obDocumentsLogic.dbDocumentItemWidth, this.Dispatcher);
                if (this.obDocumentsLogic.lstDocuments != null)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        try
                        {
                            bool blTypeCal = obAssistantData.nonParameters["blTypeCal"].ToLower() == "true";
                            this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);
                            this.SortCmBx_SelectionChanged(null, null);
                            // The expression is true only when blTypeCal is true and the files
                            // have groups, the same test the direct path uses.
                            if (blTypeCal ? this.obDocumentsLogic.isFileHasGroups : blTypeCal)
                                UpdatedTypeData();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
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
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        this.ShowProgress("No files available.");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
        }
        /// <summary>
        /// Two ways to show busy state. Without isInViewProgress, evtProgress is raised with a
        /// boxed bool on whatever thread called, often a worker, so subscribers must marshal. With
        /// it, the DisableGrid overlay is toggled through Dispatcher.Invoke, which works from any
        /// thread.
        /// </summary>
        private void ChangeProgressVisiblity(bool blVisiblity)
        {
            try
            {
                if (!this.isInViewProgress)
                {
                    if (this.evtProgress != null)
                        this.evtProgress(blVisiblity, null);
                }
                else
                {
                    if (blVisiblity)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            try
                            {
                                this.DisableGrid.Visibility = Visibility.Visible;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            try
                            {
                                this.DisableGrid.Visibility = Visibility.Collapsed;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }));
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Newly added documents take the current item width and the yellow background and border,
        /// which mark them apart from loaded items. The logic object then inserts the document,
        /// queues it when asked, and updates the count label.
        /// </summary>
        private void AddDocumentInDisplayList(SolreVex.CustomControl.Documents.Library.document obDocumentData, bool blAddQueue = false, bool blAddOperation = true)
        {
            try
            {
                obDocumentData.dbDocumentItemWidth = this.obDocumentsLogic.dbDocumentItemWidth;
                obDocumentData.scbBackground = BramevelDocsStyleLibrary.Instance().scbBGColorYellow;
                obDocumentData.scbBorder = BramevelDocsStyleLibrary.Instance().scbBdrColorYellow;
                obDocumentsLogic.AddDocumentinList(obDocumentData, blAddQueue, blAddOperation, DocumentCountTxt);
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "AddDocumentInDisplayList");
            }
        }

        /// <summary>
        /// Downloads the document on a worker thread and opens it in FileViewGrid, or hands the
        /// viewer out when viewing is outside the library. Only documents with queuestatus "live"
        /// are downloaded; others do nothing beyond toggling progress. Success needs status "Done"
        /// and a non-empty path to an existing file; any other result shows "Error in file
        /// download.".
        /// </summary>
        private void ObDocumentDt_evtDownload(object sender, EventArgs e)
        {
            try
            {
                SolreVex.CustomControl.Documents.Library.document objDocumentData = (SolreVex.CustomControl.Documents.Library.document)sender;
                this.ChangeProgressVisiblity(true);
                Thread obThread = new Thread(() =>
                {
                    try
                    {
                        if (objDocumentData.queuestatus == "live")
                        {
                            Dictionary<String, String> dicResult = this.obDocumentsLogic.DownloadDoc(objDocumentData.id, objDocumentData.filename, objDocumentData.filetype, objDocumentData.filesize, false);
                            if (dicResult != null && dicResult["status"] == "Done")
                            {
                                if (dicResult["path"].Length > 0 && File.Exists(dicResult["path"]))
                                {
                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                    {
                                        try
                                        {
                                            ShowDocIncluded(FileViewGrid, dicResult["path"], objDocumentData.filetype, objDocumentData.filename, objDocumentData.groupname);
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }));
                                }
                                else
                                {
                                    MessageBox.Show("Error in file download.", "Files", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Error in file download.", "Files", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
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
                obThread.IsBackground = true;
                obThread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// With isFileDetailsAllow, fetches the full record by id on a worker thread and raises
        /// evtView on the UI thread; nothing is raised when the lookup returns null. Progress here
        /// goes through evtProgress directly, never through the DisableGrid overlay. Without
        /// isFileDetailsAllow, the document is downloaded and shown instead.
        /// </summary>
        private void ViewDocument(SolreVex.CustomControl.Documents.Library.document obDocument,bool blEdit = false)
        {
            try
            {
                if (this.isFileDetailsAllow)
                {
                    if (this.evtProgress != null)
                    {
                        this.evtProgress(true, null);
                    }
                    Thread obThread = new Thread(() =>
                    {
                        try
                        {
                            SolreVex.CustomControl.Documents.Library.document obDocData = this.obDocumentsLogic.GetSelectedDocument(obDocument.id);
                            if (obDocData != null)
                            {
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    try
                                    {
                                        if (this.evtView != null)
                                        {
                                            this.evtView(obDocData, blEdit ? new EventArgs() : null);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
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
                            if (this.evtProgress != null)
                            {
                                this.evtProgress(false, null);
                            }

                        }
                    });
                    obThread.IsBackground = true;
                    obThread.Start();
                }
                else
                {
                    this.ObDocumentDt_evtDownload(obDocument, null);
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "ViewDocument");
            }
        }

        /// <summary>
        /// Toggles the add form. Opening resets it using the logic's isNeedToRefreshGroup flag, so
        /// group data can be reloaded; closing goes through HideAddForm, which resets it with
        /// false.
        /// </summary>
        private void AddDocumentBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.AddNewDocumentGrid.Visibility != Visibility.Visible)
                {
                    this.AddNewDocumentGrid.Visibility = Visibility.Visible;
                    this.obAdd_Document.obEditDocument.BaseGrid.Visibility = Visibility.Visible;
                    this.obAdd_Document.obEditDocument.ResetDocument(obDocumentsLogic.isNeedToRefreshGroup);
                }
                else
                {
                    HideAddForm();
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "AddDocumentBtn_Click");
            }

        }
        /// <summary>
        /// Collapses both the overlay and the edit form's own grid, then resets the form, so the
        /// next open starts empty.
        /// </summary>
        private void HideAddForm()
        {
            try
            {
                this.AddNewDocumentGrid.Visibility = Visibility.Collapsed;
                this.obAdd_Document.obEditDocument.BaseGrid.Visibility = Visibility.Collapsed;
                this.obAdd_Document.obEditDocument.ResetDocument(false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills the title and the add button label from the logic's display texts. A count label
        /// with a Tag (the locally created one) gets "No " plus the singular text; for example,
        /// "Document" gives "No Document". A caller-supplied label without a Tag gets the plural
        /// text.
        /// </summary>
        private void UpdateAllText()
        {
            try
            {
                this.TitleTxt.Text = this.obDocumentsLogic.strPluralDisplayText;//DisplayText
                this.AddDocumentBtn.Content = this.isOtherthanSearchRequied ? obDocumentsLogic.strFileADDUpload + obDocumentsLogic.strDisplayType : "+";
                this.DocumentCountTxt.Text = this.DocumentCountTxt.Tag != null ? "No " + this.obDocumentsLogic.strSingularDisplayText : this.obDocumentsLogic.strPluralDisplayText;
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateAllText");
            }
        }
        
        private void UpdateStyleDocumentList()
        {
            try
            {
                BramevelDocsStyleLibrary obLibrary = BramevelDocsStyleLibrary.Instance();
                this.AddDocumentBtn.Background = obLibrary.scbAppColor;
                this.AddDocumentBtn.BorderBrush = obLibrary.scbAppColor;
                this.AddDocumentBtn.BorderThickness = obLibrary.BdThickness1;
                this.AddDocumentBtn.FontFamily = obLibrary.ffApp;
                this.AddDocumentBtn.FontWeight = obLibrary.fwBold;
                this.AddDocumentBtn.FontSize = obLibrary.dbContentFontSize;
                this.AddDocumentBtn.Foreground = obLibrary.scbAppSecondColor;
                
                this.TitleTxt.FontFamily = obLibrary.ffApp;
                this.TitleTxt.FontWeight = obLibrary.fwBold;
                this.TitleTxt.FontSize = obLibrary.dbTitleFontSize;
                this.TitleTxt.Foreground = obLibrary.scbTitleTextColor;
                // A caller-supplied count label without a Tag keeps its own font and colour; only
                // the locally created label is restyled.
                if (this.DocumentCountTxt.Tag != null)//If not 0
                {
                    this.DocumentCountTxt.FontFamily = obLibrary.ffApp;
                    this.DocumentCountTxt.FontWeight = obLibrary.fwNormal;
                    this.DocumentCountTxt.FontSize = obLibrary.dbMetaFontSize;
                    this.DocumentCountTxt.Foreground = obLibrary.scbTextColor;
                }
                this.TypeFilterCmBx.FontFamily = obLibrary.ffApp;
                this.TypeFilterCmBx.FontWeight = obLibrary.fwBold;
                this.TypeFilterCmBx.FontSize = obLibrary.dbContentFontSize;
                this.TypeFilterCmBx.Foreground = obLibrary.scbTextColor;

                this.StatusFilterCmBx.FontFamily = obLibrary.ffApp;
                this.StatusFilterCmBx.FontWeight = obLibrary.fwBold;
                this.StatusFilterCmBx.FontSize = obLibrary.dbContentFontSize;
                this.StatusFilterCmBx.Foreground = obLibrary.scbTextColor;

                this.ProgressTxt.FontFamily = obLibrary.ffApp;
                this.ProgressTxt.FontWeight = obLibrary.fwBold;
                this.ProgressTxt.FontSize = obLibrary.dbHeadingFontSize;
                this.ProgressTxt.Foreground = obLibrary.scbGray;
                this.FilterBtn.FontFamily = obLibrary.ffApp;
                this.FilterBtn.FontWeight = obLibrary.fwBold;
                this.FilterBtn.FontSize = obLibrary.dbContentFontSize;
                this.FilterBtn.Foreground = obLibrary.scbTextColor;
                this.SortCmBx.FontFamily = obLibrary.ffApp;
                this.SortCmBx.FontWeight = obLibrary.fwBold;
                this.SortCmBx.FontSize = obLibrary.dbContentFontSize;
                this.SortCmBx.Foreground = obLibrary.scbTextColor;
                this.SortTb.FontFamily = obLibrary.ffApp;
                this.SortTb.FontWeight = obLibrary.fwBold;
                this.SortTb.FontSize = obLibrary.dbContentFontSize;
                this.SortTb.Foreground = obLibrary.scbTextColor;
                this.GroupsBtn.FontFamily = obLibrary.ffApp;
                this.GroupsBtn.FontWeight = obLibrary.fwBold;
                this.GroupsBtn.FontSize = obLibrary.dbContentFontSize;
                this.GroupsBtn.Foreground = obLibrary.scbTextColor;
                this.DisplayTypeCmBx.FontFamily = obLibrary.ffApp;
                this.DisplayTypeCmBx.FontWeight = obLibrary.fwBold;
                this.DisplayTypeCmBx.FontSize = obLibrary.dbContentFontSize;
                this.DisplayTypeCmBx.Foreground = obLibrary.scbTextColor;
                this.SearchTxt.FontFamily = obLibrary.ffApp;
                this.SearchTxt.FontWeight = obLibrary.fwNormal;
                this.SearchTxt.FontSize = obLibrary.dbContentFontSize;
                this.SearchTxt.Foreground = obLibrary.scbTextColor;
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateStyleDocumentList");
            }
        }

        /// <summary>
        /// Public refresh of the count label from the current lstDocuments size. A null list throws
        /// and is only logged.
        /// </summary>
        public void UpdateDocumentCount()
        {
            try
            {
                this.obDocumentsLogic.UpdateDocumentCount(this.DocumentCountTxt, this.obDocumentsLogic.lstDocuments.Count);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
