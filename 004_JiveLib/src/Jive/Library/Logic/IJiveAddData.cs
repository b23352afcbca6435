/*
 * Receives incoming app data; AppDataLogic calls it after sending an acknowledgement to the known
 * sender.
 */
using JiveLib.Jive.CommunicationProtocol.DataStructure;

namespace JiveLib.Jive.Library.Logic
{
    public interface IJiveAddData
    {
        void GetAppData(appdata obAppdata);
    }
}
