namespace DialogueLibrary.Message.MultipleFiles.Library.Data
{
    /// <summary>A file of the multiple-files attachment list (bound by MultipleFilesAttachmentUC.xaml).</summary>
    public class AttachFileData
    {
        public string name { get; set; }
        public string filepath { get; set; }
        public string imagepath { get; set; }
    }
}
