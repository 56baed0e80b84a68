/*
 * Numbers visor settings columns: thresholds and override timing at 5 to 8, then solar-elevation
 * members at 9 to 14.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HoldVisorSettingsTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        LightLevelThreshold,
        ExitThreshold,
        TimeUntilOverride,
        OverrideExitTimeout,
        /// <summary>
        /// These six take 10 to 15 in the shadow-settings enum, where DarkVisorLevel holds 9.
        /// </summary>
        SunriseBelowHorizonSolarElevation,
        SunriseUnreliableCutoffSolarElevation,
        SunriseThresholdCutoffSolarElevation,
        SunsetBelowHorizonSolarElevation,
        SunsetUnreliableCutoffSolarElevation,
        SunsetThresholdCutoffSolarElevation
    }
}
