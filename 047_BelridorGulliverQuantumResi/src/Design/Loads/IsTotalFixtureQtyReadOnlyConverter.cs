/*
 * Decides from a bound zone whether its total fixture quantity field is read-only. The result
 * starts as read-only and becomes editable for a wrong value count or for zones that the rules
 * below pick out.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    internal class IsTotalFixtureQtyReadOnlyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isTotalFixtureQtyReadOnly = true;

            // Exactly two values are expected. Any other count returns false, while an unset value
            // in either slot keeps the field read-only.
            if (values != null && values.Length != 2)
            {
                isTotalFixtureQtyReadOnly = false;
            }
            else if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                isTotalFixtureQtyReadOnly = true;
            }
            else
            {
                // A first value that is not a ZoneModelView leaves the field read-only.
                if (values[0] is ZoneModelView zoneModelView)
                {
                    // The quantity becomes editable for nonlighting, stairwell or receptacle
                    // zones, or when any switch leg is a multiple-fixture load. It also becomes
                    // editable when the zone has more than one switch leg and at least one of them
                    // does not allow only a single fixture. A zone with two single-fixture switch
                    // legs stays read-only.
                    if (zoneModelView.LoadType == LoadType.Nonlighting ||
                        zoneModelView.IsStairwellLoadZone ||
                        zoneModelView.DoesContainsReceptacleDevice ||
                        (zoneModelView.GetAssignedSwitchLegModelViews().Count() > 1 &&
                         !zoneModelView.GetAssignedSwitchLegModelViews().All(sl => sl.CanAllowSingleFixtureOnly)) ||
                        zoneModelView.GetAssignedSwitchLegModelViews().Any(swl => swl.IsMultipleFixtureLoad))
                    {
                        isTotalFixtureQtyReadOnly = false;
                    }
                }
            }

            return isTotalFixtureQtyReadOnly;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
