/*
 * Shows a group's member list in a user control whose fonts, colours and border come from the
 * shared StyleLibrary instance. When the member list reports a selection, the control passes it on
 * through its own evtSelected event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DialogueVisualList;
using DialogueVisualPanel;
using System.Collections.ObjectModel;
using DialogueUILib;
using DialogueLibrary.Logic;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for GroupMembersList.xaml
    /// </summary>
    public partial class GroupMembersList : UserControl
    {

        public event EventHandler evtSelected;
        public GroupMembersList(ObservableCollection<DialogueVisualPanelData> lstMemberList)
        {
            InitializeComponent();

            // Given no list, the control shows only its title and count text, with the member list
            // collapsed.
            if (lstMemberList != null)
            {
                MemberList.DisplayVisualList(false, false, lstMemberList, null, DialogueVisualListProvider.strListType.GroupMember, false, false, false, false, false, false, false, false, "", false);
                MemberList.Visibility = Visibility.Visible;
            }
            else
                MemberList.Visibility = Visibility.Collapsed;

            UpdateStyle();
        }

        /// <summary>
        /// Runs after InitializeComponent, because it writes to the named text elements. A styling
        /// error appears in a message box only when DialogueLibCommonStaticData.blDisplayException
        /// is set; otherwise it is ignored.
        /// </summary>
        private void UpdateStyle()
        {
            try
            {
                StyleLibrary sy = StyleLibrary.Instance();

                // Set title
                GroupNameTxt.FontFamily = sy.ffApp;
                GroupNameTxt.FontSize = sy.dbTitleFontSize;
                GroupNameTxt.FontWeight = sy.fwBold;
                GroupNameTxt.Foreground = sy.scbAppMainColor;

                // Set members count
                MembersCountTxt.FontFamily = sy.ffApp;
                MembersCountTxt.FontSize = sy.dbHeadingFontSize;
                MembersCountTxt.FontWeight = sy.fwBold;
                MembersCountTxt.Foreground = sy.scbTextColor;

                // Main Body
                this.BorderBrush = sy.scbAppMainBodr;
                this.BorderThickness = sy.BdThickness1;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateStyle");
            }
        }

        private void MemberList_evtSelctedItem(object sender, EventArgs e)
        {
            if (evtSelected != null)
            {
                // Passes on the original sender with null EventArgs, so subscribers must not read
                // the arguments.
                evtSelected(sender, null);
            }
        }
        
    }
}
