/*
 * Numbers shadow-settings columns: thresholds at 5 and 6, timeouts at 7 and 8, DarkVisorLevel 9,
 * then solar-elevation members at 10 to 15.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HyperionShadowSettingsTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        SunnyToDarkThreshold,
        DarkToSunnyThreshold,
        SunnyToDarkTimeout,
        DarkToSunnyTimeout,
        DarkVisorLevel,
        /// <summary>
        /// Sunrise members precede sunset ones, each as below-horizon, unreliable-cutoff,
        /// threshold-cutoff, so SunsetThresholdCutoffSolarElevation is 15.
        /// </summary>
        SunriseBelowHorizonSolarElevation,
        SunriseUnreliableCutoffSolarElevation,
        SunriseThresholdCutoffSolarElevation,
        SunsetBelowHorizonSolarElevation,
        SunsetUnreliableCutoffSolarElevation,
        SunsetThresholdCutoffSolarElevation,
        // named by 011's writers
        ID
    }
}
