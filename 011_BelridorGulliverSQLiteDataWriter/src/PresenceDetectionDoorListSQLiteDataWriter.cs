/*
 * Writes one row of the PresenceDetectionDoorList table for each pairing of a presence-detection
 * group with a door, using one writer built on first use of Instance. Only two columns are mapped,
 * the group's object ID and the door's object ID, and the row carries no ObjectID, Etag or
 * SortOrder.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PresenceDetectionDoorListSQLiteDataWriter : SQLiteDataWriterBase
    {
        public static PresenceDetectionDoorListSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PresenceDetectionDoorListSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        private static readonly object objectLock = new object();
        private static PresenceDetectionDoorListSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PresenceDetectionDoorList; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            PresenceDetectionDoorListData data = dataObject as PresenceDetectionDoorListData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                // The group column is read from PresenceDetectionGroupObjectID even though the
                // column is named GroupObjectID. Input that is null or of another record type
                // leaves the map empty.
                dict.Add(SQLiteDBInfo.PresenceDetectionDoorListTableColumns.GroupObjectID.ToString(), data.PresenceDetectionGroupObjectID);
                dict.Add(SQLiteDBInfo.PresenceDetectionDoorListTableColumns.DoorObjectID.ToString(), data.DoorObjectID);
            }
            return dict;
        }
    }
}
