/*
 * Decides whether a load source in values[0] has at least one supporting load that the test group
 * in values[1] could take. A load qualifies when it has no group yet or is already assigned to
 * that same group. Any unset, null or unmatched input gives false.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class IsLoadAssignedToDaliGroupConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var boolResult = false;

            // Both indexes are read directly, so the binding must supply at least two values.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return boolResult;
            }

            var daliTestGroup = values[1] as DaliEmergencyTestGroupModelView;
            var tempDataContext = values[0] as DomainObjectModelViewBase;
            if (tempDataContext != null && daliTestGroup != null)
            {
                // Only zone, device and area object types are handled; any other type leaves the
                // result false.
                switch (tempDataContext.ObjectType)
                {
                    case Infrastructure.DomainObjectFramework.ObjectType.Zone:
                    // A device takes the zone path, so its data context is cast to ZoneModelView.
                    case Infrastructure.DomainObjectFramework.ObjectType.daliemergencytestdevice:
                        // Example: a zone with load A unassigned and load B in another group gives
                        // true because of A. With only B, it gives false.
                        boolResult = ((ZoneModelView)tempDataContext).AssociatedZonableModelViewCollection.OfType<IZonableModelView>()
                            .Where(x => x.SupportsDaliEmergencyTest)
                            .Any(zonableModelView =>
                                (zonableModelView.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo == null ||
                                daliTestGroup.Equals(zonableModelView.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo)));
                        break;
                    case Infrastructure.DomainObjectFramework.ObjectType.Area:
                        // Areas apply the same rule to their emergency programming loads.
                        boolResult = ((AreaModelView)tempDataContext).GetDaliEmergencyProgrammingLoads().Any(load =>
                                (load.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo == null ||
                                daliTestGroup.Equals(load.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo)));
                        break;
                }
            }

            return boolResult;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
