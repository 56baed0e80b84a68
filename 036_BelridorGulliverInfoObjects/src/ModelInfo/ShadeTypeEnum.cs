/*
 * Shade kinds stored in one byte, with values running without gaps from 0 to 28. Every member
 * carries both an I18NInformation and a ShadeName attribute, and the two always hold the same
 * identifier. Some members also carry a FeatureFlagType attribute that names the feature switch
 * tied to that kind.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.Shade;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShadeType : byte
{
    /// <summary>
    /// Unknown is zero, so an unset ShadeType field reads as Unknown and gets identifier 3519.
    /// </summary>
    [I18NInformation(3519)] [ShadeName(3519)] Unknown = 0,
    [I18NInformation(3520)] [ShadeName(3520)] Blackout = 1,
    [I18NInformation(3521)] [ShadeName(3521)] Sunscreen = 2,
    [I18NInformation(3522)] [ShadeName(3522)] ProjectionScreen = 3,
    [I18NInformation(15915)] [ShadeName(15915)] Drape = 4,
    [I18NInformation(15907)] [ShadeName(15907)] RollerShade = 5,
    [I18NInformation(23823)] [ShadeName(23823)] SkylightShade = 6,
    [I18NInformation(15910)] [ShadeName(15910)] BottomUpShade = 7,
    [I18NInformation(15911)] [ShadeName(15911)] KirbeVerticalDrapery = 8,
    [I18NInformation(15912)] [ShadeName(15912)] RomanShade = 9,
    [I18NInformation(26485)] [ShadeName(26485)] VenetianBlinds = 10,
    [I18NInformation(17291)] [ShadeName(17291)] CellularShade = 11,
    [I18NInformation(22108)] [ShadeName(22108)] CoulisseHoneyComb = 12,
    /// <summary>
    /// FeatureFlagType.CoulisseXLPleat tags both this member and AlenaPinchPleatDrapery, so one
    /// switch covers two shade kinds; FashionHoneycomb likewise tags values 17, 18 and 19.
    /// </summary>
    [I18NInformation(23829)] [ShadeName(23829)] [FeatureFlagType(FeatureFlagType.CoulisseXLPleat)] CoulisseXLPleat = 13,
    [I18NInformation(23017)] [ShadeName(23017)] Killdeer = 14,
    [I18NInformation(23018)] [ShadeName(23018)] SoftSheer = 15,
    /// <summary>
    /// Identifiers are reused: 15907 belongs to RollerShade, BatteryRoller, SnowyOwlShade and
    /// BasenjiShade, so the identifier alone cannot tell these kinds apart.
    /// </summary>
    [I18NInformation(15907)] [ShadeName(15907)] BatteryRoller = 16,
    [I18NInformation(23792)] [FeatureFlagType(FeatureFlagType.FashionHoneyCombShade)] [ShadeName(23792)] FashionHoneycombShade = 17,
    [I18NInformation(24400)] [FeatureFlagType(FeatureFlagType.FashionHoneyCombShade)] [ShadeName(24400)] SkylightHoneycombShade = 18,
    [I18NInformation(23018)] [FeatureFlagType(FeatureFlagType.FashionHoneyCombShade)] [ShadeName(23018)] TriathlonSoftSheer = 19,
    [I18NInformation(15862)] [ShadeName(15862)] ContractRollerShade = 20,
    [I18NInformation(15907)] [ShadeName(15907)] SnowyOwlShade = 21,
    [I18NInformation(31390)] [FeatureFlagType(FeatureFlagType.CoulisseXLPleat)] [ShadeName(31390)] AlenaPinchPleatDrapery = 22,
    [I18NInformation(31389)] [ShadeName(31389)] AlenaRipplefoldDrapery = 23,
    [I18NInformation(33849)] [ShadeName(33849)] SawDust = 24,
    [I18NInformation(34710)] [ShadeName(34710)] PalladiomWireFreeShade = 25,
    [I18NInformation(36462)] [ShadeName(36462)] AvisShade = 26,
    [I18NInformation(15907)] [ShadeName(15907)] BasenjiShade = 27,
    /// <summary>
    /// Shares identifier 15915 with Drape, just as TriathlonSoftSheer shares 23018 with SoftSheer.
    /// </summary>
    [I18NInformation(15915)] [FeatureFlagType(FeatureFlagType.PeacockDraperyShade)] [ShadeName(15915)] PeacockDraperyShade = 28,

    // The members that the catalogue (036) names.
    ChevaliSilkDrape = 29,
    Crisscross = 30,
    NoLoad = 31,
    // members named by 007, written here; numbers not in the first commit
    ConstantBackgroundSheer = 32,
    UpperCellular = 33,
    NONE = 34,
    WaveVenetian = 36,
    SPECSHADE = 37,
    MAGRASCREEN = 38,
    GREATWALL = 39,
    GREATWALLXT = 40,
    BelridorDrapery = 41,
    BelridorSingleDrapery = 42,
    HomeWorksAwning = 43,
    GlassDoorBlackout = 44,
    HideawayPleaded = 45,
    Undefined = 46,
    NotApplicable = 47,
    Triathlon = 48,
    WcaShade = 49,
    ExternalShade = 50,
    ExternalShade_2 = 51,
    MediaRollerRectangle = 52,
    MediaTrack = 53,
    AnyShade = 55,
    ClearconnectRoller = 56,
    ClearconnectRstRoller = 57,
    RenEncoder = 58,
    AlenaDrapery = 59,
    GreenwattRoller = 60,
    Vignette = 61,
    VenetianOneLevelHeadrail = 62,
    Drapery = 63,
    Unspecified = 64,
    SawdustRollerTrackAndTubeType = 65,
    AlenaDraperyAquaLuxe = 66,
    AlenaDrapery2xEverydayFull = 67,
    BelridorLimarisDraperyMotor = 68,
    // members named by 009, written here; numbers not in the first commit
    FlatFold = 70,
    CellularEnergySave = 71,
    SheerBlind = 72,
    WoodShadeC = 73,
    KirbeD3000 = 75,
    Tension = 76,
    SoftFold = 77,
    // named by 058, written here; numbers not in the first commit
    CustomSizedInsulatedDrape = 78,
    DecorativeDraperyShade = 79,
    InsulatedDrape = 80,
    KirbeShade = 81,
    NotReported = 82,
    TensionRoller = 83,
    Threewidetrackiss = 84,
    Twowidetrackiss = 85,
    // named by 033, written here; numbers not in the first commit
    FormFit = 86,
    SoftShearShadingSystem = 87,
    Unused = 89,
    VenetianWindowShade = 90,
    // named by 020 (the floor plan), written here; numbers not in the first commit
    STHEAVYDRAPE = 91,
    STLIGHTDRAPE = 92,
    // named by 047 (the loop layout legend's shade styles), written here; numbers not in the first commit
    SheerRoller = 93,
    SheerDrapery = 94,
    // members named by 047, written here; numbers not in the first commit
    Curtain = 95,
    Default = 96,
    DualVenetianShade = 97,
    Emere = 98,
    FashionShade = 99,
    GRAYLUX_HONEYCOMB = 100,
    GRAYLUX_HONEYCOMB_SOLITAIRE = 101,
    Godwit = 102,
    QED = 104,
    QSWC2Blinds = 105,
    ROLLER_TDBU = 106,
    Sheer_Shade_Bottom_To_Top = 111,
    Shutters = 112,
    Type5 = 114,
    VenetianShade = 116,
    VerticalFabricBlind = 117,
    WoodBlind = 118,
    sm_PureDraw = 119
}
