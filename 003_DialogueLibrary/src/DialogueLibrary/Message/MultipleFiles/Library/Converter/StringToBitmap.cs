using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DialogueLibrary.Message.MultipleFiles.Library.Converter
{
    internal class StringToBitmap : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            BitmapImage imageSource = null;
            try
            {
                if(value != null && value is string)
                {
                    string strImagepath = value.ToString();
                    if(strImagepath.Contains("pack://application:"))
                    {
                        imageSource = new BitmapImage(new Uri(strImagepath, UriKind.Absolute)); 
                    }
                    else
                    {
                        imageSource = new BitmapImage();
                        imageSource.BeginInit();
                        // OnLoad caching makes EndInit read the whole stream, which is why the
                        // stream can be disposed right after it without the file staying open.
                        imageSource.StreamSource = new FileStream(strImagepath, FileMode.Open, FileAccess.Read);
                        // Only the width is set, so the decoded height keeps the image's aspect
                        // ratio.
                        imageSource.DecodePixelWidth = 100;//for resizing the image according to list
                        imageSource.CacheOption = BitmapCacheOption.OnLoad;
                        imageSource.EndInit();
                        imageSource.StreamSource.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                imageSource = null;
            }

            if(imageSource == null)
            {
                //loading bitmap from windows path
                try
                {
                    imageSource = new BitmapImage(new Uri(DialogueLibrary.Logic.DialogueLibCommonStaticData.strImagePath+"attach.png", UriKind.Absolute));
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            return imageSource;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
