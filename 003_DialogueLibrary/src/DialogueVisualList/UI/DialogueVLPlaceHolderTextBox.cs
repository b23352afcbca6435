using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace DialogueVisualList.UI
{
    /// <summary>
    /// TextBox that shows its placeholder by putting it into Text. While isPlaceHolder is true,
    /// Text equals PlaceHolderText.
    /// </summary>
    public class DialogueVLPlaceHolderTextBox : TextBox
    {
        /// <summary>
        /// Starts true, so the first focus or key press clears an empty or placeholder box.
        /// </summary>
        private bool isPlaceHolder = true;
        private SolidColorBrush scbGrey = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 128, 128, 128));
        private SolidColorBrush scbTextColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
        private FontFamily ffDialogue = new FontFamily("Roboto");
        private double dbTextFontSize = 14;
        private FontWeight fwText = FontWeights.Regular;

        #region PlaceHolderText string
        /// <summary>
        /// The instance of the PlaceHolder which the property belongs to
        /// </summary>
        public string PlaceHolderText
        {
            get { return (string)GetValue(PlaceHolderTextProperty); }
            set { SetValue(PlaceHolderTextProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PlaceHolderText.
        // This property enables animation, styling, binding, etc...
        public static readonly DependencyProperty PlaceHolderTextProperty =
            DependencyProperty.Register("PlaceHolderText", typeof(string),
            typeof(DialogueVLPlaceHolderTextBox), new PropertyMetadata("", OnPlaceHolderTextChanged));

        /// <summary> Shows the new placeholder at once</summary>
        private static void OnPlaceHolderTextChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            DialogueVLPlaceHolderTextBox obTextBox = (DialogueVLPlaceHolderTextBox)o;
            // Only clears the old placeholder. Text the user typed is kept when the placeholder
            // changes.
            if (obTextBox.isPlaceHolder && obTextBox.Text == (string)e.OldValue)
                obTextBox.Text = "";
            // Text is now empty, so the new placeholder is shown.
            obTextBox.setPlaceholder();
        }
        #endregion

        #region PlaceHolderTextColor string
        /// <summary>
        /// The instance of the PlaceHolderTextColor which the property belongs to
        /// </summary>
        public string PlaceHolderTextColor
        {
            get { return (string)GetValue(PlaceHolderColorProperty); }
            set { SetValue(PlaceHolderColorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PlaceHolderColor.
        // This property enables animation, styling, binding, etc...
        public static readonly DependencyProperty PlaceHolderColorProperty =
            DependencyProperty.Register("PlaceHolderTextColor", typeof(string),
            typeof(DialogueVLPlaceHolderTextBox), new PropertyMetadata("Gray"));
        #endregion

        #region TextInputColor string
        /// <summary>
        /// The instance of the TextInputColor which the property belongs to
        /// </summary>
        public string TextInputColor
        {
            get { return (string)GetValue(TextInputColorProperty); }
            set { SetValue(TextInputColorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TextInputColor.
        // This property enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextInputColorProperty =
            DependencyProperty.Register("TextInputColor", typeof(string),
            typeof(DialogueVLPlaceHolderTextBox), new PropertyMetadata("Black"));
        #endregion

        #region PlaceHolderDisplayWhenFocused bool
        /// <summary>
        /// The instance of the PlaceHolderDisplayWhenFocused which the property belongs to
        /// </summary>
        public bool PlaceHolderDisplayWhenFocused
        {
            get { return (bool)GetValue(PlaceHolderDisplayWhenFocusedProperty); }
            set { SetValue(PlaceHolderDisplayWhenFocusedProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PlaceHolderDisplayWhenFocused.
        // This property enables animation, styling, binding, etc...
        public static readonly DependencyProperty PlaceHolderDisplayWhenFocusedProperty =
            DependencyProperty.Register("PlaceHolderDisplayWhenFocused", typeof(bool),
            typeof(DialogueVLPlaceHolderTextBox), new PropertyMetadata(true));
        #endregion

        public DialogueVLPlaceHolderTextBox() : base()
        {
            // Focus clears the placeholder, and leaving focus restores it when the box is empty.
            GotFocus += removePlaceHolder;
            LostFocus += setPlaceholder;
            KeyDown += PlaceHolderTextBox_KeyDown;
            // Runs after XAML properties are applied, so the placeholder and colours in effect at
            // load are used.
            Loaded += (o, e) =>
            {
                setPlaceholder();
            };
        }

        private void PlaceHolderTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Clears the placeholder before typed input reaches the box, so input does not mix
                // with it.
                if (isPlaceHolder)
                    removePlaceHolder();
            }
            catch (Exception)
            {
            }
        }

        public void setPlaceholder()
        {
            try
            {
                // An empty box gets the placeholder. Text that equals the placeholder leaves the
                // state unchanged.
                if (string.IsNullOrEmpty(Text))
                {
                    // Restores the box hidden by removePlaceHolder when
                    // PlaceHolderDisplayWhenFocused is false.
                    Opacity = 1;
                    this.Text = PlaceHolderText;
                    // Colour names go through BrushConverter. An unknown name throws, and the
                    // catch leaves the current look.
                    this.Foreground = (Brush)(new BrushConverter().ConvertFrom(PlaceHolderTextColor));
                    this.FontFamily = ffDialogue;
                    this.FontSize = dbTextFontSize;
                    this.FontWeight = fwText;
                    isPlaceHolder = true;
                }
                else if (Text != PlaceHolderText)
                {
                    this.Foreground = (Brush)(new BrushConverter().ConvertFrom(TextInputColor));
                    isPlaceHolder = false;
                }
            }catch(Exception)
            { }
            
        }
        private void setPlaceholder(object sender, RoutedEventArgs e)
        {
            setPlaceholder();
        }

        private void removePlaceHolder()
        {
            // Clears only placeholder or empty text, so real input survives a second focus.
            if (isPlaceHolder && (string.IsNullOrEmpty(Text) || Text == PlaceHolderText))
            {
                // Hides the whole box, not just the placeholder, until setPlaceholder sets opacity
                // back to 1.
                if (PlaceHolderDisplayWhenFocused == false) Opacity = 0;

                this.Text = "";
                this.Foreground = (Brush)(new BrushConverter().ConvertFrom(TextInputColor));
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
