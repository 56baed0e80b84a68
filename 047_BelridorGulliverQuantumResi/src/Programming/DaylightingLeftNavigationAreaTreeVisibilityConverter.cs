/*
 * Shows an area's children in the daylighting navigation tree when the area has daylighting
 * sensors beneath it. With the feature flag tested here enabled, in-fixture daylighting zonables
 * beneath it also show them. Anything else, including a value that is not an area, collapses them.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DaylightingLeftNavigationAreaTreeVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Controls the visibility of Level and Area children for Daylight Zoning 
            var visibility = Visibility.Collapsed;
            AreaModelView areaModelView = values[0] as AreaModelView;
            if (areaModelView != null)
            {
                // The flag is tested before the zonable count, so with the flag off the count is
                // never read.
                if (areaModelView.DescendantDaylightingSensors.Count > 0 ||
                    (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.GLV60_TSP_Distributed_European_Digital_Lighting_Control__MU2) &&
                     areaModelView.DescendantInFixtureDaylightingZonableCount > 0))
                {
                    visibility = Visibility.Visible;
                }
            }
            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }
    }
}
