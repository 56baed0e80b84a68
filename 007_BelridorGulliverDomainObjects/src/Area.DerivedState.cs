/*
 * Keeps an area's derived state in step with what it holds. Shade legs raise or lower per-floor
 * counters, which live on the shade fixture when it is user defined and on the project otherwise.
 * A shade enclosure's first device is placed on the first unused output of a candidate power
 * supply that passes the link checks. Thermostat control station devices get a third-party HVAC
 * device, zone, link node and temperature sensor added, rewired or deleted with them.
 * PopulateAreaItems builds the validation result once and subscribes the collection handlers,
 * which map added or removed loads, sensors, lamps, doors, emitters, enclosures and stations to
 * the area item types to revalidate.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using InfoObjects.ModelInfo;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.Utilities;

    /// <summary>
    /// <para>Area represents an area of a lighting system, which is controled through belridor lighting control devices.
    /// An area may have associations with other areas, switchlegs and device links, daylight sensors.</para>
    /// </summary>
    /// <b>Design Pattern</b>: Domain Object
    /// <b>Design Principle</b>: Information A place to hold lighting circuits (switch legs), lighting controls (device links), 
    /// and associations with other objects.
    /// <b>Design Non-functional Requirements</b>: N/A
    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        /// <summary>
        /// Updates the count of shades on the given floor for each shade switchleg of the area,
        /// incrementing it when the area is added to the floor and decrementing it when removed.
        /// </summary>
        /// <param name="graphicalSheet">The reference of the graphical sheet.</param>
        /// <param name="leafArea">The reference of the area.</param>
        /// <param name="remove">The flag to determine if shades has been added or removed.</param>
        private void UpdateShadesCount(GraphicalSheet graphicalSheet, Area leafArea, bool remove = false)
        {
            // Only ShadeSwitchLeg entries are counted; other switch legs in the leaf area are
            // skipped. Each shade leg moves a count by exactly one, keyed by the floor sheet's Id.
            foreach (ShadeSwitchLeg shadeSwitchleg in leafArea.ObservableSwitchLegs.OfType<ShadeSwitchLeg>())
            {
                // The first assigned fixture stands for the shade, so each shade leg is expected
                // to hold at least one fixture, and the cast expects it to be a ShadeFixture.
                var shade = (ShadeFixture)shadeSwitchleg.AssignedFixture[0];
                uint shadeSwitchLegCountOnFloors;
                // User defined shades keep their own count per sheet in
                // ShadeSwitchLegCountOnFloors; all other shades share the project's
                // UndefinedShadeCountOnFloors. Example: adding an area with two legs of the same
                // user defined shade to a sheet whose count is 3 leaves that shade's count at 5.
                if (shade.IsUserDefined)
                {
                    if (remove)
                    {
                        // The count is read and written through the same sheet Id key, so an entry
                        // for this sheet is expected to exist already.
                        shadeSwitchLegCountOnFloors = shade.ShadeSwitchLegCountOnFloors[graphicalSheet.Id] - 1;
                        shade.ShadeSwitchLegCountOnFloors[graphicalSheet.Id] = shadeSwitchLegCountOnFloors;
                    }
                    else
                    {
                        shadeSwitchLegCountOnFloors = shade.ShadeSwitchLegCountOnFloors[graphicalSheet.Id] + 1;
                        shade.ShadeSwitchLegCountOnFloors[graphicalSheet.Id] = shadeSwitchLegCountOnFloors;
                    }
                }
                else
                {                   
                    // The shared counter for shades that are not user defined lives on the
                    // project, fetched again for each such leg.
                    var project = Project.Fetch();
                    if (remove)
                    {
                        shadeSwitchLegCountOnFloors = project.UndefinedShadeCountOnFloors[graphicalSheet.Id] - 1;
                        project.UndefinedShadeCountOnFloors[graphicalSheet.Id] = shadeSwitchLegCountOnFloors;
                    }
                    else
                    {
                        shadeSwitchLegCountOnFloors = project.UndefinedShadeCountOnFloors[graphicalSheet.Id] + 1;
                        project.UndefinedShadeCountOnFloors[graphicalSheet.Id] = shadeSwitchLegCountOnFloors;
                    }
                }
            }            
        }

        /// <summary>
        /// Filters the enclosure devices based on the given enclosure device type.
        /// </summary>
        /// <param name="enclosureDeviceType">Type of the enclosure device.</param>
        private List<EnclosureDevice> FilterEnclosureDevices(EnclosureDeviceType enclosureDeviceType)
        {
            // Gathers matching devices across every child enclosure, in ChildEnclosures order. An
            // area with no enclosures, or none with a matching device type, gives an empty list.
            List<EnclosureDevice> result = new List<EnclosureDevice>();
            foreach (var enclosure in ChildEnclosures)
            {
                result.AddRange(enclosure.ObservableEnclosureDevices.Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == enclosureDeviceType));
            }

            return result;
        }

        /// <summary>
        /// Unlike the device type overload, this picks whole enclosures by their enclosure type and
        /// takes every device they hold, with no test on the devices themselves.
        /// </summary>
        private List<EnclosureDevice> FilterEnclosureDevices(EnclosureType enclosureType)
        {
            return ChildEnclosures
                .Where(enclosure => enclosure.ModelInfo.EnclosureInfo.EnclosureType == enclosureType)
                .SelectMany(enclosure => enclosure.ObservableEnclosureDevices)
                .ToList();
        }

        /// <summary>
        /// Checks whether power availability of power suppliesis, assigns shade to the power supply and returns true.
        /// Returns false, if shade can't be assigned to any power supply
        /// </summary>
        /// <param name="shadeEnclosure">The shade enclosure.</param>
        /// <param name="powerSupplies">The power supplies.</param>
        private bool CheckAndAssignShadeToPowerSupply(Enclosure shadeEnclosure, IEnumerable<EnclosureDevice> powerSupplies)
        {
            // First-fit search: supplies are tried in the order given and their outputs in order,
            // and the first output that passes the tests takes the shade.
            bool isShadeAssigned = false;

            foreach (EnclosureDevice powerSupply in powerSupplies)
            {
                // The supply's TLink is looked up before its outputs are scanned, so the link node
                // order can be rearranged right after an assignment. It is null when the supply
                // has no TLink node.
                TLink tLink = GetTLinkAssignedTo(powerSupply);

                foreach (PowerSupplyOutput powerSupplyOutput in powerSupply.GetChildPowerSupplyOutput())
                {
                    // The link from the output's parent device to its communications master. It is
                    // null when that device is not on a link.
                    Link parentLink = ((DomainDeviceBase)powerSupplyOutput.BelridorParent).LinkToCommunicationsMasterDevice;

                    // An output fits only while it draws nothing (TotalUsedPowerSupply == 0). If
                    // the parent is on a link, that link must also have a free address for the
                    // supply's link node. If GetFirstFreeAddress returns uint.MaxValue, the
                    // shade's first device must already be on that same link. Without a link, an
                    // unused output is enough.
                    if ((parentLink != null
                        && ((parentLink.GetFirstFreeAddress(powerSupply.LinkNodeToCommunicationsMasterDevice) != uint.MaxValue) || (parentLink.GetFirstFreeAddress(powerSupply.LinkNodeToCommunicationsMasterDevice) == uint.MaxValue && shadeEnclosure.ObservableEnclosureDevices[0].LinkToCommunicationsMasterDevice == parentLink))
                        && powerSupplyOutput.TotalUsedPowerSupply == 0)
                        || (parentLink == null && powerSupplyOutput.TotalUsedPowerSupply == 0))
                    {
                        // Only the first device of the shade enclosure is assigned, so the
                        // enclosure is expected to hold at least one device.
                        powerSupplyOutput.AssignPowerDrawnDevice(shadeEnclosure.ObservableEnclosureDevices[0]);

                        // Skipped when the supply has no TLink; the assignment above stands either
                        // way.
                        tLink?.ManageLinkNodeOrderAfterShadeAutoAssignment(shadeEnclosure.ObservableEnclosureDevices[0]);

                        isShadeAssigned = true;
                        break;
                    }
                }

                // The break above only leaves the output loop; this check also ends the supply
                // loop, so a shade is assigned to one output at most.
                if (isShadeAssigned)
                {
                    break;
                }
            }

            // False when no supplies were given or no output passed the tests; in that case
            // nothing was assigned.
            return isShadeAssigned;
        }

        /// <summary>
        /// Gets the T link assigned to.
        /// </summary>
        /// <param name="powerSupplyDevice">The power supply device.</param>
        private TLink GetTLinkAssignedTo(DomainDeviceBase powerSupplyDevice)
        {
            TLink tLink = null;

            // Looks up the link node that ties the supply device to a TLink, if any.
            TLinkNode tLinkNode = TLinkNode.GetTLinkNodeOfDevice(powerSupplyDevice, null);

            if (tLinkNode is not null)
            {
                // The as cast gives null when the node's parent is not a TLink, so callers get
                // null both for no node and for another parent type.
                tLink = tLinkNode.BelridorParent as TLink;
            }

            return tLink;
        }

        /// <summary>
        /// Determines whether shades can be assigned to power supply.
        /// </summary>
        /// <param name="shadeEnclosure">The shade enclosure.</param>
        /// <param name="enclosureType">Type of the enclosure.</param>
        private bool CanAssignShadesToPowerSupply(Enclosure shadeEnclosure, EnclosureType enclosureType)
        {
            // Pre-filter: a device becomes a candidate if at least one of its outputs is unused.
            // The break adds each device once even when several outputs are free. The link tests
            // are left to CheckAndAssignShadeToPowerSupply, which assigns as a side effect.
            Collection<EnclosureDevice> availablePowerSupplies = new Collection<EnclosureDevice>();
            foreach (EnclosureDevice enclosureDevice in FilterEnclosureDevices(enclosureType))
            {
                foreach (PowerSupplyOutput powerSupplyOutput in enclosureDevice.GetChildPowerSupplyOutput())
                {
                    if (powerSupplyOutput.TotalUsedPowerSupply == 0)
                    {
                        availablePowerSupplies.Add(enclosureDevice);
                        break;
                    }
                }
            }

            return CheckAndAssignShadeToPowerSupply(shadeEnclosure, availablePowerSupplies);
        }

        /// <summary>
        /// Determines whether shades can be assigned to power supply .
        /// </summary>
        /// <param name="shadeEnclosure">The shade enclosure.</param>
        /// <param name="enclosureDeviceType">Type of the enclosure device</param>  
        private bool CanAssignShadesToPowerSupply(Enclosure shadeEnclosure, EnclosureDeviceType enclosureDeviceType)
        {
            // Same pre-filter as the enclosure type overload, but candidates are picked per device
            // type through the other FilterEnclosureDevices.
            Collection<EnclosureDevice> availablePowerSupplies = new Collection<EnclosureDevice>();
            foreach (EnclosureDevice enclosureDevice in FilterEnclosureDevices(enclosureDeviceType))
            {
                foreach (PowerSupplyOutput powerSupplyOutput in enclosureDevice.GetChildPowerSupplyOutput())
                {
                    if (powerSupplyOutput.TotalUsedPowerSupply == 0)
                    {
                        availablePowerSupplies.Add(enclosureDevice);
                        break;
                    }
                }
            }

            return CheckAndAssignShadeToPowerSupply(shadeEnclosure, availablePowerSupplies);
        }

        /// <summary>
        /// Creates the HVAC enclosure from the thermostat's optional HVAC model info, then sets the
        /// zone, the link and the thermostat's zone UI, in that order. The zone must be set first
        /// because the zone UI step reads it back through GetAssignedZones().First().
        /// </summary>
        internal void AddAndAssignHVACDeviceAndZoneOnDeviceInternal(ControlStationDevice palladiomThermostatDevice, Zone phantomHVACZone)
        {
            ModelInfo hvacDeviceModelInfo = palladiomThermostatDevice.ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.HVACDevice);
            var newHvacEnclosure = AddNewEnclosure(hvacDeviceModelInfo,true);
            // The first device of the new enclosure is expected to be a ThirdPartyDevice; every
            // later step uses it.
            var hvacDevice = newHvacEnclosure.GetEnclosureDevices()[0] as ThirdPartyDevice;
            // With no zone given, the device gets one of its own through
            // AssignPhantomHVACZoneOnDevice(false); otherwise the given zone is attached to the
            // device.
            if (phantomHVACZone == null)
            {
                hvacDevice.AssignPhantomHVACZoneOnDevice(false);
            }
            else
            {
                hvacDevice.AssignPhantomHVACZone(phantomHVACZone);
            }
 
            // Assign Control Station Device to HVAC device
            LinkNode thermostatLinkNode = palladiomThermostatDevice.ChildLinkNodes.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType == LinkType.LumiverLowVoltageLink);

            // The thermostat's owning low voltage link node leads to its link. The HVAC device's
            // first link node is added there and the link rearranged.
            LinkNode hvacDeviceLinkNode = hvacDevice.ChildLinkNodes[0];
            thermostatLinkNode.LinkAssignedTo.AssignLinkNodeAndReArrange(hvacDeviceLinkNode);

            // Assign hvacDevice's zone to thermostat's Zone controlUI
            var assignHvacDeviceZone = hvacDevice.GetAssignedZones().First();
            // The first zone control UI is reassigned only when it points elsewhere, so an already
            // matching UI is left untouched.
            ZoneControlUI zoneControlUI = palladiomThermostatDevice.ChildZoneControlUIs[0];
            if (zoneControlUI.AssignedZone != assignHvacDeviceZone)
            {
                zoneControlUI.AssignZone(assignHvacDeviceZone);
            }
        }

        internal void AddAndAssignAirTemperatureSensorForPalladiomThermostat(ControlStationDevice palladiomThermostatDevice)
        {
            // Finds the HVAC device through the thermostat's low voltage link: the first
            // ThirdPartyDevice on that link. The device must therefore already have been linked,
            // as the add methods here do.
            var hvacDevice = palladiomThermostatDevice.ObservableLinkNodes.FirstOrDefault(linknode => linknode.LinkType == LinkType.LumiverLowVoltageLink).LinkAssignedTo.DevicesOnLink.FirstOrDefault(device => device is ThirdPartyDevice) as ThirdPartyDevice;
            // The sensor model comes from the HVAC device's BackofficeDevice option, not from the
            // thermostat's model.
            var modelinfo = hvacDevice.ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.BackofficeDevice);

            //Add Temperature Sensor and assign it to HVAC device
            Sensor hvacSensor = AddNewSensor(modelinfo);

            //assign the sensor connection of HVAC device to the temperature sensor
            hvacDevice.ObservableSensorConnections[0].AssignSensor(hvacSensor);        
        }

        internal void RemoveHVACDeviceAndAssignBACnetIDToPalladiomThermostat(ControlStationDevice palladiomThermostatDevice)
        {
            // Same lookup as in AddAndAssignAirTemperatureSensorForPalladiomThermostat: the first
            // ThirdPartyDevice on the thermostat's low voltage link.
            var hvacDevice = palladiomThermostatDevice.ObservableLinkNodes.FirstOrDefault(linknode => linknode.LinkType == LinkType.LumiverLowVoltageLink).LinkAssignedTo.DevicesOnLink.FirstOrDefault(device => device is ThirdPartyDevice) as ThirdPartyDevice;
            
            // The parent enclosure is captured up front, because deleting it is what removes the
            // HVAC device.
            Enclosure hvacInstance = hvacDevice.BelridorParent as Enclosure;
            //delete hvac sensor
            hvacDevice.ObservableSensorConnections.First().ObservableAssignedSensors.ForEach(s =>
            {
                // Sensors on the device's first sensor connection are deleted before the
                // enclosure, so none remains once its HVAC device is gone.
                s.Delete();
            });
            //delete hvac Device
            hvacInstance.Delete();
        }

        internal void AddHVACDeviceAndUnassignBACnetIDFromPalladiomThermostat(ControlStationDevice palladiomThermostatDevice)
        {         
            // Get System Add Available Model Info for HVAC Device 
            ModelInfo hvacDeviceModelInfo = palladiomThermostatDevice.ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.HVACDevice);
            // A new HVAC enclosure is created from the thermostat's HVAC option, and its first
            // device is taken as the ThirdPartyDevice.
            var hvacDevice = AddNewEnclosure(hvacDeviceModelInfo, true).GetEnclosureDevices().First() as ThirdPartyDevice;
            var zoneControlUi = palladiomThermostatDevice.ChildZoneControlUIs.First();
            // The direct cast expects the zone on the thermostat's first zone UI to be a
            // PhantomHVACZone or null.
            var phantomHVACZone = (PhantomHVACZone)zoneControlUi.AssignedZone;

            // Passes true when the thermostat already has a zone, false when it has none.
            hvacDevice.AssignPhantomHVACZoneOnDevice(phantomHVACZone != null);
           
            // The device's first switch leg controller gets the first switch leg assigned to the
            // zone. This step reads the zone, so it is skipped when no zone is present.
            if (phantomHVACZone != null)
            {
                hvacDevice.ObservableSwitchLegControllers.First().AssignSwitchLeg(phantomHVACZone.GetAssignedSwitchLegs().First());
            }

            // Assign Control Station Device to HVAC device
            LinkNode thermostatLinkNode = palladiomThermostatDevice.ChildLinkNodes.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType == LinkType.LumiverLowVoltageLink);
            // Same link step as in AddAndAssignHVACDeviceAndZoneOnDeviceInternal: the HVAC
            // device's first link node joins the thermostat's owning low voltage link.
            thermostatLinkNode.LinkAssignedTo.AssignLinkNodeAndReArrange(hvacDevice.ChildLinkNodes.First());
        }

        /// <summary>
        /// Gets the processor systems within this area.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ProcessorSystem> ObservableProcessorSystems
        {
            get
            {
                // Returns the observable contents of ChildProcessorSystems rather than a copy
                // built here.
                return ChildProcessorSystems.GetObservableContents();
            }
        }

        /// <summary>
        /// An area directly below the domain or a processor system can't be deleted externally.
        /// </summary>
        public override bool CanBeDeletedExternally()
        {
            if (BelridorParent is Domain || BelridorParent is ProcessorSystem)
            {
                return false;
            }

            return true;
        }

        public ReadOnlyCollection<SpaceTypeAreaAssociation> GetAssignedSpaceTypeAreaAssociations()
        {
            // The plain read-only form; ObservableAssignedSpaceTypeAreaAssociations below returns
            // the observable contents of the same collection.
            return SpaceTypeAreaAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<SpaceTypeAreaAssociation> ObservableAssignedSpaceTypeAreaAssociations
        {
            get
            {
                return SpaceTypeAreaAssociations.GetObservableContents();
            }
        }

        /// <summary>
        /// Creates the area validation result, validates the single child area items and
        /// starts watching the area's collections for changes.
        /// </summary>
        /// <param name="suppressPropertyChange">Whether property change notifications are suppressed.</param>
        private void PopulateAreaItems(bool suppressPropertyChange)
        {
            // The null check makes this run once: the result is built and the handlers are
            // subscribed a single time, so repeated calls never attach a handler twice.
            if (areaValidationResult == null)
            {
                areaValidationResult = new AreaValidationResult();
                // Without area function support, an empty result is still created, but nothing is
                // validated and no handlers are attached, so later collection changes do not touch
                // area items.
                if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
                {
                    // Validates every AreaItemType that IsAreaItemSingleChildType accepts, passing
                    // true as the added flag.
                    ValidateAreaItemType(true, suppressPropertyChange, Enum.GetValues(typeof(AreaItemType)).Cast<AreaItemType>().Where(item => AreaItemTypeHelperMethods.IsAreaItemSingleChildType(item)).ToArray());
                    ObservableSwitchLegs.CollectionChanged += ObservableSwitchLegs_CollectionChanged;
                    ObservableSensors.CollectionChanged += ObservableSensors_CollectionChanged;
                    ObservableControlStations.CollectionChanged += ObservableControlStations_CollectionChanged;
                    ObservableSmartLamps.CollectionChanged += ObservableSmartLamps_CollectionChanged;
                    ObservableDoors.CollectionChanged += ObservableDoors_CollectionChanged;
                    ObservableEmitters.CollectionChanged += ObservableEmitters_CollectionChanged;
                    ObservableEnclosures.CollectionChanged += ObservableEnclosures_CollectionChanged;
                }
            }
        }

        private void ObservableSwitchLegs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset events are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
            {
                bool isAdded = e.Action == NotifyCollectionChangedAction.Add;
                // Uses NewItems for an add and OldItems for a remove. Each switch leg in the event
                // is handled in turn.
                foreach (SwitchLeg switchLeg in isAdded ? e.NewItems : e.OldItems)
                {
                    UpdateAreaItemForLoad(switchLeg, isAdded);
                    UpdateAreaItemToValidateForTimeClock(switchLeg, isAdded);
                    // OccVacAdvancedSettings is revalidated once for every switch leg in the
                    // event, not once per event.
                    ValidateAreaItemType(isAdded, new[] { AreaItemType.OccVacAdvancedSettings });
                }
            }
        }

        private void ObservableEnclosures_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Any enclosure added or removed rechecks BACnetIntegration on the assigned
                // template, whatever the enclosure holds.
                ValidateAssignedTemplateAreaItemType(AreaItemType.BACnetIntegration);
            }
        }

        private void ObservableDoors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Doors take part in presence detection only when the project has a presence detection
            // group. Without one, door changes are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add && Project.Fetch().PresenceDetectionGroupExists() == true)
            {
                foreach (object door in e.NewItems)
                {
                    DomainObjectUtilities.ContributeToPresenceDetectionIfApplicable((Door)door);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && Project.Fetch().PresenceDetectionGroupExists() == true)
            {
                foreach (object door in e.OldItems)
                {
                    DomainObjectUtilities.StopContributingToPresenceDetection((Door)door);
                }
            }
        }

        private void ObservableSensors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // On add, a sensor whose parent is a SensorGroup is counted through the group's
                // primary child sensors, using their sensor types. Non-primary children are
                // skipped. A sensor outside a group is counted by its own types.
                foreach (SensorBase sensor in e.NewItems)
                {
                    if (sensor.BelridorParent is SensorGroup sensorGroup)
                    {
                        foreach (Sensor childSensor in sensorGroup.GetChildSensors())
                        {
                            if (childSensor.IsPrimarySensor)
                            {
                                UpdateAreaItemForSensor(childSensor.SensorTypes, true);
                                DomainObjectUtilities.OccupancyGroupContributeToPresenceDetection(sensor, this);
                            }
                        }
                    }
                    else
                    {
                        UpdateAreaItemForSensor(sensor.SensorTypes, true);
                        DomainObjectUtilities.OccupancyGroupContributeToPresenceDetection(sensor, this);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // On remove, each removed sensor is counted by its own sensor types, with no
                // SensorGroup lookup as on add.
                foreach (SensorBase sensor in e.OldItems)
                {
                    UpdateAreaItemForSensor(sensor.SensorTypes, false);
                }

                // Presence detection is stopped once for the whole area after all removals, rather
                // than for each sensor.
                DomainObjectUtilities.StopOccupancyGroupContributingToPresenceDetection(this);
            }
        }

        private void ObservableControlStations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // On add, presence detection indicator associations are created for every device
                // of each new station, whether or not the device has a sensor. Only devices with a
                // sensor update area items.
                foreach (ControlStation controlStation in e.NewItems)
                {
                    foreach (ControlStationDevice controlStationDevice in controlStation.ObservableControlStationDevices)
                    {
                        controlStation.CreatePDGroupPDIndicatorAssociationsForCSD(controlStationDevice);
                        if (controlStationDevice.Sensor != null)
                        {
                            UpdateAreaItemForSensor(controlStationDevice.Sensor.SensorTypes, true);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (ControlStation controlStation in e.OldItems)
                {
                    // On remove, the RF occupancy or vacancy association is dropped only for
                    // devices with a sensor. Devices that still hold indicator associations stop
                    // contributing to presence detection.
                    foreach (ControlStationDevice controlStationDevice in controlStation.ObservableControlStationDevices)
                    {
                        if (controlStationDevice.Sensor != null)
                        {
                            UpdateAreaItemForSensor(controlStationDevice.Sensor.SensorTypes, false);
                            controlStation.RemovePDGroupPDIndicatorAssociationForRFOccVacSensor(controlStationDevice);
                        }

                        if (controlStationDevice.AssignedPDGroupPDIndicatorAssociations.Any())
                        {
                            DomainObjectUtilities.StopContributingToPresenceDetection(controlStationDevice);
                        }
                    }
                }
            }
        }

        private void ObservableSmartLamps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
            {
                bool isAdded = e.Action == NotifyCollectionChangedAction.Add;
                // Each smart lamp in the event is handled separately, with NewItems used on add
                // and OldItems on remove.
                foreach (SmartLampBase smartLamp in isAdded ? e.NewItems : e.OldItems)
                {
                    UpdateAreaItemForSmartLamps(smartLamp, isAdded);
                }
            }
        }

        private void ObservableEmitters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
            {
                bool isAdded = e.Action == NotifyCollectionChangedAction.Add;
                // Emitter changes revalidate DimmedLoads and EmergencyLights without looking at
                // the emitters themselves.
                ValidateAreaItemType(isAdded, new[] { AreaItemType.DimmedLoads, AreaItemType.EmergencyLights });
            }
        }

        private void UpdateAreaItemToValidateForTimeClock(SwitchLeg switchLeg, bool isAdded)
        {
            // TimeClock is revalidated only when the leg is assigned to a zonable controller whose
            // communications master sits on a link that supports time clock area functions.
            if (switchLeg.ZonableControllerAssignedTo != null)
            {
                Link link = switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
                if (link != null && link.IsTimeClockAreaFuncitonSupported())
                {
                    ValidateAreaItemType(isAdded, new[] { AreaItemType.TimeClock });
                }
            }
        }

        internal void UpdateAreaItemForLoad(SwitchLeg switchLeg, bool isAdded)
        {
            // Daylight is checked on its own, so a daylight capable leg also falls into one of the
            // load type groups below.
            if (switchLeg.SupportsDaylighting())
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.Daylight });
            }

            // First match wins among CCO, dimmable, switched and receptacle. A CCO load type never
            // reaches the dimmable test, and a type matching none of the four adds no load item.
            if (switchLeg.LoadType.IsCCOLoadType())
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.CCO });
            }
            else if (switchLeg.LoadType.IsLoadTypeDimmableForAreaFunctions())
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.DimmedLoads });
            }
            else if (switchLeg.LoadType.IsLoadTypeSwitchedForAreaFunctions())
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.SwitchedLoads });
            }
            else if (switchLeg.LoadType.IsReceptacleLoad())
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.Receptacles });
            }

            // A second independent chain: an emergency mode takes precedence, so an emergency
            // color temperature leg revalidates EmergencyLights but not WhiteTuningLoads.
            if (switchLeg.EmergencyModeType.IsEmergencyModeType())
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.EmergencyLights });
            }
            else if (switchLeg.LoadType.IsColorTempLoad())
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.WhiteTuningLoads });
            }
            else if (switchLeg.LoadType.IsOblaniaLinearOrSmartLamp())
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.OblaniaLoads, AreaItemType.NaturalShow });
            }
        }

        public void UpdateAreaItemForSensor(SensorTypes sensorType, bool isAdded)
        {
            // Unlike the load and lamp paths, sensors go through ValidateAreaItems with the list
            // built by GetAreaItemToValidateForSensor. An unknown type passes an empty array.
            ValidateAreaItems(isAdded, GetAreaItemToValidateForSensor(sensorType).ToArray());
        }

        internal void UpdateAreaItemForSmartLamps(SmartLampBase smartLamp, bool isAdded)
        {
            // Every smart lamp revalidates these groups whatever its type. Only white or color
            // tuning lamps add DimmedLoads together with their tuning item.
            ValidateAreaItemType(isAdded, new[] { AreaItemType.OblaniaLoads, AreaItemType.NaturalShow });
            ValidateAreaItemType(isAdded, new[] { AreaItemType.Daylight });
            ValidateAreaItemType(isAdded, new[] { AreaItemType.OccVacAdvancedSettings, AreaItemType.TimeClock });
            ValidateAreaItemType(isAdded, new[] { AreaItemType.EmergencyLights });
            if (smartLamp.ControlType == ControlType.WhiteTuningSmartLamp)
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.DimmedLoads, AreaItemType.WhiteTuningLoads });
            }

            if (smartLamp.ControlType == ControlType.ColorTuningSmartLamp)
            {
                ValidateAreaItemType(isAdded, new[] { AreaItemType.DimmedLoads, AreaItemType.ColorTuningLoads });
            }
        }

        private IList<AreaItemType> GetAreaItemToValidateForSensor(SensorTypes sensorType)
        {
            List<AreaItemType> areaItems;
            // Types are matched by exact equality first and by bit mask only later, so
            // OccupancyDaylight and VacancyDaylight get their full lists. A type that matches
            // nothing gets an empty list and triggers no validation.
            if (sensorType == SensorTypes.Occupancy || sensorType == SensorTypes.RFOccupancy)
            {
                areaItems = new List<AreaItemType> { AreaItemType.Occupancy, AreaItemType.Vacancy, AreaItemType.OccVacAdvancedSettings, AreaItemType.SecuredAccessOptions };
            }
            else if (sensorType == SensorTypes.Vacancy || sensorType == SensorTypes.RFVacancy)
            {
                areaItems = new List<AreaItemType> { AreaItemType.Vacancy, AreaItemType.OccVacAdvancedSettings };
            }
            else if (sensorType == SensorTypes.RFDaylight)
            {
                areaItems = new List<AreaItemType> { AreaItemType.Daylight, AreaItemType.SecuredAccessOptions };
            }
            else if (sensorType.IsShadowSensor())
            {
                areaItems = new List<AreaItemType> { AreaItemType.Shadow };
            }
            else if (sensorType == SensorTypes.Partition)
            {
                areaItems = new List<AreaItemType> { AreaItemType.Partitioning };
            }
            else if (sensorType == SensorTypes.OccDaylightSensor)
            {
                areaItems = new List<AreaItemType> { AreaItemType.Occupancy, AreaItemType.Vacancy, AreaItemType.OccVacAdvancedSettings, AreaItemType.SecuredAccessOptions, AreaItemType.Daylight };
            }
            else if (sensorType == SensorTypes.VacDaylightSensor)
            {
                areaItems = new List<AreaItemType> { AreaItemType.Vacancy, AreaItemType.OccVacAdvancedSettings, AreaItemType.Daylight };
            }
            else if ((sensorType & SensorTypes.LightLevel) != 0 && (sensorType & SensorTypes.PhotoSensor) != 0)
            {
                // Reached by any type with both the Daylight and Photosensor bits set that matched
                // none of the exact tests above it.
                areaItems = new List<AreaItemType> { AreaItemType.Daylight };
            }
            else if (sensorType == SensorTypes.OutdoorDaylight)
            {
                // Tested after the bit mask branch, so it applies only when OutdoorDaylight lacks
                // either of those bits.
                areaItems = new List<AreaItemType> { AreaItemType.OutdoorDaylightHarvesting };
            }
            else if (sensorType == SensorTypes.MultiSensor)
            {
                areaItems = new List<AreaItemType> { AreaItemType.Occupancy, AreaItemType.Vacancy, AreaItemType.Daylight, AreaItemType.OccVacAdvancedSettings };
            }
            else
            {
                areaItems = new List<AreaItemType>();
            }

            return areaItems;
        }

        internal IList<AreaItemType> GetAreaItemToValidateForControlStation(ControlStation controlStation)
        {
            List<AreaItemType> areaItems = new List<AreaItemType>();
            // Returns an empty list when area functions are not supported. Otherwise the per
            // device lists are joined in device order, and the same item type can appear more than
            // once.
            if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
            {
                foreach (ControlStationDevice controlStationDevice in controlStation.ObservableControlStationDevices)
                {
                    areaItems.AddRange(GetAreaItemToValidateForControlStationDevice(controlStationDevice));
                }
            }

            return areaItems;
        }
    }
}
