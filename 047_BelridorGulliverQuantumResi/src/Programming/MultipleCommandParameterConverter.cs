/*
 * Bundles all bound values into one list, in binding order, so they can be passed as a single
 * command parameter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class MultipleCommandParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values,
                              Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture)
        {

            // If any input is null or still unset, the whole result is null, so the command never
            // receives a partial list.
            if( values.Any(value => value == DependencyProperty.UnsetValue || value == null)) return null;

            return values.ToList();

        }

        public object[] ConvertBack(object value,
                                    Type[] targetTypes,
                                    object parameter,
                                    System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
