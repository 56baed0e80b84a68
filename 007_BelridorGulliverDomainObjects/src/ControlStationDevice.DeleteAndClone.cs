/*
 * Adds keypad buttons, deletes a control-station device together with the zones, indicator
 * associations, template link and thermostat hardware tied to it, and copies a device during
 * paste. Deletion enters through Delete, which runs either a registered delete delegate or the
 * base delete. The DeleteInternal and DeleteDescendants overrides here tidy zones, area validation
 * and single children. Paste enters through CloneInternal, which dispatches on the destination's
 * object type and builds new devices in CloneInternalControlStationDevice. The paste helpers share
 * ClipboardContext.Instance: its Options decide which parts are copied, and its Cache maps each
 * source object to its pasted copy so nothing is pasted twice.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ControlStationDevice : DomainDeviceBase, IFinishedGood, IEngravableItem, IDeviceTemplateUser, IInstanceDataProvider<ControlStationDeviceInstanceData>
    {
        /// <summary>
        /// Adds one button to a non-physical keypad by running an AddNewChildCommand for a
        /// KeypadButton, then returns the last entry of the button list. Physical keypads are
        /// rejected with NotSupportedException before the command runs.
        /// </summary>
        public KeypadButton AddNewButton()
        {
            if (!ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsNonPhysicalKeypad())
            {
                throw new NotSupportedException(stringManager.GetExceptionString(StringKeys.ButtonsCannotBeAdded));
            }

            // C# evaluates the indexer's receiver before its argument, so Execute has already run
            // when ChildButtons.Count is read. For example, if 4 buttons exist after the command,
            // index 3 is returned.
            return ((ControlStationDevice)((ICommand)new AddNewChildCommand(this, ObjectType.Button)).Execute()).ChildButtons[this.ChildButtons.Count - 1];
        }

        /// <summary>
        /// When an external caller deletes and a delete delegate is registered, the delegate
        /// replaces the normal deletion entirely. Internal deletions, and external ones with no
        /// delegate, go through the base Delete.
        /// </summary>
        internal override void Delete(bool calledExternally)
        {
            if (calledExternally && this.deleteDelegate != null)
            {
                this.deleteDelegate();
            }
            else
            {
                base.Delete(calledExternally);
            }
        }

        /// <summary>
        /// Removes auto-assigned zones and PD indicator associations, runs the base deletion, drops
        /// the template link, then revalidates the parent area. The area item types to validate are
        /// gathered before anything is removed, while the device still sits in its area.
        /// </summary>
        protected override void DeleteInternal()
        {
            this.AutoDeleteZones();

            IList<AreaItemType> parentAreaItemTypes = new List<AreaItemType>();
            Area parentArea = this.GetAncestorObject(ObjectType.Area) as Area;
            // When the parent list is deleting all its devices, the types list stays empty, so the
            // final ValidateAreaItems call gets an empty array. A null ParentList short-circuits
            // the || before the cast is reached.
            if (this.ParentList == null || !(this.ParentList as ControlStationDeviceList).IsDeletingAll)
            {
                parentAreaItemTypes = parentArea.GetAreaItemToValidateForControlStationDevice(this);
            }
            
            // The associations are copied into a separate list first, so each Delete call runs
            // over a snapshot instead of the live AssignedPDGroupPDIndicatorAssociations
            // collection.
            var pdIndicatorAssociationList = new List<PDGroupPDIndicatorAssociation>();
            pdIndicatorAssociationList.AddRange(this.AssignedPDGroupPDIndicatorAssociations.GetContents());
            foreach (PDGroupPDIndicatorAssociation pd in pdIndicatorAssociationList)
            {
                pd.Delete();
            }

            base.DeleteInternal();

            // The template link is cleared only after the base deletion has run, and only when a
            // template is set.
            if (this.AssociatedTemplate != null)
            {
                this.SetAssociatedTemplate(null);
            }

            // For occupancy/vacancy stations, the area item for the first sensor info's sensor
            // types is updated with false once the device is gone.
            if (this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsOccupancyVacancy())
            {
                parentArea.UpdateAreaItemForSensor(this.ModelInfo.SensorInfoList.First().SensorTypes, false);
            }

            // Distinct removes repeated item types so each is validated once; for example, [A, B,
            // A] becomes [A, B].
            parentArea.ValidateAreaItems(false, parentAreaItemTypes.Distinct().ToArray());
        }

        /// <summary>
        /// Only for product types that support auto-assignment, deletes the zones assigned to this
        /// device's zone control UIs along with their zonables. Remote zones and UIs with no zone
        /// are skipped, so those zones outlive the device.
        /// </summary>
        private void AutoDeleteZones()
        {
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                foreach (ZoneControlUI zoneControlUI in this.ObservableZoneControlUIs)
                {
                    if (zoneControlUI.AssignedZone != null && !zoneControlUI.IsRemoteZone)
                    {
                        zoneControlUI.AssignedZone.DeleteZoneAndAssociatedZonables();
                    }
                }
            }
        }

        /// <summary>
        /// Decides what happens to a commercial Palladiom thermostat's HVAC zone and companion
        /// thermostats. A master deletes its enclosure hardware, then either hands its zone to a
        /// companion in the same area or deletes all companions and the zone. A non-master only
        /// unassigns the zone from its first zone control UI. Other device classes are untouched.
        /// </summary>
        private void DeletePalladiomThermostat()
        {
            if (DeviceClassType.IsCommercialPalladiomThermostat())
            {
                // The zone is read from the first zone control UI before any deletion, so it can
                // still be handed over or deleted afterwards.
                Zone assignedZone = this.ChildZoneControlUIs[0].AssignedZone;
                if (IsMasterPalladiomThermostat)
                {
                    // The convertible flag and the companion list are both captured before the
                    // enclosure device is deleted.
                    bool isMasterThermostatHasConvertibleCompanion = this.HasConvertibleCompanionThermostat();
                     List<ControlStationDevice> companionThermostats = this.GetCompanionThermostats();
                    this.DeleteEnclosureDeviceForThermostat();
                    if (isMasterThermostatHasConvertibleCompanion)
                    {
                        //If selected thermostat is part of commercial group delete and if master thermostat has companion convert it the new master thermostat and link it with parent hvac
                        companionThermostats.First(companion => companion.GetAncestorObject(ObjectType.Area) == this.GetAncestorObject(ObjectType.Area)). SwitchToMasterThermostat(assignedZone);
                        // Clearing the local reference after the handover keeps the zone from
                        // being deleted below, since the promoted companion now holds it.
                        assignedZone = null;
                    }
                    else if (companionThermostats != null)
                    {
                        //If selected thermostat is master thermostat of commercial group and it does not have any thermostat to convert delete all other companion thermostats in thermostat group
                        companionThermostats.ForEach(tstat => tstat.BelridorParent.Delete());
                    }

                    // The zone is still set here only when no companion was promoted, so the zone
                    // and its zonables are deleted with the master.
                    if (assignedZone != null)
                    {
                        assignedZone.DeleteZoneAndAssociatedZonables();
                    }
                }
                else
                {
                    //Unassign HVAC Zone
                    this.GetZoneControlUIs()[0].UnassignZone(assignedZone);
                }
            }
        }

        /// <summary>
        /// Removes the hardware linked to this thermostat through the first network link node that
        /// owns its link. A fan coil unit control type removes the assigned third-party HVAC
        /// device; any other type removes the first assigned enclosure device. The removal always
        /// deletes the device's BelridorParent.
        /// </summary>
        private void DeleteEnclosureDeviceForThermostat()
        {
            LinkNode linkNode = ChildLinkNodes.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType == LinkType.Network);
            if (SelectedControlType == PalladiomThermostatControlType.FanCoilUnit)
            {
                ThirdPartyDevice hvacDevice = linkNode.LinkAssignedTo.GetDirectAssignedDevices(true).OfType<ThirdPartyDevice>().FirstOrDefault();
                // The sensor is deleted only when the HVAC device exists and its first sensor
                // connection has at least one assigned sensor. Only the first such sensor is
                // deleted.
                if (hvacDevice != null && hvacDevice.ObservableSensorConnections[0].ObservableAssignedSensors.Any())
                {
                    // Delete third party sensor
                    hvacDevice.ObservableSensorConnections[0].ObservableAssignedSensors[0].Delete();
                }

                if (hvacDevice != null)
                {
                    hvacDevice.BelridorParent.Delete();
                }
            }
            else
            {
                //Delete configured enclosure
                linkNode.LinkAssignedTo.GetDirectAssignedDevices(true).OfType<EnclosureDevice>().FirstOrDefault()?.BelridorParent.Delete();
            }
        }

        /// <summary>
        /// Clears child objects when the device is deleted or its model changes. Sensors and the
        /// display component are always cleared. On a model change, the engraving style and
        /// engraving members are kept. The speaker is kept only if the target has speaker info, and
        /// the ALD sensor and fan-speed configuration only if the target has ALD sensor info.
        /// </summary>
        protected override void DeleteDescendants(bool isModelInfoChanged, ModelInfo targetModelInfo)
        {
            base.DeleteDescendants(isModelInfoChanged, targetModelInfo);
            this.ChildSensors.DeleteAll();
            if(!isModelInfoChanged)
            {
                this.EngravingStyleSingleChild.Clear();
            }

            // Example: a model change to a target with SpeakerInfo keeps the existing Speaker and
            // swaps its SpeakerInfo. A plain delete, a missing speaker, or a target without
            // SpeakerInfo falls to the else branch and clears the speaker.
            if (this.Speaker != null && isModelInfoChanged && targetModelInfo != null && targetModelInfo.SpeakerInfo != null)
            {
                this.Speaker.SpeakerInfo = targetModelInfo.SpeakerInfo;
            }
            else
            {
                this.SpeakerSingleChild.Clear();
            }

            this.DisplayComponentSingleChild.Clear();

            // Example: isModelInfoChanged true and a target whose ALDSensorInfo is set make every
            // operand false, so the ALD sensor survives. A target with no ALDSensorInfo clears it.
            if (!isModelInfoChanged || targetModelInfo == null || (targetModelInfo != null && targetModelInfo.ALDSensorInfo == null))
            {
                this.ALDSensorSingleChild.Clear();
            }

            // The fan-speed configuration is kept or cleared under the same ALD sensor test as the
            // ALD sensor itself.
            if (!isModelInfoChanged || targetModelInfo == null || (targetModelInfo != null && targetModelInfo.ALDSensorInfo == null))
            {
                this.FanSpeedConfigurationSingleChild.Clear();
            }

            if (!isModelInfoChanged)
            {
                this.EngravingMembers.DeleteAll();
            }
        }

        /// <summary>
        /// Cloning association while pasting remote dimmer or remote switch
        /// </summary>
        private void CloneOutputsAssociation()
        {
            // For each zone assigned to this device, one of two things happens. A remote dimmer or
            // switch reattaches the zone to its pasted counterpart. Any other device clones the
            // associations of the zone's switch legs, switch-leg groups and the zone itself.
            foreach (Zone zone in this.GetAssignedZones())
            {
                if (this.IsRemoteDimmerOrRemoteSwitch)
                {
                    // Runs only after this device's copy has been recorded in the clipboard cache,
                    // which CloneInternalControlStationDevice does once the copy is built.
                    if (ClipboardContext.Instance.Cache.ContainsKey(this))
                    {
                        var options = ClipboardContext.Instance.Options;
                        // A missing Outputs or InputOutputAssigned option counts as selected, and
                        // the zone is reassigned only when every option present is selected.
                        // Example: Outputs present but unselected skips the reassignment, whatever
                        // InputOutputAssigned holds.
                        if ((!options.ContainsKey(PasteSpecialDeviceOptionType.Outputs) || ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.Outputs]).IsOptionSelected) &&
                        (!options.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned) || ((PasteSpecialOption)options[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected))
                        {
                            ControlStationDevice remoteDevice = null;
                            try
                            {
                                remoteDevice = ClipboardContext.Instance.Cache[this] as ControlStationDevice;
                                // The zone goes to the pasted device's first zone control UI. A
                                // PreValidationException from this is passed to
                                // HandleCopyPasteException together with that pasted device.
                                zone.AssignZoneControlUI(remoteDevice.ChildZoneControlUIs[0]);
                            }
                            catch (PreValidationException e)
                            {
                                this.HandleCopyPasteException(e, remoteDevice);
                            }
                        }
                    }
                }
                else if (!zone.ControlType.IsShadeControlType() && zone.BelridorParent == this.BelridorParent.BelridorParent)
                { 
                    // Reached only for non-shade zones whose parent is this device's grandparent.
                    // Switch-leg and group associations are cloned before the zone's own.
                    foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
                    {
                        switchLeg.CloneAssociations();
                    }

                    foreach (SwitchLegGroup switchLegGroup in zone.GetAssignedSwitchLegGroups())
                    {
                        switchLegGroup.CloneAssociations();
                    }

                    zone.CloneAssociations(); 
                }
            }
        }

        /// <summary>
        ///  Get all the remotely assigned zones for this remote device
        /// </summary>
        /// <returns> List of Remote assigned zones</returns>
        public List<Zone> GetRemotelyAssignedZones()
        {
            // Only remote zone control UIs that have a zone contribute. A device with none returns
            // an empty list, never null.
            List<Zone> zones = new List<Zone>();
            foreach (ZoneControlUI zoneControlUI in this.GetZoneControlUIs())
            {
                if (zoneControlUI.IsRemoteZone && zoneControlUI.AssignedZone != null)
                {
                    zones.Add(zoneControlUI.AssignedZone);
                }
            }

            return zones;
        }

        /// <summary>
        /// Pastes the outputs behind this device's zones into the paste station's parent, along
        /// with ballast sensors for each pasted switch leg. Shade zones and zones rejected by
        /// IsPasteOutputsAndBallastSensorsAllowed are skipped.
        /// </summary>
        private void PasteOutputsAndBallastSensors(ControlStation parentControlStation)
        {
            foreach (Zone zone in this.GetAssignedZones())
            {
                if(IsPasteOutputsAndBallastSensorsAllowed(zone) && !zone.ControlType.IsShadeControlType())
                {
                    // With auto-assignment, every zone that passes the checks is pasted, switch
                    // legs first and the zone last, with no cache or area check.
                    if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                    {
                        foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
                        {
                            switchLeg.PasteIn(parentControlStation.BelridorParent);
                            this.PasteBallastSensors(parentControlStation, switchLeg);
                        }
                        zone.PasteIn(parentControlStation.BelridorParent);
                    }
                    else if (zone.BelridorParent == this.BelridorParent.BelridorParent && !ClipboardContext.Instance.Cache.ContainsKey(zone))
                    {
                        // Without auto-assignment, only zones under this device's grandparent that
                        // aren't cached yet are pasted, zone before switch legs. Cached switch-leg
                        // groups are skipped, so a group shared by several zones is pasted once.
                        zone.PasteIn(parentControlStation.BelridorParent);
                        foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
                        {
                            switchLeg.PasteIn(parentControlStation.BelridorParent);
                            this.PasteBallastSensors(parentControlStation, switchLeg);
                        }
                        foreach (SwitchLegGroup switchLegGroup in zone.GetAssignedSwitchLegGroups())
                        {
                            if (!ClipboardContext.Instance.Cache.ContainsKey(switchLegGroup))
                            {
                                switchLegGroup.PasteIn(parentControlStation.BelridorParent);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true unless a device paste is in the options, in which case the zone's
        /// white-tune check decides. DeviceLocation passes true and takes precedence over Device,
        /// which passes false. Example: options holding both keys call the check with true only.
        /// </summary>
        private static bool IsPasteOutputsAndBallastSensorsAllowed(Zone zone)
        {
            bool isPasteOutputsAndBallastSensorsAllowed = true;
            if (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.DeviceLocation))
            {
                isPasteOutputsAndBallastSensorsAllowed = zone.IsWhiteTunableZoneHavingLoadsAssignedOnSameDevice(true);
            }
            else if (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Device))
            {
                isPasteOutputsAndBallastSensorsAllowed = zone.IsWhiteTunableZoneHavingLoadsAssignedOnSameDevice(false);
            }

            return isPasteOutputsAndBallastSensorsAllowed;
        }

        /// <summary>
        /// When the BallastSensors option is absent or selected, pastes the sensors assigned to the
        /// enclosure device that owns the switch leg's controller. Only sensors under this device's
        /// grandparent are handled, each according to its holder: an area, a control station
        /// device, or a sensor group.
        /// </summary>
        private void PasteBallastSensors(ControlStation parentControlStation, SwitchLeg switchLeg)
        {
            var options = ClipboardContext.Instance.Options;
            if(!options.ContainsKey(PasteSpecialDeviceOptionType.BallastSensors) || ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.BallastSensors]).IsOptionSelected)
            {
                if (switchLeg.ZonableControllerAssignedTo != null && switchLeg.ZonableControllerAssignedTo.BelridorParent is EnclosureDevice)
                {
                    var sensorsAssignedToEnclosures = (switchLeg.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice).GetAssignedSensorsForDevice();
                    SensorGroup assignedSensorGroup = null;
                    foreach (Sensor sensor in sensorsAssignedToEnclosures.Values)
                    {
                        var sensorArea = sensor.GetAncestorObject(ObjectType.Area);
                        if (sensorArea != null && sensorArea == this.BelridorParent.BelridorParent)
                        {
                            if (sensor.BelridorParent is Area)
                            {
                                // A sensor held directly by the area is pasted into the paste
                                // station's parent.
                                sensor.PasteIn(parentControlStation.BelridorParent);
                            }
                            else if (sensor.BelridorParent is ControlStationDevice)
                            {
                                ControlStation sensorParentControlStation = sensor.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
                                ControlStationDevice sensorParentControlStationDevice = sensor.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                                // The first time a sensor's station is met, a new control station
                                // is added to the target area and the source-to-new mapping is
                                // cached before the sensor's device is pasted into it. Later
                                // devices from that station reuse the cached station, and an
                                // already cached device is not pasted again.
                                if (!ClipboardContext.Instance.Cache.ContainsKey(sensorParentControlStation))
                                {
                                    var area = parentControlStation.BelridorParent as Area;
                                    ControlStation newControlStation = area.AddNewControlStation();
                                    ClipboardContext.Instance.Cache.Add(sensorParentControlStation, newControlStation);
                                    sensorParentControlStationDevice.PasteIn(newControlStation);
                                }
                                else if (!ClipboardContext.Instance.Cache.ContainsKey(sensorParentControlStationDevice))
                                {
                                    ControlStation newControlStation = (ControlStation)ClipboardContext.Instance.Cache[sensorParentControlStation];
                                    sensorParentControlStationDevice.PasteIn(newControlStation);
                                }
                            }
                            else if (sensor.BelridorParent is SensorGroup)
                            {
                                // The last pasted group is remembered, so consecutive sensors of
                                // one group paste that group only once.
                                if (assignedSensorGroup == null || (SensorGroup)sensor.BelridorParent != assignedSensorGroup)
                                {
                                    sensor.BelridorParent.PasteIn(parentControlStation.BelridorParent);
                                    assignedSensorGroup = (SensorGroup)sensor.BelridorParent;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clones control station device
        /// </summary>
        /// <param name="parent">The parent.</param>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The result depends on the destination. An area gets a new control station modelled
            // on this device's station, and a control station receives a new device. A touchscreen
            // keypad UI copies from this physical keypad. An existing control station device has
            // this device's settings copied onto it and is returned itself. Any other destination
            // throws NotImplementedException.
            DomainObjectBase clone = null;
            switch (parent.ObjectType)
            {
                case ObjectType.Area:
                    {
                        Area area = parent as Area;
                        ControlStation oldControlStation = GetAncestorObject(ObjectType.ControlStation) as ControlStation;
                        // The new station is based on this device's current control station and is
                        // then filled by the same path as a direct paste into a station.
                        ControlStation pasteControlStation = area.AddNewControlStationForPaste(oldControlStation);
                        clone = CloneInternalControlStationDevice(pasteControlStation);
                        break;
                    }

                case ObjectType.ControlStation:
                    {
                        ControlStation parentControlStation = parent as ControlStation;
                        clone = CloneInternalControlStationDevice(parentControlStation);
                        break;
                    }

                case ObjectType.KeypadTouchscreenUI:
                    {
                        TouchscreenKeypadUserInterface newTouchscreenKeypadUi = parent as TouchscreenKeypadUserInterface;
                        newTouchscreenKeypadUi.CopyFromPhysicalKeypad(this);
                        clone = newTouchscreenKeypadUi;
                        break;
                    }

                // Pasting onto an existing device creates no new device. Settings are copied into
                // it, and the destination itself becomes the clone.
                case ObjectType.ControlStationDevice:
                case ObjectType.VCRXControlStationDevice:
                    {
                        //// copy Buttons
                        this.ChildButtons.CopyChildrenProperties((parent as ControlStationDevice).ChildButtons);

                        ControlStationDevice destinationControlStationDevice = (ControlStationDevice)parent;

                        ControlStation destinationControlStation = destinationControlStationDevice.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
                        // Font alignments for the device and faceplate are copied only when the
                        // destination device is alone in its station.
                        if (destinationControlStation.GetControlStationDevices().Count == 1)
                        {
                            ControlStation sourceControlStation = GetAncestorObject(ObjectType.ControlStation) as ControlStation;

                            ControlStationDevice sourceControlStationDevice = this;

                            destinationControlStationDevice.EngravingStyle.FontAlignment = sourceControlStationDevice.EngravingStyle.FontAlignment;
                            destinationControlStation.FaceplateEngravingStyle.FontAlignment = sourceControlStation.FaceplateEngravingStyle.FontAlignment;
                        }

                        if (destinationControlStation.IsFaceplateEngravingSupported)
                        {

                            // The destination's position in its station selects which faceplate
                            // engraving properties are copied from this device; for example, the
                            // second device in the station uses index 1.
                            int index = destinationControlStation.GetControlStationDevices().IndexOf(destinationControlStationDevice);
                            EngravingStyle oldFaceplate = ControlStation.CopyEngravingPropertiesFromOldControlStation(index, this);
                            destinationControlStation.PasteEngravingPropertiesToNewControlStation(oldFaceplate);
                            //If the user is pasting onto different faceplate - clearing the extra faceplate engraving members. Because the faceplate might not have exact number of buttons to accommodate user copied faceplate engraving members. 
                            destinationControlStationDevice.ClearExtraFaceplateEngravingData();
                        }

                        if (destinationControlStationDevice.ChildSensorConnections.Count > 0)
                        {
                            // count is the smaller of the two connection counts, so indexing both
                            // lists stays in range. Example: 3 destination connections and 2
                            // source connections give 2.
                            int count = 0;
                            if (destinationControlStationDevice.ChildSensorConnections.Count > this.ChildSensorConnections.Count)
                            {
                                count = this.ChildSensorConnections.Count;
                            }
                            else
                            {
                                count = destinationControlStationDevice.ChildSensorConnections.Count;
                            }

                            for (int i = 0; i < count; i++)
                            {

                                SensorConnection sourceSensorConnection = ((ControlStationDevice)parent).ChildSensorConnections[i];
                                // Only index pairs where both connections are
                                // KLCGEOOccupancySensorConnection are copied. The call runs on
                                // this device's connection, with the destination's connection as
                                // its argument.
                                if (sourceSensorConnection.ObjectType == this.ChildSensorConnections[i].ObjectType && sourceSensorConnection.ObjectType == ObjectType.KLCGEOOccupancySensorConnection)
                                {
                                      this.ChildSensorConnections[i].CopySingleChildProperty(sourceSensorConnection);
                                }
                            }
                        }

                        this.EngravingMembers.CopyChildrenProperties(destinationControlStationDevice.EngravingMembers);

                        // The backlight level is copied only when both devices allow brightness
                        // changes.
                        if (destinationControlStationDevice != null && destinationControlStationDevice.CanBacklightBrightnessBeChanged && this.CanBacklightBrightnessBeChanged)
                        {
                            destinationControlStationDevice.BacklightLevel = this.BacklightLevel;
                        }

                        clone = parent;
                    }

                    break;

                default:
                    throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            return clone;
        }

        /// <summary>
        /// Creates the pasted device in the given station and copies the rest of this device onto
        /// it. Templated sources are added from their template, falling back to a plain add with
        /// the model on PreValidationException. Optional outputs, engraving, sensors, available
        /// options, sensor connections and HVAC devices follow. The source-to-copy pair is cached
        /// for later lookups.
        /// </summary>
        private DomainObjectBase CloneInternalControlStationDevice(ControlStation controlStation)
        {
            ControlStationDevice pasteControlStationDevice = null;
            var pasteSpecialOptions = ClipboardContext.Instance.Options;
            ModelInfo model = this.ModelInfo;

            // An empty station keeps this device's model. Otherwise the model matching the
            // station's faceplate system, button kit style and gangable setting is used, or this
            // model when none matches.
            if (controlStation.GetControlStationDevices().Count > 0)
            {
                model = this.ModelInfo.GetModelForFaceplateAndOpeningType(controlStation.FaceplateSystemInfo.FaceplateSystem, controlStation.ButtonKitStyle, controlStation.IsAllGangableDevicesIrrespectiveOfOpeningType) ?? this.ModelInfo;
            }

            try
            {
                if (this.AssociatedTemplate != null)
                {
                    if (this.DeviceClassType == DeviceClassType.ThermostatPalladiom)
                    {
                        // Palladiom thermostats are added with their selected control type, read
                        // with .Value, so SelectedControlType must hold a value here.
                        pasteControlStationDevice = controlStation.AddNewControlStationDevice(controlStation.GetNextAvailableNameInList(ObjectType.ControlStationDevice, this.Name),this.AssociatedTemplate, SelectedControlType.Value);
                        if (this.IsAirTemperatureSensorIncludedInPalladiomThermostat)
                        {
                            pasteControlStationDevice.AddAndAssignAirTemperatureSensor();
                        }

                        // For BACnet, the fake HVAC device is removed from the copy when the
                        // source has none, so both match.
                        if (SelectedControlType == PalladiomThermostatControlType.BACnet && !DoesFakeHVACDevicePresentForBacnet)
                        {
                            pasteControlStationDevice.RemoveFakeHVACDeviceForBacNetOnThermostat();         
                        }
                    }
                    else
                    {
                        pasteControlStationDevice = controlStation.AddNewControlStationDevice(controlStation.GetNextAvailableNameInList(ObjectType.ControlStationDevice, this.Name), this.AssociatedTemplate);
                    }
                }
                else
                {
                    pasteControlStationDevice = controlStation.AddNewControlStationDevice(controlStation.GetNextAvailableNameInList(ObjectType.ControlStationDevice, this.Name), model);
                }
            }
            catch (PreValidationException e)
            {
                // A template-based add that fails validation is reported and retried as a plain
                // add with the chosen model, so the paste still yields a device.
                this.HandleCopyPasteException(e, null);
                pasteControlStationDevice = controlStation.AddNewControlStationDevice(controlStation.GetNextAvailableNameInList(ObjectType.ControlStationDevice, this.Name), model);
            }

            if (pasteControlStationDevice != null && pasteControlStationDevice.ModelInfo.IsCustomQSKeypad())
            {
                this.UpdateButtondCollectionForGenericKeypad(pasteControlStationDevice);
            }

            if (ModelInfo.IsPalladiomKeypad())
            {
                pasteControlStationDevice.SetEngravingOrderStyle(GetEngravingOrderStyle());
            }

            // A split-zone source gets each optional zone control UI of the copy's model added to
            // the copy.
            if (this.IsConfiguredForSplitZone)
            {
                foreach (ZoneControlUIInfo zoneControlUIInfo in pasteControlStationDevice.ModelInfo.ZoneControlUIInfoList)
                {
                    if (zoneControlUIInfo.IsOptional)
                    {
                        pasteControlStationDevice.ChildZoneControlUIs.AddNew(zoneControlUIInfo);
                    }
                }
            }

            // Outputs are pasted only for auto-assignment products or while a device or
            // device-location paste is in progress. They are never pasted for remote dimmers or
            // switches, devices auto-added with a load, SeeTemp keypads or Palladiom thermostats.
            // A VirtualKeypad pastes outputs even when the Outputs option is unselected.
            if ((GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported() || PasteTypes.Device.IsInProgress() || PasteTypes.DeviceLocation.IsInProgress()) && !this.IsRemoteDimmerOrRemoteSwitch && !this.IsAutoAddedWithLoad && !this.DeviceClassType.IsSeeTempKeypad() && !this.IsPalladiomThermostat)
            {

                if (!pasteSpecialOptions.ContainsKey(PasteSpecialDeviceOptionType.Outputs) || ((PasteSpecialOption)pasteSpecialOptions[PasteSpecialDeviceOptionType.Outputs]).IsOptionSelected || this.DeviceClassType == DeviceClassType.VirtualKeypad)
                {
                    this.PasteOutputsAndBallastSensors(controlStation);
                }
            }

            if (controlStation.IsFaceplateEngravingSupported)
            {
                // Count - 1 picks the last device in the station, which is index 0 when the new
                // device is the only one.
                EngravingStyle oldFaceplate = ControlStation.CopyEngravingPropertiesFromOldControlStation(controlStation.GetControlStationDevices().Count - 1, this);
                controlStation.PasteEngravingPropertiesToNewControlStation(oldFaceplate);
                //If the user is pasting onto different faceplate - clearing the extra faceplate engraving members. Because the faceplate might not have exact number of buttons to accommodate user copied faceplate engraving members. 
                pasteControlStationDevice.ClearExtraFaceplateEngravingData();
            }

            // Pastes occupancy sensors assigned to this device, other than its own child sensors,
            // that lie under its grandparent and pass the cloning check. It uses the same cached
            // station mapping as the ballast-sensor paste, but names each new station from the
            // source station's name.
            if (this.IsWiredOrWirelessSensorCloningOptionSelected())
            {
                IList<Sensor> sensors = this.GetAssignedSensors(SensorTypes.Occupancy, false);
                foreach (Sensor sensor in sensors)
                {
                    if (!childSensors.Contains(sensor) && sensor.GetAncestorObject(ObjectType.Area) == this.BelridorParent.BelridorParent && this.ShouldWiredOrWirelessSensorsBeCloned(sensor))
                    {
                        if (sensor.BelridorParent is Area)
                        {
                            sensor.PasteIn(controlStation.GetAncestorObject(ObjectType.Area));
                        }
                        else if (sensor.BelridorParent is ControlStationDevice)
                        {
                            ControlStation sensorParentControlStation = sensor.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
                            ControlStationDevice sensorParentControlStationDevice = sensor.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                            if (!ClipboardContext.Instance.Cache.ContainsKey(sensorParentControlStation))
                            {
                                Area area = controlStation.BelridorParent as Area;
                                ControlStation newControlStation = area.AddNewControlStation(area.GetNextAvailableNameInList(ObjectType.ControlStation, sensorParentControlStation.Name));
                                ClipboardContext.Instance.Cache.Add(sensorParentControlStation, newControlStation);
                                sensorParentControlStationDevice.PasteIn(newControlStation);
                            }
                            else if (!ClipboardContext.Instance.Cache.ContainsKey(sensorParentControlStationDevice))
                            {
                                ControlStation newControlStation = (ControlStation)ClipboardContext.Instance.Cache[sensorParentControlStation];
                                sensorParentControlStationDevice.PasteIn(newControlStation);
                            }
                        }
                    }
                }
            }

            // A templated Palladiom thermostat copy gets a BackBox option when the source includes
            // a back box.
            if (pasteControlStationDevice.AssociatedTemplate != null && IsPalladiomThermostat && IsBackBoxIncluded())
            {
                pasteControlStationDevice.AddAvailableOption(AvailableOptionalModelType.BackBox);
            }

            // The copy's available options are cloned in sync when an untemplated source model has
            // no default optional model, or when a templated copy has fewer options than the
            // source. Otherwise the existing option properties are copied over. Example: a source
            // with 3 options and a templated copy with 2 takes the sync route.
            if ((pasteControlStationDevice.AssociatedTemplate == null && this.ModelInfo.DefaultAvailableOptionalModelType == AvailableOptionalModelType.NoDefault) || (pasteControlStationDevice.AssociatedTemplate != null && this.ChildAvailableOptions.Count > pasteControlStationDevice.ChildAvailableOptions.Count))
            {
                this.CloneChildAvailableOptionInSync(pasteControlStationDevice);
            }
            else
            {
                this.ChildAvailableOptions.CopyChildrenProperties(pasteControlStationDevice.ChildAvailableOptions);
            }

            // CopyProgramming defaults to true when the option is absent. It gates the InstaTouch
            // sensor-connection paste and the HVAC copy below.
            bool copyProgramming = true;
            if (ClipboardContext.Instance.Options.ContainsKey("CopyProgramming"))
            {
                copyProgramming = (bool)ClipboardContext.Instance.Options["CopyProgramming"];
            }

            if (this.DeviceClassType == DeviceClassType.InstaTouch && copyProgramming)
            {
                this.ChildSensorConnections.PasteAllIn(pasteControlStationDevice);
            }

            // The source-to-copy mapping is cached before child mappings are added.
            // CloneOutputsAssociation looks it up to find a remote device's copy.
            ClipboardContext.Instance.Cache.Add(this, pasteControlStationDevice);

            this.CopySingleChildPropertyInternal(pasteControlStationDevice);

            this.AddMappingForClonedChilds(pasteControlStationDevice);

            // For a 1-way LED device in a device paste whose Device option is true, the first zone
            // control UI's zone and that zone's first switch leg are pasted into the destination
            // area.
            if (this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.kl1WayLED && pasteSpecialOptions.ContainsKey(PasteTypes.Device) && (bool)pasteSpecialOptions[PasteTypes.Device])
            {
                Zone assignedZone = this.ChildZoneControlUIs.First().AssignedZone;
                if (assignedZone != null)
                {
                    assignedZone.PasteIn(controlStation.GetAncestorObject(ObjectType.Area));
                    assignedZone.GetAssignedSwitchLegs().First().PasteIn(controlStation.GetAncestorObject(ObjectType.Area));
                }
            }

            // Only a master Palladiom thermostat, on a product that supports auto-assigned HVAC
            // controllers, copies its HVAC device and zone.
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported() && this.IsMasterPalladiomThermostat)
            {
                this.CopyAssociatedHVACDeviceAndHVCZone(pasteControlStationDevice,copyProgramming);
            }
            return pasteControlStationDevice;
        }
    }
}
