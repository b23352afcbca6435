/*
 * Edits the description of a file or directory in a small panel. UpdateData must run before the
 * user submits, since it supplies the record and the logic object that Submit_MouseLeftButtonDown
 * uses to queue the change. Both the submit and the close image raise evtFileDesClose, so the host
 * removes the panel in either case.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using BramevelDocsStyleLibrary = DialogueUILib.StyleLibrary;
using SolreVex.Library;
using SolreVex.ObneRix.Data;

namespace SolreVex.ObneRix
{
    public partial class EditDescription : UserControl
    {
       

        /// <summary>
        /// Raised with null sender and arguments whenever the panel should close, whether or not a
        /// change was queued.
        /// </summary>
        public event EventHandler evtFileDesClose;


        ClsFileData objClsFileData = null;
        SolreVex.ObneRix.Library.Logic.ClsFilesLogic obClsFilesLogic;

        public EditDescription()
        {
            InitializeComponent();
            // Fonts and colors come from the shared style singleton, so this must follow
            // InitializeComponent, which creates the text blocks.
            UpdateStyle();
        }

        /// <summary>
        /// Shows the record's name as the title and its current description in the editable box; an
        /// exception is only logged.
        /// </summary>
        public void UpdateData(SolreVex.ObneRix.Library.Logic.ClsFilesLogic obClsFilesLogic,ClsFileData objLocClsFileData)
        {
            try
            {
                this.obClsFilesLogic = obClsFilesLogic;
                objClsFileData = objLocClsFileData;
                TitleTb.Text = objClsFileData.name;
                NoteTxt.Text = objClsFileData.description; 
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Set control text style here
        /// </summary>
        private void UpdateStyle()
        {
            try
            {

                BramevelDocsStyleLibrary ObjStyle = BramevelDocsStyleLibrary.Instance();

                #region Title

                TitleTb.FontFamily = ObjStyle.ffApp;
                TitleTb.FontWeight = ObjStyle.fwBold;
                TitleTb.FontSize = (ObjStyle.dbTitleFontSize);
                TitleTb.Foreground = ObjStyle.scbTextColor;

                #region Sub Headings

                NoteTb.FontFamily = ObjStyle.ffApp;
                NoteTb.FontWeight = ObjStyle.fwNormal;
                NoteTb.FontSize = (ObjStyle.dbContentFontSize);
                NoteTb.Foreground = ObjStyle.scbTextColor;


                #endregion
                NoteTxt.FontFamily = ObjStyle.ffApp;
                NoteTxt.FontWeight = ObjStyle.fwNormal;
                NoteTxt.FontSize = (ObjStyle.dbContentFontSize);
                NoteTxt.Foreground = ObjStyle.scbTextColor;

                // Caps the description length with the shared style library's limit.
                NoteTxt.MaxLength = ObjStyle.intFiveHundrebMaxLength;

                #endregion

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

    

       

        private void Submit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // Only trailing whitespace is trimmed; text that is blank after trimming queues
                // nothing and just closes.
                string strDes = NoteTxt.Text.TrimEnd();
                if (strDes.Length > 0)
                {
                    objClsFileData.description = strDes;
                    // The record is updated locally first, then the edit is queued as a "file"
                    // when icontype is exactly "File" and as a "directory" for any other type.
                    obClsFilesLogic.EditFileDirectoryDesToQueue(objClsFileData, strDes, objClsFileData.icontype == "File" ? "file" : "directory");
                    if (evtFileDesClose != null) evtFileDesClose(null, null);
                }
                else
                {
                    if (evtFileDesClose != null) evtFileDesClose(null, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing by the image discards any edit.
            if (evtFileDesClose != null) evtFileDesClose(null, null);
        }

    }
}
