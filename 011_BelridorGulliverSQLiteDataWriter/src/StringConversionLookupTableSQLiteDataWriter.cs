/*
 * Builds the column values for rows of the StringConversionLookupTable table. Each
 * StringConversionLookupTableData record gives its identity, parent link, Etag, sort order, name,
 * case-sensitivity flag and pair count. GetDataDictionary does the mapping, SQLiteTable names the
 * table, and Instance returns one shared writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Data writer for writing variable string conversion data from RAMSES.
    /// </summary>
    public class StringConversionLookupTableSQLiteDataWriter : SQLiteDataWriterBase
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // This fixed value ties the writer to one table, and every key below is a column name
            // of that table.
            get { return SQLiteDBInfo.SQLiteTables.StringConversionLookupTable; }
        }

        public StringConversionLookupTableSQLiteDataWriter()
        {
        }

        private static StringConversionLookupTableSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static StringConversionLookupTableSQLiteDataWriter Instance
        {
            get
            {
                // The first null test avoids the lock once the writer exists. The second test,
                // inside the lock, ensures only one writer is ever stored even when two threads
                // arrive together.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new StringConversionLookupTableSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // The cast yields null for null input or another record type. In that case nothing is
            // added and an empty dictionary is returned.
            var stringConversionLookupTableData = dataObject as StringConversionLookupTableData;

            if (stringConversionLookupTableData != null)
            {
                // Keys come from the enum members' ToString, so each column name equals the
                // member's identifier, and no key repeats.
                data.Add(SQLiteDBInfo.StringConversionLookupTableTableColumns.ObjectID.ToString(), stringConversionLookupTableData.ObjectID);
                data.Add(SQLiteDBInfo.StringConversionLookupTableTableColumns.ParentID.ToString(), stringConversionLookupTableData.ParentID);
                data.Add(SQLiteDBInfo.StringConversionLookupTableTableColumns.ParentType.ToString(), stringConversionLookupTableData.ParentType);
                data.Add(SQLiteDBInfo.StringConversionLookupTableTableColumns.Etag.ToString(), stringConversionLookupTableData.Etag);
                data.Add(SQLiteDBInfo.StringConversionLookupTableTableColumns.SortOrder.ToString(), stringConversionLookupTableData.SortOrder);
                data.Add(SQLiteDBInfo.StringConversionLookupTableTableColumns.Name.ToString(), stringConversionLookupTableData.Name);
                data.Add(SQLiteDBInfo.StringConversionLookupTableTableColumns.CaseSensitive.ToString(), stringConversionLookupTableData.CaseSensitive);
                // NumberOfPairs is copied from the record as it stands. This writer does not count
                // any pairs itself, so the stored value matches whatever the record holds.
                data.Add(SQLiteDBInfo.StringConversionLookupTableTableColumns.NumberOfPairs.ToString(), stringConversionLookupTableData.NumberOfPairs);
            }

            return data;
        }
    }
}
