/*
 * Compares a control station device with a candidate copy during paste, manages its faceplate and
 * button engraving state, creates its built-in sensors, and adds or removes custom and infrared
 * keypad buttons. The clone checks share state through ClipboardContext.Instance. Its Options
 * dictionary holds the paste-special choices. Its Cache maps each copied object to the copy made
 * of it, and sensors, connections, button groups and owning devices are looked up there. The
 * engraving methods clear or reset members, buttons and positions and null
 * EngravingSuggestionInfo, and the change helpers then raise model-number notifications so
 * dependent values are recomputed. Sensor creation names each new child sensor before adding it
 * and then links it to a sensor connection, while custom button edits run through a command that
 * relies on the add and delete methods here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a Control Station Device.  A ControlStation may have more than one ControlStationDevice.
    /// </summary>
    public partial class ControlStationDevice : DomainDeviceBase,
                                                 IFinishedGood,
                                                 IEngravableItem,
                                                 IDeviceTemplateUser,
                                                 IPersonalizableItem,
                                                 IAreaBasedAssignableObject,
                                                 IInstanceDataProvider<ControlStationDeviceInstanceData>,
                                                 IPresenceDetectionGroupIndicator
    {
        #region Methods

        #region Public Method
        #region Cloning
        /// <summary>
        /// Returns true only when every compared part matches. For a ControlStationDevice target it
        /// checks scalar properties and child collections first, then the paste-option conditions,
        /// then sensor connections, the built-in sensor, the buttons and, for remote dimmers or
        /// switches, the assigned zone. A TouchscreenKeypadUserInterface target is compared button
        /// by button, and any other type returns false.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            if (cloneDomainObject is ControlStationDevice)
            {
                var targetControlStationDevice = (ControlStationDevice)cloneDomainObject;
                // Any single mismatch here ends the check with false. DisplayComponent and
                // ALDSensor are compared only when this device has one, so a null on this side
                // skips that comparison whatever the target holds.
                if (this.IsAuto != targetControlStationDevice.IsAuto
                    || this.Comments != targetControlStationDevice.Comments
                    || this.CustomButtonKitModelNumber != targetControlStationDevice.CustomButtonKitModelNumber
                    || this.MaestroDeviceType != targetControlStationDevice.MaestroDeviceType
                    || this.Notes != targetControlStationDevice.Notes
                    || this.IsManuallyProgrammed != targetControlStationDevice.IsManuallyProgrammed
                    || this.RFDeviceSlot != targetControlStationDevice.RFDeviceSlot
                    || this.ProgrammingId != targetControlStationDevice.ProgrammingId
                    || this.ModelIsLocked != targetControlStationDevice.ModelIsLocked
                    || this.IsSceneSaveEnabled != targetControlStationDevice.IsSceneSaveEnabled
                    || this.AppliedEngravingCode != targetControlStationDevice.AppliedEngravingCode
                    || this.EngravingSuggestionInfo != targetControlStationDevice.EngravingSuggestionInfo
                    || !this.ChildLinkNodes.IsCloneOf(targetControlStationDevice.ChildLinkNodes)
                    || !this.ChildPowerSupplyOutputs.IsCloneOf(targetControlStationDevice.ChildPowerSupplyOutputs)
                    || !this.ChildSwitchLegControllers.IsCloneOf(targetControlStationDevice.ChildSwitchLegControllers)
                    || !this.ChildZoneControlUIs.IsCloneOf(targetControlStationDevice.ChildZoneControlUIs)
                    || (this.DisplayComponent != null && !this.DisplayComponent.IsCloneOf(targetControlStationDevice.DisplayComponent))
                    || (this.ALDSensor != null && !this.ALDSensor.IsCloneOf(targetControlStationDevice.ALDSensor))
                    || this.ModelInfo != targetControlStationDevice.ModelInfo
                    || this.IsEmergencyController != targetControlStationDevice.IsEmergencyController
                    )
                {
                    return false;
                }
                else
                {
                    // Options holds the paste-special choices keyed by option type. Even when
                    // every property above matches, the result is false if the dictionary holds
                    // exactly one entry, if an area or floor paste is in progress, or if Functions
                    // is selected and the button groups differ.
                    IDictionary<Object, Object> pasteOptions = ClipboardContext.Instance.Options;
                    if ((pasteOptions.Count == 1) ||
                        PasteTypes.Area.IsInProgress() ||
                        PasteTypes.Floor.IsInProgress() ||
                        (pasteOptions.ContainsKey(PasteSpecialDeviceOptionType.Functions) &&
                         ((PasteSpecialOption)pasteOptions[PasteSpecialDeviceOptionType.Functions]).IsOptionSelected &&
                         !this.ChildButtonGroups.IsCloneOf(targetControlStationDevice.ChildButtonGroups))
                       )
                    {
                        return false;
                    }
                }

                //Compare Child Sensor Connections in case of Remote device
                for (int i = 0; i < this.ChildSensorConnections.Count; i++)
                {
                    SensorConnection targetControlStationDeviceChildSensorConnection = targetControlStationDevice.ChildSensorConnections[i];
                    //If the sensor in device is other device's sensor where
                    // its parent is same as curren's device's location
                    // then need to compare the sensor connection content.
                    if (
                         (targetControlStationDeviceChildSensorConnection.ObjectType == this.ChildSensorConnections[i].ObjectType)
                         && ShouldInputsBeClonedAndAssigned()
                         && targetControlStationDeviceChildSensorConnection.ObservableAssignedSensors.Where(sensor => (((this.BelridorParent.BelridorParent) as Area).ObservableSensors).Contains(sensor)).Count() > 0
                         && !targetControlStationDeviceChildSensorConnection.IsCloneOf((SensorConnection)ClipboardContext.Instance.Cache[targetControlStationDeviceChildSensorConnection])
                       )
                    {
                        return false;
                    }
                }
                // The built-in sensor is compared only when this device has one.
                if (this.Sensor != null && !this.Sensor.IsCloneOf(targetControlStationDevice.Sensor))
                {
                    return false;
                }


                // FOR Custom kitted keypad,get the sensor child component based on parent 
                // button infoid and compare it with the target sensor connections button infoid
                foreach (KeypadButton button in this.ChildButtons)
                {
                    if (!button.IsCloneOf(targetControlStationDevice.ChildButtons.Where(b => b.ButtonInfoId == button.ButtonInfoId).ToList()[0]))
                    {
                        return false;
                    }

                }

                // Remote dimmers and switches also need their first zone control UI to point at
                // the same zone object on both sides. A copy whose first UI is assigned to another
                // zone therefore returns false.
                if (this.IsRemoteDimmerOrRemoteSwitch)
                {
                    return this.ChildZoneControlUIs[0].AssignedZone == targetControlStationDevice.ChildZoneControlUIs[0].AssignedZone;
                }

                return true;
            }
            else if (cloneDomainObject is TouchscreenKeypadUserInterface)
            {
                // Each dynamic keypad button of the touchscreen UI is compared with this device's
                // button at the same index, so order matters and this device needs at least as
                // many buttons as the UI.
                TouchscreenKeypadUserInterface tskUI = cloneDomainObject as TouchscreenKeypadUserInterface;
                for (int counter = 0; counter < tskUI.GetChildDynamicKeypadButtons().Count; counter++)
                {
                    if (!tskUI.GetChildDynamicKeypadButtons()[counter].IsCloneOf(this.ChildButtons[counter]))
                        return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// advanceOptions[0] must hold a boxed bool. When it is true, only the ChildButtons
        /// collections are compared. When it is false, the full comparison above runs instead.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase parent, params object[] advanceOptions)
        {
            bool shouldCheckButtons = (bool)advanceOptions[0];
            bool isCloneOf = false;
            if (shouldCheckButtons)
            {
                ControlStationDevice newObject = (ControlStationDevice)parent;
                isCloneOf = ChildButtons.IsCloneOf(newObject.ChildButtons);
            }
            else
                isCloneOf = IsCloneOfInternal(parent);
            return isCloneOf;
        }

        /// <summary>
        /// Returns whether or not current device is a clone of target object with preference considered
        /// </summary>
        /// <param name="target">The object to compare to</param>
        /// <returns>true if objects are equal, otherwise false</returns>
        public bool IsCloneOfBasedOnPreference(DomainObjectBase target)
        {
            // Only the parts chosen in the paste-special options are checked here. Each option key
            // is read with the indexer, so Options must contain Outputs, BallastSensors,
            // WiredInputs, WirelessInputs and Functions.
            IDictionary<Object, Object> pasteOptions = ClipboardContext.Instance.Options;
            ControlStationDevice targetDevice = target as ControlStationDevice;
            // With Outputs selected, switch-leg controllers and zone control UIs must match.
            // Ballast sensors are also checked when that option is selected as well.
            if (((PasteSpecialOption)pasteOptions[PasteSpecialDeviceOptionType.Outputs]).IsOptionSelected)
            {
                if (!(this.ChildSwitchLegControllers.IsCloneOf(targetDevice.ChildSwitchLegControllers) &&
                        this.ChildZoneControlUIs.IsCloneOf(targetDevice.ChildZoneControlUIs)))
                    return false;
                if (((PasteSpecialOption)pasteOptions[PasteSpecialDeviceOptionType.BallastSensors]).IsOptionSelected &&
                        !IsBallastSensorsCloned(targetDevice))
                    return false;
            }

            // Only sensors that are not this device's own built-in sensor and that sit in the same
            // Area as this device's grandparent are considered. Each one is checked only if its
            // kind, wired or wireless, has its option selected.
            if (this.IsWiredOrWirelessSensorCloningOptionSelected())
            {
                foreach (SensorConnection sensorConnection in this.GetSensorConnections())
                {                
                    foreach (Sensor currentDevicesSensor in sensorConnection.GetAssignedSensors())
                    {
                        if (currentDevicesSensor != this.Sensor 
                            && currentDevicesSensor.GetAncestorObject(ObjectType.Area) == this.BelridorParent.BelridorParent // In copy/paste scenario, this ancestor object is same for the current device and the target(pasted) device
                           )
                        {
                            if (
                                (((PasteSpecialOption)pasteOptions[PasteSpecialDeviceOptionType.WiredInputs]).IsOptionSelected && currentDevicesSensor.IsWiredSensor()) 
                                ||
                                (((PasteSpecialOption)pasteOptions[PasteSpecialDeviceOptionType.WirelessInputs]).IsOptionSelected && currentDevicesSensor.IsWirelessSensor())
                                )
                            {                                                                                                
                                // A sensor placed directly in the Area is compared with its cached
                                // copy. A sensor owned by another control station device is
                                // checked by comparing that whole owning device with the cached
                                // copy of it, which runs that device's own clone check.
                                if ((currentDevicesSensor.BelridorParent) is Area)
                                {
                                    if (!currentDevicesSensor.IsCloneOf((Sensor)ClipboardContext.Instance.Cache[currentDevicesSensor]))
                                        return false;                                    
                                }
                                else if (currentDevicesSensor.BelridorParent is ControlStationDevice)
                                {
                                    if (!(currentDevicesSensor.GetAncestorObject(ObjectType.ControlStationDevice).IsCloneOf((ControlStationDevice)ClipboardContext.Instance.Cache[currentDevicesSensor.GetAncestorObject(ObjectType.ControlStationDevice)])))
                                        return false;
                                }
                            }
                        }
                    }
                }
            }

            // With Functions selected, every button group must match the copy the clipboard cache
            // maps it to.
            if (((PasteSpecialOption)pasteOptions[PasteSpecialDeviceOptionType.Functions]).IsOptionSelected)
            {
                foreach (ButtonGroup buttonGroup in this.ChildButtonGroups)
                {
                    if (!buttonGroup.IsCloneOf((ButtonGroup)ClipboardContext.Instance.Cache[buttonGroup]))
                        return false;
                }
            }

            // Ballast sensors are only verified inside the Outputs branch, so selecting ballast
            // sensors without Outputs never counts as a clone.
            if (!((PasteSpecialOption)pasteOptions[PasteSpecialDeviceOptionType.Outputs]).IsOptionSelected &&
                        ((PasteSpecialOption)pasteOptions[PasteSpecialDeviceOptionType.BallastSensors]).IsOptionSelected)
                return false;

            return true;
        }

        /// <summary>
        /// [Engraving][Does the model support multi button kit]
        /// [Personalization][Determines if the control station device is palladiom keypad]
        /// </summary>
        /// <returns></returns>
        public bool DoesSupportMultiButtonKit()
        {
            // Returns true when the station device type supports multiple button kits. It also
            // returns true when the keypad flag read here is set and the engraving order style is
            // Quantity.
            return this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMultipleButtonKitSupported()
                   || (this.IsPalladiomKeypad && (this.GetEngravingOrderStyle() == EngravingOrderStyle.Quantity));
        }

        /// <summary>
        /// Determines whether ballast sensors are cloned.
        /// </summary>
        /// <param name="controlStationDevice">The control station device.</param>
        /// <returns></returns>
        private bool IsBallastSensorsCloned(ControlStationDevice controlStationDevice)
        {
            //Clone the ballast sensors based on sensor cloning preference
            IDictionary<Object, Object> pasteOptions = ClipboardContext.Instance.Options;
            // Walks the zones assigned to this device that are not shade zones and belong to the
            // device's own Area, then their switch legs. Only legs whose controller's parent is an
            // EnclosureDevice contribute sensors.
            foreach (Zone zone in this.GetAssignedZones())
            {
                if (zone.ControlType.IsShadeControlType() == false && zone.BelridorParent == this.BelridorParent.BelridorParent)
                {
                    foreach (SwitchLeg switchLegNode in zone.GetAssignedSwitchLegs())
                    {
                        if (switchLegNode.ZonableControllerAssignedTo.BelridorParent is EnclosureDevice)
                        {
                            foreach (Sensor currentDevicesSensor in ((EnclosureDevice)switchLegNode.ZonableControllerAssignedTo.BelridorParent).GetAssignedSensorsForDevice().Values)
                            {
                                // Sensors outside this Area are ignored. Area-owned and
                                // SensorGroup-owned sensors are compared with their cached copies.
                                // A sensor under a ControlStationDevice is checked by comparing
                                // its owning device with that device's cached copy.
                                if (currentDevicesSensor.GetAncestorObject(ObjectType.Area) == this.BelridorParent.BelridorParent) // In copy/paste scenario, this ancestor object is same for the current device and the target(pasted) device
                                {
                                    if (currentDevicesSensor.BelridorParent is Area)
                                    {
                                        if (!currentDevicesSensor.IsCloneOf((Sensor)ClipboardContext.Instance.Cache[currentDevicesSensor]))
                                            return false;
                                    }
                                    else if (currentDevicesSensor.BelridorParent is ControlStationDevice)
                                    {
                                        if (!(currentDevicesSensor.GetAncestorObject(ObjectType.ControlStationDevice).IsCloneOf((ControlStationDevice)ClipboardContext.Instance.Cache[currentDevicesSensor.GetAncestorObject(ObjectType.ControlStationDevice)])))
                                            return false;
                                    }
                                    else if (currentDevicesSensor.BelridorParent is SensorGroup && !currentDevicesSensor.IsCloneOf((Sensor)ClipboardContext.Instance.Cache[currentDevicesSensor]))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The method also returns true when no zone, switch leg or sensor qualifies.
            return true;
        }
        #endregion Cloning

        /// <summary>
        /// Changes the Insert style for WPS
        /// </summary>
        /// <param name="openingType">The Insert Style type to which the model has to be changed</param>
        /// <returns>Returns the robbing model</returns>
        public ModelInfo ChangeInsertStyle(OpeningType openingType)
        {
            // The model in place before any change is captured and always returned. The caller
            // gets the replaced model when a switch happens and the unchanged model otherwise.
            ModelInfo robbingModel = this.ModelInfo;
            if (this.ModelInfo.ControlStationDeviceInfo != null)
            {
                // The model changes only when the opening type differs and a counterpart model
                // exists. In every other case the device is left as it is.
                if (this.ModelInfo.ControlStationDeviceInfo.OpeningType != openingType)
                {
                    if (this.ModelInfo.ControlStationDeviceInfo.OpeningStyleCounterPartInfo != null)
                    {
                        // To Solve the issue of Control station device getting disassociated if pasted with LED Keypad txt
                        this.ChangeModelInfo(this.ModelInfo.ControlStationDeviceInfo.OpeningStyleCounterPartInfo);
                    }
                }
            }
            return robbingModel;
        }

        #region Functional Methods

        /// <summary>
        /// [Engraving][Gets the full belridor model number, inculding button kit model number,
        /// faceplate model number, and button model numbers]<br/>
        /// [Personalization][Gets the belridor model number. Includes the following: button kit model number,
        /// faceplate model number, or button model numbers.]
        /// </summary>
        /// <returns>The complete model number which includes the button kit model number, faceplate model number,
        /// or button model numbers.
        /// </returns>
        protected override string GetFullBelridorModelNumber()
        {
            // The full model number is built entirely by the shared helper from this device's
            // state.
            return FullBelridorModelNumber.GetFullBelridorModelNumberForDevice(this);
        }

        /// <summary>
        /// Applies the engraving suggestion from the Model Engraving Suggestion
        /// </summary>
        /// <param name="modelEngravingSuggestionInfo">The model engraving suggestion info.</param>
        public override void ApplyEngravingSuggestion(Belridor.Gulliver.InfoObjects.ModelInfo.ModelEngravingSuggestionInfo modelEngravingSuggestionInfo)
        {
            // The base applies the suggestion first. Every standard engraving member is then
            // cleared, so only the suggested engraving remains alongside the stored suggestion
            // info.
            base.ApplyEngravingSuggestion(modelEngravingSuggestionInfo);
            foreach (EngravingPosition engravingMember in this.EngravingMembers)
            {
                engravingMember.ClearEngraving();
            }
            this.EngravingSuggestionInfo = modelEngravingSuggestionInfo.EngravingSuggestionInfo;
        }

        /// <summary>
        /// [Engraving][Clears the button engraving for all child buttons on this device.]
        /// </summary>
        public void ClearButtonEngraving()
        {
            // Only button engraving is cleared here. Faceplate members, custom positions and the
            // suggestion info are left unchanged.
            foreach (KeypadButton child in this.ChildButtons)
            {
                child.ClearEngraving();
            }
        }

        /// <summary>
        /// [Engraving][Clears the engraving from this device including all engraving members,
        /// custom engraving positions, and child buttons.]
        /// </summary>
        public void ClearEngraving()
        {
            // Clears the standard members, then the buttons, then the custom positions, and
            // finally drops the suggestion info. This is a wider reach than ClearButtonEngraving
            // or ClearEngravingFromCSD.
            for (int index = 0; index < this.EngravingMembers.Count; index++)
            {
                EngravingMembers[index].ClearEngraving();
            }

            for (int index = 0; index < this.ChildButtons.Count; index++)
            {
                ChildButtons[index].ClearEngraving();
            }

            for (int index = 0; index < this.EngravingPositionList.Count; index++)
            {
                EngravingPositionList[index].ClearEngraving();
            }

            this.EngravingSuggestionInfo = null;
        }

        /// <summary>
        /// [Engraving][Clears the engraving from Control Station including all engraving members, custom engraving positions.]
        /// </summary>
        public void ClearEngravingFromCSD()
        {
            // Unlike ClearEngraving, this leaves buttons and custom engraving positions untouched
            // and clears only the standard faceplate members and the suggestion.
            foreach (EngravingPosition engravingMember in this.EngravingMembers)
            {
                engravingMember.ClearEngraving();
            }
            this.EngravingSuggestionInfo = null;
        }

        /// <summary>
        /// Check whether or not any engraving position has custom default engraving
        /// </summary>
        public bool IsFaceplateDefaultEngravingChanged
        {
            get
            {
                // Returns true when any standard member or custom position reports a changed
                // default engraving. It returns false when both collections are empty.
                bool result = this.EngravingMembers.Any(engravingMember => engravingMember.IsDefaultEngravingChanged)
                            || this.EngravingPositionList.Any(engravingPosition => engravingPosition.IsDefaultEngravingChanged);

                return result;
            }
        }

        /// <summary>
        /// [Engraving][Resets the engraving on the device for all buttons,
        /// custom engraving positions, and standard engraving members.]
        /// [Personalization][Resets the personalization for buttons, engraving positions, and engraving members]
        /// </summary>
        public void ResetEngraving()
        {
            // Resets the same three groups that ClearEngraving clears. It also discards the
            // personalization id, which otherwise lets AreAllChildButtonsCompletelyEngraved report
            // true without checking the buttons.
            for (int index = 0; index < this.EngravingMembers.Count; index++)
            {
                EngravingMembers[index].ResetEngraving();
            }
            for (int index = 0; index < this.ChildButtons.Count; index++)
            {
                ChildButtons[index].ResetEngraving();
            }

            // List.ForEach is used on the custom positions, while the two collections above are
            // walked by index.
            EngravingPositionList.ForEach(engravingPos => engravingPos.ResetEngraving());

            this.EngravingSuggestionInfo = null;
            this.PersonalizationId = null;
        }

        /// <summary>
        /// [Engraving][Applies a new code based on the device's current state, which
        /// would affect the appropriate bar code or unique preprint. It should be
        /// called if any engravable item is added or removed from the device.]
        /// </summary>
        public void UpdateAppliedEngraving()
        {
            // Dropping the suggestion and then raising the model-number notifications lets
            // listeners recompute the applied engraving code and model number after buttons or
            // positions change.
            this.EngravingSuggestionInfo = null;
            this.RaiseBelridorModelNumberPropertyChanged();
        }

        /// <summary>
        /// [Engraving][Gets a list of button kit numbers.]
        /// </summary>
        /// <returns>List of button kit numbers.</returns>
        public string GetButtonKitNumber()
        {
            
                // Returns a single kit number string, not a list.
                string buttonKitNumbers = string.Empty;
                // The device's own ButtonKitModelNumber is used when its class does not support
                // the store engraving path, or for an RF keypad under the product types checked
                // here. Otherwise the number is looked up in the map by model id and device color
                // id.
                if (this.DeviceClassType.IsPStoreEngravingSupported() == false || (this.IsRFDartKeypad && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS()))
                {
                    buttonKitNumbers = this.ButtonKitModelNumber;
                }
                else
                {
                    buttonKitNumbers = ModelInfoToPStoreButtonKitNumberMap.GetButtonKitNumberForGivenModelInfo(this.ModelInfo.Id, this.DeviceColor.Id);
                }

                return buttonKitNumbers;
            
        }

        /// <summary>
        /// Gets the count of Engravable items(buttons) on this device
        /// </summary>
        /// <returns>count of engravable items on this device</returns>
        public int GetEngravableItemCount()
        {
            // Returns -1 when there is no button collection, which keeps that case apart from a
            // device with zero buttons. Otherwise it returns the number of buttons.
            ReadOnlyCollection<KeypadButton> children = this.GetChildButtons();
            if (children == null)
            {
                return -1;
            }
            else
            {
                return (from child in children select child).Count();
            }
        }
        #endregion Functional Methods
        #endregion Public Method

        #region Property Changed Helpers

        /// <summary>
        /// Handles the <see cref="E:EngravingSuggestionInfoUpdated" /> event.
        /// </summary>
        private void OnEngravingSuggestionInfoUpdated()
        {
            // A suggestion change marks the device dirty and also refreshes the applied code and
            // model number, because both depend on the suggestion.
            this.RaisePropertyChangeAndMarkDirty("EngravingSuggestionInfo");
            this.RaiseBelridorModelNumberPropertyChanged();
        }

        private void RaiseBelridorModelNumberPropertyChanged()
        {
            // AppliedEngravingCode is only announced and never marked dirty. The dirty flag comes
            // from the model-number notification on the next line, so the two calls belong
            // together.
            this.OnPropertyChanged("AppliedEngravingCode");//we don't need to mark the Device dirty here , as the property is readonly, so mark the device as dirty when belridor model number is changed
            this.RaisePropertyChangeAndMarkDirty("BelridorModelNumber");
        }
        #endregion

        #region Implementations
        /// <summary>
        /// Implements CSD Sensor Name
        /// </summary>
        /// <param name="newControlStationName">New name of the control station.</param>
        /// <param name="childIndex">Index of the child.</param>
        /// <returns> returns the CSD name</returns>
        internal string GetNewCSDSensorName(string newControlStationName, int childIndex)
        {
            // The index is zero-based and the label is one-based. For example, name "Hall" with
            // childIndex 0 gives "Hall(1)".
            return newControlStationName + "(" + (childIndex + 1).ToString() + ")";
        }

        /// <summary>
        /// Gets the name of the new CSD sensor.
        /// </summary>
        /// <param name="sensorInfo"></param>
        /// <returns>The new name of the sensor.</returns>
        internal string GetNewCSDSensorName(SensorInfo sensorInfo)
        {
            string sensorName = string.Empty;
            // Thermostat device classes get a localized label by sensor type. Sensor types other
            // than the three handled here leave the name as an empty string.
            if (this.DeviceClassType.IsDeviceClassForPalladiomThermostat())
            {
                switch (sensorInfo.SensorTypes)
                {
                    case SensorTypes.Occupancy:
                        sensorName = VisualIdManager.GetManager().GetString(I18NStringKey.VisualId_PhysicalDevice_Sensor_Name_Occupancy_LabelText);
                        break;
                    case SensorTypes.Humidity:
                        sensorName = VisualIdManager.GetManager().GetString(I18NStringKey.VisualId_PhysicalDevice_Sensor_Name_Humidity_LabelText);
                        break;
                    case SensorTypes.AmbientLight:
                        sensorName = VisualIdManager.GetManager().GetString(I18NStringKey.VisualId_PhysicalDevice_Sensor_Name_AmbientLight_LabelText);
                        break;
                }
            }
            else if (sensorInfo.SensorTypes.HasFlag(SensorTypes.DryContactClosure) ||
                     sensorInfo.SensorTypes.HasFlag(SensorTypes.LowVoltageRelay) ||
                     sensorInfo.SensorTypes.HasFlag(SensorTypes.VCRK) ||
                     sensorInfo.SensorTypes.HasFlag(SensorTypes.UltraSonic))
            {
                sensorName = BelridorParent.Name;
            }
            else
            {
                // Otherwise the name is one more than the parent station's current device count,
                // so a station holding 2 devices gives "(3)". The parent must be a ControlStation
                // for this cast to yield an object.
                sensorName = "(" + ((BelridorParent as ControlStation).GetControlStationDevices().Count + 1).ToString() + ")";
            }
            return sensorName;
        }

        /// <summary>
        /// Notifies the control station that the color of the faceplate has changed.
        /// This will raise property changes for each of the color properties.
        /// </summary>
        internal void OnFaceplateColorChange()
        {
            // Notifies every color-dependent property, including the model number through the
            // helper, because the faceplate color feeds into it. Only the model-number
            // notification marks the device dirty.
            this.OnPropertyChanged("ColorInfo");
            this.OnPropertyChanged("ColorFinish");
            this.OnPropertyChanged("ButtonColor");
            this.OnPropertyChanged("StripeColor");
            this.OnPropertyChanged("DeviceColor");
            this.OnPropertyChanged("ButtonEngravingTextColor");
            this.RaiseBelridorModelNumberPropertyChanged();
            this.OnPropertyChanged("FaceplateSystem");
            this.OnPropertyChanged("ThermostatSensorColor");//Floating Sensors
        }

        /// <summary>
        /// Creates the sensor for the given model
        /// </summary>
        /// <param name="modelInfo">The model Param</param>
        private void AddSensor(ModelInfo modelInfo)
        {
            // For the thermostat class, one sensor is created per SensorInfo and linked to the
            // first child connection whose object type matches that sensor type. First throws if
            // no such connection exists. Other classes create a sensor only from the first
            // SensorInfo.
            if (modelInfo.SensorInfoList.Count != 0)
            {
                if (this.DeviceClassType.IsDeviceClassForPalladiomThermostat())
                {
                    foreach (var sensorInfo in modelInfo.SensorInfoList)
                    {
                        //Get the child sensorconnection available for current sensor type
                        SensorConnection sensorConnection = this.ChildSensorConnections.First(s => s.ObjectType == Sensor.GetSensorConnectionObjectType(sensorInfo.SensorTypes));
                        //Create child sensor
                        Sensor newSensor = CreateAndAddSensor(modelInfo, sensorInfo);
                        //Relate sensor and sensor connection
                        sensorConnection.AssignItemInternal(newSensor);
                    }
                }
                else
                {
                    //modelInfo.SensorInfoList[0] = is assumed to give sensor for all OblaniaDevice with just one sensor child.
                    CreateAndAddSensor(modelInfo, modelInfo.SensorInfoList[0]);
                }
            }

            // For classes other than the thermostat class, the built-in Sensor is linked to one
            // connection. Nothing happens when there is no sensor or no connection.
            if (this.CanConnectChildSensorToChildSenorConnection())
            {
                if (this.Sensor != null)
                {
                    if (ChildSensorConnections.Count != 0)
                    {
                        SensorConnection connection;
                        // For Control Station devices that have 2 sensor connection objects Wireless Receiver and Wireless Parallel Receiver
                        if (this.DeviceClassType.IsWirelessTransmitter())
                        {
                            // Ordering by SensorConnectionNumber and taking the last picks the
                            // highest-numbered connection. For example, with connections 1 and 2
                            // the sensor goes to connection 2.
                            connection = this.ChildSensorConnections.OrderBy(sc => sc.SensorConnectionNumber).Last();
                        }
                        else
                        {
                            connection = this.ChildSensorConnections[0];
                        }
                        connection.AssignItemInternal(this.Sensor);
                    }
                }
            }
        }

        /// <summary>
        /// Adds those sensors that were not added initially because of
        /// feature flag. In other words, there was no Sensor Child Device created.
        /// </summary>
        internal void AddMissingChildSensor()
        {
            // Runs only when no child sensor exists, so repeated calls do not create duplicate
            // sensors.
            if (this.ChildSensors.Count <= 0)
            {
                this.AddSensor(ModelInfo);
            }
        }

        /// <summary>
        /// Determines whether this instance [can connect child sensor to child sensor connection] this instance.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can connect child sensor to child sensor connection] this instance; otherwise, <c>false</c>.
        /// </returns>
        private bool CanConnectChildSensorToChildSenorConnection()
        {
            // The thermostat class is excluded because AddSensor already links each of its sensors
            // inside its per-sensor loop.
            return this.DeviceClassType.IsDeviceClassForPalladiomThermostat() == false;
        }

        /// <summary>
        /// Creates the and add sensor.
        /// </summary>
        /// <param name="modelInfo">The model info.</param>
        /// <param name="sensorInfo"></param>
        /// <returns>Returns the sensor</returns>
        private Sensor CreateAndAddSensor(ModelInfo modelInfo, SensorInfo sensorInfo)
        {
            // The name is derived from the sensor info before the sensor is added, so the new
            // child has its label from the moment it is created.
            string newSensorName = GetNewCSDSensorName(sensorInfo);
            return ChildSensors.AddNew(newSensorName, modelInfo, sensorInfo);
        }

        /// <summary>
        /// Will return true if the ControlStationDevice is engraved completely.
        /// </summary>
        /// <returns>Returns True/False based on it engraved</returns>
        private bool AreAllChildButtonsCompletelyEngraved()
        {
            // Only buttons valid for engraving are counted. The result is true when none are
            // valid, when every valid one is engraved, or when a personalization id is set. For
            // example, 4 valid buttons with 3 engraved and no id gives false.
            bool areAllChildButtonsCompletelyEngraved = false;
            int completelyEngravedButtonCount = 0;
            int validEngravingItemCount = 0;
            foreach (KeypadButton button in this.GetChildButtons())
            {
                if (button.IsValidForEngraving())
                {
                    validEngravingItemCount++;
                    if (button.IsEngravedCompletely)
                    {
                        completelyEngravedButtonCount++;
                    }
                }
            }

            if (validEngravingItemCount == 0 || (completelyEngravedButtonCount == validEngravingItemCount) || this.PersonalizationId != null)//if the device is personalized there is no need to check if all the buttons are engraved.
            {
                areAllChildButtonsCompletelyEngraved = true;
            }

            return areAllChildButtonsCompletelyEngraved;
        }

        /// <summary>
        /// Method to check whether each child Engraving positions of current device 
        /// are completely engraved.
        /// </summary>
        /// <returns>True if all child engraved else false.</returns>
        private bool AreAllChildEngravingMembersCompletelyEngraved()
        {
            // Returns true for an empty member list or when every member IsEngraved. For example,
            // 3 members with 2 engraved gives false.
            if (this.EngravingMembers.Count != 0)
            {
                return this.EngravingMembers.Count == this.EngravingMembers.Count(engravingMember => engravingMember.IsEngraved);

            }
            return true;
        }


        #region Personalization

        /// <summary>
        /// Updates the custom keypad buttons.This method will add the new buttons and delete the removing buttons
        /// </summary>
        /// <param name="selectedCustomButtonType">Selected Custom keypad type</param>
        /// <param name="previousSelectedCustomButtonType">Previbous selected custom keypad type</param>
        /// <param name="newButtonComponentNumbers">Add buttons component numbers</param>
        /// <param name="removingButtonComponentNumbers">Remove buttons component numbers</param>
        public void UpdateCustomKeypadButtons(CustomKeypadButtonType selectedCustomButtonType,
                                                CustomKeypadButtonType previousSelectedCustomButtonType,
                                                IEnumerable<int> newButtonComponentNumbers,
                                                IEnumerable<int> removingButtonComponentNumbers)
        {
            // The change is wrapped in a command that is executed at once. The command receives
            // both the new and previous custom types and both lists of component numbers.
            ICommand updateCustomKeypadButtonsCommand = new UpdateButtonForCustomKeypadCommand(this,
                                                                   selectedCustomButtonType,
                                                                   previousSelectedCustomButtonType,
                                                                   newButtonComponentNumbers,
                                                                   removingButtonComponentNumbers);
            updateCustomKeypadButtonsCommand.Execute();
        }

        /// <summary>
        /// Adds the buttons for custom keypad
        /// </summary>
        /// <param name="newButtonComponentNumbers">New button component numbers</param>
        public void AddButtonsForCustomKeypad(IEnumerable<int> newButtonComponentNumbers)
        {
            // Each component number is searched for through every button group. The inner break
            // only leaves the current group, so a matching ButtonInfo in a later group also adds a
            // button. A number with no match adds nothing.
            foreach (int componentNumber in newButtonComponentNumbers)
            {
                foreach (ButtonGroupInfo buttonGroup in this.ModelInfo.ButtonGroupInfoList)
                {
                    foreach (ButtonInfo buttonInfo in buttonGroup.ButtonInfoList)
                        {
                            if (buttonInfo.ComponentNumber == componentNumber)
                            {

                                // The LED for the button is added before the button itself.
                                AddLedForCustomKeypadButton(buttonInfo);
                                
                                 // To solve the issue of Sunnata Keypads not loading back while switching back to Contemp Large with custom sunnata option selected
                                this.ChildButtons.AddNew(buttonInfo);

                                break;
                            }
                        }
                }
            }
            // The description is refreshed once, after all additions are done.
            this.UpdateDescriptionForCustomKeypad();
        }

        /// <summary>
        /// Deletes the button for custom keypad
        /// </summary>
        /// <param name="removingButtonComponentNumbers">Remove button component numbers</param>
        public void DeleteButtonsForCustomKeypad(IEnumerable<int> removingButtonComponentNumbers)
        {
            // Buttons are removed one at a time. Component numbers with no matching button are
            // skipped.
            foreach (int componentNumber in removingButtonComponentNumbers)
            {
                this.DeleteButtonForCustomKeypad(componentNumber);
            }

            this.UpdateDescriptionForCustomKeypad();
        }

        /// <summary>
        /// Deletes the button for custom keypad based on the component number
        /// </summary>
        /// <param name="componentNumber">Button Component Number</param>
        public void DeleteButtonForCustomKeypad(int componentNumber)
        {
            // SingleOrDefault throws when two buttons share a component number and returns null
            // when none matches, and the null case is ignored.
            KeypadButton keypadButton = this.ChildButtons.SingleOrDefault(keypadBtn => keypadBtn.ComponentNumber == componentNumber);
            if (keypadButton != null)
            {
                DomainDeviceBase.DeleteButton(keypadButton);
            }
        }

        /// <summary>
        /// Deletes all the keypad buttons with IsIRButton == true
        /// </summary>
        public void DeleteIRButtons()
        {
            // The loop runs backward so that deleting a button does not shift the indices of
            // buttons not yet visited. A null IsIRButton counts as false.
            for (Int32 index = ChildButtons.Count - 1; index >= 0; index--)
            {
                if ((ChildButtons[index].IsIRButton).GetValueOrDefault())
                {
                    DomainDeviceBase.DeleteButton(ChildButtons[index]);
                }
            }
        }

        /// <summary>
        /// Adds the keypad buttons for the typical IR logical button type (Logical_IRButtonKeypad)
        /// </summary>
        public void AddIRButtons()
        {
            // Only the first group with the IR logical button type is used. All of its buttons are
            // added, and then the scan stops.
            foreach (ButtonGroupInfo buttonGroup in this.ModelInfo.ButtonGroupInfoList)
            {
                if (buttonGroup.LogicalButtonTypes == Belridor.Gulliver.InfoObjects.ModelInfo.LogicalButtonTypes.Logical_IRButtonKeypad)
                {
                    foreach (ButtonInfo buttonInfo in buttonGroup.ButtonInfoList)
                        ChildButtons.AddNew(buttonInfo);
                    break;
                }
            }

            // The description is refreshed after the IR buttons are added, in the same way as for
            // custom buttons.
            this.UpdateDescriptionForCustomKeypad();
        }
        #endregion
        #endregion
        #endregion Methods
    }
}
