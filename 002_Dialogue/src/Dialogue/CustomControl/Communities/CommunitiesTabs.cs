using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AssistantLib.Logic;
using Dialogue.CustomControl.CommunityInvitations;
using Dialogue.CustomControl.Groups;
using Dialogue.CustomControl.Members;
using Dialogue.CustomControl.Requests1;
using Dialogue.Library;
using DialogueUILib;
using GalveLio.Logic;
using TelleTra;

namespace Dialogue.CustomControl.Communities
{
    /// <summary>
    /// A community's tabs: its details (edited through the queue: editcommunity), Members, Groups, Invitations,
    /// Requests and Time (reports and time accounts). Each list is created when its tab is first selected.
    /// A member, group or time account to view comes out as evtMemberView / evtGroupView / evtTimeAccountView
    /// (sender the item, e != null = edit); evtEdit (sender the CommunityData) after the community was changed.
    /// </summary>
    public class CommunitiesTabs : UserControl
    {
        #region Variables

        public CommunityData obCommunity;
        public MembersListUC obMemberListUC;
        public GroupsListUC obGroupListUC;
        public CommunityInvitationsListUC obCommunityInvitationsListUC;
        public RequestsListUC obRequestsListUC;
        public TimeLibrary1.TimeTabs obTimeTabs;
        public TextBlock MembersHeaderTxt, GroupsHeaderTxt, InvitationsHeaderTxt, RequestsHeaderTxt;

        private ClsQueueLogic objClsQueueLogic;
        private AssistantLogic obAssistantLogic;
        private CommunitiesLogic obCommunitiesLogic;
        private TabControl CommunityTc;
        private TabItem DetailsTab, MembersTab, GroupsTab, InvitationsTab, RequestsTab, TimeTab;

        public event EventHandler evtEdit, evtBack, evtShowProgress, evtGroupView, evtMemberView, evtUpdateStatus, evtTimeAccountView;
        public event EventHandler<Dictionary<string, string>> evtSendNotification;

        #endregion

        #region Constructor

        public CommunitiesTabs(ClsQueueLogic objClsQueueLogic, AssistantLogic obAssistantLogic, CommunitiesLogic obCommunitiesLogic, CommunityData obCommunity, bool blEdit)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
            this.obCommunitiesLogic = obCommunitiesLogic;
            this.obCommunity = obCommunity;
            DesignCommunitiesTabs();
            ShowDetails(blEdit);
        }

        #endregion

        #region Design

        private void DesignCommunitiesTabs()
        {
            StyleLibrary oSL = StyleLibrary.Instance();
            MembersHeaderTxt = new TextBlock() { Text = "Members" };
            GroupsHeaderTxt = new TextBlock() { Text = "Groups" };
            InvitationsHeaderTxt = new TextBlock() { Text = "Invitations" };
            RequestsHeaderTxt = new TextBlock() { Text = "Requests" };
            DetailsTab = new TabItem() { Header = DialogueConstants.txtCommunity };
            MembersTab = new TabItem() { Header = MembersHeaderTxt };
            GroupsTab = new TabItem() { Header = GroupsHeaderTxt };
            InvitationsTab = new TabItem() { Header = InvitationsHeaderTxt };
            RequestsTab = new TabItem() { Header = RequestsHeaderTxt };
            TimeTab = new TabItem() { Header = "Time" };
            CommunityTc = new TabControl();
            foreach (TabItem obTab in new[] { DetailsTab, MembersTab, GroupsTab, InvitationsTab, RequestsTab, TimeTab })
                CommunityTc.Items.Add(obTab);
            CommunityTc.SelectionChanged += CommunityTc_SelectionChanged;

            TextBlock BackTb = new TextBlock() { Text = "Back", Cursor = Cursors.Hand, Margin = new Thickness(10, 5, 0, 5), FontFamily = oSL.ffApp, FontWeight = oSL.fwSemiBold, Foreground = oSL.scbAppColor };
            BackTb.MouseLeftButtonDown += (s, e) => evtBack?.Invoke(this, null);
            DockPanel.SetDock(BackTb, Dock.Top);
            DockPanel BaseDock = new DockPanel() { Background = oSL.scbAppBGColor };
            BaseDock.Children.Add(BackTb);
            BaseDock.Children.Add(CommunityTc);
            this.Content = BaseDock;
        }

