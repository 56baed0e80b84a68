/*
 * Defines the business-rule vocabulary: a severity flag set, the validation contract that rules
 * implement, rule categories, and the numbered error codes that rules report. Through
 * IBusinessRule a rule checks a property value against a domain object, a command against a
 * target, or the target alone, which yields a ValidationError. Error code values rise strictly
 * down the list and no two members share one, so each number maps back to exactly one name. The
 * values 24, 143 and 217 have no member.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    /// <summary>
    /// Severity flags stored in a byte. Critical and Warning are separate bits, so Critical |
    /// Warning is 3, and a filter can test (mask &amp; Critical) != 0.
    /// </summary>
    [Flags]
    public enum BusinessRuleSeverity : byte
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is true for every value; test specific bits instead.
        /// </summary>
        None = 0,
        Critical = 1,
        Warning = 2,
        /// <summary>
        /// All sets every bit of the byte, so it includes Critical and Warning (3) plus bits that
        /// no member names; All &amp; Warning yields Warning.
        /// </summary>
        All = 255
    }

    /// <summary>
    /// Contract for a business rule, with three Validate overloads that differ in what they receive
    /// and what they return.
    /// </summary>
    public interface IBusinessRule
    {
        /// <summary>
        /// Validates propertyValue in the context of target and returns only pass or fail.
        /// </summary>
        bool Validate(IDomainObject target, object propertyValue);
        /// <summary>
        /// Validates a command against the target and returns only pass or fail.
        /// </summary>
        bool Validate(ICommand command, IDomainObject target);
        /// <summary>
        /// Unlike the two bool overloads, this one returns a ValidationError, so it carries failure
        /// details back rather than just a pass or fail.
        /// </summary>
        ValidationError Validate(IDomainObject target);
    }
    /// <summary>
    /// Rule categories; Unknown is zero and is the default for an unset field.
    /// </summary>
    public enum BusinessRuleType
    {
        Unknown,
        AuditRule,
        CrossSystemConnectionValidationErrorRule,
        CrossSystemConnectionValidationWarningRule,

        // A rule that is neither an audit nor a cross-system connection rule, as
        // PostValidationBusinessRuleBase names it; added after the others so that no number moves.
        ErrorRule
    }
    /// <summary>
    /// Error codes mix implicit and explicit numbering. An implicit member is one more than the
    /// member above it, so inserting or removing a line shifts every implicit member after it, up
    /// to the next explicit value. For example, a new line above
    /// SwitchLegAssignedToCompatibleSwitchLegController would move that member from 1 to 2 and push
    /// CannotEditMultipleSwitchlegZoneTotalFixtureQuantity to 24. Appending at the end with an
    /// explicit value leaves existing numbers untouched.
    /// </summary>
    public enum BusinessRulesErrorCodeEnum
    {
        /// <summary>
        /// Zero, so this is the value of any unset or default error code.
        /// </summary>
        ValidationRuleFailedDefault,
        SwitchLegAssignedToCompatibleSwitchLegController,
        LoadTypeIsCompatibleWithEmergencyAndNightLightMode,
        NoFreeAddressOnLink,
        DeviceSerialNumberNotUniqueOnLink,
        SensorSerialNumberNotUniqueOnDevice,
        IPAddressUniqueAtSubSystemsWithSameGatewayAddress,
        ChannelNumberRangeFrom1To512,
        SWLwithDaliEmergencyUnitLoadCannotBeZoned,
        MaximumAssignedZoneOrDeviceCountExceeded,
        MaximumSwitchlegsForZoneOnLinkExceeded,
        RangeValidationRules,
        CannotGangDevicesWithDifferentButtonKitStyles,
        SwitchlegTotalWattageLessThanBMJXPJRatingRule,
        MultiSWLZonesCannotBeAssignedtoZCUIWithSWLCRule,
        FixtureLoadTypeChangeIsNotCompatible,
        FixtureAssignedToFixtureAssignmentIsNotCompatible,
        HvacHeatSetpointRangleValidationFailed,
        HvacCoolSetpointRangleValidationFailed,
        HvacHeatCoolSetpointsDeltaValidationFailed,
        HvacDuplicateEventTimesWithinSchedule,
        MaximumAssignableRFTempSensorsCountOnOneLinkExceeded,
        PowerAndVoltageIncompatibleWithSwitchLegController,
        /// <summary>
        /// Last member of the first implicit run, which covers 0 through 23.
        /// </summary>
        CannotEditMultipleSwitchlegZoneTotalFixtureQuantity,
        /// <summary>
        /// Pinned to 25, so no member holds 24. Casting 24 to this type still compiles, but
        /// Enum.IsDefined returns false and ToString prints the number.
        /// </summary>
        MaxPicoIRWallControlsOnStandaloneQSLink = 25,
        MaxOccVacSensorsCanBeAssignedOnStandAloneQSLink = 26,
        MaxNWKInterfacesOnStandAloneQSLink = 27,
        MaxDMXOnStandAloneQSLink = 28,
        MaxDaylightSensorsOnStandAloneQSLink = 29,
        MaxChannelsAllowedOnDMX = 30,
        /// <summary>
        /// Implicit again: 31 here, then 32 through 40 for the next nine members, which meet the
        /// explicit 41 with no gap and no clash.
        /// </summary>
        MaxNumOfSwitchLegsOnPowerPanelLink,
        MaxNumOfNormalEmergencyOnPowerPanelLink,
        CannotModifyFixtureInterfaceOnEcoLoop,
        CannotAssignSensorWithMultipleAssociationsOnLink,
        NonEcoDeviceHasLoadsWithSameEmergencyStatus,
        LUTELICompatibleDeviceRule,
        NormalEmergencyOnDeviceCannotBeAssignedOnPowerPanelLink,
        MaximumAssignableTelneriaEliSensorsOnDeviceExceeded,
        IsSensorCompatibleToNonEcoDevice,
        MaxOneServerPerProject,
        /// <summary>
        /// Explicit 41 equals the implicit count at this point. Adding a line among the nine above
        /// without renumbering would give MaxOneServerPerProject the value 41 as well, creating a
        /// duplicate.
        /// </summary>
        MaximumZonesPerLoopRule = 41,
        /// <summary>
        /// An implicit run of 42 through 62 over 21 members, ending at
        /// ProcessorAddressSystemRangeChecking just below the explicit 63.
        /// </summary>
        ZoneHasCompatibleSwitchLegsAssigned,
        LinkNodeIsCompatibleWithLinkRule,
        EmergencyModeIsIncompatibleWithLoadType,
        ZoneCompatibleToRemoteMaestro,
        MaxRemoteMaestrosPerZone,
        MaxNumberOfOutputsInDynamicKeypad,
        CannotAssignSensorToIncompatibleLink,
        TimeClockVerificationSettingsAssignedToCompatibleSensor,
        TimeClockVerificationSettingsAssignedToCompatibleTimeClock,
        MaxNumberOfProcessorsPerProcessorSystemRule,
        MaxNumberOfThirdPartyDevicesInProject,
        SceneSaveApplicableToDevice,
        Max1000ThirdPartyHVACZonesOnDevice,
        MaxNumControlStationPerGang,
        ZoneVoltageCompatibleToRemoteMaestro,
        CannotAssignShadeGroupToIncompatibleLink,
        RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely,
        RemoteZoneCannotBeSetForDevicesThatCannotSupportIt,
        IsFrequencyChannelingApplicableToDevice,
        IsRFChannelValidForDeviceFrequency,
        ProcessorAddressSystemRangeChecking,
        /// <summary>
        /// From here the explicit values run from 63 to 81, one per line. The same duplicate risk
        /// applies if the implicit run above grows past 62.
        /// </summary>
        MaxAssignedSensorsOnSensorConnection = 63,
        MaximunDevicesAssignedOnShadePowerLink = 64,
        NoPowerSupplyCanAssignOnShadePowerLink = 65,
        CannotAssignIncompatibleSensorsOnSameSensorConnection = 66,
        RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice = 67,
        DeviceCannotAssignOnStandAloneQSIfPartitionSensorAssignedToDevice = 68,
        Max256ZonesShadesOnH48Q96Link=69,
		TwoSlidersOnSameDeviceCannotControlOneZoneRule = 70,
		ZoneCannotBeAssignedToMasterSliderRule = 71,
		IsZoneInTheSameAreaAsSliderCSDRule = 72,
		ZoneAssignedToCompatibleRemoteZoneControlUI = 73,
        MaximumNumberOfIgnoredWords =74,
        MaximumSwitchlegsForZoneOnPowPakEcoExceeded = 75,
        MaxNumOfGangsPerControlStation=76,
        CannotGangNonGangableControlStationDevices = 77,
        CannotGangDifferentFacePlateSystemDevices = 78,
        DevicePositionBasedOnNumberOfGangs = 79,
        ValidateKeypadEcpAndRisEcpAddress = 80,
        MaximumLinksPerProcessorSystem = 81,
        /// <summary>
        /// The only implicit member in this stretch: 81 plus one gives 82, which fits between 81
        /// and the explicit 83 below.
        /// </summary>
        CannotAssignQSSliderAndGangKeypadOnDifferentLink,
        /// <summary>
        /// Explicit values run consecutively from 83 through 142, so each line's value is its
        /// offset from this line plus 83.
        /// </summary>
        LoadTypeCompatibleWithFixtureGroup=83,
        MinimumButtonsPerKeypad = 84,
        CanChangeFixtureToStairwellFamilyType=85,
        CannotGangIncompatibleControlStationDevices = 86,
        OneThirdPartyHVACZonesOnModbusDevice=87,
        HVACControllerAssignmentOverThermostat=88,
        MaxNumberOfThirdPartyDevicesCanBeAssignedOnEthernet=89,
        PowerSupplyDeviceCannotProvidePowerOnOtherLink = 90, 
        VerifyAddorMoveAllowedInNonLeafArea = 91,
        MaxNumberOfQSSlidersInAnArea = 92,
        ControlStationNameUniqueAtSameLevel=93,
        CanAssignBallastOnLink=94,
        MaxNumberOfSwitchLegOnZone=95,
        LinkCompatibilityForMovingAssignmentsRule=96,
        GraphicalLinkColorAssociationCompatibleWithLink=97,
        MaximumAllowedButtonsOnKeypadRule=98,
        SensorModeAddError=99,
        ZoneNumberRangeChecking=100,
        CannotChangeModelWhenGangSizeExceeds=101,
        CanNotAssignPhotoCellOnIncompatibleDevices=102,
        DimmingRangeShouldBeLessThanOrEqualsToLowEnd=103,
        CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink=104,
        MaxDevicesForDMXInputLink=105,
        MultipleDMXInputChannelsCannotControlOneZone=106,
        MultipleDMXDevicesCannotControlOneArea=107,
        AreaNameUniqueAtSameLevel=108,
        AddChildToArea=109,
        CannotReplaceFixtureForAssignedZonePartially=110,
        CannotAddMoreThan1500Commands=111,
        CannotAssignZonePartiallyAssignedOnSomeOtherDevice=112,
        MaxNumberOfDayLightAndOccupancySensorOnBallastLink=113,
        MaxNumOfSlidersOnProcessorLink=114,
        DPMCannotAssignOnMyRoomDRP=115,
        CannotChangeModelInfoWhenGangingNotSupported=116,
        AreaDaylightingTypeValdation=117,
        MaxNumberOfProcessorInArea=118,
       MyRoomLinkRestrictions=119,
        CanAutoAssignStandaloneQSDevices=120,
        CannotGangMyRoomAndQuantumKeypads=121,
        NameCantHaveLeadingOrTrailingSpaces=122,
        CannotMergeLinks=123,
        OutputsAndInputsForFCShouldBeInSameArea=124,
        CannotZoneNonPFCLoadsAndPFCLoads=125,
        BallastAndFixtureCountWithinRangeForPFCLoads=126,
        OnlySameZoneLoadsCanBeAssignedOnDevice=127,
        QSIOonStandaloneLinkRestrictions=128,
        PhaseControlCompatibleWithDimmer=129,
        UniqueFeedForDevice=130,
        OnlySameWiringControlTypesCanBeMergedInLoad=131,
        FixtureVoltageShouldBeSameWithinLoad=132,
        MaximumPowerLimitForEnclosure=133,
        VerifyThatAllFixtureAssignmentsResideInSameArea = 134,
        MaximumNumberOfComponentsInEnclosure=135,
        AreaOfZonesToBeAssignedNotSameAsQSG=136,
        AreaCannotHaveBothMyRoomAndNonMyRoomDevices=137,
        CanUpdateFloorPlanImage=138,
        ValidateGainValueWithinRange=139,
        ValidateOccSensorsAssignmentOnMyRoomArea=140,
        EngravingBusinessRuleException = 141,
        DaylightingRegionSensorSpanningMultipleSystems = 142,
        /// <summary>
        /// Jumps to 144 after 142, so 143 has no member and is not Enum.IsDefined. Values then run
        /// one per line to 216.
        /// </summary>
        TunableLoadNotInFixtureGroup = 144,
        FixturesWithSamePropertiesCanBeMergedInLoad=145,
        CanAddMyRoomPrimeLink=146,
        LoadAssignedToCompatibleLinkRule=147,
        CannotModifyTemplateInstanceRule=148,
        CannotReplaceParitallySelectedSwitchLegGroups=149,
        MultiplierCountNotLessThanNumberOfAssignedTemplates=150,
        CannotAddProcessorOfDifferentTypesInAProcessorSystem=151,
        CanAssignTemplateToArea=152,
        ReceptacleControllerCannotControlHigherAmperageReceptacle=153,
        CanMergeReceptacleDevices=154,
        CannotUnzoneReceptacleController=155,
        MaxNumberOfSharedScenesInArea=156,
        CanAssignNonLeafTemplateToArea=157,
        CanAddChildAreaToNonLeafTemplate=158,
        RFChannelAndSubnetShouleUniqueForRFLink=159,
        CannotUpdateFixtureControllerForLoadAlreadyConnected=160,
        CanAssignRFIToArea=161,
        HVACZoneUniqueName = 162,
        CanChangeShadeTypeForShadeInProject=163,
        CannotAssignDeviceToIncompatiblePowerSupplyDevice=164,
        CanChangeShadeCommunicationTypeToManual=165,
        MaximunNumberOfDoorSensorsOnMyRoomPrimeLink=166,
        LampPreWarningTime=167,
        LampPrewarningTimeExceedsLampLifeExpectancy=168,
        LampPrewarningTimeExceedsLampLifeExpectancyInArea=169,
        LampLifeExpectancy=170,
        MinLampLifeExpectancyExceedsLampLifeExpectancy=171,
        MinLampLifeExpectancyExceedsLampLifeExpectancyInArea=172,
        ShadeGroupVisorPosition=173,
        ShadeGroupShadowSettingsVisorPosition=174,
        ShadeGroupBrightnessSettingsVisorPosition=175,
        DarkVisorLesserThanBrightVisorPosition=176,
        DarkVisorLesserThanVisorPositionOfShadeGroup=177,
        BrightVisorGreaterThanVisorPositionOfShadeGroup=178,
        BrightVisorGreaterThanDarkVisorPosition = 179,
        DarkOverrideThreshold=180,
        HoldVisorThreshold=181,
        DirectBrightHysteresis=182,
        HoldVisorHysteresis=183,
        IndirectBrightOverrideHysteresis=184,
        MaxSunlightPenetration=185,
        WorkSurfaceHeight=186,
        ShadeMovementTime=187,
        OverrideTime=188,
        StartHyperionTime=189,
        EndHyperionTime=190,
        FadeValueCompatibleWithLoadType=191,
        LinkRuleForDaylightFixture=192,
        ShadeStyleRuleForHyperion=193,
        CanAssociateAreaToDevice=194,
        MaxNumberOfZonesPerArea=195 ,
        CanConnectMultiControlledZoneRemotely=196,
        CanAssignDeviceToPowerOutput=197,
        MaxDeviceLimitOnEnergiTriPakRFLink=198,
        MaxInbuiltTempSensorAssignedOnPLC=199,
        HVACZoneUniqueZoneNumber=200,
        HighEndLowEndWithinRange=201,
        MaxSensorAssignedOnPLC=202,
        SlabSensorAssignedOnPLC=203,
        HVACZoneAssignedToMaxPTSTAT=204,
        PartitionedAreaCannotHaveGrandChildren=205,
        EmergencyDeviceRule=206,
        CanAssignLoadToInlineDimmer=207,
        DimmingRangeAndWattageNotSupportedByDriver=208,
        ZoneNameUniqueAtSameLevel=209,
        ErrorOnPresetAssignment=210,
        MaxDaylightSensorsOnDevice=211,
        CompatibilityOfAccessoryWithDeviceAndDeviceGroup=212,
        InvalidCircuitOrderOfLoad=213,
        CircuitFixtureLengthExceeded = 214,
        LoadTypeCompatibleWithLoad = 215,
        OblaniaDeviceSerialNumberNotUnique = 216,
        /// <summary>
        /// 218 follows 216, leaving 217 without a member; values then run one per line up to 266.
        /// </summary>
        MaxNumberOfColorSwatchTemplatesInProject=218,
        DuplicateName = 219,
        MaxNumberOfNaturalShows = 220,
        CanRemoteAssignZoneOnQSG = 221,
        CannotCreateConnectionOutsideFloor = 222,
        CanAssignToPoEPort = 223,
        LinkNodeAssignmentRestrictedInSystem = 224,
        MaxSensorLinkAssociationsOnLink = 225,
        LoadNameUniqueAtSameLevel =226,
        CannotAddNewTouchScreenKeypad = 227 ,
        CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem = 228,
        CannotChangeProductTypeForIncompatibleVoltage =229,
        CanProgramAreaAndZoneOnSamePreset = 230, 
        CanAssignZoneWithLockPresetAssignmentsToDevice=231,
        RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice = 232,
        LoadTypeCompatibleWithDevice =233,
        RestrictZonableAssignmentOnZonableController=234,
        LoadIncompatibleWithEmitterController=235,
        StartTimeShouldBeLessThanEndTimeForNLOFixedTime=236,
        StartTimeShouldBeLessThanEndTimeForAstronomicTimeType=237,
        CannotDeleteLastEnabledTimeClock=238,
        CannotAutoAssignDeviceOnLink=239,
        InvalidDaylightDesignType =240,
        CannotAssignDeviceToExistingDeviceProcessor=241,
        ZoneLayerInvalidForFixtureType=242,
        EngravingTextEmptyRule=243,
        AllOccVacSensorsInAreaAreDisabled=244,
        SystemLevelLimitReached=245,
        CanAssignOrUnAssignProcessorToProcessorSystemRule=246,
        OccSensorAndDoorRequiredForPresenceDetectionProgramming=247,
        CannotDeleteAreaHavingDimmerLocalZone = 248,
        RSProgrammingCriteriaStartTimeValidation = 249,
        CannotDeleteLastNLOShow = 250,
        ZoneHasSameLumarisLoadType = 251,
        MaxNumberOfHvacZonesPerArea = 252,
        CanMergeLoadsWithCompatibleSwitchlegcontroller = 253,
        CannotMixViveAndESNOnSameTelneriaELI = 254,
        MaxNumberOfShadeGroupsPerArea = 255,
        VerifyActionWillDisableGPD = 256,
        TimePropertiesValidationForNaturalShowStep = 257,
        MaxNumberOfCompanionThermostatPerHVACZone=258,
        TapeLightLengthRange=259,
        ValidateIntegrationDeviceConnectionType = 260,
        ZoneNumberUniqueAtSameLevel = 261,
        FloorHeightRestriction = 262,
        CanThermostatTakeWholePowerFromPowerSupplyOutput = 263,
        AllSensorsAssignedToOccupancyTransmitterInSameAreaRule = 264,
        ConnectDaylightingRowToSensor = 265,
        /// <summary>
        /// Highest code, 266. The next appended code takes 267, whether implicitly or explicitly,
        /// and this line then needs a trailing comma.
        /// </summary>
        LinkRFChannelValidation = 266
    }
}
