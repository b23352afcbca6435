/*
 * Multi-binding converter that chooses the status icon for a message from six bound values and
 * returns it as a BitmapImage. Convert maps the numeric message status to an icon name, with the
 * sent icon as the fallback. As a side effect it also resets the isProfileView flag on the bound
 * JiveMessageDetails. Icon names resolve under JiveLibData.strImagePath through ChangeImage, while
 * a file path goes through ChangeImage1, which decodes it from disk. A wrong value count gives the
 * default image, and exceptions give null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace JiveLib
{
    class MsgStatusToImagePath : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isImageExist = false;
            try
            {
                if (values != null && values.Length == 6)
                {
                    int nMsgStatus = (values[0] != null && values[0] is int) ? (int)values[0] : 2; //MessageStatus
                    string strSendRecieve = (values[1] != null && values[1] is string) ? (values[1] as string) : "in";  //SentRecieve
                    string strMsgType = (values[2] != null && values[2] is string) ? (values[2] as string) : ""; //MessageType
                    string strSenderName = (values[3] != null && values[3] is string) ? (values[3] as string) : ""; //SenderName
                    string strReceiverName = (values[4] != null && values[4] is string) ? (values[4] as string) : ""; //ReceiverName
                    JiveMessageDetails jmsg = (values[5] != null && values[5] is JiveMessageDetails) ? (values[5] as JiveMessageDetails) : null;
                    
                    // The flag is cleared on every conversion and set back to true only when a
                    // thumbnail file is used below, so it reflects the latest conversion.
                    if (jmsg != null)
                        jmsg.isProfileView = false;

                   string strImageName = "sent.png";
                    // Mapping: 0 is a draft, 1 and -1 are pending, 3 is an error, and 2 goes
                    // through the name lookup. Any other value keeps sent.png.
                    switch (nMsgStatus)
                    {
                        case 0:
                            strImageName = "drafts.png";
                            break;
                        case 1:
                            strImageName = "pending.png";
                            break;
                        case -1:
                            strImageName = "pending.png";
                            break;
                        case 2:
                            string strUserName = "";

                            // Personal messages use the other party: the sender for incoming and
                            // the receiver for outgoing. Other types get a name only when incoming
                            // (the sender), so an outgoing group message leaves it empty and falls
                            // back to sent.png.
                            if (strMsgType == "Personal")
                            {
                                strUserName = strSendRecieve == "in" ? strSenderName : strReceiverName;
                            }
                            else if (strMsgType != "Personal" && strSendRecieve == "in")
                            {
                                strUserName = strSenderName;
                            }

                            if (strUserName != null && strUserName.Length > 0)
                            {
                                string strFilePath = "";

                                if (!String.IsNullOrEmpty(strFilePath) && Directory.Exists(strFilePath))
                                {
                                    string strThumbPath = strFilePath + "thumbnail\\";
                                    
                                    if (Directory.Exists(strThumbPath))
                                    {
                                        string[] strFileTypes = Directory.GetFiles(strThumbPath);
                                        if (strFileTypes.Length != 0)
                                        {
                                            isImageExist = true;
                                            if (jmsg != null)
                                                jmsg.isProfileView = true;
                                            strImageName = strFileTypes[0];
                                        }
                                        else
                                            strImageName = "sent.png";
                                    }
                                    else
                                        strImageName = "sent.png";

                                }
                                else
                                    strImageName = "sent.png";
                            }
                            else
                                strImageName = "sent.png";

                            break;
                        case 3:
                            strImageName = "errormessaage.png";
                            break;
                    }
                    // isImageExist separates a full file path, which must be read from disk, from
                    // an icon name that still needs the image folder prefix.
                    if (!isImageExist)
                        return ChangeImage(JiveLibData.strImagePath + strImageName);
                    else
                        return ChangeImage1(strImageName);

                }
                else return ChangeImage(JiveLibData.strImagePath + "default.png");
            }
            catch (Exception except)
            {
                Console.WriteLine(except.StackTrace);
            }
            return null;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Builds the image straight from an absolute URI. A malformed or relative path throws
        /// inside the try, is logged and gives null, and a ThreadAbortException is caught without
        /// logging.
        /// </summary>
        public BitmapImage ChangeImage(string strImageName)
        {
            try
            {
                BitmapImage bimg = new BitmapImage(new Uri(strImageName, UriKind.Absolute));
                return bimg;
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception exe)
            {
                Console.WriteLine(exe.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Decodes a file from disk at 100 pixels wide. OnLoad caching reads the whole stream
        /// during EndInit, which is why the stream can be disposed right after; without it the
        /// image would try to read from a closed stream.
        /// </summary>
        public BitmapImage ChangeImage1(string strPath)
        {
            BitmapImage img = null;
            try
            {
                img = new BitmapImage();
                img.BeginInit();
                img.StreamSource = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                img.DecodePixelWidth = 100;
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                img.StreamSource.Dispose();
            }
            catch (ThreadAbortException)
            {
                img = null;
            }
            catch (Exception exe)
            {
                Console.WriteLine(exe.StackTrace);
                img = null;
            }
            // Any failure above, including a missing file, falls back to default.png from the
            // image folder. If that also fails, null is returned.
            if (img == null)
            {
                try
                {
                    img = new BitmapImage(new Uri(JiveLibData.strImagePath + "default.png", UriKind.Absolute));
                }
                catch (Exception exe)
                {
                    Console.WriteLine(exe.StackTrace);
                }
            }

            return img;
        }
        #endregion
    }
}
