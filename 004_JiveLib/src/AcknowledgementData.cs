/*
 * Links an uploaded file and its message to a received-by-peers flag.
 */
namespace JiveLib
{
    public class AcknowledgementData
    {

        public bool isGotRecievedAll { get; set; }
        public filedetails obFileDetails { get; set; }
        public message obMessageDetails { get; set; }
    }

}
