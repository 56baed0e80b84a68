/*
 * Assigns a one-byte code to each kind of activity or event the system reports, from button
 * presses and time clock events to user account edits, alarm raise and clear pairs, and HVAC
 * readings. The enum is backed by byte, so every value must fit in 0x00 to 0xFF; the highest used
 * is 0xE8, which leaves 0xE9 to 0xFF free. Some codes inside the range are never assigned: 0x64,
 * 0xA2, 0xA5, 0xAA and 0xAB. A new entry's number must be checked against every existing value,
 * because the compiler accepts duplicate enum values without complaint.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum ActivityType : byte
    {
        /// <summary>
        /// Zero is also default(ActivityType), so an unset field or a zero byte read from a message
        /// comes out as Unknown.
        /// </summary>
        Unknown = 0x00,

        ButtonPress = 0x01,   // The button id is a keypad button id 25001

        TimeClockEvent = 0x02,

        OccupancyStateChanged = 0x03,

        BallastConfigurationEvent = 0x04, // This was made to replace BallastError and BallastNormal

        TargetLightLevel = 0x05,

        DaylightingState = 0x06,   // deprecated

        FadeTime = 0x07,

        TargetSetPoint = 0x08,   // deprecated

        DelayTimeToOff = 0x09,

        SelectedScene = 0x0A,   // used only by button group

        CurrentLoadShedAmount = 0x0B,

        ControlStationStatus = 0x0C,

        KeypadButtonInfo = 0x0D,

        Identify = 0x0E,

        Gain = 0x0F,

        SetupTempGroup = 0x10,

        /// <summary>
        /// TargetSetPoint1 through TargetSetPoint16 run without gaps from 0x11 to 0x20, so set
        /// point N has code 0x10 + N; for example TargetSetPoint5 is 0x15. Any code that computes
        /// one of these from N depends on nothing being inserted in this run.
        /// </summary>
        TargetSetPoint1 = 0x11,

        TargetSetPoint2 = 0x12,

        TargetSetPoint3 = 0x13,

        TargetSetPoint4 = 0x14,

        TargetSetPoint5 = 0x15,

        TargetSetPoint6 = 0x16,

        TargetSetPoint7 = 0x17,

        TargetSetPoint8 = 0x18,

        TargetSetPoint9 = 0x19,

        TargetSetPoint10 = 0x1A,

        TargetSetPoint11 = 0x1B,

        TargetSetPoint12 = 0x1C,

        TargetSetPoint13 = 0x1D,

        TargetSetPoint14 = 0x1E,

        TargetSetPoint15 = 0x1F,

        TargetSetPoint16 = 0x20,

        /// <summary>
        /// The dual stage light level codes follow the set points directly, 0x21 to 0x30, so level
        /// N has code 0x20 + N; for example level 16 is 0x30. The same names in
        /// ConfigurationPropertyNumberEnum use unrelated numbers (level 1 is 0xB050 there), so
        /// converting between the two enums needs an explicit mapping, not a cast.
        /// </summary>
        TargetSetPointDualStageLightLevel1 = 0x21,

        TargetSetPointDualStageLightLevel2 = 0x22,

        TargetSetPointDualStageLightLevel3 = 0x23,

        TargetSetPointDualStageLightLevel4 = 0x24,

        TargetSetPointDualStageLightLevel5 = 0x25,

        TargetSetPointDualStageLightLevel6 = 0x26,

        TargetSetPointDualStageLightLevel7 = 0x27,

        TargetSetPointDualStageLightLevel8 = 0x28,

        TargetSetPointDualStageLightLevel9 = 0x29,

        TargetSetPointDualStageLightLevel10 = 0x2A,

        TargetSetPointDualStageLightLevel11 = 0x2B,

        TargetSetPointDualStageLightLevel12 = 0x2C,

        TargetSetPointDualStageLightLevel13 = 0x2D,

        TargetSetPointDualStageLightLevel14 = 0x2E,

        TargetSetPointDualStageLightLevel15 = 0x2F,

        TargetSetPointDualStageLightLevel16 = 0x30,

        SystemCurrentPowerUsage = 0x31,

        SystemNoLoadShedPowerUsage = 0x32,

        LoadSheddingStatus = 0x33,

        PreviewPowerUsage = 0x34,

        ExceptionScheduleInfo = 0x35,

        OccupancyProcessingState = 0x36,

        OccupiedLevel = 0x37,

        UnoccupiedLevel = 0x38,

        Level = 0x39,

        OneTimeScheduleInfo = 0x3A,

        PartitionWallStatus = 0x3B,

        PartitionWallActionInfo = 0x3C,

        Feedback = 0x3D,

        ScalingFactor = 0x3E,

        RunTimeClockEvent = 0x3F,

        UserLoggedOn = 0x40,

        UserLoggedOut = 0x41,

        DeviceUploadProgress = 0x42,

        OccupancyStatusChanged = 0x43,

        ButtonReleased = 0x44,   // This event is added only for commissioning loop feedback.

        ActiveSceneChanged = 0x45, // used only by ContainerGroup

        ZoneLightLevelChanged = 0x46,

        DaylightingStateChanged = 0x47,

        /// <summary>
        /// Separate Active and Cleared codes for lamp, ballast and device failure appear from 0x8D
        /// onward. These three single codes are distinct values and are not aliases of those.
        /// </summary>
        LampFailure = 0x48,

        BallastFailure = 0x49,

        DeviceFailure = 0x4A,

        ProcessorReset = 0x4B,

        SetLoadSheddingState = 0x4C,

        SetLoadShedAmount = 0x4D,

        FadeUpdatedForScene = 0x4E,

        DelayUpdatedForScene = 0x4F,

        PresetAssignmentUpdatedForScene = 0x50,

        BelridorFilePublished = 0x51,

        FloorplanBuilderFilePublished = 0x52,

        BelridorFileTransferred = 0x53,

        SensorOccupancyStatusChanged = 0x54,

        DeviceUpdateError = 0x55,

        LinkUpdateCompleted = 0x56,

        ProcessorDiagErrorCountAbnormal = 0x57,

        BACnet = 0x58,

        SelectedPreset = 0x59,

        ActivePresetChanged = 0x5A,   // used only by PresetSetGroup

        ShadeLevelChanged = 0x5B,     // used only by ShadeGroup

        AutoReplaced = 0x5C,   // Used by Ballasts/Drivers

        DaliEmergencySetupModified = 0x5D,

        DaliEmergencyTestStopped = 0x5E,

        DaliEmergencyTestStarted = 0x5F,

        DaliEmergencyTestFailure = 0x60,

        DaliEmergencyTestResult = 0x61,

        InfraRedSensorEvent = 0x62,

        /// <summary>
        /// No code is assigned to 0x64, so StopRaiseLower is 0x65 rather than the next value after
        /// this one.
        /// </summary>
        StartRaiseLower = 0x63,

        StopRaiseLower = 0x65,   // Use the jump on "start raise/lower" command to jump on "stop raise/lower" command.

        Flash = 0x66,

        HyperionMode = 0x67,

        SelectedVariableState = 0x68,   // used only by button group

        ActiveVariableStateChanged = 0x69,   // used only by ContainerGroup

        SceneNameChanged = 0x6A,

        SceneIconChanged = 0x6B,

        PresetNameChanged = 0x6C,

        PresetAssignmentUpdatedForPreset = 0x6D,

        PasscodeChanged = 0x6E,

        PasswordChanged = 0x6F,

        FirstNameChanged = 0x70,

        LastNameChanged = 0x71,

        LoginIdChanged = 0x72,

        ApplicationAccessAdded = 0x73,

        ApplicationAccessRemoved = 0x74,

        AreaAccessChanged = 0x75,

        UserRoleChanged = 0x76,

        UserAdded = 0x77,

        UserDeleted = 0x78,

        EmailAddressChanged = 0x79,

        ContextNameChanged = 0x7A,

        ContextTypeChanged = 0x7B,

        SensorStatus = 0x7C,

        ZoneNameChanged = 0x7D,

        AreaNameChanged = 0x7E,

        DarkThresholdChanged = 0x7F,

        BrightnessThresholdChanged = 0x80,

        HyperionEnableStateChanged = 0x81,

        HyperionThresholdModeChanged = 0x82,

        IPAddressReceived = 0x83,

        ProjectSaved = 0x84,

        RuntimeClientStatus = 0x85,

        HyperionBrightOverridePositionChanged = 0x86,

        HyperionDarkOverridePositionChanged = 0x87,

        HyperionVisorPositionChanged = 0x88,

        HyperionVisorThresholdChanged = 0x89,

        SunOnFacadeChanged = 0x8A,

        DeviceUploadProgrammingError = 0x8B,

        DeviceUploadCriticalError = 0x8C,

        /// <summary>
        /// From here to 0x9E the codes come in Active and Cleared pairs. Active takes the odd value
        /// and Cleared the even value after it; for example LowBatteryActive is 0x95 and
        /// LowBatteryCleared is 0x96.
        /// </summary>
        LampFailureActive = 0x8D,

        LampFailureCleared = 0x8E,

        BallastFailureActive = 0x8F,

        BallastFailureCleared = 0x90,

        DeviceFailureActive = 0x91,

        DeviceFailureCleared = 0x92,

        LampNearingEndOfLifeActive = 0x93,

        LampNearingEndOfLifeCleared = 0x94,

        LowBatteryActive = 0x95,

        LowBatteryCleared = 0x96,

        LoadshedStateActive = 0x97,

        LoadshedStateCleared = 0x98,

        LightLevelAlarmActive = 0x99,

        LightLevelAlarmCleared = 0x9A,

        MinimumFreeDiskSpaceActive = 0x9B,

        MinimumFreeDiskSpaceCleared = 0x9C,

        QReportingStatusActive = 0x9D,

        QReportingStatusCleared = 0x9E,

        MaximumSunlightPenetrationChanged = 0x9F,

        WorkSurfaceHeightChanged = 0xA0,

        ManualOverrideTimeoutChanged = 0xA1,

        /// <summary>
        /// 0xA2 has no name, so this value follows ManualOverrideTimeoutChanged with a gap. 0xA5 is
        /// skipped in the same way after the next entry.
        /// </summary>
        DarkOverrideDelayChanged = 0xA3,

        DarkOverrideHysteresisChanged = 0xA4,

        DirectBrightOverrideHysteresisChanged = 0xA6,

        InDirectBrightOverrideThresholdChanged = 0xA7,

        InDirectBrightOverrideHysteresisChanged = 0xA8,

        HyperionReEnableDelayChanged = 0xA9,

        /// <summary>
        /// 0xAA and 0xAB are unassigned, so the numbering jumps from HyperionReEnableDelayChanged
        /// at 0xA9 to 0xAC here.
        /// </summary>
        VisorOverrideDelayChanged = 0xAC,

        VisorOverrideHysteresisChanged = 0xAD,

        DeviceLocked = 0xAE,

        QuickControlActivated = 0xAF,

        TimeClockEventTested = 0xB0,

        TimeClockEventAdded = 0xB1,

        TimeClockEventDeleted = 0xB2,

        MaximumLightLevelChanged = 0xB3,

        SpaceTypeAreaAdded = 0xB4,

        SpaceTypeAreaRemoved = 0xB5,

        SequenceStarted = 0xB6,

        SequenceStopped = 0xB7,

        SequenceMoved = 0xB8,

        MinimumLightLevelChanged = 0xB9,

        SpaceTypeCreated = 0xBA,

        MinTimeBeweenShadeMovementsChanged = 0xBB,

        SequencePaused = 0xBC,

        SpaceTypesImported = 0xBD,

        SpaceTypesMerged = 0xBE,

        TimeClockEnableState = 0xBF,

        QuickControlCreated = 0xC0,

        TimeClockCreated = 0xC1,

        TimeClockDeleted = 0xC2,

        WorkHourDataChanged = 0xC3,

        VisorOverrideThresholdChanged = 0xC4,

        DarkOverrideThresholdChanged = 0xC5,

        BrightOverrideThresholdChanged = 0xC6,

        FutureHyperionInformation = 0xC7,

        HVACOperatingTemperature = 0xC8,

        HVACEcoMode = 0xC9,

        HVACFanMode = 0xCA,

        HVACOperatingMode = 0xCB,

        HVACSystemMode = 0xCC,

        HVACScheduleStatus = 0xCD,

        HVACCALLSTATUS = 0xCE,

        HVACRelativeHumidity = 0xCF,

        HVACTemperatureQFormat = 0xD0,

        HVACCoolSetPointQFormat = 0xD1,

        HVACHeatSetPointQFormat = 0xD2,

        HVACSingleSetPointQFormat = 0xD3,

        HVACPositiveDriftQFormat = 0xD4,

        HVACNegativeDriftQFormat = 0xD5,

        HVACFanStatus = 0xD6,

        HVACFaultStatus = 0xD7,

        /// <summary>
        /// In this HVAC block Active takes the even value and Cleared the odd value after it (0xD8
        /// and 0xD9). That is the reverse of the block starting at 0x8D, so parity alone cannot
        /// tell Active from Cleared across the whole enum.
        /// </summary>
        ChangeoverTemperatureSensorFaultActive = 0xD8,

        ChangeoverTemperatureSensorFaultCleared = 0xD9,

        CannotReachSetPointActive = 0xDA,

        CannotReachSetPointCleared = 0xDB,

        /// <summary>
        /// Freeze protection is reported as an Open and Close pair at 0xDC and 0xDD instead of an
        /// Active and Cleared pair.
        /// </summary>
        FreezeProtectionActiveOpen = 0xDC,

        FreezeProtectionActiveClose = 0xDD,

        InvalidWaterTemperatureActive = 0xDE,

        InvalidWaterTemperatureCleared = 0xDF,

        IntegrationCommand = 0xE0,

        NoHVACCommunicationActive = 0xE1,

        NoHVACCommunicationCleared = 0xE2,

        /// <summary>
        /// RegionAreaAdded and RegionAreaRemoved are not adjacent: the two cordless wakeup codes
        /// sit between them at 0xE4 and 0xE5.
        /// </summary>
        RegionAreaAdded = 0xE3,

        CordlessWakeupPress = 0xE4,

        CordlessWakeupRelease = 0xE5,

        RegionAreaRemoved = 0xE6,

        ProcessorNotRespondingActive = 0xE7,

        /// <summary>
        /// This is the last code. A value above 0xFF will not compile, because the enum's
        /// underlying type is byte.
        /// </summary>
        ProcessorNotRespondingCleared = 0xE8,
        // members named by 007, written here; numbers not in the first commit
        UpdateDeviceFirmwareReportFailed = 0xE9,
        UpdateDeviceFirmwareReportSucceeded = 0xEA,
        SetPriorityDaylightingEnabled = 0xEB,
        GoToLightLevel = 0xEC,
        DynamicFadeTime = 0xED,
        SetActiveTargetSetPoint = 0xEE,
        DynamicDTO = 0xEF,
        SetLoadSheddingLevel = 0xF1,
        ActiveSetPointChanged = 0xF2,
        DomainMapping = 0xF3,
        ExecutePartitionWallState = 0xF4,
        DatabasePublish = 0xF5,
        RuntimeFilePublish = 0xF6,
        RuntimeFileTransferExport = 0xF7,
        ConfigureSystemSettings = 0xF8,
        HVAC_IN_TIGER_SINGLE_SETPOINT_SENT = 0xF9,
        HVAC_IN_TIGER_POSITIVE_DRIFT_SENT = 0xFA,
        HVAC_IN_TIGER_NEGATIVE_DRIFT_SENT = 0xFB,
        HVAC_IN_TIGER_FAN_SENT = 0xFC,
        HVAC_IN_TIGER_OPERATING_MODE_SENT = 0xFD,
        LoginEvent = 0xFE,
        LogoutEvent = 0xFF,
        ProcessorIPAddressAnnouncementEvent = 0xAB,
        TransferProgressActivity = 0xAA,
        FirmwareUpdateInfoEvent = 0xA5,
        FirmwareUpdateHeartbeatAckToDC = 0xA2,
    }
}
