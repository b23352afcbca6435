/*
 * Maps a pair of bound status strings to a status icon for display. The first value chooses the
 * icon, and the second is read only when the first is "live". Both values are lowercased, so
 * matching ignores case. The chosen file name is appended to the image folder path from
 * DialogueVisualListProvider and loaded as an absolute URI. An unrecognised status or missing
 * input yields null. ConvertBack returns null, so the converter works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DialogueVisualList.Library
{
    class QueuestatusToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string strImageName = "";
            BitmapImage uriSource = null;

            // Needs exactly two bound values, both non-null. Any other count, or a null in either
            // slot, returns null.
            if (values != null && values.Length == 2)
            {
                if (values[0] != null && values[1] != null)
                {
                    // Lowercasing makes "Live" with "ACTIVE" resolve to active.png.
                    string strVal = values[0].ToString().ToLower();
                    string strVal2 = values[1].ToString().ToLower();

                    switch (strVal)
                    {
                        case "queue":
                            strImageName = "process.png";
                            break;
                        case "process":
                            strImageName = "process.png";
                            break;
                        // An unknown second value here, such as "pending", leaves the name empty
                        // and returns null.
                        case "live":
                            if (strVal2 == "active")
                                strImageName = "active.png";
                            else if (strVal2 == "complete")
                                strImageName = "completes.png";
                            else if (strVal2 == "inactive")
                                strImageName = "inactive.png";
                            else if (strVal2 == "draft")
                                strImageName = "draftst.png";
                            else if (strVal2 == "cancelled")
                                strImageName = "cancelleds.png";
                            break;
                        case "error":
                            strImageName = "error.png";
                            break;
                        case "deleted":
                            strImageName = "inactive.png";
                            break;
                        default:
                            break;
                    }

                    // An empty name means the status was not recognised, so no URI is built.
                    if (strImageName.Length > 0)
                    {
                        // A new provider is created on every conversion just to read the folder
                        // prefix. The joined string must form an absolute URI, or the Uri
                        // constructor throws.
                        strImageName = new DialogueVisualListProvider().strImagePath + strImageName;
                        uriSource = new BitmapImage(new Uri(strImageName, UriKind.Absolute));
                    }
                }
            }

            return uriSource;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
