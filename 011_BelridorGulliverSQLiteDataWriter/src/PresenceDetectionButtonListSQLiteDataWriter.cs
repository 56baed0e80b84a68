/*
 * Writes one row of the PresenceDetectionButtonList table for each pairing of a group with a
 * button, using a single shared writer. Unlike the full-record writers, the map has only two
 * columns, the group's object ID and the button's object ID, with no ObjectID, Etag or SortOrder
 * of its own.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PresenceDetectionButtonListSQLiteDataWriter : SQLiteDataWriterBase
    {
        public static PresenceDetectionButtonListSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PresenceDetectionButtonListSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        private static readonly object objectLock = new object();
        private static PresenceDetectionButtonListSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PresenceDetectionButtonList; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            PresenceDetectionButtonListData data = dataObject as PresenceDetectionButtonListData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                // The GroupObjectID column is filled from the record's
                // PresenceDetectionGroupObjectID property, so the column and property names
                // differ. A null or wrongly typed record gives an empty map.
                dict.Add(SQLiteDBInfo.PresenceDetectionButtonListTableColumns.GroupObjectID.ToString(), data.PresenceDetectionGroupObjectID);
                dict.Add(SQLiteDBInfo.PresenceDetectionButtonListTableColumns.ButtonObjectID.ToString(), data.ButtonObjectID);
            }
            return dict;
        }
    }
}
