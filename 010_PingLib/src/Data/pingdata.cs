namespace PingLib.Data
{
    /// <summary>
    /// A sticker of the catalogue: id (sent as the sticker's "si"), name, image (pack URI), search keywords and the text that follows the sender's name
    /// </summary>
    public class pingdata
    {
        public string id { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string keyword { get; set; }
        public string text { get; set; }
    }
}
