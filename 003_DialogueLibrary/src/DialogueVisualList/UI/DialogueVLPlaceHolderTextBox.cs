using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace DialogueVisualList.UI
{
    public class DialogueVLPlaceHolderTextBox : TextBox
    {
        private string _placeHolderText;
        private bool isPlaceHolder = true;
        private SolidColorBrush scbGrey = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 128, 128, 128));
        private SolidColorBrush scbTextColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
        private FontFamily ffDialogue = new FontFamily("Roboto");
        private double dbTextFontSize = 14;
        private FontWeight fwText = FontWeights.Regular;

        public string PlaceHolderText
        {
            get
            {
                return _placeHolderText;
            }
            set
            {
                _placeHolderText = value;
                setPlaceholder();
            }
        }

        public DialogueVLPlaceHolderTextBox()
        {
            GotFocus += removePlaceHolder;
            LostFocus += setPlaceholder;
            KeyDown += PlaceHolderTextBox_KeyDown;
        }

        private void PlaceHolderTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (isPlaceHolder)
                    removePlaceHolder();
            }
            catch (Exception)
            {
            }
        }

        public void setPlaceholder()
        {
            if (String.IsNullOrEmpty(this.Text))
            {
                this.Text = PlaceHolderText;
                this.Foreground = scbGrey;
                this.FontFamily = ffDialogue;
                this.FontSize = dbTextFontSize;
                this.FontWeight = fwText;
                isPlaceHolder = true;
            }
        }
        private void setPlaceholder(object sender, RoutedEventArgs e)
        {
            setPlaceholder();
        }

        private void removePlaceHolder()
        {
            if (isPlaceHolder)
            {
                this.Text = "";
                this.Foreground = scbTextColor;
                this.FontFamily = ffDialogue;
                this.FontSize = dbTextFontSize;
                this.FontWeight = fwText;
                isPlaceHolder = false;
            }
        }
        private void removePlaceHolder(object sender, RoutedEventArgs e)
        {
            removePlaceHolder();
        }
    }
}
