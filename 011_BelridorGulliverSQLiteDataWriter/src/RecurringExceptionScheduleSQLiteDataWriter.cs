/*
 * Maps one recurring schedule exception record to a column/value dictionary for the
 * RecurringExceptionSchedule table. Instance hands out one lazily created writer shared by all
 * callers, and SQLiteTable names the target table. GetDataDictionary copies fourteen properties of
 * a RecurringExceptionScheduleData into entries keyed by RecurringExceptionScheduleTableColumns
 * member names. Null input or any other record type yields an empty dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RecurringExceptionScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// private members
        /// </summary>
        private static RecurringExceptionScheduleSQLiteDataWriter instance;
        /// <summary>
        /// Static lock used only while the singleton is first created.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Public methods
        /// </summary>
        public static RecurringExceptionScheduleSQLiteDataWriter Instance
        {
            get
            {
                // The outer check skips locking once the writer exists; the inner check under the
                // lock stops two racing threads from each creating one.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RecurringExceptionScheduleSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.RecurringExceptionSchedule; }
        }

        /// <summary>
        /// Get a dictionary of DB columns and its corresponding values. This dictionary is used to construct an SQL query.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null for a null argument or any type other than RecurringExceptionScheduleData;
            // either case leaves the dictionary empty.
            RecurringExceptionScheduleData recurringExceptionScheduleData = dataObject as RecurringExceptionScheduleData;

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            if (recurringExceptionScheduleData != null)
            {
                // The first five entries are the object id, parent id and type, etag and sort
                // order, the same identity and ordering fields the project writer stores, each
                // keyed by this table's own enum.
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.ObjectID.ToString(), recurringExceptionScheduleData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.ParentID.ToString(), recurringExceptionScheduleData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.ParentType.ToString(), recurringExceptionScheduleData.ParentType);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.Etag.ToString(), recurringExceptionScheduleData.Etag);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.SortOrder.ToString(), recurringExceptionScheduleData.SortOrder);
                // The start is written as three separate columns from StartYear, StartMonth and
                // StartDate. No date is composed or validated here, so out-of-range values are
                // stored unchanged.
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.StartYear.ToString(), recurringExceptionScheduleData.StartYear);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.StartMonth.ToString(), recurringExceptionScheduleData.StartMonth);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.StartDate.ToString(), recurringExceptionScheduleData.StartDate);
                // RecurrenceType, Recurrence, DayOrDate and DayOccurenceInMonth pass through as
                // they are; this method does not check that they agree with one another.
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.RecurrenceType.ToString(), recurringExceptionScheduleData.RecurrenceType);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.Recurrence.ToString(), recurringExceptionScheduleData.Recurrence);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.DayOrDate.ToString(), recurringExceptionScheduleData.DayOrDate);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.DAYOCCURENCEINMONTH.ToString(), recurringExceptionScheduleData.DayOccurenceInMonth);
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.Priority.ToString(), recurringExceptionScheduleData.Priority);
                // The reusable routine reference is stored as whatever value the property holds.
                // Nothing here confirms that it refers to an existing row.
                dataDictionary.Add(SQLiteDBInfo.RecurringExceptionScheduleTableColumns.ASSOCIATEDREUSABLEROUTINE.ToString(), recurringExceptionScheduleData.AssociatedReusableRoutine);
            }
            return dataDictionary;
        }
    }
}
