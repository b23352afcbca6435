/*
 * Shows a busy spinner made of nine ellipses laid out on a circle and turns the whole ring in
 * 36-degree steps on one DispatcherTimer. The control becomes visible, waits StartupDelay
 * milliseconds, then switches the same timer to a step interval taken from RotationsPerMinute and
 * shows itself by setting Opacity to 1. Hiding or unloading the control stops the timer and sets
 * Opacity to 0. HandleLoaded places the ellipses once, and the timer handlers only change the
 * SpinnerRotate2 angle.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace JiveLib
{
    /// <summary>
    /// Interaction logic for CircularProgressBar.xaml
    /// </summary>
    public partial class CircularProgressBar : System.Windows.Controls.UserControl
    {
        public CircularProgressBar()
        {
            InitializeComponent();

            // Runs on this control's dispatcher, so every Tick handler runs on the UI thread and
            // may touch SpinnerRotate2 and Opacity directly.
            animationTimer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
        }

        #region Dependency Properties, Events

        /// <summary>
        /// Milliseconds to wait after the control becomes visible before the spinner appears. The
        /// default of 1000 hides the spinner for operations that finish within a second.
        /// </summary>
        public static readonly DependencyProperty StartupDelayProperty =
            DependencyProperty.Register("StartupDelay", typeof(int), typeof(CircularProgressBar), new PropertyMetadata(1000));
        public int StartupDelay
        {
            get { return (int)GetValue(StartupDelayProperty); }
            set { SetValue(StartupDelayProperty, value); }
        }

        public static readonly DependencyProperty RotationsPerMinuteProperty =
            DependencyProperty.Register("RotationsPerMinute", typeof(double), typeof(CircularProgressBar), new PropertyMetadata(60.0));
        public double RotationsPerMinute
        {
            get { return (double)GetValue(RotationsPerMinuteProperty); }
            set { SetValue(RotationsPerMinuteProperty, value); }
        }

        #endregion

        /// <summary>
        /// One timer serves two phases: first the startup delay with StartSpinning attached, then
        /// the steady step with HandleAnimationTick attached.
        /// </summary>
        readonly DispatcherTimer animationTimer;

        private void StartDelay()
        {
            // The interval is read when the control becomes visible, so a later change to
            // StartupDelay only affects the next showing.
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, this.StartupDelay);
            animationTimer.Tick += StartSpinning;
            animationTimer.Start();

        }

        /// <summary>
        /// Ends the delay phase by detaching itself before attaching the step handler, so the ring
        /// steps once per tick. It turns the ring by one step at once and then makes the control
        /// opaque.
        /// </summary>
        void StartSpinning(object sender, EventArgs e)
        {
            animationTimer.Stop();
            animationTimer.Tick -= StartSpinning;

            SpinnerRotate2.Angle = (SpinnerRotate2.Angle + 36) % 360;

            // Ten steps of 36 degrees make one turn, so each step lasts 60000 / 10 /
            // RotationsPerMinute ms. At the default of 60, that is 100 ms per step and one turn
            // per second. The value must be positive for a usable interval.
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)(6000 / RotationsPerMinute));
            animationTimer.Tick += HandleAnimationTick;
            animationTimer.Start();

            this.Opacity = 1;
        }

        void StopSpinning()
        {
            animationTimer.Stop();
            animationTimer.Tick -= HandleAnimationTick;

            this.Opacity = 0;
        }

        private void HandleAnimationTick(object sender, EventArgs e)
        {
            SpinnerRotate2.Angle = (SpinnerRotate2.Angle + 36) % 360;
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // An offset of PI puts the first ellipse at the top, because sin(PI) = 0 and cos(PI) =
            // -1.
            const double offset = Math.PI;
            // The circle is split into ten slots of 36 degrees, matching the rotation step, and
            // nine ellipses fill slots 0 to 8. Slot 9 is left empty, which marks the head of the
            // spinner.
            const double step = Math.PI * 2 / 10.0;

            SetPosition(C0, offset + (step * 0));
            SetPosition(C1, offset + (step * 1));
            SetPosition(C2, offset + (step * 2));
            SetPosition(C3, offset + (step * 3));
            SetPosition(C4, offset + (step * 4));
            SetPosition(C5, offset + (step * 5));
            SetPosition(C6, offset + (step * 6));
            SetPosition(C7, offset + (step * 7));
            SetPosition(C8, offset + (step * 8));
        }

        /// <summary>
        /// Sets Left to 50 + 50·sin and Top to 50 + 50·cos, a circle of radius 50 around (50,50).
        /// For example, C0 gets Left 50 and Top 0, and C1 at PI + 0.628 gets about Left 20.6 and
        /// Top 9.5.
        /// </summary>
        private void SetPosition(Ellipse ellipse, double sequence)
        {
            ellipse.SetValue(Canvas.LeftProperty, 50.0 + (Math.Sin(sequence) * 50.0));
            ellipse.SetValue(Canvas.TopProperty, 50.0 + (Math.Cos(sequence) * 50.0));
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            StopSpinning();
        }

        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Skipped in the designer so that no timer starts at design time.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            var nowVisible = (bool)e.NewValue;
            if (nowVisible)
                StartDelay();
            else
                StopSpinning();
        }
    }
}
