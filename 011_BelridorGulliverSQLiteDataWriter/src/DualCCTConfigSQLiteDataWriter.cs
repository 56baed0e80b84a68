/*
 * Writes dual CCT configuration records, each reduced to its object ID and its low and high CCT
 * channel. It also chooses which of a system's data objects those are by filtering on type. The
 * writer is a lazily created singleton.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class DualCCTConfigSQLiteDataWriter : SQLiteDataWriterBase
	{
        private static readonly object objectLock = new object();

        private static DualCCTConfigSQLiteDataWriter instance;
        public static DualCCTConfigSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DualCCTConfigSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.DualCctConfig;
            }
        }

		/// <summary>
		/// Only three columns, with none of the parent, etag or sort order entries the sibling
		/// writers emit. Any other type gives an empty map.
		/// </summary>
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			DualCCTConfigData dataObjectConverted = dataObject as DualCCTConfigData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

			if(dataObjectConverted != null)
				{
				dataDictionary.Add(SQLiteDBInfo.DualCCTConfigTableColumns.ObjectID.ToString(), dataObjectConverted.ObjectID);
				dataDictionary.Add(SQLiteDBInfo.DualCCTConfigTableColumns.CCTChannelLow.ToString(), dataObjectConverted.CCTChannelLow);
				dataDictionary.Add(SQLiteDBInfo.DualCCTConfigTableColumns.CCTChannelHigh.ToString(), dataObjectConverted.CCTChannelHigh);
			}
			return dataDictionary;
		}

		/// <summary>
		/// OfType keeps just the DualCCTConfigData entries of that system's collection and drops
		/// nulls. It is deferred, so filtering runs when the caller enumerates, and every object it
		/// yields passes the cast in GetDataDictionary.
		/// </summary>
		protected override IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
		{
			return dataProvider.SystemDataObjects[systemID].OfType<DualCCTConfigData>();
		}
	}
}
