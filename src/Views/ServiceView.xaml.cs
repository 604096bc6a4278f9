using System.Windows.Controls;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for ServiceView.xaml
    /// </summary>
    public partial class ServiceView : UserControl
    {
        /// <summary>
        /// No code-behind logic; the view is driven by its XAML and bindings.
        /// </summary>
        public ServiceView()
        {
            InitializeComponent();
        }
    }
}
