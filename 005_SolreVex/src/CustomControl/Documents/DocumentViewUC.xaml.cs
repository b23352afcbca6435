#pragma warning disable 1591

namespace SolreVex.CustomControl.Documents
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Windows.Media.Imaging;
    using System.Windows.Media;
    using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
    using SolreVex.CustomControl.Documents.Library;
    using System.Windows.Resources;
    using System.Threading;
    using System.Linq;
    using SolreVex.Library;
    using AssistantLib.Logic;
    using GalveLio.Logic;
    using VisualPanel;
    using System.Windows.Media.Animation;
    using SolreVex.CustomControl.ViewAttachment;

    /// <summary>
    /// Interaction logic for DocumentViewUC.xaml
    /// </summary>
    public partial class DocumentViewUC : System.Windows.Controls.UserControl
    {
        CommonFunction obCommonFun = null;
        ClsQueueLogic obQueueLogic = null;
        AssistantLogic obAssistantLogic = null;
        public document obRefDocument = null;
        Documents.Library.Logic.DocumentsLogic obDocumentsLogic = null;

        public event EventHandler evtShowProgress;
        public event EventHandler evtUpdateStatus;
        public bool blEditCopyDone = false;
        public event EventHandler evtUpdateRightPanel;
        public event EventHandler evtBack;
        bool isRenameNeeded = false;
        bool isCopyFileNeeded = false;

        public DocumentViewUC(ClsQueueLogic obQueueLogic, AssistantLogic obAssistantLogic, Documents.Library.Logic.DocumentsLogic obDocumentsLogic, document obRefDocument,
            bool isRenameNeeded, bool isCopyFileNeeded, bool isNeededBackBtn, bool isInPageStatus)
        {
            try
            {
                InitializeComponent();
                this.obQueueLogic = obQueueLogic;
                this.obAssistantLogic = obAssistantLogic;
                this.isRenameNeeded = isRenameNeeded;
                this.isCopyFileNeeded = isCopyFileNeeded;
                this.obDocumentsLogic = obDocumentsLogic;
                obCommonFun = CommonFunction.GetInstance();
                obAddDocument.obEditDocument.objDocumentsLogic = obDocumentsLogic;
                UpdateDocumentViewStyle();
                RefreshDocumentViewUC(obRefDocument, isNeededBackBtn);
                if (isInPageStatus)
                {
                    StatusImg.Visibility = Visibility.Visible;
                    MetaDocumentTxt.Visibility = Visibility.Visible;
                }
                else
                {
                    StatusImg.Visibility = Visibility.Collapsed;
                    MetaDocumentTxt.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception) { throw; }
        }

        public void RefreshDocumentViewUC(document obRefDocument, bool isNeededBackBtn)
        {
            try
            {
                blEditCopyDone = false;
                this.obRefDocument = obRefDocument;
                FileViewGrid.Children.Clear();
                FileViewGrid.Visibility = Visibility.Collapsed;

                obRenameFile.Visibility = Visibility.Collapsed;
                obCopyFile.Visibility = Visibility.Collapsed;
                if (obDocumentsLogic.strParentStatus == "Active" || obDocumentsLogic.strParentStatus == "Draft")
                {
                    MoreImg.Visibility = Visibility.Visible;
                }
                else
                {
                    MoreImg.Visibility = Visibility.Collapsed;
                }
                if (isNeededBackBtn)
                {
                    BackImg.Visibility = Visibility.Visible;
                }
                else
                {
                    BackImg.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        public void NullAllEvent()
        {
            try
            {
                evtBack = null;
                evtShowProgress = null;
                evtUpdateStatus = null;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        private void UpdateDocumentViewStyle()
        {
            try
            {
                BramevelDocsStyleLibrary obThemeColor = BramevelDocsStyleLibrary.Instance();
                DocumentViewBorder.BorderBrush = obThemeColor.scbBdrColorYellow;
                DocumentViewBorder.BorderThickness = obThemeColor.BdThickness1;
                DocumentViewBorder.Background = obThemeColor.scbBGColorYellow;
                DocumentViewBorder.CornerRadius = obThemeColor.BdCornorRadius6;
                BdDropShadow.Color = obThemeColor.scbGrayColor.Color;

                NameTb.FontFamily = obThemeColor.ffApp;
                NameTb.FontWeight = obThemeColor.fwBold;
                NameTb.FontSize = obThemeColor.dbTitleFontSize;
                NameTb.Foreground = obThemeColor.scbTextColor;

                TypeTb.FontFamily = obThemeColor.ffApp;
                TypeTb.FontWeight = obThemeColor.fwNormal;
                TypeTb.FontSize = obThemeColor.dbContentFontSize;
                TypeTb.Foreground = obThemeColor.scbTextColor;

                FileNameTb.FontFamily = obThemeColor.ffApp;
                FileNameTb.FontWeight = obThemeColor.fwNormal;
                FileNameTb.FontSize = obThemeColor.dbContentFontSize;
                FileNameTb.Foreground = obThemeColor.scbTextColor;

                FilePathTb.FontFamily = obThemeColor.ffApp;
                FilePathTb.FontWeight = obThemeColor.fwNormal;
                FilePathTb.FontSize = obThemeColor.dbContentFontSize;
                FilePathTb.Foreground = obThemeColor.scbTextColor;

                HtmlTb.FontFamily = obThemeColor.ffApp;
                HtmlTb.FontWeight = obThemeColor.fwNormal;
                HtmlTb.FontSize = obThemeColor.dbContentFontSize;
                HtmlTb.Foreground = obThemeColor.scbTextColor;

                DescriptionTb.FontFamily = obThemeColor.ffApp;
                DescriptionTb.FontWeight = obThemeColor.fwNormal;
                DescriptionTb.FontSize = obThemeColor.dbContentFontSize;
                DescriptionTb.Foreground = obThemeColor.scbTextColor;

                MetaDocumentTxt.FontFamily = obThemeColor.ffApp;
                MetaDocumentTxt.FontWeight = obThemeColor.fwNormal;
                MetaDocumentTxt.Foreground = obThemeColor.scbGrayColor;
                MetaDocumentTxt.FontSize = obThemeColor.dbContentFontSize;

                EditMenu.FontFamily = obThemeColor.ffApp;
                EditMenu.FontWeight = obThemeColor.fwNormal;
                EditMenu.Foreground = obThemeColor.scbTextColor;
                EditMenu.FontSize = obThemeColor.dbContentFontSize;

                ApproveMenu.FontFamily = obThemeColor.ffApp;
                ApproveMenu.FontWeight = obThemeColor.fwNormal;
                ApproveMenu.Foreground = obThemeColor.scbTextColor;
                ApproveMenu.FontSize = obThemeColor.dbContentFontSize;

                DeleteMenu.FontFamily = obThemeColor.ffApp;
                DeleteMenu.FontWeight = obThemeColor.fwNormal;
                DeleteMenu.Foreground = obThemeColor.scbTextColor;
                DeleteMenu.FontSize = obThemeColor.dbContentFontSize;

                DraftMenu.FontFamily = obThemeColor.ffApp;
                DraftMenu.FontWeight = obThemeColor.fwNormal;
                DraftMenu.Foreground = obThemeColor.scbTextColor;
                DraftMenu.FontSize = obThemeColor.dbContentFontSize;

                CompleteMenu.FontFamily = obThemeColor.ffApp;
                CompleteMenu.FontWeight = obThemeColor.fwNormal;
                CompleteMenu.Foreground = obThemeColor.scbTextColor;
                CompleteMenu.FontSize = obThemeColor.dbContentFontSize;

                RenameMenu.FontFamily = obThemeColor.ffApp;
                RenameMenu.FontWeight = obThemeColor.fwNormal;
                RenameMenu.Foreground = obThemeColor.scbTextColor;
                RenameMenu.FontSize = obThemeColor.dbContentFontSize;

                CopyMenu.FontFamily = obThemeColor.ffApp;
                CopyMenu.FontWeight = obThemeColor.fwNormal;
                CopyMenu.Foreground = obThemeColor.scbTextColor;
                CopyMenu.FontSize = obThemeColor.dbContentFontSize;

                SaveFileMenu.FontFamily = obThemeColor.ffApp;
                SaveFileMenu.FontWeight = obThemeColor.fwNormal;
                SaveFileMenu.Foreground = obThemeColor.scbTextColor;
                SaveFileMenu.FontSize = obThemeColor.dbContentFontSize;
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateDocumentViewStyle");
            }
        }

        public void SetDocumentEdit(document obDocument, bool blFocus, bool blUpdateData = false)
        {
            try
            {
                BramevelDocsStyleLibrary obThemeColor = BramevelDocsStyleLibrary.Instance();
                obAddDocument.Visibility = Visibility.Visible;
                obAddDocument.TitleTb.Text = "Edit " + obDocumentsLogic.strDisplayType;
                DocumentViewGrid.Visibility = Visibility.Collapsed;
                obAddDocument.obEditDocument.BaseGrid.Visibility = Visibility.Visible;
                obAddDocument.obEditDocument.UpdateData(obDocument, obDocumentsLogic.isNeedToRefreshGroup);
                MenuStack.Visibility = Visibility.Collapsed;
                if (blUpdateData && obDocument != null)
                {
                    obRefDocument = obDocument;
                    UpdateData(obDocument);
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SetDocumentView");
            }
        }

        public void SetDocumentView(document obDocument = null)
        {
            try
            {
                BramevelDocsStyleLibrary obThemeColor = BramevelDocsStyleLibrary.Instance();
                obAddDocument.Visibility = Visibility.Collapsed;

                DocumentViewGrid.Visibility = Visibility.Visible;
                TypeLb.Text = obDocumentsLogic.strGroupName;
                obAddDocument.obEditDocument.BaseGrid.Visibility = Visibility.Collapsed;
                MenuStack.Visibility = Visibility.Visible;
                if (obDocument != null)
                {
                    obRefDocument = obDocument;
                    UpdateData(obDocument);
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SetDocumentView");
            }
        }

        internal void UpdateData(document obDocument)
        {
            try
            {
                string strFileType = obDocument.filetype != null ? obDocument.filetype.ToLower() : "";
                bool blCanOpen = (strFileType == "other" || strFileType == "others" || strFileType == "none" || strFileType == "unknown" || strFileType.Length == 0) ? false : true;
                obCommonFun.ChangeImage(blCanOpen ? "view.png" : "download.png", ViewImg);
                NameTb.Text = obDocument.name;
                if (obDocument.groupname != null && obDocument.groupname.Length > 0 && obDocumentsLogic.isFileHasGroups == true)
                {
                    TypeTb.Text = obDocument.groupname;
                    TypeTb.Visibility = Visibility.Visible;
                    TypeLb.Visibility = Visibility.Visible;
                }
                else
                {
                    TypeTb.Text = "None";
                    TypeTb.Visibility = Visibility.Collapsed;
                    TypeLb.Visibility = Visibility.Collapsed;
                }

                FileNameTb.Text = obDocument.filename;
                FileNameTb.Visibility = Visibility.Visible;
                FileNameLb.Visibility = Visibility.Visible;
                if (obDocument.displayfilepath != null)
                {
                    FilePathTb.Text = obDocument.displayfilepath;
                    FilePathTb.Visibility = Visibility.Visible;
                    FilePathLb.Visibility = Visibility.Visible;
                }
                else
                {
                    FilePathTb.Visibility = Visibility.Collapsed;
                    FilePathLb.Visibility = Visibility.Collapsed;
                }

                if (obDocument.html != null)
                {
                    HtmlTb.Text = obDocument.html;
                    HtmlTb.Visibility = Visibility.Visible;
                    HtmlLb.Visibility = Visibility.Visible;
                }
                else
                {
                    HtmlTb.Visibility = Visibility.Collapsed;
                    HtmlLb.Visibility = Visibility.Collapsed;
                }

                if (obDocumentsLogic.isFileHasDescription == true)
                {
                    DescriptionTb.Text = obDocument.description;
                    DescriptionTb.Visibility = Visibility.Visible;
                }
                else
                {
                    DescriptionTb.Visibility = Visibility.Collapsed;
                }
                ViewImg.Tag = obDocument;

                // for status
                string strStatus = obDocument.datastatus;
                StatusImg.Source = GetStatusImage(obDocument.queuestatus, obDocument.datastatus);
                MetaDocumentTxt.Text = strStatus + ": " + obDocument.created + " | " + obDocument.updated;
                evtUpdateStatus?.Invoke(obRefDocument, null);
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateData");
            }
        }

        public void UpdateProgress(string strProgress, string strId)
        {
            try
            {
                if (obRefDocument.id == strId)
                {
                    if (ProgressGrid.Visibility == Visibility.Collapsed)
                        ProgressGrid.Visibility = Visibility.Visible;
                    ProgressTb.Text = strProgress;
                    if (strProgress == "100")
                    {
                        ProgressTb.Text = "";
                        ProgressGrid.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        public void UpdateStatus(Dictionary<string, string> dicResult)
        {
            try
            {
                if (dicResult["id"] == obRefDocument.id)
                {
                    if (dicResult["status"] == "1")
                    {
                        obRefDocument.queuestatus = "live";
                        obRefDocument.datastatus = dicResult["datastatus"];
                        if (dicResult.Keys.Contains("html"))
                        {
                            obRefDocument.html = dicResult["html"];
                        }
                        if (dicResult.Keys.Contains("filepath"))
                        {
                            obRefDocument.displayfilepath = dicResult["filepath"];
                        }
                    }
                    else
                    {
                        obRefDocument.queuestatus = "error";
                    }
                    FilePathTb.Text = obRefDocument.displayfilepath;
                    HtmlTb.Text = obRefDocument.html;

                    StatusImg.Source = GetStatusImage(obRefDocument.queuestatus, obRefDocument.datastatus);
                    MetaDocumentTxt.Text = obRefDocument.datastatus + ": " + obRefDocument.created + " | " + obRefDocument.updated;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        public BitmapImage GetStatusImage(String strQueueStatus, String strDataStatus)
        {
            BitmapImage bitmapimage = null;
            try
            {
                string strImgPath = "";
                strQueueStatus = strQueueStatus.ToLower();
                strDataStatus = strDataStatus.ToLower();
                switch (strQueueStatus)
                {
                    case "queue":
                        strImgPath = "process.png";
                        break;
                    case "process":
                        strImgPath = "process.png";
                        break;
                    case "live":
                        ProgressGrid.Visibility = Visibility.Collapsed;
                        if (strDataStatus == "draft")
                        {
                            strImgPath = "drafts.png";
                        }
                        else if (strDataStatus == "active") strImgPath = "active.png";
                        else if (strDataStatus == "complete") strImgPath = "completes.png";
                        else if (strDataStatus == "inactive") strImgPath = "inactive.png";
                        else if (strDataStatus == "cancelled") strImgPath = "cancelleds.png";
                        break;
                    case "error":
                        strImgPath = "error.png";
                        break;
                    case "deleted":
                        strImgPath = "inactive.png";
                        break;
                }
                if (strImgPath.Length > 0)
                {
                    strImgPath = CommonStaticData.strImagePath + strImgPath;
                    bitmapimage = new BitmapImage(new Uri(strImgPath, UriKind.Absolute));
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
            return bitmapimage;
        }

        private void obAddDocument_evtSubmit(object sender, EventArgs e)
        {
            try
            {
                document obDocument = (document)sender;
                obRefDocument.name = obDocument.name;
                obRefDocument.filetype = obDocument.filetype;
                obRefDocument.groupname = obDocument.groupname;
                obRefDocument.group = obDocument.group;
                obRefDocument.description = obDocument.description;
                obRefDocument.updated = obDocument.updated;
                obRefDocument.datastatus = "Active";
                obRefDocument.queuestatus = "queue";
                obRefDocument.verify = obDocument.verify;
                obRefDocument.blNeedToUpdateFile = obDocument.blNeedToUpdateFile;
                obRefDocument.filename = (obDocument.filename != null && obDocument.filename.Length > 0) ? obDocument.filename : obRefDocument.filename;
                obRefDocument.filepath = obDocument.filepath;
                obRefDocument.filesize = obDocument.filesize;

                obDocumentsLogic.AddInQueue(obRefDocument, false);
                blEditCopyDone = false;
                evtUpdateRightPanel?.Invoke(obRefDocument, null);
                SetDocumentView(obRefDocument);
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SubmitImg_MouseLeftButtonDown");
            }
        }

        private void obAddDocument_evtBack(object sender, EventArgs e)
        {
            try
            {
                SetDocumentView();
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "BackImg_MouseLeftButtonDown");
            }
        }

        private void CreateDocumentViewMenu()
        {
            try
            {
                BramevelDocsStyleLibrary obThemeColor = BramevelDocsStyleLibrary.Instance();
                List<VisualPanelData> lstMenu = new List<VisualPanelData>();
                lstMenu.Add(new VisualPanelData() { strId = "Back", strName = "Back", strImagePath = CommonStaticData.strImagePath + "backarrow.png", strMessageCounter = "" });

                switch (obRefDocument.datastatus)
                {
                    case "Active":
                        lstMenu.Add(new VisualPanelData() { strId = "Rename", strName = "Rename", strImagePath = CommonStaticData.strImagePath + "rename.png", strMessageCounter = "" });
                        lstMenu.Add(new VisualPanelData() { strId = "Edit", strName = "Edit", strImagePath = CommonStaticData.strImagePath + "editnote.png", strMessageCounter = "" });
                        lstMenu.Add(new VisualPanelData() { strId = "Delete", strName = "Delete", strImagePath = CommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "" });
                        lstMenu.Add(new VisualPanelData() { strId = "Draft", strName = "Draft", strImagePath = CommonStaticData.strImagePath + "draft.png", strMessageCounter = "" });
                        lstMenu.Add(new VisualPanelData() { strId = "Complete", strName = "Archive", strImagePath = CommonStaticData.strImagePath + "complete.png", strMessageCounter = "" });
                        break;
                    case "Draft":
                        lstMenu.Add(new VisualPanelData() { strId = "Rename", strName = "Rename", strImagePath = CommonStaticData.strImagePath + "rename.png", strMessageCounter = "" });
                        lstMenu.Add(new VisualPanelData() { strId = "Edit", strName = "Edit", strImagePath = CommonStaticData.strImagePath + "editnote.png", strMessageCounter = "" });
                        lstMenu.Add(new VisualPanelData() { strId = "Delete", strName = "Delete", strImagePath = CommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "" });
                        lstMenu.Add(new VisualPanelData() { strId = "Approve", strName = "Approve", strImagePath = CommonStaticData.strImagePath + "approve.png", strMessageCounter = "" });
                        break;
                    case "Complete":
                        lstMenu.Add(new VisualPanelData() { strId = "Delete", strName = "Delete", strImagePath = CommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "" });
                        break;
                    case "Cancelled":
                        lstMenu.Add(new VisualPanelData() { strId = "Delete", strName = "Delete", strImagePath = CommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "" });
                        break;
                }

                obDocumentViewMenu.DisplayVisualPanel(Brushes.Black, lstMenu, obThemeColor.scbTransprent, obThemeColor.scbTransprent, obThemeColor.scbGrayColor,
                obThemeColor.BdThickness1, obThemeColor.BdThickness1, obThemeColor.ffApp, obThemeColor.dbContentFontSize, obThemeColor.dbCounterFontSize, obThemeColor.dbContentFontSize, 34, 24, 0, 0, 5, 50, false, false, false, false, "", "", false, true, true, 0, 0, false, false);
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void DeleteDocument()
        {
            try
            {
                MessageBoxResult msgRes = MessageBox.Show("Confirm Delete?", "Files", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (msgRes == MessageBoxResult.Yes)
                {
                    Thread thr = new Thread(delegate ()
                    {
                        try
                        {
                            List<document> obDocuments = new List<document>();
                            obDocuments.Add(obRefDocument);
                            int intStatus = obDocumentsLogic.DeleteDocumentLogic(obDocuments, this.Dispatcher);
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                            {
                                try
                                {
                                    if (intStatus == 0)
                                    {
                                        if (evtBack != null)
                                        {
                                            evtBack(null, null);
                                        }
                                    }
                                    else
                                        MessageBox.Show("Sorry! not able to process delete now, check internet connection or try after sometime.", "Files");
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.StackTrace);
                                }
                            }));
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    });
                    thr.IsBackground = true;
                    thr.Start();
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void CompleteDocument()
        {
            try
            {
                MessageBoxResult msgRes = MessageBox.Show("Confirm Archive?", "Files", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (msgRes == MessageBoxResult.Yes)
                {
                    if (evtShowProgress != null)
                    {
                        evtShowProgress(true, null);
                    }

                    Thread thr = new Thread(delegate ()
                    {
                        try
                        {
                            try
                            {
                                List<document> obDocuments = new List<document>();
                                obDocuments.Add(obRefDocument);
                                int intStatus = obDocumentsLogic.CompleteDocumentFromServer(obDocuments, this.Dispatcher);
                                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                                {
                                    try
                                    {
                                        if (intStatus == 0)
                                        {
                                            if (evtBack != null)
                                            {
                                                evtBack(null, null);
                                            }
                                        }
                                        else
                                            MessageBox.Show("Sorry! not able to process archive now, check internet connection or try after sometime.", "Files");
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                }));
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                        finally
                        {
                            if (evtShowProgress != null)
                            {
                                evtShowProgress(false, null);
                            }
                        }
                    });
                    thr.IsBackground = true;
                    thr.Start();
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void ApproveDocument()
        {
            try
            {
                MessageBoxResult msgRes = MessageBox.Show("Confirm Approve?", "Files", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (msgRes == MessageBoxResult.Yes)
                {

                    if (evtShowProgress != null)
                    {
                        evtShowProgress(true, null);
                    }


                    Thread thr = new Thread(delegate ()
                    {
                        try
                        {
                            try
                            {

                                List<document> obDocuments = new List<document>();
                                obDocuments.Add(obRefDocument);
                                int intStatus = obDocumentsLogic.ApproveDocumentFromServer(obDocuments, this.Dispatcher);
                                if (intStatus == 0)
                                {
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                                    {
                                        try
                                        {
                                            if (evtBack != null)
                                            {
                                                evtBack(null, null);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }));
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                                    {
                                        MessageBox.Show("Sorry! not able to process approve now, check internet connection or try after sometime.", "Files");
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {

                                Console.WriteLine(ex.StackTrace);

                            }
                        }
                        finally
                        {
                            if (evtShowProgress != null)
                            {
                                evtShowProgress(false, null);
                            }
                        }
                    });
                    thr.IsBackground = true;
                    thr.Start();
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void DraftDocument()
        {
            try
            {
                MessageBoxResult msgRes = MessageBox.Show("Confirm Draft?", "Files", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (msgRes == MessageBoxResult.Yes)
                {
                    if (evtShowProgress != null)
                    {
                        evtShowProgress(true, null);
                    }

                    Thread thr = new Thread(delegate ()
                    {
                        try
                        {
                            try
                            {
                                List<document> obDocuments = new List<document>();
                                obDocuments.Add(obRefDocument);
                                int intStatus = obDocumentsLogic.DraftDocumentFromServer(obDocuments, this.Dispatcher);
                                if (intStatus == 0)
                                {
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                                    {
                                        try
                                        {
                                            if (evtBack != null)
                                            {
                                                evtBack(null, null);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex.StackTrace);
                                        }
                                    }));
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                                    {
                                        MessageBox.Show("Sorry! not able to process draft now, check internet connection or try after sometime.", "Files");
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.StackTrace);
                            }
                        }
                        finally
                        {
                            if (evtShowProgress != null)
                            {
                                evtShowProgress(false, null);
                            }
                        }
                    });
                    thr.IsBackground = true;
                    thr.Start();
                }

            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void obDocumentViewMenu_evtSelected(object sender, EventArgs e)
        {
            try
            {
                VisualPanelData obData = (VisualPanelData)sender;
                switch (obData.strId)
                {
                    case "Edit":
                        SetDocumentEdit(obRefDocument, true);
                        break;
                    case "Rename":
                        RenameMenu_Click(null, null);
                        break;
                    case "Delete":
                        DeleteDocument();
                        break;
                    case "Complete":
                        CompleteDocument();
                        break;
                    case "Approve":
                        ApproveDocument();
                        break;
                    case "Draft":
                        DraftDocument();
                        break;
                    case "Back":
                        if (evtBack != null)
                        {
                            evtBack(null, new EventArgs());
                        }
                        break;
                    case "Save":
                        Image img = new Image();
                        img.Tag = obRefDocument;
                        ViewImg_MouseLeftButtonDown(img, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "TitleDocumentTxt_MouseLeftButtonDown");
            }
        }

        private void NameTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (obRefDocument.datastatus == "Active" || obRefDocument.datastatus == "Draft")
                    SetDocumentEdit(obRefDocument, true);
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "TitleDocumentTxt_MouseLeftButtonDown");
            }
        }

        private void NameTb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (obRefDocument.datastatus == "Active" || obRefDocument.datastatus == "Draft")
                {
                    NameTb.Cursor = Cursors.Hand;
                }
                else
                {
                    NameTb.Cursor = Cursors.Arrow;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        private void TextDocumentTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SetDocumentEdit(obRefDocument, false);
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "TitleDocumentTxt_MouseLeftButtonDown");
            }
        }

        private void EditMenu_Click(object sender, RoutedEventArgs e)
        {
            SetDocumentEdit(obRefDocument, true);
        }

        private void DownloadMenu_Click(object sender, RoutedEventArgs e)
        {
            if (evtBack != null)
            {
                evtBack(false, new EventArgs());
            }
        }

        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            DeleteDocument();
        }

        private void ObDialogueShareUI_evtCloseDialogueShare(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                {
                    try
                    {
                        ContainerShare.Children.Clear();
                        ContainerShare.Visibility = Visibility.Collapsed;
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    throw ex;
            }
        }

        private void ViewImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                document obDocument = (document)((System.Windows.Controls.Image)sender).Tag;
                if (evtShowProgress != null)
                    evtShowProgress(true, null);
                Thread thr = new Thread(delegate ()
                {
                    try
                    {
                        try
                        {
                            if (obDocument.queuestatus == "live")
                            {
                                Dictionary<String, String> dicResult = obDocumentsLogic.DownloadDoc(obDocument.id, obDocument.filename, obDocument.filetype, obDocument.filesize, e == null);
                                if (dicResult != null && dicResult["status"] == "Done")
                                {
                                    if (dicResult["path"].Length > 0 && File.Exists(dicResult["path"]))
                                    {
                                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                                        {
                                            try
                                            {
                                                if (e != null)
                                                    ShowDocIncluded(FileViewGrid, dicResult["path"], obDocument.filetype, obDocument.filename, obDocument.groupname);
                                                else
                                                    MessageBox.Show("File is downloaded.", "Files", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.StackTrace);
                                            }
                                        }));
                                    }
                                    else
                                    {
                                        if (e != null)
                                        {
                                            MessageBox.Show("Error in file download.", "Files", MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                        else
                                        {
                                            MessageBox.Show("Error in file download.", "Files", MessageBoxButton.OK, MessageBoxImage.Hand);
                                        }
                                    }
                                }
                                else
                                {
                                    if (e != null)
                                    {
                                        MessageBox.Show("Error in file download.", "Files", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                    else
                                    {
                                        MessageBox.Show("Error in file download.", "Files", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            if (CommonStaticData.blDisplayException)
                                throw;

                        }
                    }
                    finally
                    {
                        if (evtShowProgress != null)
                            evtShowProgress(false, null);
                    }
                });
                thr.IsBackground = true;
                thr.Start();
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        public void CloseFileViewer()
        {
            try
            {
                if (FileViewGrid.Children.Count > 0 && FileViewGrid.Children[0] is DocumentViewer1)
                {
                    ((DocumentViewer1)FileViewGrid.Children[0]).CloseImg_MouseLeftButtonDown(null, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        // showing included document
        private void ShowDocIncluded(Grid grid, String strFilePath, String strFileType, String strFileName, string strDisplayFileType)
        {
            try
            {
                DocumentViewer1 objDocumentViewer = new DocumentViewer1();
                objDocumentViewer.evtCloseViewer += ObjDocumentViewer1_evtCloseViewer;
                grid.Children.Clear();
                grid.Children.Add(objDocumentViewer);
                grid.Visibility = Visibility.Visible;
                objDocumentViewer.ViewDocument(strFilePath, strFileType, strFileName, strDisplayFileType, this.ActualWidth);

            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void ObjDocumentViewer1_evtCloseViewer(object sender, EventArgs e)
        {
            try
            {
                FileViewGrid.Children.Clear();
                FileViewGrid.Visibility = Visibility.Collapsed;
                if (e != null)
                {
                    MessageBox.Show("File is downloaded.", "Files");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void obAddDocument_evtCamera(object sender, EventArgs e)
        {
        }

        private void ApproveMenu_Click(object sender, RoutedEventArgs e)
        {
            ApproveDocument();
        }

        private void DraftMenu_Click(object sender, RoutedEventArgs e)
        {
            DraftDocument();
        }

        private void CompleteMenu_Click(object sender, RoutedEventArgs e)
        {
            CompleteDocument();
        }

        private void obRenameFile_evtBack(object sender, EventArgs e)
        {
            try
            {
                BramevelDocsStyleLibrary obThemeColor = BramevelDocsStyleLibrary.Instance();
                obAddDocument.Visibility = Visibility.Collapsed;
                obAddDocument.obEditDocument.BaseGrid.Visibility = Visibility.Collapsed;
                DocumentViewGrid.Visibility = Visibility.Visible;
                obRenameFile.Visibility = Visibility.Collapsed;
                MenuStack.Visibility = Visibility.Visible;
                if (sender != null && sender is Dictionary<String, String>)
                {
                    Dictionary<String, String> obParam = sender as Dictionary<String, String>;
                    obRefDocument.filename = obParam["name"];
                    if (obParam.ContainsKey("html"))
                        obRefDocument.html = obParam["html"];
                    if (obParam.ContainsKey("filepath"))
                        obRefDocument.displayfilepath = obParam["filepath"];
                    FileNameTb.Text = obRefDocument.filename;
                    HtmlTb.Text = obRefDocument.html;
                    FilePathTb.Text = obRefDocument.displayfilepath;
                    foreach (var item in obDocumentsLogic.lstDocuments)
                    {
                        if (item.id == obRefDocument.id)
                        {
                            item.filename = obRefDocument.filename;
                            break;
                        }
                    }
                    blEditCopyDone = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void RenameMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                obRenameFile.SetParams(obDocumentsLogic, obRefDocument.id, obRefDocument.filename);
                BramevelDocsStyleLibrary obThemeColor = BramevelDocsStyleLibrary.Instance();
                obAddDocument.Visibility = Visibility.Collapsed;
                obAddDocument.obEditDocument.BaseGrid.Visibility = Visibility.Collapsed;
                DocumentViewGrid.Visibility = Visibility.Collapsed;
                obRenameFile.Visibility = Visibility.Visible;
                MenuStack.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MoreImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DocumentViewBorder.ContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (evtBack != null)
            {
                evtBack(blEditCopyDone ? obRefDocument : null, new EventArgs());
            }
        }

        private void SaveFileMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Image img = new Image();
                img.Tag = obRefDocument;
                ViewImg_MouseLeftButtonDown(img, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CopyMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BramevelDocsStyleLibrary obThemeColor = BramevelDocsStyleLibrary.Instance();
                obAddDocument.Visibility = Visibility.Collapsed;
                obAddDocument.obEditDocument.BaseGrid.Visibility = Visibility.Collapsed;
                DocumentViewGrid.Visibility = Visibility.Collapsed;
                obRenameFile.Visibility = Visibility.Collapsed;
                obCopyFile.Visibility = Visibility.Visible;
                MenuStack.Visibility = Visibility.Collapsed;
                obCopyFile.SetParams(obDocumentsLogic, obRefDocument.id, obRefDocument.filename);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void obCopyFile_evtBack(object sender, EventArgs e)
        {
            try
            {
                BramevelDocsStyleLibrary obThemeColor = BramevelDocsStyleLibrary.Instance();
                obAddDocument.Visibility = Visibility.Collapsed;
                obAddDocument.obEditDocument.BaseGrid.Visibility = Visibility.Collapsed;
                DocumentViewGrid.Visibility = Visibility.Visible;
                obRenameFile.Visibility = Visibility.Collapsed;
                obCopyFile.Visibility = Visibility.Collapsed;
                MenuStack.Visibility = Visibility.Visible;
                if (sender != null && sender is String)
                {
                    blEditCopyDone = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BackImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            evtBack?.Invoke(null, null);
        }

        private void obAddDocument_evtShowProgress(object sender, EventArgs e)
        {
            evtShowProgress?.Invoke(sender, e);
        }

        private void ObCameraUI_evtClose(object sender, EventArgs e)
        {
            try
            {
                int type = (int)sender;
                if (type == 1)
                {
                    obAddDocument.obEditDocument.FileSelection(CommonStaticData.strPathMediaFolder + CommonStaticData.strImageName, CommonStaticData.strImageName);
                }
                CameraGrid.Children.Clear();
                CameraGrid.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                RenameMenu.Visibility = Visibility.Collapsed;
                CopyMenu.Visibility = Visibility.Collapsed;
                EditMenu.Visibility = Visibility.Collapsed;
                DeleteMenu.Visibility = Visibility.Collapsed;
                CompleteMenu.Visibility = Visibility.Collapsed;
                DraftMenu.Visibility = Visibility.Collapsed;
                ApproveMenu.Visibility = Visibility.Collapsed;
                if (obDocumentsLogic.strParentStatus == "Active" || obDocumentsLogic.strParentStatus == "Draft")
                {
                    if (obCommonFun.GetInternetValue() != 0)
                    {
                        switch (obRefDocument.datastatus)
                        {
                            case "Active":
                                if (isRenameNeeded) RenameMenu.Visibility = Visibility.Visible;
                                if (isCopyFileNeeded) CopyMenu.Visibility = Visibility.Visible;
                                EditMenu.Visibility = Visibility.Visible;
                                DeleteMenu.Visibility = Visibility.Visible;
                                CompleteMenu.Visibility = Visibility.Visible;
                                DraftMenu.Visibility = Visibility.Visible;
                                break;
                            case "Draft":
                                if (isRenameNeeded) RenameMenu.Visibility = Visibility.Visible;
                                if (isCopyFileNeeded) CopyMenu.Visibility = Visibility.Visible;
                                EditMenu.Visibility = Visibility.Visible;
                                DeleteMenu.Visibility = Visibility.Visible;
                                ApproveMenu.Visibility = Visibility.Visible;
                                break;
                            case "Complete":
                                DeleteMenu.Visibility = Visibility.Visible;
                                break;
                            case "Cancelled":
                                DeleteMenu.Visibility = Visibility.Visible;
                                break;
                        }
                    }
                    else
                    {
                        EditMenu.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception)
            {
                if (CommonStaticData.blDisplayException)
                    throw;
            }
        }
    }
}
