/*
 * Multi-binding converter that turns two widths into one: it takes the smaller of two double
 * values and subtracts 10. It returns 0 when the binding does not supply exactly two values or the
 * first width is not positive.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JiveLib
{
    public class BottomWidth : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double nProgressBarWidth = 0;
            try
            {
                if (values != null && values.Length == 2)
                {
                    double nGridActWidth = (values[0] != null && values[0] is double) ? (double)values[0] : 0;
                    if (nGridActWidth > 0)
                    {
                        double nScrollBarWidth = (values[1] != null && values[1] is double) ? (double)values[1] : 0;
                        // The smaller width minus the margin, so 500 and 480 give 470. A second
                        // value that is not a double counts as 0, which gives -10.
                        nProgressBarWidth = nGridActWidth > nScrollBarWidth ? nScrollBarWidth : nGridActWidth;
                        nProgressBarWidth -= 10;
                        return nProgressBarWidth;
                    }
                }

            }
            catch (Exception except)
            {
                Console.WriteLine(except.StackTrace);
            }
            return nProgressBarWidth;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
