/*
 * Pairs one member id with its status string.
 */
namespace NotificationClientLib
{
    public class memberstatus
    {
        public string id { get; set; }
        public string status { get; set; }
        public memberstatus()
        {
        }
    }
}
