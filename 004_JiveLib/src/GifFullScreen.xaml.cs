/*
 * Shows an animated GIF from a file path inside this control's grid, capped so it is never wider
 * than the grid. The path is stored when the control is built, and the GIF is created only when
 * the grid's Loaded event fires. Loading reads the file's pixel width and adds a GifImage child to
 * the grid. Later size changes cap that width again, and ResetGif stops the animation and empties
 * the grid.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.IO;

namespace JiveLib
{
    /// <summary>
    /// Interaction logic for GifFullScreen.xaml
    /// </summary>
    public partial class GifFullScreen : UserControl
    {
        #region Variable
        public GifImage mediaGif = null;
        JiveLibCommonFunction obCommonFun;
        String strFilePath;
        /// <summary>
        /// Pixel width of the loaded GIF. It stays 0 until DisplayGif reads it, and the resize
        /// handler checks it before capping.
        /// </summary>
        double width = 0; 

        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public GifFullScreen(string path)
        {
            InitializeComponent();
            obCommonFun = JiveLibCommonFunction.GetInstance();
            strFilePath = path;
        }
        #endregion

        #region Function

        /// <summary>
        /// Function is used to display gif
        /// </summary>
        private int DisplayGif()
        {
            int iRetVal = 0;
            try
            {
                // If the file is missing, nothing is added and mediaGif stays null.
                if (File.Exists(strFilePath))
                { 
                    // The bitmap is decoded here only to learn the image's pixel size.
                    BitmapImage bitmap  =obCommonFun.ChangeImage(strFilePath, false);
                    int height = bitmap.PixelHeight;
                    width = bitmap.PixelWidth;
                    mediaGif = new GifImage();
                    mediaGif.Tag = strFilePath;
                    mediaGif.GifSource = strFilePath;
                    mediaGif.Stretch = Stretch.Uniform;
                    mediaGif.IsAutoStart = true; 
                    // For example, a 1200-pixel-wide GIF in an 800-wide grid gets width 800, while
                    // a 300-wide GIF keeps 300. Uniform stretch then scales the height to match.
                    mediaGif.Width = (width > BaseGrid.ActualWidth) ? BaseGrid.ActualWidth : width;
                    BaseGrid.Children.Add(mediaGif);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return iRetVal;
        }

        /// <summary>
        /// stops and removes the gif
        /// </summary>
        public void ResetGif()
        {
            if (mediaGif != null)
                mediaGif.StopAnimation();
            // Clearing the grid and nulling the field means a later resize finds mediaGif null and
            // does nothing.
            BaseGrid.Children.Clear();
            mediaGif = null;
        }

        #endregion

        #region Event Handler
        /// <summary>
        /// Event is used to call subfunction on load
        /// </summary>
        private void BaseGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DisplayGif();
        }
        /// <summary>
        /// Event is used to handle window size while resizing
        /// </summary>
        private void BaseGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Skips resizing until a GIF exists and its width has been read.
                if (mediaGif != null && width>0)
                {
                        if (BaseGrid.ActualWidth > 0)
                            mediaGif.Width = (width > BaseGrid.ActualWidth) ? BaseGrid.ActualWidth : width;
                        else
                        {
                            // When the grid has no measured width yet, a fixed 350 is used instead
                            // of a zero width.
                            mediaGif.Width = 350;
                        }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        } 
        #endregion
    }
}
