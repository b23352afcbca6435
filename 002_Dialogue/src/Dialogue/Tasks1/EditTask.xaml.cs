/*
 * A WPF form for creating or editing one task record (DialogueVisualPanelData) and passing it to
 * TasksLogic. One of three setup methods picks the mode: EditUpdateData loads an existing task,
 * AddByMessageIdUpdateData ties a new task to a message and optional selected text, and
 * AddTaskUpdateData sets up free-text entry. The fields strMode and obRefTaskData carry that
 * choice to the Done handler, which either builds a new record or updates the loaded one, then
 * raises evtBack and calls ResetTask. Schedules are stored in strMeta as "dd-MM-yyyy HH:mm", which
 * EditUpdateData parses back when a task is reopened.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Input;
using System.Globalization;
using DialogueVisualPanel;
using DialogueLibrary.Logic;

namespace Dialogue.Tasks1
{
    /// <summary>
    /// Interaction logic for EditTask.xaml
    /// </summary>
    public partial class EditTask : UserControl
    {
        /// <summary>
        /// Raised with taskView as the sender after a save or when Back is clicked.
        /// </summary>
        public event EventHandler evtBack;
        /// <summary>
        /// Raised when Done is clicked with required input missing; the prompt string is passed as
        /// the sender and the args are null.
        /// </summary>
        public event EventHandler evtUpdateStatus;
        /// <summary>
        /// Month abbreviations whose index plus one gives the month number, e.g. "Mar" is at index
        /// 2, so it maps to 3.
        /// </summary>
        public string[] strArrMonth = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        private TaskView taskView;
        /// <summary>
        /// The task being edited; while it is null, Done builds a new record. ResetTask sets it
        /// back to null.
        /// </summary>
        public DialogueVisualPanelData obRefTaskData = null;
        private TasksLogic obTasksLogic = null;
        /// <summary>
        /// Holds "Edit", "AddMessageId", "AddSelectedMessageText" or "AddTask"; it stays empty
        /// until a setup method runs, and Done branches on it.
        /// </summary>
        private string strMode = "";
        /// <summary>
        /// Line range copied into a new task's intStart and intEnd.
        /// </summary>
        private int intStartLine = 0, intEndLine = 0;
        private NewMessageDetails1 obMsgDt = null;
        private string strSelectedText = "";
        public EditTask()
        {
            InitializeComponent();
        }


        public EditTask(TaskView taskView, TasksLogic obTasksLogic)
        {
            InitializeComponent();

            InitializeEditTask(taskView, obTasksLogic);
        }


        /// <summary>
        /// Fills the hour and minute combos first, so later SelectedValue assignments find matching
        /// items. With a task view it loads that task, and EditUpdateData subscribes the date
        /// handler afterwards; otherwise the handler is subscribed here.
        /// </summary>
        public void InitializeEditTask(TaskView taskView, TasksLogic obTasksLogic)
        {
            try
            {
                this.taskView = taskView;
                // The date argument is not read; both combos are cleared, refilled with 0–23 and
                // 0–59, and set to their first item.
                UpdateTimeDropDown(null, HourCmb, MinCmb);
                this.obTasksLogic = obTasksLogic;                
                if (taskView != null)
                {                    
                    obRefTaskData = taskView.obRefTask;
                    EditUpdateData();
                }
                else
                {
                    DatePick.SelectedDateChanged += DatePick_SelectedDateChanged;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Edit mode hides the free-text box and the single checkbox and shows the task's name,
        /// description and message counter.
        /// </summary>
        public void EditUpdateData()
        {
            try
            {
                strMode = "Edit";
                TextTxt.Visibility = Visibility.Collapsed;
                SingleChBx.Visibility = Visibility.Collapsed;                
                NameTxt.Text = obRefTaskData.strName;
                DescriptionxTxt.Text = obRefTaskData.strText;
                ActionsTxt.Text = obRefTaskData.strMessageCounter;

                // strMeta is written by Done as date, space, time; a time part of "14:07" selects
                // hour 14 and minute 7. Parsed ints are assigned because the combo items are boxed
                // ints.
                string[] strMetaAry = obRefTaskData.strMeta.Split(' ');
                if (strMetaAry.Length > 1)
                {
                    string[] strTmeAry = strMetaAry[1].Split(':');
                    HourCmb.SelectedValue = int.Parse(strTmeAry[0]);
                    MinCmb.SelectedValue = int.Parse(strTmeAry[1]);
                    TimeStack.Visibility = Visibility.Visible;
                }

                DateTime obDate;
                // Tries the two invariant formats Done writes, then falls back to
                // culture-dependent parsing; if that also throws, the picker keeps its previous
                // date.
                if (!DateTime.TryParseExact(obRefTaskData.strMeta, new[] { "dd-MM-yyyy HH:mm", "dd-MM-yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out obDate))
                    obDate = DateTime.Parse(obRefTaskData.strMeta);
                DatePick.SelectedDate = obDate;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                // Subscribing only after the date is set keeps the loaded value from triggering
                // the handler that resets the time to 00:00.
                DatePick.SelectedDateChanged += DatePick_SelectedDateChanged;

            }
        }

        /// <summary>
        /// Prepares a task tied to a message. An empty selection gives "AddMessageId", where the
        /// name later comes from the message text; otherwise the mode is "AddSelectedMessageText"
        /// and the name comes from the selection.
        /// </summary>
        public void AddByMessageIdUpdateData(int intStart, int intEnd, NewMessageDetails1 obMessageDetails, string strSelectedText = "")
        {
            try
            {
                TitleTb.Text = "Add Task";
                intStartLine = intStart;
                intEndLine = intEnd;
                obMsgDt = obMessageDetails;
                this.strSelectedText = strSelectedText;
                if (string.IsNullOrEmpty(strSelectedText))
                    strMode = "AddMessageId";
                else
                {
                    strMode = "AddSelectedMessageText";
                }
                SingleChBx.Visibility = Visibility.Visible;
                TextTxt.Visibility = Visibility.Collapsed;
                NameLb.Visibility = Visibility.Collapsed;
                NameTxt.Visibility = Visibility.Collapsed;
                DescriptionLb.Visibility = Visibility.Collapsed;
                DescriptionxTxt.Visibility = Visibility.Collapsed;
                ActionsLb.Visibility = Visibility.Collapsed;
                ActionsTxt.Visibility = Visibility.Collapsed;
                // If the date handler is already subscribed and the date changes, this also resets
                // the time combos to 0 and shows the time row.
                DatePick.SelectedDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {

            }
        }
        /// <summary>
        /// Free-text add mode hides MainGrid and shows the text box and single checkbox; Done
        /// requires the text to be non-empty here.
        /// </summary>
        public void AddTaskUpdateData()
        {
            try
            {
                MainGrid.Visibility = Visibility.Collapsed;
                TitleTb.Text = "Add Task";
                strMode = "AddTask";
                SingleChBx.Visibility = Visibility.Visible;
                TextTxt.Visibility = Visibility.Visible;
                NameLb.Visibility = Visibility.Collapsed;
                NameTxt.Visibility = Visibility.Collapsed;
                DescriptionLb.Visibility = Visibility.Collapsed;
                DescriptionxTxt.Visibility = Visibility.Collapsed;
                ActionsLb.Visibility = Visibility.Collapsed;
                ActionsTxt.Visibility = Visibility.Collapsed;
                DatePick.SelectedDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {

            }
        }
        /// <summary>
        /// Clearing obRefTaskData makes the next Done create a record; strMode and the name,
        /// description and actions boxes are left as they are.
        /// </summary>
        public void ResetTask()
        {
            try
            {
                obRefTaskData = null;
                TextTxt.Text = "";
                // Restores the placeholder; Done compares the text with PlaceHolderText so the
                // placeholder is never saved as task text.
                TextTxt.setPlaceholder();
                DatePick.SelectedDate = DateTime.Now;
                if (HourCmb.Items.Count > 0)
                    HourCmb.SelectedIndex = 0;
                if (MinCmb.Items.Count > 0)
                    MinCmb.SelectedIndex = 0;
                SingleChBx.IsChecked = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Every date pick resets the time to 00:00 and shows the time row. If the date is cleared,
        /// .Value throws, and the time is left unchanged.
        /// </summary>
        private void DatePick_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DateTime taskSchedule = DatePick.SelectedDate.Value;                
                HourCmb.SelectedValue = 0;
                MinCmb.SelectedValue = 0;
                TimeStack.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Hour items run 0 to 23 and minute items 0 to 59, one step apart.
        /// </summary>
        public void UpdateTimeDropDown(DateTime? SelectedDate, ComboBox HourCmb, ComboBox MinCmb)
        {
            try
            {
                DateTime now = DateTime.Now;
                int intHourMin = 0, intHourMax = 23, intHourInterval = 1, intMinMin = 0, intMinMax = 59, intMinInterval = 1;

                HourCmb.Items.Clear();
                MinCmb.Items.Clear();
                AddMinMaxItemToComboBox(intHourMin, intHourMax, HourCmb, intHourInterval);
                AddMinMaxItemToComboBox(intMinMin, intMinMax, MinCmb, intMinInterval);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }         

        }
        /// <summary>
        /// Adds intMin through intMax inclusive in steps of intInterval and selects the first item;
        /// for example 0, 59 and 1 give 60 items starting at 0.
        /// </summary>
        private void AddMinMaxItemToComboBox(int intMin, int intMax, ComboBox cmb, int intInterval = 1)
        {
            try
            {
                for (int i = intMin; i <= intMax; i += intInterval)
                {
                    cmb.Items.Add(i);
                }
                cmb.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// An abbreviation not in strArrMonth gives IndexOf -1, so the result is 0. An empty combo
        /// falls back to the current month.
        /// </summary>
        public int GetSelectedMonth(ComboBox MonthCmb)
        {
            if (MonthCmb.Items.Count > 0)
            {
                return Array.IndexOf(strArrMonth, MonthCmb.SelectedValue.ToString()) + 1;
            }
            return DateTime.Now.Month;
        }
        public int GetSelectedYear(ComboBox YearCmb)
        {
            if (YearCmb.Items.Count > 0)
            {
                // Parses the year combo's value; non-numeric text throws to the caller, since this
                // method has no catch.
                return int.Parse(YearCmb.SelectedValue.ToString());
            }
            return DateTime.Now.Year;
        }
        /// <summary>
        /// Returns month and year as "MMyy", e.g. "Mar" with year 2027 gives "03" + "27" = "0327";
        /// an empty month combo uses the current month and year.
        /// </summary>
        public string GetSelectedMY(ComboBox MonthCmb, ComboBox YearCmb)
        {
            string strMY = "";
            try
            {
                if (MonthCmb.Items.Count > 0)
                {
                    int intMonth = Array.IndexOf(strArrMonth, MonthCmb.SelectedValue.ToString()) + 1;
                    string strMM = intMonth < 10 ? "0" + intMonth : intMonth.ToString();
                    // Takes the third and fourth characters of the year; a value shorter than four
                    // characters throws, and the method returns "".
                    string strYY = YearCmb.SelectedValue.ToString().Substring(2, 2);

                    strMY = strMM + strYY;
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
        /// Fills both combos and preselects the current month and year; a current year outside the
        /// range leaves index 0. The month is matched by its "MMM" name in the current culture, so
        /// a non-matching culture leaves January selected.
        /// </summary>
        public void AddMonthYearAccServer(ComboBox MonthCmb, ComboBox YearCmb, int intStartYear, int intEndYear)
        {
            try
            {
                string strMonth = DateTime.Now.ToString("MMM");
                int intYear = int.Parse(DateTime.Now.ToString("yyyy"));
                int intMonthCount = 0, intYearCount = 0;
                for (int j = 0; j < strArrMonth.Length; j++)
                {
                    string str = strArrMonth[j];
                    if (str == strMonth)
                        intMonthCount = j;
                    MonthCmb.Items.Add(str);
                }
                for (int i = intStartYear; i <= intEndYear; i++)
                {
                    YearCmb.Items.Add(i);
                    if (intYear == i)
                        intYearCount = YearCmb.Items.Count - 1;
                }
                YearCmb.SelectedIndex = intYearCount;
                MonthCmb.SelectedIndex = intMonthCount;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Up to two characters are parsed as the day itself. Longer strings containing '-' use the
        /// third segment, so "2027-03-15" gives 15. Other strings, or a failed parse, give 0.
        /// </summary>
        public int GetIntegerDate(string strDate)
        {
            int intDate = 0;
            try
            {
                if (strDate.Length <= 2)
                    intDate = int.Parse(strDate);
                else
                {
                    if (strDate.Contains("-"))
                    {
                        string[] strArrDate = strDate.Split('-');
                        intDate = int.Parse(strArrDate[2]);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return intDate;
        }

        /// <summary>
        /// Saves the form: builds a new task or updates obRefTaskData, hands it to TasksLogic, then
        /// goes back and resets.
        /// </summary>
        private void DoneGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string strName = NameTxt.Text.Trim();
                string strNewText = TextTxt.Text.Trim();
                strNewText = strNewText != TextTxt.PlaceHolderText ? strNewText : "";

                // Proceeds if the name is filled, if the mode is one of the two message modes, or
                // if free text was entered. In "AddTask" the name box is hidden, so the text
                // decides; "Edit" needs a name.
                if (!(string.IsNullOrEmpty(strName) && (strMode != "AddMessageId" && strMode != "AddSelectedMessageText")) || !string.IsNullOrEmpty(strNewText))
                {
                    // Timestamp down to milliseconds used as the record's verify stamp; "FFF"
                    // drops trailing zero digits.
                    string strVerify = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                    string strCurrentDtTime = DateTime.Now.ToString("d-MMM-yy HH:mm");
                    string strDescription = DescriptionxTxt.Text.Trim();
                    string strActions = ActionsTxt.Text.Trim();
                    string strDtHour = "", strDtMinute = "";
                    if (DatePick.SelectedDate.HasValue)
                    {
                        // Zero-pads the selected hour and minute, e.g. 7 becomes "07"; the int
                        // cast relies on the items added by AddMinMaxItemToComboBox.
                        strDtHour = (int)HourCmb.SelectedValue < 10 ? "0" + HourCmb.SelectedValue : HourCmb.SelectedValue.ToString();
                        strDtMinute = (int)MinCmb.SelectedValue < 10 ? "0" + MinCmb.SelectedValue : MinCmb.SelectedValue.ToString();
                    }
                    bool blCreate = false;
                    // The same moment in two formats: strEditSchedule as "yyyy-MM-dd HH:mm" and
                    // strMeta as "dd-MM-yyyy HH:mm", the form EditUpdateData reads back. Without a
                    // date, the current time is used.
                    string strEditSchedule = DatePick.SelectedDate.HasValue ? DatePick.SelectedDate.Value.ToString("yyyy-MM-dd") + " " + strDtHour + ":" + strDtMinute : DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    string strMeta = DatePick.SelectedDate.HasValue ? DatePick.SelectedDate.Value.ToString("dd-MM-yyyy") + " " + strDtHour + ":" + strDtMinute : DateTime.Now.ToString("dd-MM-yyyy HH:mm");
                    if (obRefTaskData == null)
                    {
                       
                        // New record path: fields are set to active, queued and flagged for meta
                        // colour and context menu before the mode-specific values are added.
                        obRefTaskData = new DialogueVisualPanelData();
                        obRefTaskData.strDataStatus = "active";
                        obRefTaskData.strCommunityId = obTasksLogic.strCommunityId;
                        obRefTaskData.blMetaColor = true;
                        obRefTaskData.blContextMenu = true;
                        blCreate = true;
                        // strType holds "created| modified"; both halves are now on creation, and
                        // the edit path keeps the first half.
                        obRefTaskData.strType = strCurrentDtTime + "| " + strCurrentDtTime;
                        obRefTaskData.intStart = intStartLine;
                        obRefTaskData.intEnd = intEndLine;
                        obRefTaskData.strMeta = strMeta;
                        obRefTaskData.strEditSchedule = strEditSchedule;
                        obRefTaskData.strVerify = strVerify;
                        obRefTaskData.strQueueStatus = "queue";
                        // Unchecked gives "multiple", checked gives "single".
                        obRefTaskData.strMethod = (SingleChBx.IsChecked.Value == false ? "multiple" : "single");
                        if (strMode == "AddMessageId" || strMode == "AddSelectedMessageText")
                        {
                            // Incoming messages use id; outgoing ones use id when blUpdateMsgCode
                            // is set, otherwise strSentMsgCode.
                            obRefTaskData.strMessageId = (obMsgDt.io == "in" ? obMsgDt.id : (obMsgDt.blUpdateMsgCode ? obMsgDt.id : obMsgDt.strSentMsgCode));
                            if (strMode == "AddMessageId")
                            {
                                // The name comes from the message text through
                                // GetTextWithoutFormatedText, with "New task" and 100 as its other
                                // arguments.
                                obRefTaskData.strName = obTasksLogic.GetTextWithoutFormatedText(obMsgDt.tx, "New task", 100, true);
                            }
                            else if(strMode =="AddSelectedMessageText")
                            {
                                obRefTaskData.strName = obTasksLogic.GetTextWithoutFormatedText(strSelectedText, "New task", 100, true);

                            }

                            // The message's community id replaces the one taken from TasksLogic
                            // above.
                            obRefTaskData.strCommunityId = obMsgDt.co;
                        }
                        else if (!string.IsNullOrEmpty(strNewText))
                        {
                            obRefTaskData.strCommunityId = obTasksLogic.strCommunityId;
                            obRefTaskData.strName = obTasksLogic.GetTextWithoutFormatedText(strNewText, "New task", 100, true);
                            obRefTaskData.strText = strNewText;
                        }                        
                        // blCreate is true on this path, so it is passed as true for both creation
                        // flags.
                        obTasksLogic.AddTaskinList(obRefTaskData, true, blCreate, blCreate);
                      
                    }
                    else
                    {
                      
                        // Edit path overwrites the name, description, schedule, counter and verify
                        // stamp from the form and puts the task back in the queue.
                        obRefTaskData.strName = strName;
                        obRefTaskData.strText = strDescription;
                        obRefTaskData.strMeta = strMeta;
                        obRefTaskData.strEditSchedule = strEditSchedule;
                        obRefTaskData.strMessageCounter = strActions;
                        obRefTaskData.strVerify = strVerify;
                        obRefTaskData.strQueueStatus = "queue";
                        string[] strTypeAry = obRefTaskData.strType.Split('|');
                        // Keeps the creation part of strType and replaces the modified part with
                        // the current time.
                        obRefTaskData.strType = strTypeAry[0] + "| " + strCurrentDtTime;
                        obTasksLogic.AddTaskinList(obRefTaskData, true, blCreate, blCreate);
                    }


                    // The view is notified before ResetTask clears obRefTaskData and the inputs.
                    evtBack?.Invoke(taskView, null);
                    ResetTask();
                }
                else
                {
                    // The prompt depends on which input is visible: the name box in edit mode, the
                    // text box in free-text mode.
                    if (NameTxt.IsVisible)
                        evtUpdateStatus?.Invoke("Enter task name.", null);
                    else if (TextTxt.IsVisible)
                    {
                        evtUpdateStatus?.Invoke("Enter Text.", null);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DoneImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Passes null sender and args, which the Done handler does not read.
                DoneGrid_MouseLeftButtonDown(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void BackImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Leaves without saving; ResetTask drops obRefTaskData so the next Done starts a
                // new record.
                evtBack?.Invoke(taskView, null);
                ResetTask();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
