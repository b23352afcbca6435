using System.Collections.Generic;
using System.ComponentModel;

namespace SolreVex.ObneRix.Data
{
    /// <summary>
    /// A file or folder of the ObneRix server list (icontype "File" / "Folder"), with its queue state and layout.
    /// </summary>
    public class ClsFileData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _name, _filetype, _filestatus, _directorystatus, _queuestatus;
        private bool _isEdit, _isSelected, _isDownloadRunning;
        private int _intImageSize, _intMainStackOrientation, _intTextAlignment, _intMainStackMargin;
        private double _dbStackWidth, _dbStackHeight, _dbStackTopMargin;

        public string id { get; set; }
        public string name { get { return _name; } set { _name = value; Notify("name"); } }
        public string description { get; set; }
        /// <summary>Id of the folder that holds it.</summary>
        public string dir { get; set; }
        public string filename { get; set; }
        public string filesize { get; set; }
        public string filetype { get { return _filetype; } set { _filetype = value; Notify("filetype"); } }
        public string filestatus { get { return _filestatus; } set { _filestatus = value; Notify("filestatus"); } }
        public string directorystatus { get { return _directorystatus; } set { _directorystatus = value; Notify("directorystatus"); } }
        public string icontype { get; set; }
        public string queuestatus { get { return _queuestatus; } set { _queuestatus = value; Notify("queuestatus"); } }
        public string verify { get; set; }
        public string created { get; set; }
        public string downloadpath { get; set; }
        public string downloadDirectory { get; set; }
        public bool isEdit { get { return _isEdit; } set { _isEdit = value; Notify("isEdit"); } }
        public bool isNew { get; set; }
        public bool isSelected { get { return _isSelected; } set { _isSelected = value; Notify("isSelected"); } }
        public bool isDownloadRunning { get { return _isDownloadRunning; } set { _isDownloadRunning = value; Notify("isDownloadRunning"); } }
        public int intImageSize { get { return _intImageSize; } set { _intImageSize = value; Notify("intImageSize"); } }
        public int intMainStackOrientation { get { return _intMainStackOrientation; } set { _intMainStackOrientation = value; Notify("intMainStackOrientation"); } }
        public double dbStackWidth { get { return _dbStackWidth; } set { _dbStackWidth = value; Notify("dbStackWidth"); } }
        public double dbStackHeight { get { return _dbStackHeight; } set { _dbStackHeight = value; Notify("dbStackHeight"); } }
        public double dbStackTopMargin { get { return _dbStackTopMargin; } set { _dbStackTopMargin = value; Notify("dbStackTopMargin"); } }
        public int intTextAlignment { get { return _intTextAlignment; } set { _intTextAlignment = value; Notify("intTextAlignment"); } }
        public int intMainStackMargin { get { return _intMainStackMargin; } set { _intMainStackMargin = value; Notify("intMainStackMargin"); } }

        private void Notify(string strProperty)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
        }
    }

    /// <summary>Reply of the files API: the files and folders of a folder.</summary>
    public class ClsFilesApiResponse
    {
        public int status { get; set; }
        public List<ClsFileData> files { get; set; }
        public List<ClsFileData> directories { get; set; }
    }

    /// <summary>Reply of the file / directory API: its properties.</summary>
    public class ClsFileApiResponse
    {
        public int status { get; set; }
        public string name { get; set; }
        public long filesize { get; set; }
        public string filetype { get; set; }
        public string filestatus { get; set; }
        public string directorystatus { get; set; }
        public string created { get; set; }
    }

    /// <summary>A folder of the breadcrumb.</summary>
    public class ClsPreDirData
    {
        public string strId { get; set; }
        public string strName { get; set; }
    }
}
