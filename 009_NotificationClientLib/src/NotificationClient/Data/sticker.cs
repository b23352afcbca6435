/*
 * Plain holder of ten string properties that AddNewPingSticker fills from its arguments;
 * PingStickerLogic reads only id, to find, deduplicate and detect the removal of queued entries.
 */
using System;

namespace NotificationClientLib.NotificationClient.Data
{
    public class sticker
    {
        public String id { get; set; }
        public String si { get; set; }
        public String ai { get; set; }
        public String an { get; set; }
        public String ad { get; set; }
        public String ci { get; set; }
        public String cn { get; set; }
        public String ri { get; set; }
        public String rt { get; set; }
        public String dt { get; set; }

        public sticker()
        {
        }
    }
}
