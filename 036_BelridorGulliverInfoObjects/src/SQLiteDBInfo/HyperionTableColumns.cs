/*
 * Numbers area-level columns: IntegrationID 5, BacnetID 6, defaults at 7 and 8, six light levels
 * with three cloudy at 11 to 13 and three bright at 14 to 16, and
 * SensorGroupingAllowedPercentDifference last at 19.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HyperionTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        IntegrationID,
        BacnetID,
        DefaultAreaParameters,
        DefaultWindowType,
        FudgeTime,
        FudgePosition,
        PartiallyCloudyLightLevel,
        MostlyCloudyLightLevel,
        CompletelyCloudyLightLevel,
        PartiallyBrightLightLevel,
        MostlyBrightLightLevel,
        CompletelyBrightLightLevel,
        SensorGroupingMethod,
        OverrideModeDelayTimerSynchronizationToleranceSeconds,
        SensorGroupingAllowedPercentDifference
    }
}
