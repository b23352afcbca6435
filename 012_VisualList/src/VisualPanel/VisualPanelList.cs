/*
 * Shows a list of VisualPanelData records as clickable tiles in a WPF list box, with an optional
 * search and add bar, a close button, a filter strip, a left pop-up menu and right-click menus.
 * DisplayVisualPanel is the entry point: it stores every setting in fields, configures the header
 * and selection mode, and builds the tiles. Search, filter clicks and menu clicks later rebuild
 * the tiles through DisplayItems and AddItem using those stored fields, so DisplayVisualPanel must
 * run first. Each tile is a Grid holding a VisualPanelItem plus a transparent overlap Grid that
 * takes the mouse events; the overlap's Tag holds the VisualPanelItem and the item's Tag holds the
 * VisualPanelData. User actions leave the control through the public events. Almost every method
 * catches any exception and writes its stack trace to the console instead of passing it on.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;

namespace VisualPanel
{
    public partial class VisualPanelList : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Held by reference from DisplayVisualPanel, not copied. Search and filter read it as the
        /// source of truth and never add or remove entries, so clearing a search or picking the
        /// "all" filter restores the full set.
        /// </summary>
        private List<VisualPanelData> lstMainVisualPanelData; //list of list items
        /// <summary>
        /// Working subset shown in the list box, rebuilt by each search or filter click from the
        /// main list. It holds the same object references as the main list. The panel's own context
        /// menu disables its entries whenever this list is empty.
        /// </summary>
        private List<VisualPanelData> lstDisplayVisualPanelData; //list of list items to be displayed
        /// <summary>
        /// Candidate entries for the left pop-up menu; each entry's strType is a comma-separated
        /// list of item types, or contains "all" to match any type.
        /// </summary>
        private List<VisualPanelData> lstMainMenu;  //left menu list
        /// <summary>
        /// Tile grid highlighted by a click in internal-menu mode; ResetSelectedGrid restores its
        /// look and sets this back to null.
        /// </summary>
        private Grid SelectedGrid = null; //currently selected item
        /// <summary>
        /// Replaced on every DisplayVisualPanel call and set as the list box DataContext, so
        /// bindings read scroll visibility, orientation and item-host settings from it.
        /// </summary>
        private BindVisualPanelProperty obBindVisualPanelProperty;
        /// <summary>
        /// Entry texts for each tile's own right-click menu; passed to every AddItem call so
        /// rebuilt tiles get the same menu.
        /// </summary>
        private List<string> lstItemContextMenu;
        private bool blSelection = false;
        /// <summary>
        /// These flags, together with the sizes, font, brushes and lengths below, cache
        /// DisplayVisualPanel's arguments so that search and filter rebuilds call DisplayItems with
        /// the same look as the first build.
        /// </summary>
        private bool blMainToolTip = true;
        private bool blTxtBackground = false;
        private bool blMetaDisplay = false;
        private bool blInternalMenu = false;
        private bool blAnyPlaceSearch = false;
        private bool blMultiSelection = false;
        private bool blShowSelection = false;
        private string strSearchPlaceHolderText;
        private string strAddPlaceHolderText;
        private bool blSearchOption;
        private bool blAddOption;
        private bool blDoubleClick;
        private bool blVerticalDisplay;
        private bool blGlobRightMenu;
        private bool blTextChangeSearch;
        private double dbItemWidth;
        private double dbImageSize;
        private double dbfontTextSize;
        private double dbFontCountSize;
        private double dbTextHeight;
        private double dbItemMargin;
        private double dbExtraTextHeight;
        private FontFamily ffItem;
        private SolidColorBrush scbItemTextColor;
        /// <summary>
        /// Border brush shown on hover and on list box selection; it stays null until
        /// DisplayVisualPanel assigns it.
        /// </summary>
        public SolidColorBrush scbItemBorder;
        public SolidColorBrush scbItemBorderTransparent;
        public SolidColorBrush scbMetaColor;
        /// <summary>
        /// Background painted on a tile selected in internal-menu mode, drawn at 0.7 opacity.
        /// </summary>
        public SolidColorBrush scbSelected;
        private Thickness thItemBorder;
        private int intTextLength;
        private int intExtraTextCount;
        /// <summary>
        /// Last normalized search text actually run. It starts empty, so a search with an empty box
        /// right after setup skips the rebuild because nothing changed.
        /// </summary>
        private string strLastSearchText = "";
        /// <summary>
        /// Pack URI prefix for the Images folder compiled into the executing assembly; public so
        /// the host can read or replace it.
        /// </summary>
        public string strImagePath = "pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/";//default location
        /// <summary>
        /// Static, so one value is shared by every instance. ContextMenu1_Opened reads it each time
        /// a tile menu opens and disables all entries when it is 0.
        /// </summary>
        public static int intVisualPanelInternet = 1;

        //events
        public event EventHandler<ItemContextMenuArgs> evtItemContextMenu;
        /// <summary>
        /// Apart from evtItemContextMenu, these events pass their payload as the sender argument
        /// (the clicked VisualPanelData, the add text or a menu header) and null as the EventArgs;
        /// evtClose passes null for both.
        /// </summary>
        public event EventHandler evtSelected;
        public event EventHandler evtInnerMenu;
        public event EventHandler evtDoubleClick;
        public event EventHandler evtAdd;
        public event EventHandler evtRightClick;
        public event EventHandler evtClose;
        public event EventHandler evtParentContextMenu;
        public event EventHandler evtPlay; 

        /// <summary>
        /// Only the brushes that don't depend on DisplayVisualPanel's arguments are created here;
        /// scbItemBorder stays null until DisplayVisualPanel runs.
        /// </summary>
        public VisualPanelList()
        {
            InitializeComponent();

            //initialize brushes
            scbItemBorderTransparent = new SolidColorBrush(Colors.Transparent);
            scbSelected = new SolidColorBrush(Colors.Gray);
        }

        /// <summary>
        /// Raised from the close image, which DisplayVisualPanel shows only when blClose is true.
        /// </summary>
        private void Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (evtClose != null)
                {
                    evtClose(null, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies every setting, rebuilds the header, selection handling and context menu, then
        /// replaces the tiles and the filter strip. It can be called again to show a new data set;
        /// the display list and binding object are recreated each time. Fields are assigned before
        /// DisplayItems runs because later rebuilds read them back.
        /// </summary>
        public void DisplayVisualPanel( SolidColorBrush scbTextColor, List<VisualPanelData> visualPanelDataList, SolidColorBrush scbBorder, SolidColorBrush scbBackground, SolidColorBrush scbLocItemBd, Thickness thLocItemBorder, Thickness thBorder, FontFamily fontFamily, double fontTextSize, double fontCountSize, double fontSearchAddDataSize,
                                        double itemWidth, double imageSize, int textLength, double textHeight, double itemMargin, double listHeight, bool blHorizontalScroll, bool blMultiSelection, bool blSearch, bool blAdd, string searchPlaceHolderText, string addPlaceHolderText,
                                        bool blVertical = false, bool blTool = true, bool blAnySearch = true, int intExtraText = 0, double dbExtraHeight = 0, bool txtBackground = false, bool txtMeta = false, bool doubleClick = false, bool internalMenu = false, SolidColorBrush scbMeta = null,
                                        SolidColorBrush scbMenuBorder = null, SolidColorBrush scbFilterFont = null, List<VisualPanelData> lstFilterlist = null, List<VisualPanelData> lstMenu = null, bool blRightMenu = false, bool blLocTextChangeSearch = true,
                                        bool blClose = false, bool blShowSelection = false, List<string> lstLocParentContextMenu = null, List<string> lstLocItemContextMenu = null, List<string> lstLocPerentGroupContextMenu = null)
        {
            try
            {
                scbItemBorder = scbLocItemBd;
                scbItemTextColor = scbTextColor;
                thItemBorder = thLocItemBorder;
                VisualPanelBdr.BorderBrush = scbBorder;
                VisualPanelBdr.BorderThickness = thBorder;
                lstItemContextMenu = lstLocItemContextMenu;

                if (scbMenuBorder != null) InnerMenuBd.BorderBrush = scbMenuBorder;

                BaseGrid.Background = scbBackground;

                this.blShowSelection = blShowSelection;
                // Fixes the first row of BaseGrid to the requested list height in
                // device-independent units.
                BaseGrid.RowDefinitions[0].Height = new GridLength(listHeight);

                // Removing the handler before adding it keeps exactly one subscription even when
                // DisplayVisualPanel is called repeatedly. In single mode without blShowSelection
                // the handler stays off, so selection paints no border and tiles use hover borders
                // from AddItem instead.
                if (!blMultiSelection)
                {
                    //single selection
                    VisualPanellstbx.SelectionMode = SelectionMode.Single;

                    if (blShowSelection)
                    {
                        try
                        {
                            VisualPanellstbx.SelectionChanged -= VisualPanellstbx_SelectionChanged;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        VisualPanellstbx.SelectionChanged += VisualPanellstbx_SelectionChanged;
                    }
                    else
                    {
                        try
                        {
                            VisualPanellstbx.SelectionChanged -= VisualPanellstbx_SelectionChanged;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                }
                else
                {
                    //multiple selection
                    VisualPanellstbx.SelectionMode = SelectionMode.Multiple;

                    // Multiple selection always keeps the SelectionChanged handler, because
                    // AddItem attaches no mouse handlers in this mode and borders come only from
                    // selection.
                    try
                    {
                        VisualPanellstbx.SelectionChanged -= VisualPanellstbx_SelectionChanged;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    VisualPanellstbx.SelectionChanged += VisualPanellstbx_SelectionChanged;
                }

                strSearchPlaceHolderText = searchPlaceHolderText;
                strAddPlaceHolderText = addPlaceHolderText;
                blSearchOption = blSearch;
                blAddOption = blAdd;
                blVerticalDisplay = blVertical;

                SearchTxt.FontFamily = fontFamily;
                SearchTxt.FontSize = fontSearchAddDataSize;
                AddTxt.FontFamily = fontFamily;
                AddTxt.FontSize = fontSearchAddDataSize;

                dbItemWidth = itemWidth;
                dbImageSize = imageSize;
                dbfontTextSize = fontTextSize;
                dbFontCountSize = fontCountSize;
                dbTextHeight = textHeight;
                dbItemMargin = itemMargin;
                dbExtraTextHeight = dbExtraHeight;
                blTextChangeSearch = blLocTextChangeSearch;

                ffItem = fontFamily;
                intTextLength = textLength;
                intExtraTextCount = intExtraText;

                blMainToolTip = blTool;
                blTxtBackground = txtBackground;
                blMetaDisplay = txtMeta;
                blDoubleClick = doubleClick;
                blInternalMenu = internalMenu;
                blAnyPlaceSearch = blAnySearch;
                blGlobRightMenu = blRightMenu;
                this.blMultiSelection = blMultiSelection;

                scbMetaColor = scbMeta;
                lstMainMenu = lstMenu;

                //search and text
                SearchAddGrid.Visibility = Visibility.Hidden;
                SearchTxt.Text = "";
                AddTxt.Visibility = Visibility.Hidden;

                //right click on visualpanel
                this.ContextMenu = MakeContextMenuForVisualPanel(lstLocParentContextMenu, lstLocPerentGroupContextMenu);

                //if search control enabled
                if (blSearch)
                {
                    // The header row is 40 high whenever search, add or close is enabled. The
                    // close step runs last and can raise it again, so search off, add off, close
                    // on still gives 40.
                    MainGrid.RowDefinitions[0].Height = new GridLength(40);
                    SearchAddGrid.Visibility = Visibility.Visible;
                    SearchTxt.PlaceHolderText = strSearchPlaceHolderText;
                    SearchBd.Visibility = Visibility.Visible;
                    SearchImg.Visibility = Visibility.Visible;
                    // Live search is re-subscribed the same remove-then-add way; with
                    // blLocTextChangeSearch false the user must click the search image to run a
                    // search.
                    if (blLocTextChangeSearch)
                    {
                        try
                        {
                            SearchTxt.TextChanged -= SearchTxt_TextChanged;
                        }
                        catch (Exception)
                        {
                        }
                        SearchTxt.TextChanged += SearchTxt_TextChanged;
                    }
                }
                else
                {
                    SearchBd.Visibility = Visibility.Hidden;
                    SearchImg.Visibility = Visibility.Hidden;
                    MainGrid.RowDefinitions[0].Height = new GridLength(0);
                }

                //if add control enabled
                if (blAdd)
                {
                    SearchAddGrid.Visibility = Visibility.Visible;
                    AddTxt.Text = "";
                    AddTxt.PlaceHolderText = strAddPlaceHolderText;
                    AddImg.Visibility = Visibility.Visible;
                    // Column 2 holds the add image. With search also enabled, AddTxt stays hidden
                    // until the add image is clicked, since both share the same header space.
                    SearchAddGrid.ColumnDefinitions[2].Width = new GridLength(34);

                    if (!blSearch)
                    {
                        MainGrid.RowDefinitions[0].Height = new GridLength(40);
                        AddTxt.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    AddImg.Visibility = Visibility.Hidden;
                    SearchAddGrid.ColumnDefinitions[2].Width = new GridLength(0);
                }

                if (blClose)
                {
                    MainGrid.RowDefinitions[0].Height = new GridLength(40);
                    CloseImg.Visibility = Visibility.Visible;
                    // Column 1 holds the close image; a width of 0 removes it from the layout.
                    SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(34);
                }
                else
                {
                    CloseImg.Visibility =Visibility.Hidden;
                    SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(0);
                }

                // The main list is kept by reference while the display list is a fresh list of the
                // same objects, so filtering never alters the caller's list.
                lstMainVisualPanelData = visualPanelDataList;
                lstDisplayVisualPanelData = new List<VisualPanelData>();
                //add all items in main list to dispay list
                lstDisplayVisualPanelData.AddRange(lstMainVisualPanelData);
                obBindVisualPanelProperty = new BindVisualPanelProperty();

                //display wrappanel orientation
                if (!blHorizontalScroll)
                {
                    obBindVisualPanelProperty.intHorizontalScrollVisiblity = 0;
                    obBindVisualPanelProperty.intVerticalScrollVisiblity = 1;
                    obBindVisualPanelProperty.intWrapPanelOrientation = 1;
                    obBindVisualPanelProperty.blIsItemHost = true;
                }
                else
                {
                    obBindVisualPanelProperty.intHorizontalScrollVisiblity = 1;
                    obBindVisualPanelProperty.intVerticalScrollVisiblity = 0;
                    obBindVisualPanelProperty.intWrapPanelOrientation = 0;
                    obBindVisualPanelProperty.blIsItemHost = false;
                }

                VisualPanellstbx.DataContext = obBindVisualPanelProperty;

                DisplayItems(lstDisplayVisualPanelData, itemWidth, imageSize, fontTextSize, fontCountSize, fontFamily, textLength, textHeight, itemMargin, blTool, txtBackground,
                                    txtMeta, scbMeta, intExtraText, dbExtraHeight, blVertical, blMultiSelection, lstItemContextMenu, blRightMenu, blShowSelection, scbTextColor);


                // The filter strip appears only for a non-empty list, with fixed tile width 65,
                // text length 18, text height 18 and margin 5.
                if (lstFilterlist != null && lstFilterlist.Count > 0)
                {
                    //display filter list
                    DisplayFilterItems(lstFilterlist, scbFilterFont, ffItem, fontTextSize, 65, 18, 18, 5);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Every keystroke runs the search handler; it returns early when the normalized text
        /// matches the last search.
        /// </summary>
        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            //invoke search on text change
            try
            {
                SearchImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the left pop-up menu for the clicked tile. A menu entry matches when any
        /// comma-separated token of its strType equals the clicked item's strType or "all"; tokens
        /// are compared exactly, so "a,b" matches type "b" but "a, b" does not. Each match is
        /// copied with strType set to the entry's strId and obRefVisualData pointing back to the
        /// clicked item.
        /// </summary>
        private void DisplayMenuVisualPanel(VisualPanelData obData)
        {
            try
            {
                List<VisualPanelData> lstItems = new List<VisualPanelData>();

                //set visiblity of menu and set height of that grid row to 41 
                InnerMenuBd.Visibility = System.Windows.Visibility.Visible;
                // Showing the menu means giving its row height 41; ResetMenu sets it back to 0 to
                // hide it.
                OuterMainGrid.RowDefinitions[0].Height = new GridLength(41);

                //find items to be displayed in left menu list according to the object type
                foreach (VisualPanelData obVisualPanelData in lstMainMenu)
                {
                    string[] lstMenuType = obVisualPanelData.strType.Split(',');
                    int index = Array.FindIndex(lstMenuType, k => k == obData.strType || k == "all");
                    if (index != -1)
                    {
                        lstItems.Add(new VisualPanelData
                        {
                            strId = obVisualPanelData.strId,
                            strName = obVisualPanelData.strName,
                            strImagePath = obVisualPanelData.strImagePath,
                            strType = obVisualPanelData.strId
                        ,
                            obRefVisualData = obData
                        }
                        );
                    }
                }

                DisplayMenuItems(lstItems, 24, 16, 5);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Hides the pop-up menu and clears any internal-mode highlight. DisplayItems calls this
        /// first, so every search or filter rebuild also closes the menu.
        /// </summary>
        public void ResetMenu()
        {
            try
            {
                //reset filter selection
                InnerMenuBd.Visibility = System.Windows.Visibility.Hidden;
                OuterMainGrid.RowDefinitions[0].Height = new GridLength(0);
                ResetSelectedGrid();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Menu tiles use fixed sizes passed by DisplayMenuVisualPanel: width 24, image 16, margin
        /// 5.
        /// </summary>
        private void DisplayMenuItems(List<VisualPanelData> lstData, double itemWidth, double imageSize, double itemMargin)
        {
            try
            {
                //clear filter list and add new items
                VisualPanelMenulstbx.Items.Clear();
                foreach (VisualPanelData obVisualPanelData in lstData)
                {
                    AddMenuItem(obVisualPanelData, itemWidth, imageSize, itemMargin);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds a menu tile with the same item-plus-overlap layout as list tiles, but image only:
        /// text height is 0 and the name appears only as a tooltip. Clicks raise evtInnerMenu
        /// through ObOverlapGrid_MouseLeftButtonDown.
        /// </summary>
        private void AddMenuItem(VisualPanelData obVisualPanelData, double dbItemWidth, double dbImageSize, double dbItemMargin)
        {
            try
            {
                //create overlap grid to capture mouse events
                Grid obGrid = new Grid();
                Grid obOverlapGrid = new Grid();
                obOverlapGrid.Background = new SolidColorBrush(Colors.Transparent);

                //create wrap panel item
                VisualPanelItem obItem = new VisualPanelItem();

                //set object to wrap panel item and overlap grid
                obItem.Tag = obVisualPanelData;

                string strText = obVisualPanelData.strName;
                string strImgName = obVisualPanelData.strImagePath;

                //add event to overlap grid
                obOverlapGrid.MouseEnter += ObItem_MouseEnter;
                obOverlapGrid.MouseLeave += ObItem_MouseLeave;

                //change item image
                ChangeImage(strImgName, obItem.Img);

                //attach click event
                obOverlapGrid.MouseLeftButtonDown += ObOverlapGrid_MouseLeftButtonDown;

                //set tooltip text to show text on hover
                obOverlapGrid.ToolTip = strText;

                //change cursor to hand icon
                obOverlapGrid.Cursor = System.Windows.Input.Cursors.Hand;

                obItem.BorderThickness = thItemBorder;

                //set width,text size and height for item
                obItem.SetItemWidth(dbItemWidth);
                obItem.SetImageSize(dbImageSize);
                obItem.SetTextHeight(0);
                obItem.SetMarginToItem(dbItemMargin);

                //store object to overlap grid
                obOverlapGrid.Tag = obItem;

                //make one grid with wrap panel item and overlap grid
                obGrid.Children.Add(obItem);
                obGrid.Children.Add(obOverlapGrid);

                //add item to item source
                VisualPanelMenulstbx.Items.Add(obGrid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Finds the first displayed tile whose data strId matches and copies the image path, type
        /// and text into that tile's data object, then reloads its image. That object is shared
        /// with the main list, so the change survives later searches. Tiles hidden by a filter or
        /// search are not scanned, and strName is not copied.
        /// </summary>
        public void UpdateImage(VisualPanelData obVisualPanelData)
        {
            try
            {
                foreach (object obJ in VisualPanellstbx.Items)
                {
                    if (obJ is Grid)
                    {
                        Grid obGrid = obJ as Grid;
                        // Only tiles built with the item-plus-overlap layout are inspected; other
                        // entries are skipped.
                        if (obGrid.Children.Count == 2 && obGrid.Children[0] is VisualPanelItem)
                        {
                            VisualPanelItem obItem = ((obGrid.Children[0] as VisualPanelItem));
                            VisualPanelData obVisualData = obItem.Tag as VisualPanelData;
                            if (obVisualData.strId == obVisualPanelData.strId)
                            {
                                obVisualData.strImagePath = obVisualPanelData.strImagePath;
                                ChangeImage(obVisualData.strImagePath, obItem.Img);
                                obVisualData.strType = obVisualPanelData.strType;
                                obVisualData.strText = obVisualPanelData.strText;
                                break;
                            }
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
        /// The sender is the overlap grid; its Tag chain leads to the menu entry, whose
        /// obRefVisualData points at the list item the menu was opened for.
        /// </summary>
        private void ObOverlapGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //get object from overlap grid
                VisualPanelData obData = ((sender as Grid).Tag as VisualPanelItem).Tag as VisualPanelData;

                //call internal event of left menu change
                if (evtInnerMenu != null) evtInnerMenu(obData, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Giving the filter row height 52 makes the strip visible; the previous filter tiles are
        /// removed before the new ones are added.
        /// </summary>
        private void DisplayFilterItems(List<VisualPanelData> lstData, SolidColorBrush scbFilterFont, FontFamily ff, double dbFilterTextSize, double itemWidth, int textLength, double txtHeight, double itemMargin)
        {
            try
            {
                //set visiblity of filter and set height of that grid row to 52 
                OuterMainGrid.RowDefinitions[1].Height = new GridLength(52);
                VisualPanelFilterlstbx.Items.Clear();
                VisualPanelFilterlstbx.Visibility = Visibility.Visible;

                //clear filter list and add new items
                foreach (VisualPanelData obVisualPanelData in lstData)
                {
                    AddFilterItem(obVisualPanelData, scbFilterFont, ff, dbFilterTextSize,  itemWidth, textLength,txtHeight, itemMargin);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds a text-only filter tile with image size 0. Names longer than the limit are cut
        /// and given "..."; with a limit of 18, a 21-character name shows its first 18 characters
        /// plus "...". The entry with strId "all" starts bold to mark it as the active filter.
        /// </summary>
        private void AddFilterItem(VisualPanelData obVisualPanelData, SolidColorBrush scbFilterFont, FontFamily ff,  double dbFilterTextSize, double dbItemWidth,int intFilterTextLength,
                                         double dbTextHeight, double dbItemMargin)
        {
            try
            {
                //create overlap grid to capture mouse events
                Grid obGrid = new Grid();
                Grid obOverlapGrid = new Grid();
                obOverlapGrid.Background = new SolidColorBrush(Colors.Transparent);

                //create wrap panel item
                VisualPanelItem obItem = new VisualPanelItem();

                //set object to wrap panel item and overlap grid
                obItem.Tag = obVisualPanelData;

                string strText = obVisualPanelData.strName;

                //add event to overlap grid
                obOverlapGrid.MouseEnter += ObItem_MouseEnter;
                obOverlapGrid.MouseLeave += ObItem_MouseLeave;

                //attach click event
                obOverlapGrid.MouseLeftButtonDown += ObOverlapGrid_MouseLeftButtonDown1;

                //change cursor to hand icon
                obOverlapGrid.Cursor = System.Windows.Input.Cursors.Hand;

                //set width,text size and height for item
                obItem.SetItemWidth(dbItemWidth);
                obItem.SetImageSize(0);
                obItem.SetText(strText.Length <=intFilterTextLength ? strText : strText.Substring(0, intFilterTextLength)+"...");
                obItem.SetTextHeight(dbTextHeight);
                obItem.SetMarginToItem(dbItemMargin);
                obItem.SetFont(ff, dbFilterTextSize, 12, scbFilterFont);
                obItem.txt.HorizontalAlignment = HorizontalAlignment.Left;
                obItem.txt.VerticalAlignment = VerticalAlignment.Top;
                if (obVisualPanelData.strId == "all")
                {
                    obItem.txt.FontWeight = FontWeights.Bold;
                }
                //store object to overlap grid
                obOverlapGrid.Tag = obItem;

                //make one grid with wrap panel item and overlap grid
                obGrid.Children.Add(obItem);
                obGrid.Children.Add(obOverlapGrid);

                //add item to item source
                VisualPanelFilterlstbx.Items.Add(obGrid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Filters the list by the clicked entry's strType. All filter entries are reset to normal
        /// weight and every one with the same strType made bold. Type "all" restores the whole main
        /// list; any other type keeps only main items with an equal strType. The search box text is
        /// not applied here, so a filter click replaces any search result.
        /// </summary>
        private void ObOverlapGrid_MouseLeftButtonDown1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //return wrap panel item from overlap grid
                VisualPanelItem obItem = (sender as Grid).Tag as VisualPanelItem;

                //return object from wrap panel item
                VisualPanelData obData = obItem.Tag as VisualPanelData;

                //clear list(not the main list)
                lstDisplayVisualPanelData.Clear();

                //clear list box(not the main list)
                VisualPanellstbx.Items.Clear();

                //deselect all filter list items
                for (int i = 0; i < VisualPanelFilterlstbx.Items.Count; i++)
                {
                    // Filter entries are assumed to be Grids whose first child is the
                    // VisualPanelItem, as AddFilterItem builds them.
                    Grid obGrid = (Grid)VisualPanelFilterlstbx.Items[i];

                    //get wrap panel item from overlap grid
                    VisualPanelItem obFilterItem = (VisualPanelItem)obGrid.Children[0];
                    obFilterItem.txt.FontWeight = FontWeights.Normal;
                    VisualPanelData obFilterData = obFilterItem.Tag as VisualPanelData;

                    if (obData.strType == obFilterData.strType)
                    {
                        obFilterItem.txt.FontWeight = FontWeights.Bold;
                    }
                }


                //All items are added to new list if type is All else only selected type items are added to new list
                if (obData.strType != "all")
                {
                    foreach (VisualPanelData obVisualPanelData in lstMainVisualPanelData)
                    {
                        if (obVisualPanelData.strType == obData.strType)
                        {
                            lstDisplayVisualPanelData.Add(obVisualPanelData);
                        }
                    }
                    //display items
                    DisplayItems(lstDisplayVisualPanelData, dbItemWidth, dbImageSize, dbfontTextSize, dbFontCountSize, ffItem, intTextLength,
                            dbTextHeight, dbItemMargin, blMainToolTip, blTxtBackground, blMetaDisplay, scbMetaColor, intExtraTextCount, dbExtraTextHeight, blVerticalDisplay, blMultiSelection, lstItemContextMenu, blGlobRightMenu, blShowSelection, scbItemTextColor);
                }
                else
                {
                    //add all main items to dispay list
                    lstDisplayVisualPanelData.AddRange(lstMainVisualPanelData);

                    //display items
                    DisplayItems(lstDisplayVisualPanelData, dbItemWidth, dbImageSize, dbfontTextSize, dbFontCountSize, ffItem, intTextLength,
                            dbTextHeight, dbItemMargin, blMainToolTip, blTxtBackground, blMetaDisplay, scbMetaColor, intExtraTextCount, dbExtraTextHeight, blVerticalDisplay, blMultiSelection, lstItemContextMenu, blGlobRightMenu, blShowSelection, scbItemTextColor);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }    
        /// <summary>
        /// Closes the pop-up menu, empties the list box and adds one tile per record in list order;
        /// an empty list leaves the list box empty.
        /// </summary>
        private void DisplayItems(List<VisualPanelData> lstData, double itemWidth, double imageSize, double fontTextSize, double fontCountSize, FontFamily fontFamily, int textLength,
                                   double textHeight, double itemMargin, bool blToolTip, bool txtBackground, bool txtMeta, SolidColorBrush scbMeta, int intExtraText, double extraHeight, bool blVertical,
                                   bool blMultiSel, List<string> lstItemContextMenu, bool blRightMenu, bool blShowSelection, SolidColorBrush scbTextColor = null)
        {
            try
            {
                ResetMenu();
                VisualPanellstbx.Items.Clear();
                foreach (VisualPanelData obVisualPanelData in lstData)
                {
                    AddItem(obVisualPanelData, itemWidth, imageSize, fontTextSize, fontCountSize, fontFamily, textLength,
                                textHeight, itemMargin, blToolTip, txtBackground, txtMeta, scbMeta, intExtraText, extraHeight, blVertical, blMultiSel, lstItemContextMenu, blRightMenu, blShowSelection, scbTextColor);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds one list tile. The overlap grid on top carries the context menu, tooltip, cursor
        /// and mouse handlers, while the VisualPanelItem underneath shows image, text, counter and
        /// meta. The layout depends on txtBackGround, blVertical and the record's strType.
        /// </summary>
        private void AddItem(VisualPanelData obVisualPanelData, double dbItemWidth, double dbImageSize, double dbFontTextSize, double dbFontCountSize, FontFamily ff, int intTextLength,
                                double dbTextHeight, double dbItemMargin, bool blToolTip, bool txtBackGround, bool txtMeta, SolidColorBrush scbMeta, int intExtraText, double extraHeight,
                                bool blVertical, bool blMultiSel, List<string> lstContextMenu, bool blRightMenu, bool blShowSelection, SolidColorBrush scbTextFont = null)
        {
            try
            {
                //create overlap grid to capture mouse events
                Grid obGrid = new Grid();
                Grid obOverlapGrid = new Grid();
                obOverlapGrid.Background = new SolidColorBrush(Colors.Transparent);

                // Each tile gets its own menu so every entry's Tag can carry this tile's data
                // object.
                if (lstContextMenu != null && lstContextMenu.Count > 0) obOverlapGrid.ContextMenu = MakeContextMenuForItem(lstContextMenu, obVisualPanelData);

                //create wrap panel item
                VisualPanelItem obItem = new VisualPanelItem();

                //set object to wrap panel item and overlap grid
                obItem.Tag = obVisualPanelData;

                string strText = obVisualPanelData.strName;
                string strImgName = obVisualPanelData.strImagePath;
                string strMeta = obVisualPanelData.strMessageCounter;

                // A counter of "0" is shown as blank; any other value, including null, goes to the
                // count text unchanged.
                obItem.CountTxt.Text = strMeta == "0" ? "" : strMeta;

                //change item image
                if (strImgName != null && strImgName.Length > 0) ChangeImage(strImgName, obItem.Img);
                else
                {
                    obItem.MainGrid.RowDefinitions[0].Height = new GridLength(0);
                    obItem.TextGrid.RowDefinitions[0].Height = new GridLength(0);
                }

                //event is internal - it will change the color of the object to 'selected' color and open its sub menu
                // event is not internal - it will call the "item selected" method
                if (!blMultiSel)
                {
                    if (!blShowSelection)
                    {
                        obOverlapGrid.MouseEnter += ObItem_MouseEnter;
                        obOverlapGrid.MouseLeave += ObItem_MouseLeave;
                    }
                    //add event to overlap grid
                    obOverlapGrid.MouseLeftButtonDown += ObItem_MouseLeftButtonDown;

                    //if right click is enabled
                    if (blRightMenu)
                    {
                        obOverlapGrid.MouseRightButtonDown += ObOverlapGrid_MouseRightButtonDown;
                    }
                }

                //set tooltip text to show text on hover if tool tip global option is true
                if (blToolTip) obOverlapGrid.ToolTip = strText;

                //change cursor to hand icon
                obOverlapGrid.Cursor = System.Windows.Input.Cursors.Hand;

                obItem.BorderThickness = thItemBorder;

                //set width, text value (additional text in case of loc), text size, count size, font and height for item
                obItem.SetItemWidth(dbItemWidth);
                obItem.SetFont(ff, dbFontTextSize, dbFontCountSize, scbTextFont);
                //Function to set image size
                obItem.SetImageSize(dbImageSize);
                obItem.SetMarginToItem(dbItemMargin);

                // function to add border to txt
                if (txtBackGround)
                {
                    int intBorderIndex = 0;
                    int intBackIndex = 0;


                    if (obVisualPanelData.strType == "o")
                    {

                        //one txt box usecase 
                        intBorderIndex = 1;
                        intBackIndex = 1;
                        obItem.SetTextHeight(dbTextHeight + extraHeight);

                        if (strText.Length > 0)
                        {
                            int intNewLength = intTextLength + intExtraText;
                            obItem.txt.Text = strText.Length <= intNewLength ? strText : strText.Substring(0, intNewLength) + "...";
                        }
                    }
                    else if (obVisualPanelData.strType == "s")
                    {
                        intBorderIndex = 2;
                        intBackIndex = 2;
                        obItem.SetTextHeight(dbTextHeight);
                        if (strText.Length > 0)
                        {

                            obItem.txt.Text = strText.Length <= intTextLength ? strText : strText.Substring(0, intTextLength) + "...";

                        }

                    }
                    else
                    {
                        intBorderIndex = 1;
                        intBackIndex = 0;
                        obItem.SetTextHeight(dbTextHeight + extraHeight);
                        if (strText.Length > 0)
                        {

                            obItem.txt.Text = strText;


                        }

                    }
                    // Arguments are the background index then the border index: "o" gives (1,1),
                    // "s" gives (2,2), any other type (0,1).
                    obItem.SetxtBackgroundBorderColor(intBackIndex, intBorderIndex);
                }
                else
                {
                    //change text
                    if (!blVertical)
                    {
                        if (strText.Length > 0)
                        {
                            obItem.txt.Text = strText.Length <= intTextLength ? strText : strText.Substring(0, intTextLength) + "...";
                        }
                        else obItem.TextGrid.Visibility = Visibility.Hidden;

                        obItem.SetTextHeight(dbTextHeight);
                    }
                    else
                    {
                        // Vertical layout hides the text area and moves the truncated name into
                        // CountTxt, replacing the counter set above, with wrapping and a 200
                        // maximum width on that column.
                        obItem.TextGrid.Visibility = Visibility.Hidden;
                        obItem.CountTxt.VerticalAlignment = VerticalAlignment.Center;
                        obItem.CountTxt.HorizontalAlignment = HorizontalAlignment.Left;
                        obItem.CountTxt.Text = strText.Length <= intTextLength ? strText : strText.Substring(0, intTextLength) + "...";
                        obItem.CountTxt.TextWrapping = TextWrapping.Wrap;
                        obItem.ImageGrid.ColumnDefinitions[2].MaxWidth = 200;

                    }

                }
                //if txtMeta is true then show right aligned meta text in separate textblock and set appropriate height and font
                if (txtMeta)
                {
                    obItem.SetMetaData(obVisualPanelData.strMeta, ff, dbFontCountSize, scbMeta);
                    // Meta text takes the count font size and meta brush; SetMaxTextHeight runs
                    // after it so the height accounts for the meta line.
                    obItem.SetMaxTextHeight();
                }

                //store object to overlap grid
                obOverlapGrid.Tag = obItem;

                //make one grid with wrap panel item and overlap grid
                obGrid.Children.Add(obItem);
                obGrid.Children.Add(obOverlapGrid);

                //add item to item source
                VisualPanellstbx.Items.Add(obGrid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns null when lstMenu is null. Each entry's Tag holds the tile's data so the click
        /// handler can report which tile the menu belongs to.
        /// </summary>
        public ContextMenu MakeContextMenuForItem(List<string> lstMenu, VisualPanelData obVisualPanelData)
        {
            ContextMenu rightClickContextMenu = null;
            try
            {
                if (lstMenu != null)
                {
                    rightClickContextMenu = new ContextMenu();
                    rightClickContextMenu.Opened += ContextMenu1_Opened;
                    foreach (string strMenu in lstMenu)
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = strMenu;
                        menuItem.Tag = obVisualPanelData;
                        menuItem.Click += MenuItem1_Click;
                        rightClickContextMenu.Items.Add(menuItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return rightClickContextMenu;
        }

        /// <summary>
        /// Packs the tile data and the entry's header text into ItemContextMenuArgs and raises
        /// evtItemContextMenu with a null sender.
        /// </summary>
        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem header = (MenuItem)sender;
                VisualPanelData vsObjData = (VisualPanelData)header.Tag;
                ItemContextMenuArgs args = new ItemContextMenuArgs
                {
                    obVisualPanelData = vsObjData,
                    strName = header.Header.ToString()
                };
                if (evtItemContextMenu != null)
                {
                    evtItemContextMenu(null, args);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs each time a tile menu opens, so changes to intVisualPanelInternet apply the next
        /// time it is shown: every entry is disabled at 0 and enabled otherwise.
        /// </summary>
        private void ContextMenu1_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                ContextMenu cm = (ContextMenu)sender;

                for (int i = 0; i < cm.Items.Count; i++)
                {
                    MenuItem menuItem = (MenuItem)cm.Items[i];
                    // internet is not available
                    if (intVisualPanelInternet == 0)
                    {
                        menuItem.IsEnabled = false;
                    }
                    else menuItem.IsEnabled = true;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// With both lists, each group becomes a parent item holding every entry of lstMenu; groups
        /// ["A","B"] and entries ["x","y"] give A&gt;{x,y} and B&gt;{x,y}. With only lstMenu the
        /// entries sit directly in the menu. With lstMenu null the result is null even when groups
        /// are given.
        /// </summary>
        public ContextMenu MakeContextMenuForVisualPanel(List<string> lstMenu, List<string> lstMenuGroup)
        {
            ContextMenu rightClickContextMenu = null;
            try
            {
                if (lstMenuGroup != null && lstMenu != null)
                {
                    rightClickContextMenu = new ContextMenu();
                    rightClickContextMenu.Opened += ContextMenu1_Opened1;
                    foreach (string strMenuGroup in lstMenuGroup)
                    {
                        MenuItem menuItemParent = new MenuItem();
                        menuItemParent.Header = strMenuGroup;
                        rightClickContextMenu.Items.Add(menuItemParent);
                        foreach (string strMenu in lstMenu)
                        {
                            MenuItem menuItem = new MenuItem();
                            menuItem.Header = strMenu;
                            menuItem.Click += MenuItem1_Click1;
                            menuItemParent.Items.Add(menuItem);
                        }
                    }
                }
                else
                {
                    if (lstMenuGroup == null && lstMenu != null)
                    {
                        rightClickContextMenu = new ContextMenu();
                        rightClickContextMenu.Opened += ContextMenu1_Opened1;

                        foreach (string strMenu in lstMenu)
                        {
                            MenuItem menuItem = new MenuItem();
                            menuItem.Header = strMenu;
                            menuItem.Click += MenuItem1_Click1;
                            rightClickContextMenu.Items.Add(menuItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return rightClickContextMenu;
        }

        /// <summary>
        /// Only the leaf header is raised as the sender, so the same entry under two groups reports
        /// the same value.
        /// </summary>
        private void MenuItem1_Click1(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem header = (MenuItem)sender;
                if (evtParentContextMenu != null)
                {
                    evtParentContextMenu(header.Header, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on each open and enables or disables only the top-level items: all are disabled
        /// when nothing is displayed. In the grouped form those are the group parents, so their
        /// submenus cannot be reached.
        /// </summary>
        private void ContextMenu1_Opened1(object sender, RoutedEventArgs e)
        {
            try
            {
                ContextMenu cm = (ContextMenu)sender;

                for (int i = 0; i < cm.Items.Count; i++)
                {
                    MenuItem menuItem = (MenuItem)cm.Items[i];
                    if (lstDisplayVisualPanelData.Count < 1)
                    {
                        menuItem.IsEnabled = false;
                    }
                    else menuItem.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Hover ends: the border goes back to transparent and the play image is hidden.
        /// </summary>
        private void ObItem_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                //return wrap panel item from overlap grid
                VisualPanelItem obItem = (sender as Grid).Tag as VisualPanelItem;

                //set default border color
                obItem.BorderBrush = scbItemBorderTransparent;
                VisualPanelData objData = obItem.Tag as VisualPanelData;


                obItem.PlayImg.Visibility = Visibility.Hidden;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Hover shows the item border brush and reveals the play image only for records with
        /// isDisplayPlay set.
        /// </summary>
        private void ObItem_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                //return wrap panel item from overlap grid
                VisualPanelItem obItem = (sender as Grid).Tag as VisualPanelItem;

                //set selected border color
                obItem.BorderBrush = scbItemBorder;

                VisualPanelData objData = obItem.Tag as VisualPanelData;
                if (objData.isDisplayPlay)
                {
                    obItem.PlayImg.Visibility = Visibility.Visible;
                }
                else
                {
                    obItem.PlayImg.Visibility = Visibility.Hidden;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The name must be an absolute URI such as a pack or file URI. A relative name makes the
        /// Uri constructor throw; that is caught and logged, and the image keeps its previous
        /// source.
        /// </summary>
        public void ChangeImage(string strImageName, System.Windows.Controls.Image img)
        {
            try
            {
                BitmapImage bmp = new BitmapImage(new Uri(strImageName, UriKind.Absolute));
                //set image to wrap panel item
                img.Source = bmp;
            }
            catch (System.Threading.ThreadAbortException)// abort exception happens in shutdown.ignore it
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Filters the main list by name. The change check uses trimmed, lowercased text with the
        /// placeholder treated as empty, but matching uses the raw box text lowercased, so
        /// surrounding spaces count there. By default a name matches only if it starts with the
        /// text ("car" finds "Cardinal" but not "Oscar"); blAnyPlaceSearch allows a match anywhere.
        /// An empty box restores the full main list.
        /// </summary>
        private void SearchImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string currentText = SearchTxt.Text.Trim().ToLower();
                // Needs a non-null placeholder text from DisplayVisualPanel; otherwise the
                // exception is caught and logged and no search runs.
                currentText = currentText == strSearchPlaceHolderText.ToLower() ? "" : currentText;
                //if same text is searched then search is not performed else is performed
                if (currentText != strLastSearchText)
                {
                    strLastSearchText = currentText;
                    lstDisplayVisualPanelData.Clear();
                    VisualPanellstbx.Items.Clear();

                    //Search text is given then find in main list and return list
                    if (SearchTxt.Text.Length > 0 && SearchTxt.Text != strSearchPlaceHolderText)
                    {
                        foreach (VisualPanelData obVisualPanelData in lstMainVisualPanelData)
                        {
                            // match from the start unless search at any place is enabled, then use contains
                            if (!blAnyPlaceSearch)
                            {
                                if (obVisualPanelData.strName.ToLower().IndexOf(SearchTxt.Text.ToLower()) == 0)
                                {
                                    lstDisplayVisualPanelData.Add(obVisualPanelData);
                                }
                            }
                            else
                            {
                                if (obVisualPanelData.strName.ToLower().Contains(SearchTxt.Text.ToLower()))
                                {
                                    lstDisplayVisualPanelData.Add(obVisualPanelData);
                                }
                            }
                        }
                        //display items
                        DisplayItems(lstDisplayVisualPanelData, dbItemWidth, dbImageSize, dbfontTextSize, dbFontCountSize, ffItem, intTextLength, dbTextHeight,
                                                    dbItemMargin, blMainToolTip, blTxtBackground, blMetaDisplay, scbMetaColor, intExtraTextCount, dbExtraTextHeight,
                                                    blVerticalDisplay, blMultiSelection, lstItemContextMenu, blGlobRightMenu, blShowSelection, scbItemTextColor);
                    }
                    else
                    {
                        lstDisplayVisualPanelData.AddRange(lstMainVisualPanelData);
                        //display items
                        DisplayItems(lstDisplayVisualPanelData, dbItemWidth, dbImageSize, dbfontTextSize, dbFontCountSize, ffItem, intTextLength, dbTextHeight,
                                                    dbItemMargin, blMainToolTip, blTxtBackground, blMetaDisplay, scbMetaColor, intExtraTextCount, dbExtraTextHeight,
                                                    blVerticalDisplay, blMultiSelection, lstItemContextMenu, blGlobRightMenu, blShowSelection, scbItemTextColor);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// When search and add share the header, the first click swaps the search box for the add
        /// box. The next click raises evtAdd with the text if it is non-empty and not the
        /// placeholder, then switches back to search and keeps the text. Without search the add box
        /// stays visible and is cleared after a successful add.
        /// </summary>
        private void AddImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (SearchImg.Visibility == Visibility.Visible)
                {
                    //toggle text box in case of combined search and add
                    SearchImg.Visibility = Visibility.Hidden;
                    SearchBd.Visibility = Visibility.Hidden;
                    AddTxt.Visibility = Visibility.Visible;
                }
                else
                {
                    //text is not null or place holder
                    if (AddTxt.Text.Length > 0 && AddTxt.Text != AddTxt.PlaceHolderText)
                    {
                        //call add event
                        if (evtAdd != null)
                        {
                            evtAdd(AddTxt.Text, null);
                        }

                        //if search is visible then do not clear add txt box
                        if (blSearchOption)
                        {
                            SearchImg.Visibility = Visibility.Visible;
                            SearchBd.Visibility = Visibility.Visible;
                            AddTxt.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            AddTxt.Text = "";
                        }
                    }
                    else
                    {
                        //if search is visible then do not clear add txt box
                        if (blSearchOption)
                        {
                            SearchImg.Visibility = Visibility.Visible;
                            SearchBd.Visibility = Visibility.Visible;
                            AddTxt.Visibility = Visibility.Hidden;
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
        /// Attached only when blRightMenu is on and selection is single; reports the tile's data as
        /// the sender.
        /// </summary>
        private void ObOverlapGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;
                VisualPanelData obData = (VisualPanelData)(((VisualPanelItem)(obGrid.Tag)).Tag);
                if (evtRightClick != null)
                {
                    evtRightClick(obData, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Each press raises this with a growing ClickCount, so a double click first runs the
        /// single-click path and then raises evtDoubleClick; third and later presses do nothing. In
        /// external mode a press inside the play image raises evtPlay, any other press evtSelected.
        /// In internal mode the tile is highlighted and the pop-up menu opened.
        /// </summary>
        private void ObItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //return wrap panel item from overlap grid
                Grid obGrid = (Grid)(sender);

                //return object from wrap panel item
                VisualPanelData obData = (VisualPanelData)(((VisualPanelItem)(obGrid.Tag)).Tag);

                if (e.ClickCount == 1)
                {
                    //if event is external then only do the func below
                    if (!blInternalMenu)
                    {
                        bool blInnerProcessingPlayClick = true;
                        //play image click processing
                        if (obData.isDisplayPlay)
                        {

                            // The play image is found by name in the item's visual tree and the
                            // press position is checked against its rendered bounds. If it is not
                            // found, the press counts as a normal selection.
                            var elements = FindVisualChildren<Image>((VisualPanelItem)obGrid.Tag);
                            foreach (Image img in elements)
                            {
                                if (img.Name == "PlayImg")
                                {
                                    Point relativePoint = e.GetPosition(img);
                                    double height = img.ActualHeight;
                                    double width = img.ActualWidth;
                                    if (relativePoint.X >= 0 && relativePoint.X <= width && relativePoint.Y >= 0 && relativePoint.Y <= height)
                                    {
                                        blInnerProcessingPlayClick = false;
                                    }
                                    break;
                                }
                            }
                        }
                        if (blInnerProcessingPlayClick)
                        {
                            if (evtSelected != null)
                            {
                                evtSelected(obData, null);
                            }
                        }
                        else
                        {
                            evtPlay?.Invoke(obData, null);
                        }
                    }
                    //if event is internal then set the color of selected to selected color and
                    //call the function to open left menu and its items accordingly
                    else
                    {
                        //reset previously selected filter grid to deselected state
                        ResetSelectedGrid();

                        //store the newly selected grid
                        SelectedGrid = obGrid;

                        //change the color of selected filter grid to selected color 
                        obGrid.Background = scbSelected;
                        obGrid.Opacity = 0.7;

                        if (lstMainMenu != null) DisplayMenuVisualPanel(obData);
                    }
                }
                else if (e.ClickCount == 2)
                {
                    //call double click event
                    if (evtDoubleClick != null)
                    {
                        evtDoubleClick(obData, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Walks the visual tree depth first, yielding each match before searching inside it;
        /// results are produced lazily as the caller iterates. A null root yields nothing.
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

        /// <summary>
        /// Restores the transparent background and full opacity of the highlighted tile and forgets
        /// it; it does nothing when none is highlighted.
        /// </summary>
        private void ResetSelectedGrid()
        {
            try
            {
                if (SelectedGrid != null)
                {
                    SelectedGrid.Background = scbItemBorderTransparent;
                    SelectedGrid.Opacity = 1;
                    SelectedGrid = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Only the tiles are removed; the main and display lists stay, so a later search or filter
        /// click can fill the list box again.
        /// </summary>
        public void ClearAllData()
        {
            try
            {
                //function to clear the whole display
                VisualPanellstbx.Items.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// In single mode every tile's border is cleared before the newly selected one is painted.
        /// In multiple mode only the added and removed tiles change, so other selected tiles keep
        /// their borders.
        /// </summary>
        private void VisualPanellstbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (VisualPanellstbx.SelectionMode == SelectionMode.Single)
                {
                    foreach (object obJ in VisualPanellstbx.Items)
                    {
                        Grid obGrid = (Grid)obJ;
                        VisualPanelItem obVisualPanelItem = (VisualPanelItem)obGrid.Children[0];
                        obVisualPanelItem.BorderBrush = scbItemBorderTransparent;
                    }
                }

                foreach (object obJ in e.AddedItems)
                {
                    Grid obGrid = (Grid)obJ;
                    VisualPanelItem obVisualPanelItem = (VisualPanelItem)obGrid.Children[0];
                    obVisualPanelItem.BorderBrush = scbItemBorder;
                }

                if (VisualPanellstbx.SelectionMode == SelectionMode.Multiple)
                {
                    foreach (object obJ in e.RemovedItems)
                    {
                        Grid obGrid = (Grid)obJ;
                        VisualPanelItem obVisualPanelItem = (VisualPanelItem)obGrid.Children[0];
                        obVisualPanelItem.BorderBrush = scbItemBorderTransparent;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the data objects of the selected tiles in the list box's selection order, or an
        /// empty list when nothing is selected. If a cast fails midway the records collected so far
        /// are returned.
        /// </summary>
        public List<VisualPanelData> GetSelectedList()
        {
            List<VisualPanelData> lstSelectedData = new List<VisualPanelData>();
            try
            {
                foreach (object obJ in VisualPanellstbx.SelectedItems)
                {
                    Grid obGrid = (Grid)obJ;
                    VisualPanelData obVisualPanelData = (VisualPanelData)((VisualPanelItem)obGrid.Children[0]).Tag;
                    lstSelectedData.Add(obVisualPanelData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lstSelectedData;
        }
    }
}
