/*
 * Provides a form for creating a conversation. The user types a name and description, can pick a
 * community from a panel that opens and closes on click, and can pick a date with a start time and
 * duration; submitting posts these to the web service on a background thread. The constructor
 * styles every control, seeds the community field through UpdateData and fills the community
 * panel. Picking a date fills the hour and minute boxes that submit later reads. Results leave
 * through three events, and the month, year and date helpers at the end work only on combo boxes
 * and strings passed in by callers.
 */
using DialogueVisualPanel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Linq;
using System.Windows.Media;
using DialogueUILib;
using DialogueLibrary.Logic;

namespace DialogueLibrary.ConversationMember
{
    public partial class AddConversation : UserControl
    {
        /// <summary>
        /// Raised with the new conversation's DialogueVisualPanelData as sender after a successful
        /// submit, or with a null sender when the user backs out, so listeners tell the two apart
        /// by checking sender for null. On success it is raised from the worker thread, so handlers
        /// must marshal to the UI thread themselves.
        /// </summary>
        public event EventHandler evtBack;
        /// <summary>
        /// Sender is a boxed bool: true just before the request thread starts, and false from that
        /// thread's finally block. The false call comes from the worker thread, not the UI thread.
        /// </summary>
        public event EventHandler evtProgress;
        /// <summary>
        /// Sender is the message string to show; the error case is marshalled through the
        /// Dispatcher before this is raised.
        /// </summary>
        public event EventHandler evtUpdateStatus;
        #region public variable
        /// <summary>
        /// English month abbreviations whose index plus one is the month number, so "Mar" at index
        /// 2 maps to 3 in GetSelectedMonth and GetSelectedMY.
        /// </summary>
        private string[] strArrMonth = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        //add context menu to conversation boxes
        private bool isContextToConversation = false;
        #endregion
        /// <summary>
        /// The order matters: InitializeComponent must run first so the named controls exist before
        /// they are styled and filled.
        /// </summary>
        public AddConversation(string strCommunityName, string strCommunityId, List<DialogueVisualPanelData> lstCommunityList, bool isContextToConversation)
        {
            InitializeComponent();
            // Stored so each conversation created later gets this flag as its blContextMenu value.
            this.isContextToConversation = isContextToConversation;
            UpdateStyleEditSchedule();
            UpdateData(strCommunityName, strCommunityId);
            DisplayTypeList(lstCommunityList);
        }

