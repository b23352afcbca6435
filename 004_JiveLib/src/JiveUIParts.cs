using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using VisualPanel;

namespace JiveLib
{
    #region Key Handle

    /// <summary>
    /// low-level keyboard hook of the meeting window (user32)
    /// </summary>
    public class KeyHandle
    {
        public delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        private const int WH_KEYBOARD_LL = 13;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        public IntPtr SetHook(LowLevelKeyboardProc proc)
        {
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule)
            {
                return SetWindowsHookEx(WH_KEYBOARD_LL, proc, GetModuleHandle(curModule.ModuleName), 0);
            }
        }
    }

    #endregion

    #region Gif

    /// <summary>
    /// an image that plays the frames of a GIF file
    /// </summary>
    public class GifImage : Image
    {
        public bool IsAutoStart { get; set; }
        private string strGifSource;
        private GifBitmapDecoder obDecoder;
        private int intFrame = 0;
        private DispatcherTimer obTimer;

        public string GifSource
        {
            get { return strGifSource; }
            set
            {
                strGifSource = value;
                try
                {
                    obDecoder = new GifBitmapDecoder(new MemoryStream(File.ReadAllBytes(value)), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    Source = obDecoder.Frames[0];
                    if (IsAutoStart) StartAnimation();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public GifImage()
        {
            Loaded += (s, e) => { if (IsAutoStart) StartAnimation(); };
            Unloaded += (s, e) => StopAnimation();
        }

        public void StartAnimation()
        {
            if (obDecoder == null || obDecoder.Frames.Count < 2 || obTimer != null) return;
            obTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
            obTimer.Tick += (s, e) =>
            {
                intFrame = (intFrame + 1) % obDecoder.Frames.Count;
                Source = obDecoder.Frames[intFrame];
            };
            obTimer.Start();
        }

        public void StopAnimation()
        {
            if (obTimer != null) obTimer.Stop();
            obTimer = null;
        }
    }

    /// <summary>
    /// a GIF shown in the meeting's pop up, played by a Windows Forms picture box
    /// </summary>
    public class GifFullScreen2 : Grid
    {
        public System.Windows.Forms.PictureBox GifImg = new System.Windows.Forms.PictureBox() { SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom };

        public GifFullScreen2(string strPath)
        {
            GifImg.ImageLocation = strPath;
            Children.Add(new System.Windows.Forms.Integration.WindowsFormsHost() { Child = GifImg });
        }

        public void NullGif()
        {
            GifImg.ImageLocation = null;
            GifImg.Image = null;
        }
    }

    #endregion

    #region Video Player

    /// <summary>
    /// a video file of the chat, played in its grid; fullscreenButt raises evtVideoFullSreen of OpenFileLogic
    /// </summary>
    public class VideoPlayer : Grid
    {
        public MediaElement obMedia = new MediaElement() { LoadedBehavior = MediaState.Manual, Stretch = Stretch.Uniform };
        public Image fullscreenButt = new Image() { Width = 20, Height = 20, Cursor = Cursors.Hand, Tag = "Full", ToolTip = "Full Screen", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom };

        public VideoPlayer(string strPath, OpenFileLogic obOpenFileLogic)
        {
            obMedia.Source = new Uri(strPath, UriKind.RelativeOrAbsolute);
            Children.Add(obMedia);
            Children.Add(fullscreenButt);
            JiveLibCommonFunction.GetInstance().ChangeImage("fullscreen.png", fullscreenButt);
            obMedia.MouseLeftButtonDown += (s, e) => obMedia.Play();
            fullscreenButt.MouseLeftButtonDown += (s, e) =>
            {
                bool isFull = fullscreenButt.Tag.ToString() == "Full";
                fullscreenButt.Tag = isFull ? "Normal" : "Full";
                fullscreenButt.ToolTip = isFull ? "Exit Full Screen" : "Full Screen";
                obOpenFileLogic.RaiseVideoFullScreen(this, isFull);
            };
        }
    }

    #endregion

    #region Dialogs

    /// <summary>
    /// a web link of the chat shown in a browser pop up
    /// </summary>
    public class DiaWebBrowser : Grid
    {
        public int intTypeFile = 0;
        public string strLinkUrl = "";
        public event EventHandler evtClose;

        public void DisplayData()
        {
            try
            {
                Width = 600;
                Height = 450;
                Background = Brushes.White;
                WebBrowser obBrowser = new WebBrowser() { Margin = new Thickness(0, 28, 0, 0) };
                Children.Add(obBrowser);
                Button obClose = new Button() { Content = "X", Width = 24, Height = 24, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
                obClose.Click += (s, e) => evtClose?.Invoke(this, EventArgs.Empty);
                Children.Add(obClose);
                obBrowser.Navigate(new Uri(strLinkUrl, UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// a small box with a text field, Send and Close: the base of the URL and end-to-end encryption boxes
    /// </summary>
    public class JiveInputBox : Border
    {
        public TextBox URLTxt = new TextBox() { MinWidth = 220, Margin = new Thickness(4) };
        public TextBlock TitleTxt = new TextBlock() { Margin = new Thickness(4), TextWrapping = TextWrapping.Wrap };
        public event EventHandler<string> evtSend;
        public event EventHandler<string> evtClose;
        public PeerSessionMemberData obMember = null;

        public JiveInputBox(string strTitle, string strSend, string strClose)
        {
            Background = Brushes.White;
            BorderBrush = Brushes.LightGray;
            BorderThickness = new Thickness(1);
            Padding = new Thickness(8);
            TitleTxt.Text = strTitle;
            Button obSend = new Button() { Content = strSend, Margin = new Thickness(4), Padding = new Thickness(8, 2, 8, 2) };
            Button obClose = new Button() { Content = strClose, Margin = new Thickness(4), Padding = new Thickness(8, 2, 8, 2) };
            obSend.Click += (s, e) => evtSend?.Invoke(obMember ?? (object)this, URLTxt.Text.Trim());
            obClose.Click += (s, e) => evtClose?.Invoke(obMember ?? (object)this, URLTxt.Text.Trim());
            StackPanel obButtons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            obButtons.Children.Add(obSend);
            obButtons.Children.Add(obClose);
            StackPanel obStack = new StackPanel();
            obStack.Children.Add(TitleTxt);
            obStack.Children.Add(URLTxt);
            obStack.Children.Add(obButtons);
            Child = obStack;
        }

        public void Reset()
        {
            URLTxt.Text = "";
        }
    }

    /// <summary> sends a web link in the chat </summary>
    public class SendURLUC : JiveInputBox
    {
        public SendURLUC() : base("Link", "Send", "Close") { }
    }

    /// <summary> the code of the end-to-end encryption asked of the other member </summary>
    public class SetEndToEndEncryption : JiveInputBox
    {
        public SetEndToEndEncryption() : base("End to end encryption code", "Set", "Close") { }
    }

    /// <summary> confirms (Accept) or declines (Decline) the end-to-end encryption code a member set </summary>
    public class ConfirmEndToEndEncryption : JiveInputBox
    {
        public ConfirmEndToEndEncryption() : base("Enter the end to end encryption code", "Accept", "Decline") { }
    }

    #endregion

    #region Formatting

    /// <summary>
    /// chat text formatting: HTML-like text (&lt;b&gt;, &lt;i&gt;, &amp;#code; emoticons) to and from the rich text boxes
    /// </summary>
    public class Formatting
    {
        private static Formatting obInstance = null;
        public static List<VisualPanelData> lstEmoticonsData = new List<VisualPanelData>();

        public static Formatting Instance()
        {
            if (obInstance == null)
                obInstance = new Formatting();
            return obInstance;
        }

        /// <summary>
        /// a document of the text: bold, italic, line breaks and emoticon characters
        /// </summary>
        public FlowDocument TextFormatingAndEmoticonsDisplayReturnDoc(string strData)
        {
            FlowDocument obDoc = new FlowDocument();
            Paragraph obParagraph = new Paragraph();
            foreach (Inline obInline in GetInlines(strData ?? ""))
                obParagraph.Inlines.Add(obInline);
            obDoc.Blocks.Add(obParagraph);
            return obDoc;
        }

        private IEnumerable<Inline> GetInlines(string strData)
        {
            List<Inline> lstInlines = new List<Inline>();
            bool isBold = false, isItalic = false;
            foreach (string strPart in Regex.Split(strData.Replace("<br>", "\n"), "(</?b>|</?i>)"))
            {
                switch (strPart)
                {
                    case "<b>": isBold = true; break;
                    case "</b>": isBold = false; break;
                    case "<i>": isItalic = true; break;
                    case "</i>": isItalic = false; break;
                    default:
                        if (strPart.Length > 0)
                            lstInlines.Add(new Run(WebUtility.HtmlDecode(strPart)) { FontWeight = isBold ? FontWeights.Bold : FontWeights.Normal, FontStyle = isItalic ? FontStyles.Italic : FontStyles.Normal });
                        break;
                }
            }
            return lstInlines;
        }

        /// <summary>
        /// shows the text in the rich text box
        /// </summary>
        public void TextFormatingAndEmoticonsDisplay(string strData, RichTextBox obRichTextBox)
        {
            try
            {
                obRichTextBox.Document = TextFormatingAndEmoticonsDisplayReturnDoc(strData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// the emoticons offered in the chat: the &amp;#code; characters, with their images of that folder (code.png)
        /// </summary>
        public static void MakeUnicodeLibrary(string strEmoticonsPath)
        {
            lstEmoticonsData.Clear();
            for (int intCode = 0x1F600; intCode <= 0x1F62F; intCode++)
                lstEmoticonsData.Add(new VisualPanelData() { strId = intCode.ToString(), strName = "&#" + intCode + ";", strText = char.ConvertFromUtf32(intCode), strImagePath = strEmoticonsPath + intCode + ".png" });
        }

        public void TextFormatingAndEmoticonsPaste(string strText, RichTextBox obRichTextBox, int intDiff)
        {
            try
            {
                Paragraph obParagraph = new Paragraph();
                foreach (Inline obInline in GetInlines(strText))
                    obParagraph.Inlines.Add(obInline);
                obRichTextBox.Document.Blocks.Add(obParagraph);
                obRichTextBox.CaretPosition = obRichTextBox.Document.ContentEnd;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public bool ContainsImage(RichTextBox obRichTextBox)
        {
            return ContainsCopyImage(obRichTextBox);
        }

        public bool ContainsCopyImage(RichTextBox obRichTextBox)
        {
            try
            {
                TextPointer obPointer = obRichTextBox.Document.ContentStart;
                while (obPointer != null)
                {
                    if (obPointer.GetAdjacentElement(LogicalDirection.Forward) is InlineUIContainer)
                        return true;
                    obPointer = obPointer.GetNextContextPosition(LogicalDirection.Forward);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// copies the selection as text, emoticon images as their &amp;#code;
        /// </summary>
        public void CopyTextCommand(object sender, DataObjectCopyingEventArgs e)
        {
            try
            {
                RichTextBox obRichTextBox = sender as RichTextBox;
                if (obRichTextBox != null)
                    Clipboard.SetText(NewFormatting.Instance().GetText(obRichTextBox.Selection.Start, obRichTextBox.Selection.End));
                e.CancelCommand();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// puts the emoticon (its character code as name) at the caret
        /// </summary>
        public void GetImage(string strName, bool blInsert, RichTextBox obRichTextBox)
        {
            try
            {
                if (blInsert)
                    obRichTextBox.CaretPosition.InsertTextInRun(WebUtility.HtmlDecode(strName));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// the text to send of the chat box: bold and italic runs as &lt;b&gt;, &lt;i&gt;, paragraphs as &lt;br&gt;
    /// </summary>
    public class NewFormatting
    {
        private static NewFormatting obInstance = null;

        public static NewFormatting Instance()
        {
            if (obInstance == null)
                obInstance = new NewFormatting();
            return obInstance;
        }

        /// <summary> the answer of ContainsImage </summary>
        public class ImageCheck
        {
            public bool blImage = false;
        }

        /// <summary>
        /// whether the document holds an image (an inline or block UI container)
        /// </summary>
        public ImageCheck ContainsImage(FlowDocument obDocument, Dispatcher dispatcher)
        {
            ImageCheck obCheck = new ImageCheck();
            dispatcher.Invoke(new Action(() =>
            {
                TextPointer obPointer = obDocument.ContentStart;
                while (obPointer != null && !obCheck.blImage)
                {
                    object obElement = obPointer.GetAdjacentElement(LogicalDirection.Forward);
                    obCheck.blImage = obElement is InlineUIContainer || obElement is BlockUIContainer;
                    obPointer = obPointer.GetNextContextPosition(LogicalDirection.Forward);
                }
            }));
            return obCheck;
        }

        public string GetSendingMsgText(FlowDocument obDocument, Dispatcher dispatcher)
        {
            string strText = "";
            dispatcher.Invoke(new Action(() => strText = GetText(obDocument.ContentStart, obDocument.ContentEnd)));
            return strText.Trim();
        }

        public string GetText(TextPointer obStart, TextPointer obEnd)
        {
            System.Text.StringBuilder obText = new System.Text.StringBuilder();
            TextPointer obPointer = obStart;
            while (obPointer != null && obPointer.CompareTo(obEnd) < 0)
            {
                TextPointerContext obContext = obPointer.GetPointerContext(LogicalDirection.Forward);
                if (obContext == TextPointerContext.Text)
                {
                    Run obRun = obPointer.Parent as Run;
                    string strRun = obPointer.GetTextInRun(LogicalDirection.Forward);
                    TextPointer obNext = obPointer.GetPositionAtOffset(strRun.Length);
                    if (obNext != null && obNext.CompareTo(obEnd) > 0)
                        strRun = new TextRange(obPointer, obEnd).Text;
                    strRun = WebUtility.HtmlEncode(strRun);
                    if (obRun != null && obRun.FontStyle == FontStyles.Italic) strRun = "<i>" + strRun + "</i>";
                    if (obRun != null && obRun.FontWeight == FontWeights.Bold) strRun = "<b>" + strRun + "</b>";
                    obText.Append(strRun);
                }
                else if (obContext == TextPointerContext.ElementEnd && obPointer.Parent is Paragraph && obPointer.GetNextContextPosition(LogicalDirection.Forward) != null && obPointer.GetNextContextPosition(LogicalDirection.Forward).CompareTo(obEnd) < 0)
                {
                    obText.Append("<br>");
                }
                obPointer = obPointer.GetNextContextPosition(LogicalDirection.Forward);
            }
            return obText.ToString();
        }
    }

    #endregion
}

namespace JiveLib
{
    #region Open File Logic

    /// <summary>
    /// shows a file of the chat in its message grid: images, GIFs (click: full view), videos, emotunes and links
    /// </summary>
    public class OpenFileLogic
    {
        public event EventHandler evtGifDisplay;
        public event EventHandler<string> evtOpenLinkDown;
        public event EventHandler evtVideoFullSreen;
        public event EventHandler evtEmotunePlay;

        private JiveLogic client;
        private Dictionary<JiveMessageDetails, Grid> dicFileGrids = new Dictionary<JiveMessageDetails, Grid>();

        public OpenFileLogic(JiveLogic client)
        {
            this.client = client;
        }

        public void NullEvent()
        {
            evtGifDisplay = null;
            evtOpenLinkDown = null;
            evtVideoFullSreen = null;
            evtEmotunePlay = null;
            client = null;
        }

        public void ClearGrid(Grid obGrid)
        {
            try
            {
                foreach (UIElement obChild in obGrid.Children)
                {
                    if (obChild is GifImage) ((GifImage)obChild).StopAnimation();
                    if (obChild is VideoPlayer) ((VideoPlayer)obChild).obMedia.Close();
                }
                obGrid.Children.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// clears the grid the message's file was shown in
        /// </summary>
        public void ResetFileViewer(JiveMessageDetails obMsgDt)
        {
            Grid obGrid;
            if (obMsgDt != null && dicFileGrids.TryGetValue(obMsgDt, out obGrid))
            {
                ClearGrid(obGrid);
                dicFileGrids.Remove(obMsgDt);
            }
        }

        public bool OpenFile(JiveMessageDetails obMsgDt, Grid obGrid, double dbMaxWidth)
        {
            try
            {
                string strPath = obMsgDt.strFilePath;
                if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
                    return false;
                string strType = JiveLibCommonFunction.GetInstance().GetFileType(Path.GetExtension(strPath));
                if (strType == "Animage")
                {
                    GifImage obGif = new GifImage() { IsAutoStart = true, MaxWidth = dbMaxWidth, Cursor = Cursors.Hand, Tag = strPath };
                    obGif.GifSource = strPath;
                    obGif.MouseLeftButtonDown += (s, e) => evtGifDisplay?.Invoke(strPath, EventArgs.Empty);
                    obGrid.Children.Add(obGif);
                }
                else if (strType == "Image")
                {
                    obGrid.Children.Add(new Image() { Source = JiveLibCommonFunction.GetInstance().ChangeImage(strPath, false), MaxWidth = dbMaxWidth, Stretch = Stretch.Uniform });
                }
                else if (strType == "Video")
                {
                    obGrid.Children.Add(new VideoPlayer(strPath, this) { MaxWidth = dbMaxWidth, Height = dbMaxWidth * 9 / 16 });
                }
                else if (strType == "Audio")
                {
                    TextBlock obPlay = new TextBlock() { Text = "\u25B6 " + Path.GetFileName(strPath), Cursor = Cursors.Hand };
                    obPlay.MouseLeftButtonDown += (s, e) => evtEmotunePlay?.Invoke(strPath, EventArgs.Empty);
                    obGrid.Children.Add(obPlay);
                }
                else if (strType == "HTML")
                {
                    TextBlock obLink = new TextBlock() { Text = Path.GetFileName(strPath), Cursor = Cursors.Hand, TextDecorations = TextDecorations.Underline };
                    obLink.MouseLeftButtonDown += (s, e) => evtOpenLinkDown?.Invoke(this, strPath);
                    obGrid.Children.Add(obLink);
                }
                else
                    return false;
                dicFileGrids[obMsgDt] = obGrid;
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// full screen asked (e null) or left (e not null) by a video player
        /// </summary>
        public void RaiseVideoFullScreen(VideoPlayer obPlayer, bool isFull)
        {
            evtVideoFullSreen?.Invoke(obPlayer, isFull ? null : EventArgs.Empty);
        }
    }

    #endregion
}
