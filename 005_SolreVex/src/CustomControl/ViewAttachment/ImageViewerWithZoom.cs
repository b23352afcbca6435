using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SolreVex.CustomControl.ViewAttachment
{
    /// <summary>
    /// Shows an image that zooms with the mouse wheel (Ctrl+0 or a double click resets it, Escape closes).
    /// </summary>
    public class ImageViewerWithZoom : UserControl
    {
        public event EventHandler evtClose;
        private Image ViewImg;
        private ScaleTransform obScale;

        public ImageViewerWithZoom()
        {
            obScale = new ScaleTransform(1, 1);
            ViewImg = new Image() { Stretch = Stretch.Uniform, LayoutTransform = obScale };
            ScrollViewer obScroll = new ScrollViewer() { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = ViewImg, Focusable = true };
            obScroll.PreviewMouseWheel += Scroll_PreviewMouseWheel;
            obScroll.MouseDoubleClick += (s, e) => Zoom(0);
            obScroll.PreviewKeyDown += Scroll_PreviewKeyDown;
            Content = obScroll;
        }

        public void DisplayImage(string strPath)
        {
            try
            {
                BitmapImage obBitmap = new BitmapImage();
                obBitmap.BeginInit();
                obBitmap.CacheOption = BitmapCacheOption.OnLoad;
                obBitmap.UriSource = new Uri(strPath, UriKind.Absolute);
                obBitmap.EndInit();
                ViewImg.Source = obBitmap;
                Zoom(0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>Zooms by the factor (0 resets to fit).</summary>
        private void Zoom(double dbFactor)
        {
            double dbScale = dbFactor == 0 ? 1 : Math.Max(0.1, Math.Min(10, obScale.ScaleX * dbFactor));
            obScale.ScaleX = dbScale;
            obScale.ScaleY = dbScale;
        }

        private void Scroll_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Zoom(e.Delta > 0 ? 1.1 : 1 / 1.1);
            e.Handled = true;
        }

        private void Scroll_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && evtClose != null)
                evtClose(this, null);
            else if (e.Key == Key.D0 && Keyboard.Modifiers == ModifierKeys.Control)
                Zoom(0);
        }
    }
}
