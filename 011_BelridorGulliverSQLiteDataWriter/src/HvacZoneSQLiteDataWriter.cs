/*
 * Produces HVAC_ZONE rows by taking the generic zone row from the parent writer and adding the
 * zone's power values. These cover three heat stages, emergency heat, two cool stages and three
 * fan speeds. Access goes through one lazily created shared instance.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HvacZoneSQLiteDataWriter : ZoneSQLiteDataWriter
    {
        private static HvacZoneSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The new modifier hides ZoneSQLiteDataWriter.Instance; reading Instance through the
        /// parent type still returns the parent's writer, not this one.
        /// </summary>
        public static new HvacZoneSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HvacZoneSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HvacZone; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HvacZoneData data = dataObject as HvacZoneData;
            // The parent receives the cast value, so an object that is not HvacZoneData arrives
            // there as null and no power columns are added.
            Dictionary<string, object> dict = base.GetDataDictionary(data);

            if (data != null)
            {
                // None of the nine power columns may already be in the parent's row; a duplicate
                // key would make Dictionary.Add throw ArgumentException and abort the whole row.
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.HeatStage1Power.ToString(), data.HeatStage1Power);
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.HeatStage2Power.ToString(), data.HeatStage2Power);
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.HeatStage3Power.ToString(), data.HeatStage3Power);
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.EmergencyHeatPower.ToString(), data.EmergencyHeatPower);
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.CoolStage1Power.ToString(), data.CoolStage1Power);
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.CoolStage2Power.ToString(), data.CoolStage2Power);
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.FanHighPower.ToString(), data.FanHighPower);
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.FanMediumPower.ToString(), data.FanMediumPower);
                dict.Add(SQLiteDBInfo.HvacZoneTableColumns.FanLowPower.ToString(), data.FanLowPower);
            }

            return dict;
        }

    }
}
