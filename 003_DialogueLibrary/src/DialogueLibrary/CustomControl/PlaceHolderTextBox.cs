/*
 * Shows gray hint text in an empty text box and swaps it for normally colored input while the box
 * has focus. Gaining focus clears the hint; losing focus restores it if the box is empty, with
 * colors and fonts from the shared StyleLibrary instance.
 */
using DialogueUILib;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DialogueLibrary.CustomControl
{
    public class PlaceHolderTextBox : TextBox
    {
        private string _placeHolderText;
        /// <summary>
        /// Starts true, so the first focus takes the removal path even before any hint was shown.
        /// </summary>
        private bool isPlaceHolder = true;
        private StyleLibrary obStyleLibrary;
        public string PlaceHolderText
        {
            get { return _placeHolderText; }
            set
            {
                _placeHolderText = value;
                // Shows the hint at once only if the box is empty; otherwise it appears after the
                // next loss of focus that leaves the box empty.
                this.setPlaceholder();
            }
        }

        public PlaceHolderTextBox()
        {
            obStyleLibrary = StyleLibrary.Instance();

            this.GotFocus += this.removePlaceHolder;
            this.LostFocus += this.setPlaceholder;
        }

        public void setPlaceholder()
        {
            if (String.IsNullOrEmpty(this.Text))
            {
                this.Text = PlaceHolderText;
                this.Foreground = obStyleLibrary.scbGrayColor;

                this.FontFamily = obStyleLibrary.ffApp;
                this.FontSize = obStyleLibrary.dbContentFontSize;
                this.FontWeight = obStyleLibrary.fwNormal;
                isPlaceHolder = true;
            }
        }

        public void removePlaceHolder()
        {
            if (this.isPlaceHolder)
            {
                // Only the hint text itself is cleared; any other text stays and just switches to
                // the normal color.
                if (this.Text == PlaceHolderText)
                    this.Text = "";
                this.Foreground = obStyleLibrary.scbTextColor;

                this.FontFamily = obStyleLibrary.ffApp;
                this.FontSize = obStyleLibrary.dbContentFontSize;
                this.FontWeight = obStyleLibrary.fwNormal;
                isPlaceHolder = false;
            }
        }

        /// <summary>
        /// Wrappers with an event-handler signature so the constructor can subscribe the focus
        /// logic.
        /// </summary>
        private void setPlaceholder(object sender, EventArgs e)
        {
            this.setPlaceholder();
        }

        private void removePlaceHolder(object sender, EventArgs e)
        {
            this.removePlaceHolder();
        }
    }
}
