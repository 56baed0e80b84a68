/*
 * Numbers three columns from zero: TemperatureUnits 0, ModeLedIntensity 1, TemperatureLedIntensity
 * 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HvacZoneControllerUiTableColumns
    {
        TemperatureUnits,
        ModeLedIntensity,
        TemperatureLedIntensity
    }
}
