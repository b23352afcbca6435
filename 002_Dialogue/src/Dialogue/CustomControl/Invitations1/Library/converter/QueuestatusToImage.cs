/*
 * Picks a status icon for a WPF multi-binding from two values, a queue status and a draft status,
 * both lowercased first. "queue" and "process" share one icon. "live" chooses by draft status.
 * "error" and "deleted" have their own icons. Any other status gives null, as does a values array
 * whose length is not 2.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using Dialogue.Library;


namespace Dialogue.CustomControl.Invitations1.Library.converter
{
    class QueuestatusToImage : System.Windows.Data.IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage bImgDisplayImage = null;
            string strPath = "";
            if (values != null && values.Length == 2)
            {
                // Convert.ToString turns a null value into an empty string, so a missing status
                // matches no case and yields no icon.
                string strQueueStatus = System.Convert.ToString(values[0]).ToLower();
                string strDraftStatus = System.Convert.ToString(values[1]).ToLower();
                switch (strQueueStatus)
                {
                    case "queue":
                        strPath = "process.png";
                        break;
                    case "process":
                        strPath = "process.png";
                        break;

                    case "live":
                        // A live item with an unrecognized draft status leaves strPath empty, so
                        // null is returned.
                        if (strDraftStatus == "draft")
                        {
                            strPath = "draftst.png";
                        }
                        else if (strDraftStatus == "active")
                            strPath = "active.png";
                        else if (strDraftStatus == "complete")
                            strPath = "completes.png";
                        else if (strDraftStatus == "inactive")
                            strPath = "inactive.png";
                        else if (strDraftStatus == "cancelled")
                            strPath = "cancelleds.png";
                        break;
                    case "error":
                        strPath = "error.png";
                        break;
                    case "deleted":
                        strPath = "inactive.png";
                        break;

                }

                // The file name is appended to the library image path, and the result must be an
                // absolute URI. Example: ("Live", "Active") gives that path plus active.png.
                if (strPath.Length > 0)
                {
                    strPath = DialogueCommonStaticData.strDiaLibImagePath + strPath;
                    bImgDisplayImage = new BitmapImage(new Uri(strPath, UriKind.Absolute));
                }
            }



            return bImgDisplayImage;
        }

        /// <summary>
        /// One-way only: ConvertBack returns null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
