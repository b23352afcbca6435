/*
 * Picks a status icon for WPF multi-bindings from two bound values, a type and a status, and
 * compares both in lower case. Only the "live" type looks at the status; the other known types map
 * straight to one image. The chosen file name is joined to TimeCommonStaticData.strImagePath and
 * loaded as a BitmapImage, and any unmatched input yields null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using TimeLibrary1.Library.Logic;
namespace TimeLibrary1.Report.Library.converter
{
    class QueuestatusToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage b1 = null;
            string strimg = "";
            // Needs exactly two values, type first and status second; any other count returns
            // null.
            if (values != null && values.Length == 2)
            {
                // A null binding value becomes an empty string here, and lowercasing makes "Live"
                // with "ACTIVE" resolve to active.png.
                string strtype = System.Convert.ToString(values[0]).ToLower();
                string strstatus = System.Convert.ToString(values[1]).ToLower();


                switch (strtype)
                {
                    case "queue":
                        strimg = "process.png";
                        break;
                    case "process":
                        strimg = "process.png";
                        break;
                    case "live":
                        // An unknown status under "live" leaves strimg empty, so no image is
                        // produced.
                        switch (strstatus)
                        {
                            case "active":
                                strimg = "active.png";
                                break;
                            case "complete":
                                strimg = "completes.png";
                                break;
                            case "inactive":
                                strimg = "inactive.png";
                                break;
                            case "draft":
                                strimg = "draftst.png";
                                break;
                            case "cancelled":
                                strimg = "cancelleds.png";
                                break;
                        }
                        break;
                    case "error":
                        strimg = "error.png";
                        break;
                    case "deleted":
                        strimg = "inactive.png";
                        break;
                }

                // An empty name means no case matched, so nothing is loaded.
                if (strimg.Length > 0)
                {
                    // Plain concatenation, so strImagePath must carry its trailing separator and
                    // form an absolute URI, or the Uri constructor throws.
                    strimg = TimeCommonStaticData.strImagePath + strimg;
                    b1 = new BitmapImage(new Uri(strimg, UriKind.Absolute));
                }
            }
            return b1;
        }

        /// <summary>
        /// No reverse conversion is provided.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
