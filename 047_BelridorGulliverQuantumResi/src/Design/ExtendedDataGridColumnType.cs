/*
 * Column kinds for the extended data grid, device properties first and fixture properties after.
 * Values follow declaration order from 0, so inserting a member shifts every later number.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum ExtendedDataGridColumnType
    {
        // Device properties
        SwitchLegName,
        InputType,
        Notes,
        WirelessInputType,
        ModelNumber,
        CommandSet,
        InterMessageDelay,
        Interface,
        InterfaceQuantity,
        ZoneNumber,
        Emergency,
        Fixture,
        FixtureQuantity,
        FixtureWattage,
        TotalWattage,
        Voltage,
        LampWattage,
        LampQuantity,
        // Fixture properties
        ClosureType,
        LoadType,
        LoadNumber,
        // named by ConverterHelper, written here; numbers not in the first commit
        Zone = 21,
        PanelId = 22,
    }
}
