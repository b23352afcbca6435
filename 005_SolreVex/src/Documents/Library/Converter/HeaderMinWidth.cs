/*
 * A value converter that maps an available width to a header minimum width: 150 when the value is
 * missing, zero or not a double, 250 from 310 up, and otherwise the width minus 65.
 */
using System;
using System.Windows.Data;

namespace SolreVex.Documents.Library.Converter
{
    class HeaderMinWidth : IValueConverter
    {
        //<summary>
        //Convert
        //</summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value != null && value is double)
                {
                    double dbWidth = (double)value;
                    if (dbWidth == 0)
                    {
                        return 150;
                    }
                    else
                    {
                        // For example, 200 gives 135, 309 gives 244 and 310 gives 250.
                        double dbResult = dbWidth >= 310 ? 250 : dbWidth - 65;
                        return dbResult;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return 150;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns 360 whatever value is passed in.
            return 360;
        }
    }//Class closed
}//NameSpace closed
