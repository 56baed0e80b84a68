/*
 * Converts LoadTypeData into a column-name-to-value dictionary for LoadTypeTable, using
 * LoadTypeTableColumns member names as keys. The SQLiteTable and GetDataDictionary overrides are
 * what this writer adds to SQLiteDataWriterBase. Instance lazily creates the writer and shares
 * that one object with every caller. Other object types, or null, yield an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents LoadTypeSQLiteDataWriter
    /// Derived from <see cref="SQLiteDataWriterBase"/>
    /// </summary>
    public class LoadTypeSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Singleton instance of the LoadTypeSQLiteDataWriter
        /// </summary>
        private static LoadTypeSQLiteDataWriter instance;

        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the Singleton instance of the LoadTypeSQLiteDataWriter
        /// </summary>
        public static LoadTypeSQLiteDataWriter Instance
        {
            get
            {
                // Once the writer exists, this check returns it without locking.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again under the lock because a competing thread may have created
                        // the writer in the meantime.
                        if (instance == null)
                        {
                            instance = new LoadTypeSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Overrides SQLiteDataWriterBase.SQLiteTable
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // Every load-type dictionary is meant for LoadTypeTable.
                return SQLiteDBInfo.SQLiteTables.LoadType;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with LoadTypeTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A new dictionary every call, so nothing leaks between objects.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // Rejects null and foreign types, which leaves the dictionary empty.
            if (dataObject is LoadTypeData)
            {
                LoadTypeData data = dataObject as LoadTypeData;

                // Keys come from the enum member names, e.g. LoadTypeTableColumns.SortOrder gives
                // "SortOrder"; each may be added only once or Add throws.
                dataDictionary.Add(LoadTypeTableColumns.ObjectID.ToString(), data.ObjectID);
                dataDictionary.Add(LoadTypeTableColumns.ParentID.ToString(), data.ParentID);
                dataDictionary.Add(LoadTypeTableColumns.ParentType.ToString(), data.ParentType);
                dataDictionary.Add(LoadTypeTableColumns.Etag.ToString(), data.Etag);
                dataDictionary.Add(LoadTypeTableColumns.SortOrder.ToString(), data.SortOrder);
                dataDictionary.Add(LoadTypeTableColumns.Name.ToString(), data.Name);
                dataDictionary.Add(LoadTypeTableColumns.LoadType.ToString(), data.LoadType);
                // BoostPercentage is stored exactly as held, with no range check or rounding here.
                dataDictionary.Add(LoadTypeTableColumns.BoostPercentage.ToString(), data.BoostPercentage);
            }
            // Eight entries for a load type, none for anything else.
            return dataDictionary;
        }
    }
}
