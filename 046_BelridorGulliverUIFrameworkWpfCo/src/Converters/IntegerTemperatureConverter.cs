/*
 * Shows a temperature as a whole number. The value is mapped with
 * TemperatureConverter.GetAbsoluteCelsius when the converter parameter parses to Fahrenheit and is
 * left as the rounded value otherwise. Writing back matches AbsoluteTemperatureConverter: Celsius
 * passes through and Fahrenheit goes through GetAbsoluteFahrenheit, with no rounding on that path.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to convert to and from integer type
    /// </summary>
    public class IntegerTemperatureConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts an incoming value to a different value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="targetType">The target type of the conversion</param>
        /// <param name="parameter">The parameter associated with this converter</param>
        /// <param name="culture">The culture of the current system</param>
        /// <returns>The converted value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting from Binding.DoNothing means a null or unset value, or a null parameter,
            // leaves the target as it is.
            object output = Binding.DoNothing;
            if (value != null && value != DependencyProperty.UnsetValue && parameter != null)
            {
                // Rounding happens before any unit mapping, using the to-even rule of Math.Round:
                // 21.5 gives 22, 22.5 gives 22, and 22.6 gives 23. The value's text is parsed with
                // the current culture, and non-numeric text throws FormatException.
                output = (int)Math.Round(double.Parse(value.ToString()));
                // Only Fahrenheit changes the value; any other member, including Celsius, keeps
                // the rounded int, and an unknown name makes Enum.Parse throw ArgumentException.
                if ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()) == TemperatureUnitType.Fahrenheit)
                {
                    // GetAbsoluteCelsius receives the boxed int from the rounding step, so the
                    // returned type is whatever that method produces.
                    output = TemperatureConverter.GetAbsoluteCelsius(output);
                }
            }
            return output;
        }

        /// <summary>
        /// Converts a value 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value, where applicable. If the value cannot be converted, Binding.DoNothing is returned.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike Convert, this method does not screen out UnsetValue; a null value or
            // parameter reaches Binding.DoNothing at the end.
            if (value != null && parameter != null)
            {
                switch ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()))
                {
                    case TemperatureUnitType.Celsius:
                        return value;
                    case TemperatureUnitType.Fahrenheit:
                        // The edited value is passed on as given, without the rounding applied in
                        // Convert.
                        return TemperatureConverter.GetAbsoluteFahrenheit(value);
                }
            }
            return System.Windows.Data.Binding.DoNothing;
        }

        #endregion
    }
}
