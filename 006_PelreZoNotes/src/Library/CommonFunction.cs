using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GalveLio.Logic;

namespace PelreZo.Library
{
    public static class CommonStaticData
    {
        public static bool blDisplayException = false;
        /// <summary>Status images of the notes (placeholders compiled into PelreZo).</summary>
        public static string strImagePath = "pack://application:,,,/PelreZo;component/Images/";
    }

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

        public void ChangeImage(string strImageName, Image img)
        {
            try
            {
                img.Source = strImageName.Length == 0 ? null : new BitmapImage(new Uri(CommonStaticData.strImagePath + strImageName, UriKind.Absolute));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
