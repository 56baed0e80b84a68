/*
 * A multi-value converter that tells whether an area's subtree holds anything of a given indicator
 * type. values[0] is the item and values[1] is the indicator type, and any item that is not an
 * area yields true.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ObjectContributingToPresenceDetectectionToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is Area area) 
            {
                return CheckForArea(area, (PDGroupIndicatorType)values[1]);
            }

            return true;
        }

        /// <summary>
        /// A leaf answers directly and a non-leaf is true if any child qualifies. For example, a
        /// parent whose single leaf child has one control station gives true for keypads.
        /// </summary>
        private bool CheckForArea(Area area, PDGroupIndicatorType pDGroupIndicatorType)
        {
            if (area.IsLeaf)
            {
                return pDGroupIndicatorType switch
                {
                    PDGroupIndicatorType.Keypads => area.ObservableControlStations.Any(),
                    PDGroupIndicatorType.DoorSensors => area.ObservableDoors.Any(),
                    PDGroupIndicatorType.OccupancyGroups => area.OccupancyGroupAssignedTo?.ShouldContributeToPresenceDetectionByDefault ?? false,
                    _ => false
                };
            }

            return area.ObservableAreas.Any(child => CheckForArea(child,pDGroupIndicatorType));
        }

        /// <summary>
        /// One-way only; any write-back attempt throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
