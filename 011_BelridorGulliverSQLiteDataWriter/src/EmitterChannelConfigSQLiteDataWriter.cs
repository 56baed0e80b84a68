/*
 * Maps an emitter channel configuration record to the emitter channel config table. The columns
 * cover its ID, name, parent, etag, sort order, channel configuration type, CCT mixing strategy
 * and Xid. A single writer instance is created on first use.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class EmitterChannelConfigSQLiteDataWriter : SQLiteDataWriterBase
	{
        private static readonly object objectLock = new object();

        private static EmitterChannelConfigSQLiteDataWriter instance;
        
        /// <summary>
        /// Double-checked locking on this class's own objectLock: the outer test avoids the lock
        /// after creation, and the inner one prevents a duplicate instance.
        /// </summary>
        public static EmitterChannelConfigSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new EmitterChannelConfigSQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.EmitterChannelConfig;
            }
        }

		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			EmitterChannelConfigData dataObjectConverted = dataObject as EmitterChannelConfigData;
			// The early return keeps the initializer below from dereferencing a null converted
			// object. Mismatched types and null both give a new empty map.
			if(dataObjectConverted == null) return new Dictionary<string, object>();

			// The collection initializer calls Add for each pair, so a repeated key would throw
			// ArgumentException while the map is being built. A matching object always gets
			// exactly nine entries.
			return new Dictionary<string, object>()
			{
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.ObjectID.ToString(),			dataObjectConverted.ObjectID },
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.Name.ToString(),			    dataObjectConverted.Name },
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.ParentID.ToString(),			dataObjectConverted.ParentID },
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.ParentType.ToString(),			dataObjectConverted.ParentType },
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.Etag.ToString(),				dataObjectConverted.Etag },
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.SortOrder.ToString(),			dataObjectConverted.SortOrder },
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.ChannelConfigType.ToString(),	dataObjectConverted.ChannelConfigType },
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.CctMixingStrategy.ToString(),	dataObjectConverted.CctMixingStrategy },
				{ SQLiteDBInfo.EmitterChannelConfigTableColumns.Xid.ToString(),					dataObjectConverted.Xid }
				};
		}
	}
}
