/*
 * Picks a status icon for a WPF multi-binding from two bound values: a flag in the first slot and
 * a status in the second. The pair is matched case-insensitively to an image file name, which is
 * appended to the library image path and loaded as a bitmap. If there is no match, the converter
 * returns null and shows no image. ConvertBack returns null, so the binding only runs one way.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Dialogue.Library;
using DialogueLibrary.Logic;
using Cases.Library;

namespace Cases.Library.converter
{
    class QueuestatusToImage : IMultiValueConverter
    {
        /// <summary>
        /// Returns null if values is null, if it does not hold exactly two items, or if the pair
        /// matches no case below.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage newImg = null;
            string strimage = "";
            if (values != null)
            {
                if (values.Length == 2)
                {
                    // Null items become empty strings and both are lowercased, so "Live" and
                    // "Active" become "live" and "active", which selects active.png.
                    string flag = (values[0] ?? string.Empty).ToString().ToLower();
                    string status = (values[1] ?? string.Empty).ToString().ToLower();
                    switch (flag)
                    {
                        case "queue":
                            {
                                strimage = "process.png";
                            }
                            break;
                        case "process":
                            {
                                strimage = "process.png";
                            }
                            break;
                        // The status only matters for "live"; any other status under "live" leaves
                        // strimage empty, so no image is returned.
                        case "live":
                            {
                                if (status == "draft")
                                {
                                    strimage = "draftst.png";
                                }
                                else
                                {
                                    if (status == "active")
                                    {
                                        strimage = "active.png";
                                    }
                                    else if (status == "complete")
                                    {
                                        strimage = "completes.png";
                                    }
                                    else if (status == "inactive")
                                    {
                                        strimage = "inactive.png";
                                    }
                                    else if (status == "cancelled")
                                    {
                                        strimage = "cancelleds.png";
                                    }
                                }
                            }
                            break;
                        case "error":
                            {
                                strimage = "error.png";
                            }
                            break;
                        // Deleted entries use the same icon as inactive live entries.
                        case "deleted":
                            {
                                strimage = "inactive.png";
                            }
                            break;
                    }
                    // An empty name means no case matched, so newImg stays null.
                    if (strimage.Length > 0)
                    {
                        strimage = DialogueCommonStaticData.strDiaLibImagePath + strimage;
                        // The prefix plus the file name must form an absolute URI, or the Uri
                        // constructor throws, and nothing here catches it.
                        newImg = new BitmapImage(new Uri(strimage, UriKind.Absolute));
                    }
                }
            }
            return newImg;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }
}
