/*
 * Tells whether a bound load, zone or area counts as belonging to a given sensor, and returns a
 * bool rather than a Visibility. values[0] is the item and values[1] the sensor. False results
 * from an unset value on either input, a wrong type, or an object type outside the listed cases.
 * Every daylightable load gets the same test: it passes when it has no gain group, or when its
 * gain group's parent region names this sensor as Sensor1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class IsLoadAssignedToDaylightingSensorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isLoadAssigned = false;

            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                return isLoadAssigned;

            SensorModelView sensorMV = values[1] as SensorModelView;
            DomainObjectModelViewBase mv = values[0] as DomainObjectModelViewBase;
            if (mv != null && sensorMV != null)
            {
                switch (mv.ObjectType)
                {
                    case ObjectType.DaylightingPositiveSwitchingLoad:                    
                    case ObjectType.DaylightingGloballyControlledSwitchingLoad:
                        IDaylightableModelView pfMV = (IDaylightableModelView)mv;
                        // Unassigned loads pass, so they stay offered for every sensor. The cast
                        // expects the gain group's parent to be a DaylightingRegionModelView, and
                        // any other parent type raises InvalidCastException.
                        isLoadAssigned = (pfMV.GainGroupAssignedTo == null || sensorMV.
                            Equals(((DaylightingRegionModelView)pfMV.GainGroupAssignedTo.ParentModelView).Sensor1));
                        break;
                    case ObjectType.Zone:                    
                    case ObjectType.ZonePair:
                        ZoneModelView zMV = (ZoneModelView)mv;
                        // A zone or zone pair passes when at least one of its daylightable loads
                        // passes, so a zone with no daylightable loads gives false.
                        isLoadAssigned = zMV.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Any(
                            sl => sl.GainGroupAssignedTo == null || sensorMV.Equals(((DaylightingRegionModelView)sl.GainGroupAssignedTo.ParentModelView).Sensor1));
                        break;
                    case ObjectType.Area:
                        AreaModelView aMV = (AreaModelView)mv;
                        isLoadAssigned = aMV.GetDaylightableLoads().Any(
                             sl => sl.GainGroupAssignedTo == null || sensorMV.Equals(((DaylightingRegionModelView)sl.GainGroupAssignedTo.ParentModelView).Sensor1));
                        break;
                }
            }
            return isLoadAssigned;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
