/*
 * Builds the row values for the schedule table from a ScheduleData object. A shared writer is
 * created lazily by Instance. SQLiteTable names the target table. GetDataDictionary copies the
 * schedule's identity, parent, ETag and sort order, then the start and end of its exception period
 * as separate month, day and year values, and finally the default and exception schedule types.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// This lock is private to this writer type, so its one-time creation does not contend with
        /// the other writers.
        /// </summary>
        private static readonly object objectLock = new object();
        private static ScheduleSQLiteDataWriter instance;
        public static ScheduleSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked creation: the lock is taken only while no writer exists. The
                // repeated test inside it keeps a waiting thread from replacing the writer that
                // was just stored.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ScheduleSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.Schedule;
        /// <summary>
        /// Returns an empty dictionary for a null argument or one that is not a ScheduleData,
        /// because the as cast yields null instead of throwing.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            ScheduleData scheduleData = dataObject as ScheduleData;
            Dictionary<string, object> myDict = new Dictionary<string, object>();

            // With a valid schedule the dictionary holds thirteen entries. Each key is the
            // ToString text of a column identifier, and Add throws if any text repeats.
            if (scheduleData != null)
            {
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ObjectID.ToString(), scheduleData.ObjectID);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ParentID.ToString(), scheduleData.ParentID);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ParentType.ToString(), scheduleData.ParentType);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.Etag.ToString(), scheduleData.Etag);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.SortOrder.ToString(), scheduleData.SortOrder);
                // The exception start and end dates go into six separate columns. They are not
                // combined or checked here, so an impossible day or month, or an end before the
                // start, is written exactly as given.
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ExceptionStartMonth.ToString(), scheduleData.ExceptionStartMonth);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ExceptionStartDayOfMonth.ToString(), scheduleData.ExceptionStartDayOfMonth);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ExceptionStartYear.ToString(), scheduleData.ExceptionStartYear);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ExceptionEndMonth.ToString(), scheduleData.ExceptionEndMonth);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ExceptionEndDayOfMonth.ToString(), scheduleData.ExceptionEndDayOfMonth);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ExceptionEndYear.ToString(), scheduleData.ExceptionEndYear);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.DefaultScheduleType.ToString(), scheduleData.DefaultScheduleType);
                myDict.Add(SQLiteDBInfo.ScheduleTableColumns.ExceptionScheduleType.ToString(), scheduleData.ExceptionScheduleType);
            }
            return myDict;
        }
    }
}
