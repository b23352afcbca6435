/*
 * Shows a file or directory's name, size, type, status and creation date in a properties panel.
 * UpdateData fills each text block from an API response and collapses any field that has no value,
 * while GetSize turns the raw byte count into B, Kb or Mb text. Styling is applied once in the
 * constructor from the shared style library, and the close image raises evtFileProClose with null
 * arguments so the host can remove the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SolreVex.Library;

namespace SolreVex.ObneRix
{
    public partial class FileProperties1 : UserControl
    {


        public event EventHandler evtFileProClose;

        public FileProperties1()
        {
            InitializeComponent();

            objCommonFun = CommonFunction.GetInstance();

            // Must follow InitializeComponent, since styling sets properties on the named text
            // blocks it creates.
            UpdateDocumentDetailsStyle();

        }
        CommonFunction objCommonFun;

        #region Swipe Panel Event Handler
        /// <summary>
        /// A failure anywhere, including one rethrown by GetSize, skips the remaining field updates
        /// and only shows a message when blDisplayException is set.
        /// </summary>
        internal void UpdateData(SolreVex.ObneRix.Data.ClsFileApiResponse objClsFileData)
        {
            try
            {
                NameTb.Text = objClsFileData.name;

                // A size of zero or less hides the size line instead of showing "0 B".
                if (objClsFileData.filesize.ToString().Length > 0 && objClsFileData.filesize>0)
                {
                    FileSizeTb.Text = GetSize(objClsFileData.filesize.ToString());
                    FileSizeTb.Visibility = Visibility.Visible;
                }
                else
                    FileSizeTb.Visibility = Visibility.Collapsed;

                if (objClsFileData.filetype!=null && objClsFileData.filetype.Length>0)
                {
                    FileTypeTb.Text = objClsFileData.filetype;
                    FileTypeTb.Visibility = Visibility.Visible;
                }
                else
                    FileTypeTb.Visibility = Visibility.Collapsed;

                if (objClsFileData.filestatus != null && objClsFileData.filestatus != null && objClsFileData.filestatus.Length > 0)
                {
                    StatusTb.Text = objClsFileData.filestatus;
                    StatusTb.Visibility = Visibility.Visible;
                }
                else
                    StatusTb.Visibility = Visibility.Collapsed;

                // A directory status overrides the file status written above; the line is
                // collapsed only when both are empty, so an empty directory status keeps a file
                // status visible.
                if (objClsFileData.directorystatus != null && objClsFileData.directorystatus != null && objClsFileData.directorystatus.Length > 0)
                {
                    StatusTb.Text = objClsFileData.directorystatus;
                    StatusTb.Visibility = Visibility.Visible;
                }
                else if (objClsFileData.filestatus == null || objClsFileData.filestatus.Length == 0)
                    StatusTb.Visibility = Visibility.Collapsed;
            
                if (objClsFileData.created != null && objClsFileData.created != null && objClsFileData.created.Length > 0)
                {
                    DateTb.Text = objClsFileData.created;
                    DateTb.Visibility = Visibility.Visible;
                }
                else
                    DateTb.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateData");
            }
        }

        /// <summary>
        /// Divides by 1024 at most twice: over 1024 bytes becomes Kb, and over 1024 Kb becomes Mb
        /// with two decimals. Examples: 800 gives "800 B", 2048 gives "2 Kb", 3145728 gives "3.00
        /// Mb".
        /// </summary>
        private string GetSize(string strFileSize)
        {
            try
            {
               
                float intSize = float.Parse(strFileSize);
                float intKylobyte = 1024;

                // The test is strictly greater, so exactly 1024 stays "1024 B" and exactly 1048576
                // becomes "1024 Kb".
                float ret = (intSize > intKylobyte) ? intSize / intKylobyte : intSize;

                // ret differs from intSize only when the first division happened, that is when the
                // size exceeded 1024.
                if (ret != intSize)
                {
                    float rem = (ret > intKylobyte) ? ret / intKylobyte : ret;
                    if (ret != rem)
                    {
                        strFileSize = rem.ToString("0.00") + " Mb";
                    }
                    else
                    {
                        // Convert.ToInt32 rounds to the nearest integer, halves going to the even
                        // value, so 1536 bytes (1.5) shows "2 Kb".
                        strFileSize = Convert.ToInt32(ret).ToString() + " Kb";
                    }
                }
                else
                {
                    strFileSize = strFileSize + " B";
                }

                return strFileSize;
            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "GetSize");
                // After the optional message the exception goes back to UpdateData, whose own
                // handler catches it.
                throw ex;
            }
        }

        private void UpdateDocumentDetailsStyle()
        {
            try
            {
                DialogueUILib.StyleLibrary ObjStyle = DialogueUILib.StyleLibrary.Instance();

                #region Name

                NameTb.FontFamily = ObjStyle.ffApp;
                NameTb.FontWeight = ObjStyle.fwBold;
                NameTb.FontSize = (ObjStyle.dbTitleFontSize);
                NameTb.Foreground = ObjStyle.scbTextColor;

                #region FileSize

                FileSizeTb.FontFamily = ObjStyle.ffApp;
                FileSizeTb.FontWeight = ObjStyle.fwNormal;
                FileSizeTb.FontSize = (ObjStyle.dbContentFontSize);
                FileSizeTb.Foreground = ObjStyle.scbTextColor;

                #endregion

               FileTypeTb.FontFamily = ObjStyle.ffApp;
                FileTypeTb.FontWeight = ObjStyle.fwNormal;
                FileTypeTb.FontSize = (ObjStyle.dbContentFontSize);
                FileTypeTb.Foreground = ObjStyle.scbTextColor;

                #region Date

                StatusTb.FontFamily = ObjStyle.ffApp;
                StatusTb.FontWeight = ObjStyle.fwNormal;
                StatusTb.FontSize = (ObjStyle.dbContentFontSize);
                StatusTb.Foreground = ObjStyle.scbTextColor;

                DateTb.FontFamily = ObjStyle.ffApp;
                DateTb.FontWeight = ObjStyle.fwNormal;
                DateTb.FontSize = (ObjStyle.dbContentFontSize);
                DateTb.Foreground = ObjStyle.scbTextColor;
                #endregion

                #endregion

            }
            catch (Exception ex)
            {
                if (CommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateDocumentDetailsStyle");
            }
        }
        #endregion

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (evtFileProClose != null) evtFileProClose(null, null);
        }

       
    }
}
