/*
 * A WPF user control shows a bound list of JiveMessageDetails rows and turns clicks, hovers,
 * copies and visibility changes on each row into public events that a host handles. Most handlers
 * find their message through a chain of Tags: the sender's Tag is a row Grid, and that Grid's Tag
 * is the message. The message objects hold shared UI state. actionname and blActionVisiblity
 * record which inline panel (action menu, reply or draft) is open, and the action and reply cursor
 * fields decide whether a later click does anything. The host calls DisplayVisualList before
 * anything else. Attachment viewing also needs lstView.Tag to hold an OpenFileLogic.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace JiveLib
{
    /// <summary>
    /// Interaction logic for MessageListView.xaml
    /// </summary>
    public partial class MessageListView : UserControl
    {
        /// <summary>
        /// Raised with the header Grid as sender and null args, only for header grids that are
        /// visible when they load.
        /// </summary>
        public event EventHandler evtLoadHeader;

        /// <summary>
        /// Raised with the row's action Grid as sender, from a toggle handler that is switching to
        /// the action menu or from ActionGrid_IsVisibleChanged.
        /// </summary>
        public event EventHandler evtShowAction;

        public event EventHandler evtHideAction;

        /// <summary>
        /// The sender is the clicked text string itself, not the TextBlock, so subscribers must
        /// cast sender to string.
        /// </summary>
        public event EventHandler evtOpenURL;

        /// <summary>
        /// Raised for every reply variant ("reply", "replyuse", "replysend") when the action grid
        /// turns visible, and directly when switching an open panel to reply.
        /// </summary>
        public event EventHandler evtReply;

        public event EventHandler evtHideReply;

        public event EventHandler evtShowProfile;

        public event EventHandler evtUPdateScroll;

        /// <summary>
        /// Raised for "replydraft" when the action grid turns visible, and directly when an open
        /// panel is switched to the draft.
        /// </summary>
        public event EventHandler evtDraft;

        /// <summary>
        /// The sender is a Dictionary&lt;string, object&gt; with keys "message", "text", "start"
        /// and "end", built by AddTaskMenuItem_Click; the EventArgs are null.
        /// </summary>
        public event EventHandler evtAddTask;

        /// <summary>
        /// Passes the inner ScrollViewer's ScrollChanged through unchanged, with the ScrollViewer
        /// as sender.
        /// </summary>
        public event EventHandler<ScrollChangedEventArgs> evtScrollChange;

        /// <summary>
        /// The int tells callers where the request came from. 0 means an attachment image click
        /// with the image's Tag as sender. 1 means ViewDownloadFile needs the file downloaded
        /// before it can be shown, with the message as sender.
        /// </summary>
        public event EventHandler<int> evtDownloadViewAttachMent;

        /// <summary>
        /// Assigned in ScrollViewer_Loaded, so it stays null until the list's ScrollViewer has
        /// loaded.
        /// </summary>
        public ScrollViewer MsgScrol;

        /// <summary>
        /// Gates every action-menu path: while it is empty, hover, right-click and the
        /// empty-selection context menu offer no action. The Add Task menu item appears only when
        /// it contains "addtask".
        /// </summary>
        private string strActions = "";

        /// <summary>
        /// Fetched once from the shared singleton in the constructor.
        /// </summary>
        JiveLibCommonFunction obCommonFun;

        public MessageListView()
        {
            // Must run before the DataContext line, because lstView exists only after the XAML has
            // been built.
            InitializeComponent();

            obCommonFun = JiveLibCommonFunction.GetInstance();

            // Bindings inside the list resolve against the shared style library, so row brushes
            // and styles come from that one instance.
            this.lstView.DataContext = DialogueUILib.StyleLibrary.Instance();
        }

        #region lstview

        /// <summary>
        /// Assigning ItemsSource is all the work here. Because the source is an
        /// ObservableCollection, later adds and removes show up without another call.
        /// </summary>
        public void DisplayVisualList(ObservableCollection<JiveMessageDetails> obcMessageDt)
        {
            try
            {
                lstView.ItemsSource = obcMessageDt ;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void FilterListView()
        {
            try
            {
                // Refreshing the default collection view re-runs whatever filter and sort are set
                // on that view. With no source assigned it does nothing.
                if (lstView.ItemsSource != null)
                    System.Windows.Data.CollectionViewSource.GetDefaultView(lstView.ItemsSource).Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Temp Lib's Event Start from here

        private void NewSelectableTextBlock_evtNotes(object sender, EventArgs e)
        {

        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region  For Profile View

        /// <summary>
        /// Grid Load Event for Profile
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HeaderGrid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A hard cast, so a non-Grid sender throws and is only logged by the catch below.
                Grid HeaderGrid = (Grid)sender;
                // Collapsed headers are skipped, so the host fills only headers the user can see.
                if (HeaderGrid.Visibility == Visibility.Visible)
                {
                    this.evtLoadHeader?.Invoke(HeaderGrid, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Profile View Mouse enter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The image's Tag is the row Grid, and that Grid's Tag is the message. Both type
                // checks must pass before the cursor changes.
                Image Profile = sender as Image;
                if (Profile.Tag != null && Profile.Tag is Grid)
                {
                    Grid obTagGrid = Profile.Tag as Grid;
                    if (obTagGrid.Tag != null && obTagGrid.Tag is JiveMessageDetails)
                    {
                        JiveMessageDetails obNewMsg = obTagGrid.Tag as JiveMessageDetails;
                        // The hand cursor matches exactly the two cases Image_MouseLeftButtonDown
                        // acts on: a profile view, or status 0, which that handler treats as a
                        // draft.
                        if (obNewMsg.isProfileView || obNewMsg.intMsgStatus == 0)
                        {
                            Profile.Cursor = Cursors.Hand;
                        }
                        else
                            Profile.Cursor = Cursors.Arrow;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Profile View Mouse Event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image Profile = sender as Image;
                if (Profile.Tag != null && Profile.Tag is Grid)
                {
                    Grid obTagGrid = Profile.Tag as Grid;
                    if (obTagGrid.Tag != null && obTagGrid.Tag is JiveMessageDetails)
                    {
                        JiveMessageDetails obNewMsg = obTagGrid.Tag as JiveMessageDetails;
                        // Profile view wins over the draft path. A message with isProfileView true
                        // and status 0 opens the profile and never the draft.
                        if (obNewMsg.isProfileView)
                        {
                            this.evtShowProfile?.Invoke(Profile, null);
                        }
                        else if (obNewMsg.intMsgStatus == 0)
                        {
                            this.HandleDraft(obNewMsg, obTagGrid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// A three-way toggle on the row's action panel. If the panel is closed, both panels are
        /// hidden, actionname becomes "replydraft" and the panel is marked open. evtDraft is not
        /// raised here; ActionGrid_IsVisibleChanged raises it when the grid turns visible with that
        /// name. If the panel is open on the draft, it closes and actionname is cleared. If it is
        /// open on something else, that panel is hidden, the name switches to "replydraft" and
        /// evtDraft is raised directly while the grid stays open.
        /// </summary>
        private void HandleDraft(JiveMessageDetails obMsg, Grid ActionGrid)
        {
            try
            {
                if (obMsg.blActionVisiblity)
                {
                    if (obMsg.actionname == "replydraft")
                    {
                        this.evtHideReply?.Invoke(ActionGrid, null);
                        obMsg.actionname = "";
                        obMsg.blActionVisiblity = false;
                    }
                    else
                    {
                        // Only the panel that is currently showing is hidden before the draft is
                        // requested.
                        if (obMsg.actionname == "actionmenu")
                        {
                            this.evtHideAction(ActionGrid, EventArgs.Empty);
                        }
                        else
                        {
                            this.evtHideReply?.Invoke(ActionGrid, EventArgs.Empty);
                        }
                        obMsg.actionname = "replydraft";
                        this.evtDraft?.Invoke(ActionGrid, null);
                    }
                }
                else
                {
                    // In the closed state both hide events are sent, clearing any leftover content
                    // before the panel opens.
                    this.evtHideAction(ActionGrid, null);
                    this.evtHideReply?.Invoke(ActionGrid, null);
                    obMsg.actionname = "replydraft";
                    obMsg.blActionVisiblity = true;

                }
            }
            catch
            {
                // Rethrows unchanged, so failures reach the calling mouse handler's catch, which
                // logs them.
                throw;
            }
        }
        /// <summary>
        /// For  Change Color for  Circular Progress Bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CircularProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each of the nine segments C0 to C8 gets the app's main brush, so the spinner
                // follows the shared style library rather than its own default colour.
                CircularProgressBar objCpb = (CircularProgressBar)sender;
                DialogueUILib.StyleLibrary style_lib = DialogueUILib.StyleLibrary.Instance();
                objCpb.C0.Fill = style_lib.scbAppMainColor;
                objCpb.C1.Fill = style_lib.scbAppMainColor;
                objCpb.C2.Fill = style_lib.scbAppMainColor;
                objCpb.C3.Fill = style_lib.scbAppMainColor;
                objCpb.C4.Fill = style_lib.scbAppMainColor;
                objCpb.C5.Fill = style_lib.scbAppMainColor;
                objCpb.C6.Fill = style_lib.scbAppMainColor;
                objCpb.C7.Fill = style_lib.scbAppMainColor;
                objCpb.C8.Fill = style_lib.scbAppMainColor;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Control Visible And Hide
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                Grid objGrid = (Grid)sender;
                // The first child is assumed to be the CircularProgressBar. Any other first child
                // makes the cast throw, and the exception is logged.
                if (objGrid.Children.Count > 0)
                {
                    // The spinner follows its container, so it is shown only while the grid is
                    // visible.
                    if (objGrid.Visibility == Visibility.Visible)
                    {
                        ((CircularProgressBar)objGrid.Children[0]).Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        ((CircularProgressBar)objGrid.Children[0]).Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        private void CommunityDt_MouseEnter_1(object sender, MouseEventArgs e)
        {
            try
            {
                // Always shows a hand cursor over this text, whatever its content.
                TextBlock obTb = (TextBlock)sender;
                obTb.Cursor = Cursors.Hand;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void CommunityDt_MouseLeftButtonDown_3(object sender, MouseButtonEventArgs e)
        {

        }

        private void URLOpen_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock obCommDate = (TextBlock)sender;

                // Empty text or a missing subscriber means no event is raised.
                if (obCommDate.Text.Length > 0 && this.evtOpenURL != null)
                {
                    this.evtOpenURL(obCommDate.Text, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Action Mouse Event
        /// <summary>
        /// Dt Cursor, Cursor Actions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateTimeTb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Here `as` is used without null checks, so a missing Tag chain throws and is only
                // logged.
                TextBlock obCommDate = sender as TextBlock;
                Grid obPClik = obCommDate.Tag as Grid;
                JiveMessageDetails obMsg = obPClik.Tag as JiveMessageDetails;
                if (obMsg != null)
                {
                    // && binds tighter than ||, so this is true when the status is not 1, or when
                    // the status is 1 and the message has no parent and no children. For example,
                    // status 1 with a non-empty strParentMessage gives false, while status 2 gives
                    // true whatever its parent or children.
                    bool allowAction = obMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obMsg.strParentMessage) && (obMsg.lstChildMessages == null || obMsg.lstChildMessages.Count == 0) || obMsg.intMsgStatus != 1;
                    if (!string.IsNullOrEmpty(strActions) && allowAction)
                    {
                        // The hover result is stored on the message.
                        // DateTimeTb_MouseLeftButtonDown later reads actioncursor to decide
                        // whether the click counts.
                        obMsg.actiontooltip = "Action";
                        obMsg.actioncursor = Cursors.Hand;
                        obMsg.actiontextdecoration = TextDecorations.Underline;
                    }
                    else
                    {
                        // Clearing tooltip and decoration and restoring the arrow cursor also
                        // stops the click handler from acting.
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
        /// <summary>
        /// Dt Cursor When Leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateTimeTb_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock obCommDate = (TextBlock)sender;
                Grid obPClik = obCommDate.Tag as Grid;
                JiveMessageDetails obMsg = obPClik.Tag as JiveMessageDetails;
                // Only the tooltip and underline are cleared. actioncursor keeps its hover value,
                // so the click check still sees the last hover decision.
                obMsg.actiontooltip = null;
                obMsg.actiontextdecoration = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Handle Action Text Click Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateTimeTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock obCommDate = sender as TextBlock;
                Grid obPClik = obCommDate.Tag as Grid;
                JiveMessageDetails obNewMsg = obPClik.Tag as JiveMessageDetails;
                // The click is honoured only if the last hover set the hand cursor, which applies
                // the same strActions and allowAction rule without repeating it.
                if (obNewMsg.actioncursor == Cursors.Hand)
                    this.HandleAction(obNewMsg, obPClik);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The same toggle as HandleDraft, keyed on "actionmenu". From closed, both panels are
        /// hidden and the panel opens with actionname "actionmenu". From open on the menu, it
        /// closes and the name is cleared. From open on another panel, the reply panel is hidden,
        /// the name switches, and evtShowAction is raised directly.
        /// </summary>
        private void HandleAction(JiveMessageDetails obMsg, Grid ActionGrid)
        {
            try
            {
                if (obMsg.blActionVisiblity)
                {
                    if (obMsg.actionname == "actionmenu")
                    {
                        this.evtHideAction?.Invoke(ActionGrid, null);
                        obMsg.actionname = "";
                        obMsg.blActionVisiblity = false;
                    }
                    else
                    {
                        this.evtHideReply?.Invoke(ActionGrid, EventArgs.Empty);
                        obMsg.actionname = "actionmenu";
                        this.evtShowAction?.Invoke(ActionGrid, null);
                    }
                }
                else
                {
                    this.evtHideReply?.Invoke(ActionGrid, null);
                    this.evtHideAction?.Invoke(ActionGrid, null);
                    obMsg.actionname = "actionmenu";
                    obMsg.blActionVisiblity = true;
                }
            }
            catch
            {
                throw;
            }
        }

        private void MessageTxt_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                RichTextBox obCommDate = sender as RichTextBox;
                // With no text selected, the normal context menu is suppressed and the right-click
                // toggles the action panel instead. With a selection, the menu opens as usual,
                // which is how Add Task is reached.
                if (obCommDate.Selection.Text.Length == 0)
                {
                    e.Handled = true;
                    Grid obPClik = obCommDate.Tag as Grid;
                    JiveMessageDetails obNewMsg = obPClik.Tag as JiveMessageDetails;
                    // The same allowAction rule as in DateTimeTb_MouseEnter, checked here directly
                    // because no hover step sets a cursor first.
                    bool allowAction = obNewMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obNewMsg.strParentMessage) && (obNewMsg.lstChildMessages == null || obNewMsg.lstChildMessages.Count == 0) || obNewMsg.intMsgStatus != 1;
                    if (!string.IsNullOrEmpty(strActions) && allowAction)
                        HandleAction(obNewMsg, obPClik);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Right Click and Right Click Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Border _br = sender as Border;
                Grid ParentGrid = _br.Tag as Grid;
                JiveMessageDetails obNewMsg = ParentGrid.Tag as JiveMessageDetails;
                // Right-clicking the row border toggles the action panel under the same strActions
                // and allowAction rule. Here the border's Tag is the row Grid.
                bool allowAction = obNewMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obNewMsg.strParentMessage) && (obNewMsg.lstChildMessages == null || obNewMsg.lstChildMessages.Count == 0) || obNewMsg.intMsgStatus != 1;

                if (!string.IsNullOrEmpty(strActions) && allowAction)
                    HandleAction(obNewMsg, ParentGrid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Load Action and Reply Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ActionGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                Grid ActionGrid = sender as Grid;
                // This grid carries the message directly in its own Tag, unlike the handlers above
                // that go through a parent Grid.
                if (ActionGrid.Tag != null && ActionGrid.Tag is JiveMessageDetails)
                {
                    JiveMessageDetails obNewMsg = ActionGrid.Tag as JiveMessageDetails;
                    if (ActionGrid.Visibility == Visibility.Visible)
                    {
                        // Picks the panel named by actionname when the grid appears. All three
                        // reply variants share evtReply, and an empty or unknown name raises
                        // nothing.
                        switch (obNewMsg.actionname)
                        {
                            case "actionmenu":
                                this.evtShowAction?.Invoke(ActionGrid, null);
                                break;
                            case "reply":
                                this.evtReply?.Invoke(ActionGrid, null);
                                break;
                            case "replyuse":
                                this.evtReply?.Invoke(ActionGrid, null);
                                break;
                            case "replysend":
                                this.evtReply?.Invoke(ActionGrid, null);
                                break;
                            case "replydraft":
                                this.evtDraft?.Invoke(ActionGrid, null);
                                break;
                        }
                    }
                    else
                    {
                        // Emptying a hidden grid means its panel is rebuilt by the matching event
                        // the next time it becomes visible.
                        ActionGrid.Children.Clear();
                    }
                }
                else
                {
                    // A grid with no message in its Tag is emptied too, so it never shows content
                    // left over from another row.
                    ActionGrid.Children.Clear();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Reply Event
        /// <summary>
        /// Mouse Enter, leave For Reply
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReplyTb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock obCommDate = sender as TextBlock;
                Grid obPClik = obCommDate.Tag as Grid;
                JiveMessageDetails obNewMsg = obPClik.Tag as JiveMessageDetails;
                // Reply is offered only on incoming messages, those whose io is "in". Any other
                // value gets the arrow cursor and no tooltip.
                if (obNewMsg.io == "in")
                {
                    obNewMsg.replytooltip = "Reply";
                    obNewMsg.replycursor = Cursors.Hand;
                    obNewMsg.replytextdecoration = TextDecorations.Underline;
                }
                else
                {
                    obNewMsg.replycursor = Cursors.Arrow;
                    obNewMsg.replytooltip = null;
                    obNewMsg.replytextdecoration = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Mouse Leave For Reply
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReplyTb_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock obCommDate = sender as TextBlock;
                Grid obPClik = obCommDate.Tag as Grid;
                JiveMessageDetails obNewMsg = obPClik.Tag as JiveMessageDetails;
                // As with the action text, replycursor is left unchanged so the click handler can
                // still read the hover decision.
                obNewMsg.replytooltip = null;
                obNewMsg.replytextdecoration = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }
        /// <summary>
        /// Reply Text Click For Reply Function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Reply_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock obCommDate = sender as TextBlock;
                Grid obPClik = obCommDate.Tag as Grid;
                JiveMessageDetails obNewMsg = obPClik.Tag as JiveMessageDetails;
                // The click is acted on only when the last hover allowed a reply, that is for
                // incoming messages.
                if (obNewMsg.replycursor == Cursors.Hand)
                    this.HandleReply(obNewMsg, obPClik);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The same toggle pattern keyed on "reply". An open panel showing "replyuse" or
        /// "replysend" does not count as "reply": a click hides it, sets actionname to "reply" and
        /// raises evtReply again instead of closing.
        /// </summary>
        private void HandleReply(JiveMessageDetails obMsg, Grid ActionGrid)
        {
            try
            {
                if (obMsg.blActionVisiblity)
                {
                    if (obMsg.actionname == "reply")
                    {
                        this.evtHideReply?.Invoke(ActionGrid, null);
                        obMsg.actionname = "";
                        obMsg.blActionVisiblity = false;
                    }
                    else
                    {
                        if (obMsg.actionname == "actionmenu")
                        {
                            this.evtHideAction(ActionGrid, EventArgs.Empty);
                        }
                        else
                        {
                            this.evtHideReply?.Invoke(ActionGrid, EventArgs.Empty);
                        }
                        obMsg.actionname = "reply";
                        this.evtReply?.Invoke(ActionGrid, null);
                    }
                }
                else
                {
                    this.evtHideAction(ActionGrid, null);
                    this.evtHideReply?.Invoke(ActionGrid, null);
                    obMsg.actionname = "reply";
                    obMsg.blActionVisiblity = true;
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Copy

        private void MessageTxt_Copying(object sender, DataObjectCopyingEventArgs e)
        {
            try
            {
                BindableRichTextBox rtbSender = (BindableRichTextBox)sender;
                Grid obPClik = rtbSender.Tag as Grid;
                JiveMessageDetails obNewMsg = obPClik.Tag as JiveMessageDetails;

                #region Copy Image

                // Special handling applies only when the rich text contains images. Without them
                // the handler leaves the default copy alone.
                bool haveImages = Formatting.Instance().ContainsCopyImage((BindableRichTextBox)sender);

                if (haveImages)
                {
                    TextRange obTrDoc = new TextRange(rtbSender.Document.ContentStart, rtbSender.Document.ContentEnd);
                    // The full-document text is compared with the selection length to find a
                    // select-all copy. The allowance of two characters covers the line break a
                    // whole-document TextRange can end with: a 12-character document text matches
                    // a selection of 12 or 10.
                    int intslength = obTrDoc.Text.Length;

                    int intSecLength = rtbSender.Selection.Text.Length;

                    // On a full copy, the clipboard gets the message's tx text instead of the
                    // rendered content, and the built-in copy is cancelled.
                    if (intslength == intSecLength || (intslength - 2) == intSecLength)
                    {
                        // Clear the current Clipboard.
                        Clipboard.Clear();
                        // Set the message text as the Clipboard data.
                        Clipboard.SetText(obNewMsg.tx);
                        // Cancel the copy.
                        e.CancelCommand();
                        // Mark the event as handled, so TextBox's native Copy/Paste functionality is not executed.
                        e.Handled = true;
                    }
                    else
                    {
                        // A partial selection that includes images is passed to Formatting's copy
                        // command to build the clipboard content.
                        Formatting.Instance().CopyTextCommand(sender, e);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region Context Menu

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                ContextMenu MesContxt = sender as ContextMenu;
                // Menu items are matched by header text, so the "Add Task" item is found only
                // while its header is exactly that string.
                foreach (object obj in MesContxt.Items)
                {
                    MenuItem obMg = obj as MenuItem;
                    if (obMg.Header.ToString() == "Add Task")
                    {
                        // Add Task is shown only when strActions contains "addtask". Every other
                        // item keeps its own visibility.
                        if (strActions.Contains("addtask")) obMg.Visibility = Visibility.Visible;
                        else obMg.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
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
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddTaskMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menu = sender as MenuItem;
                ContextMenu context = menu.Parent as ContextMenu;
                // The menu item's Tag must hold the message, and the context menu's
                // PlacementTarget must be the RichTextBox the selection comes from.
                JiveMessageDetails obMsg = menu.Tag as JiveMessageDetails;
                RichTextBox rtbSender = context.PlacementTarget as RichTextBox;
                int start = -1, end = -1;
                string scpStart = new TextRange(rtbSender.Document.ContentStart, rtbSender.Selection.Start).Text;
                // start counts the line segments before the selection. For example, two line
                // breaks before it give 3, so start is the 1-based line where the selection
                // begins.
                string[] wordStart = scpStart.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                start = wordStart.Length;

                string scpPos = new TextRange(rtbSender.Selection.Start, rtbSender.Selection.End).Text;
                // end first counts the line segments inside the selection. A single-line selection
                // gives 1, which the next step turns into 0.
                string[] wordEnd = scpPos.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                end = wordEnd.Length;

                if (end == 1) end--;
                // For example, with start 3: a one-line selection gives end 0 + 3 = 3, and a
                // selection containing one line break gives 2 + 3 = 5.
                end += start;

                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("message", obMsg);
                dict.Add("text", new TextRange(rtbSender.Selection.Start, rtbSender.Selection.End).Text);
                dict.Add("start", start);
                dict.Add("end", end);
                // The dictionary goes out as the event sender, with null EventArgs.
                this.evtAddTask?.Invoke(dict, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        #endregion

        #region Atachment

        private void Image_MouseLeftButtonDown_3(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image obImgSender = sender as Image;
                // Hands the image's Tag to the host unchanged, with 0 marking this as a direct
                // attachment-image request.
                this.evtDownloadViewAttachMent?.Invoke(obImgSender.Tag, 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                this.evtScrollChange?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Keeps the loaded ScrollViewer in the public MsgScrol field so the host can reach
                // it.
                MsgScrol = sender as ScrollViewer;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void FileViewerGrid_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Image_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender != null && sender is Image)
                {
                    Image obCMAttachImg = sender as Image;
                    // The image's own Tag is the message here, not a row Grid.
                    if (obCMAttachImg.Tag != null && obCMAttachImg.Tag is JiveMessageDetails)
                    {
                        {
                            JiveMessageDetails currentMessageDetails = obCMAttachImg.Tag as JiveMessageDetails;

                            // strCancelTag chooses the transfer: "Download" resets intStopDownload
                            // and any other value resets intStopUpload, both to 0. Nothing happens
                            // when obWSA is null.
                            if (currentMessageDetails.strCancelTag == "Download")
                            {
                                if (currentMessageDetails.obWSA != null)
                                {
                                    currentMessageDetails.obWSA.intStopDownload = 0;
                                }
                            }
                            else
                            {
                                if (currentMessageDetails.obWSA != null)
                                {
                                    currentMessageDetails.obWSA.intStopUpload = 0;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Image_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A non-Image sender throws on the cast, and the exception is logged.
                JiveMessageDetails currentMessageDetails = ((Image)sender).Tag as JiveMessageDetails;
                ViewDownloadFile(currentMessageDetails);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Toggles inline viewing of an attachment, only for messages with intMsgStatus 2. If it is
        /// not being viewed, the viewer is reset first. Then a downloaded file (intDownload
        /// non-zero, path set and file present) is marked for viewing; otherwise
        /// evtDownloadViewAttachMent is raised with 1 so the host downloads it. If it is being
        /// viewed, the viewer is reset and blViewFile is cleared. lstView.Tag must hold an
        /// OpenFileLogic, or the reset throws and is logged.
        /// </summary>
        private void ViewDownloadFile(JiveMessageDetails obMSg)
        {
            try
            {
                OpenFileLogic obFileLogic = lstView.Tag as OpenFileLogic;
                if (obMSg.intMsgStatus == 2)
                {
                    if (!obMSg.blViewFile)
                    {
                        obFileLogic.ResetFileViewer(obMSg);

                        if (obMSg.intMsgStatus == 2)
                        {
                            // All three conditions must hold. A recorded download whose file has
                            // since been removed also falls through to the download request.
                            if (obMSg.intDownload != 0 && !string.IsNullOrEmpty(obMSg.strFilePath) && System.IO.File.Exists(obMSg.strFilePath))
                                obMSg.blViewFile = true;
                            else
                            {
                                if (this.evtDownloadViewAttachMent != null)
                                {
                                    this.evtDownloadViewAttachMent(obMSg, 1);
                                }
                            }


                        }
                    }
                    else
                    {
                        // Setting blViewFile back to false makes the next call take the open path
                        // again.
                        obFileLogic.ResetFileViewer(obMSg);
                        obMSg.blViewFile = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Grid_IsVisibleChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                Grid obSender = sender as Grid;
                if (obSender != null)
                {
                    // The file viewer grid's Tag is the message, and the OpenFileLogic comes from
                    // the list's Tag as in ViewDownloadFile.
                    OpenFileLogic obFileLogic = lstView.Tag as OpenFileLogic;
                    JiveMessageDetails obMSg = obSender.Tag as JiveMessageDetails;

                    if (obSender.IsVisible)
                    {
                        if (obMSg != null)
                        {
                            if (obFileLogic != null)
                            {
                                // The file is opened only when fl is "Yes" and viewing has been
                                // turned on. The grid is cleared first, so content from a recycled
                                // row is not kept.
                                if (obMSg.fl == "Yes" && obMSg.blViewFile)
                                {
                                    obFileLogic.ClearGrid(obSender);
                                    obFileLogic.OpenFile(obMSg, obSender, 500);
                                }
                                else
                                {
                                    // Otherwise the viewer state is reset and the grid emptied, so
                                    // a grid that becomes visible shows no stale file.
                                    obFileLogic.ResetFileViewer(obMSg);
                                    obFileLogic.ClearGrid(obSender);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A hidden grid is always emptied. This branch does not check for a null
                        // OpenFileLogic, so a missing one throws and is logged.
                        obFileLogic.ClearGrid(obSender);
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A direct cast, so the TextBlock's Tag must be the message itself. Any other Tag
                // throws and is logged.
                JiveMessageDetails currentMessageDetails = (JiveMessageDetails)((TextBlock)sender).Tag;
                ViewDownloadFile(currentMessageDetails);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        #endregion    

        private void FooterGrid_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void ActionGrid_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
