/*
 * Incoming push request form with the same fields as pushnotification, except that members is a
 * list of ids. AddNewPushNotificationInThread splits it into queued pushnotification items of at
 * most five members each.
 */
namespace NotificationClientLib
{
    using System.Collections.Generic;

    public class pushnotification1
    {
        public string id { get; set; }
        public string @ref { get; set; }
        public string item { get; set; }
        public string name { get; set; }
        public string text { get; set; }
        public string type { get; set; }
        public Dictionary<string, string> data { get; set; }
        public List<string> members { get; set; }
        public string device { get; set; }
        public string sendermember { get; set; }
        public pushnotification1()
        {
        }
    }
}
