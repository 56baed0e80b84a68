/*
 * Maps an occupancy active-state parameter record into a three-column row for the
 * OccupancyActiveStateParameter table: its object ID, the state, and the delay for that state. One
 * writer is created on the first Instance request and shared afterwards.
 */
using Belridor.Gulliver.DataProviderObjects;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class OccupancyActiveStateParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static OccupancyActiveStateParameterSQLiteDataWriter instance;
        /// <summary>
        /// The outer null test skips locking once the writer exists. The inner test stops two
        /// threads that both saw null from building two writers.
        /// </summary>
        public static OccupancyActiveStateParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null) instance = new OccupancyActiveStateParameterSQLiteDataWriter();
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandOccupancyActiveStateParameter; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Because of the as-cast, non-matching or null input gives an empty dictionary instead
            // of a cast exception.
            OccupancyActiveStateParameterData data = dataObject as OccupancyActiveStateParameterData;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                dictionary.Add(OccupancyActiveStateParameterTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(OccupancyActiveStateParameterTableColumns.State.ToString(), data.State);
                dictionary.Add(OccupancyActiveStateParameterTableColumns.Delay.ToString(), data.Delay);
            }

            return dictionary;
        }
    }
}
