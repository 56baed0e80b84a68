/*
 * Declares the fixed choice sets used when configuring products as plain enums, most members
 * tagged with an I18NInformation attribute that carries an integer key. Three sets are marked
 * [Flags], so one value can hold several choices combined with bitwise OR, and each of their
 * members is a distinct power of two. The other sets are single-choice lists whose numbers come
 * from declaration order unless a value is set explicitly, so a member's position decides its
 * stored number. Nothing here holds state or runs code, and the behaviour lies in whatever reads
 * these values.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Use for Keypad.FrontFacePlateFinish, Keypad.BackBoxFinish and
    /// ButtonKit.EngravingColor
    /// </summary>
    public enum ColorHeader
    {
        /// <summary>
        /// Members are numbered from 0 in declaration order, so Unknown is 0 and is the default
        /// value of an unset field, and Glass is 7.
        /// </summary>
        [I18NInformation(13339)]
        Unknown,
        [I18NInformation(13341)]
        Gloss,
        [I18NInformation(6072)]
        Metal,
        [I18NInformation(16622)]
        Satin,
        /// <summary>
        /// The architectural and special members reuse the keys of the like-named ColorFinish
        /// members, so both enums show the same text for them.
        /// </summary>
        [I18NInformation(16620)]
        ArchitecturalMetal,
        [I18NInformation(16621)]
        ArchitecturalMatte,
        [I18NInformation(16619)]
        SpecialMetal,
        [I18NInformation(22143)]
        Glass,
        // members named by 007, written here; numbers not in the first commit
        Over
    }

    public enum ColorFinish
    {
        /// <summary>
        /// Unknown is set to -1 so that Matte can be 0, which makes default(ColorFinish) Matte
        /// rather than Unknown, so an unset field reads as Matte.
        /// </summary>
        [I18NInformation(13339)]
        Unknown = -1,
        [I18NInformation(13340)]
        Matte = 0,
        [I18NInformation(34676)]
        Gloss = 1,
        /// <summary>
        /// From here each value follows on from Gloss = 1: Stone is 2, Satin 8, ArchitecturalGlass
        /// 12 and SatinFinish 13, so a member inserted above the end renumbers every member after
        /// it.
        /// </summary>
        [I18NInformation(13342)]
        Stone,
        [I18NInformation(13343)]
        BrightMetal,
        [I18NInformation(13344)]
        SatinMetal,
        [I18NInformation(13354)]
        AntiqueMetal,
        [I18NInformation(13345)]
        AnodizedAluminum,
        [I18NInformation(13346)]
        StainlessSteel,
        /// <summary>
        /// Used for the Sunnata Keypads.
        /// </summary>
        [I18NInformation(34664)]
        Satin,
        [I18NInformation(16620)]
        ArchitecturalMetal,
        [I18NInformation(16621)]
        ArchitecturalMatte,
        [I18NInformation(16619)]
        SpecialMetal,
        [I18NInformation(22570)]
        ArchitecturalGlass,
        /// <summary>
        /// Used for the Sunnata Keypads.
        /// </summary>
        [I18NInformation(34677)]
        SatinFinish,

        // The members that the catalogue (036) names.
        Invalid = 14,
        // members named by 007, written here; numbers not in the first commit
        ColorGroup = 15,
        Unfinished = 16,
        Glass = 17,
        Palladiom = 18,
        Unspecified = 19,
        ColorFinishOrNotAvailable = 20,
        ColorFinishSelectFinish = 21,
        ColorFinishStandardFinish = 22,
        Satin1 = 23,
        Satin2 = 24,
        DevicePaint = 25,
        // members named by 007, written here; numbers not in the first commit
        Text = 26,
        Almond = 27,
        Ivory = 28,
        None = 29,
        White = 30,
        CustomFinish = 31,
        Custom = 32,
        // named by 033, written here; numbers not in the first commit
        ColorGrade = 33,
        CorrespondsToFaceplateSystem = 34,
        // named by 058, written here; numbers not in the first commit
        Black = 35,
        UnknownColor = 36,
        // named by 018, written here; numbers not in the first commit
        ALUMINUM = 37,
        Anodized = 38,
        BrushedAluminum = 39,
        BrushedStainlessSteel = 40,
        NA = 41,
        PolishedBrushedChrome = 42,
        TEKTONIC = 43,
        // members named by 047, written here; numbers not in the first commit
        GlassFaceplate = 44,
        GlossNickel = 45,
        QSFaceplate = 46,
        Silver = 47
    }

    public enum ButtonEngravingType
    {
        /// <summary>
        /// Used for determining if the engraving is Standard or Custom type
        /// </summary>
        [I18NInformation(20307)]
        Unknown,
        /// <summary>
        /// Standard reuses key 20307 from Unknown, Custom has no attribute, and the three values
        /// are 0, 1 and 2.
        /// </summary>
        [I18NInformation(20307)]
        Standard,
        Custom
    }

    /// <summary>
    /// Button's group type
    /// </summary>
    public enum ButtonGroupType
    {
        [I18NInformation(14421)]
        GrafikEyeSceneWithOff,
        [I18NInformation(14422)]
        GrafikEyeScene,
        [I18NInformation(14423)]
        GrafikEyeMultiPartition,
        [I18NInformation(14424)]
        GrafikEyePartition,
        [I18NInformation(9323)]
        TwoButtonToggle,
        [I18NInformation(9324)]
        TwoButtonTogglePersist,
        [I18NInformation(9325)]
        FineTune,
        [I18NInformation(198)]
        Shade,
        [I18NInformation(197)]
        Freeform,
        [I18NInformation(9326)]
        ShadeGroup,
        [I18NInformation(10200)]
        ZoneControl,
        [I18NInformation(9327)]
        PresetGroup,
        /// <summary>
        /// Unknown is pinned at 255, apart from the other members, which run 0 to 12 in order. A
        /// member appended before Unknown takes 13 and leaves Unknown unchanged, and the zero
        /// default is the first member, not Unknown.
        /// </summary>
        Unknown = 255,
        // members named by 007, written here; numbers not in the first commit
        VirtualButtonGroup = 256,
        DynamicKeypadButtonGroup = 257
    }

    public enum ButtonEngravingOption
    {
        /// <summary>
        /// Values run 0 to 5 in declaration order, with Unknown as the zero default.
        /// </summary>
        [I18NInformation(494)]
        Unknown,
        [I18NInformation(1116)]
        None,
        [I18NInformation(12803)]
        TextOnly,
        [I18NInformation(12331)]
        IconOnly,
        [I18NInformation(27251)]
        TextAndIcon,
        [I18NInformation(29315)]
        LargeIcon,
        // members named by 007, written here; numbers not in the first commit
        CustomPerKey = 7,
        LargeText = 9,
        SmallText = 11,
        Undefined = 12,
        Null = 13,
        // named by 033, written here; numbers not in the first commit
        ListProvidedEngravingAndDefaultIcon = 16,
        NoEngravingDefaultIcon = 17,
        OneLineOfText = 18,
        Text1IconText2 = 19,
        Text1Text2 = 20,
        // members named by 047, written here; numbers not in the first commit
        CustomIcon = 21,
        CustomIconText = 22,
        ShowStandardEngraving = 23,
        UseCustomEngraving = 24,
        UseStandardEngraving = 25,
        UseSuggestedEngraving = 26
    }

    /// <summary>
    /// Marked [Flags] so that actions combine: Press | Hold is 5, and ToString renders it as
    /// "Press, Hold". Testing for one action needs a bitwise check such as HasFlag, not equality.
    /// </summary>
    [Flags]
    public enum ButtonActionTypes
    {
        [I18NInformation(192)]
        None = 0,
        [I18NInformation(193)]
        Press = 1,
        [I18NInformation(194)]
        Release = 2,
        [I18NInformation(196)]
        Hold = 4,
        [I18NInformation(31721)]
        MultiTap = 8,
        /// <summary>
        /// Hold0 to Hold7 take the bits 16 to 2048, each double the one before, and carry no
        /// display key, so Hold0 | Hold7 is 2064.
        /// </summary>
        Hold0 = 16,
        Hold1 = 32,
        Hold2 = 64,
        Hold3 = 128,
        Hold4 = 256,
        Hold5 = 512,
        Hold6 = 1024,
        Hold7 = 2048,
        // members named by 007, written here; numbers not in the first commit
        OnToScene = 8388608,
        OffToScene = 16777216,
        DoubleTapToScene = 33554432,
        HoldToScene = 67108864,
        QED = 131072,
        DoubleQED = 134217728,
        HeldQED = 524288,
        OFF_PUSH = 536870912
    }

    /// <summary>
    /// Each size is its own bit, so one value can list several allowed sizes; for example,
    /// TenAmperage | TwentyAmperage is 9, and None is 0, which matches no size.
    /// </summary>
    [Flags]
    public enum BreakerSizeTypes
    {
        [I18NInformation(241)]
        None = 0,
        [I18NInformation(12843)]
        TenAmperage = 1,
        [I18NInformation(12844)]
        FifteenAmperage = 2,
        [I18NInformation(12845)]
        SixteenAmperage = 4,
        [I18NInformation(12846)]
        TwentyAmperage = 8,
        // members named by 007, written here; numbers not in the first commit
        Unknown = 16,
        // named by 033, written here; numbers not in the first commit
        _2A = 4096,
        _8A = 8192
    }

    public enum CaseSize
    {
        /// <summary>
        /// The letters are numbered in declaration order, with A as 1 and V as 12, and none carries
        /// a display key.
        /// </summary>
        Unknown,
        A,
        B,
        C,
        F,
        G,
        J,
        K,
        M,
        P,
        W,
        Y,
        V,
    }

    public enum BacklightColor
    {
        /// <summary>
        /// Only Unknown has no display key; the two colours are 1 and 2.
        /// </summary>
        Unknown,
        [I18NInformation(217)]
        Green,
        [I18NInformation(218)]
        Blue,
        // named by 033 (DevicePropertiesHelper), written here; numbers not in the first commit
        Red = 3,
        White = 4
    }

    public enum BallastSuportType
    {
        Unknown,
        [I18NInformation(192)]
        Triac,
        [I18NInformation(23139)]
        Eco,
        [I18NInformation(159)]
        Dali
    }

    public enum ColorablePartType
    {
        /// <summary>
        /// Numbering starts at 1 with no zero member, so an unset field holds 0, which matches no
        /// named part and prints as "0".
        /// </summary>
        ButtonKit = 1,
        Adapter = 2,
        // members named by 007, written here; numbers not in the first commit
        ButtonColorableParts = 3,
        StrapColorableParts = 4,
        // members named by 047, written here; numbers not in the first commit
        AdapterColor = 5,
        ButtonColor = 6
    }

    public enum CeilingDeviceType
    {
        Unknown,
        Sensor,
        Ballast
    }

    public enum CertificateType
    {
        Unknown,
        Radio,
        Safety
    }

    public enum ContactClosureNormalStateType
    {
        Unknown,
        [I18NInformation(200)]
        NormallyOpen,
        [I18NInformation(201)]
        NormallyClosed
    }

    public enum ContactClosureOutputType
    {
        Unknown,
        [I18NInformation(202)]
        Maintained,
        [I18NInformation(203)]
        Pulsed
    }

    public enum ContactType
    {
        /// <summary>
        /// Maintained uses key 202, the same key as ContactClosureOutputType.Maintained, so both
        /// show one text.
        /// </summary>
        [I18NInformation(10516)]
        Unknown,
        [I18NInformation(20754)]
        Momentary,
        [I18NInformation(202)]
        Maintained
    }

    public enum AvailableOptionalModelType
    {
        /// <summary>
        /// The explicit values are out of declaration order: Unknown 0, RecessedMountingBracket 1,
        /// LensMaskingKit 2, PlasticRound 3, MetalSquare 4 and RailMounting 5.
        /// </summary>
        Unknown,
        [I18NInformation(18557)]
        PlasticRound = 3,
        [I18NInformation(18558)]
        MetalSquare = 4, 
        RecessedMountingBracket = 1,
        LensMaskingKit = 2,
        RailMounting = 5,
        /// <summary>
        /// Each member from here takes the previous value plus one, running 6 up to 37 for
        /// TapeLightWireTapeConnectors, so inserting or moving a member shifts every later value.
        /// </summary>
        PowerPack,
        ReplacementKey,
        ArchitraveAndSignatureSeriesBackbox,
        BlueBacklightModelForSignatureSeriesKeypad,
        EngravedFaceplate,
        TerminalKit,
        ModuleWireHarness,
        QSWireHarness,
        HWIKeyLicense,
        HWIKeypadInterfaceBoard,
        KeypadBaseUnit,
        H48Q96LicenseKey, 
        FanCoilUnitController, 
        SilvusFixtureLEDLightingController, 
        WireHarnessForHVACController, 
        ThirdPartyHVACController, 
        AirSupplyTemperatureSensor, 
        RemoteTemperatureSensor, 
        GRXLinkKeyLicense, 
        Transformer,
        MountingBracketForMQSPS, 
        WireHarnessForMQSPS, 
        DPMWireHarness, 
        POEIARF2,
        MultiFeedHarness,
        MultiFeedTerminalBlock,
        MultiChannelWirelessController,
        RGBTunableWhiteTapeReel,
        Lumaris96WPowerInterface,
        BacnetFakeUnitController,
        TapeLightConductorCables,
        TapeLightWireTapeConnectors,
        /// <summary>
        /// Set explicitly to 39, which leaves 38 without a member.
        /// </summary>
        QSPowerSupplyModule = 39,

        // The members that the catalogue (036) names.
        EyeBrowDoorMechanism = 40,
        HomeworksQSBackbox = 41,
        MotionSensor = 42,
        SeetouchSeriesBackbox = 43,
        // members named by 007, written here; numbers not in the first commit
        HVACDevice = 44,
        BackofficeDevice = 45,
        None = 46,
        StandAloneModule = 47,
        BaseHvac = 48,
        EngravableControlStation = 49,
        KeypadBlank = 50,
        ThirdPartySwitch = 51,
        KeypadBackBox = 52,
        BackBox = 53,
        NoDefault = 54,
        USElectricalBackBox = 55,
        InternationalSingleGangBackBox = 56,
        Standard = 57,
        AddonPalette = 58,
        DPMPowerPanelWireHarness = 59,
        QSPowerPanelHarness = 60,
        WireHarnessM = 61,
        WireHarnessDPM = 62,
        WireHarnessForQSPanels = 63,
        MultiFeedDinRailWireHarness = 64,
        MultiFeedIsolatedPowerFixtureWireHarness = 65,
        PowerSupply = 66,
        ProcVTrans = 67,
        DualFeedWireHarness = 68,
        DualFeedTestAssembly = 69,
        DPMTestAssembly = 70,
        PullCordSwitch = 71,
        ThirdPartyInterfaceSwitch = 72,
        AdvancedControlDPadTwo = 73,
        PoleBackbox = 74,
        Oblania_Accessory_Tape = 75,
        Orderable = 76,
        POEInjectorModel = 77,
        HomeworksQsInterface = 78,
        ZeroTenVDMXBridge_10_0_Room = 79,
        SACNBridge_10_0_Room = 80,
        NetworkSettingsSoftware = 81,
        QSXDMX16UniverseOutputConfiguration = 82,
        SilvusPulsingControl = 83,
        AccessoriesEnclosure = 84,
        OmnikeetOnCeilingRGBWW = 85,
        MountingPlate = 86,
        DoorContact = 87,
        PowSupplyModulePw38 = 88,
        FaceplateSystem = 89,
        RemoteDriver = 90,
        OpalescentSynthetic = 91,
        Wireguard = 92,
        Coldshield = 93,
        Tape = 94,
        // members named by 009, written here; numbers not in the first commit
        ThirdPartyContact = 96,
        // named by 058, written here; numbers not in the first commit
        PowerPackForEmergencyDriverFixture = 97,
        // named by 033, written here; numbers not in the first commit
        BacklightColorOption = 98,
        Recessed = 100,
        RemoteSensorBackbox = 101,
        ShadeDrawingPowerSupply = 102,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        ProcDisconnectedLPOEI = 103,
        // members named by 047, written here; numbers not in the first commit
        NotApplicable = 104,
        SilvusDriver = 105,
    }

    /// <summary>
    /// .DIN panel type
    /// </summary>
    public enum AthenaDinPanelType
    {
        /// <summary>
        /// Values run 0 to 3, and Unknown has its own display key.
        /// </summary>
        [I18NInformation(14410)]
        Unknown,
        [I18NInformation(34785)]
        Breaker,
        [I18NInformation(30163)]
        Control,
        [I18NInformation(11556)]
        Satellite,
        // members named by 007, written here; numbers not in the first commit
        Athena,
        ONE_POLE,
        None,
        QSPDNQ120240SP,
        All,
        PowerOnly,
        ControlOnly,
        // named by 058, written here; numbers not in the first commit
        Keypad = 20
    }

    public enum ConfigurableProductFamily
    {
        /// <summary>
        /// All families take implicit values, from 0 for Unknown to 13 for the last, and none has a
        /// display key, so adding a family at the end keeps the existing numbers.
        /// </summary>
        Unknown,
        AlisseKeypad,
        DINPanel,
        Downlight,
        Draperies,
        Honeycomb,
        LampSolutions,
        Lamps,
        Linears,
        SunnataKeypad,
        SeeTouch,
        Woodblinds,
        D4Downlights,
        LS0Linears,
        // members named by 007, written here; numbers not in the first commit
        DualProtocolLamp,
        DualProtocolLampInfrastructure,
        LinearFixture,
        LightBar,
        DynaDimLamp,
        DynaDimLampInfrastructure,
        NotApplicable,
        Undefined
    }

    [Flags]
    public enum AddOnServiceType
    {
        /// <summary>
        /// None is 0 with no display key, and each service is a single bit combined with bitwise
        /// OR, so TrainingVisit | SystemOptimization is 5.
        /// </summary>
        None,
        [I18NInformation(17324)]
        TrainingVisit = 1, 
        [I18NInformation(25387)]
        EquipmentInterpretation = 2, 
        [I18NInformation(17326)]
        SystemOptimization = 4, 
        [I18NInformation(25385)]
        AimAndFocus = 8, 
        [I18NInformation(25386)]
        OnsiteWalkThrough = 16, 
        [I18NInformation(17330)]
        LEEDCommissioningDocumentation = 32, 
        [I18NInformation(17329)]
        AfterHoursStartup = 64, 
        /// <summary>
        /// Bit 128 is skipped between AfterHoursStartup and this member, so no service maps to it.
        /// </summary>
        [I18NInformation(19965)]
        OnSitePrewireVisit = 256,
        [I18NInformation(34859)]
        Title24AcceptanceTesting = 512,
        [I18NInformation(28245)]
        SensorLayoutAndTuning = 1024,
        [I18NInformation(34856)]
        OnSiteProgramming4HourBlock = 2048,
        [I18NInformation(34857)]
        OnSiteProgramming8HourBlock = 4096,
        [I18NInformation(34858)]
        RemoteProgramming4HourBlock = 8192,
        [I18NInformation(34848)]
        RemotePrewireSession = 16384,
        [I18NInformation(34849)]
        PostwireTerminationVisit = 32768,
        [I18NInformation(34850)]
        DynamicWhiteProgrammingPackage = 65536,
        [I18NInformation(34851)]
        CustomerSystemOrientationVisit = 131072,
        [I18NInformation(34852)]
        PreventativeMaintenanceVisit = 262144,
        [I18NInformation(34853)]
        AdditionalDayOfService = 524288,
        [I18NInformation(34854)]
        RemoteSupplementalTraining = 1048576,
        /// <summary>
        /// The highest service bit is 2097152, bit 21, which fits within the int that underlies the
        /// enum.
        /// </summary>
        [I18NInformation(34855)]
        RemoteProgrammingAssistance = 2097152,

        // The members that the catalogue (036) names.
        OnSiteStartupPhonewiredNoProgramming = 0x400000,
        // members named by 007, written here; numbers not in the first commit
        PhoneOrRemoteStartup = 0x4000000,
        ValEtAddOn = 0x8000000,
        ValEt = 0x800000,
        CommissioningServices = 0x10000000,
        ProfessionalPreWireVisitServices = 0x20000000,
        OnSitePreWire = 0x1000000,
        PreWire = 0x2000000,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        OnSiteService = 0x40000000,
        // named by 047's one-line report, written here; numbers not in the first commit: the two free bits, then the other
        // eleven, which only that report's any-of test reads and nothing sets, share both bits (no bit is left; a number
        // past the bits would carry first-commit services' bits into the project's walk)
        HostedPanelOption = 0x80,
        FullSystemCommissioningSupport = 1 << 31,
        VolumeLicensing = HostedPanelOption | FullSystemCommissioningSupport,
        RemoteSystemInterface = HostedPanelOption | FullSystemCommissioningSupport,
        ProjectSupport = HostedPanelOption | FullSystemCommissioningSupport,
        RemoteSystemCommissioning = HostedPanelOption | FullSystemCommissioningSupport,
        ETACommissioning = HostedPanelOption | FullSystemCommissioningSupport,
        DistributedPanelBoardingFirmwareSupport = HostedPanelOption | FullSystemCommissioningSupport,
        InstallationSupportServiceOnsite = HostedPanelOption | FullSystemCommissioningSupport,
        InstallationSupportServiceRemote = HostedPanelOption | FullSystemCommissioningSupport,
        InstallationSupportServiceOpenDraft = HostedPanelOption | FullSystemCommissioningSupport,
        InstallationSupportServiceOpenConstruction = HostedPanelOption | FullSystemCommissioningSupport,
        InstallationSupportServiceMyRoom = HostedPanelOption | FullSystemCommissioningSupport,
        // named by 047's licences and services screen, which clears them with AND NOT and expects the other add-ons to stay:
        // no bit is free (the project stores the set in an int column), so 0: never selected, and clearing them changes nothing
        ViveComponentsReplacement = 0,
        OnsiteViveSupport = 0,
        OnsiteViveProgramming = 0
    }

    public enum ComponentType
    {
        /// <summary>
        /// Values run 0 to 15 in declaration order.
        /// </summary>
        Unknown,
        [I18NInformation(696)]
        SwitchLegController,
        [I18NInformation(697)]
        SceneController,
        [I18NInformation(698)]
        KeypadController,
        [I18NInformation(699)]
        ZoneControlUI,
        [I18NInformation(700)]
        SensorConnection,
        [I18NInformation(1586)]
        ButtonGroup,
        [I18NInformation(1587)]
        Button,
        [I18NInformation(1742)]
        LedController,
        [I18NInformation(1743)]
        Led,
        [I18NInformation(1802)]
        IntegrationPortController,
        /// <summary>
        /// The last five members all use key 3731, so they share one display text.
        /// </summary>
        [I18NInformation(3731)]
        ShortFormPropertyAddressMapInfo,
        [I18NInformation(3731)]
        RFController,
        [I18NInformation(3731)]
        Speaker,
        [I18NInformation(3731)]
        ALDSensor,
        [I18NInformation(3731)]
        DisplayComponent
    }
}
