/*
 * Maps a daylighting Tsp parameter record to a three-column row: identifier, delay and level.
 * Unlike most writers here, it writes no parent, parent type, Etag or sort order columns. Instance
 * gives the shared writer.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaylightingTspParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DaylightingTspParameterSQLiteDataWriter()
        {
        }

        private static DaylightingTspParameterSQLiteDataWriter instance = null;
        /// <summary>
        /// Uses the same double-checked creation as the other writers, with its own static lock
        /// object.
        /// </summary>
        public static DaylightingTspParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaylightingTspParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.AssignmentCommandDaylightingTspParameter;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null or another record type leaves this null, giving an empty dictionary.
            DaylightingTspParameterData daylightingTspParameterData = dataObject as DaylightingTspParameterData;

            Dictionary<string, object> propertyValues = new();

            if (daylightingTspParameterData != null)
            {
                // The key is the Id column name, while the value is the record's ObjectID. A
                // matching record yields exactly three entries.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingTspParameterTableColumns.Id.ToString(), daylightingTspParameterData.ObjectID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingTspParameterTableColumns.Delay.ToString(), daylightingTspParameterData.Delay);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingTspParameterTableColumns.Level.ToString(), daylightingTspParameterData.Level);
            }

            return propertyValues;
        }
    }
}
