/*
 * Maps a DaliEmergencyTestScheduleData object to the eight DaliEmergencyTestSchedule columns, from
 * its identity and parent link through to the test type and execution time. Callers reach the one
 * shared writer through Instance. Each call returns a new dictionary, which is empty when the
 * argument is not schedule data.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaliEmergencyTestScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static DaliEmergencyTestScheduleSQLiteDataWriter instance;

        /// <summary>
        /// Singleton created on first access. The check outside the lock avoids locking on every
        /// read, and the check inside keeps racing threads from creating two instances.
        /// </summary>
        public static DaliEmergencyTestScheduleSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaliEmergencyTestScheduleSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.DaliEmergencyTestSchedule;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null argument or one that is not schedule data yields an empty dictionary; this
            // method never throws for it.
            DaliEmergencyTestScheduleData data = dataObject as DaliEmergencyTestScheduleData;
            Dictionary<string, object> daliEmergencyTestScheduleData = new Dictionary<string, object>();
            if (data != null)
            {
                // Keys are enum member names from ToString(); the e_tag column takes the Etag
                // property.
                daliEmergencyTestScheduleData.Add(DaliEmergencyTestScheduleTableColumns.ObjectID.ToString(), data.ObjectID);
                daliEmergencyTestScheduleData.Add(DaliEmergencyTestScheduleTableColumns.ParentID.ToString(), data.ParentID);
                daliEmergencyTestScheduleData.Add(DaliEmergencyTestScheduleTableColumns.ParentType.ToString(), data.ParentType);
                daliEmergencyTestScheduleData.Add(DaliEmergencyTestScheduleTableColumns.e_tag.ToString(), data.Etag);
                daliEmergencyTestScheduleData.Add(DaliEmergencyTestScheduleTableColumns.SortOrder.ToString(), data.SortOrder);
                daliEmergencyTestScheduleData.Add(DaliEmergencyTestScheduleTableColumns.Name.ToString(), data.Name);
                daliEmergencyTestScheduleData.Add(DaliEmergencyTestScheduleTableColumns.TestType.ToString(), data.TestType);
                // The TestExecutionTime column is filled from TestExecutionTimeString, so the
                // table receives that property's value. Changing how that string is formed changes
                // what is stored.
                daliEmergencyTestScheduleData.Add(DaliEmergencyTestScheduleTableColumns.TestExecutionTime.ToString(), data.TestExecutionTimeString);
            }

            return daliEmergencyTestScheduleData;
        }
    }
}
