/*
 * Shows an area's count by returning the second bound value as text. values[0] is never read, so
 * the result depends only on values[1]. An unresolved binding gives null, and a count of 12 gives
 * "12". Writing back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Determines values to display for total number of devices/link nodes for a given area
    /// </summary>
    /// <remarks>Returns link (device or link node) count if link type is available, else returns device count</remarks>
    public class DescendantLinkAssignableObjectCountConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert count of link (link node or device) first parameter if do not get count of second parameter
        /// </summary>
        /// <param name="values">Count of link (link node or device) first parameter and count of devices</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Culture</param>
        /// <returns>string value that need to display as a number</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue arrives while the binding for values[1] has not resolved. Without this
            // check the sentinel's own text would be shown.
            if (values[1] != DependencyProperty.UnsetValue)
            {
                // values[1] must not be null here, because ToString is called on it directly.
                return values[1].ToString();
            }

            return null;
        }

        /// <summary>
        /// Convert back string value to object
        /// </summary>
        /// <param name="value">string value</param>
        /// <param name="targetTypes">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Culture</param>
        /// <returns>exception is thrown</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
