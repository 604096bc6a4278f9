/*
 * Code-behind for a terminal view and a two-flag converter. When the view model reports a
 * collection change, a one-shot timer waits 150 ms and then scrolls the history grid to its last
 * row on the UI thread. Choosing a history row or a combo box entry copies that command into the
 * input box and into the view model's SuggestedText. Typed text goes to the view model's
 * UserInputRaw. Suggestions from the view model come back through SuggestionApplied, and the
 * _suppressTextChanged flag keeps those writes from being sent back as input.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using TellaRio.Model.Common;
using static TellaRio.Model.Common.DataStructures;
using TellaRio.ViewModels;


namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for TerminalView.xaml
    /// </summary>
    public partial class TerminalView : UserControl
    {

        /// <summary>
        /// Delegate for the routed event that handles button clicks.
        /// </summary>
        public event RoutedEventHandler? RoutedButtonClick;

        /// <summary>
        /// Ensures the data grid scrolls into view only after its rendering.
        /// </summary>
        private Timer? timer;
        /// <summary>
        /// True only while this class writes the input box itself, so AutoCompleteBox_TextChanged
        /// returns early instead of forwarding that text.
        /// </summary>
        private bool _suppressTextChanged;
        private TerminalViewModel terminalViewModel;
        /// <summary>
        /// Command word (text before the first space) seen on the previous forwarded text change;
        /// comparing against it decides how much text is sent.
        /// </summary>
        private string lastCommandPart = "";
        /// <summary>
        /// A collection change starts the scroll timer only while this is true; ScrollIntoView sets
        /// it true.
        /// </summary>
        private bool timerTaskExecuted = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="TerminalView"/> class, 
        /// sets up event handlers, and loads the terminal delay timer.
        /// </summary>
        public TerminalView()
        {
            this.InitializeComponent();
            // Each DataContext change to a TerminalViewModel adds another CollectionChangedEvent
            // handler in ScrollDataGridToLastPos.
            this.DataContextChanged += this.ScrollDataGridToLastPos;
            _ = (INotifyPropertyChanged)this.DataContext;
            // Because the timer is created enabled, it fires once 150 ms after construction even
            // without a collection change.
            this.InitializeTerminalDelayTimer();
            this.Loaded += this.TerminalView_Loaded;
        }

        private void TerminalView_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is captured at Loaded; a later DataContext change does not update
            // this field. A view model already captured keeps its one handler on a later Loaded.
            if (ReferenceEquals(terminalViewModel, this.DataContext)) return;
            terminalViewModel = this.DataContext as TerminalViewModel;
            if (terminalViewModel != null)
            {
                // Selects the suggested tail so further typing replaces it: with "connect" and
                // selectionStart 3, "nect" (length 7 - 3 = 4) is selected.
                terminalViewModel.SuggestionApplied += (suggestedText, selectionStart) =>
                {
                    _suppressTextChanged = true;
                    TerminalAutoCompleteTextBox.Text = suggestedText;
                    TerminalAutoCompleteTextBox.SelectionStart = selectionStart;
                    TerminalAutoCompleteTextBox.SelectionLength = suggestedText.Length - selectionStart;
                    _suppressTextChanged = false;
                };
            }
        }


        /// <summary>
        /// Initializes a timer used to delay the scrolling of the data grid.
        /// </summary>
        public void InitializeTerminalDelayTimer()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
            // OnTimedEvent hands the scroll to the dispatcher.
            timer = new System.Timers.Timer();
            timer.Interval = 150;
            timer.Elapsed += this.OnTimedEvent;
            // With AutoReset off, Elapsed fires once per Start.
            timer.AutoReset = false;
            timer.Enabled = true;
        }

        private void ScrollIntoView()
        {
            var count = this.TerminalDataGrid.Items.Count;
            // Scrolls only with at least two rows; with five rows it brings item 4 into view, and
            // with zero or one row it does nothing.
            if (count > 1)
            {
                this.TerminalDataGrid.ScrollIntoView(this.TerminalDataGrid.Items.GetItemAt(count - 1));
            }
            timerTaskExecuted = true;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            timer.Stop();
            if (Application.Current.Dispatcher != null)
            {
                // Already on the UI thread, the grid can be scrolled directly; otherwise the call
                // is queued, because the grid can only be touched on its own thread.
                if (Application.Current.Dispatcher.CheckAccess())
                {
                    this.ScrollIntoView();
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal, new Action(() =>
                        {
                            this.ScrollIntoView();
                        }));
                }

            }
        }

        private void ScrollDataGridToLastPos(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(this.DataContext is TerminalViewModel viewModel))
            {
                return;
            }

            // The handler is added on each DataContext change and is never removed here.
            viewModel.CollectionChangedEvent += (args) =>
            {
                if (timerTaskExecuted == true)
                {
                    timer.Start();
                }
                else
                {
                    MessageBox.Show("datagrid error");
                }
            };
        }

        /// <summary>
        /// Propagates a button click as <see cref="RoutedButtonClick"/>.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Routed event arguments.
        /// </param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RoutedButtonClick?.Invoke(this, e);
        }

        private void UpdateUserInputComboBox()
        {
            var value = this.TerminalDataGrid.SelectedValue;
            if (value != null)
            {
                // The cast assumes every grid row is a SendedCommand.
                var selectedCommand = (SendedCommand)value;
                // Skips the update when the combo box already shows this command, so the input box
                // is not rewritten on repeated clicks.
                if (this.TerminalComboBox.Text != selectedCommand.SCommand.ToString())
                {
                    this.TerminalComboBox.SelectedItem = selectedCommand.SCommand.ToString();
                    // The copied command is not user input, so its TextChanged is not passed on.
                    _suppressTextChanged = true;
                    this.TerminalAutoCompleteTextBox.Text = selectedCommand.SCommand.ToString();
                    // Puts the caret after the last character with nothing selected.
                    this.TerminalAutoCompleteTextBox.SelectionStart = selectedCommand.SCommand.Length;
                    _suppressTextChanged = false;
                    terminalViewModel.SuggestedText = selectedCommand.SCommand.ToString();
                }
            }
        }

        private void TerminalDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateUserInputComboBox();
        }

        /// <summary>
        /// Mouse-down runs before the selection changes, so it copies the row selected so far;
        /// SelectionChanged then copies the newly selected row.
        /// </summary>
        private void TerminalDataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UpdateUserInputComboBox();
        }

        private void AutoCompleteBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_suppressTextChanged)
            {
                return;
            }
            if (this.DataContext is TerminalViewModel vm)
            {
                var boxText = TerminalAutoCompleteTextBox.Text;
                // For "send abc" with the caret at 6: the space is at 4, the command part is
                // "send", and the caret is in the argument portion (6 > 4). With no space the
                // index is -1, so any caret position counts as argument portion.
                var firstSpaceIndex = boxText.IndexOf(' ');
                var currentCommandPart = firstSpaceIndex >= 0 ? boxText.Substring(0, firstSpaceIndex) : boxText;
                bool inArgumentPortion = TerminalAutoCompleteTextBox.SelectionStart > firstSpaceIndex;
                // After the command word changes, only the text before the caret is sent; for
                // "sen" with the caret at 3, "sen" is forwarded.
                if (currentCommandPart != lastCommandPart)
                {
                    vm.UserInputRaw = TerminalAutoCompleteTextBox.Text.Substring(0, TerminalAutoCompleteTextBox.SelectionStart);
                }
                else if (inArgumentPortion)
                {
                    // Argument changed: update everything
                    vm.UserInputRaw = TerminalAutoCompleteTextBox.Text.Substring(0, TerminalAutoCompleteTextBox.Text.Length);
                }
                // Updated on every forwarded change, so the next change is compared against this
                // text.
                lastCommandPart = currentCommandPart;
            }
        }

        private void TerminalComboBox_DropDownClosed(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            // A null or empty selection leaves the input box unchanged.
            if (comboBox.SelectedItem != null)
            {
                if (comboBox.SelectedItem.ToString() != "")
                {
                    if (this.DataContext is TerminalViewModel vm)
                    {
                        // This write is not suppressed, so it also runs through
                        // AutoCompleteBox_TextChanged.
                        this.TerminalAutoCompleteTextBox.Text = comboBox.SelectedItem.ToString();
                        vm.SuggestedText = comboBox.SelectedItem.ToString();
                    }
                }
            }
        }
    }

    public class ShiftButtonConditionsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // `is true` gives false for null, missing-binding or non-bool values.
            bool killReceived = values[0] is true;
            bool killIssued = values[1] is true;

            bool shouldRed = killReceived && killIssued;
            // Returns true only when both flags are set; an unset or null value counts as not set.
            return shouldRed ? true : false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }
}
