using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using SolreVex.Library;
using SolreVex.CustomControl.Documents.Library;
using SolreVex.CustomControl.Documents.Library.Logic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace SolreVex.CustomControl.Documents
{
    /// <summary>
    /// Interaction logic for DocumentsGridView.xaml
    /// </summary>
    public partial class DocumentsGridView : UserControl
    {
        public DocumentsLogic obDocumentsLogic = null;

        public List<document> lstSelectedDocument = new List<document>();
        private GridViewColumnHeader _lastHeaderClicked = null;
        private ListSortDirection _lastDirection = ListSortDirection.Descending;

        CommonFunction obCommonFun = null;

        public event EventHandler evtView;
        public event EventHandler evtScrollChanged;
        public event EventHandler evtSelection;
        public event EventHandler evtDownload;
        public event EventHandler evtUpdateColWidth;
        public event EventHandler evtChangePage;

        Dictionary<string, double> dicColWidth = null;

        ObservableCollection<document> lstDocuments = null;

        public bool isDragDropAllow = false;
        public bool isRightClickSelection = false;
        bool isDragStart = false;

        public DocumentsGridView()
        {
            InitializeComponent();

            obCommonFun = CommonFunction.GetInstance();

            Documentslstbx.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBox_ScrollChanged));
            Documentstbx.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(listBox_ScrollChanged));
        }

        public ListBox GetFilesList()
        {
            return Documentslstbx;
        }

        public void RefreshDocumentsGridView(DocumentsLogic obDocumentsLogic, Dictionary<string, double> dicColWidth, bool isDragDropAllow, bool isRightClickSelection, bool isFilesHasGroups)
        {
            this.obDocumentsLogic = obDocumentsLogic;
            this.isDragDropAllow = isDragDropAllow;
            this.isRightClickSelection = isRightClickSelection;

            if (dicColWidth != null)
            {
                this.dicColWidth = dicColWidth;
                UpdateColumnWidth(isFilesHasGroups);
            }
            else
            {
                UpdateDefaultColumnWidth(isFilesHasGroups);
            }           
        }      

        private void UpdateColumnWidth(bool isFilesHasGroups)
        {
            try
            {
                FileListDataContext obFileListDataContext = new FileListDataContext();

                obFileListDataContext.dbNameColWidth = dicColWidth["name"];

                if (isFilesHasGroups)
                    obFileListDataContext.dbTypeColWidth = dicColWidth["type"];
                else
                    obFileListDataContext.dbTypeColWidth = 0;

                obFileListDataContext.dbDateColWidth = dicColWidth["date"];
                obFileListDataContext.dbStatusColWidth = dicColWidth["status"];
                obFileListDataContext.strGroupName= obDocumentsLogic!=null?obDocumentsLogic.strGroupName:"";

                if (dicColWidth.ContainsKey("progress"))
                {
                    obFileListDataContext.dbProgressColWidth = dicColWidth["progress"];
                }
                else
                {
                    dicColWidth.Add("progress", 150);
                    obFileListDataContext.dbProgressColWidth = dicColWidth["progress"];
                    if (evtUpdateColWidth != null) evtUpdateColWidth(dicColWidth, null);
                }

                obFileListDataContext.evtNameUpdate += new EventHandler(ObFileListDataContext_evtNameUpdate);
                obFileListDataContext.evtDateUpdate += new EventHandler(ObFileListDataContext_evtDateUpdate);
                obFileListDataContext.evtStatusUpdate += new EventHandler(ObFileListDataContext_evtStatusUpdate);
                obFileListDataContext.evtTypeUpdate += new EventHandler(ObFileListDataContext_evtTypeUpdate);
                obFileListDataContext.evtProgressUpdate += new EventHandler(ObFileListDataContext_evtProgressUpdate);

                this.DocumentsTableGrid.DataContext = obFileListDataContext;
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void UpdateDefaultColumnWidth(bool isFilesHasGroups)
        {
            try
            {
                FileListDataContext obFileListDataContext = new FileListDataContext();

                obFileListDataContext.dbNameColWidth = 250;

                if (isFilesHasGroups)
                    obFileListDataContext.dbTypeColWidth = 250;
                else
                    obFileListDataContext.dbTypeColWidth = 0;

                obFileListDataContext.dbDateColWidth = 250;
                obFileListDataContext.dbStatusColWidth = 75;
                obFileListDataContext.dbProgressColWidth = 150;

                this.DocumentsTableGrid.DataContext = obFileListDataContext;
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        void ObFileListDataContext_evtProgressUpdate(object sender, EventArgs e)
        {
            try
            {
                dicColWidth["progress"] = (double)sender;
                if (evtUpdateColWidth != null) evtUpdateColWidth(dicColWidth, null);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        void ObFileListDataContext_evtTypeUpdate(object sender, EventArgs e)
        {
            try
            {
                dicColWidth["type"] = (double)sender;
                if (evtUpdateColWidth != null) evtUpdateColWidth(dicColWidth, null);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        void ObFileListDataContext_evtStatusUpdate(object sender, EventArgs e)
        {
            try
            {
                dicColWidth["status"] = (double)sender;
                if (evtUpdateColWidth != null) evtUpdateColWidth(dicColWidth, null);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        void ObFileListDataContext_evtDateUpdate(object sender, EventArgs e)
        {
            try
            {
                dicColWidth["date"] = (double)sender;
                if (evtUpdateColWidth != null) evtUpdateColWidth(dicColWidth, null);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        void ObFileListDataContext_evtNameUpdate(object sender, EventArgs e)
        {
            try
            {
                dicColWidth["name"] = (double)sender;
                if (evtUpdateColWidth != null) evtUpdateColWidth(dicColWidth, null);
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        void listBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
           try
            {
                if (evtScrollChanged != null) evtScrollChanged(null, null);
                if (e.VerticalChange > 0 && e.VerticalOffset == ((ScrollViewer)e.OriginalSource).ScrollableHeight && obDocumentsLogic != null && obDocumentsLogic.lstDocuments.Count / 100 == obDocumentsLogic.intPageNumber)
                {
                    obDocumentsLogic.intPageNumber++;
                    if (evtChangePage != null) evtChangePage(null, null);
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException) throw;
            }
        }
        
        #region Selection Related Methods
        
        public void UnselectAllDocuments()
        {
            try
            {
                for (int i = 0; i < lstSelectedDocument.Count; i++)
                {
                    lstSelectedDocument[i].blSelect = false;
                }

                lstSelectedDocument.Clear();
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void UnSelectLastSelectedGrid()
        {
            try
            {
                if (lstDocuments!=null)
                {
                    foreach (document item in lstDocuments)
                    {
                        item.blSelect = false;
                    }
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        #endregion

        public void SetHeight(double dbHeight)
        {
            try
            {
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void SelectionOfDocument(document obDocumentData)
        {
            try
            {
                if ((obDocumentData.queuestatus == "live" && obCommonFun.GetInternetValue() != 0) | (obDocumentData.queuestatus == "queue" && obCommonFun.GetInternetValue() == 0))
                {
                    if (!obDocumentData.blSelect || lstSelectedDocument.Count > 0)
                    {
                        if (lstSelectedDocument.Count == 0 && !obDocumentData.blSelect)
                        {
                            UnSelectLastSelectedGrid();
                        }
                        obDocumentData.blSelect = !obDocumentData.blSelect;
                    }
                    else
                    {
                        if (lstSelectedDocument.Count == 0 && !obDocumentData.blSelect)
                        {
                            UnSelectLastSelectedGrid();
                            obDocumentData.blSelect = true;
                        }
                    }


                    if (obDocumentData.blSelect)
                    {
                        lstSelectedDocument.Add(obDocumentData);
                    }
                    else
                        lstSelectedDocument.Remove(obDocumentData);

                    if (evtSelection != null) evtSelection(obDocumentData, null);
                }
                else if (obCommonFun.GetInternetValue() == 0)
                {
                    if (obDocumentData.blSelect)
                    {
                        obDocumentData.blSelect = false;

                        lstSelectedDocument.Remove(obDocumentData);
                        if (evtSelection != null) evtSelection(obDocumentData, null);
                    }
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        #region Mouse Events
        private void ViewImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void SelectionGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (isRightClickSelection)
                {
                    SelectionOfDocument(((sender as Border).Tag as document));
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void SelectionGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!isDragDropAllow)
                {
                    //Here sender will be border                
                    if (obDocumentsLogic == null || !obDocumentsLogic.blSelection)
                    {
                        bool isFileNameORImageClicked = false;
                        foreach (var item in FindVisualChildren<Image>(((Border)sender).Parent))
                        {
                            if (item.Name == "ViewImg")
                            {
                                var pos = e.GetPosition(item);
                                double h1 = item.ActualHeight;
                                double w1 = item.ActualWidth; ;
                                if (pos.X >= 0 && pos.X <= w1 && pos.Y >= 0 && pos.Y <= h1)
                                {
                                    isFileNameORImageClicked = true;
                                }
                                break;
                            }
                        }
                        if (!isFileNameORImageClicked)
                        {
                            foreach (var item in FindVisualChildren<TextBlock>(((Border)sender).Parent))
                            {
                                if (item.Name == "FileNameTb")
                                {
                                    var pos = e.GetPosition(item);
                                    double h1 = item.ActualHeight;
                                    double w1 = item.ActualWidth; ;
                                    if (pos.X >= 0 && pos.X <= w1 && pos.Y >= 0 && pos.Y <= h1)
                                    {
                                        isFileNameORImageClicked = true;
                                    }
                                    break;
                                }
                            }
                            if (!isFileNameORImageClicked)
                            {
                                if (evtView != null) evtView(((((Border)sender).Tag) as document), null);
                            }
                            else
                            {
                                if (evtDownload != null) evtDownload(((((Border)sender).Tag) as document), null);
                            }
                        }
                        else
                        {
                            if (evtDownload != null) evtDownload(((((Border)sender).Tag) as document), null);
                        }
                    }
                    else
                        SelectionOfDocument(((sender as Border).Tag as document));
                }
                else
                {
                    isDragStart = true;
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isDragDropAllow && isDragStart && e.LeftButton == MouseButtonState.Pressed)
                {
                    Border dragedFrom = sender as Border;                  
                    document docMember = dragedFrom.Tag as document;

                    DragDrop.DoDragDrop(dragedFrom, docMember, DragDropEffects.Move); 
                    isDragStart = false;
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }
        #endregion            

        #region Factory Methods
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

        #endregion

        #region sorting
        //Get header clicked
        void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                var headerClicked = e.OriginalSource as GridViewColumnHeader;           

                if (headerClicked != null)
                {
                    if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                    {
                        ListSortDirection direction;

                        //Set sort order
                        if (headerClicked != _lastHeaderClicked)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            if (_lastDirection == ListSortDirection.Ascending)
                            {
                                direction = ListSortDirection.Descending;
                            }
                            else
                            {
                                direction = ListSortDirection.Ascending;
                            }
                        }                      

                        var columnBinding = headerClicked.Column.Header.ToString().ToLower().Replace(" ", "");
                        columnBinding = (columnBinding == "date") ? "updatedsort" : columnBinding; //Here we are using Updatedsort for sorting 
                        columnBinding = columnBinding == "type" ? "groupname" : columnBinding == "status" ? "datastatus" : columnBinding;

                        Sort(columnBinding, direction);

                        if (direction == ListSortDirection.Ascending)
                        {
                            headerClicked.Column.HeaderTemplate = BaseGrid.Resources["UpHeaderDataTemplete"] as DataTemplate;
                        }
                        else
                        {
                            headerClicked.Column.HeaderTemplate = BaseGrid.Resources["DownHeaderDataTemplete"] as DataTemplate;
                        }

                        // Remove arrow from previously sorted header
                        if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                        {
                            _lastHeaderClicked.Column.HeaderTemplate = null;
                        }

                        _lastHeaderClicked = headerClicked;
                        _lastDirection = direction;

                        foreach (GridViewColumn item in (Documentstbx.View as GridView).Columns)
                        {
                            string columnHeader = item.Header.ToString().ToLower().Replace(" ", "");

                            if (columnHeader != columnBinding)
                            {
                                item.HeaderTemplate = BaseGrid.Resources["HeaderDataTemplete"] as DataTemplate;
                            } 
                        }
                    }
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er.StackTrace);
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(Documentstbx.ItemsSource);

            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }
        }

        public void SortGrid(string sortBy)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(Documentslstbx.ItemsSource ?? DocumentsFilelstbx.ItemsSource);

            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, sortBy == "updatedsort" ? ListSortDirection.Descending : ListSortDirection.Ascending);
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }
        }
        #endregion
    }
}
