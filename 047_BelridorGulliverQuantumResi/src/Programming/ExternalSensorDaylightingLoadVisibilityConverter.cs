/*
 * Supplies two boolean tests for daylighting display. The single-value form is true for an area
 * with at least one daylightable load, and true for any value that is not an area. The multi-value
 * form reads a sensor count from the second bound value and is true when it is above zero. Both
 * ConvertBack forms return Binding.DoNothing, so the source is never updated.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ExternalSensorDaylightingLoadVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            AreaModelView areaModelView = value as AreaModelView;
            if (areaModelView != null)
            {
                return areaModelView.GetDaylightableLoads().Any<IDaylightableModelView>();
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: a bound count of 0 gives false, and 2 gives true.
            int numExternalSensors = values[1] is int ? (int)values[1] : 0; //DL Sensors
            return numExternalSensors > 0 ;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }
    }
}
