/*
 * Converts temperature values between the bound source and the screen, choosing the conversion
 * from a converter parameter parsed into TemperatureUnitType. Celsius passes values through
 * unchanged in both directions. Fahrenheit sends the value to
 * TemperatureConverter.GetAbsoluteCelsius on the way to the view and to GetAbsoluteFahrenheit on
 * the way back, so those two calls must stay paired for a round trip to return to the source in
 * the expected form.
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
    /// Converter to convert Relative Celsius/Fahrenheit values returned by LEAP back into absolute values in Celsius/Fahrenheit using the temperature unit type
    /// parameter which can either be 1 for Celsius or 2 for Fahrenheit
    /// </summary>
    public class AbsoluteTemperatureConverter : FrameworkElement, IValueConverter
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
            // A null value or a null parameter yields null instead of a converted value.
            if (value != null && parameter != null)
            {
                // Enum.Parse accepts a member name or a numeric string and throws
                // ArgumentException for other text; a number that is no defined member matches no
                // case and falls through to the null below.
                switch ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()))
                {
                    case TemperatureUnitType.Celsius:
                        return value;
                    case TemperatureUnitType.Fahrenheit:
                        return TemperatureConverter.GetAbsoluteCelsius(value);
                }
            }
            return null;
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
            // A null value or parameter returns Binding.DoNothing, which leaves the source
            // property untouched; Convert returns null for the same case.
            if (value != null && parameter != null)
            {
                switch ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()))
                {
                    case TemperatureUnitType.Celsius:
                        return value;
                    case TemperatureUnitType.Fahrenheit:
                        // This pairs with the GetAbsoluteCelsius call in Convert, since the same
                        // parameter reaches both directions.
                        return TemperatureConverter.GetAbsoluteFahrenheit(value);
                }
            }
            return System.Windows.Data.Binding.DoNothing;
        }

        #endregion
    }
}
