using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Dialogue.CustomControl.Communities;
using DialogueUILib;

namespace Dialogue.CustomControl.Members
{
    /// <summary>
    /// The Members tab of a community: name, email, role. Double click views a member; "Edit" (for those who manage
    /// the community) opens it for editing: evtView (sender the MemberData, e != null = edit).
    /// </summary>
    public class MembersListUC : UserControl
    {
        #region Variables

        public MembersLogic obMembersLogic;
        public ListView MembersLst;
        private TextBlock TitleTxt;

        public event EventHandler evtView;
        /// <summary>sender: bool, the list is loading</summary>
        public event EventHandler evtProgress;

        #endregion

        #region Constructor

        public MembersListUC(CommunityData obCommunityData, TextBlock TitleTxt)
        {
            this.TitleTxt = TitleTxt;
            obMembersLogic = new MembersLogic(obCommunityData);
            obMembersLogic.evtShowProgress += (s, e) => evtProgress?.Invoke(s, e);
            obMembersLogic.lstMembers.CollectionChanged += (s, e) => obMembersLogic.UpdateMemberCount(TitleTxt, obMembersLogic.lstMembers.Count);
            DesignMembersList(obCommunityData.settings != null && obCommunityData.settings.Contains("managecommunity"));
            Thread tdMembers = new Thread(() => obMembersLogic.GetMembersListFromServer(this.Dispatcher));
            tdMembers.IsBackground = true;
            tdMembers.Start();
        }

        #endregion

        #region Design

        private void DesignMembersList(bool blCanEdit)
        {
            StyleLibrary oSL = StyleLibrary.Instance();
            GridView obGridView = new GridView();
            obGridView.Columns.Add(new GridViewColumn() { Header = "Name", Width = 250, DisplayMemberBinding = new Binding("name") });
            obGridView.Columns.Add(new GridViewColumn() { Header = "Email", Width = 250, DisplayMemberBinding = new Binding("email") });
            obGridView.Columns.Add(new GridViewColumn() { Header = "Role", Width = 120, DisplayMemberBinding = new Binding("type") });
            MembersLst = new ListView();
            MembersLst.View = obGridView;
            MembersLst.ItemsSource = obMembersLogic.lstMembers;
            MembersLst.FontFamily = oSL.ffApp;
            MembersLst.FontSize = oSL.dbContentFontSize;
            MembersLst.Foreground = oSL.scbTextColor;
            MembersLst.BorderThickness = new Thickness(0);
            MembersLst.MouseDoubleClick += (s, e) => ViewMember(false);

            MembersLst.ContextMenu = new ContextMenu();
            MenuItem ViewMI = new MenuItem() { Header = "View details" };
            ViewMI.Click += (s, e) => ViewMember(false);
            MembersLst.ContextMenu.Items.Add(ViewMI);
            if (blCanEdit)
            {
                MenuItem EditMI = new MenuItem() { Header = "Edit" };
                EditMI.Click += (s, e) => ViewMember(true);
                MembersLst.ContextMenu.Items.Add(EditMI);
            }
            this.Content = MembersLst;
        }

        #endregion

        #region Methods

        private void ViewMember(bool blEdit)
        {
            try
            {
                MemberData obMember = MembersLst.SelectedItem as MemberData;
                if (obMember != null)
                    evtView?.Invoke(obMember, blEdit ? new EventArgs() : null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion
    }
}
