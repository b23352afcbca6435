using System;

namespace Dialogue.Screen
{
    /// <summary>
    /// The update check's compare of the server's newest version with the program's: part by part ("2.0.1.0" is newer than "2.0.0.10")
    /// </summary>
    public static class VersionCheck
    {
        public static bool IsNewerVersion(string strWebVersion, string strAppVersion)
        {
            Version obWeb, obApp;
            return Version.TryParse(strWebVersion, out obWeb) && Version.TryParse(strAppVersion, out obApp) && obWeb > obApp;
        }
    }
}
