// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit, not served here): a small working
// numeric field with only the members that the program calls.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public enum SpinDirection
    {
        Increase,
        Decrease
    }

    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinDirection Direction { get; }

        public SpinEventArgs(SpinDirection direction)
        {
            Direction = direction;
        }
    }

    /// <summary>
    /// A text field holding a number: Text and Value follow each other, the arrow keys and the
    /// two buttons spin it by Increment within Minimum and Maximum.
    /// </summary>
    [TemplatePart(Name = "PART_IncreaseButton", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_DecreaseButton", Type = typeof(ButtonBase))]
    public class DoubleUpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double?), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DoubleUpDown)d).OnValueChanged((double?)e.OldValue, (double?)e.NewValue)));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DoubleUpDown)d).OnTextChanged((string)e.NewValue)));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double?), typeof(DoubleUpDown), new PropertyMetadata(null));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double?), typeof(DoubleUpDown), new PropertyMetadata(null));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            nameof(Increment), typeof(double?), typeof(DoubleUpDown), new PropertyMetadata(1.0));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DoubleUpDown));

        private bool _syncing;

        static DoubleUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DoubleUpDown), new FrameworkPropertyMetadata(typeof(DoubleUpDown)));
        }

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public double? Minimum
        {
            get => (double?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double? Maximum
        {
            get => (double?)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double? Increment
        {
            get => (double?)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        /// <summary>Raised on each spin, before the value steps.</summary>
        public event EventHandler<SpinEventArgs> Spinned;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_IncreaseButton") is ButtonBase up)
                up.Click += (s, e) => OnSpin(new SpinEventArgs(SpinDirection.Increase));
            if (GetTemplateChild("PART_DecreaseButton") is ButtonBase down)
                down.Click += (s, e) => OnSpin(new SpinEventArgs(SpinDirection.Decrease));
        }

        /// <summary>
        /// Only the Up and Down keys spin the value. The mouse wheel does nothing here, while the
        /// toolkit's control also spins on the wheel.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled) return;
            // Enter stays unhandled, so the views' own PreviewKeyDown handlers still see it.
            if (e.Key == Key.Enter) CommitInput();
            if (e.Key != Key.Up && e.Key != Key.Down) return;
            OnSpin(new SpinEventArgs(e.Key == Key.Up ? SpinDirection.Increase : SpinDirection.Decrease));
            e.Handled = true;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            CommitInput();
        }

        /// <summary>Raises Spinned, then steps the value unless a handler took the spin.</summary>
        protected virtual void OnSpin(SpinEventArgs e)
        {
            Spinned?.Invoke(this, e);
            if (e.Handled) return;
            double step = Increment ?? 1.0;
            double next = (Value ?? 0.0) + (e.Direction == SpinDirection.Increase ? step : -step);
            if (Maximum.HasValue) next = Math.Min(next, Maximum.Value);
            if (Minimum.HasValue) next = Math.Max(next, Minimum.Value);
            Value = next;
        }

        /// <summary>Writes the typed text to Value; false when it is no number.</summary>
        public bool CommitInput()
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                Value = null;
                return true;
            }
            if (!double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double parsed))
            {
                SyncTextFromValue();
                return false;
            }
            Value = parsed;
            return true;
        }

        private void OnValueChanged(double? oldValue, double? newValue)
        {
            SyncTextFromValue();
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(oldValue, newValue, ValueChangedEvent));
        }

        private void OnTextChanged(string text)
        {
            if (_syncing) return;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double parsed))
            {
                _syncing = true;
                try { Value = parsed; }
                finally { _syncing = false; }
            }
        }

        private void SyncTextFromValue()
        {
            if (_syncing) return;
            _syncing = true;
            try { Text = Value?.ToString(CultureInfo.CurrentCulture) ?? string.Empty; }
            finally { _syncing = false; }
        }
    }
}
