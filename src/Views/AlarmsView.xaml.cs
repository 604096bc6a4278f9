using System.Windows.Controls;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for AlarmsView.xaml
    /// </summary>
    public partial class AlarmsView : UserControl
    {
        public AlarmsView()
        {
            InitializeComponent();
        }
    }
}
