/*
 * Keeps a control station device's engraving, optional parts, sensor rules and report data in line
 * with its model info. Faceplate engraving lives in EngravingPositionList and button engraving
 * lives in each KeypadButton's EngravingMembers. The engraving window round-trips through
 * CreateEngravingButtonGroupInformation and SetEngravingButtonGroupInformation: the setter writes
 * faceplate text first, then applies either a model suggestion or the per-button values. Paste
 * runs through PasteEngravingCommand into PasteEngravingInternal, which copies style, faceplate,
 * buttons, personalization and order style in that order. Adding or deleting an available option
 * picks a device template with the matching parameter. The Palladiom engraving order style is
 * stored only as the presence or absence of the KeypadBlank option.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Newtonsoft.Json;
using System.Text.Json;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a set of Control Station Components
    /// that together form a standard base unit (single-gang)
    /// </summary>
    public partial class ControlStationDevice : DomainDeviceBase, IFinishedGood, IEngravableItem, IDeviceTemplateUser, IAssociationObject<IDeviceTemplateUser, DeviceTemplateReadOnly>, IAssociationObject<ControlStationDevice, ProcessorSystem>, IAssociationObject<IPoEPortConnectable, PoEPort>, IAreaBasedAssignableObject,
                                      IPersonalizableItem, ITemplateUser, IPresenceDetectionGroupIndicator, IInstanceDataProvider<ControlStationDeviceInstanceData>
    {
        /// <summary>
        /// This will create the engraving member by cloning the faceplate engraving info mentioned in the ControlStationDeviceInfo
        /// </summary>
        private void CreateEngravingMembers(FaceplateEngravingMappingInfo faceplateEngravingMappingInfo)
        {
            // A null mapping leaves EngravingMembers untouched. Otherwise each slot in the model's
            // engraving list is handled once, in list order, and is either created fresh or filled
            // by moving an existing member onto it.
            if (faceplateEngravingMappingInfo != null)
            {
                foreach (Gulliver.InfoObjects.ModelInfo.EngravingPositionInfo engravingPositionInfoItem in ModelInfo.ControlStationDeviceInfo.EngravingPositionInfoList.ToList())
                {
                    if (faceplateEngravingMappingInfo.ShouldEngravingBeCreated(engravingPositionInfoItem.EngravingSlotNumber))
                    {
                        // Slots that the mapping marks for creation get a new member built from
                        // this slot's position info.
                        EngravingMembers.AddNew(engravingPositionInfoItem);
                    }
                    else //Not an error case as well, the source may have an engraving that is missing in the destination...
                    {
                        // When the slot is not created, the member at the mapped source slot is
                        // given this slot's position info, so its content moves to the new
                        // position. Example: if slot 2 maps back to source slot 1, the member with
                        // slot number 1 takes slot 2's info. First throws when no member carries
                        // the source slot number.
                        int sourceEngravingSlotNumber = faceplateEngravingMappingInfo.GetSourceEngravingSlotNumber((int)engravingPositionInfoItem.EngravingSlotNumber);
                        EngravingMembers.First(em => (long)em.PositionInfo.EngravingSlotNumber == sourceEngravingSlotNumber).ChangeEngravingPositionInfo(engravingPositionInfoItem);
                    }
                }
            }
        }

        /// <summary>
        /// This will reset the engraving member by cloning the engraving position info from the button engraving info mentioned in the KeypadButton
        /// </summary>
        private void ResetChildButtonsEngravingMembers()
        {
            // Each button resets its own engraving members; the device only drives the loop over
            // ObservableButtons.
            foreach (KeypadButton keypadButtonObject in ObservableButtons)
            {
                keypadButtonObject.ResetEngravingMembers();
            }
        }

        private void ClearExtraFaceplateEngravingData()
        {
            // Collects the faceplate slot that each child button uses, then clears every faceplate
            // position that no button uses.
            List<uint> engravingSlotNumbersForButtons = new List<uint>();
            // Only the first family category is checked, and only Palladiom apartment keypads and
            // Palladiom thermostats are affected; other families keep all their faceplate text.
            if (ModelInfo.FamilyCategoryInfoList != null && ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                (ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.PalladiomApartmentKeypad 
                || ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.PalladiomThermostat))
            {
                foreach (KeypadButton keypadButton in ChildButtons)
                {
                    engravingSlotNumbersForButtons.Add(KeypadButton.GetFaceplateEngravingSlotNumber(keypadButton));
                }
                foreach (EngravingPosition engravingPosition in EngravingPositionList)
                {
                    // FirstOrDefault returns 0 when no button uses this slot, and that result
                    // marks the position as unused. Example: buttons on slots 1 and 3, with
                    // positions 1, 2 and 3, clears only position 2.
                    if (engravingSlotNumbersForButtons.FirstOrDefault(em => engravingPosition.EngravingSlotNumber == em) == 0)
                    {
                        engravingPosition.ClearEngraving();
                    }
                }
            }
        }

        #region Overridden Methods

        /// <summary>
        /// This will return true if the keypad button has active/inactive intensity controls
        /// only pick and hold keypads (except the top buttons) will have active/inactive intensity controls in a palladiom
        /// top buttons will have active/inactive intensity controls only if it has a child button group
        /// Nomiko - Fan control also has active/inactive intensity control
        /// </summary>
        public bool SupportsActiveInactiveIntensity
        {
            get
            {
                // True when any one of the four model flags is set; the button-level rules in the
                // summary are not checked here.
                return IsAlisseKeypad || IsPalladiomKeypad || IsRFDartKeypad || IsSunnataFanControl;
            }
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // All association repairs are delegated to the shared resolver, and the list of issue
            // details it returns is passed back unchanged.
            List<DatabaseIntegrityIssueDetail> databaseIntegrityIssueDetailList = DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);

            return databaseIntegrityIssueDetailList;
        }

        /// <summary>
        /// This returns a list of all assigned sensors, but filters out sensors for which the member objects are
        /// exclusively child objects of the ControlStationDevice. This method also will not return an assigned sensor if it 
        /// is a child of the ControlStationDevice object.
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<Sensor> GetAssignedSensorsExcludingChildSensors()
        {
            // The false argument is passed to GetAssignedSensors as is; the Where step then drops
            // this device's own Sensor from the result.
            return GetAssignedSensors(SensorTypes.None, false).Where(s => !(s == Sensor));
        }

        public List<object> GetConsolidatedEngravingReportParameters()
        {
            // The first five entries have fixed positions: button group count, button count, model
            // id, engraving text color id and device color id. The last two are null when no color
            // is set.
            List<object> consolidatedEngravingReportParameters = new List<object>
            {
                GetChildButtonGroups().Count,
                GetChildButtons().Count,
                ModelInfo.Id,
                ButtonEngravingTextColor?.Id,
                DeviceColor?.Id
            };
            // Each button adds one nested entry, ordered by ComponentNumber so the output order is
            // stable. Example: 2 groups and 4 buttons give 5 header items plus 4 button entries, 9
            // items in all.
            foreach (KeypadButton keypadButton in GetChildButtons().OrderBy(button => button.ComponentNumber))
            {
                consolidatedEngravingReportParameters.Add(keypadButton.GetConsolidatedEngravingReportParameters());
            }
            return consolidatedEngravingReportParameters;
        }

        /// <summary>
        /// Returns null, not an empty list, when SameFeedRequired is off, so callers must test for
        /// null before enumerating.
        /// </summary>
        public override List<SwitchLegController> GetSwitchLegControllersForWhichSameFeedIsRequired()
        {
            if(!SameFeedRequired)
            {
                // Same feed is needed on the switch leg controllers only if the Same Feed logic is enabled for the
                // CSD.
                return null;
            }
            else
            {
                // CCO SwitchLeg controllers are excempted from Same Feed logic and will have to be filtered out
                return ObservableSwitchLegControllers.Where(switchLegController => !switchLegController.IsCCOSwitchLegController).ToList();
            }
        }

        /// <summary>
        /// Copies a keypad backlight property onto the display LEDs so a Palladiom thermostat's
        /// display follows the keypad setting; other devices are left unchanged.
        /// </summary>
        internal void SyncDisplayBacklightWithKeypadBacklightComponentProperty(string propertyName, object propertyValue)
        {
            if (IsPalladiomThermostat)
            {
                foreach (Led led in ChildLeds)
                {
                    if (led.BacklightComponentType == BacklightComponentType.Display)
                    {
                        // Only the first backlight component of each display LED is updated, and
                        // First throws if a display LED has none.
                        led.ChildBacklightComponents.First().SetPropertyInternal(propertyName, propertyValue);
                    }
                }
            }
        }
        
        /// <summary>
        /// For CSD's in hybrid modular projects, serial number calculation is required which is different from GetCalcLivingConnectSensorsRequired(), hence overriding
        /// </summary>
        public override bool IsSerialNumberCalculationRequired()
        {
            // Starts false. Any of the three independent checks below can set it to true, and none
            // of them sets it back.
            bool isSerialNumberCalculationRequired = false;

            DeviceType deviceType = ModelInfo.ControlStationDeviceInfo.DeviceType;
            // Example: a Keypad device type returns true even when the GRX and HWI checks below
            // are both false.
            if (deviceType == DeviceType.Keypad || deviceType == DeviceType.Translator || deviceType == DeviceType.ApartmentSwitch_NonFourPack)
            {
                isSerialNumberCalculationRequired = true;
            }
            // GRX legacy and HWI keypad models also require it, whatever their device type.
            if (ModelInfo.IsGRXLegacyDevice())
            {
                isSerialNumberCalculationRequired = true;
            }
            else if (ModelInfo.IsHWIKeypad())
            {
                isSerialNumberCalculationRequired = true;
            }

            return isSerialNumberCalculationRequired;
        }

        public bool ContainAvailableOption(AvailableOptionalModelType availableOptionModelType)
        {
            // The only test is whether a matching child option exists; the option's own state is
            // not read.
            AvailableOption availableOption = GetAvailableOption(availableOptionModelType);
            return availableOption != null;
        }

        #endregion

        #region Non FPS related methods
        private AvailableOption GetAvailableOption(AvailableOptionalModelType availableOptionalModelType)
        {
            // When the model defines no option id for this type, the id falls back to 0 before the
            // child options are searched.
            uint availableOptionModelInfoId = ModelInfo.GetAvailableOptionModelInfoId(availableOptionalModelType).GetValueOrDefault(0);
            return ChildAvailableOptions.FirstOrDefault(availableOption => availableOption.AvailableOptionalModelInfo.Id == availableOptionModelInfoId);
        }

        internal void CreateMissingSensorConnectionAndAssociation()
        {
            // Logs first, so the repair is recorded even if the steps below throw.
            Log.LogInformation("Creating sensor connection for controlStationDevice {ControlStationDeviceId}", Id);
            // The connection must exist before the index-0 access below.
            CreateSensorConnection();
            // Assigns the device's Sensor to the first sensor connection only when it has no
            // connection association yet, so repeating the call does not add a second one.
            if (this.Sensor.GetSensorSensorConnectionAssociations().Count ==0 )
            {
                this.ChildSensorConnections[0].AssignItemInternal(this.Sensor);
            }
        }

        #endregion

        public EngravingOrderStyle GetEngravingOrderStyle()
        {
            // Non-Palladiom models always return Undefined.
            EngravingOrderStyle engravingOrderStyle = EngravingOrderStyle.Undefined;
            if (ModelInfo.IsPalladiomKeypad())
            {
                engravingOrderStyle = EngravingOrderStyle.NonStandardEngraving;
                // A standard-engraving model wins over the KeypadBlank option. Only on other
                // Palladiom models does that option change NonStandardEngraving into
                // NonStandardBlank.
                if (ModelInfo.IsStandardEngravingPalladiomKeypad())
                {
                    engravingOrderStyle = EngravingOrderStyle.Standard;
                }
                else if (ContainAvailableOption(AvailableOptionalModelType.KeypadBlank))
                {
                    engravingOrderStyle = EngravingOrderStyle.NonStandardBlank;
                }
            }
            return engravingOrderStyle;
        }

        public void SetEngravingOrderStyle(EngravingOrderStyle newEngravingOrderStyle)
        {
            // The style is stored as the KeypadBlank option: NonStandardBlank adds it and any
            // other requested style deletes it. Example: asking for Standard on a model
            // that is not standard-engraving only removes the blank option, so
            // GetEngravingOrderStyle then reports NonStandardEngraving. The parent change is
            // raised on every call, even when nothing changed, and the cast throws if the parent
            // is not a ControlStation.
            if (GetEngravingOrderStyle() != newEngravingOrderStyle)
            {
                AddDeleteAvailableOption(newEngravingOrderStyle == EngravingOrderStyle.NonStandardBlank, AvailableOptionalModelType.KeypadBlank);
            }
            ((ControlStation)BelridorParent).RaiseInlcudedFaceplatePropertyChange();
        }

        public bool supportsNonLeftEngraving()
        {
            // Only the Palladiom thermostat product is limited to left engraving; every other
            // product returns true.
            if (this.DeviceProductType == DeviceProduct.PalladiomThermostat)
            {
                return false;
            }
            return true;
        }
        private void AddDeleteAvailableOption(bool addAvailableOption, AvailableOptionalModelType availableOptionalModelType)
        {
            // Adding goes through AddAvailableOption. Deleting finds the child option whose model
            // info id equals the model's id for this type and deletes it, and does nothing when
            // there is no such option.
            if (addAvailableOption)
            {
                AddAvailableOption(availableOptionalModelType);
            }
            else
            {
                AvailableOption existingAvailableOption = ChildAvailableOptions.FirstOrDefault(availableOption => availableOption.AvailableOptionalModelInfo.Id == ModelInfo.GetAvailableOptionModelInfoId(availableOptionalModelType));
                if (existingAvailableOption != null)
                {
                    existingAvailableOption.Delete();
                }
            }
        }

        /// <summary>
        /// This returns the number of components of a custom QS controller by adding 
        /// - the components for the keypad controller
        /// - the components for the keypad led controller
        /// - number of LEDs that are part of keypad buttons
        /// - number of buttons
        /// - number of button groups
        /// </summary>
        /// <returns></returns>
        private uint GetNumberOfComponentsForCustomQSKeypad()
        {
            // Example: 6 LEDs, 6 buttons and 1 group, with controller counts of 2 and 1, give 16.
            // The total is cast to uint.
            return (uint)(ChildLeds.Count + ChildButtons.Count + ChildButtonGroups.Count + NumberOfComponentsForKeypadController + NumberOfComponentsForLedController);
        }

        internal override void OnAvailableOptionAdd(AvailableOption availableOption)
        {
            // Templates change only when the device has one. Each handler checks whether the
            // option is of its own type, so an option unrelated to all three changes nothing.
            if (AssociatedTemplate != null)
            {
                OnAddRemoveOfReplacementKey(availableOption, true);
                OnAddRemoveOfBackBox(availableOption, true);
                OnAddRemoveOfThirdPartySwitch(availableOption, true);
            }
        }

        internal override void OnAvailableOptionDelete(AvailableOption availableOption)
        {
            // Mirrors the add path: the same handlers run with false, so the matching template
            // parameter is cleared.
            if (AssociatedTemplate != null)
            {
                OnAddRemoveOfReplacementKey(availableOption, false);
                OnAddRemoveOfBackBox(availableOption, false);
                OnAddRemoveOfThirdPartySwitch(availableOption, false);
            }
        }


        private void OnAddRemoveOfThirdPartySwitch(AvailableOption availableOption, bool isAdded)
        {
            // Looks up the model's third-party switch option id; models without one skip the
            // template change.
            uint? replacementKeyModelInfoId = ModelInfo.GetAvailableOptionModelInfoId(AvailableOptionalModelType.ThirdPartySwitch);
            if (replacementKeyModelInfoId.HasValue)
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo replacementKeyModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelInfo(replacementKeyModelInfoId.Value);
                // The template changes only when the option's model info equals the model's
                // third-party switch model info.
                if (availableOption.AvailableOptionalModelInfo.Equals(replacementKeyModelInfo))
                {
                    bool currentValue = isAdded ? true : false;
                    // A template is requested from the current one with RequiresThirdPartySwitch
                    // set to whether the option was added, and this device is assigned to it. The
                    // template therefore follows whether the option is present.
                    DeviceTemplateFactory.Instance.GetTemplate(AssociatedTemplate.GetParameters(Parameter.RequiresThirdPartySwitch, currentValue)).AssignTemplateUser(this);
                }
            }
        }
        private void OnAddRemoveOfReplacementKey(AvailableOption availableOption, bool isAdded)
        {
            // Looks up the model's replacement key option id; models without one skip the template
            // change.
            uint? replacementKeyModelInfoId = ModelInfo.GetAvailableOptionModelInfoId(AvailableOptionalModelType.ReplacementKey);
            if (replacementKeyModelInfoId.HasValue)
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo replacementKeyModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelInfo(replacementKeyModelInfoId.Value);
                // The template changes only when the option's model info equals the model's
                // replacement key model info.
                if (availableOption.AvailableOptionalModelInfo.Equals(replacementKeyModelInfo))
                {
                    bool currentValue = isAdded ? true : false;
                    // Requests the template with RequiresReplacementKey set to whether the option
                    // was added, and moves this device onto it.
                    DeviceTemplateFactory.Instance.GetTemplate(AssociatedTemplate.GetParameters(Parameter.RequiresReplacementKey, currentValue)).AssignTemplateUser(this);
                }
            }
        }

        private void OnAddRemoveOfBackBox(AvailableOption availableOption, bool isAdded)
        {
            bool currentValue = isAdded ? true : false;
            // Looks up the model's keypad back box option id; models without one skip the template
            // change.
            uint? backBoxModelInfoId = ModelInfo.GetAvailableOptionModelInfoId(AvailableOptionalModelType.KeypadBackBox);
            if (backBoxModelInfoId.HasValue)
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo backBoxModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelInfo(backBoxModelInfoId.Value);
                // The template changes only when the option's model info equals the model's back
                // box model info.
                if (availableOption.AvailableOptionalModelInfo.Equals(backBoxModelInfo))
                {
                    // Requests the template with RequiresBackBox set to whether the option was
                    // added, and moves this device onto it.
                    DeviceTemplateFactory.Instance.GetTemplate(AssociatedTemplate.GetParameters(Parameter.RequiresBackBox, currentValue)).AssignTemplateUser(this);
                }
            }
        }

        /// <summary>
        /// This methods checks that if sensors can be assigned to a CSD/keypad.
        /// Returns true if atleast one sensor can be assigned to the keypad
        /// 
        /// For 2-B keypads connected to Main Repeater, it can exclusively have
        /// ONLY ONE sensor assigned to it.
        /// </summary>
        public bool CanAssignSensor(SensorTypes sensorTypes)
        {
            // Defaults to true. Restrictions apply only to keypads linked over ClearConnectRF to a
            // communications master device, so any other device or link type accepts any sensor.
            bool isSensorAssignable = true;

            // Keypad can be assigned to Sensor only if it is connected to MainRepeater
            if (IsKeypad && LinkToCommunicationsMasterDevice != null && LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.ClearConnectRF)
            {
                // Nothing else to check if it is not a 2-B keypad.
                if (Is2BKeypad)
                {
                    // Get all the OCC/Vacy Sensors assigned to the keypad
                    ReadOnlyCollection<Sensor> assignedSensors = GetAssignedSensors(SensorTypes.None);
                    // Assigned sensors are split into OccVacy sensors and everything else, and
                    // everything else is counted as photosensors.
                    int occVacyCount = assignedSensors.Count(x => x.SensorInfo.SensorTypes == SensorTypes.OccVacy);
                    int photosensorCount = assignedSensors.Count(x => x.SensorInfo.SensorTypes != SensorTypes.OccVacy);


                    // If CSD already has OCC/Vacy Sensor, return false.
                    // If CSD has Photosensor and the new one is OCC/Vacy, return false
                    if (occVacyCount == 1 ||
                        sensorTypes == SensorTypes.OccVacy && photosensorCount > 0)
                    {
                        // Example: a 2-B keypad with one photosensor rejects a new OccVacy sensor
                        // but accepts another photosensor; a 2-B keypad with one OccVacy sensor
                        // rejects any sensor.
                        isSensorAssignable = false;
                    }
                }
                else if (sensorTypes == SensorTypes.OccVacy)
                {
                    // Keypads that are not 2-B reject OccVacy sensors outright and accept every
                    // other type.
                    isSensorAssignable = false;
                }   
            }

            return isSensorAssignable;
        }

        /// <summary>
        /// Called only from the EngravingButtonGroupInformationCommand (when user has selects the OK button from the faceplate engraving window)
        /// extract the model info for this device
        /// copy the object data to the button engraving hierarchy
        /// once this is completed, the faceplate engraving and button engraving object hierarchy are now in sync
        ///
        /// The above helps to solve the following
        /// 1. the faceplate engraving window is initialized with 100% brightness when the device is created, but if the user changes the button engraving for 50% and then quickly re-opens the device faceplate engraving
        /// the faceplate engraving window will be initialized to 100% instead of 50% because the faceplate engraving data was still sync'ed to what the device was initialized at.  After this data has been saved, the two faceplate engraving and button engraving
        /// window objects are previously and two-way sync'ed.
        /// 2. one of newly created button engraving value would not get sync'ed and was loading from device default
        /// </summary>
        internal List<EngravingInfo> CreateEngravingButtonGroupInformation()
        {
            // Faceplate entries are added first and button entries after them. Each entry is
            // tagged with its ControlStationEngravingType so the setter can separate them again.
            List<EngravingInfo> engravingButtonGroupInformation = new List<EngravingInfo>();

            foreach (EngravingPosition engravingPosition in EngravingPositionList)
            {
                // Faceplate entries are indexed by their place in EngravingPositionList. All of
                // them carry the device BacklightLevel cast to byte and an Undefined engraving
                // option.
                EngravingInfo engraveInformation = new EngravingInfo(EngravingPositionList.IndexOf(engravingPosition), (byte)BacklightLevel, engravingPosition.Text, engravingPosition.Text2,
                                                                       engravingPosition.IconCharacter, ButtonEngravingOption.Undefined, engravingPosition.IconPosition, ControlStationEngravingType.Faceplate);
                engravingButtonGroupInformation.Add(engraveInformation);
            }

            foreach (KeypadButton keypadButton in ChildButtons)
            {
                // Buttons without engraving members are skipped, but the index is still the
                // button's place in ChildButtons. Example: if the second of three buttons has no
                // members, the entries get indices 0 and 2.
                if (keypadButton.EngravingMembers.Any())
                {
                    // Only the first engraving member of each button is reported.
                    EngravingInfo engraveInformation = new EngravingInfo(ChildButtons.IndexOf(keypadButton), keypadButton.BacklightLevel, keypadButton.EngravingMembers[0].Text, keypadButton.EngravingMembers[0].Text2,
                                                                                keypadButton.EngravingMembers[0].IconCharacter, keypadButton.ButtonEngravingOption, keypadButton.EngravingMembers[0].IconPosition, ControlStationEngravingType.Button);
                    engravingButtonGroupInformation.Add(engraveInformation);
                }
            }

            return engravingButtonGroupInformation;
        }

        /// <summary>
        /// This method will set any button's backlight level that's user has changed on the faceplate engraving window
        /// this is invoked from the EngravingButtonGroupInformationCommand, when the user select the OK button from the faceplate engraving window
        /// </summary>
        internal void SetEngravingButtonGroupInformation(List<EngravingInfo> engravingInfos, EngravingSuggestionInfo engravingSuggestionInfo)
        {

            // Faceplate text is written first, and only when the device supports faceplate
            // engraving; only Text1 is taken from each entry.
            if (IsFaceplateEngravingSupported)
            {
                foreach (EngravingInfo engravingInfo in engravingInfos.Where(ei => ei.EngravingType == ControlStationEngravingType.Faceplate))
                {
                    // Based on the design, Faceplate engraving will have ONLY single member.
                    EngravingPosition engravingPosition = EngravingPositionList.ElementAtOrDefault(engravingInfo.ButtonNum);
                    // ElementAtOrDefault gives null for an index out of range, so such entries are
                    // ignored, as are positions without an engraving style.
                    if (engravingPosition != null && engravingPosition.EngravingStyle != null)
                    {
                        engravingPosition.Text = engravingInfo.Text1;
                    }
                }
            }

            // When a model suggestion is found, it is applied instead of the button entries, which
            // are then not applied at all.
            ModelEngravingSuggestionInfo modelEngravingSuggestionInfo = ModelInfo.GetModelEngravingSuggestionInfo(engravingSuggestionInfo);
            if (modelEngravingSuggestionInfo != null)
            {
                ApplyEngravingSuggestion(modelEngravingSuggestionInfo);
            }
            else
            {
                foreach (EngravingInfo engravingInfo in engravingInfos.Where(ei => ei.EngravingType == ControlStationEngravingType.Button))
                {
                    // ButtonNum indexes ChildButtons, the same index that
                    // CreateEngravingButtonGroupInformation used.
                    KeypadButton keypadButton = ChildButtons.ElementAtOrDefault(engravingInfo.ButtonNum);

                    if (keypadButton != null)
                    {
                        // Update the Backlight level for the button, if it can be changed.
                        if (keypadButton.CanBacklightBrightnessBeChanged.HasValue)
                        {
                            // Brightness changes only when CanBacklightBrightnessBeChanged is set
                            // and true; null or false keeps the current level. This change sits
                            // outside the try below and stays in place if the rollback runs.
                            if (keypadButton.CanBacklightBrightnessBeChanged.Value)
                            {
                                keypadButton.BacklightLevel = engravingInfo.BackLightLevel;
                            }
                        }

                        // This check is required for any bad model info.  If the keypad does not suppport engraving, then there
                        // would not yet be an engraving member.
                        if (keypadButton.EngravingMembers.Any())
                        {
                            // The five values are saved before any write so they can be restored
                            // if a setter rejects its value.
                            EngravingPosition tempEngravingPosition = keypadButton.EngravingMembers[0];
                            string tempEngravingText1 = tempEngravingPosition.Text;
                            string tempEngravingText2 = tempEngravingPosition.Text2;
                            char? tempEngravingIconCharacter = tempEngravingPosition.IconCharacter;
                            ButtonEngravingOption tempButtonEngravingOption = tempEngravingPosition.ButtonEngravingOption;
                            EngravingIconPosition tempEngravingIconPosition = tempEngravingPosition.IconPosition;

                            try
                            {
                                // An Undefined option from the window never overwrites the
                                // button's option, and buttons whose options are not valid keep
                                // theirs.
                                if (keypadButton.IsButtonEngravingOptionsValid && engravingInfo.ButtonEngravingOption != ButtonEngravingOption.Undefined)
                                {
                                    tempEngravingPosition.ButtonEngravingOption = engravingInfo.ButtonEngravingOption;
                                }
                                tempEngravingPosition.Text = engravingInfo.Text1;

                                // Text2 is written only on devices that support multiline
                                // engraving, and icon values only on positions that support icons.
                                if (IsMultilineEngravingSupported)
                                {
                                    tempEngravingPosition.Text2 = engravingInfo.Text2;
                                }

                                if (tempEngravingPosition.IsIconEngravingSupported)
                                {
                                    tempEngravingPosition.IconCharacter = engravingInfo.IconCharacter;
                                    tempEngravingPosition.IconPosition = engravingInfo.EngravingIconPosition;
                                }

                                //DE22690: To ensure faceplate engraving window data is in sync with button engraving properties
                                EngravingPosition.CopyButtonEngravingToFaceplate(tempEngravingPosition);

                            }
                            catch (PreValidationException)
                            {
                                // A PreValidationException from any setter restores all five saved
                                // values, so the button is not left half-updated. Other exception
                                // types are not caught here.
                                tempEngravingPosition.Text = tempEngravingText1;
                                tempEngravingPosition.Text2 = tempEngravingText2;
                                tempEngravingPosition.IconCharacter = tempEngravingIconCharacter;
                                tempEngravingPosition.IconPosition = tempEngravingIconPosition;
                                tempEngravingPosition.ButtonEngravingOption = tempButtonEngravingOption;
                            }
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Paste Engraving from one device to another
        /// </summary>
        /// <param name="sourceCSD"></param>
        public void PasteEngraving(ControlStationDevice sourceCSD)
        {
            //this command will call PasteEngravingInternal
            ((ICommand)new PasteEngravingCommand(this, sourceCSD)).Execute();
        }

        public bool CanPasteEngraving(ControlStationDevice sourceCSD)
        {
            // Pasting onto the same instance is never allowed. Otherwise a command is built only
            // to ask CanExecute and is not executed.
            bool isPasteEngravingAllowed = false;
            // This check allows to perform Copy-Paste ONLY if source and target devices are different
            if (this != sourceCSD)
            {
                PasteEngravingCommand pasteEngravingCommand = new PasteEngravingCommand(this, sourceCSD);
                isPasteEngravingAllowed = pasteEngravingCommand.CanExecute();
            }

            return isPasteEngravingAllowed;
        }


        internal void PasteEngravingInternal(ControlStationDevice sourceCSD)
        {
            try
            {
                // The style copy runs only when this device has an engraving style. A rejected
                // copy is logged, and the paste continues with faceplate and buttons.
                if (EngravingStyle != null)
                {
                    sourceCSD.EngravingStyle.CopySingleChildProperty(EngravingStyle);
                }
            }
            catch (PreValidationException ex)
            {
                Log.LogError(ex);
            }
            // Faceplate engraving is copied before the buttons.
            CopyFaceplateEngravingOfCSD(sourceCSD);

            //Mapping information to copy engraving for the different buttons of the device.
            ButtonMappingInfo sourceCSDMappingInfo = sourceCSD.ModelInfo.FetchButtonMappingInfo(ModelInfo);
            // Both button lists are sorted by ButtonNumber. The mapping path below looks buttons
            // up by ComponentNumber instead, while the index path pairs them in this sorted order.
            IList<KeypadButton> sourceCSDButtonList = sourceCSD.GetChildButtons().OrderBy(btn => btn.ButtonNumber).ToList();
            IList<KeypadButton> targetCSDButtonList = GetChildButtons().OrderBy(btn => btn.ButtonNumber).ToList();

            //Button engraving will be copied only if the keypad has the buttons
            if (IsButtonEngravingSupported)
            {
                // For devices like vive, the mapping info will have the button mapping list
                // If the list is non empty, then map button copy should happen based on the mapping info
                if (sourceCSDMappingInfo != null && sourceCSDMappingInfo.ButtonMappingList != null && sourceCSDMappingInfo.ButtonMappingList.Any())
                {
                    // Example: a mapping entry of 1 to 3 copies the source button with
                    // ComponentNumber 1 onto the target button with ComponentNumber 3. Entries
                    // that name a button missing on either side are skipped.
                    foreach (KeyValuePair<int, int> map in sourceCSDMappingInfo.ButtonMappingList)
                    {
                        KeypadButton sourceKeypadButton = sourceCSDButtonList.FirstOrDefault(b => b.ComponentNumber == map.Key);
                        KeypadButton targetKeypadButton = targetCSDButtonList.FirstOrDefault(b => b.ComponentNumber == map.Value);
                        if (sourceKeypadButton != null && targetKeypadButton != null)
                        {
                            CopyEngravingOfKeypadButton(sourceKeypadButton, targetKeypadButton);                       
                        }
                    }
                }
                else
                {
                    // Otherwise the buttons are copied in order of their button number, up to the smaller button count
                    for (int i = 0; i < sourceCSDButtonList.Count() && i < targetCSDButtonList.Count(); i++)
                    {
                        // Example: a 6-button source and a 4-button target copy the first four
                        // source buttons onto the four target buttons.
                        CopyEngravingOfKeypadButton(sourceCSDButtonList[i], targetCSDButtonList[i]);
                    }
                }
            }

            //Keypad Personalization will be copied only if the source and destination has same model info
            if(sourceCSD.ModelInfo.Id == ModelInfo.Id)
            {
                // Models are compared by id, and a device of a different model keeps its own
                // PersonalizationId.
                PersonalizationId = sourceCSD.PersonalizationId;
            }

            //For palladiom keypads copy the keypad order engraving as well
            if (sourceCSD.IsPalladiomKeypad && IsPalladiomKeypad)
            {
                // Order style is copied only from one Palladiom keypad to another, through
                // SetEngravingOrderStyle, so the KeypadBlank option is added or removed to match.
                // The extra notification tells PalladiomEngravingOrderStyle listeners about the
                // change.
                SetEngravingOrderStyle(sourceCSD.GetEngravingOrderStyle());
                OnPropertyChanged("PalladiomEngravingOrderStyle");
            }

            // The engraving suggestion is cleared last, so after a paste the device carries none,
            // whatever the source had.
            this.EngravingSuggestionInfo = null;
            
        }

        private void CopyFaceplateEngravingOfCSD(ControlStationDevice sourceCSD)
        {
            // Faceplate positions are paired by their order when sorted by slot number, not by
            // equal slot numbers. Example: source slots 1, 2 and 3 with target slots 1 and 2 copy
            // two pairs.
            IList<EngravingPosition> sourceCSDFaceplateEngravingList = sourceCSD.EngravingPositionList.OrderBy(eng => eng.EngravingSlotNumber).ToList();
            IList<EngravingPosition> targetCSDFaceplateEngravingList = this.EngravingPositionList.OrderBy(eng => eng.EngravingSlotNumber).ToList();
            for (int i = 0; i < sourceCSDFaceplateEngravingList.Count() && i < targetCSDFaceplateEngravingList.Count(); i++)
            {
                // copy only when PreValidations are satisfied, since faceplate engraving has more restrictions to adhere
                try
                {
                    // Each pair is copied on its own; a rejected pair is logged and the remaining
                    // pairs still copy.
                    sourceCSDFaceplateEngravingList[i].CopySingleChildProperty(targetCSDFaceplateEngravingList[i]);
                }
                catch (PreValidationException ex)
                {
                    Log.LogError(ex);
                }
            }
        }
        private void CopyEngravingOfKeypadButton(KeypadButton sourceButton, KeypadButton targetButton)
        {
            // Members are paired by index up to the smaller count. Each member copy is guarded, so
            // one rejected member does not stop the others.
            for (int engravingMemberIndex = 0; engravingMemberIndex < sourceButton.EngravingMembers.Count && engravingMemberIndex < targetButton.EngravingMembers.Count; engravingMemberIndex++)
            {
                EngravingPosition targetEngraving = targetButton.EngravingMembers.ElementAtOrDefault(engravingMemberIndex);
                if (targetEngraving != null)
                {
                    try
                    {
                        sourceButton.EngravingMembers[engravingMemberIndex].CopySingleChildProperty(targetEngraving);
                    }
                    catch (PreValidationException ex)
                    {
                        Log.LogError(ex);
                   }
                }
            }
        }

        /// <summary>
        /// Adds a new button to a non-physical keypad and returns it
        /// </summary>
        public KeypadButton AddNewButton(string childName)
        {
            // Only non-physical keypad types may gain buttons; any other type gets a
            // NotSupportedException with a localized message.
            if (!ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsNonPhysicalKeypad())
            {
                throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.ButtonsCanOnlyBeAddedToNonPhysicalKeypad));
            }
            // The command adds the button and returns the device. The result is cast to
            // ControlStationDevice, and the cast throws if it is another type.
            ControlStationDevice controlStationDevice = (ControlStationDevice)((ICommand)new AddNewChildCommand(this, ObjectType.Button, childName)).Execute();
            // The new button is taken as the last entry of ChildButtons, so this relies on the
            // command appending it at the end.
            return controlStationDevice.ChildButtons[ChildButtons.Count - 1];
        }
    }
}
