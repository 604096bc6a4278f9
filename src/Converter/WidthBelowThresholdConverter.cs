/*
 * Returns a fixed width of 33 when the incoming width is below a threshold, and NaN otherwise,
 * which WPF treats as Auto for sizes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TellaRio.Converter
{
    public sealed class WidthBelowThresholdConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only double and int inputs are read; any other value yields NaN.
            double w = value switch
            {
                double d => d,
                int i => i,
                _ => double.NaN
            };

            if (double.IsNaN(w))
                return double.NaN;

            // The default threshold is 1000. A parameter such as "800" is parsed with invariant
            // culture and replaces it, while an unparseable parameter keeps 1000.
            double threshold = 1000.0;
            if (parameter != null &&
                double.TryParse(parameter.ToString(),
                                NumberStyles.Float,
                                CultureInfo.InvariantCulture,
                                out var p))
                threshold = p;

            // With the default threshold, 750 gives 33 and exactly 1000 gives NaN.
            return w < threshold
                ? 33.0
                : double.NaN;
        }

        /// <summary>
        /// DoNothing leaves the binding source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Binding.DoNothing;
    }
}
