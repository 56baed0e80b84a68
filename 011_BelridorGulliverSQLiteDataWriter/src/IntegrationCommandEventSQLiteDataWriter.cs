/*
 * Writes integration command events to the IntegrationCommandEvent table. It chooses which objects
 * to write by filtering a system's data objects down to event objects, and turns each one into a
 * column-value row. One lazily built writer is shared.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class IntegrationCommandEventSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        /// <summary>
        /// Holds the shared writer; it is null until Instance is first read.
        /// </summary>
        private static IntegrationCommandEventSQLiteDataWriter instance;

        public static IntegrationCommandEventSQLiteDataWriter Instance
        {
            get
            {
                // Lets reads after the first creation return without locking.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again inside the lock so that two threads that both saw null
                        // create only one writer.
                        if (instance == null)
                        {
                            instance = new IntegrationCommandEventSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        #region Methods

        /// <summary>
        /// Narrows the objects written for one system to event records and ignores all other record
        /// types that system holds.
        /// </summary>
        protected override IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
        {
            // Indexes the provider's per-system collection by systemID. OfType keeps only
            // IntegrationCommandEventData, including subclasses, and drops nulls. The filter is
            // deferred, so it runs when the result is enumerated, not here.
            return dataProvider.SystemDataObjects[systemID].OfType<IntegrationCommandEventData>();

        }
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null for any other type, which leaves the row empty.
            IntegrationCommandEventData integrationCommandEventData = dataObject as IntegrationCommandEventData;
            Dictionary<string, object> integrationCommandEventDB = new Dictionary<string, object>();
            if (integrationCommandEventData != null)
            {
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.ObjectID.ToString(), integrationCommandEventData.ObjectID);
                // ExtendedObjectID is stored next to ObjectID; this method does not check how the
                // two relate.
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.ExtendedObjectID.ToString(), integrationCommandEventData.ExtendedObjectID);
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.ParentID.ToString(), integrationCommandEventData.ParentID);
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.ParentType.ToString(), integrationCommandEventData.ParentType);
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.Etag.ToString(), integrationCommandEventData.Etag);
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.SortOrder.ToString(), integrationCommandEventData.SortOrder);
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.EventName.ToString(), integrationCommandEventData.EventName);
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.SystemEventType.ToString(), integrationCommandEventData.SystemEventType);
                // The converter reference is stored as given; it is not resolved here.
                integrationCommandEventDB.Add(IntegrationCommandEventTableColumns.RefEventDataConverter.ToString(), integrationCommandEventData.RefEventDataConverter);
            }

            return integrationCommandEventDB;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Names the IntegrationCommandEvent table as the target of these rows.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.IntegrationCommandEvent;

        #endregion Properties
    }
}
