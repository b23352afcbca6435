/*
 * Describes one queued API request, with its id, optional key, API name, post parameters and retry
 * and progress flags, and the event args that hand a request and its server response to
 * subscribers.
 */
using System;
using System.Collections.Generic;
namespace AssistantLib.Data
{
    public class AssistantData
    {

        public AssistantData(string strId , string strName , string strAPIName ,
            Dictionary<string,string> dicParameters , Dictionary<string , string> dicNonParameters , string strKey = "")
        {
            // Starts true; clearing it makes ProcessQueue drop the item without posting or raising
            // a result.
            this.needToSendResult = true;
            this.id = strId;
            this.name = strName;
            this.apiName = strAPIName;
            this.parameters = dicParameters;
            // A null dictionary is swapped for an empty one because building post data reads its
            // Keys.
            if (this.parameters == null)
                this.parameters = new Dictionary<string, string>();
            this.nonParameters = dicNonParameters;
            this.key = strKey;
        }
        public string id
        {
            get; set;
        }
        public string key
        {
            get;
            set;
        }
        public string name
        {
            get; set;
        }
        public string apiName
        {
            get; set;
        }
        /// <summary>
        /// Raised before each post; once it passes the maximum attempt count, the item is dequeued
        /// unposted.
        /// </summary>
        public int intAttempt
        {
            get; set;
        }
        /// <summary>
        /// Set while a post is in flight; AddAPIInAssitant never removes such items.
        /// </summary>
        public bool isProgressing
        {
            get; set;
        }
        public bool needToSendResult
        {
            get;set;
        }
        public List<String> lstOtherRemovableAPIs
        {
            get; set;
        }
        public Dictionary<string, string> parameters
        {
            get; set;
        }
        public Dictionary<string, string> nonParameters
        {
            get; set;
        }
    }
    public class AssistantQResultArgs : EventArgs
    {
        public string strResult
        {
            get; set;
        }
        public AssistantData obAssistantData
        {
            get; set;
        }
        public bool IsVerify
        {
            get; set;
        }
    }
}
