/*
 * Declares property-only data classes whose lowercase property names mirror the fields of a
 * status-and-list payload. ClsMemberParsing pairs a status, messages text and a volume with a list
 * of ClsMemberData id/name entries. ConversationMembersParsingData carries conversation metadata
 * together with member and message lists, and the classes hold no behavior.
 */
using System.Collections.Generic;
using DialogueLibrary.Logic;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Web.Script.Serialization;
using System.Windows;
using Json = System.Web.Script.Serialization.JavaScriptSerializer;

namespace DialogueLibrary.ConversationMembers
{
    class ClsMemberData
    {

        public string id { get; set; }
        public string name { get; set; }
       
    }

    class ClsMemberParsing
    {
        public int status { get; set; }
        public string messages { get; set; }
        public int volume { get; set; }
        public List<ClsMemberData> list { get; set; }
    }

    public class ConversationMembersParsingData
    {

        public int status { get; set; }
        public string messages { get; set; }
        public string community { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string author { get; set; }
        /// <summary>
        /// Created and updated times are kept as raw strings and are never parsed here.
        /// </summary>
        public string created { get; set; }

        public string updated { get; set; }

        public string datastatus { get; set; }

        public List<ConversationMemberData> members { get; set; }
        public List<NewMessageDetails1> list { get; set; }
    
    }
}
