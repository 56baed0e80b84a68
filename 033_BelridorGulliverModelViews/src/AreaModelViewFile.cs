/*
 * Answers questions about what an area and its descendants hold, such as zones by control or load
 * type, shade groups, HVAC zones, sensors, DMX channels, processors and assignable zones and
 * switch legs, for binding in the WPF user interface. Most members are computed on each read from
 * the area's model view collections and helper checks, so a result reflects the state at the
 * moment of the read and is never cached. Collections come back as new lists or read-only wrappers
 * each time. The virtual members at the end return fixed defaults and ignore writes, so a derived
 * area model view must override them to hold or compute real shared preset settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Belridor.Services.Core;
using Belridor.Services.Core.LAPFramework;
using System.Windows.Controls;


namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Derive AreaModelView class from AssignableObjectModelViewBase class as component
    /// list is a different data structure
    /// </summary>
    public abstract partial class AreaModelView : AssignableObjectModelViewBase,
                                          IDisposable,
                                          IFirmwareUpgradeSupport,
                                          IParentModelViewType<AreaModelView, Area>,
                                          IParentModelViewType<DomainModelView, Domain>,
                                          IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>,
                                          ISharedSceneParentModelView
    {
        #region Properties
        /// <summary>
        /// Common curated content template id for all descendant dimmed and switches zones
        /// Return null in case of no descendant with curated template id or different curated template id
        /// </summary>
        public int? CuratedContentTemplateId
        {
            get
            {
                // Takes the preset assignment of each descendant dimmed or switched zone, skips
                // zones without one, and keeps the distinct template ids, including null as one
                // value of its own.
                List<int?> commonCuratedTemplateId = DescendantDimmedAndSwitchedZones.Values
                                                        .Select(zone => zone.AssociatedPresetAssignmentModelView)
                                                        .Where(assignment => assignment != null)
                                                        .Select(assignment => assignment.CuratedContentTemplateId)
                                                        .Distinct()
                                                        .ToList();

                // Only a single distinct value is returned. For example, ids {7, 7} give [7] and
                // return 7, while {7, null} or {7, 9} give two entries and return null. No
                // assigned zones give an empty list and also return null, and a list holding only
                // null returns null as well.
                return (commonCuratedTemplateId.Count == 1 ) ? commonCuratedTemplateId[0] : default(int?);
            }
        }

        /// <summary>
        /// Gets DescendantDimmedAndSwitched zones excluding CCO Lighting.
        /// </summary>
        public List<ZoneModelView> DescendantDimmedAndSwitchedZonesExcludingCcoLighting
        {
            get
            {
                // Keeps every zone except those whose load type is CcoLighting. The result is a
                // new list on each read, so changing it does not affect the area.
                return DescendantDimmedAndSwitchedZones.Values
                    .Where(zone => zone.LoadType != LoadType.CcoLighting)
                    .ToList();
            }
        }
        

        /// <summary>
        /// Returns No. of active single set point HvacZones in area. An active HvacZone is a zone mapped to a thermostat and assigned in the preset.
        /// </summary>
        public int DescendantActiveSingleSetPointHvacZoneCount
        {
            get
            {
                // A zone is counted only when it has a preset assignment model view. For example,
                // five single set point zones, two of them assigned in the preset, give 2.
                return DescendantAllSingleSetPointHvacZones.Values.Count(zone => zone.AssociatedPresetAssignmentModelView != null);
            }
        }

        /// <summary>
        /// Gets the number of descendant shade groups activated in the current area.
        /// </summary>
        public int DescendantActivatedShadeGroupsCount
        {
            get
            {
                // When the area has leaf areas, only their activated shade groups are summed and
                // the area's own are not added. Otherwise the area's own count is used.
                int descendantActivatedShadeGroupsCount = 0;

                List<AreaModelView> leafAreaList = ChildLeafAreaModelViewList;
                // A null or empty leaf list falls through to the area's own shade groups, so an
                // area with no child leaves counts itself.
                if (leafAreaList != null && leafAreaList.Count > 0)
                {
                    foreach (AreaModelView area in leafAreaList)
                    {
                        // Each leaf builds its activated list again here. For example, leaves
                        // holding 2 and 3 activated groups give 5.
                        descendantActivatedShadeGroupsCount += area.ActivatedShadeGroups.Count;
                    }
                }
                else
                {
                    descendantActivatedShadeGroupsCount = ActivatedShadeGroups.Count;
                }
                return descendantActivatedShadeGroupsCount;
            }
        }

        /// <summary>
        /// Returns No. of All dual set point HvacZones in area. Includes Heat, Cool and Auto type thermostats.
        /// </summary>
        public int DescendantAllDualSetPointHvacZonesCount
        {
            // Derived by subtraction, so the result depends on single set point zones being
            // counted inside the all-zones total. For example, 10 HVAC zones with 4 single set
            // point zones give 6.
            get { return DescendantAllHvacZones.Count - DescendantAllSingleSetPointHvacZones.Count; }
        }

        /// <summary>
        /// Returns No. of HvacZones in area excluding phantom HVAC zones.
        /// </summary>
        public int DescendantAllHvacZonesExceptPhantomHVACZonesCount
        {
            // OfType drops entries that are not HVACZoneModelView, so those are never counted, and
            // phantom zones are excluded by their object type.
            get { return DescendantAllHvacZones.OfType<HVACZoneModelView>().Count(zone => zone.ObjectType != ObjectType.PhantomHVACZone); }
        }


        /// <summary>
        /// Gets whether the area contains an enclosure and is not of service type RepeaterOnly.
        /// </summary>
        public bool DoesAreaContainsActualEnclosures
        {
            // The rule comes from ContainsActualEnclosures, and the value is evaluated again on
            // every read.
            get { return ContainsActualEnclosures(); }
        }

        /// <summary>
        /// Gets whether the area contains devices for which integration cannot perform Delete and Re-Create for Remove Device service.
        /// </summary>
        public virtual bool DoesAreaContainsDevicesForWhichIntegrationCannotRemove
        {
            // Virtual, so a derived area can replace the check that
            // ContainsDevicesForWhichIntegrationCannotRemove performs here.
            get { return ContainsDevicesForWhichIntegrationCannotRemove(); }
        }

        /// <summary>
        /// Gets whether the area has an enclosure and is of service type Addressable.
        /// </summary>
        public bool HasAddressableDevices
        {
            get { return CheckHasAddressableDevices(); }
        }

        /// <summary>
        /// Gets whether the area has any device with user assignable objects.
        /// </summary>
        public bool HasDevicesWithUserAssignableObjects
        {
            get { return CheckHasDevicesWithUserAssignableObjects(); }
        }

        /// <summary>
        /// Gets whether the area has any dimmed load type zone.
        /// </summary>
        public bool HasDimmedLoad
        {
            // Uses the general zone check, while the chroma properties below use the
            // chroma-specific helper for their control types.
            get { return AreZonesOfControlTypePresent(ControlType.Dimmed); }
        }

        /// <summary>
        /// Gets whether the area has any White Tune Smart Lamp zone.
        /// </summary>
        public bool HasWhiteTuneSmartLampZone
        {
            get { return AreChromaZonesofControlTypePresent(ControlType.WhiteTuneSmartLamp); }
        }

        /// <summary>
        /// Gets whether the area has any Color Smart Lamp load type zone.
        /// </summary>
        public bool HasColorSmartLampZone
        {
            get { return AreChromaZonesofControlTypePresent(ControlType.ColorSmartLamp); }
        }

        /// <summary>
        /// Gets whether the area has any Kelvin Zone 
        /// </summary>
        public bool HasOblaniaZone
        {
            get { return AreChromaZonesofControlTypePresent(ControlType.OblaniaKelvin); }
        }

        /// <summary>
        /// Gets whether the area has any DALI CCT only zone.
        /// </summary>
        public bool HasDaliCCTOnlyZone
        {
            get { return AreChromaZonesofControlTypePresent(ControlType.DALICCTOnly); }
        }

        /// <summary>
        /// Gets whether the area has any lighting device.
        /// </summary>
        public bool HasLightingDevices
        {
            get { return CheckLightingDevices(); }
        }

        /// <summary>
        /// Gets whether the area has any lighting device having contact closure assigned to their devices.
        /// </summary>
        public bool HasLightingDevicesWithContactClosure
        {
            get { return CheckLightingDevicesWithContactClosure(); }
        }

        /// <summary>
        /// Gets whether the area has any lights.
        /// </summary>
        public bool HasLights
        {
            get { return CheckLights(); }
        }

        /// <summary>
        /// Gets whether the area has only DMX and CCO Lighting load types.
        /// </summary>
        public bool HasOnlyDMXAndCCOLightingLoad
        {
            get
            {
                // Starts true, so an area with no zones reports true. The loop exits at the first
                // zone whose load type is neither a DMX load nor a CCO load.
                bool hasOnlyDMXCCOLightingLoad = true;
                foreach (ZoneModelView zone in AllZoneModelViewList)
                {
                    // A zone passes when either helper accepts its load type. For example, a CCO
                    // lighting zone keeps the result true here but makes HasOnlyDMXLightingLoad
                    // false.
                    if (!zone.LoadType.IsDMXLoad() && !zone.LoadType.IsCCOLoadType())
                    {
                        hasOnlyDMXCCOLightingLoad = false;
                        break;
                    }
                }
                return hasOnlyDMXCCOLightingLoad;
            }
        }

        /// <summary>
        /// Gets whether the area has only DMX load types.
        /// </summary>
        public bool HasOnlyDMXLightingLoad
        {
            get
            {
                // Also true for an area with no zones. Only the three DMX load types listed below
                // keep it true.
                bool hasOnlyDMXLightingLoad = true;
                foreach (ZoneModelView zone in AllZoneModelViewList)
                {
                    // Any zone whose load type is not DMXWhiteLight, DMXColorLight or
                    // DMXRgblwLight ends the scan with false.
                    if (zone.LoadType != LoadType.DMXWhiteLight && zone.LoadType != LoadType.DMXColorLight && zone.LoadType != LoadType.DMXRgblwLight)
                    {
                        hasOnlyDMXLightingLoad = false;
                        break;
                    }
                }
                return hasOnlyDMXLightingLoad;
            }
        }

        /// <summary>
        /// Gets whether the area has any dimmable load type zone (dimmed or chroma zone).
        /// </summary>
        public bool HasDimmableLoad
        {
            // True when either check is true. HasChromaZone is evaluated only when no dimmed zone
            // is found.
            get { return HasDimmedLoad || HasChromaZone; }
        }

        /// <summary>
        /// Gets whether the area has any Chroma zone .
        /// </summary>
        public bool HasChromaZone
        {
            // Checks four control types in turn through the general zone helper and stops at the
            // first one present.
            get { return AreZonesOfControlTypePresent(ControlType.OblaniaKelvin) || AreZonesOfControlTypePresent(ControlType.DALICCTOnly) || AreZonesOfControlTypePresent(ControlType.WhiteTuneSmartLamp) || AreZonesOfControlTypePresent(ControlType.ColorSmartLamp); }
        }

        /// <summary>
        /// Gets whether the area has any 3-channel DMX load type zone.
        /// </summary>
        public bool HasDMX3ChannelLoad
        {
            // A 3-channel DMX zone is recognised by the ColorTunable control type across all zones
            // of the area.
            get { return AllZoneModelViewList.Any(zone => zone.ControlType == ControlType.ColorTunable); }
        }

        /// <summary>
        /// Gets whether the area has any Programmable Device.
        /// </summary>
        public bool HasProgrammableDevices
        {
            get { return CheckHasProgrammableDevices(); }
        }

        /// <summary>
        /// Gets whether the area has any security device.
        /// </summary>
        public bool HasSecurityDevices
        {
            get 
            {
                // Only the area's own zone collection is scanned, and the scan returns at the
                // first matching zone. An area with no zones gives false.
                foreach (ZoneModelView zone in ZoneModelViewCollection)
                {
                    ControlType controlType = zone.ControlType;
                    // Six control types, Dimmed, Switched, Unswitched, Relay, RelayMaster and
                    // DoorLatch, count as security loads. Every other type moves on to the next
                    // zone.
                    switch (controlType)
                    {
                        case ControlType.Dimmed:
                        case ControlType.Switched:
                        case ControlType.Unswitched:
                        case ControlType.RELAY:
                        case ControlType.RelayMaster:
                        case ControlType.DoorLatch:
                            return true;
                        default:
                            continue;
                    }
                }
                // Reached only when no zone matched, including when the collection is empty.
                return false;
            }
        }

        /// <summary>
        /// Gets whether the area has any security device assigned ignoring the Zone Status.
        /// </summary>
        public bool HasSecurityDevicesIgnoringZoneLocation
        {
            get
            {
                // Looks at devices rather than zones, so a zone is found through the device's
                // switch leg controllers.
                foreach (DeviceModelViewBase deviceModelViewBase in DeviceModelViewCollection)
                {
                    // A device is considered only when it has control station device info and at
                    // least one switch leg controller with an associated zone. Only the first
                    // controller is examined.
                    if (deviceModelViewBase.ControlStationDeviceInfo != null && deviceModelViewBase.SwitchLegControllerModelViewCollection.Count > 0 &&
                        deviceModelViewBase.SwitchLegControllerModelViewCollection[0].AssociatedZone != null)
                    {
                        ControlType controlType = deviceModelViewBase.SwitchLegControllerModelViewCollection[0].AssociatedZone.ControlType;
                        // The accepted set is narrower than in HasSecurityDevices, because
                        // Unswitched and DoorLatch zones do not count here.
                        switch (controlType)
                        {
                            case ControlType.Dimmed:
                            case ControlType.Switched:
                            case ControlType.RELAY:
                            case ControlType.RelayMaster:
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets whether the area has any shade device.
        /// </summary>
        public bool HasShadeDevices
        {
            // CheckShadeDevices receives false for this property.
            get { return CheckShadeDevices(false); }
        }

        /// <summary>
        /// Gets whether the area has any shade.
        /// </summary>
        public bool HasShades
        {
            get { return CheckShades(); }
        }

        /// <summary>
        /// Gets whether the area has any switched load type zone.
        /// </summary>
        public bool HasSwitchedLoad
        {
            get { return AreZonesOfControlTypePresent(ControlType.Switched); }
        }

        /// <summary>
        /// Gets whether the area has any WhiteTune load type zone.
        /// </summary>
        public bool HasWhiteTuneLoad
        {
            get { return AreZonesOfControlTypePresent(ControlType.WhiteTune); }
        }

        /// <summary>
        /// Gets whether the area has any user assignable object.
        /// </summary>
        public bool HasUserAssignableObjects
        {
            get { return CheckHasUserAssignableObjects(); }
        }

        public bool IsAllDescendantHVACZonesAreCoolOnly
        {
            // Both this and the heat-only property delegate to the same helper, passing the set
            // point value to test for.
            get { return GetVaryingAvailableSetPointValueForHVACZones(AvailableSetPointValueForHVACZones.CoolOnly); }
        }

        public bool IsAllDescendantHVACZonesAreHeatOnly
        {
            get { return GetVaryingAvailableSetPointValueForHVACZones(AvailableSetPointValueForHVACZones.HeatOnly); }
        }

        

        /// <summary>
        /// Gets the row index.
        /// </summary>
        public static IList<int> RowIndexCollection
        {
            get
            {
                // Builds a new list holding 0, 1, 2, 3 and 4 on every read. Callers that change it
                // do not affect later reads.
                return Enumerable.Range(0, 5).ToList();
            }
        }

        /// <summary>
        /// Temperature sensors and Palladiom Thermostat model view collection of the area
        /// </summary>
        public IList<SensorModelView> TemperatureSensorsModelViewCollection
        {
            get
            {
                // Collects from two sources: third-party devices inside enclosures, keeping only
                // ThirdPartyTemperatureSensor sensors, and HWQS Palladiom thermostat devices on
                // control stations, keeping sensors whose type passes IsTemperatureSensor. Union
                // removes a sensor that appears in both.
                return EnclosureModelViewCollection.SelectMany<EnclosureModelView, SensorModelView>
                           (e => e.DeviceModelViewCollection.OfType<ThirdPartyDeviceModelView>()
                                .SelectMany(dv => dv.SensorModelViewCollection
                                                    .Where(sensorModelView => sensorModelView.SensorTypes == SensorTypes.ThirdPartyTemperatureSensor)))
                               .Union(ControlStationModelViewCollection.SelectMany(t=> t.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>()
                                                                                        .Where(device=> device.IsHWQSPalladiomThermostat))
                                                                       .SelectMany<ControlStationDeviceModelView, SensorModelView>(d => d.SensorModelViewCollection
                                                                                     .Where(sensor => sensor.SensorTypes.IsTemperatureSensor())))
                               .ToList();

            }
        }

        public IList<SensorBaseModelView> SensorsAndCSDSensorsModelViewCollection
        {
            get
            {
                // Merges control station device sensors, the area's own sensors that are not
                // sensor groups, and enclosure device sensors. Union drops repeats across these
                // three sources, and ToList gives a list that can be added to below.
                IList<SensorBaseModelView> sensorModelViewList = ControlStationModelViewCollection.SelectMany<ControlStationModelView, SensorModelView>(cs => cs.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().SelectMany(dv => dv.SensorModelViewCollection))
                       .Union(this.SensorModelViewCollection.Where(sensor => !(sensor is SensorGroupModelView))) // remove these filters to pick all sensor model views from area
                                                                                                                 // which will include sensors and sensor groups configured on Switch group devices. Since
                                                                                                                 // logic in PCD Designer doesn't consider switch group devices
                                                                                                                 // LINQ queries below have been changed to replicate the same.
                       .Union(this.DeviceModelViewCollection.OfType<EnclosureDeviceModelView>().SelectMany(ed => ed.SensorModelViewCollection))
                       .ToList();
                // Sensor groups are added after the union, so these additions are not checked for
                // duplicates.
                foreach (SensorGroupModelView sensorGroup in this.SensorModelViewCollection.Where(x => x is SensorGroupModelView))
                {
                    // A group whose sensors all sit on one device is added as a single entry.
                    // Otherwise its child sensors are added one by one.
                    if (sensorGroup.SensorGroup.AllSensorsAssignedOnSameDevice)
                    {
                        sensorModelViewList.Add(sensorGroup);
                    }
                    else
                    {
                        // Daylight sensors that do not take part in daylighting are left out when
                        // a group is split into its children.
                        foreach (var sensor in sensorGroup.ChildSensors.Where(x=>!x.IsDaylightSensorNotParticipatingInDaylighting))
                        {
                            sensorModelViewList.Add(sensor);
                        }
                    }
                }
                return sensorModelViewList;
            }
        }

        public IEnumerable<SensorModelView> FilteredSensorsAndCSDSensorsModelViewCollection
        {
            get
            {
                // OfType keeps only SensorModelView entries. The filter then removes in-fixture
                // sensors, occupancy sensors marked as not taking part in area occupancy, and QS
                // infrared eye sensors.
                IEnumerable<SensorModelView> sensorModelViewList = this.SensorsAndCSDSensorsModelViewCollection.OfType<SensorModelView>().Where(sensorModelView => // removing in fixture sensor qs sensor
                {
                    // A missing or non-occupancy Sensor yields null, which ?? turns into false, so
                    // such a sensor is not excluded by this test.
                    return !sensorModelView.IsInFixtureSensor && !((sensorModelView.Sensor as OccupancySensor)?.DoesnotParticipateInAreaOccupancy ?? false) &&
                           !sensorModelView.IsQSInfraredEyeSensor &&
                           (sensorModelView.IsPrimarySensor || sensorModelView.SensorTypes != SensorTypes.POEDawnDuskSensor || sensorModelView.IsSensorConnectionAssigned);
                });

                // The Palladiom thermostat filter and the sensor type filter run after the basic
                // filter, and in that order.
                sensorModelViewList = this.FilterPalladiomThermostat(sensorModelViewList);
                sensorModelViewList = SensorModelView.FilterOutSensorsTypes(sensorModelViewList);
               
                // Materialised so that the lazy filter chain runs once, here, rather than on each
                // enumeration by the caller.
                return sensorModelViewList.ToList();
            }
        }

        /// <summary>
        /// Gets the total number of children in the that can be assigned (OnSite) project view.
        /// This includes ModelViews like areas and Device Groups.
        /// It does not include ModelViews like Programming Models, Device Models, etc.
        /// The count is further restricted to ModelViews that can be assigned.
        /// No for loop or nested logic is implemented here on purpose.
        /// Since this property is referenced in multiple place, do not change the property implementation.
        /// </summary>
        public int TotalChildrenCount
        {
            get
            {
                // A null child collection adds nothing. For example, 3 child areas and 2 device
                // groups give 5.
                int count = 0;

                // Categories do not count towards Areas total children count
                if (AreaModelViewCollection != null)
                {
                    count += AreaModelViewCollection.Count;
                }

                if (DeviceGroupModelViewCollection != null)
                {
                    count += DeviceGroupModelViewCollection.Count;
                }

                return count;
            }
        }

        public ReadOnlyCollection<ShadeGroupModelView> ActivatedShadeGroups
        {
            get
            {
                // A new list is built on each read, so the returned collection is a snapshot of
                // groups activated at that moment.
                var activatedShadeGroups = new List<ShadeGroupModelView>();

                activatedShadeGroups.Clear();

                // Only shade groups whose IsActivated is true are kept, in their collection order.
                activatedShadeGroups.AddRange(ShadeGroupModelViewCollection.Where(shadeGroupMV => shadeGroupMV.IsActivated));

                // The read-only wrapper stops callers from adding to or removing from the
                // snapshot.
                return new ReadOnlyCollection<ShadeGroupModelView>(activatedShadeGroups);
            }
        }
        /// <summary>
        /// Gets the collection of activated zones for the area in it's datagrid UI
        /// </summary>
        public ReadOnlyCollection<ZoneModelView> ActivatedZones
        {
            get
            {
                List<ZoneModelView> activatedZones = new List<ZoneModelView>();
                // Reads ZonesCollection, not ZoneModelViewCollection, and keeps only activated
                // zones in collection order.
                activatedZones.AddRange(ZonesCollection.Where(zoneMV => zoneMV.IsActivated));

                return new ReadOnlyCollection<ZoneModelView>(activatedZones);
            }
        }

        /// <summary>
        /// Composite collection of zones and shade groups for use in system components datagrid UI
        /// </summary>
        public CompositeCollection ActivatedZonesAndShadeGroups
        {
            get
            {
                // Zones are added before shade groups, so the grid shows zone rows first. Each
                // ActivatedZones and ActivatedShadeGroups read builds its own new snapshot.
                CompositeCollection collectionToShow = new CompositeCollection();
                collectionToShow.Clear();
                var zoneCollectionView = new CollectionView(ActivatedZones);
                var collection1 = new CollectionContainer { Collection = zoneCollectionView };
                
                // Creating a CompositeCollection for display in system components datagrid. Both types of collections
                // because types of both collections are different but common properties are linked in datagid UI
                collectionToShow.Add(collection1);

                var shadeGroupCollectionView = new CollectionView(ActivatedShadeGroups);
                var collection2 = new CollectionContainer { Collection = shadeGroupCollectionView };
                collectionToShow.Add(collection2);

                return collectionToShow;
            }
        }

        /// <summary>
        /// Gets the assignedprocessor
        /// </summary>
        public ProcessorModelView AssignedProcessorModelView
        {
            get
            {
                // An area with no assigned processor yields null without querying the cache.
                if (Area.ProcessorAssignedTo != null)
                {
                    // The model view is taken from ModelViewCache for the assigned processor
                    // domain object.
                    return ModelViewCache.GetModelView<ProcessorModelView>(Area.ProcessorAssignedTo);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the zones collection which can be assigned to any keypad.
        /// </summary>
        public ReadOnlyCollection<ZoneModelView> AssignableZonesCollection
        {
            get
            {
                // Starts with the area's own zones and then appends the device zones of every load
                // control station device on the area's control stations, so the area's own zones
                // come first.
                List<ZoneModelView> assignableZonesCollection = new List<ZoneModelView>(ZoneModelViewCollection);
                // Only devices that are LoadControlStationDeviceModelView contribute, and the cast
                // is safe because of the type test just before it.
                assignableZonesCollection.AddRange(ControlStationModelViewCollection.SelectMany(cs => cs.DeviceModelViewCollection.Where(csd => csd is LoadControlStationDeviceModelView)
                                                                                .SelectMany(csd => ((LoadControlStationDeviceModelView)csd).DeviceZoneModelViewCollection)));
                return assignableZonesCollection.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the switch legs collection which can be assigned to any keypad.
        /// </summary>
        public ReadOnlyCollection<SwitchLegModelView> AssignableSwitchLegCollection
        {
            get
            {
                // Built the same way as the zone collection, with the area's switch legs first and
                // then the device switch legs of load control station devices.
                List<SwitchLegModelView> switchLegsCollection = new List<SwitchLegModelView>(SwitchLegModelViewCollection);
                switchLegsCollection.AddRange(ControlStationModelViewCollection.SelectMany(cs => cs.DeviceModelViewCollection.Where(csd => csd is LoadControlStationDeviceModelView)
                                                                                .SelectMany(csd => ((LoadControlStationDeviceModelView)csd).DeviceSwitchLegModelViewCollection)));
                return switchLegsCollection.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets whether the area contains any activated processor.
        /// </summary>
        public bool ContainsAnyActivatedProcessor
        {
            get
            {
                // Searches the leaf areas returned by GetAllLeafAreas(true) and stops at the first
                // enclosure processor that is activated. No leaves, or no processors, give false.
                return GetAllLeafAreas(true).Any(area => area.EnclosureModelViewCollection.Any(enclosure => enclosure.ProcessorModelViewCollection.Any(processor => processor.IsActivated)));
            }
        }

        /// <summary>
        /// Gets whether the calibration has failed for this area
        /// </summary>
        public virtual int DescendantDaylightingRegionNotCalibratedCount
        {
            // The base always reports zero, and derived areas override it to supply a count.
            get { return 0; }
        }

        public virtual bool HasAnyProgrammableDevicesExceptUnprogrammedDimmers
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the area has any Venetian shade device load.
        /// </summary>
        public virtual bool HasVenetianShades
        {
            get { return false;}
        }

        public virtual bool HasCustomizedLoads
        {
            get { return false; }
        }

        public virtual bool HasSensorProgrammableForSensorMode
        {
            get { return false; }
        }

        /// <summary>
        /// Returns count of the total assignable objects in the area which are as per DimmerplateStandaloneInfo.
        /// </summary>
        public int DescendantLinkAssignableObjectCount
        {
            // The total is the sum of the QS, power panel and standalone assignable counts, for
            // example 4 + 2 + 1 = 7.
            get { return DescendantLinkAssignableQSObjectCount + DescendantLinkAssignablePowerPanelObjectCount + DescendantLinkAssignableStandaloneDeviceCount; }
        }

        /// <summary>
        /// Returns count of the assigned objects in the area which are as per DimmerplateStandaloneInfo.
        /// </summary>
        public int DescendantLinkAssignedObjectCount
        {
            // Summed in the same way as the assignable count, so the two values can be compared
            // part for part.
            get { return DescendantLinkAssignedQSObjectCount + DescendantLinkAssignedPowerPanelObjectCount + DescendantLinkAssignedStandaloneDeviceCount; }
        }

        public ObservableCollection<ChannelInfoModel> DescendentDMXChannelInfos
        {
            get
            {             
                // Each read replaces the channelInfosToDisplay field with a new collection and
                // fills it again. A collection obtained from an earlier read keeps its old
                // contents and gets no new entries.
                this.channelInfosToDisplay = new ObservableCollection<ChannelInfoModel>();
                foreach (SwitchLegModelView switchLeg in this.SwitchLegModelViewCollection)
                {  
                    // Only switch legs whose assigned controller is a
                    // ChannelSwitchLegControllerModelView are listed. Legs with any other
                    // controller, or none, are skipped.
                    if (switchLeg.SwitchLegControllerAssignedTo is ChannelSwitchLegControllerModelView channelSwitchLeg)
                    {
                        // One entry is added for each channel that has a value, in the order A, B,
                        // then C. For example, A = 5, no B and C = 7 give two entries, 5 and 7,
                        // for the same zone and output device.
                        if (channelSwitchLeg.AChannel.HasValue)
                        {
                            AddChannelToList(channelInfosToDisplay, switchLeg, channelSwitchLeg.AChannel,channelSwitchLeg.ParentModelView);
                        }
                        if (channelSwitchLeg.BChannel.HasValue)
                        {
                            AddChannelToList(channelInfosToDisplay, switchLeg, channelSwitchLeg.BChannel, channelSwitchLeg.ParentModelView);
                        }
                        if (channelSwitchLeg.CChannel.HasValue)
                        {
                            AddChannelToList(channelInfosToDisplay, switchLeg, channelSwitchLeg.CChannel, channelSwitchLeg.ParentModelView);
                        }
                    }
                    
                }
                return channelInfosToDisplay;
            }
        }

        /// <summary>
        /// Adds Channel to the list
        /// </summary>
        private static void AddChannelToList(ObservableCollection<ChannelInfoModel> infosToreturn, SwitchLegModelView switchleg, ushort? channel, DomainObjectModelViewBase dmxOutputDeviceAssigned)
        {
            // Builds one row tying the switch leg's associated zone, the channel number and the
            // DMX output device together.
            ChannelInfoModel channelInfo = new ChannelInfoModel();
            channelInfo.AssignedZone = switchleg.AssociatedZone;
            // The cast from ushort? to ushort is reached only with a value, because each caller
            // first tests HasValue.
            channelInfo.ChannelNumber = (ushort)channel;         
            channelInfo.AssignedDMXOutputDevice = dmxOutputDeviceAssigned;
            
            infosToreturn.Add(channelInfo);
        }

        #endregion

        #region Virtual Properties
        /// <summary>
        /// Gets or set whether umnvariate checkbox is checked for any ancestor.
        /// </summary>
        public virtual bool IsVaryingAdjustSetPoints
        {
            // The base getter always returns false and the base setter discards the value. Derived
            // areas override both to give the property meaning.
            get
            {
                return false;
            }
            set
            {
            }
        }
        /// <summary>
        /// Gets or sets whether device from area is checked for BOM generation.
        /// </summary>
        public virtual bool IsCheckedForBOM
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public virtual bool IsDescendantAssignableObjectExist
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether firmware upgrade is requested on a device in this include time slider monitoring.
        /// This can be null to indicate that the device may support firmware upgrade depending on which device is associated with the Include.
        /// </summary>
        public virtual bool? IsFirmwareUpgradeRequested
        {
            // The type allows null, but the base implementation always returns false and ignores
            // writes.
            get
            {
                // The base never returns null, so the undetermined state exists only where a
                // derived area overrides this.
                return false;
            }
            set
            {
            }
        }

        public virtual bool? IsDeviceFirmwareUpgradeRequested
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        
        /// <summary>
        /// Gets or sets whether IntegrationId is assigned on a object in this include time slider monitoring.
        /// This can be null to indicate IntegrationId may be assigned depending on which area is associated with the Include.
        /// </summary>
        public virtual bool? IsIntegrationIdExists
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        
        public virtual bool IsMarkedForDeleted
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether color level shared value is different
        /// </summary>
        public virtual bool IsVaryingColorLevelValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set whether range of cool set point variable is more than 0.
        /// </summary>
        public virtual bool IsVaryingCoolSetPointValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets whether delay shared value is different
        /// </summary>
        public virtual bool IsVaryingDelayValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets whether fade is different
        /// </summary>
        public virtual bool IsVaryingFadeValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set whether is greenoffset variable is having varying value.
        /// </summary>
        public virtual bool IsVaryingGreenOffsetValue
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or set whether range of heat set point variable is more than 0.
        /// </summary>
        public virtual bool IsVaryingHeatSetPointValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set whether is hvac schedule state variable is having varying value.
        /// </summary>
        public virtual bool IsVaryingHvacScheduleStateValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set whether is hyperion mode variable is having varying value.
        /// </summary>
        public virtual bool IsVaryingHyperionModeValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set whether is hyperion state variable is having varying value.
        /// </summary>
        public virtual bool IsVaryingHyperionStateValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set whether level is different
        /// </summary>
        public virtual bool IsVaryingLevelValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets whether color level shared value is different
        /// </summary>
        public virtual bool IsVaryingColorTempLevelValue
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or set whether Motor Direction is different
        /// </summary>
        public virtual bool IsVaryingMotorDirectionValue
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or set whether Locked level is different
        /// </summary>
        public virtual bool IsVaryingLockedLevelValue
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or set whether occupancy state variable is having varying value.
        /// </summary>
        public virtual bool IsVaryingOccupancyState
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or set whether occupied level variable is having varying value.
        /// </summary>
        public virtual bool IsVaryingOccupiedLevel
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or set whether NLOState variable is having varying value.
        /// </summary>
        public virtual bool IsVaryingNLOState
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether range of restore level is more than 0.
        /// </summary>
        public virtual bool IsVaryingRestoreLevelForSwitchedLoads
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets whether restore level is different
        /// </summary>
        public virtual bool IsVaryingRestoreLevelValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets whether operation to be performed
        /// </summary>
        public virtual bool IsVaryingRowIndex
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether switched level shared value is different
        /// </summary>
        public virtual bool IsVaryingSwitchedLevelValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets whether trim is different
        /// </summary>
        public virtual bool IsVaryingTrimValue
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set whether unoccupied level variable is having varying value.
        /// </summary>
        public virtual bool IsVaryingUnoccupiedLevel
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets delay value
        /// </summary>
        public virtual int? DelayValue
        {
            // Delay and fade default to 0 in the base, while the set point and parameter values
            // below default to null. Writes to any of them are ignored unless a derived area
            // overrides them.
            get
            {
                return 0;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets fade value
        /// </summary>
        public virtual int? FadeValue
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets green offset value
        /// </summary>
        public virtual ParameterValueDisplayObject GreenOffsetValue
        {
            // The base supplies no display object. Bindings therefore receive null until a derived
            // area provides one.
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set negative delta value
        /// </summary>
        public virtual int? NegativeDeltaValue
        {
            // Null in the base, which is distinct from a delta of zero.
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or set heat set point value
        /// </summary>
        public virtual int? HeatSetPointValue
        {
            // The base reports no heat set point, and assignments to it are discarded.
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set hvac schedule state value
        /// </summary>
        public virtual ParameterValueDisplayObject HvacScheduleStateValue
        {
            // The hyperion mode and state values below follow the same pattern: they are null and
            // read-only in effect unless overridden.
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set hyperion mode value
        /// </summary>
        public virtual ParameterValueDisplayObject HyperionModeValue
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or set hyperion state value
        /// </summary>
        public virtual ParameterValueDisplayObject HyperionStateValue
        {
            get
            {
                return null;
            }
            set
            {

            }
        }
        #endregion
    }
}
