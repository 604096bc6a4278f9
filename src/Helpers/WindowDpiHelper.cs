/*
 * Reports a WPF window's display scale as a factor of 96 DPI. It uses the Win32 GetDpiForMonitor
 * function from Shcore.dll when that can be loaded, and otherwise the window's composition
 * transform or a GDI+ Graphics object. GetInitialDpi gives the starting scale through a callback.
 * HandleWndProc is shaped to be called from a window hook: it reports later WM_DPICHANGED messages
 * through the same kind of callback and can consume title-bar double-clicks. The function pointer
 * is resolved lazily once and cached in static fields shared by all windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace TellaRio.Helpers
{
    public static class WindowDpiHelper
    {
        public const UInt32 MONITOR_DEFAULTTONEAREST = 2;

        public enum MonitorDpiType
        {
            MDT_Effective_DPI = 0,
            MDT_Angular_DPI = 1,
            MDT_Raw_DPI = 2,
            MDT_Default = MDT_Effective_DPI
        }

        /// <summary>
        /// StdCall matches the Win32 calling convention of GetDpiForMonitor so the marshalled
        /// delegate can call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int GetDpiForMonitorDelegate(IntPtr hmonitor, MonitorDpiType dpiType, out uint dpiX, out uint dpiY);

        private static GetDpiForMonitorDelegate _getDpiForMonitor;
        private static readonly object _dpiInitLock = new object();
        private static IntPtr _shcoreModule = IntPtr.Zero;

        [DllImport("User32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        /// <summary>
        /// The cached delegate is returned without locking, and the lock stops two threads from
        /// loading the module and building the delegate at once. On failure the delegate stays
        /// null, so a later call tries again and reuses a module that was already loaded.
        /// </summary>
        private static bool TryInitGetDpiForMonitor()
        {
            if (_getDpiForMonitor != null)
                return true;

            lock (_dpiInitLock)
            {
                if (_shcoreModule == IntPtr.Zero)
                {
                    string sys = Environment.SystemDirectory;
                    if (string.IsNullOrWhiteSpace(sys))
                        return false;

                    // The full system-directory path makes the library load from there rather than
                    // from the DLL search path.
                    _shcoreModule = LoadLibrary(System.IO.Path.Combine(sys, "Shcore.dll"));
                    if (_shcoreModule == IntPtr.Zero)
                        return false;
                }

                IntPtr proc = GetProcAddress(_shcoreModule, "GetDpiForMonitor");
                if (proc == IntPtr.Zero)
                    return false;

                try
                {
                    _getDpiForMonitor = (GetDpiForMonitorDelegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(GetDpiForMonitorDelegate));
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
        }

        public static IntPtr HandleWndProc(
            IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled,
            Action<double, double> dpiChangedCallback,
            Action doubleClickCallback = null)
        {
            if (msg == 0x02E0) // WM_DPICHANGED
            {
                // wParam carries the new DPI with X in the low word and Y in the high word; 144 in
                // both gives a scale of 1.5.
                int dpiX = wParam.ToInt32() & 0xFFFF;
                int dpiY = (wParam.ToInt32() >> 16) & 0xFFFF;
                dpiChangedCallback?.Invoke(dpiX / 96.0, dpiY / 96.0);
            }

            if (msg == 0xA3) // WM_NCLBUTTONDBLCLK
            {
                // Marking the message handled stops default processing of the title-bar
                // double-click.
                handled = true;
                doubleClickCallback?.Invoke();
            }

            return IntPtr.Zero;
        }

        public static void GetInitialDpi(Window window, Action<double, double> dpiCallback)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            // The fallback is computed first and used whenever the monitor query is unavailable or
            // returns a non-zero HRESULT.
            var (initialDpiX, initialDpiY) = GetDpiFallback(window, hwnd);

            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            if (monitor != IntPtr.Zero && TryInitGetDpiForMonitor())
            {
                uint dpiX = 0, dpiY = 0;
                if (_getDpiForMonitor(monitor, MonitorDpiType.MDT_Effective_DPI, out dpiX, out dpiY) == 0)
                {
                    dpiCallback?.Invoke(dpiX / 96.0, dpiY / 96.0);
                    return;
                }
            }

            dpiCallback?.Invoke(initialDpiX, initialDpiY);
        }

        private static (double dpiX, double dpiY) GetDpiFallback(Window window, IntPtr hwnd)
        {
            var source = PresentationSource.FromVisual(window);
            if (source?.CompositionTarget != null)
            {
                // The diagonal of TransformToDevice already holds the scale factors, so no
                // division by 96 is needed here.
                Matrix m = source.CompositionTarget.TransformToDevice;
                return (m.M11, m.M22);
            }

            try
            {
                using (var g = System.Drawing.Graphics.FromHwnd(hwnd))
                {
                    return (g.DpiX / 96.0, g.DpiY / 96.0);
                }
            }
            catch
            {
                // If a GDI+ Graphics cannot be created for the handle, an unscaled 1.0 is assumed.
                return (1.0, 1.0);
            }
        }
    }
}
