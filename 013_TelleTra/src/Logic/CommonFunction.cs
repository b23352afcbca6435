using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TelleTra.Model;

namespace TelleTra.Logic
{
    /// <summary>
    /// Helpers of TelleTra (singleton): folders, internet state, saved session and credentials, small conversions.
    /// </summary>
    public class CommonFunction
    {
        private static CommonFunction obInstance = null;
        private static readonly object objLock = new object();

        // 1 = the base URL answers, 0 = offline
        private int intInternet = 1;

        public static CommonFunction GetInstance()
        {
            lock (objLock)
            {
                if (obInstance == null)
                    obInstance = new CommonFunction();
                return obInstance;
            }
        }

        #region Internet

        public int GetInternetValue()
        {
            lock (objLock)
                return intInternet;
        }

        public void SetInternetValue(int intValue)
        {
            lock (objLock)
                intInternet = intValue;
        }

        /// <summary>
        /// Pings the server at strURL (API ping); returns strURL when it answers, else "".
        /// </summary>
        public string PingFun(string strURL)
        {
            try
            {
                string strResponse = new WebServiceAPI().GetPost(strURL, "ping", "");
                if (!string.IsNullOrEmpty(strResponse))
                    return strURL;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return "";
        }

        #endregion

        #region Files

        public void CreateDirectory(string strPath)
        {
            try
            {
                if (!Directory.Exists(strPath))
                    Directory.CreateDirectory(strPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates the member's folder under User\ and keeps it in CytazaStaticData.strPathMemberIdFolder.
        /// </summary>
        public void UserFolderCreation(string strMemberId)
        {
            try
            {
                CytazaStaticData.strPathMemberIdFolder = CytazaStaticData.strPathUserFolder + strMemberId + "\\";
                CreateDirectory(CytazaStaticData.strPathMemberIdFolder);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Saves the session (AppConfig.bin).
        /// </summary>
        public void WriteConfig(SessionStatus obSessionStatus, string strPath)
        {
            try
            {
                new BinaryFormating().BinaryFormatingSerializing(obSessionStatus, strPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Keeps the credentials (password encrypted) in the saved session, for the next auto-login.
        /// </summary>
        public void SaveCred(string strMemberId, string strPassword)
        {
            try
            {
                CytazaStaticData.obSessionStatus.strMemberId = strMemberId;
                CytazaStaticData.obSessionStatus.strPassword = new CryptorEngine().Encrypt(strPassword, true);
                WriteConfig(CytazaStaticData.obSessionStatus, CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Conversion

        /// <summary>
        /// "16:9" or "4:3", whichever is nearer the screen's shape.
        /// </summary>
        public string AspectRatio(double dbWidth, double dbHeight)
        {
            double dbRatio = dbHeight > 0 ? dbWidth / dbHeight : 0;
            return Math.Abs(dbRatio - 16.0 / 9.0) <= Math.Abs(dbRatio - 4.0 / 3.0) ? "16:9" : "4:3";
        }

        /// <summary>
        /// The local UTC offset in minutes.
        /// </summary>
        public string GetTimeZone()
        {
            return ((int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes).ToString();
        }

        public string ReplaceSpecialCharToAscii(string strOrgnalString)
        {
            try
            {
                string[] strArrSpecialChars = { "'", "\"", "&", "!", "+", "?", "#", "|" };
                string[] strArrSpecialAscii = { "27", "22", "26", "21", "2B", "3F", "23", "7C" };
                for (int intIndex = 0; intIndex < strArrSpecialChars.Length; intIndex++)
                    strOrgnalString = strOrgnalString.Replace(strArrSpecialChars[intIndex], "%" + strArrSpecialAscii[intIndex]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strOrgnalString;
        }

        public bool EmailValidate(string strEmail)
        {
            return Regex.IsMatch(strEmail ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        #endregion

        #region Image

        /// <summary>
        /// The image of a file, read at once (the file stays free).
        /// </summary>
        public BitmapImage ChangeImage(string strPath)
        {
            BitmapImage obImage = new BitmapImage();
            obImage.BeginInit();
            obImage.CacheOption = BitmapCacheOption.OnLoad;
            obImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            obImage.UriSource = new Uri(strPath, UriKind.RelativeOrAbsolute);
            obImage.EndInit();
            return obImage;
        }

        public void ChangeImage(Image obImage, string strPath)
        {
            try
            {
                obImage.Source = ChangeImage(strPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion
    }
}
