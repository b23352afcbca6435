/*
 * Value converter that shows an element only when its bound value is a non-empty string. Null,
 * other types and empty strings all give Collapsed, and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JiveLib
{
    class StringToVisiblity : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null && value is string)
                {
                    string strText = value as string;
                    // Whitespace counts as content: " " has length 1 and gives Visible.
                    if (strText.Length > 0)
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;

                }
                else return Visibility.Collapsed;
            }
            catch (Exception except)
            {
                Console.WriteLine(except.StackTrace);

            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
