/*
 * Converts shadow settings objects into rows of the HYPERION_SHADOW_SETTINGS table. Besides the
 * common record fields, each row holds the sunny/dark thresholds and timeouts for both directions
 * and a dark visor level. It also holds three solar elevation values each for sunrise and sunset.
 * A single lazily created writer serves all callers.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HyperionShadowSettingsSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HyperionShadowSettingsSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The lock is taken only while no writer exists. The second null test stops a thread that
        /// waited on the lock from replacing the writer the first thread built.
        /// </summary>
        public static HyperionShadowSettingsSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HyperionShadowSettingsSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HyperionShadowSettings; }
        }

        /// <summary>
        /// Returns a new dictionary on each call, empty when the object is null or not
        /// HyperionShadowSettingsData. Otherwise it holds 16 entries: five common fields and eleven
        /// settings.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HyperionShadowSettingsData data = dataObject as HyperionShadowSettingsData;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.ID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SortOrder.ToString(), data.SortOrder);
                // Each direction has its own threshold and timeout column, so the sunny-to-dark
                // and dark-to-sunny values are stored independently and never checked against each
                // other here.
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SunnyToDarkThreshold.ToString(), data.SunnyToDarkThreshold);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.DarkToSunnyThreshold.ToString(), data.DarkToSunnyThreshold);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SunnyToDarkTimeout.ToString(), data.SunnyToDarkTimeout);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.DarkToSunnyTimeout.ToString(), data.DarkToSunnyTimeout);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.DarkVisorLevel.ToString(), data.DarkVisorLevel);
                // Sunrise and sunset each get a below-horizon, an unreliable-cutoff and a
                // threshold-cutoff elevation. All six values are copied without any range or
                // ordering check.
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SunriseBelowHorizonSolarElevation.ToString(), data.SunriseBelowHorizonSolarElevation);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SunriseUnreliableCutoffSolarElevation.ToString(), data.SunriseUnreliableCutoffSolarElevation);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SunriseThresholdCutoffSolarElevation.ToString(), data.SunriseThresholdCutoffSolarElevation);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SunsetBelowHorizonSolarElevation.ToString(), data.SunsetBelowHorizonSolarElevation);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SunsetUnreliableCutoffSolarElevation.ToString(), data.SunsetUnreliableCutoffSolarElevation);
                dict.Add(SQLiteDBInfo.HyperionShadowSettingsTableColumns.SunsetThresholdCutoffSolarElevation.ToString(), data.SunsetThresholdCutoffSolarElevation);

            }

            return dict;
        }

    }
}
