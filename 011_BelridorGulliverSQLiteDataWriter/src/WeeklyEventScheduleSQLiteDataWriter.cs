/*
 * Maps a weekly event schedule to column values for the WEEKLY_EVENT_SCHEDULE table. The start and
 * end dates are each split into separate month, day of month and year columns. A single writer is
 * created lazily through Instance and exposes SQLiteTable and GetDataDictionary for the row. A
 * non-schedule object results in an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class WeeklyEventScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static WeeklyEventScheduleSQLiteDataWriter instance;

        public static WeeklyEventScheduleSQLiteDataWriter Instance
        {
            get
            {
                // The second null test inside the lock matters: without it, two threads that both
                // passed the first test would each build a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new WeeklyEventScheduleSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        override public SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.WeeklyEventSchedule;
            }
        }

        /// <summary>
        /// Gets the data dictionary.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject) {
            // as gives null for other data types and for null, which skips every Add below.
            WeeklyEventScheduleData oData = dataObject as WeeklyEventScheduleData;
            var dataDictionary = new Dictionary<string, object>();

            if (oData != null)
            {
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.ObjectID.ToString(), oData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.ParentID.ToString(), oData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.ParentType.ToString(), oData.ParentType);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.Etag.ToString(), oData.Etag);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.SortOrder.ToString(), oData.SortOrder);
                // Each date part is its own column, copied as the record holds it, so start and
                // end become six separate values. This method builds no date and does not compare
                // start with end.
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.StartMonth.ToString(), oData.StartMonth);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.StartDayOfMonth.ToString(), oData.StartDayOfMonth);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.StartYear.ToString(), oData.StartYear);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.EndMonth.ToString(), oData.EndMonth);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.EndDayOfMonth.ToString(), oData.EndDayOfMonth);
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.EndYear.ToString(), oData.EndYear);
                // DaysOfWeek fills one column, so all the selected days are stored in a single
                // value.
                dataDictionary.Add(SQLiteDBInfo.WeeklyEventScheduleTableColumns.DaysOfWeek.ToString(), oData.DaysOfWeek);
            }

            return dataDictionary;
        }
    }
}
