using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend;
using TelleTra;
using TelleTra.Model;
using Xunit;

namespace TelleTra.Tests
{
    /// <summary>
    /// Start-up, login, sign-up, OTP, texts and an account edit through ClsStartUpLogic / AccountsLogic against the backend stand-in.
    /// </summary>
    public class StartUpTests : IDisposable
    {
        private readonly BackendServer obServer = BackendServer.Start();
        private readonly string strAppName = "TelleTraTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly BlockingCollection<string> colEvents = new BlockingCollection<string>();

        public StartUpTests()
        {
            CytazaStaticData.obSessionStatus = null;
            CytazaStaticData.obSettingDetails = null;
            CytazaStaticData.strSelectedLanguage = "";
        }

        public void Dispose()
        {
            obServer.Dispose();
            // %ProgramData%\<app>\... : a folder on Windows, entries named "share\<app>\..." in /usr under Mono
            string strRoot = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string strPrefix = strRoot + "\\" + strAppName;
            foreach (string strEntry in Directory.GetFileSystemEntries(Path.GetDirectoryName(strRoot)).Where(e => e.StartsWith(strPrefix)).OrderByDescending(e => e.Length))
            {
                if (Directory.Exists(strEntry))
                    Directory.Delete(strEntry, true);
                else
                    File.Delete(strEntry);
            }
            if (Directory.Exists(strRoot + "/" + strAppName))
                Directory.Delete(strRoot + "/" + strAppName, true);
        }

        /// <summary>UpdateAppData and StartUpProcess as the App does; the events are recorded.</summary>
        private ClsStartUpLogic StartUp(string strBaseURL = null)
        {
            ClsStartUpLogic obStartUp = new ClsStartUpLogic();
            obStartUp.evtShowHomeScreen += (s, e) => colEvents.Add("home " + e);
            obStartUp.evtShowVerifyScreen += (s, e) => colEvents.Add("verify");
            obStartUp.evtShowLoginScreen += (s, e) => colEvents.Add("login");
            obStartUp.evtShowError += (s, e) => colEvents.Add("error " + s);
            obStartUp.evtSentOTP += (s, e) => colEvents.Add("sentotp");
            obStartUp.evtVerifiedOTP += (s, e) => colEvents.Add("verifiedotp");
            obStartUp.evtVerifyAccount += (s, e) => colEvents.Add("emailstatus " + ((Dictionary<string, string>)s)["email"] + " " + e);
            obStartUp.evtResentOTP += (s, e) => colEvents.Add("resentotp " + s);
            strBaseURL = strBaseURL ?? obServer.strBaseURL;
            obStartUp.UpdateAppData(true, true, false, "1.0.0.0", "2026-01-01", "Company", strAppName, "Dialogue", "dialogue", "", "", "", "",
                strBaseURL, strBaseURL, new[] { strBaseURL }, "testapi", "", "d-m-y24");
            obStartUp.StartUpProcess(1920, 1080);
            return obStartUp;
        }

        /// <summary>The next recorded event starting with strPrefix (others are skipped), null after 10 s.</summary>
        private string Next(string strPrefix)
        {
            string strEvent;
            while (colEvents.TryTake(out strEvent, 10000))
                if (strEvent.StartsWith(strPrefix))
                    return strEvent;
            return null;
        }

        [Fact]
        public void StartUpWithoutStoredSessionShowsLoginAndGetsTexts()
        {
            ClsStartUpLogic obStartUp = StartUp();
            obStartUp.AfterSplashStartUpProcess(false, false);

            Assert.Equal("verify", Next("verify"));
            Assert.Equal("Sign in", CytazaStaticData.GetText("logintitle", ""));
            Assert.Equal("Jan", CytazaStaticData.strMonth[0]);
            Assert.True(File.Exists(CytazaStaticData.strAppDataPath + CytazaStaticData.strAppVersionFileName));
        }

