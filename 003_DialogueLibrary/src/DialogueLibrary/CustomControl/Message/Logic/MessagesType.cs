/*
 * Names three message sources: live, online archive and local archive.
 */
namespace DialogueLibrary.CustomControl.Message.Logic
{
    public enum MessagesType
    {
        live,
        onlinearchive,
        localarchive
    }
}
