using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DialogueUILib;

namespace Dialogue.Library
{
    /// <summary>
    /// The list view of the program's lists (cases' groups, communities, groups, invitations, requests): a list of
    /// rows (name, description, status; optional row buttons) with multiple selection, and an optional table view.
    /// evtSelection: the selection changed (sender = the item); evtView: double click (sender = the item); evtChangePage: scrolled to
    /// the end of a full page (100 rows), as NotesGridView. A selected row that leaves the list stays selected until the list takes it
    /// off (the lists' loops take the first selected and then RemoveAt(0)).
    /// </summary>
    public class ItemsGridView<T> : UserControl where T : class
    {
        public event EventHandler evtSelection, evtView, evtChangePage, evtProgress, evtUpdateStatus, evtUpdateCount;

        /// <summary>The rows.</summary>
        protected ListBox lstbx;
        /// <summary>The table view (hidden until a list shows it).</summary>
        protected DataGrid tbx;
        protected Grid TableStack;
        /// <summary>The selected rows, in selection order.</summary>
        protected List<T> lstSelected = new List<T>();

        /// <summary>Pages shown: a list that pages gives its logic's page (advanced here before evtChangePage, as NotesGridView; the logic starts a new list at 1).</summary>
        protected virtual int intPageNumber { get; set; } = 1;
        private string strSortField = "";
        private ListSortDirection obSortDirection = ListSortDirection.Ascending;

        public ItemsGridView(params string[] arrButtons)
        {
            StyleLibrary obStyle = StyleLibrary.Instance();
            FrameworkElementFactory obRow = new FrameworkElementFactory(typeof(StackPanel));
            obRow.SetValue(StackPanel.MarginProperty, new Thickness(4));
            obRow.SetValue(StackPanel.BackgroundProperty, new Binding("scbBackground"));
            foreach (string strField in new[] { "name", "description", "datastatus" })
            {
                FrameworkElementFactory obText = new FrameworkElementFactory(typeof(TextBlock));
                obText.SetBinding(TextBlock.TextProperty, new Binding(strField));
                obText.SetValue(TextBlock.FontFamilyProperty, obStyle.ffApp);
                obText.SetValue(TextBlock.FontSizeProperty, strField == "name" ? obStyle.dbContentFontSize : obStyle.dbMetaFontSize);
                obText.SetValue(TextBlock.ForegroundProperty, strField == "name" ? obStyle.scbTextColor : obStyle.scbGrayColor);
                obRow.AppendChild(obText);
            }
            if (arrButtons.Length > 0)
            {
                FrameworkElementFactory obButtons = new FrameworkElementFactory(typeof(StackPanel));
                obButtons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
                foreach (string strButton in arrButtons)
                {
                    FrameworkElementFactory obButton = new FrameworkElementFactory(typeof(Button));
                    obButton.SetValue(Button.ContentProperty, strButton);
                    obButton.SetValue(Button.TagProperty, strButton);
                    obButton.SetValue(Button.MarginProperty, new Thickness(0, 4, 8, 0));
                    obButton.SetValue(Button.PaddingProperty, new Thickness(8, 2, 8, 2));
                    obButton.AddHandler(Button.ClickEvent, new RoutedEventHandler(RowButton_Click));
                    obButtons.AppendChild(obButton);
                }
                obRow.AppendChild(obButtons);
            }
            lstbx = new ListBox() { SelectionMode = SelectionMode.Multiple, BorderThickness = new Thickness(0), ItemTemplate = new DataTemplate() { VisualTree = obRow } };
            ScrollViewer.SetHorizontalScrollBarVisibility(lstbx, ScrollBarVisibility.Disabled);
            lstbx.SelectionChanged += Lstbx_SelectionChanged;
            lstbx.MouseDoubleClick += Lstbx_MouseDoubleClick;

            tbx = new DataGrid() { AutoGenerateColumns = false, IsReadOnly = true, CanUserAddRows = false, SelectionMode = DataGridSelectionMode.Extended };
            foreach (string strField in new[] { "name", "description", "datastatus" })
                tbx.Columns.Add(new DataGridTextColumn() { Header = strField, Binding = new Binding(strField), SortMemberPath = strField });
            tbx.SelectionChanged += Lstbx_SelectionChanged;
            tbx.MouseDoubleClick += (s, e) => View(tbx.SelectedItem as T);
            foreach (ItemsControl obList in new ItemsControl[] { lstbx, tbx })
            {
                obList.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(List_ScrollChanged));
                ((INotifyCollectionChanged)obList.Items).CollectionChanged += List_CollectionChanged;
            }
            TableStack = new Grid() { Visibility = Visibility.Hidden };
            TableStack.Children.Add(tbx);

