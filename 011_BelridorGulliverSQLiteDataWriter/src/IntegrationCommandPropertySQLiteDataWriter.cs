/*
 * Builds a row for the IntegrationCommandProperty table from one command-property object:
 * identity, parent link, ETag, sort order, the property name, number and size, and a converter
 * reference. It uses the same lazily created shared writer as the other writers. An input of
 * another type gives an empty dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Writer for IntegrationCommandProperty SQLiteData.
    /// </summary>
    public class IntegrationCommandPropertySQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Shared lock that serialises the one-time creation in Instance.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Null until the first read of Instance; after that it holds the only writer of this type.
        /// </summary>
        private static IntegrationCommandPropertySQLiteDataWriter instance;

        public static IntegrationCommandPropertySQLiteDataWriter Instance
        {
            get
            {
                // Avoids the lock once the writer exists.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked a second time under the lock because another thread may have
                        // built the writer while this one waited.
                        if (instance == null)
                        {
                            instance = new IntegrationCommandPropertySQLiteDataWriter();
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
            // Allocated before the type test so that a failed cast returns an empty but non-null
            // dictionary.
            Dictionary<string, object> integrationCommandPropertyDB = new Dictionary<string, object>();
            IntegrationCommandPropertyData integrationCommandPropertyData = dataObject as IntegrationCommandPropertyData;
            // A null input or a different data type skips all columns.
            if (integrationCommandPropertyData != null)
            {
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.ObjectID.ToString(), integrationCommandPropertyData.ObjectID);
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.ParentID.ToString(), integrationCommandPropertyData.ParentID);
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.ParentType.ToString(), integrationCommandPropertyData.ParentType);
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.Etag.ToString(), integrationCommandPropertyData.Etag);
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.SortOrder.ToString(), integrationCommandPropertyData.SortOrder);
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.PropertyName.ToString(), integrationCommandPropertyData.PropertyName);
                // The property number and size are stored as given; this method does not check
                // them against each other or against any limit.
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.PropertyNumber.ToString(), integrationCommandPropertyData.PropertyNumber);
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.PropertySize.ToString(), integrationCommandPropertyData.PropertySize);
                // The converter reference is put into the row unresolved.
                integrationCommandPropertyDB.Add(IntegrationCommandPropertyTableColumns.RefPropertyConverter.ToString(), integrationCommandPropertyData.RefPropertyConverter);
            }
            return integrationCommandPropertyDB;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Sends rows built here to the IntegrationCommandProperty table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.IntegrationCommandProperty;

        #endregion Properties
    }
}
