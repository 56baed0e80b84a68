/*
 * Writes RF daylighting-sensor connections to their own table. All column mapping comes from
 * DaylightingSensorConnectionSQLiteDataWriter; this class changes only the target table and
 * supplies a shared instance created on first use.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{

    public class RFDaylightingSensorConnectionSQLiteDataWriter : DaylightingSensorConnectionSQLiteDataWriter
    {
        private static readonly object objectLock = new object();
        private static RFDaylightingSensorConnectionSQLiteDataWriter instance;
        public static RFDaylightingSensorConnectionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RFDaylightingSensorConnectionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.RfDaylightingSensorConnection;

        /// <summary>
        /// Hands the work to the base mapping unchanged, so rows for this table carry the same
        /// columns and the same empty result on an unmatched type that the base gives.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            return base.GetDataDictionary(dataObject);
        }
    }
}
