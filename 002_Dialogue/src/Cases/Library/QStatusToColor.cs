/*
 * WPF value converter that turns a boolean flag into a brush from the shared StyleLibrary. True or
 * null gives the light gray brush, false gives the error brush, and ConvertBack always returns
 * null.
 */
namespace Cases.Library
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    internal class QStatusToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // The cast throws for any non-bool value; the catch below only logs the stack
                    // trace, and the final return then falls back to light gray.
                    var bLowPriortyFlag = (bool) value;

                    if (bLowPriortyFlag)
                    {
                        return DialogueUILib.StyleLibrary.Instance().scbLightGray;
                    }
                    else
                    {
                        return DialogueUILib.StyleLibrary.Instance().scbErrorColor;
                    }
                }
                else
                {
                    return DialogueUILib.StyleLibrary.Instance().scbLightGray;
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }

            return (DialogueUILib.StyleLibrary.Instance().scbLightGray);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (null);
        }
    }
}
