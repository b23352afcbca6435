using System;
using System.Threading;
using System.Windows;
using TelleTra;
using TelleTra.Logic;

namespace DialogueUILib.CustomControl.Login
{
    /// <summary>
    /// Splash and login window of the start: the email step, sign in, sign up (with or without details), password reset
    /// with an OTP (sent again on request). It calls ClsStartUpLogic; the App answers ClsStartUpLogic's events through
    /// ShowSplash, ShowVerify, ShowVerified, ShowLogin, ShowOtp, ShowError, ShowMessage, SetBusy.
    /// </summary>
    public partial class LoginWindow : Window
    {
        private readonly ClsStartUpLogic obStartUpLogic;
        private readonly bool canNoInternetGoHome;
        // "verify" (email: has it an account?), "login", "signup", "reset" (email for the OTP), "otp" (code and new password)
        private string strMode = "login";
        private string strResetRef = "";

        public LoginWindow(ClsStartUpLogic obStartUpLogic, bool canNoInternetGoHome)
        {
            InitializeComponent();
            this.obStartUpLogic = obStartUpLogic;
            this.canNoInternetGoHome = canNoInternetGoHome;
            Title = CytazaStaticData.strDisplayAppName;
            AppNameTb.Text = CytazaStaticData.strDisplayAppName;
            VersionTb.Text = CytazaStaticData.appVersion;
        }

        /// <summary>The new password typed for a reset.</summary>
        public string strNewPassword { get { return PasswordTxt.Password; } }

        #region Shown by the App

        public void ShowSplash()
        {
            SplashPanel.Visibility = Visibility.Visible;
            LoginPanel.Visibility = Visibility.Collapsed;
        }

        public void ShowVerify()
        {
            SetMode("verify");
        }

        /// <summary>The email step's answer: the password if the email has an account, else the sign-up.</summary>
        public void ShowVerified(string strEmail, bool blAccount)
        {
            UserIdTxt.Text = strEmail;
            SetMode(blAccount ? "login" : "signup");
        }

        public void ShowLogin(string strUserId)
        {
            if (!string.IsNullOrEmpty(strUserId))
                UserIdTxt.Text = strUserId;
            SetMode("login");
        }

        public void ShowOtp(string strRef)
        {
            strResetRef = strRef;
            SetMode("otp");
            ShowMessage("A code was sent to " + strRef);
        }

        public void ShowError(int intCode)
        {
            string[] strArrErrors = { "No reply from the server", strMode == "otp" ? "Wrong code" : strMode == "login" ? "Wrong user id or password" : "Not accepted by the server", "Error in processing, try again", "No connection to the server" };
            ShowMessage(intCode >= 0 && intCode < strArrErrors.Length ? strArrErrors[intCode] : strArrErrors[0]);
        }

        public void ShowMessage(string strMessage)
        {
            MessageTb.Text = strMessage;
        }

        public void SetBusy(bool blBusy)
        {
            SubmitBtn.IsEnabled = !blBusy;
        }

        #endregion

        private void SetMode(string strNewMode)
        {
            strMode = strNewMode;
            SplashPanel.Visibility = Visibility.Collapsed;
            LoginPanel.Visibility = Visibility.Visible;
            TitleTb.Text = strMode == "signup" ? CytazaStaticData.GetText("signuptitle", "Sign up") : strMode == "login" || strMode == "verify" ? CytazaStaticData.GetText("logintitle", "Sign in") : "New password";
            SubmitBtn.Content = strMode == "reset" ? "Send code" : strMode == "verify" ? "Next" : TitleTb.Text;
            UserIdLb.Text = strMode == "login" ? "Email or member number" : "Email";
            Show(UserIdLb, UserIdTxt, strMode != "otp");
            Show(NameLb, NameTxt, strMode == "signup");
            Show(OtpLb, OtpTxt, strMode == "otp");
            Show(PasswordLb, PasswordTxt, strMode != "reset" && strMode != "verify");
            Show(KeepSignedInChBx, KeepSignedInChBx, strMode == "login");
            Show(ResendTb, ResendTb, strMode == "otp");
            Show(AutoSignUpTb, AutoSignUpTb, strMode == "signup");
            ShowMessage("");
        }

        private static void Show(UIElement obLabel, UIElement obInput, bool blVisible)
        {
            obLabel.Visibility = obInput.Visibility = blVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SubmitBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strUserId = UserIdTxt.Text.Trim();
                string strPassword = PasswordTxt.Password;
                ShowMessage("");
                if (strMode == "verify")
                    obStartUpLogic.VerifyAccount(new BinaryFormating(), strUserId, "verify");
                else if (strMode == "login")
                {
                    obStartUpLogic.blConditaionAllwaysActive = true;
                    obStartUpLogic.blAlwaysActiveCheckBox = KeepSignedInChBx.IsChecked == true;
                    obStartUpLogic.AuthenticateUser(strUserId, strPassword, "", CommonFunction.GetInstance().GetInternetValue(), false, true, canNoInternetGoHome);
                }
                else if (strMode == "signup")
                {
                    string strName = NameTxt.Text.Trim();
                    new Thread(() => obStartUpLogic.SignUpFun(strUserId, strName, strPassword, "", "", "", "", "", CytazaStaticData.strSelectedLanguage, true)) { IsBackground = true }.Start();
                }
                else if (strMode == "reset")
                    obStartUpLogic.NewPassword(new BinaryFormating(), strUserId, "reset");
                else
                    obStartUpLogic.AccountConfirm(new BinaryFormating(), strResetRef, OtpTxt.Text.Trim(), "password", "reset");
                SetBusy(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void SignUpLink_Click(object sender, RoutedEventArgs e)
        {
            SetMode("signup");
        }

        private void ResetLink_Click(object sender, RoutedEventArgs e)
        {
            SetMode("reset");
        }

        private void BackLink_Click(object sender, RoutedEventArgs e)
        {
            SetMode("login");
        }

        private void ResendLink_Click(object sender, RoutedEventArgs e)
        {
            ShowMessage("");
            obStartUpLogic.AccountOtp(new BinaryFormating(), strResetRef, "password", "reset");
            SetBusy(true);
        }

        // sign-up without details (newaccount type "auto"): signs in, or the App shows evtShowActiveAcc
        private void AutoSignUpLink_Click(object sender, RoutedEventArgs e)
        {
            ShowMessage("");
            new Thread(() => obStartUpLogic.AutoSighUp(new BinaryFormating())) { IsBackground = true }.Start();
            SetBusy(true);
        }
    }
}
