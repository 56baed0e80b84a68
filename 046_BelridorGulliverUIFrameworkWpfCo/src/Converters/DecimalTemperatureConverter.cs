/*
 * Converts Fahrenheit numbers to Celsius rounded to the nearest half degree for display, and
 * Celsius back to Fahrenheit without rounding, using the relation F = 9C/5 + 32. The converter
 * parameter is ignored. Both directions pass the result through decimal and its string form before
 * reading it back as a double.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to convert to and from decimal type
    /// </summary>
    public class DecimalTemperatureConverter : IValueConverter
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
            // A null value or DependencyProperty.UnsetValue yields Binding.DoNothing, which keeps
            // the target's current value.
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                double convertedVal;
                // double.Parse uses the current culture and throws FormatException for non-numeric
                // text, and the decimal cast throws OverflowException outside the decimal range.
                // For example, 75 becomes (75 - 32) * 5 / 9 = 23.888...
                string convertToString = ((decimal)((double.Parse(value.ToString()) - 32.0) * 5.0 / 9.0)).ToString();
                if (double.TryParse(convertToString, out convertedVal))
                {
                    // Doubling, rounding to a whole number and halving snaps the value to a 0.5
                    // step: 23.888... * 2 = 47.77..., which rounds to 48 and halves to 24.
                    // Math.Round sends exact midpoints to even, so 1.25 gives 2.5, which rounds to
                    // 2 and halves to 1.0.
                    convertedVal = Math.Round(convertedVal * 2) / 2;
                }
                // If TryParse failed, the out variable holds 0, and 0 is returned.
                return convertedVal;
            }
            return Binding.DoNothing;
        }

        /// <summary>
        /// Converts a value 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value, where applicable. If the value cannot be converted, it is returned unchanged.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                double convertedVal;
                double resultVal;
                // Text that is not a number skips conversion and is returned unchanged further
                // down.
                if (double.TryParse(value.ToString(), out convertedVal))
                {
                    // For example, 24 becomes 9 * 24 / 5 + 32 = 75.2. No half-degree rounding
                    // happens on this path, so a round trip from 75 comes back as 75.2.
                    string convertToString = ((decimal)(9.0 * convertedVal / 5.0 + 32.0)).ToString();
                    if (double.TryParse(convertToString, out resultVal))
                    {
                        return resultVal;
                    }
                }
                return value;
            }
            return Binding.DoNothing;
        }

        #endregion
    }
}
