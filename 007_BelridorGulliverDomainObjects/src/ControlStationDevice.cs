/*
 * Models one device inside a control station, such as a keypad or a thermostat. The static
 * constructor runs once for the type, before its first use. It registers the validation rules that
 * tie this type to commands such as sensor assignment, model change, paste and delete, and to
 * properties such as Name, Comments and the custom model number fields, each with a message key
 * that is reported when the rule fails. The instance constructors run only after the base
 * constructor has stored the name, parent and model information. They then add sensors, set the
 * engraving alignment, create the speaker, display, light-sensor and fan-speed children only when
 * the model describes them, and finish with thermostat HVAC assignment and default engraving. Most
 * of the state that later members need is kept in the fields below, and much of it is loaded
 * lazily by key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Interop;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public partial class ControlStationDevice : DomainDeviceBase, IFinishedGood, IEngravableItem, IDeviceTemplateUser, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, ITemplateUser, IAssociationObject<IDeviceTemplateUser, DeviceTemplateReadOnly>, IAssociationObject<ControlStationDevice, ProcessorSystem>, IAreaBasedAssignableObject, IConnectionOwner, IConnectableOwner, IConnectable, IAutoAssociatedController, IPoEPortConnectable, IAssociationObject<IPoEPortConnectable, PoEPort>, IPersonalizableItem, IPresenceDetectionGroupIndicator, IInstanceDataProvider<ControlStationDeviceInstanceData>
    {

        /// <summary>
        /// Lazy reference to the PoE port this device is assigned to. Its type arguments show that
        /// it is keyed by a uint and an ObjectType.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, PoEPort> poEPortAssignedTo;
        /// <summary>
        /// Lazy reference to the processor system that owns this device, keyed the same way. The
        /// touch-screen branch of the four-argument constructor can fill it through
        /// AssignControlStationDevice.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, ProcessorSystem> processorSystemAssignedTo;
        private SensorList childSensors;
        /// <summary>
        /// Stored as a byte, so it can only hold counts from 0 to 255.
        /// </summary>
        private byte numberOfFinsBroken;
        private ControlStationDeviceRuntimeDomainObject runtimeControlStationDevice;
        private EngravingPositionList engravingMembers;
        /// <summary>
        /// Backing flag for the IAutoAssociatedController role that this class declares.
        /// </summary>
        private bool isAuto;
        /// <summary>
        /// Holder for the optional speaker child. The constructors create its content only when the
        /// model's SpeakerInfo is not null.
        /// </summary>
        private SpeakerSingleChild speakerSingleChild;
        /// <summary>
        /// Holder for the optional display child. It is filled only when the model has
        /// DisplayComponentInfo.
        /// </summary>
        private DisplayComponentSingleChild displayComponentSingleChild;

        /// <summary>
        /// Sets only the object type. No sensors, children, engraving defaults or HVAC assignments
        /// are created here, so an object built this way gets the rest of its state by some other
        /// path than the constructors below.
        /// </summary>
        protected ControlStationDevice()
        {
            ObjectType = ObjectType.ControlStationDevice;
        }

        /// <summary>
        /// Chains to the four-argument constructor and fixes the object type to
        /// ControlStationDevice. Derived types that need a different type call that constructor
        /// themselves.
        /// </summary>
        protected ControlStationDevice(string name, ModelInfo modelInfo, ControlStation belridorParent) : this(name, modelInfo, belridorParent, ObjectType.ControlStationDevice)
        {

        }

        /// <summary>
        /// Used for thermostat models that have a chosen control type. Compared with the
        /// four-argument constructor, it sets no integration id, no engraving order style and no
        /// license flags, and never assigns itself to a processor system. Only the HVAC step
        /// branches on controlType.
        /// </summary>
        protected ControlStationDevice(string name, ModelInfo modelInfo, ControlStation belridorParent, ObjectType objectType, PalladiomThermostatControlType controlType) : base(objectType, name, belridorParent, modelInfo)
        {
            // Sensors are added first, from the parameter, before any child or engraving state
            // exists. From here on, the ModelInfo property set by the base constructor is used
            // instead of the parameter.
            AddSensor(modelInfo);
            SetEngravingAlignmentForFaceplateEngraving();
            // Every optional child is created only when the model describes it, so a model without
            // SpeakerInfo leaves the speaker holder empty.
            if (ModelInfo.SpeakerInfo != null)
            {
                SpeakerSingleChild.SetNew(
                    ModelInfo.SpeakerInfo);
            }
            if (ModelInfo.DisplayComponentInfo != null)
            {
                DisplayComponentSingleChild.SetNew();
            }
            if (ModelInfo.ALDSensorInfo != null)
            {
                ALDSensorSingleChild.SetNew();
            }
            if (ModelInfo.FanConfigurationInfo != null)
            {
                FanSpeedConfigurationSingleChild.SetNew();
            }
            // Runs after every child has been created, so the flag it sets sees the finished
            // device.
            SetHasSchneiderHVAC();

            // Auto-assignment needs two things at once: the configured product type must support
            // it, and the model must pass the thermostat check. If either is false, no HVAC state
            // is touched.
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported() && modelInfo.IsPalladiomThermostat())
            {
                // BACnet is the only control type that can take the placeholder-device path. Every
                // other control type goes straight to controller-and-zone assignment.
                if (controlType == PalladiomThermostatControlType.BACnet)
                {
                    // If a placeholder HVAC device can be added, it is added. Otherwise only the
                    // zone is auto-assigned, without a controller.
                    if (CanAddFakeHVACDevice())
                    {
                        AddFakeHVACDeviceForBacNetOnThermostat();
                    }
                    else
                    {
                        AutoAssignHVACZone();
                    }
                }
                else
                {
                    AutoAssignHVACControlerAndHVACZone();
                }
                // Walks the first zone UI, then its assigned zone, its first switch leg, its first
                // fixture assignment and finally the fixture, and limits that fixture to single
                // set point mode. Each First throws on an empty sequence, so this assumes the
                // assignment above always produced at least one entry at every level.
                ObservableZoneControlUIs.First().AssignedZone.GetAssignedSwitchLegs().First().ChildFixtureAssignments.First().AssignedFixture.AvailableMiscModes = MiscModes.SingleSetPoint;
            }
            // These two steps come last in both constructors, so default engraving is applied
            // after all children and the engraving alignment exist.
            InitializeCustomButtonKitModelNumber();
            SetDefaultEngravingForBelridorDesignerKeypads();
        }
        /// <summary>
        /// The general constructor. Besides the shared setup, it can set an integration id, choose
        /// an engraving order style, raise project-wide license flags and auto-assign the device to
        /// a lone processor system.
        /// </summary>
        protected ControlStationDevice(string name, ModelInfo modelInfo, ControlStation belridorParent, ObjectType objectType) : base(objectType, name, belridorParent, modelInfo)
        {
            // An integration id is set only when the product type, or the phantom keypad check,
            // allows it, and only when the device itself is integrable. In every other case the id
            // is left untouched.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() || IsValidForCommercialPhantomKeypads())
            {
                if (IsIntegrableDevice)
                    SetIntegrationId();
            }

           
            AddSensor(modelInfo);
            SetEngravingAlignmentForFaceplateEngraving();
            if (ModelInfo.SpeakerInfo != null)
            {
                SpeakerSingleChild.SetNew(
                    ModelInfo.SpeakerInfo);
            }
            if (ModelInfo.DisplayComponentInfo != null)
            {
                DisplayComponentSingleChild.SetNew();
            }
            // Only keypads of this family that do not use standard engraving get an explicit order
            // style. All other models keep whatever the base set.
            if (ModelInfo.IsPalladiomKeypad() && !ModelInfo.IsStandardEngravingPalladiomKeypad())
            {
                // For this product type, the new keypad copies the order style of the first
                // matching keypad already in the parent station, so engraving stays consistent. It
                // falls back to AlwaysLeftToRight when there is no parent, the parent is empty, or
                // no sibling matches.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                {
                    EngravingOrderStyle engravingOrderStyle = EngravingOrderStyle.AlwaysLeftToRight;
                    // The null check on the parent must come before Any. An orphan device skips
                    // the sibling lookup and uses the default.
                    if (belridorParent != null && belridorParent.ObservableControlStationDevices.Any())
                    {
                        var palladiomkeypad = belridorParent.ObservableControlStationDevices.FirstOrDefault(
                            device => device.IsPalladiomKeypad);
                        if (palladiomkeypad != null)
                        {
                            engravingOrderStyle = palladiomkeypad.GetEngravingOrderStyle();
                        }
                    }

                    SetEngravingOrderStyle(engravingOrderStyle);
                }
                else
                {
                    // Other product types always use LeftToRightThenDownToLeft and never look at
                    // siblings.
                    SetEngravingOrderStyle(EngravingOrderStyle.LeftToRightThenDownToLeft);
                }
            }
            if (ModelInfo.ALDSensorInfo != null)
            {
                ALDSensorSingleChild.SetNew();
            }
            if (ModelInfo.FanConfigurationInfo != null)
            {
                FanSpeedConfigurationSingleChild.SetNew();
            }
            SetHasSchneiderHVAC();
            // This is an else-if chain, so at most one branch runs. A model that passes the first
            // or second check never reaches thermostat auto-assignment, even when auto-assignment
            // is supported.
            if (modelInfo.IsViveModel())
            {
                // Sets a flag on a shared singleton, so the fact holds for the whole project and
                // not just this device. This code only ever sets it to true.
                QuantumLicenseManager.Instance.IsProjectContainsViveDevices = true;
            }
            else if (modelInfo.IsWallboxDevice())
            {
                QuantumLicenseManager.Instance.IsProjectContainsWallBoxDevices = true;
            }
            else if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported() && modelInfo.IsPalladiomThermostat())
            {
                // Unlike the other constructor, this always assigns both a controller and a zone.
                // There is no BACnet placeholder path here.
                AutoAssignHVACControlerAndHVACZone();
                // Same walk as in the other constructor, with the same need for each level to be
                // non-empty.
                ObservableZoneControlUIs.First().AssignedZone.GetAssignedSwitchLegs().First().ChildFixtureAssignments.First().AssignedFixture.AvailableMiscModes = MiscModes.SingleSetPoint;
            }
            InitializeCustomButtonKitModelNumber();
            SetDefaultEngravingForBelridorDesignerKeypads();
            // The touch-screen keypad joins a processor system only when the project has exactly
            // one. With zero systems, or two or more, nothing is assigned automatically.
            if (ModelInfo.IsScarletMacawTouchScreenKeypad() && Project.Instance.AllProcessorSystems.Count == 1)
            {
                Project.Instance.AllProcessorSystems.First().AssignControlStationDevice(this);
            }
        }

        /// <summary>
        /// Applies one engraving suggestion to a new keypad, but only when the designer product
        /// type is active and the device type reports that it gets default engraving.
        /// </summary>
        private void SetDefaultEngravingForBelridorDesignerKeypads()
        {
            if (GulliverConfiguration.Instance.ProductType == ProductType.BELRIDOR_DESIGNER && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.GetsDefaultEngraving())
            {
                // A null list and an empty list are both treated as "no suggestion", and the
                // device is left unengraved.
                IList<ModelEngravingSuggestionInfo> associatedEngravingSuggestionInfo = ModelInfo.GetModelEngravingSuggestionInfos();
                if (associatedEngravingSuggestionInfo != null && associatedEngravingSuggestionInfo.Count > 0)
                {
                    // Picks the suggestion with the lowest EngravingSuggestionInfo.Id. For
                    // example, with ids 7, 3 and 12, the one with id 3 is applied. The
                    // FirstOrDefault null check below can only fail if the list contains null
                    // entries.
                    var engravingSuggestionToBeApplied = associatedEngravingSuggestionInfo.OrderBy(esi => esi.EngravingSuggestionInfo.Id).FirstOrDefault();
                    if (engravingSuggestionToBeApplied != null)
                    {
                        ApplyEngravingSuggestion(engravingSuggestionToBeApplied);
                    }
                }
            }
        }

        /// <summary>
        /// Lazy reference keyed by a uint and a ModelInfoObjectType, unlike the ObjectType-keyed
        /// references above.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, EngravingSuggestionInfo> engravingSuggestionInfo;

        /// <summary>
        /// Nullable, so an unset state can be told apart from an explicit false.
        /// </summary>
        private bool? isDeviceOrderedForEngraving;
        private MaestroDeviceType maestroDeviceType;

        /// <summary>
        /// Upper bound passed to the Comments length rule in the static constructor. It is static
        /// and not readonly, so changing it affects every instance.
        /// </summary>
        private static uint commentsMaxLength = 512;
        /// <summary>
        /// Upper bound passed to the CustomButtonKitModelNumber length rule.
        /// </summary>
        private static uint customButtonkitMaxLength = 50;
        private string customDescription;
        /// <summary>
        /// Static and not readonly, so this value is shared by all instances rather than held per
        /// device.
        /// </summary>
        private static uint NumberOfComponentsForKeypadController = 1;
        private static uint NumberOfComponentsForLedController = 1;
        /// <summary>
        /// Lazy reference to the device template. It backs the IAssociationObject role that links
        /// this device to a DeviceTemplateReadOnly.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly> lazyLoadedAssociatedDeviceTemplate;
        private bool hasSchneiderHVAC;

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used. Each
        /// Create call registers a rule for this type, tied either to a command type or to a
        /// property name, with the message key to report. Registering a rule twice with different
        /// triggers, for example for both wired and wireless sensor assignment, makes it apply on
        /// both paths.
        /// </summary>
        static ControlStationDevice()
        {
            #region Business Rule - CommercialSensorAssignmentToCompatibleDeviceRule

            // The same compatibility check is registered for the wired and the wireless assignment
            // commands, so both are validated.
            SensorAssignmentToCompatibleDeviceRule.Create(typeof(AssignSensorCommand),
                                                          typeof(ControlStationDevice),
                                                          I18NStringKey.InCompatibleAssignmentToControlStationDevice);

            SensorAssignmentToCompatibleDeviceRule.Create(typeof(AssignWirelessSensorToDeviceCommand),
                                                          typeof(ControlStationDevice),
                                                          I18NStringKey.InCompatibleAssignmentToControlStationDevice);
            #endregion

            #region Business Rule - ValidateIntegrationId

            // Checks the IntegrationId property for duplicates and reports DuplicateIntegrationId.
            ValidateIntegrationId.Create(typeof(ControlStationDevice),
                                         "IntegrationId",
                                         I18NStringKey.DuplicateIntegrationId);
            #endregion

            #region Business Rule - OmxGrafikEyeAndAssignedSwitchLegsInSameSystem

            OmxGrafikEyeAndAssignedSwitchLegsInSameSystem.Create();

            #endregion

            #region Business Rule - UniqueName
            // Name uniqueness is checked in three places: when a child is added, when the next
            // HVAC daily schedule is enabled, and when the Name property itself changes. The third
            // case uses a message key specific to control station devices.
            UniqueName.Create(typeof(ControlStationDevice),
                typeof(AddNewChildCommand),
                I18NStringKey.DuplicateDeviceName);

            UniqueName.Create(typeof(ControlStationDevice),
                typeof(EnableNextHvacDailyScheduleCommand),
                I18NStringKey.DuplicateDeviceName);

            UniqueName.Create(typeof(ControlStationDevice),
                              "Name",
                I18NStringKey.DuplicateControlStationDeviceName);
            #endregion

            #region Business Rule - NonMultiLinkPowerSupplyCanGoToOnlyOneLink
            NonMultiLinkPowerSupplyCanGoToOnlyOneLink.Create(typeof(AssignPowerSupplyDeviceAndReArrange),
                                                             typeof(ControlStationDevice), I18NStringKey.CannotBeAssignedToNonMultLinkPost);
            #endregion

            #region Business Rule - LoadInterfaceCountShouldBeLessThanMaxCount
            LoadInterfaceCountShouldBeLessThanMaxCount.Create(typeof(ControlStationDevice),
                                                              typeof(UpdateLoadInterfaceForDeviceCommand),
                                                              I18NStringKey.MaxNoOfOutputsExceeded);
            #endregion

            #region Business Rule - MaxNumberOfPresetsForDevice
            // Registered with only the device type and a message key, with no command or property
            // trigger given here.
            MaxNumberOfPresetsForDevice.Create(typeof(ControlStationDevice),
                                               I18NStringKey.MaxNoOfOutputsExceeded);
            #endregion Business Rule - MaxNumberOfPresetsForDevice

            #region Business Rule - PhotoCellCompatibleWithDevice
            PhotoCellCompatibleWithDevice.Create(typeof(AssignSensorCommand),
                                                 typeof(ControlStationDevice),
                                                 I18NStringKey.SensorIncompatbleWithDevice);
            #endregion Business Rule - PhotoCellCompatibleWithDevice

            #region Business Rule - SensorCompatibleToStandAloneQSLink
            SensorCompatibleToStandAloneQSLink.Create(typeof(AssignSensorCommand),
                                                 typeof(ControlStationDevice),
                                                 I18NStringKey.SensorNotCompatibleToStandAloneQSLink);
            #endregion Business Rule - SensorCompatibleToStandAloneQSLink

            #region Business Rule - CannotAssignSensorToIncompatibleLink
            CannotAssignSensorToIncompatibleLink.Create(typeof(AssignSensorCommand),
                                                        typeof(ControlStationDevice),
                                                        I18NStringKey.SensorIncompatbleWithDevice);
            #endregion Business Rule - CannotAssignSensorToIncompatibleLink

            #region  Business Rule - SingleRoomLinkRestrictionsRule
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignSensorCommand),
                                                  typeof(ControlStationDevice),
                                                  I18NStringKey.SingleRoomLinkRestrictions);

            SingleRoomLinkRestrictionsRule.Create(typeof(AssignWirelessSensorToDeviceCommand),
                                                  typeof(ControlStationDevice),
                                                  I18NStringKey.SingleRoomLinkRestrictions);
            #endregion Business Rule - SingleRoomLinkRestrictionsRule

            #region Business Rule - CannotAssignIncompatibleSensorsOnSameSensorConnection
            CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof(AssignSensorCommand), typeof(ControlStationDevice), I18NStringKey.CannotAssignIncompatibleSensor);
            #endregion

            #region Business Rule - MaxAssignedZoneCountOnLink

            // Runs on model change, so swapping a device's model cannot push the zone count on its
            // link past the maximum.
            MaxAssignedZoneCountOnLink.Create(typeof(ControlStationDevice), typeof(ChangeModelInfoForDeviceCommand), I18NStringKey.MaxAssignedZoneCountOnLinkExceeded);

            #endregion Business Rule - MaxAssignedZoneCountOnLink

            #region Business Rule - PasteControlStationDeviceToControlStationDeviceRule
            // Registered for both a general paste and an engraving-only paste. Each reports that
            // no equivalent model is available.
            PasteControlStationDeviceToControlStationDeviceRule.Create(typeof(PasteCommand),
                                                                        typeof(ControlStationDevice),
                                                                        I18NStringKey.EquivalentModelNotAvailable);
            PasteControlStationDeviceToControlStationDeviceRule.Create(typeof(PasteEngravingCommand),
                                                                        typeof(ControlStationDevice),
                                                                        I18NStringKey.EquivalentModelNotAvailable);
            #endregion Business Rule - PasteControlStationDeviceToControlStationDeviceRule

            #region Business Rule - MaxPicoIRWallControlsOnLink
            // Note the argument order: here the device type comes first and the command type
            // second, the reverse of the sensor assignment rules above. Each Create method defines
            // its own order.
            MaxPicoIRWallControlsOnLink.Create(typeof(ControlStationDevice),
                                               typeof(AssignSensorCommand),
                                               I18NStringKey.MaxPicoIrWallSenosrAssignedToLink);
            MaxPicoIRWallControlsOnLink.Create(typeof(ControlStationDevice),
                                               typeof(AssignWirelessSensorToDeviceCommand),
                                               I18NStringKey.MaxPicoIrWallSenosrAssignedToLink);
            #endregion Business Rule - MaxPicoIRWallControlsOnLink

            #region Business Rule - MaxDaylightSensorsOnDevice
           
            // Registered only for wired sensor assignment. The link-level daylight limit below
            // also covers the wireless command.
            MaxDaylightSensorsOnDevice.Create(typeof(AssignSensorCommand),
                                              typeof(ControlStationDevice),
                                              I18NStringKey.MaxDaylightSensorsOnDevice);
            
            #endregion Business Rule - MaxDaylightSensorsOnDevice

            #region Business Rule - MaxDaylightSensorsOnLink

            MaxDaylightSensorsOnLink.Create(typeof(AssignSensorCommand),
                                            typeof(ControlStationDevice),
                                            I18NStringKey.MaxDaylightSensorsOnLink);

            MaxDaylightSensorsOnLink.Create(typeof(AssignWirelessSensorToDeviceCommand),
                                            typeof(ControlStationDevice),
                                            I18NStringKey.MaxDaylightSensorsOnLink);
            #endregion Business Rule - MaxDaylightSensorsOnLink

            #region Business Rule - MaxOccVacSensorsCanBeAssignedOnLink

            // Wired and wireless assignment both count toward the occupancy and vacancy sensor
            // limit on a link.
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(ControlStationDevice),
                                                       typeof(AssignSensorCommand),
                                                       I18NStringKey.MaxOccVacSenorsAssignedToLink);

            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(ControlStationDevice),
                                                       typeof(AssignWirelessSensorToDeviceCommand),
                                                       I18NStringKey.MaxOccVacSenorsAssignedToLink);
            #endregion Business Rule - MaxOccVacSensorsCanBeAssignedOnLink

            #region Business Rule - IsSensorCompatibleToNonEcoDevice

            IsSensorCompatibleToNonEcoDevice.Create(typeof(ControlStationDevice),
                                                    typeof(AssignSensorCommand),
                                                    I18NStringKey.SensorNotCompatibleToNonEcoDevice);

            #endregion Business Rule - IsSensorCompatibleToNonEcoDevice

            #region Business Rule - NonEcoDeviceHasLoadsWithSameEmergencyStatus

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(ControlStationDevice),
                                                               typeof(UpdateLoadInterfaceForDeviceCommand),
                                                               I18NStringKey.NonEcoDeviceHasLoadsWithSameEmergencyStatus);
            #endregion Business Rule - NonEcoDeviceHasLoadsWithSameEmergencyStatus

            #region Business Rule - LUTELICompatibleDeviceRule
            LUTELICompatibleDeviceRule.Create(typeof(ControlStationDevice),
                                              typeof(UpdateLoadInterfaceForDeviceCommand),
                                              I18NStringKey.DeviceLUTELINotCompatible);

            LUTELICompatibleDeviceRule.Create(typeof(ControlStationDevice),
                                              typeof(UpdateBallastInterfaceForDeviceCommand),
                                              I18NStringKey.DeviceLUTELINotCompatible);

           
            #endregion Business Rule - LUTELICompatibleDeviceRule

            #region Business Rule - IsSensorCompatibleToNonEcoDevice_ForDALI

            // The same rule type is reused with a different trigger, the load interface update,
            // and a different message key.
            IsSensorCompatibleToNonEcoDevice.Create(typeof(ControlStationDevice),
                                                    typeof(UpdateLoadInterfaceForDeviceCommand),
                                                    I18NStringKey.DaliDeviceLinkLongAddressMessage);

            // Property-triggered form of the same rule. It runs when IsEmergencyController
            // changes.
            IsSensorCompatibleToNonEcoDevice.Create(typeof(ControlStationDevice),
                                                    "IsEmergencyController",
                                                    I18NStringKey.SensorNotCompatibleToNonEcoDevice);

            #endregion Business Rule - IsSensorCompatibleToNonEcoDevice_ForDALI

            #region Business Rule - SceneSaveApplicable

            // Runs when IsSceneSaveEnabled changes. Its message key refers to setting the flag on
            // an LED device.
            SceneSaveApplicableToDevice.Create(typeof(ControlStationDevice),
                                               "IsSceneSaveEnabled",
                                               I18NStringKey.SettingSceneSaveFlagIsNotSupportedForLED);

            #endregion Business Rule - SceneSaveApplicable

            #region Business Rule - ZoneCompatibleToRemoteMaestro
            ZoneCompatibleToRemoteMaestro.Create(typeof(ChangeModelInfoForDeviceCommand),
                                                 typeof(ControlStationDevice),
                                                 I18NStringKey.CommandNoLongerCompatibleWithRemoteZone);

            #endregion Business Rule - ZoneCompatibleToRemoteMaestro

            #region Business Rule - MaxAssignedSensorsOnSensorConnection

            // The same assignment command is checked by several sensor rules registered above.
            // This one reports that photo and occupancy sensors cannot share a connection.
            MaxAssignedSensorsOnSensorConnection.Create(typeof(AssignSensorCommand), typeof(ControlStationDevice), I18NStringKey.CannotSharePhotoAndOcc);

            #endregion

            #region Business Rule - StringValidationRules of Comments Field

            // Length limit taken from commentsMaxLength, which is 512.
            StringValidationRules.Create(typeof(ControlStationDevice), "Comments", I18NStringKey.CharactersRemainingMessage, commentsMaxLength);

            #endregion

            #region Business Rule - StringValidationRules of CustomButtonKitModelNumber Field

            // Length limit taken from customButtonkitMaxLength, which is 50.
            StringValidationRules.Create(typeof(ControlStationDevice), "CustomButtonKitModelNumber", I18NStringKey.CustomButtonKitCharactersRemainingMessage, customButtonkitMaxLength);

            #endregion

            #region Business Rule - StringValidationRules for CustomDeviceModelNumber Field

            // Three rules guard CustomDeviceModelNumber: a 50-character limit, a pattern that
            // needs at least one character, and a pattern that forbids leading or trailing
            // whitespace. The last pattern has two parts. The first matches values that start and
            // end with non-whitespace, and the second lets a single non-whitespace character pass.
            // So "A" and "AB C" pass, while " A" and "A " fail.
            StringValidationRules.Create(typeof(ControlStationDevice), nameof(CustomDeviceModelNumber), I18NStringKey.CustomDeviceModelNumberMaxLengthExceeded, 50u);
            StringValidationRules.Create(typeof(ControlStationDevice), nameof(CustomDeviceModelNumber), I18NStringKey.CustomDeviceNumberEmpty, @"^.+$");
            StringValidationRules.Create(typeof(ControlStationDevice), nameof(CustomDeviceModelNumber), I18NStringKey.CustomDeviceNumberLeadingTrailingWhitespaces, @"^\S.*\S$|^\S$");
            #endregion

            #region Business Rule - StringValidationRules for CustomDeviceDescription Field

            // The description gets the same non-empty and whitespace patterns as the model number,
            // but with a 100-character limit. Its whitespace failure reuses the model number's
            // message key.
            StringValidationRules.Create(typeof(ControlStationDevice), nameof(CustomDeviceDescription), I18NStringKey.CustomDeviceDescriptionMaxLengthExceeded, 100u);
            StringValidationRules.Create(typeof(ControlStationDevice), nameof(CustomDeviceDescription), I18NStringKey.CustomDeviceDescriptionEmpty, @"^.+$");
            StringValidationRules.Create(typeof(ControlStationDevice), nameof(CustomDeviceDescription), I18NStringKey.CustomDeviceNumberLeadingTrailingWhitespaces, @"^\S.*\S$|^\S$");
            #endregion

            #region Business Rule - CustomKeypadMinButtonsCount

            CustomKeypadMinButtonsCount.Create(typeof(UpdateButtonForCustomKeypadCommand),
                                               typeof(ControlStationDevice),
                                               I18NStringKey.SelectMinButtonsKeypad);
            #endregion Business Rule - CustomKeypadMinButtonsCount

            #region Business Rule - CheckForUnpoweredDevices
            // Registered with only the device type, so any trigger is decided inside the rule.
            CheckForUnpoweredDevices.Create(typeof(ControlStationDevice));
            #endregion Business Rule - CheckForUnpoweredDevices

            #region Business Rule - CannotChangeModelInfoWhenGangingNotSupported
            // Two separate checks run on model change: one for whether the new model supports
            // ganging at all, and one for whether the current gang size fits it.
            CannotChangeModelInfoWhenGangingNotSupported.Create(typeof(ChangeModelInfoForDeviceCommand),
                                                                typeof(ControlStationDevice),
                                                                I18NStringKey.ModelDoesNotSupportGanging);

            CannotChangeModelWhenGangSizeExceeds.Create(typeof(ChangeModelInfoForDeviceCommand),
                                                    typeof(ControlStationDevice),
                                                    I18NStringKey.GangSizeExceedForModelChange);

            #endregion Business Rule - CannotChangeModelInfoWhenGangingNotSupported

            #region Business Rule - PhaseControlCompatibleForPhaseSelectableDevice
            PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof(ChangeModelInfoForDeviceCommand),
                                                                  typeof(ControlStationDevice),
                                                                  I18NStringKey.PhaseControlNotCompatibleInModelChangeForPhaseSelectableDevice);
            #endregion Business Rule - PhaseControlCompatibleForPhaseSelectableDevice

            #region Business Rule - IsAutoLoadTypeCompatibleWithSelectedDevice
            IsAutoLoadTypeCompatibleWithSelectedDevice.Create(typeof(ChangeModelInfoForDeviceCommand),
                                                                   typeof(ControlStationDevice),
                                                                   I18NStringKey.AutoLoadTypeNotCompatibleInModelChangeForSelectedDevice);
            #endregion Business Rule - IsAutoLoadTypeCompatibleWithSelectedDevice

            #region Business Rule - CanAssignSensorOnKeypad
            CanAssignSensorOnKeypad.Create(typeof(AssignSensorCommand),
                                           typeof(ControlStationDevice),
                                           I18NStringKey.SRFCanAssignSensorOnKeypad);
            #endregion Business Rule - CanAssignSensorOnKeypad

            #region  Business Rule - MaxFixtureWattageRuleForFixtureWithBallastInterface
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(UpdateBallastInterfaceForDeviceCommand),
                                                                        typeof(ControlStationDevice),
                                                                        I18NStringKey.Maximum600VAOnBallastInterfaceFixtures);
            #endregion  Business Rule - MaxFixtureWattageRuleForFixtureWithBallastInterface

            #region Business Rule - StringValidationRules Button Intensity and  Status LED(Field)

            // Both intensity properties are range-checked with the bounds 0 and 100 and share one
            // message key.
            RangeValidationOfDeviceIntensityLevel.Create(typeof(ControlStationDevice), "BacklightLevel", I18NStringKey.ValidateButtonIntensityLevel, 0, 100);
            RangeValidationOfDeviceIntensityLevel.Create(typeof(ControlStationDevice), "StatusOnIntensity", I18NStringKey.ValidateButtonIntensityLevel, 0, 100);
            #endregion

            #region Business Rule - GrafikTSliderCannotBeWithoutRemoteZone

            GrafikTSliderCannotBeWithoutRemoteZone.Create();
            #endregion

            #region Business Rule - CannotAssignSensorToIncompatibleLink
            // The same rule type as the sensor assignment registration above. Here it runs on
            // model change and reports that a high-mount daylight sensor cannot go on the link.
            CannotAssignSensorToIncompatibleLink.Create(typeof(ChangeModelInfoForDeviceCommand),
                                                        typeof(ControlStationDevice),
                                                        I18NStringKey.CannotAssignHighMountDaylightSensorToLink);
            #endregion Business Rule - CannotAssignSensorToIncompatibleLink

            #region Business Rule - Master and Companion thermostats cannot be in 2 different subsystems
            MasterAndCompanionThermostatsCannotBeInDifferentSubsystem.Create();
            #endregion

            #region Business Rule - ValidateDeviceAssignmentOnPowerSupplyOutput
            // Changing SelectedControlType or IncludeFCUPowerInLinkPDUCount is validated against
            // power supply output assignment. Both changes report the same message key.
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(nameof(SelectedControlType), typeof(ControlStationDevice), I18NStringKey.P07ThermostatSelectedControlTypeCannotBeChanged);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(nameof(IncludeFCUPowerInLinkPDUCount), typeof(ControlStationDevice), I18NStringKey.P07ThermostatSelectedControlTypeCannotBeChanged);
            #endregion Business Rule - ValidateDeviceAssignmentOnPowerSupplyOutput

            #region Business Rule - VerifyActionWillDisableGPD
            VerifyActionWillDisableGPD.Create(typeof(DeleteCommand),
                typeof(ControlStationDevice),
                I18NStringKey.GPDwillBeDisabled);
            #endregion

            #region Business Rule - Occ Vac sensor can only be assigned to the sensors of same area
            // Runs on sensor assignment and reports when occupancy or vacancy sensors assigned
            // this way are not all in the same area.
            AllSensorsAssignedToOccupancyTransmitterInSameAreaRule.Create(typeof(AssignSensorCommand),
                typeof(ControlStationDevice),
                I18NStringKey.MaxOccVacSensorInSameArea);
            #endregion
        }

        /// <summary>
        /// Starts as an empty string, not null, so the length rule registered above always has a
        /// string to check.
        /// </summary>
        private string customButtonKitModelNumber = string.Empty;

        private string comments = string.Empty;

        /// <summary>
        /// Defaults to true, so a new device counts its fan-coil power in the link power count
        /// until the setting is changed. Changing it is validated by the rule registered on this
        /// property.
        /// </summary>
        private bool includeFCUPowerInLinkPDUCount = true;

        /// <summary>
        /// Holder for the optional light-sensor child. It is filled only when the model has
        /// ALDSensorInfo.
        /// </summary>
        private ALDSensorSingleChild aldSensorSingleChild;
        /// <summary>
        /// Holder for the optional fan-speed child. It is filled only when the model has
        /// FanConfigurationInfo.
        /// </summary>
        private FanSpeedConfigurationSingleChild fanSpeedConfigurationSingleChild;
        /// <summary>
        /// Static, so one list is shared by every instance.
        /// </summary>
        private static List<ObjectType> controlStationDeviceTypes;
        private DeleteDelegate deleteDelegate;
        /// <summary>
        /// Nullable, so a device without a chosen control type can be told apart from one with a
        /// chosen type.
        /// </summary>
        private PalladiomThermostatControlType? selectedControlType;
        /// <summary>
        /// Static list of control types, shared by all instances.
        /// </summary>
        private static List<PalladiomThermostatControlType> availableControlTypes;
        private EngravingStyleSingleChild engravingStyleSingleChild;
        /// <summary>
        /// Internal constant, so it is visible to other types in the same assembly.
        /// </summary>
        internal const int MaxNumberOfCompanionThermostats = 3;
        private Guid? personalizationId;
        /// <summary>
        /// Association list linking this device to presence-detection groups. It backs the
        /// IPresenceDetectionGroupIndicator role.
        /// </summary>
        private AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase> assignedPDGroupPDIndicatorAssociations;
        private AvailableOption selectedFanCoilUnitController;
        /// <summary>
        /// Helper that backs the IAreaBasedAssignableObject role declared on this class.
        /// </summary>
        private AreaBasedAssignableObject assignableObjectHelper;
    }
}
