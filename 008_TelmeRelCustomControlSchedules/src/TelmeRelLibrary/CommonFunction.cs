using GalveLio.Logic;

namespace TelmeRel.Library
{
    public class CommonFunction
    {
        private static CommonFunction obInstance = null;

        public static CommonFunction GetInstance()
        {
            if (obInstance == null)
                obInstance = new CommonFunction();
            return obInstance;
        }

        /// <summary>
        /// The internet state the program keeps in the queue (0 = offline).
        /// </summary>
        public int GetInternetValue()
        {
            return ClsQueueLogic.getIntInternet();
        }
    }
}
