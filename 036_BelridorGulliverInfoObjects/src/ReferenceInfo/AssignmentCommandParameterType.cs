/*
 * Lists the parameter kinds that a store command or cycle object can carry, each pinned to an
 * explicit hexadecimal value. Most members carry an AssignmentCommandParameterInformation
 * attribute with a flag, a numeric id and a suffix string. That string is "%" for level and
 * percentage kinds, "°" for GreenOffset and empty elsewhere. Because every value is written out,
 * reordering or inserting members leaves existing numbers unchanged, but a new member must take a
 * value no other member uses. Code that reads the attribute by reflection has to allow for the
 * several members that have none.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// These are the types which apply to info within a store command as well as a cycle object.
    /// </summary>
    public enum AssignmentCommandParameterType
    {
        /// <summary>
        /// Zero is the enum's default, so a parameter field that was never set reads as Unknown.
        /// </summary>
        [AssignmentCommandParameterInformation(true, 6763, "")]
        Unknown = 0x00,

        [AssignmentCommandParameterInformation(false, 6764, "")]
        Fade = 0x01,

        [AssignmentCommandParameterInformation(false, 6765, "")]
        Delay = 0x02,

        /// <summary>
        /// Level, MaxLevel, MinLevel, ShadeLevel, TrimLevelPercentage and BlindsTilt are the
        /// members whose suffix argument is "%".
        /// </summary>
        [AssignmentCommandParameterInformation(false, 6766, "%")]
        Level = 0x03,

        [AssignmentCommandParameterInformation(true, 6767, "")]
        FlashRate = 0x04,

        [AssignmentCommandParameterInformation(false, 6768, "%")]
        MaxLevel = 0x05,

        [AssignmentCommandParameterInformation(false, 6769, "%")]
        MinLevel = 0x06,

        [AssignmentCommandParameterInformation(true, 6770, "")]
        SceneNumber = 0x07,

        [AssignmentCommandParameterInformation(false, 6771, "")]
        PulseTime = 0x08,

        [AssignmentCommandParameterInformation(true, 6772, "")]
        SwitchedLevel = 0x09,

        [AssignmentCommandParameterInformation(true, 6773, "")]
        FanSpeed = 0x0A,

        [AssignmentCommandParameterInformation(true, 6774, "")]
        MotorLimit = 0x0B,

        [AssignmentCommandParameterInformation(true, 6775, "")]
        QedPosition = 0x0C,

        [AssignmentCommandParameterInformation(true, 6776, "")]
        WallState = 0x0D,

        [AssignmentCommandParameterInformation(true, 6777, "")]
        DaylightingState = 0x0E,

        [AssignmentCommandParameterInformation(true, 6778, "")]
        TimeClockState = 0x0F,

        [AssignmentCommandParameterInformation(true, 6779, "")]
        AfterHoursState = 0x10,

        [AssignmentCommandParameterInformation(false, 6780, "%")]
        ShadeLevel = 0x11,

        [AssignmentCommandParameterInformation(true, 6781, "")]
        MaintainedClosureLevel = 0x12,
        [AssignmentCommandParameterInformation(true, 7053, "")]
        HyperionState = 0x13,

        [AssignmentCommandParameterInformation(true, 7057, "")]
        StepNumber = 0x14,
        /// <summary>
        /// PauseTime has no attribute, so a reflection lookup for
        /// AssignmentCommandParameterInformation on it returns nothing.
        /// </summary>
        PauseTime = 0x15,
        [AssignmentCommandParameterInformation(true, 9948, "")]
        LockState = 0x16,
        /// <summary>
        /// The security level kinds from here to SecuritySwitchedFlashLevel all pass false as the
        /// first argument, while SecurityOptions passes true.
        /// </summary>
        [AssignmentCommandParameterInformation(false, 9963, "")]
        SecurityLevel = 0x17,
        [AssignmentCommandParameterInformation(false, 9964, "")]
        SecuritySwitchedLevel = 0x18,
        [AssignmentCommandParameterInformation(false, 9965, "")]
        SecurityShadeLevel = 0x19,
        [AssignmentCommandParameterInformation(false, 9966, "")]
        SecurityFlashLevel = 0x1A,
        [AssignmentCommandParameterInformation(false, 9967, "")]
        SecuritySwitchedFlashLevel = 0x1B,
        [AssignmentCommandParameterInformation(true, 9696, "")]
        SecurityOptions = 0x1C,
        [AssignmentCommandParameterInformation(false, 9964, "")]
        LockedLevel = 0x1D,
        [AssignmentCommandParameterInformation(true, 12282, "")]
        HyperionMode = 0x1E,
        [AssignmentCommandParameterInformation(false, 9964, "")]
        TimeClockMode = 0x1F,
        [AssignmentCommandParameterInformation(true, 13279, "")]
        VariableState = 0x20,
        [AssignmentCommandParameterInformation(true, 11583, "")]
        DaliEmergencyTestType = 0x21,

        [AssignmentCommandParameterInformation(false, 13673, "")]
        ColorLevel = 0x22,
        [AssignmentCommandParameterInformation(false, 13754, "")]
        HeatSetPointLevel = 0x23,
        [AssignmentCommandParameterInformation(false, 13755, "")]
        CoolSetPointLevel = 0x24,
        [AssignmentCommandParameterInformation(false, 14055, "")]
        HVACSystemMode = 0x25,
        [AssignmentCommandParameterInformation(false, 14067, "%")]
        TrimLevelPercentage = 0x26,

        /// <summary>
        /// 0x027 is the same number as 0x27, that is 39; GreenOffset is the only member whose
        /// suffix is "°".
        /// </summary>
        [AssignmentCommandParameterInformation(false, 14226, "°")]
        GreenOffset = 0x027,

        [AssignmentCommandParameterInformation(true, 15571, "")]
        FanExhaust = 0x28,
        [AssignmentCommandParameterInformation(false, 15627, "%")]
        BlindsTilt = 0x29,
        [AssignmentCommandParameterInformation(false, 15720, "")]
        SecurityBlindLevel = 0x2A,
        [AssignmentCommandParameterInformation(false, 26587, "")]
        VenetianBlindAffectedProperties = 0x2B,
        [AssignmentCommandParameterInformation(false, 17597, "")]
        HvacScheduleState = 0x2C,
        [AssignmentCommandParameterInformation(false, 17598, "")]
        AdjustSetPoints = 0x2D,
        [AssignmentCommandParameterInformation(true, 17596, "")]
        IntegrationCommand = 0x2E,
        [AssignmentCommandParameterInformation(true, 18969, "")]
        HvacOperatingMode = 0x2F,
        [AssignmentCommandParameterInformation(true, 18970, "")]
        HvacFanSpeed = 0x30,
        [AssignmentCommandParameterInformation(true, 21290, "")]
        LevelOptions = 0x31,
        /// <summary>
        /// The values 0x33 and 0x34 belong to no member, so the sequence jumps from 0x32 to 0x35.
        /// </summary>
        [AssignmentCommandParameterInformation(true, 22887, "")]
        CsdIdForSlider = 0x32,
        /// <summary>
        /// From AdjustTarget through NaturalLightOptimizerID no member carries the attribute, so
        /// any per-member lookup must handle its absence.
        /// </summary>
        AdjustTarget = 0x35,
        TargetSetPoint = 0x36,
        NegativeDeltaValue = 0x37,
        PositiveDeltaValue = 0x38,
        AdjustDeltaValues = 0x39,
        ComponentNumberRange = 0x3A,
        IntensityType = 0x3B,
        IntensityValue = 0x3C,
        TemperatureSensor = 0x3D,
        /// <summary>
        /// Vibrancy takes 0x3F, and 0x3E is left without a member.
        /// </summary>
        Vibrancy = 0x3F,
        CIE1931X = 0x40,
        CIE1931Y = 0x41,
        ColorSwatchTemplateID = 0x42,
        AutoVibrancy = 0x43,
        NaturalShowObjectId = 0x44,
        WarmDimCurveId = 0x45,
        NaturalShowCurveGuideObjectID = 0x46,
        CCT = 0x47,
        LocalLevelType = 0x48,
        KaleidoDisplayID = 0x49,
        NaturalLightOptimizerEnabledState = 0x4A,
        NaturalLightOptimizerID = 0x4B,
        /// <summary>
        /// Attributes resume here for the room-state members through MakeUpRoomState.
        /// </summary>
        [AssignmentCommandParameterInformation(true, 36505, "")]
        RentedSpaceState = 0x4C,
        [AssignmentCommandParameterInformation(true, 36551, "")]
        AutomationEnabled = 0x4D,
        [AssignmentCommandParameterInformation(true, 36553, "")]
        InitialEntryPending = 0x4E,
        [AssignmentCommandParameterInformation(true, 36298, "")]
        TurnDownSceneActivationPending = 0x4F,
        [AssignmentCommandParameterInformation(true, 36552, "")]
        DoNotDisturbState = 0x50,
        [AssignmentCommandParameterInformation(true, 36556, "")]
        MakeUpRoomState = 0x51,
        /// <summary>
        /// The occupancy members that close the list again have no attribute and run contiguously
        /// from 0x52 to 0x5A.
        /// </summary>
        OccupiedLevel = 0x52,
        OccupiedFade = 0x53,
        UnoccupiedLevel = 0x54,
        UnoccupiedFade = 0x55,
        OccupancyMode = 0x56,
        OccupancySensitivity = 0x57,
        OccupancyTimeout = 0x58,
        OccupancyParametersBitmap = 0x59,
        /// <summary>
        /// The trailing comma lets a new member be appended without editing this line; its value
        /// must be above 0x5A or one of the unused gaps.
        /// </summary>
        OccupancyProcessingState = 0x5A,

        // The members that the catalogue (036) names.
        ColorMode = 91,
        // members named by 007, written here; numbers not in the first commit
        ViewNumber = 0x5C,
        ViewChange = 0x5D,
        FanSpeedType = 0x5E,
        IndividualRampRate = 0x5F,
        OnLevel = 0x60,
        RaiseLevel = 0x61,
        LowerLevel = 0x62,
        StpBiasLevel = 0x63,
        PresetAssignBlockIndividualFadeTime = 0x64,
        RecallPresetFadeTime = 0x65,
        RecallPresetDelayTime = 0x66,
        RecallSceneDelayTime = 0x67,
        LutronivPresetTransTime = 0x68,
        IndividualBlindLevel = 0x69,
        PresetBlindLevel = 0x6A,
        TiltLevel = 0x6B,
        RecallTiltLevel = 0x6C,
        SecurityBypassMaximumFlash = 0x6D,
        SecurityBypassMinimumFlash = 0x6E,
        GroupKeypadRestoreMode = 0x6F,
        TriggerMode = 0x70,
        DecoderOperation = 0x71,
        CeilingFanDirection = 0x72,
        ButtonLEDRate = 0x73,
        LEDTimeoutTime = 0x74,
        LEDMode = 0x75,
        ToggleMode = 0x76,
        AuxContactMode = 0x77,
        AuxContactCount = 0x78,
        Channel = 0x79,
        MultiSceneAssignBlockRaiseLowerMode = 0x7A,
        TimeClockType = 0x7B,
        RelayType = 0x7C,
        SetLEDState = 0x7D,
        LEDColor = 0x7E,
        LEDFlashRate = 0x7F,
        SecurityReventLED = 0x80,
        SecurityLockState = 0x81,
        MaximumFlashLevel = 0x82,
        FadeRate = 0x83,
        RentableSpaceName = 0x84,
        RentableSpacePresetLevel1 = 0x85,
        RentableSpacePresetLevel2 = 0x86,
        RentableSpacePresetLevel3 = 0x87,
        RentableSpacePresetLevel4 = 0x88,
        RentableSpaceFixtureEnable = 0x89,
        Flash = 0x8A,
        HVACTargetSetPoint = 0x8B,
        HVACHighSpareDrift = 0x8C,
        HVACLowSpareDrift = 0x8D,
        HVACHeatSetPoint = 0x8E,
        HVACCoolSetPoint = 0x8F,
        Scene = 0x90,
        SequenceStep = 0x91,
        ColorSwatch = 0x92,
        NaturalShow = 0x93,
        ColorSwatchCIE1931X = 0x94,
        ColorSwatchCIE1931Y = 0x95,
        ColorSwatchVibrancy = 0x96,
        AutoVibrancyMode = 0x97,
        ColorZoneTuningMode = 0x98,
        WarmDimMode = 0x99,
        HVACSingleSetPoint = 0x9A,
        PresetNumber = 0x9B,
        FadeTime = 0x9C,
        FadeTicks = 0x9D,
        FadeTimePreset = 0x9E,
        SceneFadeTime = 0x9F,
        HomeSceneUnaffectedLevel = 0xA0,
        RGBHue = 0xA1,
        RGBSaturation = 0xA2,
        SelectedColorSwatch = 0xA3,
        Duration = 0xA4,
        TargetValue = 0xA5,
        IsDragModeOn = 0xA6,
        HeatSetPoint = 0xA7,
        CoolingSetPoint = 0xA8,
        SetPointMode = 0xA9,
        SetPointDelay = 0xAA,
        Deadband = 0xAB,
        SecuritySetPoint = 0xAC,
        Sweep = 0xAD,
        UnaffectedLevel = 0xAE,
        OrigPreset = 0xAF,
        FadeTimeInSeconds = 0xB0,
        GoToLevel2 = 0xB1,
        KeypadLedNudgeTime = 0xB2,
        FadeTimeInSeconds2 = 0xB3,
        GoToLevel = 0xB4,
        Invalid = 0xB5,
        Temperature = 0xB6,
        ColorTempPresetLevel = 0xB7,
        OverrideState = 0xB8,
        DeadZoneOverride = 0xB9,
        DeadZone = 0xBA,
        TemperatureOffset = 0xBB,
        HCCoolSetPoint = 0xBC,
        HCHeatSetPoint = 0xBD,
        HVAC_HV_MIN_HEAT_SETPOINT = 0xBE,
        HVAC_HV_MIN_COOL_SETPOINT = 0xBF,
        ColorXValue = 0xC0,
        ColorYValue = 0xC1,
        ColorCCT = 0xC2,
        ColorWarmDimCurveID = 0xC3,
        ColorSwatchID = 0xC4,
        ColorVibrancy = 0xC5,
        ColorAutoVibrancyFlag = 0xC6,
        Setpoint1Actual = 0xC7,
        Setpoint2Actual = 0xC8,
        ShadeCommand = 0xC9,
        WallPhotoSensorCommand = 0xCA,
        TimeClockEnableDisableCommand = 0xCB,
        CurrentCctLevel = 0xCC,
        CurrentColorLevel = 0xCD,
        HvacCommand = 0xCE,
        Level0 = 0xCF,
        PresetID = 0xD0,
        AssociatedObjectWithPresetAssignment = 0xD1,
        EmitterChannelLevel = 0xD2,
        SwitchedLevelPresetId = 0xD3,
        PresetEntity = 0xD4,
        PresetSwatch = 0xD5,
        PT_WhenToStart = 0xD6,
        PT_FadeTime = 0xD7,
        PT_Intensity = 0xD8,
        PT_FanSpeed = 0xD9,
        PT_Sensitivity = 0xDA,
        PT_NaturalLightOptimizerEnabledState = 0xDB,
        PT_DelayTime = 0xDC,
        PT_TiltForGotoCommands = 0xDD,
        PT_SwitchLevel = 0xDE,
        PT_MixSyncTime = 0xDF,
        DelayTimeInSecondsX100 = 0xE0,
        LiftNormalizedX100 = 0xE1,
        TiltNormalizedX100 = 0xE2,
        IsNaturalLightOptimizerEnabled = 0xE3,
        FanSpeedSettings = 0xE4,
        NoParameter = 0xE5,
        DimCurveId = 0xE6,
        FadeTimeInSecondsX100 = 0xE7,
        IntensityNormalizedX100 = 0xE8,
        Lift = 0xE9,
        Tilt = 0xEA,
        Number = 0xEB,
        Button = 0xEC,
        Color = 0xED,
        CustomColor = 0xEE,
        Room = 0xEF,
        FadeValue = 0xF0,
        GreenTrimValue = 0xF1,
        DelayValue = 0xF2,
        Intensity = 0xF3,
        LEDChannelProfileId = 0xF4,
        TargetCCT = 0xF5,
        MoveShadeIntensity = 0xF6,
        LevelValue = 0xF7,
        TiltLevelValue = 0xF8,
        SecurityLevelValue = 0xF9,
        OpenCloseType = 0xFA,
        ItwSupport = 0xFB,
        GreenForcedEnergySavings = 0xFC,
        TargetCooling = 0xFD,
        HoldType = 0xFE,
        Objstate = 0xFF,
        DMXOutputLevel = 0x100,
        DelayParameter = 0x101,
        AffectedProperties = 0x102,
        AfterStateValue = 0x103,
        FadeParameter = 0x104,
        LevelParameter = 0x105,
        SwitchedLevelParameter = 0x106,
        SecurityLevelForSwitched = 0x107,
        SecurityOptionsParameter = 0x108,
        HyperionStateParameter = 0x109,
        Options = 0x10A,
        SecurityLevelParameter = 0x10B,
        ShadeLevelParameter = 0x10C,
        SecurityLevelForQSShade = 0x10D,
        TimeclockStateControlType = 0x10E,
        ModeValueForAssignments = 0x10F,
        HyperionModeParameter = 0x110,
        DELAY_TIME = 0x111,
        DEVICE_SPEED_LOW = 0x112,
        DEVICE_EXHAUSTSPEED = 0x113,
        DEVICELEVELS = 0x114,
        DIMMED_FADE_RATE = 0x115,
        SECURITY_MAX_MIN_FLASH = 0x116,
        LOCKSTATECONTROLTYPE = 0x117,
        SelectPresetGroup = 0x118,
        SelectedScene = 0x119,
        EnableOccupied = 0x11A,
        RampRate = 0x11B,
        UseDefaultFadeTime = 0x11C,
        FadeTimeMilliSeconds = 0x11D,
        NumberOfZones = 0x11E,
        SceneNumberSpecifier = 0x11F,
        EnableTimeClockTarget = 0x120,
        EnableEmergencyOverride = 0x121,
        RoomTargetFadeTime = 0x122,
        ApplyToAllZones = 0x123,
        UseCurrentCct = 0x124,
        ControlType = 0x125,
        CctRateChange = 0x126,
        SpeakerGroup = 0x127,
        Volume = 0x128,
        Bass = 0x129,
        Treble = 0x12A,
        Balance = 0x12B,
        Source = 0x12C,
        Mute = 0x12D,
        SetInstantaneousEnergyReporting = 0x12E,
        DaylightTargetFadeTime = 0x12F,
        PhantomButtonCommand = 0x130,
        SelectedVariableState = 0x131,
        RampingTime = 0x132,
        CBUSCommandID = 0x133,
        ActivationTime = 0x134,
        ColorTempActivationTime = 0x135,
        ColorTemperature = 0x136,
        NDestinations = 0x137,
        Red = 0x138,
        VibrancyPolicy = 0x139,
        Green = 0x13A,
        Blue = 0x13B,
        Hue = 0x13C,
        Saturation = 0x13D,
        WhitePoint = 0x13E,
        Tuning = 0x13F,
        CircadianBrightnessPercentage = 0x140,
        SpeedRate = 0x141,
        RED_GREEN_LED_STATE = 0x142,
        LINEAR_EDGE = 0x143,
        REVERSE_LINEAR_EDGE = 0x144,
        ZONE_LEVEL = 0x145,
        ZONE_X = 0x146,
        ZONE_Y = 0x147,
        BASE_AUTO_VIBRANCY = 0x148,
        DaliShadeGroupFadeParameter = 0x149,
        OffLevel = 0x14A,
        TrimLevelPercent = 0x14B,
        Preset = 0x14C,
        Steps = 0x14D,
        TargetLevel = 0x14E,
        Down = 0x14F,
        Up = 0x150,
        AdvanceUp = 0x151,
        // stored in a byte column (IntegrationCommand queries it so): a free number below 256
        PassThroughIntegrationCommandObjectIDInAssociatedIntegrationCmdSetProtocol = 51,
        IntensityMovementPercentage = 0x153,
        CCTMovementKelvin = 0x154,
        VibrancyMovementPercentage = 0x155,
        IntensityPercentage = 0x156,
        NaturalShowCurveGuideId = 0x157,
        TuningBlendPreset = 0x158,
        EmitterBlendPreset = 0x159,
        Heat3Drift = 0x15A,
        Cool2Drift = 0x15B,
        FanSpeedDrift = 0x15C,
        ColorTemperatureLevel = 0x15D,
        HeatSetpointTemp = 0x15E,
        CoolSetpointTemp = 0x15F,
        NormalLoadBehaviour = 0x160,
        SwitchedLegBehaviour = 0x161,
        OperatingMode = 0x162,
        OccupiedHeatingSetPoint = 0x163,
        UnoccupiedCoolingSetPoint = 0x164,
        UnoccupiedHeatingSetPoint = 0x165,
        Target = 0x166,
        LightLevel = 0x167,
        Position = 0x168,
        FanState = 0x169,
        DelayForEmergency = 0x16A,
        DelayOnPress = 0x16B,
        LiftPosition = 0x16C,
        TiltPosition = 0x16D,
        Setpoint = 0x16E,
        SetpointMax = 0x16F,
        WarmCCT = 0x170,
        FadeTimeWithoutDelay = 0x171,
        SecondsUntilSceneOff = 0x172,
        FadeTimeWithDelay = 0x173,
        LevelWithFade = 0x174,
        PresetIndex = 0x175,
        VENETIAN_SHADE_STATES_PARAMETER = 0x176,
        DELTAMODE_PARAMETER = 0x177,
        DELTA_PARAMETER = 0x178,
        NEGATIVEDELTA_PARAMETER = 0x179,
        HVACFANSPEED_PARAMETER = 0x17A,
        LOCKOUT_PARAMETER = 0x17B,
        TARGETSETPOINT_PARAMETER = 0x17C,
        SCHEDULE_PARAMETER = 0x17D,
        REALTIMELEVEL_PARAMETER = 0x17E,
        START_LEVEL_PARAMETER = 0x17F,
        EQID_PARAMETER = 0x180,
        FLASH_RATE_PARAMETER = 0x181,
        BLINK_RATE_PARAMETER = 0x182,
        DURATION_PARAMETER = 0x183,
        DIRECTION_PARAMETER = 0x184,
        UP_LEVEL_PARAMETER = 0x185,
        FADE_COMMANDS_DEVICE_COUNT = 0x186,
        FADE_TIME_PARAMETER = 0x187,
        ATTRIBUTE_PARAMETER = 0x188,
        HVACCOOLSETPOINT_PARAMETER = 0x189,
        HVACHEATSETPOINT_PARAMETER = 0x18A,
        HVACSETPOINT_PARAMETER = 0x18B,
        SHADESTOPACTION_PARAMETER = 0x18C,
        LED_STATE_BITMASK_PARAM = 0x18D,
        VCRXUSERINTERFACEMODE_PARAM = 0x18E,
        VCRXECOSTATUS_PARAM = 0x18F,
        TILT_VALUE_PARAMETER = 0x190,
        NA = 0x191,
        CoolSetPoint = 0x192,
        LightingRaiseTo = 0x193,
        LightingRaiseTime = 0x194,
        HoldTimeRaise = 0x195,
        HvacSetpointStateEnum = 0x196,
        HvacOperatingFanMode = 0x197,
        HvacFanSpeedValue = 0x198,
        QstSensorAveraging = 0x199,
        LoadLevel = 0x19A,
        ColorTemprature = 0x19B,
        RaiseTo = 0x19C,
        FavoritesChipLevel = 0x19D,
        Time = 0x19E,
        OffLevelIsOnLevelForScene = 0x19F,
        OffLevelIsOnLevelOrCurrentLevelForScene = 0x1A0,
        FadeOffTime = 0x1A1,
        FadeOnTime = 0x1A2,
        FadeStopTime = 0x1A3,
        ClickTime = 0x1A4,
        HoldThreshold = 0x1A5,
        RepeatRateForRaiseLower = 0x1A6,
        FavoritesChipUserSetting = 0x1A7,
        VariableStateList = 0x1A8,
        CancelDelay = 0x1A9,
        TriggerLogicOperator = 0x1AA,
        OtionActive = 0x1AB,
        BlindsTuningTestMake = 0x1AC,
        BlindsAdvancedSetting = 0x1AD,
        FadeSpeed = 0x1AE,
        OperationTime = 0x1AF,
        StopParameterValue = 0x1B0,
        FlashParameterValue = 0x1B1,
        OccupiedFadeTime = 0x1B2,
        ShadeZoneMaxCloseLevel = 0x1B3,
        ShadeZoneMaxOpenLevel = 0x1B4,
        SetLevelValue = 0x1B5,
        LevelStepLoadType = 0x1B6,
        LevelPosition = 0x1B7,
        SpectrumTuningCSX = 0x1B8,
        SpectrumTuningCSY = 0x1B9,
        SpectrumTuningCriliance = 0x1BA,
        SpectrumTuningDimCurveId = 0x1BB,
        ActiveLevel = 0x1BC,
        TimeFieldPresetLevel = 0x1BD,
        DeviceId = 0x1BE,
        DummySceneNumber = 0x1BF,
        Action = 0x1C0,
        IsLatched = 0x1C1,
        VenetianBlindTilt = 0x1C2,
        OpACtGrpTargetStepNum = 0x1C3,
        ShZNFilterUse7AffectedParams = 0x1C4,
        PresetAssignmentManualSceneAdjustParam = 0x1C5,
        CommandArg = 0x1C6,
        SliderBelridorID = 0x1C7,
        ScaledLevel = 0x1C8,
        DelayFadeTime = 0x1C9,
        ThrottleFadeTime = 0x1CA,
        RightLightTargetRed = 0x1CB,
        RightLightTargetBlue = 0x1CC,
        Tune = 0x1CD,
        DestOrFadeRate = 0x1CE,
        LEVEL_FOR_TEST_PARAMETER = 0x1CF,
        Variable = 0x1D0,
        HueRecallType = 0x1D1,
        IndividualValue = 0x1D2,
        MasterColorRGB = 0x1D3,
        MasterContrastRatio = 0x1D4,
        ContrastSynchronized = 0x1D5,
        IndividualRGB = 0x1D6,
        Variable2 = 0x1D7,
        VariableStateFrameForVariable = 0x1D8,
        SelectedNaturalShowId = 0x1D9,
        // members named by 007, written here; numbers not in the first commit
        Test = 0x1DA,
        // members named by 014, written here; numbers not in the first commit
        BacklightComponentNum = 0x1DC,
        BacklightIntensity = 0x1DD,
        BacklightNVProperty = 0x1DE,
        CommandID = 0x1DF,
        DaylightingLevel = 0x1E0,
        FlashLevel = 0x1E3,
        GUIAutoVibrancy = 0x1E4,
        GoalLevelPrimary = 0x1E5,
        GoalLevelSecondary = 0x1E6,
        HVACGoToSystemModeParameterCool = 0x1E7,
        HVACGoToSystemModeParameterHeat = 0x1E8,
        HVACGoToSystemModeParameterSystemMode = 0x1E9,
        HVACSetFanModeParameterMode = 0x1EA,
        HyperionControlMode = 0x1EB,
        HyperionSetStateParameterDelay = 0x1EC,
        HyperionSetStateParameterState = 0x1ED,
        NaturalShowID = 0x1EE,
        OMGroupTuningShortValue = 0x1EF,
        OnOffState = 0x1F0,
        OverrideDelayTime = 0x1F1,
        PartitionWallState = 0x1F2,
        ProcessorTimeDelay = 0x1F3,
        ProlongTime = 0x1F4,
        PulsedTime = 0x1F5,
        RemoteMotionSensorFlashLevel = 0x1F6,
        SEQ_Step_Number = 0x1F7,
        SETSlider_CSD_To_Observe = 0x1F8,
        SelectedKaleidoDisplay = 0x1F9,
        State = 0x1FA,
        TemperatureValue = 0x1FB,
        TestType = 0x1FC,
        Timing = 0x1FD,
        TransitionDimCurveType = 0x1FE,
        VenetianDownOrOpen = 0x1FF,
        // named by 015's ModifiedHalogenDimCurveFirmwareUpdateNotificationDetector; number not in the first commit
        FixtureModifiedHalogenCurve = 0x200
    }
}
