/*
 * Builds a WPF control that shows DialogueVisualPanelData entries as image-and-text tiles, with an
 * optional search box, add box, type filter strip and an inner action menu. DisplayVisualPanel
 * copies every layout and behaviour argument into fields, copies the caller's list into a display
 * list and draws it through DisplayItems, which rebuilds the ListBox one tile at a time with
 * AddItem. Search and filter clicks rebuild the display list from the main list and call
 * DisplayItems again with the stored fields, so DisplayVisualPanel must run before either of them.
 * Each tile is an outer Grid tagged with its data, holding the visual item and a transparent
 * overlay Grid on top. The overlay's Tag points to the item and the item's Tag points to the data,
 * and every mouse handler follows that chain to raise the public events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.IO;
using System.Windows.Media.Imaging;

namespace DialogueVisualPanel
{
    /// <summary>
    /// Interaction logic for DialogueVisualPanelList.xaml
    /// </summary>
    public partial class DialogueVisualPanelList : UserControl
    {
        /// <summary>
        /// Raised when an entry of an item's context menu is clicked; the sender is null and the
        /// args carry the item data and the entry's header text.
        /// </summary>
        public event EventHandler<ItemContextMenuArgs> evtItemContextMenu;
        /// <summary>
        /// evtSelected, evtInnerMenu, evtDoubleClick and evtRightClick pass a
        /// DialogueVisualPanelData as the sender and null as the EventArgs, so subscribers must
        /// cast the sender to read the item.
        /// </summary>
        public event EventHandler evtSelected;
        public event EventHandler evtInnerMenu;
        public event EventHandler evtDoubleClick;
        /// <summary>
        /// evtAdd passes the typed add text as its sender; evtAddOutside is raised instead, with no
        /// sender, when isAddOutOfLibrary was set in DisplayVisualPanel.
        /// </summary>
        public event EventHandler evtAdd;
        public event EventHandler evtAddOutside;
        public event EventHandler evtRightClick;
        /// <summary>
        /// Raised only from the selection handler, which is attached in multi-selection mode, with
        /// the ListBox's SelectedItems collection as sender; its entries are the outer tile Grids,
        /// not the data objects.
        /// </summary>
        public event EventHandler evtMultipleSelect;

        /// <summary>
        /// The caller's list as passed to DisplayVisualPanel, held by reference rather than copied;
        /// every search and filter starts again from this list.
        /// </summary>
        List<DialogueVisualPanelData> lstMainVisualPanelData;
        /// <summary>
        /// The subset currently drawn; kept separate so that clearing it for a search or filter
        /// never empties the caller's list.
        /// </summary>
        List<DialogueVisualPanelData> lstDisplayVisualPanelData;
        /// <summary>
        /// Action menu entries shown after a click when blInternalMenu is set; each entry's
        /// comma-separated strType decides which clicked items it applies to, and null means no
        /// menu opens.
        /// </summary>
        List<DialogueVisualPanelData> lstMainMenu = null;
        BindVisualPanelProperty obBindVisualPanelProperty;
        /// <summary>
        /// Handed to every AddItem call as the context menu list; DisplayVisualPanel resets it to
        /// null, and an item gets a context menu only while it holds at least one entry.
        /// </summary>
        List<string> lstItemContextMenu = null;
        String strSearchPlaceHolderText = null;
        String strAddPlaceHolderText = null;
        /// <summary>
        /// Overlay Grid of the tile highlighted by an internal-menu click; ResetSelectedGrid
        /// restores its look and sets this back to null.
        /// </summary>
        Grid SelectedGrid = null;
        /// <summary>
        /// These flags are copied from DisplayVisualPanel arguments so the search, filter and click
        /// handlers can redraw and behave the same way without the caller passing them again.
        /// </summary>
        bool blSearchOption = false;
        bool blAddOption = false;
        bool blSelection = false;
        bool blMainToolTip = true;
        bool blTxtBackground = false;
        bool blDoubleClick = false;
        bool blMetaDisplay = false;
        bool blInternalMenu = false;
        bool blVerticalDisplay = false;
        bool blAnyPlaceSearch = false;
        bool blMultiSelection = false;
        bool blGlobRightMenu = false;
        bool isCircularImage = false;
        bool blTextChangeSearch = false;
        bool isAddOutOfLibrary = false;

        public string strImagePath = "pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/";

        /// <summary>
        /// Tile sizes and fonts stored by DisplayVisualPanel and replayed into DisplayItems by
        /// every search and filter redraw, so redrawn tiles keep the first layout.
        /// </summary>
        double dbItemWidth;
        double dbImageSize;
        double dbfontTextSize;
        double dbFontCountSize;
        double dbTextHeight;
        double dbItemMargin;
        double dbExtraTextHeight;
        FontFamily ffItem;
        /// <summary>
        /// Border brush used for hover and for selected tiles in multi-selection mode; set from the
        /// scbLocItemBd argument and null until DisplayVisualPanel runs.
        /// </summary>
        SolidColorBrush scbItemBorder;
        SolidColorBrush scbItemBorderTransparent;
        SolidColorBrush scbMetaColor;
        SolidColorBrush scbSelected;
        Thickness thItemBorder;

        /// <summary>
        /// Maximum name length before a tile's name is cut and followed by "..."; intExtraTextCount
        /// is added to it only for type "o" tiles drawn with a text background.
        /// </summary>
        int intTextLength;
        int intExtraTextCount;

        /// <summary>
        /// Trimmed, lower-cased text of the last search that ran; a new search does work only when
        /// its text differs from this value.
        /// </summary>
        string strLastSearchText = "";

        public DialogueVisualPanelList()
        {
            InitializeComponent();
            // Both brushes are created once here because mouse-leave, selection removal and
            // ResetSelectedGrid reuse them, and they are needed even before DisplayVisualPanel has
            // run.
            scbItemBorderTransparent = new SolidColorBrush(Colors.Transparent);
            scbSelected = new SolidColorBrush(Colors.Gray);
        }

        /// <summary>
        /// this function clears all main data from visual panel
        /// </summary>
        public void ClearAllData()
        {
            try
            {
                // Only the ListBox rows are removed; the main and display lists stay, so a later
                // search or filter click draws rows again from lstMainVisualPanelData.
                this.VisualPanellstbx.Items.Clear();
            }
            catch (Exception ex)
            { System.Console.WriteLine(ex.StackTrace); }
        }

        public void UnselectAll()
        {
            try
            {
                // When something was selected, this raises SelectionChanged with removed items; in
                // multi-selection mode that clears their borders and raises evtMultipleSelect.
                this.VisualPanellstbx.UnselectAll();
            }
            catch (Exception ex)
            { System.Console.WriteLine(ex.StackTrace); }
        }

        public System.Windows.Controls.ListBox GetList()
        {
            // Returns the live ListBox, so callers that add or remove rows through it change the
            // view without updating the display list kept here.
            return VisualPanellstbx;
        }

        /// <summary>
        /// this function changes search and add visibility
        /// </summary>
        /// <param name="isVisible"></param>
        public void ShowSearch(bool isVisible)
        {
            try
            {
                // Each branch acts only when the search box's visibility actually changes, so
                // repeated calls with the same value leave the search text and the handler
                // untouched.
                if (isVisible)
                {
                    if (SearchTxt.Visibility != System.Windows.Visibility.Visible)
                    {
                        // Row 0 of MainGrid holds the search and add strip; 34 pixels matches the
                        // width given to the search image column below.
                        MainGrid.RowDefinitions[0].Height = new GridLength(34);
                        SearchAddGrid.Visibility = System.Windows.Visibility.Visible;

                        this.SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(34);
                        SearchTxt.Visibility = System.Windows.Visibility.Visible;
                        this.SearchImg.Visibility = System.Windows.Visibility.Visible;
                        if (blTextChangeSearch)
                        {
                            // Removing the handler before adding it keeps exactly one TextChanged
                            // subscription even if it was already attached.
                            SearchTxt.TextChanged -= this.SearchTxt_TextChanged;
                            SearchTxt.TextChanged += this.SearchTxt_TextChanged;
                        }
                    }
                }
                else
                {
                    if (SearchTxt.Visibility == System.Windows.Visibility.Visible)
                    {
                        // The text is cleared while the TextChanged handler may still be attached,
                        // so a text-change search can run with empty text and restore the full
                        // list before the handler is removed below.
                        SearchTxt.Text = "";
                        SearchTxt.setPlaceholder();
                        // Reset so that the first search after the box is shown again is compared
                        // against empty text.
                        strLastSearchText = "";
                        SearchTxt.TextChanged -= this.SearchTxt_TextChanged;
                        SearchTxt.Visibility = System.Windows.Visibility.Collapsed;
                        SearchImg.Visibility = System.Windows.Visibility.Collapsed;
                        this.SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(0);
                        MainGrid.RowDefinitions[0].Height = new GridLength(0);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// this function display visual panel
        /// </summary>
        /// <param name="visualPanelDataList"></param>
        /// <param name="scbBorder"></param>Border color
        /// <param name="scbBackground"></param>Background color
        /// <param name="scbLocItemBd"></param>Item border color
        /// <param name="thLocItemBorder"></param>Item border Thikness
        /// <param name="thBorder"></param>Main border thikness
        /// <param name="fontFamily"></param>Font family
        /// <param name="fontTextSize"></param>Font text size
        /// <param name="fontCountSize"></param>Font count size
        /// <param name="fontSearchAddDataSize"></param>Font size for search/Add
        /// <param name="itemWidth"></param>Item width
        /// <param name="imageSize"></param>Image size
        /// <param name="textLength"></param>Text length for trimming
        /// <param name="textHeight"></param>Text height for trimming
        /// <param name="itemMargin"></param>Item margin;
        /// <param name="listHeight"></param>List height of visual panel
        /// <param name="blHorizontalScroll"></param>Is horizontal scroll
        /// <param name="blMultiSelection"></param>Is multi selection
        /// <param name="blSearch"></param>Is search
        /// <param name="blAdd"></param>Is add
        /// <param name="searchPlaceHolderText"></param>Search placeholder text
        /// <param name="addPlaceHolderText"></param>Add placeholder text
        /// <param name="blVertical"></param>Is vertical display
        /// <param name="blTool"></param>Is tool tip
        /// <param name="blAnySearch"></param>Is search in any place
        /// <param name="intExtraText"></param>Extra text length for main item display 
        /// <param name="dbExtraHeight"></param>Extra height for background display
        /// <param name="txtBackground"></param>Is background for text
        /// <param name="txtMeta"></param>Is meta data display
        /// <param name="doubleClick"></param>Is double click actionable
        /// <param name="internalMenu"></param>Is internal menu added in visual panel
        /// <param name="scbMeta"></param>Meta data color
        /// <param name="scbMenuBorder"></param>Outer menu border color
        /// <param name="scbFilterFont"></param>filter font color
        /// <param name="lstFilterlist"></param>filter list
        /// <param name="lstMenu"></param>Menu item list
        /// <param name="blRightMenu"></param>Is right click
        /// <param name="blLocTextChangeSearch"></param>Is search text change 
        /// <param name="isAddOutOfLibrary"></param>Is add out of library 
        public void DisplayVisualPanel(bool isCircularImage, List<DialogueVisualPanelData> visualPanelDataList,
            SolidColorBrush scbBorder, SolidColorBrush scbBackground,
            System.Windows.Media.SolidColorBrush scbLocItemBd, Thickness thLocItemBorder,
            Thickness thBorder, FontFamily fontFamily,
            double fontTextSize, double fontCountSize, double fontSearchAddDataSize,
            double itemWidth, double imageSize, int textLength, double textHeight, double itemMargin, double listHeight,
            Boolean blHorizontalScroll, Boolean blMultiSelection, Boolean blSearch, Boolean blAdd, String searchPlaceHolderText, String addPlaceHolderText,
            bool blVertical = false, bool blTool = true, bool blAnySearch = true, int intExtraText = 0, double dbExtraHeight = 0, bool txtBackground = false,
            bool txtMeta = false, bool doubleClick = false, bool internalMenu = false, SolidColorBrush scbMeta = null, SolidColorBrush scbMenuBorder = null,
            SolidColorBrush scbFilterFont = null, List<DialogueVisualPanelData> lstFilterlist = null, List<DialogueVisualPanelData> lstMenu = null,
            bool blRightMenu = false, bool blLocTextChangeSearch = true, bool isAddOutOfLibrary = false)
        {

            try
            {
                // Every appearance and behaviour setting is copied into fields here; the search,
                // filter and click handlers read those fields later, so this method must run
                // before any of them.
                this.scbItemBorder = scbLocItemBd;
                this.thItemBorder = thLocItemBorder;
                this.VisualPanelBdr.BorderBrush = scbBorder;
                this.VisualPanelBdr.BorderThickness = thBorder;
                // Cleared on each call, so an item gets a context menu only if this list is filled
                // again before the next redraw.
                lstItemContextMenu = null;
                if (scbMenuBorder != null)
                    this.InnerMenuBd.BorderBrush = scbMenuBorder;

                BaseGrid.Background = scbBackground;
                // listHeight fixes the height of the first row of BaseGrid, which holds the main
                // list.
                this.BaseGrid.RowDefinitions[0].Height = new GridLength(listHeight);
                // Single selection relies on the per-tile click handlers attached in AddItem;
                // multiple selection instead hooks SelectionChanged, removing it first so repeated
                // calls do not attach it twice.
                if (!blMultiSelection)
                {
                    this.VisualPanellstbx.SelectionMode = System.Windows.Controls.SelectionMode.Single;
                }
                else
                {

                    VisualPanellstbx.SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
                    VisualPanellstbx.SelectionChanged -= this.VisualPanellstbx_SelectionChanged;
                    VisualPanellstbx.SelectionChanged += this.VisualPanellstbx_SelectionChanged;
                }

                // When set, the add image only raises evtAddOutside and never opens the add box.
                this.isAddOutOfLibrary = isAddOutOfLibrary;

                strSearchPlaceHolderText = searchPlaceHolderText;
                strAddPlaceHolderText = addPlaceHolderText;
                blSearchOption = blSearch;
                blAddOption = blAdd;
                blVerticalDisplay = blVertical;

                this.SearchTxt.FontFamily = fontFamily;
                this.SearchTxt.FontSize = fontSearchAddDataSize;
                this.AddTxt.FontFamily = fontFamily;
                this.AddTxt.FontSize = fontSearchAddDataSize;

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
                this.isCircularImage = isCircularImage;

                scbMetaColor = scbMeta;
                lstMainMenu = lstMenu;

                // The handler is detached before the text reset so clearing the box cannot start a
                // search over lists that are replaced further down, and that on a first call are
                // not yet created.
                this.SearchTxt.TextChanged -= this.SearchTxt_TextChanged;
                SearchAddGrid.Visibility = System.Windows.Visibility.Collapsed;
                this.SearchTxt.Text = "";
                this.SearchTxt.setPlaceholder();
                strLastSearchText = "";
                // The add box starts hidden; it is shown below only when add is on and search is
                // off, otherwise the add image click swaps it in.
                AddTxt.Visibility = System.Windows.Visibility.Collapsed;

                // With search on, the strip row and search column are each given 34 pixels; the
                // text-change handler is attached only when blLocTextChangeSearch is true,
                // otherwise a search runs only when SearchImg_MouseLeftButtonDown is called.
                if (blSearch)
                {
                    MainGrid.RowDefinitions[0].Height = new GridLength(34);
                    SearchAddGrid.Visibility = System.Windows.Visibility.Visible;

                    SearchTxt.PlaceHolderText = strSearchPlaceHolderText;

                    this.SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(34);
                    SearchTxt.Visibility = System.Windows.Visibility.Visible;
                    this.SearchImg.Visibility = System.Windows.Visibility.Visible;
                    if (blLocTextChangeSearch)
                    {
                        SearchTxt.TextChanged -= this.SearchTxt_TextChanged;
                        SearchTxt.TextChanged += this.SearchTxt_TextChanged;
                    }
                }
                else
                {
                    // With search off, column 1 and the strip row shrink to 0, so the strip takes
                    // no space unless add turns it back on below.
                    SearchTxt.Visibility = System.Windows.Visibility.Collapsed;
                    SearchImg.Visibility = System.Windows.Visibility.Collapsed;
                    this.SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(0);
                    MainGrid.RowDefinitions[0].Height = new GridLength(0);
                }

                // With add on, column 2 gets 34 pixels for the add image; when search is also on,
                // the row was already sized above and the add box stays hidden until the add image
                // swaps it with the search box.
                if (blAdd)
                {
                    SearchAddGrid.Visibility = System.Windows.Visibility.Visible;
                    AddTxt.Text = "";
                    AddTxt.PlaceHolderText = strAddPlaceHolderText;
                    AddImg.Visibility = System.Windows.Visibility.Visible;
                    this.SearchAddGrid.ColumnDefinitions[2].Width = new GridLength(34);
                    if (!blSearch)
                    {
                        MainGrid.RowDefinitions[0].Height = new GridLength(34);
                        AddTxt.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    AddImg.Visibility = System.Windows.Visibility.Collapsed;
                    this.SearchAddGrid.ColumnDefinitions[2].Width = new GridLength(0);
                }
                // The main list keeps the caller's reference, while the display list is a new list
                // holding the same data objects, so changes to an item's fields show in both.
                lstMainVisualPanelData = visualPanelDataList;
                lstDisplayVisualPanelData = new List<DialogueVisualPanelData>();
                lstDisplayVisualPanelData.AddRange(lstMainVisualPanelData);

                // A new binding object is set as the ListBox DataContext on each call; the two
                // settings are mirror images, giving horizontal scroll, vertical scroll, wrap
                // orientation and item host as 0, 1, 1, true without horizontal scroll and 1, 0,
                // 0, false with it.
                obBindVisualPanelProperty = new BindVisualPanelProperty();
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
                // Draws with the arguments directly; at this point they match the fields that
                // search and filter redraws use later.
                this.DisplayItems(lstDisplayVisualPanelData,itemWidth, imageSize, fontTextSize, fontCountSize
                    , fontFamily, textLength, textHeight, itemMargin,blTool, txtBackground, txtMeta, scbMeta, intExtraText, dbExtraHeight,
                    blVertical, blMultiSelection, lstItemContextMenu,blRightMenu,isCircularImage);

                // The filter strip is drawn only for a non-empty list, with fixed tile width 65,
                // text length 18, text height 18 and margin 5.
                if (lstFilterlist != null && lstFilterlist.Count > 0)
                {
                    this.DisplayFilterItems(lstFilterlist, scbFilterFont, ffItem, fontTextSize, 65, 18, 18, 5);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Text changes reuse the search image handler with null arguments, which reads
                // neither of them.
                this.SearchImg_MouseLeftButtonDown(null, null);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// this function display data in visual panel menu 
        /// </summary>
        /// <param name="obData"></param>
        private void DisplayMenuVisualPanel( DialogueVisualPanelData obData)
        {
            try
            {
                List<DialogueVisualPanelData> lstMenuData = new List<DialogueVisualPanelData>();

                // The menu border is shown and row 0 of OuterMainGrid gets 41 pixels to hold it;
                // ResetMenu collapses both again.
                InnerMenuBd.Visibility = System.Windows.Visibility.Visible;
                OuterMainGrid.RowDefinitions[0].Height = new GridLength(41);
                
                // Callers reach this only after checking that lstMainMenu is not null.
                foreach (DialogueVisualPanelData obMenuData in lstMainMenu)
                {
                    // A menu entry whose strType is "o,s" is kept for an item of type "s"; an
                    // entry listing "all" is kept for every type; an entry "x" gives index -1 for
                    // that item and is skipped.
                    string[] strtype = obMenuData.strType.Split(',');
                    int intindex = Array.FindIndex(strtype, k=>k == obData.strType || k == "all");
                    if (intindex == -1)
                        continue;
                    // The copy's strType holds the menu entry's id, and obRefVisualData points
                    // back to the clicked list item so the evtInnerMenu subscriber knows which
                    // item the chosen action is for.
                    lstMenuData.Add(new DialogueVisualPanelData()
                        {
                            strId = obMenuData.strId,
                            strName = obMenuData.strName,
                            strImagePath = obMenuData.strImagePath,
                            strType = obMenuData.strId,
                            obRefVisualData = obData
                        });
                }
                // Menu tiles use a fixed size: width 24, image 16 and margin 5.
                DisplayMenuItems(lstMenuData, 24, 16, 5);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// This function clears and hide menu
        /// </summary>
        public void ResetMenu()
        {
            try
            {
                // DisplayItems calls this first, so every redraw closes the menu and removes the
                // click highlight.
                InnerMenuBd.Visibility = System.Windows.Visibility.Collapsed;
                OuterMainGrid.RowDefinitions[0].Height = new GridLength(0);
                ResetSelectedGrid();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// This function display menu in menu visual panel
        /// </summary>
        /// <param name="lstData"></param>
        /// <param name="itemWidth"></param>
        /// <param name="imageSize"></param>
        private void DisplayMenuItems(List<DialogueVisualPanelData> lstData, double itemWidth, double imageSize, double itemMargin)
        {

            try
            {
                // The menu list is rebuilt from scratch each time an item is clicked, so entries
                // never pile up across clicks.
                VisualPanelMenulstbx.Items.Clear();
                foreach (DialogueVisualPanelData obData in lstData)
                {
                    this.AddMenuItem(obData, itemWidth, imageSize, itemMargin);
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// This function adds data in menu visual panel as menu item
        /// </summary>
        /// <param name="obVisualPanelData"></param>Display visual panel menu
        /// <param name="dbItemWidth"></param>Item width
        /// <param name="dbImageSize"></param>Image size
        private void AddMenuItem(DialogueVisualPanelData obVisualPanelData,
            double dbItemWidth, double dbImageSize, double dbItemMargin)
        {
            try
            {
                // Menu tiles use the same layout as list tiles: an outer Grid holding the visual
                // item and then a transparent overlay, with overlay Tag pointing to the item and
                // item Tag pointing to the data.
                Grid obMainItem = new Grid();
                Grid obOverlapGrid = new Grid();

                // A transparent brush, unlike a null background, makes the overlay hit-testable so
                // it receives mouse events over the whole tile.
                obOverlapGrid.Background = new SolidColorBrush(Colors.Transparent);
                DialogueVisualPanelItem MenuItem = new DialogueVisualPanelItem();
                MenuItem.Tag = obVisualPanelData;
                String strname = obVisualPanelData.strName;
                String imagePath = obVisualPanelData.strImagePath;
                obOverlapGrid.MouseEnter += this.ObItem_MouseEnter;
                obOverlapGrid.MouseLeave += this.ObItem_MouseLeave;
                // Menu images go through the URI overload, so strImagePath must be an absolute
                // URI; a bad one leaves the image empty because that overload swallows its
                // exceptions.
                ChangeImage(imagePath, MenuItem.Img);
                obOverlapGrid.MouseLeftButtonDown += this.ObOverlapGrid_MouseLeftButtonDown;
                obOverlapGrid.ToolTip = strname;
                obOverlapGrid.Cursor = Cursors.Hand;

                MenuItem.BorderThickness = thItemBorder;
                MenuItem.SetItemWidth(dbItemWidth);
                MenuItem.SetImageSize(dbImageSize,false);
                // Text height 0 gives an image-only tile; the name appears only as the tooltip.
                MenuItem.SetTextHeight(0);
                MenuItem.SetMarginToItem(dbItemMargin);
                obOverlapGrid.Tag = MenuItem;
                obMainItem.Children.Add(MenuItem);
                obMainItem.Children.Add(obOverlapGrid);
                VisualPanelMenulstbx.Items.Add(obMainItem);
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// this function invoke inner menu item function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObOverlapGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;
                // Follows overlay to item to data; the data raised with evtInnerMenu is the menu
                // entry copy, whose obRefVisualData refers to the list item that opened the menu.
                DialogueVisualPanelData obDeleteVisualPanelData = (DialogueVisualPanelData)((DialogueVisualPanelItem)(obGrid.Tag)).Tag;
                if (evtInnerMenu != null)
                    evtInnerMenu(obDeleteVisualPanelData, null);
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// This function display data in filter visual panel 
        /// </summary>
        /// <param name="lstData"></param>
        /// <param name="scbFilterFont"></param>
        /// <param name="ff"></param>
        /// <param name="dbFilterTextSize"></param>
        /// <param name="itemWidth"></param>
        /// <param name="imageSize"></param>
        /// <param name="textLength"></param>
        /// <param name="txtHeight"></param>
        /// <param name="itemMargin"></param>
        private void DisplayFilterItems(List<DialogueVisualPanelData> lstData, SolidColorBrush scbFilterFont, FontFamily ff, double dbFilterTextSize, double itemWidth, int textLength, double txtHeight, double itemMargin)
        {
            try
            {
                // Row 1 of OuterMainGrid gets 52 pixels to make room for the filter strip.
                OuterMainGrid.RowDefinitions[1].Height = new GridLength(52);
                this.VisualPanelFilterlstbx.Items.Clear();
                VisualPanelFilterlstbx.Visibility = System.Windows.Visibility.Visible;
                foreach (DialogueVisualPanelData obData in lstData)
                {
                    this.AddFilterItem(obData, scbFilterFont, ff, dbFilterTextSize, itemWidth, textLength, txtHeight, itemMargin);
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// This function adds data in filter visual panel as filter item
        /// </summary>
        /// <param name="obVisualPanelData"></param>
        /// <param name="scbFilterFont"></param>
        /// <param name="ff"></param>
        /// <param name="dbFilterTextSize"></param>
        /// <param name="dbItemWidth"></param>
        /// <param name="intFilterTextLength"></param>
        /// <param name="dbTextHeight"></param>
        /// <param name="dbItemMargin"></param>
        private void AddFilterItem(DialogueVisualPanelData obVisualPanelData, SolidColorBrush scbFilterFont, FontFamily ff, double dbFilterTextSize,
            double dbItemWidth, int intFilterTextLength, double dbTextHeight, double dbItemMargin)
        {
            try
            {
                Grid obMainItem = new Grid();
                Grid obOverlapGrid = new Grid();

                obOverlapGrid.Background = new SolidColorBrush(Colors.Transparent);
                DialogueVisualPanelItem FilterItem = new DialogueVisualPanelItem();
                FilterItem.Tag = obVisualPanelData;
                String strname = obVisualPanelData.strName;
                obOverlapGrid.MouseEnter += this.ObItem_MouseEnter;
                obOverlapGrid.MouseLeave += this.ObItem_MouseLeave;
                obOverlapGrid.MouseLeftButtonDown += this.ObOverlapGrid_MouseLeftButtonDown1;
                obOverlapGrid.Cursor = Cursors.Hand;

                FilterItem.SetItemWidth(dbItemWidth);
                // Image size 0 makes filter tiles text-only.
                FilterItem.SetImageSize(0,false);
                // With the length 18 passed from DisplayVisualPanel, "Customer Complaints Log" (23
                // characters) becomes "Customer Complaint..." and any name of 18 characters or
                // fewer is shown whole.
                FilterItem.SetText(strname.Length > intFilterTextLength ? strname.Substring(0, intFilterTextLength) + "..." : strname);
                FilterItem.SetTextHeight(dbTextHeight);
                FilterItem.SetMarginToItem(dbItemMargin);
                // The count font size is fixed at 12 for filter tiles, while the text uses the
                // main list's text size.
                FilterItem.SetFont(ff, dbFilterTextSize, 12, scbFilterFont);
                FilterItem.txt.HorizontalAlignment = HorizontalAlignment.Left;
                FilterItem.txt.VerticalAlignment = VerticalAlignment.Top;

                // The entry with id "all" starts bold as the active filter; later filter clicks
                // choose the bold entries by strType instead.
                if (obVisualPanelData.strId == "all")
                {
                    FilterItem.txt.FontWeight = System.Windows.FontWeights.Bold;
                }
                obOverlapGrid.Tag = FilterItem;
                obMainItem.Children.Add(FilterItem);
                obMainItem.Children.Add(obOverlapGrid);

                VisualPanelFilterlstbx.Items.Add(obMainItem);
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// This function filters data of visual panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObOverlapGrid_MouseLeftButtonDown1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;
                DialogueVisualPanelItem obFilterItem = (DialogueVisualPanelItem)(obGrid.Tag);
                DialogueVisualPanelData obFilterVisualPanelData = (DialogueVisualPanelData)(obFilterItem.Tag);
                // The display list and rows are cleared before the rebuild below refills them.
                lstDisplayVisualPanelData.Clear();
                VisualPanellstbx.Items.Clear();

                // Every filter tile is reset to normal weight and those whose strType equals the
                // clicked one's are bolded, so several filter tiles sharing a type all turn bold
                // together.
                for (int i = 0; i < VisualPanelFilterlstbx.Items.Count; i++)
                {
                    Grid obMainItem = (Grid)VisualPanelFilterlstbx.Items[i];
                    DialogueVisualPanelItem obVisualPanelItem = (DialogueVisualPanelItem)(obMainItem.Children[0]);
                    obVisualPanelItem.txt.FontWeight = System.Windows.FontWeights.Normal;
                    DialogueVisualPanelData obVisualPanelData = (DialogueVisualPanelData)(obVisualPanelItem.Tag);
                    if (obFilterVisualPanelData.strType == obVisualPanelData.strType)
                    {
                        obVisualPanelItem.txt.FontWeight = System.Windows.FontWeights.Bold;
                    }
                }

                // A filter starts from the full main list, so it drops any current search result,
                // and a later search likewise ignores the active filter; strType "all" restores
                // every item, any other value keeps exact matches only.
                if (obFilterVisualPanelData.strType != "all")
                {
                    foreach (DialogueVisualPanelData obData in lstMainVisualPanelData)
                    {
                        if (obData.strType == obFilterVisualPanelData.strType)
                        {
                            lstDisplayVisualPanelData.Add(obData);
                        }
                    }
                    DisplayItems(lstDisplayVisualPanelData, dbItemWidth, dbImageSize, dbfontTextSize, dbFontCountSize,
                        ffItem, intTextLength, dbTextHeight, dbItemMargin, blMainToolTip, blTxtBackground, blMetaDisplay, scbMetaColor, intExtraTextCount,
                        dbExtraTextHeight, blVerticalDisplay, blMultiSelection,lstItemContextMenu, blGlobRightMenu,isCircularImage);
                }
                else
                {
                    lstDisplayVisualPanelData.AddRange(lstMainVisualPanelData);
                    DisplayItems(lstDisplayVisualPanelData, dbItemWidth, dbImageSize, dbfontTextSize, dbFontCountSize,
                        ffItem, intTextLength, dbTextHeight, dbItemMargin, blMainToolTip, blTxtBackground, blMetaDisplay, scbMetaColor, intExtraTextCount,
                        dbExtraTextHeight, blVerticalDisplay, blMultiSelection,lstItemContextMenu, blGlobRightMenu, isCircularImage);
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }

        /// <param name="lstData"> Visual Panel Display data</param>
        /// <param name="imageWidth"> image width</param>
        /// <param name="imageHeight"> image height</param>
        /// <param name="fontTextSize"> text font size</param>
        /// <param name="fontCountSize"> badge font size</param>
        /// <param name="fontFamily"> common font family</param>
        /// <param name="textLength"> Text length to display</param>
        /// <param name="textHeight"> text height</param>
        /// <param name="itemMargin"> image margin</param>
        /// <param name="blToolTip"> is tool tip display</param>
        /// <param name="txtBackground"> is text background</param>
        /// <param name="txtMeta"> is meta data display</param>
        /// <param name="scbMeta"> meta color</param>
        /// <param name="intExtraText"> extra text length only for main text display</param>
        /// <param name="extraHeight"> extra text height add only for background display</param>
        /// <param name="blVertical"> is vertical display</param>
        /// <param name="blMultiSel"> multi selection</param>
        /// <param name="lstContextMenu"> context menu of item</param>
        /// <param name="blRightMenu"> is right click of item</param>
        /// <param name="isCircularImage">is circular image</param>
        private void DisplayItems(List<DialogueVisualPanelData> lstData, double itemWidth, double imageSize, double fontTextSize, double fontCountSize,
             FontFamily fontFamily, int textLength, double textHeight, double itemMargin, bool blToolTip, bool txtBackground, bool txtMeta,
             SolidColorBrush scbMeta, int intExtraText, double extraHeight, bool blVertical, bool blMultiSel,
            List<string> lstContextMenu,bool blRightMenu,bool isCircularImage)
        {

            try
            {
                // Closing the menu first keeps it from pointing at a tile that the redraw is about
                // to remove.
                ResetMenu();
                VisualPanellstbx.Items.Clear();
                foreach (DialogueVisualPanelData obData in lstData)
                {
                    // Entries with isVisible false stay in the lists, so they still count for
                    // search and filter, but are never drawn.
                    if (obData.isVisible)
                        this.AddItem(obData, itemWidth, imageSize, fontTextSize, fontCountSize,
                            fontFamily, textLength, textHeight, itemMargin,
                            blToolTip, txtBackground, txtMeta, scbMeta, intExtraText, extraHeight, blVertical, blMultiSel, lstContextMenu,
                            blRightMenu,isCircularImage);
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }


        }

        /// <param name="obVisualPanelData"> Visual Panel Display data</param>
        /// <param name="dbItemWidth"> image width</param>
        /// <param name="dbImageSize"> image height</param>
        /// <param name="dbFontTextSize"> text font size</param>
        /// <param name="dbFontCountSize"> badge font size</param>
        /// <param name="ff"> common font family</param>
        /// <param name="intTextLength"> Text length to display</param>
        /// <param name="dbTextHeight"> text height</param>
        /// <param name="dbItemMargin"> image margin</param>
        /// <param name="blToolTip"> is tool tip display</param>
        /// <param name="txtBackGround"> is text background</param>
        /// <param name="txtMeta"> is meta data display</param>
        /// <param name="scbMeta"> meta color</param>
        /// <param name="intExtraText"> extra text length only for main text display</param>
        /// <param name="extraHeight"> extra text height add only for background display</param>
        /// <param name="blVertical"> is vertical display</param>
        /// <param name="blMultiSel"> multi selection</param>
        /// <param name="lstContextMenu"> context menu of item</param>
        /// <param name="blRightMenu"> is right click of item</param>
        /// <param name="isCircularImage">is circular image</param>
        private void AddItem(DialogueVisualPanelData obVisualPanelData,
            double dbItemWidth, double dbImageSize, double dbFontTextSize, double dbFontCountSize,
            FontFamily ff, int intTextLength, double dbTextHeight, double dbItemMargin,
            bool blToolTip, bool txtBackGround, bool txtMeta, SolidColorBrush scbMeta, int intExtraText, double extraHeight, bool blVertical,
            bool blMultiSel, List<string> lstContextMenu,bool blRightMenu,bool isCircularImage)
        {
            try
            {
                if (obVisualPanelData.isVisible)
                {
                    // Each tile gets a 2-pixel margin around its outer Grid.
                    Grid obMainItem = new Grid();
                    obMainItem.Margin = new Thickness(2);
                    Grid obOverlapGrid = new Grid();
                    // UpdateImage and AddSelectItemAccId find rows through this Tag by strId.
                    obMainItem.Tag = obVisualPanelData;

                    obOverlapGrid.Background = new SolidColorBrush(Colors.Transparent);
                    // The context menu sits on the overlay because the overlay covers the item and
                    // receives the right click.
                    if (lstContextMenu != null && lstContextMenu.Count > 0)
                        obOverlapGrid.ContextMenu = MakeContextMenuForItem(lstContextMenu, obVisualPanelData);

                    DialogueVisualPanelItem objItem = new DialogueVisualPanelItem();
                    objItem.Tag = obVisualPanelData;
                    String strname = obVisualPanelData.strName;
                    string imagePath = obVisualPanelData.strImagePath;
                    String strCount = obVisualPanelData.strMessageCounter;
                    // The color string is parsed by ColorConverter, such as "#FF00FF00" or
                    // "Green"; an unparsable string throws, the catch below ends this call and the
                    // tile is never added. The status border is collapsed in both branches, so it
                    // stays hidden whatever the color.
                    if (obVisualPanelData.color != null)
                    {
                        SolidColorBrush obColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(obVisualPanelData.color));
                        objItem.StatusBd.Background = obColor;
                        objItem.StatusBd.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        objItem.StatusBd.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    // A count of "0" is shown as empty, so tiles with no messages show no badge.
                    objItem.CountTxt.Text = strCount == "0" ? "" : strCount;

                    // Three cases: a pack URI is loaded through the URI overload, any other
                    // non-empty value is read as a file path with strDefaultImagePath as fallback,
                    // and a null or empty path collapses the image rows to give a text-only tile.
                    if (imagePath != null && imagePath.Length > 0)
                    {
                        if (imagePath.Contains("pack://application:"))
                        {
                            ChangeImage(imagePath, objItem.Img);
                        }
                        else
                        {
                            objItem.Img.Source = ChangeImage(imagePath, obVisualPanelData.strDefaultImagePath);
                        }
                    }
                    else
                    {
                        objItem.MainGrid.RowDefinitions[0].Height = new GridLength(0);
                        objItem.TextGrid.RowDefinitions[0].Height = new GridLength(0);
                    }

                    // In multi-selection mode no hover or click handlers are attached, so
                    // evtSelected and evtDoubleClick are not raised and the border follows
                    // selection in VisualPanellstbx_SelectionChanged instead.
                    if (!blMultiSel)
                    {
                        obOverlapGrid.MouseEnter += this.ObItem_MouseEnter;
                        obOverlapGrid.MouseLeave += this.ObItem_MouseLeave;
                        obOverlapGrid.MouseLeftButtonDown += this.ObItem_MouseLeftButtonDown;
                    }
                    // The right-click handler is attached only when blRightMenu was passed to
                    // DisplayVisualPanel.
                    if (blRightMenu)
                    {
                        obOverlapGrid.MouseRightButtonDown += this.ObOverlapGrid_MouseRightButtonDown;
                    }
                    if (blToolTip)
                        obOverlapGrid.ToolTip = strname;
                    obOverlapGrid.Cursor = Cursors.Hand;

                    objItem.BorderThickness = thItemBorder;
                    objItem.SetItemWidth(dbItemWidth);
                    objItem.SetFont(ff, dbFontTextSize, dbFontCountSize, null);
                    objItem.SetImageSize(dbImageSize, isCircularImage);
                    objItem.SetMarginToItem(dbItemMargin);
                    
                    // With a text background, the name's length limit, the text height and the
                    // background choice all depend on strType.
                    if (txtBackGround)
                    {
                        int intTextType = 0;
                        int intTextIndex = 0;
                        if (obVisualPanelData.strType == "o")
                        {
                            intTextType = 1;
                            intTextIndex = 1;
                            objItem.SetTextHeight(dbTextHeight + extraHeight);
                            if (strname.Length > 0)
                            {
                                // With textLength 10 and intExtraText 5 the limit is 15, so
                                // "Conversation Starter" (20 characters) shows as "Conversation
                                // St...".
                                int intlength = intTextLength + intExtraText;
                                objItem.txt.Text = strname.Length <= intlength ? strname :
                                    strname.Substring(0, intlength) + "...";
                            }
                        }
                        else if (obVisualPanelData.strType == "s")
                        {
                            intTextType = 2;
                            intTextIndex = 2;
                            objItem.SetTextHeight(dbTextHeight);
                            if (strname.Length > 0)
                            {
                                // Type "s" uses the plain limit, so with textLength 10 the same
                                // name shows as "Conversati...", and the text height gets no
                                // extra.
                                objItem.txt.Text = strname.Length <= intTextLength ? strname :
                                    strname.Substring(0, intTextLength) + "...";
                            }
                        }
                        else
                        {
                            // Any other type shows the full name without cutting and uses the
                            // extra height.
                            intTextType = 1;
                            intTextIndex = 0;
                            objItem.SetTextHeight(dbTextHeight + extraHeight);
                            if (strname.Length > 0)
                            {
                                objItem.txt.Text = strname;
                            }
                        }
                        // The index and type pairs passed here are 1 and 1 for "o", 2 and 2 for
                        // "s", and 1 and 0 for any other type.
                        objItem.SetxtBackgroundBorderColor(intTextIndex, intTextType);
                    }
                    else
                    {
                        // Without a text background, the horizontal layout puts the cut name under
                        // the image, and an empty name collapses the text grid entirely.
                        if (!blVertical)
                        {
                            if (strname.Length > 0)
                            {
                                objItem.txt.Text = strname.Length <= intTextLength ? strname :
                                    strname.Substring(0, intTextLength) + "...";
                            }
                            else objItem.TextGrid.Visibility = System.Windows.Visibility.Collapsed;
                            objItem.SetTextHeight(dbTextHeight);
                        }
                        else
                        {
                            // The vertical layout hides the text grid and writes the cut name into
                            // CountTxt beside the image, replacing any count set above; the text
                            // wraps and column 2 is capped at 200 pixels.
                            objItem.TextGrid.Visibility = System.Windows.Visibility.Collapsed;
                            objItem.CountTxt.VerticalAlignment = VerticalAlignment.Center;
                            objItem.CountTxt.HorizontalAlignment = HorizontalAlignment.Left;
                            objItem.CountTxt.Text = strname.Length <= intTextLength ? strname :
                                strname.Substring(0, intTextLength) + "...";
                            objItem.CountTxt.TextWrapping = TextWrapping.Wrap;
                            objItem.ImageGrid.ColumnDefinitions[2].MaxWidth = 200;
                        }
                    }
                    // Meta text is set first and SetMaxTextHeight runs after it.
                    if (txtMeta)
                    {
                        objItem.SetMetaData(obVisualPanelData.strMeta, ff, dbFontCountSize, scbMeta);
                        objItem.SetMaxTextHeight();
                    }
                    
                    // The overlay is added after the item, so it is drawn on top and catches the
                    // mouse over the whole tile.
                    obOverlapGrid.Tag = objItem;
                    obMainItem.Children.Add(objItem);
                    obMainItem.Children.Add(obOverlapGrid);
                    VisualPanellstbx.Items.Add(obMainItem);
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// This function update image sources
        /// </summary>
        /// <param name="obVD"></param>
        public void UpdateImage(DialogueVisualPanelData obVD)
        {
            try
            {
                // Only rows currently drawn are searched, so an entry hidden by search, filter or
                // isVisible is not updated here.
                foreach (Object obItem in VisualPanellstbx.Items)
                {
                    if (obItem is Grid)
                    {
                        Grid obMainItem = obItem as Grid;
                        if (obMainItem.Tag != null && obMainItem.Tag is DialogueVisualPanelData)
                        {
                            DialogueVisualPanelData obVisualPanelData = obMainItem.Tag as DialogueVisualPanelData;
                            if (obVisualPanelData.strId == obVD.strId)
                            {
                                // The new path is written into the row's data object, which is the
                                // same object as in the main list, so later redraws also use it.
                                obVisualPanelData.strImagePath = obVD.strImagePath;
                                if (obMainItem.Children.Count > 0 && obMainItem.Children[0] is DialogueVisualPanelItem)
                                {
                                    DialogueVisualPanelItem objItem = obMainItem.Children[0] as DialogueVisualPanelItem;
                                    if (obVisualPanelData.strImagePath != null && obVisualPanelData.strImagePath.Length > 0)
                                    {
                                        if (obVisualPanelData.strImagePath.Contains("pack://application:"))
                                        {
                                            ChangeImage(obVisualPanelData.strImagePath, objItem.Img);
                                        }
                                        else
                                        {
                                            objItem.Img.Source = ChangeImage(obVisualPanelData.strImagePath, obVisualPanelData.strDefaultImagePath);
                                        }
                                    }
                                    else
                                    {
                                        // An empty path collapses the image rows of the existing
                                        // tile and makes it text-only.
                                        objItem.MainGrid.RowDefinitions[0].Height = new GridLength(0);
                                        objItem.TextGrid.RowDefinitions[0].Height = new GridLength(0);
                                    }
                                }
                                // The loop stops at the first match, so only one row is updated
                                // when several share an id.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }


        }

        /// <summary>
        /// This function creates context menu for item
        /// </summary>
        /// <param name="lstMenu">Menu item list for context menu</param>
        /// <param name="obVisualPanelData">Tag for each item in this context</param>
        /// <returns></returns>
        public ContextMenu MakeContextMenuForItem(List<String> lstMenu, DialogueVisualPanelData obVisualPanelData)
        {
            // A null menu list returns null, which leaves the item without a context menu.
            ContextMenu obContextMenu = null;
            try
            {
                if (lstMenu != null)
                {
                    obContextMenu = new ContextMenu();
                    // The Opened handler re-checks the enabled state each time the menu opens,
                    // rather than once at creation.
                    obContextMenu.Opened += ContextMenu1_Opened;
                    MenuItem obMenuItem;
                    foreach (String strName in lstMenu)
                    {
                        obMenuItem = new MenuItem();
                        obMenuItem.Header = strName;
                        // Every entry carries the same item data, so a click knows which item it
                        // belongs to without reading the menu.
                        obMenuItem.Tag = obVisualPanelData;

                        obMenuItem.Click += new RoutedEventHandler(MenuItem1_Click);
                        obContextMenu.Items.Add(obMenuItem);
                    }
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return obContextMenu;
        }

        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem obMenuItem = (MenuItem)sender;
                DialogueVisualPanelData obVisualPanelData = (DialogueVisualPanelData)obMenuItem.Tag;
                // The header text identifies which entry was chosen, and the args carry it
                // together with the item data.
                ItemContextMenuArgs obItemContextMenu = new ItemContextMenuArgs()
                {
                    obVisualPanelData = obVisualPanelData,
                    strName = obMenuItem.Header.ToString()
                };
                if (evtItemContextMenu != null)
                {
                    evtItemContextMenu(null, obItemContextMenu);
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        void ContextMenu1_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                ContextMenu obContextMenu = (ContextMenu)sender;
                for (int intI = 0; intI < obContextMenu.Items.Count; intI++)
                {
                    MenuItem obItem = (MenuItem)obContextMenu.Items[intI];
                    // The static flag is shared by every instance and read at open time: 0
                    // disables every entry and any other value enables them all, so a change
                    // applies the next time any menu opens.
                    if (DialogueVisualPanelList.intVisualPanelInternet == 0)
                    {
                        obItem.IsEnabled = false;
                    }
                    else obItem.IsEnabled = true;
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>
        /// This function changes border color of item when mouse is leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObItem_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;
                DialogueVisualPanelItem obDialogueVisualPanelItem = (DialogueVisualPanelItem)(obGrid.Tag);
                // The overlay's Tag holds the visual item; a transparent brush hides the hover
                // border without changing its thickness.
                obDialogueVisualPanelItem.BorderBrush = scbItemBorderTransparent;

            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// This function changes border color when mouse is hover
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObItem_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;
                DialogueVisualPanelItem obDialogueVisualPanelItem = (DialogueVisualPanelItem)(obGrid.Tag);
                // scbItemBorder comes from DisplayVisualPanel and is null before that call.
                obDialogueVisualPanelItem.BorderBrush = scbItemBorder;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// This function changes image path
        /// </summary>
        /// <param name="strImageName"></param>
        /// <param name="img"></param>
        public void ChangeImage(string strImageName, Image img)
        {
            try
            {
                // The string must be an absolute URI; a relative or malformed value throws inside
                // the try, the exception is swallowed and the image keeps its previous source.
                BitmapImage obLogo = new BitmapImage(new Uri(strImageName, UriKind.Absolute));
                img.Source = obLogo;
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception) { }
        }

        public BitmapImage ChangeImage(string strImageName, string strDefaultImage)
        {
            BitmapImage obProfileImage = null;
            try
            {
                // Treats strImageName as a file path and decodes the file into a new bitmap.
                obProfileImage = new BitmapImage();
                obProfileImage.BeginInit();
                obProfileImage.StreamSource = new FileStream(strImageName, FileMode.Open, FileAccess.Read);
                // Only the width is set, so the bitmap is decoded 100 pixels wide and its height
                // follows the image's aspect ratio.
                obProfileImage.DecodePixelWidth = 100;
                // OnLoad reads the whole stream during EndInit, which is why the file stream can
                // be disposed on the next line while the image stays usable.
                obProfileImage.CacheOption = BitmapCacheOption.OnLoad;
                obProfileImage.EndInit();
                obProfileImage.StreamSource.Dispose();
            }
            catch (System.Threading.ThreadAbortException) { obProfileImage = null; }
            catch (Exception) { obProfileImage = null; }

            // Any failure to read or decode the file falls back to the default image; if
            // strDefaultImage is null or not an absolute URI, the exception from here is not
            // caught in this method and reaches the caller.
            if (obProfileImage == null)
            {
                obProfileImage = new BitmapImage(new Uri(strDefaultImage, UriKind.Absolute));
            }
            return obProfileImage;
        }

        /// <summary>
        /// Search image Click function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The box text is trimmed and lower-cased, and text equal to the placeholder is
                // treated as empty, so a placeholder "Search" shown in the box searches for
                // nothing.
                String strSearchText = SearchTxt.Text.Trim().ToLower();
                strSearchText = strSearchText == strSearchPlaceHolderText.ToLower() ? "" : strSearchText;
                
                // Repeating the same text does nothing, so each TextChanged that leaves the
                // trimmed text unchanged does not redraw.
                if (strSearchText != strLastSearchText)
                {
                    lstDisplayVisualPanelData.Clear();
                    VisualPanellstbx.Items.Clear();
                    strLastSearchText = strSearchText;
                    // Empty text restores the whole main list; otherwise only matching names are
                    // collected from the main list.
                    if (!String.IsNullOrEmpty(strSearchText))
                    {
                        foreach (DialogueVisualPanelData obData in lstMainVisualPanelData)
                        {
                            // Prefix versus substring match: for "ab", "Abby" matches in both
                            // modes, while "Gabe" matches only when blAnyPlaceSearch is true.
                            if (!blAnyPlaceSearch)
                            {
                                if (obData.strName.ToLower().IndexOf(strSearchText) == 0)
                                {
                                    lstDisplayVisualPanelData.Add(obData);
                                }
                            }
                            else
                            {
                                if (obData.strName.ToLower().Contains(strSearchText))
                                {
                                    lstDisplayVisualPanelData.Add(obData);
                                }
                            }
                        }
                        DisplayItems(lstDisplayVisualPanelData, dbItemWidth, dbImageSize, dbfontTextSize, dbFontCountSize,
                            ffItem, intTextLength, dbTextHeight, dbItemMargin, blMainToolTip, blTxtBackground, blMetaDisplay, 
                            scbMetaColor, intExtraTextCount,
                            dbExtraTextHeight, blVerticalDisplay, blMultiSelection,lstItemContextMenu,blGlobRightMenu,isCircularImage);
                    }
                    else
                    {
                        lstDisplayVisualPanelData.AddRange(lstMainVisualPanelData);
                        DisplayItems(lstDisplayVisualPanelData, dbItemWidth, dbImageSize, dbfontTextSize, dbFontCountSize,
                            ffItem, intTextLength, dbTextHeight, dbItemMargin, blMainToolTip, 
                            blTxtBackground, blMetaDisplay, scbMetaColor,
                            intExtraTextCount, dbExtraTextHeight, blVerticalDisplay, blMultiSelection,lstItemContextMenu,blGlobRightMenu,isCircularImage);
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// add image Click function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // When adding happens outside the library, the add image only raises evtAddOutside
                // and the boxes are left alone.
                if (!isAddOutOfLibrary)
                {
                    // The first click while the search image is visible swaps the search box out
                    // and shows the add box in its place.
                    if (SearchImg.Visibility == System.Windows.Visibility.Visible)
                    {
                        this.SearchImg.Visibility = System.Windows.Visibility.Collapsed;
                        this.SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(0);
                        this.SearchTxt.Visibility = System.Windows.Visibility.Collapsed;
                        this.AddTxt.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        // A later click submits only text that is non-empty and differs from the
                        // placeholder, passing it as the evtAdd sender; when search is off the
                        // search image is collapsed, so every click comes straight to this branch.
                        if (AddTxt.Text.Length > 0 && AddTxt.Text != AddTxt.PlaceHolderText)
                        {
                            if (evtAdd != null)
                            {
                                evtAdd(AddTxt.Text, null);
                            }
                            // With search enabled, the strip switches back to the search box and
                            // the typed add text is kept; without search, the add box is cleared
                            // for the next entry.
                            if (blSearchOption)
                            {
                                this.SearchImg.Visibility = System.Windows.Visibility.Visible;
                                this.SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(34);
                                this.SearchTxt.Visibility = System.Windows.Visibility.Visible;
                                this.AddTxt.Visibility = System.Windows.Visibility.Collapsed;
                            }
                            else
                            {
                                AddTxt.Text = "";
                            }
                        }
                        else
                        {
                            // Empty or placeholder text submits nothing and only switches back to
                            // the search box when search is enabled.
                            if (blSearchOption)
                            {
                                this.SearchImg.Visibility = System.Windows.Visibility.Visible;
                                this.SearchAddGrid.ColumnDefinitions[1].Width = new GridLength(34);
                                this.SearchTxt.Visibility = System.Windows.Visibility.Visible;
                                this.AddTxt.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                    }
                }
                else
                    evtAddOutside?.Invoke(null, null);
            }
            catch (Exception)
            { }
        }

        private void ObOverlapGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;
                // Right click only reports the item; it changes neither the selection nor the
                // inner menu.
                DialogueVisualPanelData obVisualPanelData = (DialogueVisualPanelData)((DialogueVisualPanelItem)(obGrid.Tag)).Tag;
                if (evtRightClick != null)
                {
                    evtRightClick(obVisualPanelData, null);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Item click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;
                DialogueVisualPanelData obVisualPanelData = (DialogueVisualPanelData)((DialogueVisualPanelItem)(obGrid.Tag)).Tag;
                // WPF reports a double click as ClickCount 1 followed by ClickCount 2, so the
                // single-click action runs first and evtDoubleClick follows.
                if (e.ClickCount == 1)
                {
                    // Without an internal menu the click is passed on through evtSelected; with
                    // one, the click highlights the tile and opens the menu instead, and
                    // evtSelected is not raised.
                    if (!blInternalMenu)
                    {
                        if (evtSelected != null)
                        {
                            evtSelected(obVisualPanelData, null);
                        }
                    }
                    else
                    {
                        // The previous highlight is cleared first, so only one tile is gray at a
                        // time; the overlay is tinted gray at 0.7 opacity over the item.
                        ResetSelectedGrid();
                        SelectedGrid = obGrid;
                        obGrid.Background = scbSelected;
                        obGrid.Opacity = 0.7;
                        if (lstMainMenu != null)
                            this.DisplayMenuVisualPanel(obVisualPanelData);
                    }
                }
                else if (e.ClickCount == 2)
                {
                    if (evtDoubleClick != null)
                    {
                        evtDoubleClick(obVisualPanelData, null);
                    }
                }

            }
            catch (Exception)
            { }
        }

        private void ResetSelectedGrid()
        {
            try
            {
                if (SelectedGrid != null)
                {
                    // The overlay goes back to a transparent brush rather than null, which keeps
                    // it hit-testable for later clicks.
                    SelectedGrid.Background = this.scbItemBorderTransparent;
                    SelectedGrid.Opacity = 1;
                    SelectedGrid = null;
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        public void AddSelectItemAccId(string strId)
        {
            try
            {
                // Searches the drawn rows for the first data object with this id and adds that row
                // to the selection only if it is not already selected.
                foreach (Object obItem in VisualPanellstbx.Items)
                {
                    Grid obMainItem = obItem as Grid;
                    DialogueVisualPanelData obVisualPanelData = obMainItem.Tag as DialogueVisualPanelData;
                    if (obVisualPanelData.strId == strId)
                    {
                        if (!VisualPanellstbx.SelectedItems.Contains(obItem))
                            VisualPanellstbx.SelectedItems.Add(obItem);
                        break;
                    }
                    
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void VisualPanellstbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Newly selected tiles get the item border brush so selection is visible without
                // the hover handlers.
                foreach (Object obj in e.AddedItems)
                {
                    Grid obGrid = (Grid)obj;
                    DialogueVisualPanelItem obDialogueVisualPanelItem = (DialogueVisualPanelItem)(obGrid.Children[0]);
                    obDialogueVisualPanelItem.BorderBrush = scbItemBorder;
                }

                foreach (Object obj in e.RemovedItems)
                {
                    // A removed row's border is cleared only when it is no longer in
                    // SelectedItems.
                    if (!VisualPanellstbx.SelectedItems.Contains(obj))
                    {
                        Grid obGrid = (Grid)obj;
                        DialogueVisualPanelItem obDialogueVisualPanelItem = (DialogueVisualPanelItem)(obGrid.Children[0]);
                        obDialogueVisualPanelItem.BorderBrush = scbItemBorderTransparent;
                    }
                }

                if (evtMultipleSelect != null)
                {
                    // Subscribers receive the whole current selection on every change, not just
                    // the rows added or removed by it.
                    evtMultipleSelect(VisualPanellstbx.SelectedItems, null);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Shared by every instance of the control; it starts at 1, which leaves context menu
        /// entries enabled until some code sets it to 0.
        /// </summary>
        public static int intVisualPanelInternet = 1;

    }
}
