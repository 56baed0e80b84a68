/*
 * Turns a bound wattage value into a flag for the view.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    public class FixtureWattageToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return false;
            }

            // The result is true exactly when the value is a boxed uint. A wattage of 0 gives
            // true, while an int or a string gives false.
            return value is uint && !((uint)value < 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
