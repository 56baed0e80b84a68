/*
 * Turns a domain's nightlight mode settings into a column-name-to-value map for the nightlight
 * mode table. The map holds five header columns plus seven nightlight columns: set level type,
 * operation type, begin and end times with their offsets, and default level. The Instance property
 * creates the single writer on first use under a lock.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DomainNightlightModeSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Private to this class, so the first creation of this singleton is serialized only
        /// against itself.
        /// </summary>
        private static readonly object objectLock = new object();

        private static DomainNightlightModeSQLiteDataWriter instance;
        public static DomainNightlightModeSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked: after creation, reads return without locking. Under the lock,
                // the second check ensures only the first thread constructs the instance.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DomainNightlightModeSQLiteDataWriter();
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
                // Fixed for every record; the record itself never chooses its own table.
                return SQLiteDBInfo.SQLiteTables.DomainNightlightMode;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The cast happens before the map is built. A null or other-typed input leaves it
            // null, and the method returns an empty map.
            DomainNightlightModeData dataObjectConverted = dataObject as DomainNightlightModeData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            if (dataObjectConverted != null)
            {
                // Values go in unconverted. Value-type properties are boxed, and a null reference
                // property becomes a null value, which Dictionary accepts.
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.ObjectID.ToString(), dataObjectConverted.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.ParentID.ToString(), dataObjectConverted.ParentID);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.ParentType.ToString(), dataObjectConverted.ParentType);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.Etag.ToString(), dataObjectConverted.Etag);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.SortOrder.ToString(), dataObjectConverted.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.NightlightSetLevelType.ToString(), dataObjectConverted.NightlightSetLevelType);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.NightlightOperationType.ToString(), dataObjectConverted.NightlightOperationType);
                // Begin and end times are each written beside their own offset column. This method
                // neither combines nor checks them.
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.NightlightBeginsTime.ToString(), dataObjectConverted.NightlightBeginsTime);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.NightlightBeginsOffset.ToString(), dataObjectConverted.NightlightBeginsOffset);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.NightlightEndsTime.ToString(), dataObjectConverted.NightlightEndsTime);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.NightlightEndsOffset.ToString(), dataObjectConverted.NightlightEndsOffset);
                dataDictionary.Add(SQLiteDBInfo.DomainNightlightModeTableColumns.DefaultNightlightLevel.ToString(), dataObjectConverted.DefaultNightlightLevel);
            }

            return dataDictionary;
        }
    }
}
