/*
 * Provides a WPF form for adding or editing one time entry: a name, a description, a date, start
 * and end times, and an optional account. The constructor fills the start pickers with hours 0–23
 * and with minutes in intIntervalMin steps. It then either loads an existing TimeVisualPanelData
 * through UpdateData or leaves the form for SetSystemStartTime or ResetData to fill. The
 * SelectionChanged handlers keep the end pickers in line with the start: end hours begin at the
 * start hour, and end minutes begin at the start minute when both hours match. Handlers are
 * detached while combos are refilled in code, so rebuilding one list does not set off the others,
 * and then reattached. Saving writes the form into the record, passes it to
 * TimesLogic.AddTimeinList and raises events for the host.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimeLibrary1.Library.Logic;
using VisualPanel;
using TimeVisualList1.Library;


namespace TimeLibrary1
{
    /// <summary>
    /// Interaction logic for EditTime.xaml
    /// </summary>
    public partial class EditTime : UserControl
    {
        /// <summary>
        /// Raised with the TimeView as sender when an edit is saved or the back image is clicked;
        /// the event args are null in both cases.
        /// </summary>
        public event EventHandler evtBack;
        /// <summary>
        /// The status text travels in the sender argument: an empty string after a save, or "Select
        /// Date." when no date is picked.
        /// </summary>
        public event EventHandler evtUpdateStatus;
        /// <summary>
        /// Forwarded from the account combobox, and only when the form is not in edit mode.
        /// </summary>
        public event EventHandler evtAccountSelected;

        /// <summary>
        /// Record being edited. While it is null, the next save creates a new record and reports
        /// "add" instead of "edit".
        /// </summary>
        public TimeVisualPanelData obRefTimeData = null;
        TimesLogic obTimesLogic = null;
        private bool isEditMode=false;
        /// <summary>
        /// Minute step for every minute list and for the rounding in GetSelectionMin; with 15 the
        /// lists hold 0, 15, 30 and 45.
        /// </summary>
        public int intIntervalMin = 15;
        TimeView timeView;
        /// <summary>
        /// In add mode, the last item of this list supplies the next start time after a save.
        /// </summary>
        ListView lstView = null;
        /// <summary>
        /// Fills the start pickers before anything reads them. In add mode the start handlers are
        /// attached at once. When a TimeView is given, its record is loaded through UpdateData, and
        /// the end-hour handler is attached only afterwards, because UpdateData calls
        /// StartMinCmb_SelectionChanged with a null sender, which leaves that handler detached.
        /// obTimesLogic is stored last, so it is still null while UpdateData runs.
        /// </summary>
        public EditTime(TimeView timeView, TimesLogic obTimesLogic,bool isEditMode, ListView lstView)
        {
            InitializeComponent();
            this.timeView = timeView;
            this.isEditMode = isEditMode;
            this.lstView = lstView;
            UpdateTimeDropDown(StartHourCmb, StartMinCmb, intIntervalMin);
            if(!isEditMode)
            {
                StartHourCmb.SelectionChanged += StartHourCmb_SelectionChanged;
                StartMinCmb.SelectionChanged += StartMinCmb_SelectionChanged;
                // The add form caps the description box at 120 units, while the edit form below
                // lets it grow without limit.
                DescriptionxTxt.MaxHeight = 120;
                DescriptionxTxt.AcceptsReturn = true;                
            }
            else
            {                
                DescriptionxTxt.MaxHeight = Double.PositiveInfinity;                                
                DescriptionxTxt.AcceptsReturn = true;                
            }
            if (timeView != null)
            {
                this.obRefTimeData = timeView.obRefTime;
                UpdateData();
                StartHourCmb.SelectionChanged += StartHourCmb_SelectionChanged;
                StartMinCmb.SelectionChanged += StartMinCmb_SelectionChanged;
                EndHourCmb.SelectionChanged += EndHourCmb_SelectionChanged;
            }
            this.obTimesLogic = obTimesLogic;
        }
        /// <summary>
        /// Sets the start to the given time, with the minute rounded to the step. The end becomes
        /// the current clock time, rounded the same way, unless now is earlier than the start; in
        /// that case the end equals the start. Handlers are detached first so these selections made
        /// in code do not trigger the rebuild handlers.
        /// </summary>
        public void SetSystemStartTime(int intStartHour,int intStartMin)
        {
            try
            {
                StartHourCmb.SelectionChanged -= StartHourCmb_SelectionChanged;
                StartMinCmb.SelectionChanged -= StartMinCmb_SelectionChanged;
                EndHourCmb.SelectionChanged -= EndHourCmb_SelectionChanged;

                StartHourCmb.SelectedValue = intStartHour;
                // The last minute item (45 with a 15-minute step) is the cap when rounding up.
                StartMinCmb.SelectedValue = GetSelectionMin(intStartMin, (int)StartMinCmb.Items[StartMinCmb.Items.Count - 1]);
                EndHourCmb.Items.Clear();
                EndMinCmb.Items.Clear();

                // The current clock time stands in as the end; a non-null result means now is
                // earlier than the chosen start.
                int[] hourMin = GetHourAndMin(intStartHour, (int)StartMinCmb.SelectedValue, DateTime.Now.Hour, DateTime.Now.Minute);
                if (hourMin == null)
                {
                    AddMinMaxItemToComboBox((int)StartHourCmb.SelectedValue, 23, EndHourCmb, 1); //1=interval of hour.                    
                    // Minutes before the start minute are left out only when the start hour is the
                    // current hour; for example, start 14:30 at 14:50 lists 30 and 45.
                    AddMinMaxItemToComboBox((int)StartHourCmb.SelectedValue == DateTime.Now.Hour ? (int)StartMinCmb.SelectedValue : 0, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.

                    // Here now is at or after the start, so the current hour is inside the
                    // start-to-23 list.
                    EndHourCmb.SelectedValue = DateTime.Now.Hour;
                    EndMinCmb.SelectedValue = GetSelectionMin(DateTime.Now.Minute, (int)EndMinCmb.Items[EndMinCmb.Items.Count - 1]);
                }
                else
                {
                    AddMinMaxItemToComboBox((int)StartHourCmb.SelectedValue, 23, EndHourCmb, 1); //1=interval of hour.                    
                    AddMinMaxItemToComboBox((int)StartMinCmb.SelectedValue, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.

                    // The end falls back onto the start, which gives a zero-length entry.
                    EndHourCmb.SelectedValue = hourMin[0];
                    EndMinCmb.SelectedValue = hourMin[1];
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }

            finally
            {
                // Removing before adding means repeated calls do not stack subscriptions, and the
                // handlers are restored even if the try block threw after its own detaches.
                StartHourCmb.SelectionChanged -= StartHourCmb_SelectionChanged;
                StartMinCmb.SelectionChanged -= StartMinCmb_SelectionChanged;
                EndHourCmb.SelectionChanged -= EndHourCmb_SelectionChanged;

                StartHourCmb.SelectionChanged += StartHourCmb_SelectionChanged;
                StartMinCmb.SelectionChanged += StartMinCmb_SelectionChanged;
                EndHourCmb.SelectionChanged += EndHourCmb_SelectionChanged;
            }
        }

        /// <summary>
        /// Return start hour(index 0) and start minute(index 1) if the end time is before the start time.
        /// Otherwise return null.
        /// </summary>
        /// <param name="intStartHour">starthour</param>
        /// <param name="intStartMin">startmin</param>
        /// <param name="intEndHour">endhour</param>
        /// <param name="intEndMin">endmin</param>
        /// <returns></returns>
        private int[] GetHourAndMin(int intStartHour,int intStartMin,int intEndHour,int intEndMin)
        {
            int[] hourMin = null;
            try
            {
                // Both times become minutes after midnight. For example, 10:30 is 630 and 9:45 is
                // 585, so 585 < 630 returns {10, 30}. Equal times count as not earlier and give
                // null.
                int startTime = intStartHour * 60 + intStartMin;
                int endTime = intEndHour * 60 + intEndMin;
                if (endTime < startTime)
                {
                    hourMin = new int[2];
                    hourMin[0] = intStartHour;
                    hourMin[1] = intStartMin;
                }
            }
            catch(Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
            return hourMin;
        }
        /// <summary>
        /// Rounds a minute to the nearest step, with exact halves going down, and caps the result
        /// at intMaxMin. With a 15-minute step, 37 has remainder 7 and 7/15 ≈ 0.47 ≤ 0.5, giving
        /// 30. 38 has remainder 8 (≈ 0.53), giving 45. 53 rounds up to 60 and is capped to 45.
        /// </summary>
        private int GetSelectionMin(int intMin,int intMaxMin)
        {
            int intSelectedMin = 0;
            try
            {
                int intMod = intMin % intIntervalMin;
                if (((double)intMod / intIntervalMin) <= 0.5)
                {
                    intSelectedMin = intMin - intMod;
                    // Negative input has a negative remainder and so always takes this branch;
                    // results below zero are clamped to 0.
                    intSelectedMin = intSelectedMin >= 0 ? intSelectedMin : 0;
                }
                else
                {
                    int intDifference = intIntervalMin - intMod;
                    intSelectedMin = intMin + intDifference;
                    intSelectedMin = intSelectedMin <= intMaxMin ? intSelectedMin : intMaxMin;
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }            
            return intSelectedMin;
        }
        /// <summary>
        /// Switches the form to its edit layout and fills it from obRefTimeData, which must be
        /// non-null. A null record or an unparsable date throws, and the exception is only logged,
        /// so the form can be left partly filled.
        /// </summary>
        public void UpdateData()
        {
            try
            {
                this.Margin = new Thickness(10);
                AddDoneGrid.Visibility = System.Windows.Visibility.Hidden;
                EditDoneGrid.Visibility = System.Windows.Visibility.Visible;
                
                NameLb.Visibility = System.Windows.Visibility.Visible;
                DescriptionLb.Visibility = System.Windows.Visibility.Visible;
                DateLb.Visibility = System.Windows.Visibility.Visible;
                DatePick.Visibility = System.Windows.Visibility.Visible;

                // Clearing the hints stops a loaded name or description from matching the
                // placeholder when the form is saved.
                this.NameTxt.PlaceHolderText = "";
                this.DescriptionxTxt.PlaceHolderText = "";
                
                MainGrid.Visibility = System.Windows.Visibility.Visible;

                NameTxt.Text = obRefTimeData.name;
                DescriptionxTxt.Text = obRefTimeData.description;

                DateTime dt = DateTime.Parse(obRefTimeData.date);
                DatePick.SelectedDate = dt;

                // Both "HH:mm" strings must be present; otherwise the start is set to 00:00 and
                // the end to the current time.
                if (!string.IsNullOrEmpty(obRefTimeData.from) && !string.IsNullOrEmpty(obRefTimeData.to))
                {
                    string[] from = obRefTimeData.from.Split(':');
                    StartHourCmb.SelectedValue = int.Parse(from[0]);
                    // The stored start minute is rounded to the step; for example, "09:40" selects
                    // 09:45.
                    StartMinCmb.SelectedValue = GetSelectionMin(int.Parse(from[1]), (int)StartMinCmb.Items[StartMinCmb.Items.Count - 1]);

                    AddMinMaxItemToComboBox((int)StartHourCmb.SelectedValue, 23, EndHourCmb, 1); //1=interval of hour.
                    // All minutes are listed first so the stored end minute can be selected; the
                    // call below then narrows the list against the start while keeping a valid
                    // end.
                    AddMinMaxItemToComboBox(0, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.

                    string[] to = obRefTimeData.to.Split(':');
                    EndHourCmb.SelectedValue = int.Parse(to[0]);
                    EndMinCmb.SelectedValue = int.Parse(to[1]);

                    // With a null sender the rebuild runs but does not reattach the end-hour
                    // handler afterwards.
                    StartMinCmb_SelectionChanged(null, null);
                }
                else
                {
                    SetSystemStartTime(0, 0);
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }
        /// <summary>
        /// Shows the account picker only when there is more than one account. It selects the
        /// record's account by strId, falls back to the entry whose strId is "none", and hides the
        /// picker when neither is found.
        /// </summary>
        public void UpdateAccount()
        {
            try
            {
                // With one account or none there is nothing to choose, so the picker is collapsed
                // and saving stores "none".
                if (obTimesLogic.lstTimeAccounts.Count > 1)
                {
                    TimeAccountsCmBx.SetDataToCombobox(obTimesLogic.lstTimeAccounts);
                    TimeAccountsBd.Visibility = Visibility.Visible;
                    if (obRefTimeData != null && !string.IsNullOrEmpty(obRefTimeData.account))
                    {
                        VisualPanelData objVPD = null;
                        foreach (VisualPanelData item in obTimesLogic.lstTimeAccounts)
                        {
                            if (item.strId == obRefTimeData.account)
                            {
                                objVPD = item;
                                break;
                            }
                        }
                        if (objVPD != null)
                        {
                            TimeAccountsCmBx.SelectDataToCombobox(objVPD);
                        }
                        else
                        {
                            foreach (VisualPanelData item in obTimesLogic.lstTimeAccounts)
                            {
                                if (item.strId == "none")
                                {
                                    objVPD = item;
                                    break;
                                }
                            }
                            if (objVPD != null)
                            {
                                TimeAccountsCmBx.SelectDataToCombobox(objVPD);
                            }
                            else
                            {
                                TimeAccountsBd.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    else
                    {
                        VisualPanelData objVPD = null;
                        foreach (VisualPanelData item in obTimesLogic.lstTimeAccounts)
                        {
                            if (item.strId == "none")
                            {
                                objVPD = item;
                                break;
                            }
                        }
                        if (objVPD != null)
                        {
                            TimeAccountsCmBx.SelectDataToCombobox(objVPD);
                        }
                        else
                        {
                            TimeAccountsBd.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    TimeAccountsBd.Visibility = Visibility.Collapsed;
                }
            }
            catch(Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }
        /// <summary>
        /// Clears the form for the next new entry, starting at the given time. obRefTimeData is
        /// nulled last so the following save creates a fresh record; if an earlier step throws, the
        /// record reference stays as it was.
        /// </summary>
        public void ResetData(int intStartHour,int intStartMin)
        {
            try
            {
                NameTxt.Text = string.Empty;
                NameTxt.setPlaceholder();
                DescriptionxTxt.Text = string.Empty;
                DescriptionxTxt.setPlaceholder();
                SetSystemStartTime(intStartHour, intStartMin);                
                obRefTimeData = null;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }
        /// <summary>
        /// Replaces both lists: hours 0–23, and minutes from 0 up to 59 in intMinInterval steps,
        /// each left on its first item.
        /// </summary>
        public void UpdateTimeDropDown(ComboBox HourCmb,ComboBox MinCmb,int intMinInterval)
        {
            try
            {
                int intMinHour = 0;
                int intMaxHour = 23;
                int intMinTime = 0;
                int intMaxTime = 59;
                HourCmb.Items.Clear();
                MinCmb.Items.Clear();
                AddMinMaxItemToComboBox(intMinHour, intMaxHour, HourCmb, 1); //1=interval of hour.
                AddMinMaxItemToComboBox(intMinTime, intMaxTime, MinCmb, intMinInterval); // 'intMinInterval'=interval of minute.                
            }
            catch(Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }
        /// <summary>
        /// Appends intMin, intMin plus the step, and so on up to intMax inclusive, then selects the
        /// first item. It never clears, so callers clear the list first. For example, (30, 59, 15)
        /// adds 30 and 45.
        /// </summary>
        private void AddMinMaxItemToComboBox(int intMin,int intMax,ComboBox cmb,int intInterval)
        {
            try
            {
                for (int time = intMin; time <= intMax; time += intInterval)
                {
                    cmb.Items.Add(time);
                }
                cmb.SelectedIndex = 0;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }

        /// <summary>
        /// Writes the form into obRefTimeData, creating the record when it is null, and passes it
        /// to TimesLogic. Nothing is saved without a date. In add mode the form then resets to
        /// start where the last listed entry ends; in edit mode evtBack returns control to the
        /// host.
        /// </summary>
        private void DoneGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string strName = NameTxt.Text.Trim();
                // A blank name, or one equal to the placeholder hint, is stored as "No Detail".
                if (string.IsNullOrEmpty(strName) || strName == NameTxt.PlaceHolderText)
                {
                    strName = "No Detail";
                }

                if (DatePick.SelectedDate.HasValue)
                {
                    string strAccountId = "none";
                    string strAccountName = "";
                    // The account is read only while the picker is visible; otherwise the entry
                    // keeps "none" and an empty account name.
                    if (TimeAccountsBd.Visibility == Visibility.Visible)
                    {
                        VisualPanelData objSelectedVpd = TimeAccountsCmBx.getSelectedItem();
                        if (objSelectedVpd != null)
                        {
                            strAccountId = objSelectedVpd.strId;
                            strAccountName = objSelectedVpd.strName;
                        }
                    }

                    string strFromHour = "00";
                    string strFromMin = "00";
                    string strToHour = "00";
                    string strToMin = "00";
                    strFromHour = ((int)StartHourCmb.SelectedValue).ToString("00");
                    strFromMin = ((int)StartMinCmb.SelectedValue).ToString("00");
                    // The end pickers can be empty or unselected after a rebuild; those parts then
                    // default to "00".
                    if (EndHourCmb.Items.Count > 0 && EndHourCmb.SelectedValue != null && EndHourCmb.SelectedValue is int)
                        strToHour = ((int)EndHourCmb.SelectedValue).ToString("00");
                    if (EndMinCmb.Items.Count > 0 && EndMinCmb.SelectedValue != null && EndMinCmb.SelectedValue is int)
                        strToMin = ((int)EndMinCmb.SelectedValue).ToString("00");




                    bool IsFloatTime = true;
                    bool IsCustomTime = true;




                    // A timestamp down to the millisecond serves as the verify value and, for new
                    // records, also as the id.
                    string strVerify = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                    string strCustomTime = DateTime.Now.ToString("d-MMM-yy HH:mm");
                    string strDescription = DescriptionxTxt.Text.Trim();
                    strDescription = strDescription == DescriptionxTxt.PlaceHolderText ? "" : strDescription;
                    string strDate = DatePick.SelectedDate.Value.ToString("yyyy-MM-dd");
                    string strDisplayDate = DatePick.SelectedDate.Value.ToString("dd-MM-yyyy");
                    string strFrom = strFromHour + ":" + strFromMin;
                    string strTo = strToHour + ":" + strToMin;
                    string strUpdateStatus = "edit";

                    // A new record gets its id, an "Active" status and the community, and the save
                    // is reported as "add".
                    if (obRefTimeData == null)
                    {
                        obRefTimeData = new TimeVisualPanelData();
                        obRefTimeData.id = strVerify;
                        obRefTimeData.datastatus = "Active";
                        obRefTimeData.community = obTimesLogic.strCommunityId;
                        strUpdateStatus = "add";                        
                    }

                    obRefTimeData.account = strAccountId;
                    obRefTimeData.accountname = strAccountName;                    
                    obRefTimeData.name = strName;
                    obRefTimeData.description = strDescription;
                    obRefTimeData.date = strDate;
                    obRefTimeData.displaydate = strDisplayDate;
                    obRefTimeData.from = strFrom;
                    obRefTimeData.to = strTo;                    
                    obRefTimeData.verify = strVerify;
                    obRefTimeData.queuestatus = "queue";
                    // The previous duration is kept before it is recomputed from the new times.
                    obRefTimeData.oldduration = obRefTimeData.duration;
                    obRefTimeData.duration = obTimesLogic.GetDuration(strFromHour, strFromMin, strToHour, strToMin);

                    obTimesLogic.AddTimeinList(obRefTimeData, true,strUpdateStatus,false);
                    evtUpdateStatus?.Invoke("", null);

                    if (!isEditMode)
                    {
                        // Needs the list to be non-empty after AddTimeinList; an empty list throws
                        // and is only logged. The last entry's "HH:mm" end becomes the next start,
                        // so entries added in a row follow on from each other.
                        TimeVisualPanelData obLastTimeData = lstView.Items[lstView.Items.Count - 1] as TimeVisualPanelData;
                        string[] lastTo = obLastTimeData.to.Split(':');
                        ResetData(int.Parse(lastTo[0]), int.Parse(lastTo[1]));
                    }
                    else
                    {
                        evtBack?.Invoke(timeView, null);
                    }
                }
                else
                {
                    evtUpdateStatus?.Invoke("Select Date.", null);
                }
            }          
            catch(Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }
        

        /// <summary>
        /// Rebuilds both end lists when the start hour changes. The current end, or the clock time
        /// when nothing is selected, is kept if it is not before the new start; otherwise the end
        /// jumps to the start. For example, moving the start to 14:00 with the end at 13:30
        /// compares 840 with 810 and sets the end to 14:00.
        /// </summary>
        private void StartHourCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Detached so that refilling and selecting the end combos here does not run their
                // own rebuild handlers.
                StartMinCmb.SelectionChanged -= StartMinCmb_SelectionChanged;
                EndHourCmb.SelectionChanged -= EndHourCmb_SelectionChanged;

                int intStartHour = (int)StartHourCmb.SelectedValue;
                int intStartMin = (int)StartMinCmb.SelectedValue;
                int intEndHour = DateTime.Now.Hour;
                int intEndMin = DateTime.Now.Minute;
                if (EndHourCmb.SelectedValue != null)
                {
                    intEndHour = (int)EndHourCmb.SelectedValue;
                }
                if (EndMinCmb.SelectedValue != null)
                {
                    intEndMin = (int)EndMinCmb.SelectedValue;
                }

                int intStartTime = intStartHour * 60 + intStartMin;
                int intEndTime = intEndHour * 60 + intEndMin;
                EndHourCmb.Items.Clear();
                EndMinCmb.Items.Clear();

                int[] hourMin = GetHourAndMin(intStartHour, intStartMin, intEndHour, intEndMin);
                if (hourMin == null)
                {
                    AddMinMaxItemToComboBox(intStartHour, 23, EndHourCmb, 1); //1=interval of hour.                    
                    // Minutes before the start minute are left out only when start and end share
                    // an hour.
                    AddMinMaxItemToComboBox(intStartHour == intEndHour ? intStartMin : 0, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.

                    EndHourCmb.SelectedValue = intEndHour;
                    // Rounded because the end may have come from the clock rather than from a
                    // listed minute.
                    EndMinCmb.SelectedValue = GetSelectionMin(intEndMin, (int)EndMinCmb.Items[EndMinCmb.Items.Count - 1]);
                }
                else
                {
                    AddMinMaxItemToComboBox(intStartHour, 23, EndHourCmb, 1); //1=interval of hour.                    
                    AddMinMaxItemToComboBox(intStartMin, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.

                    EndHourCmb.SelectedValue = hourMin[0];
                    EndMinCmb.SelectedValue = hourMin[1];
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
            finally
            {
                // Removing before adding keeps exactly one fresh subscription per call for these
                // two handlers.
                StartMinCmb.SelectionChanged -= StartMinCmb_SelectionChanged;
                EndHourCmb.SelectionChanged -= EndHourCmb_SelectionChanged;

                StartMinCmb.SelectionChanged += StartMinCmb_SelectionChanged;
                EndHourCmb.SelectionChanged += EndHourCmb_SelectionChanged;
            }
        }
        /// <summary>
        /// Rebuilds only the end-minute list. In the same hour the list starts at the start minute,
        /// and the end minute is kept when it is not earlier; for example, start 10:30 with end
        /// 10:15 lists 30 and 45 and leaves 30 selected. In different hours all minutes are listed,
        /// and the end minute is kept unless the end is before the start, in which case it falls to
        /// 0.
        /// </summary>
        private void StartMinCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                {
                    EndHourCmb.SelectionChanged -= EndHourCmb_SelectionChanged;

                    // If any of the four combos has no selection, a cast throws; the exception is
                    // only logged.
                    int intStartHour = (int)StartHourCmb.SelectedValue;
                    int intStartMin = (int)StartMinCmb.SelectedValue;
                    int intEndHour = (int)EndHourCmb.SelectedValue;
                    int intEndMin = (int)EndMinCmb.SelectedValue;

                    EndMinCmb.Items.Clear();

                    if (intStartHour == intEndHour)
                    {
                        EndMinCmb.Items.Clear();
                        AddMinMaxItemToComboBox(intStartMin, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.
                        if (intStartMin <= intEndMin)
                        {
                            EndMinCmb.SelectedValue = intEndMin;
                        }
                    }
                    else
                    {
                        int[] hourMin = GetHourAndMin(intStartHour, intStartMin, intEndHour, intEndMin);
                        AddMinMaxItemToComboBox(0, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.
                        if (hourMin == null)
                        {
                            EndMinCmb.SelectedValue = intEndMin;
                        }
                    }                    
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
            finally
            {
                EndHourCmb.SelectionChanged -= EndHourCmb_SelectionChanged;                
                // Reattached only for real UI events; UpdateData calls this with a null sender and
                // leaves the constructor to reattach the handler.
                if (sender != null) EndHourCmb.SelectionChanged += EndHourCmb_SelectionChanged;

            }
        }
        /// <summary>
        /// Refills the end minutes for the new end hour and resets the selection to the first item:
        /// the start minute when the hours match, otherwise 0. For example, start 9:30 with end
        /// hour 9 lists 30 and 45 and selects 30.
        /// </summary>
        private void EndHourCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int intStartHour = (int)StartHourCmb.SelectedValue;
                int intStartMin = (int)StartMinCmb.SelectedValue;
                int intEndHour = (int)EndHourCmb.SelectedValue;

                EndMinCmb.Items.Clear();

                if (intEndHour == intStartHour)
                {
                    AddMinMaxItemToComboBox(intStartMin, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.                    
                }
                else
                {
                    AddMinMaxItemToComboBox(0, 59, EndMinCmb, intIntervalMin); // 15=interval of minute.                    
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }
        
        private void CategoryCmBx_evtSelectedItem(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The account choice is passed on to the host only in add mode.
        /// </summary>
        private void TimeAccountsCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            try
            {
                if (!isEditMode)
                {
                    evtAccountSelected?.Invoke(sender, e);                    
                }
            }
            catch(Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }

        /// <summary>
        /// Returns to the host with the TimeView as sender, without saving.
        /// </summary>
        private void BackImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            evtBack?.Invoke(timeView, null);            
        }
}
}
