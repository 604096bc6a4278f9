/*
 * Code-behind for the main window that adds a custom title-bar drag, its own maximize mode and DPI
 * tracking, and passes UI events to MainWindowViewModel commands. A left press starts a 150 ms
 * one-shot timer and a release stops it, so only a held press reaches DragWindow. Maximizing fills
 * the monitor working area rather than using WPF's Maximized state; the old bounds are saved
 * divided by the current DPI scale and restored multiplied by it. The scale fields come from
 * WindowDpiHelper, read once in OnSourceInitialized and updated by a window message hook.
 * AppWindowState tells apart the custom maximize, which SizeChanged, dragging and the toggle
 * button all undo.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Timers;
using TellaRio.ViewModels;
using TellaRio.Views;
using TellaRio.Helper;
using System.Globalization;
using System.Threading;
using static TellaRio.Enums.Enums;
using TellaRio.Helpers;
using System.Windows.Forms;

namespace TellaRio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so creating another MainWindow replaces the timer that every instance's mouse
        /// handlers start and stop.
        /// </summary>
        private static System.Timers.Timer timer;

        /// <summary>
        /// Bounds from before the custom maximize, stored divided by the DPI scale of that moment.
        /// </summary>
        private double leftBackUp;
        private double topBackUp;
        private double heightBackUp;
        private double widthBackUp;

        private void SetCultureFormat()
        {
            // Forces en-US formatting and resource lookup, but only on the calling UI thread, not
            // on the thread where timer callbacks run.
            CultureInfo customCulture = new CultureInfo("en-US");

            Thread.CurrentThread.CurrentCulture = customCulture;
            Thread.CurrentThread.CurrentUICulture = customCulture; 
        }

        //Window monitor current DPI scale
        private double _currentDpiScaleX = 1.0;
        private double _currentDpiScaleY = 1.0;

        //set inital window mode
        private ApplicationWindowState AppWindowState = ApplicationWindowState.NORMAL;
        public MainWindow()
        {
            InitializeComponent();
            SetCultureFormat();
            // The culture is set before the view model is created, so the view model's
            // construction already runs under en-US on this thread.
            this.DataContext = new MainWindowViewModel();
            InitilizeMouseDownTimer();
        }
        public void InitilizeMouseDownTimer()
        {
            timer = new System.Timers.Timer();
            timer.Interval = 150;
            timer.Elapsed += OnTimedEvent; // Assign the event handler
            timer.AutoReset = false; // Set to false if you want a single-shot timer
            // Enabling and then stopping leaves the timer idle, so only MainWND_MouseDown starts
            // it; AutoReset false gives one Elapsed per press.
            timer.Enabled = true; // Start the timer

            timer.Stop();
        }
        private void DragWindow()
        {
            // The custom maximize is undone before dragging, so dragging a maximized window first
            // shrinks it back to its saved size.
            if (AppWindowState == ApplicationWindowState.MAXIMIZED_W_WINDOWS_TASKBAR)
            {
                RestoreWindowFromDocking();
            }
            // The button is checked again because it may be released between Elapsed and the
            // dispatcher running this method.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Raised on a thread-pool thread, so DragWindow, which touches the window, is queued onto
        /// the UI dispatcher instead of being called directly.
        /// </summary>
        private void OnTimedEvent(Object source , ElapsedEventArgs e)
        {

            //Stop the idel timer once timer met the interval
            timer.Stop();

            // Check if we're on the UI thread
            if (System.Windows.Application.Current.Dispatcher != null)
            {
                if (System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    DragWindow();
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        DragWindow();
                    }));
                }
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            MainWindowViewModel viewmodel = (MainWindowViewModel)DataContext;

            // Check if Ctrl+Shift+Alt+S are pressed
            if ((System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt && 
                System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl) &&
                System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) &&
                System.Windows.Input.Keyboard.IsKeyDown(Key.S))
            {
                // Passes the literal text "null" as the command parameter, not a null reference.
                viewmodel.EnableServiceTab.Execute("null");
            }
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {

            MainWindowViewModel viewmodel = (MainWindowViewModel)DataContext;

            // Uses the grid's selected row, not the toggled button, so the row being toggled must
            // already be selected and hold a CompoundStatusInfo; a null selection throws here.
            string selectedFunction = ((TellaRio.ViewModels.SystemStatus.CompoundStatusInfo)EventDataGrid.SelectedItem).CompoundStatusDiscription;

            // Compared as exact text; any other description sends no command.
            if (selectedFunction == "Analog Mode")
            {
                viewmodel.SwitchOffAnalogModeCommand.Execute(null);
            }
            else if (selectedFunction == "Standby")
            {
                viewmodel.SwitchOffStandbyCommand.Execute(null);
            }
            else if (selectedFunction == "Sleep Mode")
            {
                viewmodel.SwitchOffSleepModeCommand.Execute(null);
            }
        }
        
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel viewmodel = (MainWindowViewModel)DataContext;
            // Dimensions are saved before cleanup and Close, while the window still holds its
            // current bounds.
            viewmodel.SaveWindowDimensionsCommand.Execute(null);

            viewmodel.CleanUpOnClosing(); // dispose resources and timers
            Close(); // close the window
        }
        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's command shows its page; its name marks it as the active tab.
            ((MainWindowViewModel)DataContext).SetTabActiveCommand.Execute(((FrameworkElement)sender).Name);
        }
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized; // minimize the window
        }
        /// <summary>
        /// Restores only the size and keeps Left and Top, unlike SetWindowToNormal, so a drag
        /// starts from where the window already is.
        /// </summary>
        private void RestoreWindowFromDocking()
        {
            MainWindowViewModel viewmodel = (MainWindowViewModel)DataContext;

            // For example, with heightBackUp 500 and a Y scale of 1.25 this sets Height to 625;
            // with the saving scale unchanged it gives back the original height.
            this.Height = heightBackUp * _currentDpiScaleY;
            this.Width = widthBackUp * _currentDpiScaleX;

            viewmodel.SwitchMaximizeButtonIconCommand.Execute("normal");
            AppWindowState = ApplicationWindowState.NORMAL;
        }

        private void MainWND_MouseDown(object sender, MouseButtonEventArgs e)
        {
            
            // Right or middle presses never start the drag timer.
            if (e.ChangedButton == MouseButton.Left)
            {
                timer.Start();

            }

        }
        /// <summary>
        /// Undoes SetWindowToMaximized by multiplying each saved value by the current scale, so the
        /// same scale on both sides yields the same bounds.
        /// </summary>
        private void SetWindowToNormal(MainWindowViewModel viewmodel)
        {
            // restore window to its original size and position
            this.Left = leftBackUp * _currentDpiScaleX;
            this.Top =  topBackUp * _currentDpiScaleY;

            this.Height = heightBackUp * _currentDpiScaleY;
            this.Width = widthBackUp * _currentDpiScaleX;

            viewmodel.SwitchMaximizeButtonIconCommand.Execute("normal");
            AppWindowState = ApplicationWindowState.NORMAL;
        }
        private void MaximizeWindowSize()
        {
            //update height and width base on content size 
            try
            {
                // Screen.WorkingArea is in device pixels and leaves out the taskbar, so the window
                // covers the monitor but not the taskbar.
                var screen = Screen.FromHandle(new WindowInteropHelper(this).Handle);

                // Adjust working area to DIPs
                var workArea = new Rect(
                    screen.WorkingArea.X / _currentDpiScaleX,
                    screen.WorkingArea.Y / _currentDpiScaleY,
                    screen.WorkingArea.Width / _currentDpiScaleX,
                    screen.WorkingArea.Height / _currentDpiScaleY
                );

                this.Width = workArea.Width;
                this.Height = workArea.Height;
                this.Left = workArea.Left;
                this.Top = workArea.Top;
            }
            catch (Exception ex)
            {
                // On failure the bounds are left as they were, yet the caller still switches the
                // icon and state to maximized.
                Console.WriteLine("Error maximizing window size: " + ex.Message);
            }
            this.UpdateLayout();
        }

        private void SetWindowToMaximized(MainWindowViewModel viewmodel, System.Windows.Forms.Screen locatedTargetScreen, System.Windows.Forms.Screen targetScreen)
        {
            // For example, Left 300 at a scale of 1.5 is stored as 200.
            leftBackUp = Left / _currentDpiScaleX;
            topBackUp = Top / _currentDpiScaleY;

            //backup position and dimensionsS
            heightBackUp = this.Height / _currentDpiScaleY;
            widthBackUp = this.Width / _currentDpiScaleX;

            // set window state to normal to avoid modifying window items
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }

            //Adjust window size and mode
            MaximizeWindowSize();

            //change toggle button
            viewmodel.SwitchMaximizeButtonIconCommand.Execute("maximized");
            // The state changes only after the resize, so size changes raised while filling the
            // work area don't yet see this value and undo it.
            AppWindowState = ApplicationWindowState.MAXIMIZED_W_WINDOWS_TASKBAR;
        }
        private void SwitchWindowState_Button_Click(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel viewmodel = (MainWindowViewModel)DataContext;

            var handle = new WindowInteropHelper(this).Handle; //get the handle of the window
            var targetScreen = System.Windows.Forms.Screen.FromHandle(handle); // get the screen that the window is on
            var locatedTargetScreen = System.Linq.Enumerable.FirstOrDefault(System.Windows.Forms.Screen.AllScreens, screen => screen.DeviceName == targetScreen.DeviceName); // find the same screen in the list of all screens

            // switch window state base on current state
            if (AppWindowState == ApplicationWindowState.MAXIMIZED_W_WINDOWS_TASKBAR)
            {
                SetWindowToNormal(viewmodel);
            }
            else
            {
                SetWindowToMaximized(viewmodel, locatedTargetScreen, targetScreen);
            }
        }

        private void MainWND_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //If current window state is maximized(Maximize with taskbar) then restore window
            if (AppWindowState == ApplicationWindowState.MAXIMIZED_W_WINDOWS_TASKBAR)
            {
                RestoreWindowFromDocking();
            }
        }

        private void MainWND_LayoutUpdated(object sender, EventArgs e)
        {
            // A native maximize, from a title-bar double-click or a shortcut, is caught here and
            // turned into the custom maximize through the same toggle.
            if (this.WindowState == WindowState.Maximized)
            {
                SwitchWindowState_Button_Click(sender, new RoutedEventArgs());
            }
        }

        private void MainWND_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release before 150 ms cancels the pending drag, so a quick click never moves the
            // window.
            timer.Stop();
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The helper handles the message and reports a new scale through the callback, which
            // keeps the fields used for bounds math current.
            return WindowDpiHelper.HandleWndProc(
                hwnd, msg, wParam, lParam, ref handled,
                (dpiX, dpiY) =>
                {
                    _currentDpiScaleX = dpiX;
                    _currentDpiScaleY = dpiY;
                });
        }

        private void GetIntitialDpi()
        {
            WindowDpiHelper.GetInitialDpi(this,
                (dpiX, dpiY) =>
                {
                    _currentDpiScaleX = dpiX;
                    _currentDpiScaleY = dpiY;
                });
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            //Add dpi change hook to windows event;
            var source = (HwndSource)PresentationSource.FromVisual(this); // call as soon as window started to avoid window scale adjustment
            if (source != null)
            {
                source.AddHook(WndProc);
            }
            GetIntitialDpi();
        }

        private void MainWND_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = (MainWindowViewModel)DataContext;

            //Register window opening event
            vm.OpenDialog += (s, ev) =>
            {
                var d = new KeyDialog(false) ;
                WindowPositionHelper.InitializeAndCenter(d);
                
                if (d.ShowDialog() == true)
                {
                    var dialogViewModel = (KeyDialogViewmodel)d.DataContext;
                }
            };
        }
    }
}
