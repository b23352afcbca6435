/*
 * Lets the user close their account. The Done handler requires a password of at least 6 characters
 * and passes it, with the free-text note, to AccountsLogic.CloseAccount. The outcome arrives
 * through the logic object's evtCloseAccount. Status "1" detaches the listener and raises this
 * control's evtCloseAccount with true; any other status makes the error text visible and keeps the
 * listener attached for another try.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TelleTra;
using TelleTra.Logic;
using TelleTra.Model;

namespace LanreRen.Accounts
{
    public partial class CloseAccountUC : UserControl
    {
        AccountsLogic obAccountsLogic;

        /// <summary>
        /// In this code it is only ever raised with true, and the result dictionary is passed as
        /// the sender.
        /// </summary>
        public event EventHandler<Boolean> evtCloseAccount;
        public CloseAccountUC(AccountsLogic obAccountsLogic)
        {
            InitializeComponent();
            this.obAccountsLogic = obAccountsLogic;
            this.obAccountsLogic.evtCloseAccount += ObAccountsLogic_evtCloseAccount;
        }

        #region Events Listener
        void ObAccountsLogic_evtCloseAccount(object sender, EventArgs e)
        {
            try
            {
                // Marshals to the UI thread before ErrorTb is shown or the host is notified.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                {
                    try
                    {
                        // A sender that is not a string dictionary, or a result without a "status"
                        // key, throws here. The exception is only logged, so the user sees no
                        // change.
                        Dictionary<string, string> dicResult = sender as Dictionary<string, string>;
                        if (dicResult["status"] == "1")
                        {
                            // The listener is detached only on success, so a rejected password
                            // still leaves it in place for the next click.
                            obAccountsLogic.evtCloseAccount -= ObAccountsLogic_evtCloseAccount;
                            evtCloseAccount?.Invoke(sender, true);
                        }
                        else
                        {
                            // ErrorTb is made visible explicitly here and in the length check,
                            // because this control sets its visibility itself.
                            ErrorTb.Visibility = Visibility.Visible;
                            ErrorTb.Text = "Current Password is not correct.";
                        }
                    }
                    catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
                }));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        #endregion

        #region Button Clicked Events
        private void DoneBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                try
                {
                    // A length greater than 5 means at least 6 characters. The note is sent as
                    // typed, untrimmed and possibly empty.
                    if (PasswordPb.Password.Length > 5)
                    {
                        obAccountsLogic.CloseAccount(PasswordPb.Password, NoteTxt.Text);
                    }
                    else
                    {
                        ErrorTb.Visibility = Visibility.Visible;
                        ErrorTb.Text = "Enter valid password.";
                    }
                }
                catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        #endregion
    }
}
