/*
 * Plain holder for one meeting request; RequestMeetingLogic reads only its id, to find,
 * deduplicate and detect the removal of queued records.
 */
using System;

namespace NotificationClientLib.NotificationClient.Data
{
    public class RequestMeetingData
    {
        public String id { get; set; }
        public String initiatorid { get; set; }
        public String initiatordeviceid { get; set; }
        public String recipientid { get; set; }

        public RequestMeetingData()
        {
        }
    }
}
