using System;
using System.Collections;
using System.Windows.Controls;

namespace DialogueUILib.Assets
{
    /// <summary>
    /// Combo box of items with image and name (strImagePath, strName), used for status, type and sort filters.
    /// evtSelectedItem is raised with the selected item as sender.
    /// </summary>
    public partial class ImageCombobox : UserControl
    {
        /// <summary> Raised when an item is selected; sender is the item</summary>
        public event EventHandler evtSelectedItem;

        public ImageCombobox()
        {
            InitializeComponent();
        }

        /// <summary> Fills the combo box with the items</summary>
        public void SetDataToCombobox(IEnumerable lstData)
        {
            lstwithimg.ItemsSource = lstData;
        }

        /// <summary> Selects the first item</summary>
        public void SelectZeroToCombobox()
        {
            lstwithimg.SelectedIndex = 0;
        }

        /// <summary> Selects the given item</summary>
        public void SelectDataToCombobox(object obData)
        {
            lstwithimg.SelectedItem = obData;
        }

        /// <summary> Returns the selected item (of the type the caller filled in)</summary>
        public dynamic getSelectedItem()
        {
            return lstwithimg.SelectedItem;
        }

        private void lstwithimg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstwithimg.SelectedItem != null)
                    evtSelectedItem?.Invoke(lstwithimg.SelectedItem, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
