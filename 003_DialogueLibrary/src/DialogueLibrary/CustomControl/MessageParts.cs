using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DialogueLibrary.CustomControl.Message.Logic;
using DialogueLibrary.Logic;
using DialogueUILib;

namespace DialogueLibrary.CustomControl
{
    /// <summary>Which icon of a MessageIcon was clicked: download (true) or open.</summary>
    public class DownloadArgs : EventArgs
    {
        public bool blDownload;
    }

    /// <summary>A local archive date (yyyyMMdd) split for the share form.</summary>
    public class ArchDate
    {
        public int intSaveDate, intYear, intMonth, intDay;
    }

    public class ClsMonth
    {
        public int intMonth;
        public string strMonth;
    }

    /// <summary>Determinate circular progress: an arc of Percentage (0-100) of a circle.</summary>
    public class CircularProgressBar1 : UserControl
    {
        System.Windows.Shapes.Path obPath = new System.Windows.Shapes.Path() { StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round };
        double dbPercentage = 0, dbRadius = 10;

        public CircularProgressBar1()
        {
            Content = obPath;
        }

        public Brush SegmentColor { get { return obPath.Stroke; } set { obPath.Stroke = value; } }
        public double StrokeThickness { get { return obPath.StrokeThickness; } set { obPath.StrokeThickness = value; Draw(); } }
        public double Radius { get { return dbRadius; } set { dbRadius = value; Draw(); } }
        public double Percentage { get { return dbPercentage; } set { dbPercentage = Math.Max(0, Math.Min(100, value)); Draw(); } }

        private void Draw()
        {
            double dbAngle = Math.Min(dbPercentage, 99.999) * 3.6 * Math.PI / 180;
            double dbCentre = dbRadius + obPath.StrokeThickness;
            Point obStart = new Point(dbCentre, dbCentre - dbRadius);
            Point obEnd = new Point(dbCentre + dbRadius * Math.Sin(dbAngle), dbCentre - dbRadius * Math.Cos(dbAngle));
            PathFigure obFigure = new PathFigure() { StartPoint = obStart };
            obFigure.Segments.Add(new ArcSegment(obEnd, new Size(dbRadius, dbRadius), 0, dbPercentage > 50, SweepDirection.Clockwise, true));
            obPath.Data = new PathGeometry(new[] { obFigure });
            Width = Height = dbCentre * 2;
        }
    }

    /// <summary>DatePicker whose text can be made read only (Editable = false: pick from the calendar only).</summary>
    public class ExtendedDatePicker : DatePicker
    {
        public bool Editable { get; set; } = true;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TextBox obText = GetTemplateChild("PART_TextBox") as TextBox;
            if (obText != null)
                obText.IsReadOnly = !Editable;
        }
    }

    /// <summary>
    /// Local archive browser: the dates of ArchiveFileDetails.txt in a combo box; a picked date loads
    /// its file (yyyyMMdd.bin) into the message list; delete removes the selected messages.
    /// </summary>
    public class ArchiveDateChange : UserControl
    {
        ObservableCollection<NewMessageDetails1> lstMsgDetails;
        MessageLogic obMessageLogic;
        MessageMaster obMessageMaster;
        ComboBox DateCmb = new ComboBox() { MinWidth = 110, VerticalAlignment = VerticalAlignment.Center };
        Image DeleteImg = new Image() { Width = 20, Height = 20, Margin = new Thickness(6, 0, 0, 0), Cursor = System.Windows.Input.Cursors.Hand };

        public string strSelectedFile = "";
        public string strSelectedDate = "";

        public event EventHandler evtDisable;
        public event EventHandler evtDeleteMessage;
        public event EventHandler evtFilter;

        public ArchiveDateChange(ObservableCollection<NewMessageDetails1> lstMsgDetails, MessageLogic obMessageLogic, MessageMaster obMessageMaster)
        {
            this.lstMsgDetails = lstMsgDetails;
            this.obMessageLogic = obMessageLogic;
            this.obMessageMaster = obMessageMaster;
            StyleLibrary obSL = StyleLibrary.Instance();
            DateCmb.FontFamily = obSL.ffApp;
            DateCmb.FontSize = obSL.dbContentFontSize;
            DateCmb.SelectionChanged += DateCmb_SelectionChanged;
            new DialogueLibCommonFunction().ChangeImage("delete.png", DeleteImg);
            DeleteImg.MouseLeftButtonDown += (s, e) => evtDeleteMessage?.Invoke(strSelectedDate, null);
            StackPanel obStack = new StackPanel() { Orientation = Orientation.Horizontal };
            obStack.Children.Add(DateCmb);
            obStack.Children.Add(DeleteImg);
            Content = obStack;
        }

        /// <summary>The archive dates, newest first; selects the newest (or raises evtDisable when there is none).</summary>
        public List<string> GetArchiveDate()
        {
            List<string> lstDates = new List<string>();
            try
            {
                string strPath = DialogueLibCommonStaticData.strPathUserArchiveFolder + "ArchiveFileDetails.txt";
                if (File.Exists(strPath))
                    lstDates = File.ReadAllText(strPath).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Distinct().OrderByDescending(k => k).ToList();
                DateCmb.Items.Clear();
                foreach (string strDate in lstDates)
                    DateCmb.Items.Add(new ComboBoxItem() { Tag = strDate, Content = DateTime.ParseExact(strDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("dd-MMM-yyyy") });
                if (DateCmb.Items.Count > 0)
                    DateCmb.SelectedIndex = 0;
                else
                    evtDisable?.Invoke(this, null);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
            return lstDates;
        }

        private void DateCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBoxItem obItem = DateCmb.SelectedItem as ComboBoxItem;
                if (obItem == null) return;
                strSelectedDate = obItem.Tag.ToString();
                strSelectedFile = DialogueLibCommonStaticData.strPathUserArchiveFolder + strSelectedDate + ".bin";
                ObservableCollection<NewMessageDetails1> lstTarget = obMessageLogic.lstMsgDetails ?? lstMsgDetails;
                lstTarget.Clear();
                obMessageLogic.AddHeaderObjectToTop(lstTarget);
                List<NewMessageDetails1> lstArchive = obMessageLogic.GetListNewMessageDetails1(new TelleTra.Logic.BinaryFormating(), strSelectedFile, true);
                if (lstArchive != null)
                    foreach (NewMessageDetails1 obMsg in lstArchive)
                        lstTarget.Add(obMsg);
                evtFilter?.Invoke(strSelectedDate, null);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
    }
}

namespace DialogueLibrary.CustomControl
{
    /// <summary>What an archive page shows while there is no archive yet.</summary>
    public class ArchiveDefault : UserControl
    {
        public ArchiveDefault()
        {
            StyleLibrary obSL = StyleLibrary.Instance();
            Content = new TextBlock()
            {
                Text = DialogueLibCommonStaticData.GetText("noarchive", "No archived messages yet."),
                FontFamily = obSL.ffApp, FontSize = obSL.dbTitleFontSize, Foreground = obSL.scbMetaColor,
                HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
