/*
 * Saves LoadSheddingData into LoadSheddingTable. The SQLiteTable override names the table, and
 * GetDataDictionary maps the object's seven properties to keys taken from LoadSheddingTableColumns
 * member names. Instance lazily creates one writer that all callers share. Anything other than
 * LoadSheddingData, including null, gives back an empty dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents LoadSheddingSQLiteDataWriter
    /// Derived from <see cref="SQLiteDataWriterBase"/>
    /// </summary>
    public class LoadSheddingSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Singleton instance of the LoadSheddingSQLiteDataWriter
        /// </summary>
        private static LoadSheddingSQLiteDataWriter instance;

        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static object objectLock = new object();

        /// <summary>
        /// Gets the Singleton instance of the LoadSheddingSQLiteDataWriter
        /// </summary>
        public static LoadSheddingSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check keeps later calls from paying for the lock.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Rechecked inside the lock so that only one writer is ever created, even
                        // under concurrent first use.
                        if (instance == null)
                        {
                            instance = new LoadSheddingSQLiteDataWriter();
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
                // Every load-shedding dictionary is meant for LoadSheddingTable.
                return SQLiteDBInfo.SQLiteTables.LoadShed;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with LoadSheddingTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Built fresh on each call; the writer keeps no per-object state.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // The is test is false for null, so the cast below only runs on a real
            // LoadSheddingData.
            if (dataObject is LoadSheddingData)
            {
                LoadSheddingData data = dataObject as LoadSheddingData;

                // Each key is the enum member's name, e.g. LoadSheddingTableColumns.Name becomes
                // "Name"; Add throws on a duplicate key.
                dataDictionary.Add(LoadSheddingTableColumns.ObjectID.ToString(), data.ObjectID);
                dataDictionary.Add(LoadSheddingTableColumns.ParentID.ToString(), data.ParentID);
                dataDictionary.Add(LoadSheddingTableColumns.ParentType.ToString(), data.ParentType);
                dataDictionary.Add(LoadSheddingTableColumns.Etag.ToString(), data.Etag);
                dataDictionary.Add(LoadSheddingTableColumns.SortOrder.ToString(), data.SortOrder);
                dataDictionary.Add(LoadSheddingTableColumns.Name.ToString(), data.Name);
                // ProgrammingModelID is stored as a plain value; this writer does not write the
                // referenced programming model.
                dataDictionary.Add(LoadSheddingTableColumns.ProgrammingModelID.ToString(), data.ProgrammingModelID);
            }
            // Seven entries for load shedding, none for anything else.
            return dataDictionary;
        }
    }
}
