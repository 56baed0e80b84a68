/*
 * Builds the column values for rows of the StringConversion table. GetDataDictionary turns each
 * StringConversionData record into seven named values: identity, parent link, Etag, sort order,
 * name and the case-sensitivity flag. Instance returns one shared writer.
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
    public class StringConversionSQLiteDataWriter : SQLiteDataWriterBase
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // This fixed value names the target table for every dictionary this writer returns.
            get { return SQLiteDBInfo.SQLiteTables.StringConversion; }
        }

        public StringConversionSQLiteDataWriter()
        {
        }

        private static StringConversionSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static StringConversionSQLiteDataWriter Instance
        {
            get
            {
                // The double null check builds the writer only once. The first test avoids locking
                // once the writer exists, and the second test resolves threads that raced past the
                // first.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new StringConversionSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // The cast gives null for null input or other record types, so those produce an empty
            // dictionary.
            var stringConversionData = dataObject as StringConversionData;

            if (stringConversionData != null)
            {
                // Keys are enum member names from ToString, and the values are boxed as they
                // stand.
                data.Add(SQLiteDBInfo.StringConversionTableColumns.ObjectID.ToString(), stringConversionData.ObjectID);
                data.Add(SQLiteDBInfo.StringConversionTableColumns.ParentID.ToString(), stringConversionData.ParentID);
                data.Add(SQLiteDBInfo.StringConversionTableColumns.ParentType.ToString(), stringConversionData.ParentType);
                data.Add(SQLiteDBInfo.StringConversionTableColumns.Etag.ToString(), stringConversionData.Etag);
                data.Add(SQLiteDBInfo.StringConversionTableColumns.SortOrder.ToString(), stringConversionData.SortOrder);
                data.Add(SQLiteDBInfo.StringConversionTableColumns.Name.ToString(), stringConversionData.Name);
                data.Add(SQLiteDBInfo.StringConversionTableColumns.CaseSensitive.ToString(), stringConversionData.CaseSensitive);
            }

            return data;
        }
    }
}
