/*
 * Maps a tree header's type, given as a TagData (its strType) or as a plain string, to an icon
 * from the ObneRix image folder. Matching is exact and case-sensitive across five names: Drive,
 * Folder, Desktop, Download and File; anything else, or null, yields null. The converter is
 * one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using SolreVex.ObneRix.Library;
using SolreVex.Library;

namespace SolreVex.ObneRix
{
    [ValueConversion(typeof(string), typeof(bool))]
    public class HeaderToImageConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance, so bindings can reference the converter without creating their own.
        /// </summary>
        public static HeaderToImageConverter Instance =
           new HeaderToImageConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)

        {
            BitmapImage objBitmapImage = null;
            Uri Uri = null;

            if (value != null)
            {
                string strIcontype = "";

                // Any other object type leaves the empty name, which matches no case.
                if (value is TagData)
                {
                    strIcontype = (value as TagData).strType;
                }
                else if (value is string)
                {
                    strIcontype = value as string;
                }

                switch (strIcontype)
                {
                    case "Drive":
                        // The single-argument Uri constructor needs an absolute URI, so
                        // strObneRixImagePath must be an absolute path or URI ending in a
                        // separator.
                        Uri = new Uri(CommonStaticData.strObneRixImagePath + "diskdrive.png");
                        objBitmapImage = new BitmapImage(Uri);
                        break;
                    case "Folder":
                        Uri = new Uri(CommonStaticData.strObneRixImagePath + "folder.png");
                        objBitmapImage = new BitmapImage(Uri);
                        break;
                    case "Desktop":
                        Uri = new Uri(CommonStaticData.strObneRixImagePath + "desktop.png");
                        objBitmapImage = new BitmapImage(Uri);
                        break;
                    case "Download":
                        Uri = new Uri(CommonStaticData.strObneRixImagePath + "download.png");
                        objBitmapImage = new BitmapImage(Uri);
                        break;
                    case "File":
                        Uri = new Uri(CommonStaticData.strObneRixImagePath + "file.png");
                        objBitmapImage = new BitmapImage(Uri);
                        break;
                }
            }
            return objBitmapImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back is not supported and always throws.
            throw new NotSupportedException("Cannot convert back");
        }
        #endregion
    }
}
