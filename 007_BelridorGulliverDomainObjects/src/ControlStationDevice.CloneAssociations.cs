/*
 * Gives keypad and thermostat devices two jobs: choosing which HVAC zones a thermostat may join,
 * and copying a device onto its clone during copy and paste. Zone selection gathers HVAC zones
 * from the areas in scope for the device's area kind, keeps only zones that already have a
 * ZoneControlUI and are not full of remote ones, and always keeps the device's own zone. Copying
 * runs in two phases that share ClipboardContext.Instance: CopySingleChildPropertyInternal copies
 * values onto a clone whose children already exist, and CloneAssociations later rewires links
 * through the clipboard Cache of source-to-clone mappings. The paste-special Options in that
 * context decide which inputs, outputs and functions follow, and AddMappingForClonedChilds feeds
 * the Cache before associations are cloned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This DO represents ControlStation (aka Keypad) device
    /// Represents a device that is made up of a group of similar features grouped in a button and button group.
    /// Any keypad like stationone, maestro wired keypad, Wall mount button,graphic eye, etc., are inherited
    /// from this class.
    /// </summary>
    public partial class ControlStationDevice : DomainDeviceBase, IFinishedGood, IEngravableItem, IDeviceTemplateUser, IConnectionOwner, 
                                                 IAutoAssociatedController, IPoEPortConnectable, IPersonalizableItem
    {
        #region Privates

        /// <summary>
        /// Fetches the PDGroupPDIndicatorAssociations objects assigned to the DO
        /// </summary>
        private void FetchAssignedPDGroupPDIndicatorAssociations()
        {
            // The dirty flag is captured first so that loading stored associations into a fresh
            // list does not leave a previously clean object marked as edited.
            bool originalIsDirty = this.IsDirty;
            this.assignedPDGroupPDIndicatorAssociations =
                new AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>(this,
                "PDGroupPDIndicatorAssociationsAssignedToAssociatedObjects");
            // A new object has no stored associations yet, so it keeps an empty list.
            if (!this.IsNew)
            {
                foreach (PDGroupPDIndicatorAssociation assignedFindMe in PDGroupPDIndicatorAssociation.FetchPDGroupPDIndicatorAssociationsForADevice(this.Id))
                {
                    this.assignedPDGroupPDIndicatorAssociations.LoadItem(assignedFindMe);
                }
            }
            if (!originalIsDirty)
            {
                // Only restores the clean state when the object was clean before the fetch; an
                // object that already had edits stays dirty.
                this.MarkClean();
            }
        }

        /// <summary>
        /// Gets a list of HVAC zones carrying out the priority defined in the design document.
        /// </summary>
        /// <returns>List<Zone></returns>
        public List<Zone> GenerateAvailableHVACZonesInSameSubsystem()
        {
            // The thermostat's parent's parent is the Area that decides the search scope; an area
            // that is neither non-templated nor a template adds nothing here and the result holds
            // only the device's own zone.
            List<Zone> availableMasterThermostatZones = new List<Zone>();
            var parent = (Area)BelridorParent.BelridorParent;
            if (parent.IsNonTemplatedArea)
            {
                // For a non-templated area the scope is project-wide: every leaf non-templated
                // area under the first domain's root area, so a thermostat can join an HVAC zone
                // in any such area.
                List<Area> scopedCanvasAreas = Project.Fetch().GetDomains().First().RootArea.GetAllChildAreas(false).Where(areaDO => areaDO.IsLeaf && areaDO.IsNonTemplatedArea).ToList();
                scopedCanvasAreas.SelectMany(areaDO => areaDO.GetZonesOfControlType(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.HeatingVentilationAirConditioning)).ToList().ForEach(zone =>
                                                                                                                                                                            AddZoneInAvailableMasterThermostatZones(availableMasterThermostatZones,
                                                                                                                                                                            zone));
            }
            else if (parent.IsTemplateArea)
            {
                // A template area under a multi-connected area shares zones with its sibling leaf
                // areas, so the search widens to every leaf child of that parent.
                if (parent.IsAreaIsChildOfMultiConnectedArea)
                {
                    Area multiConnectedArea = (Area)parent.BelridorParent;
                    List<Area> scopedClassicAreas = multiConnectedArea.GetAllChildAreas(false).Where(areaDO => areaDO.IsLeaf).ToList();
                    foreach (Area currentArea in scopedClassicAreas)
                    {
                        IList<Zone> zones = currentArea.GetZonesOfControlType(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.HeatingVentilationAirConditioning);
                        foreach (Zone zone in zones)
                        {
                            AddZoneInAvailableMasterThermostatZones(availableMasterThermostatZones, zone);
                        }
                    }
                }
                else
                {
                    // A standalone template area only offers its own HVAC zones.
                    IList<Zone> zones = parent.GetZonesOfControlType(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.HeatingVentilationAirConditioning);
                    foreach (Zone zone in zones)
                    {
                        AddZoneInAvailableMasterThermostatZones(availableMasterThermostatZones, zone);
                    }
                }
            }

            // The filter in AddZoneInAvailableMasterThermostatZones can also drop the current
            // zone, for example when it already holds three remote ZoneControlUIs, so it is added
            // back here; this assumes the device has at least one ZoneControlUI.
            if (!availableMasterThermostatZones.Contains(this.GetZoneControlUIs()[0].AssignedZone))// This condition is added to handle case when CS device is assigned to a zone which is not in Area Level List.
            {
                availableMasterThermostatZones.Add(this.GetZoneControlUIs()[0].AssignedZone);
            }

            return availableMasterThermostatZones;
        }
    
        /// <summary>
        /// Add zone in available Master Thermostat Zones list.
        /// Condition is checked if zone has or had any child ZoneControlUI, has any non remote ZoneControlUI
        /// or acheive maximum limit for remote ZoneControlUI in Master Thermostat
        /// </summary>
        /// <param name="availableMasterThermostatZones">list of available Zones</param>
        /// <param name="zone">new zone to be added in availableMasterThermostatZones list</param>
        private void AddZoneInAvailableMasterThermostatZones(List<Zone> availableMasterThermostatZones, Zone zone)
        {
            // A zone qualifies only when it is not already listed, has at least one assigned
            // ZoneControlUI to act as its thermostat, and still has room for a remote one.
            if (!availableMasterThermostatZones.Contains(zone) && zone.GetAllAssignedZoneControlUIs().Count > 0 && !MaxLimitReachedForCompanionThermostat(zone))
            {
                availableMasterThermostatZones.Add(zone);
            }
        }

        /// <summary>
        /// Check Maximum limit to be occupied by one Remote ZoneControlUI in Master Thermostst.
        /// </summary>
        /// <param name="zone">Zone which contains remote ZoneControlUIs</param>
        /// <returns>true: if maximum limit is reached, else false</returns>
        private bool MaxLimitReachedForCompanionThermostat(Zone zone)
        {
            bool isMaxLimitReached = false;
            // The zone counts as full when exactly three of its assigned ZoneControlUIs are
            // remote; with two remote and one local the count is 2, so the zone stays available.
            if( zone.GetAllAssignedZoneControlUIs().Where(zUI => zUI.IsRemoteZone).Count() == 3) 
            {
                isMaxLimitReached = true;
            }
            return isMaxLimitReached;
        }

        /// <summary>
        /// This method validate whether the back box is available in child available options for this control station device.
        /// </summary>
        /// <returns></returns>
        private bool IsBackBoxIncluded()
        {
            // Looks up the model's first back-box option type and reports whether any child option
            // of this device uses that option's model info id.
            return ChildAvailableOptions.Any(c => c.AvailableOptionalModelInfo.Id ==
            ModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(a => a.AvailableOptionalModelType.IsBackBox()).AvailableOptionalModelInfoId);
        }

        /// <summary>
        /// This method clone all the child available options exists in the clipboard variant if the same is not present in this device (in the clipboard only). 
        /// Also,this method set the copy properties of all availableOptions according to the source availableOptions.(Ref: PP-15557)
        /// </summary>
        /// <param name="clonedDomainObject"></param>
        private void CloneChildAvailableOptionInSync(ControlStationDevice clonedDomainObject)
        {
            // Works on a snapshot so that deleting options from the clone does not change the
            // collection being enumerated; options on the clone whose model info id the source
            // lacks are removed first.
            foreach (var targetAvailableOption in clonedDomainObject.ChildAvailableOptions.ToList())
            {
                if (ChildAvailableOptions.FirstOrDefault(availableOption => availableOption.AvailableOptionalModelInfo.Id == targetAvailableOption.AvailableOptionalModelInfo.Id)
                    == null)
                {
                    targetAvailableOption.Delete();
                }
            }
            // Then every source option either copies its values onto the clone's option with the
            // same model info id or, when the clone has none, is pasted into the clone, so both
            // sides end up with the same set.
            foreach (var sourceAvailableOption in this.ChildAvailableOptions)
            {
                AvailableOption cloneAvailableOption = clonedDomainObject.ChildAvailableOptions.
                                                       FirstOrDefault(availableOption => availableOption.AvailableOptionalModelInfo.Id == sourceAvailableOption.AvailableOptionalModelInfo.Id);
                if (cloneAvailableOption != null)
                {
                    sourceAvailableOption.CopySingleChildProperty(cloneAvailableOption);
                }
                else
                {
                    sourceAvailableOption.PasteIn(clonedDomainObject);
                }
            }
        }

        /// <summary>
        /// Copies assigned HVAC device and Zone.
        /// </summary>
        /// <param name="newClonedDevice">New cloned ControlStationDevice</param>
        /// <param name="copyPrograming">if true - copy programing else if false - Landscape like copying</param>
        private void CopyAssociatedHVACDeviceAndHVCZone(ControlStationDevice newClonedDevice, bool copyPrograming)
        {
            // The clone is expected to carry its own third-party device whenever the source has
            // one; its properties are copied across.
            ThirdPartyDevice sourceAssignedThirdPartyDevice = this.GetAssignedThirdPartyDevice();
            ThirdPartyDevice targetThirdPartyDevice = null;
            if (sourceAssignedThirdPartyDevice != null)
            {
                targetThirdPartyDevice = newClonedDevice.GetAssignedThirdPartyDevice();
                sourceAssignedThirdPartyDevice.CopySingleChildProperty(targetThirdPartyDevice);
            }

            // Both devices must have a first ZoneControlUI whose assigned zone is a Zone, because
            // the zone and its first switch leg are copied through it.
            Zone sourceZone = this.ObservableZoneControlUIs[0].AssignedZone as Zone;
            Zone targetZone = newClonedDevice.ObservableZoneControlUIs[0].AssignedZone as Zone;

            sourceZone.CopySingleChildProperty(targetZone);

            SwitchLeg sourceSwitchLeg = sourceZone.GetAssignedSwitchLegs().FirstOrDefault();
            SwitchLeg targetSwitchLeg = targetZone.GetAssignedSwitchLegs().FirstOrDefault();

            if (sourceSwitchLeg != null && targetSwitchLeg != null)
            {
                sourceSwitchLeg.CopySingleChildProperty(targetSwitchLeg);
                if (PasteTypesExtensionMethods.IsCanvasOrClassicAreaPasteInProgress())
                {
                    // During a canvas or classic area paste the target switch leg is given the
                    // source's name explicitly.
                    targetSwitchLeg.Name = sourceSwitchLeg.Name;
                }
            }

            if (copyPrograming)
            {
                // When programming is copied, the zone, its first switch leg and that leg's first
                // fixture assignment are mapped in the clipboard Cache so later association
                // cloning can find the targets.
                AddHVACZoneInClipboard(sourceZone, targetZone);
            }

            // The link node is read from the cloned device; when both it and a target third-party
            // device exist, the node's link is reassigned to the third-party device's first link
            // node.
            LinkNode sourceLinkNode = newClonedDevice.ModbusLinkNode;
            if (sourceLinkNode != null && targetThirdPartyDevice != null)
            {
                sourceLinkNode.LinkAssignedTo.AssignLinkNodeAndReArrange(targetThirdPartyDevice.ChildLinkNodes[0], null, false);
            }
        }

        /// <summary>
        /// Each Cache entry maps a source object to its clone; the zone on each side must have a
        /// switch leg with at least one fixture assignment, since First and index 0 are used.
        /// </summary>
        private static void AddHVACZoneInClipboard(Zone sourceHVACZone, Zone targetHVACZone)
        {
            ClipboardContext.Instance.Cache.Add(sourceHVACZone, targetHVACZone);
            ClipboardContext.Instance.Cache.Add(sourceHVACZone.GetAssignedSwitchLegs().First(), targetHVACZone.GetAssignedSwitchLegs().First());
            ClipboardContext.Instance.Cache.Add(sourceHVACZone.GetAssignedSwitchLegs().First().ChildFixtureAssignments[0], targetHVACZone.GetAssignedSwitchLegs().First().ChildFixtureAssignments[0]);
        }

        private void UpdateButtondCollectionForGenericKeypad(ControlStationDevice targetControlStationDevice)
        {
            // Walks the target's buttons from the end so that deleting a button does not shift the
            // positions still to be visited; a target button whose component number the source
            // lacks is deleted.
            ReadOnlyCollection<KeypadButton> existingButtons = targetControlStationDevice.GetChildButtons();
            for (int counter = existingButtons.Count - 1; counter >= 0; counter--)
            {
                int newComponentNumber = existingButtons[counter].ComponentNumber;
                if (!(this.ChildButtons).Any(btn => btn.ComponentNumber == newComponentNumber))
                {
                    targetControlStationDevice.DeleteButtonForCustomKeypad(newComponentNumber);
                }
            }
            // The list is read again after deletion, then any source component number missing on
            // the target is added; for example source buttons 1, 2, 4 against target 1, 2, 3
            // delete 3 and add 4.
            existingButtons = targetControlStationDevice.GetChildButtons();
            foreach (KeypadButton button in this.ChildButtons)
            {
                if (!(existingButtons).Any(b => b.ComponentNumber == button.ComponentNumber))
                {
                    IList<int> componentNumbers = new List<int>();
                    componentNumbers.Add(button.ComponentNumber);
                    targetControlStationDevice.AddButtonsForCustomKeypad(componentNumbers);
                }
            }
        }

        /// <summary>
        /// Unlike the other option checks, a missing key counts as not selected here: true only
        /// when the area InputOutputAssigned option or the device WirelessInputs option is present
        /// and selected.
        /// </summary>
        private bool ShouldInputsBeClonedAndAssigned()
        {
            return ClipboardContext.Instance.Options.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned) &&
            ((PasteSpecialOption)ClipboardContext.Instance.Options[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected
            || (ClipboardContext.Instance.Options.ContainsKey(PasteSpecialDeviceOptionType.WirelessInputs) &&
            ((PasteSpecialOption)ClipboardContext.Instance.Options[PasteSpecialDeviceOptionType.WirelessInputs]).IsOptionSelected);
        }

        /// <summary>
        /// Determines if the 'Wired Inputs' or 'Wireless Inputs' option was selected before performing the copy (paste area) operation.
        /// If one or both options were selected then return true, otherwise return false.
        /// </summary>
        /// <returns>true or false</returns>
        private bool IsWiredOrWirelessSensorCloningOptionSelected()
        {
            // Only a device or device-location paste can return true; within it a missing
            // WiredInputs or WirelessInputs option counts as selected, so a paste without
            // paste-special options clones sensors.
            var options = ClipboardContext.Instance.Options;

            return (PasteTypes.Device.IsInProgress() || PasteTypes.DeviceLocation.IsInProgress()) &&
            (!options.ContainsKey(PasteSpecialDeviceOptionType.WiredInputs) ||
            ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.WiredInputs]).IsOptionSelected ||
            !options.ContainsKey(PasteSpecialDeviceOptionType.WirelessInputs) ||
            ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.WirelessInputs]).IsOptionSelected);
        }

        /// <summary>
        /// Determines if the wired or wireless sensors should be cloned based on the given sensor(s).
        /// </summary>
        /// <param name="sensor">The sensor to check</param>
        /// <returns>true or false</returns>
        private bool ShouldWiredOrWirelessSensorsBeCloned(Sensor sensor)
        {
            // A missing option counts as selected, and a selected WiredInputs or WirelessInputs
            // option only applies to a sensor of the matching kind.
            var options = ClipboardContext.Instance.Options;

            return (PasteTypes.Device.IsInProgress() || PasteTypes.DeviceLocation.IsInProgress()) &&
                ((!options.ContainsKey(PasteSpecialDeviceOptionType.WiredInputs) ||
                (((PasteSpecialOption)options[PasteSpecialDeviceOptionType.WiredInputs]).IsOptionSelected &&
                sensor.IsWiredSensor()))
                ||
                (!options.ContainsKey(PasteSpecialDeviceOptionType.WirelessInputs) ||
                (((PasteSpecialOption)options[PasteSpecialDeviceOptionType.WirelessInputs]).IsOptionSelected &&
                sensor.IsWirelessSensor())));
        }
        #endregion

        #region Copy methods

        /// <summary>
        /// Copies the ControlStationDevice DO Properties
        /// </summary>
        /// <param name="target"></param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The target is the already-built clone; its child collections must mirror the
            // source's so that buttons, sensor connections and LEDs can be matched by component
            // number or index.
            var options = ClipboardContext.Instance.Options;
            ControlStationDevice newControlStationDevice = (ControlStationDevice)target;

            newControlStationDevice.IsAuto = this.IsAuto;
            newControlStationDevice.CustomButtonKitModelNumber = this.CustomButtonKitModelNumber;
            newControlStationDevice.MaestroDeviceType = this.MaestroDeviceType;
            newControlStationDevice.Comments = this.Comments;
            newControlStationDevice.Notes = this.Notes;
            // The manual-programming flag is only carried over when the source device allows
            // manual programming; otherwise the target keeps its own value.
            if (this.CanBeManuallyProgrammed)
            {
                newControlStationDevice.IsManuallyProgrammed = this.IsManuallyProgrammed;
            }
            newControlStationDevice.RFDeviceSlot = this.RFDeviceSlot;
            newControlStationDevice.ProgrammingId = this.ProgrammingId;
            newControlStationDevice.ModelIsLocked = this.ModelIsLocked;
            newControlStationDevice.IsSceneSaveEnabled = this.IsSceneSaveEnabled;
            newControlStationDevice.BacklightLevel = this.BacklightLevel;
            newControlStationDevice.StatusOnIntensity = this.StatusOnIntensity;
            newControlStationDevice.IsEmergencyController = this.IsEmergencyController;
            if (this.EngravingStyle != null)
            {
                this.EngravingStyle.CopySingleChildProperty(newControlStationDevice.EngravingStyle);
            }
            if (this.Sensor != null)
            {
                this.Sensor.CopySingleChildProperty(newControlStationDevice.Sensor);
            }
            if (this.Speaker != null)
            {
                this.Speaker.CopySingleChildProperty(newControlStationDevice.Speaker);
            }

            // Button group functions are copied unless the Functions paste-special option is
            // present and deselected.
            if (!options.ContainsKey(PasteSpecialDeviceOptionType.Functions) || 
                ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.Functions]).IsOptionSelected)
            {
                this.ChildButtonGroups.CopyChildrenProperties(newControlStationDevice.GetChildButtonGroups());
            }
            // Phantom buttons are looked up in the clipboard Cache: a button already cloned copies
            // its values onto that clone, and one not cloned yet is pasted into the new device.
            if (ChildButtons.Count > 0 && ChildButtons[0] is PhantomKeypadButton)
            {
                foreach (var button in ChildButtons)
                {
                    if (ClipboardContext.Instance.Cache.ContainsKey(button))
                    {
                        button.CopySingleChildProperty((DomainObjectBase)ClipboardContext.Instance.Cache[button]);
                    }
                    else
                    {
                        button.PasteIn(newControlStationDevice);
                    }
                }
            }
            else
            {
                // Regular buttons are matched by ComponentNumber; First requires the target to
                // already have a button with each source component number.
                ReadOnlyCollection<KeypadButton> newButtons = newControlStationDevice.GetChildButtons();
                foreach (KeypadButton button in ChildButtons)
                {
                    KeypadButton newButton = newButtons.First(b => b.ComponentNumber == button.ComponentNumber);
                    button.CopySingleChildProperty(newButton);
                }
            }
            newControlStationDevice.EngravingSuggestionInfo = this.EngravingSuggestionInfo;
            newControlStationDevice.PersonalizationId = this.PersonalizationId;

            this.ChildLinkNodes.CopyChildrenProperties(newControlStationDevice.GetLinkNodes());

            // Sensor connections are matched by position, so the target needs at least as many
            // connections as the source; only wired and wireless connections of the same type have
            // their values copied.
            for (int count = 0; count < this.ChildSensorConnections.Count; count++)
            {
                SensorConnection newConnection = newControlStationDevice.ChildSensorConnections[count];

                if (newConnection.ObjectType == this.ChildSensorConnections[count].ObjectType)
                {
                    if (newConnection.ObjectType == ObjectType.WiredSensorConnection ||
                        newConnection.ObjectType == ObjectType.WirelessSensorConnection)
                    {
                        this.ChildSensorConnections[count].CopySingleChildProperty(newConnection);
                    }
                }

                // When the types differ, inputs are to be cloned and assigned, and the target
                // connection holds a sensor from the source device's area, the target connection
                // is rebuilt at the same position.
                if (newConnection.ObjectType != this.ChildSensorConnections[count].ObjectType && this.ShouldInputsBeClonedAndAssigned() &&
                    newConnection.ObservableAssignedSensors.Where(sensor => (this.BelridorParent.BelridorParent as Area).ObservableSensors.Contains(sensor)).Count() > 0)
                {
                    // The replacement takes the sensor type of the source connection's first
                    // assigned sensor, so that connection must have one; the old name and detail
                    // info are kept.
                    SensorTypes sensorType = this.ChildSensorConnections[count].GetAssignedSensors()[0].SensorInfo.SensorTypes;
                    SensorConnectionDetailInfo sensorConnectionDetailInfo = newConnection.SensorConnectionDetailInfo;
                    string sensorConnectionName = newConnection.Name;
                    newConnection.Delete(false);
                    newConnection = newControlStationDevice.ChildSensorConnections.InsertNew(count, sensorConnectionName, sensorType, sensorConnectionDetailInfo);
                    this.ChildSensorConnections[count].CopySingleChildProperty(newControlStationDevice.ObservableSensorConnections[count]);
                }
            }

            this.ChildSwitchLegControllers.CopyChildrenProperties(newControlStationDevice.GetSwitchLegControllers());
            // Read before the ZoneControlUIs are copied, because that copy can change whether the
            // target is the master thermostat.
            bool isOriginalMasterPalladiomThermostat = newControlStationDevice.IsMasterPalladiomThermostat;
            this.ChildZoneControlUIs.CopyChildrenProperties(newControlStationDevice.GetZoneControlUIs());
            if (this.IsCompanionPalladiomThermostat && isOriginalMasterPalladiomThermostat)// if copy or cloned thermostst is interchange to the companion thermostatd so its child ZoneControlUI IsRemoteZone changed to false
            {
                newControlStationDevice.GetZoneControlUIs()[0].IsRemoteZone = false;// child HVAC Zone is of same and only one ZoneControlUI is child of ControlStationDevice 
            }

            EngravingMembers.CopyChildrenProperties((DomainObjectListBase<EngravingPosition, ProjectDomainObjectBase>)(newControlStationDevice.EngravingMembers));
            if (this.DisplayComponent != null)
            {
                this.DisplayComponent.CopySingleChildProperty(newControlStationDevice.DisplayComponent);
            }
            if (this.ALDSensor != null)
            {
                this.ALDSensor.CopySingleChildProperty(newControlStationDevice.ALDSensor);
            }
            if (this.FanSpeedConfiguration != null)
            {
                this.FanSpeedConfiguration.CopySingleChildProperty(newControlStationDevice.FanSpeedConfiguration);
            }

            // LED backlight components are copied by position, so the target needs at least as
            // many LEDs as the source.
            for (int count = 0; count < ChildLeds.Count; count++)
            {
                ChildLeds[count].CopyBacklightComponents(newControlStationDevice.ChildLeds[count]);
            }

            ChildAvailableOptions.CopyChildrenProperties(newControlStationDevice.GetAvailableOptions());
        }

        /// <summary>
        /// Sequential clone
        /// </summary>
        internal override void CloneAssociations()
        {
            // Two routes: area or mixed-object pastes with InputOutputAssigned selected or missing
            // clone the sensor and then the base associations; every other paste clones parts one
            // by one according to the device paste-special options.
            var options = ClipboardContext.Instance.Options;

            if ((PasteTypesExtensionMethods.IsCanvasOrClassicAreaPasteInProgress() || PasteTypes.MixedChildObjects.IsInProgress()) &&
                ((!options.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned)) ||
                        ((PasteSpecialOption)options[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected))
            {
                if (this.Sensor != null)
                {
                    this.Sensor.CloneAssociations();
                }

                base.CloneAssociations();
            }
            else
            {
                // Clone outputs if Option is selected, or if ControlStationDevice is
                // Palladiom which needs the assigned outputs to properly locate the master thermostat
                if ((!options.ContainsKey(PasteSpecialDeviceOptionType.Outputs) ||
                    ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.Outputs]).IsOptionSelected) ||
                    DeviceClassType.IsThermostat())
                {
                    // Thermostats always clone their outputs whatever the Outputs option says, as
                    // the existing comment explains.
                    this.CloneOutputsAssociation();
                }

                this.ChildSensorConnections.CloneAssociations();
                this.ChildSwitchLegControllers.CloneAssociations();
                this.ChildLinkNodes.CloneAssociations();

                // Wired sensors are cloned through the connection they hang on, and wireless ones
                // through the device's sensor associations; each must pass
                // IsSensorAssociationsRequired.
                if (IsWiredOrWirelessSensorCloningOptionSelected())
                {
                    // Clone wired and wireless sensor connections/associations
                    foreach (var sensorConnection in this.GetSensorConnections())
                    {
                        foreach (var sensor in sensorConnection.GetAssignedSensors())
                        {
                            if (IsSensorAssociationsRequired(sensor))
                            {
                                sensor.CloneWiredInputsAssociation(sensorConnection);
                            }
                        }
                    }

                    // Clone wireless sensor associations
                    foreach (var deviceSensorAssociation in GetDeviceSensorAssociations())
                    {
                        if (deviceSensorAssociation.AssociatedSensor != null &&
                            IsSensorAssociationsRequired(deviceSensorAssociation.AssociatedSensor))
                        {
                            deviceSensorAssociation.AssociatedSensor.CloneWirelessInputsAssociation();
                        }
                    }
                }

                // For an advanced visual control device in a device paste, each zone's switch legs
                // are cloned before the zone itself.
                if (this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.AdvancedVisualControl &&
                    ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Device) && (bool)ClipboardContext.Instance.Options[PasteTypes.Device])
                {
                    foreach (var zoneUI in this.ChildZoneControlUIs)
                    {
                        var zone = zoneUI.AssignedZone;

                        foreach (var switchleg in zone.GetAssignedSwitchLegs())
                        {
                            switchleg.CloneAssociations();
                        }

                        zone.CloneAssociations();
                    }
                }

                this.ChildButtons.CloneAssociations();
            }

            // During an area paste, remote area links are cloned, and a companion thermostat is
            // switched on its clone only when both the device and its master thermostat have Cache
            // mappings.
            if (PasteTypesExtensionMethods.IsCanvasOrClassicAreaPasteInProgress())
            {
                this.ChildRemoteAreaAssociationList.CloneAssociations();
                if ((this.IsCompanionPalladiomThermostat)
                    && ClipboardContext.Instance.Cache.ContainsKey(this)
                    && ClipboardContext.Instance.Cache.ContainsKey((this.ChildZoneControlUIs[0].AssignedZone as HVACZone).MasterPalladiomthermostat))// To check do we have mapping for DMT of companion thermostat or not.
                {
                    // The clone is found through the Cache entry for the device's first assigned
                    // zone, which is cast to HVACZone before the cloned device switches to
                    // companion.
                    HVACZone clonedMasterThermostat = (HVACZone)ClipboardContext.Instance.Cache[this.ChildZoneControlUIs[0].AssignedZone];
                    ((ControlStationDevice)ClipboardContext.Instance.Cache[this]).SwitchToCompanionThermostat(clonedMasterThermostat);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether sensor associations required or not
        /// </summary>
        /// <param name="sensor">sensor to copy</param>
        /// <returns>boolean value</returns>
        private bool IsSensorAssociationsRequired(Sensor sensor)
        {
            // The device's own sensor is excluded, and so is any sensor whose Area ancestor
            // differs from this device's area.
            bool isSensorAssociationsRequired = false;
            var options = ClipboardContext.Instance.Options;
            if (this.Sensor != sensor && sensor.GetAncestorObject(ObjectType.Area) == this.BelridorParent.BelridorParent)
            {
                // A wired sensor needs associations unless WiredInputs is present and deselected,
                // and the same rule applies to a wireless sensor with WirelessInputs; a sensor
                // that is neither stays false.
                if (sensor.SensorInfo.SensorTypes.IsWired())
                {
                    if (!options.ContainsKey(PasteSpecialDeviceOptionType.WiredInputs) ||
                        ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.WiredInputs]).IsOptionSelected)
                    {
                        isSensorAssociationsRequired = true;
                    }
                }
                if (sensor.SensorInfo.SensorTypes.IsWireless())
                {
                    if (!options.ContainsKey(PasteSpecialDeviceOptionType.WirelessInputs) ||
                        ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.WirelessInputs]).IsOptionSelected)
                    {
                        isSensorAssociationsRequired = true;
                    }
                }
            }
            return isSensorAssociationsRequired;
        }

        /// <summary>
        /// Additional mappings for cloned child objects
        /// </summary>
        /// <param name="parent">Parent Object</param>
        protected override void AddMappingForClonedChilds(DomainObjectBase parent)
        {
            // The base mappings are added first; the built-in sensor is then mapped to the clone's
            // sensor so that later association cloning can resolve it through the Cache.
            base.AddMappingForClonedChilds(parent);

            ControlStationDevice newControlStationDevice = (ControlStationDevice)parent;
            if (this.Sensor != null)
            {
                ClipboardContext.Instance.Cache.Add(this.Sensor, newControlStationDevice.Sensor);
            }
        }
        #endregion
    }
}
