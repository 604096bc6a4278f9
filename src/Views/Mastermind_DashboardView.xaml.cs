using static TellaRio.Model.Common.DataStructures;
using TellaRio.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using static TellaRio.Model.ExplorerDashboardModel;
using MaterialDesignThemes.Wpf;
using TellaRio.Helper;
using Xceed.Wpf.Toolkit;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for Master_mind_dashboardView
    /// </summary>
    public partial class Mastermind_DashboardView : UserControl
    {
        #region Private members

        private bool _ignoreValueChangedBeforeLoaded = true;
        private bool _popUpMenuIsOpen;


        #endregion

        public Mastermind_DashboardView()
        {
            this.InitializeComponent();
            // This runs inside the constructor, before any layout or row generation, so the
            // DataGrids have no row containers yet. The loop below finds nothing to change at this
            // point.
            this.UnsubscribeDoubleUpDownEvents();
            System.Windows.Application.Current.Exit += OnApplicationExit;

        }

        //hook app shutdown 
        private void OnApplicationExit(object sender, ExitEventArgs e)
        {

        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // From here on, ValueChanged events on the current and PRF spinners are taken as user
            // input. Earlier ones come from binding defaults during construction.
            _ignoreValueChangedBeforeLoaded = false;
        }


        private void SubMenuPopupBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                //here we know the root button neither Trigger modus and no elektr. shutter, but we need the sub menu content
                if (this.DataContext is Mastermind_DashboardViewModel vm)
                {

                    // The sub-menu button's content is the sub-mode label. A null Content would
                    // throw here.
                    vm.UpdateSubtriggerModeInCollection(button.Content.ToString());
                }
            }
        }


        /// <summary>
        /// Handle the opened state of popup menu attached to DCAGF main module button (E-Track,EPulse,BurstFPS,QSwitch)
        /// </summary>
        private void PopupBox_Opened(object sender, RoutedEventArgs e) => _popUpMenuIsOpen = true;

        //End
        private void PopupBox_Closed(object sender, RoutedEventArgs e) { _popUpMenuIsOpen = false; }



        private void DoubleUpDownCurrent_Spinned(object sender, SpinEventArgs e)
        {
            //we send the command second time buffering is not allowed
            ((Mastermind_DashboardViewModel)DataContext).SendCurrentSetPoint_Delayed.Execute("null");
        }


        //handle Diode Current 
        private void DoubleUpDownCurrent_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Skip value change events that occur before the window is fully loaded. This prevents unintended
            // command execution during WPF's initial binding and layout phases (e.g., default value assignments
            // or structural resizing) where no user interaction has occurred yet

            if (!_ignoreValueChangedBeforeLoaded)
            {
                Mastermind_DashboardViewModel vm = (Mastermind_DashboardViewModel)DataContext;

                try
                {
                    float newTempValue = System.Convert.ToSingle(e.NewValue);

                    // Out-of-range input is only marked with a red border. It is neither buffered
                    // nor sent, so the laser keeps the last valid setpoint.
                    if (newTempValue < vm.DiodeCurrentMin_Value || newTempValue > vm.DiodeCurrentMax_Value)
                    {
                        DoubleUpDownCurrent.BorderBrush = Brushes.Red;

                    }
                    else
                    {
                        //buffer the value for later use
                        vm.CurrentCMDSetpoint_Buffer = (float)DoubleUpDownCurrent.Value;

                        //send the buffered value to the laser
                        vm.SendCurrentSetPoint_Delayed.Execute("null");
                        DoubleUpDownCurrent.BorderBrush = Brushes.Black;
                    }

                }
                catch
                {
                    //part of try
                }
            }
        }

        private void DoubleUpDownPRF_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Skip value change events that occur before the window is fully loaded. This prevents unintended
            // command execution during WPF's initial binding and layout phases (e.g., default value assignments
            // or structural resizing) where no user interaction has occurred yet

            if (!_ignoreValueChangedBeforeLoaded)
            {
                Mastermind_DashboardViewModel vm = (Mastermind_DashboardViewModel)DataContext;

                try
                {
                    float newTempValue = System.Convert.ToSingle(e.NewValue);

                    if (newTempValue < vm.PRF_Min_Value || newTempValue > vm.PRF_Max_Value)
                    {
                        DoubleUpDownPRF.BorderBrush = Brushes.Red;

                    }
                    else
                    {
                        //buffer the value for later use
                        vm.PRF_CMD_Setpoint_Buffer = (uint)DoubleUpDownPRF.Value;
                        //send the buffered value to the laser
                        vm.SendPRFSetPoint_Delayed.Execute("null");
                        DoubleUpDownPRF.BorderBrush = Brushes.Black;

                    }

                }
                catch
                {
                    //part of try
                }
            }

        }

        private void DoubleUpDownPRF_Spinned(object sender, SpinEventArgs e)
        {
            //we send the command second time even it is buffered
            ((Mastermind_DashboardViewModel)DataContext).SendPRFSetPoint_Delayed.Execute("null");

        }





        private void UnsubscribeDoubleUpDownEvents()
        {
            // Find all DataGrid controls directly within this user control
            foreach (var dataGrid in FindVisualChildren<DataGrid>(this)) //no need for "this." since we already are in the mastermind dasboard view)
            {

                // Iterate through the items in the DataGrid
                foreach (var item in dataGrid.Items)
                {
                    // Get the container (DataGridItemRow) generated for the item
                    var container = dataGrid.ItemContainerGenerator.ContainerFromItem(item);
                    // This cast throws if the container is neither null nor a DataGridRow. Null
                    // passes through, and the pattern check below skips it.
                    var row = (DataGridRow)container;

                    // Check if the container is a DataGridItemRow
                    if (container is DataGridRow dataGridRow)
                    {
                        // Find the DoubleUpDown control within the row's template using the FindVisualChild method
                        var doubleUpDown = FindVisualChild<DoubleUpDown>(dataGridRow);

                        // Check if a DoubleUpDown control is found
                        if (doubleUpDown != null)
                        {

                            //for now only the laser temp uses noDoubleUpDown and IsOneButtonAction
                            if (doubleUpDown.DataContext is ConfigLaserParameterDataItem item_)
                            {

                                if (item_.noDoubleUpDown == true)
                                {
                                    // Rows flagged noDoubleUpDown must not send value commands, so
                                    // the edit handler is detached from their spinner.
                                    doubleUpDown.ValueChanged -= DoubleUpDown_ValueChanged;
                                }

                            }

                        }

                    }
                        
                }


                
            }


        }

        //helper methode, search the visual tree for a specific type of element
        //e.g. for all visual elements of a table a dataogrid etc    
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // This is a depth-first search that returns every match, including matches nested
                // inside other matches.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfT in FindVisualChildren<T>(child))
                    {
                        yield return childOfT;
                    }
                }
            }
        }



        /// <summary>
        /// Recursively searches the visual tree for a child element of the specified type.
        /// Traverses through both direct children and indirect descendants until a match is found or returns null.
        /// </summary>
        /// <typeparam name="T">The type of child element to find (must be a DependencyObject)</typeparam>
        /// <param name="parent">The parent element to start searching from</param>
        /// <returns>The first child of type T found, or null if none exists</returns>
        private T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                // Returns the first match in depth-first order; a direct child is checked before
                // its own descendants.
                if (child != null && child is T result)
                {
                    return result;
                }

                T foundChild = FindVisualChild<T>(child);

                if (foundChild != null)
                {
                    return foundChild;
                }
            }
            return null;
        }




        // datagrid edit handling
        private void DoubleUpDown_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var doubleUpDown = sender as DoubleUpDown;
            if (doubleUpDown == null) return;

            var configItem = doubleUpDown.Tag as ConfigLaserParameterDataItem;
            if (configItem == null) return;


            // On Enter the parsed text is written back with a tiny offset, so that the new value differs
            // from the old one and the control's Value property gets updated

            if (e.Key == Key.Return)
            {
                //      #here double is ok e.g. 0.002 becomes 0.0020000001 so that they are different and polling updates the control's Value property

                double currentDoubleValue;
                if (double.TryParse(doubleUpDown.Text, out currentDoubleValue))
                {
                    // Adding a tiny offset makes the new value differ from the old one even when
                    // the typed text is unchanged, so the Value property still updates on Enter.
                    // For example, 0.002 becomes 0.0021 in storage. The offset is absolute, so it
                    // stays visible in small values.
                    doubleUpDown.Value = Math.Min(Math.Max(currentDoubleValue, doubleUpDown.Minimum ?? double.MinValue), doubleUpDown.Maximum ?? double.MaxValue) + 0.0000001;
                }


            }


            // Mark as unconfirmed
            configItem.IsConfirmed = false;

            // Clamping runs at Input priority after the key has been applied, so the text read
            // here already holds the keystroke. Only the text is rewritten to Minimum or Maximum;
            // Value follows through the control's own parsing.
            doubleUpDown.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (double.TryParse(doubleUpDown.Text, out double value))
                {
                    // Clamp value between Min and Max
                    if (value > doubleUpDown.Maximum)
                    {
                        doubleUpDown.Text = doubleUpDown.Maximum.ToString();
                    }
                    else if (value < doubleUpDown.Minimum)
                    {
                        doubleUpDown.Text = doubleUpDown.Minimum.ToString();
                    }

                }
            }), DispatcherPriority.Input);

        }

        private void ProcessCommittedValue(DoubleUpDown doubleUpDown, ConfigLaserParameterDataItem configItem, double committedValue)
        {

            var vm = this.DataContext as Mastermind_DashboardViewModel;
            //the action is marked as coming from the dashboard view model
            if (vm != null && configItem.noDoubleUpDown == false && configItem.isOneButtonAction == false)
            {
                vm.BufferedCommandHelper.OnValueChanged(configItem, committedValue, CmdSourceViewModel.DASHBOARD_VM);
            }

        }

        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            //since the initial value change is called one page loading, otherwise confirmation code is called!
            if (!((UIElement)sender).IsKeyboardFocusWithin)
            {
                return;
            }



            if (sender is DoubleUpDown doubleUpDown)
            {

                if (doubleUpDown.Tag is ConfigLaserParameterDataItem configItem)
                {
                    // Items that are both no-DoubleUpDown and one-button actions are driven only
                    // by the ON, OFF and Execute buttons. The handler detaches itself so later
                    // changes to this control are not even inspected.
                    if (configItem.noDoubleUpDown == true && configItem.isOneButtonAction == true)
                    {

                        doubleUpDown.ValueChanged -= DoubleUpDown_ValueChanged;

                        return;
                    }

                    //normal workable DoubleUpDowns
                    if (doubleUpDown.Value.HasValue)
                    {
                        ProcessCommittedValue(doubleUpDown, configItem, doubleUpDown.Value.Value);

                    }



                }
            }
        }



        /// <summary>
        /// Handles the click event for the OFF button (one click action - no double up down action).
        /// Passes the off value to the buffered command helper.
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">Routed event args containing event data</param>
        private void OFF_Button_Click(object sender, RoutedEventArgs e)
        {

            if (sender is Button button && button.Name == "OffButton")
            {
                if (button.Tag is ConfigLaserParameterDataItem configItem)
                {
                    if (this.DataContext is Mastermind_DashboardViewModel vm)
                    {

                        //this will when necessary call the CCBC command methode SetConfigLaserSetting()
                        vm.BufferedCommandHelper.OnValueChanged(configItem, 0.0, CmdSourceViewModel.DASHBOARD_VM);
                    }
                }
            }

        }


        /// <summary>
        /// Handles the click event for the ON button (one click action - no double up down action).
        /// Passes the on value to the buffered command helper.
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">Routed event args containing event data</param>
        private void ON_Button_Click(object sender, RoutedEventArgs e)
        {

            if (sender is Button button && button.Name == "OnButton")
            {
                if (button.Tag is ConfigLaserParameterDataItem configItem)
                {
                    if (this.DataContext is Mastermind_DashboardViewModel vm)
                    {

                        //this will when necessary call the CCBC command methode SetConfigLaserSetting()
                        vm.BufferedCommandHelper.OnValueChanged(configItem, 1, CmdSourceViewModel.DASHBOARD_VM);
                    }
                }
            }

        }

        private void ExecuteButton_Click(object sender, RoutedEventArgs e)
        {

            if (sender is Button button)
            {
                if (button.Tag is ConfigLaserParameterDataItem configItem)
                {
                    if (this.DataContext is Mastermind_DashboardViewModel vm)
                    {

                        // Execute sends the same value, 1, as ON. What the item does with it is
                        // left to the buffered command helper.
                        vm.BufferedCommandHelper.OnValueChanged(configItem, 1, CmdSourceViewModel.DASHBOARD_VM);
                    }
                }

            }

        }

        private void ExecuteButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Button button)
            {
                // Click is raised here by hand and the mouse-down is marked handled. Without that,
                // a DataGrid cell that is not yet active would use the first press to select the
                // cell, and the button would need a second click. Because the press is handled,
                // the button's own Click does not fire as well, so each press sends one command.
                button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true; // Optionally stop further handling of the event
            }
        }




        //only for beautifing ux, scrolls the parent ScrollViewer instead of the expander content
        private void Expander_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = ((DependencyObject)sender).FindParent<ScrollViewer>();

            if (scrollViewer != null)
            {
                // Adjust the vertical offset based on the mouse wheel delta
                // (adjust sensitivity if needed, e.g: e.Delta / 3.0)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - (e.Delta / 3.0));

                //  mark the event as handled to prevent further propagation
                //  (unless you need to further propagate)
                e.Handled = true;
            }

        }
        



        /// <summary>
        /// Get current state of  the checkboxes and and adjust the setpoints in viewmodel if state has changed    
        /// </summary>
        private void SelectorButton_Click(object sender, RoutedEventArgs e)
        {
         

            // While a sub-mode popup is open, clicks that bubble from its entries up to the host
            // button must not also toggle the trigger mode. This flag, set by the popup's Opened
            // and Closed events, stops that.
            if (!_popUpMenuIsOpen)
            {

                if (DataContext is Mastermind_DashboardViewModel vm)


               
                {
                    //use viewmodel to check / changes the states of the selectors
                    if ((sender as Button)?.DataContext is TriggerOption to)
                    {
                        //open the popup menu, for e-track und e-pulse
                        if (to.LabelName == "E-Track" || to.LabelName == "E-Pulse")
                        {

                            //find the menu and open it
                            var pop = (sender as Button).FindChild<PopupBox>();

                            if (pop != null)
                            {
                                pop.IsPopupOpen = true;
                            }

                        }

                        // The throttled command runs for E-Track and E-Pulse too, after their
                        // popup is opened. The sub-mode picked later is sent separately through
                        // UpdateSubtriggerModeInCollection.
                        vm.CheckBoxCheckThrottledCommand.Execute(to);
                    }


                }
            }


        }

















        private void DataGrid_MouseMove(object sender, MouseEventArgs e)
        {

            DatagridHelper.ActivateCellbyHover(sender, e);

        }

        //deactivate active datagrids on leave
        private void DeactivateInnerGridOnMainGridLeave(object sender, MouseEventArgs e)
        {
            if (sender is Grid grid)
            {
                DatagridHelper.DeactivateAllDatagridCellsByLeave(sender);
            }
        }


        // Tracks main window resize events and documents width changes while 
        // maintaining dynamic layout responsiveness
        // <param name="sender">Event source window</param>
        // <param name="e">Size changed event arguments</param>
        
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizes that happen before a view model is attached are ignored. The columns are
            // next updated on a later size change.
            if (DataContext is Mastermind_DashboardViewModel)
            {
                UpdateDatagridDescriptionColumnVisibility(ActualWidth);
            }

        }

        // Dynamically adjusts visibility of all description columns across 4 datagrids
        // <param name="embeddedWindowWidth">The resized width of the embedded user control (value passed from event argument)</param>
      

        private void UpdateDatagridDescriptionColumnVisibility(double embeddedWindowWidth)
        {
            // Check if EtrackDataGrid or its columns are null (here Etrack for example all 4 are checked)
            if (EtrackDataGrid?.Columns == null || EtrackDataGrid.Columns.Count == 0)
            {
                // All four grids must have columns before any description column is toggled, so
                // the four always change together.
                return;
            }

            // Check if EpulseDatagrid or its columns are null
            if (EpulseDatagrid?.Columns == null || EpulseDatagrid.Columns.Count == 0)
            {
                return;
            }


            // Check if BurstFpsDatagrid or its columns are null
            if (BurstFpsDatagrid?.Columns == null || BurstFpsDatagrid.Columns.Count == 0)
            {
                return;
            }


            // Check if QswitchDatagrid or its columns are null
            if (QswitchDatagrid?.Columns == null || QswitchDatagrid.Columns.Count == 0)
            {
                return;
            }


            //Window width < threshold?
            ETrackDescriptionColumn.Visibility = embeddedWindowWidth < collapseThreshold ? Visibility.Collapsed : Visibility.Visible;
            // All grids share one threshold: below 800 units of control width the description
            // columns collapse.
            EPulseDescriptionColumn.Visibility = embeddedWindowWidth < collapseThreshold ? Visibility.Collapsed : Visibility.Visible;
            BurstFPSDescriptionColumn.Visibility = embeddedWindowWidth < collapseThreshold ? Visibility.Collapsed : Visibility.Visible;
            QSwitchDescriptionColumn.Visibility = embeddedWindowWidth < collapseThreshold ? Visibility.Collapsed : Visibility.Visible;

        }

        // Width threshold to collapse(hide) description datagrids column in laser view .  
        private const double collapseThreshold= 800;

    }
}
