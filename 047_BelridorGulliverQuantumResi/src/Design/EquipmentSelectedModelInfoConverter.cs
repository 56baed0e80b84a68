/*
 * Chooses an equipment picker's selected value by priority: values[1] if bound, else values[2] if
 * bound, else values[0]. A value counts as missing only when it is DependencyProperty.UnsetValue,
 * so a bound null still wins.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class EquipmentSelectedModelInfoConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Check what is chosen from the dictionary
            if (values[1] != DependencyProperty.UnsetValue)
            {
                return values[1];
            }

            // If the value is not selected from the dictionary
            if (values[2] != DependencyProperty.UnsetValue)
            {
                return values[2];
            }

            // Else return values[0]
            return values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                value = Binding.DoNothing;
            }
            // The selection is written back to all three sources; a null selection becomes
            // Binding.DoNothing, so none of them are updated.
            return new object[] { value, value, value };
        }
    }
}
