/*
 * A WPF control that collects a new name, a new file name and a description for copying an
 * existing document, then asks DocumentsLogic.CopyDocumentFromServer to make the copy. The
 * constructor styles the title, labels and text boxes from the shared style library. SetParams
 * must run before the submit image is clicked, because submit calls into objDocumentsLogic, which
 * starts as null. evtBack fires with a null sender when the user goes back, and with the entered
 * name as sender after a successful copy, so a subscriber can tell the two cases apart by the
 * sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SolreVex.CustomControl.Documents.Library.Logic;
using SolreVex.Library;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
namespace SolreVex.Documents
{
    /// <summary>
    /// Interaction logic for CopyFileUC.xaml
    /// </summary>
    public partial class CopyFileUC : UserControl
    {
        //<summary>
        //Variables
        //</summary>
        private DocumentsLogic objDocumentsLogic = null;
        /// <summary>
        /// Id of the source document, passed unchanged to the copy call.
        /// </summary>
        private string strFileId = string.Empty;
        /// <summary>
        /// Original file name, kept so that submit can refuse a copy whose file name is the same as
        /// the source's.
        /// </summary>
        private string strFileName = string.Empty;

        //<summary>
        //Events
        //</summary>
        public event EventHandler evtBack;

        //<summary>
        //Constructor
        //</summary>
        public CopyFileUC()
        {
            InitializeComponent();

            // One style library object supplies every font, colour and length limit set below.
            BramevelDocsStyleLibrary obCommonStaticData = BramevelDocsStyleLibrary.Instance();
            //<summary>
            //Title
            //</summary>
            this.TitleTb.FontFamily = obCommonStaticData.ffApp;
            this.TitleTb.FontSize = obCommonStaticData.dbTitleFontSize;
            this.TitleTb.FontWeight = obCommonStaticData.fwBold;
            this.TitleTb.Foreground = obCommonStaticData.scbTextColor;
            //<summary>
            //Name and text
            //</summary>
            this.NameTb.FontFamily = obCommonStaticData.ffApp;
            this.NameTb.FontSize = obCommonStaticData.dbMetaFontSize;
            this.NameTb.FontWeight = obCommonStaticData.fwBold;
            this.NameTb.Foreground = obCommonStaticData.scbTextColor;

            this.NameTxt.FontFamily = obCommonStaticData.ffApp;
            this.NameTxt.FontSize = obCommonStaticData.dbContentFontSize;
            this.NameTxt.FontWeight = obCommonStaticData.fwBold;
            this.NameTxt.Foreground = obCommonStaticData.scbTextColor;
            // MaxLength bounds how many characters the name box accepts; the limit comes from the
            // library.
            this.NameTxt.MaxLength = obCommonStaticData.intHundredMaxLength;

            this.FileNameTb.FontFamily = obCommonStaticData.ffApp;
            this.FileNameTb.FontSize = obCommonStaticData.dbMetaFontSize;
            this.FileNameTb.FontWeight = obCommonStaticData.fwBold;
            this.FileNameTb.Foreground = obCommonStaticData.scbTextColor;

            this.FileNameTxt.FontFamily = obCommonStaticData.ffApp;
            this.FileNameTxt.FontSize = obCommonStaticData.dbContentFontSize;
            this.FileNameTxt.FontWeight = obCommonStaticData.fwBold;
            this.FileNameTxt.Foreground = obCommonStaticData.scbTextColor;
            this.FileNameTxt.MaxLength = obCommonStaticData.intFiftyMaxLength;

            this.DescriptionTb.FontFamily = obCommonStaticData.ffApp;
            this.DescriptionTb.FontSize = obCommonStaticData.dbMetaFontSize;
            this.DescriptionTb.FontWeight = obCommonStaticData.fwBold;
            this.DescriptionTb.Foreground = obCommonStaticData.scbTextColor;
            // Only the length limit is set for DescriptionTxt here; none of its font settings are
            // changed in this constructor.
            this.DescriptionTxt.MaxLength = obCommonStaticData.intFiveHundrebMaxLength;
        }

        //<summary>
        //Set parameters
        //</summary>
        public void SetParams(DocumentsLogic objDocumentsLogic, string strFileId, string strFileName)
        {
            // Both boxes are prefilled with the original name, so the file name box starts equal
            // to strFileName and fails the same-name check on submit unless the user edits it.
            try
            {
                this.objDocumentsLogic = objDocumentsLogic;
                this.strFileId = strFileId;
                this.strFileName = strFileName;
                this.NameTxt.Text = strFileName;
                this.FileNameTxt.Text = strFileName;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //<summary>
        //Name placeholder text change events
        //</summary>
        private void NameTxt_evtIsPlaceHolderChange(object sender, EventArgs e)
        {
            try
            {
                // The sender carries the placeholder state as a boxed bool; a sender of another
                // type throws InvalidCastException, which the catch below logs. While the
                // placeholder shows, row 2 shrinks to 34 and the label hides; otherwise the row
                // grows to 52 to fit the label.
                if ((bool)sender)
                {
                    this.MainGrid.RowDefinitions[2].Height = new GridLength(34);
                    this.NameTb.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.MainGrid.RowDefinitions[2].Height = new GridLength(52);
                    this.NameTb.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        //<summary>
        //Back image click
        //</summary>
        private void backImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A null sender marks a cancel, unlike the successful copy, which sends the name.
            if (this.evtBack != null)
                this.evtBack(null, null);
        }

        //<summary>
        //Submit
        //Copy file
        //</summary>
        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only trailing whitespace is removed, so leading spaces stay. The checks run in
                // order: name, then file name, then difference from the original, and only then
                // the server call.
                string strFileName = this.NameTxt.Text.TrimEnd();
                string strPath = this.FileNameTxt.Text.TrimEnd();
                if (strFileName.TrimEnd().Length > 0)
                {
                    if (strPath.Length > 0)
                    {
                        // This is a plain ordinal comparison after trimming the end, so
                        // "Report.pdf" and "report.pdf" count as different and the copy goes
                        // ahead.
                        if (this.strFileName != strPath)
                        {
                            // The description is sent as typed, without trimming.
                            bool blIsSuccess = this.objDocumentsLogic.CopyDocumentFromServer(this.strFileId, strFileName, strPath, this.DescriptionTxt.Text);
                            if (blIsSuccess)
                            {
                                if (this.evtBack != null)
                                {
                                    // The sender is the untrimmed text of NameTxt, not the trimmed
                                    // value that was validated and sent to the server.
                                    this.evtBack(this.NameTxt.Text, null);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Error in process.", "Files");
                            }
                        }
                        else
                        {
                            MessageBox.Show("File name should not be same as orignal file.","Files");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Enter file name.", "Files");
                    }
                }
                else
                {
                    MessageBox.Show("Enter name.", "Files");
                }
            }
            catch (Exception)
            {
                // Exceptions are rethrown, so a failure inside the copy call reaches whoever
                // raised the click event.
                throw;
            }
        }

        private void PlaceHolderTextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }

        private void DescriptionTxt_evtIsPlaceHolderChange(object sender, EventArgs e)
        {
            try
            {
                // Same placeholder handling as the name box, for row 11 (10 with the placeholder,
                // 24 with the label). DescriptionTb is checked for null before its visibility is
                // changed.
                if ((bool)sender)
                {
                    this.MainGrid.RowDefinitions[11].Height = new GridLength(10);
                    if (this.DescriptionTb != null)
                        this.DescriptionTb.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.MainGrid.RowDefinitions[11].Height = new GridLength(24);
                    if (this.DescriptionTb != null)
                        this.DescriptionTb.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }//Class closed
}//NameSpace closed
