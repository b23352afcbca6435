using System;
using System.Collections.Generic;
using System.Windows.Controls;
using TelleTra;
using VisualPanel;

namespace LanreRen.Assets
{
    /// <summary>
    /// Combo box of the member's availabilities (strId, strName, color, strImagePath).
    /// evtSelectedItem is raised with the VisualPanelData the user picked as sender.
    /// </summary>
    public partial class MenuImageCombobox : UserControl
    {
        public event EventHandler evtSelectedItem;
        private List<VisualPanelData> lstMenuData = new List<VisualPanelData>();
        private bool blSelectByCode = false;

        public MenuImageCombobox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// fill the items and select the member's availability
        /// </summary>
        public void SetDataToCombobox(List<VisualPanelData> lstData)
        {
            try
            {
                lstMenuData = lstData ?? new List<VisualPanelData>();
                MenuCmBx.ItemsSource = lstMenuData;
                GetAvaiablityAndSet();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// select the availability the server gave at login (the first item if none matches)
        /// </summary>
        public void GetAvaiablityAndSet()
        {
            try
            {
                if (lstMenuData.Count > 0)
                {
                    string strAvailability = CytazaStaticData.obSessionStatus != null ? CytazaStaticData.obSessionStatus.strAvailability : null;
                    blSelectByCode = true;
                    MenuCmBx.SelectedItem = lstMenuData.Find(k => k.strId == strAvailability) ?? lstMenuData[0];
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                blSelectByCode = false;
            }
        }

        public int GetItemCount()
        {
            return lstMenuData.Count;
        }

        private void MenuCmBx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!blSelectByCode && MenuCmBx.SelectedItem != null)
                    evtSelectedItem?.Invoke(MenuCmBx.SelectedItem, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
