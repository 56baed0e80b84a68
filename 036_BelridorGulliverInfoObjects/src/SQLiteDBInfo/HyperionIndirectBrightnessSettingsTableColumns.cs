/*
 * Numbers indirect-brightness columns: two thresholds at 5 and 6, TimeUntilOverride 7 as in the
 * visor settings enum, SunnyTimeout 8, BrightVisorSunOffFacade 9.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HyperionIndirectBrightnessSettingsTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        SunnyToBrightThresholdSunOffFacade,
        BrightToSunnyThresholdSunOffFacade,
        TimeUntilOverride,
        SunnyTimeout,
        BrightVisorSunOffFacade,
        // named by 011's writers
        ID
    }
}
