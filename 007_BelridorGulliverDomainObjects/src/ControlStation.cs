/*
 * Models a wall control station that holds a row of ganged devices, and ties validation rules,
 * lazily loaded child lists and derived display values to it. The static constructor registers
 * each rule once for the type. A rule is keyed either to a property name or to a command type that
 * adds, moves, pastes or deletes children. Most read-only properties are worked out from the child
 * device list, often from its first device, or from that device's associated template when one is
 * present. Changing the parent refreshes child integration ids when the enclosing area changes,
 * and renaming the station renames a single contact closure output sensor.
 */
namespace Belridor.Gulliver.DomainObjects
{

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [BelridorLogging]
    public partial class ControlStation : ProjectDomainObjectBase, IFinishedGood, IConnectionOwner, IConnectableOwner, IAutoAssociatedController, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IPersonalizableItem
    {
        private CloudSyncableObjectDetails cloudSyncableObjectDetails;
        private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap;
        /// <summary>
        /// Created and fetched on first access through ChildEngravingStyles, so it stays null until
        /// something reads that property.
        /// </summary>
        private EngravingStyleList childEngravingStyles;
        /// <summary>
        /// Created and fetched on first access through ChildControlStationDevices; almost every
        /// derived property below goes through that getter and so triggers the fetch.
        /// </summary>
        private ControlStationDeviceList childControlStationDevices;
        private EngravingPositionList engravingMembers;
        /// <summary>
        /// The named constructor starts this as an empty string; DisplayName appends it in
        /// parentheses only when it has at least one character.
        /// </summary>
        private string boxNumber;
        private Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo;
        /// <summary>
        /// Cached translucent-cover flag; null means it has not been worked out yet, and the
        /// HasTranslucentCover getter fills it from the project in one case only.
        /// </summary>
        private bool? hasTranslucentCover;
        /// <summary>
        /// Station-level shade group count, taken from configuration in both constructors; the
        /// ShadeGroupCount getter returns it only when the first child device has no associated
        /// template.
        /// </summary>
        public int shadeGroupCount;
        /// <summary>
        /// Compared against the number of observable child devices in Is4GangPicoWithPedestal, so
        /// exactly four pico devices are needed for that flag.
        /// </summary>
        private const int MaxGangSizeForPicoPedestal = 4;
        private bool usePicoPedestal;
        private bool isFaceplateOrdered;
        private bool? isFaceplateOrderedForEngraving;
        private bool? isChildDevicesEngravedCompletely;
        private bool? isFaceplateEngravedCompletely;
        /// <summary>
        /// Passed to the string validation rule for CustomFaceplateModelNumber as its length limit;
        /// it is static, so every control station shares one limit.
        /// </summary>
        private static uint customFaceplateModelNumberMaxLength = 50;
        private const int OffSceneValue = 65296;
        public static int FaceplateEngravingSlotNumberAfterTopPositions = 104;
        private bool? isCustomFaceplateModelNumberUserDefined;
        private DeleteDelegate deleteDelegate;
        private Guid guid;
        private Guid? personalizationId;
        private int customSortOrder = -1;
        private bool picoAdapterKitRequired = true;
        private string customFaceplateModelNumber = string.Empty;

