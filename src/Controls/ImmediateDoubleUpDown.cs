using System;
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace TellaRio.Controls
{
    /// <summary>
    /// Spinner that writes each step to its binding at once and raises Committed with the new
    /// value.
    /// </summary>
    public class ImmediateDoubleUpDown : DoubleUpDown
    {
        public event EventHandler<double>? Committed;

        protected override void OnSpin(SpinEventArgs e)
        {
            // Marked handled so the base spin does not also change the value.
            e.Handled = true;

            // An empty value spins from zero; no increment steps by one.
            double current = Value ?? 0.0;
            double step = Increment ?? 1.0;

            double next = e.Direction == SpinDirection.Increase
                ? current + step
                : current - step;

            // apply min/max clamps if defined
            if (Maximum.HasValue)
                next = Math.Min(next, Maximum.Value);
            // Minimum is applied last, so it wins if it exceeds Maximum.
            if (Minimum.HasValue)
                next = Math.Max(next, Minimum.Value);

            // set the new value
            Value = next;

            // forcibly commit the edit so data binding source is updated immediately
            CommitInput();

            // notify any external listener (ViewModel) that the value was committed
            Committed?.Invoke(this, next);
        }
    }
}
