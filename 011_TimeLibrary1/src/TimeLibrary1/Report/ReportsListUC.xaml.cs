using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using TelmeRel.Library;
using TimeLibrary.Report.Library.ParsingClass;
using TimeLibrary1.Library.Logic;
using TimeLibrary1.Library.ParsingClass;
using TimeVisualList1.Library;
using VisualPanel;

namespace TimeLibrary1.Report
{
    /// <summary>
    /// Reports tab: the times of a community between two dates, for all or one member ("timemembers"), with the total ("timereport").
    /// </summary>
    public partial class ReportsListUC : UserControl
    {
        public event EventHandler evtDisplayReportList;
        public event EventHandler evtProgress;
        public event EventHandler evtView;
        public event EventHandler evtUpdateStatus;

        public string strParentId = "";
        private TextBlock TitleTxt;
        private bool blFilling = false;
        private WebServiceAPI obWebServiceAPI = new WebServiceAPI();

        public ReportsListUC(TextBlock TitleTxt, string strParentId)
        {
            InitializeComponent();
            this.TitleTxt = TitleTxt;
            ResetFilters(strParentId);
            Loaded += ReportsListUC_Loaded;
        }

        private void ReportsListUC_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Loaded -= ReportsListUC_Loaded;
            GetFiterData();
        }

        /// <summary>
        /// This month, all members.
        /// </summary>
        public void ResetFilters(string strParentId)
        {
            blFilling = true;
            this.strParentId = strParentId;
            FromDatePick.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            ToDatePick.SelectedDate = DateTime.Today;
            blFilling = false;
        }

        public void ResetUI()
        {
            ReportLst.SelectedItem = null;
        }

        /// <summary>
        /// Loads the members of the filter, then the report.
        /// </summary>
        public void GetFiterData()
        {
            evtProgress?.Invoke(true, null);
            Thread th = new Thread(() =>
            {
                try
                {
                    string strResult = obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "timemembers", TimeCommonStaticData.strSession, "ref", strParentId);
                    MembersParsingData obMembers = strResult.Length == 0 ? null : (MembersParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(MembersParsingData));
                    List<VisualPanelData> lstMembers = new List<VisualPanelData>() { new VisualPanelData() { strId = "none", strName = "All members", strImagePath = TimeCommonStaticData.strImagePath + "type.png" } };
                    if (obMembers != null && obMembers.status == 1)
                        lstMembers.AddRange(obMembers.list.Select(k => new VisualPanelData() { strId = k.id, strName = k.name, strImagePath = TimeCommonStaticData.strImagePath + "type.png" }));
                    Dispatcher.Invoke(new Action(() =>
                    {
                        blFilling = true;
                        MembersCmBx.SetDataToCombobox(lstMembers);
                        MembersCmBx.SelectZeroToCombobox();
                        blFilling = false;
                    }));
                    GetReport();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
                finally
                {
                    evtProgress?.Invoke(false, null);
                    evtDisplayReportList?.Invoke(null, null);
                }
            });
            th.IsBackground = true;
            th.Start();
        }

        private void GetReport()
        {
            string strFrom = "", strTo = "", strMember = "none";
            Dispatcher.Invoke(new Action(() =>
            {
                strFrom = FromDatePick.SelectedDate.HasValue ? FromDatePick.SelectedDate.Value.ToString("yyyy-MM-dd") : "";
                strTo = ToDatePick.SelectedDate.HasValue ? ToDatePick.SelectedDate.Value.ToString("yyyy-MM-dd") : "";
                VisualPanelData obMember = MembersCmBx.getSelectedItem();
                strMember = obMember == null ? "none" : obMember.strId;
            }));
            string strResult = obWebServiceAPI.GetPost(TimeCommonStaticData.strBaseURL, "timereport", TimeCommonStaticData.strSession,
                "ref", strParentId, "member", strMember, "from", strFrom, "to", strTo);
            TimesParsingData obReport = strResult.Length == 0 ? null : (TimesParsingData)obWebServiceAPI.GetServiceResponse(strResult, typeof(TimesParsingData));
            if (obReport == null || obReport.status != 1)
            {
                evtUpdateStatus?.Invoke("Error in getting the report.", null);
                return;
            }
            int intMinutes = obReport.list.Sum(k => k.duration != null && k.duration.Contains(":") ? int.Parse(k.duration.Split(':')[0]) * 60 + int.Parse(k.duration.Split(':')[1]) : 0);
            Dispatcher.Invoke(new Action(() =>
            {
                ReportLst.ItemsSource = obReport.list;
                TotalTb.Text = obReport.list.Count + " times, total " + (intMinutes / 60).ToString("00") + ":" + (intMinutes % 60).ToString("00");
            }));
        }

        private void Filter_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (!blFilling)
                GetFiterDataReport();
        }

        private void MembersCmBx_evtSelectedItem(object sender, EventArgs e)
        {
            if (!blFilling)
                GetFiterDataReport();
        }

        private void GetFiterDataReport()
        {
            Thread th = new Thread(() =>
            {
                try
                {
                    GetReport();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            });
            th.IsBackground = true;
            th.Start();
        }

        private void ReportLst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TimeVisualPanelData obTime = ReportLst.SelectedItem as TimeVisualPanelData;
            if (obTime != null)
                evtView?.Invoke(obTime, null);
        }
    }
}
