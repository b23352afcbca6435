/*
 * Turns a bound value into an icon by lowercasing its text, removing spaces and adding .png, e.g.
 * "Word Document" becomes worddocument.png under the shared image path; a null value gives null.
 */
using System;

using System.Windows.Data;
using System.Windows;
using System.Windows.Media.Imaging;

namespace SolreVex.Documents.Library.Converter
{
    internal class TypeToImage : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
          
            BitmapImage bmp = null;
            string strImage = "";

            if (value != null)
            {
                strImage = value.ToString().ToLower().Replace(" ", "") + ".png";

                
                if (strImage.Length > 0)
                {
                    strImage = SolreVex.Library.CommonStaticData.strImagePath + strImage;
                    // If building the URI or the image throws, none.png from the same folder is
                    // shown instead.
                    try
                    {
                        bmp = new BitmapImage(new
                       Uri(strImage, UriKind.Absolute));
                    }
                    catch (Exception)
                    {
                        bmp = new BitmapImage(new
                       Uri(SolreVex.Library.CommonStaticData.strImagePath + "none.png", UriKind.Absolute));
                    }
                }
            }

            return bmp;
        }

        public object ConvertBack(object value, Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: binding back always returns null.
            return null;
        }
    }
}
