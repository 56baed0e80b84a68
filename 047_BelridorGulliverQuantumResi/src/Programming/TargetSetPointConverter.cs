/*
 * Value converter for a temperature set point. Convert passes the stored value through
 * PresetAssignment.GetTargetSetPointInTemperatureUnit and remembers the result. ConvertBack parses
 * the edited text and, when it differs from that result, returns a whole number of tenths. When
 * the parameter names TemperatureUnitType.Fahrenheit, the value first goes through an absolute
 * Fahrenheit conversion.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TargetSetPointConverter : FrameworkElement, IValueConverter
    {
        /// <summary>
        /// Last value returned by Convert; ConvertBack compares edits against it on the same
        /// converter instance.
        /// </summary>
        private object currentTargetSetPoint;

        /// <summary>
        /// Converts a source value to a target value.
        /// </summary>
        /// <param name="value">The source value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && parameter != null && value != DependencyProperty.UnsetValue)
            {
                // The parameter must be non-null, but its value is not used in this direction.
                currentTargetSetPoint = PresetAssignment.GetTargetSetPointInTemperatureUnit(value);
                return currentTargetSetPoint;
            }
            return null;
        }

        /// <summary>
        /// Converts a target value to a source value.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Converted value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double convertedValue;

            // double.Equals(object) is true only for a boxed double of equal value, so an
            // unchanged entry returns DoNothing and the source is not written.
            if (value != null && parameter != null && double.TryParse(value.ToString(), out convertedValue) &&
                !convertedValue.Equals(currentTargetSetPoint))
            {
                // The parameter must be a TemperatureUnitType name; Enum.Parse throws otherwise.
                TemperatureUnitType temperatureUnit =
                    (TemperatureUnitType)Enum.Parse(typeof(TemperatureUnitType), parameter.ToString());

                if (temperatureUnit == TemperatureUnitType.Fahrenheit)
                {
                    // The result is rounded to one decimal before scaling by ten, so a returned
                    // 72.36 gives 724.
                    return (int)(Math.Round((double)TemperatureConverter.GetAbsoluteFahrenheit(convertedValue), 1)*10);
                }
                // Tenths of the entered value: 22.46 becomes Math.Round(224.6), which is 225.
                return (int)Math.Round(convertedValue*10);
            }

            // Missing arguments or unparsable text also leave the source untouched.
            return Binding.DoNothing;
        }
    }
}
