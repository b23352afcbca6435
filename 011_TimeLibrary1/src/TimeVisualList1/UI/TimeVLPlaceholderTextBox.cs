/*
 * TextBox that shows grey placeholder text while it is empty. The isPlaceHolder flag records
 * whether the current Text is the placeholder. Gaining focus or a key press removes it, and losing
 * focus puts it back only if the box is still empty. Both states set the same font family, size
 * and weight and differ only in the foreground brush.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace TimeVisualList1.UI
{
    public class TimeVLPlaceHolderTextBox : TextBox
    {
        /// <summary>
        /// Starts true, so the first focus or key press clears whatever placeholder was set.
        /// </summary>
        bool isPlaceHolder = true;

        SolidColorBrush scbGrey = new SolidColorBrush(Color.FromArgb(0xFF, 0X80, 0X80, 0X80));
        SolidColorBrush scbTextColor = new SolidColorBrush(Color.FromRgb(0X00, 0X00, 0X00));
        FontFamily ffTime = new FontFamily("Segoe UI");
        double dbTextFontSize = 14;
        FontWeight fwText = FontWeights.Regular;

        private string _placeHolderText;

        public string PlaceHolderText
        {
            get { return _placeHolderText; }
            set
            {
                _placeHolderText = value;
                // A null value throws here, because Length is read without a null check.
                if (value.Length > 0)
                    setPlaceholder();
                else
                {
                    // An empty placeholder forces the flag on so removePlaceHolder runs and
                    // restores the normal text colour.
                    isPlaceHolder = true;
                    removePlaceHolder();
                }
            }
        }

        public TimeVLPlaceHolderTextBox()
        {
            GotFocus += removePlaceHolder;
            LostFocus += setPlaceholder;
            KeyDown += PlaceHolderTextBox_KeyDown;
        }

        /// <summary>
        /// KeyDown fires before the typed character is inserted, so the placeholder is cleared
        /// first and the character lands in an empty box.
        /// </summary>
        void PlaceHolderTextBox_KeyDown(object sender, KeyEventArgs e)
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
            // Text the user entered is never overwritten; the placeholder appears only when Text
            // is null or empty.
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = PlaceHolderText;
                this.Foreground = scbGrey;
                this.FontFamily = ffTime;
                this.FontSize = dbTextFontSize;
                this.FontWeight = fwText;
                isPlaceHolder = true;
            }
        }

        private void setPlaceholder(object sender, EventArgs e)
        {
            setPlaceholder();
        }

        public void removePlaceHolder()
        {
            if (isPlaceHolder)
            {
                // Text is cleared only when it still equals the placeholder. The colour is
                // switched back and the flag reset either way.
                if (this.Text == PlaceHolderText)
                    this.Text = "";
                this.Foreground = scbTextColor;
                this.FontFamily = ffTime;
                this.FontSize = dbTextFontSize;
                this.FontWeight = fwText;
                isPlaceHolder = false;

            }
        }

        private void removePlaceHolder(object sender, EventArgs e)
        {
            removePlaceHolder();
        }
    }
}
