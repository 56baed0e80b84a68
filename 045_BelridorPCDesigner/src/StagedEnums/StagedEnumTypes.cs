/*
 * Defines the code lists that staged objects use for dimming, fades, engraving, LEDs, buttons,
 * climate control, links, loads and zones. Every list is backed by uint, so no member can be
 * negative. The enums carry no behavior or attributes, so converting to or from a raw number
 * relies only on the values written or implied here. Most lists keep 0 for Unknown or None, and a
 * few use single-bit values that can be OR-ed into one mask.
 */
namespace Belridor.PCDesigner.StagedEnums
{
    /// <summary>
    /// Invalid is 0xff (255), set apart from the three curve codes 0–2, so a zero value reads as
    /// IntensityLinearPower and not as Invalid.
    /// </summary>
    public enum DimmingCurveType : uint
    {
        IntensityLinearPower = 0,
        IntensityLinearPerceived = 1,
        ColorLinearPerceived = 2,
        Invalid = 0xff,
    }

    /// <summary>
    /// Codes are positions, not percentages: FivePercent is 3 and ZeroPointOne is 6, so the number
    /// cannot be read as the range itself.
    /// </summary>
    public enum DimmingRangeType : uint
    {
        Unknown = 0,
        OnePercent = 1,
        ThreePercent = 2,
        FivePercent = 3,
        SevenPercent = 4,
        TenPercent = 5,
        ZeroPointOne = 6,
    }

    /// <summary>
    /// No member has value 0, so a zero-filled field holds an unnamed value; NormalEmergency is 3,
    /// which is numerically Normal | Emergency (1 | 2).
    /// </summary>
    public enum EmergencyModeType : uint
    {
        Normal = 1,
        Emergency = 2,
        NormalEmergency = 3,
    }

    public enum EngravingOption : uint
    {
        Unknown = 0,
        None = 1,
        TextOnly = 2,
        IconOnly = 3,
        TextAndIcon = 4,
        LargeIcon = 5,
    }

    public enum EngravingType : uint
    {
        None = 0,
        Mechanical = 1,
        Laser = 2,
    }

    public enum FadeType : uint
    {
        Unknown = 0,
        Rate = 1,
        Time = 2,
    }

    public enum FrequencyFiltering : uint
    {
        Fixed = 0,
        Variable = 1,
    }

    public enum HeldButtonActionType : uint
    {
        Unknown = 0,
        CycleDim = 1,
        SceneSaver = 2,
    }

    public enum HvacChangeOverType : uint
    {
        Unknown = 0,
        ChangeoverWithCool = 1,
        ChangeoverWithHeat = 2,
    }

    /// <summary>
    /// Each named speed is its own bit, so several fit in one uint mask; for example Auto | Low is
    /// 0x01 | 0x40 = 0x41, and Unknown (0) is the empty mask. NoFan here is the bit 0x08, unlike
    /// HvacFanType.NoFan, which is the plain value 3.
    /// </summary>
    public enum HvacFanSpeeds : uint
    {
        Unknown = 0,
        Auto = 0x01,
        On = 0x02,
        Cycle = 0x04,
        NoFan = 0x08,
        High = 0x10,
        Medium = 0x20,
        Low = 0x40,
        Top = 0x80,
    }

    public enum HvacFanType : uint
    {
        Unknown = 0,
        Gas = 1,
        Electric = 2,
        NoFan = 3,
    }

    /// <summary>
    /// These are single bits too, so options combine by OR; for example SingleSetPoint |
    /// SupportsHalfDegreeSetPoint gives 0x10 | 0x20 = 0x30.
    /// </summary>
    public enum HvacMiscModes : uint
    {
        Unknown = 0,
        EcoOffs = 0x01,
        ScheduleOnOff = 0x02,
        ScheduleEditable = 0x04,
        ScheduleVisible = 0x08,
        SingleSetPoint = 0x10,
        SupportsHalfDegreeSetPoint = 0x20,
        ProcessorGenerateTemerature = 0x40,
    }

    public enum HvacSystemType : uint
    {
        Unknown = 0,
        GasOrElectric = 1,
        HeatPump = 2,
        Radiant = 3,
    }

    public enum IconPosition : uint
    {
        None = 0,
        Left = 1,
        Right = 2,
    }

    /// <summary>
    /// Only 0x01 and 0x02 are named and there is no zero member, so an uninitialized value (0)
    /// matches neither domain.
    /// </summary>
    public enum IntensityFadeDomain : uint
    {
        SquareLaw = 0x01,
        Dali = 0x02,
    }

