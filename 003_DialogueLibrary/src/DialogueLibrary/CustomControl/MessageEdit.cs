using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DialogueLibrary.Logic;
using DialogueUILib;
using DialogueVisualPanel;
using Microsoft.Win32;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// The compose box of the message screen (new message, reply, draft, use text, send file):
    /// text, link, attachment, recipients (person / group / everyone) and the send / save buttons.
    /// Its UI is built in code like its siblings (SubMenu, ReplyMessage).
    /// </summary>
    public class MessageEdit : UserControl
    {
        #region Fields

        MessageMaster obMessageMaster;
        bool needRecipient = true;
        Window CurrentWindow;
        StyleLibrary obSL = StyleLibrary.Instance();
        DialogueLibCommonFunction obCommonFun = new DialogueLibCommonFunction();

        public string strParentName = "MainMessageSend";
        public string strAction = "new";
        public string strMessageId = "";
        public string strSetValue = "";
        public string strComCode = null;
        public string strSendFileMessageDate = "";
        public string strSendFileFileSize = "";
        public string strFilePath = null;
        public string strFileName = "";
        public bool blReply = false;
        public bool blDraftSend = false;
        public bool blSendFile = false;
        public bool blUseText = false;
        public bool iSAutoSaveSave = false;

        public Grid BaseGrid;
        public TextBlock MsgComNameTxt, AttachTxt, SendPersonTxt, SendGroupTxt;
        public PlaceHolderTextBox LinkTxt;
        public RichTextBox MsgRichTextBox;
        public Image SaveImg, SubmitImg, DeleteImg, AttachImg, AudioImg;
        public Grid AttachGrid, CommunityGrd, SendPersonGrid, SendGroupGrd, EveryoneGrid;
        public StackPanel AttachMenuStack;
        public CheckBox EveryoneChb;
        public Hyperlink replyFirstMember, replySecondMember;
        public DialogueVisualPanelList obPersonVisualPanel, obGroupVisualPanel;

        #endregion

        #region Events

        public event EventHandler evtSendMsg;
        public event EventHandler evtUpdateStatus;
        public event EventHandler evtMultipleFileAttached;
        public event EventHandler evtUpdateMicStatus;
        public event EventHandler evtImageEdit;
        public event EventHandler evtMultipleSendMsg;
        public event EventHandler evtSendMsglectCommunty;
        public event EventHandler evtRemoveDraft;
        public event EventHandler evtCheckForSenderVisiblity;
        public event EventHandler evtHideVisualPanel;
        public event EventHandler evtDisplayDetails;

        #endregion

        public MessageEdit(MessageMaster obMessageMaster, bool needRecipient, Window CurrentWindow)
        {
            try
            {
                this.obMessageMaster = obMessageMaster;
                this.needRecipient = needRecipient;
                this.CurrentWindow = CurrentWindow;
                BuildUI();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #region UI

        private TextBlock NewText(string strText, bool blLink)
        {
            TextBlock obText = new TextBlock() { Text = strText, FontFamily = obSL.ffApp, FontSize = obSL.dbContentFontSize, Foreground = blLink ? obSL.scbAppMainColor : obSL.scbTextColor, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 2, 4, 2) };
            if (blLink) obText.Cursor = Cursors.Hand;
            return obText;
        }

        private Image NewImage(string strImage, MouseButtonEventHandler obHandler)
        {
            Image obImage = new Image() { Width = 24, Height = 24, Margin = new Thickness(4), Cursor = Cursors.Hand, ToolTip = strImage.Replace(".png", "") };
            obCommonFun.ChangeImage(strImage, obImage);
            if (obHandler != null) obImage.MouseLeftButtonDown += obHandler;
            return obImage;
        }

        private void BuildUI()
        {
            BaseGrid = new Grid() { Background = obSL.scbWhiteColor };
            for (int i = 0; i < 7; i++) BaseGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            this.Content = BaseGrid;

            MsgComNameTxt = NewText("", false);
            MsgComNameTxt.FontWeight = obSL.fwSemiBold;
            Grid.SetRow(MsgComNameTxt, 0);

            Paragraph obReply = new Paragraph();
            replyFirstMember = new Hyperlink(new Run("")) { FontWeight = FontWeights.Bold };
            replySecondMember = new Hyperlink(new Run("")) { FontWeight = FontWeights.Normal };
            replyFirstMember.Click += ReplyMember_Click;
            replySecondMember.Click += ReplyMember_Click;

            CommunityGrd = new Grid() { Visibility = Visibility.Collapsed };
            CommunityGrd.Children.Add(NewText(DialogueLibCommonStaticData.GetText("selectcommunity", "Select a community"), true));
            CommunityGrd.MouseLeftButtonDown += (s, e) => evtSendMsglectCommunty?.Invoke(new Dictionary<string, string>() { { "id", "0" } }, null);
            Grid.SetRow(CommunityGrd, 1);

            StackPanel obRecipients = new StackPanel() { Orientation = Orientation.Horizontal };
            Grid.SetRow(obRecipients, 2);
            SendPersonGrid = new Grid() { Visibility = Visibility.Collapsed };
            SendPersonTxt = NewText(DialogueLibCommonStaticData.GetText("selectperson", "Person"), true);
            SendPersonTxt.Tag = "0";
            SendPersonTxt.MouseLeftButtonDown += (s, e) => DisplayList(obPersonVisualPanel, true);
            SendPersonGrid.Children.Add(SendPersonTxt);
            SendGroupGrd = new Grid() { Visibility = Visibility.Collapsed };
            SendGroupTxt = NewText(DialogueLibCommonStaticData.GetText("selectgroup", "Group"), true);
            SendGroupTxt.Tag = "0";
            SendGroupTxt.MouseLeftButtonDown += (s, e) => DisplayList(obGroupVisualPanel, false);
            SendGroupGrd.Children.Add(SendGroupTxt);
            EveryoneGrid = new Grid() { Visibility = Visibility.Collapsed };
            EveryoneChb = new CheckBox() { Content = DialogueLibCommonStaticData.GetText("everyone", "Everyone"), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4) };
            EveryoneChb.Checked += (s, e) => { ResetSendPerson(); ResetSendGroup(); };
            EveryoneGrid.Children.Add(EveryoneChb);
            obRecipients.Children.Add(SendPersonGrid);
            obRecipients.Children.Add(SendGroupGrd);
            obRecipients.Children.Add(EveryoneGrid);

            obPersonVisualPanel = new DialogueVisualPanelList() { Visibility = Visibility.Collapsed, Tag = "Person", MaxHeight = 256 };
            obPersonVisualPanel.evtMultipleSelect += ObPersonVisualPanel_evtMultipleSelect;
            obPersonVisualPanel.evtRightClick += (s, e) => evtDisplayDetails?.Invoke(s, e);
            obGroupVisualPanel = new DialogueVisualPanelList() { Visibility = Visibility.Collapsed, Tag = "Group", MaxHeight = 256 };
            obGroupVisualPanel.evtMultipleSelect += ObGroupVisualPanel_evtMultipleSelect;
            obGroupVisualPanel.evtRightClick += (s, e) => evtDisplayDetails?.Invoke(s, e);
            Grid.SetRow(obPersonVisualPanel, 3);
            Grid.SetRow(obGroupVisualPanel, 3);

            MsgRichTextBox = new RichTextBox() { MinHeight = 60, MaxHeight = 200, AcceptsReturn = true, FontFamily = obSL.ffApp, FontSize = obSL.dbContentFontSize, BorderBrush = obSL.scbBdrColorGray, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            MsgRichTextBox.GotFocus += (s, e) => HideAllVisualPanel(false);
            Grid.SetRow(MsgRichTextBox, 4);

            LinkTxt = new PlaceHolderTextBox() { PlaceHolderText = DialogueLibCommonStaticData.GetText("link", "Link"), Margin = new Thickness(0, 4, 0, 0) };
            LinkTxt.setPlaceholder();
            Grid.SetRow(LinkTxt, 5);

            StackPanel obBottom = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Grid.SetRow(obBottom, 6);
            AttachMenuStack = new StackPanel() { Orientation = Orientation.Horizontal };
            AttachImg = NewImage("attach.png", AttachImg_MouseLeftButtonDown);
            AudioImg = NewImage("addfile.png", (s, e) => ShowMultipleFiles());
            AttachMenuStack.Children.Add(AttachImg);
            AttachMenuStack.Children.Add(NewImage("image.png", CaptureImg_MouseLeftButtonDown));
            AttachMenuStack.Children.Add(AudioImg);
            AttachGrid = new Grid() { Visibility = Visibility.Collapsed };
            StackPanel obAttach = new StackPanel() { Orientation = Orientation.Horizontal };
            AttachTxt = NewText("", false);
            DeleteImg = NewImage("delete.png", DeleteImg_MouseLeftButtonDown);
            obAttach.Children.Add(AttachTxt);
            obAttach.Children.Add(DeleteImg);
            AttachGrid.Children.Add(obAttach);
            SaveImg = NewImage("savefile.png", SaveImg_MouseLeftButtonDown);
            SaveImg.Visibility = Visibility.Collapsed;
            SubmitImg = NewImage("submit.png", SubmitImg_MouseLeftButtonDown);
            obBottom.Children.Add(AttachMenuStack);
            obBottom.Children.Add(AttachGrid);
            obBottom.Children.Add(SaveImg);
            obBottom.Children.Add(SubmitImg);

            BaseGrid.Children.Add(MsgComNameTxt);
            BaseGrid.Children.Add(CommunityGrd);
            BaseGrid.Children.Add(obRecipients);
            BaseGrid.Children.Add(obPersonVisualPanel);
            BaseGrid.Children.Add(obGroupVisualPanel);
            BaseGrid.Children.Add(MsgRichTextBox);
            BaseGrid.Children.Add(LinkTxt);
            BaseGrid.Children.Add(obBottom);
        }

        /// <summary>Shows only the parts the community's message settings allow (url, file...).</summary>
        public void HideMessageSendControl(string strMsgFormat, bool isReply)
        {
            try
            {
                LinkTxt.Visibility = obCommonFun.FindKeyInString(strMsgFormat, "url") ? Visibility.Visible : Visibility.Collapsed;
                bool blFile = obCommonFun.FindKeyInString(strMsgFormat, "file") || obCommonFun.FindKeyInString(strMsgFormat, "photo");
                AttachMenuStack.Visibility = blFile && !blSendFile ? Visibility.Visible : Visibility.Collapsed;
                AudioImg.Visibility = obCommonFun.FindKeyInString(strMsgFormat, "audio") ? Visibility.Visible : Visibility.Collapsed;
                if (isReply || !needRecipient)
                {
                    SendPersonGrid.Visibility = Visibility.Collapsed;
                    SendGroupGrd.Visibility = Visibility.Collapsed;
                    EveryoneGrid.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        public void UpdateAudioIconOpacity(double dbOpacity)
        {
            if (AudioImg != null) AudioImg.Opacity = dbOpacity;
        }

        #endregion

        #region Recipients

        private void DisplayList(DialogueVisualPanelList obPanel, bool blPerson)
        {
            try
            {
                if (obPanel.Visibility == Visibility.Visible)
                {
                    HideAllVisualPanel(false);
                    return;
                }
                evtHideVisualPanel?.Invoke(strParentName, null);
                HideAllVisualPanel(false);
                List<DialogueVisualPanelData> lstData = blPerson ? obMessageMaster.obMessageLogic.lstMemberDt : obMessageMaster.obMessageLogic.lstGroupDt;
                obPanel.Visibility = Visibility.Visible;
                if (obPanel.VisualPanellstbx.Items.Count == 0 && lstData != null && lstData.Count > 0)
                    obPanel.DisplayVisualPanel(blPerson, lstData, obSL.scbTransprent, obSL.scbAppBGColor, obSL.scbAppMainBodr, obSL.BdThickness1, obSL.BdThickness1, obSL.ffApp, obSL.dbMenuFontSize, obSL.dbCounterFontSize, obSL.dbContentFontSize, 80, 48, 30, 36, 5, 256, false, true, true, false, DialogueLibCommonStaticData.GetText("searchtitle"), "", false, true, true, 0, 0, false, false, false, false, null, null, null, null, null, !blPerson, true, false);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private void SetSelection(TextBlock obText, IList obLst, string strDefault)
        {
            List<DialogueVisualPanelData> lstSelected = obLst == null ? new List<DialogueVisualPanelData>() : obLst.OfType<DialogueVisualPanelData>().ToList();
            obText.Text = lstSelected.Count > 0 ? string.Join(",", lstSelected.Select(k => k.strName)) : strDefault;
            obText.Tag = lstSelected.Count > 0 ? string.Join(",", lstSelected.Select(k => k.strId)) : "0";
            if (lstSelected.Count > 0) EveryoneChb.IsChecked = false;
        }

        private void ObPersonVisualPanel_evtMultipleSelect(object sender, EventArgs e)
        {
            SetSelection(SendPersonTxt, sender as IList, DialogueLibCommonStaticData.GetText("selectperson", "Person"));
        }

        private void ObGroupVisualPanel_evtMultipleSelect(object sender, EventArgs e)
        {
            SetSelection(SendGroupTxt, sender as IList, DialogueLibCommonStaticData.GetText("selectgroup", "Group"));
        }

        public void HideAllVisualPanel(bool isUnselect)
        {
            try
            {
                obPersonVisualPanel.Visibility = Visibility.Collapsed;
                obGroupVisualPanel.Visibility = Visibility.Collapsed;
                if (isUnselect)
                {
                    obPersonVisualPanel.UnselectAll();
                    obGroupVisualPanel.UnselectAll();
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Selects the conversation partner chosen in the left panel (type Personal / Group).</summary>
        public void SetSelectedPersonGroup(string strType, string strName, string strId)
        {
            try
            {
                if (strType == "Personal")
                {
                    SendPersonTxt.Text = strName;
                    SendPersonTxt.Tag = strId;
                }
                else if (strType == "Group")
                {
                    SendGroupTxt.Text = strName;
                    SendGroupTxt.Tag = strId;
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>A draft gets back the person / group it was written to.</summary>
        public void UpdateReciepent(NewMessageDetails1 obMsg)
        {
            try
            {
                if (obMsg == null) return;
                if (!string.IsNullOrEmpty(obMsg.ps) && obMsg.ps != "0" && obMsg.ps != "none")
                    SetSelectedPersonGroup("Personal", obMsg.pn, obMsg.ps);
                if (!string.IsNullOrEmpty(obMsg.gr) && obMsg.gr != "0" && obMsg.gr != "none")
                    SetSelectedPersonGroup("Group", obMsg.gn, obMsg.gr);
                EveryoneChb.IsChecked = obMsg.ty == "Everyone";
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        public void ResetSendPerson()
        {
            SendPersonTxt.Text = DialogueLibCommonStaticData.GetText("selectperson", "Person");
            SendPersonTxt.Tag = "0";
            obPersonVisualPanel.UnselectAll();
        }

        public void ResetSendGroup()
        {
            SendGroupTxt.Text = DialogueLibCommonStaticData.GetText("selectgroup", "Group");
            SendGroupTxt.Tag = "0";
            obGroupVisualPanel.UnselectAll();
        }

        public void ResetSendCommunity()
        {
            CommunityGrd.Tag = null;
        }

        public void AddGroupFromEvent(DialogueVisualPanelData obGroup)
        {
            obGroupVisualPanel.ClearAllData();
        }

        public void DeleteGroupFromEvent(DialogueVisualPanelData obGroup)
        {
            if (obGroup != null && SendGroupTxt.Tag != null && SendGroupTxt.Tag.ToString().Split(',').Contains(obGroup.strId))
                ResetSendGroup();
            obGroupVisualPanel.ClearAllData();
        }

        public void DeleteMemberFromEvent(DialogueVisualPanelData obMember)
        {
            if (obMember != null && SendPersonTxt.Tag != null && SendPersonTxt.Tag.ToString().Split(',').Contains(obMember.strId))
                ResetSendPerson();
            obPersonVisualPanel.ClearAllData();
        }

        private void ReplyMember_Click(object sender, RoutedEventArgs e)
        {
            replyFirstMember.FontWeight = sender == replyFirstMember ? FontWeights.Bold : FontWeights.Normal;
            replySecondMember.FontWeight = sender == replySecondMember ? FontWeights.Bold : FontWeights.Normal;
        }

        #endregion

        #region Attachment

        private void AttachImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                if (dlg.ShowDialog() == true)
                {
                    AttachFile(dlg.FileName, System.IO.Path.GetFileName(dlg.FileName), "File", false);
                    if (obCommonFun.GetFileType(System.IO.Path.GetExtension(dlg.FileName)) == "Image")
                        evtImageEdit?.Invoke(dlg.FileName, null);
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Several files (and recordings) at once: each becomes a message of its own, the text goes with the first.</summary>
        private void ShowMultipleFiles()
        {
            try
            {
                evtMultipleFileAttached?.Invoke(this, null);
                MultipleFilesAttachmentUC obFiles = new MultipleFilesAttachmentUC(new List<DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData>());
                Grid.SetRowSpan(obFiles, 7);
                obFiles.evtBack += (s, e) => BaseGrid.Children.Remove(obFiles);
                obFiles.evtSelcetedFiles += (s, e) =>
                {
                    BaseGrid.Children.Remove(obFiles);
                    foreach (DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData obFile in ((IEnumerable<DialogueLibrary.Message.MultipleFiles.Library.Data.AttachFileData>)s).ToList())
                    {
                        AttachFile(obFile.filepath, obFile.name, "File", false);
                        if (new TextRange(MsgRichTextBox.Document.ContentStart, MsgRichTextBox.Document.ContentEnd).Text.Trim().Length == 0)
                            MsgRichTextBox.Document = new FlowDocument(new Paragraph(new Run(obFile.name)));
                        if (Submit(false) != 1) break;
                    }
                };
                BaseGrid.Children.Add(obFiles);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Attaches a snapshot of the desktop (the program's window hidden meanwhile).</summary>
        private void CaptureImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string strName = "Capture_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
                new ScreenCapture(DialogueLibCommonStaticData.strPathCaptureFolder).Snapshots(1600, CurrentWindow != null, strName, CurrentWindow);
                if (System.IO.File.Exists(DialogueLibCommonStaticData.strPathCaptureFolder + strName))
                    AttachFile(DialogueLibCommonStaticData.strPathCaptureFolder + strName, strName, "File", false);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        public void AttachFile(string strPath, string strName, string strType, bool isDraft)
        {
            strFilePath = strPath;
            strFileName = strName;
            AttachTxt.Text = strName;
            AttachGrid.Visibility = Visibility.Visible;
            AttachMenuStack.Visibility = Visibility.Collapsed;
            DeleteImg.Visibility = Visibility.Visible;
        }

        public void ResetAttachMent(bool blAll = true)
        {
            strFilePath = null;
            strFileName = "";
            AttachTxt.Text = "";
            AttachGrid.Visibility = Visibility.Collapsed;
            if (!blSendFile) AttachMenuStack.Visibility = Visibility.Visible;
        }

        public void DeleteImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ResetAttachMent();
        }

        #endregion

        #region Send

        private void SaveImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Submit(true);
        }

        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Submit(false);
        }

        /// <summary>Hands the message to the send queue (isSaveMessage: keep it as a draft).</summary>
        public int Submit(bool isSaveMessage)
        {
            int intStatus = 0;
            try
            {
                var obLogic = obMessageMaster.obMessageLogic;
                HideAllVisualPanel(false);
                string strPersonCode = Convert.ToString(SendPersonTxt.Tag) == "0" ? "" : Convert.ToString(SendPersonTxt.Tag);
                string strGroupCode = Convert.ToString(SendGroupTxt.Tag) == "0" ? "" : Convert.ToString(SendGroupTxt.Tag);
                bool blTopic = obLogic.strTopicFilter != null && obLogic.strTopicFilter != "none" && !blReply;
                string strLink = LinkTxt.Text == LinkTxt.PlaceHolderText ? "" : LinkTxt.Text;
                intStatus = obLogic.obMessageSend.SendMessageQueue("", strComCode, strMessageId, strFilePath, strSendFileMessageDate, strSendFileFileSize,
                    strFileName, strLink, blReply ? MsgComNameTxt.Text : "", strPersonCode.Length > 0 ? SendPersonTxt.Text : "", strGroupCode.Length > 0 ? SendGroupTxt.Text : "",
                    strPersonCode, strGroupCode, "", strAction, blTopic ? obLogic.strTopicFilterName : "", blTopic ? obLogic.strTopicFilter : "none",
                    blTopic ? obLogic.strTopicFilterName : "", strSetValue, blTopic ? obLogic.strTopicType : "", obCommonFun.GetInternetValue(),
                    obLogic.obSelectedCommunity, strPersonCode.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length,
                    strGroupCode.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length, blDraftSend, blReply, blSendFile, blUseText,
                    blTopic, isSaveMessage, blDraftSend, EveryoneChb, DeleteImg, SubmitImg, EveryoneGrid, SendPersonGrid, SendGroupGrd,
                    evtSendMsg, evtMultipleSendMsg, evtRemoveDraft, blReply ? replyFirstMember : null, blReply ? replySecondMember : null, obLogic.lstComDetails, MsgRichTextBox);
                if (intStatus == 1)
                {
                    ResetAttachMent();
                    LinkTxt.Text = "";
                    LinkTxt.setPlaceholder();
                }
                else if (intStatus == 0)
                    evtCheckForSenderVisiblity?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                evtUpdateStatus?.Invoke(ex.Message, null);
            }
            return intStatus;
        }

        #endregion
    }
}
