/*
 * Maps indirect-brightness settings to the HYPERION_INDIRECT_BRIGHTNESS_SETTINGS table. Each row
 * holds the common record fields, two thresholds for when the sun is off the facade, an override
 * delay, a sunny timeout and a visor setting. One shared writer, built on first use, does all the
 * mapping.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HyperionIndirectBrightnessSettingsSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HyperionIndirectBrightnessSettingsSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        /// <summary>
        /// On first access the writer is created inside the lock. The repeated null test inside the
        /// lock covers a second thread that was waiting for the lock while the first one created
        /// the writer.
        /// </summary>
        public static HyperionIndirectBrightnessSettingsSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HyperionIndirectBrightnessSettingsSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HyperionIndirectBrightnessSettings; }
        }

        /// <summary>
        /// SUNNY_TO_BRIGHT and BRIGHT_TO_SUNNY are separate columns, so the row keeps both values
        /// even when they are equal. Nothing here compares them or checks their order. Timing and
        /// visor values are likewise passed through unchanged.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HyperionIndirectBrightnessSettingsData data = dataObject as HyperionIndirectBrightnessSettingsData;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // A type mismatch or null leaves the dictionary empty; the empty dictionary is still
            // returned, never null.
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.ID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.SortOrder.ToString(), data.SortOrder);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.SunnyToBrightThresholdSunOffFacade.ToString(), data.SunnyToBrightThresholdSunOffFacade);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.BrightToSunnyThresholdSunOffFacade.ToString(), data.BrightToSunnyThresholdSunOffFacade);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.TimeUntilOverride.ToString(), data.TimeUntilOverride);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.SunnyTimeout.ToString(), data.SunnyTimeout);
                dict.Add(SQLiteDBInfo.HyperionIndirectBrightnessSettingsTableColumns.BrightVisorSunOffFacade.ToString(), data.BrightVisorSunOffFacade);
            }

            return dict;
        }

    }
}
