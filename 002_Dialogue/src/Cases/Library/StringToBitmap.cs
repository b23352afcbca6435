namespace Cases.Library
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    using Dialogue.Library;

    /// <summary>
    ///     Convert the String to bitmap form.
    /// </summary>
    internal class StringToBitmap : IValueConverter
    {
        /// <summary>
        ///     Convert the Image String path to BitmapImage showing in the customer header.
        /// </summary>
        /// <param name="value">Sting value to convert to Bitmap format</param>
        /// <param name="targetType">Target Conversion type</param>
        /// <param name="parameter">Boolean value</param>
        /// <param name="culture">CultureInfo value</param>
        /// <returns>Bitmap Image if finds a proper path , else the default image.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage oBitmaqgeImage = null;

            try
            {
                if ((value != null) && (value is string))
                {
                    var strPath = value.ToString();

                    // Pack URIs are loaded directly; any other string is opened as a file path.
                    if (strPath.Contains("pack://application:"))
                    {
                        oBitmaqgeImage = new BitmapImage(new Uri(strPath, UriKind.Absolute));
                    }
                    else
                    {
                        // OnLoad caching decodes the whole image at EndInit, which lets the stream
                        // be disposed straight after. Without it, disposing would leave the image
                        // unreadable.
                        oBitmaqgeImage = new BitmapImage();
                        oBitmaqgeImage.BeginInit();
                        oBitmaqgeImage.StreamSource = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                        // Only the width is set, so the height scales to keep the aspect ratio.
                        // For example, a 400x300 file decodes at 100x75.
                        oBitmaqgeImage.DecodePixelWidth = 100;
                        oBitmaqgeImage.CacheOption = BitmapCacheOption.OnLoad;
                        oBitmaqgeImage.EndInit();
                        oBitmaqgeImage.StreamSource.Dispose();
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
                oBitmaqgeImage = null;
            }

            // A non-string value, a missing file or a failed decode all fall back to default.png.
            // If that also fails, null is returned.
            if (oBitmaqgeImage == null)
            {
                try
                {
                    oBitmaqgeImage = new BitmapImage(
                    new Uri(DialogueCommonStaticData.strDiaLibImagePath + "default.png", UriKind.Absolute));
                }
                catch (Exception exp)
                {
                    Console.WriteLine(exp.StackTrace);
                }
            }

            return oBitmaqgeImage;
        }

        /// <summary>
        ///     Convert back to propper format.
        /// </summary>
        /// <param name="value">Sting value to convert to Bitmap format</param>
        /// <param name="targetType">Target Conversion type</param>
        /// <param name="parameter">Boolean value</param>
        /// <param name="culture">CultureInfo value</param>
        /// <returns>Null.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
