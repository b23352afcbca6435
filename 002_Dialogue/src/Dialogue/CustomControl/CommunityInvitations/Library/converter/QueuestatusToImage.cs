/*
 * Picks a status icon from two bound values, a processing status and a visibility status, and
 * loads it as a BitmapImage from the library image folder. Unknown combinations yield null, which
 * leaves the image empty.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Dialogue.CustomControl.CommunityInvitations.Library.converter
{
    /// <summary>
    /// A multi-binding converter that works one way only; ConvertBack returns null.
    /// </summary>
    class QueuestatusToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage ImgDrawing = null;          

            string strImgName = "";

            if (values != null)
            {
                // A null array, or any count other than exactly two values, returns null without
                // looking at the contents.
                if (values.Length == 2)
                {
                    // Null values become empty strings and both values are lowercased, so "Live"
                    // and "LIVE" match the same case.
                    string strStatus = (values[0] ?? "").ToString().ToLower();
                    string strVisibilityStatus = (values[1] ?? "").ToString().ToLower();

                    switch (strStatus)
                    {
                        case "queue":
                            strImgName = "process.png";
                            break;
                        case "process":
                            strImgName = "process.png";
                            break;
                        // For a "live" status the visibility value decides the icon: for example
                        // ("Live", "Active") gives active.png, while an unlisted visibility leaves
                        // the name empty so null is returned.
                        case "live":
                            if (strVisibilityStatus == "draft")
                                strImgName = "draftst.png";
                            else if (strVisibilityStatus == "active")
                                strImgName = "active.png";
                            else if (strVisibilityStatus == "complete")
                                strImgName = "completes.png";
                            else if (strVisibilityStatus == "inactive")
                                strImgName = "inactive.png";
                            else if (strVisibilityStatus == "cancelled")
                                strImgName = "cancelleds.png";
                            break;
                        case "error":
                            strImgName = "error.png";
                            break;
                        case "deleted":
                            strImgName = "inactive.png";
                            break;
                        default:
                            break;
                    }

                    if (strImgName.Length > 0)
                    {
                        // The file name is appended to strDiaLibImagePath, and the result must
                        // form an absolute URI or the Uri constructor throws.
                        strImgName = Dialogue.Library.DialogueCommonStaticData.strDiaLibImagePath + strImgName;

                        if (strImgName.Length > 0)
                        {
                            ImgDrawing = new BitmapImage(new Uri(strImgName, UriKind.Absolute));
                        }
                    }
                }
            }

            return ImgDrawing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
