/*
 * A WPF control for renaming a document. The constructor styles the title, label and name box.
 * SetParams stores the DocumentsLogic and file id and prefills the current name, and must run
 * before submit. Submit calls RenameDocumentFromServer and, when the result is not null, raises
 * evtBack with a dictionary holding the new name plus any "html" and "filepath" values the server
 * returned. Back raises evtBack with a null sender, so the sender tells a cancel from a success.
 */
using SolreVex.CustomControl.Documents.Library.Logic;
using SolreVex.Library;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SolreVex.Documents
{
    /// <summary>
    /// Interaction logic for RenameFileUC.xaml
    /// </summary>
    public partial class RenameFileUC : UserControl
    {
        //<summary>
        //Variables
        //</summary>
        private DocumentsLogic objDocumentsLogic = null;
        /// <summary>
        /// Id of the document to rename, passed to the rename call.
        /// </summary>
        private string strFileId = string.Empty;

        //<summary>
        //Events
        //</summary>
        public event EventHandler evtBack;

        //<summary>
        //Constructor
        //</summary>
        public RenameFileUC()
        {
            InitializeComponent();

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
            // Caps the length of the new name; the limit comes from the style library.
            this.NameTxt.MaxLength = obCommonStaticData.intHundredMaxLength;
        }

        //<summary>
        //Set parameters
        //</summary>
        public void SetParams(DocumentsLogic objDocumentsLogic, string strFileId, string strFileName)
        {
            this.objDocumentsLogic = objDocumentsLogic;
            this.strFileId = strFileId;
            // The current name is prefilled, and submitting it unchanged still calls the server,
            // because no comparison is made.
            this.NameTxt.Text = strFileName;
        }

        //<summary>
        //Name placeholder text change events
        //</summary>
        private void NameTxt_evtIsPlaceHolderChange(object sender, EventArgs e)
        {
            try
            {
                // While the placeholder shows, row 2 shrinks to 34 and the label hides; otherwise
                // the row is 52 and the label shows.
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
        private void backImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A null sender marks a cancel.
            if (this.evtBack != null)
                this.evtBack(null, null);
        }

        //<summary>
        //Submit
        //Rename file
        //</summary>
        private void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Whitespace-only names are refused, but the untrimmed text goes to the server, so
                // trailing spaces are kept in the new name.
                if (this.NameTxt.Text.TrimEnd().Length > 0)
                {
                    Dictionary<string, string> obDictionary = this.objDocumentsLogic.RenameDocumentFromServer(this.strFileId, this.NameTxt.Text);
                    // A null result counts as a failed rename.
                    if (obDictionary != null)
                    {
                        Dictionary<string, string> obFinalDictionary = new Dictionary<string, string>();
                        // "name" is always present; "html" and "filepath" are copied only when the
                        // result contains them, and any other keys are dropped.
                        obFinalDictionary.Add("name", this.NameTxt.Text);
                        if(obDictionary.ContainsKey("html"))
                            obFinalDictionary.Add("html", obDictionary["html"]);
                        if (obDictionary.ContainsKey("filepath"))
                            obFinalDictionary.Add("filepath", obDictionary["filepath"]);
                        if (this.evtBack != null)
                        {
                            this.evtBack(obFinalDictionary, null);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Error in process.", "Files");
                    }
                }
                else
                {
                    MessageBox.Show("Enter Name.","Files");
                }
            }
            catch (Exception)
            {
                // Exceptions are rethrown to whoever raised the click.
                throw;
            }
        }
        
    }
}
