/*
 * Defines FamilyType, the list of device family categories the tool uses, from keypad lines and
 * power panels to sensors, hubs and third-party equipment. Every member carries an I18NInformation
 * attribute with two ResId values, the first being OP, QSTAR or PRODUCTS. Numbering is mostly
 * implicit, counting up from Unknown at 0. Explicit values are pinned at BusSupply and from
 * myRoomControlUnit onward, which leaves gaps at 42 and at 117 to 119. Later implicit members
 * follow from the position of earlier ones, so moving, inserting or removing a member above a pin
 * renumbers everything between it and that pin.
 */
#region Using Directives Region
using Belridor.Gulliver.Infrastructure.I18N;
#endregion
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  /// <summary>
  /// The enum is not marked [Flags], so every member, All included, is a single value rather than a
  /// bit combination, and default(FamilyType) is Unknown.
  /// </summary>
  public enum FamilyType
  {
    /// <summary>
    /// Unknown takes the implicit value 0, and each following member without an explicit value is
    /// one more than the member before it, so Maestro is 1, TableTop 2 and SeeTouch 3.
    /// </summary>
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_UNKNOWN)]
    Unknown,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_MAESTRO)]
    Maestro,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_TABLETOP)]
    TableTop,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_SEETOUCH)]
    SeeTouch,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_VIERTI)]
    Vierti,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_PICO)]
    Pico,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_QSGRAFIKEYE)]
    QSGrafikEye,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_SEETOUCH_EURO)]
    SeeTouchEuro,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_ECOSYSTEM)]
    EcoSystem,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_ACCESSORY)]
    Accessory,
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_VISOR_CONTROL_TRANSMITTER)]
    VisorControlTransmitter,
    /// <summary>
    /// From Hybrid on, many attributes use ResId.QSTAR as the first identifier instead of ResId.OP,
    /// but the choice changes member by member further down, so check each neighbouring attribute
    /// when adding a member.
    /// </summary>
    [I18NInformation(ResId.QSTAR, ResId.HYBRID)]
    Hybrid,
    [I18NInformation(ResId.QSTAR, ResId.VAREO)]
    Vareo,
    [I18NInformation(ResId.QSTAR, ResId.NOVA_TSTAR)]
    NovaTStar,
    [I18NInformation(ResId.QSTAR, ResId.NOVA)]
    Nova,
    [I18NInformation(ResId.QSTAR, ResId.CENTURION)]
    Centurion,
    [I18NInformation(ResId.QSTAR, ResId.ATHENA)]
    Athena,
    [I18NInformation(ResId.QSTAR, ResId.DIVA)]
    Diva,
    [I18NInformation(ResId.QSTAR, ResId.LYNEO_LX)]
    LyneoLx,
    [I18NInformation(ResId.QSTAR, ResId.SKYLARK)]
    Skylark,
    [I18NInformation(ResId.QSTAR, ResId.OSPREY)]
    Osprey,
    [I18NInformation(ResId.QSTAR, ResId.ABELLA)]
    Abella,
    [I18NInformation(ResId.QSTAR, ResId.CEANA)]
    Ceana,
    [I18NInformation(ResId.QSTAR, ResId.ARIADNI)]
    Ariadni,
    [I18NInformation(ResId.QSTAR, ResId.GLYDER)]
    Glyder,
    [I18NInformation(ResId.QSTAR, ResId.ROTARY)]
    Rotary,
    [I18NInformation(ResId.QSTAR, ResId.CREDENZA)]
    Credenza,
    [I18NInformation(ResId.QSTAR, ResId.ATTACHE)]
    Attache,
    [I18NInformation(ResId.QSTAR, ResId.SOLINA)]
    Solina,
    [I18NInformation(ResId.QSTAR, ResId.LYNEO)]
    Lyneo,
    [I18NInformation(ResId.QSTAR, ResId.RANIA)]
    Rania,
    [I18NInformation(ResId.QSTAR, ResId.RANIA_IR)]
    RaniaIR,
    [I18NInformation(ResId.QSTAR, ResId.POWERPANEL)]
    PowerPanel,
    /// <summary>
    /// Interface (33) is one of the few members whose attribute uses ResId.PRODUCTS as the first
    /// identifier.
    /// </summary>
    [I18NInformation(ResId.PRODUCTS, ResId.OBJECT_INTERFACE)]
    Interface,
    [I18NInformation(ResId.QSTAR, ResId.PROCESSOR)]
    Processor,
    [I18NInformation(ResId.QSTAR, ResId.POWERSUPPLY)]
    PowerSupply,
    /// <summary>
    /// Occupancy (36) and Vacancy (37) are separate values, and the combined
    /// OccupancyVacancyDONOTUSETHIS appears much later as 69.
    /// </summary>
    [I18NInformation(ResId.OP, ResId.QUANTUM_OCCUPANCY)]
    Occupancy,
    [I18NInformation(ResId.QSTAR, ResId.VACANCY)]
    Vacancy,
    [I18NInformation(ResId.OP, ResId.DAYLIGHT_IR)]
    DaylightIR,
    [I18NInformation(ResId.QSTAR, ResId.IR)]
    IR,
    [I18NInformation(ResId.QSTAR, ResId.PARTITION)]
    Partition,
    [I18NInformation(ResId.QSTAR, ResId.PLUGIN)]
    PlugIn,
    /// <summary>
    /// BusSupply is pinned to 43 although the member before it, PlugIn, is 41, so no member has the
    /// value 42. Inserting two members anywhere above this line would push PlugIn to 43 and give
    /// two names the same number, which C# allows without error; Enum.ToString then returns only
    /// one of the names for that value.
    /// </summary>
    [I18NInformation(ResId.QSTAR, ResId.BUS_SUPPLY)]
    BusSupply = 43,
    /// <summary>
    /// Dimmer resumes implicit numbering from the pin, so it is 44, Esn is 45, Fan is 46, and so on
    /// down the list.
    /// </summary>
    [I18NInformation(ResId.QSTAR, ResId.DIMMER)]
    Dimmer,
    [I18NInformation(ResId.OP, ResId.ESN)]
    Esn,
    [I18NInformation(ResId.QSTAR, ResId.FAN)]
    Fan,
    [I18NInformation(ResId.QSTAR, ResId.FILTERCHOKE)]
    FilterChoke,
    [I18NInformation(ResId.QSTAR, ResId.INTERNATIONAL_DAYLIGHT)]
    InternationalDaylight,
    [I18NInformation(ResId.OP, ResId.INTERNATIONAL_ESN)]
    InternationalEsn,
    [I18NInformation(ResId.QSTAR, ResId.INTERNATIONAL_QSM)]
    InternationalQsm,
    [I18NInformation(ResId.QSTAR, ResId.LVE)]
    LowVoltageEnclosure,
    [I18NInformation(ResId.QSTAR, ResId.MODULE_INTERFACE)]
    ModuleInterface,
    [I18NInformation(ResId.QSTAR, ResId.POWERMODULE)]
    PowerModule,
    [I18NInformation(ResId.OP, ResId.POWERPACK)]
    PowerPack,
    [I18NInformation(ResId.QSTAR, ResId.QSM)]
    Qsm,
    /// <summary>
    /// RemotePowerPanel (56) uses the same ResId pair as PowerPanel (32), so anything looked up
    /// from the attribute alone gives both members the same resource.
    /// </summary>
    [I18NInformation(ResId.QSTAR, ResId.POWERPANEL)]
    RemotePowerPanel,
    [I18NInformation(ResId.QSTAR, ResId.RPM)]
    Rpm,
    [I18NInformation(ResId.QSTAR, ResId.SEETOUCH_HWQS)]
    SeeTouchHwqs,
    [I18NInformation(ResId.QSTAR, ResId.WALLPLATE)]
    Wallplate,
    [I18NInformation(ResId.QSTAR, ResId.WLB)]
    WireLandingBoard,
    [I18NInformation(ResId.QSTAR, ResId.INTERNATIONAL_OCCUPANCY)]
    InternationalOccupancy,
    [I18NInformation(ResId.OP, ResId.FXEDIT_TEMPERATURE)]
    Temperature,
    [I18NInformation(ResId.OP, ResId.TEMPSENSING)]
    SeeTempKeypad,
    [I18NInformation(ResId.OP, ResId.PHANTOM)]
    PhantomKeypad,
    [I18NInformation(ResId.QSTAR, ResId.DYNAMICKEYPAD)]
    DynamicKeypad,
    [I18NInformation(ResId.OP, ResId.DAYLIGHT)]
    Daylight,
    [I18NInformation(ResId.QSTAR, ResId.SYSTEM)]
    System,
    [I18NInformation(ResId.QSTAR, ResId.WALLBOX_POWERMODULE)]
    WallboxPowerModule,
    /// <summary>
    /// OccupancyVacancyDONOTUSETHIS (69) is still an ordinary member. Removing it would shift every
    /// implicitly numbered member after it, LOS through Palladiom, down by one.
    /// </summary>
    [I18NInformation(ResId.QSTAR, ResId.OCCUPANCY_VACANCY_QSTAR_ONLY)]
    OccupancyVacancyDONOTUSETHIS,
    [I18NInformation(ResId.QSTAR, ResId.LOSENGE)]
    LOS,
    [I18NInformation(ResId.QSTAR, ResId.VIERTI_WALLPLATE)]
    WallplateVierti,
    [I18NInformation(ResId.QSTAR, ResId.BOOSTERINTERFACE)]
    BoosterInterface,
    [I18NInformation(ResId.QSTAR, ResId.THIRDPARTYDEVICE)]
    ThirdPartyDevice,
    [I18NInformation(ResId.PRODUCTS, ResId.FINDER_POWPACK)]
    PowPack,
    [I18NInformation(ResId.QSTAR, ResId.FINDERTHERMOSTAT)]
    Thermostat,
    /// <summary>
    /// Members from here through Palladiom are still numbered implicitly, so PicoWired is 76 and
    /// Palladiom is 116.
    /// </summary>
    [I18NInformation(ResId.OP, ResId.GE_N_PICO)]  // New Pico Wired System.
    PicoWired,
    [I18NInformation(ResId.OP, ResId.GEN_GRAFIKEYE)]  // New GRAFIK EYE OMX System.
    GRAFIKEyeOMX,
    [I18NInformation(ResId.PRODUCTS, ResId.NEW_OTHER)]  // Other type for new products.
    Other,
    [I18NInformation(ResId.OP, ResId.QUANTUM_SELECT)]  // Quantum Select
    QuantumSelect,
    [I18NInformation(ResId.OP, ResId.MAE_OCCUPANCY_SENSOR)]  // Maestro Occupancy Sensor
    MaestroOccupancySensor,
    [I18NInformation(ResId.OP, ResId.H48_DIMMER_INTERFACE)]  // H48_DIMMER_INTERFACE
    H48DimmerInterface,
    [I18NInformation(ResId.OP, ResId.WIRED_DIMMER)]  // WIRED_DIMMER
    WiredDimmer,
    [I18NInformation(ResId.OP, ResId.WIRED_WALLBOX)]  // WIRED_WALLBOX/Wall box closure
    WallboxClosure,
    [I18NInformation(ResId.OP, ResId.SIGNATURE_SERIES)]  // Seetouch Signature 5042 series
    SignatureSeries,
    [I18NInformation(ResId.OP, ResId.ARCHITRAVE)]
    Architrave,
    [I18NInformation(ResId.OP, ResId.LARGE_ARCHITRAVE)]
    LargeButtonArchitrave,
    [I18NInformation(ResId.OP, ResId.LIGHT_MGMT_HUB)]
    LightManagementHub,
    [I18NInformation(ResId.OP, ResId.SPEC_GRD_PNL)]
    SpecGradePanel,
    [I18NInformation(ResId.OP, ResId.Q96_INTEGRATOR)]
    Q96Integrator,
    [I18NInformation(ResId.OP, ResId.HWI_SEETOUCH)]
    SeeTouchHWI,
    [I18NInformation(ResId.OP, ResId.HWI_SIGNATURE_SERIES)]
    SignatureSeriesHWI,
    [I18NInformation(ResId.OP, ResId.HWI_ARCHITRAVE)]
    ArchitraveHWI,
    [I18NInformation(ResId.OP, ResId.HWI_LARGE_ARCHITRAVE)]
    LargeButtonArchitraveHWI,
    [I18NInformation(ResId.OP, ResId.HWI_SLIM_KEYPAD)]
    SlimHWI,
    [I18NInformation(ResId.OP, ResId.EURO_HWI)]
    EuropeanHWI,
    [I18NInformation(ResId.OP, ResId.LARGE_HWI)]
    LargeHWI,
    [I18NInformation(ResId.OP, ResId.SLIDER)]
    QSSlider,
    [I18NInformation(ResId.OP, ResId.EURO_BANG_OLUFSEN)]        // Bang and Olufsen trim
    EuropeanBangOlufsen,
    [I18NInformation(ResId.OP, ResId.SEETOUCH_BANG_OLUFSEN)]        // Bang and Olufsen trim for SeeTouch
    SeeTouchBangOlufsen,
    [I18NInformation(ResId.OP, ResId.SEETOUCH_INT_HWI)]
    SeeTouchInternationalHWI,
    [I18NInformation(ResId.OP, ResId.HWI_GRAFIKEYE)]
    HWIGrafikEye,
    [I18NInformation(ResId.OP, ResId.HWI_WALLBOX_POWER_MODULE)]
    HWIWallboxPowerModule,
    [I18NInformation(ResId.OP, ResId.RPK)]              //Din-Rail Panel
    DinRailPanel,
    [I18NInformation(ResId.OP, ResId.QFE)]          //Quantum front-end
    QuantumFrontEnd,
    [I18NInformation(ResId.OP, ResId.CUSTOM_QS_KEYPAD)]  // Custom QS Keypad
    CustomQSKeypad,
    [I18NInformation(ResId.OP, ResId.RELAY_MODULE)]
    RFRelayModule,
    [I18NInformation(ResId.OP, ResId.LOAD_INTF)]
    LoadInterface,
    [I18NInformation(ResId.OP, ResId.PHANTOM_HWI)]
    PhantomHWIKeypad,
    [I18NInformation(ResId.OP, ResId.CONTACT_CLOSURE_HWI)]
    ContactClosureHWI,
    /// <summary>
    /// All is the ordinary value 110 and not a union of the other members, because the enum has no
    /// [Flags].
    /// </summary>
    [I18NInformation(ResId.OP, ResId.FAMILYTYPE_ALL)]
    All,
    [I18NInformation(ResId.OP, ResId.CUSTOM_64B_KEYPAD)]
    CustomHWIKeypad,
    [I18NInformation(ResId.OP,ResId.H_KEYPAD)]//H
    HomeownerKeypad,
    [I18NInformation(ResId.OP, ResId.SHADE_CONTROLS)]
    ShadeControls,
    [I18NInformation(ResId.OP, ResId.GRAFIKT)]//T&Sliders
    GrafikT,
    [I18NInformation(ResId.OP, ResId.HQDRM)]
    DinRailModuleHospitality,
    [I18NInformation(ResId.OP, ResId.PALLADIOM)]//Palladiom
    Palladiom,
    /// <summary>
    /// myRoomControlUnit is pinned at 120 while Palladiom, just before it, is 116, so 117 to 119
    /// are unused. From here to the end every member has an explicit value.
    /// </summary>
    [I18NInformation(ResId.OP, ResId.MYROOMCONTROLUNIT)]//MyroomControl
    myRoomControlUnit = 120,

    /// <summary>
    /// Because these members have explicit values, reordering them keeps their numbers. A new
    /// member must be given an unused value so it does not duplicate an existing one.
    /// </summary>
    [I18NInformation(ResId.PRODUCTS, ResId.CONTACT_CLOSURE_DEVICES)]
    ContactClosureDevices = 121,

    [I18NInformation(ResId.OP, ResId.ENERGI_TP_HUB)]
    EnergiTriPakHub = 122,

    [I18NInformation(ResId.OP, ResId.QSP)]
    QSPanel = 123,

    [I18NInformation(ResId.OP, ResId.HI_LUME)]//Hi_Lume
    Hi_Lume = 124,

    [I18NInformation(ResId.OP, ResId.BELRIDOR_CONNECT_BRIDGE)]
    Belridor_Connect_Bridge = 125,

    [I18NInformation(ResId.OP, ResId.CLH)]
    CL_Hybrid = 126,

    [I18NInformation(ResId.OP, ResId.VIVEMAESTRO)]
    ViveMaestro = 127,

    [I18NInformation(ResId.OP, ResId.VIVEPOWPACK)]
    VivePowPack = 128,

    [I18NInformation(ResId.OP, ResId.THIRDPARTYACCESSORY)]
    ThirdPartyAccessory = 129,

    [I18NInformation(ResId.OP, ResId.DIN_RAIL_MODULEHOSPITALITY)]
    DinRailPowerModules = 130,

    [I18NInformation(ResId.OP, ResId.VIVERECEPTACLES)]
    ViveReceptacles = 131,

    [I18NInformation(ResId.OP, ResId.VIVE_SERVER)]
    ViveServer = 132,

    [I18NInformation(ResId.OP, ResId.ANTHEM)]
    InLineDevices = 133,

    [I18NInformation(ResId.OP, ResId.VIVEEMERGENCYPOWPACK)]
    ViveEmergencyPowPack = 134,

    [I18NInformation(ResId.OP, ResId.LIMELIGHTGATEWAY)]
    LimelightGateway = 135,

    [I18NInformation(ResId.OP, ResId.OBLANIA)]
    OblaniaEquipment = 136,

    [I18NInformation(ResId.OP, ResId.KETRAK)]
    OblaniaKeypad = 137,

    [I18NInformation(ResId.OP, ResId.ATHENA_HUB)]
    AthenaHub = 138,

    [I18NInformation(ResId.OP, ResId.ALISSE_KEYPAD)]
    AlisseKeypad = 139,

    [I18NInformation(ResId.OP, ResId.RFDSW)]
    RFDarter = 140,

    [I18NInformation(ResId.OP, ResId.SCARLETMACAWTOUCHSCREEN)]
    ScarletMacawTouchScreenKeypad = 141,

    [I18NInformation(ResId.OP, ResId.RFDR)]
    RFDarterHybridKeypads = 142,

    [I18NInformation(ResId.OP, ResId.VIERTI_KEYPADS)]
    ViertiKeypads = 143,

    [I18NInformation(ResId.OP, ResId.VIERTI_HYBRID_KEYPADS)]
    ViertiHybridKeypads = 144,

    [I18NInformation(ResId.OP, ResId.AVIENA_KEYPADS)]
    AvienaKeypads = 145,

    [I18NInformation(ResId.OP, ResId.VIERTI_HYBRID_SWITCHES)]
    ViertiHybridSwitches = 146,

    [I18NInformation(ResId.OP, ResId.BELRIDOR_LIGHTING_CONTROLS)]
    BelridorLightControls = 147,

    [I18NInformation(ResId.OP, ResId.BELRIDOR_LIGHTING_ACCESSORIES)]
    BelridorLightAccessories = 148,

    [I18NInformation(ResId.OP, ResId.COASTALSOURCE_VIANODE)]
    CoastalSourceViaNode = 149,

    [I18NInformation(ResId.OP, ResId.VIERTIACCESSORIES)]
    ViertiAccessories = 150,

    /// <summary>
    /// OrlunaEquipment has the highest value, 151. The trailing comma lets a new member be appended
    /// without editing this line.
    /// </summary>
    [I18NInformation(ResId.OP, ResId.ORLUNA00)]
    OrlunaEquipment = 151,

    // The members that the catalogue (036) names.
    InterferenceFilter = 152,
    // members named by 007, written here; numbers not in the first commit
    NotYetConfigured = 153,
    ClassicCasetaWallDimmerAndSwitch = 154,
    CasetaWirelessWallDimmerAndSwitch = 155,
    QsWirelessWallDimmer2Button = 156,
    QsWirelessWallDimmerAndSwitch = 157,
    MaestroWirelessWallDimmerAndSwitch = 158,
    MaestroWallDimmerandSwitch = 159,
    MaestroWirelessTabletopKeypad5Button = 160,
    QsWirelessTapTabletopKeypad5Button = 161,
    MaestroWirelessTabletopKeypad7Button = 162,
    QsSwitchWireBox = 163,
    MaestroColorTuningWallDimmerAndSwitch = 164,
    QsWirelessWallDimmerInternational = 165,
    MaestroWirelessTabletopKeypad10ButtonInternational = 166,
    MaestroWallWirelessDimmerAndSwitchInternational = 167,
    Gwe_wall_station = 168,
    PalladiomApartmentKeypad = 169,
    PalladiomThermostat = 170,
    CNvcsdk = 171,
    RadioPro = 172,
    RadioArchitrave = 173,
    PhantomDimmerArchitrave = 174,
    RadioLargeArchitrave = 175,
    PhantomDimmerLargeArchitrave = 176,
    CustomControl = 177,
    EngraverSeetouchAssembly = 178,
    RearSeetouch = 179,
    PalladiomKeypad = 180,
    Motif = 181,
    StelproKeypadSeries = 182,
    RadioRa3TuneUp = 183,
    RadioRA3MotionWall = 184,
    RadioRa3Timeclock = 185,
    RadioRa3Positioning = 186,
    QsInRwallAccessory = 187,
    ControlsWithTwoLevelsOfNightlightElectiveBacklight = 188,
    G3WallpodWithTwoLevelsOfNightlightElectiveBacklight = 189,
    G3WallpodWithTwoLevelsOfNightlightElectiveBacklightAndIcriEnabled = 190,
    G3WallpodWithTwoLevelsOfNightlightElectiveBacklightCcaAmUsa = 191,
    G3WallpodWithTwoLevelsOfNightlightElectiveBacklightIcriEnabledUsaCanadaAmb = 192,
    G3VivePlus = 193,
    IO6Keypad = 194,
    Minidim6MakerSeetouchAssemblyWithIco = 195,
    Minidim7MakerSeetouchAssemblyWithIco = 196,
    Minidim8MakerSeetouchAssemblyWithIco = 197,
    DWCA = 198,
    HO = 199,
    WeatherSense = 200,
    WeatherSenseInterim = 201,
    GenericDevice = 202,
    ECOSYSTEMDEVICE = 203,
    QsWirelessPremierKeypad = 204,
    QsPhantomWeaveIIKeypad = 205,
    QsWirelessKeypad = 206,
    BelridorOptionForRA2SelectSeeTouchKeypad = 207,
    BelridorOptionForRa2SeetouchMultiClickKeypad = 208,
    ExteriorKeypad = 209,
    Esi = 210,
    SeeTouchKeypad = 211,
    MyRoomBridge = 212,
    CustomQS = 213,
    PowPakSensorCeiling = 214,
    CcoModuleFamily = 215,
    OccupancySensorModuleLithiumInput = 216,
    MsiPir = 217,
    MsiPirCeiling = 218,
    PicoOccupancySensor_24V_Dc_Input = 219,
    PowPakSensor = 220,
    OPP = 221,
    MRF2LatchingRelayControlZone = 222,
    MRF2MaintainedRelayControlZone = 223,
    ControlStationDevice = 224,
    Load = 225,
    PhysicalModel = 226,
    CCOSTransform = 227,
    SwitchLegController = 228,
    ProjectValuesKeypadCategory = 229,
    FINGER_PAINTED_DIVA_FAB = 230,
    PowerSupplyModuleOblania = 231,
    SeeTouchQSTsliderCustomKeypad = 232,
    SeeTouchCustomButtonKitHybridQS = 233,
    HWICategory = 234,
    Hospitality_QS = 235,
    Resi_RKService = 236,
    UnSet = 237,
    LiteTouch_Wallstation = 238,
    EnclosureVetBasementPanels = 239,
    BackupBatteryEnclosure = 240,
    InvalidFamily = 241,
    LumaAuraSeries = 242,
    LuminaOccVacSeries = 243,
    // members named by 027, written here; numbers not in the first commit
    HW0206 = 244,
    HWBL25SK = 245,
    // members named by 009, written here; numbers not in the first commit
    WirelessControlInterface = 246,
    Arrays = 247,
    Battery = 248,
    // named by 033, written here; numbers not in the first commit
    AbsoluteFuture_VariableFrequencyDrive_6_32A_Dimmer_Switch = 249,
    AccessoryKeypad = 250,
    AnalogSignalLight_DALILight = 251,
    ArchitraveExtraTall = 252,
    BacklightColor = 253,
    BallastSensor = 254,
    BiPinDimmers = 255,
    BridgeForAccessoryKeypad = 256,
    CCT_SENSOR = 257,
    Caseta = 258,
    ColorTuningSeeTouch = 259,
    DALI = 260,
    DaliDimmerInterface_Switch = 261,
    DesignerPalladiom = 262,
    DimmerInterface = 263,
    DivaDimmers = 264,
    GrafikEye = 265,
    GrafikEyeQSProcessor = 266,
    GrafikTMultiZoneControlUnit = 267,
    HomeWorks = 268,
    HomeWorksQSandLSNES = 269,
    HoneywellHVAC = 270,
    HybridSeeTouchKeypads = 271,
    HybridSensor = 272,
    Janus = 273,
    KeypadSmartBridge_Belrolix = 274,
    LED = 275,
    LightFrequencyCorrectionSeeTouch = 276,
    MESSENGER_CCT_SENSOR = 277,
    MaestroDimmers = 278,
    MomentarySwitches = 279,
    NovaDimmers = 280,
    PalladiomSensorRange = 281,
    PalladiomTouchScreenDigitalKeypad = 282,
    PicoRemotes = 283,
    PlugInDevice = 284,
    PowPakQSNumeric = 285,
    QSWirelessReceivers = 286,
    RA3ArchitraveKeypad = 287,
    RA3HWIArchitraveKeypad = 288,
    RA3HWIArchitraveSlimKeypad = 289,
    RA3HWILargeButtonArchitraveKeypad = 290,
    RA3LargeButtonArchitraveKeypad = 291,
    Receptacles = 292,
    RepeaterForAccessoryKeypad = 293,
    SeeTouchHabitech = 294,
    SeeTouchHybridSensorSeeTouchQSWallStation = 295,
    SeeTouchHybridSensorWallStation = 296,
    SeeTouchHybridSensorWallStation_Advanced = 297,
    SeeTouchKeypad_TEN_Series = 298,
    SeeTouchQSSlider = 299,
    SeeTouchQuantumKeypad = 300,
    SeeTouchQuantumKeypad_TEN_Series = 301,
    SeeTouchQuantumTemperature = 302,
    SeeTouchQuantumTemperature_TEN_Series = 303,
    SeeTouchTabletop = 304,
    SeeTouchTabletopMiniKeypad = 305,
    SeeTouchTabletopTouchscreen_Advanced = 306,
    SeeTouchTabletop_Advanced = 307,
    SeeTouchTemperature = 308,
    SeeTouchTemperature_TEN_Series = 309,
    SeeTouchTouchscreenKeypad = 310,
    SeeTouchTouchscreenKeypad_TEN_Series = 311,
    SeeTouchTouchscreenTemperature = 312,
    SeeTouchTouchscreenTemperature_TEN_Series = 313,
    SeeTouchTranslucentRHS_Occupancy_TabletopKeypad = 314,
    SeeTouchTranslucentRHS_Occupancy_TabletopKeypad_Touchscreen = 315,
    SeeTouchTranslucentRHS_Occupancy_WallStation = 316,
    SeeTouchTranslucentRHS_Occupancy_WallStation_Touchscreen = 317,
    SeeTouchWallPanel = 318,
    SeeTouchWallPanelCasetaInterface = 319,
    SeeTouchWallPanelCompactVert = 320,
    SeeTouchWallPanelTouchscreen = 321,
    SeeTouchWallPanelTouchscreenCasetaInterface = 322,
    SerenaMotorizedShade = 323,
    SerenaShade = 324,
    SerenaTri = 325,
    SingleZoneDimmers = 326,
    Sliders = 327,
    SunnataDimmers = 328,
    SwitchedDevice = 329,
    VariableColorTemperatureSeeTouch = 330,
    VariableSpeedFanController = 331,
    WallPanel = 332,
    WallStation_Premium = 333,
    WifiPlugInDevice = 334,
    WirelessRelayModule = 335,
    // named by 018, written here; numbers not in the first commit
    BringOut = 336,
    FEED = 337,
    GulliverAvidSeeTouch = 338,
    GulliverHWIEuroSeeTouch = 339,
    GulliverHWIEuropeanKeypadOval = 340,
    GulliverHWIEuropeanKeypadSquare = 341,
    GulliverHWILargeButtonKeypad = 342,
    GulliverHWISeeTouchCustomKeypad = 343,
    GulliverHWISeeTouchOval = 344,
    GulliverHWISeeTouchOvalDay = 345,
    GulliverHWISlimButtonKeypad = 346,
    GulliverMarinoOvalDashes = 347,
    GulliverMarinoOvalPeriods = 348,
    GulliverMarinoRectDashes = 349,
    GulliverMarinoRectPeriods = 350,
    GulliverOtisSeeTouchCustomKeypad = 351,
    HWI_Architrave = 352,
    HWI_EuropeanKeypad = 353,
    HWI_LargeButtonKeypad = 354,
    HWI_M_Architrave = 355,
    HWI_SeeTouchKeypad = 356,
    HWQS_Architrave = 357,
    HWQS_EuroSeeTouch = 358,
    HWQS_EuropeanKeypad = 359,
    HWQS_LargeButtonKeypad = 360,
    HWQS_M_Architrave = 361,
    HWQS_SeeTouchCustomKeypad = 362,
    HWQS_SeeTouchGRX = 363,
    HWQS_SeeTouchKeypad = 364,
    HWQS_SlimButtonKeypad = 365,
    HomeWorksQSEuropeanKeypad = 366,
    Nautilus = 367,
    Nautilus2 = 368,
    None = 369,
    OKeypad = 370,
    TimeclockSeeTouch = 371,
    // named by 020 (the floor plan), written here; numbers not in the first commit
    VirtualStationPhoenix = 372,
    // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
    Control = 373,
    // members named by 047, written here; numbers not in the first commit
    ATransferControl = 374,
    ATransferModule = 375,
    ATransferreX_GRX_GRX_CSM = 376,
    AccessoryDevices = 377,
    AetherPico = 378,
    Antenna = 379,
    AthenaPanel = 380,
    BH6SeriesControlStation = 381,
    BalletRemote = 382,
    ButtonRemote = 383,
    CSM = 384,
    CircuitSelectorPanel = 385,
    ContactClosureInput = 386,
    ContactClosureInterfaceDevice = 387,
    ContactClosureOutput = 388,
    CustomKeypad = 389,
    Deprecated_ExtenderCoexSWITCH_2 = 390,
    DimmerController = 391,
    DimmingDriver = 392,
    DirectPlugInDimmerVcrb = 393,
    DryContact = 394,
    ESP_INT_Wireless = 395,
    ESP_LVSW = 396,
    ETHERNET_GATEWAY = 397,
    EcoSystemAccessories = 398,
    EightButtonControlStation = 399,
    EightCircuitKeypad = 400,
    EightCircuitNightlightKeypad = 401,
    FourCircuitKeypad = 402,
    FourCircuitNightlightKeypad = 403,
    GecoRAWallplate = 404,
    GreenPanelRouterInterface = 405,
    HomeworksPalladiom = 406,
    HomeworksQS = 407,
    HwiReadyWhenControl = 408,
    HybridArchitectureSeeTouchKeypadGRX = 409,
    IRDigital = 410,
    InformationKeypad = 411,
    InternationalPico = 412,
    Keypad = 413,
    Keypad2 = 414,
    KeypadBehindDimmer = 415,
    KeypadBehindSwitchedLoad = 416,
    KeypadNeutralWired = 417,
    LiteLineTracLv = 418,
    LoudnessControllers = 419,
    MedionaTransfer = 420,
    MyRoomPanelModule = 421,
    MyRoomSwitches = 422,
    PicoRemote = 423,
    PowPakClassic = 424,
    PowPakContactClosureOutput = 425,
    PowerConvertors = 426,
    QSInputOutputInterface = 427,
    QSWCCI = 428,
    QSWSensor = 429,
    QSWireless2SceneDimmer = 430,
    Ra3RFProcessor = 431,
    RadioModules = 432,
    RadioRa3Ethernet = 433,
    RadioRa3Keypad = 434,
    RadioRa3Solo = 435,
    Receptacle = 436,
    RepeaterInterface = 437,
    Robi = 438,
    Satellite = 439,
    SeeTouchExpansionPackModules = 440,
    SensorLogic = 441,
    ShadeController = 442,
    SignalConverterTransmitter = 443,
    SignalProcessor = 444,
    Sivoia = 445,
    SmartRemoteKeypad = 446,
    SolaDimDriverBalanceIso = 447,
    SolaDimDriverIso = 448,
    SolaDimDriverNonIso = 449,
    SunnataKeypad = 450,
    SunnataSolo = 451,
    SuperInfinite = 452,
    Switchable = 453,
    Thirdparty0_10VDriver = 454,
    VierPageableKeypad = 455,
    VivePlugin = 456,
    WallMountProcessor = 457,
    Wb = 458,
    WirelessCaseta = 459,
    WirelessCeilingMountedControlInterface = 460,
    WirelessContactClosureInput = 461,
    WirelessPico = 462,
    WirelessTron = 463,
    WpmPendants = 464,
    XBRA2 = 465,
    hwqsUHF = 466,
    hwqsUHFWirelessSensor = 467,
    kBACS_2BTN_KEYPAD_SWITCH = 468,
    kBACS_4BTN_KEYPAD_LED = 469,
    kBACS_4BTN_KEYPAD_SWITCH = 470,
    kBACS_5BTN_WWKEYPAD_LED = 471,
    kBACS_5BTN_WWKEYPAD_SWITCH = 472,
    kCallCenterKeypad = 473,
    kContactClosureKeypad = 474,
    kDualTech = 475,
    kDualTechHW2 = 476,
    kEDaylightSensor = 477,
    kEcosystem_Controls = 478,
    kEqual2 = 479,
    kGives5V = 480,
    kGiveswiFi = 481,
    kGrafikEye = 482,
    kGrafikT_HybridKeypad = 483,
    kHyperonControlInterface = 484,
    kInWallSensor = 485,
    kKeySwitch = 486,
    kKeypadControl = 487,
    kLampControl = 488,
    kMAXIT1_ALTERNATE_FOOTPRINT = 489,
    kMAXIT_1ButtonKeypad_LED = 490,
    kMSensHardware2_MSensor = 491,
    kModularDistributionSystem = 492,
    kNVODevice = 493,
    kOSSME_OWSensor = 494,
    kOccupancyGroup = 495,
    kPalladiomDimmedKeypad = 496,
    kPalladiomKeypad = 497,
    kPalladiomSwitchedKeypad = 498,
    kPalladiomThermostat = 499,
    kPalladiomTouchscreen = 500,
    kPalladiomWallSensor = 501,
    kRadioRAFCtrlStation = 502,
    kSE_CEILING_SENSOR = 503,
    kSE_WALL_SENSOR = 504,
    kSUNNATA_ECOSYSTEM = 505,
    kSUNNATA_KEYPAD = 506,
    kSeeTemperatureKeypads = 507,
    kSeeToucheQsKeypad = 508,
    kSeeToucheRxKeypad = 509,
    kSunnataGivesEthernet = 510,
    kSunnataInWallControlStation = 511,
    kTabletop_Keypad = 512,
    kTouchscreen = 513,
    kUniversalControls = 514,
    kV1NAtomCSD = 515,
    kVCRX_1BTN_KEYPAD_LED = 516,
    kVCRX_2BTN_KEYPAD_LED = 517,
    kVCRX_2BTN_KEYPAD_SWITCH = 518,
    kVCRX_3BTN_KEYPAD_LED = 519,
    kVCRX_3BTN_KEYPAD_SWITCH = 520,
    kVCRX_5BTN_KEYPAD_LED = 521,
    kVCRX_5BTN_KEYPAD_SWITCH = 522,
    kVCRX_7BTN_KEYPAD_LED = 523,
    kVIRTUOSO_KEYPAD_LED = 524,
    kVIRTUOSO_KEYPAD_SWITCH = 525,
    kVierti = 526
  }
}
