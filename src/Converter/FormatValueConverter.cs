/*
 * Formats a number for display according to a unit tag: values[0] holds the number and values[1]
 * the tag.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TellaRio.Converter
{
    public class FormatValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns an empty string when fewer than two values arrive or either of the first two
            // is null.
            if (values == null || values.Length < 2 || values[0] == null || values[1] == null)
            {
                return string.Empty;
            }

            string result = "";
            string type = values[1]?.ToString()!;

            // "µJ" and "%" print two decimals, so 3.14159 with "%" becomes "3.14 %". "cnts" and
            // any other tag convert to Int64, which rounds to nearest even, so 2.5 becomes 2; an
            // unknown tag is dropped from the output.
            switch (type)
            {
                case "µJ":
                    double energy = System.Convert.ToDouble(values[0], culture);
                    result = $"{energy:F2} µJ";
                    break;
                case "cnts":
                    long counts = System.Convert.ToInt64(values[0], culture);
                    result = $"{counts:D} cnts";
                    break;
                case "%":
                    double percentage = System.Convert.ToDouble(values[0], culture);
                    result = $"{percentage:F2} %";
                    break;
                default:
                    long genericValue = System.Convert.ToInt64(values[0], culture);
                    result = $"{genericValue:D}";
                    break;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; a binding that writes back will throw.
            throw new NotImplementedException();
        }
    }
}
