/*
 * Lets the user join an existing meeting by its id and password. A click on the done image checks
 * that an id was entered and that the owning TeamUC does not already hold that meeting. It then
 * packs the form into a dictionary and, on a background thread, posts a newmeetingmember request
 * of type member. On status 1 the parsed session is raised through evtDone with that dictionary as
 * sender; any other outcome is written to MessageTb through UpdateMessage, and the control stays
 * disabled until the worker ends. The back image raises evtClose.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dialogue.CustomControl
{
    /// <summary>
    /// Interaction logic for JoinMeetingUC.xaml
    /// </summary>
    public partial class JoinMeetingUC : UserControl
    {
        /// <summary>
        /// Owning team control, kept so the done handler can ask its obJiveUC whether the typed
        /// meeting id is already open.
        /// </summary>
        TeamUC teamUC;
        /// <summary>
        /// Raised from the worker thread rather than the UI thread, with the form dictionary as
        /// sender, so handlers that touch UI must go through a Dispatcher.
        /// </summary>
        public event EventHandler<JiveLib.NewPeerSessionParsing> evtDone;
        public event EventHandler evtClose;
        public JoinMeetingUC(TeamUC teamUC)
        {
            InitializeComponent();
            this.teamUC = teamUC;
            // Prefills the display name from the session status; the user may still edit it before
            // joining.
            YourNameTxt.Text = TelleTra.CytazaStaticData.obSessionStatus.strUserName;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MeetingIdTxt.Focus();
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        private void DoneImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string strMeetingId = MeetingIdTxt.Text.Trim();
                
                // A blank or whitespace-only id never reaches the server; the else branch asks for
                // one instead.
                if (!string.IsNullOrEmpty(strMeetingId))
                {
                    // A non-null result means this id is already open here, so a second join is
                    // refused with a message.
                    if(teamUC.obJiveUC.GetMeeting(strMeetingId) == null)
                    {
                        Dictionary<string, string> dicDone = new Dictionary<string, string>();
                        dicDone.Add("id", strMeetingId);
                        dicDone.Add("password", PasswordTxt.Password);
                        dicDone.Add("yourname", YourNameTxt.Text);
                        // Each checked box appends its tag and a trailing comma, so audio and
                        // screen checked give "audio,screen," and none checked give an empty
                        // string.
                        dicDone.Add("socket", (AudioChk.IsChecked.Value ? "audio," : "") + (ScreenChk.IsChecked.Value ? "screen," : "") + (DataChk.IsChecked.Value ? "data," : "") + (ResendDataChk.IsChecked.Value ? "resend," : ""));

                        // Disabling the whole control blocks a second click while the request
                        // runs; only the finally block in the worker re-enables it.
                        this.IsEnabled = false;
                        System.Threading.Thread thdnewMeeting = new System.Threading.Thread(() =>
                        {
                            try {
                                string strTimeZone = JiveLib.JiveLibCommonFunction.GetInstance().GetTimeZone();
                                JiveLib.WebServiceAPI obWebAPI = new JiveLib.WebServiceAPI();
                                // Only the id, password and name go to the server; the socket
                                // choices reach evtDone handlers through dicDone.
                                string strresponse = obWebAPI.GetPost(Library.DialogueCommonStaticData.strJiveBaseAPIURL, "newmeetingmember", "", TelleTra.CytazaStaticData.intTimeOut, "ref", dicDone["id"],
                                    "password", dicDone["password"], "name", dicDone["yourname"],
                                    "description", "", "type", "member");
                                if (!string.IsNullOrEmpty(strresponse))
                                {
                                    JiveLib.NewPeerSessionParsing obPeerSessionParsing = obWebAPI.GetServiceResponse(strresponse, typeof(JiveLib.NewPeerSessionParsing)) as JiveLib.NewPeerSessionParsing;
                                    if (obPeerSessionParsing != null)
                                    {
                                        // Status 1 is the only value treated as success; any other
                                        // status is reported as a wrong id or password.
                                        if (obPeerSessionParsing.status == 1)
                                        {
                                            evtDone?.Invoke(dicDone, obPeerSessionParsing);
                                        }
                                        else
                                        {
                                            UpdateMessage("Error in join meeting. Meeting id or Password is wrong.");
                                        }
                                    }
                                    else
                                    {
                                        UpdateMessage("Error in join meeting.");
                                    }

                                }
                                else
                                {
                                    UpdateMessage("Slow Internet, Please try again.");
                                }
                            }
                            catch (Exception err)
                            { Console.WriteLine(err.StackTrace); }
                            finally
                            {
                                // Runs after success, failure or exception, and marshals to the UI
                                // thread because IsEnabled belongs to the control's dispatcher.
                                this.Dispatcher.Invoke(new Action(() =>
                               {
                                   try
                                   {
                                       this.IsEnabled = true;
                                   }
                                   catch (Exception err)
                                   { Console.WriteLine(err.StackTrace); }
                               }));
                            }
                        });
                        thdnewMeeting.IsBackground = true;
                        thdnewMeeting.Start();

                        // Clears any earlier message; worker messages always land after this,
                        // because their Dispatcher.Invoke waits until this click handler has
                        // returned.
                        MessageTb.Text = "";
                    }
                    else
                    {
                        MessageTb.Text = "Same meeting is already running in this computer.";
                    }
                }
                else
                {
                    MessageTb.Text = "Enter Meeting Id.";
                }
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        /// <summary>
        /// Sets MessageTb from any thread through a synchronous Dispatcher.Invoke, so the calling
        /// worker waits until the text is applied.
        /// </summary>
        private void UpdateMessage(string strMessage)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
               {
                   try
                   {
                       MessageTb.Text = strMessage;
                   }
                   catch (Exception err)
                   { Console.WriteLine(err.StackTrace); }
               }));
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        private void BackImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Raised with null sender and args; the host decides what closing means.
                evtClose?.Invoke(null, null);
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }
    }
}
