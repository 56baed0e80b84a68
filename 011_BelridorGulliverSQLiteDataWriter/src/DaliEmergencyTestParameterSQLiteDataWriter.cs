/*
 * Maps a DaliEmergencyTestParameterData object to its ObjectID, TestValue and Delay columns for
 * the DaliEmergencyTestParameter table, through a shared writer created on first access.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaliEmergencyTestParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static DaliEmergencyTestParameterSQLiteDataWriter instance;

        /// <summary>
        /// First access builds the instance under objectLock. The null check repeated inside the
        /// lock prevents a second construction when two threads arrive together.
        /// </summary>
        public static DaliEmergencyTestParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaliEmergencyTestParameterSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandDaliEmergencyTestParameter;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The cast returns null for a null argument or for any other data type, and the method
            // then returns the dictionary empty.
            DaliEmergencyTestParameterData data = dataObject as DaliEmergencyTestParameterData;
            Dictionary<string, object> daliEmergencyTestParameterData = new Dictionary<string, object>();
            if (data != null)
            {
                // Three entries, keyed by enum member names. TestValue and Delay pass through with
                // no validation or conversion, so any value they hold is written as it is.
                daliEmergencyTestParameterData.Add(DaliEmergencyTestParameterTableColumns.ObjectID.ToString(), data.ObjectID);
                daliEmergencyTestParameterData.Add(DaliEmergencyTestParameterTableColumns.TestValue.ToString(), data.TestValue);
                daliEmergencyTestParameterData.Add(DaliEmergencyTestParameterTableColumns.Delay.ToString(), data.Delay);
            }

            return daliEmergencyTestParameterData;
        }
    }
}
