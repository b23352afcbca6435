using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DialogueUILib;
using DialogueUILib.Assets;

namespace Dialogue.Library
{
    /// <summary>
    /// The add / edit forms of the program's lists (case, case groups, community, group, invite): a title, labelled
    /// fields, an error line and Done / Cancel. evtSubmit gives the new or changed item as sender, evtBack closes,
    /// evtUpdateStatus gives a status message as sender.
    /// </summary>
    public abstract class EditForm : UserControl
    {
        public event EventHandler evtSubmit, evtBack, evtUpdateStatus;

        public Grid BaseGrid;
        protected TextBlock TitleTb, ErrorTb;
        protected StackPanel FieldsStack;
        private StyleLibrary obStyle = StyleLibrary.Instance();

        protected EditForm(string strTitle)
        {
            BaseGrid = new Grid() { Background = obStyle.scbBGColorWhite };
            StackPanel obMain = new StackPanel() { Margin = new Thickness(10) };
            TitleTb = new TextBlock() { Text = strTitle, FontFamily = obStyle.ffApp, FontSize = obStyle.dbTitleFontSize, FontWeight = obStyle.fwBold, Foreground = obStyle.scbAppColor };
            FieldsStack = new StackPanel();
            ErrorTb = new TextBlock() { FontFamily = obStyle.ffApp, FontSize = obStyle.dbContentFontSize, Foreground = obStyle.scbErrorColor, TextWrapping = TextWrapping.Wrap };
            StackPanel obButtons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            obButtons.Children.Add(NewButton("Done", (s, e) => SubmitImg_MouseLeftButtonDown(s, null)));
            obButtons.Children.Add(NewButton("Cancel", (s, e) => RaiseBack()));
            obMain.Children.Add(TitleTb);
            obMain.Children.Add(FieldsStack);
            obMain.Children.Add(ErrorTb);
            obMain.Children.Add(obButtons);
            BaseGrid.Children.Add(obMain);
            Content = BaseGrid;
        }

        private Button NewButton(string strText, RoutedEventHandler obClick)
        {
            Button obButton = new Button() { Content = strText, Margin = new Thickness(5, 0, 0, 0), Padding = new Thickness(15, 5, 15, 5), Cursor = Cursors.Hand,
                Background = obStyle.scbAppColor, Foreground = obStyle.scbWhiteColor, FontFamily = obStyle.ffApp, FontSize = obStyle.dbContentFontSize };
            obButton.Click += obClick;
            return obButton;
        }

        protected T AddField<T>(string strLabel, T obField) where T : FrameworkElement
        {
            FieldsStack.Children.Add(new TextBlock() { Text = strLabel, Margin = new Thickness(0, 8, 0, 2), FontFamily = obStyle.ffApp, FontSize = obStyle.dbContentFontSize, FontWeight = obStyle.fwBold, Foreground = obStyle.scbGrayColor });
            FieldsStack.Children.Add(obField);
            return obField;
        }

        protected TextBox AddTextField(string strLabel, int intMaxLength, bool blMultiline = false)
        {
            return AddField(strLabel, new TextBox() { MaxLength = intMaxLength, AcceptsReturn = blMultiline, TextWrapping = blMultiline ? TextWrapping.Wrap : TextWrapping.NoWrap,
                MinHeight = blMultiline ? 60 : 0, FontFamily = obStyle.ffApp, FontSize = obStyle.dbContentFontSize });
        }

        protected ImageCombobox AddComboField(string strLabel)
        {
            return AddField(strLabel, new ImageCombobox());
        }

        /// <summary>Done: checks the fields and raises evtSubmit with the item (public: the Add_ wrappers press it).</summary>
        public void SubmitImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ErrorTb.Text = "";
                object obItem = Submit();
                if (obItem != null)
                    evtSubmit?.Invoke(obItem, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>The new or changed item, or null (ErrorTb says why).</summary>
        protected abstract object Submit();

        protected void RaiseBack()
        {
            ErrorTb.Text = "";
            evtBack?.Invoke(null, null);
        }

        protected void RaiseUpdateStatus(string strMessage)
        {
            evtUpdateStatus?.Invoke(strMessage, null);
        }
    }
}
