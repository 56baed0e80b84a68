/*
 * Implements the behaviour of a wall control station device (keypad, slider or thermostat) that a
 * designer edits in a project. A model change snapshots the engraving state, colour, partition
 * sensors, the station's own sensor and its device associations, then lets the base class apply
 * the new model and restores or adapts each of these on the result. Other methods answer questions
 * about the device: whether it can move to another processor, which third-party or enclosure
 * device sits on its Modbus link, and where a downloaded engraving belongs. Others change the
 * design: they create default zones and loads for unassigned controls, switch a Palladiom
 * thermostat between BACnet and fan-coil control, and add or remove the extra cool-zone control
 * for split heat/cool setups. Several of them finish by raising property-changed notifications so
 * bound views refresh.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Linq;
using System.Collections.ObjectModel;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <seealso cref="Belridor.Gulliver.DomainObjects.DomainDeviceBase" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IAssociationObject{Belridor.Gulliver.DomainObjects.IDeviceTemplateUser, Belridor.Gulliver.DomainObjects.DeviceTemplateReadOnly}" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IAssociationObject{Belridor.Gulliver.DomainObjects.ControlStationDevice, Belridor.Gulliver.DomainObjects.ProcessorSystem}" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IAreaBasedAssignableObject" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IFinishedGood" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IEngravableItem" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IDeviceTemplateUser" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IConnectionOwner" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IConnectableOwner" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IConnectable" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IAutoAssociatedController" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IPoEPortConnectable" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IAssociationObject{Belridor.Gulliver.DomainObjects.IPoEPortConnectable, Belridor.Gulliver.DomainObjects.PoEPort}" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IPersonalizableItem" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IPresenceDetectionGroupIndicator" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IInstanceDataProvider{Belridor.Gulliver.DomainObjects.ControlStationDeviceInstanceData}" />
    public partial class ControlStationDevice : DomainDeviceBase,
        IFinishedGood,
        IEngravableItem,
        IDeviceTemplateUser,
        IAssociationObject<IDeviceTemplateUser, DeviceTemplateReadOnly>,
        IAssociationObject<ControlStationDevice, ProcessorSystem>,
        IAreaBasedAssignableObject,
        IConnectionOwner,
        IConnectableOwner,
        IConnectable,
        IAutoAssociatedController,
        IPoEPortConnectable,
        IAssociationObject<IPoEPortConnectable, PoEPort>,
        IPersonalizableItem,
        IPresenceDetectionGroupIndicator,
        IInstanceDataProvider<ControlStationDeviceInstanceData>
    {

        /// <summary>
        /// Gets a value indicating whether a placeholder HVAC device is present on the link for BACnet.
        /// </summary>
        public bool DoesFakeHVACDevicePresentForBacnet
        {
            get
            {
                // Only the first Modbus node is checked; with no Modbus node, linkNode is null,
                // the null-conditional yields null and the property returns false.
                LinkNode linkNode = ObservableLinkNodes.FirstOrDefault(node => node.LinkType == LinkType.MODBUS);
                // Any device on that link that is an EnclosureDevice counts, whatever else shares
                // the link.
                ILinkAssignable enclosureDevice = linkNode?.LinkAssignedTo?.DevicesOnLink.FirstOrDefault(device => device is EnclosureDevice);
                return enclosureDevice is EnclosureDevice;
            }
        }

        /// <summary>
        /// Sets the selected control type for Commercial 24V palladiom thermostat.
        /// </summary>
        ///<param name="propertyValue">The selected thermostat control mode.</param>
        private void SetSelectedControlType(object propertyValue)
        {
            // The incoming object is unboxed as a nullable enum, so a null property value becomes
            // a null mode here.
            PalladiomThermostatControlType? mode = (PalladiomThermostatControlType?)propertyValue;

            // Setting the same mode again returns before any device is added or removed, so
            // repeated sets cause no churn.
            if (selectedControlType == mode)
            {
                return;
            }

            // For BACnet, the fan-coil HVAC device is removed first, and the placeholder is added
            // only when CanAddFakeHVACDevice allows it (feature flag on and a Palladiom processor
            // product).
            if (mode == PalladiomThermostatControlType.BACnet)
            {
                //Remove FCU controller HVAC device as it not required on FCU control
                RemoveHVACDeviceFromThermostat();

                if (CanAddFakeHVACDevice())
                {
                    AddFakeHVACDeviceForBacNetOnThermostat();
                }
            }

            // For fan-coil control the order is the reverse of the BACnet branch: the placeholder
            // is removed, the fan-coil power is counted in the link PDU total, and then the HVAC
            // device is added.
            if (mode == PalladiomThermostatControlType.FanCoilUnit)
            {
                RemoveFakeHVACDeviceForBacNetOnThermostat();
                IncludeFCUPowerInLinkPDUCount = true;
                AddHVACDeviceOnThermostat();
            }

            // The cast to the non-nullable enum needs mode to hold a value at this point, so a
            // null mode only works when the stored mode is also null and the method has already
            // returned.
            UpdateSelectedFanCoilunitController((PalladiomThermostatControlType)mode);

            // The field is stored before the notifications and the power refresh, so handlers and
            // the recalculation read the new mode.
            selectedControlType = mode;
            OnPropertyChanged("SelectedControlType");
            OnPropertyChanged("IsCommercialPalladiomThermostatWithFCUControl");
            RefreshPowerDrawData();
            // The link master device regroups power assignment with this device as the changed
            // member, so the new power draw from the refresh above is included.
            LinkToCommunicationsMasterDevice?.RecalculatePowerAsisgnmentAndDeviceGrouping(this);
        }

        /// <summary>
        /// A value indicating whether the control station is linked to a processor.
        /// </summary>
        /// <returns>If control station is linked to processor true is returned</returns>
        private bool IsLinkedToProcessor()
        {
            // Uses only the first zone control UI, so the device must have at least one.
            var zoneControlUI = ChildZoneControlUIs[0];
            return IsLinkedToProcessor(zoneControlUI);
        }

        private bool IsLinkedToProcessor(ZoneControlUI zoneControlUI)
        {
            // The result starts as true, so a control with no assigned zone counts as linked.
            var isLinkedToProcessor = true;
            if (zoneControlUI.AssignedZone != null)
            {
                // Only the zone's first switch leg is checked, and First throws when the zone has
                // no assigned switch legs.
                var switchLeg = zoneControlUI.AssignedZone.GetAssignedSwitchLegs().First();
                // A leg counts as unlinked when it has no controller or its controller has no
                // master processor id.
                if (switchLeg.ZonableControllerAssignedTo == null || switchLeg.ZonableControllerAssignedTo.MasterProcessorId == null)
                {
                    isLinkedToProcessor = false;
                }
            }

            return isLinkedToProcessor;
        }

        /// <summary>
        /// Loads the engraving data for the entire device.
        /// </summary>
        /// <param name="engravingDataProvider">The provider the will fetch the engraving data.</param>
        /// <param name="imageFoundCallback">Method to be called when engraving image is found. This callback a single EngravingDownloadedData object.</param>
        public void LoadEngravingData(IEngravingDataProvider engravingDataProvider, Action<EngravingDownloadedData> imageFoundCallback)
        {
            // A button's position is its index in GetChildButtons, looked up again on every pass,
            // so the first button asks for position 0.
            foreach (KeypadButton button in GetChildButtons())
            {
                var positionNumber = GetChildButtons().IndexOf(button);
                // PersonalizationId is cast to Guid, so it must hold a value; the same store data
                // (personalization id and button kit number) is sent for every position.
                var engravingStoreData = new EngravingStoreData((Guid)PersonalizationId, GetButtonKitNumber());
                // The provider is handed the callback and reports results through it, so this
                // method itself returns nothing about the images it finds.
                engravingDataProvider.GetEngravingData(positionNumber, engravingStoreData, imageFoundCallback);
            }
        }

        /// <summary>
        /// Gets the engraving position.
        /// </summary>
        /// <param name="engravingData">Engraving data</param>
        /// <returns>Engraving position</returns>
        public EngravingPosition GetEngravingPositionForEngravingData(EngravingDownloadedData engravingData)
        {
            EngravingPosition matchingEngravingPosition = null;
            // Only the upper bound is checked: with 4 buttons, position 3 maps to the fourth
            // button and position 4 returns null.
            if (engravingData.PostionNumber < ObservableButtons.Count)
            {
                // Takes the first engraving position of the matched button, or null if that button
                // has none.
                matchingEngravingPosition = ObservableButtons[engravingData.PostionNumber].GetEngravingPositions().FirstOrDefault();
            }

            return matchingEngravingPosition;
        }

        /// <summary>
        /// Gets whether the device supports engraving icons during import
        /// </summary>
        public bool SupportsEngravingIconsDuringImport => !IsPalladiomKeypad;

        /// <summary>
        /// Determines whether the control station can be transferred
        /// </summary>
        /// <param name="device">Device</param>
        public static bool CanTransferToProcessor(ControlStationDevice device)
        {
            // CanTranfer caches the answer on the device, and once set it is returned without
            // recomputing, even if assignments have changed since.
            if (device.CanTranfer.HasValue)
            {
                return device.CanTranfer.Value;
            }
            else
            {
                // The cache is set to true before the loop, so when two thermostats point at each
                // other, the recursive call finds this provisional value and returns instead of
                // looping forever.
                device.CanTranfer = true;
                foreach (ZoneControlUI zoneControlUI in device.ChildZoneControlUIs)
                {
                    // Controls whose zone is not an HVACZone do not affect the result.
                    var hvacZone = zoneControlUI.AssignedZone as HVACZone;
                    if (hvacZone != null)
                        {
                            // A third-party device with no controlling processor blocks the
                            // transfer unless the control's switch leg already reaches a master
                            // processor.
                            if (hvacZone.AssignedThirdPartyDevice.ControllingProcessor == null)
                            {
                                if (device.IsLinkedToProcessor(zoneControlUI))
                                {
                                    continue;
                                }
                                else
                                {
                                    device.CanTranfer = false;
                                    break;
                                }
                            }
                        else if((hvacZone.AssignedThirdPartyDevice.AssociatedPalladiomThermostat != null) && 
                                (hvacZone.AssignedThirdPartyDevice.AssociatedPalladiomThermostat != device) && 
                                !CanTransferToProcessor(hvacZone.AssignedThirdPartyDevice.AssociatedPalladiomThermostat))
                            {
                                // A third-party device tied to a different Palladiom thermostat
                                // blocks the transfer when that thermostat cannot move itself,
                                // found through the same cached check.
                                device.CanTranfer = false;
                                break;
                        }

                    }
                }
                // With no blocking control the provisional true stays, so a device with no HVAC
                // zones can always transfer.
                return device.CanTranfer.Value;
            }
            
        }

        internal override void ChangeModelInfoInternal(ModelInfo newModelInfo)
        {
            // An ordinary model change passes isMoving as false, so the Maestro colour reset
            // further down can still run.
            ChangeCSDModelInfo(newModelInfo, false);
        }

        /// <summary>
        /// Used when we need to revert back to original stations R.Vlaue
        /// </summary>
        /// <param name="newModelInfo"></param>

        internal void ChangeModelInfoWhenCSDMoving(ModelInfo newModelInfo)
        {
            // Moving passes true, which keeps the station's current colour even when the new model
            // does not support it.
            ChangeCSDModelInfo(newModelInfo, true);
        }

        private bool CanAddFakeHVACDevice()
        {
            // Both conditions must hold: the feature flag is enabled and the configured product is
            // a Palladiom processor.
            return FeatureFlagType.EnableBACnetSupportDuringRoomReplacement_2B_96834.IsFeatureFlagEnabled() &&
                GulliverConfiguration.Instance.ProductType == ProductType.PalladiomProcessor;
        }

        private void ChangeCSDModelInfo(ModelInfo newModelInfo, bool isMoving = false)
        {
            // Assigning the same model again changes nothing; everything below only runs when the
            // model actually differs.
            if (ModelInfo != newModelInfo)
            {
                // The old sensor, old model and the sensors on this device's links are captured
                // before the base call, so they can be reapplied after it.
                var oldSensor = Sensor;
                var oldModelInfo = ModelInfo;
                var sensorsAssigned = new ReadOnlyCollection<Sensor>(new List<Sensor>());
                var ocl = OrderOnCommunicationLink;
                if (LinkToCommunicationsMasterDevice != null)
                {
                    var pso = PowerSupplyOutputAssignedTo;
                }
                foreach (LinkNode linkNode in ChildLinkNodes)
                {
                    if (linkNode.LinkNodeInfo.IsLinkOwner)
                    {
                        // Only link nodes that own their link contribute; if several do, the last
                        // one found wins, and with none the empty collection is kept.
                        sensorsAssigned = linkNode.LinkAssignedTo.GetAssignedSensorsOnLink(SensorTypes.None, true);
                    }
                }
                var csdSensorConnection = Sensor?.SensorConnectionAssignedTo;
                // The sensor's device associations are copied into a separate list so they can be
                // reassigned to the sensor once the model has changed.
                var existingSensorAssociation = new List<DeviceSensorAssociation>();
                if(Sensor !=null)
                {
                    foreach (var sensorAssociation in Sensor.ObservableAssignedDeviceSensorAssociation)
                    {
                        existingSensorAssociation.Add(sensorAssociation);
                    }
                }
                var daliPartitionSensors = new Dictionary<uint, Sensor>();
                // Keypads record, for each sensor connection, its first wall-station partition
                // sensor, keyed by connection number.
                if (DeviceFamilyType.IsKeyPadDeviceFamily())
                {
                    foreach (Sensor childSensor in ObservableSensorConnections
                        .Select(sc => sc.ObservableAssignedSensors
                            .Where(sensor => (sensor.SensorInfo.SensorTypes & SensorTypes.Partition) == SensorTypes.Partition).FirstOrDefault())
                        .Where(s => s != null))
                    {
                        // Dictionary.Add throws if two partition sensors report the same
                        // connection number.
                        daliPartitionSensors.Add(childSensor.SensorConnectionAssignedTo.SensorConnectionNumber, childSensor);
                    }
                }

                FaceplateSystemInfo previousFaceplateSystem= FaceplateSystemInfo;
                var previousColor = ColorInfo;
                // The engraving order flag, faceplate system, colour and, for Palladiom keypads,
                // the engraving order style are saved now because the model change can reset them.
                bool? orderedForEngraving = IsDeviceOrderedForEngraving;
                EngravingOrderStyle engravingOrderStyle = default(EngravingOrderStyle);
                if (IsPalladiomKeypad)
                {
                    engravingOrderStyle = GetEngravingOrderStyle();
                }

                var oldSuggestionInfo = EngravingSuggestionInfo;

                base.ChangeModelInfoInternal(newModelInfo);
                AddSensor(newModelInfo);
                if (ModelInfo.IsCustomQSKeypad())
                {
                    UpdateDescriptionForCustomKeypad(null);
                }

                // If either the old or new model uses standard engraving, button engraving members
                // are reset and the device counts as ordered for engraving only when some button
                // is still engraved.
                if (oldModelInfo.IsStandardEngravingKeypad() || newModelInfo.IsStandardEngravingKeypad())
                {
                    ResetChildButtonsEngravingMembers();
                    IsDeviceOrderedForEngraving = ObservableButtons.Any(button => button.IsEngraved);
                }
                //4 Button Palladiom Project
                else if (newModelInfo.Is4ButtonEngravable)
                {
                    // A 4-button engravable model leaves the order flag unset (null) rather than
                    // true or false.
                    IsDeviceOrderedForEngraving = null;
                }
                else
                {   
                    // Other models keep the earlier flag only if the new model can be ordered for
                    // engraving; otherwise it becomes false.
                    IsDeviceOrderedForEngraving = CanDeviceBeOrderedForEngraving ? orderedForEngraving : false;
                }

                if (newModelInfo.Is4ButtonEngravable)
                {
                    SetFontSizeAndFontTypeforEngravingStyle();
                }
                foreach (KeypadButton button in ChildButtons)
                {
                    // Buttons that support alias text lose their icon on the first engraving
                    // member, and those without text engraving take their alias as the engraving
                    // text.
                    if (button.IsAliasTextSupported && button.EngravingMembers.Count > 0)
                    {
                        button.EngravingMembers[0].IconCharacter = null;
                        if (!button.HasTextEngraving)
                        {
                            button.EngravingMembers[0].Text = button.AliasText;
                        }
                    }
                }
                OnPropertyChanged("ModelAppearance");

                // The new model is given the previous suggestion info; with no matching suggestion
                // the device's suggestion info is cleared.
                var modelEngravingInfo = ModelInfo.GetModelEngravingSuggestionInfo(oldSuggestionInfo);
                if (modelEngravingInfo != null)
                {
                    this.ApplyEngravingSuggestion(modelEngravingInfo);
                }
                else
                {
                    this.EngravingSuggestionInfo = null;
                }

                // The parent is cast to ControlStation, so a control station device must always
                // sit under a ControlStation.
                ControlStation controlStation = (ControlStation)BelridorParent;

                // Only for Maestro models outside a move: when the station colour is not
                // supported, the available colour with the lowest SortOrder is chosen, e.g. orders
                // 3, 1, 2 pick the colour with 1.
                if(!isMoving && !ModelInfo.DoesSupportColor(controlStation.ColorInfo.Id)  && ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsMaestro() )
                {
                    var color = ModelInfo.ControlStationDeviceInfo.AvailableColors.OrderBy(color => color.SortOrder).FirstOrDefault();
                    if (color!=null)
                    {
                        controlStation.ColorInfo = color;

                    }

                }

                // Faceplate engraving members are rebuilt only when both the faceplate system and
                // the colour changed, and only when both faceplate systems exist.
                if (previousFaceplateSystem!=null && FaceplateSystemInfo !=null && !previousFaceplateSystem.Equals(FaceplateSystemInfo)  &&  !previousColor.Equals(ColorInfo))
                {
                    controlStation.UpdateFaceplateEngravingMembers();
                }

                // When engraving below buttons is supported, each faceplate engraving position
                // copies its text back onto its keypad button.
                if (controlStation.IsFaceplateEngravingBelowButtonSupported)
                {
                    foreach (EngravingPosition engravingPosition in EngravingPositionList)
                    {
                        engravingPosition.CopyFaceplateEngravingToKeypadButton();
                    }
                }
                ClearExtraFaceplateEngravingData();

                //IPDC and Gwe requires us to retain this information so ODG can generate the assignment mapping between partition sensors and keypads.
                if ((LinkToCommunicationsMasterDevice != null &&
                    LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.Dali2 && Is2BKeypad) ||
                    ((IsKeypad && LinkToCommunicationsMasterDevice == null) 
                    || (IsKeypad && LinkToCommunicationsMasterDevice != null  && LinkToCommunicationsMasterDevice.LinkInfo.LinkType != LinkType.Dali2)
                    || GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()))
                {
                    // The partition sensors saved earlier are put back on the matching contact
                    // closure input, except for Gwe wall stations; the condition above limits this
                    // to DALI 2 links with 2B keypads, keypads on other links or none, and Quantum
                    // or MyRoom products.
                    if (ModelInfo.FamilyCategoryInfoList[0].FamilyType != FamilyType.Gwe_wall_station)
                    {
                        foreach (var partitionSensor in daliPartitionSensors)
                        {
                            var contactClosureInputSensorConnection = ChildSensorConnections.OfType<ContactClosureInputSensorConnection>().Where(sc => sc.SensorConnectionNumber == partitionSensor.Key).FirstOrDefault();
                            // A sensor is only reassigned if it is still unassigned and the new
                            // model has a contact closure input with the same connection number;
                            // otherwise it stays unassigned.
                            if (contactClosureInputSensorConnection != null && partitionSensor.Value.SensorConnectionAssignedTo == null)
                            {
                                contactClosureInputSensorConnection.AssignSensor(partitionSensor.Value);
                            }
                        }
                    }
                }
                // These steps run only when the old sensor had a connection, and only if the
                // current sensor has no connection yet or its connection belongs to this device.
                if (csdSensorConnection != null)
                {
                    if (Sensor.SensorConnectionAssignedTo == null || Sensor.SensorConnectionAssignedTo.BelridorParent == this)
                    {
                        // First the sensor is removed from every connection whose device is the
                        // sensor's own parent, so the assignment below starts from a clean state.
                        var carSensorConnections = Sensor.ObservableChildSensorSensorConnectionAssociation.Where(sc => sc.AssociatedSensorConnection.BelridorParent.Equals(Sensor.BelridorParent)).ToList();

                        if (carSensorConnections.Count > 0)
                        {
                            foreach (var sensorSensorConnectionAssociation in carSensorConnections)
                            {
                                sensorSensorConnectionAssociation.AssociatedSensorConnection.UnassignSensor(Sensor);
                            }
                        }
                        // The replacement connection is looked up on the device that owned the old
                        // connection, not necessarily on this device.
                        SensorConnectionList availableSensorConnectionList = ((DomainDeviceBase) csdSensorConnection.BelridorParent).ChildSensorConnections;

                        if (availableSensorConnectionList.Count > 0)
                        {
                            //Fix for 121721, Wireless transmitter can have only one sensor connection. Hence we need not extract from the available sensos number.
                            //We could possibly get raise a null reference exception here if we do not read the sensor value from its available sensors that belongs to the transmitter
                            csdSensorConnection = DeviceClassUtility.IsWirelessTransmitter(DeviceClassType)? availableSensorConnectionList.OrderBy(sc => sc.SensorConnectionNumber).Last(): availableSensorConnectionList[csdSensorConnection.SortOrder];
                            // The old sensor is unassigned from that connection before the current
                            // sensor is assigned there.
                            if (csdSensorConnection.ObservableAssignedSensors.Contains(oldSensor))
                            {
                                csdSensorConnection.UnassignSensor(oldSensor);
                            }

                            csdSensorConnection.AssignSensor(Sensor);
                        }
                    }
                }
                // Sensors saved from the link-owner nodes are handed back so ballasts on those
                // links get their sensors again.
                ReassignBallastSensors(sensorsAssigned);

                if(Sensor != null)
                {
                    // Associations copied before the change are reattached to the current sensor,
                    // which may be a new object created for the new model.
                    foreach (var sensorAssociation in existingSensorAssociation)
                    {
                        Sensor.AssignDeviceSensorAssociation(sensorAssociation);
                    }
                }

                // Engraved state is recalculated for all devices in the station after the sensors
                // and engraving have been restored.
                controlStation.ReCalculateChildDevicesEngravedState();
                // Non-standard Palladiom keypads that were ordered by container group, or MyRoom
                // and Quantum Palladiom keypads still on the default style, are set to order by
                // container group.
                if (IsPalladiomKeypad && !IsStandardEngravingPalladiomKeypad &&
                    (engravingOrderStyle == EngravingOrderStyle.ByContainerGroup
                     || (engravingOrderStyle == EngravingOrderStyle.Default && (ModelInfo.FamilyCategoryInfoList[0].IsMyRoomPalladiomKeypad() || ModelInfo.FamilyCategoryInfoList[0].IsQuantumPalladiomKeypad()))))
                {
                    SetEngravingOrderStyle(EngravingOrderStyle.ByContainerGroup); // sets the engraving sort order as by container group as the buttons don't have any specific order
                }

                // With more than one device and a slider first, the slider gets a model-number
                // change notification, since its displayed model number can depend on the other
                // devices.
                if(controlStation.ObservableControlStationDevices.Count>1 && controlStation.ObservableControlStationDevices[0] is SliderControlStationDevice)
                {
                    controlStation.ObservableControlStationDevices[0].OnPropertyChanged("BelridorModelNumber");

                }

            }
        }

        protected override void CreateDescendants(ModelInfo modelInfo, bool isModelInfoChanged, ModelInfo sourceModelInfo)
        {
            // An engraving style is created only when none exists, so an existing style survives a
            // model change, and Oblania keypads get right alignment only on that first creation.
            if (EngravingStyle==null)
            {
                EngravingStyleSingleChild.SetNew();   
                if (IsOblaniaKeypad)
                {
                    EngravingStyle.FontAlignment = EngravingJustifications.Right;
                }
            }
            // The style is set up before the base class builds the other descendants.
            base.CreateDescendants(modelInfo , isModelInfoChanged , sourceModelInfo);
        }

        /// <summary>
        /// Adds a default available option.
        /// </summary>
        public AvailableOption AddDefaultAvailableOption()
        {
            // Uses the model's default optional type; the result is null when that type has no
            // option model id.
            return AddAvailableOption(ModelInfo.DefaultAvailableOptionalModelType);
        }

        /// <summary>
        /// Adds a available option.
        /// </summary>
        ///<param name="availableOptionalModelType">Available option type.</param>
        private AvailableOption AddAvailableOption(AvailableOptionalModelType availableOptionalModelType)
        {
            AvailableOption option = null;
            // A null id means the model offers no option of this type, and nothing is added.
            var optionModelInfoID = GetAvailableOptionModelInfoId(availableOptionalModelType);
            if (optionModelInfoID != null)
            {
                option = AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo((uint)optionModelInfoID));
            }

            return option;
        }

        /// <summary>
        /// Assigns the default loads.
        /// </summary>
        public void AssignDefaultLoads()
        {
            // Runs only when the product supports auto assignment and the model has switch-leg
            // controllers; otherwise nothing happens.
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported() &&
                ModelInfo.SwitchLegControllerInfoList != null && ModelInfo.SwitchLegControllerInfoList.Any())
            {
                // Auto-save stays off while zones, switch legs and fixtures are created, and is
                // released when the using block ends, even if an exception escapes.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    foreach (ZoneControlUI zcui in GetZoneControlUIs())
                    {
                        // Controls that already have a zone are left alone, so running this again
                        // only fills the gaps.
                        if (zcui.AssignedZone == null)
                        {
                            // Output numbers start at 1, so a control with SortOrder 0 is paired
                            // with the switch-leg controller whose OutputNumber is 1.
                            ushort possibleAssignableZoneControlIndex = (ushort)(zcui.SortOrder + 1);
                            var associatedSwitchLegController = (GetSwitchLegControllers().FirstOrDefault(slc => slc.OutputNumber == possibleAssignableZoneControlIndex));
                            var project = Project.Fetch();
                            var loadType = DefaultLoadHelper.GetDefaultLoadTypeToAddForSLC(this,
                                associatedSwitchLegController, project.MostCommonVoltage);

                            // Each control gets a new zone in the device's ancestor area, and the
                            // load type comes from the matched controller and the project's most
                            // common voltage.
                            var zone = ((Area)GetAncestorObject(ObjectType.Area)).AddNewZone();
                            SwitchLeg switchLeg = null;
                            try
                            {
                                switchLeg = ((Area)GetAncestorObject(ObjectType.Area)).AddNewSwitchLegAndAssign(zone, loadType, true);

                                var assignedFixture = switchLeg.AssignedFixture[0];
                                double? fixtureWattage = null;
                                // A demo project with mixed voltage uses the first power lookup's
                                // minimum power; every other case asks for the minimum watts at
                                // the fixture's voltage and load type.
                                if (project.IsDemoProject && project.MostCommonVoltage == VoltageType.MixedVoltage)
                                {
                                    if (zcui.AssociatedSwitchLegController.SwitchLegControllerInfo.PowerLookupInfos.Any())
                                    {
                                        fixtureWattage = zcui.AssociatedSwitchLegController.SwitchLegControllerInfo.PowerLookupInfos[0].MinimumPower;
                                    }
                                }
                                else
                                {
                                    fixtureWattage = zcui.AssociatedSwitchLegController.SwitchLegControllerInfo.GetMinimumPower(assignedFixture.Voltage
                                    , assignedFixture.LoadType, PowerUnitType.Watts);
                                }
                                if (fixtureWattage != null)
                                {
                                    // The cast to uint drops any fraction, e.g. 12.7 W becomes 12;
                                    // when no wattage was found the fixture keeps its value.
                                    assignedFixture.FixtureWattage = (uint)fixtureWattage;
                                }

                                AssignDefaultPhaseControl(switchLeg);
                                zcui.AssignZone(zone);
                            }
                            catch (PreValidationException ex)
                            {
                                // When the voltage is rejected and the model does not list the
                                // fixture's voltage, the fixture switches to the project's
                                // alternate voltage and the zone is assigned directly.
                                if ((ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.BELRIDOR_FIXTURE_INVALID_VOLTAGE) &&
                                    ModelInfo.VoltageTypeList.Contains(switchLeg.AssignedFixture[0].Voltage) == false)
                                {
                                    switchLeg.AssignedFixture[0].Voltage = project.AlternateVoltage;
                                    zcui.AssignZone(zone);
                                }
                                else
                                {
                                    // Any other validation failure deletes the new zone and its
                                    // zonables before the exception is rethrown, which ends the
                                    // loop for the controls still left.
                                    zone.DeleteZoneAndAssociatedZonables();
                                    throw;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void AssignDefaultPhaseControl(SwitchLeg switchLeg)
        {
            // GetValueOrDefault turns a missing default into the enum's default value, and every
            // fixture on the switch leg gets the same phase control.
            PhaseControl defaultPhaseControl = PhaseControlHelper.GetDefaultPhaseControlForDeviceAndLoadType(ModelInfo, switchLeg.LoadType, switchLeg.PhaseControl, false).GetValueOrDefault();
            foreach (var fixtureAssignement in switchLeg.ObservableFixtureAssignments)
            {
                fixtureAssignement.AssignedFixture.PhaseControl = defaultPhaseControl;
            }
        }

        private void UpdateHVACControllerModel(AvailableOption availableOption)
        {
            // Does nothing when there is no option or the option has no optional model info.
            if (availableOption == null || availableOption.AvailableOptionalModelInfo == null)
            {
                return;
            }

            var thirdPartyDevice = GetAssignedThirdPartyDevice();
            if (thirdPartyDevice != null)
            {
                // Only the third-party device returned for the heat or non-split case is updated,
                // not a separate cool-zone device.
                thirdPartyDevice.UpdateManufacturerModel(availableOption.AvailableOptionalModelInfo);
            }
        }

        /// <summary>
        /// Gets the assigned third party device.
        /// </summary>
        /// <returns></returns>
        internal ThirdPartyDevice GetAssignedThirdPartyDevice()
        {
            return GetAssignedThirdPartyDevice(false);
        }
        /// <summary>
        /// Get Piston's value for switches except paddle switch
        /// </summary>
        /// <returns></returns>
        internal SensorTypes GetSensorTypes()
        {
            // A device with no sensor reports UnAssigned.
            var sensorTypes = SensorTypes.UnAssigned;
            if(Sensor != null)
            {
                sensorTypes = Sensor.SensorTypes;
            }
            return sensorTypes;
        }
        internal ThirdPartyDevice GetAssignedThirdPartyDevice(bool isConfiguredOnlyForCoolZone)
        {
            ThirdPartyDevice assignedThirdPartyDevice = null;
            List<ThirdPartyDevice> assignedThirdPartyDevices = null;

            LinkNode modbusLinkNode = ModbusLinkNode;

            // With no Modbus node or an unassigned node there are no candidates and the method
            // returns null.
            if (modbusLinkNode != null && modbusLinkNode.LinkAssignedTo!=null)
            {
                    assignedThirdPartyDevices = modbusLinkNode.LinkAssignedTo.GetDirectAssignedDevices(true).Where(device => device.ObjectType == ObjectType.ThirdPartyDevice).OfType<ThirdPartyDevice>().ToList();
            }

            if (assignedThirdPartyDevices != null && assignedThirdPartyDevices.Count > 0)
            {
                // A split-zone thermostat picks by zone type: cool when asked for the cool zone,
                // otherwise heat; a non-split one takes the first device found.
                if (IsConfiguredForSplitZone)
                {
                    //Cool zone needs to be fetched for producing Fan and Damper values for cool zone.
                    //Heat zone needs to be fetcjed for procuding Mode and Setpoint values for heat zone.
                    if (isConfiguredOnlyForCoolZone)
                    {
                        assignedThirdPartyDevice = assignedThirdPartyDevices.FirstOrDefault(device => device.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyCool);
                    }
                    else
                    {
                        assignedThirdPartyDevice = assignedThirdPartyDevices.FirstOrDefault(device => device.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyHeat);
                    }

                }
                else
                {
                    assignedThirdPartyDevice = assignedThirdPartyDevices.First();
                }
            }
            return assignedThirdPartyDevice;
        }

        /// <summary>
        /// Gets the assigned Enclosure devices.
        /// </summary>
        /// <returns></returns>
        internal EnclosureDevice GetAssignedEnclosureDevice()
        {
            EnclosureDevice assignedEnclosureDevice = null;

            LinkNode modbusLinkNode = ModbusLinkNode;
            if (modbusLinkNode != null && modbusLinkNode.LinkAssignedTo != null)
            {
                // Returns the first enclosure device directly assigned on the Modbus link, or
                // null.
                assignedEnclosureDevice = modbusLinkNode.LinkAssignedTo.GetDirectAssignedDevices(true).OfType<EnclosureDevice>().FirstOrDefault();
            }
            return assignedEnclosureDevice;
        }

        private void DeleteEngravingMembers(FaceplateEngravingMappingInfo faceplateEngravingMappingInfo)
        {
            if (faceplateEngravingMappingInfo != null)
            {
                // Loops over a copied list so that deleting positions does not change the
                // collection being enumerated.
                foreach (EngravingPosition engravingPosition in EngravingMembers.ToList())
                {
                    // The mapping decides by engraving slot number which positions to delete; a
                    // null mapping deletes nothing.
                    if (faceplateEngravingMappingInfo.ShouldEngravingBeDeleted(engravingPosition.PositionInfo.EngravingSlotNumber))
                    {
                        engravingPosition.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts the thermostat mode based on Split configuration.
        /// 1. Based on the value adjust Thermostat mode - Split, Heat or Cool in ZCUI
        /// 2. Remove Modbus Controller and MPNI or EPNI controller link nodes respectfully
        /// 3. For split, remove zones
        /// </summary>
        public void AdjustThermostatForSplitZoneConfiguration()
        {
            // The work is done through a command object that calls
            // AdjustThermostatForSplitZoneConfigurationInternal.
            ICommand command = new AdjustThermostatForSplitZoneConfigurationCommand(this);
            command.Execute();
        }

        // Performs actual task assigned to command adjust split zone.
        internal void AdjustThermostatForSplitZoneConfigurationInternal()
        {
            // Every control's zone is unassigned first, so no zone assignment survives the switch
            // between split and single configuration.
            foreach (ZoneControlUI zcui in ChildZoneControlUIs)
            {
                zcui.UnassignZone();
            }

            if (ModbusLinkNode != null)
            {
                // Only link nodes owned by third-party devices are removed from the Modbus link,
                // over a copied list, while other nodes stay.
                foreach (var linkNode in ModbusLinkNode.LinkAssignedTo.ObservableAssignedLinkNodes.Where(ln => ln.BelridorParent is ThirdPartyDevice).ToList())
                {
                    ModbusLinkNode.LinkAssignedTo.UnassignLinkNode(linkNode);
                }
            }

            // The current IsConfiguredForSplitZone value picks the branch: when true, the control
            // configured only for the cool zone is deleted if present.
            if (IsConfiguredForSplitZone)
            {
                //To delete the extra created ZoneControlUI 
                ZoneControlUI zoneControlUISacrifice = ChildZoneControlUIs.FirstOrDefault(zcui => zcui.IsConfiguredOnlyForCoolZone);
                if (zoneControlUISacrifice != null)
                {
                    zoneControlUISacrifice.Delete(false);
                }
            }
            else
            {
                // When false, a control is added from the model's entry with component number 41,
                // but only if the model defines one.
                ZoneControlUIInfo zoneControlUIInfo = ModelInfo.ZoneControlUIInfoList.FirstOrDefault(zcuiInfo => zcuiInfo.ComponentNumber == 41u);
                if (zoneControlUIInfo != null)
                {
                    ChildZoneControlUIs.AddNew(zoneControlUIInfo);
                }
            }

            // Raised last so views read the final set of controls.
            OnPropertyChanged("IsConfiguredForSplitZone");
        }
    }
}
