/*
 * Maps a DateListFixedDatesData object to four DateListFixedDates columns, its ObjectID plus the
 * month, day of month and year, through a shared writer created on first access.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DateListFixedDatesSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static DateListFixedDatesSQLiteDataWriter instance;

        /// <summary>
        /// Double-checked creation: only the first callers take objectLock, and the inner check
        /// keeps the instance from being built twice.
        /// </summary>
        public static DateListFixedDatesSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DateListFixedDatesSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.DateListFixedDates;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null, or another data type, makes data null, and the dictionary comes back empty.
            DateListFixedDatesData data = dataObject as DateListFixedDatesData;
            Dictionary<string, object> dateListFixedDatesData = new Dictionary<string, object>();
            if (data != null)
            {
                // Month, DayOfMonth and Year go in as separate values, with no check that together
                // they form a real date. For example, month 2, day 30 and any year would be
                // written unchanged.
                dateListFixedDatesData.Add(DateListFixedDatesTableColumns.ObjectID.ToString(), data.ObjectID);
                dateListFixedDatesData.Add(DateListFixedDatesTableColumns.Month.ToString(), data.Month);
                dateListFixedDatesData.Add(DateListFixedDatesTableColumns.DayOfMonth.ToString(), data.DayOfMonth);
                dateListFixedDatesData.Add(DateListFixedDatesTableColumns.Year.ToString(), data.Year);
            }

            return dateListFixedDatesData;
        }
    }
}
