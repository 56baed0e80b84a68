/*
 * Maps one link between a presence detection group and an occupancy group to a two-column row, and
 * shares a single lazily built writer. Each call yields exactly two entries, so linking one group
 * to three occupancy groups takes three objects and three calls.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PresenceDetectionOccupancyGroupListSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static PresenceDetectionOccupancyGroupListSQLiteDataWriter instance = null;

        public static PresenceDetectionOccupancyGroupListSQLiteDataWriter Instance
        {
            get
            {
                // The lock is taken only while instance is still null, and the inner check keeps
                // racing threads to one writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PresenceDetectionOccupancyGroupListSQLiteDataWriter();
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
                return SQLiteTables.PresenceDetectionOccupancyGroupList;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {

            // Null or any other type leaves the dictionary empty, with no exception.
            PresenceDetectionOccupancyGroupListData presenceDetectionOccupancyGroupList = dataObject as PresenceDetectionOccupancyGroupListData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (presenceDetectionOccupancyGroupList != null)
            {
                // The two keys are the enum member names PresenceDetectionGroupObjectID and
                // OccupancyGroupObjectID.
                dataDictionary.Add(PresenceDetectionOccupancyGroupListTableColumns.PresenceDetectionGroupObjectID.ToString(), presenceDetectionOccupancyGroupList.PresenceDetectionGroupObjectID);
                dataDictionary.Add(PresenceDetectionOccupancyGroupListTableColumns.OccupancyGroupObjectID.ToString(), presenceDetectionOccupancyGroupList.OccupancyGroupObjectID);
            }
            return dataDictionary;
        }
    }
}
