/*
 * Builds the record for one area touch screen interface, stored in the
 * AreaTouchScreenUserInterface table. Instance gives the shared writer, and SQLiteTable names the
 * table. GetDataDictionary copies the device, comm master, area and wake-up group fields under
 * keys named after AreaTouchScreenUserInterfaceTableColumns members. It returns an empty record
 * for any other input.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AreaTouchScreenUserInterfaceSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static AreaTouchScreenUserInterfaceSQLiteDataWriter? instance;
        public static AreaTouchScreenUserInterfaceSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked test comes first, so reads after creation avoid the lock; the
                // repeat under the lock makes racing first callers all receive the same writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new AreaTouchScreenUserInterfaceSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteTables SQLiteTable => SQLiteTables.AreaTouchscreenUi;
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast yields null for a null or wrongly typed object, which leaves the record
            // empty.
            AreaTouchScreenUserInterfaceData? areaTouchScreenUserInterfaceData = dataObject as AreaTouchScreenUserInterfaceData;
            Dictionary<string, object> record = new();
            if (areaTouchScreenUserInterfaceData != null)
            {
				// Keys are enum member names via ToString, so ObjectID gives "ObjectID"; a
				// repeated key would make Add throw.
				record.Add(AreaTouchScreenUserInterfaceTableColumns.ObjectID.ToString(),areaTouchScreenUserInterfaceData.ObjectID);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.ParentID.ToString(),areaTouchScreenUserInterfaceData.ParentID);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.ParentType.ToString(),areaTouchScreenUserInterfaceData.ParentType);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.Etag.ToString(),areaTouchScreenUserInterfaceData.Etag);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.SortOrder.ToString(),areaTouchScreenUserInterfaceData.SortOrder);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.DeviceComponentNumber.ToString(),areaTouchScreenUserInterfaceData.DeviceComponentNumber);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.CommMasterComponentNumber.ToString(),areaTouchScreenUserInterfaceData.CommMasterComponentNumber);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.CommMasterDeviceID.ToString(),areaTouchScreenUserInterfaceData.CommMasterDeviceID);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.Name.ToString(),areaTouchScreenUserInterfaceData.Name);
				// Both AreaAssignedToID and AreaName are written, so the area's name is kept in
				// this row alongside its ID; nothing here checks that the two agree.
				record.Add(AreaTouchScreenUserInterfaceTableColumns.AreaAssignedToID.ToString(),areaTouchScreenUserInterfaceData.AreaAssignedToID);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.AreaName.ToString(),areaTouchScreenUserInterfaceData.AreaName);
				record.Add(AreaTouchScreenUserInterfaceTableColumns.WakeUpFunctionGroupID.ToString(),areaTouchScreenUserInterfaceData.WakeUpFunctionGroupID);
            }
            return record;
        }
    }
}
