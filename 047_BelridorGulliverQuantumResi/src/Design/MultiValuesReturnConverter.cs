/*
 * Returns the multi-binding values as one new List<object> in binding order, with any
 * DependencyProperty.UnsetValue entries kept as they are. Binding back is not supported.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class MultiValuesReturnConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return values.ToList();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
