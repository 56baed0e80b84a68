/*
 * Writes states into TABLE_STATE. Each StateData becomes a row of its identity columns and Name,
 * and the shared base writes those rows per processor system with one insert-or-replace statement.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class StateSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static StateSQLiteDataWriter instance;

        /// <summary>
        /// Returns the one shared writer and creates it on the first call. The inner null check
        /// under objectLock prevents a second object when two threads pass the outer check
        /// together.
        /// </summary>
        public static StateSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new StateSQLiteDataWriter();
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
                return SQLiteTables.State;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A failed cast leaves data null, so other object types return an empty dictionary
            // that the base writer skips.
            StateData data = dataObject as StateData;
            Dictionary<string, object> tableRow = new Dictionary<string, object>();

            if (data != null)
            {
                tableRow.Add(StateTableColumns.ObjectID.ToString(), data.ObjectID);
                tableRow.Add(StateTableColumns.ParentID.ToString(), data.ParentID);
                tableRow.Add(StateTableColumns.ParentType.ToString(), data.ParentType);
                tableRow.Add(StateTableColumns.Etag.ToString(), data.Etag);
                tableRow.Add(StateTableColumns.SortOrder.ToString(), data.SortOrder);
                tableRow.Add(StateTableColumns.Name.ToString(), data.Name);
            }
            return tableRow;
        }
    }
}
