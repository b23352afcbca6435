/*
 * Multi-binding converter that builds the recipient label for a message from six bound values,
 * choosing one name by message type. It returns an empty string when the count is not six or when
 * an exception is logged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JiveLib
{
    class RecieverTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string strReceiveText = "";
            try
            {
                if (values != null && values.Length == 6)
                {
                    string strReceiverName = (values[0] != null && values[0] is string) ? (values[0] as string) : "";//Receiver Name
                    string strGroupName = (values[1] != null && values[1] is string) ? (values[1] as string) : "";//Group Name
                    string strChatName = (values[2] != null && values[2] is string) ? (values[2] as string) : "";//Chat Name
                    string strMsgType = (values[3] != null && values[3] is string) ? (values[3] as string) : "";//Msg Type
                    string strAppName = (values[4] != null && values[4] is string) ? (values[4] as string) : "";//App Name
                    OpenFileLogic opfile = (values[5] != null && values[5] is OpenFileLogic) ? (values[5] as OpenFileLogic) : null;//OpenFile

                    // Draft gives "Draft", Personal the receiver name, Group the group name and
                    // Everyone the literal "Everyone". Any other type, including an empty one,
                    // gives the chat name. The comparisons are case-sensitive, so "personal" falls
                    // through to the chat name.
                    strReceiveText = strMsgType != "Draft" ? (strMsgType == "Personal" ? strReceiverName : (strMsgType == "Group") ? strGroupName : (strMsgType == "Everyone") ? "Everyone" : strChatName) : "Draft";
                }

            }
            catch (Exception except)
            {
                Console.WriteLine(except.StackTrace);
            }
            return strReceiveText;
        }
 
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
