/*
 * Names the kinds of report table; each one is turned into a model table style name when a table
 * is built.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary;

public enum TableStyle
{
    ZoneTable = 0,
    LegendTable = 1,
    BelridorServicesTable = 2,
    PowerRequirementTable = 3,
    MillimeterLegendTable = 4
}
