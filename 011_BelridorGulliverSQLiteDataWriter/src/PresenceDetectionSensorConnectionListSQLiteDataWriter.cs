/*
 * Maps one link between a presence detection group and a sensor connection to a two-column row,
 * with one lazily created writer shared by all callers. No other group fields are written here, so
 * a call yields exactly two entries. Each further sensor on the same group needs its own object
 * and its own call.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PresenceDetectionSensorConnectionListSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static PresenceDetectionSensorConnectionListSQLiteDataWriter instance = null;

        public static PresenceDetectionSensorConnectionListSQLiteDataWriter Instance
        {
            get
            {
                // This is double-checked creation: the lock is skipped once instance is set, and
                // the inner test stops a second construction.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PresenceDetectionSensorConnectionListSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteTables.PresenceDetectionSensorConnectionList;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {

            // A null argument or another type returns an empty dictionary rather than throwing.
            PresenceDetectionSensorConnectionListData presenceDetectionSensorConnectionList = dataObject as PresenceDetectionSensorConnectionListData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (presenceDetectionSensorConnectionList != null)
            {
                // Keys are the ToString names of the enum members, here
                // PresenceDetectionGroupObjectID.
                dataDictionary.Add(PresenceDetectionSensorConnectionListTableColumns.PresenceDetectionGroupObjectID.ToString(), presenceDetectionSensorConnectionList.PresenceDetectionGroupObjectID);
                dataDictionary.Add(PresenceDetectionSensorConnectionListTableColumns.SensorConnectionObjectID.ToString(), presenceDetectionSensorConnectionList.SensorConnectionObjectID);

            }
            return dataDictionary;
        }
    }
}
