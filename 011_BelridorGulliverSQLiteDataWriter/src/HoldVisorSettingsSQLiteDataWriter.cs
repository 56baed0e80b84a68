/*
 * Turns visor hold settings into a row for the HoldVisorSettings table. One writer, created on the
 * first read of Instance, names the table through SQLiteTable. GetDataDictionary maps the record's
 * identity, parent link, sort order, light-level and exit thresholds, override timings and six
 * solar-elevation limits (three for sunrise, three for sunset) to column keys for
 * SQLiteDataWriterBase.
 */
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HoldVisorSettingsSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HoldVisorSettingsSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The class declares no constructor, so the compiler supplies a public parameterless one,
        /// and callers can also create writers without Instance.
        /// </summary>
        public static HoldVisorSettingsSQLiteDataWriter Instance
        {
            get
            {
                // The outer check avoids locking once the writer exists. The inner check, under
                // the lock, ensures only one is built when threads race.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HoldVisorSettingsSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HoldVisorSettings; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The dictionary exists before the cast, so a null or wrong-typed input returns it
            // empty.
            HoldVisorSettingsData data = dataObject as HoldVisorSettingsData;
            if (data != null)
            {
                dictionary.Add(HoldVisorSettingsTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(HoldVisorSettingsTableColumns.ParentID.ToString(), data.ParentID);
                dictionary.Add(HoldVisorSettingsTableColumns.ParentType.ToString(), data.ParentType);
                dictionary.Add(HoldVisorSettingsTableColumns.Etag.ToString(), data.Etag);
                dictionary.Add(HoldVisorSettingsTableColumns.SortOrder.ToString(), data.SortOrder);
                // Threshold and timing values are copied unchanged. Nothing here checks their
                // units, ranges or how they relate to one another.
                dictionary.Add(HoldVisorSettingsTableColumns.LightLevelThreshold.ToString(), data.LightLevelThreshold);
                dictionary.Add(HoldVisorSettingsTableColumns.ExitThreshold.ToString(), data.ExitThreshold);
                dictionary.Add(HoldVisorSettingsTableColumns.TimeUntilOverride.ToString(), data.TimeUntilOverride);
                dictionary.Add(HoldVisorSettingsTableColumns.OverrideExitTimeout.ToString(), data.OverrideExitTimeout);
                // The sunrise and sunset groups each write three elevation columns in the same
                // order, below-horizon, unreliable cutoff and threshold cutoff, so each sunrise
                // key has a matching sunset key.
                dictionary.Add(HoldVisorSettingsTableColumns.SunriseBelowHorizonSolarElevation.ToString(), data.SunriseBelowHorizonSolarElevation);
                dictionary.Add(HoldVisorSettingsTableColumns.SunriseUnreliableCutoffSolarElevation.ToString(), data.SunriseUnreliableCutoffSolarElevation);
                dictionary.Add(HoldVisorSettingsTableColumns.SunriseThresholdCutoffSolarElevation.ToString(), data.SunriseThresholdCutoffSolarElevation);
                dictionary.Add(HoldVisorSettingsTableColumns.SunsetBelowHorizonSolarElevation.ToString(), data.SunsetBelowHorizonSolarElevation);
                dictionary.Add(HoldVisorSettingsTableColumns.SunsetUnreliableCutoffSolarElevation.ToString(), data.SunsetUnreliableCutoffSolarElevation);
                dictionary.Add(HoldVisorSettingsTableColumns.SunsetThresholdCutoffSolarElevation.ToString(), data.SunsetThresholdCutoffSolarElevation);
            }
            return dictionary;
        }
    }
}
