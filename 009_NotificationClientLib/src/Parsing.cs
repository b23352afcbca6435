/*
 * Wrapper matching JSON of the form {"notifydata":{...}}, so replies deserialize into its
 * notifydata property.
 */
namespace NotificationClientLib
{
    public class Parsing
    {
        public notifydata notifydata { get; set; }
        public Parsing()
        {
        }
    }
}
