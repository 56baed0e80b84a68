/*
 * Turns a daylight sensor's switch-leg count and a set of loads into a three-state checkbox value.
 * It is checked when the count equals the number of loads that support daylighting, indeterminate
 * when they differ and the count is positive, and unchecked otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class AssignedSwitchLegCountOnDaylightSensorToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool? isChecked = false;
            // values[0] is parsed from its string form, and values[1] must be a
            // ZonableModelViewCollection. Example: a count of 2 against 3 daylighting loads gives
            // null, 0 against 3 gives false, and 3 against 3 gives true.
            if (values.Any(value => value != DependencyProperty.UnsetValue && value != null) && Int32.TryParse(values[0]?.ToString(), out int dsSwitchLegCount))
            {
                var loads = values[1] as ZonableModelViewCollection;
                if (loads != null)
                {
                    int switchLegCount = loads.OfType<IDaylightableModelView>().Count(load => load.SupportsDaylighting());
                    if (switchLegCount == dsSwitchLegCount)
                    {
                        isChecked = true;
                    }
                    else if (dsSwitchLegCount > 0)
                    {
                        isChecked =  null;
                    }
                }
            }
            return isChecked;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }
    }
}
