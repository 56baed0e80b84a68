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
    [I18NInformation(377)] All = 0xFFFFFFFF
}
