/*
 * Shifter view whose first Loaded subscribes to the view model's OpenDialog event, so that each
 * time the event fires a confirmation dialog is shown and, only if it is confirmed,
 * StartShiftProcedure runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for ranger_twospotshifterview.xaml
    /// </summary>
    public partial class TwoSpotShifterView : UserControl
    {
        /// <summary>
        /// Static, so the subscription is made once per process, by whichever instance loads first,
        /// not once per view.
        /// </summary>
        private static bool initialized = false;

        public TwoSpotShifterView()
        {
            InitializeComponent();
        }

        private void TwoSpotShifterWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!initialized)
            {
                var vm = DataContext as ViewModels.Ranger_TwoSpotshifterViewModel;
                var hp = DataContext as ViewModels.ExplorerHP_TwoSpotshifterViewModel;
                EventHandler openDialog = delegate (object s, EventArgs ev)
                {
                    var shifterDialog = new ShifterDialogView();
                    shifterDialog.Title = "Confirm crystal shifting";
                    Helper.WindowPositionHelper.InitializeAndCenter(shifterDialog);
                    bool? _dialogOK = shifterDialog.ShowDialog();
                    // The command comes from whichever of the two view model types the DataContext
                    // is, and the string "null" is passed as its parameter.
                    if (_dialogOK == true && shifterDialog.DialogResult == true)
                        (vm?.StartShiftProcedure ?? hp.StartShiftProcedure).Execute("null");
                };
                if (vm != null) vm.OpenDialog += openDialog; else hp.OpenDialog += openDialog;
                initialized = true;
            }
        }
    }
}
