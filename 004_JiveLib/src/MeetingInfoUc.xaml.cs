/*
 * Shows one meeting's details in a scrollable panel and lets the user copy them or close the
 * panel. UpdateDate is the entry point: it stores the values into public properties, blanking the
 * ones its flags say to hide, and then rebinds MainGrid to the control so the XAML shows them. The
 * copy handler later builds clipboard text from those same stored properties and flags, so it
 * reflects whatever UpdateDate last set. The close image only raises evtClose; the owner decides
 * what closing means.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JiveLib
{
    /// <summary>
    /// Interaction logic for MeetingInfoUc.xaml
    /// </summary>
    public partial class MeetingInfoUc : UserControl
    {
        /// <summary>
        /// The bindings on MainGrid read these properties once MainGrid's DataContext is set to
        /// this control; UpdateDate fills them, and values it hides become empty strings rather
        /// than null.
        /// </summary>
        public string name { get; set; }
        public string membername { get; set; }
        public string password { get; set; }
        public string description { get; set; }
        public string displaydate { get; set; }
        public string duration { get; set; }
        public string from { get; set; }
        public string number { get; set; }
        public string id { get; set; }
        private bool needDiaplyNamel;
        private bool needDisplaySchedule ;
        /// <summary>
        /// This word, such as "Meeting", is put in front of the Id label, both tooltips and the
        /// copied text. It stays empty until UpdateDate runs.
        /// </summary>
        private string strMeetingType = "";
        public MeetingInfoUc()
        {
            InitializeComponent();
        }
        /// <summary>
        /// When the argument is true the panel scrolls to the end; when it is false it scrolls back
        /// to the top.
        /// </summary>
        public void MoveToBottomOfScroll(bool canMoveToBottom)
        {
            try
            {
                if (canMoveToBottom)
                    MainScroll.ScrollToBottom();
                else
                    MainScroll.ScrollToHome();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        public void UpdateDate(string name, string membername, string password, string description, string displaydate, string duration,string from,string number, string id,bool needDiaplyName, bool needDisplaySchedule,string strMeetingType,bool needDisplayMeetingId,bool needDisplayClose)
        {
            try
            {
                needDiaplyNamel = needDiaplyName;
                this.needDisplaySchedule = needDisplaySchedule;
                this.strMeetingType = strMeetingType;
                MeetingIdTb.Text = strMeetingType + " Id";
                this.name = name;
                // Hidden fields are set to "" instead of keeping earlier values, so a control
                // reused for another meeting shows nothing stale.
                if (needDiaplyName)
                    this.membername = membername;
                else
                    this.membername = "";
                this.password = password;
                this.description = description;
                if (needDisplaySchedule)
                {
                    this.displaydate = displaydate;
                    this.duration = duration;
                    this.from = from;
                }
                else
                {
                    this.displaydate = "";
                    this.duration = "";
                    this.from = "";
                }
                if (needDisplayMeetingId)
                    this.number = number;
                else
                    this.number = "";

                this.id = id;
                WaitingTxt.Visibility = Visibility.Collapsed;
                MainStack.Visibility = Visibility.Visible;

                // The properties raise no change notifications. Setting DataContext to null and
                // then back to this forces every binding to re-read the new values; assigning this
                // alone would not count as a change when it is already the context.
                MainGrid.DataContext = null;
                MainGrid.DataContext = this;


                CloseImg.ToolTip = strMeetingType + " Info";
                Copy.ToolTip = "Copy " + strMeetingType + " Details";
                if(needDisplayClose)
                {
                    CloseImg.Visibility = Visibility.Visible;
                }else
                    CloseImg.Visibility = Visibility.Collapsed;


            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void Copy_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // For example, type "Meeting", name "Standup", number "123" and password "x" with
                // no schedule give "Meeting name: Standup", "Meeting id: 123" and "Password: x",
                // with blank lines between them. The id comes from number, so it is empty when
                // UpdateDate hid the meeting id.
                string strCopy = strMeetingType + " name: " + name + "\r\n\r\n" + strMeetingType + " id: " + number;
                if (!string.IsNullOrEmpty(password))
                    strCopy = strCopy + "\r\n\r\nPassword: " + password;
                if (needDisplaySchedule)
                {
                    strCopy = strCopy + "\r\n\r\nSchedule: " + displaydate + " " + from + "\r\n\r\nDuration: " + duration + "\r\n\r\nDescription: " + description;
                }
                Clipboard.SetText(strCopy);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public event EventHandler evtClose;
        private void CloseImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The event is raised with a null sender and null args, so handlers learn only
                // that the close image was clicked.
                evtClose?.Invoke(null, null);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
    }
}
