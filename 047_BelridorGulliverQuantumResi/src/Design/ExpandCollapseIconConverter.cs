/*
 * Decides whether a room's tree opens expanded, from the room's model view, the active
 * input/output filter and an output-view flag. For the chosen filter it counts the items the tree
 * shows and how many of those are already assigned. It expands when something is shown and either
 * the output view is active or at least one shown item is still unassigned. Zone counts fall back
 * to a per-zone switch-leg check in GetAssignedZoneCount. ConvertBack is not supported, so the
 * binding can only flow one way.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using ProductTypeEnum = Belridor.Gulliver.Infrastructure.Configuration.ProductType;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ExpandCollapseIconConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or unresolved area, filter or output-view flag gives null rather than
            // false, so the target receives no bool at all.
            if (values == null || values.Length < 3 || values[0] == null || values[1] == null || values[2] == null ||
                values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                return null;
            var areaModelView = (values[0] as AreaModelView);
            // The filter is compared by reference against its static instances such as
            // SeeTempFilter, and it also carries the object types used by the last branch.
            var inputOutputOptionFilter = (values[1] as InputOutputOptionFilter);
            var objectTypes = inputOutputOptionFilter.ObjectTypes;
            bool isExpanded = false;
            bool isOutputView = false;
            // Any text that does not parse as a bool leaves isOutputView false.
            Boolean.TryParse(values[2].ToString(), out isOutputView);

            if (areaModelView != null)
            {
                // For Zone Filter
                var totalVisbleCount = 0;
                var totalAssignedCount = 0;

                // Each named filter sets the counts outright; only the object-type branch at the
                // end adds up over several types.
                if (inputOutputOptionFilter == InputOutputOptionFilter.SeeTempFilter)
                {
                    // Counts every device, across all control stations, whose class type equals
                    // either of two fixed codes; the assigned side comes precomputed from the
                    // area.
                    totalVisbleCount = areaModelView.ControlStationModelViewCollection
                        .SelectMany(t => t.DeviceModelViewCollection)
                        .Where(d => ((int)d.DeviceClassType == 184680705) ||
                        ((int)d.DeviceClassType == 184811777)).Count();
                    totalAssignedCount = areaModelView.AssignedSeeTempKeypadCount;
                }
                else if (inputOutputOptionFilter == InputOutputOptionFilter.TempSensorFilter)
                {
                    totalVisbleCount = areaModelView.ControlStationModelViewCollection
                        .SelectMany(t => t.DeviceModelViewCollection).Where(d => (int)d.DeviceClassType == 184746241).Count();
                    totalAssignedCount = areaModelView.AssignedTempSensorCount;
                }
                else if (inputOutputOptionFilter == InputOutputOptionFilter.WiredDimmersFilter)
                {
                    // Only WallDimmer38 devices with at least one link node are counted, so a
                    // dimmer with no link node cannot hold the tree open.
                    totalVisbleCount = areaModelView.ControlStationModelViewCollection
                        .SelectMany(t => t.DeviceModelViewCollection)
                        .Where(d =>
                            d.ModelInfo.ControlStationDeviceInfo != null &&
                            d.ModelInfo.ControlStationDeviceInfo.DeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.WallDimmer38 &&
                            d.LinkNodeModelViewCollection.Count != 0).Count();
                    totalAssignedCount = areaModelView.AssignedWiredDimmerCount;
                }
                else if (inputOutputOptionFilter == InputOutputOptionFilter.WirelessQSMSensors)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        // Keeps presence, vacancy and daylight sensors hosted by a control station
                        // device that has no link node or whose first link node is unassigned; a
                        // kept sensor counts as assigned once it has any device-sensor
                        // association.
                        var allWirelessSensorsForQSM = areaModelView.SensorsAndCSDSensorsModelViewCollection
                            .Where(p => (
                                (p.SensorTypes == SensorTypes.Occupancy ||
                                 p.SensorTypes == SensorTypes.Vacancy ||
                                 p.SensorTypes == SensorTypes.LightLevel)
                                && p.ParentModelView is ControlStationDeviceModelView
                                && ((((p.ParentModelView as ControlStationDeviceModelView).LinkNodeModelViewCollection.Count == 0) ||
                                    (((p.ParentModelView as ControlStationDeviceModelView).LinkNodeModelViewCollection.Count != 0) &&
                                    ((p.ParentModelView as ControlStationDeviceModelView).LinkNodeModelViewCollection[0].LinkAssignedTo == null)))))).ToList();
                        totalVisbleCount = allWirelessSensorsForQSM.Count;
                        totalAssignedCount = allWirelessSensorsForQSM.Where(p => p.DeviceSensorAssociationModelView.Count() != 0).Count();
                    }
                    else
                    {
                        // Other products use the whole sensor collection and the area's
                        // precomputed assigned count.
                        totalVisbleCount = areaModelView.SensorsAndCSDSensorsModelViewCollection.Count;
                        totalAssignedCount = areaModelView.AssignedSensorObjectCount;
                    }
                }
                else if (objectTypes != null)
                {
                    foreach (var objectType in objectTypes)
                    {
                        switch (objectType)
                        {
                            case ObjectType.Zone:
                                // Shade loads and SustainedStage zones are left out here; shades
                                // are counted under ShadeZone instead.
                                var allZoneModelViews = areaModelView.ZoneModelViewCollection.Where(zone => !zone.LoadType.IsShadeLoadType() && zone.LoadType != LoadType.SustainedStage);
                                var totalZones = allZoneModelViews.Count();
                                totalVisbleCount += totalZones;
                                // When the area's assigned count equals the zone total, every zone
                                // is taken as assigned without a scan. Example: with 5 zones and
                                // an area count of 3, GetAssignedZoneCount walks all five and
                                // counts those with any switch leg assigned.
                                totalAssignedCount += (totalZones == areaModelView.AssignedZoneObjectCount) ? totalZones : GetAssignedZoneCount(allZoneModelViews);
                                break;
                            case ObjectType.SwitchLeg:
                                totalVisbleCount += areaModelView.SwitchLegModelViewCollection
                                .Where(switchLeg => !switchLeg.LoadType.IsShadeLoadType()).ToList().Count;
                                totalAssignedCount += areaModelView.AssignedSwitchLegObjectCount;
                                break;
                            case ObjectType.ShadeZone:
                                // Only shade zones whose fixture uses centralized communication
                                // are counted as visible.
                                totalVisbleCount += areaModelView.ZoneModelViewCollection.Where(zone => zone.LoadType.IsShadeLoadType() &&
                                    ((ShadeFixtureModelView)zone.AssignedFixtureModelView).ShadeCommunicationType == InfoObjects.ModelInfo.ShadeCommunicationType.Centralized).ToList().Count;
                                // A shade zone counts as assigned when its first switch leg's
                                // controller device draws from a power supply output whose
                                // enclosure is the Wiser8ConnectionShadeGW21 type. The null checks
                                // stop the walk at the first missing link.
                                totalAssignedCount += areaModelView.ZoneModelViewCollection.Where(zone => zone.LoadType.IsShadeLoadType() &&
                                    zone.FirstSwitchLegModelView.SwitchLegControllerAssignedTo != null  &&
                                    zone.FirstSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo != null &&
                                    zone.FirstSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo.PowerSupplyDevice.EnclosureDeviceInfo.DeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.Wiser8ConnectionShadeGW21).ToList().Count;
                                break;
                            case ObjectType.ShadeGroup:
                                // A shade group counts as assigned once it has at least one sensor
                                // association.
                                var totalAssignedCountValue = areaModelView.ShadeGroupModelViewCollection.Where(shadeModelView => shadeModelView.ShadeGroupSensorAssociationModelViewCollection.Count != 0).Count();
                                totalVisbleCount += areaModelView.ShadeGroupModelViewCollection.Count;
                                totalAssignedCount += totalAssignedCountValue;
                                break;
                            case ObjectType.SensorGroup:
                            case ObjectType.ShadeGroupSensorAssignment:
                                // On QuantumResi or RadioRa3, a sensor counts as assigned when it
                                // is a SensorModelView with a sensor connection. Other products
                                // use the area's precomputed count.
                                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                                {
                                    totalVisbleCount += areaModelView.SensorModelViewCollection.Count;
                                    totalAssignedCount += areaModelView.SensorModelViewCollection.Count(sensor => sensor is SensorModelView && ((SensorModelView)sensor).SensorConnectionAssignedTo != null);
                                }
                                else
                                {
                                    totalVisbleCount += areaModelView.SensorsAndCSDSensorsModelViewCollection.Count;
                                    totalAssignedCount += areaModelView.AssignedSensorObjectCount;
                                }
                                break;
                        }
                    }
                }
                // Example: with 4 shown and 4 assigned, the tree stays collapsed unless the output
                // view is active. With 0 shown, it stays collapsed whatever the flag says.
                isExpanded = ((totalVisbleCount > 0) && (isOutputView || (totalVisbleCount > totalAssignedCount)));
            }
            return isExpanded;
        }

        #region Util

        /// <summary>
        /// Counts zones with at least one switch leg assigned; an empty sequence gives 0.
        /// </summary>
        private int GetAssignedZoneCount(IEnumerable<ZoneModelView> zoneModelViewCollection)
        {
            int assignedZone = 0;
            foreach (var zoneObj in zoneModelViewCollection)
            {
                if (zoneObj.IsAnySwitchLegAssignedForZone)
                    assignedZone++;
            }
            return assignedZone;
        }

        #endregion

        /// <summary>
        /// The expanded state is never written back to the area or filter.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
