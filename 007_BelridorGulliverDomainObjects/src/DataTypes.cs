/*
 * Shared enumerations and delegates for the domain model, most members tagged with an
 * I18NInformation number that ties them to internationalization data. Plain enums number their
 * members from zero in declaration order unless a value is given, so inserting or reordering
 * members shifts every later value. Several enums start at 1 instead, which leaves 0 unnamed. The
 * [Flags] enums give each member its own bit so values combine with bitwise OR, and
 * BACnetAreaPropertyType also pairs each bit with a BACNetPropertyValue number.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    #region Enumerations
    /// <summary>
    /// All four members carry an I18NInformation number, and their implicit values run from 0 to 3.
    /// </summary>
    public enum AccountType
    {
        [I18NInformation(19083)]
        USCanadianDealer,
        [I18NInformation(19084)]
        InternationalDealer,
        [I18NInformation(19085)]
        CertifiedContractor,
        [I18NInformation(19086)]
        Other,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Canada = 4,
        US = 5,
        // members named by 047, written here; numbers not in the first commit
        International = 6,
        // named by 047's engraving order billing step (EngravingOrderBillingDetailsViewModel)
        NONE = 7,
        CUSTOMER = 8,
        DEALER = 9
    }

    /// <summary>
    /// Members are numbered implicitly from None = 0, so Loads is 1, SwitchedLoads 2 and
    /// DimmedLoads 3. Adding a member anywhere but the end changes the numeric value of every
    /// member after it. Members without I18NInformation have no internationalization number
    /// attached here.
    /// </summary>
    public enum AreaItemType
    {
        None,
        [I18NInformation(29093)]
        Loads,
        [I18NInformation(1629)]
        SwitchedLoads,
        [I18NInformation(1628)]
        DimmedLoads,
        [I18NInformation(29690)]
        Shades,
        /// <summary>
        /// Implicit value 5, while AdditionalFunctionType.Sequences is 1, so the two enums cannot
        /// be converted into each other through their numbers even where the names match.
        /// </summary>
        [I18NInformation(20436)]
        Sequences,
        TimeClockEnableDisable,
        [I18NInformation(18928)]
        PanicMode,
        LockOut,
        [I18NInformation(17034)]
        Partitioning,
        [I18NInformation(24221)]
        Ethernet,
        [I18NInformation(20440)]
        CCI,
        [I18NInformation(20441)]
        CCO,
        SecuredAccessOptions,
        [I18NInformation(25076)]
        OutdoorDaylightHarvesting,
        /// <summary>
        /// Carries the same I18N number, 19557, as AdditionalFunctionType.EmergencyLights.
        /// </summary>
        [I18NInformation(19557)]
        EmergencyLights,
        [I18NInformation(33110)]
        NaturalShow,
        [I18NInformation(54)]
        FloorPlan,
        [I18NInformation(4263)]
        BACnetIntegration,
        [I18NInformation(18414)]
        GreenGlance,
        [I18NInformation(18415)]
        AdvancedSequencing,
        PersonnaPC,
        MobileControl,
        HotSOSIntegration,
        LightFunctions,
        ShadeFunctions,
        RemoteFunctions,
        WallControlFunctions,
        LightsAutoOn,
        LightsAutoOff,
        Occupancy,
        Vacancy,
        TimeClock,
        /// <summary>
        /// Implicit value 33, counting from None = 0; AreaTemplateType.Hyperion is 5, so these
        /// values do not line up either.
        /// </summary>
        Hyperion,
        [I18NInformation(35121)]
        NaturalLightOptimizer,
        [I18NInformation(21341)]
        HyperionOverride,
        [I18NInformation(421)]
        Daylight,
        Shadow,
        OccVacAdvancedSettings,
        [I18NInformation(25676)]
        Receptacles,
        [I18NInformation(13266)]
        Temperature,
        AutoControlTemperature,
        AutoControlShade,
        /// <summary>
        /// Shares I18N number 26715 with AreaTemplateType.GuestPresenceDetection.
        /// </summary>
        [I18NInformation(26715)]
        GuestPresenceDetection,
        [I18NInformation(26714)]
        GPDPropertyManagement,
        [I18NInformation(26712)]
        GPDDayNightWelcomScene,
        AfterHours,
        [I18NInformation(29094)]
        WhiteTuningLoads,
        [I18NInformation(35184)]
        OblaniaLoads,
        [I18NInformation(37420)]
        ColorTuningLoads,
        [I18NInformation(29685)]
        ManualShades,
        [I18NInformation(31440)]
        AlenaDrapery,
        /// <summary>
        /// Last member, implicit value 52. Appending after it is the only change that leaves every
        /// existing value in place.
        /// </summary>
        [I18NInformation(36652)]
        NLOShade,
        // members named by 007, written here; numbers not in the first commit
        ColorTuneAllLights,
        ShadePosition
    }

    /// <summary>
    /// Unknown = 0 is the default and the only member with no I18N number; ButtonByButton is 1,
    /// Template 2 and Manual 3.
    /// </summary>
    public enum ButtonGroupProgrammingType
    {
        Unknown,
        [I18NInformation(810)]
        ButtonByButton,
        [I18NInformation(811)]
        Template,
        [I18NInformation(21392)]
        Manual,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        BasicTemplateProgramming = 4,
        // members named by 047, written here; numbers not in the first commit
        Bridging = 8,
        GangControl = 9,
        NotSelected = 10,
        PomOverride = 11,
        SingleSwitch = 13,
        Toggle = 17,
        WalkAround = 18
    }

    public enum ButtonGroupObjectType
    {
        Unknown,
        PhysicalButtonGroup,
        DynamicKeypadButtonGroup,
        PhantomKeypadButtonGroup,
        VoiceCommandButtonGroup,
    }

    /// <summary>
    /// The order differs from ButtonGroupObjectType: PhantomButton is 2 and DynamicKeypadButton is
    /// 3, but PhantomKeypadButtonGroup is 3 and DynamicKeypadButtonGroup is 2, so casting by number
    /// mixes up the kinds.
    /// </summary>
    public enum ButtonType
    {
        Unknown,
        PhysicalButton,
        PhantomButton,
        DynamicKeypadButton,
        VoiceCommandButton,
        // members named by 007, written here; numbers not in the first commit
        IrRaiseButton,
        IrStopButton,
        IrLowerButton
    }

    /// <summary>
    /// Values run from None = 0 to NaturalLightOptimizer = 13. NightLights has value 6 but carries
    /// the same I18N number, 3350, as None.
    /// </summary>
    public enum AreaTemplateType
    {
        [I18NInformation(3350)]
        None,
        [I18NInformation(17223)]
        TimeClock,
        [I18NInformation(13668)]
        OccVac,
        [I18NInformation(19517)]
        AfterHours,
        [I18NInformation(19482)]
        DaylightHarvesting,
        [I18NInformation(36636)]
        Hyperion,
        [I18NInformation(3350)]
        NightLights,
        ManualLightControls,
        ManualShadeControls,
        SecuredAccessOption,
        OutdoorDaylightHarvesting,
        [I18NInformation(26715)]
        GuestPresenceDetection,
        ColorTempertaureControls,
        [I18NInformation(36635)]
        NaturalLightOptimizer,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Occupancy = 14,
        // members named by 047, written here; numbers not in the first commit
        AdditionalFunctionalSettings = 15,
        AutoOffSettings = 16,
        AutoOnSettings = 17,
        ColorTemperature = 18,
        HyperionAndCcoFixtureControl = 21,
        HyperionNLOControl = 22,
        LightColumn = 23,
        Lights = 24,
        LightsAutoOn15Minutes = 25,
        LightsAutoOn1Minute = 26,
        ManualControl = 27,
        ManualShadeControlsSettings = 28,
        MultipleZones = 29,
        NoAreaTemplateType = 30,
        QSAC = 31,
        SecuredAccess = 32,
        SequenceOfOperationSettings = 33,
        ShadeColumn = 34
    }

    /// <summary>
    /// Implicit values run 0 to 8. Names such as WorkSurfaceHeight match properties of
    /// IHyperionWorkEnvironmentSettingProperties, but nothing in this enum links the two.
    /// </summary>
    public enum AreaHyperionSettingProperty
    {
        [I18NInformation(25658)]
        WorkSurfaceHeight,
        [I18NInformation(7859)]
        MaxSunlightPenetration,
        [I18NInformation(24240)]
        MinTimeInShadeMovement,
        [I18NInformation(23243)]
        ShadeMovement,
        [I18NInformation(25524)]
        ManualOverride,
        [I18NInformation(26018)]
        StartHyperion,
        [I18NInformation(26019)]
        EndHyperion,
        [I18NInformation(26020)]
        HyperionScheduleEnds,
        [I18NInformation(26698)]
        HyperionSensitivity,
        // members named by 047, written here; numbers not in the first commit
        HyperionInterimControl = 13,
        HyperionWorkingEndTime = 16,
        HyperionWorkingStartTime = 17
    }

    public enum AreaSceneButtonGroupTemplateAreasToControl
    {
        Unknown,
        SameAreaAsTheControl,
        MultipleAreasOrAreasWhereTheControlIsNotLocated,
        // members named by 007, written here; numbers not in the first commit
        NONE,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Home = 4
    }

    /// <summary>
    /// Unlike most Unknown members in this file, this one carries an I18N number, 13352.
    /// </summary>
    public enum ChangeOverType
    {
        [I18NInformation(13352)]
        Unknown,
        [I18NInformation(13353)]
        ChangeoverWithCool,
        [I18NInformation(13355)]
        ChangeoverWithHeat,
    }

    /// <summary>
    /// The byte underlying type limits values to 0–255; the members run from Unknown = 0 to Quad =
    /// 5.
    /// </summary>
    public enum AreaType : byte
    {
        Unknown,
        Leaf,
        Campus,
        Building,
        Floor,
        Quad,
    }

    /// <summary>
    /// Each explicit value equals the number in the member's name, so casting 2 gives AREA_TWO,
    /// while 3 gives a value that matches no member.
    /// </summary>
    public enum AdjacentAreaNumber
    {
        NONE = 0,
        AREA_ONE = 1,
        AREA_TWO = 2,
    }

    public enum BlipTimeOffset : byte
    {
        [I18NInformation(13977)]
        BlipAuto,
        [I18NInformation(13978)]
        BlipAlways,
        [I18NInformation(13979)]
        BlipNever,
    }

    /// <summary>
    /// The explicit values are 0 and 6 rather than 0 and 1. Casting a list index such as 1
    /// therefore yields an unnamed value, and any numeric conversion must use 0 and 6.
    /// </summary>
    public enum BlipWidth : byte
    {
        [I18NInformation(13980)]
        BlipWidth1 = 0,
        [I18NInformation(13981)]
        BlipWidth2 = 6,
    }

    /// <summary>
    /// Each ramp-down step is exactly 3 above its ramp-up counterpart, for example
    /// RampDownStopStepNumber 5 against RampUpStopStepNumber 2. The two mid steps carry no I18N
    /// number.
    /// </summary>
    public enum BasicNaturalShowStepNumber : byte
    {
        [I18NInformation(33135)]
        RampUpStartStepNumber,
        RampUpMidStepNumber,
        [I18NInformation(33136)]
        RampUpStopStepNumber,
        [I18NInformation(33137)]
        RampDownStartStepNumber,
        RampDownMidStepNumber,
        [I18NInformation(33138)]
        RampDownStopStepNumber,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        BottomStep = 10,
        MidStep = 11,
        RampDownEndStep = 12,
        RampUpEndStep = 13,
        TopStep = 14,
        // named by 016's NaturalShowStepMockObject (the day/night show's two steps); numbers not in the first commit
        DaytimeStep = 15,
        NightTimeStep = 16,
        // members named by 047, written here; numbers not in the first commit
        Step1 = 17,
        Step2 = 18,
        Step3 = 19,
        Step4 = 20,
        Step5 = 21,
        Step6 = 22
    }

    public enum CriteriaTimeRange
    {
        StartTime,
        EndTime,
    }

    public enum AccessoryDimmerType
    {
        RemoteDimmers,
        Switch,
    }

    public enum BlankingPulse
    {
        BlankingPulse1,
        BlankingPulse2,
    }

    /// <summary>
    /// Matches ContactClosureInputType on Unknown = 0 and Maintained = 1, but its value 2 is Pulsed
    /// rather than Momentary, and none of its members carries an I18N number.
    /// </summary>
    public enum ContactClosureOutputType
    {
        Unknown,
        Maintained,
        Pulsed,
    }

    public enum ContactClosureInputType
    {
        Unknown,
        [I18NInformation(202)]
        Maintained,
        [I18NInformation(20754)]
        Momentary,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        One = 3,
        Two = 4,
        // members named by 047, written here; numbers not in the first commit
        Undefined = 5
    }

    /// <summary>
    /// Numbering starts at 1, so default(ContactDescriptionType) is 0, which matches no member.
    /// Values run from Architect = 1 to SystemsProvider = 14.
    /// </summary>
    public enum ContactDescriptionType
    {
        [I18NInformation(12708)]
        Architect = 1,
        [I18NInformation(12709)]
        Client,
        [I18NInformation(12710)]
        Dealer,
        [I18NInformation(12711)]
        ElectricalContractor,
        [I18NInformation(12712)]
        ElectricalEngineer,
        [I18NInformation(12713)]
        GeneralContractor,
        [I18NInformation(12714)]
        Jobsite,
        [I18NInformation(12715)]
        LightingDesigner,
        [I18NInformation(12716)]
        BelridorSales,
        [I18NInformation(12717)]
        Installer,
        [I18NInformation(12718)]
        InteriorDesigner,
        [I18NInformation(12719)]
        Rep,
        [I18NInformation(12720)]
        SystemDesigner,
        [I18NInformation(12721)]
        SystemsProvider,
        // members named by 047, written here; numbers not in the first commit
        BILLING = 15,
        BelridorContact = 16,
        BelridorRepresentative = 17,
        Contractor = 18,
        EndCustomer = 19,
        INSTALLERSITE = 20,
        Manufacturer = 21,
        OWNERSITE = 22,
        Representative = 23
    }

    /// <summary>
    /// The explicit values 1 to 3 leave 0 unnamed, and Unicode carries no I18N number.
    /// </summary>
    public enum CommandFormatType
    {
        [I18NInformation(17797)]
        ASCII = 1,
        [I18NInformation(17798)]
        Hex = 2,
        Unicode = 3,
        // members named by 047, written here; numbers not in the first commit
        ASCIIText = 4,
        IRClass2 = 5
    }

    /// <summary>
    /// None = 0, so a zero-initialized value reads as None; the named errors run from 1 to 6.
    /// </summary>
    public enum CommandLineError
    {
        None,
        DBFileNotFound,
        ProjectImportFailed,
        ConversionFailed,
        DatabaseUpdateFailed,
        ProjectExportFailed,
        FabricTypeUpdateFailed,
        // members named by 007, written here; numbers not in the first commit
        FileNotPresent,
        NoError,
        ShadeFabricTypeVersionNotSupported,
        ConversionException,
        ExportException
    }
    #endregion

    /// <summary>
    /// Each member is a distinct power of two from 1 up to 65536 (bit 16), so sets combine with |
    /// and are tested with &amp; or HasFlag. For example, Sequences | CCI is 1 | 128 = 129.
    /// HasFlag(None) returns true for any value, because None is 0. The int underlying type leaves
    /// bits 17 to 30 free for new members.
    /// </summary>
    [Flags]
    public enum AdditionalFunctionType
    {
        None = 0,
        [I18NInformation(19548)]
        Sequences = 1,
        [I18NInformation(19549)]
        ZoneToggle = 2,
        [I18NInformation(19550)]
        TimeClockEnableDisable = 4,
        [I18NInformation(19551)]
        PanicMode = 8,
        [I18NInformation(19552)]
        LockOut = 16,
        [I18NInformation(19553)]
        Partitioning = 32,
        [I18NInformation(19554)]
        Ethernet = 64,
        [I18NInformation(19555)]
        CCI = 128,
        [I18NInformation(19556)]
        CCO = 256,
        [I18NInformation(19557)]
        EmergencyLights = 512,
        [I18NInformation(20789)]
        SecuredAccessOption = 1024,
        [I18NInformation(25076)]
        OutdoorDaylightHarvesting = 2048,
        [I18NInformation(25667)]
        Receptacles = 4096,
        [I18NInformation(19967)]
        PersonnaPC = 8192,
        [I18NInformation(33110)]
        NaturalShow = 16384,
        [I18NInformation(33730)]
        OblaniaWarmDim = 32768,
        [I18NInformation(36854)]
        WeatherAwareNLO = 65536,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Template = 262144
    }

    public enum AutoFirmwareUpgradeConfigurationType
    {
        Disabled,
        Scheduled,
        RentableSpaceStateBased,
        // members named by 047, written here; numbers not in the first commit
        AutoUpgradeOnRentableSpaceEmptinessDetect = 3
    }

    /// <summary>
    /// Visible only inside this assembly. Because numbering starts at 1, an uninitialized field
    /// holds 0, which is neither Available nor Used.
    /// </summary>
    internal enum ColorAvailability
    {
        Available = 1,
        Used = 2,
    }

    /// <summary>
    /// Unknown = 0 and NoError = 1, so a zero-initialized value reads as Unknown, not NoError.
    /// </summary>
    public enum ConnectionErrorCode
    {
        Unknown,
        NoError,
        [I18NInformation(25465)]
        MaxLimitExceeded,
        [I18NInformation(27484)]
        IncompatibleConnection,
        [I18NInformation(25467)]
        AlreadyAssigned,
        [I18NInformation(31393)]
        NotImplemented,
        // members named by 047, written here; numbers not in the first commit
        AlreadyConnected = 6,
        AssociatedDeviceAlreadyConnected = 8,
        CircuitNotCompatible = 9,
        ConnectedTo = 10,
        ConnectionAdditionalInfoNeeded = 11,
        ConnectionNotAvailable = 12,
        ConnectionNotPossible = 13,
        DeviceAlreadyConnected = 15,
        DeviceOrConnectorNotSelected = 16,
        Duplicate = 17,
        ErrorInDirectConnection = 18,
        EthernetConnectionsNumberExceeded = 19,
        Fail = 20,
        InvalidEthernetConnection = 21,
        NotConnectable = 22,
        SameController = 24,
        SourceOrDestinationDeviceIsMissing = 25,
    }

    /// <summary>
    /// Bits 0 to 2 give Direct = 1, Child = 2 and Parent = 4. A value affected both directly and
    /// through a parent is Direct | Parent = 5.
    /// </summary>
    [Flags]
    public enum AffectedByType
    {
        None = 0,
        Direct = 1 << 0,
        Child = 1 << 1,
        Parent = 1 << 2,
    }

    public enum AnnotationType
    {
        None,
        [I18NInformation(32754)]
        OblaniaDefaultZeroToTen,
        [I18NInformation(32755)]
        OblaniaDefaultCCI_CCO,
        [I18NInformation(32756)]
        OblaniaDefaultDMXOut,
        // members named by 007, written here; numbers not in the first commit
        OblaniaNetMacro,
        OblaniaNetBlock,
        MachineTemplate,
        // members named by 047, written here; numbers not in the first commit
        Undefined = 7
    }

    /// <summary>
    /// One bit per role, so one object can hold several roles at once; ConnectableOwner |
    /// Connectable is 2 | 4 = 6.
    /// </summary>
    [Flags]
    public enum ConnectionObjectType
    {
        None = 0,
        ConnectionOwner = 1 << 0,
        ConnectableOwner = 1 << 1,
        Connectable = 1 << 2,
    }

    /// <summary>
    /// Each member holds one bit, from LightingLevel = 1 (bit 0) to NLOState (bit 31), together
    /// with a separate BACNetPropertyValue number. For bits 0 to 29 that number is the bit position
    /// plus 2. For example, PowerSavingsBySchedules is bit 28 with value 30. There is no None
    /// member, so an empty set, 0, has no name.
    /// </summary>
    [Flags]
    public enum BACnetAreaPropertyType : uint
    {
        [I18NInformation(6019)]
        [BACNetPropertyValue(2)]
        LightingLevel = 1,
        [I18NInformation(6020)]
        [BACNetPropertyValue(3)]
        LightingState = 2,
        [I18NInformation(6021)]
        [BACNetPropertyValue(4)]
        LightingScene = 4,
        [I18NInformation(6022)]
        [BACNetPropertyValue(5)]
        DaylightingEnabled = 8,
        [I18NInformation(6023)]
        [BACNetPropertyValue(6)]
        DaylightingLevel = 16,
        [I18NInformation(6024)]
        [BACNetPropertyValue(7)]
        PermanentltDisabledOccupancy = 32,
        [I18NInformation(6025)]
        [BACNetPropertyValue(8)]
        OccupancyState = 64,
        [I18NInformation(941)]
        [BACNetPropertyValue(9)]
        UnOccupiedLevel = 128,
        [I18NInformation(940)]
        [BACNetPropertyValue(10)]
        OccupiedLevel = 256,
        [I18NInformation(6026)]
        [BACNetPropertyValue(11)]
        AdditionalOccupiedTimeout = 512,
        [I18NInformation(6027)]
        [BACNetPropertyValue(12)]
        LoadShedAllowed = 1024,
        [I18NInformation(6028)]
        [BACNetPropertyValue(13)]
        LoadShedGoal = 2048,
        [I18NInformation(6029)]
        [BACNetPropertyValue(14)]
        OccupancyMode = 4096,
        [I18NInformation(6030)]
        [BACNetPropertyValue(15)]
        NumberOfLampFailures = 8192,
        [I18NInformation(6031)]
        [BACNetPropertyValue(16)]
        NumberOfDeviceNotResponding = 16384,
        /// <summary>
        /// Bit 15 (32768), paired with property value 17 under the bit-plus-2 pattern.
        /// </summary>
        [I18NInformation(10017)]
        [BACNetPropertyValue(17)]
        HyperionEnabled = 32768,
        [I18NInformation(30130)]
        [BACNetPropertyValue(18)]
        LightingPowerUsed = 65536,
        [I18NInformation(30131)]
        [BACNetPropertyValue(19)]
        MaximumLightingPowerAvailable = 131072,
        [I18NInformation(30132)]
        [BACNetPropertyValue(20)]
        RoofMountCloudyDaySensorAreaStatus = 262144,
        [I18NInformation(30117)]
        [BACNetPropertyValue(21)]
        RadioWindowSensorDarkOverrideState = 524288,
        [I18NInformation(30118)]
        [BACNetPropertyValue(22)]
        LightLevelDiscrepancy = 1048576,
        [I18NInformation(30119)]
        [BACNetPropertyValue(23)]
        NumberofWirelessInputDeviceFailures = 2097152,
        [I18NInformation(30120)]
        [BACNetPropertyValue(24)]
        RadioWindowSensorBrightOverrideState = 4194304,
        [I18NInformation(30129)]
        [BACNetPropertyValue(25)]
        NumberofLoadswithLampsNearingEndofLife = 8388608,
        [I18NInformation(30121)]
        [BACNetPropertyValue(26)]
        PowerSavingsByLoadShedding = 16777216,
        [I18NInformation(30122)]
        [BACNetPropertyValue(27)]
        PowerSavingsByTuning = 33554432,
        [I18NInformation(30123)]
        [BACNetPropertyValue(28)]
        PowerSavingsByDayLighting = 67108864,
        [I18NInformation(30124)]
        [BACNetPropertyValue(29)]
        PowerSavingsByOccupancyVacancy = 134217728,
        [I18NInformation(30125)]
        [BACNetPropertyValue(30)]
        PowerSavingsBySchedules = 268435456,
        [I18NInformation(30126)]
        [BACNetPropertyValue(31)]
        PowerSavingsByPersonalControl = 536870912,
        /// <summary>
        /// Bit 30 is paired with 200 rather than 32, so the bit-plus-2 pattern stops here.
        /// </summary>
        [I18NInformation(6780)]
        [BACNetPropertyValue(200)]
        ShadeLevel = 1073741824,
        /// <summary>
        /// 2147483648 is 1u &lt;&lt; 31, which exceeds int.MaxValue (2147483647), so the enum needs
        /// its uint base. With this member all 32 bits are in use, and a further member would need
        /// a wider type.
        /// </summary>
        [I18NInformation(37689)]
        [BACNetPropertyValue(202)]
        NLOState = 2147483648,
        // members named by 007, written here; numbers not in the first commit
        NotSet = 0,
        Lighting = 2147483650,
        Shading = 2147483651,
        UnoccupiedSetback = 2147483652
    }

    /// <summary>
    /// The explicit values 0 and 1 equal the implicit ones, so reordering the members would not
    /// change them.
    /// </summary>
    public enum BACnetObjectInstanceType
    {
        Level = 0,
        CCT = 1,
    }

    /// <summary>
    /// NormallyClosed (2) and NormallyClosed_DeviceManaged (3) carry the same I18N number, 201, and
    /// differ only in their numeric value.
    /// </summary>
    public enum ContactNormalState
    {
        Unknown,
        [I18NInformation(200)]
        NormallyOpen,
        [I18NInformation(201)]
        NormallyClosed,
        [I18NInformation(201)]
        NormallyClosed_DeviceManaged,
        // members named by 014, written here; numbers not in the first commit
        Programmable = 4,
        PullUp = 5,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        OpenMomentary = 6,
        // members named by 047, written here; numbers not in the first commit
    }

    /// <summary>
    /// Every member, including Unknown, carries an I18N number; Floorplan shares number 54 with
    /// AreaItemType.FloorPlan.
    /// </summary>
    public enum BackgroundType : byte
    {
        [I18NInformation(7884)]
        Unknown,
        [I18NInformation(13594)]
        Default,
        [I18NInformation(28507)]
        Generic,
        [I18NInformation(54)]
        Floorplan,
        [I18NInformation(28510)]
        Perimeter,
        // members named by 007, written here; numbers not in the first commit
        Sheet,
    }

    public enum ControlCustomImageType
    {
        Circle,
        Square,
        Rectangle,
        Ellipse,
        BaseCircle = 4,
        HalfCircle = 5,
        // named by 058, written here; numbers not in the first commit
        Oval = 6,
        // members named by 047, written here; numbers not in the first commit
        Area = 8,
        RiserPanelTypicalLayerIcon = 9
    }

    public enum ControlImageType
    {
        Static,
        Custom,
    }

    public enum CanvasImageType
    {
        Unknown,
        Interface,
        SystemTypeIcon,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        Default = 3,
        Fixture = 4,
        ProductFamilyImage = 5,
        System = 6,
        SystemType = 7,
    }

    public enum ActionStatus
    {
        Unknown,
        InProgress,
        Successful,
        Failed,
        // members named by 047, written here; numbers not in the first commit
        None = 7,
        NotStarted = 9
    }

    /// <summary>
    /// There is no Unknown member, so the default, 0, is NeedsValidation; Invalid is 3 and
    /// InvalidMismatchedEnvironment is 4.
    /// </summary>
    public enum ConfigurationValidationStatus
    {
        NeedsValidation,
        Orderable,
        Draft,
        Invalid,
        InvalidMismatchedEnvironment,
    }

    public enum AreaGroupType
    {
        None,
        ParentArea,
        Custom,
    }

    /// <summary>
    /// None = 0, followed by Floor = 1 through Scene = 13 in declaration order.
    /// </summary>
    public enum AsBuiltResolveType
    {
        None,
        Floor,
        Area,
        ShadeFixture,
        ShadeSwitchleg,
        DeviceTemplate,
        Enclosure,
        ControlStation,
        Sensors,
        Receptacle,
        SwitchLeg,
        Connections,
        Project,
        Scene,
        // members named by 047, written here; numbers not in the first commit
        AddNewObject = 14,
        Load = 15
    }

    /// <summary>
    /// Unknown = 0 has no I18N number; Success is 1 and the six failure kinds are 2 to 7.
    /// </summary>
    public enum AutomaticDimmerAndPowerBoosterSelectionResultType
    {
        Unknown,
        [I18NInformation(10670)]
        Success,
        [I18NInformation(10671)]
        UnsupportedWattageUnsupportedPowerBoosters,
        [I18NInformation(10672)]
        UnsupportedWattageNonNeutralDeviceType,
        [I18NInformation(10676)]
        UnsupportedWattageNonNeutralDeviceTypeTryNeutral,
        [I18NInformation(10673)]
        UnsupportedWattageNoDimmerSelection,
        [I18NInformation(10674)]
        UnsupportedZoneWattageUnsupportedPowerBoosters,
        [I18NInformation(10675)]
        UnsupportedDeviceWattageUnsupportedPowerBoosters,
    }

    /// <summary>
    /// XP = 1 starts the numbering, so Dimming is 2 and QuakerParrot is 8, and 0 matches no member.
    /// </summary>
    public enum CCPPanelContainedModelType
    {
        XP = 1,
        Dimming,
        ELV,
        Adaptive,
        Motor,
        Fan,
        CircuitSelector,
        QuakerParrot,
        // members named by 047, written here; numbers not in the first commit
        DimmingModule = 9,
        ELVModule = 10,
        FanSpeedModule = 11,
        MAXSWCount = 12,
        TVM = 13,
        VLEDModule = 14
    }

    /// <summary>
    /// An internal callback taking the Area involved, usable only within this assembly;
    /// AreaUnassociated below has the same shape.
    /// </summary>
    internal delegate void AreaAssociated(Area area);

    internal delegate void AreaUnassociated(Area area);

    /// <summary>
    /// Follows the (sender, e) shape of .NET event handlers, with
    /// AssignmentCommandParameterChangedEventArgs as the argument type.
    /// </summary>
    public delegate void AssignmentCommandParameterChangedEventHandler(object sender, AssignmentCommandParameterChangedEventArgs e);

    /// <summary>
    /// Takes a parameter type and an int value and returns an int; the result depends entirely on
    /// the method bound to the delegate.
    /// </summary>
    public delegate int AssignmentCommandParameterFetch(AssignmentCommandParameterType parameterType, int parameterValue);
}
