using System;
using System.Windows;

namespace TellaRio.Helper
{
    /// <summary>
    /// Runs UI work from the serial thread: at once when already on the UI thread, else through
    /// the application's dispatcher.
    /// </summary>
    public static class DispatcherHelper
    {
        public static void ExecuteOnUIThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
