/*
 * Maps one pulse timing record to a three-entry column/value dictionary for the PulseParameter
 * table. Instance hands out one shared writer, SQLiteTable names the table, and GetDataDictionary
 * reads the ObjectID, PulsedTime and Delay properties.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PulseParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// private members
        /// </summary>
        private static PulseParameterSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain this writer.
        /// </summary>
        private PulseParameterSQLiteDataWriter() { }

        /// <summary>
        /// Public methods
        /// </summary>
        public static PulseParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Same double-checked creation as the other writers: after the first call,
                    // Instance returns without locking, and under the lock only one racing thread
                    // constructs the writer.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PulseParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandPulseParameter; }
        }

        /// <summary>
        /// Get a dictionary of DB columns and its corresponding values. This dictionary is used to construct an SQL query.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            PulseParameterData pulseParameterData = dataObject as PulseParameterData;

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            if (pulseParameterData != null)
            {
                // For a PulseParameterData with ObjectID 7, PulsedTime 5 and Delay 2, the result
                // is OBJECTID → 7, PULSEDTIME → 5, DELAY → 2. For null or any other type, the
                // result is empty.
                dataDictionary.Add(SQLiteDBInfo.PulseParameterTableColumns.ObjectID.ToString(), pulseParameterData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.PulseParameterTableColumns.PulsedTime.ToString(), pulseParameterData.PulsedTime);
                dataDictionary.Add(SQLiteDBInfo.PulseParameterTableColumns.Delay.ToString(), pulseParameterData.Delay);
            }
            return dataDictionary;
        }
    }
}
