/*
 * Turns a bound pair of values, a status and a state, into an icon for WPF multi-bindings. Both
 * values are lower-cased, so matching ignores case. The status picks the image directly, except
 * "live", where the state picks it. An empty or unknown combination yields null, so no image is
 * shown. The converter is one-way only.
 */
using DialogueLibrary.Logic;
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
namespace DialogueLibrary.ConversationMembers.Library.converter
{
    /// <summary>
    /// To convert State And Queue status to Image Value
    /// </summary>
    class QueuestatusToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            BitmapImage bitmapImage = null;
            String imagename = "";
            // The values must arrive in status-then-state order; any other count returns null.
            if (values != null && values.Length == 2)
            {
                // A null value becomes an empty string here, which then matches no case.
                string strStatus = System.Convert.ToString(values[0]).ToLower();
                string state = System.Convert.ToString(values[1]).ToLower();
                // An unmatched status leaves imagename empty, so the method returns null.
                switch (strStatus)
                {
                    case "queue":
                        imagename = "process.png";
                        break;
                    case "process":
                        imagename = "process.png";
                        break;
                    case "live":
                        // A live item with any other state, such as "pending", gets no image.
                        if (state == "draft")
                        {
                            imagename = "draftst.png";
                        }
                        else if (state == "active")
                        {
                            imagename = "active.png";
                        }
                        else if (state == "complete")
                        {
                            imagename = "completes.png";
                        }
                        else if (state == "inactive")
                        {
                            imagename = "inactive.png";
                        }
                        else if (state == "cancelled")
                        {
                            imagename = "cancelleds.png";
                        }
                        break;
                    case "error":
                        imagename = "error.png";
                        break;
                    case "deleted":
                        imagename = "inactive.png";
                        break;
                }

                if (imagename.Length > 0)
                {
                    // For example, status "Live" with state "Active" gives strImagePath +
                    // "active.png". The prefix must already make an absolute URI, or the Uri
                    // constructor throws.
                    imagename = DialogueLibCommonStaticData.strImagePath + imagename;
                    bitmapImage = new BitmapImage(new Uri(imagename, UriKind.Absolute));
                }
            }

            return bitmapImage;
        }

        /// <summary>
        /// Binding back from an image is not supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
