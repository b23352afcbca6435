using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace SolreVex.CustomControl.Documents.Library
{
    /// <summary>
    /// A document (file) row of the list; the list, grid and progress show its changes live.
    /// </summary>
    public class document : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _name, _description, _group, _groupname, _filename, _filetype, _filesize, _updated, _datastatus, _queuestatus, _progress;
        private bool _blSelect;
        private double _dbDocumentItemWidth;

        public string id { get; set; }
        public string name { get { return _name; } set { _name = value; Notify("name"); } }
        public string description { get { return _description; } set { _description = value; Notify("description"); } }
        public string group { get { return _group; } set { _group = value; Notify("group"); } }
        public string groupname { get { return _groupname; } set { _groupname = value; Notify("groupname"); } }
        public string filename { get { return _filename; } set { _filename = value; Notify("filename"); } }
        public string filetype { get { return _filetype; } set { _filetype = value; Notify("filetype"); } }
        public string filesize { get { return _filesize; } set { _filesize = value; Notify("filesize"); } }
        /// <summary>Local path of a file to upload.</summary>
        public string filepath { get; set; }
        /// <summary>Path of the file on the server.</summary>
        public string displayfilepath { get; set; }
        public string html { get; set; }
        public string created { get; set; }
        public string updated { get { return _updated; } set { _updated = value; Notify("updated"); Notify("updatedsort"); } }
        /// <summary>Sort key of updated ("dd-MMM-yyyy HH:mm" as yyyyMMddHHmm).</summary>
        public string updatedsort
        {
            get
            {
                System.DateTime dtUpdated;
                return System.DateTime.TryParse(_updated, out dtUpdated) ? dtUpdated.ToString("yyyyMMddHHmmss") : _updated;
            }
        }
        public string datastatus { get { return _datastatus; } set { _datastatus = value; Notify("datastatus"); } }
        /// <summary>live, queue or error.</summary>
        public string queuestatus { get { return _queuestatus; } set { _queuestatus = value; Notify("queuestatus"); } }
        public string queueoperation { get; set; }
        public string verify { get; set; }
        /// <summary>Id of the referred file when a document is added by reference.</summary>
        public string itemref { get; set; }
        public string progress { get { return _progress; } set { _progress = value; Notify("progress"); } }
        public bool blSelect { get { return _blSelect; } set { _blSelect = value; Notify("blSelect"); } }
        public bool blNeedToUpdateFile { get; set; }
        public double dbDocumentItemWidth { get { return _dbDocumentItemWidth; } set { _dbDocumentItemWidth = value; Notify("dbDocumentItemWidth"); } }
        public SolidColorBrush scbBackground { get; set; }
        public SolidColorBrush scbBorder { get; set; }

        private void Notify(string strProperty)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
        }
    }

    /// <summary>Reply of the list API: status and the documents.</summary>
    public class DocumentsParsingData
    {
        public int status { get; set; }
        public List<document> list { get; set; }
    }

    /// <summary>Reply of the single document API.</summary>
    public class SelectedDocument
    {
        public int status { get; set; }
        public string datastatus { get; set; }
        public string updated { get; set; }
        public string filepath { get; set; }
        public string html { get; set; }
        public string created { get; set; }
        public string description { get; set; }
        public string name { get; set; }
        public string filename { get; set; }
        public string groupname { get; set; }
        public string group { get; set; }
        public string filetype { get; set; }
        public string filesize { get; set; }
    }

    /// <summary>A file picked in the add / edit form.</summary>
    public class ClsAddEditFileData
    {
        public string name { get; set; }
        public string description { get; set; }
        public string filename { get; set; }
        public string filePath { get; set; }
        public string filesize { get; set; }
        public string filetype { get; set; }
    }
}
