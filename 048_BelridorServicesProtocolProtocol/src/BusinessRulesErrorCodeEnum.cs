/*
 * Enumerates the integer codes that say which design-validation rule failed, one named constant
 * per rule. Every member has an explicit number, so a code's value never depends on where its line
 * sits, and an integer received elsewhere maps back to a name with a plain cast. Values run from 0
 * to 190 and are unique. The numbers 24, 160 and 161 have no member, so casting one of them gives
 * a value that Enum.IsDefined rejects and whose ToString is just the digits.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// The underlying type is int, so default(BusinessRulesErrorCodeEnum) and any field never
    /// assigned equal ValidationRuleFailedDefault, and a zero code cannot be told apart from that
    /// default. A new rule needs a number not already used here, because two members sharing a
    /// value make Enum.ToString and Enum.GetName return only one of the names.
    /// </summary>
    public enum BusinessRulesErrorCodeEnum
    {
        /// <summary>Default code; designed by the developers.</summary>
        ValidationRuleFailedDefault = 0,

        /// <summary>A switch leg cannot be assigned to a SLC because one of those devices is incompatible with SL2.</summary>
        SwitchLegAssignedToCompatibleSwitchLegController = 1,

        /// <summary>
        /// Code 2 is fixed by the explicit assignment: renaming this member keeps the number,
        /// whereas changing the number changes which name an incoming 2 maps to.
        /// </summary>
        LoadTypeIsCompatibleWithEmergencyAndNightLightMode = 2,

        /// <summary>A device cannot be assigned to a link if there are no more addresses left.</summary>
        NoFreeAddressOnLink = 3,

        /// <summary>A device will not be assigned to a link if the serial number is not unique across the link.</summary>
        DeviceSerialNumberNotUniqueOnLink = 4,

        /// <summary>A sensor cannot be attached to a ras or hwqs if its serial number is not unique</summary>
        SensorSerialNumberNotUniqueOnDevice = 5,

        /// <summary>A processor cannot be added in IPAddress mode if the IP address is not unique, staging or production</summary>
        IPAddressUniqueAtSubSystemsWithSameGatewayAddress = 6,

        /// <summary>Channel numbers must be between 1 and 512 (inclusive).</summary>
        ChannelNumberRangeFrom1To512 = 7,

        /// <summary>SWLs with DALI Emergency control units are not zoned.</summary>
        SWLwithDaliEmergencyUnitLoadCannotBeZoned = 8,

        /// <summary>At most 10 Switch Legs may be zoned to each zone</summary>
        MaximumAssignedZoneOrDeviceCountExceeded = 9,

        /// <summary>Another zone of switch legs may not be zone to this zone. The zone to which they are currently zoned already has 10 associated zones or devices</summary>
        MaximumSwitchlegsForZoneOnLinkExceeded = 10,

        /// <summary>1 or more properties exceed their allowed range.</summary>
        RangeValidationRules = 11,

        /// <summary>An illegal attempt was made to gang devices with different button kit styles.</summary>
        CannotGangDevicesWithDifferentButtonKitStyles = 12,

        /// <summary>Not enough ballasts or not enough fixture are assigned to this switch leg.</summary>
        SwitchlegTotalWattageLessThanBMJXPJRatingRule = 13,

        /// <summary>Cannot assign multiple SWL Zones to a Switch Leg Controller</summary>
        MultiSWLZonesCannotBeAssignedtoZCUIWithSWLCRule = 14,

        /// <summary>LoadType of this Fixture is not compatible with the device.</summary>
        FixtureLoadTypeChangeIsNotCompatible = 15,

        /// <summary>Selected Fixture Assignments are not compatible with other Fixture Assignments in the Fixture Assignment.</summary>
        FixtureAssignedToFixtureAssignmentIsNotCompatible = 16,

        /// <summary>Validation rule failed when setting the HVAC zone heat setpoint.</summary>
        HvacHeatSetpointRangleValidationFailed = 17,

        /// <summary>Validation rule failed when setting the HVAC zone cool setpoint.</summary>
        HvacCoolSetpointRangleValidationFailed = 18,

        /// <summary>Validation rule failed when setting HVAC zone setpoints.</summary>
        HvacHeatCoolSetpointsDeltaValidationFailed = 19,

        /// <summary>Validation rule failed when setting HVAC schedule events.</summary>
        HvacDuplicateEventTimesWithinSchedule = 20,

        /// <summary>A maximum of 240 RF Temperature Sensors may be assigned to one processor.</summary>
        MaximumAssignableRFTempSensorsCountOnOneLinkExceeded = 21,

        /// <summary>
        /// Code 22; the next members are 23 and then 25, so no member has the value 24.
        /// </summary>
        PowerAndVoltageIncompatibleWithSwitchLegController = 22,

        /// <summary>Cannot set edit Total Fixture Quantity on multiple Switch Leg Zones.</summary>
        CannotEditMultipleSwitchlegZoneTotalFixtureQuantity = 23,

        /// <summary>More than 6 irWallcontrol cannot be assigned to a device</summary>
        MaxPicoIRWallControlsOnStandaloneQSLink = 25,

        /// <summary>More than 10 occVac is not assigned</summary>
        MaxOccVacSensorsCanBeAssignedOnStandAloneQSLink = 26,

        /// <summary>More than 1 NWKF Is not assigned</summary>
        MaxNWKInterfacesOnStandAloneQSLink = 27,

        /// <summary>More than 1 DMX is not assigned</summary>
        MaxDMXOnStandAloneQSLink = 28,

        /// <summary>More than 10 DaylightSensor is not assigned</summary>
        MaxDaylightSensorsOnStandAloneQSLink = 29,

        /// <summary>More than 96 channels are not allowed on DMX Input Link</summary>
        MaxChannelsAllowedOnDMX = 30,

        /// <summary>More thn 26 switchleg are not assigned on a PPL</summary>
        MaxNumOfSwitchLegsOnPowerPanelLink = 31,

        /// <summary>More-thaN normal and emergency is not applied on a PPL</summary>
        MaxNumOfNormalEmergencyOnPowerPanelLink = 32,

        /// <summary>Fixture Interface cannot be modified for devices on eco loop</summary>
        CannotModifyFixtureInterfaceOnEcoLoop = 33,

        /// <summary>Cannot assign A sensor with multipleAssociations to link</summary>
        CannotAssignSensorWithMultipleAssociationsOnLink = 34,

        /// <summary>Cannot assign a non-Eco device having normal and emergency on it</summary>
        NonEcoDeviceHasLoadsWithSameEmergencyStatus = 35,

        /// <summary>
        /// Code 36 lies between 35 and 37; since every value is written out, moving this line
        /// elsewhere in the list would not renumber anything.
        /// </summary>
        LUTELICompatibleDeviceRule = 36,

        /// <summary>cannot assign a device having normal and emergency loads on PPL</summary>
        NormalEmergencyOnDeviceCannotBeAssignedOnPowerPanelLink = 37,

        /// <summary>More than 11 luteli sensors cannot be assigned to device</summary>
        MaximumAssignableTelneriaEliSensorsOnDeviceExceeded = 38,

        /// <summary>cannot assign powPak eco sensors on non eco device</summary>
        IsSensorCompatibleToNonEcoDevice = 39,

        /// <summary>Cannot assign more than 1 server in a project</summary>
        MaxOneServerPerProject = 40,

        /// <summary>More than 400 zones cannot be assigned to a loop</summary>
        MaximumZonesPerLoopRule = 41,

        /// <summary>A zone containing switchlegs needs to have compatible switchlegs assigned</summary>
        ZoneHasCompatibleSwitchLegsAssigned = 42,

        /// <summary>
        /// Code 43 is one of several link-compatibility codes, with 48, 57 and 147 among the
        /// others, at scattered rather than adjacent numbers.
        /// </summary>
        LinkNodeIsCompatibleWithLinkRule = 43,

        /// <summary>Emergency Mode is incompatible with LoadType</summary>
        EmergencyModeIsIncompatibleWithLoadType = 44,

        /// <summary>
        /// Code 45 shares a subject by name with 46 and 56; the three numbers are not adjacent, so
        /// no single range check selects them together.
        /// </summary>
        ZoneCompatibleToRemoteMaestro = 45,

        /// <summary>One RemoteMaestro per Zone, one Zone per RemoteMaestro</summary>
        MaxRemoteMaestrosPerZone = 46,

        /// <summary>one keypad can not have more than 42 outputs</summary>
        MaxNumberOfOutputsInDynamicKeypad = 47,

        /// <summary>Cannot assign Sensor to Ethernet Link</summary>
        CannotAssignSensorToIncompatibleLink = 48,

        /// <summary>Cannot assign time clock verification settings to incompatible device</summary>
        TimeClockVerificationSettingsAssignedToCompatibleSensor = 49,

        /// <summary>Cannot assign time clock verification settings if no sensor is attached</summary>
        TimeClockVerificationSettingsAssignedToCompatibleTimeClock = 50,

        /// <summary>Cannot add a single processor if there exists one in the system already</summary>
        MaxNumberOfProcessorsPerProcessorSystemRule = 51,

        /// <summary>Cannot assign more than 1000 Third Party Devices to Project</summary>
        MaxNumberOfThirdPartyDevicesInProject = 52,

        /// <summary>Scene Save applicable only to H<48 Link (DefaultRF, DefaultEther, HW-H< 48Q-96-RF) and QScxs</summary>
        SceneSaveApplicableToDevice = 53,

        /// <summary>A maximum of 1000 ThirdPartyHVAC Zones allowed on a device.</summary>
        Max1000ThirdPartyHVACZonesOnDevice = 54,

        /// <summary>One Control Station can have maximum of 5 Gangs</summary>
        MaxNumControlStationPerGang = 55,

        /// <summary>Zone voltage must match Remote Maestro type and zone must be assigned to a compatible link</summary>
        ZoneVoltageCompatibleToRemoteMaestro = 56,

        /// <summary>Cannot assign shade group to incompatible RFID Loop</summary>
        CannotAssignShadeGroupToIncompatibleLink = 57,

        /// <summary>Cannot assign remote zones which are already assigned as local zones on qsg as remote zone</summary>
        RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely = 58,

        /// <summary>Keypad, CCI or Contact devices without more than 6 buttons per gang cannot support remote zone</summary>
        RemoteZoneCannotBeSetForDevicesThatCannotSupportIt = 59,

        /// <summary>Frequency channeling can only by applied to lumaCE device</summary>
        IsFrequencyChannelingApplicableToDevice = 60,

        /// <summary>Frequencies in the RFChannelRepeatMap must be contained in the RFFrequenceMap and the Frequency parameter must match one of them</summary>
        IsRFChannelValidForDeviceFrequency = 61,

        /// <summary>Processors all over the system has different address system(Ethernet/Manual). Cannot add processor of a different address system</summary>
        ProcessorAddressSystemRangeChecking = 62,

        /// <summary>There cannot be more than 4 sensors assigned to sensor connection</summary>
        MaxAssignedSensorsOnSensorConnection = 63,

        /// <summary>Maximum 15 devices can be assigned to Shade Power Link</summary>
        MaximunDevicesAssignedOnShadePowerLink = 64,

        /// <summary>Cannot Assign any power supply module on shade power link</summary>
        NoPowerSupplyCanAssignOnShadePowerLink = 65,

        /// <summary>
        /// Code 66 and code 63 both name sensor-connection limits; they are distinct values, so a
        /// handler testing for one does not match the other.
        /// </summary>
        CannotAssignIncompatibleSensorsOnSameSensorConnection = 66,

        /// <summary>Remote Zone Control should be assigned on same link as Master Device.</summary>
        RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice = 67,

        /// <summary>If device is assigned on Standalone QS then partition sensor cannot be assigned to the device.</summary>
        DeviceCannotAssignOnStandAloneQSIfPartitionSensorAssignedToDevice = 68,

        /// <summary>
        /// Code 69; the 256 in the name is text only and has no bearing on the numeric value.
        /// </summary>
        Max256ZonesShadesOnH48Q96Link = 69,

        /// <summary>
        /// Codes 70 through 73 are consecutive and all name slider or remote-zone-control
        /// assignment rules.
        /// </summary>
        TwoSlidersOnSameDeviceCannotControlOneZoneRule = 70,

        ZoneCannotBeAssignedToMasterSliderRule = 71,

        IsZoneInTheSameAreaAsSliderCSDRule = 72,

        ZoneAssignedToCompatibleRemoteZoneControlUI = 73,

        /// <summary>
        /// Code 74; every number from 25 to 159 is used by exactly one member, so there is no free
        /// slot inside that span for a new code.
        /// </summary>
        MaximumNumberOfIgnoredWords = 74,

        /// <summary>
        /// Code 75 names a switch-leg-per-zone limit, as do 10 and 95; each is its own value rather
        /// than a shared code.
        /// </summary>
        MaximumSwitchlegsForZoneOnPowPakEcoExceeded = 75,

        /// <summary>
        /// Codes 76 through 79 are consecutive ganging checks; 12, 77, 78, 86 and 121 also name
        /// ganging rules but are spread through the list.
        /// </summary>
        MaxNumOfGangsPerControlStation = 76,

        CannotGangNonGangableControlStationDevices = 77,

        CannotGangDifferentFacePlateSystemDevices = 78,

        DevicePositionBasedOnNumberOfGangs = 79,

        /// <summary>
        /// Code 80 is a single value even though its name mentions two addresses to validate.
        /// </summary>
        ValidateKeypadEcpAndRisEcpAddress = 80,

        /// <summary>Maximum 256 Links can be added to Processor System.</summary>
        MaximumLinksPerProcessorSystem = 81,

        CannotAssignQSSliderAndGangKeypadOnDifferentLink = 82,

        LoadTypeCompatibleWithFixtureGroup = 83,

        MinimumButtonsPerKeypad = 84,

        CanChangeFixtureToStairwellFamilyType = 85,

        CannotGangIncompatibleControlStationDevices = 86,

        /// <summary>
        /// Codes 87 and 88 name HVAC zone rules on Modbus; with 54 they make up the third-party
        /// HVAC zone codes, at numbers that are not adjacent.
        /// </summary>
        OneThirdPartyHVACZonesOnModbusDevice = 87,

        UniquePhantomHVACZoneUniqueIDPerMODBUSLink = 88,

        MaxNumberOfThirdPartyDevicesCanBeAssignedOnEthernet = 89,

        /// <summary>
        /// Code 90 concerns power supplies across links, as do 65 and 164; they are separate
        /// values.
        /// </summary>
        PowerSupplyDeviceCannotProvidePowerOnOtherLink = 90,

        VerifyAddorMoveAllowedInNonLeafArea = 91,

        /// <summary>Maximum 8 QS Sliders can be assigned to an area.</summary>
        MaxNumberOfQSSlidersInAnArea = 92,

        /// <summary>Control Station Name must be unique at same level.</summary>
        ControlStationNameUniqueAtSameLevel = 93,

        CanAssignBallastOnLink = 94,

        /// <summary>
        /// From here to code 113 the members sit on consecutive lines, numbered 95 to 113 in order
        /// with no gaps; each value is still explicit, so inserting a line here shifts nothing.
        /// </summary>
        MaxNumberOfSwitchLegOnZone = 95,
        LinkCompatibilityForMovingAssignmentsRule = 96,
        GraphicalLinkColorAssociationCompatibleWithLink = 97,
        MaximumAllowedButtonsOnKeypadRule = 98,
        SensorModeAddError = 99,
        ZoneNumberRangeChecking = 100,
        CannotChangeModelWhenGangSizeExceeds = 101,
        CanNotAssignPhotoCellOnIncompatibleDevices = 102,
        /// <summary>
        /// Code 103; the enum stores no dimming limits, only this number identifying the rule.
        /// </summary>
        DimmingRangeShouldBeLessThanOrEqualsToLowEnd = 103,
        CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink = 104,
        MaxDevicesForDMXInputLink = 105,
        MultipleDMXInputChannelsCannotControlOneZone = 106,
        /// <summary>
        /// Codes 105 to 107 are consecutive and all name DMX input restrictions, as do 28 and 30
        /// earlier.
        /// </summary>
        MultipleDMXDevicesCannotControlOneArea = 107,
        AreaNameUniqueAtSameLevel = 108,
        AddChildToArea = 109,
        CannotReplaceFixtureForAssignedZonePartially = 110,
        /// <summary>
        /// Code 111; the 1500 in the name is not enforced or stored anywhere in this enum.
        /// </summary>
        CannotAddMoreThan1500Commands = 111,
        CannotAssignZonePartiallyAssignedOnSomeOtherDevice = 112,
        /// <summary>
        /// Code 113 ends the packed run; 114 resumes after a blank line.
        /// </summary>
        MaxNumberOfDayLightAndOccupancySensorOnBallastLink = 113,

        /// <summary>Max 6 sliders cannot be assigned to An LSP processor.</summary>
        MaxNumOfSlidersOnProcessorLink = 114,

        ///<summary>DPM Cannot be assigned on DRP as parent area is of type MyRoom.</summary>
        DPMCannotAssignOnMyRoomDRP = 115,

        /// <summary>Device Model cannot be changed when model change not supported</summary>
        CannotChangeModelInfoWhenGangingNotSupported = 116,

        /// <summary>Daylighting type should be Automatic (Closed Loop or Open Look around) for Standard Area and Prime Area and should closed loop for a MyRoom DRP/BFRP.</summary>
        AreaDaylightingTypeValdation = 117,

        /// <summary>More than one processor is assigned to an area. Multiple processors cannot be assigned to an area.</summary>
        MaxNumberOfProcessorInArea = 118,

        /// <summary>This is not a valid link for a MyRoom Area</summary>
        MyRoomLinkRestrictions = 119,

        /// <summary>MOG and QSG devices cannot be auto assigned if other type of standalone QS device is assigned in the same area.</summary>
        CanAutoAssignStandaloneQSDevices = 120,

        /// <summary>MyRoom and QuantumKeypads cannot be Ganged together</summary>
        CannotGangMyRoomAndQuantumKeypads = 121,

        ///<summary>Name cannot have leading or trailing spaces. This may cause errors when exporting the files to config tool.</summary>
        NameCantHaveLeadingOrTrailingSpaces = 122,

        ///<summary>This step would mean merging two links which is not supported.</summary>
        CannotMergeLinks = 123,

        ///<summary>Outputs and Inputs for a feed should be in same area.</summary>
        OutputsAndInputsForFCShouldBeInSameArea = 124,

        ///<summary>Cannot zone PFC and Non PFC Loads</summary>
        CannotZoneNonPFCLoadsAndPFCLoads = 125,

        ///<summary>Ballast And Fixture count not within range for PFC Loads</summary>
        BallastAndFixtureCountWithinRangeForPFCLoads = 126,

        ///<summary>Only same zone loads can be assigned on a PFC</summary>
        OnlySameZoneLoadsCanBeAssignedOnPFC = 127,

        ///<summary>QSIO onStandalone Link Restrictions.</summary>
        QSIOonStandaloneLinkRestrictions = 128,

        ///<summary>PhaseControl Type cannot be applied on load type not supporting it</summary>
        PhaseControlCompatibleWithGrafikTELVDimmer = 129,

        ///<summary>Only one feeds can be assigned to an area</summary>
        UniqueFeedForDevice = 130,

        /// <summary>
        /// Codes 131, 132 and 145 all name conditions for merging fixtures into a load; they stay
        /// separate values, so matching every merge failure means listing all three numbers.
        /// </summary>
        OnlySameWiringControlTypesCanBeMergedInLoad = 131,

        FixtureVoltageShouldBeSameWithinLoad = 132,

        ///<summary>A Feed or an Enclosure where maximum power is either the total feed or the enclosure can at most manage e.g. 50 amps for 120V electrical system can provide 50 x 120 = 6000 Watts.</summary>
        MaximumPowerLimitForEnclosure = 133,

        ///<summary>Fixture Assignments assigned to Fixture Assignment Areas cannot have scene zones.Please be sure all fixture assignments assigned to Fixture Assignment Area resides same Area.</summary>
        VerifyThatAllFixtureAssignmentsResideInSameArea = 134,

        ///<summary>Only a total 10 components can assgined on an Enclosure</summary>
        MaximumNumberOfComponentsInEnclosure = 135,

        ///<summary>Zones being assigned to the QSG must be from the same area</summary>
        AreaOfZonesToBeAssignedNotSameAsQSG = 136,

        ///<summary>Cannot assign myroom object in a area</summary>
        AreaCannotHaveBothMyRoomAndNonMyRoomDevices = 137,

        ///<summary>You cannot upload an image for the root map record</summary>
        CanUpdateFloorPlanImage = 138,

        /// <summary>
        /// Code 139 is separate from code 11, RangeValidationRules, though both name range checks.
        /// </summary>
        ValidateGainValueWithinRange = 139,

        /// <summary>
        /// Code 140 is one of several MyRoom-named codes, 115, 119, 121, 137 and 146 among them,
        /// scattered rather than contiguous.
        /// </summary>
        ValidateOccSensorsAssignmentOnMyRoomArea = 140,

        /// <summary>Default code for Engraving.</summary>
        EngravingBusinessRuleException = 141,

        DaylightingRegionSensorSpanningMultipleSystems = 142,

        ///<summary>If a Power Meter of standard area is placed in a Myroom area then BACNet ID should be changed manually.</summary>
        PowerMeterBACNetIDNotUniqueForArea = 143,

        ///<summary>Both Associated fixtures and unassociated not included in a single group.</summary>
        TunableLoadNotInFixtureGroup = 144,

        FixturesWithSamePropertiesCanBeMergedInLoad = 145,

        CanAddMyRoomPrimeLink = 146,

        /// <summary>
        /// Code 147 differs from code 1, SwitchLegAssignedToCompatibleSwitchLegController, in
        /// naming a link rather than a controller as the target.
        /// </summary>
        SwitchLegAssignedToCompatibleLinkRule = 147,

        /// <summary>
        /// Codes 148, 150, 152, 157 and 158 all name template rules; they are interleaved with
        /// other codes, so their numbers do not form a range.
        /// </summary>
        CannotModifyTemplateInstanceRule = 148,
        CannotReplaceParitallySelectedSwitchLegGroups = 149,

        MultiplierCountNotLessThanNumberOfAssignedTemplates = 150,
        /// <summary>
        /// Code 151 is distinct from 51, 62 and 118, which also name processor limits.
        /// </summary>
        CannotAddProcessorOfDifferentTypesInAProcessorSystem = 151,

        CanAssignTemplateToArea = 152,

        /// <summary>
        /// Codes 153 to 155 are consecutive and all name receptacle rules.
        /// </summary>
        ReceptacleControllerCannotControlHigherAmperageReceptacle = 153,
        CanMergeReceptacleDevices = 154,

        CannotUnzoneReceptacleController = 155,

        MaxNumberOfSharedScenesInArea = 156,

        CanAssignNonLeafTemplateToArea = 157,

        CanAddChildAreaToNonLeafTemplate = 158,

        /// <summary>GlobalRFChanel, SubnetID should be unique for all RF links(including standard RF, CSD and Sensor Link) in the system.</summary>
        RFChannelAndSubnetShouleUniqueForRFLink = 159,

        //Begin : Campus HVAC
        HVACZoneUniqueName = 162,
        //End : Campus HVAC
        CanChangeShadeTypeForShadeInProject = 163,

        /// <summary>Child Qsn system devices cannot be power by non-Qsn system devices</summary>
        CannotAssignDeviceToIncompatiblePowerSupplyDevice = 164,

        /// <summary>shade with vivid and automation manual interface cannot be changed to manual as automation manual station is assigned.</summary>
        CanChangeShadeCommunicationTypeToManual = 165,

        /// <summary>A MyRoom Prime lInk can already have a DRP. So a door contact cannot be added on a prime link.</summary>
        MaximunNumberOfDoorSensorsOnMyRoomPrimeLink = 166,

        /// <summary>
        /// Codes 167 to 172 come in pairs for lamp timing: a check followed by an area-level
        /// variant suffixed InArea, as with 168 and 169 or 171 and 172, while 167 and 170 check the
        /// single values.
        /// </summary>
        LampPreWarningTime = 167,

        LampPrewarningTimeExceedsLampLifeExpectancy = 168,

        LampPrewarningTimeExceedsLampLifeExpectancyInArea = 169,

        LampLifeExpectancy = 170,

        MinLampLifeExpectancyExceedsLampLifeExpectancy = 171,

        MinLampLifeExpectancyExceedsLampLifeExpectancyInArea = 172,

        /// <summary>
        /// Codes 173 to 179 are the contiguous visor-position checks, so a test for a value from
        /// 173 to 179 inclusive selects exactly them.
        /// </summary>
        ShadeGroupVisorPosition = 173,

        ShadeGroupShadowSettingsVisorPosition = 174,

        ShadeGroupBrightnessSettingsVisorPosition = 175,

        /// <summary>
        /// Codes 176 and 179 name the same dark-versus-bright visor ordering from opposite sides,
        /// as two values.
        /// </summary>
        DarkVisorLesserThanBrightVisorPosition = 176,

        DarkVisorLesserThanVisorPositionOfShadeGroup = 177,

        BrightVisorGreaterThanVisorPositionOfShadeGroup = 178,

        BrightVisorGreaterThanDarkVisorPosition = 179,

        /// <summary>
        /// Codes 180 to 190 share names with several HyperionParameterType members but not their
        /// numbers: DarkOverrideThreshold is 180 here and 5 there, MaxSunlightPenetration 185
        /// against 2, WorkSurfaceHeight 186 against 3. Converting between the two enums therefore
        /// has to go by name, since a cast would give an unrelated member.
        /// </summary>
        DarkOverrideThreshold = 180,

        HoldVisorThreshold = 181,

        /// <summary>
        /// HyperionParameterType names DirectBrightOverrideHysteresis instead of
        /// DirectBrightHysteresis, so a by-name conversion of code 182 finds no match.
        /// </summary>
        DirectBrightHysteresis = 182,

        HoldVisorHysteresis = 183,

        /// <summary>
        /// IndirectBrightOverrideHysteresis is 184 here and 13 in HyperionParameterType.
        /// </summary>
        IndirectBrightOverrideHysteresis = 184,

        MaxSunlightPenetration = 185,

        WorkSurfaceHeight = 186,

        ShadeMovementTime = 187,

        /// <summary>
        /// OverrideTime has no HyperionParameterType member of the same name, so a by-name
        /// conversion finds nothing for code 188.
        /// </summary>
        OverrideTime = 188,

        /// <summary>
        /// Codes 189 and 190 name the start and end of one time window as two separate codes.
        /// </summary>
        StartHyperionTime = 189,

        /// <summary>
        /// 190 is the highest value; a new member needs a comma added after this one, and 191 is
        /// the next unused number.
        /// </summary>
        EndHyperionTime = 190
    }
}
