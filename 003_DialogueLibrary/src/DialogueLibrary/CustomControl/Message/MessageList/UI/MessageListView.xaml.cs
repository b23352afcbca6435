using Formatting = JiveLib.Formatting;
using CircularProgressBar = JiveLib.CircularProgressBar;
using BindableRichTextBox = JiveLib.BindableRichTextBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using DialogueUILib;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using DialogueLibrary.Logic;
using DialogueLibrary.Message.Logic;
using DialogueLibrary.CustomControl.Message.Logic;

namespace DialogueLibrary.CustomControl.Message.MessageList.UI
{
    /// <summary>
    /// Interaction logic for MessageListView.xaml
    /// </summary>
    /// Message List is the main page for displaying new messages in dialogue popup
    /// It holds all the collections new messages and displayed the same in the form of list
    /// This is one of the main page displayed in dilogue popup
    public partial class MessageListView : UserControl
    {
        #region Veriable 

        // holds the instance of Dialogue common functionality
        private DialogueLibCommonFunction obCommonFun;

        // holds the instance of MessageListViewLogic
        public MessageLogic messageListViewLogic;

        #endregion

        #region Events

        // Raised when a visible header grid is loaded
        public event EventHandler evtLoadHeader;

        // Raised when the action menu has to be shown
        public event EventHandler evtShowAction;

        // Raised when the action menu has to be hidden
        public event EventHandler evtHideAction;

        // Raised when an attachment has to be downloaded or viewed
        public event EventHandler evtDownloadViewAttachMent;

        // Raised when a link in a message is clicked
        public event EventHandler evtOpenURL;

        // Raised when the reply area has to be shown
        public event EventHandler evtReply;

        // Raised when the reply area has to be hidden
        public event EventHandler evtHideReply;

        // Raised when the profile image is clicked
        public event EventHandler evtShowProfile;

        // Raised when the scroll viewer is loaded
        public event EventHandler evtUPdateScroll;

        // Raised when the draft area has to be shown
        public event EventHandler evtDraft;

        // Raised when a task is added from the selected text
        public event EventHandler evtAddTask;

        // Raised when the scroll position of the list changes
        public event EventHandler<ScrollChangedEventArgs> evtScrollChange;

        #endregion
        //
        #region Constructur

        //Constructor of this user control
        public MessageListView(MessageLogic messageListViewLogic, DialogueLibCommonFunction obCommonFun)
        {
            // Initilaize component of this control
            InitializeComponent();            
                       
            // Initialize variable of Dialougue common function
            this.messageListViewLogic = messageListViewLogic;

            // Initialize variable of Dialougue common function
            this.obCommonFun = obCommonFun;

            // Intilaizing banner style
            lstView.DataContext = StyleLibrary.Instance();
          
        }

        #endregion
        //
        #region Public Methods

        // Method to display the messages based on the data selected
        public void DisplayVisualList(ObservableCollection<NewMessageDetails1> obcMessageDt)
        {
            // Sets the newly added message in obMsg
            try
            {
                // making the items to hide                
                lstView.ItemsSource = obcMessageDt;
            }
            catch (Exception ex)
            {
                // Display the error message
                if (DialogueLibCommonStaticData.blDisplayException) { throw ex; }
            }
        } 