        [Fact]
        public void TextsComeInTheSelectedLanguage()
        {
            CytazaStaticData.strSelectedLanguage = "de";
            StartUp();

            Assert.Equal("Anmelden", CytazaStaticData.GetText("logintitle", ""));
            Assert.True(CytazaStaticData.lstLanguageDetails.Single(l => l.strId == "de").blDownload);
        }

        [Fact]
        public void LoginThenRestartResumesTheStoredSession()
        {
            obServer.NewAccount("ann@example.org", "Ann", "secret1", new Request());
            obServer.strNewestVersion = "2.0.1.0";
            ClsStartUpLogic obStartUp = StartUp();
            obStartUp.AuthenticateUser("ann@example.org", "secret1", "", 1, false, true, false);

            Assert.Equal("home login", Next("home"));
            Assert.Equal("Ann", CytazaStaticData.obSessionStatus.strUserName);
            Assert.Equal("127.0.0.1", CytazaStaticData.obSessionStatus.strNotifyIP);
            // the update check (Home.CheckForUpdate) compares this with AppVersion
            Assert.Equal("2.0.1.0", CytazaStaticData.obSessionStatus.strNewestVersion);
            string strSession = CytazaStaticData.obSessionStatus.strSessionStatus;

            CytazaStaticData.obSessionStatus = null;
            StartUp().AfterSplashStartUpProcess(false, false);
            Assert.Equal("home session", Next("home"));
            Assert.Equal(strSession, CytazaStaticData.obSessionStatus.strSessionStatus);
        }

        [Fact]
        public void WrongPasswordShowsTheLoginAgainWithAnError()
        {
            obServer.NewAccount("bob@example.org", "Bob", "secret1", new Request());
            StartUp().AuthenticateUser("bob@example.org", "wrong", "", 1, false, true, false);

            Assert.Equal("login", Next("login"));
            Assert.Equal("error 1", Next("error"));
            Assert.Null(CytazaStaticData.obSessionStatus);
        }

        [Fact]
        public void AutoLoginGivesUpWhenTheServerDoesNotAnswer()
        {
            ClsStartUpLogic obStartUp = StartUp("http://127.0.0.1:" + BackendServer.FreePort());
            obStartUp.intLoginRetryDelay = 10;

            Assert.False(obStartUp.loginInThread("1001", "secret1", "", false, false));
            Assert.Equal("login", Next("login"));
        }

        [Fact]
        public void SignUpCreatesTheAccountAndGoesHome()
        {
            StartUp().SignUpFun("cid@example.org", "Cid", "secret1", "", "", "male", "2000-01-01", "de", "en", true);

            Assert.Equal("home SignUp", Next("home"));
            Assert.Equal("Cid", obServer.FindAccount("cid@example.org").dicFields["name"]);
            Assert.True(CytazaStaticData.blWelcome);
        }

        [Fact]
        public void EmailStepTellsWhetherTheEmailHasAnAccount()
        {
            obServer.NewAccount("fay@example.org", "Fay", "secret1", new Request());
            ClsStartUpLogic obStartUp = StartUp();
            obStartUp.VerifyAccount(null, "fay@example.org", "verify");
            Assert.Equal("emailstatus fay@example.org 1", Next("emailstatus"));
            obStartUp.VerifyAccount(null, "gil@example.org", "verify");
            Assert.Equal("emailstatus gil@example.org 0", Next("emailstatus"));
        }

        [Fact]
        public void SignUpWithoutDetailsSignsIn()
        {
            StartUp().AutoSighUp(null);

            Assert.Equal("home autosignup", Next("home"));
            Assert.Equal("Guest", CytazaStaticData.obSessionStatus.strUserName);
            Assert.Equal("Guest", obServer.FindAccount(CytazaStaticData.obSessionStatus.strMemberId).dicFields["name"]);
        }

