/*
 * Value converter that maps a direction string to an arrow image path under
 * JiveLibData.strImagePath. It can be used directly as a markup extension because ProvideValue
 * returns the instance itself.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace JiveLib
{
    class IOToImagePath : MarkupExtension, IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null && value is string)
                {
                    string strType = value as string;
                    // Only the exact string "in" gives prev.png; every other string, including an
                    // empty one, gives next.png, while non-strings give null.
                    return JiveLibData.strImagePath + (strType == "in" ? "prev.png" : "next.png");
                }
                else return null;
            }
            catch (Exception except)
            {
                Console.WriteLine(except.StackTrace);

            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