            Grid obGrid = new Grid();
            obGrid.Children.Add(lstbx);
            obGrid.Children.Add(TableStack);
            Content = obGrid;
        }

        /// <summary>A row button was pressed (sender: the button; Tag its name, DataContext the item).</summary>
        protected virtual void OnRowButton(string strButton, T obItem)
        {
        }

        private void RowButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FrameworkElement obButton = (FrameworkElement)sender;
                OnRowButton((string)obButton.Tag, obButton.DataContext as T);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>The selection of the list or the table changed: a row unselected leaves lstSelected, one that left the list stays.</summary>
        private void Lstbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                foreach (T obItem in e.RemovedItems)
                    if (((ItemsControl)sender).Items.Contains(obItem))
                        lstSelected.Remove(obItem);
                foreach (T obItem in e.AddedItems)
                    lstSelected.Add(obItem);
                // rows that left the list (a multi-select action's) change no selection: the menu stays as the action left it
                object obChanged = e.AddedItems.Count > 0 ? e.AddedItems[0] : e.RemovedItems.Cast<object>().FirstOrDefault(((ItemsControl)sender).Items.Contains);
                if (obChanged != null)
                    evtSelection?.Invoke(obChanged, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>The row double-clicked is viewed, and stays selected (the second click of the double click unselected it).</summary>
        private void Lstbx_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem obRow = ItemsControl.ContainerFromElement(lstbx, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (obRow != null)
            {
                obRow.IsSelected = true;
                View(obRow.DataContext as T);
            }
        }

        /// <summary>Scrolled down to the end of a full page: the next page (evtChangePage).</summary>
        private void List_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if (e.VerticalChange > 0 && e.VerticalOffset == ((ScrollViewer)e.OriginalSource).ScrollableHeight && ((ItemsControl)sender).Items.Count / 100 == intPageNumber)
                {
                    intPageNumber++;
                    evtChangePage?.Invoke(null, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>A new list (Reset: the list cleared or set): nothing selected.</summary>
        private void List_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                lstSelected.Clear();
            }
        }

        private void View(T obItem)
        {
            if (obItem != null)
                evtView?.Invoke(obItem, null);
        }

        /// <summary>Clears the selection (raises evtSelection).</summary>
        public void UnselectAll()
        {
            lstbx.UnselectAll();
            tbx.UnselectAll();
            lstSelected.Clear();
        }

        /// <summary>Sorts the rows by a field; the same field again turns the order.</summary>
        public void SortGrid(string strField)
        {
            obSortDirection = strField == strSortField && obSortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            strSortField = strField;
            Sort(lstbx.ItemsSource, strField, obSortDirection);
        }

        /// <summary>Sorts the table by a field.</summary>
        public void ResetSort(string strField, ListSortDirection obDirection)
        {
            strSortField = strField;
            obSortDirection = obDirection;
            Sort(tbx.ItemsSource, strField, obDirection);
        }

        private static void Sort(System.Collections.IEnumerable obSource, string strField, ListSortDirection obDirection)
        {
            if (obSource == null)
                return;
            ICollectionView obView = CollectionViewSource.GetDefaultView(obSource);
            obView.SortDescriptions.Clear();
            obView.SortDescriptions.Add(new SortDescription(strField, obDirection));
        }

        protected void RaiseProgress(bool blVisible)
        {
            Dispatcher.Invoke(() => evtProgress?.Invoke(blVisible, null));
        }

        protected void RaiseUpdateStatus(string strMessage)
        {
            Dispatcher.Invoke(() => evtUpdateStatus?.Invoke(strMessage, null));
        }

        protected void RaiseUpdateCount()
        {
            Dispatcher.Invoke(() => evtUpdateCount?.Invoke(null, null));
        }
    }
}
