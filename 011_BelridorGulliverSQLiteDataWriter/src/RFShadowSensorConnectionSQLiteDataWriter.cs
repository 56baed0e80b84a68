/*
 * Writes RF shadow-sensor connections to their own table. The columns are produced entirely by
 * DaylightingSensorConnectionSQLiteDataWriter; this class supplies the table and a shared instance
 * created on first use.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RFShadowSensorConnectionSQLiteDataWriter : DaylightingSensorConnectionSQLiteDataWriter
    {
        private static readonly object objectLock = new object();
        private static RFShadowSensorConnectionSQLiteDataWriter instance;
        public static RFShadowSensorConnectionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RFShadowSensorConnectionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.RfShadowSensorConnection;

        /// <summary>
        /// Calls the base mapping unchanged, so the columns written here, and the empty result on a
        /// mismatched type, are whatever the daylighting base class gives.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            return base.GetDataDictionary(dataObject);
        }
    }
}
