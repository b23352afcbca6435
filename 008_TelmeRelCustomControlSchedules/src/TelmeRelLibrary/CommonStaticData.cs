namespace TelmeRel.Library
{
    /// <summary>
    /// Settings of the schedules library; the program sets strImagePath.
    /// </summary>
    public static class CommonStaticData
    {
        public static bool blDisplayException = false;
        public static int intTimeOut = 30000;
        public static string strImagePath = "pack://application:,,,/TelmeRel;component/Images/";
    }
}
