using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Dialogue.Library;
using DialogueUILib;
using LanreRen.Accounts;
using TelleTra;
using TelleTra.Model;

namespace Dialogue.CustomControl.Assets
{
    /// <summary>
    /// The account menu of the main window: edit account, profile image, change PIN, close account and sign out.
    /// Each item (and About) opens its screen (LanreRen.Accounts on TelleTra.AccountsLogic) in place of the menu;
    /// "Back" returns to the menu, and from the menu closes it (evtBack).
    /// evtLogout (= AccountsLogic.evtLogout: sender the API was called, e is the run-in-main-thread flag) ends the session in Home.
    /// </summary>
    public class AccountDetailsUC : UserControl
    {
        #region Variables

        public AccountsLogic obAccountsLogic;
        private StackPanel MenuStack;
        private DockPanel ScreenDock;
        private ContentControl ScreenContent;
        private Grid BaseGrid;

        public event EventHandler<bool> evtLogout;
        public event EventHandler evtUpdateProfile;
        public event EventHandler evtUpdateStatus;
        public event EventHandler evtBack;

        #endregion

        #region Constructor

        public AccountDetailsUC()
        {
            try
            {
                string strProfileFolder = DialogueCommonStaticData.strPathMemberIdFolder + "Profile\\";
                obAccountsLogic = new AccountsLogic(strProfileFolder, strProfileFolder + "Avatar\\", strProfileFolder + "Thumbnail\\", strProfileFolder + "Image\\", true);
                obAccountsLogic.evtLogout += ObAccountsLogic_evtLogout;
                obAccountsLogic.evtGetAccData += ObAccountsLogic_evtGetAccData;
                obAccountsLogic.evtUpdateProfile += ObAccountsLogic_evtUpdateProfile;
                DesignAccountDetails();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Design

        private void DesignAccountDetails()
        {
            StyleLibrary oSL = StyleLibrary.Instance();
            BaseGrid = new Grid();
            BaseGrid.Background = oSL.scbAppBGColor;

            MenuStack = new StackPanel();
            MenuStack.Children.Add(MenuItem(CytazaStaticData.GetText("editaccounttitle", "Edit Account"), "editaccount"));
            MenuStack.Children.Add(MenuItem(CytazaStaticData.GetText("editprofileimagetitle", "Profile Image"), "profileimage"));
            MenuStack.Children.Add(MenuItem(CytazaStaticData.GetText("changepintitle", "Change PIN"), "changepin"));
            MenuStack.Children.Add(MenuItem(CytazaStaticData.GetText("closeaccounttitle", "Close Account"), "closeaccount"));
            MenuStack.Children.Add(MenuItem(CytazaStaticData.GetText("signoutmenutitle", "Sign Out"), "signout"));

            ScreenContent = new ContentControl();
            ScreenContent.Visibility = Visibility.Collapsed;

            ScreenDock = new DockPanel();
            ScreenDock.Margin = new Thickness(20);
            TextBlock BackTb = MenuItem(CytazaStaticData.GetText("backtitle", "Back"), "back");
            DockPanel.SetDock(BackTb, Dock.Top);
            ScreenDock.Children.Add(BackTb);
            ScreenDock.Children.Add(MenuStack);
            ScreenDock.Children.Add(ScreenContent);

            BaseGrid.Children.Add(ScreenDock);
            this.Content = BaseGrid;
        }

        private TextBlock MenuItem(string strText, string strId)
        {
            StyleLibrary oSL = StyleLibrary.Instance();
            TextBlock obItem = new TextBlock();
            obItem.Text = strText;
            obItem.Tag = strId;
            obItem.Margin = new Thickness(0, 0, 0, 12);
            obItem.Cursor = Cursors.Hand;
            obItem.FontFamily = oSL.ffApp;
            obItem.FontWeight = oSL.fwSemiBold;
            obItem.FontSize = oSL.dbTitleFontSize;
            obItem.Foreground = strId == "back" ? oSL.scbAppColor : oSL.scbTextColor;
            obItem.MouseLeftButtonDown += MenuItem_MouseLeftButtonDown;
            return obItem;
        }

        #endregion

        #region Events

        private void MenuItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                switch ((string)((TextBlock)sender).Tag)
                {
                    case "editaccount":
                        obAccountsLogic.GetAccdata();
                        break;
                    case "profileimage":
                        ShowScreen(new EditProfileImage(obAccountsLogic));
                        break;
                    case "changepin":
                        ChangePINUC obChangePINUC = new ChangePINUC(obAccountsLogic);
                        obChangePINUC.evtEditPIN += (s, ea) => ShowMenu(CytazaStaticData.GetText("pinchangedmessage", "PIN changed."));
                        ShowScreen(obChangePINUC);
                        break;
                    case "closeaccount":
                        CloseAccountUC obCloseAccountUC = new CloseAccountUC(obAccountsLogic);
                        obCloseAccountUC.evtCloseAccount += (s, blClosed) => obAccountsLogic.Logout(false, false);
                        ShowScreen(obCloseAccountUC);
                        break;
                    case "signout":
                        obAccountsLogic.Logout(true, false);
                        break;
                    case "back":
                        if (ScreenContent.Visibility == Visibility.Visible)
                            ShowMenu(null);
                        else
                            evtBack?.Invoke(this, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The account details arrived (GetAccdata): open them for editing
        /// </summary>
        private void ObAccountsLogic_evtGetAccData(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    EditAccountUC obEditAccountUC = new EditAccountUC(obAccountsLogic, sender as BasicAccountDetails);
                    obEditAccountUC.evtEditAccount += (s, ea) => ShowMenu(CytazaStaticData.GetText("accountsavedmessage", "Account saved."));
                    ShowScreen(obEditAccountUC);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }));
        }

        private void ObAccountsLogic_evtUpdateProfile(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    CytazaStaticData.strProfileImage = sender as string;
                    evtUpdateProfile?.Invoke(sender, e);
                    ShowMenu(CytazaStaticData.GetText("profileimagesavedmessage", "Profile image saved."));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }));
        }

        private void ObAccountsLogic_evtLogout(object sender, bool e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    evtLogout?.Invoke(sender, e);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows About (program and server versions)
        /// </summary>
        public void ShowAbout()
        {
            try
            {
                ShowScreen(new AboutUC());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ShowScreen(UserControl obScreen)
        {
            ScreenContent.Content = obScreen;
            MenuStack.Visibility = Visibility.Collapsed;
            ScreenContent.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Back to the menu; a message (if any) goes to the status bar
        /// </summary>
        private void ShowMenu(string strMessage)
        {
            ScreenContent.Content = null;
            ScreenContent.Visibility = Visibility.Collapsed;
            MenuStack.Visibility = Visibility.Visible;
            if (strMessage != null)
                evtUpdateStatus?.Invoke(strMessage, null);
        }

        #endregion
    }
}
