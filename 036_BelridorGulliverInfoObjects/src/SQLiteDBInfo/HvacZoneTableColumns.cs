/*
 * Numbers power columns with no ObjectID: heat 0 to 3, cool 4 and 5, fan high to low 6 to 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HvacZoneTableColumns
    {
        HeatStage1Power,
        HeatStage2Power,
        HeatStage3Power,
        EmergencyHeatPower,
        CoolStage1Power,
        CoolStage2Power,
        FanHighPower,
        FanMediumPower,
        FanLowPower
    }
}
