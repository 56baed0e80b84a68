/*
 * Turns a firmware update schedule object into a column-name/value dictionary for the
 * DeviceFirmwareUpdateSchedule table, through one shared writer instance. Callers reach the writer
 * only through Instance, which builds it lazily on first use. SQLiteTable names the target table,
 * and the protected GetDataDictionary override supplies the row. Any object that is not a
 * DeviceFirmwareUpdateScheduleData yields an empty dictionary instead of an error.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    using Belridor.Gulliver.DataProviderObjects;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the Deviec Firmware Update Schedule SQLite Data Writer.
    /// </summary>
    public class DeviceFirmwareUpdateScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The DeviceFirmwareUpdateScheduleSQLiteDataWriter instance.
        /// </summary>
        private static DeviceFirmwareUpdateScheduleSQLiteDataWriter instance;

        /// <summary>
        /// The object lock used to make the class instance thread safe.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the singleton instance of the DeviceFirmwareUpdateScheduleSQLiteDataWriter class.
        /// </summary>
        public static DeviceFirmwareUpdateScheduleSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check lets every call after the first return the existing writer
                // without taking the lock.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again under the lock because a second thread may have passed the
                        // outer check and waited here while the first created the writer; without
                        // this check it would build a second instance.
                        if (instance == null)
                        {
                            instance = new DeviceFirmwareUpdateScheduleSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the reference to the SQLite Database table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.DeviceFirmwareUpdateSchedule;
            }
        }

        /// <summary>
        /// Gets the SQLite parameter dictionary from the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>A parameter dictionary containing parameter name-value pairs.</returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast gives null both for a null argument and for any other data type, so both
            // cases skip the block below and return an empty dictionary.
            DeviceFirmwareUpdateScheduleData deviceFirmwareUpdateSchedule = dataObject as DeviceFirmwareUpdateScheduleData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (deviceFirmwareUpdateSchedule != null)
            {
                dataDictionary.Add(DeviceFirmwareUpdateScheduleTableColumns.ObjectId.ToString(), deviceFirmwareUpdateSchedule.ObjectID);
                dataDictionary.Add(DeviceFirmwareUpdateScheduleTableColumns.ParentId.ToString(), deviceFirmwareUpdateSchedule.ParentID);
                dataDictionary.Add(DeviceFirmwareUpdateScheduleTableColumns.ParentType.ToString(), deviceFirmwareUpdateSchedule.ParentType);
                dataDictionary.Add(DeviceFirmwareUpdateScheduleTableColumns.ETag.ToString(), deviceFirmwareUpdateSchedule.Etag);
                dataDictionary.Add(DeviceFirmwareUpdateScheduleTableColumns.SortOrder.ToString(), deviceFirmwareUpdateSchedule.SortOrder);
                // The time goes in as UpdateTimeString, the schedule's text form. Each key is the
                // column member's ToString() text, and Add throws if two keys ever came out equal.
                dataDictionary.Add(DeviceFirmwareUpdateScheduleTableColumns.UpdateTime.ToString(), deviceFirmwareUpdateSchedule.UpdateTimeString);
                dataDictionary.Add(DeviceFirmwareUpdateScheduleTableColumns.DevicesUpgradeConfiguration.ToString(), deviceFirmwareUpdateSchedule.DeviceAutoFirmwareUpgradeConfiguration);
            }

            return dataDictionary;
        }
    }
}
