/*
 * Converts a zoom value to its inverse scale, 100 divided by the value, for one-way bindings: 200
 * gives 0.5, 50 gives 2, and 0 gives positive infinity rather than an exception.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.FloorPlan.Converters
{
    public class ScalingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 100.0 / System.Convert.ToDouble(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
