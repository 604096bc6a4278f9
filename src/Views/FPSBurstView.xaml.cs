/*
 * Code-behind for a window whose FPSBurstViewModel data context receives setpoint requests: each
 * spinner event runs SendSetPoint_Delayed with the name of the value that changed. Once the native
 * handle exists, it hooks the window procedure and keeps DPI scale factors up to date through
 * WindowDpiHelper. When the window is enlarged, those factors turn the current screen's working
 * area into window bounds. A custom state field switches the window between a fixed 800x600 size
 * and that working-area size, and the dock icon changes to match. Closing the window disposes the
 * data context.
 */
using MaterialDesignThemes.Wpf;
using TellaRio.Enums;
using TellaRio.Helpers;
using TellaRio.ViewModels;
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace TellaRio.Views
{
    using Enums = TellaRio.Enums.Enums;

    /// <summary>
    /// Interaction logic for FPSBurstView.xaml
    /// </summary>
    public partial class FPSBurstView : Window
    {
        /// <summary>
        /// Tracked separately because the enlarged state is a Normal window sized to the working
        /// area, so WindowState alone cannot tell it apart from the normal size.
        /// </summary>
        private Enums.ApplicationWindowState AppWindowState = Enums.ApplicationWindowState.NORMAL;

        /// <summary>
        /// Screen sizes come in physical pixels and are divided by these factors to get WPF units;
        /// both stay 1.0 until the initial DPI callback runs.
        /// </summary>
        private double _currentDpiScaleX = 1.0;
        private double _currentDpiScaleY = 1.0;

        public FPSBurstView()
        {
            InitializeComponent();

            this.Closing += FPSBurstWindow_Closing;
        }

        /// <summary>
        /// The HwndSource exists only from this point, so the message hook and the initial DPI read
        /// cannot happen in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
            if (source is not null)
            {
                source.AddHook(WndProc);
            }
            this.GetIntitialDpi();
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
                               IntPtr lParam, ref bool handled)
        {
            // The helper's result and the handled flag are passed back unchanged; the callback
            // only records the new scale factors.
            return WindowDpiHelper.HandleWndProc(hwnd, msg, wParam, lParam, ref handled,
                                                 dpiChangedCallback: (dpiX, dpiY) =>
                                                 {
                                                     _currentDpiScaleX = dpiX;
                                                     _currentDpiScaleY = dpiY;
                                                 });
        }

        private void GetIntitialDpi()
        {
            WindowDpiHelper.GetInitialDpi(this, (dpiX, dpiY) =>
            {
                _currentDpiScaleX = dpiX;
                _currentDpiScaleY = dpiY;
            });
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The as-cast with ?. skips a null or non-disposable context, so closing never fails here.
        /// </summary>
        private void FPSBurstWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (this.DataContext as IDisposable)?.Dispose();
        }

        /// <summary>
        /// DragMove requires the left button to be down, and skipping buttons and text boxes lets
        /// those controls keep their own mouse handling.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // makes border of window draggable mit left mouse button
            if (e.ChangedButton == MouseButton.Left)
                if (e.OriginalSource is DependencyObject originalSource && originalSource is not Button && originalSource is not TextBox)
                    this.DragMove();
        }

        // Handle updoanc spinner press in FPS burst window
        private void IntegerUpDown_Spinned(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            ((FPSBurstViewModel)this.DataContext).SendSetPoint_Delayed.Execute("BurstCnts");
        }

        /// <summary>
        /// Each spinner passes its own setpoint name, which tells the shared command which value to
        /// send.
        /// </summary>
        private void RepRateUpDown_Spinned(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            ((FPSBurstViewModel)this.DataContext).SendSetPoint_Delayed.Execute("RepRate");
        }

        private void PumpCurrentUpDown_Spinned(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            ((FPSBurstViewModel)this.DataContext).SendSetPoint_Delayed.Execute("PumpCurrent");
        }

        private void FPSDoubleUpDown_Spinned(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            ((FPSBurstViewModel)this.DataContext).SendSetPoint_Delayed.Execute("FPSDelay");
        }
        #region Window state management
        /// <summary>
        /// Fixed size in WPF units; the icon switches to maximize because the next click enlarges
        /// the window.
        /// </summary>
        private void SetWindowToNormal()
        {
            this.WindowState = WindowState.Normal;
            this.Width = 800;
            this.Height = 600;
            this.Activate();

            this.DockIcon.Kind = PackIconKind.WindowMaximize;
            AppWindowState = Enums.ApplicationWindowState.NORMAL;
        }

        private void SetWindowToMaximized()
        {
            // A window already truly maximized falls back to the normal size instead of being
            // resized.
            if (this.WindowState != WindowState.Maximized)
            {
                // WorkingArea leaves out the taskbar; for example, a 2880-pixel-wide area at scale
                // 1.5 becomes Width 1920, and Left 1920 at scale 1.25 becomes 1536.
                var screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle);
                Rect area = new Rect(screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
                this.Width = area.Width / _currentDpiScaleX;
                this.Height = area.Height / _currentDpiScaleY;
                this.Left = area.Left / _currentDpiScaleX;
                this.Top = area.Top / _currentDpiScaleY;
                // Forces a layout pass at the new bounds before the window is activated.
                this.UpdateLayout();

                AppWindowState = Enums.ApplicationWindowState.MAXIMIZED_W_WINDOWS_TASKBAR;
                this.Activate();

                this.DockIcon.Kind = PackIconKind.WindowRestore;
            }
            else
            {
                SetWindowToNormal();
            }
        }

        private void SwitchWindowState_Button_Click(object sender, RoutedEventArgs e)
        {
            switch (AppWindowState)
            {
                case Enums.ApplicationWindowState.MAXIMIZED_W_WINDOWS_TASKBAR:
                    SetWindowToNormal();
                    break;
                case Enums.ApplicationWindowState.NORMAL:
                    SetWindowToMaximized();
                    break;
                // A docked window also returns to the normal size; any other state value is
                // ignored.
                case Enums.ApplicationWindowState.DOCKED:
                    SetWindowToNormal();
                    break;
                default:
                    break;
            }
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.LocationChanged += this.OnWindowChanged;
            this.SizeChanged += this.OnWindowChanged;

        }

        private void OnWindowChanged(object sender, EventArgs e)
        {
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
    }
}
