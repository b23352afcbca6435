using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Windows;
using DialogueUILib.CustomControl.Login;
using TelleTra;
using TelleTra.Logic;

namespace Dialogue
{
    /// <summary>
    /// The program: reads App.config, runs TelleTra's start-up (folders, version, texts, splash, stored session,
    /// login) and opens the main window once signed in.
    /// </summary>
    public partial class App : Application
    {
        private ClsStartUpLogic obStartUpLogic;
        private LoginWindow obLoginWindow;
        private bool canNoInternetGoHome;
        private bool canGoToHomeWithoutVerify;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            try
            {
                NameValueCollection obSettings = ConfigurationManager.AppSettings;
                canNoInternetGoHome = bool.Parse(obSettings["CanNoInternetGoHome"]);
                canGoToHomeWithoutVerify = bool.Parse(obSettings["CanGoToHomeWithoutVerify"]);

                obStartUpLogic = new ClsStartUpLogic();
                obStartUpLogic.evtShowSplashScreen += ObStartUpLogic_evtShowSplashScreen;
                obStartUpLogic.evtShowVerifyScreen += (s, ea) => OnUI(() => obLoginWindow.ShowVerify());
                obStartUpLogic.evtVerifyAccount += (s, strDataStatus) => OnUI(() => obLoginWindow.ShowVerified(((Dictionary<string, string>)s)["email"], strDataStatus == "1"));
                obStartUpLogic.evtShowLoginScreen += (s, ea) => OnUI(() => obLoginWindow.ShowLogin(s as string));
                obStartUpLogic.evtShowError += (s, strPage) => OnUI(() => obLoginWindow.ShowError((int)s));
                obStartUpLogic.evtShowProgress += (s, ea) => OnUI(() => obLoginWindow.SetBusy(true));
                obStartUpLogic.evtHideProgress += (s, ea) => OnUI(() => obLoginWindow.SetBusy(false));
                obStartUpLogic.evtUpdateProgressMsg += (s, strMessage) => OnUI(() => obLoginWindow.ShowMessage(strMessage));
                obStartUpLogic.evtUpdateInternetUI += (s, ea) => OnUI(() => obLoginWindow.ShowMessage((int)s == 0 ? "No connection to the server" : ""));
                obStartUpLogic.evtShowActiveAcc += (s, ea) => OnUI(() => obLoginWindow.ShowMessage("Activate the account from the email, then sign in"));
                obStartUpLogic.evtSentOTP += (s, ea) => OnUI(() => obLoginWindow.ShowOtp(s as string));
                obStartUpLogic.evtResentOTP += (s, strPage) => OnUI(() => obLoginWindow.ShowOtp(s as string));
                obStartUpLogic.evtVerifiedOTP += ObStartUpLogic_evtVerifiedOTP;
                obStartUpLogic.evtShowHomeScreen += ObStartUpLogic_evtShowHomeScreen;

                obStartUpLogic.UpdateAppData(
                    bool.Parse(obSettings["CanSaveCred"]),
                    bool.Parse(obSettings["NeedToUpdateEmail"]),
                    bool.Parse(obSettings["NeedEnableSSL"]),
                    obSettings["AppVersion"],
                    obSettings["AppVersionDate"],
                    obSettings["CompanyName"],
                    obSettings["AppName"],
                    obSettings["DisplayAppName"],
                    obSettings["AppId"],
                    obSettings["TermURL"],
                    obSettings["PolicyURL"],
                    obSettings["ApplicationURL"],
                    obSettings["CompanyURL"],
                    obSettings["MainBaseURL"],
                    obSettings["LanguageBaseURL"],
                    obSettings["BaseURLs"].Split(','),
                    obSettings["ApiId"],
                    obSettings["CopyWrite"],
                    obSettings["DateFormat"]);

                obLoginWindow = new LoginWindow(obStartUpLogic, canNoInternetGoHome);
                obLoginWindow.Show();
                obStartUpLogic.StartUpProcess(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                MessageBox.Show(ex.Message, "Dialogue");
                Shutdown();
            }
        }

        private void OnUI(Action obAction)
        {
            Dispatcher.BeginInvoke(obAction);
        }

        private void ObStartUpLogic_evtShowSplashScreen(object sender, EventArgs e)
        {
            if ((bool)sender)
                OnUI(() => obLoginWindow.ShowSplash());
            else
                obStartUpLogic.AfterSplashStartUpProcess(canNoInternetGoHome, canGoToHomeWithoutVerify);
        }

        // the OTP of a password reset is right: set the new password (it signs in)
        private void ObStartUpLogic_evtVerifiedOTP(object sender, Dictionary<string, string> dicVerify)
        {
            OnUI(() => obStartUpLogic.NewPasswordSet(new BinaryFormating(), "newpassword", dicVerify["ref"], dicVerify["otp"], obLoginWindow.strNewPassword, dicVerify["pagename"]));
        }

        /// <summary>
        /// Signed in (sender: a new login or not; strCaller: "session", "login", "SignUp", ...): the main window opens.
        /// </summary>
        private void ObStartUpLogic_evtShowHomeScreen(object sender, string strCaller)
        {
            OnUI(() =>
            {
                new Dialogue.Screen.Home().Show();
                obLoginWindow.Close();
            });
        }
    }
}
