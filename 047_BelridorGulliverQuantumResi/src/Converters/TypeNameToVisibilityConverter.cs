/*
 * Written here (not in the first commit), from the Oblania activation rows that look it up
 * (ElementModelviewVisibilityConverter, ElementDeviceVisibilityConverter): shows an element when the bound model view
 * is of the type the converter parameter names, or derives from it ('SensorModelView'), and collapses it otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class TypeNameToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            for (Type type = value?.GetType(); type != null; type = type.BaseType)
            {
                if (type.Name == parameter as string)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
