/*
 * Enumerates the product kinds the software serves, each with a fixed integer value and attributes
 * that attach metadata to it: an installer label, a LocalizedStrings id for the display name, an
 * optional name used on the feature-flag server, and an optional log-file extension. Not every
 * value carries every attribute. Unknown, MeteredPowerService, TakeOffTool, EnterpriseVue and
 * ViveVue have no feature-flag name. Unknown and TakeOffTool have no localized string. Only
 * Quantum, EnterpriseVue and ViveVue name a log-file extension.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Installer;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
/// <summary>
/// Enumerates the supported product types.
/// </summary>
public enum ProductType
{

#region Enumeration Values

/// <summary>
/// Represents an unknown product type.
/// </summary>
[InstallerInfo("Common")]
Unknown = 0,

/// <summary>
/// Value 1 is the member named Gulliver, yet it carries the installer label "Quantum" and the
/// Product_Quantum string. The member named Quantum is 6 and is labeled "Athena". Code that
/// compares these labels must keep that pairing in mind.
/// </summary>
[InstallerInfo("Quantum")]
[I18NInformation((int)LocalizedStrings.Product_Quantum)]
Gulliver = 1,

/// <summary>
/// Represents the Stanza Processor product type.
/// </summary>
[InstallerInfo("Stanza")]
[I18NInformation((int)LocalizedStrings.Product_Stanza)]
Stanza = 2,

/// <summary>
/// Represents the Radio RA product type.
/// </summary>
[InstallerInfo("Belridor Designer")]
[I18NInformation((int)LocalizedStrings.Product_RadioRA2)]
[NameOnFeatureFlagServer("RadioRA3")]
RadioRA2 = 3,

/// <summary>
/// Represents the Quanta Resi product type.
/// </summary>
[InstallerInfo("Belridor Designer")]
[I18NInformation((int)LocalizedStrings.Product_QuantaResi)]
[NameOnFeatureFlagServer("Homeworks")]
QuantumResi = 4,

/// <summary>
/// Represents the Quanta Designer+ product type.
/// </summary>
[InstallerInfo("Designer")]
[I18NInformation((int)LocalizedStrings.Product_QuantaDesigner)]
[NameOnFeatureFlagServer("Belridor Designer+")]
StandaloneQS = 5,

/// <summary>
/// Represents the Athena product type.
/// </summary>
[InstallerInfo("Athena")]
[I18NInformation((int)LocalizedStrings.Product_Athena)]
[NameOnFeatureFlagServer("Athena")]
[LogFileExtension(".athena")]
Quantum = 6,

/// <summary>
/// Represents the Metered Power Service product type.
/// </summary>
[InstallerInfo("Metered Power Service")]
[I18NInformation((int)LocalizedStrings.Product_AcuityMPS)]
MeteredPowerService = 7,

/// <summary>
/// Represents Toftan product type.
/// </summary>
[InstallerInfo("TakeOffTool")]
TakeOffTool = 8,

/// <summary>
/// Represents MyRoom product type.
/// </summary>
[InstallerInfo("myRoom")]
[I18NInformation((int)LocalizedStrings.Product_myRoom)]
[NameOnFeatureFlagServer("MyRoom")]
MyRoom = 9,

/// <summary>
/// Represents the Enterprise Vue product type.
/// </summary>
[InstallerInfo("Enterprise Vue")]
[I18NInformation((int)LocalizedStrings.Product_EnterpriseVue)]
[LogFileExtension(".enterprise")]
EnterpriseVue = 10,

/// <summary>
/// Represents the Vive Vue product type.
/// </summary>
[InstallerInfo("Vive Vue")]
[LogFileExtension(".vive")]
[I18NInformation((int)LocalizedStrings.Product_ViveVue)]
ViveVue = 11,

/// <summary>
/// Represents a master product that holds other product types (the Studio case); its open-file
/// extensions are those of the product types it is authorised for (ProjectDatabaseFileExtension).
/// </summary>
MasterProduct = 12,

/// <summary>
/// Represents the LuxIQ product type, whose ballast interfaces take only constant-voltage and
/// EcoSystem 0.1% LED loads (LoadTypeExtensionMethods.SupportsBallastInterfaces).
/// </summary>
LuxIQ = 13,

/// <summary>
/// Represents the WallStyleGrx product type, with the same ballast-interface loads as LuxIQ.
/// </summary>
WallStyleGrx = 14,

// The other product types that the catalogue (036) names.
Aura = 15,
CasetaBasicConfig = 16,
DB = 17,
HWQSRadioRA2 = 18,
Homelumi = 20,
HomeworksQSProcessorOnlyConfiguration = 21,
Lumaris = 23,
Maestro = 24,
PCPROCESSINGENGINE = 25,
QS = 26,
QSE = 27,
QSE_CV = 29,
QSX = 31,
QsPlatformSingleApplianceController = 32,
QsPlatformSingleSpaController = 33,
QuatumAdvanced = 34,
RA2 = 35,
RadioRA3BasicConfig = 36,
RadioRA3LEP = 37,
RadionLED = 38,
TempraDesign = 39,
VisorControl120v = 40,
VisorControl230v = 41,
VisorControl230v1FC = 42,
VisorControl27v = 43,
VisorControlMasterCar = 44,
VisorControlTransmitterOnly = 45,
VisorControlWindowTreatment = 46,

// The products that ConversionManager and the project conversion steps (052) name.
PartsExpress = 47,
Designer = 48,
RA3 = 49,
RadiantRA3 = 50,
RDAManager = 51,
Synchronization = 52,
// The exported place cache of a local package, whose schema version 056's MyRoomLocalExportVersionProvider reads.
myRoomXCLocalPackage = 48,
// The products whose application names 015's FadNotificationService sends with its notification request.
LiteDimmerPlus = 53,
LiteDimmer = 54,
HomeWorksQSX = 55,
MyRoomXC = 56,
RadioRa2Main = 57,
QsWiredSystem = 58,
HomeworksQSProcessor = 59,
HomeworksQSProcessorMedia = 60,
HomeworksQSProcessorEssentialOnly = 61,
QSProcessor = 62,
// members named by 007, written here; numbers not in the first commit
Combined = 63,
PCADInternal = 64,
Invalid = 65,
LCP = 66,
SpectrumAcrchSpectech = 67,
Connect = 68,
QSForMyRoom = 70,
RadioRA3ForMyRoom = 71,
RadioRa2Select = 72,
Sivoia = 73,
GulliverQSIndigo = 74,
Griffin = 75,
HyperionOne = 76,
RA2Elite = 77,
ClearConnect = 78,
CCOProPlay = 79,
TriPanelLCD = 80,
GrafikT = 81,
Radiora = 82,
Helix = 83,
RuleServerSupportTool = 84,
Oblania = 85,
Bandg = 86,
LiviRemoteApp = 87,
SOHO_Link = 88,
PalladiomProcessor = 89,
BELRIDOR_DESIGNER = 90,
HydraHW = 91,
HydraRA3 = 92,
QSS = 93,
BelridorMyRoom = 94,
HYBRID = 96,
ProductTypePhoenix = 97,
RadioRA3ProcessorsAndReleatedProductsUI = 98,
GreenRA3 = 99,
ProPlusNX = 100,
BreadBoardLightSim = 102,
FlexSwitch = 103,
QuantumHomeWorks = 104,
QuantumRoomReadySceneControlLine = 105,
RoomReady = 106,
QSRadio = 107,
RefinementTool = 108,
RadioRaSelect = 109,
QuantumTotalTint = 110,
Radiant = 111,
WeatherStation = 112,
DesignPlus = 113,
Viper = 115,
AsBuilt = 117,
BacnetExpansionModule = 118,
FLOLink = 119,
ThreeSeries = 120,
Radionova = 121,
Resimote = 122,
QSNet = 123,
Qsys = 124,
// members named by 007, written here; numbers not in the first commit
Incandescent = 125,
// named by 007's preference groups (ValidProductTypes); number not in the first commit
QisProcessor = 126,
// named by 066's GetArtifactService; number not in the first commit
MFE = 127,
// member named by 001, written here; number not in the first commit
LightSwitch = 128,
// members named by 033 (ValidProductTypes on its model views), written here; numbers not in the first commit
Qsne = 129,
Qswm = 130,
Canvas = 131,
QsWirelessOcm = 132,
QsWirelessPowpakOcm = 133,
QuantumPremium = 134,
QuantumStandard = 135,
StandaloneControlStation = 136,
MainRepeater = 137,
Processor = 138,
GreenMountainCentraLites = 139,
QsForMyHome = 140,
BELRIDOR_ENGINEERING = 141,
// named by 033 (ModelViews), written here; numbers not in the first commit
Common = 142,
ECOSYSTEM_DESIGNER = 143,
GrafikEye = 144,
HighWaterMark = 145,
HomeWorksProcessor = 147,
Lightfooot = 148,
Papa = 149,
PlaceFirst = 150,
Prism5 = 151,
QED2 = 152,
QSE_CI_NWK_E = 153,
QSE_NWK_D = 154,
QSE_NWK_E = 155,
QSE_NWK_WBX_E = 156,
QSE_R_BH_E = 157,
QuantumDesigner = 158,
QuantumStudio = 159,
QuantumTotalConnect = 160,
ROAIO = 161,
RadiantAdvanced = 162,
RadiantDesigner = 163,
RadioRa3Processor = 164,
Vive = 165,
// named by 033 (AreaModelView), written here; numbers not in the first commit
LumariPro = 166,
// named by 030's TemplatedSystemMessageProcessingService; number not in the first commit
Synergy = 167,
// named by 020 (the floor plan), written here; number not in the first commit
Residential = 168,

#endregion Enumeration Values
// named by 047 (the application: its menus, tabs, reports and start), written here; numbers not in the first commit
Lumina = 169,
Quasar = 170,
Illumination = 171,
Belridor_2021 = 172,
Belridor_2017 = 173,
Belridor_2020 = 174,
Home = 175,
QuantumTouch12 = 176,
CentralHub = 177,
QSNXKeypad = 178,
QSNXContinuous = 179,
QuantumLITEPlus = 180,
QSNXStepper = 181,
CastleDesign = 182,
QuantumHW = 183,
RadioRa3Commercial = 184,
QuantumCommercial = 185,
PCDesignerDistributorPricing = 186,
QuickDesigner = 187,
PCDesignerCloud = 188,
PCDesignerHybridCloud = 189,
SOC = 190,
HomeworksIllum = 191,
QUANTUM_SUITE = 192,
HW_CONVERTER = 193,
P3_HOMEWORKS = 194,
P4_COMPETITION_DESIGN_TOOL = 195,
StandAloneRadioRa3 = 196,
QuantumResidential = 198,
QsxResi = 199,
AthenaInverted = 200,
AthenaMover = 201,
AthenaHomeController = 202,
QSQuantumWired = 205,
QuantumStandAloneSCE = 206,
GrafikEye4K = 207,
QSIPSResi = 208,
QsGigalink = 209,
QSNWResi = 210,
QP = 211,
QSPWP = 212,
HomeWork = 213,
Spencer = 214,
Homeowner = 215,
IWP_PREMIUM = 216,
HWQSX = 217,
QalMonarch = 218,
QalLinear = 219,
QalAthena = 220,
RadioRAJI = 221,
QuantumHC = 222,
HQXRWS = 223,
VentiSoloAux = 224,
Nano = 225,
LcpH6Nwk = 226,
QuantumProcessor = 227,
Smartbridge = 228,
QuantumCoreResi = 229,
QuantumTotalIntegrationSystem = 231,
QuantumRESiRMS = 232,
QuantumRESiQSNETLip = 233,
QsStandalone = 234,
QsUniversal = 235,
QsWireless = 236,
RadioRAFourChannel = 237,
QTRI = 238,
QSNAP = 239,
Horizon_US = 240,
Horizon_GU = 241,
QuantumGecko = 242,
Gecko = 243,
QuantumTotalIntegration = 244,
QuantumAssemblyLine = 245,
Lepta = 246,
GrafikTLite = 247,
RadioRA3Lite = 248,
RadiRA3 = 249,
RadiNet = 250,
RadiWAVE = 251,
QuantumCentral = 252,
L_HUB = 254,
L_RP = 255,
LP = 256,
ElevateRFDevelopment = 257,
Palladiom = 258,
AdvancedPlatform = 259,
PlaceByBelridor = 260,
eStandalone = 261,
eRealizeMyLighting = 262,
ePCDesignerOQPlus = 263,
eContractorUI = 264,
QuantumCloud = 265,
    // named by 047 (the application), written here; numbers not in the first commit
    Guardian = 268,
    PlaceLighting = 269,
    QuantumAccessory = 270,
    BelridorGulliver = 271,
    PremierLighting = 272,
    AthenaLighting = 273,
    MaviSystem = 274,
    QuantumTotalHomePro = 275,
    ResidentialProject = 276,
    QsnetC4Room = 277,
    ByPassDomain = 278,
    EPF = 279,
    P5_SUNNATA_PROGRAMMER = 280,
    Archipelago = 281,
    RadioRaL = 282,
    QuietShadesStandalone = 283,
    AllEnterpriseLocation = 284,
    MyRoomStandard = 286,
    Radio = 287,
    QUANTUM_Intellipro = 288,
    QuantumClient = 289,
    Ra3Client = 290,
    Resi = 291,
    Aeris = 293,
    RadioRa3Early = 295,
    WorldClass = 296,
    ByronResi = 297,
    ProjectTransfer = 298,
    ResiSR = 299,
    MyROOMConnect = 301,
    Ra2Select = 303,
    BelridorHomebaseWireless = 304,
    Caseta = 305,
    LightwaveDesign = 306,
    QuantumHomeIntelligenceA1 = 307,
    LightingCentric = 308,
    RadioRa3Tablet = 309,
    PhoebeBasic = 310,
    QuantumHwqs = 311,
    Projects = 312,
    LiteprintHI = 313,
    LiteprintMRF2 = 314,
    SmartProject = 315,
    QuantumMainRepeater = 316,
    QuantumHub = 317,
    LightingQuantum = 318,
    Liveport = 319,
    ALL = 19,
    MyRoomXCPlus = 321,
    PowPak = 322,
    CastleOnPrem = 323,
}
}
