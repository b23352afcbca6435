using System;

namespace TelleTra.Model
{
    /// <summary>
    /// A language of the texts, saved in Texts\languages.bin.
    /// </summary>
    [Serializable]
    public class LanguageDetails
    {
        public string strId;
        public string strName;
        public bool blDefault;
        // its texts are downloaded
        public bool blDownload;
    }
}
