/*
 * Describes one member by id, jiveid and type, together with that member's devices as a list of
 * SendMemberDeviceData.
 */
namespace NotificationClientLib
{
    using System.Collections.Generic;

    public class SendMemberData
    {
        public string id { get; set; }
        public string jiveid { get; set; }
        public string type { get; set; }
        public List<SendMemberDeviceData> devices { get; set; }
        public SendMemberData()
        {
        }
    }
}
