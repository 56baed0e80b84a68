/*
 * Collects, for one project item, the other items it is wired, linked or assigned to.
 * GetConnections dispatches on the item's ObjectType to a private gatherer. Group-like items such
 * as zones, groups, enclosures, control stations and sensor groups fan out over their members and
 * flatten the members' results. Switch legs can call back into GetConnections for the device that
 * hosts their controller. Every gatherer builds a new list and returns it read-only, so callers
 * never get a null collection. No de-duplication is done, so an item reached by two paths appears
 * twice.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    internal static class ConnectionsFetcher
    {
        /// <summary>
        /// Each case casts to the class its ObjectType implies, so an object whose runtime type
        /// does not match its ObjectType throws InvalidCastException.
        /// </summary>
        internal static ReadOnlyCollection<ProjectDomainObjectBase> GetConnections(ProjectDomainObjectBase domainObject)
        {
            switch (domainObject.ObjectType)
            {
                case Infrastructure.DomainObjectFramework.ObjectType.Zone:
                case Infrastructure.DomainObjectFramework.ObjectType.DimmingZone:
                case Infrastructure.DomainObjectFramework.ObjectType.NonDimmingZone:
                    return GetZoneConnections((Zone)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.ShadeZone:
                case Infrastructure.DomainObjectFramework.ObjectType.NonPulseShadeZone:
                case Infrastructure.DomainObjectFramework.ObjectType.RevilaShadeZone:
                    return GetShadeZoneConnections((ShadeZone)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.SwitchLeg:
                    return GetSwitchLegConnections((SwitchLeg)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.ShadeSwitchLeg:
                case Infrastructure.DomainObjectFramework.ObjectType.PulseShadeSwitchLeg:
                    return GetShadeSwitchLegConnections((ShadeSwitchLeg)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.SwitchLegGroup:
                    return GetSwitchLegGroupConnections((SwitchLegGroup)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.ShadeGroup:
                    return GetShadeGroupConnections((ShadeGroup)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.Enclosure:
                    return GetEnclosureConnections((Enclosure)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.ControlStation:
                    return GetControlStationConnections((ControlStation)domainObject);
                // These four enclosure-mounted kinds go through the control station device path,
                // not the EnclosureDevice path below.
                case Infrastructure.DomainObjectFramework.ObjectType.EnclosurePhotosensor:
                case Infrastructure.DomainObjectFramework.ObjectType.EnclosureOccupancySensor:
                case Infrastructure.DomainObjectFramework.ObjectType.EnclosureHangingWOComm:
                case Infrastructure.DomainObjectFramework.ObjectType.EnclosureInternalScene:
                    return GetControlStationDeviceConnections((ControlStationDevice)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.EnclosureDevice:
                    return GetEnclosureDeviceConnections((EnclosureDevice)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.Sensor:
                // PresetRotaryController is cast to Sensor and gets exactly the same connections
                // as a sensor.
                case Infrastructure.DomainObjectFramework.ObjectType.PresetRotaryController:
                    return GetSensorConnections((Sensor)domainObject);
                case Infrastructure.DomainObjectFramework.ObjectType.SensorGroup:
                    return GetSensorGroupConnections((SensorGroup)domainObject);
                default:
                    // Kinds not listed get an empty read-only list rather than null.
                    return new List<ProjectDomainObjectBase>().AsReadOnly();
            }
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetZoneConnections(Zone zone)
        {
            List<ProjectDomainObjectBase> list = new List<ProjectDomainObjectBase>();
            // Stairwell load zones leave out their zone control UIs; the switch leg connections
            // below are added for every zone.
            if (!zone.IsStairwellLoadZone)
            {
                list.AddRange(zone.GetAllAssignedZoneControlUIs());
            }
            // Each assigned switch leg contributes its own connections, not itself; a zone with
            // two legs on one controller lists that controller twice.
            list.AddRange(zone.GetAssignedSwitchLegs().SelectMany(swl => GetSwitchLegConnections(swl)));
            return list.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetSwitchLegConnections(SwitchLeg switchLeg)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            if (switchLeg.ZonableControllerAssignedTo != null)
            {
                // With an integrated controller, the result includes the connections of the item
                // that owns the controller's communications master device, found by recursing
                // through GetConnections.
                if (switchLeg.HasIntegratedController)
                {
                    connections.AddRange(GetConnections((ProjectDomainObjectBase)switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.BelridorParent));
                }

                // For a link assignment the recursion starts two parent levels above the
                // controller. This check is independent of the one above, so a switch leg can add
                // both sets.
                if (switchLeg.IsAssignedToLink)
                {
                    connections.AddRange(GetConnections((ProjectDomainObjectBase)switchLeg.ZonableControllerAssignedTo.BelridorParent.BelridorParent));
                }
                // The controller itself is listed only when neither integrated flag is set.
                if (!switchLeg.HasIntegratedController && !switchLeg.IsIntegratedControlSwitchleg)
                {
                    connections.Add((ProjectDomainObjectBase)switchLeg.ZonableControllerAssignedTo);
                }
            }

            if (switchLeg.GainGroupAssignedTo != null)
            {
                // The gain group's parent is cast to DaylightingRegion, and only that region's
                // Sensor1 is added; when it is null, the gain group adds nothing.
                DaylightingRegion region = (DaylightingRegion)switchLeg.GainGroupAssignedTo.BelridorParent;

                if (region.Sensor1 != null)
                {
                    connections.Add((ProjectDomainObjectBase)region.Sensor1);
                }
            }

            return connections.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetShadeGroupConnections(ShadeGroup shadeGroup)
        {
            List<ProjectDomainObjectBase> list = new List<ProjectDomainObjectBase>();
            // The group adds the sensor from each of its child sensor associations, then the
            // connections of every assigned shade zone.
            list.AddRange(shadeGroup.ObservableChildShadeGroupSensorAssociations.Select(sgsa => sgsa.SensorAssignedTo));
            list.AddRange(shadeGroup.GetAssignedZones().SelectMany(zone => GetShadeZoneConnections(zone)));
            return list.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetShadeZoneConnections(ShadeZone shadeZone)
        {
            // Every assigned switch leg is cast to ShadeSwitchLeg, so a zone holding any other
            // kind of leg throws.
            return shadeZone.GetAssignedSwitchLegs().SelectMany(swl => GetShadeSwitchLegConnections((ShadeSwitchLeg)swl)).ToList().AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetShadeSwitchLegConnections(ShadeSwitchLeg shadeSwitchLeg)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            // A shade switch leg's only possible connection is the power supply output that feeds
            // the device hosting its controller. Without one, the list is empty.
            if (shadeSwitchLeg.ZonableControllerAssignedTo == null)
            {
                return connections.AsReadOnly();
            }
            DomainDeviceBase parentDevice = (DomainDeviceBase)shadeSwitchLeg.ZonableControllerAssignedTo.BelridorParent;
            if (parentDevice.PowerSupplyOutputAssignedTo != null)
            {
                connections.Add(parentDevice.PowerSupplyOutputAssignedTo);
            }
            return connections.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetSwitchLegGroupConnections(SwitchLegGroup switchLegGroup)
        {
            return switchLegGroup.GetAssociatedSwitchLegs().SelectMany(swl => GetSwitchLegConnections(swl)).ToList().AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetEnclosureConnections(Enclosure enclosure)
        {
            List<ProjectDomainObjectBase> list = new List<ProjectDomainObjectBase>();
            // A legacy panel is reached only through its power panel breaker's link; other
            // enclosures gather the connections of every enclosure device.
            if (enclosure.IsLegacyPanel)
            {
                list.AddRange(GetPowerPanelConnections(enclosure).AsReadOnly());
            }
            else
            {
                list.AddRange(enclosure.GetEnclosureDevices().SelectMany(device => GetEnclosureDeviceConnections(device)).ToList().AsReadOnly());
            }

            return list.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetControlStationConnections(ControlStation controlStation)
        {
            return controlStation.GetControlStationDevices().SelectMany(device => GetControlStationDeviceConnections(device)).ToList().AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetEnclosureDeviceConnections(EnclosureDevice enclosureDevice)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            // A thermostat of this model kind yields an empty list. A missing ModelInfo is treated
            // as not being that thermostat.
            if (enclosureDevice.ModelInfo == null || !enclosureDevice.ModelInfo.IsTwoThirtyVoltsThermostat)
            {
                connections.AddRange(GetDeviceConnections(enclosureDevice));
                // An attached sensor assigned on the parent connection is skipped here.
                if (enclosureDevice.Sensor != null && !enclosureDevice.Sensor.IsAssignedOnParentConnection)
                {
                    connections.AddRange(GetSensorConnections(enclosureDevice.Sensor));
                }
            }
            return connections.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetPowerPanelConnections(Enclosure enclosure)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            // Only the first device of this breaker type is used; if there is no such device or it
            // has no link node, the list stays empty.
            EnclosureDevice powerPanelDevice = enclosure.GetEnclosureDevices().FirstOrDefault(d => d.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.PowerPanelTwoPoleECB231505Breaker);
            if (powerPanelDevice != null && powerPanelDevice.LinkNodeOnControllingProcessor != null)
            {
                connections.Add(powerPanelDevice.LinkNodeOnControllingProcessor.LinkAssignedTo);
            }
            return connections.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetControlStationDeviceConnections(ControlStationDevice controlStationDevice)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            // A device with this thermostat flag set yields an empty list.
            if (!controlStationDevice.IsPalladiomThermostat)
            {
                connections.AddRange(GetDeviceConnections(controlStationDevice));

                // Unlike the enclosure device path, the sensor is added without checking
                // IsAssignedOnParentConnection.
                if (controlStationDevice.Sensor != null)
                {
                    connections.AddRange(GetSensorConnections(controlStationDevice.Sensor));
                }

                if (controlStationDevice is ReceptacleControlStationDevice)
                {
                    // A receptacle device adds the connections of its associated switch leg, not
                    // the switch leg itself.
                    connections.AddRange(GetSwitchLegConnections(((ReceptacleControlStationDevice)controlStationDevice).AssociatedSwitchLeg));
                }
            }
            return connections.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetDeviceConnections(DomainDeviceBase device)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            // When the communications master device is auto-added with the load, zones and switch
            // legs are left out, but sensors, powered devices and the supplying output are still
            // added.
            if (device.CommunicationsMasterDevice == null || !device.CommunicationsMasterDevice.IsAutoAddedWithLoad)
            {
                connections.AddRange(device.GetAssignedZones());
                connections.AddRange(device.GetAssignedSwitchLegs());
            }
            // Sensors assigned on the parent connection are filtered out.
            connections.AddRange(device.GetAssignedSensors().Where(sensor => !sensor.IsAssignedOnParentConnection));
            // Adds every device that draws power from any of this device's own power supply
            // outputs.
            connections.AddRange(device.ObservablePowerSupplyOutputs.SelectMany(pso => pso.GetAssignedPowerDrawnDevices()));
            if (device.PowerSupplyOutputAssignedTo != null)
            {
                // Adds the output that supplies this device, so the link is seen from both the
                // supplying and the powered side.
                connections.Add(device.PowerSupplyOutputAssignedTo);
            }
            return connections.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetSensorGroupConnections(SensorGroup sensorGroup)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            // A sensor group lists its own associations, then the full sensor connections of each
            // child sensor.
            connections.AddRange(GetSensorBaseConnections(sensorGroup));
            connections.AddRange(sensorGroup.GetChildSensors().SelectMany(sensor => GetSensorConnections(sensor)));
            return connections.AsReadOnly();
        }

        private static ReadOnlyCollection<ProjectDomainObjectBase> GetSensorConnections(Sensor sensor)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            connections.AddRange(GetSensorBaseConnections(sensor));
            connections.AddRange(sensor.GetAssignedDeviceSensorAssociation());
            // Adds the daylightables of every gain group in every daylighting region the sensor is
            // assigned to. OfType drops any entry that is not a ProjectDomainObjectBase.
            connections.AddRange(sensor.DaylightingRegionsAssignedTo.SelectMany(dr => dr.ObservableGainGroups.SelectMany(gg => gg.GetAssignedDaylightables())).OfType<ProjectDomainObjectBase>());

            return connections.AsReadOnly();
        }

        private static IEnumerable<ProjectDomainObjectBase> GetSensorBaseConnections(SensorBase sensorBase)
        {
            List<ProjectDomainObjectBase> connections = new List<ProjectDomainObjectBase>();
            // The shade group association objects themselves are added, not the shade groups they
            // refer to.
            connections.AddRange(sensorBase.ObservableAssignedShadeGroupSensorAssociations);
            connections.AddRange(sensorBase.ObservableChildSensorSensorConnectionAssociation.Select(ssca => ssca.AssociatedSensorConnection));
            return connections.AsReadOnly();
        }
    }
}
