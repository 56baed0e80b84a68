/*
 * Turns an AvailableOptionData object into a column-name to value map for the AvailableOption
 * table. The map holds its identity, parent link, Etag, sort order, option ID and IsAuto flag. One
 * writer is shared through Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AvailableOptionSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static AvailableOptionSQLiteDataWriter instance = null;

        /// <summary>
        /// Double-checked: the outer null test avoids the lock after creation, and the inner one
        /// keeps concurrent first callers to one instance.
        /// </summary>
        public static AvailableOptionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new AvailableOptionSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.AvailableOption; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast gives null for a null or differently typed input, which leaves data
            // empty.
            var availableOptionData = dataObject as AvailableOptionData;

            var data = new Dictionary<string, object>();

            if (availableOptionData != null)
            {
                // ObjectID goes into ClientDeviceId and AvailableOptionID into AvailableOptionId.
                // These are separate properties, so the row keeps both.
                data.Add(SQLiteDBInfo.AvailableOptionTableColumns.ClientDeviceId.ToString(), availableOptionData.ObjectID);
                data.Add(SQLiteDBInfo.AvailableOptionTableColumns.ParentId.ToString(), availableOptionData.ParentID);
                data.Add(SQLiteDBInfo.AvailableOptionTableColumns.ParentType.ToString(), availableOptionData.ParentType);
                data.Add(SQLiteDBInfo.AvailableOptionTableColumns.Etag.ToString(), availableOptionData.Etag);
                data.Add(SQLiteDBInfo.AvailableOptionTableColumns.SortOrder.ToString(), availableOptionData.SortOrder);
                data.Add(SQLiteDBInfo.AvailableOptionTableColumns.AvailableOptionId.ToString(), availableOptionData.AvailableOptionID);
                // Values are stored as object, so a null property value is added as a null entry,
                // not skipped.
                data.Add(SQLiteDBInfo.AvailableOptionTableColumns.IsAuto.ToString(), availableOptionData.IsAuto);
            }

            return data;
        }
    }
}
