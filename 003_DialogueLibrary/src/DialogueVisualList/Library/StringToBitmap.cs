/*
 * Turns a string path into a BitmapImage. Pack URIs are loaded directly, and other paths are read
 * from disk as a 100-pixel-wide thumbnail. A null or non-string value, or any load failure, falls
 * back to default.png from the provider's image folder. If that also fails, the result is null.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DialogueVisualList.Library
{
    class StringToBitmap : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage imgPath = null;

            try
            {
                // A non-string value skips loading and goes straight to the fallback.
                if (value != null && value is string)
                {
                    string strPath = value.ToString();

                    // This tests whether the path contains the pack scheme, not whether it starts
                    // with it.
                    if (strPath.Contains("pack://application:"))
                    {
                        imgPath = new BitmapImage(new Uri(strPath, UriKind.Absolute));
                    }
                    else
                    {
                        imgPath = new BitmapImage();
                        imgPath.BeginInit();
                        // FileMode.Open throws when the file is missing. The catch below turns
                        // that into the fallback image.
                        imgPath.StreamSource = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                        // Only the width is fixed, so the height scales to keep the aspect ratio.
                        imgPath.DecodePixelWidth = 100;
                        // OnLoad decodes the whole image inside EndInit. That is why the stream
                        // can be disposed right afterwards without losing pixels.
                        imgPath.CacheOption = BitmapCacheOption.OnLoad;
                        imgPath.EndInit();
                        imgPath.StreamSource.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                imgPath = null;
            }

            // A null here covers a null or non-string value and any exception thrown above.
            if (imgPath == null)
            {
                try
                {
                    imgPath = new BitmapImage(new Uri(new DialogueVisualListProvider().strImagePath + "default.png", UriKind.Absolute));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            
            return imgPath;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
