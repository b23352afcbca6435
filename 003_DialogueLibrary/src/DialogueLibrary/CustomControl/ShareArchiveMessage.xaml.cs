/*
 * Lets the user choose a start and end date from the dates listed in the user's archive details
 * file, then posts the archived messages for that range to a web service. GetArchiveDate reads the
 * pipe-separated eight-digit entries into lstAD and fills both year boxes, and the year and month
 * selection handlers narrow lstAD into month and day lists for the matching Start or End boxes. On
 * submit, each listed date in the range has its .bin file deserialized and flattened into one
 * string using strFirstToken and strSecondToken, which the host must set first, and it is posted
 * together with an optional list of download file names. evtHide asks the host to close the panel
 * when there is no details file, after an accepted date range, or on a click outside MainBorder.
 */
using BinaryFormating = TelleTra.Logic.BinaryFormating;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DialogueLibrary.Logic;
using System.IO;
using DialogueUILib;
namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for ShareArchiveMessage.xaml
    /// </summary>
    public partial class ShareArchiveMessage : UserControl
    {
        /// <summary>
        /// Every date parsed from the details file. Only GetArchiveDate adds to it and nothing here
        /// clears it, so the month and day handlers filter whatever it has gathered so far.
        /// </summary>
        List<ArchDate> lstAD = new List<ArchDate>();

        /// <summary>
        /// Raised with a null sender and null arguments whenever the control wants to be closed.
        /// </summary>
        public event EventHandler evtHide;
        
        /// <summary>
        /// Separator placed after each whole message in the posted string; also sent to the server
        /// as "first".
        /// </summary>
        public string strFirstToken;
        /// <summary>
        /// Separator placed between the fields of one message; also sent as "second". Both tokens
        /// stay null until the host sets them.
        /// </summary>
        public string strSecondToken;

        public ShareArchiveMessage()
        {
            InitializeComponent();

            UpdateText();
            UpdateStyle();
        }

        private void UpdateText()
        {
            try
            {
                StartDateTxt.Text = "Start Date";
                EndDateTxt.Text = "End Date";
                WithAttchmentCheckB.Content = "With Attachment";

                // An empty default is passed, so the tooltip depends on the "oktitle" entry
                // existing.
                SubmitBtn.ToolTip = DialogueLibCommonStaticData.GetText("oktitle", "");

            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateText");
            }
        }

        private void UpdateStyle()
        {
            try
            {
                StyleLibrary _objLibrary = StyleLibrary.Instance();
                MainBorder.BorderBrush = _objLibrary.scbAppMainBodr;
                MainBorder.BorderThickness = _objLibrary.BdThickness1;
                MainBorder.Background = _objLibrary.scbAppBGColor;
                
                TitleTxt.FontFamily = _objLibrary.ffApp;
                TitleTxt.FontWeight = _objLibrary.fwBold;
                TitleTxt.FontSize = _objLibrary.dbTitleFontSize;
                TitleTxt.Foreground = _objLibrary.scbTitleTextColor;

                StartDateTxt.FontFamily = _objLibrary.ffApp;
                StartDateTxt.FontWeight = _objLibrary.fwBold;
                StartDateTxt.FontSize = _objLibrary.dbHeadingFontSize;
                StartDateTxt.Foreground = _objLibrary.scbTextColor;

                EndDateTxt.FontFamily = _objLibrary.ffApp;
                EndDateTxt.FontWeight = _objLibrary.fwBold;
                EndDateTxt.FontSize = _objLibrary.dbHeadingFontSize;
                EndDateTxt.Foreground = _objLibrary.scbTextColor;

                YearStartCb.FontFamily = _objLibrary.ffApp;
                YearStartCb.FontWeight = _objLibrary.fwNormal;
                YearStartCb.FontSize = _objLibrary.dbContentFontSize;
                YearStartCb.Foreground = _objLibrary.scbTextColor;

                MonthStartCb.FontFamily = _objLibrary.ffApp;
                MonthStartCb.FontWeight = _objLibrary.fwNormal;
                MonthStartCb.FontSize = _objLibrary.dbContentFontSize;
                MonthStartCb.Foreground = _objLibrary.scbTextColor;

                DayStartCb.FontFamily = _objLibrary.ffApp;
                DayStartCb.FontWeight = _objLibrary.fwNormal;
                DayStartCb.FontSize = _objLibrary.dbContentFontSize;
                DayStartCb.Foreground = _objLibrary.scbTextColor;

                YearEndCb.FontFamily = _objLibrary.ffApp;
                YearEndCb.FontWeight = _objLibrary.fwNormal;
                YearEndCb.FontSize = _objLibrary.dbContentFontSize;
                YearEndCb.Foreground = _objLibrary.scbTextColor;

                MonthEndCb.FontFamily = _objLibrary.ffApp;
                MonthEndCb.FontWeight = _objLibrary.fwNormal;
                MonthEndCb.FontSize = _objLibrary.dbContentFontSize;
                MonthEndCb.Foreground = _objLibrary.scbTextColor;

                DayEndCb.FontFamily = _objLibrary.ffApp;
                DayEndCb.FontWeight = _objLibrary.fwNormal;
                DayEndCb.FontSize = _objLibrary.dbContentFontSize;
                DayEndCb.Foreground = _objLibrary.scbTextColor;

                WithAttchmentCheckB.FontFamily = _objLibrary.ffApp;
                WithAttchmentCheckB.FontWeight = _objLibrary.fwBold;
                WithAttchmentCheckB.FontSize = _objLibrary.dbHeadingFontSize;
                WithAttchmentCheckB.Foreground = _objLibrary.scbTextColor;

                ErrorTxt.FontFamily = _objLibrary.ffApp;
                ErrorTxt.FontWeight = _objLibrary.fwNormal;
                ErrorTxt.FontSize = _objLibrary.dbContentFontSize;
                ErrorTxt.Foreground = _objLibrary.scbErrorColor;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateStyle");
            }
        }

        public void GetArchiveDate()
        {
            try
            {
                // Plain concatenation, so strPathUserArchiveFolder must already end with a path
                // separator.
                string strDetailFileName = DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt";
                if (File.Exists(strDetailFileName))
                {
                    List<int> lstArrayAFY = new List<int>();
                    List<int> lstArrayTAFY = new List<int>();

                    String txt = File.ReadAllText(strDetailFileName);
                    // Split always returns at least one element; an empty file gives one empty
                    // entry whose int.Parse throws, so control ends in the catch and evtHide is
                    // not raised.
                    String[] astrArrayAF = txt.Split('|');
                    if (astrArrayAF.Length > 0)
                    {
                        for (int i = 0; i < astrArrayAF.Length; i++)
                        {
                            ArchDate clsAD = new ArchDate();
                            // Each entry must be exactly eight digits; the whole value is kept for
                            // comparison in SubmitBtn_Click. The slices take no notice of calendar
                            // limits: "12345678" gives year 1234, month 56, day 78.
                            clsAD.intSaveDate = int.Parse(astrArrayAF[i]);
                            clsAD.intYear = int.Parse(astrArrayAF[i].Substring(0, 4));
                            clsAD.intMonth = int.Parse(astrArrayAF[i].Substring(4, 2));
                            clsAD.intDay = int.Parse(astrArrayAF[i].Substring(6, 2));

                            lstAD.Add(clsAD);

                            lstArrayTAFY.Add(int.Parse(astrArrayAF[i].Substring(0, 4)));
                        }

                        // Distinct then Sort yields unique years in ascending order, so index
                        // Count - 1 below selects the latest year.
                        lstArrayAFY = lstArrayTAFY.Distinct().ToList();
                        lstArrayAFY.Sort();

                        lstArrayTAFY.Clear();

                        YearStartCb.ItemsSource = lstArrayAFY;
                        YearStartCb.SelectedIndex = lstArrayAFY.Count - 1;

                        // Both year boxes share the same list instance and both start on the
                        // latest year.
                        YearEndCb.ItemsSource = lstArrayAFY;
                        YearEndCb.SelectedIndex = lstArrayAFY.Count - 1;
                    }
                    else
                    {
                        if (evtHide != null)
                            evtHide(null, null);
                    }
                }
                else
                {
                    // No details file means there is nothing to share, so the panel asks to close.
                    if (evtHide != null)
                        evtHide(null, null);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "GetArchiveDate");
            }
        }

        public void GetRetrieveArchiveDate()
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "GetRetrieveArchiveDate");
            }
        }

        private void YearCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox cb = (ComboBox)sender;

                // A Tag of "Start" routes output to the start month box; any other value routes it
                // to the end box, and a null Tag throws.
                ComboBox cbMonth = (cb.Tag.ToString() == "Start") ? MonthStartCb : MonthEndCb;

                List<int> lstArrayAFM = new List<int>();
                List<ClsMonth> lstNumMonth = new List<ClsMonth>();

                List<int> lstArrayTAFM = new List<int>();
                for (int i = 0; i < lstAD.Count; i++)
                {
                    // Convert.ToInt32 turns a null SelectedValue into 0, which matches no year, so
                    // the month list comes out empty.
                    if (Convert.ToInt32(cb.SelectedValue) == lstAD[i].intYear)
                    {
                        lstArrayTAFM.Add(lstAD[i].intMonth);
                    }
                }

                lstArrayAFM = lstArrayTAFM.Distinct().ToList();
                lstArrayAFM.Sort();

                lstArrayTAFM.Clear();

                for (int i = 0; i < lstArrayAFM.Count; i++)
                {
                    ClsMonth clsMonth = new ClsMonth();
                    clsMonth.intMonth = lstArrayAFM[i];
                    // strMonth is indexed by month minus one, so months 1 to 12 use entries 0 to
                    // 11; a parsed month outside that range throws and is caught, leaving the
                    // month box unchanged.
                    clsMonth.strMonth = DialogueLibCommonStaticData.strMonth[clsMonth.intMonth - 1];
                    lstNumMonth.Add(clsMonth);
                }

                // The box shows month names, while SelectedValue yields the month number that
                // MonthCb_SelectionChanged and SubmitBtn_Click read.
                cbMonth.DisplayMemberPath = "strMonth";
                cbMonth.SelectedValuePath = "intMonth";

                cbMonth.ItemsSource = lstNumMonth;
                // Preselects the latest month; with an empty list the index is -1 and nothing is
                // selected.
                cbMonth.SelectedIndex = lstNumMonth.Count - 1;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "YearCb_SelectionChanged");
            }
        }

        private void MonthCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox cb = (ComboBox)sender;

                 // Same Tag rule as the year handler: "Start" selects the start boxes, any other
                 // value the end boxes.
                 bool isStart = cb.Tag.ToString() == "Start";
                 ComboBox cbYear = isStart ? YearStartCb : YearEndCb;
                 ComboBox cbDay = isStart ? DayStartCb : DayEndCb;

               
                List<int> lstArrayAFM = new List<int>();
                
                for (int i = 0; i < lstAD.Count; i++)
                {
                    if (Convert.ToInt32(cbYear.SelectedValue) == lstAD[i].intYear &&
                        Convert.ToInt32(cb.SelectedValue) == lstAD[i].intMonth)
                    {
                        // Days are not de-duplicated, so each date should appear only once in the
                        // details file.
                        lstArrayAFM.Add(lstAD[i].intDay);
                    }
                }
                lstArrayAFM.Sort();

                cbDay.ItemsSource = lstArrayAFM;
                // Preselects the latest day for the chosen year and month.
                cbDay.SelectedIndex = lstArrayAFM.Count - 1;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "MonthCb_SelectionChanged");
            }
        }

        private void DayCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A new day choice clears any earlier range error.
                ErrorTxt.Text = "";
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DayCb_SelectionChanged");
            }
        }

        /// <summary>
        /// send all messages file
        /// </summary>
        private void SubmitBtn_Click(object sender, RoutedEventArgs e)
        {
            // Set only once the range is accepted, so the finally block closes the panel after
            // sending even if a send throws, but keeps it open on a range error or an earlier
            // exception.
            bool isHidden = false;
            try
            {
                string strDetailFileName = DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt";
                
                // The file is read again rather than taken from lstAD; if it has gone, the
                // exception is caught and the panel stays open.
                String txt = File.ReadAllText(strDetailFileName);
                String[] astrArrayAF = txt.Split('|');

                // Builds an eight-digit value by padding month and day below 10 with a zero: month
                // 3 and day 7 become "03" and "07". A null selection throws on ToString and is
                // caught.
                string strStartDate = YearStartCb.SelectedValue.ToString() +
                                      (Convert.ToInt32(MonthStartCb.SelectedValue) < 10 ? "0" + MonthStartCb.SelectedValue :
                                      MonthStartCb.SelectedValue.ToString()) +
                                      (Convert.ToInt32(DayStartCb.SelectedValue) < 10 ? "0" + DayStartCb.SelectedValue :
                                      DayStartCb.SelectedValue.ToString());

                string strEndDate = YearEndCb.SelectedValue.ToString() +
                                      (Convert.ToInt32(MonthEndCb.SelectedValue) < 10 ? "0" + MonthEndCb.SelectedValue :
                                      MonthEndCb.SelectedValue.ToString()) +
                                      (Convert.ToInt32(DayEndCb.SelectedValue) < 10 ? "0" + DayEndCb.SelectedValue :
                                      DayEndCb.SelectedValue.ToString());

                int intEndDate = int.Parse(strEndDate);
                int intStartDate = int.Parse(strStartDate);
                
                bool blAttachment = WithAttchmentCheckB.IsChecked.Value;

                // Fixed-width year-month-day numbers sort the same way as the dates, so a plain
                // integer comparison checks the order.
                if (intEndDate >= intStartDate)
                {
              
                    isHidden = true;
                    List<string> lstAFD = astrArrayAF.ToList<string>();

                    // Every integer in the range is tried, including values that are not real
                    // days; only those whose string form appears in the details file are sent,
                    // each date in its own call.
                    for (int i = intStartDate; i <= intEndDate;i++ )
                    {
                        int index = lstAFD.IndexOf(i.ToString());
                        if (index != -1)
                        {
                            // A date's archive is "<date>.bin" in the archive folder, and the same
                            // date string names its attachment subfolder.
                            string strArchiveFileName = DialogueLibCommonStaticData.strPathUserArchiveFolder + i.ToString() + ".bin";
                            SendMessageAndFile(strArchiveFileName, blAttachment, i.ToString());
                        }
                    }
                    
                }
                else
                {
                    // The panel stays open so the user can correct the dates.
                    ErrorTxt.Text = "End Date must be greater than and equal to start date.";
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SubmitBtn_Click");
            }
            finally
            {
                if (isHidden)
                {
                    if (evtHide != null)
                    {
                        evtHide(null, null);
                    }
                }
            }
        }

        private void SendMessageAndFile(string strFileName, bool blAttachment, string strAttachmentFolder)
        {
            try
            {
                BinaryFormating objBinaryFormating = new BinaryFormating();
                // The cast assumes the file holds a List<NewMessageDetails1>; any failure is
                // caught here, so only that date is skipped and the loop in SubmitBtn_Click
                // carries on.
                List<NewMessageDetails1> lstNewMessageDetails1 = (List<NewMessageDetails1>)objBinaryFormating.BinaryFormattingDeserializing(strFileName);

                string strmsg = "";
                foreach (NewMessageDetails1 clsTBMessageDetails in lstNewMessageDetails1)
                {
                    // Fields are joined in a fixed order with strSecondToken after each one except
                    // blReply, which is followed by strFirstToken; the receiver must split in the
                    // same order. Two messages give fields-2-...-blReply-1-fields-2-...-blReply-1.
                    strmsg = strmsg + clsTBMessageDetails.id + strSecondToken +
                           clsTBMessageDetails.dt + strSecondToken +
                           clsTBMessageDetails.tx + strSecondToken +
                           clsTBMessageDetails.ul + strSecondToken +
                           clsTBMessageDetails.fl + strSecondToken +
                           clsTBMessageDetails.fn + strSecondToken +
                           clsTBMessageDetails.strOrignalFileName + strSecondToken +
                           clsTBMessageDetails.ft + strSecondToken +
                           clsTBMessageDetails.fs + strSecondToken +
                           clsTBMessageDetails.ty + strSecondToken +
                           clsTBMessageDetails.pn + strSecondToken +
                           clsTBMessageDetails.gn + strSecondToken +
                           clsTBMessageDetails.an + strSecondToken +
                           clsTBMessageDetails.cn + strSecondToken +
                           clsTBMessageDetails.strCommunityCode + strSecondToken +
                           clsTBMessageDetails.io + strSecondToken +
                           clsTBMessageDetails.strFeature + strSecondToken +
                           clsTBMessageDetails.strAuthor + strSecondToken +
                           clsTBMessageDetails.strSenderCode + strSecondToken +
                           clsTBMessageDetails.strArchiveFileName + strSecondToken +
                           clsTBMessageDetails.strSendFileMessageCode + strSecondToken +
                           clsTBMessageDetails.strSendFileMessageDate + strSecondToken +
                           clsTBMessageDetails.intIndex.ToString() + strSecondToken +
                           clsTBMessageDetails.intDownload.ToString() + strSecondToken +
                           clsTBMessageDetails.intMsgStatus.ToString() + strSecondToken +
                           clsTBMessageDetails.intStopUpload.ToString() + strSecondToken +
                           clsTBMessageDetails.intSendTry.ToString() + strSecondToken +
                           clsTBMessageDetails.intDownloadProgress.ToString() + strSecondToken +
                           clsTBMessageDetails.blReply.ToString() + strFirstToken;
                }

                // A length of zero means the archive held no messages, and nothing is posted for
                // that date.
                int intMsgLen = strmsg.Length;

                if (intMsgLen > 0)
                {
                    int intStrFirstToken = strFirstToken.Length;

                    // Drops the trailing strFirstToken after the last message; a null token throws
                    // here and is caught.
                    strmsg = strmsg.Remove(intMsgLen - intStrFirstToken, intStrFirstToken);

                    string strFileAttechment = "";


                    if (blAttachment)
                    {
                        // Directory.GetFiles throws if this folder is missing, and because the
                        // catch covers the whole method, the messages for that date are not sent
                        // either.
                        string strDownloadFolder = DialogueLibCommonStaticData.strPathUserArchiveDownloadsFolder + strAttachmentFolder;
                     
                        String[] FolderNameList = Directory.GetFiles(strDownloadFolder);

                        foreach (String FileName in FolderNameList)
                        {
                            FileInfo f1 = new FileInfo(FileName);
                            // Only bare file names are collected, separated by commas.
                            strFileAttechment = strFileAttechment + f1.Name + ",";
                        }
                    }

                    int intFileLen = strFileAttechment.Length;

                    if (intFileLen > 0)
                    {
                        // Removes the comma after the last name; with no files the string stays
                        // empty.
                        strFileAttechment = strFileAttechment.Remove(intFileLen - 1, 1);
                    }

                    SendMessages(strmsg, strFileAttechment);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SendMessageAndFile");
            }
        }

        private void SendMessages(string strMessages, string strFiles)
        {
            try
            {
                DialogueLibCommonFunction obCommonFun = new DialogueLibCommonFunction();
                // Posts to the "newbase" URL with the "sharearchive" action, the session status
                // and the timeout for messages without a reference. Special characters in the
                // messages and file list are swapped using the library's character tables, while
                // the two tokens are sent unchanged so the server can split the message string.
                string strResponse = new WebServiceAPI().GetPost(DialogueLibCommonStaticData.dicBaseURLs["newbase"], "sharearchive",
                    DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, DialogueLibCommonStaticData.intMessageWithoutRefTimeout,
                    "messages", obCommonFun.ReplaceSpecialCharToAscii(strMessages, DialogueLibCommonStaticData.strArrSpecialChar, DialogueLibCommonStaticData.strArrSpecialCharAscii),
                    "files", obCommonFun.ReplaceSpecialCharToAscii(strFiles, DialogueLibCommonStaticData.strArrSpecialChar, DialogueLibCommonStaticData.strArrSpecialCharAscii),
                    "first", strFirstToken, "second", strSecondToken);
                // An empty response is treated as failure and shown in ErrorTxt, with a fallback
                // text if no localized entry exists.
                if (strResponse == string.Empty)
                    ErrorTxt.Text = DialogueLibCommonStaticData.GetText("sharearchivealert", "The archive could not be shared.");
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "SendMessages");
            }
        }

 

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The position is taken relative to MainBorder, so a click inside the border's
                // bounds does nothing, and a click elsewhere on the handling grid asks the host to
                // close the panel.
                Point p = e.GetPosition(MainBorder);

                double dbHeight = MainBorder.ActualHeight;
                double dbwidth = MainBorder.ActualWidth;
                if (p.X >= 0 && p.X <= dbwidth && p.Y >= 0 && p.Y <= dbHeight)
                { }
                else
                {
                    if (evtHide != null)
                    {
                        evtHide(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "Grid_MouseLeftButtonDown");
            }
        }
    }
}
