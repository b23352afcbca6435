/*
 * Shows a small notification window near the bottom-right corner of the primary screen. The
 * ShowMessage overloads fill in a default caption and image and end in the three-argument version.
 * That version closes any toast it showed earlier and builds a fresh window under a lock. It then
 * fills the static ToastData that the window binds to. Each window starts a 15-second timer that
 * closes it, and clicking the image closes the current toast at once. Exceptions are written to
 * the console and not rethrown.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace JiveLib.Assets
{
    /// <summary>
    /// Interaction logic for ToastMessage.xaml
    /// </summary>
    public partial class ToastMessage : Window
    {
        /// <summary>
        /// These statics are shared across windows; every new window replaces obToastData and dis,
        /// so they always refer to the newest toast.
        /// </summary>
        static object obLock = new object();
        static ToastMessage obToast;
        static DispatcherTimer dis;
        static ToastData obToastData = null;

        /// <summary>
        /// Private, so windows are created only through ShowMessage; the timer fires once because
        /// Dis_Tick stops it before closing.
        /// </summary>
        private ToastMessage()
        {
            InitializeComponent();
            obToastData = new ToastData();
            this.DataContext = obToastData;
            dis = new DispatcherTimer();
            dis.Tick += new EventHandler(Dis_Tick);
            dis.Interval = TimeSpan.FromSeconds(15);
            dis.Start();
        }

        public static void ShowMessage(string text)
        {
            try {
                // Defaults to an empty caption.
                ShowMessage(text, "");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public static void ShowMessage(string text, string caption)
        {
            try
            {
                // Defaults to the jive.png image.
                ShowMessage(text, caption, "jive.png");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public static void ShowMessage(string text, string caption, string imagename)
        {
            try
            {
                lock (obLock)
                {
                    // The first call creates a window; later calls close the previous one and stop
                    // its timer first, so toasts shown this way do not pile up.
                    if (obToast == null)
                    {
                        obToast = new ToastMessage();
                    }
                    else
                    {
                        CloseToast(); obToast = null;
                        obToast = new ToastMessage();
                    }
                }
                // obToastData was just replaced by the constructor, so these writes go to the new
                // window's data; each setter raises PropertyChanged, so the bindings update after
                // DataContext was set.
                obToastData.text = text;
                obToastData.caption = caption;
                // The joined path must form an absolute URI, or the image setter below logs the
                // error and the window shows no new image.
                obToastData.imagepath = JiveLibData.strImagePath + imagename;
                obToast.Show();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the window that owns this timer, not whatever obToast currently refers to.
        /// </summary>
        void Dis_Tick(object sender, EventArgs e)
        {
            try {

                (sender as DispatcherTimer).Stop();
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        class ToastData : INotifyPropertyChanged
        {
            string _text;
            string _caption;
            string _imagepath;
            System.Windows.Media.Imaging.BitmapImage _image;
            public string text { get { return this._text; } set { this._text = value; this.OnPropertyRaised("text"); } }
            public string caption { get { return this._caption; } set { this._caption = value; this.OnPropertyRaised("caption"); } }
            /// <summary>
            /// Raises no change notification for imagepath itself; it builds a BitmapImage and
            /// assigns image, and the image setter raises "image".
            /// </summary>
            public string imagepath { get { return this._imagepath; } set { 
                this._imagepath = value;
                try{
                    this.image = new System.Windows.Media.Imaging.BitmapImage(new Uri(value, UriKind.Absolute));
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            } }
            public System.Windows.Media.Imaging.BitmapImage image { get { return this._image; } set { this._image = value; this.OnPropertyRaised("image"); } }
            public event PropertyChangedEventHandler PropertyChanged;
            void OnPropertyRaised(string propertyname)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
                }
            }
        }

        /// <summary>
        /// Runs after layout, when ActualWidth and ActualHeight hold the real size needed to place
        /// the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try {
                System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                PresentationSource source = PresentationSource.FromVisual(this);
                if (source != null)
                {
                    // Converts device pixels to WPF units; at 150% scaling a working area right
                    // edge of 1920 becomes 1280, so a 300-wide toast gets Left = 1280 - 300 - 100
                    // = 880.
                    System.Windows.Media.Matrix TransformFromDevice = source.CompositionTarget.TransformFromDevice;
                    Point corner = TransformFromDevice.Transform(new Point(workingArea.Right, workingArea.Bottom));
                    this.Left = corner.X - this.ActualWidth - 100;
                    this.Top = corner.Y - this.ActualHeight - 20;
                }
                else
                {
                    // Without a presentation source, device pixels are used unscaled: right 1920,
                    // width 300 gives Left 1520, and bottom 1040, height 100 gives Top 920.
                    this.Left = workingArea.Right - this.ActualWidth - 100;
                    this.Top = workingArea.Bottom - this.ActualHeight - 20;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Acts only on a toast that is visible or active, and stops the shared timer so it will
        /// not later close a replaced window.
        /// </summary>
        private static void CloseToast()
        {
            try {
                if (obToast.IsVisible || obToast.IsActive)
                {
                    try
                    {
                        obToast.Close();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    try
                    {
                        if (dis != null) dis.Stop();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Clicking the image closes the current toast.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                CloseToast();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
