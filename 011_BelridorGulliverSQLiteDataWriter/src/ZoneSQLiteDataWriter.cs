/*
 * Builds the column-to-value map for one zone record bound for the ZONE table, using a singleton
 * created on first use. The class only decides which table and which columns, through the
 * SQLiteTable and GetDataDictionary overrides. An object that is not zone data yields an empty
 * map.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ZoneSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static ZoneSQLiteDataWriter instance;

        public static ZoneSQLiteDataWriter Instance
        {
            get
            {
                // Created on first use under objectLock. The second null test inside the lock
                // keeps concurrent first calls from creating two writers.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ZoneSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        override public SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.Zone;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // as returns null for a non-zone object, and null input stays null, so both lead to an
            // empty dictionary rather than an exception.
            ZoneData oData = dataObject as ZoneData;
            var dataDictionary = new Dictionary<string, object>();

            if (oData != null)
            {
                // Keys are enum member names via ToString, and a key listed twice would make Add
                // throw, so each column appears exactly once.
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.ObjectID.ToString(), oData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.ParentID.ToString(), oData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.ParentType.ToString(), oData.ParentType);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.Etag.ToString(), oData.Etag);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.SortOrder.ToString(), oData.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.IntegrationID.ToString(), oData.IntegrationId);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.RaiseLowerConfiguration.ToString(), oData.RaiseLowerConfiguration);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.Name.ToString(), oData.Name);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.ZoneNumber.ToString(), oData.ZoneNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.ControlType.ToString(), oData.ControlType);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.ZoneMasterID.ToString(), oData.ZoneMasterId);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.BacNetID.ToString(), oData.BACNetId);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.AddressOnLink.ToString(), oData.AddressOnLink);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.ZoneType.ToString(), oData.ZoneType);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.ZoneDesc.ToString(), oData.ZoneDesc);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.IsZoneExposed.ToString(), oData.IsZoneExposed);
                dataDictionary.Add(SQLiteDBInfo.ZoneTableColumns.XID.ToString(), oData.Xid);
            }

            // Never null; unsupported input gives an empty map.
            return dataDictionary;
        }
    }
}
