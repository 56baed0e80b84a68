/*
 * Maps a schedule event data object onto the HVAC_SCHEDULE_EVENT table as a dictionary of column
 * names and values, using one shared writer. The row holds the event's identity and placement: ID,
 * parent ID and type, etag and sort order. It also holds the device and communication master the
 * event belongs to, and its name, minute, heat and cool setpoints, enabled flag, hardware index
 * and info ID.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HvacScheduleEventSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HvacScheduleEventSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The writer is created once on first access. The lock is taken only while the field is
        /// still null, so two threads cannot each build a writer.
        /// </summary>
        public static HvacScheduleEventSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HvacScheduleEventSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HvacScheduleEvent; }
        }

        /// <summary>
        /// Builds a fresh dictionary on every call, so callers may change the result without
        /// affecting later calls. A null or differently typed object gives an empty dictionary.
        /// Values are copied exactly as the properties return them, with no range checks or
        /// conversion; for example, EventMinute goes straight into EVENT_MINUTE.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HvacScheduleEventData data = dataObject as HvacScheduleEventData;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (data != null)
            {
                // Key strings come from the enum members' names, so renaming a member of
                // HvacScheduleEventTableColumns changes the column name that is written.
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.ID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.SortOrder.ToString(), data.SortOrder);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.DeviceComponentNumber.ToString(), data.DeviceComponentNumber);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.CommMasterComponentNumber.ToString(), data.CommMasterComponentNumber);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.CommMasterDeviceID.ToString(), data.CommMasterDeviceID);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.Name.ToString(), data.Name);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.EventMinute.ToString(), data.EventMinute);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.HeatSetPoint.ToString(), data.HeatSetPoint);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.CoolSetPoint.ToString(), data.CoolSetPoint);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.EventEnabled.ToString(), data.EventEnabled);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.HardwareEventIndex.ToString(), data.HardwareEventIndex);
                dict.Add(SQLiteDBInfo.HvacScheduleEventTableColumns.HvacScheduleEventInfoID.ToString(), data.HvacScheduleEventInfoID);
            }

            return dict;
        }
    }
}
