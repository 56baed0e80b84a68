/*
 * Maps a by-date event schedule record to the six values stored in the ByDateEventSchedule table:
 * its identity, parent link, etag, sort order and whether it overrides weekly events. Instance
 * supplies a single lazily created writer. GetDataDictionary returns an empty dictionary when
 * given anything that is not a ByDateEventScheduleData.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ByDateEventScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new();
        private static ByDateEventScheduleSQLiteDataWriter instance;
        public static ByDateEventScheduleSQLiteDataWriter Instance
        {
            get
            {
                // The first null test avoids locking once the writer exists. The repeat inside the
                // lock keeps two threads arriving together from creating two writers.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ByDateEventScheduleSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.ByDateEventSchedule; }
        }
		
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null result from this cast, whether the argument was null or of another type,
            // leaves the dictionary with no entries.
            ByDateEventScheduleData byDateEventScheduleData = dataObject as ByDateEventScheduleData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (byDateEventScheduleData != null)
            {
                dataDictionary.Add(ByDateEventScheduleTableColumns.ObjectID.ToString(), byDateEventScheduleData.ObjectID);
                dataDictionary.Add(ByDateEventScheduleTableColumns.ParentID.ToString(), byDateEventScheduleData.ParentID);
                dataDictionary.Add(ByDateEventScheduleTableColumns.ParentType.ToString(), byDateEventScheduleData.ParentType);
                dataDictionary.Add(ByDateEventScheduleTableColumns.Etag.ToString(), byDateEventScheduleData.Etag);
                dataDictionary.Add(ByDateEventScheduleTableColumns.SortOrder.ToString(), byDateEventScheduleData.SortOrder);
                // DoesOverrideWeeklyEvents is the only schedule-specific column. The five before
                // it are the same identity and ordering fields that the button and zone writers
                // store.
                dataDictionary.Add(ByDateEventScheduleTableColumns.DoesOverrideWeeklyEvents.ToString(), byDateEventScheduleData.DoesOverrideWeeklyEvents);
            }
            return dataDictionary;
        }
    }
}
