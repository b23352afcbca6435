/*
 * Lets the user change their PIN. The Done handler checks the current password, new PIN and
 * confirmation locally, then asks the shared AccountsLogic to apply the change. The result comes
 * back through the logic object's evtEditPIN, which this control subscribes to when it is
 * constructed. Status "1" detaches that listener and raises this control's own evtEditPIN for the
 * host; any other status shows an error and keeps listening so the user can try again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using TelleTra;
using TelleTra.Logic;
using TelleTra.Model;

namespace LanreRen.Accounts
{
    public partial class ChangePINUC : UserControl
    {
        AccountsLogic obAccountsLogic;

        /// <summary>
        /// Raised only after status "1" arrives, with the result dictionary as sender and null
        /// event args.
        /// </summary>
        public event EventHandler evtEditPIN;
        public ChangePINUC(AccountsLogic obAccountsLogic)
        {
            InitializeComponent();
            this.obAccountsLogic = obAccountsLogic;
            this.obAccountsLogic.evtEditPIN += ObAccountsLogic_evtEditPIN;
        }

        #region Events Listener
        void ObAccountsLogic_evtEditPIN(object sender, EventArgs e)
        {
            try
            {
                // The body runs through the Dispatcher, so ErrorTb is changed only on the UI
                // thread, whatever thread raised the event.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                {
                    try
                    {
                        // If the sender is not a string dictionary, the cast gives null and the
                        // indexer throws. A missing "status" key also throws. Both cases are only
                        // logged by the inner catch, and nothing changes on screen.
                        Dictionary<string, string> dicResult = sender as Dictionary<string, string>;
                        if (dicResult["status"] == "1")
                        {
                            // The listener is removed only on success, so after a wrong password
                            // it stays attached for the next attempt.
                            obAccountsLogic.evtEditPIN -= ObAccountsLogic_evtEditPIN;
                            evtEditPIN?.Invoke(sender, null);
                        }
                        else
                        {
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
                // The checks run in order and only the first failure is shown. The password needs
                // at least 6 characters (so "12345" fails), the new PIN needs at least 4, and the
                // two PIN boxes must match exactly.
                if (CurrentPassPb.Password.Length > 5)
                {
                    if (NewPINPb.Password.Length > 3)
                    {
                        if (NewPINPb.Password == ConfirmPINPb.Password)
                        {
                            obAccountsLogic.EditPIN(CurrentPassPb.Password, NewPINPb.Password, ConfirmPINPb.Password);
                        }
                        else
                        {
                            ErrorTb.Text = "New pin and confirm pin must be same.";
                        }
                    }
                    else
                    {
                        ErrorTb.Text = "Enter valid new pin.";
                    }
                }
                else
                {
                    ErrorTb.Text = "Enter valid current password.";
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
        #endregion
    }
}