        // Method to filter the message based on Category selection
        public void FilterListView()
        {
            // Refresh re-runs any filter and sort held by the default view of the current source.
            // With no source assigned yet, nothing happens.
            try
            {
                // Checking if it has item source
                if (lstView != null && lstView.ItemsSource != null)
                {
                    //Load the item source
                    CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        private void NewSelectableTextBlock_evtNotes(object sender, EventArgs e)
        {
           
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
                      
        }

        /// <summary>
        /// Raised only for a visible grid, with the grid as the sender and null args.
        /// </summary>
        private void HeaderGrid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Changing the UI changes
                Grid gdCurrentGrid = (Grid)sender;

                //Checking the visiblity is visiblity
                if (gdCurrentGrid.Visibility == Visibility.Visible)
                {
                    // Invoking the evtHeaderChangeEvent
                    if (evtLoadHeader != null)
                    {
                        evtLoadHeader(gdCurrentGrid, null);                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Tag chain: the Image holds the row Grid, and that Grid holds the message. The cursor
        /// shows whether a click will act. This uses the same two cases as
        /// Image_MouseLeftButtonDown: profile view, or a draft with status 0.
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Image imgProfile = sender as Image;
                if (imgProfile.Tag != null && imgProfile.Tag is Grid)
                {
                    Grid obgrid = imgProfile.Tag as Grid;

                    if(obgrid.Tag != null && obgrid.Tag is NewMessageDetails1)
                    {
                        NewMessageDetails1 obMsg = obgrid.Tag as NewMessageDetails1;
                        if (obMsg.isProfileView || obMsg.intMsgStatus == 0)
                        {
                            imgProfile.Cursor = Cursors.Hand;
                        }
                        else
                            imgProfile.Cursor = Cursors.Arrow;
                    }
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                 Console.WriteLine(ex.StackTrace);
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image imgProfile = sender as Image;
                if (imgProfile.Tag != null && imgProfile.Tag is Grid)
                {
                    Grid obgrid = imgProfile.Tag as Grid;
                    if (obgrid.Tag != null && obgrid.Tag is NewMessageDetails1)
                    {
                        NewMessageDetails1 obMsg = obgrid.Tag as NewMessageDetails1;
                        // Profile view takes precedence, so a draft with profile view on opens the
                        // profile, not the draft panel.
                        if (obMsg.isProfileView)
                        {
                            //Check if event is getting invoked
                            if (evtShowProfile != null)
                            {
                                // invoke the event evtShowProfile
                                evtShowProfile.Invoke(imgProfile, null);
                            }
                        }
                        else if (obMsg.intMsgStatus == 0)
                        {
                            // The row Grid is passed on as the action grid for the draft toggle.
                            HandleDraft(obMsg, obgrid);
                        }
                    }                   
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                 Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Description:
        /// It performs the functionality of the click event in draft message
        /// </summary>
        /// <param name="obMsg">Message from the community</param>
        /// <param name="ActionGrid">grid which holds the action menu</param>
        private void HandleDraft(NewMessageDetails1 obMsg, Grid ActionGrid)
        {
            // Same toggle as HandleAction, for the "replydraft" panel. When the grid is closed, no
            // draft event is raised here: ActionGrid_IsVisibleChanged raises evtDraft from
            // actionname once the grid becomes visible. For that reason the name is set before the
            // flag.
            try
            {
                // Check if action has to show
                if (obMsg.blActionVisiblity)
                {
                    // check if actionname is replydraft
                    if (obMsg.actionname == "replydraft")
                    {
                        evtHideReply?.Invoke(ActionGrid, null);

                        // Change the value of the action name in obgrid
                        obMsg.actionname = "";

                        // Change the boolean for blActionVisiblity in obgrid
                        obMsg.blActionVisiblity = false;
                    }
                    else
                    {
                        // check if actionname is actionmenu
                        if (obMsg.actionname == "actionmenu")
                        {
                            // Hide action menu
                            evtHideAction.Invoke(ActionGrid, EventArgs.Empty);
                        }
                        else
                        {
                            // hide reply menu
                            evtHideReply?.Invoke(ActionGrid, EventArgs.Empty);
                        }

                        // Change the value of the action name in obgrid
                        obMsg.actionname = "replydraft";
                        // Raised directly because the grid is already visible and will not report
                        // a visibility change.
                        evtDraft?.Invoke(ActionGrid, null);
                    }
                }
                else
                {
                    // Hide action menu
                    evtHideAction.Invoke(ActionGrid, null);

                    // hide reply menu
                    evtHideReply?.Invoke(ActionGrid, null);

                    // Change the value of the action name in obgrid
                    obMsg.actionname = "replydraft";

                    // Change the boolean for blActionVisiblity in obgrid
                    obMsg.blActionVisiblity = true;
                }
            }
            catch (Exception)
            {
                // Rethrown to the calling mouse handler, which catches and logs it.
                throw;
            }
        }

        /// <summary>
        /// Description:
        /// To intialize the properties of the circuler progress bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CircularProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            // All nine bullets C0 to C8 take the main app colour from the shared StyleLibrary
            // instance. The colour is applied each time a bar loads.
            try
            {
                //Casting the object
                CircularProgressBar obcircleBar = (CircularProgressBar) sender;
                StyleLibrary obStyle = StyleLibrary.Instance(); 

                //Assigning the main color to all bullets
                obcircleBar.C0.Fill = obStyle.scbAppMainColor;

                obcircleBar.C1.Fill = obStyle.scbAppMainColor;

                obcircleBar.C2.Fill = obStyle.scbAppMainColor;

                obcircleBar.C3.Fill = obStyle.scbAppMainColor;

                obcircleBar.C4.Fill = obStyle.scbAppMainColor;

                obcircleBar.C5.Fill = obStyle.scbAppMainColor;

                obcircleBar.C6.Fill = obStyle.scbAppMainColor;

                obcircleBar.C7.Fill = obStyle.scbAppMainColor;

                obcircleBar.C8.Fill = obStyle.scbAppMainColor;
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Child 0 is expected to be the CircularProgressBar, and its visibility follows
                // the grid. A grid with no children is skipped, and any other first child makes
                // the cast throw, which is only logged.
                Grid gdCurrentGrid = (Grid)sender;
                if (gdCurrentGrid.Children.Count > 0)
                {
                    if (gdCurrentGrid.Visibility == Visibility.Visible)
                    {
                        ((CircularProgressBar)gdCurrentGrid.Children[0]).Visibility = Visibility.Visible; //here progress is my userControl
                    }
                    else
                    {
                        ((CircularProgressBar)gdCurrentGrid.Children[0]).Visibility = Visibility.Collapsed; //here progress is my UserControl
                    }
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A strSelectedComRef of "0" is the only case that gets a hand cursor.
        /// </summary>
        private void CommunityDt_MouseEnter_1(object sender, MouseEventArgs e)
        {
            try
            {
                //Cursor is diffrent for  download and openurl
                if (DialogueLibCommonStaticData.strSelectedComRef == "0")
                {
                    ((TextBlock)sender).Cursor = Cursors.Hand;  //this is for partner client
                }
                else
                    ((TextBlock)sender).Cursor = Cursors.Arrow;

            }
            catch (Exception ex)
            {
                // Display the error message
                 Console.WriteLine(ex.StackTrace);
            }
        }

        private void CommunityDt_MouseLeftButtonDown_3(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The URL text itself is the sender of evtOpenURL, with null args. Empty text raises
        /// nothing.
        /// </summary>
        private void URLOpen_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock tbUrlTextBlock = (TextBlock)sender;
                //to check any link is there for opening the link
                if (tbUrlTextBlock.Text.Length > 0 && evtOpenURL != null)
                {
                    //OpenUrl event will get invoked if any link is present
                    evtOpenURL.Invoke(tbUrlTextBlock.Text, null);
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DateTimeTb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock txt = sender as TextBlock;
                Grid grd = txt.Tag as Grid;
                NewMessageDetails1 obMsg = grd.Tag as NewMessageDetails1;

                if (obMsg != null)
                {
                    // oreparing the bool valriable to clacl the contition. I have broken the contition becaz it been not readable
                    bool trReplayCon1 = obMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obMsg.strParentMessage);
                    bool trReplayCon2 = obMsg.lstChildMessages == null || obMsg.lstChildMessages.Count == 0;

                    // True when the status is not 1, or when a status-1 message has neither a
                    // parent message nor child messages. Example: status 1 with one child gives
                    // false, so no action menu. The same test appears in
                    // MessageTxt_ContextMenuOpening and Border_MouseRightButtonDown, and all three
                    // must stay identical.
                    bool blReplyCon = ((trReplayCon1 && trReplayCon2)) || obMsg.intMsgStatus != 1;
                    // Check if actions exist and the message is not new(1) or has no child or parent message
                    if (!string.IsNullOrEmpty( messageListViewLogic.strActions) && blReplyCon)
                    {
                        // Binding the content to show the cursor
                        obMsg.actiontooltip = DialogueLibCommonStaticData.GetText("messageactionstitle", "");
                        // This hand cursor is the gate read by DateTimeTb_MouseLeftButtonDown.
                        // Mouse leave clears only the tooltip and underline, so the cursor keeps
                        // its last computed value.
                        obMsg.actioncursor = Cursors.Hand;
                        obMsg.actiontextdecoration = System.Windows.TextDecorations.Underline;
                    }
                    else
                    {
                        obMsg.actiontooltip = null;
                        obMsg.actioncursor = Cursors.Arrow;
                        obMsg.actiontextdecoration = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void DateTimeTb_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock txt = (TextBlock)sender;
                Grid grdtxt = txt.Tag as Grid;
                NewMessageDetails1 obMsg = grdtxt.Tag as NewMessageDetails1;

                // The cursor is deliberately left as set on enter, because the click handler tests
                // it.
                obMsg.actiontooltip = null;
                obMsg.actiontextdecoration = null;
            }
            catch (Exception ex)
            {
                // Display the error message
               Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Acts only if the last mouse enter judged actions available, so the availability test is
        /// not repeated on click.
        /// </summary>
        private void DateTimeTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock txt = sender as TextBlock;
                Grid grd = txt.Tag as Grid;
                NewMessageDetails1 obMsg = grd.Tag as NewMessageDetails1;

                // Check if cursor is hand
                if(obMsg.actioncursor == Cursors.Hand)
                HandleAction(obMsg,grd);
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
            
        }

        /// <summary>
        ///  This function handle the actionmenu
        /// </summary>
        /// <param name="ActionGrid"></param>
        /// This function gets called if right mouse is clicked on patner
        private void HandleAction(NewMessageDetails1 obMsg, Grid ActionGrid)
        {
            // actionname names the panel open in the action grid ("actionmenu", "reply",
            // "replydraft" or ""), and blActionVisiblity says whether the grid is shown. Clicking
            // the open panel again closes it and clears both. Clicking another panel hides the
            // current one and swaps in the new one. When the grid is closed, only the name and the
            // flag are set.
            try
            {
                // Check if action has to show
                if (obMsg.blActionVisiblity)
                {
                    // check if action name is actionmenu
                    if (obMsg.actionname == "actionmenu")
                    {
                        // The name is cleared on close, so ActionGrid_IsVisibleChanged builds
                        // nothing if the grid turns visible again before a new choice.
                        evtHideAction?.Invoke(ActionGrid, null);

                        // Change the value of the action name in obgrid
                        obMsg.actionname = "";

                        // Change the boolean for blActionVisiblity in obgrid
                        obMsg.blActionVisiblity = false;
                    }
                    else
                    {
                        // hide reply menu
                        evtHideReply?.Invoke(ActionGrid, EventArgs.Empty);

                        // Change the value of the action name in obgrid
                        obMsg.actionname = "actionmenu";
                        // The grid is already visible, so IsVisibleChanged will not fire again;
                        // the new panel therefore has to be raised directly here.
                        evtShowAction?.Invoke(ActionGrid, null);
                    }
                }
                else
                {
                    // hide reply menu
                    evtHideReply?.Invoke(ActionGrid, null);

                    // hide action menu
                    evtHideAction?.Invoke(ActionGrid, null);

                    // Change the value of the action name in obgrid
                    obMsg.actionname = "actionmenu";

                    // Change the boolean for blActionVisiblity in obgrid
                    obMsg.blActionVisiblity = true;
                }
            }
            catch (Exception)
            {
                // Rethrown to the calling handler, which catches it.
                throw;
            }
        }

        private void MessageTxt_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                // right mouse down event on the rich text box.              
                RichTextBox rtbMessageRch = sender as RichTextBox;
                // With no text selected, the context menu is suppressed and the action menu
                // toggled instead. With a selection, the context menu opens, which is where Add
                // Task is offered.
                if (rtbMessageRch.Selection.Text.Length == 0)
                {
                    e.Handled = true;

                    Grid grd = rtbMessageRch.Tag as Grid;
                    NewMessageDetails1 obMsg = grd.Tag as NewMessageDetails1;

                    // oreparing the bool valriable to clacl the contition. I have broken the contition becaz it been not readable
                    bool trReplayCon1 = obMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obMsg.strParentMessage);
                    bool trReplayCon2 = obMsg.lstChildMessages == null || obMsg.lstChildMessages.Count == 0;

                    bool blReplyCon = ((trReplayCon1 && trReplayCon2)) || obMsg.intMsgStatus != 1;
                    // Check if actions exist and the message is not new(1) or has no child or parent message
                    if ( (!string.IsNullOrEmpty(messageListViewLogic.strActions) && blReplyCon))
                    {
                        // Show the option to create tas only for new messages without child message
                        HandleAction(obMsg, grd);
                    }
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) { MessageBox.Show(ex.Message, "HideGrid_MouseRightButtonDown"); }
            }
        }

        /// <summary>
        /// Uses the same availability test as the date text, but without the selection check, so a
        /// right click on the border always toggles when actions are allowed.
        /// </summary>
        private void Border_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //Gating the grid
                Border bdBorder = sender as Border;
                Grid grd = bdBorder.Tag as Grid;
                NewMessageDetails1 obMsg = grd.Tag as NewMessageDetails1;

                // oreparing the bool valriable to clacl the contition. I have broken the contition becaz it been not readable
                bool trReplayCon1 = obMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obMsg.strParentMessage);
                bool trReplayCon2 = obMsg.lstChildMessages == null || obMsg.lstChildMessages.Count == 0;

                bool blReplyCon = ((trReplayCon1 && trReplayCon2)) || obMsg.intMsgStatus != 1;
                // Check if actions exist and the message is not new(1) or has no child or parent message
                if ( (!string.IsNullOrEmpty(messageListViewLogic.strActions) && blReplyCon))
                {
                    // Show the option to create tas only for new messages without child message
                    HandleAction(obMsg, grd);
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// When shown, the panel named by actionname is raised: "reply", "replyuse" and "replysend"
        /// all build the reply panel. When hidden, the children are cleared, so the panel is
        /// rebuilt from scratch on the next show.
        /// </summary>
        private void ActionGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                //Gating the grid
                Grid grd = sender as Grid;

                NewMessageDetails1  obMsg = grd.Tag as NewMessageDetails1;
                //Check if it is visible
                if (grd.Visibility == Visibility.Visible)
                {
                    //Checking the name the actionname
                    switch (obMsg.actionname)
                    {
                        case "actionmenu":
                            //Creating action grid
                            evtShowAction?.Invoke(grd, null);
                            break;

                        case "reply":
                            //Creating reply grid
                            evtReply?.Invoke(grd, null);
                            break;

                        case "replyuse":
                            //Creating reply grid
                            evtReply?.Invoke(grd, null);
                            break;

                        case "replysend":
                            //Creating reply grid
                            evtReply?.Invoke(grd, null);
                            break;

                        case "replydraft":
                            //Creating draft grid
                            evtDraft?.Invoke(grd, null);
                            break;

                        // An empty or unrecognised name leaves the grid empty.
                        default:
                            break;
                    }
                }
                else
                {
                    //Clear the grid content
                    grd.Children.Clear();
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A reply is offered only for incoming ("in") messages in the live message type and where
        /// HasMessageReplyPermission allows it.
        /// </summary>
        private void ReplyTb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {  
                TextBlock txt = sender as TextBlock;
                Grid grd = txt.Tag as Grid;
                NewMessageDetails1 obMsg = grd.Tag as NewMessageDetails1;

                // check if its incoming message and the application current page is inbox page 
                // In sent page, reply button need not display.
                // reply permission for each message has to be checked
                if (obMsg.io == "in" && messageListViewLogic.obMessageType == MessagesType.live && messageListViewLogic.HasMessageReplyPermission(obMsg))
                {
                    // Binding the content to show the cursor
                    obMsg.replytooltip = DialogueLibCommonStaticData.GetText("replytitle", "");
                    // replycursor is the gate read by Reply_MouseLeftButtonDown_1, so the
                    // permission is checked on enter and not again on click.
                    obMsg.replycursor = Cursors.Hand;
                    obMsg.replytextdecoration = System.Windows.TextDecorations.Underline;
                }
                else
                {
                    obMsg.replycursor = Cursors.Arrow;
                    obMsg.replytooltip = null;
                    obMsg.replytextdecoration = null;
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ReplyTb_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock txt = sender as TextBlock;
                Grid grd = txt.Tag as Grid;
                NewMessageDetails1 obMsg = grd.Tag as NewMessageDetails1;

                // replycursor is kept so the click gate still works after the pointer leaves.
                obMsg.replytooltip = null;
                obMsg.replytextdecoration = null;
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Toggles the reply panel only if the last mouse enter set the hand cursor.
        /// </summary>
        private void Reply_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock txt = sender as TextBlock;
                Grid grd = txt.Tag as Grid;
                NewMessageDetails1 obMsg = grd.Tag as NewMessageDetails1;

                // Check if cursor is hand
                if (obMsg.replycursor == Cursors.Hand)
                    HandleReply(obMsg, grd);
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void HandleReply(NewMessageDetails1 obMsg, Grid ActionGrid)
        {
            // Same toggle as HandleAction, for the "reply" panel. evtReply is raised here only
            // when the grid is already shown; otherwise it comes from ActionGrid_IsVisibleChanged.
            try {
                // Check if action has to show
                if (obMsg.blActionVisiblity)
                {
                    // check if action name is reply
                    if (obMsg.actionname == "reply")
                    {
                        evtHideReply?.Invoke(ActionGrid, null);

                        // Change the value of the action name in obgrid
                        obMsg.actionname = "";

                        // Change the boolean for blActionVisiblity in obgrid
                        obMsg.blActionVisiblity = false;
                    }
                    else
                    {

                        // check if actionname is actionmenu
                        if (obMsg.actionname == "actionmenu")
                        {
                            // Hide action menu
                            evtHideAction.Invoke(ActionGrid, EventArgs.Empty);
                        }
                        else
                        {
                            // hide reply menu
                            evtHideReply?.Invoke(ActionGrid, EventArgs.Empty);
                        }

                        // Change the value of the action name in obgrid
                        obMsg.actionname = "reply";
                        // The grid is already visible, so no IsVisibleChanged follows; the reply
                        // panel must be raised here.
                        evtReply?.Invoke(ActionGrid, null);
                    }
                }
                else
                {
                    // Hide action menu
                    evtHideAction.Invoke(ActionGrid, null);

                    // hide reply menu
                    evtHideReply?.Invoke(ActionGrid, null);

                    // Change the value of the action name in obgrid
                    obMsg.actionname = "reply";

                    // Change the boolean for blActionVisiblity in obgrid
                    obMsg.blActionVisiblity = true;
                }
            }
            catch (Exception)
            {
                // Rethrown to Reply_MouseLeftButtonDown_1, which logs it.
                throw;
            }
        }

        /// <summary>
        /// Acts only when the box holds a copyable image. If the selection covers the whole
        /// document, the plain message text obMsg.tx replaces the clipboard and the built-in copy
        /// is cancelled. A partial selection is handed to Formatting.CopyTextCommand. Without an
        /// image nothing is done here, and the normal copy runs.
        /// </summary>
        private void MessageTxt_Copying(object sender, DataObjectCopyingEventArgs e)
        {
            // The whole-document range ends with an extra line break, so a selection two
            // characters shorter also counts as everything. Example: content "Hi\r\n" has length
            // 4, so selections of length 4 or 2 both copy the whole message.
            try
            {
                //Gating the sender
                BindableRichTextBox tbMessageRchTextbox = (BindableRichTextBox)sender;
                //Gating the parent grid
                Grid grd = tbMessageRchTextbox.Tag as Grid; 
                //Gating the obmsg
                NewMessageDetails1 obMsg = grd.Tag as NewMessageDetails1;
                //to chck image is there in the rich text box
                bool blCopyImageOrText = Formatting.Instance().ContainsCopyImage(tbMessageRchTextbox);
                //Check if copyimage or text is exist
                if (blCopyImageOrText)
                {
                    //check if blCopyImageOrText is true
                    //as we are using the bindable copying, when it copy the image in rich text box, copy event gets called.
                    //as the image belongs to InlineUIContainer, it could not able to get under GetTextRange selection.IsEmpty status.
                    //becaz of that i am doing contain copy, and and setting text got copy text.

                    //Abount the finding the text lenght is match with the rich text box lenght. Reson being richtext is getting empty line at hte end.

                    //Gatting textrange of the rich text box
                    TextRange tr = new TextRange(tbMessageRchTextbox.Document.ContentStart, tbMessageRchTextbox.Document.ContentEnd);
                    //Getting the length
                    int intContentLength = tr.Text.Length;
                    //gatting the selectedlenght
                    int intSelectedContentLength = tbMessageRchTextbox.Selection.Text.Length;
                    //checking if length is same or lenght - 2 
                    if (intContentLength == intSelectedContentLength || (intContentLength - 2) == intSelectedContentLength)
                    {
                        //removing the current copied text in clipboard
                        Clipboard.Clear();
                        //setting the text which got copied.
                        Clipboard.SetText(obMsg.tx);

                        //Cancel to copy the text
                        e.CancelCommand();

                        //to stop the standard copy paste event to work
                        e.Handled = true;
                    }
                    else
                    {
                        //copying the selected part
                        Formatting.Instance().CopyTextCommand(sender, e);
                    }
                }

            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Menu items are matched by the header text "Add Task", so changing that header in the
            // markup stops this toggle. strActions is tested by substring, so any action string
            // containing "addtask" shows the item.
            try
            {
                //Casing the object
                ContextMenu conmenu = sender as ContextMenu;

                //Iterasting thru all the items
                foreach (object context in conmenu.Items)
                {
                    //Casting the object
                    MenuItem menuContext = context as MenuItem;
                    // checkign the header is addtask
                    if (menuContext.Header.ToString() == "Add Task")
                    {
                        //Checking if action contains text
                        if (messageListViewLogic.strActions.Contains("addtask"))
                        {
                            menuContext.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            menuContext.Visibility = Visibility.Collapsed;
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddTaskMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //casting the menu item
                MenuItem obMenuItem = sender as MenuItem;
                //gatting the parent context menu
                ContextMenu cntxtMnuItem = obMenuItem.Parent as ContextMenu;
                //getting the obmsg from the context menu
                NewMessageDetails1 obMsg = obMenuItem.Tag as NewMessageDetails1;
                //Gating the richtextbox
                RichTextBox rchTextBox = cntxtMnuItem.PlacementTarget as RichTextBox;

                int intStart = -1, intEnd = -1;

                // Only the line breaks in this text matter: from the document start up to the
                // selection start.
                string strStartIndex = new TextRange(rchTextBox.Document.ContentStart, rchTextBox.Selection.Start).Text;

                // "\r\n" is listed before "\r" and "\n", so a CRLF pair counts as one line break
                // and not two. StringSplitOptions.None keeps empty pieces, so blank lines are
                // counted as well.
                string[] strStarrySplit = strStartIndex.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

                // The piece count is the 1-based line on which the selection starts. A selection
                // on the first line gives 1; one that starts after two line breaks gives 3.
                intStart = strStarrySplit.Length;

                string strSelectedText = new TextRange(rchTextBox.Selection.Start, rchTextBox.Selection.End).Text;

                string[] strSelectedArry = strSelectedText.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

                intEnd = strSelectedArry.Length;

                // A selection inside one line splits into a single piece, so it counts as 0 extra
                // lines and the end line equals the start line.
                if (intEnd == 1)
                {
                    intEnd--;
                }

                intEnd = strStarrySplit.Length + intEnd;

                // The handlers of evtAddTask read the keys "message", "text", "start" and "end",
                // so renaming any key breaks them. The dictionary itself is sent as the event
                // sender, and the args are null.
                Dictionary<string, object> dicTaskInfo = new Dictionary<string, object>();
                dicTaskInfo.Add("message", obMsg);
                dicTaskInfo.Add("text", strSelectedText);
                dicTaskInfo.Add("start", intStart);
                dicTaskInfo.Add("end", intEnd);



                //Check if event is registered or not
                evtAddTask?.Invoke(dicTaskInfo, null);
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The original ScrollChangedEventArgs are forwarded unchanged, with the ScrollViewer as
        /// the sender.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                // Invoking event
                evtScrollChange?.Invoke(sender, e);                
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Trigger when the partner view is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // The ScrollViewer is the sender, so handlers can keep a reference to it. The args are
            // null.
            try
            {
                // Invoking event
                evtUPdateScroll?.Invoke(sender, null);
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void FileViewerGrid_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// strCancelTag "Download" selects the download field. Any other tag, including null, is
        /// treated as an upload. Nothing is set when obWSA is null.
        /// </summary>
        private void Image_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //Cheicking the object is image and not null
                if (sender != null && sender is Image)
                {
                    //Casting the object
                    Image objgrid = sender as Image;
                    //Checking the tag for message and not null
                    if (objgrid.Tag != null && objgrid.Tag is NewMessageDetails1)
                    {
                        //Casting the object
                        NewMessageDetails1 objDt = objgrid.Tag as NewMessageDetails1;
                        //Checking if the cancel tag is download or not
                        if (objDt.strCancelTag == "Download")
                        {
                            if (objDt.obWSA != null)
                            {
                                //Stopping the download
                                objDt.obWSA.intStopDownload = 0;
                            }
                        }
                        else
                        {
                            //User if trying to cancel upload
                            if (objDt.obWSA != null)
                            {
                                //Stop the upload
                                objDt.obWSA.intStopUpload = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is either an Image or a TextBlock, and each carries the message itself in Tag
        /// rather than a grid. lstView.Tag is expected to hold the OpenFileLogic.
        /// </summary>
        private void Image_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //Checking if the sender is image
                NewMessageDetails1 obMsg = sender is Image ? ((Image)sender).Tag as NewMessageDetails1 : ((TextBlock)sender).Tag as NewMessageDetails1;
                //Gatting the file viewer logic
                OpenFileLogic obFileLogic = lstView.Tag as OpenFileLogic;
                //Check if we have message attachment
                if (obMsg.intMsgStatus != 2)
                {
                    // Only status-2 messages carry an attachment, so any other status ignores the
                    // click.
                    return;
                }
                //Checking if user is trying to open the file
                if (obMsg.blViewFile == false)
                {
                    //reset the file viewer
                    obFileLogic.ResetFileViewer(obMsg);
                    //Check if event got registered to handle the file download
                    if (evtDownloadViewAttachMent != null)
                    {
                        //Download the attachment
                        evtDownloadViewAttachMent.Invoke(obMsg, null);
                    }


                }
                else
                {
                    //reset the file viewer
                    obFileLogic.ResetFileViewer(obMsg);
                    // With the file already shown, the click resets the viewer and clears
                    // blViewFile instead of raising the download again.
                    obMsg.blViewFile = false;
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A viewer is built only while the grid is visible, the message has fl "Yes" and
        /// blViewFile is set. ClearGrid runs first so that an earlier viewer is removed before the
        /// new one opens. A hidden grid is always emptied.
        /// </summary>
        private void Grid_IsVisibleChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                //Gatting the sender
                Grid gdgrid = sender as Grid;
                //Check if the grid is not null
                if (gdgrid != null)
                {
                    //Gating the obOpenFileLogic
                    OpenFileLogic obFileLogic = lstView.Tag as OpenFileLogic;
                    //Gating the message
                    NewMessageDetails1 obMsg = gdgrid.Tag as NewMessageDetails1;
                    //Check if grid is visible
                    if (gdgrid.IsVisible)
                    {
                        //Check if message is not null
                        if (obMsg != null)
                        {
                            //Checking if obFileLogic is not null
                            if (obFileLogic != null)
                            {
                                //Checking if we have file type and and user requested to open the file
                                if (obMsg.fl == "Yes" && obMsg.blViewFile)
                                {
                                    //clear grid
                                    obFileLogic.ClearGrid(gdgrid);
                                    //Create new File
                                    obFileLogic.OpenFile(obMsg, gdgrid, 500);
                                }
                                else
                                {
                                    // When the file is not requested, the viewer state on the
                                    // message is reset as well as the grid being cleared.
                                    obFileLogic.ResetFileViewer(obMsg);
                                    //clear grid
                                    obFileLogic.ClearGrid(gdgrid);
                                }
                            }
                        }
                    }
                    else
                    {
                        //clear grid
                        obFileLogic.ClearGrid(gdgrid);
                    }
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Tag is cast directly, so a Tag that is not a NewMessageDetails1 throws here and is only
        /// logged.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //Getting the message from the text block
                NewMessageDetails1 obMsg = (NewMessageDetails1)((TextBlock)sender).Tag;
                //Check if we have message attachment
                if (obMsg.intMsgStatus != 2)
                {
                    // Same status-2 attachment gate as the image click. The message, not the
                    // TextBlock, is the event sender.
                    return;
                }
                //Check if event got registered to handle the file download
                if (evtDownloadViewAttachMent != null)
                {
                    //Download the attachment
                    evtDownloadViewAttachMent.Invoke(obMsg, null);
                }
            }
            catch (Exception ex)
            {
                // Display the error message
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void FooterGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ActionGrid_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
