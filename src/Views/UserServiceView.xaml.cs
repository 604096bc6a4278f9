/*
 * Edits laser parameters through DoubleUpDown spinners whose Tag holds a
 * ConfigLaserParameterDataItem. Keystrokes clamp the typed text to the spinner's range and mark
 * the parameter unconfirmed. A value change the user makes is then sent to the view model, either
 * directly or through its buffered command helper. On first load the view also answers the view
 * model's access mode request with a modal access level dialog. The mouse handlers pass scrolling
 * and hover to helper classes.
 */
using TellaRio.Helper;
using static TellaRio.Model.Common.DataStructures;
using TellaRio.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for UserServiceView.xaml
    /// </summary>
    public partial class UserServiceView : UserControl
    {
        /// <summary>
        /// Static, so only the first UserServiceView loaded in the process subscribes; later
        /// instances and their view models get no handler.
        /// </summary>
        private static bool AcessModeWindowInitialized = false;
        public UserServiceView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!AcessModeWindowInitialized)
            {
                // Hard cast: the DataContext must already be a UserServiceViewModel when Loaded
                // fires, or this throws.
                var vm = (UserServiceViewModel)DataContext;
                vm.OpenAccessModeDialog += delegate (object s, bool ev)
                {
                    var _AccessModeWindow = new AccesslevelDialogView(true);
                    WindowPositionHelper.InitializeAndCenter(_AccessModeWindow);
                    bool? _dialogOK = _AccessModeWindow.ShowDialog();
                    if (_dialogOK == true)
                    {
                        var _vm = (AccesslevelDialogViewmodel)_AccessModeWindow.DataContext;
                    }

                };
                AcessModeWindowInitialized = true;
            }

        }

        /// <summary>
        /// event handler to deal with changed control values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Skips changes made while this control lacks keyboard focus, such as bound updates
            // from the view model, so they are not sent back as user edits.
            if (!((UIElement)sender).IsKeyboardFocusWithin) return;

            var _doubleInputEl = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (_doubleInputEl != null)
            {
                if (_doubleInputEl.Value.HasValue)
                {
                    var _linkedParameter = _doubleInputEl.Tag as ConfigLaserParameterDataItem;
                    if (_linkedParameter != null)
                    {
                        // A parameter flagged both noDoubleUpDown and isOneButtonAction detaches
                        // this handler from its control after the first user change. It never
                        // reaches the view model, because the check below requires both flags to
                        // be false.
                        if (_linkedParameter != null && _linkedParameter.noDoubleUpDown && _linkedParameter.isOneButtonAction)
                        {
                            _doubleInputEl.ValueChanged -= DoubleUpDown_ValueChanged;
                        }
                        var _viewModel = DataContext as UserServiceViewModel;
                        if (_viewModel != null)
                        {
                            //set value if changed Laserparameter Item and parameter is not bolt like kind
                            if (_linkedParameter.ActualValue != _doubleInputEl.Value.Value)
                            {
                                // Only plain numeric parameters are forwarded; the others are
                                // dropped even when the value differs.
                                if (_linkedParameter.noDoubleUpDown == false && _linkedParameter.isOneButtonAction == false)
                                {
                                    if (_linkedParameter.Name == "External Measurement")
                                    {
                                        // The external measurement goes straight to the view
                                        // model, bypassing the buffer. A value below 0.01, such as
                                        // 0 or 0.005, shows EnterExternalMeasurementValueNote, and
                                        // black text undoes the grey set on keystrokes.
                                        EnterExternalMeasurementValueNote.Visibility = _doubleInputEl.Value.Value < 0.01f ? Visibility.Visible : Visibility.Collapsed;
                                        _viewModel.OnValueChanged(_linkedParameter, _doubleInputEl.Value.Value);
                                        _doubleInputEl.Foreground = System.Windows.Media.Brushes.Black;
                                    }
                                    else  _viewModel.BufferedCommandHelper.OnValueChanged(_linkedParameter, _doubleInputEl.Value.Value, CmdSourceViewModel.USER_SERVICE_VM);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        ///  When the user types a number directly in the textbox, ensure to only apply it within a valid range
        ///  and validate on pressed enter key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoubleUpDown_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var _upDownControl = sender as Xceed.Wpf.Toolkit.DoubleUpDown;
            if (_upDownControl != null)
            {
                var param = _upDownControl.Tag as ConfigLaserParameterDataItem;
                if (param != null)
                {
                    // Deferred to the dispatcher at Input priority, so it runs after this key
                    // event and reads the updated text.
                    _upDownControl.Dispatcher.BeginInvoke((System.Action)(() =>
                    {
                        if (Double.TryParse(_upDownControl.Text, out var outDouble))
                        {
                            // With Minimum 0 and Maximum 100, text 150 becomes 100 and -5 becomes
                            // 0, while 42 is left as typed; text that does not parse is left
                            // untouched.
                            _upDownControl.Text = outDouble > _upDownControl.Maximum ? _upDownControl.Maximum.ToString() :
                             outDouble < _upDownControl.Minimum ? _upDownControl.Minimum.ToString() :
                            _upDownControl.Text;
                        }
                    }), System.Windows.Threading.DispatcherPriority.Input);

                    if (e.Key == System.Windows.Input.Key.Return)
                    {
                        // The deferred clamp has not run yet, so the typed value is clamped here.
                        if (Double.TryParse(_upDownControl.Text, out var typedValue))
                        {
                            // A null bound counts as unbounded. With range 0 to 100, typing 150
                            // sets Value to 100 plus the small added offset.
                            _upDownControl.Value = Math.Min(Math.Max(typedValue, _upDownControl.Minimum ?? double.MinValue), _upDownControl.Maximum ?? double.MaxValue) + 0.0000001;
                        }
                    }
                    else
                    {
                        // Any other key marks the parameter unconfirmed and greys the text until a
                        // value is applied.
                        param.IsConfirmed = false;
                        _upDownControl.Foreground = System.Windows.Media.Brushes.Gray;
                    }
                }
            }
        }

        private void ON_Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void OFF_Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void DataGrid_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            var _scrollViewer = VisualTreeHelperExtensions.FindParent<ScrollViewer>((DependencyObject)sender);
            if (_scrollViewer != null)
            {
                // Scrolls the enclosing ScrollViewer by a third of the wheel delta, so one 120
                // notch moves 40 units. The event is marked handled so the grid's own scrolling
                // does not also apply.
                _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - e.Delta / 3.0);
                e.Handled = true;
            }

        }

        private void DataGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            DatagridHelper.ActivateCellbyHover(sender, e);
        }

        private void DeactivateInnerDataGridEditOnMainGridLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only a Grid sender deactivates the inner DataGrid cells when the mouse leaves.
            if (sender is Grid)
                DatagridHelper.DeactivateAllDatagridCellsByLeave(sender);
        }
    }


}
