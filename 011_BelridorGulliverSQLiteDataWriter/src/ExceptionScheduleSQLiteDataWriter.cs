/*
 * Maps an ExceptionScheduleData object to the ExceptionSchedule table's columns, keyed by
 * ExceptionScheduleTableColumns member names, through one writer that Instance creates on first
 * use. Null or other object types produce an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ExceptionScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Null until the first read of Instance, then shared by all callers.
        /// </summary>
        private static ExceptionScheduleSQLiteDataWriter instance;
        private static readonly object objectLock = new object();
        public static ExceptionScheduleSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // This second check inside the lock keeps a thread that was waiting from
                        // replacing the writer that was just created.
                        if (instance == null)
                        {
                            instance = new ExceptionScheduleSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.ExceptionSchedule; }
        }
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var dictionary = new Dictionary<string, object>();
            // The dictionary is created before the cast, so it is returned empty when the cast
            // fails.
            var exceptionSchedule = dataObject as ExceptionScheduleData;
            if (exceptionSchedule != null)
            {
                // The enum uses ObjectId and ParentId, while the properties are ObjectID and
                // ParentID. The key takes the enum spelling, giving "ObjectId".
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.ObjectID.ToString(), exceptionSchedule.ObjectID);
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.ParentID.ToString(), exceptionSchedule.ParentID);
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.ParentType.ToString(), exceptionSchedule.ParentType);
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.Etag.ToString(), exceptionSchedule.Etag);
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.SortOrder.ToString(), exceptionSchedule.SortOrder);
                // Month, Date and Year are copied into separate columns unchanged; they are not
                // combined or checked together here.
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.Month.ToString(), exceptionSchedule.Month);
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.Date.ToString(), exceptionSchedule.Date);
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.RefDailyRoutine.ToString(), exceptionSchedule.RefDailyRoutine);
                dictionary.Add(SQLiteDBInfo.ExceptionScheduleTableColumns.Year.ToString(), exceptionSchedule.Year);
            }
            return dictionary;
        }
    }
}
