/*
 * Loads an image for a bound path string and falls back to a default icon when loading fails. Pack
 * URIs are loaded by URI, and any other string is opened as a file.
 */
using DialogueLibrary.Logic;
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DialogueLibrary.ConversationMembers.Library.converter
{
    /// <summary>
    /// To convert Image path format(string) to Image Bitmap
    /// </summary>
    class StringToBitmap : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage bitmapImage = null;
            try
            {
                // Null or non-string input skips loading and falls through to the default image.
                if ((value != null) && (value is string))
                { 
                    string path = value.ToString();
                    if( path.Contains("pack://application:"))
                    {
                        bitmapImage = new BitmapImage(new Uri(path, UriKind.Absolute));
                    }
                    else
                    { 
                        bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        // OnLoad caching reads the whole stream during EndInit, so disposing the
                        // stream afterward is fine and the file is not left locked.
                        bitmapImage.StreamSource = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        // The image is decoded at 100 pixels wide, with its height scaled to
                        // match, to limit memory.
                        bitmapImage.DecodePixelWidth = 100;
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                        bitmapImage.StreamSource.Dispose();
                    }

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                bitmapImage = null;
            }
            // If the default image also fails, the method returns null.
            if (bitmapImage == null)
            {
                try
                {
                    bitmapImage = new BitmapImage(new Uri(DialogueLibCommonStaticData.strImagePath + "default.png", UriKind.Absolute));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                }
            }

            return bitmapImage;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
