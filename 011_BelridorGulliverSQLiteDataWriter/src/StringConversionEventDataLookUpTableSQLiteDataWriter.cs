/*
 * Builds the column values for rows of the StringConversionEventDataLookUpTable table.
 * GetDataObjectsToWrite picks the StringConversionEventDataLookUpTableData records from one
 * system's data objects. GetDataDictionary turns each record into a map from column name to value.
 * The SQLiteTable property names the target table, and Instance hands out one shared writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class StringConversionEventDataLookUpTableSQLiteDataWriter : SQLiteDataWriterBase
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // This fixed value ties the writer to a single table, so every key GetDataDictionary
            // produces must be a column of that table.
            get { return SQLiteDBInfo.SQLiteTables.StringConversionEventDataLookUpTable; }
        }

        public StringConversionEventDataLookUpTableSQLiteDataWriter()
        {
        }

        private static StringConversionEventDataLookUpTableSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static StringConversionEventDataLookUpTableSQLiteDataWriter Instance
        {
            get
            {
                // The outer check lets every call after the first return without locking. The
                // inner check stops two threads that both saw null from each building a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new StringConversionEventDataLookUpTableSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        protected override IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
        {
            // OfType keeps only records of this type, including subtypes, and skips null entries.
            // Other kinds of record stored for the same system never reach GetDataDictionary.
            return dataProvider.SystemDataObjects[systemID].OfType<StringConversionEventDataLookUpTableData>();
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast gives null for null input or for any other type, and the method then
            // returns an empty dictionary instead of throwing.
            StringConversionEventDataLookUpTableData stringConversionEventDataLookUpTableData = dataObject as StringConversionEventDataLookUpTableData;
            var data = new Dictionary<string, object>();

            if (stringConversionEventDataLookUpTableData != null)
            {
                // Each key is the enum member's name from ToString, so ObjectID becomes
                // "ObjectID". Each member is used once, so Add never meets a duplicate key.
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableTableColumns.ObjectID.ToString(), stringConversionEventDataLookUpTableData.ObjectID);
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableTableColumns.ExtendedObjectID.ToString(), stringConversionEventDataLookUpTableData.ExtendedObjectID);
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableTableColumns.ParentID.ToString(), stringConversionEventDataLookUpTableData.ParentID);
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableTableColumns.ParentType.ToString(), stringConversionEventDataLookUpTableData.ParentType);
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableTableColumns.Etag.ToString(), stringConversionEventDataLookUpTableData.Etag);
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableTableColumns.SortOrder.ToString(), stringConversionEventDataLookUpTableData.SortOrder);
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableTableColumns.Name.ToString(), stringConversionEventDataLookUpTableData.Name);
            }

            return data;
        }
    }
}
