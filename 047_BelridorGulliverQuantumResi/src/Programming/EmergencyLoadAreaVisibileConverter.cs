/*
 * Reports whether an area or zone holds loads that support the emergency test, for use as a
 * visibility or checkbox value. Areas are asked for their emergency programming loads, and zones
 * are asked for their associated zonables that support the test. The single-value Convert gives
 * true or false for an area or zone, and null for anything else. The multi-value Convert gives a
 * three-state checkbox value: true when the count of group-assigned loads equals the count of
 * supporting loads, null when only some are assigned, and false otherwise. Neither ConvertBack
 * passes a value back to the source.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class EmergencyLoadAreaVisibileConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays null for a null value or any type other than an area or zone.
            object result = null;
            if (value is AreaModelView)
            {
                result = (value as AreaModelView).GetDaliEmergencyProgrammingLoads().Any();
            }
            else if (value is ZoneModelView)
            {
                result = (value as ZoneModelView).AssociatedZonableModelViewCollection.OfType<IZonableModelView>().Any(zonable => zonable.SupportsDaliEmergencyTest);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        /// <summary>
        /// Only values[0] is inspected; any further values only decide whether the counting path is
        /// taken instead of the presence check.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts at false, so a missing, unset or unrecognised first value yields an unchecked
            // box.
            bool? result = false; //boolean checkbox
            // At least one value must be set and non-null, and the first must be an area, before
            // the area path runs.
            if (values.Any(value => value != DependencyProperty.UnsetValue && value != null) && values[0] is AreaModelView)
            {
                AreaModelView areaModelView = values[0] as AreaModelView;
                if (areaModelView != null)
                {
                    if (values.Length == 1)
                    {
                        result = areaModelView.GetDaliEmergencyProgrammingLoads().Any();
                    }
                    else if (values.Length > 1)
                    {
                        // Example: 3 supporting loads with 3 assigned gives true, 1 assigned gives
                        // null, and 0 assigned gives false. Because equality is tested first, an
                        // area with no supporting loads and none assigned gives true.
                        int totalLoadsAssignedCount = areaModelView.DescendantDaliGroupAssignedZonableCount;
                        int totalProgrammingLoads = areaModelView.GetDaliEmergencyProgrammingLoads().Count();
                        if (totalLoadsAssignedCount == totalProgrammingLoads)
                        {
                            result = true;
                        }
                        else if (totalLoadsAssignedCount > 0)
                        {
                            result = null; //null boolean representation in the ui
                        }
                    }
                }
            }
            else if (values.Any(value => value != DependencyProperty.UnsetValue && value != null) && values[0] is ZoneModelView)
            {
                ZoneModelView zoneModelView = values[0] as ZoneModelView;
                if (zoneModelView != null)
                {
                    if (values.Length == 1)
                    {
                        result = zoneModelView.AssociatedZonableModelViewCollection.OfType<IZonableModelView>().Any(zonable => zonable.SupportsDaliEmergencyTest);
                    }
                    else if (values.Length > 1)
                    {
                        // Mirrors the area branch, but counts only the zone's associated zonables
                        // that support the test.
                        int totalLoadsAssignedCount = zoneModelView.DescendantDaliGroupAssignedZonableCount;
                        int totalProgrammingLoads = zoneModelView.AssociatedZonableModelViewCollection.OfType<IZonableModelView>().Count(zonable => zonable.SupportsDaliEmergencyTest);
                        if (totalLoadsAssignedCount == totalProgrammingLoads)
                        {
                            result = true;
                        }
                        else if (totalLoadsAssignedCount > 0)
                        {
                            result = null; //null boolean representation in the ui
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns one DoNothing, so a checkbox toggle never writes back through this binding.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[]
            {
                Binding.DoNothing
            };
        }
    }
}
