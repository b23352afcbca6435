/*
 * Binding converter that maps a bool to a border thickness: StyleLibrary.Instance().BdThickness1
 * for true and zero on every side for false. ConvertBack returns null.
 */
using DialogueUILib;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DialogueVisualList.Library
{
    class BoolToBorderThickness : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A value that is not a boxed bool throws in the cast; it is logged and the zero
                // thickness below is returned.
                return (bool)value ? StyleLibrary.Instance().BdThickness1 : new Thickness(0.0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return new Thickness(0.0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
