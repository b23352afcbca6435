using System.Windows;
using System.Windows.Controls;

namespace SolreVex.CustomControls
{
    /// <summary>
    /// A button with round corners; GetButon gives the button to set its content, size and click.
    /// </summary>
    public class RadiusButton : UserControl
    {
        private Button obButton;

        public RadiusButton()
        {
            FrameworkElementFactory obBorder = new FrameworkElementFactory(typeof(Border));
            obBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(15));
            obBorder.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(Control.BackgroundProperty));
            obBorder.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(Control.BorderBrushProperty));
            obBorder.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(Control.BorderThicknessProperty));
            obBorder.SetValue(Border.PaddingProperty, new TemplateBindingExtension(Control.PaddingProperty));
            FrameworkElementFactory obContent = new FrameworkElementFactory(typeof(ContentPresenter));
            obContent.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            obContent.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            obBorder.AppendChild(obContent);
            obButton = new Button() { Template = new ControlTemplate(typeof(Button)) { VisualTree = obBorder } };
            Content = obButton;
        }

        public Button GetButon()
        {
            return obButton;
        }
    }
}
