/*
 * Displays one status line as an icon with text beside it. The constructor styles the text once
 * from the shared StyleLibrary settings. After that, SetStatus can be called any number of times
 * to swap the icon and text.
 */
using DialogueLibrary.Logic;
using DialogueUILib;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DialogueLibrary.Assets
{
    /// <summary>
    /// Interaction logic for StautusFilterUC.xaml
    /// </summary>
    public partial class StautusFilterUC : UserControl
    {
        public StautusFilterUC()
        {
            InitializeComponent();
            StatusTb.FontFamily = StyleLibrary.Instance().ffApp;
            StatusTb.FontWeight = FontWeights.SemiBold;
            StatusTb.FontSize = StyleLibrary.Instance().dbContentFontSize;
            StatusTb.Foreground = StyleLibrary.Instance().scbTextColor;
        }
        /// <summary>
        /// Method to set the status text and image
        /// </summary>
        /// <param name="strStatus"></param>
        public void SetStatus(string strStatus, string strStatusImage)
        {
            try
            {
                DialogueLibCommonFunction obCommon = new DialogueLibCommonFunction();
                // If ChangeImage throws, the old text stays in place, because the exception skips
                // the assignment below.
                obCommon.ChangeImage(strStatusImage, StatusImg);
                StatusTb.Text = strStatus;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
