/*
 * Kinds of event that an activity report records: button presses, schedule events, light, shade
 * and HVAC changes, failures and their clearing, user account edits, and setting changes.
 * DataContractSerializer writes each value as its member name and DataContractJsonSerializer
 * writes its number, so both the names and the values are part of the wire contract. The numbers
 * follow no single scheme: related events are spread over several runs, and some numbers in the
 * range have no member.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Runtime.Serialization;

    // This enum defined for User Activity Report

    [DataContract]
    public enum ActivityType
    {
        /// <summary>
        /// Every member carries EnumMember, but a number with no member, such as (ActivityType)100,
        /// throws under DataContractSerializer. Unknown is zero, so default(ActivityType) is
        /// Unknown.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// ButtonPress (1) and ButtonReleased (68) are far apart, so a press and its release cannot
        /// be paired by adjacent numbers.
        /// </summary>
        [EnumMember]
        ButtonPress = 1,
        [EnumMember]
        TimeClockEvent = 2,
        /// <summary>
        /// There are three occupancy members with different values: OccupancyStateChanged at 3,
        /// OccupancyStatusChanged at 67 and SensorOccupancyStatusChanged at 84, so a filter that
        /// needs all of them has to list each one.
        /// </summary>
        [EnumMember]
        OccupancyStateChanged = 3,
        [EnumMember]
        BallastConfigurationEvent = 4,
        [EnumMember]
        TargetLightLevel = 5,
        [EnumMember]
        DaylightingState = 6,
        [EnumMember]
        FadeTime = 7,
        /// <summary>
        /// The plain TargetSetPoint (8) is not part of the numbered run that starts at 17.
        /// </summary>
        [EnumMember]
        TargetSetPoint = 8,
        [EnumMember]
        DelayTimeToOff = 9,
        [EnumMember]
        SelectedScene = 10,
        [EnumMember]
        CurrentLoadShedAmount = 11,
        [EnumMember]
        ControlStationStatus = 12,
        [EnumMember]
        KeypadButtonInfo = 13,
        [EnumMember]
        Identify = 14,
        [EnumMember]
        Gain = 15,
        [EnumMember]
        SetupTempGroup = 16,
        /// <summary>
        /// TargetSetPointN has the value 16 + N for N from 1 to 16; for example, TargetSetPoint5 is
        /// 21 and TargetSetPoint16 is 32, so (ActivityType)(16 + n) gives the member for index n.
        /// </summary>
        [EnumMember]
        TargetSetPoint1 = 17,
        [EnumMember]
        TargetSetPoint2 = 18,
        [EnumMember]
        TargetSetPoint3 = 19,
        [EnumMember]
        TargetSetPoint4 = 20,
        [EnumMember]
        TargetSetPoint5 = 21,
        [EnumMember]
        TargetSetPoint6 = 22,
        [EnumMember]
        TargetSetPoint7 = 23,
        [EnumMember]
        TargetSetPoint8 = 24,
        [EnumMember]
        TargetSetPoint9 = 25,
        [EnumMember]
        TargetSetPoint10 = 26,
        [EnumMember]
        TargetSetPoint11 = 27,
        [EnumMember]
        TargetSetPoint12 = 28,
        [EnumMember]
        TargetSetPoint13 = 29,
        [EnumMember]
        TargetSetPoint14 = 30,
        [EnumMember]
        TargetSetPoint15 = 31,
        [EnumMember]
        TargetSetPoint16 = 32,
        /// <summary>
        /// TargetSetPointDualStageLightLevelN is 32 + N, so level 10 is 42; the two numbered runs
        /// are contiguous, 17–32 followed by 33–48.
        /// </summary>
        [EnumMember]
        TargetSetPointDualStageLightLevel1 = 33,
        [EnumMember]
        TargetSetPointDualStageLightLevel2 = 34,
        [EnumMember]
        TargetSetPointDualStageLightLevel3 = 35,
        [EnumMember]
        TargetSetPointDualStageLightLevel4 = 36,
        [EnumMember]
        TargetSetPointDualStageLightLevel5 = 37,
        [EnumMember]
        TargetSetPointDualStageLightLevel6 = 38,
        [EnumMember]
        TargetSetPointDualStageLightLevel7 = 39,
        [EnumMember]
        TargetSetPointDualStageLightLevel8 = 40,
        [EnumMember]
        TargetSetPointDualStageLightLevel9 = 41,
        [EnumMember]
        TargetSetPointDualStageLightLevel10 = 42,
        [EnumMember]
        TargetSetPointDualStageLightLevel11 = 43,
        [EnumMember]
        TargetSetPointDualStageLightLevel12 = 44,
        [EnumMember]
        TargetSetPointDualStageLightLevel13 = 45,
        [EnumMember]
        TargetSetPointDualStageLightLevel14 = 46,
        [EnumMember]
        TargetSetPointDualStageLightLevel15 = 47,
        [EnumMember]
        TargetSetPointDualStageLightLevel16 = 48,
        /// <summary>
        /// The power usage and load shed status members occupy 49–52. The load shed setting events
        /// SetLoadSheddingState and SetLoadShedAmount come later, at 76 and 77, and
        /// CurrentLoadShedAmount sits apart at 11.
        /// </summary>
        [EnumMember]
        SystemCurrentPowerUsage = 49,
        [EnumMember]
        SystemNoLoadShedPowerUsage = 50,
        [EnumMember]
        LoadSheddingStatus = 51,
        [EnumMember]
        PreviewPowerUsage = 52,
        [EnumMember]
        ExceptionScheduleInfo = 53,
        [EnumMember]
        OccupancyProcessingState = 54,
        [EnumMember]
        OccupiedLevel = 55,
        [EnumMember]
        UnoccupiedLevel = 56,
        [EnumMember]
        Level = 57,
        [EnumMember]
        OneTimeScheduleInfo = 58,
        [EnumMember]
        PartitionWallStatus = 59,
        [EnumMember]
        PartitionWallActionInfo = 60,
        [EnumMember]
        Feedback = 61,
        [EnumMember]
        ScalingFactor = 62,
        [EnumMember]
        RunTimeClockEvent = 63,
        /// <summary>
        /// Log on (64) and log off (65) are adjacent, while account edits form a separate run from
        /// PasscodeChanged (110) to EmailAddressChanged (121).
        /// </summary>
        [EnumMember]
        UserLoggedOn = 64,
        [EnumMember]
        UserLoggedOut = 65,
        [EnumMember]
        DeviceUploadProgress = 66,
        [EnumMember]
        OccupancyStatusChanged = 67,
        [EnumMember]
        ButtonReleased = 68,
        [EnumMember]
        ActiveSceneChanged = 69,
        [EnumMember]
        ZoneLightLevelChanged = 70,
        [EnumMember]
        DaylightingStateChanged = 71,
        /// <summary>
        /// LampFailure, BallastFailure and DeviceFailure (72–74) are single events, while the
        /// Active and Cleared members at 141–146 have different values, so a filter on one set
        /// misses the other.
        /// </summary>
        [EnumMember]
        LampFailure = 72,
        [EnumMember]
        BallastFailure = 73,
        [EnumMember]
        DeviceFailure = 74,
        [EnumMember]
        ProcessorReset = 75,
        [EnumMember]
        SetLoadSheddingState = 76,
        [EnumMember]
        SetLoadShedAmount = 77,
        [EnumMember]
        FadeUpdatedForScene = 78,
        [EnumMember]
        DelayUpdatedForScene = 79,
        [EnumMember]
        PresetAssignmentUpdatedForScene = 80,
        [EnumMember]
        BelridorFilePublished = 81,
        [EnumMember]
        FloorplanBuilderFilePublished = 82,
        [EnumMember]
        BelridorFileTransferred = 83,
        [EnumMember]
        SensorOccupancyStatusChanged = 84,
        [EnumMember]
        DeviceUpdateError = 85,
        [EnumMember]
        LinkUpdateCompleted = 86,
        [EnumMember]
        ProcessorDiagErrorCountAbnormal = 87,
        [EnumMember]
        BACnet = 88,
        /// <summary>
        /// Selected and active pairs sit next to each other: SelectedPreset at 89 with
        /// ActivePresetChanged at 90, and SelectedVariableState at 104 with
        /// ActiveVariableStateChanged at 105. The scene pair is split, with SelectedScene at 10 and
        /// ActiveSceneChanged at 69.
        /// </summary>
        [EnumMember]
        SelectedPreset = 89,
        [EnumMember]
        ActivePresetChanged = 90,
        [EnumMember]
        ShadeLevelChanged = 91,
        [EnumMember]
        AutoReplaced = 92,
        /// <summary>
        /// The DaliEmergency members form the contiguous run 93–97.
        /// </summary>
        [EnumMember]
        DaliEmergencySetupModified = 93,
        [EnumMember]
        DaliEmergencyTestStopped = 94,
        [EnumMember]
        DaliEmergencyTestStarted = 95,
        [EnumMember]
        DaliEmergencyTestFailure = 96,
        [EnumMember]
        DaliEmergencyTestResult = 97,
        [EnumMember]
        InfraRedSensorEvent = 98,

        /// <summary>
        /// No member has the value 100: StartRaiseLower is 99 and StopRaiseLower is 101, so
        /// Enum.IsDefined(typeof(ActivityType), 100) is false.
        /// </summary>
        [EnumMember]
        StartRaiseLower = 99,
        [EnumMember]
        StopRaiseLower = 101,
        [EnumMember]
        Flash = 102,
        [EnumMember]
        HyperionMode = 103,
        [EnumMember]
        SelectedVariableState = 104,
        [EnumMember]
        ActiveVariableStateChanged = 105,
        [EnumMember]
        SceneNameChanged = 106,
        [EnumMember]
        SceneIconChanged = 107,
        [EnumMember]
        PresetNameChanged = 108,
        [EnumMember]
        PresetAssignmentUpdatedForPreset = 109,
        [EnumMember]
        PasscodeChanged = 110,
        [EnumMember]
        PasswordChanged = 111,
        [EnumMember]
        FirstNameChanged = 112,
        [EnumMember]
        LastNameChanged = 113,
        [EnumMember]
        LoginIdChanged = 114,
        [EnumMember]
        ApplicationAccessAdded = 115,
        [EnumMember]
        ApplicationAccessRemoved = 116,
        [EnumMember]
        AreaAccessChanged = 117,
        [EnumMember]
        UserRoleChanged = 118,
        [EnumMember]
        UserAdded = 119,
        [EnumMember]
        UserDeleted = 120,
        [EnumMember]
        EmailAddressChanged = 121,
        [EnumMember]
        ContextNameChanged = 122,
        [EnumMember]
        ContextTypeChanged = 123,
        [EnumMember]
        SensorStatus = 124,
        [EnumMember]
        ZoneNameChanged = 125,
        [EnumMember]
        AreaNameChanged = 126,
        [EnumMember]
        DarkThresholdChanged = 127,
        [EnumMember]
        BrightnessThresholdChanged = 128,
        /// <summary>
        /// The Hyperion setting events are spread out: HyperionEnableStateChanged is at 129, the
        /// position and visor changes at 134–137, the override thresholds and delays at 159–173,
        /// and more threshold changes at 196–198.
        /// </summary>
        [EnumMember]
        HyperionEnableStateChanged = 129,
        [EnumMember]
        HyperionThresholdModeChanged = 130,
        [EnumMember]
        IPAddressReceived = 131,
        [EnumMember]
        ProjectSaved = 132,
        [EnumMember]
        RuntimeClientStatus = 133,
        [EnumMember]
        HyperionBrightOverridePositionChanged = 134,
        [EnumMember]
        HyperionDarkOverridePositionChanged = 135,
        [EnumMember]
        HyperionVisorPositionChanged = 136,
        [EnumMember]
        HyperionVisorThresholdChanged = 137,
        [EnumMember]
        SunOnFacadeChanged = 138,
        [EnumMember]
        DeviceUploadProgrammingError = 139,
        [EnumMember]
        DeviceUploadCriticalError = 140,
        /// <summary>
        /// From 141 to 158, each condition has an Active member on an odd number and its Cleared
        /// member on the next even number; for example, LowBatteryActive is 149 and
        /// LowBatteryCleared is 150, so within this run Cleared equals Active + 1.
        /// </summary>
        [EnumMember]
        LampFailureActive = 141,
        [EnumMember]
        LampFailureCleared = 142,
        [EnumMember]
        BallastFailureActive = 143,
        [EnumMember]
        BallastFailureCleared = 144,
        [EnumMember]
        DeviceFailureActive = 145,
        [EnumMember]
        DeviceFailureCleared = 146,
        [EnumMember]
        LampNearingEndOfLifeActive = 147,
        [EnumMember]
        LampNearingEndOfLifeCleared = 148,
        [EnumMember]
        LowBatteryActive = 149,
        [EnumMember]
        LowBatteryCleared = 150,
        [EnumMember]
        LoadshedStateActive = 151,
        [EnumMember]
        LoadshedStateCleared = 152,
        [EnumMember]
        LightLevelAlarmActive = 153,
        [EnumMember]
        LightLevelAlarmCleared = 154,
        [EnumMember]
        MinimumFreeDiskSpaceActive = 155,
        [EnumMember]
        MinimumFreeDiskSpaceCleared = 156,
        [EnumMember]
        QReportingStatusActive = 157,
        [EnumMember]
        QReportingStatusCleared = 158,
        [EnumMember]
        MaximumSunlightPenetrationChanged = 159,
        [EnumMember]
        WorkSurfaceHeightChanged = 160,
        [EnumMember]
        ManualOverrideTimeoutChanged = 161,
        /// <summary>
        /// Values 162, 165, 170 and 171 have no member, so the run 159–173 is not contiguous;
        /// DarkOverrideDelayChanged is 163 and VisorOverrideDelayChanged is 172.
        /// </summary>
        [EnumMember]
        DarkOverrideDelayChanged = 163,
        [EnumMember]
        DarkOverrideHysteresisChanged = 164,
        [EnumMember]
        DirectBrightOverrideHysteresisChanged = 166,
        [EnumMember]
        InDirectBrightOverrideThresholdChanged = 167,
        [EnumMember]
        InDirectBrightOverrideHysteresisChanged = 168,
        [EnumMember]
        HyperionReEnableDelayChanged = 169,
        [EnumMember]
        VisorOverrideDelayChanged = 172,
        [EnumMember]
        VisorOverrideHysteresisChanged = 173,
        [EnumMember]
        DeviceLocked = 174,
        [EnumMember]
        QuickControlActivated = 175,
        /// <summary>
        /// Time clock events are scattered: TimeClockEvent at 2, RunTimeClockEvent at 63, the
        /// tested, added and deleted events at 176–178, TimeClockEnableState at 191, and
        /// TimeClockCreated and TimeClockDeleted at 193–194.
        /// </summary>
        [EnumMember]
        TimeClockEventTested = 176,
        [EnumMember]
        TimeClockEventAdded = 177,
        [EnumMember]
        TimeClockEventDeleted = 178,
        [EnumMember]
        MaximumLightLevelChanged = 179,
        [EnumMember]
        SpaceTypeAreaAdded = 180,
        [EnumMember]
        SpaceTypeAreaRemoved = 181,
        [EnumMember]
        SequenceStarted = 182,
        [EnumMember]
        SequenceStopped = 183,
        [EnumMember]
        SequenceMoved = 184,
        [EnumMember]
        MinimumLightLevelChanged = 185,
        [EnumMember]
        SpaceTypeCreated = 186,
        /// <summary>
        /// DataContractSerializer writes this member name exactly as spelled, so any other spelling
        /// on either side fails to match it.
        /// </summary>
        [EnumMember]
        MinTimeBeweenShadeMovementsChanged = 187,
        [EnumMember]
        SequencePaused = 188,
        [EnumMember]
        SpaceTypesImported = 189,
        [EnumMember]
        SpaceTypesMerged = 190,
        [EnumMember]
        TimeClockEnableState = 191,
        [EnumMember]
        QuickControlCreated = 192,
        [EnumMember]
        TimeClockCreated = 193,
        [EnumMember]
        TimeClockDeleted = 194,
        [EnumMember]
        WorkHourDataChanged = 195,
        [EnumMember]
        VisorOverrideThresholdChanged = 196,
        [EnumMember]
        DarkOverrideThresholdChanged = 197,
        [EnumMember]
        BrightOverrideThresholdChanged = 198,
        [EnumMember]
        FutureHyperionInformation = 199,
        /// <summary>
        /// The HVAC status members run from 200 to 215 without gaps, and the QFormat members at
        /// 208–213 are separate values from similarly named members such as
        /// HVACOperatingTemperature.
        /// </summary>
        [EnumMember]
        HVACOperatingTemperature = 200,
        [EnumMember]
        HVACEcoMode = 201,
        [EnumMember]
        HVACFanMode = 202,
        [EnumMember]
        HVACOperatingMode = 203,
        [EnumMember]
        HVACSystemMode = 204,
        [EnumMember]
        HVACScheduleStatus = 205,
        /// <summary>
        /// The upper-case name is the text DataContractSerializer writes and reads, so changing its
        /// casing changes the serialized form.
        /// </summary>
        [EnumMember]
        HVACCALLSTATUS = 206,
        [EnumMember]
        HVACRelativeHumidity = 207,
        [EnumMember]
        HVACTemperatureQFormat = 208,
        [EnumMember]
        HVACCoolSetPointQFormat = 209,
        [EnumMember]
        HVACHeatSetPointQFormat = 210,
        [EnumMember]
        HVACSingleSetPointQFormat = 211,
        [EnumMember]
        HVACPositiveDriftQFormat = 212,
        [EnumMember]
        HVACNegativeDriftQFormat = 213,
        [EnumMember]
        HVACFanStatus = 214,
        [EnumMember]
        HVACFaultStatus = 215,
        /// <summary>
        /// From 216 on, the parity rule above no longer holds:
        /// ChangeoverTemperatureSensorFaultActive is 216 (even) and its Cleared member 217, while
        /// NoHVACCommunicationActive is 225 (odd), so pair members by name, not by arithmetic.
        /// </summary>
        [EnumMember]
        ChangeoverTemperatureSensorFaultActive = 216,
        [EnumMember]
        ChangeoverTemperatureSensorFaultCleared = 217,
        [EnumMember]
        CannotReachSetPointActive = 218,
        [EnumMember]
        CannotReachSetPointCleared = 219,
        /// <summary>
        /// FreezeProtectionActiveOpen (220) and FreezeProtectionActiveClose (221) end in Open and
        /// Close rather than Active and Cleared, so a match on the Cleared suffix misses them.
        /// </summary>
        [EnumMember]
        FreezeProtectionActiveOpen = 220,
        [EnumMember]
        FreezeProtectionActiveClose = 221,
        [EnumMember]
        InvalidWaterTemperatureActive = 222,
        [EnumMember]
        InvalidWaterTemperatureCleared = 223,
        /// <summary>
        /// IntegrationCommand (224) sits between the fault pairs at 222–223 and 225–226, so that
        /// stretch is not made of pairs only.
        /// </summary>
        [EnumMember]
        IntegrationCommand = 224,
        [EnumMember]
        NoHVACCommunicationActive = 225,
        [EnumMember]
        NoHVACCommunicationCleared = 226
    }
}
