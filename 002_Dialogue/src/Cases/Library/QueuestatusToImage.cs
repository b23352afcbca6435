/*
 * WPF multi-value converter that picks a status icon from two bound values, an email type and a
 * customer type, and loads it as a BitmapImage from the shared image directory. The first value
 * chooses the icon, and only "live" also looks at the second. A missing input, an unknown
 * combination or a load failure yields null, so the bound image shows nothing.
 */
namespace Cases.Library
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    using Dialogue.Library;

    internal class QueuestatusToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage oBitmaqgeImage = null;

            try
            {
                var strPath = "";

                if (values != null)
                {
                    // Exactly two values are required; any other count leaves the result null.
                    if (values.Length == 2)
                    {
                        // If either binding has no value yet, no icon is chosen.
                        if ((values[0] != null) && (values[1] != null))
                        {
                            // Both values are compared in lowercase, so "Live" and "LIVE" both
                            // reach the "live" case.
                            var strEmailType = values[0].ToString()
                                    .ToLower();

                            var strCustomerType = values[1].ToString()
                                    .ToLower();

                            switch (strEmailType)
                            {
                                case "queue":
                                    strPath = "process.png";
                                    break;

                                case "process":
                                    strPath = "process.png";
                                    break;

                                // For live items the customer type decides the icon, e.g. ("Live",
                                // "Complete") gives completes.png; an unrecognized customer type
                                // leaves the path empty.
                                case "live":

                                    if (strCustomerType == "draft")
                                    {
                                        strPath = "draftst.png";
                                    }
                                    else
                                    {
                                        if (strCustomerType == "active")
                                        {
                                            strPath = "active.png";
                                        }
                                        else
                                        {
                                            if (strCustomerType == "complete")
                                            {
                                                strPath = "completes.png";
                                            }
                                            else
                                            {
                                                if (strCustomerType == "inactive")
                                                {
                                                    strPath = "inactive.png";
                                                }
                                                else
                                                {
                                                    if (strCustomerType == "cancelled")
                                                    {
                                                        strPath = "cancelleds.png";
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;

                                case "error":
                                    strPath = "error.png";
                                    break;

                                case "deleted":

                                    // Deleted items reuse the inactive icon.
                                    strPath = "inactive.png";
                                    break;

                                default:
                                    break;
                            }

                            // An empty path means no case matched, so null is returned instead of
                            // an image.
                            if (strPath.Length > 0)
                            {
                                // The prefix plus file name must form an absolute URI, because the
                                // Uri below is built with UriKind.Absolute; an invalid result
                                // throws and is caught, leaving null.
                                strPath = DialogueCommonStaticData.strDiaLibImagePath + strPath;
                                oBitmaqgeImage = new BitmapImage(new Uri(strPath, UriKind.Absolute));
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions are only written to the console, and the result stays null.
                Console.WriteLine(exp.StackTrace);
            }

            return (oBitmaqgeImage);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
