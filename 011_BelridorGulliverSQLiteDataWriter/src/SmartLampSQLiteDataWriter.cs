/*
 * Writes smart lamps to TABLE_SMART_LAMP through one shared instance, reusing every column of the
 * base mapping and appending Xid.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SmartLampSQLiteDataWriter : SmartLampBaseSQLiteDataWriter
    {
        private static readonly object objectLock = new object();
        private static SmartLampSQLiteDataWriter instance;

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops a second thread that waited on objectLock from creating another
        /// instance.
        /// </summary>
        public static SmartLampSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SmartLampSQLiteDataWriter();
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
                return SQLiteTables.SmartLamp;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            SmartLampBaseData data = dataObject as SmartLampBaseData;
            // The base call builds the shared columns, or an empty dictionary for other types. Xid
            // is added only when the cast succeeds, so a non-lamp object still returns an empty
            // row.
            Dictionary<string, object> tableRow = base.GetDataDictionary(dataObject);

            if (data != null)
            {
                tableRow.Add(SmartLampBaseTableColumns.Xid.ToString(), data.Xid);
            }
            return tableRow;
        }
    }
}
