/*
 * Turns a pair of bound values, a queue state and a data state, into a status icon for a WPF
 * multi-binding. Both inputs are converted to strings and lowercased. The queue state picks the
 * icon, and only the live state looks at the data state to choose among five icons. The file name
 * is prefixed with the shared image path from DialogueLibCommonStaticData and loaded as a
 * BitmapImage. Any unmatched combination yields null, so no image is shown.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Dialogue.Tasks1.Library.converter
{
    class QueuestatusToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            BitmapImage imgToolTipImg = null;
            var assetpath = "";


            // A null array, or any count other than two, skips all mapping and returns null.
            if (values != null && values.Length == 2)
            {
                // Convert.ToString turns a null input into an empty string, which matches no case
                // below.
                string strQueueStatus = System.Convert.ToString(values[0]).ToLower(); //queue,process,live, error or deleted
                string strDataStatus = System.Convert.ToString(values[1]).ToLower();  //active, draft, complete, inactive or cancelled

                switch (strQueueStatus)
                {
                    case "queue":
                        assetpath = "process.png";
                        break;
                    case "process":
                        assetpath = "process.png";
                        break;
                    case "live":
                        // A data state not listed here, such as "archived" under live, leaves
                        // assetpath empty, so no image is built.
                        if (strDataStatus == "draft")
                        {
                            assetpath = "draftst.png";
                        }
                        else if (strDataStatus == "active")
                        {
                            assetpath = "active.png";
                        }
                        else if (strDataStatus == "complete")
                        {
                            assetpath = "completes.png";
                        }
                        else if (strDataStatus == "inactive")
                        {
                            assetpath = "inactive.png";
                        }
                        else if (strDataStatus == "cancelled")
                        {
                            assetpath = "cancelleds.png";
                        }

                        break;

                    case "error":
                        assetpath = "error.png";
                        break;

                    case "deleted":
                        assetpath = "inactive.png";
                        break;
                }

                // The prefix must produce an absolute URI; otherwise the Uri constructor throws.
                if (assetpath.Length > 0)
                {
                    assetpath = DialogueLibrary.Logic.DialogueLibCommonStaticData.strImagePath + assetpath;
                    imgToolTipImg = new BitmapImage(new Uri(assetpath, UriKind.Absolute));
                }
            }
            return imgToolTipImg;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: nothing is pushed back to the sources.
            return null;
        }
    }
}
