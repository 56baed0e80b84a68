/*
 * Numbers gain-group columns; XpjOn precedes XpjOff at 9 and 10, but PhotoSensorReadingOff
 * precedes PhotoSensorReadingOn at 12 and 13.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GainGroupTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        NormalizedValue,
        Gain,
        WorkPlaneLightLevelOff,
        XpjOn,
        XpjOff,
        Hysteresis,
        PhotoSensorReadingOff,
        PhotoSensorReadingOn
    }
}
