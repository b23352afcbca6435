using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DialogueVisualList.UI
{
    public class DialogueVLPlaceHolderTextBox : System.Windows.Controls.TextBox
    {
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
            typeof(DialogueVLPlaceHolderTextBox), new PropertyMetadata(""));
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
            this.GotFocus += (o, e) =>
            {
                if (string.IsNullOrEmpty(Text) || Text == PlaceHolderText)
                {
                    if (PlaceHolderDisplayWhenFocused == false) Opacity = 0;

                    Text = "";
                    this.Foreground = (Brush)(new BrushConverter().ConvertFrom(TextInputColor));
                }

            };

            this.LostFocus += (o, e) =>
            {
                setPlaceholder();
            };

            Loaded += (o, e) =>
            {
                setPlaceholder();
            };
        }

        public void setPlaceholder()
        {
            try
            {
                if (string.IsNullOrEmpty(Text))
                {
                    Opacity = 1;
                    this.Text = PlaceHolderText;
                    this.Foreground = (Brush)(new BrushConverter().ConvertFrom(PlaceHolderTextColor));
                }
                else
                {
                    this.Foreground = (Brush)(new BrushConverter().ConvertFrom(TextInputColor));
                }
            }catch(Exception)
            { }
            
        }
    }
}
