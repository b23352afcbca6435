using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Cases.Library.Logic;
using Cases.Library.ParsingClass;
using Dialogue.Library;
using DialogueVisualPanel;

namespace Cases
{
    /// <summary>Adds groups of the community to a case (CaseGroupsListUC): evtSubmit gives a CaseMemberData whose group holds the chosen ids.</summary>
    public class Add_CaseGroup : UserControl
    {
        public event EventHandler evtSubmit, evtBack, evtUpdateStatus;

        public EditCaseGroup obEditCaseGroup;

        public Add_CaseGroup(CasesLogic objCasesLogic)
        {
            obEditCaseGroup = new EditCaseGroup() { objCasesLogic = objCasesLogic };
            obEditCaseGroup.evtSubmit += (s, e) => evtSubmit?.Invoke(s, e);
            obEditCaseGroup.evtBack += (s, e) => evtBack?.Invoke(s, e);
            obEditCaseGroup.evtUpdateStatus += (s, e) => evtUpdateStatus?.Invoke(s, e);
            Content = obEditCaseGroup;
        }
    }

    /// <summary>The groups of the community not yet in the case (CasesLogic.lstEligbleGroups), to tick.</summary>
    public class EditCaseGroup : EditForm
    {
        public CasesLogic objCasesLogic;
        public TextBlock NoGroupTb;
        private StackPanel GroupsStack;

        public EditCaseGroup() : base("Add Groups")
        {
            GroupsStack = AddField("Groups", new StackPanel());
            NoGroupTb = new TextBlock() { Text = "No group to add.", Visibility = Visibility.Collapsed };
            FieldsStack.Children.Add(NoGroupTb);
        }

        public void ResetGroup()
        {
            ErrorTb.Text = "";
            GroupsStack.Children.Clear();
            List<DialogueVisualPanelData> lstGroups = objCasesLogic == null ? null : objCasesLogic.lstEligbleGroups;
            if (lstGroups != null)
                foreach (DialogueVisualPanelData obGroup in lstGroups)
                    GroupsStack.Children.Add(new CheckBox() { Content = obGroup.strName, Tag = obGroup.strId, Margin = new Thickness(0, 2, 0, 2) });
            NoGroupTb.Visibility = GroupsStack.Children.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override object Submit()
        {
            List<string> lstIds = new List<string>();
            foreach (CheckBox obCheck in GroupsStack.Children)
                if (obCheck.IsChecked == true)
                    lstIds.Add((string)obCheck.Tag);
            if (lstIds.Count == 0)
            {
                ErrorTb.Text = "Select a group.";
                return null;
            }
            return new CaseMemberData() { person = "", group = string.Join(",", lstIds) };
        }
    }
}
