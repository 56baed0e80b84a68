/*
 * Turns a system's UniversalLedChannelConfigData objects into rows for the
 * UniversalLEDChannelConfiguration table. GetDataObjectsToWrite picks those objects out of the
 * provider's collection for the given system id. GetDataDictionary maps each one to column-name
 * and value pairs, keyed by the names of the column enum's members. A single shared instance is
 * created lazily under a double-checked lock.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters.DataWriter
{
    public class UniversalLedChannelConfigSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static UniversalLedChannelConfigSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static UniversalLedChannelConfigSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new UniversalLedChannelConfigSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.UniversalLedChannelConfig;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // An object of any other type produces an empty dictionary instead of an exception.
            var universalLedChannelConfigData = dataObject as UniversalLedChannelConfigData;

            var dataDictionary = new Dictionary<string, object>();
            if (universalLedChannelConfigData != null)
            {
                // The keys are enum member names, for example "CIE1931X", so the member names must
                // match the table's column names.
                dataDictionary.Add(SQLiteDBInfo.UniversalLedChannelConfigTableColumns.EmitterChannelConfigID.ToString(), universalLedChannelConfigData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.UniversalLedChannelConfigTableColumns.CCT.ToString(), universalLedChannelConfigData.CCT);
                dataDictionary.Add(SQLiteDBInfo.UniversalLedChannelConfigTableColumns.CIE1931X.ToString(), universalLedChannelConfigData.CIE1931X);
                dataDictionary.Add(SQLiteDBInfo.UniversalLedChannelConfigTableColumns.CIE1931Y.ToString(), universalLedChannelConfigData.CIE1931Y);
                dataDictionary.Add(SQLiteDBInfo.UniversalLedChannelConfigTableColumns.Brightness.ToString(), universalLedChannelConfigData.Brightness);
                dataDictionary.Add(SQLiteDBInfo.UniversalLedChannelConfigTableColumns.LedSortOrder.ToString(), universalLedChannelConfigData.LedSortOrder);
            }

            return dataDictionary;
        }

        protected override IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
        {
            // OfType keeps only UniversalLedChannelConfigData items and skips nulls.
            return dataProvider.SystemDataObjects[systemID].OfType<UniversalLedChannelConfigData>();
        }
    }
}
