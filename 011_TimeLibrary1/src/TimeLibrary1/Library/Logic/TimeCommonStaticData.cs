namespace TimeLibrary1.Library.Logic
{
    /// <summary>
    /// Settings of the time library; the program sets strBaseURL and strSession after login.
    /// </summary>
    public static class TimeCommonStaticData
    {
        public static string strBaseURL = "";
        public static string strSession = "";
        public static string strImagePath = "pack://application:,,,/TimeLibrary1;component/Images/";
    }
}
