/*
 * WPF user control whose constructor only loads its markup-defined content.
 */
namespace TellaRio.Views {
    
    
    /// <summary>
    /// MaintenanceView
    /// </summary>
    public partial class MaintenanceView : System.Windows.Controls.UserControl {
        
        public MaintenanceView() {
            // Without this call, the control renders empty and its named elements stay null.
            InitializeComponent();
        }
    }
}
