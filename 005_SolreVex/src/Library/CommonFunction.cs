using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GalveLio.Logic;

namespace SolreVex.Library
{
    /// <summary>
    /// Helpers the SolreVex screens share.
    /// </summary>
    public class CommonFunction
    {
        private static CommonFunction obInstance = null;

        public static CommonFunction GetInstance()
        {
            if (obInstance == null)
                obInstance = new CommonFunction();
            return obInstance;
        }

        /// <summary>
        /// The internet state the program keeps in the queue (0 = offline).
        /// </summary>
        public int GetInternetValue()
        {
            return ClsQueueLogic.getIntInternet();
        }

        /// <summary>
        /// Adds rows (intType 0) or columns (intType 1) of the given sizes; unit 0 = pixel, 1 = auto, 3 (and others) = star.
        /// </summary>
        public void AddRowCol(double[] dbArrSize, double[] dbArrUnit, int intType, Grid obGrid, int intStart)
        {
            try
            {
                for (int i = intStart; i < dbArrSize.Length; i++)
                {
                    GridUnitType obUnit = dbArrUnit[i] == 0 ? GridUnitType.Pixel : dbArrUnit[i] == 1 ? GridUnitType.Auto : GridUnitType.Star;
                    if (intType == 0)
                        obGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(dbArrSize[i], obUnit) });
                    else
                        obGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(dbArrSize[i], obUnit) });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets an image of CommonStaticData.strImagePath to the Image.
        /// </summary>
        public void ChangeImage(string strImageName, Image img)
        {
            try
            {
                img.Source = new BitmapImage(new Uri(CommonStaticData.strImagePath + strImageName, UriKind.Absolute));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void CreateDirectory(string strDirName)
        {
            try
            {
                if (!Directory.Exists(strDirName))
                    Directory.CreateDirectory(strDirName);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows a page text (hidden when empty).
        /// </summary>
        public void DisplayPageText(TextBlock obTextBlock, string strText, int intCount)
        {
            try
            {
                obTextBlock.Text = strText;
                obTextBlock.Visibility = string.IsNullOrEmpty(strText) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A free file path in the folder for the file name: "name (1).ext", ... when it exists.
        /// </summary>
        public string FileName(string strFolder, string strFileName, string strFileType = "")
        {
            CreateDirectory(strFolder);
            string strName = Path.GetFileNameWithoutExtension(strFileName), strExt = Path.GetExtension(strFileName);
            string strPath = Path.Combine(strFolder, strFileName);
            for (int i = 1; File.Exists(strPath); i++)
                strPath = Path.Combine(strFolder, strName + " (" + i + ")" + strExt);
            return strPath;
        }

        /// <summary>
        /// The file type of an extension (".png" or "png"): Image, AnImage, Audio, Video, Document, Text, Html or Other.
        /// </summary>
        public string GetFileType(string strExtension)
        {
            switch ((strExtension ?? "").TrimStart('.').ToLower())
            {
                case "png": case "jpg": case "jpeg": case "bmp": case "tif": case "tiff": case "ico":
                    return "Image";
                case "gif":
                    return "AnImage";
                case "mp3": case "wav": case "wma": case "m4a": case "aac": case "ogg":
                    return "Audio";
                case "mp4": case "avi": case "wmv": case "mov": case "mkv": case "mpg": case "mpeg":
                    return "Video";
                case "pdf": case "doc": case "docx": case "xls": case "xlsx": case "ppt": case "pptx": case "rtf": case "odt":
                    return "Document";
                case "txt": case "csv": case "log": case "xml": case "json":
                    return "Text";
                case "htm": case "html":
                    return "Html";
                default:
                    return "Other";
            }
        }

        public string StringTrim(string strText)
        {
            return strText == null ? "" : strText.Trim();
        }
    }
}
