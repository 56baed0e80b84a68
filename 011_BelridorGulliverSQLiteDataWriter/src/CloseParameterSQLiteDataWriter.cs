/*
 * Writes a close parameter as a two-column row, ObjectID and Delay, in the CloseParameter table.
 * The shared writer is created under a lock on the first use of Instance. GetDataDictionary
 * returns an empty dictionary for null or any other record type.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class CloseParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new();
        private static CloseParameterSQLiteDataWriter instance;
        public static CloseParameterSQLiteDataWriter Instance
        {
            get
            {
                // Only the first call, or threads racing it, reach the lock; the inner test
                // ensures that a single writer is assigned.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new CloseParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandCloseParameter; }
        }
		
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            CloseParameterData closeParameterData = dataObject as CloseParameterData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (closeParameterData != null)
            {
                dataDictionary.Add(CloseParameterTableColumns.ObjectID.ToString(), closeParameterData.ObjectID);
                // Delay is passed through as CloseParameterData holds it, with no range check or
                // conversion here.
                dataDictionary.Add(CloseParameterTableColumns.Delay.ToString(), closeParameterData.Delay);
            }
            return dataDictionary;
        }
    }
}
