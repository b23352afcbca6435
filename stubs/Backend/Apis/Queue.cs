// APIs the write queue (007 GalveLio) posts beside the generic record APIs: "verify" (has the add / edit with
// this verify id been applied, and its id) and the AI chat call, which posts to the bare base URL:
// a plain stand-in answer in the chat-completions shape (no language model). newfile is in Apis/Documents.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Backend
{
    public partial class BackendServer
    {
        void RegisterQueue()
        {
            Api("verify", r =>
            {
                string strId;
                lock (objLock)
                {
                    if (!dicVerify.TryGetValue(r.Get("verify"), out strId))
                        return Fail("notapplied");
                }
                return Ok("id", strId, "type", r.Get("type"), "action", r.Get("action"));
            });

            Api("", r =>
            {
                string strTopic = "", strQuestion = "";
                try
                {
                    Dictionary<string, object> dicChat = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(System.Text.Encoding.UTF8.GetString(r.arrBody).TrimStart('\uFEFF'));
                    foreach (Dictionary<string, object> dicMessage in ((System.Collections.ArrayList)dicChat["messages"]).Cast<Dictionary<string, object>>())
                    {
                        if (Convert.ToString(dicMessage["role"]) == "system")
                            strTopic = Convert.ToString(dicMessage["content"]);
                        else
                            strQuestion = Convert.ToString(dicMessage["content"]);
                    }
                }
                catch (Exception)
                {
                    return new Dictionary<string, object>() { { "error", new Dictionary<string, object>() { { "message", "invalid request" }, { "type", "invalid_request_error" } } } };
                }
                string strAnswer = "This is the stand-in assistant (no language model here). " + strTopic + " You asked: " + strQuestion;
                return new Dictionary<string, object>()
                {
                    { "id", "chatcmpl-" + NewId() }, { "object", "chat.completion" }, { "created", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds },
                    { "model", "gpt-3.5-turbo" },
                    { "choices", new List<object>() { new Dictionary<string, object>() { { "index", 0 }, { "message", new Dictionary<string, object>() { { "role", "assistant" }, { "content", strAnswer } } }, { "finish_reason", "stop" } } } }
                };
            }, true);
        }
    }
}
