/*
 * Numbers sensor-connection columns with no ObjectID: preset and control-type pairs at 0 to 5,
 * then the three preset-type members at 6 to 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum InfraredSensorConnectionTableColumns
    {
        LightingPresetID,
        LightingControlType,
        ShadeGroup1PresetID,
        ShadeGroupOneControlType,
        ShadeGroup2PresetID,
        ShadeGroupTwoControlType,
        LightingPresetType,
        ShadeGroup1PresetType,
        ShadeGroup2PresetType,
        // named by 011's writers
        LightingInfraredControlType,
        ShadeGroupOneInfraredControlType,
        ShadeGroupTwoInfraredControlType,
        LightingInfraredPresetType,
        ShadeGroup1InfraredPresetType,
        ShadeGroup2InfraredPresetType        
    };
}
