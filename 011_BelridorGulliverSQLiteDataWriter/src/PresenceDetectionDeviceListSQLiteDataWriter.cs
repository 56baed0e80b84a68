/*
 * Writes one row of the PresenceDetectionDeviceList table for each pairing of a presence-detection
 * group with a device, through one shared writer created on first use. The map holds just two
 * columns, the group's object ID and the device's object ID, with no identity, Etag or sort-order
 * columns.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PresenceDetectionDeviceListSQLiteDataWriter : SQLiteDataWriterBase
    {
        public static PresenceDetectionDeviceListSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PresenceDetectionDeviceListSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        private static readonly object objectLock = new object();
        private static PresenceDetectionDeviceListSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PresenceDetectionDeviceList; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            PresenceDetectionDeviceListData data = dataObject as PresenceDetectionDeviceListData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                // GroupObjectID takes its value from PresenceDetectionGroupObjectID, a differently
                // named property. If the input was null or not a PresenceDetectionDeviceListData,
                // no entries are added and the map is empty.
                dict.Add(SQLiteDBInfo.PresenceDetectionDeviceListTableColumns.GroupObjectID.ToString(), data.PresenceDetectionGroupObjectID);
                dict.Add(SQLiteDBInfo.PresenceDetectionDeviceListTableColumns.DeviceObjectID.ToString(), data.DeviceObjectID);
            }
            return dict;
        }
    }
}
