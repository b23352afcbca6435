using System;

namespace SolreVex.Library
{
    /// <summary>
    /// Values the SolreVex parts share (image locations, media and download folders).
    /// </summary>
    public static class CommonStaticData
    {
        public static bool blDisplayException = false;
        /// <summary>Images of the documents screens (placeholders compiled into SolreVex).</summary>
        public static string strImagePath = "pack://application:,,,/SolreVex;component/Images/";
        /// <summary>Images of the ObneRix file manager.</summary>
        public static string strObneRixImagePath = "pack://application:,,,/SolreVex;component/Images/";
        /// <summary>Folder of the captured media and the name of the last captured image.</summary>
        public static string strPathMediaFolder = System.IO.Path.GetTempPath() + "SolreVexMedia\\";
        public static string strImageName = "image.png";
        /// <summary>File (under the app data folder) keeping the ObneRix download folder.</summary>
        public static string strDownlaodFolderPath = "downloadfolder.txt";
        /// <summary>Folder of the downloaded documents.</summary>
        public static string strPathDownloadFolder = System.IO.Path.GetTempPath() + "SolreVexDownload\\";
    }
}
