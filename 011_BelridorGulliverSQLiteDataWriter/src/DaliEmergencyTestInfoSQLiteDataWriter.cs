/*
 * Maps a DaliEmergencyTestInfoData object to its two timeout columns, one for the duration test
 * and one for the function test, for the DaliEmergencyTestInfo table. No ObjectID is written, so
 * the row carries only these two values.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaliEmergencyTestInfoSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static DaliEmergencyTestInfoSQLiteDataWriter instance;

        /// <summary>
        /// Creates the shared writer on first access. The two null checks around the lock limit
        /// creation to one instance, and later reads skip the lock.
        /// </summary>
        public static DaliEmergencyTestInfoSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaliEmergencyTestInfoSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.DaliEmergencyTestInfo;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null, or a different type, makes data null and gives an empty result.
            DaliEmergencyTestInfoData data = dataObject as DaliEmergencyTestInfoData;
            Dictionary<string, object> daliEmergencyTestInfoData = new Dictionary<string, object>();
            if (data != null)
            {
                // Both timeouts are copied without change. The code applies no range check or unit
                // conversion, so the stored values are whatever the properties hold.
                daliEmergencyTestInfoData.Add(DaliEmergencyTestInfoTableColumns.DALIEmergencyDurationTestTimeout.ToString(), data.DALIEmergencyDurationTestTimeout);
                daliEmergencyTestInfoData.Add(DaliEmergencyTestInfoTableColumns.DALIEmergencyFunctionTestTimeout.ToString(), data.DALIEmergencyFunctionTestTimeout);
            }

            return daliEmergencyTestInfoData;
        }
    }
}
