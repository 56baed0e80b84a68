/*
 * Writes area parameter objects to the HYPERION_AREA_PARAMETERS table. The row holds only the five
 * common record fields: ID, parent ID and type, etag and sort order. A single shared writer, built
 * on first use, does the mapping.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HyperionAreaParametersSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HyperionAreaParametersSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The writer is created lazily. Once the field is set, the outer check sees a non-null
        /// value and the lock is never taken again.
        /// </summary>
        public static HyperionAreaParametersSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HyperionAreaParametersSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HyperionAreaParameters; }
        }

        /// <summary>
        /// With ObjectID 5 and ParentID 2, for example, the result holds "ID"=5 and "PARENT_ID"=2
        /// along with PARENT_TYPE, ETAG and SORT_ORDER. A null or mismatched object gives an empty
        /// dictionary.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HyperionAreaParametersData data = dataObject as HyperionAreaParametersData;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.HyperionAreaParametersSQLiteDataWriterTableColumns.ID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.HyperionAreaParametersSQLiteDataWriterTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.HyperionAreaParametersSQLiteDataWriterTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.HyperionAreaParametersSQLiteDataWriterTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.HyperionAreaParametersSQLiteDataWriterTableColumns.SortOrder.ToString(), data.SortOrder);
            }

            return dict;
        }

    }
}
