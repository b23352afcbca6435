/*
 * Multi-binding converter that picks a status icon from two values, a status and a state. Both are
 * turned to text and lowercased, then matched against fixed names. The chosen file name is
 * appended to the shared image path and loaded as a BitmapImage. An unknown status, a "live"
 * status with an unknown state, a null input, a wrong value count or a load error all return null,
 * so no image is shown.
 */
using System;
using System.Globalization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using TimeLibrary1.Library.Logic;

namespace TimeVisualList1.Library
{
    class QueuestatusToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage bmImage = null;
            try
            {
                string strimagefile = "";
                if (values != null && values.Length == 2)
                {
                    // Both values must be non-null, since each is converted with ToString before
                    // matching.
                    if(values[0] != null && values[1] != null )
                    {
                        // ToLower uses the current culture, so "Queue", "QUEUE" and "queue" all
                        // match the first case.
                        string strStatus = values[0].ToString().ToLower();
                        string strState = values[1].ToString().ToLower();

                        switch(strStatus)
                        {
                            // "queue" and "process" share one icon.
                            case "queue":
                            case "process":
                                strimagefile = "process.png";
                                break;
                            // Only a "live" status looks at the state. For example, "Live" with
                            // "Active" gives active.png, while "live" with "archived" leaves the
                            // name empty and returns null.
                            case "live":
                                if (strState == "draft")
                                    strimagefile = "draftst.png";
                                else if (strState == "active")
                                    strimagefile = "active.png";
                                else if (strState == "complete")
                                    strimagefile = "completes.png";
                                else if (strState == "inactive")
                                    strimagefile = "inactive.png";
                                else if (strState == "cancelled")
                                    strimagefile = "cancelleds.png";
                                break;
                            case "error":
                                strimagefile = "error.png";
                                break;
                            // "deleted" reuses the inactive icon.
                            case "deleted":
                                strimagefile = "inactive.png";
                                break;

                        }
                        if (strimagefile.Length > 0)
                        {
                            // The combined path is parsed as an absolute URI, so strImagePath must
                            // make it one. Otherwise the Uri constructor throws, the error is
                            // caught and null is returned.
                            strimagefile = TimeCommonStaticData.strImagePath + strimagefile;
                            bmImage = new BitmapImage(new Uri(strimagefile, UriKind.Absolute));
                        }

                       
                    }
                   
                   
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return bmImage;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
