/*
 * Builds the column values for rows of the SwitchLegController table. GetDataDictionary maps each
 * SwitchLegControllerData record to named values: identity, parent link, Etag, sort order, device
 * and comm-master addressing, output, accessory and power-booster settings, dimming and
 * daylighting types, and Xid. SQLiteTable names the table, and Instance returns one shared writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SwitchLegControllerSQLiteDataWriter : SQLiteDataWriterBase
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // This fixed value ties the writer to one table, so each key added below must be one
            // of its columns.
            get { return SQLiteDBInfo.SQLiteTables.SwitchLegController; }
        }

        public SwitchLegControllerSQLiteDataWriter()
        {
        }

        private static SwitchLegControllerSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static SwitchLegControllerSQLiteDataWriter Instance
        {
            get
            {
                // The outer check skips the lock once the writer exists. The inner check, inside
                // the lock, stops two threads that both saw null from creating two writers.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SwitchLegControllerSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The cast runs before the dictionary is created. Null input or a record of another
            // type gives null, and the method then returns the empty dictionary.
            SwitchLegControllerData switchLegControllerData = dataObject as SwitchLegControllerData;
            var data = new Dictionary<string, object>();

            if (switchLegControllerData != null)
            {
                // Each key is the enum member's identifier from ToString, and each member appears
                // once, so Add cannot throw on a duplicate key.
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.ObjectID.ToString(), switchLegControllerData.ObjectID);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.ParentID.ToString(), switchLegControllerData.ParentID);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.ParentType.ToString(), switchLegControllerData.ParentType);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.Etag.ToString(), switchLegControllerData.Etag);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.SortOrder.ToString(), switchLegControllerData.SortOrder);
                // The component numbers and CommMasterDeviceId are copied as they stand. Nothing
                // here checks that they refer to an existing device.
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.DeviceComponentNumber.ToString(), switchLegControllerData.DeviceComponentNumber);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.CommMasterComponentNumber.ToString(), switchLegControllerData.CommMasterComponentNumber);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.CommMasterDeviceID.ToString(), switchLegControllerData.CommMasterDeviceId);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.OutputNumber.ToString(), switchLegControllerData.OutputNumber);
                // The configuration and type values go in unconverted. Any enum-typed property is
                // boxed with its type kept, with no translation at this step.
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.RaiseLowerConfiguration.ToString(), switchLegControllerData.RaiseLowerConfiguration);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.AccessoryControlType.ToString(), switchLegControllerData.AccessoryControlType);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.IsSpare.ToString(), switchLegControllerData.IsSpare);
                // The power-booster model reference and chain count are taken straight from the
                // record, with no range check.
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.PowerBoosterModelInfoID.ToString(), switchLegControllerData.PowerBoosterModelInfoId);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.PowerBoosterChainCount.ToString(), switchLegControllerData.PowerBoosterChainCount);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.IsInvalidLoadInterfaceSolution.ToString(), switchLegControllerData.IsInvalidLoadInterfaceSolution);
                // DimmingCurveType and DaylightingDesignType are stored as the record holds them.
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.DimmingCurveType.ToString(), switchLegControllerData.DimmingCurveType);
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.DaylightingDesignType.ToString(), switchLegControllerData.DaylightingDesignType);
                // Xid is the last value added. Dictionary order plays no part in how the values
                // are keyed, since each value is found by its column name.
                data.Add(SQLiteDBInfo.SwitchLegControllerTableColumns.Xid.ToString(), switchLegControllerData.Xid);
            }

            return data;
        }
    }
}
