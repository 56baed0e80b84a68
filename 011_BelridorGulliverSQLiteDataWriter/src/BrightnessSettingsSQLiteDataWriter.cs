/*
 * Produces the column map for the BrightnessSettings table from a BrightnessSettingsData object.
 * The map holds its identity, parent link, Etag, sort order, the sunny-to-bright and
 * bright-to-sunny thresholds and timeouts, and BrightVisorLevel. The single writer is obtained
 * through Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class BrightnessSettingsSQLiteDataWriter:SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static BrightnessSettingsSQLiteDataWriter instance = null;

        /// <summary>
        /// Creates the writer once under objectLock. After that, the outer check returns it without
        /// locking.
        /// </summary>
        public static BrightnessSettingsSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new BrightnessSettingsSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.BrightnessSettings; } }

        protected override System.Collections.Generic.Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast turns null or any other data type into null, leaving data empty.
            var brightnessSettingsData = dataObject as BrightnessSettingsData;

            var data = new Dictionary<string, object>();

            if (brightnessSettingsData != null)
            {
                // Each key is a column enum member's name from ToString, so the map's keys follow
                // the enum, not the property names.
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.ClientDeviceId.ToString(),brightnessSettingsData.ObjectID);
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.ParentId.ToString(), brightnessSettingsData.ParentID);
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.ParentType.ToString(), brightnessSettingsData.ParentType);
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.Etag.ToString(), brightnessSettingsData.Etag);
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.SortOrder.ToString(), brightnessSettingsData.SortOrder);
                // Each value is keyed by its column name, so the threshold and timeout entries
                // need not be listed in the same direction order.
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.SunnyToBrightThreshold.ToString(), brightnessSettingsData.SunnyToBrightThreshold);
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.BrightToSunnyThreshold.ToString(), brightnessSettingsData.BrightToSunnyThreshold);
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.BrightToSunnyTimeout.ToString(), brightnessSettingsData.BrightToSunnyTimeout);
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.SunnyToBrightTimeout.ToString(), brightnessSettingsData.SunnyToBrightTimeout);
                // Values are copied unchanged, and no threshold is checked against the other here.
                data.Add(SQLiteDBInfo.BrightnessSettingsTableColumns.BrightVisorLevel.ToString(), brightnessSettingsData.BrightVisorLevel);
            }

            return data;
        }
    }
}
