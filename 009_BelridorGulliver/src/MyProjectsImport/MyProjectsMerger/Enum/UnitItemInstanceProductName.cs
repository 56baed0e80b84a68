/*
 * Fixed set of product names for unit item instances; members keep the exact casing shown, such as
 * ROLLER2 beside Roller.
 */
namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger.Enum
{
    internal enum UnitItemInstanceProductName
    {
        Roller,
        ROLLER2,
        Trim,
        Drapery,
        Honeycomb,
        HorizontalSheerBlinds,
        ConfigurationKit,
        VenetianWoodBlinds,
        WoodBlinds,
        KirbeVerticalDrapery,
        PartsAndAccessories,
        Tension,
        FabricLinearSamples
    }
}
