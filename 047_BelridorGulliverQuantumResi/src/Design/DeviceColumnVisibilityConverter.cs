/*
 * Turns a boolean into a grid column's Visibility, showing the column only under the product types
 * listed in the converter parameter. The current product type comes from the global configuration,
 * so the same binding can give different results in different product setups.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.Infrastructure.Configuration;

    /// <summary>
    /// This convert is used to convert the object value(bool) argument to Visibility enum.
    /// This converter is used while hiding the columns of DeviceControlConfigurationGrid.
    /// </summary>
    public class DeviceColumnVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">Value of type object that is produced by binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns the target value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed is the default for every case that does not pass all three checks below.
            var VisibilityValue = Visibility.Collapsed;

            if (value != null && value != DependencyProperty.UnsetValue)
            {
                if (parameter != null && parameter != DependencyProperty.UnsetValue)
                {
                    // The value must be a bool and the parameter must be a ProductType array. Any
                    // other types make these casts throw.
                    var visibilityBoolVal = (bool)value;

                    // For example, with the parameter holding the configured product type, true
                    // gives Visible and false gives Collapsed. When the configured product type is
                    // not in the array, the result is Collapsed whatever the value is.
                    if (((ProductType[])parameter).Contains(GulliverConfiguration.Instance.ProductType))
                    {
                        if (visibilityBoolVal)
                        {
                            VisibilityValue = Visibility.Visible;
                        }
                    }
                }
            }

            return VisibilityValue;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">Value of type object that is produced by binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns the target value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visibility is never converted back to a bool.
            throw new NotSupportedException();
        }
    }
}
