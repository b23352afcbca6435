/*
 * Multi-binding converter that picks a view or download icon for a message's attachment from seven
 * bound values. Convert first decides whether any icon is shown at all. It then asks
 * GetViewFileStatus whether the file name matches an entry of JiveLibData.strArrViewFileType,
 * which chooses between the view and download families. Progress and message status then pick the
 * plain, green or red variant, loaded from JiveLibData.strImagePath plus that name. Any exception
 * is logged and gives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace JiveLib
{
    class FtToImagePath : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Any count other than seven returns null, and values of the wrong type fall back
                // to the defaults below instead of failing.
                if (values != null && values.Length == 7)
                {
                    string strFileName = (values[0] != null && values[0] is string) ? (string)values[0] : "";
                    string strFileType = (values[1] != null && values[1] is string) ? (string)values[1] : "No";//Filetype
                    int nProgress = (values[2] != null && values[2] is int) ? (int)values[2] : 0;//Progress
                    int nMsgStatus = (values[3] != null && values[3] is int) ? (int)values[3] : 2;//Message Status
                    Visibility elementVisibility = (values[4] != null && values[4] is Visibility) ? (Visibility)values[4] : Visibility.Collapsed;//Visibility
                    string strIOStatus = (values[5] != null && values[5] is string) ? (string)values[5] : ""; //IO Status
                    bool blViewFile = (values[6] != null && values[6] is bool) ? (bool)values[6] : false; //View File

                    // Because && binds tighter than ||, an icon shows when the type flag is "Yes",
                    // or when the IO status is "usefile" or "resend" and the view flag is true; an
                    // empty file name always gives null.
                    if (strFileName != null && strFileName.Length > 0 && (strFileType == "Yes" || (strIOStatus == "usefile" || strIOStatus == "resend") && blViewFile))
                    {
                        int nStaus = this.GetViewFileStatus(strFileName);
                        string strPath = "view.png";

                        if (nStaus == 1)
                        {
                            // Status 2 with progress 0 keeps the plain icon and progress 1 or 2
                            // turns it green. Anything else, such as status 3 or progress 5, turns
                            // it red.
                            if (nProgress == 0 && nMsgStatus == 2)
                                strPath = "view.png";
                            else if ((nProgress == 1 || nProgress == 2) && nMsgStatus == 2)
                                strPath = "viewgreen.png";
                            else
                                strPath = "viewred.png";
                        }
                        else
                        {
                            if (nProgress == 0 && nMsgStatus == 2)
                                strPath = "downloadfile.png";
                            else if ((nProgress == 1 || nProgress == 2) && nMsgStatus == 2)
                                strPath = "downloadgreen.png";
                            else
                                strPath = "downloadred.png";
                        }

                        return new BitmapImage(new Uri(JiveLibData.strImagePath + strPath));
                    }
                    else
                        return null;
                }
                else return null;
            }
            catch (Exception except)
            {
                Console.WriteLine(except.StackTrace);

            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Returns 1 when the passed string exactly and case-sensitively equals one of the
        /// configured view types, otherwise 0.
        /// </summary>
        private int GetViewFileStatus(string strFileType)
        {
            try
            {
                int nStatus = 0;
                for (int i = 0; i < JiveLibData.strArrViewFileType.Length; i++)
                {
                    if (strFileType == JiveLibData.strArrViewFileType[i])
                    {
                        nStatus = 1;
                        break;
                    }
                }

                return nStatus;
            }
            catch (Exception except)
            {
                throw except;
            }
        }
    }
}
