// Stand-in APIs of accounts, sessions and texts (013 TelleTra's ClsStartUpLogic, TextsLibrary, AccountsLogic, AboutLogic,
// UpdateVersion): ping, session, login, newaccount (self / auto / after an OTP), newpassword, verifypassword, accountotp,
// accountconfirm, verifyaccount, languages, textgroups, texts, countries, account, logout, editpassword, editpin,
// verifypin, editprotected, verifypasscode, editpasscode, editaccount, closeaccount, accountavatars, editaccountimage,
// about; and the files they point at: avatar/<id>, accountimage/<file>, installer/<name>.
// OTPs are not mailed: they are printed and kept in dicOtps. The login reply names this machine for the notification
// manager (notify/notifyport) and the connection manager (connect/connectport).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Backend
{
    public partial class BackendServer
    {
        #region Settings of the stand-in

        public string strNotifyIP = "127.0.0.1";
        public int intNotifyPort = 8091;
        public string strConnectIP = "127.0.0.1";
        public int intConnectPort = 8092;
        /// <summary>The newest version of the program (login "version"; 0 = none).</summary>
        public string strNewestVersion = "0";
        /// <summary>The session timeout (ms) the session API answers.</summary>
        public int intSessionTimeout = 10000;
        /// <summary>Open OTPs: ref (email) to code.</summary>
        public readonly Dictionary<string, string> dicOtps = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> dicLanguages = new Dictionary<string, string>() { { "en", "English" }, { "de", "Deutsch" } };
        public string strDefaultLanguage = "en";
        public readonly Dictionary<string, string> dicCountries = new Dictionary<string, string>() { { "de", "Germany" }, { "in", "India" }, { "uk", "United Kingdom" } };
        /// <summary>Texts: group to language to key to text.</summary>
        public readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> dicTexts = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>()
        {
            { "login", new Dictionary<string, Dictionary<string, string>>() {
                { "en", new Dictionary<string, string>() { { "logintitle", "Sign in" }, { "signuptitle", "Sign up" }, { "passwordtitle", "Password" } } },
                { "de", new Dictionary<string, string>() { { "logintitle", "Anmelden" }, { "signuptitle", "Registrieren" }, { "passwordtitle", "Passwort" } } } } },
            { "months", new Dictionary<string, Dictionary<string, string>>() {
                { "en", new[] { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" }.ToDictionary(m => m + "title", m => char.ToUpper(m[0]) + m.Substring(1)) } } },
            // keys the screens read by index without a default (Tasks1/TasksListUC, SolreVex FileSelector)
            { "tasks", new Dictionary<string, Dictionary<string, string>>() {
                { "en", new Dictionary<string, string>() { { "viewtitle", "View" } } } } },
            { "files", new Dictionary<string, Dictionary<string, string>>() {
                { "en", new Dictionary<string, string>() { { "confirmdeletealert", "Delete the selected item?" } } } } },
            // keys the message library reads (003 DialogueLibrary's GetText; "viewtitle" is in "tasks")
            { "messages", new Dictionary<string, Dictionary<string, string>>() {
                { "en", new Dictionary<string, string>() {
                    { "intitle", "In" }, { "outtitle", "Out" }, { "alltitle", "All" }, { "all", "All" }, { "archivetitle", "Archive" },
                    { "attachments", "Attachments" }, { "drafts", "Drafts" }, { "drafttitle", "Draft" }, { "loadingmessagesmessage", "Loading messages" },
                    { "messageinstructions", "Click a message for its actions." }, { "searchtitle", "Search" }, { "toptitle", "To the top" },
                    { "communitiespagetitle", "Communities" }, { "conversationstitle", "Conversations" }, { "messageactionstitle", "Actions" },
                    { "replytitle", "Reply" }, { "forwardtitle", "Forward" }, { "deletetitle", "Delete" }, { "usetexttitle", "Use text" },
                    { "sendfiletitle", "Send file" }, { "savefiletitle", "Save file" }, { "copytexttitle", "Copy text" },
                    { "deletemessagealert", "Delete this message?" }, { "yestitle", "Yes" }, { "notitle", "No" }, { "oktitle", "OK" },
                    { "canceltitle", "Cancel" }, { "submit", "Submit" }, { "complete", "Complete" }, { "nametitle", "Name" },
                    { "messageformtextalert", "Enter a message." }, { "messageformpersonalert", "Choose a person, a group or everyone." },
                    { "messageformpersondetail", "Person" }, { "messageformgroupdetail", "Group" }, { "messageformeveryonedetail", "Everyone" },
                    { "messageformsubmitdetail", "Send" }, { "messageformfiledetail", "Choose the file" }, { "sendcommunitytitle", "Community" },
                    { "memberslowalert", "No one to send to." }, { "archivenofilealert", "The file is not here. Click to choose it." },
                    { "selectperson", "Person" }, { "selectgroup", "Group" }, { "selectcommunity", "Select a community" }, { "everyone", "Everyone" },
                    { "link", "Link" }, { "members", "members" }, { "viewfiletitle", "View file" }, { "downloadfiletitle", "Download file" },
                    { "audiomessagetext", "Record an audio message" }, { "logodetail", "Dialogue" }, { "error", "The action failed." },
                    { "noarchive", "No archived messages yet." }, { "sharearchivetitle", "Share archived messages" },
                    { "sharearchivealert", "The archive could not be shared." } } } } }
        };
        public readonly List<string> lstAvatars = new List<string>() { "1", "2", "3" };

        // a 32x32 grey PNG: the avatars and the default account image
        private static readonly byte[] arrBlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAJ0lEQVR42u3NMQ0AAAwDoPpXUalVsWMJGCA9FoFAIBAIBAKBQPAlGLZGgGoXs1TMAAAAAElFTkSuQmCC");

        #endregion

        void RegisterAccounts()
        {
            Api("ping", r => Ok(), true);
            Api("session", r => Ok("timeout", intSessionTimeout.ToString(), "check", "1"));
            Api("login", r =>
            {
                Account obAccount = FindAccount(r.Get("ref"));
                if (obAccount == null || obAccount.dicFields["password"] != r.Get("password") || obAccount.dicFields["status"] == "closed")
                    return Fail("wronglogin");
                return LoginReply(obAccount);
            }, true);
            Api("verifyaccount", r => Ok("datastatus", FindAccount(r.Get("ref")) != null ? "1" : "0"), true);
            Api("verifypassword", r =>
            {
                Account obAccount = FindAccount(r.Get("ref"));
                return obAccount != null && obAccount.dicFields["password"] == r.Get("password") ? Ok() : Fail("wrongpassword");
            }, true);
            Api("accountotp", r => NewOtp(r.Get("ref")), true);
            Api("accountconfirm", r => CheckOtp(r.Get("ref"), r.Get("otp"), false) ? Ok() : Fail("wrongotp"), true);
            Api("newaccount", r =>
            {
                string strRef = r.Get("ref");
                if (r.Get("type") == "auto")
                    return LoginReply(NewAccount("", "Guest", Guid.NewGuid().ToString("N").Substring(0, 10), r), "password");
                if (FindAccount(strRef) != null)
                    return Fail("exists");
                if (r.Get("otp").Length > 0)
                {
                    if (r.Get("password1") != r.Get("password2") || !CheckOtp(strRef, r.Get("otp"), true))
                        return Fail("wrongotp");
                    return LoginReply(NewAccount(strRef, strRef, r.Get("password1"), r));
                }
                return LoginReply(NewAccount(strRef, r.Get("name"), r.Get("password"), r));
            }, true);
            // without otp: sends an OTP to the account's email; with otp: sets the new password and signs in
            Api("newpassword", r =>
            {
                Account obAccount = FindAccount(r.Get("ref"));
                if (obAccount == null)
                    return Fail("noaccount");
                if (r.Get("otp").Length == 0)
                    return NewOtp(r.Get("ref"));
                if (r.Get("password1").Length == 0 || r.Get("password1") != r.Get("password2") || !CheckOtp(r.Get("ref"), r.Get("otp"), true))
                    return Fail("wrongotp");
                lock (objLock)
                    obAccount.dicFields["password"] = r.Get("password1");
                return LoginReply(obAccount);
            }, true);

            Api("languages", r => Ok("default", strDefaultLanguage, "list", dicLanguages), true);
            Api("textgroups", r => Ok("list", dicTexts.Keys.ToDictionary(g => g, g => g)), true);
            Api("texts", r =>
            {
                Dictionary<string, string> dicOut = new Dictionary<string, string>();
                foreach (string strGroup in r.Get("ref").Split(','))
                {
                    Dictionary<string, Dictionary<string, string>> dicGroup;
                    Dictionary<string, string> dicLanguage;
                    if (dicTexts.TryGetValue(strGroup, out dicGroup) && (dicGroup.TryGetValue(r.Get("la"), out dicLanguage) || dicGroup.TryGetValue(strDefaultLanguage, out dicLanguage)))
                        foreach (KeyValuePair<string, string> obText in dicLanguage)
                            dicOut[obText.Key] = obText.Value;
                }
                return Ok("texts", dicOut);
            }, true);
            Api("countries", r => Ok("countries", dicCountries), true);
            Api("about", r => Ok("name", "Backend stand-in", "version", strNewestVersion, "company", "", "copyright", ""), true);

            Api("account", r =>
            {
                lock (objLock)
                {
                    Dictionary<string, object> dicReply = Ok("id", r.obAccount.strId);
                    foreach (KeyValuePair<string, string> obField in r.obAccount.dicFields.Where(f => !arrSecretFields.Contains(f.Key)))
                        dicReply[obField.Key] = obField.Value;
                    string strName;
                    dicReply["countryname"] = dicCountries.TryGetValue(r.obAccount.dicFields["country"], out strName) ? strName : "";
                    dicReply["languagename"] = dicLanguages.TryGetValue(r.obAccount.dicFields["language"], out strName) ? strName : "";
                    return dicReply;
                }
            });
            Api("logout", r =>
            {
                lock (objLock)
                    dicSessions.Remove(r.strSession);
                return Ok();
            });
            Api("editpassword", r => EditSecret(r, "password", "password1", "password2", r.Get("signout") == "yes"));
            Api("editpin", r => EditSecret(r, "pin", "pin1", "pin2", false));
            Api("editpasscode", r => EditSecret(r, "passcode", "passcode1", "passcode2", false));
            Api("verifypin", r => r.obAccount.dicFields["pin"].Length > 0 && r.obAccount.dicFields["pin"] == r.Get("pin") ? Ok() : Fail("wrongpin"));
            Api("verifypasscode", r => r.obAccount.dicFields["passcode"].Length > 0 && r.obAccount.dicFields["passcode"] == r.Get("passcode") ? Ok() : Fail("wrongpasscode"));
            Api("editprotected", r =>
            {
                if (r.obAccount.dicFields["password"] != r.Get("password") || r.obAccount.dicFields["passcode"] != r.Get("passcode"))
                    return Fail("wrongpassword");
                lock (objLock)
                    r.obAccount.dicFields["protected"] = r.Get("features");
                return Ok();
            });
            Api("editaccount", r =>
            {
                lock (objLock)
                {
                    foreach (string strKey in new[] { "name", "email", "mobile", "born", "country", "language", "description", "gender", "dialogue", "dialoguemember" })
                        if (r.dicFields.ContainsKey(strKey))
                            r.obAccount.dicFields[strKey] = r.Get(strKey);
                }
                return Ok();
            });
            Api("closeaccount", r =>
            {
                if (r.obAccount.dicFields["password"] != r.Get("password"))
                    return Fail("wrongpassword");
                lock (objLock)
                {
                    r.obAccount.dicFields["status"] = "closed";
                    r.obAccount.dicFields["closenote"] = r.Get("note");
                    EndSessions(r.obAccount, null);
                }
                return Ok();
            });
            Api("accountavatars", r => Ok("list", lstAvatars.Select(a => new Dictionary<string, string>() { { "id", a }, { "image", strBaseURL + "/avatar/" + a }, { "updated", "1" } }).ToList()));
            Api("editaccountimage", r =>
            {
                string strImage;
                if (r.Get("type") == "avatar")
                {
                    if (!lstAvatars.Contains(r.Get("ref")))
                        return Fail("noavatar");
                    strImage = strBaseURL + "/avatar/" + r.Get("ref");
                }
                else
                {
                    if (r.lstFiles.Count == 0)
                        return Fail("nofile");
                    string strSaved = r.obAccount.strId + "_" + NewId() + Path.GetExtension(r.lstFiles[0].strFileName);
                    File.WriteAllBytes(Path.Combine(strFilesFolder, strSaved), r.lstFiles[0].arrData);
                    strImage = strBaseURL + "/accountimage/" + strSaved;
                }
                lock (objLock)
                {
                    r.obAccount.dicFields["image"] = r.obAccount.dicFields["thumbnail"] = strImage;
                    r.obAccount.dicFields["imagedatetime"] = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    return Ok("image", strImage, "thumbnail", strImage, "imagedatetime", r.obAccount.dicFields["imagedatetime"]);
                }
            });

            // files: /avatar/<id>, /accountimage/<file>, /installer/<name> (the second path part comes as the session)
            Api("avatar", r => arrBlankPng, true);
            Api("accountimage", r =>
            {
                string strPath = Path.Combine(strFilesFolder, Path.GetFileName(r.strSession));
                return File.Exists(strPath) ? (object)new FileReply() { strPath = strPath } : arrBlankPng;
            }, true);
            Api("installer", r => Encoding.UTF8.GetBytes("Backend stand-in: no installer of " + Path.GetFileName(r.strSession) + " version " + strNewestVersion), true);
        }

        #region Helpers

        private static readonly string[] arrSecretFields = { "password", "pin", "passcode", "status", "closenote" };

        /// <summary>The account whose email, id or number is strRef.</summary>
        public Account FindAccount(string strRef)
        {
            lock (objLock)
                return strRef.Length == 0 ? null : dicAccounts.Values.FirstOrDefault(a => a.strId == strRef || string.Equals(a.dicFields["email"], strRef, StringComparison.OrdinalIgnoreCase));
        }

        public Account NewAccount(string strEmail, string strName, string strPassword, Request obRequest)
        {
            Account obAccount = new Account() { strId = NewId() };
            foreach (string strKey in new[] { "mobile", "born", "description", "pin", "passcode", "protected", "dialogue", "dialoguemember", "image", "thumbnail", "imagedatetime" })
                obAccount.dicFields[strKey] = "";
            obAccount.dicFields["email"] = strEmail;
            obAccount.dicFields["name"] = strName;
            obAccount.dicFields["password"] = strPassword;
            obAccount.dicFields["gender"] = obRequest.Get("gender", "none");
            obAccount.dicFields["country"] = obRequest.Get("country", "none");
            obAccount.dicFields["language"] = obRequest.Get("language", strDefaultLanguage);
            obAccount.dicFields["status"] = "active";
            lock (objLock)
                dicAccounts[obAccount.strId] = obAccount;
            return obAccount;
        }

        /// <summary>A new session of the account and the login reply (LoginStatus / SignUpMessage).</summary>
        private Dictionary<string, object> LoginReply(Account obAccount, params string[] arrExtra)
        {
            string strSession = Guid.NewGuid().ToString("N");
            lock (objLock)
            {
                dicSessions[strSession] = obAccount.strId;
                Dictionary<string, object> dicReply = Ok("session", strSession, "id", obAccount.strId, "number", obAccount.strId, "name", obAccount.dicFields["name"],
                    "type", "member", "version", strNewestVersion, "url", strBaseURL + "/installer/", "apps", new List<object>(), "settings", new Dictionary<string, object>(),
                    "image", obAccount.dicFields["image"], "thumbnail", obAccount.dicFields["thumbnail"], "imagedatetime", obAccount.dicFields["imagedatetime"],
                    "protected", obAccount.dicFields["protected"], "features", obAccount.dicFields["protected"], "networks", new List<object>(),
                    "dialogue", obAccount.dicFields["dialogue"], "dialoguemember", obAccount.dicFields["dialoguemember"],
                    "notify", strNotifyIP, "notifyport", intNotifyPort.ToString(), "connect", strConnectIP, "connectport", intConnectPort.ToString());
                foreach (string strKey in arrExtra)
                    dicReply[strKey] = obAccount.dicFields[strKey];
                return dicReply;
            }
        }

        private Dictionary<string, object> NewOtp(string strRef)
        {
            if (strRef.Length == 0)
                return Fail("noref");
            string strOtp = new Random().Next(100000, 999999).ToString();
            lock (objLock)
                dicOtps[strRef] = strOtp;
            Console.WriteLine("OTP for " + strRef + ": " + strOtp);
            return Ok();
        }

        private bool CheckOtp(string strRef, string strOtp, bool blUse)
        {
            lock (objLock)
            {
                string strKept;
                bool blOk = strOtp.Length > 0 && dicOtps.TryGetValue(strRef, out strKept) && strKept == strOtp;
                if (blOk && blUse)
                    dicOtps.Remove(strRef);
                return blOk;
            }
        }

        /// <summary>Changes password / pin / passcode after checking the password; blSignOut ends the account's sessions.</summary>
        private Dictionary<string, object> EditSecret(Request obRequest, string strField, string strNew1, string strNew2, bool blSignOut)
        {
            if (obRequest.obAccount.dicFields["password"] != obRequest.Get("password"))
                return Fail("wrongpassword");
            if (obRequest.Get(strNew1).Length == 0 || obRequest.Get(strNew1) != obRequest.Get(strNew2))
                return Fail("mismatch");
            lock (objLock)
            {
                obRequest.obAccount.dicFields[strField] = obRequest.Get(strNew1);
                if (blSignOut)
                    EndSessions(obRequest.obAccount, null);
            }
            return Ok();
        }

        private void EndSessions(Account obAccount, string strKeep)
        {
            foreach (string strSession in dicSessions.Where(s => s.Value == obAccount.strId && s.Key != strKeep).Select(s => s.Key).ToList())
                dicSessions.Remove(strSession);
        }

        #endregion
    }
}
