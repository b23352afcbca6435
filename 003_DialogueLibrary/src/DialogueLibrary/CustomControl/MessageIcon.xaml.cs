using DialogueLibrary.Logic;
using DialogueUILib;
using CircularProgressBar = JiveLib.CircularProgressBar;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DialogueLibrary.CustomControl
{ /// <summary>
  /// Interaction logic for MessageIcon.xaml
  /// </summary>
    public partial class MessageIcon : UserControl
    {
        #region Attribute
        /// <summary>
        /// Define function class
        /// </summary>
        private DialogueLibCommonFunction obCommonFun;
        #region Property
        /// <summary>
        /// This property used to define and access object for IconImageSource.
        /// </summary>
        public ImageSource IconImageSource { get; set; }
        #endregion
        #region Element
        /// <summary>
        /// This is a stack panel element to define icon.
        /// </summary>
        public StackPanel IconStack;
        /// <summary>
        /// This is a grid element to define IconGrid.
        /// </summary>
        public Grid IconGrid;
        /// <summary>
        /// This is a grid element to define ViewGrid.
        /// </summary>
        public Grid ViewGrid;
        /// <summary>
        /// This is a grid element to define DownloadGrd.
        /// </summary>
        public Grid DownloadGrd;
        /// <summary>
        /// This is a Image element to define IconImg.
        /// </summary>
        public Image IconImg;
        /// <summary>
        /// This is a Image element to define DownloadIconImg.
        /// </summary>
        public Image DownloadIconImg;
        /// <summary>
        ///This is a Image element to define ImgCancel.
        /// </summary>
        public Image ImgCancel;
        /// <summary>
        ///This is a TextBlock element to define FileNameTxt.
        /// </summary>
        public TextBlock FileNameTxt;
        /// <summary>
        ///This is a TextBlock element to define FileSizeTxt.
        /// </summary>
        public TextBlock FileSizeTxt;
        /// <summary>
        ///This is a TextBlock element to define ProgressTxt.
        /// </summary>
        public TextBlock ProgressTxt;
        /// <summary>
        ///This is a CircularProgressBar element to define obCircularProgressDownload.
        /// </summary>
        public CircularProgressBar obCircularProgressDownload;
        /// <summary>
        ///This is a CircularProgressBar1 element to define obCircularProgressDownload1.
        /// </summary>
        public CircularProgressBar1 obCircularProgressDownload1;
        #endregion
        #region Event
        /// <summary>
        ///This event is raised when the view icon of a regular attachment is clicked.
        /// </summary>
        public event EventHandler<DownloadArgs> evtAttach;
        /// <summary>
        ///This event is raised when the download icon of a regular attachment is clicked.
        /// </summary>
        public event EventHandler<DownloadArgs> evtDownload;
        /// <summary>
        ///This event is raised when the view or download icon of an archived attachment is clicked.
        /// </summary>
        public event EventHandler<DownloadArgs> evtArchiveAttach;
        #endregion
        #region Column Declaration
        /// <summary>
        /// Stores the default value when column is set for IconGrid 
        /// </summary>
        private double[] dbArrIconGridCol = new double[7] { 8, 32, 32, 0, 300, 8, 100 };
        /// <summary>
        /// Stores the percentage value when column is set for IconGrid 
        /// </summary>
        private double[] dbArrIconGridColUnit = new double[7] { 0, 1, 1, 0, 1, 0, 0 };
        /// <summary>
        /// Stores the default value when row is set for IconGrid 
        /// </summary>
        private double[] dbArrIconGridRow = new double[1] { 32 };
        /// <summary>
        /// Stores the percentage value when row is set for IconGrid 
        /// </summary>
        private double[] dbArrIconGridRowUnit = new double[1] { 1 };
        /// <summary>
        /// Stores the default value when column is set for ViewGrid 
        /// </summary>
        private double[] dbArrViewGridCol = new double[2] { 24, 8 };
        /// <summary>
        /// Stores the percentage value when column is set for ViewGrid 
        /// </summary>
        private double[] dbArrViewGridColUnit = new double[2] { 0, 0 };
        /// <summary>
        /// Stores the default value when row is set for ViewGrid 
        /// </summary>
        private double[] dbArrViewGridRow = new double[5] { 4, 4, 24, 4, 4 };
        /// <summary>
        /// Stores the percentage value when row is set for ViewGrid 
        /// </summary>
        private double[] dbArrViewGridRowUnit = new double[5] { 1, 0, 0, 0, 1 };
        /// <summary>
        /// Stores the default value when column is set for DownloadGrd 
        /// </summary>
        private double[] dbArrDownloadGrdCol = new double[2] { 24, 8 };
        /// <summary>
        /// Stores the percentage value when column is set for DownloadGrd 
        /// </summary>
        private double[] dbArrDownloadGrdColUnit = new double[2] { 0, 0 };
        /// <summary>
        /// Stores the default value when row is set for DownloadGrd 
        /// </summary>
        private double[] dbArrDownloadGrdRow = new double[5] { 4, 4, 24, 4, 4 };
        /// <summary>
        /// Stores the percentage value when row is set for DownloadGrd 
        /// </summary>
        private double[] dbArrDownloadGrdRowUnit = new double[5] { 1, 0, 0, 0, 1 };
        #endregion
        #endregion
        #region Constructor Method
        /// <summary>
        /// This is a constructor which is use to load the controls at class load.
        /// Here define object for class library and design the display controls and update the style.
        /// </summary>
        public MessageIcon()
        {
            // InitializeComponent must run first because BaseGrid, which receives IconStack at the
            // end of DesignMessageIcon, comes from the XAML. obCommonFun must exist before
            // DesignMessageIcon, which calls it for every grid. UpdateStyle must come last because
            // it styles the text blocks that DesignMessageIcon creates.
            InitializeComponent();
            obCommonFun = new DialogueLibCommonFunction(); 
            DesignMessageIcon();
            UpdateStyle();
        }
        #endregion
        #region Method
        #region Design Method
        /// <summary>
        /// This is a method to design the control.
        /// </summary>
       private void DesignMessageIcon()
        {
            try
            {
                #region IconStack Panel
                IconStack = new StackPanel();
                IconStack.Orientation = Orientation.Horizontal;
                #endregion
                #region IconGrid
                IconGrid = new Grid();
                // The third argument selects the axis: 1 adds columns, as the trailing note says,
                // and 0 adds rows. IconGrid gets seven columns, matching the seven entries of
                // dbArrIconGridCol. The SetColumn indices below (1, 2, 4, 6) point at positions in
                // that array, so reordering the array moves the children.
                obCommonFun.AddRowCol(dbArrIconGridCol, dbArrIconGridColUnit, 1, IconGrid, DialogueLibCommonStaticData.intPercent); //colomn set
                obCommonFun.AddRowCol(dbArrIconGridRow, dbArrIconGridRowUnit, 0, IconGrid, DialogueLibCommonStaticData.intPercent);
                // Caps the file name column at the numeric part of its own width. A long name then
                // wraps inside FileNameTxt, which uses TextWrapping.Wrap, instead of widening the
                // row.
                IconGrid.ColumnDefinitions[4].MaxWidth = IconGrid.ColumnDefinitions[4].Width.Value;
                #endregion
                #region ViewGrid
                ViewGrid = new Grid();
                // ViewGrid and DownloadGrd share one layout: two columns and five rows. Only row
                // 2, column 0 holds content, and its 24 height fits the 24-high icons and progress
                // ring. The other rows and the second column act as spacing.
                obCommonFun.AddRowCol(dbArrViewGridCol, dbArrViewGridColUnit, 1, ViewGrid, DialogueLibCommonStaticData.intPercent);
                obCommonFun.AddRowCol(dbArrViewGridRow, dbArrViewGridRowUnit, 0, ViewGrid, DialogueLibCommonStaticData.intPercent);
                // Column 1 of IconGrid, next to DownloadGrd in column 2. Both columns are 32 wide
                // in dbArrIconGridCol.
                Grid.SetColumn(ViewGrid, 1);
                #endregion
                #region DownloadGrd
                DownloadGrd = new Grid();
                obCommonFun.AddRowCol(dbArrDownloadGrdCol, dbArrDownloadGrdColUnit, 1, DownloadGrd, DialogueLibCommonStaticData.intPercent);
                obCommonFun.AddRowCol(dbArrDownloadGrdRow, dbArrDownloadGrdRowUnit, 0, DownloadGrd, DialogueLibCommonStaticData.intPercent);
                Grid.SetColumn(DownloadGrd, 2);
                #endregion
                #region IconImg
                IconImg = new Image();
                // IconImg, ProgressTxt and obCircularProgressDownload all sit in row 2, column 0
                // of ViewGrid. Their Visibility decides which one shows, and later children draw
                // on top when more than one is visible.
                Grid.SetColumn(IconImg, 0);
                IconImg.Cursor = Cursors.Hand;
                IconImg.ToolTip = DialogueLibCommonStaticData.GetText("viewfiletitle", "");
                Grid.SetRow(IconImg, 2);
                IconImg.MouseLeftButtonDown += IconImg_MouseLeftButtonDown;
                IconImg.MouseEnter += IconImg_MouseEnter;
                RenderOptions.SetBitmapScalingMode(IconImg, BitmapScalingMode.HighQuality);
                #endregion
                #region ImgCancel
                // ImgCancel shares its cell with DownloadIconImg and starts hidden. Showing it
                // lays the 12x12 image, centered, over the download icon.
                ImgCancel = new Image();
                Grid.SetColumn(ImgCancel, 0);
                ImgCancel.Cursor = Cursors.Hand;
                ImgCancel.ToolTip = DialogueLibCommonStaticData.GetText("canceltitle", "");
                Grid.SetRow(ImgCancel, 2);
                RenderOptions.SetBitmapScalingMode(ImgCancel, BitmapScalingMode.HighQuality);
                // Hidden rather than Collapsed, so showing it later does not change the cell's
                // layout.
                ImgCancel.Visibility = Visibility.Hidden;
                obCommonFun.ChangeImage("delete.png", ImgCancel);
                ImgCancel.Height = 12;
                ImgCancel.Width = 12;
                ImgCancel.VerticalAlignment = VerticalAlignment.Center;
                ImgCancel.HorizontalAlignment = HorizontalAlignment.Center;
                #endregion
                #region DownloadIconImg
                DownloadIconImg = new Image();
                Grid.SetColumn(DownloadIconImg, 0);
                DownloadIconImg.Cursor = Cursors.Hand;
                DownloadIconImg.ToolTip = DialogueLibCommonStaticData.GetText("downloadfiletitle", "");
                Grid.SetRow(DownloadIconImg, 2);
                DownloadIconImg.MouseLeftButtonDown += DownloadIconImg_MouseLeftButtonDown;
                DownloadIconImg.MouseEnter += DownloadIconImg_MouseEnter;
                RenderOptions.SetBitmapScalingMode(DownloadIconImg, BitmapScalingMode.HighQuality);
                #endregion
                #region FileNameTxt
                FileNameTxt = new TextBlock();
                Grid.SetColumn(FileNameTxt, 4);
                FileNameTxt.VerticalAlignment = VerticalAlignment.Center;
                FileNameTxt.HorizontalAlignment = HorizontalAlignment.Left;
                FileNameTxt.TextWrapping = TextWrapping.Wrap;
                #endregion
                #region FileSizeTxt
                FileSizeTxt = new TextBlock();
                Grid.SetColumn(FileSizeTxt, 6);
                FileSizeTxt.VerticalAlignment = VerticalAlignment.Center;
                #endregion
                #region ProgressTxt
                ProgressTxt = new TextBlock();
                Grid.SetRow(ProgressTxt, 2);
                ProgressTxt.Visibility = Visibility.Hidden;
                ProgressTxt.VerticalAlignment = VerticalAlignment.Center;
                ProgressTxt.HorizontalAlignment = HorizontalAlignment.Center;
                #endregion
                #region obCircularProgressDownload
                obCircularProgressDownload = new CircularProgressBar();
                // Height 24 matches the 24-high row 2 it is placed in.
                obCircularProgressDownload.Height = 24;
                obCircularProgressDownload.Visibility = Visibility.Hidden;
                obCircularProgressDownload.VerticalAlignment = VerticalAlignment.Center;
                obCircularProgressDownload.HorizontalAlignment = HorizontalAlignment.Center;
                // obStyle is declared inside this region but also used by
                // obCircularProgressDownload1 below. Moving it into a narrower scope breaks that
                // use.
                StyleLibrary obStyle = StyleLibrary.Instance();
                // All nine segments, C0 through C8, take the application main color.
                obCircularProgressDownload.C0.Fill = obStyle.scbAppMainColor;
                obCircularProgressDownload.C1.Fill = obStyle.scbAppMainColor;
                obCircularProgressDownload.C2.Fill = obStyle.scbAppMainColor;
                obCircularProgressDownload.C3.Fill = obStyle.scbAppMainColor;
                obCircularProgressDownload.C4.Fill = obStyle.scbAppMainColor;
                obCircularProgressDownload.C5.Fill = obStyle.scbAppMainColor;
                obCircularProgressDownload.C6.Fill = obStyle.scbAppMainColor;
                obCircularProgressDownload.C7.Fill = obStyle.scbAppMainColor;
                obCircularProgressDownload.C8.Fill = obStyle.scbAppMainColor;
                Grid.SetRow(obCircularProgressDownload, 2);
                #endregion
                #region obCircularProgressDownload1
                obCircularProgressDownload1 = new CircularProgressBar1();
                // Radius 10 gives a 20-wide ring, which fits the 24 row.
                obCircularProgressDownload1.Radius = 10;
                obCircularProgressDownload1.SegmentColor = obStyle.scbAppMainColor;
                obCircularProgressDownload1.StrokeThickness = 2;
                obCircularProgressDownload1.Visibility = Visibility.Hidden;
                obCircularProgressDownload1.VerticalAlignment = VerticalAlignment.Center;
                obCircularProgressDownload1.HorizontalAlignment = HorizontalAlignment.Center;
                obCircularProgressDownload1.Percentage = 0;
                Grid.SetRow(obCircularProgressDownload1, 2);
                #endregion
                #region Adding element
                // Children are added only after every element is configured. Add order sets
                // z-order within a shared cell, so ProgressTxt draws over IconImg and the ring
                // draws over both.
                ViewGrid.Children.Add(IconImg);
                ViewGrid.Children.Add(ProgressTxt);
                ViewGrid.Children.Add(obCircularProgressDownload);
                DownloadGrd.Children.Add(DownloadIconImg);
                DownloadGrd.Children.Add(ImgCancel);
                IconGrid.Children.Add(ViewGrid);
                IconGrid.Children.Add(DownloadGrd);
                IconGrid.Children.Add(FileNameTxt);
                IconGrid.Children.Add(FileSizeTxt);
                IconStack.Children.Add(IconGrid);
                // This last step attaches the whole tree. If anything above throws, the catch
                // leaves the control without it, and any fields not yet assigned stay null.
                BaseGrid.Children.Add(IconStack);
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions are never rethrown. They are shown only when blDisplayException is
                // set, and otherwise silently dropped.
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "DesignMessageIcon");
            }
        }
        #endregion
        #region Update Method
       /// <summary>
       /// This method is used to update the font family, font style, font size, background color etc.
       /// </summary>
        private void UpdateStyle()
        {
            try
            {
                // Fonts and colors come from the StyleLibrary instance read at this point. This
                // runs only from the constructor, so later style changes do not reach an existing
                // control.
                StyleLibrary obStyle = StyleLibrary.Instance();
                FileNameTxt.FontFamily = obStyle.ffApp;
                FileNameTxt.FontSize = obStyle.dbContentFontSize;
                FileNameTxt.FontWeight = obStyle.fwNormal;
                FileNameTxt.Foreground = obStyle.scbTextColor;
                FileSizeTxt.FontFamily = obStyle.ffApp;
                // The size text uses the meta font size and color, so it reads as secondary to the
                // file name.
                FileSizeTxt.FontSize = obStyle.dbMetaFontSize;
                FileSizeTxt.FontWeight = obStyle.fwNormal;
                FileSizeTxt.Foreground = obStyle.scbMetaColor;
                ProgressTxt.FontFamily = obStyle.ffApp;
                ProgressTxt.FontSize = obStyle.dbCounterFontSize;
                ProgressTxt.FontWeight = obStyle.fwNormal;
                ProgressTxt.Foreground = obStyle.scbTextColor;
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "UpdateStyleMsgDisplay");
            }
        }
        #endregion
        #region Evt Method
        /// <summary>
        /// This is a event method of the mouse point on the IconImg.
        /// </summary>
        public void IconImg_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The cast assumes the handler is attached only to an Image. Any other sender
                // throws and is swallowed by the catch.
                Image obImage1 = (Image)sender;
                obImage1.Cursor = Cursors.Hand;
                // The cursor and tooltip were already set in DesignMessageIcon. Setting them again
                // on each hover fetches the tooltip text again instead of keeping the text read at
                // construction.
                obImage1.ToolTip = DialogueLibCommonStaticData.GetText("viewfiletitle", "");
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "IconImg_MouseEnter");
            }
        }
        /// <summary>
        /// This is a event method of the mouse point on the DownloadIconImg.
        /// </summary>
        public void DownloadIconImg_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Image obImage1 = (Image)sender;
                obImage1.Cursor = Cursors.Hand;
                // Same as the view icon: the download tooltip is fetched again on every hover.
                obImage1.ToolTip = DialogueLibCommonStaticData.GetText("downloadfiletitle", "");
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "IconImg_MouseEnter");
            }
        }
        /// <summary>
        /// This is a event method of the mouse point on the IconImg_MouseLeftButtonDown.
        /// </summary>
        public void IconImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DownloadArgs obDownloadArgs = new DownloadArgs();
                // The view click always sends blDownload false. Archived attachments share
                // evtArchiveAttach for view and download, so handlers tell the two apart by this
                // flag.
                obDownloadArgs.blDownload = false;
                // A Tag containing this marker sends the click to evtArchiveAttach instead of
                // evtAttach. Tag must be set before the icon can be clicked: a null Tag throws
                // here, and the catch below swallows it, so no event is raised.
                if(!((Image)sender).Tag.ToString().Contains("|-=!#=*-|"))
                {
                    // With no subscribers the click does nothing.
                    if (evtAttach != null)
                    {
                        evtAttach(sender, obDownloadArgs);
                    }
                }
                else
                {
                    if (evtArchiveAttach != null)
                    {
                        evtArchiveAttach(sender, obDownloadArgs);
                    }
                }
               
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "IconImg_MouseLeftButtonDown");
            }
        }
        /// <summary>
        /// This is a event method of the mouse point on the DownloadIconImg_MouseLeftButtonDown.
        /// </summary>
        public void DownloadIconImg_MouseLeftButtonDown( object sender, MouseButtonEventArgs e)
        {
            try
            {
                DownloadArgs obDownloadArgs = new DownloadArgs();
                // The download click always sends blDownload true. This is the only way an
                // evtArchiveAttach handler can tell a download from a view.
                obDownloadArgs.blDownload = true;
                // Same marker test as the view handler: archived attachments go to
                // evtArchiveAttach, all others to evtDownload.
                if (!((Image)sender).Tag.ToString().Contains("|-=!#=*-|"))
                {
                    if (evtDownload != null)
                    {
                        evtDownload(sender, obDownloadArgs);
                    }
                }
                else
                {
                    if (evtArchiveAttach != null)
                    {
                        evtArchiveAttach(sender, obDownloadArgs);
                    }
                }
            }
            catch (Exception ex)
            {
                if (DialogueLibCommonStaticData.blDisplayException)
                    MessageBox.Show(ex.Message, "IconImg_MouseLeftButtonDown");
            }
        }
        #endregion
        #endregion
    }
}
