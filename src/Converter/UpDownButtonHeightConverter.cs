/*
 * Computes the height of each spin button of an up-down control from its actual height, border and
 * padding, never returning less than Min.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TellaRio.Converter
{
    public sealed class UpDownButtonHeightConverter : IMultiValueConverter
    {
        /// <summary>
        /// Floor for the result, also returned outright when fewer than three values arrive.
        /// </summary>
        public double Min { get; set; } = 8.0;

        /// <summary>
        /// Extra pixels removed from the inner height before it is halved.
        /// </summary>
        public double ExtraSubtract { get; set; } = 0.0;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 3)
                return Min;

            // A NaN, infinite or non-double height counts as 0, which drives the result down to
            // Min.
            double actualHeight = values[0] is double ah && !double.IsNaN(ah) && !double.IsInfinity(ah)
                                  ? ah : 0.0;

            Thickness border = values[1] is Thickness t1 ? t1 : new Thickness(0);
            Thickness padding = values[2] is Thickness t2 ? t2 : new Thickness(0);

            // visible height for the inner TextBox content (excluding borders/paddings)
            double innerVisible = actualHeight
                                  - (border.Top + border.Bottom)
                                  - (padding.Top + padding.Bottom)
                                  - ExtraSubtract;

            // each repeat button gets half of the remaining visible height
            double half = innerVisible / 2.0;

            // For example, height 30 with a 1-pixel border and 2-pixel padding top and bottom
            // gives 30-2-4=26, so each button gets 13; at height 18 the half is 6, below 8, so the
            // result is 8.
            return half < Min ? Min : half;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
