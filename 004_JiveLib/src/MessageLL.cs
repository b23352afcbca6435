/*
 * Provides a rich text box whose Document can be data bound and that rewrites copy operations on
 * messages containing images, plus a one-way converter that turns a byte-count string into a B, Kb
 * or Mb label. The box pushes each bound document into the base RichTextBox. On copy it reaches
 * the message record through its Tag, which is a Grid whose own Tag holds the JiveMessageDetails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Forms = System.Windows.Forms;

namespace JiveLib
{
    public class BindableRichTextBox : RichTextBox
    {
        /// <summary>
        /// Hides the base Document with a registered dependency property so that bindings can
        /// target it. OnDocumentChanged copies each new non-null value into the base property.
        /// </summary>
        new public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(FlowDocument),
            typeof(BindableRichTextBox),
            new FrameworkPropertyMetadata(null, OnDocumentChanged));

        new public FlowDocument Document
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public BindableRichTextBox() : base()
        {
            DataObject.AddCopyingHandler(this, new DataObjectCopyingEventHandler(MessageTxt_Copying));
        }

        /// <summary>
        /// Acts only when Formatting reports an image in the box; otherwise the default copy goes
        /// ahead untouched.
        /// </summary>
        private void MessageTxt_Copying(object sender, DataObjectCopyingEventArgs e)
        {
            try
            {
                BindableRichTextBox rchTextBox = (BindableRichTextBox)sender;
                Grid grdTag = rchTextBox.Tag as Grid;
                JiveMessageDetails jiveMD = grdTag.Tag as JiveMessageDetails;
                bool result = Formatting.Instance().ContainsCopyImage(rchTextBox);
                if (result)
                {
                    //TEXT HAS IMAGE
                    TextRange doctr = new TextRange(rchTextBox.Document.ContentStart, rchTextBox.Document.ContentEnd);
                    int doclen = doctr.Text.Length;
                    int selectedlen = rchTextBox.Selection.Text.Length;
                    // Whole text, or exactly two characters short of it, counts as a full
                    // selection. With document text of length 12, a selection of 10 copies
                    // jiveMD.tx as plain text and cancels the default copy, while a selection of 5
                    // goes to CopyTextCommand.
                    if (doclen == selectedlen || doclen - 2 == selectedlen)
                    {
                        //copy only text
                        Clipboard.Clear();
                        Clipboard.SetText(jiveMD.tx);
                        e.CancelCommand();
                        e.Handled = true;
                    }
                    else
                    {
                        //copy text and images
                        Formatting.Instance().CopyTextCommand(sender, e);
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
        }

        /// <summary>
        /// The cast to RichTextBox makes the assignment reach the base Document rather than the
        /// hiding property. Null values are ignored, so the box keeps its previous document.
        /// </summary>
        public static void OnDocumentChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            RichTextBox rtb = (RichTextBox)obj;
            if (args.NewValue != null)
                rtb.Document = (FlowDocument)args.NewValue;
        }
    }

    /// <summary>
    /// One-way converter whose ConvertBack returns null. Non-string, null or empty input gives "".
    /// </summary>
    class FileSiseToFileSize : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value != null && value is string)
                {
                    string strFileSize = value as string;
                    if (strFileSize != null && strFileSize.Length > 0)
                    {
                        return GetSize(strFileSize);
                    }
                    return "";
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Divides by 1024 only when the value is strictly above 1024, at each step. Examples:
        /// "1024" gives "1024 B", "2048" gives "2 Kb", and "1500" gives 1.46, which Convert.ToInt32
        /// rounds to "1 Kb". "1572864" gives 1536 Kb and then "1.50 Mb". Text that float.Parse
        /// rejects yields "".
        /// </summary>
        private string GetSize(string strFileSize)
        {
            float dbFileSize;
            try
            {
                dbFileSize = float.Parse(strFileSize);
                float dbFileSizeInKb = dbFileSize > 1024 ? dbFileSize / 1024 : dbFileSize;

                //not in Byte, need to box it
                if (dbFileSizeInKb != dbFileSize)
                {
                    float dbFileSizeInMb = dbFileSizeInKb > 1024 ? dbFileSizeInKb / 1024 : dbFileSizeInKb;
                    //more than one Mb
                    if (dbFileSizeInKb != dbFileSizeInMb)
                    {
                        strFileSize = dbFileSizeInMb.ToString("0.00") + " Mb";
                    }
                    else
                    {
                        strFileSize = System.Convert.ToInt32(dbFileSizeInKb).ToString() + " Kb";
                    }
                }
                else
                {
                    // The byte branch appends the original text unchanged, so "500" becomes "500
                    // B".
                    strFileSize = strFileSize + " B";
                }
                return strFileSize;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.StackTrace);
            }

            return "";
        }
    }

}
