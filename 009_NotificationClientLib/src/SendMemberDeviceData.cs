/*
 * Describes one device of a member: its names, type, app, network address with an integer port,
 * and a status string. blSelectColor is a plain flag carried alongside, with no logic attached
 * here.
 */
namespace NotificationClientLib
{
    public class SendMemberDeviceData
    {
        public string deviceid { get; set; }
        public string devicename { get; set; }
        public string type { get; set; }
        public string appid { get; set; }
        public string appname { get; set; }
        public string ipaddress { get; set; }
        public int port { get; set; }
        public string status { get; set; }
        public bool blSelectColor { get; set; }
        public SendMemberDeviceData()
        {
        }
    }
}
