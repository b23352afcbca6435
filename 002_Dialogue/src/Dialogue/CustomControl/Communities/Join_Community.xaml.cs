/*
 * Collects a community number, sends a join request to the web service on a background thread, and
 * reports the outcome through events or an inline error message. A click on Done validates the
 * input, shows a progress bar with an overlay, and starts the request. Once the request thread
 * finishes, the progress display is hidden again through the Dispatcher, whatever the outcome. On
 * a status of "1" it raises evtUpdateStatus with a confirmation text and then evtBack; otherwise
 * it shows an error text. The title and the close image clear the error and raise evtBack, and
 * ResetJoin clears both fields for reuse.
 */
using Microsoft.Win32;
using NotificationClientLib;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dialogue.CustomControl.Communities
{
    /// <summary>
    /// Interaction logic for Join_Community.xaml
    /// </summary>
    public partial class Join_Community : UserControl
    {
        public event EventHandler evtSubmit;
        public event EventHandler evtBack;
        /// <summary>
        /// Raised after a successful join with the confirmation message passed as the sender and
        /// null args, so subscribers read the text from the sender argument.
        /// </summary>
        public event EventHandler evtUpdateStatus;
        
        public Join_Community()
        {
            this.InitializeComponent();
            // Styling needs the named elements that InitializeComponent creates, so it runs after
            // that call.
            this.UpdateUI();
        }
        #region[Helper Methods]
     
        /// <summary>
        /// Descritption   : To update UI.
        /// </summary>
        private void UpdateUI()
        {
            // A failure in any assignment is logged and skips the styling of everything after it,
            // including the Done and Cancel buttons.
            try
            {
                DialogueUILib.StyleLibrary obStyle = DialogueUILib.StyleLibrary.Instance();

                #region Progress Bar
                this.ProgressBar.Foreground = obStyle.scbAppColor;
                #endregion

                #region Header Title
                this.TitleTb.FontFamily = obStyle.ffApp;
                this.TitleTb.FontSize = obStyle.dbTitleFontSize;
                this.TitleTb.Foreground = obStyle.scbAppColor;
                this.TitleTb.FontWeight = obStyle.fwBold;
                #endregion

                #region Main Content
                this.CommunityNumberTb.FontFamily = obStyle.ffApp;
                this.CommunityNumberTb.FontSize = obStyle.dbContentFontSize;
                this.CommunityNumberTb.FontWeight = obStyle.fwBold;
                this.CommunityNumberTb.Foreground = obStyle.scbGrayColor;

                this.CommunityNumberTxt.FontFamily = obStyle.ffApp;
                this.CommunityNumberTxt.FontSize = obStyle.dbContentFontSize;
                this.CommunityNumberTxt.FontWeight = obStyle.fwNormal;
                this.CommunityNumberTxt.Foreground = obStyle.scbTextColor;

                this.ErrorMessageTb.FontFamily = obStyle.ffApp;
                this.ErrorMessageTb.FontSize = obStyle.dbContentFontSize;
                this.ErrorMessageTb.FontWeight = obStyle.fwSemiBold;
                this.ErrorMessageTb.Foreground = obStyle.scbErrorColor;
                #endregion

                #region Main
                this.MainBd.BorderBrush = obStyle.scbBdrColorGray;
                this.MainBd.Background = obStyle.scbBGColorWhite;
                this.MainBd.BorderThickness = obStyle.BdThickness0_5;
                #endregion

                #region Done button

                this.DoneBd.BorderBrush = obStyle.scbBdrColorGray;
                this.DoneBd.Background = obStyle.scbAppColor;
                this.DoneBd.BorderThickness = obStyle.BdThickness0_5;

                this.DoneTb.FontFamily = obStyle.ffApp;
                this.DoneTb.FontWeight = obStyle.fwSemiBold;
                this.DoneTb.FontSize = obStyle.dbContentFontSize;
                this.DoneTb.Foreground = obStyle.scbWhiteColor;
                #endregion

                #region Cancel button
                this.CancelBd.BorderBrush = obStyle.scbBdrColorGray;
                this.CancelBd.Background = obStyle.scbAppColor;
                this.CancelBd.BorderThickness = obStyle.BdThickness0_5;

                this.CancelTb.FontFamily = obStyle.ffApp;
                this.CancelTb.FontWeight = obStyle.fwSemiBold;
                this.CancelTb.FontSize = obStyle.dbContentFontSize;
                this.CancelTb.Foreground = obStyle.scbWhiteColor;
                #endregion
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region[Events]
        private void obEditCommunity_evtSubmit(object sender, EventArgs e)
        {
            if (evtSubmit != null)
            {
                this.evtSubmit(sender, e);
            }
        }

        private void TitleTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clearing the error first means a message from a failed join does not reappear
                // when the screen is shown again.
                this.ErrorMessageTb.Text = "";
                 if (this.evtBack != null)
                    this.evtBack(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.ErrorMessageTb.Text = "";
                if (this.evtBack != null)
                    this.evtBack(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DoneGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // TrimEnd removes only trailing whitespace: "   " becomes empty and is rejected,
                // while " 42 " is sent as " 42".
                string strComNumber = this.CommunityNumberTxt.Text.TrimEnd();
                if (strComNumber.Length > 0)
                {
                    // The progress bar and the DisableGrid overlay are shown before the thread
                    // starts, and any previous error text is cleared.
                    this.ShowProgress(true);
                    this.ErrorMessageTb.Text = "";
                    // The number is read into strComNumber on the UI thread and captured by the
                    // lambda, because the worker thread must not touch the TextBox itself.
                    Thread tdJoin = new Thread(() =>
                    {
                        try
                        {
                            Library.WebServiceAPI obWenItem_Service = new Library.WebServiceAPI();
                            // Posts to the "joincommunity" endpoint of the "newbase" base URL with
                            // the session status and a single "ref" parameter holding the trimmed
                            // number. An empty response skips all reporting and leaves only the
                            // progress reset in finally.
                            string strResponse = obWenItem_Service.GetPost(DialogueLibrary.Logic.DialogueLibCommonStaticData.dicBaseURLs["newbase"], "joincommunity", TelleTra.CytazaStaticData.obSessionStatus.strSessionStatus, new string[] { "ref", strComNumber });
                            if (strResponse != string.Empty)
                            {
                                Dictionary<string, string> lstTags = obWenItem_Service.GetServiceResponse(strResponse);
                                // The indexer throws KeyNotFoundException when the parsed response
                                // has no "status" key; the catch below logs it and no message is
                                // shown.
                                string strStatus = lstTags["status"];
                                if (strStatus == "1")
                                {                                   
                                    if (this.evtUpdateStatus != null)
                                        this.evtUpdateStatus("Request sent to community administrator.", null);

                                    if (this.evtBack != null)
                                        this.evtBack(null, null);
                                }
                                else
                                {
                                    // ErrorMessageTb belongs to the UI thread, so the error text
                                    // is set through the Dispatcher rather than directly from this
                                    // worker.
                                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                              {
                                                  this.ErrorMessageTb.Text = "Error in process to sent join request.";
                                              }));
                                }
                            }
                        }
                        catch (Exception tdJoinexp)
                        {
                            Console.WriteLine(tdJoinexp.StackTrace);
                        }
                        finally
                        {
                            // Because this runs in finally, the progress reset happens on success,
                            // on a status other than "1", on an empty response and after a logged
                            // exception alike.
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                this.ShowProgress(false);
                            }));
                        }
                    });
                    // A background thread does not keep the process alive if the application exits
                    // while the request is still pending.
                    tdJoin.IsBackground = true;
                    tdJoin.Start();
                }
                else
                {
                    // Empty input never starts a request; the message is set directly since this
                    // branch runs on the UI thread.
                    this.ErrorMessageTb.Text = "Enter Community Number.";
                }
               
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region[Helper Methods]
        /// <summary>
        /// Description    : Show and hide progress bar while the join request runs
        /// </summary>
        /// <param name="isVisible"></param>
        /// 
        private void ShowProgress(bool isVisible)
        {
            try
            {
                // Both elements switch together: Visible while a request runs and Collapsed
                // afterwards, so neither takes layout space when hidden.
                if (isVisible)
                {
                    this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
                    this.DisableGrid.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.ProgressBar.Visibility = System.Windows.Visibility.Collapsed;
                    this.DisableGrid.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Description    : To Reset value in Join community screen
        /// </summary>
        public void ResetJoin()
        {
            try
            {
                // Clears both the entered number and any error so the next join starts from an
                // empty screen; the progress state is left as it is.
                this.CommunityNumberTxt.Text = string.Empty;
                this.ErrorMessageTb.Text = string.Empty;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void obEditCommunity_evtBack(object sender, EventArgs e)
        {
            if (evtBack != null)
            {
                this.evtBack(sender, e);
            }
        }
        #endregion
    }
}
