using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using TellaRio.Enums;
using TellaRio.ViewModels;
using TellaRio.Interfaces;

namespace TellaRio.Converter
{
    /// <summary>
    /// Converts a temperature value into a foreground brush color.
    /// Supports threshold-based coloring for warning and alert states.
    /// 
    /// ConverterParameter:
    /// 
    ///   * "PrimaryHueMidBrush"
    ///     Returns the PrimaryHueMidBrush resource if the temperature is below the warning threshold.
    ///   
    ///   * Any other value, empty or null
    ///     Returns black if the temperature is below the warning threshold.
    /// </summary>
    public class TemperatureToColorConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Minimum temperature at which the widget changes color to red (CYMENEXWarning).
        /// Default is 40 °C.
        /// </summary>
        public double WarningThreshold { get; set; } = 40.0;

        /// <summary>
        /// Maximum Temperature at which the widget changes color to dim red (CYMENEXAlerts).
        /// Default is 43 °C.
        /// </summary>
        public double AlertThreshold { get; set; } = 43.0;

        /// <summary>
        /// Converts a temperature float in to a colored brush.
        /// </summary>
        /// <param name="value"> The temperature as float. </param>
        /// <param name="targetType"> The target type (given by the surrounding code). </param>
        /// <param name="parameter">
        /// Optional string naming the brush used below the warning threshold.
        /// See the class summary above.
        /// </param>
        /// <param name="culture"> Provides cultural context for string formatting. </param>
        /// <returns> A <see cref="Brush"/> that represents the corresponding color. </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // First, determine the default or fallback color brush from the parameter.
            string colorParam = parameter as string ?? "";

