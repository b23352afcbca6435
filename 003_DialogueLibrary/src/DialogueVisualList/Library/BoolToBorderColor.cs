/*
 * Binding converter that maps a bool to a border brush from StyleLibrary.Instance(): the main app
 * color for true and the transparent brush for false. ConvertBack returns null.
 */
using DialogueUILib;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DialogueVisualList.Library
{
    class BoolToBorderColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null or non-bool value makes the unboxing cast throw; the catch logs it and
                // the transparent brush below is returned.
                return (bool)value ? StyleLibrary.Instance().scbAppMainColor : StyleLibrary.Instance().scbTransprent;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return StyleLibrary.Instance().scbTransprent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
