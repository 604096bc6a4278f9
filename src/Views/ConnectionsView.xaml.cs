using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using TellaRio.Helper;
using static TellaRio.Model.Common.DataStructures;
using static TellaRio.Model.ConnectionModel;
using TellaRio.ViewModels;
using System;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaktionslogik für connectionsView.xaml
    /// </summary>
    public partial class ConnectionsView : UserControl
    {
        //------Keylock behavior-----------------
        static bool keyLockDialoIinitialized = false;

        // Breakpoint, unter dem der description column im datagrid des communication option group
        // eingeklappt wird
        private const double collapseThreshold = 800;

        public ConnectionsView()
        {
            InitializeComponent();
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The flag is static, so the handler is attached only once per process, to the
            // DataContext of the first view that loads; later instances with another view model
            // never subscribe.
            if (!keyLockDialoIinitialized)
            {
                var initviewmodel = (ConnectionsViewModel)this.DataContext;
                // The cast throws if DataContext is not a ConnectionsViewModel at load time.
                initviewmodel.OpenKeyLockDialog += (s, ev) =>
                {
                    KeyDialog kloc = new KeyDialog(true);
                    WindowPositionHelper.InitializeAndCenter(kloc);
                    // ShowDialog blocks until the key dialog closes; only a true result counts as
                    // success, and false or null are ignored.
                    bool? success = kloc.ShowDialog();
                    if (success == true)
                    {
                        // The dialog's view model is read on success but nothing is done with it
                        // here.
                        var ctx = (KeyDialogViewmodel)kloc.DataContext;
                    }
                };
                keyLockDialoIinitialized = true;
            }
        }

        /// <summary>
        /// Process the committed value after user interaction ends (lost focus or Enter key).
        /// </summary>
        private void ProcessCommittedValue(Xceed.Wpf.Toolkit.DoubleUpDown dud, ConfigLaserParameterDataItem item, double committedValue)
        {
            var viewModel = this.DataContext as ConnectionsViewModel;
            // Rows flagged noDoubleUpDown never queue from the numeric field, whatever their other
            // flags.
            if (viewModel != null && !item.noDoubleUpDown)
            {
                // One-button actions are handled via the button Click event
                if (item.isOneButtonAction)
                {
                    // One-button rows are sent only through the On, Off or Execute buttons, so the
                    // field's value must not reach the queue as well.
                    return;
                }

                // Normal processing: queue the command with buffered helper
                viewModel.BufferedCommandHelper.OnValueChanged(item, committedValue, CmdSourceViewModel.CONNECTIONS_VM);
            }
        }

        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            System.Windows.UIElement element = (System.Windows.UIElement)sender;
            // Value changes made by bindings or code arrive without keyboard focus and are
            // dropped, so only user typing or spinning queues a device command.
            if (!element.IsKeyboardFocusWithin) //keyboard focus indicates that user enters a new number value. 
            {
                return;
            }

            {
                if (sender is Xceed.Wpf.Toolkit.DoubleUpDown dud)
                {
                    if (dud.Tag is ConfigLaserParameterDataItem item)
                    {
                        // Skip processing for one-button actions - they are only triggered by button clicks
                        if (item.noDoubleUpDown && item.isOneButtonAction)
                        {
                            // The handler unsubscribes itself from this control, so later changes
                            // on it are never processed even if the item's flags change.
                            dud.ValueChanged -= this.DoubleUpDown_ValueChanged;
                            return;
                        }
                        var committedValue = dud.Value;
                        // A cleared field gives a null Value; nothing is queued for it.
                        if (committedValue.HasValue)
                        {
                            ProcessCommittedValue(dud, item, committedValue.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handle Enter key to commit the input and trigger processing.
        /// </summary>
        private void DoubleUpDown_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is Xceed.Wpf.Toolkit.DoubleUpDown dud)
            {
                if (dud.Tag is ConfigLaserParameterDataItem item)
                {
                    // Handle Enter key to commit the input
                    if (e.Key == Key.Enter)
                    {
                        // Get the current text value and commit it
                        if (double.TryParse(dud.Text, out double textValue))
                        {
                            // Clamp to the range, then offset the value slightly before committing
                            dud.Value = Math.Min(Math.Max(textValue, dud.Minimum ?? double.MinValue), dud.Maximum ?? double.MaxValue) + 0.0000001;
                        }
                    }

                    // Reset IsConfirmed on keystroke (indicates user is typing)
                    item.IsConfirmed = false;

                    // Schedule a check after the key has been processed (after text is committed to Value)
                    // Use Dispatcher.BeginInvoke to ensure the Value binding has been updated
                    dud.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Get the current text value (should now be committed to the Value property)
                        double? committedValue = null;
                        if (double.TryParse(dud.Text, out double textValue))
                        {
                            committedValue = textValue;
                        }

                        // Apply clamping if out of range
                        if (committedValue.HasValue)
                        {
                            // Comparing with a null Minimum or Maximum is false, so a missing
                            // bound never triggers clamping on that side.
                            if (committedValue.Value > dud.Maximum || committedValue.Value < dud.Minimum)
                            {
                                // Example with Minimum 0 and Maximum 100: typed 250 becomes 100
                                // and -3 becomes 0; a null bound falls back to the full double
                                // range.
                                double clampedValue = Math.Min(Math.Max(committedValue.Value, dud.Minimum ?? double.MinValue), dud.Maximum ?? double.MaxValue);
                                // Only the text is rewritten; the clamped number is committed by
                                // the control's own text-to-value update.
                                dud.Text = clampedValue.ToString();
                            }
                        }
                    }), System.Windows.Threading.DispatcherPriority.Input);
                }
            }
        }

        /// <summary>
        /// Workaround for Button in DataGridTemplateColumn not responding to clicks
        /// Simulates the Click event when PreviewMouseLeftButtonDown is triggered
        /// </summary>
        private void ExecuteButton_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.Button button)
            {
                // Raising Click here means the Click handler runs on mouse down, before release,
                // and marking it handled stops a second Click from the normal route.
                button.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
        }

        /// <summary>
        /// On-button handler (sends value 1)
        /// </summary>
        private void ON_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The name check keeps this handler from sending 1 if it is wired to another button.
            if (sender is System.Windows.Controls.Button button && button.Name == "OnButton")
            {
                if (button.Tag is ConfigLaserParameterDataItem item)
                {
                    if (this.DataContext is ConnectionsViewModel viewModel)
                    {
                        viewModel.BufferedCommandHelper.OnValueChanged(item, 1, CmdSourceViewModel.CONNECTIONS_VM);
                    }
                }
            }
        }

        /// <summary>
        /// Off-button handler (sends value 0)
        /// </summary>
        private void OFF_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button button && button.Name == "OffButton")
            {
                if (button.Tag is ConfigLaserParameterDataItem item)
                {
                    if (this.DataContext is ConnectionsViewModel viewModel)
                    {
                        viewModel.BufferedCommandHelper.OnValueChanged(item, 0, CmdSourceViewModel.CONNECTIONS_VM);
                    }
                }
            }
        }

        /// <summary>
        /// Generic button handler that toggles value between 0 and 1 for other isOneButtonAction cases
        /// </summary>
        private void ExecuteButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button button)
            {
                if (button.Tag is ConfigLaserParameterDataItem item)
                {
                    if (this.DataContext is ConnectionsViewModel viewModel)
                    {
                        double valueToSend = 1;
                        // Any value other than exactly 1, including 0 or a fractional value, sends
                        // 1, so the toggle only sends 0 from the on state.
                        if (item.ActualValue == 1) //set negative Value
                        {
                            valueToSend = 0;
                        }

                        viewModel.BufferedCommandHelper.OnValueChanged(item, valueToSend, CmdSourceViewModel.CONNECTIONS_VM);
                    }
                }
            }
        }



        /// <summary>
        /// Workaround to change the scoll behavior of the datagrid: Only the main window is scrolling
        /// and not the datagrid parameter selection window. Within the column window, everything scrolls
        /// within.
        /// </summary>
        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Find the parent ScrollViewer of the DataGrid and scroll it
            ScrollViewer scrollViewer = ((DependencyObject)sender).FindParent<ScrollViewer>();

            if (scrollViewer != null)
            {
                // Delta is usually 120 per notch, so each notch scrolls the outer viewer by 40
                // units; a positive delta moves up.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta / 3.0);
                e.Handled = true; // Verhindert doppeltes Scrollen
            }
        }

        /// <summary>
        /// Handle checkbox click to toggle AutoConnectOnBoot checkbox
        /// </summary>
        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox checkBox)
            {
                // Toggle checkbox state immediately on mouse down
                checkBox.IsChecked = !checkBox.IsChecked;
                // The checkbox is toggled manually and the click swallowed, so its default toggle
                // does not flip it back.
                e.Handled = true; // Prevent default click handling

                 // Execute the comport select command
                var viewModel = this.DataContext as ConnectionsViewModel;
                if (viewModel != null)
                {
                    if (checkBox.DataContext is ComportLasersystems comportParms)
                    {
                        ComportLasersystems foundItem = viewModel.ComportLaserSystemItems
                            .FirstOrDefault(i => i.comport == comportParms.comport);
                        // FirstOrDefault gives null when no port matches, which throws here; with
                        // duplicate port entries only the first is set.
                        foundItem.autoConnectOnBoot = checkBox.IsChecked.Value;

                        // Set all other COMPORTs' autoConnectOnBoot to false
                        foreach (ComportLasersystems otherItem in viewModel.ComportLaserSystemItems)
                        {
                            if (otherItem != foundItem)
                            {
                                otherItem.autoConnectOnBoot = false;
                            }
                        }

                        // The selected entry is passed even when unchecked, so the command also
                        // receives deselections.
                        viewModel.ComportSelectThrottledCommand.Execute(foundItem);
                    }
                }
            }
        }

        private void DataGrid_PreviewMouseWheel_1(object sender, MouseWheelEventArgs e)
        {
            // Find the parent ScrollViewer of the DataGrid and scroll it
            ScrollViewer scrollViewer = ((DependencyObject)sender).FindParent<ScrollViewer>();

            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta / 3.0);
                e.Handled = true; // Verhindert doppeltes Scrollen
            }
        }
        private void DataGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TellaRio.Helper.DatagridHelper.ActivateCellbyHover(sender, e);
        }

        /// <summary>
        /// Event handler for MouseLeave of parent grids.
        /// Deactivates any DataGridCells showing buttons/checkboxes when mouse leaves the grid area.
        /// </summary>
        private void DeactivateInnerGridOnMainGridLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (sender is Grid parentGrid)
            {
                TellaRio.Helper.DatagridHelper.DeactivateAllDatagridCellsByLeave(sender);
            }
        }

        /// <summary>
        /// Event handler for when the embedded window (SerialConnectionCard Border) size changes.
        /// Collapses the datagrid description column when the embedding window is too small to display them.
        /// </summary>
        private void SerialConnectionCard_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Only check if DataContext is already set
            if (DataContext is ConnectionsViewModel viewModel)
            {
                // The whole control's width is used, not the size of the card that raised the
                // event.
                UpdateDatagridDescriptionColumnVisibility(ActualWidth);
            }
        }

        /// <summary>
        /// Determines if the datagrid description columns should be visible based on the current window width.
        /// Hides description columns when the embedding window becomes too small.
        /// </summary>
        private void UpdateDatagridDescriptionColumnVisibility(double embeddedWindowWidth)
        {
            // Check if columns exist and are not null
            if (AnalogportDatagrid?.Columns == null || AnalogportDatagrid.Columns.Count == 0)
            {
                return;
            }

            if (FanDatagrid?.Columns == null || FanDatagrid.Columns.Count == 0)
            {
                return;
            }

            // Below 800 device-independent pixels both description columns collapse; at exactly
            // 800 they stay visible.
            AutoOnDatagridDescription.Visibility = (embeddedWindowWidth < collapseThreshold)
                ? Visibility.Collapsed
                : Visibility.Visible;
            FanDatagridDescription.Visibility = (embeddedWindowWidth < collapseThreshold)
                ? Visibility.Collapsed
                : Visibility.Visible;
        }
    }
}
