/*
 * Builds the column map for one fixture assignment row. It copies the common identity fields plus
 * the referenced fixture id, the fixture count and Xid from a FixtureAssignmentData. The map is
 * keyed by the fixture assignment table's column names. The shared writer is created lazily
 * through Instance, and any other input gives an empty map.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class FixtureAssignmentSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton implementations
        /// <summary>
        /// Used only to serialise the first creation of instance inside Instance.
        /// </summary>
        private static object objectLock = new object();
        /// <summary>
        /// Null until Instance is first read; from then on the same writer is returned.
        /// </summary>
        private static FixtureAssignmentSQLiteDataWriter instance = null;
        /// <summary>
        /// Only one thread can acquire the lock at a time and the second thread will always see a non null value for instance.
        /// </summary>
        public static FixtureAssignmentSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null) //Outer if condtion to check if instance is null, so that no extra work of acquiring lock and checking again and again.
                {
                    lock (objectLock) //making sure that only one thread can acquire the lock at a time.
                    {
                        if (instance == null) //making sure the instance is initialized only once, even if multiple threads might reach here.
                        {
                            instance = new FixtureAssignmentSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Singleton implementations

        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.FixtureAssignment; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The cast happens before the map is created, but the order has no effect; a null or
            // non-matching argument still returns the new empty map.
            FixtureAssignmentData fixtureAssignmentData = dataObject as FixtureAssignmentData;
            Dictionary<string, object> colData = new Dictionary<string, object>();
            if ((fixtureAssignmentData != null))
            {
                // The first five columns follow the same identity, parent, Etag and sort order
                // layout as the other writers.
                colData.Add(FixtureAssignmentTableColumns.ObjectID.ToString(), fixtureAssignmentData.ObjectID);
                colData.Add(FixtureAssignmentTableColumns.ParentID.ToString(), fixtureAssignmentData.ParentID);
                colData.Add(FixtureAssignmentTableColumns.ParentType.ToString(), fixtureAssignmentData.ParentType);
                colData.Add(FixtureAssignmentTableColumns.Etag.ToString(), fixtureAssignmentData.Etag);
                colData.Add(FixtureAssignmentTableColumns.SortOrder.ToString(), fixtureAssignmentData.SortOrder);
                // RefFixtureId and NumberOfFixtures are copied unchanged; nothing here checks that
                // the referenced id exists or that the count is positive.
                colData.Add(FixtureAssignmentTableColumns.RefFixtureID.ToString(), fixtureAssignmentData.RefFixtureId);
                colData.Add(FixtureAssignmentTableColumns.NumberOfFixtures.ToString(), fixtureAssignmentData.NumberOfFixtures);
                // Xid is added last, giving eight entries for a matching object.
                colData.Add(FixtureAssignmentTableColumns.Xid.ToString(), fixtureAssignmentData.Xid);
            }
            return colData;
        }
    }
}
