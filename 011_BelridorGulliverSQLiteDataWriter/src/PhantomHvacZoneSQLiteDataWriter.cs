/*
 * Maps a phantom HVAC zone to the PhantomHvacZone table by reusing the HVAC zone column map of its
 * base writer and adding one UniqueID entry. Its Instance hides the base one and has its own lock
 * and field, so each class keeps a separate shared writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PhantomHvacZoneSQLiteDataWriter : HvacZoneSQLiteDataWriter
    {
        public static new PhantomHvacZoneSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PhantomHvacZoneSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        private static readonly object objectLock = new object();
        private static PhantomHvacZoneSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PhantomHvacZone; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            PhantomHvacZoneData data = dataObject as PhantomHvacZoneData;
            // The base map is built first, even when data is null because the record was of
            // another type. UniqueID is then appended, and Add throws if the base map already
            // holds a key of that name.
            var dict = base.GetDataDictionary(data);
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.PhantomHvacZoneTableColumns.UniqueID.ToString(), data.UniqueID);
            }
            return dict;
        }
    }
}