        /// <summary>
        /// Runs once for the type before first use and registers every rule in a fixed order. Each
        /// Create call ties a rule and its message key to a trigger: a property name or a command
        /// type. Box number examples: "A1" passes the leading/trailing check through its first
        /// alternative, "A" through the second and "" through the third, while " A" fails; an
        /// 11-character value such as "ABCDEFGHIJK" fails the 0 to 10 character pattern.
        /// </summary>
        static ControlStation()
        {
            //BusinessRule:StringValidationRules the box number may contain only letters, digits, punctuation, symbols and spaces
            StringValidationRules.Create(typeof(ControlStation), "BoxNumber", I18NStringKey.ValidationError_BoxNumberInvalidCharacters, "^[\\w\\p{P}\\s\\p{S}]*$");
            //BusinessRule:StringValidationRules the box number should not have any leading or trailing spaces
            StringValidationRules.Create(typeof(ControlStation), "BoxNumber", I18NStringKey.ValidationError_BoxNumberLeadingOrTrailingSpaces, "^\\S.*\\S$|^\\S$|^$");
            //BusinessRule:StringValidationRules the string length should be less than or equal to 10 characters
            StringValidationRules.Create(typeof(ControlStation), "BoxNumber", I18NStringKey.ValidationError_BoxNumberTooLong, "^.{0,10}$");
            //BusinessRule:StringValidationRules the custom faceplate model number length is limited
            StringValidationRules.Create(typeof(ControlStation), "CustomFaceplateModelNumber", I18NStringKey.ValidationError_CustomFaceplateModelNumberTooLong, customFaceplateModelNumberMaxLength);
            //BusinessRule:BoxNumberUniqueRule the box number should be unique
            BoxNumberUniqueRule.Create(typeof(ControlStation), "BoxNumber", I18NStringKey.ValidationError_BoxNumberNotUnique);
            //BusinessRule:ControlStationNameUniqueAtSameLevel the name should be unique at the same level
            ControlStationNameUniqueAtSameLevel.Create(typeof(ControlStation), "Name", I18NStringKey.ValidationError_ControlStationNameNotUnique);

            //BusinessRule:CannotGangNonGangableControlStationDevices Check if Gangable then allowed to gang else an error is thrown
            CannotGangNonGangableControlStationDevices.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_CantGangDesiredDevice);
            // The same gangability check is also registered for moving children, both plain and
            // before/after, so a device cannot join a station by any of those routes without
            // passing it.
            CannotGangNonGangableControlStationDevices.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_CantGangDesiredDevice);
            CannotGangNonGangableControlStationDevices.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_CantGangDesiredDevice);
            // The thermostat add command is registered only for the gangability rule in this
            // group.
            CannotGangNonGangableControlStationDevices.Create(typeof(ControlStation), typeof(AddNewPalladiomThermostatWithoutControllerCommand), I18NStringKey.ValidationError_CantGangDesiredDevice);

            //BusinessRule:AllowableValuesContainsValueRule the allowable values should contain the selected value
            AllowableValuesContainsValueRule.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_CantGangDesiredDevice);
            // Allowable-values checks reuse the ganging message key, so a failure reads as a gang
            // refusal.
            AllowableValuesContainsValueRule.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_CantGangDesiredDevice);
            AllowableValuesContainsValueRule.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_CantGangDesiredDevice);

            //BusinessRule:CannotGangDifferentFacePlateSystemDevices - checking if the FaceplateSystem for the existing gang are same as of new gang selected
            CannotGangDifferentFacePlateSystemDevices.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_CantGangDifferentFaceplateSystemDevices);
            // Faceplate system matching is checked on move and before/after move as well as add,
            // but not on paste.
            CannotGangDifferentFacePlateSystemDevices.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_CantGangDifferentFaceplateSystemDevices);
            CannotGangDifferentFacePlateSystemDevices.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_CantGangDifferentFaceplateSystemDevices);

            //BusinessRule:CannotGangDevicesWithNoCommonColors - checking vaid ColorInfo exist or not
            CannotGangDevicesWithNoCommonColors.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_CantGangDevicesWithNoCommonColors);
            // Common colour checks use the same three add and move commands as the faceplate
            // system rule above.
            CannotGangDevicesWithNoCommonColors.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_CantGangDevicesWithNoCommonColors);
            CannotGangDevicesWithNoCommonColors.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_CantGangDevicesWithNoCommonColors);

            //BusinessRule:CannotGangDevicesWithDifferentButtonKitStyles - checking if the opening type of the existing gang is same as of new gang selected
            CannotGangDevicesWithDifferentButtonKitStyles.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_CantGangDevicesWithDifferentButtonKitStyle);
            // Button kit style matching follows the same three commands; compare the
            // ButtonKitStyle getter, which decides the style of an existing station.
            CannotGangDevicesWithDifferentButtonKitStyles.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_CantGangDevicesWithDifferentButtonKitStyle);
            CannotGangDevicesWithDifferentButtonKitStyles.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_CantGangDevicesWithDifferentButtonKitStyle);

            //BusinessRule:CannotGangIncompatibleControlStationDevices
            CannotGangIncompatibleControlStationDevices.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_CantGangIncompatibleDevice);
            // Unlike the other gang checks, this incompatibility rule is also registered for
            // PasteCommand.
            CannotGangIncompatibleControlStationDevices.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_CantGangIncompatibleDevice);
            CannotGangIncompatibleControlStationDevices.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_CantGangIncompatibleDevice);
            CannotGangIncompatibleControlStationDevices.Create(typeof(ControlStation), typeof(PasteCommand), I18NStringKey.ValidationError_CantGangIncompatibleDevice);

            //BusinessRule:MaxNumControlStationPerGang - checking whether existing total gang count + new added gang exceeds max gang count for specified maxGangCount
            MaxNumControlStationPerGang.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_MaxGangCountExceeded);
            MaxNumControlStationPerGang.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_MaxGangCountExceeded);
            // Before/after moves and pastes report the multi-gang message key, while add and plain
            // move report the general max-gang key.
            MaxNumControlStationPerGang.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_AddMultiGangDevicePlus_MaxGangCountExceed);
            MaxNumControlStationPerGang.Create(typeof(ControlStation), typeof(PasteCommand), I18NStringKey.ValidationError_AddMultiGangDevicePlus_MaxGangCountExceed);

            //BusinessRule:MaxNumOfGangs total gang count should not exceed max gang count
            MaxNumOfGangsPerControlStation.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_MoreThan_12GangEngraving);
            MaxNumOfGangsPerControlStation.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_MoreThan_12GangEngraving);
            MaxNumOfGangsPerControlStation.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_MoreThan_12GangEngraving);
            // Registered on the ColorInfo property as well, so changing the colour reruns the gang
            // count check, not only adding or moving children.
            MaxNumOfGangsPerControlStation.Create(typeof(ControlStation), "ColorInfo", I18NStringKey.ValidationError_MoreThan_12GangEngraving);

            //BusinessRule:DevicePositionBasedOnNumberOfGangs is not more than the number of gangs of the Controlstation.
            DevicePositionBasedOnNumberOfGangs.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_DevicePosition);
            // Device position is checked against the station's gang count for add and both move
            // commands.
            DevicePositionBasedOnNumberOfGangs.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_DevicePosition);
            DevicePositionBasedOnNumberOfGangs.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_DevicePosition);

            //BusinessRule:AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider
            AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider.Create(typeof(MoveChildCommand), typeof(ControlStation), I18NStringKey.ValidationError_ControlStationNotMovedBetweenHMPSLinks);
            // For this rule the command type is passed first and the ControlStation type second,
            // unlike most rules above; the other rules registered with command first below follow
            // the same argument order.
            AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(ControlStation), I18NStringKey.ValidationError_ControlStationNotMovedBetweenHMPSLinks);

            //BusinessRule:PowerAndVoltageCompatibleWithSwitchLegController
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_PowerAndVoltageCompatibleWithSwitchLegController);
            // Switch-leg power and voltage compatibility is checked on add and both move commands,
            // not on paste.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_PowerAndVoltageCompatibleWithSwitchLegController);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_PowerAndVoltageCompatibleWithSwitchLegController);

            //BusinessRule:ZoneAndShadeGroupMaxNumberRangeCheckForCloning
            ZoneAndShadeGroupMaxNumberRangeCheckForCloning.Create(typeof(ControlStation), typeof(PasteCommand), I18NStringKey.ValidationError_PasteFailed_OutOfRangeZoneAssignments);

            //BusinessRule:MaxNumberOfZonesPerArea
            MaxNumberOfZonesPerArea.Create(typeof(ControlStation), typeof(PasteCommand), I18NStringKey.ValidationError_MaxCountReached);
            // The zones-per-area limit is checked on add as well as paste.
            MaxNumberOfZonesPerArea.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.ValidationError_MaxCountReached);

            //BusinessRule:MaxNumberOfQSSliderInArea
            MaxNumberOfQSSliderInArea.Create(typeof(PasteCommand), typeof(ControlStation), I18NStringKey.ValidationError_MaxCountReachedForPastingQSGToCounterpartyDevices);

            //BusinessRule:CannotGangPalladiomsWithInvalidFontAlignmentAndEngravingType
            CannotGangPalladiomsWithInvalidFontAlignmentAndEngravingType.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.ValidationError_ControlStationNotMovedInvalidEngravingLocation);
            // Palladiom engraving layout is checked only when children are moved, not when they
            // are added.
            CannotGangPalladiomsWithInvalidFontAlignmentAndEngravingType.Create(typeof(ControlStation), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.ValidationError_ControlStationNotMovedInvalidEngravingLocation);

            //BusinessRule:CanAssociateDeviceToArea
            CanAssociateDeviceToArea.Create(typeof(MoveChildCommand), typeof(ControlStation), I18NStringKey.ValidationError_CannotAddCSInsideGraphicalView);

            //BusinessRule:CannotAddNewTouchScreenKeypad
            CannotAddNewTouchScreenKeypad.Create(typeof(PasteCommand), typeof(ControlStation), I18NStringKey.ColorPickerNotSelectedAsChangesNotAppliedError);

            //BusinessRule:CanAutoAssignDeviceOnLink
            CanAutoAssignDeviceOnLink.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.DesignError_CannotAutoAssignThisKeypadType);
            // Auto-assignment on a link is checked for both adding and pasting.
            CanAutoAssignDeviceOnLink.Create(typeof(ControlStation), typeof(PasteCommand), I18NStringKey.DesignError_CannotAutoAssignThisKeypadType);

            //BusinessRule:CanAssignDevicesToExistingDeviceProcessor
            CanAssignDevicesToExistingDeviceProcessor.Create(typeof(ControlStation), typeof(AddNewControlStationChildCommand), I18NStringKey.DesignError_NotEnoughMainProcessorsAvailable);
            // Processor capacity is checked on paste and plain move as well as add, but not on
            // before/after move.
            CanAssignDevicesToExistingDeviceProcessor.Create(typeof(ControlStation), typeof(PasteCommand), I18NStringKey.DesignError_NotEnoughMainProcessorsAvailable);
            CanAssignDevicesToExistingDeviceProcessor.Create(typeof(ControlStation), typeof(MoveChildCommand), I18NStringKey.DesignError_NotEnoughMainProcessorsAvailable);

            //BusinessRule:MaxAssignedZoneCountOnLink
            MaxAssignedZoneCountOnLink.Create(typeof(ControlStation), typeof(PasteCommand), I18NStringKey.ValidationError_LesserAvailableDimmingChannels);

            //BusinessRule:ControlStationSpanningAcrossMultipleSystems
            ControlStationSpanningAcrossMultipleSystems.Create();

            //BusinessRule:MaxNumberOfHvacZonesPerAreaRule
            MaxNumberOfHvacZonesPerArea.Create(typeof(ControlStation), typeof(PasteCommand), I18NStringKey.ValidationError_PasteFailed_MaxNoOfHvacZone);

            //BusinessRule:VerifyActionWillDisableGPD
            VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof(ControlStation), I18NStringKey.ValidationError_DisablingGPD);

            //BusinessRule:CanThermostatTakeWholePowerFromPowerSupplyOutput
            CanThermostatTakeWholePowerFromPowerSupplyOutput.Create(typeof(DeleteCommand), typeof(ControlStation), I18NStringKey.ThermostatOnlyTakesOnePowerFrom_x_PowerSupplyOutput);
        }

        /// <summary>
        /// Parameterless constructor: sets the object type directly and leaves the box number
        /// unset, adds no faceplate engraving style, and does not register with the connection data
        /// manager, unlike the named constructor below.
        /// </summary>
        private ControlStation()
        {
            this.ObjectType = Infrastructure.DomainObjectFramework.ObjectType.ControlStation;
            // Seeds the station-level shade group count from configuration; ShadeGroupCount falls
            // back to this value when there is no template.
            this.shadeGroupCount = GulliverConfiguration.Instance.GetShadeGroupCount();
            // Each instance gets its own new guid at construction.
            this.guid = GuidGenerator.NewGuid();
        }

        /*
         * Business Rule: ControlStation is always created with Faceplate Engraving
         */
        private ControlStation(string name, ProjectDomainObjectBase parent) : base(Infrastructure.DomainObjectFramework.ObjectType.ControlStation, name, parent)
        {
            // Starts the box number as empty so the validation patterns and DisplayName see an
            // empty value rather than null.
            this.boxNumber = string.Empty;
            this.shadeGroupCount = GulliverConfiguration.Instance.GetShadeGroupCount();
            // Every named station starts with one faceplate engraving style;
            // FaceplateEngravingStyle finds it by its style type, so removing this call would make
            // that property return null. Accessing ChildEngravingStyles here also creates and
            // fetches the list first.
            this.ChildEngravingStyles.AddNew("Faceplate Engraving", EngravingStyleType.FaceplateEngraving, 12, EngravingFont.HelveticaDemiBold, EngravingJustifications.BottomCenter);
            // Registers the new station with the graphical device connection data manager
            // singleton.
            Singleton<GraphicalDeviceConnectionDataManager>.Instance.Register(this);
            this.guid = GuidGenerator.NewGuid();
        }

        /// <summary>
        /// Gets the ChildEngravingStyles property.
        /// </summary>
        private EngravingStyleList ChildEngravingStyles
        {
            get
            {
                // Lazy creation: the list is built and fetched only on the first get, and later
                // gets return the same instance.
                if (this.childEngravingStyles == null)
                {
                    this.childEngravingStyles = new EngravingStyleList(this, "ChildEngravingStyles");
                    this.childEngravingStyles.Fetch();
                }

                return this.childEngravingStyles;
            }
        }

        /// <summary>
        /// Gets the ChildControlStationDevices property.
        /// </summary>
        private ControlStationDeviceList ChildControlStationDevices
        {
            get
            {
                // Same lazy pattern as ChildEngravingStyles: the first access builds and fetches
                // the device list, and later calls reuse it.
                if (this.childControlStationDevices == null)
                {
                    this.childControlStationDevices = new ControlStationDeviceList(this, "ChildControlStationDevices");
                    this.childControlStationDevices.Fetch();
                }

                return this.childControlStationDevices;
            }
        }

        /// <summary>
        /// Gets the station's devices in their gang order, as a read-only view of the child list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ControlStationDevice> GetControlStationDevices()
        {
            return this.ChildControlStationDevices.GetContents();
        }

        /// <summary>
        /// Gets the station's devices as an observable view of the child list, for binding.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ControlStationDevice> ObservableControlStationDevices => this.ChildControlStationDevices.GetObservableContents();

        /// <summary>
        /// Gets the station's receptacle devices, in gang order.
        /// </summary>
        public IEnumerable<ReceptacleControlStationDevice> GetReceptacleControlStationDevices()
        {
            return this.ChildControlStationDevices.OfType<ReceptacleControlStationDevice>();
        }

        /// <summary>
        /// Gets the next unused name built from baseName. Only devices get a new name here; for any
        /// other type baseName is returned unchanged, as the enclosure does for its devices.
        /// </summary>
        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
            return objectType == ObjectType.ControlStationDevice ? this.ChildControlStationDevices.GenerateNextObjectNameInList(baseName) : baseName;
        }

        /// <summary>
        /// Gets the gang index that movingDevice takes when it is moved before or after refChild,
        /// counted among the other devices, so the count of those devices means the end.
        /// </summary>
        public int GetControStationDeviceIndex(ControlStationDevice movingDevice, ControlStationDevice refChild, bool placeAfter)
        {
            List<ControlStationDevice> otherDevices = this.ChildControlStationDevices.Where(device => device != movingDevice).ToList();
            int index = otherDevices.IndexOf(refChild);
            return placeAfter ? index + 1 : index;
        }

        /// <summary>
        /// Gets a value indicating whether this ControlStation contains a keypad device
        /// with Voice Command.
        /// </summary>
        /// <value>True if contains a keypad with Voice Command; otherwise, false.</value>
        public bool IsVoiceCommandKeypad
        {
            get
            {
                // True as soon as any child device reports voice command; an empty station gives
                // false.
                return this.ChildControlStationDevices.Any(child => child.IsVoiceCommandKeypadDevice);
            }
        }

        /// <summary>
        /// Gets the EngravingStyle property.
        /// </summary>
        public EngravingStyle EngravingStyle
        {
            get
            {
                // Reads the first observable device without checking the count, so a caller must
                // make sure the station has at least one device.
                return this.ObservableControlStationDevices[0].EngravingStyle;
            }
        }

        /// <summary>
        /// Gets the presence or absence of faceplate engraving.
        /// </summary>
        public EngravingStyle FaceplateEngravingStyle
        {
            get
            {
                // Returns the first style whose type is faceplate engraving, or null if there is
                // none.
                return this.ChildEngravingStyles.Where((item) => item.EngravingStyleType == EngravingStyleType.FaceplateEngraving).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this ControlStation is for Stairwell
        /// </summary>
        /// <value>True if the ControlStation contains stairwell device; otherwise, false.</value>
        public bool IsStairwell
        {
            get
            {
                // The count test comes first and short-circuits, so an empty station returns false
                // instead of indexing into an empty list.
                return this.ChildControlStationDevices.Count > 0 && this.ChildControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellEntryDoorControl;
            }
        }

        /// <summary>
        /// Gets or sets button kit style for the controlstation deivces.
        /// </summary>
        public OpeningType ButtonKitStyle
        {
            get
            {
                // Default when the station has no children: an empty station reports
                // MultiControlWall.
                var buttonKitStyle = OpeningType.MultiControlWall;

                if (this.ChildControlStationDevices.Count > 0)
                {
                    // The first device that is not gangable irrespective of opening type decides
                    // the style. Example: devices [X gangable-irrespective with DoubleInsert, Y
                    // not with MultiControlWall] give MultiControlWall from Y; if every device
                    // were gangable-irrespective, the first device's opening type would be used.
                    var multiButtonWall = this.ChildControlStationDevices
                        .Where(p => !p.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType())
                        .FirstOrDefault();

                    // A device that is not gangable irrespective of opening type decides the button kit style
                    if (multiButtonWall != null)
                    {
                        buttonKitStyle = multiButtonWall.ModelInfo.ControlStationDeviceInfo.OpeningType;
                    }
                    else
                    {
                        // All devices on the button kit are gangable irrespective of opening type
                        buttonKitStyle = this.ChildControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.OpeningType;
                    }
                }

                return buttonKitStyle;
            }

            set
            {
                // Applies the new insert style to every child, then raises one change
                // notification; there is no equality check, so setting the current style still
                // marks the station dirty.
                foreach (ControlStationDevice ctd in this.ChildControlStationDevices)
                {
                    ctd.ChangeInsertStyle(value);
                }

                this.RaisePropertyChangeAndMarkDirty("ButtonKitStyle");
            }
        }

        /// <summary>
        /// Gets a value indicating whether all gangable devices are available irrespective of opening type.
        /// </summary>
        public bool IsAllGangableDevicesIrrespectiveOfOpeningType
        {
            get
            {
                // Double negation: true when every child is gangable irrespective of opening type,
                // and also true for a station with no children.
                return !this.ChildControlStationDevices.Any(csd => !csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType());
            }
        }

        /// <summary>
        /// Gets the button kit styles that can be chosen for this control station:
        /// multi control wall only, or double insert and manual single insert.
        /// </summary>
        public List<OpeningType> ButtonKitStyles
        {
            get
            {
                var styles = new List<OpeningType>();

                // The choices depend on the current derived style. A MultiControlWall station is
                // offered only that style, and any other style offers DoubleInsert and
                // ManualSingleInsert, so an empty station gets the MultiControlWall list.
                if (this.ButtonKitStyle == OpeningType.MultiControlWall)
                {
                    styles.Add(OpeningType.MultiControlWall);
                }
                else
                {
                    styles.Add(OpeningType.DoubleInsert);
                    styles.Add(OpeningType.ManualSingleInsert);
                }

                return styles;
            }
        }

        /// <summary>
        /// Gets or sets the Identifier for the Control Station.
        /// </summary>
        public string BoxNumber
        {
            get
            {
                return this.boxNumber;
            }

            set
            {
                // Equal values skip SetPropertyInternal entirely, so assigning the same box number
                // raises no change.
                if (this.boxNumber != value)
                {
                    this.SetPropertyInternal("BoxNumber", value);
                }
            }
        }

        /// <summary>
        /// Gets box size.
        /// </summary>
        public uint BoxSize
        {
            get
            {
                // Box size is the sum of each child's NumberOfGangs. Example: a two-gang device
                // plus a one-gang device gives 3; an empty station gives 0.
                uint boxSize = 0;

                foreach (ControlStationDevice controlStationDevice in this.ChildControlStationDevices)
                {
                    boxSize = boxSize + controlStationDevice.NumberOfGangs;
                }

                return boxSize;
            }
        }

        /// <summary>
        /// ColorFinish property
        /// </summary>
        public ColorFinish ColorFinish
        {
            get
            {
                // Derived every time from the station through FullBelridorModelNumber; there is no
                // stored finish.
                return FullBelridorModelNumber.GetColorFinish(this);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the faceplate finish is glass.
        /// </summary>
        public bool IsGlassFaceplate
        {
            // Re-evaluates ColorFinish on each read.
            get { return ColorFinish == ColorFinish.Glass; }
        }

        ///<summary>
        /// Gets the EngravingTextColor property.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo EngravingTextColor
        {
            get
            {
                if (this.FaceplateSystemInfo != null)
                {
                    // Two steps: the faceplate system maps ColorInfo to a button colour, then maps
                    // that button colour to its engraving text colour. Returns null when there is
                    // no faceplate system info.
                    return this.FaceplateSystemInfo.GetButtonEngravingTextColor(this.FaceplateSystemInfo.GetButtonColor(this.ColorInfo));
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the text color of the faceplate engraving.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo FaceplateEngravingTextColor
        {
            get
            {
                if (FaceplateSystemInfo != null)
                {
                    // Uses the station colour and the faceplate system itself rather than the
                    // button colour; null when there is no faceplate system info.
                    return FaceplateSystemInfo.GetFaceplateEngravingTextColor(ColorInfo, FaceplateSystemInfo.FaceplateSystem);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this ControlStation has translucent cover.
        /// </summary>
        public bool HasTranslucentCover
        {
            get
            {
                // Precedence: the first child's template value wins over any cached value, so a
                // templated station ignores the field entirely.
                if (this.ChildControlStationDevices.Count > 0 && this.ChildControlStationDevices[0].AssociatedTemplate != null)
                {
                    return this.ChildControlStationDevices[0].AssociatedTemplate.GetProperty<bool>(Parameter.HasTranslucentCover);
                }

                // Fills the cache from the project only when nothing is cached and the station has
                // exactly one control station device; with zero or several devices the cache stays
                // null.
                if (!this.hasTranslucentCover.HasValue && this.GetControlStationDevices().Count == 1)
                {
                    this.hasTranslucentCover = Project.Fetch().GetHasTranslucentCover(this.FaceplateSystemInfo);
                }

                // Still unknown after the lookup, so the getter reports false without caching it;
                // a later read tries the project lookup again.
                if (!this.hasTranslucentCover.HasValue)
                {
                    return false;
                }

                return this.hasTranslucentCover.Value;
            }

            set
            {
                this.SetProperty("HasTranslucentCover", value);
            }
        }

        /// <summary>
        /// gets or sets shade group count property
        /// </summary>
        public int ShadeGroupCount
        {
            get
            {
                // Starts from the station field, then lets the first child's template override it.
                // Example: field 4 and a template value of 2 give 2; no children or no template
                // give 4.
                var shadeGroupCount = this.shadeGroupCount;

                if (this.ChildControlStationDevices.Count > 0 && this.ChildControlStationDevices[0].AssociatedTemplate != null)
                {
                    shadeGroupCount = this.ChildControlStationDevices[0].AssociatedTemplate.GetProperty<int>(Parameter.ShadeGroupCount);
                }

                return shadeGroupCount;
            }

            set
            {
                this.SetProperty("ShadeGroupCount", value);
            }
        }

        /// <summary>
        /// Update shadeGroupCount to ChildCSD device template if required
        /// </summary>
        /// <param name="childControlStationDevice"></param>
        public void UpdateShadeGroupCountToAssociatedQSGDeviceTemplate(ControlStationDevice childControlStationDevice)
        {
            // Copies the station's shade group count into a QSG device template only when the
            // station value is positive and the template's own value is zero or less. Example:
            // station 3 and template 0 set 3, while template 2 stays 2. Any other template type is
            // left alone. Exceptions are logged with the count and device id and not rethrown, so
            // callers see no failure.
            try
            {
                if (this.shadeGroupCount > 0)
                {
                    var qsgTemplate = childControlStationDevice.AssociatedTemplate as QSGDeviceTemplate;
                    if (qsgTemplate != null && qsgTemplate.DeviceTemplateParameters.GetProperty<int>(Parameter.ShadeGroupCount) <= 0)
                    {
                        this.AssignUpdatedTemplate(childControlStationDevice, Parameter.ShadeGroupCount, this.shadeGroupCount);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Failed to set ShadeGroupCount: {ShadeGroupCount} to child csd's device template : {ChildControlStationDeviceId}", this.shadeGroupCount, childControlStationDevice.Id);
            }
        }

        /// <summary>
        /// Gets display name based on the Name and BoxNumber of the Control Station.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Example: name "Kitchen" with box number "B12" gives "Kitchen (B12)"; an empty
                // box number gives just "Kitchen".
                if (this.boxNumber.Length > 0)
                {
                    return this.Name + " (" + this.boxNumber + ")";
                }
                else
                {
                    return this.Name;
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent of this object.
        /// </summary>
        public override DomainObjectBase BelridorParent
        {
            get
            {
                return base.BelridorParent;
            }

            internal set
            {
                // The old area has to be read before the base parent is replaced; reading it after
                // would always match the new area and skip the update.
                var oldArea = this.GetAncestorObject(ObjectType.Area) as Area;
                base.BelridorParent = value;
                var newArea = this.GetAncestorObject(ObjectType.Area) as Area;

                // Integration ids are refreshed only when the nearest Area ancestor actually
                // changes; moving within the same area leaves them as they are.
                if (oldArea != newArea)
                {
                    var controlStationDevices = this.GetControlStationDevices();

                    foreach (ControlStationDevice controlStationDevice in controlStationDevices)
                    {
                        controlStationDevice.UpdateIntegrationId();
                    }
                }
            }
        }

        protected override void OnNameChanged()
        {
            // A device is renamed only when it has exactly one sensor and that sensor is a contact
            // closure output; that sensor then takes the station's new name. Devices with no
            // sensors or several sensors are skipped.
            var controlStationDevices = this.GetControlStationDevices();

            foreach (ControlStationDevice controlStationDevice in controlStationDevices)
            {
                if (controlStationDevice.ObservableSensors.Count == 1 && controlStationDevice.ObservableSensors[0].ObjectType == ObjectType.ContactClosureOutput)
                {
                    controlStationDevice.ObservableSensors[0].Name = this.Name;
                }
            }
        }

        /// <inheritdoc />
        public override bool SupportsMultipleGraphicalObjects()
        {
            // True when at least one child is a receptacle control station device; an empty
            // station gives false.
            return this.ObservableControlStationDevices.Any(csd => csd is ReceptacleControlStationDevice);
        }

        /// <summary>
        /// To be used for 4 gang pico keypad with Pedestal.
        /// </summary>
        public bool Is4GangPicoWithPedestal
        {
            get
            {
                // Counts observable devices, not gangs. Example: four pico devices with
                // UsePicoPedestal set give true, while three pico devices or four non-pico devices
                // give false. The null and empty checks come first so that the first device is
                // read only when it exists.
                if (this.ObservableControlStationDevices != null && this.ObservableControlStationDevices.Count > 0
                    && this.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.IsPico
                    && this.UsePicoPedestal && this.ObservableControlStationDevices.Count == MaxGangSizeForPicoPedestal)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsArchitecturalGlassColorChanged { get; set; }
    }
}
