/*
 * Turns a bound ControlType into whether that device can be assigned, using the result of
 * IsControlTypeCanBeAssignable. Any other value, including null and DependencyProperty.UnsetValue,
 * gives false, so the target always receives a bool. ConvertBack throws NotImplementedException,
 * so the converter works only from source to target.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    /// <summary>
    /// Converter to convert <see cref="ControlType"/> to bool value.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class AssignableDeviceControlTypeToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool retValue = false;
            // The type test keeps the cast from throwing when the binding is unresolved or bound
            // to something else.
            if (value is ControlType)
            {
                retValue = ((ControlType)value).IsControlTypeCanBeAssignable();
            }

            return retValue;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A binding that pushes target changes back through this converter gets this
            // exception.
            throw new NotImplementedException();
        }
    }
}
