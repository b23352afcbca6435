/*
 * Picks a status icon for a two-value binding: the first value is a queue status and the second,
 * consulted only for live items, is a status. Both are compared lowercased, and the matching file
 * name is joined to the shared image path and loaded as a BitmapImage. Any other count of values
 * or an unmatched status yields null.
 */
using System;

using System.Windows.Data;
using System.Windows;
using System.Windows.Media.Imaging;

namespace SolreVex.Documents.Library.Converter
{
    internal class QueuestatusToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
          
            BitmapImage bmp = null;
            string strImage = "";

            if (values != null && values.Length == 2)
            {
                // Convert.ToString turns a null value into an empty string, so a missing binding
                // value falls to the default case instead of throwing.
                string strqueuestatus = System.Convert.ToString(values[0]).ToLower();
                string strstatus = System.Convert.ToString(values[1]).ToLower();

                switch (strqueuestatus)
                {
                    case "queue":
                        strImage = "process.png"; 
                        break;
                    case "process":
                        strImage = "process.png";
                        break;
                    // For live items the image follows the second value, e.g. "Submitted" shows
                    // drafts.png; a status outside this list leaves no image.
                    case "live":
                        if (strstatus == "draft" || strstatus == "submitted")
                            strImage = "drafts.png";
                        else if (strstatus == "active")
                            strImage = "active.png";
                        else if (strstatus == "complete")
                            strImage = "completes.png";
                        else if (strstatus == "inactive")
                            strImage = "inactive.png";
                        else if (strstatus == "cancelled")
                            strImage = "cancelleds.png";
                        break;
                    case "error":
                        strImage = "error.png";
                        break;
                    case "deleted":
                        strImage = "inactive.png";
                        break;
                    default:
                        break;
                }

                // No match leaves the name empty and null is returned, so the bound image shows
                // nothing.
                if (strImage.Length > 0)
                {
                    // Plain concatenation, so the shared path must already end in a separator and
                    // form an absolute URI.
                    strImage = SolreVex.Library.CommonStaticData.strImagePath + strImage;
                    bmp = new BitmapImage(new
                        Uri(strImage, UriKind.Absolute));
                }
            }

            return bmp;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
