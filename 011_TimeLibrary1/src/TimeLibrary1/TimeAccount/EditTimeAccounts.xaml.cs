using System;
using System.Windows.Controls;
using System.Windows.Input;
using VisualPanel;

namespace TimeLibrary1.TimeAccount
{
    /// <summary>
    /// Form of a time account: name, description, type (group). Add: evtSubmit with the new TimeAccountData
    /// (the list queues it); edit (SetTimeAccount first): the edit is queued here, then evtBack.
    /// </summary>
    public partial class EditTimeAccounts : UserControl
    {
        public event EventHandler evtSubmit;
        public event EventHandler evtBack;
        public event EventHandler evtUpdateStatus;

        public TimeAccountsLogic objTimeAccountsLogic = null;
        private TimeAccountData obEditTimeAccount = null;

        public EditTimeAccounts()
        {
            InitializeComponent();
        }

        public void ResetTimeAccount()
        {
            try
            {
                obEditTimeAccount = null;
                NameTxt.Text = "";
                NameTxt.setPlaceholder();
                DescriptionTxt.Text = "";
                DescriptionTxt.setPlaceholder();
                CategoryCmBx.SelectZeroToCombobox();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Puts the form in edit mode for the account.
        /// </summary>
        public void SetTimeAccount(TimeAccountData obTimeAccount)
        {
            try
            {
                obEditTimeAccount = obTimeAccount;
                NameTxt.Text = obTimeAccount.name;
                DescriptionTxt.Text = obTimeAccount.description;
                if (objTimeAccountsLogic != null)
                    CategoryCmBx.SelectDataToCombobox(objTimeAccountsLogic.lstTypesVD.Find(k => k.strId == obTimeAccount.group));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string strName = NameTxt.Text.Trim();
                if (strName.Length == 0 || strName == NameTxt.PlaceHolderText)
                {
                    evtUpdateStatus?.Invoke("Enter the name.", null);
                    return;
                }
                string strDescription = DescriptionTxt.Text.Trim() == DescriptionTxt.PlaceHolderText ? "" : DescriptionTxt.Text.Trim();
                VisualPanelData obType = CategoryCmBx.getSelectedItem();
                string strVerify = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                if (obEditTimeAccount == null)
                {
                    TimeAccountData obTimeAccount = new TimeAccountData()
                    {
                        id = strVerify, verify = strVerify, name = strName, description = strDescription,
                        group = obType == null ? "none" : obType.strId, groupname = obType == null ? "" : obType.strName,
                        datastatus = "Draft", queuestatus = "queue", created = DateTime.Now.ToString("yyyy-MM-dd")
                    };
                    evtSubmit?.Invoke(obTimeAccount, null);
                }
                else
                {
                    TimeAccountData obTimeAccount = new TimeAccountData()
                    {
                        id = obEditTimeAccount.id, verify = strVerify, name = strName, description = strDescription,
                        group = obType == null ? obEditTimeAccount.group : obType.strId, groupname = obType == null ? obEditTimeAccount.groupname : obType.strName,
                        datastatus = obEditTimeAccount.datastatus, queuestatus = "queue"
                    };
                    objTimeAccountsLogic.AddTimeAccountinQueue(obTimeAccount, "edit");
                    obEditTimeAccount.name = strName;
                    obEditTimeAccount.description = strDescription;
                    evtBack?.Invoke(obEditTimeAccount, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
