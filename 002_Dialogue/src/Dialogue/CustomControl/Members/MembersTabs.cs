using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Dialogue.Library;
using DialogueUILib;
using GalveLio.Data;
using GalveLio.Logic;

namespace Dialogue.CustomControl.Members
{
    /// <summary>
    /// A member of a community: name, email, availability and role. In edit mode the role (administrator or member)
    /// can be changed: queued as editcommunitymember (ref = community, person, type); the queue's result says if it was saved.
    /// </summary>
    public class MembersTabs : UserControl
    {
        #region Variables

        public MemberData obMember;
        private ClsQueueLogic objClsQueueLogic;
        private ComboBox TypeCmBx;
        private string strVerifyId;

        public event EventHandler evtBack;
        /// <summary>sender: the status message</summary>
        public event EventHandler evtUpdateStatus;
        /// <summary>sender: bool, an operation runs</summary>
        public event EventHandler evtShowProgress;

        #endregion

        #region Constructor

        public MembersTabs(ClsQueueLogic objClsQueueLogic, MemberData obMember, bool blEdit)
        {
            this.objClsQueueLogic = objClsQueueLogic;
            this.obMember = obMember;
            DesignMembersTabs(blEdit && obMember.type != "owner");
        }

        #endregion

        #region Design

        private void DesignMembersTabs(bool blEdit)
        {
            StyleLibrary oSL = StyleLibrary.Instance();
            StackPanel DetailsStack = new StackPanel() { Margin = new Thickness(10) };
            AddLine(DetailsStack, "Name", obMember.name);
            AddLine(DetailsStack, "Email", obMember.email);
            AddLine(DetailsStack, "Availability", obMember.availability);
            if (blEdit)
            {
                DetailsStack.Children.Add(new TextBlock() { Text = "Role", Margin = new Thickness(0, 8, 0, 2), FontFamily = oSL.ffApp, FontWeight = oSL.fwBold, Foreground = oSL.scbGrayColor });
                TypeCmBx = new ComboBox() { Width = 200, HorizontalAlignment = HorizontalAlignment.Left };
                TypeCmBx.Items.Add(new ComboBoxItem() { Content = "Administrator", Tag = "admin" });
                TypeCmBx.Items.Add(new ComboBoxItem() { Content = "Member", Tag = "member" });
                TypeCmBx.SelectedIndex = obMember.type == "admin" ? 0 : 1;
                DetailsStack.Children.Add(TypeCmBx);
                Button DoneBtn = new Button() { Content = "Done", Width = 80, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 10, 0, 0), Background = oSL.scbAppColor, Foreground = oSL.scbWhiteColor };
                DoneBtn.Click += DoneBtn_Click;
                DetailsStack.Children.Add(DoneBtn);
            }
            else
                AddLine(DetailsStack, "Role", obMember.type);

            TabControl MemberTc = new TabControl();
            MemberTc.Items.Add(new TabItem() { Header = obMember.name, Content = DetailsStack });

            TextBlock BackTb = new TextBlock() { Text = "Back", Cursor = Cursors.Hand, Margin = new Thickness(10, 5, 0, 5), FontFamily = oSL.ffApp, FontWeight = oSL.fwSemiBold, Foreground = oSL.scbAppColor };
            BackTb.MouseLeftButtonDown += (s, e) => evtBack?.Invoke(this, null);
            DockPanel.SetDock(BackTb, Dock.Top);
            DockPanel BaseDock = new DockPanel() { Background = oSL.scbAppBGColor };
            BaseDock.Children.Add(BackTb);
            BaseDock.Children.Add(MemberTc);
            this.Content = BaseDock;
        }

        private void AddLine(StackPanel obStack, string strLabel, string strValue)
        {
            StyleLibrary oSL = StyleLibrary.Instance();
            obStack.Children.Add(new TextBlock() { Text = strLabel, Margin = new Thickness(0, 8, 0, 2), FontFamily = oSL.ffApp, FontWeight = oSL.fwBold, Foreground = oSL.scbGrayColor });
            obStack.Children.Add(new TextBlock() { Text = strValue ?? "", FontFamily = oSL.ffApp, FontSize = oSL.dbContentFontSize, Foreground = oSL.scbTextColor });
        }

        #endregion

        #region Events

        /// <summary>
        /// Done: the new role goes to the queue
        /// </summary>
        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strType = (string)((ComboBoxItem)TypeCmBx.SelectedItem).Tag;
                strVerifyId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                ClsHeaderQueue header = new ClsHeaderQueue();
                header.strObjType = "communitymember";
                header.strObjectId = strVerifyId;
                header.strVerifyId = strVerifyId;
                header.strStatus = DialogueConstants.StatusQueue;
                header.strApiName = "editcommunitymember";
                header.strOperation = DialogueConstants.Operation_edit;
                header.objHashMapData = new Dictionary<string, string>() { { "ref", obMember.community }, { "person", obMember.id }, { "type", strType }, { "verify", strVerifyId } };
                obMember.type = strType;
                obMember.queuestatus = DialogueConstants.StatusQueue;
                objClsQueueLogic.evtOperationResult += ObjClsQueueLogic_evtOperationResult;
                evtShowProgress?.Invoke(true, null);
                objClsQueueLogic.handleObject(header);
                objClsQueueLogic.StartQueue();
                evtBack?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObjClsQueueLogic_evtOperationResult(object sender, ClsQResultArgs e)
        {
            try
            {
                if (e.objClsHeaderQueue == null || e.objClsHeaderQueue.strVerifyId != strVerifyId)
                    return;
                objClsQueueLogic.evtOperationResult -= ObjClsQueueLogic_evtOperationResult;
                Dictionary<string, string> dicResult = e.strResult != null ? new WebServiceAPI().GetServiceResponse(e.strResult) : null;
                bool blOk = dicResult != null && dicResult["status"] == "1";
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    obMember.queuestatus = blOk ? DialogueConstants.StatusLive : DialogueConstants.StatusError;
                    evtShowProgress?.Invoke(false, null);
                    evtUpdateStatus?.Invoke(blOk ? obMember.name + " saved." : obMember.name + " is not saved.", null);
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion
    }
}
