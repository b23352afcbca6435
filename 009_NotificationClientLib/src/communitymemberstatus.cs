/*
 * Groups status entries for many members under one id with a numeric timestamp; each entry is a
 * memberstatus.
 */
namespace NotificationClientLib
{
    using System.Collections.Generic;

    public class communitymemberstatus
    {
        public string id { get; set; }
        public long timestamp { get; set; }
        public List<memberstatus> members { get; set; }
        public communitymemberstatus()
        {
        }
    }
}
