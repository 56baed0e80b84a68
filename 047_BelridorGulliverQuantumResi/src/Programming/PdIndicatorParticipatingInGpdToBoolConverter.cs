/*
 * Turns an indicator type, an item and a rentable space from a multi-binding into a three-state
 * checkbox value. It gives true when every relevant presence detection indicator under the item is
 * associated with the space, false when none is, and null when only some are. Single keypads, door
 * sensors and occupancy groups are checked directly; an area is handled by gathering one bool per
 * indicator found in its leaf child areas. Conversion is one way only.
 */
using System;
using System.Windows;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Converter determines the checkbox is checked or not, by checking pd indicator is part of GPD or not
    /// </summary>
    public class PdIndicatorParticipatingInGpdToBoolConverter : IMultiValueConverter
    {
        /// <summary>
        /// Determines whether the checkbox should be checked, by checking whether the pd indicator
        /// (control station, control station device, door, occ group, or the pd indicators of an area) is part of GPD.
        /// checkbox checked = true - means all pd indicators are part of GPD
        /// checkbox unchecked = false - means none of the pd indicators is part of GPD
        /// checkbox indeterminate = null - means some but not all pd indicators are part of GPD
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects values[0] to be the indicator type, values[1] the item and values[3] the
            // rentable space. Anything missing, unset or of the wrong type gives false, so the box
            // shows unchecked.
            if (values.Length < 4 || !(values[0] is PDGroupIndicatorType) || 
                (values[1] == null || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)||
                !(values[3] is RentableSpace rentableSpace))
            {
                return false;
            }
            PDGroupIndicatorType pdGroupIndicatorType = (PDGroupIndicatorType)values[0];

            switch (pdGroupIndicatorType)
            {
                case PDGroupIndicatorType.Keypads:
                    if (values[1] is ControlStation cs)
                    {
                        // Both scans are needed to tell the three states apart. For example, 3
                        // devices with 2 associated make both flags true and give null; a station
                        // with no devices makes both false and gives false.
                        bool isAnyPDindicatorNotParticipating = cs.ObservableControlStationDevices.Any(csd => !rentableSpace.IsAnyAssociationPresentForPDIndicator(csd));

                        bool isAnyPDindicatorParticipating = cs.ObservableControlStationDevices.Any(csd => rentableSpace.IsAnyAssociationPresentForPDIndicator(csd));
                        //unselected
                        if (!isAnyPDindicatorParticipating)
                        {
                            return false;
                        }

                        //some pd indicators are not participating - indeterminate
                        if (isAnyPDindicatorNotParticipating)
                        {
                            return null;
                        }

                        //all pd indicators are participating - selected
                        return true;
                    }
                    else if (values[1] is ControlStationDevice csDevice)
                    {
                        //if the control station device is part of GPD - IsChecked = true
                        return rentableSpace.IsAnyAssociationPresentForPDIndicator(csDevice);
                    }

                    // An item that does not match the type's own object falls through to the area
                    // handling below.
                    break;

                case PDGroupIndicatorType.DoorSensors:
                    if (values[1] is Door doorSensor)
                    {
                        return rentableSpace.IsAnyAssociationPresentForPDIndicator(doorSensor);
                    }

                    break;

                case PDGroupIndicatorType.OccupancyGroups:
                    if (values[1] is OccupancyGroup occupancyGroup)
                    {
                        return rentableSpace.IsAnyAssociationPresentForPDIndicator(occupancyGroup);
                    }

                    break;

                default:
                    // Unknown indicator types never reach the area handling.
                    return false;
            }

            if (values[1] is Area currentArea)
            {
                //only leaf Areas are considered for checking pd indicators
                List<bool> presenceDetectionIndicators = this.CheckLeafAreasUsingQueue(
                                            currentArea,
                                            pdGroupIndicatorType,
                                            rentableSpace);

                // For example, [true, false, true] sets both flags and gives null, [true, true]
                // gives true, and [false] gives false.
                bool isSomePDindicatorsParticipating = presenceDetectionIndicators.Exists(item => item);//at least 1 item needs to be true

                bool isNotAnyPDindicatorParticipating = presenceDetectionIndicators.Exists(item => !item);//atleast 1 item needs to be false

                //BUG 107746 - if no leaf areas in the rentable spaces, doesn't cast the presence detection indicator then checkbox should be unchecked
                if (presenceDetectionIndicators.Count == 0 || (isNotAnyPDindicatorParticipating && !isSomePDindicatorsParticipating))
                {
                    //unselected
                    return false;
                }
                else
                {
                    if (isSomePDindicatorsParticipating && !isNotAnyPDindicatorParticipating)//all pd indicators are participating - selected
                        return true;
                    else//some - indeterminate
                        return null;
                }                
            }

            // Items that are neither the type's own object nor an Area show as unchecked.
            return false;
        }

        /// <summary>
        /// method checks pd indicators(Control Stations, doors, Occ Groups) in all leaf areas below the given area
        /// </summary>
        /// <param name="rootArea">Area to traverse pd indicators(control stations, doors, Occ Groups)</param>        
        /// <param name="type">Pd indicator type</param>
        /// <param name="rentableSpace">rentableSpace as a param to call IsAnyAssociationPresentForPDIndicator method
        /// to determine wether particular pd indicator is part of gpd or not</param>
        /// <returns>List <bool> pd indicators</returns>
        private List<bool> CheckLeafAreasUsingQueue(Area rootArea,
                                PDGroupIndicatorType type,
                                RentableSpace rentableSpace)
        {
            // Holds one entry per indicator found; leaf areas without indicators add nothing, and
            // an empty list later means unchecked.
            List<bool> presenceDetectionIndicators = new();
            ReadOnlyCollection<Area> allLeafAreas = rootArea.GetAllChildAreas(true).AsReadOnly();
            foreach (var current in allLeafAreas)
            {
                // Only areas that report IsLeaf contribute; every other returned area is skipped.
                if (current.IsLeaf)
                {
                    this.GetLeafAreaContainingPDIndicatorsContributingToGPD(type, presenceDetectionIndicators, current, rentableSpace);                    
                }                   
            }
            return presenceDetectionIndicators;
        }

        /// <summary>
        /// checking pd indicators(Control Stations, doors, Occ Groups) only in leaf areas and
        /// if they are participating in  GPD
        /// </summary>
        /// <param name="type">Pd indicator type</param>
        /// <param name="results">result containing if pd indicator if participating in gpd or not</param>        
        /// <param name="current">area(leaf) childrens need to be checked</param>        
        /// <param name="rentableSpace">rentable space </param>
        private void GetLeafAreaContainingPDIndicatorsContributingToGPD(
                PDGroupIndicatorType type,
                List<bool> results,
                Area current,
                RentableSpace rentableSpace)
        {
            switch (type)
            {
                // Null stations and devices are skipped, and every device adds its own entry, so a
                // station with 2 devices adds two values.
                case PDGroupIndicatorType.Keypads:
                    //finding if control station/station device participating in rentable space gpd
                    results.AddRange(current.ObservableControlStations
                        .Where(cs => cs != null)
                        .SelectMany(cs => cs.ObservableControlStationDevices)
                        .Where(csd => csd != null)
                        .Select(csd => rentableSpace.IsAnyAssociationPresentForPDIndicator(csd)));
                    break;

                case PDGroupIndicatorType.DoorSensors:
                    //finding if door sensors participating in rentable space gpd
                    results.AddRange(current.ObservableDoors
                        .Where(d => d != null)
                        .Select(d => rentableSpace.IsAnyAssociationPresentForPDIndicator(d)));
                    break;

                // Adds at most one entry per leaf area: its assigned occupancy group, and only
                // when that group contributes to presence detection by default. Leaf areas without
                // such a group do not affect the result.
                case PDGroupIndicatorType.OccupancyGroups:
                    //finding if occ group participating in rentable space gpd
                    if (current.OccupancyGroupAssignedTo != null && current.OccupancyGroupAssignedTo.ShouldContributeToPresenceDetectionByDefault)
                    {
                        results.Add(rentableSpace.IsAnyAssociationPresentForPDIndicator(current.OccupancyGroupAssignedTo));                        
                    }                        
                    break;
            }
        }

        #region Execution Methods

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns DoNothing for two targets whatever targetTypes holds, so clicks on the
            // checkbox never write back through this converter.
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
        #endregion
    }
}
