using System.Windows.Controls;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for Ranger_DashboardView.xaml
    /// </summary>
    public partial class Ranger_DashboardView : UserControl
    {
        public Ranger_DashboardView()
        {
            InitializeComponent();
        }
    }
}
