/*
 * Builds and checks keypad-specific data for a control-station device: its custom description, its
 * sensor and link assignments, its engraving state, its HVAC helpers and its persisted columns.
 * UpdateDescriptionForCustomKeypad works out which button positions are free from the device class
 * and the child buttons, then combines localized fragments into CustomDescription. The assignment
 * checks follow a chain from the device to its sensor, sensor connection, enclosure and link node,
 * or to its controlling processor, and answer false as soon as any step is missing.
 * WriteProperties calls SetTemplateIDBasedOnParent before writing the template columns and writes
 * every other field only for a device that is not deleted. LoadAllObjectsFromDB and
 * LoadChildInternal rebuild the object graph from reader rows, sending each child to a collection
 * or single-child slot according to its object type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ControlStationDevice : DomainDeviceBase, IFinishedGood, IEngravableItem, IDeviceTemplateUser, IDomainObject, ITemplateUser, IAssociationObject<IDeviceTemplateUser, DeviceTemplateReadOnly>, IAssociationObject<ControlStationDevice, ProcessorSystem>, IAreaBasedAssignableObject, IConnectionOwner, IConnectableOwner, IConnectable, IAutoAssociatedController, IPoEPortConnectable, IAssociationObject<IPoEPortConnectable, PoEPort>, IPersonalizableItem, IPresenceDetectionGroupIndicator, IInstanceDataProvider<ControlStationDeviceInstanceData>
    {
        /// <summary>
        /// Rebuilds CustomDescription from scratch on every call, using only the current child
        /// buttons and model info. The optional culture is passed to every localized lookup, so the
        /// whole text comes out in one language.
        /// </summary>
        private void UpdateDescriptionForCustomKeypad(CultureInfo culture = null)
        {
            string description = string.Empty;
            // The two square device classes get different behaviour throughout: 7 positions
            // instead of 10, numeric raise/lower positions instead of bank text, and a different
            // addressable-type label.
            var deviceClassQsKeypad =
                ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClass.QsKeypadSquare ||
                ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClass.QsKeypadSquareStaggered;
            // Each button falls into one of three groups: raise/lower buttons, IR (fifth) buttons,
            // and the basic user buttons left over. Reading IsIRButton.Value here assumes every
            // child button has that flag set.
            bool hasSeeTouchRaiseLowerButtons = ChildButtons.Any(btn => btn.IsSeeTouchRaiseLowerButton);
            bool has5thButton = ChildButtons.Any(button => button.IsIRButton.Value);
            IEnumerable<KeypadButton> basicUserButtons = ChildButtons.Where(btn => !btn.IsSeeTouchRaiseLowerButton && !btn.IsIRButton.Value);
            // This stays a bare period when the device has no raise/lower buttons, and that period
            // is what goes into the final description.
            string loadInterfaceDescription = ".";
            string fadedToOffDescription = string.Empty;

            I18NStringKey addressableType;
            if (deviceClassQsKeypad)
            {
                addressableType = I18NStringKey.AddressableDatabusConfigurationDescriptionQsKeypadIRButton;
            }
            else
            {
                addressableType = I18NStringKey.AddressableDatabusConfigurationDescriptionMaestroIRButton;
            }

            // Positions 1 to n are made nullable uint so that Except below can compare them with
            // ButtonNumberOneBased values.
            int numOfUserButtons = deviceClassQsKeypad ? 7 : 10;

            var validDescriptionsPositions = Enumerable.Range(1, numOfUserButtons)
                .Select(num => (uint?) num).ToList();

            // On a square class with an IR button, position 6 is not a user position. For example,
            // 1..7 becomes 1, 2, 3, 4, 5, 7.
            uint? incorrect5thButtonPosition = 6u;

            if (has5thButton && deviceClassQsKeypad)
            {
                validDescriptionsPositions.Remove(incorrect5thButtonPosition.Value);
            }

            // The top and bottom raise/lower positions. On square classes each one that is present
            // is removed from the valid positions and listed by its number.
            const uint topRaiseLowerPosition = 3u;
            const uint bottomRaiseLowerPosition = 7u;

            IEnumerable<KeypadButton> seeTouchRaiseLowerButtons = ChildButtons.Where(button => button.IsSeeTouchRaiseLowerButton);

            if (hasSeeTouchRaiseLowerButtons)
            {
                string loadInterfaceRaiseLowerString = string.Empty;

                // Raise/lower buttons are matched by subtracting 12 from their button number
                // before comparing with the top position. Square classes record "3"; other classes
                // record the localized top-bank text.
                if (seeTouchRaiseLowerButtons.Any(btn => btn.ButtonNumber - 12u == topRaiseLowerPosition))
                {
                    if (deviceClassQsKeypad)
                    {
                        loadInterfaceRaiseLowerString = topRaiseLowerPosition.ToString();
                        validDescriptionsPositions.Remove(topRaiseLowerPosition);
                    }
                    else
                    {
                        loadInterfaceRaiseLowerString = BelridorI18NReader.GetReader()
                        .GetInstance()
                        .GetString(I18NStringKey.TopRaiseLowerButtonReportingBankDescription, culture);
                    }
                }

                // The bottom position is matched the same way, but it subtracts 12 from
                // ButtonNumberOneBased instead.
                if (seeTouchRaiseLowerButtons.Any(btn => btn.ButtonNumberOneBased - 12u == bottomRaiseLowerPosition))
                {
                    string loadInterfaceBottomRaiseLowerString = string.Empty;
                    if (deviceClassQsKeypad)
                    {
                        loadInterfaceBottomRaiseLowerString = bottomRaiseLowerPosition.ToString();
                        validDescriptionsPositions.Remove(bottomRaiseLowerPosition);
                    }
                    else
                    {
                        loadInterfaceBottomRaiseLowerString = BelridorI18NReader.GetReader()
                            .GetInstance()
                            .GetString(I18NStringKey.BottomRaiseLowerButtonReportingBankDescription, culture);
                    }

                    // When both top and bottom are present, the two parts are joined with the
                    // localized comma. On a square class with both, this gives "3", a comma, then
                    // "7".
                    if (loadInterfaceRaiseLowerString != string.Empty)
                    {
                        loadInterfaceRaiseLowerString += string.Format(
                            "{0}{1}",
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Comma, culture),
                            loadInterfaceBottomRaiseLowerString);
                    }
                    else
                    {
                        loadInterfaceRaiseLowerString = loadInterfaceBottomRaiseLowerString;
                    }
                }

                // Both templates are filled with the collected raise/lower text. Square classes
                // use the bridged-positions wording and other classes use the no-raise-lower
                // wording.
                I18NStringKey loadControl = I18NStringKey.AddressableDatabusConfigurationDescriptionBridgedRaiseLowerPositions;
                I18NStringKey osl = I18NStringKey.AddressableDatabusConfigurationDescriptionNoRaiseLowerkeypadPositions;
                loadInterfaceDescription = deviceClassQsKeypad 
                    ? BelridorI18NReader.GetReader().GetInstance().GetString(loadControl, culture, loadInterfaceRaiseLowerString)
                    : BelridorI18NReader.GetReader().GetInstance().GetString(osl, culture, loadInterfaceRaiseLowerString);
            }

            // A fade-to-off sentence is added only when the number of free positions differs from
            // the number of basic user buttons. Example: a square class with an IR button and a
            // top raise/lower button leaves 1, 2, 4, 5, 7; with user buttons numbered 1, 2, 4, 5,
            // position 7 is left over.
            if (validDescriptionsPositions.Count != basicUserButtons.Count())
            {
                string descriptionText = string.Empty;

                // Except keeps the free positions that no user button occupies, in ascending order
                // and without duplicates. Each one is appended with ", ", so the list builds up
                // as, say, "1, 7, ".
                validDescriptionsPositions.Except(basicUserButtons.Select(btn => btn.ButtonNumberOneBased)).ToList()
                    .ForEach(position =>
                    {
                        descriptionText += string.Format("{0}, ", position);
                    });
                //remove last comma
                descriptionText = descriptionText.Remove(descriptionText.Length - 2);

                fadedToOffDescription = BelridorI18NReader.GetReader().GetInstance()
                    .GetString(I18NStringKey.AddressableDatabusConfigurationDescriptionBridgedColoredFadeButtonFadeToOff, culture, descriptionText);
            }

            // The final template takes, in this order: the faceplate opening type, the
            // addressable-type label, the basic user button count, the optional fifth-sensor label
            // with its leading comma, the raise/lower sentence and the fade-to-off sentence.
            description = BelridorI18NReader.GetReader()
                .GetInstance().GetString(I18NStringKey
                        .AddressableDatabusConfigurationDescription,
                    culture,
                    BelridorEnum.GetValueString(ModelInfo.ControlStationDeviceInfo.FaceplateStyle.OpeningType, typeof(I18NInformationAttribute)),
                    BelridorI18NReader.GetReader().GetInstance().GetString(addressableType, culture),
                    basicUserButtons.Count().ToString(),
                    has5thButton ? string.Format(", {0} ", VisualIdManager.GetManager().GetString(I18NStringKey.QSKeypadFifthIRSensorLabel, culture)) : string.Empty,
                    loadInterfaceDescription,
                    fadedToOffDescription);

            // Only the stored CustomDescription changes; nothing else on the device is touched.
            CustomDescription = description;
        }

        //check if dbi connected ballast is assigned to the dimmer/switch path
        //Assume Device is already validated before calling this method. 
        internal bool IsAssignedToDbiConnectedBallast()
        {
            // Answers true only when every step exists: device sensor, its assigned connection, an
            // enclosure parent, that enclosure's link node on the controlling processor, and a
            // DbiBallast link type. Any null or a different type leaves false.
            bool retVal = false;

            Sensor sensorAssociated = this.Sensor;
            if (sensorAssociated != null)
            {
                SensorConnection sensorConnection = sensorAssociated.SensorConnectionAssignedTo;
                if (sensorConnection != null)
                {
                    // Only an enclosure parent offers a link node on the controlling processor, so
                    // connections under any other kind of parent always give false.
                    if (sensorConnection.BelridorParent is EnclosureDevice)
                    {
                        LinkNode linkNode = ((EnclosureDevice)sensorConnection.BelridorParent).LinkNodeOnControllingProcessor;
                        if (linkNode != null)
                        {
                            if (linkNode.LinkType == LinkType.DbiBallast)
                            {
                                retVal = true;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        //check if dimmer/switch path connected to a Quantum or Athena processor
        //Assume Device is already validated before calling this method. 
        public bool IsAssignedToQuantumOrAthenaProc()
        {
            // With no controlling processor the answer is false. Otherwise it is true when the
            // processor's enclosure type belongs to either of the two processor families tested.
            bool retVal = false;

            if (ControllingProcessor != null)
            {
                retVal = (ControllingProcessor.EnclosureType.IsAthenaProcessor() || ControllingProcessor.EnclosureType.IsQuantumProcessor());
            }

            return retVal;
        }

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Starts from the base class links. Links reached through child sensors are added
            // unless the thermostat flag tested below is set.
            List<Link> linksAssignedTo = new List<Link>();
            linksAssignedTo.AddRange(base.GetLinksAssignedTo());

            if (!this.IsPalladiomThermostat)
            {
                linksAssignedTo.AddRange(ChildSensors.SelectMany(sensor => sensor.GetLinksAssignedTo()).Distinct());
            }

            // The final Distinct drops a link that both the base class and a sensor report, so
            // each link appears once.
            return linksAssignedTo.Distinct();
        }

        /// <summary>
        /// Returns false only for an OmniBusPartition link on a keypad that is not a custom keypad,
        /// when its assigned sensors go over the limit. A 2B keypad may have one occupancy sensor
        /// alone, or any number of other sensors with no occupancy sensor; every other keypad may
        /// have no occupancy sensor. Example: a 2B with one occupancy and one other sensor gives
        /// false; a 2B with three other sensors gives true.
        /// </summary>
        internal bool CanAssignDeviceWithPartitionSensorsOnLink(LinkInfo linkInfo)
        {
            bool retValue = true;
            //Over partition link
            if (linkInfo.LinkType == LinkType.OmniBusPartition && !IsCustomQSKeypad)
            {
                ReadOnlyCollection<Sensor> assignedSensors = GetAssignedSensors();
                int bridgedSensorsCount = assignedSensors.Count(x => x.SensorInfo.SensorTypes == SensorTypes.Occupancy);
                int otherSensorsCount = assignedSensors.Count(x => x.SensorInfo.SensorTypes != SensorTypes.Occupancy);

                if ((Is2BKeypad && (bridgedSensorsCount > 1 || ((bridgedSensorsCount == 1) && (otherSensorsCount > 0))))
                    || (!Is2BKeypad && (bridgedSensorsCount > 0)))
                {
                    retValue = false;
                }
            }
            return retValue;
        }

        private void AddAvailableOption(ModelInfo modelInfo)
        {
            // Runs only when a default fan-coil controller preference exists and the model is a
            // BACnet thermostat. It picks the available controller whose type matches the
            // preference value and otherwise falls back to the first one; with an empty list, null
            // is passed on.
            if ((Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.DefaultFanCoilUnitController)) &&
                (modelInfo.ControlStationDeviceInfo != null &&
                modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.ThermostatBacnet))
            {
                ModelInfo selectedFcu = AvailableFanCoilUnitControllers.FirstOrDefault(fcu =>
                    fcu.FanCoilUnitControllerInfo.FanCoilUnitControllerType == (FanCoilUnitControllerType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                        PreferenceInfoType.DefaultFanCoilUnitController));

                if (selectedFcu == null)
                {
                    selectedFcu = AvailableFanCoilUnitControllers.FirstOrDefault();
                }

                // The new option is kept in selectedFanCoilUnitController, and that stored option
                // then drives the HVAC controller model update.
                selectedFanCoilUnitController = AddNewAvailableOption(string.Empty, selectedFcu);
                UpdateHVACControllerModel(selectedFanCoilUnitController);
            }
        }

        /// <summary>
        /// Function to check if device is engraved
        /// </summary>
        public bool CheckIfDeviceIsEngraved(bool checkForUserEngraved)
        {
            // checkForUserEngraved chooses the flag that counts: true tests IsUserEngraved and
            // false tests IsEngraved. The method returns at the first match, checking the device's
            // own positions before any button's positions.
            foreach (EngravingPosition engravingPosition in EngravingMembers)
            {
                if (checkForUserEngraved && engravingPosition.IsUserEngraved)
                {
                    return true;
                }

                if (!checkForUserEngraved && engravingPosition.IsEngraved)
                {
                    return true;
                }
            }

            // Button positions count only when button engraving is supported and the button is in
            // a valid button group. IR buttons are skipped, while a button whose IR flag is unset
            // counts as not IR.
            if (IsButtonEngravingSupported)
            {
                ReadOnlyCollection<KeypadButton> keypadButtons = GetChildButtons();
                foreach (KeypadButton keypadButton in keypadButtons)
                {
                    if (keypadButton.ButtonGroupAssignedTo != null && keypadButton.ButtonGroupAssignedTo.IsValid && (!keypadButton.IsIRButton.HasValue || (keypadButton.IsIRButton.HasValue && !keypadButton.IsIRButton.Value)))
                    {
                        foreach (EngravingPosition engravingPosition in keypadButton.EngravingMembers)
                        {
                            if (checkForUserEngraved && engravingPosition.IsUserEngraved)
                            {
                                return true;
                            }

                            if (!checkForUserEngraved && engravingPosition.IsEngraved)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // A personalization id makes the device count as engraved even when no position is
            // engraved, whatever checkForUserEngraved says.
            if (PersonalizationId != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// EngravingPositionList Observable
        /// </summary>
        public BelridorObservableReadOnlyCollection<EngravingPosition> ObservableEngravingPositions => EngravingMembers.GetObservableContents();

        /// <summary>
        /// False when the model has no control-station info or the order-for-engraving flag is
        /// unset or false. Otherwise true only when the device is not a custom keypad and is none
        /// of the excluded device types or keypad kinds listed.
        /// </summary>
        public bool CanDeviceOrderedForEngraving()
        {
            if (ModelInfo.ControlStationDeviceInfo == null ||
                !IsDeviceOrderedForEngraving.HasValue ||
                !IsDeviceOrderedForEngraving.Value)
            {
                return false;
            }

            return !this.IsCustomQSKeypad
                && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.SeeTouch5B
                && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.CcoLargeButtonKeypad
                && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.FanCoilUnitController
                && !ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad()
                && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.QSWS2_2Gang
                && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.QSWS3_3Gang
                && !IsGrafikTHybridKeypad
                && !IsHomeownerKeypad;
        }


        /// <summary>
        /// True only when this device's class equals the argument and its ThermostatRPB link node
        /// is on a link that carries at least one ThirdPartyDevice. A missing link node gives
        /// false.
        /// </summary>
        public bool DoesHVACControllerExistsForThermostat(DeviceClass deviceClass)
        {
            bool retVal = false;

            if (this.DeviceClassType == deviceClass)
            {
                LinkNode thermostatLinkNode = ObservableLinkNodes.FirstOrDefault(linknode => linknode.LinkType == LinkType.Thermostat);

                if (thermostatLinkNode != null)
                {
                    ILinkAssignable oneThirdPartyDevice =
                        thermostatLinkNode.LinkAssignedTo.DevicesOnLink.FirstOrDefault(device => device is ThirdPartyDevice);
                    if (oneThirdPartyDevice != null)
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// This API remove device from Thermostat and the 3rd party device from its link
        /// (and to the communication ports)
        /// </summary>
        public void RemoveHVACDeviceFromThermostat()
        {
            // Removal runs through a command object that executes at once, so the changes to the
            // link and the ports are made inside RemoveHVACDeviceCommand, not here.
            ICommand removeHvacDeviceCommand = new RemoveHVACDeviceCommand(this);
            removeHvacDeviceCommand.Execute();
        }

        /// <summary>
        /// Adds HVAC device on thermostat
        /// </summary>
        public void AddHVACDeviceOnThermostat()
        {
            // The counterpart of RemoveHVACDeviceFromThermostat; the work happens inside
            // AddHVACDeviceCommand when it executes.
            ICommand addHvacDeviceCommand = new AddHVACDeviceCommand(this);
            addHvacDeviceCommand.Execute();
        }

        public void AddFakeHVACDeviceForBacNetOnThermostat()
        {
            // BACnet thermostats use their own add and remove commands instead of
            // AddHVACDeviceCommand and RemoveHVACDeviceCommand; the two methods form a pair.
            ICommand addFakeHvacDeviceCommand = new AddFakeHvacDeviceForBacNetCommand(this);
            addFakeHvacDeviceCommand.Execute();
        }

        public void RemoveFakeHVACDeviceForBacNetOnThermostat()
        {
            ICommand removeFakeHvacDeviceCommand = new RemoveFakeHvacDeviceForBacNetCommand(this);
            removeFakeHvacDeviceCommand.Execute();
        }

        /// <summary>
        /// Adds Air Temperature Sensor
        /// </summary>
        public void AddAndAssignAirTemperatureSensor()
        {
            // The sensor is created and assigned inside AddAndAssignAirTemperatureSensorCommand,
            // which executes immediately.
            ICommand addAndAssignAirTemperatureSensor = new AddAndAssignAirTemperatureSensorCommand(this);
            addAndAssignAirTemperatureSensor.Execute();
        }

        /// <summary>
        /// Gets EngravingPositions for the button
        /// </summary>
        public ReadOnlyCollection<EngravingPosition> GetEngravingPositions()
        {
            // Returns the non-observable, read-only contents of the same EngravingMembers list
            // that ObservableEngravingPositions wraps.
            return EngravingMembers.GetContents();
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent is updated first so that the base call sees the parent's current template
            // ID.
            this.BelridorParent.SetTemplateIDBasedOnParent();
            // Now set ourself to that value (ctrl station devices are very special as they are allowed to use a processors template)
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// Every row begins with Id. A deleted device writes nothing else, so its row carries only
        /// the identifier.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // write the identifier first
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                // Everything from here on is written only for a device that is not deleted, and
                // always in this column order.
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Templating values
                // Ensure the template ID is updated based on the parent prior to writing
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)GetObjectType());
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // The design revision is always written as 1, whatever DatabaseRevision holds.
                const ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder); //Needed for CCO, CCI, CEO, and differentiating CCL from CBx
                writer.Write("IntegrationID", IntegrationId);
                writer.Write("Name", Name);

                // A missing ModelInfo is stored as a null ModelInfoID rather than being skipped.
                if (ModelInfo != null)
                {
                    writer.Write("ModelInfoID", ModelInfo.Id);
                }
                else
                {
                    writer.Write("ModelInfoID", (int?)null);
                }

                // The serial number is stored twice: as invariant-culture text and in the
                // processor's format.
                writer.Write("SerialNumberAsString", SerialNumber.ToString(I18NManager.InvariantCulture));
                writer.Write("SerialNumber", GetSerialNumberForProcessor());
                writer.Write("ProgrammingId", ProgrammingId);

                writer.Write("SystemID", GetAddressOfSystemInDomainZeroBased());

                // With no controlling processor, ProcessorAddress is written as 0.
                if (this.ControllingProcessor != null)
                {
                    writer.Write("ProcessorAddress", ControllingProcessor.AddressOfProcessorInSystemZeroBased);
                }
                else
                {
                    writer.Write("ProcessorAddress", 0u);
                }

                writer.Write("LinkNumber", GetLinkNumber());
                writer.Write("RFDeviceSlot", RFDeviceSlot);

                // A serial number whose state is not valid is saved as UnAssigned instead of its
                // current state.
                if (!IsSerialNumberStateValid())
                {
                    writer.Write("SerialNumberState", (byte)SerialNumberState.UnAssigned);
                }
                else
                {
                    writer.Write("SerialNumberState", (byte)SerialNumberState);
                }

                writer.Write("HardwareRevision", HardwareRevision);
                writer.Write("ModelIsLocked", ModelIsLocked);

                // The master device ID and type are written together, and both are null when there
                // is no communications master.
                if (CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", CommunicationsMasterDevice.Id);
                    writer.Write("CommunicationsMasterDeviceType", (ushort)CommunicationsMasterDevice.ObjectType);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                    writer.Write("CommunicationsMasterDeviceType", (ushort?)null);
                }

                writer.Write("NumberOfComponents", (ushort)NumberOfComponents);

                writer.Write("DeviceType", (byte)ModelInfo.ControlStationDeviceInfo.DeviceType);
                writer.Write("DeviceClass", GetDeviceClassForProcessor());

                writer.Write("IsManuallyProgrammed", isManuallyProgrammed);

                writer.Write("BACNetId", GetBacNetId());

                writer.Write("GangPosition", GangPosition);

                writer.Write("NumberOfFinsBroken", NumberOfFinsBroken);

                writer.Write("IsAuto", IsAuto);
                // Null notes are stored as an empty string, so the column is never null.
                if (string.IsNullOrEmpty(Notes))
                {
                    writer.Write("Notes", string.Empty);
                }
                else
                {
                    writer.Write("Notes", Notes);
                }

                // With no engraving suggestion, AppliedEngravingType is written as 0.
                if (EngravingSuggestionInfo != null)
                {
                    writer.Write("AppliedEngravingType", (byte)EngravingSuggestionInfo.Id);
                }
                else
                {
                    byte tempVal = 0;
                    writer.Write("AppliedEngravingType", tempVal);
                }

                if (PowerSupplyOutputAssignedTo != null)
                {
                    writer.Write("PowerSupplyOutputAssignedToID", PowerSupplyOutputAssignedTo.Id);
                }
                else
                {
                    writer.Write("PowerSupplyOutputAssignedToID", (int?)null);
                }

                writer.Write("OrderOnCommunicationLink", orderOnCommunicationLink);

                writer.Write("IsSceneSaveEnabled", IsSceneSaveEnabled);

                writer.Write("BacklightLevel", (byte)BacklightLevel);

                // The same associated template ID is written under two column names,
                // AssociatedTemplateId_Processor and AssociatedTemplateId, and both are null when
                // there is no template.
                uint? assocTemplateId = null;

                // Associated template
                if (AssociatedTemplate != null)
                {
                    assocTemplateId = AssociatedTemplate.Id;
                }

                writer.Write("AssociatedTemplateId_Processor", assocTemplateId);

                // Derived devices override this to write their own columns; this version writes
                // the null placeholders for the slider, receptacle and phantom columns.
                WriteCSDSpecificProperties(writer);

                writer.Write("CustomButtonKitModelNumber", CustomButtonKitModelNumber);

                writer.Write("Comments", Comments);

                writer.Write("AssociatedTemplateId", assocTemplateId);

                writer.Write("MaestroDeviceType", (int)MaestroDeviceType);

                writer.Write("QuickTestStatus", (ushort)QuickTestDeviceStatus);

                writer.Write("InputReceived", (byte)InputReceived);

                writer.Write("IsEmergencyController", IsEmergencyController);

                writer.Write("PersonalizationID", personalizationId);

                writer.Write("Guid", guid);

                // Xid
                writer.Write("Xid", Xid);

                // Null when the device is not assigned to a processor system.
                writer.Write("ProcessorSystemAssignedTo", ProcessorSystemAssignedTo?.Id);

                // Cloud sync data
                this.WriteCloudSyncableObjectDetailsToDatabase();

                this.WriteMyProjectSyncableObjectDetailsToDatabase();
            }
        }

        /// <summary>
        /// Virtual so that a derived device can write a different value to the ObjectType column
        /// than its ObjectType property.
        /// </summary>
        internal virtual ObjectType GetObjectType()
        {
            return ObjectType;
        }

        /// <summary>
        /// Controlstation Device specific write routine that gets called during the WriteProperties this
        /// is here to allow derivation
        /// </summary>
        /// <param name="writer">the writer</param>
        protected virtual void WriteCSDSpecificProperties(IWriter writer)
        {
            // Writing every variant's columns as null keeps the same set of columns for each row,
            // whatever the device kind.
            SliderControlStationDevice.WriteNullProperties(writer);
            ReceptacleControlStationDevice.WriteNullProperties(writer);
            PhantomKeypad.WriteNullProperties(writer);
        }

        /// <summary>
        /// A null reader throws BelridorInvalidArgumentException. Otherwise the outer loop moves
        /// through every result set and the inner loop through every row in each one.
        /// </summary>
        public static void LoadAllObjectsFromDB(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.RuntimeDomainLayerGenericValidation,
                    "reader");
            }

            do
            {
                while (reader.Read())
                {
                    // Reuses the cached instance when one exists, so loading the same row again
                    // does not create a second device object.
                    ControlStationDevice controlStationDeviceToLoad = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    if (controlStationDeviceToLoad != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // The value is thrown away; reading RuntimeDomainObject is done only so
                        // that it gets built while the cache asks for runtime objects.
                        _ = controlStationDeviceToLoad.RuntimeDomainObject;
                    }
                }
            } while (reader.NextResult());
        }

        /// <inheritdoc/>
        public override DeviceParameters GetDeviceParameters()
        {
            // Every control-station device reports a neutral as available and adds its broken-fin
            // count to the base parameters.
            DeviceParameters parameters = base.GetDeviceParameters();
            parameters.IsNeutralAvailable = true;
            parameters.NumberOfFinsBroken = NumberOfFinsBroken;
            return parameters;
        }
        internal override void UpdateLoadInterface()
        {
            // Low-voltage models skip both the base update and SetLoadInterfaceForDevice, so their
            // load interface is left unchanged.
            if (ModelInfo.VoltageTypes != VoltageTypes.LowVoltage)
            {
                base.UpdateLoadInterface();
                SetLoadInterfaceForDevice(IsAuto);
            }
        }

        internal override IEnumerable<AreaItemType> GetAreaItemTypes(Area parentArea)
        {
            // Combines the base area item types with those the parent area validates specifically
            // for this device.
            List<AreaItemType> areaItemTypes = base.GetAreaItemTypes(parentArea).ToList();
            areaItemTypes.AddRange(parentArea.GetAreaItemToValidateForControlStationDevice(this));
            return areaItemTypes;
        }


        /// <summary>
        /// The explicit interface members point the template user's floor plan at
        /// DefaultParentFloor and its Delete at this device's Delete.
        /// </summary>
        GraphicalSheet ITemplateUser.ParentFloorPlan => DefaultParentFloor;

        void ITemplateUser.Delete()
        {
            Delete();
        }

        /// <summary>
        /// The finish comes from the parent, which must be a ControlStation or the cast throws.
        /// Devices outside the classes accepted by IsDeviceClassSupportedForPICO, or with any of
        /// the three model flags tested, report a Ceramic finish as Gloss. The setter always
        /// throws, so the colour can only change through the parent.
        /// </summary>
        public ColorInfo ColorInfo
        {
            get
            {
                ColorInfo colorInfo = ((ControlStation)BelridorParent).ColorInfo;

                if (!DeviceClassType.IsDeviceClassSupportedForPICO() ||
                    ModelInfo.Is4ButtonPico || ModelInfo.IsAudioPICO || ModelInfo.IsFanPico)
                {
                    if (colorInfo.Id == (uint)ColorValue.Ceramic)
                    {
                        return ColorInfo.Fetch((uint)ColorValue.Gloss);
                    }
                }

                return colorInfo;
            }

            set => throw new NotSupportedException();
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {

            // Sends each loaded child to its slot by object type. Several object types share one
            // collection, and any type not listed goes to the base class.
            switch (child.ObjectType)
            {
                case ObjectType.EngravingPosition:

                    // The engraving list is created on the first engraving child, so a device with
                    // no engraving positions has none.
                    engravingMembers ??= new EngravingPositionList(this, "ChildEngravingPositions");

                    engravingMembers.LoadItem((EngravingPosition)child);
                    break;
                case ObjectType.Sensor:
                case ObjectType.SelectableTemperatureFanSpeedSensor3:
                case ObjectType.SelectableTemperatureFanSpeedSensor5:
                    // The three sensor object types all load into ChildSensors.
                    ChildSensors.LoadItem((Sensor)child);
                    break;
                case ObjectType.Speaker:
                    // Speaker, display component and ALD sensor each have a single slot, so a
                    // later child of the same type replaces the earlier one through Set.
                    SpeakerSingleChild.Set((Speaker)child);
                    break;
                case ObjectType.DisplayComponent:
                    DisplayComponentSingleChild.Set((DisplayComponent)child);
                    break;
                case ObjectType.ALDSensor:
                    ALDSensorSingleChild.Set((ALDSensor)child);
                    break;
                case ObjectType.LinkNode:
                    ChildLinkNodes.LoadItem((LinkNode)child);
                    break;
                case ObjectType.SwitchLegController:
                    ChildSwitchLegControllers.LoadItem((SwitchLegController)child);
                    break;
                case ObjectType.ZoneControlUI:
                case ObjectType.CcoRetractiveZoneControlUi:
                case ObjectType.CePhaseSelectableZoneControlUi:
                    ChildZoneControlUIs.LoadItem((ZoneControlUI)child);
                    break;
                case ObjectType.SensorConnection:
                case ObjectType.TextBallastColorMixingSplitConnection:
                case ObjectType.DDCIntegralOccController:
                case ObjectType.DDCIntegralLightController:
                case ObjectType.MonitoringMaxConnection:
                case ObjectType.OglDaliBallastConnection:
                case ObjectType.GalleryLedHdConnection:
                case ObjectType.GalleryLedHdCcxConnection:
                case ObjectType.GalleryLedHdEtbConnection:
                    // All nine connection types load into ChildSensorConnections as
                    // SensorConnection.
                    ChildSensorConnections.LoadItem((SensorConnection)child);
                    break;
                case ObjectType.EngravingStyle:
                    this.EngravingStyleSingleChild.Set((EngravingStyle)child);
                    break;
                default:
                    // Any other child type goes to the base class loader.
                    base.LoadChildInternal(child);
                    break;
            }
        }
    }
}
