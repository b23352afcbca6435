/*
 * Runs the client's startup sequence and its account calls against a web API, and reports results
 * to the UI through events. UpdateAppData must run first: it fills the static CytazaStaticData
 * store that the other methods read. StartUpProcess then builds the ProgramData folders, checks
 * connectivity, loads text labels and decides whether to show the splash.
 * AfterSplashStartUpProcess starts the connectivity poller and either restores a saved session or
 * asks for verification. Successful logins from several paths end in LoginAndLoadHome, which fills
 * the session, saves settings and credentials, sets the login flag that stops polling and raises
 * evtShowHomeScreen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Script.Serialization;
using TelleTra.Logic;
using TelleTra.Model;

namespace TelleTra
{
    /// <summary>
    /// Events are raised from whichever thread runs the step, often a background thread, so
    /// handlers that touch UI controls need to dispatch to the UI thread themselves.
    /// </summary>
    public class ClsStartUpLogic
    {
        /// <summary>
        /// Sender is the boxed internet value, 0 offline or 1 online. Args are EventArgs.Empty for
        /// the single check made in StartUpProcess and null for checks from the polling thread, so
        /// a handler can tell the two apart. It is raised only when the value changes.
        /// </summary>
        public event EventHandler evtUpdateInternetUI;
        /// <summary>
        /// Sender is a boxed bool: true to show the splash, false to hide it or to go on when no
        /// splash is due.
        /// </summary>
        public event EventHandler evtShowSplashScreen;
        /// <summary>
        /// Sender is the email or reference that was tried.
        /// </summary>
        public event EventHandler evtShowLoginScreen;
        /// <summary>
        /// Sender is the current internet value from CommonFunction.
        /// </summary>
        public event EventHandler evtShowVerifyScreen;
        public event EventHandler evtShowProgress;
        /// <summary>
        /// Sender names the screen whose progress should close. It is "login" for loginInThread and
        /// AutoSighUp, the page or UI name for OTP and password calls, null for SignUpFun, or
        /// whatever HideProgress is given.
        /// </summary>
        public event EventHandler evtHideProgress;
        /// <summary>
        /// Raised with sender 1 when a sign-up succeeds but the server returns no session.
        /// </summary>
        public event EventHandler evtShowActiveAcc;
        /// <summary>
        /// Sender is the reference the new-password request was made for.
        /// </summary>
        public event EventHandler evtSentOTP;

        /// <summary>
        /// Args carry a retry message while loginInThread waits before its next attempt; the sender
        /// is null.
        /// </summary>
        public event EventHandler<string> evtUpdateProgressMsg;
        /// <summary>
        /// Sender is the parsed verifyaccount reply with an added email entry; args are its
        /// datastatus value or an empty string.
        /// </summary>
        public event EventHandler<string> evtVerifyAccount;
        /// <summary>
        /// Sender is true after a full login through LoginAndLoadHome, false when a stored session
        /// is reused, and null from GotoHome. Args name the caller, for example "session", "login",
        /// "SignUp", "autosignup" or a page name.
        /// </summary>
        public event EventHandler<string> evtShowHomeScreen;
        /// <summary>
        /// Sender is the reference; args are the UI name that asked for the OTP.
        /// </summary>
        public event EventHandler<string> evtResentOTP;
        /// <summary>
        /// Sender is a boxed int code whose meaning depends on the raising method. In
        /// loginInThread, 1 means rejected, 2 an unreadable reply and 3 an empty reply. Args are a
        /// page name or null.
        /// </summary>
        public event EventHandler<string> evtShowError;
        public event EventHandler<String> evtCreatedPasword;
        /// <summary>
        /// Sender is the reference; args hold the ref, otp, type and pagename that the server
        /// accepted.
        /// </summary>
        public event EventHandler<Dictionary<string, string>> evtVerifiedOTP;

        /// <summary>
        /// Windows API that reports whether the system has any network connection. The description
        /// flags it writes out are passed back through the out parameter, and the reserved argument
        /// is passed as 0.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int intDescription, int intReservedValue);
        /// <summary>
        /// Singleton from CommonFunction.GetInstance, first set in StartUpProcess. Methods that use
        /// it before then hit a null reference, which their catch blocks only print.
        /// </summary>
        CommonFunction obCommonFun;
        /// <summary>
        /// Result of GetVersionChanged. A changed or missing version file forces the splash.
        /// </summary>
        private bool blVersionChange = false;
        /// <summary>
        /// Set by GetVersionChanged only on an upgrade to one specific version string.
        /// LoginAndLoadHome then overwrites the saved colour values.
        /// </summary>
        private bool isNeedTosetAppColor = false;
        /// <summary>
        /// Stays 0 while startup is undecided, and the polling loop in checkInternet runs only
        /// while it is 0. Every path that raises evtShowHomeScreen sets it to 1 first, except
        /// GotoHome.
        /// </summary>
        int login = 0;
        /// <summary>
        /// Passed to LoginAndLoadHome as the checkbox state. It takes effect only when
        /// blConditaionAllwaysActive is true.
        /// </summary>
        public bool blAlwaysActiveCheckBox = false;
        /// <summary>
        /// When true, LoginAndLoadHome rewrites the saved login option from blAlwaysActiveCheckBox.
        /// The automatic re-login in onFirstSessionCheck clears both flags so the saved option
        /// stays as it was.
        /// </summary>
        public bool blConditaionAllwaysActive = false;
        /// <summary>
        /// When true, LoginAndLoadHome also stores the email in the session status; otherwise any
        /// earlier email is kept.
        /// </summary>
        public bool needToUpdateEmail = false;
        /// <summary>
        /// When true, LoginAndLoadHome stores credentials after every login, whatever the login
        /// option is.
        /// </summary>
        public bool canSaveCred = false;
        /// <summary>
        /// Created in StartUpProcess but started only in AfterSplashStartUpProcess. A Thread can be
        /// started once, so a second AfterSplashStartUpProcess call throws at its Start call.
        /// </summary>
        Thread tdInternet;
        /// <summary>
        /// True only when CommonFunction.AspectRatio returns exactly "16:9" for the size passed to
        /// StartUpProcess.
        /// </summary>
        public bool blAspect169;
        /// <summary>
        /// Read by the splash thread after its 500 ms pause. It is true on a version change or on
        /// the first start of a calendar day.
        /// </summary>
        bool blDisplaySplash;
        // a login the server does not answer is tried again this often, this far apart (ms), then the login screen shows
        public int intMaxLoginRetry = 3;
        /// <summary>
        /// With these defaults, a failing login makes a first attempt and then up to three more,
        /// each preceded by 2000 ms, so there are about 6 seconds of waiting before
        /// evtShowLoginScreen.
        /// </summary>
        public int intLoginRetryDelay = 2000;

        /// <summary>
        /// Copies the host's configuration into CytazaStaticData. It must run before
        /// StartUpProcess, which builds paths from the app name and relies on the version and base
        /// URLs set here. An exception is printed and the values after it stay unset.
        /// </summary>
        public void UpdateAppData(
            bool canSaveCred,
            bool needToUpdateEmail,
            bool needEnableSSL,
            string strAppVersion,
            string strAppVersionDate,
            string strCompanyName,
            string strAppName,
            string strDisplayAppName,
            string strAppId,
            string strTermURL,
            string strPolicyURL,
            string strApplicationURL,
            string strCompanyURL,
            string strMainBaseURL,
            string strLanguageBaseURL,
            string[] strArrBaseURLs,
            string strApiId,
            string strCopyWrite,
            string strAppDateFormat)
        {
            try
            {
                // ServicePointManager settings are process-wide, so enabling TLS 1.0 to 1.2 here
                // applies to every later HTTP request in the process. When needEnableSSL is false,
                // the framework defaults stay.
                if (needEnableSSL)
                {
                    // Stops requests from waiting for a 100-Continue reply before sending a body.
                    ServicePointManager.Expect100Continue = false;
                    ServicePointManager.SecurityProtocol =
                        SecurityProtocolType.Tls |
                        SecurityProtocolType.Tls11 |
                        SecurityProtocolType.Tls12;
                }

                // Kept on the instance rather than in CytazaStaticData; LoginAndLoadHome is the
                // method that reads them.
                this.canSaveCred = canSaveCred;
                this.needToUpdateEmail = needToUpdateEmail;

                CytazaStaticData.appVersion = strAppVersion;
                CytazaStaticData.appVersionDate = strAppVersionDate;


                // Requests start at strBaseAPIURL. checkInternetFun replaces it with entries of
                // strArrBaseURLs when the current one fails the ping check.
                CytazaStaticData.strBaseAPIURL = strMainBaseURL;
                CytazaStaticData.strBaseAPIURL1 = strLanguageBaseURL;
                CytazaStaticData.strArrBaseURLs = strArrBaseURLs;

                CytazaStaticData.strTermWebLink = strTermURL;
                CytazaStaticData.strPolicyWebLink = strPolicyURL;
                CytazaStaticData.strCompanyWebLink = strCompanyURL;
                CytazaStaticData.strAppWebLink = strApplicationURL;
                CytazaStaticData.strCompanyName = strCompanyName;
                CytazaStaticData.strAppId = strAppId;
                CytazaStaticData.strAppName = strAppName;
                CytazaStaticData.strDisplayAppName = strDisplayAppName;
                CytazaStaticData.strApiId = strApiId;
                CytazaStaticData.strAppCopyWrite = strCopyWrite;
                CytazaStaticData.strDateFormat = strAppDateFormat;
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }
        /// <summary>
        /// Sets up folders, connectivity and texts, then decides on the splash and runs it on a
        /// background thread. It returns at once; the splash thread later raises
        /// evtShowSplashScreen with false when the UI may continue. The screen size is used only
        /// for the 16:9 check.
        /// </summary>
        public void StartUpProcess(double dbScreenWidth, double dbScreenHeight)
        {
            try
            {
                // CommonApplicationData is the machine-wide data folder, so files under it are
                // shared by every user of the machine. The app name from UpdateAppData becomes the
                // folder name, and each path ends in a backslash so file names can be appended
                // directly.
                CytazaStaticData.strBasePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + CytazaStaticData.strAppName + "\\";
                CytazaStaticData.strAppDataPath = CytazaStaticData.strBasePath + "AppData\\";
                CytazaStaticData.strPathTextsFolder = CytazaStaticData.strBasePath + "Texts\\";
                CytazaStaticData.strPathUserFolder = CytazaStaticData.strBasePath + "User\\";

                obCommonFun = CommonFunction.GetInstance();

                // The base folder is created only when missing. The three subfolders are requested
                // on every start, so a deleted subfolder is recreated.
                if (!Directory.Exists(CytazaStaticData.strBasePath))
                {
                    obCommonFun.CreateDirectory(CytazaStaticData.strBasePath);
                    obCommonFun.CreateDirectory(CytazaStaticData.strAppDataPath);
                    obCommonFun.CreateDirectory(CytazaStaticData.strPathTextsFolder);
                    obCommonFun.CreateDirectory(CytazaStaticData.strPathUserFolder);
                }
                else
                {
                    obCommonFun.CreateDirectory(CytazaStaticData.strAppDataPath);
                    obCommonFun.CreateDirectory(CytazaStaticData.strPathTextsFolder);
                    obCommonFun.CreateDirectory(CytazaStaticData.strPathUserFolder);
                }

                // Check VersionChange
                blVersionChange = GetVersionChanged();

                // CheckFor Internet
                checkInternetFun(false);
                // Read after the first connectivity check, so text loading gets a fresh 0 or 1.
                // That check passes false, so any change it reports reaches evtUpdateInternetUI
                // with EventArgs.Empty.
                int intInternet = obCommonFun.GetInternetValue();

                // UpdateLabels
                UpdateTextsLabels(intInternet, blVersionChange);

                // Update Currentpage
                login = 0;
                // Marks the login page as current and leaves login at 0, so the polling thread
                // keeps running once it is started.
                CytazaStaticData.strCurrentPage = "Login";

                // Check Clip Type
                String strType = obCommonFun.AspectRatio(dbScreenWidth, dbScreenHeight);
                // Any other ratio string, including null, leaves blAspect169 false.
                if (strType == "16:9")
                    blAspect169 = true;
                else
                    blAspect169 = false;

                // Called on its own line before the OR, so today's stamp is written even when a
                // version change already forces the splash. Folded into a short-circuit OR after
                // blVersionChange, the call would be skipped.
                blDisplaySplash = CreateSplashShow();
                blDisplaySplash = blVersionChange || blDisplaySplash;
                // Published as the flag that this is the first start today or a start after a
                // version change.
                CytazaStaticData.blDateChanged = blDisplaySplash;

                // Update Internet Service Thread
                tdInternet = new Thread(checkInternet);
                // Runs in the background so the polling loop does not keep the process alive after
                // the foreground threads end.
                tdInternet.IsBackground = true;

                // ShowSplash
                Thread td = new Thread(
                    () =>
                    {
                        try
                        {
                            // The hide event arrives about 3.5 s after this thread starts when a
                            // splash is shown (500 + 3000 ms), and about 0.5 s after when none is
                            // due.
                            Thread.Sleep(500);
                            if (blDisplaySplash)
                            {
                                evtShowSplashScreen?.Invoke(true, null);
                                Thread.Sleep(3000);
                            }
                            // Raised on both paths, so the UI always receives a false event.
                            // AfterSplashStartUpProcess needs the tdInternet created above, so it
                            // belongs after this point.
                            evtShowSplashScreen?.Invoke(false, null);
                        }
                        catch (Exception ee2)
                        {
                            Console.WriteLine(ee2.StackTrace);
                        }
                    });
                td.IsBackground = true;
                // StartUpProcess returns before the splash finishes; the splash timing runs on
                // this thread.
                td.Start();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }

        /// <summary>
        /// Compares the exact text of the stored version file with the running version. A missing
        /// file or a read error counts as a change, and so does extra whitespace in the file.
        /// Nothing in this class writes the file.
        /// </summary>
        private bool GetVersionChanged()
        {
            bool chkVersion = false;
            try
            {
                string strAppVersionFile = CytazaStaticData.strAppDataPath + CytazaStaticData.strAppVersionFileName;
                if (File.Exists(strAppVersionFile))
                {
                    string strVersion = File.ReadAllText(strAppVersionFile);
                    if (strVersion != CytazaStaticData.appVersion)
                    {
                        chkVersion = true;
                        // Only an upgrade to exactly this version string sets the colour-reset
                        // flag. A first install, which has no file, does not set it.
                        if (CytazaStaticData.appVersion == "2.0.0.4")
                        {
                            isNeedTosetAppColor = true;
                        }
                    }
                }
                else
                {
                    chkVersion = true;
                }
            }
            catch (Exception ea)
            {
                chkVersion = true;
                Console.WriteLine(ea.StackTrace);
            }
            return chkVersion;
        }
        /// <summary>
        /// Polling body for tdInternet. It checks every second until login leaves 0, so it stops
        /// within about a second after a home screen is raised through a path that sets login.
        /// </summary>
        private void checkInternet()
        {
            // The empty ThreadAbortException handler keeps an abort from being printed. The
            // runtime re-raises the abort when the handler ends, so the thread still stops.
            try
            {
                while (login == 0)
                {
                    // Passes true, so events from polling carry null args.
                    checkInternetFun(true);
                    Thread.Sleep(1000);
                }
            }
            catch (ThreadAbortException ea)
            {
                
            }
        }
        /// <summary>
        /// Decides the 0/1 internet value: the system must report a connection, and PingFun must
        /// return the current base URL. When it does not, the base URL moves to the next entry for
        /// the following check. The stored value changes and evtUpdateInternetUI fires only on a
        /// transition, so steady polling raises nothing.
        /// </summary>
        private void checkInternetFun(bool blUpdateUI)
        {
            try
            {
                int intDescription;
                // A false result means no connection at all, and the ping is skipped.
                bool con = InternetGetConnectedState(out intDescription, 0);
                int intInternet = obCommonFun.GetInternetValue();
                if (con)
                {
                    bool chkBase = false;
                    // Success is judged by PingFun returning the same URL it was given; any other
                    // return counts as unreachable.
                    string strPingURL = obCommonFun.PingFun(CytazaStaticData.strBaseAPIURL);
                    if (strPingURL == CytazaStaticData.strBaseAPIURL)
                    {
                        chkBase = true;
                    }
                    else
                    {
                        // Advances the index cyclically. With three URLs, index 0 goes to 1, 1
                        // goes to 2, and 2 wraps to 0. With an empty array the index becomes 0 and
                        // the lookup below throws; the general catch prints it and the stored
                        // internet value stays as it was.
                        CytazaStaticData.intBaseIndex = (CytazaStaticData.intBaseIndex + 1) <= (CytazaStaticData.strArrBaseURLs.Length - 1) ? (CytazaStaticData.intBaseIndex + 1) : 0;
                        CytazaStaticData.strBaseAPIURL = CytazaStaticData.strArrBaseURLs[CytazaStaticData.intBaseIndex];
                    }

                    // A failed ping reports offline even when the system has a connection. The
                    // next poll tries the rotated URL.
                    if (!chkBase)
                    {
                        // Only a change from the stored value writes it and raises the event.
                        if (intInternet != 0)
                        {
                            obCommonFun.SetInternetValue(0);
                            intInternet = 0;
                            // Args are null from the polling thread and EventArgs.Empty from the
                            // startup check.
                            evtUpdateInternetUI?.Invoke(intInternet, blUpdateUI ? null : EventArgs.Empty);
                        }
                    }
                    else
                    {
                        if (intInternet != 1)
                        {
                            obCommonFun.SetInternetValue(1);
                            intInternet = 1;
                            evtUpdateInternetUI?.Invoke(intInternet, blUpdateUI ? null : EventArgs.Empty);
                        }
                    }
                }
                else
                {
                    if (intInternet != 0)
                    {
                        obCommonFun.SetInternetValue(0);
                        intInternet = 0;
                        evtUpdateInternetUI?.Invoke(intInternet, blUpdateUI ? null : EventArgs.Empty);
                    }
                }
            }
            catch (ThreadAbortException ea)
            {
                
            }
            catch(Exception ae)
            {
                Console.WriteLine(ae.StackTrace);
            }
        }
        /// <summary>
        /// Loads the UI texts. When the stored version matches, it reads the cached language list,
        /// refreshes it only if the list is missing or empty, then loads texts from file. On a new
        /// or missing version file it refetches the language list and text groups, and runs
        /// CampareKeyandText only when GetTextGroups returns 1.
        /// </summary>
        private void UpdateTextsLabels(int intInternet, bool blChangedVersion)
        {
            try
            {
                int code = 0;
                obCommonFun.CreateDirectory(CytazaStaticData.strPathTextsFolder);

                TextsLibrary obTextsLibrary = new TextsLibrary();
                BinaryFormating obBinaryFormat = new BinaryFormating();

                string strAppVersionFile = CytazaStaticData.strAppDataPath + CytazaStaticData.strAppVersionFileName;
                if (File.Exists(strAppVersionFile))
                {
                    string strVersion = File.ReadAllText(strAppVersionFile);
                    // Reads the version file itself. A read error here skips to the outer catch,
                    // and no texts are loaded.
                    if (strVersion == CytazaStaticData.appVersion)
                    {
                        try
                        {
                            // A missing or corrupt cache is only printed, and the static list
                            // keeps its previous value. The null-or-empty check below then decides
                            // on a refresh.
                            CytazaStaticData.lstLanguageDetails = (List<LanguageDetails>)obBinaryFormat.BinaryFormattingDeserializing(CytazaStaticData.strPathTextsFolder + CytazaStaticData.strLanguageFileName);
                        }
                        catch(Exception aa)
                        {
                            Console.WriteLine(aa.StackTrace);
                        }
                        if (CytazaStaticData.lstLanguageDetails == null || CytazaStaticData.lstLanguageDetails.Count == 0)
                        {
                            obTextsLibrary.UpdateLanguageList(intInternet);
                        }
                        // Runs whether or not the list was refreshed.
                        code = obTextsLibrary.UpdateTextFromFile(intInternet, true);
                    }
                    else
                    {
                        obTextsLibrary.UpdateLanguageList(intInternet);
                        code = obTextsLibrary.GetTextGroups(intInternet);
                        // Key comparison runs only when the groups fetch returned 1; any other
                        // code skips it.
                        if (code == 1)
                        {
                            obTextsLibrary.CampareKeyandText();
                        }
                    }
                }
                else
                {
                    obTextsLibrary.UpdateLanguageList(intInternet);
                    code = obTextsLibrary.GetTextGroups(intInternet);
                    if (code == 1)
                    {
                        obTextsLibrary.CampareKeyandText();
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }
        
        // Splash
        private bool CreateSplashShow()
        {
            bool chk = false;
            try
            {
                // Uses the local date, so the splash day turns over at local midnight.
                string strDay = DateTime.Now.ToString("yyyyMMdd");
                string strSplashPath = CytazaStaticData.strAppDataPath + CytazaStaticData.strSplashDateTime;

                if (File.Exists(strSplashPath))
                {
                    string strDateTime = File.ReadAllText(strSplashPath);
                    if (strDateTime != strDay)
                    {
                        File.WriteAllText(strSplashPath, strDay);
                        chk = true;
                    }
                }
                else
                {
                    File.WriteAllText(strSplashPath, strDay);
                    chk = true;
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
            return chk;
        }

        /// <summary>
        /// Must follow StartUpProcess, which creates tdInternet. Without it the Start call throws,
        /// the catch prints it, and the session check is never started. The two flags go straight
        /// to onFirstSessionCheck on its own background thread.
        /// </summary>
        public void AfterSplashStartUpProcess(bool canNoInternetGoHome, bool canGoToHomeWithoutVerify)
        {
            try
            {
                // Internet Thread Started
                tdInternet.Start();

                // firstSessioncheck
                Thread td = new Thread(
                    () =>
                    {
                        onFirstSessionCheck(canNoInternetGoHome, canGoToHomeWithoutVerify);
                    });
                td.IsBackground = true;
                td.Start();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }
        /// <summary>
        /// Decides the first screen from the saved session. No readable session, or login option 1,
        /// deletes the config and shows verification. Online without canGoToHomeWithoutVerify, it
        /// asks the server whether the stored session is still valid, then goes home,
        /// re-authenticates with saved credentials, or falls back to verification. Offline or with
        /// canGoToHomeWithoutVerify, it goes home only when the flags allow it.
        /// </summary>
        private void onFirstSessionCheck(bool canNoInternetGoHome, bool canGoToHomeWithoutVerify)
        {
            try
            {
                // The session file lives in the base folder, at the same path LoginAndLoadHome
                // writes with WriteConfig.
                string strAppConfigFile = CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile;
                BinaryFormating obBinaryFormat = new BinaryFormating();
                // Snapshot of the internet value. The polling thread may change the stored value
                // later, but this method keeps using the snapshot.
                int intInternet = obCommonFun.GetInternetValue();
                
                try
                {
                    // A missing or unreadable file is printed, and obSessionStatus keeps whatever
                    // value it already held.
                    CytazaStaticData.obSessionStatus = (SessionStatus)obBinaryFormat.BinaryFormattingDeserializing(strAppConfigFile);
                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee.StackTrace);
                }

                if (CytazaStaticData.obSessionStatus != null)
                {
                    // ReadSettingFile fills obSettingDetails and falls back to defaults when the
                    // member's file is missing or unreadable, so the option is normally set before
                    // it is read below.
                    obCommonFun.UserFolderCreation(CytazaStaticData.obSessionStatus.strMemberId);
                    ReadSettingFile(CytazaStaticData.obSessionStatus.strMemberId);
                    // Option 1 discards the saved session and asks for verification, even when
                    // online.
                    if (CytazaStaticData.obSettingDetails.intLoginOption == 1)
                    {
                        DefaultSettingLogin(strAppConfigFile);
                    }
                    else
                    {
                        if (!canGoToHomeWithoutVerify && intInternet == 1)
                        {
                            WebServiceAPI obAPI = new WebServiceAPI();
                            // Posts the stored session token to the "session" endpoint. An empty
                            // reply takes the same fallback as a rejected session.
                            string webRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "session", CytazaStaticData.obSessionStatus.strSessionStatus);
                            if (webRetval != string.Empty)
                            {
                                Dictionary<string, string> dicTemp = obAPI.GetServiceResponse(webRetval);
                                try
                                {
                                    // The server's timeout is tripled and capped at 40000. A value
                                    // of 5000 gives 15000; a value of 20000 gives 60000, which is
                                    // capped to 40000. A missing key or a non-number leaves
                                    // intTimeOut unchanged.
                                    CytazaStaticData.intTimeOut = int.Parse(dicTemp["timeout"]) * 3 <= 40000 ? int.Parse(dicTemp["timeout"]) * 3 : 40000;
                                }
                                catch(Exception)
                                {

                                }
                                try
                                {
                                    // Same tolerance here: a missing or unparsable check value
                                    // keeps the previous intCheck.
                                    CytazaStaticData.intCheck = int.Parse(dicTemp["check"]);
                                }
                                catch (Exception)
                                {

                                }
                                
                                // A reply without a status key throws here and ends in the outer
                                // catch, so no screen event is raised.
                                if (dicTemp["status"] == "1")
                                {
                                    // Setting login to 1 before the event stops the polling loop
                                    // within its next second.
                                    login = 1;
                                    evtShowHomeScreen?.Invoke(false, "session");
                                }
                                else
                                {
                                    // With option 0, a rejected session goes to verification and
                                    // the config file is deleted.
                                    if (CytazaStaticData.obSettingDetails.intLoginOption == 0)
                                    {
                                        DefaultSettingLogin(strAppConfigFile);
                                    }
                                    else
                                    {
                                        if (CytazaStaticData.obSessionStatus.strMemberId != null && CytazaStaticData.obSessionStatus.strPassword != null)
                                        {
                                            // Both flags are cleared so LoginAndLoadHome leaves
                                            // the saved login option unchanged. Decryption is
                                            // requested because LoginAndLoadHome keeps in-memory
                                            // passwords encrypted with CryptorEngine.
                                            blConditaionAllwaysActive = false;
                                            blAlwaysActiveCheckBox = false;
                                            // needToShowError is false, so failures here retry
                                            // silently up to intMaxLoginRetry times before the
                                            // login screen shows.
                                            AuthenticateUser(CytazaStaticData.obSessionStatus.strMemberId, CytazaStaticData.obSessionStatus.strPassword, "", intInternet, true, false, canNoInternetGoHome);
                                        }
                                        else
                                            DefaultSettingLogin(strAppConfigFile);
                                    }
                                }
                            }
                            else
                            {
                                // An empty session reply takes the same three-way choice as a
                                // rejected session.
                                if (CytazaStaticData.obSettingDetails.intLoginOption == 0)
                                {
                                    DefaultSettingLogin(strAppConfigFile);
                                }
                                else
                                {
                                    if (CytazaStaticData.obSessionStatus.strMemberId != null && CytazaStaticData.obSessionStatus.strPassword != null)
                                    {
                                        blConditaionAllwaysActive = false;
                                        blAlwaysActiveCheckBox = false;
                                        AuthenticateUser(CytazaStaticData.obSessionStatus.strMemberId, CytazaStaticData.obSessionStatus.strPassword, "", intInternet, true, false, canNoInternetGoHome);
                                    }
                                    else
                                        DefaultSettingLogin(strAppConfigFile);
                                }
                            }
                        }
                        else
                        {
                            // gotoHome
                        
                            bool chkWitoutVerify = (CytazaStaticData.obSessionStatus.strMemberId != null && CytazaStaticData.obSessionStatus.strPassword != null) & canGoToHomeWithoutVerify;    
                            // Going home without a server check needs either canNoInternetGoHome,
                            // or canGoToHomeWithoutVerify together with a saved member id and
                            // password. The single & above evaluates both sides but gives the same
                            // result as && here. Example: offline, with canNoInternetGoHome false
                            // and no saved password, falls back to verification.
                            if (canNoInternetGoHome || chkWitoutVerify)
                            {
                                login = 1;
                                evtShowHomeScreen?.Invoke(false, "session");
                            }
                            else
                            {
                                DefaultSettingLogin(strAppConfigFile);
                            }
                        }
                    }
                }
                else
                {
                    // No session at all: any leftover config is deleted and verification shows.
                    DefaultSettingLogin(strAppConfigFile);
                }
            }
            catch(ThreadAbortException ea)
            {

            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }
        /// <summary>
        /// Deleting the config file means the next start finds no session. The verify screen
        /// receives the current internet value. If the delete throws, nothing is printed and the
        /// verify event is not raised.
        /// </summary>
        private void DefaultSettingLogin(string strAppConfigFile)
        {
            try
            {
                if (File.Exists(strAppConfigFile))
                    File.Delete(strAppConfigFile);
                evtShowVerifyScreen?.Invoke(obCommonFun.GetInternetValue(), null);
            }
            catch (Exception)
            {

            }
        }
        

        //// Auth
        public bool loginInThread(string strEmail, string strPassword, string strCode, bool needToShowError, bool canNoInternetGoHome, int intRetry = 0)
        {
            // Makes one login request and, when errors are not shown, calls itself again after
            // intLoginRetryDelay. It returns true only when the server accepted the login and
            // LoginAndLoadHome was called. That method catches its own exceptions, so true does
            // not prove the home screen appeared. Each attempt's finally raises
            // evtHideProgress("login"), so a login that ends after three retries raises it four
            // times, innermost first.
            bool blChk = false;
            try
            {
                    // The ThreadAbortException handler comes first so an aborted login is not
                    // retried; the runtime re-raises the abort after it.
                    try
                    {
                        WebServiceAPI obAPI = new WebServiceAPI();
                        char[] chArrTrim = { ' ', '\t' };
                        string strVersion = CytazaStaticData.appVersion.Replace(".", "");
                        string strTimeZone = CommonFunction.GetInstance().GetTimeZone();
                        // Posts the email as ref, the password as passed in, the OTP, the local
                        // time-zone string, the dotless version and the API id.
                        string webRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "login", "", "ref", strEmail,
                            "password", strPassword,
                            "otp", strCode,
                            "to", strTimeZone, "ver", strVersion, "app", CytazaStaticData.strApiId);

                        if (webRetval != string.Empty)
                        {
                            // A non-empty reply that is not JSON is handled like an outage: go
                            // home if allowed, otherwise error 2 or a retry.
                            if (CytazaStaticData.IsJson(webRetval))
                            {
                                LoginStatus obLoginStatus = (LoginStatus)obAPI.GetServiceResponse(webRetval, typeof(LoginStatus));
                                if (obLoginStatus.status == 1)
                                {
                                    string strLocMemberNumber = "";
                                    // The member number falls back to the server id when none is
                                    // sent. This value names the user folder and the settings
                                    // file.
                                    if (obLoginStatus.number != null && obLoginStatus.number.Length > 0)
                                    {
                                        strLocMemberNumber = obLoginStatus.number;
                                    }
                                    else
                                    {
                                        strLocMemberNumber = obLoginStatus.id;
                                    }
                                    // Null fields become empty strings, and type becomes "none",
                                    // so the session built from them holds no nulls for these
                                    // fields. Dialogue values of "0" also become empty.
                                    if (obLoginStatus.type == null || obLoginStatus.type.Length == 0)
                                    {
                                        obLoginStatus.type = "none";
                                    }
                                    if (obLoginStatus.network == null)
                                    {
                                        obLoginStatus.network = "";
                                    }
                                    if (obLoginStatus.networkname == null)
                                    {
                                        obLoginStatus.networkname = "";
                                    }
                                    if (obLoginStatus.networkdescription == null)
                                    {
                                        obLoginStatus.networkdescription = "";
                                    }
                                    if (obLoginStatus.networklogo == null)
                                    {
                                        obLoginStatus.networklogo = "";
                                    }
                                    if (obLoginStatus.features == null)
                                    {
                                        obLoginStatus.features = "";
                                    }
                                    if (obLoginStatus.@protected == null)
                                    {
                                        obLoginStatus.@protected = "";
                                    }
                                    if (obLoginStatus.dialogue == null || obLoginStatus.dialogue == "0")
                                    {
                                        obLoginStatus.dialogue = "";
                                    }
                                    if (obLoginStatus.dialoguemember == null || obLoginStatus.dialoguemember == "0")
                                    {
                                        obLoginStatus.dialoguemember = "";
                                    }
                                    if (obLoginStatus.dialoguecommunity == null)
                                    {
                                        obLoginStatus.dialoguecommunity = "";
                                    }
                                    if (obLoginStatus.notify == null)
                                    {
                                        obLoginStatus.notify = "";
                                    }
                                    if (obLoginStatus.notifyport == null)
                                    {
                                        obLoginStatus.notifyport = "";
                                    }
                                    if (obLoginStatus.connect == null)
                                    {
                                        obLoginStatus.connect = "";
                                    }
                                    if (obLoginStatus.connectport == null)
                                    {
                                        obLoginStatus.connectport = "";
                                    }
                                    if (obLoginStatus.update == null)
                                    {
                                        obLoginStatus.update = "";
                                    }

                                    // Passes true to save the session to the config file, and
                                    // "login" as the caller name the home event carries.
                                    LoginAndLoadHome(
                                            obLoginStatus.session,
                                            obLoginStatus.name,
                                            strTimeZone,
                                            strPassword,
                                            obLoginStatus.id,
                                            strLocMemberNumber,
                                            obLoginStatus.type,
                                            this.blAlwaysActiveCheckBox,
                                            this.blConditaionAllwaysActive,
                                            obLoginStatus.version,
                                            obLoginStatus.url,
                                            obLoginStatus.apps,
                                            obLoginStatus.settings,
                                            obLoginStatus.image,
                                            obLoginStatus.thumbnail,
                                            obLoginStatus.imagedatetime,
                                            obLoginStatus.required,
                                            obLoginStatus.function,
                                            obLoginStatus.availability,
                                            obLoginStatus.network,
                                            obLoginStatus.networkname,
                                            obLoginStatus.networkdescription,
                                            obLoginStatus.networklogo,
                                            obLoginStatus.features,
                                            true,
                                            "login",
                                            obLoginStatus.networks,
                                            obLoginStatus.@protected,
                                            obLoginStatus.dialogue,
                                            obLoginStatus.dialoguemember,
                                            obLoginStatus.dialoguecommunity,
                                            strEmail,
                                            obLoginStatus.notify,
                                            obLoginStatus.notifyport,
                                            obLoginStatus.connect,
                                            obLoginStatus.connectport,
                                            obLoginStatus.update
                                        );
                                    blChk = true;
                                }
                                else
                                {
                                    // A rejected login always returns to the login screen with the
                                    // email. Error 1 follows only when needToShowError is set.
                                    evtShowLoginScreen?.Invoke(strEmail, null);
                                    if (needToShowError)
                                        evtShowError?.Invoke(1, null);
                                }
                            }
                            else
                            {
                                // With canNoInternetGoHome, the stored session is reused and no
                                // retry happens.
                                if (canNoInternetGoHome)
                                {
                                    login = 1;
                                    evtShowHomeScreen?.Invoke(false, "session");
                                }
                                else
                                { 
                                    // With needToShowError, the user sees error 2 and there is no
                                    // retry. Without it, the attempt repeats until intRetry
                                    // reaches intMaxLoginRetry, and then the login screen shows.
                                    if (needToShowError)
                                        evtShowError?.Invoke(2, null);
                                    else if (intRetry < intMaxLoginRetry)
                                    {
                                        evtUpdateProgressMsg?.Invoke(null, "Error in processing, Trying again...");
                                        Thread.Sleep(intLoginRetryDelay);
                                        // The recursive result becomes this call's result, so the
                                        // caller sees the outcome of the last attempt.
                                        blChk = loginInThread(strEmail, strPassword, strCode, needToShowError, canNoInternetGoHome, intRetry + 1);
                                    }
                                    else
                                        evtShowLoginScreen?.Invoke(strEmail, null);
                                }
                            }
                        }
                        else
                        {
                            if (canNoInternetGoHome)
                            {
                                login = 1;
                                evtShowHomeScreen?.Invoke(false, "session");
                            }
                            else
                            { 
                                // Same pattern as above, using error 3 for an empty reply.
                                if(needToShowError)
                                    evtShowError?.Invoke(3, null);
                                else if (intRetry < intMaxLoginRetry)
                                {
                                    evtUpdateProgressMsg?.Invoke(null, "Issue with connectivity, Trying again...");
                                    Thread.Sleep(intLoginRetryDelay);
                                    blChk = loginInThread(strEmail, strPassword, strCode, needToShowError, canNoInternetGoHome, intRetry + 1);
                                }
                                else
                                    evtShowLoginScreen?.Invoke(strEmail, null);
                            }
                        }
                    }
                    catch (ThreadAbortException ea)
                    {

                    }
                    catch(Exception ee)
                    {
                        // An exception behaves like a failed reply, except that with
                        // needToShowError set no error or screen event is raised; only the finally
                        // hides progress.
                        Console.WriteLine(ee.StackTrace);
                        if (canNoInternetGoHome)
                        {
                            login = 1;
                            evtShowHomeScreen?.Invoke(false, "session");
                        }
                        else
                        { 
                            if (!needToShowError && intRetry < intMaxLoginRetry)
                            {
                                evtUpdateProgressMsg?.Invoke(null, "Error in processing, Trying again...");
                                Thread.Sleep(intLoginRetryDelay);
                                blChk = loginInThread(strEmail, strPassword, strCode, needToShowError, canNoInternetGoHome, intRetry + 1);
                            }
                            else if (!needToShowError)
                                evtShowLoginScreen?.Invoke(strEmail, null);
                        }
                    }

            }
            finally
            {
                // Runs after any nested retry has finished, because the recursion happens inside
                // the try.
                evtHideProgress?.Invoke("login", null);
            }
            return blChk;
        }
        /// <summary>
        /// Starts loginInThread on a background thread with retry count 0 and returns at once. Its
        /// Boolean result is discarded, so outcomes reach the UI only through events. The password
        /// is decrypted first when isDecript is set. If decryption fails, it is printed and no
        /// login starts.
        /// </summary>
        public void AuthenticateUser(string strLocEmail, string strLocPassword, string strLocCode, int intInternet, bool isDecript, bool needToShowError, bool canNoInternetGoHome)
        {
            try
            {
                CryptorEngine cryt = new CryptorEngine();

                string strEmail = strLocEmail;
                string strPassword = isDecript ? cryt.Decrypt(strLocPassword, true) : strLocPassword;
                Thread td = new Thread(
                    () =>
                    {
                        loginInThread(strEmail, strPassword, strLocCode, needToShowError, canNoInternetGoHome);
                    });
                td.IsBackground = true;
                td.Start();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }

        /// <summary>
        /// Shared end of successful logins and sign-ups. It fills the session status from the
        /// server reply and optionally writes it to the config file. It then loads or creates the
        /// member's settings, applies the always-active option, and stores credentials as the
        /// option and canSaveCred require. Finally it sets login to 1 and raises
        /// evtShowHomeScreen(true, caller). An exception is printed and the home event is not
        /// raised, though earlier steps may already be saved.
        /// </summary>
        private void LoginAndLoadHome(string strSession, string strName, String strUTC, string strLocPassword, String strLocMemberID, String strMemberNumber, string strType, bool blPerAlwaysActiveChBox, bool blPerConditionAlwaysActive,
            string strNewestVersion, string strUpdateURL, List<App> lstApps, Settings obSettings, string strImage, string strThumbnail, string strImageDatetime, string strRequired, string strFunction, string availability,
            string strNetwork, string strNetworkName, string strNetworkDescription, string strNetworkLogo, string strNetworkFeature, bool canSaveSessionDetailsinFile, string strCallerName, List<Network> lstNetwork,
            string strProtected, string strDialogue, string strDialogueNumber, string strDialogueCommunity, string strEmail,
            string strNotificationManagerIP, string strNotificationManagerPort, string strConnectionManagerIP, string strConnectionManagerPort, string strMessageUpdateType)
        {
            try
            {
                // Reuses the session object read at startup when there is one, so fields not set
                // below, such as a saved password or email, carry over.
                if (CytazaStaticData.obSessionStatus == null)
                {
                    CytazaStaticData.obSessionStatus = new SessionStatus();
                }
                CytazaStaticData.obSessionStatus.strSessionStatus = strSession;
                CytazaStaticData.obSessionStatus.strType = strType;
                CytazaStaticData.obSessionStatus.strFunction = strFunction;
                // Only the date part is stored, so the session date has no time of day.
                CytazaStaticData.obSessionStatus.datSessiondate = DateTime.Now.Date;

                CytazaStaticData.obSessionStatus.strUserName = strName;
                CytazaStaticData.obSessionStatus.strUTCTimeOffset = strUTC;
                CytazaStaticData.obSessionStatus.strNewestVersion = strNewestVersion;
                CytazaStaticData.obSessionStatus.apps = lstApps;
                CytazaStaticData.obSessionStatus.settings = obSettings;
                CytazaStaticData.obSessionStatus.strUpdateURL = strUpdateURL;
                CytazaStaticData.obSessionStatus.strImage = strImage;
                CytazaStaticData.obSessionStatus.strThumbnail = strThumbnail;
                CytazaStaticData.obSessionStatus.strImageDateTime = strImageDatetime;
                // strMemberId holds the member number (or the id when no number was sent), while
                // strMemberAPIId holds the server id.
                CytazaStaticData.obSessionStatus.strMemberId = strMemberNumber;
                CytazaStaticData.obSessionStatus.strMemberAPIId = strLocMemberID;
                CytazaStaticData.obSessionStatus.strRequired = strRequired;
                CytazaStaticData.obSessionStatus.strAvailability = availability;
                CytazaStaticData.obSessionStatus.strNetwork = strNetwork;
                CytazaStaticData.obSessionStatus.strNetworkName = strNetworkName;
                CytazaStaticData.obSessionStatus.strNetworkDescription = strNetworkDescription;
                CytazaStaticData.obSessionStatus.strNetworkLogo = strNetworkLogo;
                CytazaStaticData.obSessionStatus.strFeatures = strNetworkFeature;

                CytazaStaticData.obSessionStatus.strProtected = strProtected;
                CytazaStaticData.obSessionStatus.strDialogue = strDialogue;
                CytazaStaticData.obSessionStatus.strDialogueNumber = strDialogueNumber;
                CytazaStaticData.obSessionStatus.strDialogueCommunity = strDialogueCommunity;
                // The dialogue session is reset on every login.
                CytazaStaticData.obSessionStatus.strDialogueSession = "";
                CytazaStaticData.obSessionStatus.networks = lstNetwork;
                
                CytazaStaticData.obSessionStatus.strNotifyIP = strNotificationManagerIP;
                CytazaStaticData.obSessionStatus.strNotifyPort = strNotificationManagerPort;
                CytazaStaticData.obSessionStatus.strConnectIP = strConnectionManagerIP;
                CytazaStaticData.obSessionStatus.strConnectPort = strConnectionManagerPort;

                CytazaStaticData.obSessionStatus.strMessageUpdateType = strMessageUpdateType;

                if (needToUpdateEmail)
                    CytazaStaticData.obSessionStatus.strEmail = strEmail;

                // Fetched again so this method works even if StartUpProcess never set the field.
                obCommonFun = CommonFunction.GetInstance();
                obCommonFun.UserFolderCreation(CytazaStaticData.obSessionStatus.strMemberId);
                // When false, the session lives only in memory. Any config left by an earlier
                // login is not touched here.
                if (canSaveSessionDetailsinFile)
                    obCommonFun.WriteConfig(CytazaStaticData.obSessionStatus, CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile);

                BinaryFormating obBinaryFormat = new BinaryFormating();

                // ReadSettingFile sets obSettingDetails, using defaults when needed. It returns
                // the settings path, or an empty string when the member number is empty.
                string strPath = ReadSettingFile(strMemberNumber);

                //---Option Toggle Update
                if (CytazaStaticData.obSettingDetails != null)
                {
                    // The option is rewritten only when blConditaionAllwaysActive is true. Checked
                    // gives 2 unless the option is already 3; unchecked gives 0. The result is
                    // saved at once.
                    if (blPerConditionAlwaysActive)
                    {


                        if (blPerAlwaysActiveChBox)
                        {
                            if (CytazaStaticData.obSettingDetails.intLoginOption != 3)
                                CytazaStaticData.obSettingDetails.intLoginOption = 2;
                        }
                        else
                            CytazaStaticData.obSettingDetails.intLoginOption = 0;
                        obBinaryFormat.BinaryFormatingSerializing(CytazaStaticData.obSettingDetails, strPath);
                    }
                    // Options above 1 remember credentials. When the config is being saved they go
                    // through SaveCred; otherwise the member number and an encrypted password are
                    // kept in the in-memory session. A null member number or password throws on
                    // Length and ends the method in the catch, without the home event.
                    if (CytazaStaticData.obSettingDetails.intLoginOption > 1)
                    {
                        // An empty member number or password cannot be remembered, so the option
                        // falls back to 0 and is saved.
                        if (strMemberNumber.Length > 0 && strLocPassword.Length > 0)
                        {
                            if (canSaveSessionDetailsinFile)
                            {
                                obCommonFun.SaveCred(strMemberNumber, strLocPassword);
                            }
                            else
                            {
                                CytazaStaticData.obSessionStatus.strMemberId = strMemberNumber;
                                CytazaStaticData.obSessionStatus.strPassword = new CryptorEngine().Encrypt(strLocPassword, true);
                            }
                        }
                        else
                        { CytazaStaticData.obSettingDetails.intLoginOption = 0; obBinaryFormat.BinaryFormatingSerializing(CytazaStaticData.obSettingDetails, strPath); }
                    }
                }
                else
                {
                    // Reached only if ReadSettingFile left no settings. It tries the file again
                    // and writes defaults otherwise.
                    if (File.Exists(strPath))
                    {
                        try
                        {
                            CytazaStaticData.obSettingDetails = (SettingDetails)obBinaryFormat.BinaryFormattingDeserializing(strPath);
                        }
                        catch(Exception ee)
                        {
                            Console.WriteLine(ee.StackTrace);
                        }
                        if (CytazaStaticData.obSettingDetails != null)
                        {
                            if (CytazaStaticData.obSettingDetails.intLoginOption > 1)
                            {
                                if (strMemberNumber.Length > 0 && strLocPassword.Length > 0)
                                {
                                    if (canSaveSessionDetailsinFile)
                                        obCommonFun.SaveCred(strMemberNumber, strLocPassword);
                                    else
                                    {
                                        CytazaStaticData.obSessionStatus.strMemberId = strMemberNumber;
                                        CytazaStaticData.obSessionStatus.strPassword = new CryptorEngine().Encrypt(strLocPassword, true); ;
                                    }
                                }
                                else
                                {
                                    CytazaStaticData.obSettingDetails.intLoginOption = 0;
                                    obBinaryFormat.BinaryFormatingSerializing(CytazaStaticData.obSettingDetails, strPath);
                                }
                            }
                        }
                        else
                        {
                            DefaultSetting(strMemberNumber);
                        }
                    }
                    else
                    {
                        DefaultSetting(strMemberNumber);
                    }
                }

                // Applies the colour reset flagged by GetVersionChanged after settings are loaded.
                // It overwrites the saved RGB values in the member's settings file.
                if (isNeedTosetAppColor)
                {
                    try
                    {
                        if (CytazaStaticData.obSettingDetails != null)
                        {
                            CytazaStaticData.obSettingDetails.intR = 130;
                            CytazaStaticData.obSettingDetails.intG = 0;
                            CytazaStaticData.obSettingDetails.intB = 95;
                            obBinaryFormat.BinaryFormatingSerializing(CytazaStaticData.obSettingDetails, strPath);
                        }
                    }
                    catch (Exception ee)
                    {
                        Console.WriteLine(ee.StackTrace);
                    }
                }

                // Stores credentials again regardless of the login option, so with an option above
                // 1 and canSaveCred both set, SaveCred can run twice for one login.
                if (canSaveCred)
                {
                    if (canSaveSessionDetailsinFile)
                    {
                        obCommonFun.SaveCred(strMemberNumber, strLocPassword);
                    }
                    else
                    {
                        CytazaStaticData.obSessionStatus.strMemberId = strMemberNumber;
                        CytazaStaticData.obSessionStatus.strPassword = new CryptorEngine().Encrypt(strLocPassword, true);
                    }
                }

                // Stops the polling loop before the UI switches to home.
                login = 1;
                evtShowHomeScreen?.Invoke(true, strCallerName);
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }
        
        /// <summary>
        /// Returns the path of the member's settings file under User\&lt;memberId&gt;\ and sets
        /// obSettingDetails as a side effect. A null or empty id, a missing file or an outer
        /// failure loads defaults. A file that fails to deserialize while obSettingDetails is
        /// already set keeps the earlier settings, because defaults apply only when it is null.
        /// </summary>
        public String ReadSettingFile(string strMemberId)
        {
            string strPath = "";
            try
            {
                if ((strMemberId != null) && (strMemberId.Length > 0))
                {
                    BinaryFormating obBinaryFormat = new BinaryFormating();
                    //Read Setting

                    string strMemberPath = CytazaStaticData.strPathUserFolder + strMemberId + "\\";
                    strPath = strMemberPath + CytazaStaticData.strSettingFileName;
                    if (File.Exists(strPath))
                    {
                        try
                        {
                            CytazaStaticData.obSettingDetails = (SettingDetails)obBinaryFormat.BinaryFormattingDeserializing(strPath);
                        }
                        catch (Exception ee)
                        {
                            Console.WriteLine(ee.StackTrace);
                        }
                        if (CytazaStaticData.obSettingDetails == null)
                        {
                            DefaultSetting(strMemberId);
                        }
                    }
                    else
                    {
                        DefaultSetting(strMemberId);
                    }
                }
                else
                {
                    // Without an id the defaults stay in memory only, and the empty path is
                    // returned.
                    DefaultSetting(strMemberId);
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
                DefaultSetting(strMemberId);
            }
            return strPath;
        }
        /// <summary>
        /// Replaces obSettingDetails with a fresh default set, including login option 0. When an id
        /// is given, it writes the set to the member's folder, creating User and the member folder
        /// if needed. Without an id the defaults stay in memory only.
        /// </summary>
        private void DefaultSetting(string strMemberId)
        {
            try
            {
                bool chkLocation = (strMemberId != null) && (strMemberId.Length > 0);
                string strMemberPath = "";
                if (chkLocation)
                {
                    if (!Directory.Exists(CytazaStaticData.strPathUserFolder))
                        obCommonFun.CreateDirectory(CytazaStaticData.strPathUserFolder);
                    strMemberPath = CytazaStaticData.strPathUserFolder + strMemberId + "\\";
                    if (!Directory.Exists(strMemberPath))
                        obCommonFun.CreateDirectory(strMemberPath);
                }

                BinaryFormating obBinaryFormat = new BinaryFormating();
                CytazaStaticData.obSettingDetails = new SettingDetails();
                CytazaStaticData.obSettingDetails.IsDefaultCollectionStypeIsGrid = false;
                // Option 0 means no credentials are remembered.
                CytazaStaticData.obSettingDetails.intLoginOption = 0;
                CytazaStaticData.obSettingDetails.intR = 130;
                CytazaStaticData.obSettingDetails.intG = 0;
                CytazaStaticData.obSettingDetails.intB = 95;
                CytazaStaticData.obSettingDetails.isOpenAlways = true;
                CytazaStaticData.obSettingDetails.isEditDirect = false;
                CytazaStaticData.obSettingDetails.isNeedToAskConfirmation = true;
                CytazaStaticData.obSettingDetails.isAutoSave = true;
                CytazaStaticData.obSettingDetails.isAutoView = true;
                CytazaStaticData.obSettingDetails.isArchiveEnable = true;
                CytazaStaticData.obSettingDetails.strStartWeekDay = "Sat";
                CytazaStaticData.obSettingDetails.isStartOnStartUp = true;
                CytazaStaticData.obSettingDetails.strAvailability = "Auto";
                CytazaStaticData.obSettingDetails.isMinimizeModeEnable = true;
                CytazaStaticData.obSettingDetails.isNotificationEnabled = 2;
                CytazaStaticData.obSettingDetails.isTopMinimizeModeEnable = false;
                CytazaStaticData.obSettingDetails.strAutoDownload = CytazaStaticData.strDefaultAutoDownloadSetting;
                // The download folder is the Downloads folder under the current user's profile
                // path.
                string strLocFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads\\";
                CytazaStaticData.obSettingDetails.strDownloadFolder = strLocFolder;

                if(chkLocation)
                    obBinaryFormat.BinaryFormatingSerializing(CytazaStaticData.obSettingDetails, strMemberPath + CytazaStaticData.strSettingFileName);
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }

        // Sign Up
        public void SignUpFun(string strMainEmail, string strName, string strPass1, string strCouponCode, string strNetworkKey, string strGender, string strBorn, string strCountry, string strLanguage, bool canSaveSessionDetailsinFile)
        {
            // Runs on the caller's thread, so calling it from the UI thread blocks during the
            // request. It posts a self sign-up. Success with a session logs in through
            // LoginAndLoadHome as "SignUp"; success without a session raises evtShowActiveAcc;
            // anything else raises error 1. Exceptions are only printed. Progress is hidden with a
            // null sender in every case.
            try
            {

                try
                {
                    WebServiceAPI obAPI = new WebServiceAPI();
                    string strTimeZone = this.obCommonFun.GetTimeZone();
                    string strVersion = CytazaStaticData.appVersion.Replace(".", "");
                    // An empty or null gender is sent as "none".
                    strGender = String.IsNullOrEmpty(strGender) ? "none" : strGender;
                    string strWebRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "newaccount", "", "type", "self", "ref", strMainEmail, "name", strName,
                        "password", strPass1,
                        "deal", strCouponCode,
                        "network", strNetworkKey, "gender", strGender, "born", strBorn, "language", strLanguage, "country", strCountry,
                        "to", strTimeZone, "ver", strVersion, "app", CytazaStaticData.strApiId);
                    if (strWebRetval != string.Empty)
                    {
                        SignUpMessage obSignUpMessage = (SignUpMessage)obAPI.GetServiceResponse(strWebRetval, typeof(SignUpMessage));
                        if (obSignUpMessage.status == 1)
                        {
                            // A successful sign-up without a session raises evtShowActiveAcc with
                            // 1 instead of logging in.
                            if (obSignUpMessage.session == null || obSignUpMessage.session.Length == 0)
                            {
                                evtShowActiveAcc?.Invoke(1, null);
                            }
                            else
                            {
                                String strTimeOffSet = this.obCommonFun.GetTimeZone();
                                // Set before LoginAndLoadHome raises the home event, so that
                                // event's handlers already see it.
                                CytazaStaticData.blWelcome = true;
                                if (obSignUpMessage.number == null || obSignUpMessage.number.Length == 0)
                                {
                                    // As in loginInThread, the member number falls back to the
                                    // server id.
                                    obSignUpMessage.number = obSignUpMessage.id;
                                }
                                if (obSignUpMessage.type == null || obSignUpMessage.type.Length == 0)
                                {
                                    obSignUpMessage.type = "none";
                                }
                                if (obSignUpMessage.network == null)
                                {
                                    obSignUpMessage.network = "";
                                }
                                if (obSignUpMessage.networkname == null)
                                {
                                    obSignUpMessage.networkname = "";
                                }
                                if (obSignUpMessage.networkdescription == null)
                                {
                                    obSignUpMessage.networkdescription = "";
                                }
                                if (obSignUpMessage.networklogo == null)
                                {
                                    obSignUpMessage.networklogo = "";
                                }
                                if (obSignUpMessage.features == null)
                                {
                                    obSignUpMessage.features = "";
                                }
                                if (obSignUpMessage.@protected == null)
                                {
                                    obSignUpMessage.@protected = "";
                                }
                                if (obSignUpMessage.dialogue == null || obSignUpMessage.dialogue == "0")
                                {
                                    obSignUpMessage.dialogue = "";
                                }
                                if (obSignUpMessage.dialoguemember == null || obSignUpMessage.dialoguemember == "0")
                                {
                                    obSignUpMessage.dialoguemember = "";
                                }
                                if (obSignUpMessage.dialoguecommunity == null)
                                {
                                    obSignUpMessage.dialoguecommunity = "";
                                }
                                if (obSignUpMessage.notify == null)
                                {
                                    obSignUpMessage.notify = "";
                                }
                                if (obSignUpMessage.notifyport == null)
                                {
                                    obSignUpMessage.notifyport = "";
                                }
                                if (obSignUpMessage.connect == null)
                                {
                                    obSignUpMessage.connect = "";
                                }
                                if (obSignUpMessage.connectport == null)
                                {
                                    obSignUpMessage.connectport = "";
                                }
                                if (obSignUpMessage.update == null)
                                {
                                    obSignUpMessage.update = "";
                                }
                                // Passes the caller's save flag, so a sign-up may keep its session
                                // only in memory.
                                LoginAndLoadHome(
                                        obSignUpMessage.session,
                                        obSignUpMessage.name,
                                        strTimeOffSet,
                                        strPass1,
                                        obSignUpMessage.id,
                                        obSignUpMessage.number,
                                        obSignUpMessage.type,
                                        this.blAlwaysActiveCheckBox,
                                        this.blConditaionAllwaysActive,
                                        obSignUpMessage.version,
                                        obSignUpMessage.url,
                                        obSignUpMessage.apps,
                                        obSignUpMessage.settings,
                                        obSignUpMessage.image,
                                        obSignUpMessage.thumbnail,
                                        obSignUpMessage.imagedatetime,
                                        obSignUpMessage.required,
                                        obSignUpMessage.function,
                                        obSignUpMessage.availability,
                                        obSignUpMessage.network,
                                        obSignUpMessage.networkname,
                                        obSignUpMessage.networkdescription,
                                        obSignUpMessage.networklogo,
                                        obSignUpMessage.features,
                                        canSaveSessionDetailsinFile,
                                        "SignUp",
                                        obSignUpMessage.networks,
                                        obSignUpMessage.@protected,
                                        obSignUpMessage.dialogue,
                                        obSignUpMessage.dialoguemember,
                                        obSignUpMessage.dialoguecommunity,
                                        strMainEmail,
                                        obSignUpMessage.notify,
                                        obSignUpMessage.notifyport,
                                        obSignUpMessage.connect,
                                        obSignUpMessage.connectport,
                                        obSignUpMessage.update
                                     );
                            }

                        }
                        else
                        {
                            evtShowError?.Invoke(1, null);
                        }
                    }
                    else
                    {
                        evtShowError?.Invoke(1, null);
                    }

                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee.StackTrace);
                }
            }
            finally
            {
                evtHideProgress?.Invoke(null, null);
            }
        }
        /// <summary>
        /// Creates an account with no user input: only the API id, time zone and dotless version
        /// are sent. On success, the password returned by the server goes to LoginAndLoadHome, the
        /// session is always written to the config, and the email is left empty. Failures raise
        /// error 2. Like SignUpFun, it runs on the caller's thread.
        /// </summary>
        public void AutoSighUp(BinaryFormating obBF)
        {
            try
            {
                try
                {
                    WebServiceAPI obAPI = new WebServiceAPI();

                    string strTimeZone = this.obCommonFun.GetTimeZone();
                    string strWebRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "newaccount", "", "app", CytazaStaticData.strApiId,
                        "type", "auto", "to", strTimeZone, "ver", CytazaStaticData.appVersion.Replace(".", ""));
                    if (!String.IsNullOrEmpty(strWebRetval))
                    {
                        SignUpMessage obSignUpMessage = (SignUpMessage)obAPI.GetServiceResponse(strWebRetval, typeof(SignUpMessage));
                        if (obSignUpMessage.status == 1)
                        {
                            if (obSignUpMessage.session == null || obSignUpMessage.session.Length == 0)
                            {
                                evtShowActiveAcc?.Invoke(1, null);
                            }
                            else
                            {
                                String strTimeOffSet = this.obCommonFun.GetTimeZone();
                                CytazaStaticData.blWelcome = true;
                                if (obSignUpMessage.number == null || obSignUpMessage.number.Length == 0)
                                {
                                    obSignUpMessage.number = obSignUpMessage.id;
                                }
                                if (obSignUpMessage.type == null || obSignUpMessage.type.Length == 0)
                                {
                                    obSignUpMessage.type = "none";
                                }
                                if (obSignUpMessage.network == null)
                                {
                                    obSignUpMessage.network = "";
                                }
                                if (obSignUpMessage.networkname == null)
                                {
                                    obSignUpMessage.networkname = "";
                                }
                                if (obSignUpMessage.networkdescription == null)
                                {
                                    obSignUpMessage.networkdescription = "";
                                }
                                if (obSignUpMessage.networklogo == null)
                                {
                                    obSignUpMessage.networklogo = "";
                                }
                                if (obSignUpMessage.features == null)
                                {
                                    obSignUpMessage.features = "";
                                }
                                if (obSignUpMessage.@protected == null)
                                {
                                    obSignUpMessage.@protected = "";
                                }
                                if (obSignUpMessage.dialogue == null || obSignUpMessage.dialogue == "0")
                                {
                                    obSignUpMessage.dialogue = "";
                                }
                                if (obSignUpMessage.dialoguemember == null || obSignUpMessage.dialoguemember == "0")
                                {
                                    obSignUpMessage.dialoguemember = "";
                                }
                                if (obSignUpMessage.dialoguecommunity == null)
                                {
                                    obSignUpMessage.dialoguecommunity = "";
                                }
                                if (obSignUpMessage.notify == null)
                                {
                                    obSignUpMessage.notify = "";
                                }
                                if (obSignUpMessage.notifyport == null)
                                {
                                    obSignUpMessage.notifyport = "";
                                }
                                if (obSignUpMessage.connect == null)
                                {
                                    obSignUpMessage.connect = "";
                                }
                                if (obSignUpMessage.connectport == null)
                                {
                                    obSignUpMessage.connectport = "";
                                }
                                if (obSignUpMessage.update == null)
                                {
                                    obSignUpMessage.update = "";
                                }
                                LoginAndLoadHome(
                                        obSignUpMessage.session,
                                        obSignUpMessage.name,
                                        strTimeOffSet,
                                        obSignUpMessage.password,
                                        obSignUpMessage.id,
                                        obSignUpMessage.number,
                                        obSignUpMessage.type,
                                        this.blAlwaysActiveCheckBox,
                                        this.blConditaionAllwaysActive,
                                        obSignUpMessage.version,
                                        obSignUpMessage.url,
                                        obSignUpMessage.apps,
                                        obSignUpMessage.settings,
                                        obSignUpMessage.image,
                                        obSignUpMessage.thumbnail,
                                        obSignUpMessage.imagedatetime,
                                        obSignUpMessage.required,
                                        obSignUpMessage.function,
                                        obSignUpMessage.availability,
                                        obSignUpMessage.network,
                                        obSignUpMessage.networkname,
                                        obSignUpMessage.networkdescription,
                                        obSignUpMessage.networklogo,
                                        obSignUpMessage.features,
                                        true,
                                        "autosignup",
                                        obSignUpMessage.networks,
                                        obSignUpMessage.@protected,
                                        obSignUpMessage.dialogue,
                                        obSignUpMessage.dialoguemember,
                                        obSignUpMessage.dialoguecommunity,
                                        "",
                                        obSignUpMessage.notify,
                                        obSignUpMessage.notifyport,
                                        obSignUpMessage.connect,
                                        obSignUpMessage.connectport,
                                        obSignUpMessage.update
                                     );
                            }

                        }
                        else
                        {
                            evtShowError?.Invoke(2, null);
                        }
                    }
                    else
                    {
                        evtShowError?.Invoke(2, null);
                    }

                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee.StackTrace);
                }
            }
            finally
            {
                // Hides the "login" progress, the same name loginInThread uses.
                evtHideProgress?.Invoke("login", null);
            }
        }

        //// OTP-pass
        public void NewPassword(BinaryFormating obBF, String strRef, string strHidingUIName)
        {
            // Asks the server, on a background thread, for a new password for strRef. Status "1"
            // raises evtSentOTP; any other status or an empty reply raises error 1. The finally
            // hides the progress named by strHidingUIName. A reply without a status key throws and
            // is only printed, so no error event appears.
            try
            {
                Thread td = new Thread(
                    () =>
                    {
                        try
                        {
                            try
                            {    
                                WebServiceAPI obAPI = new WebServiceAPI();
                                string strTimeZone = this.obCommonFun.GetTimeZone();
                                string strWebRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "newpassword", "", "ref", strRef);
                                if (!string.IsNullOrEmpty(strWebRetval))
                                {
                                    Dictionary<string, string> dicRetval = obAPI.GetServiceResponse(strWebRetval);
                                    if (dicRetval["status"] == "1")
                                    {
                                        evtSentOTP?.Invoke(strRef, null);
                                    }
                                    else
                                    {
                                        evtShowError?.Invoke(1, null);
                                    }

                                }
                                else
                                {
                                    evtShowError?.Invoke(1, null);
                                }
                            }
                            catch (Exception ee)
                            {
                                Console.WriteLine(ee.StackTrace);
                            }
                        }
                        finally
                        {
                            evtHideProgress?.Invoke(strHidingUIName, null);
                        }
                    });
                td.IsBackground = true;
                td.Start();
            }
            catch(Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }
        /// <summary>
        /// Synchronous password check for strRef. It returns the parsed reply, or null when the
        /// reply is empty or the call throws, so callers must handle null.
        /// </summary>
        public Dictionary<string, string> VerifyPassword(BinaryFormating obBF, String strRef, string strPassword, string strHidingUIName)
        {
            Dictionary<string, string> dicRetval = null;
            try
            {
                WebServiceAPI obAPI = new WebServiceAPI();
                string strWebRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "verifypassword", "", "ref", strRef, "password", strPassword);
                if (!string.IsNullOrEmpty(strWebRetval))
                {
                    dicRetval = obAPI.GetServiceResponse(strWebRetval);
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
            return dicRetval;
        }
        /// <summary>
        /// Background wrapper around AccountOtpMainThread. A null result, from an empty reply or an
        /// exception, gives error 3; status "1" gives evtResentOTP; any other status gives error 2.
        /// Each event carries strHidingUIName.
        /// </summary>
        public void AccountOtp(BinaryFormating obBF, String strRef, String strType, string strHidingUIName)
        {
            try
            {
                Thread td = new Thread(
                    () =>
                    {
                        try
                        {
                            try
                            {
                                WebServiceAPI obAPI = new WebServiceAPI();
                                Dictionary<string, string> dicRetval = AccountOtpMainThread(obBF, strRef, strType, strHidingUIName);
                                if (dicRetval != null)
                                {
                                    // A dictionary without a status key throws here; the catch
                                    // prints it, and only the progress event from the finally
                                    // follows.
                                    if (dicRetval["status"] == "1")
                                    {
                                        evtResentOTP?.Invoke(strRef, strHidingUIName);
                                    }
                                    else
                                    {
                                        evtShowError?.Invoke(2, strHidingUIName);
                                    }
                                }
                                else
                                {
                                    evtShowError?.Invoke(3, strHidingUIName);
                                }
                            }
                            catch (Exception ee)
                            {
                                Console.WriteLine(ee.StackTrace);
                            }
                        }
                        finally
                        {
                            evtHideProgress?.Invoke(strHidingUIName, null);
                        }
                    });
                td.IsBackground = true;
                td.Start();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }

        /// <summary>
        /// Synchronous request for an account OTP of the given type. It returns the parsed reply or
        /// null. AccountOtp calls it on its own thread.
        /// </summary>
        public Dictionary<string, string> AccountOtpMainThread(BinaryFormating obBF, String strRef, String strType, string strHidingUIName)
        {
            Dictionary<string, string> dicRetval = null;
            try
            {
                WebServiceAPI obAPI = new WebServiceAPI();
                string strLocTimeZone = this.obCommonFun.GetTimeZone();
                String strGetPost = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "accountotp", "", "ref", strRef, "type", strType);
                if (!string.IsNullOrEmpty(strGetPost))
                {
                    dicRetval = obAPI.GetServiceResponse(strGetPost);
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
            return dicRetval;
        }
        /// <summary>
        /// Confirms an OTP on a background thread. On status "1", the accepted ref, otp, type and
        /// page name are packed into one dictionary for evtVerifiedOTP. Any other status gives
        /// error 1, and an empty reply gives error 0.
        /// </summary>
        public void AccountConfirm(BinaryFormating obBF, String strRef, String strCode, String strType, string strHidingUIName)
        {
            try
            {
                Thread td = new Thread(
                    () =>
                    {
                        try
                        {    
                            try
                            {
                                WebServiceAPI obAPI = new WebServiceAPI();
                                string strTimeZone = this.obCommonFun.GetTimeZone();
                                string strWebRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "accountconfirm", "", "app", CytazaStaticData.strApiId, "ref", strRef, "otp", strCode, "type", strType);
                                if (!string.IsNullOrEmpty(strWebRetval))
                                {
                                    Dictionary<string, string> dicRetval = obAPI.GetServiceResponse(strWebRetval);
                                    // A reply without a status key throws; the catch prints it,
                                    // and no error event is raised.
                                    if (dicRetval["status"] == "1")
                                    {
                                        Dictionary<string, string> dicVerify = new Dictionary<string, string>();
                                        dicVerify.Add("ref", strRef);
                                        dicVerify.Add("otp", strCode);
                                        dicVerify.Add("type", strType);
                                        dicVerify.Add("pagename", strHidingUIName);
                                        evtVerifiedOTP?.Invoke(strRef, dicVerify);
                                    }
                                    else
                                    {
                                        evtShowError?.Invoke(1, strHidingUIName);
                                    }

                                }
                                else
                                {
                                    evtShowError?.Invoke(0, strHidingUIName);
                                }
                            }
                            catch (Exception ee)
                            {
                                Console.WriteLine(ee.StackTrace);
                            }
                        }
                        finally
                        {
                            evtHideProgress?.Invoke(strHidingUIName, null);
                        }
                    });
                td.IsBackground = true;
                td.Start();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }
        /// <summary>
        /// Raises the home event with a null sender and an empty caller name. Unlike the other home
        /// paths, it leaves login at 0, so the polling thread keeps running.
        /// </summary>
        public void GotoHome()
        {
            try
            {
                evtShowHomeScreen?.Invoke(null, "");
            }
            catch(Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }
        
        /// <summary>
        /// Sets a password with an OTP through the endpoint named by strAPIName, sending the same
        /// password as password1 and password2, then logs in with the returned session. Rejected or
        /// empty replies raise error 1 with the page name. It runs on a background thread.
        /// </summary>
        public void NewPasswordSet(BinaryFormating obBF, String strAPIName, string strRef, String strCode, string strPassword, string strPageName)
        {
            try
            {
                Thread td = new Thread(
                    () =>
                    {
                        try
                        {
                            try
                            {
                                WebServiceAPI obAPI = new WebServiceAPI();
                                string strTimeZone = this.obCommonFun.GetTimeZone();
                                // The time zone is sent as to, as in the login call.
                                string strWebRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, strAPIName, "", "app", CytazaStaticData.strApiId, "ref", strRef, "otp", strCode, "password1", strPassword, "password2", strPassword, "to", strTimeZone);
                                if (!string.IsNullOrEmpty(strWebRetval))
                                {
                                    LoginStatus obLoginStatus = (LoginStatus)obAPI.GetServiceResponse(strWebRetval, typeof(LoginStatus));
                                    // Status 1 means the password was accepted and the reply
                                    // carries a usable session.
                                    if (obLoginStatus.status == 1)
                                    {
                                        string strVersion = CytazaStaticData.appVersion.Replace(".", "");
                                        string strTimeOffSet = CommonFunction.GetInstance().GetTimeZone();
                                        string strLocMemberNumber = "";
                                        if (obLoginStatus.number != null && obLoginStatus.number.Length > 0)
                                        {
                                            strLocMemberNumber = obLoginStatus.number;
                                        }
                                        else
                                        {
                                            strLocMemberNumber = obLoginStatus.id;
                                        }
                                        if (obLoginStatus.type == null || obLoginStatus.type.Length == 0)
                                        {
                                            obLoginStatus.type = "none";
                                        }
                                        if (obLoginStatus.network == null)
                                        {
                                            obLoginStatus.network = "";
                                        }
                                        if (obLoginStatus.networkname == null)
                                        {
                                            obLoginStatus.networkname = "";
                                        }
                                        if (obLoginStatus.networkdescription == null)
                                        {
                                            obLoginStatus.networkdescription = "";
                                        }
                                        if (obLoginStatus.networklogo == null)
                                        {
                                            obLoginStatus.networklogo = "";
                                        }
                                        if (obLoginStatus.features == null)
                                        {
                                            obLoginStatus.features = "";
                                        }
                                        if (obLoginStatus.@protected == null)
                                        {
                                            obLoginStatus.@protected = "";
                                        }
                                        if (obLoginStatus.dialogue == null || obLoginStatus.dialogue == "0")
                                        {
                                            obLoginStatus.dialogue = "";
                                        }
                                        if (obLoginStatus.dialoguemember == null || obLoginStatus.dialoguemember == "0")
                                        {
                                            obLoginStatus.dialoguemember = "";
                                        }
                                        if (obLoginStatus.dialoguecommunity == null)
                                        {
                                            obLoginStatus.dialoguecommunity = "";
                                        }
                                        if (obLoginStatus.notify == null)
                                        {
                                            obLoginStatus.notify = "";
                                        }
                                        if (obLoginStatus.notifyport == null)
                                        {
                                            obLoginStatus.notifyport = "";
                                        }
                                        if (obLoginStatus.connect == null)
                                        {
                                            obLoginStatus.connect = "";
                                        }
                                        if (obLoginStatus.connectport == null)
                                        {
                                            obLoginStatus.connectport = "";
                                        }
                                        if (obLoginStatus.update == null)
                                        {
                                            obLoginStatus.update = "";
                                        }
                                        // Example: strPageName "SignUp" passes false, so the
                                        // config is not written and remembered credentials go into
                                        // the in-memory session instead of SaveCred. Any other
                                        // page passes true. strRef is passed as the email.
                                        LoginAndLoadHome(
                                            obLoginStatus.session,
                                            obLoginStatus.name,
                                            strTimeOffSet,
                                            strPassword,
                                            obLoginStatus.id,
                                            strLocMemberNumber,
                                            obLoginStatus.type,
                                            this.blAlwaysActiveCheckBox,
                                            this.blConditaionAllwaysActive,
                                            obLoginStatus.version,
                                            obLoginStatus.url,
                                            obLoginStatus.apps,
                                            obLoginStatus.settings,
                                            obLoginStatus.image,
                                            obLoginStatus.thumbnail,
                                            obLoginStatus.imagedatetime,
                                            obLoginStatus.required,
                                            obLoginStatus.function,
                                            obLoginStatus.availability,
                                            obLoginStatus.network,
                                            obLoginStatus.networkname,
                                            obLoginStatus.networkdescription,
                                            obLoginStatus.networklogo,
                                            obLoginStatus.features,
                                            strPageName != "SignUp",
                                            strPageName,
                                            obLoginStatus.networks,
                                            obLoginStatus.@protected,
                                            obLoginStatus.dialogue,
                                            obLoginStatus.dialoguemember,
                                            obLoginStatus.dialoguecommunity,
                                            strRef,
                                            obLoginStatus.notify,
                                            obLoginStatus.notifyport,
                                            obLoginStatus.connect,
                                            obLoginStatus.connectport,
                                            obLoginStatus.update
                                        );
                                    }
                                    else
                                    {
                                        evtShowError?.Invoke(1, strPageName);
                                    }

                                }
                                else
                                {
                                    evtShowError?.Invoke(1, strPageName);
                                }

                            }
                            catch (Exception ee)
                            {
                                Console.WriteLine(ee.StackTrace);
                            }
                        }
                        finally
                        {
                            evtHideProgress?.Invoke(strPageName, null);
                        }
                    });
                td.IsBackground = true;
                td.Start();
            }
            catch(Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }

        // Progress
        public void HideProgress(object sender, EventArgs e)
        {
            // Lets outside code raise evtHideProgress, since a C# event can only be invoked from
            // inside its class. Sender and args pass through unchanged.
            try
            {
                evtHideProgress?.Invoke(sender, e);
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
        }

        // Verify Email
        public void VerifyAccount(BinaryFormating obBF, string strRef, string strHidingUIName)
        {
            // Asks the server about an account on a background thread and forwards the reply
            // dictionary through evtVerifyAccount. It raises error 1 when the reply parses to null
            // and -1 when the reply is empty.
            try
            {
                
                Thread td = new Thread(
                    () =>
                    {
                        try
                        {
                            
                            try
                            {
                                
                                WebServiceAPI obAPI = new WebServiceAPI();
                                string strTimeZone = this.obCommonFun.GetTimeZone();
                                string strWebRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "verifyaccount", "", "app", CytazaStaticData.strApiId, "ref", strRef);
                                if (!string.IsNullOrEmpty(strWebRetval))
                                {
                                    Dictionary<string, string> dicRetval = obAPI.GetServiceResponse(strWebRetval);
                                    if (dicRetval != null)
                                    {
                                        // The reference is added under "email" so handlers get it
                                        // with the reply. If the reply already has an email key,
                                        // Add throws, the catch prints it, and no event is raised.
                                        dicRetval.Add("email", strRef);
                                        // Args are the datastatus value, or an empty string when
                                        // the reply has none.
                                        evtVerifyAccount?.Invoke(dicRetval, dicRetval.ContainsKey("datastatus") ? dicRetval["datastatus"] : "");
                                    }
                                    else
                                    {
                                        evtShowError?.Invoke(1, strHidingUIName);
                                    }

                                }
                                else
                                {
                                    
                                    evtShowError?.Invoke(-1, strHidingUIName);
                                }

                            }
                            catch (Exception ee)
                            {
                                Console.WriteLine(ee.StackTrace);
                            }
                        }
                        finally
                        {
                            evtHideProgress?.Invoke(strHidingUIName, null);
                        }
                    });
                td.IsBackground = true;
                td.Start();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
            

        }

        /// <summary>
        /// Synchronous ping of the current base URL. It returns the parsed reply, or null on an
        /// empty reply or an exception. Unlike checkInternetFun, it does not touch the internet
        /// value or rotate URLs.
        /// </summary>
        public Dictionary<string, string> Ping()
        {
            Dictionary<string, string> dicRetval = null;
            try
            {
                WebServiceAPI obAPI = new WebServiceAPI();

                string strWebRetval = obAPI.GetPost(CytazaStaticData.strBaseAPIURL, "ping", "");
                if (!string.IsNullOrEmpty(strWebRetval))
                {
                    dicRetval = obAPI.GetServiceResponse(strWebRetval);
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.StackTrace);
            }
            return dicRetval;
        }
        
    }
}
