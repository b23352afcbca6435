using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using AssistantLib.Data;
using TelmeRel.CustomControl.Schedules.Library;
using TelmeRel.CustomControl.Schedules.Library.Logic;
using TelmeRel.Library;
using VisualPanel;

namespace TelmeRel.CustomControl.Schedules
{
    /// <summary>
    /// The Schedules screen: a month of activities over SchedulesLogic (month / year pickers,
    /// list, detail, add / edit through the queue, status actions).
    /// </summary>
    public partial class SchedulesListUC : UserControl
    {
        public SchedulesLogic objSchedulesLogic = null;
        public event EventHandler evtProgress;
        private bool isCallAPIUsingAssistant = false;
        private Activity obEditActivity = null;

        public SchedulesListUC(SchedulesLogic objSchedulesLogic, bool isCallAPIUsingAssistant)
        {
            InitializeComponent();
            this.objSchedulesLogic = objSchedulesLogic;
            this.isCallAPIUsingAssistant = isCallAPIUsingAssistant;
            objSchedulesLogic.evtShowProgress += (sender, e) => evtProgress?.Invoke(sender, e);
            objSchedulesLogic.evtAddQueueListData += (sender, e) => Dispatcher.Invoke(new Action(DisplayActivities));
            objSchedulesLogic.UpdateTimeDropDown(null, HourCmb, MinCmb, HourDCmb, MinDCmb);
            objSchedulesLogic.GetTypesSchedule();
            DisplaySchedules(true);
        }

        #region List

