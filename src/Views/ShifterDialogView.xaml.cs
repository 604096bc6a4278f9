/*
 * Modal confirmation dialog whose buttons report the user's choice through DialogResult.
 */
using System.Windows;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for ShifterDialogView.xaml
    /// </summary>
    public partial class ShifterDialogView : Window
    {
        public ShifterDialogView()
        {
            InitializeComponent();
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult closes a window opened with ShowDialog, so OK needs no Close
            // call.
            DialogResult = true;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
