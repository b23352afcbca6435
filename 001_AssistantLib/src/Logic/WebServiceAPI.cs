using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

/// <summary>
/// Assistance lib namspace which contains assistance related classes
/// </summary>
namespace AssistantLib.Logic
{
    /// <summary>
    /// Web service API class 
    /// It contains methods to request , manage server data 
    /// </summary>
    class WebServiceAPI
    {
        #region "event declarations" 
        /// <summary>
        /// event to report progress to caller
        /// </summary>
        public event EventHandler evtProgress;
        #endregion
        #region "public methods" 

        /// <summary>
        /// method to get data from server using API name and session id ,
        /// it used http web request to get data from server using post method of http web request
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="strAPI"></param>
        /// <param name="strSessionId"></param>
        /// <param name="strArrPostData"></param>
        /// <returns></returns>
        public string GetPost(string strUrl,string strAPI="" , string strSessionId="" ,
            params string[] strArrPostData)
        {
            try
            {
                string strRC = string.Empty;
                string postData = string.Empty;
                // For passing UTF-8 characters and avoid ?
                System.Text.Encoding objEncoder = new System.Text.UTF8Encoding(true, true);
                // Arguments are name/value pairs, so an odd count is rejected. The catch below
                // turns that into an empty return.
                if (strArrPostData.Length % 2 != 0)
                {
                    throw (new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc"));
                }
                for (int intIndex = 0; intIndex < strArrPostData.Length; intIndex += 2)
                {
                    // No encoding is done here; names and values enter the body exactly as passed.
                    postData += String.Format("&{0}={1}", strArrPostData[intIndex], strArrPostData[intIndex + 1]);
                }
                // Each pair adds a leading "&", and dropping the first one gives "id=5&q=x" for
                // ["id","5","q","x"]. With no pairs the body stays empty.
                if (postData.Length > 0)
                    postData = postData.Remove(0, 1);

                // GetBytes adds no byte-order mark. The encoder throws on invalid surrogates,
                // which ends the call with an empty string.
                byte[] postBytes = objEncoder.GetBytes(postData);

                // Empty parts are skipped. Base "B", API "a" and session "s" give "B/a/s/?";
                // without a session it is "B/a/?".
                strUrl += ((strAPI != null && strAPI.Length > 0) ? ("/" + strAPI) : "") +
                    ((strSessionId != null && strSessionId.Length > 0) ? ("/" + strSessionId) : "") + "/?";

                System.Net.WebRequest request = System.Net.WebRequest.Create(strUrl);

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // This is the byte count, not the character count, so multi-byte characters are
                // sized correctly.
                request.ContentLength = postBytes.Length;
                request.Timeout = AssistantLogic.GetTimeoutValue();

                System.IO.Stream requestStream = request.GetRequestStream();
                requestStream.WriteTimeout = AssistantLogic.GetTimeoutValue();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();

                System.Net.WebResponse response = request.GetResponse();

                requestStream = response.GetResponseStream();
                System.IO.StreamReader sr = new System.IO.StreamReader(requestStream);
                strRC = sr.ReadToEnd();
                int intBytes = strRC.Length;
                sr.Close();
                // The untrimmed body is returned only if its trimmed form looks like a JSON object
                // or array. Anything else becomes empty, which AssistantLogic retries.
                strRC = IsJson(strRC) ? strRC : "";
                return strRC;
            }
            catch (Exception ex)
            {
                // Handle exeptions
                Console.WriteLine(ex.StackTrace);
                // Every failure, including timeouts and HTTP error statuses, comes back as an
                // empty string instead of an exception.
                return string.Empty;
            }
        }
        /// <summary>
        /// method to make url including all post data
        /// </summary>
        /// <param name="strUrl">base url</param>
        /// <param name="strAPI"> api name such as challenge or player_info etc in seesion id</param>
        /// <param name="strSessionId"> variable to store session id</param>
        /// <param name="strArrPostData">post data like id=xxxx,online=1 etc</param>
        /// <returns></returns>
        public string GetURL(string strUrl, string strAPI = "", string strSessionId = "",
            params string[] strArrPostData)
        {

            try
            {
                string postData = string.Empty;

                System.Text.ASCIIEncoding objEncoder = new System.Text.ASCIIEncoding();
                if (strArrPostData.Length % 2 != 0)
                {
                    throw (new Exception("Parameters must be even , \"Parameter\" , \"value\" , ... etc"));
                }
                for (int intIndex = 0; intIndex < strArrPostData.Length; intIndex += 2)
                {
                    postData += String.Format("&{0}={1}", strArrPostData[intIndex], strArrPostData[intIndex + 1]);
                }
                if (postData.Length > 0)
                    postData = postData.Remove(0, 1);

                strUrl += ((strAPI != null && strAPI.Length > 0) ? ("/" + strAPI) : "") +
                    ((strSessionId != null && strSessionId.Length > 0) ? ("/" + strSessionId) : "") + "/?";

                // The same path format as GetPost, with the pairs appended as the query. Unlike
                // GetPost, errors are rethrown here.
                return (strUrl + postData);
            }
            catch (Exception ex)
            {
                // Handle exeptions
                throw (ex);
            }
        }
        /// <summary>
        /// Method  get input string and return json decoded dictionary
        /// </summary>
        /// <param name="strResult"> string to be parse in json</param>
        /// <returns></returns>
        public Dictionary<string, object> GetServiceResponse(string strResult)
        {
            try
            {
                JavaScriptSerializer objSerializer = new JavaScriptSerializer();
                // Raised to int.MaxValue so large responses are not rejected by the default length
                // limit.
                objSerializer.MaxJsonLength = int.MaxValue;
                Dictionary<string, object> objResult = objSerializer.Deserialize<Dictionary<string, object>>(strResult);

                return objResult;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        /// <summary>
        /// Method  get input string and return json decoded object
        /// </summary>
        /// <param name="strResult"> string to be parse in json</param>
        /// <param name="t">type of base object</param>
        /// <returns></returns>
        public object GetServiceResponse(string strResult, Type t)
        {
            try
            {
                JavaScriptSerializer objSerializer = new JavaScriptSerializer();
                objSerializer.MaxJsonLength = int.MaxValue;
                object objResult = objSerializer.Deserialize(strResult, t);
                return objResult;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        #endregion
        #region "private method" 
        /// <summary>
        /// Method to check a string is a json string or not
        /// </summary>
        /// <param name="input">string to be check for json value</param>
        /// <returns></returns>
        private bool IsJson(string input)
        {
            // This is a shape check only. "{x}" passes even though it is not valid JSON, and an
            // empty or blank body fails.
            input = input.Trim();
            return input.StartsWith("{") && input.EndsWith("}")           //For object
                || input.StartsWith("[") && input.EndsWith("]");
        }
        #endregion
    }
}
