/*
 * Turns one window-type object into a row for the HyperionWindowType table: its identity and
 * ordering, its name, its minimum and maximum hembar heights, and whether it is the default. One
 * lazily built writer is shared. A null input, or an object of another type, gives an empty
 * dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HyperionWindowTypeSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        /// <summary>
        /// Holds this writer type's own shared instance; it is null until Instance is first read.
        /// </summary>
        private static HyperionWindowTypeSQLiteDataWriter instance;

        public static HyperionWindowTypeSQLiteDataWriter Instance
        {
            get
            {
                // Skips the lock on every read after the first creation.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Re-checked under the lock so that racing first callers still end up with
                        // one writer.
                        if (instance == null)
                        {
                            instance = new HyperionWindowTypeSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        #region Methods

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A failed cast gives null rather than throwing; the check below depends on that.
            HyperionWindowTypeData hyperionWindowTypeData = dataObject as HyperionWindowTypeData;
            Dictionary<string, object> hyperionWindowTypeDB = new Dictionary<string, object>();
            // A non-matching or null input leaves the row empty, with zero columns.
            if (hyperionWindowTypeData != null)
            {
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.ObjectID.ToString(), hyperionWindowTypeData.ObjectID);
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.ParentID.ToString(), hyperionWindowTypeData.ParentID);
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.ParentType.ToString(), hyperionWindowTypeData.ParentType);
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.Etag.ToString(), hyperionWindowTypeData.Etag);
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.SortOrder.ToString(), hyperionWindowTypeData.SortOrder);
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.Name.ToString(), hyperionWindowTypeData.Name);
                // The minimum and maximum heights are put into the row as given; this method does
                // not compare them.
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.MinHembarHeight.ToString(), hyperionWindowTypeData.MinHembarHeight);
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.MaxHembarHeight.ToString(), hyperionWindowTypeData.MaxHembarHeight);
                // IsDefault is stored per row; nothing here stops two window types both carrying
                // it.
                hyperionWindowTypeDB.Add(HyperionWindowTypeTableColumns.IsDefault.ToString(), hyperionWindowTypeData.IsDefault);
            }
            return hyperionWindowTypeDB;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Points the rows built here at the HyperionWindowType table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.HyperionWindowType;

        #endregion Properties
    }
}
