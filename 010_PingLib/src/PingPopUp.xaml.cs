using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PingLib
{
    /// <summary>
    /// Sticker picker: shows the catalogue of PingLogic and raises evtSelectedSticker with the sticker clicked
    /// </summary>
    public partial class PingPopUp : Window
    {
        #region Class members
        public event EventHandler<Data.pingdata> evtSelectedSticker;
        public string recipientid = "";
        public string recipientname = "";
        public string communityid = "";
        public string communityname = "";
        #endregion

        #region Class constructors and destructors
        public PingPopUp(PingLogic obPingLogic, string recipientid, string recipientname, string communityid, string communityname, bool noNeedToSHowAsDialogue)
        {
            InitializeComponent();
            this.recipientid = recipientid;
            this.recipientname = recipientname;
            this.communityid = communityid;
            this.communityname = communityname;
            TitleTb.Text = "Ping " + recipientname;
            StickersIc.ItemsSource = obPingLogic.lstPingData;
        }
        #endregion

        #region Class helper methods
        private void Sticker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                evtSelectedSticker?.Invoke(this, (sender as Image).Tag as Data.pingdata);
                Close();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        #endregion
    }
}
