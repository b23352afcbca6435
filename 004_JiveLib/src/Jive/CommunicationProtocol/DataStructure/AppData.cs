using System.Collections.Generic;

namespace JiveLib.Jive.CommunicationProtocol.DataStructure
{
    /// <summary>
    /// app data sent to one member of the meeting over TCP, acknowledged with "ackappdata"
    /// </summary>
    public class appdata
    {
        public string id { get; set; }
        public string meetingid { get; set; }
        public string connectionid { get; set; }
        public string name { get; set; }
        public Dictionary<string, string> data { get; set; }
    }

    /// <summary>
    /// app data waiting in the queue of AppDataLogic
    /// </summary>
    public class queueappdata
    {
        public string id { get; set; }
        public appdata obAppData { get; set; }
        public PeerSessionMemberData recipient { get; set; }
    }
}
