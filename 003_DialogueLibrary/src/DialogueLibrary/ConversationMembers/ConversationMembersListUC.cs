using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DialogueLibrary.Logic;
using DialogueUILib;
using DialogueVisualPanel;
using GalveLio.Logic;

namespace DialogueLibrary.ConversationMembers
{
    /// <summary>
    /// The members screen of a conversation: its members (with the add / edit form and the member
    /// actions delete, complete, approve, draft, contact) over ConversationMembersLogic; built in code.
    /// </summary>
    public class ConversationMembersListUC : UserControl
    {
        public ConversationMembersLogic obConversationMembersLogic;
        public TextBlock MembersTxt;
        ListBox MembersLst;
        Grid BaseGrid, FormGrid;
        EditConversationMembers obEditConversationMembers;
        ClsQueueLogic obClsQueueLogic;
        StyleLibrary obSL = StyleLibrary.Instance();

        public event EventHandler evtDisplayConversationMemberList;
        public event EventHandler evtProgress;
        public event EventHandler evtView;
        public event EventHandler evtBack;
        public event EventHandler evtDelete;
        public event EventHandler evtUpdateStatus;

        public ConversationMembersListUC(ClsQueueLogic obClsQueueLogic, DialogueVisualPanelData obConversationDt, List<DialogueVisualPanelData> lstComMembers,
            List<DialogueVisualPanelData> lstAvailabilities, List<DialogueVisualPanelData> lstComData)
        {
            try
            {
                this.obClsQueueLogic = obClsQueueLogic;
                obConversationMembersLogic = new ConversationMembersLogic(obClsQueueLogic, obConversationDt, lstComMembers, lstAvailabilities, lstComData);
                obConversationMembersLogic.evtShowProgress += (s, e) => evtProgress?.Invoke(s, e);
                if (obClsQueueLogic != null)
                    obClsQueueLogic.evtOperationResult += ObClsQueueLogic_evtOperationResult;
                BuildUI(obConversationDt);
                DisplayConversationMemberOfServer(0, true);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void BuildUI(DialogueVisualPanelData obConversationDt)
        {
            BaseGrid = new Grid() { Background = obSL.scbWhiteColor };
            BaseGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            BaseGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            BaseGrid.RowDefinitions.Add(new RowDefinition());
            StackPanel obHeader = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
            obHeader.Children.Add(NewButton("<", (s, e) => { Unhook(); evtBack?.Invoke(this, null); }));
            obHeader.Children.Add(new TextBlock() { Text = obConversationDt != null ? obConversationDt.strName : "", FontFamily = obSL.ffApp, FontSize = obSL.dbTitleFontSize, FontWeight = obSL.fwSemiBold, Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center });
            MembersTxt = new TextBlock() { FontFamily = obSL.ffApp, FontSize = obSL.dbMetaFontSize, Foreground = obSL.scbMetaColor, VerticalAlignment = VerticalAlignment.Center };
            obHeader.Children.Add(MembersTxt);
            obHeader.Children.Add(NewButton("+", (s, e) => ShowForm(null)));
            obHeader.Children.Add(NewButton(DialogueLibCommonStaticData.GetText("complete", "Complete"), (s, e) =>
            {
                if (obConversationMembersLogic.obConversationVPDt != null)
                    evtDelete?.Invoke(obConversationMembersLogic.obConversationVPDt.strId, null);
            }));
            FormGrid = new Grid() { Visibility = Visibility.Collapsed };
            Grid.SetRow(FormGrid, 1);
            MembersLst = new ListBox() { ItemsSource = obConversationMembersLogic.lstConversationMembers, BorderThickness = new Thickness(0) };
            FrameworkElementFactory obText = new FrameworkElementFactory(typeof(TextBlock));
            obText.SetBinding(TextBlock.TextProperty, new MultiBinding() { StringFormat = "{0}  ({1})", Bindings = { new Binding("name"), new Binding("datastatus") } });
            MembersLst.ItemTemplate = new DataTemplate() { VisualTree = obText };
            MembersLst.MouseDoubleClick += (s, e) => { if (MembersLst.SelectedItem != null) ShowForm(MembersLst.SelectedItem as ConversationMemberData); };
            ContextMenu obMenu = new ContextMenu();
            foreach (string strAction in new[] { "delete", "complete", "approve", "draft", "contact" })
            {
                MenuItem obItem = new MenuItem() { Header = DialogueLibCommonStaticData.GetText(strAction, strAction), Tag = strAction };
                obItem.Click += MemberAction_Click;
                obMenu.Items.Add(obItem);
            }
            MembersLst.ContextMenu = obMenu;
            Grid.SetRow(MembersLst, 2);
            BaseGrid.Children.Add(obHeader);
            BaseGrid.Children.Add(FormGrid);
            BaseGrid.Children.Add(MembersLst);
            Content = BaseGrid;
        }

        private Button NewButton(string strText, RoutedEventHandler obHandler)
        {
            Button obButton = new Button() { Content = strText, Margin = new Thickness(4, 0, 4, 0), Padding = new Thickness(6, 0, 6, 0), Background = obSL.scbTransprent, BorderBrush = obSL.scbBdrColorGray };
            obButton.Click += obHandler;
            return obButton;
        }

        /// <summary>Add (null) or edit a member in the form.</summary>
        private void ShowForm(ConversationMemberData obMember)
        {
            try
            {
                if (obEditConversationMembers == null)
                {
                    obEditConversationMembers = new EditConversationMembers() { objConversationMembersLogic = obConversationMembersLogic };
                    obEditConversationMembers.evtSubmit += (s, e) => { obConversationMembersLogic.AddConversationMemberinList(s as ConversationMemberData, true, true); HideForm(); RefreshCount(); };
                    obEditConversationMembers.evtEdit += (s, e) =>
                    {
                        ((ConversationMemberData)s).id = obConversationMembersLogic.obSelectedConversationMemberData.id;
                        obConversationMembersLogic.AddConversationMemberinQueue((ConversationMemberData)s, false); HideForm(); RefreshCount();
                    };
                    obEditConversationMembers.evtBack += (s, e) => HideForm();
                    obEditConversationMembers.evtProgress += (s, e) => evtProgress?.Invoke(s, e);
                    obEditConversationMembers.evtUpdateStatus += (s, e) => evtUpdateStatus?.Invoke(s, e);
                    FormGrid.Children.Add(obEditConversationMembers);
                    Button obSubmit = NewButton(DialogueLibCommonStaticData.GetText("submit", "Submit"), (s, e) => obEditConversationMembers.SubmitImg_MouseLeftButtonDown(s, null));
                    obSubmit.HorizontalAlignment = HorizontalAlignment.Right;
                    obSubmit.VerticalAlignment = VerticalAlignment.Bottom;
                    FormGrid.Children.Add(obSubmit);
                }
                obConversationMembersLogic.obSelectedConversationMemberData = obMember;
                if (obMember == null)
                {
                    obEditConversationMembers.isEdit = false;
                    obEditConversationMembers.ResetConversationMember();
                }
                else
                {
                    obEditConversationMembers.isEdit = true;
                    obEditConversationMembers.UpdateData(obMember);
                    evtView?.Invoke(obMember, null);
                }
                FormGrid.Visibility = Visibility.Visible;
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void HideForm()
        {
            FormGrid.Visibility = Visibility.Collapsed;
        }

        private void RefreshCount()
        {
            obConversationMembersLogic.UpdateConversationMemberCount(MembersTxt, obConversationMembersLogic.lstConversationMembers.Count);
        }

        private void MemberAction_Click(object sender, RoutedEventArgs e)
        {
            ConversationMemberData obMember = MembersLst.SelectedItem as ConversationMemberData;
            if (obMember == null) return;
            string strAction = (sender as MenuItem).Tag.ToString();
            System.Windows.Threading.Dispatcher dispatcher = Dispatcher;
            new Thread(() =>
            {
                try
                {
                    evtProgress?.Invoke(true, null);
                    bool blDone = false;
                    switch (strAction)
                    {
                        case "delete": blDone = obConversationMembersLogic.DeleteConversationMemberLogic(obMember, dispatcher); break;
                        case "complete": blDone = obConversationMembersLogic.CompleteConversationMemberFromServer(obMember.id, dispatcher); break;
                        case "approve": blDone = obConversationMembersLogic.ApproveConversationMemberFromServer(obMember.id, dispatcher); break;
                        case "draft": blDone = obConversationMembersLogic.DraftConversationMemberFromServer(obMember.id, dispatcher); break;
                        case "contact": blDone = obConversationMembersLogic.ConversationContactFromServer(obMember.id, dispatcher); break;
                    }
                    if (!blDone) evtUpdateStatus?.Invoke(DialogueLibCommonStaticData.GetText("error", "The action failed."), null);
                    dispatcher.Invoke(new Action(RefreshCount));
                }
                catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                finally { evtProgress?.Invoke(false, null); }
            }) { IsBackground = true }.Start();
        }

        private void ObClsQueueLogic_evtOperationResult(object sender, GalveLio.Data.ClsQResultArgs e)
        {
            if (e != null && e.objClsHeaderQueue != null && e.objClsHeaderQueue.strObjType == "conversationmember")
                obConversationMembersLogic.OnOperationResult(e, Dispatcher);
        }

        private void Unhook()
        {
            if (obClsQueueLogic != null)
                obClsQueueLogic.evtOperationResult -= ObClsQueueLogic_evtOperationResult;
        }

        /// <summary>Filters back to all live members.</summary>
        public void ResetFilters()
        {
            obConversationMembersLogic.strTypeFilterId = "none";
            obConversationMembersLogic.strSearchText = "";
            obConversationMembersLogic.strStatusFilter = "live";
            obConversationMembersLogic.intPageNumber = 1;
        }

        /// <summary>Loads the members (and messages) of the conversation from the server in the background.</summary>
        public void DisplayConversationMemberOfServer(int intPage, bool blRaiseEvent)
        {
            System.Windows.Threading.Dispatcher dispatcher = Dispatcher;
            double dbWidth = ActualWidth > 0 ? ActualWidth : 300;
            new Thread(() =>
            {
                try
                {
                    evtProgress?.Invoke(true, null);
                    if (intPage > 0) obConversationMembersLogic.intPageNumber = intPage;
                    obConversationMembersLogic.GetConversationMembersListFromServer(DialogueLibCommonStaticData.dicBaseURLs["newbase"],
                        DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, new DialogueLibCommonFunction().GetInternetValue(), dbWidth, dispatcher);
                    if (blRaiseEvent)
                        evtDisplayConversationMemberList?.Invoke(this, null);
                }
                catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                finally { evtProgress?.Invoke(false, null); }
            }) { IsBackground = true }.Start();
        }
    }
}
