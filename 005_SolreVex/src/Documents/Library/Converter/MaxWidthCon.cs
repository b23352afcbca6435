/*
 * Converts a bound width (a double) into a maximum width: capped at 560, otherwise 40 less than
 * the input; a zero, null or non-double input gives the fallback 360.
 */
using System;
using System.Windows.Data;

namespace SolreVex.Documents.Library.Converter
{
   internal class MaxWidthCon : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value != null && value is double)
                {
                    double tmpVal = (double)value;

                    // Zero maps to the same 360 fallback as a missing value.
                    if (tmpVal == 0)
                    {
                        return 360;
                    }

                    // Example: 500 gives 460, while 560 or 600 give 560.
                    double dbMaxWidth = (tmpVal >= 560) ? 560.0 : tmpVal - 40.0;

                    return dbMaxWidth;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return 360;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding back always yields 360, whatever the value.
            return 360;
        }
    }
}
