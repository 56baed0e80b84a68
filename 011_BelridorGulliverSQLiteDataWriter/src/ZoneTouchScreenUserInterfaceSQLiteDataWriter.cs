/*
 * Maps a touch screen zone user interface record to named column values for the
 * ZONE_TOUCH_SCREEN_USER_INTERFACE table. One shared writer is built on first access to Instance.
 * It reports its table through SQLiteTable and its row through GetDataDictionary. Only
 * ZoneTouchScreenUserInterfaceData is mapped; anything else produces an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ZoneTouchScreenUserInterfaceSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static ZoneTouchScreenUserInterfaceSQLiteDataWriter instance;

        public static ZoneTouchScreenUserInterfaceSQLiteDataWriter Instance
        {
            get
            {
                // The outer check avoids the lock on every call once the writer exists. The inner
                // check, under the lock, makes the first creation happen once even when several
                // threads race.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ZoneTouchScreenUserInterfaceSQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.ZoneTouchscreenUi;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null or differently typed argument gives null here and skips all the mapping
            // below.
            ZoneTouchScreenUserInterfaceData oData = dataObject as ZoneTouchScreenUserInterfaceData;
            var dataDictionary = new Dictionary<string, object>();

            if (oData != null)
            {
                // The first five columns (object id, parent id, parent type, etag and sort order)
                // are the same five that the zone, zone controller, button group template and
                // weekly schedule writers also begin with. The rest are specific to this table.
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.ObjectID.ToString(), oData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.ParentID.ToString(), oData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.ParentType.ToString(), oData.ParentType);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.Etag.ToString(), oData.Etag);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.SortOrder.ToString(), oData.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.DeviceComponentNumber.ToString(), oData.DeviceComponentNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.CommMasterComponentNumber.ToString(), oData.CommMasterComponentNumber);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.CommMasterDeviceID.ToString(), oData.CommMasterDeviceID);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.Name.ToString(), oData.Name);
                // ZoneID and ZoneName are both stored, so the row carries the zone's name next to
                // its id. TemplateID and ZoneImage are passed through as the record holds them.
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.ZoneID.ToString(), oData.ZoneID);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.PageIndex.ToString(), oData.PageIndex);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.ZoneName.ToString(), oData.ZoneName);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.TemplateID.ToString(), oData.TemplateID);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.ZoneType.ToString(), oData.ZoneType);
                dataDictionary.Add(SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns.ZoneImage.ToString(), oData.ZoneImage);
            }

            // Always a new dictionary, empty when no record was mapped.
            return dataDictionary;
        }

    }
}