    /// <summary>
    /// None is the last code, 3, not 0, so a zero value selects PointThreeTwoSeconds.
    /// </summary>
    public enum InterlockDelay : uint
    {
        PointThreeTwoSeconds = 0,
        PointFiveSixSeconds = 1,
        PointNineSixSeconds = 2,
        None = 3,
    }

    /// <summary>
    /// Codes do not follow duration: 0 is TwoPointEightSeconds, 1 is OnePointSevenSeconds and 3 is
    /// TwentySeconds. A larger code does not mean a longer time, and None is 4.
    /// </summary>
    public enum JogToLatchTime : uint
    {
        TwoPointEightSeconds = 0,
        OnePointSevenSeconds = 1,
        ThreePointNineSeconds = 2,
        TwentySeconds = 3,
        None = 4,
    }

    /// <summary>
    /// Values are implicit, from Unknown = 0 to ColorTemp_4000K = 14, so inserting or moving a
    /// member renumbers every member after it.
    /// </summary>
    public enum LampType : uint
    {
        Unknown,
        CompactFluorescentTripleTube,
        CompactFluorescentQuadTube,
        T5TwinTube,
        T5Linear,
        T5HighOutputLinear,
        T8,
        Led,
        T5He,
        T8ReducedWattage,
        BiaxCfl,
        T8UBend,
        Cfl,
        ColorTemp_3500K,
        ColorTemp_4000K,
    }

    /// <summary>
    /// Value 2 has no name: Hold is 3 and Unknown is 4.
    /// </summary>
    public enum LastButtonPressRaiseLowerEventType : uint
    {
        Press = 0,
        MultiTap = 1,
        Hold = 3,
        Unknown = 4,
    }

    /// <summary>
    /// None is 4, after the four targets, so a zero value means ControlStation.
    /// </summary>
    public enum LastButtonPressRaiseLowerType : uint
    {
        ControlStation = 0,
        ControlStationDevice = 1,
        ButtonGroup = 2,
        ButtonGroupDefaultProc = 3,
        None = 4,
    }

    /// <summary>
    /// Unknown through StateDependent take implicit values 0–11, 12 is unnamed, and explicit values
    /// resume at DefinedByLocalLoad = 13. Inserting a member above StateDependent would shift every
    /// implicit code after it.
    /// </summary>
    public enum LedLogicType : uint
    {
        Unknown,
        Room,
        Scene,
        Pathway,
        MomentaryOnWhenPressed,
        ViaRs232,
        AlwaysOn,
        OnWhilePressed,
        OnWhenAnyFanOnButtonIsOn,
        OnWhenMoving,
        FlashWhileMoving,
        StateDependent,
        DefinedByLocalLoad = 13,
        ShadeToggleRapidFlashWhileMoving = 14,
        ShadeToggleFlashWhileMoving = 15,
        ShadeToggleOnWhileMoving = 16,
    }

    /// <summary>
    /// Unknown is 255 rather than 0, so a zero value reads as Off.
    /// </summary>
    public enum LedState : uint
    {
        Off = 0,
        On = 1,
        FlashFast = 2,
        FlashSlow = 3,
        Defer = 4,
        Unknown = 255,
    }

    public enum LedType : uint
    {
        Unknown = 0,
        PhysicalLed = 1,
        PhantomLed = 2,
        DynamicKeypadLed = 3,
        VoiceCommandLed = 4,
    }

    /// <summary>
    /// All values are implicit, from Unknown = 0 to ViewToggle = 22, so the order of the lines
    /// alone fixes each code.
    /// </summary>
    public enum LightingControlType : uint
    {
        Unknown,
        IndividualControl,
        RoomScene,
        PathOfLight,
        WholeHomeScene,
        Monitoring,
        LowerLastButtonPressed,
        LowerProgrammedDevices,
        RaiseLastButtonPressed,
        RaiseProgrammedDevices,
        TimeClock,
        GreenButton,
        AdvancedToggle,
        PulsedContactClosureInput,
        MaintainedContactClosureInput,
        SecurityContactClosureInput,
        LowerLastButtonDoubleTapped,
        RaiseLastButtonDoubleTapped,
        ShadeButton,
        SharedSceneSingleAction,
        SharedSceneToggleAction,
        TimeclockEventGreenButton,
        ViewToggle,
    }

