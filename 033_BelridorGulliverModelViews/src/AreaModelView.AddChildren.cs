/*
 * Wraps one area of a lighting design for the user interface, passing each request down to the
 * underlying Area domain object. Each add method asks Area to create the domain object, then
 * fetches its model view from the matching collection or from ModelViewCache. Zones and sub-areas
 * are also prepared for link assignment before they are returned. Query members walk the area
 * tree, through GetAllLeafAreas or by recursing into ChildLeafAreaModelViewList, to gather
 * sensors, control stations, enclosures, processors and loads. The AreAll checks compare each
 * Descendant active count with its matching total, and CanAdd decides whether a device location
 * may join this area.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This class represents the model view for <see cref="Area" />.
    /// </summary>
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView
    {

        /// <summary>
        /// Method to add new sensor model view
        /// </summary>
        /// <param name="index">Index to add. Auto assign serial number if the value is NOT in the valid range of possible value</param>
        /// <param name="modelInfo">The model info.</param>
        /// <returns>Newly created sensor model view</returns>
        public SensorBaseModelView AddNewSensorModelView(int index, ModelInfo modelInfo)
        {
            // Area creates and places the sensor and decides how an out-of-range index is handled;
            // this method only turns the result into a model view.
            SensorBase sensor = Area.AddNewSensorBase(index, modelInfo);

            // The collection returns the model view that belongs to the new domain sensor, so
            // callers get the same object that is bound in the area.
            return SensorModelViewCollection.GetModelView(sensor);
        }

        /// <summary>
        /// Method to add new ShadeGroup.
        /// </summary>
        /// <returns>Newly added ShadeGroupModelView.</returns>
        public ShadeGroupModelView AddNewShadeGroupModelView()
        {
            // Area picks the default shade type and fabric for the group; the overloads below pass
            // those values in explicitly.
            ShadeGroup shadeGroup = Area.AddNewShadeGroup();

            // The model view comes from ShadeGroupModelViewCollection, keyed by the domain group
            // that was just created.
            return ShadeGroupModelViewCollection.GetModelView(shadeGroup);
        }

        /// <summary>
        /// Method to add new ShadeGroup based on given ShadeType and FabricType.
        /// </summary>
        /// <param name="shadeType">Shade Type.</param>
        /// <param name="fabricType">Fabric Type.</param>
        /// <returns>Newly added ShadeGroupModelView.</returns>
        public ShadeGroupModelView AddNewShadeGroupModelView(ShadeType shadeType, FabricType fabricType)
        {
            // Area receives both values, so the fabric applies from creation onward instead of
            // being set afterwards.
            ShadeGroup shadeGroup = Area.AddNewShadeGroup(shadeType, fabricType, null);

            return ShadeGroupModelViewCollection.GetModelView(shadeGroup);
        }

        /// <summary>
        /// Method to add new ShadeGroup based on given ShadeType
        /// </summary>
        /// <param name="shadeType">Shade Type</param>
        /// <returns>Newly added ShadeGroupModelView</returns>
        public ShadeGroupModelView AddNewShadeGroupModelView(ShadeType shadeType)
        {
            // Area chooses the fabric here; only the shade type comes from the caller.
            ShadeGroup shadeGroup = Area.AddNewShadeGroup(shadeType, null);

            return ShadeGroupModelViewCollection.GetModelView(shadeGroup);
        }

        /// <summary>
        /// Method to add new ShadeZone
        /// </summary>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeModelView()
        {
            // An empty name goes through the named overload, so naming is left to
            // Area.AddNewShade.
            return AddNewShadeModelView(string.Empty);
        }

        /// <summary>
        /// Method to add new Shade with shade name
        /// </summary>
        /// <param name="name">shade Name</param>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeModelView(string name)
        {
            // The name is trimmed first, so "  Blind " is stored as "Blind", and null or
            // whitespace-only names become empty.
            string validatedName = GetValidatedName(name);
            // Area.AddNewShade returns its result as a base type. The code treats it as a
            // SwitchLeg, because the shade's model view is reached through the zone attached to
            // that leg.
            SwitchLeg switchLeg = Area.AddNewShade(validatedName) as SwitchLeg;
            // Shades are kept in ZoneModelViewCollection, so the lookup is done with the leg's
            // AssociatedZone and the result is narrowed to ShadeZoneModelView.
            return ZoneModelViewCollection.GetModelView(switchLeg.AssociatedZone) as ShadeZoneModelView;
        }

        /// <summary>
        /// Returns the model view for the new shade
        /// </summary>
        /// <param name="shadeType"></param>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeModelView(ShadeType shadeType)
        {
            // Same path as the named overload, but without name trimming: Area gets only the shade
            // type, and the SwitchLeg is turned into a zone model view.
            SwitchLeg switchLeg = Area.AddNewShade(shadeType) as SwitchLeg;
            // A shade is found through the zone of its switch leg, not through
            // SwitchLegModelViewCollection.
            return ZoneModelViewCollection.GetModelView(switchLeg.AssociatedZone) as ShadeZoneModelView;
        }

        /// <summary>
        /// Returns the model view for the new shade
        /// </summary>
        /// <param name="shadeType"></param>
        /// <param name="fabric"></param>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeModelView(ShadeType shadeType, FabricType fabric)
        {
            // The fabric is passed at creation together with the shade type; the zone lookup then
            // works as in the other shade overloads.
            SwitchLeg switchLeg = Area.AddNewShade(shadeType, fabric, null) as SwitchLeg;
            return ZoneModelViewCollection.GetModelView(switchLeg.AssociatedZone) as ShadeZoneModelView;
        }

        /// <summary>
        /// Returns the model view for the new shade identified by the shadeType and communication type
        /// </summary>
        /// <param name="shadeType"></param>
        /// <param name="shadeCommunicationType"></param>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeModelView(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            // The communication type is fixed when Area creates the shade; the result is looked up
            // through the leg's associated zone.
            SwitchLeg switchLeg = Area.AddNewShade(shadeType, shadeCommunicationType) as SwitchLeg;
            return ZoneModelViewCollection.GetModelView(switchLeg.AssociatedZone) as ShadeZoneModelView;
        }

        /// <summary>
        /// Resturns new Shade ModelView with new Shade Object
        /// </summary>
        /// <param name="shadeName">shadeName</param>
        /// <param name="shadeType">shadeType</param>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeModelView(string shadeName, ShadeType shadeType)
        {
            // This overload hands the name to Area unchanged, without calling GetValidatedName.
            SwitchLeg switchLeg = Area.AddNewShade(shadeName, shadeType) as SwitchLeg;
            return ZoneModelViewCollection.GetModelView(switchLeg.AssociatedZone) as ShadeZoneModelView;
        }

        /// <summary>
        /// Method to add new shade zone with empty name
        /// </summary>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeZoneModelView()
        {
            // An empty name is routed through the named overload so that link setup runs on every
            // new shade zone.
            return AddNewShadeZoneModelView(string.Empty);
        }

        /// <summary>
        /// Method to add new shade zone with specified name
        /// </summary>
        /// <param name="name">shade zone name.</param>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeZoneModelView(string name)
        {
            // Leading and trailing spaces are removed before the name reaches
            // Area.AddNewShadeZone.
            string validatedName = GetValidatedName(name);
            ShadeZone shadeZone = Area.AddNewShadeZone(validatedName);
            // The shade zone is created directly, not through a switch leg, so it is looked up by
            // itself in ZoneModelViewCollection.
            ShadeZoneModelView shadeZoneModelView = ZoneModelViewCollection.GetModelView(shadeZone) as ShadeZoneModelView;
            // Link assignment is set up after the model view exists, because
            // SetUpZoneForLinkAssignment is a member of the model view and not of the domain zone.
            shadeZoneModelView.SetUpZoneForLinkAssignment();

            return shadeZoneModelView;
        }

        /// <summary>
        /// Method to add new shade zone with specified name
        /// </summary>
        /// <param name="name">shade zone name.</param>
        /// <param name="objectType">shade zone object type.</param>
        /// <returns></returns>
        public ShadeZoneModelView AddNewShadeZoneModelView(string name, ObjectType objectType)
        {
            // Same steps as the name-only overload, but the caller's ObjectType decides which kind
            // of shade zone Area creates.
            string validatedName = GetValidatedName(name);
            ShadeZone shadeZone = this.Area.AddNewShadeZone(validatedName, objectType);
            ShadeZoneModelView shadeZoneModelView = this.ZoneModelViewCollection.GetModelView(shadeZone) as ShadeZoneModelView;
            // Every path that adds a zone in this class calls SetUpZoneForLinkAssignment before
            // returning, so callers always receive a zone ready for link assignment.
            shadeZoneModelView.SetUpZoneForLinkAssignment();

            return shadeZoneModelView;
        }

        /// <summary>
        /// Method to add new SwitchLeg.
        /// </summary>
        /// <returns>Newly added SwitchLegModelView.</returns>
        public SwitchLegModelView AddNewSwitchLegModelView()
        {
            // Area picks the default load type for a switch leg created without arguments.
            SwitchLeg switchLeg = Area.AddNewSwitchLeg();

            return SwitchLegModelViewCollection.GetModelView(switchLeg);
        }

        /// <summary>
        /// Method to add new SwitchLeg based on given LoadType.
        /// </summary>
        /// <returns>Newly added SwitchLegModelView.</returns>
        public SwitchLegModelView AddNewSwitchLegModelView(LoadType loadType)
        {
            // LoadType.Unknown is treated as "no preference", so the method falls back to the
            // parameterless Area.AddNewSwitchLeg instead of passing Unknown on.
            if (loadType.Equals(LoadType.Unknown))
            {
                SwitchLeg switchLegWithDefultLoadType = Area.AddNewSwitchLeg();
                return SwitchLegModelViewCollection.GetModelView(switchLegWithDefultLoadType);
            }
            else
            {
                // Any known load type goes to the two-argument Area overload together with the
                // literal true.
                SwitchLeg switchLeg = Area.AddNewSwitchLeg(loadType, true);
                return SwitchLegModelViewCollection.GetModelView(switchLeg);
            }
        }

        /// <summary>
        /// Method to add new Smart Lamp
        /// </summary>
        /// <param name="oblaniaFixtureType"></param>
        /// <param name="loadType"></param>
        /// <param name="processor"></param>
        /// <returns></returns>
        public SmartLampModelView AddNewSmartLampModelView(SmartLampFixtureType oblaniaFixtureType, LoadType loadType = LoadType.Unknown, Processor processor = null)
        {
            // The defaults LoadType.Unknown and a null processor are passed to Area as they are;
            // Area decides how to handle them.
            SmartLamp newSmartLamp = Area.AddNewSmartLamp(oblaniaFixtureType, loadType, processor);
            return SmartLampModelViewCollection.GetModelView(newSmartLamp) as SmartLampModelView;
        }

        /// <summary>
        /// Creates a smart lamp of the given fixture type inside the domain Zone of the given zone
        /// model view. The load type and processor defaults are passed through as in the overload
        /// above.
        /// </summary>
        public SmartLampModelView AddNewSmartLampModelView(SmartLampFixtureType oblaniaFixtureType, ZoneModelView zoneModelView, LoadType loadType = LoadType.Unknown, Processor processor = null)
        {
            // Only the domain Zone is taken from zoneModelView, so it must not be null.
            SmartLamp newSmartLamp = Area.AddNewSmartLamp(oblaniaFixtureType, zoneModelView.Zone, loadType, processor);
            return SmartLampModelViewCollection.GetModelView(newSmartLamp) as SmartLampModelView;
        }

        /// <summary>
        /// Creates a smart lamp from an existing fixture's domain object and returns the lamp's
        /// model view from SmartLampModelViewCollection.
        /// </summary>
        public SmartLampModelView AddNewSmartLampModelView(FixtureModelView fixtureModelView)
        {
            // Area builds the lamp from fixtureModelView.Fixture; this method adds nothing beyond
            // the model view lookup.
            SmartLamp newSmartLamp = Area.AddNewSmartLamp(fixtureModelView.Fixture);
            return SmartLampModelViewCollection.GetModelView(newSmartLamp) as SmartLampModelView;
        }

        /// <summary>
        /// Creates a named smart lamp for a fixture and places it in a zone. Both model view
        /// arguments are reduced to their domain objects before Area is called.
        /// </summary>
        public SmartLampModelView AddNewSmartLampModelView(string newName, FixtureModelView fixtureModelView, ZoneModelView zoneModelView)
        {
            // newName is passed without GetValidatedName, so any spaces in it are kept.
            SmartLamp newSmartLamp = Area.AddNewSmartLamp(newName, fixtureModelView.Fixture, zoneModelView.Zone);
            return SmartLampModelViewCollection.GetModelView(newSmartLamp) as SmartLampModelView;
        }

        /// <summary>
        /// Method to add new SwitchLeg with specified name.
        /// </summary>
        /// <param name="name">SwitchLeg name.</param>
        /// <returns>Newly added SwitchLegModelView.</returns>
        public SwitchLegModelView AddNewSwitchLegModelView(string name)
        {
            // The name goes to Area unchanged; unlike the zone and shade methods, switch leg names
            // are not trimmed here.
            SwitchLeg switchLeg = Area.AddNewSwitchLeg(name);

            return SwitchLegModelViewCollection.GetModelView(switchLeg);
        }

        /// <summary>
        /// Method to add new zone with specified name.
        /// </summary>
        /// <param name="name">Zone name.</param>
        /// <returns>Newly added ZoneModelView.</returns>
        public ZoneModelView AddNewZoneModelView(string name)
        {
            // The trimmed name is used, so "  Lobby " becomes a zone named "Lobby".
            string validatedName = GetValidatedName(name);
            Zone zone = Area.AddNewZone(validatedName);
            ZoneModelView zoneModelView = ZoneModelViewCollection.GetModelView(zone);
            // A zone returned without link setup would not take part in link assignment, which is
            // why every zone add method makes this call.
            zoneModelView.SetUpZoneForLinkAssignment();

            return zoneModelView;
        }

        /// <summary>
        /// Method to add new spectrum zone for the specified group and assign its switch leg.
        /// </summary>
        /// <param name="groupName">Group name.</param>
        /// <param name="groupId">Group id.</param>
        /// <param name="isLeaf">Whether the group is a leaf.</param>
        /// <returns>Newly added ZoneModelView.</returns>
        public ZoneModelView AddNewSpectrumZoneAndAssignSwitchleg(string groupName, uint groupId, bool isLeaf)
        {
            // Area creates the zone for the given group id and assigns its switch leg in one call;
            // the leaf flag is passed through unchanged.
            Zone zone = Area.AddNewSpectrumZoneAndAssignSwitchleg(groupName, groupId, isLeaf);
            ZoneModelView zoneModelView = ZoneModelViewCollection.GetModelView(zone);
            // Link setup runs here too, so zones created from a group follow the same rule as
            // hand-added zones.
            zoneModelView.SetUpZoneForLinkAssignment();
            return zoneModelView;
        }

        /// <summary>
        /// Method to add new HVAC zone with specified name.
        /// </summary>
        /// <param name="name">Zone name.</param>
        /// <returns>Newly added ZoneModelView.</returns>
        public ZoneModelView AddNewHVACZoneModelView(string name)
        {
            string validatedName = GetValidatedName(name);
            // An HVAC zone is added through its own Area method but is returned through the shared
            // ZoneModelViewCollection as a plain ZoneModelView.
            Zone zone = Area.AddNewHVACZone(validatedName);
            ZoneModelView zoneModelView = ZoneModelViewCollection.GetModelView(zone);
            zoneModelView.SetUpZoneForLinkAssignment();

            return zoneModelView;
        }

        /// <summary>
        /// Method to add new Phantom HVAC zone with specified name.
        /// </summary>
        /// <param name="name">Zone name.</param>
        /// <returns>Newly added ZoneModelView.</returns>
        public HVACZoneModelView AddNewPhantomHVACZoneModelView(string name)
        {
            // The name is passed without trimming, and the result is narrowed to HVACZoneModelView
            // so the caller gets the HVAC-specific type.
            HVACZone zone = Area.AddNewPhantomHVACZone(name);
            HVACZoneModelView zoneModelView = ZoneModelViewCollection.GetModelView(zone) as HVACZoneModelView;
            zoneModelView.SetUpZoneForLinkAssignment();

            return zoneModelView;
        }

        /// <summary>
        /// Method to add new zone with empty name.
        /// </summary>
        /// <returns>Newly added ZoneModelView.</returns>
        public ZoneModelView AddNewZoneModelView()
        {
            // An empty name goes through the named overload, so trimming and link setup are
            // shared.
            return AddNewZoneModelView(string.Empty);
        }

        /// <summary>
        /// Method to add new zone with specified ObjectType.
        /// </summary>
        /// <param name="objectType">Zone type</param>
        /// <returns>Newly added ZoneModelView.</returns>
        public ZoneModelView AddNewZoneModelView(ObjectType objectType)
        {
            // The caller's ObjectType decides the kind of zone, and the name is always empty.
            Zone zone = Area.AddNewZone(objectType, string.Empty);
            ZoneModelView zoneModelView = ZoneModelViewCollection.GetModelView(zone);
            zoneModelView.SetUpZoneForLinkAssignment();

            return zoneModelView;
        }

        /// <summary>
        /// Checks whether any device outside the area of reference has only phantom HVAC zones
        /// that are assigned in this area.
        /// If it is true, then returns true otherwise false
        /// </summary>
        /// <returns></returns>
        public bool CheckIfAnyHVACIsTheLastAssignedHVACOfAThirdPartyHVAC()
        {
            // Stays false unless a device outside this area would keep only phantom HVAC zones
            // that are assigned here.
            bool isLastHVACofTheHVACType = false;
            // Collects this area's assigned phantom HVAC zones once; the same list is used to find
            // the devices and to test each device's zones.
            List<ZoneModelView> assignedHVACZones = GetAllAssignedPhantomHVACZones();
            // Devices found here may still sit inside this area; the loop below filters those out.
            List<DeviceModelViewBase> devicesOutOfAreaOfReference = GetAllDevicesWithPhantomHVACZonesAssigned(assignedHVACZones);
            foreach (DeviceModelViewBase device in devicesOutOfAreaOfReference)
            {
                // A device counts only when its area is neither this area nor one of the areas
                // from GetAllLeafAreas(false).
                if (device.AreaModelView != this.AreaModelView && !this.AreaModelView.GetAllLeafAreas(false).Contains(device.AreaModelView))
                {
                    // Tests whether every zone driven by the device's switch leg controllers is in
                    // the assigned list. For example, a device whose two controllers drive zones A
                    // and B, both assigned here, makes this true. A device with no controllers
                    // also passes, because Any on an empty sequence is false.
                    if (!device.SwitchLegControllerModelViewCollection.Select(swlc => swlc.AssociatedZone).Any<ZoneModelView>(zone => !assignedHVACZones.Contains(zone)))
                    {
                        // One matching device is enough, so the loop stops at the first one.
                        isLastHVACofTheHVACType = true;
                        break;
                    }
                }
            }

            return isLastHVACofTheHVACType;
        }

        /// <summary>
        /// Gets all the enclosure devices in the current area.
        /// </summary>
        /// <returns></returns>
        public List<EnclosureDeviceModelView> AllEnclosureDevices
        {
            get
            {
                // A new list is built on every read, so changes to the returned list do not affect
                // the area.
                List<EnclosureDeviceModelView> allEnclosureDevices = new List<EnclosureDeviceModelView>();
                foreach (EnclosureDevice enclosureDevice in Area.GetAllEnclosureDevices())
                {
                    // Each domain enclosure device is mapped through the shared ModelViewCache, so
                    // the same model view instance is returned on every read.
                    allEnclosureDevices.Add(ModelViewCache.GetModelView<EnclosureDeviceModelView>(enclosureDevice));
                }

                return allEnclosureDevices;
            }
        }

        #region public methods

        /// <summary>
        /// Gets all sensors from area hierarchy
        /// </summary>
        /// <returns>Sensor model view dictionary</returns>
        public Dictionary<uint, SensorModelView> GetAllSensors()
        {
            // Keyed by serial number, so a sensor reached more than once is stored only once.
            Dictionary<uint, SensorModelView> allSensors = new Dictionary<uint, SensorModelView>();

            // The search covers every leaf area from GetAllLeafAreas(true), not only sensors held
            // directly by this area.
            foreach (AreaModelView areaModelView in GetAllLeafAreas(true))
            {
                foreach (SensorBaseModelView sensorModelViewBase in areaModelView.SensorsAndCSDSensorsModelViewCollection)
                {
                    // Plain sensors and compact scene selectors are both cast to SensorModelView.
                    // Entries of any other ObjectType, apart from groups, are skipped.
                    if (sensorModelViewBase.ObjectType == ObjectType.Sensor || sensorModelViewBase.ObjectType ==  ObjectType.CompactSceneSelector)
                    {
                        SensorModelView sensorModelView = (SensorModelView)sensorModelViewBase;
                        // The first sensor with a given serial number wins; later ones with the
                        // same number are dropped.
                        if (!allSensors.ContainsKey(sensorModelView.SerialNumber))
                        {
                            allSensors.Add(sensorModelView.SerialNumber, sensorModelView);
                        }
                    }
                    else if (sensorModelViewBase.ObjectType ==  ObjectType.SensorGroup)
                    {
                        // A sensor group is not stored itself; its ChildSensors are flattened into
                        // the same dictionary, using the same first-wins rule.
                        foreach (SensorModelView sensorModelView in ((SensorGroupModelView)sensorModelViewBase).ChildSensors)
                        {
                            if (!allSensors.ContainsKey(sensorModelView.SerialNumber))
                            {
                                allSensors.Add(sensorModelView.SerialNumber, sensorModelView);
                            }
                        }
                    }
                }
            }

            return allSensors;
        }

        /// <summary>
        /// Returns list of all control station devices including the ones assigned to this area model view
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ControlStationDeviceModelView> GetAllControlStationDevices()
        {
            // Results from the leaf areas and from this area's own devices are collected here
            // before duplicates are removed.
            List<ControlStationDeviceModelView> allControlStationDevices = new List<ControlStationDeviceModelView>();

            foreach (AreaModelView leafArea in this.GetAllLeafAreas(false))
            {
                // Recurses into each leaf area's own GetAllControlStationDevices, so devices from
                // deeper levels are included too.
                allControlStationDevices.AddRange(leafArea.GetAllControlStationDevices());
            }

            // Adds the control stations located directly in this area; OfType skips every other
            // device type in the collection.
            allControlStationDevices.AddRange(this.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>());

            // The same device can arrive through more than one path, so Distinct drops repeats by
            // default equality. The result is a deferred sequence over the list.
            return allControlStationDevices.Distinct();
        }

        /// <summary>
        /// Returns the list of processor model views that belong to the current area
        /// </summary>
        public List<ProcessorModelView> AllProcessors
        {
            get
            {
                // Rebuilt on each read from Area.GetAllProcessors, with every processor mapped
                // through ModelViewCache.
                List<ProcessorModelView> allProcessors = new List<ProcessorModelView>();
                foreach (Processor processor in Area.GetAllProcessors())
                {
                    allProcessors.Add(ModelViewCache.GetModelView<ProcessorModelView>(processor));
                }

                return allProcessors;
            }
        }

        /// <summary>
        /// Returns list of all Enclosures in area.
        /// </summary>
        /// <returns></returns>
        public List<EnclosureModelView> AllEnclosureModelViews
        {
            get
            {
                // Rebuilt on each read; Area.GetAllEnclosures decides which enclosures belong to
                // the area.
                List<EnclosureModelView> allEnclosures = new List<EnclosureModelView>();
                foreach (Enclosure enclosure in Area.GetAllEnclosures())
                {
                    allEnclosures.Add(ModelViewCache.GetModelView<EnclosureModelView>(enclosure));
                }

                return allEnclosures;
            }
        }

        /// <summary>
        /// Check all daylightable loads assigned to the daylight sensor
        /// </summary>
        public bool AreAllDaylightableLoadsAssignedToRow()
        {
            // The loads sequence is enumerated again by each Count call; with recursion into child
            // areas, each count walks the hierarchy again.
            var loadList = GetDaylightableLoads();
            var countTotal = loadList.Count();
            // The daylighting type decides which loads must be assigned. For example, with 5 loads
            // of which 3 have a dimmed daylight control type, DefaultBelridor needs 3. Any other
            // type not handled below needs all 5.
            if (DaylightingType == DaylightingType.DefaultBelridor)
            {
                countTotal = loadList.Count(load => load.ControlType.IsDimmedDaylightControlType());
            }
            else if(DaylightingType == DaylightingType.DualNode)
            {
                // DualNode counts only loads whose control type is PWMOutput.
                countTotal = loadList.Count(load => (load.ControlType == ControlType.PWMOutput));
            }
            // Requires an exact match, so more assigned switch legs than required loads also
            // returns false.
            return DescendantSensorAssignedSwitchLegCount == countTotal;
        }

        /// <summary>
        /// True only when at least one in-fixture daylighting zonable exists and all of them are
        /// programmed. With no zonables at all, the result is false.
        /// </summary>
        public bool AreAllSupportedDaylightableAssignedToIFS()
        {
            return DescendantInFixtureDaylightingZonableCount > 0 && DescendantInFixtureDaylightingProgrammedZonableCount == DescendantInFixtureDaylightingZonableCount;
        }

        /// <summary>
        /// To Get all the Daylightable Loads
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IDaylightableModelView> GetDaylightableLoads()
        {
            IEnumerable<IDaylightableModelView> daylightList = null;

            // A leaf area answers from its own descendant daylightables. Any other area combines
            // the results of its child leaf areas.
            if (IsLeaf)
            {
                daylightList = DescendantLightingDaylightables;
            }
            else
            {
                // The recursive SelectMany is deferred, so the loads are read from the child areas
                // when the result is enumerated, not when this method returns.
                daylightList = ChildLeafAreaModelViewList.SelectMany(childArea => childArea.GetDaylightableLoads());
            }
            return daylightList;
        }

        /// <summary>
        /// Returns the emergency zonables used for DALI emergency programming, built the same way
        /// as GetDaylightableLoads.
        /// </summary>
        public IEnumerable<IZonableModelView> GetDaliEmergencyProgrammingLoads()
        {
            IEnumerable<IZonableModelView> daliEmergencyProgrammingLoads = null;

            // A leaf area uses DescendantEmergencyZonables directly; other areas recurse through
            // ChildLeafAreaModelViewList, with deferred evaluation.
            if (IsLeaf)
            {
                daliEmergencyProgrammingLoads = DescendantEmergencyZonables;
            }
            else
            {
                daliEmergencyProgrammingLoads = ChildLeafAreaModelViewList.SelectMany(childArea => childArea.GetDaliEmergencyProgrammingLoads());
            }
            return daliEmergencyProgrammingLoads;
        }

        /// <summary>
        /// Returns all NLO Shades to be assigned to venetian/sawdust
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ShadeGroupModelView> GetAllNLOShadesInArea()
        {
            IEnumerable<ShadeGroupModelView> groupModelViewList = null;

            // A leaf area returns its own venetian and sawdust shade group collection, whether or
            // not it is an instance area.
            if (IsLeaf)
            {
                groupModelViewList = DescendantShadeGroupsCollectionForVenetianandSawDust;
            }
            else
            {
                // For a non-leaf area, child leaf areas marked IsInstanceArea are skipped before
                // their shade groups are combined.
                groupModelViewList = ChildLeafAreaModelViewList.Where(area => !area.IsInstanceArea).SelectMany(area => area.DescendantShadeGroupsCollectionForVenetianandSawDust);
            }

            return groupModelViewList;
        }

        /// <summary>
        /// Check if all assignable object are assigned to zone/hvac or leaf area.
        /// </summary>
        public bool AreAllObjectAssigned(AssignObjectType assignObjectType, bool isSingleSceneRaiseLowerProgrammingModel)
        {
            bool areAllObjectsAssigned = false;
            // The general check always runs first; its result is kept unless the single-scene
            // raise/lower case below replaces it.
            areAllObjectsAssigned = AreAllObjectAssigned(assignObjectType);

            // For the single-scene raise/lower programming model, the Zone check counts only
            // dimmed and switched zones. For example, 4 active out of 4 dimmed and switched zones
            // is true even when other zone kinds are unassigned.
            if(isSingleSceneRaiseLowerProgrammingModel
                && assignObjectType.Equals(AssignObjectType.Zone))
            {
                areAllObjectsAssigned = (DescendantActiveDimmedAndSwitchedZoneObjectCount == DescendantDimmedAndSwitchedZones.Count);
            }
            return areAllObjectsAssigned;
        }

        /// <summary>
        /// Check if all assignable object are assigned to zone/hvac or leaf area.
        /// </summary>
        public bool AreAllObjectAssigned(AssignObjectType assignObjectType)
        {
            // Starts false, so any assignment type without its own branch below reports false.
            bool areAllObjectsAssigned = false;

            switch (assignObjectType)
            {
                // Every case compares a Descendant active count with the matching Descendant total
                // and needs an exact match. For example, 7 active zones out of 8 returns false.
                case AssignObjectType.Zone:
                    areAllObjectsAssigned
                        = (DescendantActiveZoneObjectCount == DescendantZones.Count);
                    break;

                case AssignObjectType.ContactClosureZone:
                    areAllObjectsAssigned
                        = (DescendantActiveContactClosuresZoneObjectCount == DescendantContactClosuresZones.Count);
                    break;

                case AssignObjectType.FanLoadZone:
                    areAllObjectsAssigned
                        = (DescendantActiveFanLoadZoneObjectCount == DescendantFanLoadZones.Count);
                    break;
                case AssignObjectType.ShadeGroup:
                    // Shade groups inside instance areas are excluded from the total.
                    areAllObjectsAssigned
                        = (DescendantActiveShadeGroupCount == DescendantNonInstanceAreaShadeGroupCollectionCount);
                    break;
                case AssignObjectType.LeafArea:
                    // Counted against descendant areas that are not instance areas.
                    areAllObjectsAssigned
                        = (DescendantActiveLeafAreaCount == DescendantAreasWithoutInstanceAreasCount);
                    break;
                case AssignObjectType.CCOZone:
                    areAllObjectsAssigned
                        = (DescendantActiveReceptacleZoneObjectCount == DescendantReceptacleZones.Count);
                    break;
                case AssignObjectType.MotorLoadZone:
                    areAllObjectsAssigned
                        = (DescendantActiveMotorLoadZoneObjectCount == DescendantMotorLoadZones.Count);
                    break;
                case AssignObjectType.HVACZone:
                    areAllObjectsAssigned
                        = (DescendantActiveHvacZoneObjectCount == DescendantAllHvacZones.Count);
                    break;
                case AssignObjectType.ThirdPartyControl:
                    // Compared against assignable third-party devices only, not all third-party
                    // devices.
                    areAllObjectsAssigned
                        = (DescendantActiveControlThirdPartyDeviceCount == DescendantAssignableControlThirdPartyDeviceCount);
                    break;
                case AssignObjectType.Devices:
                    areAllObjectsAssigned
                        = (DescendantActiveControlDeviceCount == DescendantControlDeviceCount);
                    break;
                case AssignObjectType.DMXControlZone:
                    areAllObjectsAssigned
                        = (DescendantActiveDMXIntegrationZoneObjectCount == DescendantAllDMXIntegrationZones.Count);
                    break;
                case AssignObjectType.PartitionWall:
                    areAllObjectsAssigned
                        = (DescendantActivePartitionWallCount == DescendantPartitionWallCount);
                    break;

                case AssignObjectType.DimmingDaylightingArea:
                    areAllObjectsAssigned
                        = (DescendantActiveDimmingDaylightingAreasCount == DescendantDimmingDaylightingAreasCount);
                    break;
                case AssignObjectType.SensorAssociation:
                    areAllObjectsAssigned
                        = (DescendantActiveSensorAssociationCount == DescendantAssignableSensorAssociationCount);
                    break;

                case AssignObjectType.NLOAreas:
                    areAllObjectsAssigned
                        = (DescendantActiveNLOAreasCount == DescendantNLOAreasCount);
                    break;

                // Colour tuning counts as assigned when at least one state or at least one mode is
                // active.
                case AssignObjectType.ColorTuningZone:
                    if (this.IsLeaf)
                    {
                        // For a leaf area, one active state or one active mode is enough.
                        areAllObjectsAssigned = this.DescendantActiveHyperionStateCount > 0 || this.DescendantActiveHyperionModeCount > 0;
                    }
                    else
                    {
                        // For a non-leaf area, every non-templated leaf area must have a state or
                        // a mode. A single non-templated leaf with neither makes the result false;
                        // templated leaves are ignored.
                        bool anyUnconfiguredHyperionZone = GetAllLeafAreas(false).Any(leafArea => leafArea.IsNonTemplatedArea &&
                                                                                leafArea.DescendantActiveHyperionStateCount == 0 && leafArea.DescendantActiveHyperionModeCount == 0);

                        areAllObjectsAssigned = !anyUnconfiguredHyperionZone;
                    }
                    break;
                // The cases from here to MediaWall only break, so these assignment types always
                // return false from this method.
                case AssignObjectType.SubPhases:
                    break;
                case AssignObjectType.FanControlZone:
                    break;
                case AssignObjectType.RelayControlZone:
                    break;
                case AssignObjectType.GenericPowerTypeZone:
                    break;
                case AssignObjectType.ContactClosureInput:
                    break;
                case AssignObjectType.AlertControlZone:
                    break;
                case AssignObjectType.FlyerControlZone:
                    break;
                case AssignObjectType.RoomTheater:
                    break;
                case AssignObjectType.InstanceArea:
                    break;
                case AssignObjectType.ShadeGroupWithADV:
                    break;
                case AssignObjectType.MediaWall:
                    break;
            }

            return areAllObjectsAssigned;
        }

        /// <summary>
        /// Check if all assignable object are assigned to zone/hvac or leaf area.
        /// </summary>
        public bool AreAllTemplateObjectAssigned(AssignObjectType assignObjectType)
        {
            // Only Zone, ShadeGroup and LeafArea are evaluated; any other type returns false.
            bool areAllObjectsAssigned = false;

            switch (assignObjectType)
            {
                case AssignObjectType.Zone:
                    // The template zone count is compared with dimmed and switched zones only, not
                    // with all descendant zones.
                    areAllObjectsAssigned
                        = (DescendantTemplateActiveZoneObjectCount == DescendantDimmedAndSwitchedZones.Count);
                    break;
                case AssignObjectType.ShadeGroup:
                    areAllObjectsAssigned
                        = (DescendantTemplateActiveShadeGroupCount == DescendantNonInstanceAreaShadeGroupCollectionCount);
                    break;
                case AssignObjectType.LeafArea:
                    // Compared against descendant areas that are not instance areas, as in the
                    // non-template LeafArea check.
                    areAllObjectsAssigned
                        = (DescendantTemplateActiveLeafAreaCount == DescendantAreasWithoutInstanceAreasCount);
                    break;
            }

            return areAllObjectsAssigned;
        }

        /// <summary>
        /// Check if all assignable object are assigned to zone/hvac or leaf area.
        /// </summary>
        public bool AreAllIRAssignableObjectAssigned(AssignObjectType assignObjectType, bool isAssignedOnBallast,
            ObservableCollection<ZoneModelView> assignedZonesOnBallastLink, bool isCurrentArea)
        {
            bool areAllObjectsAssigned = false;

            // When the objects are assigned on a ballast link, the expected total comes from
            // TotalAssignableObjectAssignedOnBallastLink instead of the descendant collections.
            if (isAssignedOnBallast)
            {
                switch (assignObjectType)
                {
                    case AssignObjectType.Zone:
                        // The Zone case compares the template active zone count with the number
                        // reported for the ballast link.
                        areAllObjectsAssigned
                            = (DescendantTemplateActiveZoneObjectCount == this.TotalAssignableObjectAssignedOnBallastLink(assignObjectType, assignedZonesOnBallastLink));
                        break;
                    case AssignObjectType.LeafArea:
                        // The current area itself counts as one extra assigned leaf area. For
                        // example, with 2 areas on the ballast link and isCurrentArea true, 3
                        // template active leaf areas are needed.
                        areAllObjectsAssigned
                            = (DescendantTemplateActiveLeafAreaCount == this.TotalAssignableObjectAssignedOnBallastLink(assignObjectType, assignedZonesOnBallastLink) + (isCurrentArea ? 1 : 0));
                        // Any other assignment type on a ballast link stays false.
                        break;
                }
            }
            else
            {
                // Without a ballast link, the template check applies and handles only Zone,
                // ShadeGroup and LeafArea.
                areAllObjectsAssigned = AreAllTemplateObjectAssigned(assignObjectType);
            }

            return areAllObjectsAssigned;
        }

        /// <summary>
        /// Gets the total number of assignable objects assigned in IR row, handled by ballast.
        /// </summary>
        /// <param name="assignObjectType">Type of the assignable object.</param>
        /// <param name="assignedZonesOnBallastLink">The assigned objects on ballast link.</param>
        /// <returns>Number of the assignable object assigned on ballast link.</returns>
        public virtual int TotalAssignableObjectAssignedOnBallastLink(AssignObjectType assignObjectType, ObservableCollection<ZoneModelView> assignedZonesOnBallastLink)
        {
            // The base implementation always reports 0, so in this class a ballast-link Zone check
            // is true only when no template zones are active. Derived classes can override this
            // count.
            return 0;
        }

        /// <summary>
        /// True if the Associated Areas have a Device assigned to it in their respective Locations
        /// </summary>
        public bool AssociatedAreasHaveDevices()
        {
            // The sum covers every area associated with the assigned processor, which can include
            // this area.
            int totalDeviceNumber = 0;
            // With no assigned processor the total stays 0 and the method returns false.
            if (this.AssignedProcessorModelView != null)
            {
                foreach (AreaModelView associatedArea in this.AssignedProcessorModelView.AssociatedAreaModelViewCollection)
                {
                    totalDeviceNumber += associatedArea.DeviceModelViewCollection.Count;
                }
            }

            // Needs more than one device in total: 1 device across all associated areas returns
            // false, and 2 return true.
            if (totalDeviceNumber > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the total number of unassigned shades for power supplies
        /// </summary>
        /// <returns></returns>
        public uint CalculateNumberOfUnassignedShadesForPowerSupply()
        {
            // Only enclosures with at least one device are considered, and only their first device
            // is checked. That device is cast directly to EnclosureDeviceModelView.
            var nonLocationEnclosures = this.EnclosureModelViewCollection.Where(enclosureModelView => enclosureModelView.DeviceModelViewCollection.Count > 0)
                                                                .Select(enclosureModelView => (EnclosureDeviceModelView)enclosureModelView.DeviceModelViewCollection[0])
                                                                .Where(enclosureDeviceModelView => (enclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.GRX_QSG_Enclosure || enclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.QSGV_Controller) && enclosureDeviceModelView.PowerSupplyOutputAssignedTo == null);

            // The count is converted to uint for callers that work with unsigned totals.
            return (uint)nonLocationEnclosures.Count();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Determines if the device of the specified device model view can be added or not.
        /// </summary>
        /// <param name="deviceLocation">The device location.</param>
        /// <returns>True if the device can be added, else false.</returns>
        public bool CanAdd(DeviceGroupModelViewBase deviceLocation)
        {
            // Every device in the location must pass the motion sensor limit; the first failure
            // rejects the whole location.
            foreach (DeviceModelViewBase deviceModelView in deviceLocation.DeviceModelViewCollection)
            {
                if (!CanAddMotionSensor(deviceModelView.ModelInfo))
                {
                    return false;
                }
            }

            //Check constraint with processor if processor is already set.
            if (AssignedProcessorModelView != null)
            {
                // The processor check runs only when a processor is already assigned, so a
                // location is not limited by a processor the area does not have.
                if (!AssignedProcessorModelView.CanAddLoad(deviceLocation))
                {
                    return false;
                }
            }

            //Check constraint with adding a processor when Processor model view is already set.
            if (deviceLocation.DeviceModelViewCollection.Count > 0 && deviceLocation.DeviceModelViewCollection[0] is ProcessorModelView)
            {
                // Compares by reference: a location whose first device is a processor is accepted
                // only when that exact processor is already assigned here. When no processor is
                // assigned, null never equals the location's processor, so the location is
                // rejected.
                if (AssignedProcessorModelView != deviceLocation.DeviceModelViewCollection[0])
                {
                    return false;
                }
            }

            // True only when all three checks above passed.
            return true;
        }

        /// <summary>
        /// Determines if motion sensor can be added to device of the specified device model view can be added
        /// or not. Allows only one vacancy and one occupancy sensor.
        /// </summary>
        /// <param name="deviceToAddModelInfo">Device to add model information. </param>
        /// <returns>True if the motion sensor can be added, else false.</returns>
        public bool CanAddMotionSensor(ModelInfo deviceToAddModelInfo)
        {
            //CR 274410 - Check if a motion sensor can be added [allows only one vacancy and
            //      one occupancy device per location].
            if (deviceToAddModelInfo.ControlStationDeviceInfo != null)
            {
                // Only control station devices are limited; a model with no
                // ControlStationDeviceInfo is always allowed.
                ControlStationDeviceType deviceType = deviceToAddModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
                if (deviceType == ControlStationDeviceType.VacancySensor || deviceType == ControlStationDeviceType.OccupancySensor)
                {
                    // Scans the devices already in this area: one vacancy sensor blocks another
                    // vacancy sensor, and one occupancy sensor blocks another occupancy sensor.
                    // The two kinds do not block each other.
                    foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
                    {
                        if (deviceType == ControlStationDeviceType.VacancySensor && deviceModelView.IsVacancySensor)
                        {
                            return false;
                        }
                        else if (deviceType == ControlStationDeviceType.OccupancySensor && deviceModelView.IsOccupancySensor)
                        {
                            return false;
                        }
                    }
                }
            }

            // Also reached for control station types other than vacancy or occupancy sensors.
            return true;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Adds new empty AreaTemplateModelView to current AreaModelView.
        /// </summary>
        /// <returns></returns>
        public AreaTemplateModelView AddNewAreaTemplate()
        {
            // The template is created once; later calls return the same AssociatedAreaTemplate
            // without going back to Area.
            if (AssociatedAreaTemplate == null)
            {
                // A domain template that already exists is reused through ModelViewCache instead
                // of being replaced.
                if (Area.AssociatedAreaTemplate != null)
                {
                    //This needs to be called when user stars creating new IR from wall IR.
                    AssociatedAreaTemplate = ModelViewCache.GetModelView<AreaTemplateModelView>(Area.AssociatedAreaTemplate);
                }
                else
                {
                    // Only when neither the model view nor the domain area has a template is a new
                    // one created on the domain area.
                    AssociatedAreaTemplate = ModelViewCache.GetModelView<AreaTemplateModelView>(Area.AddNewAreaTemplate());
                }
            }
            return AssociatedAreaTemplate;
        }
        #endregion

        /// <summary>
        /// Raises the change notification of the not calibrated daylighting region count up the area hierarchy.
        /// </summary>
        public void UpdateDaylightingRegionNotCalibratedCount()
        {
            // Notifies listeners on this level first, then repeats the notification on each parent
            // area up to the first parent that is not an AreaModelView, so counts bound at every
            // level are refreshed.
            OnPropertyChanged("DescendantDaylightingRegionNotCalibratedCount");
            AreaModelView parentAreaModelView = ParentModelView as AreaModelView;
            if (parentAreaModelView != null)
            {
                parentAreaModelView.UpdateDaylightingRegionNotCalibratedCount();
            }
        }

        #region public methods

        /// <summary>
        /// Test whether current area is descendant of given possible parent.
        /// </summary>
        /// <param name="possibleParent">area which needs to be checked as parent of current area.</param>
        /// <returns>true if area is descendant of area provided.</returns>
        public bool IsDescendantOf(AreaModelView possibleParent)
        {
            // The test is done on the domain areas, so the result follows the domain hierarchy
            // rather than the model view tree.
            return this.Area.IsDescendantOf(possibleParent.Area);
        }

        /// <summary>
        /// Method to add new area with empty name.
        /// </summary>
        /// <returns>Newly added AreaModelView.</returns>
        public AreaModelView AddNewArea()
        {
            // An empty name goes through the named overload, so trimming, Add mode and link setup
            // are shared.
            return AddNewArea(string.Empty);
        }

        /// <summary>
        /// Method to add new area with empty name at specified index.
        /// </summary>
        /// <param name="index">Index where to add.</param>
        /// <returns>Newly added AreaModelView.</returns>
        public AreaModelView AddNewArea(int index)
        {
            // Forwards to the overload that takes an index and a name, with an empty name.
            return AddNewArea(index, string.Empty);
        }

        /// <summary>
        /// Method to add new area with specified name and device(processor).
        /// </summary>
        /// <param name="processorModelView">Processor to assign with new area.</param>
        /// <returns>Newly added AreaModelView.</returns>
        public AreaModelView AddNewArea(ProcessorModelView processorModelView)
        {
            // Forwards to the overload that takes a name and a processor, with an empty name.
            return AddNewArea(string.Empty, processorModelView);
        }

        /// <summary>
        /// Method to add new area with specified name.
        /// </summary>
        /// <param name="areaName">Area name.</param>
        /// <returns>Newly added AreaModelView.</returns>
        public AreaModelView AddNewArea(string areaName)
        {
            Area area = null;
            // The name is trimmed before the domain area is created, so the stored name never has
            // leading or trailing spaces.
            string validatedName = GetValidatedName(areaName);
            area = Area.AddNewArea(validatedName);
            AreaModelView areaModelView = AreaModelViewCollection.GetModelView(area);
            // The model view is put in Add mode before link setup runs, so the setup calls see the
            // area as newly added.
            areaModelView.Mode = ModelViewModes.Add;
            // Order matters: the area is prepared for link assignment first, then the objects it
            // can assign.
            areaModelView.SetupAreaForLinkAssignment();
            areaModelView.SetupAreaAssignableObjectsForLinkAssignment();
            return areaModelView;
        }

        #endregion

        /// <summary>
        /// Sanitizes the specified name by removing leading and trailing spaces.
        /// </summary>
        /// <param name="name">String to be validated.</param>
        /// <returns>Sanitized string.</returns>
        protected static string GetValidatedName(string name)
        {
            // Null and empty input both return the empty string.
            string validatedName = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                // Trim also turns a whitespace-only name such as "   " into the empty string, and
                // "  Hall 2 " into "Hall 2". Spaces inside the name are kept.
                validatedName = name.Trim();
            }
            return validatedName;
        }
    }
}
