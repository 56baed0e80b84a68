/*
 * Halves a length to give the centre coordinate of a rotate transform on a square element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to convert a length -> half of that length
    /// Used to define the centre of a rotate transform
    /// </summary>
    public class RotateTransformCentreConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double; null or any other type throws when unboxed. Width
            // 80 gives 40.
            return (double)value / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
