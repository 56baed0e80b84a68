/*
 * Builds a row for the IntegrationCommand table from one command object: identity, parent link,
 * ETag, sort order, name, command text, direction, command type and period. A single shared writer
 * is built on the first read of Instance. A null or mismatched input gives an empty row.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Writer for IntegrationCommand SQLiteData.
    /// </summary>
    public class IntegrationCommandSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Lock used only while the shared writer is first created.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Null until the first read of Instance.
        /// </summary>
        private static IntegrationCommandSQLiteDataWriter instance;

        public static IntegrationCommandSQLiteDataWriter Instance
        {
            get
            {
                // Unlocked fast path once the writer has been built.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Re-tested under the lock so that threads racing past the first check
                        // share one writer.
                        if (instance == null)
                        {
                            instance = new IntegrationCommandSQLiteDataWriter();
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
            // Allocated first so that a failed cast still returns an empty, non-null dictionary.
            Dictionary<string, object> integrationCommandListDB = new Dictionary<string, object>();
            IntegrationCommandData integrationCommandData = dataObject as IntegrationCommandData;
            // Null input or another data type adds no columns.
            if (integrationCommandData != null)
            {
                integrationCommandListDB.Add(IntegrationCommandTableColumns.ObjectID.ToString(), integrationCommandData.ObjectID);
                integrationCommandListDB.Add(IntegrationCommandTableColumns.ParentID.ToString(), integrationCommandData.ParentID);
                integrationCommandListDB.Add(IntegrationCommandTableColumns.ParentType.ToString(), integrationCommandData.ParentType);
                integrationCommandListDB.Add(IntegrationCommandTableColumns.Etag.ToString(), integrationCommandData.Etag);
                integrationCommandListDB.Add(IntegrationCommandTableColumns.SortOrder.ToString(), integrationCommandData.SortOrder);
                integrationCommandListDB.Add(IntegrationCommandTableColumns.Name.ToString(), integrationCommandData.Name);
                // The command value is stored as given; it is not checked against the direction or
                // type columns.
                integrationCommandListDB.Add(IntegrationCommandTableColumns.Command.ToString(), integrationCommandData.Command);
                integrationCommandListDB.Add(IntegrationCommandTableColumns.Direction.ToString(), integrationCommandData.Direction);
                integrationCommandListDB.Add(IntegrationCommandTableColumns.CommandType.ToString(), integrationCommandData.CommandType);
                // Period is the last column added; the row has ten entries when the cast succeeds.
                integrationCommandListDB.Add(IntegrationCommandTableColumns.Period.ToString(), integrationCommandData.Period);                
            }

            return integrationCommandListDB;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Routes these rows to the IntegrationCommand table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.IntegrationCommand;

        #endregion Properties
    }
}
