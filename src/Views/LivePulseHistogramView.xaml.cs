/*
 * Code-behind for a WPF window that handles its own dragging, minimizing, maximize/restore
 * toggling and closing, and disposes its DataContext when it closes. Once the native window
 * exists, it hooks the Win32 message loop and reads an initial DPI through WindowDpiHelper. Both
 * paths store X and Y scale factors in shared fields. SetWindowToMaximized later uses those fields
 * to convert the monitor's working area from device pixels into WPF units. A separate
 * AppWindowState field, rather than WPF's WindowState, decides what the toggle button does.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using TellaRio.Helpers;
using MaterialDesignThemes.Wpf;

using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using Window = System.Windows.Window;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Point = System.Windows.Point;
using MessageBox = System.Windows.MessageBox;
using PresentationSource = System.Windows.PresentationSource;
using System.Windows.Media.Effects;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for LivePulseHistogramView.xaml
    /// </summary>
    public partial class LivePulseHistogramView : Window
    {
        /// <summary>
        /// The toggle button reads this field instead of WindowState, because SetWindowToMaximized
        /// sizes the window by hand and never sets WindowState to Maximized.
        /// </summary>
        private Enums.Enums.ApplicationWindowState AppWindowState = Enums.Enums.ApplicationWindowState.NORMAL;
        /// <summary>
        /// Defaults to 1.0, so a maximize before any DPI value arrives passes the working-area
        /// pixels through unchanged. At a scale of 1.5, 1920 pixels become 1280 units.
        /// </summary>
        private double _currentDpiScaleX = 1.0;
        private double _currentDpiScaleY = 1.0;

        public LivePulseHistogramView()
        {
            InitializeComponent();
            Closing += LivePulseHistogramWindow_Closing;
        }
        /// <summary>
        /// The HwndSource exists only from this point on, so the message hook and the initial DPI
        /// read happen here rather than in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
            GetIntitialDpi();
        }

        /// <summary>
        /// Runs for every window message and delegates to the helper. Its callback overwrites both
        /// scale fields whenever the helper reports DPI values, and its return value goes back to
        /// Windows.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return WindowDpiHelper.HandleWndProc(hwnd, msg, wParam, lParam, ref handled, (dpiX, dpiY) =>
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
            Close(); // This will trigger the Closing event
        }
        /// <summary>
        /// Closing is raised for every close path that goes through Close(), including
        /// CloseButton_Click, so the view model is disposed here rather than in the button handler.
        /// </summary>
        private void LivePulseHistogramWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Dispose of the ViewModel
            if (DataContext is IDisposable vm)
            {
                vm.Dispose();
            }
        }

        /// <summary>
        /// Only left presses start DragMove. Presses whose original source is a Button or TextBox
        /// are skipped, so those controls keep their own mouse handling.
        /// </summary>
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DependencyObject source = e.OriginalSource as DependencyObject;

                if (source != null && !(source is System.Windows.Controls.Button) && !(source is System.Windows.Controls.TextBox))
                {
                    // Allow dragging the window
                    this.DragMove();
                }
            }
        }
        /// <summary>
        /// Restores a fixed 800 by 600 size without moving the window, switches the icon back to
        /// the maximize glyph and records NORMAL.
        /// </summary>
        private void SetWindowToNormal()
        {
            this.WindowState = WindowState.Normal;
            this.Width = 800; // Your default width
            this.Height = 600; // Your default height

            this.Activate();
            this.DockIcon.Kind = PackIconKind.WindowMaximize;
            this.AppWindowState = Enums.Enums.ApplicationWindowState.NORMAL;
        }

        /// <summary>
        /// Fills the working area of the monitor that holds the window, so the taskbar stays
        /// visible. For example, a 2560 by 1400 pixel area at scale 1.25 gives 2048 by 1120 units.
        /// The else branch runs only when WPF already reports Maximized.
        /// </summary>
        private void SetWindowToMaximized()
        {
            if (this.WindowState != WindowState.Maximized)
            {

                Screen currentScreen = Screen.FromHandle(new WindowInteropHelper(this).Handle);
                Rect workingArea = new Rect(currentScreen.WorkingArea.X, currentScreen.WorkingArea.Y,
                    currentScreen.WorkingArea.Width, currentScreen.WorkingArea.Height);

                // Adjust the window size and position based on DPI scaling
                this.Width = workingArea.Width / _currentDpiScaleX;
                this.Height = workingArea.Height / _currentDpiScaleY;
                this.Left = workingArea.Left / _currentDpiScaleX;
                this.Top = workingArea.Top / _currentDpiScaleY;

                this.UpdateLayout(); // Forces layout to update
                this.AppWindowState = Enums.Enums.ApplicationWindowState.MAXIMIZED_W_WINDOWS_TASKBAR;
                this.Activate();
                this.DockIcon.Kind = PackIconKind.FullscreenExit;
            }
            else
            {
                SetWindowToNormal();
            }
        }

        /// <summary>
        /// DOCKED and MAXIMIZED_W_WINDOWS_TASKBAR both restore to normal, NORMAL maximizes, and any
        /// other value does nothing.
        /// </summary>
        private void SwitchWindowState_Button_Click(object sender, RoutedEventArgs e)
        {
            switch (AppWindowState)
            {
                case Enums.Enums.ApplicationWindowState.MAXIMIZED_W_WINDOWS_TASKBAR:
                    {
                        SetWindowToNormal();
                        break;
                    }
                case Enums.Enums.ApplicationWindowState.NORMAL:
                    {
                        SetWindowToMaximized();
                        break;
                    }
                case Enums.Enums.ApplicationWindowState.DOCKED:
                    {
                        SetWindowToNormal();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Location and size handlers are attached only after Loaded, so changes made during
        /// initial layout do not reach OnWindowChanged.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LocationChanged += OnWindowChanged;
            SizeChanged += OnWindowChanged;
        }

        private void OnWindowChanged(object sender, EventArgs e)
        {

        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

    }
    /// <summary>
    /// Replaces ScrollViewer's mouse-down handling without calling the base method. When the main
    /// window is a MainWindow, it raises a fresh MouseDown on it with the same device, timestamp
    /// and button.
    /// </summary>
    public class CustomScrollViewer : ScrollViewer
    {
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Forward the MouseDown event to the parent window
            if (Application.Current.MainWindow is MainWindow mainWindow)
            {
                mainWindow.RaiseEvent(new System.Windows.Input.MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
                {
                    RoutedEvent = UIElement.MouseDownEvent
                });
            }
        }
    }
}
