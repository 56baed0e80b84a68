/*
 * Hides a field when IsValidForCurrentProductType reports that the property named by the converter
 * parameter is not valid for the current product type. The property is looked up by reflection on
 * the bound object, and the converter is one-way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    public class VisiblityFromProductTypeConverter : IValueConverter
    {
        public object Convert(object dataContext, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility output = Visibility.Visible;
            // With no parameter or no bound object, the field stays Visible.
            if (parameter != null && dataContext != null)
            {
                if (dataContext.GetType().GetProperty(parameter.ToString()).IsValidForCurrentProductType())
                {
                    output = Visibility.Visible;
                }
                else
                {
                    output = Visibility.Collapsed;
                }
            }
            return output;
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
