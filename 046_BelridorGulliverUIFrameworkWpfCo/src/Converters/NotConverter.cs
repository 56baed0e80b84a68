/*
 * Negates a bool in both directions. Named by 021's grid columns, which end a ConverterGroup with
 * it so that a read-only cell's element is disabled.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
