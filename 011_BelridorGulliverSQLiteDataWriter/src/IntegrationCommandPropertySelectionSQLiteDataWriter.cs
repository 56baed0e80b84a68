/*
 * Builds a row for the IntegrationCommandPropertySelection table from one property-selection
 * object: identity, parent link, ETag, sort order, selection name and number, and a converter
 * reference. A single writer is created on the first read of Instance and reused after that. An
 * input of another type yields an empty dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Writer for IntegrationCommandPropertySelection SQLiteData.
    /// </summary>
    public class IntegrationCommandPropertySelectionSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Lock shared by all threads for the one-time creation of the writer.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Stays null until the first read of Instance and is never reset afterwards.
        /// </summary>
        private static IntegrationCommandPropertySelectionSQLiteDataWriter instance;

        public static IntegrationCommandPropertySelectionSQLiteDataWriter Instance
        {
            get
            {
                // Returns the existing writer without locking once it has been built.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Re-checked inside the lock so that a thread that waited does not build a
                        // second writer.
                        if (instance == null)
                        {
                            instance = new IntegrationCommandPropertySelectionSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        #region Methods

        /// <summary>
        /// Gets the Data Dictionary form the IDataObject.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Created before the cast, so the same empty dictionary is returned when the cast
            // fails.
            Dictionary<string, object> integrationCommandPropertySelectionDB = new Dictionary<string, object>();
            IntegrationCommandPropertySelectionData integrationCommandPropertySelectionData = dataObject as IntegrationCommandPropertySelectionData;
            // Null or non-matching input skips every Add and returns the row with zero entries.
            if (integrationCommandPropertySelectionData != null)
            {
                // Each column is added once; Dictionary.Add throws on a duplicate key, so each
                // column identifier may appear only once here.
                integrationCommandPropertySelectionDB.Add(IntegrationCommandPropertySelectionTableColumns.ObjectID.ToString(), integrationCommandPropertySelectionData.ObjectID);
                integrationCommandPropertySelectionDB.Add(IntegrationCommandPropertySelectionTableColumns.ParentID.ToString(), integrationCommandPropertySelectionData.ParentID);
                integrationCommandPropertySelectionDB.Add(IntegrationCommandPropertySelectionTableColumns.ParentType.ToString(), integrationCommandPropertySelectionData.ParentType);
                integrationCommandPropertySelectionDB.Add(IntegrationCommandPropertySelectionTableColumns.Etag.ToString(), integrationCommandPropertySelectionData.Etag);
                integrationCommandPropertySelectionDB.Add(IntegrationCommandPropertySelectionTableColumns.SortOrder.ToString(), integrationCommandPropertySelectionData.SortOrder);
                integrationCommandPropertySelectionDB.Add(IntegrationCommandPropertySelectionTableColumns.PropertySelectionName.ToString(), integrationCommandPropertySelectionData.PropertySelectionName);
                // The selection number goes into the row as given; no range or uniqueness check is
                // made.
                integrationCommandPropertySelectionDB.Add(IntegrationCommandPropertySelectionTableColumns.PropertySelectionNumber.ToString(), integrationCommandPropertySelectionData.PropertySelectionNumber);
                // The converter reference is written as it stands; this method does not look it
                // up.
                integrationCommandPropertySelectionDB.Add(IntegrationCommandPropertySelectionTableColumns.RefPropertySelectionConverter.ToString(), integrationCommandPropertySelectionData.RefPropertySelectionConverter);
            }
            return integrationCommandPropertySelectionDB;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Routes these rows to the IntegrationCommandPropertySelection table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.IntegrationCommandPropertySelection;

        #endregion Properties
    }
}
