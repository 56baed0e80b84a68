/*
 * Decides whether a natural show warning icon is visible from four bound integer offsets, showing
 * it when either offset falls outside its daylight bound.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    public class NaturalShowWarningIconVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than exactly four ints, including unset values, hides the icon.
            if (values == null || values.Count() != 4 || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue || 
                values[2] == DependencyProperty.UnsetValue || values[3] == DependencyProperty.UnsetValue || 
                values.Any(item => !(item is int)))
            {
                return Visibility.Hidden;
            }

            var sunriseDuskOffset = (int)values[0];
            var sunriseOffset = (int)values[1];
            var maxDayLightOffset = (int)values[2];
            var minDayLightOffset = (int)values[3];

            // Example: a first offset of 30 against a max bound of 45 shows the icon.
            if(sunriseDuskOffset < maxDayLightOffset || sunriseOffset > minDayLightOffset)
            {
                return Visibility.Visible;
            }

            // Hidden, unlike Collapsed, keeps the icon's layout space so the row does not shift.
            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