        /// <summary>
        /// Gets the activities of the selected month (one schedule per day, keyed "yyyy-MM-dd").
        /// </summary>
        public void DisplaySchedules(bool blUpdateMonthYearCmb)
        {
            try
            {
                int intMonth = objSchedulesLogic.GetSelectedMonth(MonthCmb);
                int intYear = objSchedulesLogic.GetSelectedYear(YearCmb);
                string strMy = objSchedulesLogic.GetSelectedMY(MonthCmb, YearCmb);
                string strMonth = intMonth.ToString("00");
                objSchedulesLogic.lstSchedules.Clear();
                for (int intDay = 1; intDay <= DateTime.DaysInMonth(intYear, intMonth); intDay++)
                    objSchedulesLogic.lstSchedules.Add(new schedule() { strDate = new DateTime(intYear, intMonth, intDay).ToString("yyyy-MM-dd"), lstDateActivity = new List<Activity>() });
                if (isCallAPIUsingAssistant)
                {
                    objSchedulesLogic.GetSchedulesListFromServerUsingAssistant(strMy, "live", blUpdateMonthYearCmb, strMonth, intYear);
                    DisplayActivities();
                    return;
                }
                Thread th = new Thread(() =>
                {
                    try
                    {
                        objSchedulesLogic.GetSchedulesListFromServer(strMy, "live", blUpdateMonthYearCmb, CommonFunction.GetInstance().GetInternetValue(), strMonth, intYear, MonthCmb, YearCmb, Dispatcher);
                        Dispatcher.Invoke(new Action(DisplayActivities));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                });
                th.IsBackground = true;
                th.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The assistant's "schedule" reply (routed here by the host).
        /// </summary>
        public void HandleResponse(string strResult, AssistantData obAssistantData)
        {
            try
            {
                foreach (schedule obSchedule in objSchedulesLogic.lstSchedules)
                    obSchedule.lstDateActivity.Clear();
                objSchedulesLogic.HandleResponse(strResult, bool.Parse(obAssistantData.nonParameters["blUpdateMonthYearCmb"]), MonthCmb, YearCmb,
                    int.Parse(obAssistantData.nonParameters["intYear"]), obAssistantData.nonParameters["strSelectedMonth"], Dispatcher);
                Dispatcher.Invoke(new Action(DisplayActivities));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DisplayActivities()
        {
            try
            {
                ActivitiesLst.ItemsSource = objSchedulesLogic.lstSchedules.SelectMany(k => k.lstDateActivity).ToList();
                objSchedulesLogic.UpdateActivitiesCount(CountTb);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void MonthYearCmb_DropDownClosed(object sender, EventArgs e)
        {
            DisplaySchedules(false);
        }

        private void ActivitiesLst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Activity obActivity = ActivitiesLst.SelectedItem as Activity;
                if (obActivity == null || obActivity.strQueueStatus != "live")
                    return;
                Thread th = new Thread(() =>
                {
                    Activity obDetail = objSchedulesLogic.GetSelectedActivity(obActivity.id);
                    if (obDetail != null)
                        Dispatcher.Invoke(new Action(() => DetailTb.Text = obDetail.name + "  " + obDetail.date + " " + obDetail.time + "  (" + obDetail.duration + ")  "
                            + obDetail.datastatus + "\n" + obDetail.description + "\nCreated " + obDetail.created + "   Updated " + obDetail.updated));
                });
                th.IsBackground = true;
                th.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Edit, complete, cancel, draft, approve or delete the selected activity.
        /// </summary>
        private void StatusMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Activity obActivity = ActivitiesLst.SelectedItem as Activity;
                string strAction = ((MenuItem)sender).Name;
                if (obActivity == null)
                    return;
                if (strAction == "edit")
                {
                    ShowForm(obActivity);
                    return;
                }
                if (obActivity.strQueueStatus != "live")
                    return;
                Thread th = new Thread(() =>
                {
                    bool blDone = false;
                    switch (strAction)
                    {
                        case "complete": blDone = objSchedulesLogic.CompleteActivity(obActivity); break;
                        case "cancel": blDone = objSchedulesLogic.CancelActivity(obActivity); break;
                        case "draft": blDone = objSchedulesLogic.DraftActivity(obActivity); break;
                        case "approve": blDone = objSchedulesLogic.ApproveActivity(obActivity); break;
                        case "delete":
                            blDone = objSchedulesLogic.DeleteScheduleLogic(obActivity, null);
                            if (blDone)
                                foreach (schedule obSchedule in objSchedulesLogic.lstSchedules)
                                    obSchedule.lstDateActivity.Remove(obActivity);
                            break;
                    }
                    Dispatcher.Invoke(new Action(() =>
                    {
                        DisplayActivities();
                        if (!blDone)
                            MessageBox.Show("Error in process. Please try again.", "Schedules");
                    }));
                });
                th.IsBackground = true;
                th.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Add / edit

        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowForm(null);
        }

        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            FormBd.Visibility = Visibility.Collapsed;
        }

        private void ShowForm(Activity obActivity)
        {
            try
            {
                obEditActivity = obActivity;
                TypeCmb.ItemsSource = objSchedulesLogic.lstTypeVD.ToList();
                GroupCmb.ItemsSource = objSchedulesLogic.lstGroupVD.ToList();
                TypeCmb.SelectedItem = objSchedulesLogic.lstTypeVD.FirstOrDefault(k => obActivity != null && k.strId == obActivity.activitytypeid);
                GroupCmb.SelectedItem = objSchedulesLogic.lstGroupVD.FirstOrDefault(k => obActivity != null && k.strId == obActivity.groupid);
                NameTxt.Text = obActivity == null ? "" : obActivity.name;
                DescriptionTxt.Text = obActivity == null ? "" : obActivity.description;
                DateTime dtDate;
                DatePick.SelectedDate = obActivity != null && DateTime.TryParse(obActivity.date, out dtDate) ? dtDate : DateTime.Today;
                string[] arrTime = obActivity == null || obActivity.time == null ? new[] { "0", "0" } : obActivity.time.Split(':');
                string[] arrDuration = obActivity == null || obActivity.duration == null ? new[] { "1", "0" } : obActivity.duration.Split(':');
                HourCmb.SelectedItem = int.Parse(arrTime[0]);
                MinCmb.SelectedItem = int.Parse(arrTime[1]);
                HourDCmb.SelectedItem = int.Parse(arrDuration[0]);
                MinDCmb.SelectedItem = int.Parse(arrDuration[1]);
                FormBd.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Puts the add / edit in the queue; the row shows "queue" until OnOperationResult marks it.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!DatePick.SelectedDate.HasValue || NameTxt.Text.Trim().Length == 0)
                    return;
                bool blAdd = obEditActivity == null;
                Activity obActivity = blAdd ? new Activity() { datastatus = "Active" } : obEditActivity;
                VisualPanelData obType = TypeCmb.SelectedItem as VisualPanelData;
                VisualPanelData obGroup = GroupCmb.SelectedItem as VisualPanelData;
                foreach (schedule obSchedule in objSchedulesLogic.lstSchedules)
                    obSchedule.lstDateActivity.Remove(obActivity);
                obActivity.verify = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                obActivity.name = NameTxt.Text.Trim();
                obActivity.description = DescriptionTxt.Text.Trim();
                obActivity.date = DatePick.SelectedDate.Value.ToString("yyyy-MM-dd");
                obActivity.time = ((int)HourCmb.SelectedItem).ToString("00") + ":" + ((int)MinCmb.SelectedItem).ToString("00");
                obActivity.duration = ((int)HourDCmb.SelectedItem).ToString("00") + ":" + ((int)MinDCmb.SelectedItem).ToString("00");
                obActivity.activitytypeid = obType == null ? "none" : obType.strId;
                obActivity.activitytype = obType == null ? "" : obType.strName;
                obActivity.groupid = obGroup == null ? "none" : obGroup.strId;
                obActivity.group = obGroup == null ? "" : obGroup.strName;
                obActivity.strQueueStatus = "queue";
                obActivity.strQueueOperation = blAdd ? "add" : "edit";
                schedule obDay = objSchedulesLogic.lstSchedules.Find(k => k.strDate == obActivity.date);
                if (obDay != null)
                    obDay.lstDateActivity.Insert(0, obActivity);
                objSchedulesLogic.AddInQueue(obActivity, blAdd);
                FormBd.Visibility = Visibility.Collapsed;
                DisplayActivities();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion
    }
}
