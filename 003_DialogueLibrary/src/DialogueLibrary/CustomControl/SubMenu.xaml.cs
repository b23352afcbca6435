/*
 * Builds, entirely in code, a sub-menu control with two jobs. It lists the actions available for
 * one message, and for forwarding it lets the user pick a community, persons, groups or everyone,
 * plus an optional attachment; a note-picking mode shares the same space. The constructor creates
 * the DialogueLibCommonFunction helper, DesignSubMenu then creates every control and nests it
 * under BaseGrid, and DesignStyle styles them, so these three must run in that order.
 * CreateMessageAction fills the action list from the message's status, direction, type and a
 * permitted-actions string, and a clicked action leaves through evtAction as its id. The recipient
 * pickers toggle when their borders are clicked, share hide logic in HideAllVisualPanel, and
 * report state to the host through control Tags, the public file fields and events.
 */
using DialogueVisualList.UI;
using GalveLio;
using DialogueUILib;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueVisualList;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DialogueVisualPanel;
using System.Windows.Threading;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for SubMenu.xaml
    /// </summary>
    public partial class SubMenu : UserControl
    {
        /// <summary>
        /// Every control field here stays null until DesignSubMenu creates it. They are public
        /// fields, so code outside the class can reach and change these controls directly. If
        /// DesignSubMenu throws part way through, the controls it had not reached yet stay null,
        /// and later handlers touching them fail inside their own catch blocks.
        /// </summary>
        public StackPanel SubMenuStack;
        public StackPanel DeleteMsgStack;
        public StackPanel FwdStkPnl;
        public StackPanel WarningCancelStkPnl;
        public StackPanel NoteStack;
        public Border SubMenuBd;
        public Border SendPersonBd;
        public Border SendGroupBd;
        public Border SendComBd;
        public Border SelectPersonBd;
        public Border SelectGroupBd;
        public Grid MainGrid;
        public Grid DeleteMsgGrid;
        public Grid SubDeleteMsgGrid;
        public Grid ForwardPanelGrid;
        public Grid SendComGrid;
        public Grid SendPersonGrid;
        public Grid SendGroupGrid;
        public Grid SendEveryoneGrid;
        public Grid SendForwardGrid;
        public Grid AttachWarnGrid;
        public Grid DeleteAttachGrid;
        public Grid CommunityInnerGrd;
        public Grid SendPersonInnerGrid;
        public Grid SendGroupInnerGrd;
        public Image SendForwardImg;
        public Image CancelImg;
        public Image NoteSubmitImg;
        public Image NoteCancelImg;
        public Image CommunitiesImg;
        public Image PersonImg;
        public Image GroupImg;
        /// <summary>
        /// Horizontal row of recipient choices (community, person, group, everyone), placed in
        /// column 1 of the forward grid.
        /// </summary>
        public WrapPanel ReceipentWrapP;
        public TextBlock DeleteMsgTxt;
        public TextBlock YesTxt;
        public TextBlock NoTxt;
        public TextBlock WarningTxt;
        public TextBlock SendPersonTxt;
        public TextBlock SendGroupTxt;
        public TextBlock SendComTxt;
        public TextBlock NoSenderWarningTxt;
        public CheckBox SendEveryoneCb;
        /// <summary>
        /// Name entry for a new note; it sits in NoteStack and is read by whoever handles
        /// evtSelectedNote or evtSelectedNote1, because those events pass NoteStack as sender.
        /// </summary>
        public PlaceHolderTextBox NoteNameTxt;
        /// <summary>
        /// obVisualPanelList shows the per-message actions built by CreateMessageAction. The other
        /// three panels are the community, person and group pickers, which all share row 5 of
        /// ForwardPanelGrid, so at most one of them should be visible at a time.
        /// </summary>
        public DialogueVisualPanelList obVisualPanelList;
        public DialogueVisualPanelList obComVisualPanel;
        public DialogueVisualPanelList obPersonVisualPanel;
        public DialogueVisualPanelList obGroupVisualPanel;
        /// <summary>
        /// Note picker; its Tag ("Notes", "Notes1" or whatever DisplayNoteList was given) decides
        /// which note event the submit button and item selection raise.
        /// </summary>
        public DialogueVisualListUC obNoteVisualListUC;
        /// <summary>
        /// Only passed through to UpdateMemberlist when a community is picked.
        /// </summary>
        private bool isShowTopicContext;
        /// <summary>
        /// Created in the constructor before DesignSubMenu runs, because DesignSubMenu uses it to
        /// add grid rows and columns and to load images.
        /// </summary>
        private DialogueLibCommonFunction obCommonFun;

        /// <summary>
        /// Recipient sources. Display*List uses them to fill its picker the first time it opens,
        /// and lstPerson and lstGroup are also handed to UpdateMemberlist when a community is
        /// chosen. A click on the person, group or community border does nothing but hide the
        /// panels while the matching list is null or empty.
        /// </summary>
        public List<DialogueVisualPanelData> lstPerson = new List<DialogueVisualPanelData>();
        public List<DialogueVisualPanelData> lstGroup = new List<DialogueVisualPanelData>();
        public List<DialogueVisualPanelData> lstCom = new List<DialogueVisualPanelData>();
        /// <summary>
        /// Set from the constructor argument; it supplies lstComDetails, the member and group lists
        /// and the permission checks used in CreateMessageAction. A null value makes those paths
        /// throw into their catch blocks.
        /// </summary>
        private MessageLogic obMessageLogic = null;
        private StyleLibrary obSL = StyleLibrary.Instance();
        /// <summary>
        /// Full path and bare name of the chosen attachment, filled by the file dialog in
        /// WarningTxt_MouseLeftButtonDown and reset to empty by CancelImg_MouseLeftButtonDown;
        /// empty means no file is attached.
        /// </summary>
        public string strFilePath = "";
        public string strFileName = "";

        /// <summary>
        /// Size and unit arrays go to obCommonFun.AddRowCol in matching pairs of equal length, with
        /// 1 passed for column arrays and 0 for row arrays. MainGrid gets two columns and five
        /// rows: the action list sits in row 1, the delete confirmation in row 2, and the forward
        /// stack, note list and note name row all in row 3, where visibility decides which one
        /// shows.
        /// </summary>
        private double[] dbMainGridCol = new double[] { 10, 284 };
        private double[] dbMainGridColUnit = new double[] { 0, 1 };
        private double[] dbMainGridRow = new double[] { 0, 24, 30, 64, 10 };
        private double[] dbMainGridRowUnit = new double[] { 0, 4, 4, 4, 0 };

        /// <summary>
        /// The unit arrays created as new double[2] are all zeros, which is the default for a new
        /// double array.
        /// </summary>
        private double[] dbDeleteMsgGridRow = new double[] { 10, 20 };
        private double[] dbDeleteMsgGridRowUnit = new double[2];
        /// <summary>
        /// Six columns for the delete prompt: message text in column 0, Yes in column 2 and No in
        /// column 4, with columns 1 and 3 as 5-wide gaps.
        /// </summary>
        private double[] dbSubDeleteMsgGridCol = new double[] { 105, 5, 24, 5, 20, 10 };
        private double[] dbSubDeleteMsgGridColUnit = new double[] { 1, 0, 0, 0, 0, 1 };

        /// <summary>
        /// Eight rows for the forward panel; rows 1 to 3 have size 0. The recipient wrap panel
        /// takes row 0, the attachment line row 4, the three pickers stack in row 5, and the submit
        /// image row 6.
        /// </summary>
        private double[] dbForwardPanelGridRow = new double[] { 34, 0, 0, 0, 34, 34, 34, 34 };
        private double[] dbForwardPanelGridRowUnit = new double[] { 1, 0, 0, 0, 1, 1, 1, 1 };
        private double[] dbForwardPanelGridCol = new double[] { 10, 10 };
        private double[] dbForwardPanelGridColUnit = new double[] { 0, 3 };

        private double[] dbSendComGridRow = new double[] { 10, 30 };
        private double[] dbSendComGridRowUnit = new double[2];
        /// <summary>
        /// Four-column layout shared in shape by the three inner recipient grids: icon in column 1,
        /// then label text and the small selection dot both in column 3.
        /// </summary>
        private double[] dbSendComGridCol = new double[] { 5, 16, 5, 10 };
        private double[] dbSendComGridColUnit = new double[] { 0, 0, 0, 3 };

        private double[] dbSendPersonGridRow = new double[] { 10, 30 };
        private double[] dbSendPersonGridRowUnit = new double[2];
        private double[] dbSendPersonGridCol = new double[] { 5, 16, 5, 10 };
        private double[] dbSendPersonGridColUnit = new double[] { 0, 0, 0, 3 };

        private double[] dbSendGroupGridRow = new double[] { 10, 30 };
        private double[] dbSendGroupGridRowUnit = new double[2];
        private double[] dbSendGroupGridCol = new double[] { 5, 16, 5, 10 };
        private double[] dbSendGroupGridColUnit = new double[] { 0, 0, 0, 3 };

        private double[] dbSendEveryoneGridRow = new double[] { 10, 24 };
        private double[] dbSendEveryoneGridRowUnit = new double[2];
        private double[] dbSendEveryoneGridCol = new double[] { 5, 5 };
        private double[] dbSendEveryoneGridColUnit = new double[] { 3, 3 };

        /// <summary>
        /// SendForwardGrid gets four columns and two rows; the submit image goes to row 1, column
        /// 0.
        /// </summary>
        private double[] dbSendForwardGridRow = new double[] { 10, 30 };
        private double[] dbSendForwardGridRowUnit = new double[2];
        private double[] dbSendForwardGridCol = new double[] { 24, 10, 24, 10 };
        private double[] dbSendForwardGridColUnit = new double[] { 0, 0, 0, 1 };

        /// <summary>
        /// Two rows for the attachment line; WarningCancelStkPnl is placed in row 1.
        /// </summary>
        private double[] dbAttachWarnGridRow = new double[] { 10, 16 };
        private double[] dbAttachWarnGridRowUnit = new double[2];

        /// <summary>
        /// Three columns: attachment text in column 0 and the remove image in column 2.
        /// </summary>
        private double[] dbDeleteAttachGridCol = new double[] { 10, 5, 16 };
        private double[] dbDeleteAttachGridColUnit = new double[] { 1, 0, 0 };

        /// <summary>
        /// Raised when an action in the action list is clicked, with the action's id string (such
        /// as "Reply" or "Delete") as sender and null args.
        /// </summary>
        public event EventHandler evtAction;
        /// <summary>
        /// Raised before a picker or note list is shown, with "Forward" or the note tag as sender,
        /// so the host can hide its own panels first.
        /// </summary>
        public event EventHandler evtHideVisualPanel;
        /// <summary>
        /// Both note events pass NoteStack as sender; its Tag holds the chosen
        /// DialogueVisualPanelData and its children include NoteNameTxt. The note list's Tag
        /// decides which of the two is raised.
        /// </summary>
        public event EventHandler evtSelectedNote;
        public event EventHandler evtSelectedNote1;
        /// <summary>
        /// Relays a right click in the group picker, keeping that panel's sender and args.
        /// </summary>
        public event EventHandler evtDisplayDetails;
        public event EventHandler evtSendMsg;
        /// <summary>
        /// Relays obCommonFun.evtShowProgress unchanged.
        /// </summary>
        public event EventHandler evtShowProgress;

        /// <summary>
        /// Creates every control, sets its grid position and handlers, then nests the tree bottom
        /// up and attaches it to BaseGrid last. Initial visibility matters: the delete and forward
        /// grids start collapsed, every picker and the note UI start hidden, and only the action
        /// list shows. Any exception is shown in a message box only when blDisplayException is set;
        /// otherwise it is swallowed.
        /// </summary>
        public void DesignSubMenu()
        {
            try
            {
                SubMenuStack = new StackPanel();
                SubMenuStack.Orientation = Orientation.Vertical;

                // Attached grid properties only take effect once the element is added to the
                // matching Grid, which happens further down.
                ReceipentWrapP = new WrapPanel();
                ReceipentWrapP.Orientation = Orientation.Horizontal;
                Grid.SetColumn(ReceipentWrapP, 1);

                DeleteMsgStack = new StackPanel();
                DeleteMsgStack.Orientation = Orientation.Horizontal;
                Grid.SetRow(DeleteMsgStack, 1);

                FwdStkPnl = new StackPanel();
                FwdStkPnl.Orientation = Orientation.Vertical;
                Grid.SetRow(FwdStkPnl, 3);
                Grid.SetColumnSpan(FwdStkPnl, 2);

                WarningCancelStkPnl = new StackPanel();
                WarningCancelStkPnl.Orientation = Orientation.Horizontal;
                Grid.SetRow(WarningCancelStkPnl, 1);

               
                // Outer frame; DesignStyle later gives it its border, brush and corner radius.
                SubMenuBd = new Border();
                SubMenuBd.Padding = new Thickness(2);

               

                // Row and column definitions must exist before children are placed, or Grid.SetRow
                // values past the last row would be clamped to the last row.
                MainGrid = new Grid();
                obCommonFun.AddRowCol(dbMainGridCol, dbMainGridColUnit, 1, MainGrid, DialogueLibCommonStaticData.intPercent);
                obCommonFun.AddRowCol(dbMainGridRow, dbMainGridRowUnit, 0, MainGrid, DialogueLibCommonStaticData.intPercent);

                DeleteMsgGrid = new Grid();
                obCommonFun.AddRowCol(dbDeleteMsgGridRow, dbDeleteMsgGridRowUnit, 0, DeleteMsgGrid, DialogueLibCommonStaticData.intPercent);
                Grid.SetColumn(DeleteMsgGrid, 1);
                Grid.SetRow(DeleteMsgGrid, 2);
                // Collapsed rather than hidden so that row 2 takes no space until a delete is
                // confirmed.
                DeleteMsgGrid.Visibility = Visibility.Collapsed;

                SubDeleteMsgGrid = new Grid();
                obCommonFun.AddRowCol(dbSubDeleteMsgGridCol, dbSubDeleteMsgGridColUnit, 1, SubDeleteMsgGrid, DialogueLibCommonStaticData.intPercent);

                ForwardPanelGrid = new Grid();
                obCommonFun.AddRowCol(dbForwardPanelGridRow, dbForwardPanelGridRowUnit, 0, ForwardPanelGrid, DialogueLibCommonStaticData.intPercent);
                obCommonFun.AddRowCol(dbForwardPanelGridCol, dbForwardPanelGridColUnit, 1, ForwardPanelGrid, DialogueLibCommonStaticData.intPercent);
                ForwardPanelGrid.Visibility = Visibility.Collapsed;

                // Of the recipient choices, only the person choice and the everyone checkbox start
                // visible; the community and group wrappers start hidden. These wrappers are later
                // handed to UpdateMemberlist together with the member lists.
                SendComGrid = new Grid();
                SendComGrid.Margin = new Thickness(0, 10, 0, 0);
                SendComGrid.Visibility = Visibility.Hidden;

                SendPersonGrid = new Grid();
                SendPersonGrid.Margin = new Thickness(0, 10, 0, 0);
                SendPersonGrid.Visibility = Visibility.Visible;

                SendGroupGrid = new Grid();
                SendGroupGrid.Margin = new Thickness(0, 10, 0, 0);
                SendGroupGrid.Visibility = Visibility.Hidden;

                SendEveryoneGrid = new Grid();
                SendEveryoneGrid.Margin = new Thickness(0, 10, 0, 0);
                SendEveryoneGrid.Visibility = Visibility.Visible;
                SendEveryoneGrid.VerticalAlignment = VerticalAlignment.Center;

                // Attachment line (file text plus remove image), starting hidden, in row 4, column
                // 1 of the forward grid.
                AttachWarnGrid = new Grid();
                obCommonFun.AddRowCol(dbAttachWarnGridRow, dbAttachWarnGridRowUnit, 0, AttachWarnGrid, DialogueLibCommonStaticData.intPercent);
                Grid.SetRow(AttachWarnGrid, 4);
                Grid.SetColumn(AttachWarnGrid, 1);
                AttachWarnGrid.Visibility = Visibility.Hidden;

                DeleteAttachGrid = new Grid();
                obCommonFun.AddRowCol(dbDeleteAttachGridCol, dbDeleteAttachGridColUnit, 1, DeleteAttachGrid, DialogueLibCommonStaticData.intPercent);

                // Holds the submit image; visible from the start, though the whole forward grid is
                // collapsed.
                SendForwardGrid = new Grid();
                obCommonFun.AddRowCol(dbSendForwardGridCol, dbSendForwardGridColUnit, 1, SendForwardGrid, DialogueLibCommonStaticData.intPercent);
                obCommonFun.AddRowCol(dbSendForwardGridRow, dbSendForwardGridRowUnit, 0, SendForwardGrid, DialogueLibCommonStaticData.intPercent);
                Grid.SetRow(SendForwardGrid, 6);
                Grid.SetColumn(SendForwardGrid, 1);
                SendForwardGrid.Visibility = Visibility.Visible;

                CommunityInnerGrd = new Grid();
                obCommonFun.AddRowCol(dbSendComGridCol, dbSendComGridColUnit, 1, CommunityInnerGrd, DialogueLibCommonStaticData.intPercent);

                SendGroupInnerGrd = new Grid();
                obCommonFun.AddRowCol(dbSendGroupGridCol, dbSendGroupGridColUnit, 1, SendGroupInnerGrd, DialogueLibCommonStaticData.intPercent);

                SendPersonInnerGrid = new Grid();
                obCommonFun.AddRowCol(dbSendPersonGridCol, dbSendPersonGridColUnit, 1, SendPersonInnerGrid, DialogueLibCommonStaticData.intPercent);

                // Remove-attachment image; it stays hidden until the user clicks the attachment
                // text while a file is already chosen.
                CancelImg = new Image();
                obCommonFun.ChangeImage("delete.png", CancelImg);
                CancelImg.Cursor = Cursors.Hand;
                CancelImg.Visibility = Visibility.Hidden;
                RenderOptions.SetBitmapScalingMode(CancelImg, BitmapScalingMode.HighQuality);
                Grid.SetColumn(CancelImg, 2);
                CancelImg.MouseLeftButtonDown += new MouseButtonEventHandler(CancelImg_MouseLeftButtonDown);
                CancelImg.MouseEnter += new MouseEventHandler(Img_MouseEnter);
                CancelImg.MouseLeave += new MouseEventHandler(Img_MouseLeave);

                // Submit image for the forward panel, sized by its grid cell and given hover
                // dimming only.
                SendForwardImg = new Image();
                Grid.SetRow(SendForwardImg, 1);
                obCommonFun.ChangeImage("submit.png", SendForwardImg);
                SendForwardImg.Cursor = Cursors.Hand;
                SendForwardImg.ToolTip = DialogueLibCommonStaticData.GetText("messageformsubmitdetail");
                RenderOptions.SetBitmapScalingMode(SendForwardImg, BitmapScalingMode.HighQuality);
                SendForwardImg.MouseEnter += new MouseEventHandler(Img_MouseEnter);
                SendForwardImg.MouseLeave += new MouseEventHandler(Img_MouseLeave);

                

                // The three recipient icons are fixed at 16x16 to fit the column-1 slot of their
                // inner grids.
                CommunitiesImg = new Image();
                CommunitiesImg.Cursor = Cursors.Hand;
                CommunitiesImg.Width = 16;
                CommunitiesImg.Height = 16;
                obCommonFun.ChangeImage("communities.png", CommunitiesImg);
                RenderOptions.SetBitmapScalingMode(CommunitiesImg, BitmapScalingMode.HighQuality);
                CommunitiesImg.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(CommunitiesImg, 1);

                PersonImg = new Image();
                PersonImg.Cursor = Cursors.Hand;
                PersonImg.Width = 16;
                PersonImg.Height = 16;
                obCommonFun.ChangeImage("member.png", PersonImg);
                RenderOptions.SetBitmapScalingMode(PersonImg, BitmapScalingMode.HighQuality);
                PersonImg.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(PersonImg, 1);

                GroupImg = new Image();
                GroupImg.Cursor = Cursors.Hand;
                GroupImg.Width = 16;
                GroupImg.Height = 16;
                obCommonFun.ChangeImage("group.png", GroupImg);
                RenderOptions.SetBitmapScalingMode(GroupImg, BitmapScalingMode.HighQuality);
                GroupImg.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(GroupImg, 1);


                // Delete confirmation text with Yes and No labels, which only get hover
                // underlining here.
                DeleteMsgTxt = new TextBlock();
                DeleteMsgTxt.Text = DialogueLibCommonStaticData.GetText("deletemessagealert");

                YesTxt = new TextBlock();
                Grid.SetColumn(YesTxt, 2);
                YesTxt.Text = DialogueLibCommonStaticData.GetText("yestitle");
                YesTxt.Cursor = Cursors.Hand;
                YesTxt.MouseEnter += new MouseEventHandler(txtMouseEnter);
                YesTxt.MouseLeave += new MouseEventHandler(txtMouseLeave);

                NoTxt = new TextBlock();
                Grid.SetColumn(NoTxt, 4);
                NoTxt.Text = DialogueLibCommonStaticData.GetText("notitle");
                NoTxt.Cursor = Cursors.Hand;
                NoTxt.MouseEnter += new MouseEventHandler(txtMouseEnter);
                NoTxt.MouseLeave += new MouseEventHandler(txtMouseLeave);

                // The attachment text doubles as state: while it equals the localized no-file
                // text, a click opens the file dialog; once it shows a file name, a click reveals
                // the remove image instead.
                WarningTxt = new TextBlock();
                Grid.SetColumn(WarningTxt, 0);
                WarningTxt.Text = DialogueLibCommonStaticData.GetText("archivenofilealert");
                WarningTxt.Padding = new Thickness(0);
                WarningTxt.ToolTip = DialogueLibCommonStaticData.GetText("messageformfiledetail");
                WarningTxt.Cursor = Cursors.Hand;
                WarningTxt.MouseEnter += new MouseEventHandler(WarningTxt_MouseEnter);
                WarningTxt.MouseLeave += new MouseEventHandler(WarningTxt_MouseLeave);
                WarningTxt.MouseLeftButtonDown += new MouseButtonEventHandler(WarningTxt_MouseLeftButtonDown);


                // Only Checked is handled, so unchecking the box runs no code here.
                SendEveryoneCb = new CheckBox();
                Grid.SetRow(SendEveryoneCb, 1);
                SendEveryoneCb.Content = DialogueLibCommonStaticData.GetText("messageformeveryonedetail");
                SendEveryoneCb.Checked += new RoutedEventHandler(SendEveryoneCb_Checked);

                // Each recipient border is the clickable area that toggles its picker; hover dims
                // it to half opacity.
                SendComBd = new Border();
                SendComBd.Padding = new Thickness(5);
                Grid.SetRow(SendComBd, 1);
                SendComBd.Cursor = Cursors.Hand;
                SendComBd.MouseLeftButtonDown += new MouseButtonEventHandler(SendComTxt_MouseLeftButtonDown);
                SendComBd.MouseEnter += new MouseEventHandler(Bd_MouseEnter);
                SendComBd.MouseLeave += new MouseEventHandler(Bd_MouseLeave);
                SendComBd.Margin = new Thickness(0, 0, 5, 0);

                SendPersonBd = new Border();
                SendPersonBd.Padding = new Thickness(5);
                Grid.SetRow(SendPersonBd, 1);
                SendPersonBd.Cursor = Cursors.Hand;
                SendPersonBd.MouseLeftButtonDown += new MouseButtonEventHandler(SendPersonTxt_MouseLeftButtonDown);
                SendPersonBd.MouseEnter += new MouseEventHandler(Bd_MouseEnter);
                SendPersonBd.MouseLeave += new MouseEventHandler(Bd_MouseLeave);
                SendPersonBd.Margin = new Thickness(0, 0, 5, 0);

                
                
                SendGroupBd = new Border();
                SendGroupBd.Padding = new Thickness(5);
                Grid.SetRow(SendGroupBd, 1);
                SendGroupBd.Cursor = Cursors.Hand;
                SendGroupBd.MouseLeftButtonDown += new MouseButtonEventHandler(SendGroupTxt_MouseLeftButtonDown);
                SendGroupBd.MouseEnter += new MouseEventHandler(Bd_MouseEnter);
                SendGroupBd.MouseLeave += new MouseEventHandler(Bd_MouseLeave);
                SendGroupBd.Margin = new Thickness(0, 0, 5, 0);

                // 4x4 rounded dots at the top right of column 3, shown when the person or group
                // picker has at least one selection.
                SelectPersonBd = new Border();
                SelectPersonBd.Height = 4;
                SelectPersonBd.Width = 4;
                SelectPersonBd.CornerRadius = new CornerRadius(2);
                SelectPersonBd.HorizontalAlignment = HorizontalAlignment.Right;
                SelectPersonBd.VerticalAlignment = VerticalAlignment.Top;
                SelectPersonBd.Visibility = Visibility.Hidden;
                Grid.SetColumn(SelectPersonBd, 3);

                SelectGroupBd = new Border();
                SelectGroupBd.Height = 4;
                SelectGroupBd.Width = 4;
                SelectGroupBd.CornerRadius = new CornerRadius(2);
                SelectGroupBd.HorizontalAlignment = HorizontalAlignment.Right;
                SelectGroupBd.VerticalAlignment = VerticalAlignment.Top;
                SelectGroupBd.Visibility = Visibility.Hidden;
                Grid.SetColumn(SelectGroupBd, 3);

                // The three recipient labels start with empty Tags; the community label's Tag
                // later holds the selected community id.
                SendComTxt = new TextBlock();
                SendComTxt.Text = DialogueLibCommonStaticData.GetText("sendcommunitytitle");
                SendComTxt.Padding = new Thickness(0);
                SendComTxt.Tag = "";
                Grid.SetColumn(SendComTxt, 3);

                SendPersonTxt = new TextBlock();
                SendPersonTxt.Text = DialogueLibCommonStaticData.GetText("messageformpersondetail");
                SendPersonTxt.Tag = "";
                SendPersonTxt.Padding = new Thickness(0);
                Grid.SetColumn(SendPersonTxt, 3);

                SendGroupTxt = new TextBlock();
                SendGroupTxt.Text = DialogueLibCommonStaticData.GetText("messageformgroupdetail");
                SendGroupTxt.Tag = "";
                SendGroupTxt.Padding = new Thickness(0);
                Grid.SetColumn(SendGroupTxt, 3);

                // Low-members warning, hidden at first; it is passed to UpdateMemberlist as its
                // last argument.
                NoSenderWarningTxt = new TextBlock();
                NoSenderWarningTxt.Text = DialogueLibCommonStaticData.GetText("memberslowalert");
                NoSenderWarningTxt.Visibility = Visibility.Hidden;
                NoSenderWarningTxt.HorizontalAlignment = HorizontalAlignment.Left;
                NoSenderWarningTxt.Margin = new Thickness(10, 10, 0, 10);

                // The community picker is single-select (evtSelected) while the person and group
                // pickers report multi-selection. The "Person" and "Group" Tags set here are the
                // same values HideAllVisualPanel restores.
                obComVisualPanel = new DialogueVisualPanelList();
                Grid.SetRow(obComVisualPanel, 5);
                Grid.SetColumnSpan(obComVisualPanel, 2);
                obComVisualPanel.evtSelected += new EventHandler(ObPersonGroupComVisualPanel_evtSelected);
                obComVisualPanel.Visibility = Visibility.Hidden;
                obComVisualPanel.Margin = new Thickness(0, 10, 0, 0);
                obComVisualPanel.Tag = "";

                obPersonVisualPanel = new DialogueVisualPanelList();
                Grid.SetRow(obPersonVisualPanel, 5);
                Grid.SetColumnSpan(obPersonVisualPanel, 2);
                obPersonVisualPanel.evtMultipleSelect += new EventHandler(ObPersonVisualPanel_evtMultipleSelect);
                obPersonVisualPanel.Visibility = Visibility.Hidden;
                obPersonVisualPanel.Margin = new Thickness(0, 10, 0, 0);
                obPersonVisualPanel.Tag = "Person";

                obGroupVisualPanel = new DialogueVisualPanelList();
                Grid.SetRow(obGroupVisualPanel, 5);
                Grid.SetColumnSpan(obGroupVisualPanel, 2);
                obGroupVisualPanel.evtRightClick += new EventHandler(ObGroupVisualPanel_evtRightClick);
                obGroupVisualPanel.evtMultipleSelect += new EventHandler(ObGroupVisualPanel_evtMultipleSelect);
                obGroupVisualPanel.Visibility = Visibility.Hidden;
                obGroupVisualPanel.Margin = new Thickness(0, 10, 0, 0);
                obGroupVisualPanel.Tag = "Group";

                // Action list for the current message, spanning both columns of MainGrid row 1;
                // its selection is turned into evtAction.
                obVisualPanelList = new DialogueVisualPanelList();
                Grid.SetRow(obVisualPanelList, 1);
                Grid.SetColumnSpan(obVisualPanelList, 2);
                obVisualPanelList.evtSelected += new EventHandler(ObVisualPanelList_evtSelected);

                // Note list capped at 250 high; its Tag is replaced by DisplayNoteList with the
                // tag that routes note events.
                obNoteVisualListUC = new DialogueVisualListUC();
                obNoteVisualListUC.evtSelctedItem += new EventHandler(ObNoteVisualListUC_evtSelctedItem);
                obNoteVisualListUC.Visibility = Visibility.Hidden;
                obNoteVisualListUC.Height = 250;
                obNoteVisualListUC.Margin = new Thickness(10);
                obNoteVisualListUC.Tag = "";
                Grid.SetRow(obNoteVisualListUC, 3);
                Grid.SetColumnSpan(obNoteVisualListUC, 2);

                // Name entry row for a new note, in the same MainGrid cell as the note list; the
                // two are swapped when a new-note item is chosen.
                NoteStack = new StackPanel();
                NoteStack.Orientation = Orientation.Horizontal;
                NoteStack.Visibility = Visibility.Hidden;
                Grid.SetColumnSpan(NoteStack, 2);
                Grid.SetRow(NoteStack, 3);


                NoteNameTxt = new PlaceHolderTextBox();
                NoteNameTxt.Margin = new Thickness(10);
                NoteNameTxt.PlaceHolderText = DialogueLibCommonStaticData.GetText("nametitle");
                NoteNameTxt.HorizontalAlignment = HorizontalAlignment.Left;
                NoteNameTxt.VerticalContentAlignment = VerticalAlignment.Center;
                NoteNameTxt.Height = 24;
                NoteNameTxt.Width = 200;

                NoteSubmitImg = new Image();
                obCommonFun.ChangeImage("submit.png", NoteSubmitImg);
                NoteSubmitImg.Height = 24;
                NoteSubmitImg.Width = 24;
                NoteSubmitImg.Margin = new Thickness(0, 0, 10, 0);
                NoteSubmitImg.Cursor = Cursors.Hand;
                NoteSubmitImg.VerticalAlignment = VerticalAlignment.Center;
                NoteSubmitImg.HorizontalAlignment = HorizontalAlignment.Left;
                NoteSubmitImg.MouseLeftButtonDown += new MouseButtonEventHandler(NoteSubmitImg_MouseLeftButtonDown);
                NoteSubmitImg.MouseEnter += new MouseEventHandler(Img_MouseEnter);
                NoteSubmitImg.MouseLeave += new MouseEventHandler(Img_MouseLeave);
                RenderOptions.SetBitmapScalingMode(NoteSubmitImg, BitmapScalingMode.HighQuality);

                NoteCancelImg = new Image();
                obCommonFun.ChangeImage("cancel.png", NoteCancelImg);
                NoteCancelImg.Height = 24;
                NoteCancelImg.Width = 24;
                NoteCancelImg.Cursor = Cursors.Hand;
                NoteCancelImg.VerticalAlignment = VerticalAlignment.Center;
                NoteCancelImg.HorizontalAlignment = HorizontalAlignment.Left;
                NoteCancelImg.MouseEnter += new MouseEventHandler(Img_MouseEnter);
                NoteCancelImg.MouseLeave += new MouseEventHandler(Img_MouseLeave);
                RenderOptions.SetBitmapScalingMode(NoteCancelImg, BitmapScalingMode.HighQuality);

                NoteStack.Children.Add(NoteNameTxt);
                NoteStack.Children.Add(NoteSubmitImg);
                NoteStack.Children.Add(NoteCancelImg);

                // Trailing numbers give the column each child was assigned above.
                CommunityInnerGrd.Children.Add(CommunitiesImg);   //1
                CommunityInnerGrd.Children.Add(SendComTxt);       //3

                SendPersonInnerGrid.Children.Add(PersonImg);   //1
                SendPersonInnerGrid.Children.Add(SendPersonTxt);   //3
                SendPersonInnerGrid.Children.Add(SelectPersonBd);  //3

                SendGroupInnerGrd.Children.Add(GroupImg);    //1
                SendGroupInnerGrd.Children.Add(SendGroupTxt);   //3
                SendGroupInnerGrd.Children.Add(SelectGroupBd);  //3

                SendComBd.Child = CommunityInnerGrd;
                SendPersonBd.Child = SendPersonInnerGrid;
                SendGroupBd.Child = SendGroupInnerGrd;

                SendComGrid.Children.Add(SendComBd);
                SendPersonGrid.Children.Add(SendPersonBd);
                SendGroupGrid.Children.Add(SendGroupBd);
                SendEveryoneGrid.Children.Add(SendEveryoneCb);

                ReceipentWrapP.Children.Add(SendComGrid);
                ReceipentWrapP.Children.Add(SendPersonGrid);
                ReceipentWrapP.Children.Add(SendGroupGrid);
                ReceipentWrapP.Children.Add(SendEveryoneGrid);

                DeleteAttachGrid.Children.Add(WarningTxt);
                DeleteAttachGrid.Children.Add(CancelImg);

                WarningCancelStkPnl.Children.Add(DeleteAttachGrid);

                AttachWarnGrid.Children.Add(WarningCancelStkPnl);

                SendForwardGrid.Children.Add(SendForwardImg);

                // Trailing numbers give the row each child was assigned above.
                ForwardPanelGrid.Children.Add(ReceipentWrapP);    //0
                ForwardPanelGrid.Children.Add(AttachWarnGrid);    //4
                ForwardPanelGrid.Children.Add(obComVisualPanel);  //5
                ForwardPanelGrid.Children.Add(obPersonVisualPanel); //5
                ForwardPanelGrid.Children.Add(obGroupVisualPanel);  //5
                ForwardPanelGrid.Children.Add(SendForwardGrid);   //6

                // The warning text sits below the forward grid in a vertical stack, outside the
                // grid rows.
                FwdStkPnl.Children.Add(ForwardPanelGrid);
                FwdStkPnl.Children.Add(NoSenderWarningTxt);

                SubDeleteMsgGrid.Children.Add(DeleteMsgTxt);
                SubDeleteMsgGrid.Children.Add(YesTxt);
                SubDeleteMsgGrid.Children.Add(NoTxt);

                DeleteMsgStack.Children.Add(SubDeleteMsgGrid);
                DeleteMsgGrid.Children.Add(DeleteMsgStack);

                // Added in this order, later children draw on top where they overlap in row 3.
                MainGrid.Children.Add(obVisualPanelList);
                MainGrid.Children.Add(DeleteMsgGrid);
                MainGrid.Children.Add(FwdStkPnl);
                MainGrid.Children.Add(obNoteVisualListUC);
                MainGrid.Children.Add(NoteStack);

                SubMenuBd.Child = MainGrid;
                SubMenuStack.Children.Add(SubMenuBd);

                // BaseGrid comes from the XAML, so InitializeComponent must have run before this
                // line.
                BaseGrid.Children.Add(SubMenuStack);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) 
                    MessageBox.Show(ex.Message, "DesignSubMenu");
            }
        }

        /// <summary>
        /// Hover feedback for the recipient borders: half opacity on enter, full on leave.
        /// </summary>
        private void Bd_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Border obBd = sender as Border;
                obBd.Opacity = 1.0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Bd_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Border obBd = sender as Border;
                obBd.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores full opacity only while the image is enabled, so leaving a disabled image keeps
        /// its opacity as it is.
        /// </summary>
        private void Img_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Image obImg = sender as Image;
                if(obImg.IsEnabled)
                    obImg.Opacity = 1.0;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Img_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Image obImg = sender as Image;
                obImg.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The sender is expected to be the selection list itself. Any selected group shows the
        /// group dot and unchecks "everyone", so choosing recipients and sending to everyone
        /// exclude each other. A sender that is not an IList gives null and throws into the catch.
        /// </summary>
        private void ObGroupVisualPanel_evtMultipleSelect(object sender, EventArgs e)
        {
            try
            {
                IList obLst = sender as IList;
                if (obLst.Count > 0)
                {
                    SelectGroupBd.Visibility = Visibility.Visible;
                    SendEveryoneCb.IsChecked = false;
                }
                else
                {
                    SelectGroupBd.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same rule for persons: with one or more selections the person dot shows and "everyone"
        /// is cleared; with zero the dot hides.
        /// </summary>
        private void ObPersonVisualPanel_evtMultipleSelect(object sender, EventArgs e)
        {
            try
            {
                IList obLst = sender as IList;
                if(obLst.Count > 0)
                {
                    SelectPersonBd.Visibility = Visibility.Visible;
                    SendEveryoneCb.IsChecked = false;
                }
                else
                {
                    SelectPersonBd.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObGroupVisualPanel_evtRightClick(object sender, EventArgs e)
        {
            try
            {
                if (evtDisplayDetails != null)
                {
                    evtDisplayDetails(sender, e);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "ObGroupVisualPanel_evtRightClick");
            }
        }

        /// <summary>
        /// Submitting a note raises one of the two note events by the note list's Tag: "Notes"
        /// raises evtSelectedNote and "Notes1" raises evtSelectedNote1, while any other tag raises
        /// nothing. A null Tag makes ToString throw into the catch.
        /// </summary>
        private void NoteSubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(obNoteVisualListUC.Tag.ToString() == "Notes")
                {
                    if (evtSelectedNote != null)
                    {
                        evtSelectedNote((NoteStack), null);
                    }
                }
                else if(obNoteVisualListUC.Tag.ToString() == "Notes1")
                {
                    if (evtSelectedNote1 != null)
                    {
                        evtSelectedNote1((NoteStack), null);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ObNoteVisualListUC_evtItemContextMenu(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The sender is the chosen note item and is kept in NoteStack.Tag so the note event
        /// handlers can read it. An item whose strType is "Old" raises the note event right away.
        /// Any other type swaps the list for NoteStack, so the user types a name and raises the
        /// event with the submit image.
        /// </summary>
        private void ObNoteVisualListUC_evtSelctedItem(object sender, EventArgs e)
        {
            try
            {
                DialogueVisualPanelData obQRow = (DialogueVisualPanelData)sender;
                NoteStack.Tag = sender;
                if(obQRow.strType == "Old")
                {
                    if (obNoteVisualListUC.Tag.ToString() == "Notes")
                    {
                        if (evtSelectedNote != null)
                        {
                            evtSelectedNote(NoteStack, null);
                        }
                    }
                    else if (obNoteVisualListUC.Tag.ToString() == "Notes1")
                    {
                        if (evtSelectedNote1 != null)
                        {
                            evtSelectedNote1(NoteStack, null);
                        }
                    }
                }
                else
                {
                    obNoteVisualListUC.Visibility = Visibility.Hidden;
                    NoteStack.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "ObNoteVisualListUC_evtSelctedItem");
            }
        }

        private void ObNotesVisualPanel_evtSelected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Picking a community writes its name and id onto the community label, then looks the id
        /// up in lstComDetails. If found, the community picker hides and both person and group
        /// pickers are cleared, so their next opening refills them, since Display*List only fills
        /// an empty list box. Then UpdateMemberlist is called with that community's id and
        /// formatting. If not found, only the label changes.
        /// </summary>
        private void ObPersonGroupComVisualPanel_evtSelected(object sender, EventArgs e)
        {
            try
            {
                DialogueVisualPanelData obVisualPanelData = (DialogueVisualPanelData)sender;
                SendComTxt.Text = obVisualPanelData.strName;
                SendComTxt.Tag = obVisualPanelData.strId;
                int intInternet = obCommonFun.GetInternetValue();
                // FindIndex returns -1 when no community has this id, which skips the member
                // refresh.
                int intComDetailsIndex = obMessageLogic.lstComDetails.FindIndex(x => x.strId == obVisualPanelData.strId);
                if (intComDetailsIndex != -1)
                {
                    DisplayComList(false, true);
                    // Clearing here matters: without it the pickers would keep showing the
                    // previous community's people and groups.
                    obPersonVisualPanel.ClearAllData();
                    obGroupVisualPanel.ClearAllData();
                    obCommonFun.UpdateMemberlist(obMessageLogic, "", true, null, false, null, null, isShowTopicContext, intInternet, DialogueLibCommonStaticData.dicBaseURLs["newbase"], DialogueLibCommonStaticData.obSessionStatus.strSessionStatus, obVisualPanelData.strId, SendPersonGrid, "Forward", SendGroupGrid, SendEveryoneGrid, lstPerson, lstGroup, obMessageLogic.GetListofAvailablity(), DialogueLibCommonStaticData.lstMemberProfileDownload, obMessageLogic.lstComDetails[intComDetailsIndex].strNewMsgFormatting, Dispatcher, false, null, null, null, NoSenderWarningTxt);
                }
            }
            catch (Exception ex)
            {
                if(DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "ObPersonGroupComVisualPanel_evtSelected");
            }
        }

        /// <summary>
        /// Toggles the group picker. If it is not visible and there are groups, every panel is
        /// hidden with selections cleared, then the group picker is shown and its label bolded.
        /// Otherwise all panels are hidden, and person and group selections are still cleared.
        /// IsVisible is also false while any parent is hidden.
        /// </summary>
        private void SendGroupTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(!obGroupVisualPanel.IsVisible && lstGroup != null && lstGroup.Count > 0)
                {
                    HideAllVisualPanel(true);
                    DisplayGroupList(true, true);
                    MakeBoldText(false, true, false);
                }
                else
                {
                    DisplayGroupList(false, true);
                }
            }
            catch (Exception ex)
            {
                if(DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "SendGroupTxt_MouseLeftButtonDown");
            }
        }

        /// <summary>
        /// Same toggle for the person picker; note that opening it clears any group selection, and
        /// closing it clears the person selection too.
        /// </summary>
        private void SendPersonTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(!obPersonVisualPanel.IsVisible && lstPerson != null && lstPerson.Count > 0)
                {
                    HideAllVisualPanel(true);
                    DisplayPersonList(true, true);
                    MakeBoldText(true, false, false);
                }
                else
                {
                    DisplayPersonList(false, true);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "SendPersonTxt_MouseLeftButtonDown");
            }
        }

        /// <summary>
        /// Resets all three labels to normal weight before bolding the chosen ones, so passing all
        /// false just clears any bold.
        /// </summary>
        private void MakeBoldText(bool blPerson, bool blGroup, bool blCom)
        {
            try
            {
                SendPersonTxt.FontWeight = obSL.fwNormal;
                SendGroupTxt.FontWeight = obSL.fwNormal;
                SendComTxt.FontWeight = obSL.fwNormal;

                if (blPerson)
                    SendPersonTxt.FontWeight = obSL.fwBold;

                if (blGroup)
                    SendGroupTxt.FontWeight = obSL.fwBold;

                if (blCom)
                    SendComTxt.FontWeight = obSL.fwBold;

            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "MakeBoldText");
            }
        }

        /// <summary>
        /// The three Reset methods restore a label's localized default text and empty Tag, the same
        /// state DesignSubMenu gives it.
        /// </summary>
        public void ResetSendPerson()
        {
            try
            {
                SendPersonTxt.Text = DialogueLibCommonStaticData.GetText("messageformpersondetail");
                SendPersonTxt.Tag = "";
            }
            catch(Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "ResetSendPerson");
            }
        }

        public void ResetSendGroup()
        {
            try
            {
                SendGroupTxt.Tag = "";
                SendGroupTxt.Text = DialogueLibCommonStaticData.GetText("messageformgroupdetail");
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "ResetSendGroup");
            }
        }

        public void ResetSendCom()
        {
            try
            {
                SendComTxt.Tag = "";
                SendComTxt.Text = DialogueLibCommonStaticData.GetText("sendcommunitytitle");
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "ResetSendCom");
            }
        }

        /// <summary>
        /// Same toggle for the community picker; opening or closing it also clears person and group
        /// selections.
        /// </summary>
        private void SendComTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(!obComVisualPanel.IsVisible && lstCom != null && lstCom.Count > 0)
                {
                    HideAllVisualPanel(true);
                    DisplayComList(true, true);
                    MakeBoldText(false, false, true);
                }
                else
                {
                    DisplayComList(false, true);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "SendComTxt_MouseLeftButtonDown");
            }
        }

        /// <summary>
        /// With blVisiblity true, raises evtHideVisualPanel("Forward") first, then shows the
        /// picker. The list is filled from lstPerson only when the list box is empty and there is
        /// data, so later changes to lstPerson show only after ClearAllData. With false, it just
        /// calls HideAllVisualPanel with isUnselect.
        /// </summary>
        public void DisplayPersonList(bool blVisiblity, bool isUnselect)
        {
            try
            {
                if (blVisiblity)
                {
                    if (evtHideVisualPanel != null)
                    {
                        evtHideVisualPanel("Forward", null);
                    }

                    obPersonVisualPanel.Visibility = Visibility.Visible;
                    if(obPersonVisualPanel.VisualPanellstbx.Items.Count == 0 && lstPerson.Count > 0)
                    {
                        // The three Display*List calls share the same sizes and styling and differ
                        // only in a few boolean flags, so a layout change here should be copied to
                        // the other two.
                        obPersonVisualPanel.DisplayVisualPanel(true, lstPerson, obSL.scbTransprent, obSL.scbAppBGColor, obSL.scbAppMainBodr, obSL.BdThickness1, obSL.BdThickness1, obSL.ffApp, obSL.dbMenuFontSize, obSL.dbCounterFontSize, obSL.dbContentFontSize, 80, 48, 30, 36, 5, 256, false, true, true, false, DialogueLibCommonStaticData.GetText("searchtitle"), "", false, true, true, 0, 0, false, false, false, false, null, null, null, null, null, false, true, false);
                    }
                    
                }
                else
                {
                    HideAllVisualPanel(isUnselect);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "DisplayPersonList");
            }
        }

        /// <summary>
        /// Group version of DisplayPersonList, filled from lstGroup on first display.
        /// </summary>
        public void DisplayGroupList(bool blVisiblity, bool isUnselect)
        {
            try
            {
                if (blVisiblity) {
                    if(evtHideVisualPanel != null)
                    {
                        evtHideVisualPanel("Forward", null);
                    }

                    obGroupVisualPanel.Visibility = Visibility.Visible;
                    if (obGroupVisualPanel.VisualPanellstbx.Items.Count == 0 && lstGroup.Count > 0)
                    {
                        obGroupVisualPanel.DisplayVisualPanel(false, lstGroup, obSL.scbTransprent, obSL.scbAppBGColor, obSL.scbAppMainBodr, obSL.BdThickness1, obSL.BdThickness1, obSL.ffApp, obSL.dbMenuFontSize, obSL.dbCounterFontSize, obSL.dbContentFontSize, 80, 48, 30, 36, 5, 256, false, true, true, false, DialogueLibCommonStaticData.GetText("searchtitle"), "", false, true, true, 0, 0, false, false, false, false, null, null, null, null, null, true, true, false);
                    }
                    
                }
                else
                {
                    HideAllVisualPanel(isUnselect);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "DisplayGroupList");
            }
        }

        /// <summary>
        /// Community version of DisplayPersonList, filled from lstCom on first display.
        /// </summary>
        public void DisplayComList(bool blVisiblity, bool isUnselect)
        {
            try
            {
                if (blVisiblity) {

                    if (evtHideVisualPanel != null)
                    {
                        evtHideVisualPanel("Forward", null);
                    }
                    obComVisualPanel.Visibility = Visibility.Visible;

                    if(obComVisualPanel.VisualPanellstbx.Items.Count == 0 && lstCom.Count > 0)
                    {
                        obComVisualPanel.DisplayVisualPanel(false, lstCom, obSL.scbTransprent, obSL.scbAppBGColor, obSL.scbAppMainBodr, obSL.BdThickness1, obSL.BdThickness1, obSL.ffApp, obSL.dbMenuFontSize, obSL.dbCounterFontSize, obSL.dbContentFontSize, 80, 48, 30, 36, 5, 256, false, false, true, false, DialogueLibCommonStaticData.GetText("searchtitle"), "", false, true, true, 0, 0, false, false, false, false, null, null, null, null, null, false, true, false);
                    }
                    
                }
                else
                {
                    HideAllVisualPanel(isUnselect);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "DisplayPersoneGroupComList");
            }
        }

        /// <summary>
        /// Hides all three pickers and restores their initial Tags ("", "Person", "Group"). With
        /// isUnlselect true it also clears the person and group selections and their dots; the
        /// community picker's selection is never cleared here. Labels go back to normal weight, and
        /// errors only reach the console.
        /// </summary>
        public void HideAllVisualPanel(bool isUnlselect)
        {
            try
            {
                obComVisualPanel.Visibility = Visibility.Hidden;
                obComVisualPanel.Tag = "";
                obPersonVisualPanel.Visibility = Visibility.Hidden;
                obPersonVisualPanel.Tag = "Person";
                if (isUnlselect)
                {
                    SelectPersonBd.Visibility = Visibility.Hidden;
                    obPersonVisualPanel.UnselectAll();
                }
                obGroupVisualPanel.Visibility = Visibility.Hidden;
                obGroupVisualPanel.Tag = "Group";
                if (isUnlselect)
                {
                    SelectGroupBd.Visibility = Visibility.Hidden;
                    obGroupVisualPanel.UnselectAll();
                }
                MakeBoldText(false, false, false);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// With blVisiblity true, raises evtHideVisualPanel with strTag as sender, shows the note
        /// list, stores strTag as its Tag and loads lstData into it. With false, it hides both the
        /// note list and the name row and still stores strTag, so the default "" stops either note
        /// event from firing later.
        /// </summary>
        public void DisplayNoteList(bool blVisiblity, string strTag = "", ObservableCollection<DialogueVisualPanelData> lstData = null)
        {
            try
            {
                if(blVisiblity)
                {
                    if (evtHideVisualPanel != null)
                    {
                        evtHideVisualPanel(strTag, null);
                    }

                    obNoteVisualListUC.Visibility = Visibility.Visible;
                    obNoteVisualListUC.Tag = strTag;
                    obNoteVisualListUC.DisplayVisualList(false, false, lstData, null, DialogueVisualListProvider.strListType.Notes, true, false, false, false, false, true, true, false, "", false);
                }
                else
                {
                    NoteStack.Visibility = Visibility.Hidden;
                    obNoteVisualListUC.Visibility = Visibility.Hidden;
                    obNoteVisualListUC.Tag = strTag;
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "DisplayPersoneGroupComList");
            }
        }

        /// <summary>
        /// Turns a click in the action list into evtAction carrying the item's strId, for example
        /// "Forward"; the host decides what each id does.
        /// </summary>
        private void ObVisualPanelList_evtSelected(object sender, EventArgs e)
        {
            try
            {
                DialogueVisualPanelData obData = (DialogueVisualPanelData)sender;
                if ((evtAction != null))
                {
                    evtAction(obData.strId, null);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "ObVisualPanelList_evtSelected");
            }
        }

        /// <summary>
        /// Builds the action items for one message and hands them to the action list; items are
        /// appended in a fixed order, so the order of these checks sets the order passed on. Every
        /// test against strActions is a case-sensitive substring match, so any action name found
        /// anywhere in that string counts.
        /// </summary>
        public void CreateMessageAction(NewMessageDetails1 obMsg, MessagesType obMessageType, bool blFileExists, int intInternet, string strSubString, string strActions)
        {
            try
            {
                List<DialogueVisualPanelData> lstData = new List<DialogueVisualPanelData>();
                if (obMessageType == MessagesType.live)
                {
                    // The value "000" turns off the reply-type actions (reply, forward, use text,
                    // send file, and the status-3 use text) and stops blCondition from being
                    // recomputed.
                    bool blLstActionsReply = strSubString != "000";
                    // The ct value must be empty, "community" or "none" for forward, use text and
                    // send file.
                    bool blLstActionCt = string.IsNullOrEmpty(obMsg.ct) || (obMsg.ct == "community") || obMsg.ct == "none";

                    // Reply: incoming only, listed in strActions, not blocked by "000", and
                    // allowed by HasMessageReplyPermission.
                    if (obMsg.io == "in" && strActions.Contains("reply") && blLstActionsReply && obMessageLogic.HasMessageReplyPermission(obMsg))
                    {
                        lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "reply.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("replytitle"), strId = "Reply" });
                    }

                    // True for any status other than 1, or for status 1 with no parent message and
                    // no child messages. A status-1 message with two children gives false, so no
                    // delete is offered.
                    bool blLstActionsDapprove = ((obMsg.intMsgStatus == 1 && string.IsNullOrEmpty(obMsg.strParentMessage) && (obMsg.lstChildMessages == null || obMsg.lstChildMessages.Count == 0)) || !(obMsg.intMsgStatus == 1));
                    // Delete: outgoing only; a status-2 message also needs a nonzero intInternet,
                    // while any other status does not.
                    if (obMsg.io == "out" && (obMsg.intMsgStatus != 2 || intInternet != 0) && strActions.Contains("delete") && blLstActionsDapprove)
                    {
                        lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("deletetitle"), strId = "Delete" });
                    }

                    // Starts true when the selected community reference is "0". Otherwise, and
                    // only when reply-type actions are allowed, it becomes true only if the
                    // community's message formatting mentions "person" or "group" and some members
                    // or groups are loaded; it stays false if "000" was given. A reference missing
                    // from lstComDetails gives index -1, the list indexer throws, and the catch
                    // skips refreshing the action list.
                    bool blCondition = DialogueLibCommonStaticData.strSelectedComRef == "0";
                    if (!blCondition && blLstActionsReply)
                    {
                        int intComIndex = obMessageLogic.lstComDetails.FindIndex(x => x.strId == DialogueLibCommonStaticData.strSelectedComRef);
                        bool blPersonAvailable = obCommonFun.FindKeyInString(obMessageLogic.lstComDetails[intComIndex].strNewMsgFormatting, "person");
                        bool blGroupAvailable = obCommonFun.FindKeyInString(obMessageLogic.lstComDetails[intComIndex].strNewMsgFormatting, "group");
                        bool blMemberAvailable = (obMessageLogic.lstMemberDt != null && obMessageLogic.lstMemberDt.Count > 0);
                        bool blGroupAvailable1 = (obMessageLogic.lstGroupDt != null && obMessageLogic.lstGroupDt.Count > 0);
                        blCondition = (blPersonAvailable || blGroupAvailable) && (blMemberAvailable || blGroupAvailable1);
                    }

                    // Status 2 gets the full action set below; status 3 gets only use text; other
                    // live statuses end with just reply and delete.
                    if (obMsg.intMsgStatus == 2)
                    {
                        // Call: any Personal message, but Group and Everyone messages only when
                        // incoming.
                        if ((obMsg.ty == "Personal")
                            || ((obMsg.ty == "Group")
                                    && obMsg.io == "in")
                            || ((obMsg.ty == "Everyone")
                                    && obMsg.io == "in"))
                        {
                                if (strActions.Contains("call"))
                                {
                                    lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "call.png", strMessageCounter = "", strName = "Call", strId = "Call" });
                                }
                        }

                        // Forward needs a non-Everyone type, no "000", an allowed ct, nonzero
                        // intInternet, "forward" in strActions and blCondition. Example: an
                        // incoming Personal status-2 message with strSubString "123", ct "none",
                        // intInternet 1, community reference "0", reply permission granted and
                        // strActions "reply,call,forward" yields Reply, Call, Forward in that
                        // order.
                        if ((obMsg.ty != "Everyone")
                            && blLstActionsReply
                            && (blLstActionCt)
                            && intInternet != 0 && strActions.Contains("forward") && blCondition)
                        {
                            lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "forwardoption.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("forwardtitle"), strId = "Forward" });
                        }

                        if (intInternet != 0 && strActions.Contains("usetext")
                            && blLstActionsReply && blLstActionCt && blCondition)
                        {
                            lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "usetext.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("usetexttitle"), strId = "UseText" });

                        }

                        // File actions require fl "Yes" and HasMessageSendFilePermission; saving
                        // needs nothing more than the action name, sending needs the same
                        // conditions as forward apart from the type, and adding needs nonzero
                        // intInternet.
                        if (obMsg.fl == "Yes")
                        {
                            if (obMessageLogic.HasMessageSendFilePermission(obMsg))
                            {
                                if (strActions.Contains("savefile"))
                                {
                                    lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "savefile.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("savefiletitle"), strId = "SaveFile" });
                                }


                                if (intInternet != 0 && strActions.Contains("sendfile")
                                    && blLstActionsReply && blLstActionCt && blCondition)
                                {
                                    lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "sendfile.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("sendfiletitle"), strId = "SendFile" });
                                }

                                if (intInternet != 0 && strActions.Contains("addfile"))
                                {
                                    lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "addfile.png", strMessageCounter = "", strName = "File", strId = "AddFile" });
                                }

                            }
                        }

                        // Notes and cases are offered only when a community other than "0" is
                        // selected; tasks and activities only need their action name.
                        if (strActions.Contains("addnote") && DialogueLibCommonStaticData.strSelectedComRef != "0")
                        {
                            lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "notes.png", strMessageCounter = "", strName = "Note", strId = "Notes" });
                        }

                        if (strActions.Contains("addtask"))
                        {
                            lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "addtask.png", strMessageCounter = "", strName = "Task", strId = "AddTask" });
                        }

                        if (strActions.Contains("addactivity"))
                        {
                            lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "addactivity.png", strMessageCounter = "", strName = "Activity", strId = "AddActivity" });
                        }
                        if (strActions.Contains("addcase") && DialogueLibCommonStaticData.strSelectedComRef != "0")
                        {
                            lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "addcase.png", strMessageCounter = "", strName = "Case", strId = "AddCase" });
                        }
                    }
                    else if (obMsg.intMsgStatus == 3 && strActions.Contains("usetext") && blLstActionsReply && blLstActionCt && blCondition)
                    {
                        lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "usetext.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("usetexttitle"), strId = "UseText" });
                    }

                }
                else
                {
                    // Non-live messages skip the permission and status checks: delete needs only
                    // its action name, forward also needs nonzero intInternet, and save file needs
                    // fl "Yes" with a nonzero intDownload.
                    if (strActions.Contains("delete"))
                    {
                        lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "deleteoption.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("deletetitle"), strId = "Delete" });
                    }

                    if (intInternet != 0 && strActions.Contains("forward"))
                    {
                        lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "forwardoption.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("forwardtitle"), strId = "Forward" });
                    }

                    if (obMsg.fl == "Yes")
                    {
                        if (obMsg.intDownload != 0)
                        {
                                    if (strActions.Contains("savefile"))
                                    {
                                        lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "savefile.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("savefiletitle"), strId = "SaveFile" });
                                    }
                        }
                    }
                }
                // Copy is added for both message kinds when intSystem is 1 or blRightClick is set.
                if (DialogueLibCommonStaticData.intSystem == 1 || DialogueLibCommonStaticData.blRightClick)
                {
                    if (strActions.Contains("copy"))
                    {
                        lstData.Add(new DialogueVisualPanelData() { strImagePath = DialogueLibCommonStaticData.strImagePath + "copy.png", strMessageCounter = "", strName = DialogueLibCommonStaticData.GetText("copytexttitle"), strId = "Copy" });
                    }
                }
                // Called even when no action matched, so lstData can be empty here.
                obVisualPanelList.DisplayVisualPanel(false, lstData, obSL.scbTransprent, obSL.scbAppBGColor, obSL.scbAppMainBodr, obSL.BdThickness1, obSL.BdThickness1, obSL.ffApp, obSL.dbContentFontSize, obSL.dbCounterFontSize, obSL.dbContentFontSize, 60, 24, 30, 20, 10, 88, true, false, false, false, "", "", false, true, true, 0, 0, false, false, false, false, null, null, null, null, null, false, true, false);
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "CreateMessageAction");
            }
        }

        /// <summary>
        /// Removes the attachment: puts back the no-file text, which makes the next click open the
        /// file dialog again, hides this image and empties both file fields.
        /// </summary>
        private void CancelImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                WarningTxt.Text = DialogueLibCommonStaticData.GetText("archivenofilealert");
                CancelImg.Visibility = Visibility.Hidden;
                strFilePath = "";
                strFileName = "";
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "CancelImg_MouseLeftButtonDown");
            }
        }

        /// <summary>
        /// While the no-file text shows, opens a file dialog; on OK the short name replaces the
        /// text and the full path and name are stored, while Cancel or closing leaves everything as
        /// it was. Once a file name shows, a click only reveals the remove image.
        /// </summary>
        private void WarningTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (WarningTxt.Text == DialogueLibCommonStaticData.GetText("archivenofilealert"))
                {
                    CancelImg.Visibility = Visibility.Hidden;

                    OpenFileDialog obAttachLocation = new OpenFileDialog();
                    bool? blResult = obAttachLocation.ShowDialog();

                    if (blResult == true)
                    {
                        WarningTxt.Text = obAttachLocation.SafeFileName;
                        strFilePath = obAttachLocation.FileName;
                        strFileName = obAttachLocation.SafeFileName;
                    }
                }
                else
                {
                    CancelImg.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "WarningTxt_MouseLeftButtonDown");
            }
        }

        /// <summary>
        /// Checking "everyone" clears the chosen person and group labels and hides all pickers with
        /// their selections cleared; a chosen community is left alone.
        /// </summary>
        private void SendEveryoneCb_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if(SendEveryoneCb.IsChecked == true)
                {
                    ResetSendGroup();
                    ResetSendPerson();
                    HideAllVisualPanel(true);
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "SendEveryoneCb_Checked");
            }
        }

        private void WarningTxt_MouseLeave(object sender, MouseEventArgs e)
        {
            WarningTxt.TextDecorations = null;
        }

        private void WarningTxt_MouseEnter(object sender, MouseEventArgs e)
        {
            WarningTxt.TextDecorations = TextDecorations.Underline;
        }

        /// <summary>
        /// Applies shared StyleLibrary fonts, colours and borders to the controls, so it must run
        /// after DesignSubMenu; a control left null by a failed design step throws into this catch.
        /// </summary>
        private void DesignStyle()
        {
            try
            {
                SubMenuBd.BorderThickness = obSL.BdThickness1;
                SubMenuBd.BorderBrush = obSL.scbAppMainBodr;
                SubMenuBd.CornerRadius = obSL.BdCornorRadius;

                SendComBd.BorderBrush = obSL.scbGrayColor;
                SendComBd.BorderThickness = obSL.BdThickness1;
                SendComBd.Background = obSL.scbAppBGColor;

                SendPersonBd.BorderBrush = obSL.scbGrayColor;
                SendPersonBd.BorderThickness = obSL.BdThickness1;
                SendPersonBd.Background = obSL.scbAppBGColor;

                SendGroupBd.BorderBrush = obSL.scbGrayColor;
                SendGroupBd.BorderThickness = obSL.BdThickness1;
                SendGroupBd.Background = obSL.scbAppBGColor;

                DeleteMsgTxt.FontFamily = obSL.ffApp;
                DeleteMsgTxt.FontSize = obSL.dbContentFontSize;
                DeleteMsgTxt.FontWeight = obSL.fwNormal;
                DeleteMsgTxt.Foreground = obSL.scbTextColor;

                YesTxt.FontFamily = obSL.ffApp;
                YesTxt.FontSize = obSL.dbContentFontSize;
                YesTxt.FontWeight = obSL.fwNormal;
                YesTxt.Foreground = obSL.scbTextColor;

                NoTxt.FontFamily = obSL.ffApp;
                NoTxt.FontSize = obSL.dbContentFontSize;
                NoTxt.FontWeight = obSL.fwNormal;
                NoTxt.Foreground = obSL.scbTextColor;

                SendComTxt.FontFamily = obSL.ffApp;
                SendComTxt.FontSize = obSL.dbContentFontSize;
                SendComTxt.FontWeight = obSL.fwNormal;
                SendComTxt.Foreground = obSL.scbTextColor;

                SendPersonTxt.FontFamily = obSL.ffApp;
                SendPersonTxt.FontSize = obSL.dbContentFontSize;
                SendPersonTxt.FontWeight = obSL.fwNormal;
                SendPersonTxt.Foreground = obSL.scbTextColor;

                SendGroupTxt.FontFamily = obSL.ffApp;
                SendGroupTxt.FontSize = obSL.dbContentFontSize;
                SendGroupTxt.FontWeight = obSL.fwNormal;
                SendGroupTxt.Foreground = obSL.scbTextColor;

                SendEveryoneCb.FontFamily = obSL.ffApp;
                SendEveryoneCb.FontSize = obSL.dbContentFontSize;
                SendEveryoneCb.FontWeight = obSL.fwNormal;
                SendEveryoneCb.Foreground = obSL.scbTextColor;

                WarningTxt.FontFamily = obSL.ffApp;
                WarningTxt.FontSize = obSL.dbContentFontSize;
                WarningTxt.FontWeight = obSL.fwNormal;
                WarningTxt.Foreground = obSL.scbTextColor;

                NoSenderWarningTxt.FontFamily = obSL.ffApp;
                NoSenderWarningTxt.FontSize = obSL.dbContentFontSize;
                NoSenderWarningTxt.FontWeight = obSL.fwNormal;
                NoSenderWarningTxt.Foreground = obSL.scbTextColor;

                NoteNameTxt.FontFamily = obSL.ffApp;
                NoteNameTxt.FontSize = obSL.dbContentFontSize;
                NoteNameTxt.FontWeight = obSL.fwNormal;
                NoteNameTxt.Foreground = obSL.scbTextColor;
                NoteNameTxt.MaxLength = DialogueUILib.StyleLibrary.Instance().intHundredMaxLength;

                SelectPersonBd.Background = obSL.scbAppMainColor;
                SelectGroupBd.Background = obSL.scbAppMainColor;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "DesignStyle");
            }
        }

        /// <summary>
        /// Order matters: XAML first so BaseGrid exists, then the helper that DesignSubMenu uses,
        /// then the fields that later handlers read, then building the controls and styling them.
        /// </summary>
        public SubMenu(bool isShowTopicContext, MessageLogic obMessageLogic)
        {
            InitializeComponent();
            obCommonFun = new DialogueLibCommonFunction();
            obCommonFun.evtShowProgress += ObCommonFun_evtShowProgress;

            this.isShowTopicContext = isShowTopicContext;
            this.obMessageLogic = obMessageLogic;
            DesignSubMenu();
            DesignStyle();
        }

        /// <summary>
        /// Passes the helper's progress signal on to evtShowProgress subscribers with the same
        /// sender and args.
        /// </summary>
        private void ObCommonFun_evtShowProgress(object sender, EventArgs e)
        {
            try
            {
                evtShowProgress?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Underlines a TextBlock on hover. The sender is either the TextBlock itself or an Image
        /// whose Tag holds the TextBlock; any other sender or Tag fails the cast and lands in the
        /// catch.
        /// </summary>
        private void txtMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock obText = null;
                if (sender is TextBlock)
                {
                    obText = (TextBlock)sender;
                }
                else
                {
                    obText = (TextBlock)((Image)sender).Tag;
                }
                obText.TextDecorations = TextDecorations.Underline;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "txtMouseEnter");
            }
        }

        /// <summary>
        /// Removes the underline that txtMouseEnter added, using the same sender rule.
        /// </summary>
        private void txtMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                TextBlock obText = null;
                if (sender is TextBlock)
                {
                    obText = (TextBlock)sender;
                }
                else
                {
                    obText = (TextBlock)((Image)sender).Tag;
                }
                obText.TextDecorations = null;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "txtMouseLeave");
            }
        }
    }
}
