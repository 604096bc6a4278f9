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
        // No application exists while WPF is not loaded (the tests), so actions run at once; the
        // WPF types sit in a method of their own that is then never compiled.
        private static readonly bool wpfLoaded =
            AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework");

        public static void ExecuteOnUIThread(Action action)
        {
            if (!wpfLoaded)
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
