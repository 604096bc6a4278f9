/*
 * WPF user control for the tools panel; its content comes from the XAML markup, and this
 * code-behind defines no event handlers or state.
 */
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using TellaRio.Helper;
using TellaRio.Model;
using TellaRio.ViewModels;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Application;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaktionslogik für toolsView.xaml
    /// </summary>
    public partial class ToolsView : System.Windows.Controls.UserControl
    {
        public ToolsView()
        {
            // Builds the elements declared in the XAML, so nothing defined there exists before
            // this call.
            InitializeComponent();
        }
    }
}
