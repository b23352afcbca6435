/*
 * Message body exchanged with the notification manager over UDP. GetJSON sends it wrapped under a
 * "notifydata" key, and Parsing reads replies of that shape. Pings fill the identity, device, app
 * and status fields, and the listener reacts to action "ackping" and to an empty status.
 */
namespace NotificationClientLib
{
    using System.Collections.Generic;

    public class notifydata
    {
        public string action { get; set; }
        public string memberid { get; set; }
        public string memberjiveid { get; set; }
        public string type { get; set; }
        public string data { get; set; }
        public Dictionary<string, string> otherdata { get; set; }
        public string message { get; set; }
        public string wait { get; set; }
        public string deviceid { get; set; }
        public string senderdeviceid { get; set; }
        public string devicename { get; set; }
        public string devicetype { get; set; }
        public string appid { get; set; }
        public string appname { get; set; }
        public string appstatus { get; set; }
        public string status { get; set; }
        public string sendermemberid { get; set; }
        public string meetingid { get; set; }
        public notifydata()
        {
        }
    }
}