        [Fact]
        public void PasswordResetWithOtpSetsTheNewPassword()
        {
            obServer.NewAccount("dee@example.org", "Dee", "old", new Request());
            ClsStartUpLogic obStartUp = StartUp();
            obStartUp.NewPassword(null, "dee@example.org", "reset");
            Assert.Equal("sentotp", Next("sentotp"));
            obStartUp.AccountOtp(null, "dee@example.org", "password", "reset");
            Assert.Equal("resentotp dee@example.org", Next("resentotp"));

            string strOtp = obServer.dicOtps["dee@example.org"];
            obStartUp.AccountConfirm(null, "dee@example.org", "000", "password", "reset");
            Assert.Equal("error 1", Next("error"));
            obStartUp.AccountConfirm(null, "dee@example.org", strOtp, "password", "reset");
            Assert.Equal("verifiedotp", Next("verifiedotp"));

            obStartUp.NewPasswordSet(null, "newpassword", "dee@example.org", strOtp, "new1", "reset");
            Assert.Equal("home reset", Next("home"));
            Assert.Equal("1", obStartUp.VerifyPassword(null, "dee@example.org", "new1", "reset")["status"]);
        }

        [Fact]
        public void AccountEditChangesTheName()
        {
            obServer.NewAccount("eve@example.org", "Eve", "secret1", new Request());
            StartUp().AuthenticateUser("eve@example.org", "secret1", "", 1, false, true, false);
            Assert.NotNull(Next("home"));

            string strFolder = CytazaStaticData.strPathMemberIdFolder;
            AccountsLogic obAccounts = new AccountsLogic(strFolder, strFolder, strFolder, strFolder, false);
            obAccounts.evtEditAccount += (s, e) => colEvents.Add("edited " + ((Dictionary<string, string>)s)["status"]);
            obAccounts.evtGetAccData += (s, e) => colEvents.Add("account " + ((BasicAccountDetails)s).name);
            // as the account screen's Done saves it (EditAccountUC.DoneBtn_Click)
            obAccounts.EditAccount("Eve O'Neil", "1990-02-03", "none", "none", "Designer", "eve@example.org", "555", "");
            Assert.Equal("edited 1", Next("edited"));
            obAccounts.GetAccdata();
            Assert.Equal("account Eve O'Neil", Next("account"));
        }

        [Fact]
        public void AvatarsListDownloadAndOneIsChosen()
        {
            obServer.NewAccount("ivy@example.org", "Ivy", "secret1", new Request());
            StartUp().AuthenticateUser("ivy@example.org", "secret1", "", 1, false, true, false);
            Assert.NotNull(Next("home"));

            // the folders of the account menu (AccountDetailsUC)
            string strProfileFolder = CytazaStaticData.strPathMemberIdFolder + "Profile\\";
            AccountsLogic obAccounts = new AccountsLogic(strProfileFolder, strProfileFolder + "Avatar\\", strProfileFolder + "Thumbnail\\", strProfileFolder + "Image\\", true);
            List<VisualPanel.VisualPanelData> lstAvatars = null;
            obAccounts.evtDisplayAvatars += (s, e) => { lstAvatars = (List<VisualPanel.VisualPanelData>)s; colEvents.Add("avatars " + lstAvatars.Count); };
            obAccounts.evtUpdateAvatar += (s, e) => colEvents.Add("downloaded " + ((VisualPanel.VisualPanelData)s).strId);
            obAccounts.evtUpdateProfile += (s, e) => colEvents.Add("profile " + File.Exists((string)s));
            obAccounts.GetAvatarList();
            Assert.Equal("avatars 3", Next("avatars"));
            Assert.Equal("downloaded 3", Next("downloaded 3"));

            obAccounts.EditAccountImage(lstAvatars[1], "");
            Assert.Equal("profile True", Next("profile"));
            Assert.EndsWith("/avatar/2", obServer.FindAccount("ivy@example.org").dicFields["image"]);
        }
    }
}
