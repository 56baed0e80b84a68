/*
 * Writes zone-area association objects as rows of the HVAC_ZONE_AREA_ASSOCIATION table, linking a
 * parent record to an HVAC zone through the HVAC_ZONE_ID column. One shared writer serves all
 * callers and is created lazily under a lock.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HvacZoneAreaAssociationSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HvacZoneAreaAssociationSQLiteDataWriter instance;
        private static readonly object objectLock = new object();
        /// <summary>
        /// The outer null check avoids locking on every read. The inner check is needed because two
        /// threads can both see null before either one enters the lock.
        /// </summary>
        public static HvacZoneAreaAssociationSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HvacZoneAreaAssociationSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HvacZoneAreaAssociation; }
        }

        /// <summary>
        /// Returns six entries: the common ID, PARENT_ID, PARENT_TYPE, ETAG and SORT_ORDER fields
        /// plus HVAC_ZONE_ID. The dictionary is empty when the object is null or of another type.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HvacZoneAreaAssociationData data = dataObject as HvacZoneAreaAssociationData;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.HvacZoneAreaAssociationTableColumns.ID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.HvacZoneAreaAssociationTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.HvacZoneAreaAssociationTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.HvacZoneAreaAssociationTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.HvacZoneAreaAssociationTableColumns.SortOrder.ToString(), data.SortOrder);
                // HVACZoneID is written as is; nothing here checks that it refers to an existing
                // zone.
                dict.Add(SQLiteDBInfo.HvacZoneAreaAssociationTableColumns.HVACZoneID.ToString(), data.HVACZoneID);
            }

            return dict;
        }

    }
}
