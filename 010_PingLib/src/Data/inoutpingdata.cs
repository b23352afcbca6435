namespace PingLib.Data
{
    /// <summary>
    /// A row of the Pings panel: a sticker sent ("out") or received ("in")
    /// </summary>
    public class inoutpingdata
    {
        public string id { get; set; }
        public string text { get; set; }
        public string image { get; set; }
        public string authorid { get; set; }
        public string authorname { get; set; }
        public string recipientid { get; set; }
        public string recipientname { get; set; }
        public string displayname { get; set; }
        public string datetime { get; set; }
        public string displaydate { get; set; }
        public string communityid { get; set; }
        public string communityname { get; set; }
        public string inout { get; set; }
    }
}
