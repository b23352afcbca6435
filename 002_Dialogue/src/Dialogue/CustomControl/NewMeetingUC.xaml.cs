/*
 * Collects the details of a new meeting, creates it through two web service calls and hands the
 * result to the host. Loaded fills the time and duration combo boxes, defaults the date and start
 * time to now and the duration to 30 minutes, and then wires DatePick_SelectedDateChanged so a
 * later date change resets the start time. The done click packs the form into a dictionary and, on
 * a background thread, posts newmeeting, then posts newmeetingmember of type host with the
 * returned meeting number. Only when both calls report status 1 is the combined session raised
 * through evtDone. Failures go to MessageTb, and the control stays disabled until the worker ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dialogue.CustomControl
{
    /// <summary>
    /// Interaction logic for NewMeetingUC.xaml
    /// </summary>
    public partial class NewMeetingUC : UserControl
    {
        /// <summary>
        /// English three-letter month names in calendar order; an entry's index plus one is its
        /// month number, which GetSelectedMonth and GetSelectedMY rely on.
        /// </summary>
        public string[] strArrMonth = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        /// <summary>
        /// Raised on the worker thread with the form dictionary as sender and a
        /// NewPeerSessionParsing copied from the newmeeting reply.
        /// </summary>
        public event EventHandler<JiveLib.NewPeerSessionParsing> evtDone;
        public event EventHandler evtClose;
        public NewMeetingUC()
        {
            InitializeComponent();
            YourNameTxt.Text = TelleTra.CytazaStaticData.obSessionStatus.strUserName;
            // Days before today cannot be picked in the calendar.
            DatePick.DisplayDateStart = DateTime.Now;
        }

        private void DatePick_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DateTime obSelecteddt = DatePick.SelectedDate.Value;
                // Compares day, month and year only, ignoring the time of day, by formatting both
                // values the same way.
                if (obSelecteddt.ToString("dd-MM-yyyy") == DateTime.Now.ToString("dd-MM-yyyy"))
                {
                    // HourCmb holds 0 to 23, so the index equals the hour; MinCmb holds 0, 5 … 55,
                    // so minute 37 gives index 7, the 35 slot, rounding down to the last
                    // five-minute mark.
                    HourCmb.SelectedIndex = DateTime.Now.Hour;
                    MinCmb.SelectedIndex = (DateTime.Now.Minute / 5);
                    DurationHourCmb.SelectedIndex = 0;
                    // DurationMinCmb holds 0, 15, 30 and 45, so index 2 is 30 minutes; the
                    // duration is reset only when today is picked and kept for other days.
                    DurationMinCmb.SelectedIndex = 2;
                }
                else
                {
                    // Any other day starts at 00:00.
                    HourCmb.SelectedIndex = 0;
                    MinCmb.SelectedIndex = 0;
                }
                // The time and duration rows become visible once a date has been chosen.
                TimeStack.Visibility = Visibility.Visible;
                DurationStack.Visibility = Visibility.Visible;
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        /// <summary>
        /// Rebuilds the hour and minute boxes passed in plus this control's own two duration boxes;
        /// clearing them first keeps repeated calls from appending duplicates.
        /// </summary>
        public void UpdateTimeDropDown(DateTime? SelectedDate, ComboBox HourCmb, ComboBox MinCmb)
        {
            try
            {
                var ishourMin = 0;
                var ishourMax = 23;

                var isminuteMin = 0;
                var isminuteMax = 59;


                // Duration minutes step by 15, giving four items: 0, 15, 30 and 45.
                int selectedmin = 15;


                HourCmb.Items.Clear(); MinCmb.Items.Clear();
                DurationHourCmb.Items.Clear(); DurationMinCmb.Items.Clear();

                AddMinMaxItemToComboBox(ishourMin, ishourMax, HourCmb, 1);
                // Step 5 over 0 to 59 yields twelve items, 0 to 55.
                AddMinMaxItemToComboBox(isminuteMin, isminuteMax, MinCmb, 5);

                AddMinMaxItemToComboBox(ishourMin, ishourMax, DurationHourCmb, 1);
                AddMinMaxItemToComboBox(isminuteMin, isminuteMax, DurationMinCmb, selectedmin);
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        /// <summary>
        /// Adds intMin, intMin plus intInterval and so on while not past intMax, as boxed ints,
        /// then selects the first; DoneImg casts SelectedValue back to int, so these items must
        /// stay ints.
        /// </summary>
        private void AddMinMaxItemToComboBox(int intMin, int intMax, ComboBox cmb, int intInterval = 1)
        {
            try
            {
                for (int idx = intMin; idx <= intMax; idx += intInterval)
                {
                    cmb.Items.Add(idx);
                }
                cmb.SelectedIndex = 0;

            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        /// <summary>
        /// Maps the selected month name to 1 to 12; for example, Mar is index 2 and returns 3. A
        /// value not in strArrMonth makes IndexOf return -1 and so gives 0, and an empty box falls
        /// back to the current month.
        /// </summary>
        public int GetSelectedMonth(ComboBox MonthCmb)
        {
            if (MonthCmb.Items.Count > 0)
            {
                int arrselectedidx = Array.IndexOf(strArrMonth, MonthCmb.SelectedValue.ToString());
                return ++arrselectedidx;
            }
            else
            {
                return DateTime.Now.Month;
            }
        }

        public int GetSelectedYear(ComboBox YearCmb)
        {
            if (YearCmb.Items.Count > 0)
            {
                // Parses the selected item's text; an empty box falls back to the current year.
                return Convert.ToInt32(YearCmb.SelectedValue.ToString());
            }
            else
            {
                return DateTime.Now.Year;
            }
        }

        /// <summary>
        /// Builds a four-character MMyy code: the month number padded to two digits, then
        /// characters 2 and 3 of the year text, so Mar gives 03 followed by the year's last two
        /// digits. An empty month box gives the current month and year, and an exception is logged
        /// with the empty string returned.
        /// </summary>
        public string GetSelectedMY(ComboBox MonthCmb, ComboBox YearCmb)
        {
            string strMY = "";
            try
            {
                if (MonthCmb.Items.Count > 0)
                {
                    int arrselectedidx = Array.IndexOf(strArrMonth, MonthCmb.SelectedValue.ToString());
                    arrselectedidx = ++arrselectedidx;
                    string MMCode = arrselectedidx < 10 ? "0" + arrselectedidx.ToString() : arrselectedidx.ToString();
                    // Needs year text of at least four characters; shorter text makes Substring
                    // throw and the empty string is returned.
                    string yyCode = YearCmb.SelectedValue.ToString().Substring(2, 2);
                    strMY = MMCode + yyCode;
                }
                else strMY = DateTime.Now.ToString("MMyy");
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
            return strMY;
        }

        /// <summary>
        /// Appends the twelve month names and the years intStartYear to intEndYear inclusive
        /// without clearing either box, then selects the current month and year.
        /// </summary>
        public void AddMonthYearAccServer(ComboBox MonthCmb, ComboBox YearCmb, int intStartYear, int intEndYear)
        {
            try
            {
                // MMM follows the current culture; if it matches no entry of strArrMonth, index
                // stays 0 and Jan is selected.
                string strCurrentMonth = DateTime.Now.ToString("MMM");
                int intCurrentYear = int.Parse(DateTime.Now.ToString("yyyy"));

                int index = 0, currect_page = 0;
                for (int a = 0; a < strArrMonth.Length; a++)
                {
                    var itm = strArrMonth[a];
                    if (itm == strCurrentMonth) index = a;

                    MonthCmb.Items.Add(itm);
                }
                for (int a = intStartYear; a <= intEndYear; a++)
                {
                    YearCmb.Items.Add(a);
                    // Records where the current year landed; if the range excludes it, the first
                    // year stays selected.
                    if (intCurrentYear == a) currect_page = YearCmb.Items.Count - 1;
                }

                YearCmb.SelectedIndex = currect_page;
                MonthCmb.SelectedIndex = index;
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        /// <summary>
        /// Reads a number from text: up to two characters are parsed whole, and a dash-separated
        /// string yields its third segment, so yyyy-MM-dd gives the day while dd-MM-yyyy gives the
        /// year. Longer text without a dash, or a parse failure, returns 0.
        /// </summary>
        public int GetIntegerDate(string strDate)
        {
            int dte = 0;
            try
            {
                if (strDate.Length <= 2) dte = int.Parse(strDate);
                else
                {
                    if (strDate.Contains("-"))
                    {
                        string[] strarr = strDate.Split('-');
                        dte = Convert.ToInt32(strarr[2]);
                    }
                }
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
            return dte;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The boxes are filled first so the indexes set below refer to existing items.
                UpdateTimeDropDown(null, HourCmb, MinCmb);

                // Defaults the meeting to today at the current hour and five-minute slot, lasting
                // 00:30.
                DatePick.SelectedDate = DateTime.Now;
                HourCmb.SelectedIndex = DateTime.Now.Hour;
                MinCmb.SelectedIndex = (DateTime.Now.Minute / 5);

                DurationHourCmb.SelectedIndex = 0;
                DurationMinCmb.SelectedIndex = 2; 

                // Removing before adding keeps exactly one subscription even if Loaded fires again
                // when the control is re-attached, and subscribing only now means the date
                // assignment above does not run it.
                DatePick.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(DatePick_SelectedDateChanged);
                DatePick.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(DatePick_SelectedDateChanged);
                
                NameTxt.Focus();
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        private void DoneImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a topic is required; it is sent untrimmed once it has any non-space
                // character.
                if (NameTxt.Text.Trim().Length > 0)
                {

                    Dictionary<string, string> dicDone = new Dictionary<string, string>();
                    dicDone.Add("name", NameTxt.Text);
                    dicDone.Add("yourname", YourNameTxt.Text);
                    dicDone.Add("password", PasswordTxt.Password);
                    dicDone.Add("description", DescriptionTxt.Text);
                    // The schedule, displaydate and socket entries are not sent to the server;
                    // they reach evtDone handlers through the dictionary.
                    dicDone.Add("schedule", obScheduleMeeting.IsChecked.Value? "yes" : "no");
                    // The server gets yyyy-MM-dd while dd-MM-yyyy is kept for display; with no
                    // date picked both are empty.
                    dicDone.Add("date", DatePick.SelectedDate != null ? DatePick.SelectedDate.Value.ToString("yyyy-MM-dd") : "");
                    dicDone.Add("displaydate", DatePick.SelectedDate != null ? DatePick.SelectedDate.Value.ToString("dd-MM-yyyy") : "");
                    // Formats as HH:mm, so hour 9 and minute 35 give 09:35; the duration uses the
                    // same form, making the default 00:30.
                    dicDone.Add("from", ((int)HourCmb.SelectedValue).ToString("00") + ":" + ((int)MinCmb.SelectedValue).ToString("00"));
                    dicDone.Add("duration", ((int)DurationHourCmb.SelectedValue).ToString("00") + ":" + ((int)DurationMinCmb.SelectedValue).ToString("00"));
                    dicDone.Add("socket", (AudioChk.IsChecked.Value ? "audio," :"") + (ScreenChk.IsChecked.Value ? "screen," : "") + (DataChk.IsChecked.Value ? "data," : "") + (ResendDataChk.IsChecked.Value ? "resend," : ""));

                    // Blocks further clicks while the worker runs; the finally block re-enables
                    // the control.
                    this.IsEnabled = false;
                    // Read here on the UI thread so the worker uses a copy instead of touching
                    // YourNameTxt.
                    string userName = YourNameTxt.Text;

                    System.Threading.Thread thdnewMeeting = new System.Threading.Thread(() =>
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(userName))
                            {
                                // A blank display name falls back to the operating system login
                                // name for the host member.
                                userName = Environment.UserName;
                            }

                            string strTimeZone = JiveLib.JiveLibCommonFunction.GetInstance().GetTimeZone();
                            JiveLib.WebServiceAPI obWebAPI = new JiveLib.WebServiceAPI();
                            
                            // The first call creates the meeting, sending the time zone from
                            // JiveLibCommonFunction as "to" alongside the start time and duration.
                            string strresponse = obWebAPI.GetPost(Library.DialogueCommonStaticData.strJiveBaseAPIURL, "newmeeting", "", TelleTra.CytazaStaticData.intTimeOut
                                , "name", dicDone["name"], "description", dicDone["description"], "date", dicDone["date"], "time", dicDone["from"], "duration", dicDone["duration"]
                                , "to", strTimeZone, "password", dicDone["password"]);
                            if (!string.IsNullOrEmpty(strresponse))
                            {
                                JiveLib.NewPeerSessionParsing1 obPeerSessionParsing = obWebAPI.GetServiceResponse(strresponse, typeof(JiveLib.NewPeerSessionParsing1)) as JiveLib.NewPeerSessionParsing1;
                                if (obPeerSessionParsing != null)
                                {
                                    if (obPeerSessionParsing.status == 1)
                                    {
                                        // The second call registers the user as host of the new
                                        // meeting, addressed by the number returned from the first
                                        // call.
                                        string strresponse1 = obWebAPI.GetPost(Library.DialogueCommonStaticData.strJiveBaseAPIURL, "newmeetingmember", "", TelleTra.CytazaStaticData.intTimeOut, "ref", obPeerSessionParsing.number,
                                            "password", dicDone["password"], "name", userName,
                                            "description", "", "type", "host");
                                        if (!string.IsNullOrEmpty(strresponse1))
                                        {
                                            JiveLib.NewPeerSessionParsing obPeerSessionParsing1 = obWebAPI.GetServiceResponse(strresponse1, typeof(JiveLib.NewPeerSessionParsing)) as JiveLib.NewPeerSessionParsing;
                                            if (obPeerSessionParsing1 != null)
                                            {
                                                if (obPeerSessionParsing1.status == 1)
                                                {
                                                    // The host member's id becomes the meeting's host,
                                                    // and the listed fields are then copied into a
                                                    // NewPeerSessionParsing because that is the type
                                                    // evtDone carries.
                                                    obPeerSessionParsing.host = obPeerSessionParsing1.id;
                                                    JiveLib.NewPeerSessionParsing peerSessionParsing = new JiveLib.NewPeerSessionParsing()
                                                    {
                                                        cohosts = obPeerSessionParsing.cohosts,
                                                        connect = obPeerSessionParsing.connect,
                                                        connectport = obPeerSessionParsing.connectport,
                                                        datastatus = obPeerSessionParsing.datastatus,
                                                        host = obPeerSessionParsing.host,
                                                        id = obPeerSessionParsing.id,
                                                        key = obPeerSessionParsing.key,
                                                        list = obPeerSessionParsing.list,
                                                        meeting = obPeerSessionParsing.meeting,
                                                        meetingname = obPeerSessionParsing.meetingname,
                                                        messages = obPeerSessionParsing.messages,
                                                        number = obPeerSessionParsing.number,
                                                        observers = obPeerSessionParsing.observers,
                                                        status = obPeerSessionParsing.status,
                                                        volume = obPeerSessionParsing.volume
                                                    };

                                                    // Raised on the worker thread, so handlers must
                                                    // marshal any UI work.
                                                    evtDone?.Invoke(dicDone, peerSessionParsing);
                                                }
                                                else
                                                {
                                                    UpdateMessage("Error in Starting meeting.");
                                                }
                                            }
                                            else
                                            {
                                                UpdateMessage("Error in Starting meeting.");
                                            }

                                        }
                                        else
                                        {
                                            UpdateMessage("Slow Internet, Please try again");
                                        }
                                    }
                                    else
                                    {
                                        UpdateMessage("Error in Starting meeting.");
                                    }
                                }
                                else
                                {
                                    UpdateMessage("Error in Starting meeting.");
                                }
                            }
                            else
                            {
                                UpdateMessage("Slow Internet, Please try again");
                            }
                        }
                        catch (Exception err)
                        { Console.WriteLine(err.StackTrace); }
                        finally
                        {
                            // Runs after success, failure or exception, so the form is re-enabled
                            // on every path.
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

                    // Clears the old message; worker messages arrive later because their
                    // Dispatcher.Invoke waits for this handler to finish.
                    MessageTb.Text = "";
                }
                else
                {
                    MessageTb.Text = "Enter Meeting topic.";
                }
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }

        /// <summary>
        /// Marshals the message onto the UI thread synchronously, so it can be called from the
        /// worker.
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
                // Raised with null sender and args; the host decides what closing does.
                evtClose?.Invoke(null, null);
            }
            catch (Exception err)
            { Console.WriteLine(err.StackTrace); }
        }
    }
}
