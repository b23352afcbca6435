/*
 * Builds, in code, the header and footer around a message list: a filter bar with a message count,
 * in/out/all toggles and a member filter, a search box with an action menu, an archive caption and
 * an optional archive date picker. The constructor creates every control in DesignMsgComSubPart
 * and then styles them in UpdateStyle. The two MessageLogic flags isTopToBottomList and
 * isMessageEditInScroll decide where each part sits in MainGrid. User actions either change shared
 * state on obMessageLogic (search text followed by a message request) or raise events for the host
 * (date, action id, member, menu closed). DisplayDatePicker must run before any of the date
 * navigation members are used, because it is the only place that creates obOnlineDatePicker,
 * obNext, obPrev and obOkImage.
 */
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueUILib;
using DialogueVisualPanel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DialogueLibrary.CustomControl
{
    /// <summary>
    /// Interaction logic for MessageMasterSubPart.xaml
    /// </summary>    
    public partial class MessageMasterSubPart : UserControl
    {
        /// <summary>
        /// Debounce timer for the search box. Every text change restarts it, so its Tick runs 500
        /// ms after the last keystroke rather than once per keystroke.
        /// </summary>
        System.Windows.Threading.DispatcherTimer SearchTextChangeTimer = null;

        /// <summary>
        /// Shared message state. This control reads its layout flags, conversation members and
        /// selected community, writes strMsgSearchText, and asks it to request messages.
        /// </summary>
        MessageLogic obMessageLogic = null;
        /// <summary>
        /// Set inside DesignMsgComSubPart, not in the constructor. The search Tick and the context
        /// menu Opened handler read it later.
        /// </summary>
        Message.Logic.MessagesType obMessageType;
        /// <summary>
        /// Shared style source for the fonts, sizes, weights and brushes applied to the controls
        /// built here.
        /// </summary>
        StyleLibrary obFL = StyleLibrary.Instance();

        public Border FilterBdr;
        public Border NotyfyBd;

        public TextBlock OnlineArchivetxt;

        public StackPanel FilterStack;        
        public StackPanel MsgComSubPartStack;
        public StackPanel BottomMsgComSubPartStack;
        
        public StackPanel ComArchStack;
        public StackPanel AllComMsgStack;

        public Grid MainGrid;        
        public Grid BottomTextGrid;
        public Grid FilterGrid, SecondFilterGrid;
        public Grid MsgComMainGrid;
        public Grid ComArcGrid;
        public Grid SearchTextGrid;
        public Grid MessageEditorGrid;

        public TextBlock MessageNumberTxt;
        public TextBlock OutTxt;
        public TextBlock AllTxt;
        public TextBlock BottomInfoTxt;
        public TextBlock InTxt;

        public TextBlock AllMsgComTxt;
        public TextBlock AllMsgComInsTxt;
        public TextBlock RecieverSenderFilterTxt;

        public Label FilterToken1Lb;
        public Label FilterToken2Lb;
        public Label FilterToken3Lb;

        public PlaceHolderTextBox SearchTextTxt;

        public Image SearchTextImg;
        public Image ActionImg;

        /// <summary>
        /// Action menu source. DesignMsgComSubPart reads this field, not a parameter, so the
        /// constructor has to assign it before building the layout.
        /// </summary>
        List<DialogueVisualPanelData> lstMenuItem = null;
        public CheckBox SelectAllDeleteCb;
        DialogueLibCommonFunction obCommonFun;
        public ArchiveDateChange obArchiveDateChange;

        public DialogueVisualPanelList obRecieverSenderFilterVisualPanel;

        public ExtendedDatePicker obOnlineDatePicker;

        public event EventHandler evtCommunitySelection;
        public event EventHandler evtRecieverSenderFilterNameSelection;


        /// <summary>
        /// Each size array is paired with a unit array of the same length. obCommonFun.AddRowCol
        /// turns the pair into grid definitions. It is called with 1 for the Col arrays and 0 for
        /// the Row arrays, and always with DialogueLibCommonStaticData.intPercent as the last
        /// argument.
        /// </summary>
        double[] dbArrMsgComMainGridCol = { 0, 10, 0 };
        double[] dbArrMsgComMainGridColUnit = { 0, 3, 0 };
        double[] dbArrMsgComMainGridRow = { 10, 0 };
        double[] dbArrMsgComMainGridRowUnit = { 3, 4 };
        double[] dbArrFilterGridCol = { 10 };
        double[] dbArrFilterGridColUnit = { 1 };
        /// <summary>
        /// Ten SecondFilterGrid columns. Children use columns 1 to 7 and 9: count text in 1,
        /// separator labels in 2, 4 and 6, In/Out/All in 3, 5 and 7, and the member filter border
        /// in 9. Columns 0 and 8 stay empty as spacing.
        /// </summary>
        double[] dbArrSecondFilterGridCol = { 1, 13, 2, 17, 2, 27, 2, 21, 4, 119 };
        double[] dbArrSecondFilterGridColUnit = { 0, 1, 0, 0, 0, 0, 0, 0, 0, 1 };
        double[] dbArrMsgDisplayGridCol = { 10 };
        double[] dbArrMsgDisplayGridColUnit = { 3 };
        double[] dbArrMsgDisplayGridRow = { 20, 10 };
        double[] dbArrMsgDisplayGridRowUnit = { 0, 1 };
        double[] dbArrMsgDisplayGridArchiveRow = { 20 };
        double[] dbArrMsgDisplayGridArchiveRowUnit = { 0 };
        double[] dbArrBottomTextGridCol = { 0, 600 };
        double[] dbArrBottomTextGridColUnit = { 0, 0 };
        double[] dbArrComArcGridCol = { 5, 10, 5 };
        double[] dbArrComArcGridColUnit = { 3, 0, 3 };
        /// <summary>
        /// Search grid is two rows by three columns. The text box sits in row 1, column 0 and the
        /// action image in row 1, column 2. Row 0 and column 1 act as spacers.
        /// </summary>
        double[] dbArrSearchTextGridRow = { 10, 32 };
        double[] dbArrSearchTextGridRowUnit = { 0, 0 };
        double[] dbArrSearchTextGridCol = { 200, 10, 24 };
        double[] dbArrSearchTextGridColUnit = { 0, 0, 0 };

        /// <summary>
        /// Order matters here. InitializeComponent provides BaseGrid, which the layout code fills.
        /// lstMenuItem and obCommonFun must be set before DesignMsgComSubPart, which uses both.
        /// UpdateStyle comes last because it styles controls that only exist after the layout is
        /// built.
        /// </summary>
        public MessageMasterSubPart(MessageLogic obMessageLogic, Message.Logic.MessagesType obMessageType, bool isDisplayBottom, List<DialogueVisualPanelData> lstMenuItem)
        {
            InitializeComponent();
            this.lstMenuItem = lstMenuItem;
            this.obMessageLogic = obMessageLogic;
            obCommonFun = obMessageLogic.obCommonFun;
            DesignMsgComSubPart(obMessageType, isDisplayBottom);
            UpdateStyle();
        }

        public event EventHandler evtHideVisualPanel;

        /// <summary>
        /// Creates every control, places them with Grid attachments, and nests them into MainGrid.
        /// The nesting follows the top-to-bottom and in-scroll flags, and the message type decides
        /// whether the archive/all header is included.
        /// </summary>
        private void DesignMsgComSubPart(Message.Logic.MessagesType obMessageType, bool isDisplayBottom)
        {
            this.obMessageType = obMessageType;

            //StackPanel
            #region "StackPanel"
            MsgComSubPartStack = new StackPanel();
            Grid.SetColumn(MsgComSubPartStack, 1);
            MsgComSubPartStack.Orientation = Orientation.Vertical;

            BottomMsgComSubPartStack = new StackPanel();
            Grid.SetColumn(BottomMsgComSubPartStack, 1);
            Grid.SetRow(BottomMsgComSubPartStack, 1);
            BottomMsgComSubPartStack.Orientation = Orientation.Vertical;

            FilterStack = new StackPanel();
            FilterStack.Orientation = Orientation.Horizontal;

            ComArchStack = new StackPanel();
            ComArchStack.Orientation = Orientation.Horizontal;
            ComArchStack.HorizontalAlignment = HorizontalAlignment.Center;

            #endregion

            // Grid
            #region "Grid"
            MainGrid = new Grid();
            // MainGrid row layout. In-scroll mode gets one star row, because the editor lives
            // inside the scrolling stack. Top-to-bottom gets an Auto row for the editor above a
            // star row. Bottom-to-top gets a star row above an Auto row for the editor.
            if(obMessageLogic.isMessageEditInScroll)
            {
                RowDefinition objRowDefinition = new RowDefinition();
                objRowDefinition.Height = new GridLength((double)10, GridUnitType.Star);
                MainGrid.RowDefinitions.Add(objRowDefinition);
            }
            else
            {
                if(obMessageLogic.isTopToBottomList)
                {
                    RowDefinition objRowDefinition = new RowDefinition();
                    objRowDefinition.Height = GridLength.Auto;
                    MainGrid.RowDefinitions.Add(objRowDefinition);

                    objRowDefinition = new RowDefinition();
                    objRowDefinition.Height = new GridLength((double)10, GridUnitType.Star);
                    MainGrid.RowDefinitions.Add(objRowDefinition);
                }
                else
                {
                    RowDefinition objRowDefinition = new RowDefinition();
                    objRowDefinition.Height = new GridLength((double)10, GridUnitType.Star);
                    MainGrid.RowDefinitions.Add(objRowDefinition);

                    objRowDefinition = new RowDefinition();
                    objRowDefinition.Height = GridLength.Auto;
                    MainGrid.RowDefinitions.Add(objRowDefinition);
                }
                
            }
                        
            MessageEditorGrid = new Grid();
            MsgComMainGrid = new Grid();
            // MsgComMainGrid gets its rows only in bottom-to-top mode. There, MsgComSubPartStack
            // fills row 0 and BottomMsgComSubPartStack fills row 1. Column 1 holds both stacks and
            // is capped at 625 so the content does not grow wider than that.
            obCommonFun.AddRowCol(dbArrMsgComMainGridCol, dbArrMsgComMainGridColUnit, 1, MsgComMainGrid, DialogueLibCommonStaticData.intPercent);
            if (!obMessageLogic.isTopToBottomList) obCommonFun.AddRowCol(dbArrMsgComMainGridRow, dbArrMsgComMainGridRowUnit, 0, MsgComMainGrid, DialogueLibCommonStaticData.intPercent);
            MsgComMainGrid.ColumnDefinitions[1].MaxWidth = 625;
            
            FilterGrid = new Grid();
            obCommonFun.AddRowCol(dbArrFilterGridCol, dbArrFilterGridColUnit, 1, FilterGrid, DialogueLibCommonStaticData.intPercent);
            FilterGrid.HorizontalAlignment = HorizontalAlignment.Center;

            SecondFilterGrid = new Grid();
            obCommonFun.AddRowCol(dbArrSecondFilterGridCol, dbArrSecondFilterGridColUnit, 1, SecondFilterGrid, DialogueLibCommonStaticData.intPercent);

            SearchTextGrid = new Grid();
            obCommonFun.AddRowCol(dbArrSearchTextGridRow, dbArrSearchTextGridRowUnit, 0, SearchTextGrid, DialogueLibCommonStaticData.intPercent);
            obCommonFun.AddRowCol(dbArrSearchTextGridCol, dbArrSearchTextGridColUnit, 1, SearchTextGrid, DialogueLibCommonStaticData.intPercent);
            SearchTextGrid.HorizontalAlignment = HorizontalAlignment.Center;
            
            // Starts collapsed, so the search box and action image are hidden until something
            // outside this method shows the grid.
            SearchTextGrid.Visibility = Visibility.Collapsed;


            BottomTextGrid = new Grid();
            obCommonFun.AddRowCol(dbArrBottomTextGridCol, dbArrBottomTextGridColUnit, 1, BottomTextGrid, DialogueLibCommonStaticData.intPercent);
            
            // isDisplayBottom only toggles the instruction text grid's visibility. The grid is
            // built either way.
            if (isDisplayBottom)
            {
                BottomTextGrid.Visibility = Visibility.Visible;
            }
            else
            {
                BottomTextGrid.Visibility = Visibility.Collapsed;
            }

            AllComMsgStack = new StackPanel();
            AllComMsgStack.Orientation = Orientation.Vertical;
            AllComMsgStack.Margin = new Thickness(0, 10, 0, 10);
            
            ComArcGrid = new Grid();
            obCommonFun.AddRowCol(dbArrComArcGridCol, dbArrComArcGridColUnit, 1, ComArcGrid, DialogueLibCommonStaticData.intPercent);

            #endregion

            #region "TextBlock"

            MessageNumberTxt = new TextBlock();
            Grid.SetColumn(MessageNumberTxt, 1);
            MessageNumberTxt.Padding = new Thickness(0, 2, 0, 0);
            MessageNumberTxt.HorizontalAlignment = HorizontalAlignment.Left;
            // Placeholder count text shown until the real message count replaces it.
            MessageNumberTxt.Text = DialogueLibCommonStaticData.GetText("loadingmessagesmessage", "") + "...";

            InTxt = new TextBlock();
            // Tags "in", "out" and "all" label the three direction toggles. Each sits in its own
            // SecondFilterGrid column between the separator labels.
            InTxt.Tag = "in";
            Grid.SetColumn(InTxt, 3);
            InTxt.Text = DialogueLibCommonStaticData.GetText("intitle", "");
            InTxt.Cursor = Cursors.Hand;
            InTxt.Padding = new Thickness(4, 2, 4, 0);

            OutTxt = new TextBlock();
            OutTxt.Tag = "out";
            OutTxt.Text = DialogueLibCommonStaticData.GetText("outtitle", "");
            Grid.SetColumn(OutTxt, 5);
            OutTxt.Cursor = Cursors.Hand;
            OutTxt.Padding = new Thickness(4, 2, 4, 0);

            AllTxt = new TextBlock();
            AllTxt.Tag = "all";
            AllTxt.Text = DialogueLibCommonStaticData.GetText("alltitle", "");
            Grid.SetColumn(AllTxt, 7);
            AllTxt.Cursor = Cursors.Hand;
            AllTxt.Padding = new Thickness(4, 2, 4, 0);

            BottomInfoTxt = new TextBlock();
            BottomInfoTxt.TextWrapping = TextWrapping.Wrap;
            Grid.SetColumn(BottomInfoTxt, 1);
            BottomInfoTxt.Text = DialogueLibCommonStaticData.GetText("messageinstructions", "");
            BottomInfoTxt.Padding = new Thickness(0);

            AllMsgComTxt = new TextBlock();
            // When the message type's numeric value is 0 the caption is just the "all" title. Any
            // other type appends the archive title in parentheses.
            AllMsgComTxt.Text = (int)obMessageType == 0 ? DialogueLibCommonStaticData.GetText("alltitle","") : DialogueLibCommonStaticData.GetText("alltitle", "") + " (" + DialogueLibCommonStaticData.GetText("archivetitle","")+")";
            AllMsgComTxt.VerticalAlignment = VerticalAlignment.Center;

            AllMsgComInsTxt = new TextBlock();
            AllMsgComInsTxt.Text = "Select " + obMessageLogic.strCommunityDisplay + " to send messages.";
            // Visible only for message type 0, which matches the caption choice above.
            AllMsgComInsTxt.Visibility = (int)obMessageType == 0 ? Visibility.Visible : Visibility.Collapsed;

            #endregion

            #region "Label"

            FilterToken1Lb = new Label();
            Grid.SetColumn(FilterToken1Lb, 2);
            FilterToken1Lb.Padding = new Thickness(0, 2, 0, 2);
            FilterToken1Lb.Content = "|";
            

            FilterToken2Lb = new Label();
            Grid.SetColumn(FilterToken2Lb, 4);
            FilterToken2Lb.Padding = new Thickness(0, 2, 0, 2);
            FilterToken2Lb.Content = "|";
            

            FilterToken3Lb = new Label();
            Grid.SetColumn(FilterToken3Lb, 6);
            FilterToken3Lb.Padding = new Thickness(0, 2, 0, 2);
            FilterToken3Lb.Content = "|";
            
            #endregion

            #region "TextBox"

            SearchTextTxt = new PlaceHolderTextBox();
            // Text changes only restart the debounce timer. The real work happens in
            // SearchTextChangeTimer_Tick.
            SearchTextTxt.TextChanged += SearchTextTxt_TextChanged;
            SearchTextTxt.PlaceHolderText = DialogueLibCommonStaticData.GetText("searchtitle", "");
            Grid.SetRow(SearchTextTxt, 1);
            #endregion

            #region "Image"

            SearchTextImg = new Image();
            obCommonFun.ChangeImage("search.png", SearchTextImg);
            RenderOptions.SetBitmapScalingMode(SearchTextImg, BitmapScalingMode.HighQuality);
            Grid.SetRow(SearchTextImg, 1);
            Grid.SetColumn(SearchTextImg, 2);

           // 500 ms quiet period. Typing "hello" quickly gives five TextChanged calls but one
           // Tick.
           SearchTextChangeTimer = new System.Windows.Threading.DispatcherTimer();
           SearchTextChangeTimer.Interval = TimeSpan.FromMilliseconds(500);
            SearchTextChangeTimer.Tick += SearchTextChangeTimer_Tick;

            ActionImg = new Image();
            obCommonFun.ChangeImage("more.png", ActionImg);
            ActionImg.ToolTip = "Actions";
            RenderOptions.SetBitmapScalingMode(ActionImg, BitmapScalingMode.HighQuality);            
            ActionImg.Cursor = Cursors.Hand;
            // The action image appears only when there is at least one menu item. A null or empty
            // list collapses it, so no empty menu can be opened.
            if (lstMenuItem != null && lstMenuItem.Count > 0)
            {
                ActionImg.ContextMenu = MakeContextMenuForItem(lstMenuItem);
            }
            else
            {
                ActionImg.Visibility = Visibility.Collapsed;
            }
            
            Grid.SetRow(ActionImg, 1);
            Grid.SetColumn(ActionImg, 2);
            #endregion

            #region "CheckBox"

            SelectAllDeleteCb = new CheckBox();
            Grid.SetRow(SelectAllDeleteCb, 1);
            SelectAllDeleteCb.Content = "Select All";
            SelectAllDeleteCb.VerticalAlignment = VerticalAlignment.Bottom;
            SelectAllDeleteCb.VerticalContentAlignment = VerticalAlignment.Center;
            SelectAllDeleteCb.Margin = new Thickness(3, 0, 0, 0);
             
            #endregion

            #region "Border"
            // Bordered holder for the member filter text in column 9. It starts collapsed and
            // shows only when something outside this method makes it visible.
            FilterBdr = new Border();            
            Grid.SetColumn(FilterBdr, 9);
            FilterBdr.Visibility = Visibility.Collapsed;

            
            RecieverSenderFilterTxt = new TextBlock();            
            RecieverSenderFilterTxt.Cursor = Cursors.Hand;
            RecieverSenderFilterTxt.Padding = new Thickness(4, 2, 4, 0);
            // Clicking the member filter text toggles the member list panel.
            RecieverSenderFilterTxt.MouseLeftButtonDown += RecieverSenderFilterTxt_MouseLeftButtonDown;
            RecieverSenderFilterTxt.ToolTip = "Filter by conversation member.";
            

            // An 8 by 8 border with corner radius 4 renders as a red dot. It sits beside the
            // filter bar and is toggled by ShowNotification.
            NotyfyBd = new Border();            
            NotyfyBd.Width = 8;
            NotyfyBd.Height = 8;
            NotyfyBd.CornerRadius = new CornerRadius(4);
            NotyfyBd.Background = new SolidColorBrush(Colors.Red);
            NotyfyBd.Margin = new Thickness(3, 0, 0, 0);
            NotyfyBd.VerticalAlignment = VerticalAlignment.Top;
            NotyfyBd.Visibility = Visibility.Collapsed;

            #endregion

            #region "Panels"
            // List of conversation members. Picking one raises evtSelected, handled below. It
            // starts collapsed and is filled each time it is opened.
            obRecieverSenderFilterVisualPanel = new DialogueVisualPanelList();
            obRecieverSenderFilterVisualPanel.evtSelected += ObRecieverSenderFilterVisualPanel_evtSelected;
            obRecieverSenderFilterVisualPanel.Margin = new Thickness(0, 10, 0, 0);
            obRecieverSenderFilterVisualPanel.Visibility = Visibility.Collapsed;
            #endregion

            // Message shown in online archive mode. It starts collapsed and is styled here
            // directly, not in UpdateStyle.
            OnlineArchivetxt = new TextBlock();
            OnlineArchivetxt.HorizontalAlignment = HorizontalAlignment.Center;
            OnlineArchivetxt.Margin = new Thickness(0, 10, 0, 10);
            OnlineArchivetxt.FontFamily = obFL.ffApp;
            OnlineArchivetxt.FontSize = obFL.dbContentFontSize;
            OnlineArchivetxt.FontWeight =obFL.fwSemiBold;
            OnlineArchivetxt.Foreground = obFL.scbTextColor;
            OnlineArchivetxt.Text = "Press Submit Button to get message of selected date.....";
            OnlineArchivetxt.Visibility = Visibility.Collapsed;

            //FilterGridChild
            FilterBdr.Child = RecieverSenderFilterTxt;
            //Second Filter Grid
            SecondFilterGrid.Children.Add(MessageNumberTxt);
            // Order of Children.Add does not matter here. Position comes from the Grid.SetColumn
            // values set above.
            SecondFilterGrid.Children.Add(FilterToken1Lb);
            SecondFilterGrid.Children.Add(InTxt);
            SecondFilterGrid.Children.Add(FilterToken2Lb);
            SecondFilterGrid.Children.Add(OutTxt);
            SecondFilterGrid.Children.Add(FilterToken3Lb);
            SecondFilterGrid.Children.Add(AllTxt);
            SecondFilterGrid.Children.Add(FilterBdr);
            //second filter stack
            FilterStack.Children.Add(SecondFilterGrid);
            FilterStack.Children.Add(NotyfyBd);
            
            //filter grid
            //filter stack
            FilterGrid.Children.Add(FilterStack);
            
            //Search Text Grid
            SearchTextGrid.Children.Add(SearchTextTxt);
            SearchTextGrid.Children.Add(ActionImg);
            //Bottom Text Grid
            BottomTextGrid.Children.Add(BottomInfoTxt);
            ComArcGrid.Children.Add(AllMsgComTxt);
            ComArchStack.Children.Add(ComArcGrid);
            
            // Top-to-bottom layout. The archive/all header is added only for a non-zero message
            // type and always goes above the filter bar.
            if (obMessageLogic.isTopToBottomList == true)
            {
                AllComMsgStack.Children.Add(ComArchStack);
                // In-scroll mode puts the editor inside the stack, between the header and the
                // filter bar, so it scrolls with the content.
                if (obMessageLogic.isMessageEditInScroll)
                {
                    if ((int)obMessageType != 0)
                        MsgComSubPartStack.Children.Add(AllComMsgStack);
                    MsgComSubPartStack.Children.Add(MessageEditorGrid);
                    MsgComSubPartStack.Children.Add(FilterGrid);
                    MsgComSubPartStack.Children.Add(obRecieverSenderFilterVisualPanel);                    
                    MsgComSubPartStack.Children.Add(SearchTextGrid);
                    MsgComSubPartStack.Children.Add(OnlineArchivetxt);
                    MsgComMainGrid.Children.Add(MsgComSubPartStack);
                    MainGrid.Children.Add(MsgComMainGrid);
                }
                else {
                    if ((int)obMessageType != 0)
                        MsgComSubPartStack.Children.Add(AllComMsgStack);
                    MsgComSubPartStack.Children.Add(FilterGrid);
                    MsgComSubPartStack.Children.Add(obRecieverSenderFilterVisualPanel);                    
                    MsgComSubPartStack.Children.Add(SearchTextGrid);
                    MsgComSubPartStack.Children.Add(OnlineArchivetxt);
                    MsgComMainGrid.Children.Add(MsgComSubPartStack);
                    // The list part goes to MainGrid row 1 (star) and the editor stays in row 0
                    // (Auto). The editor is capped at 625 like the content column and is left
                    // aligned.
                    Grid.SetRow(MsgComMainGrid, 1);
                    MessageEditorGrid.Margin = new Thickness(20, 0, 20, 0);
                    MessageEditorGrid.MaxWidth = 625;
                    MessageEditorGrid.HorizontalAlignment = HorizontalAlignment.Left;
                    MainGrid.Children.Add(MessageEditorGrid);
                    MainGrid.Children.Add(MsgComMainGrid);
                }
            }            
            else
            {
                AllComMsgStack.Children.Add(ComArchStack);
                // Bottom-to-top layout. The upper stack is bottom aligned so its content hugs the
                // lower stack. The member list goes into that upper stack, so it opens above the
                // filter bar, while filter and search go into the lower stack.
                MsgComSubPartStack.VerticalAlignment = VerticalAlignment.Bottom;
                if (obMessageLogic.isMessageEditInScroll)
                {                    
                    BottomMsgComSubPartStack.Children.Add(FilterGrid);
                    MsgComSubPartStack.Children.Add(obRecieverSenderFilterVisualPanel);                    
                    BottomMsgComSubPartStack.Children.Add(SearchTextGrid);
                    BottomMsgComSubPartStack.Children.Add(MessageEditorGrid);

                    // For a non-zero message type the archive/all header goes last, below the
                    // filter, search and editor.
                    if ((int)obMessageType != 0)
                        BottomMsgComSubPartStack.Children.Add(AllComMsgStack);

                    MsgComMainGrid.Children.Add(MsgComSubPartStack);
                    MsgComMainGrid.Children.Add(BottomMsgComSubPartStack);

                    MainGrid.Children.Add(MsgComMainGrid);
                }
                else
                {                    
                    BottomMsgComSubPartStack.Children.Add(FilterGrid);
                    MsgComSubPartStack.Children.Add(obRecieverSenderFilterVisualPanel);                    
                    BottomMsgComSubPartStack.Children.Add(SearchTextGrid);

                    if ((int)obMessageType != 0)
                        BottomMsgComSubPartStack.Children.Add(AllComMsgStack);

                    MsgComMainGrid.Children.Add(MsgComSubPartStack);
                    MsgComMainGrid.Children.Add(BottomMsgComSubPartStack);                    

                    // The editor goes in MainGrid row 1, the Auto row below the star row holding
                    // the list part. It is capped at 625 and left aligned like the top-to-bottom
                    // case.
                    Grid.SetRow(MessageEditorGrid, 1);
                    MessageEditorGrid.Margin = new Thickness(20, 0, 20, 0);
                    MessageEditorGrid.MaxWidth = 625;
                    MessageEditorGrid.HorizontalAlignment = HorizontalAlignment.Left;
                    MainGrid.Children.Add(MsgComMainGrid);
                    MainGrid.Children.Add(MessageEditorGrid);
                }
            }
            // BaseGrid comes from the XAML part of this class. Everything built above becomes
            // visible only once attached here.
            BaseGrid.Children.Add(MainGrid);
        }
        /// <summary>
        /// Adds a prev / date / next / submit row to column 2 of ComArcGrid and creates the date
        /// fields used by the handlers below. The handlers and SetFirstDateToOnlineArchive reach
        /// obOnlineDatePicker and obNext. Before this runs those are null, and the resulting
        /// exceptions are only logged.
        /// </summary>
        public void DisplayDatePicker()
        {
            try { 
             StackPanel onlineArchiveSp = new StackPanel();
            onlineArchiveSp.Orientation = Orientation.Vertical;

            StackPanel panelSp=new StackPanel();
            panelSp.Orientation = Orientation.Horizontal;

            obPrev = new Image();
            obPrev.Height = 24;
            obPrev.Width = 24;
            obPrev.VerticalAlignment = VerticalAlignment.Center;
            obPrev.Margin = new Thickness(0, 0, 10, 0);
            obCommonFun.ChangeImage("prev.png", obPrev);
            obPrev.Cursor = Cursors.Hand;
            obPrev.MouseEnter += Obprev_MouseEnter;
            obPrev.MouseLeave += Obprev_MouseLeave;
            obPrev.MouseLeftButtonDown += Obprev_MouseLeftButtonDown;

            obNext = new Image();
            obNext.Height = 24;
            obNext.Width = 24;
            // Next starts disabled at half opacity. It turns on only once a date earlier than
            // DisplayDateEnd is selected.
            obNext.IsEnabled = false;
            obNext.Opacity = 0.5;
            obNext.VerticalAlignment = VerticalAlignment.Center;
            obCommonFun.ChangeImage("next.png", obNext);
            obNext.Cursor = Cursors.Hand;
            // All three images share the same hover handlers, so half opacity means both "hovered"
            // and "disabled".
            obNext.MouseEnter += Obprev_MouseEnter;
            obNext.MouseLeave += Obprev_MouseLeave;
            obNext.MouseLeftButtonDown += ObNext_MouseLeftButtonDown;
            obNext.Margin = new Thickness(10, 0, 0, 0);

            obOkImage = new Image();
            obOkImage.Height = 24;
            obOkImage.Width = 24;
            obOkImage.VerticalAlignment = VerticalAlignment.Center;
            obCommonFun.ChangeImage("submit.png", obOkImage);
            obOkImage.Cursor = Cursors.Hand;
            obOkImage.MouseEnter += Obprev_MouseEnter;
            obOkImage.MouseLeave += Obprev_MouseLeave;
            obOkImage.MouseLeftButtonDown += ObOkImage_MouseLeftButtonDown; ;
            obOkImage.Margin = new Thickness(10, 0, 0, 0);

            obOnlineDatePicker = new ExtendedDatePicker();
            // The last reachable date is yesterday. The Next handlers compare SelectedDate against
            // this value to decide whether stepping forward is allowed.
            obOnlineDatePicker.DisplayDateEnd= DateTime.Today.AddDays(-1);
            obOnlineDatePicker.SelectedDateChanged+= ObOnlineDatePicker_SelectedDateChanged;
            
            obOnlineDatePicker.Editable = false;
            obOnlineDatePicker.FontFamily = obFL.ffApp;
            obOnlineDatePicker.FontSize = obFL.dbContentFontSize;
            obOnlineDatePicker.FontWeight = obFL.fwSemiBold;
            obOnlineDatePicker.Foreground = obFL.scbTextColor;
            
            panelSp.Children.Add(obPrev);
            panelSp.Children.Add(obOnlineDatePicker);
            panelSp.Children.Add(obNext);
            panelSp.Children.Add(obOkImage);            

            onlineArchiveSp.Children.Add(panelSp);
            // Column 2 is the right-hand column of ComArcGrid. The caption AllMsgComTxt has no
            // column set, so it stays in column 0.
            Grid.SetColumn(onlineArchiveSp,2);
            ComArcGrid.Children.Add(onlineArchiveSp);
        }
        catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the selected date as a "yyyy-MM-dd" string, passed as the event sender (for
        /// example 2 March of a year becomes "YYYY-03-02"). With no date selected, .Value throws,
        /// the catch logs it, and no event is raised.
        /// </summary>
        private void ObOkImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DateTime obSelectedDate = obOnlineDatePicker.SelectedDate.Value;
                string strSelectedDate = obSelectedDate.ToString("yyyy-MM-dd");
                evtSelectedDate?.Invoke(strSelectedDate, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Steps the date forward one day, but never past DisplayDateEnd. Setting SelectedDate also
        /// fires ObOnlineDatePicker_SelectedDateChanged, which updates obNext the same way.
        /// </summary>
        private void ObNext_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image obImage = sender as Image;
                // The comparison is lifted over the nullable date, so with no selection it is
                // false and Next is disabled. Example: end is yesterday and the selection is two
                // days ago. The selection becomes yesterday, equals the end, and Next disables.
                if(obOnlineDatePicker.SelectedDate< obOnlineDatePicker.DisplayDateEnd)
                {
                    obOnlineDatePicker.SelectedDate = obOnlineDatePicker.SelectedDate.Value.AddDays(1);
                    if(obOnlineDatePicker.SelectedDate==obOnlineDatePicker.DisplayDateEnd)
                    {
                        obImage.IsEnabled = false;
                        obImage.Opacity = 0.5;
                    }
                    else
                    {
                        obImage.IsEnabled = true;
                        obImage.Opacity = 1;
                    }
                }
                else
                {
                    obImage.IsEnabled = false;
                    obImage.Opacity = 0.5;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Steps back one day with no lower bound. The result is always before yesterday, so Next
        /// is re-enabled. With no date selected, .Value throws and the exception is only logged.
        /// </summary>
        private void Obprev_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                obOnlineDatePicker.SelectedDate = obOnlineDatePicker.SelectedDate.Value.AddDays(-1);
                if(obOnlineDatePicker.SelectedDate<obOnlineDatePicker.DisplayDateEnd)
                {
                    obNext.IsEnabled = true;
                    obNext.Opacity = 1;
                }
                else
                {
                    obNext.IsEnabled = false;
                    obNext.Opacity = 0.5;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// On leave, restores full opacity only for enabled images. Disabled ones stay at 0.5, so
        /// leaving does not make a disabled Next look active.
        /// </summary>
        private void Obprev_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Image obImage = sender as Image;
                if (obImage.IsEnabled)
                    obImage.Opacity = 1;
                else
                    obImage.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Hover dims to 0.5 for every image, enabled or not.
        /// </summary>
        private void Obprev_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Image obImage = sender as Image;
                obImage.Opacity = 0.5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Selects yesterday, which equals DisplayDateEnd. Through SelectedDateChanged this
        /// disables Next.
        /// </summary>
        public void SetFirstDateToOnlineArchive()
        {
            try
            {
                obOnlineDatePicker.SelectedDate = DateTime.Today.AddDays(-1);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs for user picks and for the programmatic date changes made by Prev, Next and
        /// SetFirstDateToOnlineArchive, so Next's enabled state always matches the new date. A
        /// cleared selection leaves Next as it was.
        /// </summary>
        private void ObOnlineDatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                
                if (obOnlineDatePicker.SelectedDate != null)
                {
                    if (obOnlineDatePicker.SelectedDate < obOnlineDatePicker.DisplayDateEnd)
                    {
                        obNext.IsEnabled = true;
                        obNext.Opacity = 1;
                    }
                    else
                    {
                        obNext.IsEnabled = false;
                        obNext.Opacity = 0.5;
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// The null check covers text changes raised before the timer is created later in
        /// DesignMsgComSubPart.
        /// </summary>
        private void SearchTextTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (SearchTextChangeTimer != null)
                {
                    SearchTextChangeTimer.Stop();
                    SearchTextChangeTimer.Start();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Debounced search. It stores the new text in obMessageLogic and requests messages only
        /// when the text really changed and is empty or at least three characters long.
        /// </summary>
        private void SearchTextChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping makes the timer one-shot. Without it, Tick would repeat every 500 ms.
                SearchTextChangeTimer.Stop();
                // Placeholder text counts as an empty search, so a box showing only its hint
                // clears the filter.
                string strSearch = SearchTextTxt.Text != SearchTextTxt.PlaceHolderText ? SearchTextTxt.Text : "";
                // Unchanged text does nothing. This skips requests when the user types and then
                // deletes back to the same query.
                if (strSearch != obMessageLogic.strMsgSearchText)
                {
                    obMessageLogic.strMsgSearchText = strSearch;
                    // The lowercased text is handed to RemovePunctuationsGetArr on the shared
                    // logic object before any request is made.
                    this.obMessageLogic.RemovePunctuationsGetArr(strSearch.ToLower());
                    // Example: "ab" is stored but sends no request. "abc" sends one, and clearing
                    // the box to "" sends one to reload the unfiltered list.
                    if (obMessageLogic.strMsgSearchText.Length == 0 || obMessageLogic.strMsgSearchText.Length >= 3)
                        this.obMessageLogic.CallRequestMessageAsync(this.Dispatcher, obMessageType, false, true, false, false);
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
              
            }
        }

        private void SelectAllDeleteCb_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Toggles the member list: it is opened through DisplayFilterList when not visible and
        /// collapsed otherwise.
        /// </summary>
        private void RecieverSenderFilterTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(obRecieverSenderFilterVisualPanel.Visibility!=Visibility.Visible)
            DisplayFilterList();
            else
            obRecieverSenderFilterVisualPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Raises evtHideVisualPanel with "Filter" as sender before showing the member list. It
        /// then refills the list from obMessageLogic.lstConversationMembers using the shared style
        /// brushes, fonts and fixed sizing arguments.
        /// </summary>
        public void DisplayFilterList()
        {
            try
            {
                if (evtHideVisualPanel != null)
                {
                    evtHideVisualPanel("Filter", null);
                }

                obRecieverSenderFilterVisualPanel.Visibility = Visibility.Visible;
                obRecieverSenderFilterVisualPanel.DisplayVisualPanel(true, obMessageLogic.lstConversationMembers
                                                          , obFL.scbAppMainBodr
                                                         , obFL.scbAppBGColor
                                                         , obFL.scbAppMainBodr
                                                         , obFL.BdThickness1, obFL.BdThickness1
                                                         , obFL.ffApp
                                                         , obFL.dbMenuFontSize
                                                         , obFL.dbCounterFontSize
                                                         , obFL.dbContentFontSize
                                                         , 80, 48, 30, 36, 5
                                                         , 256, false, false, true, false
                                                         , "Search", "", false
                                                         , true, true
                                                         , 0, 0, false, false
                                                         , false, false, null
                                                         , null, null, null, null, false, true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The panel raises evtSelected with the chosen DialogueVisualPanelData as sender. The list
        /// closes, the filter text shows its strName, and the same sender and args are forwarded to
        /// evtRecieverSenderFilterNameSelection.
        /// </summary>
        private void ObRecieverSenderFilterVisualPanel_evtSelected(object sender, EventArgs e)
        {
            try
            {
                obRecieverSenderFilterVisualPanel.Visibility = Visibility.Collapsed;
                RecieverSenderFilterTxt.Text = ((DialogueVisualPanelData)sender).strName;
                if (evtRecieverSenderFilterNameSelection != null)
                {
                    evtRecieverSenderFilterNameSelection(sender, e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
        /// <summary>
        /// Uses Dispatcher.BeginInvoke, so it can be called from any thread. The dot's visibility
        /// changes later on the UI thread, not before this method returns.
        /// </summary>
        public void ShowNotification(bool isVisible)
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    try
                    {
                        if (isVisible == false) NotyfyBd.Visibility = Visibility.Visible;
                        else
                             NotyfyBd.Visibility = Visibility.Collapsed;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }

                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }
        /// <summary>
        /// Applies the shared fonts and colours to the controls built in DesignMsgComSubPart, so it
        /// must run after that method. MessageNumberTxt and AllMsgComTxt get bold weight, most of
        /// the other text gets normal weight.
        /// </summary>
        private void UpdateStyle()
        {
            try
            {
                
                MessageNumberTxt.FontFamily = obFL.ffApp;
                MessageNumberTxt.FontSize = obFL.dbContentFontSize;
                MessageNumberTxt.FontWeight = obFL.fwBold;
                MessageNumberTxt.Foreground = obFL.scbTextColor;

                FilterToken1Lb.FontFamily = obFL.ffApp;
                FilterToken1Lb.FontSize = obFL.dbContentFontSize;
                FilterToken1Lb.FontWeight = obFL.fwNormal;
                FilterToken1Lb.Foreground = obFL.scbTextColor;

                InTxt.FontFamily = obFL.ffApp;
                InTxt.FontSize = obFL.dbContentFontSize;
                InTxt.FontWeight = obFL.fwNormal;
                InTxt.Foreground = obFL.scbTextColor;

                FilterToken2Lb.FontFamily = obFL.ffApp;
                FilterToken2Lb.FontSize = obFL.dbContentFontSize;
                FilterToken2Lb.FontWeight = obFL.fwNormal;
                FilterToken2Lb.Foreground = obFL.scbTextColor;

                OutTxt.FontFamily = obFL.ffApp;
                OutTxt.FontSize = obFL.dbContentFontSize;
                OutTxt.FontWeight = obFL.fwNormal;
                OutTxt.Foreground = obFL.scbTextColor;                

                FilterToken3Lb.FontFamily = obFL.ffApp;
                FilterToken3Lb.FontSize = obFL.dbContentFontSize;
                FilterToken3Lb.FontWeight = obFL.fwNormal;
                FilterToken3Lb.Foreground = obFL.scbTextColor;

                AllTxt.FontFamily = obFL.ffApp;
                AllTxt.FontSize = obFL.dbContentFontSize;
                AllTxt.FontWeight = obFL.fwNormal;
                AllTxt.Foreground = obFL.scbTextColor;

                AllMsgComTxt.FontFamily = obFL.ffApp;
                AllMsgComTxt.FontSize = obFL.dbContentFontSize;
                AllMsgComTxt.FontWeight = obFL.fwBold;
                AllMsgComTxt.Foreground = obFL.scbTextColor;

                AllMsgComInsTxt.FontFamily = obFL.ffApp;
                AllMsgComInsTxt.FontSize = obFL.dbContentFontSize;
                AllMsgComInsTxt.FontWeight = obFL.fwNormal;
                AllMsgComInsTxt.Foreground = obFL.scbTextColor;

                RecieverSenderFilterTxt.FontFamily = obFL.ffApp;
                RecieverSenderFilterTxt.FontSize = obFL.dbContentFontSize;
                RecieverSenderFilterTxt.FontWeight = obFL.fwNormal;
                RecieverSenderFilterTxt.Foreground = obFL.scbTextColor;

                FilterBdr.BorderBrush = obFL.scbGrayColor;
                FilterBdr.BorderThickness = obFL.BdThickness1;

                BottomInfoTxt.FontFamily = obFL.ffApp;
                BottomInfoTxt.FontSize = obFL.dbContentFontSize;
                BottomInfoTxt.FontWeight = obFL.fwNormal;
                BottomInfoTxt.Foreground = obFL.scbTextColor;

                
                SearchTextTxt.FontFamily = obFL.ffApp;
                SearchTextTxt.FontSize = obFL.dbContentFontSize;
                SearchTextTxt.FontWeight = obFL.fwNormal;
                SearchTextTxt.Foreground = obFL.scbTextColor;
                SearchTextTxt.Padding = new Thickness(4);

                SelectAllDeleteCb.FontFamily = obFL.ffApp;
                SelectAllDeleteCb.FontSize = obFL.dbContentFontSize;
                SelectAllDeleteCb.FontWeight = obFL.fwNormal;
                SelectAllDeleteCb.Foreground = obFL.scbTextColor;
            }
            catch (Exception ex)
            {
                // Style failures are shown in a message box only when
                // DialogueLibCommonStaticData.blDisplayException is set. Otherwise they are
                // ignored.
                if (DialogueLibCommonStaticData.blDisplayException) MessageBox.Show(ex.Message, "UpdateStyleMessageCommuinicator");
            }
        }
        /// <summary>
        /// Builds one menu item per list entry, each with a 16 by 16 icon from strImagePath and the
        /// entry's strName as header. A null list returns null. An exception mid-loop returns the
        /// menu with the items added so far.
        /// </summary>
        public ContextMenu MakeContextMenuForItem(List<DialogueVisualPanelData> lstMenu)
        {
            ContextMenu objContextMenu = null;
            try
            {
                if (lstMenu != null)
                {
                    objContextMenu = new ContextMenu();

                    objContextMenu.Opened += ContextMenu1_Opened;
                    objContextMenu.Closed += ContextMenu1_Closed;


                    foreach (DialogueVisualPanelData item in lstMenu)
                    {
                        Image objImage = new Image();
                        obCommonFun.ChangeImage(item.strImagePath, objImage);
                        objImage.Height = 16;
                        objImage.Width = 16;
                        RenderOptions.SetBitmapScalingMode(objImage, BitmapScalingMode.HighQuality);

                        MenuItem objMenu = new MenuItem();
                        objMenu.Header = item.strName;
                        // The data item is kept on Tag so the click and Opened handlers can read
                        // its strId and strType.
                        objMenu.Tag = item;
                        objMenu.Click += MenuItem1_Click;
                        objMenu.Icon = objImage;
                        objMenu.FontFamily = StyleLibrary.Instance().ffApp;
                        objMenu.FontWeight = StyleLibrary.Instance().fwNormal;
                        objMenu.FontSize = StyleLibrary.Instance().dbContentFontSize;
                        objMenu.Foreground = StyleLibrary.Instance().scbTextColor;

                        objContextMenu.Items.Add(objMenu);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return objContextMenu;
        }
        public event EventHandler evtContextClose;

        /// <summary>
        /// Forwards menu closing to the host through evtContextClose, with null sender and args.
        /// </summary>
        private void ContextMenu1_Closed(object sender, RoutedEventArgs e)
        {
            try
            {
                evtContextClose?.Invoke(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public event EventHandler evtSelectConversation;

        public event EventHandler evtSelectedDate;

        private Image obPrev;
        private Image obNext;
        private Image obOkImage;

        /// <summary>
        /// Raises evtSelectAction with the clicked entry's strId as the event sender.
        /// </summary>
        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem objMenuItem = (MenuItem)sender;
                string strSelectedItemId = ((DialogueVisualPanelData)objMenuItem.Tag).strId;
                evtSelectAction?.Invoke(strSelectedItemId, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public event EventHandler evtSelectAction;

        /// <summary>
        /// Adjusts item visibility each time the menu opens, so it reflects the community selected
        /// at that moment. Only live message types are adjusted. For other types the items keep
        /// whatever visibility they last had.
        /// </summary>
        private void ContextMenu1_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.obMessageType == DialogueLibrary.CustomControl.Message.Logic.MessagesType.live)
                {
                    ContextMenu objSender = sender as ContextMenu;
                    foreach (MenuItem item in objSender.Items)
                    {
                        // With the selected community's strId equal to "0", only items whose
                        // strType is "none" stay visible. For any other community every item is
                        // shown.
                        if (obMessageLogic.obSelectedCommunity.strId == "0" && ((((DialogueVisualPanelData)item.Tag).strType) != "none"))
                            item.Visibility = Visibility.Collapsed;
                        else
                            item.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
