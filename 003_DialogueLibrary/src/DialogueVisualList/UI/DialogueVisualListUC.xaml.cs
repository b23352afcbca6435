/*
 * WPF user control that shows a searchable list of DialogueVisualPanelData items. It marks the
 * selected item by setting its blBold and blSelectColor flags, and it reports clicks, drops and
 * menu choices to its host through events. DisplayVisualList must run first: its first call
 * creates the DialogueVisualListProvider, binds lstView to the provider's collection and installs
 * UserFilter, and later calls only update flags and visibility. Selection goes through
 * Grid_MouseLeftButtonDown, which SelectItem also calls with a built Grid; that handler hit-tests
 * the main and status images before treating the click as a selection. The status menu keeps its
 * target item in obContextMenuData from opening until closing, so its click handlers can pass that
 * item to evtChangeStatus.
 */
using JiveLib;
using DialogueUILib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DialogueVisualList.UI
{
    public partial class DialogueVisualListUC : UserControl
    {
        /// <summary>
        /// Stays null until the first DisplayVisualList call. AddData, InsertData, GetListOfData
        /// and SelectItem(id) all dereference it, so before that call they throw, and the throw is
        /// caught.
        /// </summary>
        public DialogueVisualListProvider visualListProvider;
        /// <summary>
        /// Entries that ContextMenu_Opened builds the item menu from each time it opens; when this
        /// is null, that menu closes as soon as it opens.
        /// </summary>
        public List<DialogueContextMenuData> lstMenu;
        /// <summary>
        /// Item highlighted by the last selection in Grid_MouseLeftButtonDown. When it is null, the
        /// next selection clears the highlight on every item in the provider's list instead.
        /// </summary>
        public DialogueVisualPanel.DialogueVisualPanelData obLastSelectedItem = null;
        /// <summary>
        /// Drop and drag-over handling acts only when this is Notes.
        /// </summary>
        DialogueVisualListProvider.strListType obStrListType;
        /// <summary>
        /// Item the status menu acts on. A status-image click or the menu opening sets it, and
        /// ContextMenu_Closed clears it.
        /// </summary>
        DialogueVisualPanel.DialogueVisualPanelData obContextMenuData = null;

        /// <summary> Drag data format of a dragged note (DialogueLibrary.Logic.NewMessageDetails1, set by the message list)</summary>
        private const string strNoteFormat = "DialogueLibrary.Logic.NewMessageDetails1";

        /// <summary>
        /// When true, deselecting an item leaves its blBold flag set.
        /// </summary>
        bool blAlwaysBold = false;
        /// <summary>
        /// When true, a newly selected item gets blSelectColor false instead of true.
        /// </summary>
        bool NoSelection = false;
        /// <summary>
        /// When true, a newly selected item gets blBold false instead of true.
        /// </summary>
        bool NoBold = false;

        bool needOpenMainImage = false;
        bool needToChangeStatusOnClick = false;
        bool isAddOutside = false;

        /// <summary>
        /// Most of these events pass their payload as the sender: the clicked item, the dragged
        /// note data or the status action string. Their args carry the target item, or only mark
        /// how the event was raised.
        /// </summary>
        public event EventHandler evtSelctedItem;
        public event EventHandler evtShowMainImage;
        public event EventHandler<DialogueDropArgs> evtDrop;
        public event EventHandler<DialogueDropArgs> evtAddDrop;
        public event EventHandler<DialogueDropArgs> evtChangeStatus;
        public event EventHandler evtItemContextMenu;
        public event EventHandler evtAddItem;
        public event EventHandler evtAddOutside;

        public DialogueVisualListUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden, rather than Collapsed, keeps the text's layout space, so the list does not shift
        /// when the progress text toggles.
        /// </summary>
        public void ShowProgressText(bool isVisible, string strProgress)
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
                    ProgressTxt.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// obcVisualListData, blDummyData and strDummy are used only while visualListProvider is
        /// still null, that is on the first call. Later calls keep the existing ItemsSource and
        /// only copy the flags and set the search, add button and context menu state.
        /// </summary>
        public void DisplayVisualList(bool needToChangeStatusOnClick,bool needOpenMainImage, ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData> obcVisualListData, List<DialogueContextMenuData> lstMenu, DialogueVisualListProvider.strListType strType, bool blSearch, bool blContextMenu, bool blLocAlwaysBold, bool blDummyData = false, bool blAdd = false, bool blNoSelection = false, bool blNoBold = false, bool blAllowDrop = false, string strDummy = "",bool isAddOutside=false)
        {
            try
            {
                // Forgetting the last selection makes the next click clear the highlight on all
                // items rather than on one.
                obLastSelectedItem = null;

                //initialize the list on first time
                if (visualListProvider == null)
                {
                    visualListProvider = new DialogueVisualListProvider();
                    lstView.ItemsSource = visualListProvider.GetCollectionOfData(obcVisualListData, blDummyData, strDummy);
                    // The filter is installed on the default view of the provider's collection.
                    // RefreshTable and the search handlers refresh that same view to apply
                    // UserFilter again.
                    CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lstView.ItemsSource);
                    if (view != null) view.Filter = new Predicate<object>(UserFilter);
                    // Selecting index 0 raises ListView_SelectionChanged, which bolds and colors
                    // the first visible item. This does not set obLastSelectedItem.
                    SelectItem();
                }

                this.needToChangeStatusOnClick = needToChangeStatusOnClick;
                this.needOpenMainImage = needOpenMainImage;
                obStrListType = strType;
                NoSelection = blNoSelection;
                NoBold = blNoBold;
                this.isAddOutside = isAddOutside;
                blAlwaysBold = blLocAlwaysBold;

                if (blSearch)
                {
                    SearchStack.Visibility = Visibility.Visible;
                }
                else
                {
                    SearchStack.Visibility = Visibility.Hidden;
                }

                if (blAdd)
                {
                    AddBtn.Visibility = Visibility.Visible;

                }
                else
                {
                    AddBtn.Visibility = Visibility.Hidden;
                }

                // The search box is widened only when isAddOutside is true; otherwise its width is
                // left as it is.
                if (isAddOutside)
                {
                    SearchTxt.Width = 175;
                }


                this.lstMenu = lstMenu;

                // Either a disabled context menu or a null lstMenu removes the list view's menu.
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

        /// <summary>
        /// Hidden keeps the button's layout space. Exceptions here are rethrown unchanged.
        /// </summary>
        public void ShowAddBtn(bool isVisible)
        {
            try
            {
                if (isVisible)
                {
                    AddBtn.Visibility = Visibility.Visible;

                }
                else
                {
                    AddBtn.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void LstView_Drop(object sender, DragEventArgs e)
        {

        }

        private void LstView_DragOver(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Thin wrapper over the provider; a failure, including a provider that does not exist yet,
        /// is only logged.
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
        /// Both overloads forward the index and data to the provider unchanged.
        /// </summary>
        public  void InsertData(int index, string strName, string strId, string strPath, string strNumber)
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

        public void InsertData(int index,  DialogueVisualPanel.DialogueVisualPanelData obData)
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
        /// UserFilter treats text equal to SearchTxt.PlaceHolderText as empty, so after
        /// setPlaceholder the list is not filtered by the box.
        /// </summary>
        public void ClearSearch()
        {
            try
            {
                SearchTxt.Text = "";
                SearchTxt.setPlaceholder();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Filter predicate for the default view. It keeps an item when its strName contains the
        /// search text, compared without regard to case. Only trailing spaces are trimmed; for
        /// example "ab " becomes "ab" and keeps "Abc", but " ab" does not. Empty text, or text
        /// equal to the placeholder, keeps every item. Any exception, such as a null strName, hides
        /// the item.
        /// </summary>
        private bool UserFilter(object item)
        {
            try
            {
                string searchText = SearchTxt.Text.TrimEnd();
                
                if (!((searchText.Length > 0) && (searchText != SearchTxt.PlaceHolderText))) searchText = "";

                if (String.IsNullOrEmpty(searchText))
                    return true;
                else
                    return ((item as DialogueVisualPanel.DialogueVisualPanelData).strName.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return false;
            }
        }

        //Used to refresh the list based on entered criteria
        public void RefreshTable()
        {
            try
            {
                if (lstView != null && lstView.ItemsSource != null) CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        //When search btn is clicked
        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                RefreshTable();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //When text is entered in search box, update the list
        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (lstView != null) CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //When Id is provided from outside
        public bool SelectItem(string strId, string strGridName)
        {
            bool blIsSelecte = false;

            try
            {
                try
                {
                    var obProvider = visualListProvider.GetData(strId);
                    if (obProvider != null)//Validation incase no data found
                    {
                        SelectItem(obProvider, strGridName);
                        blIsSelecte = true;
                      
                    }
                }
                catch (Exception)
                {

                }
            }
            finally
            {

            }
            return blIsSelecte;
        }

        //get the list of available data

        public ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData> GetListOfData()
        {
            ObservableCollection<DialogueVisualPanel.DialogueVisualPanelData> obServableCollection;

            try
            {

                // A provider that does not exist yet makes this throw, and the method then returns
                // null.
                obServableCollection = visualListProvider.list;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                obServableCollection = null;
            }

            return obServableCollection;
        }

        //When dataprovider is provided from outside
        public void SelectItem(DialogueVisualPanel.DialogueVisualPanelData obVPData, string strGridName = "")
        {
            try
            {
                try
                {
                    Grid obGrd = new Grid();
                    obGrd.Name = strGridName;
                    obGrd.Tag = obVPData;
                    Grid_MouseLeftButtonDown(obGrd, null);
                }
                catch (Exception)
                {

                }
            }
            finally
            {

            }
        }

        //Focus on the first element of the list 
        public void SelectItem()
        {
            try
            {
                // lstView.Items reflects the filtered view, so this picks the first item that
                // passes the search.
                if (lstView.Items.Count > 0) lstView.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //When user selects an item from the list
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first removed and first added items are handled, which matches single
                // selection.
                if (e.RemovedItems.Count > 0)//If any previous iten is slected earlier removes the select nature
                {
                    DialogueVisualPanel.DialogueVisualPanelData obPanelData = (DialogueVisualPanel.DialogueVisualPanelData)e.RemovedItems[0];
                    if(!blAlwaysBold) obPanelData.blBold = false;
                    obPanelData.blSelectColor = false;
                }

                if (e.AddedItems.Count > 0)//updates status of newly selected item
                {
                    DialogueVisualPanel.DialogueVisualPanelData obPanelData = (DialogueVisualPanel.DialogueVisualPanelData)e.AddedItems[0];

                    if (!NoBold) obPanelData.blBold = true;
                    else obPanelData.blBold = false;

                    if (!NoSelection) obPanelData.blSelectColor = true;
                    else obPanelData.blSelectColor = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //Event to raise when an item is clicked
        public void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid grid = (Grid)sender;

                bool blShowMainImg = false;
                bool blStatusImg = false;

                //Handles the click event of main image
                DialogueVisualPanel.DialogueVisualPanelData obPanelData = (DialogueVisualPanel.DialogueVisualPanelData)grid.Tag;

                if ((needOpenMainImage && (obPanelData.strImagePath != null) && (obPanelData.strImagePath.Length > 0))|| needToChangeStatusOnClick)
                {
                    // The search covers Image descendants of the grid's parent and stops at the
                    // first image that qualifies. So when both flags are set, only whichever of
                    // MainImg or StatusImg comes first in visual order is hit-tested.
                    foreach (var obj in FindVisualChildren<Image>(((Grid)sender).Parent))
                    {

                        if (needOpenMainImage && (obj.Name == "MainImg"))//For main image 
                        {
                            Point position = e.GetPosition(obj);
                            double canvasHitHeight = obj.ActualHeight;
                            double canvasHitWidth = obj.ActualWidth;
                            // Position is relative to the image. With a 24x24 image, a click at
                            // (30, 5) is outside it and falls through to selection, while (10, 5)
                            // counts as a hit.
                            if (position.X >= 0 && position.X <= canvasHitWidth && position.Y >= 0 && position.Y <= canvasHitHeight)
                            {
                                blShowMainImg = true;
                            }

                            break;

                        }
                        else if (needToChangeStatusOnClick && (obj.Name == "StatusImg"))//For menu image 
                        {
                            Point position = e.GetPosition(obj);
                            double canvasHitHeight = obj.ActualHeight;
                            double canvasHitWidth = obj.ActualWidth;
                            if (position.X >= 0 && position.X <= canvasHitWidth && position.Y >= 0 && position.Y <= canvasHitHeight)
                            {
                                blStatusImg = true;

                                // Only an exact, case-sensitive "live" opens the menu.
                                // obContextMenuData is set first, so ContextMenu_Opened_1 uses
                                // this item and not its placement target. A hit on a non-live item
                                // still sets blStatusImg, so the click neither selects nor raises
                                // an event.
                                if (obPanelData.strQueueStatus == "live")
                                {
                                    obContextMenuData = obPanelData;
                                    obj.ContextMenu.IsOpen = true;
                                }
                            }

                            break;

                        }
                    }
                }

                if (!blShowMainImg && !blStatusImg)
                {

                    if (obLastSelectedItem != null)
                    {
                        if (!blAlwaysBold) obLastSelectedItem.blBold = false;
                        obLastSelectedItem.blSelectColor = false;
                        //Code for unselecting the current if any item was selected ealier 

                    }
                    else
                    {
                        // No remembered selection, for example after DisplayVisualList, so every
                        // item's highlight is cleared.
                        foreach (var obProvider in visualListProvider.list)
                        {
                            obProvider.blBold = false;
                            obProvider.blSelectColor = false;
                        }
                    }

                    // The event fires for a real mouse click (e not null) or for a named grid from
                    // SelectItem. It fires before this item's flags change and before
                    // lstView.SelectedItem moves.
                    if (((e != null) || ((grid.Name != null) && (grid.Name.Length > 0))) && (evtSelctedItem!=null) )
                    {
                        if ((grid.Name == null) || !(grid.Name.Length > 0))
                        {
                            evtSelctedItem.Invoke(obPanelData, null);
                        }
                        else
                        {
                            if (grid.Name == "app")
                            {
                                evtSelctedItem.Invoke(obPanelData, null);
                            } else
                            {
                                // Named programmatic selections other than "app" pass
                                // EventArgs.Empty, so subscribers can tell them apart from mouse
                                // clicks, which pass null.
                                evtSelctedItem.Invoke(obPanelData, EventArgs.Empty);
                            }
                        }
                    }

                    if (!NoBold) obPanelData.blBold = true;
                    else obPanelData.blBold = false;

                    if (!NoSelection) obPanelData.blSelectColor = true;
                    else obPanelData.blSelectColor = false;


                    // Setting SelectedItem also raises ListView_SelectionChanged, which clears the
                    // list's previously selected item and applies the same flags to this one
                    // again.
                    lstView.SelectedItem = obPanelData;
                    obLastSelectedItem = obPanelData;

                }
                else if (blShowMainImg)//Code to Raise an event when main image is clicked
                {
                    if (evtShowMainImage != null)
                    {
                        evtShowMainImage.Invoke(obPanelData, null);
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Lazy depth-first walk that yields each match before its own descendants. depObj itself
        /// is never yielded, and a null depObj yields nothing.
        /// </summary>
        public IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                        yield return (T)child;

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        #region Context Menu
        /// <summary>
        /// Status menu. It acts on the item set by the status-image click, or else on the Tag of
        /// the element the menu is placed on. The list is disabled until ContextMenu_Closed.
        /// Entries are shown by their Tag and the item's status: draft shows approve and delete;
        /// active shows draft, delete and complete; complete shows delete only; inactive hides
        /// every entry. Any other status leaves visibilities as they were.
        /// </summary>
        private void ContextMenu_Opened_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var contextMenu = sender as ContextMenu;
                var panel = obContextMenuData ?? ((contextMenu.PlacementTarget as FrameworkElement)?.Tag as DialogueVisualPanel.DialogueVisualPanelData);
                obContextMenuData = panel;

                lstView.IsEnabled = false;

                foreach (var item in contextMenu.Items)
                {
                    var menuItem = item as MenuItem;
                    var tag = menuItem.Tag.ToString();

                    switch (panel.strDataStatus.ToLower())
                    {
                        case "draft":
                            menuItem.Visibility = (tag == "approve" || tag == "delete") ? Visibility.Visible : Visibility.Collapsed;
                            break;

                        case "active":
                            menuItem.Visibility = (tag == "draft" || tag == "delete" || tag == "complete") ? Visibility.Visible : Visibility.Collapsed;
                            break;

                        case "complete":
                            menuItem.Visibility = (tag == "delete") ? Visibility.Visible : Visibility.Collapsed;
                            break;

                        case "inactive":
                            menuItem.Visibility = Visibility.Collapsed;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Clearing the target lets the next opening fall back to its placement target when no
        /// status-image click set one.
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

        /// <summary>
        /// Raises evtChangeStatus with the action name as the sender and the menu's target item in
        /// obNoteData. The draft, delete and complete handlers below do the same with their own
        /// action names.
        /// </summary>
        private void ApproveMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;

                var obPanel = obContextMenuData;
                if (evtChangeStatus != null)
                {
                    evtChangeStatus.Invoke("approve", new DialogueDropArgs() { obNoteData = obPanel });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;

                var obPanel = obContextMenuData;
                if (evtChangeStatus != null)
                {
                    evtChangeStatus.Invoke("delete", new DialogueDropArgs() { obNoteData = obPanel });
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DraftMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;

                var obPanel = obContextMenuData;
                if (evtChangeStatus != null)
                {
                    evtChangeStatus.Invoke("draft", new DialogueDropArgs() { obNoteData = obPanel });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        

        //set loader colour
        private void CircularProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Gives all nine segments of the loader the app's main color.
            try
            {
                CircularProgressBar obCurButton = (CircularProgressBar)sender;

                StyleLibrary obStyle = StyleLibrary.Instance();

                obCurButton.C0.Fill = obStyle.scbAppMainColor;
                obCurButton.C1.Fill = obStyle.scbAppMainColor;
                obCurButton.C2.Fill = obStyle.scbAppMainColor;
                obCurButton.C3.Fill = obStyle.scbAppMainColor;
                obCurButton.C4.Fill = obStyle.scbAppMainColor;
                obCurButton.C5.Fill = obStyle.scbAppMainColor;
                obCurButton.C6.Fill = obStyle.scbAppMainColor;
                obCurButton.C7.Fill = obStyle.scbAppMainColor;
                obCurButton.C8.Fill = obStyle.scbAppMainColor;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //When loader visibility changes
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                Grid grd = (Grid)sender;

                if (grd.Children.Count > 0)
                {
                    if (grd.Visibility == Visibility.Visible)
                    {
                        ((CircularProgressBar)grd.Children[0]).Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ((CircularProgressBar)grd.Children[0]).Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CompleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;

                var obPanel = obContextMenuData;
                if (evtChangeStatus != null)
                {
                    evtChangeStatus.Invoke("complete", new DialogueDropArgs() { obNoteData = obPanel });
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Inactive items, compared without regard to case, lose the status image's context menu,
        /// so it cannot open for them.
        /// </summary>
        private void StatusImg_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var img = sender as Image;
                var obPanel = img.Tag as DialogueVisualPanel.DialogueVisualPanelData;

                if(obPanel.strDataStatus.ToLower() == "inactive")
                {
                    img.ContextMenu = null;
                }

               
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Item menu. It is rebuilt from lstMenu on every opening, for the item stored in the
        /// menu's Tag. Each entry carries the menu id as Name, the label as Header and the item as
        /// Tag. An entry is enabled only when DialogueVisualListProvider.intVisualListInternet is
        /// nonzero and the item's blContextMenu is true.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                ContextMenu objMenu = (ContextMenu)sender;

                if (lstMenu != null)
                {
                    DialogueVisualPanel.DialogueVisualPanelData obOpenedItem = (DialogueVisualPanel.DialogueVisualPanelData)objMenu.Tag;

                    // Clearing first stops entries from piling up across openings.
                    objMenu.Items.Clear();//Clears the itesm in the menu and all eventes associaed with it 

                    foreach (var szItem in lstMenu)
                    {
                        bool blIsCurClientMenu = obOpenedItem.blContextMenu;

                        var menuItem = new MenuItem();
                        menuItem.Header = szItem.name;
                        menuItem.Tag = obOpenedItem;
                        menuItem.Click += MenuItem1_Click;
                        menuItem.Name = szItem.id;

                        objMenu.Items.Add(menuItem);

                        if ((DialogueVisualListProvider.intVisualListInternet==0) || (!blIsCurClientMenu))
                        {
                            menuItem.IsEnabled = false;

                        }
                        else
                        {
                            menuItem.IsEnabled = true;
                        }
                    }

                }
                else
                {
                    objMenu.IsOpen = false;
                }



            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender passed on is the clicked MenuItem, so handlers read the menu id from Name and
        /// the item from Tag. Exceptions, including those thrown by subscribers, are swallowed.
        /// </summary>
        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (evtItemContextMenu != null)
                {
                    evtItemContextMenu.Invoke(sender, null);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Only Notes lists accept drops. The dragged note data, read in strNoteFormat, is the
        /// sender, and the args hold the list type and the item dropped onto.
        /// </summary>
        private void Grid_Drop(object sender, DragEventArgs e)
        {
            try
            {
                Grid grid = (Grid)sender;

                DialogueVisualPanel.DialogueVisualPanelData obPanelData = (DialogueVisualPanel.DialogueVisualPanelData)grid.Tag;

                if (obStrListType == DialogueVisualListProvider.strListType.Notes)
                {
                    object obNoteDetails = e.Data.GetData(strNoteFormat);


                    if (evtDrop!=null) evtDrop.Invoke(obNoteDetails, new DialogueDropArgs() { obStrListType = DialogueVisualListProvider.strListType.Notes, obNoteData = obPanelData });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When the drag does not carry note data, the effect is set to None and the target shows
        /// no drop. Other list types leave the effects as they are.
        /// </summary>
        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            try
            {

                if (obStrListType == DialogueVisualListProvider.strListType.Notes)
                {
                    object obcDraggedData=null;
                    try
                    {
                        obcDraggedData = e.Data.GetData(strNoteFormat);
                    }
                    catch(Exception)
                    {

                    }


                    if (obcDraggedData == null)
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #region AddBtn
        /// <summary>
        /// The add request carries no sender or data.
        /// </summary>
        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (evtAddItem != null) evtAddItem.Invoke(null, null);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Like Grid_Drop, but the args carry no target item, because the note was dropped on the
        /// add button rather than on an item.
        /// </summary>
        private void AddBtn_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (obStrListType == DialogueVisualListProvider.strListType.Notes)
                {
                    object obNoteDetails = e.Data.GetData(strNoteFormat);

                    if (evtAddDrop != null) evtAddDrop.Invoke(obNoteDetails, new DialogueDropArgs() { obStrListType = DialogueVisualListProvider.strListType.Notes });


                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Add

        private void ViewDtMI_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selected item nothing is raised.
                if (lstView.SelectedIndex > -1)
                {
                    if (evtItemContextMenu != null)
                    {
                        //Raised as the item menu's "view" entry does: a MenuItem named by the menu id, tagged with the item
                        evtItemContextMenu.Invoke(new MenuItem() { Name = "view", Tag = (DialogueVisualPanel.DialogueVisualPanelData)lstView.SelectedItem }, null);
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The add image raises evtAddOutside only when the last DisplayVisualList call passed
        /// isAddOutside true.
        /// </summary>
        private void AddImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try
            {
                if (isAddOutside)
                {
                    evtAddOutside?.Invoke(null, null);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
