/*
 * Picks which items of an area may be assigned to the selected object: zones for a link, sensors
 * for a sensor connection or ballast input, occupancy and daylight sensors for a switch-leg
 * controller, and device groups for a PoE port. Each filter switches on the display mode, so the
 * two unassigned modes drop items that are already assigned and the two assigned modes keep them.
 * Each filter returns the broad candidate list. When the area is a leaf, it also writes a narrower
 * list of still-unassigned items into the area's FilteredAssignableObjectCollection, so the area
 * is shared state that every filter changes as a side effect. Small static predicates decide
 * compatibility one item at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Defines an enumeration object type.
    /// </summary>
    public partial class InputOutputOptionFilter : TypeSafeEnum
    {
        /// <summary>
        /// Builds the zones that may go on a link. It first resolves the link, then filters the
        /// area's zones by display mode and resets each kept zone's cached switch-leg lists. It
        /// writes the area list only when the arguments carry no specific zone and the area is a
        /// leaf. The returned list starts empty, so a display mode outside the four handled cases
        /// returns no zones and leaves the area list untouched.
        /// </summary>
        private static IEnumerable FilterZonesForLinkNode(FilterArgs args)
        {
            var area = args.Area;
            LinkModelView linkInfo = args.SelectedObject as LinkModelView;
            ZoneControlUIModelView zoneControlUIModelView = args.SelectedObject as ZoneControlUIModelView;
            var assignableZones = new List<ZoneModelView>();
            // A zone control UI is selected instead of a link, so the link is taken from its
            // device. It is the link assigned to the node that owns its link and has type
            // RadioStarTouchLedController. First throws if no node matches, so such a device must
            // have that owner node.
            if (linkInfo == null && zoneControlUIModelView != null)
            {
                linkInfo = zoneControlUIModelView.DeviceModelView.LinkNodeModelViewCollection
                                .First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner &&
                                                   linkNode.LinkType == LinkType.RadioStarTouchLedController)
                                .LinkAssignedTo;
            }
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedCompatible:
                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                    // In the unassigned modes a zone must pass every check. It has no address on
                    // the link yet, has an unassigned switch leg, can be assigned to this link
                    // with the fixed arguments 100u and false, has a switch leg not yet on a link,
                    // and is not a stairwell load zone.
                    assignableZones = area.ZoneModelViewCollection.Where(
                            zone =>
                        !zone.AddressOnLink.HasValue && zone.IsAnyUnassignedSwitchLegExist() &&
                        zone.CanAssignToLink(linkInfo, 100u, false) &&
                        zone.IsAnySwitchLegNotAssignedToLink() && !zone.IsStairwellLoadZone)
                            .ToList();
                    // Every zone kept here has its cached switch-leg lists reset, so those lists
                    // are rebuilt for the new selection rather than showing results from an
                    // earlier filter.
                    ClearAssignableCollectionsForZones(assignableZones);

                    // The area list is set only for a leaf area when no single zone was passed in.
                    // Otherwise the area keeps whatever list it already had.
                    if (args.ZoneModelView == null && assignableZones != null && area.IsLeaf)
                    {
                        area.FilteredAssignableObjectCollection =
                            assignableZones.OfType<DomainObjectModelViewBase>().ToList();
                    }
                    break;
                case AssignmentDisplayMode.UnassignedCompatibleAndAssigned:
                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatibleAndAssigned:
                    // In the assigned modes the returned list needs only link compatibility, so
                    // zones that already have an address on the link are included.
                    assignableZones = area.ZoneModelViewCollection.Where(
                            zone =>
                        zone.CanAssignToLink(linkInfo, 100u, false))
                            .ToList();
                    ClearAssignableCollectionsForZones(assignableZones);

                    if (args.ZoneModelView == null && assignableZones != null && area.IsLeaf)
                    {
                        // The area list applies the same unassigned conditions as the unassigned
                        // modes. For example, a compatible zone that already has an address on the
                        // link is returned here, but it never reaches
                        // FilteredAssignableObjectCollection.
                        area.FilteredAssignableObjectCollection =
                            assignableZones.Where(
                                    zone =>
                                        !zone.AddressOnLink.HasValue && zone.IsAnySwitchLegNotAssignedToLink() &&
                                        zone.IsAnyUnassignedSwitchLegExist() &&
                                        !zone.IsStairwellLoadZone)
                                .OfType<DomainObjectModelViewBase>().ToList();
                    }
                    break;
            }
            return assignableZones.AsEnumerable();
        }

        /// <summary>
        /// Resets the cached switch-leg lists of every zone given. A null or empty list does
        /// nothing.
        /// </summary>
        private static void ClearAssignableCollectionsForZones(List<ZoneModelView> zoneModelViews)
        {
            if (zoneModelViews != null && zoneModelViews.Count > 0)
            {
                zoneModelViews.ForEach(zoneModelView =>
                {
                    ClearAssignableCollectionsForZone(zoneModelView);
                });
            }
        }

        /// <summary>
        /// Sets both switch-leg collections of one zone to null so they get rebuilt. A null zone is
        /// ignored.
        /// </summary>
        private static void ClearAssignableCollectionsForZone(ZoneModelView zoneModelView)
        {
            if (zoneModelView != null)
            {
                if (zoneModelView.AssignableSwitchLegModelViewCollection != null)
                {
                    //If the collection already has some filtered items we are clearing it and repopulating it again.
                    zoneModelView.AssignableSwitchLegModelViewCollection = null;
                }

                // The display-option switch-leg list is reset together with the assignable list so
                // the two never come from different selections.
                if (zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null)
                {
                    zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection = null;
                }
            }
        }

        /// <summary>
        /// Builds the sensors for a selected sensor connection. The control station is looked up
        /// two parent levels above the connection. The candidates are the area's sensors and CSD
        /// sensors with the required system type that suit the connection, excluding QSInfraredEye
        /// sensors. For some product types and a wired input accessor, CSD sensors that suit an
        /// existing device sensor association are appended. The leaf area list is then narrowed by
        /// CanAssignWiredSensor against that association.
        /// </summary>
        private static IEnumerable FilterSensors(FilterArgs args)
        {
            var area = args.Area;
            SensorConnectionModelViewBase sensorConnection = args.SelectedObject as SensorConnectionModelViewBase;
            // Stays null unless a wired placeholder for this connection carries an association. It
            // is passed to CanAssignWiredSensor in that state when the area list is built.
            DeviceSensorAssociationModelView deviceSensorAssociation = null;
            ControlStationModelView controlStationModelView = sensorConnection.ParentModelView.ParentModelView as ControlStationModelView;
            List<SensorBaseModelView> sensorModelViewList = null;
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedCompatible:
                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                    // In the unassigned modes a sensor must also not already be assigned to a
                    // sensor connection, and it must pass SensorGroupSensorCompatible for this
                    // connection.
                    sensorModelViewList =
                           area.SensorsAndCSDSensorsModelViewCollection.Where(
                               sensorModelView =>
                               sensorModelView.ModelInfo.SystemTypes == SystemTypes.Belridor &&
                               IsSensorTypeCompatibleWithSensorConnection(sensorConnection, sensorModelView) &&
                               !sensorModelView.IsQSInfraredEyeSensor &&
                               !sensorModelView.IsSensorConnectionAssigned &&
                               SensorGroupSensorCompatible(sensorModelView, sensorConnection)).ToList();

                    // The CSD association search runs only when the configured product type passes
                    // the product check and the connection sits under a control station.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() &&
                        controlStationModelView != null)
                    {
                        WiredInputSensorAccessor wiredInputSensorAccessor =
                            controlStationModelView.SelectedAccessor as WiredInputSensorAccessor;

                        if (wiredInputSensorAccessor != null)
                        {
                            // Finds the first wired input entry that belongs to this same sensor
                            // connection and already has a device sensor association. That
                            // association decides which CSD sensors are added.
                            var sensorAssignedInsideCSDSensorgroup =
                                wiredInputSensorAccessor.WiredInputSensorConnectionCollection
                                    .FirstOrDefault(wiredPlaceHolder =>
                                                        wiredPlaceHolder.Value.SensorConnectionModelViewBase ==
                                                        sensorConnection &&
                                                        wiredPlaceHolder.Value.DeviceSensorAssociationModelView != null);
                            if (sensorAssignedInsideCSDSensorgroup != null)
                            {
                                WiredDevicePlaceholder wiredDevicePlaceHolder = sensorAssignedInsideCSDSensorgroup.Value;
                                if (wiredDevicePlaceHolder != null)
                                {
                                    deviceSensorAssociation = wiredDevicePlaceHolder.DeviceSensorAssociationModelView;
                                    // CSD sensors that suit the association are appended. In the
                                    // unassigned modes they must also pass CanAssignWirelessSensor
                                    // for the current display mode, a check the assigned branch
                                    // below leaves out.
                                    sensorModelViewList.AddRange(area.SensorsAndCSDSensorsModelViewCollection.Where(
                                        sensorModelView =>
                                        sensorModelView.SensorTypes == SensorTypes.CSD &&
                                        IsSensorTypeCompatibleWithDeviceSensorAssociation(deviceSensorAssociation,
                                                                                          sensorModelView.SensorTypes) &&
                                                                                          CanAssignWirelessSensor(
                                                                                              sensorModelView,
                                                                                              deviceSensorAssociation,
                                                                                              args.DisplayMode)
                                        ).ToList());
                                }
                            }
                        }
                    }

                    break;
                case AssignmentDisplayMode.UnassignedCompatibleAndAssigned:
                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatibleAndAssigned:
                    // The assigned modes use the same conditions as the unassigned ones, minus the
                    // check that the sensor is not yet on a sensor connection.
                    sensorModelViewList =
                        area.SensorsAndCSDSensorsModelViewCollection.Where(
                            sensorModelView =>
                            sensorModelView.ModelInfo.SystemTypes == SystemTypes.Belridor &&
                            IsSensorTypeCompatibleWithSensorConnection(sensorConnection, sensorModelView)
                            && !sensorModelView.IsQSInfraredEyeSensor &&
                       SensorGroupSensorCompatible(sensorModelView, sensorConnection)).ToList();
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() &&
                        controlStationModelView != null)
                    {
                        WiredInputSensorAccessor wiredInputSensorAccessor =
                            controlStationModelView.SelectedAccessor as WiredInputSensorAccessor;

                        if (wiredInputSensorAccessor != null)
                        {
                            var sensorAssignedInsideCSDSensorgroup =
                                wiredInputSensorAccessor.WiredInputSensorConnectionCollection
                                                        .FirstOrDefault(wiredPlaceHolder =>
                                                                        wiredPlaceHolder.Value.SensorConnectionModelViewBase ==
                                                                        sensorConnection &&
                                                                        wiredPlaceHolder.Value.DeviceSensorAssociationModelView != null);
                            if (sensorAssignedInsideCSDSensorgroup != null)
                            {
                                WiredDevicePlaceholder wiredDevicePlaceHolder = sensorAssignedInsideCSDSensorgroup.Value;
                                if (wiredDevicePlaceHolder != null)
                                {
                                    deviceSensorAssociation = wiredDevicePlaceHolder.DeviceSensorAssociationModelView;
                                    // The CSD sensors added here are checked only for type
                                    // compatibility with the association, so ones that are already
                                    // assigned are offered as well.
                                    sensorModelViewList.AddRange(
                                        area.SensorsAndCSDSensorsModelViewCollection.Where(
                                            sensorModelView =>
                                            sensorModelView.SensorTypes == SensorTypes.CSD &&
                                            IsSensorTypeCompatibleWithDeviceSensorAssociation(deviceSensorAssociation,
                                                                                              sensorModelView.
                                                                                                  SensorTypes)).ToList());
                                }
                            }
                        }
                    }

                    break;
            }
            // For a leaf area, every candidate must pass CanAssignWiredSensor with the association
            // found above, or with null when none was found.
            if (area.IsLeaf)
            {
                area.FilteredAssignableObjectCollection =
                    sensorModelViewList.OfType<DomainObjectModelViewBase>().Where(
                        sensor => CanAssignWiredSensor((SensorModelView)sensor, deviceSensorAssociation)).ToList();
            }
            return sensorModelViewList;
        }

        /// <summary>
        /// Builds the sensors for a ballast input. Each sensor must suit the ballast input
        /// accessor, pass the power-supply check, pass the enclosure and link sensor check, and be
        /// a group or a primary sensor. The unassigned modes also drop sensors already on a
        /// connection. The leaf area list keeps only groups and sensors that are still unassigned.
        /// </summary>
        private static IEnumerable FilterSensorsForBallast(FilterArgs args)
        {
            var area = args.Area;
            SensorConnectionModelViewBase sensorConnection = args.SelectedObject as SensorConnectionModelViewBase;
            List<SensorBaseModelView> sensors = null;
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedCompatible:
                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                    sensors = area.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                           CanSensorAssignOnBallastInputAccessor(sensorModelView) &&
                           IsSensorAllowedWhenPowerSupplyNotAvailable(sensorConnection, sensorModelView) &&
                           CanAssignLightOrIRSensorOnMyRoomLink(sensorModelView, args.SelectedObject as DomainObjectModelViewBase) &&
                           !sensorModelView.IsSensorConnectionAssigned &&
                           IsSensorGroupCompatible(sensorModelView)).ToList();
                    break;
                case AssignmentDisplayMode.UnassignedCompatibleAndAssigned:
                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatibleAndAssigned:
                    sensors = area.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                           CanSensorAssignOnBallastInputAccessor(sensorModelView) &&
                           IsSensorAllowedWhenPowerSupplyNotAvailable(sensorConnection, sensorModelView) &&
                           CanAssignLightOrIRSensorOnMyRoomLink(sensorModelView, args.SelectedObject as DomainObjectModelViewBase) &&
                           IsSensorGroupCompatible(sensorModelView)).ToList();
                    break;
            }
            if (area.IsLeaf)
            {
                area.FilteredAssignableObjectCollection =
                    sensors.OfType<DomainObjectModelViewBase>()
                                     .Where(sensor => CheckIfPrimarySensorIsUnassigned(sensor))
                                     .ToList();
            }
            return sensors;
        }

        /// <summary>
        /// Returns true whenever the rule does not apply. That happens when the feature flag is
        /// off, the sensor is not a SensorModelView, the connection's parent is not a device, or
        /// the sensor already has a voltage-compatible power supplying device. Otherwise, if the
        /// connection already holds a sensor, the new one must have the same model appearance. If
        /// the connection holds no sensor, the sensor is allowed when no connection on the device
        /// holds more than one sensor, or when adding it would not mix sensor families.
        /// </summary>
        private static bool IsSensorAllowedWhenPowerSupplyNotAvailable(SensorConnectionModelViewBase sensorConnection, SensorBaseModelView sensor)
        {
            if (!FeatureFlagType.CreateOrCopyingPowerPackMixedFamilySensorBlock.IsFeatureFlagEnabled()) return true;
            var sensorModelView = sensor as SensorModelView;
            var sensorDeviceModelView = sensorConnection?.ParentModelView as DeviceModelViewBase;
            if (sensorModelView == null || sensorDeviceModelView == null) return true;

            if (sensorModelView.VoltageCompatiblePowerSupplyingDevice != null) return true;

            // Only the first sensor on the connection is compared, so every later sensor on the
            // connection must match its model appearance.
            var sensorTypeInAssignedSensorConnection = sensorConnection.SensorModelViewCollection.FirstOrDefault();

            if (sensorTypeInAssignedSensorConnection != null)
            {
                return Equals(sensor.ModelInfo.ModelAppearance, sensorTypeInAssignedSensorConnection.ModelInfo.ModelAppearance);
            }

            // For example, if every connection on the device holds at most one sensor, the first
            // operand is true and the family check is never reached.
            return !sensorDeviceModelView.SensorConnectionModelViewCollection.Any(sc => (sc.SensorModelViewCollection.Count > 1)) ||
                   !DomainObjectUtilities.HasMixedSensorFamilies(sensorDeviceModelView.Device, sensorModelView.Sensor);
        }

        /// <summary>
        /// Groups count as unassigned when their connection-assigned flag is false. Single sensors
        /// count as unassigned when SensorConnectionAssignedTo is null. Any other type returns
        /// false, so it never reaches the area list.
        /// </summary>
        private static bool CheckIfPrimarySensorIsUnassigned(DomainObjectModelViewBase sensor)
        {
            if (sensor is SensorGroupModelView)
            {
                return !(sensor as SensorGroupModelView).IsSensorConnectionAssigned;
            }
            if (sensor is SensorModelView)
            {
                return (sensor as SensorModelView).SensorConnectionAssignedTo == null;
            }
            return false;
        }

        /// <summary>
        /// Starts from true and can only turn false. The enclosure is the selected object's parent
        /// enclosure device or, failing that, the device group of a selected sensor-to-connection
        /// association, and in that case its first device is used. When the enclosure does not
        /// accept the sensor type, the link to the communications master device decides. The sensor
        /// is allowed only if that link allows a nonzero number of daylight sensors and the sensor
        /// is not incompatible on it. For example, an enclosure that refuses the type on a link
        /// with a maximum of 0 gives false.
        /// </summary>
        private static bool CanAssignLightOrIRSensorOnMyRoomLink(SensorBaseModelView sensorModelView, DomainObjectModelViewBase param)
        {
            bool retValue = true;
            var enclosureDeviceModelView = param.ParentModelView as EnclosureDeviceModelView;
            SensorTypes sensorType = sensorModelView.SensorTypes;
            if (enclosureDeviceModelView == null)
            {
                var sensorSensorConnectionAssociationModelView = param as SensorSensorConnectionAssociationModelView;
                if (sensorSensorConnectionAssociationModelView != null)
                {
                    var enclosureModelView = sensorSensorConnectionAssociationModelView.AssociatedDeviceGroup as EnclosureModelView;
                    if (enclosureModelView != null && !enclosureModelView.CanAssignSensor(sensorType))
                    {
                        retValue = enclosureModelView.DeviceModelViewCollection[0].LinkToCommunicationsMasterDevice.MaximumNumberOfDaylightSensors != 0 &&
                                   !enclosureModelView.DeviceModelViewCollection[0].LinkToCommunicationsMasterDevice.IsIncompatibleSensorAssigningOnLink(sensorModelView);
                    }
                }
            }
            else
                if (!enclosureDeviceModelView.EnclosureDevice.CanAssignSensor(sensorType))
                {
                    retValue = enclosureDeviceModelView.LinkToCommunicationsMasterDevice.MaximumNumberOfDaylightSensors != 0 &&
                               !enclosureDeviceModelView.LinkToCommunicationsMasterDevice.IsIncompatibleSensorAssigningOnLink(sensorModelView);
                }
            return retValue;
        }

        /// <summary>
        /// A sensor suits a ballast input when its type is one the ballast input accessor accepts
        /// and it is not a QSInfraredEye sensor.
        /// </summary>
        private static bool CanSensorAssignOnBallastInputAccessor(SensorBaseModelView sensorModelView)
        {
            return (BallastInputAccessor.IsSensorTypeCompatible(sensorModelView.SensorTypes)) && !sensorModelView.IsQSInfraredEyeSensor;
        }

        /// <summary>
        /// Anything that is not a single SensorModelView, such as a sensor group, passes. A single
        /// sensor passes only if it is the primary sensor.
        /// </summary>
        private static bool IsSensorGroupCompatible(SensorBaseModelView sensor)
        {
            bool retValue = true;
            SensorModelView sensorModelView = sensor as SensorModelView;
            if (sensorModelView != null)
            {
                retValue = sensorModelView.IsPrimarySensor;
            }
            return retValue;
        }

        /// <summary>
        /// Builds the occupancy and vacancy sensors for a selected object. If the selected object
        /// is a switch-leg controller without a matching sensor connection, the area list is set to
        /// empty and an empty list is returned. The candidate query is lazy, so each enumeration of
        /// the returned sequence reads the sensors' state at that moment.
        /// </summary>
        private static IEnumerable FilterWiredOccupancySensors(FilterArgs args)
        {
            var area = args.Area;
            IEnumerable sensors = new List<SensorModelView>();
            if (SwitchLegControllerHaveSensorConnection(args.SelectedObject, args.TargetAssignmentType))
            {
                switch (args.DisplayMode)
                {
                    case AssignmentDisplayMode.UnassignedCompatible:
                    case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                        // SensorTypes is combined as bit flags. A sensor whose types include
                        // Occupancy or Vacancy passes. For example, Occupancy combined with
                        // Daylight, masked with Occupancy and Vacancy, leaves Occupancy, which is
                        // above 0.
                        sensors = area.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                                                     ((sensorModelView.SensorTypes &
                                                                                      (SensorTypes.Occupancy | SensorTypes.Vacancy))
                                                                                      > 0 && !sensorModelView.IsSensorConnectionAssigned));
                        break;
                    case AssignmentDisplayMode.UnassignedCompatibleAndAssigned:
                    case AssignmentDisplayMode.UnassignedCompatibleAndIncompatibleAndAssigned:
                        sensors = area.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                                                     ((sensorModelView.SensorTypes &
                                                                                      (SensorTypes.Occupancy | SensorTypes.Vacancy))
                                                                                      > 0));
                        break;
                }
                if (area.IsLeaf)
                {
                    // Whatever the display mode, the leaf area list holds only sensors that have
                    // no sensor connection yet. The cast assumes every candidate is a
                    // SensorModelView.
                    area.FilteredAssignableObjectCollection =
                        sensors.OfType<DomainObjectModelViewBase>().Where(sensor => ((SensorModelView)sensor).SensorConnectionAssignedTo == null).ToList();
                }
            }
            else
            {
                area.FilteredAssignableObjectCollection = new List<DomainObjectModelViewBase>();
            }
            return sensors;
        }

        /// <summary>
        /// Builds the device groups a selected PoE port may connect to. The candidates are
        /// PoE-capable enclosures other than the one holding the port, found two parent levels
        /// above it, plus PoE-capable control stations. The unassigned modes pre-filter the return
        /// with CanConnectThroughPoEPort. The leaf area list always applies that filter, so in the
        /// assigned modes the return can hold groups that are missing from the area list.
        /// </summary>
        private static IEnumerable FilterPoEConnectables(FilterArgs args)
        {
            var area = args.Area;
            PoEPortModelView poePort = args.SelectedObject as PoEPortModelView;
            EnclosureModelView selectedEnclosureModelView = poePort.ParentModelView.ParentModelView as EnclosureModelView;
            //All DeviceGroups which is PoE Compatible
            List<DeviceGroupModelViewBase> deviceGroupModelViewBaseCollection = area.EnclosureModelViewCollection
                                    .Where(enclosure => enclosure.CanAssignOnPoE && !selectedEnclosureModelView.Equals(enclosure))
                                    .OfType<DeviceGroupModelViewBase>().ToList();

            //All DeviceGroups which can assign to a PoE Port directly
            deviceGroupModelViewBaseCollection.AddRange(area.ControlStationModelViewCollection
                                                            .Where(cs => cs.CanAssignOnPoE)
                                                            .OfType<DeviceGroupModelViewBase>().ToList());

            if (args.DisplayMode == AssignmentDisplayMode.UnassignedCompatible ||
               args.DisplayMode == AssignmentDisplayMode.UnassignedCompatibleAndIncompatible)
            {
                deviceGroupModelViewBaseCollection = deviceGroupModelViewBaseCollection.OfType<DeviceGroupModelViewBase>()
                                                            .Where(device => CanConnectThroughPoEPort(selectedEnclosureModelView, device)).ToList();
            }

            if (area.IsLeaf)
            {
                area.FilteredAssignableObjectCollection = deviceGroupModelViewBaseCollection.Where(device => CanConnectThroughPoEPort(selectedEnclosureModelView, device)).OfType<DomainObjectModelViewBase>().ToList();
            }

            return deviceGroupModelViewBaseCollection;
        }

        /// <summary>
        /// Returns false when the selected enclosure has no PoE ports. A target without ports can
        /// connect only if it has a PoE connectable and its first connectable is not yet on a port.
        /// A target with ports can connect unless one of the selected enclosure's ports is already
        /// linked to it. Only ports that cannot connect to a PoE port and are not on the building
        /// network are checked.
        /// </summary>
        public static bool CanConnectThroughPoEPort(EnclosureModelView selectedEnclosureModelView, DeviceGroupModelViewBase target)
        {
            bool canConnect = false;
            if (selectedEnclosureModelView.AllChildPoEPortModelViewCollection.Any())
            {
                if (target.AllChildPoEPortModelViewCollection == null || !target.AllChildPoEPortModelViewCollection.Any())
                {
                    if (target.PoEConnectableModelViews.Any() &&
                        target.PoEConnectableModelViews.FirstOrDefault().PoEPortAssignedTo == null)
                        canConnect = true;
                }
                else
                {
                    canConnect = true;
                    foreach (PoEPortModelView port in selectedEnclosureModelView.AllChildPoEPortModelViewCollection
                                                                    .Where(port => (!port.CanConnectToPoEPort && 
                                                                                    !port.IsConnectedToBuildingNetwork)))
                    {
                        // A port with an incoming connection is linked through the device of the
                        // port assigned to it. Otherwise it is linked through the device of its
                        // assigned connectable. Either match with the target blocks the connection
                        // and ends the loop.
                        if (port.HasIncomingConnection)
                        {
                            if (port.PoEPortAssignedTo.ParentDeviceModelView.Equals(target))
                            {
                                canConnect = false;
                                break;
                            }
                        }
                        else if(port.AssignedPoEPortConnectable != null &&
                                port.AssignedPoEPortConnectable.ParentDeviceModelView.Equals(target))
                        {
                            canConnect = false;
                            break;
                        }
                    }
                }
            }
            return canConnect;
        }

        /// <summary>
        /// Does the reverse of CanConnectThroughPoEPort and starts from true. It returns true when
        /// the selected enclosure has no PoE ports. A target without ports counts as already
        /// assigned unless its first processor is not on a port. A target with ports counts as
        /// assigned only if a qualifying port of the selected enclosure is linked to it.
        /// </summary>
        private static bool IsAlreadyAssignedToEnclosure(EnclosureModelView selectedEnclosureModelView, EnclosureModelView targetEnclosure)
        {
            bool retVal = true;
            if (selectedEnclosureModelView.AllChildPoEPortModelViewCollection.Any())
            {
                if (!targetEnclosure.AllChildPoEPortModelViewCollection.Any())
                {
                    if (targetEnclosure.ProcessorModelViewCollection[0].PoEPortAssignedTo == null)
                    {
                        retVal = false;
                    }
                }
                else
                {
                    retVal = false;
                    foreach (PoEPortModelView port in selectedEnclosureModelView.AllChildPoEPortModelViewCollection.Where(port => (!port.CanConnectToPoEPort && !port.IsConnectedToBuildingNetwork)))
                    {
                        if (port.HasIncomingConnection)
                        {
                            if (port.PoEPortAssignedTo.ParentDeviceModelView.Equals(targetEnclosure))
                            {
                                retVal = true;
                                break;
                            }
                        }
                        else if (port.AssignedPoEPortConnectable != null &&
                                 port.AssignedPoEPortConnectable.ParentDeviceModelView.Equals(targetEnclosure))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Any selected object that is not a switch-leg controller passes. A controller with no
        /// sensor connections fails. Otherwise the target type needs a connection of the matching
        /// kind: contact closure for occupancy, daylighting for daylight, infrared for PicoIR.
        /// Other target types pass. For example, an occupancy target on a device with only a
        /// daylighting connection gives false.
        /// </summary>
        public static bool SwitchLegControllerHaveSensorConnection(ModelViewBase selectedObject, AssignmentTypeEnum targetType)
        {
            bool retVal = false;
            SwitchLegControllerModelView device = selectedObject as SwitchLegControllerModelView;
            if (device == null)
            {
                retVal = true;
            }
            else if (device.DeviceModelView.SensorConnectionModelViewCollection.Count > 0)
            {
                switch (targetType)
                {
                    case AssignmentTypeEnum.OccupancySensor:
                        retVal = device.DeviceModelView.SensorConnectionModelViewCollection.OfType<ContactClosureInputSensorConnectionModelView>().Count() > 0;
                        break;
                    case AssignmentTypeEnum.DaylightSensor:
                        retVal = device.DeviceModelView.SensorConnectionModelViewCollection.OfType<DaylightingSensorConnectionModelView>().Count() > 0;
                        break;
                    case AssignmentTypeEnum.PicoIRSensor:
                        retVal = device.DeviceModelView.SensorConnectionModelViewCollection.OfType<InfraredSensorConnectionModelView>().Count() > 0;
                        break;
                    default:
                        retVal = true;
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Works like the occupancy filter but keeps sensors with the Daylight bit. It first drops
        /// single sensors that are not primary, using IsSensorGroupCompatible. A controller without
        /// a daylighting connection clears the area list and returns an empty list.
        /// </summary>
        private static IEnumerable FilterWiredDaylightSensors(FilterArgs args)
        {
            var area = args.Area;
            IEnumerable sensors = new List<SensorModelView>();
            if (SwitchLegControllerHaveSensorConnection(args.SelectedObject, args.TargetAssignmentType))
            {
                List<SensorBaseModelView> allSensors = area.SensorsAndCSDSensorsModelViewCollection.Where(sensor => IsSensorGroupCompatible(sensor)).ToList<SensorBaseModelView>();
                switch (args.DisplayMode)
                {
                    case AssignmentDisplayMode.UnassignedCompatible:
                    case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                        sensors = allSensors.Where(sensorModelView => ((sensorModelView.SensorTypes & SensorTypes.LightLevel) > 0 && !sensorModelView.IsSensorConnectionAssigned));
                        break;
                    case AssignmentDisplayMode.UnassignedCompatibleAndAssigned:
                    case AssignmentDisplayMode.UnassignedCompatibleAndIncompatibleAndAssigned:
                        sensors = allSensors.Where(sensorModelView => ((sensorModelView.SensorTypes & SensorTypes.LightLevel) > 0));
                        break;
                }
                if (area.IsLeaf)
                {
                    // The leaf area list holds only sensors not yet on a sensor connection. It is
                    // evaluated from the lazy query at this moment.
                    area.FilteredAssignableObjectCollection = sensors.OfType<DomainObjectModelViewBase>().Where(sensor => ((SensorModelView)sensor).SensorConnectionAssignedTo == null).ToList();
                }
            }
            else
            {
                area.FilteredAssignableObjectCollection = new List<DomainObjectModelViewBase>();
            }
            return sensors;
        }

        /// <summary>
        /// Picks the sensors allowed on a contact closure input based on the kind of the first
        /// sensor already on it. That can be occupancy or vacancy, outdoor photocell, or momentary
        /// switch, tested in that order. Any other kind returns an empty list.
        /// </summary>
        private static IEnumerable FilterSensorsForSameInput(FilterArgs args)
        {
            ContactClosureInputSensorConnectionModelView contactClosureInputSensorConnectionModelView =
                args.SelectedObject as ContactClosureInputSensorConnectionModelView;
            List<SensorBaseModelView> sensors = new List<SensorBaseModelView>();

            if (contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0].IsOccVacSensor)
            {
                sensors = FilterOccupancySensorsForSameInput(args);
            }
            else if (contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0].IsOutdoorPhotoCellSensor)
            {
                sensors = FilterPhotoCellSensorForSameInput(args);
            }
            else if (contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0].IsMomentarySwitchSensor)
            {
                // Momentary switches are filtered from the area alone. The rest of the arguments
                // are not passed on.
                sensors = FilterMomentarySwitches(args.Area);
            }
            return sensors;
        }
    }
}
