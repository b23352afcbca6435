using System;
using System.Windows.Controls;
using Cases.Library;
using Cases.Library.Logic;
using Dialogue.Library;
using DialogueUILib;

namespace Cases
{
    /// <summary>Adds a case to the community, or edits one (queued: newcase / editcase); closes itself when done.</summary>
    public class EditCase : EditForm
    {
        private CasesLogic objCasesLogic;
        private CaseVisualPanelData obRefCase;
        private bool blEdit;
        private TextBox NameTxt, DescriptionTxt, ScheduledTxt;

        public EditCase() : base("New Case")
        {
            NameTxt = AddTextField("Name", StyleLibrary.Instance().intHundredMaxLength);
            DescriptionTxt = AddTextField("Description", StyleLibrary.Instance().intFiveHundrebMaxLength, true);
            ScheduledTxt = AddTextField("Scheduled (yyyy-mm-dd)", StyleLibrary.Instance().intTwentyMaxLength);
        }

        /// <summary>The case to edit (null: a new case), the logic that queues it.</summary>
        public void Initializer(CaseVisualPanelData obRefCase, CasesLogic objCasesLogic, bool blEdit)
        {
            this.obRefCase = obRefCase;
            this.objCasesLogic = objCasesLogic;
            this.blEdit = blEdit && obRefCase != null;
            ResetData();
        }

        public void ResetData()
        {
            TitleTb.Text = blEdit ? "Edit Case" : "New Case";
            NameTxt.Text = blEdit ? obRefCase.name : "";
            DescriptionTxt.Text = blEdit ? obRefCase.description : "";
            ScheduledTxt.Text = blEdit ? obRefCase.scheduled : "";
            ErrorTb.Text = "";
        }

        protected override object Submit()
        {
            if (NameTxt.Text.Trim().Length == 0)
            {
                ErrorTb.Text = "Enter case name.";
                return null;
            }
            string strVerifyId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            if (blEdit)
            {
                obRefCase.name = NameTxt.Text.Trim();
                obRefCase.description = DescriptionTxt.Text.Trim();
                obRefCase.scheduled = obRefCase.displayscheduled = ScheduledTxt.Text.Trim();
                obRefCase.verify = strVerifyId;
                obRefCase.queuestatus = "queue";
                objCasesLogic.AddCaseinList(obRefCase, true, "edit", false);
            }
            else
            {
                string strTime = DateTime.Now.ToString("d-MMM-yy HH:mm");
                obRefCase = new CaseVisualPanelData()
                {
                    id = strVerifyId, verify = strVerifyId, name = NameTxt.Text.Trim(), description = DescriptionTxt.Text.Trim(),
                    scheduled = ScheduledTxt.Text.Trim(), displayscheduled = ScheduledTxt.Text.Trim(), created = strTime, updated = strTime,
                    community = objCasesLogic.strCommunityId, messageid = "", datastatus = "Active", queuestatus = "queue", blMetaColor = true
                };
                objCasesLogic.AddCaseinList(obRefCase, true, "add", true);
            }
            RaiseUpdateStatus(blEdit ? "Case is saved." : "Case is added.");
            RaiseBack();
            return obRefCase;
        }
    }
}