    /// <summary>
    /// Explicit codes run 0–31 and then 33–35, so 32 is unnamed; Unused still holds its own code,
    /// 8.
    /// </summary>
    public enum Linktype : uint
    {
        Unknown = 0,
        Powerpanel = 1,
        Omx = 2,
        Harrier = 3,
        Lpxp = 4,
        Daliballast = 5,
        Dbi = 6,
        Qs = 7,
        Unused = 8,
        Clearconnecttypea = 9,
        Dfcdali = 10,
        Homeworksclearconnecttypea = 11,
        Standaloneqs = 12,
        Mi = 13,
        Mihi = 14,
        Esnwirelesssetupkit = 15,
        H48driver = 16,
        H48dimmer = 17,
        Vingcarddriver = 18,
        Spi = 19,
        Qed = 20,
        Homeworkskeypad = 21,
        Grx = 22,
        Modbusrtumode = 23,
        Dmxinput = 24,
        Dmxoutput = 25,
        Standaloneglink = 26,
        Myroomqs = 27,
        Hwqsglink = 28,
        Thermostat = 29,
        Viveclearconnect = 30,
        Clearconnecttypex = 31,
        Greenphy = 33,
        Dalitype8 = 34,
        X96link = 35,
    }

    /// <summary>
    /// Members up to Receptacle_20Amp are implicit, running 0–54, so inserting or moving one
    /// renumbers the rest of that run. Explicit values start at HomeworksDigital = 57, leaving 55
    /// and 56 unnamed, and later gaps such as 59–91 also have no name.
    /// </summary>
    public enum LoadType : uint
    {
        Unknown = 0,
        Incandescent,
        FluorescentDimmingBallast,
        NeonColdCathode,
        NonDimmed,
        ElectronicLowVoltage,
        Screen,
        Fan,
        Motor,
        MagneticLowVoltage,
        Unused,
        TuWireFluorescent,
        ZeroToTenVoltFluorescent,
        PulseWidthModulatedFluorescent,
        Tridonic1Fluorescent,
        Tridonic2Fluorescent,
        DaliFluorescent,
        CircuitSelector_2Fan,
        CircuitSelector_2Motor,
        AutoDetect,
        NonDimmedIncandescent,
        NonDimmedFluorescent,
        NonDimmedNeonColdCathode,
        NonDimmedElectronicLowVoltage,
        NonDimmedMagneticLowVoltage,
        CcoMaintainedIntegration,
        CcoPulsed,
        EcosystemFluorescent,
        SivoiaQed,
        TridonicFluorescentLogarithmicScale,
        DaliFluorescentLogarithmicScale,
        TenToZeroVoltFluorescent,
        NonDimmed4060,
        NonDimmedLastOnFirstOff,
        Eco10,
        EcosystemNonDimmed,
        QsShade,
        CcoMaintainedLighting,
        EcosystemBallastModule,
        NonDimmedHighIntensityDischarge,
        NonDimmedMetalHalide,
        DaliEmergency,
        DaliEmergencyUnit,
        Dmx_1ChannelLighting,
        Dmx_3ChannelLighting,
        Dmx_1ChannelIntegration,
        FullyVariableFan,
        PhillipsCfl,
        Hvac,
        VenetianBlind,
        RemoteDimmable,
        RemoteNonDimmed,
        RemoteLogarithmicDimmed,
        HorizontalSheerBlind,
        Receptacle_20Amp,
        HomeworksDigital = 57,
        LumarisDaylightWhiteTune = 58,
        Knet = 92,
        OblaniaLinear = 93,
        Oblania = 94,
        LedLinearPerceivedWhiteTune = 95,
        LedLinearPerceived = 96,
        LedEcosystemPointOnePercent = 97,
        LedDaliLinear = 98,
        LedDaliLinearWhiteTune = 99,
        FluorescentDimmingZeroToTenVolt = 100,
        FluorescentDimmingTuWire = 108,
        FluorescentDsi = 110,
        IncandescentHalogenNonDim = 111,
        LedZeroToTenVolt = 112,
        LedThreeWire = 113,
        LedDali = 114,
        LedEcosystem = 116,
        LedForwardPhase = 117,
        LedNonDim = 118,
        LedReversePhase = 119,
        DaliTenPercent = 122,
        DaliEmergencyTenPercent = 125,
        FanSpeedQuiet = 127,
        FanExhaust = 128,
        AutoDetectWithLedDriver = 131,
        AutoDetectWithCfl = 132,
        Relay = 133,
        NonDimmedMotor = 134,
        HoneywellThermostat = 135,
        CreeLrLed = 136,
        LedHiLume = 137,
        LedBelridorASeries = 138,
        HiLumeASeriesLteLedDriver_2Wire = 141,
        HiLumeASeriesL3dLedDriver_3Wire = 142,
        LedConstantVoltage = 143,
        LedZeroToTenVoltWhiteTune = 144,
        Dmx_1ChannelLightingWhiteTune = 145,
        LedEcosystemWhiteTune = 146,
        LedDaliWhiteTune = 147,
        SpectrumLighting = 148,
        TiltOnlyBlind = 149,
        DaliCctOnly = 150,
        LumarisSoftWhiteTune = 151,
        LedZeroToTenVoltElectronicOff = 152,
        BelridorDynamic = 153,
        LumarisColorTunableLight = 154,
        LumarisWhiteTuneTapeLight = 155,
        RaniaWhiteTuneLowLumenTapeLight = 156,
        LumarisWhiteTuneDownlight = 157,
    }

