/*
 * Builds the column values for rows of the StringConversionEventDataLookUpTableThirdPartyData
 * table. GetDataObjectsToWrite selects this record type from one system's data objects, and
 * GetDataDictionary maps each record to three named values. A single shared writer is reached
 * through Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class StringConversionEventDataLookUpTableThirdPartyDataSQLiteDataWriter : SQLiteDataWriterBase
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // This fixed value names the only table this writer serves.
            get { return SQLiteDBInfo.SQLiteTables.StringConversionEventDataLookUpTableThirdPartyData; }
        }

        public StringConversionEventDataLookUpTableThirdPartyDataSQLiteDataWriter()
        {
        }

        private static StringConversionEventDataLookUpTableThirdPartyDataSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static StringConversionEventDataLookUpTableThirdPartyDataSQLiteDataWriter Instance
        {
            get
            {
                // The double null check creates the writer just once. The first test skips the
                // lock once the writer exists, and the second test settles a race between threads
                // that both passed the first.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new StringConversionEventDataLookUpTableThirdPartyDataSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        protected override IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
        {
            // OfType drops other record kinds and null entries, so only this type is turned into
            // rows.
            return dataProvider.SystemDataObjects[systemID].OfType<StringConversionEventDataLookUpTableThirdPartyData>();
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A wrong type or null input leaves the cast null, and the method then returns an
            // empty dictionary.
            StringConversionEventDataLookUpTableThirdPartyData stringConversionEventDataLookUpTableThirdPartyData = dataObject as StringConversionEventDataLookUpTableThirdPartyData;
            var data = new Dictionary<string, object>();

            if (stringConversionEventDataLookUpTableThirdPartyData != null)
            {
                // Only three values are written: ObjectID, EventData and ThirdPartyString. The
                // keys are the enum member names, and the values go in unconverted.
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableThirdPartyDataTableColumns.ObjectID.ToString(), stringConversionEventDataLookUpTableThirdPartyData.ObjectID);
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableThirdPartyDataTableColumns.EventData.ToString(), stringConversionEventDataLookUpTableThirdPartyData.EventData);
                data.Add(SQLiteDBInfo.StringConversionEventDataLookUpTableThirdPartyDataTableColumns.ThirdPartyString.ToString(), stringConversionEventDataLookUpTableThirdPartyData.ThirdPartyString);
            }

            return data;
        }
    }
}
