/*
 * A WPF user control that shows VisualPanelData items in lstView, with an optional search box, add
 * button and per-item context menu. DisplayVisualList creates a VisualListProvider only when none
 * exists, binds the provider's collection to the list and attaches UserFilter to that collection's
 * default view. Later calls only update colours, flags and visibility, so ResetVisualList must run
 * before new data can be bound. The Add, Insert and Remove methods forward to the provider and
 * edit the bound collection directly. Item clicks, SelectItem and ListView selection changes set
 * blBold and blSelectColor on the data items and raise evtSelctedItem. The context menu is rebuilt
 * from lstMenu each time it opens, and its clicks raise evtItemContextMenu.
 */
namespace VisualList.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using VisualPanel;
    using System.Collections.ObjectModel;

    /// <summary>
    ///  <local:VisualListUC x:Name="uiVisualList" Grid.Column = "0" Grid.Row="0"  />
    /// </summary>
    public partial class VisualListUC : UserControl
    {
        /// <summary>
        /// Holds the collection bound to lstView. It stays null until the first DisplayVisualList
        /// call and is nulled again by ResetVisualList, and while it is null the data-editing
        /// methods do nothing.
        /// </summary>
        public VisualListProvider visualListProvider;
        public List<ContextMenuData> lstMenu;    
        /// <summary>
        /// Static, so each DisplayVisualList call on any instance overwrites the value seen by
        /// every VisualListUC.
        /// </summary>
        public static SolidColorBrush scbTextColor;
        /// <summary>
        /// Compared with strListType.Notes in the drag and drop handlers.
        /// </summary>
        private VisualListProvider.strListType obStrListType;
        /// <summary>
        /// The sender is the clicked VisualPanelData. The args are null for an ordinary row click
        /// and a new EventArgs instance when the click lands on the row's RightImg image, which
        /// lets handlers tell the two apart.
        /// </summary>
        public event EventHandler evtSelctedItem;
        public event EventHandler<DropArgs> evtDrop;
        public event EventHandler<DropArgs> evtAddDrop;
        /// <summary>
        /// Handlers receive either a MenuItem as sender (from MenuItem1_Click, with the item's data
        /// in Tag and the menu id in Name) or the selected VisualPanelData (from ViewDtMI_Click).
        /// </summary>
        public event EventHandler evtItemContextMenu;
        public VisualListUC()
        {
            InitializeComponent();                       
        }

        /// <summary>
        /// Only drops the reference. The collection and its items are untouched, but the next
        /// DisplayVisualList call will create a new provider and rebind.
        /// </summary>
        public void ResetVisualListProvider()
        {
            try
            {
                visualListProvider = null;
            }
            catch(Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public bool IsViaualPanelProviderNul()
        {
            return visualListProvider == null;
        }
        /// <summary>
        /// The search text is cleared while ItemsSource is still set, so SearchTxt_TextChanged
        /// refreshes the old view before it is unbound.
        /// </summary>
        public void ResetVisualList()
        {
            try
            {
                SearchTxt.Text = "";
                ResetVisualListProvider();
                lstView.ItemsSource = null;
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }



        /// <summary>
        /// The item last highlighted through the click path. It is nulled on every
        /// DisplayVisualList call, and while it is null the next click clears the highlight on
        /// every item instead of just one.
        /// </summary>
        public VisualPanelData obLastSelectedItem = null;
        private bool blAlwaysBold = false;
        private bool NoSelection = false;
        private bool NoBold = false;
        private bool isToolTipRequired = false;
        /// <summary>
        /// Binds data only when no provider exists. For example, a second call with a different
        /// obcVisualListData keeps showing the first collection, and only the colours, flags,
        /// search box, add button and menu are updated. blDummyData and strDummy are passed on to
        /// the provider's generator.
        /// </summary>
        public void DisplayVisualList(bool isToolTipRequired,SolidColorBrush scbBackGround,SolidColorBrush scbTextColor,ObservableCollection<VisualPanelData> obcVisualListData, List<ContextMenuData> lstMenu, VisualListProvider.strListType strType,
            bool blSearch, bool blContextMenu, bool blLocAlwaysBold, bool blDummyData = false, bool blAdd = false, bool blNoSelection = false, bool blNoBold = false,bool blAllowDrop = false, string strDummy = "")
        {
            try
            {
                VisualListUC.scbTextColor = scbTextColor;
                this.isToolTipRequired = isToolTipRequired;
                lstView.Background = scbBackGround;
                obLastSelectedItem = null;
                if (visualListProvider == null)
                {
                    visualListProvider = new VisualListProvider();
                    // GetCollectionOfData returns the caller's collection itself when one is
                    // given, so later edits through the provider appear in both places.
                    lstView.ItemsSource = visualListProvider.GetCollectionOfData(obcVisualListData, blDummyData, strDummy);
                    CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lstView.ItemsSource);
                    // The filter sits on the default view, which WPF shares among all bindings to
                    // the same collection, so other controls bound to it are filtered too.
                    view.Filter = UserFilter;
                    // This runs before the flags below are stored. The SelectionChanged it
                    // triggers therefore uses the NoBold, NoSelection and blAlwaysBold values from
                    // the previous call, all false on first use.
                    SelectItem();
                }               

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
                    SearchStack.Visibility = Visibility.Collapsed;
                }

                if (blAdd)
                {
                    AddBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    AddBtn.Visibility = Visibility.Collapsed;
                }

                this.lstMenu = lstMenu;
                // Once set to null, the list's context menu is never restored by later calls, even
                // if they pass a menu.
                if (!blContextMenu || lstMenu == null)
                {
                    lstView.ContextMenu = null;                                                                             
                }
            }
            catch (Exception e)
            {
                // Exceptions are swallowed unless VisualListProvider.blDisplayEx is set.
                if (VisualListProvider.blDisplayEx)
                    throw e;
            }
         
        }

        public void AddData(string strName, string strId, string strPath, string strNumber,string strMeta, bool blBold)
        {
            if (visualListProvider != null)
                visualListProvider.AddData(strName, strId, strPath, strNumber,strMeta, blBold);
        }
        public void InsertData(int index, string strName, string strId, string strPath, string strNumber)
        {
            if (visualListProvider != null)
                visualListProvider.InsertData(index, strName, strId, strPath, strNumber);
        }
        public void InsertData(int index, VisualPanelData obData)
        {
            if (visualListProvider != null)
                visualListProvider.InsertData(index, obData);
        }
        /// <summary>
        /// Skips the insert when an item with the same strId is already present.
        /// </summary>
        public void InsertUniqueData(int index, VisualPanelData obData)
        {
            if (visualListProvider != null)
                visualListProvider.InsertUniqueData(index, obData);
        }
        public void RemoveData(string strId)
        {
            try
            {
                if (visualListProvider != null)
                {
                    visualListProvider.RemoveData(strId);
                }
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }
        /// <summary>
        /// Trailing whitespace is trimmed, and the placeholder text counts as an empty search,
        /// which shows every item. Otherwise the match is a case-insensitive substring test on
        /// strName. For example, "ann " becomes "ann" and matches "Joanna".
        /// </summary>
        private bool UserFilter(object item)
        {
            string strText = SearchTxt.Text.TrimEnd(null);
            if(strText.Length <= 0 || strText == SearchTxt.PlaceHolderText)
            {
                strText = "";
            }
            if (String.IsNullOrEmpty(strText))
                return true;
            else
                return ((item as VisualPanelData).strName.IndexOf(strText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Refreshing the view re-runs UserFilter against the current search text.
        /// </summary>
        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
            }
            catch (Exception ex)
            {
                if (VisualListProvider.blDisplayEx)
                    throw ex;
            }
        }

        private void SearchTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The check skips the refresh while the list or its source is not set, for example
                // after ResetVisualList.
                if (lstView != null && lstView.ItemsSource!= null)
                    CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
            }
            catch (Exception ex)
            {
                if (VisualListProvider.blDisplayEx)
                    throw ex;
            }
        }

        /// <summary>
        /// Selects an item programmatically by wrapping it in a throwaway Grid and calling the
        /// click handler with null args. Null args skip the RightImg hit test and do not raise
        /// evtSelctedItem.
        /// </summary>
        public void SelectItem(VisualPanelData obVPData)
        {          
            try
            {
                try
                {

                    Grid obGrid = new Grid();
                    obGrid.Tag = obVPData;
                    Grid_MouseLeftButtonDown(obGrid, null);
                }
                catch (Exception) { }
            }
            finally
            {
              
            }
        }

        public void SelectItem()
        {
           
            try
            {
                // Setting SelectedIndex fires ListView_SelectionChanged, which applies the bold
                // and colour flags to the first item.
                if (lstView.Items.Count > 0)
                    lstView.SelectedIndex = 0;
            }
            catch(Exception e)
            {
                throw;
            }
        }
        /// <summary>
        /// Only the first removed item and the first added item are handled. The removed item keeps
        /// its bold when blAlwaysBold is set, and the added item gets bold and select colour unless
        /// NoBold or NoSelection is set.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                VisualPanelData obVPDRemoved = (VisualPanelData)e.RemovedItems[0];

                if (!blAlwaysBold)
                    obVPDRemoved.blBold = false;
                
                obVPDRemoved.blSelectColor = false;
            }
           

            if (e.AddedItems.Count > 0)
            {
                VisualPanelData obVPDAdded = (VisualPanelData)e.AddedItems[0];
                if (!NoBold)
                    obVPDAdded.blBold = true;
                else
                    obVPDAdded.blBold = false;

                if (!NoSelection)
                    obVPDAdded.blSelectColor = true;
                else
                    obVPDAdded.blSelectColor = false;
            }
        }

        /// <summary>
        /// A lazy, depth-first walk of the visual tree that yields each match before its own
        /// descendants and continues below matches.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
        where T : DependencyObject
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
        /// The row Grid's Tag holds its VisualPanelData. When the item has a right-image path and a
        /// real mouse event, the click is tested against the first Image named RightImg. For
        /// example, with a 24×24 image, a click at (10, 30) relative to it has Y greater than 24,
        /// so it is treated as an ordinary selection.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                bool blRightImage = false;
                Grid obGrid = (Grid)sender;
                VisualPanelData obVPD = (VisualPanelData)obGrid.Tag;
                if (obVPD.strRightImagePath != null && obVPD.strRightImagePath.Length > 0 && e != null)
                {
                    // The search starts from the grid's parent so that sibling elements of the row
                    // grid are included.
                    foreach (Image descendant in FindVisualChildren<Image>(((Grid)sender).Parent))
                    {
                        if (descendant.Name == "RightImg")
                        {
                            Point location = e.GetPosition(descendant);
                            double dbActHeight = descendant.ActualHeight;
                            double dbActWidth = descendant.ActualWidth;
                            if (location.X >= 0.0 && location.X <= dbActWidth && location.Y >= 0.0 && location.Y <= dbActHeight)
                            {
                                blRightImage = true;
                            }
                            // The loop stops at the first RightImg found, whether or not it was
                            // hit.
                            break;
                        }
                    }

                }
                if (!blRightImage)
                {
                    // With no recorded previous item, every item in the provider list is cleared,
                    // including bold that blAlwaysBold would otherwise keep.
                    if (obLastSelectedItem != null)
                    {
                        if (!blAlwaysBold)
                            obLastSelectedItem.blBold = false;
                        obLastSelectedItem.blSelectColor = false;
                    }
                    else
                    {
                        foreach (VisualPanelData objVPD in visualListProvider.list)
                        {
                            objVPD.blBold = false;
                            objVPD.blSelectColor = false;
                        }
                    }

                    // The event is raised before the new highlight is applied, and only for real
                    // clicks.
                    if (e != null && evtSelctedItem != null)
                    {
                        evtSelctedItem(obVPD, null);
                    }

                    if (!NoBold)
                        obVPD.blBold = true;
                    else
                        obVPD.blBold = false;

                    if (!NoSelection)
                        obVPD.blSelectColor = true;
                    else
                        obVPD.blSelectColor = false;

                    // Setting SelectedItem also fires ListView_SelectionChanged, which applies the
                    // same flag rules and clears the previously selected item.
                    lstView.SelectedItem = obVPD;
                    obLastSelectedItem = obVPD;
                }
                else
                {
                    // A click on the right image raises the event but leaves the selection and
                    // highlights unchanged.
                    if (e != null && evtSelctedItem != null)
                    {
                        evtSelctedItem(obVPD, new EventArgs());
                    }

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }
        /// <summary>
        /// The menu is rebuilt on every opening from lstMenu. Each entry gets the menu's Tag data,
        /// the entry name as Header and the entry id as Name. If an id is not a valid WPF element
        /// name, the Name assignment throws and the loop stops, and the catch only logs it.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstMenu != null)
                {
                    ContextMenu cm = (ContextMenu)sender;
                    VisualPanelData obNoteData = (VisualPanelData)cm.Tag;
                    cm.Items.Clear();
                    for (int index = 0; index < lstMenu.Count; index++)
                    {
                        ContextMenuData obCMD = lstMenu[index];
                        bool blEnable = obNoteData.blContextMenu;
                        MenuItem mi1 = new MenuItem();
                        mi1.Header = obCMD.name;
                        mi1.Tag = obNoteData;
                        mi1.Click += MenuItem1_Click;
                        mi1.Name = obCMD.id;
                        cm.Items.Add(mi1);

                    }
                }
                else
                {
                    ContextMenu cm = (ContextMenu)sender;
                    // With no menu list, the menu is closed as soon as it opens.
                    cm.IsOpen = false;
                }
            }
            catch (Exception es)
            {
                Console.WriteLine(es.StackTrace);
            }
        }


        /// <summary>
        /// The MenuItem is passed on as sender so that handlers can read the data from Tag and the
        /// id from Name. Exceptions thrown by handlers are swallowed.
        /// </summary>
        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (evtItemContextMenu != null)
                {
                    evtItemContextMenu(sender, null);
                }
            }
            catch(Exception e1)
            {

            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            try
            {
                Grid obGrid = (Grid)sender;
                VisualPanelData obVPD = (VisualPanelData)obGrid.Tag;
                if (obStrListType == VisualListProvider.strListType.Notes)
                {

                }              
            }
            catch (Exception ee)
            {

            }
        }
        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                if (obStrListType == VisualListProvider.strListType.Notes)
                {
                    object value = null;

                    if (value == null)
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
            }
            catch (Exception exp)
            {

            }
        }

        /// <summary>
        /// Runs once per row grid when it loads, so rows use the lstMenu and isToolTipRequired
        /// values in effect at that moment.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Invisible the context menu if menu list is empty
                if (lstMenu == null)
                {
                    (sender as Grid).ContextMenu = null;                    
                }

                if (isToolTipRequired)
                {
                    if (sender != null && sender is Grid)
                    {
                        Grid obGrid = sender as Grid;
                        if (obGrid.Tag != null && obGrid.Tag is VisualPanelData)
                        {
                            VisualPanelData obVPD = obGrid.Tag as VisualPanelData;
                            // The tooltip repeats the item's name.
                            obGrid.ToolTip = obVPD.strName;
                        }

                    }
                }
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
                if (obStrListType == VisualListProvider.strListType.Notes)
                {

                }             
            }
            catch (Exception exp)
            {

            }
        }

        /// <summary>
        /// Raises evtItemContextMenu with the selected data item only when a row is selected.
        /// </summary>
        private void ViewDtMI_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstView.SelectedIndex > -1)
                {
                    if (evtItemContextMenu != null)
                    {
                        evtItemContextMenu((VisualPanelData)lstView.SelectedItem, null);
                    }
                }
            }
            catch (Exception exp)
            {
                if (VisualListProvider.blDisplayEx)
                    throw;
            }
        }

        private void AddImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
