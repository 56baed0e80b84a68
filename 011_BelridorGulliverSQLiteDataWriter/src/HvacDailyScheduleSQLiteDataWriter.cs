/*
 * Turns an HVAC daily schedule record into a row for the HvacDailySchedule table. Instance creates
 * and shares one writer, SQLiteTable names the table, and GetDataDictionary maps the schedule's
 * identity, parent link, sort order, component and comm-master references, name, seven weekday
 * assignment flags and enabled flag to column keys for SQLiteDataWriterBase.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HvacDailyScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HvacDailyScheduleSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        /// <summary>
        /// No constructor is declared, so the implicit public one also lets callers create writers
        /// outside Instance.
        /// </summary>
        public static HvacDailyScheduleSQLiteDataWriter Instance
        {
            get
            {
                // Once the writer exists, the unlocked check returns it directly. The locked
                // recheck keeps concurrent first callers from creating two.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HvacDailyScheduleSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HvacDailySchedule; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null or mismatched record leaves the dictionary empty rather than causing an
            // exception.
            HvacDailyScheduleData data = dataObject as HvacDailyScheduleData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                dictionary.Add(HvacDailyScheduleTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(HvacDailyScheduleTableColumns.ParentID.ToString(), data.ParentID);
                dictionary.Add(HvacDailyScheduleTableColumns.ParentType.ToString(), data.ParentType);
                dictionary.Add(HvacDailyScheduleTableColumns.Etag.ToString(), data.Etag);
                dictionary.Add(HvacDailyScheduleTableColumns.SortOrder.ToString(), data.SortOrder);
                dictionary.Add(HvacDailyScheduleTableColumns.DeviceComponentNumber.ToString(), data.DeviceComponentNumber);
                dictionary.Add(HvacDailyScheduleTableColumns.CommMasterComponentNumber.ToString(), data.CommMasterComponentNumber);
                // CommMasterDeviceID and the two component numbers are written as given, and
                // nothing here checks that they refer to existing devices.
                dictionary.Add(HvacDailyScheduleTableColumns.CommMasterDeviceID.ToString(), data.CommMasterDeviceID);
                dictionary.Add(HvacDailyScheduleTableColumns.Name.ToString(), data.Name);
                // Each weekday gets its own column, Sunday first, so one schedule can be assigned
                // to any mix of days. For example, a weekday-only schedule has Monday through
                // Friday set and Sunday and Saturday cleared.
                dictionary.Add(HvacDailyScheduleTableColumns.AssignedToSunday.ToString(), data.AssignedToSunday);
                dictionary.Add(HvacDailyScheduleTableColumns.AssignedToMonday.ToString(), data.AssignedToMonday);
                dictionary.Add(HvacDailyScheduleTableColumns.AssignedToTuesday.ToString(), data.AssignedToTuesday);
                dictionary.Add(HvacDailyScheduleTableColumns.AssignedToWednesday.ToString(), data.AssignedToWednesday);
                dictionary.Add(HvacDailyScheduleTableColumns.AssignedToThursday.ToString(), data.AssignedToThursday);
                dictionary.Add(HvacDailyScheduleTableColumns.AssignedToFriday.ToString(), data.AssignedToFriday);
                dictionary.Add(HvacDailyScheduleTableColumns.AssignedToSaturday.ToString(), data.AssignedToSaturday);
                // ScheduleEnabled is stored apart from the day flags, so a schedule can keep its
                // day assignments while disabled.
                dictionary.Add(HvacDailyScheduleTableColumns.ScheduleEnabled.ToString(), data.ScheduleEnabled);
            }

            return dictionary; 
        }
    }
}
