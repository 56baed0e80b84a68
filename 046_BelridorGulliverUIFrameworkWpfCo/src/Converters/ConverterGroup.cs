/*
 * Runs a list of value converters one after the other, each taking the previous one's result;
 * ConvertBack runs them in reverse order. Named by 021's grid columns, which append NotConverter
 * to a binding's own converters to bind IsEnabled to the inverse of IsReadOnly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    public class ConverterGroup : IValueConverter
    {
        public List<IValueConverter> Converters { get; } = new List<IValueConverter>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Converters.Aggregate(value, (current, converter) => converter.Convert(current, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enumerable.Reverse(Converters).Aggregate(value, (current, converter) => converter.ConvertBack(current, targetType, parameter, culture));
        }
    }
}
