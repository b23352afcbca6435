using System;
using System.Collections.Generic;

namespace TelleTra.Model
{
    /// <summary>
    /// Reply of login (and of the API NewPasswordSet names).
    /// </summary>
    public class LoginStatus
    {
        public int status { get; set; }
        public string session { get; set; }
        public string name { get; set; }
        public string id { get; set; }
        public string number { get; set; }
        public string type { get; set; }
        public string version { get; set; }
        public string url { get; set; }
        public List<App> apps { get; set; }
        public Settings settings { get; set; }
        public string image { get; set; }
        public string thumbnail { get; set; }
        public string imagedatetime { get; set; }
        public string required { get; set; }
        public string function { get; set; }
        public string availability { get; set; }
        public string network { get; set; }
        public string networkname { get; set; }
        public string networkdescription { get; set; }
        public string networklogo { get; set; }
        public string features { get; set; }
        public string @protected { get; set; }
        public List<Network> networks { get; set; }
        public string dialogue { get; set; }
        public string dialoguemember { get; set; }
        public string dialoguecommunity { get; set; }
        public string notify { get; set; }
        public string notifyport { get; set; }
        public string connect { get; set; }
        public string connectport { get; set; }
        public string update { get; set; }
    }

    /// <summary>
    /// Reply of newaccount (self or auto sign-up); an auto account comes with its password.
    /// </summary>
    public class SignUpMessage : LoginStatus
    {
        public string password { get; set; }
    }

    /// <summary>
    /// An app of the account (login reply "apps").
    /// </summary>
    [Serializable]
    public class App
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// The account's settings of the login reply ("settings").
    /// </summary>
    [Serializable]
    public class Settings
    {
    }

    /// <summary>
    /// A network of the account (login reply "networks").
    /// </summary>
    [Serializable]
    public class Network
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
