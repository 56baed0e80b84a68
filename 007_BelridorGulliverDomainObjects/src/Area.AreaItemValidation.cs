/*
 * Works out which area settings must be rechecked when a control station device, an enclosure, an
 * enclosure device or a button group joins or leaves this area, and then runs that recheck. The
 * per-device methods build plain lists of AreaItemType values from model info, product support,
 * feature flags and selected licenses, and add what each child button group's function needs;
 * ValidateAreaItems then acts on the combined list. Other members find rentable spaces whose guest
 * presence detection can be switched off, find an area's rentable spaces by walking up the area
 * tree, move zones out of an area, export area and Hyperion values, and load user-area
 * associations lazily from the project database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects.HyperionSettingProperties;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Area : AssignableObjectBase,
                               ISelfRecursive,
                               IAssociationObject<Area, OccupancyGroup>,
                               IAssociationObject<Area, DaylightingGroup>,
                               IAssociationObject<Area, Processor>,
                               IAssociationObject<Area, NaturalLightOptimizer>,
                               IAssociationObject<Area, AreaTemplate>,
                               IComponent,
                               IAssociationObject<Area, GraphicalSheet>,
                               ILampSettingsContainerOwner,
                               IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>,
                               IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
                               IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
                               IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
                               IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
                               IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
                               IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
                               IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
                               IAreaBasedAssignableObject,
                               ISpaceType,
                               IObjectActivationState,
                               ISharedSceneParent,
                               IGloballyUniquelyIdentifiable,
                               IBelridorCloudSyncable,
                               IMyProjectSyncable,
                               IInstanceDataProvider<AreaInstanceData>
    {
        // Builds the items a control station device affects. The checks are independent, so one
        // device can match several of them and the list may hold duplicates. For example, a keypad
        // whose type is WallStation gets CCI, LockOut, Sequences, TimeClockEnableDisable and
        // SecuredAccessOptions, and then SecuredAccessOptions a second time.
        internal IList<AreaItemType> GetAreaItemToValidateForControlStationDevice(ControlStationDevice controlStationDevice)
        {
            List<AreaItemType> areaItemsToValidate = new List<AreaItemType>();

            // Everything that depends on the device model is gathered only when the product type
            // supports area functions.
            if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
            {
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.KeypadControlStationDevice ||
                    (controlStationDevice.ModelInfo.SystemTypes.HasFlag(SystemTypes.QSProcessor_Or_PHEC) && controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.WallStation))
                {
                    areaItemsToValidate.Add(AreaItemType.CCI);
                }
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.KeypadControlStationDevice)
                {
                    areaItemsToValidate.Add(AreaItemType.LockOut);
                    areaItemsToValidate.Add(AreaItemType.Sequences);
                    areaItemsToValidate.Add(AreaItemType.TimeClockEnableDisable);
                    areaItemsToValidate.Add(AreaItemType.SecuredAccessOptions);
                }
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.WallStation)
                {
                    areaItemsToValidate.Add(AreaItemType.SecuredAccessOptions);
                }
                // LightFunctions and ShadeFunctions are added only for this gateway type, and only
                // while the LightAndShadeFunction feature flag is enabled.
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.DIscoveryQSGWDevice && FeatureFlagType.LightAndShadeFunction.IsFeatureFlagEnabled())
                {
                    areaItemsToValidate.Add(AreaItemType.LightFunctions);
                    areaItemsToValidate.Add(AreaItemType.ShadeFunctions);
                }
                // Every thermostat adds Temperature. Only the occupancy-sensing wall module
                // thermostat adds the occupancy, vacancy and secured-access items as well.
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat())
                {
                    if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.MaestroWirelessWallModuleWithOccThermostatSensor)
                    {
                        areaItemsToValidate.Add(AreaItemType.Occupancy);
                        areaItemsToValidate.Add(AreaItemType.Vacancy);
                        areaItemsToValidate.Add(AreaItemType.OccVacAdvancedSettings);
                        areaItemsToValidate.Add(AreaItemType.SecuredAccessOptions);
                    }
                    areaItemsToValidate.Add(AreaItemType.Temperature);
                }
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroWirelessOccDimmerSwitch())
                {
                    areaItemsToValidate.Add(AreaItemType.Occupancy);
                }
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroWirelessDimmerSwitchSensor())
                {
                    areaItemsToValidate.Add(AreaItemType.Vacancy);
                }
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroOccDimmerSwitch())
                {
                    areaItemsToValidate.Add(AreaItemType.Occupancy);
                }
                if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroOccVacDimmerSwitch())
                {
                    areaItemsToValidate.Add(AreaItemType.Vacancy);
                }

                // Adds the license, time clock, sequence, Hyperion and natural light items when
                // the device is a processor or hangs off an Ethernet link.
                areaItemsToValidate.AddRange(GetAreaItemToValidateForDeviceAssignedToQP3(controlStationDevice));
            }

            // Button group functions are collected even when area functions are not supported,
            // because this loop sits outside the product-type check.
            foreach (var buttonGroup in controlStationDevice.ChildButtonGroups)
            {
                areaItemsToValidate.AddRange(GetAreaItemsToValidateForFunction(buttonGroup));
            }

            return areaItemsToValidate;
        }

        // Combines the items of every device in the enclosure, including each device's processor
        // and Ethernet-link items, and adds a fixed shade-related set for QS shade enclosures.
        // Returns an empty list when the product type does not support area functions.
        internal IList<AreaItemType> GetAreaItemToValidateForEnclosure(Enclosure enclosure)
        {
            List<AreaItemType> areaItemsToValidate = new List<AreaItemType>();

            if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
            {
                foreach (EnclosureDevice enclosureDevice in enclosure.ObservableEnclosureDevices)
                {
                    areaItemsToValidate.AddRange(GetAreaItemToValidateForEnclosureDevice(enclosureDevice));

                    areaItemsToValidate.AddRange(GetAreaItemToValidateForDeviceAssignedToQP3(enclosureDevice));
                }
                if (enclosure.IsQsShade)
                {
                    areaItemsToValidate.AddRange([AreaItemType.Shades,
                                                  AreaItemType.ManualShades,
                                                  AreaItemType.AlenaDrapery,
                                                  AreaItemType.SecuredAccessOptions,
                                                  AreaItemType.Daylight,
                                                  AreaItemType.Hyperion,
                                                  AreaItemType.HyperionOverride,
                                                  AreaItemType.NaturalLightOptimizer,
                                                  AreaItemType.NLOShade
                                                 ]);
                }
            }
            return areaItemsToValidate;
        }

        // Builds the items for one enclosure device from its device info and its enclosure info,
        // and then adds the items of its child button groups. A model can carry both kinds of
        // info, and then both switches contribute.
        internal IList<AreaItemType> GetAreaItemToValidateForEnclosureDevice(EnclosureDevice enclosureDevice)
        {
            List<AreaItemType> areaItemsToValidate = new List<AreaItemType>();

            if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
            {
                if (enclosureDevice.ModelInfo.EnclosureDeviceInfo != null)
                {
                    switch (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                    {
                        case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.BACnetGateway:
                            areaItemsToValidate.Add(AreaItemType.Ethernet);
                            break;
                        // Both phantom device types affect contact-closure output and input. CCO
                        // can be added again below when the device has a CCO switch-leg
                        // controller.
                        case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PhantomQsescsQs:
                        case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PhantomScs:
                            areaItemsToValidate.Add(AreaItemType.CCO);
                            areaItemsToValidate.Add(AreaItemType.CCI);
                            break;
                    }

                    if (enclosureDevice.GetSwitchLegControllers().Any(switchlgController => switchlgController.IsCCOSwitchLegController))
                    {
                        areaItemsToValidate.Add(AreaItemType.CCO);
                    }

                    // Only the first sensor info entry of the model is used to choose the
                    // sensor-related items.
                    if (enclosureDevice.ModelInfo.SensorInfoList.Any())
                    {
                        areaItemsToValidate.AddRange(GetAreaItemToValidateForSensor(enclosureDevice.ModelInfo.SensorInfoList.First().SensorTypes));
                    }

                    if (enclosureDevice.DeviceFamilyType == DeviceFamily.Repeater)
                    {
                        areaItemsToValidate.Add(AreaItemType.CCI);
                    }
                }

                // Gateway and hub enclosure types bring in the guest presence detection items.
                // Enclosure types not listed here add nothing.
                if (enclosureDevice.ModelInfo.EnclosureInfo != null)
                {
                    switch (enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType)
                    {
                        case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.GpdGateway:
                        case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.ClickHospitalityGateway:
                            areaItemsToValidate.AddRange([AreaItemType.GuestPresenceDetection,
                                                          AreaItemType.GPDPropertyManagement,
                                                          AreaItemType.GPDDayNightWelcomScene,
                                                          AreaItemType.HotSOSIntegration]);
                            break;
                        case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.OmegaProGateway:
                            areaItemsToValidate.AddRange([AreaItemType.GuestPresenceDetection,
                                                          AreaItemType.GPDPropertyManagement,
                                                          AreaItemType.HotSOSIntegration]);
                            break;
                        case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.QuantumHubRack:
                            areaItemsToValidate.AddRange([AreaItemType.GuestPresenceDetection,
                                                          AreaItemType.Temperature]);
                            break;
                    }
                }
            }

            // As for control station devices, button group items are gathered regardless of
            // product support.
            foreach (var buttonGroup in enclosureDevice.ChildButtonGroups)
            {
                areaItemsToValidate.AddRange(GetAreaItemsToValidateForFunction(buttonGroup));
            }

            return areaItemsToValidate;
        }

        // Rechecks the given item types for this area. isAdded says whether the triggering object
        // was added or removed. When Partitioning is among the items, each partition wall linked
        // to this area also rechecks partitioning for its own associated areas.
        public void ValidateAreaItems(bool isAdded, IEnumerable<AreaItemType> itemsToValidate)
        {
            // The sequence is enumerated more than once in this method, first into an array and
            // then by Contains, so a lazy query passed in will run again.
            ValidateAreaItemType(isAdded, itemsToValidate.ToArray());
            if (itemsToValidate.Contains(AreaItemType.Partitioning))
            {
                GetAssignedPartitionWallAreaAssociations().ToList().ForEach(areaAssoc =>
                {
                    (areaAssoc.BelridorParent as PartitionWall).ValidatePartitioningForAssociatedAreas(isAdded);
                });
            }
        }

        // Returns the items a button group's template function affects. Only groups that have a
        // standalone QS template and whose logical type is Buttons are considered; any other group
        // gives an empty list. The parent and grandparent decide whether the group belongs to a
        // control station device or sits under an enclosure.
        internal IList<AreaItemType> GetAreaItemsToValidateForFunction(ButtonGroup buttonGroup)
        {
            List<AreaItemType> areaItemsToValidate = new List<AreaItemType>();

            if (buttonGroup.StandAloneQSTemplateButtonGroupInfo != null
                && buttonGroup.LogicalButtonTypes == LogicalButtonTypes.Buttons)
            {
                // The grandparent is tried as an enclosure and the parent as a control station
                // device; a cast that does not match gives null, so that branch is skipped.
                var enclosure = buttonGroup.BelridorParent.BelridorParent as Enclosure;
                var controlStationDevice = buttonGroup.BelridorParent as ControlStationDevice;

                // A non-Palladiom device with a Scene or RaiseLower function maps to its
                // manual-control item type through the helper.
                if (controlStationDevice != null
                    && controlStationDevice.DeviceClassType != DeviceClassType.Palladiom
                    && (buttonGroup.StandAloneQSTemplateButtonGroupInfo.FunctionType.HasFlag(AreaControlFunctionType.Scene) ||
                        buttonGroup.StandAloneQSTemplateButtonGroupInfo.FunctionType.HasFlag(AreaControlFunctionType.RaiseLower)))
                {
                    areaItemsToValidate.Add(AreaItemTypeHelperMethods.GetAreaItemTypeForManualControlFunctionType(buttonGroup.StandAloneQSTemplateButtonGroupInfo.FunctionType));
                }
                else if (controlStationDevice != null
                         && buttonGroup.StandAloneQSTemplateButtonGroupInfo.FunctionType.HasFlag(AreaControlFunctionType.Delay)
                         && controlStationDevice.DeviceClassType == DeviceClassType.Palladiom)
                {
                    areaItemsToValidate.Add(AreaItemType.SecuredAccessOptions);
                }
                else if (enclosure != null
                         && enclosure.ModelInfo.EnclosureDeviceInfo != null
                         && (enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PhantomQsescsQs
                             || enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PhantomScs))
                {
                    // Nothing has been added to the list before this branch, so this check always
                    // passes and CCI is always added here.
                    if (areaItemsToValidate.Count == 0)
                    {
                        areaItemsToValidate.Add(AreaItemType.CCI);
                    }
                }

                // The template id mapping is applied in every case, on top of whichever branch
                // above matched.
                areaItemsToValidate.AddRange(GetAreaItemsForStandAloneQSTmpltBtnGrpInfo(buttonGroup.StandAloneQSTemplateButtonGroupInfo.Id));
            }

            return areaItemsToValidate;
        }

        // Maps a template button group info id to a fixed set of item types. Ids not listed return
        // an empty list; for example, 73 and 108 both return only Sequences, and 124 returns five
        // items.
        internal List<AreaItemType> GetAreaItemsForStandAloneQSTmpltBtnGrpInfo(uint templateButtonGroupInfoId)
        {
            List<AreaItemType> areaItemTypes = new List<AreaItemType>();

            switch (templateButtonGroupInfoId)
            {
                case 125:
                    areaItemTypes.Add(AreaItemType.Occupancy);
                    areaItemTypes.Add(AreaItemType.Vacancy);
                    break;
                case 126:
                    areaItemTypes.Add(AreaItemType.Vacancy);
                    break;
                case 70:
                    areaItemTypes.Add(AreaItemType.Partitioning);
                    break;
                case 124:
                    areaItemTypes.Add(AreaItemType.Sequences);
                    areaItemTypes.Add(AreaItemType.LockOut);
                    areaItemTypes.Add(AreaItemType.PanicMode);
                    areaItemTypes.Add(AreaItemType.TimeClockEnableDisable);
                    areaItemTypes.Add(AreaItemType.CCI);
                    break;
                case 2:
                case 60:
                    areaItemTypes.Add(AreaItemType.CCI);
                    break;
                case 71:
                    areaItemTypes.Add(AreaItemType.LockOut);
                    break;
                case 74:
                    areaItemTypes.Add(AreaItemType.PanicMode);
                    break;
                case 73:
                case 108:
                    areaItemTypes.Add(AreaItemType.Sequences);
                    break;
            }

            return areaItemTypes;
        }

        // Applies when the device is a processor, or when its link to the communications master is
        // of type Ethernet. Any other device returns an empty list.
        private List<AreaItemType> GetAreaItemToValidateForDeviceAssignedToQP3(DomainDeviceBase domainDevice)
        {
            var areaItemsToValidate = new List<AreaItemType>();

            if ((domainDevice.LinkToCommunicationsMasterDevice != null
                 && domainDevice.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.Ethernet)
                 || domainDevice.IsProcessor)
            {
                // Walks every license enum value and keeps the mapped item type when that license
                // bit is set in the selected project licenses and the mapping is not None. For
                // example, with two selected licenses that both map to an item, two items are
                // added.
                foreach (RentaTiawareLicenseType type in Enum.GetValues(typeof(RentaTiawareLicenseType)))
                {
                    AreaItemType areaItemType = AreaItemTypeHelperMethods.GetAreaItemTypeForRentaTiawareLicenseType(type);
                    if ((areaItemType != AreaItemType.None) && (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & type) != 0)
                    {
                        areaItemsToValidate.Add(areaItemType);
                    }
                }

                // BACnetIntegration is added only for a processor that has BACnet enabled, on top
                // of the licensed items.
                if (domainDevice is Processor && ((Processor)domainDevice).IsBACnetEnabled)
                {
                    areaItemsToValidate.Add(AreaItemType.BACnetIntegration);
                }
                // These four items are always added for a processor or an Ethernet-linked device,
                // whatever the licenses are.
                areaItemsToValidate.AddRange([AreaItemType.TimeClockEnableDisable,
                                              AreaItemType.Sequences,
                                              AreaItemType.Hyperion,
                                              AreaItemType.NaturalLightOptimizer]);
            }
            return areaItemsToValidate;
        }

        // Passes the license re-evaluation for the load type straight to the shared license
        // manager.
        private void ReEvaluateLicenseForLoadType(LoadType loadType)
        {
            QuantumLicenseManager.Instance.ReEvaluateLicenseForLoadType(loadType);
        }
        // Creates a sequence through the add-child command and returns the last child sequence of
        // the area the command returns. This relies on the new sequence being appended at the end.
        public Sequence AddNewSequence()
        {
            var areaParentObject = new Commands.AddNewChildCommand(this, ObjectType.Sequence).Execute() as Area;
            return areaParentObject.ChildSequences[^1];
        }
        // Same as the overload above, but passes the requested name to the command.
        public Sequence AddNewSequence(string sequenceName)
        {
            var areaParentObject = new Commands.AddNewChildCommand(this, ObjectType.Sequence, sequenceName).Execute() as Area;
            return areaParentObject.ChildSequences[^1];
        }

        /// <summary>
        /// Evaluates and returns RentableSpaces that validate the requirements for disabling Guest Presence Detection (GPD).
        /// </summary>
        /// <remarks>
        /// The method identifies RentableSpaces that would meet the criteria for disabling Guest Presence Detection:
        /// The RentableSpace must have Guest Presence Detection enabled. 
        /// It's associated Presence Detection Group must be exclusively linked to Doors and Occupancy Groups that are linked to this particular Area, 
        /// meaning switching off GPD will not impact any other Areas.
        /// The evaluation is for this Area and all its descendant Areas.
        /// </remarks> 
        /// <returns>A collection of RentableSpace objects that meet the criteria for disabling GPD.
        /// </returns>
        public IEnumerable<RentableSpace> GetRentableSpacesToDisableGPD()
        {
            // Walks only the leaf areas under this area, collecting the doors and occupancy groups
            // they use, and then tests every rentable space across all processor systems of the
            // domain against those sets.
            List<RentableSpace> rentableSpaceEligibleToDisableGPD = new List<RentableSpace>();
            // The result of this call is discarded; it runs before the rentable spaces are read.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.RentableSpace);
            var doorsInSelectedAreas = new HashSet<Door>();
            var occGroupsInSelectedAreas = new List<OccupancyGroup>();

            var leafAreas = GetAllLeafAreas(true);
            foreach (Area leafArea in leafAreas)
            {
                doorsInSelectedAreas.UnionWith(leafArea.ObservableDoors);

                // Door-position sensors on phantom enclosure devices count as doors of the area
                // only when they are flagged as room door sensors; the door associated with each
                // such sensor is added.
                foreach (var enclosureDevice in leafArea.GetAllEnclosureDevices().Where(ed =>
                                                    ed.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PhantomQsescsQs ||
                                                    ed.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PhantomScs))
                {
                    doorsInSelectedAreas.UnionWith(enclosureDevice.GetAssignedSensors(SensorTypes.DoorPosition)
                                                   .Where(sensor => sensor.IsMyRoomDoorSensor)
                                                   .Select(sensor => sensor.AssociatedDoor));
                }

                // Adds the occupancy group each leaf area is assigned to, one entry per leaf area.
                occGroupsInSelectedAreas.Add(leafArea.OccupancyGroupAssignedTo);
            }

            foreach (var rentableSpace in Domain.GetChildProcessorSystems().SelectMany(system => system.ObservableRentableSpaces))
            {
                if (rentableSpace.IsPresenceDetectionEnabled)
                {
                    // Only the first presence detection group of the rentable space is tested.
                    var presenceDetectionGroup = rentableSpace.GetChildPresenceDetectionGroups().FirstOrDefault();
                    // A space qualifies when either test passes: all of its doors lie in the
                    // collected doors, or all of its occupancy groups that have an occupancy
                    // sensor lie in the collected groups. All returns true on an empty sequence,
                    // so a group with no associated doors qualifies through the first test.
                    if (presenceDetectionGroup.GetAssociatedDoors().All(doorsInSelectedAreas.Contains)
                        || presenceDetectionGroup.GetAssociatedOccupancyGroupsWithOccSensor().All(occGroupsInSelectedAreas.Contains))
                    {
                        rentableSpaceEligibleToDisableGPD.Add(rentableSpace);
                    }
                }
            }
            return rentableSpaceEligibleToDisableGPD;
        }

        // Returns the rentable spaces linked directly to this area. When there are none, it asks
        // the nearest ancestor area, recursing upward; a root area with no links returns an empty
        // sequence. The direct result is a lazy projection over the association list.
        public IEnumerable<RentableSpace> GetAssociatedRentableSpaces()
        {
            if (AssignedRentableSpaceAreaAssociations.Any())
            {
                return AssignedRentableSpaceAreaAssociations.Select(assoc => assoc.BelridorParent as RentableSpace);
            }
            else
            {
                if (!IsRoot)
                {
                    var parentArea = this.GetAncestorObject(ObjectType.Area) as Area;
                    return parentArea.GetAssociatedRentableSpaces();
                }
            }
            return Enumerable.Empty<RentableSpace>();
        }
        // For each device, moves every zone assigned through its zone controls into the area that
        // contains the device. The log text ties this move to deleting this area.
        public IList<ControlStationDevice> MoveZoneToItsControllerArea(IEnumerable<ControlStationDevice> devices)
        {
            IList<ControlStationDevice> notMovedDevices = new List<ControlStationDevice>();
            foreach (ControlStationDevice device in devices)
            {
                // The target is the device's nearest ancestor area, looked up once per device.
                var parentArea = device.GetAncestorObject(ObjectType.Area) as Area;
                foreach (Zone zone in device.GetZoneControlUIs().Select(zoneControl => zoneControl.AssignedZone))
                {
                    try
                    {
                        Log.LogInformation("Moving Zone: {ZonePath} to area: {ParentAreaId}:{ParentAreaName} before deleting area: {AreaId}:{AreaName}", zone.Path.FullPathWithoutProcessorSystemName, parentArea.Id, parentArea.Name, this.Id, this.Name);
                        parentArea.MoveZone(zone);
                    }
                    catch (Exception ex)
                    {
                        // A failed move is logged and the device is recorded, and the remaining
                        // zones are still tried. A device with several failed zones is added once
                        // per failure, so the returned list can hold duplicates.
                        notMovedDevices.Add(device);
                        Log.LogError(ex, "Failed to move zone {ZonePath} while deleting the area: {AreaId}:{AreaName}", zone.Path.FullPathWithoutProcessorSystemName, this.Id, this.Name);
                    }
                }
            }

            return notMovedDevices;
        }

        /// <summary>
        /// Retrieves exportable data for the Area, including properties marked with the Exportable attribute. This method collects the values of all exportable properties,
        /// including those from related HyperionSettings, and returns them as a list of key-value pairs. 
        /// </summary>
        /// <returns>A list of key-value pairs where the key is the exportable property name and the value is the property value.</returns>
        internal override List<KeyValuePair<string, object>> GetExportableData()
        {
            // Collects both public and non-public instance properties of the runtime type that
            // carry the Exportable attribute directly; the false argument means inherited
            // attribute definitions are not considered.
            List<System.Reflection.PropertyInfo> exportableProperties = GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                        .Where(property => property.IsDefined(typeof(Exportable), false)).ToList();
            if (HyperionSettings != null)
            {
                // The Hyperion settings properties are added only when settings exist, and only
                // their public ones, since GetProperties is called without binding flags.
                exportableProperties.AddRange(HyperionSettings.GetType().GetProperties().Where(property => property.IsDefined(typeof(Exportable), false)));
            }
            List<string> exportablePropertyNames = ImportExportCsvUtility.HyperionSettingsPropertyNames;
            List<KeyValuePair<string, object>> exportableData = new List<KeyValuePair<string, object>>();
            List<string> areaPropertyNames = ImportExportCsvUtility.AreaPropertyNames;
            // The output always has one entry per name in the Hyperion settings name list, in that
            // order. A name that is not also in the area name list gets a null value without any
            // lookup.
            foreach (string exportablePropertyName in exportablePropertyNames)
            {
                object propertyValue = null;
                if (areaPropertyNames.Contains(exportablePropertyName))
                {
                    propertyValue = GetAreaPropertyValue(exportableProperties, exportablePropertyName);
                }
                exportableData.Add(new KeyValuePair<string, object>(exportablePropertyName, propertyValue));
            }
            return exportableData;
        }

        // Finds the collected property whose Exportable attribute name equals the requested name
        // and reads it. A property declared on Area is read from this object. A property declared
        // on the Hyperion settings type is read through AreaHyperionSettings, and only when at
        // least one shade group of the area is affected by Hyperion. Every other case returns
        // null.
        internal object GetAreaPropertyValue(List<System.Reflection.PropertyInfo> propertyInfos, string exportablePropertyName)
        {

            object propertyValue = null;
            // Every property in the list carries the attribute, because it was filtered on that
            // attribute, so the cast attribute is not null here.
            System.Reflection.PropertyInfo propertyInfo = propertyInfos.FirstOrDefault(property => ((Exportable)Attribute.GetCustomAttribute(property, typeof(Exportable))).Name == exportablePropertyName);
            if (propertyInfo != null)
            {
                // DeclaringType must equal Area exactly, so an exportable property declared on a
                // base class matches neither branch and exports as null.
                if (propertyInfo.DeclaringType == typeof(Area))
                {
                    propertyValue = propertyInfo.GetValue(this);
                }
                else if (propertyInfo.DeclaringType == HyperionSettings.GetType())
                {
                    if (ObservableShadeGroups.Any(shadeGroup => shadeGroup.IsAffectedbyHyperion))
                    {
                        propertyValue = AreaHyperionSettings.GetPropertyValue(exportablePropertyName);
                    }
                }
            }
            return propertyValue;
        }

        // Loads the associations from the database on first access and caches them in the backing
        // field for later calls.
        private AssociationList<UserAreaAssociation, Area> UserAreaAssociations
        {
            get
            {
                if (associatedUserAreaAssociations == null)
                {
                    this.FetchUserAreaAssociationsForThisArea();
                }

                return associatedUserAreaAssociations;
            }
        }

        public ReadOnlyCollection<UserAreaAssociation> GetUserAreaAssociationsForThisArea()
        {
            return UserAreaAssociations.GetContents();
        }

        // Builds the association list and, for an area that is already saved, fills it from the
        // project database. Events are suppressed and the dirty state is saved first, so that
        // loading is not seen as a user edit. Both are restored at the end.
        private void FetchUserAreaAssociationsForThisArea()
        {
            var isDirty = this.IsDirty;

            var previousSuppressEvent = SuppressEvent;
            SuppressEvent = true;

            // The list is replaced before the query runs, so a new area ends up with an empty,
            // non-null list and is never queried.
            associatedUserAreaAssociations = new AssociationList<UserAreaAssociation, Area>(this, "UserAreaAssociations");

            if (!IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_UserAreaAssociationsForArea"))
                {
                    dbProvider.Add("@InpAreaAssociatedToID", Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Reuses a cached association when one exists. Its dirty flag is read
                        // before assigning, so that assigning does not hide unsaved changes made
                        // earlier.
                        var currentUserAreaAssociation = UserAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        var currentUserAreaAssociationIsDirty = currentUserAreaAssociation.IsDirty;
                        this.AssignItemInternal(currentUserAreaAssociation);

                        // Only associations that were clean before being assigned are marked clean
                        // again. All of them are marked old, because they came from the database.
                        if (!currentUserAreaAssociationIsDirty)
                        {
                            currentUserAreaAssociation.MarkClean();
                        }
                        currentUserAreaAssociation.MarkOld();
                    }

                }
            }

            // Assigning items can mark the area dirty; it is reset only when the area was clean
            // before loading.
            if (!isDirty)
            {
                MarkClean();
            }
            SuppressEvent = previousSuppressEvent;
        }

        // Copies the associations into a separate list before deleting them, so each Delete call
        // does not change the sequence being iterated. Reading the property first loads the
        // associations if they have not been loaded yet.
        private void DeleteUserAreaAssociationsIfAnyForThisArea()
        {
            List<UserAreaAssociation> tempList = new List<UserAreaAssociation>();
            tempList.AddRange(this.UserAreaAssociations.GetContents());

            foreach (UserAreaAssociation userAreaAssociation in tempList)
            {
                userAreaAssociation.Delete();
            }

            tempList.Clear();
        }

        // Registers the getter, setter, unassign and loader delegates for the natural light
        // optimizer link. The unassign delegate is chosen when this runs: it is the null delegate
        // if no optimizer is loaded, or else the currently loaded optimizer's UnassignArea, and it
        // is not updated if the optimizer changes later.
        void IAssociationObject<Area, NaturalLightOptimizer>.SetAssociationCallback(AssociationCallbackMethods<Area, NaturalLightOptimizer> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(this.GetAssociatedNaturalLightOptimizer,
                                               this.SetAssociatedNaturalLightOptimizer,
                                               this.LazyLoadedAssociatedNaturalLightOptimizer == null ? callbackMethods.NullUnassignDelegate : this.LazyLoadedAssociatedNaturalLightOptimizer.UnassignArea,
                                               this.LoadAssociatedNaturalLightOptimizer);
        }

        // Stores the loaded optimizer in the lazily loaded field only when it differs from the
        // current NaturalLightOptimizer value; otherwise the field is left as it is.
        private void LoadAssociatedNaturalLightOptimizer(NaturalLightOptimizer naturalLightOptimizer)
        {
            if (this.NaturalLightOptimizer != naturalLightOptimizer)
            {
                this.LazyLoadedAssociatedNaturalLightOptimizer = naturalLightOptimizer;
            }
        }
        // Returns the lazily loaded optimizer field as it is, without triggering any load.
        internal NaturalLightOptimizer GetAssociatedNaturalLightOptimizer()
        {
            return this.LazyLoadedAssociatedNaturalLightOptimizer;
        }
    }
}
