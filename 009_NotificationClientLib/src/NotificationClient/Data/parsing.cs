namespace NotificationClientLib.NotificationClient.Data
{
    /// <summary>
    /// One datagram from the notification manager: the key of its top-level object names the payload
    /// (the wider form of NotificationClientLib.Parsing, read by the program's notification client).
    /// </summary>
    public class parsing
    {
        public notifydata notifydata { get; set; }
        public SendMemberData SendMemberData { get; set; }
        public communitymemberstatus communitymemberstatus { get; set; }
        public pushnotification pushnotification { get; set; }
        public ScheduleMeetingData ScheduleMeetingData { get; set; }
        public sticker sticker { get; set; }
        public parsing()
        {
        }
    }
}
