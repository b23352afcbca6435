using System;
using System.Windows.Controls;
using Dialogue.Library;
using DialogueUILib;
using DialogueUILib.Assets;
using DialogueVisualPanel;

namespace Dialogue.CustomControl.Communities
{
    /// <summary>The new community form of Add_Community: evtSubmit gives the CommunityData to queue (newcommunity).</summary>
    public class EditCommunities : EditForm
    {
        public CommunitiesLogic objCommunitiesLogic;
        public ImageCombobox CategoryCmBx;
        private TextBox NameTxt, DescriptionTxt;
        private string strCategory = "";

        public EditCommunities() : base("")
        {
            NameTxt = AddTextField("Name", StyleLibrary.Instance().intHundredMaxLength);
            DescriptionTxt = AddTextField("Description", StyleLibrary.Instance().intFiveHundrebMaxLength, true);
            CategoryCmBx = AddComboField("Category");
            CategoryCmBx.evtSelectedItem += (s, e) => strCategory = s is DialogueVisualPanelData ? ((DialogueVisualPanelData)s).strId : "";
        }

        public void ResetCommunity()
        {
            NameTxt.Text = DescriptionTxt.Text = ErrorTb.Text = "";
            CategoryCmBx.SelectZeroToCombobox();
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
                id = strVerifyId, verify = strVerifyId, name = NameTxt.Text.Trim(), description = DescriptionTxt.Text.Trim(),
                category = strCategory == "none" ? "" : strCategory, datastatus = "Draft", queuestatus = DialogueConstants.StatusQueue, settings = ""
            };
        }
    }
}
