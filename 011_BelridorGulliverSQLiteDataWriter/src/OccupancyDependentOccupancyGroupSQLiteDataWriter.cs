/*
 * Maps an occupancy dependency record into a row for the OccupancyDependentOccupancyGroup table.
 * The row holds the record's identity, its parent link and type, its Etag and sort order, and the
 * ID of the occupancy group it depends on. The writer is a lazily built shared instance, and
 * GetDataDictionary supplies the column/value pairs for one record.
 */
using Belridor.Gulliver.DataProviderObjects;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class OccupancyDependentOccupancyGroupSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static OccupancyDependentOccupancyGroupSQLiteDataWriter instance;
        /// <summary>
        /// Double-checked locking around objectLock: after the first construction, every read
        /// returns the cached writer without locking.
        /// </summary>
        public static OccupancyDependentOccupancyGroupSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null) instance = new OccupancyDependentOccupancyGroupSQLiteDataWriter();
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.OccupancyDependentOccupancyGroup; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as-cast yields null for other types or for null input, which leads to an empty
            // dictionary.
            OccupancyDependentOccupancyGroupData data = dataObject as OccupancyDependentOccupancyGroupData;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                dictionary.Add(OccupancyDependentOccupancyGroupTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(OccupancyDependentOccupancyGroupTableColumns.ParentID.ToString(), data.ParentID);
                dictionary.Add(OccupancyDependentOccupancyGroupTableColumns.ParentType.ToString(), data.ParentType);
                dictionary.Add(OccupancyDependentOccupancyGroupTableColumns.Etag.ToString(), data.Etag);
                dictionary.Add(OccupancyDependentOccupancyGroupTableColumns.SortOrder.ToString(), data.SortOrder);
                // The dependency target is stored under a column of the same name, separate from
                // ParentID, so one record carries both its parent and the group it depends on.
                dictionary.Add(OccupancyDependentOccupancyGroupTableColumns.OccupancyDependentOccupancyGroupID.ToString(), data.OccupancyDependentOccupancyGroupID);
            }

            return dictionary;
        }
    }
}
