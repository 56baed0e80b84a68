/*
 * Turns an occupancy group record into a row for the GPDGroup table. A single lazily built writer
 * comes from Instance, SQLiteTable names the table, and GetDataDictionary maps the group's
 * identity, parent link, ordering, name, timeouts and the programming-model IDs for its entry,
 * vacant and failsafe actions to column keys. SQLiteDataWriterBase receives these through its
 * overrides.
 */
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GPDGroupSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static GPDGroupSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        /// <summary>
        /// This constructor is public, so callers can create separate writers besides Instance.
        /// </summary>
        public GPDGroupSQLiteDataWriter() : base() 
        { 
            
        }

        public static GPDGroupSQLiteDataWriter Instance
        {
            get
            {
                // Creation is double-checked: after the first call the lock is skipped, and the
                // inner test stops a race from producing two writers.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GPDGroupSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.GpdGroup; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The empty dictionary is made first, so a null or wrong-typed record still yields a
            // valid, empty result.
            GPDGroupData data = dataObject as GPDGroupData;
            if (data != null)
            {
                dictionary.Add(GPDGroupTableColumns.ObjectID.ToString(), data.ObjectID);
                // The column key is LocalIntegrationID, while the value comes from the record's
                // IntegrationID property, so the two names differ between record and table.
                dictionary.Add(GPDGroupTableColumns.LocalIntegrationID.ToString(), data.IntegrationID);
                dictionary.Add(GPDGroupTableColumns.ParentID.ToString(), data.ParentID);
                dictionary.Add(GPDGroupTableColumns.ParentType.ToString(), data.ParentType);
                dictionary.Add(GPDGroupTableColumns.Etag.ToString(), data.Etag);
                dictionary.Add(GPDGroupTableColumns.SortOrder.ToString(), data.SortOrder);
                dictionary.Add(GPDGroupTableColumns.Name.ToString(), data.Name);
                // The timeouts and the action programming-model IDs are copied as they stand.
                // Nothing here checks their range or that the IDs refer to existing rows.
                dictionary.Add(GPDGroupTableColumns.InitialTimeout.ToString(), data.InitialTimeout);
                dictionary.Add(GPDGroupTableColumns.DelayedVacantTimeout.ToString(), data.DelayedVacantTimeout);
                dictionary.Add(GPDGroupTableColumns.EntryActionProgrammingModelID.ToString(), data.EntryActionProgrammingModelID);
                dictionary.Add(GPDGroupTableColumns.InitialVacantActionProgrammingModelID.ToString(), data.InitialVacantActionProgrammingModelID);
                dictionary.Add(GPDGroupTableColumns.DelayedVacantActionProgrammingModelID.ToString(), data.DelayedVacantActionProgrammingModelID);
                dictionary.Add(GPDGroupTableColumns.FailsafeActionProgrammingModelID.ToString(), data.FailsafeActionProgrammingModelID);
                dictionary.Add(GPDGroupTableColumns.GracePeriodTimeout.ToString(), data.GracePeriodTimeout);
            }
            return dictionary;
        }
    }
}
