/*
 * Maps a power supply output to the PowerSupplyOutput table, with one writer built on first use of
 * Instance. GetDataDictionary turns a PowerSupplyOutputData into a map keyed by
 * PowerSupplyOutputTableColumns member names. The map holds the identity columns, the output's
 * name and its output number.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PowerSupplyOutputSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The outer null check avoids locking once the writer exists. The inner check inside the
        /// lock ensures only one writer is created when threads race.
        /// </summary>
        public static PowerSupplyOutputSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PowerSupplyOutputSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        private static readonly object objectLock = new object();
        private static PowerSupplyOutputSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PowerSupplyOutput; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Returns an empty map for null or for any record that is not a PowerSupplyOutputData.
            PowerSupplyOutputData data = dataObject as PowerSupplyOutputData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.PowerSupplyOutputTableColumns.ObjectID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.PowerSupplyOutputTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.PowerSupplyOutputTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.PowerSupplyOutputTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.PowerSupplyOutputTableColumns.SortOrder.ToString(), data.SortOrder);
                dict.Add(SQLiteDBInfo.PowerSupplyOutputTableColumns.Name.ToString(), data.Name);
                // OutputNumber is written as is; this writer does not check that it is unique
                // among a supply's outputs.
                dict.Add(SQLiteDBInfo.PowerSupplyOutputTableColumns.OutputNumber.ToString(), data.OutputNumber);

            }
            return dict;
        }
    }
}