        /// <summary>
        /// The community's details, or its edit form (only for those who manage it)
        /// </summary>
        private void ShowDetails(bool blEdit)
        {
            StyleLibrary oSL = StyleLibrary.Instance();
            bool blCanEdit = obCommunity.settings != null && obCommunity.settings.Contains("managecommunity");
            if (blEdit && blCanEdit)
            {
                CommunityEditForm obEditForm = new CommunityEditForm(obCommunity);
                obEditForm.evtSubmit += ObEditForm_evtSubmit;
                obEditForm.evtBack += (s, e) => ShowDetails(false);
                DetailsTab.Content = obEditForm;
            }
            else
            {
                StackPanel DetailsStack = new StackPanel() { Margin = new Thickness(10) };
                foreach (string[] arrLine in new[] { new[] { "Name", obCommunity.name }, new[] { "Description", obCommunity.description }, new[] { "Status", obCommunity.datastatus } })
                {
                    DetailsStack.Children.Add(new TextBlock() { Text = arrLine[0], Margin = new Thickness(0, 8, 0, 2), FontFamily = oSL.ffApp, FontWeight = oSL.fwBold, Foreground = oSL.scbGrayColor });
                    DetailsStack.Children.Add(new TextBlock() { Text = arrLine[1] ?? "", TextWrapping = TextWrapping.Wrap, FontFamily = oSL.ffApp, FontSize = oSL.dbContentFontSize, Foreground = oSL.scbTextColor });
                }
                if (blCanEdit)
                {
                    Button EditBtn = new Button() { Content = "Edit", Width = 80, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 10, 0, 0), Background = oSL.scbAppColor, Foreground = oSL.scbWhiteColor };
                    EditBtn.Click += (s, e) => ShowDetails(true);
                    DetailsStack.Children.Add(EditBtn);
                }
                DetailsTab.Content = DetailsStack;
            }
            DetailsTab.IsSelected = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// The edited community goes to the queue (editcommunity); the header shows the new name
        /// </summary>
        private void ObEditForm_evtSubmit(object sender, EventArgs e)
        {
            try
            {
                CommunityData obEdited = (CommunityData)sender;
                obCommunitiesLogic.AddCommunityinQueue(obEdited, false);
                obCommunity.name = obEdited.name;
                obCommunity.description = obEdited.description;
                obCommunity.verify = obEdited.verify;
                ShowDetails(false);
                evtEdit?.Invoke(obCommunity, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A list tab shown the first time: its list is created
        /// </summary>
        private void CommunityTc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource != CommunityTc)
                    return;
                if (MembersTab.IsSelected && obMemberListUC == null)
                {
                    obMemberListUC = new MembersListUC(obCommunity, MembersHeaderTxt);
                    obMemberListUC.evtView += (s, ea) => evtMemberView?.Invoke(s, ea);
                    obMemberListUC.evtProgress += List_evtProgress;
                    MembersTab.Content = obMemberListUC;
                }
                else if (GroupsTab.IsSelected && obGroupListUC == null)
                {
                    obGroupListUC = new GroupsListUC(objClsQueueLogic, obCommunitiesLogic.lstGroupType, obCommunity, GroupsHeaderTxt, obCommunitiesLogic.lstAvailablities);
                    obGroupListUC.evtView += (s, ea) => evtGroupView?.Invoke(s, ea);
                    obGroupListUC.evtProgress += List_evtProgress;
                    obGroupListUC.evtUpdateStatus += List_evtUpdateStatus;
                    obGroupListUC.evtSendNotification += List_evtSendNotification;
                    GroupsTab.Content = obGroupListUC;
                }
                else if (InvitationsTab.IsSelected && obCommunityInvitationsListUC == null)
                {
                    obCommunityInvitationsListUC = new CommunityInvitationsListUC(obCommunity, InvitationsHeaderTxt);
                    obCommunityInvitationsListUC.evtProgress += List_evtProgress;
                    obCommunityInvitationsListUC.evtUpdateStatus += List_evtUpdateStatus;
                    obCommunityInvitationsListUC.evtSendNotification += List_evtSendNotification;
                    InvitationsTab.Content = obCommunityInvitationsListUC;
                }
                else if (RequestsTab.IsSelected && obRequestsListUC == null)
                {
                    obRequestsListUC = new RequestsListUC(obCommunity, RequestsHeaderTxt);
                    obRequestsListUC.evtProgress += List_evtProgress;
                    obRequestsListUC.evtUpdateStatus += List_evtUpdateStatus;
                    obRequestsListUC.evtSendNotification += List_evtSendNotification;
                    RequestsTab.Content = obRequestsListUC;
                }
                else if (TimeTab.IsSelected && obTimeTabs == null)
                {
                    bool isGrid = CytazaStaticData.obSettingDetails != null && CytazaStaticData.obSettingDetails.IsDefaultCollectionStypeIsGrid;
                    obTimeTabs = new TimeLibrary1.TimeTabs(objClsQueueLogic, isGrid, obCommunity.id);
                    obTimeTabs.evtTimeAccountView += (s, ea) => evtTimeAccountView?.Invoke(s, ea);
                    obTimeTabs.evtShowProgress += List_evtProgress;
                    obTimeTabs.evtUpdateStatus += List_evtUpdateStatus;
                    TimeTab.Content = obTimeTabs;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>sender: bool</summary>
        private void List_evtProgress(object sender, EventArgs e)
        {
            evtShowProgress?.Invoke(sender, e);
        }

        /// <summary>sender: the message</summary>
        private void List_evtUpdateStatus(object sender, EventArgs e)
        {
            evtUpdateStatus?.Invoke(sender, e);
        }

        private void List_evtSendNotification(object sender, Dictionary<string, string> e)
        {
            evtSendNotification?.Invoke(sender, e);
        }

        #endregion

        #region Edit form

        /// <summary>
        /// The community's name and description; evtSubmit gives the changed CommunityData (same id, new verify id)
        /// </summary>
        private class CommunityEditForm : EditForm
        {
            private CommunityData obCommunity;
            private TextBox NameTxt, DescriptionTxt;

            public CommunityEditForm(CommunityData obCommunity) : base(DialogueConstants.txtCommunity)
            {
                this.obCommunity = obCommunity;
                NameTxt = AddTextField("Name", StyleLibrary.Instance().intHundredMaxLength);
                DescriptionTxt = AddTextField("Description", StyleLibrary.Instance().intFiveHundrebMaxLength, true);
                NameTxt.Text = obCommunity.name;
                DescriptionTxt.Text = obCommunity.description;
            }

            protected override object Submit()
            {
                if (NameTxt.Text.Trim().Length == 0)
                {
                    ErrorTb.Text = "Enter community name.";
                    return null;
                }
                string strVerifyId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                return new CommunityData()
                {
                    id = obCommunity.id, verify = strVerifyId, name = NameTxt.Text.Trim(), description = DescriptionTxt.Text.Trim(),
                    category = obCommunity.category ?? "", datastatus = obCommunity.datastatus ?? "", queuestatus = DialogueConstants.StatusQueue, settings = obCommunity.settings
                };
            }
        }

        #endregion
    }
}
