/*
 * Holds the chat view's remote endpoint, its shared helper references and the unread-count badge.
 * Setting intNotification updates NotificationBd and NotificationTxt together, so the badge and
 * its number always match.
 */
using JiveLib.Assets;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;
using VisualPanel;
using System.Net;
namespace JiveLib
{
    public partial class ChatView : UserControl
    {
        #region "Global Variables"

        public IPEndPoint RemoteEP;
        private JiveLibCommonFunction obCommon;
        public OpenFileLogic obOpenFileLogic;
        private DownloadEmotunes obDownloadEmotunes;
        private int _intNotification;
        /// <summary>
        /// Example: setting 3 shows the badge with the text 3; setting 0 or any negative value
        /// collapses the badge and clears its text.
        /// </summary>
        public int intNotification {
            get { return _intNotification; }
            set {
                _intNotification = value;
                if (value>0)
                {
                    NotificationBd.Visibility = Visibility.Visible;
                    NotificationTxt.Text = value+"";
                }else
                {
                    NotificationBd.Visibility = Visibility.Collapsed;
                    NotificationTxt.Text = "";
                }
            }
        }
        #endregion "Global Viriables"
    }
}