        private void CommunityValtb_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Toggles the community picker: a click shows it if hidden and hides it if shown.
                if (CommunityVP.Visibility == Visibility.Collapsed)
                {
                    CommunityVP.Visibility = System.Windows.Visibility.Visible;
                }
                else CommunityVP.Visibility = System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        private void CommunityVP_evtSelected(object sender, EventArgs e)
        {
            try
            {
                // The panel passes the chosen item as sender. Its id goes into the Tag, which
                // submit reads as the community id, while the text only shows the name.
                var data = (DialogueVisualPanelData)sender;
                CommunityValtb.Text = data.strName;
                CommunityValtb.Tag = data.strId;
                CommunityVP.Visibility = System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        //display type for community
        public void DisplayTypeList(List<DialogueVisualPanelData> lstData)
        {
            try
            {
                // These flags name some of the positional arguments below. List items react to
                // double click and show no more-option or image, while grid items show images from
                // a rest path.
                bool isListMoreOption = false, isListDoubleClick = true;

                bool isListImage = false, isGridImage = true, isGridMoreOption = false, isGridDoubleClick = false, isGridImageRestPath = true;
                var StyleProp = StyleLibrary.Instance();
                // Passes the shared style colours, border thickness, font and sizes in the order
                // DisplayVisualPanel expects; the remaining literals are passed through as they
                // stand.
                CommunityVP.DisplayVisualPanel(isListMoreOption, lstData, StyleProp.scbAppMainColor, StyleProp.scbWhiteColor, StyleProp.scbAppMainColor, StyleProp.BdThickness1, StyleProp.BdThickness1, StyleProp.ffApp, StyleProp.dbMetaFontSize, StyleProp.dbCounterFontSize, StyleProp.dbContentFontSize, 75, 48, 30, 36, 5.0, 256, false, isGridMoreOption, isListDoubleClick, isGridDoubleClick, "Search", "", isListImage, isGridImage, isGridImageRestPath, 0, 0.0, false, false, false, false, null, null, null, null, null, false, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        private void UpdateStyleEditSchedule()
        {
            try
            {
                // The StyleLibrary singleton supplies one font family, size, weight and colour
                // set, so all labels and inputs match the rest of the app.
                var StyleProp = StyleLibrary.Instance();
                TitleTb.FontFamily = StyleProp.ffApp;
                TitleTb.FontSize = StyleProp.dbTitleFontSize;
                TitleTb.FontWeight = StyleProp.fwBold;
                TitleTb.Foreground = StyleProp.scbAppMainColor;

                NameTb.FontFamily = StyleProp.ffApp;
                NameTb.FontSize = StyleProp.dbContentFontSize;
                NameTb.FontWeight = StyleProp.fwBold;
                NameTb.Foreground = StyleProp.scbTextColor;

                NameTxt.FontFamily = StyleProp.ffApp;
                NameTxt.FontSize = StyleProp.dbContentFontSize;
                NameTxt.FontWeight = StyleProp.fwNormal;
                NameTxt.Foreground = StyleProp.scbTextColor;
                // The name and description limits come from the style library's shared length
                // constants rather than from the XAML.
                NameTxt.MaxLength = StyleLibrary.Instance().intFiftyMaxLength;

                CommunityTb.FontFamily = StyleProp.ffApp;
                CommunityTb.FontSize = StyleProp.dbContentFontSize;
                CommunityTb.FontWeight = StyleProp.fwNormal;
                CommunityTb.Foreground = StyleProp.scbTextColor;

                CommunityValtb.FontFamily = StyleProp.ffApp;
                CommunityValtb.FontSize = StyleProp.dbContentFontSize;
                CommunityValtb.FontWeight = StyleProp.fwNormal;
                CommunityValtb.Foreground = StyleProp.scbTextColor;
                CommunityBd.BorderBrush = StyleProp.scbTextBoxBodrColor;

                ScheduleTb.FontFamily = StyleProp.ffApp;
                ScheduleTb.FontSize = StyleProp.dbContentFontSize;
                ScheduleTb.FontWeight = StyleProp.fwNormal;
                ScheduleTb.Foreground = StyleProp.scbTextColor;
                // Limits choosable dates to today through five years ahead, so no start date
                // before today can be picked.
                DatePick.DisplayDate = DateTime.Now.Date;
                DatePick.DisplayDateStart = DateTime.Now.Date;
                DatePick.DisplayDateEnd = DateTime.Now.AddYears(5);
                DatePick.FontFamily = StyleProp.ffApp;
                DatePick.FontSize = StyleProp.dbContentFontSize;
                DatePick.FontWeight = StyleProp.fwNormal;
                DatePick.Foreground = StyleProp.scbTextColor;

                HourCmb.FontFamily = StyleProp.ffApp;
                HourCmb.FontSize = StyleProp.dbContentFontSize;
                HourCmb.FontWeight = StyleProp.fwNormal;
                HourCmb.Foreground = StyleProp.scbTextColor;

                Colon1Tb.FontFamily = StyleProp.ffApp;
                Colon1Tb.FontSize = StyleProp.dbContentFontSize;
                Colon1Tb.FontWeight = StyleProp.fwNormal;
                Colon1Tb.Foreground = StyleProp.scbTextColor;

                MinCmb.FontFamily = StyleProp.ffApp;
                MinCmb.FontSize = StyleProp.dbContentFontSize;
                MinCmb.FontWeight = StyleProp.fwNormal;
                MinCmb.Foreground = StyleProp.scbTextColor;

                DurationTb.FontFamily = StyleProp.ffApp;
                DurationTb.FontSize = StyleProp.dbContentFontSize;
                DurationTb.FontWeight = StyleProp.fwNormal;
                DurationTb.Foreground = StyleProp.scbTextColor;

                HourDCmb.FontFamily = StyleProp.ffApp;
                HourDCmb.FontSize = StyleProp.dbContentFontSize;
                HourDCmb.FontWeight = StyleProp.fwNormal;
                HourDCmb.Foreground = StyleProp.scbTextColor;

                ColonD1Tb.FontFamily = StyleProp.ffApp;
                ColonD1Tb.FontSize = StyleProp.dbContentFontSize;
                ColonD1Tb.FontWeight = StyleProp.fwNormal;
                ColonD1Tb.Foreground = StyleProp.scbTextColor;

                MinDCmb.FontFamily = StyleProp.ffApp;
                MinDCmb.FontSize = StyleProp.dbContentFontSize;
                MinDCmb.FontWeight = StyleProp.fwNormal;
                MinDCmb.Foreground = StyleProp.scbTextColor;

                DescriptionTb.FontFamily = StyleProp.ffApp;
                DescriptionTb.FontSize = StyleProp.dbContentFontSize;
                DescriptionTb.FontWeight = StyleProp.fwNormal;
                DescriptionTb.Foreground = StyleProp.scbTextColor;

               DescriptionTxt.FontFamily = StyleProp.ffApp;
               DescriptionTxt.FontSize = StyleProp.dbContentFontSize;
               DescriptionTxt.FontWeight = StyleProp.fwNormal;
               DescriptionTxt.Foreground = StyleProp.scbTextColor;
               DescriptionTxt.MaxLength = StyleLibrary.Instance().intFiveHFiftyMaxLength;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        //update startdata while passed community data
        public void UpdateData(string strCommunityName, string strCommunityId)
        {
            try
            {
                // An id of "0" means no fixed community: the Tag falls back to "meetings" and the
                // picker border stays enabled so the user can choose. Any other id locks the
                // picker to the community passed in.
                CommunityValtb.Text = strCommunityName;
                CommunityValtb.Tag = strCommunityId != "0" ? strCommunityId : "meetings";
                if (strCommunityId=="0")
                {
                    CommunityBd.IsEnabled = true;
                }
                else
                {
                    CommunityBd.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        //reset properties of event
        public void ResetSchedule()
        {
            try
            {
                // Returns the form to its blank state. After this the time and duration rows stay
                // hidden until a date is picked again.
                NameTxt.Text = string.Empty;
                DescriptionTxt.Text = string.Empty;

                // Clearing the date can raise SelectedDateChanged. In that handler, reading Value
                // on the now-empty date throws and is logged, so the rows collapsed below stay
                // hidden.
                DatePick.SelectedDate = null;
                TimeStack.Visibility = System.Windows.Visibility.Collapsed;
                DurationStack.Visibility = System.Windows.Visibility.Collapsed;
                DurationTb.Visibility = System.Windows.Visibility.Collapsed;

                // The community field is reset to "All" with Tag "meetings" whatever UpdateData
                // set earlier.
                CommunityValtb.Text = "All";
                CommunityValtb.Tag = "meetings";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        //listener for update hr and Mins
        private void DatePick_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Rebuilding the four boxes on every date change resets each to its first item,
                // which is 0, and only then are the time and duration rows shown.
                DateTime dtSelected = DatePick.SelectedDate.Value;
                UpdateTimeDropDown(dtSelected, HourCmb, MinCmb, HourDCmb, MinDCmb);
                TimeStack.Visibility = System.Windows.Visibility.Visible;
                DurationStack.Visibility = System.Windows.Visibility.Visible;
                DurationTb.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        //fetch all user input and send to server
        private void SubmitImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Only trailing spaces are trimmed. A name of only spaces becomes empty and gets a
                // status message instead of a request.
                string strName = NameTxt.Text.TrimEnd();
                string strDescription = DescriptionTxt.Text.TrimEnd();
                if (strName.Length > 0)
                {
                    string strToDay = DateTime.Now.ToString("dd-MMM-yy");
                    string id = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                    string strHr = "", strMin = "", strHrDura = "", strMinDura = "";
                    if (DatePick.SelectedDate.HasValue)
                    {
                        // Each box holds boxed ints, because AddMinMaxItemToComboBox adds
                        // integers, so the cast works. Values under 10 get a leading zero, so 9
                        // becomes "09".
                        strHr = (int)HourCmb.SelectedValue < 10 ? "0" + HourCmb.SelectedValue.ToString() : HourCmb.SelectedValue.ToString();
                        strMin = (int)MinCmb.SelectedValue < 10 ? "0" + MinCmb.SelectedValue.ToString() : MinCmb.SelectedValue.ToString();
                        strHrDura = (int)HourDCmb.SelectedValue < 10 ? "0" + HourDCmb.SelectedValue.ToString() : HourDCmb.SelectedValue.ToString();
                        strMinDura = (int)MinDCmb.SelectedValue < 10 ? "0" + MinDCmb.SelectedValue.ToString() : MinDCmb.SelectedValue.ToString();
                    }
                    // With a date picked and 9 and 30 chosen, this gives "2024-05-07 09:30".
                    // Without a date it sends the current time as "yyyy-MM-dd HH:mm".
                    string strDate = DatePick.SelectedDate.HasValue ? DatePick.SelectedDate.Value.ToString("yyyy-MM-dd") + " " + strHr + ":" + strMin : DateTime.Now.ToString("yyyy-MM-dd HH:mm"); 
                    // The duration is sent as hours and minutes, for example 1 and 15 become
                    // "01:15". It defaults to "01:00" when no date is picked.
                    string strDuration = DatePick.SelectedDate.HasValue ? strHrDura + ":" + strMinDura : "01:00"; 
                    string strCommunityId = CommunityValtb.Tag != null ? CommunityValtb.Tag.ToString() : "";
                    // A missing Tag becomes an empty id, while "0" is mapped to "meetings" as
                    // UpdateData does.
                    strCommunityId = strCommunityId == "0" ? "meetings" : strCommunityId;
                    AddNewConversation(strName, strDescription, strCommunityId, strDate, strDuration);
                }
                else
                {
                    evtUpdateStatus?.Invoke("Enter conversation name.", null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        // send request for add new conversation
        private void AddNewConversation(string strName, string strDescription, string strCommunityId, string strDate, string strDuration)
        {
            try
            {
                // The progress signal goes out on the UI thread before the worker starts, so a
                // busy indicator shows while the request is in flight.
                evtProgress?.Invoke(true, null);
                Thread thRecordHistory = new Thread(() =>
                {
                    try
                    {
                        var objWebserviceApi = new WebServiceAPI();
                        // Only the name has its special characters swapped for ASCII codes using
                        // the shared tables; the description is sent as typed.
                        var strAscName = new DialogueLibCommonFunction().ReplaceSpecialCharToAscii(strName, DialogueLibCommonStaticData.strArrSpecialChar, DialogueLibCommonStaticData.strArrSpecialCharAscii);
                        // Posts to the "newconversation" endpoint under the "newbase" URL with the
                        // current session status and the default timeout. The parameters go as one
                        // flat array of alternating keys and values.
                        string strResponse = objWebserviceApi.GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "newconversation", DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intDefaultTimeOut, new[] { "ref", strCommunityId, "name", strAscName, "description", strDescription, "date", strDate, "duration", strDuration });
                        // An empty response means no status message is shown; the finally block
                        // still clears progress.
                        if (strResponse != string.Empty)
                        {
                            var dicParsedResponse = objWebserviceApi.GetServiceResponse(strResponse);
                            // A missing key in the parsed response throws KeyNotFoundException,
                            // which the catch below logs.
                            if (dicParsedResponse["status"] == "1")
                            {
                                // The server supplies the id, community, type and data status. The
                                // name is the unencoded local one, and every new conversation uses
                                // the same conversation.png image.
                                var newConversationData = new DialogueVisualPanelData() { strId = dicParsedResponse["id"], strName = strName, strDescription = strDescription, strCommunityId = dicParsedResponse["community"], strType = dicParsedResponse["type"], strImagePath = DialogueLibCommonStaticData.strImagePath + "conversation.png", blContextMenu = isContextToConversation, strDataStatus = dicParsedResponse["datastatus"] };
                                evtBack?.Invoke(newConversationData, null);
                            }
                            else
                            {
                                // Error text goes through the Dispatcher so listeners get it on
                                // the UI thread, unlike the success and progress events.
                                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                 new Action(() =>
                                 {
                                     evtUpdateStatus?.Invoke("Error in start new conversation.", null);
                                 }));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Runs on success, on failure and after exceptions, so the progress
                        // indicator is always cleared once the thread ends.
                        evtProgress?.Invoke(false, null);
                    }
                });
                // As a background thread it does not keep the process alive if the app closes
                // mid-request.
                thRecordHistory.IsBackground = true;
                thRecordHistory.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }

        //reset and move back to the community list
        private void backImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Resets first so the form is blank if shown again, then raises evtBack with a null
            // sender to signal a cancel.
            ResetSchedule();
            evtBack?.Invoke(null,null);
        }

        //keep all number in list
        public void UpdateTimeDropDown(DateTime? SelectedDate, ComboBox HourCmb, ComboBox MinCmb, ComboBox HourDCmb, ComboBox MinDCmb)
        {
            try
            {
                DateTime dtTimeStamp = DateTime.Now;
                // Start hours run 0 to 23 (24 items) and duration hours 0 to 24 (25 items). Both
                // minute boxes step by 15, giving 0, 15, 30 and 45.
                int intMinHr = 0, intMaxHr = 23, intMinMin = 0, intMaxMin = 59, intMinHrDura = 0, intMaxHrDura = 24, intMinMinDura = 0, intMaxMinDura = 59, intIntervalMin = 15;
                // Clearing first stops repeated date picks from appending duplicate items.
                HourCmb.Items.Clear();
                MinCmb.Items.Clear();
                HourDCmb.Items.Clear();
                MinDCmb.Items.Clear();
                AddMinMaxItemToComboBox(intMinHr, intMaxHr, HourCmb);
                AddMinMaxItemToComboBox(intMinMin, intMaxMin, MinCmb, intIntervalMin);
                AddMinMaxItemToComboBox(intMinHrDura, intMaxHrDura, HourDCmb);
                AddMinMaxItemToComboBox(intMinMinDura, intMaxMinDura, MinDCmb, intIntervalMin);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }
  
        private void AddMinMaxItemToComboBox(int intMin, int intMax, ComboBox cmb, int intInterval = 1)
        {
            try
            {
                // The loop stops once the next step passes intMax: from 0 to 59 in steps of 15 it
                // adds 45, then 60 ends the loop. The ints are added unconverted, which is why
                // callers cast SelectedValue to int.
                for (int intIndex = intMin; intIndex <= intMax; intIndex = intIndex + intInterval)
                {
                    cmb.Items.Add(intIndex);
                }
                // Selecting index 0 makes SelectedValue non-null, so submit can cast it without a
                // selection check.
                cmb.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }
        public int GetSelectedMonth(ComboBox MonthCmb)
        {
            // An empty box falls back to the current month. This helper has no try, so a null
            // SelectedValue throws to the caller, and a name not in strArrMonth returns 0.
            if (MonthCmb.Items.Count > 0)
            {
                return Array.IndexOf(strArrMonth, MonthCmb.SelectedValue.ToString()) + 1;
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
                // The selected year is parsed from its string form, and a non-numeric value throws
                // to the caller. An empty box returns the current year.
                return int.Parse(YearCmb.SelectedValue.ToString());
            }
            else
            {
                return DateTime.Now.Year;
            }
        }
        /// <summary>
        /// Builds a four-character month-year code, such as "0324" for "Mar" and 2024. An empty
        /// month box gives the current "MMyy" instead.
        /// </summary>
        public string GetSelectedMY(ComboBox MonthCmb, ComboBox YearCmb)
        {
            string strMY = "";
            try
            {
                if (MonthCmb.Items.Count > 0)
                {
                    int intMonth = Array.IndexOf(strArrMonth, MonthCmb.SelectedValue.ToString()) + 1;
                    string strMonth = intMonth < 10 ? "0" + intMonth.ToString() : intMonth.ToString();
                    // Takes the third and fourth characters of the year, so this expects a
                    // four-digit year. A shorter one throws, the catch logs it, and "" is
                    // returned.
                    string strYear = YearCmb.SelectedValue.ToString().Substring(2, 2);
                    strMY = strMonth + strYear;
                }
                else strMY = DateTime.Now.ToString("MMyy");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
            return strMY;
        }
        /// <summary>
        /// Fills the boxes without clearing them first, so each call appends another set of items.
        /// </summary>
        public void AddMonthYearAccServer(ComboBox MonthCmb, ComboBox YearCmb, int intStartYear, int intEndYear)
        {
            try
            {
                // "MMM" is formatted in the current culture. If it matches none of the English
                // names, the default month index stays 0 (January).
                string strCurrentMonth = DateTime.Now.ToString("MMM");
                int intCurrentYear = int.Parse(DateTime.Now.ToString("yyyy"));
                int intDefaultMonthIndex = 0, intDefaultYearIndex = 0;
                for (int i = 0; i < strArrMonth.Length; i++)
                {
                    string strMonth = strArrMonth[i];
                    if (strMonth == strCurrentMonth)
                        intDefaultMonthIndex = i;
                    MonthCmb.Items.Add(strMonth);
                }
                for (int intRefYear = intStartYear; intRefYear <= intEndYear; intRefYear++)
                {
                    YearCmb.Items.Add(intRefYear);
                    if (intCurrentYear == intRefYear)
                        intDefaultYearIndex = YearCmb.Items.Count - 1;
                }
                YearCmb.SelectedIndex = intDefaultYearIndex;
                MonthCmb.SelectedIndex = intDefaultMonthIndex;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
        }
        /// <summary>
        /// Returns the day part: a string of up to two characters is parsed whole, and a dashed
        /// string yields its third part, so "2024-05-07" gives 7. Any other input, or a parse
        /// failure, returns 0.
        /// </summary>
        public int GetIntegerDate(string strDate)
        {
            int intConvertIntegerToDate = 0;
            try
            {
                if (strDate.Length <= 2)
                    intConvertIntegerToDate = int.Parse(strDate);
                else
                {
                    if (strDate.Contains("-"))
                    {
                        string[] strArrDate = strDate.Split(new char[] { '-' });
                        // A dashed string with fewer than three parts throws
                        // IndexOutOfRangeException here, which is logged and leaves the result at
                        // 0.
                        intConvertIntegerToDate = int.Parse(strArrDate[2]);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace); 
            }
            return intConvertIntegerToDate;
        }
    }
}
