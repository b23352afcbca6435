/*
 * Turns a bool binding value into a border brush: true gives StyleLibrary's main app colour brush
 * and false its transparent brush; converting back always returns null.
 */
using DialogueUILib;

using System;
using System.Windows;
using System.Windows.Data;

namespace JiveLib
{
    class BoolToBorderColor : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            // The cast throws on null or non-bool input.
            return (bool)value ? StyleLibrary.Instance().scbAppMainColor : StyleLibrary.Instance().scbTransprent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