    /// <summary>
    /// Explicit values stop at HeatingVentilationAirConditioning = 7, and the last three continue
    /// implicitly as VenetianBlind 8, Receptacle 9 and OblaniaLighting 10.
    /// </summary>
    public enum LoadTypePropertiesType : uint
    {
        Unknown = 0,
        ContactClosureOutput = 1,
        Fan = 2,
        HighVoltage3WireMotor = 3,
        Lighting = 4,
        QedShade = 5,
        QsShade = 6,
        HeatingVentilationAirConditioning = 7,
        VenetianBlind,
        Receptacle,
        OblaniaLighting,
    }

    public enum OccupancyControlType : uint
    {
        None = 0,
        AfterHours = 1,
        Sensor = 2,
    }

    /// <summary>
    /// Modes are single bits, so Off | Heat | Cool is 0x01 | 0x02 | 0x04 = 0x07; bit 0x20 has no
    /// name, between EmergencyHeat (0x10) and Fan (0x40).
    /// </summary>
    public enum OperatingModes : uint
    {
        Unknown = 0,
        Off = 0x01,
        Heat = 0x02,
        Cool = 0x04,
        Auto = 0x08,
        EmergencyHeat = 0x10,
        Fan = 0x40,
        Dry = 0x80,
    }

    /// <summary>
    /// None is 3, so a zero value means Forward.
    /// </summary>
    public enum PhaseControl : uint
    {
        Forward = 0,
        Reverse = 1,
        AutoDetect = 2,
        None = 3,
    }

    public enum PowerMeasuringType : uint
    {
        Watts = 0,
        Clicks = 1,
    }

    public enum PowerOnStateLevel : uint
    {
        LastLevel = 0,
        FixedLevel = 1,
    }

    /// <summary>
    /// Numbering starts at 1 with no zero member, so a zero value names no preset type.
    /// </summary>
    public enum PresetType : uint
    {
        Regular = 1,
        Macro = 2,
        SharedScene = 3,
    }

    public enum RaiseLowerConfiguration : uint
    {
        NotASwitch = 0,
        UnaffectedByRaiseLower = 1,
        FirstOnFirstOff = 2,
        FirstOnLastOff = 3,
        LastOnFirstOff = 4,
        LastOnLastOff = 5,
        Slider_4060 = 6,
    }

    public enum SerialNumberState : uint
    {
        Unknown = 0,
        EnteredButNotVerified = 1,
        Verified = 2,
        VerificationNeeded = 3,
        VerifiedWithNoSerialNumber = 4,
    }

    public enum Slushing : uint
    {
        None = 0,
        Grx4000 = 1,
        Grx6000 = 2,
        Residential = 3,
    }

    public enum SoftwarePll : uint
    {
        Disabled = 0,
        Hard = 1,
        Normal = 2,
    }

    public enum TemperatureUnitType : uint
    {
        Unknown = 0,
        Fahrenheit = 1,
        Celsius = 2,
    }

    /// <summary>
    /// Codes 0x01–0x12 (1–18) run without gaps, while Unknown is 0 and Invalid is 0xff (255), so
    /// both marker values sit outside the zone range.
    /// </summary>
    public enum ZoneType : uint
    {
        Unknown = 0,
        Switched = 0x01,
        LinearDim = 0x02,
        LogDim = 0x03,
        RollerShade = 0x04,
        Cco = 0x05,
        Hvac = 0x06,
        Fan = 0x07,
        Motor = 0x08,
        NonLightingSwitched = 0x09,
        VenetianShade = 0x0A,
        ThreeChannelLighting = 0x0B,
        OneChannelIntegration = 0x0C,
        SoftSheerShade = 0x0D,
        Receptacle = 0x0E,
        ColorTemperature = 0x0F,
        Spectrum = 0x10,
        TiltOnlyBlind = 0x11,
        CctIntensity = 0x12,
        Invalid = 0xff,
    }
}