            // Only a boxed float matches here; a double or int temperature skips every threshold
            // and ends up Transparent.
            if (value is float temp)
            {
                // The bands are half-open: below WarningThreshold is normal, from WarningThreshold
                // up to AlertThreshold is warning, and from AlertThreshold up is alert. With the
                // defaults, 39.9 is normal, 40.0 is warning and 43.0 is alert.
                if (temp < WarningThreshold)
                {
                    // Default brush: Font color normal until warning threshold is exceeded
                    if (colorParam == "PrimaryHueMidBrush")
                        return (Brush)Application.Current.Resources["PrimaryHueMidBrush"];
                    // Fallback default brush:
                    return Brushes.Black;

                }
                else if (temp >= WarningThreshold && temp < AlertThreshold)
                {
                    // The cast expects the resource to be a Brush. A missing key returns null from
                    // the indexer, so the binding receives null, not an exception.
                    return (Brush)Application.Current.Resources["CYMENEXWarning"];
                }
                else if (temp >= AlertThreshold)
                {
                    return (Brush)Application.Current.Resources["CYMENEXAlerts"];
                }

            }
            // This is reached for a non-float value, including null, and for a float NaN, since
            // every comparison with NaN is false.
            return Brushes.Transparent;
        }

        /// <summary>
        /// Not implemented - converter is only used for display!
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }



    /// <summary>
    /// Converts an object implementing <see cref="IHasIcon"/> into a WPF control template.
    /// 
    /// <para>
    /// Behavior:
    /// </para>
    /// <list type="bullet">
    /// <item>If <see cref="IHasIcon.icon"/> contains a <see cref="PackIconKind"/> name,
    /// a <see cref="ControlTemplate"/> containing a bound <see cref="PackIcon"/> is returned.</item>
    /// <item>If <see cref="IHasIcon.VectorIcon"/> is provided instead, the corresponding
    /// resource in <see cref="Application.Current.Resources"/> is returned as a template.</item>
    /// </list>
    /// <para>
    /// This converter is typically used in bindings where an object carries more than one 
    /// possible icon type (Pack or Vector) and the UI should decide which one to render.
    /// </para>
    /// </summary>
    public class IconOrTemplateConverter : IValueConverter
    {
        /// <summary>
        ///Converts an <see cref="IHasIcon"/> instance into a displayable <see cref="ControlTemplate"/>.
        /// Supports pack icons and resource-based vector icons depending on the provided value's properties.
        /// </summary>
        /// <param name="value"> The object to convert. Expected to be of type <see cref="IHasIcon"/>.</param>
        /// <param name="targetType"> The target type (typically <see cref="ControlTemplate"/>).</param>
        /// <param name="parameter"> Unused.</param>
        /// <param name="culture">Culture information for potential formatting.</param>
        /// <returns>
        /// A <see cref="ControlTemplate"/> if a valid icon is found; otherwise, <c>null</c>.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
          
            // A non-null icon name wins over VectorIcon when both are set.
            if (value is IHasIcon iconSource)
            {
                // If icon name is provided (MaterialDesign PackIcon)
                if (!string.IsNullOrEmpty(iconSource.icon))
                {
                    var template = new ControlTemplate(typeof(ContentControl));

                    var factory = new FrameworkElementFactory(typeof(PackIcon));
                    // The binding path "icon" resolves against the DataContext of the templated
                    // control, not against iconSource. The icon only shows when that context
                    // carries the same property.
                    factory.SetBinding(PackIcon.KindProperty, new Binding("icon"));
                    // Width and Height are fixed at 20 device-independent units, whatever the size
                    // of the host.
                    factory.SetValue(PackIcon.WidthProperty, 20.0);
                    factory.SetValue(PackIcon.HeightProperty, 20.0);

                    template.VisualTree = factory;
                    return template;
                }
                else if (!string.IsNullOrEmpty(iconSource.VectorIcon))
                {
                    // TryFindResource gives null for a missing key, and "as" gives null for a
                    // resource that is not a ControlTemplate, so either case renders nothing.
                    return Application.Current.TryFindResource(iconSource.VectorIcon) as ControlTemplate;
                }
            }
            return null;
        }

        /// <summary>
        /// Not implemented - current converter is only for output, not for input!
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts multiple values into a formatted display string based on their data type.
    /// Primarily used for displaying property values, polarity states, and binary flags
    /// in widgets or property tables.
    /// </summary>
    public class MultiValueTypeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Takes two inputs: 
        ///   1. An actual value
        ///   2. A Tuple in the form (typeString, onOffDecimal)
        ///      * <c>typeString</c> — e.g., "int", "float", "active", "polarity", "polarityEdge", "bool"
        ///      * <c>onOffDecimal</c> — number of decimals for "int" and "float"
        /// </summary>
        /// <returns>A human-readable string according to the type-switch</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty string is returned when a known type keyword meets a value of the wrong
            // runtime type.
            string condVar = "";

            // Ensure we have at least two values
            if (values == null || values.Length < 2)
                return null;

            object actualValue = values[0]; // e.g. the value itself
            // Only a Tuple<string, int> is accepted. A ValueTuple or any other pair yields null.
            var param = values[1] as Tuple<string, int>; // Tuple<string type, int onOffDecimal>

            if (param == null)
                return null;

            string typeVar = param.Item1;// "int/float", "active", "polarity", "polarityEdge" etc.
            int onOffDecimal = param.Item2;  // Decimal precision

            switch (typeVar)
            {
                case "int":
                case "float":
                    // A boxed double or float gets the decimal format. For example, 3.14159 with
                    // onOffDecimal 2 gives "3.14". Any other type falls through to a plain ToString.
                    if (actualValue is double dblValue)
                        return dblValue.ToString($"F{onOffDecimal}", culture);
                    if (actualValue is float fltValue)
                        return fltValue.ToString($"F{onOffDecimal}", culture);
                    // A null actualValue throws a NullReferenceException here.
                    return actualValue.ToString();

                case "active":
                    if(actualValue is float conditionActive)
                    {
                        // Any float other than 1 or 0, such as 0.5, also reads "N/A".
                        if (conditionActive == 1)                        // "1" = Bit is set
                            condVar = "active";
                        else if (conditionActive == 0)                   // "0" = Bit is not set
                            condVar = "not active";
                        else                                               //"-1" = Not applicable -> May be used in pixmask widget
                            condVar = "N/A";
                    }
                    break;

                case "polarity":
                    if (actualValue is float polarity)
                    {
                        // Any value of at least 1 counts as set, so 2.0 is also "High-active".
                        if (polarity >= 1)                                 // "1" = Bit is set
                            condVar = "High-active";
                        else
                            condVar = "Low-active";
                    }
                    break;

                case "polarityEdge":
                    if (actualValue is float polarityEdge)
                    {
                        if (polarityEdge >= 1)                             // "1" = Bit is set
                            condVar = "High-active \n(rising edge)";
                        else
                            condVar = "Low-active \n(falling edge)";
                    }
                    break;

                case "bool":
                    float bitSet;
                    // The return of TryParse is ignored. An unparsable string leaves bitSet at 0
                    // and reads "OFF", and a null actualValue throws. ToString uses the current
                    // culture, so "1,0" and "1.0" may parse differently.
                    float.TryParse(actualValue.ToString(), out bitSet);
                    if (bitSet >= 1)                                       // "1" = Bit is set
                        condVar = "ON";
                    else
                        condVar = "OFF";
                    break;

                default:
                    // Unknown keywords pass the value through as text, and this throws on null.
                    return actualValue.ToString(); 
            }
            return condVar;
        }

        /// <summary>
        /// Not implemented - current converter is only for output, not for input!
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// This converter checks the laser's model and its visibility. 
    /// Hides content within ExplorerView.xaml if the class doesn't apply
    /// </summary>
    public class ExplorerLaserModelSpecificConditionsToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only XP and EXP set this to true, which shows the content for those models.
            bool showContentOfLaserModels = false;
            bool itemIsVisible = false;
            
            try
            {
                if (values == null || values.Length == 0)
                    return Visibility.Collapsed;

                // Value 1: Model of the laser
                object laserModel = values[0];
                // A value that is not an eLaserClass leaves the flag false, so the result is
                // Collapsed.
                if (laserModel is ViewModels.eLaserClass)
                {
                    var laserBase = (ViewModels.eLaserClass)laserModel;

                    switch (laserBase)
                    {
                        case ViewModels.eLaserClass.RANGER:
                            showContentOfLaserModels = false;
                            break;

                        case ViewModels.eLaserClass.XP:
                        case ViewModels.eLaserClass.EXP:
                            showContentOfLaserModels = true;
                            break;

                        default:
                            showContentOfLaserModels = false;
                            break;
                    }
                }

                // Value 2: Visibility of widget in ExplorerView.xaml (depending on content of Combo box)
                itemIsVisible = (Visibility)values[1] == Visibility.Visible;

                // Content appears only when the model is XP or EXP and the widget's own visibility
                // is Visible. Hidden counts the same as Collapsed.
                return showContentOfLaserModels && itemIsVisible
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            catch (Exception)
            {
                return Visibility.Collapsed;
            }
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }



    /// <summary>
    /// This converter checks the laser's model and its visibility.
    /// Widget is only visible if the combination applies.
    /// Is used within ExplorerView.xaml for content that is allowed to be visible for RANGER model.
    /// </summary>
    public class RangerLaserModelSpecificConditionsToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// This mirrors the Explorer converter with the model test inverted, so only RANGER shows
        /// the content. There is no null or length check here, but the catch covers an
        /// IndexOutOfRangeException or NullReferenceException by returning Collapsed.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool showContentOfLaserModels ;
            bool itemIsVisible;

            try
            {
                showContentOfLaserModels = false;
                itemIsVisible = false;

                // Value 1: Model of the laser
                object laserModel = values[0];
                if (laserModel is ViewModels.eLaserClass)
                {
                    var laserBase = (ViewModels.eLaserClass)laserModel;

                    switch (laserBase)
                    {
                        case ViewModels.eLaserClass.RANGER:
                            showContentOfLaserModels = true;
                            break;

                        case ViewModels.eLaserClass.XP:
                        case ViewModels.eLaserClass.EXP:
                            showContentOfLaserModels = false;
                            break;

                        default:
                            showContentOfLaserModels = false;
                            break;
                    }
                }

                // Value 2: Visibility of widget in ExplorerView.xaml (depending on content of Combo box)
                itemIsVisible = (Visibility)values[1] == Visibility.Visible;

                return showContentOfLaserModels && itemIsVisible
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            catch (Exception)
            {
                return Visibility.Collapsed;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
