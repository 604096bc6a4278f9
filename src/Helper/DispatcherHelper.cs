using System;
using System.Linq;
using System.Runtime.CompilerServices;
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
            // No application exists while WPF is not loaded (the tests), so the action runs at
            // once; the WPF types sit in a method of their own that is then never compiled.
            if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework"))
            {
                action();
                return;
            }
            ExecuteOnDispatcher(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ExecuteOnDispatcher(Action action)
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
