/*
 * Lists the product categories a report can be filtered by, each tagged with a display-text
 * identifier through I18NInformation. Every member except None and All is a single distinct bit,
 * so a selection is stored as one number built by OR-ing members. For example, choosing Panels and
 * Sensors gives 16 | 256 = 272, and HasFlag or a bitwise AND tests each category. None is zero,
 * which is also the value of an unset field.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

[Flags]
public enum ReportControlCategoryTypeOptions : ulong
{
    [I18NInformation(1116)] None = 0,
    [I18NInformation(22857)] QuantumFrontEnd = 1,
    [I18NInformation(22873)] QuantumLicenses = 2,
    [I18NInformation(22859)] WarrantyAndServices = 4,
    [I18NInformation(22858)] ProcessorPanels = 8,
    [I18NInformation(338)] Panels = 16,
    [I18NInformation(22860)] ESNPanels = 32,
    [I18NInformation(22861)] QSM = 64,
    [I18NInformation(52)] Controls = 128,
    [I18NInformation(283)] Sensors = 256,
    [I18NInformation(10638)] Interfaces = 512,
    [I18NInformation(27319)] EnergyTriPak = 1024,
    [I18NInformation(13049)] PowerSupplies = 2048,
    [I18NInformation(6242)] Accessories = 4096,
    [I18NInformation(29424)] FixtureComponents = 8192,
    [I18NInformation(3505)] Shades = 16384,
    [I18NInformation(21006)] DigitalLuminaires = 32768,
    [I18NInformation(21154)] IvaloFixtures = 65536,
    [I18NInformation(21005)] EcosystemEnabledFixtures = 131072,
    [I18NInformation(12421)] LineItems = 262144,
    [I18NInformation(26539)] DINRailModules = 524288,
    [I18NInformation(26694)] HVAC = 1048576,
    [I18NInformation(27666)] QSDINRailPanels = 2097152,
    [I18NInformation(27800)] RemoteBallastDrivers = 4194304,
    [I18NInformation(28139)] Vive = 8388608,
    [I18NInformation(12610)] ThirdParty = 16777216,
    [I18NInformation(29604)] LSIFixtures = 33554432,
    [I18NInformation(31031)] LimelightByBelridor = 67108864,
    [I18NInformation(31497)] OblaniaControls = 134217728,
    [I18NInformation(31511)] OblaniaFixtures = 268435456,
    [I18NInformation(31603)] OblaniaAccessories = 536870912,
    [I18NInformation(33746)] AthenaProc = 1073741824,
    /// <summary>
    /// At 2147483648, or 2 to the 31st power, this is the first value that no longer fits in a
    /// signed 32-bit int.
    /// </summary>
    [I18NInformation(35567)] AthenaDashboardLicense = 2147483648,
    [I18NInformation(37565)] BelridorLightControls = 4294967296,
    [I18NInformation(37566)] BelridorLightAccessories = 8589934592,
    [I18NInformation(377)] All = 0xFFFFFFFF | BelridorLightControls | BelridorLightAccessories,
    // Members appended after the first commit. The first commit's categories hold bits 0-33, so none of these may
    // carry one of them: a selection is tested with a bitwise AND. Those numbered from bit 63 take their index in
    // bits 34-39 (more of them than free bits, so they share those bits with each other and with the single-bit
    // members there).
    // members named by 007, written here; numbers not in the first commit
    Spaces = 0x1000000000,
    TSP = 0x4000000000,
    LinkingDevices = 0x8000000000000000 | (0x04UL << 34),
    PicoCarrierPlates = 0x8000000000000000 | (0x05UL << 34),
    Project_Cloud_Services = 0x10000000000,
    Project_Backboxes_DevicePlates = 0x20000000000,
    Project_Settings_Software = 0x8000000000000000 | (0x06UL << 34),
    Project_Software_Licenses = 0x40000000000,
    Project_Software_License_and_Service = 0x80000000000,
    Project_Software_License_Activation = 0x100000000000,
    Lighting = 0x200000000000,
    Dsbu = 0x400000000000,
    RadioPowr = 0x800000000000,
    RadioRA2 = 0x8000000000000000 | (0x07UL << 34),
    EcosystemEmbeddedFixture = 0x8000000000000000 | (0x08UL << 34),
    HomeWorksQS = 0x8000000000000000 | (0x09UL << 34),
    ThirdPartyFixtureManufacturerModel = 0x400000000,
    LegacyFixtureManufacturerModel = 0x800000000,
    LoadAdapter = 0x8000000000000000 | (0x0AUL << 34),
    Miscellaneous = 0x1000000000000,
    Plug = 0x8000000000000000 | (0x0CUL << 34),
    Inventory = 0x8000000000000000 | (0x0DUL << 34),
    Load = 0x2000000000000,
    TemplateCase = 0x8000000000000000 | (0x10UL << 34),
    PowerElectricalSupply = 0x8000000000000000 | (0x11UL << 34),
    PowerModules = 0x4000000000000,
    OblaniaCables = 0x8000000000000,
    ECOsystemDetails = 0x10000000000000,
    ControlBoards = 0x20000000000000,
    AdditionalServices = 0x40000000000000,
    Startup = 0x80000000000000,
    SoftwareLicense = 0x100000000000000,
    CatalogueBlocks = 0x8000000000000000 | (0x12UL << 34),
    PRESENT = 0x8000000000000000 | (0x13UL << 34),
    IntegratedControllers = 0x8000000000000000 | (0x15UL << 34),
    UniversalRadioRa2Devices = 0x8000000000000000 | (0x16UL << 34),
    UniversalIRDevices = 0x8000000000000000 | (0x17UL << 34),
    MultipleFixtureGroup = 0x8000000000000000 | (0x18UL << 34),
    OtherEquipment = 0x8000000000000000 | (0x19UL << 34),
    NonPhysicalItems = 0x8000000000000000 | (0x1AUL << 34),
    EnclosureDevice = 0x8000000000000000 | (0x1BUL << 34),
    TapeReel = 0x200000000000000,
    RemoteControl = 0x8000000000000000 | (0x1CUL << 34),
    WiringElements = 0x400000000000000,
    MotorAndMotorControlComponents = 0x8000000000000000 | (0x1DUL << 34),
    DoorbellComponents = 0x8000000000000000 | (0x1EUL << 34),
    NoOptionSelected = 0x8000000000000000 | (0x1FUL << 34),
    DevicesWireFormat = 0x1000000000000000,
    UnknownOrInvalid = 0x2000000000000000,
    SensingParts = 0x4000000000000000,
    InfraredTransceiver = 0x8000000000000000,
    ElcDriver = 0x8000000000000000 | (0x20UL << 34),
    SmartLamp = 0x8000000000000000 | (0x21UL << 34),
    SleeveandRemoteDriver = 0x8000000000000000 | (0x22UL << 34),
    OpalescentSynthetic = 0x8000000000000000 | (0x23UL << 34),
    Wireguard = 0x8000000000000000 | (0x24UL << 34),
    SmartLampFixture = 0x8000000000000000 | (0x25UL << 34),
    TapeAndReel = 0x8000000000000000 | (0x26UL << 34),
    // members named by 009, written here; numbers not in the first commit
    Fixtures = 0x8000000000000000 | (0x27UL << 34),
    // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
    BillOfMaterials = 0x8000000000000000 | (0x28UL << 34),
    Cables = 0x8000000000000000 | (0x29UL << 34),
    Fluorescent = 0x8000000000000000 | (0x2AUL << 34),
    LED = 0x8000000000000000 | (0x2BUL << 34),
    LEDDriver = 0x8000000000000000 | (0x2CUL << 34),
    Licensing = 0x8000000000000000 | (0x2DUL << 34),
    Oblania = 0x8000000000000000 | (0x2EUL << 34),
    UNVConnectWifi = 0x8000000000000000 | (0x2FUL << 34),
    // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
    LegacyDevices = 0x8000000000000000 | (0x30UL << 34),
    SmartLampWithEdisonBase = 0x8000000000000000 | (0x31UL << 34),
    SXB = 0x8000000000000000 | (0x32UL << 34),
    QProcessorExpansionModule = 0x8000000000000000 | (0x33UL << 34),
    KCB = 0x8000000000000000 | (0x34UL << 34),
    BallastKit = 0x8000000000000000 | (0x35UL << 34),
    // members named by 047's reports, written here; numbers not in the first commit
    GATEWAY = 0x8000000000000000 | (0x36UL << 34),
    MECAItemBomDescriptionItemsGroup = 0x8000000000000000 | (0x37UL << 34),
    POWER = 0x8000000000000000 | (0x38UL << 34),
    POWERCONTROL = 0x8000000000000000 | (0x39UL << 34)
}
