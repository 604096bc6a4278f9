using System.Windows.Controls;


namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for ranger_multishifterview.xaml
    /// </summary>
    public partial class MultiShifterView : UserControl
    {
        /// <summary>
        /// No code-behind logic; the view is driven by its XAML and bindings.
        /// </summary>
        public MultiShifterView()
        {
            InitializeComponent();
        }
    }
}
