using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TellaRio.Views
{
    /// <summary>
    /// Window for the Status Bit Viewer.
    /// </summary>
    public partial class StatusBitViewerView : Window
    {
        public StatusBitViewerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Allows user to drag the window by clicking anywhere on it.
        /// </summary>
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Check if click was on a button or textbox - don't drag in that case
                if (e.OriginalSource is DependencyObject depObj)
                {
                    // OriginalSource is the innermost element hit, often a text or border part
                    // inside a button rather than the button itself, so such clicks still start a
                    // drag.
                    if (depObj is System.Windows.Controls.Button || depObj is System.Windows.Controls.TextBox)
                    {
                        return; // Let button/textbox handle the click
                    }

                    // Allow dragging by clicking anywhere else on the window
                    this.DragMove();
                }
            }
        }
    }
}
