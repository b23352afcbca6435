using System;

namespace VisualPanel
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public class PlaceHolderTextBox : TextBox
    {

        SolidColorBrush scbGrey = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
        SolidColorBrush scbTextColor = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        private bool isPlaceHolder = true;
        /// <summary>
        /// typed text is bold / black (grey otherwise)
        /// </summary>
        public bool isBoldText = false;
        public bool isBlackText = true;
        /// <summary>
        /// raised with sender true when the placeholder is shown, false when it is removed
        /// </summary>
        public event EventHandler evtIsPlaceHolderChange;
        //style of placeholder
        // consts for style of control
        FontFamily ffApp = new FontFamily("Roboto");
        double dbTextFontSize = 14;
        FontWeight fwText = FontWeights.Regular;

        /// <summary>
        /// Construct
        /// </summary>
        public PlaceHolderTextBox()
        {
            //set event
            this.GotFocus += removePlaceHolder;
            this.LostFocus += setPlaceholder;
            this.KeyDown += PlaceHolderTextBox_KeyDown;
        }

        private void PlaceHolderTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (isPlaceHolder)
                    removePlaceHolder();
            }
            catch (Exception e1)
            {

            }
        }

        #region getter/setter placeholder text

        /// <summary>
        /// Placeholder text
        /// </summary>
        private string _placeHolderText;
        public string PlaceHolderText
        {
            set
            {
                _placeHolderText = value;

                setPlaceholder();
            }
            get
            {
                return _placeHolderText;
            }
        }

        #endregion

        #region handler style of placeholder

        /// <summary>
        /// set to placeholder stylle
        /// </summary>
        public void setPlaceholder()
        {

            if (String.IsNullOrEmpty(Text))
            {
                Text = PlaceHolderText;
                this.Foreground = scbGrey;
                this.FontFamily = ffApp;
                this.FontSize = dbTextFontSize;
                this.FontWeight = fwText;
                isPlaceHolder = true;
                evtIsPlaceHolderChange?.Invoke(true, EventArgs.Empty);

            }
        }

        /// <summary>
        /// remove placeholder style
        /// </summary>
        public void removePlaceHolder()
        {
            if (isPlaceHolder)
            {
                if (Text == PlaceHolderText)
                    Text = "";
                this.Foreground = isBlackText ? scbTextColor : scbGrey;
                this.FontFamily = ffApp;
                this.FontSize = dbTextFontSize;
                this.FontWeight = isBoldText ? FontWeights.Bold : fwText;
                isPlaceHolder = false;
                evtIsPlaceHolderChange?.Invoke(false, EventArgs.Empty);
            }
        }

        #endregion

        #region Handler event

        /// <summary>
        /// handle set placeholder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setPlaceholder(object sender, EventArgs e)
        {
            setPlaceholder();
        }

        /// <summary>
        /// hangdle remove placehoder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removePlaceHolder(object sender, EventArgs e)
        {
            removePlaceHolder();
        }
        #endregion
    }

}
