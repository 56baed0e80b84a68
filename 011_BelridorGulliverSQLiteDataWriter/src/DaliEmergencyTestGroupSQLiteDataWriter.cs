/*
 * Maps a DaliEmergencyTestGroupData object to a dictionary with one column, its ObjectID, for the
 * DaliEmergencyTestGroup table.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaliEmergencyTestGroupSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static DaliEmergencyTestGroupSQLiteDataWriter instance;

        /// <summary>
        /// Single shared writer, created on first access. The check repeated inside the lock stops
        /// a waiting thread from building a second one.
        /// </summary>
        public static DaliEmergencyTestGroupSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaliEmergencyTestGroupSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.DaliEmergencyTestGroup;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Anything that is not DaliEmergencyTestGroupData, null included, produces an empty
            // dictionary rather than an exception.
            DaliEmergencyTestGroupData data = dataObject as DaliEmergencyTestGroupData;
            Dictionary<string, object> daliEmergencyTestGroupData = new Dictionary<string, object>();
            if (data != null)
            {
                // ObjectID is the only column written, so a filled result always has exactly one
                // key, "ObjectID".
                daliEmergencyTestGroupData.Add(DaliEmergencyTestGroupTableColumns.ObjectID.ToString(), data.ObjectID);
            }

            return daliEmergencyTestGroupData;
        }
    }
}
