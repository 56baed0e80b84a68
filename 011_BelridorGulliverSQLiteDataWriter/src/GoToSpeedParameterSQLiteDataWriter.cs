/*
 * Turns a go-to-fan-speed parameter record into a row for the GoToSpeedParameter table. Instance
 * lazily creates and shares one writer, SQLiteTable names the table, and GetDataDictionary gives
 * SQLiteDataWriterBase the object ID, fan speed and delay keyed by column name.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToSpeedParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static GoToSpeedParameterSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The constructor is private, so instances come only from Instance.
        /// </summary>
        private GoToSpeedParameterSQLiteDataWriter() : base() 
        { 
            
        }

        public static GoToSpeedParameterSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked creation: the lock is taken only while the writer is still null.
                // The second test keeps a racing thread from replacing a writer that was just
                // built.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToSpeedParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToSpeedParameter; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null or mismatched input produces an empty dictionary rather than an exception.
            GoToSpeedParameterData data = dataObject as GoToSpeedParameterData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                // Column keys come from the enum names, so FanSpeed 3 with Delay 5 yields
                // "FanSpeed" → 3 and "Delay" → 5 next to "ObjectID".
                dictionary.Add(GoToSpeedParameterTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(GoToSpeedParameterTableColumns.FanSpeed.ToString(), data.FanSpeed);
                dictionary.Add(GoToSpeedParameterTableColumns.Delay.ToString(), data.Delay);
            }

            return dictionary; 
        }
    }
}
