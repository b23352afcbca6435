using System;
using System.Windows.Controls;
using Dialogue.Library;
using DialogueUILib;
using DialogueUILib.Assets;
using DialogueVisualPanel;

namespace Dialogue.CustomControl.Groups
{
    /// <summary>Adds a group to the community (GroupsListUC): evtSubmit gives the GroupData to queue (newgroup).</summary>
    public class Add_Group : UserControl
    {
        public event EventHandler evtSubmit, evtBack, evtUpdateStatus;

        public EditGroup obEditGroup;

        public Add_Group()
        {
            obEditGroup = new EditGroup();
            obEditGroup.evtSubmit += (s, e) => evtSubmit?.Invoke(s, e);
            obEditGroup.evtBack += (s, e) => evtBack?.Invoke(s, e);
            obEditGroup.evtUpdateStatus += (s, e) => evtUpdateStatus?.Invoke(s, e);
            Content = obEditGroup;
        }
    }

    /// <summary>Name, description and type (CategoryCmBx: the community's group types) of a new group, or of a group to edit (ShowGroup).</summary>
    public class EditGroup : EditForm
    {
        public GroupsLogic objGroupsLogic;
        public ImageCombobox CategoryCmBx;
        private TextBox NameTxt, DescriptionTxt;
        private string strType = "";

        public EditGroup() : base("New Group")
        {
            NameTxt = AddTextField("Name", StyleLibrary.Instance().intHundredMaxLength);
            DescriptionTxt = AddTextField("Description", StyleLibrary.Instance().intFiveHundrebMaxLength, true);
            CategoryCmBx = AddComboField("Type");
            CategoryCmBx.evtSelectedItem += (s, e) => strType = s is DialogueVisualPanelData ? ((DialogueVisualPanelData)s).strId : "";
        }

        public void ResetGroup()
        {
            NameTxt.Text = DescriptionTxt.Text = ErrorTb.Text = "";
            CategoryCmBx.SelectZeroToCombobox();
        }

        /// <summary>The form filled in with a group to edit (editgroup).</summary>
        public void ShowGroup(GroupData obGroup)
        {
            TitleTb.Text = "Edit Group";
            NameTxt.Text = obGroup.name;
            DescriptionTxt.Text = obGroup.description;
            DialogueVisualPanelData obType = objGroupsLogic.lstTypesVD.Find(k => k.strId == obGroup.type);
            if (obType != null)
                CategoryCmBx.SelectDataToCombobox(obType);
            else
                CategoryCmBx.SelectZeroToCombobox();
        }

        protected override object Submit()
        {
            if (NameTxt.Text.Trim().Length == 0)
            {
                ErrorTb.Text = "Enter group name.";
                return null;
            }
            string strVerifyId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            return new GroupData()
            {
                id = strVerifyId, verify = strVerifyId, name = NameTxt.Text.Trim(), description = DescriptionTxt.Text.Trim(),
                type = strType == "none" ? "" : strType, community = objGroupsLogic.obCommunityData.id, datastatus = "Draft", queuestatus = DialogueConstants.StatusQueue
            };
        }
    }
}
