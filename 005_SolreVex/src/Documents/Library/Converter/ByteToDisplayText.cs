/*
 * A one-way WPF value converter that turns a byte count into short text in b, kb, mb or gb,
 * dividing by 1024 with integer division at each level.
 */
using System;
using System.Windows.Data;

namespace SolreVex.Documents.Library.Converter
{
    class ByteToDisplayText : IValueConverter
    {
        //<summary>
        //Convert
        //</summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strResponse = "";
            if (value != null)
            {
                // A null value gives an empty string. Non-numeric text makes long.Parse throw
                // FormatException.
                long lgResponse = long.Parse(value.ToString());
                // The test is strictly greater than 1024, so exactly 1024 stays at the current
                // level and prints as 1 of the next unit: 1024 gives "1 kb". Division truncates:
                // 1536 gives "1 kb", and 5,000,000 gives 4882, then 4, so "4 mb".
                if (lgResponse > 1024)
                {
                    lgResponse = lgResponse / 1024;
                    if (lgResponse > 1024)
                    {
                        lgResponse = lgResponse / 1024;
                        if (lgResponse > 1024)
                        {
                            lgResponse = lgResponse / 1024;
                            if (lgResponse <= 1024)
                            {
                                if (lgResponse == 1024)
                                {
                                    strResponse = "1 tb";
                                }
                                else
                                {
                                    strResponse = lgResponse.ToString() + " gb";
                                }
                            }
                        }
                        else
                        {
                            if (lgResponse == 1024)
                            {
                                strResponse = "1 gb";
                            }
                            else
                            {
                                strResponse = lgResponse.ToString() + " mb";
                            }
                        }
                    }
                    else
                    {
                        if (lgResponse == 1024)
                        {
                            strResponse = "1 mb";
                        }
                        else
                        {
                            strResponse = lgResponse.ToString() + " kb";
                        }
                    }
                }
                else
                {
                    if (lgResponse == 1024)
                    {
                        strResponse = "1 kb";
                    }
                    else
                    {
                        strResponse = lgResponse.ToString() + " b";
                    }
                }
            }
            return strResponse;
        }

        //<summary>
        // ConvertBack
        //</summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only byte-to-text conversion is supported.
            throw new NotSupportedException();
        }
    }//Class closed
}//NameSpace closed
