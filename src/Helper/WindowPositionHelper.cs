using System.Windows;

namespace TellaRio.Helper
{
    /// <summary>
    /// Gives a dialog the main window as owner and centres it there, before ShowDialog.
    /// </summary>
    public static class WindowPositionHelper
    {
        public static void InitializeAndCenter(Window window)
        {
            var owner = Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }
    }
}
