/*
 * Two binding converters that map a bool to a text brush from StyleLibrary.Instance(). Both give
 * the main app color for true; for false BoolToFontColor gives the text color and BoolToFontColor1
 * gives the gray color. ConvertBack returns null in both.
 */
using DialogueUILib;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DialogueVisualList.Library
{
    class BoolToFontColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no try here, so a value that is not a boxed bool lets the cast's exception
            // reach the binding.
            return (bool)value ? StyleLibrary.Instance().scbAppMainColor : StyleLibrary.Instance().scbTextColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class BoolToFontColor1 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? StyleLibrary.Instance().scbAppMainColor : StyleLibrary.Instance().scbGrayColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
