using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace JiveLib
{
    /// <summary>
    /// common functions of the library: images, folders, file names and types, opening files
    /// </summary>
    public class JiveLibCommonFunction
    {
        private static JiveLibCommonFunction obInstance = null;
        private static readonly object obLock = new object();

        public static JiveLibCommonFunction GetInstance()
        {
            lock (obLock)
            {
                if (obInstance == null)
                    obInstance = new JiveLibCommonFunction();
                return obInstance;
            }
        }

        /// <summary>
        /// sets the library image of that name as the source of the image control
        /// </summary>
        public void ChangeImage(string strImageName, Image obImage)
        {
            try
            {
                if (obImage != null)
                    obImage.Source = new BitmapImage(new Uri(JiveLibData.strImagePath + strImageName, UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// the image of a file (or library image path), loaded at once so the file is not kept open
        /// </summary>
        public BitmapImage ChangeImage(string strPath, bool blDecode)
        {
            BitmapImage img = null;
            try
            {
                img = new BitmapImage();
                img.BeginInit();
                if (File.Exists(strPath))
                    img.StreamSource = new MemoryStream(File.ReadAllBytes(strPath));
                else
                    img.UriSource = new Uri(strPath, UriKind.RelativeOrAbsolute);
                if (blDecode)
                    img.DecodePixelWidth = 100;
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                img = null;
            }
            return img;
        }

        /// <summary>
        /// profile image of a file, else the default image
        /// </summary>
        public BitmapImage ChangeImage1(string strPath)
        {
            BitmapImage img = File.Exists(strPath) ? ChangeImage(strPath, true) : null;
            if (img == null)
                img = ChangeImage(JiveLibData.strImagePath + "default.png", false);
            return img;
        }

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
        /// a path in the folder for the file name that no file has yet: name, name(1), name(2) ...
        /// </summary>
        public string FileName(string strDirectory, string strFileName)
        {
            string strPath = Path.Combine(strDirectory, strFileName);
            try
            {
                string strName = Path.GetFileNameWithoutExtension(strFileName);
                string strExtension = Path.GetExtension(strFileName);
                int intCount = 1;
                while (File.Exists(strPath))
                {
                    strPath = Path.Combine(strDirectory, strName + "(" + intCount + ")" + strExtension);
                    intCount++;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return strPath;
        }

        /// <summary>
        /// the file type of an extension (".png" -> "Image"), one of JiveLibData.strArrViewFileType
        /// </summary>
        public string GetFileType(string strExtension)
        {
            switch ((strExtension ?? "").ToLower().TrimStart('.'))
            {
                case "png": case "jpg": case "jpeg": case "bmp": case "ico": case "tif": case "tiff":
                    return "Image";
                case "gif":
                    return "Animage";
                case "mp4": case "avi": case "wmv": case "mov": case "mkv":
                    return "Video";
                case "mp3": case "wav": case "wma": case "ogg": case "m4a":
                    return "Audio";
                case "htm": case "html":
                    return "HTML";
                case "txt": case "log": case "csv":
                    return "Text";
                case "dwg": case "dxf":
                    return "Drawings";
                default:
                    return "Documents";
            }
        }

        /// <summary>
        /// the local time zone as its UTC offset (+05:30)
        /// </summary>
        public string GetTimeZone()
        {
            TimeSpan obOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
            return (obOffset < TimeSpan.Zero ? "-" : "+") + obOffset.ToString("hh\\:mm");
        }

        public void StartProcess(string strPath)
        {
            try
            {
                Process.Start(strPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
