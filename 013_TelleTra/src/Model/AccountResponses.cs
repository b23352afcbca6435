using System;
using System.Collections.Generic;

namespace TelleTra.Model
{
    /// <summary>
    /// Reply of account.
    /// </summary>
    public class BasicAccountDetails
    {
        public int status { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string mobile { get; set; }
        public string gender { get; set; }
        public string born { get; set; }
        public DateTime? borndt { get; set; }
        public string country { get; set; }
        public string countryname { get; set; }
        public string language { get; set; }
        public string languagename { get; set; }
        public string description { get; set; }
        public string image { get; set; }
        public string thumbnail { get; set; }
        public string imagedatetime { get; set; }
    }

    /// <summary>
    /// Reply of countries: id to name.
    /// </summary>
    public class CountriesResponse
    {
        public int status { get; set; }
        public Dictionary<string, string> countries { get; set; }
    }

    /// <summary>
    /// Reply of countries as a list.
    /// </summary>
    public class CountriesResponse1
    {
        public int status { get; set; }
        public List<IdName> countries { get; set; }
    }

    public class IdName
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Reply of languages (new style: lists).
    /// </summary>
    public class NewLanguageResponse
    {
        public int status { get; set; }
        public List<ListData> list { get; set; }
        public List<LanguageData> languages { get; set; }
    }

    public class ListData
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    public class LanguageData
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Reply of accountavatars.
    /// </summary>
    public class AvatarResponse
    {
        public int status { get; set; }
        public List<Avatar> list { get; set; }
    }

    public class Avatar
    {
        public string id { get; set; }
        public string image { get; set; }
        public string updated { get; set; }
    }
}
