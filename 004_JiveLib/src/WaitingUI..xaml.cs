/*
 * Shows a list of waiting messages and, when the host supplies actions, a menu of those actions
 * behind a "more" image. The constructor hands the message collection to the list control and
 * builds the menu. Choosing a menu item raises evtAction with the action id as sender, which
 * leaves the owner to decide what the action does. Exceptions in the working handlers are caught,
 * and their stack traces are written to the console instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;


using System.Diagnostics;

using System.Xml.Schema;
using System.Windows.Automation.Peers;
using System.Windows.Forms.Integration; //for Win Forms Controls

using System.Web;

using System.Windows.Threading;
using System.Windows.Input;
using JiveLib.Jive.Library.ParsingClasses;
using JiveLib.Properties;
using System.Windows.Controls;
using JiveLib.Jive.Library;
using VisualPanel;
using System.Web.Script.Serialization;

namespace JiveLib
{
    /// <summary>
    /// Interaction logic for WaitingUI.xaml
    /// </summary>
    /// 


    /*
         This class is intended to represent the object which is used in display the UI and handle its working/operations it is created for CHAT
*/
    public partial class WaitingUI : UserControl
    {
        #region Events
        public event EventHandler evtClose;
        /// <summary>
        /// Subscribers receive the chosen action's id (the MenuItem Tag) as the sender argument and
        /// null as the EventArgs.
        /// </summary>
        public event EventHandler evtAction;
        #endregion

        #region Constructors

        public WaitingUI(ObservableCollection<JiveMessageDetails> obcMessageDt, List<AppActionData> lstAppAction)
        {
            InitializeComponent();
          
            // This runs before the action check, so messages are shown even when no actions are
            // given.
            obMessageLst.DisplayVisualList(obcMessageDt);

            // Null and empty lists are treated alike: no menu is built and the more image is
            // collapsed, so it takes no space and cannot be clicked.
            if(lstAppAction!=null && lstAppAction.Count>0)
            {
                AddAction(lstAppAction);
                MeetingMoreImg.Visibility = Visibility.Visible;
            }
            else
                MeetingMoreImg.Visibility = Visibility.Collapsed;
        }
        #endregion
        /// <summary>
        /// Builds one MenuItem per action, with the name as its header and the id in its Tag, and
        /// wires every item to the same Item_Click handler. It then replaces any existing context
        /// menu on the more image. For a list of three actions, the menu has three items in list
        /// order.
        /// </summary>
        private void AddAction(List<AppActionData> lstAppAction)
        {
            try
            {
                ContextMenu obContextMenuData = new ContextMenu();
                MenuItem obMenuItem;
                foreach(AppActionData item in lstAppAction)
                {
                    obMenuItem = new MenuItem();
                    obMenuItem.Header = item.name;
                    obMenuItem.Tag = item.id;
                    obMenuItem.Click +=new RoutedEventHandler( Item_Click);
                    obContextMenuData.Items.Add(obMenuItem);
                }

                MeetingMoreImg.ContextMenu = obContextMenuData;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The id travels as an object, so subscribers must cast sender back to the id's own type.
        /// </summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem obMenuItem = sender as MenuItem;
                evtAction?.Invoke(obMenuItem.Tag, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A left click does not open a ContextMenu by itself, so this handler opens the menu that
        /// AddAction built. If AddAction never ran, the menu is null and the resulting exception
        /// goes to the catch.
        /// </summary>
        private void MeetingCloseImg_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                MeetingMoreImg.ContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

    #region Events
        private void CenterGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void obMessageLst_evtScrollChange(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
        }

        private void obMessageLst_evtDownloadViewAttachMent(object sender, int e)
        {
        }
        
        private void JumpEndImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void AttachImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }


        private void MembersCmbx_evtSelectedItem(object sender, EventArgs e)
        {
        }
        #endregion

        #region Grid Style Events
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void StyleToolBar_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void TextTxt_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TextTxt_SelectionChanged(object sender, RoutedEventArgs e)
        {
        }

        private void TextTxt_KeyDown(object sender, KeyEventArgs e)
        {
        }

      

        private void TextTxt_Pasting(object sender, DataObjectPastingEventArgs e)
        {
        }

        private void TextTxt_Copying(object sender, DataObjectCopyingEventArgs e)
        {
        }

        private void PlaceHolderTxt_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Grid Send Events
        private void SendImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void obEmoVisualPanel_evtSelected(object sender, EventArgs e)
        {
        }

        private void obEmoVisualPanel_evtPlay(object sender, EventArgs e)
        {
        }

        private void EmoticonsToggleBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void EmotuneToggleBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void TextTxt_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TextTxt_KeyUp(object sender, KeyEventArgs e)
        {
        }
        #endregion
    }
}
