using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TelleTra;
using TelleTra.Logic;
using TelleTra.Model;

namespace Dialogue.Library
{
    /// <summary>
    /// Helpers of the program's screens (singleton): grid layout, images, internet state, member folders, settings, re-login.
    /// </summary>
    public class DialogueCommonFunction
    {
        private static DialogueCommonFunction obInstance = null;
        private static readonly object objLock = new object();

        /// <summary>Re-logins tried since the last success (loginInThread counts them).</summary>
        public int loginAttempCount = 0;

        /// <summary>Re-logins allowed before the session is given up (-1: no limit).</summary>
        public int loginAttempt = 3;

        public static DialogueCommonFunction GetInstance()
        {
            lock (objLock)
            {
                if (obInstance == null)
                    obInstance = new DialogueCommonFunction();
                return obInstance;
            }
        }

        #region Layout and images

        /// <summary>Adds columns (intRowCol 1) or rows (0) to a grid: the message library's layout helper.</summary>
        public void AddRowCol(double[] dbArrSize, double[] dbArrUnit, int intRowCol, Grid obGrid, int intPercent = 0)
        {
            new DialogueLibrary.Logic.DialogueLibCommonFunction().AddRowCol(dbArrSize, dbArrUnit, intRowCol, obGrid, intPercent);
        }

        /// <summary>Sets an image of the program's image folder.</summary>
        public void ChangeImage(string strImageName, Image obImage)
        {
            try
            {
                obImage.Source = new BitmapImage(new Uri(DialogueCommonStaticData.strImagePath + strImageName, UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Sets the image of a path (file or pack URI).</summary>
        public void ChangeImage(Image obImage, string strPath)
        {
            try
            {
                obImage.Source = ChangeImage1(strPath);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>The image of a file, read at once (the file stays free).</summary>
        public BitmapImage ChangeImage(string strFilePath)
        {
            BitmapImage obBitmap = new BitmapImage();
            try
            {
                obBitmap.BeginInit();
                obBitmap.CacheOption = BitmapCacheOption.OnLoad;
                obBitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                obBitmap.UriSource = new Uri(strFilePath, UriKind.Absolute);
                obBitmap.EndInit();
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return obBitmap;
        }

        /// <summary>The image of a path or pack URI.</summary>
        public BitmapImage ChangeImage1(string strPath)
        {
            try
            {
                return new BitmapImage(new Uri(strPath, UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return null;
            }
        }

        /// <summary>"16:9" or "4:3", whichever is nearer the screen's shape.</summary>
        public string AspectRatio(double dbWidth, double dbHeight)
        {
            return CommonFunction.GetInstance().AspectRatio(dbWidth, dbHeight);
        }

        #endregion

        #region Internet, folders, settings

        public int GetInternetValue()
        {
            return CommonFunction.GetInstance().GetInternetValue();
        }

        public void SetInternetValue(int intValue)
        {
            CommonFunction.GetInstance().SetInternetValue(intValue);
        }

        /// <summary>Creates the member's folder and its queue upload folder, and keeps their paths.</summary>
        public void UserFolderCreation(string strMemberId)
        {
            try
            {
                CommonFunction.GetInstance().UserFolderCreation(strMemberId);
                DialogueCommonStaticData.strPathMemberIdFolder = CytazaStaticData.strPathMemberIdFolder;
                DialogueCommonStaticData.strPathQueueUploadTempFolder = DialogueCommonStaticData.strPathMemberIdFolder + "QueueUploadTemp\\";
                CommonFunction.GetInstance().CreateDirectory(DialogueCommonStaticData.strPathQueueUploadTempFolder);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        /// <summary>Saves the member's settings (User\&lt;member&gt;\Settings.bin, read back at login).</summary>
        public void SaveSetting()
        {
            try
            {
                if (CytazaStaticData.obSettingDetails != null && CytazaStaticData.obSessionStatus != null)
                    new BinaryFormating().BinaryFormatingSerializing(CytazaStaticData.obSettingDetails,
                        CytazaStaticData.strPathUserFolder + CytazaStaticData.obSessionStatus.strMemberId + "\\" + CytazaStaticData.strSettingFileName);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        #endregion

        #region Session

        /// <summary>
        /// Signs in again with the stored credentials (the session expired): 1 signed in (the new session is kept),
        /// 0 the server refused them, 2 no answer (loginAttempCount counts these).
        /// </summary>
        public int loginInThread(string strMemberId, string strPassword)
        {
            try
            {
                WebServiceAPI obAPI = new WebServiceAPI();
                string strResult = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "login", "", "ref", strMemberId, "password", strPassword, "otp", "",
                    "to", CommonFunction.GetInstance().GetTimeZone(), "ver", CytazaStaticData.appVersion.Replace(".", ""), "app", CytazaStaticData.strApiId);
                if (strResult != string.Empty)
                {
                    LoginStatus obLoginStatus = (LoginStatus)obAPI.GetServiceResponse(strResult, typeof(LoginStatus));
                    if (obLoginStatus.status == 1)
                    {
                        loginAttempCount = 0;
                        CytazaStaticData.obSessionStatus.strSessionStatus = obLoginStatus.session;
                        CytazaStaticData.obSessionStatus.datSessiondate = DateTime.Now.Date;
                        return 1;
                    }
                    return 0;
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            loginAttempCount++;
            return 2;
        }

        #endregion
    }
}
