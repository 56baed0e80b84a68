/*
 * Builds a row for the IntegrationCommandSet table from one command-set object: identity, parent
 * link, ETag, sort order, name, string format and terminator. One writer is built lazily and
 * shared. An input that is not a command set gives an empty dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Writer for IntegrationCommandSet SQLiteData.
    /// </summary>
    public class IntegrationCommandSetSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Lock object that every caller of Instance shares.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Holds the shared writer after its first creation.
        /// </summary>
        private static IntegrationCommandSetSQLiteDataWriter instance;

        public static IntegrationCommandSetSQLiteDataWriter Instance
        {
            get
            {
                // Once the writer is set, it is returned without entering the lock.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Second check under the lock, so concurrent first reads build only one
                        // writer.
                        if (instance == null)
                        {
                            instance = new IntegrationCommandSetSQLiteDataWriter();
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
            // Returned empty, not null, when the input is not a command set.
            Dictionary<string, object> integrationCommandSetDB = new Dictionary<string, object>();
            IntegrationCommandSetData integrationCommandSetData = dataObject as IntegrationCommandSetData;
            // The as cast gives null for a mismatched or null input, so nothing is added.
            if (integrationCommandSetData != null)
            {
                integrationCommandSetDB.Add(IntegrationCommandSetTableColumns.ObjectID.ToString(), integrationCommandSetData.ObjectID);
                integrationCommandSetDB.Add(IntegrationCommandSetTableColumns.ParentID.ToString(), integrationCommandSetData.ParentID);
                integrationCommandSetDB.Add(IntegrationCommandSetTableColumns.ParentType.ToString(), integrationCommandSetData.ParentType);
                integrationCommandSetDB.Add(IntegrationCommandSetTableColumns.Etag.ToString(), integrationCommandSetData.Etag);
                integrationCommandSetDB.Add(IntegrationCommandSetTableColumns.SortOrder.ToString(), integrationCommandSetData.SortOrder);
                integrationCommandSetDB.Add(IntegrationCommandSetTableColumns.Name.ToString(), integrationCommandSetData.Name);
                // StringFormat and Terminator are stored as given; this method does not parse or
                // check them.
                integrationCommandSetDB.Add(IntegrationCommandSetTableColumns.StringFormat.ToString(), integrationCommandSetData.StringFormat);
                integrationCommandSetDB.Add(IntegrationCommandSetTableColumns.Terminator.ToString(), integrationCommandSetData.Terminator);
            }
            return integrationCommandSetDB;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Names the IntegrationCommandSet table as the target of these rows.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.IntegrationCommandSet;

        #endregion Properties
    }
}
