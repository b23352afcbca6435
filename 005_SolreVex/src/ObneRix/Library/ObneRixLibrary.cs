using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace SolreVex.ObneRix.Library
{
    /// <summary>The ObneRix server APIs called directly.</summary>
    public enum ApiName
    {
        files, file, directory, deletefile, deletedirectory, approvefile, approvedirectory,
        archivefile, archivedirectory, movefile, movedirectory, viewfile
    }

    /// <summary>Tag of a local tree item: its path and type (drive, folder, File, ...).</summary>
    public class TagData
    {
        public string strName { get; set; }
        public string strType { get; set; }
    }

    /// <summary>A folder name of the server breadcrumb.</summary>
    public class PathControl : UserControl
    {
        public TextBlock Nametxt;

        public PathControl()
        {
            Nametxt = new TextBlock() { VerticalAlignment = VerticalAlignment.Center };
            Content = Nametxt;
        }
    }

    /// <summary>Opens the Windows "Properties" dialog of a local file or folder.</summary>
    public class ShowProperty
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        public bool ShowFileProperties(string strPath)
        {
            SHELLEXECUTEINFO obInfo = new SHELLEXECUTEINFO();
            obInfo.cbSize = Marshal.SizeOf(obInfo);
            obInfo.lpVerb = "properties";
            obInfo.lpFile = strPath;
            obInfo.nShow = 5;
            obInfo.fMask = 12;
            return ShellExecuteEx(ref obInfo);
        }
    }
}
