/*
 * Value converter that maps a bool to a shared style brush. True gives the light gray brush and
 * false gives the error brush. Null gives light gray. A non-bool value makes the cast throw, and
 * after the caught error it also falls back to light gray.
 */
using System;
using System.Globalization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TimeLibrary1.Library.Logic;

namespace TimeVisualList1.Library
{
    class QStatusToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    bool val = (bool)value;
                    if (val)
                        return DialogueUILib.StyleLibrary.Instance().scbLightGrayColor;
                    return DialogueUILib.StyleLibrary.Instance().scbErrorColor;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return DialogueUILib.StyleLibrary.Instance().scbLightGrayColor;
        }

        /// <summary>
        /// No reverse conversion is provided.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
