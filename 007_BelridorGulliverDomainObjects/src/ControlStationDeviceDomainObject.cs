/*
 * Represents one wall control station device (keypad, dimmer, thermostat and similar) and works
 * out most of its traits from ModelInfo. ModelInfo comes from the associated device template when
 * one is attached, and from the base class otherwise. Child parts such as sensors, link nodes,
 * zone control UIs, display, ALD sensor and fan-speed settings are built on first access, fetched
 * once and then cached in fields. The HVAC methods place a thermostat in its area as master or
 * companion by running command objects, then raise property-change notifications so views refresh.
 * Gang and engraving properties read the parent ControlStation's device list and this device's
 * SortOrder.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ControlStationDevice : DomainDeviceBase, IFinishedGood, IEngravableItem, IDeviceTemplateUser, ITemplateUser, IAssociationObject<IDeviceTemplateUser, DeviceTemplateReadOnly>, IAssociationObject<ControlStationDevice, ProcessorSystem>, IAreaBasedAssignableObject, IConnectionOwner, IConnectableOwner, IConnectable, IAutoAssociatedController, IPoEPortConnectable, IAssociationObject<IPoEPortConnectable, PoEPort>, IPersonalizableItem, IPresenceDetectionGroupIndicator, IInstanceDataProvider<ControlStationDeviceInstanceData>
    {
        #region Hvac specific

        /// <summary>
        /// Copies the button kit's base model number into customButtonKitModelNumber only when both
        /// ControlStationDeviceInfo and its ButtonKitInfo exist. Otherwise the field keeps whatever
        /// value it already had.
        /// </summary>
        private void InitializeCustomButtonKitModelNumber()
        {
            if (this.ModelInfo.ControlStationDeviceInfo!= null && ModelInfo.ControlStationDeviceInfo.ButtonKitInfo!= null)
            {
                this.customButtonKitModelNumber =
                    this.ModelInfo.ControlStationDeviceInfo.ButtonKitInfo.ModelInfo.BelridorModelNumberBase;
            }
        }
        /// <summary>
        /// True only when both conditions hold: the configured product type passes
        /// IsQuantumOrMyRoomProduct and the device type is a phantom keypad.
        /// </summary>
        private bool IsValidForCommercialPhantomKeypads()
        {
            return (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad());
        }
        /// <summary>
        /// To be Invoked from HVACAdapter: UpdatesDomainProperties
        /// </summary>
        private void AutoAssignHVACControlerAndHVACZone()
        {
            // This default command, built with no zone, runs unless one of the branches below
            // replaces it or sets it to null.
            AddAndAssignThermostatDependentDevicesCommand autoAssignDevicesCommand = (new AddAndAssignThermostatDependentDevicesCommand(this));
            //Task 619804 
            Area area = this.GetAncestorObject(ObjectType.Area) as Area;
            // The first device in the area flagged as master decides the path taken. If there is
            // none, the code looks for a free phantom HVAC zone instead.
            ControlStationDevice masterControlStationDevice =  area.GetControlStationDevices().FirstOrDefault(device => device.IsMasterPalladiomThermostat);

            // Check whether any palladiom thermostat is already added in this area
            if (masterControlStationDevice != null)
            {
                // if added- assign this newly dragged palladiom device to existing master thermostat
                Zone existingHVACZone = masterControlStationDevice.GetZoneControlUIs()[0].AssignedZone;
                // Task 619804: Palladiom Phase III-Master Palladiom placed before a palladiom must be given a master role
                // Making the newly added CSDD as companion thermostat; instead of Zone specified in the constructor.
                // Scenario: Listen Bus Mode- Newly added palladiom CSD is companion thermostat of existing master thermostat;
                //            as "IsMasterThermostat" is false, HVACAdapter::UpdatesDomainProperties doesn't allow to place
                //            subswitch lines in master palladiom; so we get the error: " Subswitchline control assigned without master thermostat".
                // Resolution- Single zone: do as we did earlier, Master control of palladiom devices
                //             Multi zone (split zone): do for all HVAC zones existing in master CSDD
                if(existingHVACZone.IsSingleZonePerAreaAllowed())
                {
                    // Nulling the command stops the default assignment from also running. When the
                    // master's first zone is single-zone-per-area, this device only joins it as a
                    // companion. For a multi-zone master, the default command still runs.
                    autoAssignDevicesCommand = null;
                    SwitchToCompanionThermostat(existingHVACZone);
                }
            }
            else
            {
                // if not present- search whether there is an phantom HVAC zone in the area which is not assigned to any palladiom thermostat
                PhantomHVACZone relatedPhantomHVACZone = area.GetZones().OfType<PhantomHVACZone>().FirstOrDefault(zone => zone.ControllingDevice == null);
                // Only a phantom HVAC zone that has no ControllingDevice is picked up. If none
                // exists, or the zone found is not single-zone-per-area, the default command
                // without a zone runs.
                if (relatedPhantomHVACZone != null)
                {
                    if (relatedPhantomHVACZone.IsSingleZonePerAreaAllowed())
                    {
                        // if null palladiom not present and phantom hvac zone present, then in this case, 
                        // place newly dragged palladiom as master thermostat and assign the phantom hvac zone to this palladiom
                        
                        autoAssignDevicesCommand = new AddAndAssignThermostatDependentDevicesCommand(this, relatedPhantomHVACZone);
                    }
                }
            }
            // Execute the command
            if (autoAssignDevicesCommand != null)
                autoAssignDevicesCommand.Execute();
        }

        /// <summary>
        /// To be Invoked from HVACAdapter: UpdatesDomainProperties
        /// </summary>
        private void AutoAssignHVACZone()
        {
            // Derives a zone name from the area's name that does not clash with existing HVAC
            // zones, and creates the zone under that name.
            string uniqueHVACZoneName = HVACZone.GetUniqueNameForHVACZone((this.GetAncestorObject(ObjectType.Area) as Area).Name);
            Area parentArea = (Area)this.GetAncestorObject(ObjectType.Area);
            // The zone has to exist before the switch leg below, because the switch leg is created
            // already assigned to it.
            PhantomHVACZone phantomHVACZone = parentArea.AddNewPhantomHVACZone(uniqueHVACZoneName);
            // Adding new switch leg in controlstation area and assigning phantom hvac zone to the switch leg.
            SwitchLeg newSL = parentArea.AddNewSwitchLegAndAssign(phantomHVACZone, LoadType.PalladiomHVAC, true);
            // Uses the fixture on the new switch leg's first fixture assignment, so this must come
            // after AddNewSwitchLegAndAssign has assigned the zone and load type.
            newSL.ChildFixtureAssignments[0].AssignedFixture.UpdateHVACFixtureProperties(newSL); // This will cause all the HVAC properties to get updated.
            phantomHVACZone.UniqueID = "1";//UI requirement
            
            // Raise a property change notification to update Zone column
            // without this, Used to Zone column remains empty at the time of adding palladiom device
            this.ChildZoneControlUIs[0].AssignZone(phantomHVACZone);
        }
        

        /// <summary>
        /// Switches to companion thermostat which replaces existing master thermostat. Assigns previous master thermostat HVAC zone to one master thermostat.
        /// If the HVAC zone is unassigned then a new HVAC zone is created and assigned.
        /// </summary>
        /// <param name="zone">
        /// The Palladiom HVAC Zone.
        /// If value is <c>null</c>, this method takes care of creating a new Palladiom HVAC Zone.
        /// </param>
        /// <exception cref="ArgumentException">
        ///     The zone specified by <see paramref="zone" /> does not belong to the same area
        ///     as that of this controlstation. The operation is invalid.
        /// </exception>
        public void SwitchToCompanionThermostat(Zone zone)
        {
            // Story #488203: Problem in updating KTM for change in Master Thermostat
            // DESC:
            // - This function is not getting executed since it is view context
            // - Masters and Companions are displayed in KTM based on the IsMaster property values in ControlStationDevice DomainObject
            // - As the method is view context, the KTM is not getting refreshed
            // RESOLUTION:
            // - Raised a ProoperyChange notification after executing the necessary commands in this method.
            bool initialMasterThermostatStatus = this.IsMasterPalladiomThermostat;
            // The false flag asks the command for the companion role. The zone is handed through,
            // and per the summary a null zone leads to a new one being created.
            UpdateThermostatToMasterOrCompanion updateThermostat = new UpdateThermostatToMasterOrCompanion(this, false, zone);
            updateThermostat.Execute();
            // The notification is raised only when the device really went from master to
            // companion. A call on a device that was already a companion raises nothing.
            if(initialMasterThermostatStatus && this.IsCompanionPalladiomThermostat)
                this.OnPropertyChanged("IsMasterPalladiomThermostat");
        }

        /// <summary>
        /// Switches to master thermostat which replaces existing companion thermostat. 
        /// Assigns companion thermostat HVAC zone to master thermostat.
        /// If the HVAC zone is unassigned then the specified <see cref="phantomHVACZone"/> is made as the HVAC Zone and is assigned to this control station device.
        /// </summary>
        /// <param name="phantomHVACZone">The HVAC zone to be assigned.
        /// The HVAC zone assigned to the new master thermostat will be the phantomHVACZone.
        /// </param>
        /// <exception cref="ArgumentException">
        ///     The zone specified by <see paramref="zone" /> does not belong to the same area
        ///     as that of this controlstation. The operation is invalid.
        /// </exception>
        public void SwitchToMasterThermostat(Zone phantomHVACZone = null)
        {
            // Story #488203: Problem in updating KTM for change in Master Thermostat
            // DESC:
            // - This function is not getting executed since it is view context
            // - Masters and Companions are displayed in KTM based on the IsMaster property values in ControlStationDevice DomainObject
            // - As the method is view context, the KTM is not getting refreshed
            // RESOLUTION:
            // - Raised a ProoperyChange notification after executing the necessary commands in this method.
            bool initialMasterThermostatStatus = this.IsCompanionPalladiomThermostat;
            // The true flag asks the command for the master role. The local name notwithstanding,
            // the flag captured just above records whether the device was a companion before the
            // call.
            UpdateThermostatToMasterOrCompanion updateThermostat = new UpdateThermostatToMasterOrCompanion(this, true, phantomHVACZone);
            updateThermostat.Execute();
            // Notifies only on an actual companion-to-master change. It uses the same property
            // name as the companion switch, because views read IsMasterPalladiomThermostat.
            if(initialMasterThermostatStatus && this.IsMasterPalladiomThermostat)
                this.OnPropertyChanged("IsMasterPalladiomThermostat");
        }

        /// <summary>
        /// Obtains the list of companions added in this area
        /// </summary>
        /// <returns>List of ControlStationDevice objects</returns>
        public List<ControlStationDevice> GetCompanionThermostats()
        {
            // Collects, for every zone this device's zone control UIs are assigned to, the parent
            // devices of all remote zone control UIs on that zone. A device that controls several
            // of these zones remotely is added once per zone.
            List<ControlStationDevice> listOfCompanions = new List<ControlStationDevice>();
            foreach (var zoneControlui in this.ChildZoneControlUIs)
            {
                if (zoneControlui.AssignedZone != null)
                {
                    // Zone control UIs without an assigned zone are skipped, so a device with no
                    // assigned zones gets an empty list.
                    listOfCompanions.AddRange(zoneControlui.AssignedZone.GetAllAssignedZoneControlUIs().Where(ZCUI => ZCUI.IsRemoteZone).Select(ZCUI => ZCUI.ParentControlStationDevice).ToList());
                }
            }
            // The list may include devices in other areas. HasConvertibleCompanionThermostat
            // filters by area for that reason.
            return listOfCompanions;
        }

        /// <summary>
        /// This method checks for the existance of a convertible Companion thermostat in the area.
        /// Companion thermostats which remotely control the zone to which the master is assigned cannot be made into a master.
        /// </summary>
        /// <returns></returns>
        public bool HasConvertibleCompanionThermostat()
        {
            // Compares each companion's ProjectArea ancestor with this device's own by reference.
            // Only companions in the same area count as convertible.
            Area parentArea = this.GetAncestorObject(ObjectType.Area) as Area;
            return (this.GetCompanionThermostats() ?.Exists(csd => csd.GetAncestorObject(ObjectType.Area) == parentArea)) ?? false;
        }

        /// <summary>
        /// Check whether the control station device is the only CSD in the area controlling the
        /// Zone of that Area.
        /// </summary>
        /// <returns></returns>
        public bool ControlsTheOnlyZoneOfTheArea()
        {
            // Looks only at the first zone control UI. With no UIs or no assigned zone, the null
            // chain ends in false.
            Zone assignedZone = this.GetZoneControlUIs()?.FirstOrDefault()?.AssignedZone;

            return assignedZone?.IsSingleZonePerAreaAllowed() ?? false;
        }

        private void SetEngravingAlignmentForFaceplateEngraving()
        {
            // Only the first family category is checked. With no categories, the alignment is left
            // alone.
            if (this.ModelInfo.FamilyCategoryInfoList.Count > 0)
            {
                FamilyType currentFamilyType = this.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
                if (currentFamilyType.IsFaceplateEngravingBelowButtonSupported() &&
                     this.EngravingStyle.FontAlignment == EngravingJustifications.Right)
                {
                    // Right alignment is the only value changed. Left and any other alignment stay
                    // as they are when below-button faceplate engraving is supported.
                    this.EngravingStyle.FontAlignment = EngravingJustifications.Left;
                }
            }
        }

        private void SetHasSchneiderHVAC()
        {
            // Sets HasSchneiderHVAC to true only for the cold-ink button phantom keypad class
            // under the HomeWorks product type. The method never resets the flag to false.
            if ((GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi) && (this.ModelInfo != null && this.ModelInfo.ControlStationDeviceInfo != null)
                && (this.ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassType.ColdInkButtonPhantomKeypad))
            {
                HasSchneiderHVAC = true;
            }
        }

        #endregion

        

        /// <summary>
        /// Gets the Backlight Configurations for this control station device.
        /// </summary>
        /// <returns>The list of Backlight Configurations. <see cref="DeviceExtendedPropertiesData.BacklightConfiguration" /></returns>
        public IReadOnlyList<DeviceExtendedPropertiesData.BacklightConfiguration> BacklightConfigurations
        {
            get
            {
                // Reads the template once into a local, so the null check and the lookup use the
                // same instance.
                var assocTemplate = this.AssociatedTemplate;
                // Backlight is only applicable for newly added control station device
                if (assocTemplate != null)
                {
                    // The template stores a List, which is returned through the read-only
                    // interface without being copied.
                    return assocTemplate.GetProperty<List<DeviceExtendedPropertiesData.BacklightConfiguration>>(
                        Parameter.BacklightConfigurations);
                }
                // A device with no associated template has no backlight configurations, and
                // callers get null rather than an empty list.
                return null;
            }
            set
            {
                // The setter goes through SetProperty by name instead of writing to the template
                // that the getter reads.
                this.SetProperty("BacklightConfigurations", value);
            }
        }

        #region Private properties

        private SensorList ChildSensors
        {
            get
            {
                // Lazy pattern used by every child collection here: on first read the list is
                // built with this device as owner plus a name, then Fetch loads its contents.
                // Later reads return the cached instance without fetching again.
                if (this.childSensors == null)
                {
                    this.childSensors = new SensorList(this, "ChildSensors");
                    this.childSensors.Fetch();
                }
                return this.childSensors;
            }
        }

        #endregion

        public override DeviceFormFactor FormFactor
        {
            get
            {
                // Starts from the base form factor and overrides it only for the device types
                // listed. Every other type, and a missing ControlStationDeviceInfo, keeps the base
                // value.
                var vertiFormFactor = base.FormFactor;
                if (ModelInfo != null && ModelInfo.ControlStationDeviceInfo != null)
                {
                    var csdType = ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
                    switch (csdType)
                    {
                        case ControlStationDeviceType.M1PoECI17ZIGBEEwCTRL:
                            vertiFormFactor = DeviceFormFactor.MaestroThreeSeriesCI17ZIGBEEwCTRL;
                            break;
                        case ControlStationDeviceType.M1PoECI17LUTRONCLEAR:
                            vertiFormFactor = DeviceFormFactor.MaestroThreeSeriesCI17LUTRONCLEAR;
                            break;
                        case ControlStationDeviceType.M1PoECI17ZIGBEEwCTRLMB:
                            vertiFormFactor = DeviceFormFactor.MaestroThreeSeriesCI17ZIGBEEwCTRLMB;
                            break;
                        case ControlStationDeviceType.M1PoECI17LUTRONCLEARMB:
                            vertiFormFactor = DeviceFormFactor.MaestroThreeSeriesCI17LUTRONCLEARMB;
                            break;
                        case ControlStationDeviceType.MaestroOccupancyDualCircuitSwitch:
                            vertiFormFactor = DeviceFormFactor.MaestroOccupancyDualCircuitSwitch;
                            break;
                        case ControlStationDeviceType.M1_POE_HYBRIDKP:
                        case ControlStationDeviceType.M2_POE_HYBRIDKP:
                        case ControlStationDeviceType.M8_POE_HYBRIDKP:
                        case ControlStationDeviceType.M1_POE_EXEC_HYBRIDKP:
                        case ControlStationDeviceType.M2_POE_EXEC_HYBRIDKP:
                        case ControlStationDeviceType.M8_POE_EXEC_HYBRIDKP:
                            //if number of columns is 2, it is a wide field, else it is a normal field.
                            int numberOfColumns = ((ModelAppearanceType.ViertiKeypads)ModelInfo.ModelAppearance).GetNumberOfColumnsForViertiCSD();
                            // The hybrid keypad types default to ViertiKeypads. A model appearance
                            // with exactly 2 columns becomes WideFieldCSD; any other column count
                            // stays ViertiKeypads.
                            vertiFormFactor = DeviceFormFactor.ViertiKeypads;
                            if (numberOfColumns == 2)
                                vertiFormFactor = DeviceFormFactor.WideFieldCSD;
                            break;
                        default:
                            break;
                    }
                }

                return vertiFormFactor;
            }
        }


        public LinkNode ModbusLinkNode
        {
            get
            {
                // Returns the first child link node that both owns its link and is of MODBUS type,
                // or null when there is none.
                return this.ChildLinkNodes.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType == LinkType.MODBUS);
            }
        }

        public bool IsConfiguredForSplitZone
        {
            get
            {
                // Split zone means the device passes IsHWQSPalladiomThermostat and has more than
                // one zone control UI. For example, two UIs on such a thermostat gives true, and
                // one gives false.
                return this.IsHWQSPalladiomThermostat && this.ChildZoneControlUIs.Count > 1;
            }
        }

        private EngravingStyleSingleChild EngravingStyleSingleChild
        {
            get
            {
                // Built and fetched on first access under the name "Button Engraving".
                // EngravingStyle and the alignment fix-up both read through this cached child.
                if (this.engravingStyleSingleChild == null)
                {
                    this.engravingStyleSingleChild = new EngravingStyleSingleChild(this, "Button Engraving");
                    this.engravingStyleSingleChild.Fetch();
                }
                return this.engravingStyleSingleChild;
            }
        }

        /// <summary>
        /// The Engraving style of the device.
        /// </summary>
        public EngravingStyle EngravingStyle
        {
            // Each read returns the single child's current Value, so changes to the child are seen
            // without re-fetching.
            get { return this.EngravingStyleSingleChild.Value; }
        }

        /// <summary>
        /// Gets the available ControlStationDeviceType for this domain object.
        /// </summary>
        public static ReadOnlyCollection<ObjectType> AvailableControlStationDeviceTypes
        {
            get
            {
                // The static list is filled once on first access and shared by all instances.
                // Every call wraps it in a new read-only view, so callers cannot add to it.
                if (ControlStationDevice.controlStationDeviceTypes == null)
                {
                    ControlStationDevice.controlStationDeviceTypes = new List<ObjectType>();
                    ControlStationDevice.controlStationDeviceTypes.Add(ObjectType.MaestroKeypad);
                    ControlStationDevice.controlStationDeviceTypes.Add(ObjectType.SeeTouchKeypad);
                    ControlStationDevice.controlStationDeviceTypes.Add(ObjectType.HomeWorksQSKeypad);
                    ControlStationDevice.controlStationDeviceTypes.Add(ObjectType.OblaniaKeypad);
                    ControlStationDevice.controlStationDeviceTypes.Add(ObjectType.ControlStationDevice);
                }
                return ControlStationDevice.controlStationDeviceTypes.AsReadOnly();
            }
        }

        public BelridorObservableReadOnlyCollection<Led> ObservableLeds
        {
            get
            {
                // Exposes the cached LED list's observable contents for UI binding.
                return this.ChildLeds.GetObservableContents();
            }
        }

        /// <summary>
        /// Reading this property triggers the lazy fetch of ChildSensors on the first call.
        /// </summary>
        public ReadOnlyCollection<Sensor> GetSensors()
        {
            return this.ChildSensors.GetContents();
        }
        

        /// <summary>
        /// Validates if the device serial number is available,
        /// if not then the unique serial number assigning state must be chosen as either serial number allocated for another device or Pending physical devices.
        /// In other words, allocate a serial number for this device.
        /// note: For Lightswitch physical devices, their serial numbers cannot be determined as they are determined only after they are linked to their controllers/receptacles.
        /// This method specifically validates the serial number for such devices. 
        /// </summary> 
        public bool IsSerialNumberStateValid()
        {
            // Invalid only when the serial number is the default of 0 while the state is Verified.
            // Any non-zero number, or any other state, is treated as valid. SerialNumber here is
            // the overridden getter, so a calculated value counts.
            if (this.SerialNumber == default && this.SerialNumberState is SerialNumberState.Verified)
            {
                return false;
            }
            return true;
        }

        public BelridorObservableReadOnlyCollection<Sensor> ObservableSensors
        {
            get
            {
                // Same cached sensor list as GetSensors, exposed as an observable collection.
                return this.ChildSensors.GetObservableContents();
            }
        }

        /// <summary>
        /// Indicates whether it is possible to set engraving for this CSD.
        /// </summary>
        public bool IsDefaultEngravingSupported
        {
            get
            {
                bool isDefaultEngraving = false;
                // Only the first family category decides. It must be RadioPro or CNvcsdk, and no
                // categories means false.
                if (this.ModelInfo.FamilyCategoryInfoList.Count > 0)
                {
                    var FamilyType = this.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
                    isDefaultEngraving = FamilyType == FamilyType.RadioPro || FamilyType == FamilyType.CNvcsdk;
                }

                return isDefaultEngraving;
            }
        }

        /// <summary>
        /// This flag identifies if the control station needs to be treated like a child control component in the
        /// GUI point of view. This allows the control station to be displayed as a control component.
        /// </summary>
        public bool ChildComponentForGUIOnly
        {
            get
            {
                // True only for a device that is not GrafikT and that passes
                // IsDimmerWithDefaultButton, whose button lookup this reuses.
                return ((!IsGrafikT) && (IsDimmerWithDefaultButton));
            }
        }

        public bool HasIRButton
        {
            get
            {
                // IsIRButton is nullable, and a null value counts as false. The result is true if
                // any child button is explicitly an IR button.
                return ChildButtons.Any(button => button.IsIRButton is not null && button.IsIRButton.GetValueOrDefault());
            }
        }

        /// <summary>
        /// To find if current device is a Keypad.
        /// </summary>
        /// <returns>True/False</returns>
        public bool IsKeypad
        {
            get
            {
                return DeviceClassType.IsKeypad();
            }
        }

        /// <summary>
        /// To find if current device is a 2BKeypad.
        /// </summary>
        /// <returns>True/False</returns>
        public bool Is2BKeypad
        {
            get
            {
                // Despite the name, the check matches the listed wall button kit appearances,
                // which include 1-, 2- and 3-button kits. A null ModelAppearance gives false.
                bool isTwoBKeypad = false;
                if (this.ModelAppearance != null)
                {
                    isTwoBKeypad = (this.ModelAppearance.Equals(ModelAppearanceType.seeTouchWallButtonKits.TknSeeTouchWallButtonKit2Button) ||
                                    this.ModelAppearance.Equals(ModelAppearanceType.seeTouchWallButtonKits.TknSeeTouchWallButtonKit3Button) ||
                                    this.ModelAppearance.Equals(ModelAppearanceType.EuroSeeTouchWallButtonKits.EurTknSeeTouchWallButtonKit1Button) ||
                                    this.ModelAppearance.Equals(ModelAppearanceType.EuroSeeTouchWallButtonKits.EurTknSeeTouchWallButtonKit2Button) ||
                                    this.ModelAppearance.Equals(ModelAppearanceType.EuroSeeTouchWallButtonKits.EurTknSeeTouchWallButtonKit3Button) ||
                                    this.ModelAppearance.Equals(ModelAppearanceType.seeTouchWallButtonKits.TknSeeTouchWallButtonKit1ButtonPD3));
                }

                return isTwoBKeypad;
            }
        }

        /// <summary>
        /// Identifies if the Keypad is an Architrave Keypad.
        /// </summary>
        public bool IsArchitraveKeypad
        {
            get
            {
                // Checks only the first family category against the two architrave family types,
                // and gives false when there are no categories.
                return ((ModelInfo.FamilyCategoryInfoList.Count > 0) &&
                        (ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.RadioArchitrave ||
                         ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.PhantomDimmerArchitrave));
            }
        }

        /// <summary>
        /// This is a wired standalone wireless device
        /// </summary>
        public bool IsStandaloneWirelessDevice
        {
            get
            {
                // False when ControlStationDeviceInfo is absent. Otherwise the device type alone
                // decides.
                return (this.ModelInfo.ControlStationDeviceInfo != null &&
                        this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneWirelessDevice());
            }
        }

        /// <summary>
        /// This is a dimmer or switch in control station area.
        /// </summary>
        public bool IsDimmerOrSwitch
        {
            get
            {
                // False when ControlStationDeviceInfo is absent. Otherwise the device type's
                // IsDeviceDimmerOrSwitch decides.
                return (this.ModelInfo.ControlStationDeviceInfo != null &&
                        this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsDeviceDimmerOrSwitch());
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device uses an international wall faceplate.
        /// </summary>
        public bool IsInternationalWallFaceplate
        {
            get
            {
                // Any one of the four checks is enough: the family type, the family group, the
                // international wall plate flag or the guest-room flag.
                return (this.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsTargetCSDSeeTouchInternationalOrEuropeanKeypad() ||
                        this.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType.IsInternationalKeypad() ||
                        this.ModelInfo.ControlStationDeviceInfo.IsPicoInternationalWallPlates ||
                    this.ModelInfo.ControlStationDeviceInfo.IsGuestRoomPico);
            }
        }

        /// <summary>
        /// Return whether the device is a Partial Occupancy Dual Circuit Switch
        /// </summary>
        public bool IsMaestroPartialOccupancyDualCircuitSwitch
        {
            get
            {
                // Requires both the specific model id and the occupancy dual-circuit switch device
                // type. Another model of that type gives false.
                return this.ModelInfo.Id == 3879 && this.ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroOccupancyDualCircuitSwitch();
            }
        }

        /// <summary>
        /// Checks if the device belongs to Std Engraving Finish Group for Palladiom Keypads.
        /// </summary>
        public bool IsStandardEngravingPalladiomKeypad
        {
            get
            {
                // Delegates entirely to the ModelInfo extension, so the result follows whichever
                // ModelInfo is current (template or base).
                return this.ModelInfo.IsStandardEngravingPalladiomKeypad();
            }
        }

        /// <summary>
        /// This is a Large Architrave Keypad
        /// </summary>
        public bool IsLargeAchitraveKeypad
        {
            get
            {
                return ((ModelInfo.FamilyCategoryInfoList.Count > 0) &&
                        (ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.RadioLargeArchitrave ||
                         ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.PhantomDimmerLargeArchitrave));
            }
        }

        /// <summary>
        /// Identifies if a device is a dimmer with a single default button
        /// </summary>
        public bool IsDimmerWithDefaultButton
        {
            get
            {
                bool isDimmerWithDefaultButton = false;
                // Only dimmer-family devices qualify, plus the TURNABLE_DIMMER_PROXY type when the
                // product type is not Quantum or MyRoom. Any other device returns false without
                // looking at buttons.
                if ((this.DeviceFamilyType == DeviceFamily.Dimmer) ||
                    (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() &&
                     this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType ==
                     ControlStationDeviceType.TURNABLE_DIMMER_PROXY))
                {

                    KeypadButton button;
                    if (IsGrafikT)
                    {
                        // For GrafikT, the slider button must also have the Default physical type.
                        // SingleOrDefault throws if more than one button matches.
                        button = ChildButtons.SingleOrDefault(p => p.PhysicalButtonType == PhysicalButtonType.Default && p.IsDimmerOrGrafikTSliderButton);
                    }
                    else
                    {
                        // Otherwise any single dimmer or slider button counts. Two or more matches
                        // make SingleOrDefault throw, and none gives null, which leads to false.
                        button = ChildButtons.SingleOrDefault(p => p.IsDimmerOrGrafikTSliderButton);
                    }

                    if (button != null)
                    {
                        // A matching button makes the result true only while it has at most one
                        // preset assignment. A second preset assignment turns the device into a
                        // normal keypad for ChildComponentForGUIOnly.
                        isDimmerWithDefaultButton = !button.ProgrammingModel.MoreThanOnePresetAssignmentsExist;
                    }
                }
                return isDimmerWithDefaultButton;
            }
        }

        /// <summary>
        /// Engravable Width
        /// </summary>
        public double? EngravableWidth
        {
            // Always null for this device.
            get { return null; }
        }

        public override bool IsCustomQSKeypad
        {
            get
            {
                // Delegates to the ModelInfo check, so a template-supplied ModelInfo takes part in
                // the result.
                return ModelInfo.IsCustomQSKeypad();
            }
        }

        public override bool IsCustomDevice
        {
            get
            {
                // True only when the device type is CUSTOM.
                return this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.CUSTOM;
            }
        }

        public bool IsDownstreamReceptacle
        {
            get
            {
                // Requires receptacle info, and that info must flag downstream. Devices without
                // receptacle info return false.
                return this.ModelInfo.ReceptacleInfo != null && this.ModelInfo.ReceptacleInfo.IsDownstream;
            }
        }

        public bool IsAirTemperatureSensorIncludedInPalladiomThermostat
        {
            get
            {
                // Takes the first MODBUS link node without the link-owner check that
                // ModbusLinkNode applies.
                LinkNode link = ObservableLinkNodes.FirstOrDefault(linknode => linknode.LinkType == LinkType.MODBUS);
                if (link != null && link.LinkAssignedTo != null)
                {
                    // Only the first ThirdPartyDevice on the assigned link is considered.
                    ThirdPartyDevice schneiderDevice = link.LinkAssignedTo.DevicesOnLink.FirstOrDefault(device => device is ThirdPartyDevice) as ThirdPartyDevice;
                    // True when the first sensor connection of that device has at least one
                    // assigned sensor. A missing link, assignment or device gives false.
                    if (schneiderDevice != null && schneiderDevice.ObservableSensorConnections[0].ObservableAssignedSensors.Count > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the device template associated with this control station device.
        /// </summary>
        public DeviceTemplateReadOnly AssociatedTemplate
        {
            get
            {
                // Returns null while no lazy-load wrapper exists, that is, before any template has
                // been set.
                if (this.lazyLoadedAssociatedDeviceTemplate == null)
                {
                    return null;
                }
                return this.lazyLoadedAssociatedDeviceTemplate.Value;
            }
            private set
            {
                // When a wrapper already exists, only its Value is replaced, so the existing
                // wrapper instance stays in place.
                if (this.lazyLoadedAssociatedDeviceTemplate != null)
                {
                    this.lazyLoadedAssociatedDeviceTemplate.Value = value;
                    return;
                }
                // The first assignment creates the wrapper around the given template. A null value
                // still creates the wrapper.
                this.lazyLoadedAssociatedDeviceTemplate = new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly>(value);
            }
        }

        public DeviceTemplateReadOnly GetAssociatedTemplate()
        {
            // Method form of AssociatedTemplate, returning the same lazily loaded value.
            return this.AssociatedTemplate;
        }

        /// <summary>
        /// Gets or sets a value indicating whether can tranfer.
        /// </summary>
        public bool? CanTranfer { get; set; }

        internal override LinkNodeList ChildLinkNodes
        {
            get
            {
                // Fetched once under the name "ChildLinkNodes". ModbusLinkNode reads from this
                // cached list.
                if (this.childLinkNodes == null)
                {
                    this.childLinkNodes = new LinkNodeList(this, "ChildLinkNodes");
                    this.childLinkNodes.Fetch();
                }
                return this.childLinkNodes;
            }
        }

        internal override SwitchLegControllerList ChildSwitchLegControllers
        {
            get
            {
                if (this.childSwitchLegControllers == null)
                {
                    // Built under the name "SwitchLegControllerList" and fetched once, then reused
                    // on every later read.
                    this.childSwitchLegControllers = new SwitchLegControllerList(this, "SwitchLegControllerList");
                    this.childSwitchLegControllers.Fetch();
                }
                return this.childSwitchLegControllers;
            }
        }

        internal override SensorConnectionList ChildSensorConnections
        {
            get
            {
                if (this.childSensorConnections == null)
                {
                    // Built under the name "SensorConnectionList" and fetched once, then reused.
                    this.childSensorConnections = new SensorConnectionList(this, "SensorConnectionList");
                    this.childSensorConnections.Fetch();
                }
                return this.childSensorConnections;
            }
        }

        internal override ZoneControlUIList ChildZoneControlUIs
        {
            get
            {
                if (this.childZoneControlUIs == null)
                {
                    // The HVAC methods index this list, for example the first UI in
                    // AutoAssignHVACZone, and IsConfiguredForSplitZone counts it. The first read
                    // triggers the fetch.
                    this.childZoneControlUIs = new ZoneControlUIList(this, "ZoneControlUIList");
                    this.childZoneControlUIs.Fetch();
                }
                return this.childZoneControlUIs;
            }
        }

        private DisplayComponentSingleChild DisplayComponentSingleChild
        {
            get
            {
                if (this.displayComponentSingleChild == null)
                {
                    // Built under the name "DisplayComponent" and fetched on first access, then
                    // shared by the DisplayComponent getter and setter.
                    this.displayComponentSingleChild = new DisplayComponentSingleChild(this, "DisplayComponent");
                    this.displayComponentSingleChild.Fetch();
                }
                return this.displayComponentSingleChild;
            }
        }
        /// <summary>
        /// Gets Display Componnet belonging to this device.
        /// </summary>
        public DisplayComponent DisplayComponent
        {
            get
            {
                return this.DisplayComponentSingleChild.Value;
            }
            internal set
            {
                // Assigning a value equal to the current one does nothing: the child is not set,
                // no change is raised and the device is not marked dirty.
                if (this.DisplayComponentSingleChild.Value != value)
                {
                    // The child is set before the notification, so listeners reading
                    // DisplayComponent get the new value.
                    this.DisplayComponentSingleChild.Set(value);
                    this.RaisePropertyChangeAndMarkDirty("DisplayComponent");
                }
            }
        }

        private ALDSensorSingleChild ALDSensorSingleChild
        {
            get
            {
                if (this.aldSensorSingleChild == null)
                {
                    this.aldSensorSingleChild = new ALDSensorSingleChild(this, "ALDSensor");
                    this.aldSensorSingleChild.Fetch();
                }
                return this.aldSensorSingleChild;
            }
        }

        private FanSpeedConfigurationSingleChild FanSpeedConfigurationSingleChild
        {
            get
            {
                if (this.fanSpeedConfigurationSingleChild == null)
                {
                    // Built under the name "FanSpeedConfiguration" and fetched on first access.
                    this.fanSpeedConfigurationSingleChild = new FanSpeedConfigurationSingleChild(this, "FanSpeedConfiguration");
                    this.fanSpeedConfigurationSingleChild.Fetch();
                }
                return this.fanSpeedConfigurationSingleChild;
            }
        }

        public FanSpeedConfiguration FanSpeedConfiguration
        {
            get
            {
                return this.FanSpeedConfigurationSingleChild.Value;
            }
            internal set
            {
                // As with DisplayComponent, the update and the dirty mark happen only when the
                // value differs under !=.
                if (this.FanSpeedConfigurationSingleChild.Value != value)
                {
                    this.FanSpeedConfigurationSingleChild.Set(value);
                    this.RaisePropertyChangeAndMarkDirty("FanSpeedConfiguration");
                }
            }
        }
        /// <summary>
        /// Gets the ALD sensor belonging to this device.
        /// </summary>
        public ALDSensor ALDSensor
        {
            get { return this.ALDSensorSingleChild.Value; }
            // The update and the dirty mark happen only when the new sensor differs from the
            // current one under !=. Otherwise the setter is a no-op.
            internal set { if (this.ALDSensorSingleChild.Value != value) { this.ALDSensorSingleChild.Set(value); this.RaisePropertyChangeAndMarkDirty("ALDSensor"); } }
        }

        /// <summary>
        /// Indicates whether the Control Station Device is ganged.
        /// </summary>
        public bool IsGanged
        {
            // Ganged means the parent ControlStation holds more than one device. A single device
            // in its station gives false.
            get { return (((ControlStation)this.BelridorParent).ObservableControlStationDevices.Count > 1); }
        }

        /// <summary>
        /// Indexed position of the Control Station Device in a ganged State
        /// </summary>
        public byte GangPosition
        {
            // The gang position is this device's SortOrder cast to byte. The first device in the
            // station is position 0.
            get { return (byte)this.SortOrder; }
        }

        /// <summary>
        /// Numer of fins that were broken due to ganging of a device.
        /// </summary>
        public byte NumberOfFinsBroken
        {
            get
            {
                // The parent station's device count decides the result: a lone device breaks no
                // fins.
                var numberOfDevicesAtCurrentLevel = ((ControlStation)this.BelridorParent).GetControlStationDevices().Count;
                if (numberOfDevicesAtCurrentLevel == 1)
                {
                    this.numberOfFinsBroken = 0;
                }
                else if (this.GangPosition == 0 || this.GangPosition == numberOfDevicesAtCurrentLevel - 1)
                {
                    // A device at either end of the gang breaks one fin and a middle device breaks
                    // two. With 3 devices, positions 0 and 2 give 1 and position 1 gives 2.
                    this.numberOfFinsBroken = 1;
                }
                else
                {
                    this.numberOfFinsBroken = 2;
                }
                // The value is cached in a field but recomputed on every read, so it follows
                // changes to the gang.
                return this.numberOfFinsBroken;
            }
        }

        public override ModelInfo ModelInfo
        {
            get
            {
                // A template's ModelInfo takes precedence over the one stored on the device. Every
                // property above that reads ModelInfo therefore follows the template when one is
                // attached.
                var template = this.AssociatedTemplate;
                // To be modified if the delta changes are required in ModelInfo
                if (template != null)
                {
                    return template.GetProperty<ModelInfo>(Parameter.ModelInfo);
                }
                else
                {
                    return base.ModelInfo;
                }
            }

            protected set
            {
                // The setter goes through SetProperty by name and does not change the template's
                // ModelInfo. When a template is attached, the getter keeps returning the
                // template's value.
                this.SetProperty("ModelInfo", value);
            }
        }

        public bool IsTouchScreenDevice
        {
            get
            {
                // Gives false when ModelInfo is null instead of throwing.
                return this.ModelInfo?.IsScarletMacawTouchScreenKeypad() ?? false;
            }
        }

        public FaceplateInfo FaceplateModelInfo
        {
            get
            {
                // Faceplate info belongs to the parent ControlStation, so every device in a gang
                // reports the same faceplate.
                return ((ControlStation)this.BelridorParent).FaceplateModelInfo;
            }
        }

        /// <summary>
        /// Calculate the Serial Number if value s not already present.
        /// </summary>
        public override uint SerialNumber
        {
            get
            {
                uint serialNumber = 0;
                // When IsSerialNumberCalculationRequired reports true, the value is computed from
                // the link position on every read and any stored number is ignored. Otherwise the
                // stored base value is returned.
                if (IsSerialNumberCalculationRequired())
                    serialNumber = this.CalculateLinkPositionSerialNumber();
                else
                    serialNumber = base.SerialNumber;
                return serialNumber;
            }
            // The setter always writes the stored base value, even while reads are being
            // calculated.
            set { base.SerialNumber = value; }
        }

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created once per device and then reused.
                if (this.runtimeControlStationDevice == null)
                {
                    this.runtimeControlStationDevice = new RuntimeDomainObjects.ControlStationDeviceRuntimeDomainObject(this);
                }
                return this.runtimeControlStationDevice;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "No issues")]
        public List<EngravingPosition> EngravingPositionList
        {
            get
            {
                // Builds a new list on each read from the parent station's engraving positions.
                List<EngravingPosition> engravingMembers = new List<EngravingPosition>();
                var parentControlStation = this.BelridorParent as ControlStation;
                // Keeps the positions whose StartColumn equals GangPosition + 1, because columns
                // are 1-based while gang positions start at 0. For example, gang position 1 takes
                // column 2, ordered by slot number.
                engravingMembers.AddRange(parentControlStation.ObservableEngravingPositions.Where(engravingPosition => (engravingPosition.PositionInfo as Belridor.Gulliver.InfoObjects.ModelInfo.FaceplateEngravingPositionInfo).StartColumn == this.GangPosition + 1).OrderBy(p => p.EngravingSlotNumber));
                return engravingMembers;
            }
        }

        /// <summary>
        /// Gets the engraving members associated with the CSD or Checks if the CSD is engravable.
        /// </summary>
        private EngravingPositionList EngravingMembers
        {
            get
            {
                if (this.engravingMembers == null)
                {
                    // Built under the name "ChildEngravingPositions" and fetched on first access.
                    this.engravingMembers = new EngravingPositionList(this, "ChildEngravingPositions");
                    this.engravingMembers.Fetch();
                }
                return this.engravingMembers;
            }
        }

        /// <summary>
        /// Story#478758: This Property represents the Auto Controller single item
        /// </summary>
        public bool IsAuto
        {
            get
            {
                // The getter reads the isAuto field directly. The setter below routes the value
                // through SetProperty under the name "IsAuto".
                return this.isAuto;
            }
            set
            {
                this.SetProperty("IsAuto", value);
            }
        }
    }
}
