/*
 * Value converter that turns a string into a BitmapImage. Pack URIs are loaded directly. Any other
 * string is read as a file path and decoded at reduced width. If the input is missing, not a
 * string or fails to load, it falls back to default.png under the shared image path. If that also
 * fails, it returns null.
 */
using System;
using System.Linq;
using System.Globalization;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using TimeLibrary1.Library.Logic;

namespace TimeVisualList1.Library
{
    class StringToBitmap : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage bmImage = null;
            try
            {
                if (value != null && value is string)
                {
                    string strimagefile = value.ToString();
                    // Strings containing the pack scheme are treated as application resources.
                    // Everything else is opened from disk as a file path.
                    if (strimagefile.Contains("pack://application:"))
                    {
                        bmImage = new BitmapImage(new Uri((strimagefile), UriKind.Absolute));
                    }
                    else
                    {
                        bmImage = new BitmapImage();
                        bmImage.BeginInit();
                        bmImage.StreamSource = new FileStream(strimagefile, FileMode.Open, FileAccess.Read);
                        // Setting only the width makes WPF scale the height to keep the aspect
                        // ratio, so a 400x200 file is decoded as 100x50.
                        bmImage.DecodePixelWidth = 100;
                        // OnLoad makes EndInit read the whole stream into memory, which is why the
                        // file stream can be disposed on the next line without losing the image.
                        bmImage.CacheOption = BitmapCacheOption.OnLoad;
                        bmImage.EndInit();
                        bmImage.StreamSource.Dispose();
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                // Clears any half-built image so the fallback below runs.
                bmImage = null;
            }

            // The fallback also covers a null or non-string input, where no load was attempted.
            if(bmImage == null)
            {
                try
                {
                    bmImage = new BitmapImage(new Uri(TimeCommonStaticData.strImagePath + "default.png", UriKind.Absolute));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            return bmImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
