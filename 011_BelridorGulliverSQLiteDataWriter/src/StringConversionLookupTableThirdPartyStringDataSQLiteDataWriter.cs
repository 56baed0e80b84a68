/*
 * Builds the column values for rows of the StringConversionLookupTableThirdPartyStringData table.
 * GetDataDictionary maps each StringConversionLookupTableThirdPartyStringData record to four named
 * values: ObjectID, Direction, RefValue and ThirdPartyString. A single shared writer comes from
 * Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Data writer for writing string conversion lookup table third party string data from RAMSES.
    /// </summary>
    public class StringConversionLookupTableThirdPartyStringDataSQLiteDataWriter : SQLiteDataWriterBase
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // This fixed value names the table that receives these rows.
            get { return SQLiteDBInfo.SQLiteTables.StringConversionLookupTableThirdPartyStringData; }
        }

        public StringConversionLookupTableThirdPartyStringDataSQLiteDataWriter()
        {
        }

        private static StringConversionLookupTableThirdPartyStringDataSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static StringConversionLookupTableThirdPartyStringDataSQLiteDataWriter Instance
        {
            get
            {
                // The outer check skips locking after the first creation. The inner check keeps
                // two racing threads from each storing a new writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new StringConversionLookupTableThirdPartyStringDataSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // For null input or any other type the cast yields null, and an empty dictionary is
            // returned rather than an exception.
            var stringConversionLookupTableThirdPartyStringData = dataObject as StringConversionLookupTableThirdPartyStringData;

            if (stringConversionLookupTableThirdPartyStringData != null)
            {
                // Each key is an enum member name turned into a string, so the column names match
                // the member identifiers exactly.
                data.Add(SQLiteDBInfo.StringConversionLookupTableThirdPartyStringDataTableColumns.ObjectID.ToString(), stringConversionLookupTableThirdPartyStringData.ObjectID);
                // Direction and RefValue are stored unconverted, with no mapping or range check
                // applied here.
                data.Add(SQLiteDBInfo.StringConversionLookupTableThirdPartyStringDataTableColumns.Direction.ToString(), stringConversionLookupTableThirdPartyStringData.Direction);
                data.Add(SQLiteDBInfo.StringConversionLookupTableThirdPartyStringDataTableColumns.RefValue.ToString(), stringConversionLookupTableThirdPartyStringData.RefValue);
                data.Add(SQLiteDBInfo.StringConversionLookupTableThirdPartyStringDataTableColumns.ThirdPartyString.ToString(), stringConversionLookupTableThirdPartyStringData.ThirdPartyString);
            }

            return data;
        }
    }
}
