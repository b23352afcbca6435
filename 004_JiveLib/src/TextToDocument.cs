/*
 * Value converter that turns a message string into a FlowDocument through the Formatting
 * singleton's formatting and emoticon routine. Empty input and non-string values give a new empty
 * FlowDocument instead.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace JiveLib
{
    class TextToDocument : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FlowDocument myFlowDoc = null;
            try
            {
                if (value != null && value is string)
                {
                    string strData = value as string;

                    if (strData != null && strData.Length > 0)
                    {
                        // Only non-empty strings reach the formatter.
                        myFlowDoc = Formatting.Instance().TextFormatingAndEmoticonsDisplayReturnDoc(strData);
                    }
                    else myFlowDoc = new FlowDocument();
                }
                else myFlowDoc = new FlowDocument();
            }
            catch (Exception except)
            {
                Console.WriteLine(except.StackTrace);
                // If formatting throws, an empty document is substituted so that the bound control
                // still gets a document to show.
                if (myFlowDoc == null)
                {
                    myFlowDoc = new FlowDocument();
                }
            }
            return myFlowDoc;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
