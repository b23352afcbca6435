/*
 * Wraps the account web service calls of the client: account details, the country, language and
 * gender pick lists, logout, password, PIN and passcode changes, profile edits, account closing,
 * and avatar and profile image handling. Most public methods raise evtShowProgress on the caller's
 * thread, do the request on a background thread, hand the result to subscribers as the sender of
 * an event, and raise evtHideProgress in a finally block. VerifyPin, EmailProtected,
 * VerifyPasscode and EditAccountDialogue instead block the caller and return a result code. The
 * session token, the base URL and the cached image paths are shared through CytazaStaticData, and
 * the app config file is rewritten when image or dialogue data changes and deleted on logout.
 * GetCountries chains into GetLanguages, which chains into GetGenders, so one call refills all
 * three lists in that order. Events raised from a worker run their handlers on that worker thread,
 * not on the thread that called the method.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TelleTra.Logic;
using TelleTra.Model;
using System.Windows;
using VisualPanel;
using System.IO;

namespace TelleTra
{
    /// <summary>
    /// Holds no request state between calls apart from the three pick lists and the folder paths;
    /// every request builds its own WebServiceAPI and reads the session token from CytazaStaticData
    /// when it runs.
    /// </summary>
    public class AccountsLogic
    {
        #region "Event Declaration"
        /// <summary>
        /// Raised by GetAccdata with the parsed BasicAccountDetails as sender, after the profile
        /// images have been checked or downloaded.
        /// </summary>
        public event EventHandler evtGetAccData;
        /// <summary>
        /// Raised once at the start of each asynchronous request, so the GetCountries chain raises
        /// it three times, once per stage.
        /// </summary>
        public event EventHandler evtShowProgress;
        /// <summary>
        /// Raised from the worker's finally block, so it fires after failures too; GetAvatarList
        /// raises it twice on success, once before its avatar downloads start and once after they
        /// end.
        /// </summary>
        public event EventHandler evtHideProgress;
        /// <summary>
        /// The sender of this event and of evtEditPIN, evtEditPasscode and evtCloseAccount is the
        /// response dictionary as returned by the service; handlers read its "status" entry
        /// themselves.
        /// </summary>
        public event EventHandler evtEditPassword;
        public event EventHandler evtEditPIN;
        public event EventHandler evtEditPasscode;
        /// <summary>
        /// Shared by EditAccount, EditAccountName and EditAccountNameGender; the sender dictionary
        /// carries an extra "updatedname" entry with the name as it was sent.
        /// </summary>
        public event EventHandler evtEditAccount;
        public event EventHandler evtCloseAccount;
        /// <summary>
        /// Sender is the list of VisualPanelData built by GetAvatarList, before any avatar download
        /// has run.
        /// </summary>
        public event EventHandler evtDisplayAvatars;
        /// <summary>
        /// Sender is one VisualPanelData whose strImagePath now points to a freshly downloaded
        /// avatar file and whose strType is "yes".
        /// </summary>
        public event EventHandler evtUpdateAvatar;
        /// <summary>
        /// Sender is the full profile image path string built from the server's imagedatetime
        /// value.
        /// </summary>
        public event EventHandler evtUpdateProfile;

        /// <summary>
        /// Sender is the boxed blApi flag and the event argument is isRuninMainThread, so a handler
        /// can tell whether the server was told and which thread it runs on.
        /// </summary>
        public event EventHandler<Boolean> evtLogout;
        #endregion

        #region "Variable Declaration"
        /// <summary>
        /// The folder paths are joined to file names by plain string concatenation, so each one
        /// must end with a directory separator for files to land inside the folder.
        /// </summary>
        public string strPathMemberProfileFolder;
        public string strPathMemberProfileAvatarFolder;
        /// <summary>
        /// Deleted with all its contents and recreated before each thumbnail download, so right
        /// after a download it holds only the newest thumbnail, or nothing if that download failed.
        /// </summary>
        public string strPathMemberProfileThaumbnailFolder;
        /// <summary>
        /// Handled like the thumbnail folder: wiped and recreated before each full image download.
        /// </summary>
        public string strPathMemberProfileImageFolder;
        /// <summary>
        /// Checked only by GetAccdata; when false, account details are delivered without touching
        /// the image folders or the session image fields.
        /// </summary>
        public Boolean isProfileImageAvailable = false;

        /// <summary>
        /// Singleton shared with the rest of the program; used here for writing the config, saving
        /// credentials, creating folders, converting text fields and supplying the last argument of
        /// each download and upload.
        /// </summary>
        public TelleTra.Logic.CommonFunction obCommonFunction;
        /// <summary>
        /// Cleared and refilled in place on a worker thread, so a reader holding this reference
        /// sees it grow while a fetch runs; after a successful fetch the first entry is the "none"
        /// row.
        /// </summary>
        public List<VisualPanelData> lstCountries;
        public List<VisualPanelData> lstLanguages;
        public List<VisualPanelData> lstGenders;
        #endregion

        /// <summary>
        /// Only stores the paths and flag and creates empty lists, so the lists are non-null before
        /// any fetch; no request is made until a method is called.
        /// </summary>
        public AccountsLogic(string strPathMemberProfileFolder, string strPathMemberProfileAvatarFolder,string strPathMemberProfileThaumbnailFolder,string strPathMemberProfileImageFolder, bool isProfileImageAvailable)
        {
            lstCountries = new List<VisualPanelData>();
            lstLanguages = new List<VisualPanelData>();
            lstGenders = new List<VisualPanelData>();
            obCommonFunction = TelleTra.Logic.CommonFunction.GetInstance();
            this.strPathMemberProfileFolder = strPathMemberProfileFolder;
            this.strPathMemberProfileAvatarFolder = strPathMemberProfileAvatarFolder;
            this.strPathMemberProfileImageFolder = strPathMemberProfileImageFolder;
            this.strPathMemberProfileThaumbnailFolder = strPathMemberProfileThaumbnailFolder;
            this.isProfileImageAvailable = isProfileImageAvailable;
        }

        /// <summary>
        /// Posts the "account" action, parses the reply into BasicAccountDetails and converts its
        /// born text to borndt. When the reply is empty or its status is not 1, nothing but
        /// evtHideProgress is raised.
        /// </summary>
        public void GetAccdata()
        {
            try
            {

                // Raised on the caller's thread before the worker exists, so progress shows even
                // if the thread fails to start.
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"
                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        // GetPost takes the base URL, the action name and the session token, then
                        // name and value pairs in other calls; an empty reply is treated as no
                        // response.
                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "account", CytazaStaticData.obSessionStatus.strSessionStatus);

                        if (strResponse != string.Empty)
                        {
                            BasicAccountDetails objMain = (BasicAccountDetails)obWebServiceAPI.GetServiceResponse(strResponse, typeof(BasicAccountDetails));

                            if (objMain.status == 1)
                            {
                                // A null or empty born sets borndt to null; a value DateTime.Parse
                                // rejects leaves borndt as deserialized, writes the trace and
                                // carries on, so one bad date does not drop the whole account.
                                if (objMain.born != null && objMain.born.Length > 0)
                                {
                                    try
                                    {
                                        objMain.borndt = DateTime.Parse(objMain.born);
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.StackTrace);
                                    }
                                }
                                else
                                {
                                    objMain.borndt = null;
                                }

                                // Runs before evtGetAccData, so
                                // CytazaStaticData.strProfileThumbnail and strProfileImage already
                                // hold the current paths when handlers run.
                                if (isProfileImageAvailable)
                                    DownloadAndShowThumbnail(objMain);

                                if (evtGetAccData != null)
                                {
                                    evtGetAccData(objMain, null);
                                }
                            }
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // In finally so the progress indicator is hidden after a parse error or a
                        // failed request as well.
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                // A background thread does not keep the process alive at shutdown, so an
                // unfinished request cannot block the application from exiting.
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                // Catches only failures in creating or starting the thread or in the
                // evtShowProgress handlers; worker exceptions are handled inside the lambda.
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Copies the server's image fields into the session, saves the config, then for the
        /// thumbnail and the full image either reuses a local file named after imagedatetime or
        /// downloads it. The two images are handled independently, so one can be cached while the
        /// other is fetched.
        /// </summary>
        private void DownloadAndShowThumbnail(BasicAccountDetails obBasicAccountDetails)
        {
            try
            {
                TelleTra.Logic.CommonFunction obCommonFunction = TelleTra.Logic.CommonFunction.GetInstance();

                // The session and config are updated before the downloads, so the saved config
                // holds the server's image URLs and timestamp even if the downloads then fail.
                CytazaStaticData.obSessionStatus.strImageDateTime = obBasicAccountDetails.imagedatetime;
                CytazaStaticData.obSessionStatus.strImage = obBasicAccountDetails.image;
                CytazaStaticData.obSessionStatus.strThumbnail = obBasicAccountDetails.thumbnail;

                obCommonFunction.WriteConfig(CytazaStaticData.obSessionStatus, CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile);

                // The file name changes whenever the server's imagedatetime changes, which makes a
                // changed image miss the cache; for example imagedatetime "A" gives "A.png", and a
                // null value gives "new.png".
                String strFileName = obBasicAccountDetails.imagedatetime != null ? obBasicAccountDetails.imagedatetime + ".png" : "new.png";
                // Cache hit: the path is published with no network access and the folder is left
                // as it is.
                if (File.Exists(strPathMemberProfileThaumbnailFolder + strFileName))
                {
                    CytazaStaticData.strProfileThumbnail = strPathMemberProfileThaumbnailFolder + strFileName;
                }
                else
                {
                    int intProgress = 0;
                    WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                    // Removing the whole folder drops every older thumbnail, so the file name
                    // tested above is the only one that can exist afterwards.
                    if (Directory.Exists(strPathMemberProfileThaumbnailFolder))
                    {
                        Directory.Delete(strPathMemberProfileThaumbnailFolder, true);
                    }
                    obCommonFunction.CreateDirectory(strPathMemberProfileThaumbnailFolder);
                    // DownloadFile reports progress through the ref argument; only a value of
                    // exactly 100 counts as a complete file.
                    obWebServiceAPI.DownloadFile(CytazaStaticData.obSessionStatus.strThumbnail, strPathMemberProfileThaumbnailFolder + strFileName, ref intProgress, obCommonFunction.GetInternetValue());
                    if (intProgress == 100)
                    {
                        CytazaStaticData.strProfileThumbnail = strPathMemberProfileThaumbnailFolder + strFileName;
                    }
                    else
                    {
                        // A partial file is removed so that a later call does not find it with
                        // File.Exists and treat it as a cached image.
                        if (File.Exists(strPathMemberProfileThaumbnailFolder + strFileName))
                        {
                            File.Delete(strPathMemberProfileThaumbnailFolder + strFileName);
                        }
                    }
                }
                // Same cache check for the full image; it runs whatever the thumbnail result was,
                // and the shared try means an exception in the thumbnail step skips it.
                if (File.Exists(strPathMemberProfileImageFolder + strFileName))
                {
                    CytazaStaticData.strProfileImage = strPathMemberProfileImageFolder + strFileName;
                }
                else
                {
                    int intProgress = 0;
                    // Wipes the image folder only on a cache miss, leaving one file at most after
                    // the download.
                    if (Directory.Exists(strPathMemberProfileImageFolder))
                    {
                        Directory.Delete(strPathMemberProfileImageFolder, true);
                    }
                    obCommonFunction.CreateDirectory(strPathMemberProfileImageFolder);
                    WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                    obWebServiceAPI.DownloadFile(CytazaStaticData.obSessionStatus.strImage, strPathMemberProfileImageFolder + strFileName, ref intProgress, obCommonFunction.GetInternetValue());
                    if (intProgress == 100)
                    {
                        CytazaStaticData.strProfileImage = strPathMemberProfileImageFolder + strFileName;
                    }
                    else
                    {
                        if (File.Exists(strPathMemberProfileImageFolder + strFileName))
                        {
                            File.Delete(strPathMemberProfileImageFolder + strFileName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception here is only logged, and GetAccdata still goes on to raise
                // evtGetAccData with the account data.
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Posts "countries" and builds lstCountries with a leading "none" row, trying two reply
        /// shapes in turn. Whatever the outcome, the finally block starts GetLanguages with the
        /// same arguments, which in turn starts GetGenders.
        /// </summary>
        public void GetCountries(string strImagePath, bool isNewStyleLanguageAPI)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"
                        // The list is a public field that outside code can set to null, so it is
                        // recreated rather than cleared in that case.
                        if (lstCountries != null)
                        {
                            lstCountries.Clear();
                        }
                        else
                        {
                            lstCountries = new List<VisualPanelData>();
                        }
                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "countries", CytazaStaticData.obSessionStatus.strSessionStatus);
                        if (strResponse != string.Empty)
                        {
                            try
                            {
                                // First shape: countries is a map from id to display name.
                                CountriesResponse objMain = (CountriesResponse)obWebServiceAPI.GetServiceResponse(strResponse, typeof(CountriesResponse));
                                // The "none" row is added only when the reply parses with status 1
                                // and a non-null map, so a failed reply leaves the list empty.
                                if (objMain.status == 1 && objMain.countries != null)
                                {
                                    lstCountries.Add(new VisualPanelData() { strId = "none", strName = "None", strImagePath = strImagePath + "country.png" });

                                    // Row order follows the map's own enumeration order; every row
                                    // uses the same country.png image.
                                    foreach (String strKey in objMain.countries.Keys)
                                    {
                                        lstCountries.Add(new VisualPanelData() { strId = strKey, strName = objMain.countries[strKey], strImagePath = strImagePath + "country.png" });
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Second shape: countries is a list of IdName objects; this runs
                                // only when the first parse or its loop throws.
                                try
                                {
                                    CountriesResponse1 objMain = (CountriesResponse1)obWebServiceAPI.GetServiceResponse(strResponse, typeof(CountriesResponse1));
                                    if (objMain.status == 1 && objMain.countries != null)
                                    {
                                        lstCountries.Add(new VisualPanelData() { strId = "none", strName = "None", strImagePath = strImagePath + "country.png" });

                                        // Each IdName gives its id and name directly, with the
                                        // same "none" row placed first.
                                        foreach (IdName obIdName in objMain.countries)
                                        {
                                            lstCountries.Add(new VisualPanelData() { strId = obIdName.id, strName = obIdName.name, strImagePath = strImagePath + "country.png" });
                                        }
                                    }
                                }
                                catch (Exception exs)
                                {
                                    Console.WriteLine(exs.StackTrace);
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Progress is hidden before GetLanguages shows it again, so subscribers
                        // see a separate show and hide pair for each stage of the chain.
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);

                        // Called even when the countries request failed, so the language and
                        // gender lists are still refreshed.
                        GetLanguages(strImagePath, isNewStyleLanguageAPI);
                    }
                        #endregion
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Posts "languages" and fills lstLanguages; isNewStyleLanguageAPI picks the reply type,
        /// map based for false and list based for true. Ends by starting GetGenders from its
        /// finally block.
        /// </summary>
        public void GetLanguages(string strImagePath, bool isNewStyleLanguageAPI)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"
                        if (lstLanguages != null)
                        {
                            lstLanguages.Clear();
                        }
                        else
                        {
                            lstLanguages = new List<VisualPanelData>();
                        }

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();


                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "languages", CytazaStaticData.obSessionStatus.strSessionStatus);
                        if (strResponse != string.Empty)
                        {
                            // Old style: list and languages are both maps from id to name; list
                            // wins when both are present, and languages is read only when list is
                            // null.
                            if (isNewStyleLanguageAPI == false)
                            {
                                LanguageResponse objMain = (LanguageResponse)obWebServiceAPI.GetServiceResponse(strResponse, typeof(LanguageResponse));
                                if (objMain.status == 1)
                                {
                                    // The "none" row is added on status 1 even when both
                                    // collections are null, so such a reply gives a one-row list.
                                    lstLanguages.Add(new VisualPanelData() { strId = "none", strName = "None", strImagePath = strImagePath + "language.png" });

                                    if (objMain.list != null)
                                    {
                                        foreach (String strKey in objMain.list.Keys)
                                        {
                                            lstLanguages.Add(new VisualPanelData() { strId = strKey, strName = objMain.list[strKey], strImagePath = strImagePath + "language.png" });
                                        }
                                    }
                                    else if (objMain.languages != null)
                                    {
                                        foreach (String strKey in objMain.languages.Keys)
                                        {
                                            lstLanguages.Add(new VisualPanelData() { strId = strKey, strName = objMain.languages[strKey], strImagePath = strImagePath + "language.png" });
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // New style: list holds ListData items and languages holds
                                // LanguageData items, each with id and name, and list again takes
                                // precedence.
                                NewLanguageResponse objMain = (NewLanguageResponse)obWebServiceAPI.GetServiceResponse(strResponse, typeof(NewLanguageResponse));
                                if (objMain.status == 1)
                                {
                                    lstLanguages.Add(new VisualPanelData() { strId = "none", strName = "None", strImagePath = strImagePath + "language.png" });

                                    if (objMain.list != null)
                                    {
                                        foreach (ListData objList in objMain.list)
                                        {
                                            lstLanguages.Add(new VisualPanelData() { strId = objList.id, strName = objList.name, strImagePath = strImagePath + "language.png" });
                                        }
                                    }
                                    else if (objMain.languages != null)
                                    {
                                        foreach (LanguageData objList in objMain.languages)
                                        {
                                            lstLanguages.Add(new VisualPanelData() { strId = objList.id, strName = objList.name, strImagePath = strImagePath + "language.png" });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);

                        // Always runs, so the gender list is rebuilt even when the language
                        // request failed.
                        GetGenders(strImagePath);
                    }
                        #endregion
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Builds a fixed four-entry gender list without any network call, yet keeps the same
        /// worker thread and show and hide pattern as the other list loaders.
        /// </summary>
        public void GetGenders(string strImagePath)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"

                        if (lstGenders != null)
                        {
                            lstGenders.Clear();
                        }
                        else
                        {
                            lstGenders = new List<VisualPanelData>();
                        }
                        // Entries are, in order, none, male, female and other; the lowercase ids
                        // are the values EditAccount and EditAccountNameGender pass on as gender.
                        lstGenders.Add(new VisualPanelData() { strId = "none", strName = "None", strImagePath = strImagePath + "genders.png" });
                        lstGenders.Add(new VisualPanelData() { strId = "male", strName = "Male", strImagePath = strImagePath + "males.png" });
                        lstGenders.Add(new VisualPanelData() { strId = "female", strName = "Female", strImagePath = strImagePath + "females.png" });
                        lstGenders.Add(new VisualPanelData() { strId = "other", strName = "Other", strImagePath = strImagePath + "otherss.png" });
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Optionally tells the server to log out, then deletes the app config file and raises
        /// evtLogout. isRuninMainThread true runs every step on the caller's thread and blocks
        /// until done; false runs them on a worker.
        /// </summary>
        public void Logout(bool blApi, bool isRuninMainThread)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                if (isRuninMainThread == false)
                {
                    Thread t = new Thread(() =>
                    {
                        try
                        {
                            // When blApi is false only the local steps run: the config file is
                            // removed and evtLogout is still raised.
                            if (blApi)
                            {
                                WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                                // The reply is not examined, so the local logout goes ahead
                                // whatever the server answers.
                                string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "logout", CytazaStaticData.obSessionStatus.strSessionStatus);
                            }

                            // Same path WriteConfig uses elsewhere in this class, so deleting it
                            // removes the saved session token and image fields.
                            String strAppConfigPath = CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile;

                            if (File.Exists(strAppConfigPath))
                                File.Delete(strAppConfigPath);

                            // Raised after the config file is gone and on the worker thread; if an
                            // exception occurs first, it is not raised at all.
                            if (evtLogout != null)
                            {
                                evtLogout(blApi, isRuninMainThread);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        finally
                        {
                            if (evtHideProgress != null)
                                evtHideProgress(null, null);
                        }
                    });
                    t.IsBackground = true;
                    t.Start();
                }
                else
                {
                    // Synchronous branch: the same three steps on the caller's thread, with
                    // exceptions caught by the outer handler, in which case evtLogout is not
                    // raised.
                    if (blApi)
                    {
                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "logout", CytazaStaticData.obSessionStatus.strSessionStatus);
                    }

                    String strAppConfigPath = CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile;

                    if (File.Exists(strAppConfigPath))
                        File.Delete(strAppConfigPath);

                    if (evtLogout != null)
                    {
                        evtLogout(blApi, isRuninMainThread);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Posts the current password, the new one twice and a "yes" or "no" signout choice to
        /// "editpassword". On status "1" it records the signout choice and, for some login options,
        /// stores the new credentials; evtEditPassword is raised for success and failure alike.
        /// </summary>
        public void EditPassword(String strCurrentPassword, String strNewPassword, String strConfirmPassword, bool isSignOut)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        // The isSignOut flag is sent as the strings "yes" or "no", not as a
                        // boolean.
                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editpassword", CytazaStaticData.obSessionStatus.strSessionStatus, "password", strCurrentPassword, "password1", strNewPassword, "password2", strConfirmPassword, "signout",isSignOut ? "yes" : "no");
                        if (strResponse != string.Empty)
                        {
                            Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);
                            // Indexing "status" throws KeyNotFoundException when the reply lacks
                            // it; the worker catch then logs it, evtEditPassword is skipped and
                            // only evtHideProgress fires.
                            if (objMain["status"] == "1")
                            {
                                // Set before the event is raised, so handlers can read the signout
                                // choice from CytazaStaticData.
                                CytazaStaticData.isChangePasswordSignout = isSignOut;  

                                // Only login options 2 and 3 get the new password saved against
                                // the member id; for any other value stored credentials are left
                                // untouched.
                                if(CytazaStaticData.obSettingDetails.intLoginOption ==2 || CytazaStaticData.obSettingDetails.intLoginOption==3)
                                {
                                    obCommonFunction.SaveCred(CytazaStaticData.obSessionStatus.strMemberId, strNewPassword);
                                }
                            }

                            // Raised for any parsed reply, so handlers must check the "status"
                            // entry to tell success from failure.
                            if (evtEditPassword != null)
                            {
                                evtEditPassword(objMain, null);
                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Posts the current password and the new PIN twice to "editpin" and passes the reply
        /// dictionary on unchanged; no local state is updated here.
        /// </summary>
        public void EditPIN(String strCurrentPassword, String strNewPIN, String strConfirmPIN)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editpin", CytazaStaticData.obSessionStatus.strSessionStatus, "password", strCurrentPassword, "pin1", strNewPIN, "pin2", strConfirmPIN);
                        if (strResponse != string.Empty)
                        {
                            // No status check is made; the dictionary reaches evtEditPIN as
                            // parsed.
                            Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);
                            if (evtEditPIN != null)
                            {
                                evtEditPIN(objMain, null);
                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Blocks the caller while "verifypin" is posted. Returns 1 when status is "1", 0 for any
        /// other status, and -1 when the reply is empty or anything throws, including a reply
        /// without a status entry.
        /// </summary>
        public int VerifyPin(String strPin)
        {
            int resultPin = -1;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "verifypin", CytazaStaticData.obSessionStatus.strSessionStatus, "pin", strPin);
                if (strResponse != string.Empty)
                {
                    Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);
                    // A status of, for example, "0" or "2" gives 0; only the exact string "1"
                    // gives 1.
                    if (objMain["status"] == "1")
                    {
                        resultPin = 1;
                    }
                    else
                    {

                        resultPin = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return resultPin;
        }

        /// <summary>
        /// Blocking call that posts features, password and passcode to "editprotected" and returns
        /// the same codes as VerifyPin: 1 for status "1", 0 for another status, -1 for no reply or
        /// an exception.
        /// </summary>
        public int EmailProtected(String strFeatures, String strPassword, String strPasscode)
        {
            int resultEdit = -1;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editprotected"
                    , CytazaStaticData.obSessionStatus.strSessionStatus, "features", strFeatures, "password", strPassword, "passcode", strPasscode);
                if (strResponse != string.Empty)
                {
                    Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);
                    if (objMain["status"] == "1")
                    {
                        resultEdit = 1;
                    }
                    else
                    {

                        resultEdit = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return resultEdit;
        }
        
        /// <summary>
        /// Blocking check of a passcode against "verifypasscode", with the same 1, 0 and -1 results
        /// as VerifyPin.
        /// </summary>
        public int VerifyPasscode(String strPasscode)
        {
            int resultPasscode = -1;
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "verifypasscode", CytazaStaticData.obSessionStatus.strSessionStatus, "passcode", strPasscode);
                if (strResponse != string.Empty)
                {
                    Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);
                    if (objMain["status"] == "1")
                    {
                        resultPasscode = 1;
                    }
                    else
                    {

                        resultPasscode = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return resultPasscode;
        }

        /// <summary>
        /// Posts the current password and the new passcode twice to "editpasscode" and hands the
        /// reply dictionary to evtEditPasscode without checking its status.
        /// </summary>
        public void EditPasscode(String strCurrentPassword, String strNewPasscode, String strConfirmPasscode)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editpasscode",
                            CytazaStaticData.obSessionStatus.strSessionStatus, "password", strCurrentPassword, "passcode1", strNewPasscode, "passcode2", strConfirmPasscode);

                        if (strResponse != string.Empty)
                        {
                            Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);
                            if (evtEditPasscode != null)
                            {
                                evtEditPasscode(objMain, null);
                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Sends the full profile to "editaccount" on a worker. Name, description, email and mobile
        /// are passed through ReplaceSpecialCharToAscii first, while born, country, language and
        /// gender go out as given.
        /// </summary>
        public void EditAccount(String strName, String strBorn, String strCountryId, String strLanguageId, String strDescription, String strEmail, String strMobile, String strGender)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"
                        // Reassigns the captured parameters, so the converted name is both sent
                        // and reported back in "updatedname".
                        strName = obCommonFunction.ReplaceSpecialCharToAscii(strName);
                        strDescription = obCommonFunction.ReplaceSpecialCharToAscii(strDescription);
                        strEmail = obCommonFunction.ReplaceSpecialCharToAscii(strEmail);
                        strMobile = obCommonFunction.ReplaceSpecialCharToAscii(strMobile);

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        // The country and language ids are expected in the form of the strId
                        // values from lstCountries and lstLanguages, including "none" for no
                        // choice.
                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editaccount", CytazaStaticData.obSessionStatus.strSessionStatus, 
                            "name", strName, "email", strEmail, "mobile",strMobile, "born", strBorn, "country", strCountryId, "language", strLanguageId, "description", strDescription, "gender",strGender);

                        if (strResponse != string.Empty)
                        {
                            Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);

                            // Dictionary.Add throws ArgumentException if the reply already has an
                            // "updatedname" key, which would skip evtEditAccount; the entry lets
                            // handlers show the name as sent, since the reply itself is not
                            // checked here.
                            objMain.Add("updatedname", strName);
                            if (evtEditAccount != null)
                            {
                                evtEditAccount(objMain, null);
                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Sends only the converted name to "editaccount" and reports through evtEditAccount, the
        /// same event and "updatedname" entry as EditAccount.
        /// </summary>
        public void EditAccountName(String strName)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"
                        strName = obCommonFunction.ReplaceSpecialCharToAscii(strName);

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        // Only the name pair is posted, so the other profile fields are not
                        // included in this request.
                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editaccount", CytazaStaticData.obSessionStatus.strSessionStatus, "name", strName);

                        if (strResponse != string.Empty)
                        {
                            Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);

                            objMain.Add("updatedname", strName);
                            if (evtEditAccount != null)
                            {
                                evtEditAccount(objMain, null);
                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Blocking call that posts a dialogue member id and number to "editaccount". Returns
        /// "done" on status "1", "error" for another status or any exception, and an empty string
        /// when the reply is empty.
        /// </summary>
        public String EditAccountDialogue(String strDialogueMemberId, String strDialogueNumber)            
        {
            string feedback = "";
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editaccount", CytazaStaticData.obSessionStatus.strSessionStatus, "dialogue", strDialogueMemberId, "dialoguemember", strDialogueNumber);

                if (strResponse != string.Empty)
                {
                    System.Collections.Generic.Dictionary<string, string> objData = new System.Collections.Generic.Dictionary<string, string>();
                    objData = obWebServiceAPI.GetServiceResponse(strResponse);

                    // Only a successful reply updates the session; a failure leaves strDialogue,
                    // strDialogueNumber and the config file unchanged.
                    if (objData["status"] == "1")
                    {
                        feedback = "done";

                        CytazaStaticData.obSessionStatus.strDialogue = strDialogueMemberId;
                        CytazaStaticData.obSessionStatus.strDialogueNumber = strDialogueNumber;
                        
                        // Persisting the session here makes the new dialogue settings survive a
                        // restart, since the config file holds obSessionStatus.
                        obCommonFunction.WriteConfig(CytazaStaticData.obSessionStatus, CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile);
                    }
                    else
                        feedback = "error";
                }
            }
            catch (Exception ex)
            {
                // An exception after the session was updated still returns "error", even though
                // the fields may already hold the new values.
                feedback = "error";
                Console.WriteLine(ex.StackTrace);
            }

            return feedback;
        }

        /// <summary>
        /// Sends the converted name and the gender id as given to "editaccount"; the reply goes to
        /// evtEditAccount with the added "updatedname" entry.
        /// </summary>
        public void EditAccountNameGender(String strName, String gender)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"
                        strName = obCommonFunction.ReplaceSpecialCharToAscii(strName);

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editaccount", CytazaStaticData.obSessionStatus.strSessionStatus, "name", strName, "gender", gender);

                        if (strResponse != string.Empty)
                        {
                            Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);

                            objMain.Add("updatedname", strName);
                            if (evtEditAccount != null)
                            {
                                evtEditAccount(objMain, null);
                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Posts the current password and a free-text note to "closeaccount" and passes the reply
        /// to evtCloseAccount; nothing local is changed, so any logout afterwards is left to the
        /// handlers.
        /// </summary>
        public void CloseAccount(String strCurrentPassword, String strNote)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "closeaccount", CytazaStaticData.obSessionStatus.strSessionStatus, "password", strCurrentPassword, "note", strNote);
                        if (strResponse != string.Empty)
                        {
                            Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);
                            if (evtCloseAccount != null)
                            {
                                evtCloseAccount(objMain, null);
                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Posts "accountavatars" and builds one VisualPanelData per avatar describing its local
        /// cache state, raises evtDisplayAvatars, hides progress, then downloads whatever is
        /// missing on the same worker. strType is "yes" when the current file exists, "delete" when
        /// an older file for that id exists, and "no" when there is none.
        /// </summary>
        public void GetAvatarList()
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"
                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();

                        string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "accountavatars", CytazaStaticData.obSessionStatus.strSessionStatus);
                        if (strResponse != string.Empty)
                        {
                            AvatarResponse objMain = obWebServiceAPI.GetServiceResponse(strResponse, typeof(AvatarResponse)) as AvatarResponse;
                            // A status other than 1 leaves evtDisplayAvatars unraised; only the
                            // finally block's evtHideProgress fires.
                            if (objMain.status == 1)
                            {
                                List<VisualPanelData> lstData = new List<VisualPanelData>();
                                string strProfile = "";
                                string strProfilePath = "";
                                string strRetrieveUrl = "";
                                string strAction = "";
                                // The folder is created first because Directory.GetFiles throws
                                // DirectoryNotFoundException for a missing folder.
                                obCommonFunction.CreateDirectory(strPathMemberProfileAvatarFolder);
                                foreach (Avatar obAvatar in objMain.list)
                                {
                                    // The name joins the avatar id and its updated value, so a new
                                    // server version gets a new file name; for example id "12"
                                    // with updated "34" gives "12_34.png".
                                    strProfile = obAvatar.id + "_" + obAvatar.updated + ".png";
                                    if (File.Exists(strPathMemberProfileAvatarFolder + strProfile))
                                    {
                                        strProfilePath = strPathMemberProfileAvatarFolder + strProfile;
                                        // An empty strText tells DownloadAvatar there is nothing
                                        // to fetch for this entry.
                                        strRetrieveUrl = "";
                                        strAction = "yes";
                                    }
                                    else
                                    {
                                        // The pattern "12_*" matches any stored version of avatar
                                        // 12 but not avatar 123, because the underscore must
                                        // follow the id directly; the first match is taken as the
                                        // stale file.
                                        string[] strOldLocal = Directory.GetFiles(strPathMemberProfileAvatarFolder, obAvatar.id + "_*");
                                        if (strOldLocal.Length > 0)
                                        {
                                            strProfilePath = strOldLocal[0];
                                            strRetrieveUrl = obAvatar.image;
                                            strAction = "delete";
                                        }
                                        else
                                        {
                                            // With no local copy at all, the shared 0.png
                                            // placeholder is shown until the download completes.
                                            strProfilePath = CytazaStaticData.strImagePath + "0.png";
                                            strRetrieveUrl = obAvatar.image;
                                            strAction = "no";
                                        }
                                    }


                                    // strName keeps the target file name, strImagePath the image
                                    // shown now, strText the URL still to fetch and strType the
                                    // cache state.
                                    lstData.Add(new VisualPanelData()
                                    {
                                        strId = obAvatar.id,
                                        strName = strProfile,
                                        strImagePath = strProfilePath,
                                        strText = strRetrieveUrl,
                                        strType = strAction
                                    });
                                }
                                // Raised before any download so the view fills at once with cached
                                // or placeholder images and is updated item by item afterwards.
                                if (evtDisplayAvatars != null)
                                {
                                    evtDisplayAvatars(lstData, null);
                                }
                                // Hidden here so the indicator goes away while avatar downloads
                                // continue in the background.
                                if (evtHideProgress != null)
                                    evtHideProgress(null, null);


                                // Runs on this same worker thread and changes the very objects
                                // just passed to evtDisplayAvatars, so subscribers holding them
                                // see the new paths.
                                DownloadAvatar(lstData, strPathMemberProfileAvatarFolder);
                            }
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }

        /// <summary>
        /// Downloads each entry whose strText holds a URL into strDirectory plus its strName,
        /// updating the entry in place and raising evtUpdateAvatar for each completed file. The
        /// whole loop shares one try, so an exception on one entry stops the remaining ones.
        /// </summary>
        private void DownloadAvatar(List<VisualPanelData> lstData, String strDirectory)
        {
            try
            {
                WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                int intProgress = 0;
                foreach (VisualPanelData obVisualPanelData in lstData)
                {
                    string strProfilePath = strDirectory + obVisualPanelData.strName;
                    // Reset for each entry so a 100 left from the previous file cannot count as
                    // completion of this one.
                    intProgress = 0;
                    // Entries already cached have an empty strText and are skipped without any
                    // file access.
                    if (obVisualPanelData.strText.Length > 0)
                    {

                        // Only entries marked "delete" lose their old file, whose path is the
                        // stale version found by GetAvatarList.
                        if (obVisualPanelData.strType == "delete" && File.Exists(obVisualPanelData.strImagePath))
                            File.Delete(obVisualPanelData.strImagePath);

                        obWebServiceAPI.DownloadFile(obVisualPanelData.strText, strProfilePath, ref intProgress, obCommonFunction.GetInternetValue());
                        // On success the entry is switched to "yes", which EditAccountImage reads
                        // to copy the local file instead of downloading again.
                        if (intProgress == 100)
                        {
                            obVisualPanelData.strImagePath = strProfilePath;
                            obVisualPanelData.strType = "yes";
                            if (evtUpdateAvatar != null)
                            {
                                evtUpdateAvatar(obVisualPanelData, null);
                            }
                        }
                        else
                        {
                            // A partial file is removed so the next GetAvatarList call does not
                            // find it under the current name and take it as cached.
                            if (File.Exists(strProfilePath))
                            {
                                File.Delete(strProfilePath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the profile picture in one of two modes chosen by strFilePath: empty selects a
        /// server avatar by its id, otherwise the local file is uploaded. In both modes the new
        /// thumbnail and full image replace the contents of their folders, evtUpdateProfile is
        /// raised, and the session image fields and config file are updated.
        /// </summary>
        public void EditAccountImage(VisualPanelData obAvatarVisualPanelData, String strFilePath)
        {
            try
            {
                if (evtShowProgress != null)
                    evtShowProgress(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        #region "call at the background"

                        WebServiceAPI obWebServiceAPI = new WebServiceAPI();
                        // Null or empty means avatar mode; the avatar's strId is sent as the "ref"
                        // value.
                        if (string.IsNullOrEmpty(strFilePath))
                        {

                            string strResponse = obWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "editaccountimage",
                                CytazaStaticData.obSessionStatus.strSessionStatus, "type", "avatar", "ref", obAvatarVisualPanelData.strId);

                            if (strResponse != string.Empty)
                            {
                                Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(strResponse);
                                // Any status other than "1" leaves the folders, the session and
                                // the config untouched.
                                if (objMain["status"] == "1")
                                {
                                    // An avatar not yet cached locally has both images downloaded
                                    // from the URLs in the reply; a cached one ("yes") is copied
                                    // from disk instead.
                                    if (obAvatarVisualPanelData.strType != "yes")
                                    {
                                        int intProgress = 0;
                                        if (Directory.Exists(strPathMemberProfileThaumbnailFolder))
                                        {
                                            Directory.Delete(strPathMemberProfileThaumbnailFolder, true);
                                        }

                                        obCommonFunction.CreateDirectory(strPathMemberProfileThaumbnailFolder);
                                        // Uses the same imagedatetime naming as
                                        // DownloadAndShowThumbnail, so a later GetAccdata finds
                                        // these files and skips downloading them.
                                        string strFileName = objMain["imagedatetime"] + ".png";
                                        obWebServiceAPI.DownloadFile(objMain["thumbnail"], strPathMemberProfileThaumbnailFolder + strFileName, ref intProgress, obCommonFunction.GetInternetValue());
                                        if (intProgress == 100)
                                        {
                                            CytazaStaticData.strProfileThumbnail = strPathMemberProfileThaumbnailFolder + strFileName;
                                        }
                                        else
                                        {
                                            if (File.Exists(strPathMemberProfileThaumbnailFolder + strFileName))
                                            {
                                                File.Delete(strPathMemberProfileThaumbnailFolder + strFileName);
                                            }
                                        }
                                        // Reset before the second download so the thumbnail's
                                        // result cannot count for the full image.
                                        intProgress = 0;
                                        if (Directory.Exists(strPathMemberProfileImageFolder))
                                        {
                                            Directory.Delete(strPathMemberProfileImageFolder, true);
                                        }

                                        obCommonFunction.CreateDirectory(strPathMemberProfileImageFolder);
                                        strFileName = objMain["imagedatetime"] + ".png";
                                        obWebServiceAPI.DownloadFile(objMain["image"], strPathMemberProfileImageFolder + strFileName, ref intProgress, obCommonFunction.GetInternetValue());
                                        if (intProgress == 100)
                                        {
                                            CytazaStaticData.strProfileImage = strPathMemberProfileImageFolder + strFileName;
                                        }
                                        else
                                        {
                                            if (File.Exists(strPathMemberProfileImageFolder + strFileName))
                                            {
                                                File.Delete(strPathMemberProfileImageFolder + strFileName);
                                            }
                                        }
                                        // The path sent is built from imagedatetime whatever the
                                        // outcome of the full image download.
                                        if (evtUpdateProfile != null)
                                        {
                                            evtUpdateProfile(strPathMemberProfileImageFolder + strFileName, null);
                                        }
                                    }
                                    else
                                    {
                                        if (Directory.Exists(strPathMemberProfileThaumbnailFolder))
                                        {
                                            Directory.Delete(strPathMemberProfileThaumbnailFolder, true);
                                        }

                                        obCommonFunction.CreateDirectory(strPathMemberProfileThaumbnailFolder);
                                        // Both folders were just recreated empty, so File.Copy,
                                        // which throws when the target exists, has a free target
                                        // name.
                                        string strFileName = objMain["imagedatetime"] + ".png";
                                        // The single local avatar file serves as both thumbnail
                                        // and full image in this branch.
                                        File.Copy(obAvatarVisualPanelData.strImagePath, strPathMemberProfileThaumbnailFolder + strFileName);
                                        CytazaStaticData.strProfileThumbnail = strPathMemberProfileThaumbnailFolder + strFileName;

                                        if (Directory.Exists(strPathMemberProfileImageFolder))
                                        {
                                            Directory.Delete(strPathMemberProfileImageFolder, true);
                                        }

                                        obCommonFunction.CreateDirectory(strPathMemberProfileImageFolder);
                                        File.Copy(obAvatarVisualPanelData.strImagePath, strPathMemberProfileImageFolder + strFileName);
                                        CytazaStaticData.strProfileImage = strPathMemberProfileImageFolder + strFileName;

                                        if (evtUpdateProfile != null)
                                        {
                                            evtUpdateProfile(strPathMemberProfileImageFolder + strFileName, null);
                                        }
                                    }
                                    // Stored only after the local files are in place; a missing
                                    // "image" or "thumbnail" key throws here and leaves the
                                    // session and config unchanged.
                                    CytazaStaticData.obSessionStatus.strImageDateTime = objMain["imagedatetime"];
                                    CytazaStaticData.obSessionStatus.strImage = objMain["image"];
                                    CytazaStaticData.obSessionStatus.strThumbnail = objMain["thumbnail"];

                                    // Saved so the next start has the current image timestamp and
                                    // URLs.
                                    obCommonFunction.WriteConfig(CytazaStaticData.obSessionStatus, CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile);

                                }
                            }
                        }
                        else
                        {
                            // A path to a file that does not exist sends nothing and raises no
                            // event apart from evtHideProgress.
                            if (File.Exists(strFilePath))
                            {
                                FileInfo obFileInfo = new FileInfo(strFilePath);
                                // GetURL builds the request address with the session token, the
                                // "image" type and the file's bare name; uploadFile sends the file
                                // there and returns the reply text.
                                string strWebPath = obWebServiceAPI.GetURL(CytazaStaticData.strBaseAPIURL, "editaccountimage", CytazaStaticData.obSessionStatus.strSessionStatus, "type", "image", "file", obFileInfo.Name);

                                string stResponse = obWebServiceAPI.uploadFile(strWebPath, strFilePath, obFileInfo.Name, obCommonFunction.GetInternetValue());

                                if (stResponse != string.Empty)
                                {
                                    Dictionary<String, String> objMain = obWebServiceAPI.GetServiceResponse(stResponse);
                                    // On status "1" the upload branch follows the same steps as an
                                    // uncached avatar: wipe each folder, download the server's
                                    // copy, publish or delete it, then notify and persist.
                                    if (objMain["status"] == "1")
                                    {
                                        int intProgress = 0;
                                        if (Directory.Exists(strPathMemberProfileThaumbnailFolder))
                                        {
                                            Directory.Delete(strPathMemberProfileThaumbnailFolder, true);
                                        }

                                        obCommonFunction.CreateDirectory(strPathMemberProfileThaumbnailFolder);
                                        string strFileName = objMain["imagedatetime"] + ".png";
                                        obWebServiceAPI.DownloadFile(objMain["thumbnail"], strPathMemberProfileThaumbnailFolder + strFileName, ref intProgress, obCommonFunction.GetInternetValue());
                                        if (intProgress == 100)
                                        {
                                            CytazaStaticData.strProfileThumbnail = strPathMemberProfileThaumbnailFolder + strFileName;
                                        }
                                        else
                                        {
                                            if (File.Exists(strPathMemberProfileThaumbnailFolder + strFileName))
                                            {
                                                File.Delete(strPathMemberProfileThaumbnailFolder + strFileName);
                                            }
                                        }
                                        // Reset so the full image download starts from 0 and is
                                        // judged on its own.
                                        intProgress = 0;
                                        if (Directory.Exists(strPathMemberProfileImageFolder))
                                        {
                                            Directory.Delete(strPathMemberProfileImageFolder, true);
                                        }

                                        obCommonFunction.CreateDirectory(strPathMemberProfileImageFolder);
                                        strFileName = objMain["imagedatetime"] + ".png";
                                        obWebServiceAPI.DownloadFile(objMain["image"], strPathMemberProfileImageFolder + strFileName, ref intProgress, obCommonFunction.GetInternetValue());
                                        if (intProgress == 100)
                                        {
                                            CytazaStaticData.strProfileImage = strPathMemberProfileImageFolder + strFileName;
                                        }
                                        else
                                        {
                                            if (File.Exists(strPathMemberProfileImageFolder + strFileName))
                                            {
                                                File.Delete(strPathMemberProfileImageFolder + strFileName);
                                            }
                                        }

                                        // Raised before the session fields are updated, so
                                        // handlers still see the previous strImageDateTime in
                                        // obSessionStatus.
                                        if (evtUpdateProfile != null)
                                        {
                                            evtUpdateProfile(strPathMemberProfileImageFolder + strFileName, null);
                                        }

                                        CytazaStaticData.obSessionStatus.strImageDateTime = objMain["imagedatetime"];
                                        CytazaStaticData.obSessionStatus.strImage = objMain["image"];
                                        CytazaStaticData.obSessionStatus.strThumbnail = objMain["thumbnail"];

                                        // Persists the new image fields so they are present after
                                        // a restart.
                                        obCommonFunction.WriteConfig(CytazaStaticData.obSessionStatus, CytazaStaticData.strBasePath + CytazaStaticData.strAppConfigFile);
                                    }
                                }

                            }

                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Hides progress on every path, including the missing-file and
                        // failed-upload cases.
                        if (evtHideProgress != null)
                            evtHideProgress(null, null);
                    }
                });
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception a)
            {
                Console.WriteLine(a.StackTrace);
            }
        }
    }
}
