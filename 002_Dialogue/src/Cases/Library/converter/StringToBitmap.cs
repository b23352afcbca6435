/*
 * Turns a bound string into a BitmapImage for WPF. Strings containing a pack application URI load
 * as resources; other strings are read as file paths into memory at a reduced size. Null input,
 * non-string input or any load error falls back to default.png from the common image path.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using TelleTra;
using Dialogue.Library;
using DialogueLibrary.Logic;

namespace Cases.Library.converter
{
    class StringToBitmap : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage bitImg = null;
            try
            {
                if ((value != null) && (value is string))
                {
                    String bitmapName = value.ToString();
                    // This is a Contains test rather than a prefix test, so the marker may appear
                    // anywhere in the string.
                    if (bitmapName.Contains("pack://application:"))
                    {
                        bitImg = new BitmapImage(new Uri(bitmapName, UriKind.Absolute));
                    }
                    else
                    {
                        bitImg = new BitmapImage();
                        bitImg.BeginInit();
                        // FileMode.Open throws if the file is missing; the outer catch handles
                        // that.
                        System.IO.FileStream imageStream = new System.IO.FileStream(bitmapName, FileMode.Open, System.IO.FileAccess.Read);
                        try
                        {
                            bitImg.StreamSource = imageStream;
                            bitImg.DecodePixelWidth = 100;//width of your image
                            // OnLoad reads the whole stream during EndInit, so the finally block
                            // can dispose it without breaking the image.
                            bitImg.CacheOption = BitmapCacheOption.OnLoad;
                            bitImg.EndInit();
                        }
                        finally
                        {
                            imageStream.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                bitImg = null;
            }

            // If the fallback image also fails, null is returned.
            if (bitImg == null)
            {
                try
                {
                    bitImg = new BitmapImage(new Uri(DialogueLibCommonStaticData.strImagePath + "default.png", UriKind.Absolute));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

            }

            return bitImg;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }
}
