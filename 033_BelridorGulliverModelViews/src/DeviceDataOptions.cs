/*
 * Enumerates the device data columns that can be chosen, from input type and name through zone,
 * fixture, load, electrical and lamp values.
 */
namespace Belridor.Gulliver.ModelViews {
    public enum DeviceDataOptions {
        InputType,
        WirelessInputType,
        Name,
        ZoneNumber,
        ZoneName,
        Fixture,
        LoadType,
        Voltage,
        Wattage,
        FixtureQty,
        TotalWattage,
        Interface,
        InterfaceQuantity,
        Emergency,
        LampWattage,
        LampQuantity
    }
}
